/*
 * Replays a recorded file as a series of IOMessage objects and reports progress and each message
 * through events. A caller first calls OpenFile, which runs ProcessHeader to set version,
 * beginOfData and fileLength. ProcessFile then runs the replay loop on the calling thread, while
 * other code steers it through the public replay and pause flags, the quit event and
 * StartReplayFrom. When bTimeTag is set, a file whose first line is IOT1 is read as text lines
 * that may hold a time tag, a port id and escaped bytes. Every other file is read as raw bytes,
 * cut at a byte of value 10, at a chosen end byte or after a fixed count. A StreamReader and a
 * BinaryReader share one FileStream, and a reopen replaces the stream and the readers built on it.
 */
namespace IOTester
{
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Runtime.InteropServices;
using System.Windows.Forms;

public partial class ImportData : System.IDisposable
{
  public delegate void stopReplayHandler();


  public delegate void canInvokeHandler();


  public delegate void incTrackBarHandler(int value);

  public delegate void messageReadHandler(IOMessage m);

  public delegate void lengthReadHandler(int length);

  public delegate void disableTrackBarHandler();

  public delegate void enableTrackBarHandler();

  /// <summary>
  /// ProcessV0File raises this when the data runs out, replay is not paused and bLoop is off. No
  /// code in this class sets replay to false, so a handler or other code has to stop the loop.
  /// </summary>
  public event stopReplayHandler OnStopReplay;

  /// <summary>
  /// Each raise_ method copies the event into a local before the null test. A handler removed on
  /// another thread between the test and the call then cannot lead to a call through null.
  /// </summary>
  protected void raise_OnStopReplay()
  {
    stopReplayHandler handler = this.OnStopReplay;
    if (handler != null)
    {
      handler();
    }

    return;
  }


  /// <summary>
  /// Raised only when the replay loop finds the quit event set, just before the replay thread waits
  /// on that event.
  /// </summary>
  public event canInvokeHandler OnCanInvoke;

  protected void raise_OnCanInvoke()
  {
    canInvokeHandler handler = this.OnCanInvoke;
    if (handler != null)
    {
      handler();
    }

    return;
  }


  /// <summary>
  /// Receives the amount just consumed. For byte modes it is a byte count; for V1 lines it is the
  /// line's character count plus two. A listener can add these up against fileLength.
  /// </summary>
  public event incTrackBarHandler OnIncTrackBar;

  protected void raise_OnIncTrackBar(int value0)
  {
    incTrackBarHandler handler = this.OnIncTrackBar;
    if (handler != null)
    {
      handler(value0);
    }

    return;
  }


  public event messageReadHandler OnMessageRead;

  protected void raise_OnMessageRead(IOMessage value0)
  {
    messageReadHandler handler = this.OnMessageRead;
    if (handler != null)
    {
      handler(value0);
    }

    return;
  }


  /// <summary>
  /// Reports the data length. In V1 files this is the file length minus the header; otherwise it is
  /// the whole file. ResetFileStream reports the same stored value again on each rewind.
  /// </summary>
  public event lengthReadHandler OnLengthRead;

  protected void raise_OnLengthRead(int value0)
  {
    lengthReadHandler handler = this.OnLengthRead;
    if (handler != null)
    {
      handler(value0);
    }

    return;
  }


  public event disableTrackBarHandler OnDisableTrackBar;

  protected void raise_OnDisableTrackBar()
  {
    disableTrackBarHandler handler = this.OnDisableTrackBar;
    if (handler != null)
    {
      handler();
    }

    return;
  }


  public event enableTrackBarHandler OnEnableTrackBar;

  protected void raise_OnEnableTrackBar()
  {
    enableTrackBarHandler handler0 = this.OnEnableTrackBar;
    if (handler0 != null)
    {
      handler0();
    }

    return;
  }

  /// <summary>
  /// Keeps ProcessV0File's outer loop running. Only ProcessFile sets it to true.
  /// </summary>
  public bool replay;

