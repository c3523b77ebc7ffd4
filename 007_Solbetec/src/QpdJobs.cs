// Members of the QPD data, QTM model and CAD classes that the first commit calls and does not
// hold. The ones that only keep managed or native state are written here; reading QPD data, QTM
// models and CAD drawings is the native engine's work, which the engine stand-ins do
// (stubs/007_Solbetec/).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Solbetec.Geometry;
using Solbetec.SharedFiles.CadLib;

public unsafe partial class NativeSystemHandle
{
    internal void Attach(NativeSystemData* system, bool owner)
    {
        ReleaseUnmanagedResources();
        data = system;
        isOwner = owner;
    }

    private void ReleaseUnmanagedResources()
    {
        if (data != null && isOwner)
            Module1.CloseSystem(data);
        data = null;
    }
}

public unsafe partial class BathymetrySession
{
    /// <summary>Closes what was open, then opens the QPD data in the file; false when it can't.</summary>
    public bool Open(string fileName)
    {
        Close();
        NativeSystemData* system = Module1.OpenSystem(fileName);
        if (system == null)
            return false;
        NativeSystem.Attach(system, true);
        sessionName = fileName;
        isOpen = true;
        return true;
    }

    /// <summary>
    /// The bathymetric systems of the data by number, the index that GetSystemType takes. Their
    /// pointers are 4-byte entries at +300; a system's name is the std::string at its start.
    /// </summary>
    public Dictionary<int, string> GetSystemNames()
    {
        Dictionary<int, string> names = new Dictionary<int, string>();
        int* table = (int*)((byte*)NativeSystem.GetPointer() + 300);
        for (int i = 0; i < (table[1] - table[0]) >> 2; i++)
        {
            ModuleRecord* module = Module1.GetModuleRecord(NativeSystem.GetPointer(), i);
            if (module != null)
                names.Add(i, StdString.Get(module));
        }
        return names;
    }
}

public unsafe partial class AuditLogReader
{
    /// <summary>
    /// One 96-byte audit record: the action +0, the start and end times +8 and +24 (day number
    /// +4 and seconds +8 in each, see Module1.ToUnixSeconds), the user +40 and the comment +64.
    /// </summary>
    private static AuditEntry ReadEntry(int address)
    {
        byte* record = (byte*)address;
        return new AuditEntry((AuditEntry.AuditAction)(*(int*)record),
            FromSeconds(Module1.ToUnixSeconds((OleDate*)(record + 8))),
            FromSeconds(Module1.ToUnixSeconds((OleDate*)(record + 24))),
            StdString.Get(record + 40), StdString.Get(record + 64));
    }

    internal static DateTime FromSeconds(double seconds)
    {
        return new DateTime(1970, 1, 1).AddSeconds(seconds);
    }
}

public partial class LinkCollection
{
    private unsafe partial class LinkEnumerator
    {
        private void PrepareIteration()
        {
            _surfaceIndex = -1;
            _soundingIndex = -1;
            _dimensionIndex = -1;
        }

        private bool StartIteration()
        {
            return FindFirstSurface();
        }

        /// <summary>
        /// Steps to the next sounding of the surface's blocks (dimensions) whose group is linked to
        /// the surface, then to the next surface.
        /// </summary>
        private bool MoveToNextSounding()
        {
            while (true)
            {
                if (_dimension != null && ++_soundingIndex < SoundingCount(_dimension))
                    return true;
                if (FindNextDimension())
                    continue;
                if (!FindNextSurface())
                    return false;
                _dimensionIndex = -1;
            }
        }

        /// <summary>A block: its group +0, time +8, standard deviation +24, soundings +72.</summary>
        private bool FindNextDimension()
        {
            int* elements = (int*)((byte*)_inputGrid + ElementTableOffset);
            List<int> links = _includeSurfaces[SurveyType(_inputGrid)];
            while (++_dimensionIndex < (elements[1] - elements[0]) >> 2)
            {
                ElementBlock* block = (ElementBlock*)((int*)elements[0])[_dimensionIndex];
                if (links.Contains(*(int*)block))
                {
                    _dimension = block;
                    _soundingIndex = -1;
                    return true;
                }
            }
            _dimension = null;
            return false;
        }

        private static int SoundingCount(ElementBlock* block)
        {
            int* soundings = (int*)((byte*)block + 72);
            return (soundings[1] - soundings[0]) / 24;
        }

