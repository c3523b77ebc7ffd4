// The native entry points that this part's managed wrappers call: heap objects and CAD attributes
// are written here; the grid engine, the QPD data access, the QTM model and the sample surface go to
// their stand-ins (stubs/007_Solbetec/GridEngine.cs, QpdEngine.cs, QtmEngine.cs, NativeEngine.cs).
using System;

/// <summary>What a grid's VoidGridArrays clears.</summary>
public enum ProcessFlags
{
    /// <summary>
    /// VoidGridArrays passes these flags unchanged to GridEngine.VoidGridArrays. AllLayers is the
    /// enum's only member and has the value 1, so a zero ProcessFlags names no member.
    /// </summary>
    AllLayers = 1
}

/// <summary>The emptiness of a QTM model: None when it holds points.</summary>
public enum NativeStatus
{
    /// <summary>
    /// GetEmptyState yields None when QtmEngine.IsEmpty reports false and Empty when it reports
    /// true. None is 0, so a NativeStatus left at its default reads as a model that holds points.
    /// </summary>
    None = 0,
    Empty = 1
}

internal unsafe partial class Module1
{
    // ---- heap objects ----------------------------------------------------------------------------

    internal static void* AllocateObject(uint size)
    {
        // A block from operator new must go back through DeleteObject. Allocate and AllocateNative
        // give malloc blocks, which belong in Free or FreeNative. Mixing the two pairs breaks the
        // C runtime's heap rules.
        return Crt.operator_new(size);
    }

    internal static void DeleteObject(void* block)
    {
        Crt.operator_delete(block);
    }

    internal static void* Allocate(uint size)
    {
        // Allocate and AllocateNative make the same malloc call, and Free and FreeNative make the
        // same free call. A block from either allocator may therefore be released by either free.
        return Crt.malloc(size);
    }

    internal static void Free(void* block)
    {
        Crt.free(block);
    }

    internal static void* AllocateNative(uint size)
    {
        return Crt.malloc(size);
    }

    internal static void FreeNative(void* block)
    {
        Crt.free(block);
    }

    // ---- CAD attributes: a block holds a pointer to [count][capacity] and 16-byte entries of key
    // +0, kind +4 (0 int, 1 float, 2 string) and value +8 (for a string, a std::string pointer) -----

    private static byte* FindAttribute(NativeAttributeBlock* block, int key)
    {
        // A block's first word is a 32-bit pointer to its table, read as an int. A null table
        // means the block holds no attributes, so every lookup misses.
        byte* table = (byte*)*(int*)block;
        if (table == null)
            return null;
        // The count is the table's word at +0. The capacity word at +4 is passed over, because
        // entries start at +8.
        int count = *(int*)table;
        for (int i = 0; i < count; i++)
        {
            // Entry i lies 8 + 16 * i bytes into the table, so i = 2 sits at +40. Its key is the
            // entry's first int.
            byte* entry = table + 8 + i * 16;
            // The first entry with a matching key wins. A later entry with the same key is never
            // returned.
            if (*(int*)entry == key)
                return entry;
        }
        return null;
    }

    internal static bool HasAttribute(NativeAttributeBlock* block, int key)
    {
        // False both for a missing key and for a block whose table pointer is null.
        return FindAttribute(block, key) != null;
    }

    /// <summary>The attribute's value; null when the block does not hold it.</summary>
    internal static void* GetAttribute(NativeAttributeBlock* block, int key)
    {
        byte* entry = FindAttribute(block, key);
        // The result points at the entry's value slot at +8. For kinds 0 and 1 that slot holds the
        // number itself; for kind 2 it holds the std::string pointer. AsInt or AsFloat then read
        // it.
        return entry == null ? null : entry + 8;
    }

    internal static int AttributeKind(NativeAttributeBlock* block, int key)
    {
        byte* entry = FindAttribute(block, key);
        // Returns the kind word at +4, or -1 for a missing key, so a caller can tell absence from
        // kind 0. A float attribute, for example, gives 1.
        return entry == null ? -1 : *(int*)(entry + 4);
    }

    internal static int* AsInt(void* value)
    {
        // Only reinterprets the pointer and does no kind check, so check AttributeKind first: a
        // float's bits read as an int give a meaningless number. A null pointer in gives a null
        // pointer out.
        return (int*)value;
    }

    internal static float* AsFloat(void* value)
    {
        return (float*)value;
    }

