// Stand-in for the raw survey database reader (the "raw DB") that QpdImporter hands side-scan
// imports to, which is outside code whose format is not known here. It reads a text file of
// side-scan samples, one a line: SYSTEM CHANNEL X Y RANGE INTENSITY, RANGE being the signed
// across-track distance (negative to port); a gain file holds lines CHANNEL GAIN. Each bound
// channel's samples go, as intensities, into the layer of the grid its binding names, through
// 007's ASCII grid import.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

/// <summary>A channel of a system and the grid file (and its layer) its samples go to.</summary>
public class ChannelBinding
{
    internal int Channel;
    internal string GridFile;
    internal int Layer;

    public void a(int channelId)
    {
        Channel = channelId;
    }

    public void a(string gridFile)
    {
        GridFile = gridFile;
    }

    public void b(int layer)
    {
        Layer = layer;
    }
}

public static class RawDbImporter
{
    private static double[] Numbers(string line)
    {
        return line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries).Select(word => double.Parse(word, CultureInfo.InvariantCulture)).ToArray();
    }

    /// <summary>
    /// Imports the system's samples of the bound channels, times the channel's gain, leaving out
    /// those farther to port or starboard than a clip range (0 clips nothing). False when the
    /// database cannot be read.
    /// </summary>
    public static bool a(string rawDbFile, string gainFile, int systemId, double portClip, double starboardClip, List<ChannelBinding> bindings, ProgressReporter progress)
    {
        if (!File.Exists(rawDbFile))
            return false;
        Dictionary<int, double> gains = string.IsNullOrEmpty(gainFile) ? new Dictionary<int, double>()
            : File.ReadLines(gainFile).Select(Numbers).Where(values => values.Length == 2).ToDictionary(values => (int)values[0], values => values[1]);
        List<double[]> samples = File.ReadLines(rawDbFile).Select(Numbers).Where(values => values.Length == 6 && (int)values[0] == systemId
            && !(portClip > 0 && -values[4] > portClip) && !(starboardClip > 0 && values[4] > starboardClip)).ToList();
        for (int i = 0; i < bindings.Count; i++)
        {
            ChannelBinding binding = bindings[i];
            double gain;
            if (!gains.TryGetValue(binding.Channel, out gain))
                gain = 1.0;
            string points = Path.GetTempFileName();
            File.WriteAllLines(points, samples.Where(values => (int)values[1] == binding.Channel)
                .Select(values => string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", values[2], values[3], values[5] * gain)));
            using (SoundingGridDocument grid = new SoundingGridDocument())
            {
                GridFileSettings import = new GridFileSettings();
                import.FileNames.Add(points);
                if (grid.LoadFile(binding.GridFile) && import.Begin(grid, binding.Layer))
                    import.Fill();
                grid.SetLocked();
            }
            File.Delete(points);
            progress.Report((i + 1.0) / bindings.Count, string.Format("system {0} channel {1} into {2}", systemId, binding.Channel, binding.GridFile));
        }
        return true;
    }
}
