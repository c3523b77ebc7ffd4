/*
 * 3D primitives: a polyline of Vertex3D values, a single positioned point, and a collection of
 * polylines that can be flattened into one vertex list.
 */
using System.Collections.Generic;

namespace Solbetec.Geometry.Geometry3D
{
    public class Line3D : PrimitiveBase
    {
        public Line3D()
            : base()
        {
        }
        public Line3D(Line3D lineToCopy)
            : base()
        {
            // Unlike the 2D copy constructors, this shares the source's list, so adding or
            // removing vertices on either line shows in both.
            _vertices = lineToCopy._vertices;
        }
        private List<Vertex3D> _vertices = new List<Vertex3D>();
        public List<Vertex3D> Vertices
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
    }

    public class Point3DDouble : PrimitiveBase
    {
        public Point3DDouble()
            : base()
        {
        }
        private Vertex3D _position = new Vertex3D();
        public Vertex3D Position
        {
            get
            {
                return _position;
            }
            set
            {
                _position = value;
            }
        }
    }

    public class PolyPolyline3D : PrimitiveBase
    {
        public PolyPolyline3D()
            : base()
        {
        }
        private List<Line3D> _lines = new List<Line3D>();
        public List<Line3D> Lines
        {
            get
            {
                return _lines;
            }
            set
            {
                _lines = value;
            }
        }
        /// <summary>
        /// Builds a new list on each get holding every line's vertices in line order, with no
        /// marker between lines. Changing that list does not change the lines.
        /// </summary>
        public Vertex3DList Vertices
        {
            get
            {
                Vertex3DList vertices = new Vertex3DList();
                _lines.ForEach(delegate(Line3D line) { vertices.AddRange(line.Vertices); });
                return vertices;
            }
        }
    }
}
