/*
 * Ties a CAD document to a NativeHandle that its enumerators also use. Open picks a file type from
 * the extension and passes both to the two-argument Open. Reopen reuses the stored file name, and
 * AddEntity routes a CadEntity to a type-specific overload.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using Solbetec.SharedFiles.CadLib;
using Solbetec.Geometry;

#pragma warning disable 1591
#pragma warning disable CS3019

[Obsolete]
public partial class CadDocument : IDisposable
{
    #region Member Variables

    private string m_szFileName;
    /// <summary>
    /// Public and created with the document; EntityEnumerable and FilteredEntityEnumerable store
    /// this same handle object.
    /// </summary>
    public NativeHandle NativeHandle = new NativeHandle();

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

    [return: MarshalAs(UnmanagedType.U1)]
    public bool Open(String fileName)
    {
        CadLibFileTypes fileType;
        fileType = FileTypeDetector.DetectFileType(fileName);
        return (Open(fileName, fileType));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool Reopen()
    {
        return (Reopen(m_szFileName));
    }

    public void Flush()
    {
    }

    /// <summary>
    /// The three type tests are independent, not else-if. An object that is more than one of
    /// TextEntity, ShapeEntity and Entity goes to each matching overload, and one that is none is
    /// ignored.
    /// </summary>
    public void AddEntity(int featCode, CadEntity feat)
    {
        TextEntity text = feat as TextEntity;
        if (text != null)
        {
            AddEntity(featCode, text);
        }
        ShapeEntity shape = feat as ShapeEntity;
        if (shape != null)
        {
            AddEntity(featCode, shape);
        }
        Entity entity = feat as Entity;
        if (entity != null)
        {
            AddEntity(featCode, entity);
        }
    }

    #endregion

    #region Member Properties

    public string FileName
    {
        get { return m_szFileName; }
    }

    #endregion
}
