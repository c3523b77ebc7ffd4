/*
 * Settings for writing a LAS export: a target path, a description, an enabled switch, the LAS file
 * and point formats, a precision value and an overwrite switch. ExportProgress takes an instance
 * of this class in its constructor.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using Solbetec;
using Solbetec.SharedFiles.Qpd;
using Solbetec.Core;


public unsafe class LasExportOptions : IDisposable {
	private string filePath;
	private string description;
	private bool isEnabled;
	private LASFileFormat fileFormat;
	private LASPointFormat pointFormat;
	private int precision;
	private bool overwrite;

	/// <summary>
	/// Defaults are enabled, LAS_File_Format_1_4, LAS_Point_Format_2, precision 3 and overwrite
	/// off, with an empty rather than null path and description.
	/// </summary>
	public LasExportOptions() {
		this.filePath = string.Empty;
		this.description = string.Empty;
		this.isEnabled = true;
		this.fileFormat = LASFileFormat.LAS_File_Format_1_4;
		this.pointFormat = LASPointFormat.LAS_Point_Format_2;
		this.precision = 3;
		this.overwrite = false;
	}
	private void ReleaseManagedResources() {
	}
	private void ReleaseUnmanagedResources() {
	}
	public string FilePath {
		get { return filePath; }
		set { filePath = value; }
	}
	public bool IsEnabled {
		// MarshalAs I1 makes this bool cross to native code as a single byte.
		[return: MarshalAs(UnmanagedType.I1)]
		get { return isEnabled; }
		[param: MarshalAs(UnmanagedType.I1)]
		set { isEnabled = value; }
	}
	public LASFileFormat FileFormat {
		get { return fileFormat; }
		set { fileFormat = value; }
	}
	public LASPointFormat PointFormat {
		get { return pointFormat; }
		set { pointFormat = value; }
	}
	public int Precision {
		get { return precision; }
		set { precision = value; }
	}
	[HandleProcessCorruptedStateExceptions]
	protected virtual void ReleaseResources([MarshalAs(UnmanagedType.I1)] bool disposing) {
	}
	public void Dispose() {
		ReleaseResources(true);
		GC.SuppressFinalize(this);
	}
	private static int version = 1;
}
