/*
 * Holds a native grid pointer, and GetPointer throws NullReferenceException when that pointer is
 * null, so callers fail before dereferencing it.
 */
using System;

public partial class NativeGridHandle : IDisposable
{
  private unsafe NativeGrid* _grid;
  private bool _ownsGrid;

  public unsafe NativeGrid* GetPointer()
  {
    NativeGrid* grid = _grid;
    if (grid == null)
    {
      throw new NullReferenceException();
    }
    return grid;
  }

  protected virtual void DisposeCore(bool disposing)
  {
    a();
  }

  public void Dispose()
  {
    DisposeCore(true);
    GC.SuppressFinalize(this);
  }
}
