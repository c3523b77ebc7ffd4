/*
 * Wraps the pointer that Module1.Clone returns for a native configuration record and exposes
 * values at fixed offsets in it as read-only properties. The constructor stores that returned
 * pointer, not the source pointer it was given. Dispose passes the pointer to Module1.b and sets
 * the field to null. Every property dereferences that field, so no property may be read after
 * Dispose.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public class ConfigRecord : IDisposable
{
    // Fields
    unsafe
    private NativeConfigRecord* record;

    public unsafe ConfigRecord(NativeConfigRecord* source)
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
        // From here on, any property read dereferences a null base pointer.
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
    public int Mode
    {
        get
        {
            // Mode and the three Is...Mode properties all read the int at offset 0x15c. A stored
            // 0, 1 or 2 makes exactly one of IsFirstMode, IsSecondMode or IsThirdMode true, and
            // any other value, such as 3, makes all three false.
            return *((int*) (((byte*) this.record) + 0x15c));
        }
    }

    unsafe
    public int MinimumCount
    {
        get
        {
            return *((int*) (((byte*) this.record) + 0x1c0));
        }
    }

    unsafe
    public int MaximumCount
    {
        get
        {
            return *((int*) (((byte*) this.record) + 0x1c8));
        }
    }

    unsafe
    public bool Enabled
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            bool flag;
            // Any nonzero int at 0x160 counts as enabled, not only 1; for example, 2 and -1 both
            // give true.
            if (*((int*) (((byte*) this.record) + 0x160)) == 0)
            {
                flag = false;
            }
            else
            {
                flag = true;
            }
            return flag;
        }
    }

    unsafe
    public double LowerLimit
    {
        get
        {
            // Offset 360 is 0x168, so LowerLimit, UpperLimit at 0x170, StepSize at 0x178 and
            // Tolerance at 0x180 form a run of doubles 8 bytes apart, directly after the int at
            // 0x160.
            return *((double*) (((byte*) this.record) + 360));
        }
    }

    unsafe
    public double UpperLimit
    {
        get
        {
            return *((double*) (((byte*) this.record) + 0x170));
        }
    }

    unsafe
    public double StepSize
    {
        get
        {
            return *((double*) (((byte*) this.record) + 0x178));
        }
    }

    unsafe
    public double Tolerance
    {
        get
        {
            return *((double*) (((byte*) this.record) + 0x180));
        }
    }

    unsafe
    public double OffsetX
    {
        get
        {
            return *((double*) (((byte*) this.record) + 0x1b0));
        }
    }

    unsafe
    public double OffsetY
    {
        get
        {
            return *((double*) (((byte*) this.record) + 0x1b8));
        }
    }

    unsafe
    public double Scale
    {
        get
        {
            return *((double*) (((byte*) this.record) + 0x1a8));
        }
    }

    unsafe
    public bool IsFirstMode
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            return (*((int*) (((byte*) this.record) + 0x15c)) == 0);
        }
    }

    unsafe
    public bool IsSecondMode
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            return (*((int*) (((byte*) this.record) + 0x15c)) == 1);
        }
    }

    unsafe
    public bool IsThirdMode
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            return (*((int*) (((byte*) this.record) + 0x15c)) == 2);
        }
    }
}
