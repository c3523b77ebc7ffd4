/*
 * Native-memory helpers for 32-bit layouts in which a growable array is three int words at offsets
 * 0, 4 and 8 (begin, end, capacity) and sizes come from subtracting addresses. The append routines
 * check whether the value being appended lives inside the array's own storage, record its index
 * before any growth, then copy or move it into the slot at end and advance end by the element
 * size. The clear routines orphan iterators, destroy any elements that own memory, free the
 * storage and zero all three words. Tree-freeing walks, planar point and segment tests, and
 * serializer dispatch by field-type code make up the rest.
 */
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// Returns the address one past the last pointer written at destination; the allocator, hint
    /// and mover arguments play no part in the result.
    /// </summary>
    internal static unsafe NativeGrid** MovePointerRangeForward(NativeGrid** first, NativeGrid** last, NativeGrid** destination, GridPointerAllocator* allocator, NativeGrid** hint, MemMover mover)
    {
        // Converts the byte distance to a pointer count and back, dropping any partial pointer.
        // For example, first 0x1000 and last 0x100C give 12 bytes, which is 3 pointers and 12
        // bytes to move.
        uint byteCount = (uint)((((int)last - (int)first) >> 2) * 4);
        return (NativeGrid**)((byte*)MoveBytes(destination, first, byteCount) + (int)byteCount);
    }

    /// <summary>
    /// Locates a row by address arithmetic and lets ReadCellValue pick the column from that row.
    /// </summary>
    internal static unsafe double SampleIndexedValue(NativeRowHandle* rows, int row, int column)
    {
        // The row start is base (the int at +32) plus stride (the int at +36) times row. For
        // example, base 0x2000, stride 24 and row 3 give 0x2000 + 72 = 0x2048.
        byte* rowStart = (byte*)(*(int*)((byte*)rows + 36) * row + *(int*)((byte*)rows + 32));
        return ReadCellValue(rows, rowStart, column);
    }

    internal static unsafe void ResetHandleA(HandleStateA* handle)
    {
    }

    internal static unsafe void ResetHandleB(HandleStateB* handle)
    {
    }

    internal static unsafe void DisposeBufferedState(NativeVertexCursor* cursor)
    {
        // The cursor's memory is treated directly as a VertexBuffer, so the buffer must begin at
        // the cursor's first byte.
        DisposeVertexBuffer((VertexBuffer*)cursor);
    }

    /// <summary>
    /// Always destroys the handle's contents, but frees the handle's own memory only when bit 0 of
    /// flags is set. The same address is returned in both cases.
    /// </summary>
    internal static unsafe void* AllocateAndFreeBlock(NativeGridHandle2* handle, uint flags)
    {
        DestroyGridHandle(handle);
        if ((flags & 1u) != 0u)
        {
            FreeMemory(handle);
        }
        return handle;
    }

    /// <summary>
    /// Stores the three inputs in the three outputs and always reports 1. The reader is not read.
    /// </summary>
    internal static unsafe int ReadTripleOutputs(TripleReader* reader, double first, double second, double third, double* firstOut, double* secondOut, double* thirdOut)
    {
        *firstOut = first;
        *secondOut = second;
        *thirdOut = third;
        return 1;
    }

    internal static unsafe void DisposeHeaderE(HeaderE* header)
    {
        // The body starts 4 bytes into the header, after its first word.
        DisposeHeaderBody((HeaderBody*)((byte*)header + 4));
    }

    internal static unsafe void DisposeHeaderG(HeaderG* header)
    {
        // Same layout as HeaderE: the body sits at offset 4.
        DisposeHeaderBody((HeaderBody*)((byte*)header + 4));
    }

    internal static unsafe void DisposeHeaderL(HeaderL* header)
    {
        // Same layout as HeaderE: the body sits at offset 4.
        DisposeHeaderBody((HeaderBody*)((byte*)header + 4));
    }

    /// <summary>
    /// Appends one 4-byte pointer to the block's array. When item points into the array itself,
    /// growth could move that storage, so the item's index is saved first and its address is
    /// rebuilt from the new begin afterwards.
    /// </summary>
    internal static unsafe void AppendPointerItem(Block* block, BlockItem** item)
    {
        uint last = (uint)(*(int*)((byte*)block + 4));
        // The test is an unsigned range check, begin <= item < end, so only an element that is
        // already live counts as aliased.
        bool aliased = (uint)item < last && (uint)(*(int*)block) <= (uint)item;
        if (aliased)
        {
            // Example: begin 0x3000 and item 0x3008 give index 2.
            int index = ((int)item - *(int*)block) >> 2;
            // The array is full when end equals the capacity word at +8, and it grows by exactly
            // one slot.
            if ((int)last == *(int*)((byte*)block + 8))
            {
                GrowBy(block, 1u);
            }
            // Rebuilt from the possibly new begin. Using item here would read freed storage after
            // a reallocation.
            BlockItem** source = (BlockItem**)(index * 4 + *(int*)block);
            BlockItem** target = (BlockItem**)(*(int*)((byte*)block + 4));
            bool copied = false;
            try
            {
                // A null end slot skips the write, but end still advances by 4 below.
                if (target != null)
                {
                    *(int*)target = *(int*)source;
                }
                copied = true;
            }
            finally
            {
                // The flag stays false only if the copy threw, so OnCopyFailure runs only on that
                // path before the exception continues.
                if (!copied)
                {
                    OnCopyFailure(target, target);
                }
            }
            *(int*)((byte*)block + 4) += 4;
        }
        else
        {
            // When item lies outside the array, growth cannot invalidate it, so it is read
            // directly after GrowBy.
            if ((int)last == *(int*)((byte*)block + 8))
            {
                GrowBy(block, 1u);
            }
            BlockItem** target = (BlockItem**)(*(int*)((byte*)block + 4));
            if (target != null)
            {
                *(int*)target = *(int*)item;
            }
            *(int*)((byte*)block + 4) += 4;
        }
    }

    internal static unsafe void ClearContainerB(PointerContainer* container)
    {
        // Delegates to ClearContainer, so both names behave the same.
        ClearContainer(container);
    }

    /// <summary>
    /// Releases the container's array and leaves it empty.
    /// </summary>
    internal static unsafe void ClearContainer(PointerContainer* container)
    {
        // An all-zero container is skipped. Because every word is zeroed afterwards, a second call
        // does nothing.
        if (*(int*)container != 0)
        {
            // Iterators are orphaned before the storage is freed.
            OrphanAll((BlockDisposer*)container);
            FreeMemory((void*)(*(int*)container));
            *(int*)container = 0;
            *(int*)((byte*)container + 4) = 0;
            *(int*)((byte*)container + 8) = 0;
        }
    }

    /// <summary>
    /// Allocates count entries of 32 bytes each. A count of 0 returns null without allocating.
    /// </summary>
    internal static unsafe NativeBlockEntry* AllocateNativeBlock(uint count, NativeBlockEntry* hint)
    {
        void* memory = null;
        if (count != 0u)
        {
            // The limit keeps count * 32 within 32 bits: 134217727 * 32 = 4294967264 fits, while
            // 134217728 * 32 would wrap to 0. A null return from AllocateMemory also goes to
            // ThrowBadAlloc.
            if (count > 134217727u || (memory = AllocateMemory(count * 32u)) == null)
            {
                ThrowBadAlloc();
                return null;
            }
        }
        return (NativeBlockEntry*)memory;
    }

    internal static unsafe BlockItem** MovePointerRangeWithTag(BlockItem** first, BlockItem** last, BlockItem** destination, BlockItemAllocator* allocator, BlockItem** hint, MemMover mover)
    {
        // Same count-then-move arithmetic as MovePointerRangeForward, here for BlockItem pointers.
        uint byteCount = (uint)((((int)last - (int)first) >> 2) * 4);
        return (BlockItem**)((byte*)MoveBytes(destination, first, byteCount) + (int)byteCount);
    }

    /// <summary>
    /// Empties the builder's segment list (at +12) and its node tree (at +4), then rebuilds only
    /// when the outline has at least 3 points and the path at least 2. It returns true only if the
    /// rebuild left the list non-empty. When there are too few points it returns false with both
    /// left empty.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TryRebuildSegments(SegmentBuilder* builder, Segment* outline, Segment* path)
    {
        SegmentList* segments = (SegmentList*)((byte*)builder + 12);
        OrphanAll((BlockDisposer*)segments);
        // Each segment frees its own points, then end is reset to begin. The array buffer and its
        // capacity are kept for reuse.
        DestroySegmentRange(segments, (Segment*)(*(int*)segments), (Segment*)(*(int*)((byte*)segments + 4)));
        *(int*)((byte*)segments + 4) = *(int*)segments;
        ClearTree((NodeTree*)((byte*)builder + 4));
        // Points are 16 bytes, so the count is (end - begin) >> 4. For example, an outline
        // spanning 48 bytes holds 3 points and passes.
        if ((uint)((*(int*)((byte*)outline + 4) - *(int*)outline) >> 4) >= 3u && (uint)((*(int*)((byte*)path + 4) - *(int*)path) >> 4) >= 2u)
        {
            // Building, linking and finishing run in this order on the same builder, each after
            // the list and tree were emptied above.
            BuildSegments(builder, outline, path);
            LinkSegments(builder, outline, path);
            FinishSegments(builder);
            // A non-empty list after the rebuild is the success condition.
            return *(int*)segments != *(int*)((byte*)segments + 4);
        }
        return false;
    }

    internal static unsafe void ResetEntryA(EntryA* entry)
    {
    }

    internal static unsafe void ResetEntryB(EntryB* entry)
    {
    }

    internal static unsafe void ResetPointA(NativePoint* point)
    {
    }

    internal static unsafe TreeCursor* ReadFirstField(NodeTree* tree, TreeCursor* cursor)
    {
        *(int*)cursor = *(int*)tree;
        return cursor;
    }

    /// <summary>
    /// Appends a 12-byte segment by moving it, so the appended source is left empty. It uses the
    /// same alias-safe index handling as AppendPointerItem.
    /// </summary>
    internal static unsafe void AppendSegment(SegmentList* list, Segment* segment)
    {
        uint last = (uint)(*(int*)((byte*)list + 4));
        bool aliased = (uint)segment < last && (uint)(*(int*)list) <= (uint)segment;
        if (aliased)
        {
            // Example: begin 0x4000 and segment 0x4018 give 24 / 12 = index 2.
            int index = ((int)segment - *(int*)list) / 12;
            if ((int)last == *(int*)((byte*)list + 8))
            {
                GrowBy(list, 1u);
            }
            Segment* source = (Segment*)(index * 12 + *(int*)list);
            Segment* target = (Segment*)(*(int*)((byte*)list + 4));
            bool moved = false;
            try
            {
                if (target != null)
                {
                    // The target is the unused slot past end, so MoveSegment takes over the
                    // source's point storage without overwriting a live segment.
                    MoveSegment(target, source);
                }
                moved = true;
            }
            finally
            {
                if (!moved)
                {
                    // Runs only when MoveSegment threw, before end would have advanced.
                    OnCopyFailure(target, target);
                }
            }
            *(int*)((byte*)list + 4) += 12;
        }
        else
        {
            if ((int)last == *(int*)((byte*)list + 8))
            {
                GrowBy(list, 1u);
            }
            // Recomputed after GrowBy because end moves when the array is reallocated.
            Segment* target = (Segment*)(*(int*)((byte*)list + 4));
            bool moved = false;
            try
            {
                if (target != null)
                {
                    MoveSegment(target, segment);
                }
                moved = true;
            }
            finally
            {
                if (!moved)
                {
                    OnCopyFailure(target, target);
                }
            }
            *(int*)((byte*)list + 4) += 12;
        }
    }

    internal static unsafe void DisposeSegment(Segment* segment)
    {
        // Only the segment's point storage is released; the 12 bytes of the segment itself are
        // left to its owner.
        ClearSegment(segment);
    }

    internal static unsafe PointIterator* ReadLeadingValue(Segment* segment, PointIterator* iterator)
    {
        *(int*)iterator = *(int*)segment;
        return iterator;
    }

    internal static unsafe PointIterator* ReadTrailingValue(Segment* segment, PointIterator* iterator)
    {
        *(int*)iterator = *(int*)((byte*)segment + 4);
        return iterator;
    }

    /// <summary>
    /// Appends one 16-byte point (x at offset 0, y at offset 8). It uses the same alias-safe index
    /// handling as the other appends but grows through GrowPointsBy.
    /// </summary>
    internal static unsafe void AppendPoint(Segment* segment, NativePoint* point)
    {
        uint last = (uint)(*(int*)((byte*)segment + 4));
        bool aliased = (uint)point < last && (uint)(*(int*)segment) <= (uint)point;
        if (aliased)
        {
            // Example: begin 0x5000 and point 0x5020 give 32 >> 4 = index 2, rebuilt below as new
            // begin + 32.
            int index = ((int)point - *(int*)segment) >> 4;
            if ((int)last == *(int*)((byte*)segment + 8))
            {
                GrowPointsBy(segment, 1u);
            }
            NativePoint* source = (NativePoint*)(index * 16 + *(int*)segment);
            NativePoint* target = (NativePoint*)(*(int*)((byte*)segment + 4));
            bool copied = false;
            try
            {
                if (target != null)
                {
                    *(double*)target = *(double*)source;
                    *(double*)((byte*)target + 8) = *(double*)((byte*)source + 8);
                }
                copied = true;
            }
            finally
            {
                if (!copied)
                {
                    OnCopyFailure(target, target);
                }
            }
            *(int*)((byte*)segment + 4) += 16;
        }
        else
        {
            if ((int)last == *(int*)((byte*)segment + 8))
            {
                GrowPointsBy(segment, 1u);
            }
            NativePoint* target = (NativePoint*)(*(int*)((byte*)segment + 4));
            bool copied = false;
            try
            {
                if (target != null)
                {
                    *(double*)target = *(double*)point;
                    *(double*)((byte*)target + 8) = *(double*)((byte*)point + 8);
                }
                copied = true;
            }
            finally
            {
                if (!copied)
                {
                    OnCopyFailure(target, target);
                }
            }
            *(int*)((byte*)segment + 4) += 16;
        }
    }

    internal static unsafe void ReleaseListHeader(ListHeader* header)
    {
        // Frees the block held in the first word without zeroing that word.
        FreeMemory((void*)(*(int*)header));
    }

    /// <summary>
    /// Frees a chain of nodes. The loop stops at a node whose byte at +13 is non-zero, and that
    /// node is not freed. Each node's +8 link is freed recursively, while the +0 link is followed
    /// iteratively.
    /// </summary>
    internal static unsafe void FreeTreeNodes(NodeTree* tree, TreeNode* node)
    {
        while (*((sbyte*)node + 13) == 0)
        {
            FreeTreeNodes(tree, (TreeNode*)(*(int*)((byte*)node + 8)));
            // The next link is read before FreeMemory, because the node cannot be read once freed.
            TreeNode* next = (TreeNode*)(*(int*)node);
            FreeMemory(node);
            node = next;
        }
    }

    internal static unsafe void DestroySegmentRange(SegmentList* list, Segment* first, Segment* last)
    {
        // Steps 12 bytes at a time; first must be reachable from last by whole segments, or the
        // loop would never meet last.
        for (Segment* current = first; current != last; current = (Segment*)((byte*)current + 12))
        {
            ClearSegment(current);
        }
    }

    internal static unsafe void ClearSegmentList(SegmentList* list)
    {
        // Unlike ClearSegment, each segment's own point array is released before the segment array
        // itself.
        if (*(int*)list != 0)
        {
            OrphanAll((BlockDisposer*)list);
            DestroySegmentRange(list, (Segment*)(*(int*)list), (Segment*)(*(int*)((byte*)list + 4)));
            FreeMemory((void*)(*(int*)list));
            *(int*)list = 0;
            *(int*)((byte*)list + 4) = 0;
            *(int*)((byte*)list + 8) = 0;
        }
    }

    /// <summary>
    /// Points are plain doubles with nothing of their own to release, so the array is freed without
    /// a per-element pass.
    /// </summary>
    internal static unsafe void ClearSegment(Segment* segment)
    {
        if (*(int*)segment != 0)
        {
            OrphanAll((BlockDisposer*)segment);
            FreeMemory((void*)(*(int*)segment));
            *(int*)segment = 0;
            *(int*)((byte*)segment + 4) = 0;
            *(int*)((byte*)segment + 8) = 0;
        }
    }

    /// <summary>
    /// The iterator holds only the raw point address; the owner is not recorded.
    /// </summary>
    internal static unsafe PointIterator* InitializeIteratorFromPoint(PointIterator* iterator, NativePoint* point, BlockDisposer* owner)
    {
        *(int*)iterator = (int)point;
        return iterator;
    }

    /// <summary>
    /// Compares the first words of the two handles.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AreHandlesEqual(IteratorHandle* left, IteratorHandle* right)
    {
        return *(int*)left == *(int*)right;
    }

    internal static unsafe NodeIterator* InitializeNodeIterator(NodeIterator* iterator, TreeNode* node, NodeIteratorTag* tag)
    {
        *(int*)iterator = (int)node;
        return iterator;
    }

    internal static unsafe SegmentIterator* InitializeSegmentIterator(SegmentIterator* iterator, Segment* segment, BlockDisposer* owner)
    {
        *(int*)iterator = (int)segment;
        return iterator;
    }

    /// <summary>
    /// Allocates count nodes of 48 bytes each, returning null for 0.
    /// </summary>
    internal static unsafe TreeNode* AllocateTreeNodes48(uint count, TreeNode* hint)
    {
        void* memory = null;
        if (count != 0u)
        {
            // 89478485 * 48 = 4294967280 still fits in 32 bits, while one more would exceed 2^32
            // and wrap.
            if (count > 89478485u || (memory = AllocateMemory(count * 48u)) == null)
            {
                ThrowBadAlloc();
                return null;
            }
        }
        return (TreeNode*)memory;
    }

    /// <summary>
    /// Finds the x at which the line from start to end reaches height y. The result has a presence
    /// byte at offset 0 and the value at offset 8.
    /// </summary>
    internal static unsafe OptionalDouble* InterpolateAtY(OptionalDouble* result, NativePoint* start, NativePoint* end, double y)
    {
        double startY = *(double*)((byte*)start + 8);
        double endY = *(double*)((byte*)end + 8);
        // The result is absent only when both endpoints lie strictly on the same side of y. An
        // endpoint exactly at y counts as a crossing.
        if (startY < y && endY < y || startY > y && endY > y)
        {
            *(sbyte*)result = 0;
            *(double*)((byte*)result + 8) = 0d;
            return result;
        }
        *(sbyte*)result = 1;
        // A horizontal segment reaching this point lies exactly at y, and start's x is returned to
        // avoid dividing by zero.
        if (endY == startY)
        {
            *(double*)((byte*)result + 8) = *(double*)start;
            return result;
        }
        double startX = *(double*)start;
        *(double*)((byte*)result + 8) = (*(double*)end - startX) * (y - startY) / (endY - startY) + startX;
        return result;
    }

    /// <summary>
    /// Tests containment with exact floating-point equality and no tolerance.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsPointOnSegment(NativePoint* point, NativePoint* start, NativePoint* end)
    {
        double startX = *(double*)start;
        double startY = *(double*)((byte*)start + 8);
        double endX = *(double*)end;
        double endY = *(double*)((byte*)end + 8);
        // A zero-length segment contains only its own endpoint.
        if (startX == endX && startY == endY)
        {
            return *(double*)point == startX && *(double*)((byte*)point + 8) == startY;
        }
        if (!IsCollinear(point, start, end))
        {
            return false;
        }
        // For a vertical segment, x is the same along its whole length, so y is the bound that
        // matters.
        if (startX == endX)
        {
            double pointY = *(double*)((byte*)point + 8);
            if (startY < endY)
            {
                return pointY >= startY && pointY <= endY;
            }
            return pointY >= endY && pointY <= startY;
        }
        // Example: start (0,0) and end (4,2). The point (2,1) is collinear and 2 lies in [0,4], so
        // the result is true. The point (6,3) is collinear but 6 > 4, so the result is false.
        double pointX = *(double*)point;
        if (startX < endX)
        {
            return pointX >= startX && pointX <= endX;
        }
        return pointX >= endX && pointX <= startX;
    }

    internal static unsafe void DisposeTreeNode(NodeTree* tree, TreeNode* node)
    {
        // Frees the node's memory; the tree argument is not used.
        FreeMemory(node);
    }

    /// <summary>
    /// Checks whether the cross product of (point - start) and (end - start) is exactly zero, so
    /// rounding error can turn a point that lies on the line into false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsCollinear(NativePoint* point, NativePoint* start, NativePoint* end)
    {
        double startX = *(double*)start;
        double startY = *(double*)((byte*)start + 8);
        return (*(double*)((byte*)point + 8) - startY) * (*(double*)end - startX) - (*(double*)((byte*)end + 8) - startY) * (*(double*)point - startX) == 0d;
    }

    /// <summary>
    /// Zeroes the target, swaps iterator ownership, then takes the source's three words and zeroes
    /// the source. Afterwards only the target owns the point array.
    /// </summary>
    internal static unsafe Segment* MoveSegment(Segment* target, Segment* source)
    {
        *(int*)target = 0;
        *(int*)((byte*)target + 4) = 0;
        *(int*)((byte*)target + 8) = 0;
        // Iterator bookkeeping is exchanged before the words are copied, so iterators follow the
        // storage to the target.
        SwapAll((BlockDisposer*)target, (BlockDisposer*)source);
        *(int*)target = *(int*)source;
        *(int*)((byte*)target + 4) = *(int*)((byte*)source + 4);
        *(int*)((byte*)target + 8) = *(int*)((byte*)source + 8);
        *(int*)source = 0;
        *(int*)((byte*)source + 4) = 0;
        *(int*)((byte*)source + 8) = 0;
        return target;
    }

    internal static unsafe EntitySetCursor* ReadHeaderValue(EntitySet* set, EntitySetCursor* cursor)
    {
        *(int*)cursor = *(int*)set;
        return cursor;
    }

    /// <summary>
    /// Appends a 4-byte entity pointer, with the same alias-safe handling as AppendPointerItem.
    /// </summary>
    internal static unsafe void AppendPointerSlot(PointerList* list, NativeEntity** entity)
    {
        uint last = (uint)(*(int*)((byte*)list + 4));
        bool aliased = (uint)entity < last && (uint)(*(int*)list) <= (uint)entity;
        if (aliased)
        {
            int index = ((int)entity - *(int*)list) >> 2;
            if ((int)last == *(int*)((byte*)list + 8))
            {
                GrowBy(list, 1u);
            }
            NativeEntity** source = (NativeEntity**)(index * 4 + *(int*)list);
            NativeEntity** target = (NativeEntity**)(*(int*)((byte*)list + 4));
            bool copied = false;
            try
            {
                if (target != null)
                {
                    *(int*)target = *(int*)source;
                }
                copied = true;
            }
            finally
            {
                if (!copied)
                {
                    OnCopyFailure(target, target);
                }
            }
            *(int*)((byte*)list + 4) += 4;
        }
        else
        {
            if ((int)last == *(int*)((byte*)list + 8))
            {
                GrowBy(list, 1u);
            }
            NativeEntity** target = (NativeEntity**)(*(int*)((byte*)list + 4));
            if (target != null)
            {
                *(int*)target = *(int*)entity;
            }
            *(int*)((byte*)list + 4) += 4;
        }
    }

    internal static unsafe void ReleaseRootNode(RootNodeHolder* holder)
    {
        // Frees the block held in the first word without zeroing that word.
        FreeMemory((void*)(*(int*)holder));
    }

    /// <summary>
    /// Both words are zeroed before AllocateRoot. If allocation throws, the set is left all-zero
    /// rather than holding garbage. Source and tag are not read.
    /// </summary>
    internal static unsafe EntitySet* InitializeSetFromSource(EntitySet* set, SetSource* source, SetSourceTag* tag)
    {
        *(int*)set = 0;
        *(int*)((byte*)set + 4) = 0;
        *(int*)set = (int)AllocateRoot((TreeSlotAllocator*)set);
        return set;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AreKeysEqual(KeyHandle* left, KeyHandle* right)
    {
        // Compares the first words of the two keys.
        return *(int*)left == *(int*)right;
    }

    internal static unsafe KeyIterator* InitializeKeyIterator(KeyIterator* iterator, NativeEntity** entity, BlockDisposer* owner)
    {
        *(int*)iterator = (int)entity;
        return iterator;
    }

    internal static unsafe void DisposeTreeSlot(TreeSlotAllocator* allocator, TreeSlot* slot)
    {
        // Frees the slot's memory; the allocator argument is not used.
        FreeMemory(slot);
    }

    internal static unsafe KeyTreeCursor* ReadKeyValue(KeyTree* tree, KeyTreeCursor* cursor)
    {
        *(int*)cursor = *(int*)tree;
        return cursor;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AreIdsEqual(IdHandle* left, IdHandle* right)
    {
        // Compares the first words of the two IDs.
        return *(int*)left == *(int*)right;
    }

    internal static unsafe TreeIterator* InitializeTreeIterator(TreeIterator* iterator, TreeSlot* slot, TreeIteratorTag* tag)
    {
        *(int*)iterator = (int)slot;
        return iterator;
    }

    /// <summary>
    /// Walks nodes like FreeTreeNodes, but each node carries an entry at +16 whose pointer list (at
    /// node + 20) must be cleared before the node is freed.
    /// </summary>
    internal static unsafe void FreeSubtree(EntitySet* set, TreeSlot* node)
    {
        while (*((sbyte*)node + 13) == 0)
        {
            FreeSubtree(set, (TreeSlot*)(*(int*)((byte*)node + 8)));
            TreeSlot* next = (TreeSlot*)(*(int*)node);
            EntityEntry* entry = (EntityEntry*)((byte*)node + 16);
            ClearPointerList((PointerList*)((byte*)entry + 4));
            FreeMemory(node);
            node = next;
        }
    }

    internal static unsafe MapIterator* InitializeMapIterator(MapIterator* iterator, MapNode* node, MapIteratorTag* tag)
    {
        *(int*)iterator = (int)node;
        return iterator;
    }

    /// <summary>
    /// Allocates 32-byte slots under the same 134217727 limit as AllocateNativeBlock.
    /// </summary>
    internal static unsafe TreeSlot* AllocateTreeSlots(uint count, TreeSlot* hint)
    {
        void* memory = null;
        if (count != 0u)
        {
            if (count > 134217727u || (memory = AllocateMemory(count * 32u)) == null)
            {
                ThrowBadAlloc();
                return null;
            }
        }
        return (TreeSlot*)memory;
    }

    /// <summary>
    /// Linear search by stored pointer value. It returns the first matching slot, or last when
    /// there is no match or the range is empty. For example, in [A, B, C], searching for B returns
    /// first + 4.
    /// </summary>
    internal static unsafe NativeEntity** FindPointerInRange(NativeEntity** first, NativeEntity** last, NativeEntity** value)
    {
        NativeEntity** current = first;
        if (first != last)
        {
            int wanted = *(int*)value;
            while (*(int*)current != wanted)
            {
                current = (NativeEntity**)((byte*)current + 4);
                if (current == last)
                {
                    break;
                }
            }
        }
        return current;
    }

    internal static unsafe void DisposeTreeWithHeader(EntitySet* set, TreeSlot* node)
    {
        // Handles a single node: clears its entry's pointer list, then frees it, without following
        // any links.
        EntityEntry* entry = (EntityEntry*)((byte*)node + 16);
        ClearPointerList((PointerList*)((byte*)entry + 4));
        FreeMemory(node);
    }

    internal static unsafe void ResetTreeSentinel(TreeSentinel* sentinel)
    {
    }

    /// <summary>
    /// Allocates 48-byte map nodes under the same 89478485 limit as AllocateTreeNodes48.
    /// </summary>
    internal static unsafe MapNode* AllocateMapNodes(uint count, MapNode* hint)
    {
        void* memory = null;
        if (count != 0u)
        {
            if (count > 89478485u || (memory = AllocateMemory(count * 48u)) == null)
            {
                ThrowBadAlloc();
                return null;
            }
        }
        return (MapNode*)memory;
    }

    /// <summary>
    /// Copies the scalar fields of a 36-byte field record (two ints, a ushort at 8 and a byte at
    /// 10), then copies the text buffer at 12 through the buffer routines rather than by raw words.
    /// </summary>
    internal static unsafe SerialRecord.Field* CopyAssignStruct(SerialRecord.Field* target, SerialRecord.Field* source)
    {
        *(int*)target = *(int*)source;
        *(int*)((byte*)target + 4) = *(int*)((byte*)source + 4);
        *(ushort*)((byte*)target + 8) = *(ushort*)((byte*)source + 8);
        *((byte*)target + 10) = *((byte*)source + 10);
        // The words at text + 16 and + 20 are zeroed and Tidy is called with false before
        // AssignSubstring copies from position 0 with the largest possible count.
        NativeBuffer* text = (NativeBuffer*)((byte*)target + 12);
        *(int*)((byte*)text + 16) = 0;
        *(int*)((byte*)text + 20) = 0;
        Tidy(text, false, 0u);
        AssignSubstring(text, (NativeBuffer*)((byte*)source + 12), 0u, uint.MaxValue);
        return target;
    }

    internal static unsafe void ClearPointerList(PointerList* list)
    {
        // Pointers own nothing, so the array is freed with no per-element pass.
        if (*(int*)list != 0)
        {
            OrphanAll((BlockDisposer*)list);
            FreeMemory((void*)(*(int*)list));
            *(int*)list = 0;
            *(int*)((byte*)list + 4) = 0;
            *(int*)((byte*)list + 8) = 0;
        }
    }

    internal static unsafe NativeEntity** MovePointerRangeBackward(NativeEntity** first, NativeEntity** last, NativeEntity** destination, EntityPointerAllocator* allocator, NativeEntity** hint, MemMover mover)
    {
        // Same count-then-move arithmetic as MovePointerRangeForward, here for entity pointers.
        uint byteCount = (uint)((((int)last - (int)first) >> 2) * 4);
        return (NativeEntity**)((byte*)MoveBytes(destination, first, byteCount) + (int)byteCount);
    }

    /// <summary>
    /// Chooses a writer overload by type code: 0 int, 1 float, 2 buffer, 3 string list, 4 and 5
    /// item records. Exactly one value is written each time, and any other code writes nothing.
    /// </summary>
    internal static unsafe void SerializeWriteField(int index, int fieldType, Serializer.Writer* writer, void* value, DispatchContext context, Serializer.Mode mode, DispatchSink* sink, FieldTag* tag)
    {
        switch (fieldType)
        {
            case 0:
                WriteValues(writer, (int*)value, 1);
                break;
            case 1:
                WriteValues(writer, (float*)value, 1);
                break;
            case 2:
                WriteValues(writer, (NativeBuffer*)value, 1);
                break;
            case 3:
                WriteValues(writer, (StringList*)value, 1);
                break;
            case 4:
                WriteValues(writer, (SerialItemA*)value, 1);
                break;
            case 5:
                WriteValues(writer, (SerialItemB*)value, 1);
                break;
        }
    }

    /// <summary>
    /// Only codes 2 (buffer) and 3 (string list) release anything here. Every other code, including
    /// 4 and 5, is left untouched.
    /// </summary>
    internal static unsafe void DisposeFieldByKind(int index, int fieldType, ReleaseTag* tag, void* value, DispatchContext context, Serializer.Mode mode, DispatchSink* sink, FieldTag* fieldTag)
    {
        switch (fieldType)
        {
            case 2:
                Tidy((NativeBuffer*)value, true, 0u);
                break;
            case 3:
                ClearStringList((StringList*)value);
                break;
        }
    }

    internal static unsafe void ClearStringList(StringList* list)
    {
        // Frees the string array after orphaning iterators, with no per-element pass.
        if (*(int*)list != 0)
        {
            OrphanAll((BlockDisposer*)list);
            FreeMemory((void*)(*(int*)list));
            *(int*)list = 0;
            *(int*)((byte*)list + 4) = 0;
            *(int*)((byte*)list + 8) = 0;
        }
    }

    /// <summary>
    /// Unlike MoveAssignStringList, the target is not zeroed first, and any buffer it held is
    /// overwritten without being freed. The target must therefore own no buffer when this is
    /// called.
    /// </summary>
    internal static unsafe void MoveStringList(StringList* target, StringList* source, MoveTag tag)
    {
        SwapAll((BlockDisposer*)target, (BlockDisposer*)source);
        *(int*)target = *(int*)source;
        *(int*)((byte*)target + 4) = *(int*)((byte*)source + 4);
        *(int*)((byte*)target + 8) = *(int*)((byte*)source + 8);
        *(int*)source = 0;
        *(int*)((byte*)source + 4) = 0;
        *(int*)((byte*)source + 8) = 0;
    }

    /// <summary>
    /// Same move as MoveStringList, but the target is cleared first and then returned.
    /// </summary>
    internal static unsafe StringList* MoveAssignStringList(StringList* target, StringList* source)
    {
        *(int*)target = 0;
        *(int*)((byte*)target + 4) = 0;
        *(int*)((byte*)target + 8) = 0;
        SwapAll((BlockDisposer*)target, (BlockDisposer*)source);
        *(int*)target = *(int*)source;
        *(int*)((byte*)target + 4) = *(int*)((byte*)source + 4);
        *(int*)((byte*)target + 8) = *(int*)((byte*)source + 8);
        *(int*)source = 0;
        *(int*)((byte*)source + 4) = 0;
        *(int*)((byte*)source + 8) = 0;
        return target;
    }

    internal static unsafe void DisposeWrapperA(WrapperA* wrapper)
    {
        // The wrapper's memory begins with a NodeSet, which is cleared in place.
        ClearNodeSet((NodeSet*)wrapper);
    }

    internal static unsafe void DisposeEntryRef(SegmentRecord.Entry* entry)
    {
        // An entry begins with a segment-shaped three-word array, so ClearSegment releases it.
        ClearSegment((Segment*)entry);
    }

    internal static unsafe void ClearHandleList(HandleSet* set)
    {
        // Delegates to ClearHandleSet.
        ClearHandleSet(set);
    }

    internal static unsafe void ResetHandleI(HandleStateI* handle)
    {
    }

    internal static unsafe void ClearNodeList(NodeSet* set)
    {
        // Delegates to ClearNodeSet.
        ClearNodeSet(set);
    }

    internal static unsafe void FreeNodeHeader(NodeHeader* header)
    {
        // Frees the block held in the first word without zeroing that word.
        FreeMemory((void*)(*(int*)header));
    }

    internal static unsafe void ClearHandleSet(HandleSet* set)
    {
        // Handles own nothing individually, so the array is freed directly once iterators are
        // orphaned.
        if (*(int*)set != 0)
        {
            OrphanAll((BlockDisposer*)set);
            FreeMemory((void*)(*(int*)set));
            *(int*)set = 0;
            *(int*)((byte*)set + 4) = 0;
            *(int*)((byte*)set + 8) = 0;
        }
    }

    internal static unsafe void ClearNodeSet(NodeSet* set)
    {
        if (*(int*)set != 0)
        {
            OrphanAll((BlockDisposer*)set);
            // Elements are destroyed between begin and end before the array is freed.
            DestroyNodeRange(set, (void*)(*(int*)set), (void*)(*(int*)((byte*)set + 4)));
            FreeMemory((void*)(*(int*)set));
            *(int*)set = 0;
            *(int*)((byte*)set + 4) = 0;
            *(int*)((byte*)set + 8) = 0;
        }
    }

    internal static unsafe void DestroyEntryRange(EntryList* list, SegmentRecord.Entry* first, SegmentRecord.Entry* last)
    {
        // Entries are 16 bytes apart, and each has its leading segment cleared.
        for (SegmentRecord.Entry* current = first; current != last; current = (SegmentRecord.Entry*)((byte*)current + 16))
        {
            ClearSegment((Segment*)current);
        }
    }

    internal static unsafe void ClearEntryList(EntryList* list)
    {
        if (*(int*)list != 0)
        {
            // Entries are destroyed before the array is freed, then all three words are zeroed.
            OrphanAll((BlockDisposer*)list);
            DestroyEntryRange(list, (SegmentRecord.Entry*)(*(int*)list), (SegmentRecord.Entry*)(*(int*)((byte*)list + 4)));
            FreeMemory((void*)(*(int*)list));
            *(int*)list = 0;
            *(int*)((byte*)list + 4) = 0;
            *(int*)((byte*)list + 8) = 0;
        }
    }

    /// <summary>
    /// Same zero-then-allocate pattern as InitializeSetFromSource; the source is not read.
    /// </summary>
    internal static unsafe RangeSet* InitializeFromRange(RangeSet* set, RangeSource* source)
    {
        *(int*)set = 0;
        *(int*)((byte*)set + 4) = 0;
        *(int*)set = (int)AllocateRoot((RangeAllocator*)set);
        return set;
    }

    internal static unsafe void DestroyStructRange(SerialRecord.Field* first, SerialRecord.Field* last, StructAllocator* allocator)
    {
        // Records are 36 bytes apart, and only the text buffer at offset 12 is released.
        for (SerialRecord.Field* current = first; current != last; current = (SerialRecord.Field*)((byte*)current + 36))
        {
            Tidy((NativeBuffer*)((byte*)current + 12), true, 0u);
        }
    }

    internal static unsafe void ResetHandleB0(HandleStateB0* handle)
    {
    }

    internal static unsafe int* GetIntFieldPointer(int index, int fieldType, IntFieldTag* tag, void* value, DispatchContext context, Serializer.Mode mode, DispatchSink* sink, FieldTag* fieldTag)
    {
        // Yields the value pointer only for code 0. For example, code 1 passed here returns null.
        return fieldType == 0 ? (int*)value : null;
    }

    internal static unsafe float* GetFloatFieldPointer(int index, int fieldType, FloatFieldTag* tag, void* value, DispatchContext context, Serializer.Mode mode, DispatchSink* sink, FieldTag* fieldTag)
    {
        // Yields the value pointer only for code 1 (float).
        return fieldType == 1 ? (float*)value : null;
    }

    internal static unsafe NativeBuffer* GetStructFieldPointer(int index, int fieldType, StructFieldTag* tag, void* value, DispatchContext context, Serializer.Mode mode, DispatchSink* sink, FieldTag* fieldTag)
    {
        // Yields the value pointer only for code 2 (buffer).
        return fieldType == 2 ? (NativeBuffer*)value : null;
    }

    internal static unsafe void SerializeReadBranchA(int index, ReleaseTag* tag, void* value, ReadTagA* readTag, DispatchContext context)
    {
        // A non-negative index releases only the buffer at +16, while a negative index disposes of
        // the whole record.
        if (index >= 0)
        {
            Tidy((NativeBuffer*)((byte*)value + 16), true, 0u);
        }
        else
        {
            DisposeRecordA((RecordA*)value);
        }
    }

    internal static unsafe void SerializeReadBranchB(int index, ReleaseTag* tag, void* value, SerialRecord* readTag, DispatchContext context)
    {
        // The sign of index selects which record disposer is applied to the same value.
        if (index >= 0)
        {
            DisposeRecordB((RecordB*)value);
        }
        else
        {
            DisposeRecordBAlt((RecordBAlt*)value);
        }
    }

    internal static unsafe void SerializeReadBranchC(int index, ReleaseTag* tag, void* value, ReadTagC* readTag, DispatchContext context)
    {
        // A non-negative index releases only the buffer at +8, while a negative index disposes of
        // the whole record.
        if (index >= 0)
        {
            Tidy((NativeBuffer*)((byte*)value + 8), true, 0u);
        }
        else
        {
            DisposeRecordC((RecordC*)value);
        }
    }
}
