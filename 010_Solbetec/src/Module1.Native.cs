/*
 * Keeps the entity tree's native records and elements in C runtime blocks, and handles allocating,
 * linking, copying and freeing them. Records and elements are built by kind. Groups and lines hold
 * vectors of 4-byte pointers, and areas hold a circular list of path nodes. Pointers are stored
 * and walked as 32-bit ints, so every begin, end and slot address is an int word. DestroyRecord
 * and CopyRecord walk a record's attributes and its kind's payload recursively and mirror each
 * other: whatever one frees, the other deep-copies. Every record built or copied takes the next
 * value of the shared static counter as its native id. The mesh helpers clean up faces, clip
 * polygons and sample heights, and the measure helpers compute xy areas and mean heights.
 */
using System;
using System.Collections.Generic;
using Solbetec.Cad;
using Solbetec.Geometry;

/// <summary>
/// The entity tree's native half, on Crt blocks.
/// A record (BindingSet) holds its kind at +0 (PrimitiveType, or LabelKind), four attribute
/// vectors sorted by key at +4 (int, c5z), +16 (double, c52), +28 (colour, PairRecord) and +40
/// (string, TripleRecord), its native id at +80, its Id at +84 and its kind's payload from +88: a
/// group's child pointers, a line's element pointers (+88), an area's list of paths (head node
/// +92, count +96), a point cloud's points (+92), a point's or label's position, a mesh's
/// vertices (+88) and faces (+100).
/// An element (NativeEntityData) holds its kind at +0 (OperationStep) and a polyline's vertices at
/// +72; circles and markers keep their fields from +88.
/// </summary>
internal unsafe partial class Module1
{
    internal const int LabelKind = 7;
    /// <summary>
    /// Shared by Construct and CopyRecord, so native ids rise across all records of the process.
    /// The pre-increment means the first record gets 1.
    /// </summary>
    private static uint _nextNativeId;

    internal static void* Allocate(uint size)
    {
        return Crt.malloc(size);
    }

    internal static void Free(void* block)
    {
        Crt.free(block);
    }

    private static uint RecordSize(int kind)
    {
        switch ((PrimitiveType)kind)
        {
            case PrimitiveType.Point:
                return (uint)sizeof(NativePointData);
            case PrimitiveType.Line:
                return (uint)sizeof(NativeLineData);
            case PrimitiveType.Area:
                return (uint)sizeof(NativeRange);
            case PrimitiveType.PointCloud:
                return (uint)sizeof(NativeVertex3DRange);
            case PrimitiveType.TriangleMesh:
                return (uint)sizeof(NativeMeshData);
            case PrimitiveType.Group:
                return (uint)sizeof(DataSlice);
            default:
                // Kinds outside PrimitiveType fall here: LabelKind gets a label block, and any
                // other kind gets only the bare record header.
                return kind == LabelKind ? (uint)sizeof(NativeTextLabel) : (uint)sizeof(BindingSet);
        }
    }

    private static uint ElementSize(int kind)
    {
        switch ((OperationStep)kind)
        {
            case OperationStep.Step1:
                return (uint)sizeof(NativeVertexListData);
            case OperationStep.Step2:
                return (uint)sizeof(NativeVertex3DListData);
            case OperationStep.Step3:
                return (uint)sizeof(NativeCircleData);
            case OperationStep.Step4:
                return (uint)sizeof(NativeMarkerRecord);
            default:
                // Unknown element kinds get the size of a plain block record.
                return (uint)sizeof(NativeBlockRecord);
        }
    }

    /// <summary>A new, empty record of the given kind.</summary>
    internal static BindingSet* NewRecord(PrimitiveType kind)
    {
        return NewRecord((int)kind);
    }

    internal static BindingSet* NewRecord(int kind)
    {
        // The block comes from b, which is called but not defined here, and is sized by kind so
        // that the kind's payload fits after the header.
        return Construct((BindingSet*)b(RecordSize(kind)), kind);
    }

    /// <summary>Constructs a record in place: its kind, a new native id and, for an area, its empty path list.</summary>
    private static BindingSet* Construct(BindingSet* record, int kind)
    {
        *(int*)record = kind;
        *(uint*)((byte*)record + 80) = ++_nextNativeId;
        // An area needs its sentinel node at once, because ClearRange, AppendPath and
        // DestroyRecord dereference the head at +92 without checking it. The count at +96 is not
        // set here.
        if (kind == (int)PrimitiveType.Area)
            *(int*)((byte*)record + 92) = (int)NewListNode();
        return record;
    }

    /// <summary>A new element of the given kind.</summary>
    internal static NativeEntityData* NewElement(OperationStep kind)
    {
        NativeEntityData* element = (NativeEntityData*)b(ElementSize((int)kind));
        *(int*)element = (int)kind;
        return element;
    }

    /// <summary>A path node of an area's list (next +0, previous +4, path from +8), linked to itself.</summary>
    private static int* NewListNode()
    {
        int* node = (int*)b(24u);
        // An empty list is a node whose next and previous both point to itself, so loops that stop
        // when they reach the head run zero times.
        node[0] = node[1] = (int)node;
        return node;
    }

