// Members of the sounding grid classes that the first commit calls and does not hold: opening,
// querying, creating, building, merging, walking and sampling grids, on the grid engine stand-in
// (stubs/007_Solbetec/GridEngine.cs). The fill operations are in GridFill.cs, the exports in
// GridExport.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Solbetec.Geometry;
using Solbetec.Math.Operations;
using Solbetec.SharedFiles.SoundingGrid;

public unsafe partial class NativeGridHandle
{
    /// <summary>Takes a native grid; an owned one is released with the handle.</summary>
    internal void Attach(NativeGrid* grid, bool ownsGrid)
    {
        a();
        _grid = grid;
        _ownsGrid = ownsGrid;
    }

    /// <summary>An owned grid is closed (what changed is flushed) and freed.</summary>
    private void a()
    {
        if (_grid != null && _ownsGrid)
        {
            GridEngine.Close(_grid);
            Module1.FreeNative(_grid);
        }
        _grid = null;
    }
}

public partial class SoundingGridDocument
{
    /// <summary>False when the file is missing or not a grid; a read-only grid is never written back.</summary>
    private unsafe bool b(string fileName, bool readOnly)
    {
        NativeGrid* grid = GridEngine.Open(fileName, readOnly);
        if (grid == null)
            return false;
        _fileName = fileName;
        GridHandle.Attach(grid, true);
        return true;
    }

    /// <summary>A missing file is first created with the bin size, origin and decimals (soundings are rounded to them).</summary>
    private bool b(string fileName, double binSize, int decimals, Vertex origin, bool readOnly)
    {
        if (!File.Exists(fileName) && !GridEngine.Create(fileName, binSize, origin, SoundingGridLayerType.Bathymetry, decimals))
            return false;
        return b(fileName, readOnly);
    }

    private bool b(List<int> elements, string name, SoundingGridLayerType type)
    {
        GridLayer layer = NewLayer(name, type);
        if (layer != null)
            layer.Elements.AddRange(elements);
        return layer != null;
    }

    private bool b(SoundingGridLayerConfiguration configuration, string name, SoundingGridLayerType type)
    {
        GridLayer layer = NewLayer(name, type);
        if (layer != null)
            layer.Configuration = configuration;
        return layer != null;
    }

    /// <summary>A new empty layer at the end; null for an invalid or read-only grid.</summary>
    private unsafe GridLayer NewLayer(string name, SoundingGridLayerType type)
    {
        if (!IsValid() || IsReadOnly())
            return null;
        GridFile grid = GridEngine.Grid(GridHandle.GetPointer());
        GridLayer layer = new GridLayer { Name = name, Type = type };
        grid.Layers.Add(layer);
        GridEngine.Changed(grid);
        return layer;
    }

    /// <summary>
    /// The grid's name, filled cell count (selected layer), extent and origin, and its layers with
    /// their attributes, elements and the range of each attribute's values.
    /// </summary>
    public unsafe bool TryGetInfo(out SoundingGridInfo info)
    {
        info = null;
        if (!IsValid())
            return false;
        GridFile grid = GridEngine.Grid(GridHandle.GetPointer());
        info = new SoundingGridInfo { Name = Path.GetFileNameWithoutExtension(_fileName), Count = GetCount(), Extent = grid.Extent(null), Origin = grid.Origin };
        for (int id = 0; id < grid.Layers.Count; id++)
        {
            GridLayer layer = grid.Layers[id];
            SoundingGridLayer description = new SoundingGridLayer { Id = id, Name = layer.Name, Type = layer.Type };
            description.Elements.AddRange(layer.Elements);
            foreach (SoundingGridAttribute attribute in SoundingGridConversions.GetAttributes(layer.Configuration))
            {
                description.Attributes.Add(attribute);
                double minimum = double.NaN, maximum = double.NaN;
                foreach (GridCell cell in layer.Cells.Values)
                {
                    double value = cell.Value(attribute);
                    minimum = value >= minimum ? minimum : value;
                    maximum = value <= maximum ? maximum : value;
                }
                description.AttributeRanges.Add(new AttributeRange(attribute, minimum, maximum));
            }
            info.Layers.Add(description);
        }
        return true;
    }

