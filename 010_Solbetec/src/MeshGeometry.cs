/*
 * Wraps a native triangle mesh made of a vertex array at offset 88 and a face array at offset 100.
 * Each array's begin and end addresses are read as 32-bit ints. Vertex counts and face counts come
 * from the address differences, vertex reads and writes go straight to memory, and appends go
 * through NativeVertices.Insert and Module1.
 */
using Solbetec.Geometry;

public class MeshGeometry : RecordBase
{
    public unsafe MeshGeometry(NativeMeshData* data, RecordBase dependency)
        : base((BindingSet*)data, dependency)
    {
    }

    public unsafe MeshGeometry(NativeMeshData* data)
        : base((BindingSet*)data)
    {
    }

    public unsafe MeshGeometry()
        : this((NativeMeshData*)Module1.NewRecord(Solbetec.Cad.PrimitiveType.TriangleMesh))
    {
    }

    public override void Accept(GeometryVisitor visitor)
    {
        visitor.VisitMesh(this);
    }

    public unsafe int VertexCount
    {
        get
        {
            NativeIndexRange* vertices = (NativeIndexRange*)((byte*)nativeHandle + 88);
            return (*(int*)((byte*)vertices + 4) - *(int*)vertices) / 24;
        }
    }

    public unsafe int FaceCount
    {
        get
        {
            IndexStorage* faces = (IndexStorage*)((byte*)nativeHandle + 100);
            // Twelve bytes per face fits three 4-byte indices: begin 400 and end 436 give 3 faces.
            return (*(int*)((byte*)faces + 4) - *(int*)faces) / 12;
        }
    }

    public unsafe Vertex3D GetVertex(int p0)
    {
        // No range check is made here, so p0 must lie in 0..VertexCount-1; the address is begin +
        // p0 * 24.
        NativeRecord* vertex = (NativeRecord*)(p0 * 24 + *(int*)((byte*)nativeHandle + 88));
        Vertex3D result = new Vertex3D(*(double*)vertex, *(double*)((byte*)vertex + 8), *(double*)((byte*)vertex + 16));
        return result;
    }

    public unsafe void SetVertex(int p0, Vertex3D p1)
    {
        NativeRecord* vertex = (NativeRecord*)(p0 * 24 + *(int*)((byte*)nativeHandle + 88));
        double z;
        double y;
        double x = p1.X;
        y = p1.Y;
        z = p1.Z;
        *(double*)vertex = x;
        *(double*)((byte*)vertex + 8) = y;
        *(double*)((byte*)vertex + 16) = z;
    }

    /// <summary>
    /// Appends a vertex and returns its index, for AddTriangle.
    /// </summary>
    public unsafe int AddVertex(Vertex3D p0)
    {
        NativeVertices.Insert((byte*)nativeHandle + 88, VertexCount, p0);
        // Insertion happens at the current end, so VertexCount - 1 afterwards is the new index:
        // with 3 vertices before, the call returns 3.
        return VertexCount - 1;
    }

    public unsafe void AddTriangle(int p0, int p1, int p2)
    {
        // The indices are cast to uint, so a negative int becomes a large unsigned value.
        Module1.a((NativeGeometryHandle*)((byte*)nativeHandle + 88), (uint)p0, (uint)p1, (uint)p2);
    }

    public unsafe NativeMeshData* MeshData
    {
        get
        {
            return (NativeMeshData*)nativeHandle;
        }
    }
}
