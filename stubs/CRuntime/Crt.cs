// Stand-in for the C runtime heap (malloc/new/free, memcpy, memset) that the mixed parts'
// native half calls. Blocks come from memory mapped below 2 GiB, so the 32-bit pointer fields
// of the x86 layouts that the wrappers read round-trip on x64 and arm64 alike. Every block
// handed out is zeroed.
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Hands out blocks in power-of-two size classes from 32 bytes up, each led by a 16-byte header
/// that holds its class and the size asked for; malloc(100) needs 116 bytes, so it gets class 7, a
/// 128-byte block. A freed block is chained through its first word and used again before new room
/// is cut from a 64 MiB arena. A request over 8 MiB with its header gets a mapping of its own,
/// which free unmaps.
/// </summary>
public static unsafe class Crt
{
    private const int ProtReadWrite = 3;
    private const int MapPrivateAnonymous = 0x22;
    private const int MapNoReserve = 0x4000;
    private const int MapFixedNoReplace = 0x100000;
    private const long Limit = 0x80000000L;
    private const long ArenaSize = 64L << 20;
    private const int Header = 16;
    private const int Classes = 40;

    private static readonly object Sync = new object();
    private static readonly IntPtr[] FreeLists = new IntPtr[Classes];
    private const long Start = 0x1000000L;
    private static byte* _next;
    private static byte* _end;

    [DllImport("libc", SetLastError = true)]
    private static extern IntPtr mmap(IntPtr addr, UIntPtr length, int prot, int flags, int fd, IntPtr offset);

    [DllImport("libc", SetLastError = true)]
    private static extern int munmap(IntPtr addr, UIntPtr length);

    /// <summary>Maps length bytes below 2 GiB at the lowest free hint, so that unmapped room is used again.</summary>
    private static byte* MapLow(long length)
    {
        for (long hint = Start; hint + length <= Limit; hint += ArenaSize)
        {
            foreach (int fixedFlag in new[] { 0, MapFixedNoReplace })
            {
                IntPtr p = mmap(new IntPtr(hint), new UIntPtr((ulong)length), ProtReadWrite,
                    MapPrivateAnonymous | MapNoReserve | fixedFlag, -1, IntPtr.Zero);
                long at = p.ToInt64();
                if (at == -1)
                    continue;
                if (at > 0 && at + length <= Limit)
                    return (byte*)p;
                munmap(p, new UIntPtr((ulong)length));
            }
        }
        // Here malloc and operator_new never return null; they throw when no room is left, unlike
        // C's malloc, which returns null.
        throw new OutOfMemoryException("no address space left below 2 GiB");
    }

    private static int ClassOf(uint size)
    {
        int c = 5;
        while ((1L << c) < (long)size + Header)
            c++;
        return c;
    }

    public static void* malloc(uint size)
    {
        lock (Sync)
        {
            int c = ClassOf(size);
            long blockSize = 1L << c;
            byte* block;
            if (c >= 24)
            {
                // A mapping of its own, as large as asked: a doubled class would not fit twice below 2 GiB.
                blockSize = size + Header;
                block = MapLow(blockSize);
            }
            else if (FreeLists[c] != IntPtr.Zero)
            {
                block = (byte*)FreeLists[c];
                FreeLists[c] = *(IntPtr*)(block + Header);
            }
            else
            {
                if (_next == null || _next + blockSize > _end)
                {
                    _next = MapLow(ArenaSize);
                    _end = _next + ArenaSize;
                }
                block = _next;
                _next += blockSize;
            }
            *(int*)block = c;
            *(uint*)(block + 4) = size;
            memset(block + Header, 0, (uint)(blockSize - Header));
            return block + Header;
        }
    }

    public static void* calloc(uint count, uint size)
    {
        return malloc(count * size);
    }

    public static void free(void* p)
    {
        if (p == null)
            return;
        lock (Sync)
        {
            byte* block = (byte*)p - Header;
            int c = *(int*)block;
            if (c >= 24)
            {
                munmap((IntPtr)block, new UIntPtr(msize(p) + (ulong)Header));
                return;
            }
            *(IntPtr*)(block + Header) = FreeLists[c];
            FreeLists[c] = (IntPtr)block;
        }
    }

    /// <summary>The size that malloc was asked for when it gave out p.</summary>
    public static uint msize(void* p)
    {
        return *(uint*)((byte*)p - Header + 4);
    }

    public static void* realloc(void* p, uint size)
    {
        void* q = malloc(size);
        if (p != null)
        {
            memcpy(q, p, System.Math.Min(size, msize(p)));
            free(p);
        }
        return q;
    }

    public static void* operator_new(uint size)
    {
        return malloc(size);
    }

    public static void operator_delete(void* p)
    {
        free(p);
    }

    public static void* memcpy(void* destination, void* source, uint count)
    {
        Buffer.MemoryCopy(source, destination, count, count);
        return destination;
    }

    public static void* memmove(void* destination, void* source, uint count)
    {
        byte* d = (byte*)destination;
        byte* s = (byte*)source;
        if (d <= s || d >= s + count)
            return memcpy(destination, source, count);
        for (uint i = count; i > 0; i--)
            d[i - 1] = s[i - 1];
        return destination;
    }

    public static void* memset(void* destination, int value, uint count)
    {
        byte* d = (byte*)destination;
        ulong pattern = (byte)value * 0x0101010101010101UL;
        uint i = 0;
        for (; i + 8 <= count; i += 8)
            *(ulong*)(d + i) = pattern;
        for (; i < count; i++)
            d[i] = (byte)value;
        return destination;
    }

    public static int memcmp(void* a, void* b, uint count)
    {
        for (uint i = 0; i < count; i++)
        {
            int d = ((byte*)a)[i] - ((byte*)b)[i];
            if (d != 0)
                return d;
        }
        return 0;
    }
}
