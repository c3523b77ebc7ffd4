// Stand-in for the native sounding grid engine of 007's native half, which would outgrow its
// callers: layered, level-of-detail grid files. A grid is a cell size, an origin and layers; each
// layer keeps, per cell, the statistics of the soundings given to it (count, sum and sum of
// squares, shallowest and deepest value with their place in the cell, flags, quality, time).
// A coarser level of detail joins 2, 4, 8, 16 or 64 cells a side when it is read. The grid is kept
// in a plain binary file that the engine writes and reads back. Its native handles (grid, row,
// sampler, partition, builder, region checker, index) are Crt blocks whose first int names the
// managed object behind them; the fields the wrappers read at fixed offsets are kept up to date.
using System;
using System.Collections.Generic;
using System.IO;
using Solbetec.Geometry;
using Solbetec.SharedFiles.SoundingGrid;

/// <summary>The statistics of the soundings of one cell.</summary>
public class GridCell
{
    /// <summary>1 for a measured cell, 4 for an interpolated one.</summary>
    public byte Flags = 1;
    public int Count;
    public double Sum, Sum2;
    public double Minimum = double.NaN, Maximum = double.NaN;
    /// <summary>Where in the cell the minimum and maximum lie, in 256 steps from the lower left.</summary>
    public byte XMin, YMin, XMax, YMax;
    public byte Quality;
    /// <summary>Days since 1000-01-01 (the unit the fill operations hand in); 0 for none.</summary>
    public double Time;

    public void Add(double z, byte fx, byte fy, byte quality, double time)
    {
        Count++;
        Sum += z;
        Sum2 += z * z;
        if (!(z >= Minimum))
        {
            Minimum = z;
            XMin = fx;
            YMin = fy;
        }
        if (!(z <= Maximum))
        {
            Maximum = z;
            XMax = fx;
            YMax = fy;
        }
        Quality = System.Math.Max(Quality, quality);
        Time = System.Math.Max(Time, time);
    }

    /// <summary>Adds another cell's soundings; positions are given within this cell.</summary>
    public void Join(GridCell other, byte xMin, byte yMin, byte xMax, byte yMax)
    {
        Count += other.Count;
        Sum += other.Sum;
        Sum2 += other.Sum2;
        if (!(other.Minimum >= Minimum))
        {
            Minimum = other.Minimum;
            XMin = xMin;
            YMin = yMin;
        }
        if (!(other.Maximum <= Maximum))
        {
            Maximum = other.Maximum;
            XMax = xMax;
            YMax = yMax;
        }
        Quality = System.Math.Max(Quality, other.Quality);
        Time = System.Math.Max(Time, other.Time);
        Flags = Flags == 1 || other.Flags == 1 ? (byte)1 : other.Flags;
    }

    public GridCell Copy()
    {
        return (GridCell)MemberwiseClone();
    }

    public double Value(SoundingGridAttribute attribute)
    {
        double mean = Sum / Count;
        switch (attribute)
        {
            case SoundingGridAttribute.Count:
                return Count;
            case SoundingGridAttribute.StandardDeviation:
                return System.Math.Sqrt(System.Math.Max(0.0, Sum2 / Count - mean * mean));
            case SoundingGridAttribute.Minimum:
                return Minimum;
            case SoundingGridAttribute.Maximum:
                return Maximum;
            case SoundingGridAttribute.DateTime:
                return Time;
            case SoundingGridAttribute.Quality:
                return Quality;
            default:
                return mean;
        }
    }

    public void Write(BinaryWriter writer)
    {
        writer.Write(Flags);
        writer.Write(Count);
        writer.Write(Sum);
        writer.Write(Sum2);
        writer.Write(Minimum);
        writer.Write(Maximum);
        writer.Write(new[] { XMin, YMin, XMax, YMax, Quality });
        writer.Write(Time);
    }

    public static GridCell Read(BinaryReader reader)
    {
        GridCell cell = new GridCell { Flags = reader.ReadByte(), Count = reader.ReadInt32(), Sum = reader.ReadDouble(), Sum2 = reader.ReadDouble(), Minimum = reader.ReadDouble(), Maximum = reader.ReadDouble() };
        byte[] bytes = reader.ReadBytes(5);
        cell.XMin = bytes[0];
        cell.YMin = bytes[1];
        cell.XMax = bytes[2];
        cell.YMax = bytes[3];
        cell.Quality = bytes[4];
        cell.Time = reader.ReadDouble();
        return cell;
    }
}

/// <summary>Cells by place: the column in the high and the row in the low 32 bits of the key.</summary>
public class CellTable : Dictionary<long, GridCell>
{
    public static long Key(int column, int row)
    {
        return ((long)column << 32) | (uint)row;
    }

    public static int Column(long key)
    {
        return (int)(key >> 32);
    }

    public static int Row(long key)
    {
        return (int)key;
    }

    public CellTable Copy()
    {
        CellTable copy = new CellTable();
        foreach (KeyValuePair<long, GridCell> entry in this)
            copy[entry.Key] = entry.Value.Copy();
        return copy;
    }

