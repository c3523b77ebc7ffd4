/*
 * A 2D polygon stored as an open list of double vertices. Nothing here closes the ring or checks
 * the winding. Its bounding box comes from BoundaryFinderDouble.
 */
using System.Collections.Generic;

namespace Solbetec.Geometry.Geometry2D
{
    public class PolygonDouble : PrimitiveBase
    {
        public PolygonDouble()
            : base()
        {
        }

        public PolygonDouble(IEnumerable<Vertex> vertices)
            : base()
        {
            // The vertices are appended to this polygon's own list, and the source sequence is
            // enumerated once.
            _vertices.AddRange(vertices);
        }

        public PolygonDouble(PolygonDouble polygonToCopy)
            : base()
        {
            _vertices.AddRange(polygonToCopy._vertices);
        }

        private VertexList _vertices = new VertexList();
        public VertexList Vertices
        {
            get
            {
                return _vertices;
            }
            set
            {
                _vertices = value;
            }
        }

        /// <summary>
        /// Same box logic as LineDouble: an empty polygon yields the zero rectangle, and a single
        /// vertex gives a zero-size, invalid one.
        /// </summary>
        public RectangleDouble ToRectangle()
        {
            BoundaryFinderDouble boundaryFinderDouble = new BoundaryFinderDouble();
            foreach (Vertex vertex in _vertices)
            {
                boundaryFinderDouble.Check(vertex);
            }
            return new RectangleDouble(boundaryFinderDouble);
        }
    }
}