    // ---- grid engine -------------------------------------------------------------------------------

    internal static bool a(NativeGrid* grid) => GridEngine.IsValid(grid);

    internal static bool b(NativeGrid* grid) => GridEngine.IsLoaded(grid);

    internal static void c(NativeGrid* grid) => GridEngine.Reset(grid);

    internal static void g(NativeGrid* grid) => GridEngine.Flush(grid);

    internal static int f(NativeGrid* grid) => GridEngine.GetCount(grid);

    internal static uint j(NativeGrid* grid) => GridEngine.GetRowCount(grid);

    /// <summary>
    /// The overloads of a differ only in parameter types. A bool after the grid sets the lock, a
    /// uint selects a layer and an int reads a resolution, so the argument's type at the call site
    /// decides which engine call runs.
    /// </summary>
    internal static void a(NativeGrid* grid, bool locked) => GridEngine.SetLocked(grid, locked);

    internal static bool a(NativeGrid* grid, uint layer) => GridEngine.SelectLayer(grid, layer);

    internal static int a(NativeGrid* grid, uint layer, int option) => GridEngine.FindLayer(grid, layer, option);

    /// <summary>
    /// An int literal, as in a(grid, 2), binds here and returns a resolution as a double. Reaching
    /// SelectLayer needs a uint argument such as 2u.
    /// </summary>
    internal static double a(NativeGrid* grid, int level) => GridEngine.GetResolution(grid, level);

    internal static uint GetLayerCount(NativeGrid* grid) => GridEngine.GetLayerCount(grid);

    internal static uint GetTileCount(NativeGrid* grid) => GridEngine.GetTileCount(grid);

    internal static double GetNormedTileSize(NativeGrid* grid, int level) => GridEngine.GetNormedTileSize(grid, level);

    /// <summary>
    /// The grid is built from source in memory the caller supplies, and later calls take the
    /// returned pointer. The sampler, builder, partition, region checker and index constructors
    /// below take caller memory the same way.
    /// </summary>
    internal static NativeGrid* ConstructNativeGrid(NativeGrid* memory, NativeGrid* source) => GridEngine.ConstructNativeGrid(memory, source);

    internal static void VoidGridArrays(NativeGrid* grid, ProcessFlags flags) => GridEngine.VoidGridArrays(grid, flags);

    internal static NativeRowHandle* GetRow(NativeGrid* grid, uint row) => GridEngine.GetRow(grid, row);

    internal static void ResetRow(NativeRowHandle* row) => GridEngine.ResetRow(row);

    internal static void SetRowMode(NativeRowHandle* row, int mode) => GridEngine.SetRowMode(row, mode);

    internal static void ProcessRow(NativeRowHandle* row) => GridEngine.ProcessRow(row);

    internal static void ResizeRow(NativeRowHandle* row, int columns) => GridEngine.ResizeRow(row, columns);

    internal static void FillRow(NativeRowHandle* row, int first, int count) => GridEngine.FillRow(row, first, count);

    internal static double ReadCellValue(NativeRowHandle* rows, byte* rowStart, int column) => GridEngine.ReadCellValue(rows, rowStart, column);

    internal static NativeSampler* ConstructSampler(NativeSampler* memory, NativeGrid* grid) => GridEngine.ConstructSampler(memory, grid);

    /// <summary>
    /// Makes the same engine call as ConstructSampler, so the two names are interchangeable.
    /// </summary>
    internal static NativeSampler* InitializeSampler(NativeSampler* memory, NativeGrid* grid) => GridEngine.ConstructSampler(memory, grid);

    internal static void ConfigureSampler(NativeSampler* sampler, int level, bool sorted, bool closed) => GridEngine.ConfigureSampler(sampler, level, sorted, closed);

    internal static NativeGridBuilder* ConstructGridBuilder(NativeGridBuilder* memory, NativeGrid* grid) => GridEngine.ConstructGridBuilder(memory, grid);

    internal static bool BuildGrid(NativeGridBuilder* builder, int layer, NativeGrid.GridBounds* bounds) => GridEngine.BuildGrid(builder, layer, bounds);

    internal static void DestroyGridBuilder(NativeGridBuilder* builder) => GridEngine.DestroyGridBuilder(builder);

    internal static NativeGridHandle4* ConstructPartition(NativeGridHandle4* memory) => GridEngine.ConstructPartition(memory);

