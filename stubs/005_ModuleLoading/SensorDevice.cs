// Stand-in for the sensor hardware and its driver behind Solbetec.Core's NativeSensor, which the
// first commit does not hold: it connects a native sensor with the channels and modes it offers,
// delivers records to it and closes it.
using System.Collections.Generic;

public static unsafe class SensorDevice
{
    /// <summary>An enabled, open sensor with a valid header and the given channels and modes.</summary>
    public static NativeSystemHandle* Connect(IEnumerable<SensorChannel> channels, IEnumerable<SensorMode> modes)
    {
        var sensor = (NativeSystemHandle*)NativeModule.Allocate((uint)sizeof(NativeSystemHandle));
        sensor->Enabled = 1;
        sensor->Open = 1;
        sensor->Header.Valid = 1;
        foreach (SensorChannel channel in channels)
            sensor->Channels |= 1 << (int)channel;
        foreach (SensorMode mode in modes)
            sensor->Modes |= 1L << (int)mode;
        return sensor;
    }

    /// <summary>Records arriving from the device; a running sensor counts them.</summary>
    public static void Deliver(NativeSystemHandle* sensor, int records)
    {
        if (sensor->Running != 0)
            sensor->Count += records;
    }

    /// <summary>The device closes: the sensor stops.</summary>
    public static void Close(NativeSystemHandle* sensor)
    {
        sensor->Open = 0;
        sensor->Running = 0;
    }
}
