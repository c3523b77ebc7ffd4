// Members of the sounding grid classes that the first commit calls and does not hold. The ones
// that only keep managed or native state are written here; the ones whose work is the grid
// engine's (opening, building, merging, sampling and exporting grids) report through the engine
// stand-in that it does not do them yet (stubs/007_Solbetec/NativeEngine.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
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

    private void a()
    {
        if (_grid != null && _ownsGrid)
            Module1.FreeNative(_grid);
        _grid = null;
    }
}

public partial class SoundingGridDocument
{
    private bool b(string fileName, bool readOnly)
    {
        throw NativeEngine.Pending("open a sounding grid");
    }

    private bool b(string fileName, double binSize, int decimals, Vertex origin, bool readOnly)
    {
        throw NativeEngine.Pending("open a sounding grid at a bin size");
    }

    private bool b(List<int> elements, string name, SoundingGridLayerType type)
    {
        throw NativeEngine.Pending("add an element layer");
    }

    private bool b(SoundingGridLayerConfiguration configuration, string name, SoundingGridLayerType type)
    {
        throw NativeEngine.Pending("add a layer");
    }

    public bool TryGetInfo(out SoundingGridInfo info)
    {
        throw NativeEngine.Pending("read a grid's info");
    }

    public Envelope GetEnvelope()
    {
        throw NativeEngine.Pending("read a grid's extent");
    }
}

public partial class GridFileInfoReader
{
    private static void ReadStatistics(SoundingGridDocument grid, GridFileInfo info)
    {
        throw NativeEngine.Pending("read a grid's statistics");
    }
}

public partial class SoundingGridCreator
{
    public static bool CreateGrid(string path, double cellSize, Vertex origin, bool autoOrigin, SoundingGridLayerType layerType)
    {
        throw NativeEngine.Pending("create a sounding grid");
    }

    public static bool CreateCountLayer(string path)
    {
        throw NativeEngine.Pending("create a count layer");
    }
}

public unsafe partial class GridBuilder
{
    private int _layerIndex;

    public void SetLayerIndex(int layer)
    {
        _layerIndex = layer;
    }

    private bool AddGridExtent(SoundingGridDocument grid)
    {
        throw NativeEngine.Pending("read a grid's extent");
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
    private bool CreateSoudingGrid()
    {
        throw NativeEngine.Pending("build a grid from a data source");
    }

    private void Save()
    {
        throw NativeEngine.Pending("save a built grid");
    }
}

public unsafe partial class PartitionWriter
{
    public bool ReadFromFile(string path)
    {
        throw NativeEngine.Pending("read a partition file");
    }

    public void DeletePartitions()
    {
        throw NativeEngine.Pending("delete partition files");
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
    public bool Update(int priority, List<string> dataFiles, List<string> qualifierFiles, bool updateExisting)
    {
        throw NativeEngine.Pending("update a grid from files");
    }
}

public partial class GridMerger3
{
    public bool Merge(SoundingGridDocument source, int layer, SoundingGridLevelOfDetail levelOfDetail)
    {
        throw NativeEngine.Pending("merge a grid");
    }

    public bool CompleteMerge(int layer, SoundingGridLevelOfDetail levelOfDetail)
    {
        throw NativeEngine.Pending("complete a merge");
    }
}

public partial class SafeGridHandle2
{
    public bool Rebuild(int layer)
    {
        return WalkFilteredSamples();
    }

    public bool Rebuild(Entity area, int layer)
    {
        return VisitAll(area);
    }
}

public abstract unsafe partial class SoundingGridWalker
{
    private void a(int row)
    {
        throw NativeEngine.Pending("walk a grid row");
    }

    private void a(Entity area, int row)
    {
        throw NativeEngine.Pending("walk a grid row in an area");
    }

    private void b(Entity area, int row)
    {
        throw NativeEngine.Pending("walk a grid row in an area");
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
    private bool WriteColumn(Entity area, int layer, double value)
    {
        throw NativeEngine.Pending("write a value into an area");
    }
}

public unsafe partial class RadialCandidateGenerator
{
    private void CreateQuadTree(Entity entity, int tile)
    {
        throw NativeEngine.Pending("search a tile quad tree");
    }

    private Bounds CreateUpper(double dx, double dy, Vertex tileMember, int level)
    {
        throw NativeEngine.Pending("search a tile quad tree");
    }
}

public unsafe partial class QuadrantSplitter
{
    /// <summary>The number of cells of the grid's lowest level that the tile covers.</summary>
    private double GetTileSize(Envelope tile)
    {
        double resolution = Document.GetLowestResolution();
        return tile.Width / resolution * (tile.Height / resolution);
    }

    public override void Fill()
    {
        throw NativeEngine.Pending("fill a grid by quadrants");
    }
}

public partial class SoundingGridSampler
{
    private void BuildCells()
    {
        throw NativeEngine.Pending("build sampler cells");
    }

    private void ComputeValueRange()
    {
        throw NativeEngine.Pending("compute a sampler's value range");
    }

    private partial class SampleEnumerator
    {
        public virtual bool MoveNext()
        {
            while (_inner.MoveNext())
            {
                _current = _inner.Current as SoundingGridBin;
                if (_current != null)
                    return true;
            }
            return false;
        }
    }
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

