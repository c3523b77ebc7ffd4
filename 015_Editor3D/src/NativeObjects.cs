/*
 * Wraps native pointers in managed objects that give them up through IDisposable. Each
 * NativeObject subclass passes a size to Module1.b, passes a non-null result to Module1.a, keeps
 * the returned pointer in nativeHandle, and reads or writes its properties as raw values at fixed
 * byte offsets from that pointer. Dispose runs the virtual Dispose5 chain: the subclass override
 * passes nativeHandle to Module1.c and then, in a finally block, lets NativeObject.Dispose5 clear
 * it, so accessors that check for null fall back to their defaults afterwards. NativeCounter keeps
 * its own pointer in the same two-step way. The helper types copy strings into HGlobal memory,
 * copy byte arrays to and from raw pointers, and dispose a list of objects together.
 */
#pragma warning disable 1591

#pragma warning disable 109

using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

/// <summary>
/// Base for NativeBuffer and UnmanagedString; it adds no instance state, only the static Enabled
/// field.
/// </summary>
internal class RuntimeFlags
{
    public RuntimeFlags()
    {
    }

    /// <summary>
    /// Static, so a single value is shared across every RuntimeFlags subclass and instance; it
    /// starts as true.
    /// </summary>
    public static bool Enabled = true;
}

/// <summary>
/// Disposes a group of objects together: every entry in items that implements IDisposable is
/// disposed when the collection is.
/// </summary>
internal class DisposableCollection : IDisposable
{
    /// <summary>
    /// Accepts any object; entries that are not IDisposable are kept but skipped during disposal.
    /// readonly fixes only the list reference, so callers may still add and remove entries.
    /// </summary>
    internal readonly LinkedList<object> items = new LinkedList<object>();
    
    public DisposableCollection() : base()
    {
    }
    
    /// <summary>
    /// Walks items in insertion order and calls Dispose on each IDisposable entry. Entries stay in
    /// the list afterwards, so a later call disposes them again. If one of those Dispose calls adds
    /// or removes entries of this list, the next MoveNext throws InvalidOperationException.
    /// </summary>
    private void DisposeObject()
    {
        LinkedList<object>.Enumerator enumerator = items.GetEnumerator();
        // An empty list fails the first MoveNext, so nothing is disposed.
        if (enumerator.MoveNext())
        {
            do
            {
                IDisposable disposable = enumerator.Current as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            while (enumerator.MoveNext());
        }
    }
    
    /// <summary>
    /// Only the managed (true) path does any work; with false nothing is disposed.
    /// </summary>
    protected virtual void Dispose2([MarshalAs(UnmanagedType.U1)] bool managed)
    {
        bool flag = managed;
        if (flag)
        {
            DisposeObject();
        }
    }
    
    public void Dispose()
    {
        Dispose2(managed: true);
        GC.SuppressFinalize(this);
    }
}

/// <summary>
/// Holds a raw sbyte pointer that Dispose passes to Module1.b and then clears.
/// </summary>
internal class NativeBuffer : RuntimeFlags, IDisposable
{
    private unsafe sbyte* _UnmanagedArrayPtr;
    
    private unsafe void ReleaseUnmanagedResources()
    {
        Module1.b((void*)_UnmanagedArrayPtr);
        _UnmanagedArrayPtr = null;
    }
    
    /// <summary>
    /// Both branches pass _UnmanagedArrayPtr to Module1.b and then set it to null, so the field is
    /// null after Dispose whichever flag is given.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected virtual unsafe void Dispose3([MarshalAs(UnmanagedType.U1)] bool managed)
    {
        bool flag = managed;
        if (flag)
        {
            Module1.b((void*)_UnmanagedArrayPtr);
            _UnmanagedArrayPtr = null;
        }
        else
        {
            ReleaseUnmanagedResources();
        }
    }
    
