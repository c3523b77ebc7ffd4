public partial class UnixTimeConverter
{
    /// <summary>Copies a native vector of std::strings into a list.</summary>
    internal static unsafe System.Collections.Generic.List<string> a(NativeStringList* list)
    {
        var values = new System.Collections.Generic.List<string>();
        for (int at = list->Begin; at < list->End; at += StdString.Size)
            values.Add(StdString.Get((void*) at));
        return values;
    }
}
