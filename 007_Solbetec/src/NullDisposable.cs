/*
 * Implements IDisposable while holding no resources; Dispose only runs an empty virtual hook.
 */
using System;

public class NullDisposable : IDisposable
{
    public NullDisposable()
    {
    }

    protected virtual void Dispose10(bool disposing)
    {
    }

    public void Dispose()
    {
        Dispose10(true);
        GC.SuppressFinalize(this);
    }
}
