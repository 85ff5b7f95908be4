using System.Collections.Generic;
using Gravity;
using Gravity.ExcelSerializer;

namespace Gravity.DontDance
{
	/// <summary>
	/// 玩家等级数据
	/// </summary>
	public class PlayerLevelData
	{
		/// <summary>
		/// 等级
		/// </summary>
		[DisplayName("等级")]
		public int Level;

		/// <summary>
		/// 升级所需分数
		/// </summary>
		[DisplayName("升级所需分数")]
		public int Score;

		/// <summary>
		/// 称号
		/// </summary>
		[DisplayName("称号")]
		public string Title;

		/// <summary>
		/// Icon图片名
		/// </summary>
		public string IconName;

		/// <summary>
		/// 进度条图片名
		/// </summary>
		public string BarName;

		/// <summary>
		/// 进度条背景图片名
		/// </summary>
		public string BarBgName;

		/// <summary>
		/// 任务ID
		/// </summary>
		[DisplayName("任务ID")]
		public int MissionID;

		/// <summary>
		/// 任务描述
		/// </summary>
		[DisplayName("任务描述")]
		public string MissionDesc;

		/// <summary>
		/// 达成等级获取的奖励列表
		/// </summary>
		[DisplayName("奖励列表")]
		public List<Reward> Rewards;
	}
}
