public unsafe partial class NativeTimestamp
{
    /// <summary>Frees the native time when this instance owns it.</summary>
    private void Destroy()
    {
        if (isOwner && mcppptr != null)
            NativeModule.Delete(mcppptr);
        mcppptr = null;
    }
}
