// The native half's structs, declared once each. Pointers to them are 32-bit addresses of
// Crt blocks; a size is given where the offsets that the code reads imply one.
using System.Runtime.InteropServices;

// Records of the entity tree (RecordBase and its kinds). +0 kind tag, +4/+16/+28/+40 the sorted
// attribute vectors (int, double, colour, string), +84 id, the kind's payload from +88.
[StructLayout(LayoutKind.Sequential, Size = 88)]
public struct BindingSet { }
/// <summary>
/// At 100 bytes, the kind's payload from +88 is 12 bytes long (100 − 88).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 100)]
public struct DataSlice { }
[StructLayout(LayoutKind.Sequential, Size = 88)]
public struct NativeAttributeRecord { }
[StructLayout(LayoutKind.Sequential, Size = 100)]
public struct NativeLineData { }
/// <summary>
/// At 112 bytes, the payload from +88 is 24 bytes long (112 − 88). NativePointData below has the
/// same size.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 112)]
public struct NativeMeshData { }
[StructLayout(LayoutKind.Sequential, Size = 112)]
public struct NativePointData { }
[StructLayout(LayoutKind.Sequential, Size = 100)]
public struct NativeRange { }
/// <summary>
/// At 192 bytes, this kind carries 104 bytes of payload after +88, far more than the other records.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 192)]
public struct NativeTextLabel { }
[StructLayout(LayoutKind.Sequential, Size = 104)]
public struct NativeVertex3DRange { }

// Geometry elements of a line (GeometryBase and its kinds): +0 kind tag, vertex vector at +72,
// circle and marker fields from +88.
[StructLayout(LayoutKind.Sequential, Size = 72)]
public struct NativeBlockRecord { }
/// <summary>
/// At 116 bytes, the circle fields from +88 take 28 bytes (116 − 88).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 116)]
public struct NativeCircleData { }
[StructLayout(LayoutKind.Sequential, Size = 72)]
public struct NativeEntityData { }
[StructLayout(LayoutKind.Sequential, Size = 88)]
public struct NativeLabelData { }
/// <summary>
/// At 132 bytes, the marker fields from +88 take 44 bytes (132 − 88).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 132)]
public struct NativeMarkerRecord
{
    /// <summary>
    /// Visible is 0, so a zero-filled field reads as Visible until something sets it to Hidden (1).
    /// </summary>
    public enum NativeVisibility
    {
        Visible = 0,
        Hidden = 1
    }
}
/// <summary>
/// At 84 bytes, the record ends where the vertex vector at +72 ends (72 + 12), so it holds nothing
/// after that vector. NativeVertexListData below has the same layout size.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 84)]
public struct NativeVertex3DListData { }
[StructLayout(LayoutKind.Sequential, Size = 84)]
public struct NativeVertexListData { }

// Drawing-time objects (NativeObject and its kinds), read at the offsets their wrappers name.
[StructLayout(LayoutKind.Sequential, Size = 200)]
public struct NativeFeatureHandle { }
/// <summary>
/// Unlike its neighbours this struct has no layout attribute, so C# gives the empty struct a size
/// of one byte.
/// </summary>
public struct NativeHandle { }
[StructLayout(LayoutKind.Sequential, Size = 228)]
public struct NativeLineHandle { }
[StructLayout(LayoutKind.Sequential, Size = 260)]
public struct NativeLineHandle2 { }
[StructLayout(LayoutKind.Sequential, Size = 48)]
public struct NativePointHandle { }

