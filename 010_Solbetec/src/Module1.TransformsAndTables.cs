/*
 * Unsafe helpers that work on raw 32-bit memory layouts by fixed byte offsets. The layouts are
 * three-pointer arrays (fields at offsets 0, 4 and 8, read below as first, last and end),
 * six-double affine transforms, strings with a length at +16 and a capacity at +20, hash tables
 * and linked node trees. The affine helpers fill a transform with InitAffineFromOffset or
 * SetAffineValues and compose two with MultiplyAffineTransforms. The array helpers grow storage
 * when last reaches end, then write at last and advance it. The range movers return the address
 * just past the destination span, and the rotation helpers return where the old first element ends
 * up.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
	/// <summary>
	/// Forwards to a and returns a's pointer moved forward by the span's byte count.
	/// </summary>
	internal static unsafe int* MoveElementsRange(int* first, int* last, int* dest, c7y* allocator, int* unused, cxm tag)
	{
		// The span is rounded down to whole 4-byte elements. For example, first at 0x100 and last
		// at 0x10C give 3 elements, so num is 12.
		uint num = (uint)(int)(((nint)last - (nint)first >> 2) * 4);
		return (int*)((nint)a((void*)dest, (void*)first, num) + (int)num);
	}

	/// <summary>
	/// The first field gets the value that source's first pointer points to. The three fields after
	/// it are zeroed, so the list starts with no storage.
	/// </summary>
	internal static unsafe c7c* ConstructEmptyListA(c7c* list, c9e tag, ded* source, NativeMarker* marker)
	{
		// source holds a pointer, so it is dereferenced twice to reach the uint.
		uint* value = *(uint**)source;
		*(uint*)list = *value;
		ProgressReport* storage = (ProgressReport*)((nint)list + 4);
		*(int*)storage = 0;
		*(int*)((nint)storage + 4) = 0;
		*(int*)((nint)storage + 8) = 0;
		return list;
	}

	/// <summary>
	/// Same steps as ConstructEmptyListA, for the c7d layout.
	/// </summary>
	internal static unsafe c7d* ConstructEmptyListB(c7d* list, c9e tag, ded* source, NativeMarker* marker)
	{
		uint* value = *(uint**)source;
		*(uint*)list = *value;
		BufferBlock* storage = (BufferBlock*)((nint)list + 4);
		*(int*)storage = 0;
		*(int*)((nint)storage + 4) = 0;
		*(int*)((nint)storage + 8) = 0;
		return list;
	}

	/// <summary>
	/// Builds the identity 2x2 part (1, 0, 0, 1) and takes the translation from the two doubles at
	/// offset and offset+8.
	/// </summary>
	internal static unsafe LayoutEntry* InitAffineFromOffset(LayoutEntry* transform, NativeSlot2* offset)
	{
		double* values = (double*)transform;
		*values = 1.0;
		values[1] = 0.0;
		values[2] = 0.0;
		values[3] = 1.0;
		values[4] = *(double*)offset;
		values[5] = *(double*)((nint)offset + 8);
		return transform;
	}

	/// <summary>
	/// The six doubles are read as [m11, m12, m21, m22, dx, dy] and combined left times right, so
	/// left is applied first. For example, left translation (1,0,0,1,5,0) and right scale
	/// (2,0,0,2,0,0) give (2,0,0,2,10,0), and the point (1,0) maps to (12,0).
	/// </summary>
	internal static unsafe LayoutEntry* MultiplyAffineTransforms(LayoutEntry* result, LayoutEntry* left, LayoutEntry* right)
	{
		double* target = (double*)result;
		double* lhs = (double*)left;
		double* rhs = (double*)right;
		// Each input value is read into a local before the slot it lands in is overwritten. This
		// lets result be the same memory as left or right.
		double num = lhs[1];
		double num2 = rhs[2];
		double num3 = *lhs;
		double num4 = *rhs;
		*target = num4 * num3 + num2 * num;
		double num5 = rhs[3];
		double num6 = rhs[1];
		target[1] = num6 * num3 + num5 * num;
		double num7 = lhs[3];
		double num8 = lhs[2];
		target[2] = num8 * num4 + num7 * num2;
		target[3] = num8 * num6 + num7 * num5;
		double num9 = rhs[4];
		double num10 = rhs[5];
		double num11 = lhs[5];
		double num12 = lhs[4];
		// The translation row is put through right's 2x2 part before right's own translation is
		// added.
		target[4] = num12 * num4 + num11 * num2 + num9;
		target[5] = num12 * num6 + num11 * num5 + num10;
		return result;
	}

	internal static unsafe LayoutEntry* SetAffineValues(LayoutEntry* transform, double m11, double m12, double m21, double m22, double offsetX, double offsetY)
	{
		double* values = (double*)transform;
		*values = m11;
		values[1] = m12;
		values[2] = m21;
		values[3] = m22;
		values[4] = offsetX;
		values[5] = offsetY;
		return transform;
	}

	internal static unsafe void ReleaseVectorStorage(PipelineState* state)
	{
		ClearBuffer((ProgressReport*)state);
	}

	/// <summary>
	/// Appends *value at last and advances last by 4 bytes. If last equals end, c is called with 1
	/// first.
	/// </summary>
	internal static unsafe void AddElementToVector(ProgressReport* vector, int* value)
	{
		uint end = (uint)(*(int*)((nint)vector + 4));
		// Checks whether value points into this array's own span [first, last), for example when
		// an existing element is appended again.
		bool inside = (nuint)(nint)value < end && (uint)(*(int*)vector) <= (nuint)(nint)value;
		if (inside)
		{
			// The element is kept as an index, not a pointer, because first is read again after c
			// runs. That keeps the source right even if c changes the first pointer.
			nint index = (nint)value - *(int*)vector >> 2;
			if ((int)end == *(int*)((nint)vector + 8))
			{
				c(vector, 1u);
			}
			int* source = (int*)(index * 4 + *(int*)vector);
			int* slot = *(int**)((nint)vector + 4);
			bool constructed = false;
			try
			{
				// A null slot skips the write, but last is still advanced below.
				if (slot != null)
				{
					*slot = *source;
				}
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					b((void*)slot, (void*)slot);
				}
			}
			*(int*)((nint)vector + 4) = *(int*)((nint)vector + 4) + 4;
		}
		else
		{
			// The value lies outside the array, so its pointer stays valid however c changes the
			// storage.
			if ((int)end == *(int*)((nint)vector + 8))
			{
				c(vector, 1u);
			}
			int* slot = *(int**)((nint)vector + 4);
			if (slot != null)
			{
				*slot = *value;
			}
			*(int*)((nint)vector + 4) = *(int*)((nint)vector + 4) + 4;
		}
	}

	/// <summary>
	/// The iterator gets the array's first pointer.
	/// </summary>
	internal static unsafe cxo* GetVectorBeginIterator(ProgressReport* vector, cxo* iterator)
	{
		*(int*)iterator = *(int*)vector;
		return iterator;
	}

	internal static unsafe void DisposeBuffer(NativeTable* table)
	{
		b((NativeTableOwner*)table);
	}

	internal static void EmptyHookOne()
	{
	}

	internal static void EmptyHookTwo()
	{
	}

	/// <summary>
	/// Ignores both arguments and returns the static a8m.
	/// </summary>
	internal static unsafe float GetCachedScale(float value, NativeHandle* handle)
	{
		return a8m;
	}

	internal static unsafe void ReleaseHandleValue(dex* handle)
	{
		b(*(void**)handle);
	}

	/// <summary>
	/// CopyBeginPointer takes the field at offset 0 and CopyEndPointer the one at offset 4, so
	/// together they give the span of a NativeTableOwner.
	/// </summary>
	internal static unsafe NativeViewCursor* CopyBeginPointer(NativeTableOwner* owner, NativeViewCursor* cursor)
	{
		*(int*)cursor = *(int*)owner;
		return cursor;
	}

	internal static unsafe NativeViewCursor* CopyEndPointer(NativeTableOwner* owner, NativeViewCursor* cursor)
	{
		*(int*)cursor = *(int*)((nint)owner + 4);
		return cursor;
	}

	/// <summary>
	/// Passes the range, destination and allocator to ckj with a default cxn tag and returns ckj's
	/// result.
	/// </summary>
	internal static unsafe NativeSlot2* ComposeTransformWithDefaults(NativeSlot2* first, NativeSlot2* last, NativeSlot2* dest, c6m* allocator)
	{
		cxn tag = default(cxn);
		return ckj(first, last, dest, allocator, tag);
	}

	internal static unsafe void InitializeBesField()
	{
		bes = i();
	}

	internal static unsafe void InitializeBeqField()
	{
		beq = i();
	}

	internal static unsafe void InitializeBeoField()
	{
		beo = h();
	}

	internal static unsafe void ClearStringTable(NativeBlock2* table)
	{
		a((NativeBufferInternal*)table, true, 0u);
	}

	internal static unsafe void ReleaseWrapperJ(dgj* wrapper)
	{
		a(wrapper);
	}

	internal static unsafe void ReleaseTableWrapperK(dgk* wrapper)
	{
		a((SymbolTable*)wrapper);
	}

	/// <summary>
	/// After b and c, the first field is zeroed, so the wrapper no longer holds its old pointer.
	/// </summary>
	internal static unsafe void FreeTableWrapperI(dgi* wrapper)
	{
		b((SymbolTable*)wrapper);
		c(*(void**)wrapper);
		*(int*)wrapper = 0;
	}

	internal static unsafe void* GetDataOffsetPointer(dgn* node)
	{
		return (void*)((nint)node + 8);
	}

	/// <summary>
	/// Compares left's whole text, from index 0 to the length at left+16, with right's text and
	/// length. When right's capacity field at +20 is 16 or more, its characters are reached through
	/// the pointer at offset 0. Otherwise they sit inline starting at offset 0.
	/// </summary>
	internal static unsafe int CompareStringBuffers(NativeBuffer* left, NativeBuffer* right)
	{
		uint num = (uint)(*(int*)((nint)right + 16));
		sbyte* text = (16u <= (uint)(*(int*)((nint)right + 20))) ? (*(sbyte**)right) : ((sbyte*)right);
		return a(left, 0u, (uint)(*(int*)((nint)left + 16)), text, num);
	}

	internal static unsafe void InitializeBgiField()
	{
		bgi = i();
	}

	internal static unsafe void InitializeBggField()
	{
		bgg = i();
	}

	internal static unsafe void InitializeBgeField()
	{
		bge = h();
	}

	/// <summary>
	/// The pool's entries start 4 bytes in, and the index is passed on unchanged.
	/// </summary>
	internal static unsafe GroupResult* GetSubEntry(QueryPool* pool, int index)
	{
		return a((GroupHandle*)((nint)pool + 4), index);
	}

	/// <summary>
	/// The field holds a 32-bit GCHandle value. It is turned back into a GCHandle, freed, and
	/// zeroed so the same handle cannot be freed twice.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void FreeGcHandle(dgu* handle)
	{
		nint value = new IntPtr(*(int*)handle);
		GCHandle gCHandle = (GCHandle)value;
		gCHandle.Free();
		*(int*)handle = 0;
	}

	/// <summary>
	/// Rebuilds the GCHandle from the stored 32-bit value. The cast throws InvalidCastException if
	/// the target is not an EntityRenderer, and gives null if the target is null.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe EntityRenderer GetGcHandleTarget(dgu* handle)
	{
		nint value = new IntPtr(*(int*)handle);
		GCHandle gCHandle = (GCHandle)value;
		return (EntityRenderer)gCHandle.Target;
	}

	internal static unsafe void InitializeBqkField()
	{
		bqk = i();
	}

	internal static unsafe void InitializeBqiField()
	{
		bqi = i();
	}

	internal static unsafe void InitializeBqgField()
	{
		bqg = h();
	}

	internal static unsafe void ReleaseWrapperE(dhe* wrapper)
	{
		b((NativeBlock*)wrapper);
	}

	internal static unsafe void ReleaseWrapperF(dhf* wrapper)
	{
		b((NativeBlock*)wrapper);
	}

	internal static unsafe void ReleaseWrapperG(dhg* wrapper)
	{
		b((NativeBlock*)wrapper);
	}

	/// <summary>
	/// Fills fixed defaults: the double 1.0 at offset 0, the double 0.001 at 8, the int 1 at 16,
	/// the double 0.0 at 24 and the int 2 at 32.
	/// </summary>
	internal static unsafe EventRecord* InitDefaultParameters(EventRecord* parameters)
	{
		*(double*)parameters = 1.0;
		*(double*)((nint)parameters + 8) = 0.001;
		*(int*)((nint)parameters + 16) = 1;
		*(double*)((nint)parameters + 16 + 8) = 0.0;
		*(int*)((nint)parameters + 16 + 16) = 2;
		return parameters;
	}

	/// <summary>
	/// The trailing block starts 96 bytes into the owner and is passed to a and then to cmu, in
	/// that order. ResetTrailingBlockB does the same at offset 112.
	/// </summary>
	internal static unsafe void ResetTrailingBlockA(dht* owner)
	{
		dht* block = (dht*)((nint)owner + 96);
		a(block);
		cmu((StringBuilderHandle*)block);
	}

	internal static unsafe void ResetTrailingBlockB(dhw* owner)
	{
		dhw* block = (dhw*)((nint)owner + 112);
		a(block);
		cmu((StringBuilderHandle*)block);
	}

	/// <summary>
	/// Swaps the first, last and end fields of two arrays after passing both to a. Swapping an
	/// object with itself is skipped.
	/// </summary>
	internal static unsafe void SwapBufferFields(c70* left, c70* right)
	{
		if ((nint)left != (nint)right)
		{
			a((IterationBase*)left, (IterationBase*)right);
			int first = *(int*)left;
			*(int*)left = *(int*)right;
			*(int*)right = first;
			int last = *(int*)((nint)left + 4);
			*(int*)((nint)left + 4) = *(int*)((nint)right + 4);
			*(int*)((nint)right + 4) = last;
			int end = *(int*)((nint)left + 8);
			*(int*)((nint)left + 8) = *(int*)((nint)right + 8);
			*(int*)((nint)right + 8) = end;
		}
	}

	internal static unsafe void ReleaseOwnedBuffer(dh9* owner)
	{
		a(owner);
	}

	/// <summary>
	/// The byte at +76 becomes 1 only for dh2.a.Open, and the byte at +69 is cleared before b runs.
	/// </summary>
	internal static unsafe void InitializeStreamReader(dh2* reader, TextRange* source, dh2.a mode)
	{
		int isOpenMode = mode == dh2.a.Open ? 1 : 0;
		*(sbyte*)((nint)reader + 76) = (sbyte)isOpenMode;
		*(sbyte*)((nint)reader + 69) = 0;
		b((CharBuffer*)reader);
		if (source != null)
		{
			// When a source range is given, a receives the pointers at source+8, source and
			// source+4, and the same three again in that order.
			sbyte** end = (sbyte**)((nint)source + 8);
			TextRange* count = (TextRange*)((nint)source + 4);
			a((CharBuffer*)reader, end, (sbyte**)source, (int*)count, end, (sbyte**)source, (int*)count);
		}
		*(TextRange**)((nint)reader + 80) = source;
		*(int*)((nint)reader + 72) = bot;
		*(int*)((nint)reader + 64) = 0;
	}

	/// <summary>
	/// Acts only when a returns the address 68 bytes into the reader. The int at +56 is then passed
	/// twice, with the int at +60.
	/// </summary>
	internal static unsafe void FlushStreamReader(dh2* reader)
	{
		if ((nint)a((CharBuffer*)reader) == (nint)reader + 68)
		{
			int num = *(int*)((nint)reader + 56);
			a((CharBuffer*)reader, num, num, *(int*)((nint)reader + 60));
		}
	}

	internal static unsafe void FreeBlock(die* block)
	{
		ClearAndFreeBlock(block);
	}

	internal static unsafe void FreeIntBlock(dij* block)
	{
		c(*(void**)block);
	}

	internal static unsafe void DisposeSmallObject(dil* value)
	{
		a((SymbolTable*)value);
	}

	internal static unsafe void DisposeMediumObject(dim* value)
	{
		a((SymbolTable*)value);
	}

	/// <summary>
	/// Does nothing when the first field is already zero. Otherwise it passes the block to a and
	/// its first pointer to c, then zeroes all three fields, so a second call is harmless.
	/// </summary>
	internal static unsafe void ClearAndFreeBlock(die* block)
	{
		if (*(int*)block != 0)
		{
			a((IterationBase*)block);
			c(*(void**)block);
			*(int*)block = 0;
			*(int*)((nint)block + 4) = 0;
			*(int*)((nint)block + 8) = 0;
		}
	}

	/// <summary>
	/// DisposeHandleG and DisposeHandleI share these steps: b, then c on the first pointer, then
	/// zeroing that pointer.
	/// </summary>
	internal static unsafe void DisposeHandleG(dig* handle)
	{
		b((SymbolTable*)handle);
		c(*(void**)handle);
		*(int*)handle = 0;
	}

	internal static unsafe void DisposeHandleI(dii* handle)
	{
		b((SymbolTable*)handle);
		c(*(void**)handle);
		*(int*)handle = 0;
	}

	internal static unsafe void FreeRecordHandle(dir* record)
	{
		c(*(void**)record);
	}

	internal static unsafe void NoOpDisposeS(dis* value)
	{
	}

	/// <summary>
	/// Swaps two tables field by field: the node links, the die block at +8, the uints at +20 and
	/// +24, and the float at +28. RehashIfNeeded reads the values at +24 and +28 as the bucket
	/// count and the load limit.
	/// </summary>
	internal static unsafe void SwapHashTables(dh4* left, dh4* right)
	{
		if ((nint)left != (nint)right)
		{
			SwapNodeLinks((dic*)left, (dic*)right);
			a((die*)((nint)left + 8), (die*)((nint)right + 8));
			uint num = (uint)(*(int*)((nint)left + 20));
			*(int*)((nint)left + 20) = *(int*)((nint)right + 20);
			*(int*)((nint)right + 20) = (int)num;
			uint num2 = (uint)(*(int*)((nint)left + 24));
			*(int*)((nint)left + 24) = *(int*)((nint)right + 24);
			*(int*)((nint)right + 24) = (int)num2;
			float num3 = *(float*)((nint)left + 28);
			*(float*)((nint)left + 28) = *(float*)((nint)right + 28);
			*(float*)((nint)right + 28) = num3;
		}
	}

	/// <summary>
	/// Takes the 4 bytes of *key from the lowest address up and runs FNV-1a over them: xor with the
	/// offset basis or running hash, then multiply by the 32-bit FNV prime. The hasher argument is
	/// not read.
	/// </summary>
	internal static unsafe uint HashFnv1aKey(dia* hasher, int* key)
	{
		return ((((*(byte*)key ^ 2166136261u) * 16777619u ^ *(byte*)((nint)key + 1)) * 16777619u ^ *(byte*)((nint)key + 2)) * 16777619u ^ *(byte*)((nint)key + 3)) * 16777619u;
	}

	internal static unsafe di1* CopyNodeValue(din* source, di1* target)
	{
		*(int*)target = *(int*)source;
		return target;
	}

	internal static unsafe void FreeNodeBuffer(div* owner, di2* node)
	{
		c((void*)node);
	}

	/// <summary>
	/// Swaps the head field and the 32-bit size field after passing both to a. Swapping an object
	/// with itself is skipped.
	/// </summary>
	internal static unsafe void SwapNodeLinks(dic* left, dic* right)
	{
		if ((nint)left != (nint)right)
		{
			a((IterationBase*)left, (IterationBase*)right);
			int head = *(int*)left;
			*(int*)left = *(int*)right;
			*(int*)right = head;
			uint size = (uint)(*(int*)((nint)left + 4));
			*(int*)((nint)left + 4) = *(int*)((nint)right + 4);
			*(int*)((nint)right + 4) = (int)size;
		}
	}

	/// <summary>
	/// After a, the second field is set equal to the first. The span between them becomes empty
	/// while the first pointer is kept.
	/// </summary>
	internal static unsafe void ResetNodeLinks(die* block)
	{
		a((IterationBase*)block);
		*(int*)((nint)block + 4) = *(int*)block;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool EqualsIntHandle(dg3* left, dg3* right)
	{
		return *(int*)left == *(int*)right;
	}

	/// <summary>
	/// Zeroes both fields before storing a's result as the first field, so a sees an empty record.
	/// </summary>
	internal static unsafe dir* InitializeRecord(dir* record, c2l* comparer, di0* allocator)
	{
		*(int*)record = 0;
		*(int*)((nint)record + 4) = 0;
		*(void**)record = a((div*)record);
		return record;
	}

	internal static unsafe dg2* InitializeIteratorFromNode(dg2* iterator, dix* node, diy* owner)
	{
		*(dix**)iterator = node;
		return iterator;
	}

	/// <summary>
	/// Walks one node chain until a node's byte at +13 is nonzero. It recurses into the link at +8
	/// and loops along the link at offset 0. The link at offset 0 is saved first because the node
	/// is not read again once it is passed to c.
	/// </summary>
	internal static unsafe void DestroyNodeChain(din* tree, di2* node)
	{
		while (*(sbyte*)((nint)node + 13) == 0)
		{
			DestroyNodeChain(tree, *(di2**)((nint)node + 8));
			di2* next = *(di2**)node;
			// The node's payload starts at +16 and is passed to a with 0 before the node itself
			// goes to c.
			a((di5*)((nint)node + 16), 0u);
			c((void*)node);
			node = next;
		}
	}

	internal static unsafe di6* InitializeTreeIterator(di6* iterator, di2* node, di8* owner)
	{
		*(di2**)iterator = node;
		return iterator;
	}

	/// <summary>
	/// A count of zero returns null without calling b. Nodes are 64 bytes each, and 67108863 * 64 =
	/// 4294967232 still fits in 32 bits, while 67108864 * 64 would overflow. Larger counts call j
	/// and return null, as does a null result from b.
	/// </summary>
	internal static unsafe di2* AllocateNodes(uint count, di2* hint)
	{
		void* block = null;
		if (count != 0u)
		{
			if (count > 67108863u)
			{
				j();
				return null;
			}
			block = b(count * 64u);
			if (block == null)
			{
				j();
				return null;
			}
		}
		return (di2*)block;
	}

	/// <summary>
	/// Grows when the load limit at +28 is below the element count at +4 divided by the bucket
	/// count at +24. For example, 9 elements in 8 buckets with a limit of 1.0 gives 1.125, so there
	/// are 64 buckets next.
	/// </summary>
	internal static unsafe void RehashIfNeeded(dh4* table)
	{
		float num = *(float*)((nint)table + 28);
		uint num2 = (uint)(*(int*)((nint)table + 24));
		if (num < (float)((float)(uint)(*(int*)((nint)table + 4)) / (float)num2))
		{
			uint num3 = num2;
			// Below 512 buckets the count is multiplied by 8. Below 536870911 it is doubled. Above
			// that it is left unchanged.
			if (num3 < 512u)
			{
				num3 <<= 3;
			}
			else if (num3 < 536870911u)
			{
				num3 <<= 1;
			}
			a(table, num3);
			a(table);
		}
	}

	internal static unsafe void FreeJeBlock(dje* block)
	{
		c(*(void**)block);
	}

	internal static unsafe djf* CopyDjdValue(djd* source, djf* target)
	{
		*(int*)target = *(int*)source;
		return target;
	}

	/// <summary>
	/// Like InitializeRecord: both fields are zeroed before a's result is stored in the first
	/// field.
	/// </summary>
	internal static unsafe dje* InitializeDjeContainer(dje* container, djg* allocator)
	{
		*(int*)container = 0;
		*(int*)((nint)container + 4) = 0;
		*(void**)container = a((djh*)container, null, null);
		return container;
	}

	internal static unsafe void FreeDjhBlock(djh* owner, dji* block)
	{
		c((void*)block);
	}

	/// <summary>
	/// Returns true for any pair, so all values compare equal.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool EqualsAlwaysTrue(dip* left, dip* right)
	{
		return true;
	}

	internal static unsafe void ReleaseDjmBlock(djm* block)
	{
	}

	internal static unsafe void NoOpDisposeDjn(djn* value)
	{
	}

	/// <summary>
	/// Frees one node as DestroyNodeChain does, without following its links.
	/// </summary>
	internal static unsafe void ReleaseNodeEntry(din* tree, di2* node)
	{
		a((di5*)((nint)node + 16), 0u);
		c((void*)node);
	}

	internal static unsafe void ReleaseHashEntry(dh4* table, dg2 entry)
	{
		// The entry is converted to a dg1 position before a locates it in the table. c receives
		// the pointer that a returns.
		dg1 position = entry;
		c((void*)a((dic*)table, position));
	}

	internal static unsafe TripleRecord* MoveElementsWithPolicy(TripleRecord* first, TripleRecord* last, TripleRecord* dest, c57* policy)
	{
		cxn tag = default(cxn);
		return a(first, last, dest, policy, null, tag);
	}

	/// <summary>
	/// Same byte-count rule as MoveElementsRange, for arrays of 4-byte pointers.
	/// </summary>
	internal static unsafe dhy.a** MoveIteratorRange(dhy.a** first, dhy.a** last, dhy.a** dest, diq* allocator, cxm tag)
	{
		uint num = (uint)(int)(((nint)last - (nint)first >> 2) * 4);
		return (dhy.a**)((nint)a((void*)dest, (void*)first, num) + (int)num);
	}

	internal static unsafe dg2* MoveNodeRange(dg2* first, dg2* last, dg2* dest, diz* allocator)
	{
		cxn tag = default(cxn);
		return a(first, last, dest, allocator, null, tag);
	}

	/// <summary>
	/// Accepts every value. The same holds for ValidateDjtEntry and ValidateDjuEntry.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ValidateDjsEntry(djs* entry, int* value)
	{
		return true;
	}

	internal static unsafe void* GetDjsDataPointer(djs* entry)
	{
		return (void*)((nint)entry + 4);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ValidateDjtEntry(djt* entry, int* value)
	{
		return true;
	}

	internal static unsafe void* GetDjtDataPointer(djt* entry)
	{
		return (void*)((nint)entry + 4);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ValidateDjuEntry(dju* entry, int* value)
	{
		return true;
	}

	internal static unsafe void* GetDjuDataPointer(dju* entry)
	{
		return (void*)((nint)entry + 4);
	}

	internal static unsafe void* GetDjvDataPointer(djv* entry)
	{
		return (void*)((nint)entry + 4);
	}

	/// <summary>
	/// Byte ranges need no rounding, so the count is simply last minus first.
	/// </summary>
	internal static unsafe byte* MoveBytesRange(byte* first, byte* last, byte* dest, c73* allocator, byte* unused, cxm tag)
	{
		uint num = (uint)(int)((nint)last - (nint)first);
		return (byte*)((nint)a((void*)dest, (void*)first, num) + (int)num);
	}

	internal static unsafe float* MoveFloatsRange(float* first, float* last, float* dest, c74* allocator, float* unused, cxm tag)
	{
		uint num = (uint)(int)(((nint)last - (nint)first >> 2) * 4);
		return (float*)((nint)a((void*)dest, (void*)first, num) + (int)num);
	}

	/// <summary>
	/// Copies the leading int, then sets the embedded string at +4 to zero length and capacity
	/// before a and cji fill it from source's string.
	/// </summary>
	internal static unsafe TripleRecord* CopyConstructWithBuffer(TripleRecord* target, TripleRecord* source)
	{
		*(int*)target = *(int*)source;
		NativeBuffer* buffer = (NativeBuffer*)((nint)target + 4);
		*(int*)((nint)buffer + 16) = 0;
		*(int*)((nint)buffer + 20) = 0;
		a(buffer, false, 0u);
		cji(buffer, (NativeBuffer*)((nint)source + 4));
		return target;
	}

	internal static unsafe void ReleaseWrapperC05(c05* wrapper)
	{
		b((NativeBlock*)wrapper);
	}

	internal static unsafe void ReleaseWrapperC04(c04* wrapper)
	{
		b((NativeBlock*)wrapper);
	}

	/// <summary>
	/// Same comparison as CompareStringBuffers, reduced to whether left orders before right.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsLessStringBuffer(NativeBuffer* left, NativeBuffer* right)
	{
		uint num = (uint)(*(int*)((nint)right + 16));
		sbyte* text = (16u <= (uint)(*(int*)((nint)right + 20))) ? (*(sbyte**)right) : ((sbyte*)right);
		return a(left, 0u, (uint)(*(int*)((nint)left + 16)), text, num) < 0;
	}

	internal static unsafe void NoOpDisposeC0a(c0a* value)
	{
	}

	/// <summary>
	/// Each float is scaled by 255, truncated and masked to 8 bits. The value at +16 becomes the
	/// top byte and the one at +4 the lowest. For example, 1, 0, 0, 1 at +4 to +16 packs to
	/// 0xFF0000FF.
	/// </summary>
	internal static unsafe uint PackColorToUint(NativeHeader* color)
	{
		float num = *(float*)((nint)color + 4);
		float num2 = *(float*)((nint)color + 8);
		float num3 = *(float*)((nint)color + 12);
		float num4 = *(float*)((nint)color + 16);
		return ((((uint)(num4 * 255.0) & 255u) * 256u + ((uint)(num3 * 255.0) & 255u)) * 256u + ((uint)(num2 * 255.0) & 255u)) * 256u + ((uint)(num * 255.0) & 255u);
	}

	/// <summary>
	/// Resets the target's length and capacity and calls a, then hands a the text and its length in
	/// chars.
	/// </summary>
	internal static unsafe NativeBufferInternal* AssignFromCString(NativeBufferInternal* target, char* text)
	{
		*(int*)((nint)target + 16) = 0;
		*(int*)((nint)target + 20) = 0;
		a(target, false, 0u);
		uint textLength;
		// An empty string gives length 0 without scanning.
		if (*text == '\0')
		{
			textLength = 0u;
		}
		else
		{
			char* ptr = text;
			do
			{
				ptr++;
			}
			while (*ptr != '\0');
			// Subtracting char pointers counts 16-bit chars, not bytes, and the terminating zero
			// is not counted.
			textLength = (uint)(int)(ptr - text);
		}
		a(target, text, textLength);
		return target;
	}

	internal static unsafe void InitializeBqzField()
	{
		bqz = i();
	}

	internal static unsafe void InitializeBqxField()
	{
		bqx = i();
	}

	internal static unsafe void InitializeBqvField()
	{
		bqv = h();
	}

	internal static unsafe void RegisterCallbackBe()
	{
		ResolveFunctionPointer(&be);
	}

	/// <summary>
	/// Self-assignment is skipped. Otherwise a gets offset 0 and a count of uint.MaxValue, covering
	/// the whole source.
	/// </summary>
	internal static unsafe NativeBufferInternal* AssignCopyIfDifferent(NativeBufferInternal* target, NativeBufferInternal* source)
	{
		if ((nint)target != (nint)source)
		{
			a(target, source, 0u, uint.MaxValue);
		}
		return target;
	}

	/// <summary>
	/// True when the double at 0 is no greater than the one at 16 and the double at 8 is no greater
	/// than the one at 24. Equal values pass, and any NaN makes a comparison false, so the result
	/// is false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsRectangleValid(Bounds* bounds)
	{
		return *(double*)bounds <= *(double*)((nint)bounds + 16) && *(double*)((nint)bounds + 8) <= *(double*)((nint)bounds + 24);
	}

	internal static void EmptyHookThree()
	{
	}

	internal static void EmptyHookFour()
	{
	}

	/// <summary>
	/// Ignores both arguments and returns the static brc.
	/// </summary>
	internal static unsafe float GetCachedFloatScale(float value, NativeHandle* handle)
	{
		return brc;
	}

	internal static unsafe void InitializeBrvField()
	{
		brv = i();
	}

	internal static unsafe void InitializeBrtField()
	{
		brt = i();
	}

	internal static unsafe void InitializeBrrField()
	{
		brr = h();
	}

	/// <summary>
	/// Same append as AddElementToVector for the EventHandle layout, with b growing the storage
	/// when last equals end. A source inside the array is located again by index after b runs.
	/// </summary>
	internal static unsafe void InsertIteratorElement(EventHandle* vector, dkr.a* value)
	{
		uint end = (uint)(*(int*)((nint)vector + 4));
		bool inside = (nuint)(nint)value < end && (uint)(*(int*)vector) <= (nuint)(nint)value;
		if (inside)
		{
			nint index = (nint)value - *(int*)vector >> 2;
			if ((int)end == *(int*)((nint)vector + 8))
			{
				b(vector, 1u);
			}
			dkr.a* source = (dkr.a*)(index * 4 + *(int*)vector);
			dkr.a* slot = *(dkr.a**)((nint)vector + 4);
			bool constructed = false;
			try
			{
				if (slot != null)
				{
					*(int*)slot = *(int*)source;
				}
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					b((void*)slot, (void*)slot);
				}
			}
			*(int*)((nint)vector + 4) = *(int*)((nint)vector + 4) + 4;
		}
		else
		{
			if ((int)end == *(int*)((nint)vector + 8))
			{
				b(vector, 1u);
			}
			dkr.a* slot = *(dkr.a**)((nint)vector + 4);
			bool constructed = false;
			try
			{
				if (slot != null)
				{
					*(int*)slot = *(int*)value;
				}
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					b((void*)slot, (void*)slot);
				}
			}
			*(int*)((nint)vector + 4) = *(int*)((nint)vector + 4) + 4;
		}
	}

	internal static unsafe void ReleaseDksBlock(EventHandle* handle)
	{
		FreeDksStorage(handle);
	}

	internal static unsafe void ReleaseDktBlock(ProgressSink* sink)
	{
		FreeDktStorage(sink);
	}

	/// <summary>
	/// Does nothing when the first field is zero. Otherwise it releases through a and c and zeroes
	/// all three fields, so repeat calls do nothing. FreeDktStorage follows the same steps.
	/// </summary>
	internal static unsafe void FreeDksStorage(EventHandle* handle)
	{
		if (*(int*)handle != 0)
		{
			a((IterationBase*)handle);
			c(*(void**)handle);
			*(int*)handle = 0;
			*(int*)((nint)handle + 4) = 0;
			*(int*)((nint)handle + 8) = 0;
		}
	}

	internal static unsafe void FreeDktStorage(ProgressSink* sink)
	{
		if (*(int*)sink != 0)
		{
			a((IterationBase*)sink);
			c(*(void**)sink);
			*(int*)sink = 0;
			*(int*)((nint)sink + 4) = 0;
			*(int*)((nint)sink + 8) = 0;
		}
	}

	/// <summary>
	/// Rotates only when both halves are non-empty. The return value is where the old first element
	/// ends up, first plus the length of [middle, last).
	/// </summary>
	internal static unsafe int* RotateRangeInts(int* first, int* middle, int* last)
	{
		if ((nint)first != (nint)middle && (nint)middle != (nint)last)
		{
			RotateBlocksInts(first, middle, last, null, null);
		}
		return (int*)(((nint)last - (nint)middle >> 2) * 4 + (nint)first);
	}

	internal static unsafe dkr.a* MoveEntryRange(dkr.a* first, dkr.a* last, dkr.a* dest, dku* allocator, dkr.a* unused, cxm tag)
	{
		uint num = (uint)(int)(((nint)last - (nint)first >> 2) * 4);
		return (dkr.a*)((nint)a((void*)dest, (void*)first, num) + (int)num);
	}

	/// <summary>
	/// Rotates [first, last) left by the length of [first, middle) by following swap cycles. For
	/// example, a,b,c,d,e with middle at c gives c,d,e,a,b.
	/// </summary>
	internal static unsafe void RotateBlocksInts(int* first, int* middle, int* last, int* distanceTag, int* valueTag)
	{
		// shift and total are counted in ints, not bytes.
		int shift = (int)((nint)middle - (nint)first >> 2);
		int total = (int)((nint)last - (nint)first >> 2);
		int count = total;
		int factor = shift;
		if (shift != 0)
		{
			int remainder;
			// Euclid's loop leaves the greatest common divisor of total and shift in count, which
			// is the number of separate cycles. For 5 and 2 it gives 1.
			do
			{
				remainder = count % factor;
				count = factor;
				factor = remainder;
			}
			while (remainder != 0);
		}
		if (count < total && count > 0)
		{
			// Cycles start at first+count and step down to first+1. Together these cover every
			// residue modulo the cycle count.
			int* hole = first + count;
			do
			{
				int* next = hole;
				int* shifted = hole + shift;
				int* next1 = (shifted != last) ? shifted : first;
				int* step;
				do
				{
					int temp = *next;
					*next = *next1;
					*next1 = temp;
					next = next1;
					int remaining = (int)((nint)last - (nint)next1 >> 2);
					// Moves shift places forward and wraps past last back to first. In the
					// 5-element example, from index 3 with 2 remaining it steps to index 0.
					step = (shift < remaining) ? (next1 + shift) : (first + (shift - remaining));
					next1 = step;
				}
				while ((nint)step != (nint)hole);
				count--;
				hole--;
			}
			while (count > 0);
		}
	}

	internal static unsafe c7e* CopyC5pValue(IndexStorage* storage, c7e* target)
	{
		*(int*)target = *(int*)storage;
		return target;
	}

	/// <summary>
	/// After a, the second field is set equal to the first, leaving an empty span with the storage
	/// kept.
	/// </summary>
	internal static unsafe void FreeC5pBlock(IndexStorage* storage)
	{
		a((IterationBase*)storage);
		*(int*)((nint)storage + 4) = *(int*)storage;
	}

	/// <summary>
	/// After a, the target takes the source's three fields and the source's fields are zeroed. The
	/// source is left empty and only the target refers to the storage.
	/// </summary>
	internal static unsafe void MoveBufferOwnership(NativeTableOwner* target, NativeTableOwner* source, cxa tag)
	{
		a((IterationBase*)target, (IterationBase*)source);
		*(int*)target = *(int*)source;
		*(int*)((nint)target + 4) = *(int*)((nint)source + 4);
		*(int*)((nint)target + 8) = *(int*)((nint)source + 8);
		*(int*)source = 0;
		*(int*)((nint)source + 4) = 0;
		*(int*)((nint)source + 8) = 0;
	}

	internal static unsafe c5q* MoveStructRange(c5q* first, c5q* last, c5q* dest, c6w* allocator)
	{
		cxn tag = default(cxn);
		return ckm(first, last, dest, allocator, tag);
	}

	/// <summary>
	/// Same as RotateRangeInts for 12-byte elements. The returned position is computed in whole
	/// 12-byte units.
	/// </summary>
	internal static unsafe c5q* RotateStructRange(c5q* first, c5q* middle, c5q* last)
	{
		if ((nint)first != (nint)middle && (nint)middle != (nint)last)
		{
			a(first, middle, last, null, null);
		}
		return (c5q*)(((nint)last - (nint)middle) / 12 * 12 + (nint)first);
	}

	/// <summary>
	/// Copies the table's first two fields, zeroes the third and then runs b on the pair.
	/// </summary>
	internal static unsafe NativeTable.b* InitializePairFromBuffer(NativeTable.b* pair, NativeTable* table)
	{
		*(int*)pair = *(int*)table;
		*(int*)((nint)pair + 4) = *(int*)((nint)table + 4);
		*(int*)((nint)pair + 8) = 0;
		b(pair);
		return pair;
	}

	/// <summary>
	/// The first fields must match. If left's first and second fields are equal, the second fields
	/// decide. Otherwise the third fields decide.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool EqualsPairKey(NativeTable.b* left, NativeTable.b* right)
	{
		uint first = (uint)(*(int*)left);
		if ((int)first != *(int*)right)
		{
			return false;
		}
		uint second = (uint)(*(int*)((nint)left + 4));
		if (first == second)
		{
			return (int)second == *(int*)((nint)right + 4);
		}
		return *(int*)((nint)left + 8) == *(int*)((nint)right + 8);
	}

	/// <summary>
	/// Writes zero only when the byte is nonzero, so the byte ends at zero either way.
	/// </summary>
	internal static unsafe void ResetByteFlag(dk4* flag)
	{
		if (*(byte*)flag != 0)
		{
			*(byte*)flag = 0;
		}
	}
}
