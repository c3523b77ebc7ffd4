/*
 * Supplies points to the grid sampler from a GridSource through a ring enumerable that can be
 * narrowed by a contour filter or an outline. A source passed in is borrowed; one opened from a
 * file name is owned and its handle is released on dispose. Restart must be called to get a fresh
 * enumerator before iterating.
 */
using System;
using System.Collections;

using Solbetec.Geometry;

public partial class PointSourceReader : GridSamplerBase, IDisposable
{
  private Vertex3D _current;
  private VertexRingEnumerable _rings;
  private IEnumerator _enumerator;
  private GridSource _source;
  private bool _ownsSource;
  private bool _dirty;
  private bool _active;

  public PointSourceReader(GridSource source)
  {
    _source = source;
    _enumerator = null;
    _dirty = false;
    _active = true;
    _rings = new VertexRingEnumerable(source);
    // A borrowed source is never released by this reader.
    _ownsSource = false;
  }

  public PointSourceReader(string fileName)
  {
    _rings = null;
    _enumerator = null;
    _dirty = false;
    _active = true;
    GridSource source = new GridSource();
    _source = source;
    // If Open fails, _rings stays null: Reset leaves the enumerator unchanged, and a filter or
    // outline is not kept, as there are no points to filter.
    if (source.Open(fileName))
    {
      _rings = new VertexRingEnumerable(_source);
    }
    _ownsSource = true;
  }

  private void ReleaseManaged()
  {
    ReleaseUnmanaged();
  }

  private void ReleaseUnmanaged()
  {
    if (_ownsSource)
    {
      _source.ReleaseHandle();
    }
  }

  public void SetFilter(ContourSet filter)
  {
    if (_rings != null)
      _rings.Contour = filter;
    // The flag is set even when there are no rings to take the filter.
    _dirty = true;
  }

  public void SetOutline(Envelope outline)
  {
    if (_rings != null)
      _rings.Extent = outline;
    _dirty = true;
  }

  public void MarkDirty()
  {
    _dirty = true;
  }

  public override Vertex3D GetCurrentPosition()
  {
    return _current;
  }

  public override void Restart()
  {
    VertexRingEnumerable rings = _rings;
    if (rings != null)
    {
      // Each call replaces the enumerator with a new one starting from the beginning.
      _enumerator = rings.GetEnumerator();
    }
  }

  protected virtual void Dispose35(bool disposing)
  {
    if (disposing)
    {
      try
      {
        ReleaseManaged();
      }
      finally
      {
        // The finally block runs the base Dispose even if releasing the source throws.
        base.Dispose();
      }
    }
    else
    {
      ReleaseUnmanaged();
    }
  }

  public new void Dispose()
  {
    Dispose35(true);
    GC.SuppressFinalize(this);
  }
}
