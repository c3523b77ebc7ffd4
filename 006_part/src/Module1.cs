/*
 * Native interop helpers that read and write fields at fixed byte offsets inside unmanaged
 * structures and pass the work on to other Module1 routines. They convert a stored day count and
 * seconds into a double, copy or assign native strings after resetting them, store or compute map
 * extents, release cached handles, map error codes to text, move record arrays through a stream in
 * bounded chunks, and build a Guid from 16 raw bytes. None of the helpers keeps state of its own;
 * every value lives in the caller's buffers.
 */
#pragma warning disable 1591

using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
    /// <summary>
    /// Largest number of records moved in one block call; 38347922 × 56 = 2147483632 bytes, which
    /// is just under int.MaxValue, so one chunk's byte size fits in a signed 32-bit int.
    /// </summary>
    private const uint MaxRecordsPerBlock = 38347922u;
    /// <summary>
    /// Byte size of one record; the cursor in WriteRecords moves forward by chunk × RecordSize
    /// after each block.
    /// </summary>
    private const uint RecordSize = 56u;

    internal static unsafe void ReleaseNativeState(NativeState* state)
    {
        // Only reinterprets the pointer; all the teardown happens in DestroyState.
        DestroyState((NativeStateObject*)state);
    }

    internal static unsafe double ToOleDate(NativeTimeSource* time)
    {
        double result;
        // A value of -1.0 or lower marks the source as unset, and the method then returns 0.0.
        double seconds = *(double*)((byte*)time + 8);
        if (seconds > -1.0)
        {
            // The int at offset 4 is a day count shifted by 40587 and scaled to seconds; for
            // example, day 40588 with 10.0 seconds gives 1 × 86400 + 10 = 86410.
            result = (*(int*)((byte*)time + 4) - 40587) * 86400.0 + seconds;
        }
        else
        {
            result = 0.0;
        }
        return result;
    }

    [SpecialName]
    internal static unsafe NativeBuffer* CopyNativeString(NativeBuffer* target, NativeBuffer* source)
    {
        *(int*)((byte*)target + 16) = 0;
        *(int*)((byte*)target + 20) = 0;
        // The two ints at offsets 16 and 20 are zeroed first, and then TidyString is called with
        // false before the source is assigned, so the target starts empty.
        TidyString(target, false, 0u);
        // The arguments 0 and uint.MaxValue give the start position and the limit handed to
        // AssignString.
        AssignString(target, source, 0u, uint.MaxValue);
        return target;
    }

    internal static unsafe NativeBuffer* SetNativeString(NativeBuffer* target, sbyte* text)
    {
        *(int*)((byte*)target + 16) = 0;
        *(int*)((byte*)target + 20) = 0;
        // Same reset as CopyNativeString: the two ints are zeroed and TidyString is called with
        // false before new text is assigned.
        TidyString(target, false, 0u);
        sbyte* end;
        uint length;
        // An empty C string skips the scan because the do-while would otherwise step past the
        // terminator before testing it.
        if (*text == 0)
        {
            length = 0u;
        }
        else
        {
            end = text;
            do
            {
                end++;
            } while (*end != 0);
            // The length is the distance to the first zero byte, not counting the zero; for "abc"
            // the pointer stops at index 3, so the length is 3.
            length = (uint)(end - text);
        }
        AssignString(target, text, length);
        return target;
    }

    internal static unsafe void ClearNativeString(NativeBuffer* target)
    {
        // Unlike the setters, this passes true to TidyString.
        TidyString(target, true, 0u);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool SetMapExtents(NativeImage* image, int sizeX, int sizeY, double topLeftX, double topLeftY, double bottomRightX, double bottomRightY)
    {
        *(double*)((byte*)image + 2208) = topLeftX;
        *(double*)((byte*)image + 2216) = topLeftY;
        *(double*)((byte*)image + 2224) = bottomRightX;
        *(double*)((byte*)image + 2232) = bottomRightY;
        *(int*)((byte*)image + 2240) = sizeX;
        *(int*)((byte*)image + 2244) = sizeY;
        // All six fields are written before UpdateView runs, so the view update reads the new
        // extents and sizes; the method returns UpdateView's result unchanged.
        return UpdateView(image);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TryGetMapExtents(NativeImage* image, double* originX, double* originY, double* endX, double* endY)
    {
        // A null result means there is nothing to report; the method then returns false and leaves
        // all four outputs untouched.
        NativeCollectionNode* info = GetFileInfo((NativeCollection*)image);
        if (info != null)
        {
            *originX = *(double*)((byte*)info + 32);
            *originY = *(double*)((byte*)info + 40);
            *endX = *(double*)((byte*)info + 16) * (uint)(*(int*)info) + *(double*)((byte*)info + 32);
            *endY = (uint)(*(int*)((byte*)info + 4)) * *(double*)((byte*)info + 24) + *(double*)((byte*)info + 40);
            // Each end is the origin plus the count times the step, for example count 100, step
            // 0.5 and origin 1000 give an end of 1050. The counts at offsets 0 and 4 are cast to
            // uint, so a negative stored value would turn into a large positive factor.
            return true;
        }
        return false;
    }

    internal static unsafe byte ReleaseCachedHandles(NativeHandleCache* cache)
    {
        // The same pattern repeats for four slots: a nonzero slot is released and then set to
        // zero, so calling the method again skips slots it has already freed. Only the first slot
        // uses CloseNativeHandle; the other three use ReleaseNativeHandle.
        uint first = (uint)(*(int*)((byte*)cache + 1336));
        if (first != 0u)
        {
            CloseNativeHandle(first);
            *(int*)((byte*)cache + 1336) = 0;
        }
        uint second = (uint)(*(int*)((byte*)cache + 1340));
        if (second != 0u)
        {
            ReleaseNativeHandle(second);
            *(int*)((byte*)cache + 1340) = 0;
        }
        uint third = (uint)(*(int*)((byte*)cache + 1344));
        if (third != 0u)
        {
            ReleaseNativeHandle(third);
            *(int*)((byte*)cache + 1344) = 0;
        }
        uint fourth = (uint)(*(int*)((byte*)cache + 1348));
        if (fourth != 0u)
        {
            ReleaseNativeHandle(fourth);
            *(int*)((byte*)cache + 1348) = 0;
        }
        // Always returns 1, even when every slot was already zero.
        return 1;
    }

    internal static string GetErrorMessage(EcwErrorInfo error)
    {
        // Codes 0 through 110 map to fixed text, except 55, which leaves the switch. That case,
        // and any code outside the range, falls through to the empty string at the end.
        switch ((int)error)
        {
        case 0:
            return "No error";
        case 1:
            return "Queue node creation failed";
        case 2:
            return "File open failed";
        case 3:
            return "The Image Web Server's licensed file limit has been reached";
        case 4:
            return "The requested file is larger than is permitted by the license on this Image Web Server";
        case 5:
            return "Not enough memory for new file";
        case 6:
            return "The Image Web Server's licensed client limit has been reached";
        case 7:
            return "Detected duplicate open from net layer";
        case 8:
            return "Packet request type not yet implemented";
        case 9:
            return "Packet type is illegal";
        case 10:
            return "Client closed while requests outstanding";
        case 11:
            return "Client UID unknown";
        case 12:
            return "Could not create new client";
        case 13:
            return "Could not resolve address of Image Web Server";
        case 14:
            return "Could not connect to host";
        case 15:
            return "Receive timeout";
        case 16:
            return "Error sending header";
        case 17:
            return "Error receiving header";
        case 18:
            return "Error sending packet";
        case 19:
            return "Error receiving packet";
        case 20:
            return "401 Unauthorised: SDK doesn't do authentication so this suggests a misconfigured server";
        case 21:
            return "403 Forbidden: could be a 403.9 from IIS or PWS meaning that the maximum simultaneous request limit has been reached";
        case 22:
            return "404 Not Found: this error suggests that the server hasn't got Image Web Server installed";
        case 23:
            return "407 Proxy Authentication: the SDK doesn't do proxy authentication yet either, so this also suggests misconfiguration";
        case 24:
            return "Unexpected HTTP response could not be handled";
        case 25:
            return "HTTP response received outside specification";
        case 26:
            return "Already connected";
        case 27:
            return "Connection is invalid";
        case 28:
            return "A Windows sockets failure occurred";
        case 29:
            return "Symbology error";
        case 30:
            return "Could not open database";
        case 31:
            return "Could not execute the requested query on database";
        case 32:
            return "SQL statement could not be executed";
        case 33:
            return "Open symbol layer failed";
        case 34:
            return "The database is not open";
        case 35:
            return "This type of quadtree is not supported";
        case 36:
            return "Invalid local user key name specified";
        case 37:
            return "Invalid local machine key name specified";
        case 38:
            return "Failed to open registry key";
        case 39:
            return "Registry query failed";
        case 40:
            return "Type mismatch in registry variable";
        case 41:
            return "Invalid arguments passed to function";
        case 42:
            return "ECW error";
        case 43:
            return "Server error";
        case 44:
            return "Unknown error";
        case 45:
            return "Extent conversion failed";
        case 46:
            return "Could not allocate enough memory";
        case 47:
            return "An invalid parameter was used";
        case 48:
            return "Error reading or writing file";
        case 49:
            return "Compression task could not be initialised";
        case 50:
            return "Compression task could not be processed";
        case 51:
            return "Trying to generate too many output lines";
        case 52:
            return "Compression task was cancelled by client application";
        case 53:
            return "Could not read line from input data";
        case 54:
            return "Input image size was exceeded for this version of the SDK";
        case 55:
            break;
        case 56:
            return "Specified image region is outside image extents";
        case 57:
            return "Supersampling is not supported by the SDK functions";
        case 58:
            return "Specified image region has a zero width or height";
        case 59:
            return "More bands specified than exist in the input file";
        case 60:
            return "An invalid band number has been specified";
        case 61:
            return "Input image size is too small to compress - for ECW compression there is a minimum output file size";
        case 62:
            return "The ECWP client version is incompatible with this server";
        case 63:
            return "Windows Internet Client error";
        case 64:
            return "wininet.dll could not be loaded - usually indicates Internet Explorer should be upgraded";
        case 65:
            return "The parameters specified for setting a file view were invalid, or the view was not set";
        case 66:
            return "No file is open";
        case 67:
            return "Class does not implement ECWProgressiveDisplay interface";
        case 68:
            return "Incompatible coordinate systems";
        case 69:
            return "Incompatible coordinate datum types";
        case 70:
            return "Incompatible coordinate projection types";
        case 71:
            return "Incompatible coordinate units types";
        case 72:
            return "Non-linear coordinate systems not supported";
        case 73:
            return "Error involving the GDT database";
        case 74:
            return "Zero length packet received";
        case 75:
            return "Must use Japanese version of the ECW SDK";
        case 76:
            return "Connection to server was lost";
        case 77:
            return "NCSGDT coordinate conversion failed";
        case 78:
            return "Failed to open metabase";
        case 79:
            return "Failed to get value from metabase";
        case 80:
            return "Timeout sending header";
        case 81:
            return "Java JNI error";
        case 82:
            return "No data source passed";
        case 83:
            return "Could not resolve address of Image Web Server Symbol Server Extension";
        case 84:
            return "The value of an NCSError error number was invalid!";
        case 85:
            return "End of file reached";
        case 86:
            return "File not found";
        case 87:
            return "File was invalid or corrupt";
        case 88:
            return "Attempted to read, write or seek past file limits";
        case 89:
            return "Permissions not available to access file";
        case 90:
            return "Error opengin file";
        case 91:
            return "Error closing file";
        case 92:
            return "Miscellaneous error involving file input or output";
        case 93:
            return "Illegal or invalid world coordinates supplied";
        case 94:
            return "Image projection does not match that of the controlling layer";
        case 95:
            return "Unknown map projection";
        case 96:
            return "Unknown geodetic datum";
        case 97:
            return "User specified Geographic Projection Database data server failed";
        case 98:
            return "Remote Geographic Projection Database file downloading has been disabled and no local GDT data is available";
        case 99:
            return "Invalid mode of transform";
        case 100:
            return "Coordinate to be transformed is out of bounds";
        case 101:
            return "A layer already exists with the specified name";
        case 102:
            return "The specified layer does not contain the specified parameter";
        case 103:
            return "Failed to create pipe";
        case 104:
            return "Directory to be created already exists";
        case 105:
            return "The path specified for directory creation does not exist";
        case 106:
            return "File read was cancelled";
        case 107:
            return "Error reading geodata from a JPEG 2000 file";
        case 108:
            return "Error writing geodata to a JPEG 2000 file";
        case 109:
            return "JPEG 2000 file not georeferenced";
        case 110:
            return "Progressive views are limited to 4000x4000 in size";
        }
        // Reached for case 55 and for any unlisted code; callers get an empty string rather than
        // an exception.
        return string.Empty;
    }

    /// <summary>
    /// Does nothing with its argument, so it can stand in wherever an event callback of this shape
    /// is needed.
    /// </summary>
    internal static unsafe void NoOpEvent(NativeEventArgs* args)
    {
    }

    internal static unsafe void WriteRecordSet(NativeRecordSet* recordSet, NativeStream* stream)
    {
        // Bit 0 of the int at offset 24 on the stream chooses the direction. When the bit is
        // clear, the record set's own count (offset 8) is written first.
        if ((*(int*)((byte*)stream + 24) & 1) == 0)
        {
            WriteRecordCount(stream, (uint)(*(int*)((byte*)recordSet + 8)));
        }
        else
        {
            uint count = ReadRecordCount(stream);
            // When the bit is set, the count is taken from the stream and the record set is
            // resized to it before any records are handled.
            ResizeRecordSet(recordSet, (int)count, -1);
        }
        // The buffer pointer (offset 4) and the count (offset 8) are read only after any resize,
        // so they describe the resized set. The same stream bit then picks the branch inside
        // WriteRecords.
        WriteRecords(stream, (NativeRecord*)*(int*)((byte*)recordSet + 4), *(int*)((byte*)recordSet + 8));
    }

    internal static unsafe void WriteRecords(NativeStream* stream, NativeRecord* records, int count)
    {
        // A null array with a nonzero count is reported through ReportInvalidArgument; a zero
        // count skips both loops whatever the pointer is.
        if (count != 0 && records == null)
        {
            ReportInvalidArgument();
        }
        uint remaining = (uint)count;
        byte* current = (byte*)records;
        if ((*(int*)((byte*)stream + 24) & 1) == 0)
        {
            while (remaining > 0u)
            {
                // Chunks are capped at MaxRecordsPerBlock so each byte size stays within int
                // range; for example, 100 records make one chunk of 5600 bytes.
                uint chunk = remaining >= MaxRecordsPerBlock ? MaxRecordsPerBlock : remaining;
                uint size = chunk * RecordSize;
                // With bit 0 clear, block results are not checked and the loop runs until every
                // record has been passed.
                WriteBlock(stream, current, size);
                remaining -= chunk;
                current += size;
            }
        }
        else
        {
            while (remaining > 0u)
            {
                uint chunk = remaining >= MaxRecordsPerBlock ? MaxRecordsPerBlock : remaining;
                uint size = chunk * RecordSize;
                // With bit 0 set, a short transfer raises stream error 3 and stops the loop,
                // leaving any remaining records unprocessed.
                if (WriteBytes(stream, current, size) != size)
                {
                    RaiseStreamError(3, null);
                    break;
                }
                remaining -= chunk;
                current += size;
            }
        }
    }

    [SecuritySafeCritical]
    internal static unsafe Guid ToGuid(NativeGuidSource* source)
    {
        // The 16 bytes are read as a uint, two ushorts and eight single bytes, in the same order
        // as Guid's field constructor. The multi-byte fields are read in the machine's native byte
        // order.
        Guid result = new Guid((uint)(*(int*)source), *(ushort*)((byte*)source + 4), *(ushort*)((byte*)source + 6), *((byte*)source + 8), *((byte*)source + 9), *((byte*)source + 10), *((byte*)source + 11), *((byte*)source + 12), *((byte*)source + 13), *((byte*)source + 14), *((byte*)source + 15));
        return result;
    }
}