  /// <summary>
  /// While true, the replay loop reads nothing and checks the flag again every 700 ms.
  /// </summary>
  public bool pause;

  public bool fileOpen;

  /// <summary>
  /// The first line of the file as ProcessHeader read it. An empty file leaves it as "".
  /// </summary>
  public string version;

  public int fileLength;

  public IOMessage previousMessage;

  /// <summary>
  /// Set by the V1 paths of ResetFileStream and StartReplayFrom to the message read right after the
  /// seek.
  /// </summary>
  public IOMessage currentMessage;

  /// <summary>
  /// When true, reaching the end rewinds through ResetFileStream instead of raising OnStopReplay.
  /// </summary>
  public bool bLoop;

  public bool bTimeTag;

  /// <summary>
  /// bChar and bBytes choose how V0 data is cut into messages. bChar wins when both are set.
  /// </summary>
  public bool bChar;

  public bool bBytes;

  public int nBytes;

  public int nCycle;

  /// <summary>
  /// A manual-reset event stays set until something resets it, so every later check in the loop
  /// sees it as set.
  /// </summary>
  private ManualResetEvent m_quitThread;

  /// <summary>
  /// Byte offset of the first data line in a V1 file. It is summed from the header lines, counting
  /// each line's length plus two for its line ending.
  /// </summary>
  private long m_beginOfData;

  /// <summary>
  /// Matched against the UTF-8 bytes of a V1 line after widening to int. Only values from 0 to 127
  /// can ever match.
  /// </summary>
  private sbyte m_EscapeChar;

  private sbyte m_EOLChar;

  private List<string> m_options;

  private List<int> m_portids;

  private List<string> m_portinfo;

  private FileStream m_filestream;

  private StreamReader m_reader;

  private BinaryReader m_breader;

  private int m_Speed;

  private string m_filename;

  /// <summary>
  /// Stores flags and defaults but opens no file. OpenFile must run before ProcessFile or
  /// StartReplayFrom, because both use the stream and the readers.
  /// </summary>
  public ImportData(string filename, [MarshalAs(UnmanagedType.U1)] bool bLoop, [MarshalAs(UnmanagedType.U1)] bool bTimeTag, [MarshalAs(UnmanagedType.U1)] bool bChar, [MarshalAs(UnmanagedType.U1)] bool bBytes, sbyte cChar, int nBytes, int nCycle)
  {
    this.m_portids = new List<int>();
    this.m_portinfo = new List<string>();
    this.m_options = new List<string>();
    this.m_portids.Clear();
    this.m_portinfo.Clear();
    this.m_options.Clear();
    this.m_Speed = 100;
    this.m_EOLChar = cChar;
    this.m_EscapeChar = 37;
    this.m_beginOfData = 0L;
    this.m_quitThread = new ManualResetEvent(false);
    this.bLoop = bLoop;
    this.bTimeTag = bTimeTag;
    this.bChar = bChar;
    this.bBytes = bBytes;
    this.nBytes = nBytes;
    this.nCycle = nCycle;
    return;
  }

  /// <summary>
  /// Closing is wrapped in a try because the readers are null if no file was ever opened. The
  /// resulting exception is ignored.
  /// </summary>
  private void ReleaseResources()
  {
    this.m_portids.Clear();
    this.m_portinfo.Clear();
    this.m_options.Clear();
    this.m_quitThread.Close();
    try
    {
      this.m_reader.Close();
      this.m_filestream.Close();
      this.m_breader.Close();
    }
    catch (Exception)
    {
    }

    return;
  }

  /// <summary>
  /// Returns false at the end of the data and also on a stream closed from another thread. This is
  /// how a close ends the read loop without an error.
  /// </summary>
  private bool HasMoreData()
  {
    try
    {
      return this.m_filestream.Position < this.m_filestream.Length;
    }
    catch (ObjectDisposedException)
    {
      return false;
    }
  }

