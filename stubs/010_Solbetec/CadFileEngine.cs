// Stand-in for the CAD system's file engine that the Solbetec CAD library's native half used to
// read and write Solbetec documents, DXF/DWG, LandXML, KML and QXF files. It is no such reader
// or writer: every format is kept in one plain text form that holds the entity tree whole
// (records, attributes, geometry), so that what is written reads back the same. ESRI shape files
// are read for real (EsriShapeHandler.cs).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Solbetec.Cad;

/// <summary>
/// Write puts the magic and the format name on one line, then WriteRecord walks the native record
/// tree: an R line with the kind and the value at +84, one line per int, double, colour and string
/// attribute, the kind's geometry, then /R. Read checks only that the header starts with the magic,
/// so each handler reads any file Write made, and ReadRecord rebuilds records through Module1,
/// recursing on a nested R. ReadInto moves a top-level group's children into the collection
/// FindByName gives for its name, and any other record into tree's first child collection or tree
/// itself.
/// </summary>
internal static unsafe class CadFileEngine
{
    private const string Magic = "QCAD 1";
    private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

    /// <summary>Writes the tree to path, the format's name on the first line.</summary>
    internal static void Write(string path, ChildCollection tree, string format)
    {
        using (StreamWriter writer = new StreamWriter(path, false, new UTF8Encoding(false)))
        {
            writer.WriteLine(Magic + " " + format);
            WriteRecord(writer, tree.native == null ? null : (BindingSet*)tree.native);
        }
    }

    /// <summary>Reads a file that Write wrote; the tree's top group owns what was read.</summary>
    internal static ChildCollection Read(string path)
    {
        using (StreamReader reader = new StreamReader(path, Encoding.UTF8))
        {
            string header = reader.ReadLine();
            if (header == null || !header.StartsWith(Magic))
                throw new InvalidDataException("not a CAD file that this engine wrote: " + path);
            return new ChildCollection((DataSlice*)ReadRecord(reader, reader.ReadLine()));
        }
    }

    /// <summary>
    /// Reads path into the layers of tree: a top-level group of the file goes into the layer of
    /// the same name, everything else into the first layer.
    /// </summary>
    internal static void ReadInto(string path, ChildCollection tree)
    {
        ChildCollection file = Read(path);
        List<RecordBase> records = new List<RecordBase>(file);
        foreach (RecordBase record in records)
        {
            ChildCollection target = null;
            if (record is ChildCollection)
                target = CadContainerHelper.FindByName(tree, RecordAttributes.GetDisplayName(record));
            if (target != null)
            {
                foreach (RecordBase child in new List<RecordBase>((ChildCollection)record))
                {
                    ((ChildCollection)record).Remove(child);
                    target.Add(child);
                }
                continue;
            }
            target = tree.Count > 0 ? tree[0] as ChildCollection : null;
            file.Remove(record);
            (target ?? tree).Add(record);
        }
        file.Dispose();
    }

    private static string Num(double value)
    {
        return value.ToString("R", Invariant);
    }

    private static double D(string text)
    {
        return double.Parse(text, Invariant);
    }

    private static void WriteVector(StreamWriter writer, string tag, byte* vector, int stride, int doubles)
    {
        int begin = *(int*)vector, end = *(int*)(vector + 4);
        for (int at = begin; at != end; at += stride)
        {
            StringBuilder line = new StringBuilder(tag);
            for (int k = 0; k < doubles; k++)
                line.Append(' ').Append(Num(((double*)at)[k]));
            writer.WriteLine(line.ToString());
        }
    }

