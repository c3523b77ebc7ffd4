internal unsafe partial class Module1
{
    internal static void RunNativeCallback()
    {
        // Takes the address of the static NativeCallback method as an unmanaged function pointer
        // and hands it to RegisterCallback.
        RegisterCallback(&NativeCallback);
    }

    internal static double ToUnixSeconds(OleDate* date)
    {
        // Reads a double at byte offset 8 and an int day count at offset 4 of the date record. A
        // time of -1.0 or less yields 0.0. Otherwise the day count minus 40587 is scaled by 86400
        // and the time is added, so day 40588 with time 30.0 gives 86400 + 30 = 86430.0.
        double time = *(double*)((nint)date + 8);
        double seconds = (time > -1.0) ? (*(int*)((nint)date + 4) - 40587) * 86400.0 + time : 0.0;
        return seconds;
    }

    internal static NativeBuffer* AssignFrom2(NativeBuffer* target, NativeBuffer* source)
    {
        // Skipping when both pointers are equal keeps a self-assignment from tidying away the
        // contents it would then move from. Tidy with true runs on target's current contents
        // before MoveFrom overwrites its fields.
        if (target != source)
        {
            Tidy(target, true, 0);
            MoveFrom(target, source);
        }

        return target;
    }

    internal static void ReleaseIntVector(IntVector* vector)
    {
        DestroyIntVector(vector);
    }

    internal static void PushBackInt(IntVector* vector, int* value)
    {
        // An IntVector holds three 32-bit pointers: the first element at offset 0, one past the
        // last element at offset 4, and the end of capacity at offset 8. A push writes at offset
        // 4's address and then bumps that pointer by one 4-byte int.
        int* end = ((int*)*(int*)((nint)vector + 4));
        int* slot;

        // When value points into the vector's own storage, its position is saved as an index,
        // because Grow can move the storage and leave value dangling. The element is then re-read
        // from the possibly new block through that index.
        if (value < end && ((int*)*(int*)vector) <= value)
        {
            long index = value - ((int*)*(int*)vector);

            // Growth happens only when the end pointer has reached the capacity pointer, that is,
            // when the vector is full.
            if (end == ((int*)*(int*)((nint)vector + 8)))
            {
                Grow(vector, 1);
            }

            // Rebuilt from the current first pointer after Grow, so index 3 gives first + 12
            // bytes.
            int* element = ((int*)*(int*)vector) + index;
            slot = ((int*)*(int*)((nint)vector + 4));
            int* start = slot;

            // The flag is set only after the write finishes, so the finally block calls
            // OnCopyFailure only when the write threw. The end pointer is advanced only after that
            // point.
            bool copied = false;
            try
            {
                if (slot != null)
                {
                    *slot = *element;
                }

                copied = true;
            }
            finally
            {
                if (!copied)
                {
                    OnCopyFailure(start, slot);
                }
            }

            *(int*)((nint)vector + 4) += 4;
        }
        else
        {
            // A value outside the vector stays valid across Grow, so no index has to be saved.
            if (end == ((int*)*(int*)((nint)vector + 8)))
            {
                Grow(vector, 1);
            }

            slot = ((int*)*(int*)((nint)vector + 4));

            if (slot != null)
            {
                *slot = *value;
            }

            *(int*)((nint)vector + 4) += 4;
        }
    }

    internal static void EmplaceBack(ItemVector* vector, NativeBuffer* value)
    {
        // Same push shape as PushBackInt, but for 24-byte NativeBuffer elements. These are moved
        // rather than copied, so the source buffer is left empty afterwards.
        NativeBuffer* end = ((NativeBuffer*)*(int*)((nint)vector + 4));
        NativeBuffer* slot;
        NativeBuffer* start;

        if (value < end && ((NativeBuffer*)*(int*)vector) <= value)
        {
            // The byte distance is divided by the 24-byte element size, so a value at first + 48
            // gives index 2. After a possible Grow, the element pointer is rebuilt as index * 24
            // from the new first.
            nint index = ((nint)value - (nint)(((NativeBuffer*)*(int*)vector))) / 24;

            if (end == ((NativeBuffer*)*(int*)((nint)vector + 8)))
            {
                Grow(vector, 1);
            }

            NativeBuffer* element = (NativeBuffer*)(index * 24 + (nint)(((NativeBuffer*)*(int*)vector)));
            slot = ((NativeBuffer*)*(int*)((nint)vector + 4));
            start = slot;

            bool moved = false;
            try
            {
                // Before moving into the raw slot, its length (offset 16) and capacity (offset 20)
                // are zeroed and Tidy(false) is run. This gives the uninitialized slot an
                // empty-buffer state that MoveFrom can then fill.
                if (slot != null)
                {
                    *(int*)((nint)slot + 16) = 0;
                    *(int*)((nint)slot + 20) = 0;
                    Tidy(slot, false, 0);
                    MoveFrom(slot, element);
                }

                moved = true;
            }
            finally
            {
                if (!moved)
                {
                    OnCopyFailure(start, slot);
                }
            }

            *(int*)((nint)vector + 4) += 24;
        }
        else
        {
            // For a value outside the vector nothing is re-read after Grow. The end pointer
            // advances 24 bytes only after MoveFrom has returned.
            if (end == ((NativeBuffer*)*(int*)((nint)vector + 8)))
            {
                Grow(vector, 1);
            }

            slot = ((NativeBuffer*)*(int*)((nint)vector + 4));
            start = slot;

            bool moved = false;
            try
            {
                if (slot != null)
                {
                    *(int*)((nint)slot + 16) = 0;
                    *(int*)((nint)slot + 20) = 0;
                    Tidy(slot, false, 0);
                    MoveFrom(slot, value);
                }

                moved = true;
            }
            finally
            {
                if (!moved)
                {
                    OnCopyFailure(start, slot);
                }
            }

            *(int*)((nint)vector + 4) += 24;
        }
    }

    internal static void ReleaseItemVector(ItemVector* vector)
    {
        DestroyItemVector(vector);
    }

    internal static void DestroyIntVector(IntVector* vector)
    {
        // A null first pointer means nothing is allocated, so a call on an empty vector does
        // nothing. All three pointers are zeroed after freeing, so a second call also does
        // nothing.
        if (((int*)*(int*)vector) != null)
        {
            DisposeBlock((BlockDisposer*)vector);
            FreeMemory(((int*)*(int*)vector));
            *(int*)vector = 0;
            *(int*)((nint)vector + 4) = 0;
            *(int*)((nint)vector + 8) = 0;
        }
    }

    internal static void DestroyItemVector(ItemVector* vector)
    {
        if (((NativeBuffer*)*(int*)vector) != null)
        {
            // Elements are tidied by DestroyRange before FreeMemory releases the block holding
            // them, so each buffer's own storage is handled first.
            DisposeBlock((BlockDisposer*)vector);
            DestroyRange(vector, ((NativeBuffer*)*(int*)vector), ((NativeBuffer*)*(int*)((nint)vector + 4)));
            FreeMemory(((NativeBuffer*)*(int*)vector));
            *(int*)vector = 0;
            *(int*)((nint)vector + 4) = 0;
            *(int*)((nint)vector + 8) = 0;
        }
    }

    internal static void DestroyRange(ItemVector* vector, NativeBuffer* first, NativeBuffer* last)
    {
        NativeBuffer* current = first;

        // Walks [first, last) in 24-byte steps. last must be first plus a whole number of
        // elements, because the loop only stops on exact equality.
        if (first != last)
        {
            do
            {
                Tidy(current, true, 0);
                current = (NativeBuffer*)((nint)current + 24);
            } while (current != last);
        }
    }

    internal static int* CopyInts(int* first, int* last, int* destination, IntAllocator* allocator, int* unused, MemMover mover)
    {
        // The byte distance is rounded down to a multiple of 4, so 10 ints apart gives 40 bytes.
        // The returned pointer is MoveMemory's result advanced by that many bytes.
        uint size = (uint)(int)(((nint)last - (nint)first >> 2) * 4);
        return (int*)((nint)MoveMemory(destination, first, size) + (int)size);
    }

    internal static NativeBuffer* InitFrom(NativeBuffer* target, NativeBuffer* source)
    {
        *(int*)((nint)target + 16) = 0;
        *(int*)((nint)target + 20) = 0;
        Tidy(target, false, 0);

        MoveFrom(target, source);

        return target;
    }

    internal static void OnCopyFailure(void* start, void* current)
    {
    }

    internal static void MoveFrom(NativeBuffer* target, NativeBuffer* source)
    {
        // A NativeBuffer keeps its length at offset 16 and its capacity at offset 20. With
        // capacity below 16 the characters sit inline from offset 0; otherwise offset 0 holds a
        // pointer to them, as GetBuffer and IsAtEnd also read it.
        if ((uint)*(int*)((nint)source + 20) < 16U)
        {
            // The inline case copies length + 1 bytes, so length 5 moves 6 bytes from source's
            // inline area to target's.
            uint size = (uint)(*(int*)((nint)source + 16) + 1);

            if (size != 0)
            {
                MoveMemory(target, source, size);
            }
        }
        else
        {
            // The heap case hands over just the pointer, then clears source's pointer so that only
            // target refers to the block.
            sbyte** slot = (sbyte**)target;

            bool moved = false;
            try
            {
                if (target != null)
                {
                    *(int*)slot = *(int*)source;
                }

                moved = true;
            }
            finally
            {
                if (!moved)
                {
                    OnCopyFailure(slot, target);
                }
            }

            *(int*)source = 0;
        }

        *(int*)((nint)target + 16) = *(int*)((nint)source + 16);
        *(int*)((nint)target + 20) = *(int*)((nint)source + 20);
        // Length and capacity are copied to target first, and then Tidy(false) runs on source,
        // whose pointer slot no longer refers to the moved block.
        Tidy(source, false, 0);
    }

    internal static CharIterator* GetBuffer(NativeBuffer* buffer, CharIterator* iterator)
    {
        // Points the iterator at the first character, inline or on the heap depending on the
        // capacity at offset 20.
        sbyte* data = (16U <= (uint)*(int*)((nint)buffer + 20)) ? ((sbyte*)*(int*)buffer) : (sbyte*)buffer;
        *(int*)iterator = (int)(data);
        return iterator;
    }

    internal static CharPointer* SetPointer(CharPointer* pointer, sbyte* value, BlockDisposer* disposer)
    {
        *(int*)pointer = (int)(value);
        return pointer;
    }

    internal static CharIterator* GetBufferEnd(NativeBuffer* buffer, CharIterator* iterator)
    {
        // The end is start plus length, so an inline buffer of length 5 yields buffer + 5.
        sbyte* data = (16U <= (uint)*(int*)((nint)buffer + 20)) ? ((sbyte*)*(int*)buffer) : (sbyte*)buffer;
        *(int*)iterator = (int)(data + *(int*)((nint)buffer + 16));
        return iterator;
    }

    internal static void ResetValue(NativeBuffer* buffer)
    {
        Tidy(buffer, true, 0);
    }

    internal static void ProcessMarker(MarkerTarget* target, sbyte** marker)
    {
    }

    internal static void ReleaseHandle(GeoOffset* offset)
    {
    }

    internal static void ReleaseBlocks(DoubleVector* vector)
    {
        // Same release pattern as DestroyIntVector: nothing happens when the first pointer is
        // null, and all three pointers are zeroed after freeing.
        if (((double*)*(int*)vector) != null)
        {
            DisposeBlock((BlockDisposer*)vector);
            FreeMemory(((double*)*(int*)vector));
            *(int*)vector = 0;
            *(int*)((nint)vector + 4) = 0;
            *(int*)((nint)vector + 8) = 0;
        }
    }

    internal static void ResetState(NativeHandle2* handle)
    {
    }

    internal static DoublePointer* SetDoublePtr(DoublePointer* pointer, double* value, BlockDisposer* disposer)
    {
        *(int*)pointer = (int)(value);
        return pointer;
    }

    internal static void DisposeSelf(DisposableBuffer* buffer)
    {
        ReleaseContents(buffer);
    }

    internal static NativeBuffer* AssignString(NativeBuffer* buffer, sbyte* text)
    {
        *(int*)((nint)buffer + 16) = 0;
        *(int*)((nint)buffer + 20) = 0;
        Tidy(buffer, false, 0);
        sbyte* end;
        uint length;

        // The length is found by scanning for the zero byte, so text must be non-null and
        // zero-terminated. For "abc" the scan stops at offset 3, giving length 3; an empty string
        // gives 0.
        if (*text == 0)
        {
            length = 0;
        }
        else
        {
            end = text;

            do
            {
                end = end + 1;
            }
            while (*end != 0);

            length = (uint)(int)(end - text);
        }

        AssignChars(buffer, text, length);
        return buffer;
    }

    internal static NativeBuffer* CopyFromOther(NativeBuffer* buffer, NativeBuffer* other)
    {
        *(int*)((nint)buffer + 16) = 0;
        *(int*)((nint)buffer + 20) = 0;
        Tidy(buffer, false, 0);
        // The buffer is first made empty. It is then given other's contents from offset 0 with
        // uint.MaxValue as the count, which asks for everything from the start.
        AssignSubstring(buffer, other, 0, uint.MaxValue);
        return buffer;
    }

    internal static void DisposeTail(TailHolder* holder)
    {
        // The inner part at offset 104 goes through DestroyBase before DestroyState. DisposeLinks,
        // DisposeMap and DisposeHeap follow the same order, with offsets 96, 80 and 24.
        TailHolder* inner = (TailHolder*)((nint)holder + 104);
        DestroyBase(inner);
        DestroyState((StateHandle*)inner);
    }

    internal static void ReleaseMain(MainRecord* record)
    {
        ReleaseBase((MainBase*)record);
    }

    internal static void ReleaseBlock(BlockRecord* block)
    {
        // A zero handle marks an empty block and is not passed to ReleaseNativeBlock.
        uint handle = (uint)(*(int*)block);

        if (handle != 0)
        {
            ReleaseNativeBlock(handle);
        }
    }

    internal static void ReleaseRecord(RecordData* record)
    {
        // ReleaseRecord, ReleaseEntry, ReleaseNode and ReleaseCell each reinterpret their argument
        // as a ResourceOwner and forward it to ReleaseOwner.
        ReleaseOwner((ResourceOwner*)record);
    }

    internal static void ReleaseEntry(EntryData* entry)
    {
        ReleaseOwner((ResourceOwner*)entry);
    }

    internal static void ReleaseNode(NodeData* node)
    {
        ReleaseOwner((ResourceOwner*)node);
    }

    internal static void ReleaseCell(CellData* cell)
    {
        ReleaseOwner((ResourceOwner*)cell);
    }

    internal static void DestroyElements(TextCursor* cursor)
    {
        Tidy((NativeBuffer*)cursor, true, 0);
    }

    internal static void DestroyTail(TailRecord* record)
    {
        // The buffer being tidied begins 8 bytes into the record.
        Tidy((NativeBuffer*)((nint)record + 8), true, 0);
    }

    internal static void ReleaseGuard(GuardRecord* guard)
    {
        ReleaseFlagged((FlaggedHandle*)guard);
    }

    internal static void ReleaseContainer(NodeStore* store)
    {
        ReleaseStore(store);
    }

    internal static void CloseStream(FileBuffer* buffer)
    {
        // Bit 0 of the int at offset 60 marks that there is buffer memory to close and free. The
        // put side is closed if a put base exists; otherwise the get side is closed.
        if ((*(int*)((nint)buffer + 60) & 1) != 0)
        {
            if (GetPutBase((StreamBuffer*)buffer) != null)
            {
                ClosePut((StreamBuffer*)buffer);
            }
            else
            {
                CloseGet((StreamBuffer*)buffer);
            }

            GetBufferStart((StreamBuffer*)buffer);
            FreeMemory((void*)GetBufferStart((StreamBuffer*)buffer));
        }

        // The get and put areas and the int at offset 56 are cleared in every case. Bit 0 is
        // cleared last, so a repeated call skips the close and free.
        SetGetArea((StreamBuffer*)buffer, 0, 0, 0);
        SetPutArea((StreamBuffer*)buffer, 0, 0);
        *(int*)((nint)buffer + 56) = 0;
        *(int*)((nint)buffer + 60) = *(int*)((nint)buffer + 60) & -2;
    }

    internal static void ReleaseSection(SectionRecord* section)
    {
        ReleaseTable((PointerStack*)section);
    }

    internal static void ReleaseStore(NodeStore* store)
    {
        // Nodes are 112 bytes each, and DestroyNodeRange runs on each one before the block is
        // freed. The pointers are then zeroed, so repeat calls do nothing.
        if (((NodeRecord*)*(int*)store) != null)
        {
            DisposeBlock((BlockDisposer*)store);
            DestroyNodeRange(store, ((NodeRecord*)*(int*)store), ((NodeRecord*)*(int*)((nint)store + 4)));
            FreeMemory(((NodeRecord*)*(int*)store));
            *(int*)store = 0;
            *(int*)((nint)store + 4) = 0;
            *(int*)((nint)store + 8) = 0;
        }
    }

    internal static int MapOpenFlags(FileBuffer* buffer, int mode)
    {
        int flags = 0;
        int initial;

        // Maps mode bits to flag bits: a clear bit 1 starts from 4, a clear bit 2 adds 2, bit 8
        // adds 8 and bit 4 adds 16. For mode 6 that gives 4, no 2, plus 16, so 20.
        if ((mode & 1) != 0)
        {
            initial = flags;
        }
        else
        {
            initial = 4;
        }

        flags = initial;

        if ((mode & 2) == 0)
        {
            flags = flags | 2;
        }

        if ((mode & 8) != 0)
        {
            flags = flags | 8;
        }

        if ((mode & 4) != 0)
        {
            flags = flags | 16;
        }

        return flags;
    }

    internal static void ReleaseFlagged(FlaggedHandle* handle)
    {
        // The byte at offset 0 is the engaged marker for the handle stored at offset 4. It is
        // cleared after destruction, so through this path the handle is destroyed at most once.
        if (*(byte*)handle != 0)
        {
            DestroyHandle((NativeHandle3*)((nint)handle + 4));
            *(sbyte*)handle = 0;
        }
    }

    internal static void DestroyList(PointerStack* stack)
    {
        ReleaseTable(stack);
    }

    internal static void DestroyNodeRange(NodeStore* store, NodeRecord* first, NodeRecord* last)
    {
        NodeRecord* current = first;

        // Same loop shape as DestroyRange, stepping 112 bytes per NodeRecord. last must be
        // reachable from first in whole steps.
        if (first != last)
        {
            do
            {
                DestroyNode(current);
                current = (NodeRecord*)((nint)current + 112);
            } while (current != last);
        }
    }

    internal static void ReleaseTable(PointerStack* stack)
    {
        if (((void*)*(int*)stack) != null)
        {
            DisposeBlock((BlockDisposer*)stack);
            FreeMemory(((void*)*(int*)stack));
            *(int*)stack = 0;
            *(int*)((nint)stack + 4) = 0;
            *(int*)((nint)stack + 8) = 0;
        }
    }

    internal static void CloseStreamAlt(FileBufferAlt* buffer)
    {
        // Unlike CloseStream, ownership here is a whole byte at offset 60, and it is cleared
        // before the get and put areas are reset.
        if (*(byte*)((nint)buffer + 60) != 0)
        {
            if (GetPutBase((StreamBuffer*)buffer) != null)
            {
                ClosePut((StreamBuffer*)buffer);
            }
            else
            {
                CloseGet((StreamBuffer*)buffer);
            }

            GetBufferStart((StreamBuffer*)buffer);
            FreeMemory((void*)GetBufferStart((StreamBuffer*)buffer));
        }

        *(sbyte*)((nint)buffer + 60) = 0;
        SetGetArea((StreamBuffer*)buffer, 0, 0, 0);
        SetPutArea((StreamBuffer*)buffer, 0, 0);
        *(int*)((nint)buffer + 56) = 0;
    }

    internal static void DestroyLink(NativeHandleAlias* link)
    {
        DestroyHandle((NativeHandle3*)link);
    }

    internal static void DisposeLinks(LinkHolder* holder)
    {
        LinkHolder* inner = (LinkHolder*)((nint)holder + 96);
        DestroyBase(inner);
        DestroyState((StateHandle*)inner);
    }

    internal static void ReleaseMemory(MemoryRecord* record)
    {
        FreeMemory(((void*)*(int*)record));
    }

    internal static void NoOpTeardown(NodeChain* chain)
    {
    }

    internal static void Initialize(TextBuffer* buffer, TextSource* source, TextBuffer.Mode mode)
    {
        TextSource* count;
        sbyte** next;

        // The byte at offset 76 becomes 1 only for Append mode.
        int append = mode == TextBuffer.Mode.Append ? 1 : 0;
        *(sbyte*)((nint)buffer + 76) = (sbyte)append;
        *(sbyte*)((nint)buffer + 69) = 0;
        InitStreamBuffer((StreamBuffer*)buffer);

        // With a source, both pointer triples come from the same source fields: the pointer at
        // offset 8, the pointer at offset 0 and the int count at offset 4. The source pointer,
        // null or not, is stored at offset 80 afterwards.
        if (source != null)
        {
            next = (sbyte**)((nint)source + 8);
            count = (TextSource*)((nint)source + 4);

            SetPointers((StreamBuffer*)buffer, next, (sbyte**)source, (int*)count, next, (sbyte**)source, (int*)count);
        }

        *(int*)((nint)buffer + 80) = (int)(source);
        *(int*)((nint)buffer + 72) = InitialState;
        *(int*)((nint)buffer + 64) = 0;
    }

    internal static void UpdateHead(TextBuffer* buffer)
    {
        // The get area is reset only when the buffer start is the storage at offset 68. It is then
        // rebuilt from the value at offset 56 for its first two arguments and the int at 60 for
        // the third.
        if ((nint)GetBufferStart((StreamBuffer*)buffer) == (nint)buffer + 68)
        {
            int value = *(int*)((nint)buffer + 56);
            SetGetArea((StreamBuffer*)buffer, value, value, *(int*)((nint)buffer + 60));
        }
    }

    internal static ChainNode* AllocateNode(ChainNodeAllocator* allocator)
    {
        // Chain nodes are 72 bytes, which covers the link field at offset 64 and its forward
        // pointer at 68 used by AdvanceNode and RemoveRange. If OnAllocationFailure returns, null
        // is returned.
        void* node = AllocateMemory(72);

        if (node == null)
        {
            OnAllocationFailure();
        }

        return (ChainNode*)node;
    }

    internal static void ReleaseEmpty(ChainBase* chain)
    {
    }

    internal static void ReleaseSubRange(RecordOptions* options)
    {
        GuardRecord* guard = (GuardRecord*)((nint)options + 32);
        ReleaseFlagged((FlaggedHandle*)guard);
    }

    internal static CharPointer* GetEndPointer(NativeBuffer* buffer, CharPointer* pointer)
    {
        sbyte* data = (16U <= (uint)*(int*)((nint)buffer + 20)) ? ((sbyte*)*(int*)buffer) : (sbyte*)buffer;
        *(int*)pointer = (int)(data + *(int*)((nint)buffer + 16));
        return pointer;
    }

    internal static void ReleaseNative(NativeOptional* value)
    {
        ReleaseOptional((OptionalBuffer*)value);
    }

    internal static void TrimBack(NodeStore* store, uint count)
    {
        NodeRecord* newEnd;

        NodeRecord* end = ((NodeRecord*)*(int*)((nint)store + 4));
        // The end pointer moves back count * 112 bytes, so count 2 drops the last 224 bytes. count
        // must not exceed the number of stored records.
        newEnd = (NodeRecord*)((nint)end - (int)(count * 112));

        DestroyNodeRange(store, newEnd, end);
        *(int*)((nint)store + 4) = (int)(newEnd);
    }

    internal static void ReleaseOptional(OptionalBuffer* optional)
    {
        // The buffer at offset 4 is tidied only when the engaged byte is set, and the byte is
        // cleared afterwards.
        if (*(byte*)optional != 0)
        {
            Tidy((NativeBuffer*)((nint)optional + 4), true, 0);
            *(sbyte*)optional = 0;
        }
    }

    internal static void AssignOptional(OptionalBuffer* optional, NativeBuffer* value)
    {
        // Zeroed length and capacity make the slot at offset 4 fresh storage before the whole of
        // value is copied in. The engaged byte is set only after the copy has returned.
        NativeBuffer* target = (NativeBuffer*)((nint)optional + 4);
        void* start = target;

        bool assigned = false;
        try
        {
            if (target != null)
            {
                *(int*)((nint)target + 16) = 0;
                *(int*)((nint)target + 20) = 0;
                Tidy(target, false, 0);
                AssignSubstring(target, value, 0, uint.MaxValue);
            }

            assigned = true;
        }
        finally
        {
            if (!assigned)
            {
                OnCopyFailure(target, start);
            }
        }

        *(sbyte*)optional = 1;
    }

    internal static void ResetOptional(OptionalBuffer* optional, DispatchContext context)
    {
        // Unlike ReleaseOptional, this tidies without checking the engaged byte, then clears it.
        Tidy((NativeBuffer*)((nint)optional + 4), true, 0);
        *(sbyte*)optional = 0;
    }

    internal static bool IsAtEnd(TextCursor* cursor)
    {
        // The cursor begins with a NativeBuffer layout and keeps a position pointer at offset 28.
        // It is at the end when that pointer equals the data start plus the length.
        sbyte* data = (16U <= (uint)*(int*)((nint)cursor + 20)) ? ((sbyte*)*(int*)cursor) : (sbyte*)cursor;
        return ((sbyte*)*(int*)((nint)cursor + 28)) == data + *(int*)((nint)cursor + 16);
    }

    internal static NativeBuffer* AssignRange(NativeBuffer* buffer, CharIterator first, CharIterator last)
    {
        *(int*)((nint)buffer + 16) = 0;
        *(int*)((nint)buffer + 20) = 0;
        // The target is reset to an empty buffer, then filled from the iterator pair by
        // AssignIteratorRange.
        Tidy(buffer, false, 0);

        CharIteratorTag tag = default;
        AssignIteratorRange(buffer, first, last, tag);

        return buffer;
    }

    internal static void NormalizeFlags(NodeRecord* record)
    {
        // Flags live at offset 104 and a format word at offset 76, the word InitNode sets to 513.
        // If flag 1 is set and format has bit 64, flag 1 is cleared. Otherwise flag 2 is cleared,
        // the byte at 72 is set to 48, and format bits 64 and 128 are replaced by 256.
        uint flags = (uint)*(int*)((nint)record + 104);

        if ((flags & 1) != 0)
        {
            int format = *(int*)((nint)record + 76);

            if ((format & 64) != 0)
            {
                *(int*)((nint)record + 104) = (int)flags & -2;
            }
            else
            {
                *(int*)((nint)record + 104) = (int)flags & -3;
                *(sbyte*)((nint)record + 72) = 48;
                *(int*)((nint)record + 76) = format & -193 | 256;
            }
        }

        // Flags are re-read because the first branch may have changed them. Trace: flags 3 and
        // format 0 become flags 1 and format 256, and the next check then finds flag 2 clear.
        flags = (uint)*(int*)((nint)record + 104);

        // Flag 2 is dropped when format bit 32 is set.
        if ((flags & 2) != 0 && (*(int*)((nint)record + 76) & 32) != 0)
        {
            *(int*)((nint)record + 104) = (int)flags & -3;
        }
    }

    internal static NodeRecord* AllocateArray(uint count, NodeRecord* hint)
    {
        void* block = null;

        // Count 0 returns null without allocating. 38347922 is the largest count whose byte size
        // count * 112 (4294967264) still fits in a uint; one more would wrap.
        if (count != 0)
        {
            if (38347922U < count)
            {
                OnAllocationFailure();
                return null;
            }

            block = AllocateMemory(count * 112);

            if (block == null)
            {
                OnAllocationFailure();
                return null;
            }
        }

        return (NodeRecord*)block;
    }

    internal static void ResetFlag(FlagHolder* holder)
    {
        if (*(byte*)holder != 0)
        {
            *(sbyte*)holder = 0;
        }
    }

    internal static void DisposeMap(MapHolder* holder)
    {
        MapHolder* inner = (MapHolder*)((nint)holder + 80);
        DestroyBase(inner);
        DestroyState((StateHandle*)inner);
    }

    /// <summary>
    /// Starts a bit position at bit 0 of the vector's first word.
    /// </summary>
    internal static BitPosition* CopyHeader(BitVector* vector, BitPosition* position)
    {
        *(int*)position = *(int*)vector;
        *(int*)((nint)position + 4) = 0;
        return position;
    }

    internal static BitPosition* CopyHeaderWithBits(BitVector* vector, BitPosition* position)
    {
        *(int*)position = *(int*)vector;
        *(int*)((nint)position + 4) = 0;
        // The bit count at offset 12 is added to the start, so 40 bits yield the next 32-bit word
        // and bit 8.
        uint bits = (uint)*(int*)((nint)vector + 12);

        if (0 < bits)
        {
            Advance((BitIterator*)position, (int)bits);
        }

        return position;
    }

    internal static void RemoveRange(NodeChain* target, NodeChain* source, ChainAllocator* allocator)
    {
        // Links sit at offset 64 of a 72-byte node, and a link's forward pointer sits 4 bytes
        // further on, at node offset 68. Subtracting 64 from a link recovers its node.
        nint sourceBase = source != null ? (nint)source - 9 : 0;
        ChainNode* current = ((ChainNode*)*(int*)(sourceBase + 4));

        nint targetBase = target != null ? (nint)target - 9 : 0;
        ChainNode* last = ((ChainNode*)*(int*)(targetBase + 4));

        ChainNode* next;
        NodeChain* sourceHead;

        // Each pass clones the node after current and points last's forward link at the clone's
        // link. It also stores last's link in the clone's back slot, then continues from the
        // clone. The loop stops once the node just cloned is the one first read from source, so
        // the ring is walked once before CompleteRange runs.
        do
        {
            ChainLink* link = ((ChainLink*)*(int*)((nint)current + 68));
            next = link != null ? (ChainNode*)((nint)link - 64) : null;

            ChainNode* created = CloneNode(allocator, next);
            ChainNode* createdLink = created != null ? (ChainNode*)((nint)created + 64) : null;

            *(int*)((nint)last + 68) = (int)(createdLink);
            *(int*)((nint)created + 64) = (int)((ChainNode*)((nint)last + 64));

            current = next;
            last = created;

            sourceHead = source != null ? (NodeChain*)((nint)source - 9) : null;
        }
        while (next != ((ChainNode*)*(int*)((nint)sourceHead + 4)));

        CompleteRange((ChainBase*)target, (ChainBase*)source, allocator);
    }

    internal static TreeRoot* GetRoot(TreeHolder* holder)
    {
        return ((TreeRoot*)*(int*)((nint)holder + 4));
    }

    internal static void AdvanceNode(ChainNode** node)
    {
        ChainNode* current = *node;
        // A null forward link yields a null node.
        nint link = current != null ? (nint)current + 64 : 0;

        ChainLink* next = ((ChainLink*)*(int*)(link + 4));
        ChainNode* result = next != null ? (ChainNode*)((nint)next - 64) : null;

        *node = result;
    }

    internal static PointerArray* Reserve(PointerArray* array, ArrayAllocator* allocator, uint count)
    {
        *(int*)((nint)array + 4) = (int)count;
        PointerSlot* block = null;

        if (count != 0)
        {
            void* memory = null;

            // Counts above 536870911 skip the allocation, since count << 3 would no longer fit a
            // uint, and go to OnAllocationFailure. If that returns, the stored pointer stays null.
            if (536870911U >= count)
            {
                memory = AllocateMemory(count << 3);
            }

            if (memory != null)
            {
                block = (PointerSlot*)memory;
            }
            else
            {
                OnAllocationFailure();
            }
        }

        *(int*)((nint)array + 8) = (int)(block);
        return array;
    }

    internal static void ReleaseAllocation(PointerArray* array)
    {
        if (*(int*)((nint)array + 4) != 0)
        {
            FreeMemory(((void*)*(int*)((nint)array + 8)));
        }
    }

    internal static RecordOptions* CopyOptions(RecordOptions* target, RecordOptions* source)
    {
        *(long*)target = *(long*)source;
        *(long*)((nint)target + 8) = *(long*)((nint)source + 8);
        *(sbyte*)((nint)target + 16) = *(sbyte*)((nint)source + 16);
        *(int*)((nint)target + 20) = *(int*)((nint)source + 20);
        *(int*)((nint)target + 24) = *(int*)((nint)source + 24);
        *(int*)((nint)target + 28) = *(int*)((nint)source + 28);
        GuardRecord* guard = (GuardRecord*)((nint)target + 32);

        // CopyOptions and CopyRecord copy the same fields in the first 32 bytes, leaving bytes 17
        // to 19 untouched. This one passes the handle at offset 32 to ConstructFlagged, where
        // CopyRecord uses AssignFlagged.
        ConstructFlagged((FlaggedHandle*)guard, (FlaggedHandle*)((nint)source + 32));
        return target;
    }

    internal static void AssignFromCopy(OptionalBuffer* optional, NativeBuffer* value)
    {
        NativeBuffer* target = (NativeBuffer*)((nint)optional + 4);
        void* start = target;

        bool assigned = false;
        try
        {
            if (target != null)
            {
                *(int*)((nint)target + 16) = 0;
                *(int*)((nint)target + 20) = 0;
                Tidy(target, false, 0);
                // Same as AssignOptional except that value is moved, not copied, so MoveFrom
                // leaves value empty.
                MoveFrom(target, value);
            }

            assigned = true;
        }
        finally
        {
            if (!assigned)
            {
                OnCopyFailure(target, start);
            }
        }

        *(sbyte*)optional = 1;
    }

    internal static UIntSpan* InitSpan(UIntSpan* span, uint* data, uint count, BlockDisposer* disposer)
    {
        *(int*)span = (int)(data);
        *(int*)((nint)span + 4) = (int)count;
        return span;
    }

    internal static BitIterator* Advance(BitIterator* iterator, int offset)
    {
        int bit;

        // A bit iterator is a 32-bit word pointer at offset 0 plus a bit index from 0 to 31 at
        // offset 4. Only steps back past the current word take this path. Current 3 with offset -5
        // gives bit -2; the pointer drops by 4 + ((-1 - -2) >> 5) * 4 = 4 bytes and the index
        // becomes -2 & 31 = 30.
        if (offset < 0)
        {
            uint current = (uint)*(int*)((nint)iterator + 4);

            if (current < (uint)(-offset))
            {
                bit = offset + (int)current;
                *(int*)iterator = *(int*)iterator + (-4 - (int)((uint)(-1 - bit) >> 5 << 2));
                *(int*)((nint)iterator + 4) = bit & 31;
                return iterator;
            }
        }

        // Forward steps, and backward steps that stay in the current word, carry whole words into
        // the pointer. Bit 30 plus 5 gives 35, so the pointer gains 4 bytes and the index becomes
        // 3.
        bit = offset + *(int*)((nint)iterator + 4);
        *(int*)iterator = *(int*)iterator + (int)((uint)bit >> 5 << 2);
        *(int*)((nint)iterator + 4) = bit & 31;

        return iterator;
    }

    internal static int Distance(BitIterator* left, BitIterator* right)
    {
        // The pointer difference in bytes is turned into words (>> 2) and then into bits. Left at
        // word + 8 bit 3 and right at word bit 30 gives 2 * 32 - 30 + 3 = 37.
        return (*(int*)left - *(int*)right >> 2) * 32 - *(int*)((nint)right + 4) + *(int*)((nint)left + 4);
    }

    /// <summary>
    /// Moves the end pointer at offset 4 back by count 4-byte slots without releasing anything.
    /// </summary>
    internal static void Rewind(PointerStack* stack, uint count)
    {
        *(int*)((nint)stack + 4) = *(int*)((nint)stack + 4) + (int)count * -4;
    }

    internal static void ResetCursor(PointerStack* stack)
    {
        // Unlike ReleaseTable, the storage is kept: after DisposeBlock the end pointer is set back
        // to the start.
        DisposeBlock((BlockDisposer*)stack);
        *(int*)((nint)stack + 4) = *(int*)stack;
    }

    /// <summary>
    /// A NodeRecord is 112 bytes. It holds an int at 0 set to -1, buffers at 4 and 28, and an
    /// options block at 56. The fill byte lands at 72 and the 513 at 76, the byte and format word
    /// NormalizeFlags reads. A long sits at 96 and the flags at 104.
    /// </summary>
    internal static void InitNode(NodeRecord* record, sbyte fill)
    {
        *(int*)record = -1;
        *(long*)((nint)record + 96) = long.MaxValue;
        *(int*)((nint)record + 104) = 0;
        InitializeEmpty((NativeBuffer*)((nint)record + 4), 0);
        InitializeEmpty((NativeBuffer*)((nint)record + 28), 0);
        *(long*)((nint)record + 56) = 0;
        *(long*)((nint)record + 56 + 8) = 6;
        *(sbyte*)((nint)record + 56 + 16) = fill;
        *(int*)((nint)record + 56 + 20) = 513;
        *(int*)((nint)record + 56 + 28) = 0;
        *(int*)((nint)record + 56 + 24) = 0;
    }

    internal static void OnSetValue(MarkupWriter* writer, void* value)
    {
    }

    internal static void SetValue(MarkupWriter* writer, void* value)
    {
        // The value pointer is read as an int before ApplyValue is called.
        ApplyValue(writer, *(int*)value);
    }

    internal static bool AreEqual(IdValue* left, IdValue* right)
    {
        // Only the first int of each value is compared.
        return *(int*)left == *(int*)right;
    }

    internal static bool EqualsBuffer(NativeBuffer* buffer, NativeBuffer* other)
    {
        sbyte* data;
        uint size = (uint)*(int*)((nint)other + 16);

        // other's characters are taken inline or from its pointer according to its capacity.
        // buffer's whole length from offset 0 is compared against them, and equality rests on
        // CompareRange returning 0.
        if (16U <= (uint)*(int*)((nint)other + 20))
        {
            data = ((sbyte*)*(int*)other);
        }
        else
        {
            data = (sbyte*)other;
        }

        return CompareRange(buffer, 0, (uint)*(int*)((nint)buffer + 16), data, size) == 0;
    }

    internal static void WriteHeader(MarkupWriter* writer, NativeBuffer* text, int depth, bool indent, TailRecord* tail)
    {
        if (indent)
        {
            WriteIndent(writer, depth, tail);
        }

        // The text is wrapped in the markup comment delimiters "<!--" and "-->". The indentation
        // before and the newline after are written only when indent is true.
        WriteChar(WriteChar(WriteChar(WriteChar(writer, (sbyte)'<'), (sbyte)'!'), (sbyte)'-'), (sbyte)'-');
        WriteText(writer, text);
        WriteChar(WriteChar(WriteChar(writer, (sbyte)'-'), (sbyte)'-'), (sbyte)'>');

        if (indent)
        {
            WriteChar(writer, (sbyte)'\n');
        }
    }

    internal static KeyNode* FindNode(KeyNode* node, KeyNode* candidate, KeyTree* tree, NativeBuffer* key, KeyComparer* comparer)
    {
        // head is the not-found result. Each node whose key is not less than the searched key
        // becomes the candidate, and the search goes left (offset 56); otherwise it goes right
        // (offset 60). Links point 52 bytes into a node, hence the subtraction.
        KeyNode* head = candidate;

        if (node != null)
        {
            do
            {
                if (!IsLessThan((NativeBuffer*)node, key))
                {
                    candidate = node;
                    KeyLink* left = ((KeyLink*)*(int*)((nint)node + 56));

                    if (left == null)
                    {
                        break;
                    }

                    node = (KeyNode*)((nint)left - 52);
                }
                else
                {
                    KeyLink* right = ((KeyLink*)*(int*)((nint)node + 60));

                    if (right == null)
                    {
                        break;
                    }

                    node = (KeyNode*)((nint)right - 52);
                }
            }
            while (node != null);

            // The lowest not-less node matches only if key is also not less than it. Searching 5
            // among 3, 5 and 8 ends on 5 and returns it; searching 4 also ends on 5 but returns
            // head.
            if (candidate != head && !IsLessThan(key, (NativeBuffer*)candidate))
            {
                return candidate;
            }
        }

        return head;
    }

    internal static NodeRecord* SetRange(NodeRecord* first, NodeRecord* last, NodeRecord* destination, NodeAllocator* allocator)
    {
        IteratorTag tag = default;
        // Forwards with a default tag value and 0 as the fifth argument.
        return SetRangeTagged(first, last, destination, allocator, 0, tag);
    }

    internal static BitPosition* FillRange(BitPosition* destination, BitPosition first, BitPosition last, BitPosition value)
    {
        IteratorTag tag = default;
        FillRangeTagged(destination, first, last, value, tag);
        return destination;
    }

    internal static void DisposeHeap(HeapHolder* holder)
    {
        HeapHolder* inner = (HeapHolder*)((nint)holder + 24);
        DestroyBase(inner);
        DestroyState((StateHandle*)inner);
    }

    internal static NodeRecord* CopyNode(NodeRecord* target, NodeRecord* source)
    {
        *(int*)target = *(int*)source;

        // Field-by-field copy into an existing record: the int at 0, both buffers, the options via
        // CopyRecord, then the long at 96 and the flags at 104.
        AssignRange((NativeBuffer*)((nint)target + 4), (NativeBuffer*)((nint)source + 4));
        AssignRange((NativeBuffer*)((nint)target + 28), (NativeBuffer*)((nint)source + 28));

        CopyRecord((RecordOptions*)((nint)target + 56), (RecordOptions*)((nint)source + 56));

        *(long*)((nint)target + 96) = *(long*)((nint)source + 96);
        *(int*)((nint)target + 104) = *(int*)((nint)source + 104);

        return target;
    }

    internal static RecordOptions* CopyRecord(RecordOptions* target, RecordOptions* source)
    {
        *(long*)target = *(long*)source;
        *(long*)((nint)target + 8) = *(long*)((nint)source + 8);
        *(sbyte*)((nint)target + 16) = *(sbyte*)((nint)source + 16);
        *(int*)((nint)target + 20) = *(int*)((nint)source + 20);
        *(int*)((nint)target + 24) = *(int*)((nint)source + 24);
        *(int*)((nint)target + 28) = *(int*)((nint)source + 28);

        AssignFlagged((FlaggedHandle*)((nint)target + 32), (FlaggedHandle*)((nint)source + 32));

        return target;
    }

    internal static void ReleaseBytes(ByteRecord* record)
    {
        // Like ReleaseBlock, but the handle sits at offset 4.
        uint handle = (uint)*(int*)((nint)record + 4);
        if (handle != 0)
        {
            ReleaseNativeBlock(handle);
        }
    }
}
