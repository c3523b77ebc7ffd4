/*
 * A NativeDisposable holding a native text-data pointer and a text colour. DisposeCore releases
 * this type's part and then calls the base with the same flag inside finally.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public partial class TextLabel : NativeDisposable
{
    private unsafe NativeTextData* textData;

    private void ReleaseManaged()
    {
    }

    private void ReleaseUnmanaged()
    {
    }

    /// <summary>
    /// Typed as ValueType, so any struct value is boxed when stored and needs a cast back when
    /// read.
    /// </summary>
    public ValueType TextColor { get; set; }

    [HandleProcessCorruptedStateExceptions]
    protected override void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (!disposing)
        {
            try
            {
                this.ReleaseUnmanaged();
            }
            finally
            {
                base.DisposeCore(false);
            }
        }
        else
        {
            try
            {
                this.ReleaseManaged();
            }
            finally
            {
                base.DisposeCore(true);
            }
        }
    }
}
