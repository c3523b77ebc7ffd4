/*
 * Writes a native record to a Writer: a double read from offset 0, then text from the buffer at
 * offset 8.
 */
using System;

public class PointWriter
{
  private Writer _writer;

  public PointWriter(Writer writer)
  {
    _writer = writer;
  }

  public unsafe bool WriteRecord(Records.Record* record)
  {
    _writer.WriteValue(*(double*)record);
    _writer.WriteText(ReservedMarker.ToText((NativeBuffer*)((byte*)record + 8)));
    // Returns true whatever the writer did.
    return true;
  }

  public bool PrintState()
  {
    Console.WriteLine(ToString());
    Console.WriteLine(_writer.GetText());
    return true;
  }
}
