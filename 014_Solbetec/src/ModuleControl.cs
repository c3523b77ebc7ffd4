/// <summary>
/// Exposes static start and stop entry points that forward to Module1.e and Module1.f.
/// </summary>
public class ModuleControl
{
    // Methods
    public static void StartModule()
    {
        Module1.e();
    }

    public static void StopModule()
    {
        Module1.f();
    }
}
