// The runtime primitives that this part's native routines (Module1*.cs) call and the first commit
// does not hold: heap blocks, std::vector growth, std::string (NativeBuffer, see stubs/CRuntime
// StdString), the stream buffer and markup writer, and node and tree storage. Every block comes
// from the C runtime heap stand-in (Crt), so the 32-bit pointer fields of the x86 layouts hold.
// Iterator debugging is off: the iterator bookkeeping calls (OrphanAll, SwapAll, ...) do nothing.
using System;

internal unsafe partial class Module1
{
    /// <summary>
    /// A static double, so it is 0 until something assigns it.
    /// </summary>
    internal static double SqrtEpsilon;

    internal static double FourthRootEpsilon;

    private static readonly int InitialState = 0;

    // ---- heap ----------------------------------------------------------------------------------

    internal static void* NewBlock(uint size)
    {
        // NewBlock, AllocateMemory, AllocateChars and c all use operator new, and their blocks go
        // back through DeleteBlock or d. AllocateHeap uses malloc and pairs with FreeHeap.
        return Crt.operator_new(size);
    }

    internal static void DeleteBlock(void* block)
    {
        Crt.operator_delete(block);
    }

    internal static void* AllocateMemory(uint size)
    {
        return Crt.operator_new(size);
    }

    internal static void* AllocateHeap(uint size)
    {
        return Crt.malloc(size);
    }

    internal static void FreeHeap(void* block)
    {
        Crt.free(block);
    }

    /// <summary>
    /// count is taken as bytes, one per 8-bit character. No room for a terminator is added here.
    /// </summary>
    internal static void* AllocateChars(uint count)
    {
        return Crt.operator_new(count);
    }

    internal static void* c(uint size)
    {
        return Crt.operator_new(size);
    }

    internal static void d(void* block)
    {
        Crt.operator_delete(block);
    }

    /// <summary>
    /// The managed form of an allocation failure. i and OnAllocationFailure both reach this same
    /// throw.
    /// </summary>
    internal static void ThrowBadAlloc()
    {
        throw new OutOfMemoryException();
    }

    internal static void i()
    {
        ThrowBadAlloc();
    }

    internal static void OnAllocationFailure()
    {
        ThrowBadAlloc();
    }

    internal static void RaiseLengthError()
    {
        // GrowVector raises this when the size it needs would exceed 0x7fffffff bytes' worth of
        // elements.
        throw new InvalidOperationException("vector<T> too long");
    }

    internal static void* MoveMemory(void* destination, void* source, uint size)
    {
        // memmove, not memcpy, so overlapping source and destination ranges copy correctly.
        // MoveBytes and a make the same call.
        return Crt.memmove(destination, source, size);
    }

    internal static void* MoveBytes(void* destination, void* source, uint size)
    {
        return Crt.memmove(destination, source, size);
    }

    internal static void* a(void* destination, void* source, uint size)
    {
        return Crt.memmove(destination, source, size);
    }

    /// <summary>
    /// The block arrives as a 32-bit int and is cast back to a pointer before it is freed.
    /// </summary>
    internal static void FreeFormatBuffer(int block)
    {
        Crt.free((void*)block);
    }

    // ---- iterator bookkeeping (checked iterators are off) ----------------------------------------

    internal static void OrphanAll(BlockDisposer* container)
    {
    }

    internal static void a(BlockDisposer* container)
    {
    }

    internal static void DisposeBlock(BlockDisposer* container)
    {
    }

    internal static void SwapAll(BlockDisposer* left, BlockDisposer* right)
    {
    }

    internal static void TransferOwnership(BlockDisposer* target, BlockDisposer* source)
    {
    }

    // ---- std::vector: first +0, last +4, end of storage +8 ---------------------------------------

    /// <summary>
    /// Makes room for count more elements of elementSize bytes, growing the storage by half
    /// (at least to what is needed) and moving the elements over.
    /// </summary>
    private static void GrowVector(void* vector, uint count, uint elementSize)
    {
        // The vector's three words are 32-bit pointers read as ints. Counts come from byte
        // distances divided by elementSize: first 1000, last 1040 and elementSize 8 give size 5.
        byte* first = (byte*)*(int*)vector;
        uint size = (uint)(*(int*)((byte*)vector + 4) - (int)first) / elementSize;
        uint capacity = (uint)(*(int*)((byte*)vector + 8) - (int)first) / elementSize;
        // If the spare room already fits count, nothing is allocated or moved, so pointers into
        // the elements stay valid.
        if (capacity - size >= count)
            return;
        // The check is written as a subtraction so it cannot overflow itself. With elementSize 8
        // the limit is 268435455 elements, and a size plus count above that raises the length
        // error.
        if (count > 0x7fffffffu / elementSize - size)
            RaiseLengthError();
        // Storage grows by half: capacity 10 becomes 15. If size 10 needs 8 more, 15 is less than
        // 18, so 18 is taken.
        uint wanted = capacity + capacity / 2;
        if (wanted < size + count)
            wanted = size + count;
        // The new block comes from operator new, so the old block is released with operator_delete
        // to match.
        byte* block = (byte*)Crt.operator_new(wanted * elementSize);
        // An empty vector, with null first, has nothing to copy or free. Otherwise only the size
        // live elements are copied as raw bytes. Last then becomes block + size * elementSize and
        // end becomes block + wanted * elementSize: size 5, wanted 15 and elementSize 8 put last
        // at +40 and end at +120.
        if (first != null)
        {
            Crt.memcpy(block, first, size * elementSize);
            Crt.operator_delete(first);
        }
        *(int*)vector = (int)block;
        *(int*)((byte*)vector + 4) = (int)(block + size * elementSize);
        *(int*)((byte*)vector + 8) = (int)(block + wanted * elementSize);
    }

