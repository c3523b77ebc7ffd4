using System.Runtime.InteropServices;

public unsafe partial class NativeEventSource
{
    /// <summary>Kept here so that the delegate lives as long as native code holds its pointer.</summary>
    private NativeMessageCallback callback;

    /// <summary>Creates the native event data and hands it Dispatch as its message callback.</summary>
    public NativeEventSource()
    {
        callback = Dispatch;
        var memory = (NativeEventData*)NativeModule.Allocate((uint)sizeof(NativeEventData));
        mcppptr = NativeModule.ConstructEventData(memory, Marshal.GetFunctionPointerForDelegate(callback));
    }

    /// <summary>Raises MessageReceived with the message's time, text and tag.</summary>
    public void Dispatch(double time, string text, string tag)
    {
        OnMessageReceived(this, new MessageEventArgs(time) { Text = text, Tag = tag });
    }
}
