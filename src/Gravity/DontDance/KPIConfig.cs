using System;
using Gravity;
using Gravity.ExcelSerializer;

namespace Gravity.DontDance
{
	public class KPIConfig
	{
		/// <summary>
		/// KPI类型
		/// </summary>
		[DisplayName("KPI类型")]
		public KPIType Type;

		/// <summary>
		/// 计算方法
		/// </summary>
		[DisplayName("计算方法")]
		public KPIValueOperation Operation;

		/// <summary>
		/// KPI判定类型
		/// </summary>
		[DisplayName("判定函数")]
		public KPICompleteFunction Function;

		/// <summary>
		/// 类别
		/// </summary>
		[DisplayName("类别")]
		public KPICategory Category;

		/// <summary>
		/// 关联KPI类型
		/// </summary>
		[DisplayName("关联KPI类型")]
		public KPIType RelatedType;

		/// <summary>
		/// 注释
		/// </summary>
		[DisplayName("注释")]
		public string Description;
	}
}
