using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// The calculation settings block: the active and reference layer blocks (32-bit pointers at +4
/// and +8), then the tolerances and link distance and angle that VolumeCalculationSettings reads
/// at +0x10 to +0x28.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Explicit, Size = 0x30)]
public struct NativeSettingsHandle
{
    [FieldOffset(4)] internal int Active;
    [FieldOffset(8)] internal int Reference;
    [FieldOffset(0x10)] internal double LowerTolerance;
    [FieldOffset(0x18)] internal double UpperTolerance;
    [FieldOffset(0x20)] internal double LinkDistance;
    [FieldOffset(0x28)] internal double LinkAngle;
}

/// <summary>The head every layer block starts with: its LayerType at +4.</summary>
[NativeCppClass]
[StructLayout(LayoutKind.Explicit, Size = 8)]
public struct NativeLayerSettings
{
    [FieldOffset(4)] internal int Type;
}

/// <summary>Survey layer: the data file (std::string at +8) and the grid attribute at +0x20.</summary>
[NativeCppClass]
[StructLayout(LayoutKind.Explicit, Size = 0x28)]
internal struct NativeSurveySettings
{
    [FieldOffset(0)] internal NativeLayerSettings Head;
    [FieldOffset(8)] internal NativeRangeBuffer FileName;
    [FieldOffset(0x20)] internal NativeGridAttribute Attribute;
}

/// <summary>Grid layer: the grid file at +8, attribute at +0x38, LayerId at +60, cell flag at +0x40.</summary>
[NativeCppClass]
[StructLayout(LayoutKind.Explicit, Size = 0x48)]
internal struct NativeGridSettings
{
    [FieldOffset(0)] internal NativeLayerSettings Head;
    [FieldOffset(8)] internal NativeRangeBuffer FileName;
    [FieldOffset(0x38)] internal NativeGridAttribute Attribute;
    [FieldOffset(60)] internal int LayerId;
    [FieldOffset(0x40)] internal byte UseGridCells;
}

/// <summary>CAD layer: the drawing file at +8 and the drawing's LayerId at +80.</summary>
[NativeCppClass]
[StructLayout(LayoutKind.Explicit, Size = 0x58)]
internal struct NativeCadSettings
{
    [FieldOffset(0)] internal NativeLayerSettings Head;
    [FieldOffset(8)] internal NativeRangeBuffer FileName;
    [FieldOffset(80)] internal int LayerId;
}

/// <summary>Reference level: its height at +8.</summary>
[NativeCppClass]
[StructLayout(LayoutKind.Explicit, Size = 0x10)]
internal struct NativeReferenceSettings
{
    [FieldOffset(0)] internal NativeLayerSettings Head;
    [FieldOffset(8)] internal double Height;
}

/// <summary>Cut and fill against one surface: volume, area and count above (0, 8, 16) and below (24, 32, 40).</summary>
[NativeCppClass]
[StructLayout(LayoutKind.Explicit, Size = 0x30)]
public struct NativeLayerResults
{
    [FieldOffset(0)] internal double VolumeAbove;
    [FieldOffset(8)] internal double AreaAbove;
    [FieldOffset(16)] internal int CountAbove;
    [FieldOffset(24)] internal double VolumeBelow;
    [FieldOffset(32)] internal double AreaBelow;
    [FieldOffset(40)] internal int CountBelow;
}

/// <summary>Sum (Sigma), sum of squares (Sigma2), count and area of a layer's values.</summary>
[NativeCppClass]
[StructLayout(LayoutKind.Explicit, Size = 0x20)]
public struct NativeLayerStatistics
{
    [FieldOffset(0)] internal double Sigma;
    [FieldOffset(8)] internal double Sigma2;
    [FieldOffset(16)] internal int Count;
    [FieldOffset(24)] internal double Area;
}

/// <summary>
/// The results block: a copy of the settings at +8 (which VolumeCalculationResults.Settings
/// wraps), the three surfaces' cut and fill, the three statistics, the used area at +0x1c8 and
/// the sample count at +0x1d0.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Explicit, Size = 0x1d8)]
public struct NativeResultsHandle
{
    [FieldOffset(8)] internal NativeSettingsHandle Settings;
    [FieldOffset(0x38)] internal NativeLayerResults Design;
    [FieldOffset(0x68)] internal NativeLayerResults LowerTolerance;
    [FieldOffset(0x98)] internal NativeLayerResults UpperTolerance;
    [FieldOffset(0xc8)] internal NativeLayerStatistics Active;
    [FieldOffset(0xe8)] internal NativeLayerStatistics Reference;
    [FieldOffset(0x108)] internal NativeLayerStatistics Difference;
    [FieldOffset(0x1c8)] internal double UsedArea;
    [FieldOffset(0x1d0)] internal int TotalSamples;
}

/// <summary>The native grid attribute that GridAttribute is cast to; the numbers stay aligned.</summary>
internal enum NativeGridAttribute
{
    Mean = 0,
    Deep = 1,
    Shallow = 2,
    Count = 3,
    SD = 4,
    Reference = 5,
    Combination = 6,
    Time = 7,
    Quality = 8,
    Last = 9,
}