    /// <summary>
    /// Each vector type has a fixed element size: 8 for doubles, 4 for ints and pointers, 24 for
    /// items, 144 for records, 12 for segments, 16 for points and 96 for record-table entries. A
    /// wrong size would misread the count.
    /// </summary>
    internal static void b(DoubleVector* vector, uint count)
    {
        GrowVector(vector, count, 8);
    }

    internal static void c(IntVector* vector, uint count)
    {
        GrowVector(vector, count, 4);
    }

    /// <summary>
    /// The int count is cast to uint. A negative count becomes a huge value that GrowVector rejects
    /// with the length error.
    /// </summary>
    internal static void Grow(IntVector* vector, int count)
    {
        GrowVector(vector, (uint)count, 4);
    }

    internal static void Grow(DoubleVector* vector, int count)
    {
        GrowVector(vector, (uint)count, 8);
    }

    internal static void Grow(ItemVector* vector, int count)
    {
        GrowVector(vector, (uint)count, 24);
    }

    internal static void a(RecordList* list, uint count)
    {
        GrowVector(list, count, 144);
    }

    internal static void a(PointerList* list, uint count)
    {
        GrowVector(list, count, 4);
    }

    internal static void GrowBy(Block* block, uint count)
    {
        GrowVector(block, count, 4);
    }

    internal static void GrowBy(SegmentList* list, uint count)
    {
        GrowVector(list, count, 12);
    }

    internal static void GrowBy(PointerList* list, uint count)
    {
        GrowVector(list, count, 4);
    }

    internal static void GrowPointsBy(Segment* segment, uint count)
    {
        GrowVector(segment, count, 16);
    }

    internal static void ReserveExtra(NativeRecordTable* table, uint count)
    {
        GrowVector(table, count, 96);
    }

    internal static void ReleaseDoubles(DoubleVector* vector)
    {
        ReleaseBlocks(vector);
    }

    /// <summary>Copy-constructs a 144-byte row record.</summary>
    internal static void a(NativeRowHandle* target, NativeRowHandle* source)
    {
        // 144 bytes is the same element size that a(RecordList*) grows by. The copy is raw, so
        // both rows share any pointers stored inside them.
        Crt.memcpy(target, source, 144);
    }

    // ---- std::string (NativeBuffer) -------------------------------------------------------------

    internal static void Tidy(NativeBuffer* buffer, bool built, uint newSize)
    {
        StdString.Tidy(buffer, built, newSize);
    }

    internal static void TidyBuffer(NativeBuffer* buffer, bool built, uint newSize)
    {
        StdString.Tidy(buffer, built, newSize);
    }

    internal static void InitializeEmpty(NativeBuffer* buffer, int unused)
    {
        StdString.Tidy(buffer, false, 0);
    }

    internal static void AssignSubstring(NativeBuffer* target, NativeBuffer* source, uint position, uint count)
    {
        StdString.Assign(target, source, position, count);
    }

    internal static void AssignFromRange(NativeBuffer* target, NativeBuffer* source, uint position, uint count)
    {
        StdString.Assign(target, source, position, count);
    }

    /// <summary>Makes room for capacity characters, keeping the text.</summary>
    internal static void ReserveCapacity(NativeBuffer* buffer, uint capacity)
    {
        // Strings of up to 15 characters live in the buffer's own 16 bytes. A request of 15 or
        // less, or one not above the current capacity word at +20, therefore changes nothing.
        uint length = StdString.Length(buffer);
        if (capacity <= 15 || capacity <= (uint)*(int*)((byte*)buffer + 20))
            return;
        // Allocates one byte more than capacity for the terminator, and copies length + 1 bytes so
        // the terminator moves too.
        byte* block = (byte*)Crt.malloc(capacity + 1);
        Crt.memcpy(block, StdString.Data(buffer), length + 1);
        // The old storage is tidied away before the new block's pointer, capacity and length are
        // written into the words at +0, +20 and +16.
        StdString.Tidy(buffer, true, 0);
        *(int*)buffer = (int)block;
        *(int*)((byte*)buffer + 20) = (int)capacity;
        *(int*)((byte*)buffer + 16) = (int)length;
    }

