using Solbetec.Geometry;
using System.Collections.Generic;

public class EntityCollectionUtil
{
    public static PointGeometry CreatePoint(Vertex3D v0)
    {
        return new PointGeometry(v0);
    }

    public static PointGeometry CreateWithCoordinates(ChildCollection Entity, Vertex3D Origin, double[] connX)
    {
        return null;
    }

    public static LineGeometry CreatePolyline(IEnumerable<Vertex3D> vertexList)
    {
        return new LineGeometry(vertexList);
    }

    public static LineGeometry CreateVertexEntity(ChildCollection Entity, Vertex3D Origin, double X, double Y, double angle, bool withBearing)
    {
        return null;
    }

    public static unsafe ChildCollection CloneContainer(ChildCollection obj)
    {
        return new ChildCollection(Module1.cla(obj.native), (RecordBase) obj);
    }

    public static ChildCollection CreateFilteredContainer(ChildCollection obj, IEnumerable<RecordBase> list)
    {
        return null;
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
