// Stand-in for the native QTM model engine behind GridSource (the point model that QPD data, other
// models and grids are imported into): it is no reader of real QTM files. A model is kept in a
// plain text file that it writes after every import and reads back, one item a line:
//   QTM                       first line
//   qtg FILE                  the grid that goes with the model, if any
//   import TIME FILE          an import, stamped with its time (ISO 8601)
//   X Y Z                     a point
// QPD data is read through the QPD stand-in (QpdEngine.cs). An open model is a small native block
// whose address keys the model's state here; a cursor over its points is a native block holding a
// std::vector of x, y, z doubles (+0) and the index of the next point (+12).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Solbetec.Geometry;

internal static unsafe class QtmEngine
{
    private const string Header = "QTM";
    private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
    private static readonly Dictionary<int, Model> Models = new Dictionary<int, Model>();

    private class Model
    {
        public string Path;
        public string Grid;
        public bool ReadOnly;
        public readonly List<string> Imports = new List<string>();
        public readonly List<Vertex3D> Points = new List<Vertex3D>();
    }

    /// <summary>The model in the file, or a new empty one when create is set and there is none.</summary>
    internal static NativeGridHandle2* Open(string path, bool create)
    {
        Model model = new Model { Path = path };
        if (File.Exists(path))
        {
            if (!Read(path, model))
                return null;
        }
        else if (!create)
            return null;
        else
            Save(model);
        NativeGridHandle2* handle = (NativeGridHandle2*)Crt.malloc(16);
        lock (Models)
            Models[(int)handle] = model;
        return handle;
    }

    private static bool Read(string path, Model model)
    {
        string[] lines = File.ReadAllLines(path);
        if (lines.Length == 0 || lines[0].Trim() != Header)
            return false;
        for (int i = 1; i < lines.Length; i++)
        {
            string line = lines[i].Trim();
            if (line.StartsWith("qtg "))
                model.Grid = line.Substring(4);
            else if (line.StartsWith("import "))
                model.Imports.Add(line.Substring(7));
            else if (line.Length > 0)
            {
                string[] t = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                model.Points.Add(new Vertex3D(double.Parse(t[0], Invariant), double.Parse(t[1], Invariant), double.Parse(t[2], Invariant)));
            }
        }
        return true;
    }

    private static void Save(Model model)
    {
        using (StreamWriter writer = new StreamWriter(model.Path))
        {
            writer.WriteLine(Header);
            if (model.Grid != null)
                writer.WriteLine("qtg " + model.Grid);
            foreach (string import in model.Imports)
                writer.WriteLine("import " + import);
            foreach (Vertex3D point in model.Points)
                writer.WriteLine(string.Format(Invariant, "{0:R} {1:R} {2:R}", point.X, point.Y, point.Z));
        }
    }

    private static Model Get(NativeGridHandle2* handle)
    {
        lock (Models)
        {
            Model model;
            if (!Models.TryGetValue((int)handle, out model))
                throw new InvalidOperationException("the QTM model is not open");
            return model;
        }
    }

    internal static bool IsOpen(NativeGridHandle2* handle)
    {
        lock (Models)
            return Models.ContainsKey((int)handle);
    }

    internal static bool IsEmpty(NativeGridHandle2* handle)
    {
        return Get(handle).Points.Count == 0;
    }

    internal static void SetReadOnly(NativeGridHandle2* handle, bool readOnly)
    {
        Get(handle).ReadOnly = readOnly;
    }

    internal static void SetGrid(NativeGridHandle2* handle, string grid)
    {
        Model model = Get(handle);
        model.Grid = grid;
        Save(model);
    }

