// Stand-in for the C++ standard library's std::vector as the mixed parts' x86 layouts hold it:
// 12 bytes, 32-bit pointers to the first element (+0), past the last (+4) and past the storage
// (+8). The storage is a Crt block; elements are moved as bytes.
public static unsafe class StdVector
{
    public const int Size = 12;

    private static int* Fields(void* v)
    {
        return (int*)v;
    }

    public static int Count(void* v, int elementSize)
    {
        return (Fields(v)[1] - Fields(v)[0]) / elementSize;
    }

    public static void* At(void* v, int index, int elementSize)
    {
        return (byte*)Fields(v)[0] + index * elementSize;
    }

    /// <summary>Copies the element in before position index, growing the storage when full.</summary>
    public static void Insert(void* v, int index, void* element, int elementSize)
    {
        int* fields = Fields(v);
        int count = Count(v, elementSize);
        if (fields[1] == fields[2])
        {
            int capacity = System.Math.Max(4, count * 2);
            fields[0] = (int)Crt.realloc((void*)fields[0], (uint)(capacity * elementSize));
            fields[1] = fields[0] + count * elementSize;
            fields[2] = fields[0] + capacity * elementSize;
        }
        byte* at = (byte*)At(v, index, elementSize);
        Crt.memmove(at + elementSize, at, (uint)((count - index) * elementSize));
        Crt.memcpy(at, element, (uint)elementSize);
        fields[1] += elementSize;
    }

    public static void Erase(void* v, int index, int elementSize)
    {
        byte* at = (byte*)At(v, index, elementSize);
        Crt.memmove(at, at + elementSize, (uint)((Count(v, elementSize) - index - 1) * elementSize));
        Fields(v)[1] -= elementSize;
    }

    /// <summary>Empties the vector, keeping its storage.</summary>
    public static void Clear(void* v)
    {
        Fields(v)[1] = Fields(v)[0];
    }

    /// <summary>Frees the storage; the vector is left empty.</summary>
    public static void Free(void* v)
    {
        Crt.free((void*)Fields(v)[0]);
        Fields(v)[0] = Fields(v)[1] = Fields(v)[2] = 0;
    }
}
