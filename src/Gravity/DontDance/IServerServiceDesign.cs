/*
 * Declares the same gameplay requests as IServerService, with identical names and signatures, so
 * each has a same-named code in ServerServiceMsgType. Level runs come in story, endless and plain
 * start/end pairs, and the story and endless end calls take a LevelEndMessage.
 */
namespace Gravity.DontDance
{
    public interface IServerServiceDesign
    {
        void CreateAccount(string username, string password);
        void Login(string username, string password);
        void Logout();
        void SetUsername(string username);
        void SetUserIcon(string icon);
        void GetPlayerData();
        void GetInventoryData();
        void GetStateData();
        void BuyShopItem(string id);
        /// <summary>
        /// BuyItem and ReviveCharacter both take an isViewAds flag, while BuyShopItem takes only a
        /// string shop ID.
        /// </summary>
        void BuyItem(ItemType itemType, string itemID, bool isViewAds);
        void SelectCharacter(ItemType itemType, string itemID);
        void StartStoryLevel(int levelID);
        void EndStoryLevel(LevelEndMessage message);
        void StartEndlessLevel(string levelID);
        void EndEndlessLevel(LevelEndMessage message);
        void ReviveCharacter(bool isViewAds);
        void GetViewAdCountDown();
        void ViewAd(AdCategory category);
        void OpenGachabox(GachaboxType gachaboxType);
        void GetFreeGachaboxCountdown(GachaboxType gachaboxType);
        void OpenAdsGachabox();
        void ClaimAdsGachaboxReward();
        void SetTutorialState(int stateCount);
        void GetTutorialState();
        void SetTutorialFlag(uint flag);
        void GetTutorialFlag();
        void ClaimDailyReward();
        void ClaimDailyMission(int missionID);
        void ClaimPlayerLevelReward(int newPlayerLevel);
        void StartLevel(int curLevelId);
        void EndLevel(int curLevelId);
        void UnlockPop(int propId);
    }
}
