/// <summary>
/// NativeResource.Text calls its static ToManagedString on a native buffer.
/// </summary>
public class NativeStringHelper
{
    public NativeStringHelper()
    {
    }
}
