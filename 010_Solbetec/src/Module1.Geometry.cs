/*
 * Geometry helpers that work on native memory through raw pointers. Bounds are four doubles (min
 * X, min Y, max X, max Y), points and vectors are runs of doubles read from offset 0, and a
 * triangle is three consecutive NativeRecord vertices. Sorting support picks a pivot and does a
 * three-way partition on arrays of two-double points, ordered by X and then Y. Lists are
 * three-pointer blocks (begin, end, capacity); their release routines clear all three pointers so
 * a second release does nothing. Measure routines combine an absolute value from cle or cjv with a
 * mean height above a base Z.
 */
using System;

internal partial class Module1
{
    /// <summary>
    /// Swaps the X pair and then the Y pair so that extents[0] &lt;= extents[2] and extents[1]
    /// &lt;= extents[3], which GetBoundsArea and ContainsPoint expect; for example (4, 1, 2, 3)
    /// becomes (2, 1, 4, 3).
    /// </summary>
    internal static unsafe void OrderBoundsExtents(Bounds* bounds)
    {
        double* extents = (double*)bounds;
        if (extents[0] > extents[2])
        {
            double minX = extents[0];
            extents[0] = extents[2];
            extents[2] = minX;
        }
        if (extents[1] > extents[3])
        {
            double minY = extents[1];
            extents[1] = extents[3];
            extents[3] = minY;
        }
    }

    /// <summary>
    /// Returns the address 8 bytes past value, read as a NativeSlot2; nothing is read or written.
    /// </summary>
    internal static unsafe NativeSlot2* GetTailPointer(dk5* value)
    {
        return (NativeSlot2*)((byte*)value + 8);
    }

    /// <summary>
    /// Only the first byte is tested and set to zero, so a flag that is already clear is not
    /// written.
    /// </summary>
    internal static unsafe void ClearFlag(dk5* flag)
    {
        if (*(byte*)flag != 0)
        {
            *(byte*)flag = 0;
        }
    }

    internal static unsafe void Reset(NativeSlot3* slot)
    {
    }

    /// <summary>
    /// Each of these three initializers stores one call result (i or h) in its static field;
    /// nothing here orders them.
    /// </summary>
    internal static unsafe void InitializeFirstStore()
    {
        bxc = i();
    }

    internal static unsafe void InitializeSecondStore()
    {
        bxa = i();
    }

    internal static unsafe void InitializeThirdStore()
    {
        bw8 = h();
    }

    /// <summary>
    /// Computes (maxY - minY) * (maxX - minX); for (1, 2, 4, 6) that is 4 * 3 = 12. The result is
    /// negative if only one axis is reversed, so extents should first go through
    /// OrderBoundsExtents.
    /// </summary>
    internal static unsafe double GetBoundsArea(Bounds* bounds)
    {
        double* extents = (double*)bounds;
        return (extents[3] - extents[1]) * (extents[2] - extents[0]);
    }

    /// <summary>
    /// The point is inside when it lies strictly on the same side of all three directed edges, so
    /// either winding order works. A point on an edge or vertex makes one Cross2D zero and returns
    /// false, as does any point when the triangle is degenerate.
    /// </summary>
    internal static unsafe bool IsPointInsideTriangle(NativeRecord* point, Triangle* triangle)
    {
        NativeRecord* firstVertex = (NativeRecord*)triangle;
        NativeRecord* secondVertex = firstVertex + 1;
        NativeRecord* thirdVertex = firstVertex + 2;
        double firstSide = Cross2D(point, firstVertex, secondVertex);
        double secondSide = Cross2D(point, secondVertex, thirdVertex);
        double thirdSide = Cross2D(point, thirdVertex, firstVertex);
        return firstSide > 0d && secondSide > 0d && thirdSide > 0d
            || firstSide < 0d && secondSide < 0d && thirdSide < 0d;
    }

    /// <summary>
    /// Sum of squares of X, Y and Z with no square root; (3, 4, 0) gives 25.
    /// </summary>
    internal static unsafe double SquaredLength(NativeRecord* vector)
    {
        double* components = (double*)vector;
        double x = components[0];
        double y = components[1];
        double z = components[2];
        return x * x + y * y + z * z;
    }

    /// <summary>
    /// Reads only X ([0]) and Y ([1]). The sign tells which side of the directed edge start-&gt;end
    /// the point is on: start (0,0), end (1,0), point (0,1) gives 1*1 - 0*0 = 1, so points to the
    /// left are positive.
    /// </summary>
    internal static unsafe double Cross2D(NativeRecord* point, NativeRecord* start, NativeRecord* end)
    {
        double* p = (double*)point;
        double* s = (double*)start;
        double* e = (double*)end;
        return (p[1] - s[1]) * (e[0] - s[0]) - (e[1] - s[1]) * (p[0] - s[0]);
    }