// Vectors: begin, end and capacity as 32-bit addresses.
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct BufferBlock { }
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct ChildListAppender { }
/// <summary>
/// Module1 grows this vector with 4-byte elements and inserts pointer ranges into it. The insert
/// converts the cw5 position into a byte offset from begin before it grows the vector, because
/// growth may move the block.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct ChildListRef { }
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct ChildListStorage { }
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct EntryList { }
/// <summary>
/// Grown by Module1 with 4-byte elements, as ProgressReport is.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct EventHandle { }
/// <summary>
/// The 12 bytes are the vector's three words; the elements it points to are 16-byte vertices,
/// copied by the vertex-vector assign.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct HandleRecord { }
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct IndexStorage { }
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct MapBase { }
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct MapBaseB { }
/// <summary>
/// Copy-assigned as a vector of 4-byte pointers: end is reset to begin, the vector grows if needed,
/// and the bytes are copied in one block.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct NativeBuffer2 { }
[StructLayout(LayoutKind.Sequential, Size = 12)]
public struct NativeIndexList { }
/// <summary>
/// The elements are 24-byte points. For example, a source of 3 points spans 72 bytes, and the
/// assign reserves 72 / 24 = 3 elements before it copies.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct NativeIndexRange { }
[StructLayout(LayoutKind.Sequential, Size = 12)]
public struct NativeLinkList { }
[StructLayout(LayoutKind.Sequential, Size = 12)]
public struct NativeListHandle { }
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct NativeSegmentList { }
[StructLayout(LayoutKind.Sequential, Size = 12)]
public struct NativeTable
{
    /// <summary>A row: a vector of 16-byte vertices (12 bytes) and the GC flag byte at +12.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    public struct NativeRow { }

    /// <summary>
    /// The iterator-pair initialiser in Module1 leaves this pair exactly as it was given.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct b { }
}
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct NativeTableOwner { }
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct PipelineState { }
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct ProgressReport { }
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct ProgressSink { }
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct TableA { }
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct TableB { }
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct TableC { }
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct TableD { }
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct c1k { }
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct c5d { }
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct c5j { }
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct c5k { }
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct c5l { }
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct c5m { }
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct c5n { }
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct c70 { }
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct c71 { }
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct c72 { }
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct ddj { }
/// <summary>
/// The vector swap exchanges the begin, end and capacity words one by one, so neither vector
/// allocates or copies elements.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct die { }
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct dlq { }
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct dls { }
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct dma { }

// Cursors, iterators and one-word handles: one 32-bit address.
[StructLayout(LayoutKind.Sequential, Size = 4)]
public struct NativeChildCursor { }
/// <summary>The same address seen as the cw5 iterator that the vector insert takes.</summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
public unsafe struct NativeItemCursor
{
    /// <summary>
    /// The cursor's 4 bytes are reread as a cw5, so the iterator carries the same address. The
    /// insert subtracts begin from it: with begin at 0x1000 and the cursor at 0x1008, new pointers
    /// go in at byte offset 8, after two existing ones.
    /// </summary>
    public static implicit operator cw5(NativeItemCursor cursor)
    {
        // Reading through the local's address copies exactly 4 bytes, which holds only because
        // both structs are declared with Size = 4.
        return *(cw5*)&cursor;
    }
}
[StructLayout(LayoutKind.Sequential, Size = 4)]
public struct NativeRangeCursor { }
[StructLayout(LayoutKind.Sequential, Size = 4)]
public struct NativeVertex3DCursor { }
[StructLayout(LayoutKind.Sequential, Size = 4)]
public struct NativeVertexCursor { }
[StructLayout(LayoutKind.Sequential, Size = 4)]
public struct NativeViewCursor { }
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct c7e { }
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct c7x { }
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct cw1 { }
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct cw2 { }
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct cw4 { }
/// <summary>
/// The vector insert reads this 4-byte address as the position to insert before.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
public struct cw5 { }
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct cxo { }
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct cxp { }
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct cxw { }
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct cxx { }
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct cy8 { }
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct cz1 { }
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct cz2 { }
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct cz7 { }
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct dd0 { }
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct dd1 { }
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct dd9 { }
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct ddb { }
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct ddd { }
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct ddr { }
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct dds { }
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct ddz { }
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct dex { }
/// <summary>The same node address seen as the dg1 position that the unlink takes.</summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal unsafe struct dg2
{
    /// <summary>
    /// The node address is reused unchanged as the position. The unlink reads the next link at +0
    /// and the previous link at +4 from that node.
    /// </summary>
    public static implicit operator dg1(dg2 entry)
    {
        return *(dg1*)&entry;
    }
}
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct dg3 { }
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct dgu { }
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct di1 { }
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct dig { }
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct dii { }
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct din { }
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct djd { }
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct djf { }
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct dkr
{
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct a { }
}

