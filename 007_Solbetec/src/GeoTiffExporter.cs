/*
 * Turns a grid of double values into a native raster node in one of three pixel layouts, on top of
 * the shared reader state inherited from SoundingGridReaderBase. The TiffFormat value chooses the
 * path in CreateNode. The 8-bit indexed path builds a raw buffer directly, and so does the 32-bit
 * DEM path. The 32-bit RGB path first renders a bitmap, then converts it to raw data. Grid size
 * starts at 2000 and resolution at 1, and disposal is passed straight to the base class.
 */
#region Using Directives
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

using Solbetec.SharedFiles.SoundingGrid;

#endregion

public partial class GeoTiffExporter : SoundingGridReaderBase
{
    public enum TiffFormat
    {
        Colordepth8bppIndexed = 0,
        Colordepth32bppRGB = 1,
        Colordepth32bppDEM = 2,
    }

    private SoundingGridRenderOptions _renderOptions;
    private TiffFormat _format;
    private UInt32 _size;
    private UInt32 _resolution;
    private double _cellwidth;
    private double _cellheight;

    public GeoTiffExporter()
    {
        // fCreated stays false only if an assignment in the try block throws. In that case the
        // finally block disposes the base before the exception leaves the constructor.
        bool fCreated = false;

        try
        {
            this._size = 2000;
            this._resolution = 1;
            fCreated = true;
        }
        finally
        {
            if (!fCreated)
            {
                base.Dispose5(true);
            }
        }
    }

    public SoundingGridRenderOptions RenderOptions
    {
        get
        {
            return this._renderOptions;
        }
        set
        {
            this._renderOptions = value;
        }
    }

    public TiffFormat Format
    {
        get
        {
            return this._format;
        }
        set
        {
            this._format = value;
        }
    }

    public UInt32 GridSize
    {
        get
        {
            return this._size;
        }
        set
        {
            this._size = value;
        }
    }

    /// <summary>
    /// Returns the node built by the helper that matches the format. A value outside the three enum
    /// members throws instead of returning null.
    /// </summary>
    private unsafe Node* CreateNode(GridResult<double> data, TiffFormat format, UInt32 resolution)
    {
        Node *node = null;

        switch (format)
        {
            case TiffFormat.Colordepth8bppIndexed:
            {
                node = this.Create8bppRawData(data);
                break;
            }

            case TiffFormat.Colordepth32bppRGB:
            {
                Bitmap bitmap = this.Create32bppBitmap(data);

                // The bitmap is only an intermediate. It is disposed as soon as the raw node has
                // been built from it, and a null bitmap is simply not disposed.
                node = this.CreateRawData(bitmap);

                if (bitmap != null)
                {
                    bitmap.Dispose();
                }

                break;
            }

            case TiffFormat.Colordepth32bppDEM:
            {
                node = this.Create32bppRawData(data);
                break;
            }

            default:
            {
                // A cast such as (TiffFormat)5 ends here, with the offending value named in the
                // ArgumentException message.
                throw new ArgumentException(string.Format("Invalid geotiff format {0}", format));
            }
        }

        return node;
    }

    [HandleProcessCorruptedStateExceptions]
    [SuppressMessage("Microsoft.Reliability", "CA2004")]
    [SuppressMessage("Microsoft.Maintainability", "CA1502")]
    [SuppressMessage("Microsoft.Maintainability", "CA1506")]
    protected override void Dispose5([MarshalAs(UnmanagedType.U1)] bool fDisposing)
    {
        // Both branches pass the flag through unchanged. Because the base call sits in a finally
        // block after an empty try, it always runs.
        if (fDisposing)
        {
            try
            {
            }
            finally
            {
                base.Dispose5(true);
            }
        }
        else
        {
            try
            {
            }
            finally
            {
                base.Dispose5(false);
            }
        }
    }
}
