/*
 * A Dictionary from int keys to lists of CadEntity that also implements IDisposable.
 * DefaultMember("Item") marks the indexer as the type's default member for reflection and COM
 * callers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

#pragma warning disable 1591
#pragma warning disable CS3019

[System.Reflection.DefaultMember("Item")]
[Obsolete]
public class EntityIndex : Dictionary<int, List<CadEntity>>, IDisposable
{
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
}
