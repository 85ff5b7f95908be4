using System;
using System.Collections.Generic;
using Gravity;
using Gravity.ExcelSerializer;

namespace Gravity.DontDance
{
	/// <summary>
	/// 邮件模版数据
	/// </summary>
	public class MailTemplateData
	{
		/// <summary>
		/// 模板ID
		/// </summary>
		[DisplayName("模板ID")]
		public string TemplateID;

		/// <summary>
		/// 邮件类型
		/// </summary>
		[DisplayName("类型")]
		public MailType Type;

		/// <summary>
		/// 正文类型
		/// </summary>
		[DisplayName("正文类型")]
		public MailContentType ContentType;

		/// <summary>
		/// 失效类型
		/// </summary>
		[DisplayName("失效类型")]
		public MailExpireType ExpireType;

		/// <summary>
		/// 失效时间
		/// </summary>
		[DisplayName("失效时间")]
		public TimeSpan ExpireTimeSpan;

		/// <summary>
		/// 失效日期
		/// </summary>
		[DisplayName("失效日期")]
		public DateTime ExpireDateTime;

		/// <summary>
		/// 标题
		/// </summary>
		[DisplayName("标题")]
		public string Title;

		/// <summary>
		/// 正文
		/// </summary>
		[DisplayName("正文")]
		public string Content;

		/// <summary>
		/// 奖励
		/// </summary>
		[DisplayName("奖励列表")]
		public List<Reward> Rewards;
	}
}
