using System;
using System.IO;

namespace Solbetec.File.Generic
{
  /// <summary>
  /// Generic file (composed of blocks)
  /// </summary>
  public class GenericFile : IDisposable
  {
    private bool disposed = false;
    protected int _version = 0;

    public int Version
    {
      get { return _version; }
    }

    // Stream
    protected BlockFileStream _stream;
    public BlockFileStream Stream
    {
      get { return _stream; }
    }

    /// Create new file
    /// default file data blocks
    /// will return null on fail
	  public static GenericFile Create(string fileName, int version)
	  {
		  // Any exception during creation gives null instead of propagating.
		  GenericFile output = null;
		  try
		  {
			  output = new GenericFile();
			  output._version = version;
			  output._fileName = fileName;
			  // FileMode.Create overwrites an existing file. The block table is read only for
			  // FileMode.Open, so it starts empty here.
			  output._stream = new BlockFileStream(fileName, FileMode.Create);

			  // Add default blocks
			  output.AddBlock(new VersionBlock());
			  // The Version block is added first so it lands at offset 0, ahead of the Table
			  // block.
			  output.AddBlock(new BlockTableBlock());

			  // Write version
			  VersionBlock.Write(output._stream, version);

			  // Flush pushes the buffered version and the zero-filled blocks out of the stream's
			  // buffer.
			  output.Flush();		// This is important
		  }
		  catch(Exception)
		  {
			  output = null;
		  }
		  return output;
	  }

	  public static GenericFile Open(string fileName)
	  {
		  GenericFile output = null;
		  try
		  {
			  output = new GenericFile();
			  output._stream = new BlockFileStream(fileName, FileMode.Open);				
			  output._fileName = fileName;
			  output._version = VersionBlock.Read(output._stream);
		  }
		  catch(Exception)
		  {
			  output = null;
		  }
		  return output;
	  }

	  // Writes the block table, as Close does, and flushes, so the file on disk is complete
	  // while it stays open. The current block and position are kept, so writing goes on where
	  // it was. Returns false on failure.
	  public bool Save()
	  {
		  try
		  {
			  BlockInfo block = _stream.CurrentBlock;
			  long position = _stream.Position;
			  _stream.SaveBlockTable();
			  Flush();
			  _stream.CurrentBlock = block;
			  _stream.Position = position;
		  }
		  catch(Exception)
		  {
			  return false;
		  }
		  return true;
	  }

	  // Saves, then copies the complete file to fileName; this file stays the open one.
	  public bool Save(string fileName)
	  {
		  if (!Save())
			  return false;
		  try
		  {
			  using (FileStream source = new FileStream(_fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			  using (FileStream target = new FileStream(fileName, FileMode.Create))
				  source.CopyTo(target);
		  }
		  catch(Exception)
		  {
			  return false;
		  }
		  return true;
	  }

    public void Flush()
    {
      _stream.Flush();
    }

    public void Close()
    {
      // Closing the stream also writes the block table.
      _stream.Close();
    }

    // Add block after last block - if block exists, return false
    public bool AddBlock(Block block)
    {
      return _stream.AddBlock(block);
    }

    #region IDisposable Members
    public void Dispose()
    {
      Dispose(true);
    }
    #endregion

    #region Other Functions
    // The core dispose method.
    // Argument disposing is true if called by Dispose() - meaning that this object
    // can clean up managed resources.
    protected virtual void Dispose(bool disposing)
    {
      // A second call does nothing. Disposing the stream closes it, which writes the block table.
      if (!this.disposed)
      {
        if (disposing)
        {
          // Clean up managed resources
          if(_stream != null)
            _stream.Dispose();
        }
      }

      disposed = true;
    }
    #endregion

    protected string _fileName = String.Empty;
  }
}
