/*
 * A sounding-grid reader that also carries the export format to write with, which is null until
 * set. Dispose5 passes the disposing flag unchanged to the base. The base closes any document that
 * Open loaded.
 */
#region Using Directives
using System.Diagnostics.CodeAnalysis;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

#endregion

public partial class SoundingGridFileWriter : SoundingGridReaderBase
{
    private ExportFormat _format;

    public SoundingGridFileWriter()
    {
        // fCreated stays false only if the assignment throws. In that case the base is disposed
        // before the exception propagates.
        bool fCreated = false;

        try
        {
            _format = null;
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

    [SuppressMessage("Microsoft.Maintainability", "CA1502")]
    [SuppressMessage("Microsoft.Maintainability", "CA1506")]
    [HandleProcessCorruptedStateExceptions]
    [SuppressMessage("Microsoft.Reliability", "CA2004")]
    protected override void Dispose5([MarshalAs(UnmanagedType.U1)] bool fDisposing)
    {
        if (fDisposing)
        {
            base.Dispose5(true);
        }
        else
        {
            base.Dispose5(false);
        }
    }

    public ExportFormat Format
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
}