    public void Dispose()
    {
        Dispose3(managed: true);
        GC.SuppressFinalize(this);
    }
}

/// <summary>
/// Copies a managed string into unmanaged UTF-16 memory and hands the pointer to the caller, while
/// keeping ownership so that Dispose can free it.
/// </summary>
internal class UnmanagedString : RuntimeFlags, IDisposable
{
    private IntPtr _UnmanagedArrayPtr;

    /// <summary>
    /// outPtr must point to writable storage for a char pointer. StringToHGlobalUni allocates
    /// (length + 1) * 2 bytes, including the terminating null, so "abc" takes 8 bytes. A null
    /// rcsString gives IntPtr.Zero, so *outPtr becomes null. The pointer written through outPtr is
    /// the same block as _UnmanagedArrayPtr and must not be used after Dispose frees it.
    /// </summary>
    public unsafe UnmanagedString(char** outPtr, string rcsString) : base()
    {
        IntPtr intPtr = Marshal.StringToHGlobalUni(rcsString);
        _UnmanagedArrayPtr = intPtr;
        *outPtr = (char*)_UnmanagedArrayPtr.ToPointer();
    }
    
    /// <summary>
    /// Frees only a non-zero pointer and then zeroes the field, so repeated Dispose calls free the
    /// block only once.
    /// </summary>
    private void ReleaseUnmanagedResources()
    {
        if (_UnmanagedArrayPtr != IntPtr.Zero)
        {
            Marshal.FreeHGlobal(_UnmanagedArrayPtr);
            _UnmanagedArrayPtr = IntPtr.Zero;
        }
    }
    
    /// <summary>
    /// Both flag values take the same path into ReleaseUnmanagedResources.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose4([MarshalAs(UnmanagedType.U1)] bool managed)
    {
        bool flag = managed;
        if (flag)
        {
            ReleaseUnmanagedResources();
        }
        else
        {
            ReleaseUnmanagedResources();
        }
    }
    
    public void Dispose()
    {
        Dispose4(managed: true);
        GC.SuppressFinalize(this);
    }
}

public partial class ByteMarshal
{
    /// <summary>
    /// Copies length bytes from native memory into a new managed array; for example, length 4
    /// copies source[0] through source[3]. A null source or a zero length gives an empty array, not
    /// null. A negative length with a non-null source throws OverflowException when the array is
    /// allocated.
    /// </summary>
    public static unsafe byte[] ToManagedBytes(byte* source, int length)
    {
        if (source != null && length != 0)
        {
            byte[] result = new byte[length];
            IntPtr intPtr = new IntPtr((void*)source);
            Marshal.Copy(intPtr, result, 0, length);
            return result;
        }
        return new byte[0];
    }

    /// <summary>
    /// Copies bytes into the memory returned by Module1.a((uint)length) and returns that pointer;
    /// for a 3-byte array, Module1.a gets 3u and the three bytes go to the returned address. An
    /// empty array returns null without calling Module1.a, and a null array throws
    /// NullReferenceException on bytes.Length.
    /// </summary>
    public static unsafe byte* ToNativeBytes(byte[] bytes)
    {
        int length = bytes.Length;
        if (length == 0)
        {
            return null;
        }
        byte* result = (byte*)Module1.a((uint)length);
        IntPtr intPtr = new IntPtr((void*)result);
        Marshal.Copy(bytes, 0, intPtr, bytes.Length);
        return result;
    }

    public ByteMarshal() : base()
    {
    }
}

/// <summary>
/// The struct is fixed at 24 bytes, and its methods work only through pointers and byte offsets.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 24)]
public struct NativeStringValue
{
    /// <summary>
    /// Sets the ints at byte offsets 16 and 20, which are bytes 16 through 23 and so the last eight
    /// of the 24, to zero. This happens before both Module1.a calls, so those calls see zeros there
    /// whatever target held before. The first call passes false and the second passes source.
    /// </summary>
    public static unsafe void Assign(NativeStringValue* target, NativeStringValue* source)
    {
        *((int*)((byte*)target + 16)) = 0;
        *((int*)((byte*)target + 20)) = 0;
        Module1.a(target, false, 0u);
        Module1.a(target, source, 0u, uint.MaxValue);
    }

