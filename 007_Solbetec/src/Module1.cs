/*
 * Low-level helpers over raw native memory that the managed code reaches through pointers and
 * fixed byte offsets. The helpers cover ordered-tree lookup and teardown, small-buffer string
 * comparison, assignment and padding, printf-style format-string building, vector moves, checked
 * array allocation, and projection and geo-offset arithmetic. Most helpers are thin wrappers that
 * forward to another Module1 routine, and several share one layout rule: a list or vector keeps
 * its first, last and capacity pointers in three consecutive 32-bit words. Tree helpers share a
 * second rule: a node's child links sit at fixed offsets, and a nonzero byte at offset 13 marks
 * the sentinel that ends a walk.
 */
using System;
using System.Runtime.InteropServices;

internal partial class Module1
{
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool FindNodeBound(NodeTree* tree, NativeBuffer* key, NodeTree.InsertPosition* result, NodeCompare compare)
	{
		// The header sits 9 bytes before the tree pointer, and its word at offset 4 is the
		// starting parent, so an empty tree yields that value as the insert position.
		byte* header = (tree != null) ? ((byte*)tree - 9) : null;
		TreeNode* parent = (TreeNode*)(*(int*)(header + 4));
		TreeNode* node = Module1.GetTreeRoot(tree);
		bool isLess = false;
		InsertSide side = 0;
		if (node != null)
		{
			// Walks down from the root, remembering the last node visited as the parent. The link
			// at offset 56 is followed when the key sorts before the node, and the link at offset
			// 60 otherwise, until a missing link is reached.
			do
			{
				parent = node;
				isLess = Module1.IsLessThan(key, (NativeBuffer*)node);
				TreeLink* link;
				if (isLess)
				{
					link = (TreeLink*)(*(int*)((byte*)node + 56));
				}
				else
				{
					link = (TreeLink*)(*(int*)((byte*)node + 60));
				}
				if (link == null)
				{
					break;
				}
				// Links point 52 bytes into a node, so the node itself is found by stepping back
				// 52 bytes.
				node = (TreeNode*)((byte*)link - 52);
			}
			while (node != null);
			// Side 1 means the key was not less than the final parent, so it goes on the offset-60
			// side. Side 0 means the offset-56 side, or an empty tree.
			if (!isLess)
			{
				side = (InsertSide)1;
			}
		}
		*(int*)result = (int)side;
		TreeNode* position;
		if (parent != null)
		{
			// The stored position is the parent's link address (parent + 52), not the node start.
			// This matches how links are stored.
			position = (TreeNode*)((byte*)parent + 52);
		}
		else
		{
			position = null;
		}
		*(int*)((byte*)result + 4) = (int)position;
		// The result is always true, so callers learn the outcome only from the two words written
		// into result.
		return true;
	}

	internal unsafe static void WritePadded(NativeBuffer* buffer, sbyte* text, uint length, long width, sbyte fill, int flags, sbyte sign, [MarshalAs(UnmanagedType.U1)] bool center)
	{
		// The buffer is emptied first, so its previous contents never survive.
		Module1.Truncate(buffer, 0U);
		if (width > 0L)
		{
			uint requested = (uint)width;
			// Padding applies only when the width exceeds the text length. Otherwise the code
			// falls through to write the sign and text unpadded.
			if (requested > length)
			{
				long signCount;
				if (sign != 0)
				{
					signCount = 1L;
				}
				else
				{
					signCount = 0L;
				}
				// The sign takes one column of the width. For example, width 8, length 3 and a
				// sign give padding 4.
				long padding = width - length - signCount;
				long trailing = 0L;
				long leading = 0L;
				Module1.ReserveCapacity(buffer, requested);
				if (center)
				{
					// When centering, the odd column goes to the left. Padding 5 gives leading 3
					// and trailing 2.
					trailing = padding / 2L;
					leading = padding - trailing;
				}
				else if ((flags & 64) != 0)
				{
					trailing = padding;
				}
				else
				{
					leading = padding;
				}
				// The output order is fill, sign, text, fill. For example, width 6, "12", sign '-'
				// and fill ' ' with no flags gives "   -12".
				if (leading != 0L)
				{
					Module1.AppendFill(buffer, (uint)leading, fill);
				}
				if (sign != 0)
				{
					Module1.AppendFill(buffer, 1U, sign);
				}
				if (length != 0U)
				{
					Module1.AppendChars(buffer, text, length);
				}
				if (trailing != 0L)
				{
					Module1.AppendFill(buffer, (uint)trailing, fill);
				}
				return;
			}
		}
		int signLength;
		if (sign == 0)
		{
			signLength = 0;
		}
		else
		{
			signLength = 1;
		}
		// This path is taken when the width is zero or negative, or no larger than the length.
		// Only the optional sign and the text are written.
		Module1.ReserveCapacity(buffer, (uint)signLength + length);
		if (sign != 0)
		{
			Module1.AppendFill(buffer, 1U, sign);
		}
		if (length != 0U)
		{
			Module1.AppendChars(buffer, text, length);
		}
	}

