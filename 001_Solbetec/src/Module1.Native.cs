/// <summary>
/// The native functions that 001's wrappers call: the band list's range and band vector, and the
/// 24-byte std::string copy and free (forwarded to StdString).
/// </summary>
internal static unsafe class Module1
{
    internal static void a(cv3* range, double minimum, double maximum)
    {
        range->Minimum = minimum;
        range->Maximum = maximum;
    }

    /// <summary>Empties the bands, keeping their storage.</summary>
    internal static void a(cux* bands)
    {
        bands->End = bands->Begin;
    }

    /// <summary>Inserts a copy of the band before position index.</summary>
    internal static void Insert(cux* bands, int index, cun.a* band)
    {
        int size = sizeof(cun.a);
        int count = (bands->End - bands->Begin) / size;
        if (bands->End == bands->Capacity)
        {
            int capacity = System.Math.Max(4, count * 2);
            int begin = (int)Crt.realloc((void*)bands->Begin, (uint)(capacity * size));
            bands->Begin = begin;
            bands->End = begin + count * size;
            bands->Capacity = begin + capacity * size;
        }
        byte* at = (byte*)bands->Begin + index * size;
        Crt.memmove(at + size, at, (uint)((count - index) * size));
        Crt.memcpy(at, band, (uint)size);
        bands->End += size;
    }

    internal static void Erase(cux* bands, int index)
    {
        int size = sizeof(cun.a);
        byte* at = (byte*)bands->Begin + index * size;
        Crt.memmove(at, at + size, (uint)(bands->End - (int)at - size));
        bands->End -= size;
    }

    internal static void a(NativeSegment* segment, bool built, uint newSize)
    {
        StdString.Tidy(segment, built, newSize);
    }

    internal static void a(NativeSegment* target, NativeSegment* source, uint position, uint count)
    {
        StdString.Assign(target, source, position, count);
    }
}