    private static void WriteRecord(StreamWriter writer, BindingSet* record)
    {
        byte* r = (byte*)record;
        int kind = *(int*)r;
        writer.WriteLine("R {0} {1}", kind, *(uint*)(r + 84));
        for (int at = *(int*)(r + 4); at != *(int*)(r + 8); at += 8)
            writer.WriteLine("I {0} {1}", *(uint*)at, *(int*)(at + 4));
        for (int at = *(int*)(r + 16); at != *(int*)(r + 20); at += 16)
            writer.WriteLine("D {0} {1}", *(uint*)at, Num(*(double*)(at + 8)));
        for (int at = *(int*)(r + 28); at != *(int*)(r + 32); at += 24)
            writer.WriteLine("C {0} {1}", *(uint*)at, Module1.ToArgb((NativeHeader*)(at + 4)));
        for (int at = *(int*)(r + 40); at != *(int*)(r + 44); at += 28)
            writer.WriteLine("S {0} {1}", *(uint*)at, StdString.Get((void*)(at + 4)).Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r"));
        byte* payload = r + 88;
        switch ((PrimitiveType)kind)
        {
            case PrimitiveType.Group:
                for (int at = *(int*)payload; at != *(int*)(payload + 4); at += 4)
                    WriteRecord(writer, (BindingSet*)*(int*)at);
                break;
            case PrimitiveType.Line:
                WriteElements(writer, payload);
                break;
            case PrimitiveType.Area:
                int head = *(int*)(payload + 4);
                for (int node = *(int*)head; node != head; node = *(int*)node)
                {
                    writer.WriteLine("H");
                    WriteElements(writer, (byte*)(node + 8));
                }
                break;
            case PrimitiveType.PointCloud:
                WriteVector(writer, "Q", payload + 4, 24, 3);
                break;
            case PrimitiveType.TriangleMesh:
                WriteVector(writer, "Q", payload, 24, 3);
                for (int at = *(int*)(payload + 12); at != *(int*)(payload + 16); at += 12)
                    writer.WriteLine("F {0} {1} {2}", ((uint*)at)[0], ((uint*)at)[1], ((uint*)at)[2]);
                break;
            case PrimitiveType.Point:
                writer.WriteLine("P {0} {1} {2}", Num(*(double*)payload), Num(*(double*)(payload + 8)), Num(*(double*)(payload + 16)));
                break;
        }
        if (kind == Module1.LabelKind)
        {
            writer.WriteLine("P {0} {1} {2}", Num(*(double*)payload), Num(*(double*)(payload + 8)), Num(*(double*)(payload + 16)));
            writer.WriteLine("T {0} {1} {2} {3}", *(int*)(r + 148), Num(*(float*)(r + 152)), r[176], Num(*(double*)(r + 184)));
        }
        writer.WriteLine("/R");
    }

    private static void WriteElements(StreamWriter writer, byte* list)
    {
        for (int at = *(int*)list; at != *(int*)(list + 4); at += 4)
        {
            byte* e = (byte*)*(int*)at;
            int kind = *(int*)e;
            writer.WriteLine("E {0}", kind);
            if (kind == (int)OperationStep.Step1)
                WriteVector(writer, "X", e + 72, 16, 2);
            else if (kind == (int)OperationStep.Step2)
                WriteVector(writer, "X", e + 72, 24, 3);
            else if (kind == (int)OperationStep.Step3)
                writer.WriteLine("O {0} {1} {2} {3}", Num(*(double*)(e + 88)), Num(*(double*)(e + 96)), Num(*(double*)(e + 104)), *(int*)(e + 112));
            else if (kind == (int)OperationStep.Step4)
                writer.WriteLine("M {0} {1} {2} {3}", Num(*(double*)(e + 88)), Num(*(double*)(e + 96)), Num(*(double*)(e + 104)), *(int*)(e + 128));
        }
    }

    private static void PushDoubles(byte* vector, string[] parts, int doubles)
    {
        double* slot = (double*)Module1.InsertSlot(vector, StdVector.Count(vector, doubles * 8), (uint)doubles * 8);
        for (int k = 0; k < doubles; k++)
            slot[k] = D(parts[k + 1]);
    }

    private static BindingSet* ReadRecord(StreamReader reader, string first)
    {
        string[] head = first.Split(' ');
        int kind = int.Parse(head[1], Invariant);
        BindingSet* record = Module1.NewRecord(kind);
        byte* r = (byte*)record;
        *(uint*)(r + 84) = uint.Parse(head[2], Invariant);
        byte* path = null;
        byte* element = null;
        int pathBlock = 0;
        string line;
        while ((line = reader.ReadLine()) != null && line != "/R")
        {
            string[] parts = line.Split(new[] { ' ' }, line.StartsWith("S ") ? 3 : int.MaxValue);
            Attr key = parts.Length > 1 && "IDCS".Contains(parts[0]) ? (Attr)uint.Parse(parts[1], Invariant) : 0;
            switch (parts[0])
            {
                case "R":
                    BindingSet* child = ReadRecord(reader, line);
                    Module1.a((ChildListAppender*)(r + 88), child);
                    break;
                case "I":
                    Module1.SetInt(record, key, int.Parse(parts[2], Invariant));
                    break;
                case "D":
                    Module1.SetDouble(record, key, D(parts[2]));
                    break;
                case "C":
                    Module1.SetColor(record, key, System.Drawing.Color.FromArgb((int)uint.Parse(parts[2], Invariant)));
                    break;
                case "S":
                    Module1.SetString(record, key, Regex.Unescape(parts[2]));
                    break;
                case "P":
                    for (int k = 0; k < 3; k++)
                        ((double*)(r + 88))[k] = D(parts[k + 1]);
                    break;
                case "T":
                    *(int*)(r + 148) = int.Parse(parts[1], Invariant);
                    *(float*)(r + 152) = (float)D(parts[2]);
                    r[176] = byte.Parse(parts[3], Invariant);
                    *(double*)(r + 184) = D(parts[4]);
                    break;
                case "Q":
                    PushDoubles(kind == (int)PrimitiveType.PointCloud ? r + 92 : r + 88, parts, 3);
                    break;
                case "F":
                    Module1.a((NativeGeometryHandle*)(r + 88), uint.Parse(parts[1], Invariant), uint.Parse(parts[2], Invariant), uint.Parse(parts[3], Invariant));
                    break;
                case "H":
                    if (path != null)
                        Module1.AppendPath((NativeRange*)record, (NativePathHandle*)path);
                    path = (byte*)Module1.Allocate(16u);
                    pathBlock = (int)path;
                    break;
                case "E":
                    element = (byte*)Module1.NewElement((OperationStep)int.Parse(parts[1], Invariant));
                    Module1.PushBackEntity((NativeSegmentList*)(path != null ? path : r + 88), (NativeEntityData*)element);
                    break;
                case "X":
                    PushDoubles(element + 72, parts, parts.Length - 1);
                    break;
                case "O":
                case "M":
                    for (int k = 0; k < 3; k++)
                        ((double*)(element + 88))[k] = D(parts[k + 1]);
                    *(int*)(element + (parts[0] == "O" ? 112 : 128)) = int.Parse(parts[4], Invariant);
                    break;
            }
        }
        if (path != null)
        {
            Module1.AppendPath((NativeRange*)record, (NativePathHandle*)path);
            Module1.Free((void*)pathBlock);
        }
        return record;
    }
}

/// <summary>Solbetec documents.</summary>
public static class CadDocumentReader
{
    public static ChildCollection a(string path)
    {
        return CadFileEngine.Read(path);
    }

