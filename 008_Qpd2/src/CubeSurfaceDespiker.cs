/// <summary>
/// Settings for the FlagOnCubeSurface operation, holding a surface name and two thresholds, of
/// which only the first has a property. Equals compares just the two thresholds with exact double
/// equality. So settings that name different surfaces can compare equal, and a NaN threshold makes
/// an instance unequal to itself. Clone makes a memberwise copy.
/// </summary>
public class CubeSurfaceDespiker : OperationSetting
{
	private string surfaceName;

	private double threshold;

	/// <summary>
	/// Read only by HasSameThresholds and copied by Clone; no member here assigns it.
	/// </summary>
	private double secondThreshold;

	public string SurfaceName
	{
		get
		{
			return surfaceName;
		}
		set
		{
			surfaceName = value;
		}
	}

	public double Threshold
	{
		get
		{
			return threshold;
		}
		set
		{
			threshold = value;
		}
	}

	public override Solbetec.Qpd2.Operations.OperationSettingsType OperationType => Solbetec.Qpd2.Operations.OperationSettingsType.FlagOnCubeSurface;

	public override object Clone()
	{
		return MemberwiseClone();
	}

	public override string ToString()
	{
		return "CUBE surface despiker";
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	public bool HasSameThresholds(CubeSurfaceDespiker other)
	{
		int same;
		// Exact comparison: thresholds 0.1 and 0.1000001 differ, and surfaceName plays no part.
		if (threshold == other.threshold && secondThreshold == other.secondThreshold)
		{
			same = 1;
		}
		else
		{
			same = 0;
		}
		return (byte)same != 0;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	public override bool Equals(object obj)
	{
		// A null argument or an object of any other type gives false.
		CubeSurfaceDespiker other = obj as CubeSurfaceDespiker;
		if (other != null)
		{
			return HasSameThresholds(other);
		}
		return false;
	}

	[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
	protected override void Dispose7([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
	{
		// The try blocks are empty, so each branch just passes its disposing flag on to the base
		// class.
		if (disposing)
		{
			try
			{
			}
			finally
			{
				base.Dispose7(true);
			}
		}
		else
		{
			try
			{
			}
			finally
			{
				base.Dispose7(false);
			}
		}
	}
}
