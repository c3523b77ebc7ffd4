/*
 * Writes a small text survey with three systems, their data blocks and an audit log, and opens it
 * through BathymetrySession. It then checks what the system mapper, the audit reader, the link
 * collection and the point loader derive from it. Each test gets its own temp copy from
 * WriteSurvey. Open asserts that the file loaded before it returns the session, which the tests
 * dispose.
 */
extern alias p005;
extern alias p007;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using p005::Solbetec.Core;
using Solbetec.Geometry;
using Xunit;
using ContourSet = p007::Solbetec.Geometry.ContourSet;

namespace Tests.SolbetecSharedFiles
{
    /// <summary>QPD data through BathymetrySession: systems, audit log, soundings and points.</summary>
    public class QpdDataTests
    {
        /// <summary>
        /// Systems are numbered in file order from 0, and each system line gives a type and a name.
        /// A block line gives a group number, a start time and, for the multibeam's first block, a
        /// standard deviation. Data rows hold x, y, depth and optional flags. Audit lines give the
        /// action, start, end, user and comment.
        /// </summary>
        private const string Survey = @"QPD
system typeMultiBeam Multibeam A
block 1 2024-03-01T10:00:00 0.05
100 200 -12.5 262144
101 200 -12.75 1
block 2 2024-03-01T10:00:01
100 201 -13
system typeMagnetometer Mag
block 1 2024-03-01T10:05:00
50 50 0
system typeSingleBeam Echo
block 1 2024-03-01T10:06:00
60 60 -7
audit Rename 2024-03-01T09:00:00 2024-03-01T09:00:00 ann first name
audit Edit 2024-03-02T09:00:00 2024-03-02T09:30:00 ann cleaned
audit Edit 2024-03-02T10:00:00 2024-03-02T10:01:00 ann Tide Data Reset
audit Export 2024-03-03T08:00:00 2024-03-03T08:10:00 ann saved file: a.grd
audit Rename 2024-03-04T12:00:00 2024-03-04T12:00:00 ann second name
";

        internal static string WriteSurvey(string text = Survey)
        {
            string file = Path.Combine(Path.GetTempPath(), "i17-" + Guid.NewGuid().ToString("N") + ".qpd");
            File.WriteAllText(file, text);
            return file;
        }

        private static p007::BathymetrySession Open(string text = Survey)
        {
            var session = new p007::BathymetrySession();
            Assert.True(session.Open(WriteSurvey(text)));
            return session;
        }

        [Fact]
        public void SessionListsItsSystemsAndAnImportTakesTheBathymetricOnes()
        {
            using (var session = Open())
            {
                Assert.False(session.IsEmpty);
                // Names are keyed by system number, so ordering by key restores file order.
                Assert.Equal(new[] { "Multibeam A", "Mag", "Echo" }, session.GetSystemNames().OrderBy(s => s.Key).Select(s => s.Value));
                Assert.Equal(BathymetricSystemType.typeMagnetometer, session.GetSystemType(1));
                Assert.Equal((BathymetricSystemType)11, session.GetSystemType(7));
                var metadata = new p007::ImportMetadata();
                // Only the bathymetric systems are mapped: the magnetometer at number 1 is left
                // out, which leaves 0 and 2 in that order.
                Assert.True(p007::ImportMetadataMapper.MapSystems(session, metadata));
                Assert.Equal(new[] { 0, 2 }, metadata.GetSystems().Select(s => s.Number));
                Assert.Equal(BathymetricSystemType.typeSingleBeam, metadata.GetSystems()[1].Type);
            }
            // A file in another form does not open, and a closed session reports empty.
            var other = new p007::BathymetrySession();
            Assert.False(other.Open(WriteSurvey("QTM\n")));
            Assert.True(other.IsEmpty);
            // Data rows that come before any system or block line are rejected with an exception
            // rather than a false return.
            Assert.Throws<InvalidDataException>(() => other.Open(WriteSurvey("QPD\n100 200 -3\n")));
        }

        [Fact]
        public void AuditLogIsReadInOrderAndAnImportKeepsTheLatestOfEachAction()
        {
            using (var session = Open())
            {
                // Entries keep file order, so index 1 is the first Edit, which ends at 09:30.
                var entries = p007::AuditLogReader.ReadEntries(session);
                Assert.Equal(5, entries.Count);
                Assert.Equal(p007::AuditEntry.AuditAction.Edit, entries[1].Action);
                Assert.Equal(new DateTime(2024, 3, 2, 9, 30, 0), entries[1].TimeEnd);
                Assert.Equal("ann", entries[1].User);
                var metadata = new p007::ImportMetadata();
                Assert.True(p007::ImportMetadataMapper.MapAuditHistory(session, metadata));
                // The automatic tide reset is not the latest edit.
                Assert.Equal(new DateTime(2024, 3, 2, 9, 30, 0), metadata.EditTime);
                // The export file is the text after "saved file:" in the Export entry, and the
                // rename comment comes from the later of the two renames. With no Save entry in
                // the log, the save time stays null.
                Assert.Equal("a.grd", metadata.ExportFile);
                Assert.Equal("second name", metadata.RenameComment);
                Assert.Null(metadata.SaveTime);
            }
        }

        [Fact]
        public void LinkedSoundingsComeFromTheLinkedGroupsOfEachLinkedSystem()
        {
            using (var session = Open())
            {
                // A link names a system and a group, and points come out link by link in the order
                // added. So system 0, group 1 gives its two multibeam rows before system 2's
                // single echo sounding.
                var soundings = new p007::LinkCollection(session);
                soundings.AddLink(0, 1);
                soundings.AddLink(2, 1);
                var points = soundings.Cast<p007::TrackPoint>().ToList();
                Assert.Equal(new[] { -12.5, -12.75, -7.0 }, points.Select(p => p.Position.Z));
                Assert.Equal(new DateTime(2024, 3, 1, 10, 6, 0), points[2].DataTime);
                Assert.Equal(1, points[1].SingleBeamFlags);
                // The standard deviation comes from the block line, not from the data row.
                Assert.Equal(0.05, points[0].StandardDeviation);
                // With no links, the collection yields nothing.
                Assert.Empty(new p007::LinkCollection(session).Cast<object>());
            }
        }

        [Fact]
        public void PointLoaderGivesTheGroupsPointsInsideItsContour()
        {
            string file = WriteSurvey();
            // Groups are listed per system, and the points follow that listing: group 2 before
            // group 1 for system 0, then group 1 of system 1, giving -13, -12.5, -12.75 and 0.
            var groups = new Dictionary<int, List<int>> { { 0, new List<int> { 2, 1 } }, { 1, new List<int> { 1 } } };
            using (var loader = new p007::LinkLoader(file))
            {
                loader.Load(groups);
                Assert.Equal(new[] { -13.0, -12.5, -12.75, 0.0 }, loader.Select(p => p.Z));
                // The square spans x 99 to 100.5 and y 199 to 202, so only (100,201) and (100,200)
                // fall inside it; (101,200) and (50,50) do not.
                var square = new ContourSet(new[] { new Vertex(99, 199), new Vertex(100.5, 199), new Vertex(100.5, 202), new Vertex(99, 202) });
                // Loading again replaces the earlier points instead of adding to them.
                loader.Load(groups, square);
                Assert.Equal(new[] { -13.0, -12.5 }, loader.Select(p => p.Z));
            }
        }
    }
}
