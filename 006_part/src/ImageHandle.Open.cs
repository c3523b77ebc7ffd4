using System;

public partial class ImageHandle
{
    /// <summary>Opens the ECW view of the file; false when the file can't be opened.</summary>
    public bool Open(string strFilename)
    {
        this.fileName = strFilename;
        return this.NativeHandle.Open(strFilename);
    }

    /// <summary>The image's extent in map units, from the file info of the open view.</summary>
    public unsafe GeoBounds GetBounds()
    {
        double originX, originY, endX, endY;
        if (!Module1.TryGetMapExtents(this.NativeHandle.GetHandle(), &originX, &originY, &endX, &endY))
        {
            return null;
        }
        return new GeoBounds(Math.Max(originY, endY), Math.Min(originX, endX), Math.Min(originY, endY), Math.Max(originX, endX));
    }
}

public partial class NativeHandleHolder
{
    /// <summary>Opens the file's view into a new native image, whose first handle slot holds it.</summary>
    internal unsafe bool Open(string fileName)
    {
        this.ReleaseHandle();
        uint view = EcwSdk.OpenFileView(fileName);
        if (view == 0u)
        {
            return false;
        }
        this.nativeImage = (NativeImage*)Crt.operator_new(2248u);
        *(uint*)((byte*)this.nativeImage + 1336) = view;
        return true;
    }

    private unsafe void ReleaseHandle()
    {
        if (this.nativeImage != null)
        {
            Module1.ReleaseCachedHandles((NativeHandleCache*)this.nativeImage);
            Crt.operator_delete(this.nativeImage);
            this.nativeImage = null;
        }
    }
}
