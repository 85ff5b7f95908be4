using System;
using Gravity;
using Gravity.ExcelSerializer;

namespace Gravity.DontDance
{
	/// <summary>
	/// 头像任务数据
	/// </summary>
	public partial class AvatarMissionData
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
		public int TargetValue;
		/// <summary>
		/// 显示目标数值
		/// </summary>
		[DisplayName("显示目标数值")]
		public int DisPlayTargetValue;
	}
}