    internal static NativeRange* a(NativeRange* range)
    {
        // Builds an area in a block the caller has already allocated, stamping kind, id and
        // sentinel.
        return (NativeRange*)Construct((BindingSet*)range, (int)PrimitiveType.Area);
    }

    internal static NativeTextLabel* a(NativeTextLabel* label)
    {
        return (NativeTextLabel*)Construct((BindingSet*)label, LabelKind);
    }

    /// <summary>A new record of the kind, appended to slice's children.</summary>
    private static BindingSet* NewChild(DataSlice* slice, PrimitiveType kind)
    {
        BindingSet* record = NewRecord(kind);
        // The child pointer vector of a group starts at +88, the start of its payload.
        a((ChildListAppender*)((byte*)slice + 88), record);
        return record;
    }

    /// <summary>A new group, appended to slice's children.</summary>
    internal static DataSlice* cla(DataSlice* slice)
    {
        return (DataSlice*)NewChild(slice, PrimitiveType.Group);
    }

    /// <summary>A new point, appended to slice's children.</summary>
    internal static NativePointData* e(DataSlice* slice)
    {
        return (NativePointData*)NewChild(slice, PrimitiveType.Point);
    }

    internal static uint a(BindingSet* record)
    {
        // Reads the native id that Construct or CopyRecord stored.
        return *(uint*)((byte*)record + 80);
    }

    /// <summary>The record's native flags: its kind word.</summary>
    internal static uint clf(BindingSet* record)
    {
        return *(uint*)record;
    }

    // ---- pointer vectors (children, elements) ----

    internal static void a(ChildListAppender* list, BindingSet* record)
    {
        // PushBackPointer takes the address of the pointer to store, so the parameter's own slot
        // is passed rather than the record.
        PushBackPointer((ChildListRef*)list, (void**)&record);
    }

    internal static void PushBackEntity(NativeSegmentList* list, NativeEntityData* element)
    {
        PushBackPointer((ChildListRef*)list, (void**)&element);
    }

    internal static int IndexOfPointer(void* vector, void* pointer)
    {
        int* words = (int*)vector;
        // Walks the vector from its begin word to its end word in 4-byte steps, counting slots.
        // With begin 2000, end 2012 and the pointer in the third slot, it returns 2. A match
        // compares addresses, not contents.
        for (int at = words[0], k = 0; at != words[1]; at += 4, k++)
        {
            if (*(int*)at == (int)pointer)
                return k;
        }
        return -1;
    }

    internal static bool a(DataSlice* slice, BindingSet* record)
    {
        // Checks whether the record's pointer is in the group's children at +88.
        return IndexOfPointer((byte*)slice + 88, record) >= 0;
    }

    internal static bool ContainsEntity(NativeListHandle* list, NativeEntityData* element)
    {
        return IndexOfPointer(list, element) >= 0;
    }

    /// <summary>Opens a slot of elementSize bytes before index and returns it.</summary>
    internal static byte* InsertSlot(void* vector, int index, uint elementSize)
    {
        int* words = (int*)vector;
        // Entries are counted as the byte span divided by the entry size. Index may equal count,
        // which appends.
        uint count = (uint)(words[1] - words[0]) / elementSize;
        if (index < 0 || index > count)
            throw new ArgumentOutOfRangeException("index");
        // The slot address is taken only after Reserve, so it uses the begin word Reserve leaves
        // behind.
        Reserve(vector, 1u, elementSize);
        byte* slot = (byte*)words[0] + index * elementSize;
        // Moves every byte from the slot to the end up by one entry. For three 8-byte entries with
        // index 1, the 16 bytes of entries 1 and 2 move up 8 and the end grows by 8.
        Crt.memmove(slot + elementSize, slot, (uint)(words[1] - (int)slot));
        words[1] += (int)elementSize;
        return slot;
    }

    internal static void EraseSlot(void* vector, int index, uint elementSize)
    {
        // Rejects negative indexes and indexes at or past the count before erasing; StdVector does
        // the shifting.
        if (index < 0 || index >= StdVector.Count(vector, (int)elementSize))
            throw new ArgumentOutOfRangeException("index");
        StdVector.Erase(vector, index, (int)elementSize);
    }

    internal static int PointerAt(void* vector, int index)
    {
        int* words = (int*)vector;
        // A bounds check against the pointer count, so a bad index throws instead of reading past
        // the end.
        if (index < 0 || index >= (words[1] - words[0]) / 4)
            throw new ArgumentOutOfRangeException("index");
        return *(int*)(words[0] + index * 4);
    }

    /// <summary>Destroys every child record of a group.</summary>
    internal static void a(ChildListStorage* children)
    {
        int* words = (int*)children;
        // Each child goes through DestroyRecord, so nested groups are freed recursively. The
        // vector's own words and buffer are left for the caller.
        for (int at = words[0]; at != words[1]; at += 4)
            DestroyRecord((BindingSet*)*(int*)at);
    }

