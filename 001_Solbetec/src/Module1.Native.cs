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
        StdVector.Clear(bands);
    }

    /// <summary>Inserts a copy of the band before position index.</summary>
    internal static void Insert(cux* bands, int index, cun.a* band)
    {
        StdVector.Insert(bands, index, band, sizeof(cun.a));
    }

    internal static void Erase(cux* bands, int index)
    {
        StdVector.Erase(bands, index, sizeof(cun.a));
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
