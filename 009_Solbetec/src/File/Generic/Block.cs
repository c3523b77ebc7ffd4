namespace Solbetec.File.Generic
{
  /// <summary>
  /// Describes a block's type and fixed data size. The stream reserves that many bytes for each
  /// block.
  /// </summary>
  public abstract class Block
  {
    public abstract BlockTypes BlockType { get; }

    // RETURNS : File size of block NOT INCLUDING BlockInfo
    public abstract long SizeInBytes { get; }
  }
}
