/*
 * Raises three events, for selection, vertex and scalar changes, to managed subscribers. The
 * internal Raise methods take a pointer to native data, wrap it in a managed args object and
 * invoke the current handler chain; the protected On methods do the same for args that are already
 * built. Adding and removing handlers lock on the instance, so concurrent add and remove calls do
 * not lose handlers.
 */
using System;
using System.Runtime.CompilerServices;

public partial class SceneEvents : IDisposable
{
    public delegate void SelectionChangedHandler(SelectionArgs args);

    public delegate void VertexChangedHandler(VertexSegment segment);

    public delegate void ScalarChangedHandler(ScalarArgs args);

    private SceneEvents.SelectionChangedHandler selectionChanged;
    private SceneEvents.VertexChangedHandler vertexChanged;
    private SceneEvents.ScalarChangedHandler scalarChanged;
    private unsafe NativeSceneCore* sceneCore;
    private unsafe NativeEventSink* eventSink;

    public event SceneEvents.SelectionChangedHandler SelectionChanged
    {
        // Synchronized makes the accessor lock on this instance, so two threads combining at once
        // cannot overwrite each other's result.
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            this.selectionChanged = (SceneEvents.SelectionChangedHandler)Delegate.Combine(this.selectionChanged, value);
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            // Delegate.Remove drops the last matching occurrence; removing a handler that was
            // never added leaves the chain unchanged.
            this.selectionChanged = (SceneEvents.SelectionChangedHandler)Delegate.Remove(this.selectionChanged, value);
        }
    }

    [SpecialName]
    protected void OnSelectionChanged(SelectionArgs args)
    {
        // The field is copied to a local first, so an unsubscribe on another thread between the
        // null check and the call cannot leave a null delegate to invoke.
        SceneEvents.SelectionChangedHandler handler = this.selectionChanged;
        if (handler != null)
        {
            handler(args);
        }
    }

    public event SceneEvents.VertexChangedHandler VertexChanged
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            this.vertexChanged = (SceneEvents.VertexChangedHandler)Delegate.Combine(this.vertexChanged, value);
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            this.vertexChanged = (SceneEvents.VertexChangedHandler)Delegate.Remove(this.vertexChanged, value);
        }
    }

    [SpecialName]
    protected void OnVertexChanged(VertexSegment segment)
    {
        SceneEvents.VertexChangedHandler handler = this.vertexChanged;
        if (handler != null)
        {
            handler(segment);
        }
    }

    public event SceneEvents.ScalarChangedHandler ScalarChanged
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            this.scalarChanged = (SceneEvents.ScalarChangedHandler)Delegate.Combine(this.scalarChanged, value);
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            this.scalarChanged = (SceneEvents.ScalarChangedHandler)Delegate.Remove(this.scalarChanged, value);
        }
    }

    [SpecialName]
    protected void OnScalarChanged(ScalarArgs args)
    {
        SceneEvents.ScalarChangedHandler handler = this.scalarChanged;
        if (handler != null)
        {
            handler(args);
        }
    }

    internal unsafe void RaiseScalarChanged(NativeScalarData* data)
    {
        // The args are built before the handler check, so the native float is read even when there
        // are no subscribers.
        ScalarArgs args = new ScalarArgs(data);
        SceneEvents.ScalarChangedHandler handler = this.scalarChanged;
        if (handler != null)
        {
            handler(args);
        }
    }

    internal unsafe void RaiseVertexChanged(NativeVertexData* data)
    {
        // VertexSegment reads eight doubles from the data here, before it is known whether any
        // handler exists.
        VertexSegment segment = new VertexSegment(data);
        SceneEvents.VertexChangedHandler handler = this.vertexChanged;
        if (handler != null)
        {
            handler(segment);
        }
    }

    internal unsafe void RaiseSelectionChanged(NativeSelectionData* data)
    {
        SelectionArgs args = new SelectionArgs(data);
        SceneEvents.SelectionChangedHandler handler = this.selectionChanged;
        if (handler != null)
        {
            handler(args);
        }
    }

    public void Dispose()
    {
        this.DisposeCore(true);
        GC.SuppressFinalize(this);
    }
}
