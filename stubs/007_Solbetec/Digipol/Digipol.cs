// Stand-in for the external Digipol interpolation program, which 007's DigipolRunner starts as
// "Digipol -set SETTINGS" and which is outside code. It reads the points (and contour and iso
// points) that the settings file names, interpolates them onto the cells of the area by inverse
// distance weighting within the search distance, growing the filled cells from those filled
// before for up to the maximum iterations, and writes the cells as an ArcInfo ASCII grid to the
// settings' grid file. Each iteration is reported on standard output.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

internal static class Digipol
{
    private const int NoData = -32768;

    private static double Number(string text)
    {
        return double.Parse(text, CultureInfo.InvariantCulture);
    }

    private static int Main(string[] args)
    {
        int index = Array.IndexOf(args, "-set");
        if (index < 0 || index + 1 >= args.Length || !File.Exists(args[index + 1]))
        {
            Console.Error.WriteLine("usage: Digipol -set SETTINGS");
            return 1;
        }
        var settings = File.ReadAllLines(args[index + 1]).Select(line => line.Split(new[] { ' ' }, 2)).Where(words => words.Length == 2)
            .ToDictionary(words => words[0], words => words[1].Trim());
        var known = new List<double[]>();
        foreach (string key in new[] { "points", "contours", "isos" })
        {
            if (settings.ContainsKey(key) && File.Exists(settings[key]))
                known.AddRange(File.ReadLines(settings[key]).Select(line => line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                    .Where(words => words.Length >= 3).Select(words => words.Take(3).Select(Number).ToArray()));
        }
        double[] area = settings["area"].Split(' ').Select(Number).ToArray();
        double cell = Number(settings["cellsize"]), search = Number(settings["search"].Split(' ')[0]);
        int iterations = int.Parse(settings["iterations"].Split(' ')[1]);
        int columns = Math.Max(1, (int)Math.Ceiling((area[2] - area[0]) / cell - 1e-9)), rows = Math.Max(1, (int)Math.Ceiling((area[3] - area[1]) / cell - 1e-9));
        var values = new double[columns, rows];
        for (int column = 0; column < columns; column++)
            for (int row = 0; row < rows; row++)
                values[column, row] = double.NaN;
        for (int iteration = 1; iteration <= iterations; iteration++)
        {
            var found = new List<double[]>();
            for (int column = 0; column < columns; column++)
            {
                for (int row = 0; row < rows; row++)
                {
                    double x = area[0] + (column + 0.5) * cell, y = area[1] + (row + 0.5) * cell, sum = 0, weights = 0;
                    if (!double.IsNaN(values[column, row]))
                        continue;
                    foreach (double[] point in known)
                    {
                        double distance = Math.Sqrt((point[0] - x) * (point[0] - x) + (point[1] - y) * (point[1] - y));
                        if (distance > search)
                            continue;
                        double weight = 1.0 / Math.Max(distance * distance, 1e-12);
                        sum += weight * point[2];
                        weights += weight;
                    }
                    if (weights > 0)
                        found.Add(new[] { column, row, x, y, sum / weights });
                }
            }
            Console.WriteLine("iteration {0}: {1} cells", iteration, found.Count);
            if (found.Count == 0)
                break;
            foreach (double[] cellValue in found)
            {
                values[(int)cellValue[0], (int)cellValue[1]] = cellValue[4];
                known.Add(new[] { cellValue[2], cellValue[3], cellValue[4] });
            }
        }
        var lines = new List<string>
        {
            "ncols " + columns,
            "nrows " + rows,
            string.Format(CultureInfo.InvariantCulture, "xllcorner {0}", area[0]),
            string.Format(CultureInfo.InvariantCulture, "yllcorner {0}", area[1]),
            string.Format(CultureInfo.InvariantCulture, "cellsize {0}", cell),
            "nodata_value " + NoData,
        };
        for (int row = rows - 1; row >= 0; row--)
            lines.Add(string.Join(" ", Enumerable.Range(0, columns).Select(column => double.IsNaN(values[column, row]) ? NoData.ToString() : values[column, row].ToString("0.###", CultureInfo.InvariantCulture))));
        File.WriteAllLines(settings["grid"], lines);
        return 0;
    }
}
