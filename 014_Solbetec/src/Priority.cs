/// <summary>
/// Four priority levels numbered 0 to 3, with Low as the default value.
/// </summary>
public enum Priority
{
    Low = 0,
    Normal = 1,
    High = 2,
    Critical = 3,
}
