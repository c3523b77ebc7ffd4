/*
 * Walks a native list's records lazily. Current returns the current record's address boxed as an
 * IntPtr through UnusedRecord.ToObject.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

#pragma warning disable 1591
#pragma warning disable CS3019

internal unsafe partial class EntityEnumerator : IEnumerator
{
    #region Member Variables

    private NativeList* m_pList;
    private int nLayer;
    private int nElement;
    private List<int> _FeatCodes;
    private NativeEnumState* m_state;
    private NativeEntity* pCurr;

    #endregion

    #region Member Functions

    public virtual object Current
    {
        get { return UnusedRecord.ToObject((void*)pCurr); }
    }

    /// <summary>
    /// Begin runs only while m_state is null, which starts the walk on the first call. If Begin
    /// fails, MoveNext returns false; otherwise Advance moves on and reports the next record.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public virtual bool MoveNext()
    {
        if (m_state == null && !Begin())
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
