using Gravity;
using Gravity.ExcelSerializer;

namespace Gravity.DontDance
{
	/// <summary>
	/// 关卡KPI任务数据
	/// </summary>
	public class LevelTaskData
	{
		/// <summary>
		/// 任务ID
		/// </summary>
		[DisplayName("关卡ID")]
		public int TaskID;

		/// <summary>
		/// 任务类型
		/// </summary>
		[DisplayName("KPI任务类型")]
		public KPIType TaskType;

		/// <summary>
		/// 任务目标数值
		/// </summary>
		[DisplayName("任务目标值")]
		public int TaskTargetValue;

		/// <summary>
		/// 任务类型图标名
		/// </summary>
		[DisplayName("KPI任务Icon")]
		public string TaskTypeIconName;

		/// <summary>
		/// 格式化展示
		/// </summary>
		[DisplayName("KPI任务描述")]
		public string TaskTypeDescription;
	}

}