    /// <summary>The envelope of the filled cells of all layers.</summary>
    public unsafe Envelope GetEnvelope()
    {
        return GridEngine.Grid(GridHandle.GetPointer()).Extent(null);
    }
}

public partial class GridFileInfoReader
{
    /// <summary>The selected layer's filled cells and their shallowest and deepest values.</summary>
    private static unsafe void ReadStatistics(SoundingGridDocument grid, GridFileInfo info)
    {
        GridFile file = GridEngine.Grid(grid.GridHandle.GetPointer());
        info.CellCount = grid.GetCount();
        foreach (GridCell cell in file.Layer(file.Selected).Cells.Values)
        {
            if (!(cell.Minimum >= info.MinimumZ))
                info.MinimumZ = cell.Minimum;
            if (!(cell.Maximum <= info.MaximumZ))
                info.MaximumZ = cell.Maximum;
        }
    }
}

public partial class SoundingGridCreator
{
    /// <summary>
    /// Writes an empty grid with one layer of the type. With autoOrigin (or an empty origin) the
    /// first sounding places the origin, on a multiple of the cell size.
    /// </summary>
    public static bool CreateGrid(string path, double cellSize, Vertex origin, bool autoOrigin, SoundingGridLayerType layerType)
    {
        return GridEngine.Create(path, cellSize, autoOrigin ? Vertex.Empty : origin, layerType, -1);
    }

    /// <summary>
    /// Adds (or renews) the layer "Count", whose cells hold the number of soundings of the first
    /// layer's cells; false when the grid cannot be opened for writing.
    /// </summary>
    public static unsafe bool CreateCountLayer(string path)
    {
        using (SoundingGridDocument document = new SoundingGridDocument())
        {
            if (!document.LoadFile(path) || !document.IsValid() || document.IsReadOnly())
                return false;
            GridFile grid = GridEngine.Grid(document.GridHandle.GetPointer());
            GridLayer count = grid.Layers.Find(layer => layer.Name == "Count");
            if (count == null)
                grid.Layers.Add(count = new GridLayer { Name = "Count", Type = SoundingGridLayerType.Other, Configuration = SoundingGridLayerConfiguration.Minimum });
            count.Cells.Clear();
            foreach (KeyValuePair<long, GridCell> entry in grid.Layers[0].Cells)
            {
                GridCell cell = new GridCell { Flags = entry.Value.Flags };
                cell.Add(entry.Value.Count, 128, 128, entry.Value.Quality, entry.Value.Time);
                count.Cells[entry.Key] = cell;
            }
            GridEngine.Changed(grid);
            document.Flush();
        }
        return true;
    }
}

public unsafe partial class GridBuilder
{
    private int _layerIndex;

    /// <summary>The builder builds that layer of its grid, from its partition.</summary>
    public void SetLayerIndex(int layer)
    {
        _layerIndex = layer;
        GridEngine.Grid(_grid.GridHandle.GetPointer()).Pending = GridEngine.GetPartition(_partitionData);
    }

    /// <summary>Widens the extent by the grid's filled cells and takes them into the partition; false for a grid without data.</summary>
    private bool AddGridExtent(SoundingGridDocument grid)
    {
        Envelope extent = grid.GetEnvelope();
        if (extent.IsEmpty)
            return false;
        AddEnvelope(extent.West, extent.East, extent.North, extent.South);
        GridEngine.AddSource(_partitionData, grid.GridHandle.GetPointer());
        return true;
    }

    public void AddGridWithPartition(SoundingGridDocument grid, PartitionWriter partition)
    {
        if (AddGrid(grid))
            MergePartition(partition);
    }

    private void DisposeUnmanagedResources()
    {
        if (_partitionData != null)
        {
            Module1.DeleteObject(_partitionData);
            _partitionData = null;
        }
    }
}