    /// <summary>
    /// Passes true where the first call in Assign passes false.
    /// </summary>
    public static unsafe void Destroy(NativeStringValue* target)
    {
        Module1.a(target, true, 0u);
    }
}

/// <summary>
/// A 12-byte struct whose Assign and Destroy pass their pointers unchanged to Module1.b.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct NativeVector3
{
    public static unsafe void Assign(NativeVector3* target, NativeVector3* source)
    {
        Module1.b(target, source);
    }

    public static unsafe void Destroy(NativeVector3* target)
    {
        Module1.b(target);
    }
}

/// <summary>
/// Base class for classes that hold a pointer to an unmanaged object.
/// </summary>
public class NativeObject : IDisposable
{
    /// <summary>
    /// Each subclass constructor sets this pointer, and its accessors read and write at fixed byte
    /// offsets from it; NativeObject.Dispose5 sets it back to null.
    /// </summary>
    protected unsafe ggl* nativeHandle;
    
    public NativeObject() : base()
    {
    }
    
    private void DiscardUnmanagedArray()
    {
    }
    
    private void ReleaseUnmanagedResources()
    {
    }
    
    /// <summary>
    /// Each subclass releases nativeHandle itself, then calls this; the handle is cleared here,
    /// so a second Dispose releases nothing.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected virtual unsafe void Dispose5([MarshalAs(UnmanagedType.U1)] bool managed)
    {
        // The handle is cleared before the branch, so it is null whichever flag is passed; both
        // methods called below have empty bodies.
        nativeHandle = null;
        bool flag = managed;
        if (flag)
        {
            DiscardUnmanagedArray();
        }
        else
        {
            ReleaseUnmanagedResources();
        }
    }
    
    /// <summary>
    /// Dispose5 is virtual, so this call runs the subclass override, which passes nativeHandle to
    /// Module1.c before it reaches the base version.
    /// </summary>
    public void Dispose()
    {
        Dispose5(managed: true);
        GC.SuppressFinalize(this);
    }
}

public class NativeGroup : NativeObject
{
    /// <summary>
    /// Passes 40u to Module1.b and, when the result is non-null, passes it to Module1.a and stores
    /// what that returns as nativeHandle. A null result leaves nativeHandle null, and then the
    /// null-checking setter below ignores writes.
    /// </summary>
    public unsafe NativeGroup() : base()
    {
        // flag becomes true only after nativeHandle is stored. If anything throws first, the outer
        // finally calls NativeObject.Dispose5(true) directly rather than the override, which
        // clears the handle without passing it to Module1.c.
        bool flag = false;
        try
        {
            ggm* ptr = (ggm*)Module1.b(40u);
            // flag2 is set on both branches, so the finally passes ptr to Module1.c only when
            // Module1.a throws, and the exception still propagates.
            bool flag2 = false;
            ggm* val;
            try
            {
                if (ptr != null)
                {
                    val = Module1.a(ptr);
                    flag2 = true;
                }
                else
                {
                    val = null;
                    flag2 = true;
                }
            }
            finally
            {
                if (!flag2)
                {
                    Module1.c((void*)ptr);
                }
            }
            nativeHandle = (ggl*)val;
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                base.Dispose5(true);
            }
        }
    }
    
    /// <summary>
    /// This is called only from the unmanaged (false) branch of Dispose5, and it makes the same
    /// Module1.c call as the managed branch.
    /// </summary>
    private unsafe void ReleaseUnmanagedResources()
    {
        Module1.c((void*)nativeHandle);
    }
    
