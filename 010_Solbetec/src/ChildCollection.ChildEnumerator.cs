/*
 * Manages the native cursor of ChildEnumerator: native exposes it, and Dispose frees it with
 * Module1.Free and sets it to null, while a call to Dispose4 with false frees nothing.
 */
using System;
using System.Collections.Generic;

public partial class ChildCollection : RecordBase, IList<RecordBase>
{
	public partial class ChildEnumerator : IEnumerator<RecordBase>
	{
		private unsafe void FreeNative()
		{
			Module1.Free((void*)this.cursor);
		}

		public unsafe NativeChildCursor* native
		{
			get
			{
				return this.cursor;
			}
		}

		protected virtual unsafe void Dispose4(bool disposing)
		{
			if (disposing)
			{
				Module1.Free((void*)this.cursor);
				this.cursor = null;
			}
		}

		public void Dispose()
		{
			this.Dispose4(true);
			GC.SuppressFinalize(this);
		}
	}
}
