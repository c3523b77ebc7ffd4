using System.Collections.Generic;
using Solbetec.Geometry;

public partial class CadValueOperation
{
    /// <summary>
    /// Loads the CAD file FileName and takes the first triangle mesh of its layer LayerId as the
    /// surface to sample. False when the file, the layer or a mesh is missing.
    /// </summary>
    public override bool Init(IEnumerable<Vertex> operationArea)
    {
        this.Release();
        ChildCollection tree = CadFileLoader.LoadByFormat(this.FileName, CadFormatDetector.FormatFromExtension(this.FileName), new ConversionOptions());
        if (tree == null)
            tree = CadFileLoader.LoadDocument(this.FileName);
        if (tree == null)
            return false;
        ChildCollection layer = CadContainerHelper.FindById(tree, (uint)this.LayerId);
        if (layer != null)
        {
            foreach (RecordBase record in layer)
            {
                MeshGeometry surface = record as MeshGeometry;
                if (surface != null)
                {
                    this.mesh = new Mesh(surface);
                    break;
                }
            }
        }
        tree.Dispose();
        return this.mesh != null;
    }

    /// <summary>
    /// Applies the operation to sourceValue and the mesh's height at sourceVertex (on the plane of
    /// the triangle that holds it); NaN where no triangle does.
    /// </summary>
    public override unsafe double Execute(Vertex sourceVertex, double sourceValue)
    {
        if (this.mesh == null)
            return double.NaN;
        double sample = Module1.HeightAt(this.mesh.Handle, sourceVertex.X, sourceVertex.Y);
        return double.IsNaN(sample) ? double.NaN : this.PerformOperation(sourceValue, sample);
    }

    /// <summary>Frees the mesh and the native operation.</summary>
    private unsafe void Release()
    {
        if (this.mesh != null)
            this.mesh.Dispose();
        this.mesh = null;
        Module1.Free(this.operation);
        this.operation = null;
    }
}
