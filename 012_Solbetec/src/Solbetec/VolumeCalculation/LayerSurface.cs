namespace Solbetec.VolumeCalculation
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Solbetec.Geometry;
    using Solbetec.Math.Operations;

    /// <summary>
    /// A layer as the calculation sees it: its cells (null for a level, which has no extent of its
    /// own) and its height at a position (NaN where it has none).
    /// </summary>
    internal abstract unsafe class LayerSurface : IDisposable
    {
        internal struct Cell
        {
            internal double X;
            internal double Y;
            internal double Z;
            internal double Area;
        }

        internal List<Cell> Cells;

        internal abstract double HeightAt(double x, double y);

        public virtual void Dispose()
        {
        }

        internal static LayerSurface Open(NativeLayerSettings* layer)
        {
            switch ((LayerType)layer->Type)
            {
                case LayerType.Reference:
                    return new Level(((NativeReferenceSettings*)layer)->Height);
                case LayerType.Gis:
                    NativeCadSettings* cad = (NativeCadSettings*)layer;
                    return new CadMesh(StdString.Get(&cad->FileName), cad->LayerId);
            }
            throw new NotSupportedException("The calculation does not read " + (LayerType)layer->Type + " layers yet.");
        }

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
        /// The first triangle mesh of a CAD drawing's layer, as CadValueOperation takes it: its
        /// triangles are the cells (centroid, plan area, mean height), and the operation gives
        /// the height inside them.
        /// </summary>
        private sealed class CadMesh : LayerSurface
        {
            private readonly CadValueOperation _surface;

            internal CadMesh(string fileName, int layerId)
            {
                this._surface = new CadValueOperation { FileName = fileName, LayerId = layerId, OperationType = ValueOperationType.Copy };
                if (!this._surface.Init(null))
                    throw new FileNotFoundException("No triangle mesh in layer " + layerId + " of the drawing.", fileName);
                ChildCollection tree = CadFileLoader.LoadByFormat(fileName, CadFormatDetector.FormatFromExtension(fileName), new ConversionOptions())
                    ?? CadFileLoader.LoadDocument(fileName);
                foreach (RecordBase record in CadContainerHelper.FindById(tree, (uint)layerId))
                {
                    MeshGeometry mesh = record as MeshGeometry;
                    if (mesh != null)
                    {
                        this.Cells = Triangles(mesh);
                        break;
                    }
                }
                tree.Dispose();
            }

            /// <summary>The mesh's faces: three 32-bit vertex indices each, in the vector at +100.</summary>
            private static List<Cell> Triangles(MeshGeometry mesh)
            {
                List<Cell> cells = new List<Cell>();
                uint* faces = (uint*)*(int*)((byte*)mesh.MeshData + 100);
                for (int f = 0; f < mesh.FaceCount; f++)
                {
                    Vertex3D p = mesh.GetVertex((int)faces[f * 3]);
                    Vertex3D q = mesh.GetVertex((int)faces[f * 3 + 1]);
                    Vertex3D r = mesh.GetVertex((int)faces[f * 3 + 2]);
                    double area = System.Math.Abs((q.X - p.X) * (r.Y - p.Y) - (r.X - p.X) * (q.Y - p.Y)) / 2;
                    cells.Add(new Cell { X = (p.X + q.X + r.X) / 3, Y = (p.Y + q.Y + r.Y) / 3, Z = (p.Z + q.Z + r.Z) / 3, Area = area });
                }
                return cells;
            }

            internal override double HeightAt(double x, double y)
            {
                return this._surface.Execute(new Vertex(x, y), 0.0);
            }

            public override void Dispose()
            {
                this._surface.Dispose();
            }
        }
    }
}
