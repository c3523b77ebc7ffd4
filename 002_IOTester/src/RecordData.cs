/*
 * Writes IOMessage objects to a file on a consumer thread. Producers call QueueMessage, which adds
 * a message under a lock on the queue and signals an AutoResetEvent. Record waits on that event
 * and empties the queue into SaveMessage. The constructor reads the options and creates or
 * truncates the file at once. The format comes from the option names: IOT first, then ASCII, then
 * Binary. The IOT header that CreateHeader builds has the layout ImportData's header parsing
 * expects.
 */
namespace IOTester
{
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;

public partial class RecordData : System.IDisposable
{
  /// <summary>
  /// Set to true by Record. Record's loop tests it only after each wakeup, so clearing it takes
  /// effect after the next signal.
  /// </summary>
  public bool recording;

  private bool m_bAscii;

  private bool m_bBinary;

  private bool m_bIOTlog;

  private bool m_bTimeTag;

  private bool m_bPortId;

  /// <summary>
  /// Ends each header line. These two characters match the plus two that ImportData adds per line.
  /// </summary>
  private string m_EOLChar;

  private sbyte m_EscapeChar;

  private List<int> m_portids;

  private List<string> m_portinfo;

  private List<string> m_options;

  private string m_filename;

  private Stream m_filestream;

  private TextWriter m_TextWriter;

  private BinaryWriter m_BinaryWriter;

  private AutoResetEvent m_writeEvent;

  private Queue<IOMessage> m_messages;

  /// <summary>
  /// Port ids are parsed from the text before each slash, the same way ImportData parses them.
  /// SetOptions must run before OpenFile because OpenFile picks the writer from the flags.
  /// </summary>
  public RecordData(string filename, List<string> portinfo, List<string> options)
  {
    this.m_portids = new List<int>();
    foreach (string item in portinfo)
    {
      if (item.IndexOf('/') > 0)
      {
        this.m_portids.Add((int)Convert.ToInt16(item.Substring(0, item.IndexOf('/'))));
      }
    }

    this.m_portinfo = portinfo;
    this.m_options = options;
    this.m_filename = filename;
    this.m_EOLChar = "\r\n";
    this.m_EscapeChar = 37;
    Queue<IOMessage> queue = new Queue<IOMessage>();
    this.m_messages = queue;
    this.m_messages.Clear();
    this.m_writeEvent = new AutoResetEvent(false);
    this.recording = false;
    this.m_bAscii = false;
    this.m_bBinary = false;
    this.m_bIOTlog = false;
    this.m_bTimeTag = false;
    this.m_bPortId = false;
    this.SetOptions();
    this.OpenFile(filename);
    return;
  }

  private void ReleaseResources()
  {
    this.CloseFile();
    return;
  }

  /// <summary>
  /// In IOT mode the header is written before any message. The event is auto-reset, so several Set
  /// calls can turn into one wakeup, which is why the whole queue is emptied each time.
  /// </summary>
  public void Record()
  {
    if (this.m_bIOTlog)
    {
      string header = this.CreateHeader();
      this.m_TextWriter.Write(header);
    }

    this.recording = true;
    do
    {
      this.m_writeEvent.WaitOne();
      lock (this.m_messages)
      {
        while (this.m_messages.Count > 0)
        {
          this.SaveMessage(this.m_messages.Dequeue());
        }
      }
    }
    while (this.recording);

    return;
  }

  public void SetOptions()
  {
    this.m_bAscii = this.m_options.Contains("ASCII");
    this.m_bBinary = this.m_options.Contains("Binary");
    this.m_bIOTlog = this.m_options.Contains("IOT");
    this.m_bTimeTag = this.m_options.Contains("TimeTag");
    this.m_bPortId = this.m_options.Contains("PortID");
    return;
  }

  /// <summary>
  /// The lock guards the queue against Record emptying it at the same time. The signal comes after
  /// the lock is released.
  /// </summary>
  public void QueueMessage(IOMessage m)
  {
    lock (this.m_messages)
    {
      this.m_messages.Enqueue(m);
    }

    this.m_writeEvent.Set();
    return;
  }

