/*
 * Runs the game's server logic on the device. Client requests arrive as method calls that read and
 * change the player, inventory and state records loaded from DatabaseService, and each answer goes
 * back through a ClientService Raise…Event call. Init must run first, because it fills the
 * database, gameData, random and objectiveManager fields that the other methods use. BeginGame
 * then runs the daily reset check, schedules the midnight reset and registers missions with the
 * ObjectiveManager. Most methods that change data end the same way: Save* writes a record to the
 * database, Sync* pushes it to the client, and the reply event goes last. Ad views, ad gachaboxes
 * and in-app purchases finish in callbacks from AdvertisementManager and ServiceProviderManager,
 * so their results arrive after the calling method has returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gravity.Platform;
using UnityEngine;
using Utility = Gravity.Utility;

namespace Gravity.DontDance
{
    public class LocalServerService : IServerService
    {
        #region Data
        /// <summary>
        /// One logger shared by all instances, tagged with the declaring type found through
        /// reflection, so messages from this class appear under its name.
        /// </summary>
        private static readonly ILogger logger = new UnityLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Player, inventory and state records returned by the database in Init. Methods change
        /// them in place and persist them only through SavePlayer, SaveInventory and SaveState, so
        /// a change is lost if the matching Save call is skipped.
        /// </summary>
        private Player player;
        private Inventory inventory;
        private State state;

        /// <summary>
        /// Every reply and every Sync call goes through this service, so it has to be set from
        /// outside before the first request or sync.
        /// </summary>
        internal ClientService clientService;
        internal IServerNetworkService remoteServerService;

        /// <summary>
        /// Used only to schedule and stop the midnight reset task.
        /// </summary>
        private TimeService timeService;

        private DatabaseService database;
        
        /// <summary>
        /// Read-only game tables (ads, items, levels, missions, products); set in Init and cleared
        /// in Shutdown.
        /// </summary>
        private GameDataSet gameData;

        /// <summary>
        /// Receives KPI events through PostEvent and drives the registered Mission objects.
        /// BeginMission and EndMission reset it, so objectives exist only between BeginGame and
        /// EndGame.
        /// </summary>
        private ObjectiveManager objectiveManager;

        /// <summary>
        /// Seeded in Init and used for gachabox draws and the daily mission draw.
        /// RandomSelectTargetItemData uses UnityEngine.Random instead.
        /// </summary>
        private System.Random random;

        /// <summary>
        /// Handle of the pending midnight reset. A non-null value means a reset is scheduled:
        /// DailyResetCountdownTask checks it so that only one task runs, and OnDailyReset clears it
        /// before scheduling the next.
        /// </summary>
        private System.Collections.IEnumerator dailyResetTask;

        /// <summary>
        /// Level chosen by StartStoryLevel and read back by EndStoryLevel. The end message carries
        /// no level ID, so a story level must be started before it is ended. Both fields are
        /// cleared after settlement.
        /// </summary>
        private int startedStoryLevelID;
        private bool storyLevelStarted;

        /// <summary>
        /// Entry drawn by OpenAdsGachabox and held until ClaimAdsGachaboxReward grants it.
        /// LocalAddViewAdFreeGachabox sets it back to null, so every claim must follow an open.
        /// </summary>
        private AdGachaboxEntry adsGachaboxEntry;

        #endregion


        /// <summary>
        /// Brings the saved ad states up to date with the ad table at game start. Each table item
        /// that has no saved state gets one that is ready to watch. Then any item still counting
        /// down whose countdown has passed becomes ready. The changes stay in memory; BeginGame
        /// saves and syncs them afterwards.
        /// </summary>
        private void BeginInitAd()
        {
            var instance = AdvertisementManager.Instance;
            System.DateTime now = TimeUtility.Now();
            AdvertisementItem adItem = null;
            foreach (var item in gameData.advertisementItemDictionary)
            {
                if (!state.AdItemStates.ContainsKey(item.Key))
                {
                    // A new state starts at zero views and CountDownComplete, so the ad can be
                    // shown at once. StartTime keeps the default DateTime value, because it is
                    // only compared while the item is counting down.
                    state.AdItemStates.Add(item.Key, new AdvertisementItemState()
                    {
                        ItemID = item.Key,
                        ViewCount = 0,
                        StartTime = new DateTime(),
                        ItemState = AdsItemSate.CountDownComplete,
                    });
                }
            }

            foreach (var item in state.AdItemStates.Values)
            {
                if (item.ItemState == AdsItemSate.CountDown)
                {
                    adItem = gameData.GetAdvertisementItemData(item.ItemID);
                    if (adItem.EnableCountdown)
                    {
                        // Example: with a countdown of 30 minutes and a StartTime of 10:00, any
                        // check from 10:30 on moves the item to ready.
                        if (now - item.StartTime >= adItem.CountDown)
                        {
                            item.ItemState = AdsItemSate.CountDownComplete;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Runs the same sweep as BeginInitAd, but also closes items that have reached their daily
        /// limit. An item that is counting down and whose ViewCount has reached DailyCount becomes
        /// Finish. Otherwise it becomes ready once its countdown has passed. State is saved and
        /// pushed only when something changed, but the reply is always raised.
        /// </summary>
        public void GetViewAdCountDown()
        {
            bool isChanged = false;
            System.DateTime now = TimeUtility.Now();
            AdvertisementItem curData = null;
            foreach (var item in state.AdItemStates.Values)
            {
                if (item.ItemState == AdsItemSate.CountDown)
                {
                    curData = gameData.GetAdvertisementItemData(item.ItemID);
                    if (curData.EnableCountdown)
                    {
                        // The daily limit is checked first, so an item at its limit becomes Finish
                        // even if its countdown has also run out. Example: with DailyCount 5 and
                        // ViewCount 5 the item finishes; with ViewCount 4 it waits for the
                        // countdown.
                        if (curData.EnableDailyCount && item.ViewCount >= curData.DailyCount)
                        {
                            isChanged = true;
                            item.ItemState = AdsItemSate.Finish;
                        }else if(now - item.StartTime >= curData.CountDown)
                        {
                            isChanged = true;
                            item.ItemState = AdsItemSate.CountDownComplete;
                        }
                    }
                }
            }

            if (isChanged)
            {
                SaveState();
                SyncState();
            }
            
            // Raised in every case, so the client always gets an answer, whether or not any ad
            // changed.
            clientService.RaiseReplyGetViewAdCountDownEvent();
        }

        /// <summary>
        /// Checks every condition for showing the ad before it asks AdvertisementManager to show
        /// it. Each failed check answers Failed at once and nothing is saved. Views and rewards are
        /// counted later, in HandleRewarded, from the show callback.
        /// </summary>
        public void ViewAd(AdCategory category)
        {
            var replyMsg = new ViewAdReplyMessage() {Category = category};
            AdvertisementItem itemData = gameData.GetAdvertisementItemData(category);
            if (itemData == null)
            {
                clientService.RaiseReplyViewAdEvent(ViewAdResult.Failed, replyMsg);
                return;
            }
            AdvertisementItemState itemState = null;
            // An ad that has no saved state, for example one added to the table after BeginGame
            // ran, gets a ready state here so that the checks below can run. The state is added
            // only in memory.
            if (!state.AdItemStates.TryGetValue(itemData.ItemID, out itemState))
            {
                itemState = new AdvertisementItemState()
                {
                    ItemID = itemData.ItemID,
                    ItemState = AdsItemSate.CountDownComplete,
                };
                state.AdItemStates.Add(itemData.ItemID, itemState);
            }
            
            // 如果 是banner, nativeAds, interstitial, 且有付费买过无广告礼包 
            if (itemData.ItemAdsType == AdsType.BannerAds ||
                itemData.ItemAdsType == AdsType.InterstitialAds ||
                itemData.ItemAdsType == AdsType.NativeAd)
            {
                // Tests the ExemptAD bit in the player's PackageFlag, which SetPackageFlag sets
                // when a non-repeatable package of that category is bought in LocalAddShopItem.
                // Rewarded videos are not in the type list above, so they stay available.
                if (CheckPackageFlag(PackageCategoryFlag.ExemptAD))
                {
                    clientService.RaiseReplyViewAdEvent(ViewAdResult.Failed, replyMsg);
                    return;
                }
            }
            // 判断 itemState 是否能看广告
            if (itemState.ItemState != AdsItemSate.CountDownComplete)
            {
                clientService.RaiseReplyViewAdEvent(ViewAdResult.Failed, replyMsg);
                return;
            }
            // Only CountDownComplete allows a view: CountDown waits for time to pass and Finish
            // waits for DailyReset. This second guard catches an item that is ready but has
            // already reached its daily count.
            if (itemData.EnableDailyCount && itemState.ViewCount >= itemData.DailyCount)
            {
                clientService.RaiseReplyViewAdEvent(ViewAdResult.Failed, replyMsg);
                return;
            }

            AdsType adsType = itemData.ItemAdsType;
            // An ad item of type None is refused after the state checks, so it never reaches the
            // ad manager.
            if (adsType == AdsType.None)
            {
                clientService.RaiseReplyViewAdEvent(ViewAdResult.Failed, replyMsg);
                return;
            }

            // Show runs asynchronously. The lambda captures only category, and HandleRewarded uses
            // it to look the item up again when the result arrives.
            AdvertisementManager.Instance.Show(itemData.AdSceneID, adsType,
                result => { HandleRewarded(result, category); });
        }
        /// <summary>
        /// 恢复广告状态
        /// </summary>
        /// <param name="result"></param>
        /// <param name="category"></param>
        private void HandleRewarded(AdsResult result, AdCategory category)
        {
            // The reply always carries the category, so the client can tell which ad the result
            // belongs to.
            var replyMsg = new ViewAdReplyMessage() {Category = category};

            // Not-ready and no-network results get their own reply codes so that the client can
            // tell them apart from a plain failure. Any other non-success result answers Failed.
            // None of these results changes the view count.
            if (result == AdsResult.NotReady)
            {
                clientService.RaiseReplyViewAdEvent(ViewAdResult.NotReady, replyMsg);
                return;
            }

            if (result == AdsResult.NetworkNotReachable)
            {
                clientService.RaiseReplyViewAdEvent(ViewAdResult.NetworkNotReachable, replyMsg);
                return;
            }

            if (result != AdsResult.Success)
            {
                clientService.RaiseReplyViewAdEvent(ViewAdResult.Failed, replyMsg);
                return;
            }

            // Item data and state are looked up again from the category, because the callback
            // receives nothing else. A missing entry at this point answers Failed without counting
            // the view.
            AdvertisementItem itemData = gameData.GetAdvertisementItemData(category);
            if (itemData == null)
            {
                clientService.RaiseReplyViewAdEvent(ViewAdResult.Failed, replyMsg);
                return;
            }

            AdvertisementItemState itemState = null;
            if (!state.AdItemStates.TryGetValue(itemData.ItemID, out itemState))
            {
                clientService.RaiseReplyViewAdEvent(ViewAdResult.Failed, replyMsg);
                return;
            }

            // The view is counted before the next state is chosen. Example: DailyCount 3 and
            // ViewCount going from 2 to 3 gives Finish until DailyReset. ViewCount going from 1 to
            // 2 with a countdown enabled gives CountDown starting now. With neither limit enabled,
            // the item stays ready.
            itemState.ViewCount += 1;
            
            if (itemData.EnableDailyCount && itemState.ViewCount >= itemData.DailyCount)
            {
                itemState.ItemState = AdsItemSate.Finish;
            }
            else if (itemData.EnableCountdown)
            {
                itemState.ItemState = AdsItemSate.CountDown;
                itemState.StartTime = TimeUtility.Now();
            }
            else
            {
                itemState.ItemState = AdsItemSate.CountDownComplete;
            }

            // Rewards are granted, and the same list is copied into the reply so the client can
            // show what was given.
            if (itemData.RewardItems != null)
            {
                AddItems(itemData.RewardItems);
                replyMsg.EntryList.AddRange(itemData.RewardItems);
            }
            
            // 观看广告任务
            if (itemData.ItemAdsType == AdsType.RewardedVideo)
            {
                // Only rewarded video views advance the watch-ad KPI; banner, interstitial and
                // native views do not.
                objectiveManager.PostEvent(KPIType.WatchVideoAdAmount, 1);
            }

            // All three records are saved and synced, because rewards and objective updates can
            // touch currency, inventory and mission state.
            SavePlayer();
            SaveState();
            SaveInventory();
            
            SyncPlayer();
            SyncState();
            SyncInventory();
            
            clientService.RaiseReplyViewAdEvent(ViewAdResult.Finished, replyMsg);
        }

        #region 初始化
        /// <summary>
        /// Returns the one shared instance, which the nested holder class creates the first time
        /// this property is read.
        /// </summary>
        public static LocalServerService Instance
        {
            get { return Nested.instance; }
        }

        /// <summary>
        /// Must run once before BeginGame or any request. Database and game data are loaded before
        /// the player, inventory and state are read. The IAP setup reads
        /// gameData.productDataDictionary, so it has to come after gameData.Init.
        /// </summary>
        public void Init()
        {
            int seed = Utility.GenerateRandomInt32();
            random = new System.Random(seed);
            
            objectiveManager = new ObjectiveManager();
            
            //初始化数据
            database = DatabaseService.Instance;
            database.Load();
            
            gameData = GameDataSet.Instance;
            gameData.Init();
            
            timeService = TimeService.Instance;

            player = database.FindPlayer();
            inventory = database.FindInventory();
            state = database.FindState();

            // 初始化内购库
            this.InitIAP();
        }

        /// <summary>
        /// Drops the objective manager and game data and shuts the database down; Init has to run
        /// again before the service is used.
        /// </summary>
        public void Shutdown()
        {
            objectiveManager = null;
            gameData = null;

            database.Shutdown();
        }

        /// <summary>
        /// 开始游戏
        /// </summary>
        public void BeginGame()
        {
            // One timestamp is used for both the same-day check and the new LastLogin value.
            var now = TimeUtility.Now();

            // The reset runs only when the last login fell on an earlier calendar day, and it runs
            // before LastLogin moves forward. Updating LastLogin first would make this check
            // always see the same day.
            if (!TimeUtility.IsSameDay(player.LastLogin, now))
            {
                this.DailyReset();
            }
            player.LastLogin = now;
            // Schedules the midnight reset for players who stay in the game past 0:00. Nothing
            // happens if a reset is already pending.
            this.DailyResetCountdownTask();

            // BeginMission clears the objective manager and registers missions from state, so it
            // runs after DailyReset may have replaced the daily missions.
            // BeginRandomTargetRewardItem makes sure a gachabox target is set before any gachabox
            // is opened.
            this.BeginMission();
            this.BeginInitAd();
            this.BeginRandomTargetRewardItem();

            // Everything changed above lives only in memory until these calls. The saves write to
            // the database and the syncs push the same records to the client.
            this.SavePlayer();
            this.SaveState();
            this.SaveInventory();

            this.SyncPlayer();
            this.SyncState();
            this.SyncInventory();
        }

        /// <summary>
        /// 结束游戏
        /// </summary>
        public void EndGame()
        {
            // Clears all registered objectives, so KPI events posted after this point no longer
            // advance missions, then persists all three records.
            this.EndMission();

            this.SavePlayer();
            this.SaveInventory();
            this.SaveState();
        }

        /// <summary>
        /// 每日重置
        /// </summary>
        private void DailyReset()
        {
            // Restores one free revive and two ad gachabox openings for the new day;
            // ReviveCharacter and OpenAdsGachabox use them up.
            player.FreeReviveFlag = true;
            player.AdsGachaboxCount = 2;

            // An ad's daily views count again from zero, and one finished for the day can be watched again.
            foreach (var item in state.AdItemStates.Values)
            {
                item.ViewCount = 0;
                if (item.ItemState == AdsItemSate.Finish)
                    item.ItemState = AdsItemSate.CountDownComplete;
            }

            // ResetDailyReward restarts the sign-in cycle only after a full week.
            // ResetDailyMission replaces the daily missions with a new random draw and registers
            // them.
            this.ResetDailyReward();

            this.ResetDailyMission();
        }

        /// <summary>
        /// 同步角色数据
        /// </summary>

        public void SyncPlayer()
        {
            // Pushes the player record to the client as a message buffer. Like the other Sync
            // methods it does not save, so callers pair it with the matching Save call.
            clientService.RaisePushPlayerDataEvent(player.GetMessageBuffer());
        }

        public void SyncInventory()
        {
            clientService.RaisePushInventoryDataEvent(inventory.GetMessageBuffer());
        }

        public void SyncState()
        {
            clientService.RaisePushStateDataEvent(state.GetMessageBuffer());
        }

        /// <summary>
        /// 保存角色数据
        /// </summary>
        public void SavePlayer()
        {
            // Writes the in-memory record back through DatabaseService.Update. The Save methods do
            // not notify the client; that is left to the Sync methods.
            database.Update(player);
        }

        public void SaveInventory()
        {
            database.Update(inventory);
        }

        public void SaveState()
        {
            database.Update(state);
        }
        #endregion

        #region 登陆/账户
        /// <summary>
        /// 创建账号并登陆
        /// </summary>
        /// <param name="username">账号</param>
        /// <param name="password">密码</param>
        public void CreateAccount(string username, string password)
        {
            // There are no accounts in local play: creating an account always replies Success with
            // an empty message, and the credentials are not read.
            clientService.RaiseReplyCreateAccountEvent(AccountResult.Success, string.Empty);
        }

        /// <summary>
        /// 登陆
        /// </summary>
        /// <param name="username">账号</param>
        /// <param name="password">密码</param>
        public void Login(string username, string password)
        {
            // Login also always succeeds, without checking the username or password.
            clientService.RaiseReplyLoginEvent(LoginResult.Success, string.Empty);
        }

        /// <summary>
        /// 注销账号
        /// </summary>
        public void Logout()
        {
            // Logout only replies Success and leaves every loaded record in place.
            clientService.RaiseReplyLogoutEvent(LoginResult.Success);
        }

        /// <summary>
        /// 设置用户名称
        /// </summary>
        /// <param name="username">用户名称</param>
        public void SetUsername(string username)
        {
        }

        /// <summary>
        /// 设置用户图标
        /// </summary>
        /// <param name="icon">用户图标</param>
        public void SetUserIcon(string icon)
        {
        }

        #endregion

        #region Query Player

        /// <summary>
        /// Each query resends the current in-memory record through the matching Sync call, without
        /// reading the database again.
        /// </summary>
        public void GetPlayerData()
        {
            this.SyncPlayer();
        }

        public void GetInventoryData()
        {
            this.SyncInventory();
        }

        public void GetStateData()
        {
            this.SyncState();
        }

        #endregion

        #region Money

        /// <summary>
        /// 给予金币
        /// </summary>
        /// <param name="amount">金币</param>
        public void AddGold(int amount)
        {
            // A negative amount is logged and clamped to zero, so this can only increase Gold.
            // Example: -5 adds 0.
            var amountFixed = this.CheckCurrencyAmount(amount);

            player.Gold += amountFixed;
        }

        /// <summary>
        /// 给予宝石
        /// </summary>
        /// <param name="amount">宝石</param>
        public void AddDiamond(int amount)
        {
            var amountFixed = this.CheckCurrencyAmount(amount);

            player.Diamond += amountFixed;
        }

        /// <summary>
        /// 消费金币
        /// </summary>
        /// <param name="amount">金币</param>
        public void SpendCoin(int amount)
        {
            // The amount is clamped to zero or more before it is subtracted. No balance check
            // happens here, so callers check CanAfford first, as LocalBuy* and ReviveCharacter do.
            var amountFixed = this.CheckCurrencyAmount(amount);

            player.Gold -= amountFixed;
        }

        /// <summary>
        /// 消费宝石
        /// </summary>
        /// <param name="amount">宝石</param>
        public void SpendDiamond(int amount)
        {
            var amountFixed = this.CheckCurrencyAmount(amount);

            player.Diamond -= amountFixed;
        }

        /// <summary>
        /// Passes the charge to the spend method for that currency. CNY payments are taken by the
        /// purchase SDK, so nothing is deducted here, and an unknown currency is only logged.
        /// </summary>
        public void Spend(CurrencyType currency, int amount)
        {
            if (currency == CurrencyType.Coin)
            {
                this.SpendCoin(amount);
            }
            else if (currency == CurrencyType.Diamond)
            {
                this.SpendDiamond(amount);
            }
            else if (currency == CurrencyType.CNY)
            {
                // 由sdk处理
            }
            else
            {
                logger.Error("Invalid currency type {0}", currency);
            }
        }

        /// <summary>
        /// Compares the balance with the price. CNY always counts as affordable, because the real
        /// payment happens in the SDK purchase flow. Example: 20 diamonds against a price of 15
        /// returns true.
        /// </summary>
        public bool CanAfford(CurrencyType currency, int price)
        {
            if (currency == CurrencyType.Coin)
            {
                return player.Gold >= price;
            }
            else if (currency == CurrencyType.Diamond)
            {
                return player.Diamond >= price;
            }
            else if (currency == CurrencyType.CNY)
            {
                // 由sdk处理
                return true;
            }
            logger.Error("Invalid currency type {0}", currency);
            return false;
        }

        /// <summary>
        /// 验证货币数值
        /// </summary>
        /// <param name="amount"></param>
        /// <returns></returns>
        private int CheckCurrencyAmount(int amount)
        {
            if (amount < 0)
            {
                logger.Warn("Value is negative");
            }
            // Math.Max turns any negative value into 0 and lets positive values through unchanged.
            return Math.Max(amount, 0);
        }
        #endregion

        #region Inventory
        /// <summary>
        /// 检验道具数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private bool CheckItemData(IItemData data, ItemType itemType)
        {
            // A null record and a record of the wrong type are both rejected with a warning, so
            // the Add* methods can be handed a raw table lookup result.
            if (data == null)
            {
                logger.Warn("ItemData is null");
                return false;
            }
            if (data.ItemType != itemType)
            {
                logger.Warn("Invalid ItemType {0}, required {1}", data.ItemType, itemType);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Scales each reward amount by the factor. Example: a reward of 3 with factor 2 passes 6
        /// to AddItem.
        /// </summary>
        private void AddItems(IList<Reward> rewards, int amountFactor)
        {
            foreach (var entry in rewards)
            {
                this.AddItem(entry.GetItemRef(), entry.Amount * amountFactor);
            }
        }

        /// <summary>
        /// Grants each reward with its own amount through the type-and-ID AddItem.
        /// </summary>
        private void AddItems(IList<Reward> rewards)
        {
            foreach (var entry in rewards)
            {
                this.AddItem(entry.GetItemRef(), entry.Amount);
            }
        }

        /// <summary>
        /// Unpacks an item reference into its type and ID for the main AddItem overload.
        /// </summary>
        private void AddItem(ItemReferenceData itemRef, int amount)
        {
            this.AddItem(itemRef.ItemType, itemRef.ItemID, amount);
        }

        /// <summary>
        /// 添加道具
        /// </summary>
        /// <param name="itemType"></param>
        /// <param name="itemID"></param>
        /// <param name="amount"></param>
        private void AddItem(ItemType itemType, string itemID, int amount)
        {
            // Currency需要amount倍率
            if (itemType == ItemType.Currency)
            {
                // Each currency table entry has its own Amount per unit, so the credited sum is
                // that value times the count. Example: an entry worth 10 diamonds granted 3 times
                // adds 30.
                var itemData = gameData.GetCurrencyItemData(itemID);
                if (itemData == null)
                {
                    logger.Error("Invalid currency item {0}", itemID);
                    return;
                }
                int amountSum = itemData.Amount * amount;
                this.AddCurrency(itemData.CurrencyType, amountSum);
                return;
            }

            // Fragments drop the amount and are passed on once, so AddFragmentItem's default of 1
            // applies.
            if (itemType == ItemType.Fragment)
            {
                var fragData = gameData.GetFragmentItemData(itemID);
                this.AddFragmentItem(fragData);
                return;
            }
            
            // Special items keep the amount, which AddSpecialItem multiplies into the target
            // reward count.
            if (itemType == ItemType.SpecialItem)
            {
                var specialData = gameData.GetSpecialItemData(itemID);
                if (specialData == null)
                {
                    logger.Error("Invalid special item {0}", itemID);
                    return;
                }
                this.AddSpecialItem(specialData, amount);
                return;
            }
            
            // Characters, roads and trails can be owned only once, so amount is ignored. If the
            // table lookup fails, the method falls through and grants nothing.
            if (itemType == ItemType.Character)
            {
                var characterItemData = gameData.GetCharacterItemData(itemID);
                if (characterItemData != null)
                {
                    this.AddCharacterItem(characterItemData);
                    return;
                }
            }
            else  if(itemType == ItemType.Road)
            {
                var roadItemData = gameData.GetRoadItemData(itemID);
                if (roadItemData != null)
                {
                    this.AddRoadItem(roadItemData);
                    return;
                }
            }
            else if(itemType == ItemType.Trail)
            {
                var tailItemData = gameData.GetTailItemData(itemID);
                if (tailItemData != null)
                {
                    this.AddTailItem(tailItemData);
                    return;
                }
            }
            else
            {
                // 创建ItemReferenceData 递归调用添加道具逻辑
                var itemRef = new ItemReferenceData(itemType, itemID);
                // Any other type, such as Package, is granted one unit per loop pass through the
                // IItemData overload. An amount of 0 or less grants nothing.
                for (int i = 0; i < amount; i++)
                {
                    this.AddItem(itemRef);
                }
            }
        }

        /// <summary>
        /// 添加物品
        /// </summary>
        /// <param name="itemData"></param>
        public void AddItem(IItemData itemData)
        {
            // A null record is only logged.
            if (itemData == null)
            {
                logger.Warn("ItemData is null");
                return;
            }
            // Looks up each type in gameData by ID and hands the record to the matching Add
            // method, which validates it. Unlike the type-and-ID overload, this grants a single
            // unit.
            switch (itemData.ItemType)
            {
                case ItemType.Currency:
                {
                    // AddCurrency credits the table entry's own Amount, plus any Extra entries it
                    // chains to.
                    this.AddCurrency(gameData.GetCurrencyItemData(itemData.ItemID));
                    break;
                }
                case ItemType.Character:
                {
                    this.AddCharacterItem(gameData.GetCharacterItemData(itemData.ItemID));
                    break;
                }
                case ItemType.Trail:
                {
                    this.AddTailItem(gameData.GetTailItemData(itemData.ItemID));
                    break;
                }
                case ItemType.Road:
                {
                    this.AddRoadItem(gameData.GetRoadItemData(itemData.ItemID));
                    break;
                }
                case ItemType.Package:
                {
                    this.AddPackage(gameData.GetPackageItemData(itemData.ItemID));
                    break;
                }
                case ItemType.Fragment:
                {
                    this.AddFragmentItem(gameData.GetFragmentItemData(itemData.ItemID));
                    break;
                }
                case ItemType.SpecialItem:
                {
                    this.AddSpecialItem(gameData.GetSpecialItemData(itemData.ItemID), 1);
                    break;
                }
                case ItemType.None:
                    break;
                default:
                    logger.Error("Unhandled item type {0}", itemData.ItemType);
                    break;
            }
        }

        /// <summary>
        /// 添加货币
        /// </summary>
        /// <param name="currencyItemData"></param>
        private void AddCurrency(CurrencyItemData currencyItemData)
        {
            if (!CheckItemData(currencyItemData, ItemType.Currency))
            {
                return;
            }
            // Only diamonds are credited. Any other currency type in the table is logged and adds
            // nothing, but its Extra entry is still followed.
            if (currencyItemData.CurrencyType == CurrencyType.Diamond)
            {
                this.AddDiamond(currencyItemData.Amount);
            }
            else
            {
                logger.Warn("Invalid currency type {0}", currencyItemData.CurrencyType);
            }

            // An Extra ID names a second currency entry, which is granted recursively under the
            // same rules.
            if (currencyItemData.Extra != null)
            {
                CurrencyItemData extraItemData = this.gameData.GetCurrencyItemData(currencyItemData.Extra);
                this.AddCurrency(extraItemData);
            }
        }

        /// <summary>
        /// 添加货币
        /// </summary>
        /// <param name="currencyType"></param>
        /// <param name="amount"></param>
        private void AddCurrency(CurrencyType currencyType, int amount)
        {
            // Uses the same diamond-only rule as the table-based overload, for an amount that has
            // already been multiplied.
            if (currencyType == CurrencyType.Diamond)
            {
                this.AddDiamond(amount);
            }
            else
            {
                logger.Warn("Invalid currency type {0}", currencyType);
            }
        }

        /// <summary>
        /// 添加礼包
        /// </summary>
        /// <param name="packageItemData"></param>
        public void AddPackage(PackageItemData packageItemData)
        {
            if (!CheckItemData(packageItemData, ItemType.Package))
            {
                return;
            }

            // Each package entry goes through the type-and-ID AddItem with its amount. A package
            // can therefore hold currency, skins, special items or further packages, and nested
            // packages recurse through the IItemData overload.
            foreach (Reward entry in packageItemData.Data)
            {
                this.AddItem(entry.GetItemRef(), entry.Amount);
            }
        }

        /// <summary>
        /// 添加特殊道具
        /// </summary>
        /// <param name="specialItemData"></param>
        /// <param name="amount"></param>
        public void AddSpecialItem(SpecialItemData specialItemData, int amount = 1)
        {
            if (!CheckItemData(specialItemData, ItemType.SpecialItem))
            {
                return;
            }
            var category = specialItemData.ItemCategory;
            // LastAvatar is the only category handled. It grants whatever skin the inventory
            // currently holds as its gachabox target reward.
            if (category == SpecialItemData.Category.LastAvatar)
            {
                var targetItem = inventory.GachaboxTargetRewardItem;
                CharacterItemData itemData = null;
                
                // CharacterItemData is used for all three skin kinds, so the target's type decides
                // which table is searched.
                if (targetItem.ItemType == ItemType.Character)
                {
                    itemData = gameData.GetCharacterItemData(targetItem.ItemID);
                }
                else if (targetItem.ItemType == ItemType.Road)
                {
                    itemData = gameData.GetRoadItemData(targetItem.ItemID);
                }
                else if (targetItem.ItemType == ItemType.Trail)
                {
                    itemData = gameData.GetTailItemData(targetItem.ItemID);
                }

                // A collection-unlocked skin is tied to an avatar mission. Granting the skin this
                // way also sets that mission's value to its target and marks it Claimed. The
                // indexer requires the mission ID to exist in AvatarMissions.
                if (itemData != null && itemData.UnlockType == CharacterUnlockType.Collection)
                {
                    MissionMessage msg = state.AvatarMissions[itemData.MissionID];

                    AvatarMissionData missionData = gameData.GetAvatarMissionData(itemData.MissionID);
                    msg.CurrentValue = missionData.TargetValue;
                    msg.State = MissionState.Claimed;
                }
                
                // Grants the target amount times the special item count;
                // BeginRandomTargetRewardItem sets the target amount to 1. Granting a new skin
                // then draws the next target through the Add* skin methods.
                AddItem(targetItem.ItemType, targetItem.ItemID, targetItem.ItemAmount * amount);
            }
            else
            {
                logger.Warn("Invalid category {0}", specialItemData.ItemCategory);
            }
        }

        /// <summary>
        /// 添加角色
        /// </summary>
        /// <param name="characterItemData"></param>
        private void AddCharacterItem(CharacterItemData characterItemData)
        {
            if (!CheckItemData(characterItemData, ItemType.Character))
            {
                return;
            }

            // A skin that is already owned is refused with a warning, so each skin is stored once.
            if (inventory.GetCharacterItem(characterItemData.ItemID) != null)
            {
                logger.Warn("Character {0} already added.", characterItemData.ItemID);
                return;
            }

            this.inventory.AddCharacter(characterItemData);

            // Owning a new skin can use up the current gachabox target, so a new target is drawn
            // if needed.
            this.BeginRandomTargetRewardItem();
        }

        /// <summary>
        /// 添加拖尾
        /// </summary>
        /// <param name="characterItemData"></param>
        private void AddTailItem(CharacterItemData characterItemData)
        {
            if (!CheckItemData(characterItemData, ItemType.Trail))
            {
                return;
            }

            // Same duplicate rule as for characters, checked against the trail collection; the
            // road version below checks the road collection.
            if (inventory.GetTailItem(characterItemData.ItemID) != null)
            {
                logger.Warn("Character {0} already added.", characterItemData.ItemID);
                return;
            }

            this.inventory.AddTail(characterItemData);

            this.BeginRandomTargetRewardItem();
        }

        /// <summary>
        /// 添加滑板
        /// </summary>
        /// <param name="characterItemData"></param>
        private void AddRoadItem(CharacterItemData characterItemData)
        {
            if (!CheckItemData(characterItemData, ItemType.Road))
            {
                return;
            }

            if (inventory.GetRoadItem(characterItemData.ItemID) != null)
            {
                logger.Warn("Character {0} already added.", characterItemData.ItemID);
                return;
            }

            this.inventory.AddRoad(characterItemData);

            this.BeginRandomTargetRewardItem();
        }

        /// <summary>
        /// 添加碎片
        /// </summary>
        /// <param name="fragmentData"></param>
        /// <param name="amount"></param>
        private void AddFragmentItem(FragmentItemData fragmentData, int amount = 1)
        {
        }
        
        #endregion

        #region DailyReset
        /// <summary>
        /// 每日重置
        /// </summary>
        private void DailyResetCountdownTask()
        {
            // Only one reset is scheduled at a time. OnDailyReset clears the field before it calls
            // this again.
            if (this.dailyResetTask != null)
            {
                return;
            }
            // Example: at 22:30 the delay is 1 h 30 min, because now.AddDays(1).Date is the coming
            // midnight.
            System.DateTime now = TimeUtility.Now();
            
            // 距离下一个刷新时间(0:00)
            var initialDelay = now.AddDays(1).Date - now;
            
            // 设定开始服务指定定时任务 延迟执行
            // 指定时间执行定时任务
            this.dailyResetTask = timeService.CreateScheduledAction(this.OnDailyReset, initialDelay);
            
            timeService.StartTask(this.dailyResetTask);
        }
        
        /// <summary>
        /// Runs at midnight while the game is open. It applies the same DailyReset as BeginGame,
        /// stops and forgets the finished task, saves and pushes all records, then schedules the
        /// reset for the next midnight. The field must be null before DailyResetCountdownTask runs
        /// again, otherwise that call would return without scheduling.
        /// </summary>
        private void OnDailyReset()
        {
            this.DailyReset();

            timeService.StopTask(this.dailyResetTask);
            this.dailyResetTask = null;

            this.SaveInventory();
            this.SavePlayer();
            this.SaveState();

            this.SyncInventory();
            this.SyncPlayer();
            this.SyncState();

            this.DailyResetCountdownTask();
        }
        #endregion

        #region In App Purchase
        /// <summary>
        /// Registers every product from the game data with the service provider before initialising
        /// it, then subscribes the handlers for completed, failed and restored purchases.
        /// </summary>
        private void InitIAP()
        {
            // 商品数据
            ServiceProviderManager spManager = ServiceProviderManager.Instance;
            foreach (var pdata in this.gameData.productDataDictionary.Values)
            {
                spManager.Products.AddProductData(pdata);
            }

            // 初始化服务提供商
            spManager.Init();

            // 订阅事件
            spManager.PurchaseSucceeded += OnPurchaseSucceeded;
            spManager.PurchaseFailed += OnPurchaseFailed;
            spManager.RestoreProductItem += OnRestoreProductItem;
        }

        /// <summary>
        /// A restored purchase grants the item again through the same add paths as a new purchase,
        /// but sends no reply event. The Load* methods skip skins that are already owned.
        /// </summary>
        private void OnRestoreProductItem(PurchaseArgs product)
        {
            var pdata = this.gameData.GetProductData(product.productID);
            var pRefCategory = pdata.itemRef.category;
            switch (pRefCategory)
            {
                case ProductDataRef.Category.ShopItem:
                    this.LocalAddShopItem(pdata.itemRef.itemID);
                    break;
                case ProductDataRef.Category.Avatar:
                    this.LoadAddAvatarItem(pdata.itemRef.itemID);
                    break;
                case ProductDataRef.Category.Trail:
                    this.LoadAddTailItem(pdata.itemRef.itemID);
                    break;
                case ProductDataRef.Category.Road:
                    this.LoadAddRoadItem(pdata.itemRef.itemID);
                    break;
                default:
                    logger.Error("Unhandled orderType {0}", pRefCategory);
                    break;
            }
        }

        /// <summary>
        /// Maps the product back to the item it refers to and sends the matching failure reply.
        /// Shop items carry the provider's error text; skins report their item type instead.
        /// </summary>
        private void OnPurchaseFailed(PurchaseArgs product, string error)
        {
            var pdata = this.gameData.GetProductData(product.productID);
            var pRefCategory = pdata.itemRef.category;
            switch (pRefCategory)
            {
                case ProductDataRef.Category.ShopItem:
                    clientService.RaiseReplyBuyShopItemEvent(InventoryResult.PurchaseFailed, pdata.itemRef.itemID, error);
                    break;
                case ProductDataRef.Category.Avatar:
                    clientService.RaiseReplyBuyItemEvent(InventoryResult.PurchaseFailed, ItemType.Character, pdata.itemRef.itemID);
                    break;
                case ProductDataRef.Category.Trail:
                    clientService.RaiseReplyBuyItemEvent(InventoryResult.PurchaseFailed, ItemType.Trail, pdata.itemRef.itemID);
                    break;
                case ProductDataRef.Category.Road:
                    clientService.RaiseReplyBuyItemEvent(InventoryResult.PurchaseFailed, ItemType.Road, pdata.itemRef.itemID);
                    break;
                default:
                    logger.Error("Unhandled orderType {0}", pRefCategory);
                    break;
            }
        }

        /// <summary>
        /// Grants the purchased item, then replies Success. CNY purchases started by BuyItem and
        /// BuyShopItem are completed here, because those methods return right after
        /// PurchaseProductItem.
        /// </summary>
        private void OnPurchaseSucceeded(PurchaseArgs product)
        {
            var pdata = this.gameData.GetProductData(product.productID);
            var pRefCategory = pdata.itemRef.category;
            switch (pRefCategory)
            {
                case ProductDataRef.Category.ShopItem:
                    this.LocalAddShopItem(pdata.itemRef.itemID);
                    clientService.RaiseReplyBuyShopItemEvent(InventoryResult.Success, pdata.itemRef.itemID, "");
                    break;
                case ProductDataRef.Category.Avatar:
                    this.LoadAddAvatarItem(pdata.itemRef.itemID);
                    clientService.RaiseReplyBuyItemEvent(InventoryResult.Success, ItemType.Character, pdata.itemRef.itemID);
                    break;
                case ProductDataRef.Category.Trail:
                    this.LoadAddTailItem(pdata.itemRef.itemID);
                    clientService.RaiseReplyBuyItemEvent(InventoryResult.Success, ItemType.Trail, pdata.itemRef.itemID);
                    break;
                case ProductDataRef.Category.Road:
                    this.LoadAddRoadItem(pdata.itemRef.itemID);
                    clientService.RaiseReplyBuyItemEvent(InventoryResult.Success, ItemType.Road, pdata.itemRef.itemID);
                    break;
                default:
                    logger.Error("Unhandled orderType {0}", pRefCategory);
                    break;
            }
        }

        /// <summary>
        /// Starts an SDK purchase with only the product ID set. The result comes back later through
        /// the handlers subscribed in InitIAP.
        /// </summary>
        private void PurchaseProductItem(string productID)
        {
            var sp = ServiceProviderManager.Instance;
            var param = new Gravity.Platform.PurchaseArgs();


            param.productID = productID;

            sp.Purchase(param);
        }
        #endregion

        #region CharacterSkin
        /// <summary>
        /// 选择皮肤
        /// </summary>
        /// <param name="itemType"></param>
        /// <param name="itemID"></param>
        public void SelectCharacter(ItemType itemType, string itemID)
        {
            // Selecting the item that is already in use answers InvalidInstanceID and saves
            // nothing.
            if (itemType == ItemType.Character && itemID == this.player.SelectedCharacter)
            {
                this.clientService.RaiseReplySelectCharacterEvent(SelectionResult.InvalidInstanceID, itemType, itemID);
                return;
            }
            if (itemType == ItemType.Trail && itemID == this.player.SelectedTrail)
            {
                this.clientService.RaiseReplySelectCharacterEvent(SelectionResult.InvalidInstanceID, itemType, itemID);
                return;
            }
            if (itemType == ItemType.Road && itemID == this.player.SelectedRoad)
            {
                this.clientService.RaiseReplySelectCharacterEvent(SelectionResult.InvalidInstanceID, itemType, itemID);
                return;
            }

            // The item must be owned. Selecting it also clears its new flag, so the client stops
            // marking it as new.
            if (itemType == ItemType.Character)
            {
                var characterItem = this.inventory.GetCharacterItem(itemID);
                if (characterItem == null)
                {
                    this.clientService.RaiseReplySelectCharacterEvent(SelectionResult.InvalidInstanceID, itemType, itemID);
                    return;
                }
                player.SelectedCharacter = itemID;
                characterItem.IsNewFlag = false;
            }
            else if (itemType == ItemType.Trail)
            {
                var tailItem = this.inventory.GetTailItem(itemID);
                if (tailItem == null)
                {
                    this.clientService.RaiseReplySelectCharacterEvent(SelectionResult.InvalidInstanceID, itemType, itemID);
                    return;
                }
                player.SelectedTrail = itemID;
                tailItem.IsNewFlag = false;
            }
            else if (itemType == ItemType.Road)
            {
                var roadItem = this.inventory.GetRoadItem(itemID);
                if (roadItem == null)
                {
                    this.clientService.RaiseReplySelectCharacterEvent(SelectionResult.InvalidInstanceID, itemType, itemID);
                    return;
                }

                player.SelectedRoad = itemID;
                roadItem.IsNewFlag = false;
            }
            // Any item type other than the three skin kinds skips the branches above and reaches
            // this save with no change to the selection.
            this.SavePlayer();
            this.SaveInventory();

            this.SyncPlayer();
            this.SyncInventory();

            this.clientService.RaiseReplySelectCharacterEvent(SelectionResult.Success, itemType, itemID);
        }

        #endregion

        #region Levels
        /// <summary>
        /// Accepts a level only if its table entry and its saved state both exist and it is not
        /// locked. On success it records the level for EndStoryLevel and posts StartGameAmount to
        /// the objectives.
        /// </summary>
        public void StartStoryLevel(int levelID)
        {
            var levelData = this.gameData.GetLevelData(levelID);
            if (levelData == null)
            {
                this.clientService.RaiseReplyStartStoryLevelEvent(LevelResult.InvalidLevelID);
                return;
            }

            var levelState = state.GetLevelState(levelID);
            if (levelState == null)
            {
                this.clientService.RaiseReplyStartStoryLevelEvent(LevelResult.InvalidLevelID);
                return;
            }

            if (levelState.UnlockState == LevelUnlockState.Lock)
            {
                this.clientService.RaiseReplyStartStoryLevelEvent(LevelResult.LockedLevel);
                return;
            }

            this.objectiveManager.PostEvent(KPIType.StartGameAmount, 1);

            // EndStoryLevel reads these fields instead of a level ID, so this pair is what links
            // the start of a level to its end.
            this.startedStoryLevelID = levelID;
            this.storyLevelStarted = true;

            this.SaveState();
            this.SavePlayer();

            this.SyncPlayer();
            this.SyncState();

            this.clientService.RaiseReplyStartStoryLevelEvent(LevelResult.Success);
        }

        /// <summary>
        /// Settles the level recorded by StartStoryLevel. It feeds the KPI values to the objectives
        /// and keeps the best score. On a win it grants rewards and unlocks the next level. It then
        /// raises the free gachabox grade, saves and syncs, and clears the started level.
        /// </summary>
        public void EndStoryLevel(LevelEndMessage message)
        {
            var levelData = this.gameData.GetLevelData(this.startedStoryLevelID);
            var levelState = this.state.GetLevelState(this.startedStoryLevelID);
            if (levelData == null || levelState == null)
            {
                this.clientService.RaiseReplyEndStoryLevelEvent(LevelResult.InvalidLevelID);
                return;
            }

            // 关卡KPI反馈
            KPIConfig relatedKPIData = null;
            // Each KPI value is posted under its own type and again under the related type from
            // its KPI config, so one value can advance two kinds of mission.
            foreach (var kvp in message.valueDictionary)
            {
                this.objectiveManager.PostEvent(kvp.Key, kvp.Value);

                relatedKPIData = gameData.GetKPIConfig(kvp.Key);
                this.objectiveManager.PostEvent(relatedKPIData.RelatedType, kvp.Value);
            }

            // 最高分
            int curScore = player.BestScore;
            // Without a Score entry, curScore stays at BestScore and the Max below changes
            // nothing. Example: BestScore 800 and Score 950 give BestScore 950, and 950 is also
            // posted toward CumulativeScore.
            if (message.valueDictionary.ContainsKey(KPIType.Score))
            {
                curScore = message.valueDictionary[KPIType.Score];
                this.objectiveManager.PostEvent(KPIType.CumulativeScore, curScore);
            }
            player.BestScore = Math.Max(player.BestScore, curScore);

            // Zero stars counts as a failure: only the failure analytics event is sent, and
            // nothing is rewarded or unlocked.
            if (message.starNumber == LevelStarNumber.None)
            {
                var arg = new LevelFailed();
                arg.levelID = $"{levelData.LevelID}";

                AnalyticsManager.Instance.SendEvent(arg);
            }
            else
            {
                //奖励
                this.AddItems(levelData.LevelRewards);

                //解锁剧情地区
                var areaData = this.gameData.GetLevelChapterData(levelData.ChapterID);
                // Chapter state is read with the indexer, so the level's chapter ID must exist in
                // LevelChapterStates.
                var areaState = this.state.LevelChapterStates[levelData.ChapterID];
                var levelRange = areaData.LevelRange;

                // Only the first win moves a level from Unlock to Finish. Replaying a finished
                // level still grants its rewards, but it does not count toward the chapter again
                // or unlock anything.
                if (levelState.UnlockState == LevelUnlockState.Unlock)
                {
                    levelState.UnlockState = LevelUnlockState.Finish;
                    areaState.FinishLevelAmount += 1;

                    // Example: if the range's Amount() is 5, finishing the fourth level gives
                    // FinishLevelAmount 4 < 5, so the unlocked count grows and the next level
                    // opens. Finishing the fifth gives 5, and nothing more is unlocked.
                    if (areaState.FinishLevelAmount < levelRange.Amount())
                    {
                        // 未完成该地区全部关卡
                        areaState.UnlockLevelAmount += 1;

                        // 解锁下一关
                        var nextLevelID = levelData.LevelID + 1;
                        LevelState nextLevelState = null;
                        // The next level is the next integer ID. It is unlocked only if it is
                        // still inside this chapter's range and has a saved state.
                        if (nextLevelID <= levelRange.MaxValue &&
                            this.state.LevelStates.TryGetValue(nextLevelID, out nextLevelState))
                        {
                            nextLevelState.UnlockState = LevelUnlockState.Unlock;
                        }
                    }

                    //事件
                    this.objectiveManager.PostEvent(KPIType.FinishTheLevel, levelData.LevelID);
                    this.objectiveManager.PostEvent(KPIType.FinishLevelAmount, 1);

                    if (levelData.levelCategory == LevelCategory.Speed)
                    {
                        this.objectiveManager.PostEvent(KPIType.FinishSpeedLevelAmount, 1);
                    }
                    else if (levelData.levelCategory == LevelCategory.Classic)
                    {
                        this.objectiveManager.PostEvent(KPIType.FinishClassicLevelAmount, 1);
                    }
                }

                var arg = new LevelSuccess();
                arg.levelID = $"{levelData.LevelID}";

                AnalyticsManager.Instance.SendEvent(arg);
            }

            // 免费开宝箱
            if (player.TreasureGrade < message.gachaboxGrade)
            {
                // TreasureGrade only rises. A lower grade from this run keeps the earlier one
                // until LocalOpenGachabox sets it back to None.
                player.TreasureGrade = message.gachaboxGrade;
            }

            this.SaveState();
            this.SavePlayer();
            this.SaveInventory();

            this.SyncState();
            this.SyncPlayer();
            this.SyncInventory();

            //结算
            this.storyLevelStarted = false;
            this.startedStoryLevelID = 0;

            this.clientService.RaiseReplyEndStoryLevelEvent(LevelResult.Success);
        }

        /// <summary>
        /// An endless run needs no level lookup: the level ID is not read, and the start always
        /// succeeds after posting StartGameAmount.
        /// </summary>
        public void StartEndlessLevel(string levelID)
        {
            //事件
            this.objectiveManager.PostEvent(KPIType.StartGameAmount, 1);

            this.clientService.RaiseReplyStartEndlessLevelEvent(LevelResult.Success);
        }

        /// <summary>
        /// Settles an endless run much like a story level, but with no rewards or unlocks. Instead
        /// the score is added to LadderScore, which can raise the player level, and collected
        /// diamonds are credited.
        /// </summary>
        public void EndEndlessLevel(LevelEndMessage message)
        {
            //事件
            KPIConfig relatedKPIData;
            foreach (var kvp in message.valueDictionary)
            {
                this.objectiveManager.PostEvent(kvp.Key, kvp.Value);

                relatedKPIData = gameData.GetKPIConfig(kvp.Key);
                this.objectiveManager.PostEvent(relatedKPIData.RelatedType, kvp.Value);
            }

            // 最高分
            int curScore = player.BestScore;
            if (message.valueDictionary.ContainsKey(KPIType.Score))
            {
                curScore = message.valueDictionary[KPIType.Score];
                objectiveManager.PostEvent(KPIType.CumulativeScore, curScore);
                objectiveManager.PostEvent(KPIType.CumulativeEndlessScore, curScore);
                // LadderScore builds up across runs and returns to 0 when CheckPlayerLevelUpgrade
                // raises the level. Example: LadderScore 400 plus a run of 250 gives 650, enough
                // for a next level that needs 600, if its mission is also complete.
                player.LadderScore += curScore;
                CheckPlayerLevelUpgrade();
            }
            player.BestScore = Math.Max(player.BestScore, curScore);

            // Collected diamonds go through AddDiamond, so a negative value is clamped to 0.
            if (message.valueDictionary.ContainsKey(KPIType.CollectDiamond))
            {
                this.AddDiamond(message.valueDictionary[KPIType.CollectDiamond]);
            }


            // 免费开宝箱
            if (player.TreasureGrade < message.gachaboxGrade)
            {
                player.TreasureGrade = message.gachaboxGrade;
            }

            this.SaveState();
            this.SavePlayer();

            this.SyncState();
            this.SyncPlayer();

            //结算
            this.clientService.RaiseReplyEndEndlessLevelEvent(LevelResult.Success);
        }

        /// <summary>
        /// 复活角色
        /// </summary>
        /// <param name="isViewAds">是否观看广告</param>
        public void ReviveCharacter(bool isViewAds)
        {
            // With an ad, the revive depends only on a successful rewarded video; the free flag
            // and currency are not touched.
            if (isViewAds)
            {
                AdvertisementItem itemData = gameData.GetAdvertisementItemData(AdCategory.FreeRevive);
                AdvertisementManager.Instance.Show(itemData.AdSceneID, AdsType.RewardedVideo,
                    result =>
                    {
                        if (result == AdsResult.Success)
                        {
                            objectiveManager.PostEvent(KPIType.WatchVideoAdAmount, 1);
                            objectiveManager.PostEvent(KPIType.StartGameAmount, 1);
                            clientService.RaiseReplyReviveCharacterEvent(ReviveResult.Success);
                        }
                        else
                        {
                            clientService.RaiseReplyReviveCharacterEvent(ReviveResult.Fail);
                        }
                    });
            }
            else
            {
                // Without an ad, the first entry of the revive table sets the price. An empty
                // table fails the revive.
                ReviveItemData reviveItemData =
                    gameData.reviveItemDataDictionary.Values.FirstOrDefault();

                if (reviveItemData == null)
                {
                    clientService.RaiseReplyReviveCharacterEvent(ReviveResult.Fail);
                    return;
                }

                // A CNY price starts an SDK purchase and returns without sending a revive reply
                // from this method.
                if (reviveItemData.ItemPayment.Currency == CurrencyType.CNY)
                {
                    if (String.IsNullOrEmpty(reviveItemData.ProductID))
                    {
                        clientService.RaiseReplyReviveCharacterEvent(ReviveResult.Fail);
                        return;
                    }

                    PurchaseProductItem(reviveItemData.ProductID);
                    return;
                }

                // The daily free revive is used first, and after that the table price is charged.
                // DailyReset sets the flag again each day.
                if (player.FreeReviveFlag)
                {
                    player.FreeReviveFlag = false;
                }
                else
                {
                    int price = reviveItemData.ItemPayment.Price;
                    CurrencyType priceCurrency = reviveItemData.ItemPayment.Currency;
                    if (!CanAfford(priceCurrency, price))
                    {
                        clientService.RaiseReplyReviveCharacterEvent(ReviveResult.NotEnoughRuble);
                        return;
                    }
                    else
                    {
                        Spend(priceCurrency, price);
                    }
                }
                SavePlayer();
                SaveState();

                SyncPlayer();
                SyncState();

                this.objectiveManager.PostEvent(KPIType.StartGameAmount, 1);

                clientService.RaiseReplyReviveCharacterEvent(ReviveResult.Success);
            }
        }
        #endregion

        #region 宝箱
        /// <summary>
        /// Always answers Success with HasCountdown set and the requested type; no saved state is
        /// read.
        /// </summary>
        public void GetFreeGachaboxCountdown(GachaboxType gachaboxType)
        {
            var replyMsg = new FreeGachaboxCountdownMessage()
            {
                HasCountdown = true
            };
            replyMsg.FreeType = gachaboxType;

            this.clientService.RaiseReplyGetFreeGachaboxCountdownEvent(GachaboxResult.Success, replyMsg);
        }

        /// <summary>
        /// Opening a graded gachabox requires an ad. The draw happens in LocalOpenGachabox once the
        /// ad result arrives.
        /// </summary>
        public void OpenGachabox(GachaboxType gachaboxType)
        {
            AdvertisementItem itemData = gameData.GetAdvertisementItemData(AdCategory.OpenTreasure);
            AdvertisementManager.Instance.Show(itemData.AdSceneID, itemData.ItemAdsType,
                result => { LocalOpenGachabox(gachaboxType, result); });
        }

        private void LocalOpenGachabox(GachaboxType gachaboxType, AdsResult adsResult)
        {
            // Any ad result other than Success ends the attempt with AdsFailed, and no draw is
            // made.
            if (adsResult != AdsResult.Success)
            {
                clientService.RaiseReplyOpenGachaboxEvent(GachaboxResult.AdsFailed, null);
                return;
            }
            // 观看广告任务
            objectiveManager.PostEvent(KPIType.WatchVideoAdAmount, 1);
            
            Gachabox gachabox = gameData.GetGachabox(gachaboxType);

            // random.Next returns a value from 0 to TotalWeight - 1, the range DrawNormalItem uses
            // to pick a weighted entry.
            var itemIndex = random.Next(0, gachabox.TotalWeight);
            GachaboxEntry entry = gachabox.DrawNormalItem(itemIndex);

            this.AddItem(entry.ItemType, entry.ItemID, entry.Amount);

            var replyMsg = new GachaboxReplyMessage()
            {
                Type = gachaboxType,
                ItemType = entry.ItemType,
                ItemID = entry.ItemID,
                Amount = entry.Amount,
            };

            // Opening resets the earned grade whatever type was opened, so the next free box needs
            // another level run.
            this.player.TreasureGrade = GachaboxType.None;

            this.SaveInventory();
            this.SavePlayer();
            this.SaveState();

            this.SyncInventory();
            this.SyncPlayer();
            this.SyncState();

            this.clientService.RaiseReplyOpenGachaboxEvent(GachaboxResult.Success, replyMsg);
        }

        //看广告free宝箱
        public void OpenAdsGachabox()
        {
            // Two free openings a day come from AdsGachaboxCount. When none are left, each opening
            // costs 15 diamonds, charged before the draw.
            var isTakeADReward = false;
            if (player.AdsGachaboxCount < 1)
            {
                isTakeADReward = true;
            }
            if (isTakeADReward)
            {
                // 这次需要花钱
                if (CanAfford(CurrencyType.Diamond, 15))
                {
                    Spend(CurrencyType.Diamond, 15);
                }
                else
                {
                    // 钱不够
                    clientService.RaiseReplyOpenAdsGachaboxEvent(GachaboxResult.NotEnoughRuble, 0, null);
                    return;
                }
            }

            // The first draw uses the ad gachabox table. If no rewarded video is available for
            // this ad scene, the draw is replaced by one from normalAdsGachabox.
            var itemIndex = random.Next(0, gameData.adsGacahbox.TotalWeight);
            var entry = gameData.adsGacahbox.DrawNormalItem(itemIndex);

            AdvertisementItem itemData = gameData.GetAdvertisementItemData(AdCategory.FreeGacahbox);
            if (!AdvertisementManager.Instance.IsRewardVideoAvailable(itemData.AdSceneID))
            {
                itemIndex = random.Next(0, gameData.normalAdsGachabox.TotalWeight);
                entry = gameData.normalAdsGachabox.DrawNormalItem(itemIndex);
            }
            
            // The entry is only stored here; the item is granted later, when
            // ClaimAdsGachaboxReward is called.
            this.adsGachaboxEntry = entry;

            var replyMsg = new GachaboxReplyMessage()
            {
                ItemType = entry.ItemType,
                ItemID = entry.ItemID,
                Amount = entry.Amount
            };

            // The count never goes below 0, so a paid opening at 0 leaves it at 0.
            player.AdsGachaboxCount = Mathf.Max(this.player.AdsGachaboxCount - 1, 0);

            this.SavePlayer();
            this.SyncPlayer();

            // NeedViewAdClaim tells the client that the claim step will show an ad first; Success
            // means the reward can be claimed directly.
            if (adsGachaboxEntry.IsNeedShowAd)
            {
                clientService.RaiseReplyOpenAdsGachaboxEvent(GachaboxResult.NeedViewAdClaim, entry.GachaboxItemIndex, replyMsg);
            }
            else
            {
                clientService.RaiseReplyOpenAdsGachaboxEvent(GachaboxResult.Success, entry.GachaboxItemIndex, replyMsg);
            }
        }

        public void ClaimAdsGachaboxReward()
        {
            // Uses the entry stored by OpenAdsGachabox, so it must follow an open. When that entry
            // needs an ad, the reward is granted only after a successful rewarded video.
            if (adsGachaboxEntry.IsNeedShowAd)
            {
                AdvertisementItem itemData = gameData.GetAdvertisementItemData(AdCategory.FreeGacahbox);
                AdvertisementManager.Instance.Show(itemData.AdSceneID, AdsType.RewardedVideo,
                    result =>
                    {
                        if (result == AdsResult.Success)
                        {
                            // 观看广告任务
                            objectiveManager.PostEvent(KPIType.WatchVideoAdAmount, 1);
                            LocalAddViewAdFreeGachabox();
                        }
                        else
                        {
                            clientService.RaiseReplyClaimAdsGachaboxRewardEvent(GachaboxResult.AdsFailed, null);
                        }
                    });
            }
            else
            {
                LocalAddViewAdFreeGachabox();
            }
        }

        /// <summary>
        /// Grants the stored entry, reports it to the client and then clears it, so each drawn
        /// entry is claimed once.
        /// </summary>
        private void LocalAddViewAdFreeGachabox()
        {
            GachaboxReplyMessage replyMsg = new GachaboxReplyMessage()
            {
                ItemType = adsGachaboxEntry.ItemType,
                ItemID = adsGachaboxEntry.ItemID,
                Amount = adsGachaboxEntry.Amount
            };

            // For a LastAvatar entry the reply names the actual skin from the inventory target,
            // with amount 1, because that target is what gets granted. The reply is built before
            // AddItem, because granting the skin draws a new target.
            if (adsGachaboxEntry.ItemType == ItemType.SpecialItem &&
                gameData.GetSpecialItemData(adsGachaboxEntry.ItemID).ItemCategory ==
                SpecialItemData.Category.LastAvatar)
            {
                replyMsg.ItemID = inventory.GachaboxTargetRewardItem.ItemID;
                replyMsg.ItemType = inventory.GachaboxTargetRewardItem.ItemType;
                replyMsg.Amount = 1;
            }

            AddItem(adsGachaboxEntry.ItemType, adsGachaboxEntry.ItemID, adsGachaboxEntry.Amount);

            objectiveManager.PostEvent(KPIType.GacahboxAmount, 1);

            SaveInventory();
            SavePlayer();
            SaveState();

            SyncInventory();
            SyncPlayer();
            SyncState();

            clientService.RaiseReplyClaimAdsGachaboxRewardEvent(GachaboxResult.Success, replyMsg);

            adsGachaboxEntry = null;
        }
        #endregion

        #region tutorial
        public void SetTutorialState(int stateCount)
        {
            // Values above 3 are capped at 3. Lower values, negatives included, are stored as
            // given.
            if (stateCount > 3)
            {
                stateCount = 3;
            }
            state.TutorialState = stateCount;
            this.SaveState();

            this.clientService.RaiseReplySetTutorialStateEvent(MissionResult.Success, state.TutorialState);
        }

        public void GetTutorialState()
        {
            this.clientService.RaiseReplyGetTutorialStateEvent(state.TutorialState);
        }

        public void SetTutorialFlag(uint flag)
        {
            // Replaces the whole flag value; existing bits are not merged.
            state.TutorialFlag = flag;

            this.SaveState();

            this.clientService.RaiseReplySetTutorialFlagEvent(MissionResult.Success, state.TutorialFlag);
        }

        public void GetTutorialFlag()
        {
            this.clientService.RaiseReplyGetTutorialFlagEvent(state.TutorialFlag);
        }
        #endregion

        #region DailyReward
        private void ResetDailyReward()
        {
            var now = TimeUtility.Now();
            // Restarts the sign-in cycle only when day 7 was reached and the last sign-in was on
            // an earlier day. A LastSignTime in the future leaves SignDays alone.
            if (player.SignDays >= 7 && !TimeUtility.IsSameDay(player.LastSignTime, now) &&
                player.LastSignTime < now)
            {
                player.SignDays = 0;
            }
        }

        /// <summary>
        /// 领取每日登录奖励
        /// </summary>
        public void ClaimDailyReward()
        {
            var now = TimeUtility.Now();

            if (TimeUtility.IsSameDay(player.LastSignTime, now))
            {
                // 当日不能领取第二次
                this.clientService.RaiseReplyClaimDailyRewardEvent(DailyRewardResult.AlreadyClaimed, null);
                return;
            }

            // 因时区差异,LastSignTime有可能比当前时间还要大
            if (player.LastSignTime > now)
            {
                this.clientService.RaiseReplyClaimDailyRewardEvent(DailyRewardResult.AlreadyClaimed, null);
                return;
            }

            // Example: SignDays 3 claims day 4. SignDays 7 restarts the cycle, and the day-0
            // reward is looked up.
            int signDays = player.SignDays + 1;

            //每轮7天 
            if (player.SignDays >= 7)
            {
                signDays = 0;
            }

            // The counter and time change in memory before the reward lookup. If there is no
            // reward data for that day, the reply is AlreadyClaimed and nothing is saved.
            player.SignDays = signDays;
            player.LastSignTime = now;

            var rewards = new List<Reward>();

            var dailyRewardData = gameData.GetDailyRewardData(signDays);

            if (dailyRewardData == null)
            {
                this.clientService.RaiseReplyClaimDailyRewardEvent(DailyRewardResult.AlreadyClaimed, null);
                return;
            }

            //发放奖励
            foreach (var entry in dailyRewardData.Rewards)
            {
                var amount = entry.Amount;
                var itemRef = entry.GetItemRef();
                // Each reward is copied into the reply list as it is granted.
                rewards.Add(new Reward(itemRef, amount));
                this.AddItem(itemRef.ItemType, itemRef.ItemID, amount);
            }

            SavePlayer();
            SaveInventory();
            SaveState();

            SyncPlayer();
            SyncInventory();
            SyncState();

            var replyMsg = new RewardReplyMessage()
            {
                Rewards = rewards
            };
            this.clientService.RaiseReplyClaimDailyRewardEvent(DailyRewardResult.Success, replyMsg);
        }
        #endregion

        #region TargetReward
        /// <summary>
        /// 随机摇奖励物品
        /// </summary>
        private void BeginRandomTargetRewardItem()
        {
            // Keeps the current gachabox target until it is owned or its type has no collection.
            // Only then is a new target picked and stored with amount 1.
            TargetRewardItem targetRewardItem = this.inventory.GachaboxTargetRewardItem;
            IItemData targetItemData = null;

            Dictionary<string, CharacterItem> avatarDic = this.GetAvatarDic(targetRewardItem.ItemType);

            // 没有找到对应字典是脏数据 或者已经获得
            if (avatarDic == null || avatarDic.ContainsKey(targetRewardItem.ItemID))
            {
                RandomSelectTargetItemData(out targetItemData);
            }

            // If no new target was picked, targetItemData stays null and the target is left
            // unchanged.
            if (targetItemData != null)
            {
                inventory.GachaboxTargetRewardItem.ItemType = targetItemData.ItemType;
                inventory.GachaboxTargetRewardItem.ItemID = targetItemData.ItemID;
                inventory.GachaboxTargetRewardItem.ItemAmount = 1;
            }
        }
        /// <summary>
        /// 随机选择奖励物品
        /// </summary>
        /// <param name="targetItemData"></param>
        private void RandomSelectTargetItemData(out IItemData targetItemData)
        {
            // Picks a random kind among character, road and trail and takes the first unowned item
            // of that kind. If every item of that kind is owned, the kind is dropped, so each kind
            // is tried at most once.
            targetItemData = null;
            List<ItemType> itemTypes = new List<ItemType>()
            {
                ItemType.Character,
                ItemType.Road,
                ItemType.Trail
            };

            while (itemTypes.Count > 0)
            {
                // The integer Range excludes its upper bound, so the index always falls inside the
                // list.
                var randomIndex = UnityEngine.Random.Range(0, itemTypes.Count);
                var currentType = itemTypes[randomIndex];
                
                Dictionary<string, CharacterItem> avatarDic = this.GetAvatarDic(currentType);
                Dictionary<string, CharacterItemData> avataDataDic = this.GetAvatarDataDic(currentType);

                targetItemData =
                    avataDataDic.Values.FirstOrDefault(x => !avatarDic.ContainsKey(x.ItemID));
                if (targetItemData != null)
                {
                    break;
                }

                itemTypes.Remove(currentType);
            }

            // When every skin of every kind is owned, the last character in the table becomes the
            // target, so the target is set whenever that table has entries.
            if (targetItemData == null)
            {
                targetItemData = gameData.characterItemDataDictionary.Values.LastOrDefault();
            }
        }

        /// <summary>
        /// Maps a skin kind to the player's owned collection. Any other type gives null, which
        /// BeginRandomTargetRewardItem treats as a target to replace.
        /// </summary>
        private Dictionary<string, CharacterItem> GetAvatarDic(ItemType itemType)
        {
            switch (itemType)
            {
                case ItemType.Character:
                    return inventory.CharacterItems;
                case ItemType.Road:
                    return inventory.RoadItems;
                case ItemType.Trail:
                    return inventory.TailItems;
            }

            return null;
        }

        /// <summary>
        /// Maps a skin kind to the full table of that kind in game data; any other type gives null.
        /// </summary>
        private Dictionary<string, CharacterItemData> GetAvatarDataDic(ItemType itemType)
        {
            switch (itemType)
            {
                case ItemType.Character:
                    return gameData.characterItemDataDictionary;
                case ItemType.Road:
                    return gameData.roadItemDataDictionary;
                case ItemType.Trail:
                    return gameData.tailItemDataDictionary;
            }

            return null;
        }
        #endregion

        #region Clue
        /// <summary>
        /// 解谜：开始卡牌
        /// </summary>
        /// <param name="selectedLevelId"></param>
        public void StartLevel(int selectedLevelId)
        {
            // A clue level is valid only if it is in clueDataDic; nothing else is checked or
            // stored at the start.
            if (!gameData.clueDataDic.ContainsKey(selectedLevelId))
            {
                clientService.RaiseReplyStartLevelEvent(LevelResult.InvalidLevelID);
                return;
            }

            clientService.RaiseReplyStartLevelEvent(LevelResult.Success);
        }

        /// <summary>
        /// 解谜：结算卡牌
        /// </summary>
        /// <param name="selectedLevelId"></param>
        public void EndLevel(int selectedLevelId)
        {
            if (!gameData.clueDataDic.ContainsKey(selectedLevelId))
            {
                clientService.RaiseReplyEndLevelEvent(LevelResult.InvalidLevelID);
                return;
            }

            // PlayerLevel holds the highest clue level finished, so replaying a lower or equal
            // level succeeds without saving. Example: PlayerLevel 4 and ending level 6 sets it to
            // 6. CheckPlayerLevelUpgrade raises the same field.
            if (player.PlayerLevel >= selectedLevelId)
            {
                clientService.RaiseReplyEndLevelEvent(LevelResult.Success);
                return;
            }

            if (selectedLevelId > player.PlayerLevel)
            {
                player.PlayerLevel = selectedLevelId;
            }


            SavePlayer();
            SyncPlayer();

            clientService.RaiseReplyEndLevelEvent(LevelResult.Success);
        }
        #endregion

        #region Item
        /// <summary>
        /// 解锁道具
        /// </summary>
        /// <param name="propId"></param>
        public void UnlockPop(int propId)
        {
            // An unknown prop ID is rejected. A prop that is already unlocked is only logged, and
            // no reply is raised.
            if (!gameData.itemDataDic.ContainsKey(propId))
            {
                clientService.RaiseReplyUnlockPopEvent(InventoryResult.InvalidItemID, propId);
                return;
            }

            // 如果道具已经解锁
            var collectItem = this.inventory.GetCollectItem(propId);

            if (collectItem != null)
            {
                logger.Warn("Item {0} already added.", collectItem.ItemID);
                return;
            }

            this.inventory.AddCollectItem(propId);

            SaveInventory();
            SyncInventory();

            clientService.RaiseReplyUnlockPopEvent(InventoryResult.Success, propId);
        }
        #endregion

        #region Misssion

        // 检查角色任务
        private void CheckMission()
        {
            // 角色任务
            List<int> missionIDList = new List<int>();
            // Brings saved avatar missions in line with the table. Table entries with no saved
            // state are added new, and saved missions whose ID is no longer in the table are
            // removed.
            foreach (var item in gameData.avatarMissionDic)
            {
                if (!state.AvatarMissions.ContainsKey(item.Key))
                {
                    var data = item.Value;
                    var value = new MissionMessage()
                    {
                        MissionID = data.MissionID
                    };
                    state.AvatarMissions.Add(item.Key, value);
                }
            }

            missionIDList.Clear();
            // IDs to remove are collected first, because a dictionary cannot change while it is
            // being enumerated.
            foreach (var item in state.AvatarMissions)
            {
                if (!gameData.avatarMissionDic.ContainsKey(item.Value.MissionID))
                {
                    missionIDList.Add(item.Value.MissionID);
                }
            }

            foreach (var missionID in missionIDList)
            {
                state.AvatarMissions.Remove(missionID);
            }

            // 成就任务
            CheckAchievementMission();

            // 玩家等级任务
            CheckPlayerLevelMission();
        }

        /// <summary>
        /// Rebuilds every objective from saved state. It clears the manager and syncs the saved
        /// mission tables with game data. Each unfinished daily, achievement, player-level and
        /// avatar mission is then wrapped in a Mission and registered, so that posted KPI events
        /// advance it.
        /// </summary>
        private void BeginMission()
        {
            objectiveManager.Reset();

            this.CheckMission();

            this.BeginDailyMissions();
            this.BeginAchievementMissions();
            this.BeginPlayerLevelMissions();

            foreach (var kvp in state.AvatarMissions)
            {
                MissionMessage missionMsg = kvp.Value;
                AvatarMissionData missionData = gameData.GetAvatarMissionData(missionMsg.MissionID);
                KPIConfig kpiData = gameData.GetKPIConfig(missionData.Type);
                //过滤已完成任务
                if (missionMsg.State != MissionState.Completed)
                {
                    Mission mission = new Mission(missionMsg, kpiData.Type, kpiData.Operation,
                        kpiData.Function,
                        missionData.TargetValue);
                    objectiveManager.AddObjective(mission);
                    // Completing an avatar mission saves and pushes every record at once, so the
                    // progress is stored right away.
                    mission.MissionCompleted += () => { HandleAvatarMissionCompleted(missionData.MissionID); };
                }
            }
        }

        private void EndMission()
        {
            this.objectiveManager.Reset();
        }
        /// <summary>
        /// Runs when an avatar mission completes. It saves and syncs all three records.
        /// </summary>
        private void HandleAvatarMissionCompleted(int missionID)
        {
            SaveState();
            SavePlayer();
            SaveInventory();

            SyncState();
            SyncPlayer();
            SyncInventory();
        }

        /// <summary>
        /// Registers only Uncompleted daily missions. Completed or claimed ones wait for
        /// ClaimDailyMission or the next reset.
        /// </summary>
        private void BeginDailyMissions()
        {
            foreach (var kvp in this.state.DailyMissions)
            {
                MissionMessage missionMsg = kvp.Value;
                DailyMissionData missionData = this.gameData.GetDailyMissionData(missionMsg.MissionID);
                KPIConfig kpiData = gameData.GetKPIConfig(missionData.Type);
                if (missionMsg.State == MissionState.Uncompleted)
                {
                    Mission mission = new Mission(missionMsg, kpiData.Type, kpiData.Operation, kpiData.Function,
                        missionData.TargetValue);
                    this.objectiveManager.AddObjective(mission);
                    mission.MissionCompleted += () => { HandleDailyMissionCompleted(missionData.MissionID); };
                }
            }
        }

        /// <summary>
        /// 重置每日任务 ※刷新每日任务仅指刷新任务,此接口只能在刷新的时候调使用 服务器间隔时间刷新
        /// </summary>
        private void ResetDailyMission()
        {
            // Objectives for the old daily missions are looked up by their message and removed, so
            // they stop receiving events before state is replaced.
            foreach (var kvp in this.state.DailyMissions)
            {
                var task = objectiveManager.FindWithTag(kvp.Value);
                objectiveManager.RemoveObjective(task);
            }

            // The new set is registered straight away, so the missions track progress without
            // waiting for the next BeginMission.
            state.DailyMissions = GenerateDailyMissions();

            foreach (var kvp in state.DailyMissions)
            {
                MissionMessage missionMsg = kvp.Value;
                DailyMissionData missionData = gameData.GetDailyMissionData(missionMsg.MissionID);
                KPIConfig kpiData = gameData.GetKPIConfig(missionData.Type);
                Mission mission = new Mission(missionMsg, kpiData.Type, kpiData.Operation, kpiData.Function,
                    missionData.TargetValue);
                objectiveManager.AddObjective(mission);
                mission.MissionCompleted += () => { HandleDailyMissionCompleted(missionData.MissionID); };
            }
        }

        /// <summary>
        /// 产生每日任务
        /// </summary>
        /// <returns></returns>
        private Dictionary<int, MissionMessage> GenerateDailyMissions()
        {
            var missionMsgs = new Dictionary<int, MissionMessage>();
            // One mission is drawn uniformly from each group, giving one daily mission per group.
            // The result is keyed by mission ID, so two groups that return the same ID would make
            // Add throw.
            foreach (var kvp in gameData.dailyMissionGroupDictionary)
            {
                var index = random.Next(0, kvp.Value.Count);
                var missionData = kvp.Value[index];
                var missionMsg = new MissionMessage()
                {
                    MissionID = missionData.MissionID
                };
                missionMsgs.Add(missionMsg.MissionID, missionMsg);
            }

            return missionMsgs;
        }

        private void HandleDailyMissionCompleted(int missionID)
        {
        }

        private void CheckAchievementMission()
        {
            // Uses the same add-and-prune sync as the avatar missions, for achievements. A new
            // achievement starts at level 0 with the table's initial value.
            List<int> missionIDList = new List<int>();
            //成就任务
            foreach (var item in gameData.achievementMissionDataDictionary)
            {
                if (!state.AchievementMissions.ContainsKey(item.Key))
                {
                    var data = item.Value;
                    var value = new LevelMissionMessage()
                    {
                        MissionID = data.MissionID,
                        Level = 0,
                        CurrentValue = data.InitialValue
                    };
                    state.AchievementMissions.Add(item.Key, value);
                }
            }

            missionIDList.Clear();

            foreach (var item in state.AchievementMissions)
            {
                if (!gameData.achievementMissionDataDictionary.ContainsKey(item.Value.MissionID))
                {
                    missionIDList.Add(item.Value.MissionID);
                }
            }

            foreach (var missionID in missionIDList)
            {
                state.AchievementMissions.Remove(missionID);
            }
        }

        private void BeginAchievementMissions()
        {
            foreach (var kvp in state.AchievementMissions)
            {
                LevelMissionMessage missionMsg = kvp.Value;
                // 成就任务表
                AchievementMissionData missionData = gameData.GetAchievementMissionData(missionMsg.MissionID);

                KPIConfig kpiData = gameData.GetKPIConfig(missionData.Type);
                //过滤已完成任务
                if (missionMsg.Level < missionData.MaxLevel || missionMsg.State == MissionState.Uncompleted)
                {
                    // An achievement stays active while it is below its top level or still
                    // uncompleted. A KPI type missing from the config is logged through Unity's
                    // Debug and skipped.
                    if (kpiData == null)
                    {
                        Debug.LogErrorFormat("KPI type: {0} not exist now", missionData.Type);
                        continue;
                    }

                    // The start value is the target for the saved level, and the end value is the
                    // one at index MaxLevel - 1. Example: MaxLevel 3 at level 1 uses the values
                    // GetValue returns for indexes 1 and 2.
                    long startValue = missionData.TargetValues.GetValue(missionMsg.Level);
                    long targetValue = missionData.TargetValues.GetValue(missionData.MaxLevel - 1);
                    LevelMission mission = new LevelMission(missionMsg, kpiData.Type, kpiData.Operation,
                        kpiData.Function,
                        targetValue, startValue);
                    objectiveManager.AddObjective(mission);
                    mission.MissionCompleted += () => { HandleAchievementMissionCompleted(missionData.MissionID); };
                }
            }
        }

        private void HandleAchievementMissionCompleted(int missionID)
        {
        }

        private void CheckPlayerLevelMission()
        {
            // Syncs saved player-level missions with the table in the same add-and-prune way, and
            // seeds each new one with its initial value.
            List<int> missionIDList = new List<int>();
            foreach (var item in this.gameData.playerMissionDictionary)
            {
                if (!state.PlayerLevelMissions.ContainsKey(item.Key))
                {
                    var data = item.Value;
                    var value = new MissionMessage()
                    {
                        MissionID = data.MissionID,
                        CurrentValue = data.InitialValue
                    };
                    state.PlayerLevelMissions.Add(item.Key, value);
                }
            }

            missionIDList.Clear();
            foreach (var item in state.PlayerLevelMissions)
            {
                if (!gameData.playerMissionDictionary.ContainsKey(item.Value.MissionID))
                {
                    missionIDList.Add(item.Value.MissionID);
                }
            }

            foreach (var missionID in missionIDList)
            {
                state.PlayerLevelMissions.Remove(missionID);
            }
        }

        private void BeginPlayerLevelMissions()
        {
            foreach (var kvp in state.PlayerLevelMissions)
            {
                MissionMessage missionMsg = kvp.Value;
                PlayerMissionData missionData = gameData.GetPlayerMissionData(missionMsg.MissionID);
                KPIConfig kpiData = gameData.GetKPIConfig(missionData.Type);
                //过滤已完成任务
                if (missionMsg.State == MissionState.Uncompleted)
                {
                    Mission mission = new Mission(missionMsg, kpiData.Type, kpiData.Operation,
                        kpiData.Function,
                        missionData.TargetValue);
                    // The completion handler is attached here before registration. A player-level
                    // mission that completes can raise the player level.
                    mission.MissionCompleted += () => { HandlePlayerLevelMissionCompleted(missionData); };
                    objectiveManager.AddObjective(mission);
                }
            }
        }

        private void HandlePlayerLevelMissionCompleted(PlayerMissionData data)
        {
            //任务完成进行玩家等级检测
            CheckPlayerLevelUpgrade();
        }

        /// <summary>
        /// Raises the player level by at most one step per call. A step needs a next level to
        /// exist, LadderScore to reach its Score, and its linked mission, if saved, to be
        /// Completed. On success LadderScore restarts at 0 and a reward claim opens. Example: at
        /// level 2, level 3 needs 600; LadderScore 650 with the mission Completed gives level 3 and
        /// LadderScore 0.
        /// </summary>
        private void CheckPlayerLevelUpgrade()
        {
            var targetLevel = player.PlayerLevel + 1;
            if (!gameData.playerLevelDictionary.ContainsKey(targetLevel))
            {
                return;
            }

            PlayerLevelData playerLevelData = gameData.GetPlayerLevelData(targetLevel);
            if (player.LadderScore < playerLevelData.Score)
            {
                return;
            }

            var isReadyLevelUpgrade = true;
            //天梯分数达到，检测任务是否完成
            MissionMessage msg = null;
            // A level whose mission ID is not in saved state needs only the score.
            if (state.PlayerLevelMissions.TryGetValue(playerLevelData.MissionID, out msg))
            {
                isReadyLevelUpgrade = (msg.State == MissionState.Completed);
            }

            if (!isReadyLevelUpgrade)
            {
                return;
            }

            player.PlayerLevel = targetLevel;
            player.LadderScore = 0;
            player.ClaimPlayerLevelFlag = true;
        }

        /// <summary>
        /// The level argument only selects which reward table is used. ClaimPlayerLevelFlag is a
        /// single bool, so each upgrade opens one claim.
        /// </summary>
        public void ClaimPlayerLevelReward(int newPlayerLevel)
        {
            PlayerLevelData playerLevelData = gameData.GetPlayerLevelData(newPlayerLevel);
            if (playerLevelData == null || !player.ClaimPlayerLevelFlag)
            {
                clientService.RaiseReplyClaimPlayerLevelRewardEvent(newPlayerLevel, MissionResult.InvalidMissionID);
                return;
            }

            // The flag is cleared before the rewards are added.
            player.ClaimPlayerLevelFlag = false;

            AddItems(playerLevelData.Rewards);

            SaveState();
            SaveInventory();
            SavePlayer();

            SyncState();
            SyncInventory();
            SyncPlayer();

            clientService.RaiseReplyClaimPlayerLevelRewardEvent(newPlayerLevel, MissionResult.Success);
        }

        /// <summary>
        /// Rejects unknown, unfinished and already claimed missions, then marks the mission Claimed
        /// and grants each reward with its amount.
        /// </summary>
        public void ClaimDailyMission(int missionID)
        {
            MissionMessage msg = state.GetDailyMission(missionID);
            if (msg == null)
            {
                clientService.RaiseReplyClaimDailyMissionEvent(MissionResult.InvalidMissionID);
                return;
            }

            if (msg.State == MissionState.Uncompleted)
            {
                clientService.RaiseReplyClaimDailyMissionEvent(MissionResult.UncompletedMission);
                return;
            }

            if (msg.State == MissionState.Claimed)
            {
                clientService.RaiseReplyClaimDailyMissionEvent(MissionResult.AlreadyClaimed);
                return;
            }

            DailyMissionData taskData = gameData.GetDailyMissionData(missionID);
            if (taskData == null)
            {
                clientService.RaiseReplyClaimDailyMissionEvent(MissionResult.InvalidMissionID);
                return;
            }

            // Marked Claimed before the rewards are granted, and saved together with them below.
            msg.State = MissionState.Claimed;

            foreach (var entry in taskData.Rewards)
            {
                var itemRef = entry.GetItemRef();
                this.AddItem(itemRef.ItemType, itemRef.ItemID, entry.Amount);
            }

            SavePlayer();
            SaveInventory();
            SaveState();

            SyncPlayer();
            SyncInventory();
            SyncState();

            clientService.RaiseReplyClaimDailyMissionEvent(MissionResult.Success);
        }
        #endregion

        #region Shop
        /// <summary>
        /// 购买道具
        /// </summary>
        /// <param name="itemType"></param>
        /// <param name="itemID"></param>
        public void BuyItem(ItemType itemType, string itemID, bool isViewAds)
        {
            // With an ad, the ad category follows the item type: avatar by default, trail or road
            // otherwise. A successful view grants the item without price or ownership checks here,
            // and the Load* methods skip unknown or already owned items.
            if (isViewAds)
            {
                AdvertisementItem itemData = gameData.GetAdvertisementItemData(AdCategory.GetAvatar);
                if (itemType == ItemType.Trail)
                {
                    itemData = gameData.GetAdvertisementItemData(AdCategory.GetTrail);
                }
                else if (itemType == ItemType.Road)
                {
                    itemData = gameData.GetAdvertisementItemData(AdCategory.GetRoad);
                }


                AdvertisementManager.Instance.Show(itemData.AdSceneID, itemData.ItemAdsType,
                    result =>
                    {
                        if (result == AdsResult.Success)
                        {
                            // 观看广告任务
                            objectiveManager.PostEvent(KPIType.WatchVideoAdAmount, 1);
                            if(itemType == ItemType.Character)
                            {
                                LoadAddAvatarItem(itemID);
                            }
                            else if(itemType == ItemType.Trail)
                            {
                                LoadAddTailItem(itemID);
                            }
                            else if(itemType == ItemType.Road)
                            {
                                LoadAddRoadItem(itemID);
                            }
                            
                            clientService.RaiseReplyBuyItemEvent(InventoryResult.Success, itemType, itemID);
                        }
                        else
                        {
                            clientService.RaiseReplyBuyItemEvent(InventoryResult.PurchaseFailed, itemType, itemID);
                        }
                    });
                return;
            }
            
            Payment payment = null;
            string productID = string.Empty;

            if (itemType == ItemType.Character)
            {
                var itemData = gameData.GetCharacterItemData(itemID);
                if (itemData == null)
                {
                    clientService.RaiseReplyBuyItemEvent(InventoryResult.InvalidItemID, itemType, itemID);
                    return;
                }

                // Ownership is checked before the unlock type, so an owned item answers
                // AlreadyBought whatever its unlock route.
                if (this.inventory.GetCharacterItem(itemID) != null)
                {
                    clientService.RaiseReplyBuyItemEvent(InventoryResult.AlreadyBought, itemType, itemID);
                    return;
                }

                // Collection skins are not bought. They are handed over once their avatar mission
                // is Completed, and that mission becomes Claimed. The indexer requires the mission
                // ID to exist in AvatarMissions.
                if (itemData.UnlockType == CharacterUnlockType.Collection)
                {
                    MissionMessage msg = state.AvatarMissions[itemData.MissionID];
                    if (msg == null || msg.State != MissionState.Completed)
                    {
                        clientService.RaiseReplyBuyItemEvent(InventoryResult.InvalidMissionState, itemType, itemID);
                        return;
                    }

                    msg.State = MissionState.Claimed;
                    LoadAddAvatarItem(itemID);
                    clientService.RaiseReplyBuyItemEvent(InventoryResult.Success, itemType, itemID);
                    return;
                }

                payment = itemData.Payment;
                productID = itemData.ProductID;
            }
            else if (itemType == ItemType.Trail)
            {
                var itemData = gameData.GetTailItemData(itemID);
                if (itemData == null)
                {
                    clientService.RaiseReplyBuyItemEvent(InventoryResult.InvalidItemID, itemType, itemID);
                    return;
                }

                if (this.inventory.GetTailItem(itemID) != null)
                {
                    clientService.RaiseReplyBuyItemEvent(InventoryResult.AlreadyBought, itemType, itemID);
                    return;
                }

                if (itemData.UnlockType == CharacterUnlockType.Collection)
                {
                    MissionMessage msg = state.AvatarMissions[itemData.MissionID];
                    if (msg == null || msg.State != MissionState.Completed)
                    {
                        clientService.RaiseReplyBuyItemEvent(InventoryResult.InvalidMissionState, itemType, itemID);
                        return;
                    }

                    msg.State = MissionState.Claimed;
                    LoadAddTailItem(itemID);
                    clientService.RaiseReplyBuyItemEvent(InventoryResult.Success, itemType, itemID);
                    return;
                }

                payment = itemData.Payment;
                productID = itemData.ProductID;
            }
            else if (itemType == ItemType.Road)
            {
                var itemData = gameData.GetRoadItemData(itemID);
                if (itemData == null)
                {
                    clientService.RaiseReplyBuyItemEvent(InventoryResult.InvalidItemID, itemType, itemID);
                    return;
                }

                if (this.inventory.GetRoadItem(itemID) != null)
                {
                    clientService.RaiseReplyBuyItemEvent(InventoryResult.AlreadyBought, itemType, itemID);
                    return;
                }

                if (itemData.UnlockType == CharacterUnlockType.Collection)
                {
                    MissionMessage msg = state.AvatarMissions[itemData.MissionID];
                    if (msg == null || msg.State != MissionState.Completed)
                    {
                        clientService.RaiseReplyBuyItemEvent(InventoryResult.InvalidMissionState, itemType, itemID);
                        return;
                    }

                    msg.State = MissionState.Claimed;

                    LoadAddRoadItem(itemID);
                    clientService.RaiseReplyBuyItemEvent(InventoryResult.Success, itemType, itemID);
                    return;
                }

                payment = itemData.Payment;
                productID = itemData.ProductID;
            }
            else
            {
                clientService.RaiseReplyBuyItemEvent(InventoryResult.InvalidItemType, itemType, itemID);
                return;
            }

            // Real-money items go to the SDK and are granted in OnPurchaseSucceeded. Items priced
            // in other currencies are charged locally.
            if (payment.Currency == CurrencyType.CNY)
            {
                this.PurchaseProductItem(productID);
                return;
            }

            this.LocalBuyItem(itemType, itemID);
        }

        /// <summary>
        /// Routes by item type to the local purchase for that kind of skin.
        /// </summary>
        private void LocalBuyItem(ItemType itemType, string itemID)
        {
            if (itemType == ItemType.Character)
            {
                this.LocalBuyCharacter(itemID);
            }
            else if (itemType == ItemType.Trail)
            {
                this.LocalBuyTail(itemID);
            }
            else if (itemType == ItemType.Road)
            {
                this.LocalBuyRoad(itemID);
            }
            else
            {
                clientService.RaiseReplyBuyItemEvent(InventoryResult.InvalidItemType, itemType, itemID);
            }
        }

        /// <summary>
        /// Checks the item again, then allows only shop-unlocked skins and refuses owned ones. It
        /// checks the price and charges before granting.
        /// </summary>
        private void LocalBuyCharacter(string itemID)
        {
            var itemData = gameData.GetCharacterItemData(itemID);
            if (itemData == null)
            {
                clientService.RaiseReplyBuyItemEvent(InventoryResult.InvalidItemID, ItemType.Character, itemID);
                return;
            }

            if (itemData.UnlockType != CharacterUnlockType.Shop)
            {
                clientService.RaiseReplyBuyItemEvent(InventoryResult.InvalidItemType, ItemType.Character, itemID);
                return;
            }

            if (this.inventory.GetCharacterItem(itemID) != null)
            {
                clientService.RaiseReplyBuyItemEvent(InventoryResult.AlreadyBought, ItemType.Character, itemID);
                return;
            }

            var payment = itemData.Payment;

            // Example: a price of 50 diamonds with 40 owned answers NotEnoughRuble, and nothing is
            // spent.
            if (!this.CanAfford(payment.Currency, payment.Price))
            {
                clientService.RaiseReplyBuyItemEvent(GetInventoryOutOfMoneyError(payment.Currency, payment.Price),
                    ItemType.Character, itemID);
                return;
            }

            this.Spend(payment.Currency, payment.Price);

            this.LoadAddAvatarItem(itemID);
            clientService.RaiseReplyBuyItemEvent(InventoryResult.Success, ItemType.Character, itemID);
        }

        /// <summary>
        /// Same steps as LocalBuyCharacter, against the trail table and collection.
        /// </summary>
        private void LocalBuyTail(string itemID)
        {
            var itemData = gameData.GetTailItemData(itemID);
            if (itemData == null)
            {
                clientService.RaiseReplyBuyItemEvent(InventoryResult.InvalidItemID, ItemType.Trail, itemID);
                return;
            }

            if (itemData.UnlockType != CharacterUnlockType.Shop)
            {
                clientService.RaiseReplyBuyItemEvent(InventoryResult.InvalidItemType, ItemType.Trail, itemID);
                return;
            }

            if (this.inventory.GetTailItem(itemID) != null)
            {
                clientService.RaiseReplyBuyItemEvent(InventoryResult.AlreadyBought, ItemType.Trail, itemID);
                return;
            }

            var payment = itemData.Payment;

            if (!this.CanAfford(payment.Currency, payment.Price))
            {
                clientService.RaiseReplyBuyItemEvent(GetInventoryOutOfMoneyError(payment.Currency, payment.Price),
                    ItemType.Trail, itemID);
                return;
            }

            this.Spend(payment.Currency, payment.Price);

            this.LoadAddTailItem(itemID);
            clientService.RaiseReplyBuyItemEvent(InventoryResult.Success, ItemType.Trail, itemID);
        }
        /// <summary>
        /// Same steps as LocalBuyCharacter, against the road table and collection.
        /// </summary>
        private void LocalBuyRoad(string itemID)
        {
            var itemData = gameData.GetRoadItemData(itemID);
            if (itemData == null)
            {
                clientService.RaiseReplyBuyItemEvent(InventoryResult.InvalidItemID, ItemType.Road, itemID);
                return;
            }

            if (itemData.UnlockType != CharacterUnlockType.Shop)
            {
                clientService.RaiseReplyBuyItemEvent(InventoryResult.InvalidItemType, ItemType.Road, itemID);
                return;
            }

            if (this.inventory.GetRoadItem(itemID) != null)
            {
                clientService.RaiseReplyBuyItemEvent(InventoryResult.AlreadyBought, ItemType.Road, itemID);
                return;
            }

            var payment = itemData.Payment;

            if (!this.CanAfford(payment.Currency, payment.Price))
            {
                clientService.RaiseReplyBuyItemEvent(GetInventoryOutOfMoneyError(payment.Currency, payment.Price),
                    ItemType.Road, itemID);
                return;
            }

            this.Spend(payment.Currency, payment.Price);

            this.LoadAddRoadItem(itemID);
            clientService.RaiseReplyBuyItemEvent(InventoryResult.Success, ItemType.Road, itemID);
        }

        /// <summary>
        /// Grants a character by ID, saves and syncs all records, and sends an analytics event. An
        /// unknown or already owned ID returns without doing anything, so a repeated grant has no
        /// effect.
        /// </summary>
        private void LoadAddAvatarItem(string itemID)
        {
            var itemData = gameData.GetCharacterItemData(itemID);  
            if (itemData == null)
            {
                return;
            }

            if (this.inventory.GetCharacterItem(itemID) != null)
            {
                return;
            }

            this.AddCharacterItem(itemData);

            this.SavePlayer();
            this.SaveInventory();
            this.SaveState();

            this.SyncPlayer();
            this.SyncInventory();
            this.SyncState();
            
            //事件
            GetCharacterAvater arg = new GetCharacterAvater();
            arg.itemID = itemID;
            
            AnalyticsManager.Instance.SendEvent(arg);
        }

        
        /// <summary>
        /// Trail version of LoadAddAvatarItem, with its own analytics event.
        /// </summary>
        private void LoadAddTailItem(string itemID)
        {
            var itemData = gameData.GetTailItemData(itemID);
            if (itemData == null)
            {
                return;
            }

            if (this.inventory.GetTailItem(itemID) != null)
            {
                return;
            }

            this.AddTailItem(itemData);

            this.SavePlayer();
            this.SaveInventory();
            this.SaveState();

            this.SyncPlayer();
            this.SyncInventory();
            this.SyncState();
            
            //事件
            GetTailAvater arg = new GetTailAvater();
            arg.itemID = itemID;
            
            AnalyticsManager.Instance.SendEvent(arg);
        }

        /// <summary>
        /// Road version of LoadAddAvatarItem, with its own analytics event.
        /// </summary>
        private void LoadAddRoadItem(string itemID)
        {
            var itemData = gameData.GetRoadItemData(itemID);
            if (itemData == null)
            {
                return;
            }

            if (this.inventory.GetRoadItem(itemID) != null)
            {
                return;
            }

            this.AddRoadItem(itemData);

            this.SavePlayer();
            this.SaveInventory();
            this.SaveState();

            this.SyncPlayer();
            this.SyncInventory();
            this.SyncState();
            
            //事件
            GetRoadAvater arg = new GetRoadAvater();
            arg.itemID = itemID;
            
            AnalyticsManager.Instance.SendEvent(arg);
        }

        /// <summary>
        /// 购买道具
        /// </summary>
        /// <param name="id"></param>
        public void BuyShopItem(string id)
        {
            var itemData = this.gameData.GetShopItemData(id);
            if (itemData == null)
            {
                this.clientService.RaiseReplyBuyShopItemEvent(InventoryResult.InvalidItemID, id, "");
                return;
            }

            // IntPrice is used for both the affordability check and the charge.
            var price = itemData.IntPrice;

            if (!this.CanAfford(itemData.Currency, price))
            {
                this.clientService.RaiseReplyBuyShopItemEvent(GetInventoryOutOfMoneyError(itemData.Currency, itemData.IntPrice), id,
                    "");
                return;
            }

            // For packages, a set purchase flag for the category, or a limited package outside its
            // period, answers AlreadyBought. A period whose end is not after its start counts as
            // closed.
            if (itemData.Category == ItemType.Package)
            {
                var packageData = gameData.GetPackageItemData(itemData.ItemRef.ItemID);
                if (CheckPackageFlag(packageData.ItemCategory))
                {
                    this.clientService.RaiseReplyBuyShopItemEvent(InventoryResult.AlreadyBought, id, "");
                    return;
                }

                if (packageData.EnablePeriod)
                {
                    if (packageData.Period.EndDate <= packageData.Period.StartDate)
                    {
                        this.clientService.RaiseReplyBuyShopItemEvent(InventoryResult.AlreadyBought, id, "");
                        return;
                    }
                    System.DateTime now = TimeUtility.Now();
                    if (now < packageData.Period.StartDate || now > packageData.Period.EndDate)
                    {
                        this.clientService.RaiseReplyBuyShopItemEvent(InventoryResult.AlreadyBought, id, "");
                        return;
                    }
                }
            }

            // CNY items are granted later by OnPurchaseSucceeded through LocalAddShopItem.
            if (itemData.Currency == CurrencyType.CNY)
            {
                //发送SDK
                this.PurchaseProductItem(itemData.ProductID);
                return;
            }

            // The charge comes first; LocalAddShopItem then checks the package rules again before
            // it grants.
            this.Spend(itemData.Currency, price);

            this.LocalAddShopItem(id);
            this.clientService.RaiseReplyBuyShopItemEvent(InventoryResult.Success, id, "");
        }
        
        /// <summary>
        /// 添加物品
        /// </summary>
        /// <param name="id"></param>
        private void LocalAddShopItem(string id)
        {
            // SDK purchases reach this method without BuyShopItem's checks, so the period and
            // one-time rules are applied here again. It then grants the referenced item and saves
            // and syncs.
            var shopItemData = this.gameData.GetShopItemData(id);
            if (shopItemData.ItemRef.ItemType == ItemType.Currency)
            {
                gameData.GetCurrencyItemData(shopItemData.ItemRef.ItemID);
            }
            else if (shopItemData.Category == ItemType.Package)
            {
                var packageData = gameData.GetPackageItemData(shopItemData.ItemRef.ItemID);

                if (packageData.EnablePeriod)
                {
                    // 如果活动结束时间小于或等于开始时间
                    if (packageData.Period.EndDate <= packageData.Period.StartDate)
                    {
                        return;
                    }

                    System.DateTime now = TimeUtility.Now();

                    if (now < packageData.Period.StartDate || now > packageData.Period.EndDate)
                    {
                        return;
                    }
                }

                // A non-repeatable package sets its category bit. Later BuyShopItem calls for that
                // category then answer AlreadyBought, and for ExemptAD, ViewAd refuses banner,
                // interstitial and native ads.
                if (!packageData.IsRepeatBuy)
                {
                    if (CheckPackageFlag(packageData.ItemCategory))
                    {
                        return;
                    }

                    SetPackageFlag(packageData.ItemCategory);
                }
            }
            if(shopItemData != null)
            {
                // The single-argument overload grants one unit of the referenced item.
                this.AddItem(shopItemData.ItemRef);
            }            
            this.SaveInventory();
            this.SavePlayer();
            this.SaveState();

            this.SyncInventory();
            this.SyncPlayer();            
            this.SyncState();
        }

        /// <summary>
        /// Only diamonds have their own error. Any other currency is logged and reported as
        /// NotEnoughGold.
        /// </summary>
        private InventoryResult GetInventoryOutOfMoneyError(CurrencyType currency, int price)
        {
            if (currency == CurrencyType.Diamond)
            {
                return InventoryResult.NotEnoughRuble;
            }
            else
            {
                logger.Error("Unsupported currency type {0}", currency);
                return InventoryResult.NotEnoughGold;
            }
        }
        
        /// <summary>
        /// True when any bit of the given flag is set in the player's PackageFlag.
        /// </summary>
        private bool CheckPackageFlag(PackageCategoryFlag flag)
        {
            return (player.PaymentState.PackageFlag & flag) != 0;
        }

        /// <summary>
        /// Adds the bits with OR; this method never clears them.
        /// </summary>
        private void SetPackageFlag(PackageCategoryFlag flag)
        {
            player.PaymentState.PackageFlag |= flag;
        }
        #endregion

        /// <summary>
        /// Holder for the singleton. The explicit static constructor makes the static field start
        /// only when the class is first used, which is the first read of
        /// LocalServerService.Instance.
        /// </summary>
        private class Nested
        {
            static Nested()
            {
            }

            internal static readonly LocalServerService instance = new LocalServerService();
        }
    }
}
