using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// Native element, at the offsets NativeElement reads: Id +8, X/Y +64/+72, Distance +80, active
/// byte +132, Category +136, Weight +144, Color +164, Timestamp +240; and whether it is in use.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Explicit, Size = 304)]
public struct f4b
{
    [FieldOffset(4)] internal byte InUse;
    [FieldOffset(8)] public int Id;
    [FieldOffset(64)] public double X;
    [FieldOffset(72)] public double Y;
    [FieldOffset(80)] public double Distance;
    [FieldOffset(132)] public byte Active;
    [FieldOffset(136)] public int Category;
    [FieldOffset(144)] public float Weight;
    [FieldOffset(164)] public int Color;
    [FieldOffset(240)] public long Timestamp;
}

/// <summary>Native context: whether it is open, and its element at +8.</summary>
[NativeCppClass]
[StructLayout(LayoutKind.Explicit, Size = 336)]
public struct f4a
{
    [FieldOffset(4)] internal byte Open;
    [FieldOffset(8)] public f4b Element;
}

/// <summary>The native parameter block that ParameterBlock hands to Process; nothing reads into it.</summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct f5b
{
}

/// <summary>
/// A vector of 336-byte entries (contexts): 32-bit pointers to the first, past the last and past
/// the storage.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct f7r
{
    public int Begin;
    public int End;
    public int Capacity;
}

/// <summary>Native entry list: its entries at +28.</summary>
[NativeCppClass]
[StructLayout(LayoutKind.Explicit, Size = 40)]
public struct f7k
{
    [FieldOffset(28)] internal f7r Entries;
}

/// <summary>Which parts of a context Process runs on; 255 is all of them.</summary>
internal enum f4m
{
}
