/*
 * Grid walker that passes every row it receives in VisitSample to the native row processing and
 * leaves disposal to its base class.
 */
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public partial class SafeGridHandle2 : SoundingGridWalker
{
    public SafeGridHandle2(SoundingGridDocument grid) : base(grid)
    {
    }

    protected override unsafe void VisitSample(NativeRowHandle* row)
    {
        Module1.ProcessRow(row);
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        base.DisposeCore(disposing);
    }
}
