/*
 * Holds a usage configuration choice and two sets of five integer scale thresholds, one kept as
 * untouched defaults and one editable, and writes or reads them with a tagged binary layout.
 * TransitionScales stores the five values and can list them in ascending default order. The outer
 * class copies, clones and serializes only the editable set, so Serialize and Deserialize must
 * keep the same field order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.ExceptionServices;

namespace Solbetec.Qernel
{
  public class QernelUsageSettings : ICloneable, IDisposable
  {
    private TransitionScales _defaultScales;
    private TransitionScales _scales;
    private UsageConfigurations _usageConfiguration;
    [TypeConverter(typeof(ResourceEnumConverter))]
    public enum UsageConfigurations
    {
      [ResourceEnumDescription("Mariner.Settings.Usage.Default")]
      usageDefault,
      [ResourceEnumDescription("Mariner.Settings.Usage.UserDefined")]
      usageUserdefined,
      [ResourceEnumDescription("Mariner.Settings.Usage.CompilationScale")]
      usageCompilationScale
    };

    /// <summary>
    /// The values are plain ints with no range or ordering check. Clone is a memberwise copy, which
    /// is complete here because every field is an int.
    /// </summary>
    public class TransitionScales : ICloneable
    {
      private int _usage1;
      private int _usage2;
      private int _usage3;
      private int _usage4;
      private int _usage5;

      [ResourceDescription("Mariner.Settings.Usage.1")]
      [ResourceCategory("Mariner.Settings.Usage.Usages")]
      public int Usage1
      {
        get { return this._usage1; }
        set
        {
          this._usage1 = value;
        }
      }
      [ResourceCategory("Mariner.Settings.Usage.Usages")]
      [ResourceDescription("Mariner.Settings.Usage.2")]
      public int Usage2
      {
        get { return this._usage2; }
        set
        {
          this._usage2 = value;
        }
      }
      [ResourceDescription("Mariner.Settings.Usage.3")]
      [ResourceCategory("Mariner.Settings.Usage.Usages")]
      public int Usage3
      {
        get { return this._usage3; }
        set
        {
          this._usage3 = value;
        }
      }
      [ResourceDescription("Mariner.Settings.Usage.4")]
      [ResourceCategory("Mariner.Settings.Usage.Usages")]
      public int Usage4
      {
        get { return this._usage4; }
        set
        {
          this._usage4 = value;
        }
      }
      [ResourceCategory("Mariner.Settings.Usage.Usages")]
      [ResourceDescription("Mariner.Settings.Usage.5")]
      public int Usage5
      {
        get { return this._usage5; }
        set
        {
          this._usage5 = value;
        }
      }

      /// <summary>
      /// The defaults descend from Usage1 to Usage5, so ToList yields them in ascending order.
      /// </summary>
      public TransitionScales()
      {
        this._usage1 = 3000000;
        this._usage2 = 1500000;
        this._usage3 = 350000;
        this._usage4 = 120000;
        this._usage5 = 30000;
      }
      /// <summary>
      /// Returns six entries, starting with 0 and running from Usage5 up to Usage1. With the
      /// defaults that is 0, 30000, 120000, 350000, 1500000, 3000000.
      /// </summary>
      public List<int> ToList()
      {
        List<int> scales = new List<int>();
        scales.Add(0);
        scales.Add(this._usage5);
        scales.Add(this._usage4);
        scales.Add(this._usage3);
        scales.Add(this._usage2);
        scales.Add(this._usage1);
        return scales;
      }

      public virtual object Clone()
      {
        return this.MemberwiseClone();
      }
    };

    public QernelUsageSettings()
    {
      this._defaultScales = new TransitionScales();
      this._scales = new TransitionScales();
      this._usageConfiguration = UsageConfigurations.usageDefault;
    }

    /// <summary>
    /// MemberwiseClone is shallow, so the clone shares the same TransitionScales objects and edits
    /// made through Scales show in both; Copy clones the scales instead.
    /// </summary>
    public virtual object Clone()
    {
      return this.MemberwiseClone();
    }

    /// <summary>
    /// Takes a private clone of the source's editable scales and copies its configuration, leaving
    /// this object's DefaultScales unchanged. A null source throws.
    /// </summary>
    public void Copy(QernelUsageSettings source)
    {
      TransitionScales scales = source._scales as TransitionScales;
      this._scales = scales.Clone() as TransitionScales;
      this._usageConfiguration = source._usageConfiguration;
    }

    public UsageConfigurations Configuration
    {
      get { return this._usageConfiguration; }
      set
      {
        this._usageConfiguration = value;
      }
    }

    public TransitionScales Scales
    {
      get { return this._scales; }
      set
      {
        this._scales = value;
      }
    }

    public TransitionScales DefaultScales
    {
      get { return this._defaultScales; }
    }

    /// <summary>
    /// Layout: a length-prefixed tag string, Int32 version 1, the configuration as Int32, then
    /// Usage1 to Usage5 as Int32, matching the read order in Deserialize.
    /// </summary>
    public void Serialize(BinaryWriter writer)
    {
      writer.Write("QernelUsageSettings");
      writer.Write((int)1);
      writer.Write((int)this._usageConfiguration);
      writer.Write((int)this._scales.Usage1);
      writer.Write((int)this._scales.Usage2);
      writer.Write((int)this._scales.Usage3);
      writer.Write((int)this._scales.Usage4);
      writer.Write((int)this._scales.Usage5);
    }
    public bool Deserialize(BinaryReader reader)
    {
      string tag = reader.ReadString();
      // On a tag mismatch the tag string has already been consumed, and false is returned with no
      // field changed.
      if (tag.Equals("QernelUsageSettings"))
      {
        int version = reader.ReadInt32();
        // Any stored int is cast to the enum without a range check. Values are written into the
        // existing Scales object, so every holder of that object sees them.
        this._usageConfiguration = (UsageConfigurations)reader.ReadInt32();
        this._scales.Usage1 = (int)reader.ReadInt32();
        this._scales.Usage2 = (int)reader.ReadInt32();
        this._scales.Usage3 = (int)reader.ReadInt32();
        this._scales.Usage4 = (int)reader.ReadInt32();
        this._scales.Usage5 = (int)reader.ReadInt32();

        return true;
      }
      return false;
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose(bool disposing)
    {
    }

    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }
  };
}
