using Gravity;
using Gravity.ExcelSerializer;

namespace Gravity.DontDance
{
	/// <summary>
	/// 一些特殊物品类型 - 例如特殊头像(最后一次头像)等的世界信息，没必要复杂化包装
	/// </summary>
	public partial class SpecialItemData : IItemData
	{
		public enum Category
		{
			None = 0,
			LastAvatar,    // 最后一次登陆角色头像
		}

		/// <summary>
		/// 分类
		/// </summary>
		public Category ItemCategory;

		/// <summary>
		/// 图标
		/// </summary>
		public string IconName;

		/// <summary>
		/// 名字
		/// </summary>
		[DisplayName("名字")]
		public string Name;

		/// <summary>
		/// 背包描述
		/// </summary>
		[DisplayName("背包描述")]
		public string BagDescription;

		/// <summary>
		/// 描述
		/// </summary>
		[DisplayName("描述")]
		public string Description;

		/// <summary>
		/// 用来扩展的附加信息
		/// </summary>
		[DisplayName("附加信息")]
		public ExtraValue ExtraInfo;

		public ItemType ItemType
		{
			get;
			set;
		}

		public string ItemID
		{
			get;
			set;
		}
	}

	/// <summary>
	/// 附加信息定义
	/// </summary>
	public class ExtraValue
	{
		/// <summary>
		/// 扩展字段1：整型
		/// </summary>
		public int IntValue;

		/// <summary>
		/// 扩展字段2：浮点型
		/// </summary>
		public float FloatValue;
	}
}
