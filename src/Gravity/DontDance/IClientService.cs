/*
 * Declares the callbacks that bring back results of the gameplay requests in IServerService:
 * account, shop purchases, character selection, level start and end, revives, ads, loot boxes,
 * tutorial progress and daily rewards. Most Reply methods take a result enum first and may add the
 * item, state or reply message involved. The three Push methods deliver raw NetBuffers that the
 * implementer parses.
 */
using Lidgren.Network;

namespace Gravity.DontDance
{
    public interface IClientService
    {
        /// <summary>
        /// NotifyError is not paired with any request and carries only a ServerError such as
        /// InvalidSession.
        /// </summary>
        void NotifyError(ServerError error);
        void ReplyCreateAccount(AccountResult result, string uid);
        void ReplyLogin(LoginResult result, string sessionId);
        void ReplyLogout(LoginResult result);
        void ReplySetUsername(AccountResult result);
        void ReplySetUserIcon(AccountResult result);
        void PushPlayerData(NetBuffer buffer);
        void PushInventoryData(NetBuffer buffer);
        void PushStateData(NetBuffer buffer);
        /// <summary>
        /// ReplyBuyShopItem passes an error string alongside the InventoryResult, so the handler
        /// gets both a code and text.
        /// </summary>
        void ReplyBuyShopItem(InventoryResult result, string id, string error);
        void ReplyBuyItem(InventoryResult result, ItemType itemType, string itemID);
        void ReplySelectCharacter(SelectionResult result, ItemType itemType, string itemID);
        void ReplyStartStoryLevel(LevelResult result);
        void ReplyEndStoryLevel(LevelResult result);
        void ReplyStartEndlessLevel(LevelResult result);
        void ReplyEndEndlessLevel(LevelResult result);
        void ReplyReviveCharacter(ReviveResult result);
        /// <summary>
        /// ReplyGetViewAdCountDown has no parameters, so the call itself is all it carries.
        /// </summary>
        void ReplyGetViewAdCountDown();
        void ReplyViewAd(ViewAdResult result, ViewAdReplyMessage replyMsg);
        void ReplyOpenGachabox(GachaboxResult result, GachaboxReplyMessage reply);
        void ReplyGetFreeGachaboxCountdown(GachaboxResult result, FreeGachaboxCountdownMessage reply);
        /// <summary>
        /// ReplyOpenAdsGachabox adds an int index between the result and the reply message,
        /// although the request OpenAdsGachabox takes no arguments.
        /// </summary>
        void ReplyOpenAdsGachabox(GachaboxResult result, int index, GachaboxReplyMessage reply);
        void ReplyClaimAdsGachaboxReward(GachaboxResult result, GachaboxReplyMessage reply);
        void ReplySetTutorialState(MissionResult result, int state);
        void ReplyGetTutorialState(int state);
        /// <summary>
        /// Tutorial progress travels as an int state and a separate uint flag, each with its own
        /// set and get reply.
        /// </summary>
        void ReplySetTutorialFlag(MissionResult result, uint flag);
        void ReplyGetTutorialFlag(uint flag);
        void ReplyClaimDailyReward(DailyRewardResult result, RewardReplyMessage reply);
        void ReplyClaimDailyMission(MissionResult result);
        /// <summary>
        /// Unlike the other replies, the result comes second here, after the new player level.
        /// </summary>
        void ReplyClaimPlayerLevelReward(int newPlayerLevel, MissionResult result);
        void ReplyStartLevel(LevelResult result);
        void ReplyEndLevel(LevelResult result);
        /// <summary>
        /// The unlocked item is an int id, while ReplyBuyItem identifies items by ItemType and a
        /// string ID.
        /// </summary>
        void ReplyUnlockPop(InventoryResult resule,int id);
    }
}
