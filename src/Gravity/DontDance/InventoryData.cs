/*
 * Holds the shared enums for items, KPI tracking, levels, ladder ranks, login, mail, missions,
 * shop and popups, plus the result codes that replies carry and the numeric codes that tag each
 * request message. Result enums begin with Success, or Finished for ads, at 0, so default(T) and
 * any reply field never filled in read as success. Most members take implicit values in
 * declaration order, so inserting or reordering a member renumbers every later one and changes any
 * stored or transmitted value. The message code enums instead pin each value explicitly.
 */
using System;
using Gravity.ExcelSerializer;
using Newtonsoft.Json;

namespace Gravity.DontDance
{
    /// <summary>
    /// Values run None = 0, Role = 1, Weapon = 2, Equipment = 3, Pet = 4. They do not line up with
    /// ItemType, where 2 is Character, so the two cannot be cast into each other by number.
    /// </summary>
    public enum GrowthItemType
    {       
        None = 0,       
        Role,
        Weapon,
        Equipment,
        Pet,
    }

    /// <summary>
    /// The gold and ruble shortfalls are 4 and 5 here but 9 and 8 in InventoryResult, so converting
    /// between result enums by integer value lands on the wrong name.
    /// </summary>
    [IgnoreEnumValidation]
    public enum HeartResult
    {
        Success = 0,                            // 成功
        InvalidShopItem,                        // 无效商店项ID, ID不存在
        InvalidItemID,                          // 无效物品ID，物品在游戏中不存在
        InvalidAmount,                          // 无效物品数量，购买时物品数量出错
        NotEnoughGold,                          // 余额不足
        NotEnoughRuble,
        NotEnoughHeart,                         // 爱心数量不足
        ReachMaxContainerCapacity,              // 爱心数量达到上限
        ReachHeartDailyBuyMaxNumber,            // 每日购买次数达到最大
        ReachContainerDailyBuyMaxNumber,        // 私人宝箱每日购买次数达到最大
    }

    /// <summary>
    /// Carried by ReplyBuyShopItem, ReplyBuyItem and ReplyUnlockPop in IClientService. Values end
    /// with PurchaseFailed = 11 and PurchaseCanceled = 12.
    /// </summary>
    [IgnoreEnumValidation]
    public enum InventoryResult
    {
        Success = 0,                            // 成功
        InvalidInstanceID,                      // 无效库存实例ID, ID不存在                
        InvalidItemType,                        // 物品类型不正确
        InvalidItemID,                          // 无效物品ID，物品在游戏中不存在
        InvalidAmount,                          // 无效物品数量，购买时物品数量出错
        InvalidPayment,                         // 无法支持的购买方式
        InvalidMissionState,                    // 任务完成情况有误，不能购买
        AlreadyBought,                          // 已经购买过，在设计文档中是“无法重复购买”
        NotEnoughRuble,                         // 余额不足
        NotEnoughGold,                          // 余额不足
        NeedOnline,                             // 需要在线完成
        PurchaseFailed,                         // 在线服务器验证IAP失败
        PurchaseCanceled,
    }

    /// <summary>
    /// Paired with a string ID in IItemData, BuyItem and SelectCharacter. None = 0 is the default
    /// and the rest follow in order, so Character = 2 and Advertisement = 8.
    /// </summary>
    public enum ItemType
    {
        None = 0,       
        Currency,
        Character,  //角色
        Trail,      //轨迹
        Road,       //天空
        Fragment,   //碎片
        Package,
        SpecialItem,
        Advertisement,
    }

    /// <summary>
    /// Game = 0 is the default category, and Level and Character follow as 1 and 2.
    /// </summary>
    public enum KPICategory
    {
        Game = 0,                // 整体游戏流程
        Level,                   // 谱面流程
        Character,               // 角色
    }

    /// <summary>
    /// Never = 0 and Always = 7 bracket the six comparison members, so an unset value is Never.
    /// </summary>
    public enum KPICompleteFunction
    {
        Never = 0,
        Less,
        LessEqual,
        Greater,
        GreaterEqual,
        Equal,
        NotEqual,
        Always,
    }