    /// <summary>Destroys every element of a line's list.</summary>
    internal static void ClearElements(NativeBuffer2* list)
    {
        int* words = (int*)list;
        // Only the elements are destroyed; the dangling pointers stay in the vector. Callers next
        // reset it (AssignList, NativeCollection.Clear) or free it (DestroyRecord, DestroyPath).
        for (int at = words[0]; at != words[1]; at += 4)
            DestroyElement((NativeEntityData*)*(int*)at);
    }

    /// <summary>Replaces list's elements with copies of other's.</summary>
    internal static void AssignList(NativeListHandle* list, NativeListHandle* other)
    {
        // Without this check, assigning a list to itself would destroy the very elements it is
        // about to copy.
        if (list == other)
            return;
        ClearElements((NativeBuffer2*)list);
        ResetPointerVector((ChildListRef*)list);
        int* words = (int*)other;
        // Each element is deep-copied, so the two lists never share element blocks.
        for (int at = words[0]; at != words[1]; at += 4)
            PushBackEntity((NativeSegmentList*)list, CopyElement((NativeEntityData*)*(int*)at));
    }

    /// <summary>Appends the element pointers of indices (a vector) and empties it.</summary>
    internal static void MergeList(NativeListHandle* list, NativeIndexList* indices)
    {
        int* words = (int*)indices;
        for (int at = words[0]; at != words[1]; at += 4)
            PushBackEntity((NativeSegmentList*)list, (NativeEntityData*)*(int*)at);
        // Ownership moves to list: setting end to begin empties indices without destroying the
        // elements or freeing its buffer.
        words[1] = words[0];
    }

    /// <summary>Appends the elements of a linked list (next +0, element +4) and empties it.</summary>
    internal static void MergeList(NativeListHandle* list, NativeLinkList* links)
    {
        int* node = (int*)*(int*)links;
        while (node != null)
        {
            int* next = (int*)node[0];
            PushBackEntity((NativeSegmentList*)list, (NativeEntityData*)node[1]);
            // Each link node is freed after its element has been handed over; next is read before
            // the free.
            Crt.free(node);
            node = next;
        }
        *(int*)links = 0;
    }

    // ---- areas: a list of paths (a path is a vector of element pointers and a flag byte) ----

    internal static void ClearRange(NativeRangeHeader* header)
    {
        // The header word points to the sentinel node, and header+4 is the path count (+96 of the
        // area).
        int* head = (int*)*(int*)header;
        int* node = (int*)head[0];
        while (node != head)
        {
            int* next = (int*)node[0];
            // A path's data starts 8 bytes into its node, after the next and previous words.
            DestroyPath((NativePathHandle*)(node + 2));
            Crt.free(node);
            node = next;
        }
        // Relinks the sentinel to itself so the area reads as empty; the sentinel itself is kept.
        head[0] = head[1] = (int)head;
        *(int*)((byte*)header + 4) = 0;
    }

    /// <summary>Appends a path to an area, taking over its elements.</summary>
    internal static void AppendPath(NativeRange* area, NativePathHandle* path)
    {
        int* head = (int*)*(int*)((byte*)area + 92);
        // A 24-byte node: next, previous, then the 16 bytes of path copied bitwise below.
        int* node = (int*)b(24u);
        // The bitwise copy means the node now owns the path's element vector, so the caller's path
        // must not be destroyed afterwards.
        Crt.memcpy(node + 2, path, 16u);
        // Links the node just before the sentinel, so paths keep the order they were appended in:
        // new.next is the head, new.previous is the old tail, the old tail points to new, and the
        // head's previous becomes new.
        node[0] = (int)head;
        node[1] = head[1];
        *(int*)head[1] = (int)node;
        head[1] = (int)node;
        *(int*)((byte*)area + 96) += 1;
    }

    /// <summary>The list node of the index-th path.</summary>
    internal static int* PathNodeAt(NativeRange* area, int index)
    {
        if (index < 0 || index >= *(int*)((byte*)area + 96))
            throw new ArgumentOutOfRangeException("index");
        // Starts at the sentinel's next, the first path, and follows next index times, so index 2
        // takes two hops. This is linear in the index.
        int* node = (int*)*(int*)*(int*)((byte*)area + 92);
        while (index-- > 0)
            node = (int*)node[0];
        return node;
    }

    /// <summary>Unlinks the index-th path's node; the path's elements are kept by the caller.</summary>
    internal static void UnlinkPath(NativeRange* area, int index)
    {
        int* node = PathNodeAt(area, index);
        *(int*)node[1] = node[0];
        *(int*)(node[0] + 4) = node[1];
        *(int*)((byte*)area + 96) -= 1;
        // Only the node is freed. The path's element vector was copied into the node, so the
        // caller must have taken it before this call.
        Crt.free(node);
    }

    internal static void DestroyPath(NativePathHandle* path)
    {
        ClearElements((NativeBuffer2*)path);
        StdVector.Free(path);
    }

    // ---- destroying and copying ----

