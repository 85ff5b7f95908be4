/*
 * Models a reward as item type, item ID and amount, and converts to and from ItemReferenceData,
 * which carries only the type and ID.
 */
using Gravity;
using Gravity.ExcelSerializer;

namespace Gravity.DontDance
{
	/// <summary>
	/// 奖励配置模型
	/// </summary>
	public class Reward
	{
		/// <summary>
		/// 物品类型
		/// </summary>
		public ItemType ItemType;

		/// <summary>
		/// 物品编号
		/// </summary>
		public string ItemID;

		/// <summary>
		/// 数量
		/// </summary>
		public int Amount;

		/// <summary>
		/// Builds a new reference on each call, and its equality compares only type and ID. Two
		/// rewards of the same item but different Amount give equal references.
		/// </summary>
		public ItemReferenceData GetItemRef()
		{
			return new ItemReferenceData(this.ItemType, this.ItemID);
		}

		public Reward() { }

		public Reward(ItemType itemType, string itemID, int amount)
		{
			this.ItemType = itemType;
			this.ItemID = itemID;
			this.Amount = amount;
		}

		/// <summary>
		/// itemRef is dereferenced, so it must not be null.
		/// </summary>
		public Reward(ItemReferenceData itemRef, int amount)
		{
			this.ItemType = itemRef.ItemType;
			this.ItemID = itemRef.ItemID;
			this.Amount = amount;
		}
	}
}
