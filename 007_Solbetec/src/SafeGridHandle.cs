/*
 * Grid reader handle that adds a file name and a layer id to its base reader; a new instance
 * starts with an empty name and layer -1.
 */
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public partial class SafeGridHandle : SoundingGridReaderBase
{
	private string _fileName;

	private int _layerId;

	public string FileName
	{
		get
		{
			return this._fileName;
		}
		set
		{
			this._fileName = value;
		}
	}

	public int LayerId
	{
		get
		{
			return this._layerId;
		}
		set
		{
			this._layerId = value;
		}
	}

	public SafeGridHandle()
	{
		bool constructed = false;
		try
		{
			string fileName = string.Empty;
			this._fileName = fileName;
			this._layerId = -1;
			constructed = true;
		}
		finally
		{
			// Runs only if the assignments above threw, so base disposal still happens before the
			// exception leaves the constructor.
			if (!constructed)
			{
				base.Dispose5(true);
			}
		}
	}

	[HandleProcessCorruptedStateExceptions]
	protected override void Dispose5([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			base.Dispose5(true);
			return;
		}
		base.Dispose5(false);
	}
}
