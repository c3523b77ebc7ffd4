/*
 * Wraps the pointer that Module1.Clone returns for a native record and reads an int index, two
 * floats and a timestamp from fixed offsets inside it. Dispose passes the pointer to Module1.b and
 * sets it to null, and no property may be read after that.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public class FloatRecord : IDisposable
{
    // Fields
    unsafe
    private NativeFloatRecord* record;

    public unsafe FloatRecord(NativeFloatRecord* source)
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
    public int Index
    {
        get
        {
            return *((int*) (((byte*) this.record) + 0x10));
        }
    }

    unsafe
    public float UpperValue
    {
        get
        {
            // UpperValue sits at 0x220, which is 16 bytes past LowerValue at 0x210.
            return *((float*) (((byte*) this.record) + 0x220));
        }
    }

    unsafe
    public float LowerValue
    {
        get
        {
            return *((float*) (((byte*) this.record) + 0x210));
        }
    }

    unsafe
    public DateTime Time
    {
        get
        {
            // The timestamp is read from the very start of the record, because the record pointer
            // itself is treated as a NativeTimestamp.
            return ByteMarshaller.ToDateTime((NativeTimestamp*) this.record);
        }
    }
}
