/*
 * Static helpers for creating a sounding grid file, where each shorter overload fills in defaults
 * and forwards to the full CreateGrid. A missing origin becomes Vertex.Empty with automatic origin
 * switched on, and a missing layer type becomes Bathymetry.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Solbetec.Geometry;
using Solbetec.SharedFiles.SoundingGrid;

public partial class SoundingGridCreator : IDisposable
{
    public SoundingGridCreator()
    {
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool CreateGrid(string path, double cellSize, Vertex origin, [MarshalAs(UnmanagedType.U1)] bool autoOrigin)
    {
        return CreateGrid(path, cellSize, origin, autoOrigin, SoundingGridLayerType.Bathymetry);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool CreateGrid(string path, double cellSize, SoundingGridLayerType layerType)
    {
        // An explicit layer type still gets an automatic origin, because no origin is supplied
        // here.
        return CreateGrid(path, cellSize, Vertex.Empty, true, layerType);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool CreateGrid(string path, double cellSize)
    {
        return CreateGrid(path, cellSize, Vertex.Empty, true, SoundingGridLayerType.Bathymetry);
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose23([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
    }

    public void Dispose()
    {
        Dispose23(true);
        GC.SuppressFinalize(this); // Inhibits callback to finalizer
    }
}
