// Stand-in for the native CUBE estimator (Combined Uncertainty and Bathymetry Estimator) of
// Solbetec.Grid.Cube, and for the surface data it leaves behind. Plain work only: soundings are
// read from an XYZ points file (x y z a line); every cell centre of the grid context (without one,
// a grid of 1 x 1 cells around the soundings) captures the soundings within the capture radius
// (the fixed radius, or the capture percent of each sounding's depth); each captured sounding has
// a variance of 1 + (horizontal error scale * distance)^2 and joins the hypothesis it lies
// nearest to, in standard deviations, when that is within the estimate offset (a Kalman update),
// or starts a new one. The resolve algorithm picks a cell's hypothesis: Prior the first,
// Likelyhood the one with most soundings, Posterior that one with the least variance on ties,
// PredictedSurface the one nearest the median of the captured depths. The surface is also
// written beside the soundings, to PATH.cube ("x y depth uncertainty" a cell).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Solbetec.File.Points;
using Solbetec.Geometry;

namespace Solbetec.Grid.Cube
{
    /// <summary>The surface data read by SurfaceCell: the grid context's handle and the next cell.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct SurfaceData
    {
    }

    internal static unsafe partial class Utils
    {
        internal static bool Cube_Run(string path, NativeParameterBlock* parameters, GridContext context, CubeProcessor.ProgressCallback progress)
        {
            List<Vertex3D> soundings;
            using (SimplePointsFileReader reader = new SimplePointsFileReader(path))
            {
                soundings = reader.ToList();
            }
            if (soundings.Count == 0)
            {
                return false;
            }
            if (context == null)
            {
                double x = System.Math.Floor(soundings.Min(s => s.X)), y = System.Math.Floor(soundings.Min(s => s.Y));
                context = new GridContext(new Vertex(x, y), 1,
                    (int)System.Math.Floor(soundings.Max(s => s.X) - x) + 1, (int)System.Math.Floor(soundings.Max(s => s.Y) - y) + 1);
            }
            progress(null, 0, context.Columns * context.Rows, 0);
            int* ints = (int*)parameters;
            float* floats = (float*)parameters;
            using (StreamWriter surface = new StreamWriter(path + ".cube"))
            {
                for (int row = 0; row < context.Rows; row++)
                {
                    for (int column = 0; column < context.Columns; column++)
                    {
                        Vertex centre = context.CellCenter(column, row);
                        double[] estimate = Estimate(soundings, centre, (CubeResolveAlgorithm)ints[0], ints[2] != 0 ? floats[3] : -floats[1] / 100, floats[4], floats[5]);
                        if (estimate != null)
                        {
                            context.SetCell(column, row, estimate[0], System.Math.Sqrt(estimate[1]));
                            surface.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1} {2:0.###} {3:0.###}", centre.X, centre.Y, estimate[0], System.Math.Sqrt(estimate[1])));
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// The resolved hypothesis (depth, variance, soundings) at the node, or null when it captures
        /// none. A negative radius is a fraction of each sounding's depth.
        /// </summary>
        private static double[] Estimate(List<Vertex3D> soundings, Vertex node, CubeResolveAlgorithm algorithm, double radius, double offset, double errorScale)
        {
            var hypotheses = new List<double[]>();
            var depths = new List<double>();
            foreach (Vertex3D sounding in soundings)
            {
                double distance = System.Math.Sqrt((sounding.X - node.X) * (sounding.X - node.X) + (sounding.Y - node.Y) * (sounding.Y - node.Y));
                if (distance > (radius < 0 ? -radius * System.Math.Abs(sounding.Z) : radius))
                {
                    continue;
                }
                depths.Add(sounding.Z);
                double variance = 1 + errorScale * distance * errorScale * distance;
                double[] nearest = hypotheses.OrderBy(h => System.Math.Abs(sounding.Z - h[0]) / System.Math.Sqrt(h[1] + variance)).FirstOrDefault();
                if (nearest != null && System.Math.Abs(sounding.Z - nearest[0]) / System.Math.Sqrt(nearest[1] + variance) <= offset)
                {
                    double gain = nearest[1] / (nearest[1] + variance);
                    nearest[0] += gain * (sounding.Z - nearest[0]);
                    nearest[1] *= 1 - gain;
                    nearest[2]++;
                }
                else
                {
                    hypotheses.Add(new[] { sounding.Z, variance, 1 });
                }
            }
            if (hypotheses.Count == 0)
            {
                return null;
            }
            switch (algorithm)
            {
                case CubeResolveAlgorithm.Prior:
                    return hypotheses[0];
                case CubeResolveAlgorithm.Likelyhood:
                    return hypotheses.OrderByDescending(h => h[2]).First();
                case CubeResolveAlgorithm.PredictedSurface:
                    depths.Sort();
                    return hypotheses.OrderBy(h => System.Math.Abs(h[0] - depths[depths.Count / 2])).First();
                default:
                    return hypotheses.OrderByDescending(h => h[2]).ThenBy(h => h[1]).First();
            }
        }

        internal static SurfaceData* SurfaceData_New(GridContext context)
        {
            SurfaceData* data = (SurfaceData*)Crt.malloc((uint)sizeof(SurfaceData));
            *(IntPtr*)data = GCHandle.ToIntPtr(GCHandle.Alloc(context));
            return data;
        }

        internal static void SurfaceData_Delete(SurfaceData* data)
        {
            GCHandle.FromIntPtr(*(IntPtr*)data).Free();
            Crt.free(data);
        }

        /// <summary>
        /// Reads the next cell with a depth: [0..2] its centre and depth, [12], [13] its column and
        /// row. False after the last one.
        /// </summary>
        internal static bool SurfaceData_Read(SurfaceData* data, SurfaceRecord* record)
        {
            GridContext context = (GridContext)GCHandle.FromIntPtr(*(IntPtr*)data).Target;
            int* next = (int*)((byte*)data + 8);
            double* values = (double*)record;
            for (; *next < context.Columns * context.Rows; (*next)++)
            {
                int column = *next % context.Columns, row = *next / context.Columns;
                if (!double.IsNaN(context.GetDepth(column, row)))
                {
                    Vertex centre = context.CellCenter(column, row);
                    values[0] = centre.X;
                    values[1] = centre.Y;
                    values[2] = context.GetDepth(column, row);
                    values[12] = column;
                    values[13] = row;
                    (*next)++;
                    return true;
                }
            }
            return false;
        }
    }
}
