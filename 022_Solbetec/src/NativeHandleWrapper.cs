/*
 * Owns one native grid pointer and forwards setter and toggle calls to native functions with it.
 * The constructor gets the pointer through a two-step native call. SetOption1 to SetOption8 each
 * pass the pointer and an int, while Enable1 to Enable4 and Reset pass the pointer alone. Dispose
 * hands the pointer to a release call once through DisposeNative. GetHandle exposes the raw
 * pointer while the wrapper keeps ownership.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Solbetec.Qernel;

  /// <summary>
  /// エレメントヘルパ
  /// </summary>
public class NativeHandleWrapper : IDisposable
{
  private unsafe NativeGrid* handle;
  private bool disposed;

  /// <summary>
  /// エレメントヘルパを初期化します。
  /// </summary>
  public unsafe NativeHandleWrapper()
  {
    NativeGrid* ptr = (NativeGrid*) NativeMethods.c(4u);
    bool flag = false;
    NativeGrid* ptrRef;
    try
    {
      if (ptr != null)
      {
        ptrRef = NativeMethods.b(ptr);
        flag = true;
      }
      else
      {
        flag = true;
        ptrRef = (NativeGrid*) 0;
      }
    }
    finally
    {
      // This runs only if NativeMethods.b throws, because both normal paths set flag to true, and
      // the exception still leaves the constructor.
      if (!flag)
      {
        NativeMethods.b((void*) ptr);
      }
    }
    this.handle = ptrRef;
    this.disposed = false;
  }

  private unsafe void DisposeNative()
  {
    // Checked first so that a second Dispose does nothing; the flag is set even when an
    // AccessViolationException is swallowed.
    if (!this.disposed)
    {
      try
      {
        NativeGrid* ptr = this.handle;
        void* voidPtr2;
        NativeGrid* ptr2 = ptr;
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

  public unsafe void Reset()
  {
    // None of these calls checks the handle or the disposed flag, so after a null constructor
    // result or after Dispose the same stored pointer is still passed on.
    NativeMethods.d(this.handle);
  }

  public unsafe void SetOption1(int value)
  {
    NativeMethods.a(this.handle, value);
  }

  public unsafe void SetOption2(int value)
  {
    NativeMethods.b(this.handle, value);
  }

  public unsafe void SetOption3(int value)
  {
    NativeMethods.c(this.handle, value);
  }

  public unsafe void SetOption4(int value)
  {
    NativeMethods.d(this.handle, value);
  }

  public unsafe void SetOption5(int value)
  {
    NativeMethods.e(this.handle, value);
  }

  public unsafe void SetOption6(int value)
  {
    NativeMethods.f(this.handle, value);
  }

  public unsafe void SetOption7(int value)
  {
    NativeMethods.g(this.handle, value);
  }

  public unsafe void SetOption8(int value)
  {
    NativeMethods.h(this.handle, value);
  }

  public unsafe void Enable1()
  {
    NativeMethods.e(this.handle);
  }

  public unsafe void Enable2()
  {
    NativeMethods.f(this.handle);
  }

  public unsafe void Enable3()
  {
    NativeMethods.g(this.handle);
  }

  public unsafe void Enable4()
  {
    NativeMethods.h(this.handle);
  }

  /// <summary>
  /// インスタンスポインターの取得
  /// </summary>
  /// <returns></returns>
  public unsafe NativeGrid* GetHandle()
  {
    return this.handle;
  }

  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose4([MarshalAs(UnmanagedType.U1)] bool disposing)
  {
    if (disposing)
    {
      this.DisposeNative();
    }
    else
    {
      this.DisposeNative();
    }
  }

  public void Dispose()
  {
    this.Dispose4(true);
    GC.SuppressFinalize(this);
  }
}
