/*
 * Declares the same twenty reply and push callbacks as IClientNetworkService, with identical names
 * and signatures. Login, logout and reconnect answers carry a LoginResult, mail and cloud-save
 * answers carry their own result enums, and account, game-state, mailbox and social data arrive as
 * raw NetBuffers to be parsed by the implementer.
 */
using Lidgren.Network;

namespace Gravity.DontDance
{
    public interface IClientNetworkServiceDesign
    {
        void ReplyCreateAccount(AccountResult result);
        void ReplyLogin(LoginResult result, LoginReplyMessage reply);
        void ReplyLogout(LoginResult result);
        void ReplyReconnect(LoginResult result);
        void ReplyGetServerVersion(int versionCode);
        void ReplySetUsername(AccountResult result);
        void ReplySetUserIcon(AccountResult result);
        /// <summary>
        /// ReplySetPlayerLevel reports a GameStateResult, while the other setters here report an
        /// AccountResult.
        /// </summary>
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
