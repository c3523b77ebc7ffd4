using System;

/// <summary>
/// The standard-library routines that the first commit's Module1 code calls: the heap (Crt),
/// element copies and moves, vector growth, std::string tidy/assign/compare, and the small
/// node, tree and stream helpers. Vectors are begin, end and capacity as 32-bit addresses.
/// </summary>
internal unsafe partial class Module1
{
    internal static double r1;
    internal static double r4;
    internal static NativeHandleEntry* b4p;
    internal static float a8m = 1f;
    internal static float brc = 1f;
    internal static int bot;
    internal static uint bxc, bxa, bw8, bes, beq, beo, bgi, bgg, bge, bqk, bqi, bqg, bqz, bqx, bqv, brv, brt, brr;
    private static uint _nextFacetId;

    // ---- heap ----

    /// <summary>operator new.</summary>
    internal static void* b(uint size)
    {
        return Crt.operator_new(size);
    }

    /// <summary>operator delete.</summary>
    internal static void c(void* p)
    {
        Crt.operator_delete(p);
    }

    internal static void c(int address)
    {
        Crt.operator_delete((void*)address);
    }

    internal static void b(void* p)
    {
        Crt.free(p);
    }

    internal static void b(int address)
    {
        Crt.free((void*)address);
    }

    /// <summary>memmove.</summary>
    internal static void* a(void* destination, void* source, uint count)
    {
        return Crt.memmove(destination, source, count);
    }

    /// <summary>Destroys the trivially destructible elements of [first, last): nothing to do.</summary>
    internal static void b(void* first, void* last)
    {
    }

    /// <summary>Debug-iterator bookkeeping of a container: this runtime keeps none.</summary>
    internal static void a(IterationBase* container)
    {
    }

    internal static void a(IterationBase* left, IterationBase* right)
    {
    }

    /// <summary>std::_Xlength_error.</summary>
    internal static void j()
    {
        throw new OutOfMemoryException("vector<T> too long");
    }

    /// <summary>A new facet id (std::locale::id).</summary>
    internal static uint i()
    {
        return ++_nextFacetId;
    }

    /// <summary>The classic locale's facet id.</summary>
    internal static uint h()
    {
        return 0u;
    }

    // ---- vectors ----

    /// <summary>Makes room for count more elements of elementSize bytes (growth by half).</summary>
    internal static void Reserve(void* vector, uint count, uint elementSize)
    {
        int* words = (int*)vector;
        uint size = (uint)(words[1] - words[0]) / elementSize;
        uint capacity = (uint)(words[2] - words[0]) / elementSize;
        if (size + count <= capacity)
            return;
        uint newCapacity = Math.Max(size + count, capacity + capacity / 2);
        byte* block = (byte*)Crt.malloc(newCapacity * elementSize);
        if (words[0] != 0)
        {
            Crt.memcpy(block, (void*)words[0], size * elementSize);
            Crt.free((void*)words[0]);
        }
        words[0] = (int)block;
        words[1] = (int)(block + size * elementSize);
        words[2] = (int)(block + newCapacity * elementSize);
    }

    internal static void b(ChildListRef* vector, uint count)
    {
        Reserve(vector, count, 4u);
    }

    internal static void b(EventHandle* vector, uint count)
    {
        Reserve(vector, count, 4u);
    }

    internal static void c(BufferBlock* vector, uint count)
    {
        Reserve(vector, count, 8u);
    }

    internal static void c(ProgressReport* vector, uint count)
    {
        Reserve(vector, count, 4u);
    }

    /// <summary>The same growth for a vector of uint that holds real pointers.</summary>
    internal static void c(UIntList* list, uint count)
    {
        uint** storage = (uint**)list;
        long size = storage[1] - storage[0];
        long capacity = storage[2] - storage[0];
        if (size + count <= capacity)
            return;
        long newCapacity = Math.Max(size + count, capacity + capacity / 2);
        uint* block = (uint*)Crt.malloc((uint)(newCapacity * 4));
        if (storage[0] != null)
        {
            Crt.memcpy(block, storage[0], (uint)(size * 4));
            Crt.free(storage[0]);
        }
        storage[0] = block;
        storage[1] = block + size;
        storage[2] = block + newCapacity;
    }

    /// <summary>Copy-assigns a vector of elementSize-byte plain elements.</summary>
    internal static void AssignVector(void* target, void* source, uint elementSize)
    {
        if (target == source)
            return;
        int* from = (int*)source;
        uint bytes = (uint)(from[1] - from[0]);
        int* to = (int*)target;
        to[1] = to[0];
        Reserve(target, bytes / elementSize, elementSize);
        if (bytes != 0)
            Crt.memcpy((void*)to[0], (void*)from[0], bytes);
        to[1] = to[0] + (int)bytes;
    }

