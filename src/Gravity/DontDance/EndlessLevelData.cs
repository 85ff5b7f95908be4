using System.Collections.Generic;
using Gravity;
using Gravity.ExcelSerializer;

namespace Gravity.DontDance
{
	/// <summary>
	/// 关卡数据 - 无尽模式
	/// </summary>
	public class EndlessLevelData
	{
		/// <summary>
		/// 道具 Id
		/// </summary>
		public string ItemID;

		/// <summary>
		/// 初始速度
		/// </summary>
		[DisplayName("初始速度")]
		public float InitSpeed;

		/// <summary>
		/// 角色初始位置
		/// </summary>
		[DisplayName("角色初始位置(0-1)")]
		public float LevelInitPosition;

        /// <summary>
        /// 关卡配置
        /// </summary>
        public List<string> levelConfigs;
	}
}
