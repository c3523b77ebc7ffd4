namespace IOTester
{
using System;
using System.Globalization;
using System.Text;

public partial class RecordData
{
  /// <summary>
  /// One message as one line of an IOT1 log, the form ImportData.GetNextV1Message reads: the time
  /// tag (no spaces) and the port id when the options ask for them, each followed by a space, then
  /// the content. A byte that is not printable ASCII, and the escape byte itself, is written as the
  /// escape byte and three decimal digits; "A", LF, "B" gives "A%010B".
  /// </summary>
  public void SaveIOTMessage(IOMessage m)
  {
    StringBuilder line = new StringBuilder();
    if (this.m_bTimeTag)
    {
      DateTime time = m.time is DateTime ? (DateTime)m.time : DateTime.Now;
      line.Append(time.ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture)).Append(' ');
    }

    if (this.m_bPortId)
    {
      line.Append(m.portID).Append(' ');
    }

    for (int index = 0; index < m.length; index++)
    {
      byte value = m.content[index];
      if (value < 32 || value > 126 || value == (byte)this.m_EscapeChar)
      {
        line.Append((char)this.m_EscapeChar).Append(value.ToString("D3"));
      }
      else
      {
        line.Append((char)value);
      }
    }

    line.Append(this.m_EOLChar);
    this.m_TextWriter.Write(line.ToString());
    this.m_TextWriter.Flush();
    return;
  }
}
}
