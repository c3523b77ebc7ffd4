public unsafe partial class NativeObject
{
    private void Release()
    {
        Crt.operator_delete(pointer);
        // Clears the field so the wrapper no longer refers to the freed block.
        pointer = null;
    }
}
