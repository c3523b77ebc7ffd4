/*
 * Checks the p005 wrappers: display names of bathymetric system types, and a native timestamp kept
 * as a day number plus seconds of day. It also covers a sensor that counts delivered records only
 * while started and open, an event source that raises native messages until disposed, and an empty
 * buffer. The timestamps, sensor and buffer are freed by their using blocks.
 */
extern alias p005;
using System;
using System.Collections.Generic;
using Xunit;
using p005::Solbetec.Core;
using MessageEventArgs = p005::MessageEventArgs;
using MessageSource = p005::MessageSource;
using NativeEventSource = p005::NativeEventSource;
using NativeSensor = p005::NativeSensor;
using NativeTimestamp = p005::NativeTimestamp;
using SensorChannel = p005::SensorChannel;
using SensorDevice = p005::SensorDevice;
using SensorMode = p005::SensorMode;

namespace Tests.Core
{
    public unsafe class CoreTests
    {
        [Fact]
        public void SystemTypesHaveDisplayNames()
        {
            var formatter = new p005::SystemTypeFormatter();
            Assert.Equal("Multi beam", formatter.GetSystemTypeName(BathymetricSystemType.typeMultiBeam));
            Assert.Equal("Side scan sonar", formatter.GetSystemTypeName(BathymetricSystemType.typeSidescanSonar));
            // A type with no name of its own is shown as Unknown.
            Assert.Equal("Unknown", formatter.GetSystemTypeName(BathymetricSystemType.typeDoNotUse));
        }

        [Fact]
        public void TimestampKeepsDayAndSecondsAndCompares()
        {
            using (var fromDate = new NativeTimestamp(new DateTime(2024, 1, 2, 3, 4, 5, 250)))
            using (var fromSeconds = new NativeTimestamp(1704164645.25))
            using (var later = new NativeTimestamp(0.0))
            {
                // Days are counted so that the Unix epoch is day 40587, and the test's moment,
                // 19724 days later, is day 60311.
                Assert.Equal(60311, fromDate.MCppPtr->Day);
                // The DateTime has no kind, yet its value equals the seconds given directly, so no
                // local offset is applied.
                Assert.Equal(1704164645.25, fromDate.GetValue());
                // Worked: GetOffset is the seconds of the day, 3 * 3600 + 4 * 60 + 5.25 =
                // 11045.25. GetDelta is the start of the day, 19724 * 86400 = 1704153600, and
                // GetValue is their sum.
                Assert.Equal(11045.25, fromDate.GetOffset());
                Assert.Equal(1704153600.0, fromDate.GetDelta());
                Assert.Equal(60311 * 86400.0 + 11045.25, fromDate.GetTotal());
                Assert.True(fromDate == fromSeconds && fromDate <= fromSeconds && fromDate >= fromSeconds);

                // Hour 3 plus 246.25 s gives 03:04:06.25, one second after fromDate.
                later.SetComponents(2024, 1, 2, 3, 11045.25 - 3 * 3600 + 1);
                Assert.True(later > fromDate && fromDate < later && fromDate != later);
                // Only the date of the DateTime is used. Its 23:00 time is replaced by the given
                // seconds of day, which makes later equal to fromDate.
                later.SetDate(new DateTime(2024, 1, 2, 23, 0, 0), 11045.25);
                Assert.True(later == fromDate);
                // Worked: -1.5 s from the epoch falls on day 40586 at 86400 - 1.5 = 86398.5 s,
                // which the cast truncates to 86398.
                later.SetTime(-1.5);
                Assert.Equal(new[] { 40586, 86398 }, new[] { later.MCppPtr->Day, (int)later.MCppPtr->Seconds });

                // A view over fromDate's native data; disposing the view leaves fromDate still
                // set.
                var view = new NativeTimestamp(fromDate.MCppPtr);
                view.Dispose();
                Assert.True(fromDate.IsSet());
                fromDate.Clear();
                Assert.False(fromDate.IsSet());
                // Clear resets the value to zero.
                Assert.Equal(0.0, fromDate.GetValue());
            }
        }

        [Fact]
        public void SensorStartsOnlyWhileOpenAndCountsRecords()
        {
            var handle = SensorDevice.Connect(new[] { SensorChannel.Value0, SensorChannel.Value18 }, new[] { SensorMode.Value34 });
            using (var sensor = new NativeSensor(handle))
            {
                Assert.True(sensor.IsEnabled() && sensor.IsOpen() && sensor.IsHeaderValid());
                Assert.True(sensor.HasChannel(SensorChannel.Value18) && sensor.HasMode(SensorMode.Value34));
                Assert.False(sensor.HasChannel(SensorChannel.Value1) || sensor.HasMode(SensorMode.Value0));
                // Records delivered before Start are not counted.
                SensorDevice.Deliver(handle, 5);
                Assert.Equal(0, sensor.GetCount());
                Assert.True(sensor.Start());
                SensorDevice.Deliver(handle, 5);
                Assert.Equal(5, sensor.GetCount());
                SensorDevice.Close(handle);
                Assert.True(sensor.IsClosed());
                // Once the device is closed, the sensor stops running and cannot be started again.
                Assert.False(sensor.IsRunning() || sensor.Start());
            }
        }

        [Fact]
        public void NativeMessagesBecomeEventsUntilDisposed()
        {
            var received = new List<MessageEventArgs>();
            var source = new NativeEventSource();
            source.MessageReceived += (sender, e) => received.Add(e);
            MessageSource.Send(12.5, "depth alarm", "SB1");
            source.Dispose();
            // Sent after Dispose, this message raises no event, so exactly one message is
            // received.
            MessageSource.Send(13, "late", "");
            MessageEventArgs message = Assert.Single(received);
            Assert.Equal(12.5, message.Time);
            Assert.Equal("depth alarm", message.Text);
            Assert.Equal("SB1", message.Tag);
        }

        [Fact]
        public void NewBufferHoldsNoData()
        {
            using (var buffer = new p005::NativeBuffer())
                Assert.False(buffer.HasData());
        }
    }
}
