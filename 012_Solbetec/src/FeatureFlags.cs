/// <summary>
/// Shared base for the two native holder classes, carrying one static, writable flag that starts as
/// true.
/// </summary>
internal class FeatureFlags
{
    public FeatureFlags()
    {
    }

    public static bool FeatureEnabled = true;
}
