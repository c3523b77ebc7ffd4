using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

/// <summary>
/// Managed wrapper around a native time value.
/// </summary>
public unsafe partial class NativeTimestamp: IDisposable
{
    #region Members
    /// <summary>
    /// Points at 16 bytes of native time data. Clear and IsSet use the int at offset 4 and the
    /// double at offset 8.
    /// </summary>
    private NativeTimeStruct* mcppptr;
    /// <summary>
    /// True only for the two constructors that allocate. The pointer-wrapping constructor leaves
    /// ownership of the memory with the caller.
    /// </summary>
    private bool isOwner;
    #endregion
    #region Construction and destruction
    /// <summary>Constructor.</summary>
    public NativeTimestamp(DateTime dateTime) 
    {
        isOwner = true;
        var ptr = (NativeTimeStruct*)NativeModule.Allocate(16u);
        // If ConstructTimeStruct throws, the raw 16-byte allocation is deleted and the exception
        // rethrown, so a failed construction keeps no native memory.
        try
        {
            mcppptr = ptr != null
                ? NativeModule.ConstructTimeStruct(ptr)
                : null;
        }
        catch (Exception)
        {
            NativeModule.Delete(ptr);
            throw;
        }
        int year, month, day, hour, minute;
        double second;
        // Milliseconds are folded into fractional seconds because the native setter takes seconds
        // as a double. For example, 12 s and 250 ms give 12.25. Ticks below one millisecond and
        // DateTime.Kind are ignored.
        var millisecond = dateTime.Millisecond / 1.0e3;
        second = dateTime.Second + millisecond;
        minute = dateTime.Minute;
        hour = dateTime.Hour;
        day = dateTime.Day;
        month = dateTime.Month;
        year = dateTime.Year;
        NativeModule.SetComponents(mcppptr, year, month, day, hour, minute, second);
    }

    /// <summary>Constructor.</summary>
    public NativeTimestamp(double dateTime) 
    {
        isOwner = true;
        var ptr = (NativeTimeStruct*)NativeModule.Allocate(16u);
        try
        {
            // The double is passed unchanged to the native constructor, which decides how it is
            // interpreted.
            mcppptr = ptr != null
                ? NativeModule.ConstructTimeStruct(ptr, dateTime)
                : null;
        }
        catch (Exception)
        {
            NativeModule.Delete(ptr);
            throw;
        }
    }