public partial class GridBuilder2
{
    /// <summary>
    /// Adds the vertices of the source's boundaries to the grid's selected layer as soundings at
    /// the source's elevation (through the value operation when one is set). The attribute's LOD
    /// table gives the value step for the range of the values: the multiplier of the smallest
    /// threshold that holds the range. Values are rounded to that step and counted in a histogram
    /// of the buffer size's buckets. False without a valid grid or any sounding.
    /// </summary>
    private unsafe bool CreateSoudingGrid()
    {
        if (m_qgrFile == null || !m_qgrFile.IsValid() || m_CDataSoure == null)
            return false;
        CreateSGridLODMultipliors();
        object elevation = m_CDataSoure.GetAttributes()[AttributeKey.Elevation];
        double level = elevation is double ? (double)elevation : 0.0;
        Vertex3DList soundings = new Vertex3DList();
        double minimum = double.NaN, maximum = double.NaN;
        foreach (ContourSet contour in m_CDataSoure.Boundaries())
        {
            foreach (Vertex vertex in contour.GetVertices())
            {
                double value = m_ValueOperation == null ? level : m_ValueOperation.Execute(vertex, level);
                soundings.Add(new Vertex3D(vertex.X, vertex.Y, value));
                minimum = value >= minimum ? minimum : value;
                maximum = value <= maximum ? maximum : value;
            }
        }
        double step = 0.0, threshold = double.MaxValue;
        foreach (KeyValuePair<double, double> entry in m_LODLevelMultiplore)
        {
            if (entry.Key >= maximum - minimum && entry.Key < threshold)
            {
                threshold = entry.Key;
                step = entry.Value;
            }
        }
        int[] histogram = new int[m_iBufferSize];
        GridFile grid = GridEngine.Grid(m_qgrFile.GridHandle.GetPointer());
        foreach (Vertex3D sounding in soundings)
        {
            double value = step > 0 ? System.Math.Round(sounding.Z / step) * step : sounding.Z;
            int bucket = step > 0 ? (int)System.Math.Round((value - System.Math.Round(minimum / step) * step) / step) : 0;
            histogram[System.Math.Min(bucket, histogram.Length - 1)]++;
            grid.AddSounding(grid.Layer(grid.Selected), sounding.X, sounding.Y, value, 1, 0, 0);
        }
        GridEngine.Changed(grid);
        m_iAmountOfSoundingsInGrid = soundings.Count;
        m_Progress.Count = soundings.Count;
        m_Progress.Histogram = histogram;
        m_Progress.Progress = 1.0;
        m_ProgressReporter.Report(1.0, string.Format("{0} soundings", soundings.Count), soundings.Count);
        return soundings.Count > 0;
    }

    /// <summary>Writes the built grid to its file, read-only or not: the builder owns it.</summary>
    private unsafe void Save()
    {
        GridFile grid = GridEngine.Grid(m_qgrFile.GridHandle.GetPointer());
        grid.Save(grid.Path);
        GridEngine.Sync(grid);
    }
}

public unsafe partial class PartitionWriter
{
    public bool ReadFromFile(string path)
    {
        return GridEngine.LoadPartition(_partitionData, path);
    }

    /// <summary>Deletes the partition file kept for later deletion.</summary>
    public void DeletePartitions()
    {
        if (!string.IsNullOrEmpty(_originalFilePath) && File.Exists(_originalFilePath))
            File.Delete(_originalFilePath);
    }

    private void DisposeUnmanagedResources()
    {
        if (_partitionData != null)
        {
            Module1.DeleteObject(_partitionData);
            _partitionData = null;
        }
    }
}