    public void Write(BinaryWriter writer)
    {
        writer.Write(Count);
        foreach (KeyValuePair<long, GridCell> entry in this)
        {
            writer.Write(entry.Key);
            entry.Value.Write(writer);
        }
    }

    public static CellTable Read(BinaryReader reader)
    {
        CellTable cells = new CellTable();
        for (int count = reader.ReadInt32(); count > 0; count--)
        {
            long key = reader.ReadInt64();
            cells[key] = GridCell.Read(reader);
        }
        return cells;
    }
}

public class GridLayer
{
    public string Name = string.Empty;
    public SoundingGridLayerType Type;
    public SoundingGridLayerConfiguration Configuration = SoundingGridLayerConfiguration.Complete;
    public List<int> Elements = new List<int>();
    public CellTable Cells = new CellTable();
}

/// <summary>A sounding grid file: cell size, origin (NaN until the first sounding places it) and layers.</summary>
public class GridFile
{
    private const string Marker = "SoundingGrid";

    public string Path;
    public double CellSize;
    public Vertex Origin = Vertex.Empty;
    /// <summary>Decimals soundings are rounded to; -1 keeps them as given.</summary>
    public int Decimals = -1;
    public List<GridLayer> Layers = new List<GridLayer>();
    public int Selected;
    public bool ReadOnly, Dirty, Locked, Loaded = true;
    internal unsafe NativeGrid* Native;
    internal unsafe NativeSampler* Sampler;
    internal unsafe NativeRowHandle* Row;
    /// <summary>The partition a builder over this grid builds from.</summary>
    internal Partition Pending;

    public GridLayer Layer(int layer)
    {
        return layer >= 0 && layer < Layers.Count ? Layers[layer] : null;
    }

    public static double Factor(SoundingGridLevelOfDetail level)
    {
        return LevelOfDetailSelector.GetCellSizeFactor(level);
    }

    public double Resolution(SoundingGridLevelOfDetail level)
    {
        return CellSize * Factor(level);
    }

    public int ColumnOf(double x, SoundingGridLevelOfDetail level)
    {
        return (int)System.Math.Floor((x - Origin.X) / Resolution(level));
    }

    public int RowOf(double y, SoundingGridLevelOfDetail level)
    {
        return (int)System.Math.Floor((y - Origin.Y) / Resolution(level));
    }

    public Vertex Center(int column, int row, SoundingGridLevelOfDetail level)
    {
        double size = Resolution(level);
        return new Vertex(Origin.X + (column + 0.5) * size, Origin.Y + (row + 0.5) * size);
    }

    /// <summary>Adds a sounding to the cell under it; the first sounding of a grid without an origin snaps the origin to the cell size.</summary>
    public void AddSounding(GridLayer layer, double x, double y, double z, byte flags, byte quality, double time)
    {
        PlaceOrigin(x, y);
        long key = CellTable.Key(ColumnOf(x, SoundingGridLevelOfDetail.Lowest), RowOf(y, SoundingGridLevelOfDetail.Lowest));
        GridCell cell;
        if (!layer.Cells.TryGetValue(key, out cell))
            layer.Cells[key] = cell = new GridCell { Flags = flags };
        Add(cell, key, x, y, z, quality, time);
    }

    /// <summary>Adds a sounding to the cell of the key; its place in the cell comes from the position.</summary>
    public void Add(GridCell cell, long key, double x, double y, double z, byte quality, double time)
    {
        if (Decimals >= 0)
            z = System.Math.Round(z, Decimals);
        cell.Add(z, Step(x - Origin.X - CellTable.Column(key) * CellSize), Step(y - Origin.Y - CellTable.Row(key) * CellSize), quality, time);
        Dirty = true;
    }

    /// <summary>A grid without an origin takes the cell corner under the position.</summary>
    public void PlaceOrigin(double x, double y)
    {
        if (double.IsNaN(Origin.X))
            Origin = new Vertex(System.Math.Floor(x / CellSize) * CellSize, System.Math.Floor(y / CellSize) * CellSize);
    }

    private byte Step(double offset)
    {
        return (byte)System.Math.Max(0, System.Math.Min(255, (int)(offset / CellSize * 256.0)));
    }

    /// <summary>The layer's cells at a level of detail, each coarse cell joining the cells it covers.</summary>
    public CellTable Cells(GridLayer layer, SoundingGridLevelOfDetail level)
    {
        int factor = (int)Factor(level);
        if (factor == 1 || layer == null)
            return layer == null ? new CellTable() : layer.Cells;
        CellTable joined = new CellTable();
        foreach (KeyValuePair<long, GridCell> entry in layer.Cells)
        {
            int column = CellTable.Column(entry.Key), row = CellTable.Row(entry.Key);
            int coarseColumn = FloorDiv(column, factor), coarseRow = FloorDiv(row, factor);
            int subColumn = column - coarseColumn * factor, subRow = row - coarseRow * factor;
            GridCell cell = entry.Value;
            byte xMin = Join(subColumn, cell.XMin, factor), yMin = Join(subRow, cell.YMin, factor);
            byte xMax = Join(subColumn, cell.XMax, factor), yMax = Join(subRow, cell.YMax, factor);
            long key = CellTable.Key(coarseColumn, coarseRow);
            GridCell target;
            if (!joined.TryGetValue(key, out target))
            {
                target = cell.Copy();
                target.XMin = xMin;
                target.YMin = yMin;
                target.XMax = xMax;
                target.YMax = yMax;
                joined[key] = target;
            }
            else
                target.Join(cell, xMin, yMin, xMax, yMax);
        }
        return joined;
    }

