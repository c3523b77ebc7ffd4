/*
 * Drives a write of one value over an area into a sounding grid, one layer at a time, and refuses
 * with false when the grid is read-only. WriteColumns calls WriteColumn once for each layer index
 * the native grid reports, and disposal has no cleanup of its own.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Solbetec.Geometry;

public partial class ColumnWriter : IDisposable
{
    private SoundingGridDocument _grid;
    private unsafe NativeSampler* _sampler;

    public ColumnWriter(SoundingGridDocument grid)
    {
        _grid = grid;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool WriteColumns(Entity area, double value)
    {
        if (_grid.IsReadOnly())
        {
            return false;
        }
        // The layer count is fetched from the native grid on every iteration, so it is read again
        // after each WriteColumn call.
        for (int layer = 0; layer < (int)Module1.GetLayerCount(_grid.GridHandle.GetPointer()); layer++)
        {
            WriteColumn(area, layer, value);
        }
        return true;
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose27([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
    }

    public void Dispose()
    {
        Dispose27(true);
        GC.SuppressFinalize(this); // Inhibits callback to finalizer
    }
}
