// The Fill() of the six grid fill operations, which the first commit declares abstract and none of
// its subclasses holds, on the grid engine stand-in (stubs/007_Solbetec/GridEngine.cs).
extern alias p010;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Solbetec.File.Points;
using Solbetec.Geometry;
using Solbetec.Math.Operations;
using Solbetec.SharedFiles.Digipol;
using Solbetec.SharedFiles.SoundingGrid;

/// <summary>
/// The layer a fill operation writes to: of the document it began with, or of the grid file it
/// began from (opened here, written back on Dispose). A write goes only into a cell whose type
/// (0 empty, 1 filled, 4 interpolated) the operation's CellType lists, with the operation's
/// quality and processing time; in Overwrite mode the first write of the fill replaces what the
/// cell held, later writes and Merge mode add to it.
/// </summary>
internal sealed unsafe class FillTarget : IDisposable
{
    private readonly GridFillOperation _operation;
    private readonly SoundingGridDocument _opened;
    private readonly List<byte> _cellTypes;
    private readonly HashSet<long> _written = new HashSet<long>();
    private readonly double _time;
    public readonly GridFile Grid;
    public readonly GridLayer Layer;

    public FillTarget(GridFillOperation operation, SoundingGridDocument document, string fileName, int layer, double processingDays)
    {
        _operation = operation;
        _cellTypes = operation.CellTypeAsList;
        _time = processingDays;
        if (document == null)
        {
            _opened = document = new SoundingGridDocument();
            if (!document.LoadFile(fileName))
                return;
        }
        Grid = GridEngine.Grid(document.GridHandle.GetPointer());
        Layer = Grid.Layer(layer < 0 ? Grid.Selected : layer);
    }

    /// <summary>The area to fill: the operation's entity, or the layer's filled cells.</summary>
    public Envelope Area
    {
        get { return _operation.Entity != null ? GridEngine.Outline(_operation.Entity) : Grid.Extent(Layer); }
    }

    public bool Inside(Vertex point)
    {
        return _operation.Entity == null || PolygonTest.Contains(point, _operation.Entity, true);
    }

    /// <summary>The cells whose centres lie in the area and inside the entity.</summary>
    public IEnumerable<long> CellsIn(Envelope area)
    {
        if (area.IsEmpty || double.IsNaN(Grid.Origin.X))
            yield break;
        for (int row = Grid.RowOf(area.South, 0); row <= Grid.RowOf(area.North, 0); row++)
        {
            for (int column = Grid.ColumnOf(area.West, 0); column <= Grid.ColumnOf(area.East, 0); column++)
            {
                Vertex center = Grid.Center(column, row, 0);
                if (area.Contains(center) && Inside(center))
                    yield return CellTable.Key(column, row);
            }
        }
    }

    public Vertex Center(long key)
    {
        return Grid.Center(CellTable.Column(key), CellTable.Row(key), 0);
    }

    /// <summary>The centres of the filled cells with their means.</summary>
    public List<Vertex3D> Values()
    {
        return Layer.Cells.Select(entry => new Vertex3D(Center(entry.Key).X, Center(entry.Key).Y, entry.Value.Value(SoundingGridAttribute.Mean))).ToList();
    }

    public bool Write(double x, double y, double value, byte flags)
    {
        Grid.PlaceOrigin(x, y);
        long key = CellTable.Key(Grid.ColumnOf(x, 0), Grid.RowOf(y, 0));
        GridCell cell;
        Layer.Cells.TryGetValue(key, out cell);
        if (!_written.Contains(key))
        {
            if (!_cellTypes.Contains(cell == null ? (byte)0 : cell.Flags))
                return false;
            if (_operation.FillWriteMode == SoundingGridFillWriteMode.Overwrite)
                cell = null;
            _written.Add(key);
        }
        if (cell == null)
            Layer.Cells[key] = cell = new GridCell { Flags = flags };
        Grid.Add(cell, key, x, y, value, _operation.QualityFlag, _time);
        return true;
    }

    public void Dispose()
    {
        if (Grid != null)
            GridEngine.Changed(Grid);
        _operation.Progress.Report(1.0, string.Format("{0} cells written", _written.Count), _written.Count);
        if (_opened != null)
            _opened.Dispose();
    }
}

