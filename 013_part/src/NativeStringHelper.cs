/// <summary>
/// Turns a native buffer into a managed string through StdString.
/// </summary>
public class NativeStringHelper
{
    public NativeStringHelper()
    {
    }

    public static unsafe string ToManagedString(NativeBuffer* buffer)
    {
        return StdString.Get(buffer);
    }
}
