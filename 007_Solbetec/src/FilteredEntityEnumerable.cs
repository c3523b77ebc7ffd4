/*
 * Enumerates a document's native records, optionally restricted to a list of feature codes. On
 * each GetEnumerator call, FilterEnabled decides whether a FilteredEntityEnumerator or a plain
 * EntityEnumerator is built over the handle's native list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

#pragma warning disable 1591
#pragma warning disable CS3019

[Obsolete]
public class FilteredEntityEnumerable : IEnumerable, IDisposable
{
    #region Member Variables

    private NativeHandle m_handle;
    private List<int> _FeatCodes;
    /// <summary>
    /// Starts false, so enumeration is unfiltered until FilterEnabled is set.
    /// </summary>
    private bool bFeatCheck;

    #endregion

    #region Constructors

    public FilteredEntityEnumerable(CadDocument document)
    {
        m_handle = document.NativeHandle;
        _FeatCodes = new List<int>();
        bFeatCheck = false;
    }

    #endregion

    #region Member Functions

    /// <summary>
    /// Both enumerator types receive the current FeatureCodes list. The flag is read here, so
    /// changing it affects only enumerators created afterwards.
    /// </summary>
    public virtual unsafe IEnumerator GetEnumerator()
    {
        if (bFeatCheck)
            return new FilteredEntityEnumerator(m_handle.GetNativeRecord(), _FeatCodes);
        return new EntityEnumerator(m_handle.GetNativeRecord(), _FeatCodes);
    }

    /// <summary>
    /// The setter swaps the list object; the empty list from the constructor is only a starting
    /// value.
    /// </summary>
    public List<int> FeatureCodes
    {
        get { return _FeatCodes; }
        set { _FeatCodes = value; }
    }

    public bool FilterEnabled
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get { return bFeatCheck; }
        [param: MarshalAs(UnmanagedType.U1)]
        set { bFeatCheck = value; }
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
