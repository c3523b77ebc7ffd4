using System;

#pragma warning disable 1591
#pragma warning disable CS3019

/// <summary>
/// This declaration has no members and holds no state.
/// </summary>
[Obsolete]
public class UnusedRecord
{
    /// <summary>A native record as an object: its address.</summary>
    public static unsafe object ToObject(void* record)
    {
        return (IntPtr)record;
    }
}