public partial class DigipolRunner
{
    /// <summary>
    /// Writes the vertices of the chosen lines of a contour file (lines "LINE X Y Z") to a points
    /// file, at the line's level (the key) unless useZValues keeps their own height. False when
    /// the files cannot be read or written.
    /// </summary>
    private bool OutputToFile(string file, string tempFile, Solbetec.Collections.Generic.SerializeableDictionary<int, List<int>> lines, bool useZValues)
    {
        try
        {
            using (StreamWriter writer = new StreamWriter(tempFile))
            {
                foreach (string line in File.ReadLines(file))
                {
                    double[] values = GridFileSettings.Numbers(line);
                    foreach (KeyValuePair<int, List<int>> level in lines)
                    {
                        if (values.Length >= 4 && level.Value.Contains((int)values[0]))
                            writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", values[1], values[2], useZValues ? values[3] : level.Key));
                    }
                }
            }
            return true;
        }
        catch (IOException)
        {
            return false;
        }
    }

    /// <summary>
    /// Interpolates the layer with the external Digipol program: the layer's cells go to its
    /// points file, the chosen contour and iso lines to theirs and the settings to its settings
    /// file; the grid it writes (an ArcInfo ASCII grid over the area) fills the cells of the cell
    /// type as interpolated cells. The temporary files are deleted afterwards.
    /// </summary>
    public override void Fill()
    {
        using (FillTarget target = new FillTarget(this, Document, Filename, base.Option, ProcessingDaysDecimal))
        {
            if (target.Layer == null)
                return;
            _option.InitTempFiles();
            var files = _option.TempFileNames;
            File.WriteAllLines(files[DigipolOptions.TempFileTypes.Points], target.Values().Select(point => string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", point.X, point.Y, point.Z)));
            bool contours = _option.UseContours && OutputToFiles(), isos = _option.UseIsos && OutputIsosToFile();
            Envelope area = double.IsNaN(_option.AreaMinimum.X) ? target.Area : new Envelope(_option.AreaMinimum.X, _option.AreaMaximum.Y, _option.AreaMaximum.X, _option.AreaMinimum.Y);
            File.WriteAllLines(files[DigipolOptions.TempFileTypes.Settings], new[]
            {
                "points " + files[DigipolOptions.TempFileTypes.Points],
                "contours " + (contours ? files[DigipolOptions.TempFileTypes.Contour] : string.Empty),
                "isos " + (isos ? files[DigipolOptions.TempFileTypes.Iso] : string.Empty),
                "grid " + files[DigipolOptions.TempFileTypes.Ascii],
                string.Format(CultureInfo.InvariantCulture, "area {0} {1} {2} {3}", area.West, area.South, area.East, area.North),
                string.Format(CultureInfo.InvariantCulture, "cellsize {0}", target.Grid.CellSize),
                string.Format("iterations {0} {1}", _option.MinimumIterations, _option.MaximumIterations),
                string.Format("search {0} {1}", _option.SearchDistance, _option.DirectionalDistance),
                string.Format("shape {0} {1} {2}", _option.AngleResolution, _option.Convergence, _option.EllipseRatio),
            });
            RunDigipol();
            if (File.Exists(files[DigipolOptions.TempFileTypes.Ascii]))
            {
                foreach (Vertex3D point in GridFileSettings.ReadArcInfo(files[DigipolOptions.TempFileTypes.Ascii], true))
                {
                    if (target.Inside(point))
                        target.Write(point.X, point.Y, point.Z, 4);
                }
            }
            foreach (string file in files.Values)
                File.Delete(file);
        }
    }
}

public partial class GridFileSettings
{
    private static readonly char[] Separators = { ' ', ',', ';', '\t' };

    /// <summary>The numbers of a text line; empty when one of its words is not a number.</summary>
    internal static double[] Numbers(string line)
    {
        string[] words = line.Split(Separators, StringSplitOptions.RemoveEmptyEntries);
        double[] values = new double[words.Length];
        for (int i = 0; i < words.Length; i++)
        {
            if (!double.TryParse(words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]))
                return new double[0];
        }
        return values;
    }

    /// <summary>The cells of an ArcInfo ASCII grid with a value, at their centres; with reverseRows off the rows run from the south.</summary>
    internal static IEnumerable<Vertex3D> ReadArcInfo(string file, bool reverseRows)
    {
        using (ArcInfoPointsReader reader = new ArcInfoPointsReader(file))
        {
            ArcInfoHeader header = reader.Header;
            foreach (Vertex3D cell in reader)
            {
                if (double.IsNaN(cell.X) || cell.Z == header.NoDataValue)
                    continue;
                yield return reverseRows ? cell : new Vertex3D(cell.X, 2 * header.Origin.Y + header.NumberOfRows * header.CellSize - cell.Y, cell.Z);
            }
        }
    }

    /// <summary>The points of the i-th file, read by the file type.</summary>
    private IEnumerable<Vertex3D> Points(int i)
    {
        if (_FileType == FileType.ArcInfo)
            return ReadArcInfo(_FileNames[i], _ReverseRows);
        if (_FileType == FileType.ASCII)
            return File.ReadLines(_FileNames[i]).Skip(i < _SkipLines.Count ? _SkipLines[i] : 0).Select(Numbers)
                .Where(values => values.Length >= 3).Select(values => new Vertex3D(values[0], values[1], values[2]));
        using (BathymetrySession session = new BathymetrySession())
        {
            if (!session.Open(_FileNames[i]))
                return new List<Vertex3D>();
            return session.GetSystemNames().Keys.SelectMany(system => SoundingGridExporter.Soundings(session, system, uint.MaxValue)).Select(point => point.Position).ToList();
        }
    }

    /// <summary>
    /// Imports the files into the layer as soundings: ASCII files as lines "X Y Z" after the lines
    /// to skip, ArcInfo ASCII grids cell by cell, QPD data with the soundings of all its systems.
    /// Depths are scaled by DepthScale; with XYFilter,
    /// points outside the entity are left out. One progress message goes out per file.
    /// </summary>
    public override void Fill()
    {
        using (FillTarget target = new FillTarget(this, Document, Filename, Option, ProcessingDaysDecimal))
        {
            if (target.Layer == null)
                return;
            for (int i = 0; i < _FileNames.Count; i++)
            {
                foreach (Vertex3D point in Points(i))
                {
                    if (!XYFilter || target.Inside(point))
                        target.Write(point.X, point.Y, point.Z * DepthScale, 1);
                }
                Progress.Report((i + 1.0) / _FileNames.Count, _FileNames[i]);
                _NumberOfMessagesSent++;
            }
        }
    }
}

public partial class OffsetSettings
{
    /// <summary>
    /// Widens the layer's data by the tolerance: each empty cell within the tolerance of a filled
    /// cell takes the value of the nearest one, as an interpolated cell.
    /// </summary>
    public override void Fill()
    {
        using (FillTarget target = new FillTarget(this, Document, Filename, Option, ProcessingDaysDecimal))
        {
            if (target.Layer == null)
                return;
            List<Vertex3D> known = target.Values();
            OutlineBuilder area = new OutlineBuilder();
            Envelope extent = target.Area;
            area.Add(extent.GetLowerLeft());
            area.Add(extent.GetUpperRight());
            area.Inflate(_Tolerance, _Tolerance);
            foreach (long key in target.CellsIn(area).Where(key => !target.Layer.Cells.ContainsKey(key)).ToList())
            {
                Vertex center = target.Center(key);
                double best = _Tolerance, value = double.NaN;
                foreach (Vertex3D point in known)
                {
                    double distance = Math.Sqrt((point.X - center.X) * (point.X - center.X) + (point.Y - center.Y) * (point.Y - center.Y));
                    if (distance <= best)
                    {
                        best = distance;
                        value = point.Z;
                    }
                }
                if (!double.IsNaN(value))
                    target.Write(center.X, center.Y, value, 4);
            }
        }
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

    /// <summary>
    /// Interpolates the empty cells of the area tile by tile (the tiles MakeQuadTree splits it
    /// into) by quadrant search: the nearest filled cell within Width in each of the four
    /// quadrants around the cell, weighted by the inverse square of its distance. With
    /// FindAllSets every quadrant must hold one.
    /// </summary>
    public override void Fill()
    {
        using (FillTarget target = new FillTarget(this, Document, Filename, Option, ProcessingDaysDecimal))
        {
            if (target.Layer == null || target.Area.IsEmpty)
                return;
            List<Vertex3D> known = target.Values(), found = new List<Vertex3D>();
            foreach (Envelope tile in MakeQuadTree(target.Area))
            {
                foreach (long key in target.CellsIn(tile))
                {
                    Vertex center = target.Center(key);
                    if (target.Layer.Cells.ContainsKey(key) || found.Exists(point => point.X == center.X && point.Y == center.Y))
                        continue;
                    double[] distances = { double.MaxValue, double.MaxValue, double.MaxValue, double.MaxValue };
                    double[] values = new double[4];
                    foreach (Vertex3D point in known)
                    {
                        double dx = point.X - center.X, dy = point.Y - center.Y, distance = Math.Sqrt(dx * dx + dy * dy);
                        int quadrant = (dx >= 0 ? 0 : 1) + (dy >= 0 ? 0 : 2);
                        if (distance <= _Width && distance < distances[quadrant])
                        {
                            distances[quadrant] = distance;
                            values[quadrant] = point.Z;
                        }
                    }
                    double sum = 0.0, weights = 0.0;
                    int sets = 0;
                    for (int quadrant = 0; quadrant < 4; quadrant++)
                    {
                        if (distances[quadrant] == double.MaxValue)
                            continue;
                        sets++;
                        sum += values[quadrant] / (distances[quadrant] * distances[quadrant]);
                        weights += 1.0 / (distances[quadrant] * distances[quadrant]);
                    }
                    if (sets > 0 && (!_FindAllSets || sets == 4))
                        found.Add(new Vertex3D(center.X, center.Y, sum / weights));
                }
            }
            foreach (Vertex3D point in found)
                target.Write(point.X, point.Y, point.Z, 4);
        }
    }
}

public partial class GridAccumulator
{
    /// <summary>
    /// Writes the layer's cells of the cell type inside the entity as lines "X Y VALUE" (the mean
    /// times DepthScale) to the file ExportName, and to the Writer when one is set. The layer is
    /// this operation's Option, or the one it began with when that is not set.
    /// </summary>
    public override void Fill()
    {
        using (FillTarget target = new FillTarget(this, Document, Filename, _Option >= 0 ? _Option : base.Option, ProcessingDaysDecimal))
        {
            if (target.Layer == null)
                return;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<long, GridCell> entry in target.Layer.Cells)
            {
                Vertex center = target.Center(entry.Key);
                if (!CellTypeAsList.Contains(entry.Value.Flags) || !target.Inside(center))
                    continue;
                string line = string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", center.X, center.Y, entry.Value.Value(SoundingGridAttribute.Mean) * DepthScale);
                lines.Add(line);
                if (Writer != null)
                    Writer.WriteText(line);
            }
            if (!string.IsNullOrEmpty(_ExportName))
                File.WriteAllLines(_ExportName, lines);
        }
    }
}

namespace Solbetec.SharedFiles.SoundingGrid
{
    public partial class SoundingGridFillDesignModel
    {
        /// <summary>
        /// Sets each cell of the area (the entity, or the layer's filled cells) that the design
        /// model's layer covers to the model's height there.
        /// </summary>
        public override void Fill()
        {
            using (FillTarget target = new FillTarget(this, Document, Filename, Option, ProcessingDaysDecimal))
            using (p010::CadValueOperation design = new p010::CadValueOperation { FileName = _designModel, LayerId = _designLayer, OperationType = ValueOperationType.Copy })
            {
                if (target.Layer == null || target.Area.IsEmpty || !design.Init(target.Area.GetVertices()))
                    return;
                foreach (long key in target.CellsIn(target.Area).ToList())
                {
                    Vertex center = target.Center(key);
                    double height = design.Execute(center, 0.0);
                    if (!double.IsNaN(height))
                        target.Write(center.X, center.Y, height, 1);
                }
            }
        }
    }
}