    internal bool a(int layerId, Envelope envelope, SoundingGridLevelOfDetail levelOfDetail)
    {
        throw NativeEngine.Pending("select a grid range");
    }

    internal bool a(int layerId, Envelope envelope)
    {
        return a(layerId, envelope, SoundingGridLevelOfDetail.Lowest);
    }

    private partial class RangeEnumerator
    {
        private readonly NativeSampler* sampler;
        private readonly NativeRowHandle* row;
        private int rowIndex;
        private int itemIndex;

        /// <summary>Walks the cells of the row last loaded, row index first.</summary>
        public RangeEnumerator(NativeSampler* sampler, NativeRowHandle* row, int rowIndex)
        {
            this.sampler = sampler;
            this.row = row;
            this.rowIndex = rowIndex;
            this.itemIndex = -1;
        }

        public virtual object Current
        {
            get { return Module1.SampleIndexedValue(row, 0, itemIndex); }
        }

        public virtual bool MoveNext()
        {
            if (row == null || sampler == null)
                return false;
            itemIndex++;
            return itemIndex < *(int*)((byte*)sampler + 24);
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

    public bool Sample(int level, SoundingGridAttribute gridDataMode, Envelope extent, SoundingGridLevelOfDetail lod)
    {
        throw NativeEngine.Pending("sample a grid");
    }

    public override bool MoveNext()
    {
        throw NativeEngine.Pending("sample a grid");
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
    public static GridResult<double> Evaluate(SoundingGridDocument document, int layerId, SoundingGridLevelOfDetail levelOfDetail, SoundingGridRenderOptions renderOptions, Envelope envelope, ValueOperation valueOperation, out Envelope resultEnvelope, int maxCells)
    {
        throw NativeEngine.Pending("evaluate a grid");
    }
}

public partial class ExportOptions
{
    private void WriteERMapperASCIIFile()
    {
        throw NativeEngine.Pending("export an ER Mapper ASCII grid");
    }

    private void WriteArcInfoAsciFile()
    {
        throw NativeEngine.Pending("export an ArcInfo ASCII grid");
    }
}

public partial class GeoTiffExporter
{
    public override void Run()
    {
        throw NativeEngine.Pending("export a GeoTIFF");
    }

    private unsafe Node* Create8bppRawData(GridResult<double> data)
    {
        throw NativeEngine.Pending("export a GeoTIFF");
    }

    private Bitmap Create32bppBitmap(GridResult<double> data)
    {
        throw NativeEngine.Pending("export a GeoTIFF");
    }

    private unsafe Node* CreateRawData(Bitmap bitmap)
    {
        throw NativeEngine.Pending("export a GeoTIFF");
    }

    private unsafe Node* Create32bppRawData(GridResult<double> data)
    {
        throw NativeEngine.Pending("export a GeoTIFF");
    }
}

public partial class SoundingGridFileWriter
{
    public override void Run()
    {
        throw NativeEngine.Pending("write a grid file");
    }
}

public partial class SoundingGridNamedReader
{
    public override void Run()
    {
        throw NativeEngine.Pending("read a named grid");
    }
}

public partial class SafeGridHandle
{
    public override void Run()
    {
        throw NativeEngine.Pending("read a grid");
    }
}

public partial class TaskNotifier
{
    private void ProcessGrid(string path)
    {
        throw NativeEngine.Pending("process a grid");
    }
}

public partial class DigipolRunner
{
    private bool OutputToFile(string file, string tempFile, Solbetec.Collections.Generic.SerializeableDictionary<int, List<int>> lines, bool useZValues)
    {
        throw NativeEngine.Pending("write Digipol contours");
    }

    public override void Fill()
    {
        throw NativeEngine.Pending("fill a grid with Digipol");
    }
}

public partial class GridFileSettings
{
    public override void Fill()
    {
        throw NativeEngine.Pending("import an ASCII grid");
    }
}

public partial class OffsetSettings
{
    public override void Fill()
    {
        throw NativeEngine.Pending("offset a grid");
    }
}

public partial class GridAccumulator
{
    public override void Fill()
    {
        throw NativeEngine.Pending("accumulate into a grid");
    }
}

namespace Solbetec.SharedFiles.SoundingGrid
{
    public partial class SoundingGridFillDesignModel
    {
        public override void Fill()
        {
            throw NativeEngine.Pending("fill a grid from a design model");
        }
    }

    public partial class SoundingGridRenderOptions
    {
        public void Serialize(System.IO.BinaryWriter writer)
        {
            throw NativeEngine.Pending("write render options");
        }

        public void Deserialize(System.IO.BinaryReader reader)
        {
            throw NativeEngine.Pending("read render options");
        }
    }
}

public partial class SoundingGridExporter
{
    public static bool Export(BathymetrySession session, string filename, DateTime date, List<int> systems, uint preFilterFlags, ProgressReporter progress)
    {
        throw NativeEngine.Pending("export QPD data into a grid");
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

    public bool ContainsPoint(Vertex3D vertex)
    {
        throw NativeEngine.Pending("test a point against a grid region");
    }
}

public partial class NativeGridIndex
{
    public bool ContainsPoint(Vertex3D vertex)
    {
        throw NativeEngine.Pending("test a point against a grid index");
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
