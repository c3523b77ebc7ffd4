/*
 * An AnnotationBase whose constructor casts a line-annotation pointer to the base annotation
 * pointer type. Its DisposeCore releases its own part first and then hands the same flag to the
 * base inside a finally block.
 */
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public class LineAnnotation : AnnotationBase
{
    public unsafe LineAnnotation(NativeLineAnnotation* annotation) : base((NativeAnnotation*)annotation)
    {
    }

    private void ReleaseManaged()
    {
    }

    private void ReleaseUnmanaged()
    {
    }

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
                // Runs even if ReleaseUnmanaged throws, so base cleanup is not skipped.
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