    /// <summary>
    /// Euclidean length over three components; (3, 4, 0) gives 5.
    /// </summary>
    internal static unsafe double Length(NativeRecord* vector)
    {
        double* components = (double*)vector;
        double x = components[0];
        double y = components[1];
        double z = components[2];
        return Math.Sqrt(x * x + y * y + z * z);
    }

    /// <summary>
    /// Three-way partition of [first, last), which must be non-empty, with last exclusive. The
    /// median guess is moved to mid and used as the pivot; on return result holds two pointers
    /// bounding the run of elements equivalent to it (neither IsLessPoint in either direction),
    /// with smaller points before and larger after.
    /// </summary>
    internal static unsafe dlm* PartitionPoints(dlm* result, NativeSlot2* first, NativeSlot2* last, dla comparer)
    {
        NativeSlot2* mid = first + (last - first) / 2;
        // The inclusive end last - 1 is passed because SortPointsRecursive and SortThreePoints
        // treat their last argument as a real element.
        SortPointsRecursive(first, mid, last - 1, comparer);
        NativeSlot2* pivotFirst = mid;
        NativeSlot2* pivotLast = mid + 1;
        // Grow the pivot band [pivotFirst, pivotLast) outward over neighbours the median pass
        // already left equal to the pivot.
        while (first < pivotFirst && !IsLessPoint(pivotFirst - 1, pivotFirst) && !IsLessPoint(pivotFirst, pivotFirst - 1))
        {
            pivotFirst--;
        }
        while (pivotLast < last && !IsLessPoint(pivotLast, pivotFirst) && !IsLessPoint(pivotFirst, pivotLast))
        {
            pivotLast++;
        }
        NativeSlot2* greaterFirst = pivotLast;
        NativeSlot2* greaterLast = pivotFirst;
        while (true)
        {
            // Scans right: larger points stay where they are, equal points are swapped onto the
            // band's right end, and a smaller point stops the scan because it belongs on the left.
            for (; greaterFirst < last; greaterFirst++)
            {
                if (IsLessPoint(pivotFirst, greaterFirst))
                {
                    continue;
                }
                if (IsLessPoint(greaterFirst, pivotFirst))
                {
                    break;
                }
                if (pivotLast != greaterFirst)
                {
                    SwapDouble((double*)pivotLast, (double*)greaterFirst);
                    SwapDouble((double*)pivotLast + 1, (double*)greaterFirst + 1);
                }
                pivotLast++;
            }
            // Scans left: smaller points stay, equal points are swapped onto the band's left end,
            // and a larger point stops the scan.
            for (; first < greaterLast; greaterLast--)
            {
                if (IsLessPoint(greaterLast - 1, pivotFirst))
                {
                    continue;
                }
                if (IsLessPoint(pivotFirst, greaterLast - 1))
                {
                    break;
                }
                pivotFirst--;
                if (pivotFirst != greaterLast - 1)
                {
                    SwapDouble((double*)pivotFirst, (double*)(greaterLast - 1));
                    SwapDouble((double*)pivotFirst + 1, (double*)(greaterLast - 1) + 1);
                }
            }
            // When both scans hit their bounds, every element has been classified and the band is
            // final.
            if (greaterLast == first && greaterFirst == last)
            {
                break;
            }
            // No room remains on the left, so the smaller point at greaterFirst is rotated in: the
            // band's first element goes to its far end and the smaller point takes its old slot,
            // shifting the band right by one.
            if (greaterLast == first)
            {
                if (pivotLast != greaterFirst)
                {
                    SwapDouble((double*)pivotFirst, (double*)pivotLast);
                    SwapDouble((double*)pivotFirst + 1, (double*)pivotLast + 1);
                }
                pivotLast++;
                SwapDouble((double*)pivotFirst, (double*)greaterFirst);
                SwapDouble((double*)pivotFirst + 1, (double*)greaterFirst + 1);
                pivotFirst++;
                greaterFirst++;
            }
            else if (greaterFirst == last)
            {
                greaterLast--;
                pivotFirst--;
                if (greaterLast != pivotFirst)
                {
                    SwapDouble((double*)greaterLast, (double*)pivotFirst);
                    SwapDouble((double*)greaterLast + 1, (double*)pivotFirst + 1);
                }
                pivotLast--;
                SwapDouble((double*)pivotFirst, (double*)pivotLast);
                SwapDouble((double*)pivotFirst + 1, (double*)pivotLast + 1);
            }
            else
            {
                greaterLast--;
                SwapDouble((double*)greaterFirst, (double*)greaterLast);
                SwapDouble((double*)greaterFirst + 1, (double*)greaterLast + 1);
                greaterFirst++;
            }
        }
        ((NativeSlot2**)result)[0] = pivotFirst;
        ((NativeSlot2**)result)[1] = pivotLast;
        return result;
    }

