// The native routines of this part's half that its wrappers call: NativeBuffer is the 24-byte x86
// std::string, tidied and assigned through the C runtime stand-in's StdString.
internal static unsafe class Module1
{
    internal static void a(NativeBuffer* buffer, bool built, uint newSize)
    {
        StdString.Tidy(buffer, built, newSize);
    }

    internal static void a(NativeBuffer* buffer, NativeBuffer* source, uint position, uint count)
    {
        StdString.Assign(buffer, source, position, count);
    }
}
