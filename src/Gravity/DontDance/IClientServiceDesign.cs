/*
 * Declares the same client-side callbacks as IClientService, member for member and with matching
 * signatures, covering account, shop, level, revive, ad, loot box, tutorial, daily reward and
 * mission replies plus three raw NetBuffer pushes. The shown result enums used here, LoginResult,
 * InventoryResult, SelectionResult, LevelResult, ReviveResult and MissionResult, all put Success
 * at 0, so an unset value reads as success.
 */
using Lidgren.Network;

namespace Gravity.DontDance
{
    public interface IClientServiceDesign
    {
        void NotifyError(ServerError error);
        void ReplyCreateAccount(AccountResult result, string uid);
        void ReplyLogin(LoginResult result, string sessionId);
        void ReplyLogout(LoginResult result);
        void ReplySetUsername(AccountResult result);
        void ReplySetUserIcon(AccountResult result);
        void PushPlayerData(NetBuffer buffer);
        void PushInventoryData(NetBuffer buffer);
        void PushStateData(NetBuffer buffer);
        void ReplyBuyShopItem(InventoryResult result, string id, string error);
        void ReplyBuyItem(InventoryResult result, ItemType itemType, string itemID);
        void ReplySelectCharacter(SelectionResult result, ItemType itemType, string itemID);
        void ReplyStartStoryLevel(LevelResult result);
        void ReplyEndStoryLevel(LevelResult result);
        void ReplyStartEndlessLevel(LevelResult result);
        void ReplyEndEndlessLevel(LevelResult result);
        void ReplyReviveCharacter(ReviveResult result);
        void ReplyGetViewAdCountDown();
        void ReplyViewAd(ViewAdResult result, ViewAdReplyMessage replyMsg);
        void ReplyOpenGachabox(GachaboxResult result, GachaboxReplyMessage reply);
        void ReplyGetFreeGachaboxCountdown(GachaboxResult result, FreeGachaboxCountdownMessage reply);
        void ReplyOpenAdsGachabox(GachaboxResult result, int index, GachaboxReplyMessage reply);
        void ReplyClaimAdsGachaboxReward(GachaboxResult result, GachaboxReplyMessage reply);
        void ReplySetTutorialState(MissionResult result, int state);
        void ReplyGetTutorialState(int state);
        void ReplySetTutorialFlag(MissionResult result, uint flag);
        void ReplyGetTutorialFlag(uint flag);
        void ReplyClaimDailyReward(DailyRewardResult result, RewardReplyMessage reply);
        void ReplyClaimDailyMission(MissionResult result);
        void ReplyClaimPlayerLevelReward(int newPlayerLevel, MissionResult result);
        void ReplyStartLevel(LevelResult result);
        void ReplyEndLevel(LevelResult result);
        void ReplyUnlockPop(InventoryResult resule, int id);
    }
}