    /// <summary>
    /// Arranges the first, middle and last entries so mid holds a median guess; it sorts at most
    /// four triples and does not recurse. Above 40 elements it uses the median of three medians:
    /// count 48 gives step = 49 / 8 = 6, sampling offsets 0, 6, 12 around first, mid and last.
    /// </summary>
    internal static unsafe void SortPointsRecursive(NativeSlot2* first, NativeSlot2* mid, NativeSlot2* last, dla comparer)
    {
        long count = last - first;
        if (40 < count)
        {
            long step = (count + 1) / 8;
            long twoSteps = step * 2;
            SortThreePoints(first, first + step, first + twoSteps, comparer);
            SortThreePoints(mid - step, mid, mid + step, comparer);
            SortThreePoints(last - twoSteps, last - step, last, comparer);
            SortThreePoints(first + step, mid, last - step, comparer);
        }
        else
        {
            SortThreePoints(first, mid, last, comparer);
        }
    }

    /// <summary>
    /// Lexicographic order on the first two doubles: X first, then Y only when the X values are
    /// equal. Any comparison with NaN is false, so such a point is treated as equivalent to
    /// everything.
    /// </summary>
    internal static unsafe bool IsLessPoint(NativeSlot2* left, NativeSlot2* right)
    {
        double leftX = *(double*)left;
        double rightX = *(double*)right;
        if (leftX < rightX)
        {
            return true;
        }
        if (leftX == rightX)
        {
            return ((double*)left)[1] < ((double*)right)[1];
        }
        return false;
    }

    /// <summary>
    /// Sorts the three entries ascending with at most three comparisons. Only the first two doubles
    /// of each entry are exchanged; comparer is not consulted.
    /// </summary>
    internal static unsafe void SortThreePoints(NativeSlot2* first, NativeSlot2* mid, NativeSlot2* last, dla comparer)
    {
        if (IsLessPoint(mid, first))
        {
            SwapDouble((double*)mid, (double*)first);
            SwapDouble((double*)mid + 1, (double*)first + 1);
        }
        if (IsLessPoint(last, mid))
        {
            SwapDouble((double*)last, (double*)mid);
            SwapDouble((double*)last + 1, (double*)mid + 1);
            if (IsLessPoint(mid, first))
            {
                SwapDouble((double*)mid, (double*)first);
                SwapDouble((double*)mid + 1, (double*)first + 1);
            }
        }
    }

    internal static unsafe void ReleaseListA(dlq* list)
    {
        DisposeListA(list);
    }

    internal static unsafe void ReleaseListB(dls* list)
    {
        DisposeListB(list);
    }

    /// <summary>
    /// The layout is begin, end and capacity pointers. The block runs only when begin is non-null.
    /// It passes the list to a and the buffer to c, then nulls all three pointers so a repeated
    /// call is a no-op.
    /// </summary>
    internal static unsafe void DisposeListA(dlq* list)
    {
        void** storage = (void**)list;
        if (storage[0] != null)
        {
            a((IterationBase*)list);
            c(storage[0]);
            storage[0] = null;
            storage[1] = null;
            storage[2] = null;
        }
    }

    internal static unsafe void DisposeListB(dls* list)
    {
        void** storage = (void**)list;
        if (storage[0] != null)
        {
            a((IterationBase*)list);
            c(storage[0]);
            storage[0] = null;
            storage[1] = null;
            storage[2] = null;
        }
    }

    /// <summary>
    /// Adds other into target in place, component by component, and returns target so calls can be
    /// chained.
    /// </summary>
    internal static unsafe Vector4* AddVectors(Vector4* target, Vector4* other)
    {
        double* left = (double*)target;
        double* right = (double*)other;
        left[0] = right[0] + left[0];
        left[1] = right[1] + left[1];
        left[2] = left[2] + right[2];
        left[3] = right[3] + left[3];
        return target;
    }