    /// <summary>Copy-constructs or copy-assigns a vector of 16-byte vertices.</summary>
    internal static void b(HandleRecord* target, HandleRecord* source)
    {
        AssignVector(target, source, 16u);
    }

    internal static void c(HandleRecord* vector)
    {
        StdVector.Free(vector);
    }

    /// <summary>Copy-assigns a vector of 24-byte points.</summary>
    internal static void b(NativeIndexRange* target, NativeIndexRange* source)
    {
        AssignVector(target, source, 24u);
    }

    internal static void b(NativeIndexRange* range)
    {
        StdVector.Free(range);
    }

    /// <summary>Copy-assigns a vector of pointers.</summary>
    internal static void a(NativeBuffer2* target, NativeBuffer2* source)
    {
        AssignVector(target, source, 4u);
    }

    /// <summary>Inserts the pointers [first, last) before position.</summary>
    internal static void a(ChildListRef* vector, cw5 position, int first, int last, cw8 tag)
    {
        int* words = (int*)vector;
        uint count = (uint)(last - first) / 4;
        uint offset = (uint)(*(int*)&position - words[0]);
        Reserve(vector, count, 4u);
        byte* at = (byte*)words[0] + offset;
        Crt.memmove(at + count * 4, at, (uint)(words[1] - (int)at));
        Crt.memcpy(at, (void*)first, count * 4);
        words[1] += (int)(count * 4);
    }

    /// <summary>Copies the plain elements [first, last) to destination; returns its end.</summary>
    private static byte* CopyElements(void* first, void* last, void* destination)
    {
        uint bytes = (uint)((byte*)last - (byte*)first);
        Crt.memmove(destination, first, bytes);
        return (byte*)destination + bytes;
    }

    internal static void** a(NativeEntityData** first, NativeEntityData** last, void** destination, c62* policy, cxm tag)
    {
        return (void**)CopyElements(first, last, destination);
    }

    internal static NativeRecord* a(NativeRecord* first, NativeRecord* last, NativeRecord* destination, c6n* policy, NativeRecord* unused, cxm tag)
    {
        return (NativeRecord*)CopyElements(first, last, destination);
    }

    internal static PairRecord* a(PairRecord* first, PairRecord* last, PairRecord* destination, c55* policy, PairRecord* unused, cxm tag)
    {
        return (PairRecord*)CopyElements(first, last, destination);
    }

    internal static c52* a(c52* first, c52* last, c52* destination, c53* policy, c52* unused, cxm tag)
    {
        return (c52*)CopyElements(first, last, destination);
    }

    internal static c5z* a(c5z* first, c5z* last, c5z* destination, c50* policy, c5z* unused, cxm tag)
    {
        return (c5z*)CopyElements(first, last, destination);
    }

    internal static c5q* a(c5q* first, c5q* last, c5q* destination, c6w* policy, c5q* unused, cxm tag)
    {
        return (c5q*)CopyElements(first, last, destination);
    }

    internal static cxt* a(cxt* first, cxt* last, cxt* destination, c7h* policy, cxt* unused, cxm tag)
    {
        return (cxt*)CopyElements(first, last, destination);
    }

    internal static cxu* a(cxu* first, cxu* last, cxu* destination, c7k* policy, cxu* unused, cxm tag)
    {
        return (cxu*)CopyElements(first, last, destination);
    }

    internal static dg2* a(dg2* first, dg2* last, dg2* destination, diz* policy, dg2* unused, cxn tag)
    {
        return (dg2*)CopyElements(first, last, destination);
    }

    internal static NativeSlot2* ckj(NativeSlot2* first, NativeSlot2* last, NativeSlot2* destination, c6m* policy, cxn tag)
    {
        return (NativeSlot2*)CopyElements(first, last, destination);
    }

    internal static NativeRecord* ckk(NativeRecord* first, NativeRecord* last, NativeRecord* destination, c6n* policy, cxm tag)
    {
        return (NativeRecord*)CopyElements(first, last, destination);
    }

    internal static c5q* ckm(c5q* first, c5q* last, c5q* destination, c6w* policy, cxn tag)
    {
        return (c5q*)CopyElements(first, last, destination);
    }

