/*
 * Keeps a chain of native handle entries and resolves method tokens in this module to callable
 * function pointers.
 */
using System;
using System.Diagnostics;
using System.Security;

internal partial class Module1
{
    internal static unsafe void StoreHandle(NativeHandleBlock* handle)
    {
        // Each 8-byte entry holds the previous head b4p in its first 4 bytes and the handle in the
        // next 4, so b4p ends up pointing at the newest entry.
        NativeHandleEntry* entry = (NativeHandleEntry*)b(8u);
        bool constructed = false;
        NativeHandleEntry* result;
        try
        {
            if (entry != null)
            {
                *(int*)entry = (int)b4p;
                *(int*)((byte*)entry + 4) = (int)handle;
                result = entry;
            }
            else
            {
                result = null;
            }
            constructed = true;
        }
        finally
        {
            // Runs only if the try block threw before constructed became true.
            if (!constructed)
            {
                c(entry);
            }
        }
        b4p = result;
    }

    [DebuggerStepThrough]
    internal static ModuleHandle GetModuleHandle()
    {
        return typeof(NativeModuleMarker).Module.ModuleHandle;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe delegate*<void*> ResolveFunctionPointer(delegate*<void*> token)
    {
        IntPtr intPtr;
        RuntimeMethodHandle methodHandle;
        ModuleHandle moduleHandle = GetModuleHandle();
        // The token's integer value is resolved as a method token in the module that defines
        // NativeModuleMarker, and the method's native entry point is returned.
        methodHandle = moduleHandle.ResolveMethodHandle((int)token);
        intPtr = methodHandle.GetFunctionPointer();
        return (delegate*<void*>)intPtr.ToPointer();
    }
}
