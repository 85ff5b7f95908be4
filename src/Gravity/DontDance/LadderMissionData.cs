using System;
using System.Collections.Generic;
using Gravity;
using Gravity.ExcelSerializer;

namespace Gravity.DontDance
{
	/// <summary>
	/// 天梯任务数据
	/// </summary>
	public class LadderMissionData
	{
		/// <summary>
		/// 任务ID
		/// </summary>
		[DisplayName("任务ID")]
		public string MissionID;

		/// <summary>
		/// 任务描述
		/// </summary>
		[DisplayName("任务描述")]
		public string Description;

		/// <summary>
		/// KPI类型图标名
		/// </summary>
		[DisplayName("KPI类型Icon")]
		public string TypeIconName;

		/// <summary>
		/// KPI类型
		/// </summary>
		[DisplayName("KPI类型")]
		public KPIType Type;

		/// <summary>
		/// 格式化展示
		/// </summary>
		[DisplayName("KPI类型描述")]
		public string TypeFormatDescription;

		/// <summary>
		/// 目标数值
		/// </summary>
		[DisplayName("目标数值")]
		public int TargetValue;

		/// <summary>
		/// 任务奖励
		/// </summary>
		[DisplayName("晋级奖励")]
		public List<Reward> Rewards;
	}
}