    /// <summary>
    /// 性能指标的可选项
    /// </summary>
    [IgnoreEnumValidation]
    public enum KPIType
    {
        /// <summary>
        /// None takes 0 and the rest follow declaration order: Score = 1, CollectDiamond = 10,
        /// FinishTheLevel = 13, CumulativeScore = 14 and CumulativeEndlessScore = 31. CollectRed =
        /// 4 pairs with CumulativeCollectRed = 16 and CollectDashItem = 12 with
        /// CumulativeCollectDashItem = 24. IObjective.ReceiveEvent receives these values with an
        /// int.
        /// </summary>
        None,
        /// <summary>
        /// 分数
        /// </summary>
        Score,
        /// <summary>
        /// 目标碰撞
        /// </summary>
        GoalZone,
        /// <summary>
        /// 经过时间,目前只有classic level里面使用。
        /// </summary>
        TimeTicks,
        /// <summary>
        /// 红色物体收集
        /// </summary>
        CollectRed,
        /// <summary>
        /// 黄色物体收集
        /// </summary>
        CollectYellow,
        /// <summary>
        /// 蓝色物体收集
        /// </summary>
        CollectBlue,
        /// <summary>
        /// 绿色物体收集
        /// </summary>
        CollectGreen,
        /// <summary>
        /// 暗影体收集
        /// </summary>
        CollectMulticolour,
        /// <summary>
        /// 彩色球体
        /// </summary>
        CollectColorBall,
        /// <summary>
        /// 钻石收集
        /// </summary>
        CollectDiamond,
        /// <summary>
        /// 角色背包里的收藏品收集
        /// </summary>
        CollectObstacleItem,       
        /// <summary>
        /// 角色背包里的消耗品收集
        /// </summary>
        CollectDashItem,       
        /// <summary>
        /// 完成某个固定编号的关卡，这里面带出来一个关卡ID
        /// </summary>
        FinishTheLevel,
        /// <summary>
        /// 分数累计
        /// </summary>
        CumulativeScore,
        /// <summary>
        /// 目标碰撞累计
        /// </summary>
        CumulativeGoalZone,
        /// <summary>
        /// 红色物体收集累计
        /// </summary>
        CumulativeCollectRed,
        /// <summary>
        /// 黄色物体收集累计
        /// </summary>
        CumulativeCollectYellow,
        /// <summary>
        /// 蓝色物体收集累计
        /// </summary>
        CumulativeCollectBlue,
        /// <summary>
        /// 绿色物体收集累计
        /// </summary>
        CumulativeCollectGreen,
        /// <summary>
        /// 暗影体收集累计
        /// </summary>
        CumulativeCollectMulticolour,
        /// <summary>
        /// 彩色球体累计
        /// </summary>
        CumulativeCollectColorBall,
        /// <summary>
        /// 钻石收集累计
        /// </summary>
        CumulativeCollectDiamond,
        /// <summary>
        /// 角色背包里的收藏品收集累计
        /// </summary>
        CumulativeCollectObstacleItem,
        /// <summary>
        /// 角色背包里的消耗品收集累计
        /// </summary>
        CumulativeCollectDashItem,
        /// <summary>
        /// 完成关卡次数
        /// </summary>
        FinishLevelAmount,
        /// <summary>
        /// 看完一次视频累计
        /// </summary>
        WatchVideoAdAmount,
        /// <summary>
        /// 游戏每开始一次，运行次数+1
        /// </summary>
        StartGameAmount,
        /// <summary>
        /// 抽抽乐累计次数
        /// </summary>
        GacahboxAmount,
        /// <summary>
        /// 完成速度关卡次数
        /// </summary>
        FinishSpeedLevelAmount,
        /// <summary>
        /// 完成经典关卡次数
        /// </summary>
        FinishClassicLevelAmount,
        /// <summary>
        /// 无尽关卡分数累计
        /// </summary>
        CumulativeEndlessScore,
    }

    /// <summary>
    /// 对于性能指标的数值变化的约定
    /// </summary>
    public enum KPIValueOperation
    {
        /// <summary>
        /// 加分指标，能力数值比如斗技，一定是这种情况。
        /// </summary>
        Add,
        /// <summary>
        /// 直接覆盖的指标，一般是固定值比如难度这类的。
        /// </summary>
        Overwrite,
        /// <summary>
        /// （下一步做的指标）如果比已经存在的大就覆盖掉已经存在的值
        /// </summary>
        OverTop,
        /// <summary>
        /// 已经有的值被覆盖一次就不再变化
        /// </summary>
        EqualOverwrite,
    }

