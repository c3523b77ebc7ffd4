/*
 * Enumerates a CadDocument's native records. It keeps the document's NativeHandle and builds a
 * NativeArrayEnumerator over its native list on each GetEnumerator call.
 */
using System;
using System.Collections;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

#pragma warning disable 1591
#pragma warning disable CS3019

[Obsolete]
public class EntityEnumerable : IEnumerable, IDisposable
{
    #region Member Variables

    private NativeHandle m_handle;

    #endregion

    #region Constructors

    /// <summary>
    /// Only the handle is kept, so this object and the document hold the same handle.
    /// </summary>
    public EntityEnumerable(CadDocument document)
    {
        m_handle = document.NativeHandle;
    }

    #endregion

    #region Member Functions

    /// <summary>
    /// GetNativeRecord throws NullReferenceException when the handle has no list, so that failure
    /// shows up when enumeration starts, not at construction.
    /// </summary>
    public virtual unsafe IEnumerator GetEnumerator()
    {
        return new NativeArrayEnumerator(m_handle.GetNativeRecord());
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
    }

    public void Dispose()
    {
        DisposeCore(true);
        GC.SuppressFinalize(this);
    }

    #endregion
}