  /// <summary>
  /// The first close fails on null fields when no file has been opened yet, and that exception is
  /// swallowed. FileShare.Read lets other readers open the file at the same time. ProcessHeader
  /// then consumes the first line.
  /// </summary>
  public void OpenFile(string filename)
  {
    try
    {
      this.m_reader.Close();
      this.m_filestream.Close();
      this.m_breader.Close();
    }
    catch (Exception)
    {
    }

    this.m_filename = filename;
    FileStream stream = new FileStream(this.m_filename, FileMode.Open, FileAccess.Read, FileShare.Read);
    this.m_filestream = stream;
    this.m_reader = new StreamReader(stream);
    this.m_breader = new BinaryReader(this.m_filestream);
    this.fileOpen = true;
    this.ProcessHeader();
    return;
  }

  /// <summary>
  /// Raises OnDisableTrackBar and clears fileOpen before closing. Errors from null or
  /// already-closed objects are ignored.
  /// </summary>
  public void CloseFile()
  {
    try
    {
      this.raise_OnDisableTrackBar();
      this.fileOpen = false;
      this.m_reader.Close();
      this.m_filestream.Close();
    }
    catch (Exception)
    {
    }

    return;
  }

  /// <summary>
  /// The V1 test here matches the one in ProcessHeader, so the reader chosen fits how the header
  /// was parsed.
  /// </summary>
  public void ProcessFile()
  {
    this.replay = true;
    this.pause = false;
    this.OnEnableTrackBar?.Invoke();
    if (this.version == "IOT1" && this.bTimeTag)
    {
      this.ProcessV1File();
    }
    else
    {
      this.ProcessV0File();
    }

    return;
  }

  /// <summary>
  /// Starts from byte 0. An IOT1 file replayed with bTimeTag off therefore sends its header lines
  /// as data.
  /// </summary>
  public void ProcessV0File()
  {
    this.m_filestream.Position = 0L;
    while (this.replay)
    {
      while (this.replay && !this.pause)
      {
        while (this.replay && !this.pause && this.HasMoreData())
        {
          // A timeout of zero only tests the event without blocking.
          if (this.m_quitThread.WaitOne(0, false))
          {
            if (this.OnCanInvoke != null)
            {
              this.OnCanInvoke();
            }

            this.m_quitThread.WaitOne();
          }
          else
          {
            // ObjectDisposedException is ignored here. HasMoreData then returns false for the
            // closed stream, which ends the inner loop.
            try
            {
              IOMessage message;
              if (this.bChar)
              {
                message = this.GetNextCharMessage();
              }
              else
              {
                if (this.bBytes)
                {
                  message = this.GetNextBytesMessage();
                }
                else
                {
                  message = this.GetNextV0Message();
                }
              }

              this.raise_OnMessageRead(message);
              // CalculateSleepTime sets the pause between messages, which is what paces the
              // replay.
              Thread.Sleep(this.CalculateSleepTime());
            }
            catch (ObjectDisposedException)
            {
            }
          }
        }

        // Reached when the data ran out or when pause or replay changed. Only the end of the data
        // while not paused leads to a rewind or a stop.
        if (!this.pause)
        {
          if (this.bLoop)
          {
            this.ResetFileStream();
          }
          else
          {
            if (this.OnStopReplay != null)
            {
              this.OnStopReplay();
            }
          }
        }
      }

      Thread.Sleep(700);
    }

    return;
  }

