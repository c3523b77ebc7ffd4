/*
 * Stores a header line and a list of entry lines as a file named Batch.txt inside a given folder.
 * SaveBatch writes the header first and then one entry per line. LoadBatch reads the first line
 * back as the header and every later non-empty line as an entry, so blank entries are lost on a
 * save and reload. The folder constructor loads at once, while the parameterless one starts empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

[DefaultMember("Item")]
public class BatchFileList : List<string>, IDisposable
{
    // Fields
    private string header;

    // Methods
    public BatchFileList(string folder)
    {
        // The load result is ignored; when Batch.txt is missing, the list starts with no entries
        // and an empty header.
        this.LoadBatch(folder);
    }

    public BatchFileList()
    {
        this.header = string.Empty;
    }

    private void OnDispose()
    {
        this.OnFinalize();
    }

    private void OnFinalize()
    {
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool SaveBatch(string folder)
    {
        string path = Path.Combine(folder, "Batch.txt");
        StreamWriter writer;
        int count = 0;
        writer = new StreamWriter(path);
        try
        {
            writer.WriteLine(this.header);
            foreach (string text in this)
            {
                writer.WriteLine(text);
                count++;
            }
        }
        catch (IOException)
        {
        }
        catch (ObjectDisposedException)
        {
        }
        finally
        {
            writer.Close();
        }
        // IOException and ObjectDisposedException are swallowed, so this count is the only sign of
        // a failed write: with 5 entries and a failure on the third WriteLine, count stays at 2
        // and false is returned.
        return (count == base.Count);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool LoadBatch(string folder)
    {
        StreamReader reader;
        string line = null;
        bool flag;
        string path = Path.Combine(folder, "Batch.txt");
        this.header = string.Empty;
        base.Clear();
        if (!File.Exists(path))
        {
            return false;
        }
        reader = new StreamReader(path);
        flag = true;
        try
        {
            // The first line is always taken as the header, even when it is blank; on an empty
            // file ReadLine returns null, so the header becomes null.
            this.header = reader.ReadLine();
            while (!reader.EndOfStream)
            {
                line = reader.ReadLine();
                if (line.Length > 0)
                {
                    this.Add(line);
                }
            }
        }
        catch (EndOfStreamException)
        {
            flag = false;
        }
        finally
        {
            reader.Close();
        }
        return flag;
    }

    // Properties
    public string Header
    {
        get
        {
            return this.header;
        }
        set
        {
            this.header = value;
        }
    }

    [HandleProcessCorruptedStateExceptions()]
    protected virtual void ReleaseResources([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.OnDispose();
        }
        else
        {
            this.OnFinalize();
        }
    }

    public void Dispose()
    {
        this.ReleaseResources(true);
        GC.SuppressFinalize(this);
    }
}
