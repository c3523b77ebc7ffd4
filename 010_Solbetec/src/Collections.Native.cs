/*
 * Wraps native CAD data as .NET lists: vertex vectors, record groups, geometry lists, area paths
 * and vertex tables. Each vector is reached by adding a fixed byte offset to a native handle and
 * is read as a pair of 32-bit addresses, begin then end. NativeVertices indexes, inserts, searches
 * and copies 16-byte Vertex and 24-byte Vertex3D elements, while Module1 allocates and inserts or
 * erases slots. Each enumerator keeps a natively allocated 4-byte cursor and an atStart flag,
 * starts on the first element and steps by the element size until the cursor equals the end
 * address.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Solbetec.Cad;
using Solbetec.Geometry;

/// <summary>
/// Vertex vectors (16-byte Vertex, 24-byte Vertex3D) and the enumerators' 4-byte cursors, which
/// the list wrappers share.
/// </summary>
internal static unsafe class NativeVertices
{
    internal static Vertex Get(void* vector, int index)
    {
        // Valid indices are 0 to Count-1; for a vector of 3 vertices, index 3 throws
        // ArgumentOutOfRangeException before any memory is read.
        if (index < 0 || index >= StdVector.Count(vector, 16))
            throw new ArgumentOutOfRangeException("index");
        // The vector's first 4 bytes hold the address of element 0, so element k lies k times 16
        // bytes past it; for example k = 3 starts 48 bytes in, with X and Y as two consecutive
        // doubles.
        double* slot = (double*)(*(int*)vector + index * 16);
        return new Vertex(slot[0], slot[1]);
    }

    internal static Vertex3D Get3D(void* vector, int index)
    {
        if (index < 0 || index >= StdVector.Count(vector, 24))
            throw new ArgumentOutOfRangeException("index");
        // Same layout as Get with 24-byte elements and X, Y, Z as three doubles; index 2 starts 48
        // bytes past element 0.
        double* slot = (double*)(*(int*)vector + index * 24);
        return new Vertex3D(slot[0], slot[1], slot[2]);
    }

    internal static void Insert(void* vector, int index, Vertex value)
    {
        // InsertSlot opens room for one element of the given byte size at index and returns its
        // address; this method then fills in the doubles.
        double* slot = (double*)Module1.InsertSlot(vector, index, 16u);
        slot[0] = value.X;
        slot[1] = value.Y;
    }

    internal static void Insert(void* vector, int index, Vertex3D value)
    {
        double* slot = (double*)Module1.InsertSlot(vector, index, 24u);
        slot[0] = value.X;
        slot[1] = value.Y;
        slot[2] = value.Z;
    }

    internal static int IndexOf(void* vector, Vertex value)
    {
        // A linear search that returns the first equal vertex by Vertex.Equals, so later
        // duplicates are never reported; -1 means absent.
        int count = StdVector.Count(vector, 16);
        for (int k = 0; k < count; k++)
        {
            if (Get(vector, k).Equals(value))
                return k;
        }
        return -1;
    }

    internal static int IndexOf(void* vector, Vertex3D value)
    {
        int count = StdVector.Count(vector, 24);
        for (int k = 0; k < count; k++)
        {
            if (Get3D(vector, k).Equals(value))
                return k;
        }
        return -1;
    }

    internal static bool Remove(void* vector, int index, uint elementSize)
    {
        // The index normally comes straight from IndexOf, so a value that is not found (-1)
        // returns false and leaves the vector untouched.
        if (index < 0)
            return false;
        Module1.EraseSlot(vector, index, elementSize);
        return true;
    }

    internal static void CopyTo(void* vector, Vertex[] array, int index)
    {
        // The count is re-read on every step, and the target array must have room from index
        // onward; otherwise the array write throws.
        for (int k = 0; k < StdVector.Count(vector, 16); k++)
            array[index + k] = Get(vector, k);
    }

    internal static void CopyTo(void* vector, Vertex3D[] array, int index)
    {
        for (int k = 0; k < StdVector.Count(vector, 24); k++)
            array[index + k] = Get3D(vector, k);
    }

    /// <summary>The 16-byte vertex that a cursor points to.</summary>
    internal static Vertex At(int* cursor)
    {
        // The cursor holds an element address, not an index, so the two doubles are read from that
        // address directly.
        double* slot = (double*)*cursor;
        return new Vertex(slot[0], slot[1]);
    }

    /// <summary>The enumerators' rewind: the cursor on the vector's first element, before the first step.</summary>
    internal static void Reset(int* cursor, ref bool atStart, void* vector)
    {
        *cursor = *(int*)vector;
        // Setting atStart makes the first MoveNext report the element the cursor already points to
        // instead of stepping past it.
        atStart = true;
    }

    /// <summary>The enumerators' step: stay on the first element, then advance; false at the end.</summary>
    internal static bool MoveNext(int* cursor, ref bool atStart, void* vector, int elementSize)
    {
        // The vector's second word is its end address. With two 16-byte elements at begin B, the
        // first call stays at B and returns true, the second moves to B+16 (true), and the third
        // to B+32 (false). Later calls stay at the end. An empty vector has begin equal to end, so
        // the first call already returns false.
        if (atStart)
            atStart = false;
        else if (*cursor != ((int*)vector)[1])
            *cursor += elementSize;
        return *cursor != ((int*)vector)[1];
    }
}

public partial class ChildCollection
{
    /// <summary>
    /// Creates a new native group record and passes its pointer to the constructor that wraps an
    /// existing record.
    /// </summary>
    public unsafe ChildCollection()
        : this((DataSlice*)Module1.NewRecord(PrimitiveType.Group))
    {
    }

    private unsafe void* Children
    {
        // The group's children are a vector of 4-byte record pointers at byte 88 of the native
        // record.
        get { return (byte*)nativeHandle + 88; }
    }

    public virtual unsafe RecordBase this[int index]
    {
        // Each get builds a wrapper from the stored pointer, passing this group as the second
        // argument.
        get { return FromNative((BindingSet*)Module1.PointerAt(Children, index), this); }
        set
        {
            // The setter goes through RemoveAt, so the replaced child's native record is destroyed
            // before the new one takes its index.
            RemoveAt(index);
            Insert(index, value);
        }
    }

    public virtual unsafe int IndexOf(RecordBase value)
    {
        // Matching is by native pointer, so only the very record that value wraps is found, never
        // an equal copy.
        return Module1.IndexOfPointer(Children, value.native);
    }

    /// <summary>
    /// Stores the result of value.a(this) as a 4-byte pointer in a new slot at index.
    /// </summary>
    public virtual unsafe void Insert(int index, RecordBase value)
    {
        *(int*)Module1.InsertSlot(Children, index, 4u) = (int)value.a(this);
    }

    /// <summary>Takes the record out of the group; its wrapper owns it from then on.</summary>
    public virtual unsafe bool Remove(RecordBase value)
    {
        // Unlike RemoveAt, this only unlinks the record and does not destroy it; false when value
        // is not a child.
        int index = IndexOf(value);
        if (index < 0)
            return false;
        Module1.EraseSlot(Children, index, 4u);
        value.a(value);
        return true;
    }

    /// <summary>Takes the record out of the group and frees it.</summary>
    public virtual unsafe void RemoveAt(int index)
    {
        // The pointer is read before EraseSlot shifts the remaining slots down, and the record it
        // names is destroyed afterwards.
        BindingSet* record = (BindingSet*)Module1.PointerAt(Children, index);
        Module1.EraseSlot(Children, index, 4u);
        Module1.DestroyRecord(record);
    }

    public virtual void CopyTo(RecordBase[] array, int index)
    {
        // Walks the children with the enumerator, so the array must have room for every child from
        // index onward.
        foreach (RecordBase child in this)
            array[index++] = child;
    }

    public partial class ChildEnumerator
    {
        /// <summary>
        /// A natively allocated 4-byte cell that holds the address of the current slot in the child
        /// vector.
        /// </summary>
        private unsafe NativeChildCursor* cursor;
        private ChildCollection owner;
        private bool atStart;

        public unsafe ChildEnumerator(ChildCollection owner)
        {
            this.owner = owner;
            this.cursor = (NativeChildCursor*)Module1.Allocate(4u);
            Reset();
        }

        public virtual unsafe bool MoveNext()
        {
            // Steps 4 bytes at a time, one child pointer per slot.
            return NativeVertices.MoveNext((int*)cursor, ref atStart, owner.Children, 4);
        }

        public virtual unsafe RecordBase Current
        {
            // Two dereferences: the cursor cell yields the slot address, and the slot yields the
            // record pointer.
            get { return FromNative((BindingSet*)*(int*)*(int*)cursor, owner); }
        }

        object IEnumerator.Current
        {
            get { return Current; }
        }

        public virtual unsafe void Reset()
        {
            NativeVertices.Reset((int*)cursor, ref atStart, owner.Children);
        }
    }
}

public partial class LineGeometry
{
    /// <summary>
    /// cgo lists the geometry vector at byte 88 of the line record; both native constructors set
    /// it.
    /// </summary>
    private NativeCollection cgo;

    public unsafe LineGeometry(NativeLineData* data, RecordBase dependency)
        : base((BindingSet*)data, dependency)
    {
        cgo = new NativeCollection((NativeListHandle*)((byte*)data + 88));
    }

    public unsafe LineGeometry(NativeLineData* data)
        : base((BindingSet*)data)
    {
        cgo = new NativeCollection((NativeListHandle*)((byte*)data + 88));
    }

    public unsafe LineGeometry()
        : this((NativeLineData*)Module1.NewRecord(PrimitiveType.Line))
    {
    }

    /// <summary>A line of one 3D polyline through the vertices.</summary>
    public LineGeometry(IEnumerable<Vertex3D> vertices)
        : this()
    {
        // All vertices go into one new Vertex3D buffer that is added as a single child, so the
        // line gets exactly one polyline. An empty sequence still adds an empty buffer.
        Vertex3DBuffer polyline = new Vertex3DBuffer();
        foreach (Vertex3D vertex in vertices)
            polyline.Add(vertex);
        AddChild(polyline);
    }
}

public partial class NativeCollection
{
    /// <summary>
    /// A vector of 4-byte geometry element pointers.
    /// </summary>
    private unsafe NativeListHandle* nativeList;

    public virtual unsafe GeometryBase this[int index]
    {
        get { return GeometryBase.FromNative((NativeEntityData*)Module1.PointerAt(nativeList, index)); }
        set
        {
            // The old element is destroyed by RemoveAt before the new one is inserted at the same
            // index.
            RemoveAt(index);
            Insert(index, value);
        }
    }

    public virtual unsafe int IndexOf(GeometryBase value)
    {
        // Matching is by native pointer, as in ChildCollection.IndexOf.
        return Module1.IndexOfPointer(nativeList, value.native);
    }

    public virtual unsafe void Insert(int index, GeometryBase value)
    {
        *(int*)Module1.InsertSlot(nativeList, index, 4u) = (int)value.DetachNative();
    }

    /// <summary>Takes the element out of the list and frees it.</summary>
    public virtual unsafe bool Remove(GeometryBase value)
    {
        // Goes through RemoveAt, so here the element is destroyed, not just unlinked as in
        // ChildCollection.Remove.
        int index = IndexOf(value);
        if (index < 0)
            return false;
        RemoveAt(index);
        return true;
    }

    public virtual unsafe void RemoveAt(int index)
    {
        // The pointer is read before the slot is erased so that the element can still be destroyed
        // afterwards.
        NativeEntityData* element = (NativeEntityData*)Module1.PointerAt(nativeList, index);
        Module1.EraseSlot(nativeList, index, 4u);
        Module1.DestroyElement(element);
    }

    public virtual void CopyTo(GeometryBase[] array, int index)
    {
        foreach (GeometryBase element in this)
            array[index++] = element;
    }

    public partial class NativeEnumerator
    {
        private unsafe NativeItemCursor* cursor;
        private NativeCollection owner;
        private bool atStart;

        public unsafe NativeEnumerator(NativeCollection owner)
        {
            this.owner = owner;
            this.cursor = (NativeItemCursor*)Module1.Allocate(4u);
            Reset();
        }

        public virtual unsafe bool MoveNext()
        {
            // Steps 4 bytes per slot, one element pointer each.
            return NativeVertices.MoveNext((int*)cursor, ref atStart, owner.nativeList, 4);
        }

        public virtual unsafe GeometryBase Current
        {
            // The cursor cell gives the slot address, and the slot gives the element pointer.
            get { return GeometryBase.FromNative((NativeEntityData*)*(int*)*(int*)cursor); }
        }

        object IEnumerator.Current
        {
            get { return Current; }
        }

        public virtual unsafe void Reset()
        {
            NativeVertices.Reset((int*)cursor, ref atStart, owner.nativeList);
        }
    }
}

public partial class PathNode
{
    private unsafe NativePathHandle* pathHandle;
    /// <summary>
    /// True only for a path made by the parameterless constructor; views of an area's paths keep it
    /// false.
    /// </summary>
    private bool ownsNative;

    /// <summary>A view of a path that an area holds.</summary>
    public unsafe PathNode(NativePathHandle* path)
        : base((NativeListHandle*)path)
    {
        pathHandle = path;
        ownsNative = false;
    }

    /// <summary>A new, empty path, until ArrayRange.Add takes it in.</summary>
    public unsafe PathNode()
        : this((NativePathHandle*)Module1.Allocate(16u))
    {
        // This runs after the chained constructor has set the flag to false, so a new path ends up
        // true.
        ownsNative = true;
    }

    public virtual object Clone()
    {
        // A shallow copy: the clone shares pathHandle and the ownsNative flag with this node.
        return MemberwiseClone();
    }
}

public partial class ArrayRange : IList<PathNode>
{
    public unsafe ArrayRange()
        : this((NativeRange*)Module1.NewRecord(PrimitiveType.Area))
    {
    }

    public virtual unsafe PathNode this[int index]
    {
        // Each get makes a new non-owning PathNode over the path data held with the index-th node
        // that PathNodeAt returns; the setter always throws.
        get { return new PathNode((NativePathHandle*)(Module1.PathNodeAt(native, index) + 2)); }
        set { throw new NotSupportedException(); }
    }

    /// <summary>Appends the path, taking over its elements.</summary>
    public virtual unsafe void Add(PathNode value)
    {
        // The native path is detached from the node, appended to the area and its memory freed,
        // then the node is attached to null, so it no longer reaches those elements.
        NativePathHandle* path = value.Detach();
        Module1.AppendPath(native, path);
        Module1.Free(path);
        value.Attach(null);
    }

    public virtual void Insert(int index, PathNode value)
    {
        throw new NotSupportedException();
    }

    public virtual bool Remove(PathNode value)
    {
        // Always returns false and leaves the area unchanged; RemoveAt is the only way shown to
        // drop a path.
        return false;
    }

    /// <summary>Drops the index-th path and its elements.</summary>
    public virtual unsafe void RemoveAt(int index)
    {
        // The path's elements are destroyed while the node can still be found at index, and only
        // then is the node unlinked.
        Module1.DestroyPath((NativePathHandle*)(Module1.PathNodeAt(native, index) + 2));
        Module1.UnlinkPath(native, index);
    }

    public virtual void CopyTo(PathNode[] array, int index)
    {
        foreach (PathNode path in this)
            array[index++] = path;
    }

    public partial class ItemCursor : IEnumerator<PathNode>
    {
        private unsafe NativeRangeCursor* cursor;
        private ArrayRange owner;
        private bool atStart;

        public unsafe ItemCursor(ArrayRange owner)
        {
            this.owner = owner;
            this.cursor = (NativeRangeCursor*)Module1.Allocate(4u);
            Reset();
        }

        private unsafe int Head
        {
            // The area record keeps the head of its path chain at byte 92; the cursor walks the
            // chain until it comes back to that address.
            get { return *(int*)((byte*)owner.native + 92); }
        }

        public virtual unsafe bool MoveNext()
        {
            // Unlike NativeVertices.MoveNext, this follows a link: the cursor takes the first word
            // stored at the current node's address.
            if (atStart)
                atStart = false;
            else if (*(int*)cursor != Head)
                *(int*)cursor = *(int*)*(int*)cursor;
            return *(int*)cursor != Head;
        }

        object IEnumerator.Current
        {
            get { return Current; }
        }

        public virtual unsafe void Reset()
        {
            // Head is passed as if it were a vector, so the cursor starts at the first word stored
            // at Head. If that word is Head itself, the chain is empty and the first MoveNext
            // returns false.
            NativeVertices.Reset((int*)cursor, ref atStart, (void*)Head);
        }
    }
}

public partial class Vertex3DList
{
    public unsafe Vertex3DList()
        : this((NativeVertex3DRange*)Module1.NewRecord(PrimitiveType.PointCloud))
    {
    }

    private unsafe void* Points
    {
        // The point cloud's Vertex3D vector sits at byte 92 of its native record.
        get { return (byte*)nativeHandle + 92; }
    }

    unsafe Vertex3D IList<Vertex3D>.this[int index]
    {
        get { return NativeVertices.Get3D(Points, index); }
        set { this[index] = value; }
    }

    public virtual unsafe void Add(Vertex3D value)
    {
        // Inserting at Count appends after the last point.
        NativeVertices.Insert(Points, Count, value);
    }

    public virtual unsafe bool Contains(Vertex3D value)
    {
        return NativeVertices.IndexOf(Points, value) >= 0;
    }

    public virtual unsafe int IndexOf(Vertex3D value)
    {
        return NativeVertices.IndexOf(Points, value);
    }

    public virtual unsafe void Insert(int index, Vertex3D value)
    {
        NativeVertices.Insert(Points, index, value);
    }

    public virtual unsafe bool Remove(Vertex3D value)
    {
        // A point that is not found gives IndexOf -1, so Remove returns false without erasing.
        return NativeVertices.Remove(Points, IndexOf(value), 24u);
    }

    public virtual unsafe void RemoveAt(int index)
    {
        Module1.EraseSlot(Points, index, 24u);
    }

    public virtual unsafe void CopyTo(Vertex3D[] array, int index)
    {
        NativeVertices.CopyTo(Points, array, index);
    }

    private IEnumerator<Vertex3D> Enumerate()
    {
        IList<Vertex3D> points = this;
        // Reads through the IList indexer, so every step re-reads Count and is bounds-checked by
        // Get3D.
        for (int k = 0; k < Count; k++)
            yield return points[k];
    }
}

public partial class VertexBuffer
{
    public unsafe VertexBuffer(NativeVertexListData* data, NativeMarker marker)
        : base((NativeLabelData*)data, marker)
    {
    }

    public unsafe VertexBuffer()
        : base((NativeLabelData*)Module1.NewElement(OperationStep.Step1))
    {
    }

    private unsafe void* Vertices
    {
        // A 16-byte Vertex vector at byte 72 of the native element.
        get { return (byte*)nativeHandle + 72; }
    }

    public virtual unsafe void Add(Vertex value)
    {
        NativeVertices.Insert(Vertices, Count, value);
    }

    public virtual unsafe bool Contains(Vertex value)
    {
        return NativeVertices.IndexOf(Vertices, value) >= 0;
    }

    public virtual unsafe int IndexOf(Vertex value)
    {
        return NativeVertices.IndexOf(Vertices, value);
    }

    public virtual unsafe void Insert(int index, Vertex value)
    {
        NativeVertices.Insert(Vertices, index, value);
    }

    public virtual unsafe bool Remove(Vertex value)
    {
        // A vertex that is not found yields -1 from IndexOf, so nothing is erased and false is
        // returned.
        return NativeVertices.Remove(Vertices, IndexOf(value), 16u);
    }

    public virtual unsafe void RemoveAt(int index)
    {
        Module1.EraseSlot(Vertices, index, 16u);
    }

    public virtual unsafe void CopyTo(Vertex[] array, int index)
    {
        NativeVertices.CopyTo(Vertices, array, index);
    }

    public partial class VertexEnumerator
    {
        private unsafe NativeVertexCursor* cursor;
        private VertexBuffer owner;
        private bool atStart;

        public virtual unsafe Vertex Current
        {
            // Reads the vertex at the cursor's element address.
            get { return NativeVertices.At((int*)cursor); }
        }

        object IEnumerator.Current
        {
            get { return Current; }
        }

        public virtual unsafe void Reset()
        {
            NativeVertices.Reset((int*)cursor, ref atStart, owner.Vertices);
        }
    }
}

public partial class Vertex3DBuffer
{
    public unsafe Vertex3DBuffer(NativeVertex3DListData* data, NativeMarker marker)
        : base((NativeLabelData*)data, marker)
    {
    }

    public unsafe Vertex3DBuffer()
        : base((NativeLabelData*)Module1.NewElement(OperationStep.Step2))
    {
    }

    private unsafe void* Vertices
    {
        // A 24-byte Vertex3D vector at the same byte 72 that VertexBuffer uses.
        get { return (byte*)nativeHandle + 72; }
    }

    public virtual unsafe void Add(Vertex3D value)
    {
        NativeVertices.Insert(Vertices, Count, value);
    }

    public virtual unsafe bool Contains(Vertex3D value)
    {
        return NativeVertices.IndexOf(Vertices, value) >= 0;
    }

    public virtual unsafe int IndexOf(Vertex3D value)
    {
        return NativeVertices.IndexOf(Vertices, value);
    }

    public virtual unsafe void Insert(int index, Vertex3D value)
    {
        NativeVertices.Insert(Vertices, index, value);
    }

    public virtual unsafe bool Remove(Vertex3D value)
    {
        // Passes 24 as the element size so the erase matches the Vertex3D layout.
        return NativeVertices.Remove(Vertices, IndexOf(value), 24u);
    }

    public virtual unsafe void RemoveAt(int index)
    {
        Module1.EraseSlot(Vertices, index, 24u);
    }

    public virtual unsafe void CopyTo(Vertex3D[] array, int index)
    {
        NativeVertices.CopyTo(Vertices, array, index);
    }

    public partial class Vertex3DEnumerator
    {
        private unsafe NativeVertex3DCursor* cursor;
        private Vertex3DBuffer owner;
        private bool atStart;

        public virtual unsafe Vertex3D Current
        {
            get
            {
                // The same read as NativeVertices.At, but for 24-byte elements, with Z taken as
                // the third double.
                double* slot = (double*)*(int*)cursor;
                return new Vertex3D(slot[0], slot[1], slot[2]);
            }
        }

        object IEnumerator.Current
        {
            get { return Current; }
        }

        public virtual unsafe void Reset()
        {
            NativeVertices.Reset((int*)cursor, ref atStart, owner.Vertices);
        }
    }
}

public partial class StyledVertexList
{
    public unsafe StyledVertexList(NativeLineHandle* handle, NoOwnershipTag tag)
        : base((NativeHandle*)handle, tag)
    {
    }

    public unsafe StyledVertexList()
        : base((NativeHandle*)Module1.Allocate((uint)sizeof(NativeLineHandle)))
    {
    }

    private unsafe void* Vertices
    {
        // The Vertex vector lies at byte 184 of the native line block.
        get { return (byte*)nativePointer + 184; }
    }

    unsafe Vertex IList<Vertex>.this[int index]
    {
        get { return NativeVertices.Get(Vertices, index); }
        set { this[index] = value; }
    }

    public virtual unsafe void Add(Vertex value)
    {
        NativeVertices.Insert(Vertices, Count, value);
    }

    public virtual unsafe bool Contains(Vertex value)
    {
        return NativeVertices.IndexOf(Vertices, value) >= 0;
    }

    public virtual unsafe int IndexOf(Vertex value)
    {
        return NativeVertices.IndexOf(Vertices, value);
    }

    public virtual unsafe void Insert(int index, Vertex value)
    {
        NativeVertices.Insert(Vertices, index, value);
    }

    public virtual unsafe bool Remove(Vertex value)
    {
        return NativeVertices.Remove(Vertices, IndexOf(value), 16u);
    }

    public virtual unsafe void RemoveAt(int index)
    {
        Module1.EraseSlot(Vertices, index, 16u);
    }

    public virtual unsafe void CopyTo(Vertex[] array, int index)
    {
        NativeVertices.CopyTo(Vertices, array, index);
    }

    public partial class VertexEnumerator
    {
        private unsafe NativeVertexCursor* cursor;
        private StyledVertexList owner;
        private bool atStart;

        public unsafe VertexEnumerator(StyledVertexList owner)
        {
            this.owner = owner;
            this.cursor = (NativeVertexCursor*)Module1.Allocate(4u);
            Reset();
        }

        public virtual unsafe bool MoveNext()
        {
            // Steps 16 bytes per Vertex.
            return NativeVertices.MoveNext((int*)cursor, ref atStart, owner.Vertices, 16);
        }

        public virtual unsafe Vertex Current
        {
            get { return NativeVertices.At((int*)cursor); }
        }

        object IEnumerator.Current
        {
            get { return Current; }
        }

        public virtual unsafe void Reset()
        {
            NativeVertices.Reset((int*)cursor, ref atStart, owner.Vertices);
        }
    }
}

public partial class VertexView
{
    /// <summary>
    /// The row is itself a Vertex vector, so it goes straight to the NativeVertices helpers.
    /// </summary>
    private unsafe NativeTable.NativeRow* row;

    unsafe Vertex IList<Vertex>.this[int index]
    {
        get { return NativeVertices.Get(row, index); }
        set { this[index] = value; }
    }

    public virtual unsafe void Add(Vertex value)
    {
        NativeVertices.Insert(row, Count, value);
    }

    public virtual unsafe bool Contains(Vertex value)
    {
        return NativeVertices.IndexOf(row, value) >= 0;
    }

    public virtual unsafe int IndexOf(Vertex value)
    {
        return NativeVertices.IndexOf(row, value);
    }

    public virtual unsafe void Insert(int index, Vertex value)
    {
        NativeVertices.Insert(row, index, value);
    }

    public virtual unsafe bool Remove(Vertex value)
    {
        return NativeVertices.Remove(row, IndexOf(value), 16u);
    }

    public virtual unsafe void RemoveAt(int index)
    {
        Module1.EraseSlot(row, index, 16u);
    }

    public virtual unsafe void CopyTo(Vertex[] array, int index)
    {
        NativeVertices.CopyTo(row, array, index);
    }

    public partial class VertexEnumerator
    {
        private unsafe NativeVertexCursor* cursor;
        private VertexView owner;
        private bool atStart;

        public unsafe VertexEnumerator(VertexView owner)
        {
            this.owner = owner;
            this.cursor = (NativeVertexCursor*)Module1.Allocate(4u);
            Reset();
        }

        public virtual unsafe bool MoveNext()
        {
            return NativeVertices.MoveNext((int*)cursor, ref atStart, owner.row, 16);
        }

        public virtual unsafe Vertex Current
        {
            get { return NativeVertices.At((int*)cursor); }
        }

        object IEnumerator.Current
        {
            get { return Current; }
        }

        public virtual unsafe void Reset()
        {
            NativeVertices.Reset((int*)cursor, ref atStart, owner.row);
        }
    }
}

public partial class NativeVertexTable : IList<VertexView>
{
    private unsafe NativeTable* table;
    private bool owned;

    VertexView IList<VertexView>.this[int index]
    {
        get { return this[index]; }
        // Rows can be read through this indexer but not replaced; the setter always throws.
        set { throw new NotSupportedException(); }
    }

    public partial class ViewEnumerator : IEnumerator<VertexView>
    {
        private unsafe NativeViewCursor* cursor;
        private NativeVertexTable owner;
        private bool atStart;

        public unsafe ViewEnumerator(NativeVertexTable owner)
        {
            this.owner = owner;
            this.cursor = (NativeViewCursor*)Module1.Allocate(4u);
            Reset();
        }

        public virtual unsafe bool MoveNext()
        {
            // The cursor advances 16 bytes per row of the table's vector.
            return NativeVertices.MoveNext((int*)cursor, ref atStart, owner.table, 16);
        }

        object IEnumerator.Current
        {
            get { return Current; }
        }

        public virtual unsafe void Reset()
        {
            NativeVertices.Reset((int*)cursor, ref atStart, owner.table);
        }
    }
}

public partial class StyledLine
{
    private NativeVertexTable cig;

    public unsafe StyledLine(NativeLineHandle2* handle, NoOwnershipTag tag)
        : base((NativeHandle*)handle, tag)
    {
        // cig views the table at byte 184 of the handle and is built with a NonOwningMarker.
        cig = new NativeVertexTable((NativeTable*)((byte*)handle + 184), new NativeVertexTable.NonOwningMarker());
    }
}

public partial class Mesh
{
    /// <summary>A new, empty mesh.</summary>
    public unsafe Mesh()
    {
        // Allocates a native block of exactly sizeof(NativeGeometryHandle) bytes for the mesh.
        nativeHandle = (NativeGeometryHandle*)Module1.Allocate((uint)sizeof(NativeGeometryHandle));
    }

    /// <summary>A mesh with a copy of the vertices and faces of a mesh record.</summary>
    public unsafe Mesh(MeshGeometry geometry)
        : this()
    {
        // The source mesh data lies at byte 88 of the geometry's MeshData.
        Module1.a(nativeHandle, (NativeGeometryHandle*)((byte*)geometry.MeshData + 88));
    }

    private unsafe void a()
    {
        // Frees the mesh contents first, then the handle block itself, and nulls the handle so
        // that a second call does nothing.
        if (nativeHandle != null)
        {
            Module1.FreeMesh(nativeHandle);
            Module1.Free(nativeHandle);
        }
        nativeHandle = null;
    }

    public virtual object Clone()
    {
        // Starts from a new empty mesh and lets CopyFrom fill it, so the clone has its own native
        // handle.
        Mesh copy = new Mesh();
        copy.CopyFrom(this);
        return copy;
    }
}

public partial class NativeLayerAccessor
{
    private unsafe void a()
    {
        // Frees the native filter and clears the field.
        Module1.Free(_filter);
        _filter = null;
    }
}

public partial class CadLayerSession
{
    private unsafe void a()
    {
        // Disposes the mesh, drops the layer reference and frees the native operation, leaving all
        // three fields null.
        if (_mesh != null)
            _mesh.Dispose();
        _mesh = null;
        _layer = null;
        Module1.Free(_operation);
        _operation = null;
    }
}
