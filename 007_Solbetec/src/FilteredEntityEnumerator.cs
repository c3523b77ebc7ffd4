/*
 * Walks a native list's records through a native iterator when FilteredEntityEnumerable has
 * filtering on. Current boxes the current record's address as an IntPtr through
 * UnusedRecord.ToObject.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

#pragma warning disable 1591
#pragma warning disable CS3019

internal unsafe partial class FilteredEntityEnumerator : IEnumerator
{
    #region Member Variables

    private NativeList* m_pList;
    private int nLayer;
    private int nElement;
    private List<int> _FeatCodes;
    private NativeRecordIterator* m_iterator;
    private NativeEntity* pCurr;

    #endregion

    #region Member Functions

    public virtual object Current
    {
        get { return UnusedRecord.ToObject((void*)pCurr); }
    }

    /// <summary>
    /// A null m_iterator means the walk has not started, so Begin runs on the first call and a
    /// false from it ends enumeration. After that, each call goes straight to Advance.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public virtual bool MoveNext()
    {
        if (m_iterator == null && !Begin())
        {
            return false;
        }
        return Advance();
    }

    public virtual void Reset()
    {
    }

    #endregion
}