	/// <summary>
	/// Binary search over 8-byte entries for the first entry whose leading 32-bit word, compared
	/// unsigned, is not below the value's leading word. It returns last if no such entry exists.
	/// </summary>
	internal unsafe static IndexedEntry* LowerBound(IndexedEntry* first, IndexedEntry* last, IndexedEntry* value, DoubleComparer comparer, int* unused)
	{
		// The element count is the byte span divided by the 8-byte entry size.
		int count = (int)(((byte*)last - (byte*)first) >> 3);
		if (0 < count)
		{
			uint key = (uint)(*(int*)value);
			do
			{
				int half = count / 2;
				IndexedEntry* middle = (IndexedEntry*)((byte*)first + half * 8);
				if ((uint)(*(int*)middle) < key)
				{
					first = (IndexedEntry*)((byte*)middle + 8);
					// Skips the middle element as well as the lower half: count - half - 1. For
					// example, count 5 with the middle too small leaves 2 entries after the
					// middle.
					count = -1 - half + count;
				}
				else
				{
					count = half;
				}
			}
			while (0 < count);
		}
		return first;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsLessThan(NativeBuffer* left, NativeBuffer* right)
	{
		// Right's length is the word at offset 16. The capacity word at offset 20 decides where
		// the characters live.
		uint size = (uint)(*(int*)((byte*)right + 16));
		sbyte* text;
		// With a capacity of 16 or more, the characters are in a separate block pointed to by the
		// first word. Below 16, they are stored inline at the start of the buffer.
		if (16U <= (uint)(*(int*)((byte*)right + 20)))
		{
			text = (sbyte*)(*(int*)right);
		}
		else
		{
			text = (sbyte*)right;
		}
		// All of left (from 0 for its length at offset 16) is compared with right's characters.
		// Only a negative result counts as less, so equal strings give false.
		return Module1.CompareRange(left, 0U, (uint)(*(int*)((byte*)left + 16)), text, size) < 0;
	}

	internal unsafe static NodeFactory* CreateTreeNode(NodeFactory* factory, NativeBuffer* value)
	{
		// A 28-byte node block is allocated before construction so the value can be built in
		// place.
		NodeFactory.Node* block = (NodeFactory.Node*)Module1.NewBlock(28U);
		bool done = false;
		NodeFactory.Node* node;
		try
		{
			if (block == null)
			{
				node = null;
				done = true;
			}
			else
			{
				node = Module1.ConstructNode(block, value);
				done = true;
			}
		}
		finally
		{
			// If ConstructNode throws, done is still false, so the block is freed before the
			// exception leaves. A null allocation skips construction and yields a null node.
			if (!done)
			{
				Module1.DeleteBlock((void*)block);
			}
		}
		*(int*)factory = (int)node;
		return factory;
	}

	internal unsafe static uint* CopyBytes(uint* first, uint* last, uint* destination, UIntRangeTag* tag, uint* unused, MemMover mover)
	{
		// The element count times 4 gives the byte length of the uint range.
		uint byteCount = (uint)(int)((last - first) * 4);
		// The return value is the pointer MoveMemory returns, advanced by byteCount. It marks the
		// end of the copied range.
		return (uint*)((byte*)Module1.MoveMemory((void*)destination, (void*)first, byteCount) + (int)byteCount);
	}

	internal unsafe static int CompareStrings(NativeBuffer* left, NativeBuffer* right)
	{
		// Same small-buffer lookup as IsLessThan, but the raw three-way result of CompareRange is
		// returned.
		uint size = (uint)(*(int*)((byte*)right + 16));
		sbyte* text;
		if (16U <= (uint)(*(int*)((byte*)right + 20)))
		{
			text = (sbyte*)(*(int*)right);
		}
		else
		{
			text = (sbyte*)right;
		}
		return Module1.CompareRange(left, 0U, (uint)(*(int*)((byte*)left + 16)), text, size);
	}

	internal unsafe static sbyte* BuildFormatSpec(FormatState* state, sbyte* output, sbyte* conversion, int flags)
	{
		*output = 37;
		sbyte* ptr = output + 1;
		if ((flags & 32) != 0)
		{
			*ptr = 43;
			ptr++;
		}
		if ((flags & 8) != 0)
		{
			*ptr = 35;
			ptr++;
		}
		sbyte length = *conversion;
		// A length modifier of 'L' (76) is written as "I64". Any other first conversion character
		// is copied as is.
		if (length != 76)
		{
			*ptr = length;
			ptr++;
		}
		else
		{
			*ptr = 73;
			ptr++;
			*ptr = 54;
			ptr++;
			*ptr = 52;
			ptr++;
		}
		sbyte specifier;
		// Bits 1024, 2048 and 512 select the base. Exactly 1024 gives 'o' (111). Exactly 2048
		// gives hex, and anything else keeps the conversion's own specifier character.
		int baseField = flags & 3584;
		if (baseField == 1024)
		{
			specifier = 111;
		}
		else if (baseField != 2048)
		{
			specifier = conversion[1];
		}
		else
		{
			// With flag bit 4 set, the shift clears bit 32 and the result is 'X' (88). Without it,
			// 32 | 88 gives 'x' (120).
			specifier = (sbyte)((~(flags << 3) & 32) | 88);
		}
		*ptr = specifier;
		// The string is terminated right after the specifier, so output must hold up to eight
		// bytes.
		ptr[1] = 0;
		return output;
	}

	internal unsafe static NativeBuffer* AssignFrom(NativeBuffer* target, NativeBuffer* source)
	{
		// The self-assignment check matters because Tidy would release the storage that MoveFrom
		// is about to take over.
		if (target != source)
		{
			Module1.Tidy(target, true, 0U);
			Module1.MoveFrom(target, source);
		}
		return target;
	}

	internal unsafe static void ReleaseHandle(StreamOwner.Handle* handle)
	{
		Module1.ReleaseOwner((ResourceOwner*)handle);
	}

	internal unsafe static void ReleaseHandle(OutputHandle* handle)
	{
		Module1.ReleaseOwner((ResourceOwner*)handle);
	}

	internal unsafe static void ReleaseHandle(InputHandle* handle)
	{
		Module1.ReleaseOwner((ResourceOwner*)handle);
	}

	internal unsafe static NativeBuffer* InitFill(NativeBuffer* buffer, uint count, sbyte value)
	{
		*(int*)((byte*)buffer + 16) = 0;
		*(int*)((byte*)buffer + 20) = 0;
		Module1.Tidy(buffer, false, 0U);
		Module1.AssignFill(buffer, count, value);
		return buffer;
	}

	internal unsafe static sbyte* DuplicateString(sbyte* text, sbyte* unused, CharAllocator* allocator)
	{
		// Scans to the terminator. The count includes the terminator, so "ab" gives 3.
		sbyte* end = text;
		if (*text != 0)
		{
			do
			{
				end++;
			}
			while (*end != 0);
		}
		uint count = (uint)(int)(end - text + 1);
		sbyte* copy = (sbyte*)Module1.AllocateChars(count);
		if (0U < count)
		{
			// Writing through text + offset lands in copy, so one pointer walks both strings.
			int offset = (int)(copy - text);
			do
			{
				*(text + offset) = *text;
				count -= 1U;
				text++;
			}
			while (count > 0U);
		}
		return copy;
	}

	internal unsafe static void ReleaseFields(FormatBuffers* buffers)
	{
		// Frees the three buffers stored at byte offsets 8, 16 and 20. Offsets 0, 4 and 12 are
		// left untouched.
		Module1.FreeFormatBuffer(*(int*)((byte*)buffers + 8));
		Module1.FreeFormatBuffer(*(int*)((byte*)buffers + 16));
		Module1.FreeFormatBuffer(*(int*)((byte*)buffers + 20));
	}

	internal unsafe static sbyte* BuildFloatFormat(FormatState* state, sbyte* output, sbyte length, int flags)
	{
		*output = 37;
		sbyte* ptr = output + 1;
		if ((flags & 32) != 0)
		{
			*ptr = 43;
			ptr++;
		}
		if ((flags & 16) != 0)
		{
			*ptr = 35;
			ptr++;
		}
		*ptr = 46;
		ptr++;
		*ptr = 42;
		ptr++;
		if (length != 0)
		{
			*ptr = length;
			ptr++;
		}
		// Bits 4096 and 8192 choose the style: 8192 gives 'f', both bits give 'a', 4096 alone
		// gives 'e', and neither gives 'g'.
		int floatField = flags & 12288;
		sbyte specifier;
		// Flag bit 4 selects uppercase, except that 'f' stays lowercase in both branches.
		if ((flags & 4) != 0)
		{
			if (floatField == 8192)
			{
				specifier = 102;
			}
			else if (floatField == 12288)
			{
				specifier = 65;
			}
			else if (floatField != 4096)
			{
				specifier = 71;
			}
			else
			{
				specifier = 69;
			}
			*ptr = specifier;
			ptr++;
		}
		else
		{
			if (floatField == 8192)
			{
				specifier = 102;
			}
			else if (floatField == 12288)
			{
				specifier = 97;
			}
			else if (floatField != 4096)
			{
				specifier = 103;
			}
			else
			{
				specifier = 101;
			}
			*ptr = specifier;
			ptr++;
		}
		*ptr = 0;
		return output;
	}

	internal unsafe static void ReleaseHandle(MappedHandle* handle)
	{
		Module1.ReleaseOwner((ResourceOwner*)handle);
	}

	internal unsafe static NativeBuffer* AssignRange(NativeBuffer* target, NativeBuffer* source)
	{
		if (target != source)
		{
			// A count of uint.MaxValue requests all of source from offset 0. The identity check
			// skips copying a buffer onto itself.
			Module1.AssignSubstring(target, source, 0U, uint.MaxValue);
		}
		return target;
	}

	internal unsafe static IntHandle* ReadLowPart(SplitValue* value, IntHandle* result)
	{
		*(int*)result = *(int*)value;
		return result;
	}

	internal unsafe static IntHandle* ReadHighPart(SplitValue* value, IntHandle* result)
	{
		*(int*)result = *(int*)((byte*)value + 4);
		return result;
	}

	internal unsafe static void FreeHandle(LinkList* list)
	{
		Module1.DeleteBlock((void*)(*(int*)list));
	}

	internal unsafe static HandleRef* SetHandle(HandleRef* handle, HandleTarget* target, BlockDisposer* disposer)
	{
		*(int*)handle = (int)target;
		return handle;
	}

	internal unsafe static SlotList* InitializeEmpty(SlotList* list, Allocator* allocator, ListAllocTag* tag)
	{
		*(int*)list = 0;
		*(int*)((byte*)list + 4) = 0;
		*(int*)list = (int)Module1.CreateListHead((ListBase*)list);
		return list;
	}

	internal unsafe static ListIterator* CopyHandle(SlotList* list, ListIterator* result)
	{
		*(int*)result = *(int*)list;
		return result;
	}

	internal unsafe static LinkList* InitializeEmpty(LinkList* list, Allocator* allocator, ListAllocTag* tag)
	{
		*(int*)list = 0;
		*(int*)((byte*)list + 4) = 0;
		*(int*)list = (int)Module1.CreateListHead((ListBase*)list);
		return list;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool AreEqual(CursorValue* left, CursorValue* right)
	{
		// Equality compares only the first 32-bit word of each cursor.
		return *(int*)left == *(int*)right;
	}

	internal unsafe static SlotIterator* SetPointer(SlotIterator* iterator, Slot* slot, SlotOwner* owner)
	{
		*(int*)iterator = (int)slot;
		return iterator;
	}

	internal unsafe static DispatchValue* StoreValue(DispatchValue* target, double* value)
	{
		Module1.AssignValue(target, value);
		return target;
	}

	internal unsafe static Slot* AllocateArray(uint count, Slot* tag)
	{
		void* block = null;
		if (count != 0U)
		{
			// 76695844 is the largest count whose size times 56 still fits in a uint, so larger
			// counts are rejected before the multiplication can wrap.
			if (76695844U < count)
			{
				Module1.RaiseLengthError();
				// If RaiseLengthError returns, null is returned. A zero count also yields null
				// without allocating.
				return null;
			}
			block = Module1.NewBlock(count * 56U);
			if (block == null)
			{
				Module1.RaiseLengthError();
				return null;
			}
		}
		return (Slot*)block;
	}

	internal unsafe static void ClearState(StateBlock* state)
	{
	}

	internal unsafe static void DispatchWrite(int flags, int kind, DispatchWriter* writer, void* value, DispatchContext context, DispatchKind dispatchKind, DispatchSink* sink, DispatchSink2* sink2)
	{
		// Kinds 0 to 4 each write one value of the matching type. Kinds 5 to 19 and any other
		// value write nothing.
		switch (kind)
		{
		case 0:
			Module1.WriteValues(writer, (bool*)value, 1);
			break;
		case 1:
			Module1.WriteValues(writer, (int*)value, 1);
			break;
		case 2:
			Module1.WriteValues(writer, (double*)value, 1);
			break;
		case 3:
			Module1.WriteValues(writer, (NativeBuffer*)value, 1);
			break;
		case 4:
			Module1.WriteValues(writer, (DoubleVector*)value, 1);
			break;
		case 5:
			break;
		case 6:
			break;
		case 7:
			break;
		case 8:
			break;
		case 9:
			break;
		case 10:
			break;
		case 11:
			break;
		case 12:
			break;
		case 13:
			break;
		case 14:
			break;
		case 15:
			break;
		case 16:
			break;
		case 17:
			break;
		case 18:
			break;
		case 19:
			break;
		}
	}

	internal unsafe static void DispatchRelease(int flags, int kind, DispatchTarget* target, void* value, DispatchContext context, DispatchKind dispatchKind, DispatchSink* sink, DispatchSink2* sink2)
	{
		// Only kinds 3 (buffer) and 4 (double vector) own storage to free. Every other kind needs
		// no release.
		switch (kind)
		{
		case 0:
			break;
		case 1:
			break;
		case 2:
			break;
		case 3:
			Module1.Tidy((NativeBuffer*)value, true, 0U);
			break;
		case 4:
			Module1.ReleaseDoubles((DoubleVector*)value);
			break;
		case 5:
			break;
		case 6:
			break;
		case 7:
			break;
		case 8:
			break;
		case 9:
			break;
		case 10:
			break;
		case 11:
			break;
		case 12:
			break;
		case 13:
			break;
		case 14:
			break;
		case 15:
			break;
		case 16:
			break;
		case 17:
			break;
		case 18:
			break;
		case 19:
			break;
		}
	}

	internal unsafe static void MoveFrom(DoubleVector* target, DoubleVector* source, MoveTag tag)
	{
		// Ownership is transferred before the three words are copied. Zeroing the source
		// afterwards leaves the block owned by target alone.
		Module1.TransferOwnership((BlockDisposer*)target, (BlockDisposer*)source);
		*(int*)target = *(int*)source;
		*(int*)((byte*)target + 4) = *(int*)((byte*)source + 4);
		*(int*)((byte*)target + 8) = *(int*)((byte*)source + 8);
		*(int*)source = 0;
		*(int*)((byte*)source + 4) = 0;
		*(int*)((byte*)source + 8) = 0;
	}

	internal unsafe static DoubleVector* MoveAssign(DoubleVector* target, DoubleVector* source)
	{
		*(int*)target = 0;
		*(int*)((byte*)target + 4) = 0;
		*(int*)((byte*)target + 8) = 0;
		Module1.TransferOwnership((BlockDisposer*)target, (BlockDisposer*)source);
		*(int*)target = *(int*)source;
		*(int*)((byte*)target + 4) = *(int*)((byte*)source + 4);
		*(int*)((byte*)target + 8) = *(int*)((byte*)source + 8);
		*(int*)source = 0;
		*(int*)((byte*)source + 4) = 0;
		*(int*)((byte*)source + 8) = 0;
		return target;
	}

	internal unsafe static void FreeMemory(void* block)
	{
		Module1.DeleteBlock(block);
	}

	internal unsafe static void ClearBlock(EmptyBlock* block)
	{
	}

	internal unsafe static void FreeBlock(void* block)
	{
		Module1.FreeHeap(block);
	}

	internal unsafe static void* AllocateBytes(uint size)
	{
		return Module1.AllocateHeap(size);
	}

	internal static int GetTiffFormatCode(GeoTiffExporter.TiffFormat format)
	{
		if ((int)format != 0)
		{
			// The unsigned subtraction accepts exactly formats 1 and 2. Negative values wrap to
			// large numbers and fall through to the exception.
			if ((uint)((int)format - 1) <= 1U)
			{
				return 925707;
			}
			throw new ArgumentException(string.Format("Invalid geotiff format {0}", format));
		}
		return 198659;
	}

	internal unsafe static void ReleaseHandle(ExportHandle* handle)
	{
		Module1.ReleaseOwner((ResourceOwner*)handle);
	}

	internal unsafe static void ReleaseHandle(ImportHandle* handle)
	{
		Module1.ReleaseOwner((ResourceOwner*)handle);
	}

	internal unsafe static void ReleaseHandle(GridHandle* handle)
	{
		Module1.ReleaseOwner((ResourceOwner*)handle);
	}

	internal static void InitMachineEpsilon()
	{
		// 2.220446049250313E-16 is double machine epsilon, so SqrtEpsilon becomes about 1.49E-8.
		Module1.SqrtEpsilon = Math.Sqrt(2.220446049250313E-16);
	}

	internal static void InitSqrtEpsilon()
	{
		// This reads SqrtEpsilon, so InitMachineEpsilon must run first. Otherwise the value would
		// be sqrt(0) = 0.
		Module1.FourthRootEpsilon = Math.Sqrt(Module1.SqrtEpsilon);
	}

	internal unsafe static void AddGeoOffset(GeoPoint* point, int offsetX, int offsetY, int offsetZ, int unit)
	{
		double* coords = (double*)point;
		// The unit selects the scale applied to the integer offsets before they are added to x, y
		// and z. Any unlisted unit leaves the point unchanged.
		if (unit <= 16777216)
		{
			switch (unit)
			{
			// Unit 16777216 adds the offsets unscaled, unit 0 scales by 0.01 and unit 8388608
			// scales by 0.1.
			case 16777216:
				coords[0] = offsetX + coords[0];
				coords[1] = offsetY + coords[1];
				coords[2] = offsetZ + coords[2];
				break;
			case 0:
				coords[0] = offsetX * 0.01 + coords[0];
				coords[1] = offsetY * 0.01 + coords[1];
				coords[2] = offsetZ * 0.01 + coords[2];
				break;
			case 8388608:
				coords[0] = offsetX * 0.1 + coords[0];
				coords[1] = offsetY * 0.1 + coords[1];
				coords[2] = offsetZ * 0.1 + coords[2];
				break;
			}
		}
		else if (unit != 25165824)
		{
			if (unit == 268435456)
			{
				coords[0] = offsetX * 0.001 + coords[0];
				coords[1] = offsetY * 0.001 + coords[1];
				coords[2] = offsetZ * 0.001 + coords[2];
			}
		}
		else
		{
			// For unit 25165824, y is unchanged and z combines two offsets. offsetY 1 and offsetZ
			// 5 give (32767 + 5) * 0.01 = 327.72.
			coords[0] = offsetX * 0.01 + coords[0];
			coords[1] = coords[1] + 0.0;
			coords[2] = (offsetY * 32767 + offsetZ) * 0.01 + coords[2];
		}
	}

	internal unsafe static ScaleFactors* ReadScaleFactors(PackedScale* packed, ScaleFactors* result)
	{
		byte* source = (byte*)packed;
		double* values = (double*)result;
		// Packed layout: an unsigned 32-bit value and two unsigned 16-bit values in hundredths,
		// then two signed 16-bit values and one unsigned 16-bit value in ten-thousandths. For
		// example, 12345 becomes 123.45.
		values[0] = (uint)(*(int*)source) / 100.0;
		values[1] = (uint)(*(ushort*)(source + 4)) / 100.0;
		values[2] = (uint)(*(ushort*)(source + 6)) / 100.0;
		values[3] = *(short*)(source + 8) / 10000.0;
		values[4] = *(short*)(source + 10) / 10000.0;
		values[5] = (uint)(*(ushort*)(source + 12)) / 10000.0;
		return result;
	}

	internal unsafe static void CopyScaleParams(Projection* projection, ScaleFactors* factors)
	{
		byte* target = (byte*)projection;
		double* source = (double*)factors;
		*(double*)(target + 176) = source[0];
		*(double*)(target + 184) = source[1];
		*(double*)(target + 192) = source[2];
		*(double*)(target + 200) = source[3];
		*(double*)(target + 208) = source[4];
		*(double*)(target + 216) = source[5];
		Module1.RecalculateProjection(projection);
	}

	internal unsafe static void CopyProjectionParams(Projection* projection, ModuleData* data)
	{
		byte* target = (byte*)projection;
		double* source = (double*)data;
		*(double*)(target + 32) = source[0];
		*(double*)(target + 40) = source[1];
		*(double*)(target + 48) = source[2];
		*(double*)(target + 56) = source[3];
		*(double*)(target + 64) = source[4];
		*(double*)(target + 72) = source[5];
		*(double*)(target + 80) = source[6];
		*(double*)(target + 88) = source[7];
		*(double*)(target + 96) = source[8];
		*(double*)(target + 104) = source[9];
		*(double*)(target + 112) = source[10];
		*(double*)(target + 120) = source[11];
		*(double*)(target + 128) = source[12];
		*(double*)(target + 136) = source[13];
		*(double*)(target + 144) = source[14];
		*(double*)(target + 152) = source[15];
		*(double*)(target + 160) = source[16];
		Module1.RecalculateProjection(projection);
	}

	internal unsafe static void InsertElement(NativeRecordTable* table, NativeRecord* record)
	{
		// The table's words are begin (0), end (4) and capacity end (8), and records are 96 bytes.
		uint last = (uint)(*(int*)((byte*)table + 4));
		bool isInside = !((uint)record >= last) && !((uint)(*(int*)table) > (uint)record);
		// A record that lives inside the table could move when ReserveExtra reallocates. Its index
		// is kept and its address recomputed from the new base.
		if (isInside)
		{
			int index = ((int)record - *(int*)table) / 96;
			if ((int)last == *(int*)((byte*)table + 8))
			{
				Module1.ReserveExtra(table, 1U);
			}
			// The source address is rebuilt from the possibly new begin pointer, which is why the
			// index was taken first.
			NativeRecord* source = (NativeRecord*)(index * 96 + *(int*)table);
			NativeRecord* target = (NativeRecord*)(*(int*)((byte*)table + 4));
			NativeRecord* start = target;
			bool constructed = false;
			try
			{
				if (target != null)
				{
					Module1.ConstructRecord(target, source);
				}
				constructed = true;
			}
			finally
			{
				// If ConstructRecord throws, OnCopyFailure gets the slot and end is not advanced,
				// so the table size stays unchanged.
				if (!constructed)
				{
					Module1.OnCopyFailure((void*)start, (void*)target);
				}
			}
			*(int*)((byte*)table + 4) = *(int*)((byte*)table + 4) + 96;
		}
		else
		{
			if ((int)last == *(int*)((byte*)table + 8))
			{
				Module1.ReserveExtra(table, 1U);
			}
			NativeRecord* target = (NativeRecord*)(*(int*)((byte*)table + 4));
			NativeRecord* start = target;
			bool constructed = false;
			try
			{
				if (target != null)
				{
					Module1.ConstructRecord(target, record);
				}
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					Module1.OnCopyFailure((void*)start, (void*)target);
				}
			}
			*(int*)((byte*)table + 4) = *(int*)((byte*)table + 4) + 96;
		}
	}

	internal unsafe static RecordState* CopyStateFrom(RecordState* target, RecordState* source)
	{
		byte* to = (byte*)target;
		byte* from = (byte*)source;
		*(int*)(to + 4) = *(int*)(from + 4);
		// Both buffers are copied through AssignRange, so copying a state onto itself leaves them
		// intact.
		Module1.AssignRange((NativeBuffer*)(to + 8), (NativeBuffer*)(from + 8));
		Module1.AssignRange((NativeBuffer*)(to + 32), (NativeBuffer*)(from + 32));
		*(int*)(to + 56) = *(int*)(from + 56);
		*(int*)(to + 60) = *(int*)(from + 60);
		*(int*)(to + 64) = *(int*)(from + 64);
		Module1.CopyTag((RecordTag*)(to + 68), (RecordTag*)(from + 68));
		*(double*)(to + 80) = *(double*)(from + 80);
		*(double*)(to + 88) = *(double*)(from + 88);
		*(int*)(to + 96) = *(int*)(from + 96);
		*(int*)(to + 100) = *(int*)(from + 100);
		*(to + 104) = *(from + 104);
		*(to + 105) = *(from + 105);
		return target;
	}

	internal unsafe static void DisposeBuffer(StreamBuffer* buffer)
	{
		Module1.DisposeBufferBase((StreamBufferBase*)buffer);
	}

	internal unsafe static void ReleaseBuffer(ByteBuffer* buffer)
	{
		Module1.FreeByteBuffer(buffer);
	}

	internal unsafe static SizeValue* ReadSize(SizeSource* source, SizeValue* result)
	{
		*(int*)result = *(int*)source;
		return result;
	}

	internal unsafe static void ReleaseStorage(StorageVector* storage)
	{
		Module1.ReleaseStorageFields(storage);
	}

	internal unsafe static void FreeRaw(SlotTable* table)
	{
		Module1.DeleteBlock((void*)(*(int*)table));
	}

	internal unsafe static void FreeRaw(StorageHandle* handle)
	{
		Module1.DeleteBlock((void*)(*(int*)handle));
	}

	internal unsafe static BlockList* InitializeEmpty(BlockList* list, Allocator* allocator, BlockListTag* tag)
	{
		*(int*)list = 0;
		*(int*)((byte*)list + 4) = 0;
		*(int*)list = (int)Module1.CreateBlockHead((BlockListBase*)list);
		return list;
	}

	internal unsafe static void ReleaseStorageFields(StorageVector* storage)
	{
		// Nothing happens while begin is null. After release, all three words are zeroed, so a
		// second call is a no-op.
		if (*(int*)storage != 0)
		{
			Module1.OrphanAll((BlockDisposer*)storage);
			Module1.DeleteBlock((void*)(*(int*)storage));
			*(int*)storage = 0;
			*(int*)((byte*)storage + 4) = 0;
			*(int*)((byte*)storage + 8) = 0;
		}
	}

	internal unsafe static SlotTable* InitializeEmpty(SlotTable* table, Allocator* allocator, SlotTableTag* tag)
	{
		*(int*)table = 0;
		*(int*)((byte*)table + 4) = 0;
		*(int*)table = (int)Module1.CreateSlotHead((SlotTableBase*)table);
		return table;
	}

	internal unsafe static void ReleaseSlot(SlotTableBase* table, SlotNode* node)
	{
		Module1.DeleteBlock((void*)node);
	}

	internal unsafe static SlotCursor* SetPointer(SlotCursor* cursor, SlotNode* node, SlotTableOwner* owner)
	{
		*(int*)cursor = (int)node;
		return cursor;
	}

	internal unsafe static void ReleaseSlot(BlockListBase* list, BlockNode* node)
	{
		Module1.DeleteBlock((void*)node);
	}

	internal unsafe static SlotNode* AllocateSlots(uint count, SlotNode* tag)
	{
		void* block = null;
		if (count != 0U)
		{
			// 153391689 is the largest count whose 28-byte size still fits in a uint.
			if (153391689U < count)
			{
				Module1.RaiseLengthError();
				return null;
			}
			block = Module1.NewBlock(count * 28U);
			if (block == null)
			{
				Module1.RaiseLengthError();
				return null;
			}
		}
		return (SlotNode*)block;
	}

	internal unsafe static BlockNode* AllocateBlocks(uint count, BlockNode* tag)
	{
		void* block = null;
		if (count != 0U)
		{
			if (153391689U < count)
			{
				Module1.RaiseLengthError();
				return null;
			}
			block = Module1.NewBlock(count * 28U);
			if (block == null)
			{
				Module1.RaiseLengthError();
				return null;
			}
		}
		return (BlockNode*)block;
	}

	internal unsafe static RawRecord* MergeNodes2(RawRecord* first, RawRecord* middle, RawRecord* last, RawRecordComparer* comparer)
	{
		return Module1.MergeNodesCore(first, middle, last, comparer, default(MergeTag));
	}

	internal unsafe static RawRecord* MergeNodes(RawRecord* first, RawRecord* middle, RawRecord* last, RawRecordComparer* comparer)
	{
		return Module1.MergeNodesCore(first, middle, last, comparer, default(MergeTag));
	}

	internal unsafe static void FreeRaw(BlockHandle* handle)
	{
		Module1.DeleteBlock((void*)(*(int*)handle));
	}

	internal unsafe static void FreeRaw(IndexHandle* handle)
	{
		Module1.DeleteBlock((void*)(*(int*)handle));
	}

	internal unsafe static void DestroyTree(RecordTree* tree, RecordTreeNode* node)
	{
		RecordTreeNode* next = node;
		// A nonzero byte at offset 13 marks the sentinel, so passing it frees nothing.
		if (*(sbyte*)((byte*)node + 13) == 0)
		{
			do
			{
				// Recursion handles the subtree at offset 8, and the loop follows the link at
				// offset 0. This keeps the recursion depth bounded by one side of the tree.
				Module1.DestroyTree(tree, (RecordTreeNode*)(*(int*)((byte*)next + 8)));
				// The next link is read before the node is freed, since the node's memory is gone
				// afterwards.
				next = (RecordTreeNode*)(*(int*)next);
				RecordPair* pair = (RecordPair*)((byte*)node + 16);
				// The value at node + 16 owns storage 4 bytes in, which must be released before
				// the node block is deleted.
				Module1.ReleaseStorageFields((RecordStorage*)((byte*)pair + 4));
				Module1.DeleteBlock((void*)node);
				node = next;
			}
			while (*(sbyte*)((byte*)next + 13) == 0);
		}
	}

	internal unsafe static void DestroyTree(EntryTree* tree, EntryTreeNode* node)
	{
		EntryTreeNode* next = node;
		if (*(sbyte*)((byte*)node + 13) == 0)
		{
			do
			{
				Module1.DestroyTree(tree, (EntryTreeNode*)(*(int*)((byte*)next + 8)));
				next = (EntryTreeNode*)(*(int*)next);
				// Entry values are disposed before their node is freed, in the same order as
				// RecordTree.
				Module1.DisposeEntryValue((EntryValue*)((byte*)node + 16));
				Module1.DeleteBlock((void*)node);
				node = next;
			}
			while (*(sbyte*)((byte*)next + 13) == 0);
		}
	}

	internal unsafe static void ReleaseStorageFields(RecordStorage* storage)
	{
		if (*(int*)storage != 0)
		{
			Module1.OrphanAll((BlockDisposer*)storage);
			Module1.DeleteBlock((void*)(*(int*)storage));
			*(int*)storage = 0;
			*(int*)((byte*)storage + 4) = 0;
			*(int*)((byte*)storage + 8) = 0;
		}
	}

	internal unsafe static void FreeRaw(LinkHandle* handle)
	{
		Module1.DeleteBlock((void*)(*(int*)handle));
	}

	internal unsafe static void DestroyTree(KeyTree* tree, KeyTreeNode* node)
	{
		KeyTreeNode* next = node;
		if (*(sbyte*)((byte*)node + 13) == 0)
		{
			do
			{
				Module1.DestroyTree(tree, (KeyTreeNode*)(*(int*)((byte*)next + 8)));
				next = (KeyTreeNode*)(*(int*)next);
				// Key nodes hold no owned value, so each node is freed directly.
				Module1.DeleteBlock((void*)node);
				node = next;
			}
			while (*(sbyte*)((byte*)next + 13) == 0);
		}
	}
}