    /// <summary>
    /// Success = 0 is the default, so an unset value reads as success.
    /// </summary>
    public enum LadderGroupUpResult
    {
        Success = 0,
        Failed,
    }

    /// <summary>
    /// Values run 0 to 30 in declared order, so Bronze5 = 0, Silver5 = 5, Gold1 = 14 and Ace = 30.
    /// Each tier takes five consecutive values with rank 5 first. GetLadderLeaderboard takes one of
    /// these as its group.
    /// </summary>
    public enum LadderTournamentGroup
    {
        Bronze5,
        Bronze4,
        Bronze3,
        Bronze2,
        Bronze1,
        Silver5,
        Silver4,
        Silver3,
        Silver2,
        Silver1,
        Gold5,
        Gold4,
        Gold3,
        Gold2,
        Gold1,
        Platinum5,
        Platinum4,
        Platinum3,
        Platinum2,
        Platinum1,
        Diamond5,
        Diamond4,
        Diamond3,
        Diamond2,
        Diamond1,
        Master5,
        Master4,
        Master3,
        Master2,
        Master1,
        Ace,
    }

    /// <summary>
    /// InvalidToken = 2 and NoScore = 3 follow the generic Failed = 1.
    /// </summary>
    public enum LadderTournamentResult
    {
        Success = 0,
        Failed,
        InvalidToken,
        NoScore,
    }

    /// <summary>
    /// 关卡类型
    /// </summary>
    public enum LevelCategory
    {
        /// <summary>
        /// Values 0, 1 and 2 match LevelChapter member for member, so casting a LevelCategory to
        /// LevelChapter keeps the same mode name.
        /// </summary>
        Classic = 0,// 经典模式
        Speed,      // 速度模式
        Word,       // 歌词模式
    }

    /// <summary>
    /// 章节是按游戏类型区分的
    /// </summary>
    public enum LevelChapter
    {
        /// <summary>
        /// The explicit values pin chapter numbers, so they stay equal to the LevelCategory members
        /// of the same name.
        /// </summary>
        Classic = 0,
        Speed = 1,
        Word = 2,
    }

    /// <summary>
    /// Carried by the story, endless and plain level start and end replies. Values reach 16 at
    /// NotUsePayForUnlock, with NotStarted = 9, NotEnoughGold = 14 and NotEnoughRuble = 15.
    /// </summary>
    [IgnoreEnumValidation]
    public enum LevelResult
    {
        Success = 0,                            // 成功
        InvalidLevelID,                         // 无效的关卡ID
        InvalidCount,                           // 无效的挑战次数，只有量为负数时才会出现这个问题
        LockedLevelChapter,                     // 玩家所在章节未解锁
        LockedLevel,                            // 玩家所在关卡未解锁
        NotEnoughChallengeCount,                // 剩余挑战次数不足
        NotEnoughHeart,                         // 爱心不足
        NotEnoughStarNumber,                    // 星星数量不足
        NotEnoughLevelTicket,                   // 无尽模式门票不足
        NotStarted,                             // 关卡未经过StartLevel
        ChallengeCountReachMax,                 // 每日领取爱心宝箱的次数达到限制（与爱心宝箱的次数配置相关）
        ResetChallengeCountReachUpperLimit,     // 达到用钻石重置次数的上限
        ALreadyUnlockChapter,                   // 章节本身已经解锁，就不能再购买解锁章节了
        InvalidChapterID,                       // 无效的章节ID
        NotEnoughGold,                          // 余额不足
        NotEnoughRuble,
        NotUsePayForUnlock,                     // 在当前设置的规则下，该章节无法解锁
    }

    /// <summary>
    /// 关卡挂的星星数量 
    /// </summary>
    public enum LevelStarNumber
    {
        /// <summary>
        /// Each value equals the star count it names, so an int count of 0 to 3 casts directly and
        /// (LevelStarNumber)2 is Two. A count of 4 or more has no named member.
        /// </summary>
        None = 0,
        One,
        Two,
        Three,
    }

    public enum LevelUnlockState
    {
        /// <summary>
        /// Lock = 0 makes an unset state locked, and values rise through Unlock = 1 to Finish = 2.
        /// </summary>
        Lock = 0,
        Unlock,
        Finish,
    }