    /// <summary>Sets the length, growing the storage when needed; returns the characters.</summary>
    private static byte* Resize(NativeBuffer* buffer, uint length)
    {
        // Growth goes by half. With capacity 20, length 25 reserves 30, while length 40 reserves
        // 40 because the wanted 30 falls short.
        uint capacity = (uint)*(int*)((byte*)buffer + 20);
        if (length > capacity)
        {
            uint wanted = capacity + capacity / 2;
            ReserveCapacity(buffer, wanted > length ? wanted : length);
        }
        byte* data = StdString.Data(buffer);
        *(int*)((byte*)buffer + 16) = (int)length;
        // Writes the terminator right after the new length, so the data stays a C string.
        // Shrinking keeps the existing storage.
        data[length] = 0;
        return data;
    }

    internal static void Truncate(NativeBuffer* buffer, uint length)
    {
        // Only shortens the text. A length at or beyond the current one leaves it unchanged.
        if (length < StdString.Length(buffer))
            Resize(buffer, length);
    }

    internal static void AppendFill(NativeBuffer* buffer, uint count, sbyte value)
    {
        uint length = StdString.Length(buffer);
        // Resizes first, then fills from the old end. Length 3 and count 4 make the text 7 long,
        // with the new bytes at 3 to 6.
        Crt.memset(Resize(buffer, length + count) + length, value, count);
    }

    internal static void AppendChars(NativeBuffer* buffer, sbyte* text, uint count)
    {
        uint length = StdString.Length(buffer);
        // Copies count bytes of text after the old length. The text needs no terminator of its
        // own, because Resize writes one.
        Crt.memmove(Resize(buffer, length + count) + length, text, count);
    }

    internal static void AssignFill(NativeBuffer* buffer, uint count, sbyte value)
    {
        // Replaces the whole text with count copies of value.
        Crt.memset(Resize(buffer, count), value, count);
    }

    internal static void AssignChars(NativeBuffer* buffer, sbyte* text, uint count)
    {
        Crt.memmove(Resize(buffer, count), text, count);
    }

    internal static void AssignIteratorRange(NativeBuffer* buffer, CharIterator first, CharIterator last, CharIteratorTag tag)
    {
        // An iterator's first word is its character pointer, so the range length is the pointer
        // difference. First at 100 and last at 108 assign 8 characters.
        sbyte* from = (sbyte*)*(int*)&first;
        AssignChars(buffer, from, (uint)((sbyte*)*(int*)&last - from));
    }

    /// <summary>
    /// Compares count characters of the buffer from position with size characters of text, as
    /// std::string::compare does: the first differing character decides, then the length.
    /// </summary>
    internal static int CompareRange(NativeBuffer* buffer, uint position, uint count, sbyte* text, uint size)
    {
        uint length = StdString.Length(buffer);
        // A position past the end throws. A position equal to the length is allowed and compares
        // an empty range.
        if (position > length)
            throw new ArgumentOutOfRangeException("position");
        // count is clipped to what remains: length 10, position 7 and count 5 give 3.
        if (count > length - position)
            count = length - position;
        int result = Crt.memcmp(StdString.Data(buffer) + position, text, count < size ? count : size);
        if (result != 0)
            return result;
        // When the shared prefix is equal, the shorter side sorts first, so "ab" against "abc"
        // gives -1.
        return count < size ? -1 : count == size ? 0 : 1;
    }

    // ---- owners, trees and nodes ------------------------------------------------------------------

    /// <summary>Releases the heap block that an owner holds in its first word.</summary>
    internal static void ReleaseOwner(ResourceOwner* owner)
    {
        // The first word is a 32-bit pointer. It is zeroed after the delete, so a second release
        // deletes null instead of the old block.
        Crt.operator_delete((void*)*(int*)owner);
        *(int*)owner = 0;
    }

    internal static void b(ResourceOwner* owner)
    {
        ReleaseOwner(owner);
    }

    /// <summary>
    /// A new tree head node: its parent, left and right links point at itself and its end marker
    /// byte (+13) is set.
    /// </summary>
    private static void* NewHead(uint size, int links)
    {
        byte* head = (byte*)Crt.operator_new(size);
        for (int link = 0; link < links; link++)
            *(int*)(head + link * 4) = (int)head;
        head[13] = 1;
        return head;
    }

