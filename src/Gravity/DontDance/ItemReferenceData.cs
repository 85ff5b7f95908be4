using Gravity;

namespace Gravity.DontDance
{
	public class ItemReferenceData : IItemData, System.IEquatable<ItemReferenceData>
	{
		/// <summary>
		/// 物品类型
		/// </summary>
		private ItemType itemType;

		/// <summary>
		/// 物品类型
		/// </summary>
		public ItemType ItemType
		{
			get { return itemType; }
		}

		/// <summary>
		/// 物品ID
		/// </summary>
		private string itemID;

		/// <summary>
		/// 物品ID
		/// </summary>
		public string ItemID
		{
			get { return itemID; }
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="itemType">物品类型</param>
		/// <param name="itemID">物品ID</param>
		public ItemReferenceData(ItemType itemType, string itemID)
		{
			this.itemType = itemType;
			this.itemID = itemID;
		}

		/// <summary>
		/// 用于检测两个对象相等性
		/// </summary>
		/// <param name="other">Other.</param>
		public bool Equals(ItemReferenceData other)
		{
			if (other == null)
			{
				return false;
			}

			if (this.itemType.Equals(other.itemType) && this.itemID.Equals(other.itemID))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// 用于检测两个对象相等性
		/// </summary>
		/// <param name="obj">Object.</param>
		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			ItemReferenceData itemRef = obj as ItemReferenceData;
			if (itemRef == null)
			{
				return false;
			}
			else
			{
				return Equals(itemRef);
			}
		}

		/// <summary>
		/// 每个对象都有一个哈希值
		/// </summary>
		public override int GetHashCode()
		{
			return this.itemType.GetHashCode() ^ this.itemID.GetHashCode();
		}

		/// <summary>
		/// 等号重载
		/// </summary>
		/// <param name="lhs">Lhs.</param>
		/// <param name="rhs">Rhs.</param>
		public static bool operator ==(ItemReferenceData lhs, ItemReferenceData rhs)
		{
			if ((object)lhs == null || (object)rhs == null)
			{
				return object.Equals(lhs, rhs);
			}

			return lhs.Equals(rhs);
		}

		/// <summary>
		/// 不等号重载
		/// </summary>
		/// <param name="lhs">Lhs.</param>
		/// <param name="rhs">Rhs.</param>
		public static bool operator !=(ItemReferenceData lhs, ItemReferenceData rhs)
		{
			if ((object)lhs == null || (object)rhs == null)
			{
				return !object.Equals(lhs, rhs);
			}

			return !(lhs.Equals(rhs));
		}

		/// <summary>
		/// To the string.
		/// </summary>
		public override string ToString()
		{
			return string.Format("[ItemReferenceData: ItemType={0}, ItemID={1}]",
				itemType,
				itemID);
		}
	}
}