    private static byte Join(int sub, byte step, int factor)
    {
        return (byte)((sub * 256 + step) / factor);
    }

    public static int FloorDiv(int value, int divisor)
    {
        return (int)System.Math.Floor((double)value / divisor);
    }

    /// <summary>The envelope of the filled cells of a layer (all layers for null), or an empty envelope.</summary>
    public Envelope Extent(GridLayer layer)
    {
        OutlineBuilder outline = new OutlineBuilder();
        foreach (GridLayer each in Layers)
        {
            if (layer != null && each != layer)
                continue;
            foreach (long key in each.Cells.Keys)
            {
                Vertex center = Center(CellTable.Column(key), CellTable.Row(key), SoundingGridLevelOfDetail.Lowest);
                outline.Add(center);
            }
        }
        if (!outline.IsEmpty)
            outline.Inflate(CellSize / 2, CellSize / 2);
        return outline;
    }

    public void Save(string path)
    {
        using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
        {
            writer.Write(Marker);
            writer.Write(1);
            writer.Write(CellSize);
            writer.Write(Origin.X);
            writer.Write(Origin.Y);
            writer.Write(Decimals);
            writer.Write(Layers.Count);
            foreach (GridLayer layer in Layers)
            {
                writer.Write(layer.Name);
                writer.Write((int)layer.Type);
                writer.Write((int)layer.Configuration);
                writer.Write(layer.Elements.Count);
                foreach (int element in layer.Elements)
                    writer.Write(element);
                layer.Cells.Write(writer);
            }
        }
        Dirty = false;
    }

    /// <summary>The grid in the file, or null when the file is missing or not a grid.</summary>
    public static GridFile Load(string path)
    {
        try
        {
            using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
            {
                if (reader.ReadString() != Marker)
                    return null;
                reader.ReadInt32();
                GridFile grid = new GridFile { Path = path, CellSize = reader.ReadDouble() };
                grid.Origin = new Vertex(reader.ReadDouble(), reader.ReadDouble());
                grid.Decimals = reader.ReadInt32();
                for (int layers = reader.ReadInt32(); layers > 0; layers--)
                {
                    GridLayer layer = new GridLayer { Name = reader.ReadString(), Type = (SoundingGridLayerType)reader.ReadInt32(), Configuration = (SoundingGridLayerConfiguration)reader.ReadInt32() };
                    for (int elements = reader.ReadInt32(); elements > 0; elements--)
                        layer.Elements.Add(reader.ReadInt32());
                    layer.Cells = CellTable.Read(reader);
                    grid.Layers.Add(layer);
                }
                return grid;
            }
        }
        catch (Exception)
        {
            return null;
        }
    }
}

/// <summary>What a sampler covers: a layer at a level of detail, over a block of cells.</summary>
public class SamplerState
{
    public GridFile Grid;
    public int Layer;
    public SoundingGridLevelOfDetail Level;
    public SoundingGridAttribute Attribute;
    public Envelope Clip;
    public int FirstColumn, FirstRow, Columns, Rows;
    public CellTable Cells;
}

/// <summary>One loaded row: its cells' values, and in read mode (1) nothing is written back.</summary>
public class RowState
{
    public GridFile Grid;
    public int Row, Mode;
    public List<long> Excluded = new List<long>();
}

/// <summary>The cells taken from one grid, with the grid's cell size and origin.</summary>
public class PartitionSource
{
    public double CellSize;
    public Vertex Origin;
    public CellTable Cells;

    public Vertex Center(long key)
    {
        return new Vertex(Origin.X + (CellTable.Column(key) + 0.5) * CellSize, Origin.Y + (CellTable.Row(key) + 0.5) * CellSize);
    }
}

/// <summary>Cells taken from grids, by the grid's file; a grid taken again replaces its cells.</summary>
public class Partition
{
    public Dictionary<string, PartitionSource> Sources = new Dictionary<string, PartitionSource>();
}

internal static unsafe class GridEngine
{
    private static readonly Dictionary<int, object> Objects = new Dictionary<int, object>();
    private static int _lastId;

    private static void Register(void* block, object state)
    {
        lock (Objects)
        {
            Objects[++_lastId] = state;
            *(int*)block = _lastId;
        }
    }

    internal static T Get<T>(void* block) where T : class
    {
        lock (Objects)
        {
            object state;
            return block != null && Objects.TryGetValue(*(int*)block, out state) ? state as T : null;
        }
    }

    private static void Unregister(void* block)
    {
        lock (Objects)
            Objects.Remove(*(int*)block);
    }

    // ---- files ---------------------------------------------------------------------------------

