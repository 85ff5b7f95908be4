/*
 * Declares the account, mail, social and cloud-save requests of IServerNetworkService plus
 * StartLadderTournament and GetLadderLeaderboard. With those two added, its members match
 * ServerNetworkServiceMsgType name for name.
 */
namespace Gravity.DontDance
{
    public interface IServerNetworkServiceDesign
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
        void StartLadderTournament();
        void GetLadderRank();
        /// <summary>
        /// The leaderboard request names a LadderTournamentGroup together with a long start and a
        /// long end.
        /// </summary>
        void GetLadderLeaderboard(LadderTournamentGroup group, long start, long end);
        void GetNoticeboard();
        void RedeemGift(string code);
        void SendServiceMail(ServiceMailMessage mail);
        void GetPopup();
        void DownloadCloudDocument();
        void UploadCloudDocument(CloudDocumentPackage package);
        void SyncCloudDocument(CloudPatchPackage args);
    }
}
