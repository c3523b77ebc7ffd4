using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// Forwards messages from native code to managed event handlers.
/// </summary>
public unsafe partial class NativeEventSource: IDisposable
{
    #region Members
    private MessageReceivedHandler messageReceived;
    private MessageEventArgs eventArgs;
    private NativeEventData* mcppptr;
    #endregion
    #region Native methods
    private void Destroy() {
        NativeModule.Delete(mcppptr);
    }
    #endregion
    #region Managed callbacks
    /// <summary>
    /// Receives a message from native code.
    /// </summary>
    public void Dispatch(double* d, sbyte* e, sbyte* f) {
        // *d is dereferenced, so d must not be null. new string(sbyte*) copies each
        // null-terminated buffer using the system default ANSI code page, so the native buffers
        // need only live until this call returns.
        Dispatch(*d, new string(e), new string(f));
    }
    /// <summary>
    /// Event raised when a message is received.
    /// </summary>
    public event MessageReceivedHandler MessageReceived
    {
        // Synchronized locks on this instance, so concurrent add and remove calls cannot lose a
        // handler while the combined delegate is rebuilt.
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            messageReceived = (MessageReceivedHandler)Delegate.Combine(messageReceived, value);
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            messageReceived = (MessageReceivedHandler)Delegate.Remove(messageReceived, value);
        }
    }

    /// <summary>
    /// Raises the MessageReceived event.
    /// </summary>
    [SpecialName]
    protected void OnMessageReceived(object sender, MessageEventArgs e) {
        // The field is copied before the null check, so a handler removed on another thread cannot
        // make the field null between the check and the call.
        var messageReceivedHandler = messageReceived;
        if (messageReceivedHandler != null)
            messageReceivedHandler(sender, e);
    }
    #endregion
    #region Public properties
    /// <summary>
    /// Provides access to the unmanaged pointer for this instance.
    /// </summary>
    public NativeSnapshot* MCppPtr
    {
        get {
            // The stored pointer is only reinterpreted as NativeSnapshot*; no conversion takes
            // place.
            return (NativeSnapshot*)mcppptr;
        }
    }
    #endregion
    #region Memory management
    /// <summary>Dispose the object</summary>
    /// <param name="disposing">Indicate if dispose is called by the developer (true) or by the garbage collector (false)</param>
    protected virtual void Dispose9([MarshalAs(UnmanagedType.U1)] bool disposing) {
        if (disposing)
            NativeModule.Delete(mcppptr);
    }

    /// <summary>Implementation of the IDisposable.Dispose interface</summary>
    public void Dispose() {
        Dispose9(true);
        GC.SuppressFinalize(this);
    }
    #endregion
    #region Nested types
    /// <summary>
    /// Native callback that carries a message.
    /// </summary>
    public delegate void NativeMessageCallback(double* p0, sbyte* p1, sbyte* p2);
    /// <summary>
    /// Represents the method that will handle the event.
    /// </summary>
    public delegate void MessageReceivedHandler(object sender, MessageEventArgs e);
    #endregion
}
