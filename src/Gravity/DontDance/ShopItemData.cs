using System;
using Gravity;
using Gravity.ExcelSerializer;

namespace Gravity.DontDance
{
	/// <summary>
	/// 列举商店的数据
	/// </summary>
	public class ShopItemData
	{
		/// <summary>
		/// 商品分类
		/// </summary>
		[DisplayName("商品分类")]
		public ItemType Category;

		/// <summary>
		/// 商品类型
		/// </summary>
		[DisplayName("类型")]
		public ShopType Type;

		/// <summary>
		/// 货币类型
		/// </summary>
		[DisplayName("货币类型")]
		public CurrencyType Currency;

		/// <summary>
		/// 价格
		/// </summary>
		[DisplayName("默认售价($)")]
		public decimal DefaultPrice;

		/// <summary>
		/// 物品引用
		/// </summary>
		[DisplayName("物品引用")]
		public ItemReferenceData ItemRef;

		/// <summary>
		/// 商品ID
		/// </summary>
		public string ProductID;

		/// <summary>
		/// Int型展示价格
		/// </summary>
		internal int IntPrice
		{
			get
			{
				return (int)DefaultPrice;
			}
		}

		/// <summary>
		/// 字符串类型的展示价格
		/// </summary>
		internal string PriceDesc
		{
			get
			{
				if (Currency == CurrencyType.CNY)
				{
					return DefaultPrice.ToString("0.00");
				}
				return DefaultPrice.ToString("0");
			}
		}
	}
}
