/*
 * Describes a collectible fragment as an IItemData: its icon, name, description and unlock text,
 * plus settable ItemType and ItemID.
 */
using Gravity.ExcelSerializer;

namespace Gravity.DontDance
{
    public class FragmentItemData : IItemData
    {
        [DisplayName("图标名")] public string IconName;
        [DisplayName("收集物名称")] public string Name;
        [DisplayName("收集物描述")] public string Description;
        [DisplayName("解锁描述")] public string UnlockDesc;
        public ItemType ItemType  { get; set; }
        public string ItemID { get; set; }
    }

}
