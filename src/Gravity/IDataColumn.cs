/*
 * A column of table data that gives a value for a row index.
 */
namespace Gravity
{
	public interface IDataColumn<T>
	{
		T GetValue(long row);
	}
}
