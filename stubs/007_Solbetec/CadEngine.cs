// Stand-in for the CAD system's drawing reader behind the obsolete CadDocument (QAD, QXF, DXF,
// DWG, TerraModel, shape and LandXML files): it reads none of those formats, but one plain text
// form of a drawing, whatever the file type, one item a line:
//   CAD                                  first line
//   style NAME=VALUE...                  the drawing's shared style
//   layer CODE NAME=VALUE...             a layer, with its feature code
//   entity NAME=VALUE... X,Y...          an element of the last layer, with the layer's code
// NAME is an AttributeNames member (COLOUR, VGA_INDEX, TEXT_HEIGHT, ...) or its number; a VALUE
// in double quotes is text, one with a decimal point a float, any other an int.
// Layout (x86): list 60 bytes, layer count +48, layer pointers +52, style attributes +56; entity
// 24 bytes, feature code +0, attributes +4, element count +8, elements +12, point count +16,
// points (x, y doubles) +20. Attributes: a pointer to [count][capacity] and 16-byte entries of
// key +0, kind +4 (0 int, 1 float, 2 text) and value +8 (text: a std::string pointer).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Solbetec.SharedFiles.CadLib;

internal static unsafe class CadEngine
{
    private const int ListSize = 60, EntitySize = 24;
    private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
    private static readonly Regex Token = new Regex("\"[^\"]*\"|[^\\s\"]+(\"[^\"]*\")?");

    /// <summary>The drawing in the file; null when it is missing, of unknown type or not in this form.</summary>
    internal static NativeList* Open(string path, CadLibFileTypes type)
    {
        if (type == CadLibFileTypes.Unknown || !File.Exists(path))
            return null;
        string[] lines = File.ReadAllLines(path);
        if (lines.Length == 0 || lines[0].Trim() != "CAD")
            return null;
        byte* list = (byte*)Crt.calloc(1, ListSize);
        List<int> layers = new List<int>();
        Dictionary<int, List<int>> elements = new Dictionary<int, List<int>>();
        try
        {
            try
            {
                for (int i = 1; i < lines.Length; i++)
                    ReadLine(lines[i], list, layers, elements);
            }
            finally
            {
                *(int*)(list + 48) = layers.Count;
                *(int*)(list + 52) = (int)Pointers(layers);
                foreach (int layer in layers)
                {
                    *(int*)((byte*)layer + 8) = elements[layer].Count;
                    *(int*)((byte*)layer + 12) = (int)Pointers(elements[layer]);
                }
            }
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException)
        {
            Close((NativeList*)list);
            throw new InvalidDataException("not a drawing in the stand-in's form: " + path, e);
        }
        return (NativeList*)list;
    }

    private static void ReadLine(string line, byte* list, List<int> layers, Dictionary<int, List<int>> elements)
    {
        List<string> t = new List<string>();
        foreach (Match match in Token.Matches(line))
            t.Add(match.Value);
        if (t.Count == 0 || t[0].StartsWith("#"))
            return;
        if (t[0] == "style")
            *(int*)(list + 56) = (int)Attributes(t, 1);
        else if (t[0] == "layer")
        {
            byte* layer = (byte*)Crt.calloc(1, EntitySize);
            layers.Add((int)layer);
            elements.Add((int)layer, new List<int>());
            *(int*)layer = int.Parse(t[1], Invariant);
            *(int*)(layer + 4) = (int)Attributes(t, 2);
        }
        else if (t[0] == "entity" && layers.Count > 0)
        {
            byte* layer = (byte*)layers[layers.Count - 1];
            byte* entity = (byte*)Crt.calloc(1, EntitySize);
            elements[(int)layer].Add((int)entity);
            *(int*)entity = *(int*)layer;
            List<double> points = new List<double>();
            foreach (string token in t)
            {
                string[] xy = token.Split(',');
                if (xy.Length == 2 && !token.Contains("="))
                {
                    points.Add(double.Parse(xy[0], Invariant));
                    points.Add(double.Parse(xy[1], Invariant));
                }
            }
            double* array = (double*)Crt.calloc((uint)Math.Max(1, points.Count), 8);
            for (int p = 0; p < points.Count; p++)
                array[p] = points[p];
            *(int*)(entity + 16) = points.Count / 2;
            *(int*)(entity + 20) = (int)array;
            *(int*)(entity + 4) = (int)Attributes(t, 1);
        }
        else
            throw new FormatException(line);
    }

    private static int* Pointers(List<int> pointers)
    {
        int* array = (int*)Crt.calloc((uint)Math.Max(1, pointers.Count), 4);
        for (int i = 0; i < pointers.Count; i++)
            array[i] = pointers[i];
        return array;
    }

    /// <summary>The NAME=VALUE tokens from first on, as an attribute table.</summary>
    private static byte* Attributes(List<string> tokens, int first)
    {
        List<string> pairs = tokens.GetRange(first, tokens.Count - first).FindAll(t => t.Contains("="));
        byte* table = (byte*)Crt.calloc(1, (uint)(8 + 16 * pairs.Count));
        *(int*)table = *(int*)(table + 4) = pairs.Count;
        for (int i = 0; i < pairs.Count; i++)
        {
            byte* entry = table + 8 + 16 * i;
            string name = pairs[i].Substring(0, pairs[i].IndexOf('=')), value = pairs[i].Substring(name.Length + 1);
            *(int*)entry = (int)(AttributeNames)Enum.Parse(typeof(AttributeNames), name);
            if (value.StartsWith("\""))
            {
                *(int*)(entry + 4) = 2;
                *(int*)(entry + 8) = (int)StdString.New(value.Trim('"'));
            }
            else if (value.Contains("."))
            {
                *(int*)(entry + 4) = 1;
                *(float*)(entry + 8) = float.Parse(value, Invariant);
            }
            else
                *(int*)(entry + 8) = int.Parse(value, Invariant);
        }
        return table;
    }

    private static void FreeAttributes(byte* table)
    {
        if (table == null)
            return;
        for (int i = 0; i < *(int*)table; i++)
        {
            byte* entry = table + 8 + 16 * i;
            if (*(int*)(entry + 4) == 2)
                StdString.Delete((void*)*(int*)(entry + 8));
        }
        Crt.free(table);
    }

    private static void FreeEntity(byte* entity)
    {
        for (int i = 0; i < *(int*)(entity + 8); i++)
            FreeEntity((byte*)((int*)*(int*)(entity + 12))[i]);
        Crt.free((void*)*(int*)(entity + 12));
        Crt.free((void*)*(int*)(entity + 20));
        FreeAttributes((byte*)*(int*)(entity + 4));
        Crt.free(entity);
    }

    internal static void Close(NativeList* drawing)
    {
        byte* list = (byte*)drawing;
        for (int i = 0; i < *(int*)(list + 48); i++)
            FreeEntity((byte*)((int*)*(int*)(list + 52))[i]);
        Crt.free((void*)*(int*)(list + 52));
        FreeAttributes((byte*)*(int*)(list + 56));
        Crt.free(list);
    }
}
