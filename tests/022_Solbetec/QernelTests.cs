/*
 * Round-trips the Qernel settings classes through BinaryWriter and BinaryReader, and checks
 * older-version and foreign-header streams, the designer texts on usage settings, cell conversion
 * to QNC files and back on a temporary disk folder, and the ContextManager status sequence.
 * Settings tests write into a MemoryStream and read back into a fresh instance through RoundTrip,
 * which also requires every byte to be consumed. The kernel test uses the shared
 * ContextManager.Instance together with a Display render target.
 */
extern alias p022;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using p022::Solbetec.Qernel;
using Xunit;
using ContextManager = p022::ContextManager;
using FileConversion = p022::FileConversion;
using IRenderTarget = p022::IRenderTarget;

namespace Tests.Qernel
{
    public class QernelTests
    {
        /// <summary>
        /// Rewinding to 0 makes the read start at the first byte. Requiring the read position to
        /// equal the stream length fails a reader that skips fields or leaves bytes unread. The
        /// target is returned unchanged so that it can be asserted on.
        /// </summary>
        private static T RoundTrip<T>(Action<BinaryWriter> serialize, T target, Func<BinaryReader, bool> deserialize)
        {
            var stream = new MemoryStream();
            serialize(new BinaryWriter(stream));
            stream.Position = 0;
            Assert.True(deserialize(new BinaryReader(stream)));
            Assert.Equal(stream.Length, stream.Position);
            return target;
        }

        [Fact]
        public void MarinerSettingsSaveLoadAndCopyKeepTide()
        {
            var settings = new QernelMarinerSettings { SafetyContour = 12.5, Tide = 1.8, ShowOverRadar = true, ShowPlaceNamesLabels = false, ShowLightDescription = false };
            settings.SetDefaultHiddenGroups();
            var loaded = new QernelMarinerSettings();
            RoundTrip(settings.Serialize, loaded, loaded.Deserialize);
            Assert.Equal(1.8, loaded.Tide);
            Assert.Equal(12.5, loaded.SafetyContour);
            Assert.True(loaded.ShowOverRadar);
            Assert.False(loaded.ShowPlaceNamesLabels);
            // ShowLightDescription = false comes back through TextGroupVisible, so that flag is
            // carried as a hidden text group.
            Assert.False(loaded.TextGroupVisible(QernelMarinerSettings.TextGroups.LightDescription));
            Assert.Equal(settings.HiddenViewGroups, loaded.HiddenViewGroups);

            var copy = new QernelMarinerSettings();
            copy.Copy(loaded);
            Assert.Equal(1.8, copy.Tide);
            Assert.Equal(loaded.HiddenTextGroups, copy.HiddenTextGroups);
            // Copy leaves the target marked as changed, even though it started from defaults.
            Assert.True(copy.Changed);
        }

        [Fact]
        public void MarinerSettingsReadOlderStreamsAndRefuseOtherHeaders()
        {
            // A version 1 stream ends after the text groups: ShowOverRadar and Tide keep their values.
            var stream = new MemoryStream();
            new QernelMarinerSettings().Serialize(new BinaryWriter(stream));
            byte[] bytes = stream.ToArray();
            // Writing 1 at offset 22 turns the default stream into a version 1 stream; the test
            // relies on the version sitting at that offset.
            bytes[22] = 1;
            var target = new QernelMarinerSettings { ShowOverRadar = true, Tide = 2 };
            // Dropping the last 9 bytes removes one bool (1 byte) and one double (8 bytes) as
            // BinaryWriter writes them, so the preset true and 2 must survive the read.
            Assert.True(target.Deserialize(new BinaryReader(new MemoryStream(bytes, 0, bytes.Length - 9))));
            Assert.True(target.ShowOverRadar);
            Assert.Equal(2, target.Tide);

            var other = new MemoryStream();
            new BinaryWriter(other).Write("QernelUsageSettings");
            other.Position = 0;
            // A header string that names another settings class makes Deserialize return false
            // rather than throw.
            Assert.False(target.Deserialize(new BinaryReader(other)));
        }

