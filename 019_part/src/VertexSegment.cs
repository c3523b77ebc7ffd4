/*
 * Event data for a vertex change, built from a native block that is read as eight consecutive
 * doubles.
 */
using Solbetec.Geometry;

public class VertexSegment
{
    private Vertex3D start;
    private Vertex3D end;
    private Vertex position;

    internal unsafe VertexSegment(NativeVertexData* data)
    {
        // Offsets 0, 8 and 16 give the start point, the next three doubles at 24, 32 and 40 give
        // the end point, and 48 and 56 give the 2D position: 64 bytes in all.
        Vertex3D first = new Vertex3D(*((double*)data), *((double*)((byte*)data + 8)), *((double*)((byte*)data + 0x10)));
        this.start = first;
        Vertex3D second = new Vertex3D(*((double*)((byte*)data + 0x18)), *((double*)((byte*)data + 0x20)), *((double*)((byte*)data + 40)));
        this.end = second;
        Vertex point = new Vertex(*((double*)((byte*)data + 0x30)), *((double*)((byte*)data + 0x38)));
        this.position = point;
    }

    public Vertex3D Start { get { return this.start; } }

    public Vertex3D End { get { return this.end; } }

    public Vertex Position { get { return this.position; } }
}
