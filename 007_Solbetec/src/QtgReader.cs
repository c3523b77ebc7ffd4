/*
 * Gives QtgReader a private constructor and an empty dispose path.
 */
using System;

public partial class QtgReader : IDisposable
{
  private QtgReader()
  {
  }

  protected virtual void Dispose31(bool disposing)
  {
  }

  public void Dispose()
  {
    Dispose31(true);
    GC.SuppressFinalize(this);
  }
}
