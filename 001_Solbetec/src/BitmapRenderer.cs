/*
 * Turns a grid of doubles into a 32-bit premultiplied ARGB bitmap, asking an IValueColorizer for
 * each cell's color. RenderShaded also multiplies every channel by a per-cell value from a second
 * grid, and a percentage intensity pushes colors toward or away from mid-gray. RenderColored only
 * scales the channels by opacity. Both lock the bitmap, copy its bytes into a managed array, fill
 * that array row by row, copy it back and unlock. They then flip the image vertically when rows
 * are stored top-down. A null or empty grid, or any exception, gives null; the TRACE define keeps
 * the Trace calls compiled.
 */
#define TRACE

using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Runtime.InteropServices;

public class BitmapRenderer
{
    public static Bitmap RenderShaded(ValueGrid<double> values, ValueGrid<double> shades, IValueColorizer colorizer, double opacity, double colorIntensity)
    {
        // values.b() sets the bitmap height and values.a() sets its width, so either being below
        // one returns null before any bitmap is made.
        if (values != null && values.b() >= 1)
        {
            if (values.a() < 1)
            {
                return null;
            }

            Bitmap bitmap = null;
            try
            {
                bitmap = new Bitmap(values.a(), values.b(), PixelFormat.Format32bppPArgb);
                BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, values.a(), values.b()), ImageLockMode.ReadWrite, PixelFormat.Format32bppPArgb);
                IntPtr scan0 = bitmapData.Scan0;
                int stride = bitmapData.Stride;
                // colorIntensity is a percentage. At 100, intensity is 1, colorFactor is 1/128 and
                // shadeScale is 0.5. At shade 1 and opacity 1, a channel of 255 gives (127/128 +
                // 1) × 0.5 × 255 ≈ 254, and a channel of 128 gives 127. At 0, colorFactor is 0 and
                // shadeScale is 1, so every pixel is plain gray at shade × 255 × opacity.
                double intensity = colorIntensity / 100.0;
                double colorFactor = intensity * 0.0078125;
                double shadeScale = 1.0 / (intensity + 1.0);
                // Four bytes per pixel; in a 32-bit format each row is exactly width × 4 bytes, so
                // this covers the whole locked buffer.
                int byteCount = bitmap.Width * bitmap.Height << 2;
                byte[] pixels = new byte[byteCount];
                // Convert.ToByte rounds and throws an OverflowException outside 0–255, so opacity
                // must lie in 0..1; otherwise the catch returns null.
                byte alpha = Convert.ToByte(opacity * 255.0);
                Marshal.Copy(scan0, pixels, 0, byteCount);
                int offset = 0;
                for (int row = 0; row < values.b(); row++)
                {
                    for (int column = 0; column < values.a(); column++)
                    {
                        double shade = shades.a(column, row) * 255.0 * shadeScale;
                        Color color = colorizer.GetColor(values.a(column, row));
                        // Bytes go in B, G, R order and then alpha, as Format32bppPArgb lays them
                        // out in memory. Multiplying by opacity premultiplies the color, as that
                        // format expects. The uint cast truncates and the mask keeps the low eight
                        // bits, so a result of 300 would be stored as 44.
                        pixels[offset] = (byte)((uint)(((color.B - 128.0) * colorFactor + 1.0) * shade * opacity) & 0xFF);
                        pixels[offset + 1] = (byte)((uint)(((color.G - 128.0) * colorFactor + 1.0) * shade * opacity) & 0xFF);
                        pixels[offset + 2] = (byte)((uint)(((color.R - 128.0) * colorFactor + 1.0) * shade * opacity) & 0xFF);
                        // A color with alpha 0, such as Color.Transparent, stays fully
                        // transparent; every other color gets the single opacity-derived alpha.
                        if (color.A == 0)
                        {
                            pixels[offset + 3] = color.A;
                        }
                        else
                        {
                            pixels[offset + 3] = alpha;
                        }

                        offset += 4;
                    }
                }
                Marshal.Copy(pixels, 0, scan0, byteCount);
                bitmap.UnlockBits(bitmapData);
                // A positive stride means rows run top-down in memory. Rotate180FlipX equals a
                // vertical flip, so grid row 0 ends up on the bottom row of the image.
                if (stride > 0)
                {
                    bitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("{0} threw an exception", MethodBase.GetCurrentMethod().Name));
                Trace.WriteLine(ex.Message);
                return null;
            }

            return bitmap;
        }

        return null;
    }

    public static Bitmap RenderColored(ValueGrid<double> values, IValueColorizer colorizer, double opacity)
    {
        if (values != null && values.b() >= 1)
        {
            if (values.a() < 1)
            {
                return null;
            }

            Bitmap bitmap = null;
            try
            {
                bitmap = new Bitmap(values.a(), values.b(), PixelFormat.Format32bppPArgb);
                BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, values.a(), values.b()), ImageLockMode.ReadWrite, PixelFormat.Format32bppPArgb);
                IntPtr scan0 = bitmapData.Scan0;
                int stride = bitmapData.Stride;
                int byteCount = bitmap.Width * bitmap.Height << 2;
                byte[] pixels = new byte[byteCount];
                byte alpha = Convert.ToByte(opacity * 255.0);
                Marshal.Copy(scan0, pixels, 0, byteCount);
                // Starts at -1 because each byte write is preceded by an increment, so the first
                // write lands at 0 and each cell advances the offset by four.
                int offset = -1;
                for (int row = 0; row < values.b(); row++)
                {
                    for (int column = 0; column < values.a(); column++)
                    {
                        Color color = colorizer.GetColor(values.a(column, row));
                        offset++;
                        // Convert.ToByte rounds and throws when channel × opacity exceeds 255, so
                        // an opacity above 1 on a bright channel makes the whole method return
                        // null.
                        pixels[offset] = Convert.ToByte(Convert.ToInt16(color.B) * opacity);
                        offset++;
                        pixels[offset] = Convert.ToByte(Convert.ToInt16(color.G) * opacity);
                        offset++;
                        pixels[offset] = Convert.ToByte(Convert.ToInt16(color.R) * opacity);
                        if (color.A == 0)
                        {
                            offset++;
                            pixels[offset] = 0;
                        }
                        else
                        {
                            offset++;
                            pixels[offset] = alpha;
                        }
                    }
                }
                Marshal.Copy(pixels, 0, scan0, byteCount);
                bitmap.UnlockBits(bitmapData);
                if (stride > 0)
                {
                    bitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("{0} threw an exception", MethodBase.GetCurrentMethod().Name));
                Trace.WriteLine(ex.Message);
                return null;
            }

            return bitmap;
        }

        return null;
    }
}
