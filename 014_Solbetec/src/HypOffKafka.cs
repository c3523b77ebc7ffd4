/*
 * Assigns running start and end values along the segments of a native chain record. Segment
 * lengths come either from each segment's stored length (grid reference) or from a length computed
 * for a process target. The mode last applied is recorded in the chain's flag word so that the
 * same mode is not applied twice in a row. Also copies polyline vertices, with optional per-vertex
 * values, into a ProcessSource, and counts segments from a native vector's two pointers.
 * NativeHolder allocates and constructs two native blocks and frees each raw block if its
 * construction throws.
 */
using System;
using System.Runtime.ExceptionServices;
using Solbetec.Geodetic;
using Solbetec.Geometry;
using Solbetec.QINSy.SharedFiles.Project;

internal partial class Module1
{
    /// <summary>
    /// Byte stride of one segment record, used both to index segments and to turn the vector's byte
    /// span into a count.
    /// </summary>
    private const int SegmentSize = 352;
    private const int ActiveOffset = 60;
    private const int SegmentsOffset = 68;
    private const int FlagsOffset = 100;
    private const int StoredLengthOffset = 144;
    private const int SegmentStartOffset = 64;
    private const int SegmentEndOffset = 72;

    private const int GridAppliedFlag = 0x1000;
    private const int BlockedFlag = 0x2000;
    private const int DefaultAppliedFlag = 0x4000;

    private const Solbetec.Cad.Attr VertexValueAttribute = (Solbetec.Cad.Attr)1987603824;

    internal static unsafe bool ApplyChainOffsets(ChainData* chain, ProcessTarget target, ProjectGlobalReference reference, ProjectGlobalReference targetReference)
    {
        byte* data = (byte*)chain;
        // An inactive chain is left untouched and reported as not updated.
        if (*(int*)(data + ActiveOffset) == 0)
        {
            return false;
        }

        int flags = *(int*)(data + FlagsOffset);
        if ((flags & BlockedFlag) != 0)
        {
            return false;
        }

        bool useGrid;
        // The default reference selects computed lengths and Grid selects stored lengths; any
        // other reference returns false with nothing written.
        if (reference == default(ProjectGlobalReference))
        {
            if ((flags & DefaultAppliedFlag) != 0)
            {
                return false;
            }
            useGrid = false;
        }
        else if (reference == ProjectGlobalReference.Grid)
        {
            if ((flags & GridAppliedFlag) != 0)
            {
                return false;
            }
            useGrid = true;
        }
        else
        {
            return false;
        }

        SegmentVector* segments = (SegmentVector*)(data + SegmentsOffset);
        int count = (int)GetElementCount(segments);

        // Forward walk: starts from the chain's start value and fills segments from first to last,
        // each starting where the previous one ended.
        if (!TestFlag(flags, 2))
        {
            double current = GetStartValue(chain, 0);
            bool ascending = TestFlag(*(int*)(data + FlagsOffset), 4);
            for (int i = 0; i < count; i++)
            {
                ChainSegment* segment = (ChainSegment*)((byte*)*(int*)(data + SegmentsOffset) + i * SegmentSize);
                double length = useGrid
                    ? *(double*)((byte*)segment + StoredLengthOffset)
                    : ComputeSegmentLength(segment, target);
                // With ascending set, start 100 and lengths 10 then 5 give segments 100→110 and
                // 110→115; without it they give 100→90 and 90→85.
                double next = ascending ? current + length : current - length;
                *(double*)((byte*)segment + SegmentStartOffset) = current;
                *(double*)((byte*)segment + SegmentEndOffset) = next;
                UpdateSegment(segment, false);
                current = next;
            }
        }
        else
        {
            double current = GetEndValue(chain, 2);
            bool ascending = TestFlag(*(int*)(data + FlagsOffset), 4);
            // Backward walk: starts from the chain's end value and fills segments from last to
            // first, so the last segment ends exactly at that value.
            for (int i = count - 1; i >= 0; i--)
            {
                ChainSegment* segment = (ChainSegment*)((byte*)*(int*)(data + SegmentsOffset) + i * SegmentSize);
                double length = useGrid
                    ? *(double*)((byte*)segment + StoredLengthOffset)
                    : ComputeSegmentLength(segment, target);
                // With ascending set, end 200 and a last length of 5 give 195→200, and the walk
                // continues from 195.
                double previous = ascending ? current - length : length + current;
                *(double*)((byte*)segment + SegmentStartOffset) = previous;
                *(double*)((byte*)segment + SegmentEndOffset) = current;
                UpdateSegment(segment, false);
                current = previous;
            }
        }

        // The two applied flags are kept mutually exclusive, so after a grid pass only a default
        // pass is accepted next, and the reverse.
        int updated = *(int*)(data + FlagsOffset);
        if (useGrid)
        {
            *(int*)(data + FlagsOffset) = updated & ~DefaultAppliedFlag | GridAppliedFlag;
        }
        else
        {
            *(int*)(data + FlagsOffset) = updated & ~GridAppliedFlag | DefaultAppliedFlag;
        }
        return true;
    }

