/*
 * Mutable holder of a double value, a flag byte and a timestamp. The parameterless form uses NaN
 * for the value, 0 for the flag and the current local time.
 */
using System;

public class TimedSample : IDisposable
{
    private double _value;
    private byte _flag;
    private DateTime _time;
    private byte _state;

    public TimedSample(double value, byte flag, DateTime time)
    {
        _value = value;
        _flag = flag;
        _time = time;
        _state = 0;
    }

    public TimedSample()
    {
        // Every comparison with NaN is false, so a missing value has to be tested with
        // double.IsNaN rather than ==.
        _value = double.NaN;
        _flag = 0;
        DateTime now = DateTime.Now;
        _time = now;
        _state = 0;
    }

    public double Value
    {
        get { return _value; }
        set { _value = value; }
    }

    public byte Flag
    {
        get { return _flag; }
        set { _flag = value; }
    }

    public DateTime Time
    {
        get { return _time; }
        set { _time = value; }
    }

    protected virtual void Dispose9(bool disposing)
    {
    }

    public void Dispose()
    {
        Dispose9(true);
        GC.SuppressFinalize(this);
    }
}
