/*
 * Plugs a native node into the ReportBase flow through its overrides. AllocateNative creates the
 * node, RaiseResult raises Finished with a ReportData, and GetLabel supplies an empty label. The
 * constructor leaves the node null and sets e to 100, so the node exists only after AllocateNative
 * has run. Disposal passes a non-null node to Module1.a and then to Module1.b and clears the
 * field, so a second Dispose does nothing.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public class NativeWrapper : ReportBase, IDisposable
{
    // Fields
    unsafe
    private NativeNode* node;

    // Events
    public event FinishedHandler Finished;

    // Methods
    unsafe
    public NativeWrapper()
    {
        this.node = null;
        this.e = 100;
    }

    private void OnDispose()
    {
        this.OnFinalize();
    }

    unsafe
    private void OnFinalize()
    {
        NativeNode* current = this.node;
        if (current != null)
        {
            Module1.a(current);
            Module1.b((void*) current);
            this.node = null;
        }
    }

    protected void OnFinished(object sender, ReportEventArgs args)
    {
        // The delegate is copied to a local first, so a handler removed on another thread between
        // the null check and the call cannot cause a call through null.
        FinishedHandler handler = this.Finished;
        if (handler != null)
        {
            handler(sender, args);
        }
    }

    protected override void Prepare()
    {
    }

    unsafe
    protected override void AllocateNative()
    {
        NativeNode* created;
        NativeNode* memory = (NativeNode*) Module1.b(0x1f8u);
        bool flag = false;
        try
        {
            if (memory != null)
            {
                created = Module1.b(memory);
                flag = true;
            }
            else
            {
                created = null;
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                Module1.b((void*) memory);
            }
        }
        this.node = created;
        Module1.a(this.node, (uint) base.j());
    }

    protected override void RaiseResult()
    {
        // The flags set through ey and e0 are both true before the event fires, and Finished is
        // raised with this wrapper as the sender.
        ReportData data = new ReportData();
        ((IReportData) data).ey(true);
        ((IReportData) data).e0(true);
        this.OnFinished(this, new ReportEventArgs(data));
    }

    protected override string GetLabel()
    {
        return string.Empty;
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void ReleaseResources([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.OnDispose();
        }
        else
        {
            this.OnFinalize();
        }
    }

    public override sealed void Dispose()
    {
        this.ReleaseResources(true);
        GC.SuppressFinalize(this);
    }

    // Nested Types
    public delegate void FinishedHandler(object sender, ReportEventArgs e);
}
