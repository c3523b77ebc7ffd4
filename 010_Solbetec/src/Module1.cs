internal partial class Module1
{
    /// <summary>
    /// Binary search over 28-byte records ordered by their first 32-bit word, read as unsigned. It
    /// returns the first record whose key is not less than *key, or last when every key is smaller.
    /// Example with keys [2,5,5,9] and key 5: count 4 gives half 2, and key 5 is not less, so count
    /// becomes 2. Then half 1, key 5, count 1. Then half 0, key 2 is less, so first moves to index
    /// 1 and count becomes 0. The result is index 1.
    /// </summary>
    internal static unsafe TripleRecord* LowerBoundByKey(TripleRecord* first, TripleRecord* last, uint* key, cz6 comparer, int* unused)
    {
        // Number of whole records between the two pointers. Both must point into the same array,
        // with first at or before last.
        int count = (int)(((byte*)last - (byte*)first) / 28);
        if (0 < count)
        {
            int half;
            TripleRecord* middle;
            // The key is read once and compared as unsigned, so a stored word with its high bit
            // set sorts after every small positive key.
            uint keyValue = ((uint)*(int*)key);
            do
            {
                half = count / 2;
                middle = (TripleRecord*)((byte*)first + half * 28);
                // Only the first 32-bit word of the middle record takes part in the comparison.
                if ((uint)*(int*)middle < keyValue)
                {
                    first = (TripleRecord*)((byte*)middle + 28);
                    // Same as count - half - 1: the middle record and everything left of it are
                    // dropped. With count 4 and half 2, one record remains.
                    count = -1 - half + count;
                }
                else
                {
                    // The middle record may be the answer, so the left half is kept, including the
                    // middle itself.
                    count = half;
                }
            } while (0 < count);
        }
        return first;
    }

    /// <summary>
    /// Runs the same lower-bound search as LowerBoundByKey over 28-byte records. The result is the
    /// position where a record with *key can be inserted while keeping the order, ahead of any
    /// records with an equal key.
    /// </summary>
    internal static unsafe TripleRecord* FindInsertPosition(TripleRecord* first, TripleRecord* last, uint* key, cz6 comparer, int* unused)
    {
        // Element count of the range, using the same 28-byte stride.
        int count = (int)(((byte*)last - (byte*)first) / 28);
        if (0 < count)
        {
            int half;
            TripleRecord* middle;
            uint keyValue = ((uint)*(int*)key);
            do
            {
                half = count / 2;
                middle = (TripleRecord*)((byte*)first + half * 28);
                if ((uint)*(int*)middle < keyValue)
                {
                    first = (TripleRecord*)((byte*)middle + 28);
                    // Discards the middle record and every record before it, since they are all
                    // smaller than the key.
                    count = -1 - half + count;
                }
                else
                {
                    count = half;
                }
            } while (0 < count);
        }
        return first;
    }

    /// <summary>
    /// Reads a start address from the first word of source and an element count from its second
    /// word. It hands the span of 4-byte elements to a together with the cursor. Only after a
    /// returns does it set the flag byte at offset 8 of source to 1.
    /// </summary>
    internal static unsafe void AppendRange(NativeBuffer2* target, c7w* source, NativeItemCursor cursor)
    {
        int begin;
        cw8 tag;
        cw5 position = cursor;
        cxv defaultTag = default(cxv);
        tag = defaultTag;
        // The end address is begin + count * 4. For example, a begin of 0x1000 with 3 elements
        // gives an end of 0x100C.
        begin = (*(int*)source);
        a((ChildListRef*)target, position, begin, *(int*)((byte*)source + 4) * 4 + begin, tag);
        (*(sbyte*)((byte*)source + 8)) = (sbyte)1;
    }

    internal static unsafe PairRecord* CopyAssignPair(PairRecord* target, PairRecord* source)
    {
        (*(int*)target) = *(int*)source;
        // The leading int is copied directly. The ColorPair part that starts at offset 4 is handed
        // to b. The target is returned so calls can be chained.
        b((ColorPair*)((byte*)target + 4), (ColorPair*)((byte*)source + 4));
        return target;
    }

    internal static unsafe void ReleaseHandle(c7x* handle)
    {
        // Passes the 32-bit value stored in the handle to b. The handle itself is left unchanged.
        b(*(int*)handle);
    }

    /// <summary>
    /// Forwards the range copy to the overload of a that takes a cxm tag, passing null for the
    /// extra pointer. Its return value is whatever that overload returns.
    /// </summary>
    internal static unsafe NativeRecord* CopyBlockAsc(NativeRecord* first, NativeRecord* last, NativeRecord* destination, c6n* policy)
    {
        // A default cxn, converted to cxm, is the tag argument. It carries no settings and serves
        // to select the overload of a.
        cxn tag = default(cxn), emptyTag = default(cxn);
        tag = emptyTag;
        return a(first, last, destination, policy, null, (cxm)tag);
    }

    /// <summary>
    /// Forwards to a with a null extra pointer and a default tag, in the same way as CopyBlockAsc.
    /// </summary>
    internal static unsafe c5z* CopyBlockDesc(c5z* first, c5z* last, c5z* destination, c50* policy)
    {
        cxn tag = default(cxn), emptyTag = default(cxn);
        tag = emptyTag;
        return a(first, last, destination, policy, null, (cxm)tag);
    }

    /// <summary>
    /// Another forwarding wrapper around a, for c52 elements, with the same null pointer and
    /// default tag.
    /// </summary>
    internal static unsafe c52* CopyBlockTyped(c52* first, c52* last, c52* destination, c53* policy)
    {
        cxn tag = default(cxn), emptyTag = default(cxn);
        tag = emptyTag;
        return a(first, last, destination, policy, null, (cxm)tag);
    }

    /// <summary>
    /// Forwards the PairRecord range to a with a null pointer and a default tag. The per-element
    /// copy behavior is decided by that overload.
    /// </summary>
    internal static unsafe PairRecord* CopyBlockPairs(PairRecord* first, PairRecord* last, PairRecord* destination, c55* policy)
    {
        cxn tag = default(cxn), emptyTag = default(cxn);
        tag = emptyTag;
        return a(first, last, destination, policy, null, (cxm)tag);
    }

    /// <summary>
    /// Copies a range of 4-byte pointer slots as raw bytes. It returns the pointer from a advanced
    /// by the byte count.
    /// </summary>
    internal static unsafe void** CopyPointerBlock(void** first, void** last, void** destination, c62* policy)
    {
        // Shifting right by 2 and then multiplying by 4 gives the byte count rounded down to whole
        // 4-byte slots. For example, 3 slots give 12 bytes.
        uint byteCount = (uint)(int)(((byte*)last - (byte*)first >> 2) * 4);
        return (void**)((byte*)a((void*)destination, (void*)first, byteCount) + (int)byteCount);
    }

    /// <summary>
    /// Forwards to a with a null pointer and a default tag for c5q elements.
    /// </summary>
    internal static unsafe c5q* MoveBlockAsc(c5q* first, c5q* last, c5q* destination, c6w* policy)
    {
        cxn tag = default(cxn), emptyTag = default(cxn);
        tag = emptyTag;
        return a(first, last, destination, policy, null, (cxm)tag);
    }

    /// <summary>
    /// Forwards to a with a null pointer and a default tag for cxt elements.
    /// </summary>
    internal static unsafe cxt* MoveBlockTyped(cxt* first, cxt* last, cxt* destination, c7h* policy)
    {
        cxn tag = default(cxn), emptyTag = default(cxn);
        tag = emptyTag;
        return a(first, last, destination, policy, null, (cxm)tag);
    }

    /// <summary>
    /// Forwards to a with a null pointer and a default tag for cxu elements.
    /// </summary>
    internal static unsafe cxu* MoveBlockCounted(cxu* first, cxu* last, cxu* destination, c7k* policy)
    {
        cxn tag = default(cxn), emptyTag = default(cxn);
        tag = emptyTag;
        return a(first, last, destination, policy, null, (cxm)tag);
    }

    /// <summary>
    /// The load is the entry count (word at offset 4) divided by the bucket count (offset 24). It
    /// is compared with the float limit stored at offset 28. When the load is strictly above the
    /// limit, a new bucket count is chosen and handed to a. Then a(table) runs, so the resize
    /// happens before that second call. If the load equals the limit exactly, nothing happens.
    /// </summary>
    internal static unsafe void GrowTableIfLoaded(c48* table)
    {
        uint newSize, bucketCount;
        float maxLoad;
        maxLoad = *(float*)((byte*)table + (nint)28);
        bucketCount = (uint)*(int*)((byte*)table + (nint)24);
        // Example: 70 entries in 64 buckets with a limit of 1.0 gives a load of about 1.09, which
        // is above 1.0, so the table grows.
        if (maxLoad < ((float)((float)((uint)*(int*)((byte*)table + (nint)4))) / (float)((float)bucketCount)))
        {
            newSize = bucketCount;
            if (newSize < 512u)
            {
                // Small tables grow eightfold. For example, 64 buckets become 512.
                newSize <<= 3;
            }
            else if (newSize < 536870911u)
            {
                // Larger tables double: 512 becomes 1024. Any value below 536870911 doubles to
                // less than 2^30, so the shift cannot overflow a uint. At or above that bound, the
                // size passed on is the current bucket count.
                newSize <<= 1;
            }
            a(table, newSize);
            a(table);
        }
    }

    /// <summary>
    /// Same load check and growth steps as GrowTableIfLoaded, applied to a c49 table with identical
    /// field offsets.
    /// </summary>
    internal static unsafe void GrowTableIfLoadedAlt(c49* table)
    {
        uint newSize, bucketCount;
        float maxLoad;
        maxLoad = *(float*)((byte*)table + (nint)28);
        bucketCount = (uint)*(int*)((byte*)table + (nint)24);
        if (maxLoad < ((float)((float)((uint)*(int*)((byte*)table + (nint)4))) / (float)((float)bucketCount)))
        {
            newSize = bucketCount;
            if (newSize < 512u)
            {
                newSize <<= 3;
            }
            else if (newSize < 536870911u)
            {
                newSize <<= 1;
            }
            a(table, newSize);
            a(table);
        }
    }

    /// <summary>
    /// Forwards to ClearBuffer.
    /// </summary>
    internal static unsafe void ResetBuffer(ProgressReport* buffer)
    {
        ClearBuffer(buffer);
    }

    /// <summary>
    /// The buffer holds three 32-bit words, at offsets 0, 4 and 8. The first word is nonzero only
    /// while storage is held. In that case a runs on the buffer, then the first word goes to c, and
    /// only then are all three words zeroed. Because the first word ends up 0, a second call does
    /// nothing.
    /// </summary>
    internal static unsafe void ClearBuffer(ProgressReport* buffer)
    {
        if (*(int*)buffer != 0)
        {
            a((IterationBase*)buffer);
            c(*(int*)buffer);
            (*(int*)buffer) = 0;
            (*(int*)((byte*)buffer + (nint)4)) = 0;
            (*(int*)((byte*)buffer + (nint)8)) = 0;
        }
    }

    /// <summary>
    /// Performs the same whole-slot byte copy as CopyPointerBlock. The trailing pointer and tag
    /// parameters have no effect on the result.
    /// </summary>
    internal static unsafe void** CopyPointerRange(void** first, void** last, void** destination, c62* policy, void** unused, cxm tag)
    {
        uint byteCount = (uint)(int)(((byte*)last - (byte*)first >> 2) * 4);
        return (void**)((byte*)a((void*)destination, (void*)first, byteCount) + (int)byteCount);
    }

    /// <summary>
    /// Rotates [first, last) so that the element at middle becomes the first one. It returns the
    /// new position of the element that was originally at first. Example: [A,B,C,D,E] with middle
    /// at C becomes [C,D,E,A,B], and the result points at A, three slots past first.
    /// </summary>
    internal static unsafe void** MoveRangeForward(void** first, void** middle, void** last)
    {
        // When either part is empty the order is already correct. Even then, the returned offset
        // is still computed: it is last when first equals middle, and first when middle equals
        // last.
        if ((first != middle) && (middle != last))
        {
            RotateRange(first, middle, last, null, null);
        }
        return (void**)((byte*)first + (((byte*)last - (byte*)middle >> 2) * 4));
    }

    /// <summary>
    /// Forwards to ClearOwnedBuffer.
    /// </summary>
    internal static unsafe void ResetOwnedBuffer(c70* buffer)
    {
        ClearOwnedBuffer(buffer);
    }

    /// <summary>
    /// Same three-word release as ClearBuffer, for a c70. It does nothing when the first word is
    /// already 0.
    /// </summary>
    internal static unsafe void ClearOwnedBuffer(c70* buffer)
    {
        if (*(int*)buffer != 0)
        {
            a((IterationBase*)buffer);
            c(*(int*)buffer);
            (*(int*)buffer) = 0;
            (*(int*)((byte*)buffer + (nint)4)) = 0;
            (*(int*)((byte*)buffer + (nint)8)) = 0;
        }
    }

    /// <summary>
    /// Same three-word release as ClearBuffer, for a c71.
    /// </summary>
    internal static unsafe void ClearSecondaryBuffer(c71* buffer)
    {
        if (*(int*)buffer != 0)
        {
            a((IterationBase*)buffer);
            c(*(int*)buffer);
            (*(int*)buffer) = 0;
            (*(int*)((byte*)buffer + (nint)4)) = 0;
            (*(int*)((byte*)buffer + (nint)8)) = 0;
        }
    }

    /// <summary>
    /// Unlike the other clear methods, this one destroys each 24-byte element before the storage
    /// address goes to c. That keeps the elements from being torn down after their storage has been
    /// handed off. The words are zeroed last.
    /// </summary>
    internal static unsafe void ClearIndexedBuffer(c72* buffer)
    {
        if (*(int*)buffer != 0)
        {
            a((IterationBase*)buffer);
            DestroyRange(buffer, (NativeBuffer*)*(int*)buffer, (NativeBuffer*)*(int*)((byte*)buffer + (nint)4));
            c(*(int*)buffer);
            (*(int*)buffer) = 0;
            (*(int*)((byte*)buffer + (nint)4)) = 0;
            (*(int*)((byte*)buffer + (nint)8)) = 0;
        }
    }

    /// <summary>
    /// Calls a(element, true, 0) on every 24-byte element from first up to last. The distance last
    /// - first must be a multiple of 24; otherwise the loop steps past last without ever meeting
    /// it.
    /// </summary>
    internal static unsafe void DestroyRange(c72* owner, NativeBuffer* first, NativeBuffer* last)
    {
        NativeBuffer* current = first;
        if (((byte*)first != (byte*)last))
        {
            do
            {
                a(current, true, 0u);
                current = (NativeBuffer*)((byte*)current + ((nint)24));
            } while (((byte*)current != (byte*)last));
        }
    }

    /// <summary>
    /// Rotates 4-byte slots left by shift = middle - first, following cycles of stride shift.
    /// Example with six slots a0..a5 and shift 2: the cycle from index 2 visits 2, 4, 0 and gives
    /// [a2,a1,a4,a3,a0,a5]. The cycle from index 1 visits 1, 3, 5 and gives the result
    /// [a2,a3,a4,a5,a0,a1].
    /// </summary>
    internal static unsafe void RotateRange(void** first, void** middle, void** last, int* unusedCount, void** unusedTarget)
    {
        int cycleCount;
        void** next;
        int shift = (int)((byte*)middle - (byte*)first >> 2);
        void** cycleStart = default(void**);
        void** following = default(void**);
        void** hole = default(void**);
        int remainder;
        int tail;
        void** candidate;
        int modulo;
        int total = (int)((byte*)last - (byte*)first >> 2);
        cycleCount = total;
        remainder = shift;
        if (shift != 0)
        {
            do
            {
                // Euclid's algorithm. Once the remainder reaches 0, cycleCount holds gcd(total,
                // shift). For total 6 and shift 4: 6 % 4 = 2, then 4 % 2 = 0, so the gcd is 2.
                modulo = cycleCount % remainder;
                cycleCount = remainder;
                remainder = modulo;
            } while (modulo != 0);
        }
        // The number of cycles equals the gcd. When shift is 0, or equals total, the gcd is total,
        // the test fails and nothing moves. An empty range also skips the work.
        if (cycleCount < total && 0 < cycleCount)
        {
            // Cycles start at index gcd and count down to 1. A cycle starting at index k visits k,
            // k+shift, and so on, wrapping around total. Together these cycles cover every slot,
            // including index 0.
            cycleStart = (void**)((byte*)first + (cycleCount * 4));
            do
            {
                hole = cycleStart;
                candidate = (void**)((byte*)cycleStart + (shift * 4));
                void** start;
                // If the first step would land exactly on last, it wraps to first instead.
                if (candidate != last)
                {
                    start = candidate;
                }
                else
                {
                    start = first;
                }
                next = start;
                do
                {
                    // Swapping the hole with the next slot carries the displaced value one step
                    // further along the cycle on each pass.
                    void* saved = *hole;
                    (*hole) = *next;
                    (*next) = saved;
                    hole = next;
                    // The number of slots from next to last decides whether adding shift stays
                    // inside the range.
                    tail = (int)((byte*)last - (byte*)next >> 2);
                    if (shift < tail)
                    {
                        following = (void**)((byte*)next + (shift * 4));
                    }
                    else
                    {
                        // first + (shift - tail) is the wrapped position (next + shift) - total.
                        // For example, with next at index 4, tail 2 and shift 2, this gives index
                        // 0.
                        following = (void**)((byte*)first + ((shift - tail) * 4));
                    }
                    next = following;
                } while (following != cycleStart);
                cycleCount = cycleCount - 1;
                cycleStart = (void**)((byte*)cycleStart - ((nint)4));
            } while (cycleCount > 0);
        }
    }

    /// <summary>
    /// Forwards the handle range to a with a default cxm tag and no extra pointer. The destination
    /// type differs from the source's element pointer type.
    /// </summary>
    internal static unsafe void** CopyHandleRange(NativeEntityData** first, NativeEntityData** last, void** destination, c62* policy)
    {
        cxn tag = default(cxn), emptyTag = default(cxn);
        tag = emptyTag;
        return a(first, last, destination, policy, (cxm)tag);
    }

    /// <summary>
    /// Raw byte copy of whole 4-byte ints. The result is the pointer from a advanced by that byte
    /// count.
    /// </summary>
    internal static unsafe int* CopyIntRange(int* first, int* last, int* destination, c7y* policy)
    {
        uint byteCount = (uint)(int)(((byte*)last - (byte*)first >> 2) * 4);
        return (int*)((byte*)a((void*)destination, (void*)first, byteCount) + (int)byteCount);
    }

    /// <summary>
    /// Same int byte copy as CopyIntRange. The tag does not change what is copied.
    /// </summary>
    internal static unsafe int* CopyIntRangeTagged(int* first, int* last, int* destination, c7y* policy, cxm tag)
    {
        uint byteCount = (uint)(int)(((byte*)last - (byte*)first >> 2) * 4);
        return (int*)((byte*)a((void*)destination, (void*)first, byteCount) + (int)byteCount);
    }

    internal static unsafe void NoOpDispose(Bounds* bounds)
    {
    }

    internal static unsafe void DestroyFlagged(daw* value)
    {
        // Destroys the value as a NativeBuffer by calling a with true and 0.
        a((NativeBuffer*)value, true, 0u);
    }

    internal static unsafe void ResetFlag(daz* flag)
    {
        // The byte is written only when it is nonzero. A flag that is already clear is not
        // touched.
        if (*(byte*)flag != 0)
        {
            (*(sbyte*)flag) = (sbyte)0;
        }
    }

    /// <summary>
    /// Clears the target's three words, lets a see both objects, then copies the source's three
    /// words into the target. Finally it zeroes the source, so the storage belongs to the target
    /// alone afterward, and the source reads as empty.
    /// </summary>
    internal static unsafe HandleRecord* MoveAssignVector(HandleRecord* target, HandleRecord* source)
    {
        (*(int*)target) = (int)0;
        (*(int*)((byte*)target + (nint)4)) = (int)0;
        (*(int*)((byte*)target + (nint)8)) = (int)0;
        a((IterationBase*)target, (IterationBase*)source);
        (*(int*)target) = *(int*)source;
        (*(int*)((byte*)target + (nint)4)) = *(int*)((byte*)source + (nint)4);
        (*(int*)((byte*)target + (nint)8)) = *(int*)((byte*)source + (nint)8);
        (*(int*)source) = (int)0;
        (*(int*)((byte*)source + (nint)4)) = (int)0;
        (*(int*)((byte*)source + (nint)8)) = (int)0;
        return target;
    }

    internal static unsafe uint GetVectorCount(HandleRecord* vector)
    {
        // Byte distance from the first word to the word at offset 8, divided by 16-byte elements.
        // For example, 0x1000 and 0x1040 give 4.
        return (uint)(*(int*)((byte*)vector + (nint)8) - *(int*)vector >> 4);
    }

    internal static unsafe void NoOpRelease(da1* value)
    {
    }

    internal static unsafe void ShrinkVectorBy(HandleRecord* vector, uint count)
    {
        // Moves the end word at offset 4 back by count * 16 bytes without touching the elements.
        // count must not exceed the number of elements between the first word and the end, or the
        // end word would drop below the first word.
        NativeSlot2* newEnd = (NativeSlot2*)((byte*)*(int*)((byte*)vector + (nint)4) - (nint)((ulong)((ulong)count << 4)));
        (*(int*)((byte*)vector + (nint)4)) = (int)newEnd;
    }

    internal static unsafe void NoOpFinalize(da2* value)
    {
    }

    internal static void InitSqrtEpsilon()
    {
        // The square root is stored in r4. InitSqrtValue reads r4, so this method must run before
        // it.
        r4 = System.Math.Sqrt(2.2204460492503131E-16d);
    }

    internal static void InitSqrtValue()
    {
        // Takes the square root of r4 again. Its result depends on InitSqrtEpsilon having set r4
        // first.
        r1 = System.Math.Sqrt(r4);
    }

    /// <summary>
    /// Appends a copy of *value to a vector of 8-byte doubles. The words are: first (offset 0), end
    /// (offset 4) and limit (offset 8). When end equals the limit, c(vector, 1) is called before
    /// writing. Afterward the end word always moves forward by 8.
    /// </summary>
    internal static unsafe void PushBackDouble(BufferBlock* vector, double* value)
    {
        double* slot;
        uint end = (uint)*(int*)((byte*)vector + (nint)4);
        int isInside = default(int);
        // Unsigned address test: is value in [first, end), that is, does it point at one of the
        // vector's own elements?
        if ((((uint)value >= end) == false) && ((*(uint*)vector) <= (uint)value))
        {
            isInside = 1;
        }
        else
        {
            isInside = 0;
        }
        if ((byte)isInside == 1)
        {
            // The index is computed before c can run, and the source is rebuilt from the first
            // word afterward. This way the copy still reads the same element if c changes the
            // storage address. Example: a value at first+16 gives index 2, and the value is
            // re-read at the new first+16.
            nint index = (nint)((byte*)value - (byte*)*(int*)vector >> 3);
            if (end == (uint)*(int*)((byte*)vector + (nint)8))
            {
                c(vector, 1u);
            }
            double* source = (double*)((byte*)*(int*)vector + (index * 8));
            slot = (double*)*(int*)((byte*)vector + (nint)4);
            double* guard = slot;
            bool constructed = false;
            try
            {
                // The write is skipped when the slot is null, but end is still advanced by 8.
                if (slot != null)
                {
                    (*slot) = *source;
                }
                constructed = true;
            }
            finally
            {
                // The constructed flag is still false only if the write did not finish. In that
                // case the slot range is passed to b.
                if (!constructed)
                {
                    b((void*)guard, (void*)slot);
                }
            }
            (*(int*)((byte*)vector + (nint)4)) = *(int*)((byte*)vector + (nint)4) + 8;
        }
        else
        {
            // For a value outside the vector, growth happens first and the value is read directly
            // from its own address.
            if (end == (uint)*(int*)((byte*)vector + (nint)8))
            {
                c(vector, 1u);
            }
            slot = (double*)*(int*)((byte*)vector + (nint)4);
            double* guard = slot;
            bool constructed = false;
            try
            {
                if (slot != null)
                {
                    (*slot) = *value;
                }
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    b((void*)guard, (void*)slot);
                }
            }
            (*(int*)((byte*)vector + (nint)4)) = *(int*)((byte*)vector + (nint)4) + 8;
        }
    }

    internal static unsafe cxp* CopyFirstValue(BufferBlock* vector, cxp* iterator)
    {
        (*(int*)iterator) = *(int*)vector;
        return iterator;
    }

    /// <summary>
    /// Appends *value at the end, in the same way as PushBackDouble. The branch for a value inside
    /// the vector re-reads it by index after a possible grow. The outside branch writes without the
    /// try/finally guard.
    /// </summary>
    internal static unsafe void InsertDoubleAt(BufferBlock* vector, double* value)
    {
        double* slot;
        uint end = (uint)*(int*)((byte*)vector + (nint)4);
        double* directSlot;
        int isInside = default(int);
        if ((((uint)value >= end) == false) && ((*(uint*)vector) <= (uint)value))
        {
            isInside = 1;
        }
        else
        {
            isInside = 0;
        }
        if ((byte)isInside == 1)
        {
            // The element index is saved before c(vector, 1) runs, so the source can be found
            // again from the first word afterward.
            nint index = (nint)((byte*)value - (byte*)*(int*)vector >> 3);
            if (end == (uint)*(int*)((byte*)vector + (nint)8))
            {
                c(vector, 1u);
            }
            double* source = (double*)((byte*)*(int*)vector + (index * 8));
            slot = (double*)*(int*)((byte*)vector + (nint)4);
            double* guard = slot;
            bool constructed = false;
            try
            {
                if (slot != null)
                {
                    (*slot) = *source;
                }
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    b((void*)guard, (void*)slot);
                }
            }
            (*(int*)((byte*)vector + (nint)4)) = *(int*)((byte*)vector + (nint)4) + 8;
        }
        else
        {
            if (end == (uint)*(int*)((byte*)vector + (nint)8))
            {
                c(vector, 1u);
            }
            directSlot = (double*)*(int*)((byte*)vector + (nint)4);
            // A null end slot skips the store, and the end word still advances by one double.
            if (directSlot != null)
            {
                (*directSlot) = *value;
            }
            (*(int*)((byte*)vector + (nint)4)) = *(int*)((byte*)vector + (nint)4) + 8;
        }
    }

    internal static unsafe double* CopyDoubleRange(double* first, double* last, double* destination, c6o* policy, double* unused, cxm tag)
    {
        // Shifting right by 3 and multiplying by 8 gives a byte count of whole doubles. For
        // example, 5 doubles give 40 bytes.
        uint byteCount = (uint)(int)(((byte*)last - (byte*)first >> 3) * 8);
        return (double*)((byte*)a((void*)destination, (void*)first, byteCount) + (int)byteCount);
    }

    internal static unsafe void ResetState(NativeStateBlock* state)
    {
        // Resets the two dcl sub-objects at offsets 8 and 96. It then sets the byte at 184 to 0
        // and the byte at 185 to 1, and zeroes the six doubles from offset 192 through 232.
        a((dcl*)((byte*)state + ((nint)8)));
        a((dcl*)((byte*)state + ((nint)96)));
        (*(sbyte*)((byte*)state + ((nint)184))) = (sbyte)0;
        (*(sbyte*)((byte*)state + ((nint)185))) = (sbyte)1;
        (*(double*)((byte*)state + ((nint)232))) = (double)0;
        (*(double*)((byte*)state + ((nint)224))) = (double)0;
        (*(double*)((byte*)state + ((nint)216))) = (double)0;
        (*(double*)((byte*)state + ((nint)208))) = (double)0;
        (*(double*)((byte*)state + ((nint)200))) = (double)0;
        (*(double*)((byte*)state + ((nint)192))) = (double)0;
    }

    /// <summary>
    /// The words at offsets 16 and 20 are zeroed before a(node, false, 0) runs, so that call sees
    /// them cleared.
    /// </summary>
    internal static unsafe NativeBuffer* InitTableNode(NativeBuffer* node)
    {
        (*(int*)((byte*)node + (nint)16)) = (int)0;
        (*(int*)((byte*)node + (nint)20)) = (int)0;
        a(node, false, 0u);
        return node;
    }

    internal static unsafe void ReleaseDco(dco* value)
    {
        // Forwards the value to a.
        a(value);
    }

    internal static unsafe void ReleaseDcp(RenderPass* pass)
    {
        // Forwards the pass to a.
        a(pass);
    }

    internal static unsafe NativePointData* CreateSegment(DataSlice* slice, NativeRecord* point)
    {
        // The new point data comes from e(slice). The three doubles at offsets 0, 8 and 16 of the
        // point are copied into the 24 bytes that start at offset 88 of that data.
        NativePointData* pointData = e(slice);
        double z, y;
        y = (*(double*)((byte*)point + ((nint)8)));
        z = (*(double*)((byte*)point + ((nint)16)));
        (*(double*)((byte*)pointData + 88 + 0)) = (double)(*(double*)point);
        (*(double*)((byte*)pointData + 88 + 8)) = (double)y;
        (*(double*)((byte*)pointData + 88 + 16)) = (double)z;
        return pointData;
    }

    internal static unsafe DataSlice* AllocateNode(DataSlice* slice)
    {
        // Forwards to cla.
        return cla(slice);
    }

    internal static unsafe NativeBuffer* AssignTableRange(NativeBuffer* target, NativeBuffer* source)
    {
        // When target and source are the same object, a is not called and the target is returned
        // as is. Otherwise a gets the offset 0 and the count 4294967295, which is uint.MaxValue.
        if (target != source)
        {
            a(target, source, 0u, 4294967295u);
        }
        return target;
    }

    /// <summary>
    /// Zeroes the first three 32-bit words and returns the same pointer.
    /// </summary>
    internal static unsafe NativeSpanRef* ResetTripleWords(NativeSpanRef* span)
    {
        (*(int*)span) = (int)0;
        (*(int*)((byte*)span + (nint)4)) = (int)0;
        (*(int*)((byte*)span + (nint)8)) = (int)0;
        return span;
    }

    /// <summary>
    /// Appends a 4-byte pointer slot, with the same aliasing handling as PushBackDouble. Growth
    /// goes through b(vector, 1) when end equals the limit word. The end word advances by 4 on both
    /// paths.
    /// </summary>
    internal static unsafe void PushBackPointer(ChildListRef* vector, void** value)
    {
        void** slot;
        uint end = (uint)*(int*)((byte*)vector + (nint)4);
        void** directSlot;
        int isInside = default(int);
        if ((((uint)value >= end) == false) && ((*(uint*)vector) <= (uint)value))
        {
            isInside = 1;
        }
        else
        {
            isInside = 0;
        }
        if ((byte)isInside == 1)
        {
            // The slot index is taken before growth, so a value that points inside the vector is
            // re-read from the possibly new first word.
            nint index = (nint)((byte*)value - (byte*)*(int*)vector >> 2);
            if (end == (uint)*(int*)((byte*)vector + (nint)8))
            {
                b(vector, 1u);
            }
            void** source = (void**)((byte*)*(int*)vector + (index * 4));
            slot = (void**)*(int*)((byte*)vector + (nint)4);
            void** guard = slot;
            bool constructed = false;
            try
            {
                if (slot != null)
                {
                    (*(int*)slot) = *(int*)source;
                }
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    b((void*)guard, (void*)slot);
                }
            }
            (*(int*)((byte*)vector + (nint)4)) = *(int*)((byte*)vector + (nint)4) + 4;
        }
        else
        {
            if (end == (uint)*(int*)((byte*)vector + (nint)8))
            {
                b(vector, 1u);
            }
            // For a value outside the vector, its word is copied straight into the end slot if
            // that slot is non-null.
            directSlot = (void**)*(int*)((byte*)vector + (nint)4);
            if (directSlot != null)
            {
                (*(int*)directSlot) = *(int*)value;
            }
            (*(int*)((byte*)vector + (nint)4)) = *(int*)((byte*)vector + (nint)4) + 4;
        }
    }

    /// <summary>
    /// Zeroes three 32-bit words and returns the list.
    /// </summary>
    internal static unsafe NativeSegmentList* ResetWordTriple(NativeSegmentList* list)
    {
        (*(int*)list) = (int)0;
        (*(int*)((byte*)list + (nint)4)) = (int)0;
        (*(int*)((byte*)list + (nint)8)) = (int)0;
        return list;
    }

    /// <summary>
    /// Requests 100 bytes from b and builds a NativeRange in them with a. If a throws, constructed
    /// stays false and the memory goes to c before the exception leaves. The range is then appended
    /// to the child list stored at offset 88 of the slice.
    /// </summary>
    internal static unsafe NativeRange* AllocateRecord100(DataSlice* slice)
    {
        NativeRange* range;
        NativeRange* memory = (NativeRange*)b(100u);
        bool constructed = false;
        try
        {
            if (memory != null)
            {
                range = a(memory);
            }
            else
            {
                // When b returns null, the range is null, and that null is still passed to the
                // appender below.
                range = null;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                c((void*)memory);
            }
        }
        a((ChildListAppender*)((byte*)slice + ((nint)88)), (BindingSet*)range);
        return range;
    }

    /// <summary>
    /// Same allocate, construct and append sequence as AllocateRecord100, with 192 bytes and a
    /// NativeTextLabel.
    /// </summary>
    internal static unsafe NativeTextLabel* AllocateRecord192(DataSlice* slice)
    {
        NativeTextLabel* label;
        NativeTextLabel* memory = (NativeTextLabel*)b(192u);
        bool constructed = false;
        try
        {
            if (memory != null)
            {
                label = a(memory);
            }
            else
            {
                label = null;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                // Frees the 192-byte block through c only when constructing the label did not
                // complete.
                c((void*)memory);
            }
        }
        a((ChildListAppender*)((byte*)slice + ((nint)88)), (BindingSet*)label);
        return label;
    }

    /// <summary>
    /// Zeroes the three link words and returns the pointer.
    /// </summary>
    internal static unsafe c1k* ResetNodeLinks(c1k* links)
    {
        (*(int*)links) = (int)0;
        (*(int*)((byte*)links + (nint)4)) = (int)0;
        (*(int*)((byte*)links + (nint)8)) = (int)0;
        return links;
    }

    /// <summary>
    /// Zeroes the three header words and returns the pointer.
    /// </summary>
    internal static unsafe ChildListAppender* ResetLinkHeader(ChildListAppender* header)
    {
        (*(int*)header) = (int)0;
        (*(int*)((byte*)header + (nint)4)) = (int)0;
        (*(int*)((byte*)header + (nint)8)) = (int)0;
        return header;
    }

    /// <summary>
    /// Rotates 24-byte records so that middle becomes first. It returns first advanced by the
    /// number of records in [middle, last), which is where the old first record ends up.
    /// </summary>
    internal static unsafe NativeRecord* CopyRangeEnd(NativeRecord* first, NativeRecord* middle, NativeRecord* last)
    {
        if ((first != middle) && (middle != last))
        {
            RotateBlocks24(first, middle, last, null, null);
        }
        return (NativeRecord*)((byte*)first + (((byte*)last - (byte*)middle) / 24 * 24));
    }

    internal static unsafe void SwapDouble(double* left, double* right)
    {
        double saved;
        saved = *left;
        (*left) = *right;
        (*right) = saved;
    }

    /// <summary>
    /// Forwards to ckk with a default cxm tag.
    /// </summary>
    internal static unsafe NativeRecord* CopyBlockWithCount(NativeRecord* first, NativeRecord* last, NativeRecord* destination, c6n* policy)
    {
        cxn tag = default(cxn), emptyTag = default(cxn);
        tag = emptyTag;
        return ckk(first, last, destination, policy, (cxm)tag);
    }

    /// <summary>
    /// Same cycle rotation as RotateRange, for 24-byte records. Each record is swapped as three
    /// doubles at offsets 0, 8 and 16.
    /// </summary>
    internal static unsafe void RotateBlocks24(NativeRecord* first, NativeRecord* middle, NativeRecord* last, int* unusedCount, NativeRecord* unusedTarget)
    {
        NativeRecord* next;
        int cycleCount;
        NativeRecord* cycleStart;
        NativeRecord* hole;
        int shift = (int)(((byte*)middle - (byte*)first) / 24);
        NativeRecord* following = default(NativeRecord*);
        uint step;
        int remainder, tail;
        int modulo;
        int total = (int)(((byte*)last - (byte*)first) / 24);
        cycleCount = total;
        remainder = shift;
        if (shift != 0)
        {
            do
            {
                // Euclid's algorithm leaves gcd(total, shift) in cycleCount. That value is both
                // the number of cycles and the highest starting index.
                modulo = cycleCount % remainder;
                cycleCount = remainder;
                remainder = modulo;
            } while (modulo != 0);
        }
        if (cycleCount < total && 0 < cycleCount)
        {
            // The shift is precomputed in bytes. For example, a shift of 2 records is 48 bytes.
            step = (uint)(shift * 24);
            cycleStart = (NativeRecord*)((byte*)first + (cycleCount * 24));
            do
            {
                hole = cycleStart;
                NativeRecord* start;
                if ((byte*)cycleStart + (int)step != (byte*)last)
                {
                    start = (NativeRecord*)((byte*)cycleStart + (int)step);
                }
                else
                {
                    start = first;
                }
                next = start;
                do
                {
                    double savedY, savedX;
                    savedX = (*(double*)hole);
                    (*(double*)hole) = (*(double*)next);
                    (*(double*)next) = (double)savedX;
                    savedY = (*(double*)((byte*)hole + ((nint)8)));
                    (*(double*)((byte*)hole + ((nint)8))) = (double)(*(double*)((byte*)next + ((nint)8)));
                    (*(double*)((byte*)next + ((nint)8))) = (double)savedY;
                    double savedZ = (*(double*)((byte*)hole + ((nint)16)));
                    (*(double*)((byte*)hole + ((nint)16))) = (double)(*(double*)((byte*)next + ((nint)16)));
                    (*(double*)((byte*)next + ((nint)16))) = (double)savedZ;
                    hole = next;
                    // Whole records left from next to last. When no more than shift remain, the
                    // next position wraps to first + (shift - tail).
                    tail = (int)(((byte*)last - (byte*)next) / 24);
                    if (shift < tail)
                    {
                        following = (NativeRecord*)((byte*)next + (int)step);
                    }
                    else
                    {
                        following = (NativeRecord*)((byte*)first + ((shift - tail) * 24));
                    }
                    next = following;
                } while (following != cycleStart);
                cycleCount = cycleCount - 1;
                cycleStart = (NativeRecord*)((byte*)cycleStart - ((nint)24));
            } while (cycleCount > 0);
        }
    }

    internal static unsafe void NoOpDestroyEntry(ddi.a* entry)
    {
    }

    /// <summary>
    /// Writes the byte only when it is nonzero.
    /// </summary>
    internal static unsafe void ResetDdmFlag(ddm* flag)
    {
        if (*(byte*)flag != 0)
        {
            (*(sbyte*)flag) = (sbyte)0;
        }
    }

    /// <summary>
    /// Same release sequence as ClearBuffer: first a, then c with the first word, then all three
    /// words are zeroed. A buffer with a zero first word is left alone.
    /// </summary>
    internal static unsafe void ClearDdjBuffer(ddj* buffer)
    {
        if (*(int*)buffer != 0)
        {
            a((IterationBase*)buffer);
            c(*(int*)buffer);
            (*(int*)buffer) = 0;
            (*(int*)((byte*)buffer + (nint)4)) = 0;
            (*(int*)((byte*)buffer + (nint)8)) = 0;
        }
    }

    internal static unsafe void NoOpDc0(TextureView* view)
    {
    }

    /// <summary>
    /// After a runs, the end word is set equal to the first word. The vector is now empty, while
    /// the first word and the word at offset 8 are kept.
    /// </summary>
    internal static unsafe void ResetVectorEnd(HandleRecord* vector)
    {
        a((IterationBase*)vector);
        (*(int*)((byte*)vector + (nint)4)) = *(int*)vector;
    }

    internal static unsafe void NoOpDdp(ddp* value)
    {
    }

    internal static unsafe void NoOpDdq(ddq* value)
    {
    }

    internal static unsafe void DisposeDdt(ddt* value)
    {
        // Passes the first word of the value to c.
        c(*(int*)value);
    }

    /// <summary>
    /// Both words are zeroed first, so a sees an empty target. Its result is then stored as the
    /// first word.
    /// </summary>
    internal static unsafe ddt* InitDdtFromSource(ddt* target, ddu* source)
    {
        (*(int*)target) = (int)0;
        (*(int*)((byte*)target + (nint)4)) = (int)0;
        (*(int*)target) = (int)a((ddv*)target, 0, 0);
        return target;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool EqualsDdsHandle(dds* left, dds* right)
    {
        // Equality is a comparison of the first 32-bit words only. The MarshalAs attribute returns
        // it as a one-byte value.
        return *(int*)left == *(int*)right;
    }

    /// <summary>
    /// Stores the pointer value itself, truncated to 32 bits, in the target's first word.
    /// </summary>
    internal static unsafe ddb* AssignDdbHandle(ddb* target, ddx* value, ddw* unused)
    {
        (*(int*)target) = (int)value;
        return target;
    }

    internal static unsafe void NoOpDdy(ddy* value)
    {
    }

    /// <summary>
    /// Copies one 32-bit word from the source into the target and returns the target.
    /// </summary>
    internal static unsafe ddz* CopyDdrValue(ddr* source, ddz* target)
    {
        (*(int*)target) = *(int*)source;
        return target;
    }

    internal static unsafe void DisposeDd2(dd2* value)
    {
        c(*(int*)value);
    }

    /// <summary>
    /// Same setup as InitDdtFromSource: both words are cleared before a runs, and its result
    /// becomes the first word.
    /// </summary>
    internal static unsafe dd2* InitDd2FromSource(dd2* target, dd3* source)
    {
        (*(int*)target) = (int)0;
        (*(int*)((byte*)target + (nint)4)) = (int)0;
        (*(int*)target) = (int)a((dd4*)target, 0, 0);
        return target;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool EqualsDd1Handle(dd1* left, dd1* right)
    {
        // Compares only the first 32-bit words.
        return *(int*)left == *(int*)right;
    }

    internal static unsafe ddd* AssignDddHandle(ddd* target, dd6* value, dd5* unused)
    {
        (*(int*)target) = (int)value;
        return target;
    }

    internal static unsafe dd9* CopyDd0Value(dd0* source, dd9* target)
    {
        (*(int*)target) = *(int*)source;
        return target;
    }

    /// <summary>
    /// Cycle rotation over 16-byte elements, each swapped as two doubles. Shifting right by 4
    /// converts byte distances into element counts.
    /// </summary>
    internal static unsafe void RotateWideBlocks(NativeSlot2* first, NativeSlot2* middle, NativeSlot2* last, int* unusedCount, NativeSlot2* unusedTarget)
    {
        NativeSlot2* next;
        int cycleCount;
        NativeSlot2* cycleStart;
        NativeSlot2* hole;
        int shift = (int)((byte*)middle - (byte*)first >> 4);
        NativeSlot2* following = default(NativeSlot2*);
        uint step;
        int remainder, tail;
        int modulo;
        int total = (int)((byte*)last - (byte*)first >> 4);
        cycleCount = total;
        remainder = shift;
        if (shift != 0)
        {
            do
            {
                modulo = cycleCount % remainder;
                cycleCount = remainder;
                remainder = modulo;
            } while (modulo != 0);
        }
        if (cycleCount < total && 0 < cycleCount)
        {
            // Shifting left by 4 gives the stride in bytes. For example, a shift of 3 elements is
            // 48 bytes.
            step = ((uint)shift << 4);
            cycleStart = (NativeSlot2*)((byte*)first + (cycleCount << 4));
            do
            {
                hole = cycleStart;
                NativeSlot2* start;
                if ((byte*)cycleStart + (int)step != (byte*)last)
                {
                    start = (NativeSlot2*)((byte*)cycleStart + (int)step);
                }
                else
                {
                    start = first;
                }
                next = start;
                do
                {
                    double savedY, savedX;
                    savedX = (*(double*)hole);
                    (*(double*)hole) = (*(double*)next);
                    (*(double*)next) = (double)savedX;
                    savedY = (*(double*)((byte*)hole + ((nint)8)));
                    (*(double*)((byte*)hole + ((nint)8))) = (double)(*(double*)((byte*)next + ((nint)8)));
                    (*(double*)((byte*)next + ((nint)8))) = (double)savedY;
                    hole = next;
                    // Elements left before last. When no more than shift remain, the next position
                    // wraps around to the start of the range.
                    tail = (int)((byte*)last - (byte*)next >> 4);
                    if (shift < tail)
                    {
                        following = (NativeSlot2*)((byte*)next + (int)step);
                    }
                    else
                    {
                        following = (NativeSlot2*)((byte*)first + ((shift - tail) << 4));
                    }
                    next = following;
                } while (following != cycleStart);
                cycleCount = cycleCount - 1;
                cycleStart = (NativeSlot2*)((byte*)cycleStart - ((nint)16));
            } while (cycleCount > 0);
        }
    }

    internal static unsafe void ClearRangeEnd(NativeIndexRange* range)
    {
        // Runs a, then sets the end word to the first word, which empties the range but keeps its
        // storage.
        a((IterationBase*)range);
        (*(int*)((byte*)range + (nint)4)) = *(int*)range;
    }

    /// <summary>
    /// Linear scan over 24-byte records. It returns the first record whose three doubles at offsets
    /// 0, 8 and 16 equal the target's, or last if there is none. Because == is used, a NaN
    /// coordinate never matches, and -0.0 matches 0.0.
    /// </summary>
    internal static unsafe NativeRecord* FindMatchingEntry(NativeRecord* first, NativeRecord* last, NativeRecord* target)
    {
        NativeRecord* current = first;
        if ((current != last))
        {
            int matchesAll, matchesXY;
            double targetX = (*(double*)target);
            do
            {
                // X and Y are checked first. Z is only compared once both have matched.
                if ((*(double*)current == targetX) &&
                        (*(double*)((byte*)current + (nint)8) ==
                            (*(double*)((byte*)target + (nint)8))))
                {
                    matchesXY = 1;
                }
                else
                {
                    matchesXY = 0;
                }
                if (((byte)matchesXY == 1) && (*(double*)((byte*)current + (nint)16) == (*(double*)((byte*)target + (nint)16))))
                {
                    matchesAll = 1;
                }
                else
                {
                    matchesAll = 0;
                }
                if ((byte)matchesAll == 1)
                {
                    break;
                }
                current = (NativeRecord*)((byte*)current + ((nint)24));
            } while ((current != last));
        }
        return current;
    }

    /// <summary>
    /// Same first-match scan as FindMatchingEntry, over 24-byte xyz records.
    /// </summary>
    internal static unsafe NativeRecord* FindMatchingEntryAlt(NativeRecord* first, NativeRecord* last, NativeRecord* target)
    {
        NativeRecord* current = first;
        if ((current != last))
        {
            int matchesAll, matchesXY;
            double targetX = (*(double*)target);
            do
            {
                if ((*(double*)current == targetX) &&
                        (*(double*)((byte*)current + (nint)8) ==
                            (*(double*)((byte*)target + (nint)8))))
                {
                    matchesXY = 1;
                }
                else
                {
                    matchesXY = 0;
                }
                if (((byte)matchesXY == 1) && (*(double*)((byte*)current + (nint)16) == (*(double*)((byte*)target + (nint)16))))
                {
                    matchesAll = 1;
                }
                else
                {
                    matchesAll = 0;
                }
                if ((byte)matchesAll == 1)
                {
                    break;
                }
                current = (NativeRecord*)((byte*)current + ((nint)24));
            } while ((current != last));
        }
        return current;
    }

    internal static unsafe void DisposeC1i(c1i* value)
    {
        // Passes the value to b as a NativeBlock.
        b((NativeBlock*)value);
    }

    internal static unsafe void ResetPointerVector(ChildListRef* vector)
    {
        // Runs a, then empties the vector by setting the end word equal to the first word.
        a((IterationBase*)vector);
        (*(int*)((byte*)vector + (nint)4)) = *(int*)vector;
    }

    internal static unsafe void SwapPointerVectors(ChildListRef* left, ChildListRef* right)
    {
        // Swapping a vector with itself is skipped. Otherwise a sees both vectors first, and then
        // the first, end and limit words are exchanged one pair at a time.
        if (left != right)
        {
            a((IterationBase*)left, (IterationBase*)right);
            void** savedCapacity, savedEnd;
            void** savedBegin = (void**)*(int*)left;
            (*(int*)left) = *(int*)right;
            (*(int*)right) = (int)savedBegin;
            savedEnd = (void**)*(int*)((byte*)left + (nint)4);
            (*(int*)((byte*)left + (nint)4)) = *(int*)((byte*)right + (nint)4);
            (*(int*)((byte*)right + (nint)4)) = (int)savedEnd;
            savedCapacity = (void**)*(int*)((byte*)left + (nint)8);
            (*(int*)((byte*)left + (nint)8)) = *(int*)((byte*)right + (nint)8);
            (*(int*)((byte*)right + (nint)8)) = (int)savedCapacity;
        }
    }

    /// <summary>
    /// Writes the word at *value into count consecutive 4-byte slots. It returns the slot just past
    /// the last one written. A count of 0 writes nothing and returns destination unchanged.
    /// </summary>
    internal static unsafe void** CopyPointers(void** destination, uint count, void** value)
    {
        if ((0u < count))
        {
            do
            {
                (*(int*)destination) = *(int*)value;
                count = count - 1u;
                destination = (void**)((byte*)destination + ((nint)4));
            } while (0u < count);
        }
        return destination;
    }

    internal static unsafe void ResetDoubleVector(BufferBlock* vector)
    {
        // Runs a, then sets the end word to the first word, leaving the double storage allocated
        // but empty.
        a((IterationBase*)vector);
        (*(int*)((byte*)vector + (nint)4)) = *(int*)vector;
    }

    /// <summary>
    /// Same whole-int byte copy as CopyIntRange. For example, 4 ints give 16 bytes, and the result
    /// is the pointer from a advanced by 16.
    /// </summary>
    internal static unsafe int* CopyIntRangeAlt(int* first, int* last, int* destination, c7y* policy)
    {
        uint byteCount = (uint)(int)(((byte*)last - (byte*)first >> 2) * 4);
        return (int*)((byte*)a((void*)destination, (void*)first, byteCount) + (int)byteCount);
    }
}