    internal static ProcessSource CopyVertices(VertexPolyline polyline)
    {
        ProcessSource source = new ProcessSource();
        // The value array is indexed by vertex position, so it needs at least polyline.Count
        // entries.
        if (polyline.Attributes.HasAttribute(VertexValueAttribute))
        {
            double[] values = polyline.Attributes.GetDoubleValues(VertexValueAttribute);
            for (int i = 0; i < polyline.Count; i++)
            {
                source.AddVertexWithValue(new Vertex3D(polyline[i]), values[i]);
            }
        }
        else
        {
            for (int i = 0; i < polyline.Count; i++)
            {
                source.AddVertex(new Vertex3D(polyline[i]));
            }
        }
        return source;
    }

    internal static unsafe uint GetElementCount(SegmentVector* vector)
    {
        // The count is the byte distance from the pointer at offset 0 to the pointer at offset 4,
        // divided by the stride; for example, a 1056-byte span gives 3.
        return (uint)((*(int*)((byte*)vector + 4) - *(int*)vector) / SegmentSize);
    }
}

public class NativeStarter
{
    public static void RunStartup()
    {
        Module1.RunNativeStartup();
    }

    public NativeStarter()
    {
    }
}

public unsafe partial class NativeHolder : IDisposable
{
    private NativeHeader* headerBlock;
    private NativeBody* bodyBlock;

    public NativeHolder()
    {
        NativeHeader* header = (NativeHeader*)Module1.AllocateObject(24u);
        NativeHeader* constructedHeader;
        bool headerDone = false;
        try
        {
            // A null allocation leaves the field null instead of being constructed.
            constructedHeader = header != null ? Module1.ConstructHeader(header) : null;
            headerDone = true;
        }
        finally
        {
            // The raw memory is freed only when ConstructHeader threw, since headerDone is set
            // only after it returns.
            if (!headerDone)
            {
                Module1.FreeObject(header);
            }
        }
        headerBlock = constructedHeader;

        NativeBody* body = (NativeBody*)Module1.AllocateObject(104u);
        NativeBody* constructedBody;
        bool bodyDone = false;
        try
        {
            constructedBody = body != null ? Module1.ConstructBody(body) : null;
            bodyDone = true;
        }
        finally
        {
            if (!bodyDone)
            {
                // When body construction throws, the raw body is passed to ReleaseBlock through
                // InvokeCleanup, while headerBlock stays assigned.
                Module1.InvokeCleanup(&Module1.ReleaseBlock, body);
            }
        }
        bodyBlock = constructedBody;
    }

    private void DisposeNative()
    {
        FreeNative();
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose2(bool disposing)
    {
        FreeNative();
    }

    public void Dispose()
    {
        // Dispose2 calls FreeNative whatever the value of disposing.
        Dispose2(true);
        GC.SuppressFinalize(this);
    }
}
