using System.Collections.Generic;

namespace Solbetec.Geometry
{
    /// <summary>
    /// A contour: a ring of vertices in order.
    /// </summary>
    public class ContourSet
    {
        private readonly VertexList _vertices = new VertexList();

        public ContourSet()
        {
        }

        public ContourSet(IEnumerable<Vertex> vertices)
        {
            _vertices.AddRange(vertices);
        }

        public VertexList GetVertices()
        {
            return _vertices;
        }

        /// <summary>The envelope around the contour, which filters what lies outside it.</summary>
        public Envelope GetFilter()
        {
            OutlineBuilder outline = new OutlineBuilder();
            foreach (Vertex vertex in _vertices)
                outline.Add(vertex);
            return outline;
        }
    }
}
