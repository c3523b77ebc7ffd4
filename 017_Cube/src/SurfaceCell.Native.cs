using Solbetec.Grid.Cube;

public unsafe partial class SurfaceCell
{
    /// <summary>
    /// Reads the CUBE surface of the grid context cell by cell: each IsValid moves to the next
    /// cell that holds a depth.
    /// </summary>
    public SurfaceCell(GridContext gridContext)
    {
        SetContext(gridContext);
        record = (SurfaceRecord*)Crt.malloc((uint)sizeof(SurfaceRecord));
        queue = (CellQueue*)Crt.malloc((uint)sizeof(CellQueue));
        data = Utils.SurfaceData_New(gridContext);
    }

    private void Release()
    {
        if (data != null)
        {
            Utils.SurfaceData_Delete(data);
            data = null;
        }
        if (queue != null)
        {
            StdVector.Free(queue);
            Crt.free(queue);
            queue = null;
        }
        Crt.free(record);
        record = null;
    }
}
