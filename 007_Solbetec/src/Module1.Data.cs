// The native entry points that open and close QPD data, QTM models and CAD drawings, which the
// wrappers' Open members need and the first commit does not name; their work is the engine
// stand-ins' (stubs/007_Solbetec/QpdEngine.cs, QtmEngine.cs, CadEngine.cs).
using System;
using System.Collections.Generic;
using Solbetec.Geometry;
using Solbetec.SharedFiles.CadLib;

internal unsafe partial class Module1
{
    internal static NativeSystemData* OpenSystem(string fileName) => QpdEngine.Open(fileName);

    internal static void CloseSystem(NativeSystemData* system) => QpdEngine.Close(system);

    internal static NativeGridHandle2* OpenModel(string fileName, bool create) => QtmEngine.Open(fileName, create);

    internal static void SetModelGrid(NativeGridHandle2* model, string gridFileName) => QtmEngine.SetGrid(model, gridFileName);

    internal static bool ImportIntoModel(NativeGridHandle2* model, string fileName, DateTime time, List<int> systems) => QtmEngine.Import(model, fileName, time, systems);

    internal static bool AddToModel(NativeGridHandle2* model, IEnumerable<Vertex3D> points, string fileName, DateTime time) => QtmEngine.Add(model, points, fileName, time);

    internal static NativeVertexCursor* OpenCursor(NativeGridHandle2* model) => QtmEngine.OpenCursor(model);

    internal static bool NextPoint(NativeVertexCursor* cursor, out Vertex3D point) => QtmEngine.Next(cursor, out point);

    internal static NativeList* OpenDrawing(string fileName, CadLibFileTypes fileType) => CadEngine.Open(fileName, fileType);

    internal static void CloseDrawing(NativeList* drawing) => CadEngine.Close(drawing);
}
