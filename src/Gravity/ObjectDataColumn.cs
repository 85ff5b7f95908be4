/*
 * Reference-type version of the range lookup. The first entry whose inclusive range contains the
 * row wins, and otherwise defaultValue, which may be null, is returned.
 */
using System.Collections.Generic;

namespace Gravity
{
	public class ObjectDataColumn<T> : IDataColumn<T> where T : class
	{
		public class Entry
		{
			public int rowStart;
			public int rowEnd;
			public T value;
		}

		public T defaultValue;
		public List<Entry> entryList;

		public T GetValue(long row)
		{
			Entry entry = null;
			if (this.entryList != null)
				entry = this.entryList.Find(x => (row >= x.rowStart && row <= x.rowEnd));

			return entry != null ? entry.value : this.defaultValue;
		}
	}
}