        [Fact]
        public void UsageSettingsSaveLoadAndShowTheirTexts()
        {
            var settings = new QernelUsageSettings { Configuration = QernelUsageSettings.UsageConfigurations.usageUserdefined };
            settings.Scales.Usage5 = 20000;
            var loaded = new QernelUsageSettings();
            RoundTrip(settings.Serialize, loaded, loaded.Deserialize);
            Assert.Equal(QernelUsageSettings.UsageConfigurations.usageUserdefined, loaded.Configuration);
            // Only Usage5 was set to 20000; the other values come back as they were stored.
            Assert.Equal(new[] { 0, 20000, 120000, 350000, 1500000, 3000000 }, loaded.Scales.ToList());

            TypeConverter converter = TypeDescriptor.GetConverter(typeof(QernelUsageSettings.UsageConfigurations));
            // The converter maps enum members to display texts and back, and ConvertFromString
            // also accepts the raw member name, as "usageDefault" shows.
            Assert.Equal("Compilation scale", converter.ConvertToString(QernelUsageSettings.UsageConfigurations.usageCompilationScale));
            Assert.Equal(QernelUsageSettings.UsageConfigurations.usageUserdefined, converter.ConvertFromString("User defined"));
            Assert.Equal(QernelUsageSettings.UsageConfigurations.usageDefault, converter.ConvertFromString("usageDefault"));
            Assert.Equal("Usages", TypeDescriptor.GetProperties(typeof(QernelUsageSettings.TransitionScales))["Usage3"].Category);
        }

        [Fact]
        public void ViewportFeatureSettingsSaveAndLoad()
        {
            var settings = new QernelViewportFeatureSettings { ShowNorthArrow = false };
            settings.ProjectionXYSettings.ShowGrid = true;
            settings.ProjectionXYSettings.LabelPlacement = QernelViewportFeatureSettingsProperties.GridLabelPlacement.Left;
            var loaded = new QernelViewportFeatureSettings();
            RoundTrip(settings.Serialize, loaded, loaded.Deserialize);
            Assert.False(loaded.ShowNorthArrow);
            Assert.True(loaded.ProjectionXYSettings.ShowGrid);
            // The untouched lat/lon grid loads as hidden while the XY grid loads as shown, so each
            // projection's settings are stored separately.
            Assert.False(loaded.ProjectionLatLonSettings.ShowGrid);
            Assert.Equal(QernelViewportFeatureSettingsProperties.GridLabelPlacement.Left, loaded.ProjectionXYSettings.LabelPlacement);
        }

        private static byte[] Record(char leader, string fields)
        {
            string body = "0000" + fields + "\u001e";
            return Encoding.ASCII.GetBytes(string.Format("{0:D5}3{1}E1 0900028 ! 4404", 24 + body.Length, leader) + body);
        }

        [Fact]
        public void CellConvertsToQncAndBack()
        {
            string folder = Path.Combine(Path.GetTempPath(), "qnc-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                // A cell made of one 'L' record and two 'D' records, which the round trip must
                // reproduce byte for byte.
                byte[] cell = Record('L', "DSID").Concat(Record('D', "1")).Concat(Record('D', "2")).ToArray();
                string source = Path.Combine(folder, "CELL.000");
                File.WriteAllBytes(source, cell);
                Assert.True(FileConversion.ConvertToQncFile(source));
                // Deleting the source shows that the numbered file is rebuilt from CELL.qnc and is
                // not left over from before.
                File.Delete(source);
                Assert.True(FileConversion.ConvertToNumberedFile(Path.Combine(folder, "CELL.qnc")));
                Assert.Equal(cell, File.ReadAllBytes(source));

                // A data record first, a cut record, or a cell given as QNC converts to nothing.
                File.WriteAllBytes(source, Record('D', "1"));
                Assert.False(FileConversion.ConvertToQncFile(source));
                // Dropping the final byte leaves the last record shorter than its declared length.
                File.WriteAllBytes(source, cell.Take(cell.Length - 1).ToArray());
                Assert.False(FileConversion.ConvertToQncFile(source));
                Assert.False(FileConversion.ConvertToNumberedFile(source));
                // A missing file gives false instead of an exception.
                Assert.False(FileConversion.ConvertToQncFile(Path.Combine(folder, "MISSING.000")));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// A minimal render target: n hands out a 4-byte unmanaged block, allocated once for each
        /// instance.
        /// </summary>
        private sealed unsafe class Display : IRenderTarget
        {
            private readonly void* settings = Crt.malloc(4);

            public void* n()
            {
                return settings;
            }
        }

        [Fact]
        public void KernelStatusFollowsContextsAndFlushes()
        {
            ContextManager kernel = ContextManager.Instance;
            kernel.Initialize();
            kernel.Flush();
            Assert.Equal(1, kernel.Status);
            var context = kernel.CreateContext();
            context.Attach(new Display());
            // Attaching a display to a new context raises Status from 1 to 2, and the next Flush
            // brings it back to 1.
            Assert.Equal(2, kernel.Status);
            kernel.Flush();
            Assert.Equal(1, kernel.Status);
            kernel.ReleaseContext(context);
            // Releasing the same context twice is accepted, and Status reads 2 afterwards.
            kernel.ReleaseContext(context);
            Assert.Equal(2, kernel.Status);
            kernel.Dispose();
            // Dispose drops Status to 0, and a later Flush leaves it at 0.
            Assert.Equal(0, kernel.Status);
            kernel.Flush();
            Assert.Equal(0, kernel.Status);
        }
    }
}
