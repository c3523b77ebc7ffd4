using System;

/// <summary>
/// Base of ConfigurationEditor: the dispose pattern. d(true) marks the object live; Dispose
/// disposes a live object once.
/// </summary>
public class DisposableBase : IDisposable
{
    private bool live;

    protected void d(bool live)
    {
        this.live = live;
    }

    protected virtual void Dispose(bool disposing)
    {
        this.live = false;
    }

    public void Dispose()
    {
        if (this.live)
        {
            this.Dispose(true);
        }
        GC.SuppressFinalize(this);
    }
}