        /// <summary>A sounding: x and y as doubles, z as a float, then its flags.</summary>
        private void ReadSounding()
        {
            byte* sounding = (byte*)*(int*)((byte*)_dimension + 72) + _soundingIndex * 24;
            TrackPoint point = new TrackPoint();
            point.Position = new Vertex3D(*(double*)sounding, *(double*)(sounding + 8), *(float*)(sounding + 16));
            point.SingleBeamFlags = *(int*)(sounding + 20);
            point.GroupID = (uint)*(int*)_dimension;
            point.DataTime = AuditLogReader.FromSeconds(Module1.ToUnixSeconds((OleDate*)((byte*)_dimension + 8)));
            point.StandardDeviation = *(double*)((byte*)_dimension + 24);
            point.Area = new PointRecord { Position = point.Position, Flags = *(uint*)(sounding + 20), Index = _soundingIndex };
            _sounding = point;
        }
    }
}

public partial class LinkLoader
{
    public override bool MoveNext()
    {
        if (_atStart)
        {
            Restart();
            _atStart = false;
        }
        if (_enumerator == null || !_enumerator.MoveNext())
            return false;
        _position = ((PointRecord)_enumerator.Current).Position;
        return true;
    }
}

public partial class PointSourceReader
{
    public override bool MoveNext()
    {
        if (_dirty || _enumerator == null)
        {
            Restart();
            _dirty = false;
        }
        if (!_active || _enumerator == null || !_enumerator.MoveNext())
            return false;
        _current = ((VertexRecord)_enumerator.Current).Position;
        return true;
    }
}

public unsafe partial class PatchEnumerable
{
    private partial class PatchEnumerator
    {
        private BathymetrySession session;
        private Dictionary<int, List<int>> groups;
        private Entity boundary;
        private bool includeProjection;
        private bool started;
        private bool finished;
        private uint moduleIndex;
        private uint blockIndex;
        private uint groupIndex;
        private uint recordIndex;
        private PointRecord record;
        private ModuleRecord* currentModule;
        private ElementBlock* currentHeader;
        private ElementBlock* currentBlock;
        private Projection* projection;

        public object Current
        {
            get { return record; }
        }

        public bool MoveNext()
        {
            if (finished)
                return false;
            if (!started)
            {
                started = true;
                if (includeProjection && projection == null)
                    projection = (Projection*)Module1.AllocateObject(224);
                if (!TryFindFirst() || !TryAdvanceElement())
                {
                    finished = true;
                    return false;
                }
            }
            else if (!TryAdvance())
            {
                finished = true;
                return false;
            }
            return true;
        }

        /// <summary>Steps to the next point, inside the boundary when there is one.</summary>
        private bool TryAdvanceElement()
        {
            do
            {
                if (currentBlock == null ? !TryAdvanceBlock() : !TryAdvanceRecord())
                    return false;
                ElementBlock* block = currentBlock;
                byte* sounding = (byte*)*(int*)((byte*)block + 72) + recordIndex * 24;
                record = new PointRecord();
                record.Position = new Vertex3D(*(double*)sounding, *(double*)(sounding + 8), *(float*)(sounding + 16));
                record.Flags = *(uint*)(sounding + 20);
                record.Index = (int)recordIndex;
            }
            while (boundary != null && !PolygonTest.Contains(record.Position, boundary, true));
            return true;
        }

        /// <summary>
        /// Steps to the next block of the module that holds points and whose group (+0) is the
        /// group's transducer, taking the module's transducers in their order, then to the next
        /// module.
        /// </summary>
        private bool TryAdvanceBlock()
        {
            while (true)
            {
                List<int> transducers = groups[*(int*)((byte*)currentModule + 44)];
                int* elements = (int*)((byte*)currentModule + 80);
                for (; groupIndex < (uint)transducers.Count; groupIndex++, blockIndex = 0u)
                {
                    while (blockIndex < (uint)((elements[1] - elements[0]) >> 2))
                    {
                        ElementBlock* block = (ElementBlock*)((int*)elements[0])[blockIndex++];
                        int* soundings = (int*)((byte*)block + 72);
                        if (*(int*)block == transducers[(int)groupIndex] && soundings[1] > soundings[0])
                        {
                            currentBlock = block;
                            recordIndex = 0u;
                            return true;
                        }
                    }
                }
                groupIndex = 0u;
                if (!TryFindNext())
                {
                    currentBlock = null;
                    return false;
                }
            }
        }

        private void ReleaseNativeState()
        {
            if (projection != null)
            {
                Module1.DeleteObject(projection);
                projection = null;
            }
        }
    }
}

public unsafe partial class NativeHandleHolder
{
    public NativeHandleHolder()
    {
    }

    internal NativeHandleHolder(NativeGridHandle2* handle)
    {
        m_pHandle = handle;
    }
}

public unsafe partial class GridSource
{
    /// <summary>Opens the QTM model in the file; false when there is none.</summary>
    public bool Open(string fileName)
    {
        return Attach(fileName, Module1.OpenModel(fileName, false));
    }

