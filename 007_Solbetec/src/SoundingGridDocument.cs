/*
 * Provides a managed front for a native sounding grid held by GridHandle. Its queries and commands
 * fetch the native pointer and either pass it to Module1 routines or read flag bytes from it
 * directly. Methods that fetch the pointer throw NullReferenceException while the handle holds no
 * grid. Disposal releases the handle and the current settings object.
 */
using System;
using System.Collections.Generic;
using Solbetec.Geometry;
using Solbetec.SharedFiles.SoundingGrid;

public partial class SoundingGridDocument : IDisposable
{
  private string _fileName;
  public NativeGridHandle GridHandle = new NativeGridHandle();
  private GridSettings _settings = new GridSettings();

  public SoundingGridDocument()
  {
  }

  private void ReleaseResources()
  {
    // The settings object disposed here is whichever instance is held at that moment; an instance
    // replaced through the setter is not disposed by this class.
    IDisposable handle = GridHandle;
    if (handle != null)
    {
      handle.Dispose();
    }
    IDisposable settings = _settings;
    if (settings != null)
    {
      settings.Dispose();
    }
  }

  public bool LoadFileAt(string fileName, double binSize, int decimals, Vertex origin)
  {
    return b(fileName, binSize, decimals, origin, false);
  }

  public bool LoadFile(string fileName)
  {
    return b(fileName, false);
  }

  /// <summary>
  /// Differs from LoadFile only in passing true on.
  /// </summary>
  public bool LoadFileWithFlag(string fileName)
  {
    return b(fileName, true);
  }

  public unsafe bool IsValid()
  {
    return Module1.a(GridHandle.GetPointer());
  }

  public unsafe bool IsReadOnly()
  {
    // Reads the byte at offset 168 of the native grid, where any nonzero value means read-only;
    // IsDirty reads offset 169 in the same way.
    return *((byte*)GridHandle.GetPointer() + 168) != 0;
  }

  public unsafe bool HasLayer(int layerId)
  {
    return Module1.a(GridHandle.GetPointer(), (uint)layerId, 0) == 0;
  }

  public unsafe bool IsDirty()
  {
    return *((byte*)GridHandle.GetPointer() + 169) != 0;
  }

  public unsafe bool IsLoaded()
  {
    return Module1.b(GridHandle.GetPointer());
  }

  public unsafe void Flush()
  {
    Module1.g(GridHandle.GetPointer());
  }

  public unsafe void Reset()
  {
    Module1.c(GridHandle.GetPointer());
  }

  public unsafe void SetLocked()
  {
    Module1.a(GridHandle.GetPointer(), true);
  }

  public bool AddElementLayer(List<int> elements, string name)
  {
    return b(elements, name, SoundingGridLayerType.Bathymetry);
  }

  public bool AddLayer(SoundingGridLayerConfiguration configuration, string name)
  {
    return b(configuration, name, SoundingGridLayerType.Bathymetry);
  }

  public unsafe bool SelectLayer(int layerId)
  {
    NativeGrid* grid = GridHandle.GetPointer();
    if (!Module1.a(grid))
    {
      return false;
    }
    return Module1.a(grid, (uint)layerId);
  }

  public bool SelectLayers(List<int> layerIds)
  {
    if (layerIds.Count == 0)
    {
      return false;
    }
    // Sorts the caller's own list in place into descending order, so [2, 5, 1] becomes [5, 2, 1],
    // and selects the layers in that order.
    layerIds.Sort();
    layerIds.Reverse();
    bool result = false;
    // Every id is tried even after one succeeds, and the result is true if at least one selection
    // succeeded.
    foreach (int layerId in layerIds)
    {
      if (SelectLayer(layerId))
      {
        result = true;
      }
    }
    return result;
  }

  public double GetLowestResolution()
  {
    return GetResolution(SoundingGridLevelOfDetail.Lowest);
  }

  public unsafe double GetResolution(SoundingGridLevelOfDetail level)
  {
    NativeGrid* grid = GridHandle.GetPointer();
    if (!Module1.a(grid))
    {
      // This is the fallback when the Module1.a check fails, and GetCount returns 0 in the same
      // case.
      return 1.0;
    }
    return Module1.a(grid, (int)level);
  }

  public unsafe int GetCount()
  {
    NativeGrid* grid = GridHandle.GetPointer();
    if (!Module1.a(grid))
    {
      return 0;
    }
    return Module1.f(grid);
  }

  public GridSettings Settings
  {
    get { return _settings; }
    set { _settings = value; }
  }

  public string FileName
  {
    get { return _fileName; }
  }

  protected virtual void DisposeCore(bool disposing)
  {
    ReleaseResources();
  }

  public void Dispose()
  {
    DisposeCore(true);
    GC.SuppressFinalize(this);
  }
}
