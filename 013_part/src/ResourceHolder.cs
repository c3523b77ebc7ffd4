/*
 * Disposable record of an index, a mode and a data reference.
 */
using System;
using System.Runtime.ExceptionServices;

public class ResourceHolder : IDisposable
{
    private int index;

    private ResourceMode mode;

    private int start;

    private int length;

    private int end;

    private ResourceData data;

    void Destroy()
    {
    }

    void Release()
    {
    }

    /// <summary>
    /// A value of -1 in index, start and end marks "not yet set", with mode Unset and no data;
    /// Index and Mode keep these values until they are assigned.
    /// </summary>
    public ResourceHolder()
    {
        index = -1;
        mode = ResourceMode.Unset;
        start = -1;
        length = 0;
        end = -1;
        data = null;
    }

    public int Index
    {
        get { return index; }
        set { index = value; }
    }

    public ResourceMode Mode
    {
        get { return mode; }
        set { mode = value; }
    }

    public ResourceData Data
    {
        get { return data; }
        set { data = value; }
    }

    /// <summary>
    /// Disposing runs Destroy, and the finalizer path runs Release instead; both are empty here.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose4(bool disposing)
    {
        if (disposing)
        {
            Destroy();
            return;
        }

        Release();
    }

    public void Dispose()
    {
        Dispose4(disposing: true);
        GC.SuppressFinalize(this);
    }
}
