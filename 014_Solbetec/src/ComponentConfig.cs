/*
 * Gives a ComponentBase a name, a result state and an on/off mode, starting as empty, Ok and Off.
 * Start runs OnStart before the base a call with a fresh ChangedEventArgs, and every release ends
 * with the matching base release.
 */
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public partial class ComponentConfig : ComponentBase
{
	private string name;

	private ResultState state;

	private Toggle mode;

	public ComponentConfig()
	{
		// If a setter throws, flag stays false and the finally calls base.ReleaseResources(true)
		// before the exception leaves the constructor.
		bool flag = false;
		try
		{
			this.Name = string.Empty;
			this.State = ResultState.Ok;
			this.Mode = Toggle.Off;
			flag = true;
		}
		finally
		{
			if (!flag)
			{
				base.ReleaseResources(true);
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

	public override void Start()
	{
		this.OnStart();
		base.a(this, new ChangedEventArgs());
	}

	public string Name
	{
		get
		{
			return this.name;
		}
		set
		{
			this.name = value;
		}
	}

	public ResultState State
	{
		get
		{
			return this.state;
		}
		set
		{
			this.state = value;
		}
	}

	public Toggle Mode
	{
		get
		{
			return this.mode;
		}
		set
		{
			this.mode = value;
		}
	}

	[HandleProcessCorruptedStateExceptions]
	protected override void ReleaseResources([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			// The return inside try still runs the finally, so the base release follows
			// ReleaseManaged even if ReleaseManaged throws.
			try
			{
				this.ReleaseManaged();
				return;
			}
			finally
			{
				base.ReleaseResources(true);
			}
		}
		try
		{
			this.ReleaseNative();
		}
		finally
		{
			base.ReleaseResources(false);
		}
	}
}