    /// <summary>Copy-constructs the string records [first, last) at destination.</summary>
    internal static TripleRecord* a(TripleRecord* first, TripleRecord* last, TripleRecord* destination, c57* policy, TripleRecord* unused, cxn tag)
    {
        for (TripleRecord* current = first; current != last; current = (TripleRecord*)((byte*)current + 28))
        {
            CopyConstruct(destination, current);
            destination = (TripleRecord*)((byte*)destination + 28);
        }
        return destination;
    }

    /// <summary>Rotates the 12-byte elements of [first, last) so that middle comes first.</summary>
    internal static void a(c5q* first, c5q* middle, c5q* last, int* unusedCount, c5q* unusedTarget)
    {
        uint head = (uint)((byte*)middle - (byte*)first);
        uint tail = (uint)((byte*)last - (byte*)middle);
        byte* saved = (byte*)Crt.malloc(head);
        Crt.memcpy(saved, first, head);
        Crt.memmove(first, middle, tail);
        Crt.memcpy((byte*)first + tail, saved, head);
        Crt.free(saved);
    }

    // ---- std::string (24 bytes, see StdString) ----

    internal static void a(NativeBuffer* s, bool built, uint newSize)
    {
        StdString.Tidy(s, built, newSize);
    }

    internal static void a(NativeBufferInternal* s, bool built, uint newSize)
    {
        StdString.Tidy(s, built, newSize);
    }

    internal static void a(NativeBuffer* target, NativeBuffer* source, uint position, uint count)
    {
        StdString.Assign(target, source, position, count);
    }

    internal static void a(NativeBufferInternal* target, NativeBufferInternal* source, uint position, uint count)
    {
        StdString.Assign(target, source, position, count);
    }

    /// <summary>Assigns length bytes of text.</summary>
    internal static void a(NativeBuffer* target, sbyte* text, uint length)
    {
        StdString.Set(target, new string(text, 0, (int)length, System.Text.Encoding.UTF8));
    }

    internal static void a(NativeBufferInternal* target, char* text, uint length)
    {
        StdString.Set(target, new string(text, 0, (int)length));
    }

    /// <summary>Copy-constructs target from source.</summary>
    internal static void cji(NativeBuffer* target, NativeBuffer* source)
    {
        StdString.Assign(target, source, 0u, uint.MaxValue);
    }

    /// <summary>compare(position, count, text, textLength): below, equal to or above zero.</summary>
    internal static int a(NativeBuffer* s, uint position, uint count, sbyte* text, uint textLength)
    {
        uint length = Math.Min(count, StdString.Length(s) - position);
        int order = Crt.memcmp(StdString.Data(s) + position, text, Math.Min(length, textLength));
        if (order != 0)
            return order;
        return length < textLength ? -1 : length > textLength ? 1 : 0;
    }

    /// <summary>Assigns the 24-byte string and the 8 bytes that follow it.</summary>
    internal static void a(NativeBlock2.NativeVector* target, NativeBlock2.NativeVector* source)
    {
        if (target == source)
            return;
        StdString.Assign(target, source, 0u, uint.MaxValue);
        *(double*)((byte*)target + 24) = *(double*)((byte*)source + 24);
    }

    /// <summary>Destroys the string at the start of a map node's value.</summary>
    internal static void a(di5* value, uint unused)
    {
        StdString.Tidy(value, true, 0u);
    }

    internal static void a(c61* value, uint unused)
    {
        StdString.Tidy(value, true, 0u);
    }

    // ---- colours (NativeHeader: a word, then red, green, blue and alpha floats) ----

    internal static void b(ColorPair* target, ColorPair* source)
    {
        Crt.memcpy(target, source, 20u);
    }

    // ---- blocks, lists, trees and tables ----

    /// <summary>Releases what a block's first word points to and empties the block.</summary>
    internal static void b(NativeBlock* block)
    {
        StdVector.Free(block);
    }

    internal static void a(SymbolTable* table)
    {
        StdVector.Free(table);
    }

    /// <summary>Destroys a table's entries, which own nothing.</summary>
    internal static void b(SymbolTable* table)
    {
    }

    internal static void a(dcl* block)
    {
        ((int*)block)[1] = ((int*)block)[0];
    }

    internal static void a(dco* value)
    {
        StdVector.Free(value);
    }

    internal static void a(RenderPass* pass)
    {
        StdVector.Free(pass);
    }

    internal static void a(dgj* wrapper)
    {
        StdVector.Free(wrapper);
    }

    internal static void a(dh9* owner)
    {
        StdVector.Free(owner);
    }

