using System;
using System.Runtime.InteropServices;

/// <summary>
/// The native functions that Solbetec.Core's wrappers call: memory, the time value (a Modified
/// Julian Day and the seconds of that day), the sensor's state, the message callback and the
/// 24-byte std::string copy and free (forwarded to StdString).
/// </summary>
internal static unsafe class NativeModule
{
    /// <summary>Modified Julian Day of 1970-01-01, where Unix time starts.</summary>
    private const int UnixDay = 40587;
    private const double SecondsPerDay = 86400.0;
    private static readonly DateTime DayZero = new DateTime(1858, 11, 17);

    internal static void* Allocate(uint size) => Crt.operator_new(size);

    internal static void Delete(NativeTimeStruct* time) => Crt.operator_delete(time);

    internal static void Delete(NativeBufferData* buffer) => Crt.operator_delete(buffer);

    internal static void Delete(NativeSystemHandle* sensor) => Crt.operator_delete(sensor);

    /// <summary>Stops the messages and frees the event data.</summary>
    internal static void Delete(NativeEventData* data)
    {
        if (data == null)
            return;
        MessageSource.Unsubscribe(data);
        Crt.operator_delete(data);
    }

    internal static void Free(sbyte* buffer) => Crt.free(buffer);

    internal static NativeTimeStruct* ConstructTimeStruct(NativeTimeStruct* time)
    {
        time->Day = 0;
        time->Seconds = -1.0;
        return time;
    }

    internal static NativeTimeStruct* ConstructTimeStruct(NativeTimeStruct* time, double value)
    {
        SetTime(time, value);
        return time;
    }

    internal static void SetComponents(NativeTimeStruct* time, int year, int month, int day, double seconds)
    {
        time->Day = (new DateTime(year, month, day) - DayZero).Days;
        time->Seconds = seconds;
    }

    internal static void SetComponents(NativeTimeStruct* time, int year, int month, int day, int hour, double seconds)
    {
        SetComponents(time, year, month, day, hour * 3600.0 + seconds);
    }

    internal static void SetComponents(NativeTimeStruct* time, int year, int month, int day, int hour, int minute, double seconds)
    {
        SetComponents(time, year, month, day, hour * 3600.0 + minute * 60.0 + seconds);
    }

    /// <summary>Sets the seconds of the day, keeping the day.</summary>
    internal static void SetSeconds(NativeTimeStruct* time, double seconds) => time->Seconds = seconds;

    /// <summary>Sets the time from seconds since 1970-01-01 (what GetValue returns).</summary>
    internal static void SetTime(NativeTimeStruct* time, double value)
    {
        double days = Math.Floor(value / SecondsPerDay);
        time->Day = UnixDay + (int)days;
        time->Seconds = value - days * SecondsPerDay;
    }

    private static bool IsSet(NativeTimeStruct* time) => time->Seconds > -1.0;

    /// <summary>Seconds since 1970-01-01; 0 when not set.</summary>
    internal static double GetValue(NativeTimeStruct* time) =>
        IsSet(time) ? (time->Day - UnixDay) * SecondsPerDay + time->Seconds : 0.0;

