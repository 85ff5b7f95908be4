/*
 * Holds the loginToken; ReconnectArgs carries a field of that name.
 */
namespace Gravity.DontDance
{
    /// <summary>
    /// Login reply
    /// </summary>
    public class LoginReplyMessage
    {
        public string loginToken;
    }
}
