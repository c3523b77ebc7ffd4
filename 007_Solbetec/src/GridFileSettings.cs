/*
 * Holds the settings for importing grid data from files: the input format, a list of file names, a
 * list of skip-line counts, an optional column/row specification, and row-order and counter
 * values. Callers read and change the settings through the properties. The two lists are handed
 * out by reference, so callers fill them in place. Construction and disposal follow the base
 * operation's disposal pattern.
 */
using System.Collections.Generic;
using Solbetec.Geometry;

/// <summary>
/// Zusammenfassung für GridFileSettings.
/// </summary>
public partial class GridFileSettings : GridFillOperation
{
	private FileType						_FileType;
	private List<string>					_FileNames;
	private List<int>						_SkipLines;
	private ExportFormat					_GridColumnRowSpecification;
	private bool							_ReverseRows;
	private bool							_TreatAsGeocentric;
	private uint							_NumberOfMessagesSent;
	private bool							_Reserved;

	public enum FileType
	{ 
		ASCII,
		ArcInfo,
		QPD
	}

	/// <summary>
	/// Initialisierung von GridFileSettings.
	/// </summary>
	public GridFileSettings()
	{
		// If any assignment below throws, dropSelf stays true and the finally block disposes the
		// base part before the exception leaves the constructor.
		bool dropSelf = true;
		try
		{
			_FileNames = new List<string>();
			_SkipLines = new List<int>();
			this._FileType = FileType.ASCII;
			this._GridColumnRowSpecification = null;
			// Rows are reversed by default. The geocentric flag and the message counter start
			// cleared, and the specification stays null until it is set.
			this._ReverseRows = true;
			this._TreatAsGeocentric = false;
			this._NumberOfMessagesSent = 0;
			dropSelf = false;
		}
		finally
		{
			if (dropSelf)
				base.Dispose(true);
		}
	}

	private void DisposeF()
	{ }

	private void DisposingResources()
	{ }

	/// <summary>
	/// Freies Speicher.
	/// </summary>
	[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
	protected override void Dispose(bool disposing)
	{
		// Both branches end with base.Dispose in a finally block, so the base cleanup runs even
		// when the local step throws.
		if (disposing)
		{
			try
			{
				DisposeF();
			}
			finally
			{
				base.Dispose(disposing);
			}
		}
		else
		{
			try
			{
				DisposingResources();
			}
			finally
			{
				base.Dispose(disposing);
			}
		}
	}

	/// <summary>
	/// FileType.
	/// </summary>
	public FileType							InputFileType
	{
		get { return this._FileType; }
		set { this._FileType = value; }
	}

	/// <summary>
	/// FileNames.
	/// </summary>
	public List<string>						FileNames { get { return this._FileNames; } }
	/// <summary>
	/// Like FileNames, this property is get-only: the list is created once in the constructor and
	/// changed through the returned reference.
	/// </summary>
	public List<int>						SkipLines { get { return this._SkipLines; } }

	/// <summary>
	/// GridColumnRowSpecification.
	/// </summary>
	public ExportFormat						GridColumnRowSpecification
	{
		get { return this._GridColumnRowSpecification; }
		set { this._GridColumnRowSpecification = value; }
	}

	/// <summary>
	/// ReverseRows.
	/// </summary>
	public bool								ReverseRows
	{
		get { return this._ReverseRows; }
		set { this._ReverseRows = value; }
	}

	/// <summary>
	/// NumberOfMessagesSent.
	/// </summary>
	public uint								NumberOfMessagesSent
	{
		get { return this._NumberOfMessagesSent; }
		set { this._NumberOfMessagesSent = value; }
	}
}
