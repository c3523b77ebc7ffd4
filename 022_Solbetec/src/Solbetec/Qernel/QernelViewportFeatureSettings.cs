/*
 * Keeps a north-arrow switch and one grid property set for each of the three grid types, stored in
 * a dictionary keyed by GridType. The constructor fills all three keys and turns the grid off for
 * both projection types. The properties each reach a single entry, Copy transfers values from
 * another instance, and Serialize and Deserialize write and read the whole set with a tagged
 * binary layout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Solbetec.Qernel
{
  public class QernelViewportFeatureSettings : IDisposable
  {
    public enum GridType
    {
      Default,
      ProjectionLatLon,
      ProjectionXY
    }

    private bool _showNorthArrow;
    /// <summary>
    /// The code here indexes all three keys directly, so each key must stay present or the lookups
    /// throw KeyNotFoundException.
    /// </summary>
    Dictionary<GridType, QernelViewportFeatureSettingsProperties> _featureSettings;

    public QernelViewportFeatureSettings()
    {
      this._showNorthArrow = true;

      this._featureSettings = new Dictionary<GridType, QernelViewportFeatureSettingsProperties>();
      this._featureSettings.Add(GridType.Default, new QernelViewportFeatureSettingsProperties());
      this._featureSettings.Add(GridType.ProjectionLatLon, new QernelViewportFeatureSettingsProperties());
      this._featureSettings.Add(GridType.ProjectionXY, new QernelViewportFeatureSettingsProperties());

      this._featureSettings[GridType.ProjectionLatLon].ShowGrid = false;
      this._featureSettings[GridType.ProjectionXY].ShowGrid = false;
    }

    /// <summary>
    /// Copies values into the existing property objects rather than replacing them, so references
    /// taken earlier from the getters keep tracking this instance.
    /// </summary>
    public void Copy(QernelViewportFeatureSettings source)
    {
      this._showNorthArrow = source._showNorthArrow;
      QernelViewportFeatureSettingsProperties sourceProperties = source._featureSettings[GridType.Default];
      this._featureSettings[GridType.Default].Copy(sourceProperties);
      sourceProperties = source._featureSettings[GridType.ProjectionLatLon];
      this._featureSettings[GridType.ProjectionLatLon].Copy(sourceProperties);
      sourceProperties = source._featureSettings[GridType.ProjectionXY];
      this._featureSettings[GridType.ProjectionXY].Copy(sourceProperties);
    }

    public bool ShowNorthArrow
    {
      get { return this._showNorthArrow; }
      set { this._showNorthArrow = value; }
    }

    public QernelViewportFeatureSettingsProperties DefaultSettings
    {
      get { return this._featureSettings[GridType.Default]; }
      // The setter replaces the stored object, so later Copy calls write into the new object and
      // the object held before is detached.
      set { this._featureSettings[GridType.Default] = value; }
    }

    public QernelViewportFeatureSettingsProperties ProjectionLatLonSettings
    {
      get { return this._featureSettings[GridType.ProjectionLatLon]; }
      set { this._featureSettings[GridType.ProjectionLatLon] = value; }
    }

    public QernelViewportFeatureSettingsProperties ProjectionXYSettings
    {
      get { return this._featureSettings[GridType.ProjectionXY]; }
      set { this._featureSettings[GridType.ProjectionXY] = value; }
    }

    /// <summary>
    /// Layout: tag, version 1, ShowNorthArrow, entry count, then per entry the GridType as Int32
    /// and its properties; Deserialize reads in the same order.
    /// </summary>
    public void Serialize(BinaryWriter writer)
    {
      writer.Write("QernelViewportFeatureSettings");
      writer.Write((int)1);
      writer.Write(this._showNorthArrow);
      writer.Write(this._featureSettings.Count);
      // Entries are written in dictionary enumeration order. Deserialize does not depend on that
      // order, because each key is written before its properties.
      foreach (KeyValuePair<GridType, QernelViewportFeatureSettingsProperties> entry in this._featureSettings)
      {
        writer.Write((int)entry.Key);
        entry.Value.Serialize(writer);
      }
    }

    public bool Deserialize(BinaryReader reader)
    {
      string tag = reader.ReadString();
      if (tag.Equals("QernelViewportFeatureSettings"))
      {
        int version = reader.ReadInt32();
        this._showNorthArrow = reader.ReadBoolean();
        int num = reader.ReadInt32();
        // Unlike Copy, this rebuilds each entry as a new object, so earlier references go stale.
        // An unknown GridType int adds an extra key, and a properties block whose tag does not
        // match still stores a default-valued object.
        for (int i = 0; i < num; ++i)
        {
          GridType featureType = (GridType)reader.ReadInt32();
          QernelViewportFeatureSettingsProperties settings = new QernelViewportFeatureSettingsProperties();
          settings.Deserialize(reader);
          _featureSettings[featureType] = settings;
        }
        return true;
      }
      return false;
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
    {
      // Both branches call empty private methods, so disposing releases nothing.
      if (A_0)
      {
        this.aov();
      }
      else
      {
        this.aow();
      }
    }

    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

    private void aov()
    {
    }

    private void aow()
    {
    }
  };
}
