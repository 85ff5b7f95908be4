using Gravity;
using Gravity.ExcelSerializer;

namespace Gravity.DontDance
{
	/// <summary>
	/// 渠道菜单配置
	/// </summary>
	public class MenuConfig
	{
		/// <summary>
		/// 渠道ID
		/// </summary>
		[DisplayName("渠道ID")]
		public string ChannelID;

		/// <summary>
		/// 是否应用快速购买
		/// </summary>
		[DisplayName("启用快速购买")]
		public bool EnableQuickPay;
	}
}
