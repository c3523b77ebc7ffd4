using System;
using System.Drawing;

/// <summary>A GDI+ surface that the renderers draw on.</summary>
public class RenderTarget2 : IDisposable
{
    protected Graphics _graphics;
    private readonly bool _ownsGraphics;

    protected RenderTarget2(Graphics graphics, bool ownsGraphics)
    {
        _graphics = graphics;
        _ownsGraphics = ownsGraphics;
    }

    public Graphics Graphics
    {
        get { return _graphics; }
    }

    public void Dispose()
    {
        if (_ownsGraphics && _graphics != null)
            _graphics.Dispose();
        _graphics = null;
    }
}

/// <summary>
/// A render target on a Bitmap (through its own Graphics) or on a given Graphics. The scale (units
/// of the target per pixel) that callers give it reaches the renderers as DrawSegments' f and g.
/// </summary>
public class BitmapTarget : RenderTarget2
{
    public BitmapTarget(Bitmap bitmap, double scaleX, double scaleY)
        : base(Graphics.FromImage(bitmap), true)
    {
    }

    public BitmapTarget(Graphics graphics, double scaleX, double scaleY)
        : base(graphics, false)
    {
    }
}
