/*
 * Abstract base for passes over a document's grid rows, with subclasses supplying VisitSample.
 * Each public walk returns false without visiting anything when the document is read-only.
 * Otherwise it loops over row indices from 0 up to the value Module1.j gives for the grid.
 */
using System;
using Solbetec.SharedFiles.SoundingGrid;
using Solbetec.Geometry;

public abstract partial class SoundingGridWalker : IDisposable
{
  protected SoundingGridDocument Document;
  protected SoundingGridFilter Filter;

  protected abstract unsafe void VisitSample(NativeRowHandle* row);

  public SoundingGridWalker(SoundingGridDocument document)
  {
    Document = document;
    // A new filter has every range and flag off, so WalkFilteredSamples calls VisitUnfiltered
    // until GridFilter is enabled or replaced.
    Filter = new SoundingGridFilter();
  }

  public unsafe bool WalkFilteredSamples()
  {
    if (Document.IsReadOnly())
    {
      return false;
    }
    if (Filter.FilterEnabled)
    {
      // The loop bound is re-read from the native grid on every iteration.
      for (int row = 0; row < (int)Module1.j(Document.GridHandle.GetPointer()); row++)
      {
        a(row);
      }
    }
    else
    {
      VisitUnfiltered();
    }
    return true;
  }

  public unsafe bool VisitAll(Entity entity)
  {
    if (Document.IsReadOnly())
    {
      return false;
    }
    for (int row = 0; row < (int)Module1.j(Document.GridHandle.GetPointer()); row++)
    {
      a(entity, row);
    }
    return true;
  }

  public unsafe bool VisitAllSecondary(Entity entity)
  {
    if (Document.IsReadOnly())
    {
      return false;
    }
    for (int row = 0; row < (int)Module1.j(Document.GridHandle.GetPointer()); row++)
    {
      b(entity, row);
    }
    return true;
  }

  public SoundingGridFilter GridFilter
  {
    get { return Filter; }
    set { Filter = value; }
  }

  protected virtual void VisitUnfiltered()
  {
  }

  protected virtual void DisposeCore(bool disposing)
  {
  }

  public void Dispose()
  {
    DisposeCore(true);
    GC.SuppressFinalize(this);
  }
}
