/*
 * Defining TRACE keeps the Trace.WriteLine call compiled in. TraceTimer stamps messages with tick
 * deltas kept in static fields shared by all callers. The other classes release owned native
 * memory or disposable items through Dispose. For the native wrappers, Dispose and a finalizer
 * both route to one DisposeCore.
 */
#define TRACE
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Solbetec.Grid.Cube;


/// <summary>
/// Writes trace messages with the ticks elapsed since the first and the previous message.
/// </summary>
public class TraceTimer
{
    public static string WriteTrace(string message)
    {
        int now = Environment.TickCount;
        // The first call seeds both counters with the current ticks, so it reports 0/0. For
        // example, calls at 1000, 1250 and 1300 print (0/0), (250/250) and (300/50).
        if (startTicks == -1)
        {
            startTicks = now;
        }
        if (lastTicks == -1)
        {
            lastTicks = now;
        }
        string text = string.Format("Ticks ({0}/{1}) \t\t {2}", now - startTicks, now - lastTicks, message);
        Trace.WriteLine(text);
        lastTicks = now;
        return text;
    }

    public TraceTimer()
    {
    }

    private static int startTicks = -1;
    private static int lastTicks = -1;
}

/// <summary>
/// Common base of the native handle wrappers.
/// </summary>
internal class NativeHandleBase
{
    public NativeHandleBase()
    {
    }

    public static bool ReleaseEnabled = true;
}

/// <summary>
/// Holds objects and disposes those that are disposable.
/// </summary>
internal class DisposableList : IDisposable
{
    internal readonly LinkedList<object> items = new LinkedList<object>();

    public DisposableList()
    {
    }

    private void DisposeItems()
    {
        foreach (object item in items)
        {
            IDisposable disposable = item as IDisposable;
            // Items that are null or not IDisposable are skipped.
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }

    protected virtual void DisposeCore(bool disposing)
    {
        // The class has no finalizer, so items are disposed only through an explicit Dispose call.
        if (disposing)
        {
            DisposeItems();
        }
    }

    public void Dispose()
    {
        DisposeCore(true);
        GC.SuppressFinalize(this);
    }
}

/// <summary>
/// Owns a native memory buffer.
/// </summary>
internal unsafe class NativeBuffer : NativeHandleBase, IDisposable
{
    private sbyte* buffer;

    private void ReleaseBuffer()
    {
        Utils.Free(buffer);
        buffer = null;
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void DisposeCore(bool disposing)
    {
        // This runs from both Dispose and the finalizer, so the native buffer is freed either way.
        ReleaseBuffer();
    }

    public void Dispose()
    {
        DisposeCore(true);
        GC.SuppressFinalize(this);
    }

    ~NativeBuffer()
    {
        DisposeCore(false);
    }
}

/// <summary>
/// Owns a native copy of a managed string and hands out its pointer.
/// </summary>
internal unsafe class NativeStringPointer : NativeHandleBase, IDisposable
{
    private IntPtr pointer;

    public NativeStringPointer(char** target, string text)
    {
        // The copy is UTF-16 and null-terminated. A null text gives IntPtr.Zero, so the target
        // receives a null pointer. The caller's pointer stays valid only until this object is
        // disposed.
        pointer = Marshal.StringToHGlobalUni(text);
        *target = (char*)pointer.ToPointer();
    }

    private void ReleasePointer()
    {
        // The zero check makes repeated Dispose calls do nothing.
        if (pointer != IntPtr.Zero)
        {
            Marshal.FreeHGlobal(pointer);
            pointer = IntPtr.Zero;
        }
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void DisposeCore(bool disposing)
    {
        ReleasePointer();
    }

    public void Dispose()
    {
        DisposeCore(true);
        GC.SuppressFinalize(this);
    }

    ~NativeStringPointer()
    {
        DisposeCore(false);
    }
}
