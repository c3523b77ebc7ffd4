using System;

/// <summary>
/// Passes the progress of a long operation on to the callbacks registered with it, until it is
/// disposed.
/// </summary>
public class ProgressReporter : IDisposable
{
    public delegate void ProgressCallback(object sender, ProgressEventArgs e);

    private ProgressCallback _callbacks;

    public void SetProgressChanged(ProgressCallback callback)
    {
        _callbacks += callback;
    }

    /// <summary>Reports the fraction done (0..1), a message and the value reached.</summary>
    public void Report(double fraction, string message, double value = 0.0)
    {
        _callbacks?.Invoke(this, new ProgressEventArgs(fraction, message, value));
    }

    public void Dispose()
    {
        _callbacks = null;
    }
}

/// <summary>
/// One progress report: the fraction done, a message and the value reached.
/// </summary>
public class ProgressEventArgs : EventArgs
{
    private readonly double _fraction;
    private readonly string _message;
    private readonly double _value;

    public ProgressEventArgs(double fraction, string message, double value)
    {
        _fraction = fraction;
        _message = message ?? string.Empty;
        _value = value;
    }

    public double GetFractionOfCompletion()
    {
        return _fraction;
    }

    public string GetFormattedProgressInformation()
    {
        return _message;
    }

    /// <summary>The fraction done in percent.</summary>
    public double ActProgress
    {
        get { return _fraction * 100.0; }
    }

    public double ActValue
    {
        get { return _value; }
    }
}
