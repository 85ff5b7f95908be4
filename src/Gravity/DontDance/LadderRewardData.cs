using System.Collections.Generic;
using Gravity;
using Gravity.ExcelSerializer;

namespace Gravity.DontDance
{
	/// <summary>
	/// 天梯奖励数据
	/// </summary>
	public class LadderRewardData
	{
		/// <summary>
		/// 奖励ID
		/// </summary>
		[DisplayName("奖励ID")]
		public string RewardID;

		/// <summary>
		/// 奖励列表
		/// </summary>
		[DisplayName("奖励列表")]
		public List<Reward> Rewards;
	}
}
