// The native structs of this part's missing native half. The wrappers and Module1 reach their
// fields at byte offsets in the x86 layout; each is declared once, with the size those offsets
// imply (tag and iterator types that carry no data have none).
using System.Runtime.InteropServices;

/// <summary>
/// Without a Size setting, an empty C# struct still takes one byte in both sizeof and
/// Marshal.SizeOf. So an Allocator* moves one byte per step, and any read past offset 0 lies
/// outside the struct.
/// </summary>
internal struct Allocator
{
}

internal struct Allocator2
{
}

internal struct ArrayAllocator
{
}

/// <summary>
/// Size is a floor, not a cap. With no fields, BeginRef is exactly 4 bytes. Adding fields that
/// total more than 4 would silently enlarge it and change the stride of every array or pointer walk
/// that uses it.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct BeginRef
{
}

/// <summary>
/// Size is an absolute byte count that does not scale with process bitness. These 8 bytes stay 8 in
/// a 64-bit process, while the x86 offsets read through them stay as they are.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct BitIterator
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct BitPosition
{
}

/// <summary>
/// A read through a BitVector pointer must fit inside 16 bytes. A 4-byte read at offset 12 is the
/// last that fits; one at offset 16 runs past the end into the next value.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct BitVector
{
}

/// <summary>
/// With sequential layout and no fields, default(Block) is twelve zero bytes. Assigning a Block by
/// value copies all twelve bytes, not only the ones a wrapper happens to read.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct Block
{
}

internal struct BlockDisposer
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct BlockHandle
{
}

internal struct BlockItem
{
}

internal struct BlockItemAllocator
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct BlockList
{
}

internal struct BlockListBase
{
}

internal struct BlockListTag
{
}

internal struct BlockNode
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct BlockOwner
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct BlockRecord
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct BufferHolder
{
}

internal struct ByteBuffer
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct ByteRecord
{
}

internal struct CellData
{
}

internal struct ChainAllocator
{
}

internal struct ChainBase
{
}

internal struct ChainLink
{
}

/// <summary>
/// Consecutive ChainNode values in an array, or a ChainNode* stepped with ++, lie 72 bytes apart.
/// For example, element 3 starts at byte 216.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 72)]
internal struct ChainNode
{
}

internal struct ChainNodeAllocator
{
}

internal struct CharAllocator
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct CharIterator
{
}

internal struct CharIteratorTag
{
}

internal struct CharPointer
{
}

internal struct CodeList
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct ContainerHandle
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct CursorValue
{
}

internal struct DispatchContext
{
}

internal struct DispatchKind
{
}

internal struct DispatchSink
{
}

internal struct DispatchSink2
{
}

internal struct DispatchTable
{
}

internal struct DispatchTarget
{
}

internal struct DispatchValue
{
}

internal struct DispatchWriter
{
}

internal struct DisposableBuffer
{
}

internal struct DoubleComparer
{
}

internal struct DoublePointer
{
}

