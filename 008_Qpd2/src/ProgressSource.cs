using Solbetec.Progress;

/// <summary>
/// The progress source of the operations: every handler registered with a() receives each report.
/// </summary>
public class ProgressSource
{
	public delegate void ProgressHandler(object sender, ProgressEventArgs e);

	private ProgressHandler handlers;

	public void a(ProgressHandler handler)
	{
		handlers = (ProgressHandler)System.Delegate.Combine(handlers, handler);
	}

	internal void Report(int percentage, string description, bool finished)
	{
		handlers?.Invoke(this, new ProgressEventArgs(percentage, description, finished));
	}
}