    /// <summary>
    /// 1 when the point lies in the area the model's triangles cover, the convex hull of its
    /// points, and 0 when not; a model of points has no layers to tell apart.
    /// </summary>
    internal static int ContainsPoint(NativeGridHandle2* handle, double x, double y, double z, short layer)
    {
        NetTopologySuite.Geometries.GeometryFactory factory = new NetTopologySuite.Geometries.GeometryFactory();
        NetTopologySuite.Geometries.Coordinate[] points = Get(handle).Points.ConvertAll(point => new NetTopologySuite.Geometries.Coordinate(point.X, point.Y)).ToArray();
        return factory.CreateMultiPointFromCoords(points).ConvexHull().Covers(factory.CreatePoint(new NetTopologySuite.Geometries.Coordinate(x, y))) ? 1 : 0;
    }

    /// <summary>Forgets the open model; what it holds is in its file already.</summary>
    internal static void Close(NativeGridHandle2* handle)
    {
        lock (Models)
            Models.Remove((int)handle);
    }

    /// <summary>
    /// Adds the points of QPD data (of the listed systems, or all) or of another model to the
    /// model and saves it; false for a read-only model or a file in neither form.
    /// </summary>
    internal static bool Import(NativeGridHandle2* handle, string file, DateTime time, List<int> systems)
    {
        Model model = Get(handle);
        if (model.ReadOnly || !File.Exists(file))
            return false;
        List<Vertex3D> points = new List<Vertex3D>();
        Model other = new Model();
        if (Read(file, other))
            points.AddRange(other.Points);
        else
        {
            NativeSystemData* system = QpdEngine.Open(file);
            if (system == null)
                return false;
            ReadSoundings((byte*)system, systems, points);
            QpdEngine.Close(system);
        }
        return Add(handle, points, file, time);
    }

    private static void ReadSoundings(byte* system, List<int> systems, List<Vertex3D> points)
    {
        byte* modules = system + QpdEngine.ModuleTable;
        for (int i = 0; i < StdVector.Count(modules, 4); i++)
        {
            if (systems != null && !systems.Contains(i))
                continue;
            byte* blocks = (byte*)*(int*)StdVector.At(modules, i, 4) + QpdEngine.ElementTable;
            for (int j = 0; j < StdVector.Count(blocks, 4); j++)
            {
                byte* soundings = (byte*)*(int*)StdVector.At(blocks, j, 4) + QpdEngine.SoundingTable;
                for (int k = 0; k < StdVector.Count(soundings, QpdEngine.SoundingSize); k++)
                {
                    byte* s = (byte*)StdVector.At(soundings, k, QpdEngine.SoundingSize);
                    points.Add(new Vertex3D(*(double*)s, *(double*)(s + 8), *(float*)(s + 16)));
                }
            }
        }
    }

    /// <summary>Adds points taken from a file to the model, stamps the import and saves the model.</summary>
    internal static bool Add(NativeGridHandle2* handle, IEnumerable<Vertex3D> points, string file, DateTime time)
    {
        Model model = Get(handle);
        if (model.ReadOnly)
            return false;
        model.Points.AddRange(points);
        model.Imports.Add(time.ToString("s", Invariant) + " " + file);
        Save(model);
        return true;
    }

    internal static NativeVertexCursor* OpenCursor(NativeGridHandle2* handle)
    {
        byte* cursor = (byte*)Crt.calloc(1, 16);
        double* point = stackalloc double[3];
        foreach (Vertex3D vertex in Get(handle).Points)
        {
            point[0] = vertex.X;
            point[1] = vertex.Y;
            point[2] = vertex.Z;
            StdVector.Insert(cursor, StdVector.Count(cursor, 24), point, 24);
        }
        return (NativeVertexCursor*)cursor;
    }

    /// <summary>The cursor's next point; false past the last.</summary>
    internal static bool Next(NativeVertexCursor* cursor, out Vertex3D point)
    {
        int* next = (int*)((byte*)cursor + 12);
        point = Vertex3D.Empty;
        if (*next >= StdVector.Count(cursor, 24))
            return false;
        double* p = (double*)StdVector.At(cursor, (*next)++, 24);
        point = new Vertex3D(p[0], p[1], p[2]);
        return true;
    }
}