  /// <summary>
  /// Clears the earlier header state and then reads the first line through the StreamReader.
  /// Offsets are summed from line lengths because the reader reads ahead in a buffer, so the
  /// stream's Position does not show where a line ended.
  /// </summary>
  public void ProcessHeader()
  {
    this.version = "";
    this.m_beginOfData = 0L;
    this.m_portids.Clear();
    this.m_portinfo.Clear();
    this.m_options.Clear();
    this.version = string.Concat(this.version, this.m_reader.ReadLine());
    if (this.version.Equals("IOT1") && this.bTimeTag)
    {
      // For example, "IOT1" adds 4 + 2 = 6 bytes.
      this.m_beginOfData = (long)(this.version.Length + 2) + this.m_beginOfData;
      this.ProcessHeaderPorts();
      this.ProcessHeaderOptions();
      // A data length beyond the int range makes Convert.ToInt32 throw OverflowException.
      int length = Convert.ToInt32(this.m_filestream.Length - this.m_beginOfData);
      this.fileLength = length;
      if (this.OnLengthRead != null)
      {
        lengthReadHandler handler = this.OnLengthRead;
        handler(length);
      }
    }
    else
    {
      // A new stream is opened because the StreamReader has already buffered past the first line.
      // Seeking the old stream would not bring the reader back to byte 0.
      FileStream stream = new FileStream(this.m_filename, FileMode.Open, FileAccess.Read);
      this.m_filestream = stream;
      this.m_reader = new StreamReader(stream);
      this.m_breader = new BinaryReader(this.m_filestream);
      this.m_filestream.Position = 0L;
      int length = Convert.ToInt32(this.m_filestream.Length);
      this.fileLength = length;
      if (this.OnLengthRead != null)
      {
        lengthReadHandler handler = this.OnLengthRead;
        handler(length);
      }
    }

    return;
  }

  /// <summary>
  /// Skips one line if the next character has code 35, then parses the port list. For example,
  /// "3/a,5/b," adds both items to portinfo and 3 and 5 to portids.
  /// </summary>
  public void ProcessHeaderPorts()
  {
    string item;
    if ((sbyte)this.m_reader.Peek() == 35)
    {
      string comment = this.m_reader.ReadLine();
      this.m_beginOfData = (long)(comment.Length + 2) + this.m_beginOfData;
    }

    string line = this.m_reader.ReadLine();
    this.m_beginOfData = (long)(line.Length + 2) + this.m_beginOfData;
    // A line with no comma, or with one only at index 0, adds no ports.
    if (line.IndexOf(',') > 0)
    {
      string[] items = line.Split(',');
      int index = 0;
      if (index < items.Length)
      {
        while (true)
        {
          item = items[ index ];
          if (item != "")
          {
            this.m_portinfo.Add(item);
            if (item.IndexOf('/') > 0)
            {
              // If the text before the slash is not a whole number in Int16 range, this throws.
              int portId = Convert.ToInt16(item.Substring(0, item.IndexOf('/')));
              this.m_portids.Add(portId);
            }
          }

          index = index + 1;

          if (index >= items.Length)
            break;
        }
      }
    }

    return;
  }

  /// <summary>
  /// Reads the options line the same way as ProcessHeaderPorts. The optional line before it and the
  /// one after it are skipped, and their lengths are still added to the offset.
  /// </summary>
  public void ProcessHeaderOptions()
  {
    string item;
    if ((sbyte)this.m_reader.Peek() == 35)
    {
      string comment = this.m_reader.ReadLine();
      this.m_beginOfData = (long)(comment.Length + 2) + this.m_beginOfData;
    }

    string line = this.m_reader.ReadLine();
    this.m_beginOfData = (long)(line.Length + 2) + this.m_beginOfData;
    if (line.IndexOf(',') > 0)
    {
      string[] items = line.Split(',');
      int index = 0;
      if (index < items.Length)
      {
        while (true)
        {
          item = items[ index ];
          if (item != "")
          {
            this.m_options.Add(item);
          }

          index = index + 1;

          if (index >= items.Length)
            break;
        }
      }
    }

    if ((sbyte)this.m_reader.Peek() == 35)
    {
      string endComment = this.m_reader.ReadLine();
      this.m_beginOfData = (long)(endComment.Length + 2) + this.m_beginOfData;
    }

    return;
  }

