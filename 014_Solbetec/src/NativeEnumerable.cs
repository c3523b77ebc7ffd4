/*
 * Exposes a native enumerator through the non-generic IEnumerable interface so that foreach can
 * walk it. The constructor calls Module1.b(0x128u) and builds the enumerator from the result with
 * the reference's native pointer and the first and second values. GetEnumerator rewinds the single
 * native enumerator before returning a new NativeEnumerator. Every NativeEnumerator moves that
 * same shared state, so two enumerations of one instance disturb each other if they overlap.
 */
using System;
using System.Collections;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public partial class NativeEnumerable : IEnumerable, IDisposable
{
    // Fields
    unsafe
    private NativeEnumeratorHandle* enumerator;
    private NativeReference reference;
    private int second;
    private int first;

    // Methods
    unsafe
    public NativeEnumerable(NativeReference reference, int first, int second)
    {
        NativeEnumeratorHandle* handle;
        this.reference = reference;
        this.second = second;
        this.first = first;
        NativeEnumeratorHandle* memory = (NativeEnumeratorHandle*) Module1.b(0x128u);
        bool flag = false;
        try
        {
            if (memory != null)
            {
                handle = Module1.a(memory, reference.GetNativePointer(), first, second);
                flag = true;
            }
            else
            {
                handle = null;
                flag = true;
            }
        }
        finally
        {
            // This runs only when Module1.a throws, since flag is set on both normal branches.
            if (!flag)
            {
                Module1.b((void*) memory);
            }
        }
        this.enumerator = handle;
    }

    public virtual IEnumerator GetEnumerator()
    {
        this.Rewind();
        return new NativeEnumerator(this);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    unsafe
    public virtual bool Advance()
    {
        // Only a return value of exactly 1 counts as another element; 0 or any other value ends
        // the enumeration.
        return (Module1.a(this.enumerator) == 1);
    }

    unsafe
    public virtual void Rewind()
    {
        Module1.b(this.enumerator);
    }

    [HandleProcessCorruptedStateExceptions()]
    protected virtual void ReleaseResources([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.OnFinalize();
        }
        else
        {
            this.OnFinalize();
        }
    }

    public void Dispose()
    {
        this.ReleaseResources(true);
        GC.SuppressFinalize(this);
    }

    private class NativeEnumerator : IEnumerator
    {
        // Methods
        public NativeEnumerator(NativeEnumerable owner)
        {
            // Owner is shared, so MoveNext and Reset act on the owner's one native enumerator
            // instead of on a cursor of this object's own.
            this.Owner = owner;
        }

        // Properties
        public virtual object Current
        {
            get
            {
                return this.Owner.GetCurrent();
            }
        }

        // Fields
        public NativeEnumerable Owner;

        // Methods
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool MoveNext()
        {
            return this.Owner.Advance();
        }

        public virtual void Reset()
        {
            this.Owner.Rewind();
        }
    }
}
