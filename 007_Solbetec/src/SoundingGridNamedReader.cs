/*
 * A sounding-grid reader that adds a free-form command string. File handling, shared settings and
 * disposal all come from the base class, and Dispose5 passes the flag through to it unchanged.
 */
#region Using Directives
using System.Diagnostics.CodeAnalysis;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

#endregion

public partial class SoundingGridNamedReader : SoundingGridReaderBase
{
    /// <summary>
    /// The constructor does not initialise this field, so Command reads null until it is set.
    /// </summary>
    private string _command;

    public SoundingGridNamedReader()
    {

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

    public string Command
    {
        get
        {
            return _command;
        }
        set
        {
            _command = value;
        }
    }
}