  /// <summary>
  /// Reopens the file. In V1 mode the seek to beginOfData comes before the new reader's first read,
  /// so its buffer starts at the first data line.
  /// </summary>
  public void ResetFileStream()
  {
    this.m_reader.Close();
    this.m_filestream.Close();
    FileStream stream = new FileStream(this.m_filename, FileMode.Open, FileAccess.Read);
    this.m_filestream = stream;
    this.m_reader = new StreamReader(stream);
    IOMessage message;
    // The V1 branch keeps the old BinaryReader, since V1 lines are read only through the
    // StreamReader.
    if (this.version == "IOT1" && this.bTimeTag)
    {
      if (this.OnLengthRead != null)
      {
        lengthReadHandler lengthHandler = this.OnLengthRead;
        lengthHandler(this.fileLength);
      }

      this.m_filestream.Position = this.m_beginOfData;
      message = this.GetNextV1Message();
      this.currentMessage = message;
      if (this.OnMessageRead != null)
      {
        messageReadHandler messageHandler = this.OnMessageRead;
        messageHandler(message);
      }
    }
    else
    {
      this.m_breader.Close();
      BinaryReader binaryReader = new BinaryReader(this.m_filestream);
      this.m_breader = binaryReader;
      if (this.OnLengthRead != null)
      {
        lengthReadHandler lengthHandler = this.OnLengthRead;
        lengthHandler(this.fileLength);
      }

      this.m_filestream.Position = 0L;
    }

    return;
  }

  public List<int> GetPorts()
  {
    return this.m_portids;
  }

  public List<string> GetPortInfo()
  {
    return this.m_portinfo;
  }

  public void SetReplaySpeed(int speed)
  {
    this.m_Speed = speed;
    return;
  }

  /// <summary>
  /// In V1 mode, position counts from the start of the data. For example, with beginOfData 60,
  /// position 100 seeks to byte 160. A target at or past the file end rewinds instead.
  /// </summary>
  public void StartReplayFrom(int position)
  {
    long offset;
    if (this.version == "IOT1" && this.fileOpen && this.bTimeTag)
    {
      this.m_reader.Close();
      this.m_filestream.Close();
      FileStream stream = new FileStream(this.m_filename, FileMode.Open, FileAccess.Read);
      this.m_filestream = stream;
      this.m_reader = new StreamReader(stream);
      offset = (long)position;
      if (this.m_filestream.Length > offset + this.m_beginOfData)
      {
        this.m_filestream.Position = offset + this.m_beginOfData;
      }
      else
      {
        this.ResetFileStream();
      }

      // The seek can land in the middle of a line, so the rest of that line is read and dropped,
      // and its length still advances the track bar. An EndOfStreamException from a read past the
      // end leads to a rewind.
      try
      {
        string partialLine = this.m_reader.ReadLine();
        if (!string.IsNullOrEmpty(partialLine))
          this.raise_OnIncTrackBar(partialLine.Length + 2);
        IOMessage m = this.GetNextV1Message();
        this.currentMessage = m;
        this.raise_OnMessageRead(m);
      }
      catch (EndOfStreamException)
      {
        this.ResetFileStream();
      }
    }
    else
    {
      // The null-conditional calls let this branch run even before any reader exists.
      this.m_breader?.Close();
      this.m_reader?.Close();
      this.m_filestream?.Close();
      FileStream stream = new FileStream(this.m_filename, FileMode.Open, FileAccess.Read);
      this.m_filestream = stream;
      this.m_reader = new StreamReader(stream);
      this.m_breader = new BinaryReader(this.m_filestream);
      offset = (long)position;
      if (this.m_filestream.Length > offset)
      {
        this.m_filestream.Position = offset;
      }
      else
      {
        this.ResetFileStream();
      }
    }

    return;
  }