    internal static void* a(TreeRoot* root)
    {
        // Head sizes differ by container. Tree roots and both allocator roots take 32 bytes, node
        // tables 28, block and slot list heads 28, and list heads 56. Trees use three self-links
        // and lists two.
        return NewHead(32, 3);
    }

    internal static void* a(NodeTable* table)
    {
        return NewHead(28, 3);
    }

    internal static void* AllocateRoot(RangeAllocator* allocator)
    {
        return NewHead(32, 3);
    }

    internal static void* AllocateRoot(TreeSlotAllocator* allocator)
    {
        return NewHead(32, 3);
    }

    /// <summary>A list head whose next and previous links point at itself.</summary>
    internal static void* CreateListHead(ListBase* list)
    {
        return NewHead(56, 2);
    }

    internal static void* CreateBlockHead(BlockListBase* list)
    {
        return NewHead(28, 2);
    }

    internal static void* CreateSlotHead(SlotTableBase* table)
    {
        return NewHead(28, 2);
    }

    internal static TreeNode* GetTreeRoot(NodeTree* tree)
    {
        // The head pointer sits 9 bytes before the tree pointer passed in. The root is the head's
        // +4 link, and a null head yields null.
        byte* header = (byte*)tree - 9;
        TreeNode* head = (TreeNode*)*(int*)header;
        return head == null ? null : (TreeNode*)*(int*)((byte*)head + 4);
    }

    /// <summary>Frees every node of the tree below the head and leaves it empty.</summary>
    internal static void ClearTree(NodeTree* tree)
    {
        TreeNode* head = (TreeNode*)*(int*)tree;
        if (head == null)
            return;
        TreeNode* root = (TreeNode*)*(int*)((byte*)head + 4);
        // A root equal to the head, or null, means the tree is already empty, so no nodes are
        // freed. Either way the head's three links then point back at the head and the count word
        // at +4 becomes 0, which matches a fresh head from NewHead.
        if (root != head && root != null)
            FreeTreeNodes(tree, root);
        *(int*)((byte*)head + 4) = (int)head;
        *(int*)head = (int)head;
        *(int*)((byte*)head + 8) = (int)head;
        *(int*)((byte*)tree + 4) = 0;
    }

    internal static NodeFactory.Node* ConstructNode(NodeFactory.Node* node, NativeBuffer* value)
    {
        // The node's string sits at +4, after one 4-byte word. It is first set empty, then given
        // all of value, since uint.MaxValue as the count means up to the end.
        NativeBuffer* text = (NativeBuffer*)((byte*)node + 4);
        StdString.Tidy(text, false, 0);
        StdString.Assign(text, value, 0, uint.MaxValue);
        return node;
    }

    internal static void ConstructRecord(NativeRecord* target, NativeRecord* source)
    {
        // 96 bytes is the same element size that ReserveExtra grows record tables by.
        Crt.memcpy(target, source, 96);
    }

    internal static void CopyTag(RecordTag* target, RecordTag* source)
    {
        *(int*)target = *(int*)source;
    }

    internal static void DisposeEntryValue(EntryValue* value)
    {
        StdString.Tidy(value, true, 0);
    }

    internal static void DisposeHeaderBody(HeaderBody* body)
    {
        StdString.Tidy(body, true, 0);
    }

    internal static void DisposeRecordA(RecordA* record)
    {
        StdString.Tidy(record, true, 0);
    }

    internal static void DisposeRecordB(RecordB* record)
    {
        // RecordB's leading field is treated as a pointer list and cleared through
        // ClearPointerList. RecordBAlt is handled the same way.
        ClearPointerList((PointerList*)record);
    }

    internal static void DisposeRecordBAlt(RecordBAlt* record)
    {
        ClearPointerList((PointerList*)record);
    }

    internal static void DisposeRecordC(RecordC* record)
    {
        StdString.Tidy(record, true, 0);
    }

    internal static void DisposeVertexBuffer(VertexBuffer* buffer)
    {
        ReleaseBlocks((DoubleVector*)buffer);
    }

    internal static void DestroyNode(NodeRecord* record)
    {
        // A node record holds two strings, at +4 and +28. They are 24 bytes apart, the size of one
        // string, and each is released in turn.
        StdString.Tidy((byte*)record + 4, true, 0);
        StdString.Tidy((byte*)record + 28, true, 0);
    }

    /// <summary>The set's nodes are plain 12-byte records: nothing to destroy.</summary>
    internal static void DestroyNodeRange(NodeSet* set, void* first, void* last)
    {
    }

    internal static void DestroyBase(void* state)
    {
    }

    internal static void DestroyState(StateHandle* state)
    {
    }

    internal static void a(LargeState* state)
    {
    }

    internal static void dbn(StateHandle* state)
    {
    }

