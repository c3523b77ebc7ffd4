/*
 * Groups a name, an index and a list of ResultItem values, and ToString returns the name. The list
 * starts empty. Name stays null until it is set, so until then ToString returns null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public class ResultSet : IDisposable
{
    // Fields
    private List<ResultItem> items;
    private string name;
    private int index;

    // Methods
    public ResultSet()
    {
        this.items = new List<ResultItem>();
    }

    private void OnFinalize()
    {
        // Only a list whose runtime type implements IDisposable is disposed. A plain
        // List<ResultItem> does not implement it, so for such a list this does nothing and the
        // items are left untouched.
        IDisposable disposable = this.items as IDisposable;
        if (disposable != null)
        {
            disposable.Dispose();
        }
    }

    public override string ToString()
    {
        return this.name;
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void ReleaseResources([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.OnFinalize();
        }
        else
        {
            this.OnFinalize();
        }
    }

    public void Dispose()
    {
        this.ReleaseResources(true);
        GC.SuppressFinalize(this);
    }

    // Properties
    public string Name
    {
        get
        {
            return this.name;
        }
        set
        {
            this.name = value;
        }
    }

    public int Index
    {
        get
        {
            return this.index;
        }
        set
        {
            this.index = value;
        }
    }

    public List<ResultItem> Items
    {
        get
        {
            return this.items;
        }
        set
        {
            this.items = value;
        }
    }
}
