/// <summary>
/// Two-state switch in which Off is zero and the default value, and On is one.
/// </summary>
public enum Toggle
{
    Off = 0,
    On = 1,
}
