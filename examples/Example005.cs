/*
 * Runs one of five jobs against the p005 wrappers. The jobs name bathymetric system types, build
 * and compare two native timestamps, connect and start a sensor, receive messages through an event
 * source and check a buffer for data. Number and Text parse and print doubles with the invariant
 * culture, so numbers use a dot whatever the machine's culture is. Each native object lives in a
 * using block; the sensor job also closes its device handle through SensorDevice before the
 * wrapper is disposed.
 */
extern alias p005;
using System;
using System.Globalization;
using System.Linq;
using p005::Solbetec.Core;
using MessageSource = p005::MessageSource;
using NativeBuffer = p005::NativeBuffer;
using NativeEventSource = p005::NativeEventSource;
using NativeSensor = p005::NativeSensor;
using NativeTimestamp = p005::NativeTimestamp;
using SensorChannel = p005::SensorChannel;
using SensorDevice = p005::SensorDevice;
using SensorMode = p005::SensorMode;
using SystemTypeFormatter = p005::SystemTypeFormatter;

namespace Examples
{
    /// <summary>005_ModuleLoading (Solbetec.Core): mono examples/bin/Examples.exe 005 JOB [inputs].</summary>
    public static class Example005
    {
        public static void Run(string[] args)
        {
            switch (args.Length > 0 ? args[0] : "")
            {
                case "name":
                    // One formatter serves every remaining argument; Enum.Parse matches each name
                    // case-sensitively, so a misspelt name throws ArgumentException, while a bare
                    // number is accepted as it is.
                    using (var formatter = new SystemTypeFormatter())
                        foreach (string type in args.Skip(1))
                            Console.WriteLine("{0}: {1}", type, formatter.GetSystemTypeName((BathymetricSystemType)Enum.Parse(typeof(BathymetricSystemType), type)));
                    break;
                case "time":
                    // args[1] is a date and time, converted to UTC when it carries an offset, and
                    // args[2] is a Unix time in seconds that may have decimals.
                    Time(DateTime.Parse(args[1], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal), Number(args[2]));
                    break;
                case "sensor":
                    // Channels and modes are comma-separated integer lists, and args[3] is the
                    // number of records the device is told to deliver.
                    Sensor(args[1], args[2], int.Parse(args[3]));
                    break;
                case "message":
                    using (var source = new NativeEventSource())
                    {
                        // The handler is attached before Send, so anything the source raises
                        // during Send is printed.
                        source.MessageReceived += (sender, e) => Console.WriteLine("message at {0}: \"{1}\" [{2}]", e.Time.ToString(CultureInfo.InvariantCulture), e.Text, e.Tag);
                        // args[1] is the time, args[2] the text and args[3] the tag; the printed
                        // number is whatever Send returns.
                        Console.WriteLine("sources: {0}", MessageSource.Send(Number(args[1]), args[2], args[3]));
                    }
                    break;
                case "buffer":
                    using (var buffer = new NativeBuffer())
                        Console.WriteLine("has data: {0}", buffer.HasData());
                    break;
                default:
                    Console.WriteLine("jobs: name TYPE... | time DATETIME UNIXSECONDS | buffer");
                    Console.WriteLine("      sensor CHANNEL,... MODE,... RECORDS | message TIME TEXT TAG");
                    break;
            }
        }

        /// <summary>
        /// For example, "1.5" is read as one and a half on any machine, including one whose culture
        /// uses a decimal comma.
        /// </summary>
        private static double Number(string text)
        {
            return double.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Produces the shortest invariant form of the value, so 0.1 prints as 0.1 rather than 0,1.
        /// </summary>
        private static string Text(double value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>A native time from a date and time, one from Unix seconds, and how they compare.</summary>
        private static void Time(DateTime dateTime, double seconds)
        {
            // a is built from the date and time and b from Unix seconds; both are disposed in
            // reverse order at the end of the using blocks.
            using (var a = new NativeTimestamp(dateTime))
            using (var b = new NativeTimestamp(seconds))
            {
                // Both timestamps print the same five fields in one line format, so their values
                // can be compared line by line.
                foreach (var time in new[] { a, b })
                    Console.WriteLine("value {0}, total {1}, day start {2}, seconds of day {3}, set {4}",
                        Text(time.GetValue()), Text(time.GetTotal()), Text(time.GetDelta()), Text(time.GetOffset()), time.IsSet());
                // The comparison lines compile only because NativeTimestamp defines the < and >
                // operators.
                Console.WriteLine("first == second: {0}, first < second: {1}, first > second: {2}", a == b, a < b, a > b);
                // The seconds carry the milliseconds as a fraction, so b can match a to the
                // millisecond; for example, second 12 with millisecond 250 becomes 12.25.
                b.SetComponents(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second + dateTime.Millisecond / 1e3);
                Console.WriteLine("second set to the first's components: equal {0}", a == b);
                // After Clear, IsSet and GetValue show what a timestamp with no value reports.
                b.Clear();
                Console.WriteLine("second cleared: set {0}, value {1}", b.IsSet(), Text(b.GetValue()));
            }
        }

        /// <summary>Connects a sensor with these channels and modes, starts it and counts records.</summary>
        private static unsafe void Sensor(string channels, string modes, int records)
        {
            // Each comma-separated number is cast straight to the enum, so numbers that have no
            // named member pass through unchecked.
            var handle = SensorDevice.Connect(channels.Split(',').Select(c => (SensorChannel)int.Parse(c)),
                modes.Split(',').Select(m => (SensorMode)int.Parse(m)));
            using (var sensor = new NativeSensor(handle))
            {
                Console.WriteLine("enabled {0}, open {1}, closed {2}, header valid {3}", sensor.IsEnabled(), sensor.IsOpen(), sensor.IsClosed(), sensor.IsHeaderValid());
                // Probes channel numbers 0 to 18 and, on the next line, mode numbers 0 to 34, and
                // prints those the sensor reports; numbers outside these ranges are never shown.
                Console.WriteLine("channels: {0}", string.Join(" ", Enumerable.Range(0, 19).Where(c => sensor.HasChannel((SensorChannel)c))));
                Console.WriteLine("modes: {0}", string.Join(" ", Enumerable.Range(0, 35).Where(m => sensor.HasMode((SensorMode)m))));
                // ResetSettings runs after the channels and modes have been printed and before
                // Start.
                sensor.ResetSettings();
                Console.WriteLine("started: {0}, running {1}", sensor.Start(), sensor.IsRunning());
                // Records are delivered through the static device using the handle, not through
                // the wrapper; GetCount then reads what the wrapper counted.
                SensorDevice.Deliver(handle, records);
                Console.WriteLine("count: {0}", sensor.GetCount());
                // The device is closed while the wrapper is still open, and Start is tried once
                // more afterwards, so the last line shows how the wrapper reacts to a closed
                // device.
                SensorDevice.Close(handle);
                Console.WriteLine("after close: closed {0}, running {1}, started again: {2}", sensor.IsClosed(), sensor.IsRunning(), sensor.Start());
            }
        }
    }
}
