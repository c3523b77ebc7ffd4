/*
 * Stores a timestamp, a value and a sample count for callers to set and read. OnDispose and
 * OnFinalize are empty, so Dispose only suppresses finalization and every property can still be
 * read afterwards.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public class SampleRecord : IDisposable
{
    // Fields
    private DateTime timestamp;
    private int status;
    private int sampleCount;
    private double value;
    private double minimum;
    private double maximum;
    private double mean;
    private double deviation;
    private double east;
    private double north;
    private double height;
    private double heading;
    private double speed;

    // Methods
    public SampleRecord()
    {
    }

    private void OnDispose()
    {
    }

    private void OnFinalize()
    {
    }

    [HandleProcessCorruptedStateExceptions()]
    protected virtual void ReleaseResources([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.OnDispose();
        }
        else
        {
            this.OnFinalize();
        }
    }

    public void Dispose()
    {
        this.ReleaseResources(true);
        GC.SuppressFinalize(this);
    }

    // Properties
    public DateTime Timestamp
    {
        get
        {
            // Returns DateTime.MinValue until it is set, because the constructor assigns nothing.
            return this.timestamp;
        }
        set
        {
            this.timestamp = value;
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

    public int SampleCount
    {
        get
        {
            // Starts at 0 and accepts any int, including negative values.
            return this.sampleCount;
        }
        set
        {
            this.sampleCount = value;
        }
    }
}
