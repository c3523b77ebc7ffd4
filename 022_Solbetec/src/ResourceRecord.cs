/*
 * Mutable value type holding an id, text fields, dimensions, flags, offset, count and a
 * ResourceEntry array; copies of the struct share that array.
 */
using System;

public struct ResourceRecord
{
  public uint Id;
  public string Name;
  public string Description;
  public sbyte Kind;
  public uint Width;
  public uint Height;
  public string Label;
  public ushort Flags;
  public uint Offset;
  public ushort Count;
  public ResourceEntry[] Entries;
}