    internal static void DestroyRecord(BindingSet* record)
    {
        if (record == null)
            return;
        // Attributes first, then the payload by kind, then the record block itself, so no freed
        // block is read.
        FreeAttributes(record);
        byte* payload = (byte*)record + 88;
        switch ((PrimitiveType)(*(int*)record))
        {
            case PrimitiveType.Group:
                a((ChildListStorage*)payload);
                StdVector.Free(payload);
                break;
            case PrimitiveType.Line:
                ClearElements((NativeBuffer2*)payload);
                StdVector.Free(payload);
                break;
            case PrimitiveType.Area:
                // The area's header starts at payload+4 (+92). After ClearRange empties the list,
                // the sentinel node is freed separately.
                ClearRange((NativeRangeHeader*)(payload + 4));
                Crt.free((void*)*(int*)(payload + 4));
                break;
            case PrimitiveType.PointCloud:
                // A point cloud's point vector starts at +92, four bytes into the payload.
                StdVector.Free(payload + 4);
                break;
            case PrimitiveType.TriangleMesh:
                StdVector.Free(payload);
                // A mesh has two vectors: vertices at +88 and faces 12 bytes further.
                StdVector.Free(payload + 12);
                break;
        }
        Crt.free(record);
    }

    internal static void DestroyElement(NativeEntityData* element)
    {
        if (element == null)
            return;
        int kind = *(int*)element;
        if (kind == (int)OperationStep.Step1 || kind == (int)OperationStep.Step2)
            StdVector.Free((byte*)element + 72);
        Crt.free(element);
    }

    internal static NativeEntityData* CopyElement(NativeEntityData* element)
    {
        int kind = *(int*)element;
        uint size = ElementSize(kind);
        NativeEntityData* copy = (NativeEntityData*)b(size);
        // The bitwise copy also copies the source's vector words, which are zeroed next so the
        // copy does not share or free the source's vertex buffer.
        Crt.memcpy(copy, element, size);
        if (kind == (int)OperationStep.Step1 || kind == (int)OperationStep.Step2)
        {
            byte* vertices = (byte*)copy + 72;
            ((int*)vertices)[0] = ((int*)vertices)[1] = ((int*)vertices)[2] = 0;
            // Step1 vertices are 16 bytes (2D), Step2 vertices are 24 bytes (3D).
            AssignVector(vertices, (byte*)element + 72, kind == (int)OperationStep.Step1 ? 16u : 24u);
        }
        return copy;
    }

    private static void CopyPointers(void* target, void* source, Func<int, int> copy)
    {
        int* words = (int*)source;
        for (int at = words[0]; at != words[1]; at += 4)
        {
            int element = copy(*(int*)at);
            // The copy's pointer is pushed from a local, as PushBackPointer expects an address.
            PushBackPointer((ChildListRef*)target, (void**)&element);
        }
    }

    /// <summary>A deep copy of a record, its attributes and its kind's payload.</summary>
    internal static BindingSet* CopyRecord(BindingSet* record)
    {
        int kind = *(int*)record;
        uint size = RecordSize(kind);
        BindingSet* copy = (BindingSet*)b(size);
        // Copies the header and payload words wholesale; every owned vector in them is then reset
        // and deep-copied below, and the copy gets its own native id.
        Crt.memcpy(copy, record, size);
        *(uint*)((byte*)copy + 80) = ++_nextNativeId;
        CopyAttributes(copy, record);
        byte* from = (byte*)record + 88;
        byte* to = (byte*)copy + 88;
        switch ((PrimitiveType)kind)
        {
            case PrimitiveType.Group:
                ((int*)to)[0] = ((int*)to)[1] = ((int*)to)[2] = 0;
                // Recursion copies the whole subtree of a group.
                CopyPointers(to, from, child => (int)CopyRecord((BindingSet*)child));
                break;
            case PrimitiveType.Line:
                ((int*)to)[0] = ((int*)to)[1] = ((int*)to)[2] = 0;
                CopyPointers(to, from, element => (int)CopyElement((NativeEntityData*)element));
                break;
            case PrimitiveType.Area:
                *(int*)(to + 4) = (int)NewListNode();
                *(int*)(to + 8) = 0;
                // Builds a fresh sentinel with a zero count, then copies each source path's
                // elements into a zeroed 16-byte stack path, which AppendPath copies into a new
                // node.
                int* head = (int*)*(int*)(from + 4);
                for (int* node = (int*)head[0]; node != head; node = (int*)node[0])
                {
                    int* path = stackalloc int[4];
                    path[0] = path[1] = path[2] = path[3] = 0;
                    CopyPointers(path, node + 2, element => (int)CopyElement((NativeEntityData*)element));
                    AppendPath((NativeRange*)copy, (NativePathHandle*)path);
                }
                break;
            case PrimitiveType.PointCloud:
                ((int*)(to + 4))[0] = ((int*)(to + 4))[1] = ((int*)(to + 4))[2] = 0;
                AssignVector(to + 4, from + 4, 24u);
                break;
            case PrimitiveType.TriangleMesh:
                // fresh is true because the copied vector words still point at the source's
                // buffers.
                CopyMesh((NativeGeometryHandle*)to, (NativeGeometryHandle*)from, true);
                break;
        }
        return copy;
    }

