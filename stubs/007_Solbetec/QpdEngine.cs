// Stand-in for the native QPD data access behind BathymetrySession: it is no reader of real QPD
// files. It reads a plain text form of what a session holds into the native layout that the
// wrappers read (audit records, systems, their element blocks and soundings), one item a line:
//   QPD                                          first line
//   system TYPE NAME...                          a bathymetric system (BathymetricSystemType)
//   block GROUP TIME [SD]                        an element block of the last system
//   X Y Z [FLAGS]                                a sounding of the last block (DataFlags mask)
//   audit ACTION START END USER [COMMENT...]     an audit record (AuditEntry.AuditAction)
// Times are ISO 8601 (2024-01-01T10:00:00); lines starting with # are skipped.
// Layout (x86): system 312 bytes, audit records (96 bytes) +288, system pointers +300; system
// 232 bytes: name (std::string) +0, number +44, type +48, block pointers +80, projection +96;
// block 80 bytes: group +0, time +8 (day +4, seconds +8), standard deviation +24,
// soundings (24 bytes: x, y as double, z as float, flags) +72.
using System;
using System.Globalization;
using System.IO;
using Solbetec.Core;

internal static unsafe class QpdEngine
{
    internal const int SystemSize = 312, ModuleSize = 232, BlockSize = 80, AuditSize = 96, SoundingSize = 24;
    internal const int AuditTable = 288, ModuleTable = 300, ElementTable = 80, SoundingTable = 72;
    private const int EpochDay = 40587;
    private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
    private static readonly DateTime Epoch = new DateTime(1970, 1, 1);

    /// <summary>The session held in the file; null when it is missing or not in this form.</summary>
    internal static NativeSystemData* Open(string path)
    {
        if (!File.Exists(path))
            return null;
        string[] lines = File.ReadAllLines(path);
        if (lines.Length == 0 || lines[0].Trim() != "QPD")
            return null;
        byte* system = (byte*)Crt.calloc(1, SystemSize);
        byte* module = null, block = null;
        byte* record = stackalloc byte[AuditSize];
        byte* sounding = stackalloc byte[SoundingSize];
        try
        {
            for (int i = 1; i < lines.Length; i++)
            {
                string[] t = lines[i].Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (t.Length == 0 || t[0].StartsWith("#"))
                    continue;
                switch (t[0])
                {
                    case "system":
                        module = (byte*)Crt.calloc(1, ModuleSize);
                        StdString.Tidy(module, false, 0);
                        StdString.Set(module, string.Join(" ", t, 2, t.Length - 2));
                        *(int*)(module + 44) = StdVector.Count(system + ModuleTable, 4);
                        *(int*)(module + 48) = (int)(BathymetricSystemType)Enum.Parse(typeof(BathymetricSystemType), t[1]);
                        Append(system + ModuleTable, module);
                        block = null;
                        break;
                    case "block":
                        if (module == null)
                            throw new FormatException("a block before its system");
                        block = (byte*)Crt.calloc(1, BlockSize);
                        *(int*)block = int.Parse(t[1], Invariant);
                        WriteTime(block + 8, t[2]);
                        *(double*)(block + 24) = t.Length > 3 ? double.Parse(t[3], Invariant) : 0.0;
                        Append(module + ElementTable, block);
                        break;
                    case "audit":
                        Crt.memset(record, 0, AuditSize);
                        *(int*)record = (int)(AuditEntry.AuditAction)Enum.Parse(typeof(AuditEntry.AuditAction), t[1]);
                        WriteTime(record + 8, t[2]);
                        WriteTime(record + 24, t[3]);
                        StdString.Tidy(record + 40, false, 0);
                        StdString.Set(record + 40, t[4]);
                        StdString.Tidy(record + 64, false, 0);
                        StdString.Set(record + 64, string.Join(" ", t, 5, t.Length - 5));
                        StdVector.Insert(system + AuditTable, StdVector.Count(system + AuditTable, AuditSize), record, AuditSize);
                        break;
                    default:
                        if (block == null)
                            throw new FormatException("a sounding before its block");
                        *(double*)sounding = double.Parse(t[0], Invariant);
                        *(double*)(sounding + 8) = double.Parse(t[1], Invariant);
                        *(float*)(sounding + 16) = float.Parse(t[2], Invariant);
                        *(uint*)(sounding + 20) = t.Length > 3 ? uint.Parse(t[3], Invariant) : 0u;
                        StdVector.Insert(block + SoundingTable, StdVector.Count(block + SoundingTable, SoundingSize), sounding, SoundingSize);
                        break;
                }
            }
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is OverflowException)
        {
            Close((NativeSystemData*)system);
            throw new InvalidDataException("not QPD data in the stand-in's form: " + path, e);
        }
        return (NativeSystemData*)system;
    }

    private static void Append(byte* vector, byte* pointer)
    {
        int value = (int)pointer;
        StdVector.Insert(vector, StdVector.Count(vector, 4), &value, 4);
    }

    /// <summary>A 16-byte time record: the day number +4 (40587 is 1970-01-01) and the seconds +8.</summary>
    private static void WriteTime(byte* date, string text)
    {
        double seconds = (DateTime.Parse(text, Invariant) - Epoch).TotalSeconds;
        int day = (int)Math.Floor(seconds / 86400.0);
        *(int*)(date + 4) = EpochDay + day;
        *(double*)(date + 8) = seconds - day * 86400.0;
    }

    internal static void Close(NativeSystemData* data)
    {
        byte* system = (byte*)data;
        for (int i = 0; i < StdVector.Count(system + ModuleTable, 4); i++)
        {
            byte* module = (byte*)*(int*)StdVector.At(system + ModuleTable, i, 4);
            for (int j = 0; j < StdVector.Count(module + ElementTable, 4); j++)
            {
                byte* block = (byte*)*(int*)StdVector.At(module + ElementTable, j, 4);
                StdVector.Free(block + SoundingTable);
                Crt.free(block);
            }
            StdVector.Free(module + ElementTable);
            StdString.Tidy(module, true, 0);
            Crt.free(module);
        }
        for (int i = 0; i < StdVector.Count(system + AuditTable, AuditSize); i++)
        {
            byte* record = (byte*)StdVector.At(system + AuditTable, i, AuditSize);
            StdString.Tidy(record + 40, true, 0);
            StdString.Tidy(record + 64, true, 0);
        }
        StdVector.Free(system + AuditTable);
        StdVector.Free(system + ModuleTable);
        Crt.free(system);
    }

    internal static ModuleRecord* GetModuleRecord(NativeSystemData* system, int index)
    {
        byte* table = (byte*)system + ModuleTable;
        if (index < 0 || index >= StdVector.Count(table, 4))
            return null;
        return (ModuleRecord*)*(int*)StdVector.At(table, index, 4);
    }

    /// <summary>The soundings of a system, over all its blocks.</summary>
    internal static int GetSoundingCount(ModuleRecord* module)
    {
        byte* elements = (byte*)module + ElementTable;
        int count = 0;
        for (int j = 0; j < StdVector.Count(elements, 4); j++)
            count += StdVector.Count((byte*)*(int*)StdVector.At(elements, j, 4) + SoundingTable, SoundingSize);
        return count;
    }

    internal static bool IsEmpty(NativeSystemData* system)
    {
        for (int i = 0; i < StdVector.Count((byte*)system + ModuleTable, 4); i++)
        {
            if (GetSoundingCount(GetModuleRecord(system, i)) > 0)
                return false;
        }
        return true;
    }
}