    internal static bool WritePartition(NativeGridHandle4* partition, NativeGrid* grid, int layer) => GridEngine.WritePartition(partition, grid, layer);

    internal static void AddPartition(NativeGridHandle4* target, NativeGridHandle4* partition) => GridEngine.AddPartition(target, partition);

    internal static RegionCheckerNative* ConstructRegionChecker(RegionCheckerNative* memory, NativeGrid* grid) => GridEngine.ConstructRegionChecker(memory, grid);

    internal static GridIndexNative* ConstructGridIndex(GridIndexNative* memory, NativeGrid* grid, int option, int level) => GridEngine.ConstructGridIndex(memory, grid, option, level);

    internal static void DestroyGridIndex(GridIndexNative* index) => GridEngine.DestroyGridIndex(index);

    // ---- QTM model ---------------------------------------------------------------------------------

    internal static bool IsOpen(NativeGridHandle2* model) => QtmEngine.IsOpen(model);

    /// <summary>
    /// Turns the engine's boolean into a NativeStatus, so callers compare against Empty instead of
    /// testing a bool.
    /// </summary>
    internal static NativeStatus GetEmptyState(NativeGridHandle2* model) => QtmEngine.IsEmpty(model) ? NativeStatus.Empty : NativeStatus.None;

    internal static void SetReadOnly(NativeGridHandle2* model, bool readOnly) => QtmEngine.SetReadOnly(model, readOnly);

    internal static int ContainsPoint(NativeGridHandle2* model, double x, double y, double z, short layer) => QtmEngine.ContainsPoint(model, x, y, z, layer);

    /// <summary>
    /// A model handle from OpenModel ends here, through the same QtmEngine.Close call.
    /// </summary>
    internal static void DestroyGridHandle(NativeGridHandle2* model) => QtmEngine.Close(model);

    // ---- QPD data ------------------------------------------------------------------------------------

    internal static bool IsEmpty(NativeSystemData* system) => QpdEngine.IsEmpty(system);

    /// <summary>
    /// GetModuleRecord, b and GetGridSurface all make the same QpdEngine.GetModuleRecord call. For
    /// one system and index, all three therefore return the same record.
    /// </summary>
    internal static ModuleRecord* GetModuleRecord(NativeSystemData* system, int index) => QpdEngine.GetModuleRecord(system, index);

    internal static ModuleRecord* b(NativeSystemData* system, int index) => QpdEngine.GetModuleRecord(system, index);

    internal static ModuleRecord* GetGridSurface(NativeSystemData* system, int index) => QpdEngine.GetModuleRecord(system, index);

    /// <summary>
    /// Takes a record from any of those three calls and returns its sounding count through
    /// QpdEngine.GetSoundingCount.
    /// </summary>
    internal static int dbh(ModuleRecord* module) => QpdEngine.GetSoundingCount(module);

    // ---- sample surface --------------------------------------------------------------------------

    internal static void AddSurfaceSample(NativeSurface* surface, double x, double y, double z, double value, double sigma, double weight) => NativeEngine.AddSurfaceSample(surface, x, y, z, value);

    /// <summary>
    /// A point is stored as a sample whose value is its own z coordinate: (10, 20, -5) goes in with
    /// the value -5.
    /// </summary>
    internal static void AddSurfacePoint(NativeSurface* surface, double x, double y, double z, double sigma, double weight) => NativeEngine.AddSurfaceSample(surface, x, y, z, z);

    internal static double GetSurfaceTotal(NativeSurface* surface) => NativeEngine.GetSurfaceTotal(surface);

    /// <summary>
    /// The surface is read by x and y alone. EvaluateSurface makes this same call, so both return
    /// the same number for one position.
    /// </summary>
    internal static double GetSurfaceValueAt(NativeSurface* surface, double x, double y) => NativeEngine.GetSurfaceValueAt(surface, x, y);

    internal static double GetSurfaceMinimum(NativeSurface* surface, int component) => NativeEngine.GetSurfaceMinimum(surface, component);

    internal static double GetSurfaceMaximum(NativeSurface* surface, int component) => NativeEngine.GetSurfaceMaximum(surface, component);

    internal static double EvaluateSurface(NativeSurface* surface, double x, double y, double z) => NativeEngine.GetSurfaceValueAt(surface, x, y);

    internal static void FlushSurface(NativeSurface* surface) => NativeEngine.FlushSurface(surface);
}
