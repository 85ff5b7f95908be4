/*
 * Interpolates within row ranges. The first entry whose inclusive range holds the row supplies
 * start and end values, and t runs from 0 at rowStart to 1 at rowEnd. Subclasses provide the blend
 * for int and float, and rows outside every range fall back to defaultValue.
 */
using System;
using System.Collections.Generic;

namespace Gravity
{
	public abstract class LerpDataColumn<T> : IDataColumn<T> where T : struct
	{
		public class Entry
		{
			public int rowStart;
			public int rowEnd;
			public T startValue;
			public T endValue;
		}

		public T? defaultValue;
		public List<Entry> entryList;

		public T GetValue(long row)
		{
			Entry entry = null;
			if (this.entryList != null)
				entry = this.entryList.Find(x => (row >= x.rowStart && row <= x.rowEnd));

			if (entry != null)
			{
				// A one-row range would divide by zero, so it uses t = 0. Example: rowStart 10,
				// rowEnd 20, row 15 gives t = 5 / 10 = 0.5.
				float t = entry.rowEnd == entry.rowStart ? 0f : (row - entry.rowStart) / (float)(entry.rowEnd - entry.rowStart);
				return this.GetInterpolatedValue(entry.startValue, entry.endValue, t);
			}

			return this.defaultValue.Value;
		}

		protected abstract T GetInterpolatedValue(T start, T end, float t);
	}

	public class IntDataColumn : LerpDataColumn<int>
	{
		protected override int GetInterpolatedValue(int start, int end, float t)
		{
			// Math.Round rounds midpoints to even. For example, start 0, end 5, t 0.5 gives 2.5,
			// which rounds to 2.
			return (int)Math.Round((1 - t) * start + t * end);
		}
	}

	public class FloatDataColumn : LerpDataColumn<float>
	{
		protected override float GetInterpolatedValue(float start, float end, float t)
		{
			return (1 - t) * start + t * end;
		}
	}
}
