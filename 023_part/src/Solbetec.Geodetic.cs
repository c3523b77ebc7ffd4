/*
 * Wraps raw pointers to native structures in managed classes. NativeObject and its subclasses hold
 * a pointer plus an ownership flag, chosen by which constructor is called. NativeList reads a
 * begin/end pair stored in its native header to count and copy 4-byte element pointers into
 * non-owning wrappers. NativeBuffer and NativeViewport allocate a 48-byte native block of six
 * doubles and free it on Dispose. NativeTopologyOwner allocates a 16-byte native block in its
 * constructors and gives it back if construction throws. NativeShape checks its handle for null
 * before each native call and builds viewports from scene nodes reached through it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
[UnsafeValueType]
public struct NativeBlock
{
	/// <summary>
	/// The ints at byte offsets 16 and 20 are zeroed before the target is passed to the two
	/// Module1.a calls, so those calls see them cleared rather than holding leftover memory.
	/// </summary>
	public static unsafe void CopyConstruct(NativeBlock* target, NativeBlock* source)
	{
		*(int*)((byte*)target + 16) = 0;
		*(int*)((byte*)target + 20) = 0;
		Module1.a(target, false, 0u);
		Module1.a(target, source, 0u, uint.MaxValue);
	}

	public static unsafe void Destruct(NativeBlock* target)
	{
		Module1.a(target, true, 0u);
	}
}

[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct NativeSlot
{
	public static unsafe void Destruct(NativeSlot* target)
	{
	}
}

public partial class NativeObject : ICloneable, IDisposable
{
	protected unsafe NativeObjectHandle* NativePointer;
	protected bool OwnsHandle;

	/// <summary>
	/// The int's value is ignored. Passing any value picks this overload, which wraps the pointer
	/// with OwnsHandle false; the one-argument overload sets it true.
	/// </summary>
	public unsafe NativeObject(NativeObjectHandle* pointer, int unowned)
	{
		NativePointer = pointer;
		OwnsHandle = false;
	}

	public unsafe NativeObject(NativeObjectHandle* pointer)
	{
		NativePointer = pointer;
		OwnsHandle = true;
	}

	public Solbetec.Geometry.Vertex3D TransformPoint(Solbetec.Geometry.Vertex3D point)
	{
		return hm(point);
	}

	public unsafe NativeObjectHandle* Pointer
	{
		get { return NativePointer; }
	}

	public void DisownHandle()
	{
		OwnsHandle = false;
	}

	[HandleProcessCorruptedStateExceptions]
	protected virtual void ReleaseUnmanaged(bool disposing)
	{
		a();
	}

	public void Dispose()
	{
		ReleaseUnmanaged(true);
		// Runs after ReleaseUnmanaged so the GC does not also finalize an object whose native side
		// has already been released.
		GC.SuppressFinalize(this);
	}
}

public partial class NativeList : NativeObject, IList<NativeObject>
{
	public unsafe NativeList(NativeListHeader* header, int unowned) : base((NativeObjectHandle*)header, unowned)
	{
	}

	public unsafe NativeList(NativeListHeader* header) : base((NativeObjectHandle*)header)
	{
	}

	public virtual unsafe int Count
	{
		get
		{
			// The header keeps a begin pointer at offset 4 and an end pointer at offset 8, each 32
			// bits wide. Their byte gap shifted right by 2 is the number of 4-byte entries. For
			// example, begin 1000 and end 1012 gives 12 >> 2 = 3.
			NativeRange* range = (NativeRange*)((byte*)NativePointer + 4);
			return (*(int*)((byte*)range + 4) - *(int*)range) >> 2;
		}
	}

	public virtual object SyncRoot
	{
		get { return this; }
	}

	public virtual bool IsReadOnly
	{
		get { return false; }
	}

	public virtual unsafe void CopyTo(NativeObject[] Dest, int arrayIndex)
	{
		// Each copy is built with the non-owning constructor, so the array's wrappers never own
		// the list's elements. The begin pointer and the elements are 32-bit, as the x86 layout
		// holds them. Every element is copied, from Dest[arrayIndex] on.
		int* items = (int*)*(int*)((byte*)NativePointer + 4);
		// Count is read again on every pass. Dest must have room for arrayIndex + Count entries,
		// or the array store throws IndexOutOfRangeException.
		for (int index = 0; index < Count; index++)
		{
			Dest[arrayIndex + index] = new NativeObject((NativeObjectHandle*)items[index], 0);
		}
	}

	public virtual IEnumerator GetNonGenericEnumerator()
	{
		return GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetNonGenericEnumerator();
	}

	public virtual IEnumerator<NativeObject> GetEnumerator()
	{
		// Borrowing wrappers of the elements as they stand now, as CopyTo gives them.
		NativeObject[] items = new NativeObject[Count];
		CopyTo(items, 0);
		return ((IEnumerable<NativeObject>)items).GetEnumerator();
	}

	public virtual NativeObject this[int index]
	{
		// Only a setter is declared here. It hands the index and wrapper to a(index, value).
		set { a(index, value); }
	}

	public virtual unsafe void Add(NativeObject item)
	{
		// Only the item's raw pointer reaches the native list. The item's OwnsHandle flag is not
		// changed here.
		Module1.a((NativeListHeader*)NativePointer, item.Pointer);
	}

	public virtual unsafe void Clear()
	{
		Module1.a((NativeListHeader*)NativePointer);
	}

	/// <summary>
	/// Same arithmetic as Count, but not virtual, so an override of Count does not change what this
	/// returns.
	/// </summary>
	protected unsafe int GetElementCount()
	{
		NativeRange* range = (NativeRange*)((byte*)NativePointer + 4);
		return (*(int*)((byte*)range + 4) - *(int*)range) >> 2;
	}
}

public class NativeBuffer : IDisposable
{
	private unsafe NativeBufferData* data;

	public unsafe NativeBuffer()
	{
		data = (NativeBufferData*)Module1.a(48u);
	}

	public unsafe NativeBufferData* Data
	{
		get { return data; }
	}

	public unsafe double this[int row, int column]
	{
		// The block is read column-major with two rows, so the slot is column * 2 + row. For
		// example, row 1 and column 2 give slot 5, at byte 40. The 48-byte block holds six
		// doubles, so rows 0–1 and columns 0–2 stay inside it; no bounds check is made.
		get { return ((double*)data)[column * 2 + row]; }
		set { ((double*)data)[column * 2 + row] = value; }
	}

	protected virtual unsafe void Release(bool disposing)
	{
		// The block is freed only when disposing is true, which is the value Dispose passes.
		if (disposing)
		{
			Module1.c((void*)data);
		}
	}

	public void Dispose()
	{
		Release(true);
		GC.SuppressFinalize(this);
	}
}

public class NativeEdge : NativeObject
{
	public unsafe NativeEdge(NativeShapeRef* edge, int unowned) : base((NativeObjectHandle*)edge, unowned)
	{
	}

	public unsafe NativeEdge(NativeShapeRef* edge) : base((NativeObjectHandle*)edge)
	{
	}
}

public partial class NativeTopologyOwner : ICloneable, IDisposable
{
	private unsafe NativeTopology* topology;

	public unsafe NativeTopologyOwner(NativeTopology* source)
	{
		topology = null;
		bnj(source);
	}

	public unsafe NativeTopologyOwner(NativeTopologyOwner source)
	{
		topology = null;
		// A null source leaves topology null and allocates nothing.
		if (source != null)
		{
			NativeTopology* memory = (NativeTopology*)Module1.a(16u);
			bool constructed = false;
			try
			{
				if (memory != null)
				{
					// A source with a topology leads to Module1.a(memory, source.topology). A
					// source without one leads to Module1.b(memory), as in the parameterless
					// constructor. If allocation returned null, topology stays null.
					topology = source.topology != null ? Module1.a(memory, source.topology) : Module1.b(memory);
				}
				constructed = true;
			}
			finally
			{
				// constructed is still false only if the call above threw. The finally block then
				// frees the 16 bytes before the exception leaves the constructor.
				if (!constructed)
				{
					Module1.c((void*)memory);
				}
			}
		}
	}

	public unsafe NativeTopologyOwner()
	{
		topology = null;
		NativeTopology* memory = (NativeTopology*)Module1.a(16u);
		bool constructed = false;
		try
		{
			if (memory != null)
			{
				topology = Module1.b(memory);
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				Module1.c((void*)memory);
			}
		}
	}

	public unsafe void Free()
	{
		NativeTopology* current = topology;
		if (current != null)
		{
			Module1.a(current);
		}
	}

	public virtual object Clone()
	{
		return new NativeTopologyOwner(this);
	}

	public unsafe NativeTopology* Topology
	{
		get { return topology; }
		// The current pointer and the new value go to Module1.b. The field itself is not
		// reassigned in this setter.
		set { Module1.b(topology, value); }
	}

	[HandleProcessCorruptedStateExceptions]
	protected virtual void Release(bool disposing)
	{
		a();
	}

	public void Dispose()
	{
		Release(true);
		GC.SuppressFinalize(this);
	}
}

public partial class NativeShape : ICloneable, IDisposable
{
	protected unsafe NativeShapeData* Handle;

	public unsafe void Free()
	{
		NativeShapeData* shape = Handle;
		// Module1.d is the same test IsAttached uses, so Module1.a is reached only when the handle
		// is non-null and IsAttached would return false.
		if (shape != null && !Module1.d(shape))
		{
			Module1.a(Handle);
		}
	}

	public unsafe void Attach(NativeTopologyOwner owner)
	{
		NativeShapeData* shape = Handle;
		if (shape != null)
		{
			// The order is: first the same call Destroy makes, then Module1.a with the owner's
			// topology when both are present, then Free. Free acts only if the shape does not
			// report itself attached afterwards. A null owner skips the middle step.
			Module1.b(shape);
		}
		if (Handle != null && owner != null)
		{
			Module1.a(Handle, owner.Topology);
		}
		Free();
	}

	public unsafe void Destroy()
	{
		NativeShapeData* shape = Handle;
		if (shape != null)
		{
			Module1.b(shape);
		}
	}

	public unsafe bool IsAttached()
	{
		NativeShapeData* shape = Handle;
		return shape != null && Module1.d(shape);
	}

	public virtual object Clone()
	{
		return new NativeShape(this);
	}

	public unsafe void Reset()
	{
		NativeShapeData* shape = Handle;
		if (shape != null)
		{
			Module1.a(shape);
		}
	}

	public unsafe void SetFlags(bool first, bool second, bool third, bool fourth, bool fifth)
	{
		NativeShapeData* shape = Handle;
		if (shape != null)
		{
			// The fifth flag is passed as an int, 1 or 0, while the other four stay bool.
			Module1.b(shape, first, second, third, fourth, fifth ? 1 : 0);
		}
	}

	public unsafe void SetFlags(bool value)
	{
		NativeShapeData* shape = Handle;
		if (shape != null)
		{
			// Same as SetFlags(value, false, false, true, true).
			Module1.b(shape, value, false, false, true, 1);
		}
	}

	public unsafe void UpdateFlags(bool first, bool second, bool third, bool fourth, bool fifth)
	{
		NativeShapeData* shape = Handle;
		if (shape != null)
		{
			Module1.a(shape, first, second, third, fourth, fifth ? 1 : 0);
		}
	}

	public unsafe void UpdateFlags(bool value)
	{
		NativeShapeData* shape = Handle;
		if (shape != null)
		{
			// Same as UpdateFlags(value, false, false, true, true).
			Module1.a(shape, value, false, false, true, 1);
		}
	}

	public unsafe void ApplyMaskHigh()
	{
		NativeShapeData* shape = Handle;
		if (shape != null)
		{
			// Differs from ApplyMaskLow only in the first value passed, 512 here against 256
			// there.
			Module1.a(shape, (ushort)512, (ushort)0);
		}
	}

	public unsafe void ApplyMaskLow()
	{
		NativeShapeData* shape = Handle;
		if (shape != null)
		{
			Module1.a(shape, (ushort)256, (ushort)0);
		}
	}

	public unsafe double GetFactorX()
	{
		NativeShapeData* shape = Handle;
		if (shape != null)
		{
			return Module1.bnc(shape);
		}
		// A null handle yields 1 rather than throwing. GetFactorY and GetFactorZ do the same.
		return 1d;
	}

	public unsafe double GetFactorY()
	{
		NativeShapeData* shape = Handle;
		if (shape != null)
		{
			return Module1.bnd(shape);
		}
		return 1d;
	}

	public unsafe double GetFactorZ()
	{
		NativeShapeData* shape = Handle;
		if (shape != null)
		{
			return Module1.bne(shape);
		}
		return 1d;
	}

	public Solbetec.Geometry.Vertex3D Transform(Solbetec.Geometry.Vertex3D point)
	{
		return a(point.X, point.Y, point.Z);
	}

	public Solbetec.Geometry.Vertex3D InverseTransform(Solbetec.Geometry.Vertex3D point)
	{
		return b(point.X, point.Y, point.Z);
	}

	public unsafe NativeShapeData* ShapePointer
	{
		get { return Handle; }
	}

	public unsafe NativeViewport PrimaryViewport
	{
		get
		{
			NativeViewport viewport = null;
			NativeShapeData* shape = Handle;
			if (shape != null)
			{
				// The address at offset 4 of the shape data is treated as a NativeTopology and
				// asked for entry 0. If the layer or the node comes back null, the property
				// returns null.
				NativeLayer* layer = Module1.a((NativeTopology*)((byte*)shape + 4), 0);
				if (layer != null)
				{
					NativeSceneNode* node = Module1.a(layer);
					if (node != null)
					{
						// The viewport data lies 248 bytes into the scene node. NativeViewport
						// copies it, so the caller must dispose the result and it does not follow
						// later changes to the node.
						viewport = new NativeViewport((NativeViewportData*)((byte*)node + 248));
					}
				}
			}
			return viewport;
		}
	}

	public unsafe NativeViewport SecondaryViewport
	{
		get
		{
			NativeViewport viewport = null;
			NativeShapeData* shape = Handle;
			if (shape != null)
			{
				NativeLayer* layer = Module1.a((NativeTopology*)((byte*)shape + 4), 0);
				if (layer != null)
				{
					// Follows the same path as PrimaryViewport, except that the node comes from
					// Module1.bng instead of Module1.a.
					NativeSceneNode* node = Module1.bng(layer);
					if (node != null)
					{
						viewport = new NativeViewport((NativeViewportData*)((byte*)node + 248));
					}
				}
			}
			return viewport;
		}
	}

	[HandleProcessCorruptedStateExceptions]
	protected virtual void ReleaseUnmanaged(bool disposing)
	{
		a();
	}

	public void Dispose()
	{
		ReleaseUnmanaged(true);
		GC.SuppressFinalize(this);
	}
}

public class Placeholder
{
}

public class NativeViewport : IDisposable
{
	private unsafe NativeViewportData* data;

	/// <summary>
	/// Keeps its own copy of the viewport, which lies inside a scene node, so Release frees only
	/// that copy.
	/// </summary>
	public unsafe NativeViewport(NativeViewportData* source)
	{
		data = (NativeViewportData*)Module1.a(48u);
		*data = *source;
	}

	public unsafe NativeViewportData* Data
	{
		get { return data; }
	}

	public unsafe double GetCoordinateY()
	{
		// Offsets 24, 32 and 40 are doubles 3, 4 and 5 of the 48-byte copy, read as X, Y and Z.
		return *(double*)((byte*)data + 32);
	}

	public unsafe double GetCoordinateZ()
	{
		return *(double*)((byte*)data + 40);
	}

	public unsafe double GetCoordinateX()
	{
		return *(double*)((byte*)data + 24);
	}

	protected virtual unsafe void Release(bool disposing)
	{
		if (disposing)
		{
			// Frees only the copy made in the constructor, never the scene node's own data.
			Module1.c((void*)data);
		}
	}

	public void Dispose()
	{
		Release(true);
		GC.SuppressFinalize(this);
	}
}

public class NativeCurve : NativeObject
{
	/// <summary>
	/// The int's value is dropped and 0 is passed on, so this overload always builds a non-owning
	/// wrapper. The same holds for NativeSurface, NativeSolid, NativeSketch and NativeBody.
	/// </summary>
	public unsafe NativeCurve(NativeCurveRef* curve, int unowned) : base((NativeObjectHandle*)curve, 0)
	{
	}

	public unsafe NativeCurve(NativeCurveRef* curve) : base((NativeObjectHandle*)curve)
	{
	}
}

public class NativeSurface : NativeObject
{
	public unsafe NativeSurface(NativeSurfaceRef* surface, int unowned) : base((NativeObjectHandle*)surface, 0)
	{
	}

	public unsafe NativeSurface(NativeSurfaceRef* surface) : base((NativeObjectHandle*)surface)
	{
	}
}

public partial class NativeListOwner : NativeObject
{
	private unsafe NativeListHeader* list;

	public virtual unsafe void Clear()
	{
		Module1.a(list);
	}

	[HandleProcessCorruptedStateExceptions]
	protected override void ReleaseUnmanaged(bool disposing)
	{
		// The finally block makes NativeObject's release run even when a() throws.
		try
		{
			a();
		}
		finally
		{
			base.ReleaseUnmanaged(disposing);
		}
	}
}

public class NativeSolid : NativeObject
{
	public unsafe NativeSolid(NativeSolidRef* solid, int unowned) : base((NativeObjectHandle*)solid, 0)
	{
	}

	public unsafe NativeSolid(NativeSolidRef* solid) : base((NativeObjectHandle*)solid)
	{
	}
}

public class NativeSketch : NativeObject
{
	public unsafe NativeSketch(NativeSketchRef* sketch, int unowned) : base((NativeObjectHandle*)sketch, 0)
	{
	}

	public unsafe NativeSketch(NativeSketchRef* sketch) : base((NativeObjectHandle*)sketch)
	{
	}
}

public class EmptyMarker
{
}

public class NativeBody : NativeObject
{
	public unsafe NativeBody(NativeBodyRef* body, int unowned) : base((NativeObjectHandle*)body, 0)
	{
	}

	public unsafe NativeBody(NativeBodyRef* body) : base((NativeObjectHandle*)body)
	{
	}
}

public enum SlotKind
{
	Index0 = 0,
	Index1 = 1,
	Index2 = 2,
	Index3 = 3,
	Index4 = 4,
	Index5 = 5,
	Index6 = 6,
	Index7 = 7,
	Index8 = 8,
	Index9 = 9,
	Index10 = 10,
	Index11 = 11,
	Index12 = 12,
	Index13 = 13,
}
