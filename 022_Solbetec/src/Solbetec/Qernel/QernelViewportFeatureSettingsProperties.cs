/*
 * Holds the display options for one grid: grid and label visibility, text scale, line style,
 * latitude-longitude format, label placement and two color indexes. The constructor sets the
 * defaults, Copy transfers all eight fields from another instance, and Serialize and Deserialize
 * write and read them under a tag in a fixed field order.
 */
using System;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Solbetec.Qernel
{
  public class QernelViewportFeatureSettingsProperties : IDisposable
  {
    public enum GridLineStyle
    {
      Lines,
      Ticks
    }
    public enum GridLatLonFormat
    {
      DMS,
      DMM,
      DDD
    }
    public enum GridLabelPlacement
    {
      Top,
      Left,
      Bottom,
      Right,
      TopLeft,
      BottomRight,
      All
    }

    private bool _showGrid;
    private bool _showGridLabels;
    private double _textScale;
    private GridLineStyle _gridStyle;
    private GridLatLonFormat _gridFormat;
    private GridLabelPlacement _labelPlacement;
    private int _gridColorIndex;
    private int _textColorIndex;

    /// <summary>
    /// Defaults: grid and labels shown, text scale 1.0, Lines style, DMS format, labels on All
    /// sides, and both color indexes 5.
    /// </summary>
    public QernelViewportFeatureSettingsProperties()
    {
      this._showGrid = true;
      this._showGridLabels = true;
      this._textScale = 1.0;
      this._gridStyle = GridLineStyle.Lines;
      this._gridFormat = GridLatLonFormat.DMS;
      this._labelPlacement = GridLabelPlacement.All;
      this._gridColorIndex = 5;
      this._textColorIndex = 5;
    }

    /// <summary>
    /// After the length-prefixed tag and Int32 version 1, the layout is two one-byte bools, an
    /// eight-byte double, three enums as Int32, then the two color indexes as Int32. Deserialize
    /// must read in exactly this order, or every following field, and any outer stream data after
    /// it, is misread.
    /// </summary>
    public void Serialize(BinaryWriter writer)
    {
      writer.Write("QernelViewportFeatureSettingsProperties");
      writer.Write((int)1);
      writer.Write((bool)this._showGrid);
      writer.Write((bool)this._showGridLabels);
      writer.Write((double)this._textScale);
      writer.Write((int)this._gridStyle);
      writer.Write((int)this._gridFormat);
      writer.Write((int)this._labelPlacement);
      writer.Write((int)this._gridColorIndex);
      writer.Write((int)this._textColorIndex);
    }
    public bool Deserialize(BinaryReader reader)
    {
      // A mismatched tag returns false after consuming the string, leaving all fields at their
      // current values and the stream positioned just after the tag.
      string tag = reader.ReadString();
      if (tag.Equals("QernelViewportFeatureSettingsProperties"))
      {
        // The version is read to keep the stream aligned, and the fields below follow the version
        // 1 layout.
        int version = reader.ReadInt32();

        this._showGrid = reader.ReadBoolean();
        this._showGridLabels = reader.ReadBoolean();
        this._textScale = reader.ReadDouble();

        // Ints are cast to the enums without a range check, so an unknown value is kept as is.
        this._gridStyle = (GridLineStyle)reader.ReadInt32();
        this._gridFormat = (GridLatLonFormat)reader.ReadInt32();
        this._labelPlacement = (GridLabelPlacement)reader.ReadInt32();

        this._gridColorIndex = reader.ReadInt32();
        this._textColorIndex = reader.ReadInt32();
        return true;
      }
      return false;
    }

    public void Copy(QernelViewportFeatureSettingsProperties source)
    {
      this._showGrid = source._showGrid;
      this._showGridLabels = source._showGridLabels;
      this._textScale = source._textScale;
      this._gridStyle = source._gridStyle;
      this._gridFormat = source._gridFormat;
      this._labelPlacement = source._labelPlacement;
      this._gridColorIndex = source._gridColorIndex;
      this._textColorIndex = source._textColorIndex;
    }

    public bool ShowGrid
    {
      get { return this._showGrid; }
      set { this._showGrid = value; }
    }

    public bool ShowGridLabels
    {
      get { return this._showGridLabels; }
      set { this._showGridLabels = value; }
    }

    public double TextScale
    {
      get { return this._textScale; }
      set { this._textScale = value; }
    }

    public GridLineStyle GridStyle
    {
      get { return this._gridStyle; }
      set { this._gridStyle = value; }
    }

    public GridLatLonFormat GridFormat
    {
      get { return this._gridFormat; }
      set { this._gridFormat = value; }
    }

    public GridLabelPlacement LabelPlacement
    {
      get { return this._labelPlacement; }
      set { this._labelPlacement = value; }
    }

    public int GridColorIndex
    {
      get { return this._gridColorIndex; }
      set { this._gridColorIndex = value; }
    }

    public int TextColorIndex
    {
      get { return this._textColorIndex; }
      set { this._textColorIndex = value; }
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
    {
      // Both branches call empty private methods, so no resource is released.
      if (A_0)
      {
        this.apm();
      }
      else
      {
        this.apn();
      }
    }

    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

    private void apm()
    {
    }

    private void apn()
    {
    }


  };
}
