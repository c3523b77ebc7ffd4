/*
 * Holds a BinningSettings reference and a Modified flag on top of DisposableBase. The constructor
 * calls base.d(true) and clears Modified, and Dispose runs this class's release first and the base
 * Dispose last, in a finally.
 */
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public class ConfigurationEditor : DisposableBase
{
	private BinningSettings settings;

	private bool modified;

	public ConfigurationEditor()
	{
		// Any exception before flag is set makes the finally call base.Dispose(true).
		bool flag = false;
		try
		{
			base.d(true);
			this.Modified = false;
			flag = true;
		}
		finally
		{
			if (!flag)
			{
				base.Dispose(true);
			}
		}
	}

	private void ReleaseManaged()
	{
		this.ReleaseNative();
	}

	private void ReleaseNative()
	{
	}

	/// <summary>
	/// The constructor does not set this, so Settings is null until it is assigned.
	/// </summary>
	public BinningSettings Settings
	{
		get
		{
			return this.settings;
		}
		set
		{
			this.settings = value;
		}
	}

	public bool Modified
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get
		{
			return this.modified;
		}
		[param: MarshalAs(UnmanagedType.U1)]
		set
		{
			this.modified = value;
		}
	}

	[HandleProcessCorruptedStateExceptions]
	protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			try
			{
				this.ReleaseManaged();
				return;
			}
			finally
			{
				base.Dispose(true);
			}
		}
		try
		{
			this.ReleaseNative();
		}
		finally
		{
			base.Dispose(false);
		}
	}
}
