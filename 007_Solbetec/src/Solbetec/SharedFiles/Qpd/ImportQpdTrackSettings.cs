/*
 * Holds the options for importing QPD track data and persists them to a binary stream. Serialize
 * writes a type tag, a version of 1, the scalar options, and then three count-prefixed lists.
 * Deserialize reads the same fields in the same order, so the two methods must change together.
 * The template database, layouts file name, user name and layout model are kept only in memory and
 * are never written. Clone gives a shallow copy whose lists are shared with the original.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Solbetec.SharedFiles.Qpd
{
  public class ImportQpdTrackSettings : ICloneable
  {
    int _qpdObject;
    List<string> _trackFiles;
    int _selectedLayout;
    bool _layoutIsBinary;
    int _selectedTransform;
    bool _createBackup;
    bool _transformHeight;
    bool _replaceHeave;
    DateTime _startDate;
    double _timeOffset;
    List<string> _qpdFiles;
    List<Solbetec.Formats.QpdTrackCategories> _affectedFields;
    string _templateDatabase;
    string _layoutsFilename;
    string _userName;
    QpdLayoutModel _layout;

    /// <summary>
    /// The defaults are no QPD object (-1), the first layout and transform, backup on, heave
    /// replacement on, height transform off, a start date of today at local midnight, a zero offset
    /// and empty lists.
    /// </summary>
    public ImportQpdTrackSettings()
    {
      _qpdObject = -1;
      _trackFiles = new List<string>();
      _selectedLayout = 0;
      _layoutIsBinary = false;
      _selectedTransform = 0;
      _createBackup = true;
      _transformHeight = false;
      _replaceHeave = true;
      _startDate = DateTime.Today;
      _timeOffset = 0.0;
      _qpdFiles = new List<string>();
      _affectedFields = new List<Formats.QpdTrackCategories>();
    }

    public void Serialize(BinaryWriter writer)
    {
      // BinaryWriter length-prefixes the tag, and Deserialize compares it exactly to reject
      // streams that hold some other object.
      writer.Write("ImportQpdTrackSettings");
      // This is the version number, which Deserialize reads and discards.
      writer.Write(1);
      writer.Write(this._qpdObject);
      writer.Write(this._selectedLayout);
      writer.Write(this._layoutIsBinary);
      writer.Write(this._selectedTransform);
      writer.Write(this._createBackup);
      writer.Write(this._transformHeight);
      writer.Write(this._replaceHeave);
      writer.Write(this._timeOffset);
      // ToBinary keeps the DateTimeKind, so FromBinary restores a local or UTC date as it was
      // written.
      writer.Write(this._startDate.ToBinary());
      // Each list is written as its count followed by its items, so two track files give 2 and
      // then both strings. A list set to null through a property makes this throw.
      writer.Write(this._trackFiles.Count);
      foreach (string current in this._trackFiles)
      {
        writer.Write(current);
      }
      writer.Write(this._qpdFiles.Count);
      foreach (string current2 in this._qpdFiles)
      {
        writer.Write(current2);
      }
      writer.Write(this._affectedFields.Count);
      foreach (Solbetec.Formats.QpdTrackCategories current3 in this._affectedFields)
      {
        // Enum values are written as 32-bit ints, and Deserialize reads them as UInt32, which
        // occupies the same four bytes.
        int item = (int)current3;
        writer.Write(item);
      }
    }

    public bool Deserialize(BinaryReader reader)
    {
      bool result;
      // On a tag mismatch nothing more is read and false is returned, but the tag string has
      // already been consumed from the stream.
      if (reader.ReadString().Equals("ImportQpdTrackSettings"))
      {
        reader.ReadInt32();
        this._qpdObject = reader.ReadInt32();
        this._selectedLayout = reader.ReadInt32();
        this._layoutIsBinary = reader.ReadBoolean();
        this._selectedTransform = reader.ReadInt32();
        this._createBackup = reader.ReadBoolean();
        this._transformHeight = reader.ReadBoolean();
        this._replaceHeave = reader.ReadBoolean();
        this._timeOffset = reader.ReadDouble();
        this._startDate = DateTime.FromBinary(reader.ReadInt64());
        // The guard skips the loop for a count of zero or less; a do-while loop on its own would
        // read one string even for a count of zero.
        int num = reader.ReadInt32();
        if (0 < num)
        {
          int num2 = num;
          do
          {
            // Items are appended, so entries already in the lists stay ahead of the loaded ones.
            this._trackFiles.Add(reader.ReadString());
            num2--;
          }
          while (num2 > 0);
        }
        int num3 = reader.ReadInt32();
        if (0 < num3)
        {
          int num4 = num3;
          do
          {
            this._qpdFiles.Add(reader.ReadString());
            num4--;
          }
          while (num4 > 0);
        }
        int num5 = reader.ReadInt32();
        if (0 < num5)
        {
          int num6 = num5;
          do
          {
            // Reads the four bytes written as an int and casts them back to the category enum.
            this._affectedFields.Add((Solbetec.Formats.QpdTrackCategories)reader.ReadUInt32());
            num6--;
          }
          while (num6 > 0);
        }
        result = true;
      }
      else
      {
        result = false;
      }
      return result;
    }

    public virtual object Clone()
    {
      // MemberwiseClone copies references, so the clone and the original share the same lists and
      // layout model, and a track file added to one shows in both.
      return MemberwiseClone();
    }

    public int QpdObject
    {
      get
      {
        return this._qpdObject;
      }
      set
      {
        this._qpdObject = value;
      }
    }

    public int SelectedLayout
    {
      get
      {
        return this._selectedLayout;
      }
      set
      {
        this._selectedLayout = value;
      }
    }

    public bool LayoutIsBinary
    {
      get
      {
        return this._layoutIsBinary;
      }
      set
      {
        this._layoutIsBinary = value;
      }
    }

    public int SelectedTransform
    {
      get
      {
        return this._selectedTransform;
      }
      set
      {
        this._selectedTransform = value;
      }
    }

    public bool CreateBackup
    {
      get
      {
        return this._createBackup;
      }
      set
      {
        this._createBackup = value;
      }
    }

    public bool TransformHeight
    {
      get
      {
        return this._transformHeight;
      }
      set
      {
        this._transformHeight = value;
      }
    }

    public bool ReplaceHeave
    {
      get
      {
        return this._replaceHeave;
      }
      set
      {
        this._replaceHeave = value;
      }
    }

    public DateTime StartDate
    {
      get
      {
        return this._startDate;
      }
      set
      {
        this._startDate = value;
      }
    }

    public double TimeOffset
    {
      get
      {
        return this._timeOffset;
      }
      set
      {
        this._timeOffset = value;
      }
    }

    public List<string> TrackFiles
    {
      get
      {
        return this._trackFiles;
      }
      set
      {
        this._trackFiles = value;
      }
    }

    public List<string> QpdFiles
    {
      get
      {
        return this._qpdFiles;
      }
      set
      {
        this._qpdFiles = value;
      }
    }

    public List<Solbetec.Formats.QpdTrackCategories> AffectedFields
    {
      get
      {
        return this._affectedFields;
      }
      set
      {
        this._affectedFields = value;
      }
    }

    public string TemplateDatabase
    {
      get
      {
        return this._templateDatabase;
      }
      set
      {
        this._templateDatabase = value;
      }
    }

    public string LayoutsFilename
    {
      get
      {
        return this._layoutsFilename;
      }
      set
      {
        this._layoutsFilename = value;
      }
    }

    public string UserName
    {
      get
      {
        return this._userName;
      }
      set
      {
        this._userName = value;
      }
    }

    public QpdLayoutModel Layout
    {
      get
      {
        return this._layout;
      }
      set
      {
        this._layout = value;
      }
    }
  }
}
