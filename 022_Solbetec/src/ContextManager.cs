/*
 * Keeps one process-wide manager, created eagerly and reached through Instance, that tracks the
 * MarinerContext objects it creates and forwards to native calls that all receive the same
 * NativeMethods.m() result. CreateContext adds each new context to a list, and ReleaseContext
 * removes it and disposes it. Initialize and Activate set the initialized flag; Terminate and
 * Dispose clear it. Dispose leaves the tracked contexts in the list and does not dispose them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;


public class ContextManager : IDisposable
{
  private static ContextManager instance = new ContextManager();
  private bool initialized;
  private List<MarinerContext> contexts;
  public static ContextManager Instance
  {
    get
    {
      return instance;
    }
  }

  public MarinerContext CreateContext()
  {
    MarinerContext context = new MarinerContext();
    this.contexts.Add(context);
    return context;
  }

  public void ReleaseContext(MarinerContext context)
  {
    // Only contexts still in the list are disposed, so releasing a context twice, or releasing one
    // made elsewhere, does nothing.
    if (this.contexts.Contains(context))
    {
      this.contexts.Remove(context);
      if (context != null)
      {
        ((IDisposable) context).Dispose();
      }
    }
  }

  public unsafe void Initialize()
  {
    // The flag guard makes repeated calls reach the native call once, whereas Activate makes that
    // call on every call.
    if (!this.initialized)
    {
      NativeMethods.b(NativeMethods.m());
      this.initialized = true;
    }
  }

  public unsafe void Flush()
  {
    NativeMethods.c(NativeMethods.m());
  }

  public unsafe void Activate()
  {
    NativeMethods.b(NativeMethods.m());
    this.initialized = true;
  }

  public unsafe int Status
  {
    get
    {
      return NativeMethods.d(NativeMethods.m());
    }
  }

  private ContextManager()
  {
    this.initialized = false;
    this.contexts = new List<MarinerContext>();
  }

  private unsafe void Terminate()
  {
    this.initialized = false;
    NativeMethods.a(NativeMethods.m());
  }

  [HandleProcessCorruptedStateExceptions]
  protected virtual unsafe void Dispose2([MarshalAs(UnmanagedType.U1)] bool disposing)
  {
    if (disposing)
    {
      this.initialized = false;
      NativeMethods.a(NativeMethods.m());
    }
    else
    {
      this.Terminate();
    }
  }

  public void Dispose()
  {
    this.Dispose2(true);
    GC.SuppressFinalize(this);
  }
}
