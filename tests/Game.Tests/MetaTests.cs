/*
 * Each theory case names one static job below; Job hands that name to the shared runner along with
 * a new temporary save folder, so no job sees another's saves or statics. Every job first reaches
 * the main menu through ScreenTests.StartToMainMenu, then works through the helpers imported from
 * ScreenTests: Tap runs a command found by its binding path, Show reads a bound value, and Active
 * checks a panel. Server requests are answered through ClientService events, and those only arrive
 * once EngineLoop steps, which is why almost every action is followed by a Step or Run before it
 * is checked. PlayLevels and StoryLevel stand in for playing a level by sending the server the
 * requests a level scene would send.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Gravity.DataBinding;
using Gravity.DontDance;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static ScreenTests;

/// <summary>The runner menus of the main menu scene (shop, avatars, treasure, daily reward and missions, ladder, ads,
/// story levels), reached through the start as the host reaches them and driven by their view models' commands.
/// Each job runs on fresh copies of the assemblies, as the screen tests do.</summary>
public class MetaTests
{
    /// <summary>
    /// xUnit runs Job once per InlineData entry; nameof keeps each entry in step with its method if
    /// a method is renamed.
    /// </summary>
    [Theory]
    [InlineData(nameof(Shop_BuysAPackageWithDiamonds_AndACnyItemIsAnsweredUnpaid))]
    [InlineData(nameof(Avatar_ACnyAvatarStaysUnpaid_OneGotByAdIsSelected_ThenAnOwnedOneIsSelectedAgain))]
    [InlineData(nameof(Avatar_TheScreenShowsTheModels_ThePreviewBoxTheChosenAvatars))]
    [InlineData(nameof(Avatar_EveryCompletedCollectionIsClaimedWhenTheMenuLoads))]
    [InlineData(nameof(Treasure_OpensAfterAStoryLevelGaveItsGrade))]
    [InlineData(nameof(DailyReward_TodaysRewardOnce_ThenTheAlreadyClaimedToast))]
    [InlineData(nameof(DailyReward_TheBoxClosesAfterTheClaimsFly))]
    [InlineData(nameof(DailyReward_AfterSixDaysTheSeventhIsToSign))]
    [InlineData(nameof(DailyMission_ACompletedMissionIsClaimed))]
    [InlineData(nameof(Ladder_TheNewPlayerLevelsRewardPopsAndIsClaimed))]
    [InlineData(nameof(Ad_FreeDiamondsThenACountdown))]
    [InlineData(nameof(StoryLevel_ALockedLevelIsIgnored_TheFirstStartsFromItsBeginBox))]
    [InlineData(nameof(MainMenu_PromotedAppsAreListedWithTheirIconsCached_EndlessModeLoadsTheEndlessLevel))]
    [InlineData(nameof(MainMenu_AnAppWithNoIconIsPassedOver_AMissingIconShowsThePlaceholderAndIsNotCached))]
    public void Job(string job)
    {
        // Passing nameof(MetaTests) matters because InFreshAssemblies otherwise looks the job up
        // in ScreenTests; the Guid gives each run a save folder of its own.
        InFreshAssemblies(job, Path.Combine(Path.GetTempPath(), "MetaTests-" + Guid.NewGuid()), nameof(MetaTests));
    }

    /// <summary>
    /// This is read again on every access rather than stored, so each call goes to whatever
    /// ServerService the client holds at that moment.
    /// </summary>
    static IServerService Server => ClientService.Instance.ServerService;
    /// <summary>
    /// The cast is an unbox, so the bound value must be a boxed long; comparisons such as
    /// Assert.Equal(110, Diamond) then widen the int literal to long.
    /// </summary>
    static long Diamond => (long)Show("PlayerInfo.Diamond");

    /// <summary>
    /// The indexer is used directly, so it throws if the name is not a key of AvaterItemDic.
    /// </summary>
    static bool Owns(string avatar) => BagManager.Instance.AvaterItemDic[avatar].IsOwn;

    // Levels played in their own scene: the server hears of each request there, then the menu scene comes back.
    static void PlayLevels(params Action<IServerService>[] requests)
    {
        // The requests are sent while the level scene is active, as a real level would send them.
        SceneManager.LoadScene("StoryLevel");
        foreach (var request in requests)
        {
            request(Server);
            // One frame after each request lets its reply event fire before the next request goes
            // out.
            EngineLoop.Step();
        }
        SceneManager.LoadScene("MainMenu");
        // Half a second in the reloaded menu gives it time to rebind to the updated player data
        // before the caller asserts.
        EngineLoop.Run(0.5f);
    }

    /// <summary>
    /// The returned action sends the start, steps one frame, then reports a one-star end carrying
    /// the given chest grade (None by default).
    /// </summary>
    static Action<IServerService> StoryLevel(int id, GachaboxType grade = GachaboxType.None) => server =>
    {
        server.StartStoryLevel(id);
        EngineLoop.Step();
        server.EndStoryLevel(new LevelEndMessage { starNumber = LevelStarNumber.One, gachaboxGrade = grade });
    };

    static void Shop_BuysAPackageWithDiamonds_AndACnyItemIsAnsweredUnpaid(string dir)
    {
        StartToMainMenu(dir);
        InventoryResult? result = null;
        // The handler overwrites result on every reply, so each assertion below sees the reply to
        // the purchase just made.
        ClientService.Instance.ReplyBuyShopItemEvent += (r, id, error) => result = r;
        // The database player is edited before the shop opens. With the starter package this gives
        // 60 - 50 + 100 = 110 diamonds, which is what the assertion expects.
        DatabaseService.Instance.FindPlayer().Diamond = 60;
        Tap("PlayerViewModel.OpenShopCommand");
        Assert.True(Active("ShopMessagebox"));

        Tap("ShopViewModel.ShopItemList.0.BuyCommand"); // the starter package: 50 diamonds for 100 and an avatar
        EngineLoop.Step();
        Assert.Equal(InventoryResult.Success, result);
        Assert.Equal(110, Diamond);
        Assert.True(Owns("Avatar_2"));
        // A successful diamond purchase must leave no MaskMessagebox open.
        Assert.NotEqual("MaskMessagebox", MessageBoxManager.Instance.CurrentOpenMSG);

        Tap("ShopViewModel.ShopItemList.1.BuyCommand"); // 60 diamonds for CNY
        EngineLoop.Step();
        // Buying the CNY item is answered PurchaseFailed, and the balance stays at 110 because
        // nothing was charged.
        Assert.Equal(InventoryResult.PurchaseFailed, result);
        Assert.Equal(110, Diamond);
    }

    static void Avatar_ACnyAvatarStaysUnpaid_OneGotByAdIsSelected_ThenAnOwnedOneIsSelectedAgain(string dir)
    {
        StartToMainMenu(dir);
        const string avatars = "AvatarViewModel.AvatarGradeItemList.0.AvatarItemList.";
        Tap("MainMenuViewModel.AvaterCommand");
        Assert.True(Active("AvatarPanel"));

        Tap(avatars + "3.SelectedCommand"); // Avatar_4, paid in CNY
        Assert.True(Active("PreviewMessagebox"));
        // EnablePaymentState must be true for an unowned paid avatar, so the Buy button is
        // offered.
        Assert.True((bool)Show("PreviewViewModel.EnablePaymentState"));
        Tap("PreviewViewModel.BuyCommand");
        EngineLoop.Step();
        // The CNY buy neither grants Avatar_4 nor keeps the preview open.
        Assert.False(Owns("Avatar_4"));
        Assert.False(Active("PreviewMessagebox"));

        // The preview is opened again because the failed buy closed it.
        Tap(avatars + "3.SelectedCommand");
        Tap("PreviewViewModel.ViewAdsCommand");
        EngineLoop.Step();
        // Watching the ad grants Avatar_4, equips it, and sets its cell's IsEquiped.
        Assert.True(Owns("Avatar_4"));
        Assert.Equal("Avatar_4", PlayerCharacter.Instance.PlayerMsg.SelectedCharacter);
        Assert.True((bool)Show(avatars + "3.IsEquiped"));

        // Tapping the owned Avatar_1 equips it straight away with no preview box, and the equipped
        // flag moves off Avatar_4.
        Tap(avatars + "0.SelectedCommand");
        EngineLoop.Step();
        Assert.Equal("Avatar_1", PlayerCharacter.Instance.PlayerMsg.SelectedCharacter);
        Assert.True((bool)Show(avatars + "0.IsEquiped"));
        Assert.False((bool)Show(avatars + "3.IsEquiped"));
    }

    static void Avatar_TheScreenShowsTheModels_ThePreviewBoxTheChosenAvatars(string dir)
    {
        StartToMainMenu(dir);
        var models = UI3DController.Instance;
        Tap("MainMenuViewModel.AvaterCommand");
        EngineLoop.Run(0.5f);
        // The expected order is the order of the children under itemParent; "(Clone)" is removed
        // because instantiated models carry that suffix in their names.
        Assert.Equal(new[] { "Avatar_1", "Avatar_2", "Avatar_3", "Avatar_4", "Trail_1", "Trail_2", "Road_1", "Road_2", "Road_3" },
            models.itemParent.Cast<Transform>().Select(model => model.name.Replace("(Clone)", "")));

        Tap("AvatarViewModel.AvatarGradeItemList.0.AvatarItemList.3.SelectedCommand"); // Avatar_4, not owned
        EngineLoop.Run(0.5f);
        var preview = ScreenManagerEx.Instance.GetPanel("PreviewMessagebox").GetComponentInChildren<UI3DModelItem>();
        // The preview box draws the texture that the 3D model camera renders into.
        Assert.Same(preview.target.texture, models.targetCamera.targetTexture);
        // Single throws unless exactly one model is active, so only the chosen avatar is shown.
        Assert.Equal("Avatar_4(Clone)", models.itemParent.Cast<Transform>().Single(model => model.gameObject.activeSelf).name);
        Assert.False(preview.IsDirty); // its bindings mark it dirty again after its first render, while the cells wait clean

        // A single frame must move itemParent along x.
        float x = models.itemParent.localPosition.x;
        EngineLoop.Step();
        Assert.NotEqual(x, models.itemParent.localPosition.x); // the models float
    }

    static void Avatar_EveryCompletedCollectionIsClaimedWhenTheMenuLoads(string dir)
    {
        StartToMainMenu(dir);
        var end = new LevelEndMessage { starNumber = LevelStarNumber.One };
        end.valueDictionary[KPIType.FinishLevelAmount] = 4; // the fifth finished level completes both missions
        // The same end message is sent for one story level, and its FinishLevelAmount of 4 is the
        // count before this finish.
        PlayLevels(server => server.StartStoryLevel(1), server => server.EndStoryLevel(end));
        // The extra half second lets the menu claim the completed collections after it loads.
        EngineLoop.Run(0.5f);
        Assert.True(Owns("Avatar_3"));
        // Road_3 is checked too, so both missions' rewards are granted and not only the avatar
        // one.
        Assert.True(BagManager.Instance.RoadItemDic["Road_3"].IsOwn);
    }

    static void Treasure_OpensAfterAStoryLevelGaveItsGrade(string dir)
    {
        StartToMainMenu(dir);
        PlayLevels(StoryLevel(1, GachaboxType.Normal));
        // A Normal grade from the level sets StarIndex to 1 and enables the chest.
        Assert.Equal(1, Show("TreasureViewModel.StarIndex"));
        Assert.True((bool)Show("TreasureViewModel.EnableTreasure"));
        long diamond = Diamond;
        GachaboxReplyMessage drawn = null;
        // The reply handler is added only after the level, so drawn holds the chest draw and
        // nothing earlier.
        ClientService.Instance.ReplyOpenGachaboxEvent += (r, msg) => drawn = msg;

        Tap("TreasureViewModel.OpenTreasureCommand");
        EngineLoop.Step();
        Assert.Equal(0, Show("TreasureViewModel.StarIndex"));
        Assert.False((bool)Show("TreasureViewModel.EnableTreasure"));
        // The draw is random: the drawn reward is the one granted.
        bool currency = drawn.ItemType == ItemType.Currency;
        // Diamonds rise by the drawn amount only for a currency draw; for any other draw the
        // balance must not change.
        Assert.Equal(diamond + (currency ? drawn.Amount : 0), Diamond);
        // A non-currency draw must be owned in the bag: in the avatar dictionary when its type is
        // Character, otherwise in the trail dictionary.
        Assert.True(currency || (drawn.ItemType == ItemType.Character ? BagManager.Instance.AvaterItemDic : BagManager.Instance.TailItemDic)[drawn.ItemID].IsOwn);
    }

    static void DailyReward_TodaysRewardOnce_ThenTheAlreadyClaimedToast(string dir)
    {
        StartToMainMenu(dir);
        Assert.True((bool)Show("DailyRewardViewModel.CanGetAward"));
        Assert.True((bool)Show("DailyRewardViewModel.SignInItemList.0.IsCurrentSign"));
        // flown stays null until the trigger fires, so Assert.True(flown) fails both when the
        // trigger never fires and when it fires with false.
        bool? flown = null;
        ((BooleanEvent)Show("DailyRewardViewModel.SignInItemList.0.GoldFlyTrigger")).AddListener(b => flown = b);

        Tap("DailyRewardViewModel.SignCommand");
        EngineLoop.Step();
        // On this fresh save, the first claim leaves the balance at 10 diamonds.
        Assert.Equal(10, Diamond);
        Assert.Equal(1, Show("DailyRewardViewModel.SignDoneCount"));
        Assert.True((bool)Show("DailyRewardViewModel.SignInComplete"));
        Assert.False((bool)Show("DailyRewardViewModel.CanGetAward"));
        Assert.True(flown);

        // A second claim on the same day adds nothing and puts its message in the first toast item
        // instead.
        Tap("DailyRewardViewModel.SignCommand");
        EngineLoop.Step();
        Assert.Equal(10, Diamond);
        Assert.Equal("今天已经领取过了", Show("ToastController.ItemList.0.ItemText"));
    }

    static void DailyReward_TheBoxClosesAfterTheClaimsFly(string dir)
    {
        StartToMainMenu(dir);
        // The box is opened through its command, so it is the main menu's box whose closing is
        // checked.
        Tap("MainMenuViewModel.DailyRewardCommand");
        Tap("DailyRewardViewModel.SignCommand");
        EngineLoop.Step();
        Assert.True(Active("DailyRewardMessagebox"));
        // Straight after the claim the box is still open and at least one flying reward item
        // exists.
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<UIFlyItem>());

        // After half a second every fly item is gone, the cell reports FlyDone, and only then is
        // the box closed.
        EngineLoop.Run(0.5f);
        Assert.Null(UnityEngine.Object.FindObjectOfType<UIFlyItem>());
        Assert.True((bool)Show("DailyRewardViewModel.SignInItemList.0.FlyDone"));
        Assert.False(Active("DailyRewardMessagebox"));
    }

    static void DailyReward_AfterSixDaysTheSeventhIsToSign(string dir)
    {
        StartToMainMenu(dir);
        // Six signed days are written into the database, and GetPlayerData pushes them to the
        // client so the view model recomputes.
        DatabaseService.Instance.FindPlayer().SignDays = 6;
        Server.GetPlayerData();
        EngineLoop.Step();
        Assert.True((bool)Show("DailyRewardViewModel.IsSeventhSign"));
    }

    static void DailyMission_ACompletedMissionIsClaimed(string dir)
    {
        StartToMainMenu(dir);
        // Each start is paired with an empty end message, so these games add plays but no score.
        Action<IServerService> start = server => server.StartEndlessLevel("1"), end = server => server.EndEndlessLevel(new LevelEndMessage());
        PlayLevels(start, end, start, end, start, end); // the mission "start 3 games"
        var missions = (ObservableList<DailyMissionsItemModel>)Show("DailyMissionViewModel.DailyMissionsItemList");
        // The mission is found by its MissionID instead of a fixed index, so the test does not
        // depend on the list's order.
        int index = missions.IndexOf(System.Linq.Enumerable.First(missions, m => m.NestMissionMsg.MissionID == 3));
        string mission = "DailyMissionViewModel.DailyMissionsItemList." + index;
        Assert.True((bool)Show(mission + ".IsDone"));
        Assert.False((bool)Show(mission + ".IsGetAward"));
        bool? flown = null;
        ((RewardItemModel)Show(mission + ".AwardList.0")).FlyEvent.AddListener(b => flown = b);

        Tap(mission + ".GetAwardCommand");
        EngineLoop.Step();
        Assert.True((bool)Show(mission + ".IsGetAward"));
        // Claiming the mission on this fresh save leaves the balance at 10 diamonds.
        Assert.Equal(10, Diamond);
        Assert.True(flown);

        // The collection is reset and the same missions pushed again: one model each.
        var pushed = GameStateManager.Instance.StateMsg.DailyMissions;
        var again = pushed.ToList();
        pushed.Clear();
        // Re-adding the same missions after the Clear must rebuild the model list with one model
        // per mission, not append to the old models.
        again.ForEach(pushed.Add);
        Assert.Equal(again.Count, GameStateManager.Instance.DailyMissionsItemModelList.Count);
    }

    static void Ladder_TheNewPlayerLevelsRewardPopsAndIsClaimed(string dir)
    {
        StartToMainMenu(dir);
        var score = new LevelEndMessage();
        score.valueDictionary[KPIType.Score] = 150;
        var progress = new List<string>();
        // Every change of the progress text is recorded, so the value reached before the level-up
        // can be checked after the fact.
        PlayerCharacter.Instance.PropertyChanged += (o, name) => { if (name == "PlayerLevelProgressFormat") progress.Add(PlayerCharacter.Instance.PlayerLevelProgressFormat); };
        // Level 1 of the ladder needs 100 points and one finished level.
        PlayLevels(server => server.StartEndlessLevel("1"), server => server.EndEndlessLevel(score), StoryLevel(1));
        Assert.Equal("150 / 100", progress[0]); // the new score at level 0
        Assert.Equal(1, PlayerCharacter.Instance.CurLevel);
        // The pop flag is kept in player prefs and the ladder reward box is the one currently
        // open.
        Assert.True(GameSettingViewModel.PlayerPrefsGetBool(PlayerViewModel.NeedPopLadderRewardKey));
        Assert.Equal("LadderRewardMessagebox", MessageBoxManager.Instance.CurrentOpenMSG);
        long diamond = Diamond;

        Tap("PlayerViewModel.ClaimCommand");
        // Claiming adds 10 diamonds, clears the pref flag, and closes the box.
        EngineLoop.Run(0.5f);
        Assert.Equal(diamond + 10, Diamond);
        Assert.False(GameSettingViewModel.PlayerPrefsGetBool(PlayerViewModel.NeedPopLadderRewardKey));
        Assert.False(Active("LadderRewardMessagebox"));
    }

    static void Ad_FreeDiamondsThenACountdown(string dir)
    {
        StartToMainMenu(dir);
        // The free-diamond ad's model is taken from GameStateManager and driven directly, not
        // through a screen path.
        var ad = GameStateManager.Instance.AdItemModelDic["Ad_FreeDiamond"];
        Assert.True(ad.ClaimCommand.CanExecute());

        ad.ClaimCommand.Execute();
        // Two frames pass before the reward and the countdown are checked.
        EngineLoop.Step();
        EngineLoop.Step();
        Assert.Equal(10, Diamond);
        Assert.True(ad.IsCountDown);
        Assert.False(ad.ClaimCommand.CanExecute());
        EngineLoop.Run(1.5f);
        // Only the prefix is compared, so any remaining time from 00:04:50 to 00:04:59 passes
        // after the 1.5 seconds run.
        Assert.StartsWith("00:04:5", ad.CountDownFormat);

        AdvertisementViewModel.PlayAd(AdCategory.LevelSuccess); // an interstitial, as after a level: the mask waits for its reply
        // The mask is open right after PlayAd and is gone one frame later, once the reply has
        // come.
        Assert.True(Active("MaskMessagebox"));
        EngineLoop.Step();
        Assert.False(Active("MaskMessagebox"));
    }

    static void StoryLevel_ALockedLevelIsIgnored_TheFirstStartsFromItsBeginBox(string dir)
    {
        StartToMainMenu(dir);
        const string levels = "LevelViewModel.LevelChapterList.0.LevelItemList.";
        Tap("MainMenuViewModel.ChallengeModeCommand");
        Assert.True(Active("LevelPanel"));

        // Item 1 is locked, so tapping it opens no begin box.
        Tap(levels + "1.SelectCommand");
        Assert.False(Active("LevelBeginMessagebox"));
        Tap(levels + "0.SelectCommand");
        Assert.True(Active("LevelBeginMessagebox"));
        // Item 0 of the first chapter is level 1.
        Assert.Equal(1, Show("LevelBeginViewModel.LevelIndex"));

        Tap("LevelBeginViewModel.StartGameCommand");
        EngineLoop.Step();
        Assert.Equal("StoryLevel", SceneManager.GetActiveScene().name);
        // Starting from the begin box records level 1 as the last level and sets isNeedOpen.
        Assert.Equal((1, true), (GlobalManager.Instance.levelData.lastLevelID, GlobalManager.Instance.levelData.isNeedOpen));
        var level = GameDataSet.Instance.GetLevelData(1);
        Assert.Equal(level.LevelTaskDescription, Show("TaskViewModel.LevelTaskDescription"));
        // The task view shows the level's description and, in its first other-task item, the
        // target of the level's first task.
        Assert.Equal(GameDataSet.Instance.GetLevelTaskData(level.LevelTasks[0]).TaskTargetValue, Show("TaskViewModel.OtherTaskItems.0.TargetValue"));

        // What the level reports goes into the statistics of its end.
        var task = TaskViewModel.Instance;
        // The red pickups are counted through AddData, and the score through UpdateDataWithMax.
        task.AddData(2, KPIType.CollectRed);
        task.UpdateDataWithMax(30, KPIType.Score);
        var end = task.UpdateStatisticData().valueDictionary;
        // UpdateStatisticData returns both values in the end message's dictionary.
        Assert.Equal((2, 30), (end[KPIType.CollectRed], end[KPIType.Score]));
    }

    static void MainMenu_PromotedAppsAreListedWithTheirIconsCached_EndlessModeLoadsTheEndlessLevel(string dir)
    {
        StartToMainMenu(dir);
        var apps = (ObservableList<PromoteAppItemModel>)Show("MainMenuViewModel.AppItemList");
        // Two promoted apps come back from the startup request, and their list is enabled.
        Assert.Equal(2, apps.Count);
        Assert.True((bool)Show("MainMenuViewModel.EnableAppItemList"));
        Assert.False(GlobalManager.Instance.loadBannerAd); // the apps show in place of the banner
        string icon = apps[0].UrlString.Substring("file://".Length);
        // The cache file names are not known here, so some file in ImageCache must hold exactly
        // the icon's bytes.
        Assert.Contains(Directory.GetFiles(Path.Combine(dir, "ImageCache")), file => File.ReadAllBytes(file).AsSpan().SequenceEqual(File.ReadAllBytes(icon)));

        Tap("MainMenuViewModel.EndlessModeCommand");
        EngineLoop.Step();
        Assert.Equal("EndlessLevel", SceneManager.GetActiveScene().name);
        // The endless level loads with its task view disabled.
        Assert.Equal(true, Show("TaskViewModel.DisableTaskView"));
    }

    static void MainMenu_AnAppWithNoIconIsPassedOver_AMissingIconShowsThePlaceholderAndIsNotCached(string dir)
    {
        StartToMainMenu(dir);
        // The store answers again: the first app has no icon address, the second's icon file is not there.
        string missing = "file://" + Path.Combine(dir, "NoSuchIcon.png");
        // The first app has an empty icon address and the second points at a file that does not
        // exist.
        var apps = new { appInfoList = new[] { new { id = "NoIcon", icon = "" }, new { id = "MissingIcon", icon = missing } } };
        // The callback payload carries its args as a JSON string inside the outer JSON, so it is
        // serialized twice. RequireReceiver makes Unity report an error if nothing handles
        // NotifyCallback.
        GameObject.Find("WBServiceProvider").SendMessage("NotifyCallback",
            JsonConvert.SerializeObject(new { method = "OnGetPromoteApps", args = JsonConvert.SerializeObject(apps) }), SendMessageOptions.RequireReceiver);
        EngineLoop.Run(0.5f);

        // true includes inactive children, and entry 1 is the one expected to hold the missing
        // icon's address.
        var icon = GameObject.Find("MainMenuPanel").GetComponentsInChildren<LoadImageItem>(true)[1];
        Assert.Equal(missing, icon.ImageUrl);
        Assert.Same(LoadImageManager.Instance.holderSprite, icon.imageIcon.sprite);
        // The cache would name the file by the MD5 of the address, so its absence means nothing
        // was cached for the missing icon.
        Assert.False(File.Exists(Path.Combine(dir, "ImageCache", Gravity.HashUtility.GetMD5Hash(missing))));
    }
}
