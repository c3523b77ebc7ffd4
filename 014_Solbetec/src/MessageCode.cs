/// <summary>
/// Codes fall into numbered groups with gaps between them, such as 0x13 and 0x19 to 0x1d. Unknown
/// is zero, which is the default value.
/// </summary>
public enum MessageCode
{
    Unknown = 0,
    Start = 1,
    Stop = 2,
    Restart = 3,
    Connect = 0xa,
    Disconnect = 0xb,
    Read = 0xc,
    Write = 0xd,
    Open = 0xe,
    Close = 0xf,
    Lock = 0x10,
    Unlock = 0x11,
    Flush = 0x12,
    Reset = 0x14,
    Sync = 0x15,
    Load = 0x16,
    Save = 0x17,
    Delete = 0x18,
    Create = 0x1e,
    Update = 0x1f,
    Query = 0x20,
    Send = 0x21,
    Receive = 0x22,
    Cancel = 0x23,
}
