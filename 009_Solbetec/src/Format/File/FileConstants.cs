/*
 * Binary size multiples: each constant is 1024 times the one before it, so MegaBytesInBytes is
 * 1,048,576 and GigaBytesInBytes is 1,073,741,824.
 */
using System;

namespace Solbetec.Format.File
{
    public static class FileConstants
    {
        public const Int64 KiloBytesInBytes = 1024;
        public const Int64 MegaBytesInBytes = KiloBytesInBytes * KiloBytesInBytes;
        public const Int64 GigaBytesInBytes = KiloBytesInBytes * MegaBytesInBytes;
        public const Int64 TeraBytesBytes   = KiloBytesInBytes * GigaBytesInBytes;
    } //class FileConstants
}