    /// <summary>
    /// Backed by the byte at offset 4 of the native object. The getter reads any nonzero byte as
    /// true, and the setter writes the bool there only when nativeHandle is non-null.
    /// </summary>
    public unsafe bool Flag
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            return *((byte*)nativeHandle + 4) != 0;
        }
        [param: MarshalAs(UnmanagedType.U1)]
        set
        {
            ggl* ptr = nativeHandle;
            if (ptr != null)
            {
                *((bool*)((byte*)ptr + 4)) = value;
            }
        }
    }
    
    /// <summary>
    /// The finally makes sure NativeObject.Dispose5 clears nativeHandle even if Module1.c throws;
    /// the two branches differ only in the flag they pass on.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected override unsafe void Dispose5([MarshalAs(UnmanagedType.U1)] bool managed)
    {
        bool flag = managed;
        if (flag)
        {
            try
            {
                Module1.c((void*)nativeHandle);
            }
            finally
            {
                base.Dispose5(true);
            }
        }
        else
        {
            try
            {
                ReleaseUnmanagedResources();
            }
            finally
            {
                base.Dispose5(false);
            }
        }
    }
}

public partial class NativeCounter : IDisposable
{
    /// <summary>
    /// NativeCounter does not derive from NativeObject, so it keeps and manages this pointer
    /// itself.
    /// </summary>
    private unsafe ggq* nativePtr;
    
    /// <summary>
    /// Passes 32u to Module1.b and a non-null result to Module1.b(ptr). The finally passes ptr to
    /// Module1.c only when that second call throws. With no base state to undo, a failure simply
    /// propagates out of the constructor.
    /// </summary>
    public unsafe NativeCounter() : base()
    {
        ggq* ptr = (ggq*)Module1.b(32u);
        bool flag2 = false;
        ggq* val;
        try
        {
            if (ptr != null)
            {
                val = Module1.b(ptr);
                flag2 = true;
            }
            else
            {
                val = null;
                flag2 = true;
            }
        }
        finally
        {
            if (!flag2)
            {
                Module1.c((void*)ptr);
            }
        }
        nativePtr = val;
    }
    
    /// <summary>
    /// Reads the int at byte offset 4 of the native object; a null nativePtr gives 0 instead.
    /// </summary>
    public unsafe int GetCount()
    {
        int result = 0;
        ggq* ptr = nativePtr;
        if (ptr != null)
        {
            result = *((int*)((byte*)ptr + 4));
        }
        return result;
    }
    
    /// <summary>
    /// Both flag values call a() in the same way.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose6([MarshalAs(UnmanagedType.U1)] bool managed)
    {
        bool flag = managed;
        if (flag)
        {
            a();
        }
        else
        {
            a();
        }
    }
    
    public void Dispose()
    {
        Dispose6(managed: true);
        GC.SuppressFinalize(this);
    }
}

