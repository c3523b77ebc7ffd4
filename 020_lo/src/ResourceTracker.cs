/*
 * Ties a TideSource to a native session pointer and component counts. Construction only records
 * the source and the count, leaving the session null and State at 0. Both dispose paths call
 * ReleaseSession, and all instances share one ConstituentIndexer.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public partial class ResourceTracker : IDisposable
{
    private TideSource _Source;
    private unsafe NativeSession* _Session;
    private int _Components;
    private int _sourceComponents;
    private int _state;

    /// <summary>
    /// Behaves the same as passing 0 components.
    /// </summary>
    public ResourceTracker(TideSource data) : this(data, 0)
    {
    }

    public unsafe ResourceTracker(TideSource data, int components)
    {
        this._Session = null;
        this._state = 0;
        this._Source = data;
        // Both count fields start equal to components.
        this._Components = components;
        this._sourceComponents = components;
    }

    public int State
    {
        get
        {
            return this._state;
        }
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose5([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.ReleaseSession();
        }
        else
        {
            this.ReleaseSession();
        }
    }

    public void Dispose()
    {
        this.Dispose5(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Static and readonly, so it is created once when the class is initialized and every tracker
    /// shares it.
    /// </summary>
    private static readonly ConstituentIndexer constituentKey = new ConstituentIndexer();
}
