/*
 * Describes item configuration rows mapped by column display name. Each row has a flag for whether
 * the item can combine, plus combine conditions that each give a level, a condition string and a
 * composite name.
 */
using Gravity.ExcelSerializer;

namespace Gravity.DontDance
{
	public class ItemData
	{
		[DisplayName("物品ID")]
		public int itemID;
		[DisplayName("英文名")]
		public string name;
		[DisplayName("中文名")]
		public string chineseName;
		[DisplayName("可否融合")]
		public bool canCombine;
		[DisplayName("合成条件")]
		public CombineCondition[] combineConditions;
		[DisplayName("详细描述")]
		public string description;
		[DisplayName("图标名")]
		public string iconName;
	}

	public class CombineCondition
	{
		public int level;
		public string condition;
		public string compositeName;
	}
}
