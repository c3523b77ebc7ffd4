using System.IO;
using System.Text;

namespace Solbetec.File.Generic
{
    /// <summary>A BinaryReader that leaves its stream open when it is disposed.</summary>
    public class BinaryReaderEx : BinaryReader
    {
        public BinaryReaderEx(Stream stream) : base(stream, Encoding.UTF8, true) { }
    }

    /// <summary>A BinaryWriter that leaves its stream open when it is disposed.</summary>
    public class BinaryWriterEx : BinaryWriter
    {
        public BinaryWriterEx(Stream stream) : base(stream, Encoding.UTF8, true) { }
    }
}
