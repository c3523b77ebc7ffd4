/*
 * A common base class for geometry primitives, holding an Id and an untyped attribute table, plus
 * AreaSetDouble, a group of double polygons with a lazily computed bounding box. The box is built
 * by feeding the corners of each polygon's bounding rectangle into BoundaryFinderDouble. It is
 * cached and recomputed only when the cached box is found invalid.
 */
using System.Collections.Generic;
using Solbetec.Geometry.Geometry2D;

namespace Solbetec.Geometry
{
    public class PrimitiveBase
    {
        /// <summary>
        /// Stays -1 until a caller assigns an Id. Nothing here makes Ids unique.
        /// </summary>
        private int _id = -1;
        public int Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        private System.Collections.Hashtable _attributes = new System.Collections.Hashtable();
        /// <summary>
        /// XmlIgnore keeps the Hashtable out of XML serialization, so attributes are lost in an XML
        /// round trip.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public System.Collections.Hashtable Attributes
        {
            get
            {
                return _attributes;
            }
            set
            {
                _attributes = value;
            }
        }
    }
}

namespace Solbetec.Geometry.Geometry2D
{
    public class AreaSetDouble : PrimitiveBase
    {
        private List<PolygonDouble> _polygons = new List<PolygonDouble>();
        private RectangleDouble _boundingRect = new RectangleDouble();

        public AreaSetDouble()
            : base()
        {
        }

        /// <summary>
        /// The given vertices become the set's only polygon.
        /// </summary>
        public AreaSetDouble(IEnumerable<Vertex> vertices)
            : base()
        {
            _polygons.Add(new PolygonDouble(vertices));
        }
        
        public List<PolygonDouble> Polygons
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

        /// <summary>
        /// Call this after changing Polygons, because ToRectangle does not notice changes while the
        /// cached box is valid. A polygon with no vertices contributes a zero rectangle, whose
        /// corners pull the origin into the box.
        /// </summary>
        public void UpdateBoundingRect()
        {
            BoundaryFinderDouble boundaryFinderDouble = new BoundaryFinderDouble();
            foreach (PolygonDouble polygonDouble in _polygons)
            {
                RectangleDouble boundingRect = polygonDouble.ToRectangle();
                boundaryFinderDouble.Check(boundingRect.BottomLeft);
                boundaryFinderDouble.Check(boundingRect.BottomRight);
                boundaryFinderDouble.Check(boundingRect.TopRight);
                boundaryFinderDouble.Check(boundingRect.TopLeft);
            }

            // The finder itself becomes the cached rectangle.
            _boundingRect = boundaryFinderDouble;
        }

        /// <summary>
        /// Recomputes only when the cached box lacks a positive width and height, so an empty set,
        /// or one that is flat on an axis, is recomputed on every call. The cached instance is
        /// returned directly, so changing it changes the cache.
        /// </summary>
        public RectangleDouble ToRectangle()
        {
            if (!_boundingRect.IsValid())
            {
                UpdateBoundingRect();
            }
            return _boundingRect;
        }
    }
}
