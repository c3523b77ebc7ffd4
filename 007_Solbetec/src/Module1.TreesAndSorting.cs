/*
 * Low-level helpers that work on raw 32-bit memory layouts: fixed-offset record copies, backward
 * searches of audit entries, growable vectors, tree teardown, sized block allocation, and the
 * pieces of an ascending sort of doubles (median selection, three-way partition, insertion sort,
 * heap sift and binary search). Every vector here has the same header: start pointer at offset 0,
 * end at 4 and capacity end at 8. Each push calls a helper when end equals capacity end, then
 * writes at end and advances end by one element. The tree destroyers stop at a node whose byte at
 * offset 13 is nonzero. The sort helpers compare only with <, so two values count as equal when
 * neither is less, which is also how NaN behaves.
 */
using System;
using System.Windows.Forms;
using Solbetec.Core;

using C = Solbetec.Core;
using System.Runtime.InteropServices;


internal unsafe partial class Module1
{
    /// <summary>
    /// Copies the int at offset 4, eleven doubles at offsets 8 through 88, the int at 96 and
    /// thirty-one doubles at offsets 104 through 344, then returns target; bytes 0–3 and 100–103 of
    /// target are left as they were.
    /// </summary>
    internal static RawRecord* CopyRawRecord(RawRecord* target, RawRecord* source)
    {
        *(int*)((nint)target + 4) = *(int*)((nint)source + 4);
        for (int offset = 8; offset <= 88; offset += 8)
        {
            *(double*)((nint)target + offset) = *(double*)((nint)source + offset);
        }
        *(int*)((nint)target + 96) = *(int*)((nint)source + 96);
        for (int offset = 104; offset <= 344; offset += 8)
        {
            *(double*)((nint)target + offset) = *(double*)((nint)source + offset);
        }
        return target;
    }

