/*
 * Holds one sheet's code, number, bounding Envelope and list of LayerGroup objects, and each
 * LayerGroup in turn holds StyleEntry objects.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Solbetec.Geometry;

#pragma warning disable 1591
#pragma warning disable CS3019

[Obsolete]
public class CadSheet : IDisposable
{
    #region Member Variables

    private String m_szcode;

    private int m_dnum;
    private Envelope m_envelope;
    private List<LayerGroup> m_dlayerp;

    #endregion

    #region Constructors

    /// <summary>
    /// Starts with an empty code, number 0, a new Envelope and an empty list, so no property is
    /// null until a setter assigns null. Unlike LayerGroup and StyleEntry, number starts at 0
    /// rather than -1.
    /// </summary>
    public CadSheet()
    {
        m_szcode = string.Empty;
        m_dnum = 0;
        m_envelope = new Envelope();
        m_dlayerp = new List<LayerGroup>();
    }

    #endregion

    #region Member Functions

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

    #region Member Properties

    public String code
    {
        get { return m_szcode; }
        set { m_szcode = value; }
    }

    public int number
    {
        get { return m_dnum; }
        set { m_dnum = value; }
    }

    public Envelope envelope
    {
        get { return m_envelope; }
        set { m_envelope = value; }
    }

    /// <summary>
    /// The setter replaces the whole list object, so callers holding the old list no longer see
    /// later changes.
    /// </summary>
    public List<LayerGroup> MpLineP
    {
        get { return m_dlayerp; }
        set { m_dlayerp = value; }
    }

    #endregion
}
