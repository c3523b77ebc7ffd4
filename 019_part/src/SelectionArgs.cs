/*
 * Selection event data that callers can only read: a list of 3D vertices and whether the outline
 * is closed.
 */
using Solbetec.Geometry;
using System.Runtime.InteropServices;

public partial class SelectionArgs
{
    private Vertex3DList vertices;
    private bool isClosed;

    public Vertex3DList Vertices { get { return this.vertices; } }

    public bool IsClosed { [return: MarshalAs(UnmanagedType.U1)] get { return this.isClosed; } }
}
