/*
 * Declares the requests the client sends for accounts, reconnect, profile settings, account,
 * game-state, mailbox and social data, mail, ladder rank, noticeboard, gift codes, service mail,
 * popups and cloud saves. Every method returns void, so results come back by another path, such as
 * the Reply and Push members of IClientNetworkService.
 */
namespace Gravity.DontDance
{
    public interface IServerNetworkService
    {
        void CreateAccount(AccountArgs args);
        void Login(AccountArgs args);
        void Logout();
        void Reconnect(ReconnectArgs args);
        void GetServerVersion();
        void SetUsername(string username);
        void SetUserIcon(string icon);
        void SetPlayerLevel(int level);
        void SetDeviceToken(string deviceToken);
        void SetPlatformInfo(PlatformInfo info);
        void GetAccountData();
        void GetGameStateData();
        void GetMailboxData();
        void GetSocialData();
        void ReadMail(int mailID);
        void ClaimMailReward(int mailID);
        void GetLadderRank();
        void GetNoticeboard();
        void RedeemGift(string code);
        void SendServiceMail(ServiceMailMessage mail);
        void GetPopup();
        void DownloadCloudDocument();
        void UploadCloudDocument(CloudDocumentPackage package);
        void SyncCloudDocument(CloudPatchPackage args);
    }
}
