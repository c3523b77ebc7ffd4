/*
 * Runs the volume calculator end to end on small inputs whose results can be worked out by hand: a
 * two-triangle mesh read from slope.qad, flat reference levels, sounding grids built in a
 * temporary folder for each test, and a text survey file. Each test builds layer settings and
 * places them as the active and reference layers of VolumeCalculationSettings. It then executes a
 * VolumeCalculator, either directly, through Calculate or through VolumeCalculationThread, and
 * checks counts, areas and volumes above and below the reference and each tolerance surface. The
 * last tests check that results keep their own copy of the settings, and that settings read back
 * through their native block.
 */
extern alias p007;
extern alias p012;
using System;
using System.Collections.Generic;
using System.IO;
using p012::Solbetec.VolumeCalculation;
using p012::Solbetec.VolumeCalculation.Results;
using p012::Solbetec.VolumeCalculation.Settings;
using p007::Solbetec.SharedFiles.SoundingGrid;
using Solbetec.Geometry;
using Xunit;

namespace Tests.VolumeCalculation
{
    /// <summary>
    /// slope.qad: layer 1 holds a mesh over (0,0)-(10,10) in two triangles of 50 square units,
    /// one with its centroid at height 3, the other at 2: the plane z = 1 + 0.3 x.
    /// </summary>
    public class VolumeCalculationTests : IDisposable
    {
        /// <summary>
        /// The path is resolved against the folder of the test binaries, so the data file must be
        /// deployed beside them.
        /// </summary>
        private static readonly string Slope = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "012_Solbetec", "slope.qad");

