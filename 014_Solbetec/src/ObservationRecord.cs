/*
 * Holds the fields of one observation read from a file; FileName, IsLoaded, Number, Value and Time
 * have properties here. The file-name constructor records the name, marks the record as not loaded
 * and passes the name and itself to Load. ReleaseResources has an empty body, so Dispose only
 * suppresses finalization.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public partial class ObservationRecord : IDisposable
{
	private string fileName;

	private bool loaded;

	private string text1;

	private int number;

	private string text2;

	private string text3;

	private string text4;

	private string text5;

	private string text6;

	private string text7;

	private string text8;

	private int count1;

	private int count2;

	private double value;

	private DateTime time;

	private DateTime time2;

	private DateTime time3;

	private string text9;

	private string text10;

	private string text11;

	private double value2;

	public string FileName
	{
		get
		{
			return this.fileName;
		}
		set
		{
			this.fileName = value;
		}
	}

	public bool IsLoaded
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get
		{
			return this.loaded;
		}
		[param: MarshalAs(UnmanagedType.U1)]
		set
		{
			this.loaded = value;
		}
	}

	public int Number
	{
		get
		{
			return this.number;
		}
		set
		{
			this.number = value;
		}
	}

	public double Value
	{
		get
		{
			return this.value;
		}
		set
		{
			this.value = value;
		}
	}

	public DateTime Time
	{
		get
		{
			return this.time;
		}
		set
		{
			this.time = value;
		}
	}

	/// <summary>
	/// Load runs after fileName and loaded are set, so it sees the name and a false IsLoaded; an
	/// exception from Load propagates out of the constructor.
	/// </summary>
	public ObservationRecord(string fileName)
	{
		this.fileName = fileName;
		this.loaded = false;
		Load(fileName, this);
	}

	/// <summary>
	/// Leaves every field at its default: null strings, false, zero numbers and DateTime.MinValue.
	/// </summary>
	public ObservationRecord()
	{
	}

	private void ReleaseManaged()
	{
	}

	private void ReleaseNative()
	{
	}

	[HandleProcessCorruptedStateExceptions]
	protected virtual void ReleaseResources([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
	}

	public void Dispose()
	{
		this.ReleaseResources(true);
		GC.SuppressFinalize(this);
	}
}
