/// <summary>
/// Idle and Ready are 0 and 1, the group from Error to Fault starts at 0xa, and Warning and
/// Critical are 0x1e and 0x1f.
/// </summary>
public enum SensorStatus
{
    Idle = 0,
    Ready = 1,
    Error = 0xa,
    Timeout = 0xb,
    Offline = 0xc,
    Fault = 0xd,
    Warning = 0x1e,
    Critical = 0x1f,
}
