using System.Collections.Generic;
using Gravity;
using Gravity.ExcelSerializer;

namespace Gravity.DontDance
{
	/// <summary>
	/// 关卡数据
	/// </summary>
	public class LevelData
	{
		/// <summary>
		/// 关卡ID
		/// </summary>
		[DisplayName("关卡ID")]
		public int LevelID;

		/// <summary>
		/// 关卡索引
		/// </summary>
		[DisplayName("关卡索引")]
		public int LevelChapterIndex;

		/// <summary>
		/// 章节ID
		/// </summary>
		[DisplayName("章节ID")]
		public int ChapterID;

		/// <summary>
		/// 资源名
		/// </summary>
		[DisplayName("资源名")]
		public string AssetName;

		/// <summary>
		/// 关卡分类
		/// </summary>
		[DisplayName("关卡分类")]
		public LevelCategory levelCategory;

		/// <summary>
		/// 关卡最终速度
		/// </summary>
		[DisplayName("关卡速度")]
		public float LevelSpeed;

		/// <summary>
		/// 角色初始位置
		/// </summary>
		[DisplayName("角色初始位置(0-1)")]
		public float LevelInitPosition;

		/// <summary>
		/// 关卡奖励配置
		/// </summary>
		[DisplayName("关卡奖励")]
		public List<Reward> LevelRewards;

		/// <summary>
		/// 关卡任务配置
		/// </summary>
		[DisplayName("关卡任务配置")]
        public List<int> LevelTasks;

        /// <summary>
        /// 关卡任务描述
        /// </summary>
        public string LevelTaskDescription;
	}

}
