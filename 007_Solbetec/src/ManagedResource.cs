/*
 * Holds descriptive values for a gridded file: its name, extent, column count, cell size and a
 * list of related file names. The values are passed through unchanged, and Dispose has nothing to
 * release.
 */
using System;
using System.Collections.Generic;
using Solbetec.Geometry;

public class ManagedResource : IDisposable
{
  private string _fileName;
  private Envelope _extent;
  private int _columnCount;
  private int _rowCount;
  private double _cellSize;
  private double _minimumZ;
  private double _maximumZ;
  private List<string> _fileNames;

  public ManagedResource()
  {
    // The list is created here and FileNames has no setter, so callers add to or clear this same
    // list rather than replace it.
    _fileNames = new List<string>();
  }

  public string FileName
  {
    get { return _fileName; }
    set { _fileName = value; }
  }

  public Envelope Extent
  {
    get { return _extent; }
    set { _extent = value; }
  }

  public int ColumnCount
  {
    get { return _columnCount; }
    set { _columnCount = value; }
  }

  public double CellSize
  {
    get { return _cellSize; }
    set { _cellSize = value; }
  }

  public List<string> FileNames
  {
    get { return _fileNames; }
  }

  protected virtual void Dispose29(bool disposing)
  {
  }

  public void Dispose()
  {
    Dispose29(true);
    GC.SuppressFinalize(this);
  }
}