public class NativeRecord : NativeObject
{
    /// <summary>
    /// Built like NativeGroup but with 56u. A non-null result from Module1.b goes through
    /// Module1.a, ptr goes to Module1.c only if that call throws, and a failure before nativeHandle
    /// is stored runs NativeObject.Dispose5(true) directly.
    /// </summary>
    public unsafe NativeRecord() : base()
    {
        bool flag = false;
        try
        {
            ggv* ptr = (ggv*)Module1.b(56u);
            bool flag2 = false;
            ggv* val;
            try
            {
                if (ptr != null)
                {
                    val = Module1.a(ptr);
                    flag2 = true;
                }
                else
                {
                    val = null;
                    flag2 = true;
                }
            }
            finally
            {
                if (!flag2)
                {
                    Module1.c((void*)ptr);
                }
            }
            nativeHandle = (ggl*)val;
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                base.Dispose5(true);
            }
        }
    }
    
    private unsafe void ReleaseUnmanagedResources()
    {
        Module1.c((void*)nativeHandle);
    }
    
    /// <summary>
    /// Stored as an int at offset 4. The cast accepts any int, so a stored 15 comes back as an
    /// unnamed RecordKind instead of failing. The setter does nothing when nativeHandle is null.
    /// </summary>
    public unsafe RecordKind Kind
    {
        get
        {
            return (RecordKind)(*((int*)((byte*)nativeHandle + 4)));
        }
        set
        {
            ggl* ptr = nativeHandle;
            if (ptr != null)
            {
                *((int*)((byte*)ptr + 4)) = (int)value;
            }
        }
    }
    
    /// <summary>
    /// A double at byte offset 32. Reading with a null handle returns -1.0, which includes any read
    /// after Dispose, and writing with a null handle is ignored.
    /// </summary>
    public unsafe double Value
    {
        get
        {
            ggl* ptr;
            double result = -1.0;
            ptr = nativeHandle;
            if (ptr != null)
            {
                result = *((double*)((byte*)ptr + 32));
            }
            return result;
        }
        set
        {
            ggl* ptr = nativeHandle;
            if (ptr != null)
            {
                *((double*)((byte*)ptr + 32)) = value;
            }
        }
    }
    
    /// <summary>
    /// An int at byte offset 48, or -1 when the handle is null. The 8-byte double at offset 32 ends
    /// at 40, so the two values do not overlap.
    /// </summary>
    public unsafe int Number
    {
        get
        {
            int result = -1;
            ggl* ptr = nativeHandle;
            if (ptr != null)
            {
                result = *((int*)((byte*)ptr + 48));
            }
            return result;
        }
        set
        {
            ggl* ptr = nativeHandle;
            if (ptr != null)
            {
                *((int*)((byte*)ptr + 48)) = value;
            }
        }
    }
    
    /// <summary>
    /// Either branch passes nativeHandle to Module1.c, and the base call sits in finally so the
    /// handle is cleared even if that call throws.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected override unsafe void Dispose5([MarshalAs(UnmanagedType.U1)] bool managed)
    {
        bool flag = managed;
        if (flag)
        {
            try
            {
                Module1.c((void*)nativeHandle);
            }
            finally
            {
                base.Dispose5(true);
            }
        }
        else
        {
            try
            {
                ReleaseUnmanagedResources();
            }
            finally
            {
                base.Dispose5(false);
            }
        }
    }
    
    /// <summary>
    /// Values run from 0 (Option0) to 10 (Option10) in declaration order, and that number is the
    /// int stored natively, so inserting or reordering members changes what stored values map to.
    /// </summary>
    public enum RecordKind
    {
        Option0,
        Option1,
        Option2,
        Option3,
        Option4,
        Option5,
        Option6,
        Option7,
        Option8,
        Option9,
        Option10,
    }
}

public class NativeCursor : NativeObject
{
    /// <summary>
    /// Construction follows the NativeGroup pattern, with 92u passed to Module1.b.
    /// </summary>
    public unsafe NativeCursor() : base()
    {
        bool flag = false;
        try
        {
            gg2* ptr = (gg2*)Module1.b(92u);
            bool flag2 = false;
            gg2* val;
            try
            {
                if (ptr != null)
                {
                    val = Module1.a(ptr);
                    flag2 = true;
                }
                else
                {
                    val = null;
                    flag2 = true;
                }
            }
            finally
            {
                if (!flag2)
                {
                    Module1.c((void*)ptr);
                }
            }
            nativeHandle = (ggl*)val;
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                base.Dispose5(true);
            }
        }
    }
    
    private unsafe void ReleaseUnmanagedResources()
    {
        Module1.c((void*)nativeHandle);
    }
    
    /// <summary>
    /// An int at byte offset 64. It reads as -1 when the handle is null, and writes are dropped in
    /// that case.
    /// </summary>
    public unsafe int Number
    {
        get
        {
            int result = -1;
            ggl* ptr = nativeHandle;
            if (ptr != null)
            {
                result = *((int*)((byte*)ptr + 64));
            }
            return result;
        }
        set
        {
            ggl* ptr = nativeHandle;
            if (ptr != null)
            {
                *((int*)((byte*)ptr + 64)) = value;
            }
        }
    }
    
    /// <summary>
    /// Passes the handle to Module1.c first and then runs NativeObject.Dispose5 in finally, in that
    /// order.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected override unsafe void Dispose5([MarshalAs(UnmanagedType.U1)] bool managed)
    {
        bool flag = managed;
        if (flag)
        {
            try
            {
                Module1.c((void*)nativeHandle);
            }
            finally
            {
                base.Dispose5(true);
            }
        }
        else
        {
            try
            {
                ReleaseUnmanagedResources();
            }
            finally
            {
                base.Dispose5(false);
            }
        }
    }
}