    /// <summary>Constructor.</summary>
    public NativeTimestamp(NativeTimeStruct* cppPtr) {
        // Wraps existing native memory without copying it. isOwner is false because this instance
        // did not allocate it.
        mcppptr = cppPtr;
        isOwner = false;
    }
    #endregion
    #region Native methods
    private void Release() {
        Destroy();
    }
    #endregion
    #region Public properties
    /// <summary>
    /// Provides access to the unmanaged pointer for this instance.
    /// </summary>
    public NativeTimeStruct* MCppPtr
    {
        get {
            return mcppptr;
        }
    }
    /// <summary>
    /// Indicates whether this instance owns the unmanaged memory.
    /// </summary>
    public bool IsOwner
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get {
            return isOwner;
        }
    }
    #endregion
    #region Native methods
    /// <summary>
    /// Clears the time value.
    /// </summary>
    public void Clear() {
        // -1.0 at offset 8 is the cleared marker that IsSet tests for.
        var p = mcppptr;
        *(int*)((byte*)p + 4) = 0;
        *(double*)((byte*)p + 8) = -1.0;
    }
    /// <summary>
    /// Returns false if the time value is clear.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public bool IsSet() {
        // The test is strictly greater, so -1.0, anything below it, and NaN all read as not set.
        return *(double*)((byte*)mcppptr + 8) > -1.0;
    }
    /// <summary>
    /// Sets the number of seconds.
    /// </summary>
    /// <param name="seconds">
    /// Seconds.
    /// </param>
    public void SetSeconds(double seconds) {
        NativeModule.SetSeconds(mcppptr, seconds);
    }
    /// <summary>
    /// Sets year, month, day, hour and seconds.
    /// </summary>
    public void SetComponents(int year, int month, int day, int hour, double seconds) {
        NativeModule.SetComponents(mcppptr, year, month, day, hour, seconds);
    }
    /// <summary>
    /// Sets year, month, day, hour, minute and seconds.
    /// </summary>
    public void SetComponents(int year, int month, int day, int hour, int minute, double seconds) {
        NativeModule.SetComponents(mcppptr, year, month, day, hour, minute, seconds);
    }
    /// <summary>
    /// Sets date and seconds.
    /// </summary>
    /// <param name="year">
    /// Year.
    /// </param>
    /// <param name="month">
    /// Month.
    /// </param>
    /// <param name="day">
    /// Day.
    /// </param>
    /// <param name="seconds">
    /// Seconds.
    /// </param>
    public void SetComponents(int year, int month, int day, double seconds) {
        NativeModule.SetComponents(mcppptr, year, month, day, seconds);
    }
    /// <summary>
    /// Sets the date of the given value and the seconds.
    /// </summary>
    public void SetDate(DateTime date, double seconds) {
        // Only the date part of date is used. Its time of day is dropped, and the seconds argument
        // is passed instead.
        int year, month;
        int day = date.Day;
        month = date.Month;
        year = date.Year;
        NativeModule.SetComponents(mcppptr, year, month, day, seconds);
    }
    /// <summary>
    /// Sets the time value.
    /// </summary>
    public void SetTime(double time) {
        NativeModule.SetTime(mcppptr, time);
    }
    /// <summary>
    /// Returns the time value.
    /// </summary>
    public double GetValue() {
        return NativeModule.GetValue(mcppptr);
    }
    /// <summary>
    /// Returns the elapsed time.
    /// </summary>
    public double GetElapsed() {
        return NativeModule.GetElapsed(mcppptr);
    }
    /// <summary>
    /// Returns the total time.
    /// </summary>
    public double GetTotal() {
        return NativeModule.GetTotal(mcppptr);
    }
    /// <summary>
    /// Returns the time delta.
    /// </summary>
    public double GetDelta() {
        return NativeModule.GetDelta(mcppptr);
    }
    /// <summary>
    /// Returns the time offset.
    /// </summary>
    public double GetOffset() {
        return NativeModule.GetOffset(mcppptr);
    }
    /// <summary>
    /// Equality operator overload
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    [return: MarshalAs(UnmanagedType.U1)]
    public static bool operator ==(NativeTimestamp a, NativeTimestamp b) {
        // Neither operand may be null. Both are dereferenced, so comparing against null throws
        // NullReferenceException instead of returning a result. The values themselves are compared
        // natively.
        var bptr = b.mcppptr;
        return NativeModule.Equal(a.mcppptr, bptr);
    }
    /// <summary>
    /// Inequality operator overload
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    [return: MarshalAs(UnmanagedType.U1)]
    public static bool operator !=(NativeTimestamp a, NativeTimestamp b) {
        var bptr = b.mcppptr;
        return NativeModule.NotEqual(a.mcppptr, bptr);
    }
    /// <summary>
    /// Less than operator overload
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    [return: MarshalAs(UnmanagedType.U1)]
    public static bool operator <(NativeTimestamp a, NativeTimestamp b) {
        var bptr = b.mcppptr;
        return NativeModule.LessThan(a.mcppptr, bptr);
    }
    /// <summary>
    /// Greater than operator overload
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    [return: MarshalAs(UnmanagedType.U1)]
    public static bool operator >(NativeTimestamp a, NativeTimestamp b) {
        var bptr = b.mcppptr;
        return NativeModule.GreaterThan(a.mcppptr, bptr);
    }
    /// <summary>
    /// Less than or equal operator overload
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    [return: MarshalAs(UnmanagedType.U1)]
    public static bool operator <=(NativeTimestamp a, NativeTimestamp b) {
        var bptr = b.mcppptr;
        return NativeModule.LessThanOrEqual(a.mcppptr, bptr);
    }
    /// <summary>
    /// Greater than or equal operator overload
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    [return: MarshalAs(UnmanagedType.U1)]
    public static bool operator >=(NativeTimestamp a, NativeTimestamp b) {
        var bptr = b.mcppptr;
        return NativeModule.GreaterThanOrEqual(a.mcppptr, bptr);
    }
    #endregion
    #region Memory management
    /// <summary>Dispose the object</summary>
    /// <param name="disposing">Indicate if dispose is called by the developer (true) or by the garbage collector (false)</param>
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose8([MarshalAs(UnmanagedType.U1)] bool disposing) {
        // Release only calls Destroy, so both branches do the same work whichever path reaches
        // disposal.
        if (disposing)
            Release();
        else
            Destroy();
    }

    /// <summary>Implementation of the IDisposable.Dispose interface</summary>
    public void Dispose() {
        Dispose8(true);
        GC.SuppressFinalize(this);
    }
    #endregion
}
