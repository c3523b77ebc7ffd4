/*
 * Classifies record and geometry wrappers by runtime type tests, and gathers or counts the
 * geometries held under a line or area record. Both classifiers fall back to a catch-all value for
 * null or unmatched input. Child geometries are read from the wrappers' collections, and only the
 * group id reads native memory.
 */
using System.Collections.Generic;
using Solbetec.Cad;

public class GeometryQueries
{
    /// <summary>
    /// A null argument matches no test and yields Unknown. Tests run in this order, so a type
    /// matching several checks gets the first match.
    /// </summary>
    public static PrimitiveType GetPrimitiveType(RecordBase d)
    {
        if (d is PointGeometry)
        {
            return PrimitiveType.Point;
        }
        if (d is LineGeometry)
        {
            return PrimitiveType.Line;
        }
        if (d is ArrayRange)
        {
            return PrimitiveType.Area;
        }
        if (d is Vertex3DList)
        {
            return PrimitiveType.PointCloud;
        }
        if (d is MeshGeometry)
        {
            return PrimitiveType.TriangleMesh;
        }
        // The as-cast with a null check matches the same objects an is test would.
        if (d as ChildCollection != null)
        {
            return PrimitiveType.Group;
        }
        return PrimitiveType.Unknown;
    }

    /// <summary>
    /// Null and unmatched types fall through to Step0, because a null also fails the CadBlockEntity
    /// cast, so only a CadBlockEntity reaches Step5. Step3 for circles matches the kind that
    /// CircleGeometry's constructor allocates.
    /// </summary>
    public static OperationStep GetGeometryKind(GeometryBase d)
    {
        if (d is VertexBuffer)
        {
            return OperationStep.Step1;
        }
        if (d is Vertex3DBuffer)
        {
            return OperationStep.Step2;
        }
        if (d is CircleGeometry)
        {
            return OperationStep.Step3;
        }
        if (d is CadMarkerEntity)
        {
            return OperationStep.Step4;
        }
        if (d as CadBlockEntity == null)
        {
            return OperationStep.Step0;
        }
        return OperationStep.Step5;
    }

    public static List<GeometryBase> GetChildGeometries(RecordBase d)
    {
        // The line and area tests are independent; a null or any other type returns an empty list,
        // never null.
        List<GeometryBase> result = new List<GeometryBase>();
        LineGeometry line = d as LineGeometry;
        if (line != null)
        {
            result.AddRange((IEnumerable<GeometryBase>)line.Geometry);
        }
        ArrayRange area = d as ArrayRange;
        if (area != null)
        {
            // Each PathNode is itself cast to a GeometryBase sequence and appended in path order.
            foreach (PathNode node in area)
            {
                result.AddRange((IEnumerable<GeometryBase>)node);
            }
        }
        return result;
    }

    public static int CountChildVertices(LineGeometry d)
    {
        int num = 0;
        foreach (GeometryBase geometry in d.Geometry)
        {
            VertexBuffer polyline = geometry as VertexBuffer;
            if (polyline != null)
            {
                // Each polyline adds Count - 1. One 4-vertex polyline plus one circle gives 3 + 1
                // = 4, and an empty polyline lowers the total by one.
                num = polyline.Count + num - 1;
            }
            Vertex3DBuffer polyline3D = geometry as Vertex3DBuffer;
            if (polyline3D != null)
            {
                num = polyline3D.Count + num - 1;
            }
            if (geometry is CircleGeometry)
            {
                num++;
            }
            if (geometry is CadMarkerEntity)
            {
                num++;
            }
            if (geometry is CadBlockEntity)
            {
                num++;
            }
        }
        return num;
    }

    public static unsafe uint GetNativeId(ChildCollection d)
    {
        // A null collection yields 0.
        if (d != null)
        {
            return Module1.a((BindingSet*)d.native);
        }
        return 0;
    }
}
