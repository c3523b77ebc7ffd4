/*
 * Describes one selectable grid attribute as a column: an attribute kind plus a property
 * descriptor with a name, an id and a value type. For the standard kinds, Create fills the
 * descriptor from the attribute, using the enum value as the id. The IHO presets use the Custom
 * kind and write fixed names and ids directly. Every static property builds a new instance on each
 * read. ToString gives a display label, and FromAttribute maps an attribute back to a fresh
 * column.
 */
#region Using Directives
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

using Solbetec.SharedFiles.SoundingGrid;

#endregion

public class SoundingGridColumn : IDisposable
{
    private SoundingGridAttribute _attribute;
    private GridPropertyDescriptor _range;
    /// <summary>
    /// Separator used by AttributeString to split the descriptor name into parts.
    /// </summary>
    private static readonly char[] ms_szSplitChars = new char[] { ',' };

    /// <summary>
    /// Create runs inside the constructor, so the descriptor is filled before the object is
    /// returned.
    /// </summary>
    public SoundingGridColumn(SoundingGridAttribute att)
    {
        this._range = new GridPropertyDescriptor();
        this._attribute = att;
        this.Create();
    }

    [SuppressMessage("Microsoft.Usage", "CA2214")]
    public SoundingGridColumn()
    {
        this._range = new GridPropertyDescriptor();
    }

