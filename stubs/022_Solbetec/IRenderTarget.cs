// Stand-in for the display assembly's render target: a display surface that hands the chart
// kernel a pointer to its native display settings (MarinerContext.Attach).
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

public unsafe interface IRenderTarget
{
    /// <summary>The display's native settings block, to attach a rendering context to.</summary>
    void* n();
}

/// <summary>The display's native settings, opaque to the chart kernel.</summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
public struct NativeSettings
{
}
