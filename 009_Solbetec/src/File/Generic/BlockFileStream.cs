using System;
using System.IO;

namespace Solbetec.File.Generic
{
  /// <summary>
  /// A FileStream whose data is split into typed blocks listed in a block table. Data that
  /// overflows a block goes on in a clone block of the same size, appended at end of file and
  /// linked by NextBlockId.
  /// </summary>
  public class BlockFileStream : FileStream
  {
    public BlockFileStream(string path, FileMode mode)
      : base(path, mode)
    {
      // The default table is built first so that the Table block's offset is known. Reading then
      // replaces it with the table stored in the file.
      if (mode == FileMode.Open)
      {
        // Read block table
        CreateDefaultTable();
        _blockTable = BlockTableBlock.Read(this);
      }
    }

    public BlockTypes CurrentBlockType
    {
      // Selects the first block of the given type. If no such block exists, the selection and
      // position stay unchanged.
      set
      {
        if(_blockTable != null)
        {
          _currentBlock = _blockTable.GetFirstBlock(value);
          if(_currentBlock != null)
            this.Position = _currentBlock.FileOffset;
        }
      }
    }

    public BlockInfo CurrentBlock
    {
      get { return _currentBlock; }
      set
      {
        _currentBlock = value;
        if(_currentBlock != null)
          this.Position = _currentBlock.FileOffset;
      }
    }

    public BlockTable BlockTable
    {
      get { return _blockTable;  }
    }

    /// <summary>
    /// The block table is written on the first close, before the underlying file is closed; a
    /// later close (a Dispose after Close) finds the file closed and writes nothing.
    /// </summary>
    public override void Close()
    {
      if (CanWrite)
        SaveBlockTable();
      base.Close();
    }

    // Create version block and block table block as defaults
    private void CreateDefaultTable()
    {
      // Default layout: the 4-byte Version block at offset 0, and the Table block at offset 4.
      VersionBlock vb = new VersionBlock();
      BlockInfo bi = _blockTable.AddNewBlock(vb.BlockType, vb.SizeInBytes);
      bi.FileOffset = 0;

      BlockTableBlock btb = new BlockTableBlock();
      bi = _blockTable.AddNewBlock(btb.BlockType, btb.SizeInBytes);
      bi.FileOffset = vb.SizeInBytes;
    }

    public bool AddBlock(Block block)
    {
      // If this type of block already exists, return false
      if(_blockTable.GetFirstBlock(block.BlockType) != null)
        return false;

      // Only one chain per type is allowed here. Later data for a type goes into clone blocks
      // added by Write.
      _currentBlock = _blockTable.AddNewBlock(block.BlockType, block.SizeInBytes);
      AddCurrentBlock();
      return true;
    }

    private void SetPreviousBlock()
    {
      // Set current block
      int id = _currentBlock.PreviousBlockId;

      _currentBlock = _blockTable.GetBlock(id);

      if (_currentBlock == null)
        throw new Exception(string.Format("Could not find previous block (ID:{0})", id));
    }

    private void SetNextBlock()
    {
      // Set current block
      int id = _currentBlock.NextBlockId;

      // The block being left is marked as fully used, so its CurrentFileOffset is its end.
      _currentBlock.SetCurPosToEnd();

      _currentBlock = _blockTable.GetBlock(id);

      if (_currentBlock == null)
        throw new Exception("Could not find next block (ID:" + id + ")");

      // A block with no data-end marker yet starts at its beginning.
      if (_currentBlock.CurrentFileOffset < _currentBlock.FileOffset)
        _currentBlock.SetCurPosToStart();
    }

    // Block must exist in table already
    // Position must be at end of block
    private bool AddCurrentBlock()
    {
      // Write block data to end of stream
      _currentBlock.FileOffset = this.Seek(0, SeekOrigin.End);
      _currentBlock.SetCurPosToStart();

      // The whole block is zero-filled so its space is reserved before data arrives. The position
      // then returns to the block start.
      byte[] tempBuf = new byte[_currentBlock.BlockSize];
      base.Write(tempBuf, 0, (int)_currentBlock.BlockSize);
      base.Position = _currentBlock.FileOffset;

      // Success!
      return true;
    }

    internal void SaveBlockTable()
    {
      // The current type is remembered because writing the table moves the stream to the Table
      // block. The first block of that type is selected again afterwards.
      BlockTypes currentType = BlockTypes.Unknown;
      if (_currentBlock != null)
      {
        currentType = _currentBlock.Type;
      }

      // Write block table
      BlockTableBlock.Write(this, _blockTable);

      if (currentType != BlockTypes.Unknown)
      {
        this.CurrentBlockType = currentType;
      }
    }