public partial class GridMerger
{
    /// <summary>
    /// Updates layer `priority` of the target from grid files: the cells covered by the qualifier
    /// grids are cleared first, then each data grid's selected layer goes in, joined to the
    /// target's cells when updateExisting is set and otherwise only into empty cells. False when
    /// the layer is missing or no data grid could be read.
    /// </summary>
    public unsafe bool Update(int priority, List<string> dataFiles, List<string> qualifierFiles, bool updateExisting)
    {
        GridFile target = GridEngine.Grid(_inputGrid.GridHandle.GetPointer());
        GridLayer layer = target.Layer(priority);
        if (layer == null)
            return false;
        foreach (string file in qualifierFiles)
        {
            GridFile qualifier = GridFile.Load(file);
            if (qualifier == null || double.IsNaN(target.Origin.X))
                continue;
            foreach (long key in qualifier.Layer(qualifier.Selected).Cells.Keys)
            {
                Vertex center = qualifier.Center(CellTable.Column(key), CellTable.Row(key), SoundingGridLevelOfDetail.Lowest);
                layer.Cells.Remove(CellTable.Key(target.ColumnOf(center.X, SoundingGridLevelOfDetail.Lowest), target.RowOf(center.Y, SoundingGridLevelOfDetail.Lowest)));
            }
        }
        bool read = false;
        foreach (string file in dataFiles)
        {
            GridFile data = GridFile.Load(file);
            if (data == null)
                continue;
            read = true;
            foreach (KeyValuePair<long, GridCell> entry in data.Layer(data.Selected).Cells)
            {
                Vertex center = data.Center(CellTable.Column(entry.Key), CellTable.Row(entry.Key), SoundingGridLevelOfDetail.Lowest);
                if (updateExisting || double.IsNaN(target.Origin.X)
                    || !layer.Cells.ContainsKey(CellTable.Key(target.ColumnOf(center.X, SoundingGridLevelOfDetail.Lowest), target.RowOf(center.Y, SoundingGridLevelOfDetail.Lowest))))
                    GridEngine.JoinCell(target, layer, center.X, center.Y, entry.Value, false);
            }
        }
        GridEngine.Changed(target);
        return read;
    }
}

public partial class GridMerger3
{
    /// <summary>
    /// Puts the cells of the source's layer, read at the level of detail, into the target's layer
    /// (each into the cell under its centre, inside the options area when one is set): in place
    /// of what is there when OverwriteExisting is set, otherwise joined to it.
    /// </summary>
    public unsafe bool Merge(SoundingGridDocument source, int layer, SoundingGridLevelOfDetail levelOfDetail)
    {
        GridFile target = GridEngine.Grid(m_Target.GridHandle.GetPointer()), from = GridEngine.Grid(source.GridHandle.GetPointer());
        GridLayer into = target.Layer(layer);
        if (into == null || from.Layer(layer) == null)
            return false;
        foreach (KeyValuePair<long, GridCell> entry in from.Cells(from.Layer(layer), levelOfDetail))
        {
            Vertex center = from.Center(CellTable.Column(entry.Key), CellTable.Row(entry.Key), levelOfDetail);
            if (m_Options == null || PolygonTest.Contains(center, m_Options, true))
                GridEngine.JoinCell(target, into, center.X, center.Y, entry.Value, m_bOverwriteExisting);
        }
        GridEngine.Changed(target);
        return true;
    }

    /// <summary>Writes the merged target to its file.</summary>
    public bool CompleteMerge(int layer, SoundingGridLevelOfDetail levelOfDetail)
    {
        m_Target.Flush();
        return true;
    }
}

public partial class SafeGridHandle2
{
    public bool Rebuild(int layer)
    {
        return Document.SelectLayer(layer) && WalkFilteredSamples();
    }

    public bool Rebuild(Entity area, int layer)
    {
        return Document.SelectLayer(layer) && VisitAll(area);
    }
}

public abstract unsafe partial class SoundingGridWalker
{
    /// <summary>Loads a row of the selected layer, leaves out the cells the filter does not pass and visits it.</summary>
    private void a(int row)
    {
        Visit(null, true, row);
    }

    /// <summary>The same for the cells inside the area.</summary>
    private void a(Entity area, int row)
    {
        Visit(area, true, row);
    }

    /// <summary>The same for the cells outside the area.</summary>
    private void b(Entity area, int row)
    {
        Visit(area, false, row);
    }

