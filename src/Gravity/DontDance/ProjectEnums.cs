/*
 * The results, kinds and states that the server and the client exchange. Result enums begin with
 * Success at 0, as in InventoryData.cs; enums that the data or the wire carries as plain numbers have
 * no members.
 */
namespace Gravity.DontDance
{
    public enum AccountResult
    {
        Success = 0,
    }

    public enum GameStateResult
    {
        Success = 0,
    }

    public enum CloudStorageResult
    {
        Success = 0,
        Failed,
    }

    public enum DailyRewardResult
    {
        Success = 0,
        AlreadyClaimed,
    }

    public enum GachaboxResult
    {
        Success = 0,
        AdsFailed,
        NeedViewAdClaim,
        NotEnoughRuble,
    }

    /// <summary>
    /// Ordered: a level end raises the player's TreasureGrade only to a higher box.
    /// </summary>
    public enum GachaboxType
    {
        None = 0,
        Normal,
        Middle,
        Advance,
    }

    public enum AdCategory
    {
        MainMenuBanner,
        GetClue,
        FreeGacahbox,
        OpenTreasure,
        LevelSuccess,
        LevelFailed,
        GetTrail,
        GetRoad,
        GetAvatar,
        FreeRevive,
        FreeDiamond,
        ExitGame,
        BackGame,
    }

    public enum AdsItemSate
    {
        CountDown,
        CountDownComplete,
        Finish,
    }

    public enum CharacterGrade
    {
        A,
    }

    public enum CharacterUnlockType
    {
        Shop,
        Collection,
        Payment,
    }

    public enum CurrencyType
    {
        Coin,
        Diamond,
        CNY,
    }

    public enum DailyMissionType
    {
    }

    public enum DevicePlatform
    {
    }

    public enum AvatarMissionType
    {
    }

    public enum AvatarInautuguralPrivilege
    {
    }

    /// <summary>
    /// The reply and push codes that ClientService registers its handlers under.
    /// </summary>
    public enum ClientServiceMsgType
    {
        NotifyError = 12565,
        ReplyCreateAccount = 39017,
        ReplyLogin = 60295,
        ReplyLogout = 46145,
        ReplySetUsername = 38905,
        ReplySetUserIcon = 17426,
        PushPlayerData = 10033,
        PushInventoryData = 65508,
        PushStateData = 27345,
        ReplyBuyShopItem = 39359,
        ReplyBuyItem = 64934,
        ReplySelectCharacter = 18235,
        ReplyStartStoryLevel = 110,
        ReplyEndStoryLevel = 6836,
        ReplyStartEndlessLevel = 55678,
        ReplyEndEndlessLevel = 29348,
        ReplyReviveCharacter = 37337,
        ReplyGetViewAdCountDown = 25252,
        ReplyViewAd = 15709,
        ReplyOpenGachabox = 10062,
        ReplyGetFreeGachaboxCountdown = 15089,
        ReplyOpenAdsGachabox = 42693,
        ReplyClaimAdsGachaboxReward = 54199,
        ReplySetTutorialState = 19462,
        ReplyGetTutorialState = 17161,
        ReplySetTutorialFlag = 16462,
        ReplyGetTutorialFlag = 20314,
        ReplyClaimDailyReward = 3026,
        ReplyClaimDailyMission = 13159,
        ReplyClaimPlayerLevelReward = 20647,
        ReplyStartLevel = 7138,
        ReplyEndLevel = 1195,
        ReplyUnlockPop = 39577,
    }

    public interface INetworkObject
    {
        int InstanceID { get; set; }
    }

    // Analytics events that the local server sends through AnalyticsManager.SendEvent.
    public class LevelFailed { public string levelID; }
    public class LevelSuccess { public string levelID; }
    public class GetCharacterAvater { public string itemID; }
    public class GetTailAvater { public string itemID; }
    public class GetRoadAvater { public string itemID; }
}
