/*
 * Holds one input file name and a list of output file names, and both start empty rather than
 * null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public class StringListHolder : IDisposable
{
    private string _InputFile;
    private List<string> _OutputFiles;

    public StringListHolder()
    {
        this._InputFile = string.Empty;
        this._OutputFiles = new List<string>();
    }

    public string InputFile
    {
        get
        {
            return this._InputFile;
        }
        set
        {
            this._InputFile = value;
        }
    }

    /// <summary>
    /// The getter returns the live list, so callers can add to it directly; the setter replaces the
    /// list and can store null.
    /// </summary>
    public List<string> OutputFiles
    {
        get
        {
            return this._OutputFiles;
        }
        set
        {
            this._OutputFiles = value;
        }
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose14([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
    }

    public void Dispose()
    {
        this.Dispose14(true);
        GC.SuppressFinalize(this);
    }
}
