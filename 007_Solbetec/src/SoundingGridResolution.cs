/*
 * Pairs a level of detail with a base bin size and an optional decimal count, and formats them as
 * a label in which each level scales the base size.
 */
using Solbetec.SharedFiles.SoundingGrid;

public class SoundingGridResolution
{
  private SoundingGridLevelOfDetail _level;
  private double _binSize;
  private int _decimals;

  public SoundingGridResolution(SoundingGridLevelOfDetail level, double binSize, int decimals)
  {
    _level = level;
    _binSize = binSize;
    _decimals = decimals;
  }

  public SoundingGridResolution(SoundingGridLevelOfDetail level, double binSize)
  {
    _level = level;
    _binSize = binSize;
    // A value of -1 leaves the bin size in default number formatting in ToString.
    _decimals = -1;
  }

  public override string ToString()
  {
    string label = Localizer.a("Sounding.Grid.BinSize");
    string format = "Level {0} - {1} {2} x {3}";
    if (_decimals >= 0)
    {
      // The doubled braces survive this first Format, so decimals 2 yields "Level {0} - {1} {2:F2}
      // x {3:F2}".
      format = string.Format("Level {{0}} - {{1}} {{2:F{0}}} x {{3:F{0}}}", _decimals);
    }
    switch (_level)
    {
      case SoundingGridLevelOfDetail.Lowest:
        return string.Format(format, 0, label, _binSize, _binSize);
      case SoundingGridLevelOfDetail.Level2:
        return string.Format(format, 1, label, _binSize * 2.0, _binSize * 2.0);
      case SoundingGridLevelOfDetail.Level4:
        // For example, a bin size of 0.5 with decimals 2 gives "Level 2 - ", then the label, then
        // "2.00 x 2.00".
        return string.Format(format, 2, label, _binSize * 4.0, _binSize * 4.0);
      case SoundingGridLevelOfDetail.Level8:
        return string.Format(format, 3, label, _binSize * 8.0, _binSize * 8.0);
      case SoundingGridLevelOfDetail.Level16:
        return string.Format(format, 4, label, _binSize * 16.0, _binSize * 16.0);
      case SoundingGridLevelOfDetail.Overview:
        // Overview uses 64 times the base size rather than 32.
        return string.Format(format, 5, label, _binSize * 64.0, _binSize * 64.0);
      default:
        return string.Empty;
    }
  }

  public SoundingGridLevelOfDetail LevelOfDetail
  {
    get { return _level; }
  }
}
