/*
 * Pairs managed lists with a native format block: the constructor allocates and constructs the
 * block, AddCategory records a category and keeps the block's next free id above every id it sees,
 * and each ReleaseNative deletes its block once. StringMarshal converts between managed strings
 * and native strings.
 */
using System.Collections.Generic;
using Solbetec.Formats.ASCII;

public partial class AsciiFormat
{
    public unsafe AsciiFormat()
    {
        // Allocates exactly the 80 bytes NativeFormatData declares, then constructs the block in
        // place.
        format_ = NativeMethods.ConstructFormat((NativeFormatData*)NativeMethods.Allocate(80u));
        Categories = new List<Category>();
        Fields = new List<FormatField>();
    }

    /// <summary>
    /// Adds a category. Offset 12 of the native block keeps the next free id, which
    /// AddField(name, type) gives to the categories it adds.
    /// </summary>
    public unsafe void AddCategory(int id, string name, ValueType type)
    {
        Categories.Add(new Category(id, name, type));
        // With next free id 5, adding id 7 raises it to 8, while id 3 leaves it at 5.
        if (id >= *(int*)((byte*)format_ + 12))
            *(int*)((byte*)format_ + 12) = id + 1;
    }

    private unsafe void ReleaseNative()
    {
        if (format_ != null)
        {
            NativeMethods.DeleteFormat(format_);
            // Nulling the pointer makes any later call a no-op, so the block is never deleted
            // twice.
            format_ = null;
        }
    }
}

public partial class FormatField
{
    private unsafe void ReleaseNative()
    {
        if (field_ != null)
        {
            NativeMethods.DeleteField(field_);
            field_ = null;
        }
    }
}

public partial class StringMarshal
{
    public static unsafe string ToManaged(NativeString* text)
    {
        return StdString.Get(text);
    }

    public static unsafe void ToNative(string value, NativeString* text)
    {
        StdString.Set(text, value);
    }
}
