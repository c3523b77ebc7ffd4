/*
 * Wraps a pointer to native render options and reads or writes its fields at fixed byte offsets.
 * The constructor sets things up through c(). ImageSize uses the ints at offsets 12 and 16 as
 * width and height, and BackgroundColor uses an ARGB int at offset 44. When the pointer is null,
 * reads give 40 × 300 and Black, and writes are skipped. Name and Enabled are managed only, and
 * both Dispose paths run a().
 */
using System;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public partial class NativeRenderOptions : IDisposable
{
    private string _name;

    private unsafe cue* _native;

    private bool _enabled;

    public string Name => _name;

    public unsafe cue* Native => _native;

    public bool Enabled
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            return _enabled;
        }
        [param: MarshalAs(UnmanagedType.U1)]
        set
        {
            _enabled = value;
        }
    }

    public NativeRenderOptions()
    {
        c();
    }

    public unsafe Size ImageSize
    {
        get
        {
            cue* native = _native;
            if (native != null)
            {
                // Reads both ints at once, because Size stores Width and then Height as
                // consecutive ints.
                Size result = *(Size*)((byte*)native + 12);
                return result;
            }

            Size result2 = new Size(40, 300);
            return result2;
        }
        set
        {
            if (_native != null)
            {
                *(int*)((byte*)_native + 12) = value.Width;
                *(int*)((byte*)_native + 16) = value.Height;
            }
        }
    }

    public unsafe System.Drawing.Color BackgroundColor
    {
        get
        {
            if (_native != null)
            {
                return Color.FromArgb(*(int*)((byte*)_native + 44));
            }

            return Color.Black;
        }
        set
        {
            if (_native != null)
            {
                *(int*)((byte*)_native + 44) = value.ToArgb();
            }
        }
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            a();
            return;
        }

        a();
    }

    public void Dispose()
    {
        DisposeCore(true);
        GC.SuppressFinalize(this);
    }
}
