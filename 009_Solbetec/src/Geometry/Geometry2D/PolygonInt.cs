/*
 * An integer polygon of System.Drawing points, as grouped by AreaSetInt. Its bounding box comes
 * from BoundaryFinderInt, with Y growing downward.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Solbetec.Geometry.Geometry2D
{
    public class PolygonInt : PrimitiveBase
    {
        public PolygonInt()
            : base()
        {
        }
        /// <summary>
        /// Copies the vertices into a list of its own, as PolygonDouble does.
        /// </summary>
        public PolygonInt(PolygonInt polygonToCopy)
            : base()
        {
            _vertices.AddRange(polygonToCopy._vertices);
        }

        private List<Point> _vertices = new List<Point>();
        public List<Point> Vertices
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
        /// An empty polygon gives a zero Rectangle at the origin. The returned struct is a copy, so
        /// changing it does not affect the polygon.
        /// </summary>
        public Rectangle ToRectangle()
        {
            BoundaryFinderInt boundaryFinder = new BoundaryFinderInt();
            foreach (Point vertex in _vertices)
            {
                boundaryFinder.Check(vertex);
            }
            return boundaryFinder.BoundingRect;
        }
    }
}
