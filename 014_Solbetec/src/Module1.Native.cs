using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

/// <summary>
/// The native functions that 014's wrappers and Module1.cs call: the C runtime heap (Crt), the
/// std::string (StdString) and std::vector (StdVector) helpers, the archive the record writers
/// use, the module's start and stop, the chain functions, and the native objects' constructors,
/// destructors and methods.
/// </summary>
internal unsafe partial class Module1
{
    // The module's globals, set by the initialisers in Module1.cs that RunNativeStartup runs.
    internal static double a0g, np, nn, nl, nj, m8, m6, m4, m2, mz, mx, n7, n5, n3, n1, s3, s1, sz, sx, t9, t7, t5, t3, tu, ts,
        u3, u1, uz, ux, uo, um, vu, vs, vq, vo, vf, vd, y9, y7, y5, y3, ym, yk, yf, yd, ya, x8, zn, zl, zj, zh, zz, zx, zv, zt,
        z7, aaq, aaf, aag, abr, abp, abn, abl, ab9, ab7, ab5, ab3, acl, acj, ach, acf, acy, acw, acu, acs, ada, ac8, ac6, ac4,
        aeg, aee, aec, aea, adt, adr, adp, adn, adk, adi, afh, aff, afd, afb, aew, aeu, aes, aeq, aen, ael, af5, af3, af1, afz,
        ah5, ah3, ah1, ahz, ail, aij, aih, aif, aiv, ait, air, aip, aj2, aj0, ajy, ajw, ajd, ajb, ai9, ai7, ai4, ai2, akb, aj9,
        aj7, aj5, alc, ala, ak8, ak6, akv, akt, akr, akp, akm, akk, alp, aln, all, alj, aop, aon, aol, aoj, an5, an3, apl, apj,
        aph, apf, apt, apr, app, apn, ap5, ap3, ap1, apz, aqj, aqh, aqf, aqd, aqx, aqv, aqt, aqr, arb, aq9, aq7, aq5, ayy, ayw;

    // Head nodes of the module's static trees (o) and lists (n).
    internal static ayv* bhe, bhc, tb, s9;
    internal static void* bha, s7;

    private static readonly List<IntPtr> ExitCallbacks = new List<IntPtr>();
    private static bool started;

    // The C runtime heap.
    internal static void* a(uint size) => Crt.malloc(size);
    internal static void* b(uint size) => AllocateObject(size);
    internal static void b(void* block) => FreeObject(block);
    internal static void b(int block) => Crt.operator_delete((void*)block);
    internal static void c(void* block) => Crt.free(block);
    internal static void c(int block) => Crt.free((void*)block);
    internal static void* AllocateObject(uint size) => Crt.operator_new(size);
    internal static void FreeObject(void* block) => Crt.operator_delete(block);

    /// <summary>Runs the cleanup for a block whose construction threw.</summary>
    internal static void a(delegate*<void*, void> cleanup, void* block) => cleanup(block);
    internal static void InvokeCleanup(delegate*<void*, void> cleanup, void* block) => cleanup(block);

    /// <summary>The allocator's out-of-memory report.</summary>
    internal static void t() => throw new OutOfMemoryException();

    /// <summary>The invalid-parameter report: noted, and the caller goes on.</summary>
    internal static void k() => System.Diagnostics.Trace.TraceError("invalid parameter");

    /// <summary>A copy of a native object in a block of its own.</summary>
    internal static T* Clone<T>(T* source) where T : unmanaged
    {
        T* copy = (T*)b((uint)sizeof(T));
        *copy = *source;
        return copy;
    }

    // std::string.
    internal static void a(NativeBuffer2* s, bool built, uint newSize) => StdString.Tidy(s, built, newSize);
    internal static void a(NativeList* s, bool built, uint newSize) => StdString.Tidy(s, built, newSize);
    internal static void a(NativeBuffer2* target, NativeBuffer2* source, uint position, uint count) => StdString.Assign(target, source, position, count);
    internal static void a(NativeBuffer2* target, sbyte* text, uint length) => StdString.Set(target, new string(text, 0, (int)length, Encoding.UTF8));

    // std::vector-like blocks (first, last, end): a() empties one, the others free its storage.
    internal static void a(aqp* v) => StdVector.Clear(v);
    internal static void a(aqq* v) => StdVector.Clear(v);
    internal static void b(aqq* v) => StdVector.Free(v);
    internal static void a(art* v) => StdVector.Free(v);
    internal static void a(avr* v) => StdVector.Free(v);
    internal static void a(a3j* v) => StdVector.Free(v);
    internal static void a(a7e* v) => StdVector.Free(v);
    internal static void ReleaseBuffer(a7b* v) => StdVector.Free(v);
    internal static void ReleaseSmallBuffer(a7c* v) => StdVector.Free(v);
    internal static void ReleaseIndexedBuffer(a7d* v) => StdVector.Free(v);

    /// <summary>Frees the block that a one-pointer holder holds.</summary>
    internal static void c(aw0* holder) => b(*(int*)holder);

    internal static void a(a4s* target, a4s* source) => *(int*)target = *(int*)source;

