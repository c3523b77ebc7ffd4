/// <summary>
/// Keeps the native attribute record pointer passed to its constructor, without checking it.
/// </summary>
public class AttributeValues
{
    protected unsafe NativeAttributeRecord* nativeHandle;

    public unsafe AttributeValues(NativeAttributeRecord* record)
    {
        this.nativeHandle = record;
    }
}
