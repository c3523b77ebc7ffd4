/*
 * Gathers helpers around native CAD objects. Wrapper properties read and write fields at fixed
 * byte offsets inside native records. Small owner classes hand unmanaged memory back on Dispose.
 * DrawSegments overloads wrap a Bitmap or Graphics in a BitmapTarget and forward to the
 * RenderTarget2 overload. A converter checks a source file, renames the target to .qgf and writes
 * the loaded tree. Settings classes write a type tag and version before their fields and read them
 * back in the same order, and every native accessor assumes its pointer stays valid for the whole
 * access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Solbetec.Cad;
using Solbetec.Canvas;
using Solbetec.Geometry;
using System.IO;

public class LabelFormatter2
{
    /// <summary>
    /// Replaces #S with the integer y, #N with the display name of record z, #O with the absolute
    /// value of w and #o with w keeping its sign, in that order and in current-culture number
    /// format. Tokens are matched case-sensitively, so #O and #o stay distinct. For example, "P-#S
    /// (#O)" with y = 3 and w = -12.5 gives "P-3 (12.5)". A pattern with none of the tokens comes
    /// back unchanged.
    /// </summary>
    private static string FormatName(string x, RecordBase z, int y, double w)
    {
        string s = x;
        if (x.IndexOf("#S") != -1)
        {
            int i = y;
            s = x.Replace("#S", i.ToString());
        }
        // The display name is looked up only when #N is present, so z is not touched for patterns
        // without it.
        if (s.IndexOf("#N") != -1)
        {
            s = s.Replace("#N", RecordAttributes.GetDisplayName(z));
        }
        if (s.IndexOf("#O") != -1)
        {
            double d = Math.Abs(w);
            s = s.Replace("#O", d.ToString());
        }
        if (s.IndexOf("#o") != -1)
        {
            double d = w;
            s = s.Replace("#o", d.ToString());
        }
        return s;
    }
}

/// <summary>
/// Owns one native LayoutEntry pointer. Entry returns the same pointer that Dispose later passes to
/// Module1.c.
/// </summary>
public class NativeHandleOwner : IDisposable
{
    private unsafe LayoutEntry* _entry;

    private unsafe void FreeEntry()
    {
        Module1.c((void*)_entry);
    }

    public unsafe LayoutEntry* Entry
    {
        get
        {
            return _entry;
        }
    }

    #region IDisposable Members

    [HandleProcessCorruptedStateExceptions]
    protected virtual unsafe void Dispose13(bool disposing)
    {
        // Both branches end in the same Module1.c call on _entry, one directly and one through
        // FreeEntry. The field is not cleared afterwards, so Entry still returns the old address.
        if (disposing)
            Module1.c((void*)_entry);
        else
            FreeEntry();
    }

    public void Dispose()
    {
        Dispose13(true);
        GC.SuppressFinalize(this);
    }

    #endregion
}

public class IntegerList : System.Collections.Generic.List<int>
{
    public IntegerList()
    {
    }

    /// <summary>
    /// Writes a comma before every element, so the text starts with a comma, and writes -1 as the
    /// letter b. For example, [4, -1, 9] gives ",4,b,9", and an empty list gives an empty string.
    /// </summary>
    public override string ToString()
    {
        string str;
        str = string.Empty;
        foreach (int current in this)
        {
            str = str + ',';
            if (current == -1)
                str = str + 'b';
            else
                str = str + current;
        }
        return str;
    }
}

/// <summary>
/// Bundles a render target, nine numeric values and appearance overrides. The colors start as
/// Color.Empty and the size as -1 until they are set.
/// </summary>
public class LineDrawParameters
{
    private RenderTarget2 _target;
    private double _value1;
    private double _value2;
    private double _value3;
    private double _value4;
    private double _value5;
    private double _value6;
    private double _value7;
    private double _value8;
    private double _value9;
    private Color _primaryColor;
    private Color _secondaryColor;
    private float _size;
    private double _extra;

    public LineDrawParameters(RenderTarget2 target,
    double value1, double value2, double value3, double value4,
    double value5, double value6, double value7, double value8, double value9) {
        _target = target;
        _value1 = value1;
        _value2 = value2;
        _value3 = value3;
        _value4 = value4;
        _value5 = value5;
        _value6 = value6;
        _value7 = value7;
        _value8 = value8;
        _value9 = value9;
        this.ResetAppearance();
    }
    /// <summary>
    /// The eight-value form stores value4 in both the fourth and fifth slots and shifts the later
    /// values up by one. This matches the eight-value DrawSegments overloads, which pass d twice.
    /// </summary>
    public LineDrawParameters(RenderTarget2 target,
double value1, double value2, double value3, double value4,
double value5, double value6, double value7, double value8) {
        _target = target;
        _value1 = value1;
        _value2 = value2;
        _value3 = value3;
        _value4 = value4;
        _value5 = value4;
        _value6 = value5;
        _value7 = value6;
        _value8 = value7;
        _value9 = value8;
        this.ResetAppearance();
    }
    /// <summary>
    /// Restores the colors to Color.Empty and the size to -1. Both constructors call this, so a new
    /// object always starts from these values.
    /// </summary>
    public void ResetAppearance()
    {
        _primaryColor = Color.Empty;
        _secondaryColor = Color.Empty;
        _size = -1f;
    }

    public RenderTarget2 Target {
        get {
            return _target;
        }
        set {
            _target = value;
        }
    }

    public double Value1
    {
        get {
            return _value1;
        }
        set {
            _value1 = value;
        }
    }

    public Color PrimaryColor
    {
        get {
            return _primaryColor;
        }
        set {
            _primaryColor = value;
        }
    }

    public float Size
    {
        get {
            return _size;
        }
        set {
            _size = value;
        }
    }
}

public static partial class PolylineRenderer
{
    /// <summary>
    /// The eight-value overloads pass d twice, so d fills the fourth and fifth slots of the
    /// nine-value call and e through h move to slots six through nine.
    /// </summary>
    public static void DrawSegments(RenderTarget2 x, NativeObject y, double a, double b, double c, double d, double e, double f, double g, double h, Solbetec.Cad.DrawRenderOptions z)
    {
        PolylineRenderer.DrawSegments(x, y, a, b, c, d, d, e, f, g, h, z);
    }
    public static void DrawSegments(System.Drawing.Graphics x, NativeObject y, double a, double b, double c, double d, double e, double f, double g, double h, Solbetec.Cad.DrawRenderOptions z)
    {
        PolylineRenderer.DrawSegments(x, y, a, b, c, d, d, e, f, g, h, z);
    }
    /// <summary>
    /// Builds a BitmapTarget from the values in the sixth and seventh slots (f and g here), draws
    /// through the RenderTarget2 overload, then disposes the wrapper.
    /// </summary>
    public static void DrawSegments(System.Drawing.Bitmap x, NativeObject y, double a, double b, double c, double d, double e, double f, double g, double h, double i, Solbetec.Cad.DrawRenderOptions z)
    {
        BitmapTarget x2 = new BitmapTarget(x, f, g);
        PolylineRenderer.DrawSegments((RenderTarget2)x2, y, a, b, c, d, e, f, g, h, i, z);
        if (x2 != null)
            ((System.IDisposable)x2).Dispose();
    }
    /// <summary>
    /// Here e and f build the target because, once d is repeated, they occupy the same sixth and
    /// seventh slots that f and g fill in the nine-value form.
    /// </summary>
    public static void DrawSegments(System.Drawing.Bitmap x, NativeObject y, double a, double b, double c, double d, double e, double f, double g, double h, Solbetec.Cad.DrawRenderOptions z)
    {
        BitmapTarget x2 = new BitmapTarget(x, e, f);
        PolylineRenderer.DrawSegments((RenderTarget2)x2, y, a, b, c, d, d, e, f, g, h, z);
        if (x2 != null)
            ((System.IDisposable)x2).Dispose();
    }
}

internal class NativeResourceBase
{
    public NativeResourceBase()
    {
    }

    /// <summary>
    /// A single static flag shared by every subclass; it starts as true.
    /// </summary>
    public static bool IsEnabled = true;
}

internal class DisposableList : System.IDisposable
{
    /// <summary>
    /// Accepts any object, but only entries that implement IDisposable are disposed.
    /// </summary>
    internal readonly System.Collections.Generic.LinkedList<object> disposables = new System.Collections.Generic.LinkedList<object>();

    public DisposableList()
    {
    }

    /// <summary>
    /// Disposes entries in list order and silently skips the rest. The list is not emptied, so a
    /// second Dispose reaches the same items again.
    /// </summary>
    private void DisposeAll()
    {
        foreach (object item in this.disposables)
        {
            System.IDisposable current = item as System.IDisposable;
            if (current != null)
                current.Dispose();
        }
    }

    protected virtual void Dispose14(bool x)
    {
        if (x)
            this.DisposeAll();
    }

    public void Dispose()
    {
        this.Dispose14(true);
        System.GC.SuppressFinalize(this);
    }

    public class PendingTask
    {
        public PendingTask()
        {
        }
    }

    public class PendingItem
    {
        public PendingItem()
        {
        }
    }
}

internal class NativeSbyteBuffer : NativeResourceBase, System.IDisposable
{
    private unsafe sbyte* _buffer;

    private unsafe void FreeBuffer()
    {
        Module1.b((void*)_buffer);
    }

    #region IDisposable Members

    [HandleProcessCorruptedStateExceptions]
    protected virtual unsafe void Dispose15(bool disposing)
    {
        // Both branches pass _buffer to Module1.b, one directly and one through FreeBuffer. The
        // pointer is left as it was afterwards.
        if (disposing)
            Module1.b((void*)_buffer);
        else
            FreeBuffer();
    }

    public void Dispose()
    {
        Dispose15(true);
        GC.SuppressFinalize(this);
    }

    #endregion
}

internal class NativeUnicodeString : NativeResourceBase, System.IDisposable
{
    /// <summary>
    /// Copies text into unmanaged memory as null-terminated UTF-16 and stores its address in
    /// *target. That address is valid only until Dispose frees it. A null text gives IntPtr.Zero,
    /// so *target becomes null.
    /// </summary>
    public unsafe NativeUnicodeString(char** target, string text)
    {
        System.IntPtr intPtr;
        intPtr = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(text);
        _handle = intPtr;
        *target = (char*)_handle.ToPointer();
    }

    private void FreeString()
    {
        // The handle is zeroed after freeing, so further calls, including a repeated Dispose, do
        // nothing.
        if (_handle != System.IntPtr.Zero)
        {
            System.Runtime.InteropServices.Marshal.FreeHGlobal(_handle);
            _handle = System.IntPtr.Zero;
        }
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose16(bool x)
    {
        if (x)
            this.FreeString();
        else
            this.FreeString();
    }

    public void Dispose()
    {
        this.Dispose16(true);
        System.GC.SuppressFinalize(this);
    }

    private System.IntPtr _handle;
}

public partial class StyledLine : NativeObject
{
    public unsafe NativeLineHandle2* NativeLine
    {
        get
        {
            return (NativeLineHandle2*)nativePointer;
        }
    }

    /// <summary>
    /// Passes the native field at byte offset 200 to Module1.b and reads the result as a 32-bit
    /// ARGB value. FillColor does the same at offset 228.
    /// </summary>
    public unsafe Color LineColor
    {
        get
        {
            Color result;
            result = Color.FromArgb((int)Module1.b((NativeHeader*)((byte*)nativePointer + 200)));
            return result;
        }
    }

    public unsafe Color FillColor
    {
        get
        {
            Color result;
            result = Color.FromArgb((int)Module1.b((NativeHeader*)((byte*)nativePointer + 228)));
            return result;
        }
    }

    /// <summary>
    /// The double at byte offset 248 is read and written in place, so a set reaches the native
    /// object immediately with no managed copy.
    /// </summary>
    public unsafe double LineWidth
    {
        get
        {
            double result;
            result = *(double*)((byte*)nativePointer + 248);
            return result;
        }
        set
        {
            *(double*)((byte*)nativePointer + 248) = value;
        }
    }

    /// <summary>
    /// Casts the int at offset 256 straight to LineStyle, so a number outside the enum comes
    /// through unchanged.
    /// </summary>
    public unsafe Solbetec.Canvas.LineStyle LineStyle
    {
        get
        {
            Solbetec.Canvas.LineStyle result;
            result = (Solbetec.Canvas.LineStyle)(*(int*)((byte*)nativePointer + 256));
            return result;
        }
        set
        {
            *(int*)((byte*)nativePointer + 256) = (int)value;
        }
    }

    public NativeVertexTable Vertices
    {
        get {
            return cig;
        }
    }
}

public class VertexFeature : NativeObject
{
    public unsafe VertexFeature(NativeFeatureHandle* handle, NativeObject.NoOwnershipTag tag)
: base((NativeHandle*)handle, tag) {}

    public unsafe VertexFeature(NativeFeatureHandle* handle) : base((NativeHandle*)handle) {}

    public unsafe NativeFeatureHandle* NativeFeature
    {
        get {
            return (NativeFeatureHandle*)nativePointer;
        }
    }

    /// <summary>
    /// Position is two doubles in the native record: X at byte offset 184 and Y at 192.
    /// </summary>
    public unsafe Vertex Position
    {
        get {
            NativeHandle* handle = nativePointer;
            Vertex value;
            value = new Vertex(*(double*)((byte*)handle + 184), *(double*)((byte*)handle + 192));
            return value;
        }
        // Writes X and then Y directly into the native record; nothing is cached on the managed
        // side.
        set {
            NativeSlot2* pointer;
            double y;
            pointer = (NativeSlot2*)((byte*)nativePointer + 184);
            double x = value.X;
            y = value.Y;
            *(double*)pointer = x;
            *(double*)((byte*)pointer + 8) = y;
        }
    }
}

public class MeshFeature : NativeObject
{
    public unsafe MeshFeature(NativePointHandle* x, NativeObject.NoOwnershipTag z) : base((NativeHandle*)x, z) {}

    public unsafe MeshFeature(NativePointHandle* x) : base((NativeHandle*)x) {}

    /// <summary>
    /// The native block at offset 24 holds a begin and an end address, read as ints at +0 and +4.
    /// Their byte distance divided by 24, the size of three doubles, is the point count. For
    /// example, begin 1000 and end 1072 give 3 points.
    /// </summary>
    public unsafe int PointCount {
        get {
            NativeIndexRange* range = (NativeIndexRange*)((byte*)nativePointer + 24);
            return (*(int*)((byte*)range + 4) - *(int*)range) / 24;
        }
    }

    /// <summary>
    /// Uses the same begin/end scheme at offset 36 with 12-byte entries. For example, a 120-byte
    /// span gives 10 triangles.
    /// </summary>
    public unsafe int TriangleCount {
        get {
            IndexStorage* storage = (IndexStorage*)((byte*)nativePointer + 36);
            return (*(int*)((byte*)storage + 4) - *(int*)storage) / 12;
        }
    }

    /// <summary>
    /// Locates point i at the begin address plus i × 24 and reads X, Y and Z from the next three
    /// doubles. i is not checked, so callers must keep it between 0 and PointCount − 1.
    /// </summary>
    public unsafe Vertex3D GetPoint(int i)
{
        NativeRecord* record = (NativeRecord*)(i * 24 + *(int*)((byte*)nativePointer + 24));

        return new Vertex3D(*(double*)record,
        *(double*)((byte*)record + 8), *(double*)((byte*)record + 16));
    }

    public unsafe NativePointHandle* native {
        get {
            return (NativePointHandle*)nativePointer;
        }
    }
}

/// <summary>
/// The Size values in these StructLayout attributes fix each struct at the byte size of its native
/// counterpart, 24 and 32 bytes here, so the two layouts must stay in step.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 24), System.Runtime.CompilerServices.NativeCppClass]
[System.Runtime.CompilerServices.UnsafeValueType]
internal struct NativeBlock2
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 32), System.Runtime.CompilerServices.NativeCppClass]
    [System.CLSCompliant(false)]
    [System.Runtime.CompilerServices.UnsafeValueType]
    public struct NativeVector
    {
        [System.Runtime.CompilerServices.SpecialName]
        public static unsafe void Assign(NativeBlock2.NativeVector* x, NativeBlock2.NativeVector* z)
{
            Module1.a(x, z);
}
        [System.Runtime.CompilerServices.SpecialName]
        public static unsafe void Destroy(NativeBlock2.NativeVector* x)
{
            Module1.a((NativeBufferInternal*)x, true, (uint)0u);
        }
    }
}

[System.Runtime.CompilerServices.NativeCppClass]
internal struct NativeRecord2
{
    /// <summary>
    /// Assign has an empty body, so copying through it leaves x unchanged.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe void Assign(NativeRecord2* x, NativeRecord2* z)
{
    }
}

[System.Runtime.CompilerServices.NativeCppClass]
internal struct NativeLink
{
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe void Assign(NativeLink* x, NativeLink* z)
{
    }
}

public class CadFileConverter
{
    private string _source;
    private string _target;
    private string _sourceExtension;

    /// <summary>
    /// Throws unless Initialize has already been called. The flag is the static
    /// Module1.IsInitialized2, so one call enables every later converter.
    /// </summary>
    public CadFileConverter(string source, string target, string sourceExtension)
    {
        if (!Module1.IsInitialized2)
        {
            throw new System.Exception("Call CadFileConverter::Initialize first");
        }
        else
        {
            _source = source;
            _target = target;
            _sourceExtension = sourceExtension;
        }
    }

    /// <summary>
    /// Returns true or throws: FileNotFoundException when the source is missing, ArgumentException
    /// for an unknown extension, and NotImplementedException for any recognized format not listed
    /// in the switch.
    /// </summary>
    private bool ValidateSource()
    {
        FileInfo fi = new FileInfo(_source);
        if (fi.Exists)
        {
            switch (CadFormatDetector.FormatFromExtension(_source))
            {
                case CadFileFormats.Unknown: throw new ArgumentException(string.Format("Unknown file type \"{0}\"", _source));
                case CadFileFormats.Terramodel:
                case CadFileFormats.AutoCadDXF:
                case CadFileFormats.AutoCadDWG:
                case CadFileFormats.EsriShape:
                case CadFileFormats.SOLBETECQxf: case CadFileFormats.LandXML:
                case CadFileFormats.GoogleKML: case CadFileFormats.SolbetecGeometryFile:
                case CadFileFormats.SolbetecQad: return true;
            }
            throw new NotImplementedException("Conversion for this type is not implemented");
        }
        else
            throw new FileNotFoundException(string.Format("Could not find the source file \"{0}\"", this._source));
    }

    /// <summary>Lets converters be made from now on.</summary>
    public static void Initialize()
    {
        Module1.IsInitialized2 = true;
    }

    /// <summary>
    /// Reads the source (a Solbetec document, or a CAD file by its format) and writes it to the
    /// target as .qgf.
    /// </summary>
    public void Convert()
    {
        // Validation runs before PrepareTarget, so a bad source throws before any existing target
        // file is deleted.
        ValidateSource();
        PrepareTarget();
        CadFileFormats format = CadFormatDetector.FormatFromExtension(_source);
        // Solbetec geometry and Qad files load as documents. Every other accepted format goes
        // through the format loader with default ConversionOptions.
        ChildCollection tree = format == CadFileFormats.SolbetecGeometryFile || format == CadFileFormats.SolbetecQad
            ? CadFileLoader.LoadDocument(_source)
            : CadFileLoader.LoadByFormat(_source, format, new ConversionOptions());
        // A loader that returns no tree is reported with the same exception as an unsupported
        // format.
        if (tree == null)
            throw new NotImplementedException("Conversion for this type is not implemented");
        CadGeometryFile.Write(_target, tree);
        tree.Dispose();
    }

    /// <summary>
    /// Holds the constructor's path until Convert runs, and the path with its extension changed to
    /// .qgf afterwards.
    /// </summary>
    public string Target
    {
        get { return _target; }
    }

    /// <summary>
    /// Changes the target extension to .qgf; for example, out/site.dxf becomes out/site.qgf. The
    /// rewritten path is compared with the source as text, ignoring case, so source a.qgf with
    /// target A.dxf throws. Otherwise any existing file at the new path is deleted first.
    /// </summary>
    private bool PrepareTarget()
    {
        string extension = Path.ChangeExtension(this._target, "qgf");
        this._target = extension;
        if (!extension.Equals(this._source, StringComparison.CurrentCultureIgnoreCase))
        {
            if (new FileInfo(this._target).Exists)
                File.Delete(this._target);
            return true;
        }
        else
            throw new ArgumentException("Target file is the same as source file");
    }
}

public class CadConverterSettings
{
    public CadConverterSettings()
    {}
}

public static partial class SegmentRenderer
{
    /// <summary>
    /// Follows the same forwarding scheme as PolylineRenderer, without draw options. Eight-value
    /// calls repeat d, and each Bitmap or Graphics is wrapped in a BitmapTarget that is disposed
    /// after drawing.
    /// </summary>
    public static void DrawSegments(RenderTarget2 x, NativeObject y, double a, double b, double c, double d, double e, double f, double g, double h)
    {
        SegmentRenderer.DrawSegments(x, y, a, b, c, d, d, e, f, g, h);
    }
    /// <summary>
    /// With nine values the wrapper is built from f and g. The eight-value forms use e and f, which
    /// land in the same slots once d is repeated.
    /// </summary>
    public static void DrawSegments(System.Drawing.Graphics x, NativeObject y, double a, double b, double c, double d, double e, double f, double g, double h, double i)
    {
        BitmapTarget x2 = new BitmapTarget(x, f, g);
        SegmentRenderer.DrawSegments((RenderTarget2)x2, y, a, b, c, d, e, f, g, h, i);
        if (x2 != null)
            ((System.IDisposable)x2).Dispose();
    }
    public static void DrawSegments(System.Drawing.Graphics x, NativeObject y, double a, double b, double c, double d, double e, double f, double g, double h)
    {
        BitmapTarget x2 = new BitmapTarget(x, e, f);
        SegmentRenderer.DrawSegments((RenderTarget2)x2, y, a, b, c, d, d, e, f, g, h);
        if (x2 != null)
            ((System.IDisposable)x2).Dispose();
    }
    public static void DrawSegments(System.Drawing.Bitmap x, NativeObject y, double a, double b, double c, double d, double e, double f, double g, double h, double i)
    {
        BitmapTarget x2 = new BitmapTarget(x, f, g);
        SegmentRenderer.DrawSegments((RenderTarget2)x2, y, a, b, c, d, e, f, g, h, i);
        if (x2 != null)
            ((System.IDisposable)x2).Dispose();
    }
    public static void DrawSegments(System.Drawing.Bitmap x, NativeObject y, double a, double b, double c, double d, double e, double f, double g, double h)
    {
        BitmapTarget x2 = new BitmapTarget(x, e, f);
        SegmentRenderer.DrawSegments((RenderTarget2)x2, y, a, b, c, d, d, e, f, g, h);
        if (x2 != null)
            ((System.IDisposable)x2).Dispose();
    }
}

public class FileDescriptorFactory
{
    /// <summary>
    /// Fills a descriptor from the file system: the file name as Description, x exactly as passed
    /// as SourceName, plus the size, last write time and creation time. FileInfo.Length throws
    /// FileNotFoundException when x names no existing file.
    /// </summary>
    public static FileDescriptor Create(string x, string z, ConversionOptions a) {
        FileDescriptor ad = new FileDescriptor();
        FileInfo fileInfo = new FileInfo(x);
        ad.Description = fileInfo.Name;

        ad.SourceName = x;
        ad.FileSize = fileInfo.Length;

        DateTime fileTime;
        DateTime lastWriteTime = fileInfo.LastWriteTime;
        ad.FileTime = lastWriteTime;
        fileTime = fileInfo.CreationTime;
        ad.FileCreationTime = fileTime;
        return ad;
    }
}

public partial class NativeLayerAccessor : System.IDisposable
{
    private unsafe FilterHandle* _filter;

    /// <summary>
    /// Reads the int at byte offset 84 of the filter as a record address and wraps it in a new
    /// RecordBase. Each get creates a new wrapper, so two reads return distinct objects over the
    /// same native record.
    /// </summary>
    public unsafe RecordBase Record
    {
        get
        {
            return new RecordBase((BindingSet*)*(int*)((byte*)_filter + 84));
        }
    }

    #region IDisposable Members

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose18(bool disposing)
    {
        if (disposing)
            this.a();
        else
            this.a();
    }

    public void Dispose()
    {
        Dispose18(true);
        GC.SuppressFinalize(this);
    }

    #endregion
}

[System.Obsolete("Solbetec.Cad.TextLabel is deprecated. Use Solbetec.Cad.Point from now on")]
public class TextLabel : RecordBase
{
    /// <summary>
    /// The first constructor passes an owner record to the base class along with the native label;
    /// the second passes the label alone.
    /// </summary>
    public unsafe TextLabel(NativeTextLabel* label, RecordBase owner)
: base((BindingSet*)label, owner) {}

    public unsafe TextLabel(NativeTextLabel* label) : base((BindingSet*)label) {}

    /// <summary>
    /// Allocates sizeof(NativeTextLabel) bytes through Module1.Allocate, passes that block through
    /// Module1.a and wraps the result.
    /// </summary>
    public unsafe TextLabel() : this(Module1.a((NativeTextLabel*)Module1.Allocate((uint)sizeof(NativeTextLabel)))) {}

    public unsafe NativeTextLabel* NativeLabel
    {
        get {
            return (NativeTextLabel*)nativeHandle;
        }
    }

    /// <summary>
    /// Accept has an empty body, so visitors passed to a TextLabel see nothing.
    /// </summary>
    public override void Accept(GeometryVisitor visitor) {}

    /// <summary>
    /// Position is three doubles at byte offsets 88, 96 and 104. SetPosition below writes the same
    /// three fields.
    /// </summary>
    public unsafe Vertex3D Position
    {
        get
        {
            BindingSet* handle = nativeHandle;
            Vertex3D value;
            value = new Vertex3D(*(double*)((byte*)handle + 88), *(double*)((byte*)handle + 96), *(double*)((byte*)handle + 104));
            return value;
        }
        set {
            NativeRecord* pointer;
            double z;
            double y;
            pointer = (NativeRecord*)((byte*)nativeHandle + 88);
            double x = value.X;
            y = value.Y;
            z = value.Z;
            *(double*)pointer = x;
            *(double*)((byte*)pointer + 8) = y;
            *(double*)((byte*)pointer + 16) = z;
        }
    }

    /// <summary>
    /// Text is an auto-property stored only in managed memory; it is never read from or written to
    /// the native label.
    /// </summary>
    public string Text {
        get;
        set;
    }

    /// <summary>
    /// The remaining properties map fixed native offsets in place: Operation is an int at 148, Size
    /// a float at 152, Flag one byte at 176, and Angle a double at 184.
    /// </summary>
    public unsafe OperationCode Operation
    {
        get
        {
            OperationCode result;
            result = (OperationCode)(*(int*)((byte*)nativeHandle + 148));
            return result;
        }
        set
        {
            *(int*)((byte*)nativeHandle + 148) = (int)value;
        }
    }

    public unsafe float Size
    {
        get
        {
            float result;
            result = *(float*)((byte*)nativeHandle + 152);
            return result;
        }
        set
        {
            *(float*)((byte*)nativeHandle + 152) = value;
        }
    }

    public unsafe bool Flag
    {
        get
        {
            bool result;
            // Any nonzero byte reads as true, while the setter writes a one-byte bool.
            result = *(byte*)((byte*)nativeHandle + 176) != 0;
            return result;
        }
        set
        {
            *(bool*)((byte*)nativeHandle + 176) = value;
        }
    }

    public unsafe double Angle
    {
        get
        {
            double result;
            result = *(double*)((byte*)nativeHandle + 184);
            return result;
        }
        set
        {
            *(double*)((byte*)nativeHandle + 184) = value;
        }
    }

    public unsafe void SetPosition(Vertex3D position)
    {
        NativeRecord* pointer = (NativeRecord*)((byte*)nativeHandle + 88);
        double x = position.X;
        double y = position.Y;
        double z = position.Z;
        *(double*)pointer = x;
        *(double*)((byte*)pointer + 8) = y;
        *(double*)((byte*)pointer + 16) = z;
    }
}

public class TextLabelFactory
{
    public TextLabelFactory() {}
}

public class GeometryVisitor2 : GeometryVisitor
{
    private ElementVisitor _elementVisitor;

    /// <summary>Passes every element of the areas' paths and the lines to elementVisitor.</summary>
    public GeometryVisitor2(ElementVisitor elementVisitor)
    {
        _elementVisitor = elementVisitor;
    }

    /// <summary>
    /// Visits each path of the area in enumeration order, handing every one the same element
    /// visitor.
    /// </summary>
    public override void VisitArea(ArrayRange p)
    {
        foreach (PathNode current in p)
        {
            ((NativeCollection)current).Accept(this._elementVisitor);
        }
    }

    public override void VisitLine(LineGeometry y)
    {
        y.Geometry.Accept(this._elementVisitor);
    }
}

public partial class Mesh : System.ICloneable, System.IDisposable
{
    public struct GridIndex {
            public int X;
            public int Y;
            public int Z;

            public GridIndex(int x, int y, int z) {
                X = x;
                Y = y;
                Z = z;
            }
        }

    public struct BoundingBox : IEquatable<Mesh.BoundingBox>
    {
        public double MinX;
        public double MinY;
        public double MaxX;
        public double MaxY;

        /// <summary>
        /// Compares all four bounds with exact ==, so boxes that differ only by rounding are
        /// unequal, and a NaN bound never matches.
        /// </summary>
        public bool Equals(Mesh.BoundingBox compare) {
            return MinX == compare.MinX && this.MinY == compare.MinY &&
                MaxX == compare.MaxX && MaxY == compare.MaxY;
        }
    }

    private unsafe NativeGeometryHandle* nativeHandle;

    public unsafe NativeGeometryHandle* Handle
    {
        get
        {
            return nativeHandle;
        }
    }

    public unsafe void Compact()
    {
        Module1.cjh(nativeHandle);
    }

    /// <summary>
    /// Passes both native handles to Module1.a. source must not be null, because its handle field
    /// is read directly.
    /// </summary>
    public unsafe void CopyFrom(Mesh source)
    {
        Module1.a(nativeHandle, source.nativeHandle);
    }

    #region IDisposable Members

    [HandleProcessCorruptedStateExceptions]
protected virtual void Dispose19(bool disposing)
    {
        if (disposing)
            this.a();
        else
            this.a();
    }

    public void Dispose()
    {
        Dispose19(true);
        GC.SuppressFinalize(this);
    }

    #endregion
}

public class CadDocumentLoader : System.IDisposable
{
    private string _path;
    private ChildCollection _document;

    /// <summary>
    /// Reads the document through CadDocumentReader.a during construction. Document returns that
    /// result without reading the file again.
    /// </summary>
    public CadDocumentLoader(string path)
    {
        this._path = path;
        _document = CadDocumentReader.a(path);
    }

    /// <summary>
    /// Replaces _document with a fresh read of the same path.
    /// </summary>
    private void Reload()
    {
        _document = CadDocumentReader.a(_path);
    }

    public ChildCollection Document
    {
        get { return _document; }
    }

    #region IDisposable Members

    /// <summary>
    /// Dispose17 has an empty body, so disposing the loader releases nothing, Document included.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose17(bool disposing)
    {
    }

    public void Dispose()
    {
        Dispose17(true);
        GC.SuppressFinalize(this);
    }

    #endregion
}

public class CadDocumentOptions
{
    public CadDocumentOptions() {}
}

public static class GeometryTypes
{
    public class TaggedVertex
    {
        public Vertex Vertex;
        public double Weight;

        public TaggedVertex() {}
    }
}

[System.Runtime.CompilerServices.NativeCppClass]
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
internal struct NativeSlot3
{
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe void Destroy(NativeSlot3* b) {}
}

public static class PolygonSplitter
{
    /// <summary>
    /// Hands the polygon and the mesh's native handle to Module1.a and returns its list of vertex
    /// lists. mesh must not be null, because its Handle is read.
    /// </summary>
    public static unsafe List<List<Vertex>> Split(List<Vertex> polygon, Mesh mesh)
    {
        return Module1.a(polygon, mesh.Handle);
    }
}

[System.Runtime.CompilerServices.NativeCppClass]
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 12)]
internal struct NativeIndexBlock
{
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe void Assign(NativeIndexBlock* x, NativeIndexBlock* z)
{
        Module1.b((NativeIndexRange*)x, (NativeIndexRange*)z);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe void Destroy(NativeIndexBlock* x)
{
        Module1.b((NativeIndexRange*)x);
    }
}

[System.Runtime.CompilerServices.NativeCppClass]
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 12)]
internal struct NativeCoordinate
{
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe void Assign(NativeCoordinate* x, NativeCoordinate* z)
{
        Module1.b((HandleRecord*)x, (HandleRecord*)z);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe void Destroy(NativeCoordinate* x)
{
        Module1.c((HandleRecord*)x);
    }
}

[System.Runtime.CompilerServices.NativeCppClass]
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 12)]
internal struct NativeVector3
{
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe void Assign(NativeVector3* x, NativeVector3* z)
{
        Module1.b((HandleRecord*)x, (HandleRecord*)z);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe void Destroy(NativeVector3* x)
{
        Module1.c((HandleRecord*)x);
    }
}

public partial class CadLayerSession : IDisposable
{
    private Mesh _mesh;
    private CadLayer _layer;
    private unsafe NativeOperation* _operation;

    /// <summary>
    /// All three fields start null, and nothing in the constructor allocates them.
    /// </summary>
    public unsafe CadLayerSession()
    {
        _mesh = null;
        _layer = null;
        _operation = null;
    }

    #region IDisposable Members

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose20(bool disposing)
    {
        if (disposing)
            this.a();
        else
            this.a();
    }

    public void Dispose()
    {
        Dispose20(true);
        GC.SuppressFinalize(this);
    }

    #endregion
}

namespace Solbetec.Cad
{
    // Used for serialization
    public class DrawRenderOptions : ICloneable, IDisposable
    {
        public enum SpotSoundingLabelType
        {
            Normal,
            Signed,
            Hydrographic
        };

        // Used for serialization
        private double _soundingAngle;
        private int _soundingNumberOfDecimals;
        private SpotSoundingLabelType _soundingLabelType;

        /// <summary>
        /// The defaults are angle 0, one decimal and the Hydrographic label type. Deserialize
        /// overwrites all three when the tag matches.
        /// </summary>
        public DrawRenderOptions()
        {
            _soundingAngle = 0;
            _soundingNumberOfDecimals = 1;
            _soundingLabelType = SpotSoundingLabelType.Hydrographic;

        }

        private void ReleaseManaged()
        {
        }

        private void ReleaseUnmanaged()
        {
        }

        /// <summary>
        /// Copies every field of source, giving the same result as Clone but into an existing
        /// object. source must not be null.
        /// </summary>
        public void Copy(DrawRenderOptions source)
        {
            _soundingAngle = source._soundingAngle;
            _soundingNumberOfDecimals = source._soundingNumberOfDecimals;
            _soundingLabelType = source._soundingLabelType;
        }

        public double SoundingAngle
        {
            get { return _soundingAngle; }
            set { _soundingAngle = value; }
        }
        public int SoundingNumberOfDecimals
        {
            get { return _soundingNumberOfDecimals; }
            set { _soundingNumberOfDecimals = value; }
        }
        public SpotSoundingLabelType SoundingLabelType
        {
            get { return _soundingLabelType; }
            set { _soundingLabelType = value; }
        }

        /// <summary>
        /// Written right after the tag. Deserialize reads it back and then reads the three fields
        /// in the order Serialize writes them.
        /// </summary>
        private static int CurrentVersion = 1;
        public void Serialize(BinaryWriter writer)
        {
            writer.Write("CadDrawRenderOptions");
            writer.Write(CurrentVersion);

            writer.Write(_soundingAngle);
            writer.Write(_soundingNumberOfDecimals);
            writer.Write((Int32)_soundingLabelType);
        }
        /// <summary>
        /// On a tag mismatch this returns false with the reader already past the tag string. The
        /// label-type int is cast without a range check, so an unknown number is stored as is.
        /// </summary>
        public bool Deserialize(BinaryReader reader)
        {
            string str = reader.ReadString();
            if (str.Equals("CadDrawRenderOptions"))
            {
                int version = reader.ReadInt32();

                _soundingAngle = reader.ReadDouble();
                _soundingNumberOfDecimals = reader.ReadInt32();
                _soundingLabelType = (SpotSoundingLabelType)reader.ReadInt32();
                return true;
            }
            return false;
        }

        #region ICloneable Members

        /// <summary>
        /// MemberwiseClone is enough here because every field is a value type, so the clone shares
        /// no state with the original.
        /// </summary>
        public virtual Object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Both release hooks have empty bodies, so Dispose does nothing beyond suppressing
        /// finalization.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                this.ReleaseManaged();
            else
                this.ReleaseUnmanaged();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}

namespace Solbetec.Cad.Utility
{
    public class CadValueOperationSettings : IDisposable
    {
        private string _fileName;
        private int _layerId;

        /// <summary>
        /// The file name starts empty and the layer id at -1 until they are set.
        /// </summary>
        public CadValueOperationSettings()
        {
            _fileName = string.Empty;
            _layerId = -1;
        }

        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }
        public int LayerId
        {
            get { return _layerId; }
            set { _layerId = value; }
        }

        #region IDisposable Members

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
