using Gravity.ExcelSerializer;
using Gravity;

namespace Gravity.DontDance
{
	/// <summary>
	/// 舞蹈关卡数据
	/// </summary>
	public class DanceLevelData
	{

	}
}