    /// <summary>Writes an empty grid with one layer of the type; false when the file cannot be written.</summary>
    internal static bool Create(string path, double cellSize, Vertex origin, SoundingGridLayerType type, int decimals)
    {
        if (!(cellSize > 0) || string.IsNullOrEmpty(path))
            return false;
        GridFile grid = new GridFile { Path = path, CellSize = cellSize, Origin = origin, Decimals = decimals };
        grid.Layers.Add(new GridLayer { Name = type.ToString(), Type = type });
        try
        {
            grid.Save(path);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>Opens a grid file into a new 172-byte native grid; null when it is not a grid.</summary>
    internal static NativeGrid* Open(string path, bool readOnly)
    {
        GridFile grid = GridFile.Load(path);
        if (grid == null)
            return null;
        grid.ReadOnly = readOnly;
        NativeGrid* native = (NativeGrid*)Crt.malloc(172);
        Register(native, grid);
        grid.Native = native;
        Sync(grid);
        return native;
    }

    internal static GridFile Grid(NativeGrid* grid)
    {
        return Get<GridFile>(grid);
    }

    /// <summary>Keeps the read-only (+168) and dirty (+169) bytes the wrappers read.</summary>
    internal static void Sync(GridFile grid)
    {
        if (grid.Native == null)
            return;
        *((byte*)grid.Native + 168) = (byte)(grid.ReadOnly ? 1 : 0);
        *((byte*)grid.Native + 169) = (byte)(grid.Dirty ? 1 : 0);
    }

    internal static void Close(NativeGrid* native)
    {
        GridFile grid = Grid(native);
        if (grid != null && grid.Native == native)
        {
            Flush(native);
            grid.Native = null;
        }
        Unregister(native);
    }

    // ---- grid state ----------------------------------------------------------------------------

    internal static bool IsValid(NativeGrid* native)
    {
        GridFile grid = Grid(native);
        return grid != null && grid.CellSize > 0 && grid.Layers.Count > 0;
    }

    internal static bool IsLoaded(NativeGrid* native)
    {
        GridFile grid = Grid(native);
        return grid != null && grid.Loaded;
    }

    /// <summary>Drops what was not flushed and reads the file again.</summary>
    internal static void Reset(NativeGrid* native)
    {
        GridFile grid = Grid(native);
        GridFile stored = grid == null ? null : GridFile.Load(grid.Path);
        if (stored == null)
            return;
        grid.Layers = stored.Layers;
        grid.Origin = stored.Origin;
        grid.Dirty = false;
        grid.Loaded = true;
        Sync(grid);
    }

    /// <summary>Writes a changed, writable grid back to its file.</summary>
    internal static void Flush(NativeGrid* native)
    {
        GridFile grid = Grid(native);
        if (grid == null || !grid.Dirty || grid.ReadOnly || grid.Locked)
            return;
        grid.Save(grid.Path);
        Sync(grid);
    }

    /// <summary>Locking closes the grid for writing: what changed is flushed first.</summary>
    internal static void SetLocked(NativeGrid* native, bool locked)
    {
        GridFile grid = Grid(native);
        if (grid == null)
            return;
        if (locked)
            Flush(native);
        grid.Locked = locked;
    }

    internal static void Changed(GridFile grid)
    {
        grid.Dirty = true;
        Sync(grid);
    }

    /// <summary>The number of filled cells of the selected layer.</summary>
    internal static int GetCount(NativeGrid* native)
    {
        GridFile grid = Grid(native);
        GridLayer layer = grid == null ? null : grid.Layer(grid.Selected);
        return layer == null ? 0 : layer.Cells.Count;
    }

    internal static bool SelectLayer(NativeGrid* native, uint layer)
    {
        GridFile grid = Grid(native);
        if (grid == null || grid.Layer((int)layer) == null)
            return false;
        grid.Selected = (int)layer;
        return true;
    }

    /// <summary>0 when the layer is there, -1 when not.</summary>
    internal static int FindLayer(NativeGrid* native, uint layer, int option)
    {
        GridFile grid = Grid(native);
        return grid != null && grid.Layer((int)layer) != null ? 0 : -1;
    }

    internal static double GetResolution(NativeGrid* native, int level)
    {
        return Grid(native).Resolution((SoundingGridLevelOfDetail)level);
    }

    internal static uint GetLayerCount(NativeGrid* native)
    {
        GridFile grid = Grid(native);
        return grid == null ? 0u : (uint)grid.Layers.Count;
    }

    /// <summary>A new grid handle (of the 152 bytes the wrapper gives) on the same grid.</summary>
    internal static NativeGrid* ConstructNativeGrid(NativeGrid* memory, NativeGrid* source)
    {
        Register(memory, Grid(source));
        return memory;
    }

    /// <summary>The grid's cells stay on file and are read when asked for.</summary>
    internal static void VoidGridArrays(NativeGrid* native, ProcessFlags flags)
    {
        GridFile grid = Grid(native);
        if (grid != null)
            grid.Loaded = false;
    }

    // ---- tiles: 64 by 64 cells of the lowest level ------------------------------------------------

    internal const int TileCells = 64;

    /// <summary>The tiles of a level that hold cells of the selected layer, in order.</summary>
    internal static List<long> Tiles(GridFile grid, SoundingGridLevelOfDetail level)
    {
        int cells = TileCells * (int)GridFile.Factor(level);
        SortedSet<long> tiles = new SortedSet<long>();
        GridLayer layer = grid.Layer(grid.Selected);
        if (layer != null)
        {
            foreach (long key in layer.Cells.Keys)
                tiles.Add(CellTable.Key(GridFile.FloorDiv(CellTable.Column(key), cells), GridFile.FloorDiv(CellTable.Row(key), cells)));
        }
        return new List<long>(tiles);
    }

    internal static uint GetTileCount(NativeGrid* native)
    {
        return (uint)Tiles(Grid(native), SoundingGridLevelOfDetail.Lowest).Count;
    }

    /// <summary>The edge of a tile at a level of detail.</summary>
    internal static double GetNormedTileSize(NativeGrid* native, int level)
    {
        return TileCells * Grid(native).Resolution((SoundingGridLevelOfDetail)level);
    }

    // ---- samplers and rows -------------------------------------------------------------------------

    /// <summary>A sampler over the grid's selected layer at the lowest level; the grid's rows follow it.</summary>
    internal static NativeSampler* ConstructSampler(NativeSampler* memory, NativeGrid* native)
    {
        GridFile grid = Grid(native);
        SamplerState state = new SamplerState { Grid = grid, Layer = grid.Selected };
        Register(memory, state);
        grid.Sampler = memory;
        SetRange(memory, state.Layer, SoundingGridLevelOfDetail.Lowest, null, SoundingGridAttribute.Mean);
        return memory;
    }

    /// <summary>The level of detail comes as its index: 5 is the lowest level, 1 Level16, 0 the overview.</summary>
    internal static void ConfigureSampler(NativeSampler* sampler, int level, bool sorted, bool closed)
    {
        SamplerState state = Get<SamplerState>(sampler);
        SetRange(sampler, state.Layer, level == 0 ? SoundingGridLevelOfDetail.Overview : (SoundingGridLevelOfDetail)(5 - level), state.Clip, state.Attribute);
    }

    /// <summary>
    /// Points the sampler at a layer, level and area (the layer's filled cells when null); the
    /// columns and rows it covers stand at +24 and +28. False when the layer is missing.
    /// </summary>
    internal static bool SetRange(NativeSampler* sampler, int layerId, SoundingGridLevelOfDetail level, Envelope clip, SoundingGridAttribute attribute)
    {
        SamplerState state = Get<SamplerState>(sampler);
        GridFile grid = state.Grid;
        GridLayer layer = grid.Layer(layerId);
        state.Layer = layerId;
        state.Level = level;
        state.Clip = clip;
        state.Attribute = attribute;
        state.Cells = grid.Cells(layer, level);
        state.Columns = state.Rows = 0;
        grid.Sampler = sampler;
        Envelope area = clip == null || clip.IsEmpty ? grid.Extent(layer) : clip;
        if (layer != null && !area.IsEmpty && !double.IsNaN(grid.Origin.X))
        {
            double size = grid.Resolution(level);
            state.FirstColumn = grid.ColumnOf(area.West, level);
            state.FirstRow = grid.RowOf(area.South, level);
            state.Columns = (int)System.Math.Ceiling((area.East - grid.Origin.X) / size - 1e-9) - state.FirstColumn;
            state.Rows = (int)System.Math.Ceiling((area.North - grid.Origin.Y) / size - 1e-9) - state.FirstRow;
        }
        *(int*)((byte*)sampler + 24) = state.Columns;
        *(int*)((byte*)sampler + 28) = state.Rows;
        return layer != null;
    }

    internal static SamplerState Sampler(NativeSampler* sampler)
    {
        return Get<SamplerState>(sampler);
    }

    /// <summary>The cell at a column and row of the sampler's block; null when it is empty.</summary>
    internal static GridCell Cell(SamplerState state, int column, int row)
    {
        GridCell cell;
        state.Cells.TryGetValue(CellTable.Key(state.FirstColumn + column, state.FirstRow + row), out cell);
        return cell;
    }

    internal static Vertex Center(SamplerState state, int column, int row)
    {
        return state.Grid.Center(state.FirstColumn + column, state.FirstRow + row, state.Level);
    }

    /// <summary>The cell as the bin the wrappers read; its Index is its place in the sampler's block, row by row.</summary>
    internal static SoundingGridBin Bin(SamplerState state, int column, int row)
    {
        GridCell cell = Cell(state, column, row);
        if (cell == null)
            return null;
        SoundingGridBin bin = ToBin(cell, Center(state, column, row), state.Grid.Resolution(state.Level));
        bin.Index = row * state.Columns + column;
        return bin;
    }

    internal static IEnumerable<SoundingGridBin> Bins(SamplerState state)
    {
        for (int row = 0; row < state.Rows; row++)
        {
            for (int column = 0; column < state.Columns; column++)
            {
                SoundingGridBin bin = Bin(state, column, row);
                if (bin != null)
                    yield return bin;
            }
        }
    }

    private static readonly double Year1000Julian = 2440587.5 - (new DateTime(1970, 1, 1) - new DateTime(1000, 1, 1)).TotalDays;

    /// <summary>The cell's statistics in a bin (a new one when none is given).</summary>
    internal static SoundingGridBin ToBin(GridCell cell, Vertex center, double cellSize, SoundingGridBin bin = null)
    {
        bin = bin ?? new SoundingGridBin();
        bin.CellSize = cellSize;
        bin.CellCenter = center;
        bin.Data[SoundingGridBinProperty.Flags] = cell.Flags;
        bin.Data[SoundingGridBinProperty.Count] = cell.Count;
        bin.Data[SoundingGridBinProperty.SigmaX] = cell.Sum;
        bin.Data[SoundingGridBinProperty.SigmaX2] = cell.Sum2;
        bin.Data[SoundingGridBinProperty.Minimum] = cell.Minimum;
        bin.Data[SoundingGridBinProperty.Maximum] = cell.Maximum;
        bin.Data[SoundingGridBinProperty.GridXMin] = cell.XMin;
        bin.Data[SoundingGridBinProperty.GridYMin] = cell.YMin;
        bin.Data[SoundingGridBinProperty.GridXMax] = cell.XMax;
        bin.Data[SoundingGridBinProperty.GridYMax] = cell.YMax;
        bin.Data[SoundingGridBinProperty.Quality] = cell.Quality;
        if (cell.Time > 0)
            bin.Data[SoundingGridBinProperty.Time] = cell.Time + Year1000Julian;
        return bin;
    }

    /// <summary>The statistics a bin holds, as a cell.</summary>
    internal static GridCell FromBin(SoundingGridBin bin)
    {
        GridCell cell = new GridCell { Flags = bin.Flags, Count = (int)bin.Data[SoundingGridBinProperty.Count], Quality = bin.Quality };
        cell.Sum = (double)bin.Data[SoundingGridBinProperty.SigmaX];
        cell.Sum2 = (double)bin.Data[SoundingGridBinProperty.SigmaX2];
        cell.Minimum = (double)bin.Data[SoundingGridBinProperty.Minimum];
        cell.Maximum = (double)bin.Data[SoundingGridBinProperty.Maximum];
        if (bin.Data.ContainsKey(SoundingGridBinProperty.Time))
            cell.Time = (double)bin.Data[SoundingGridBinProperty.Time] - Year1000Julian;
        return cell;
    }

    /// <summary>
    /// The grid's row handle (144 bytes) set to a row of the grid's sampler: the values it loads
    /// are doubles from the address at +32, a row's stride in bytes at +36.
    /// </summary>
    internal static NativeRowHandle* GetRow(NativeGrid* native, uint row)
    {
        GridFile grid = Grid(native);
        if (grid.Sampler == null)
            ConstructSampler((NativeSampler*)Crt.operator_new(128), native);
        if (grid.Row == null)
        {
            grid.Row = (NativeRowHandle*)Crt.malloc(144);
            Register(grid.Row, new RowState { Grid = grid });
        }
        Row(grid.Row).Row = (int)row;
        return grid.Row;
    }

    /// <summary>
    /// The rows of the selected layer at the lowest level; the grid's sampler is set to them. A
    /// sampler already set so, and still covering the layer's cells, is kept: a walk that takes
    /// cells out asks again on each row, and its rows must not shift.
    /// </summary>
    internal static uint GetRowCount(NativeGrid* native)
    {
        GridFile grid = Grid(native);
        if (grid.Sampler == null)
            ConstructSampler((NativeSampler*)Crt.operator_new(128), native);
        SamplerState state = Get<SamplerState>(grid.Sampler);
        GridLayer layer = grid.Layer(grid.Selected);
        if (layer == null || state.Cells != layer.Cells || state.Clip != null || state.Attribute != SoundingGridAttribute.Mean || !Covers(state))
            SetRange(grid.Sampler, grid.Selected, SoundingGridLevelOfDetail.Lowest, null, SoundingGridAttribute.Mean);
        return (uint)state.Rows;
    }

    private static bool Covers(SamplerState state)
    {
        foreach (long key in state.Cells.Keys)
        {
            int column = CellTable.Column(key) - state.FirstColumn, row = CellTable.Row(key) - state.FirstRow;
            if (column < 0 || column >= state.Columns || row < 0 || row >= state.Rows)
                return false;
        }
        return true;
    }

    internal static RowState Row(NativeRowHandle* row)
    {
        return Get<RowState>(row);
    }

    internal static void ResetRow(NativeRowHandle* row)
    {
        RowState state = Row(row);
        state.Mode = 0;
        state.Excluded.Clear();
        ResizeRow(row, 0);
    }

    internal static void SetRowMode(NativeRowHandle* row, int mode)
    {
        Row(row).Mode = mode;
    }

    internal static void ResizeRow(NativeRowHandle* row, int columns)
    {
        byte* values = (byte*)*(int*)((byte*)row + 32);
        if (values != null)
            Crt.free(values);
        *(int*)((byte*)row + 32) = columns > 0 ? (int)Crt.malloc((uint)(columns * 8)) : 0;
        *(int*)((byte*)row + 36) = columns * 8;
    }

    /// <summary>Loads the values of the row's cells (NaN for an empty cell) in the sampler's attribute.</summary>
    internal static void FillRow(NativeRowHandle* row, int first, int count)
    {
        RowState state = Row(row);
        SamplerState sampler = Get<SamplerState>(state.Grid.Sampler);
        double* values = (double*)*(int*)((byte*)row + 32);
        for (int column = first; column < first + count; column++)
        {
            GridCell cell = Cell(sampler, column, state.Row);
            bool excluded = state.Excluded.Contains(CellTable.Key(sampler.FirstColumn + column, sampler.FirstRow + state.Row));
            values[column] = cell == null || excluded ? double.NaN : cell.Value(sampler.Attribute);
        }
    }

    /// <summary>
    /// In read mode (1) the whole row is loaded; otherwise the cells left out of the row (by a
    /// filter) are taken out of the layer.
    /// </summary>
    internal static void ProcessRow(NativeRowHandle* row)
    {
        RowState state = Row(row);
        SamplerState sampler = Get<SamplerState>(state.Grid.Sampler);
        if (state.Mode == 1)
        {
            ResizeRow(row, sampler.Columns);
            FillRow(row, 0, sampler.Columns);
            return;
        }
        GridLayer layer = state.Grid.Layer(sampler.Layer);
        foreach (long key in state.Excluded)
        {
            if (layer != null && layer.Cells.Remove(key))
                Changed(state.Grid);
        }
        state.Excluded.Clear();
    }

    internal static double ReadCellValue(NativeRowHandle* rows, byte* rowStart, int column)
    {
        return ((double*)rowStart)[column];
    }

    // ---- partitions and building -----------------------------------------------------------------

    /// <summary>A partition (40 bytes) with its envelope as minX +8, maxY +16, minY +24, maxX +32.</summary>
    internal static NativeGridHandle4* ConstructPartition(NativeGridHandle4* memory)
    {
        Register(memory, new Partition());
        SyncPartition(memory);
        return memory;
    }

    internal static Partition GetPartition(NativeGridHandle4* partition)
    {
        return Get<Partition>(partition);
    }

    internal static void SyncPartition(NativeGridHandle4* native)
    {
        OutlineBuilder outline = new OutlineBuilder();
        foreach (PartitionSource source in GetPartition(native).Sources.Values)
        {
            foreach (long key in source.Cells.Keys)
            {
                Vertex center = source.Center(key);
                outline.Add(new Vertex(center.X - source.CellSize / 2, center.Y - source.CellSize / 2));
                outline.Add(new Vertex(center.X + source.CellSize / 2, center.Y + source.CellSize / 2));
            }
        }
        double* values = (double*)((byte*)native + 8);
        values[0] = outline.West;
        values[1] = outline.North;
        values[2] = outline.South;
        values[3] = outline.East;
    }

    /// <summary>Takes a grid's layer into the partition and keeps it in the grid's ".partitions" file; false for a layer without data.</summary>
    internal static bool WritePartition(NativeGridHandle4* native, NativeGrid* source, int layerId)
    {
        GridFile grid = Grid(source);
        GridLayer layer = grid.Layer(layerId);
        if (layer == null || layer.Cells.Count == 0)
            return false;
        Partition partition = GetPartition(native);
        Take(partition, grid, layer.Cells);
        SavePartition(partition, System.IO.Path.ChangeExtension(grid.Path, ".partitions"));
        SyncPartition(native);
        return true;
    }

    internal static void Take(Partition partition, GridFile grid, CellTable cells)
    {
        partition.Sources[System.IO.Path.GetFullPath(grid.Path)] = new PartitionSource { CellSize = grid.CellSize, Origin = grid.Origin, Cells = cells.Copy() };
    }

    /// <summary>Takes the source grid's selected layer into the partition.</summary>
    internal static void AddSource(NativeGridHandle4* native, NativeGrid* source)
    {
        GridFile grid = Grid(source);
        Take(GetPartition(native), grid, grid.Layer(grid.Selected).Cells);
        SyncPartition(native);
    }

    internal static void SavePartition(Partition partition, string path)
    {
        using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
        {
            writer.Write(partition.Sources.Count);
            foreach (KeyValuePair<string, PartitionSource> source in partition.Sources)
            {
                writer.Write(source.Key);
                writer.Write(source.Value.CellSize);
                writer.Write(source.Value.Origin.X);
                writer.Write(source.Value.Origin.Y);
                source.Value.Cells.Write(writer);
            }
        }
    }

    internal static bool LoadPartition(NativeGridHandle4* native, string path)
    {
        if (!File.Exists(path))
            return false;
        Partition partition = GetPartition(native);
        using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
        {
            for (int count = reader.ReadInt32(); count > 0; count--)
            {
                string name = reader.ReadString();
                PartitionSource source = new PartitionSource { CellSize = reader.ReadDouble(), Origin = new Vertex(reader.ReadDouble(), reader.ReadDouble()) };
                source.Cells = CellTable.Read(reader);
                partition.Sources[name] = source;
            }
        }
        SyncPartition(native);
        return true;
    }

    /// <summary>The target takes the partition's sources; a source given again replaces the earlier cells.</summary>
    internal static void AddPartition(NativeGridHandle4* target, NativeGridHandle4* source)
    {
        Partition into = GetPartition(target), from = GetPartition(source);
        foreach (KeyValuePair<string, PartitionSource> entry in from.Sources)
            into.Sources[entry.Key] = entry.Value;
        SyncPartition(target);
    }

    /// <summary>A builder (576 bytes) over the target grid; it builds from the partition bound to that grid.</summary>
    internal static NativeGridBuilder* ConstructGridBuilder(NativeGridBuilder* memory, NativeGrid* grid)
    {
        Register(memory, Grid(grid));
        return memory;
    }

    internal static void DestroyGridBuilder(NativeGridBuilder* builder)
    {
        Unregister(builder);
    }

    /// <summary>
    /// Joins every source of the target's partition into the layer, cell by cell, inside the
    /// bounds ([0] maxX, [1] minX, [2] maxY, [3] minY); true when a cell was joined.
    /// </summary>
    internal static bool BuildGrid(NativeGridBuilder* builder, int layerId, NativeGrid.GridBounds* bounds)
    {
        GridFile grid = Get<GridFile>(builder);
        GridLayer layer = grid.Layer(layerId);
        Partition partition = grid.Pending;
        if (layer == null || partition == null)
            return false;
        double* limits = (double*)bounds;
        bool joined = false;
        foreach (PartitionSource source in partition.Sources.Values)
        {
            foreach (KeyValuePair<long, GridCell> entry in source.Cells)
            {
                Vertex center = source.Center(entry.Key);
                if (center.X < limits[1] || center.X > limits[0] || center.Y < limits[3] || center.Y > limits[2])
                    continue;
                JoinCell(grid, layer, center.X, center.Y, entry.Value, false);
                joined = true;
            }
        }
        if (joined)
            Changed(grid);
        return joined;
    }

    /// <summary>Puts a cell into the grid cell under a position: joined to what is there, or in its place.</summary>
    internal static void JoinCell(GridFile grid, GridLayer layer, double x, double y, GridCell cell, bool replace)
    {
        grid.PlaceOrigin(x, y);
        long key = CellTable.Key(grid.ColumnOf(x, SoundingGridLevelOfDetail.Lowest), grid.RowOf(y, SoundingGridLevelOfDetail.Lowest));
        GridCell present;
        if (replace || !layer.Cells.TryGetValue(key, out present))
            layer.Cells[key] = cell.Copy();
        else
            present.Join(cell, cell.XMin, cell.YMin, cell.XMax, cell.YMax);
        grid.Dirty = true;
    }

    /// <summary>The envelope of an area's boundaries.</summary>
    internal static Envelope Outline(Entity area)
    {
        OutlineBuilder outline = new OutlineBuilder();
        foreach (ContourSet contour in area.Boundaries())
        {
            foreach (Vertex vertex in contour.GetVertices())
                outline.Add(vertex);
        }
        return outline;
    }

    // ---- region checker and index ------------------------------------------------------------------

    /// <summary>A region checker (152 bytes): the area covered by the selected layer's filled cells.</summary>
    internal static RegionCheckerNative* ConstructRegionChecker(RegionCheckerNative* memory, NativeGrid* native)
    {
        GridFile grid = Grid(native);
        Register(memory, new SamplerState { Grid = grid, Layer = grid.Selected, Cells = grid.Cells(grid.Layer(grid.Selected), SoundingGridLevelOfDetail.Lowest) });
        return memory;
    }

    /// <summary>An index (200 bytes) over a layer's cells at a level; its columns and rows stand at +148 and +152.</summary>
    internal static GridIndexNative* ConstructGridIndex(GridIndexNative* memory, NativeGrid* native, int layerId, int level)
    {
        GridFile grid = Grid(native);
        SamplerState state = new SamplerState { Grid = grid, Layer = layerId, Level = (SoundingGridLevelOfDetail)level };
        state.Cells = grid.Cells(grid.Layer(layerId), state.Level);
        int minColumn = int.MaxValue, minRow = int.MaxValue, maxColumn = int.MinValue, maxRow = int.MinValue;
        foreach (long key in state.Cells.Keys)
        {
            minColumn = System.Math.Min(minColumn, CellTable.Column(key));
            maxColumn = System.Math.Max(maxColumn, CellTable.Column(key));
            minRow = System.Math.Min(minRow, CellTable.Row(key));
            maxRow = System.Math.Max(maxRow, CellTable.Row(key));
        }
        Register(memory, state);
        *(int*)((byte*)memory + 148) = state.Cells.Count == 0 ? 0 : maxColumn - minColumn + 1;
        *(int*)((byte*)memory + 152) = state.Cells.Count == 0 ? 0 : maxRow - minRow + 1;
        return memory;
    }

    internal static void DestroyGridIndex(GridIndexNative* index)
    {
        Unregister(index);
    }

    /// <summary>True when the point lies in a filled cell of the checker's or index's layer.</summary>
    internal static bool Contains(void* checker, Vertex point)
    {
        SamplerState state = Get<SamplerState>(checker);
        return state != null && !double.IsNaN(state.Grid.Origin.X)
            && state.Cells.ContainsKey(CellTable.Key(state.Grid.ColumnOf(point.X, state.Level), state.Grid.RowOf(point.Y, state.Level)));
    }
}