    internal static void a(c2k* value)
    {
        StdVector.Free(value);
    }

    internal static void a(dht* block)
    {
        StdVector.Free(block);
    }

    internal static void a(dhw* block)
    {
        StdVector.Free(block);
    }

    /// <summary>Initialises an empty string builder block.</summary>
    internal static void cmu(StringBuilderHandle* block)
    {
        ((int*)block)[0] = ((int*)block)[1] = ((int*)block)[2] = 0;
    }

    /// <summary>Swaps two vectors.</summary>
    internal static void a(die* left, die* right)
    {
        for (int k = 0; k < 3; k++)
        {
            int saved = ((int*)left)[k];
            ((int*)left)[k] = ((int*)right)[k];
            ((int*)right)[k] = saved;
        }
    }

    /// <summary>Unlinks the list node at position (next at +0, previous at +4) and returns it.</summary>
    internal static void* a(dic* list, dg1 position)
    {
        int* node = (int*)*(int*)&position;
        *(int*)(node[1]) = node[0];
        *(int*)(node[0] + 4) = node[1];
        ((int*)list)[1]--;
        return node;
    }

    /// <summary>A tree's head node: its links point to itself and its end-node byte (+13) is set.</summary>
    internal static void* a(div* tree)
    {
        byte* head = (byte*)Crt.malloc(64u);
        ((int*)head)[0] = ((int*)head)[1] = ((int*)head)[2] = (int)head;
        head[13] = 1;
        return head;
    }

    /// <summary>A list's head node, linked to itself.</summary>
    internal static void* a(djh* list, void* next, void* previous)
    {
        int* head = (int*)Crt.malloc(12u);
        head[0] = next != null ? (int)next : (int)head;
        head[1] = previous != null ? (int)previous : (int)head;
        return head;
    }

    /// <summary>A hash map's empty node list head.</summary>
    internal static void* a(dd4* map, int next, int previous)
    {
        return a((djh*)map, (void*)next, (void*)previous);
    }

    internal static void* a(ddv* map, int next, int previous)
    {
        return a((djh*)map, (void*)next, (void*)previous);
    }

    /// <summary>The index-th entry of a group's vector of 4-byte entries.</summary>
    internal static GroupResult* a(GroupHandle* group, int index)
    {
        return (GroupResult*)(*(int*)group + index * 4);
    }

    /// <summary>Iterator pairs start where they are given.</summary>
    internal static void b(NativeTable.b* pair)
    {
    }

    /// <summary>Sets the bucket count of a hash table (+24) and its mask (+20).</summary>
    private static void SetBuckets(void* table, uint count)
    {
        uint mask = 1;
        while (mask < count)
            mask <<= 1;
        ((int*)table)[5] = (int)(mask - 1);
        ((int*)table)[6] = (int)count;
    }

    internal static void a(c48* table, uint count)
    {
        SetBuckets(table, count);
    }

    internal static void a(c49* table, uint count)
    {
        SetBuckets(table, count);
    }

    internal static void a(dh4* table, uint count)
    {
        SetBuckets(table, count);
    }

    /// <summary>Rebuilds the bucket vector (+8): every bucket starts at the node list's end.</summary>
    private static void Rehash(void* table)
    {
        int* words = (int*)table;
        uint count = (uint)words[6] * 2;
        words[3] = words[2];
        Reserve(words + 2, count, 4u);
        for (uint k = 0; k < count; k++)
            ((int*)words[2])[k] = words[0];
        words[3] = words[2] + (int)(count * 4);
    }

    internal static void a(c48* table)
    {
        Rehash(table);
    }

    internal static void a(c49* table)
    {
        Rehash(table);
    }

    internal static void a(dh4* table)
    {
        Rehash(table);
    }

    // ---- stream buffer (+4 first, +8 next, +12 last) ----

    internal static void b(CharBuffer* buffer)
    {
        ((int*)buffer)[1] = ((int*)buffer)[2] = ((int*)buffer)[3] = 0;
    }

    internal static void* a(CharBuffer* buffer)
    {
        return (void*)((int*)buffer)[2];
    }

    internal static void a(CharBuffer* buffer, int first, int next, int last)
    {
        ((int*)buffer)[1] = first;
        ((int*)buffer)[2] = next;
        ((int*)buffer)[3] = last;
    }

    internal static void a(CharBuffer* buffer, sbyte** first, sbyte** next, int* count, sbyte** putFirst, sbyte** putNext, int* putCount)
    {
        a(buffer, (int)*next, (int)*next, (int)*next + *count);
    }
}
