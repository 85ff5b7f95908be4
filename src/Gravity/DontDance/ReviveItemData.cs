/*
 * Describes the revive item as an IItemData. Besides display text, it holds a cap on how many a
 * player may own, whether it can be bought and at what Payment, whether ads may be used, a revive
 * ratio, and a distance within which reviving by ad is forbidden.
 */
using System.Collections.Generic;
using Gravity.ExcelSerializer;

namespace Gravity.DontDance
{
    /// <summary>
    /// 复活类型物品数据
    /// </summary>
    public partial class ReviveItemData : IItemData
    {
        [DisplayName("图标名")] public string IconName; // 图标名
        [DisplayName("物品名")] public string Name; // 物品名
        [DisplayName("描述")] public string Description; // 物品描述
        [DisplayName("看广告复活禁止距离")] public int ForbidDistance; // 看广告复活禁止距离
        [DisplayName("拥有上限")] public int LimitCount; // 拥有上限
        [DisplayName("是否可购买")] public bool Purchaseable; // 是否可购买
        [DisplayName("价格表")] public Payment Price; // 价格表
        [DisplayName("是否启用广告")] public bool EnableAD; // 是否启用广告
        [DisplayName("复活比率")] public float ReviveRatio; // 复活比率
        public ItemType ItemType  { get; set; }
        /// <summary>
        /// An explicit interface member: reading ItemID through IItemData returns ItemID converted
        /// with ToString, and it offers no setter there.
        /// </summary>
        string IItemData.ItemID => ItemID.ToString();
    }
    public class ReviveItemContainer
    {
        public List<ReviveItemData> ReviveItems;
    }
}
