/*
 * Wraps one native context pointer together with the managed settings, viewport and feature
 * objects used with it. The constructor gets the pointer through a two-step native call and
 * creates fresh settings, viewport and feature objects, which the properties then expose for
 * replacement. Attach passes the result of target.n() with the context pointer to a native call.
 * Dispose passes the pointer to a release call once, guarded by the disposed flag.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Solbetec.Qernel;

  /// <summary>
  /// Qernel ヘルパ
  /// </summary>
public class MarinerContext : IDisposable
{
  private unsafe NativeHandle* nativeContext;
  private ViewportController viewport;
  private QernelMarinerSettings marinerSettings;
  private QernelViewportFeatureSettings featureSettings;
  private int level;
  private bool enabled;
  private bool disposed;
  private ContextState state;
  [DllImport("gdi32.dll")]
  public static extern bool DeleteObject(IntPtr p0);
      /// <summary>
      /// Qernelヘルパオブジェクトを初期化します。
      /// </summary>
  public unsafe MarinerContext()
  {
    NativeHandle* ptr = (NativeHandle*) NativeMethods.c(20u);
    bool flag = false;
    QernelMarinerSettings settings;
    NativeHandle* ptrRef;
    try
    {
      if (ptr != null)
      {
        ptrRef = NativeMethods.a(ptr);
        flag = true;
      }
      else
      {
        flag = true;
        ptrRef = (NativeHandle*) 0;
      }
    }
    finally
    {
      // Both normal paths set flag before the try ends, so this cleanup runs only when
      // NativeMethods.a throws, and that exception still propagates out of the constructor.
      if (!flag)
      {
        NativeMethods.b((void*) ptr);
      }
    }
    // A null first result leaves nativeContext null, and later native calls such as Attach receive
    // it as is.
    this.nativeContext = ptrRef;
    settings = new QernelMarinerSettings();
    this.marinerSettings = settings;
    settings.SetDefaultHiddenGroups();
    this.viewport = new ViewportController();
    this.featureSettings = new QernelViewportFeatureSettings();
    this.level = 6;
    this.disposed = false;
    this.enabled = true;
    this.state = ContextState.Initial;
  }

  private void DisposeManaged()
  {
    this.DisposeNative();
  }

  private unsafe void DisposeNative()
  {
    // The disposed flag turns every later call into a no-op. It is set even when the release threw
    // an AccessViolationException that was swallowed below.
    if (!this.disposed)
    {
      try
      {
        NativeHandle* ptr = this.nativeContext;
        void* voidPtr2;
        NativeHandle* ptr2 = ptr;
        if (ptr != null)
        {
          voidPtr2 = NativeMethods.a(ptr, (uint) 1);
        }
        else
        {
          voidPtr2 = (void*) 0;
        }
      }
      catch (AccessViolationException)
      {
      }
      this.disposed = true;
    }
  }

  public QernelMarinerSettings MarinerSettings
  {
    get
    {
      return this.marinerSettings;
    }
    set
    {
      this.marinerSettings = value;
    }
  }

  public ViewportController Viewport
  {
    get
    {
      return this.viewport;
    }
    set
    {
      this.viewport = value;
    }
  }

  public QernelViewportFeatureSettings FeatureSettings
  {
    get
    {
      return this.featureSettings;
    }
    set
    {
      this.featureSettings = value;
    }
  }

  public bool Enabled
  {
    get
    {
      return this.enabled;
    }
    set
    {
      this.enabled = value;
    }
  }

  public ContextState State
  {
    get
    {
      return this.state;
    }
    set
    {
      this.state = value;
    }
  }

  public unsafe void Attach(IRenderTarget target)
  {
    // The target must not be null; its pointer and nativeContext are passed on without checks.
    NativeMethods.a(this.nativeContext, (NativeSettings*) target.n());
  }

  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose3([MarshalAs(UnmanagedType.U1)] bool disposing)
  {
    // Both branches end in DisposeNative, because DisposeManaged only forwards to it.
    if (disposing)
    {
      this.DisposeManaged();
    }
    else
    {
      this.DisposeNative();
    }
  }

  public void Dispose()
  {
    this.Dispose3(true);
    GC.SuppressFinalize(this);
  }

  public enum ContextState
  {
    Initial,
    Running,
    Stopped
  }
}
