/// <summary>
/// Base class of NativeBufferHolder and UnicodeStringHolder; IsEnabled is one static flag, starting
/// true and shared by all.
/// </summary>
internal class ModuleBase
{
    public ModuleBase()
    {
    }

    public static bool IsEnabled = true;
}
