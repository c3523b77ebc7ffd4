/*
 * Holds a named record with a speed, an earth angle and two dates; only the name, the speed and
 * the last calculation date have properties. The constructor sets the name to an empty string,
 * both numbers to 0.0 and both dates to DateTime.MinValue. Dispose calls Dispose11 with true.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public class TimeSeriesRecord : IDisposable
{
    private string _name;
    private double _speed;
    private double _earthAngle;
    private DateTime _lastCalcDate;
    private DateTime _lastEqDate;

    public TimeSeriesRecord()
    {
        this._name = string.Empty;
        this._speed = 0.0;
        this._earthAngle = 0.0;
        // DateTime.MinValue is earlier than every other DateTime, so any real date compares later
        // than these defaults.
        this._lastCalcDate = DateTime.MinValue;
        this._lastEqDate = DateTime.MinValue;
    }

    public string Name
    {
        get
        {
            return this._name;
        }
        set
        {
            this._name = value;
        }
    }

    public double Speed
    {
        get
        {
            return this._speed;
        }
        set
        {
            this._speed = value;
        }
    }

    public DateTime LastCalcDate
    {
        get
        {
            return this._lastCalcDate;
        }
        set
        {
            this._lastCalcDate = value;
        }
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose11([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
    }

    public void Dispose()
    {
        this.Dispose11(true);
        GC.SuppressFinalize(this);
    }
}
