/*
 * Holds a layer group's code and number plus its list of StyleEntry objects; CadSheet keeps a list
 * of these groups.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Collections.Generic;

#pragma warning disable 1591
#pragma warning disable CS3019

[Obsolete]
public class LayerGroup : IDisposable
{
    #region Member Variables

    private String m_szcode;

    private int m_dnums;
    private List<StyleEntry> m_dpointp;

    #endregion

    #region Constructors

    /// <summary>
    /// Code starts as an empty string and number at -1 until a caller sets them.
    /// </summary>
    public LayerGroup()
    {
        m_szcode = string.Empty;
        m_dnums = -1;
        m_dpointp = new List<StyleEntry>();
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
        get { return m_dnums; }
        set { m_dnums = value; }
    }

    /// <summary>
    /// No setter, so callers fill or change the existing list in place rather than replacing it.
    /// </summary>
    public List<StyleEntry> MpLineP
    {
        get { return m_dpointp; }
    }

    #endregion

    /// <summary>
    /// Returns the code, so controls that display objects through ToString list groups by code; an
    /// empty code shows as blank.
    /// </summary>
    public override string ToString()
    {
        return m_szcode;
    }
}
