// The native half of this part, which the first commit does not hold: the native structs, the
// std::string and archive calls, and the ECW view calls that go to the ECW SDK (stubs/006_part).
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

/// <summary>
/// An open ECW image: its file view handle in the first handle slot (+1336, see
/// NativeHandleCache), the view extents at +2208..+2232 and the view size at +2240/+2244.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 2248)]
public struct NativeImage
{
}

/// <summary>The ECW view an image is; the SDK keeps its file info.</summary>
internal struct NativeCollection
{
}

/// <summary>The ECW file info: size X +0 and Y +4, cell size X +16 and Y +24, origin X +32 and Y +40.</summary>
[StructLayout(LayoutKind.Sequential, Size = 48)]
internal struct NativeCollectionNode
{
}

/// <summary>The four handles an image holds, at +1336..+1348.</summary>
[StructLayout(LayoutKind.Sequential, Size = 1352)]
internal struct NativeHandleCache
{
}

/// <summary>
/// An archive: its bytes in a heap block (+0), their count (+4), the read position (+8), and the
/// mode flags (+24), bit 0 set when loading.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 28)]
internal struct NativeStream
{
}

/// <summary>An array of 56-byte records: data +4, count +8.</summary>
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct NativeRecordSet
{
}

[StructLayout(LayoutKind.Sequential, Size = 56)]
internal struct NativeRecord
{
}

/// <summary>A time: day number +4, seconds +8.</summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct NativeTimeSource
{
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct NativeGuidSource
{
}

internal struct NativeStateObject
{
}

internal struct NativeState
{
}

internal struct NativeEventArgs
{
}

internal partial class Module1
{
    internal static unsafe void TidyString(NativeBuffer* target, bool built, uint newSize)
    {
        StdString.Tidy(target, built, newSize);
    }

    internal static unsafe void AssignString(NativeBuffer* target, NativeBuffer* source, uint position, uint count)
    {
        StdString.Assign(target, source, position, count);
    }

    internal static unsafe void AssignString(NativeBuffer* target, sbyte* text, uint length)
    {
        StdString.Set(target, new string(text, 0, (int)length, Encoding.UTF8));
    }

    internal static unsafe void DestroyState(NativeStateObject* state)
    {
        Crt.operator_delete(state);
    }

    internal static unsafe NativeCollectionNode* GetFileInfo(NativeCollection* view)
    {
        return (NativeCollectionNode*)EcwSdk.GetFileInfo(*(uint*)((byte*)view + 1336));
    }

    /// <summary>Closes an image's file view.</summary>
    internal static void CloseNativeHandle(uint handle)
    {
        EcwSdk.CloseFileView(handle);
    }

    /// <summary>Frees a heap block that an image holds.</summary>
    internal static unsafe void* ReleaseNativeHandle(uint handle)
    {
        Crt.free((void*)handle);
        return null;
    }

    /// <summary>Sets the file view to the extents and size that SetMapExtents stored.</summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool UpdateView(NativeImage* image)
    {
        byte* p = (byte*)image;
        return EcwSdk.SetFileView(*(uint*)(p + 1336), *(int*)(p + 2240), *(int*)(p + 2244),
            *(double*)(p + 2208), *(double*)(p + 2216), *(double*)(p + 2224), *(double*)(p + 2232));
    }

    /// <summary>Renders the window (top-left, then bottom-right) of the image at width x height into the device context.</summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ECWReadImage(NativeImage* image, int hdc, int width, int height, double minX, double maxY, double maxX, double minY)
    {
        return SetMapExtents(image, width, height, minX, maxY, maxX, minY) && EcwSdk.DrawView(*(uint*)((byte*)image + 1336), hdc);
    }

    internal static void ReportInvalidArgument()
    {
        throw new ArgumentException("Invalid argument");
    }

    internal static unsafe void RaiseStreamError(int code, sbyte* message)
    {
        throw new IOException(message != null ? new string(message) : "Archive error " + code);
    }

    /// <summary>Appends size bytes to the archive.</summary>
    internal static unsafe void WriteBlock(NativeStream* stream, void* data, uint size)
    {
        int* archive = (int*)stream;
        byte* bytes = (byte*)Crt.realloc((void*)archive[0], (uint)archive[1] + size);
        Crt.memcpy(bytes + archive[1], data, size);
        archive[0] = (int)bytes;
        archive[1] += (int)size;
    }

    /// <summary>Moves up to size bytes from the archive's read position into data; returns how many.</summary>
    internal static unsafe uint WriteBytes(NativeStream* stream, void* data, uint size)
    {
        int* archive = (int*)stream;
        uint count = Math.Min(size, (uint)(archive[1] - archive[2]));
        Crt.memcpy(data, (byte*)archive[0] + archive[2], count);
        archive[2] += (int)count;
        return count;
    }

    internal static unsafe void WriteRecordCount(NativeStream* stream, uint count)
    {
        WriteBlock(stream, &count, 4u);
    }

    internal static unsafe uint ReadRecordCount(NativeStream* stream)
    {
        uint count;
        if (WriteBytes(stream, &count, 4u) != 4u)
        {
            RaiseStreamError(3, null);
        }
        return count;
    }

    /// <summary>Sets the array to count records; new records are zero.</summary>
    internal static unsafe void ResizeRecordSet(NativeRecordSet* recordSet, int count, int growBy)
    {
        int* array = (int*)recordSet;
        array[1] = (int)Crt.realloc((void*)array[1], (uint)count * RecordSize);
        array[2] = count;
    }
}
