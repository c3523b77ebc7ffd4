/// <summary>
/// The native functions that 004's wrappers call: memory, the context, its element, the entry list
/// and the 24-byte std::string copy and free (forwarded to StdString).
/// </summary>
internal static unsafe class Module1
{
    internal static void* b(uint size) => Crt.operator_new(size);

    internal static void b(void* memory) => Crt.operator_delete(memory);

    /// <summary>Frees a character buffer (delete[]).</summary>
    internal static void a(void* buffer) => Crt.free(buffer);

    internal static f4a* d(f4a* context)
    {
        context->Open = 0;
        e(&context->Element);
        return context;
    }

    internal static bool c(f4a* context) => d(&context->Element);

    internal static bool b(f4a* context) => context->Open != 0;

    /// <summary>
    /// Runs the context: it needs a valid element, and opens the context. The parameter block and
    /// the mode are passed on unread.
    /// </summary>
    internal static bool a(f4a* context, f5b* parameters, f4m mode)
    {
        if (!c(context))
            return false;
        context->Open = 1;
        return true;
    }

    /// <summary>Builds an element in use, with its fields at their defaults.</summary>
    internal static f4b* e(f4b* element)
    {
        c(element);
        return element;
    }

    internal static bool d(f4b* element) => element->InUse != 0;

    /// <summary>Releases the element: it is no longer in use.</summary>
    internal static void b(f4b* element) => element->InUse = 0;

    internal static bool a(f4b* element, int index) => element->Id == index;

    /// <summary>Sets the fields back to their defaults; the element is in use again.</summary>
    internal static void c(f4b* element)
    {
        Crt.memset(element, 0, (uint)sizeof(f4b));
        element->InUse = 1;
    }

    internal static f7k* b(f7k* list) => list;

    internal static void a(f7k* list) => a(&list->Entries);

    /// <summary>Empties the entries, keeping their storage.</summary>
    internal static void a(f7r* entries) => StdVector.Clear(entries);

    /// <summary>Appends a copy of the context to the entries.</summary>
    internal static void Add(f7r* entries, f4a* context) =>
        StdVector.Insert(entries, StdVector.Count(entries, sizeof(f4a)), context, sizeof(f4a));

    internal static void Delete(f7k* list)
    {
        StdVector.Free(&list->Entries);
        Crt.operator_delete(list);
    }

    internal static void a(NativeRange* range, bool built, uint newSize)
    {
        StdString.Tidy(range, built, newSize);
    }

    internal static void a(NativeRange* target, NativeRange* source, uint position, uint count)
    {
        StdString.Assign(target, source, position, count);
    }
}
