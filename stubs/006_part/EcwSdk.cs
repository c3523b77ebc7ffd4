// Stand-in for the ECW SDK (the native image library this part draws ECW images with), which
// can't be had here. It opens any image System.Drawing reads, georeferenced by the world file
// beside it (extension: first and last letter of the image's, then "w": .eww, .tfw, .pgw), or
// in pixels from the top-left corner without one. It reports the file info block, keeps a view
// window and size, and draws that window, sampled at the view size, into a device context.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

internal static unsafe class EcwSdk
{
    private sealed class FileView
    {
        public int[] Pixels;
        public byte* Info;
        public int Width, Height;
        public double TopLeftX, TopLeftY, BottomRightX, BottomRightY;
    }

    private static readonly Dictionary<uint, FileView> Views = new Dictionary<uint, FileView>();
    private static uint lastHandle;

    /// <summary>Opens a file view; returns its handle, or 0 when the file can't be read.</summary>
    public static uint OpenFileView(string fileName)
    {
        Bitmap image = null;
        double[] world = null;
        try
        {
            image = new Bitmap(fileName);
            string extension = Path.GetExtension(fileName);
            string worldFile = extension.Length > 2 ? Path.ChangeExtension(fileName, extension.Substring(1, 1) + extension.Substring(extension.Length - 1) + "w") : "";
            // Lines: cell size X, two rotations, cell size Y, centre of the top-left cell X and Y.
            world = File.Exists(worldFile)
                ? File.ReadAllLines(worldFile).Where(l => l.Trim().Length > 0).Select(l => double.Parse(l, CultureInfo.InvariantCulture)).ToArray()
                : new[] { 1.0, 0.0, 0.0, 1.0, 0.5, 0.5 };
        }
        catch (Exception)
        {
        }
        if (world == null || world.Length != 6)
        {
            if (image != null)
                image.Dispose();
            return 0u;
        }
        int[] pixels = Pixels(image, null);
        byte* info = (byte*)Crt.malloc(48u);
        *(int*)info = image.Width;
        *(int*)(info + 4) = image.Height;
        *(double*)(info + 16) = world[0];
        *(double*)(info + 24) = world[3];
        *(double*)(info + 32) = world[4] - world[0] / 2;
        *(double*)(info + 40) = world[5] - world[3] / 2;
        image.Dispose();
        lock (Views)
        {
            Views[++lastHandle] = new FileView { Pixels = pixels, Info = info };
            return lastHandle;
        }
    }

    private static FileView View(uint handle)
    {
        lock (Views)
        {
            FileView view;
            return Views.TryGetValue(handle, out view) ? view : null;
        }
    }

    /// <summary>The file info block of an open view, or null.</summary>
    public static void* GetFileInfo(uint handle)
    {
        FileView view = View(handle);
        return view != null ? view.Info : null;
    }

    /// <summary>Sets the window of the image (in map units) that the view shows at width x height.</summary>
    public static bool SetFileView(uint handle, int width, int height, double topLeftX, double topLeftY, double bottomRightX, double bottomRightY)
    {
        FileView view = View(handle);
        if (view == null || width <= 0 || height <= 0 || topLeftX == bottomRightX || topLeftY == bottomRightY)
            return false;
        view.Width = width;
        view.Height = height;
        view.TopLeftX = topLeftX;
        view.TopLeftY = topLeftY;
        view.BottomRightX = bottomRightX;
        view.BottomRightY = bottomRightY;
        return true;
    }

    /// <summary>
    /// Draws the view's window into the device context at the view size, each pixel from the
    /// image cell under its centre; what lies outside the image is left as it was.
    /// </summary>
    public static bool DrawView(uint handle, int hdc)
    {
        FileView view = View(handle);
        if (view == null)
            return false;
        int sizeX = *(int*)view.Info, sizeY = *(int*)(view.Info + 4);
        double cellX = *(double*)(view.Info + 16), cellY = *(double*)(view.Info + 24);
        double originX = *(double*)(view.Info + 32), originY = *(double*)(view.Info + 40);
        int[] window = new int[view.Width * view.Height];
        for (int row = 0; row < view.Height; row++)
        {
            double y = view.TopLeftY + (row + 0.5) * (view.BottomRightY - view.TopLeftY) / view.Height;
            int cellRow = (int)Math.Floor((y - originY) / cellY);
            for (int column = 0; column < view.Width && cellRow >= 0 && cellRow < sizeY; column++)
            {
                double x = view.TopLeftX + (column + 0.5) * (view.BottomRightX - view.TopLeftX) / view.Width;
                int cellColumn = (int)Math.Floor((x - originX) / cellX);
                if (cellColumn >= 0 && cellColumn < sizeX)
                    window[row * view.Width + column] = view.Pixels[cellRow * sizeX + cellColumn];
            }
        }
        using (Bitmap bitmap = new Bitmap(view.Width, view.Height, PixelFormat.Format32bppArgb))
        using (Graphics graphics = Graphics.FromHdc(DeviceContext(hdc)))
        {
            Pixels(bitmap, window);
            graphics.DrawImageUnscaled(bitmap, 0, 0);
        }
        return true;
    }

    /// <summary>Reads the bitmap's pixels as 32-bit ARGB, row by row, or writes them when given.</summary>
    private static int[] Pixels(Bitmap bitmap, int[] pixels)
    {
        ImageLockMode mode = pixels == null ? ImageLockMode.ReadOnly : ImageLockMode.WriteOnly;
        BitmapData data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), mode, PixelFormat.Format32bppArgb);
        if (pixels == null)
        {
            pixels = new int[bitmap.Width * bitmap.Height];
            for (int row = 0; row < bitmap.Height; row++)
                Marshal.Copy(data.Scan0 + row * data.Stride, pixels, row * bitmap.Width, bitmap.Width);
        }
        else
        {
            for (int row = 0; row < bitmap.Height; row++)
                Marshal.Copy(pixels, row * bitmap.Width, data.Scan0 + row * data.Stride, bitmap.Width);
        }
        bitmap.UnlockBits(data);
        return pixels;
    }

    /// <summary>
    /// A device context is 32 bits wide here. Under libgdiplus it is the address of a graphics
    /// object, so on 64-bit the upper half is that of a graphics made now on the same heap (the
    /// nearest of the three candidates).
    /// </summary>
    private static IntPtr DeviceContext(int hdc)
    {
        if (IntPtr.Size == 4)
            return new IntPtr(hdc);
        using (Bitmap probe = new Bitmap(1, 1))
        using (Graphics graphics = Graphics.FromImage(probe))
        {
            IntPtr near = graphics.GetHdc();
            graphics.ReleaseHdc(near);
            long high = near.ToInt64() & ~0xFFFFFFFFL;
            return new IntPtr(new[] { high - (1L << 32), high, high + (1L << 32) }
                .Select(h => h | (uint)hdc).OrderBy(c => Math.Abs(c - near.ToInt64())).First());
        }
    }

    public static void CloseFileView(uint handle)
    {
        FileView view = View(handle);
        if (view == null)
            return;
        lock (Views)
            Views.Remove(handle);
        Crt.free(view.Info);
    }
}
