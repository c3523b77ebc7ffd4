/*
 * Exercises the Qpd2 operation classes: schemes and their setting lists, range flag settings, flag
 * masks and row tables of native record collections. It also applies a scheme to a sample file
 * while watching progress events, reads samples with the text reader and releases a device handle.
 * Sample files are plain text from Samples, with one sample per line of 13 space-separated fields.
 * The apply test runs the same file twice, once over every sample and once limited to an area.
 */
extern alias p008;
using System;
using System.Collections.Generic;
using System.IO;
using p008::Solbetec.Qpd2;
using p008::Solbetec.Qpd2.Operations;
using Solbetec.Geometry;
using Xunit;
using DataFlagsHelper = p008::DataFlagsHelper;
using HeightFlagSettings = p008::HeightFlagSettings;
using NativeRecordCollection = p008::NativeRecordCollection;
using NodeField = p008::NodeField;
using OperationSetting = p008::OperationSetting;
using RangeFlagSettings = p008::RangeFlagSettings;
using SampleRecordReader = p008::SampleRecordReader;
using ShiftDataSettings = p008::ShiftDataSettings;

namespace Tests.Qpd2
{
    public class Qpd2Tests
    {
        /// <summary>
        /// Takes a new temp file from the system and writes each argument to it as one line.
        /// </summary>
        private static string Samples(params string[] lines)
        {
            string file = Path.GetTempFileName();
            File.WriteAllLines(file, lines);
            return file;
        }

        /// <summary>
        /// Builds range flag settings holding one active range on the given target, whose selection
        /// text is parsed into the range.
        /// </summary>
        private static RangeFlagSettings Range(RangeSetting.FlagTargetsEnum target, string selection)
        {
            var range = new RangeFlagSettings();
            range.RangeSettings.Add(new RangeSetting(target) { FlagRange = true, Selection = selection });
            return range;
        }

        [Fact]
        public void SchemeCopiesShareTheirOperationsAndListsCompareInOrder()
        {
            var height = new HeightFlagSettings { Level = -5 };
            var shift = new ShiftDataSettings { Translation = new Vertex3D(1, 2, 0.5) };
            var scheme = new OperationsScheme(new OperationSetting[] { height, shift }) { Name = "A" };
            var collection = new p008::SchemeCollection();
            collection.Schemes.Add(scheme);
            // Copying the collection keeps the same Operations list object in the copied scheme
            // rather than making a new one.
            var copy = new p008::SchemeCollection(collection).Schemes[0];
            Assert.Same(scheme.Operations, copy.Operations);

            var cloned = new OperationsSettingsList { (OperationSetting)height.Clone(), (OperationSetting)shift.Clone() };
            // Lists compare item by item in order. Clones of the same settings match, the same
            // settings reversed do not, and two empty lists do not count as equal.
            Assert.True(cloned.Equals(scheme.Operations));
            Assert.False(new OperationsSettingsList { shift, height }.Equals(scheme.Operations));
            Assert.False(new OperationsSettingsList().Equals(new OperationsSettingsList()));
            // ToString writes the translation as its x, y and z values.
            Assert.Equal("Shift data x:1 y:2 z:0.5", shift.ToString());
        }

        [Fact]
        public void RangeSettingsCloneAndTheirSelectionIsRangeText()
        {
            // The selection text mixes spaces, an unsorted single value and a range that overlaps
            // one of the values.
            var range = Range(RangeSetting.FlagTargetsEnum.INTENSITY, "7, 2,1-3");
            var clone = (RangeFlagSettings)range.Clone();
            // Clearing the clone's list leaves the original's single setting in place, so Clone
            // copies the list.
            clone.RangeSettings.Clear();
            RangeSetting setting = Assert.Single(range.RangeSettings);
            Assert.Equal(new[] { 1, 2, 3, 7 }, setting.Range);
            // Reading Selection back gives normalised text: the values sorted, the duplicate
            // removed and the run 1,2,3 collapsed to 1-3.
            Assert.Equal("1-3,7", setting.Selection);
            Assert.Equal("Intensity", setting.FlagTargetName);
            // A range end that is not a number throws FormatException on assignment.
            Assert.Throws<FormatException>(() => setting.Selection = "1-x");
        }

        [Fact]
        public void DeselectingDropsTheAcceptedFlag()
        {
            // Adding the deselect flag to the accepted mask leaves only the deselect flag set, so
            // the result fails the accepted check; removing the flag gives the accepted mask back.
            uint mask = DataFlagsHelper.AddFlag(DataFlags.statusValDeSelect_Z, DataFlagsHelper.AcceptedMask);
            Assert.Equal(new List<DataFlags> { DataFlags.statusValDeSelect_Z }, DataFlagsHelper.ExpandFlags(mask));
            Assert.True(DataFlagsHelper.PassesAcceptedMask(DataFlagsHelper.AcceptedMask, DataFlagsHelper.AcceptedMask));
            Assert.False(DataFlagsHelper.PassesAcceptedMask(mask, DataFlagsHelper.AcceptedMask));
            Assert.Equal(DataFlagsHelper.AcceptedMask, DataFlagsHelper.RemoveFlag(DataFlags.statusValDeSelect_Z, mask));
        }

