/// <summary>
/// Ok is zero, Cancelled and Failed are negative, and Pending, Queued and Completed run from 100 to
/// 102.
/// </summary>
public enum ResultState
{
    Ok = 0,
    Cancelled = -2,
    Failed = -3,
    Pending = 100,
    Queued = 101,
    Completed = 102,
}