        /// <summary>
        /// Each test class instance gets a fresh folder name. xUnit makes a new instance for each
        /// test, so tests never share grid files, and Dispose removes the folder.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "volume012-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(_dir))
                Directory.Delete(_dir, true);
        }

        /// <summary>A grid of 1 m cells from (0, 0) whose first layer holds the soundings ("X Y Z").</summary>
        private string Grid(string name, params string[] soundings)
        {
            // The folder is only created on first use, which is why Dispose checks that it exists.
            Directory.CreateDirectory(_dir);
            string file = Path.Combine(_dir, name);
            // This creates a 1 m grid with its origin at (0, 0). The grid file has to exist before
            // the document can load it and take the soundings.
            Assert.True(p007::SoundingGridCreator.CreateGrid(file, 1.0, new Vertex(0, 0), false, SoundingGridLayerType.Bathymetry));
            // The soundings go into a text file beside the grid, one "X Y Z" per line, and the
            // import reads them from there.
            File.WriteAllLines(file + ".xyz", soundings);
            var document = new p007::SoundingGridDocument();
            Assert.True(document.LoadFile(file));
            var import = new p007::GridFileSettings { FileNames = { file + ".xyz" } };
            // Begin prepares the import into layer 0 of the loaded document, and it must succeed
            // before Fill reads the soundings.
            Assert.True(import.Begin(document, 0));
            import.Fill();
            // The document is locked and disposed before the path is returned, so callers hand
            // only the path on to the layer settings.
            document.SetLocked();
            document.Dispose();
            return file;
        }

        /// <summary>Cells (column, row): (0, 0) -10.5 and -11.5, (1, 0) -12, (2, 1) -13, (3, 3) -15, (5, 2) -14.</summary>
        private string Survey()
        {
            // Cell (0, 0) receives two soundings, so its value depends on the chosen attribute.
            // The other four cells hold one sounding each, five cells in all.
            return Grid("a.grid", "0.2 0.3 -10.5", "0.8 0.9 -11.5", "1.5 0.5 -12", "2.5 1.5 -13", "3.5 3.5 -15", "5.1 2.2 -14");
        }

        private static VolumeCalculationResults Calculate(ILayerSettings active, ILayerSettings reference, double upper, double lower)
        {
            // Settings and calculator are disposed on return, but the results outlive them, which
            // the settings-copy test relies on.
            using (VolumeCalculationSettings settings = new VolumeCalculationSettings())
            using (VolumeCalculator calculator = new VolumeCalculator())
            {
                settings.ActiveLayerSettings = active;
                settings.ReferenceLayerSettings = reference;
                settings.UpperTolerance = upper;
                settings.LowerTolerance = lower;
                return calculator.Execute(settings);
            }
        }

        [Fact]
        public void CutAndFillOfAMeshAgainstALevelAndItsTolerances()
        {
            using (LayerSettingsCad mesh = new LayerSettingsCad(Slope) { LayerId = 1 })
            using (LayerSettingsReference level = new LayerSettingsReference { ReferenceHeight = 2.25 })
            using (VolumeCalculationResults results = Calculate(mesh, level, 0.5, 0.5))
            {
                // Each triangle counts by its area times the height of its centroid above or below
                // the level. That gives 50 × (3 − 2.25) = 37.5 above and 50 × (2.25 − 2) = 12.5
                // below.
                Assert.Equal("Above (count, area, volume) 1 50 37.5 Below 1 50 12.5", results.Design.ToString());
                // Upper surface 2.75: 0.25 above and 0.75 below; lower surface 1.75: both above.
                Assert.Equal(12.5, results.UpperTolerance.VolumeAbove, 9);
                Assert.Equal(37.5, results.UpperTolerance.VolumeBelow, 9);
                Assert.Equal(2.0, results.LowerTolerance.CountAbove);
                Assert.Equal(100.0, results.LowerTolerance.AreaAbove);
                Assert.Equal(0.0, results.LowerTolerance.CountBelow);
                // Against the lower surface at 1.75 the volume is 50 × 1.25 + 50 × 0.25 = 75.
                Assert.Equal(75.0, results.LowerTolerance.VolumeAbove, 9);
            }
        }

        [Fact]
        public void ALevelAgainstAMeshIsSampledOnTheMeshAndALevelAgainstALevelHasNoSamples()
        {
            using (LayerSettingsCad mesh = new LayerSettingsCad(Slope) { LayerId = 1 })
            using (LayerSettingsReference level = new LayerSettingsReference { ReferenceHeight = 4 })
            using (LayerSettingsReference other = new LayerSettingsReference { ReferenceHeight = 1 })
            {
                // With the level as the active layer, it is sampled once per mesh triangle, giving
                // two samples. The volume is 50 × (4 − 3) + 50 × (4 − 2) = 150, all above.
                using (VolumeCalculationResults results = Calculate(level, mesh, 0, 0))
                {
                    Assert.Equal(2u, results.TotalSamples);
                    Assert.Equal(150.0, results.Design.VolumeAbove, 9);
                    Assert.Equal(0.0, results.Design.CountBelow);
                }
                // Two levels give nothing to sample, so every count and volume is zero.
                using (VolumeCalculationResults results = Calculate(level, other, 0, 0))
                {
                    Assert.Equal(0u, results.TotalSamples);
                    Assert.Equal(0.0, results.Design.VolumeAbove);
                }
            }
        }

        [Fact]
        public void GridCellsAreTakenWithTheirAttributeWhereTheReferenceHasAHeight()
        {
            // The reference has heights only in cells (0, 0), (1, 0) and (2, 1).
            string reference = Grid("r.grid", "0.5 0.5 -10", "1.5 0.5 -10", "2.5 1.5 -12");
            using (LayerSettingsGrid active = new LayerSettingsGrid(Survey()) { UseGridCells = true, GridAttribute = GridAttribute.gridattributeShallow })
            using (LayerSettingsGrid design = new LayerSettingsGrid(reference) { UseGridCells = true })
            using (LayerSettingsCad mesh = new LayerSettingsCad(Slope) { LayerId = 1 })
            {
                // The shallow value of cell (0, 0) is its minimum, -11.5.
                using (VolumeCalculationResults results = Calculate(active, design, 0, 0))
                {
                    // All five survey cells are samples, but only the three cells where the
                    // reference has a height add to the 3 m² used area.
                    Assert.Equal(5u, results.TotalSamples);
                    Assert.Equal(3.0, results.UsedArea);
                    // Per 1 m² cell: (0, 0) at −11.5 against −10 is 1.5 below, (1, 0) at −12
                    // against −10 is 2 below, and (2, 1) at −13 against −12 is 1 below, 4.5 in
                    // total.
                    Assert.Equal("Above (count, area, volume) 0 0 0 Below 3 3 4.5", results.Design.ToString());
                }
                // Against the mesh: its plane at each cell centre (1.15, 1.45, 1.75, 2.05, 2.65).
                using (VolumeCalculationResults results = Calculate(active, mesh, 0, 0))
                {
                    Assert.Equal(5.0, results.Design.CountBelow);
                    // All five cells lie below the plane. For 1 m² each the volume is 12.65 +
                    // 13.45 + 14.75 + 17.05 + 16.65 = 74.55.
                    Assert.Equal(74.55, results.Design.VolumeBelow, 9);
                }
            }
        }

        [Fact]
        public void GridsWithoutTheirCellsAndSurveysAreTriangulatedWithinTheLinkDistance()
        {
            // The path is set before the file exists. The file is written further down, before the
            // second Execute, so the layer only needs it at calculation time.
            string survey = Path.Combine(_dir, "s.qpd");
            using (LayerSettingsGrid grid = new LayerSettingsGrid(Survey()))
            using (LayerSettingsSurvey soundings = new LayerSettingsSurvey(survey))
            using (LayerSettingsReference level = new LayerSettingsReference { ReferenceHeight = -12 })
            using (VolumeCalculationSettings settings = new VolumeCalculationSettings())
            using (VolumeCalculator calculator = new VolumeCalculator())
            {
                settings.ActiveLayerSettings = grid;
                settings.ReferenceLayerSettings = level;
                // The triangle (2.5, 1.5), (3.5, 3.5), (5.5, 2.5) has edges of 2.24, 2.24 and
                // 3.16, just under this limit.
                settings.LinkDistance = 3.2;
                // Of the cell centres' triangles only two have no longer edge: mean heights -12 and -14.
                using (VolumeCalculationResults results = calculator.Execute(settings))
                {
                    // The triangle (0.5, 0.5), (1.5, 0.5), (2.5, 1.5) has an area of 0.5 and the
                    // other kept triangle 2.5, which makes 3. A mean of −12 for the first triangle
                    // needs −11 at (0, 0), the mean of that cell's two soundings.
                    Assert.Equal(2u, results.TotalSamples);
                    Assert.Equal(3.0, results.UsedArea, 9);
                    // The −12 triangle equals the level and counts on neither side. The −14
                    // triangle is 2 below over 2.5 m², a volume of 5.
                    Assert.Equal("Above (count, area, volume) 0 0 0 Below 1 2.5 5", results.Design.ToString());
                }
                // A square of soundings and its centre: four triangles of 25, two at -10 2/3 and two at -11 1/3 on average.
                File.WriteAllText(survey, "QPD\nsystem typeMultiBeam MB\nblock 1 2024-03-01T10:00:00\n0 0 -10\n10 0 -11\n10 10 -12\n0 10 -11\n5 5 -11\n");
                settings.ActiveLayerSettings = soundings;
                // With link distance 0, every edge of the square, 10 m and 7.07 m long, is kept,
                // since the used area below is the full 100.
                settings.LinkDistance = 0;
                using (VolumeCalculationResults results = calculator.Execute(settings))
                {
                    Assert.Equal(100.0, results.UsedArea, 9);
                    Assert.Equal(4.0, results.Design.CountAbove);
                    // The four triangles lie 4/3, 2/3, 2/3 and 4/3 above −12. At 25 each that sums
                    // to 100.
                    Assert.Equal(100.0, results.Design.VolumeAbove, 9);
                }
            }
        }

        [Fact]
        public void ResultsKeepTheStatisticsAndACopyOfTheSettings()
        {
            VolumeCalculationResults results;
            using (LayerSettingsCad mesh = new LayerSettingsCad(Slope) { LayerId = 1 })
            using (LayerSettingsReference level = new LayerSettingsReference { ReferenceHeight = 1.5 })
                results = Calculate(mesh, level, 0.25, 0.75);
            using (results)
            {
                Assert.Equal(100.0, results.UsedArea);
                // Over two equal triangles, the area-weighted mean of the centroid heights 3 and 2
                // is 2.5.
                Assert.Equal(2.5, results.ActiveLayerStatistics.Mean, 9);
                Assert.Equal(13.0, results.ActiveLayerStatistics.Sigma2, 9);
                Assert.Equal(1.5, results.ReferenceLayerStatistics.Mean);
                Assert.Equal(2.0, results.DifferenceStatistics.Sigma, 9);
                Assert.Equal(100.0, results.DifferenceStatistics.Area);
                // The layers given are gone; the results' settings still read their own copy.
                using (VolumeCalculationSettings settings = results.Settings)
                {
                    Assert.Equal(0.75, settings.LowerTolerance);
                    Assert.Equal(1, ((LayerSettingsCad)settings.ActiveLayerSettings).LayerId);
                    Assert.Equal(1.5, ((LayerSettingsReference)settings.ReferenceLayerSettings).ReferenceHeight);
                }
                // Disposing the settings object from the earlier read does not stop this later
                // read of results.Settings from working.
                Assert.Equal(0.25, results.Settings.UpperTolerance);
            }
        }

        [Fact]
        public void TheTaskReportsProgressAndKeepsTheResultsOnlyWhenTheCalculationRan()
        {
            using (LayerSettingsCad mesh = new LayerSettingsCad(Slope) { LayerId = 1 })
            using (LayerSettingsReference level = new LayerSettingsReference())
            using (VolumeCalculationSettings settings = new VolumeCalculationSettings())
            {
                settings.ActiveLayerSettings = mesh;
                settings.ReferenceLayerSettings = level;
                using (VolumeCalculationThread task = new VolumeCalculationThread(settings))
                {
                    List<int> percents = new List<int>();
                    // The handler reads the task's own ProgressPercent rather than the event
                    // arguments, and the last value reported must be 100.
                    task.ProgressChanged += (sender, e) => percents.Add(task.ProgressPercent);
                    Assert.True(task.Run());
                    Assert.Equal(100, percents[percents.Count - 1]);
                    Assert.Equal(250.0, task.Results.Design.VolumeAbove, 9);
                    task.Results.Dispose();
                }
                // Layer 2 has no mesh: the run fails and leaves no results.
                mesh.LayerId = 2;
                // The settings hold the same mesh object, so the new layer id reaches this second
                // run without being reassigned.
                using (VolumeCalculationThread task = new VolumeCalculationThread(settings))
                {
                    Assert.False(task.Run());
                    // A failed run leaves Results null rather than holding empty results.
                    Assert.Null(task.Results);
                }
            }
        }

        [Fact]
        public unsafe void SettingsAndLayersReadBackThroughTheirNativeBlocks()
        {
            // The paths are only stored and nothing in this test opens them, so they need not
            // exist.
            using (LayerSettingsGrid grid = new LayerSettingsGrid("survey.grid") { LayerId = 7, UseGridCells = true })
            using (LayerSettingsSurvey survey = new LayerSettingsSurvey("survey.db"))
            using (VolumeCalculationSettings settings = new VolumeCalculationSettings())
            {
                grid.GridAttribute = GridAttribute.gridattributeShallow;
                survey.GridAttribute = GridAttribute.gridattributeSD;
                settings.ActiveLayerSettings = grid;
                settings.ReferenceLayerSettings = survey;
                settings.LinkDistance = 12;
                settings.LinkAngle = 30;
                // A second wrapper built over the first settings' native block reads back every
                // value set through the first, including the layer type and each layer's
                // attribute.
                using (VolumeCalculationSettings read = new VolumeCalculationSettings(settings.native))
                {
                    LayerSettingsGrid active = (LayerSettingsGrid)read.ActiveLayerSettings;
                    Assert.Equal(LayerType.Grid, active.LayerType);
                    Assert.Equal(GridAttribute.gridattributeShallow, active.GridAttribute);
                    Assert.Equal(7, active.LayerId);
                    Assert.True(active.UseGridCells);
                    Assert.Equal(GridAttribute.gridattributeSD, ((LayerSettingsSurvey)read.ReferenceLayerSettings).GridAttribute);
                    Assert.Equal(12.0, read.LinkDistance);
                    Assert.Equal(30.0, read.LinkAngle);
                    // Both wrappers share the layer block.
                    active.LayerId = 8;
                    Assert.Equal(8, grid.LayerId);
                }
            }
        }
    }
}