    /// <summary>An index refers to a counted block (the count first); copies share it.</summary>
    internal static void AssignFrom(NativeIndex* target, NativeIndex* source)
    {
        if (source->Block != 0)
            (*(int*)source->Block)++;
        a(target);
        target->Block = source->Block;
    }

    /// <summary>Lets an index go: its block is freed with the last reference.</summary>
    internal static void a(NativeIndex* index)
    {
        if (index->Block != 0 && --(*(int*)index->Block) == 0)
            b(index->Block);
        index->Block = 0;
    }

    /// <summary>Resets a date to unset.</summary>
    internal static void bsa(awg* date)
    {
        *(int*)((byte*)date + 4) = 0;
        *(double*)((byte*)date + 8) = -1.0;
    }

    // Trees and lists: a head node links to itself; a tree's head has its end-of-tree byte set.
    internal static ayv* o()
    {
        ayv* head = (ayv*)b(20u);
        *(int*)head = *(int*)((byte*)head + 4) = *(int*)((byte*)head + 8) = (int)head;
        *((byte*)head + 13) = 1;
        return head;
    }

    internal static void* n()
    {
        void* head = b(8u);
        *(int*)head = *(int*)((byte*)head + 4) = (int)head;
        return head;
    }

    internal static ayv* a(a2m* tree) => o();
    internal static ayv* a(a5r* tree, int left, int right) => o();

    /// <summary>Copies the points [first, last) to destination; returns the end of the copy.</summary>
    internal static a3l.a* a(a3l.a* first, a3l.a* last, a3l.a* destination, a3p* allocator, aqo tag)
    {
        for (; first != last; first++, destination++)
            CopyPointValues(destination, first);
        return destination;
    }

    // The module's start and stop: the initialisers run once; the exit callbacks they register
    // run at stop, or when the process ends.

    internal static void a(delegate*<void> callback)
    {
        lock (ExitCallbacks)
        {
            if (ExitCallbacks.Count == 0)
                ShutdownHandlerStack.Instance.SafePush((sender, e) => f());
            ExitCallbacks.Add((IntPtr)callback);
        }
    }

    /// <summary>The exit callback: frees the static heads.</summary>
    internal static void fy()
    {
        foreach (void* head in new void*[] { bhe, bhc, tb, s9, bha, s7 })
            b(head);
        bhe = bhc = tb = s9 = null;
        bha = s7 = null;
    }

    /// <summary>Runs the module's initialisers (Module1.cs) in the order they are declared.</summary>
    internal static void RunNativeStartup()
    {
        if (started)
            return;
        started = true;
        foreach (MethodInfo method in typeof(Module1).GetMethods(BindingFlags.Static | BindingFlags.NonPublic)
            .Where(m => m.GetParameters().Length == 0 && (m.Name.StartsWith("Set") || m.Name.StartsWith("AssignCached") || m.Name == "RegisterCallback"))
            .OrderBy(m => m.MetadataToken))
            method.Invoke(null, null);
    }

    internal static void e() => RunNativeStartup();

    internal static void f()
    {
        IntPtr[] callbacks;
        lock (ExitCallbacks)
        {
            callbacks = ExitCallbacks.ToArray();
            ExitCallbacks.Clear();
            started = false;
        }
        for (int i = callbacks.Length - 1; i >= 0; i--)
            ((delegate*<void>)callbacks[i])();
    }

    // The archive that the record writers use: its bytes at +0 (a Crt block), their length at +4,
    // the read position at +8 and the capacity at +12; bit 0 of +24 is set when it loads.

    /// <summary>Writes count bytes.</summary>
    internal static void a(awc* archive, void* data, uint count)
    {
        int* fields = (int*)archive;
        if ((uint)fields[1] + count > (uint)fields[3])
        {
            fields[3] = (int)Math.Max(64u, ((uint)fields[1] + count) * 2);
            fields[0] = (int)Crt.realloc((void*)fields[0], (uint)fields[3]);
        }
        Crt.memcpy((byte*)fields[0] + fields[1], data, count);
        fields[1] += (int)count;
    }

    /// <summary>Reads up to count bytes; returns how many there were.</summary>
    internal static uint bsm(awc* archive, void* data, uint count)
    {
        int* fields = (int*)archive;
        uint available = Math.Min(count, (uint)(fields[1] - fields[2]));
        Crt.memcpy(data, (byte*)fields[0] + fields[2], available);
        fields[2] += (int)available;
        return available;
    }

    /// <summary>Writes a count.</summary>
    internal static void a(awc* archive, uint count) => a(archive, &count, 4u);

    /// <summary>Reads a count.</summary>
    internal static uint d(awc* archive)
    {
        uint count = 0;
        if (bsm(archive, &count, 4u) != 4u)
            a(3, 0);
        return count;
    }

    /// <summary>An archive failure; cause 3 is a read past the end.</summary>
    internal static void a(int cause, int archiveName) => throw new EndOfStreamException("archive error " + cause);

