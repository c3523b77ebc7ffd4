/*
 * Carries an optional status text to event handlers. The one-argument constructor marks a message
 * as present, even when the text is null or empty. The parameterless constructor leaves HasMessage
 * false and the text empty. Dispose follows the usual pattern, but the cleanup it reaches is
 * empty.
 */
#region Using Directives
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

#endregion

public class MessageEventArgs : EventArgs, IDisposable
{
    private bool _hasMessage;
    private string _message;

    public MessageEventArgs(string message)
    {
        this._hasMessage = true;
        this._message = message;
    }

    public MessageEventArgs()
    {
        this._hasMessage = false;
        this._message = string.Empty;
    }

    public bool HasMessage
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            return this._hasMessage;
        }
        [param: MarshalAs(UnmanagedType.U1)]
        set
        {
            this._hasMessage = value;
        }
    }

    public string Message
    {
        get
        {
            return this._message;
        }
        set
        {
            this._message = value;
        }
    }

    /// <summary>
    /// Both branches end in the empty unmanaged cleanup, so the flag makes no difference.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose4([MarshalAs(UnmanagedType.U1)] bool fDisposing)
    {
        if (fDisposing)
        {
            this.DisposeManagedResources();
        }
        else
        {
            this.DisposeUnmanagedResources();
        }
    }

    public void Dispose()
    {
        this.Dispose4(true);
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
