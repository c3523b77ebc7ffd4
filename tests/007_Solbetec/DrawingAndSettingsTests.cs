/*
 * Builds small contour, CAD text, settings and track inputs in the temp folder or in memory, then
 * checks what the loaders, style resolver, settings serializers, process runner and monitor lock
 * give back. Each test writes its own input under a fresh name from Temp, so the tests share no
 * files. The CAD test walks the document twice, once by layer and once by feature code. It then
 * resolves colour and text height through the entity, its layer and the shared style record, and
 * reloads the file after rewriting it. The lock test drives a second thread with two events so
 * that the thread holds the lock exactly while the failing acquisitions run.
 */
extern alias p007;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using p007::Solbetec.SharedFiles.CadLib;
using p007::Solbetec.SharedFiles.Qpd;
using Xunit;

#pragma warning disable 612

namespace Tests.SolbetecSharedFiles
{
    /// <summary>Contour files, CAD drawings, import settings and the jobs' infrastructure.</summary>
    public class DrawingAndSettingsTests
    {
        /// <summary>
        /// Returns a path in the system temp folder made from the 32 hex digits of a new Guid,
        /// without hyphens, followed by the given extension, which includes its dot; the fresh Guid
        /// keeps names from clashing between tests.
        /// </summary>
        private static string Temp(string extension)
        {
            return Path.Combine(Path.GetTempPath(), "i17-" + Guid.NewGuid().ToString("N") + extension);
        }