  /// <summary>
  /// Empty lines are skipped until a non-empty line or the end. A null line, meaning no line at
  /// all, throws EndOfStreamException.
  /// </summary>
  public IOMessage GetNextV1Message()
  {
    string digits = null;
    ValueType timeTag = null;
    string line = null;
    line = this.m_reader.ReadLine();
    if (string.IsNullOrEmpty(line))
    {
      while (!this.m_reader.EndOfStream)
      {
        line = this.m_reader.ReadLine();
        if (!string.IsNullOrEmpty(line))
          break;
      }
    }

    if (line == null)
    {
      throw new EndOfStreamException();
    }

    // Counts characters plus two for the line ending, not UTF-8 bytes.
    int lineLength = line.Length + 2;
    if (this.OnIncTrackBar != null)
    {
      this.OnIncTrackBar(lineLength);
    }

    // The text before the first space is parsed as a DateTime in the current culture. A line with
    // no space makes Substring throw.
    if (this.m_options.Contains("TimeTag"))
    {
      int timeEnd = line.IndexOf(' ');
      string timeText = line.Substring(0, timeEnd);
      line = line.Substring(timeEnd + 1);
      timeTag = Convert.ToDateTime(timeText);
    }

    // With PortID set, a line that has no space keeps port 0. Without PortID, the port is always
    // 1.
    int portId = 0;
    if (this.m_options.Contains("PortID"))
    {
      int portEnd = line.IndexOf(' ');
      if (portEnd > -1)
      {
        string portText = line.Substring(0, portEnd);
        line = line.Substring(portEnd + 1);
        portId = Convert.ToInt16(portText);
      }
    }
    else
    {
      portId = 1;
    }

    UTF8Encoding encoding = new UTF8Encoding();
    byte[] bytes = encoding.GetBytes(line);
    // Decoding an escape never makes the output longer, so the input length is enough for the
    // buffer.
    byte[] buffer = new byte[bytes.Length];
    int count = 0;
    int index = 0;
    if (index < bytes.Length)
    {
      do
      {
        byte current = bytes[ index ];
        // An escape byte followed by up to three decimal digits stands for one byte with that
        // value. For example, A, escape, "010", B gives bytes 65, 10, 66. The cast keeps the low 8
        // bits, so 300 gives 44. Digits are tested in and taken from the UTF-8 bytes.
        if ((int)current == (int)this.m_EscapeChar)
        {
          int skip = 0;
          byte first = index + 1 < bytes.Length ? bytes[ index + 1 ] : (byte)0;
          byte second = index + 2 < bytes.Length ? bytes[ index + 2 ] : (byte)0;
          byte third = index + 3 < bytes.Length ? bytes[ index + 3 ] : (byte)0;
          if ((uint)(first - 48) <= 9u)
          {
            skip = 1;
            digits = ((char)first).ToString();
          }

          if ((uint)(second - 48) <= 9u)
          {
            skip = skip + 1;
            digits = string.Concat(digits, ((char)second).ToString());
          }

          if ((uint)(third - 48) <= 9u)
          {
            skip = skip + 1;
            digits = string.Concat(digits, ((char)third).ToString());
          }

          int value = Convert.ToInt16(digits);
          buffer[ count ] = (byte)value;
          // Skips the digits used. The loop then adds one more to pass the escape byte.
          index = skip + index;
        }
        else
        {
          buffer[ count ] = current;
        }

        count = count + 1;
        index = index + 1;
      }
      while (index < bytes.Length);
    }

    // Trims the buffer to the bytes actually written.
    byte[] content = new byte[count];
    Array.Copy(buffer, content, content.Length);
    // timeTag stays null when the TimeTag option is absent.
    IOMessage message = new IOMessage(portId, content, timeTag);
    return message;
  }

  /// <summary>
  /// Reads bytes up to and including one of value 10, or up to the end of the stream. At the end
  /// this returns an empty message. The port is always 1.
  /// </summary>
  public IOMessage GetNextV0Message()
  {
    List<byte> received = new List<byte>();
    byte current;
    do
    {
      if (this.m_filestream.Position >= this.m_filestream.Length)
      {
        break;
      }

      current = this.m_breader.ReadByte();
      received.Add(current);
    }
    while ((int)current != 10);

    int count = received.Count;
    if (this.OnIncTrackBar != null)
    {
      this.OnIncTrackBar(count);
    }

    byte[] content = new byte[received.Count];
    int index = 0;
    if (index < received.Count)
    {
      do
      {
        content[ index ] = received[ index ];
        index = index + 1;
      }
      while (index < received.Count);
    }

    IOMessage message = new IOMessage(1, content);
    return message;
  }

