public unsafe partial class PointerHolder
{
    /// <summary>Wraps a native object; the holder frees it when disposed.</summary>
    public PointerHolder(foo* pointer)
    {
        this.pointer = pointer;
    }

    private void Release()
    {
        Crt.operator_delete(pointer);
        pointer = null;
    }
}
