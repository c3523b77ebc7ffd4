/*
 * Converts any Image to an 8-bit indexed bitmap. It first draws the image onto a 32-bit ARGB copy.
 * Unless single-pass, it lets a subclass see every pixel once, then asks the subclass for the
 * palette and writes one palette index per pixel. Both pixel loops read the same locked copy, so
 * every InitialQuantizePixel call happens before GetPalette, and GetPalette before any
 * QuantizePixel. Subclasses supply the colour model through the three protected hooks, while the
 * base class locks and unlocks both bitmaps.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Solbetec.Images.Utils
{
    /// <summary>
    /// Turns an image into an 8-bit indexed bitmap. A two-pass quantizer sees every pixel in
    /// InitialQuantizePixel before the palette is asked for; then each pixel is mapped to an index.
    /// </summary>
    public abstract unsafe class Quantizer
    {
        private readonly bool _singlePass;

        protected Quantizer(bool singlePass)
        {
            _singlePass = singlePass;
        }

        public Bitmap Quantize(Image source)
        {
            int width = source.Width;
            int height = source.Height;
            var bounds = new Rectangle(0, 0, width, height);
            // Drawing onto a 32bppArgb copy gives every source format the same 4-byte pixel layout
            // that Color32 reads, so the pointer loops need no per-format code.
            using (var copy = new Bitmap(width, height, PixelFormat.Format32bppArgb))
            {
                using (var g = Graphics.FromImage(copy))
                {
                    g.PageUnit = GraphicsUnit.Pixel;
                    g.DrawImage(source, bounds);
                }
                var output = new Bitmap(width, height, PixelFormat.Format8bppIndexed);
                BitmapData src = copy.LockBits(bounds, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                try
                {
                    // When singlePass is true this pass is skipped, and GetPalette has to build a
                    // palette without having seen any pixel.
                    if (!_singlePass)
                        for (int y = 0; y < height; y++)
                        {
                            // Each row is found by adding y times Stride to Scan0 rather than y
                            // times width times 4, because Stride is the row pitch the locked
                            // bitmap reports.
                            var p = (Color32*)((byte*)src.Scan0 + y * src.Stride);
                            for (int x = 0; x < width; x++, p++)
                                InitialQuantizePixel(p);
                        }
                    // The palette is assigned before the output is locked and before any index is
                    // written, so QuantizePixel's indices refer to this palette.
                    output.Palette = GetPalette(output.Palette);
                    BitmapData dst = output.LockBits(bounds, ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);
                    try
                    {
                        for (int y = 0; y < height; y++)
                        {
                            var p = (Color32*)((byte*)src.Scan0 + y * src.Stride);
                            // The indexed output holds one byte per pixel, so d[x] is pixel x of
                            // row y and takes the index QuantizePixel returns.
                            byte* d = (byte*)dst.Scan0 + y * dst.Stride;
                            for (int x = 0; x < width; x++, p++)
                                d[x] = QuantizePixel(p);
                        }
                    }
                    finally
                    {
                        output.UnlockBits(dst);
                    }
                }
                finally
                {
                    copy.UnlockBits(src);
                }
                return output;
            }
        }

        protected virtual void InitialQuantizePixel(Color32* pixel)
        {
        }

        protected abstract byte QuantizePixel(Color32* pixel);

        protected abstract ColorPalette GetPalette(ColorPalette original);
    }

    /// <summary>A 32-bit ARGB pixel as it lies in memory.</summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct Color32
    {
        [FieldOffset(0)] public byte Blue;
        [FieldOffset(1)] public byte Green;
        [FieldOffset(2)] public byte Red;
        [FieldOffset(3)] public byte Alpha;
        [FieldOffset(0)] public int ARGB;
    }
}