        [Fact]
        public void ApplyingASchemeCountsFlaggedSamplesAndReportsProgress()
        {
            // Following the field layout in the sample test below, the intensities are 150, 150
            // and 2. The depths are -5.5, -4 and -4 before the 0.3 shift, and the header line does
            // not count as a sample.
            string file = Samples("# samples", "10 20 -5.5 10 20 0 12 30 4 150 7 9 11", "11 21 -4 11 21 0 40 25 4 150 7 9 11", "30 40 -4 30 40 0 10 10 4 2 8 8 10");
            var scheme = new OperationsScheme(new OperationSetting[]
            {
                new ShiftDataSettings { Translation = new Vertex3D(0, 0, 0.3) },
                new HeightFlagSettings { Level = -5 },
                Range(RangeSetting.FlagTargetsEnum.INTENSITY, "100-200")
            }) { Name = "clean" };
            var reports = new List<string>();
            using (var host = new p008::QpdOperationHost { BatchSize = 2 })
            using (var reader = new SampleRecordReader(file))
            {
                // Each status event records whether the sender is the host, the percentage, the
                // description (here the scheme name) and whether the run is finished.
                host.StatusChanged += (sender, e) => reports.Add((sender == host) + " " + e.Percentage + " " + e.Description + " " + e.Finished);
                // The intensity range flags the first two samples but not the third, whose shifted
                // depth is not flagged either, so two samples count as flagged.
                Assert.Equal(2u, host.Apply(scheme, reader));
                Assert.Equal(new[] { 3u, 3u }, new[] { host.TotalCount, host.ProcessedCount });
            }
            // With a batch size of 2, the first report comes after 2 of 3 samples, at 66 per cent
            // with the fraction dropped; the last comes after all three and is marked finished.
            Assert.Equal(new[] { "True 66 clean False", "True 100 clean True" }, reports);

            // The area covers x 0 to 20 and y 0 to 30, so the sample at (30, 40) is left out and
            // only two samples are processed.
            scheme.Area = new p008::AreaPolygon { new Vertex(0, 0), new Vertex(20, 0), new Vertex(20, 30), new Vertex(0, 30) };
            using (var host = new p008::QpdOperationHost())
            using (var reader = new SampleRecordReader(file))
            {
                Assert.Equal(1u, host.Apply(scheme, reader));
                Assert.Equal(2u, host.ProcessedCount);
            }
        }

        [Fact]
        public void RowTablesInsertFindCompareAndClear()
        {
            using (var first = new NativeRecordCollection())
            using (var second = new NativeRecordCollection())
            {
                // The first table appends Value3, Value1 and Value5; the second inserts each one
                // at the front, so it ends as Value5, Value1, Value3.
                foreach (NodeField field in new[] { NodeField.Value3, NodeField.Value1, NodeField.Value5 })
                {
                    first.Table.AddRow(field);
                    second.Table.InsertRow(field, 0);
                }
                Assert.Equal(3, first.Table.RowCount);
                Assert.Equal(NodeField.Value5, second.Table.GetRow(0).Field);
                Assert.Equal(1, first.Table.IndexOfField(NodeField.Value1));
                Assert.Equal(-1, first.Table.IndexOfField(NodeField.Value2));
                // The table operators compare rows in order, so the same fields in a different
                // order are unequal.
                Assert.True(first.Table != second.Table);
                second.Table.Clear();
                second.Table.AddRow(NodeField.Value3);
                second.Table.AddRow(NodeField.Value5);
                // Value3 and Value5 are appended, then Value1 is inserted at index 1 between them,
                // which matches the first table.
                second.Table.InsertRow(NodeField.Value1, 1);
                Assert.True(first.Table == second.Table);
                // With three rows, index 4 is past the end and throws.
                Assert.Throws<ArgumentOutOfRangeException>(() => first.Table.InsertRow(NodeField.Value0, 4));
                // No records exist, so getting or finding record 0 gives null.
                Assert.Equal(0u, first.RecordCount);
                Assert.Null(first.GetRecord(0));
                Assert.Null(first.FindRecord(0));
            }
        }

        [Fact]
        public void SampleRecordsAreReadFieldByField()
        {
            // The fields are, in order: position, reference position, horizontal TPU, vertical
            // TPU, dynamic, intensity, line number and two satellite numbers.
            using (var reader = new SampleRecordReader(Samples("1.5 2 -3 4 5 6 7 8 9 10 -1 11 12", "1 2 3")))
            {
                Assert.True(reader.HasSample());
                var sample = reader.CurrentSample;
                Assert.Equal(new Vertex3D(1.5, 2, -3), sample.Position);
                Assert.Equal(new Vertex3D(4, 5, 6), sample.ReferencePosition);
                Assert.Equal(new[] { 7, 8, 9, 10 }, new[] { sample.TPUHorizontal, sample.TPUVertical, sample.Dynamic, sample.Intensity });
                // A line number of -1 is stored as uint.MaxValue.
                Assert.Equal(uint.MaxValue, sample.LineNumber);
                Assert.Equal(new Vertex(11, 12), sample.SatelliteNumbers);
                // The second line has only three fields, so reading it throws FormatException.
                Assert.Throws<FormatException>(() => reader.HasSample());
            }
        }

        [Fact]
        public void AnAlignmentHandleIsReleasedOnce()
        {
            using (var handle = new p008::DeviceHandle())
            {
                // A new handle starts with a non-zero alignment handle; the first release sets it
                // to zero, and a second release reports false.
                Assert.NotEqual(0u, handle.WorldAlignmentHandle);
                Assert.True(handle.TryRelease());
                Assert.Equal(0u, handle.WorldAlignmentHandle);
                Assert.False(handle.TryRelease());
            }
        }
    }
}
