/*
 * Gives PointImporter a private constructor and a dispose path whose release steps are empty;
 * QtmImportThread calls its static DoImport methods.
 */
using System;

public partial class PointImporter : IDisposable
{
  private PointImporter()
  {
  }

  private void ReleaseManaged()
  {
  }

  private void ReleaseUnmanaged()
  {
  }

  // IDisposable
  protected virtual void Dispose33(bool disposing)
  {
    if (disposing)
    {
      // Managed resources.
      ReleaseManaged();
    }
    else
    {
      // Unmanaged resources.
      ReleaseUnmanaged();
    }
  }

  // IDisposable
  public void Dispose()
  {
    Dispose33(true);
    GC.SuppressFinalize(this);
  }
}
