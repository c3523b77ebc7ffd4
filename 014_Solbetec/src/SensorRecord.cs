/*
 * Wraps the pointer that Module1.Clone returns for a native sensor record and reads position,
 * offset, attitude and motion values from fixed offsets inside it. Status is the only property
 * with a setter, and it writes straight into that native memory. Dispose passes the pointer to
 * Module1.b and sets it to null, and no property may be read or written after that.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public class SensorRecord : IDisposable
{
    // Fields
    unsafe
    private NativeSensorRecord* record;

    public unsafe SensorRecord(NativeSensorRecord* source)
    {
        this.record = Module1.Clone(source);
    }

    // Methods
    private void OnDispose()
    {
        this.OnFinalize();
    }

    unsafe
    private void OnFinalize()
    {
        Module1.b((void*) this.record);
        this.record = null;
    }

    [HandleProcessCorruptedStateExceptions]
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
    unsafe
    public int Status
    {
        get
        {
            // Reads and writes share offset 8, so a value set here is what the next get returns.
            return *((int*) (((byte*) this.record) + 8));
        }
        set
        {
            *((int*) (((byte*) this.record) + 8)) = value;
        }
    }

    unsafe
    public double Easting
    {
        get
        {
            // Latitude at 160 (0xa0), Longitude at 0xa8, Easting at 0xb0 and Northing at 0xb8 form
            // one run of four doubles that spans 32 bytes.
            return *((double*) (((byte*) this.record) + 0xb0));
        }
    }

    unsafe
    public double Northing
    {
        get
        {
            return *((double*) (((byte*) this.record) + 0xb8));
        }
    }

    unsafe
    public double Latitude
    {
        get
        {
            return *((double*) (((byte*) this.record) + 160));
        }
    }

    unsafe
    public double Longitude
    {
        get
        {
            return *((double*) (((byte*) this.record) + 0xa8));
        }
    }

    unsafe
    public double Height
    {
        get
        {
            return *((double*) (((byte*) this.record) + 0x128));
        }
    }

    unsafe
    public double OffsetX
    {
        get
        {
            // OffsetX at 0x110, OffsetY at 280 (0x118) and OffsetZ at 0x120 are consecutive
            // doubles, followed by Height at 0x128.
            return *((double*) (((byte*) this.record) + 0x110));
        }
    }

    unsafe
    public double OffsetY
    {
        get
        {
            return *((double*) (((byte*) this.record) + 280));
        }
    }

    unsafe
    public double OffsetZ
    {
        get
        {
            return *((double*) (((byte*) this.record) + 0x120));
        }
    }

    unsafe
    public float Roll
    {
        get
        {
            return *((float*) (((byte*) this.record) + 0x178));
        }
    }

    unsafe
    public float Pitch
    {
        get
        {
            return *((float*) (((byte*) this.record) + 0x17c));
        }
    }

    unsafe
    public float Heading
    {
        get
        {
            return *((float*) (((byte*) this.record) + 0x180));
        }
    }

    unsafe
    public float Speed
    {
        get
        {
            return *((float*) (((byte*) this.record) + 0x16c));
        }
    }

    unsafe
    public float Course
    {
        get
        {
            return *((float*) (((byte*) this.record) + 0x170));
        }
    }

    unsafe
    public float Accuracy
    {
        get
        {
            return *((float*) (((byte*) this.record) + 0x18));
        }
    }

    unsafe
    public DateTime Time
    {
        get
        {
            // Unlike FloatRecord and TimestampedRecord, this timestamp starts 0x20 bytes into the
            // record instead of at its start.
            return ByteMarshaller.ToDateTime((NativeTimestamp*) (((byte*) this.record) + 0x20));
        }
    }
}
