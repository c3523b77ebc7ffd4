/*
 * A four-corner shape that, unlike RectangleDouble, need not be axis-aligned. The corners are set
 * one by one, passed to the constructor, or taken from a rectangle's corners.
 */
namespace Solbetec.Geometry.Geometry2D
{
    public class QuadrangleDouble
    {
        public QuadrangleDouble()
            : base()
        {
        }
        /// <summary>
        /// Arguments run bottom-left, bottom-right, top-right, top-left, which is not the order of
        /// the RectangleDouble Vertices list.
        /// </summary>
        public QuadrangleDouble(Vertex bottomLeft, Vertex bottomRight, Vertex topRight, Vertex topLeft)
            : base()
        {
            _bottomLeft = bottomLeft;
            _bottomRight = bottomRight;
            _topRight = topRight;
            _topLeft = topLeft;
        }
        public QuadrangleDouble(RectangleDouble rectangle)
            : base()
        {
            // The RectangleDouble corner properties build a new Vertex on each call, so later
            // edits to the rectangle do not move this quadrangle.
            _bottomLeft = rectangle.BottomLeft;
            _bottomRight = rectangle.BottomRight;
            _topRight = rectangle.TopRight;
            _topLeft = rectangle.TopLeft;
        }

        private Vertex _bottomLeft = new Vertex();
        public Vertex BottomLeft
        {
            get
            {
                return _bottomLeft;
            }
            set
            {
                _bottomLeft = value;
            }
        }

        private Vertex _bottomRight = new Vertex();
        public Vertex BottomRight
        {
            get
            {
                return _bottomRight;
            }
            set
            {
                _bottomRight = value;
            }
        }

        private Vertex _topRight = new Vertex();
        public Vertex TopRight
        {
            get
            {
                return _topRight;
            }
            set
            {
                _topRight = value;
            }
        }

        private Vertex _topLeft = new Vertex();
        public Vertex TopLeft
        {
            get
            {
                return _topLeft;
            }
            set
            {
                _topLeft = value;
            }
        }

        /// <summary>
        /// Only neighbouring corners are compared, using Vertex's == operator. Diagonal pairs are
        /// not compared, so collinear or self-crossing corners still pass.
        /// </summary>
        public bool IsValid()
        {
            if (_topLeft == _topRight) return false;
            if (_topRight == _bottomRight) return false;
            if (_bottomRight == _bottomLeft) return false;
            if (_bottomLeft == _topLeft) return false;
            return true;
        }
    }
}
