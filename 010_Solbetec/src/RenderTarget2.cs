using System;
using System.Drawing;

/// <summary>
/// A GDI+ surface that the renderers draw on, with the size of one unit of the target in pixels
/// along x and y.
/// </summary>
public class RenderTarget2 : IDisposable
{
    protected Graphics _graphics;
    private readonly bool _ownsGraphics;
    private readonly double _scaleX;
    private readonly double _scaleY;

    public RenderTarget2(Graphics graphics, double scaleX, double scaleY)
        : this(graphics, false, scaleX, scaleY)
    {
    }

    protected RenderTarget2(Graphics graphics, bool ownsGraphics, double scaleX, double scaleY)
    {
        _graphics = graphics;
        _ownsGraphics = ownsGraphics;
        _scaleX = scaleX;
        _scaleY = scaleY;
    }

    public Graphics Graphics
    {
        get { return _graphics; }
    }

    public double ScaleX
    {
        get { return _scaleX; }
    }

    public double ScaleY
    {
        get { return _scaleY; }
    }

    public void Dispose()
    {
        if (_ownsGraphics && _graphics != null)
            _graphics.Dispose();
        _graphics = null;
    }
}

/// <summary>A render target on a Bitmap (through its own Graphics) or on a given Graphics.</summary>
public class BitmapTarget : RenderTarget2
{
    public BitmapTarget(Bitmap bitmap, double scaleX, double scaleY)
        : base(Graphics.FromImage(bitmap), true, scaleX, scaleY)
    {
    }

    public BitmapTarget(Graphics graphics, double scaleX, double scaleY)
        : base(graphics, false, scaleX, scaleY)
    {
    }
}