    /// <summary>Seconds from the time until now; 0 when not set.</summary>
    internal static double GetElapsed(NativeTimeStruct* time) =>
        IsSet(time) ? (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds - GetValue(time) : 0.0;

    /// <summary>Seconds since the start of day 0 of the day count; 0 when not set.</summary>
    internal static double GetTotal(NativeTimeStruct* time) =>
        IsSet(time) ? time->Day * SecondsPerDay + time->Seconds : 0.0;

    /// <summary>Seconds from 1970-01-01 to the start of the time's day; 0 when not set.</summary>
    internal static double GetDelta(NativeTimeStruct* time) =>
        IsSet(time) ? (time->Day - UnixDay) * SecondsPerDay : 0.0;

    /// <summary>The seconds into the time's day; 0 when not set.</summary>
    internal static double GetOffset(NativeTimeStruct* time) => IsSet(time) ? time->Seconds : 0.0;

    private static int Compare(NativeTimeStruct* a, NativeTimeStruct* b) =>
        a->Day != b->Day ? a->Day.CompareTo(b->Day) : a->Seconds.CompareTo(b->Seconds);

    internal static bool Equal(NativeTimeStruct* a, NativeTimeStruct* b) => Compare(a, b) == 0;

    internal static bool NotEqual(NativeTimeStruct* a, NativeTimeStruct* b) => Compare(a, b) != 0;

    internal static bool LessThan(NativeTimeStruct* a, NativeTimeStruct* b) => Compare(a, b) < 0;

    internal static bool GreaterThan(NativeTimeStruct* a, NativeTimeStruct* b) => Compare(a, b) > 0;

    internal static bool LessThanOrEqual(NativeTimeStruct* a, NativeTimeStruct* b) => Compare(a, b) <= 0;

    internal static bool GreaterThanOrEqual(NativeTimeStruct* a, NativeTimeStruct* b) => Compare(a, b) >= 0;

    internal static bool IsEnabled(NativeSystemHandle* sensor) => sensor->Enabled != 0;

    internal static bool IsOpen(NativeSystemHandle* sensor) => sensor->Open != 0;

    internal static bool IsClosed(NativeSystemHandle* sensor) => sensor->Open == 0;

    internal static bool HasChannel(NativeSystemHandle* sensor, SensorConstants.ChannelType channel) =>
        (uint)channel < 32 && (sensor->Channels & (1 << (int)channel)) != 0;

    internal static bool HasMode(NativeSystemHandle* sensor, SensorConstants.ModeType mode) =>
        (uint)mode < 64 && (sensor->Modes & (1L << (int)mode)) != 0;

    internal static void ResetSettings(NativeSettings* settings) => Crt.memset(settings, 0, (uint)sizeof(NativeSettings));

    /// <summary>Starts an enabled, open sensor counting from zero; false for any other.</summary>
    internal static bool Start(NativeSystemHandle* sensor, int option)
    {
        if (sensor->Enabled == 0 || sensor->Open == 0)
            return false;
        sensor->Count = 0;
        sensor->Running = 1;
        return true;
    }

    internal static bool IsRunning(NativeSystemHandle* sensor) => sensor->Running != 0;

    internal static int GetCount(NativeSystemHandle* sensor) => sensor->Count;

    internal static bool IsHeaderValid(NativeHeader* header) => header->Valid != 0;

    internal static NativeBufferData* ConstructBufferData(NativeBufferData* buffer)
    {
        buffer->Length = 0;
        return buffer;
    }

    /// <summary>The buffer holds no storage of its own that the wrappers can see.</summary>
    internal static void DestructBufferData(NativeBufferData* buffer)
    {
    }

    /// <summary>Event data whose messages go to the given callback.</summary>
    internal static NativeEventData* ConstructEventData(NativeEventData* data, IntPtr callback)
    {
        data->Callback = callback;
        MessageSource.Subscribe(data);
        return data;
    }

    /// <summary>Hands a message to the event data's callback as native values.</summary>
    internal static void Send(NativeEventData* data, double time, string text, string tag)
    {
        sbyte* nativeText = (sbyte*)Marshal.StringToHGlobalAnsi(text);
        sbyte* nativeTag = (sbyte*)Marshal.StringToHGlobalAnsi(tag);
        try
        {
            Marshal.GetDelegateForFunctionPointer<NativeEventSource.NativeMessageCallback>(data->Callback)(&time, nativeText, nativeTag);
        }
        finally
        {
            Marshal.FreeHGlobal((IntPtr)nativeText);
            Marshal.FreeHGlobal((IntPtr)nativeTag);
        }
    }

    internal static void Tidy(NativeBlock* block, bool built, uint newSize) => StdString.Tidy(block, built, newSize);

    internal static void AssignRange(NativeBlock* target, NativeBlock* source, uint position, uint count) =>
        StdString.Assign(target, source, position, count);
}
