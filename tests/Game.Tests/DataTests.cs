using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Gravity.DontDance;
using Newtonsoft.Json.Converters;
using UnityEngine;
using Xunit;

public class DataTests
{
    // A Start scene with its EncryptionService (key material is a setting of the scene) over a fresh save folder.
    static EncryptionService StartScene(out string dir)
    {
        dir = Directory.CreateTempSubdirectory("data-tests").FullName;
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
        EngineLoop.Reset();
        EncryptionService enc = null;
        EngineLoop.BuildScene(() =>
        {
            enc = new GameObject("EncryptionService").AddComponent<EncryptionService>();
            (enc.password, enc.passwordSalt, enc.ivPassword, enc.ivSalt, enc.keySize, enc.ivSize) = ("test-password", "test-salt", "test-iv", "test-iv-salt", 32, 16);
        });
        return enc;
    }

    // One program start's database (the singleton's constructor, run again as a new process would).
    static DatabaseService Start() => (DatabaseService)Activator.CreateInstance(typeof(DatabaseService), true);

    static void Tamper(string path)
    {
        var bytes = File.ReadAllBytes(path);
        bytes[bytes.Length / 2] ^= 0xFF;
        File.WriteAllBytes(path, bytes);
    }

    [Fact]
    public void FirstStart_SavesNewUserData_AndSecondStartReadsBackAChange()
    {
        StartScene(out var dir);
        var db = Start();
        Assert.True(db.Load());
        Assert.Equal("Avatar_1", db.FindPlayer().SelectedCharacter);
        Assert.Equal(LevelUnlockState.Unlock, db.FindState().GetLevelState(1).UnlockState);
        db.FindPlayer().Diamond = 42;
        db.Update(db.FindPlayer());
        db.Shutdown();
        foreach (var doc in new[] { "Player", "Inventory", "State", "Version", "Metadata" })
            Assert.DoesNotContain("Avatar_1", File.ReadAllText($"{dir}/{doc}.json"));

        db = Start();
        Assert.False(db.Load());
        Assert.Equal(42, db.FindPlayer().Diamond);
        Assert.NotNull(db.FindInventory().GetCharacterItem("Avatar_1"));
        db.Shutdown();
    }

    [Fact]
    public void PlayerAndInventoryBuffers_AreWhatTheClientMessagesRead()
    {
        StartScene(out _);
        if (NetworkCore.Instance.Client == null)
            NetworkCore.Instance.Init();
        var db = Start();
        db.Load();
        db.Shutdown();
        db.FindPlayer().Diamond = 9;
        db.FindInventory().AddCollectItem(3);

        var player = new PlayerMessage();
        player.Deserialize(db.FindPlayer().GetMessageBuffer());
        var inventory = new InventoryMessage();
        inventory.Deserialize(db.FindInventory().GetMessageBuffer());
        Assert.Equal((9L, "Avatar_1", 2), (player.Diamond, player.SelectedCharacter, player.AdsGachaboxCount));
        Assert.Equal((3, true), (inventory.CollectItems["3"].ItemID, inventory.CollectItems["3"].IsNewFlag));
        Assert.Equal(new[] { "Avatar_1" }, inventory.CharacterItems.Keys);
    }

    [Fact]
    public void TamperedSave_FallsBackToItsBackup_ThenToNewUserData()
    {
        StartScene(out var dir);
        var db = Start();
        db.Load();
        db.FindPlayer().Diamond = 42;
        db.Update(db.FindPlayer());
        db.Shutdown();
        db = Start();
        db.Load();
        db.FindPlayer().Diamond = 7;
        db.Update(db.FindPlayer());
        db.Shutdown();

        Tamper($"{dir}/Player.json");
        db = Start();
        Assert.False(db.Load());
        Assert.Equal(42, db.FindPlayer().Diamond);
        db.Shutdown();

        Tamper($"{dir}/_Player.json");
        db = Start();
        Assert.True(db.Load());
        Assert.Equal(0, db.FindPlayer().Diamond);
        db.Shutdown();
    }

