/*
 * A group of integer polygons with the Id and attribute table inherited from PrimitiveBase; it has
 * no behaviour of its own.
 */
using System.Collections.Generic;

namespace Solbetec.Geometry.Geometry2D
{
    public class AreaSetInt : PrimitiveBase
    {
        private List<PolygonInt> _polygons = new List<PolygonInt>();
        public List<PolygonInt> Polygons
        {
            get
            {
                return _polygons;
            }
            set
            {
                _polygons = value;
            }
        }
    }
}
