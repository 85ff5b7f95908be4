using System;
using System.Collections.Generic;
using Gravity;
using Gravity.ExcelSerializer;

namespace Gravity.DontDance
{
	/// <summary>
	/// 每日任务数据
	/// </summary>
	public class DailyMissionData
	{
		/// <summary>
		/// 任务ID
		/// </summary>
		[DisplayName("任务ID")]
		public int MissionID;

		/// <summary>
		/// 任务类型
		/// </summary>
		[DisplayName("每日任务类型")]
		public DailyMissionType MissionType;

		/// <summary>
		/// 任务描述
		/// </summary>
		[DisplayName("任务描述")]
		public string Description;

		/// <summary>
		/// KPI类型
		/// </summary>
		[DisplayName("KPI类型")]
		public KPIType Type;

		/// <summary>
		/// 目标数值
		/// </summary>
		[DisplayName("目标数值")]
		public int TargetValue;

		/// <summary>
		/// 活跃度
		/// </summary>
		[DisplayName("活跃度积分")]
		public int ActivityScore;

		/// <summary>
		/// 奖励列表
		/// </summary>
		[DisplayName("奖励列表")]
		public List<Reward> Rewards;

		/// <summary>
		/// 自动寻路ID
		/// </summary>
		public string GotoWayItemID;
	}
}
