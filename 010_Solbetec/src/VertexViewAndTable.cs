/*
 * Views a native table of rows as nested lists of 2D vertices. NativeVertexTable reads its rows as
 * 16-byte records between a begin and end address and hands out one VertexView per row. Each row
 * starts with its own begin and end pair for 16-byte X and Y vertices. Views never free their
 * rows, while the table frees its native storage on Release only when it was built as the owner.
 */
using Solbetec.Geometry;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

public partial class VertexView : IList<Vertex>
{
	public unsafe VertexView(NativeTable.NativeRow* row)
	{
		// The view stores only the row pointer; the row stays owned by the table that holds it.
		this.row = row;
	}

	public unsafe void Attach(NativeTable.NativeRow* row)
	{
		this.row = row;
	}

	public unsafe NativeTable.NativeRow* native
	{
		get
		{
			return this.row;
		}
	}

	public unsafe bool GC_flag
	{
		get
		{
			// Reads byte 12 of the row; any nonzero value reads as true.
			return *(byte*)((byte*)this.row + 12) != 0;
		}
		set
		{
			*(bool*)((byte*)this.row + 12) = value;
		}
	}

	public virtual unsafe int Count
	{
		get
		{
			NativeTable.NativeRow* vertices = this.row;
			// Byte span divided by 16, one X and Y pair per vertex. Begin 100 and
			// end 148 gives 3.
			return (*(int*)((byte*)vertices + 4) - *(int*)vertices) >> 4;
		}
	}

	public virtual object SyncRoot
	{
		get
		{
			return this;
		}
	}

	public virtual bool IsReadOnly
	{
		get
		{
			return false;
		}
	}

	[IndexerName("Item")]
	public virtual unsafe Vertex this[int index]
	{
		set
		{
			if (index >= 0)
			{
				NativeTable.NativeRow* vertices = this.row;
				// A negative index, or one at or past Count, reaches the throw below.
				if (index < (*(int*)((byte*)vertices + 4) - *(int*)vertices) >> 4)
				{
					// The slot address is begin plus index times 16. X goes at offset 0 and
					// Y at 8.
					NativeSlot2* slot = (NativeSlot2*)(index * 16 + *(int*)vertices);
					double latitude = value.X;
					double longitude = value.Y;
					*(double*)slot = latitude;
					*(double*)((byte*)slot + 8) = longitude;
					return;
				}
			}
			throw new ArgumentOutOfRangeException("index");
		}
	}

	public virtual unsafe void Clear()
	{
		// The row pointer is passed as the vertex range itself, because the row begins with that
		// begin and end pair.
		Module1.ResetVectorEnd((HandleRecord*)this.row);
	}

	public virtual IEnumerator<Vertex> GetEnumerator()
	{
		return new VertexEnumerator(this);
	}

	public virtual IEnumerator GetEnumeratorUntyped()
	{
		return new VertexEnumerator(this);
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.GetEnumeratorUntyped();
	}

	public partial class VertexEnumerator : IEnumerator<Vertex>
	{
		private unsafe void FreeNative()
		{
			Module1.Free((void*)this.cursor);
		}

		public unsafe NativeVertexCursor* native
		{
			get
			{
				return this.cursor;
			}
		}

		protected virtual unsafe void Dispose10(bool disposing)
		{
			if (disposing)
			{
				Module1.Free((void*)this.cursor);
				this.cursor = null;
			}
		}

		public void Dispose()
		{
			this.Dispose10(true);
			GC.SuppressFinalize(this);
		}
	}
}

public partial class NativeVertexTable : IDisposable
{
	public unsafe NativeVertexTable(NativeTable* table, NonOwningMarker marker)
	{
		this.table = table;
		// The marker argument only selects this overload, and a table built this way is never
		// destroyed by Release.
		this.owned = false;
	}

	public unsafe NativeVertexTable(NativeTable* table)
	{
		this.table = table;
		this.owned = true;
	}

	private void Destroy()
	{
		this.Release();
	}

	private unsafe void Release()
	{
		// Non-owning tables skip this block; owned ones destroy and free the table and then null
		// the pointer, so a second Release does nothing.
		if (this.owned)
		{
			NativeTable* table = this.table;
			if (table != null)
			{
				// Destruction runs before Free, so the table's contents are torn down while its
				// memory is still valid.
				Module1.DestroyTable((NativeTableOwner*)table);
				Module1.Free((void*)table);
				this.table = null;
			}
		}
	}

	public unsafe NativeTable* native
	{
		get
		{
			return this.table;
		}
	}

	public virtual unsafe int Count
	{
		get
		{
			NativeTable* rows = this.table;
			// Rows are 16 bytes each: begin 2000 and end 2048 give 3 rows.
			return (*(int*)((byte*)rows + 4) - *(int*)rows) >> 4;
		}
	}

	public virtual object SyncRoot
	{
		get
		{
			return this;
		}
	}

	public virtual bool IsReadOnly
	{
		get
		{
			return false;
		}
	}

	[IndexerName("Item")]
	public virtual unsafe VertexView this[int index]
	{
		get
		{
			if (index >= 0)
			{
				NativeTable* rows = this.table;
				if (index < (*(int*)((byte*)rows + 4) - *(int*)rows) >> 4)
				{
					// The row address is begin plus index times 16, so index 2 with begin 2000
					// gives a view over 2032.
					return new VertexView((NativeTable.NativeRow*)(index * 16 + *(int*)rows));
				}
			}
			throw new ArgumentOutOfRangeException("index");
		}
	}

	public virtual void Add(VertexView value)
	{
	}

	public virtual void Clear()
	{
	}

	public virtual bool Contains(VertexView value)
	{
		return false;
	}

	public virtual int IndexOf(VertexView value)
	{
		return -1;
	}

	public virtual void Insert(int index, VertexView value)
	{
	}

	public virtual bool Remove(VertexView value)
	{
		return false;
	}

	public virtual void RemoveAt(int index)
	{
	}

	public virtual void CopyTo(VertexView[] destination, int index)
	{
	}

	public virtual IEnumerator<VertexView> GetEnumerator()
	{
		return new ViewEnumerator(this);
	}

	public virtual IEnumerator GetEnumeratorUntyped()
	{
		return new ViewEnumerator(this);
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.GetEnumeratorUntyped();
	}

	[HandleProcessCorruptedStateExceptions]
	protected virtual void Dispose11(bool disposing)
	{
		this.Release();
	}

	public void Dispose()
	{
		this.Dispose11(true);
		GC.SuppressFinalize(this);
	}

	public class NonOwningMarker
	{
		public NonOwningMarker()
		{
		}
	}

	public partial class ViewEnumerator
	{
		private unsafe void FreeNative()
		{
			Module1.Free((void*)this.cursor);
		}

		public unsafe NativeViewCursor* native
		{
			get
			{
				return this.cursor;
			}
		}

		public virtual unsafe VertexView Current
		{
			get
			{
				// The cursor holds the current row's address, which is wrapped in a new view on
				// each read.
				return new VertexView((NativeTable.NativeRow*)(*(int*)this.cursor));
			}
			set
			{
			}
		}

		protected virtual unsafe void Dispose12(bool disposing)
		{
			if (disposing)
			{
				Module1.Free((void*)this.cursor);
				this.cursor = null;
			}
		}

		public void Dispose()
		{
			this.Dispose12(true);
			GC.SuppressFinalize(this);
		}
	}
}
