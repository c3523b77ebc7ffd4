/*
 * Keeps one lazily created instance, which holds a 12-byte block from Module1.AllocateObject,
 * zeroed as three ints when allocation succeeds.
 */
using System.Collections.Generic;

internal class NativeBlockHolder
{
  private readonly List<PointWriter> _writers;
  private unsafe Block* _block;
  private static NativeBlockHolder _instance = null;

  public static NativeBlockHolder GetInstance()
  {
    if (_instance == null)
    {
      _instance = new NativeBlockHolder();
    }
    return _instance;
  }

  private unsafe NativeBlockHolder()
  {
    _writers = new List<PointWriter>();
    Block* block = (Block*)Module1.AllocateObject(12u);
    // A null result is still stored below; only a non-null block is written to.
    if (block != null)
    {
      int* values = (int*)block;
      values[0] = 0;
      values[1] = 0;
      values[2] = 0;
    }
    _block = block;
  }
}
