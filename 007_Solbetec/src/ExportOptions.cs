/*
 * Holds the settings for exporting a sounding grid to a file, and Validate calls one of two
 * file-writing methods using them. The constructor sets the defaults: ASCII output, width -1,
 * lowest level of detail, increment 1, no-data text "-32768", mean attribute, an empty stack
 * filter and a new progress reporter. Callers change these through the properties before calling
 * Validate, which chooses the writer from the file type and writes nothing when no path is set.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Solbetec.SharedFiles.SoundingGrid;
using Solbetec.Geometry;

public partial class ExportOptions : IDisposable
{
    private SoundingGridDocument _grid;
    private ExportFileTypes _exportFileType;
    private int _width;
    private SoundingGridLevelOfDetail _step;
    private int _increment;
    private string _path;
    private ExportFormat _exportFormat;
    private Entity _clipPoly;
    private SoundingGridFilter _stackFilter;
    private ProgressReporter _progressMonitor;
    private ExportWriter _writer;
    private string _noDataValue;
    private SoundingGridAttribute _gridDataMode;

    public event EventHandler Changed;

    /// <summary>
    /// The delegate is copied to a local first, so a handler removed on another thread between the
    /// null check and the call cannot lead to invoking null.
    /// </summary>
    protected void OnChanged(Object sender, EventArgs e)
    {
        EventHandler handler = Changed;
        if (null != handler)
        {
            handler(sender, e);
        }
    }

    public ExportOptions(SoundingGridDocument grid)
    {
        _grid = grid;
        _exportFileType = ExportFileTypes.ASCII;
        _width = -1;
        _step = SoundingGridLevelOfDetail.Lowest;
        _path = string.Empty;
        _increment = 1;
        _exportFormat = null;
        _clipPoly = null;
        _stackFilter = new SoundingGridFilter();
        _progressMonitor = new ProgressReporter();
        _writer = null;
        _noDataValue = "-32768";
        _gridDataMode = SoundingGridAttribute.Mean;
    }

    public void Validate()
    {
        if (!string.IsNullOrEmpty(_path)) //otherwise not write anything
        {
            // Only the ASCII and ArcInfo types have a case; any other file type leaves the switch
            // without writing anything.
            switch (_exportFileType)
            {
                case ExportFileTypes.ASCII:
                    {
                        WriteERMapperASCIIFile();
                        break;
                    }
                case ExportFileTypes.ArcInfo:
                    {
                        WriteArcInfoAsciFile();
                        break;
                    }
            }
        }
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose25([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
    }

    public void Dispose()
    {
        Dispose25(true);
        GC.SuppressFinalize(this); // Inhibits callback to finalizer
    }

    public ExportFileTypes ExportFileType
    {
        get { return _exportFileType; }
        set { _exportFileType = value; }
    }

    public int Width
    {
        get { return _width; }
        set { _width = value; }
    }

    public SoundingGridLevelOfDetail Step
    {
        get { return _step; }
        set { _step = value; }
    }

    public string Path
    {
        get { return _path; }
        set { _path = value; }
    }

    public ExportFormat Format
    {
        get { return _exportFormat; }
        set { _exportFormat = value; }
    }

    public Entity ClipPoly
    {
        get { return _clipPoly; }
        set { _clipPoly = value; }
    }

    public SoundingGridFilter StackFilter
    {
        get { return _stackFilter; }
        set { _stackFilter = value; }
    }

    /// <summary>
    /// There is no setter, so callers always get the reporter held in _progressMonitor, which the
    /// constructor creates.
    /// </summary>
    public ProgressReporter ProgressMonitor
    {
        get { return _progressMonitor; }
    }

    public ExportWriter Writer
    {
        get { return _writer; }
        set { _writer = value; }
    }

    public SoundingGridAttribute DataMode
    {
        get { return _gridDataMode; }
        set { _gridDataMode = value; }
    }
}
