/*
 * Declares the gameplay requests the client sends: account, data fetches, purchases, character
 * selection, story, endless and plain level runs, revives, ads, loot boxes, tutorial state, daily
 * rewards, missions, level rewards and unlocks. Each member has a same-named code in
 * ServerServiceMsgType. Each also has a Reply counterpart in IClientService, except the three data
 * getters, whose answers come as Push methods.
 */
namespace Gravity.DontDance
{
    public interface IServerService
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
        void BuyItem(ItemType itemType, string itemID, bool isViewAds);
        void SelectCharacter(ItemType itemType, string itemID);
        void StartStoryLevel(int levelID);
        void EndStoryLevel(LevelEndMessage message);
        /// <summary>
        /// Endless levels are identified by a string, while story levels and StartLevel use an int.
        /// </summary>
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