public class NativeSurface : NativeObject
{
    /// <summary>
    /// Uses the same guarded construction with 28u. This class adds no accessors, so the native
    /// object is reached only through nativeHandle.
    /// </summary>
    public unsafe NativeSurface() : base()
    {
        bool flag = false;
        try
        {
            ghe* ptr = (ghe*)Module1.b(28u);
            bool flag2 = false;
            ghe* val;
            try
            {
                if (ptr != null)
                {
                    val = Module1.a(ptr);
                    flag2 = true;
                }
                else
                {
                    val = null;
                    flag2 = true;
                }
            }
            finally
            {
                if (!flag2)
                {
                    Module1.c((void*)ptr);
                }
            }
            nativeHandle = (ggl*)val;
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                base.Dispose5(true);
            }
        }
    }
    
    private unsafe void ReleaseUnmanagedResources()
    {
        Module1.c((void*)nativeHandle);
    }
    
    /// <summary>
    /// Module1.c receives the handle before the base clears it; reversing the order would pass
    /// null.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected override unsafe void Dispose5([MarshalAs(UnmanagedType.U1)] bool managed)
    {
        bool flag = managed;
        if (flag)
        {
            try
            {
                Module1.c((void*)nativeHandle);
            }
            finally
            {
                base.Dispose5(true);
            }
        }
        else
        {
            try
            {
                ReleaseUnmanagedResources();
            }
            finally
            {
                base.Dispose5(false);
            }
        }
    }
}

public class NativeLayer : NativeObject
{
    /// <summary>
    /// Passes 8u to Module1.b; construction and cleanup on failure match NativeGroup.
    /// </summary>
    public unsafe NativeLayer() : base()
    {
        bool flag = false;
        try
        {
            ghg* ptr = (ghg*)Module1.b(8u);
            bool flag2 = false;
            ghg* val;
            try
            {
                if (ptr != null)
                {
                    val = Module1.a(ptr);
                    flag2 = true;
                }
                else
                {
                    val = null;
                    flag2 = true;
                }
            }
            finally
            {
                if (!flag2)
                {
                    Module1.c((void*)ptr);
                }
            }
            nativeHandle = (ggl*)val;
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                base.Dispose5(true);
            }
        }
    }
    
    private unsafe void ReleaseUnmanagedResources()
    {
        Module1.c((void*)nativeHandle);
    }
    
    /// <summary>
    /// An int at offset 4 cast to LayerMode, where Off is 0 and On is 1. Any other stored int
    /// yields an unnamed LayerMode value.
    /// </summary>
    public unsafe LayerMode Mode
    {
        get
        {
            return (LayerMode)(*((int*)((byte*)nativeHandle + 4)));
        }
        set
        {
            ggl* ptr = nativeHandle;
            if (ptr != null)
            {
                *((int*)((byte*)ptr + 4)) = (int)value;
            }
        }
    }
    
    /// <summary>
    /// Same release order as the other subclasses: Module1.c on the handle, then the base clears it
    /// in finally.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected override unsafe void Dispose5([MarshalAs(UnmanagedType.U1)] bool managed)
    {
        bool flag = managed;
        if (flag)
        {
            try
            {
                Module1.c((void*)nativeHandle);
            }
            finally
            {
                base.Dispose5(true);
            }
        }
        else
        {
            try
            {
                ReleaseUnmanagedResources();
            }
            finally
            {
                base.Dispose5(false);
            }
        }
    }
    
    public enum LayerMode
    {
        Off,
        On,
    }
}