// Fixed-size values and entries.
[StructLayout(LayoutKind.Sequential, Size = 32)]
internal struct Bounds { }
/// <summary>
/// 20 bytes hold one word and four floats (4 + 4 × 4). Module1 copies the whole value with a single
/// 20-byte memcpy.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 20)]
internal struct ColorPair { }
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct Entry { }
[StructLayout(LayoutKind.Sequential, Size = 40)]
internal struct EventRecord { }
[StructLayout(LayoutKind.Sequential, Size = 48)]
public struct LayoutEntry { }
[StructLayout(LayoutKind.Sequential, Size = 24)]
public struct NativeGeometryHandle { }
[StructLayout(LayoutKind.Sequential, Size = 16)]
public struct NativePathHandle { }
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct NativeRangeHeader { }
/// <summary>
/// Elements of this size are copied bytewise by memmove, with no per-element construction.
/// PairRecord below is copied the same way.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 24)]
internal struct NativeRecord { }
[StructLayout(LayoutKind.Sequential, Size = 240)]
internal struct NativeStateBlock { }
[StructLayout(LayoutKind.Sequential, Size = 24)]
internal struct PairRecord { }
[StructLayout(LayoutKind.Sequential, Size = 48)]
internal struct PointPair { }
[StructLayout(LayoutKind.Sequential, Size = 72)]
internal struct Triangle { }
/// <summary>
/// Unlike the bytewise copies, ranges of these records are copied one by one. Each 28-byte step
/// calls CopyConstruct, so the string content is built for every element.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 28)]
internal struct TripleRecord { }
[StructLayout(LayoutKind.Sequential, Size = 32)]
internal struct Vector4
{
    /// <summary>Area and volume of a triangle or segment, two doubles.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct Measure { }
}
/// <summary>
/// Module1 reads this 32-byte hash table by word offset. +0 is the node list head, +8 to +16 is the
/// bucket vector, +20 is the mask and +24 is the bucket count. Setting a count of 5 doubles the
/// mask 1 → 2 → 4 → 8 and stores 7 as the mask. A rehash then fills 10 bucket words, each pointing
/// to the +0 head.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 32)]
internal struct c48 { }
/// <summary>
/// Same 32-byte hash-table layout as c48, used by the same bucket-count and rehash routines.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 32)]
internal struct c49 { }
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct c52 { }
/// <summary>
/// Copied bytewise in 8-byte steps by the shared memmove copy.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct c5z { }
[StructLayout(LayoutKind.Sequential, Size = 48)]
internal struct c61 { }
[StructLayout(LayoutKind.Sequential, Size = 32)]
internal struct c64 { }
[StructLayout(LayoutKind.Sequential, Size = 32)]
internal struct c66 { }
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct c7c { }
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct c7d { }
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct c7w { }
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct dd2 { }
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct ddt { }
/// <summary>
/// At 84 bytes this is the same size as the vertex-list records. Its nested enum values are 0 and
/// 1.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 84)]
internal struct dh2
{
    internal enum a
    {
        Open = 0,
        Closed = 1
    }
}
/// <summary>
/// Same hash-table layout as c48: mask at +20, bucket count at +24, bucket vector at +8.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 32)]
internal struct dh4 { }
/// <summary>
/// The list unlink decrements the word at +4 once for each node it removes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct dic { }
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct dir { }
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct dje { }
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct dmb { }

