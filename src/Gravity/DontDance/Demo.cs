/*
 * Declares an empty class whose constructor does nothing and which holds no state.
 */
using Gravity;
using Gravity.ExcelSerializer;

namespace Gravity.DontDance
{
	public class Demo
	{
		public Demo()
		{
		}
	}
}
