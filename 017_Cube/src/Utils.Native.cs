using System.Runtime.InteropServices;

namespace Solbetec.Grid.Cube
{
    /// <summary>
    /// The CUBE parameter block: Int32 slots 0 (resolve algorithm) and 2 (fixed radius flag),
    /// Single slots 1 (capture percent), 3 (fixed radius), 4 (estimate offset), 5 (error scale).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    public struct NativeParameterBlock
    {
    }

    /// <summary>A surface record read as doubles: [0..2] the 3D position, [12], [13] the 2D one.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 112)]
    internal struct SurfaceRecord
    {
    }

    /// <summary>A queue of cells: a StdVector of 32-bit entries.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct CellQueue
    {
    }

    /// <summary>
    /// The native half of Solbetec.Grid.Cube that the wrappers call: heap, std::string and the
    /// cell queue. The CUBE engine and its surface data are in stubs/017_Cube.
    /// </summary>
    internal static unsafe partial class Utils
    {
        internal static void FreeConfigurationStruct(NativeParameterBlock* parameters) => Crt.free(parameters);

        internal static void Free(sbyte* p) => Crt.free(p);

        internal static uint CellQueue_Count(CellQueue* queue) => (uint)StdVector.Count(queue, 4);

        internal static void CellQueue_Clear(CellQueue* queue) => StdVector.Clear(queue);

        internal static void NativeGraphicsContext_ctor(NativeBlock* s, bool built, int newSize) => StdString.Tidy(s, built, (uint)newSize);

        internal static void NativeGraphicsContext_Attach(NativeBlock* target, NativeBlock* source, int position, uint count) => StdString.Assign(target, source, (uint)position, count);
    }
}
