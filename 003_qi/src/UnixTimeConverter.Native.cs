public partial class UnixTimeConverter
{
    /// <summary>Copies a native vector of std::strings into a list.</summary>
    internal static unsafe System.Collections.Generic.List<string> a(NativeStringList* list)
    {
        var values = new System.Collections.Generic.List<string>();
        for (int i = 0; i < StdVector.Count(list, StdString.Size); i++)
            values.Add(StdString.Get(StdVector.At(list, i, StdString.Size)));
        return values;
    }
}