    [Fact]
    public void OlderSaveVersion_IsUpgraded()
    {
        var enc = StartScene(out var dir);
        var old = Gravity.DataManager.Instance.Load<NewUserData>("Local/NewUserData");
        old.player.Diamond = 5;
        old.state.LevelStates.Remove(3);
        old.state.LevelStates[1].UnlockState = LevelUnlockState.Finish;
        SaveHelper.Save(new Gravity.DontDance.Version { saveVersion = "0.9.0" }, $"{dir}/Version.json", enc, new StringEnumConverter());
        SaveHelper.Save(old.player, $"{dir}/Player.json", enc, new StringEnumConverter());
        SaveHelper.Save(old.inventory, $"{dir}/Inventory.json", enc, new StringEnumConverter());
        SaveHelper.Save(old.state, $"{dir}/State.json", enc, new StringEnumConverter());

        // The upgrade fills the process-wide DatabaseService, so point that one at this test's folder.
        var db = DatabaseService.Instance;
        var fields = typeof(DatabaseService).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(f => f.Name.EndsWith("DocPath") || f.Name == "encryptionService").ToList();
        var saved = fields.Select(f => f.GetValue(db)).ToList();
        try
        {
            foreach (var f in fields)
                f.SetValue(db, f.FieldType == typeof(string) ? $"{dir}/{f.Name.Replace("DocPath", "")}.json" : enc);
            Assert.False(db.Load());
            Assert.Equal(5, db.FindPlayer().Diamond);
            Assert.Equal(LevelUnlockState.Finish, db.FindState().GetLevelState(1).UnlockState);
            Assert.Equal(LevelUnlockState.Lock, db.FindState().GetLevelState(3).UnlockState);
            for (int i = 0; i < 100 && !File.Exists($"{dir}/Metadata.json"); i++)
                Thread.Sleep(50);
            Assert.Equal("1.0.0", SaveHelper.Load<Gravity.DontDance.Version>($"{dir}/Version.json", enc).saveVersion);
            Assert.Equal(5, SaveHelper.Load<Player>($"{dir}/Player.json", enc).Diamond);
        }
        finally
        {
            Thread.Sleep(100);
            for (int i = 0; i < fields.Count; i++)
                fields[i].SetValue(db, saved[i]);
        }
    }
    [Fact]
    public void GameDataSet_LoadsEveryTable_AndAnswersEachArea()
    {
        var data = GameDataSet.Instance;
        data.Init();

        Assert.Equal(AdsType.RewardedVideo, data.GetAdvertisementItemData(AdCategory.FreeRevive).ItemAdsType);
        Assert.Equal(ItemType.Package, data.GetPackageItemData(data.GetShopItemData("Shop_NoAds").ItemRef.ItemID).ItemType);
        Assert.Equal("Shop_NoAds", data.GetProductData("no_ads").itemRef.itemID);
        Assert.Equal(CharacterUnlockType.Collection, data.GetCharacterItemData("Avatar_3").UnlockType);
        Assert.NotNull(data.GetAvatarMissionData(data.GetCharacterItemData("Avatar_3").MissionID));
        Assert.Equal(10, data.GetReviveItemData(1).GeneralItemPayment.Price);
        Assert.Equal(100, data.GetGachabox(GachaboxType.Normal).TotalWeight);
        Assert.Contains(data.adsGacahbox.EntryList, e => !e.IsNeedShowAd);
        Assert.All(Enumerable.Range(1, 7), d => Assert.NotEmpty(data.GetDailyRewardData(d).Rewards));
        Assert.Equal(26L, data.GetAchievementMissionData(1).TargetValues.GetValue(2));
        Assert.NotEmpty(data.dailyMissionGroupDictionary);
        Assert.Equal(100, data.GetPlayerLevelData(1).Score);
        Assert.NotEmpty(data.GetLevelData(1).LevelRewards);
        Assert.Equal(3, data.GetLevelChapterData(1).LevelRange.Amount());
        // every KPI that a level end or a mission can post has a config (the server reads it unchecked)
        Assert.All(Enum.GetValues<KPIType>(), k => Assert.NotNull(data.GetKPIConfig(k)));

        // the 26 clue levels and the items the levels pick up, get and combine
        Assert.Equal(Enumerable.Range(1, 26), data.clueDataDic.Keys.OrderBy(k => k));
        Assert.Equal(Enumerable.Range(1, data.itemDataDic.Count), data.itemDataDic.Keys.OrderBy(k => k));
        foreach (var (level, made) in new[] { (19, "Fishingrod"), (21, "Nekophones"), (24, "BlackLollipop") })
            Assert.Equal(2, data.itemDataDic.Values.Count(i => i.canCombine && i.combineConditions.Any(c => c.level == level && c.compositeName == made)));
        var src = Path.Combine(AppContext.BaseDirectory, "../../../../../src");
        foreach (var name in Enumerable.Range(1, 26).SelectMany(n => Regex.Matches(File.ReadAllText($"{src}/Level{n}.cs"), "(?:PopItemMessageBox\\(|itemName ?== ?)\"(\\w+)\"").Select(m => m.Groups[1].Value)))
            Assert.True(data.itemNameMapId.ContainsKey(name), name);
    }

    [Fact]
    public void Localization_HasEveryTextTheCodeAsksFor()
    {
        var src = Path.Combine(AppContext.BaseDirectory, "../../../../../src");
        var ids = Directory.GetFiles(src, "*.cs", SearchOption.AllDirectories)
            .SelectMany(f => Regex.Matches(File.ReadAllText(f), "Localization(?:\\.Instance\\)?)?\\)?\\.Get\\((\\d+)\\)").Select(m => int.Parse(m.Groups[1].Value))).ToList();
        Assert.NotEmpty(ids);
        Assert.All(ids, id => Assert.NotEqual("", Localization.Instance.Get(id)));
        Assert.Equal("当前拥有{0}钻石", Localization.Instance.Get("ShopOwner_Desc"));
        Assert.Equal(Language.CN, Localization.Instance.Language);
    }
}
