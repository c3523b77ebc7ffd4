using System;

/// <summary>
/// Data of a message received from native code.
/// </summary>
public class MessageEventArgs : EventArgs
{
    #region Members
    private double time;
    private string text;
    private string tag;
    #endregion
    #region Construction and destruction
    /// <summary>Constructor.</summary>
    public MessageEventArgs(double d)
    {
        // Text and Tag start as empty strings rather than null, although their setters still
        // accept null.
        Time = d;
        Text = string.Empty;
        Tag = string.Empty;
    }
    /// <summary>Constructor.</summary>
    public MessageEventArgs()
    {
        // Same state as constructing with a time of 0.
        Time = 0;
        Text = string.Empty;
        Tag = string.Empty;
    }
    #endregion

    #region Public properties
    /// <summary>Time of the message.</summary>
    public double Time
    {
        get { return time; }
        set { time = value; }
    }
    /// <summary>Text of the message.</summary>
    public string Text
    {
        get { return text; }
        set { text = value; }
    }
    /// <summary>Tag of the message.</summary>
    public string Tag
    {
        get { return tag; }
        set { tag = value; }
    }
    #endregion
}
