
/// <summary>
/// OffsetSettings-Klasse.
/// </summary>
public partial class OffsetSettings : GridFillOperation
{
	private double _Tolerance;

	/// <summary>
	/// Initialisierung von OffsetSettings.
	/// </summary>
	public OffsetSettings()
	{
		// If the assignment throws, the finally block disposes the base part before the exception
		// propagates.
		bool dropSelf = true;
		try
		{
			this._Tolerance = 0;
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
	/// <summary>
	/// Freies Speicher.
	/// </summary>
	[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
	protected override void Dispose(bool disposing)
	{
		// Either branch calls base.Dispose inside finally, so the base cleanup always follows the
		// local step.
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
			}
			finally
			{
				base.Dispose(disposing);
			}
		}
	}

	/// <summary>
	/// Starts at 0 and is stored as given, with no range check.
	/// </summary>
	public double Tolerance
	{
		get { return this._Tolerance; }
		set { this._Tolerance = value; }
	}
}