    /// <summary>
    /// Reads a buffer pointer stored at byte offset 12 of the handle and treats it as 12-byte
    /// records of three ints; index * 12u is computed in uint. A record counts as empty only when
    /// all three ints are zero.
    /// </summary>
    internal static unsafe bool IsEmptySlot(NativeGeometryHandle* handle, uint index)
    {
        int* slot = (int*)(*(byte**)((byte*)handle + 12) + index * 12u);
        return slot[0] == 0 && slot[1] == 0 && slot[2] == 0;
    }

    /// <summary>
    /// Appends *value to the list. When value points into the list's own live range, its offset is
    /// taken before c(list, 1u) runs on a full list, and the element is then read back through
    /// storage[0] as it stands after that call. The end pointer advances even when the slot is
    /// null.
    /// </summary>
    internal static unsafe void InsertUIntElement(UIntList* list, uint* value)
    {
        uint** storage = (uint**)list;
        uint* end = storage[1];
        if (value < end && storage[0] <= value)
        {
            long index = value - storage[0];
            if (end == storage[2])
            {
                c(list, 1u);
            }
            uint* slot = storage[1];
            if (slot != null)
            {
                *slot = storage[0][index];
            }
        }
        else
        {
            if (end == storage[2])
            {
                c(list, 1u);
            }
            uint* slot = storage[1];
            if (slot != null)
            {
                *slot = *value;
            }
        }
        storage[1]++;
    }

    internal static unsafe void ReleaseUIntList(UIntList* list)
    {
        DisposeUIntList(list);
    }

    internal static unsafe void ReleaseUIntListVector(dma* vector)
    {
        DisposeUIntListVector(vector);
    }

    internal static unsafe void DisposeUIntList(UIntList* list)
    {
        void** storage = (void**)list;
        if (storage[0] != null)
        {
            a((IterationBase*)list);
            c(storage[0]);
            storage[0] = null;
            storage[1] = null;
            storage[2] = null;
        }
    }

    /// <summary>
    /// Each element is itself a UIntList, so DestroyRange releases every inner list in [begin, end)
    /// before the outer buffer is passed to c.
    /// </summary>
    internal static unsafe void DisposeUIntListVector(dma* vector)
    {
        UIntList** storage = (UIntList**)vector;
        if (storage[0] != null)
        {
            a((IterationBase*)vector);
            DestroyRange(vector, storage[0], storage[1]);
            c((void*)storage[0]);
            storage[0] = null;
            storage[1] = null;
            storage[2] = null;
        }
    }

    /// <summary>
    /// Same append logic as InsertUIntElement, including reading a value that aliases the list's
    /// own storage by index.
    /// </summary>
    internal static unsafe void AddUIntElement(UIntList* list, uint* value)
    {
        uint** storage = (uint**)list;
        uint* end = storage[1];
        if (value < end && storage[0] <= value)
        {
            long index = value - storage[0];
            if (end == storage[2])
            {
                c(list, 1u);
            }
            uint* slot = storage[1];
            if (slot != null)
            {
                *slot = storage[0][index];
            }
        }
        else
        {
            if (end == storage[2])
            {
                c(list, 1u);
            }
            uint* slot = storage[1];
            if (slot != null)
            {
                *slot = *value;
            }
        }
        storage[1]++;
    }

    /// <summary>
    /// Treats the pair as four ints and orders positions 0/2 and 1/3 independently, like
    /// OrderBoundsExtents; (5, 1, 2, 3) becomes (2, 1, 5, 3).
    /// </summary>
    internal static unsafe void SortPair(dmb* pair)
    {
        int* values = (int*)pair;
        if (values[0] > values[2])
        {
            int lower = values[0];
            values[0] = values[2];
            values[2] = lower;
        }
        if (values[1] > values[3])
        {
            int lower = values[1];
            values[1] = values[3];
            values[3] = lower;
        }
    }

    internal static unsafe void DestroyRange(dma* vector, UIntList* first, UIntList* last)
    {
        for (UIntList* current = first; current != last; current++)
        {
            DisposeUIntList(current);
        }
    }

    /// <summary>
    /// Reads three 2D points from six doubles and returns true if any two coincide exactly. No
    /// tolerance is applied, so nearly equal points count as distinct.
    /// </summary>
    internal static unsafe bool AreEqualPoints(PointPair* points)
    {
        double* coordinates = (double*)points;
        bool firstMatchesSecond = coordinates[0] == coordinates[2] && coordinates[1] == coordinates[3];
        bool secondMatchesThird = coordinates[2] == coordinates[4] && coordinates[3] == coordinates[5];
        bool thirdMatchesFirst = coordinates[4] == coordinates[0] && coordinates[5] == coordinates[1];
        return firstMatchesSecond || secondMatchesThird || thirdMatchesFirst;
    }