    /// <summary>
    /// Shared by ReplyLogin, ReplyLogout and ReplyReconnect in IClientNetworkService and by
    /// ReplyLogin and ReplyLogout in IClientService.
    /// </summary>
    public enum LoginResult
    {
        Success = 0,
        InvalidArgument,
        AccountNotExists,
        AccountPasswordNotMatch,
        InvalidLoginToken,
    }

    /// <summary>
    /// DeviceID is 0, so an unset login type reads as DeviceID.
    /// </summary>
    public enum LoginType
    {
        DeviceID,
        GameAccount,
    }

    /// <summary>
    /// Same members and values as NoticeboardContentType: RichText 0, Html 1, URL 2.
    /// </summary>
    public enum MailContentType
    {
        RichText,
        Html,
        URL,
    }

    /// <summary>
    /// Never = 0, so an unset expiry type reads as Never.
    /// </summary>
    public enum MailExpireType
    {
        Never,
        AfterSend,
        SpecifiedDateTime,
    }

    /// <summary>
    /// Carried by ReplyReadMail together with the mail ID.
    /// </summary>
    public enum MailResult
    {
        Success = 0,
        InvalidMailID,
    }

    /// <summary>
    /// Ordered Unread 0, Read 1, RewardClaimed 2, so a default value is Unread.
    /// </summary>
    public enum MailState
    {
        Unread,
        Read,
        RewardClaimed,
    }

    public enum MailType
    {
        System,
        User,
    }

    /// <summary>
    /// Also returned by ReplySetTutorialState, ReplySetTutorialFlag and
    /// ReplyClaimPlayerLevelReward, not only by mission claims.
    /// </summary>
    public enum MissionResult
    {
        Success = 0,
        InvalidMissionID,       // 任务编号无效
        UncompletedMission,     // 未完成的任务
        AlreadyClaimed,         // 任务奖励已经领取
        NeedOnline,             // 需要在线才能领取
    }

    /// <summary>
    /// 任务状态枚举
    /// </summary>
    public enum MissionState
    {
        /// <summary>
        /// 未完成
        /// </summary>
        Uncompleted,
        /// <summary>
        /// 完成，未领取
        /// </summary>
        Completed,
        /// <summary>
        /// 已领取
        /// </summary>
        Claimed,
    }

    /// <summary>
    /// Storyline = 0 is the default mission type.
    /// </summary>
    public enum MissionType
    {
        Storyline,          // 剧情
        Level,              // 关卡
        Daily,              // 每日任务，每天更新
        Star,               // 过关任务
        Activity,           // 活动任务
    }

    public enum NoticeboardContentType
    {
        RichText,
        Html,
        URL,
    }

    /// <summary>
    /// Same two members and values as PopupResult.
    /// </summary>
    public enum NoticeboardResult
    {
        Success = 0,
        InvalidChannelID,
    }

    /// <summary>
    /// ExemptAD = 1 is the only bit. Test it with (value &amp; ExemptAD) != 0 rather than equality,
    /// so a value carrying other bits still matches.
    /// </summary>
    [IgnoreEnumValidation]
    [FlagsAttribute]
    public enum PackageCategoryFlag
    {
        None = 0,
        ExemptAD = 1,
    }


    public enum PopupResult
    {
        Success = 0,
        InvalidChannelID,
    }

    /// <summary>
    /// The blank line does not reset numbering: NotPurchased is 4 and InvalidRefID is 5.
    /// </summary>
    public enum PrivilegeResult
    {
        Success = 0,
        AlreadyBought,          // 已经购买过
        AlreadyClaimed,         // 已经领取过
        NotEnoughPrice,         // 余额不足

        NotPurchased,           // 未购买
        InvalidRefID,           // 无效的引用ID
    }

    public enum PurchaseResult
    {
        Success = 0,
        Failed,
    }

    public enum PutQuestionResult
    {
        Success = 0,
        NoQuestion,
        InvalidID,
    }

    public enum RankResult
    {
        Success = 0,
        InvalidScore,
        InvalidRankIndex,
        InvalidLevelScore,
        InvalidLevelScoreMessage,
    }