    /// <summary>
    /// A read that crosses the block end is split between the rest of this block and the start of
    /// the next block in the chain. It throws ArgumentOutOfRangeException when there is no next
    /// block.
    /// </summary>
    public override int Read(byte[] array, int offset, int count)
    {
      int bytesLeft = (int)BytesLeft;
      if(bytesLeft >= count)        // Have enough bytes before block end
      {
        _currentBlock.CurrentFileOffset = System.Math.Max(_currentBlock.CurrentFileOffset, base.Position + count);
        return base.Read(array, offset, count);
      }
      else            // Not enough bytes before block end
      {
        if(_currentBlock.NextBlockId == -1)     // No more blocks
          throw new ArgumentOutOfRangeException();

        int bytesRead = base.Read(array, offset, bytesLeft);

        SetNextBlock();
        base.Position = _currentBlock.FileOffset;
        bytesRead += base.Read(array, offset+bytesLeft, count-bytesLeft);
        _currentBlock.CurrentFileOffset = System.Math.Max(_currentBlock.CurrentFileOffset, Position);
        return bytesRead;
      }
    }

    /// <summary>
    /// A write that crosses the block end fills this block, moves to the next block of the chain or
    /// appends a clone block, and writes the rest there. Example: with 3 bytes left, writing 5 puts
    /// 3 here and 2 at the start of the new block.
    /// </summary>
    public override void Write(byte[] array, int offset, int count)
    {
      int bytesLeft = (int)BytesLeft;
      if(bytesLeft >= count)        // Have enough bytes before block end
      {
        base.Write(array, offset, count);
      }
      else                // Not enough bytes before block end
      {
        // Blocks are filled in turn until the rest fits in the current block.
        while (bytesLeft < count)
        {
          base.Write(array, offset, bytesLeft);
          offset += bytesLeft;
          count -= bytesLeft;

          if (_currentBlock.NextBlockId != -1)
          {
            SetNextBlock();
            base.Position = _currentBlock.FileOffset;
          }
          else
          {
            _currentBlock = _blockTable.AddCloneBlock(_currentBlock);
            AddCurrentBlock();
          }
          bytesLeft = (int)BytesLeft;
        }

        base.Write(array, offset, count);
      }

      // Records where the written data ends. SeekToEnd returns to this point.
      _currentBlock.CurrentFileOffset = Position;
    }

    /// <summary>
    /// RETURNS : Bytes left in current block
    /// </summary>
    private long BytesLeft
    {
      // Example: a block at offset 100 of size 50 with the position at 130 leaves 20.
      get { return _currentBlock.FileOffset + _currentBlock.BlockSize - base.Position; }
    }

    // Arg: offset: relative to beginning of block only
    public void SeekInternal(long offset)
    {
      // Set block to first block of the correct type
      _currentBlock = _blockTable.GetFirstBlock(_currentBlock.Type);

      // Scan blocks for correct position
      long posBlockEnd = 0;
      bool foundBlock = false;

      // The offset counts data bytes across the chain. Example: with 100-byte blocks, offset 250
      // lands 50 bytes into the third block. An offset past the chain throws in SetNextBlock.
      while (!foundBlock)
      {
        // Does this block contain our position
        if (offset >= posBlockEnd && offset < (posBlockEnd + _currentBlock.BlockSize))
        {
          foundBlock = true;

          // Set position
          base.Position = _currentBlock.FileOffset + offset - posBlockEnd;
          break;
        }
        else
        {
          // Move to next block
          this.SetNextBlock();
          posBlockEnd += _currentBlock.BlockSize;
        }
      }
    }

    /// <summary>
    /// Returns false when no block is selected.
    /// </summary>
    public bool SeekToBegin()
    {
      if (_currentBlock == null)
        return false;

      _currentBlock = _blockTable.GetFirstBlock(_currentBlock.Type);
      if (_currentBlock != null)
      {
        base.Position = _currentBlock.FileOffset;
        return true;
      }
      else
      {
        return false;
      }
    }

    public bool SeekToEnd()
    {
      if (_currentBlock == null)
        return false;

      _currentBlock = _blockTable.GetLastBlock(_currentBlock.Type);
      if (_currentBlock != null)
      {
        // Goes just past the data written so far in the chain's last block, so later writes
        // append.
        base.Position = _currentBlock.CurrentFileOffset;
        return true;
      }
      else
      {
        return false;
      }
    }

    BlockInfo _currentBlock = null;
    BlockTable _blockTable = new BlockTable();
  }
}
