using Gravity;
using Gravity.ExcelSerializer;

namespace Gravity.DontDance
{
	/// <summary>
	/// 复活账户数据
	/// 负责配置复活功能，以及复活功能的结账账户数据
	/// 由于复活功能存在三个不同物品类型并且复活次数有限制，并且我们结账方法不区分任何类型，
	/// 所以创造复活账户数据，在账户接口直接对接账户数据进行扣款和增款
	/// </summary>
	public partial class ReviveItemData
	{
		/// <summary>
		/// 物品ID
		/// </summary>
		public int ItemID;

		/// <summary>
		/// 结帐账户 - 关卡复活 - 通用价格
		/// </summary>
		[DisplayName("通用消耗货币")]
		public Payment GeneralItemPayment;

		/// <summary>
		/// 结帐账户 - 关卡复活 - IOS价格
		/// </summary>
		[DisplayName("IOS消耗货币")]
		public Payment IOSItemPayment;

		/// <summary>
		/// 商品ID，当前功能作为原生直接购买时候的ID，而非我们自己的账户之间结账商品引用。
		/// </summary>
		public string ProductID;

		/// <summary>
		/// 内部汇总数据
		/// </summary>
		internal Payment ItemPayment
		{
			get
			{
				return GeneralItemPayment;
			}
		}
	}
}
