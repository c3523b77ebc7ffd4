using Solbetec.File.Points;
using Solbetec.Geometry;

public partial class SpatialMatcher
{
    /// <summary>
    /// True when at least count points of the source (an XYZ points file) lie within radius of the
    /// point, measured in the plane.
    /// </summary>
    public static bool IsWithinRadius(string source, Vertex point, double radius, int count)
    {
        int found = 0;
        using (SimplePointsFileReader reader = new SimplePointsFileReader(source))
        {
            foreach (Vertex3D p in reader)
            {
                double dx = p.X - point.X;
                double dy = p.Y - point.Y;
                if (dx * dx + dy * dy <= radius * radius && ++found >= count)
                {
                    return true;
                }
            }
        }
        return false;
    }
}
