/*
 * The value-type counterpart of ObjectListDataColumn: row r reads valueList[r - rowStart], and the
 * long overload casts to int.
 */
using System;
using System.Collections.Generic;

namespace Gravity
{
	public class ListDataColumn<T> : IDataColumn<T> where T : struct
	{
		public T? defaultValue;
		public int rowStart;
		public List<T> valueList;

		public T GetValue(long row)
		{
			return GetValue((int)row);
		}

		public T GetValue(int row)
		{
			int realRow = row - this.rowStart;
			if (this.valueList == null)
			{
				return this.defaultValue.Value;
			}

			// Out-of-range rows fall back to defaultValue.Value, which throws
			// InvalidOperationException when no default was set.
			if (realRow < 0 || realRow >= this.valueList.Count)
			{
				return this.defaultValue.Value;
			}

			return this.valueList[realRow];
		}
	}
}