    /// <summary>
    /// NormalShop = 0 is the default shop type.
    /// </summary>
    public enum ShopType
    {
        NormalShop = 0,         // 通用商店，经过通用商店里购买的物品不会重复发放   
        QuickPayment            // 快捷支付， 可以重复发放次数是由服务器决定的
    }

    public enum RemoveItemNewFlagResult
    {
        Success = 0,            // 成功
        InvalidID,
        InvalidType,            // 角色类型无效
    }

    /// <summary>
    /// Returned by ReplyReviveCharacter. Fail = 4 comes after the three currency shortfalls.
    /// </summary>
    public enum ReviveResult
    {
        Success = 0,                     // 成功
        NotEnoughGold,                   // 余额不足
        NotEnoughRuble,                  // 余额不足
        NotEnoughSoul,                   // 不足
        Fail,                            // 失败
    }

    /// <summary>
    /// Inventory（目前只有角色Character和角色技能Skill）中的物品
    /// </summary>
    public enum SelectionResult
    {
        /// <summary>
        /// Returned by ReplySelectCharacter. CountNotEnough = 8 is the highest value.
        /// </summary>
        Success = 0,            // 成功
        InvalidInstanceID,      // 仓库中的实例ID无效
        InvalidSlot,            // 无效的装备栏位
        InvalidWeapon,          // 无效武器类型
        FeatureLocked,          // 未解除装备
        AlreadySelected,        // 该实例已经装备在正确的位置上
        InvalidType,            // 无效的类型
        NotMatch,               // 类型与位置不匹配，不能装备
        CountNotEnough,
    }

    /// <summary>
    /// None = 0 means no error. NotifyError in IClientService receives these values.
    /// </summary>
    public enum ServerError
    {
        None,
        InvalidSession,
    }

    public enum ServerMode
    {
        RemoteServer, // 仅使用远段的
        LocalServer,  // 本地服务器与远端服务器互动，本地的比远端快时暑同步到远端。
    }

    /// <summary>
    /// The codes are explicit and non-sequential, so reordering or renaming members leaves the
    /// numbers unchanged. None of them equals a ServerNetworkServiceMsgType value.
    /// </summary>
    public enum ServerNetworkAdminServiceMsgType
    {
        AdminRPC0 = 13126,
        AdminRPC1 = 62343,
        AdminRPC2 = 62151,
    }

    /// <summary>
    /// Each member names a request in IServerNetworkServiceDesign, and every code is below 65536.
    /// CreateAccount, Login, Logout, SetUsername and SetUserIcon reuse the exact codes of the same
    /// names in ServerServiceMsgType: 3795, 47378, 56275, 24157 and 36278.
    /// </summary>
    public enum ServerNetworkServiceMsgType
    {
        CreateAccount = 3795,
        Login = 47378,
        Logout = 56275,
        Reconnect = 50356,
        GetServerVersion = 8152,
        SetUsername = 24157,
        SetUserIcon = 36278,
        SetPlayerLevel = 27444,
        SetDeviceToken = 29208,
        SetPlatformInfo = 5729,
        GetAccountData = 49181,
        GetGameStateData = 49799,
        GetMailboxData = 16075,
        GetSocialData = 50008,
        ReadMail = 38304,
        ClaimMailReward = 11975,

        StartLadderTournament = 13395,
        GetLadderRank = 35230,
        GetLadderLeaderboard = 16623,

        GetNoticeboard = 3955,
        RedeemGift = 5964,
        SendServiceMail = 11426,
        GetPopup = 54145,

        DownloadCloudDocument = 1810,
        UploadCloudDocument = 16464,
        SyncCloudDocument = 2737,
    }

    /// <summary>
    /// Holds one explicit code for each of the 32 IServerService methods. Every value within this
    /// enum is distinct, so a code maps back to exactly one member.
    /// </summary>
    public enum ServerServiceMsgType
    {
        CreateAccount = 3795,
        Login = 47378,
        Logout = 56275,
        SetUsername = 24157,
        SetUserIcon = 36278,
        GetPlayerData = 41605,
        GetInventoryData = 18886,
        GetStateData = 24355,
        BuyShopItem = 20507,
        BuyItem = 20552,
        SelectCharacter = 18888,
        StartStoryLevel = 3741,
        EndStoryLevel = 35854,

        StartEndlessLevel = 60859,
        EndEndlessLevel = 31831,

        ReviveCharacter = 40746,

