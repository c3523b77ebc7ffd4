/*
 * Holds the native list pointer that a CadDocument and its enumerators use. GetNativeRecord hands
 * it out, and Dispose releases it through Destroy.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

#pragma warning disable 1591
#pragma warning disable CS3019

[Obsolete]
public unsafe partial class NativeHandle : IDisposable
{
    #region Member Variables

    private NativeList* m_pNativeList;

    #endregion

    #region Member Functions

    private void DisposeManaged()
    {
        Destroy();
    }

    /// <summary>
    /// Throws NullReferenceException rather than returning a null pointer, so callers never receive
    /// null.
    /// </summary>
    public NativeList* GetNativeRecord()
    {
        NativeList* nativeList = m_pNativeList;
        if (nativeList == null)
            throw new NullReferenceException();
        return nativeList;
    }

    /// <summary>
    /// Both branches end in Destroy: with disposing true the call goes through DisposeManaged,
    /// otherwise directly.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            DisposeManaged();
        }
        else
        {
            Destroy();
        }
    }

    public void Dispose()
    {
        DisposeCore(true);
        GC.SuppressFinalize(this);
    }

    #endregion
}
