/*
 * Declares the callbacks that carry answers for the account, mail and cloud-save requests, each
 * named after a request in IServerNetworkService (Login pairs with ReplyLogin). Reply methods pass
 * a result enum, sometimes with a payload such as a LoginReplyMessage or CloudDocumentPackage.
 * Push methods hand over a raw Lidgren NetBuffer that the implementer must read.
 */
using Lidgren.Network;

namespace Gravity.DontDance
{
    public interface IClientNetworkService
    {
        void ReplyCreateAccount(AccountResult result);
        void ReplyLogin(LoginResult result, LoginReplyMessage reply);
        void ReplyLogout(LoginResult result);
        void ReplyReconnect(LoginResult result);
        /// <summary>
        /// The server version arrives as a bare int with no result code beside it.
        /// </summary>
        void ReplyGetServerVersion(int versionCode);
        void ReplySetUsername(AccountResult result);
        void ReplySetUserIcon(AccountResult result);
        void ReplySetPlayerLevel(GameStateResult result);
        void ReplySetDeviceToken(AccountResult result);
        void ReplySetPlatformInfo(AccountResult result);
        void PushAccountData(NetBuffer buffer);
        void PushGameStateData(NetBuffer buffer);
        void PushMailboxData(NetBuffer buffer);
        void PushSocialData(NetBuffer buffer);
        void PushSystemEvent(SystemEventMessage msg);
        void ReplyReadMail(MailResult result, int mailID);
        void ReplySendServiceMail(ServiceMailResult result);
        void ReplyDownloadCloudDocument(CloudStorageResult result, CloudDocumentPackage package);
        void ReplyUploadCloudDocument(CloudStorageResult result);
        void ReplySyncCloudDocument(CloudStorageResult result);
    }
}