    internal static void daj(RecordList* list)
    {
        // Frees the list's storage and zeroes all three words, so a later GrowVector sees an empty
        // vector. A list whose first word is already 0 is left alone.
        if (*(int*)list != 0)
        {
            Crt.operator_delete((void*)*(int*)list);
            *(int*)list = 0;
            *(int*)((byte*)list + 4) = 0;
            *(int*)((byte*)list + 8) = 0;
        }
    }

    internal static void i(NativeGrid* grid)
    {
    }

    internal static void ReleaseBase(MainBase* record)
    {
    }

    internal static void ReleaseContents(DisposableBuffer* buffer)
    {
        ReleaseOwner((ResourceOwner*)buffer);
    }

    internal static void DestroyHandle(NativeHandle3* handle)
    {
        ReleaseOwner((ResourceOwner*)handle);
    }

    internal static void ReleaseNativeBlock(uint handle)
    {
        Crt.operator_delete((void*)handle);
    }

    /// <summary>
    /// Both target words are zeroed first. AssignFlagged then copies only the flag byte and the
    /// handle, so the three bytes after the flag stay 0.
    /// </summary>
    internal static void ConstructFlagged(FlaggedHandle* target, FlaggedHandle* source)
    {
        *(int*)target = 0;
        *(int*)((byte*)target + 4) = 0;
        AssignFlagged(target, source);
    }

    /// <summary>The byte at +0 says whether the handle at +4 is live.</summary>
    internal static void AssignFlagged(FlaggedHandle* target, FlaggedHandle* source)
    {
        *(byte*)target = *(byte*)source;
        *(int*)((byte*)target + 4) = *(int*)((byte*)source + 4);
    }

    /// <summary>Copies a chain node (72 bytes) with its links cleared.</summary>
    internal static ChainNode* CloneNode(ChainAllocator* allocator, ChainNode* source)
    {
        // Copies the 64-byte payload and leaves both link words at +64 and +68 null, so the clone
        // is not threaded into the source's chain.
        ChainNode* node = AllocateNode((ChainNodeAllocator*)allocator);
        Crt.memcpy(node, source, 64);
        *(int*)((byte*)node + 64) = 0;
        *(int*)((byte*)node + 68) = 0;
        return node;
    }

    internal static void CompleteRange(ChainBase* target, ChainBase* source, ChainAllocator* allocator)
    {
    }

    internal static NodeRecord* SetRangeTagged(NodeRecord* first, NodeRecord* last, NodeRecord* destination, NodeAllocator* allocator, int unused, IteratorTag tag)
    {
        // Records are 112 bytes apart and go through CopyNode in order. The return value is the
        // end of what was written: three records give destination + 336.
        for (; first != last; first = (NodeRecord*)((byte*)first + 112))
        {
            CopyNode(destination, first);
            destination = (NodeRecord*)((byte*)destination + 112);
        }
        return destination;
    }

    internal static void FillRangeTagged(BitPosition* destination, BitPosition first, BitPosition last, BitPosition value, IteratorTag tag)
    {
        // A bit iterator is a word pointer at +0 and a bit index at +4. Each bit from first up to
        // last is set when value's first word is nonzero and cleared otherwise; bit index 3 uses
        // the mask 8. Afterwards, destination receives last.
        for (BitIterator* at = (BitIterator*)&first; Distance(at, (BitIterator*)&last) != 0; Advance(at, 1))
        {
            uint* word = (uint*)*(int*)at;
            uint bit = 1u << *(int*)((byte*)at + 4);
            *word = *(int*)&value != 0 ? *word | bit : *word & ~bit;
        }
        *destination = last;
    }

    internal static void RecalculateProjection(Projection* projection)
    {
    }

    // ---- callbacks ------------------------------------------------------------------------------

    private static readonly System.Collections.Generic.List<IntPtr> Callbacks = new System.Collections.Generic.List<IntPtr>();

    internal static void RegisterCallback(delegate*<void> callback)
    {
        // The function pointer is kept as an IntPtr in a list that only grows, and duplicates are
        // kept.
        Callbacks.Add((IntPtr)callback);
    }

    internal static void NativeCallback()
    {
    }

    // ---- stream buffer (x86 basic_streambuf: get/put first +4/+8, next +20/+24, count +36/+40,
    // and the pointers to them at +12/+16, +28/+32, +44/+48) -------------------------------------

    internal static void InitStreamBuffer(StreamBuffer* buffer)
    {
        byte* b = (byte*)buffer;
        // Zeroes the storage words at +4 to +51. Each pointer slot is then aimed at its own word:
        // +12 at +4, +16 at +8, +28 at +20, +32 at +24, +44 at +36 and +48 at +40.
        Crt.memset(b + 4, 0, 48);
        for (int slot = 0; slot < 2; slot++)
        {
            *(int*)(b + 12 + slot * 4) = (int)(b + 4 + slot * 4);
            *(int*)(b + 28 + slot * 4) = (int)(b + 20 + slot * 4);
            *(int*)(b + 44 + slot * 4) = (int)(b + 36 + slot * 4);
        }
    }