    /// <summary>Loads the document at path into the layers of tree.</summary>
    public static void a(string path, ChildCollection tree)
    {
        CadFileEngine.ReadInto(path, tree);
    }

    public static void Write(string path, ChildCollection tree)
    {
        CadFileEngine.Write(path, tree, "SolbetecQad");
    }
}

public static partial class AutoCadExporter
{
    internal static ChildCollection a(string path, ConversionOptions options, bool limitForView)
    {
        return CadFileEngine.Read(path);
    }

    internal static void a(string path, ChildCollection tree, ConversionOptions options, DrawRenderOptions renderOptions, Format format, double textScale)
    {
        CadFileEngine.Write(path, tree, "AutoCad " + format);
    }
}

public static class LandXmlHandler
{
    public static ChildCollection a(string path, ConversionOptions options, bool limitForView)
    {
        return CadFileEngine.Read(path);
    }
}

public static class GoogleKmlHandler
{
    public static ChildCollection a(string path, ConversionOptions options, bool limitForView)
    {
        return CadFileEngine.Read(path);
    }
}

public static class SolbetecQxfHandler
{
    public static ChildCollection a(string path, ConversionOptions options, bool limitForView)
    {
        return CadFileEngine.Read(path);
    }
}

/// <summary>Solbetec geometry files (.qgf).</summary>
public static class CadGeometryFile
{
    public static void Write(string path, ChildCollection tree)
    {
        CadFileEngine.Write(path, tree, "SolbetecGeometryFile");
    }
}
