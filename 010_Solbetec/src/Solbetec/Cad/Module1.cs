/*
 * Provides static helpers that work on native memory through raw pointers. They build, copy, move
 * and empty fixed-layout records and buffers, hash 32-bit keys, choose hash buckets, binary-search
 * sorted records and size allocations. Every layout is read by byte or word offset, and addresses
 * are cast to int, so the code assumes 4-byte pointers. Many containers share a three-word header
 * whose first two words bound the elements: Tidy empties such a header, the DestroyRange walks
 * clean each element first, and GetCount, GetElementAt, GetBegin, GetEnd and PopBack read or
 * shrink it.
 */
using System.Runtime.InteropServices;

// The global Module1, as the other Module1 files.

    internal unsafe partial class Module1
    {
        // Methods
        internal static uint HashBytes(byte* data, uint length)
        {
            // Computes 32-bit FNV-1a over length bytes starting at data. It starts from the offset
            // basis 0x811c9dc5, and for each byte it XORs the byte in and multiplies by the prime
            // 0x1000193, letting the product wrap. A zero length returns 0x811c9dc5 unchanged, and
            // one zero byte gives 0x050c5d1f. GetBucketIndex and HashKey repeat the same steps
            // inline for exactly four key bytes, so their hashes equal HashBytes(key, 4).
            uint index;
            uint hash = 0x811c9dc5;
            for (index = 0; index < length; index += 1)
            {
                // The XOR comes before the multiply, which is the FNV-1a order; swapping the two
                // steps would give hashes that no longer agree with the inlined copies in
                // GetBucketIndex and HashKey.
                hash = (*((byte*) (data + index)) ^ hash) * 0x1000193;
            }
            return hash;
        }

        /// <summary>
        /// Has an empty body. MoveContents calls it only from a finally block, when copying the
        /// pointer word did not finish, so nothing further happens on that path.
        /// </summary>
        internal static void ReleasePlacement(void* memory, void* place)
        {
        }

        internal static void Destroy(ControlBlockA* block)
        {
            // The seven ControlBlock overloads, and the c1h and c1j ones further down, all view
            // the block as a NativeBlock and pass it to the same b overload, so they share one
            // teardown path.
            b(((NativeBlock*) block));
            return;
        }

        internal static void Destroy(ControlBlockB* block)
        {
            b(((NativeBlock*) block));
            return;
        }

        internal static void Destroy(ControlBlockC* block)
        {
            b(((NativeBlock*) block));
            return;
        }

        internal static void Destroy(ControlBlockD* block)
        {
            b(((NativeBlock*) block));
            return;
        }

        internal static void Destroy(ControlBlockE* block)
        {
            b(((NativeBlock*) block));
            return;
        }

        internal static void Destroy(ControlBlockF* block)
        {
            b(((NativeBlock*) block));
            return;
        }

        internal static void Destroy(ControlBlockG* block)
        {
            b(((NativeBlock*) block));
            return;
        }

        /// <summary>
        /// Packs four floats, read at byte offsets 4, 8, 12 and 16, into one 32-bit value laid out
        /// as alpha, red, green, blue from the high byte down. Each channel is multiplied by 255,
        /// truncated to an integer and masked to 8 bits, then moved up by the repeated multiply by
        /// 0x100. Example: offsets 4 to 16 holding 1.0, 0.5, 0.0 and 1.0 give 255, 127 (127.5
        /// truncated), 0 and 255, so the result is 0xFFFF7F00. Bytes 0 to 3 of the header are not
        /// read.
        /// </summary>
        internal static uint ToArgb(NativeHeader* color)
        {
            float blue = *((float*) (((byte*) color) + 12));
            float green = *((float*) (((byte*) color) + 8));
            float red = *((float*) (((byte*) color) + 4));
            float alpha = *((float*) (((byte*) color) + 0x10));
            // The & 0xff on each channel keeps exactly one byte per channel, so a large channel
            // cannot spill into its neighbour; a value of 2.0 scales to 510 and keeps 0xFE.
            return ((((((uint) (alpha * 255.0)) & 0xff) * 0x100 + (((uint) (red * 255.0)) & 0xff)) * 0x100 + (((uint) (green * 255.0)) & 0xff)) * 0x100) + (((uint) (blue * 255.0)) & 0xff);
        }

        /// <summary>
        /// These four overloads have empty bodies, so destroying a marker, header or flag set does
        /// no work.
        /// </summary>
        internal static void Destroy(ColorMarker* marker)
        {
            return;
        }

        internal static void Destroy(NativeHeader* header)
        {
            return;
        }

        internal static void Destroy(StatusFlags* flags)
        {
            return;
        }

        internal static void Destroy(StateFlags* flags)
        {
            return;
        }

        internal static void Destroy(c1c* block)
        {
            // Each overload here views the block as the matching table type and forwards to its
            // Tidy. The c1f overload instead forwards to a through a c2k view.
            Tidy(((TableA*) block));
            return;
        }

        internal static void Destroy(c1d* block)
        {
            Tidy(((TableB*) block));
            return;
        }

        internal static void Destroy(c1e* block)
        {
            Tidy(((TableC*) block));
            return;
        }

        internal static void Destroy(c1f* block)
        {
            a(((c2k*) block));
            return;
        }

        internal static void Destroy(c1g* block)
        {
            Tidy(((TableD*) block));
            return;
        }

        internal static void Destroy(c1h* block)
        {
            b(((NativeBlock*) block));
            return;
        }

        internal static void Destroy(c1j* block)
        {
            b(((NativeBlock*) block));
            return;
        }

        /// <summary>
        /// A row is emptied as a HandleRecord, which means each row starts with its own three-word
        /// header. The NativeTableOwner DestroyRange uses the same view for every 16-byte row.
        /// </summary>
        internal static void Destroy(NativeTable.NativeRow* row)
        {
            Tidy(((HandleRecord*) row));
            return;
        }

        /// <summary>
        /// The c10 to c13 overloads forward, in that order, to the c5j to c5m Tidy overloads, which
        /// also run the per-element DestroyRange walks.
        /// </summary>
        internal static void Destroy(c10* block)
        {
            Tidy(((c5j*) block));
            return;
        }

        internal static void Destroy(c11* block)
        {
            Tidy(((c5k*) block));
            return;
        }

        internal static void Destroy(c12* block)
        {
            Tidy(((c5l*) block));
            return;
        }

        internal static void Destroy(c13* block)
        {
            Tidy(((c5m*) block));
            return;
        }

        /// <summary>
        /// Destroying a cell does no work.
        /// </summary>
        internal static void Destroy(NativeCell* cell)
        {
            return;
        }

        /// <summary>
        /// Assigns through a ColorPair view of both headers and returns target, so the call can be
        /// chained like a copy-assignment.
        /// </summary>
        internal static NativeHeader* Assign(NativeHeader* target, NativeHeader* source)
        {
            b(((ColorPair*) target), ((ColorPair*) source));
            return target;
        }

        /// <summary>
        /// Copy-constructs a 24-byte buffer. Words 4 and 5 (bytes 16 to 23) are zeroed, then
        /// a(target, false, 0u) runs on that state, and then a is called with source, start 0 and
        /// count uint.MaxValue.
        /// </summary>
        internal static NativeBuffer* CopyConstruct(NativeBuffer* target, NativeBuffer* source)
        {
            ((uint*) target)[4] = 0;
            ((uint*) target)[5] = 0;
            // ConstructFromString and the TripleRecord CopyConstruct use the same order: zero
            // words 4 and 5, then make the false call, then fill. Every new buffer therefore
            // starts from the same state.
            a(target, false, 0u);
            a(target, source, 0u, uint.MaxValue);
            return target;
        }

        /// <summary>
        /// Builds a buffer from a zero-terminated byte string. It does the same set-up as
        /// CopyConstruct, then finds the length by scanning and passes the text and length to a.
        /// For "abc" the scan stops with end at text + 3, so length is 3; the terminating zero is
        /// not counted.
        /// </summary>
        internal static NativeBuffer* ConstructFromString(NativeBuffer* target, sbyte* text)
        {
            sbyte* end;
            uint length;
            ((uint*) target)[4] = 0;
            ((uint*) target)[5] = 0;
            a(target, false, 0u);
            // The empty string is tested first because the do-while loop below always advances
            // once before it checks, which would step past a terminator sitting at text[0].
            if (text[0] != 0)
            {
                end = text;
                do
                {
                    end = end + 1;
                }
                while (end[0] != 0);
                // Subtracting the two addresses as ints gives the byte count directly, since one
                // sbyte is one byte.
                length = (uint) (((int) end) - ((int) text));
            }
            else
            {
                length = 0;
            }
            a(target, text, length);
            return target;
        }

        /// <summary>
        /// Both buffer destructors make the call with true, unlike the false call made just after
        /// construction. The TripleRecord cleanup makes the same true call on its embedded buffer.
        /// </summary>
        internal static void Destroy(NativeBuffer* buffer)
        {
            a(buffer, true, 0u);
            return;
        }

        internal static void Destroy(NativeBufferInternal* buffer)
        {
            a(buffer, true, 0u);
            return;
        }

        /// <summary>
        /// Zeroes the two doubles that make up the 16-byte slot. The matching destructor does
        /// nothing.
        /// </summary>
        internal static NativeSlot2* Construct(NativeSlot2* slot)
        {
            ((double*) slot)[0] = 0.0;
            ((double*) slot)[1] = 0.0;
            return slot;
        }

        internal static void Destroy(NativeSlot2* slot)
        {
            return;
        }

        /// <summary>
        /// Emptying a HandleRecord is the plain three-word Tidy. The NativeRow destructor reaches
        /// the same code.
        /// </summary>
        internal static void Destroy(HandleRecord* record)
        {
            Tidy(record);
            return;
        }

        /// <summary>
        /// GetBegin copies word 0 of the record into the cursor's first word, and GetEnd below
        /// copies word 1. Both cursor types receive the same value, so a cursor from either
        /// overload holds the same address.
        /// </summary>
        internal static NativeVertexCursor* GetBegin(HandleRecord* record, NativeVertexCursor* cursor)
        {
            *((int*) cursor) = *((int*) record);
            return cursor;
        }

        internal static cw1* GetBegin(HandleRecord* record, cw1* cursor)
        {
            *((int*) cursor) = *((int*) record);
            return cursor;
        }

        internal static NativeVertexCursor* GetEnd(HandleRecord* record, NativeVertexCursor* cursor)
        {
            *((int*) cursor) = *(((int*) record) + 1);
            return cursor;
        }

        internal static cw1* GetEnd(HandleRecord* record, cw1* cursor)
        {
            *((int*) cursor) = *(((int*) record) + 1);
            return cursor;
        }

        internal static void Destroy(NativeIndexRange* range)
        {
            Tidy(range);
            return;
        }

        internal static NativeVertex3DCursor* GetBegin(NativeIndexRange* range, NativeVertex3DCursor* cursor)
        {
            *((int*) cursor) = *((int*) range);
            return cursor;
        }

        internal static NativeVertex3DCursor* GetEnd(NativeIndexRange* range, NativeVertex3DCursor* cursor)
        {
            *((int*) cursor) = *(((int*) range) + 1);
            return cursor;
        }

        /// <summary>
        /// The element count is the byte distance from word 0 to word 1 divided by 24, the record
        /// stride PopBack also uses. Example: word 0 = 0x1000 and word 1 = 0x1048 are 72 bytes
        /// apart, so there are 3 elements; equal words give 0.
        /// </summary>
        internal static uint GetCount(NativeIndexRange* range)
        {
            return (uint) ((*(((int*) range) + 1) - *((int*) range)) / 0x18);
        }

        internal static void Destroy(c5d* list)
        {
            Tidy(list);
            return;
        }

        internal static void Destroy(BufferBlock* block)
        {
            Tidy(block);
            return;
        }

        internal static void Destroy(NativeTableOwner* owner)
        {
            Tidy(owner);
            return;
        }

        internal static void Destroy(NativeRecord* record)
        {
            return;
        }

        internal static void Destroy(NativeEntry* entry)
        {
            return;
        }

        /// <summary>
        /// Uses the same count rule with 12-byte elements: 0x1000 to 0x1030 is 48 bytes, so there
        /// are 4 elements.
        /// </summary>
        internal static uint GetCount(IndexStorage* storage)
        {
            return (uint) ((*(((int*) storage) + 1) - *((int*) storage)) / 12);
        }

        /// <summary>
        /// Returns word 0 plus index * 12 without checking against GetCount, so callers must keep
        /// index below the count. Index 2 on storage starting at 0x1000 gives 0x1018.
        /// </summary>
        internal static c5q* GetElementAt(IndexStorage* storage, uint index)
        {
            return (c5q*) (((int) (index * 12)) + *((int*) storage));
        }

        /// <summary>
        /// Plain indexing of 4-byte values: element index lies at values plus index * 4.
        /// </summary>
        internal static uint* GetElementAt(c5r* values, uint index)
        {
            return (uint*) (((int) (index * 4)) + ((int) values));
        }

        /// <summary>
        /// Returns its argument unchanged, acting as an explicit address-of.
        /// </summary>
        internal static StatusFlags* AddressOf(StatusFlags* flags)
        {
            return flags;
        }

        internal static void Destroy(PairRecord* pair)
        {
            return;
        }

        internal static void Destroy(TripleRecord* record)
        {
            // A TripleRecord is a 4-byte word followed by a 24-byte buffer at offset 4, 28 bytes
            // in all. Only the buffer gets the true call.
            a(((NativeBuffer*) (((int) record) + 4)), true, 0u);
            return;
        }

        internal static void Destroy(c5u* block)
        {
            // These three overloads, like the c6z and c60 ones, pass the pointer stored in the
            // block's first word to c, not the block address itself.
            c(*((void**) block));
            return;
        }

        internal static void Destroy(c5v* block)
        {
            c(*((void**) block));
            return;
        }

        internal static void Destroy(c5w* block)
        {
            c(*((void**) block));
            return;
        }

        internal static ValueBox* AddressOf(ValueBox* value)
        {
            return value;
        }

        /// <summary>
        /// Moves buffer contents from source to target; target must hold nothing that still needs
        /// the true call, and MoveAssign ensures this first. Word 5 selects the storage. Below 16,
        /// the contents lie inline in the first 16 bytes; at 16 or more, word 0 holds a pointer to
        /// them.
        /// </summary>
        internal static void MoveContents(NativeBuffer* target, NativeBuffer* source)
        {
            if (((uint) *(((int*) source) + 5)) < 0x10)
            {
                // The inline case copies one byte more than word 4 holds, so with word 4 = 5 it
                // copies 6 bytes.
                uint length = (uint) (*(((int*) source) + 4) + 1);
                if (length != 0)
                {
                    a((void*) target, (void*) source, length);
                }
            }
            else
            {
                // In the pointer case only the pointer word moves. Source's word 0 is then
                // cleared, so the moved-from buffer no longer refers to the same storage.
                sbyte** place = (sbyte**) target;
                bool constructed = false;
                try
                {
                    if (target != null)
                    {
                        *((int*) target) = *((int*) source);
                    }
                    // The flag is set only after the copy, so the finally block calls
                    // ReleasePlacement only when the copy did not finish.
                    constructed = true;
                }
                finally
                {
                    if (!constructed)
                    {
                        ReleasePlacement((void*) place, (void*) target);
                    }
                }
                *((int*) source) = 0;
            }
            *(((int*) target) + 4) = *(((int*) source) + 4);
            *(((int*) target) + 5) = *(((int*) source) + 5);
            // Words 4 and 5 are copied in both cases before this line. Source is then reset with
            // the same false call that constructors make after zeroing those words.
            a(source, false, 0u);
            return;
        }

        /// <summary>
        /// Empties a container with a three-word header. If word 0 is zero it does nothing, and a
        /// completed call sets all three words to zero, so a second call is harmless. Otherwise a
        /// runs on the IterationBase view, then the address in word 0 goes to c, then the header is
        /// zeroed. Most Tidy overloads below follow exactly this pattern. TableC, TableD,
        /// NativeTableOwner and c5j to c5n add an element walk before the c call.
        /// </summary>
        internal static void Tidy(TableA* table)
        {
            if (*((int*) table) != 0)
            {
                a(((IterationBase*) table));
                c(*((void**) table));
                *((int*) table) = 0;
                *(((int*) table) + 1) = 0;
                *(((int*) table) + 2) = 0;
            }
            return;
        }

        internal static void Tidy(TableB* table)
        {
            if (*((int*) table) != 0)
            {
                a(((IterationBase*) table));
                c(*((void**) table));
                *((int*) table) = 0;
                *(((int*) table) + 1) = 0;
                *(((int*) table) + 2) = 0;
            }
            return;
        }

        internal static void Tidy(TableC* table)
        {
            if (*((int*) table) != 0)
            {
                a(((IterationBase*) table));
                // For TableC the element walk is the PairRecord DestroyRange, whose body is empty,
                // so the steps match the plain pattern.
                DestroyRange(table, ((PairRecord*) *((int*) table)), ((PairRecord*) *(((int*) table) + 1)));
                c(*((void**) table));
                *((int*) table) = 0;
                *(((int*) table) + 1) = 0;
                *(((int*) table) + 2) = 0;
            }
            return;
        }

        internal static void Tidy(TableD* table)
        {
            if (*((int*) table) != 0)
            {
                a(((IterationBase*) table));
                // Walks from word 0 up to word 1 in 0x30-byte (48-byte) steps, calling a with 0 on
                // each element before the storage goes to c. When words 0 and 1 are equal, the
                // loop body never runs.
                c61* last = (c61*) *(((int*) table) + 1);
                c61* current = (c61*) *((int*) table);
                while (current != last)
                {
                    a(current, 0u);
                    current = (c61*) (((int) current) + 0x30);
                }
                c(*((void**) table));
                *((int*) table) = 0;
                *(((int*) table) + 1) = 0;
                *(((int*) table) + 2) = 0;
            }
            return;
        }

        internal static void Destroy(ChildListRef* list)
        {
            Tidy(list);
            return;
        }

        internal static void Destroy(MapBase* map)
        {
            Tidy(map);
            return;
        }

        internal static void Destroy(MapBaseB* map)
        {
            Tidy(map);
            return;
        }

        internal static void Tidy(HandleRecord* record)
        {
            if (*((int*) record) != 0)
            {
                a(((IterationBase*) record));
                c(*((void**) record));
                *((int*) record) = 0;
                *(((int*) record) + 1) = 0;
                *(((int*) record) + 2) = 0;
            }
            return;
        }

        internal static void Tidy(NativeIndexRange* range)
        {
            if (*((int*) range) != 0)
            {
                a(((IterationBase*) range));
                c(*((void**) range));
                *((int*) range) = 0;
                *(((int*) range) + 1) = 0;
                *(((int*) range) + 2) = 0;
            }
            return;
        }

        internal static void Tidy(c5d* list)
        {
            if (*((int*) list) != 0)
            {
                a(((IterationBase*) list));
                c(*((void**) list));
                *((int*) list) = 0;
                *(((int*) list) + 1) = 0;
                *(((int*) list) + 2) = 0;
            }
            return;
        }

        /// <summary>
        /// Elements are 8 bytes here, so the byte distance is shifted right by 3; 0x1000 to 0x1020
        /// gives 4.
        /// </summary>
        internal static uint GetCount(BufferBlock* block)
        {
            return (uint) ((*(((int*) block) + 1) - *((int*) block)) >> 3);
        }

        internal static void Tidy(BufferBlock* block)
        {
            if (*((int*) block) != 0)
            {
                a(((IterationBase*) block));
                c(*((void**) block));
                *((int*) block) = 0;
                *(((int*) block) + 1) = 0;
                *(((int*) block) + 2) = 0;
            }
            return;
        }

        /// <summary>
        /// Walks 16-byte rows from first up to, but not including, last, and empties each row's own
        /// header with the HandleRecord Tidy. last must be reachable from first in 16-byte steps,
        /// or the loop never meets it.
        /// </summary>
        internal static void DestroyRange(NativeTableOwner* owner, NativeTable.NativeRow* first, NativeTable.NativeRow* last)
        {
            NativeTable.NativeRow* current = first;
            while (current != last)
            {
                Tidy(((HandleRecord*) current));
                current = (NativeTable.NativeRow*) (((int) current) + 0x10);
            }
            return;
        }

        internal static void Tidy(NativeTableOwner* owner)
        {
            if (*((int*) owner) != 0)
            {
                a(((IterationBase*) owner));
                // The row walk runs before word 0 is passed to c and before the header is zeroed,
                // so the row bounds are still read from the header.
                DestroyRange(owner, ((NativeTable.NativeRow*) *((int*) owner)), ((NativeTable.NativeRow*) *(((int*) owner) + 1)));
                c(*((void**) owner));
                *((int*) owner) = 0;
                *(((int*) owner) + 1) = 0;
                *(((int*) owner) + 2) = 0;
            }
            return;
        }

        /// <summary>
        /// Stores the position address in the iterator's first word; the other InitIterator
        /// overloads do the same for their types.
        /// </summary>
        internal static cy8* InitIterator(cy8* iterator, NativeTable.NativeRow* position, IterationBase* owner)
        {
            *((int*) iterator) = (int) position;
            return iterator;
        }

        internal static cw1* InitIterator(cw1* iterator, NativeSlot2* position, IterationBase* owner)
        {
            *((int*) iterator) = (int) position;
            return iterator;
        }

        /// <summary>
        /// MarshalAs U1 makes the bool return cross to native code as a single byte. Two handles
        /// are equal when their first words hold the same value.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool EqualsHandle(cz1* left, cz1* right)
        {
            return (*((int*) left) == *((int*) right));
        }

        /// <summary>
        /// The c5j to c5n overloads each run their DestroyRange over 16-byte elements, which cleans
        /// a member at offset 4. They then pass word 0 to c and zero the header, as in the plain
        /// pattern.
        /// </summary>
        internal static void Tidy(c5j* list)
        {
            if (*((int*) list) != 0)
            {
                a(((IterationBase*) list));
                DestroyRange(list, ((c67*) *((int*) list)), ((c67*) *(((int*) list) + 1)));
                c(*((void**) list));
                *((int*) list) = 0;
                *(((int*) list) + 1) = 0;
                *(((int*) list) + 2) = 0;
            }
            return;
        }

        internal static void Tidy(c5k* list)
        {
            if (*((int*) list) != 0)
            {
                a(((IterationBase*) list));
                DestroyRange(list, ((c68*) *((int*) list)), ((c68*) *(((int*) list) + 1)));
                c(*((void**) list));
                *((int*) list) = 0;
                *(((int*) list) + 1) = 0;
                *(((int*) list) + 2) = 0;
            }
            return;
        }

        internal static void Tidy(c5l* list)
        {
            if (*((int*) list) != 0)
            {
                a(((IterationBase*) list));
                DestroyRange(list, ((c69*) *((int*) list)), ((c69*) *(((int*) list) + 1)));
                c(*((void**) list));
                *((int*) list) = 0;
                *(((int*) list) + 1) = 0;
                *(((int*) list) + 2) = 0;
            }
            return;
        }

        internal static void Tidy(c5m* list)
        {
            if (*((int*) list) != 0)
            {
                a(((IterationBase*) list));
                DestroyRange(list, ((c7a*) *((int*) list)), ((c7a*) *(((int*) list) + 1)));
                c(*((void**) list));
                *((int*) list) = 0;
                *(((int*) list) + 1) = 0;
                *(((int*) list) + 2) = 0;
            }
            return;
        }

        internal static void Tidy(c5n* list)
        {
            if (*((int*) list) != 0)
            {
                a(((IterationBase*) list));
                DestroyRange(list, ((c7b*) *((int*) list)), ((c7b*) *(((int*) list) + 1)));
                c(*((void**) list));
                *((int*) list) = 0;
                *(((int*) list) + 1) = 0;
                *(((int*) list) + 2) = 0;
            }
            return;
        }

        internal static void Tidy(IndexStorage* storage)
        {
            if (*((int*) storage) != 0)
            {
                a(((IterationBase*) storage));
                c(*((void**) storage));
                *((int*) storage) = 0;
                *(((int*) storage) + 1) = 0;
                *(((int*) storage) + 2) = 0;
            }
            return;
        }

        internal static StateFlags* AddressOf(StateFlags* flags)
        {
            return flags;
        }

        internal static void Destroy(c6z* block)
        {
            c(*((void**) block));
            return;
        }

        internal static void Destroy(c60* block)
        {
            c(*((void**) block));
            return;
        }

        /// <summary>
        /// Move assignment that returns target. Without the equality check, the true call would run
        /// on source itself before MoveContents reads from it.
        /// </summary>
        internal static NativeBuffer* MoveAssign(NativeBuffer* target, NativeBuffer* source)
        {
            if (target != source)
            {
                a(target, true, 0u);
                MoveContents(target, source);
            }
            return target;
        }

        /// <summary>
        /// Empty body: PairRecord elements get no per-element cleanup, so Tidy(TableC) reduces to
        /// the plain pattern.
        /// </summary>
        internal static void DestroyRange(TableC* table, PairRecord* first, PairRecord* last)
        {
            return;
        }

        internal static void Tidy(ChildListRef* list)
        {
            if (*((int*) list) != 0)
            {
                a(((IterationBase*) list));
                c(*((void**) list));
                *((int*) list) = 0;
                *(((int*) list) + 1) = 0;
                *(((int*) list) + 2) = 0;
            }
            return;
        }

        /// <summary>
        /// Picks a bucket for a 4-byte key. The hash is FNV-1a over the key's four bytes in memory
        /// order, the same as HashBytes(key, 4). Word 5 of the table is used as a mask and word 6
        /// as a bound. hash &amp; mask can reach or pass the bound, and then the index is folded
        /// lower.
        /// </summary>
        internal static uint GetBucketIndex(c48* table, uint* key)
        {
            uint index;
            uint mask;
            uint hash = ((((*((byte*) key) ^ 0x811c9dc5) * 0x1000193 ^ *(((byte*) key) + 1)) * 0x1000193 ^ *(((byte*) key) + 2)) * 0x1000193 ^ *(((byte*) key) + 3)) * 0x1000193;
            mask = (uint) *(((int*) table) + 5);
            index = mask & hash;
            if (((uint) *(((int*) table) + 6)) <= index)
            {
                // In uint arithmetic, uint.MaxValue - (mask >> 1) + index wraps to index - ((mask
                // >> 1) + 1). Example: mask 7, word 6 = 6 and hash & 7 = 6. Since 6 is not below
                // 6, the result is 6 - 4 = 2. An index already below the bound is returned as is.
                index = uint.MaxValue - (mask >> 1) + index;
            }
            return index;
        }

        internal static void Tidy(MapBase* map)
        {
            if (*((int*) map) != 0)
            {
                a(((IterationBase*) map));
                c(*((void**) map));
                *((int*) map) = 0;
                *(((int*) map) + 1) = 0;
                *(((int*) map) + 2) = 0;
            }
            return;
        }

        /// <summary>
        /// Makes the same bucket choice as the c48 overload, for c49 tables with the same word
        /// layout.
        /// </summary>
        internal static uint GetBucketIndex(c49* table, uint* key)
        {
            uint index;
            uint mask;
            uint hash = ((((*((byte*) key) ^ 0x811c9dc5) * 0x1000193 ^ *(((byte*) key) + 1)) * 0x1000193 ^ *(((byte*) key) + 2)) * 0x1000193 ^ *(((byte*) key) + 3)) * 0x1000193;
            mask = (uint) *(((int*) table) + 5);
            index = mask & hash;
            if (((uint) *(((int*) table) + 6)) <= index)
            {
                index = uint.MaxValue - (mask >> 1) + index;
            }
            return index;
        }

        internal static void Tidy(MapBaseB* map)
        {
            if (*((int*) map) != 0)
            {
                a(((IterationBase*) map));
                c(*((void**) map));
                *((int*) map) = 0;
                *(((int*) map) + 1) = 0;
                *(((int*) map) + 2) = 0;
            }
            return;
        }

        /// <summary>
        /// Drops count 24-byte records from the end by moving word 1 back count * 24 bytes. Nothing
        /// runs on the dropped records, which matches the empty NativeRecord destructor and
        /// DestroyRange. count must not exceed GetCount, since word 1 is moved without a check;
        /// count 2 moves it back 48 bytes.
        /// </summary>
        internal static void PopBack(NativeIndexRange* range, uint count)
        {
            int end = *(((int*) range) + 1);
            NativeRecord* newEnd = (NativeRecord*) (end - ((int) (count * 0x18)));
            *(((int*) range) + 1) = (int) newEnd;
            return;
        }

        internal static void DestroyRange(NativeIndexRange* range, NativeRecord* first, NativeRecord* last)
        {
            return;
        }

        internal static cz7* InitIterator(cz7* iterator, c6u* position, c6t* owner)
        {
            *((int*) iterator) = (int) position;
            return iterator;
        }

        /// <summary>
        /// c67 elements are 16 bytes, and the part cleaned sits at offset 4. The c68, c69, c7a and
        /// c7b walks below use the same stride and offset, each with its own cleanup call.
        /// </summary>
        internal static void DestroyRange(c5j* list, c67* first, c67* last)
        {
            c67* current = first;
            while (current != last)
            {
                ClearOwnedBuffer(((c70*) (((int) current) + 4)));
                current = (c67*) (((int) current) + 0x10);
            }
            return;
        }

        internal static void DestroyRange(c5k* list, c68* first, c68* last)
        {
            c68* current = first;
            while (current != last)
            {
                ClearBuffer(((ProgressReport*) (((int) current) + 4)));
                current = (c68*) (((int) current) + 0x10);
            }
            return;
        }

        internal static void DestroyRange(c5l* list, c69* first, c69* last)
        {
            c69* current = first;
            while (current != last)
            {
                ClearSecondaryBuffer(((c71*) (((int) current) + 4)));
                current = (c69*) (((int) current) + 0x10);
            }
            return;
        }

        internal static void DestroyRange(c5m* list, c7a* first, c7a* last)
        {
            c7a* current = first;
            while (current != last)
            {
                Tidy(((BufferBlock*) (((int) current) + 4)));
                current = (c7a*) (((int) current) + 0x10);
            }
            return;
        }

        internal static void DestroyRange(c5n* list, c7b* first, c7b* last)
        {
            c7b* current = first;
            while (current != last)
            {
                ClearIndexedBuffer(((c72*) (((int) current) + 4)));
                current = (c7b*) (((int) current) + 0x10);
            }
            return;
        }

        internal static cw2* InitIterator(cw2* iterator, NativeRecord* position, IterationBase* owner)
        {
            *((int*) iterator) = (int) position;
            return iterator;
        }

        internal static c7e* GetEnd(IndexStorage* storage, c7e* cursor)
        {
            *((int*) cursor) = *(((int*) storage) + 1);
            return cursor;
        }

        /// <summary>
        /// Works like the NativeIndexRange PopBack but with 12-byte elements: count 3 moves word 1
        /// back 36 bytes.
        /// </summary>
        internal static void PopBack(IndexStorage* storage, uint count)
        {
            c5q* newEnd = (c5q*) (*(((int*) storage) + 1) - ((int) (count * 12)));
            *(((int*) storage) + 1) = (int) newEnd;
            return;
        }

        internal static void DestroyRange(IndexStorage* storage, c5q* first, c5q* last)
        {
            return;
        }

        internal static cw4* InitIterator(cw4* iterator, double* position, IterationBase* owner)
        {
            *((int*) iterator) = (int) position;
            return iterator;
        }

        internal static cz2* InitIterator(cz2* iterator, c5q* position, IterationBase* owner)
        {
            *((int*) iterator) = (int) position;
            return iterator;
        }

        /// <summary>
        /// Returns the unmasked FNV-1a hash of the key's four bytes. The table argument plays no
        /// part, so equal keys hash alike in any table.
        /// </summary>
        internal static uint HashKey(c59* table, uint* key)
        {
            return ((((*((byte*) key) ^ 0x811c9dc5) * 0x1000193 ^ *(((byte*) key) + 1)) * 0x1000193 ^ *(((byte*) key) + 2)) * 0x1000193 ^ *(((byte*) key) + 3)) * 0x1000193;
        }

        /// <summary>
        /// Copies the leading word, then builds the buffer at offset 4 in the same steps as the
        /// NativeBuffer CopyConstruct.
        /// </summary>
        internal static TripleRecord* CopyConstruct(TripleRecord* target, TripleRecord* source)
        {
            *((int*) target) = *((int*) source);
            NativeBuffer* text = (NativeBuffer*) (((int) target) + 4);
            ((uint*) text)[4] = 0;
            ((uint*) text)[5] = 0;
            a(text, false, 0u);
            a(text, ((NativeBuffer*) (((int) source) + 4)), 0u, uint.MaxValue);
            return target;
        }

        /// <summary>
        /// Runs a, then sets word 1 back to word 0 so no elements are counted. Unlike Tidy, nothing
        /// goes to c, and words 0 and 2 keep their values.
        /// </summary>
        internal static void Clear(MapBase* map)
        {
            a(((IterationBase*) map));
            *(((int*) map) + 1) = *((int*) map);
            return;
        }

        internal static void Clear(MapBaseB* map)
        {
            a(((IterationBase*) map));
            *(((int*) map) + 1) = *((int*) map);
            return;
        }

        /// <summary>
        /// Tears down a linked node structure. The loop stops at a node whose byte at offset 13 is
        /// nonzero, so such a node is never passed to c here. For every other node it first
        /// recurses into the node in word 2. It then reads word 0 as the next node, clears the
        /// member at offset 0x14 and passes the node to c. Following word 0 in the loop instead of
        /// by recursion limits the recursion depth to the word-2 links.
        /// </summary>
        internal static void EraseSubtree(c5e* tree, c64* node)
        {
            c64* next = node;
            while (*(((sbyte*) next) + 13) == 0)
            {
                EraseSubtree(tree, ((c64*) *(((int*) next) + 2)));
                // next is read before the node goes to c, so the walk never reads a node after
                // that call.
                next = (c64*) *((int*) next);
                c7n* value = (c7n*) (((int) node) + 0x10);
                ClearBuffer(((ProgressReport*) (((int) value) + 4)));
                c(((void*) node));
                node = next;
            }
            return;
        }

        /// <summary>
        /// Does the same walk for c66 nodes, but empties a BufferBlock at offset 0x14 with Tidy.
        /// </summary>
        internal static void EraseSubtree(c5f* tree, c66* node)
        {
            c66* next = node;
            while (*(((sbyte*) next) + 13) == 0)
            {
                EraseSubtree(tree, ((c66*) *(((int*) next) + 2)));
                next = (c66*) *((int*) next);
                c7o* value = (c7o*) (((int) node) + 0x10);
                Tidy(((BufferBlock*) (((int) value) + 4)));
                c(((void*) node));
                node = next;
            }
            return;
        }

        internal static cxw* InitIterator(cxw* iterator, c7f* position, c7g* owner)
        {
            *((int*) iterator) = (int) position;
            return iterator;
        }

        internal static cxx* InitIterator(cxx* iterator, c7i* position, c7j* owner)
        {
            *((int*) iterator) = (int) position;
            return iterator;
        }

        /// <summary>
        /// The key goes in the first word and the int value in the second, making an 8-byte pair;
        /// this is the stride the c5z LowerBound uses.
        /// </summary>
        internal static c5z* ConstructPair(c5z* pair, uint* key, int* value)
        {
            *((int*) pair) = *((int*) key);
            *(((int*) pair) + 1) = *value;
            return pair;
        }

        /// <summary>
        /// The double goes at offset 8 and bytes 4 to 7 are not written. Pairs are 16 bytes, the
        /// stride the c52 LowerBound uses.
        /// </summary>
        internal static c52* ConstructPair(c52* pair, uint* key, double* value)
        {
            *((int*) pair) = *((int*) key);
            *((double*) (((int) pair) + 8)) = *value;
            return pair;
        }

        internal static void Destroy(c5x* allocator, char** element)
        {
            return;
        }

        /// <summary>
        /// Passes destination, first and the byte size of [first, last) to a, and returns
        /// destination advanced by that size. The size is rounded down to whole floats: first =
        /// 0x100 and last = 0x10C give 12 bytes (3 floats) and a result of destination + 12. An
        /// empty range gives 0 bytes and returns destination.
        /// </summary>
        internal static float* CopyFloats(float* first, float* last, float* destination)
        {
            uint byteCount = (uint) (((((int) last) - ((int) first)) >> 2) * 4);
            a((void*) destination, (void*) first, byteCount);
            return (float*) (((int) byteCount) + ((int) destination));
        }

        /// <summary>
        /// Walks 28-byte TripleRecords from first up to last and makes the same true call on each
        /// one's buffer at offset 4 as Destroy(TripleRecord) does.
        /// </summary>
        internal static void DestroyRange(TripleRecord* first, TripleRecord* last, c57* allocator)
        {
            TripleRecord* current = first;
            while (current != last)
            {
                a(((NativeBuffer*) (((int) current) + 4)), true, 0u);
                current = (TripleRecord*) (((int) current) + 0x1c);
            }
            return;
        }

        /// <summary>
        /// Gets memory for count 24-byte records. A zero count returns null without calling b.
        /// 0xaaaaaaa is uint.MaxValue / 24 rounded down, the largest count whose byte size fits in
        /// a uint, so count * 24 cannot wrap. Above that limit, or when b yields null, j is called
        /// and null is returned.
        /// </summary>
        internal static PairRecord* Allocate(uint count, PairRecord* hint)
        {
            void* memory = null;
            if (count != 0)
            {
                if (0xaaaaaaa >= count)
                {
                    memory = b(count * 0x18);
                }
                if (memory == null)
                {
                    j();
                    return null;
                }
            }
            return ((PairRecord*) memory);
        }

        internal static TripleRecord* Allocate(uint count, TripleRecord* hint)
        {
            void* memory = null;
            if (count != 0)
            {
                // 0x9249249 is uint.MaxValue / 28 rounded down, so count * 28 cannot wrap.
                if (0x9249249 >= count)
                {
                    memory = b(count * 0x1c);
                }
                if (memory == null)
                {
                    j();
                    return null;
                }
            }
            return ((TripleRecord*) memory);
        }

        internal static c64* Allocate(uint count, c64* hint)
        {
            void* memory = null;
            if (count != 0)
            {
                // 0x7ffffff is uint.MaxValue / 32 rounded down; c64 nodes, like c66 nodes below,
                // take 32 bytes each.
                if (0x7ffffff >= count)
                {
                    memory = b(count * 0x20);
                }
                if (memory == null)
                {
                    j();
                    return null;
                }
            }
            return ((c64*) memory);
        }

        internal static c66* Allocate(uint count, c66* hint)
        {
            void* memory = null;
            if (count != 0)
            {
                if (0x7ffffff >= count)
                {
                    memory = b(count * 0x20);
                }
                if (memory == null)
                {
                    j();
                    return null;
                }
            }
            return ((c66*) memory);
        }

        /// <summary>
        /// Binary search for the first 8-byte pair in [first, last) whose unsigned key in word 0 is
        /// not less than *key; the range must be sorted ascending by that key. It returns last when
        /// every key is smaller, and first when the range is empty. Trace for keys 2, 5, 5, 9 and
        /// key 5: count is 4 and the middle (index 2) holds 5, so count becomes 2. Index 1 holds 5,
        /// so count becomes 1. Index 0 holds 2, which is smaller, so first moves to index 1, count
        /// becomes 0, and index 1 is returned.
        /// </summary>
        internal static c5z* LowerBound(c5z* first, c5z* last, uint* key, cz3 comparer, int* tag)
        {
            int count = (int) ((((int) last) - ((int) first)) >> 3);
            if (0 < count)
            {
                int half;
                c5z* middle;
                uint value = (uint) *((int*) key);
                do
                {
                    half = count / 2;
                    middle = (c5z*) ((half * 8) + ((int) first));
                    // Keys are compared as unsigned values, so 0x80000000 sorts after 1 even
                    // though it is negative as an int.
                    if (((uint) *((int*) middle)) < value)
                    {
                        first = (c5z*) (((int) middle) + 8);
                        // -1 - half + count drops the middle element and everything before it;
                        // with count 5 and half 2, the 2 elements past the middle remain.
                        count = -1 - half + count;
                    }
                    else
                    {
                        count = half;
                    }
                }
                while (0 < count);
            }
            return first;
        }

        /// <summary>
        /// Runs the same search as the c5z LowerBound, step for step.
        /// </summary>
        internal static c5z* LowerBoundAlt(c5z* first, c5z* last, uint* key, cz3 comparer, int* tag)
        {
            int count = (int) ((((int) last) - ((int) first)) >> 3);
            if (0 < count)
            {
                int half;
                c5z* middle;
                uint value = (uint) *((int*) key);
                do
                {
                    half = count / 2;
                    middle = (c5z*) ((half * 8) + ((int) first));
                    if (((uint) *((int*) middle)) < value)
                    {
                        first = (c5z*) (((int) middle) + 8);
                        count = -1 - half + count;
                    }
                    else
                    {
                        count = half;
                    }
                }
                while (0 < count);
            }
            return first;
        }

        internal static c52* LowerBound(c52* first, c52* last, uint* key, cz4 comparer, int* tag)
        {
            // Pairs are 16 bytes, so the byte distance is shifted right by 4 and the middle sits
            // half * 16 bytes in; the unsigned test on word 0 is unchanged.
            int count = (int) ((((int) last) - ((int) first)) >> 4);
            if (0 < count)
            {
                int half;
                c52* middle;
                uint value = (uint) *((int*) key);
                do
                {
                    half = count / 2;
                    middle = (c52*) ((half * 0x10) + ((int) first));
                    if (((uint) *((int*) middle)) < value)
                    {
                        first = (c52*) (((int) middle) + 0x10);
                        count = -1 - half + count;
                    }
                    else
                    {
                        count = half;
                    }
                }
                while (0 < count);
            }
            return first;
        }

        internal static c52* LowerBoundAlt(c52* first, c52* last, uint* key, cz4 comparer, int* tag)
        {
            // Runs the same search as the c52 LowerBound, step for step.
            int count = (int) ((((int) last) - ((int) first)) >> 4);
            if (0 < count)
            {
                int half;
                c52* middle;
                uint value = (uint) *((int*) key);
                do
                {
                    half = count / 2;
                    middle = (c52*) ((half * 0x10) + ((int) first));
                    if (((uint) *((int*) middle)) < value)
                    {
                        first = (c52*) (((int) middle) + 0x10);
                        count = -1 - half + count;
                    }
                    else
                    {
                        count = half;
                    }
                }
                while (0 < count);
            }
            return first;
        }

        internal static PairRecord* LowerBound(PairRecord* first, PairRecord* last, uint* key, cz5 comparer, int* tag)
        {
            // PairRecords are 24 bytes, and 24 is not a power of two, so the count uses division
            // instead of a shift. 72 bytes give 3 records, and the first probe lands 24 bytes in.
            int count = (((int) last) - ((int) first)) / 0x18;
            if (0 < count)
            {
                int half;
                PairRecord* middle;
                uint value = (uint) *((int*) key);
                do
                {
                    half = count / 2;
                    middle = (PairRecord*) ((half * 0x18) + ((int) first));
                    if (((uint) *((int*) middle)) < value)
                    {
                        first = (PairRecord*) (((int) middle) + 0x18);
                        count = -1 - half + count;
                    }
                    else
                    {
                        count = half;
                    }
                }
                while (0 < count);
            }
            return first;
        }

        internal static PairRecord* LowerBoundAlt(PairRecord* first, PairRecord* last, uint* key, cz5 comparer, int* tag)
        {
            // Runs the same search as the PairRecord LowerBound, step for step.
            int count = (((int) last) - ((int) first)) / 0x18;
            if (0 < count)
            {
                int half;
                PairRecord* middle;
                uint value = (uint) *((int*) key);
                do
                {
                    half = count / 2;
                    middle = (PairRecord*) ((half * 0x18) + ((int) first));
                    if (((uint) *((int*) middle)) < value)
                    {
                        first = (PairRecord*) (((int) middle) + 0x18);
                        count = -1 - half + count;
                    }
                    else
                    {
                        count = half;
                    }
                }
                while (0 < count);
            }
            return first;
        }
    }
