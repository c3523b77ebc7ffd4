/*
 * Declares LAS point formats 0 to 10, LAS file formats where versions 1.0 to 1.4 map to 0 to 4,
 * and an obsolete disposable base.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace Solbetec.SharedFiles.Qpd
{
public enum LASPointFormat
{
	LAS_Point_Format_0 = 0,
	LAS_Point_Format_1 = 1,
	LAS_Point_Format_2 = 2,
	LAS_Point_Format_3 = 3,
	LAS_Point_Format_4 = 4,
	LAS_Point_Format_5 = 5,
	LAS_Point_Format_6 = 6,
	LAS_Point_Format_7 = 7,
	LAS_Point_Format_8 = 8,
	LAS_Point_Format_9 = 9,
	LAS_Point_Format_10 = 10
}

public enum LASFileFormat
{
	LAS_File_Format_1_0 = 0,
	LAS_File_Format_1_1 = 1,
	LAS_File_Format_1_2 = 2,
	LAS_File_Format_1_3 = 3,
	LAS_File_Format_1_4 = 4
}
}

/// <summary>
/// Declared after the namespace block closes, so DisposableBase lives in the global namespace.
/// </summary>
[Obsolete()]
public class DisposableBase : IDisposable
{
	public DisposableBase()
	{
	}

	/// <summary>
	/// Dispose always passes true here; the base implementation does nothing.
	/// </summary>
	[HandleProcessCorruptedStateExceptions()]
	protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
	}

	public void Dispose()
	{
		this.DisposeCore(true);
		GC.SuppressFinalize(this);
	}
}
