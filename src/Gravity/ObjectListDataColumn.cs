/*
 * Stores one value per consecutive row from rowStart, so row r reads valueList[r - rowStart]. A
 * null list or an out-of-range index yields defaultValue.
 */
using System;
using System.Collections.Generic;

namespace Gravity
{
	public class ObjectListDataColumn<T> : IDataColumn<T> where T : class
	{
		public T defaultValue;
		public int rowStart;
		public List<T> valueList;

		public T GetValue(long row)
		{
			return GetValue((int)row);
		}

		/// <summary>
		/// Example: with rowStart 10 and three values, row 12 gives index 2, while row 13 or row 9
		/// gives defaultValue.
		/// </summary>
		public T GetValue(int row)
		{
			int realRow = row - this.rowStart;
			if (this.valueList == null)
			{
				return this.defaultValue;
			}

			if (realRow < 0 || realRow >= this.valueList.Count)
			{
				return this.defaultValue;
			}

			return this.valueList[realRow];
		}
	}
}
