/*
 * Declares fixed byte layouts that let the managed wrappers read native objects in place through
 * pointers. Every struct carries NativeCppClass and an explicit Size, so sizeof and pointer steps
 * over arrays of it equal that Size even where few fields, or none, are declared. Only the fields
 * a wrapper reads are placed with FieldOffset; every other byte inside Size stays undeclared and
 * must be left as it is. Several layouts nest others: NativeTimestamp sits inside the pulse,
 * timetag, sensor, time and float records, and SegmentVector sits inside ChainData. A change to an
 * inner size therefore shifts every outer layout built on it.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// The native half's structs, x86 layouts with 32-bit pointers. Fields are named where a wrapper
// reads them at an offset; the rest are opaque, with the size their offsets imply.

/// <summary>A native time: a modified Julian day at +4 and the seconds of that day at +8 (-1.0 unset).</summary>
[NativeCppClass, StructLayout(LayoutKind.Explicit, Size = 16)]
public struct NativeTimestamp
{
    /// <summary>
    /// Bytes 0 to 3 are not declared, so Day starts at +4, and Seconds at +8 ends at byte 16,
    /// exactly the declared Size.
    /// </summary>
    [FieldOffset(4)] public int Day;
    [FieldOffset(8)] public double Seconds;
}

/// <summary>The same 16-byte date under its short name (Module1.ToDateValue, IsDateValid).</summary>
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 16)]
public struct awg { }

/// <summary>
/// Id fills bytes 0 to 3, and bytes 4 to 7 and 16 to 23 are undeclared. Every other offset must
/// stay as written, because the struct is read over native memory and not built field by field.
/// </summary>
[NativeCppClass, StructLayout(LayoutKind.Explicit, Size = 56)]
public struct NativePulseBlock
{
    [FieldOffset(0)] public int Id;
    [FieldOffset(8)] public long UpdateCount;
    /// <summary>
    /// PpsTime covers bytes 24 to 39 and SystemTime covers 40 to 55, so the two timestamps are back
    /// to back and end exactly at the Size of 56.
    /// </summary>
    [FieldOffset(24)] public NativeTimestamp PpsTime;
    [FieldOffset(40)] public NativeTimestamp SystemTime;
}

/// <summary>
/// The layout runs DecodedTime at 8 to 23, UpdateCount at 24 to 31, a gap at 32 to 39, ReceivedTime
/// at 40 to 55 and SystemTime at 56 to 71, which ends at the Size of 72.
/// </summary>
[NativeCppClass, StructLayout(LayoutKind.Explicit, Size = 72)]
public struct NativeTimetagBlock
{
    [FieldOffset(0)] public int Id;
    [FieldOffset(8)] public NativeTimestamp DecodedTime;
    [FieldOffset(24)] public long UpdateCount;
    [FieldOffset(40)] public NativeTimestamp ReceivedTime;
    [FieldOffset(56)] public NativeTimestamp SystemTime;
}

/// <summary>
/// Offsets are hexadecimal. Time covers 32 to 47, and Heading at 0x180 (384) ends at 388, leaving
/// four undeclared bytes before the Size of 392.
/// </summary>
[NativeCppClass, StructLayout(LayoutKind.Explicit, Size = 392)]
public struct NativeSensorRecord
{
    [FieldOffset(8)] public int Status;
    [FieldOffset(0x18)] public float Accuracy;
    [FieldOffset(0x20)] public NativeTimestamp Time;
    /// <summary>
    /// Latitude, Longitude, Easting and Northing are four consecutive doubles from 0xa0 to 0xbf
    /// (bytes 160 to 191).
    /// </summary>
    [FieldOffset(0xa0)] public double Latitude;
    [FieldOffset(0xa8)] public double Longitude;
    [FieldOffset(0xb0)] public double Easting;
    [FieldOffset(0xb8)] public double Northing;
    /// <summary>
    /// OffsetX, OffsetY, OffsetZ and Height run as four doubles from 0x110 to 0x12f, so Height ends
    /// at byte 304.
    /// </summary>
    [FieldOffset(0x110)] public double OffsetX;
    [FieldOffset(0x118)] public double OffsetY;
    [FieldOffset(0x120)] public double OffsetZ;
    [FieldOffset(0x128)] public double Height;
    [FieldOffset(0x16c)] public float Speed;
    [FieldOffset(0x170)] public float Course;
    /// <summary>
    /// The four bytes at 0x174, between Course (ending at 0x174) and Roll, are not declared.
    /// </summary>
    [FieldOffset(0x178)] public float Roll;
    [FieldOffset(0x17c)] public float Pitch;
    [FieldOffset(0x180)] public float Heading;
}

/// <summary>
/// Nothing before 0x15c (byte 348) is declared. MaximumCount at 0x1c8 ends at 460, four bytes short
/// of the Size of 464 (0x1d0).
/// </summary>
[NativeCppClass, StructLayout(LayoutKind.Explicit, Size = 464)]
public struct NativeConfigRecord
{
    [FieldOffset(0x15c)] public int Mode;
    /// <summary>
    /// Mode and Enabled are 4-byte ints. Declaring either as bool would make it one byte wide in
    /// this layout, so a read would cover only its lowest byte.
    /// </summary>
    [FieldOffset(0x160)] public int Enabled;
    [FieldOffset(0x168)] public double LowerLimit;
    [FieldOffset(0x170)] public double UpperLimit;
    [FieldOffset(0x178)] public double StepSize;
    [FieldOffset(0x180)] public double Tolerance;
    /// <summary>
    /// The 32 bytes from 0x188 to 0x1a7, between Tolerance and Scale, are undeclared.
    /// </summary>
    [FieldOffset(0x1a8)] public double Scale;
    [FieldOffset(0x1b0)] public double OffsetX;
    [FieldOffset(0x1b8)] public double OffsetY;
    [FieldOffset(0x1c0)] public int MinimumCount;
    [FieldOffset(0x1c8)] public int MaximumCount;
}

/// <summary>
/// The ints form two runs: bytes 0 to 11, then 76 to 91. The doubles cover 128 to 151 and the two
/// floats 152 to 159, ending exactly at the Size of 160.
/// </summary>
[NativeCppClass, StructLayout(LayoutKind.Explicit, Size = 160)]
public struct NativeRecordBlock
{
    [FieldOffset(0)] public int IntValue1;
    [FieldOffset(4)] public int IntValue2;
    [FieldOffset(8)] public int IntValue3;
    [FieldOffset(76)] public int IntValue4;
    [FieldOffset(80)] public int IntValue5;
    [FieldOffset(84)] public int IntValue6;
    [FieldOffset(88)] public int IntValue7;
    [FieldOffset(128)] public double DoubleValue1;
    [FieldOffset(136)] public double DoubleValue2;
    [FieldOffset(144)] public double DoubleValue3;
    [FieldOffset(152)] public float FloatValue1;
    [FieldOffset(156)] public float FloatValue2;
}

/// <summary>
/// Time covers 0 to 15 and Index 16 to 19. Bytes 20 to 47 are undeclared, and X and Y end at byte
/// 64, the Size.
/// </summary>
[NativeCppClass, StructLayout(LayoutKind.Explicit, Size = 64)]
public struct NativeTimeRecord
{
    [FieldOffset(0)] public NativeTimestamp Time;
    [FieldOffset(0x10)] public int Index;
    [FieldOffset(0x30)] public double X;
    [FieldOffset(0x38)] public double Y;
}

/// <summary>
/// The first 20 bytes, Time at 0 and Index at 0x10, match NativeTimeRecord. LowerValue at 0x210
/// (528) and UpperValue at 0x220 (544) leave the tail from 548 to 551 undeclared.
/// </summary>
[NativeCppClass, StructLayout(LayoutKind.Explicit, Size = 552)]
public struct NativeFloatRecord
{
    [FieldOffset(0)] public NativeTimestamp Time;
    [FieldOffset(0x10)] public int Index;
    [FieldOffset(0x210)] public float LowerValue;
    [FieldOffset(0x220)] public float UpperValue;
}

/// <summary>One entry of an entry list; Value1..4 at 0..24, Value5..13 at 48..112.</summary>
[NativeCppClass, StructLayout(LayoutKind.Explicit, Size = 144)]
public struct NativeEntryBlock
{
    /// <summary>
    /// Only the first double of each run is declared, and the others follow at 8-byte steps. For
    /// example, Value3 is at 0 + 2 × 8 = 16 and Value13 at 48 + 8 × 8 = 112, ending at 120, within
    /// the Size of 144.
    /// </summary>
    [FieldOffset(0)] public double Value1;
    [FieldOffset(32)] public int Index;
    [FieldOffset(36)] public int Flags1;
    [FieldOffset(40)] public int Flags2;
    [FieldOffset(48)] public double Value5;
}

/// <summary>An entry list: a 32-bit pointer to its 144-byte entries at +1632, their count at +1636.</summary>
[NativeCppClass, StructLayout(LayoutKind.Explicit, Size = 1648)]
public struct NativeEntryListBlock
{
    /// <summary>
    /// Entry i sits at Entries + i × 144, so entry 3 begins at Entries + 432.
    /// NativeEntryCollection.ReleaseNative frees the block at Entries before the list itself,
    /// because that pointer is read out of the list while the list is still allocated.
    /// </summary>
    [FieldOffset(1632)] public int Entries;
    [FieldOffset(1636)] public int Count;
}

/// <summary>Processing options, 13320 bytes; the codes that NativeOptions decodes.</summary>
[NativeCppClass, StructLayout(LayoutKind.Explicit, Size = 13320)]
public struct NativeOptionsHandle
{
    /// <summary>
    /// GeoFormat holds the stored code that NativeOptions turns into a FormatGeoEnumerations value.
    /// The two reference fields use the 4-byte struct e, so they occupy an int's width at 0x18 and
    /// 0x1c.
    /// </summary>
    [FieldOffset(0x10)] public int GeoFormat;
    [FieldOffset(0x14)] public int Level;
    [FieldOffset(0x18)] public e PrimaryReference;
    [FieldOffset(0x1c)] public e SecondaryReference;
    [FieldOffset(0x24)] public int Mode;
    /// <summary>
    /// Flags at 0x33cc is byte 13260 and Active at 0x33f8 is byte 13304, so Active ends at 13308,
    /// twelve bytes before the Size of 13320.
    /// </summary>
    [FieldOffset(0x33cc)] public int Flags;
    [FieldOffset(0x33f8)] public int Active;

    /// <summary>How the options block starts out.</summary>
    public enum a { Undefined = 0 }

    /// <summary>A stored reference code: 0 True, 1 Grid, 2 Crd.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    public struct e { public int Value; }
}

[NativeCppClass, StructLayout(LayoutKind.Explicit, Size = 184)]
public struct NativeBufferHandle
{
    /// <summary>
    /// Of the 184 bytes, only the int at 8 is declared.
    /// </summary>
    [FieldOffset(8)] public int Length;
}

/// <summary>NativeIntHolder's block: the value, then an index (a 32-bit pointer to its Crt block).</summary>
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
public struct NativeCounterBlock
{
    /// <summary>
    /// The layout is sequential, so field order sets the offsets: Value is at 0 and Index at 4,
    /// giving the Size of 8. Swapping the two would move Value to +4.
    /// </summary>
    public int Value;
    public NativeIndex Index;
}

/// <summary>
/// A single int, whose 4-byte width matches the 32-bit pointer the NativeCounterBlock summary
/// describes.
/// </summary>
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
public struct NativeIndex { public int Block; }

/// <summary>A bin set's native state; valid when the int at 6192 is nonzero.</summary>
[NativeCppClass, StructLayout(LayoutKind.Explicit, Size = 6196)]
public struct NativeState
{
    /// <summary>
    /// Valid occupies the last four bytes, since 6192 + 4 = 6196.
    /// </summary>
    [FieldOffset(6192)] public int Valid;
}

/// <summary>A std::vector of 352-byte chain segments.</summary>
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
public struct SegmentVector { public int First, Last, End; }

/// <summary>A chain of segments: active at +60, the segments at +68, the flags at +100.</summary>
[NativeCppClass, StructLayout(LayoutKind.Explicit, Size = 104)]
public struct ChainData
{
    [FieldOffset(60)] public int Active;
    /// <summary>
    /// Segments covers bytes 68 to 79, and the segment count is (Last − First) / 352. For example,
    /// Last = First + 1056 gives three segments.
    /// </summary>
    [FieldOffset(68)] public SegmentVector Segments;
    [FieldOffset(100)] public int Flags;
}

/// <summary>One segment of a chain: its two points, its start and end values, its grid length and scale.</summary>
[NativeCppClass, StructLayout(LayoutKind.Explicit, Size = 352)]
public struct ChainSegment
{
    /// <summary>
    /// The start point covers 8 to 31 and the end point 32 to 55. Bytes 80 to 143 and 152 to 207
    /// are undeclared, and the Size of 352 is the stride SegmentVector steps by.
    /// </summary>
    [FieldOffset(8)] public double StartX;
    [FieldOffset(16)] public double StartY;
    [FieldOffset(24)] public double StartZ;
    [FieldOffset(32)] public double EndX;
    [FieldOffset(40)] public double EndY;
    [FieldOffset(48)] public double EndZ;
    [FieldOffset(56)] public double Scaled;
    [FieldOffset(64)] public double StartValue;
    [FieldOffset(72)] public double EndValue;
    [FieldOffset(144)] public double Length;
    [FieldOffset(208)] public double ScaleFactor;
}

/// <summary>A referenced list of values (a std::vector of doubles) that NativeEnumerable walks.</summary>
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
public struct NativeReferenceHandle { }

/// <summary>A cursor over a referenced list: the list, the range [First, Last) and the position.</summary>
[NativeCppClass, StructLayout(LayoutKind.Explicit, Size = 296)]
public struct NativeEnumeratorHandle
{
    /// <summary>
    /// GetCurrent reads the double at Position by passing Reference, Position and sizeof(double) to
    /// StdVector.At. First and Last are not consulted there.
    /// </summary>
    [FieldOffset(0)] public int Reference;
    [FieldOffset(4)] public int First;
    [FieldOffset(8)] public int Last;
    [FieldOffset(12)] public int Position;
}

/// <summary>A session: running, and how often it was started and stopped.</summary>
[NativeCppClass, StructLayout(LayoutKind.Explicit, Size = 116)]
public struct NativeSessionHandle
{
    /// <summary>
    /// The three counters fill bytes 0 to 11, and the other 104 bytes of the Size of 116 are
    /// undeclared.
    /// </summary>
    [FieldOffset(0)] public int Running;
    [FieldOffset(4)] public int Starts;
    [FieldOffset(8)] public int Stops;
}

/// <summary>A report node: the report's size once attached.</summary>
[NativeCppClass, StructLayout(LayoutKind.Explicit, Size = 504)]
public struct NativeNode
{
    /// <summary>
    /// Size is unsigned, so it reads the four bytes at 0 without a sign. Bytes 4 to 503 are
    /// undeclared.
    /// </summary>
    [FieldOffset(0)] public uint Size;
}

/// <summary>
/// These structs have no fields, so the Size in StructLayout alone sets sizeof and the step between
/// adjacent elements.
/// </summary>
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)] public struct NativeAllocationBlock { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 24)] public struct NativeHeader { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 104)] public struct NativeBody { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)] public struct NativeBlock { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)] public struct NativeHandleBlock { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)] public struct NativeTransformHandle { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)] public struct NativeSlot { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)] public struct NativeRange { }
/// <summary>A 24-byte std::string (StdString).</summary>
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 24)] public struct NativeBuffer2 { }
/// <summary>A 24-byte std::string too (Module1.Destroy tidies it).</summary>
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 24)] public struct NativeList { }

// Short-named support types that appear only in Module1.cs.
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)] public struct a0j { }
/// <summary>
/// An empty struct already has a sizeof of 1, so Size = 1 states the default explicitly.
/// </summary>
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)] public struct a0k { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)] public struct a0l { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)] public struct a0s { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)] public struct a1c { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 20)] public struct a1f { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 20)] public struct a1g { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 16)] public struct a2d { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 20)] public struct a2i { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)] public struct a2k { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)] public struct a2l { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)] public struct a2m { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)] public struct a2r { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)] public struct a3g { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)] public struct a3j { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)] public struct a3k { }
/// <summary>
/// Nesting does not embed the inner type. a3l keeps its own 12 bytes, while the nested a is a
/// separate 32-byte layout whose third double at 24 ends exactly at 32.
/// </summary>
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
public struct a3l
{
    /// <summary>A point: three doubles at 8, 16 and 24.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 32)] public struct a { }
}
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)] public struct a3p { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)] public struct a44 { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)] public struct a45 { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)] public struct a48 { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)] public struct a49 { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)] public struct a4s { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 16)] public struct a4t { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 36)] public struct a4u { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)] public struct a5i { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)] public struct a5j { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)] public struct a5l { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)] public struct a5m { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)] public struct a5n { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)] public struct a5o { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)] public struct a5q { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)] public struct a5r { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)] public struct a5s { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)] public struct a6j { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)] public struct a6k { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)] public struct a6n { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)] public struct a6o { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)] public struct a6p { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)] public struct a6q { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)] public struct a6t { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)] public struct a6u { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)] public struct a7b { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)] public struct a7c { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)] public struct a7d { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)] public struct a7e { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)] public struct aqo { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)] public struct aqp { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)] public struct aqq { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)] public struct aqr { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)] public struct aqs { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)] public struct aqt { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)] public struct aqv { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)] public struct aqw { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)] public struct art { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 24)] public struct aru { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)] public struct arw { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)] public struct avr { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)] public struct avz { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)] public struct aw0 { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)] public struct awa { }
/// <summary>A binary writer: its flags at +24 (bit 0: write through bsm).</summary>
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 28)] public struct awc { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)] public struct awd { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)] public struct ayo { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)] public struct ays { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)] public struct ayt { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)] public struct ayu { }
/// <summary>A 20-byte tree node: links at 0, 4 and 8, the end-of-tree byte at 13.</summary>
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 20)] public struct ayv { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)] public struct ayw { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 20)] public struct azb { }
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 68)] public struct azc { }
/// <summary>
/// Like the other types in this list, azk has no fields, so its Size of 28 is the only layout fact
/// it carries.
/// </summary>
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 28)] public struct azk { }
