/*
 * Managed view of a native scene. It keeps the native scene-core pointer, a root object wrapper, a
 * scene handle and a handle holder, plus lists of wrappers for objects, nodes, shapes, lights,
 * point shapes, captions, labels and handles. Accessors return the stored references themselves,
 * so a caller that edits a returned list changes the document's own list. Dispose calls
 * DisposeCore(true), which runs ReleaseManaged; passing false runs ReleaseUnmanaged.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public partial class SceneDocument : IDisposable
{
    private unsafe NativeSceneCore* sceneCore;
    private NativeObjectWrapper rootObject;
    private NativeSceneHandle sceneHandle;
    private NativeHandleHolder holder;
    private List<NativeObjectWrapper> objects;
    private List<NativeNodeHolder> nodes;
    private List<RenderShape> shapes;
    private List<LightSource> lights;
    private List<RenderPointShape> pointShapes;
    private List<NativeCaptionHolder> captions;
    private List<TextLabel> labels;
    private List<NativeHandleOwner> handleOwners;
    private List<NativeHandleHolder> handleHolders;

    private void ReleaseManaged()
    {
    }

    private void ReleaseUnmanaged()
    {
    }

    /// <summary>
    /// Returns the same NativeSceneHandle instance on each call; the document keeps the reference.
    /// </summary>
    public NativeSceneHandle GetSceneHandle()
    {
        return this.sceneHandle;
    }

    public NativeHandleHolder GetHolder()
    {
        return this.holder;
    }

    public NativeObjectWrapper RootObject { get { return this.rootObject; } }

    public List<NativeObjectWrapper> Objects { get { return this.objects; } }

    public List<RenderShape> Shapes { get { return this.shapes; } }

    public List<NativeNodeHolder> Nodes { get { return this.nodes; } }

    public List<LightSource> Lights { get { return this.lights; } }

    public List<RenderPointShape> PointShapes { get { return this.pointShapes; } }

    public List<NativeCaptionHolder> Captions { get { return this.captions; } }

    public List<TextLabel> Labels { get { return this.labels; } }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (!disposing)
        {
            this.ReleaseUnmanaged();
        }
        else
        {
            this.ReleaseManaged();
        }
    }

    public void Dispose()
    {
        this.DisposeCore(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Numbered from 0 in declaration order, so INPUTMODE_NONE is 0, the five selection modes take
    /// 1 to 5, and INPUTMODE_END is 6.
    /// </summary>
    public enum InputModes
    {
        INPUTMODE_NONE,
        INPUTMODE_SELECTION_LINE,
        INPUTMODE_SELECTION_PROFILE,
        INPUTMODE_SELECTION_POLYGON,
        INPUTMODE_SELECTION_RECTANGLE,
        INPUTMODE_SELECTION_LASSO,
        INPUTMODE_END
    }
}
