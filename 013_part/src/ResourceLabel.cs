/*
 * Disposable label holding an id, text and kind, with setters for each.
 */
using System;
using System.Runtime.ExceptionServices;

public class ResourceLabel : IDisposable
{
    private int id;

    private string text;

    private LabelKind kind;

    void Destroy(){}
    void Release(){}

    /// <summary>
    /// Starts with id 0, an empty string rather than null, and kind Empty.
    /// </summary>
    public ResourceLabel()
    {
        id = 0;
        text = string.Empty;
        kind = LabelKind.Empty;
    }

    public int Id
    {
        get { return id; }
        set { id = value; }
    }

    public string Text
    {
        get { return text; }
        set { text = value; }
    }

    public LabelKind Kind
    {
        get { return kind; }
        set { kind = value; }
    }

    /// <summary>
    /// Empty, so calling Dispose only suppresses finalization.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose5(bool disposing)
    {
    }

    public void Dispose()
    {
        Dispose5(disposing: true);
        GC.SuppressFinalize(this);
    }
}
