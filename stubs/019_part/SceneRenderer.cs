// Stand-in for the native 3D renderer that the Draw3d wrappers sit on. It draws nothing: a
// document holds one scene, whose objects are kept by kind as heap blocks; layers keep the
// settings handed to them; and the user's input (a selection drawn, a vertex moved, a scalar
// changed) goes to the event sinks registered with the scene, as the renderer's input tools do.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Solbetec.Draw3d;
using Solbetec.Geometry;

public sealed unsafe class SceneRenderer
{
    public enum ItemKind
    {
        Object,
        Node,
        Shape,
        Light,
        PointShape,
        Caption,
        Label,
        HandleOwner,
        HandleHolder
    }

    private const uint ItemSize = 16;
    private static readonly Dictionary<long, SceneRenderer> Open = new Dictionary<long, SceneRenderer>();
    private readonly List<IntPtr>[] items = new List<IntPtr>[Enum.GetValues(typeof(ItemKind)).Length];
    private readonly List<IntPtr> blocks = new List<IntPtr>();
    private readonly List<IntPtr> sinks = new List<IntPtr>();

    /// <summary>A new document with an empty scene.</summary>
    public SceneRenderer()
    {
        for (int i = 0; i < this.items.Length; i++)
        {
            this.items[i] = new List<IntPtr>();
        }
        this.Document = (NativeDocumentCore*)this.Block(ItemSize);
        this.Scene = (NativeSceneCore*)this.Block(ItemSize);
        this.Root = (NativeSceneNode*)this.Block(ItemSize);
        this.Context = (NativeContext*)this.Block(ItemSize);
        this.Handle = (NativeSceneHandleData*)this.Block(ItemSize);
        this.RenderState = (NativeRenderState*)this.Block(ItemSize);
        lock (Open)
        {
            Open[(long)this.Document] = this;
            Open[(long)this.Scene] = this;
        }
    }

    public NativeDocumentCore* Document { get; }

    public NativeSceneCore* Scene { get; }

    public NativeSceneNode* Root { get; }

    public NativeContext* Context { get; }

    public NativeSceneHandleData* Handle { get; }

    public NativeRenderState* RenderState { get; }

    /// <summary>The open document that a document or scene pointer belongs to.</summary>
    internal static SceneRenderer Of(void* documentOrScene)
    {
        lock (Open)
        {
            SceneRenderer renderer;
            if (!Open.TryGetValue((long)documentOrScene, out renderer))
            {
                throw new InvalidOperationException("no open scene at this pointer");
            }
            return renderer;
        }
    }

    private void* Block(uint size)
    {
        void* block = Crt.operator_new(size);
        this.blocks.Add((IntPtr)block);
        return block;
    }

    /// <summary>Puts a new object of the kind in the scene.</summary>
    public void* Add(ItemKind kind)
    {
        void* item = this.Block(ItemSize);
        this.items[(int)kind].Add((IntPtr)item);
        return item;
    }

    internal List<IntPtr> Items(ItemKind kind)
    {
        return this.items[(int)kind];
    }

    /// <summary>A new layer, with the settings it draws with zeroed.</summary>
    public NativeLayer* AddLayer()
    {
        return (NativeLayer*)this.Block((uint)sizeof(NativeLayer));
    }

    /// <summary>A new annotation of any kind (they share the NativeAnnotation layout).</summary>
    public NativeAnnotation* AddAnnotation(Alignments horizontal, Alignments vertical, string fontName, float fontSize)
    {
        NativeAnnotation* annotation = (NativeAnnotation*)this.Block((uint)sizeof(NativeAnnotation));
        annotation->HorizontalAlignment = (int)horizontal;
        annotation->VerticalAlignment = (int)vertical;
        annotation->FontSize = fontSize;
        StdString.Tidy(annotation->FontName, false, 0u);
        StdString.Set(annotation->FontName, fontName);
        return annotation;
    }

    internal void AddSink(NativeEventSink* sink)
    {
        this.sinks.Add((IntPtr)sink);
    }

    internal void RemoveSink(NativeEventSink* sink)
    {
        this.sinks.Remove((IntPtr)sink);
    }

    /// <summary>The SceneEvents of the sinks registered now.</summary>
    private List<SceneEvents> Listeners()
    {
        return this.sinks.ConvertAll(sink => (SceneEvents)GCHandle.FromIntPtr(new IntPtr(((NativeEventSink*)sink)->Events)).Target);
    }

    /// <summary>The user drew a selection through the points, closed or open.</summary>
    public void Select(IList<Vertex3D> points, bool closed)
    {
        NativeSelectionData* data = (NativeSelectionData*)Crt.malloc((uint)sizeof(NativeSelectionData));
        double* coordinates = (double*)Crt.malloc((uint)(points.Count * 3 * sizeof(double)));
        for (int i = 0; i < points.Count; i++)
        {
            coordinates[3 * i] = points[i].X;
            coordinates[3 * i + 1] = points[i].Y;
            coordinates[3 * i + 2] = points[i].Z;
        }
        data->Count = points.Count;
        data->Closed = closed ? 1 : 0;
        data->Points = (int)coordinates;
        try
        {
            foreach (SceneEvents events in this.Listeners())
            {
                events.RaiseSelectionChanged(data);
            }
        }
        finally
        {
            Crt.free(coordinates);
            Crt.free(data);
        }
    }

    /// <summary>The user moved a vertex of a segment from start to end, at a position on screen.</summary>
    public void MoveVertex(Vertex3D start, Vertex3D end, Vertex position)
    {
        double* data = stackalloc double[] { start.X, start.Y, start.Z, end.X, end.Y, end.Z, position.X, position.Y };
        foreach (SceneEvents events in this.Listeners())
        {
            events.RaiseVertexChanged((NativeVertexData*)data);
        }
    }

    /// <summary>The user changed the scalar shown.</summary>
    public void ChangeScalar(float value)
    {
        foreach (SceneEvents events in this.Listeners())
        {
            events.RaiseScalarChanged((NativeScalarData*)&value);
        }
    }

    /// <summary>Closes the document and frees every block of it.</summary>
    internal void Close()
    {
        lock (Open)
        {
            Open.Remove((long)this.Document);
            Open.Remove((long)this.Scene);
        }
        foreach (IntPtr block in this.blocks)
        {
            Crt.operator_delete((void*)block);
        }
        this.blocks.Clear();
    }
}