    /// <summary>Opens the QTM model that imports go into, a new one when the file has none.</summary>
    public bool Import(string qtmFileName)
    {
        return Attach(qtmFileName, Module1.OpenModel(qtmFileName, true));
    }

    /// <summary>As Import(qtmFileName), with the grid that goes with the model.</summary>
    public bool Import(string qtmFileName, string qtgFileName)
    {
        if (!Import(qtmFileName))
            return false;
        Module1.SetModelGrid(Handle.GetHandle(), qtgFileName);
        return true;
    }

    private bool Attach(string fileName, NativeGridHandle2* model)
    {
        if (model == null)
            return false;
        ReleaseHandle();
        Handle = new NativeHandleHolder(model);
        m_strFilePath = fileName;
        return true;
    }
}

public partial class QtmImporter
{
    /// <summary>Imports QPD data, a grid or another model into the model, stamped with the time.</summary>
    public static unsafe bool Import(GridSource source, string fileName, DateTime time)
    {
        if (Path.GetExtension(fileName) == ".qtg")
            return QtgReader.DoImport(source, fileName, time);
        return Module1.ImportIntoModel(source.Handle.GetHandle(), fileName, time, null);
    }
}

public partial class PointImporter
{
    public static unsafe bool DoImport(GridSource model, string fileName)
    {
        return Module1.ImportIntoModel(model.Handle.GetHandle(), fileName, DateTime.Now, null);
    }

    /// <summary>
    /// Imports the points of the reference systems only. How the model's grid is made (at import,
    /// or an existing one) is the engine's matter; its stand-in keeps points only.
    /// </summary>
    public static unsafe bool DoImportAsReference(GridSource model, string fileName, List<int> referenceData, bool generateAtImport, bool useExistingQtg, uint option)
    {
        return Module1.ImportIntoModel(model.Handle.GetHandle(), fileName, DateTime.Now, referenceData);
    }
}

public partial class QtgReader
{
    public static bool DoImport(GridSource model, string fileName)
    {
        return DoImport(model, fileName, DateTime.Now);
    }

    /// <summary>Imports the centres of a sounding grid's filled cells (first layer) at their means.</summary>
    internal static unsafe bool DoImport(GridSource model, string fileName, DateTime time)
    {
        using (GridSampler grid = new GridSampler(fileName) { RemoveNaNValues = true })
            return grid.Sample(0, Solbetec.SharedFiles.SoundingGrid.SoundingGridAttribute.Mean) && Module1.AddToModel(model.Handle.GetHandle(), new List<Vertex3D>(grid), fileName, time);
    }
}

public partial class QtmFileImporter
{
    public static unsafe bool DoImport(GridSource model, string fileName)
    {
        return Module1.ImportIntoModel(model.Handle.GetHandle(), fileName, DateTime.Now, null);
    }
}

public partial class VertexRingEnumerable
{
    private unsafe partial class RingEnumerator
    {
        private ContourSet m_Contour;
        private Entity m_Area;

        public RingEnumerator(string filePath)
        {
            m_strFilePath = filePath;
            m_iIndex = -1;
        }

        public RingEnumerator(string filePath, ContourSet contour)
            : this(filePath)
        {
            m_Contour = contour;
        }

        /// <summary>
        /// Opens the model on the first call; steps to its next point, inside the contour when
        /// there is one.
        /// </summary>
        public virtual bool MoveNext()
        {
            if (m_pCursor == null)
            {
                m_Source = new GridSource();
                if (!m_Source.Open(m_strFilePath))
                    return false;
                m_pCursor = Module1.OpenCursor(m_Source.Handle.GetHandle());
                if (m_Contour != null)
                    m_Area = new Entity(m_Contour.GetVertices());
            }
            Vertex3D point;
            while (Module1.NextPoint(m_pCursor, out point))
            {
                m_iIndex++;
                if (m_Area != null && !PolygonTest.Contains(point, m_Area, true))
                    continue;
                m_Current = new VertexRecord();
                m_Current.Position = point;
                m_Current.GridPosition = point;
                m_Current.Index = m_iIndex;
                return true;
            }
            return false;
        }

        private void ReleaseCursor()
        {
            if (m_pCursor != null)
            {
                Module1.DisposeBufferedState(m_pCursor);
                Module1.DeleteObject(m_pCursor);
                m_pCursor = null;
            }
            if (m_Source != null)
            {
                m_Source.ReleaseHandle();
                m_Source = null;
            }
        }
    }
}

public partial class CadDocument
{
    private readonly EntityIndex m_entities = new EntityIndex();

    /// <summary>The features added to the document, by feature code.</summary>
    public EntityIndex Entities
    {
        get { return m_entities; }
    }

