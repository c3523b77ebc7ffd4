/*
 * Base for the annotation wrappers: it holds a pointer to a native annotation, plus alignment and
 * font values that callers can only read, and exposes the pointer through AnnotationHandle.
 * Dispose calls DisposeCore(true), which routes to ReleaseManaged. The false path routes to
 * ReleaseUnmanaged, and derived annotations chain into it from their own DisposeCore.
 */
using System;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Solbetec.Draw3d;

public partial class AnnotationBase : IDisposable
{
    protected unsafe NativeAnnotation* nativeAnnotation;
    private Alignments horizontalAlignment;
    private Alignments verticalAlignment;
    private Font font;

    private void ReleaseManaged()
    {
    }

    private void ReleaseUnmanaged()
    {
    }

    public Alignments HorizontalAlignment { get { return this.horizontalAlignment; } }

    public Alignments VerticalAlignment { get { return this.verticalAlignment; } }

    public Font Font { get { return this.font; } }

    /// <summary>
    /// Returns the stored pointer itself, so callers act on the same native object this wrapper
    /// holds.
    /// </summary>
    public unsafe NativeAnnotation* AnnotationHandle
    {
        get
        {
            return this.nativeAnnotation;
        }
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (!disposing)
        {
            this.ReleaseUnmanaged();
        }
        else
        {
            this.ReleaseManaged();
        }
    }

    public void Dispose()
    {
        this.DisposeCore(true);
        GC.SuppressFinalize(this);
    }
}