    /// <summary>
    /// Scans from the newest entry back and returns the last entry with the given action, or null
    /// for an empty list or no match. When the action is Edit, entries whose comment compares equal
    /// to "Tide Data Reset" are passed over, so a reset never counts as the last edit.
    /// </summary>
    internal static AuditEntry FindLastEntry(AuditEntryList entries, AuditEntry.AuditAction action)
    {
        for (int index = entries.Count - 1; index >= 0; index--)
        {
            AuditEntry entry = entries[index];
            if (entry.Action != action)
            {
                continue;
            }
            if (action != AuditEntry.AuditAction.Edit || entry.Comment.CompareTo("Tide Data Reset") != 0)
            {
                return entry;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the newest entry with the given action only when that action is Rename; for any
    /// other action the scan finds nothing and the method returns null.
    /// </summary>
    internal static AuditEntry FindLastRename(AuditEntryList entries, AuditEntry.AuditAction action)
    {
        for (int index = entries.Count - 1; index >= 0; index--)
        {
            AuditEntry entry = entries[index];
            if (entry.Action == action && action == AuditEntry.AuditAction.Rename)
            {
                return entry;
            }
        }
        return null;
    }

    /// <summary>
    /// Recentres an unsigned 16-bit style value on 32768 and multiplies by 32: 32769 gives 32 and
    /// 32768 gives 0. The scale argument is not read.
    /// </summary>
    internal static int ToScaledOffset(FixedPointScale* scale, int value)
    {
        return (value - 32768) * 32;
    }

    /// <summary>
    /// Copies the first 32-bit word of the owner into result and returns result.
    /// </summary>
    internal static IntHolder* GetHead(TreeOwner* owner, IntHolder* result)
    {
        *(int*)result = *(int*)owner;
        return result;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool AreEqual(IntPair* left, IntPair* right)
    {
        return *(int*)left == *(int*)right;
    }

    /// <summary>
    /// The position of value inside the vector is captured as an index before the growth call, so
    /// the source can be found again from the start pointer after that call, even if value pointed
    /// at one of the vector's own elements.
    /// </summary>
    internal static void PushBackDouble(DoubleVector* vector, double* value)
    {
        uint last = (uint)(*(int*)((nint)vector + 4));
        bool insideVector = (nuint)(nint)value < last && (uint)(*(int*)vector) <= (nuint)(nint)value;
        nint index = (nint)value - *(int*)vector >> 3;
        // End equal to capacity end means the vector is full, so b is called with a request for
        // one more element.
        if ((int)last == *(int*)((nint)vector + 8))
        {
            b(vector, 1u);
        }

        double* slot = (double*)*(int*)((nint)vector + 4);
        if (insideVector)
        {
            double* source = (double*)(index * 8 + *(int*)vector);
            bool copied = false;
            // OnCopyFailure runs only if the copy throws; the exception then keeps propagating and
            // end is not advanced, so the half-written slot never becomes part of the vector.
            try
            {
                if (slot != null)
                {
                    *slot = *source;
                }
                copied = true;
            }
            finally
            {
                if (!copied)
                {
                    OnCopyFailure((void*)slot, (void*)slot);
                }
            }
        }
        else if (slot != null)
        {
            *slot = *value;
        }

        *(int*)((nint)vector + 4) += 8;
    }


    /// <summary>
    /// Passes the stored start pointer to d.
    /// </summary>
    internal static void FreeContainer(ContainerHandle* handle)
    {
        d((void*)*(int*)handle);
    }

    /// <summary>
    /// Zeroes both header words, then stores the value a returns for this handle in the first word;
    /// the allocator and factory are not read.
    /// </summary>
    internal static ContainerHandle* InitializeContainer(ContainerHandle* handle, Allocator* allocator, NodeFactory* factory)
    {
        *(int*)handle = 0;
        *(int*)((nint)handle + 4) = 0;
        *(int*)handle = (int)a((TreeRoot*)handle);
        return handle;
    }

    /// <summary>
    /// Stores the node pointer as a 32-bit word in the reference.
    /// </summary>
    internal static NodeHeadRef* InitializeHeadRef(NodeHeadRef* reference, TreeNode* node, TreeSentinel* sentinel)
    {
        *(int*)reference = (int)node;
        return reference;
    }

    /// <summary>
    /// Recurses on the link at offset 8 and loops along the link at offset 0, so call depth grows
    /// only with chains of offset-8 links. Each node's block at offset 20 goes to ReleaseBlocks
    /// before the node goes to d, and the node is read before it is handed over.
    /// </summary>
    internal static void DestroyTree(TreeOwner* owner, TreeNode* node)
    {
        while (*(sbyte*)((nint)node + 13) == 0)
        {
            DestroyTree(owner, (TreeNode*)*(int*)((nint)node + 8));
            TreeNode* next = (TreeNode*)*(int*)node;
            NodeHolder* holder = (NodeHolder*)((nint)node + 16);
            ReleaseBlocks((DoubleVector*)((nint)holder + 4));
            d((void*)node);
            node = next;
        }
    }

    /// <summary>
    /// Returns null for zero without calling c. The cap 134217727 is the largest count whose byte
    /// size fits in uint, since 134217727 × 32 = 4294967264. A larger count, or a null block from
    /// c, calls i and returns null.
    /// </summary>
    internal static TreeNode* AllocateTreeNodes(uint count, TreeNode* hint)
    {
        if (count == 0u)
        {
            return null;
        }
        void* block = count <= 134217727u ? c(count * 32u) : null;
        if (block == null)
        {
            i();
            return null;
        }
        return (TreeNode*)block;
    }

    /// <summary>
    /// Releases a single node the same way DestroyTree does, without touching its links.
    /// </summary>
    internal static void DestroyTreeNode(TreeOwner* owner, TreeNode* node)
    {
        NodeHolder* holder = (NodeHolder*)((nint)node + 16);
        ReleaseBlocks((DoubleVector*)((nint)holder + 4));
        d((void*)node);
    }

    /// <summary>
    /// Binary search over an ascending range that returns the first element not less than value, or
    /// last when every element is less. For [1,3,3,5] and key 3: the middle of 4 is 3, not less, so
    /// count becomes 2; the middle of 2 is again 3, so count becomes 1; 1 is less, so first moves
    /// to index 1, which is returned.
    /// </summary>
    internal static double* LowerBound(double* first, double* last, double* value, DoubleComparer comparer, int* tag)
    {
        int count = (int)((nint)last - (nint)first >> 3);
        if (count > 0)
        {
            double key = *value;
            do
            {
                int half = count / 2;
                double* middle = first + half;
                if (*middle < key)
                {
                    first = middle + 1;
                    count -= half + 1;
                }
                else
                {
                    count = half;
                }
            } while (count > 0);
        }
        return first;
    }

    /// <summary>
    /// Three-way partition around a median-chosen pivot. It writes the bounds of the run of
    /// elements equal to the pivot to result at offsets 0 and 4. Elements before that run are less
    /// and elements after it are greater.
    /// </summary>
    internal static SortState* PartitionByMedian(SortState* result, double* first, double* last, DoubleComparer comparer)
    {
        // Median leaves the median of first, middle and the last element at middle, which becomes
        // the initial one-element equal run.
        double* middle = first + (last - first) / 2;
        Median(first, middle, last - 1, comparer);
        double* pivotFirst = middle;
        double* pivotLast = middle + 1;

        // Widens the equal run over neighbours already equal to the pivot, so they are not scanned
        // again.
        while (first < pivotFirst)
        {
            double previous = *(pivotFirst - 1);
            double pivot = *pivotFirst;
            if (previous < pivot || pivot < previous)
            {
                break;
            }
            pivotFirst--;
        }

        while (pivotLast < last)
        {
            double current = *pivotLast;
            double pivot = *pivotFirst;
            if (current < pivot || pivot < current)
            {
                break;
            }
            pivotLast++;
        }

        double* greater = pivotLast;
        double* lesser = pivotFirst;
        while (true)
        {
            // Moves right past greater elements and swaps equal ones onto the right end of the
            // run; it stops at an element less than the pivot.
            for (; greater < last; greater++)
            {
                double pivot = *pivotFirst;
                double current = *greater;
                if (pivot < current)
                {
                    continue;
                }
                if (current < pivot)
                {
                    break;
                }
                if (pivotLast != greater)
                {
                    double temp = *pivotLast;
                    *pivotLast = current;
                    *greater = temp;
                }
                pivotLast++;
            }

            // Mirror scan leftward that pulls equal elements onto the left end of the run and
            // stops at an element greater than the pivot.
            for (; first < lesser; lesser--)
            {
                double* candidate = lesser - 1;
                double current = *candidate;
                double pivot = *pivotFirst;
                if (current < pivot)
                {
                    continue;
                }
                if (pivot < current)
                {
                    break;
                }
                pivotFirst--;
                if (pivotFirst != candidate)
                {
                    double temp = *pivotFirst;
                    *pivotFirst = current;
                    *candidate = temp;
                }
            }

            // Left side is done but the right side holds a smaller element. The run shifts one
            // place right: its first element moves to pivotLast, and the small element swaps into
            // the old pivotFirst slot.
            if (lesser == first)
            {
                if (greater == last)
                {
                    break;
                }
                if (pivotLast != greater)
                {
                    double temp = *pivotFirst;
                    *pivotFirst = *pivotLast;
                    *pivotLast = temp;
                }
                pivotLast++;
                double swapped = *pivotFirst;
                *pivotFirst = *greater;
                *greater = swapped;
                pivotFirst++;
                greater++;
            }
            else if (greater == last)
            {
                lesser--;
                pivotFirst--;
                if (lesser != pivotFirst)
                {
                    double temp = *lesser;
                    *lesser = *pivotFirst;
                    *pivotFirst = temp;
                }
                pivotLast--;
                double swapped = *pivotFirst;
                *pivotFirst = *pivotLast;
                *pivotLast = swapped;
            }
            else
            {
                lesser--;
                double temp = *greater;
                *greater = *lesser;
                *lesser = temp;
                greater++;
            }
        }
        *(int*)result = (int)pivotFirst;
        *(int*)((nint)result + 4) = (int)pivotLast;
        return result;
    }

    /// <summary>
    /// Byte count is element count × 8, so 3 doubles make 24 bytes. The return value is the pointer
    /// a gives back, advanced by that many bytes.
    /// </summary>
    internal static double* MoveDoubles(double* first, double* last, double* destination, SortArgs* args, double* hint, MemMover mover)
    {
        uint byteCount = (uint)(int)(((nint)last - (nint)first >> 3) * 8);
        return (double*)((nint)a((void*)destination, (void*)first, byteCount) + (int)byteCount);
    }

    /// <summary>
    /// Here last is inclusive. Ranges longer than 40 use the median of three medians of three,
    /// spaced step elements apart. For count 48, step is 6, so the triples are (0,6,12), (middle−6,
    /// middle, middle+6) and (42,48 from first,…). A final SortThree on the three middle elements
    /// puts the chosen pivot at middle.
    /// </summary>
    internal static void Median(double* first, double* middle, double* last, DoubleComparer comparer)
    {
        int count = (int)((nint)last - (nint)first >> 3);
        if (40 < count)
        {
            uint step = (uint)((count + 1) / 8);
            int stepBytes = (int)(step * 8u);
            int twoStepBytes = (int)step * 16;
            double* firstMiddle = (double*)((nint)first + stepBytes);
            SortThree(first, firstMiddle, (double*)((nint)first + twoStepBytes), comparer);
            SortThree((double*)((nint)middle - stepBytes), middle, (double*)((nint)middle + stepBytes), comparer);
            double* lastMiddle = (double*)((nint)last - stepBytes);
            SortThree((double*)((nint)last - twoStepBytes), lastMiddle, last, comparer);
            SortThree(firstMiddle, middle, lastMiddle, comparer);
        }
        else
        {
            SortThree(first, middle, last, comparer);
        }
    }

    /// <summary>
    /// Ascending insertion sort. A value smaller than the first element sends the whole sorted
    /// prefix to a, which places it one slot later, and the value goes at the front. Otherwise the
    /// inner loop needs no bound check, because *first is not greater than value and stops it.
    /// </summary>
    internal static void InsertionSort(double* first, double* last, DoubleComparer comparer, double* hint)
    {
        if (first == last)
        {
            return;
        }
        for (double* next = first + 1; next != last; next++)
        {
            double value = *next;
            if (value < *first)
            {
                uint byteCount = (uint)(int)(((nint)next - (nint)first >> 3) * 8);
                a((void*)((nint)next - (int)byteCount + 8), (void*)first, byteCount);
                *first = value;
            }
            else
            {
                double* hole = next;
                for (double* previous = next - 1; value < *previous; previous--)
                {
                    *hole = *previous;
                    hole = previous;
                }
                *hole = value;
            }
        }
    }

    /// <summary>
    /// Sorts the three values in place. For 3,2,1: the first swap gives 2,3,1; the second gives
    /// 2,1,3 with temp 1; since 1 &lt; 2, the result is 1,2,3.
    /// </summary>
    internal static void SortThree(double* first, double* middle, double* last, DoubleComparer comparer)
    {
        if (*middle < *first)
        {
            double temp = *middle;
            *middle = *first;
            *first = temp;
        }
        if (*last < *middle)
        {
            double temp = *last;
            *last = *middle;
            *middle = temp;
            if (temp < *first)
            {
                *middle = *first;
                *first = temp;
            }
        }
    }

    /// <summary>
    /// Max-heap sift. The hole first moves down to the bottom along the larger child, then value
    /// rises back toward top while its parent is smaller. For [9,7,8], hole 0, bottom 3, value 5: 8
    /// fills slot 0 and the hole reaches 2; the parent 8 is not smaller, so 5 lands at 2, giving
    /// [8,7,5].
    /// </summary>
    internal static void AdjustHeap(double* heap, int hole, int bottom, double* value, DoubleComparer comparer)
    {
        int top = hole;
        int child = hole * 2 + 2;
        while (child < bottom)
        {
            if (heap[child] < heap[child - 1])
            {
                child--;
            }
            heap[hole] = heap[child];
            hole = child;
            child = child * 2 + 2;
        }

        // When child equals bottom, only a left child exists, at bottom−1, and the hole moves into
        // it.
        if (child == bottom)
        {
            heap[hole] = heap[bottom - 1];
            hole = bottom - 1;
        }

        int parent = (hole - 1) / 2;
        while (top < hole)
        {
            double parentValue = heap[parent];
            if (!(parentValue < *value))
            {
                break;
            }
            heap[hole] = parentValue;
            hole = parent;
            parent = (parent - 1) / 2;
        }

        heap[hole] = *value;
    }

    /// <summary>
    /// Hands the field at offset 4 to i.
    /// </summary>
    internal static void ReleaseBlockOwner(BlockOwner* owner)
    {
        i((NativeGrid*)((nint)owner + 4));
    }

    /// <summary>
    /// Same push pattern as PushBackDouble for 4-byte ints. Here the source is recomputed from the
    /// start pointer after the growth call whenever value lay inside the vector.
    /// </summary>
    internal static void AppendInt(IntVector* vector, int* value)
    {
        uint last = (uint)(*(int*)((nint)vector + 4));
        bool insideVector = (nuint)(nint)value < last && (uint)(*(int*)vector) <= (nuint)(nint)value;
        nint index = (nint)value - *(int*)vector >> 2;
        if ((int)last == *(int*)((nint)vector + 8))
        {
            c(vector, 1u);
        }
        int* source = insideVector ? (int*)(index * 4 + *(int*)vector) : value;
        int* slot = (int*)*(int*)((nint)vector + 4);
        bool copied = false;
        try
        {
            if (slot != null)
            {
                *slot = *source;
            }
            copied = true;
        }
        finally
        {
            if (!copied)
            {
                OnCopyFailure((void*)slot, (void*)slot);
            }
        }
        *(int*)((nint)vector + 4) += 4;
    }



    /// <summary>
    /// Passes the stored start pointer to d.
    /// </summary>
    internal static void FreeBufferHolder(BufferHolder* holder)
    {
        d((void*)*(int*)holder);
    }

    /// <summary>
    /// Same teardown walk as the TreeNode overload; each node goes straight to d with no per-node
    /// payload release.
    /// </summary>
    internal static void DestroyTree(ListOwner* owner, ListNode* node)
    {
        while (*(sbyte*)((nint)node + 13) == 0)
        {
            DestroyTree(owner, (ListNode*)*(int*)((nint)node + 8));
            ListNode* next = (ListNode*)*(int*)node;
            d((void*)node);
            node = next;
        }
    }




    /// <summary>
    /// Copies one 32-bit word from source to target.
    /// </summary>
    internal static IntTarget* CopyValue(IntSource* source, IntTarget* target)
    {
        *(int*)target = *(int*)source;
        return target;
    }

    internal static void FreeHandleOwner(HandleOwner* owner)
    {
        d((void*)*(int*)owner);
    }

    /// <summary>
    /// Equality by the first 32-bit word only.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool AreEqual(HandleRef* left, HandleRef* right)
    {
        return *(int*)left == *(int*)right;
    }

    /// <summary>
    /// Zeroes both header words, then stores the result of a for this owner in the first word.
    /// </summary>
    internal static HandleOwner* InitializeHandleOwner(HandleOwner* owner, Allocator* allocator, Allocator2* secondAllocator)
    {
        *(int*)owner = 0;
        *(int*)((nint)owner + 4) = 0;
        *(int*)owner = (int)a((NodeTable*)owner);
        return owner;
    }

    internal static void FreeNodeBlock(NodeTable* table, NodeBlock* block)
    {
        d((void*)block);
    }

    internal static RootRef* InitializeRootRef(RootRef* reference, TreeNodeRef* node, RootSentinel* sentinel)
    {
        *(int*)reference = (int)node;
        return reference;
    }



    internal static HeadRef* InitializeHeadRef(HeadRef* reference, NodeBlock* block, HeadSentinel* sentinel)
    {
        *(int*)reference = (int)block;
        return reference;
    }

    /// <summary>
    /// Same allocation rule as AllocateTreeNodes for 28-byte blocks: 153391689 × 28 = 4294967292 is
    /// the largest size that fits in uint.
    /// </summary>
    internal static NodeBlock* AllocateNodeBlocks(uint count, NodeBlock* hint)
    {
        if (count == 0u)
        {
            return null;
        }
        void* block = count <= 153391689u ? c(count * 28u) : null;
        if (block == null)
        {
            i();
            return null;
        }
        return (NodeBlock*)block;
    }

    internal static void FreeRootOwner(RootOwner* owner)
    {
        d((void*)*(int*)owner);
    }

    /// <summary>
    /// Same walk as the other DestroyTree overloads: recursion on offset 8, iteration on offset 0,
    /// stopping at the nonzero flag at offset 13.
    /// </summary>
    internal static void DestroyTree(TreeDisposer* disposer, TreeNodeRef* node)
    {
        while (*(sbyte*)((nint)node + 13) == 0)
        {
            DestroyTree(disposer, (TreeNodeRef*)*(int*)((nint)node + 8));
            TreeNodeRef* next = (TreeNodeRef*)*(int*)node;
            d((void*)node);
            node = next;
        }
    }

    /// <summary>
    /// 20-byte elements; 214748364 × 20 = 4294967280 is the largest fitting size.
    /// </summary>
    internal static TreeNodeRef* AllocateNodeRefs(uint count, TreeNodeRef* hint)
    {
        if (count == 0u)
        {
            return null;
        }
        void* block = count <= 214748364u ? c(count * 20u) : null;
        if (block == null)
        {
            i();
            return null;
        }
        return (TreeNodeRef*)block;
    }

    internal static void ReleaseNestedOwner(NestedOwner* owner)
    {
        b((ResourceOwner*)owner);
    }




    internal static PointerRef* InitializePointerRef(PointerRef* reference, PointerSource* source, PointerSentinel* sentinel)
    {
        *(int*)reference = (int)source;
        return reference;
    }

 

    /// <summary>
    /// Reinterprets field as a double pointer only when kind is 2; for any other kind it returns
    /// null.
    /// </summary>
    internal static double* GetDoubleFieldPointer(int index, int kind, DispatchTable* table, void* field, DispatchContext context, bqe.DispatchKind dispatchKind, DispatchSink* sink, DispatchSink2* secondSink)
    {
        return kind == 2 ? (double*)field : null;
    }

    /// <summary>
    /// The block is stored 12 bytes into the owner.
    /// </summary>
    internal static void ReleaseInnerOwner(InnerOwner* owner)
    {
        TidyInnerBlock((InnerBlock*)((nint)owner + 12));
    }

    /// <summary>
    /// Does nothing when the start word is zero. After cleanup all three header words are zeroed,
    /// so a second call is a no-op.
    /// </summary>
    internal static void TidyInnerBlock(InnerBlock* block)
    {
        if (*(int*)block != 0)
        {
            a((BlockDisposer*)block);
            d((void*)*(int*)block);
            *(int*)block = 0;
            *(int*)((nint)block + 4) = 0;
            *(int*)((nint)block + 8) = 0;
        }
    }

    /// <summary>
    /// The state at offset 112 goes to a first and then to dbn.
    /// </summary>
    internal static void ReleaseLargeState(LargeState* state)
    {
        LargeState* inner = (LargeState*)((nint)state + 112);
        a(inner);
        dbn((StateHandle*)inner);
    }

    internal static void DestroyRecordList(RecordList* list)
    {
        daj(list);
    }

    /// <summary>
    /// Elements are 144 bytes, so the index comes from a division rather than a shift. The element
    /// copy goes through a instead of a plain assignment.
    /// </summary>
    internal static void PushBackRow(RecordList* list, NativeRowHandle* value)
    {
        uint last = (uint)(*(int*)((nint)list + 4));
        bool insideList = (nuint)(nint)value < last && (uint)(*(int*)list) <= (nuint)(nint)value;
        nint index = ((nint)value - *(int*)list) / 144;
        if ((int)last == *(int*)((nint)list + 8))
        {
            a(list, 1u);
        }
        NativeRowHandle* source = insideList ? (NativeRowHandle*)(index * 144 + *(int*)list) : value;
        NativeRowHandle* slot = (NativeRowHandle*)*(int*)((nint)list + 4);
        bool copied = false;
        try
        {
            if (slot != null)
            {
                a(slot, source);
            }
            copied = true;
        }
        finally
        {
            if (!copied)
            {
                OnCopyFailure((void*)slot, (void*)slot);
            }
        }
        *(int*)((nint)list + 4) += 144;
    }

    internal static IntValue* GetHead(NodeOwner* owner, IntValue* result)
    {
        *(int*)result = *(int*)owner;
        return result;
    }

    internal static void DestroyPointerList(PointerList* list)
    {
        TidyPointerList(list);
    }

    /// <summary>
    /// Same push pattern for 4-byte grid pointers; only the pointer word is copied, never the grid.
    /// </summary>
    internal static void PushBackGrid(PointerList* list, NativeGrid** value)
    {
        uint last = (uint)(*(int*)((nint)list + 4));
        bool insideList = (nuint)(nint)value < last && (uint)(*(int*)list) <= (nuint)(nint)value;
        nint index = (nint)value - *(int*)list >> 2;
        if ((int)last == *(int*)((nint)list + 8))
        {
            a(list, 1u);
        }

        NativeGrid** slot = (NativeGrid**)*(int*)((nint)list + 4);
        if (insideList)
        {
            NativeGrid** source = (NativeGrid**)(index * 4 + *(int*)list);
            bool copied = false;
            try
            {
                if (slot != null)
                {
                    *(int*)slot = *(int*)source;
                }
                copied = true;
            }
            finally
            {
                if (!copied)
                {
                    OnCopyFailure((void*)slot, (void*)slot);
                }
            }
        }
        else if (slot != null)
        {
            *(int*)slot = *(int*)value;
        }

        *(int*)((nint)list + 4) += 4;
    }

    internal static void FreeListDisposer(ListDisposer* disposer)
    {
        d((void*)*(int*)disposer);
    }

    /// <summary>
    /// Capacity in 144-byte elements: 288 bytes between start and capacity end gives 2.
    /// </summary>
    internal static uint GetRecordCapacity(RecordList* list)
    {
        return (uint)((*(int*)((nint)list + 8) - *(int*)list) / 144);
    }

    /// <summary>
    /// Writes the end pointer at offset 4, not the start, into result.
    /// </summary>
    internal static BeginRef* GetRecordEnd(RecordList* list, BeginRef* result)
    {
        *(int*)result = *(int*)((nint)list + 4);
        return result;
    }

    /// <summary>
    /// Same teardown walk for table entries.
    /// </summary>
    internal static void DestroyTree(NodeOwner* owner, NodeTableEntry* node)
    {
        while (*(sbyte*)((nint)node + 13) == 0)
        {
            DestroyTree(owner, (NodeTableEntry*)*(int*)((nint)node + 8));
            NodeTableEntry* next = (NodeTableEntry*)*(int*)node;
            d((void*)node);
            node = next;
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool AreEqual(IntValue* left, IntValue* right)
    {
        return *(int*)left == *(int*)right;
    }

    /// <summary>
    /// Capacity in 4-byte slots: a 16-byte span gives 4.
    /// </summary>
    internal static uint GetPointerCapacity(PointerList* list)
    {
        return (uint)(*(int*)((nint)list + 8) - *(int*)list >> 2);
    }

    internal static void TidyPointerList(PointerList* list)
    {
        if (*(int*)list != 0)
        {
            a((BlockDisposer*)list);
            d((void*)*(int*)list);
            *(int*)list = 0;
            *(int*)((nint)list + 4) = 0;
            *(int*)((nint)list + 8) = 0;
        }
    }

    internal static NodeRef* InitializeNodeRef(NodeRef* reference, NodeTableEntry* node, NodeSentinel* sentinel)
    {
        *(int*)reference = (int)node;
        return reference;
    }

    /// <summary>
    /// Lexicographic order on two ints: (1,5) is less than (2,0), and (2,3) is less than (2,4).
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsLess(Pair* left, Pair* right)
    {
        int leftFirst = *(int*)left;
        int rightFirst = *(int*)right;
        return leftFirst < rightFirst
            || (leftFirst == rightFirst && *(int*)((nint)left + 4) < *(int*)((nint)right + 4));
    }

    /// <summary>
    /// 24-byte entries; 178956970 × 24 = 4294967280 is the largest fitting size.
    /// </summary>
    internal static NodeTableEntry* AllocateTableEntries(uint count, NodeTableEntry* hint)
    {
        if (count == 0u)
        {
            return null;
        }
        void* block = count <= 178956970u ? c(count * 24u) : null;
        if (block == null)
        {
            i();
            return null;
        }
        return (NodeTableEntry*)block;
    }
}
