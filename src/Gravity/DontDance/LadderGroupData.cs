using Gravity;
using Gravity.ExcelSerializer;

namespace Gravity.DontDance
{
	/// <summary>
	/// 天梯组数据
	/// </summary>
	public class LadderGroupData
	{
		/// <summary>
		/// 天梯组
		/// </summary>
		[DisplayName("天梯组")]
		public LadderTournamentGroup Group;

		/// <summary>
		/// UI专用 - 名字
		/// </summary>
		[DisplayName("名字")]
		public string Name;

		/// <summary>
		/// UI专用 - 奖杯图标
		/// </summary>
		[DisplayName("Icon")]
		public string IconName;

		/// <summary>
		/// 任务ID
		/// </summary>
		[DisplayName("任务ID")]
		public string MissionID;

		/// <summary>
		/// 天梯排名分组奖励
		/// </summary>
        [DisplayName("排名奖励")]
        public ObjectDataColumn<string> RankRewardColumn;
    }
}