    /// <summary>Writes count bytes, or reads them when the archive loads.</summary>
    internal static void a(awc* archive, void* data, int count)
    {
        if ((*(int*)((byte*)archive + 24) & 1) == 0)
            a(archive, data, (uint)count);
        else if (bsm(archive, data, (uint)count) != (uint)count)
            a(3, 0);
    }

    // Byte arrays (their data at +4, size at +8 and capacity at +12): set to size bytes.
    internal static void a(a1f* array, int size, int growBy) => SetSize((int*)array, size);
    internal static void a(a1g* array, int size, int growBy) => SetSize((int*)array, size);

    private static void SetSize(int* array, int size)
    {
        array[1] = (int)Crt.realloc((void*)array[1], (uint)size);
        array[2] = array[3] = size;
    }

    // The chain (HypOffKafka.cs).

    /// <summary>True when all the bits of flag are set.</summary>
    internal static bool TestFlag(int flags, int flag) => (flags & flag) == flag;

    /// <summary>The chain's first value: the start of its first segment (0 without segments).</summary>
    internal static double GetStartValue(ChainData* chain, int backward)
    {
        int count = StdVector.Count(&chain->Segments, sizeof(ChainSegment));
        return count == 0 ? 0.0 : ((ChainSegment*)StdVector.At(&chain->Segments, 0, sizeof(ChainSegment)))->StartValue;
    }

    /// <summary>The chain's last value: the end of its last segment (0 without segments).</summary>
    internal static double GetEndValue(ChainData* chain, int backward)
    {
        int count = StdVector.Count(&chain->Segments, sizeof(ChainSegment));
        return count == 0 ? 0.0 : ((ChainSegment*)StdVector.At(&chain->Segments, count - 1, sizeof(ChainSegment)))->EndValue;
    }

    /// <summary>After new values: with storeLength, the distance between them becomes the segment's grid length.</summary>
    internal static void UpdateSegment(ChainSegment* segment, bool storeLength)
    {
        if (storeLength)
            segment->Length = Math.Abs(segment->EndValue - segment->StartValue);
    }

    // The wrappers' native objects. Blocks come zeroed from Crt.

    internal static NativeBufferHandle* b(NativeBufferHandle* buffer) => buffer;

    internal static NativeAllocationBlock* c(NativeAllocationBlock* block) => block;
    internal static void b(NativeAllocationBlock* block) => StdVector.Free(block);

    /// <summary>Frees the block that a block holder holds.</summary>
    internal static void b(NativeBlock* block) => b(*(int*)block);

    internal static NativeEntryListBlock* a(NativeEntryListBlock* list) => list;

    /// <summary>A copy of an entry list, with its own copy of the entries.</summary>
    internal static NativeEntryListBlock* b(NativeEntryListBlock* list, NativeEntryListBlock* source)
    {
        *list = *source;
        uint size = (uint)(source->Count * sizeof(NativeEntryBlock));
        list->Entries = (int)b(size);
        Crt.memcpy((void*)list->Entries, (void*)source->Entries, size);
        return list;
    }

    internal static NativeOptionsHandle* a(NativeOptionsHandle* options, int flags, NativeOptionsHandle.a kind)
    {
        options->Flags = flags;
        return options;
    }

    /// <summary>A cursor over [first, last) of the referenced values, before the first.</summary>
    internal static NativeEnumeratorHandle* a(NativeEnumeratorHandle* cursor, NativeReferenceHandle* reference, int first, int last)
    {
        cursor->Reference = (int)reference;
        cursor->First = first;
        cursor->Last = last;
        cursor->Position = first - 1;
        return cursor;
    }

    /// <summary>Moves to the next value: 1, or 0 past the range or the values.</summary>
    internal static int a(NativeEnumeratorHandle* cursor)
    {
        int end = Math.Min(cursor->Last, StdVector.Count((void*)cursor->Reference, sizeof(double)));
        if (cursor->Position + 1 >= end)
            return 0;
        cursor->Position++;
        return 1;
    }

    internal static void b(NativeEnumeratorHandle* cursor) => cursor->Position = cursor->First - 1;

    internal static NativeSessionHandle* a(NativeSessionHandle* session) => session;

    internal static void b(NativeSessionHandle* session)
    {
        if (session->Running == 0)
        {
            session->Running = 1;
            session->Starts++;
        }
    }

    internal static void c(NativeSessionHandle* session)
    {
        if (session->Running != 0)
        {
            session->Running = 0;
            session->Stops++;
        }
    }

    // A report node holds a buffer of the report's size (at +4).
    internal static NativeNode* b(NativeNode* node) => node;

    internal static void a(NativeNode* node, uint size)
    {
        node->Size = size;
        *(int*)((byte*)node + 4) = (int)b(size);
    }

    internal static void a(NativeNode* node) => b(*(int*)((byte*)node + 4));

    internal static void a(NativeTransformHandle* transform) => b((void*)transform);

    internal static NativeHeader* ConstructHeader(NativeHeader* header)
    {
        StdString.Tidy(header, false, 0u);
        return header;
    }

    internal static NativeBody* ConstructBody(NativeBody* body) => body;
}
