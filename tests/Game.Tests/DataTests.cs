using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Gravity.DontDance;
using UnityEngine;
using Xunit;

public class DataTests
{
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
