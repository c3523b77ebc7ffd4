/// <summary>
/// Event data holding one float, read from the start of the native data passed in.
/// </summary>
public class ScalarArgs
{
    private float value;

    internal unsafe ScalarArgs(NativeScalarData* data)
    {
        this.value = *((float*)data);
    }

    public float Value { get { return this.value; } }
}
