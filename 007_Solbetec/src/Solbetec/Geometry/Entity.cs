using System.Collections.Generic;

namespace Solbetec.Geometry
{
    public enum AttributeKey
    {
        Elevation
    }

    /// <summary>
    /// An area feature: its boundary contours; its attributes are keyed by AttributeKey.
    /// </summary>
    public class Entity : CadEntity
    {
        private readonly List<ContourSet> _boundaries = new List<ContourSet>();

        public Entity()
        {
        }

        /// <summary>An area bounded by one contour through the vertices.</summary>
        public Entity(IEnumerable<Vertex> vertices)
        {
            _boundaries.Add(new ContourSet(vertices));
        }

        public List<ContourSet> Boundaries()
        {
            return _boundaries;
        }
    }

    public static class PolygonTest
    {
        /// <summary>
        /// True when the point lies inside the area by the even-odd rule over all its boundaries;
        /// a point on a boundary counts as inside when onBoundaryInside is set.
        /// </summary>
        public static bool Contains(Vertex point, Entity area, bool onBoundaryInside)
        {
            bool inside = false;
            foreach (ContourSet contour in area.Boundaries())
            {
                VertexList ring = contour.GetVertices();
                for (int i = 0, j = ring.Count - 1; i < ring.Count; j = i++)
                {
                    Vertex a = ring[i], b = ring[j];
                    double cross = (b.X - a.X) * (point.Y - a.Y) - (b.Y - a.Y) * (point.X - a.X);
                    if (cross == 0 && System.Math.Min(a.X, b.X) <= point.X && point.X <= System.Math.Max(a.X, b.X)
                        && System.Math.Min(a.Y, b.Y) <= point.Y && point.Y <= System.Math.Max(a.Y, b.Y))
                        return onBoundaryInside;
                    if ((a.Y > point.Y) != (b.Y > point.Y) && point.X < (b.X - a.X) * (point.Y - a.Y) / (b.Y - a.Y) + a.X)
                        inside = !inside;
                }
            }
            return inside;
        }
    }
}
