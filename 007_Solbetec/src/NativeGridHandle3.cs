/*
 * Owns a native grid object built in 152 bytes of native memory around the document's grid handle,
 * and closes and frees that object on Dispose.
 */
using System;

public unsafe class NativeGridHandle3 : IDisposable
{
    private SoundingGridDocument _grid;
    private NativeGrid* _native;

    public NativeGridHandle3(SoundingGridDocument grid)
    {
        _grid = grid;
        NativeGrid* memory = (NativeGrid*)Module1.AllocateNative(152u);
        NativeGrid* native;
        bool constructed = false;
        try
        {
            if (memory != null)
            {
                native = Module1.ConstructNativeGrid(memory, grid.GridHandle.GetPointer());
            }
            else
            {
                native = null;
            }
            // constructed becomes true only after construction returns, so if ConstructNativeGrid
            // throws, the finally block frees the raw memory before the exception leaves the
            // constructor.
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                Module1.FreeNative((void*)memory);
            }
        }
        _native = native;
    }

    public TimedSample Sample
    {
        // Each read returns a new default TimedSample.
        get { return new TimedSample(); }
        set { }
    }

    /// <summary>Destroys and frees the grid handle the constructor made, once.</summary>
    protected virtual void Dispose16(bool disposing)
    {
        if (_native != null)
        {
            GridEngine.Close(_native);
            Module1.FreeNative((void*)_native);
            _native = null;
        }
    }

    public void Dispose()
    {
        Dispose16(true);
        GC.SuppressFinalize(this);
    }
}
