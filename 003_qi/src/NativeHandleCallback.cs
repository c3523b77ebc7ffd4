/// <summary>
/// Delegate type that receives a raw NativeHandle pointer and returns nothing.
/// </summary>
internal unsafe delegate void NativeHandleCallback(NativeHandle* handle);
