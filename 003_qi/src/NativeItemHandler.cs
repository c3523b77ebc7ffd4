/// <summary>
/// Signature for Notified subscribers, which receive the wrapped NativeItem.
/// </summary>
public delegate void NativeItemHandler(NativeItem item);
