// Stand-in for the native half's engines, which the first commit does not hold and which would
// outgrow their callers: the layered level-of-detail sounding grid engine and its file format, the
// QPD data access, the QTM triangle model and the sample surface. Each entry point that Module1
// hands on stands here with its signature; its work is the part's grid and QPD jobs (issues 16 and
// 17), and until then it reports that the engine cannot do it.
using System;

internal static unsafe class NativeEngine
{
    internal static NotSupportedException Pending(string what)
    {
        return new NotSupportedException(what + ": the native engine stand-in does not do this yet");
    }

    internal static bool IsValid(NativeGrid* grid)
    {
        throw Pending("IsValid");
    }

    internal static bool IsLoaded(NativeGrid* grid)
    {
        throw Pending("IsLoaded");
    }

    internal static void Reset(NativeGrid* grid)
    {
        throw Pending("Reset");
    }

    internal static void Flush(NativeGrid* grid)
    {
        throw Pending("Flush");
    }

    internal static int GetCount(NativeGrid* grid)
    {
        throw Pending("GetCount");
    }

    internal static uint GetRowCount(NativeGrid* grid)
    {
        throw Pending("GetRowCount");
    }

    internal static void SetLocked(NativeGrid* grid, bool locked)
    {
        throw Pending("SetLocked");
    }

    internal static bool SelectLayer(NativeGrid* grid, uint layer)
    {
        throw Pending("SelectLayer");
    }

    internal static int FindLayer(NativeGrid* grid, uint layer, int option)
    {
        throw Pending("FindLayer");
    }

    internal static double GetResolution(NativeGrid* grid, int level)
    {
        throw Pending("GetResolution");
    }

    internal static uint GetLayerCount(NativeGrid* grid)
    {
        throw Pending("GetLayerCount");
    }

    internal static uint GetTileCount(NativeGrid* grid)
    {
        throw Pending("GetTileCount");
    }

    internal static double GetNormedTileSize(NativeGrid* grid, int level)
    {
        throw Pending("GetNormedTileSize");
    }

    internal static NativeGrid* ConstructNativeGrid(NativeGrid* memory, NativeGrid* source)
    {
        throw Pending("ConstructNativeGrid");
    }

    internal static void VoidGridArrays(NativeGrid* grid, ProcessFlags flags)
    {
        throw Pending("VoidGridArrays");
    }

    internal static NativeRowHandle* GetRow(NativeGrid* grid, uint row)
    {
        throw Pending("GetRow");
    }

    internal static void ResetRow(NativeRowHandle* row)
    {
        throw Pending("ResetRow");
    }

    internal static void SetRowMode(NativeRowHandle* row, int mode)
    {
        throw Pending("SetRowMode");
    }

    internal static void ProcessRow(NativeRowHandle* row)
    {
        throw Pending("ProcessRow");
    }

    internal static void ResizeRow(NativeRowHandle* row, int columns)
    {
        throw Pending("ResizeRow");
    }

    internal static void FillRow(NativeRowHandle* row, int first, int count)
    {
        throw Pending("FillRow");
    }

    internal static double ReadCellValue(NativeRowHandle* rows, byte* rowStart, int column)
    {
        throw Pending("ReadCellValue");
    }

    internal static NativeSampler* ConstructSampler(NativeSampler* memory, NativeGrid* grid)
    {
        throw Pending("ConstructSampler");
    }

    internal static void ConfigureSampler(NativeSampler* sampler, int level, bool sorted, bool closed)
    {
        throw Pending("ConfigureSampler");
    }

    internal static NativeGridBuilder* ConstructGridBuilder(NativeGridBuilder* memory, NativeGrid* grid)
    {
        throw Pending("ConstructGridBuilder");
    }

    internal static bool BuildGrid(NativeGridBuilder* builder, int layer, NativeGrid.GridBounds* bounds)
    {
        throw Pending("BuildGrid");
    }

    internal static void DestroyGridBuilder(NativeGridBuilder* builder)
    {
        throw Pending("DestroyGridBuilder");
    }

    internal static NativeGridHandle4* ConstructPartition(NativeGridHandle4* memory)
    {
        throw Pending("ConstructPartition");
    }

    internal static bool WritePartition(NativeGridHandle4* partition, NativeGrid* grid, int layer)
    {
        throw Pending("WritePartition");
    }

    internal static void AddPartition(NativeGridHandle4* target, NativeGridHandle4* partition)
    {
        throw Pending("AddPartition");
    }

    internal static RegionCheckerNative* ConstructRegionChecker(RegionCheckerNative* memory, NativeGrid* grid)
    {
        throw Pending("ConstructRegionChecker");
    }

    internal static GridIndexNative* ConstructGridIndex(GridIndexNative* memory, NativeGrid* grid, int option, int level)
    {
        throw Pending("ConstructGridIndex");
    }

    internal static void DestroyGridIndex(GridIndexNative* index)
    {
        throw Pending("DestroyGridIndex");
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
        throw Pending("ContainsPoint");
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
