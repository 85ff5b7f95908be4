/*
 * Describes unlockable cosmetic items as data. CharacterItemData implements IItemData with
 * settable ItemType and ItemID. It carries display assets, a grade, an unlock type and the fields
 * an unlock route can use: a currency payment, a product ID, a mission ID or an ad item ID.
 */
using Gravity.ExcelSerializer;

namespace Gravity.DontDance
{
    public class CharacterItemData : IItemData
    {
        [DisplayName("图标名")] public string IconName;
        [DisplayName("资源名")] public string AssetName;
        [DisplayName("角色名")] public string Name;
        [DisplayName("角色等级")] public CharacterGrade Grade;
        [DisplayName("解锁方式")] public CharacterUnlockType UnlockType;
        [DisplayName("购买花费")] public Payment Payment;
        public string ProductID;
        public int MissionID;
        [DisplayName("广告ID")] public string AdItemID;
        public string RoadColorItemID;
        public ItemType ItemType  { get; set; }
        public string ItemID { get; set; }
    }
    public class CharacterGradeItemData
    {
        public CharacterGrade Grade;
        public string ItemName;
        public string ItemBgName;
    }

    /// <summary>
    /// Four color strings, one per color, looked up by ItemID.
    /// </summary>
    public class RoadColorItemData
    {
        public string ItemID;
        public string RedColor;
        public string YellowColor;
        public string BlueColor;
        public string GreenColor;
    }
}
