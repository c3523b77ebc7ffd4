/*
 * Tracks the current selection: whether something is selected, the selected RenderShape and the
 * selected point. All three are plain settable properties, and each is set independently of the
 * others.
 */
using System;
using System.Runtime.InteropServices;
using Solbetec.Geometry;

public class SceneState : IDisposable
{
    private bool isSelected;
    private RenderShape selectedShape;
    private Vertex3D selectedPoint;

    /// <summary>
    /// Starts unselected, with no shape and Vertex3D.Empty as the point.
    /// </summary>
    public SceneState()
    {
        this.isSelected = false;
        RenderShape shape = null;
        this.selectedShape = shape;
        Vertex3D point = Vertex3D.Empty;
        this.selectedPoint = point;
    }

    private void ReleaseManaged()
    {
    }

    public bool IsSelected { [return: MarshalAs(UnmanagedType.U1)] get { return this.isSelected; } [param: MarshalAs(UnmanagedType.U1)] set { this.isSelected = value; } }

    public RenderShape SelectedShape { get { return this.selectedShape; } set { this.selectedShape = value; } }

    public Vertex3D SelectedPoint { get { return this.selectedPoint; } set { this.selectedPoint = value; } }

    /// <summary>
    /// Acts only when disposing is true; with false it does nothing.
    /// </summary>
    protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.ReleaseManaged();
        }
    }

    public void Dispose()
    {
        this.DisposeCore(true);
        GC.SuppressFinalize(this);
    }
}
