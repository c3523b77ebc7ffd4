/*
 * A 2D polyline of double-precision vertices, with the Id and attributes of PrimitiveBase, that
 * can report its axis-aligned bounding box.
 */
using System.Collections.Generic;

namespace Solbetec.Geometry.Geometry2D
{
    public class LineDouble : PrimitiveBase
    {
        public LineDouble()
            : base()
        {
        }

        public LineDouble(LineDouble lineToCopy)
            : base()
        {
            // Fills this line's own VertexList, so adding or removing vertices on either line
            // afterwards leaves the other unchanged.
            _vertices.AddRange(lineToCopy._vertices);
        }

        public LineDouble(VertexList vertices)
            : base()
        {
            _vertices.AddRange(vertices);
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
        /// Returns a plain RectangleDouble copy of the finder's box. With no vertices it is the
        /// zero rectangle, and with one vertex it has zero size, so IsValid is false.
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