    private void Visit(Entity area, bool inside, int row)
    {
        NativeRowHandle* handle = Module1.GetRow(Document.GridHandle.GetPointer(), (uint)row);
        Module1.ResetRow(handle);
        RowState state = GridEngine.Row(handle);
        SamplerState sampler = GridEngine.Sampler(state.Grid.Sampler);
        for (int column = 0; column < sampler.Columns; column++)
        {
            GridCell cell = GridEngine.Cell(sampler, column, row);
            if (cell == null || Passes(Filter, cell) || (area != null && PolygonTest.Contains(GridEngine.Center(sampler, column, row), area, true) != inside))
                continue;
            state.Excluded.Add(CellTable.Key(sampler.FirstColumn + column, sampler.FirstRow + row));
        }
        VisitSample(handle);
    }
}

public partial class OwnedSoundingGridWalker
{
    protected override unsafe void VisitSample(NativeRowHandle* row)
    {
        Module1.ProcessRow(row);
    }
}

public partial class ColumnWriter
{
    /// <summary>Sets every cell of the layer whose centre lies in the area to the value, as one sounding.</summary>
    private unsafe bool WriteColumn(Entity area, int layer, double value)
    {
        GridFile grid = GridEngine.Grid(_grid.GridHandle.GetPointer());
        GridLayer target = grid.Layer(layer);
        Envelope outline = GridEngine.Outline(area);
        if (target == null || outline.IsEmpty)
            return false;
        grid.PlaceOrigin(outline.West, outline.South);
        for (int column = grid.ColumnOf(outline.West, 0); column <= grid.ColumnOf(outline.East, 0); column++)
        {
            for (int row = grid.RowOf(outline.South, 0); row <= grid.RowOf(outline.North, 0); row++)
            {
                if (!PolygonTest.Contains(grid.Center(column, row, 0), area, true))
                    continue;
                GridCell cell = new GridCell();
                cell.Add(value, 128, 128, 0, 0);
                target.Cells[CellTable.Key(column, row)] = cell;
            }
        }
        GridEngine.Changed(grid);
        return true;
    }
}

public unsafe partial class RadialCandidateGenerator
{
    /// <summary>
    /// Adds to the entity, as rectangular boundaries, the tiles without data beside and at the
    /// corners of the tile: the candidates a radial search around it goes on to.
    /// </summary>
    private void CreateQuadTree(Entity entity, int tile)
    {
        GridFile grid = GridEngine.Grid(_DataManager.GridHandle.GetPointer());
        long key = GridEngine.Tiles(grid, 0)[tile];
        double size = Module1.GetNormedTileSize(_DataManager.GridHandle.GetPointer(), 0);
        Vertex center = new Vertex(grid.Origin.X + (CellTable.Column(key) + 0.5) * size, grid.Origin.Y + (CellTable.Row(key) + 0.5) * size);
        List<Bounds> candidates = CalcCentre(center, 0);
        candidates.AddRange(CalcCorner(center, 0));
        foreach (Bounds bounds in candidates)
        {
            VertexList ring = new Envelope(bounds.XMin, bounds.YMax, bounds.XMax, bounds.YMin).GetVertices();
            if (!entity.Boundaries().Exists(contour => contour.GetVertices()[0] == ring[0]))
                entity.Boundaries().Add(new ContourSet(ring));
        }
    }

    /// <summary>The tile of the level at the offset from the member; null when it holds data.</summary>
    private Bounds CreateUpper(double dx, double dy, Vertex tileMember, int level)
    {
        GridFile grid = GridEngine.Grid(_DataManager.GridHandle.GetPointer());
        double size = Module1.GetNormedTileSize(_DataManager.GridHandle.GetPointer(), level);
        int column = (int)System.Math.Floor((tileMember.X + dx - grid.Origin.X) / size), row = (int)System.Math.Floor((tileMember.Y + dy - grid.Origin.Y) / size);
        if (GridEngine.Tiles(grid, (SoundingGridLevelOfDetail)level).Contains(CellTable.Key(column, row)))
            return null;
        return new Bounds { XMin = grid.Origin.X + column * size, XMax = grid.Origin.X + (column + 1) * size, YMin = grid.Origin.Y + row * size, YMax = grid.Origin.Y + (row + 1) * size };
    }
}

