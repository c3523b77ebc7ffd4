/*
 * Wraps native lists and vertex arrays so .NET code can iterate them. NativeCollection holds a
 * pointer to a native list of 4-byte entries and forwards adds, merges, clears and membership
 * tests to Module1. Its enumerator owns a native cursor, which Dispose frees. VertexEnumerator and
 * Vertex3DEnumerator each allocate a 4-byte cursor seeded with the begin address of the owner's
 * vertex range at byte 72. Each MoveNext steps that cursor 16 or 24 bytes until it equals the end
 * address.
 */
using Solbetec.Geometry;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class NativeCollection : IList<GeometryBase>
{
	public unsafe NativeCollection(NativeCollection other)
	{
		// Copies only the pointer, so both collections work on the same native list.
		this.nativeList = other.nativeList;
	}

	public unsafe NativeCollection(NativeListHandle* list)
	{
		this.nativeList = list;
	}

	public unsafe NativeCollection Append(NativeCollection other)
	{
		// Returns this so that calls can be chained.
		Module1.AssignList(this.nativeList, other.nativeList);
		return this;
	}

	public unsafe NativeListHandle* native
	{
		get
		{
			return this.nativeList;
		}
	}

	public void Accept(ElementVisitor visitor)
	{
		// Each element comes from the collection's own enumerator and dispatches itself to the
		// visitor.
		foreach (GeometryBase element in this)
		{
			element.Accept(visitor);
		}
	}

	public unsafe void Merge(NativeIndexList* indices)
	{
		Module1.MergeList(this.nativeList, indices);
	}

	public unsafe void Merge(NativeLinkList* links)
	{
		Module1.MergeList(this.nativeList, links);
	}

	public unsafe void Attach(NativeListHandle* list)
	{
		// Overwrites the pointer and does nothing with the list that was held before.
		this.nativeList = list;
	}

	public unsafe NativeListHandle* GetNativePointer()
	{
		return this.nativeList;
	}

	public virtual unsafe int Count
	{
		get
		{
			NativeListHandle* list = this.nativeList;
			// Byte span shifted right by 2, four bytes per entry: begin 200 and end 212 give 3.
			return (*(int*)((byte*)list + 4) - *(int*)list) >> 2;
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

	public virtual unsafe void Add(GeometryBase value)
	{
		NativeListHandle* list = this.nativeList;
		// The element's native data is taken through DetachNative and then pushed into the list.
		NativeEntityData* entity = value.DetachNative();
		Module1.PushBackEntity((NativeSegmentList*)list, entity);
	}

	public virtual unsafe void Clear()
	{
		NativeListHandle* list = this.nativeList;
		// The elements are cleared first, and then the pointer storage is reset.
		Module1.ClearElements((NativeBuffer2*)list);
		Module1.ResetPointerVector((ChildListRef*)list);
	}

	public virtual unsafe bool Contains(GeometryBase value)
	{
		return Module1.ContainsEntity(this.nativeList, value.native);
	}

	public virtual IEnumerator<GeometryBase> GetEnumerator()
	{
		return new NativeEnumerator(this);
	}

	public virtual IEnumerator GetEnumeratorUntyped()
	{
		return new NativeEnumerator(this);
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.GetEnumeratorUntyped();
	}

	public partial class NativeEnumerator : IEnumerator<GeometryBase>
	{
		private unsafe void FreeNative()
		{
			Module1.Free((void*)this.cursor);
		}

		public unsafe NativeItemCursor* native
		{
			get
			{
				return this.cursor;
			}
		}

		protected virtual unsafe void Dispose5(bool disposing)
		{
			if (disposing)
			{
				Module1.Free((void*)this.cursor);
				this.cursor = null;
			}
		}

		public void Dispose()
		{
			this.Dispose5(true);
			GC.SuppressFinalize(this);
		}
	}
}

public partial class VertexBuffer : AttributedGeometry, IList<Vertex>
{
	public partial class VertexEnumerator : IEnumerator<Vertex>
	{
		public unsafe VertexEnumerator(VertexBuffer owner)
		{
			this.owner = owner;
			// Four bytes hold one 32-bit address, the cursor's position.
			NativeVertexCursor* allocated = (NativeVertexCursor*)Module1.Allocate(4u);
			bool constructed = false;
			NativeVertexCursor* created;
			try
			{
				if (allocated != null)
				{
					HandleRecord* vertices = (HandleRecord*)((byte*)this.owner.native + 72);
					*(int*)allocated = *(int*)vertices;
					created = allocated;
				}
				else
				{
					created = null;
				}
				// This is set only after the cursor is seeded, so if anything throws before that
				// point the finally block frees the allocation; a failed allocation leaves the
				// cursor null.
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					Module1.Free((void*)allocated);
				}
			}

			this.cursor = created;
			// Makes the first MoveNext stay on the begin address rather than step past the first
			// vertex.
			this.atStart = true;
		}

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

		public virtual unsafe bool MoveNext()
		{
			NativeVertexCursor* current;
			HandleRecord* vertices;
			if (this.atStart)
			{
				this.atStart = false;
			}
			else
			{
				HandleRecord* range = (HandleRecord*)((byte*)this.owner.native + 72);
				current = this.cursor;
				// Once the cursor reaches the end address it stops moving, so extra MoveNext calls
				// keep returning false.
				if (*(int*)current != *(int*)((byte*)range + 4))
				{
					*(int*)current += 16;
				}
			}
			vertices = (HandleRecord*)((byte*)this.owner.native + 72);
			// With begin 100 and end 132, the calls return true at 100, true at 116 and false at
			// 132.
			return *(int*)this.cursor != *(int*)((byte*)vertices + 4);
		}

		protected virtual unsafe void Dispose6(bool disposing)
		{
			if (disposing)
			{
				Module1.Free((void*)this.cursor);
				this.cursor = null;
			}
		}

		public void Dispose()
		{
			this.Dispose6(true);
			GC.SuppressFinalize(this);
		}
	}
}

public partial class Vertex3DBuffer : AttributedGeometry, IList<Vertex3D>
{
	public partial class Vertex3DEnumerator : IEnumerator<Vertex3D>
	{
		public unsafe Vertex3DEnumerator(Vertex3DBuffer owner)
		{
			this.owner = owner;
			NativeVertex3DCursor* allocated = (NativeVertex3DCursor*)Module1.Allocate(4u);
			bool constructed = false;
			NativeVertex3DCursor* created;
			try
			{
				if (allocated != null)
				{
					NativeIndexRange* vertices = (NativeIndexRange*)((byte*)this.owner.native + 72);
					*(int*)allocated = *(int*)vertices;
					created = allocated;
				}
				else
				{
					created = null;
				}
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					Module1.Free((void*)allocated);
				}
			}

			this.cursor = created;
			this.atStart = true;
		}

		private unsafe void FreeNative()
		{
			Module1.Free((void*)this.cursor);
		}

		public unsafe NativeVertex3DCursor* native
		{
			get
			{
				return this.cursor;
			}
		}

		public virtual unsafe bool MoveNext()
		{
			NativeVertex3DCursor* current;
			NativeIndexRange* vertices;
			if (this.atStart)
			{
				this.atStart = false;
			}
			else
			{
				NativeIndexRange* range = (NativeIndexRange*)((byte*)this.owner.native + 72);
				current = this.cursor;
				// Same stepping as in VertexEnumerator, but 24 bytes per three-double vertex.
				if (*(int*)current != *(int*)((byte*)range + 4))
				{
					*(int*)current += 24;
				}
			}
			vertices = (NativeIndexRange*)((byte*)this.owner.native + 72);
			return *(int*)this.cursor != *(int*)((byte*)vertices + 4);
		}

		protected virtual unsafe void Dispose7(bool disposing)
		{
			if (disposing)
			{
				Module1.Free((void*)this.cursor);
				this.cursor = null;
			}
		}

		public void Dispose()
		{
			this.Dispose7(true);
			GC.SuppressFinalize(this);
		}
	}
}
