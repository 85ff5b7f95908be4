/*
 * Holds one level's clue configuration, read by column display name: a clue count and three clue
 * text fields.
 */
using Gravity.ExcelSerializer;

namespace Gravity.DontDance
{
	/// <summary>
	/// 提供给舞蹈关卡的线索列表
	/// </summary>
	public class ClueData {
		[DisplayName("关卡数")]
		public int level;
		[DisplayName("提示数")]
		public int clueNum;
		[DisplayName("提示一")]
		public string firstClue;
		[DisplayName("提示二")]
		public string secondClue;
		[DisplayName("提示三")]
		public string thirdClue;
	}
}
