/*
 * Turns each layer setting into a surface that the calculation can sum over and sample. Open reads
 * the layer's type and builds one of three surfaces. A Level is a constant height. GridCells holds
 * the filled cells of a sounding grid. A Tin is a triangulated surface, made from survey
 * soundings, from a grid's cell centres or from the first mesh of a CAD layer. Callers use Cells
 * and HeightAt. A Level leaves Cells null and has its height everywhere, while the other surfaces
 * give NaN where they have no data.
 */
namespace Solbetec.VolumeCalculation
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Solbetec.Geometry;
    using Solbetec.SharedFiles.SoundingGrid;

    /// <summary>
    /// A layer as the calculation sees it: its cells (null for a level, which has no extent of its
    /// own) and its height at a position (NaN where it has none).
    /// </summary>
    internal abstract unsafe class LayerSurface
    {
        /// <summary>
        /// One sample of a layer: the plan position of its centre, the layer's height there, and
        /// the plan area it stands for, which weights the sample in the sums.
        /// </summary>
        internal struct Cell
        {
            internal double X;
            internal double Y;
            internal double Z;
            internal double Area;
        }

        /// <summary>
        /// Set by every constructor that has an extent and left null by Level, so callers must
        /// check it before use.
        /// </summary>
        internal List<Cell> Cells;

        internal abstract double HeightAt(double x, double y);

        /// <summary>The layer's surface; linkDistance is the longest edge a grid's triangles may have (0 for any).</summary>
        internal static LayerSurface Open(NativeLayerSettings* layer, double linkDistance)
        {
            // The settings block is read as the subtype its Type names, and each case casts the
            // pointer to that layout before reading its fields.
            switch ((LayerType)layer->Type)
            {
                case LayerType.Survey:
                    // The soundings of the data file are triangulated, and linkDistance limits the
                    // edge length.
                    return Tin.FromPoints(Soundings(StdString.Get(&((NativeSurveySettings*)layer)->FileName)), linkDistance);
                case LayerType.Reference:
                    return new Level(((NativeReferenceSettings*)layer)->Height);
                case LayerType.Grid:
                    NativeGridSettings* grid = (NativeGridSettings*)layer;
                    GridCells cells = new GridCells(StdString.Get(&grid->FileName), grid->LayerId, grid->Attribute);
                    // The grid file is always read first. With UseGridCells nonzero its cells are
                    // used as they are. Otherwise their centres and values become points for a
                    // triangulation.
                    return grid->UseGridCells != 0 ? (LayerSurface)cells : Tin.FromPoints(cells.Cells.ConvertAll(c => new Vertex3D(c.X, c.Y, c.Z)), linkDistance);
                case LayerType.Gis:
                    NativeCadSettings* cad = (NativeCadSettings*)layer;
                    return Tin.FromDrawing(StdString.Get(&cad->FileName), cad->LayerId);
            }
            // Any other type, or a value that names no type, ends here.
            throw new NotSupportedException("The calculation does not read " + (LayerType)layer->Type + " layers.");
        }

        /// <summary>The soundings of all the systems of QPD data, as a grid import takes them.</summary>
        private static List<Vertex3D> Soundings(string fileName)
        {
            List<Vertex3D> soundings = new List<Vertex3D>();
            // The using block closes the session even when the open fails and the exception
            // leaves.
            using (BathymetrySession session = new BathymetrySession())
            {
                if (!session.Open(fileName))
                    throw new FileNotFoundException("Cannot open the survey data.", fileName);
                // Every system in the data is read, so the soundings of all systems go into one
                // list, in the order the systems and their points come.
                foreach (int system in session.GetSystemNames().Keys)
                    foreach (TrackPoint point in SoundingGridExporter.Soundings(session, system, uint.MaxValue))
                        soundings.Add(point.Position);
            }
            return soundings;
        }

        /// <summary>
        /// A flat surface: Cells stays null, so the calculation samples the other layer, and
        /// HeightAt never returns NaN.
        /// </summary>
        private sealed class Level : LayerSurface
        {
            private readonly double _height;

            internal Level(double height)
            {
                this._height = height;
            }

            internal override double HeightAt(double x, double y)
            {
                return this._height;
            }
        }

        /// <summary>
        /// The filled cells of a sounding grid's layer at full detail: each its centre, the
        /// attribute's value and the cell's area.
        /// </summary>
        private sealed class GridCells : LayerSurface
        {
            private readonly GridResult<double> _values;

            internal GridCells(string fileName, int layerId, NativeGridAttribute attribute)
            {
                using (SoundingGridDocument document = new SoundingGridDocument())
                {
                    if (!document.LoadFileWithFlag(fileName) || !document.IsValid())
                        throw new FileNotFoundException("Cannot open the grid.", fileName);
                    Envelope extent;
                    this._values = SoundingGridEvaluator.EvaluateAttribute(document, layerId, ToGridAttribute(attribute), SoundingGridLevelOfDetail.Lowest, null, null, out extent);
                }
                // A null result means the layer or attribute gave nothing, and it is turned into
                // an ArgumentException after the document is closed.
                if (this._values == null)
                    throw new ArgumentException("The grid has no layer " + layerId + " with data.", "layerId");
                // Cells are square with side CellSize, and a cell's centre lies half a cell past
                // its corner. Example: Origin.X 100, size 2 and column 3 give X = 100 + 3.5 × 2 =
                // 107 and Area 4.
                double size = this._values.CellSize;
                this.Cells = new List<Cell>();
                for (int row = 0; row < this._values.Rows; row++)
                    for (int column = 0; column < this._values.Columns; column++)
                        if (!double.IsNaN(this._values[column, row]))
                            this.Cells.Add(new Cell { X = this._values.Origin.X + (column + 0.5) * size, Y = this._values.Origin.Y + (row + 0.5) * size, Z = this._values[column, row], Area = size * size });
            }

            /// <summary>The grid's attribute as 007 names it; the shallow value is the grid's minimum, the deep one its maximum.</summary>
            private static SoundingGridAttribute ToGridAttribute(NativeGridAttribute attribute)
            {
                switch (attribute)
                {
                    case NativeGridAttribute.Mean: return SoundingGridAttribute.Mean;
                    case NativeGridAttribute.Deep: return SoundingGridAttribute.Maximum;
                    case NativeGridAttribute.Shallow: return SoundingGridAttribute.Minimum;
                    case NativeGridAttribute.Count: return SoundingGridAttribute.Count;
                    case NativeGridAttribute.SD: return SoundingGridAttribute.StandardDeviation;
                    case NativeGridAttribute.Time: return SoundingGridAttribute.DateTime;
                    case NativeGridAttribute.Quality: return SoundingGridAttribute.Quality;
                }
                throw new NotSupportedException("A grid has no " + attribute + " attribute to calculate with.");
            }

            internal override double HeightAt(double x, double y)
            {
                // Floor rather than truncation makes positions left of or below the origin give
                // -1, so they fall outside. Example: Origin.X 100, size 2: x 105 gives floor(2.5)
                // = 2, the cell from 104 to 106; x 99 gives -1 and so NaN.
                int column = (int)System.Math.Floor((x - this._values.Origin.X) / this._values.CellSize);
                int row = (int)System.Math.Floor((y - this._values.Origin.Y) / this._values.CellSize);
                // Outside the grid, and in empty cells, which hold NaN, the height is NaN.
                return column < 0 || row < 0 || column >= this._values.Columns || row >= this._values.Rows ? double.NaN : this._values[column, row];
            }
        }

        /// <summary>
        /// A triangulated surface: its triangles are the cells (centroid, plan area, mean height),
        /// and the height inside one lies on its plane.
        /// </summary>
        private sealed class Tin : LayerSurface
        {
            /// <summary>
            /// Kept beside Cells because HeightAt needs the vertices and not just the centroids.
            /// </summary>
            private readonly List<Vertex3D[]> _triangles;

            private Tin(List<Vertex3D[]> triangles)
            {
                this._triangles = triangles;
                this.Cells = new List<Cell>();
                // Each triangle gives one cell: its centroid, the mean of its three vertex
                // heights, and half the absolute cross product as plan area, positive for either
                // winding. Example: (0,0,0), (2,0,2), (0,2,4) give centre (2/3, 2/3), Z 2 and Area
                // 4 / 2 = 2.
                foreach (Vertex3D[] t in triangles)
                    this.Cells.Add(new Cell { X = (t[0].X + t[1].X + t[2].X) / 3, Y = (t[0].Y + t[1].Y + t[2].Y) / 3, Z = (t[0].Z + t[1].Z + t[2].Z) / 3, Area = System.Math.Abs(Cross(t[0], t[1], t[2].X, t[2].Y)) / 2 });
            }

            /// <summary>The Delaunay triangulation (007's) of the points, without edges longer than linkDistance.</summary>
            internal static Tin FromPoints(List<Vertex3D> soundings, double linkDistance)
            {
                Vertex3DList points = new Vertex3DList();
                points.AddRange(soundings);
                using (GeometryBuilder builder = new GeometryBuilder())
                {
                    // A linkDistance of 0 or less becomes infinity, so no edge counts as too long.
                    GeometryWriter.SetMaxEdgeLength(builder, linkDistance > 0 ? linkDistance : double.PositiveInfinity);
                    // The Tin is built inside the using block, so its triangles and cells are
                    // taken before the builder is disposed.
                    return new Tin(TriangulationExporter.Export(builder, points).Triangles);
                }
            }

            /// <summary>The first triangle mesh of a CAD drawing's layer, as 010's CadValueOperation takes it.</summary>
            internal static Tin FromDrawing(string fileName, int layerId)
            {
                // Loads by the format the file's extension names, and falls back to a plain
                // document load when that gives null.
                ChildCollection tree = CadFileLoader.LoadByFormat(fileName, CadFormatDetector.FormatFromExtension(fileName), new ConversionOptions())
                    ?? CadFileLoader.LoadDocument(fileName);
                // With no drawing or no layer of that id, the loop runs over an empty array and
                // the method ends in the not-found exception.
                ChildCollection layer = tree == null ? null : CadContainerHelper.FindById(tree, (uint)layerId);
                List<Vertex3D[]> triangles = null;
                foreach (RecordBase record in (IEnumerable<RecordBase>)layer ?? new RecordBase[0])
                {
                    MeshGeometry mesh = record as MeshGeometry;
                    // Only the first mesh record is read; later meshes and records of other kinds
                    // are skipped.
                    if (mesh != null && triangles == null)
                    {
                        // The faces: three 32-bit vertex indices each, in the vector at +100.
                        uint* faces = (uint*)*(int*)((byte*)mesh.MeshData + 100);
                        triangles = new List<Vertex3D[]>();
                        // Each face takes three consecutive indices, so face f uses entries 3f, 3f
                        // + 1 and 3f + 2.
                        for (int f = 0; f < mesh.FaceCount; f++)
                            triangles.Add(new[] { mesh.GetVertex((int)faces[f * 3]), mesh.GetVertex((int)faces[f * 3 + 1]), mesh.GetVertex((int)faces[f * 3 + 2]) });
                    }
                }
                // The drawing is disposed before the missing-mesh check, so it is released on that
                // path too.
                if (tree != null)
                    tree.Dispose();
                if (triangles == null)
                    throw new FileNotFoundException("No triangle mesh in layer " + layerId + " of the drawing.", fileName);
                return new Tin(triangles);
            }

            /// <summary>
            /// Twice the signed area of triangle a, b, (x, y). It is positive when the point lies
            /// left of a→b, negative to the right and 0 on the line.
            /// </summary>
            private static double Cross(Vertex3D a, Vertex3D b, double x, double y)
            {
                return (b.X - a.X) * (y - a.Y) - (b.Y - a.Y) * (x - a.X);
            }

            internal override double HeightAt(double x, double y)
            {
                // Triangles are tried in list order and the first that holds the point wins, so a
                // point on a shared edge takes the earlier triangle's plane.
                foreach (Vertex3D[] t in this._triangles)
                {
                    double area = Cross(t[0], t[1], t[2].X, t[2].Y);
                    // Barycentric weights are each sub-triangle's signed area over the whole
                    // triangle's, and they add up to 1. Dividing by the signed area makes them
                    // non-negative inside for either winding. Example: for (0,0,0), (2,0,2),
                    // (0,2,4) the area is 4, and the point (0.5, 0.5) gives 2/4, 1/4 and 1/4, so
                    // its height is 0.25 × 2 + 0.25 × 4 = 1.5.
                    double w0 = Cross(t[1], t[2], x, y) / area, w1 = Cross(t[2], t[0], x, y) / area, w2 = Cross(t[0], t[1], x, y) / area;
                    if (w0 >= 0 && w1 >= 0 && w2 >= 0)
                        return w0 * t[0].Z + w1 * t[1].Z + w2 * t[2].Z;
                }
                // No triangle holds the point, so the surface has no height there.
                return double.NaN;
            }
        }
    }
}