    internal static void SetPointers(StreamBuffer* buffer, sbyte** getFirst, sbyte** getNext, int* getCount, sbyte** putFirst, sbyte** putNext, int* putCount)
    {
        // Redirects the six pointer slots to words the caller owns. From then on, SetGetArea and
        // SetPutArea write through to the caller's variables.
        byte* b = (byte*)buffer;
        *(int*)(b + 12) = (int)getFirst;
        *(int*)(b + 16) = (int)putFirst;
        *(int*)(b + 28) = (int)getNext;
        *(int*)(b + 32) = (int)putNext;
        *(int*)(b + 44) = (int)getCount;
        *(int*)(b + 48) = (int)putCount;
    }

    internal static void SetGetArea(StreamBuffer* buffer, int first, int next, int end)
    {
        // Stores first and next, and the count as end - next. First 100, next 104 and end 164
        // leave 60 characters to read.
        byte* b = (byte*)buffer;
        *(int*)*(int*)(b + 12) = first;
        *(int*)*(int*)(b + 28) = next;
        *(int*)*(int*)(b + 44) = end - next;
    }

    internal static void SetPutArea(StreamBuffer* buffer, int first, int end)
    {
        // Put first and put next both start at first, so the count covers the whole area: first
        // 200 and end 264 give 64.
        byte* b = (byte*)buffer;
        *(int*)*(int*)(b + 16) = first;
        *(int*)*(int*)(b + 32) = first;
        *(int*)*(int*)(b + 48) = end - first;
    }

    internal static int GetBufferStart(StreamBuffer* buffer)
    {
        // Reads through the slot at +12, so after SetPointers this is the caller's get-first word.
        return *((int*)*(int*)((byte*)buffer + 12));
    }

    internal static void* GetPutBase(StreamBuffer* buffer)
    {
        return (void*)*((int*)*(int*)((byte*)buffer + 16));
    }

    internal static void ClosePut(StreamBuffer* buffer)
    {
    }

    internal static void CloseGet(StreamBuffer* buffer)
    {
    }

    internal static void DisposeBufferBase(StreamBufferBase* buffer)
    {
    }

    internal static void FreeByteBuffer(ByteBuffer* buffer)
    {
        ReleaseOwner((ResourceOwner*)buffer);
    }

    // ---- markup writer: the text written so far is a std::string at +0 ---------------------------

    internal static MarkupWriter* WriteChar(MarkupWriter* writer, sbyte value)
    {
        // Appends one character and returns the writer so that writes can be chained.
        AppendFill((NativeBuffer*)writer, 1, value);
        return writer;
    }

    internal static void WriteText(MarkupWriter* writer, NativeBuffer* text)
    {
        AppendChars((NativeBuffer*)writer, (sbyte*)StdString.Data(text), StdString.Length(text));
    }

    internal static void WriteIndent(MarkupWriter* writer, int depth, TailRecord* tail)
    {
        // Writes four spaces per level: depth 3 writes 12 spaces and depth 0 writes nothing.
        AppendFill((NativeBuffer*)writer, (uint)(depth * 4), (sbyte)' ');
    }

    /// <summary>
    /// +24 is the word just past the 24-byte string at +0.
    /// </summary>
    internal static void ApplyValue(MarkupWriter* writer, int value)
    {
        *(int*)((byte*)writer + 24) = value;
    }

    // ---- serializers: a writer is a byte vector (first +0, last +4, end +8) -----------------------

    private static void WriteBytes(void* writer, void* data, uint size)
    {
        // Reserves size more bytes, with element size 1, before copying, so last never passes the
        // end of storage. Last then moves up by size.
        GrowVector(writer, size, 1);
        byte* last = (byte*)*(int*)((byte*)writer + 4);
        Crt.memcpy(last, data, size);
        *(int*)((byte*)writer + 4) = (int)(last + size);
    }

    private static void WriteString(void* writer, NativeBuffer* text)
    {
        // A string is written as its length, a native 4-byte int, followed by its characters with
        // no terminator. "abc" takes 7 bytes.
        uint length = StdString.Length(text);
        WriteBytes(writer, &length, 4);
        WriteBytes(writer, StdString.Data(text), length);
    }

    internal static void WriteValues(DispatchWriter* writer, bool* values, int count)
    {
        // One byte per bool.
        WriteBytes(writer, values, (uint)count);
    }

    internal static void WriteValues(DispatchWriter* writer, int* values, int count)
    {
        WriteBytes(writer, values, (uint)count * 4);
    }

