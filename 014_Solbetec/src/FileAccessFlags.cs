/// <summary>
/// Each single member is its own power of two, so members can be combined with bitwise OR. All sets
/// the low 28 bits, and Alias has the same value 1 as Read.
/// </summary>
public enum FileAccessFlags
{
    None = 0,
    Read = 1,
    Write = 2,
    Execute = 4,
    Append = 8,
    Create = 0x10,
    Delete = 0x20,
    Hidden = 0x40,
    Indexed = 0x80,
    Archive = 0x100,
    Temporary = 0x200,
    Compressed = 0x400,
    Encrypted = 0x800,
    Sparse = 0x1000,
    Offline = 0x2000,
    Locked = 0x4000,
    Shared = 0x8000,
    Exclusive = 0x10000,
    Inherited = 0x20000,
    Reparse = 0x40000,
    Sealed = 0x80000,
    Pinned = 0x100000,
    Cached = 0x200000,
    Mirrored = 0x400000,
    Buffered = 0x800000,
    Logged = 0x1000000,
    All = 0xfffffff,
    Alias = 1,
}
