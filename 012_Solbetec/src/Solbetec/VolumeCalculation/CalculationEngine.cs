namespace Solbetec.VolumeCalculation
{
    using System;
    using System.Collections.Generic;

    /// <summary>How far a calculation has come.</summary>
    internal sealed class ProgressInfo
    {
        private readonly double _fraction;

        internal ProgressInfo(double fraction)
        {
            this._fraction = fraction;
        }

        /// <summary>The fraction done, 0 to 1.</summary>
        internal double a()
        {
            return this._fraction;
        }
    }

    /// <summary>
    /// The volume calculation. The samples are the cells of the active layer (grid cells, or the
    /// triangles of a CAD mesh or of a grid triangulated within the link distance), or of the
    /// reference layer when the active one is a level; each has an area and the heights of both
    /// layers at its centre. Against the design (the reference) and the two
    /// tolerance surfaces (reference + UpperTolerance, reference - LowerTolerance) it sums the
    /// volume, area and count where the active layer lies above and below, and it keeps the sum,
    /// sum of squares, count and area of the active and reference heights and their difference.
    /// Samples where either layer has no height count in TotalSamples only.
    /// </summary>
    internal sealed unsafe class CalculationEngine
    {
        internal delegate void EngineProgressCallback(object sender, ProgressInfo progress);

        private EngineProgressCallback _progress;

        /// <summary>Registers the callback that receives the progress.</summary>
        internal void a(EngineProgressCallback callback)
        {
            this._progress += callback;
        }

        /// <summary>A new results block (the caller frees it) for the settings' layers.</summary>
        internal NativeResultsHandle* Calculate(NativeSettingsHandle* settings)
        {
            if (Module1.b(settings) == null || Module1.a(settings) == null)
                throw new InvalidOperationException("The settings have no active or no reference layer.");
            LayerSurface active = LayerSurface.Open(Module1.b(settings), settings->LinkDistance);
            LayerSurface reference = LayerSurface.Open(Module1.a(settings), settings->LinkDistance);
            bool fromActive = active.Cells != null;
            List<LayerSurface.Cell> cells = fromActive ? active.Cells : reference.Cells ?? new List<LayerSurface.Cell>();
            NativeResultsHandle* results = Module1.NewResults(settings);
            int step = System.Math.Max(1, cells.Count / 100);
            for (int i = 0; i < cells.Count; i++)
            {
                LayerSurface.Cell cell = cells[i];
                double activeHeight = fromActive ? cell.Z : active.HeightAt(cell.X, cell.Y);
                double referenceHeight = fromActive ? reference.HeightAt(cell.X, cell.Y) : cell.Z;
                results->TotalSamples++;
                if (!double.IsNaN(activeHeight) && !double.IsNaN(referenceHeight))
                {
                    results->UsedArea += cell.Area;
                    Add(&results->Active, activeHeight, cell.Area);
                    Add(&results->Reference, referenceHeight, cell.Area);
                    Add(&results->Difference, activeHeight - referenceHeight, cell.Area);
                    Compare(&results->Design, activeHeight - referenceHeight, cell.Area);
                    Compare(&results->UpperTolerance, activeHeight - (referenceHeight + settings->UpperTolerance), cell.Area);
                    Compare(&results->LowerTolerance, activeHeight - (referenceHeight - settings->LowerTolerance), cell.Area);
                }
                if (i % step == 0)
                    this.Report((double)i / cells.Count);
            }
            this.Report(1.0);
            return results;
        }

        private void Report(double fraction)
        {
            if (this._progress != null)
                this._progress(this, new ProgressInfo(fraction));
        }

        private static void Add(NativeLayerStatistics* statistics, double value, double area)
        {
            statistics->Sigma += value;
            statistics->Sigma2 += value * value;
            statistics->Count++;
            statistics->Area += area;
        }

        /// <summary>Adds a sample lying height above (positive) or below (negative) a surface.</summary>
        private static void Compare(NativeLayerResults* results, double height, double area)
        {
            if (height > 0)
            {
                results->VolumeAbove += height * area;
                results->AreaAbove += area;
                results->CountAbove++;
            }
            else if (height < 0)
            {
                results->VolumeBelow -= height * area;
                results->AreaBelow += area;
                results->CountBelow++;
            }
        }
    }
}
