/*
 * Pairs a list of vertices with a dictionary of value arrays keyed by attribute. Nothing shown
 * ties an array's length to the vertex count.
 */
using System.Collections.Generic;
using Solbetec.Cad;

namespace Solbetec.Geometry
{
    /// <summary>A polyline of 3D vertices with per-vertex attribute values.</summary>
    public class VertexPolyline : List<Vertex3D>
    {
        private readonly VertexAttributes attributes = new VertexAttributes();

        public VertexAttributes Attributes
        {
            get { return this.attributes; }
        }
    }

    /// <summary>Values per vertex, by attribute.</summary>
    public class VertexAttributes : Dictionary<Attr, double[]>
    {
        public bool HasAttribute(Attr attribute)
        {
            return this.ContainsKey(attribute);
        }

        public double[] GetDoubleValues(Attr attribute)
        {
            // The dictionary is indexed directly, so a missing attribute throws
            // KeyNotFoundException. Check HasAttribute first.
            return this[attribute];
        }
    }
}
