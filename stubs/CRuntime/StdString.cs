// Stand-in for the C++ standard library's std::string as the mixed parts' x86 layouts hold it:
// 24 bytes, a 16-byte buffer that holds short text in place (or, from 16 characters on, a 32-bit
// pointer to a Crt block), the length at +16 and the capacity at +20. Text is UTF-8.
using System;
using System.Text;

public static unsafe class StdString
{
    public const int Size = 24;
    private const uint InPlace = 15;

    public static uint Length(void* s)
    {
        return *(uint*)((byte*)s + 16);
    }

    private static uint Capacity(void* s)
    {
        return *(uint*)((byte*)s + 20);
    }

    /// <summary>The first character: in place, or behind the pointer once the text is long.</summary>
    public static byte* Data(void* s)
    {
        return Capacity(s) > InPlace ? (byte*)*(int*)s : (byte*)s;
    }

    /// <summary>
    /// Frees a long text's block when built, keeping its first newSize characters in place, and
    /// leaves the string short with length newSize (std::string's _Tidy).
    /// </summary>
    public static void Tidy(void* s, bool built, uint newSize)
    {
        if (built && Capacity(s) > InPlace)
        {
            byte* block = (byte*)*(int*)s;
            if (newSize > 0)
                Crt.memcpy(s, block, System.Math.Min(newSize, InPlace));
            Crt.free(block);
        }
        *(uint*)((byte*)s + 20) = InPlace;
        *(uint*)((byte*)s + 16) = System.Math.Min(newSize, InPlace);
        ((byte*)s)[System.Math.Min(newSize, InPlace)] = 0;
    }

    /// <summary>Makes room for length characters and sets the length; returns the characters.</summary>
    private static byte* Reserve(void* s, uint length)
    {
        if (length > InPlace && length > Capacity(s))
        {
            byte* block = (byte*)Crt.malloc(length + 1);
            Crt.memcpy(block, Data(s), Length(s));
            Tidy(s, true, 0);
            *(int*)s = (int)block;
            *(uint*)((byte*)s + 20) = length;
        }
        *(uint*)((byte*)s + 16) = length;
        byte* data = Data(s);
        data[length] = 0;
        return data;
    }

    /// <summary>Copies count characters of source from position (std::string's assign).</summary>
    public static void Assign(void* target, void* source, uint position, uint count)
    {
        uint length = Length(source);
        if (position > length)
            throw new ArgumentOutOfRangeException("position");
        count = System.Math.Min(count, length - position);
        if (target == source)
        {
            Crt.memmove(Data(target), Data(target) + position, count);
            Reserve(target, count);
            return;
        }
        byte* data = Reserve(target, count);
        Crt.memcpy(data, Data(source) + position, count);
    }

    public static void Set(void* s, string value)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
        byte* data = Reserve(s, (uint)bytes.Length);
        for (int i = 0; i < bytes.Length; i++)
            data[i] = bytes[i];
    }

    public static string Get(void* s)
    {
        return new string((sbyte*)Data(s), 0, (int)Length(s), Encoding.UTF8);
    }

    /// <summary>An empty string in a new Crt block.</summary>
    public static void* New(string value = null)
    {
        void* s = Crt.malloc(Size);
        Tidy(s, false, 0);
        if (value != null)
            Set(s, value);
        return s;
    }

    public static void Delete(void* s)
    {
        if (s == null)
            return;
        Tidy(s, true, 0);
        Crt.free(s);
    }
}