    internal static void WriteValues(DispatchWriter* writer, double* values, int count)
    {
        WriteBytes(writer, values, (uint)count * 8);
    }

    internal static void WriteValues(DispatchWriter* writer, NativeBuffer* values, int count)
    {
        // The strings are 24 bytes apart, and each is written with its own length prefix.
        for (int i = 0; i < count; i++)
            WriteString(writer, (NativeBuffer*)((byte*)values + i * 24));
    }

    /// <summary>Each vector as its count, then its doubles.</summary>
    internal static void WriteValues(DispatchWriter* writer, DoubleVector* values, int count)
    {
        for (int i = 0; i < count; i++)
        {
            // Each DoubleVector is 12 bytes: first, last and end. Its count comes from the byte
            // span, so 24 bytes give 3 doubles, written as a 4-byte 3 followed by the 24 bytes. An
            // empty vector writes only its 0.
            byte* vector = (byte*)values + i * 12;
            uint bytes = (uint)(*(int*)(vector + 4) - *(int*)vector);
            uint doubles = bytes / 8;
            WriteBytes(writer, &doubles, 4);
            WriteBytes(writer, (void*)*(int*)vector, bytes);
        }
    }

    internal static void WriteValues(Serializer.Writer* writer, int* values, int count)
    {
        WriteBytes(writer, values, (uint)count * 4);
    }

    internal static void WriteValues(Serializer.Writer* writer, float* values, int count)
    {
        WriteBytes(writer, values, (uint)count * 4);
    }

    internal static void WriteValues(Serializer.Writer* writer, NativeBuffer* values, int count)
    {
        for (int i = 0; i < count; i++)
            WriteString(writer, (NativeBuffer*)((byte*)values + i * 24));
    }

    /// <summary>Each list as its count, then its strings.</summary>
    internal static void WriteValues(Serializer.Writer* writer, StringList* values, int count)
    {
        for (int i = 0; i < count; i++)
        {
            byte* list = (byte*)values + i * 12;
            // Each list's count is its byte span divided by the 24-byte string size. Each string
            // then carries its own length prefix.
            uint strings = (uint)(*(int*)(list + 4) - *(int*)list) / 24;
            WriteBytes(writer, &strings, 4);
            for (uint n = 0; n < strings; n++)
                WriteString(writer, (NativeBuffer*)(*(int*)list + n * 24));
        }
    }

    internal static void WriteValues(Serializer.Writer* writer, SerialItemA* values, int count)
    {
        // The items are written as their raw struct bytes, count times the struct size.
        WriteBytes(writer, values, (uint)(count * sizeof(SerialItemA)));
    }

    internal static void WriteValues(Serializer.Writer* writer, SerialItemB* values, int count)
    {
        WriteBytes(writer, values, (uint)(count * sizeof(SerialItemB)));
    }

    /// <summary>A dispatch value holding a double: kind 2 +0, the value +8.</summary>
    internal static void AssignValue(DispatchValue* target, double* value)
    {
        *(int*)target = 2;
        *(double*)((byte*)target + 8) = *value;
    }

    // ---- raw records ---------------------------------------------------------------------------

    /// <summary>
    /// Merges the sorted runs [first, middle) and [middle, last) of 352-byte records in place, in
    /// the order of their first value (+8); equal records keep their order. Returns last.
    /// </summary>
    internal static RawRecord* MergeNodesCore(RawRecord* first, RawRecord* middle, RawRecord* last, RawRecordComparer* comparer, MergeTag tag)
    {
        const int size = 352;
        // An empty range returns at once, with no scratch block allocated.
        uint bytes = (uint)((byte*)last - (byte*)first);
        if (bytes == 0)
            return last;
        // A scratch block covering the whole range, so merging never overwrites records that have
        // not been read yet.
        byte* merged = (byte*)Crt.malloc(bytes);
        byte* left = (byte*)first, right = (byte*)middle, to = merged;
        while (left < (byte*)middle || right < (byte*)last)
        {
            // The right record is taken only when its key is strictly smaller, so ties keep the
            // left one and equal keys stay in input order. Left keys 1, 3 and right keys 2, 3
            // merge as 1, 2, left 3, right 3.
            bool takeRight = left >= (byte*)middle
                || right < (byte*)last && *(double*)(right + 8) < *(double*)(left + 8);
            byte* from = takeRight ? right : left;
            Crt.memcpy(to, from, size);
            to += size;
            if (takeRight)
                right += size;
            else
                left += size;
        }
        // The merged bytes are copied back over the range. The scratch block came from malloc, so
        // it is released with free.
        Crt.memcpy(first, merged, bytes);
        Crt.free(merged);
        return last;
    }

    // ---- segment builder: tree +4, segment list +12; outline and path are point vectors --------

