/*
 * Stores the file's version number as one 4-byte integer in the Version block of a
 * BlockFileStream. Read starts at the first Version block, and Write starts at the data end of the
 * last one.
 */
using System;
using System.IO;

namespace Solbetec.File.Generic
{
  internal class VersionBlock : Block
  {
    public override BlockTypes BlockType
    {
      get { return BlockTypes.Version; }
    }

    public override long SizeInBytes
    {
      get { return BlockSize; }
    }

    public static long BlockSize
    {
      // sizeof(UInt32) is 4, the same width as the Int32 read and written.
      get { return sizeof(UInt32); }
    }

    public static int Read(BlockFileStream stream)
    {
      stream.CurrentBlockType = BlockTypes.Version;
      stream.SeekToBegin();

      Int32 version = 0;
      using (BinaryReaderEx reader = new BinaryReaderEx(stream))
      {
        version = reader.ReadInt32();
      }
      return version;
    }

    public static void Write(BlockFileStream stream, int version)
    {
      stream.CurrentBlockType = BlockTypes.Version;
      // SeekToEnd moves to CurrentFileOffset, which for a freshly added block is its start, so the
      // first write lands at the block's beginning.
      stream.SeekToEnd();
      using (BinaryWriterEx writer = new BinaryWriterEx(stream))
      {
        writer.Write(version);
      }
    }
  }
}
