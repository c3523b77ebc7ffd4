/*
 * Represents one grid cell: its size, index, centre point and a hashtable of optional values keyed
 * by SoundingGridBinProperty. The typed properties read that table and fall back to empty or zero
 * defaults when a key is missing, so a bin without data still answers every query. CellMinimum and
 * CellMaximum rebuild a 3D point. They place an 8-bit sub-cell offset inside the cell around its
 * centre and take the stored minimum or maximum as Z. HasAttribute maps each attribute kind to the
 * key whose presence shows it is stored.
 */
#region Using Directives
using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

using Solbetec.Geometry;
using Solbetec.SharedFiles.SoundingGrid;

#endregion

public class SoundingGridBin : IDisposable
{
    private double _cellSize;
    private int _index;
    private int _level;
    private int _reserved;
    private Vertex _cellCenter;
    /// <summary>
    /// Values are boxed. Readers cast them back to byte or double, so an entry stored as another
    /// type throws InvalidCastException on read.
    /// </summary>
    private Hashtable _data;

    public SoundingGridBin()
    {
        this._data = new Hashtable();
        this._cellCenter = new Vertex();
        this._reserved = 0;
    }

    [SuppressMessage("Microsoft.Maintainability", "CA1502")]
    [SuppressMessage("Microsoft.Maintainability", "CA1506")]
    [HandleProcessCorruptedStateExceptions]
    [SuppressMessage("Microsoft.Reliability", "CA2004")]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool fDisposing)
    {
        if (fDisposing)
        {
            this.DisposeManagedResources();
        }
        else
        {
            // Unmanaged code
            this.DisposeUnmanagedResources();
        }
    }

    public double CellSize
    {
        get
        {
            return this._cellSize;
        }
        set
        {
            this._cellSize = value;
        }
    }

    public int Index
    {
        get
        {
            return this._index;
        }
        set
        {
            this._index = value;
        }
    }

    public Vertex CellCenter
    {
        get
        {
            return this._cellCenter;
        }
        set
        {
            this._cellCenter = value;
        }
    }

    public bool IsValid
    {
        // A bin counts as valid as soon as Data holds any entry, whatever its key.
        [return: MarshalAs(UnmanagedType.U1)] get { return Data.Count > 0; }
    }

    public Hashtable Data
    {
        get
        {
            return this._data;
        }
    }

    public Vertex3D CellMinimum
    {
        get
        {
            // All three keys must be present. If any is missing, Vertex3D.Empty is returned rather
            // than a partial point.
            if (this.Data.ContainsKey(SoundingGridBinProperty.Minimum) && this.Data.ContainsKey(SoundingGridBinProperty.GridXMin) && this.Data.ContainsKey(SoundingGridBinProperty.GridYMin))
            {
                Vertex3D pos = Vertex3D.Empty;

                byte gridX = (byte)this.Data[SoundingGridBinProperty.GridXMin];
                byte gridY = (byte)this.Data[SoundingGridBinProperty.GridYMin];

                // Each byte splits the cell into 256 slots and picks the slot centre. With
                // CellSize 10, gridX 0 gives an offset of 10 * 0.5 / 256 ≈ 0.0195, and gridX 255
                // gives 10 * 255.5 / 256 ≈ 9.980.
                double x = this.CellSize * ((((double)gridX) + 0.5) / 256.0);
                double y = this.CellSize * ((((double)gridY) + 0.5) / 256.0);

                // The offset is measured from the cell's lower-left corner, which is the centre
                // minus half the size. With centre X 100 and size 10 the corner is at 95, so gridX
                // 128 lands at 95 + 5.0195 ≈ 100.0195.
                pos.X = this.CellCenter.X - this.CellSize * 0.5 + x;
                pos.Y = this.CellCenter.Y - this.CellSize * 0.5 + y;

                pos.Z = (double)this.Data[SoundingGridBinProperty.Minimum];

                return pos;
            }
            else
            {
                return Vertex3D.Empty;
            }
        }
    }

    public Vertex3D CellMaximum
    {
        get
        {
            // Mirrors CellMinimum but uses the Max keys, so the two points can sit at different
            // places inside the cell.
            if (this.Data.ContainsKey(SoundingGridBinProperty.Maximum) && this.Data.ContainsKey(SoundingGridBinProperty.GridXMax) && this.Data.ContainsKey(SoundingGridBinProperty.GridYMax))
            {
                Vertex3D pos = Vertex3D.Empty;

                byte gridX = (byte)this.Data[SoundingGridBinProperty.GridXMax];
                byte gridY = (byte)this.Data[SoundingGridBinProperty.GridYMax];

                double x = this.CellSize * ((((double)gridX) + 0.5) / 256.0);
                double y = this.CellSize * ((((double)gridY) + 0.5) / 256.0);

                pos.X = this.CellCenter.X - this.CellSize * 0.5 + x;
                pos.Y = this.CellCenter.Y - this.CellSize * 0.5 + y;

                pos.Z = (double)this.Data[SoundingGridBinProperty.Maximum];

                return pos;
            }
            else
            {
                return Vertex3D.Empty;
            }
        }
    }

    public byte Flags
    {
        get
        {
            // A missing Flags entry reads as 0.
            if (this.Data.ContainsKey(SoundingGridBinProperty.Flags))
            {
                return (byte)this.Data[SoundingGridBinProperty.Flags];
            }

            return 0;
        }
    }

    public DateTime Time
    {
        get
        {
            if (this.Data.ContainsKey(SoundingGridBinProperty.Time))
            {
                // The stored double is converted by DateTimeUtility.JulianToDate. Without the key,
                // DateTime.MinValue is returned.
                double jDay = (double)this.Data[SoundingGridBinProperty.Time];
                return DateTimeUtility.JulianToDate(jDay);
            }
            return DateTime.MinValue;
        }
    }

    public byte Quality
    {
        get
        {
            if (this.Data.ContainsKey(SoundingGridBinProperty.Quality))
            {
                return (byte)this.Data[SoundingGridBinProperty.Quality];
            }

            return 0;
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool HasAttribute(SoundingGridAttribute attribute)
    {
        switch (attribute)
        {
            case SoundingGridAttribute.Mean:
                {
                    // Mean is detected through the SigmaX key, and standard deviation through
                    // SigmaX2, rather than through dedicated entries.
                    return this.Data.ContainsKey(SoundingGridBinProperty.SigmaX);
                }
            case SoundingGridAttribute.Count:
                {
                    return this.Data.ContainsKey(SoundingGridBinProperty.Count);
                }
            case SoundingGridAttribute.StandardDeviation:
                {
                    return this.Data.ContainsKey(SoundingGridBinProperty.SigmaX2);
                }
            case SoundingGridAttribute.Minimum:
                {
                    return this.Data.ContainsKey(SoundingGridBinProperty.Minimum);
                }
            case SoundingGridAttribute.Maximum:
                {
                    return this.Data.ContainsKey(SoundingGridBinProperty.Maximum);
                }
            case SoundingGridAttribute.DateTime:
                {
                    return this.Data.ContainsKey(SoundingGridBinProperty.Time);
                }
            case SoundingGridAttribute.Quality:
                {
                    return this.Data.ContainsKey(SoundingGridBinProperty.Quality);
                }
            // Any attribute without a case, Custom included, reports false.
            default:
                return false;
        }
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    private void DisposeManagedResources()
    {
    }

    private void DisposeUnmanagedResources()
    {
    }
}
