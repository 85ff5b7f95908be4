using System;
using System.Collections.Generic;
using Gravity;
using Gravity.ExcelSerializer;

namespace Gravity.DontDance
{
	/// <summary>
	/// 物品数据 - 背包使用的
	/// </summary>
	public partial class PackageItemData : IItemData
	{
		/// <summary>
		/// ItemType 不参与 Excel 打表逻辑
		/// </summary>
		public ItemType ItemType { get; set; }

		/// <summary>
		/// ItemID 不参与 Excel 打表逻辑
		/// </summary>
		public string ItemID { get; set; }

		/// <summary>
		/// 背包的分类
		/// </summary>
		[DisplayName("分类")]
		public PackageCategoryFlag ItemCategory;

		/// <summary>
		/// 图标
		/// </summary>
		[DisplayName("图标名")]
		public string IconName;

		/// <summary>
		/// 名字
		/// </summary>
		[DisplayName("物品名")]
		public string Name;

		/// <summary>
		/// 描述
		/// </summary>
		[DisplayName("描述")]
		public string Description;

		/// <summary>
		/// 是否可重复购买
		/// </summary>
		[DisplayName("是否可重复购买")]
		public bool IsRepeatBuy;

		/// <summary>
		/// 体验专用 - 使用有效期标致位
		/// </summary>
		[DisplayName("是否使用有效期")]
		public bool EnablePeriod;

		/// <summary>
		/// 体验专用 - 有效期
		/// </summary>
		[DisplayName("有效期")]
		public ValidityPeriod Period;

		/// <summary>
		/// 具体内容列表
		/// </summary>
		public List<Reward> Data;

		/// <summary>
		/// 体验物品有效期
		/// </summary>
		public class ValidityPeriod
		{
			/// <summary>
			/// 有效开始日期
			/// </summary>
			public DateTime StartDate;

			/// <summary>
			/// 有效结束日期
			/// </summary>
			public DateTime EndDate;
		}
	}
}
