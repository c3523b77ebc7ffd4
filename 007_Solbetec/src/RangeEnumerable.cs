/*
 * Walks the rows of a sounding-grid document through a native sampler created in the constructor.
 * MoveTo configures that sampler at the lowest level of detail with the current sorted and closed
 * flags, loads the requested row into a native row handle, and then reads it. GetEnumerator hands
 * the sampler, the current row handle and the last loaded index to a RangeEnumerator. Column and
 * row counts are read from fixed byte offsets inside the sampler's memory.
 */
#region Using Directives
using System;
using System.Collections;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

using Solbetec.SharedFiles.SoundingGrid;

#endregion

public unsafe partial class RangeEnumerable : IEnumerable, IDisposable
{
    private NativeGridHandle reader;
    private bool isAtEnd;
    private bool isSorted;
    private bool isClosed;
    private int currentRow;
    private int lastIndex;
    private NativeSampler* buffer;
    private NativeRowHandle* cursor;

    public RangeEnumerable(SoundingGridDocument document)
    {
        this.reader = document.GridHandle;
        this.isAtEnd = false;
        this.isSorted = false;
        this.isClosed = false;
        this.currentRow = -1;

        // Reserves 128 bytes for the sampler. If the allocation returns null, no sampler is
        // initialised and buffer stays null.
        NativeSampler* memory = (NativeSampler*)Module1.Allocate(128u);
        NativeSampler* sampler = null;
        bool created = false;

        try
        {
            if (memory != null)
            {
                sampler = Module1.InitializeSampler(memory, document.GridHandle.GetPointer());
            }

            created = true;
        }
        finally
        {
            // The raw memory is freed only when initialisation throws; on success the sampler
            // pointer is kept in buffer.
            if (!created)
            {
                Module1.Free((void*)memory);
            }
        }

        this.buffer = sampler;
        this.cursor = null;
    }

    private void ReleaseManaged()
    {
        this.ReleaseNative();
    }

    public virtual IEnumerator GetEnumerator()
    {
        // Passes the pointer values current at this call. cursor is null and lastIndex is 0 until
        // a LoadRow succeeds.
        return new RangeEnumerator(this.buffer, this.cursor, this.lastIndex);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool MoveTo(int index)
    {
        bool closed = this.isClosed;
        bool sorted = this.isSorted;

        // The sampler is reconfigured on every call, so a change to IsSorted takes effect at the
        // next MoveTo.
        Module1.ConfigureSampler(this.buffer, SoundingGridConversions.ToLodIndex(SoundingGridLevelOfDetail.Lowest), sorted, closed);

        if (!this.LoadRow(index))
        {
            return false;
        }

        return this.ReadCurrent();
    }

    public int ColumnCount
    {
        get
        {
            // Bytes 24 to 27 of the sampler block hold the column count, and bytes 28 to 31 hold
            // the row count.
            return *(int*)((byte*)this.buffer + 24);
        }
    }

    public int RowCount
    {
        get
        {
            return *(int*)((byte*)this.buffer + 28);
        }
    }

    public bool IsSorted
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            return this.isSorted;
        }
        [param: MarshalAs(UnmanagedType.U1)]
        set
        {
            this.isSorted = value;
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    private bool LoadRow(int index)
    {
        try
        {
            // The index is cast to uint, so -1 becomes 4294967295 when it reaches GetRow.
            NativeRowHandle* row = Module1.GetRow(this.reader.GetPointer(), (uint)index);
            this.cursor = row;
            Module1.ResetRow(row);

            // The row is reset, sized to ColumnCount and filled from column 0 across every column.
            // lastIndex is recorded only after all of these steps succeed.
            Module1.ResizeRow(this.cursor, this.ColumnCount);
            Module1.FillRow(this.cursor, 0, this.ColumnCount);

            this.lastIndex = index;
            return true;
        }
        catch (Exception e)
        {
            // Any exception is printed to the console and reported as false. cursor may already
            // point at the new row if a later step threw.
            Console.WriteLine(e.Message);
            Console.WriteLine(e.InnerException);
            return false;
        }
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose6([MarshalAs(UnmanagedType.U1)] bool fDisposing)
    {
        // Both paths end in ReleaseNative, because the managed path only forwards to it.
        if (fDisposing)
        {
            this.ReleaseManaged();
        }
        else
        {
            this.ReleaseNative();
        }
    }

    public void Dispose()
    {
        this.Dispose6(true);
        GC.SuppressFinalize(this);
    }
}
