/*
 * Builds the managed wrappers over native scene objects and releases their native parts.
 * SceneDocument asks SceneRenderer for the root, handle, render state and each item kind, and
 * wraps every item pointer. NativeDocument builds a SceneDocument over its document's scene, and
 * on release disposes it before closing the document. SceneEvents ties itself to the scene through
 * a GCHandle stored in a heap-allocated sink, which leaves the scene before the handle is freed.
 * The SceneEvents and NativeDocument releases check and null their pointer, so a second call
 * returns at once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using Solbetec.Geometry;
using Solbetec.Draw3d;

// The constructors and releases of the wrappers, which the native scene calls as it builds its
// objects.

public partial class AnnotationBase
{
    protected unsafe AnnotationBase(NativeAnnotation* annotation)
    {
        this.nativeAnnotation = annotation;
        // The native ints are cast without a check: 0, 1 and 2 give Near, Center and Far, and any
        // other value stays an unnamed Alignments value.
        this.horizontalAlignment = (Alignments)annotation->HorizontalAlignment;
        this.verticalAlignment = (Alignments)annotation->VerticalAlignment;
        // The font name is the std::string in FontName's 24 bytes, and the size is FontSize in
        // points.
        this.font = new Font(StdString.Get(annotation->FontName), annotation->FontSize);
    }
}

public partial class SelectionArgs
{
    internal unsafe SelectionArgs(NativeSelectionData* data)
    {
        this.vertices = new Vertex3DList();
        // Points holds the array's address as an int. The loop walks it three doubles at a time,
        // so Count 2 reads doubles 0 to 5 as two vertices, and Count 0 leaves the list empty.
        double* point = (double*)data->Points;
        for (int i = 0; i < data->Count; i++, point += 3)
        {
            this.vertices.Add(new Vertex3D(point[0], point[1], point[2]));
        }
        // Any nonzero Closed counts as closed.
        this.isClosed = data->Closed != 0;
    }
}

public partial class SceneEvents
{
    /// <summary>Registers an event sink with the scene, so the scene's input reaches these events.</summary>
    public unsafe SceneEvents(NativeSceneCore* sceneCore)
    {
        this.sceneCore = sceneCore;
        this.eventSink = (NativeEventSink*)Crt.operator_new((uint)sizeof(NativeEventSink));
        // The handle keeps this object reachable while the sink holds its address as a 64-bit
        // integer; DisposeCore frees it.
        this.eventSink->Events = GCHandle.ToIntPtr(GCHandle.Alloc(this)).ToInt64();
        SceneRenderer.Of(sceneCore).AddSink(this.eventSink);
    }

    /// <summary>Takes the sink off the scene; no event is raised after this.</summary>
    protected virtual unsafe void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (this.eventSink == null)
        {
            return;
        }
        // The sink leaves the scene before its handle is freed and its block deleted, so the scene
        // cannot reach either once they are gone.
        SceneRenderer.Of(this.sceneCore).RemoveSink(this.eventSink);
        GCHandle.FromIntPtr(new IntPtr(this.eventSink->Events)).Free();
        Crt.operator_delete(this.eventSink);
        this.eventSink = null;
    }
}

public partial class SceneDocument
{
    /// <summary>Wraps the scene's root, handle and render state, and each of its objects by kind.</summary>
    public unsafe SceneDocument(NativeSceneCore* sceneCore)
    {
        this.sceneCore = sceneCore;
        SceneRenderer scene = SceneRenderer.Of(sceneCore);
        this.rootObject = new NativeObjectWrapper(scene.Root);
        this.sceneHandle = new NativeSceneHandle(scene.Handle);
        this.holder = new NativeHandleHolder(scene.Context, scene.RenderState);
        // Each kind is wrapped in the order Items gives it, and a kind with no items gives an
        // empty list.
        this.objects = Wrap(scene, SceneRenderer.ItemKind.Object, item => new NativeObjectWrapper((NativeSceneNode*)item));
        this.nodes = Wrap(scene, SceneRenderer.ItemKind.Node, item => new NativeNodeHolder((NativeNodeData*)item));
        // Shapes, point shapes, captions, labels and handle holders also get the scene's context
        // for their base wrapper.
        this.shapes = Wrap(scene, SceneRenderer.ItemKind.Shape, item => new RenderShape(scene.Context, (NativeShapeData*)item));
        this.lights = Wrap(scene, SceneRenderer.ItemKind.Light, item => new LightSource((NativeLightData*)item));
        this.pointShapes = Wrap(scene, SceneRenderer.ItemKind.PointShape, item => new RenderPointShape(scene.Context, (NativePointData*)item));
        this.captions = Wrap(scene, SceneRenderer.ItemKind.Caption, item => new NativeCaptionHolder(scene.Context, (NativeStateBlock*)item));
        this.labels = Wrap(scene, SceneRenderer.ItemKind.Label, item => new TextLabel(scene.Context, (NativeTextData*)item));
        this.handleOwners = Wrap(scene, SceneRenderer.ItemKind.HandleOwner, item => new NativeHandleOwner((NativeNodeState*)item));
        this.handleHolders = Wrap(scene, SceneRenderer.ItemKind.HandleHolder, item => new NativeHandleHolder(scene.Context, (NativeRenderState*)item));
    }

    private static List<T> Wrap<T>(SceneRenderer scene, SceneRenderer.ItemKind kind, Func<IntPtr, T> wrap)
    {
        // ConvertAll builds a new list with one wrapper per item pointer.
        return scene.Items(kind).ConvertAll(item => wrap(item));
    }
}

public partial class NativeDocument
{
    /// <summary>Takes over a native document, with its scene and root node.</summary>
    public unsafe NativeDocument(NativeDocumentCore* core)
    {
        this.core = core;
        SceneRenderer document = SceneRenderer.Of(core);
        this.rootNode = document.Root;
        this.scene = new SceneDocument(document.Scene);
    }

    /// <summary>Deletes the native document and its scene.</summary>
    private unsafe void ReleaseNative()
    {
        if (this.core == null)
        {
            return;
        }
        // The scene wrapper is disposed while its native scene still exists, before Close.
        this.scene.Dispose();
        SceneRenderer.Of(this.core).Close();
        this.core = null;
        // rootNode came from the closed document, so it is dropped with core.
        this.rootNode = null;
    }
}

internal partial class NativeMemoryHolder
{
    private unsafe void ReleaseNative()
    {
        Crt.free(this.memory);
        this.memory = null;
    }
}

public partial class RenderShape
{
    public unsafe RenderShape(NativeContext* context, NativeShapeData* shapeData) : base(context)
    {
        // The context goes to the base wrapper; this class keeps only its own block.
        this.shapeData = shapeData;
    }
}

public partial class RenderPointShape
{
    /// <summary>A point shape is a shape, so its block is the shape's too.</summary>
    public unsafe RenderPointShape(NativeContext* context, NativePointData* pointData) : base(context, (NativeShapeData*)pointData)
    {
        // pointData and the base's shape block are the same address.
        this.pointData = pointData;
    }
}

public partial class TextLabel
{
    public unsafe TextLabel(NativeContext* context, NativeTextData* textData) : base(context)
    {
        this.textData = textData;
    }
}

public partial class NativeHandleHolder
{
    public unsafe NativeHandleHolder(NativeContext* context, NativeRenderState* renderState) : base(context)
    {
        this.renderState = renderState;
    }
}

public partial class NativeCaptionHolder
{
    public unsafe NativeCaptionHolder(NativeContext* context, NativeStateBlock* state) : base(context)
    {
        this.state = state;
    }
}
