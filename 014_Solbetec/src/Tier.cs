/// <summary>
/// The two tiers sit on single high bits, 0x4000 and 0x8000, and neither is zero.
/// </summary>
public enum Tier
{
    Primary = 0x4000,
    Secondary = 0x8000,
}
