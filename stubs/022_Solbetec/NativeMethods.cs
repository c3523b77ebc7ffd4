// Stand-in for the native chart kernel (Qernel) behind Solbetec.Qernel: the kernel instance with
// its init/flush/status/terminate, the rendering contexts and their attachment to a display, and
// the element objects with their options. It keeps that state in Crt blocks and draws nothing.
// Status: 0 while the kernel is down, 1 when it is up and flushed, 2 when contexts were created,
// released or attached since the last flush.
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>The kernel instance: +0 up, +4 changes pending.</summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
public struct NativeKernel
{
}

internal static unsafe class NativeMethods
{
    private const int Down = 0, Flushed = 1, Pending = 2;
    private const uint ElementOptions = 12;
    private static NativeKernel* kernel;

    internal static void* c(uint size)
    {
        return Crt.operator_new(size);
    }

    internal static void b(void* memory)
    {
        Crt.operator_delete(memory);
    }

    private static int* Fields(void* p)
    {
        return (int*)p;
    }

    // Kernel

    internal static NativeKernel* m()
    {
        if (kernel == null)
            kernel = (NativeKernel*)Crt.malloc(8);
        return kernel;
    }

    internal static void b(NativeKernel* k)
    {
        Fields(k)[0] = 1;
        Fields(k)[1] = 1;
    }

    internal static void c(NativeKernel* k)
    {
        if (Fields(k)[0] != 0)
            Fields(k)[1] = 0;
    }

    internal static int d(NativeKernel* k)
    {
        return Fields(k)[0] == 0 ? Down : Fields(k)[1] != 0 ? Pending : Flushed;
    }

    internal static void a(NativeKernel* k)
    {
        Fields(k)[0] = 0;
        Fields(k)[1] = 0;
    }

    // Rendering contexts: +0 kernel, +4 attached display settings

    internal static NativeHandle* a(NativeHandle* context)
    {
        Crt.memset(context, 0, 20);
        NativeKernel* k = m();
        Fields(context)[0] = (int)k;
        Fields(k)[1] = 1;
        return context;
    }

    internal static void* a(NativeHandle* context, uint flags)
    {
        Fields((NativeKernel*)Fields(context)[0])[1] = 1;
        if ((flags & 1) != 0)
            Crt.operator_delete(context);
        return context;
    }

    internal static void a(NativeHandle* context, NativeSettings* display)
    {
        Fields(context)[1] = (int)display;
        Fields((NativeKernel*)Fields(context)[0])[1] = 1;
    }

    // Elements: +0 a block of eight options and four enable flags

    internal static NativeGrid* b(NativeGrid* element)
    {
        Fields(element)[0] = (int)Crt.malloc(ElementOptions * 4);
        return element;
    }

    internal static void* a(NativeGrid* element, uint flags)
    {
        Crt.free((void*)Fields(element)[0]);
        if ((flags & 1) != 0)
            Crt.operator_delete(element);
        return element;
    }

    internal static void d(NativeGrid* element)
    {
        Crt.memset((void*)Fields(element)[0], 0, ElementOptions * 4);
    }

    private static void Set(NativeGrid* element, int index, int value)
    {
        ((int*)Fields(element)[0])[index] = value;
    }

    internal static void a(NativeGrid* element, int value) { Set(element, 0, value); }
    internal static void b(NativeGrid* element, int value) { Set(element, 1, value); }
    internal static void c(NativeGrid* element, int value) { Set(element, 2, value); }
    internal static void d(NativeGrid* element, int value) { Set(element, 3, value); }
    internal static void e(NativeGrid* element, int value) { Set(element, 4, value); }
    internal static void f(NativeGrid* element, int value) { Set(element, 5, value); }
    internal static void g(NativeGrid* element, int value) { Set(element, 6, value); }
    internal static void h(NativeGrid* element, int value) { Set(element, 7, value); }
    internal static void e(NativeGrid* element) { Set(element, 8, 1); }
    internal static void f(NativeGrid* element) { Set(element, 9, 1); }
    internal static void g(NativeGrid* element) { Set(element, 10, 1); }
    internal static void h(NativeGrid* element) { Set(element, 11, 1); }
}