    // ---- attributes: four vectors sorted by key ----

    private const int IntAttributes = 4;
    private const int DoubleAttributes = 16;
    private const int ColorAttributes = 28;
    private const int StringAttributes = 40;

    private static void FreeAttributes(BindingSet* record)
    {
        int* strings = (int*)((byte*)record + StringAttributes);
        // String entries own storage, so they are destroyed first. The check skips a vector that
        // never had a buffer.
        if (strings[0] != 0)
            DestroyRange((TripleRecord*)strings[0], (TripleRecord*)strings[1], null);
        StdVector.Free((byte*)record + IntAttributes);
        StdVector.Free((byte*)record + DoubleAttributes);
        StdVector.Free((byte*)record + ColorAttributes);
        StdVector.Free(strings);
    }

    private static void CopyAttributes(BindingSet* copy, BindingSet* record)
    {
        // Zeroes the four 12-byte vector headers (offsets 4, 16, 28, 40), replacing the source's
        // pointers that the record copy brought along.
        for (int offset = IntAttributes; offset <= StringAttributes; offset += 12)
            ((int*)((byte*)copy + offset))[0] = ((int*)((byte*)copy + offset))[1] = ((int*)((byte*)copy + offset))[2] = 0;
        AssignVector((byte*)copy + IntAttributes, (byte*)record + IntAttributes, 8u);
        AssignVector((byte*)copy + DoubleAttributes, (byte*)record + DoubleAttributes, 16u);
        AssignVector((byte*)copy + ColorAttributes, (byte*)record + ColorAttributes, 24u);
        int* strings = (int*)((byte*)record + StringAttributes);
        // Reserves room for all string entries, then copy-constructs them into the new buffer and
        // sets end to the returned position.
        Reserve((byte*)copy + StringAttributes, (uint)(strings[1] - strings[0]) / 28, 28u);
        int* target = (int*)((byte*)copy + StringAttributes);
        target[1] = (int)a((TripleRecord*)strings[0], (TripleRecord*)strings[1], (TripleRecord*)target[0], null, null, default(cxn));
    }

    /// <summary>The size of an entry of the vector at offset: the key and an int, double, colour or string.</summary>
    private static uint EntrySize(int offset)
    {
        // Entry sizes: an int entry is 8 bytes, a double entry 16 (key padded to 8), a colour
        // entry 24 and a string entry 28.
        return offset == IntAttributes ? 8u : offset == DoubleAttributes ? 16u : offset == ColorAttributes ? 24u : 28u;
    }

    /// <summary>The entry for key in one of the record's vectors, or null.</summary>
    private static byte* FindAttribute(BindingSet* record, int offset, uint key, out int index)
    {
        int* words = (int*)((byte*)record + offset);
        byte* first = (byte*)words[0];
        byte* last = (byte*)words[1];
        byte* position;
        switch (offset)
        {
            case IntAttributes:
                position = (byte*)LowerBound((c5z*)first, (c5z*)last, &key, default(cz3), null);
                break;
            case DoubleAttributes:
                position = (byte*)LowerBound((c52*)first, (c52*)last, &key, default(cz4), null);
                break;
            case ColorAttributes:
                position = (byte*)LowerBound((PairRecord*)first, (PairRecord*)last, &key, default(cz5), null);
                break;
            default:
                position = (byte*)LowerBoundByKey((TripleRecord*)first, (TripleRecord*)last, &key, default(cz6), null);
                break;
        }
        // index is the lower-bound position, which is where the key sits or would be inserted.
        // With int keys 2, 5 and 9, key 6 gives position 9, index 2, and a null result.
        index = first == null ? 0 : (int)((position - first) / EntrySize(offset));
        // The lower bound only says where the key would go; the key at that position must also
        // match.
        return position != last && *(uint*)position == key ? position : null;
    }

    private static byte* SetAttribute(BindingSet* record, int offset, uint key, out bool created)
    {
        int index;
        byte* entry = FindAttribute(record, offset, key, out index);
        created = entry == null;
        if (created)
        {
            // Inserting at the lower-bound index keeps the vector sorted, so the binary searches
            // stay valid. For keys 2, 5 and 9, key 6 goes in at index 2.
            entry = InsertSlot((byte*)record + offset, index, EntrySize(offset));
            *(uint*)entry = key;
        }
        return entry;
    }

    internal static void SetInt(BindingSet* record, Attr key, int value)
    {
        bool created;
        uint k = (uint)key;
        // Writes key and value into the found or new slot, so an existing key is overwritten, not
        // duplicated.
        ConstructPair((c5z*)SetAttribute(record, IntAttributes, k, out created), &k, &value);
    }