public partial class SoundingGridSampler
{
    /// <summary>Splits the range into blocks of whole rows holding at most BlockSize cells (one row at least).</summary>
    private void BuildCells()
    {
        _cells = new List<Cell>();
        _cellIndex = 0;
        _sampleCount = (uint)(_range.ColumnCount * _range.RowCount);
        int rows = System.Math.Max(1, (int)_blockSize / System.Math.Max(1, _range.ColumnCount));
        for (int row = 0; row < _range.RowCount; row += rows)
            _cells.Add(new Cell(0, _range.ColumnCount, row, System.Math.Min(row + rows, _range.RowCount)));
        _minimumValue = _maximumValue = double.NaN;
    }

    /// <summary>The smallest and largest mean of the range's cells.</summary>
    private void ComputeValueRange()
    {
        foreach (SoundingGridBin bin in _range.Bins())
        {
            double mean = (double)bin.Data[SoundingGridBinProperty.SigmaX] / (int)bin.Data[SoundingGridBinProperty.Count];
            _minimumValue = mean >= _minimumValue ? _minimumValue : mean;
            _maximumValue = mean <= _maximumValue ? _maximumValue : mean;
        }
    }

    private partial class SampleEnumerator
    {
        /// <summary>The next filled cell of the range that lies in the enumerator's cell.</summary>
        public virtual bool MoveNext()
        {
            while (_inner.MoveNext())
            {
                _current = _inner.Current as SoundingGridBin;
                IRangePosition position = (IRangePosition)_inner;
                if (_current != null && _cell.Contains(position.ItemIndex, position.RowIndex))
                    return true;
            }
            return false;
        }
    }
}

/// <summary>Where a range enumerator stands: the column (item) and row of its cell.</summary>
internal interface IRangePosition
{
    int RowIndex { get; }

    int ItemIndex { get; }
}

public unsafe partial class RangeEnumerable
{
    private void ReleaseNative()
    {
        if (buffer != null)
        {
            Module1.Free(buffer);
            buffer = null;
        }
    }

    private bool ReadCurrent()
    {
        isAtEnd = cursor == null;
        currentRow = lastIndex;
        return !isAtEnd;
    }

    /// <summary>Points the range at a layer, area and level of detail and loads its first row; false when it holds no cell.</summary>
    internal bool a(int layerId, Envelope envelope, SoundingGridLevelOfDetail levelOfDetail)
    {
        if (!GridEngine.SetRange(buffer, layerId, levelOfDetail, envelope, SoundingGridAttribute.Mean) || ColumnCount * RowCount == 0)
            return false;
        return LoadRow(0) && ReadCurrent();
    }

    internal bool a(int layerId, Envelope envelope)
    {
        return a(layerId, envelope, SoundingGridLevelOfDetail.Lowest);
    }

    /// <summary>The range's filled cells as bins, row by row.</summary>
    internal IEnumerable<SoundingGridBin> Bins()
    {
        return GridEngine.Bins(GridEngine.Sampler(buffer));
    }

    private partial class RangeEnumerator : IRangePosition
    {
        private readonly NativeSampler* sampler;
        private readonly NativeRowHandle* row;
        private int rowIndex;
        private int itemIndex;

        /// <summary>Walks the range's cells from the row last loaded on, row by row.</summary>
        public RangeEnumerator(NativeSampler* sampler, NativeRowHandle* row, int rowIndex)
        {
            this.sampler = sampler;
            this.row = row;
            this.rowIndex = rowIndex;
            this.itemIndex = -1;
        }

        /// <summary>The cell as a bin; null for an empty cell.</summary>
        public virtual object Current
        {
            get { return GridEngine.Bin(GridEngine.Sampler(sampler), itemIndex, rowIndex); }
        }

        public virtual bool MoveNext()
        {
            if (row == null || sampler == null || rowIndex < 0)
                return false;
            if (++itemIndex >= *(int*)((byte*)sampler + 24))
            {
                itemIndex = 0;
                rowIndex++;
            }
            return rowIndex < *(int*)((byte*)sampler + 28);
        }
    }
}

