using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Solbetec.Images.Utils
{
    public class GifUtils
    {
        /// <summary>
        /// Convert an image into a format suitable for saving as a gif.
        /// </summary>
        /// <param name="map">Bitmap with any alpha values.</param>
        /// <param name="threshold">threshold below which alpha is converted to no alpha level between 0 and 255</param>
        /// <param name="ditherLevel">dithering level 0..8</param>
        /// <param name="multiply">true to blend alpha into im, false to keep real alpha</param>
        /// <returns>new Bitmap with proper fake alpha at pixels, no semitransparency.</returns>
        public static unsafe Bitmap MakeSaveableAsGif(Bitmap map, int threshold, int ditherLevel, bool multiply)
        {
            var height = map.Height;
            var width = map.Width;
            var rectangle = new Rectangle(0, 0, width, height);
            // The caller's bitmap is rewritten in place before quantizing. The pointer walk takes
            // four bytes per pixel in B, G, R, A order, so the bits are locked as 32 bits per pixel
            // with alpha.
            var data = map.LockBits(rectangle, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

            var ptr = (byte*) data.Scan0.ToPointer();

            for (var i = 0; i < height; i++)
            {
                var p = (BGRA*) ptr;

                for (var j = 0; j < width; j++)
                {
                    // too dim, set to 100% transparent
                    if (p->A < threshold)
                    {
                        p->Bgra = 0;
                    }
                    else
                    {
                        //semi transparent, 
                        if (multiply)
                        {
                            // Blends the colour toward white by its alpha. Example: R = 100, A =
                            // 128 gives (12800 + 32385) / 255 = 177.
                            p->R = (byte) (((p->R*p->A) + (255*(255 - p->A)))/255);
                            p->G = (byte) (((p->G*p->A) + (255*(255 - p->A)))/255);
                            p->B = (byte) (((p->B*p->A) + (255*(255 - p->A)))/255);
                            p->A = 255;
                        }
                        else
                        {
                            // else make opaque (not partially transparent)
                            p->Bgra |= 0xff000000;
                        }
                    }
                    ++p;
                }
                // Rows advance by Stride because a row can be longer than width times four bytes.
                ptr += data.Stride;
            }

            map.UnlockBits(data);

            // The quantizer keeps 1 to 8 significant bits per channel: level 0 keeps all 8, and
            // each level drops one more, down to 1 at levels 7 and 8.
            var quantizer = new OctreeAlphaQuantizer(255, System.Math.Max(1, 8 - ditherLevel));
            return quantizer.Quantize(map);
        }

        [StructLayout(LayoutKind.Explicit)]
        public struct BGRA
        {
            [FieldOffset(0)] 
            public byte B;
            [FieldOffset(1)] 
            public byte G;
            [FieldOffset(2)] 
            public byte R;
            [FieldOffset(3)] 
            public byte A;

            /// <summary>
            /// Bgra overlays all four bytes; on little-endian Windows A is the top byte, so
            /// 0xff000000 sets only alpha.
            /// </summary>
            [FieldOffset(0), NonSerialized] 
            public uint Bgra;
        }
    }
}