    internal static void SetDouble(BindingSet* record, Attr key, double value)
    {
        bool created;
        uint k = (uint)key;
        ConstructPair((c52*)SetAttribute(record, DoubleAttributes, k, out created), &k, &value);
    }

    /// <summary>Stores the colour as red, green, blue and alpha floats, as ToArgb reads them.</summary>
    internal static void SetColor(BindingSet* record, Attr key, System.Drawing.Color value)
    {
        bool created;
        // The colour value sits 4 bytes into its entry, after the key. The four floats begin 4
        // bytes further in.
        NativeHeader* color = (NativeHeader*)(SetAttribute(record, ColorAttributes, (uint)key, out created) + 4);
        float* channels = (float*)((byte*)color + 4);
        channels[0] = ToChannel(value.R);
        channels[1] = ToChannel(value.G);
        channels[2] = ToChannel(value.B);
        channels[3] = ToChannel(value.A);
    }

    /// <summary>A channel as a float that ToArgb's truncation turns back into the same byte.</summary>
    private static float ToChannel(byte value)
    {
        // The half step centres each value in its byte's interval: 128 becomes 128.5/255, and
        // times 255 that is 128.5, which truncates back to 128.
        return (float)((value + 0.5) / 255.0);
    }

    internal static void SetString(BindingSet* record, Attr key, string value)
    {
        bool created;
        byte* entry = SetAttribute(record, StringAttributes, (uint)key, out created);
        if (created)
            StdString.Tidy(entry + 4, false, 0u);
        StdString.Set(entry + 4, value);
    }

    internal static bool HasAttribute(BindingSet* record, int offset, Attr key)
    {
        int index;
        return FindAttribute(record, offset, (uint)key, out index) != null;
    }

    internal static bool HasInt(BindingSet* record, Attr key)
    {
        return HasAttribute(record, IntAttributes, key);
    }

    internal static bool HasDouble(BindingSet* record, Attr key)
    {
        return HasAttribute(record, DoubleAttributes, key);
    }

    internal static bool HasColor(BindingSet* record, Attr key)
    {
        return HasAttribute(record, ColorAttributes, key);
    }

    internal static bool HasString(BindingSet* record, Attr key)
    {
        return HasAttribute(record, StringAttributes, key);
    }

    private static byte* GetAttribute(BindingSet* record, int offset, Attr key)
    {
        int index;
        byte* entry = FindAttribute(record, offset, (uint)key, out index);
        if (entry == null)
            throw new KeyNotFoundException(key.ToString());
        return entry;
    }

    internal static int GetInt(BindingSet* record, Attr key)
    {
        return *(int*)(GetAttribute(record, IntAttributes, key) + 4);
    }

    internal static double GetDouble(BindingSet* record, Attr key)
    {
        // The double lies 8 bytes into its entry, after the key and its padding.
        return *(double*)(GetAttribute(record, DoubleAttributes, key) + 8);
    }

    internal static System.Drawing.Color GetColor(BindingSet* record, Attr key)
    {
        return System.Drawing.Color.FromArgb((int)GetColorValue((NativeHeader*)(GetAttribute(record, ColorAttributes, key) + 4)));
    }

    internal static string GetString(BindingSet* record, Attr key)
    {
        return StdString.Get(GetAttribute(record, StringAttributes, key) + 4);
    }

    internal static void RemoveAttribute(BindingSet* record, int offset, Attr key)
    {
        int index;
        byte* entry = FindAttribute(record, offset, (uint)key, out index);
        if (entry == null)
            return;
        if (offset == StringAttributes)
            Destroy((TripleRecord*)entry);
        EraseSlot((byte*)record + offset, index, EntrySize(offset));
    }

    internal static void RemoveInt(BindingSet* record, Attr key)
    {
        RemoveAttribute(record, IntAttributes, key);
    }

    internal static void RemoveDouble(BindingSet* record, Attr key)
    {
        RemoveAttribute(record, DoubleAttributes, key);
    }

    /// <summary>The colour at a NativeHeader as a packed ARGB value.</summary>
    internal static uint GetColorValue(NativeHeader* color)
    {
        return ToArgb(color);
    }

    internal static uint b(NativeHeader* color)
    {
        return ToArgb(color);
    }

    // ---- meshes: vertices (24 bytes) at +0, faces (three uint) at +12 ----

    internal static void a(NativeGeometryHandle* mesh, uint first, uint second, uint third)
    {
        // Inserting at the current face count appends the face at the end.
        byte* face = InsertSlot((byte*)mesh + 12, StdVector.Count((byte*)mesh + 12, 12), 12u);
        ((uint*)face)[0] = first;
        ((uint*)face)[1] = second;
        ((uint*)face)[2] = third;
    }

    internal static void CopyMesh(NativeGeometryHandle* target, NativeGeometryHandle* source, bool fresh)
    {
        if (fresh)
        {
            // Six words are the two 12-byte vector headers, vertices and faces. Zeroing them makes
            // AssignVector fill empty vectors instead of treating copied or stale words as
            // buffers.
            for (int k = 0; k < 6; k++)
                ((int*)target)[k] = 0;
        }
        AssignVector(target, source, 24u);
        AssignVector((byte*)target + 12, (byte*)source + 12, 12u);
    }