    /// <summary>Opens the drawing in the file as the given type; false when it can't be read.</summary>
    public unsafe bool Open(string fileName, CadLibFileTypes fileType)
    {
        NativeList* drawing = Module1.OpenDrawing(fileName, fileType);
        if (drawing == null)
            return false;
        NativeHandle.Attach(drawing);
        m_szFileName = fileName;
        return true;
    }

    public bool Reopen(string fileName)
    {
        return Open(fileName);
    }

    public void AddEntity(int featCode, TextEntity feat)
    {
        Add(featCode, feat);
    }

    public void AddEntity(int featCode, ShapeEntity feat)
    {
        Add(featCode, feat);
    }

    public void AddEntity(int featCode, Entity feat)
    {
        Add(featCode, feat);
    }

    private void Add(int featCode, CadEntity feat)
    {
        List<CadEntity> features;
        if (!m_entities.TryGetValue(featCode, out features))
        {
            features = new List<CadEntity>();
            m_entities.Add(featCode, features);
        }
        features.Add(feat);
    }
}

public unsafe partial class NativeHandle
{
    internal void Attach(NativeList* drawing)
    {
        Destroy();
        m_pNativeList = drawing;
    }

    private void Destroy()
    {
        if (m_pNativeList != null)
        {
            Module1.CloseDrawing(m_pNativeList);
            m_pNativeList = null;
        }
    }
}

/// <summary>
/// The entity pointers of a native list: their count +48 and the array of them +52.
/// </summary>
internal unsafe partial class NativeArrayEnumerator
{
    public virtual object Current
    {
        get { return UnusedRecord.ToObject((void*)((int*)*(int*)((byte*)list + 52))[position]); }
    }
}

internal unsafe partial class EntityEnumerator
{
    public EntityEnumerator(NativeList* list, List<int> featCodes)
    {
        m_pList = list;
        _FeatCodes = featCodes;
        nLayer = -1;
        nElement = -1;
    }

    /// <summary>The walk's state is the list's layer table: their count +48 and pointers +52.</summary>
    private bool Begin()
    {
        if (*(int*)((byte*)m_pList + 48) == 0)
            return false;
        m_state = (NativeEnumState*)((byte*)m_pList + 48);
        nLayer = 0;
        nElement = -1;
        return true;
    }

    private bool Advance()
    {
        pCurr = Step(m_pList, ref nLayer, ref nElement);
        return pCurr != null;
    }

    /// <summary>The element after the current one, layer by layer (elements +12, their count +8).</summary>
    internal static NativeEntity* Step(NativeList* list, ref int layer, ref int element)
    {
        int* layers = (int*)((byte*)list + 48);
        for (; layer < layers[0]; layer++, element = -1)
        {
            byte* current = (byte*)((int*)layers[1])[layer];
            if (++element < *(int*)(current + 8))
                return (NativeEntity*)((int*)*(int*)(current + 12))[element];
        }
        return null;
    }
}

internal unsafe partial class FilteredEntityEnumerator
{
    public FilteredEntityEnumerator(NativeList* list, List<int> featCodes)
    {
        m_pList = list;
        _FeatCodes = featCodes;
        nLayer = -1;
        nElement = -1;
    }

    private bool Begin()
    {
        if (*(int*)((byte*)m_pList + 48) == 0)
            return false;
        m_iterator = (NativeRecordIterator*)((byte*)m_pList + 48);
        nLayer = 0;
        nElement = -1;
        return true;
    }

    /// <summary>Steps to the next element whose feature code (+0) is one of the codes.</summary>
    private bool Advance()
    {
        do
            pCurr = EntityEnumerator.Step(m_pList, ref nLayer, ref nElement);
        while (pCurr != null && !_FeatCodes.Contains(*(int*)pCurr));
        return pCurr != null;
    }
}

public unsafe partial class AttributeResolver
{
    /// <summary>The entity's own attribute, boxed by its kind: int, float or text.</summary>
    private static bool TryGetAttribute(NativeEntity* entity, int key, out object value)
    {
        NativeAttributeBlock* attributes = (NativeAttributeBlock*)((byte*)entity + 4);
        value = null;
        void* stored = Module1.GetAttribute(attributes, key);
        if (stored == null)
            return false;
        switch (Module1.AttributeKind(attributes, key))
        {
            case 0:
                value = *Module1.AsInt(stored);
                break;
            case 1:
                value = *Module1.AsFloat(stored);
                break;
            default:
                value = StdString.Get((void*)*(int*)stored);
                break;
        }
        return true;
    }
}

public partial class SoundingGridBinComparer
{
    /// <summary>Orders bins by their index.</summary>
    public int Compare(SoundingGridBin x, SoundingGridBin y)
    {
        return x.Index.CompareTo(y.Index);
    }
}
