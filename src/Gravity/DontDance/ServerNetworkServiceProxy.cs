/*
 * Turns each client request into one Lidgren message. A request takes a message from the
 * NetClient, writes a 16-bit MessageCode, and then writes its payload, if any, either as
 * primitives or through WriteObject. SendMessage then runs the MessageCodec over the message
 * before sending it ReliableOrdered. Both fields are set only by the constructor, which must run
 * before any request, because every method goes through client. Requests are fire-and-forget:
 * nothing here reads a reply, and the NetSendResult that SendMessage returns is dropped.
 */
using Lidgren.Network;
using Gravity;
using System.Reflection;
using MessageCode = Gravity.DontDance.ServerNetworkServiceMsgType;

namespace Gravity.DontDance
{
    public class ServerNetworkServiceProxy : IServerNetworkService
    {
        static readonly ILogger logger = new UnityLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The only connection; every message is created from it and sent through it.
        /// </summary>
        NetClient client;
        /// <summary>
        /// Built on the same client and applied to every outgoing message just before it is sent.
        /// </summary>
        MessageCodec messageEncoder;

        //---------------------------------------------------------
        //  [Account Methods]
        //---------------------------------------------------------
        public void CreateAccount(AccountArgs args)
        {
            NetOutgoingMessage msg = CreateMessage();
            // The code always comes first and as a ushort, so the reader can pick a payload layout
            // from its first two bytes.
            msg.Write((ushort)MessageCode.CreateAccount);
            // The fields of AccountArgs follow the code in the order WriteObject serializes them.
            msg.WriteObject(args);
            // ReliableOrdered means Lidgren resends lost packets and delivers in send order, so a
            // CreateAccount sent before Login arrives first.
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        public void Login(AccountArgs args)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)MessageCode.Login);
            msg.WriteObject(args);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        public void Logout()
        {
            // Logout carries no payload; the code alone is the request.
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)MessageCode.Logout);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        public void Reconnect(ReconnectArgs args)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)MessageCode.Reconnect);
            msg.WriteObject(args);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        //---------------------------------------------------------
        //  [Setting Methods]
        //---------------------------------------------------------
        public void GetServerVersion()
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort) MessageCode.GetServerVersion);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        public void SetUsername(string username)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)MessageCode.SetUsername);
            // Lidgren writes a string as a variable-length byte count followed by its UTF-8 bytes.
            msg.Write(username);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        public void SetUserIcon(string icon)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)MessageCode.SetUserIcon);
            msg.Write(icon);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        public void SetPlayerLevel(int level)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)MessageCode.SetPlayerLevel);
            // The level goes out as a fixed 4-byte int.
            msg.Write(level);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        public void SetDeviceToken(string deviceToken)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)MessageCode.SetDeviceToken);
            msg.Write(deviceToken);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        public void SetPlatformInfo(PlatformInfo info)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)MessageCode.SetPlatformInfo);
            msg.WriteObject(info);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }
        

        //---------------------------------------------------------
        //  [Data Methods]
        //---------------------------------------------------------
        public void GetAccountData()
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)MessageCode.GetAccountData);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        public void GetGameStateData()
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)MessageCode.GetGameStateData);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        //---------------------------------------------------------
        //  [Mail Methods]
        //---------------------------------------------------------
        public void GetMailboxData()
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)MessageCode.GetMailboxData);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        //---------------------------------------------------------
        //  [Social Methods]
        //---------------------------------------------------------
        public void GetSocialData()
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)MessageCode.GetSocialData);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        //---------------------------------------------------------
        //  [Mail Methods]
        //---------------------------------------------------------
        public void ReadMail(int mailID)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)MessageCode.ReadMail);
            // The mail ID is the whole payload: a 4-byte int after the code.
            msg.Write(mailID);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        public void ClaimMailReward(int mailID)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)MessageCode.ClaimMailReward);
            msg.Write(mailID);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        //---------------------------------------------------------
        //  [Tournament Methods]
        //---------------------------------------------------------
        public void StartLadderTournament()
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)MessageCode.StartLadderTournament);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        public void GetLadderRank()
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)MessageCode.GetLadderRank);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        /// <summary>
        /// The payload is the group as an int, then start and end as 64-bit values. For example, a
        /// call with 0 and 49 writes 2 + 4 + 8 + 8 = 22 bytes before encoding.
        /// </summary>
        public void GetLadderLeaderboard(LadderTournamentGroup group, long start, long end)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)MessageCode.GetLadderLeaderboard);
            // The enum is cast to int so its width on the wire is fixed at 4 bytes.
            msg.Write((int)group);
            msg.Write(start);
            msg.Write(end);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }


        public void GetNoticeboard()
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)MessageCode.GetNoticeboard);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        public void RedeemGift(string code)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort) MessageCode.RedeemGift);
            // The gift code is sent as typed, as a length-prefixed string.
            msg.Write(code);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        public void SendServiceMail(ServiceMailMessage mail)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)MessageCode.SendServiceMail);
            // The mail object is serialized whole through WriteObject.
            msg.WriteObject(mail);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        public void GetPopup()
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort) MessageCode.GetPopup);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        //---------------------------------------------------------
        //  [Cloud Methods]
        //---------------------------------------------------------
        public void DownloadCloudDocument()
        {
            NetOutgoingMessage msg = CreateMessage();
            // A download request has no payload; the document comes back in a separate reply.
            msg.Write((ushort)MessageCode.DownloadCloudDocument);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        public void UploadCloudDocument(CloudDocumentPackage package)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)MessageCode.UploadCloudDocument);
            // Upload sends the full package, while SyncCloudDocument sends only a patch package
            // under its own code.
            msg.WriteObject(package);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        public void SyncCloudDocument(CloudPatchPackage args)
        {
            NetOutgoingMessage msg = CreateMessage();
            msg.Write((ushort)MessageCode.SyncCloudDocument);
            msg.WriteObject(args);
            SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        }

        /// <summary>
        /// Both fields depend on the client passed in; the codec is created here, once.
        /// </summary>
        public ServerNetworkServiceProxy(NetClient client)
        {
            this.client = client;
            this.messageEncoder = new MessageCodec(client);
        }

        /// <summary>
        /// Public so callers can build their own message. They must still send it through
        /// SendMessage so the codec runs.
        /// </summary>
        public NetOutgoingMessage CreateMessage()
        {
            return client.CreateMessage();
        }

        public NetSendResult SendMessage(NetOutgoingMessage msg, NetDeliveryMethod method)
        {
            // Encoding has to happen before client.SendMessage, because Lidgren takes the message
            // for queuing once it is sent.
            messageEncoder.EncodeMessage(msg);
            return client.SendMessage(msg, method);
        }
        
    }
}
