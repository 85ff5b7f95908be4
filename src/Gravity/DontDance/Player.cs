/*
 * The player save document: the fields of PlayerMessage (so its buffer is what the client's
 * PlayerMessage reads) plus the last login time, which only the server needs.
 */
using System;
using Lidgren.Network;

namespace Gravity.DontDance
{
    public class Player : PlayerMessage
    {
        public DateTime LastLogin { get; set; }

        public NetBuffer GetMessageBuffer()
        {
            var buffer = NetworkCore.Instance.Client.CreateMessage();
            Serialize(buffer);
            return buffer;
        }
    }
}
