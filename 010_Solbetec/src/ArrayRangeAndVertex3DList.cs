/*
 * Wraps two native range records as .NET collections and passes each record pointer, with an
 * optional parent, on to RecordBase. ArrayRange takes its count as stored at byte 96 of its record
 * and iterates through ItemCursor, whose Current turns each cursor position into a PathNode.
 * Vertex3DList reads a begin and end address pair at byte 92 and treats the span between them as
 * 24-byte points of three doubles. Accept sends an ArrayRange to VisitArea and a Vertex3DList to
 * VisitPointCloud. Addresses are read and written as 32-bit ints throughout.
 */
using Solbetec.Geometry;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public partial class ArrayRange : RecordBase
{
	public unsafe ArrayRange(NativeRange* range, RecordBase parent) : base((BindingSet*)range, parent)
	{
	}

	public unsafe ArrayRange(NativeRange* range) : base((BindingSet*)range)
	{
	}

	public unsafe NativeRange* native
	{
		get
		{
			return (NativeRange*)this.nativeHandle;
		}
	}

	public override void Accept(GeometryVisitor visitor)
	{
		visitor.VisitArea(this);
	}

	public virtual unsafe int Count
	{
		get
		{
			// The count is read as stored, not derived from a begin and end pair as in
			// Vertex3DList.
			return *(int*)((byte*)this.nativeHandle + 96);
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

	public virtual unsafe void Clear()
	{
		// Clear hands the header at byte 92 to Module1.ClearRange; Count reads from four bytes
		// past the start of that header.
		Module1.ClearRange((NativeRangeHeader*)((byte*)this.nativeHandle + 92));
	}

	public virtual bool Contains(PathNode value)
	{
		return false;
	}

	public virtual int IndexOf(PathNode value)
	{
		return -1;
	}

	public virtual IEnumerator<PathNode> GetEnumerator()
	{
		return new ItemCursor(this);
	}

	public virtual IEnumerator GetEnumeratorUntyped()
	{
		return new ItemCursor(this);
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.GetEnumeratorUntyped();
	}

	public partial class ItemCursor
	{
		private unsafe void FreeNative()
		{
			Module1.Free((void*)this.cursor);
		}

		public unsafe NativeRangeCursor* native
		{
			get
			{
				return this.cursor;
			}
		}

		public virtual unsafe PathNode Current
		{
			get
			{
				// The cursor holds the address of the current element, and the PathNode handle
				// sits 8 bytes past it, so an element at 5000 yields a handle at 5008.
				return new PathNode((NativePathHandle*)(*(int*)this.cursor + 8));
			}
		}

		protected virtual unsafe void Dispose3(bool disposing)
		{
			// Only an explicit Dispose frees the cursor; it is then set to null so native returns
			// null afterwards.
			if (disposing)
			{
				Module1.Free((void*)this.cursor);
				this.cursor = null;
			}
		}

		public void Dispose()
		{
			this.Dispose3(true);
			GC.SuppressFinalize(this);
		}
	}
}

public partial class Vertex3DList : RecordBase, IList<Vertex3D>
{
	public unsafe Vertex3DList(NativeVertex3DRange* range, RecordBase parent) : base((BindingSet*)range, parent)
	{
	}

	public unsafe Vertex3DList(NativeVertex3DRange* range) : base((BindingSet*)range)
	{
	}

	public unsafe NativeVertex3DRange* native
	{
		get
		{
			return (NativeVertex3DRange*)this.nativeHandle;
		}
	}

	public override void Accept(GeometryVisitor visitor)
	{
		visitor.VisitPointCloud(this);
	}

	public virtual unsafe int Count
	{
		get
		{
			NativeIndexRange* vertices = (NativeIndexRange*)((byte*)this.nativeHandle + 92);
			// Byte span divided by 24, three doubles per point: begin 1000 and end 1072 give 3.
			return (*(int*)((byte*)vertices + 4) - *(int*)vertices) / 24;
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
	public virtual unsafe Vertex3D this[int index]
	{
		set
		{
			// A negative index, or one at or past Count, skips the write and reaches the throw
			// below.
			if (index >= 0)
			{
				BindingSet* handle = this.nativeHandle;
				NativeVertex3DRange* range = (NativeVertex3DRange*)handle;
				if (index < (*(int*)((byte*)range + 92 + 4) - *(int*)((byte*)range + 92)) / 24)
				{
					// The point address is begin plus index times 24. X, Y and
					// Z go at offsets 0, 8 and 16.
					NativeRecord* vertex = (NativeRecord*)(index * 24 + *(int*)((byte*)handle + 92));
					double latitude = value.X;
					double longitude = value.Y;
					double height = value.Z;
					*(double*)vertex = latitude;
					*(double*)((byte*)vertex + 8) = longitude;
					*(double*)((byte*)vertex + 16) = height;
					return;
				}
			}
			throw new ArgumentOutOfRangeException("index");
		}
	}

	public virtual unsafe void Clear()
	{
		Module1.ClearRangeEnd((NativeIndexRange*)((byte*)this.nativeHandle + 92));
	}

	public virtual IEnumerator<Vertex3D> GetEnumerator()
	{
		return this.Enumerate();
	}

	public virtual IEnumerator GetEnumeratorUntyped()
	{
		return this.Enumerate();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.GetEnumeratorUntyped();
	}
}
