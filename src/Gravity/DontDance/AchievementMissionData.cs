using System;
using System.Collections.Generic;
using Gravity;
using Gravity.ExcelSerializer;

namespace Gravity.DontDance
{
	/// <summary>
	/// 成就任务数据
	/// </summary>
	public class AchievementMissionData
	{
		/// <summary>
		/// 任务ID
		/// </summary>
		[DisplayName("任务ID")]
		public int MissionID;

		/// <summary>
		/// 任务名字
		/// </summary>
		[DisplayName("任务名字")]
		public string AchievmentName;

		/// <summary>
		/// 任务描述
		/// </summary>
		[DisplayName("任务描述")]
		public string Description;

		/// <summary>
		/// 成就最高等级
		/// </summary>
		public int MaxLevel;

		/// <summary>
		/// KPI类型
		/// </summary>
		[DisplayName("KPI类型")]
		public KPIType Type;

		/// <summary>
		/// 初始值
		/// </summary>
		[DisplayName("任务初始值")]
		public int InitialValue;

		/// <summary>
		/// 目标数值
		/// </summary>
		[DisplayName("目标数值")]
		public ListDataColumn<long> TargetValues;

		/// <summary>
		/// 活跃度
		/// </summary>
		[DisplayName("活跃度")]
		public ListDataColumn<int> ActivityScores;

		/// <summary>
		/// 奖励列表
		/// </summary>
		[DisplayName("奖励列表")]
		public List<Reward> RewardIDList;

		/// <summary>
		/// 自动寻路ID
		/// </summary>
		public string GotoWayItemID;
	}
}
