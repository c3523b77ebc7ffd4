/*
 * Describes which grid samples to filter, using seven numeric ranges that each have their own
 * enable switch, plus three boolean flags. FilterEnabled is true as soon as any range is enabled
 * or any flag is set. Serialize and Deserialize handle a tag, version 1, each range as an enable
 * flag and two doubles, and then the three flags, all in one fixed order.
 */
using System;
using System.IO;

namespace Solbetec.SharedFiles.SoundingGrid
{
  public class SoundingGridFilter : ICloneable, IDisposable
  {
    private Range _meanRange;
    private Range _shallowRange;
    private Range _deepRange;
    private Range _sdRange;
    private Range _countRange;
    private Range _dateRange;
    private Range _qualityRange;
    private bool _nonZeroValues;
    private bool _interpolated;
    private bool _extrapolated;

    /// <summary>
    /// All ranges start disabled, with bounds of 0 to 10 for mean, shallow and deep, 0 to 1 for
    /// SdRange, 0 to 5 for count and quality, and 0 to 100 for date.
    /// </summary>
    public SoundingGridFilter()
    {
      _meanRange = new Range();
      _shallowRange = new Range();
      _deepRange = new Range();
      _sdRange = new Range(0.0, 1.0);
      _countRange = new Range(0.0, 5.0);
      _dateRange = new Range(0.0, 100.0);
      _qualityRange = new Range(0.0, 5.0);
      _nonZeroValues = false;
      _interpolated = false;
      _extrapolated = false;
    }

    public void Serialize(BinaryWriter writer)
    {
      writer.Write("SoundingGridFilter");
      writer.Write(1);
      _meanRange.Serialize(writer);
      _shallowRange.Serialize(writer);
      _deepRange.Serialize(writer);
      _sdRange.Serialize(writer);
      _countRange.Serialize(writer);
      _dateRange.Serialize(writer);
      _qualityRange.Serialize(writer);
      writer.Write(_nonZeroValues);
      writer.Write(_interpolated);
      writer.Write(_extrapolated);
    }

    public bool Deserialize(BinaryReader reader)
    {
      // Returns false after consuming only the tag; otherwise every range and flag is overwritten
      // in place.
      if (!reader.ReadString().Equals("SoundingGridFilter"))
      {
        return false;
      }
      reader.ReadInt32();
      _meanRange.Deserialize(reader);
      _shallowRange.Deserialize(reader);
      _deepRange.Deserialize(reader);
      _sdRange.Deserialize(reader);
      _countRange.Deserialize(reader);
      _dateRange.Deserialize(reader);
      _qualityRange.Deserialize(reader);
      _nonZeroValues = reader.ReadBoolean();
      _interpolated = reader.ReadBoolean();
      _extrapolated = reader.ReadBoolean();
      return true;
    }

    public Range MeanRange
    {
      get { return _meanRange; }
      set { _meanRange = value; }
    }

    public Range ShallowRange
    {
      get { return _shallowRange; }
      set { _shallowRange = value; }
    }

    public Range DeepRange
    {
      get { return _deepRange; }
      set { _deepRange = value; }
    }

    public Range SdRange
    {
      get { return _sdRange; }
      set { _sdRange = value; }
    }

    public Range CountRange
    {
      get { return _countRange; }
      set { _countRange = value; }
    }

    public Range DateRange
    {
      get { return _dateRange; }
      set { _dateRange = value; }
    }

    public Range QualityRange
    {
      get { return _qualityRange; }
      set { _qualityRange = value; }
    }

    public bool NonZeroValues
    {
      get { return _nonZeroValues; }
      set { _nonZeroValues = value; }
    }

    public bool Interpolated
    {
      get { return _interpolated; }
      set { _interpolated = value; }
    }

    public bool Extrapolated
    {
      get { return _extrapolated; }
      set { _extrapolated = value; }
    }

    public bool FilterEnabled
    {
      get
      {
        return _meanRange.Enable || _shallowRange.Enable || _deepRange.Enable || _sdRange.Enable
          || _countRange.Enable || _dateRange.Enable || _qualityRange.Enable
          || _nonZeroValues || _interpolated || _extrapolated;
      }
    }

    public virtual object Clone()
    {
      // This is a shallow copy that shares the seven Range objects, so enabling a range on the
      // clone also enables it on the original.
      return MemberwiseClone();
    }

    protected virtual void Dispose(bool disposing)
    {
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    public class Range
    {
      private bool _enable;
      private double _minimum;
      private double _maximum;

      /// <summary>
      /// The arguments are sorted, so new Range(5, 2) stores 2 as the minimum and 5 as the maximum.
      /// </summary>
      public Range(double min, double max)
      {
        _enable = false;
        _minimum = System.Math.Min(min, max);
        _maximum = System.Math.Max(min, max);
      }

      public Range()
      {
        _enable = false;
        _minimum = 0.0;
        _maximum = 10.0;
      }

      public void Serialize(BinaryWriter writer)
      {
        writer.Write(_enable);
        // The raw fields are written exactly as stored, which may be in reversed order after the
        // setters, and readers normalise them through the getters.
        writer.Write(_minimum);
        writer.Write(_maximum);
      }

      public bool Deserialize(BinaryReader reader)
      {
        _enable = reader.ReadBoolean();
        _minimum = reader.ReadDouble();
        _maximum = reader.ReadDouble();
        return true;
      }

      public bool IsInside(double value)
      {
        // A disabled range reports every value as outside, so a false result alone does not show
        // that the value lies beyond the bounds.
        if (!_enable)
        {
          return false;
        }
        // Bounds are inclusive and re-sorted, so with Minimum set to 5 and Maximum set to 2, the
        // values 2, 3.5 and 5 are all accepted.
        return value >= System.Math.Min(_minimum, _maximum) && value <= System.Math.Max(_minimum, _maximum);
      }

      public bool Enable
      {
        get { return _enable; }
        set { _enable = value; }
      }

      public double Minimum
      {
        // The setters store values unsorted, while the getters return the smaller and the larger
        // of the pair, so the exposed minimum never exceeds the exposed maximum.
        get { return System.Math.Min(_minimum, _maximum); }
        set { _minimum = value; }
      }

      public double Maximum
      {
        get { return System.Math.Max(_minimum, _maximum); }
        set { _maximum = value; }
      }
    }
  }
}