public unsafe partial class GridSampler
{
    public bool Sample(int level, SoundingGridAttribute gridDataMode, SoundingGridLevelOfDetail lod)
    {
        return Sample(level, gridDataMode, (Envelope)null, lod);
    }

    public bool Sample(int level, SoundingGridAttribute gridDataMode, Envelope extent)
    {
        return Sample(level, gridDataMode, extent, SoundingGridLevelOfDetail.Lowest);
    }

    /// <summary>
    /// Samples the attribute of layer `level` at the level of detail over the extent (the layer's
    /// filled cells when null); false without a sampler, layer or cell.
    /// </summary>
    public bool Sample(int level, SoundingGridAttribute gridDataMode, Envelope extent, SoundingGridLevelOfDetail lod)
    {
        if (_sampler == null || !GridEngine.SetRange(_sampler, level, lod, extent, gridDataMode))
            return false;
        _gridDataMode = gridDataMode;
        _isLayer = true;
        GridFile grid = GridEngine.Grid(_grid.GridHandle.GetPointer());
        _envelope = extent ?? grid.Extent(grid.Layer(level));
        _rowIndex = -1;
        _nodePositionID = Width;
        return Width * Height > 0;
    }

    /// <summary>
    /// The next cell centre with its value, row by row; empty cells and cells outside the polygon
    /// are skipped, and NaN values too when RemoveNaNValues is set.
    /// </summary>
    public override bool MoveNext()
    {
        if (!_isLayer)
            return false;
        while (true)
        {
            if (++_nodePositionID >= Width)
            {
                if (_rowIndex + 1 >= Height)
                    return false;
                PrepareRow(_rowIndex + 1);
                _nodePositionID = 0;
            }
            double value = Module1.SampleIndexedValue(_row, 0, _nodePositionID);
            Vertex center = GridEngine.Center(GridEngine.Sampler(_sampler), _nodePositionID, _rowIndex);
            if ((_removeNaNValues && double.IsNaN(value)) || !IsInsideArea(center.X, center.Y))
                continue;
            _clashVertex = new Vertex3D(center.X, center.Y, value);
            return true;
        }
    }

    private void DisposeUnmanagedResources()
    {
        if (_sampler != null)
        {
            Module1.DeleteObject(_sampler);
            _sampler = null;
        }
    }
}

public partial class SoundingGridEvaluator
{
    /// <summary>
    /// The attribute of the render options (the mean when none), through the value operation when
    /// one is given, at the centre of each cell of the level over the envelope (the layer's filled
    /// cells when null); NaN for an empty cell. A level is coarsened until the cells fit in
    /// maxCells. The envelope of the cells comes back in resultEnvelope; null for a missing layer.
    /// </summary>
    public static unsafe GridResult<double> Evaluate(SoundingGridDocument document, int layerId, SoundingGridLevelOfDetail levelOfDetail, SoundingGridRenderOptions renderOptions, Envelope envelope, ValueOperation valueOperation, out Envelope resultEnvelope, int maxCells)
    {
        resultEnvelope = null;
        GridFile grid = GridEngine.Grid(document.GridHandle.GetPointer());
        GridLayer layer = grid.Layer(layerId);
        Envelope area = envelope == null || envelope.IsEmpty ? grid.Extent(layer) : envelope;
        if (layer == null || area.IsEmpty)
            return null;
        SoundingGridAttribute attribute = renderOptions == null || renderOptions.ActiveGridAttribute == null ? SoundingGridAttribute.Mean : renderOptions.ActiveGridAttribute.Attribute;
        int firstColumn, firstRow, columns, rows;
        while (true)
        {
            firstColumn = grid.ColumnOf(area.West, levelOfDetail);
            firstRow = grid.RowOf(area.South, levelOfDetail);
            columns = grid.ColumnOf(area.East - 1e-9, levelOfDetail) - firstColumn + 1;
            rows = grid.RowOf(area.North - 1e-9, levelOfDetail) - firstRow + 1;
            if ((long)columns * rows <= maxCells || levelOfDetail == SoundingGridLevelOfDetail.Overview)
                break;
            levelOfDetail++;
        }
        double cellSize = grid.Resolution(levelOfDetail);
        Vertex origin = new Vertex(grid.Origin.X + firstColumn * cellSize, grid.Origin.Y + firstRow * cellSize);
        resultEnvelope = new Envelope(origin.X, origin.Y + rows * cellSize, origin.X + columns * cellSize, origin.Y);
        if (valueOperation != null)
            valueOperation.Init(resultEnvelope.GetVertices());
        CellTable cells = grid.Cells(layer, levelOfDetail);
        GridResult<double> result = new GridResult<double>(columns, rows, origin, cellSize);
        for (int row = 0; row < rows; row++)
        {
            for (int column = 0; column < columns; column++)
            {
                GridCell cell;
                double value = cells.TryGetValue(CellTable.Key(firstColumn + column, firstRow + row), out cell) ? cell.Value(attribute) : double.NaN;
                if (valueOperation != null && !double.IsNaN(value))
                    value = valueOperation.Execute(GetCellPosition(column, row, origin, cellSize, cellSize / 2), value);
                result[column, row] = value;
            }
        }
        return result;
    }
}