// Tags, policies, allocators and other values that the code passes on without reading.
internal struct CharBuffer { }
/// <summary>
/// These types have no layout attribute, so each empty struct is one byte. Module1 passes them by
/// value or uses them as pointer targets whose bytes it addresses itself.
/// </summary>
internal struct ColorMarker { }
internal struct ControlBlockA { }
internal struct ControlBlockB { }
internal struct ControlBlockC { }
internal struct ControlBlockD { }
internal struct ControlBlockE { }
internal struct ControlBlockF { }
internal struct ControlBlockG { }
internal struct FilterHandle { }
/// <summary>
/// The group's first word is the address of a vector of 4-byte entries, so entry 3 sits at that
/// address + 12.
/// </summary>
internal struct GroupHandle { }
internal struct GroupResult { }
/// <summary>
/// The debug-iterator routines take this type and do nothing with it.
/// </summary>
internal struct IterationBase { }
internal struct NativeBlock { }
internal struct NativeHandleBlock { }
internal struct NativeOperation { }
internal struct QueryPool { }
internal struct RenderPass { }
internal struct StateFlags { }
internal struct StatusFlags { }
/// <summary>
/// Initialising an empty builder zeroes its first three words (12 bytes), giving a null begin, end
/// and capacity.
/// </summary>
internal struct StringBuilderHandle { }
internal struct TextRange { }
internal struct TextureView { }
/// <summary>A vector of uint with real pointers (12 bytes on x86).</summary>
internal unsafe struct UIntList
{
    /// <summary>
    /// The growth routine for this list treats these three fields as begin, end and capacity. Its
    /// counts are uint* differences, so they are already in elements. With 3 elements, capacity 4
    /// and 2 more requested, the new capacity is max(5, 4 + 2) = 6, a 24-byte block.
    /// </summary>
    private uint* begin;
    private uint* end;
    private uint* capacity;
}
internal struct ValueBox { }
internal struct c04 { }
internal struct c05 { }
internal struct c0a { }
internal struct c10 { }
internal struct c11 { }
internal struct c12 { }
internal struct c13 { }
internal struct c1c { }
internal struct c1d { }
internal struct c1e { }
internal struct c1f { }
internal struct c1g { }
internal struct c1h { }
internal struct c1i { }
internal struct c1j { }
internal struct c2k { }
internal struct c2l { }
internal struct c50 { }
internal struct c53 { }
internal struct c55 { }
internal struct c57 { }
internal struct c59 { }
internal struct c5e { }
internal struct c5f { }
/// <summary>
/// Ranges of this type are rotated and copied by byte differences between the pointers, so those
/// routines never use the struct's own size.
/// </summary>
internal struct c5q { }
internal struct c5r { }
internal struct c5u { }
internal struct c5v { }
internal struct c5w { }
internal struct c5x { }
internal struct c60 { }
internal struct c62 { }
internal struct c67 { }
internal struct c68 { }
internal struct c69 { }
internal struct c6m { }
internal struct c6n { }
internal struct c6o { }
internal struct c6t { }
internal struct c6u { }
internal struct c6w { }
internal struct c6z { }
internal struct c73 { }
internal struct c74 { }
internal struct c7a { }
internal struct c7b { }
internal struct c7f { }
internal struct c7g { }
internal struct c7h { }
internal struct c7i { }
internal struct c7j { }
internal struct c7k { }
internal struct c7n { }
internal struct c7o { }
internal struct c7y { }
internal struct c9e { }
/// <summary>
/// The vector insert takes this tag but does not read it.
/// </summary>
internal struct cw8 { }
internal struct cxa { }
/// <summary>
/// The element-copy routines take this tag without reading it.
/// </summary>
internal struct cxm { }
/// <summary>An iterator tag that derives from cxm.</summary>
internal struct cxn
{
    /// <summary>
    /// The tag carries no data, so the conversion returns a default value. It only lets a cxn be
    /// passed, with a cast, where a cxm is expected.
    /// </summary>
    public static explicit operator cxm(cxn tag)
    {
        return default(cxm);
    }
}
internal struct cxt { }
internal struct cxu { }
/// <summary>An iterator tag that derives from cw8.</summary>
internal struct cxv
{
    /// <summary>
    /// As with cxn, the result is an empty default. Being implicit, it lets a cxv stand wherever a
    /// cw8 tag is taken.
    /// </summary>
    public static implicit operator cw8(cxv tag)
    {
        return default(cw8);
    }
}
internal struct cz3 { }
internal struct cz4 { }
internal struct cz5 { }
internal struct cz6 { }
internal struct da1 { }
internal struct da2 { }
internal struct daw { }
internal struct daz { }
/// <summary>
/// Clearing this block sets its end word to its begin word, so the elements are dropped and the
/// storage is kept.
/// </summary>
internal struct dcl { }
internal struct dco { }
internal struct dd3 { }
/// <summary>
/// Creating this map's node-list head forwards to the djh list-head routine, and null links make
/// the head point to itself.
/// </summary>
internal struct dd4 { }
internal struct dd5 { }
internal struct dd6 { }
internal struct ddi
{
    internal struct a { }
}
internal struct ddm { }
internal struct ddp { }
internal struct ddq { }
internal struct ddu { }
internal struct ddv { }
internal struct ddw { }
internal struct ddx { }
internal struct ddy { }
internal struct ded { }
/// <summary>
/// This tag has a fixed 4-byte size because the unlink reads a 32-bit node address out of it, and
/// dg2 converts to it by reinterpreting its bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct dg1 { }
internal struct dgi { }
internal struct dgj { }
internal struct dgk { }
internal struct dgn { }
internal struct dh9 { }
internal struct dhe { }
internal struct dhf { }
internal struct dhg { }
internal struct dht { }
internal struct dhw { }
internal struct dhy
{
    internal struct a { }
}
internal struct di0 { }
internal struct di2 { }
/// <summary>
/// When a map node's value is destroyed, the string at the start of this value is tidied with built
/// set and a new size of 0.
/// </summary>
internal struct di5 { }
internal struct di6 { }
internal struct di8 { }
internal struct dia { }
internal struct dij { }
internal struct dil { }
internal struct dim { }
internal struct dip { }
internal struct diq { }
internal struct dis { }
/// <summary>
/// A tree's head node is a 64-byte block whose first three words point to the block itself and
/// whose byte at +13 is set to 1.
/// </summary>
internal struct div { }
internal struct dix { }
internal struct diy { }
internal struct diz { }
internal struct djg { }
/// <summary>
/// A list head is a 12-byte block with next at +0 and previous at +4. Each link that is passed as
/// null points back to the head.
/// </summary>
internal struct djh { }
internal struct dji { }
internal struct djm { }
internal struct djn { }
internal struct djs { }
internal struct djt { }
internal struct dju { }
internal struct djv { }
internal struct dk4 { }
internal struct dk5 { }
internal struct dku { }
internal struct dla { }
/// <summary>Two pointers: the run equal to the pivot (PartitionPoints).</summary>
internal unsafe struct dlm
{
    /// <summary>
    /// These are real pointers, so the struct is 8 bytes on x86 and 16 on a 64-bit process. The
    /// 32-bit address words used elsewhere do not change size that way.
    /// </summary>
    private NativeSlot2* first;
    private NativeSlot2* last;
}
/// <summary>
/// Module1 frees this table's storage through StdVector.Free, and destroying its entries does
/// nothing.
/// </summary>
internal struct SymbolTable { }
/// <summary>
/// Module1's static field b4p points to one of these entries.
/// </summary>
internal struct NativeHandleEntry { }
internal struct NativeModuleMarker { }
