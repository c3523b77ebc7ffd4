/*
 * Holds up to four native block pointers and releases them together. Each field starts as null.
 * OnFinalize handles the fields in order: it passes a non-null block to Module1.b, first as a
 * NativeBlock and then as a raw pointer, and sets the field to null in every case.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public class NativeHandleGroup : IDisposable
{
    // Fields
    unsafe
    private NativeBlock* firstBlock;
    unsafe
    private NativeBlock* secondBlock;
    unsafe
    private NativeBlock* thirdBlock;
    unsafe
    private NativeBlock* fourthBlock;

    // Methods
    unsafe
    public NativeHandleGroup()
    {
        this.firstBlock = null;
        this.secondBlock = null;
        this.thirdBlock = null;
        this.fourthBlock = null;
    }

    unsafe
    private void OnFinalize()
    {
        // Every field is set to null after it is handled, so a second Dispose finds only nulls and
        // makes no further calls to Module1.
        NativeBlock* block = this.firstBlock;
        if (block != null)
        {
            Module1.b(block);
            Module1.b((void*) block);
        }
        this.firstBlock = null;
        block = this.secondBlock;
        if (block != null)
        {
            Module1.b(block);
            Module1.b((void*) block);
        }
        this.secondBlock = null;
        block = this.thirdBlock;
        if (block != null)
        {
            Module1.b(block);
            Module1.b((void*) block);
        }
        this.thirdBlock = null;
        block = this.fourthBlock;
        if (block != null)
        {
            Module1.b(block);
            Module1.b((void*) block);
        }
        this.fourthBlock = null;
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void ReleaseResources([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        // Explicit disposal and finalization run the same cleanup.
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
}