    [SuppressMessage("Microsoft.Maintainability", "CA1502")]
    [SuppressMessage("Microsoft.Maintainability", "CA1506")]
    [HandleProcessCorruptedStateExceptions]
    [SuppressMessage("Microsoft.Reliability", "CA2004")]
    protected virtual void Dispose7([MarshalAs(UnmanagedType.U1)] bool fDisposing)
    {
        // Both branches end in the empty unmanaged cleanup.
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

    public SoundingGridAttribute Attribute
    {
        get
        {
            return this._attribute;
        }
        set
        {
            this._attribute = value;
        }
    }

    public GridPropertyDescriptor Range
    {
        get
        {
            return this._range;
        }
        set
        {
            this._range = value;
        }
    }

    /// <summary>
    /// Each read returns a distinct instance, so SoundingGridColumn.Mean == SoundingGridColumn.Mean
    /// is false under reference equality.
    /// </summary>
    public static SoundingGridColumn Mean
    {
        get
        {
            return new SoundingGridColumn(SoundingGridAttribute.Mean);
        }
    }

    public static SoundingGridColumn Count
    {
        get
        {
            return new SoundingGridColumn(SoundingGridAttribute.Count);
        }
    }

    public static SoundingGridColumn Deviation
    {
        get
        {
            return new SoundingGridColumn(SoundingGridAttribute.StandardDeviation);
        }
    }

    public static SoundingGridColumn Minimum
    {
        get
        {
            return new SoundingGridColumn(SoundingGridAttribute.Minimum);
        }
    }

    public static SoundingGridColumn Maximum
    {
        get
        {
            return new SoundingGridColumn(SoundingGridAttribute.Maximum);
        }
    }

    public static SoundingGridColumn DateTime
    {
        get
        {
            return new SoundingGridColumn(SoundingGridAttribute.DateTime);
        }
    }

    public static SoundingGridColumn Quality
    {
        get
        {
            return new SoundingGridColumn(SoundingGridAttribute.Quality);
        }
    }

    public static SoundingGridColumn IHO1a
    {
        get
        {
            SoundingGridColumn filter = new SoundingGridColumn();

            // The Custom presets bypass Create. Their ids are set explicitly rather than taken
            // from the attribute value.
            filter._attribute = SoundingGridAttribute.Custom;
            filter._range.SetName("Cube.Depth");
            filter._range.SetId(7);
            filter._range.SetType(PropertyType.Double);

            return filter;
        }
    }

    public static SoundingGridColumn IHO1b
    {
        get
        {
            SoundingGridColumn filter = new SoundingGridColumn();

            filter._attribute = SoundingGridAttribute.Custom;
            filter._range.SetName("Cube.Number.Of.Hypotheses");
            filter._range.SetId(2);
            filter._range.SetType(PropertyType.Integer);

            return filter;
        }
    }

    public static SoundingGridColumn IHO2
    {
        get
        {
            SoundingGridColumn filter = new SoundingGridColumn();

            filter._attribute = SoundingGridAttribute.Custom;
            filter._range.SetName("Cube.Uncertainty");
            filter._range.SetId(8);
            filter._range.SetType(PropertyType.Double);

            return filter;
        }
    }

    public static SoundingGridColumn IHO3
    {
        get
        {
            SoundingGridColumn filter = new SoundingGridColumn();

            filter._attribute = SoundingGridAttribute.Custom;
            filter._range.SetName("Cube.Strength");
            filter._range.SetId(6);
            filter._range.SetType(PropertyType.Double);

            return filter;
        }
    }

    public static SoundingGridColumn IHO4
    {
        get
        {
            SoundingGridColumn filter = new SoundingGridColumn();

            filter._attribute = SoundingGridAttribute.Custom;
            filter._range.SetName("Cube.Number.Of.Soundings");
            filter._range.SetId(5);
            filter._range.SetType(PropertyType.Integer);

            return filter;
        }
    }

    /// <summary>
    /// Create sets only the id, to the Custom value. No name or type is set, because its switch has
    /// no Custom case.
    /// </summary>
    public static SoundingGridColumn None
    {
        get
        {
            return new SoundingGridColumn(SoundingGridAttribute.Custom);
        }
    }

    /// <summary>
    /// Attributes without their own case, Mean included, fall to default and yield a Mean column.
    /// Custom returns null, so callers must check the result before using it.
    /// </summary>
    public static SoundingGridColumn FromAttribute(SoundingGridAttribute attribute)
    {
        switch (attribute)
        {
            case SoundingGridAttribute.Count:
            {
                return new SoundingGridColumn(SoundingGridAttribute.Count);
            }

            case SoundingGridAttribute.StandardDeviation:
            {
                return new SoundingGridColumn(SoundingGridAttribute.StandardDeviation);
            }

            case SoundingGridAttribute.Minimum:
            {
                return new SoundingGridColumn(SoundingGridAttribute.Minimum);
            }

            case SoundingGridAttribute.Maximum:
            {
                return new SoundingGridColumn(SoundingGridAttribute.Maximum);
            }

            case SoundingGridAttribute.DateTime:
            {
                return new SoundingGridColumn(SoundingGridAttribute.DateTime);
            }

            case SoundingGridAttribute.Quality:
            {
                return new SoundingGridColumn(SoundingGridAttribute.Quality);
            }

            case SoundingGridAttribute.Custom:
            {
                return null;
            }

            default:
            {
                return new SoundingGridColumn(SoundingGridAttribute.Mean);
            }
        }
    }

    /// <summary>
    /// Labels can differ from the descriptor names set in Create. StandardDeviation shows as "95%
    /// Confidence Level", and Custom shows the descriptor's own name.
    /// </summary>
    public override string ToString()
    {
        switch (this._attribute)
        {
            case SoundingGridAttribute.Mean:
            {
                return "Mean";
            }

            case SoundingGridAttribute.Count:
            {
                return "Count";
            }

            case SoundingGridAttribute.StandardDeviation:
            {
                return "95% Confidence Level";
            }

            case SoundingGridAttribute.Minimum:
            {
                return "Minimum";
            }

            case SoundingGridAttribute.Maximum:
            {
                return "Maximum";
            }

            case SoundingGridAttribute.DateTime:
            {
                return "Date / Time";
            }

            case SoundingGridAttribute.Quality:
            {
                return "Quality";
            }

            case SoundingGridAttribute.Custom:
            {
                return this._range.GetName();
            }
        }

        // Reached only for attributes that have no case, giving an empty label.
        return "";
    }

    private string AttributeString
    {
        get
        {
            // A null or empty name returns an empty string rather than a bare prefix.
            if (string.IsNullOrEmpty(this._range.GetName()))
            {
                return "";
            }

            string attributeString;
            int i;
            // Splits on commas, prefixes Grid.Property and joins the pieces with dots. The name
            // "a,b" gives "Grid.Property.a.b", and "Cube.Depth" has no comma, so it gives
            // "Grid.Property.Cube.Depth".
            string[] args = this._range.GetName().Split(ms_szSplitChars);

            attributeString = "Grid.Property";

            for (i = 0; i < args.Length; ++i)
            {
                attributeString += ".";
                attributeString += args[i];
            }

            return attributeString;
        }
    }

    private void Create()
    {
        // The id is set before the switch, so every attribute gets one, Custom included, even when
        // no name follows.
        this._range.SetId((int)this._attribute);

        switch (this._attribute)
        {
            case SoundingGridAttribute.Mean:
            {
                this._range.SetName("Mean");
                this._range.SetType(PropertyType.Double);
                break;
            }

            case SoundingGridAttribute.Count:
            {
                this._range.SetName("Count");
                this._range.SetType(PropertyType.Integer);
                break;
            }

            case SoundingGridAttribute.StandardDeviation:
            {
                this._range.SetName("StandardDeviation");
                this._range.SetType(PropertyType.Double);
                break;
            }

            case SoundingGridAttribute.Minimum:
            {
                this._range.SetName("Minimum");
                this._range.SetType(PropertyType.Double);
                break;
            }

            case SoundingGridAttribute.Maximum:
            {
                this._range.SetName("Maximum");
                this._range.SetType(PropertyType.Double);
                break;
            }

            case SoundingGridAttribute.DateTime:
            {
                this._range.SetName("DateTime");
                this._range.SetType(PropertyType.Double);
                break;
            }

            case SoundingGridAttribute.Quality:
            {
                this._range.SetName("Quality");
                // Quality is the only kind typed as Byte, matching the byte cast used for quality
                // in SoundingGridBin.
                this._range.SetType(PropertyType.Byte);
                break;
            }
        }
    }

    public void Dispose()
    {
        this.Dispose7(true);
        GC.SuppressFinalize(this);
    }

    private void DisposeManagedResources()
    {
        this.DisposeUnmanagedResources();
    }

    private void DisposeUnmanagedResources()
    {
    }
}