  /// <summary>
  /// Shortens nBytes for this one read when fewer bytes are left, then restores it. For example,
  /// with nBytes 16 and 5 bytes left, it reads and reports 5, then sets nBytes back to 16.
  /// </summary>
  public IOMessage GetNextBytesMessage()
  {
    int savedBytes = this.nBytes;
    int remaining = (int)(this.m_filestream.Length - this.m_filestream.Position);
    if (this.nBytes > remaining)
    {
      this.nBytes = remaining;
    }

    if (this.OnIncTrackBar != null)
    {
      this.OnIncTrackBar(this.nBytes);
    }

    int count = this.nBytes;
    byte[] content = this.m_breader.ReadBytes(count);
    this.nBytes = savedBytes;
    IOMessage message = new IOMessage(1, content);
    return message;
  }

  /// <summary>
  /// Works like GetNextV0Message but stops at m_EOLChar. Both sides are compared as sbyte, so byte
  /// 200 matches an EOLChar of -56.
  /// </summary>
  public IOMessage GetNextCharMessage()
  {
    List<byte> received = new List<byte>();
    byte current;
    do
    {
      if (this.m_filestream.Position >= this.m_filestream.Length)
      {
        break;
      }

      current = this.m_breader.ReadByte();
      received.Add(current);
    }
    while ((sbyte)current != this.m_EOLChar);

    int count = received.Count;
    if (this.OnIncTrackBar != null)
    {
      this.OnIncTrackBar(count);
    }

    byte[] content = new byte[received.Count];
    int index = 0;
    if (index < received.Count)
    {
      do
      {
        content[ index ] = received[ index ];
        index = index + 1;
      }
      while (index < received.Count);
    }

    IOMessage message = new IOMessage(1, content);
    return message;
  }

  /// <summary>
  /// These properties hand out the internal lists, streams and readers themselves. A change made
  /// through them affects replay directly.
  /// </summary>
  public List<string> portinfo
  {
    get
    {
      return this.m_portinfo;
    }

    set
    {
      this.m_portinfo = value;
    }
  }

  public sbyte EscapeChar
  {
    get
    {
      return this.m_EscapeChar;
    }
    set
    {
      this.m_EscapeChar = value;
    }
  }

  public ManualResetEvent quitThread
  {
    get
    {
      return this.m_quitThread;
    }

    set
    {
      this.m_quitThread = value;
    }
  }

  public long beginOfData
  {
    get
    {
      return this.m_beginOfData;
    }

    set
    {
      this.m_beginOfData = value;
    }
  }

  public sbyte EOLChar
  {
    get
    {
      return this.m_EOLChar;
    }

    set
    {
      this.m_EOLChar = value;
    }
  }

  public List<string> options
  {
    get
    {
      return this.m_options;
    }

    set
    {
      this.m_options = value;
    }
  }

  public List<int> portids
  {
    get
    {
      return this.m_portids;
    }

    set
    {
      this.m_portids = value;
    }
  }

  public int Speed
  {
    get
    {
      return this.m_Speed;
    }

    set
    {
      this.m_Speed = value;
    }
  }

  public string filename
  {
    get
    {
      return this.m_filename;
    }

    set
    {
      this.m_filename = value;
    }
  }

  public FileStream filestream
  {
    get
    {
      return this.m_filestream;
    }

    set
    {
      this.m_filestream = value;
    }
  }

  public BinaryReader breader
  {
    get
    {
      return this.m_breader;
    }

    set
    {
      this.m_breader = value;
    }
  }

  public StreamReader reader
  {
    get
    {
      return this.m_reader;
    }

    set
    {
      this.m_reader = value;
    }
  }

  /// <summary>
  /// No finalizer is shown, so only Dispose() reaches this method, and it does so with true.
  /// </summary>
  protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
  {
    if (!disposing)
    {
      return;
    }

    this.ReleaseResources();
    return;
  }

  public void Dispose()
  {
    this.Dispose(true);
    GC.SuppressFinalize(this);
    return;
  }
}
}