public partial class NativeRegionChecker
{
    private unsafe void Finalise()
    {
        if (_Memory != null)
        {
            Module1.DeleteObject(_Memory);
            _Memory = null;
        }
    }

    /// <summary>True when the point lies in a filled cell of the grid's selected layer.</summary>
    public unsafe bool ContainsPoint(Vertex3D vertex)
    {
        return GridEngine.Contains(_Memory, vertex);
    }
}

public partial class NativeGridIndex
{
    /// <summary>True when the point lies in a filled cell of the index's layer at its level.</summary>
    public unsafe bool ContainsPoint(Vertex3D vertex)
    {
        return GridEngine.Contains(_Memory, vertex);
    }
}

public partial class NativeGridSurface
{
    private unsafe void Finalise()
    {
        _Surface = null;
    }
}

public partial class GridUpdateTask2
{
    private void Initialize()
    {
        SetCaption(string.Format("Update Grid: {0}", System.IO.Path.GetFileNameWithoutExtension(m_strGridFile)));
    }
}

public partial class GridCreator
{
    /// <summary>Creates the grid file with the cell size and origin.</summary>
    public override bool DoTask()
    {
        bool created = SoundingGridCreator.CreateGrid(_fileName, _cellSize, _origin, false);
        _progressController.Report(1.0, created ? "Grid created" : "Grid not created");
        return created;
    }
}

public partial class GridCreationTask
{
    /// <summary>
    /// Exports the QPD data source (an open session) into the grid file, which is first created
    /// when missing, the subdivision multiplier its cell size and the centre point its origin:
    /// every system of the data, through the pre-filter flags when they are used, stamped now.
    /// </summary>
    public override bool DoTask()
    {
        _Session = _DataSource as BathymetrySession;
        if (_Session == null || (!System.IO.File.Exists(_Filename) && !SoundingGridCreator.CreateGrid(_Filename, _SubdivisionMultiplier, _GridCenterPoint, false)))
            return false;
        return SoundingGridExporter.Export(_Session, _Filename, DateTime.Now, new List<int>(_Session.GetSystemNames().Keys), _UsePreFilterFlag ? _PreFilterFlags : uint.MaxValue, _Progress);
    }
}

public partial class GridUpdateWorker
{
    /// <summary>
    /// Runs the fill operation on the grid's selected layer, its progress passed on to the task,
    /// and writes the grid when the last file is to be saved; false without a writable grid or an
    /// operation.
    /// </summary>
    public override bool DoTask()
    {
        if (_GridSelectStage == null || !_GridSelectStage.Begin(_DataManager, -1))
            return false;
        _GridSelectStage.Progress.SetProgressChanged(UpdateGridEventHandler);
        _GridSelectStage.Fill();
        _StepCount++;
        if (_SaveLastFile)
            _DataManager.Flush();
        return true;
    }
}
