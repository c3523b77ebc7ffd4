using System.Drawing;

public partial class NativeRenderOptions
{
    /// <summary>Creates the native options with the defaults the accessors fall back to.</summary>
    private unsafe void c()
    {
        _native = (cue*)Crt.operator_new((uint)sizeof(cue));
        _native->Width = 40;
        _native->Height = 300;
        _native->Background = Color.Black.ToArgb();
    }

    private unsafe void a()
    {
        Crt.operator_delete(_native);
        _native = null;
    }
}
