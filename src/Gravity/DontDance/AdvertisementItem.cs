/*
 * Holds one advertisement's settings: the ad scene to show, an optional cooldown and an optional
 * per-day limit (each switched on by its own flag), the rewards granted and a description. The
 * Excel serializer's DisplayName attributes label most fields.
 */
using System;
using System.Collections.Generic;
using Gravity.ExcelSerializer;

namespace Gravity.DontDance
{
    /// <summary>
    /// 广告数据
    /// </summary>
    public class AdvertisementItem
    {
        public string ItemID;
        public AdCategory Category;
        [DisplayName("广告类型")] public AdsType ItemAdsType; // 广告类型
        [DisplayName("广告ID")] public string AdSceneID; // 广告ID
        public string ItemIcon;
        [DisplayName("是否启用倒计时")] public bool EnableCountdown; // 是否启用倒计时
        [DisplayName("CD时间")] public TimeSpan CountDown; // 广告间隔
        [DisplayName("是否启用每日次数限制")] public bool EnableDailyCount; // 是否启用每日次数限制
        [DisplayName("每天可用次数")] public int DailyCount; // 每天观看广告的次数限制
        [DisplayName("奖励物品")] public List<Reward> RewardItems; // 广告奖励列表
        [DisplayName("描述")] public string Description; // 广告描述
    }
}
