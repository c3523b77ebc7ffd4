/*
 * Pairs a native name-data pointer with a settable Label string. ToString returns Label, so it
 * gives null until a label is set.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public class NamedHandle : IDisposable
{
    private unsafe NativeNameData* nameData;

    public unsafe NamedHandle(NativeNameData* nameData)
    {
        this.nameData = nameData;
    }

    public string Label { get; set; }

    public override string ToString()
    {
        return this.Label;
    }

    public unsafe NativeNameData* GetHandle()
    {
        return this.nameData;
    }

    /// <summary>
    /// The body is empty, so Dispose does nothing here beyond suppressing finalization.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
    }

    public void Dispose()
    {
        this.DisposeCore(true);
        GC.SuppressFinalize(this);
    }
}
