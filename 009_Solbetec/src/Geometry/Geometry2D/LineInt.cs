/*
 * An integer 2D polyline of System.Drawing points whose bounding box is computed by
 * BoundaryFinderInt in y-down coordinates.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Solbetec.Geometry.Geometry2D
{
    public class LineInt : PrimitiveBase
    {
        public LineInt()
            : base()
        {
        }
        /// <summary>
        /// Copies the vertices into a list of its own, as LineDouble does.
        /// </summary>
        public LineInt(LineInt lineToCopy)
            : base()
        {
            _vertices.AddRange(lineToCopy._vertices);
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
        /// With no vertices the result is the default zero Rectangle, and a single point gives a
        /// zero-size rectangle there. Rectangle is a struct, so the caller gets an independent
        /// value.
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
