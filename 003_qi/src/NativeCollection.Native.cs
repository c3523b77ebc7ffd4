public unsafe partial class NativeCollection
{
    /// <summary>Puts the item in the set; false when it is already in it.</summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public bool Add(NativeItem item) => Module1.Add(this.nativeSet, item.GetHandle());

    private void a()
    {
        if (this.nativeSet != null)
            Module1.Delete(this.nativeSet);
        this.nativeSet = null;
    }
}