public class NativeFlagged : NativeObject
{
    /// <summary>
    /// Same guarded construction, with 8u passed to Module1.b.
    /// </summary>
    public unsafe NativeFlagged() : base()
    {
        bool flag = false;
        try
        {
            ghi* ptr = (ghi*)Module1.b(8u);
            bool flag2 = false;
            ghi* val;
            try
            {
                if (ptr != null)
                {
                    val = Module1.a(ptr);
                    flag2 = true;
                }
                else
                {
                    val = null;
                    flag2 = true;
                }
            }
            finally
            {
                if (!flag2)
                {
                    Module1.c((void*)ptr);
                }
            }
            nativeHandle = (ggl*)val;
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                base.Dispose5(true);
            }
        }
    }
    
    private unsafe void ReleaseUnmanagedResources()
    {
        Module1.c((void*)nativeHandle);
    }
    
    /// <summary>
    /// Same byte-at-offset-4 layout as NativeGroup.Flag: a nonzero byte reads as true, and a null
    /// handle makes the setter do nothing.
    /// </summary>
    public unsafe bool Flag
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            return *((byte*)nativeHandle + 4) != 0;
        }
        [param: MarshalAs(UnmanagedType.U1)]
        set
        {
            ggl* ptr = nativeHandle;
            if (ptr != null)
            {
                *((bool*)((byte*)ptr + 4)) = value;
            }
        }
    }
    
    [HandleProcessCorruptedStateExceptions]
    protected override unsafe void Dispose5([MarshalAs(UnmanagedType.U1)] bool managed)
    {
        bool flag = managed;
        if (flag)
        {
            try
            {
                Module1.c((void*)nativeHandle);
            }
            finally
            {
                base.Dispose5(true);
            }
        }
        else
        {
            try
            {
                ReleaseUnmanagedResources();
            }
            finally
            {
                base.Dispose5(false);
            }
        }
    }
}

public class NativeKind : NativeObject
{
    /// <summary>
    /// Same guarded construction, with 8u passed to Module1.b.
    /// </summary>
    public unsafe NativeKind() : base()
    {
        bool flag = false;
        try
        {
            ghk* ptr = (ghk*)Module1.b(8u);
            bool flag2 = false;
            ghk* val;
            try
            {
                if (ptr != null)
                {
                    val = Module1.a(ptr);
                    flag2 = true;
                }
                else
                {
                    val = null;
                    flag2 = true;
                }
            }
            finally
            {
                if (!flag2)
                {
                    Module1.c((void*)ptr);
                }
            }
            nativeHandle = (ggl*)val;
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                base.Dispose5(true);
            }
        }
    }
    
    private unsafe void ReleaseUnmanagedResources()
    {
        Module1.c((void*)nativeHandle);
    }
    
    /// <summary>
    /// An int at offset 4 cast to NativeKindValue, from Option0 = 0 through Option5 = 5. The setter
    /// skips the write when nativeHandle is null.
    /// </summary>
    public unsafe NativeKindValue Kind
    {
        get
        {
            return (NativeKindValue)(*((int*)((byte*)nativeHandle + 4)));
        }
        set
        {
            ggl* ptr = nativeHandle;
            if (ptr != null)
            {
                *((int*)((byte*)ptr + 4)) = (int)value;
            }
        }
    }
    
    [HandleProcessCorruptedStateExceptions]
    protected override unsafe void Dispose5([MarshalAs(UnmanagedType.U1)] bool managed)
    {
        bool flag = managed;
        if (flag)
        {
            try
            {
                Module1.c((void*)nativeHandle);
            }
            finally
            {
                base.Dispose5(true);
            }
        }
        else
        {
            try
            {
                ReleaseUnmanagedResources();
            }
            finally
            {
                base.Dispose5(false);
            }
        }
    }
    
    public enum NativeKindValue
    {
        Option0,
        Option1,
        Option2,
        Option3,
        Option4,
        Option5,
    }
}