        [Fact]
        public void ContourFileLoadsAsPolylinesAtTheirLevelsWithoutTwoPointLines()
        {
            string file = Temp(".cnt");
            // Writes the binary layout field by field with BinaryWriter defaults: 4-byte ints and
            // uints, 8-byte doubles, and the two chars as one UTF-8 byte each.
            using (var writer = new BinaryWriter(File.Create(file)))
            {
                writer.Write(1);
                writer.Write(2);
                writer.Write("ab".ToCharArray());
                writer.Write(0u);
                writer.Write(0u);
                writer.Write(1u);
                writer.Write(0);
                writer.Write(2u);
                // Each line is written as its level, then its point count, then interleaved x,y
                // pairs. The level is -5 minus the number of doubles, so the six-value line sits
                // at -11 with 3 points and the four-value line sits at -9 with 2 points.
                foreach (var line in new[] { new double[] { 1, 2, 3, 4, 5, 6 }, new double[] { 0, 0, 1, 1 } })
                {
                    writer.Write(-5.0 - line.Length);
                    writer.Write((uint)(line.Length / 2));
                    foreach (double value in line)
                        writer.Write(value);
                }
            }
            var loader = new p007::GeometryLoader();
            Assert.True(loader.LoadGeometry(file));
            // Only the three-point line is kept and the two-point line is dropped; the interleaved
            // values 1 to 6 come back as the points (1,2), (3,4) and (5,6).
            var polyline = Assert.Single(loader.MapLine.Children);
            Assert.Equal(new[] { 1.0, 3, 5 }, polyline.Points.Select(p => p.X));
            Assert.Equal(new[] { 2.0, 4, 6 }, polyline.Points.Select(p => p.Y));
            Assert.All(polyline.Points, p => Assert.Equal(-11.0, p.Z));
            // A file that another program holds open for writing is read all the same.
            using (new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
                Assert.True(new p007::GeometryLoader().LoadGeometry(file));
        }

        [Fact]
        public unsafe void DrawingIsWalkedByFeatureCodeAndItsStyleResolvedFromEntityToSharedStyle()
        {
            string file = Temp(".dxf");
            // The text starts with a CAD marker and a style line of shared defaults. Each layer
            // line opens a feature code, and the entity lines after it belong to that layer, so
            // layer 10 gets two entities and layer 20 gets one.
            File.WriteAllText(file, "CAD\nstyle TEXT_HEIGHT=3.5 HIGHLIGHT=1 HIGHLIGHT_COLOR=16711680\nlayer 10 NAME=\"Depths\" VGA_INDEX=4\n"
                + "entity TEXT=\"12.5\" 100,200\nentity COLOUR=255 VGA_INDEX=2 TEXT_HEIGHT=1.5 1,1\nlayer 20\nentity 0,0 1,1\n");
            var document = new p007::CadDocument();
            // Only the .dxf was written, so the .txt path names no file and does not open.
            Assert.False(document.Open(Path.ChangeExtension(file, ".txt")));
            Assert.True(document.Open(file));
            // The native record is the style list passed to every resolver call below;
            // EntityEnumerable yields one pointer per layer, in file order.
            var list = document.NativeHandle.GetNativeRecord();
            var layers = new p007::EntityEnumerable(document).Cast<IntPtr>().ToList();
            Assert.Equal(2, layers.Count);
            Assert.Equal("Depths", p007::AttributeResolver.ReadAttributes((p007::NativeEntity*)layers[0])[AttributeNames.NAME]);

            // With filtering on, only the entities under feature code 10 are returned; without it,
            // every entity of every layer comes back, which gives 3.
            var elements = new p007::FilteredEntityEnumerable(document) { FeatureCodes = new List<int> { 10 }, FilterEnabled = true };
            var found = elements.Cast<IntPtr>().ToList();
            Assert.Equal(2, found.Count);
            Assert.Equal(3, new p007::FilteredEntityEnumerable(document).Cast<object>().Count());
            p007::NativeEntity* text = (p007::NativeEntity*)found[0], shape = (p007::NativeEntity*)found[1], layer = (p007::NativeEntity*)layers[0];
            // The shared style highlights everything, so colours are the highlight colour.
            Assert.True(p007::AttributeResolver.IsHighlighted(list, layer, text));
            // Stored colour integers resolve with red in the low byte: the highlight colour
            // 16711680 comes out as pure blue here, while COLOUR=255 later gives pure red.
            Assert.Equal(Color.FromArgb(255, 0, 0, 255), p007::AttributeResolver.ResolveColour(list, layer, text));
            // The text entity has no height of its own, so the style's 3.5 applies; the shape's
            // own 1.5 wins over the style.
            Assert.Equal(3.5f, p007::AttributeResolver.ResolveTextHeight(list, text, text));
            Assert.Equal(1.5f, p007::AttributeResolver.ResolveTextHeight(list, layer, shape));

            // Without highlight: an RGB colour beats a VGA index, and the layer's index comes next.
            File.WriteAllText(file, "CAD\nlayer 10 VGA_INDEX=4\nentity COLOUR=255 VGA_INDEX=2\nentity TEXT=\"x\"\n");
            // Reopen reads the rewritten file, which has one layer and no style, so the record,
            // the layer and the entities are all fetched again instead of reusing those from the
            // first load.
            Assert.True(document.Reopen());
            list = document.NativeHandle.GetNativeRecord();
            layer = (p007::NativeEntity*)new p007::EntityEnumerable(document).Cast<IntPtr>().Single();
            found = new p007::FilteredEntityEnumerable(document).Cast<IntPtr>().ToList();
            Assert.Equal(Color.FromArgb(255, 255, 0, 0), p007::AttributeResolver.ResolveColour(list, layer, (p007::NativeEntity*)found[0]));
            // The second entity has no colour of its own, so the layer's VGA_INDEX=4 decides, and
            // it resolves to the same colour as ColourIndex.Red.
            Assert.Equal(ColourTable.VGAIndexToColor(ColourIndex.Red), p007::AttributeResolver.ResolveColour(list, layer, (p007::NativeEntity*)found[1]));

            // AddEntity groups entities under the given feature code in Entities, so two additions
            // under 10 make a list of two.
            document.AddEntity(10, (p007::CadEntity)new TextEntity());
            document.AddEntity(10, (p007::CadEntity)new ShapeEntity());
            Assert.Equal(2, document.Entities[10].Count);
        }

        [Fact]
        public void ImportSettingsAndTrackSettingsReadBackWhatWasSaved()
        {
            string file = Temp(".set");
            // The pre-filter mask is built from two flags, and after a save and a load it must
            // come back as the number asserted below.
            var settings = new QpdImportSettings { UsePreFilterFlags = true, PreFilterFlags = p007::DataFlagsHelper.ToMask(new[] { DataFlags.statusRecDespiked, DataFlags.statusValDeSelect_Z }) };
            // Adding the same system twice keeps a single entry, as the read-back list shows.
            settings.AddSystem(2);
            settings.AddSystem(2);
            p007::QpdSettingsFile.Save(settings, file);
            var read = p007::QpdSettingsFile.Load(file);
            Assert.Equal(new[] { 2 }, read.SelectedSystems);
            Assert.Equal(0x20080u, read.PreFilterFlags);
            // Loading a path that was never written gives null rather than an exception.
            Assert.Null(p007::QpdSettingsFile.Load(Temp(".set")));
            // Taking the deselect away accepts the data again.
            Assert.Equal(0x40080u, p007::DataFlagsHelper.RemoveFlag(DataFlags.statusValDeSelect_Z, read.PreFilterFlags));

            var track = new ImportQpdTrackSettings { TimeOffset = 1.5, QpdFiles = new List<string> { "a.qpd" } };
            track.AffectedFields.Add((p007::Solbetec.Formats.QpdTrackCategories)7u);
            // The track settings round-trip through a MemoryStream. The position is rewound to 0
            // before reading, because otherwise the reader would start at the end of what was
            // written.
            var stream = new MemoryStream();
            track.Serialize(new BinaryWriter(stream));
            stream.Position = 0;
            var trackRead = new ImportQpdTrackSettings();
            Assert.True(trackRead.Deserialize(new BinaryReader(stream)));
            Assert.Equal(1.5, trackRead.TimeOffset);
            Assert.Equal(new[] { "a.qpd" }, trackRead.QpdFiles);
            Assert.Equal(7u, (uint)trackRead.AffectedFields.Single());
        }

        [Fact]
        public void ProcessRunnerReportsTheCommandsOutcomeAndMonitorLockTimesOut()
        {
            // Finished is raised both for a command that succeeds and for one that cannot be
            // started, and succeeded tells the two apart; the 10 second wait keeps a missing event
            // from hanging the test.
            foreach (var command in new[] { "true", "/nonexistent/command" })
            {
                var runner = new p007::ProcessRunner(command);
                var done = new ManualResetEvent(false);
                runner.Finished += (s, e) => done.Set();
                runner.Start2();
                Assert.True(done.WaitOne(10000));
                Assert.Equal(command == "true", runner.succeeded);
            }

            var files = new List<string>();
            // Both locks are built over the same list, and the second thread's lock blocks this
            // one. Unlocking at once leaves no lock name, which is why it is null.
            var mine = new p007::MonitorLock(files);
            mine.Unlock();
            Assert.Null(mine.GetLockName());
            var held = new ManualResetEvent(false);
            var release = new ManualResetEvent(false);
            // The other thread sets held only after it has taken its lock, and it keeps the lock
            // until release is set, so the attempts below run while the lock is owned.
            var other = new Thread(() =>
            {
                using (new p007::MonitorLock(files))
                {
                    held.Set();
                    release.WaitOne();
                }
            });
            other.Start();
            held.WaitOne();
            // While another party holds it, the Try variants say no and the others throw.
            Assert.False(mine.TryAcquireMilliseconds(10));
            Assert.ThrowsAny<Exception>(() => mine.AcquireWithTimeout(TimeSpan.FromMilliseconds(10)));
            release.Set();
            other.Join();
            // Once the other thread has released and exited, acquiring succeeds; a held lock built
            // without a name reports the empty string.
            Assert.True(mine.TryAcquireMilliseconds(1000));
            Assert.Equal("", mine.GetLockName());
            // Dispose releases the lock, so HoldsLock reports false afterwards.
            mine.Dispose();
            Assert.False(mine.HoldsLock());
        }
    }
}
