using System;
using Gravity;
using Gravity.ExcelSerializer;
using UnityEngine;

namespace Gravity.DontDance
{
	/// <summary>
	/// 范围数据模型
	/// </summary>
	public class Range
	{
		/// <summary>
		/// 最小值
		/// </summary>
		public int MinValue;

		/// <summary>
		/// 最大值
		/// </summary>
		public int MaxValue;

		/// <summary>
		/// 返回总数量
		/// </summary>
		public int Amount()
		{
			return Mathf.Abs(MaxValue - MinValue) + 1;
		}
	}
}