    /// <summary>
    /// Inclusive test: points on an edge or corner of the bounds count as inside, which requires
    /// ordered extents.
    /// </summary>
    internal static unsafe bool ContainsPoint(NativeSlot2* point, Bounds* bounds)
    {
        double* coordinates = (double*)point;
        double* extents = (double*)bounds;
        double x = coordinates[0];
        double y = coordinates[1];
        return x >= extents[0] && y >= extents[1] && x <= extents[2] && y <= extents[3];
    }

    internal static unsafe void DisposeHandleA(NativeIndexBlock* block)
    {
        b((NativeIndexRange*)block);
    }

    internal static unsafe void DisposeHandleB(NativeCoordinate* coordinate)
    {
        c((HandleRecord*)coordinate);
    }

    internal static unsafe void ResetEntry(Entry* entry)
    {
    }

    internal static unsafe void DisposeHandleC(NativeVector3* vector)
    {
        c((HandleRecord*)vector);
    }

    internal static unsafe void ReleaseEntries(EntryList* list)
    {
        DisposeElements(list);
    }

    /// <summary>
    /// Pointer arithmetic on the begin pointer in Entry-sized steps; the caller must keep index
    /// below the element count.
    /// </summary>
    internal static unsafe Entry* GetEntryAt(EntryList* list, uint index)
    {
        return *(Entry**)list + index;
    }

    internal static unsafe NativeVector3* InitializeFromRecord(NativeVector3* vector, HandleRecord* source)
    {
        b((HandleRecord*)vector, source);
        return vector;
    }

    internal static unsafe void DisposeElements(EntryList* list)
    {
        void** storage = (void**)list;
        if (storage[0] != null)
        {
            a((IterationBase*)list);
            c(storage[0]);
            storage[0] = null;
            storage[1] = null;
            storage[2] = null;
        }
    }

    /// <summary>
    /// values[0] is the absolute cle result over the three vertices. values[1] scales it by the
    /// distance from the mean vertex Z to baseZ: a result of 2 with Zs 1, 2, 3 and baseZ 0 gives 2
    /// * 2 = 4. Abs keeps both non-negative whether the triangle lies above or below baseZ.
    /// </summary>
    internal static unsafe Vector4.Measure* ComputeTriangleMeasure(Vector4.Measure* measure, Triangle* triangle, double baseZ)
    {
        double* values = (double*)measure;
        NativeRecord* vertices = (NativeRecord*)triangle;
        values[0] = Math.Abs(cle(vertices, vertices + 1, vertices + 2));
        values[1] = Math.Abs((GetCentroidZ(triangle) - baseZ) * values[0]);
        return measure;
    }

    /// <summary>
    /// Same pattern as the triangle measure, with cjv giving values[0] and cjq supplying the height
    /// compared with baseZ.
    /// </summary>
    internal static unsafe Vector4.Measure* ComputeSegmentMeasure(Vector4.Measure* measure, NativeIndexRange* range, double baseZ)
    {
        double* values = (double*)measure;
        values[0] = Math.Abs(cjv(range));
        values[1] = Math.Abs((cjq(range) - baseZ) * values[0]);
        return measure;
    }

    /// <summary>
    /// Same as ComputeTriangleMeasure, but with three separate vertex pointers, and the mean Z is
    /// computed inline.
    /// </summary>
    internal static unsafe Vector4.Measure* ComputeVertexMeasure(Vector4.Measure* measure, NativeRecord* first, NativeRecord* second, NativeRecord* third, double baseZ)
    {
        double* values = (double*)measure;
        double area = Math.Abs(cle(first, second, third));
        values[0] = area;
        double averageZ = (((double*)first)[2] + ((double*)second)[2] + ((double*)third)[2]) / 3d;
        values[1] = Math.Abs((averageZ - baseZ) * area);
        return measure;
    }

    /// <summary>
    /// Mean of the Z component (offset 2) of the three consecutive vertices; Zs 1, 2, 6 give 3.
    /// </summary>
    internal static unsafe double GetCentroidZ(Triangle* triangle)
    {
        double sum = 0d;
        NativeRecord* first = (NativeRecord*)triangle;
        NativeRecord* end = first + 3;
        for (NativeRecord* vertex = first; vertex != end; vertex++)
        {
            sum = ((double*)vertex)[2] + sum;
        }
        return sum / 3d;
    }
}
