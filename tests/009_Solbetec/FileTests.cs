/*
 * Tests the file utilities with small files on disk: a block file that is created, saved as a
 * copy, extended and reopened; metadata headers sharing a file with XYZ points; latitude/longitude
 * and ArcInfo grid readers and writers; folder copy, mask, sort, shorten and delete helpers; a
 * folder monitor; crash reports; and embedded resources. Each test writes its inputs to a fresh
 * temporary folder and checks the values that come back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Solbetec.Assembly;
using Solbetec.CrashHandler;
using Solbetec.File;
using Solbetec.File.Generic;
using Solbetec.File.Points;
using Xunit;

namespace Tests.Solbetec
{
    public class FileTests
    {
        /// <summary>
        /// The smallest concrete block: a Vertex3D block whose declared size of 16 bytes fits
        /// exactly two doubles.
        /// </summary>
        private class DataBlock : Block
        {
            public override BlockTypes BlockType { get { return BlockTypes.Vertex3D; } }
            public override long SizeInBytes { get { return 16; } }
        }

        /// <summary>
        /// Opens the file, reports its version through the out parameter, selects the Vertex3D
        /// block so the reads come from it, and reads count doubles in order.
        /// </summary>
        private static double[] ReadValues(string file, int count, out int version)
        {
            using (var opened = GenericFile.Open(file))
            using (var reader = new BinaryReaderEx(opened.Stream))
            {
                version = opened.Version;
                opened.Stream.CurrentBlockType = BlockTypes.Vertex3D;
                return Enumerable.Range(0, count).Select(i => reader.ReadDouble()).ToArray();
            }
        }

        [Fact]
        public void BlockFileSavesACopyThenGrowsAndReopens()
        {
            string dir = Temp.Dir(), file = Path.Combine(dir, "a.blk"), copy = Path.Combine(dir, "b.blk");
            // Version 7 is stored in the file and checked when the copy is read back.
            var created = GenericFile.Create(file, 7);
            Assert.True(created.AddBlock(new DataBlock()));
            // A second block of the same type is refused.
            Assert.False(created.AddBlock(new DataBlock()));
            using (var writer = new BinaryWriterEx(created.Stream))
            {
                writer.Write(1.5);
                writer.Write(2.5);
                // The copy is saved after the first two doubles, so it holds only 1.5 and 2.5.
                Assert.True(created.Save(copy));
                // These writes go past the block's declared 16 bytes, and the full read of seven
                // values below shows the file keeps them all.
                writer.Write(3.5);
                writer.Write(4.5);
                // The raw-byte overload is exercised with three doubles turned into 24 bytes by
                // BitConverter.
                writer.Write(new[] { 5.5, 6.5, 7.5 }.SelectMany(BitConverter.GetBytes).ToArray());
            }
            created.Close();

            int version;
            Assert.Equal(new[] { 1.5, 2.5 }, ReadValues(copy, 2, out version));
            Assert.Equal(7, version);
            Assert.Equal(new[] { 1.5, 2.5, 3.5, 4.5, 5.5, 6.5, 7.5 }, ReadValues(file, 7, out version));
            // Reopened, it grows into a new block, and a Dispose after Close writes nothing more.
            using (var opened = GenericFile.Open(file))
            {
                opened.Stream.CurrentBlockType = BlockTypes.Vertex3D;
                // SeekToEnd places the writer after the seven existing values, so the new ones are
                // appended instead of overwriting.
                opened.Stream.SeekToEnd();
                using (var writer = new BinaryWriterEx(opened.Stream))
                    writer.Write(new[] { 8.5, 9.5 }.SelectMany(BitConverter.GetBytes).ToArray());
                opened.Close();
            }
            Assert.Equal(new[] { 1.5, 2.5, 3.5, 4.5, 5.5, 6.5, 7.5, 8.5, 9.5 }, ReadValues(file, 9, out version));
            // Opening a missing file gives null rather than throwing.
            Assert.Null(GenericFile.Open(Path.Combine(dir, "missing.blk")));
        }

        [Fact]
        public void MetadataHeaderAndXyzPointsShareOneFile()
        {
            string dir = Temp.Dir(), source = Path.Combine(dir, "in.xyz"), file = Path.Combine(dir, "out.xyz");
            // One line uses spaces and another commas, and the middle line is not a point and must
            // be skipped.
            File.WriteAllText(source, "1 2 3\nnot a point\n4,5,6.5\n");
            // The metadata header is written first, and the points are then appended after it.
            PointsFileMetadataWriter.WriteMetadata(file, new Dictionary<string, string> { { "Units", "m" }, { "Datum", "WGS84" } });
            Assert.True(SimplePointsFileWriter.AppendFile(file, new SimplePointsFileReader(source)));

            Assert.Equal("WGS84", PointsFileMetadataReader.FromFile(file)["Datum"]);
            // Keys come back in the order they were written; the source file has no header and
            // adds none.
            Assert.Equal(new[] { "Units", "Datum" }, PointsFileMetadataReader.FieldsFromFiles(new[] { file, source }));
            // The reader skips both the header and the bad line.
            Assert.Equal(new[] { "1,2,3", "4,5,6.5" }, new SimplePointsFileReader(file).Select(p => p.X + "," + p.Y + "," + p.Z));
        }

        [Fact]
        public void LatLonReaderPutsLongitudeInX()
        {
            string file = Path.Combine(Temp.Dir(), "ll.txt");
            // Degrees, minutes and hemisphere: 52 30 N gives 52.5, and 4 15 W gives -4.25, which
            // lands in X.
            File.WriteAllText(file, "52 30 N 4 15 W 10\n10 0 S 20 30 E -5\n");
            Assert.Equal(new[] { "-4.25,52.5,10", "20.5,-10,-5" }, new SimpleLatLonReader(file).Select(p => p.X + "," + p.Y + "," + p.Z));

            file = Path.Combine(Temp.Dir(), "dm.txt");
            // Without hemispheres, the sign covers the whole value, so -10 30 gives -10.5 and -20
            // 45 gives -20.75; the blank line is skipped.
            File.WriteAllText(file, "-10 30 -20 45 -5\n\n52 30 4 15 10\n");
            Assert.Equal(new[] { "-20.75,-10.5,-5", "4.25,52.5,10" }, new SimpleLatLonReader(file).Select(p => p.X + "," + p.Y + "," + p.Z));
        }

        [Fact]
        public void ArcInfoGridKeepsItsLastCellAndReadsBackWhatItWrites()
        {
            string dir = Temp.Dir(), file = Path.Combine(dir, "g.asc"), copy = Path.Combine(dir, "h.asc");
            // A 2 by 2 grid at corner (100,200) with 10 m cells and no newline after the last row;
            // the final cell 4 must still be read.
            File.WriteAllText(file, "ncols 2\nnrows 2\nxllcorner 100.0\nyllcorner 200.0\ncellsize 10.0\nNODATA_value -9999\n1 2\n3 4");
            var reader = new ArcInfoPointsReader(file);
            // Cell centres are used, and the first row is the top one: y = 200 + 10 + 5 = 215,
            // with x at 105 and 115.
            Assert.Equal(new[] { "105,215,1", "115,215,2", "105,205,3", "115,205,4" }, reader.Select(p => p.X + "," + p.Y + "," + p.Z));
            // Two spaces, or a space before the line end, part one cell from the next.
            string spaced = Path.Combine(dir, "spaced.asc");
            File.WriteAllText(spaced, "ncols 2\nnrows 2\nxllcorner 100.0\nyllcorner 200.0\ncellsize 10.0\nNODATA_value -9999\n1  2 \n3 4\n");
            Assert.Equal(new[] { 1.0, 2, 3, 4 }, new ArcInfoPointsReader(spaced).Select(p => p.Z));

            // The reader's own header is reused, so the copy keeps the same geometry.
            Assert.True(ArcInfoPointsWriter.WriteFile(copy, reader.Header, reader));
            Assert.Equal(new[] { 1.0, 2, 3, 4 }, new ArcInfoPointsReader(copy).Select(p => p.Z));

            file = Path.Combine(dir, "geo.asc");
            // Fractional corners and a 0.001 cell size check that the written header keeps enough
            // precision for the coordinates to match.
            File.WriteAllText(file, "ncols 2\nnrows 1\nxllcorner 4.1234\nyllcorner 52.5678\ncellsize 0.001\nNODATA_value -9999\n1 2");
            reader = new ArcInfoPointsReader(file);
            Assert.True(ArcInfoPointsWriter.WriteFile(copy = Path.Combine(dir, "geo2.asc"), reader.Header, reader));
            Assert.Equal(reader.Select(p => p.X + "," + p.Y), new ArcInfoPointsReader(copy).Select(p => p.X + "," + p.Y));
        }

        [Fact]
        public void CopiedFolderIsFilteredSortedShortenedAndDeleted()
        {
            // The target folder does not exist yet, so CopyDirectory has to create it.
            string source = Temp.Dir(), copy = Path.Combine(Temp.Dir(), "copy");
            Directory.CreateDirectory(Path.Combine(source, "sub"));
            // Each file holds its own name, which makes the sizes differ: 5 bytes for a.txt, 12
            // for sub/bbbb.log and 6 for cc.dat.
            foreach (var name in new[] { "a.txt", "sub/bbbb.log", "cc.dat" })
                File.WriteAllText(Path.Combine(source, name), name);
            Assert.True(FileSystemEx.CopyDirectory(source, copy));

            // Masks are separated by "|"; "*.TXT" still matches a.txt, while cc.dat matches
            // neither mask.
            var mask = FileSystemEx.FileMasksToRegex("*.TXT|*.log");
            var files = Directory.GetFiles(copy, "*", SearchOption.AllDirectories).Where(f => mask.IsMatch(Path.GetFileName(f))).ToList();
            // With false, the larger file sorts first, so the 12-byte log comes before the 5-byte
            // text file.
            files.Sort(new FileComparer(FileComparerMethod.Size, false));
            Assert.Equal(new[] { "sub/bbbb.log", "a.txt" }, files.Select(f => PathEx.RemovePath(copy, f)));
            // The shortened path is exactly 12 characters: "/", "..", "/" and the 8-character file
            // name.
            Assert.Equal("/../bbbb.log", PathEx.LimitPath(files[0], 12));

            Assert.True(FileSystemEx.Delete(new DirectoryInfo(copy)));
            Assert.False(Directory.Exists(copy));
        }

        [Fact]
        public void MonitorReportsExistingNewAndDeletedFiles()
        {
            string dir = Temp.Dir();
            File.WriteAllText(Path.Combine(dir, "old.txt"), "old");
            // Events arrive from another thread, so a concurrent queue is used and Temp.WaitFor
            // polls it.
            var events = new System.Collections.Concurrent.ConcurrentQueue<string>();
            var monitor = new FileMonitor { ScanFolderToWatch = true };
            // Files found by the initial scan are reported through Changed with the type set here,
            // which produces "Changed old.txt".
            monitor.FileScanned += (s, e) => e.ChangeType = FileMonitorChangeType.Changed;
            monitor.Changed += (s, e) => events.Enqueue(e.ChangeType + " " + e.FileName);
            Assert.True(monitor.AddFolderToWatch(dir, "*.txt", NotifyFilters.FileName, false));
            File.WriteAllText(Path.Combine(dir, "new.txt"), "new");
            Assert.True(Temp.WaitFor(() => events.Contains("Created new.txt")));
            File.Delete(Path.Combine(dir, "new.txt"));
            Assert.True(Temp.WaitFor(() => events.Contains("Deleted new.txt")));
            Assert.Contains("Changed old.txt", events);
        }

        [Fact]
        public void CrashReportHoldsEnvironmentAndException()
        {
            string file = Path.Combine(Temp.Dir(), "crash.txt");
            ExceptionReportWriter.Write(file, new InvalidOperationException("disk full"));
            string report = File.ReadAllText(file);
            // The report must include environment details as well as the exception's type and
            // message.
            Assert.Contains("ProcessorCount: " + Environment.ProcessorCount, report);
            Assert.Contains("System.InvalidOperationException: disk full", report);
        }

        [Fact]
        public void EmbeddedResourceOfTheCallerIsSavedAndRead()
        {
            string file = Path.Combine(Temp.Dir(), "r.txt");
            // A short name is resolved within the calling assembly, while ReadFileFromResources
            // needs the full manifest name "Tests.resource.txt".
            Assert.True(EmbeddedResource.SaveToFile(file, "resource.txt"));
            Assert.Equal("Sea Star survey notes\n", File.ReadAllText(file));
            Assert.Equal("Sea Star survey notes\n", EmbeddedResource.ReadFileFromResources("Tests.resource.txt"));
            // A resource that does not exist makes SaveToFile return false.
            Assert.False(EmbeddedResource.SaveToFile(file, "missing.txt"));
        }
    }
}
