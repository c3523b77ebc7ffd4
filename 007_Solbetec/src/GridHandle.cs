/*
 * Disposable type whose only constructor is private, so only the class itself can create
 * instances.
 */
using System;

public class GridHandle : IDisposable
{
    private GridHandle()
    {
    }

    protected virtual void Dispose(bool disposing)
    {
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