    internal static void a(NativeGeometryHandle* target, NativeGeometryHandle* source)
    {
        // Assigns into a mesh whose vectors are already valid, so they are kept and overwritten.
        CopyMesh(target, source, false);
    }

    internal static void FreeMesh(NativeGeometryHandle* mesh)
    {
        StdVector.Free(mesh);
        StdVector.Free((byte*)mesh + 12);
    }

    /// <summary>
    /// Drops empty faces (three zero indices, as IsEmptySlot tells them on x86, where it reads the
    /// face pointer at +12 with the process's pointer width) and the vertices no face uses,
    /// renumbering the faces.
    /// </summary>
    internal static void cjh(NativeGeometryHandle* mesh)
    {
        int faceCount = StdVector.Count((byte*)mesh + 12, 12);
        // Walks backwards so erasing a face does not shift the faces still to be checked.
        for (int f = faceCount - 1; f >= 0; f--)
        {
            uint* face = (uint*)(*(int*)((byte*)mesh + 12) + f * 12);
            if (face[0] == 0 && face[1] == 0 && face[2] == 0)
                EraseSlot((byte*)mesh + 12, f, 12u);
        }
        int vertexCount = StdVector.Count(mesh, 24);
        int[] map = new int[vertexCount];
        uint* faces = (uint*)*(int*)((byte*)mesh + 12);
        faceCount = StdVector.Count((byte*)mesh + 12, 12);
        for (int k = 0; k < faceCount * 3; k++)
            map[faces[k]] = 1;
        byte* vertices = (byte*)*(int*)mesh;
        int kept = 0;
        for (int v = 0; v < vertexCount; v++)
        {
            if (map[v] == 0)
                continue;
            Crt.memmove(vertices + kept * 24, vertices + v * 24, 24u);
            // Compacts the used vertices in order and replaces each mark with the new index. kept
            // never passes v, so moves only go downward. If vertex 0 is unused, vertices 1, 2 and
            // 3 become 0, 1 and 2.
            map[v] = kept++;
        }
        ((int*)mesh)[1] = (int)(vertices + kept * 24);
        for (int k = 0; k < faceCount * 3; k++)
            faces[k] = (uint)map[faces[k]];
    }

    /// <summary>
    /// Cuts the polygon along the mesh's triangles: one piece per triangle that it overlaps (the
    /// polygon clipped to the triangle).
    /// </summary>
    internal static List<List<Vertex>> a(List<Vertex> polygon, NativeGeometryHandle* mesh)
    {
        List<List<Vertex>> pieces = new List<List<Vertex>>();
        byte* vertices = (byte*)*(int*)mesh;
        uint* faces = (uint*)*(int*)((byte*)mesh + 12);
        int faceCount = StdVector.Count((byte*)mesh + 12, 12);
        for (int f = 0; f < faceCount; f++)
        {
            Vertex[] triangle = new Vertex[3];
            for (int k = 0; k < 3; k++)
            {
                double* v = (double*)(vertices + faces[f * 3 + k] * 24);
                // Only x and y of each 24-byte vertex are used; the z at +16 is ignored.
                triangle[k] = new Vertex(v[0], v[1]);
            }
            List<Vertex> piece = ClipToTriangle(polygon, triangle);
            // Results with fewer than three vertices have no area and are dropped.
            if (piece.Count >= 3)
                pieces.Add(piece);
        }
        return pieces;
    }

    /// <summary>Sutherland-Hodgman clipping of a polygon by a triangle of either winding.</summary>
    private static List<Vertex> ClipToTriangle(List<Vertex> polygon, Vertex[] triangle)
    {
        // turn is the signed doubled area of the triangle; its sign gives the winding.
        double turn = (triangle[1].X - triangle[0].X) * (triangle[2].Y - triangle[0].Y) - (triangle[1].Y - triangle[0].Y) * (triangle[2].X - triangle[0].X);
        List<Vertex> output = new List<Vertex>(polygon);
        for (int edge = 0; edge < 3 && output.Count > 0; edge++)
        {
            Vertex a = triangle[edge];
            Vertex b = triangle[(edge + 1) % 3];
            // Multiplying by the winding's sign makes inside non-negative for both windings, so
            // each edge clips against the same half-plane test.
            Func<Vertex, double> side = p => ((b.X - a.X) * (p.Y - a.Y) - (b.Y - a.Y) * (p.X - a.X)) * Math.Sign(turn);
            List<Vertex> input = output;
            output = new List<Vertex>();
            for (int k = 0; k < input.Count; k++)
            {
                Vertex current = input[k];
                Vertex previous = input[(k + input.Count - 1) % input.Count];
                double sc = side(current), sp = side(previous);
                if (sc >= 0)
                {
                    if (sp < 0 && sc > 0)
                        output.Add(previous + (current - previous) * (sp / (sp - sc)));
                    // Entering or staying inside keeps current. A current point exactly on the
                    // edge is kept with no extra crossing.
                    output.Add(current);
                }
                else if (sp > 0)
                {
                    // Leaving the inside adds only the crossing point.
                    output.Add(previous + (current - previous) * (sp / (sp - sc)));
                }
            }
        }
        // Removes repeated neighbours that crossings on corners create, then a last point that
        // equals the first.
        for (int k = output.Count - 1; k > 0 && output.Count > 1; k--)
        {
            if (output[k].Equals(output[k - 1]))
                output.RemoveAt(k);
        }
        if (output.Count > 1 && output[0].Equals(output[output.Count - 1]))
            output.RemoveAt(output.Count - 1);
        return output;
    }

