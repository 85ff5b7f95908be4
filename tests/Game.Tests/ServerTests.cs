/*
 * Runs the game's local server in-process and checks its replies to account, data, shop, item,
 * level, ad, gachabox, tutorial, daily reward and mission requests. The constructor builds a fresh
 * save folder and scene for each test, points the process-wide DatabaseService at that folder,
 * subscribes three client messages to the server's push events and starts the game; Dispose
 * removes those three subscriptions. Each test subscribes to the ClientService reply events it
 * needs, issues requests through Send so the engine loop steps frames, then compares the captured
 * reply values and the pushed player, inventory and state messages. To set up a case, tests write
 * to the Player returned by Saved or to the state from FindState before the next request.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Gravity.DontDance;
using Gravity.Platform;
using UnityEngine;
using Xunit;

// The local server as the program starts it: the Start scene's ServerManager (LocalServer mode),
// EncryptionService and ServiceProviderManager, NetworkCore.Init and BeginGame as StartLogin calls them.
// Requests go through ClientService.Instance.ServerService (queued, run by the next frame's
// LocalServer.Update); answers come back as ClientService events and pushes read by the client messages.
public class ServerTests : IDisposable
{
    /// <summary>
    /// Reflection flags that reach private instance fields on ServerManager, NetworkCore,
    /// DatabaseService and WBServiceProvider, which the setup has to overwrite.
    /// </summary>
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    /// <summary>
    /// The process-wide client: every reply and push the tests read arrives as one of its events.
    /// </summary>
    readonly ClientService client = ClientService.Instance;
    /// <summary>
    /// Captured only after BeginGame in the constructor; every request in the tests goes through
    /// it.
    /// </summary>
    readonly IServerService server;
    /// <summary>
    /// Filled by Deserialize from the push events subscribed in the constructor, so their
    /// properties show the last data the server pushed.
    /// </summary>
    readonly PlayerMessage player = new PlayerMessage();
    readonly InventoryMessage inventory = new InventoryMessage();
    readonly StateMessage state = new StateMessage();

    /// <summary>
    /// xUnit makes a new instance for each test, so this whole setup, including a new temp folder,
    /// runs before every test.
    /// </summary>
    public ServerTests()
    {
        // A new unique folder per test, so one test's saves are never read by another.
        var dir = Directory.CreateTempSubdirectory("server-tests").FullName;
        // Set first, so anything built below reads this test's folder.
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
        EngineLoop.Reset();
        // The last test's ServerManager is gone; its subscription to the process-wide NetworkCore goes too.
        typeof(NetworkCore).GetField("Initialized", Any).SetValue(NetworkCore.Instance, null);
        // Declared outside the lambda so the DatabaseService fields below can be given the same
        // encryption component.
        EncryptionService enc = null;
        EngineLoop.BuildScene(() =>
        {
            // The key fields are set inside the scene build, right after AddComponent, so they are
            // in place before later setup uses the service.
            enc = new GameObject("EncryptionService").AddComponent<EncryptionService>();
            (enc.password, enc.passwordSalt, enc.ivPassword, enc.ivSalt, enc.keySize, enc.ivSize) = ("test-password", "test-salt", "test-iv", "test-iv-salt", 32, 16);
            new GameObject("ServiceProviderManager").AddComponent<ServiceProviderManager>();
            var manager = new GameObject("ServerManager").AddComponent<ServerManager>();
            // serverMode is private, so reflection sets it; LocalServer makes the manager run the
            // local server.
            typeof(ServerManager).GetField("serverMode", Any).SetValue(manager, ServerMode.LocalServer);
        });
        // The process-wide DatabaseService was made once: point it at this test's folder and key.
        var db = DatabaseService.Instance;
        // Takes every field ending in DocPath plus encryptionService: for example a field named
        // xDocPath becomes {dir}/x.json, while encryptionService gets the component built above.
        foreach (var f in typeof(DatabaseService).GetFields(Any).Where(f => f.Name.EndsWith("DocPath") || f.Name == "encryptionService"))
            f.SetValue(db, f.FieldType == typeof(string) ? $"{dir}/{f.Name.Replace("DocPath", "")}.json" : enc);
        // Subscribed before Init and BeginGame, so any data pushed while the game starts is
        // already read into the messages.
        client.PushPlayerDataEvent += player.Deserialize;
        client.PushInventoryDataEvent += inventory.Deserialize;
        client.PushStateDataEvent += state.Deserialize;
        NetworkCore.Instance.Init();
        // Starts the game on the new save; tests that move LastLogin back a day call it again to
        // get the next day's start.
        LocalServerService.Instance.BeginGame();
        // Requests made on this are queued and do nothing until the next EngineLoop.Step.
        server = client.ServerService;
        // Ads count as ready in every test unless the test sets AdReady to false itself.
        AdvertisementManager.Instance.AdReady = true;
    }

    /// <summary>
    /// Only the three constructor subscriptions are removed; the ClientService singleton lives on
    /// past this test, so they would otherwise keep feeding this instance's messages.
    /// </summary>
    public void Dispose()
    {
        client.PushPlayerDataEvent -= player.Deserialize;
        client.PushInventoryDataEvent -= inventory.Deserialize;
        client.PushStateDataEvent -= state.Deserialize;
    }

    // The request runs on the next frame; a store answer comes one frame later.
    static void Send(Action request)
    {
        // The request is only queued here.
        request();
        // First frame: the queued request runs.
        EngineLoop.Step();
        // Second frame: answers that come a frame later, such as the paid store callback, arrive
        // before the caller asserts.
        EngineLoop.Step();
    }

    /// <summary>
    /// Tests assign fields on this player to set up the save before the next request, as with
    /// Saved.Diamond = 60.
    /// </summary>
    static Player Saved => DatabaseService.Instance.FindPlayer();

    // A store SDK that a test sets paid: it answers LaunchGoodsPay with result 0, as the Java side would.
    public class PaidStore
    {
        /// <summary>
        /// Stands in for the Java store object; RequireReceiver makes Unity report an error if the
        /// WBServiceProvider object has no NotifyCallback receiver.
        /// </summary>
        public void LaunchGoodsPay(string request) => GameObject.Find("WBServiceProvider").SendMessage("NotifyCallback",
            "{\"method\":\"OnLaunchGoodsPay\",\"args\":\"{\\\"result\\\":0}\"}", SendMessageOptions.RequireReceiver);
    }

    [Fact]
    public void Account_CreateLoginLogout_AnsweredOnTheNextFrame()
    {
        // Nullable so that no answer at all is told apart from every enum value.
        AccountResult? created = null;
        LoginResult? login = null, logout = null;
        client.ReplyCreateAccountEvent += (r, uid) => created = r;
        client.ReplyLoginEvent += (r, session) => login = r;
        client.ReplyLogoutEvent += r => logout = r;
        server.CreateAccount("user", "pass");
        server.Login("user", "pass");
        server.Logout();
        // Still null, since no frame has run since the three requests were queued.
        Assert.Null(login);
        // A single step answers all three queued requests.
        EngineLoop.Step();
        Assert.Equal((AccountResult.Success, LoginResult.Success, LoginResult.Success), (created, login, logout));
    }

    [Fact]
    public void GetData_PushesPlayerInventoryAndState_ReadByTheClientMessages()
    {
        // Counted alongside the constructor's Deserialize handlers; three pushes means one per
        // request.
        int pushes = 0;
        client.PushPlayerDataEvent += b => pushes++;
        client.PushInventoryDataEvent += b => pushes++;
        client.PushStateDataEvent += b => pushes++;
        // All three requests go in one Send and are served within the same two frames.
        Send(() => { server.GetPlayerData(); server.GetInventoryData(); server.GetStateData(); });
        Assert.Equal(3, pushes);
        // A new save's selections as pushed by the server; the other tests rely on these defaults.
        Assert.Equal(("Avatar_1", "Trail_1", "Road_1"), (player.SelectedCharacter, player.SelectedTrail, player.SelectedRoad));
        Assert.True(inventory.CharacterItems.ContainsKey("Avatar_1"));
        // On a new save level 1 starts unlocked and level 2 locked.
        Assert.Equal(LevelUnlockState.Unlock, state.LevelStates[1].UnlockState);
        Assert.Equal(LevelUnlockState.Lock, state.LevelStates[2].UnlockState);
        Assert.Equal(2, state.DailyMissions.Count);
    }

    [Fact]
    public void BuyShopItem_RefusedWithoutDiamonds_UnknownOrOutsideItsDateWindow()
    {
        InventoryResult? result = null;
        client.ReplyBuyShopItemEvent += (r, id, error) => result = r;
        // A new save has too few diamonds, so the starter pack is refused for cost.
        Send(() => server.BuyShopItem("Shop_Starter"));
        Assert.Equal(InventoryResult.NotEnoughRuble, result);
        // An ID with no shop entry.
        Send(() => server.BuyShopItem("Shop_Nothing"));
        Assert.Equal(InventoryResult.InvalidItemID, result);

        // With 60 diamonds set, the cost no longer refuses the purchase, leaving the date window
        // as the reason.
        Saved.Diamond = 60;
        // This changes shared game data that other tests also read, so the finally below restores
        // it even if an assertion fails.
        var package = GameDataSet.Instance.GetPackageItemData("Starter");
        package.EnablePeriod = true;
        package.Period = new PackageItemData.ValidityPeriod { StartDate = DateTime.Now.AddDays(-2), EndDate = DateTime.Now.AddDays(-1) };
        try
        {
            Send(() => server.BuyShopItem("Shop_Starter"));
            Assert.Equal(InventoryResult.AlreadyBought, result);
            Assert.Equal(60, Saved.Diamond);
        }
        finally
        {
            package.EnablePeriod = false;
            package.Period = null;
        }
    }

    [Fact]
    public void Purchase_PaidAdFreePackage_GrantedOnce_AndRefusesInterstitials()
    {
        // Maps the Java class name to PaidStore, so the AndroidJavaObject made next is backed by
        // it.
        AndroidJavaObject.Register("test.PaidStore", typeof(PaidStore));
        // Replaces the provider's private Java object, so LaunchGoodsPay reaches PaidStore, which
        // reports a paid result straight away.
        typeof(Gravity.Platform.Android.WBServiceProvider).GetField("javaObject", Any)
            .SetValue(Gravity.Platform.Android.WBServiceProvider.Instance, new AndroidJavaObject("test.PaidStore"));
        InventoryResult? result = null;
        ViewAdResult? ad = null;
        client.ReplyBuyShopItemEvent += (r, id, error) => result = r;
        client.ReplyViewAdEvent += (r, msg) => ad = r;
        Send(() => server.BuyShopItem("Shop_NoAds"));
        Assert.Equal(InventoryResult.Success, result);
        // The test expects 60 diamonds from this package on a save that started with none.
        Assert.Equal(60, player.Diamond);
        Assert.Equal(PackageCategoryFlag.ExemptAD, player.PaymentState.PackageFlag);
        // The ad-free package can be bought only once.
        Send(() => server.BuyShopItem("Shop_NoAds"));
        Assert.Equal(InventoryResult.AlreadyBought, result);
        // With the ExemptAD flag set, this ad request fails even though ads are ready.
        Send(() => server.ViewAd(AdCategory.LevelSuccess));
        Assert.Equal(ViewAdResult.Failed, ad);
        // A different package still sells: 60 + 60 = 120 diamonds.
        Send(() => server.BuyShopItem("Shop_Diamond60"));
        Assert.Equal(120, player.Diamond);
    }

    [Fact]
    public void BuyItem_WithDiamonds_RefusedWhenTheAdFailsOrTheCollectionIsIncomplete()
    {
        InventoryResult? result = null;
        client.ReplyBuyItemEvent += (r, type, id) => result = r;
        // A new save cannot afford Trail_2.
        Send(() => server.BuyItem(ItemType.Trail, "Trail_2", false));
        Assert.Equal(InventoryResult.NotEnoughRuble, result);
        Saved.Diamond = 50;
        // Buying with 50 diamonds leaves 0, so Trail_2 costs 50.
        Send(() => server.BuyItem(ItemType.Trail, "Trail_2", false));
        Assert.Equal(InventoryResult.Success, result);
        Assert.Equal(0, player.Diamond);
        Assert.True(inventory.TailItems.ContainsKey("Trail_2"));
        Send(() => server.BuyItem(ItemType.Trail, "Trail_2", false));
        Assert.Equal(InventoryResult.AlreadyBought, result);
        // Trail_9 is not a known trail.
        Send(() => server.BuyItem(ItemType.Trail, "Trail_9", false));
        Assert.Equal(InventoryResult.InvalidItemID, result);

        // The true argument pays with an ad; with no ad ready the purchase fails.
        AdvertisementManager.Instance.AdReady = false;
        Send(() => server.BuyItem(ItemType.Character, "Avatar_2", true));
        Assert.Equal(InventoryResult.PurchaseFailed, result);

        // Avatar_3 waits on a mission not done on a new save; the missions test below buys it once
        // that mission is completed.
        Send(() => server.BuyItem(ItemType.Character, "Avatar_3", false));
        Assert.Equal(InventoryResult.InvalidMissionState, result);
    }

    [Fact]
    public void SelectCharacter_OnlyAnOwnedOtherItem()
    {
        SelectionResult? result = null;
        client.ReplySelectCharacterEvent += (r, type, id) => result = r;
        // Trail_1 is already the selected trail on a new save, so selecting it again is refused.
        Send(() => server.SelectCharacter(ItemType.Trail, "Trail_1"));
        Assert.Equal(SelectionResult.InvalidInstanceID, result);
        // Avatar_2 is not owned yet.
        Send(() => server.SelectCharacter(ItemType.Character, "Avatar_2"));
        Assert.Equal(SelectionResult.InvalidInstanceID, result);
        Saved.Diamond = 100;
        Send(() => server.BuyItem(ItemType.Character, "Avatar_2", false));
        // A newly bought item carries the new flag until it is selected.
        Assert.True(inventory.CharacterItems["Avatar_2"].IsNewFlag);
        Send(() => server.SelectCharacter(ItemType.Character, "Avatar_2"));
        Assert.Equal(SelectionResult.Success, result);
        Assert.Equal("Avatar_2", player.SelectedCharacter);
        Assert.False(inventory.CharacterItems["Avatar_2"].IsNewFlag);
    }

    [Fact]
    public void StoryLevel_LockedUnknownThenPlayed_RewardsAndUnlocksTheNext()
    {
        LevelResult? start = null, end = null;
        client.ReplyStartStoryLevelEvent += r => start = r;
        client.ReplyEndStoryLevelEvent += r => end = r;
        // Level 2 is locked on a new save.
        Send(() => server.StartStoryLevel(2));
        Assert.Equal(LevelResult.LockedLevel, start);
        // There is no level 99.
        Send(() => server.StartStoryLevel(99));
        Assert.Equal(LevelResult.InvalidLevelID, start);
        Send(() => server.StartStoryLevel(1));
        Assert.Equal(LevelResult.Success, start);
        var msg = new LevelEndMessage { starNumber = LevelStarNumber.Three, gachaboxGrade = GachaboxType.Normal };
        msg.valueDictionary[KPIType.Score] = 500;
        Send(() => server.EndStoryLevel(msg));
        Assert.Equal(LevelResult.Success, end);
        // Finishing level 1 marks it Finish and unlocks level 2, so chapter 1 counts one finished
        // and two unlocked levels.
        Assert.Equal(LevelUnlockState.Finish, state.LevelStates[1].UnlockState);
        Assert.Equal(LevelUnlockState.Unlock, state.LevelStates[2].UnlockState);
        Assert.Equal((1, 2), (state.LevelChapterStates[1].FinishLevelAmount, state.LevelChapterStates[1].UnlockLevelAmount));
        // The finish gives 10 diamonds, 500 becomes the best score and the sent box grade becomes
        // the treasure grade.
        Assert.Equal((10L, 500, GachaboxType.Normal), (player.Diamond, player.BestScore, player.TreasureGrade));
    }

    [Fact]
    public void EndlessLevel_AddsLadderScore_TheLevelRewardRefusedBeforeItsMissionAndOnceClaimed()
    {
        LevelResult? start = null, end = null;
        MissionResult? claim = null;
        client.ReplyStartEndlessLevelEvent += r => start = r;
        client.ReplyEndEndlessLevelEvent += r => end = r;
        client.ReplyClaimPlayerLevelRewardEvent += (level, r) => claim = r;
        Send(() => server.StartEndlessLevel("endless"));
        Assert.Equal(LevelResult.Success, start);
        var msg = new LevelEndMessage();
        msg.valueDictionary[KPIType.Score] = 150;
        msg.valueDictionary[KPIType.CollectDiamond] = 7;
        Send(() => server.EndEndlessLevel(msg));
        Assert.Equal(LevelResult.Success, end);
        // The score becomes the ladder score and the collected diamonds are added, 0 + 7; the
        // player level stays 0.
        Assert.Equal((150L, 7L, 0), (player.LadderScore, player.Diamond, player.PlayerLevel));
        // Level 1's reward is refused while its mission is unfinished.
        Send(() => server.ClaimPlayerLevelReward(1));
        Assert.Equal(MissionResult.InvalidMissionID, claim);

        // Level 1 also needs its mission (finish one level).
        Send(() => server.StartStoryLevel(1));
        Send(() => server.EndStoryLevel(new LevelEndMessage { starNumber = LevelStarNumber.One }));
        // Finishing story level 1 raises the player to level 1, sets the claim flag and takes the
        // ladder score from 150 back to 0.
        Assert.Equal((1, true, 0L), (player.PlayerLevel, player.ClaimPlayerLevelFlag, player.LadderScore));
        Send(() => server.ClaimPlayerLevelReward(1));
        // The first claim takes the reward; this second one is refused, and that is what the
        // assertion checks.
        Send(() => server.ClaimPlayerLevelReward(1));
        Assert.Equal(MissionResult.InvalidMissionID, claim);
    }

    [Fact]
    public void Revive_FreeOnceADay_ThenDiamondsOrAnAd()
    {
        ReviveResult? result = null;
        client.ReplyReviveCharacterEvent += r => result = r;
        // The first revive of the day is free and clears the free flag.
        Send(() => server.ReviveCharacter(false));
        Assert.Equal(ReviveResult.Success, result);
        Assert.False(player.FreeReviveFlag);
        // The free revive is used and there are no diamonds, so this revive is refused.
        Send(() => server.ReviveCharacter(false));
        Assert.Equal(ReviveResult.NotEnoughRuble, result);
        // 10 diamonds pays for one revive and leaves 0.
        Saved.Diamond = 10;
        Send(() => server.ReviveCharacter(false));
        Assert.Equal(ReviveResult.Success, result);
        Assert.Equal(0, player.Diamond);
        // The ad revive succeeds while an ad is ready and fails once none is.
        Send(() => server.ReviveCharacter(true));
        Assert.Equal(ReviveResult.Success, result);
        AdvertisementManager.Instance.AdReady = false;
        Send(() => server.ReviveCharacter(true));
        Assert.Equal(ReviveResult.Fail, result);
    }

    [Fact]
    public void ViewAd_RefusedDuringItsCountdown_PastTheDailyCap_AndWhenNotReady()
    {
        (ViewAdResult r, ViewAdReplyMessage msg)? ad = null;
        bool countdown = false;
        client.ReplyViewAdEvent += (r, msg) => ad = (r, msg);
        client.ReplyGetViewAdCountDownEvent += () => countdown = true;
        Send(() => server.ViewAd(AdCategory.FreeDiamond));
        // The same ad asked for again straight away falls in its countdown and fails.
        Send(() => server.ViewAd(AdCategory.FreeDiamond));
        Assert.Equal(ViewAdResult.Failed, ad.Value.r);

        // Edited in the saved state, not in the pushed message, so the server sees the change.
        var saved = DatabaseService.Instance.FindState().AdItemStates["Ad_FreeDiamond"];
        // Started 6 minutes ago, the countdown reads as complete.
        saved.StartTime = DateTime.Now.AddMinutes(-6);
        Send(() => server.GetViewAdCountDown());
        Assert.True(countdown);
        Assert.Equal(AdsItemSate.CountDownComplete, state.AdItemStates["Ad_FreeDiamond"].ItemState);
        // A count of 5 views is past the daily cap, so the ad fails even with its countdown done.
        saved.ViewCount = 5;
        Send(() => server.ViewAd(AdCategory.FreeDiamond));
        Assert.Equal(ViewAdResult.Failed, ad.Value.r);

        // An ad that is not ready gets NotReady, a separate answer from Failed.
        AdvertisementManager.Instance.AdReady = false;
        Send(() => server.ViewAd(AdCategory.GetClue));
        Assert.Equal(ViewAdResult.NotReady, ad.Value.r);
    }

    [Fact]
    public void ViewAd_FinishedForTheDay_ShownAgainTheNextDay()
    {
        ViewAdResult? ad = null;
        client.ReplyViewAdEvent += (r, msg) => ad = r;
        // From 4 views, one more view finishes this ad for the day.
        DatabaseService.Instance.FindState().AdItemStates["Ad_FreeDiamond"].ViewCount = 4;
        Send(() => server.ViewAd(AdCategory.FreeDiamond));
        Assert.Equal(AdsItemSate.Finish, state.AdItemStates["Ad_FreeDiamond"].ItemState);
        // The next day's start.
        Saved.LastLogin = DateTime.Now.AddDays(-1);
        // BeginGame with LastLogin moved back a day gives the next day's start, after which the
        // same ad is answered Finished.
        LocalServerService.Instance.BeginGame();
        Send(() => server.ViewAd(AdCategory.FreeDiamond));
        Assert.Equal(ViewAdResult.Finished, ad);
    }

    [Fact]
    public void Gachabox_RefusedWhenTheAdFails_AndItsFreeCountdown()
    {
        (GachaboxResult r, GachaboxReplyMessage msg)? box = null, free = null;
        client.ReplyOpenGachaboxEvent += (r, msg) => box = (r, msg);
        // The countdown reply carries its type in FreeType; it is copied into a
        // GachaboxReplyMessage so both captures share one tuple shape.
        client.ReplyGetFreeGachaboxCountdownEvent += (r, msg) => free = (r, new GachaboxReplyMessage { Type = msg.FreeType });
        // Gives the saved player a Normal box grade before the open request.
        Saved.TreasureGrade = GachaboxType.Normal;
        AdvertisementManager.Instance.AdReady = false;
        Send(() => server.OpenGachabox(GachaboxType.Normal));
        // With no ad ready, opening is refused as AdsFailed and no message comes with it.
        Assert.Equal((GachaboxResult.AdsFailed, null), box);
        Send(() => server.GetFreeGachaboxCountdown(GachaboxType.Normal));
        Assert.Equal((GachaboxResult.Success, GachaboxType.Normal), (free.Value.r, free.Value.msg.Type));
    }

    [Fact]
    public void AdsGachabox_TwoFreeDrawsAClaimEach_ThenCostsDiamonds()
    {
        (GachaboxResult r, int index, GachaboxReplyMessage msg)? open = null;
        GachaboxResult? claim = null;
        client.ReplyOpenAdsGachaboxEvent += (r, index, msg) => open = (r, index, msg);
        client.ReplyClaimAdsGachaboxRewardEvent += (r, msg) => claim = r;
        // With no rewarded video to show, the draw comes from the entries that need none.
        AdvertisementManager.Instance.AdReady = false;
        Send(() => server.OpenAdsGachabox());
        // The first draw lands on index 0, worth 5 diamonds, and the draw count becomes 1.
        Assert.Equal((GachaboxResult.Success, 0, 5), (open.Value.r, open.Value.index, open.Value.msg.Amount));
        Assert.Equal(1, player.AdsGachaboxCount);
        Send(() => server.ClaimAdsGachaboxReward());
        Assert.Equal(GachaboxResult.Success, claim);
        // The claim adds those 5 to a save that had 0.
        Assert.Equal(5, player.Diamond);

        AdvertisementManager.Instance.AdReady = true;
        Send(() => server.OpenAdsGachabox());
        // The draw is random: an entry that needs an ad is claimed after it.
        bool needsAd = GameDataSet.Instance.adsGacahbox.EntryList[open.Value.index].IsNeedShowAd;
        Assert.Equal(needsAd ? GachaboxResult.NeedViewAdClaim : GachaboxResult.Success, open.Value.r);
        // Cleared so the assertion below reads this claim's answer, not the earlier one.
        claim = null;
        Send(() => server.ClaimAdsGachaboxReward());
        Assert.Equal(GachaboxResult.Success, claim);
        // After the second draw's claim the count reads 0 again.
        Assert.Equal(0, player.AdsGachaboxCount);
        // 14 diamonds is too few for a paid draw, so the next draw is refused.
        Saved.Diamond = 14;
        Send(() => server.OpenAdsGachabox());
        Assert.Equal(GachaboxResult.NotEnoughRuble, open.Value.r);
    }

    [Fact]
    public void Tutorial_StateClampedAndFlagKept()
    {
        int? stateSet = null, stateGot = null;
        uint? flagSet = null, flagGot = null;
        client.ReplySetTutorialStateEvent += (r, n) => stateSet = n;
        client.ReplyGetTutorialStateEvent += n => stateGot = n;
        client.ReplySetTutorialFlagEvent += (r, f) => flagSet = f;
        client.ReplyGetTutorialFlagEvent += f => flagGot = f;
        // All four requests run in one frame in the order given, so each Get reads what the Set
        // before it stored.
        Send(() => { server.SetTutorialState(5); server.GetTutorialState(); server.SetTutorialFlag(6); server.GetTutorialFlag(); });
        // The state 5 is clamped to 3 while the flag 6 is kept as sent.
        Assert.Equal((3, 3, 6u, 6u), (stateSet, stateGot, flagSet, flagGot));
    }

    [Fact]
    public void Tutorial_TheCurrentStageWithNoSteps_IsRefreshedAndItsReplyGoesOn()
    {
        TutorialGuideManager tutorial = null;
        // A TutorialGuideManager with only a Basic stage and empty other configs is added to the
        // scene.
        EngineLoop.BuildScene(() =>
        {
            tutorial = new GameObject("TutorialGuideManager").AddComponent<TutorialGuideManager>();
            tutorial.mask = new GameObject("Mask").AddComponent<UnityEngine.UI.Image>();
            tutorial.tutorialConfigData = new() { new TutorialGuideManager.TutorialStageState(GuideStageType.Basic) };
            (tutorial.conditionTutorialConfig, tutorial.unlockSystemData, tutorial.overriderConfig) = (new(), new(), new());
        });
        int? stateGot = null;
        client.ReplyGetTutorialStateEvent += n => stateGot = n; // heard after the tutorial's own refresh
        // The saved tutorial state is set to Basic before Init reads it.
        Send(() => server.SetTutorialState((int)GuideStageType.Basic));
        Send(() => tutorial.Init());
        // Init's refresh of the stage with no steps still lets the server's reply through, reading
        // Basic.
        Assert.Equal((int)GuideStageType.Basic, stateGot);
    }

    [Fact]
    public void DailyReward_ANewRoundAfterTheSeventhDay()
    {
        (DailyRewardResult r, RewardReplyMessage msg)? day = null;
        client.ReplyClaimDailyRewardEvent += (r, msg) => day = (r, msg);
        // Day 7 was claimed yesterday: the next day's start begins a new round.
        (Saved.SignDays, Saved.LastSignTime, Saved.LastLogin) = (7, DateTime.Now.AddDays(-1), DateTime.Now.AddDays(-1));
        // Starting again applies the day change, so the claim below starts a new round.
        LocalServerService.Instance.BeginGame();
        Send(() => server.ClaimDailyReward());
        Assert.Equal(DailyRewardResult.Success, day.Value.r);
        // SignDays goes from 7 to 1, not 8.
        Assert.Equal(1, player.SignDays);
    }

    [Fact]
    public void DailyMission_RefusedUncompletedUnknownOrClaimed()
    {
        MissionResult? claim = null;
        client.ReplyClaimDailyMissionEvent += r => claim = r;
        // Mission 3 exists but is not completed on a new save.
        Send(() => server.ClaimDailyMission(3));
        Assert.Equal(MissionResult.UncompletedMission, claim);
        Send(() => server.ClaimDailyMission(99));
        Assert.Equal(MissionResult.InvalidMissionID, claim);
        // Marked Claimed in the saved state so the server refuses the next claim.
        DatabaseService.Instance.FindState().DailyMissions[3].State = MissionState.Claimed;
        Send(() => server.ClaimDailyMission(3));
        Assert.Equal(MissionResult.AlreadyClaimed, claim);
    }

    [Fact]
    public void AvatarAndAchievementMissions_CompletedByLevelKpis_UnlockTheCollectionAvatar()
    {
        InventoryResult? result = null;
        client.ReplyBuyItemEvent += (r, type, id) => result = r;
        var msg = new LevelEndMessage { starNumber = LevelStarNumber.Two };
        // This KPI with the level finish completes the first avatar and achievement missions; the
        // achievement's value then reads 5.
        msg.valueDictionary[KPIType.FinishLevelAmount] = 4;
        Send(() => server.StartStoryLevel(1));
        Send(() => server.EndStoryLevel(msg));
        Assert.Equal(MissionState.Completed, state.AvatarMissions[1].State);
        Assert.Equal((MissionState.Completed, 5), (state.AchievementMissions[1].State, state.AchievementMissions[1].CurrentValue));
        // The avatar refused on a new save can now be bought, and its mission becomes Claimed.
        Send(() => server.BuyItem(ItemType.Character, "Avatar_3", false));
        Assert.Equal(InventoryResult.Success, result);
        Assert.Equal(MissionState.Claimed, state.AvatarMissions[1].State);
        Assert.True(inventory.CharacterItems.ContainsKey("Avatar_3"));
    }

    [Fact]
    public void ClueLevels_RaisePlayerLevel_AndUnlockPopOnce()
    {
        LevelResult? start = null, end = null;
        (InventoryResult, int)? pop = null;
        client.ReplyStartLevelEvent += r => start = r;
        client.ReplyEndLevelEvent += r => end = r;
        client.ReplyUnlockPopEvent += (r, id) => pop = (r, id);
        Send(() => { server.StartLevel(1); server.EndLevel(2); });
        // EndLevel(2) sets the player level to 2.
        Assert.Equal((LevelResult.Success, LevelResult.Success, 2), (start, end, player.PlayerLevel));
        // Level 999 is unknown to both StartLevel and EndLevel.
        Send(() => { server.StartLevel(999); server.EndLevel(999); });
        Assert.Equal((LevelResult.InvalidLevelID, LevelResult.InvalidLevelID), (start, end));
        // Unlocking pop 1 adds collect item "1" to the inventory.
        Send(() => server.UnlockPop(1));
        Assert.Equal((InventoryResult.Success, 1), pop);
        Assert.True(inventory.CollectItems.ContainsKey("1"));
        pop = null;
        // A repeat unlock gets no reply at all, so pop stays null.
        Send(() => server.UnlockPop(1));
        Assert.Null(pop);
        // An unknown pop ID is refused, and the ID comes back with the answer.
        Send(() => server.UnlockPop(9999));
        Assert.Equal((InventoryResult.InvalidItemID, 9999), pop);
    }
}
