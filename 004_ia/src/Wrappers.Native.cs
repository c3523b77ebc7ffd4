public partial class NativeContext
{
    /// <summary>Frees the native context when this instance owns it.</summary>
    private unsafe void a()
    {
        if (ownsNative && native != null)
            Module1.b((void*)native);
        native = null;
    }
}

public partial class NativeElement
{
    /// <summary>Frees the native element when this instance owns it.</summary>
    private unsafe void a()
    {
        if (ownsNative && native != null)
            Module1.b((void*)native);
        native = null;
    }
}

public partial class NativeEntryList
{
    /// <summary>Appends a copy of the context as a new entry.</summary>
    public unsafe void Add(NativeContext context)
    {
        Module1.Add((f7r*)((nint)native + 28), context.NativePointer);
    }

    private unsafe void a()
    {
        if (native != null)
            Module1.Delete(native);
        native = null;
    }
}