    // ---- volume measures ----

    /// <summary>The area of the triangle's projection on the xy plane.</summary>
    internal static double cle(NativeRecord* first, NativeRecord* second, NativeRecord* third)
    {
        // A single Cross2D result halved; Cross2D is called but not defined here.
        return Cross2D(third, first, second) / 2.0;
    }

    /// <summary>The area enclosed by the points of range, on the xy plane.</summary>
    internal static double cjv(NativeIndexRange* range)
    {
        int count = StdVector.Count(range, 24);
        double* points = (double*)*(int*)range;
        double twice = 0.0;
        for (int k = 0; k < count; k++)
        {
            double* p = points + k * 3;
            double* q = points + (k + 1) % count * 3;
            // The shoelace sum, wrapping the last point back to the first. For the unit square
            // (0,0), (1,0), (1,1), (0,1) the terms are 0, 1, 1 and 0, so twice is 2 and the area
            // is 1. The result is positive counter-clockwise and negative clockwise.
            twice += p[0] * q[1] - q[0] * p[1];
        }
        return twice / 2.0;
    }

    /// <summary>The mean height of the points of range.</summary>
    internal static double cjq(NativeIndexRange* range)
    {
        int count = StdVector.Count(range, 24);
        double* points = (double*)*(int*)range;
        double sum = 0.0;
        // Each point is three doubles, so the height is the third.
        for (int k = 0; k < count; k++)
            sum += points[k * 3 + 2];
        // An empty range gives 0 instead of dividing by zero.
        return count == 0 ? 0.0 : sum / count;
    }

    // ---- vertex tables (a vector of 16-byte rows: a vertex vector and a flag byte) ----

    internal static void DestroyTable(NativeTableOwner* table)
    {
        int* words = (int*)table;
        // Each 16-byte row starts with its own vertex vector, which is freed before the table's
        // vector itself.
        for (int at = words[0]; at != words[1]; at += 16)
            StdVector.Free((void*)at);
        StdVector.Free(table);
    }

    internal static void b(NativeTableOwner* table)
    {
        DestroyTable(table);
    }
}

internal unsafe partial class Module1
{
    /// <summary>Set by CadFileConverter.Initialize; the converter refuses to start before.</summary>
    internal static bool IsInitialized2;

    /// <summary>The callback that RegisterCallbackBe resolves: it has nothing to hand back.</summary>
    internal static void* be()
    {
        // Returns null, so whatever the callback resolves to is null.
        return null;
    }
}

internal unsafe partial class Module1
{
    /// <summary>
    /// The height at (x, y) on the plane of the mesh triangle that holds the point; NaN when none
    /// does.
    /// </summary>
    internal static double HeightAt(NativeGeometryHandle* mesh, double x, double y)
    {
        byte* vertices = (byte*)*(int*)mesh;
        uint* faces = (uint*)*(int*)((byte*)mesh + 12);
        int faceCount = StdVector.Count((byte*)mesh + 12, 12);
        double* point = stackalloc double[3];
        point[0] = x;
        point[1] = y;
        double* triangle = stackalloc double[9];
        for (int f = 0; f < faceCount; f++)
        {
            for (int k = 0; k < 3; k++)
                Crt.memcpy(triangle + k * 3, vertices + faces[f * 3 + k] * 24, 24u);
            // Faces are tried in order; the first whose test passes gives the height, so a point
            // on an edge shared by two triangles takes the earlier face.
            if (!IsPointInsideTriangle((NativeRecord*)point, (Triangle*)triangle))
                continue;
            NativeRecord* corner = (NativeRecord*)triangle;
            double area = Cross2D(corner + 2, corner, corner + 1);
            double w0 = Cross2D((NativeRecord*)point, corner + 1, corner + 2) / area;
            double w1 = Cross2D((NativeRecord*)point, corner + 2, corner) / area;
            double w2 = Cross2D((NativeRecord*)point, corner, corner + 1) / area;
            // Barycentric weights blend the corner heights. At (0, 0.5) on corners (0,0), (1,0)
            // and (0,1) with heights 0, 0 and 3, the weights are 0.5, 0 and 0.5, giving 1.5.
            return w0 * triangle[2] + w1 * triangle[5] + w2 * triangle[8];
        }
        // No face contained the point, which also covers a mesh with no faces.
        return double.NaN;
    }
}
