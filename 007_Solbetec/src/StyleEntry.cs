/*
 * Holds one style entry's code, number and LegacyOption; LayerGroup keeps a list of these entries.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

#pragma warning disable 1591
#pragma warning disable CS3019

[Obsolete]
public class StyleEntry : IDisposable
{
    #region Member Variables

    private String m_szcode;

    private int m_dnums;
    private LegacyOption m_option;

    #endregion

    #region Constructors

    /// <summary>
    /// Code starts empty and number at -1; option is not set here and keeps its type's default
    /// value.
    /// </summary>
    public StyleEntry()
    {
        m_szcode = string.Empty;
        m_dnums = -1;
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
    public string code
    {
        get { return m_szcode; }
        set { m_szcode = value; }
    }

    public int number
    {
        get { return m_dnums; }
        set { m_dnums = value; }
    }

    public LegacyOption option
    {
        get { return m_option; }
        set { m_option = value; }
    }

    #endregion

    /// <summary>
    /// Returns the code, so list displays show entries by code.
    /// </summary>
    public override string ToString()
    {
        return m_szcode;
    }

}
