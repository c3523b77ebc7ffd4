public partial class CadValueOperation
{
    /// <summary>Frees the mesh and the native operation.</summary>
    private unsafe void Release()
    {
        if (this.mesh != null)
            this.mesh.Dispose();
        this.mesh = null;
        Module1.Free(this.operation);
        this.operation = null;
    }
}
