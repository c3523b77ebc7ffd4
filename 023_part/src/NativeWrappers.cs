using System;
using System.Collections.Generic;

// The other halves of the wrappers in Solbetec.Geodetic.cs: releases, copies, the list's element
// access and the shape's point transforms.

public partial class NativeObject
{
	/// <summary>Frees an owned handle once; a borrowed one is left to its owner.</summary>
	private unsafe void a()
	{
		if (OwnsHandle && NativePointer != null)
		{
			Module1.Delete(NativePointer);
			NativePointer = null;
		}
	}

	/// <summary>A bare object carries no placement of its own, so the point comes back as given.</summary>
	private Solbetec.Geometry.Vertex3D hm(Solbetec.Geometry.Vertex3D point)
	{
		return point;
	}

	/// <summary>A wrapper that borrows the same handle.</summary>
	public virtual unsafe object Clone()
	{
		return new NativeObject(NativePointer, 0);
	}
}

public partial class NativeList
{
	private unsafe void a(int index, NativeObject value)
	{
		if (index < 0 || index >= Count)
			throw new ArgumentOutOfRangeException("index");
		Module1.Items(NativePointer)[index] = (int)value.Pointer;
	}

	NativeObject IList<NativeObject>.this[int index]
	{
		get
		{
			if (index < 0 || index >= Count)
				throw new ArgumentOutOfRangeException("index");
			unsafe
			{
				return new NativeObject((NativeObjectHandle*)Module1.Items(NativePointer)[index], 0);
			}
		}
		set { a(index, value); }
	}

	public virtual unsafe int IndexOf(NativeObject item)
	{
		for (int index = 0; index < Count; index++)
		{
			if (Module1.Items(NativePointer)[index] == (int)item.Pointer)
				return index;
		}
		return -1;
	}

	public virtual bool Contains(NativeObject item)
	{
		return IndexOf(item) >= 0;
	}

	public virtual unsafe void Insert(int index, NativeObject item)
	{
		Module1.Insert(NativePointer, index, (int)item.Pointer);
	}

	public virtual unsafe void RemoveAt(int index)
	{
		Module1.Erase(NativePointer, index);
	}

	public virtual bool Remove(NativeObject item)
	{
		int index = IndexOf(item);
		if (index >= 0)
			RemoveAt(index);
		return index >= 0;
	}
}

public partial class NativeListOwner
{
	/// <summary>A new empty list that this wrapper owns.</summary>
	public unsafe NativeListOwner() : base(Module1.NewObject(), 0)
	{
		list = (NativeListHeader*)NativePointer;
	}

	private unsafe void a()
	{
		if (list != null)
		{
			Module1.Delete((NativeObjectHandle*)list);
			list = null;
		}
	}
}

public partial class NativeTopologyOwner
{
	/// <summary>Takes a copy of source, or an empty topology when source is null.</summary>
	private unsafe void bnj(NativeTopology* source)
	{
		NativeTopology* memory = (NativeTopology*)Module1.a(16u);
		topology = source != null ? Module1.a(memory, source) : Module1.b(memory);
	}

	private unsafe void a()
	{
		if (topology != null)
		{
			Module1.a(topology);
			Module1.c(topology);
			topology = null;
		}
	}
}

public partial class NativeShape
{
	/// <summary>A new shape: no flags, an empty topology, not attached, factors 1.</summary>
	public unsafe NativeShape()
	{
		Handle = Module1.NewShape(null);
	}

	/// <summary>A copy of source's shape, or no shape when source has none.</summary>
	public unsafe NativeShape(NativeShape source)
	{
		Handle = source.Handle != null ? Module1.NewShape(source.Handle) : null;
	}

	private Solbetec.Geometry.Vertex3D a(double x, double y, double z)
	{
		return new Solbetec.Geometry.Vertex3D(x * GetFactorX(), y * GetFactorY(), z * GetFactorZ());
	}

	private Solbetec.Geometry.Vertex3D b(double x, double y, double z)
	{
		return new Solbetec.Geometry.Vertex3D(x / GetFactorX(), y / GetFactorY(), z / GetFactorZ());
	}

	private unsafe void a()
	{
		if (Handle != null)
		{
			Module1.DeleteShape(Handle);
			Handle = null;
		}
	}
}
