using System.Runtime.InteropServices;

// The native scene objects that the wrappers hold. Only the ones whose fields are read have a
// layout; the others are handles.

/// <summary>An annotation: alignments, font size and the font's name (a std::string).</summary>
public unsafe struct NativeAnnotation
{
    public int HorizontalAlignment;
    public int VerticalAlignment;
    public float FontSize;
    public fixed byte FontName[24];
}

/// <summary>The annotation kinds start with a NativeAnnotation.</summary>
[StructLayout(LayoutKind.Sequential, Size = 36)]
public struct NativeLineAnnotation
{
}

[StructLayout(LayoutKind.Sequential, Size = 36)]
public struct NativePolygonAnnotation
{
}

[StructLayout(LayoutKind.Sequential, Size = 36)]
public struct NativeSizedAnnotation
{
}

[StructLayout(LayoutKind.Sequential, Size = 36)]
public struct NativeTextAnnotation
{
}

/// <summary>The settings a layer draws with, as RenderSettings hands them on.</summary>
public struct NativeLayer
{
    public int IsEnabled;
    public int PrimaryKey;
    public float Factor;
    public int Level;
}

/// <summary>A selection drawn: the point count, closed (0 or 1) and the points, three doubles each.</summary>
public struct NativeSelectionData
{
    public int Count;
    public int Closed;
    public int Points;
}

/// <summary>A vertex moved: start xyz, end xyz and the 2D position, eight doubles.</summary>
[StructLayout(LayoutKind.Sequential, Size = 64)]
public struct NativeVertexData
{
}

/// <summary>A scalar changed: the float at offset 0.</summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
public struct NativeScalarData
{
}

/// <summary>The native half of SceneEvents: the GCHandle of the SceneEvents it reports to.</summary>
public struct NativeEventSink
{
    public long Events;
}

public struct NativeContext
{
}

public struct NativeDocumentCore
{
}

public struct NativeSceneCore
{
}

public struct NativeSceneNode
{
}

public struct NativeSceneHandleData
{
}

public struct NativeRenderState
{
}

public struct NativeGeometry
{
}

public struct NativeLightData
{
}

internal struct NativeMemoryCore
{
}

public struct NativeNameData
{
}

public struct NativeNodeData
{
}

public struct NativeNodeState
{
}

public struct NativePointData
{
}

public struct NativeShapeData
{
}

public struct NativeStateBlock
{
}

public struct NativeTextData
{
}
