/*
 * Describes one block of a block file: its id, type, start offset, how far data reaches in it, its
 * size, and the ids of its neighbours in the same chain. The id and both neighbour ids use -1 to
 * mean none.
 */
using System;

namespace Solbetec.File.Generic
{
  public class BlockInfo
  {
    public int Id
    {
      get { return _id; }
      set { _id = value; }
    }

    public BlockTypes Type
    {
      get { return _type; }
      set { _type = value; }
    }

    public long FileOffset
    {
      get { return _fileOffset; }
      set { _fileOffset = value; }
    }

    /// <summary>
    /// Absolute file position just past the data written so far; it is -1 until set, and
    /// SetNextBlock treats any value below FileOffset as an empty block.
    /// </summary>
    public long CurrentFileOffset
    {
      get { return _currentFileOffset; }
      set { _currentFileOffset = value; }
    }

    public long BlockSize
    {
      get { return _blockSizeInBytes; }
      set { _blockSizeInBytes = value; }
    }

    public int PreviousBlockId
    {
      get { return _previousBlockId; }
      set { _previousBlockId = value; }
    }

    public int NextBlockId
    {
      get { return _nextBlockId; }
      set { _nextBlockId = value; }
    }

    // Members whose values are important to be serialized
    public static long SizeOfMembersInBytes
    {
      get
      {
        // Seven fields take 4+8+8+8+4+4+4 = 40 bytes per entry, in the order BlockTableBlock
        // writes and reads them.
        long sumOfMemberSizes = sizeof(int) + sizeof(long) + sizeof(long) + sizeof(long) + sizeof(int) + sizeof(int) + sizeof(int);
        return sumOfMemberSizes;
      }
    }

    internal void SetCurPosToStart()
    {
      this.CurrentFileOffset = this.FileOffset;
    }

    internal void SetCurPosToEnd()
    {
      // Marks the block full, at FileOffset + BlockSize.
      this.CurrentFileOffset = this.FileOffset + this.BlockSize;
    }

    private int _id = -1;
    private BlockTypes _type;

    private long _fileOffset = -1;
    private long _currentFileOffset = -1;
    private long _blockSizeInBytes;

    private int _previousBlockId = -1;
    private int _nextBlockId = -1;
  }
}
