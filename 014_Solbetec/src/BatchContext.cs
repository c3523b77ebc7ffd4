/*
 * Holds a list of strings alongside a priority, a title, an options object and a filter object
 * that callers can read and replace. Dispose calls ReleaseResources(true), which runs OnDispose
 * and then OnFinalize. OnFinalize has an empty body, so disposing releases nothing and only
 * suppresses finalization.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

[DefaultMember("Item")]
public class BatchContext : List<string>, IDisposable
{
    // Fields
    private int priority;
    private string title;
    private BatchOptions options;
    private BatchFilter filter;
    private string comment;

    // Methods
    public BatchContext()
    {
        // A new context starts at priority 3 with empty strings and fresh options and filter
        // objects, so Title, Options and Filter return non-null values until a caller assigns
        // null.
        this.priority = 3;
        this.title = string.Empty;
        this.options = new BatchOptions();
        this.filter = new BatchFilter();
        this.comment = string.Empty;
    }

    private void OnDispose()
    {
        this.OnFinalize();
    }

    private void OnFinalize()
    {
    }

    // Properties
    public int Priority
    {
        get
        {
            return this.priority;
        }
        set
        {
            this.priority = value;
        }
    }

    public string Title
    {
        get
        {
            return this.title;
        }
        set
        {
            this.title = value;
        }
    }

    public BatchOptions Options
    {
        get
        {
            return this.options;
        }
        set
        {
            this.options = value;
        }
    }

    public BatchFilter Filter
    {
        get
        {
            return this.filter;
        }
        set
        {
            this.filter = value;
        }
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void ReleaseResources([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.OnDispose();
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
}
