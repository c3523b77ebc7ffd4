/*
 * Wraps the pointer that Module1.Clone returns for a native time record and reads an int index, X
 * and Y doubles and a timestamp from fixed offsets inside it. Both disposal paths pass the pointer
 * to Module1.b and set it to null, so the properties may only be read before Dispose.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public class TimestampedRecord : IDisposable
{
    // Fields
    unsafe
    private NativeTimeRecord* record;

    public unsafe TimestampedRecord(NativeTimeRecord* source)
    {
        this.record = Module1.Clone(source);
    }

    // Methods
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
            this.OnFinalize();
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
    public int Index
    {
        get
        {
            return *((int*) (((byte*) this.record) + 0x10));
        }
    }

    unsafe
    public double X
    {
        get
        {
            // X and Y are adjacent doubles at 0x30 and 0x38.
            return *((double*) (((byte*) this.record) + 0x30));
        }
    }

    unsafe
    public double Y
    {
        get
        {
            return *((double*) (((byte*) this.record) + 0x38));
        }
    }

    unsafe
    public DateTime Time
    {
        get
        {
            // The timestamp is read from the start of the record itself.
            return ByteMarshaller.ToDateTime((NativeTimestamp*) this.record);
        }
    }
}
