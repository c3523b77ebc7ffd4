// The native entry points that open and close QPD data, QTM models and CAD drawings, which the
// wrappers' Open members need and the first commit does not name; their work is the engine
// stand-ins' (stubs/007_Solbetec/QpdEngine.cs, QtmEngine.cs, CadEngine.cs).
internal unsafe partial class Module1
{
    internal static NativeSystemData* OpenSystem(string fileName) => QpdEngine.Open(fileName);

    internal static void CloseSystem(NativeSystemData* system) => QpdEngine.Close(system);
}
