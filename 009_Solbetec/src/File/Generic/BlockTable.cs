/*
 * Keeps the directory of a block file as BlockInfo entries keyed by id, and stores that directory
 * in the Table block. Blocks of one type form a chain through PreviousBlockId and NextBlockId:
 * AddCloneBlock extends a chain, and GetFirstBlock and GetLastBlock find its ends.
 * BlockTableBlock.Write puts a count and then 40 bytes per entry at the start of the Table block,
 * and Read rebuilds the table in the same order. The field order must therefore match on both
 * sides.
 */
using System;
using System.Collections.Generic;

namespace Solbetec.File.Generic
{
  /// <summary>
  /// Keyed by block id. AddNewBlock and AddCloneBlock take ids from a counter in this instance that
  /// starts at 0; a table read from a file goes on after its highest id.
  /// </summary>
  [Serializable]
  public class BlockTable : Dictionary<int, BlockInfo>
  {
    /// <summary>
    /// The new block is unlinked and has no file offset yet; the caller sets FileOffset.
    /// </summary>
    internal BlockInfo AddNewBlock(BlockTypes type, long blockSize)
    {
      BlockInfo blockInfo = new BlockInfo();
      blockInfo.BlockSize = blockSize;
      blockInfo.Type = type;
      blockInfo.Id = _newBlockId;
      Add(_newBlockId++, blockInfo);
      return blockInfo;
    }

    /// <summary>
    /// Links the new block after the source in both directions. The clone takes the size and type
    /// but no offset, which AddCurrentBlock gives it.
    /// </summary>
    internal BlockInfo AddCloneBlock(BlockInfo sourceBlockInfo)
    {
      BlockInfo clone = new BlockInfo();
      clone.BlockSize = sourceBlockInfo.BlockSize;
      clone.Type = sourceBlockInfo.Type;
      clone.Id = _newBlockId;
      clone.PreviousBlockId = sourceBlockInfo.Id;
      Add(_newBlockId++, clone);

      sourceBlockInfo.NextBlockId = clone.Id;

      return clone;
    }

    internal BlockInfo GetBlock(int index)
    {
      BlockInfo blockInfo = null;
      if (TryGetValue(index, out blockInfo))
        return blockInfo;
      else
        return null;
    }

    /// <summary>
    /// Scans the entries in the dictionary's enumeration order and returns the first of that type,
    /// or null if there is none.
    /// </summary>
    internal BlockInfo GetFirstBlock(BlockTypes type)
    {
      foreach (KeyValuePair<int, BlockInfo> pair in this)
      {
        if (pair.Value.Type == type)
        {
          return pair.Value;
        }
      }

      return null;
    }

    /// <summary>
    /// The tail is the entry of that type whose NextBlockId is -1.
    /// </summary>
    internal BlockInfo GetLastBlock(BlockTypes type)
    {
      foreach (KeyValuePair<int, BlockInfo> pair in this)
      {
        if (pair.Value.Type == type && pair.Value.NextBlockId == -1)
        {
          return pair.Value;
        }
      }

      return null;
    }

    /// <summary>
    /// Internal so Read can move it past the ids it loads.
    /// </summary>
    internal int _newBlockId = 0;
  }

  internal class BlockTableBlock : Block
  {
    /// <summary>
    /// Room for 100 entries: 100 × 40 = 4000 bytes.
    /// </summary>
    private const long MaxBlockAmount = 100;

    public override BlockTypes BlockType
    {
      get { return BlockTypes.Table; }
    }

    public override long SizeInBytes
    {
      get { return (MaxBlockAmount * BlockInfo.SizeOfMembersInBytes); }
    }

    /// <summary>
    /// Positions the stream at the first Table block in the stream's current table, which
    /// BlockFileStream fills with default entries before calling this.
    /// </summary>
    public static BlockTable Read(BlockFileStream stream)
    {
      stream.CurrentBlockType = BlockTypes.Table;
      stream.SeekToBegin();

      BlockTable table = new BlockTable();
      using (BinaryReaderEx reader = new BinaryReaderEx(stream))
      {
        // Example: a count of 3 is followed by three 40-byte entries, 124 bytes in all.
        int blockCount = reader.ReadInt32();

        for (int i = 0; i < blockCount; ++i)
        {
          BlockInfo theInfo = new BlockInfo();
          theInfo.Id = reader.ReadInt32();
          theInfo.FileOffset = reader.ReadInt64();
          theInfo.CurrentFileOffset = reader.ReadInt64();
          theInfo.BlockSize = reader.ReadInt64();
          theInfo.Type = (BlockTypes)reader.ReadInt32();
          theInfo.PreviousBlockId = reader.ReadInt32();
          theInfo.NextBlockId = reader.ReadInt32();

          table.Add(theInfo.Id, theInfo);
          table._newBlockId = System.Math.Max(table._newBlockId, theInfo.Id + 1);
        }
      }
      return table;
    }

    public static void Write(BlockFileStream stream, BlockTable table)
    {
      // The table is written from the start of its block each time, replacing the last one, so
      // Read finds the newest table.
      stream.CurrentBlockType = BlockTypes.Table;
      stream.SeekToBegin();
      using (BinaryWriterEx writer = new BinaryWriterEx(stream))
      {
        writer.Write(table.Count);

        foreach (KeyValuePair<int, BlockInfo> pair in table)
        {
          writer.Write(pair.Value.Id);
          writer.Write(pair.Value.FileOffset);
          writer.Write(pair.Value.CurrentFileOffset);
          writer.Write(pair.Value.BlockSize);
          writer.Write((Int32)pair.Value.Type);
          writer.Write(pair.Value.PreviousBlockId);
          writer.Write(pair.Value.NextBlockId);
        }
      }
    }
  }
}
