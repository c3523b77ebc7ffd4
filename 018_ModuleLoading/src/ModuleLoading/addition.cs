/*
 * Defines exceptions for a C++ module that fails to load, where the handler exception carries both
 * the primary failure and a later nested one. It also keeps a process-wide stack of shutdown
 * handlers that run when the AppDomain unloads or the process exits. NativePointMarshaller copies
 * a VertexHolder's Pan coordinates to and from a natively allocated record at fixed byte offsets.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Runtime.Serialization;
using System.Runtime.Versioning;
using System.Security;
using System.Runtime.ConstrainedExecution;
using System.Threading;
using System.Runtime.ExceptionServices;
using Solbetec.Geometry;

namespace ModuleLoading
{
    [Serializable]
    class ModuleLoadException : Exception
    {
        public ModuleLoadException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public ModuleLoadException(string message) : base(message)
        {
        }

        protected ModuleLoadException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";
    }
    [Serializable]
    class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        /// <summary>
        /// Keeps the primary failure as InnerException and a failure raised while handling it as
        /// NestedException.
        /// </summary>
        public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException) : base(message, innerException)
        {
            this.NestedException = nestedException;
        }

        protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Reads the value under the same key that GetObjectData writes, so the two key strings
            // must stay identical or GetValue throws during deserialization.
            NestedException = (Exception)info.GetValue("NestedException", typeof(Exception));
        }

        public Exception NestedException { get; set; }

        public override string ToString()
        {
            var innerExceptionString = InnerException != null ? InnerException.ToString() : string.Empty;
            var nestedExceptionString = NestedException != null ? NestedException.ToString() : string.Empty;
            // Lays out the type, the message, and the primary and nested exception text in marked
            // sections, and an absent exception gives an empty section instead of null text.
            return string.Format(formatString, GetType(), Message ?? string.Empty, innerExceptionString ?? string.Empty, nestedExceptionString ?? string.Empty);
        }

        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("NestedException", NestedException, typeof(Exception));
        }

        private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";
    }
}

/// <summary>
/// Process-wide last-in-first-out registry of EventHandler callbacks, reached through Instance,
/// that are invoked when the current AppDomain unloads or the process exits.
/// </summary>
internal class ShutdownAwareStack : Stack
{
    private static object mutex;
    internal static ShutdownAwareStack Instance;
    [SecuritySafeCritical]
    internal void RegisterHandler(EventHandler handler)
    {
        var lockTaken = false;

        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            RuntimeHelpers.PrepareConstrainedRegions();
            // Enter with ref lockTaken reports whether the lock was acquired, so the finally block
            // releases it only when it was actually held.
            Monitor.Enter(mutex, ref lockTaken);
            // Prepares the delegate ahead of time so it can be invoked during shutdown without
            // fresh JIT compilation.
            RuntimeHelpers.PrepareDelegate(handler);
            this.Push(handler);
        }
        finally
        {
            if (lockTaken)
            {
                Monitor.Exit(mutex);
            }
        }
    }
    [SecurityCritical]
    static ShutdownAwareStack()
    {
        // The mutex is created before Instance, so it exists by the time any handler is registered
        // or Shutdown runs.
        mutex = new object();
        Instance = new ShutdownAwareStack();
    }
    [SecurityCritical]
    [PrePrepareMethod]
    private void Shutdown(object sender, EventArgs e)
    {
        var lockTaken = false;

        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            RuntimeHelpers.PrepareConstrainedRegions();
            Monitor.Enter(mutex, ref lockTaken);
            // Stack enumeration yields the newest entries first, so handlers run in reverse order
            // of registration, and the lock stays held for every call.
            foreach (EventHandler item in this)
            {
                item(sender, e);
            }
        }
        finally
        {
            if (lockTaken)
            {
                Monitor.Exit(mutex);
            }
        }
    }
    [SecuritySafeCritical]
    private ShutdownAwareStack()
    {
        // The same delegate is subscribed to both events, so Shutdown runs for whichever of them
        // is raised.
        EventHandler sd = Shutdown;
        AppDomain.CurrentDomain.DomainUnload += sd;
        AppDomain.CurrentDomain.ProcessExit += sd;
    }
}

public class DisposableResource : IDisposable
{
    private DisposableResource()
    {
    }
    private void Destroy()
    {
    }
    private void FinalizeNative()
    {
    }
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose2([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (!disposing)
            try
            {
            }
            finally
            {
            }
    }
    public void Dispose()
    {
        // Runs the disposing path with true, then suppresses finalization for this object.
        Dispose2(true);
        GC.SuppressFinalize(this);
    }
}

public class NativePointMarshaller : IDisposable
{
    public NativePointMarshaller()
    {
    }
    private void Destroy()
    {
    }
    private void FinalizeNative()
    {
    }
    /// <summary>
    /// Allocates a 72-byte native record, constructs it in place, and writes Pan.X at byte offset
    /// 56 and Pan.Y at offset 64, so the last double ends at 64 + 8 = 72.
    /// </summary>
    public static unsafe NativeVertexRecord* ToNative(VertexHolder self)
    {
        NativeVertexRecord* vocab = (NativeVertexRecord*)NativeModule.AllocMemoryCpp(72u);
        NativeVertexRecord* ptr;
        // flag becomes true once the null check and construction have completed, so the finally
        // block frees the raw allocation only if ConstructVertexRecord throws.
        bool flag = false;
        try
        {
            if (vocab != null)
            {
                ptr = NativeModule.ConstructVertexRecord(vocab);
                flag = true;
            }
            else
            {
                ptr = null;
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                NativeModule.FreeMemoryCpp(vocab);
            }
        }
        Vertex vocab3 = self.Pan;
        *(double*)((byte*)ptr + 56) = vocab3.X;
        vocab3 = self.Pan;
        *(double*)((byte*)ptr + 64) = vocab3.Y;
        return ptr;
    }
    /// <summary>
    /// Reverses ToNative by reading the doubles at offsets 56 and 64 into a new Vertex and
    /// assigning it to a fresh holder's Pan.
    /// </summary>
    public static unsafe VertexHolder FromNative(NativeVertexRecord* self)
    {
        VertexHolder myManagedPanningState = new VertexHolder();
        Vertex myManagedVertex = new Vertex(*(double*)((byte*)self + 56), *(double*)((byte*)self + 64));
        myManagedPanningState.Pan = myManagedVertex;
        return myManagedPanningState;
    }
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose3([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (!disposing)
            try
            {
            }
            finally
            {
            }
    }
    public void Dispose()
    {
        Dispose3(true);
        GC.SuppressFinalize(this);
    }
}

public class ModuleLoader
{
    public ModuleLoader()
    {
    }
}
