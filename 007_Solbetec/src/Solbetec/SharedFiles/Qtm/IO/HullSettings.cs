/*
 * Holds settings for hull and grid generation with fixed defaults set in the constructor. Every
 * property is a plain getter and setter with no checks, so any value, including zero or negative
 * sizes, is stored as given. Dispose does nothing beyond suppressing finalization.
 */
using System;

using Solbetec.Geometry;

namespace Solbetec.SharedFiles.Qtm.IO
{
  public class HullSettings : IDisposable
  {
    private double _gridBinSize;
    private Vertex _origin;
    private double _linkDistance;
    private double _linkAngle;
    private bool _autoLinkDistance;
    private double _tolerance;
    private bool _generateAtImport;
    private double _inflateDistance;
    private int _maxPointCount;
    private bool _useExistingQtg;

    public HullSettings()
    {
      // Defaults: bin size 5.0, link distance 10.0, link angle 160, tolerance 10.0, no inflation
      // and a point limit of 2000000. Automatic link distance and reuse of an existing grid file
      // are off, while generation at import is on.
      _gridBinSize = 5.0;
      _linkDistance = 10.0;
      // Origin is not set here and keeps its type's default value.
      _linkAngle = 160;
      _autoLinkDistance = false;
      _tolerance = 10.0;
      _generateAtImport = true;
      _inflateDistance = 0.0;
      _maxPointCount = 2000000;
      _useExistingQtg = false;
    }

    protected virtual void Dispose(bool disposing)
    {
    }

    public double GridBinSize
    {
      get { return _gridBinSize; }
      set { _gridBinSize = value; }
    }

    public Vertex Origin
    {
      get { return _origin; }
      set { _origin = value; }
    }

    public double LinkDistance
    {
      get { return _linkDistance; }
      set { _linkDistance = value; }
    }

    public double LinkAngle
    {
      get { return _linkAngle; }
      set { _linkAngle = value; }
    }

    public bool AutoLinkDistance
    {
      get { return _autoLinkDistance; }
      set { _autoLinkDistance = value; }
    }

    public double Tolerance
    {
      get { return _tolerance; }
      set { _tolerance = value; }
    }

    public bool GenerateAtImport
    {
      get { return _generateAtImport; }
      set { _generateAtImport = value; }
    }

    public double InflateDistance
    {
      get { return _inflateDistance; }
      set { _inflateDistance = value; }
    }

    public int MaxPointCount
    {
      get { return _maxPointCount; }
      set { _maxPointCount = value; }
    }

    public bool UseExistingQtg
    {
      get { return _useExistingQtg; }
      set { _useExistingQtg = value; }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
  }
}
