// Stand-in for the chart kernel's S-57 <-> QNC converter behind FileConversion. An S-57 cell
// (".000", an ISO 8211 file) is split into its records, checked by their leaders, and written as
// this stand-in's QNC container: "QNC", version byte 1, the record count, then each record as
// its length and bytes. Converting such a container back writes the records out again as the
// S-57 file they came from. Anything else converts to nothing and returns false.
using System.Collections.Generic;
using System.IO;
using System.Text;

public partial class FileConversion
{
    private static readonly byte[] QncTag = { (byte)'Q', (byte)'N', (byte)'C', 1 };

    private static bool b(string source, string destination)
    {
        try
        {
            byte[] data = File.ReadAllBytes(source);
            bool toQnc = string.Equals(Path.GetExtension(destination), ".qnc", System.StringComparison.OrdinalIgnoreCase);
            List<byte[]> records = toQnc ? ReadCell(data) : ReadQnc(data);
            if (records == null)
                return false;
            using (var writer = new BinaryWriter(File.Create(destination)))
            {
                if (toQnc)
                {
                    writer.Write(QncTag);
                    writer.Write(records.Count);
                }
                foreach (byte[] record in records)
                {
                    if (toQnc)
                        writer.Write(record.Length);
                    writer.Write(record);
                }
            }
            return true;
        }
        catch (IOException)
        {
            return false;
        }
        catch (System.UnauthorizedAccessException)
        {
            return false;
        }
    }

    /// <summary>
    /// The records of an ISO 8211 file: each starts with a 24-byte leader whose first five digits
    /// give the record length; the first record is the descriptive one (leader 'L'), the others
    /// data records ('D' or 'R').
    /// </summary>
    private static List<byte[]> ReadCell(byte[] data)
    {
        var records = new List<byte[]>();
        int position = 0;
        while (position < data.Length)
        {
            int length;
            if (data.Length - position < 24
                || !int.TryParse(Encoding.ASCII.GetString(data, position, 5), out length)
                || length < 24 || length > data.Length - position)
                return null;
            char leader = (char)data[position + 6];
            if (records.Count == 0 ? leader != 'L' : leader != 'D' && leader != 'R')
                return null;
            byte[] record = new byte[length];
            System.Array.Copy(data, position, record, 0, length);
            records.Add(record);
            position += length;
        }
        return records.Count > 0 ? records : null;
    }

    private static List<byte[]> ReadQnc(byte[] data)
    {
        using (var reader = new BinaryReader(new MemoryStream(data)))
        {
            if (data.Length < 8 || reader.ReadInt32() != System.BitConverter.ToInt32(QncTag, 0))
                return null;
            int count = reader.ReadInt32();
            var records = new List<byte[]>();
            for (int i = 0; i < count; i++)
            {
                if (reader.BaseStream.Length - reader.BaseStream.Position < 4)
                    return null;
                int length = reader.ReadInt32();
                if (length < 0 || length > reader.BaseStream.Length - reader.BaseStream.Position)
                    return null;
                records.Add(reader.ReadBytes(length));
            }
            return records;
        }
    }
}
