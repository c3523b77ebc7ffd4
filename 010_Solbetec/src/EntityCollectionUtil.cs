using Solbetec.Geometry;
using System.Collections.Generic;

public class EntityCollectionUtil
{
    public static PointGeometry CreatePoint(Vertex3D v0)
    {
        return new PointGeometry(v0);
    }

    /// <summary>
    /// A point in Entity at Origin moved by the offsets in connX (x, y and, when given, z).
    /// </summary>
    public static PointGeometry CreateWithCoordinates(ChildCollection Entity, Vertex3D Origin, double[] connX)
    {
        PointGeometry point = new PointGeometry(new Vertex3D(Origin.X + connX[0], Origin.Y + connX[1], Origin.Z + (connX.Length > 2 ? connX[2] : 0.0)));
        Entity.Add(point);
        return point;
    }

    public static LineGeometry CreatePolyline(IEnumerable<Vertex3D> vertexList)
    {
        return new LineGeometry(vertexList);
    }

    /// <summary>
    /// A line in Entity from Origin to the point at offset (X, Y) turned by angle (radians):
    /// counter-clockwise from the x axis, or, withBearing, clockwise from the y axis (north).
    /// </summary>
    public static LineGeometry CreateVertexEntity(ChildCollection Entity, Vertex3D Origin, double X, double Y, double angle, bool withBearing)
    {
        double turn = withBearing ? -angle : angle;
        double dx = X * System.Math.Cos(turn) - Y * System.Math.Sin(turn);
        double dy = X * System.Math.Sin(turn) + Y * System.Math.Cos(turn);
        LineGeometry line = CreatePolyline(new[] { Origin, new Vertex3D(Origin.X + dx, Origin.Y + dy, Origin.Z) });
        Entity.Add(line);
        return line;
    }

    public static unsafe ChildCollection CloneContainer(ChildCollection obj)
    {
        return new ChildCollection(Module1.cla(obj.native), (RecordBase) obj);
    }

    /// <summary>
    /// A new container with obj's attributes that holds copies of the records of list that obj
    /// holds.
    /// </summary>
    public static ChildCollection CreateFilteredContainer(ChildCollection obj, IEnumerable<RecordBase> list)
    {
        ChildCollection container = (ChildCollection)obj.Clone();
        container.Clear();
        foreach (RecordBase record in list)
        {
            if (obj.Contains(record))
                container.Add((RecordBase)record.Clone());
        }
        return container;
    }

    public static bool RemoveEntity(ChildCollection FeatureParent, RecordBase childObj)
    {
        return FeatureParent.Remove(childObj);
    }

    /// <summary>
    /// Returns false when no record has the id. Otherwise it returns what Remove reports, and only
    /// the first record with that id is removed.
    /// </summary>
    public static bool RemoveEntityById(ChildCollection FeatureParent, uint obID)
    {
        RecordBase obj2 = FindEntityById(FeatureParent, obID);
        if (obj2 == null)
        {
            return false;
        }
        return FeatureParent.Remove(obj2);
    }

    /// <summary>
    /// Linear scan of the direct children only. Returns the first record whose id matches, or null
    /// for no match or an empty collection.
    /// </summary>
    public static RecordBase FindEntityById(ChildCollection workspace, uint obID)
    {
        using (IEnumerator<RecordBase> enumerator = workspace.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                RecordBase current = enumerator.Current;
                if (RecordAttributes.GetRecordId(current) == obID)
                {
                    return current;
                }
            }
        }
        return null;
    }
}
