using System;

/// <summary>
/// The native half that the geometry wrappers call: heap, std::string, the object vectors, the
/// topologies and their layers, and the shapes. Every block comes from Crt.
/// </summary>
internal static unsafe class Module1
{
	private const uint ShapeSize = 48;

	// Heap

	internal static void* a(uint size)
	{
		return Crt.operator_new(size);
	}

	internal static void c(void* memory)
	{
		Crt.operator_delete(memory);
	}

	// std::string

	internal static void a(NativeBlock* text, bool built, uint newSize)
	{
		StdString.Tidy(text, built, newSize);
	}

	internal static void a(NativeBlock* target, NativeBlock* source, uint position, uint count)
	{
		StdString.Assign(target, source, position, count);
	}

	// The vector at +4 of an object, a list or a topology (a StdVector of 32-bit pointers).

	private static void* Vector(void* owner)
	{
		return (byte*)owner + 4;
	}

	internal static int Length(void* owner)
	{
		return StdVector.Count(Vector(owner), 4);
	}

	internal static int* Items(void* owner)
	{
		return (int*)StdVector.At(Vector(owner), 0, 4);
	}

	internal static void Insert(void* owner, int index, int item)
	{
		if (index < 0 || index > Length(owner))
			throw new ArgumentOutOfRangeException("index");
		StdVector.Insert(Vector(owner), index, &item, 4);
	}

	internal static void Erase(void* owner, int index)
	{
		if (index < 0 || index >= Length(owner))
			throw new ArgumentOutOfRangeException("index");
		StdVector.Erase(Vector(owner), index, 4);
	}

	/// <summary>Fills target's empty vector with source's elements.</summary>
	private static void CopyVector(void* target, void* source)
	{
		for (int i = 0; i < Length(source); i++)
			Insert(target, i, Items(source)[i]);
	}

	// Objects and lists

	internal static NativeObjectHandle* NewObject()
	{
		return (NativeObjectHandle*)a(16u);
	}

	internal static void Delete(NativeObjectHandle* item)
	{
		StdVector.Free(Vector(item));
		c(item);
	}

	internal static void a(NativeListHeader* list, NativeObjectHandle* item)
	{
		Insert(list, Length(list), (int)item);
	}

	internal static void a(NativeListHeader* list)
	{
		StdVector.Clear(Vector(list));
	}

	// Topologies and their layers

	internal static NativeTopology* b(NativeTopology* topology)
	{
		Crt.memset(topology, 0, 16);
		return topology;
	}

	internal static NativeTopology* a(NativeTopology* topology, NativeTopology* source)
	{
		b(topology);
		CopyVector(topology, source);
		return topology;
	}

	internal static void a(NativeTopology* topology)
	{
		StdVector.Free(Vector(topology));
	}

	internal static void b(NativeTopology* topology, NativeTopology* source)
	{
		if (topology != source)
		{
			StdVector.Free(Vector(topology));
			CopyVector(topology, source);
		}
	}

	internal static NativeLayer* a(NativeTopology* topology, int index)
	{
		return index >= 0 && index < Length(topology) ? (NativeLayer*)Items(topology)[index] : null;
	}

	internal static NativeSceneNode* a(NativeLayer* layer)
	{
		return (NativeSceneNode*)((int*)layer)[0];
	}

	internal static NativeSceneNode* bng(NativeLayer* layer)
	{
		return (NativeSceneNode*)((int*)layer)[1];
	}

	// Shapes

	private static int* Flags(NativeShapeData* shape)
	{
		return (int*)shape;
	}

	private static NativeTopology* TopologyOf(NativeShapeData* shape)
	{
		return (NativeTopology*)((byte*)shape + 4);
	}

	private static int* Attached(NativeShapeData* shape)
	{
		return (int*)((byte*)shape + 20);
	}

	private static double* Factors(NativeShapeData* shape)
	{
		return (double*)((byte*)shape + 24);
	}

	/// <summary>A new shape, or a copy of source when it is given.</summary>
	internal static NativeShapeData* NewShape(NativeShapeData* source)
	{
		NativeShapeData* shape = (NativeShapeData*)a(ShapeSize);
		if (source == null)
		{
			a(shape);
			return shape;
		}
		Crt.memcpy(shape, source, ShapeSize);
		a(TopologyOf(shape), TopologyOf(source));
		return shape;
	}

	internal static void DeleteShape(NativeShapeData* shape)
	{
		a(TopologyOf(shape));
		c(shape);
	}

	internal static bool d(NativeShapeData* shape)
	{
		return *Attached(shape) != 0;
	}

	/// <summary>Resets the shape: no flags, an empty topology, not attached, factors 1.</summary>
	internal static void a(NativeShapeData* shape)
	{
		b(shape);
		*Flags(shape) = 0;
		Factors(shape)[0] = Factors(shape)[1] = Factors(shape)[2] = 1d;
	}

	/// <summary>Detaches the shape from its topology.</summary>
	internal static void b(NativeShapeData* shape)
	{
		a(TopologyOf(shape));
		*Attached(shape) = 0;
	}

	internal static void a(NativeShapeData* shape, NativeTopology* topology)
	{
		if (topology != null)
		{
			b(TopologyOf(shape), topology);
			*Attached(shape) = 1;
		}
	}

	private static int FlagBits(bool first, bool second, bool third, bool fourth, int fifth)
	{
		return (first ? 1 : 0) | (second ? 2 : 0) | (third ? 4 : 0) | (fourth ? 8 : 0) | (fifth != 0 ? 16 : 0);
	}

	/// <summary>Sets the five flags to the values given.</summary>
	internal static void b(NativeShapeData* shape, bool first, bool second, bool third, bool fourth, int fifth)
	{
		*Flags(shape) = (*Flags(shape) & ~31) | FlagBits(first, second, third, fourth, fifth);
	}

	/// <summary>Raises the flags given as true, keeping the others.</summary>
	internal static void a(NativeShapeData* shape, bool first, bool second, bool third, bool fourth, int fifth)
	{
		*Flags(shape) |= FlagBits(first, second, third, fourth, fifth);
	}

	/// <summary>Raises the bits of set, then lowers those of clear.</summary>
	internal static void a(NativeShapeData* shape, ushort set, ushort clear)
	{
		*Flags(shape) = (*Flags(shape) | set) & ~clear;
	}

	internal static double bnc(NativeShapeData* shape)
	{
		return Factors(shape)[0];
	}

	internal static double bnd(NativeShapeData* shape)
	{
		return Factors(shape)[1];
	}

	internal static double bne(NativeShapeData* shape)
	{
		return Factors(shape)[2];
	}
}
