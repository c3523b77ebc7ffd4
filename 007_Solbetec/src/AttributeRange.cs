/*
 * Immutable pairing of a sounding grid attribute with a minimum and a maximum, set once in the
 * constructor and exposed read-only.
 */
using Solbetec.SharedFiles.SoundingGrid;

public class AttributeRange
{
  private SoundingGridAttribute _attribute;
  private double _minimum;
  private double _maximum;

  public AttributeRange(SoundingGridAttribute attribute, double minimum, double maximum)
  {
    _attribute = attribute;
    _minimum = minimum;
    _maximum = maximum;
  }

  public SoundingGridAttribute Attribute
  {
    get { return _attribute; }
  }

  public double Minimum
  {
    get { return _minimum; }
  }

  public double Maximum
  {
    get { return _maximum; }
  }

  public string FormatRange(int decimals)
  {
    // Builds a fixed-point format such as "F2" from decimals, so minimum 1.5 and maximum 12 with
    // decimals 2 give "1.50; 12.00", using the current culture's decimal separator.
    string format = string.Format("F{0}", decimals);
    return string.Format("{0}; {1}", _minimum.ToString(format), _maximum.ToString(format));
  }
}