[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct DoubleVector
{
}

/// <summary>
/// An ElementBlock local or parameter reserves 80 bytes. Passing it by value copies all 80 bytes,
/// so writes must go through a ref or pointer to reach the original bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 80)]
internal struct ElementBlock
{
}

internal struct EmptyBlock
{
}

internal struct EntityEntry
{
}

internal struct EntityPointerAllocator
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct EntitySet
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct EntitySetCursor
{
}

internal struct EntryA
{
}

internal struct EntryB
{
}

internal struct EntryData
{
}

[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct EntryList
{
}

internal struct EntryTree
{
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct EntryTreeNode
{
}

internal struct EntryValue
{
}

internal struct ExportHandle
{
}

internal struct FieldTag
{
}

[StructLayout(LayoutKind.Sequential, Size = 64)]
internal struct FileBuffer
{
}

[StructLayout(LayoutKind.Sequential, Size = 64)]
internal struct FileBufferAlt
{
}

internal struct FixedPointScale
{
}

/// <summary>
/// Size = 1 equals the byte an empty struct takes anyway, so FlagHolder is as large as the tag
/// types here. The attribute records that size explicitly for the marshaler as well.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 1)]
internal struct FlagHolder
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct FlaggedHandle
{
}

internal struct FloatFieldTag
{
}

[StructLayout(LayoutKind.Sequential, Size = 24)]
internal struct FormatBuffers
{
}

internal struct FormatState
{
}

internal struct GeoOffset
{
}

internal struct GeoPoint
{
}

/// <summary>
/// At 200 bytes, each by-value copy of GridIndexNative moves the whole block. A change made to a
/// copy leaves the bytes it came from untouched.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 200)]
internal struct GridIndexNative
{
}

internal struct GridPointerAllocator
{
}

internal struct GuardRecord
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct HandleOwner
{
}

internal struct HandleRef
{
}

[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct HandleSet
{
}

internal struct HandleStateA
{
}

internal struct HandleStateB
{
}

internal struct HandleStateB0
{
}

internal struct HandleStateI
{
}

internal struct HandleTarget
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct HeadRef
{
}

internal struct HeadSentinel
{
}

internal struct HeaderBody
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct HeaderE
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct HeaderG
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct HeaderL
{
}

[StructLayout(LayoutKind.Sequential, Size = 24)]
internal struct HeapHolder
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct IdHandle
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct IdValue
{
}

internal struct ImportHandle
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct IndexHandle
{
}

/// <summary>
/// Public with no Size, IndexTable takes one byte like the internal tag types, but it can be named
/// outside this assembly.
/// </summary>
public struct IndexTable
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct IndexedEntry
{
}

[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct InnerBlock
{
}

[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct InnerOwner
{
}

internal struct InputHandle
{
}

internal struct InputSurface
{
}

/// <summary>
/// Left is 0 and Right is 1. With the default int underlying type, an InsertSide value occupies 4
/// bytes, not one.
/// </summary>
internal enum InsertSide
{
    Left, Right
}

internal struct IntAllocator
{
}

internal struct IntFieldTag
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct IntHandle
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct IntHolder
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct IntPair
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct IntSource
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct IntTarget
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct IntValue
{
}

[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct IntVector
{
}

[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct ItemVector
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct IteratorHandle
{
}

internal struct IteratorTag
{
}

internal struct KeyComparer
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct KeyHandle
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct KeyIterator
{
}

internal struct KeyLink
{
}

[StructLayout(LayoutKind.Sequential, Size = 64)]
internal struct KeyNode
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct KeyTree
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct KeyTreeCursor
{
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct KeyTreeNode
{
}

[StructLayout(LayoutKind.Sequential, Size = 112)]
internal struct LargeState
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct LinkHandle
{
}

[StructLayout(LayoutKind.Sequential, Size = 96)]
internal struct LinkHolder
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct LinkList
{
}

internal struct ListAllocTag
{
}

internal struct ListBase
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct ListDisposer
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct ListHeader
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct ListIterator
{
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct ListNode
{
}

internal struct ListOwner
{
}

internal struct MainBase
{
}

internal struct MainRecord
{
}

[StructLayout(LayoutKind.Sequential, Size = 80)]
internal struct MapHolder
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct MapIterator
{
}

internal struct MapIteratorTag
{
}

internal struct MapNode
{
}

internal struct MappedHandle
{
}

internal struct MarkerTarget
{
}

internal struct MarkupWriter
{
}

internal struct MemMover
{
}

internal struct MemoryRecord
{
}

internal struct MergeTag
{
}

internal struct ModuleData
{
}

/// <summary>
/// Passing a 232-byte ModuleRecord by value duplicates it. Only code holding a ref or pointer to
/// the original changes the bytes other readers see.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 232)]
internal struct ModuleRecord
{
}

internal struct MoveTag
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
public struct NativeAttributeBlock
{
}

internal struct NativeBlockEntry
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
public struct NativeEntity
{
}

internal struct NativeEnumState
{
}

/// <summary>
/// The nested GridBounds declaration adds no field, so NativeGrid stays 172 bytes. The 32-byte
/// bounds exist only as the separate type NativeGrid.GridBounds.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 172)]
public struct NativeGrid
{
    /// <summary>
    /// Public and nested in a public struct, GridBounds can appear in public signatures. Its 32
    /// bytes are counted on their own, never inside NativeGrid's 172.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 32)]
    public struct GridBounds
    {
    }
}

/// <summary>
/// At 576 bytes, NativeGridBuilder is the largest layout declared here. Each local or by-value
/// argument of it takes that much stack.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 576)]
internal struct NativeGridBuilder
{
}

public struct NativeGridHandle2
{
}

[StructLayout(LayoutKind.Sequential, Size = 40)]
public struct NativeGridHandle4
{
}

internal struct NativeHandle3
{
}

internal struct NativeHandleAlias
{
}

/// <summary>
/// In a NativeList array the second element starts at byte 60, which is 4-aligned but not 8-aligned
/// relative to the first. Size adds no padding to round the stride up.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 60)]
public struct NativeList
{
}

internal struct NativeOptional
{
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct NativePoint
{
}

internal struct NativeRecord
{
}

internal struct NativeRecordIterator
{
}

[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct NativeRecordTable
{
}

[StructLayout(LayoutKind.Sequential, Size = 144)]
public struct NativeRowHandle
{
}

[StructLayout(LayoutKind.Sequential, Size = 128)]
internal struct NativeSampler
{
}

/// <summary>
/// Like NativeList, NativeSurface's 76 bytes is a multiple of 4 but not of 8, so array elements sit
/// at 0, 76, 152 and so on.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 76)]
public struct NativeSurface
{
}

/// <summary>
/// A NativeSystemData copy moves 312 bytes. As a public type, it can also appear in public
/// signatures outside this assembly.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 312)]
public struct NativeSystemData
{
}

internal struct NativeVertexCursor
{
}

internal struct NestedOwner
{
}

internal struct Node
{
}

internal struct NodeAllocator
{
}

internal struct NodeBlock
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct NodeChain
{
}

internal struct NodeCompare
{
}

internal struct NodeData
{
}

/// <summary>
/// NodeFactory.Node is a different type from the top-level Node, told apart only by qualification.
/// The nested declaration adds nothing to NodeFactory's 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct NodeFactory
{
    internal struct Node
    {
    }
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct NodeHeadRef
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct NodeHeader
{
}

internal struct NodeHolder
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct NodeIterator
{
}

internal struct NodeIteratorTag
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct NodeOwner
{
}

[StructLayout(LayoutKind.Sequential, Size = 112)]
internal struct NodeRecord
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct NodeRef
{
}

internal struct NodeSentinel
{
}

[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct NodeSet
{
}

[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct NodeStore
{
}

internal struct NodeTable
{
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct NodeTableEntry
{
}

/// <summary>
/// A nested type may be larger than its container. NodeTree.InsertPosition is 8 bytes while
/// NodeTree stays 4, because a nested declaration is not a field.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct NodeTree
{
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct InsertPosition
    {
    }
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct OleDate
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct OptionalBuffer
{
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct OptionalDouble
{
}

internal struct OutputHandle
{
}

internal struct PackedScale
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct Pair
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct PointIterator
{
}

[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct PointerArray
{
}

[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct PointerContainer
{
}

[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct PointerList
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct PointerRef
{
}

internal struct PointerSentinel
{
}

internal struct PointerSlot
{
}

internal struct PointerSource
{
}

[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct PointerStack
{
}

internal struct Projection
{
}

internal struct RangeAllocator
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct RangeSet
{
}

internal struct RangeSource
{
}

/// <summary>
/// RawRecord, at 352 bytes, is copied whole on every by-value assignment or argument. A comparison
/// or update done on a copy does not touch the original.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 352)]
internal struct RawRecord
{
}

internal struct RawRecordComparer
{
}

internal struct ReadTagA
{
}

internal struct ReadTagC
{
}

internal struct RecordA
{
}

internal struct RecordB
{
}

internal struct RecordBAlt
{
}

internal struct RecordC
{
}

internal struct RecordData
{
}

[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct RecordList
{
}

[StructLayout(LayoutKind.Sequential, Size = 32)]
internal struct RecordOptions
{
}

internal struct RecordPair
{
}

internal struct RecordState
{
}

[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct RecordStorage
{
}

internal struct RecordTag
{
}

internal struct RecordTree
{
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct RecordTreeNode
{
}

/// <summary>
/// Records has no Size and takes one byte, but its nested Record is 8 bytes. In a Records.Record
/// array, index 5 starts at byte 40.
/// </summary>
public struct Records
{
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct Record
    {
    }
}

[StructLayout(LayoutKind.Sequential, Size = 152)]
internal struct RegionCheckerNative
{
}

internal struct ReleaseTag
{
}

internal struct ResourceOwner
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct RootNodeHolder
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct RootOwner
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct RootRef
{
}

internal struct RootSentinel
{
}

internal struct ScaleFactors
{
}

internal struct SectionRecord
{
}

[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct Segment
{
}

[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct SegmentBuilder
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct SegmentIterator
{
}

[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct SegmentList
{
}

/// <summary>
/// SegmentRecord itself is one byte. Its Entry is 16 bytes, so entries laid end to end start at 0,
/// 16, 32 and so on.
/// </summary>
internal struct SegmentRecord
{
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct Entry
    {
    }
}

internal struct SerialItemA
{
}

internal struct SerialItemB
{
}

/// <summary>
/// Each SerialRecord.Field is 36 bytes, so in a contiguous run of fields, index 9 begins at byte
/// 324.
/// </summary>
internal struct SerialRecord
{
    [StructLayout(LayoutKind.Sequential, Size = 36)]
    internal struct Field
    {
    }
}

/// <summary>
/// Serializer, Mode and Writer are each one byte when stored. The nesting only groups names, so
/// Serializer.Mode is unrelated to TextBuffer.Mode.
/// </summary>
internal struct Serializer
{
    internal struct Mode
    {
    }
    internal struct Writer
    {
    }
}

internal struct SetSource
{
}

internal struct SetSourceTag
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct SizeSource
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct SizeValue
{
}

internal struct Slot
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct SlotCursor
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct SlotIterator
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct SlotList
{
}

internal struct SlotNode
{
}

internal struct SlotOwner
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct SlotTable
{
}

internal struct SlotTableBase
{
}

internal struct SlotTableOwner
{
}

internal struct SlotTableTag
{
}

internal struct SortArgs
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct SortState
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct SplitValue
{
}

internal struct StateBlock
{
}

internal struct StateHandle
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct StorageHandle
{
}

[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct StorageVector
{
}

/// <summary>
/// StreamBuffer is 56 bytes, and StreamBufferBase declares no size and takes one byte. Nothing here
/// places one inside the other.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 56)]
internal struct StreamBuffer
{
}

internal struct StreamBufferBase
{
}

internal struct StreamOwner
{
    internal struct Handle
    {
    }
}

[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct StringList
{
}

internal struct StructAllocator
{
}

internal struct StructFieldTag
{
}

[StructLayout(LayoutKind.Sequential, Size = 104)]
internal struct TailHolder
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct TailRecord
{
}

/// <summary>
/// TextBuffer's 84 bytes contain no Mode value of their own, since the nested enum is only a type
/// declaration.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 84)]
internal struct TextBuffer
{
    /// <summary>
    /// Overwrite is 0 and Append is 1, so default(TextBuffer.Mode) and any zero-filled value read
    /// as Overwrite.
    /// </summary>
    internal enum Mode
    {
        Overwrite, Append
    }
}

[StructLayout(LayoutKind.Sequential, Size = 32)]
internal struct TextCursor
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct TextSource
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct TreeCursor
{
}

internal struct TreeDisposer
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct TreeHolder
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct TreeIterator
{
}

internal struct TreeIteratorTag
{
}

internal struct TreeLink
{
}

[StructLayout(LayoutKind.Sequential, Size = 64)]
internal struct TreeNode
{
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct TreeNodeRef
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct TreeOwner
{
}

internal struct TreeRoot
{
}

internal struct TreeSentinel
{
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct TreeSlot
{
}

internal struct TreeSlotAllocator
{
}

internal struct TripleReader
{
}

internal struct UIntRangeTag
{
}

/// <summary>
/// A UIntSpan array steps 8 bytes per item, so item 4 begins at byte 32.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct UIntSpan
{
}

internal struct VertexBuffer
{
}

internal struct WrapperA
{
}

/// <summary>
/// bqe.DispatchKind and the top-level DispatchKind are distinct types, so a value of one cannot be
/// passed where the other is required. Both are empty and take one byte.
/// </summary>
internal struct bqe
{
    internal struct DispatchKind
    {
    }
}
