using System;
using Gravity;
using Gravity.ExcelSerializer;

namespace Gravity.DontDance
{
	/// <summary>
	/// 章节数据
	/// </summary>
	public class LevelChapterData
	{
		/// <summary>
		/// 章节ID
		/// </summary>
		[DisplayName("章节ID")]
		public int ChapterID;

		/// <summary>
		/// 章节名称
		/// </summary>
		[DisplayName("章节名称")]
		public string ChapterName;
		
		/// <summary>
		/// 章节背景
		/// </summary>
		[DisplayName("章节背景")]
		public string ChapterBg;

		/// <summary>
		/// 关卡分类
		/// </summary>
		[DisplayName("关卡分类")]
		public LevelChapter LevelCategory;

		/// <summary>
		/// 关卡范围
		/// </summary>
		[DisplayName("关卡Range")]
		public Range LevelRange;
	}
}
