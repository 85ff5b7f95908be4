using System;
using Gravity;
using Gravity.ExcelSerializer;

namespace Gravity.DontDance
{
	/// <summary>
	/// 玩家成就任务数据
	/// </summary>
	public class PlayerMissionData
	{
		/// <summary>
		/// 任务ID
		/// </summary>
		[DisplayName("任务ID")]
		public int MissionID;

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
		/// 初始数值
		/// </summary>
		[DisplayName("初始数值")]
		public int InitialValue;
	}
}