        GetViewAdCountDown = 12624,
        ViewAd = 21199,
        OpenGachabox = 40070,
        GetFreeGachaboxCountdown = 16992,
        OpenAdsGachabox = 43062,
        ClaimAdsGachaboxReward = 62069,
        SetTutorialState = 2376,
        GetTutorialState = 1607,
        SetTutorialFlag = 20157,
        GetTutorialFlag = 16809,
        ClaimDailyReward = 20124,
        ClaimDailyMission = 1954,
        ClaimPlayerLevelReward = 29029,
        StartLevel = 48894,
        EndLevel = 18566,
        UnlockPop = 34581,
    }

    /// <summary>
    /// Returned by ReplySendServiceMail in IClientNetworkService.
    /// </summary>
    public enum ServiceMailResult
    {
        Success = 0,
        InvalidMessage,
        InvalidContent,
    }

    /// <summary>
    /// The seven slots A to G take values 0 to 6, so each fits as an index into a seven-element
    /// array.
    /// </summary>
    public enum SkillConfigPosition
    {
        A = 0,
        B,
        C,
        D,
        E,
        F,
        G,       
    }

    /// <summary>
    /// None = 3 follows the three skill slots, so 0 to 2 index a three-slot array and None falls
    /// just outside it. default(SkillPosition) is FirstSkill, not None.
    /// </summary>
    public enum SkillPosition
    {
        //当前技能枚举
        FirstSkill = 0,
        SecondSkill = 1,
        ThirdSkill = 2,
        None = 3,
    }

    /// <summary>
    /// ForceLogout is the only member and equals 0, so default(SystemEventType) reads as
    /// ForceLogout.
    /// </summary>
    public enum SystemEventType
    {
        ForceLogout,
    }

    public enum TutorialResult
    {
        Success = 0,
        Fail = 1,
    }

    /// <summary>
    /// 看广告结果
    /// </summary>
    public enum ViewAdResult
    {
        /// <summary>
        /// Finished takes the 0 slot that other result enums give to Success. Then Skipped = 1,
        /// Failed = 2 and NotReady = 3, ending with NetworkNotReachable = 6.
        /// </summary>
        Finished = 0,
        Skipped,
        // 未完成就点击了关闭按钮
        Failed,
        // 视频未准备好
        NotReady,
        AlreadyMaxViewCount,
        AlreadyViewAd,
        NetworkNotReachable,
    }

    /// <summary>
    /// 武器穿戴位置
    /// </summary>
    public enum WeaponPosition
    {
        /// <summary>
        /// 主武器
        /// </summary>
        MainPosition = 0,
        /// <summary>
        /// 副武器
        /// </summary>
        SecondPosition = 1,
        /// <summary>
        /// 炮台
        /// </summary>
        GunPosition = 2,
        /// <summary>
        /// 面具
        /// </summary>
        MaskPosition = 3,
        /// <summary>
        /// 印章
        /// </summary>
        StampPosition = 4,
        /// <summary>
        /// 披风
        /// </summary>
        CloakPosition = 5,
    }

    /// <summary>
    /// Success = 0, with AlreadyClaimed = 1 through Timeout = 4.
    /// </summary>
    public enum MonthCardRewardResult
    {
        Success = 0,
        AlreadyClaimed,//已经领取
        NoMonthCard,//没有月卡
        NeedOnline,
        Timeout,//时间过期
    }
    public enum PopupCloseButtonType
    {
        Normal,
        Dim,
    }
    public enum ReplyPopupResult
    {
        Success=0,
        Failed,
        AlreadyPay,
    }
    /// <summary>
    /// None = 0 precedes four named conditions valued 1 to 4, with Other = 5 last.
    /// </summary>
    public enum PopupCondition
    {
        None,
        /// <summary>
        /// 通关谱面
        /// </summary>
        ClearLevelSuccess,
        /// <summary>
        /// 上阵角色
        /// </summary>
        EnterRole,
        /// <summary>
        /// 上阵宠物
        /// </summary>
        EnterPet,
        /// <summary>
        /// 上阵武器
        /// </summary>
        EnterWeapon,
        Other,
    }
    public enum PopupBuyButtonText
    { 
        Normal,
        Claim,
    }
    public enum PopupBuyButtonType
    {
        Normal,
        Cheat,
    }
}
