/*
 * Exposes a row and item position pair; Reset places both at -1, before the first row and item.
 */
using System;
using System.Collections;

public partial class RangeEnumerable : IEnumerable, IDisposable
{
	private partial class RangeEnumerator : IEnumerator
	{
		public virtual int RowIndex
		{
			get
			{
				return rowIndex;
			}
		}

		public virtual int ItemIndex
		{
			get
			{
				return itemIndex;
			}
		}

		public virtual void Reset()
		{
			rowIndex = -1;
			itemIndex = -1;
		}
	}
}
