/*
 * Mutable description of a sounding grid, holding its name, offset, count, extent, origin and
 * layers. It defaults to an empty name, zero offset and count, a new envelope and Vertex.Empty as
 * the origin.
 */
using System;
using System.Collections.Generic;
using Solbetec.Geometry;

public class SoundingGridInfo : IDisposable
{
  private string _name;
  private double _offset;
  private double _scale;
  private int _count;
  private Envelope _extent;
  private List<SoundingGridLayer> _layers;
  private Vertex _origin;
  private int _selectedLayer;
  private int _flags;
  private double _minimum;
  private double _maximum;

  public SoundingGridInfo()
  {
    _name = string.Empty;
    _offset = 0.0;
    _scale = 1.0;
    _count = 0;
    _extent = new Envelope();
    _layers = new List<SoundingGridLayer>();
    _origin = Vertex.Empty;
    _selectedLayer = -1;
    _flags = 0;
    _minimum = 0.0;
    _maximum = 0.0;
  }

  public string Name
  {
    get { return _name; }
    set { _name = value; }
  }

  public double Offset
  {
    get { return _offset; }
    set { _offset = value; }
  }

  public int Count
  {
    get { return _count; }
    set { _count = value; }
  }

  public Envelope Extent
  {
    get { return _extent; }
    set { _extent = value; }
  }

  /// <summary>
  /// The getter returns the live list, so callers add layers to it directly, and the setter
  /// replaces the whole list.
  /// </summary>
  public List<SoundingGridLayer> Layers
  {
    get { return _layers; }
    set { _layers = value; }
  }

  public Vertex Origin
  {
    get { return _origin; }
    set { _origin = value; }
  }

  /// <summary>
  /// Does nothing, so the disposable SoundingGridLayer objects in Layers remain the caller's to
  /// dispose.
  /// </summary>
  protected virtual void DisposeCore(bool disposing)
  {
  }

  public void Dispose()
  {
    DisposeCore(true);
    GC.SuppressFinalize(this);
  }
}
