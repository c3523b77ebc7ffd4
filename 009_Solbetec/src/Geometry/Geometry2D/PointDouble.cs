/*
 * A single positioned 2D vertex that carries the Id and attribute table of PrimitiveBase.
 */
namespace Solbetec.Geometry.Geometry2D
{
    public class PointDouble : PrimitiveBase
    {
        public PointDouble()
            : base()
        {
        }
        private Vertex _position = new Vertex();
        public Vertex Position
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
}