    /// <summary>Cuts the path into two-point segments, keeping those inside the outline.</summary>
    internal static void BuildSegments(SegmentBuilder* builder, Segment* outline, Segment* path)
    {
        SegmentList* segments = (SegmentList*)((byte*)builder + 12);
        NativePoint* first = (NativePoint*)*(int*)path;
        // Path points are 16 bytes, with x at +0 and y at +8. n points give n - 1 candidate
        // segments, and fewer than two points give none.
        int points = (*(int*)((byte*)path + 4) - (int)first) / 16;
        // A single 12-byte vector header on the stack serves every segment. Its three words are
        // zeroed before each use, so each segment starts as an empty point vector.
        byte* segment = stackalloc byte[12];
        for (int i = 0; i + 1 < points; i++)
        {
            NativePoint* a = (NativePoint*)((byte*)first + i * 16);
            NativePoint* b = (NativePoint*)((byte*)a + 16);
            // Only the two end points are tested. A segment whose ends both lie inside the outline
            // is kept whatever its middle does.
            if (!IsInsideOutline(outline, a) || !IsInsideOutline(outline, b))
                continue;
            *(int*)segment = 0;
            *(int*)(segment + 4) = 0;
            *(int*)(segment + 8) = 0;
            AppendPoint((Segment*)segment, a);
            AppendPoint((Segment*)segment, b);
            AppendSegment(segments, (Segment*)segment);
        }
    }

    /// <summary>Joins each segment that starts where the one before it ends.</summary>
    internal static void LinkSegments(SegmentBuilder* builder, Segment* outline, Segment* path)
    {
        SegmentList* segments = (SegmentList*)((byte*)builder + 12);
        byte* first = (byte*)*(int*)segments;
        // The list is compacted in place: kept counts the survivors and indexes the slot the next
        // one moves to.
        int count = (*(int*)((byte*)segments + 4) - (int)first) / 12;
        int kept = 0;
        for (int i = 0; i < count; i++)
        {
            Segment* current = (Segment*)(first + i * 12);
            // previous is the last kept segment, which may already hold points appended by earlier
            // joins.
            Segment* previous = kept > 0 ? (Segment*)(first + (kept - 1) * 12) : null;
            if (previous != null)
            {
                // The last point of previous lies 16 bytes before its last pointer. x and y must
                // match exactly, so an end at (5, 5) joins a start at (5, 5) but not one at (5,
                // 5.0000001).
                NativePoint* end = (NativePoint*)(*(int*)((byte*)previous + 4) - 16);
                NativePoint* start = (NativePoint*)*(int*)current;
                if (*(double*)end == *(double*)start && *(double*)((byte*)end + 8) == *(double*)((byte*)start + 8))
                {
                    // Appends the point at +16 of current, the second point of a segment built by
                    // BuildSegments, then empties current and drops it. For example, (0,0)-(1,0),
                    // (1,0)-(2,0) and (5,5)-(6,5) become (0,0)-(1,0)-(2,0) and (5,5)-(6,5).
                    AppendPoint(previous, (NativePoint*)((byte*)start + 16));
                    ClearSegment(current);
                    continue;
                }
            }
            // A survivor moves down only after earlier segments have been merged away.
            if (kept != i)
                MoveSegment((Segment*)(first + kept * 12), current);
            kept++;
        }
        *(int*)((byte*)segments + 4) = (int)(first + kept * 12);
    }

    internal static void FinishSegments(SegmentBuilder* builder)
    {
    }

    /// <summary>Even-odd test of a point against the outline polygon.</summary>
    private static bool IsInsideOutline(Segment* outline, NativePoint* point)
    {
        double x = *(double*)point, y = *(double*)((byte*)point + 8);
        byte* first = (byte*)*(int*)outline;
        int count = (*(int*)((byte*)outline + 4) - (int)first) / 16;
        bool inside = false;
        // j trails i by one and starts at the last vertex, so the closing edge from the last point
        // to the first is tested too. An empty outline gives false.
        for (int i = 0, j = count - 1; i < count; j = i++)
        {
            double xi = *(double*)(first + i * 16), yi = *(double*)(first + i * 16 + 8);
            double xj = *(double*)(first + j * 16), yj = *(double*)(first + j * 16 + 8);
            // The first test keeps only edges that straddle the horizontal line through y, which
            // also rules out dividing by zero on horizontal edges. Each crossing right of x flips
            // inside. For the square (0,0), (4,0), (4,4), (0,4) and the point (2,2), the two
            // vertical edges cross at x 0 and 4; only 4 lies right of 2, so there is one flip and
            // the point is inside.
            if ((yi > y) != (yj > y) && x < (xj - xi) * (y - yi) / (yj - yi) + xi)
                inside = !inside;
        }
        return inside;
    }
}
