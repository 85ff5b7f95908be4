/*
 * Holds the spreadsheet columns of the special-item and package rows, each field tied by
 * DisplayName to its column. The containers hold whole tables, whose member names are the JSON
 * keys that DataManager.Load reads.
 */
using System.Collections.Generic;
using Gravity.ExcelSerializer;

namespace Gravity.DontDance
{
    /// <summary>
    /// 点星道具物品数据
    /// </summary>
    public partial class SpecialItemData : IItemData
    {
        [DisplayName("拥有上限")] public int LimitCount; // 拥有上限
        [DisplayName("是否可购买")] public bool Purchaseable; // 是否可购买
        /// <summary>
        /// Special items list several Payments, while a package has one FloatPayment.
        /// </summary>
        [DisplayName("价格表")] public List<Payment> Price; // 价格表
        [DisplayName("是否启用广告")] public bool EnableAD; // 是否启用广告
    }

    public partial class PackageItemData : IItemData
    {
        [DisplayName("是否可购买")] public bool Purchaseable; // 是否可购买
        [DisplayName("价格表")] public FloatPayment Price; // 价格表
    }
    public class SpecialItemContainer
    {
        public List<SpecialItemData> SpecialItems;
    }
    public class PackageItemContainer
    {
        public List<PackageItemData> PackageItems;
    }
}
