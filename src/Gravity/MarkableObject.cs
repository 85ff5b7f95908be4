/*
 * Base for objects that track changed fields as bits in an int mask. Each setter compares old and
 * new with object.Equals and, only on a real change, stores the value and sets bit fieldIndex. The
 * mask starts at -1 (every bit set), so all fields count as changed until something resets it
 * through IMarkable.DirtyFlags.
 */
using System;

namespace Gravity
{
	public class MarkableObject : IMarkable
	{
		protected int dirtyFlags = -1;

		int IMarkable.DirtyFlags
		{
			get => this.dirtyFlags;
			set => this.dirtyFlags = value;
		}

		protected bool SetProperty<T>(ref T storage, T value, int fieldIndex)
		{
			if (Equals(storage, value))
			{
				return false;
			}

			storage = value;
			// Example: fieldIndex 3 sets 0b1000. C# masks int shift counts to five bits, so an
			// index of 32 lands on bit 0.
			this.dirtyFlags |= 1 << fieldIndex;
			return true;
		}

		/// <summary>
		/// storage arrives as a copy, so this overload writes through updateAction instead of
		/// assigning.
		/// </summary>
		protected bool SetProperty<T>(T storage, T value, Action<T> updateAction, int fieldIndex)
		{
			if (Equals(storage, value))
			{
				return false;
			}

			updateAction(value);
			this.dirtyFlags |= 1 << fieldIndex;
			return true;
		}
	}
}
