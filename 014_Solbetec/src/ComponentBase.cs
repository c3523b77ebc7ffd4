using System;

/// <summary>Sent with ComponentBase.Changed.</summary>
public class ChangedEventArgs : EventArgs
{
}

/// <summary>
/// Base of a component (ComponentConfig): Start, the Changed event that a(sender, e) raises, and
/// the dispose pattern.
/// </summary>
public abstract class ComponentBase : IDisposable
{
    public event EventHandler<ChangedEventArgs> Changed;

    public abstract void Start();

    protected void a(object sender, ChangedEventArgs e)
    {
        EventHandler<ChangedEventArgs> handler = this.Changed;
        if (handler != null)
        {
            handler(sender, e);
        }
    }

    protected virtual void ReleaseResources(bool disposing)
    {
    }

    public void Dispose()
    {
        this.ReleaseResources(true);
        GC.SuppressFinalize(this);
    }
}
