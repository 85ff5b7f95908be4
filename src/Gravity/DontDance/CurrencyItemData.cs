/*
 * Defines currency and price rows. CurrencyItemData is an IItemData that grants an amount of one
 * currency, plus an optional extra item named by its ItemID. Payment and FloatPayment pair a
 * currency with an integer or fractional price. DailyRewardData lists the rewards for a numbered
 * day.
 */
using System.Collections.Generic;
using Gravity.ExcelSerializer;

namespace Gravity.DontDance
{
    /// <summary>
    /// 货币类型物品数据
    /// </summary>
    public class CurrencyItemData :IItemData
    {
        [DisplayName("货币类型")] public CurrencyType CurrencyType; // 货币类型
        [DisplayName("货币数量")] public int Amount; // 货币数量
        [DisplayName("额外赠送(填ItemID)")] public string Extra; // 额外赠送，填写Item表ItemID
        [DisplayName("图标名")] public string IconName; // 图标名
        [DisplayName("物品名")] public string Name; // 物品名
        [DisplayName("描述")] public string Description; // 物品描述
        public ItemType ItemType  { get; set; }
        public string ItemID { get; set; }
    }

    public class Payment
    {
        public CurrencyType Currency;
        public int Price;
    }
    /// <summary>
    /// Same shape as Payment, but Price is a float, so it can hold fractional amounts that
    /// Payment's int cannot.
    /// </summary>
    public class FloatPayment
    {
        public CurrencyType Currency;
        public float Price;
    }
    public class DailyRewardData
    {
        public int Day;
        public string Title;
        [DisplayName("描述")] public string Description;
        [DisplayName("奖励列表")] public List<Reward> Rewards;
    }
    /// <summary>
    /// Wraps the currency item rows in one object.
    /// </summary>
    public class CurrencyItemContainer
    {
        public List<CurrencyItemData> CurrencyItems;
    }
}