  /// <summary>
  /// For example, portinfo ["1/a"] with options ["IOT","TimeTag"] gives the lines IOT1, the ports
  /// comment, "1/a,", the options comment, "IOT,TimeTag," and the end comment. The trailing commas
  /// let ImportData find a comma even when there is only one item.
  /// </summary>
  public string CreateHeader()
  {
    string header = string.Concat("IOT1", this.m_EOLChar);
    header = string.Concat(header, string.Concat("#Recorded ports (port,port...)", this.m_EOLChar));
    if (this.m_portinfo.Count > 0)
    {
      foreach (string item in this.m_portinfo)
      {
        header = string.Concat(header, string.Concat(item, ","));
      }

      header = string.Concat(header, this.m_EOLChar);
    }

    header = string.Concat(header, string.Concat("#Record options (option,option...)", this.m_EOLChar));
    foreach (string item in this.m_options)
    {
      header = string.Concat(header, string.Concat(item, ","));
    }

    header = string.Concat(header, this.m_EOLChar);
    header = string.Concat(header, string.Concat("#End of header, begin of data", this.m_EOLChar));
    return header;
  }

  /// <summary>
  /// If none of the three options is set, the message is dropped without being written.
  /// </summary>
  public void SaveMessage(IOMessage m)
  {
    if (this.m_bIOTlog)
    {
      this.SaveIOTMessage(m);
    }
    else
    {
      if (this.m_bAscii)
      {
        this.SaveAsciiMessage(m);
      }
      else
      {
        if (this.m_bBinary)
        {
          this.SaveBinaryMessage(m);
        }
      }
    }

    return;
  }

  /// <summary>
  /// Encoding.ASCII turns bytes above 127 into question marks. Flushing after each message keeps
  /// the file current.
  /// </summary>
  public void SaveAsciiMessage(IOMessage m)
  {
    string text = Encoding.ASCII.GetString(m.content);
    this.m_TextWriter.Write(text);
    this.m_TextWriter.Flush();
    return;
  }

  public void SaveBinaryMessage(IOMessage m)
  {
    byte[] content = m.content;
    int index = 0;
    if (index < content.Length)
    {
      do
      {
        this.m_BinaryWriter.Write(content[ index ]);
        index = index + 1;
      }
      while (index < content.Length);
    }

    this.m_BinaryWriter.Flush();
    return;
  }

  /// <summary>
  /// FileMode.Create overwrites any existing file. For example, "logs/run.iot" makes sure the
  /// directory "logs" exists.
  /// </summary>
  public void OpenFile(string filestring)
  {
    string directory;
    // A path with a backslash or slash gets its directory created if needed; a bare name is placed
    // next to the executable.
    if (filestring.Contains("\\") || filestring.Contains("/"))
    {
      directory = filestring.Substring(0, filestring.LastIndexOfAny(new char[] { '\\', '/' }));
      if (!Directory.Exists(directory))
      {
        Directory.CreateDirectory(directory);
      }
    }
    else
    {
      directory = Path.GetDirectoryName(Application.ExecutablePath);
      filestring = string.Concat(string.Concat(directory, "\\"), filestring);
    }

    this.m_filename = filestring;
    FileStream stream = new FileStream(filestring, FileMode.Create, FileAccess.ReadWrite);
    this.m_filestream = stream;
    // A BinaryWriter is used only when Binary is the sole format. Every other case gets a
    // StreamWriter, even when no format option is set.
    if (this.m_bBinary && !this.m_bAscii && !this.m_bIOTlog)
    {
      this.m_BinaryWriter = new BinaryWriter(stream);
    }
    else
    {
      this.m_TextWriter = new StreamWriter(stream);
    }

    return;
  }

  /// <summary>
  /// Uses the same test as OpenFile to close the writer that was created. Errors are ignored, and
  /// closing the stream again after its writer has closed it does no harm.
  /// </summary>
  public void CloseFile()
  {
    try
    {
      if (!this.m_bBinary || this.m_bAscii || this.m_bIOTlog)
      {
        this.m_TextWriter.Close();
      }
      else
      {
        this.m_BinaryWriter.Close();
      }

      this.m_filestream.Close();
    }
    catch (Exception)
    {
    }

    return;
  }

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

  public string EOLChar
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

  public AutoResetEvent writeEvent
  {
    get
    {
      return this.m_writeEvent;
    }

    set
    {
      this.m_writeEvent = value;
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

  public Stream filestream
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

  public Queue<IOMessage> messages
  {
    get
    {
      return this.m_messages;
    }

    set
    {
      this.m_messages = value;
    }
  }

  public TextWriter textWriter
  {
    get
    {
      return this.m_TextWriter;
    }

    set
    {
      this.m_TextWriter = value;
    }
  }

  public BinaryWriter binWriter
  {
    get
    {
      return this.m_BinaryWriter;
    }

    set
    {
      this.m_BinaryWriter = value;
    }
  }

  /// <summary>
  /// Only Dispose() calls this with true. It then closes the file through ReleaseResources.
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
