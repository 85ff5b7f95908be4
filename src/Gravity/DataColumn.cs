/*
 * Maps a row to a value by taking the first entry whose inclusive range contains it, so
 * overlapping ranges resolve in list order.
 */
using System.Collections.Generic;

namespace Gravity
{
	public class DataColumn<T> : IDataColumn<T> where T : struct
	{
		public class Entry
		{
			public int rowStart;
			public int rowEnd;
			public T value;
		}

		public T? defaultValue;
		public List<Entry> entryList;

		public T GetValue(long row)
		{
			Entry entry = null;
			if (this.entryList != null)
				entry = this.entryList.Find(x => (row >= x.rowStart && row <= x.rowEnd));

			// With no matching entry and a null defaultValue, .Value throws
			// InvalidOperationException.
			return entry != null ? entry.value : this.defaultValue.Value;
		}
	}
}
