using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ax;

/// <summary>The kind of an IppException: 1 and 3 are errors, 2 and 4 warnings.</summary>
public enum co2
{
}

/// <summary>A native lock state; 0 is unlocked.</summary>
internal enum cpl
{
}

internal struct cpi
{
    /// <summary>A native handle value.</summary>
    internal enum a
    {
    }
}

/// <summary>A GUID as 16 bytes.</summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct cpc
{
}

/// <summary>The module being loaded: its handle slot, a 32-bit GCHandle at offset 0.</summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct cpe
{
}

/// <summary>A handle slot: a 32-bit GCHandle at offset 0.</summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct cpf
{
}

/// <summary>The answer of NativeQuery: the native flag at offset 0 and the mask at 4.</summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct cpq
{
}

/// <summary>A type of this module, to find the module by.</summary>
internal class cpp
{
}

/// <summary>
/// The process-wide stack of unload handlers: they run newest first, under a lock, when the
/// domain unloads or the process exits.
/// </summary>
internal class cpb : Stack
{
    private static readonly object Sync = new object();
    internal static readonly cpb b = new cpb();

    private cpb()
    {
        AppDomain.CurrentDomain.DomainUnload += this.Run;
        AppDomain.CurrentDomain.ProcessExit += this.Run;
    }

    internal void a(EventHandler handler)
    {
        lock (Sync)
        {
            RuntimeHelpers.PrepareDelegate(handler);
            this.Push(handler);
        }
    }

    private void Run(object sender, EventArgs e)
    {
        lock (Sync)
        {
            foreach (EventHandler handler in this)
                handler(sender, e);
        }
    }
}

namespace ax
{
    /// <summary>A failure raised while the module's load failure was handled; ToString shows both.</summary>
    [Serializable]
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        private const string Format = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

        public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException)
            : base(message, innerException)
        {
            this.NestedException = nestedException;
        }

        protected ModuleLoadExceptionHandlerException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            this.NestedException = (Exception)info.GetValue("NestedException", typeof(Exception));
        }

        public Exception NestedException { get; set; }

        public override string ToString()
        {
            return string.Format(Format, this.GetType(), this.Message ?? string.Empty,
                this.InnerException != null ? this.InnerException.ToString() : string.Empty,
                this.NestedException != null ? this.NestedException.ToString() : string.Empty);
        }

        [System.Security.SecurityCritical]
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("NestedException", this.NestedException, typeof(Exception));
        }
    }
}

/// <summary>
/// The mixed module's own native half: its load and unload state, the exit tables and the
/// stored handle, and the four native controls.
/// </summary>
internal partial class Module1
{
    /// <summary>Native start: 0 before, 1 while, 2 once the native half has started.</summary>
    internal static uint aw;

    /// <summary>True while the per-process part is up.</summary>
    internal static bool bw;

    /// <summary>True while the native part is up.</summary>
    internal static bool bz;

    /// <summary>True once the module has loaded.</summary>
    internal static bool bx;

    /// <summary>True while the native half runs, until NativeShutdown.</summary>
    internal static bool cd;

    internal static cpl at;

    /// <summary>The number of loads not yet unloaded.</summary>
    internal static long ca;

    /// <summary>The per-appdomain exit table, encoded, and its end (void* as for PrimaryTable).</summary>
    internal static unsafe void* am;
    internal static unsafe void* an;
    internal static uint ak;

    private static int nativeFlag;
    private static uint nativeMask;

    /// <summary>Loads the module when the assembly loads, as the C++ module constructor does.</summary>
    [ModuleInitializer]
    internal static unsafe void Load()
    {
        cpe module;
        Module1.AllocateModuleHandle(&module);
        try
        {
            Module1.LoadNativeModule(&module);
        }
        finally
        {
            Module1.FreeModuleHandle(&module);
        }
    }

    /// <summary>The load's steps; each first names itself as the failure text.</summary>
    internal static unsafe void d(cpe* module)
    {
        Module1.SetInitFailure(module);
        Module1.RegisterUnloadEvents(module);
        Module1.UnloadRegistered = 1;
        Module1.bx = true;
    }

    /// <summary>Starts the native half and the per-process part.</summary>
    internal static void z()
    {
        Module1.aw = 1;
        Module1.cd = true;
        Module1.bz = true;
        Module1.bw = true;
        Module1.aw = 2;
    }

    /// <summary>The module has a per-process part.</summary>
    internal static bool ad()
    {
        return true;
    }

    /// <summary>The module has a native part.</summary>
    internal static bool ac()
    {
        return true;
    }

    /// <summary>Runs and frees the per-appdomain exit table.</summary>
    internal static unsafe void e()
    {
        if (Module1.am != null)
        {
            Module1.RunExitTable((void**)Module1.DecodePointer(Module1.am), (void**)Module1.DecodePointer(Module1.an));
            Module1.am = null;
            Module1.an = null;
        }
    }

    /// <summary>Runs and frees the per-process exit table.</summary>
    internal static unsafe void h()
    {
        if (Module1.PrimaryTable != null)
        {
            Module1.RunExitTable((void**)Module1.DecodePointer(Module1.PrimaryTable), (void**)Module1.DecodePointer(Module1.PrimaryTableCopy));
            Module1.PrimaryTable = null;
            Module1.PrimaryTableCopy = null;
        }
    }

    /// <summary>The last unload takes the module down.</summary>
    internal static unsafe void q()
    {
        Module1.OnDomainUnload(null);
        Module1.bx = false;
    }

    /// <summary>
    /// Calls the handlers from the table's end back to its start, frees the table and drops the
    /// reference its initialization took.
    /// </summary>
    private static unsafe void RunExitTable(void** first, void** end)
    {
        while (--end >= first)
        {
            if (*end != null)
                ((delegate*<void>)*end)();
        }
        Marshal.FreeHGlobal((IntPtr)first);
        Module1.ReleaseLock();
    }

    internal static unsafe void a(object target)
    {
        Module1.HandlePointer = GCHandle.ToIntPtr(GCHandle.Alloc(target)).ToPointer();
    }

    /// <summary>The stored target, or null.</summary>
    internal static unsafe object o()
    {
        return Module1.HandlePointer == null ? null : GCHandle.FromIntPtr((IntPtr)Module1.HandlePointer).Target;
    }

    internal static unsafe void n()
    {
        GCHandle.FromIntPtr((IntPtr)Module1.HandlePointer).Free();
        Module1.HandlePointer = null;
    }

    internal static partial void SetNativeFlag(int p0)
    {
        Module1.nativeFlag = p0;
    }

    internal static partial void SetNativeMask(uint p0)
    {
        Module1.nativeMask = p0;
    }

    internal static partial void NativeShutdown()
    {
        Module1.nativeFlag = 0;
        Module1.nativeMask = 0;
    }

    internal static unsafe partial int NativeQuery(cpq* p0)
    {
        *(int*)p0 = Module1.nativeFlag;
        *(uint*)((byte*)p0 + 4) = Module1.nativeMask;
        return 0;
    }
}
