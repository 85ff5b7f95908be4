/*
 * Describes purchasable products. ProductData carries a product ID and name, store-specific IDs, a
 * decimal default price and a ProductDataRef, which points at an item by category and ID. IAPData
 * pairs an ID with an ItemReferenceData.
 */
using Gravity.ExcelSerializer;

namespace Gravity.DontDance
{
    public class IAPData
    {
        public string ID;
        public ItemReferenceData Item;
    }
    public class ProductDataRef
    {
        public Category category;
        public string itemID;
        /// <summary>
        /// The kinds of item a product can point at; itemID is read within the chosen kind.
        /// </summary>
        public enum Category
        {
            ShopItem,
            Avatar,
            Trail,
            Road,
        }
    }
    public class ProductData
    {
        public string productID; // 产品ID
        public string productName; // 产品名称
        public string appleAppStoreID;
        public string googlePlayID;
        [DisplayName("物品引用")] public ProductDataRef itemRef; // 产品引用道具表
        [DisplayName("商品备注")] public string comment;
        [DisplayName("默认价格")] public decimal defaultPrice; // 价格
        public int VIGamePayCode;
    }
}