public class NativeVertexSet : NativeObject
{
    /// <summary>
    /// Passes 16u to Module1.b, then makes the same guarded Module1.a call as NativeGroup.
    /// </summary>
    public unsafe NativeVertexSet() : base()
    {
        bool flag = false;
        try
        {
            ghm* ptr = (ghm*)Module1.b(16u);
            bool flag2 = false;
            ghm* val;
            try
            {
                if (ptr != null)
                {
                    val = Module1.a(ptr);
                    flag2 = true;
                }
                else
                {
                    val = null;
                    flag2 = true;
                }
            }
            finally
            {
                if (!flag2)
                {
                    Module1.c((void*)ptr);
                }
            }
            nativeHandle = (ggl*)val;
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                base.Dispose5(true);
            }
        }
    }
    
    private unsafe void ReleaseUnmanagedResources()
    {
        Module1.c((void*)nativeHandle);
    }
    
    /// <summary>
    /// Stored only in a managed backing field, so reading or writing it never touches nativeHandle;
    /// it is null until assigned.
    /// </summary>
    public List<Solbetec.Geometry.Vertex> Vertices
    {
        get;
        set;
    }
    
    [HandleProcessCorruptedStateExceptions]
    protected override unsafe void Dispose5([MarshalAs(UnmanagedType.U1)] bool managed)
    {
        bool flag = managed;
        if (flag)
        {
            try
            {
                Module1.c((void*)nativeHandle);
            }
            finally
            {
                base.Dispose5(true);
            }
        }
        else
        {
            try
            {
                ReleaseUnmanagedResources();
            }
            finally
            {
                base.Dispose5(false);
            }
        }
    }
}

public class NativeLabel : NativeObject
{
    /// <summary>
    /// Same guarded construction, with 28u passed to Module1.b.
    /// </summary>
    public unsafe NativeLabel() : base()
    {
        bool flag = false;
        try
        {
            gho* ptr = (gho*)Module1.b(28u);
            bool flag2 = false;
            gho* val;
            try
            {
                if (ptr != null)
                {
                    val = Module1.a(ptr);
                    flag2 = true;
                }
                else
                {
                    val = null;
                    flag2 = true;
                }
            }
            finally
            {
                if (!flag2)
                {
                    Module1.c((void*)ptr);
                }
            }
            nativeHandle = (ggl*)val;
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                base.Dispose5(true);
            }
        }
    }
    
    private unsafe void ReleaseUnmanagedResources()
    {
        Module1.c((void*)nativeHandle);
    }
    
    /// <summary>
    /// Read-only. It treats the bytes from offset 4 of the native object as a NativeStringValue and
    /// passes that address to ByteMarshal.a. With a null handle it returns string.Empty, which
    /// covers any read after Dispose.
    /// </summary>
    public unsafe string Text
    {
        get
        {
            string result = string.Empty;
            ggl* ptr = nativeHandle;
            if (ptr != null)
            {
                result = ByteMarshal.a((NativeStringValue*)((byte*)ptr + 4));
            }
            return result;
        }
    }
    
    /// <summary>
    /// The base call clears the handle only after Module1.c has received it, in either branch.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected override unsafe void Dispose5([MarshalAs(UnmanagedType.U1)] bool managed)
    {
        bool flag = managed;
        if (flag)
        {
            try
            {
                Module1.c((void*)nativeHandle);
            }
            finally
            {
                base.Dispose5(true);
            }
        }
        else
        {
            try
            {
                ReleaseUnmanagedResources();
            }
            finally
            {
                base.Dispose5(false);
            }
        }
    }
}

#pragma warning restore 1591
