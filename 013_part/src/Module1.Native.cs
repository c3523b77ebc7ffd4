/// <summary>
/// The native functions that 013's wrappers call: resource state, the range of a PointerHolder's
/// object, and the 24-byte std::string copy and free (forwarded to StdString).
/// </summary>
internal static unsafe class Module1
{
    internal static bool a(fn7* resource) => resource->Valid != 0;

    internal static bool b(fn7* resource) => resource->Open != 0;

    internal static bool c(fn7* resource) => resource->Enabled != 0;

    internal static bool d(fn7* resource) => resource->Visible != 0;

    internal static bool g(fn7* resource) => resource->Ready != 0;

    /// <summary>Frees the resource and its text.</summary>
    internal static void f(fn7* resource)
    {
        StdString.Tidy(&resource->Text, true, 0u);
        Crt.operator_delete(resource);
    }

    internal static void a(foo* target, int first, int second)
    {
        target->First = first;
        target->Second = second;
    }

    internal static void a(NativeBuffer* buffer, bool built, uint newSize)
    {
        StdString.Tidy(buffer, built, newSize);
    }

    internal static void a(NativeBuffer* target, NativeBuffer* source, uint position, uint count)
    {
        StdString.Assign(target, source, position, count);
    }
}
