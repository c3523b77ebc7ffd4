// Stand-in for the native half's engines, which the first commit does not hold and which would
// outgrow their callers: the layered level-of-detail sounding grid engine and its file format, the
// QPD data access, the QTM triangle model and the sample surface. Each entry point that Module1
// hands on stands here with its signature and goes to the stand-in that does its work
// (GridEngine.cs, QpdEngine.cs, QtmEngine.cs); the sample surface, which nothing constructs,
// reports that it is not done.
using System;

internal static unsafe class NativeEngine
{
    internal static NotSupportedException Pending(string what)
    {
        return new NotSupportedException(what + ": the native engine stand-in does not do this yet");
    }

    internal static bool IsValid(NativeGrid* grid)
    {
        return GridEngine.IsValid(grid);
    }

    internal static bool IsLoaded(NativeGrid* grid)
    {
        return GridEngine.IsLoaded(grid);
    }

    internal static void Reset(NativeGrid* grid)
    {
        GridEngine.Reset(grid);
    }

    internal static void Flush(NativeGrid* grid)
    {
        GridEngine.Flush(grid);
    }

    internal static int GetCount(NativeGrid* grid)
    {
        return GridEngine.GetCount(grid);
    }

    internal static uint GetRowCount(NativeGrid* grid)
    {
        return GridEngine.GetRowCount(grid);
    }

    internal static void SetLocked(NativeGrid* grid, bool locked)
    {
        GridEngine.SetLocked(grid, locked);
    }

    internal static bool SelectLayer(NativeGrid* grid, uint layer)
    {
        return GridEngine.SelectLayer(grid, layer);
    }

    internal static int FindLayer(NativeGrid* grid, uint layer, int option)
    {
        return GridEngine.FindLayer(grid, layer, option);
    }

    internal static double GetResolution(NativeGrid* grid, int level)
    {
        return GridEngine.GetResolution(grid, level);
    }

    internal static uint GetLayerCount(NativeGrid* grid)
    {
        return GridEngine.GetLayerCount(grid);
    }

    internal static uint GetTileCount(NativeGrid* grid)
    {
        return GridEngine.GetTileCount(grid);
    }

    internal static double GetNormedTileSize(NativeGrid* grid, int level)
    {
        return GridEngine.GetNormedTileSize(grid, level);
    }

    internal static NativeGrid* ConstructNativeGrid(NativeGrid* memory, NativeGrid* source)
    {
        return GridEngine.ConstructNativeGrid(memory, source);
    }

    internal static void VoidGridArrays(NativeGrid* grid, ProcessFlags flags)
    {
        GridEngine.VoidGridArrays(grid, flags);
    }

    internal static NativeRowHandle* GetRow(NativeGrid* grid, uint row)
    {
        return GridEngine.GetRow(grid, row);
    }

    internal static void ResetRow(NativeRowHandle* row)
    {
        GridEngine.ResetRow(row);
    }

    internal static void SetRowMode(NativeRowHandle* row, int mode)
    {
        GridEngine.SetRowMode(row, mode);
    }

    internal static void ProcessRow(NativeRowHandle* row)
    {
        GridEngine.ProcessRow(row);
    }

    internal static void ResizeRow(NativeRowHandle* row, int columns)
    {
        GridEngine.ResizeRow(row, columns);
    }

    internal static void FillRow(NativeRowHandle* row, int first, int count)
    {
        GridEngine.FillRow(row, first, count);
    }

    internal static double ReadCellValue(NativeRowHandle* rows, byte* rowStart, int column)
    {
        return GridEngine.ReadCellValue(rows, rowStart, column);
    }

    internal static NativeSampler* ConstructSampler(NativeSampler* memory, NativeGrid* grid)
    {
        return GridEngine.ConstructSampler(memory, grid);
    }

    internal static void ConfigureSampler(NativeSampler* sampler, int level, bool sorted, bool closed)
    {
        GridEngine.ConfigureSampler(sampler, level, sorted, closed);
    }

    internal static NativeGridBuilder* ConstructGridBuilder(NativeGridBuilder* memory, NativeGrid* grid)
    {
        return GridEngine.ConstructGridBuilder(memory, grid);
    }

    internal static bool BuildGrid(NativeGridBuilder* builder, int layer, NativeGrid.GridBounds* bounds)
    {
        return GridEngine.BuildGrid(builder, layer, bounds);
    }

    internal static void DestroyGridBuilder(NativeGridBuilder* builder)
    {
        GridEngine.DestroyGridBuilder(builder);
    }

    internal static NativeGridHandle4* ConstructPartition(NativeGridHandle4* memory)
    {
        return GridEngine.ConstructPartition(memory);
    }

    internal static bool WritePartition(NativeGridHandle4* partition, NativeGrid* grid, int layer)
    {
        return GridEngine.WritePartition(partition, grid, layer);
    }

    internal static void AddPartition(NativeGridHandle4* target, NativeGridHandle4* partition)
    {
        GridEngine.AddPartition(target, partition);
    }

    internal static RegionCheckerNative* ConstructRegionChecker(RegionCheckerNative* memory, NativeGrid* grid)
    {
        return GridEngine.ConstructRegionChecker(memory, grid);
    }

    internal static GridIndexNative* ConstructGridIndex(GridIndexNative* memory, NativeGrid* grid, int option, int level)
    {
        return GridEngine.ConstructGridIndex(memory, grid, option, level);
    }

    internal static void DestroyGridIndex(GridIndexNative* index)
    {
        GridEngine.DestroyGridIndex(index);
    }

    internal static bool IsOpen(NativeGridHandle2* model)
    {
        return QtmEngine.IsOpen(model);
    }

    internal static NativeStatus GetEmptyState(NativeGridHandle2* model)
    {
        return QtmEngine.IsEmpty(model) ? NativeStatus.Empty : NativeStatus.None;
    }

    internal static void SetReadOnly(NativeGridHandle2* model, bool readOnly)
    {
        QtmEngine.SetReadOnly(model, readOnly);
    }

    internal static int ContainsPoint(NativeGridHandle2* model, double x, double y, double z, short layer)
    {
        return QtmEngine.ContainsPoint(model, x, y, z, layer);
    }

    internal static void DestroyModel(NativeGridHandle2* model)
    {
        QtmEngine.Close(model);
    }

    internal static bool IsEmpty(NativeSystemData* system)
    {
        return QpdEngine.IsEmpty(system);
    }

    internal static ModuleRecord* GetModuleRecord(NativeSystemData* system, int index)
    {
        return QpdEngine.GetModuleRecord(system, index);
    }

    internal static int GetElementCount(ModuleRecord* module)
    {
        return QpdEngine.GetSoundingCount(module);
    }

    internal static void AddSurfaceSample(NativeSurface* surface, double x, double y, double z, double value)
    {
        throw Pending("AddSurfaceSample");
    }

    internal static double GetSurfaceTotal(NativeSurface* surface)
    {
        throw Pending("GetSurfaceTotal");
    }

    internal static double GetSurfaceValueAt(NativeSurface* surface, double x, double y)
    {
        throw Pending("GetSurfaceValueAt");
    }

    internal static double GetSurfaceMinimum(NativeSurface* surface, int component)
    {
        throw Pending("GetSurfaceMinimum");
    }

    internal static double GetSurfaceMaximum(NativeSurface* surface, int component)
    {
        throw Pending("GetSurfaceMaximum");
    }

    internal static void FlushSurface(NativeSurface* surface)
    {
        throw Pending("FlushSurface");
    }
}
