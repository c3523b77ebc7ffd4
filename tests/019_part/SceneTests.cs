/*
 * Drives the Draw3d managed wrappers against a SceneRenderer that builds native scenes inside the
 * test. SceneEvents forwards selection, vertex and scalar changes from a scene to .NET events, and
 * NativeDocument exposes the scene's items grouped by kind. RenderSettings copies its values into
 * a native layer, and TextAnnotation reads a native annotation. Each test creates its own renderer
 * and passes native pointers from it to the wrappers.
 */
extern alias p019;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Solbetec.Geometry;
using p019::Solbetec.Draw3d;
using Xunit;
using NativeDocument = p019::NativeDocument;
using NativeLayer = p019::NativeLayer;
using RenderSettings = p019::RenderSettings;
using SceneEvents = p019::SceneEvents;
using SceneRenderer = p019::SceneRenderer;
using SceneState = p019::SceneState;
using SelectionArgs = p019::SelectionArgs;
using TextAnnotation = p019::TextAnnotation;
using VertexSegment = p019::VertexSegment;

namespace Tests.Draw3d
{
    public class SceneTests
    {
        [Fact]
        public unsafe void SceneInputReachesTheEventsUntilDisposed()
        {
            var renderer = new SceneRenderer();
            var selections = new List<SelectionArgs>();
            VertexSegment moved = null;
            float scalar = 0;
            var events = new SceneEvents(renderer.Scene);
            // The handlers collect whatever arrives, so the asserts below can tell which calls got
            // through.
            events.SelectionChanged += selections.Add;
            events.VertexChanged += segment => moved = segment;
            events.ScalarChanged += args => scalar = args.Value;

            // The true passed here comes back as IsClosed on the one SelectionArgs.
            renderer.Select(new[] { new Vertex3D(1, 2, 3), new Vertex3D(4, 5, 6) }, true);
            renderer.MoveVertex(new Vertex3D(1, 2, 3), new Vertex3D(7, 8, 9), new Vertex(10, 11));
            renderer.ChangeScalar(0.5f);
            // After Dispose the events are detached, so the following Select must not add a second
            // selection; Assert.Single checks this.
            events.Dispose();
            renderer.Select(new Vertex3D[0], false);

            SelectionArgs selection = Assert.Single(selections);
            Assert.True(selection.IsClosed);
            Assert.Equal(new[] { new Vertex3D(1, 2, 3), new Vertex3D(4, 5, 6) }, selection.Vertices);
            // The VertexSegment carries the new 3D position as End and the 2D position passed with
            // it as Position.
            Assert.Equal(new Vertex3D(7, 8, 9), moved.End);
            Assert.Equal(new Vertex(10, 11), moved.Position);
            Assert.Equal(0.5f, scalar);
        }

        [Fact]
        public unsafe void DocumentWrapsTheSceneByKindAndReleasesIt()
        {
            var renderer = new SceneRenderer();
            void* light = renderer.Add(SceneRenderer.ItemKind.Light);
            renderer.Add(SceneRenderer.ItemKind.Object);
            renderer.Add(SceneRenderer.ItemKind.Object);
            renderer.Add(SceneRenderer.ItemKind.PointShape);
            var document = new NativeDocument(renderer.Document);

            // One light, two objects, one point shape and no other shapes were added, and the
            // document sorts them into those lists.
            Assert.Single(document.Scene.Lights);
            Assert.Equal(2, document.Scene.Objects.Count);
            Assert.Single(document.Scene.PointShapes);
            Assert.Empty(document.Scene.Shapes);
            // RootObject wraps the renderer's own root, compared by native pointer.
            Assert.True(document.Scene.RootObject.GetNativeHandle() == renderer.Root);
            document.Dispose();
            // Once the document is disposed, attaching events to its scene throws
            // InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => new SceneEvents(renderer.Scene));
        }

        [Fact]
        public void StateStartsWithNothingSelected()
        {
            using (var state = new SceneState())
            {
                Assert.False(state.IsSelected);
                Assert.Null(state.SelectedShape);
                // With nothing selected, the shape is null and the point is Vertex3D.Empty.
                Assert.Equal(Vertex3D.Empty, state.SelectedPoint);
            }
        }

        [Fact]
        public unsafe void SettingsAreHandedToTheLayer()
        {
            var renderer = new SceneRenderer();
            NativeLayer* layer = renderer.AddLayer();
            using (var settings = new RenderSettings { PrimaryKey = Keys.F7, IsEnabled = true, Factor = 2.5f, Level = 4 })
                settings.Layer = layer;
            // true is stored as the int 1, and the key as its Keys value.
            Assert.Equal(1, layer->IsEnabled);
            Assert.Equal((int)Keys.F7, layer->PrimaryKey);
            Assert.Equal(2.5f, layer->Factor);
            Assert.Equal(4, layer->Level);
        }

        [Fact]
        public unsafe void AnnotationReadsAlignmentsAndFont()
        {
            var renderer = new SceneRenderer();
            var native = renderer.AddAnnotation(Alignments.Far, Alignments.Center, "DejaVu Sans", 14f);
            using (var annotation = new TextAnnotation((p019::NativeTextAnnotation*)native))
            {
                Assert.Equal(Alignments.Far, annotation.HorizontalAlignment);
                Assert.Equal(Alignments.Center, annotation.VerticalAlignment);
                Assert.Equal(14f, annotation.Font.Size);
                // AnnotationHandle is the same pointer that was passed to the constructor.
                Assert.True(annotation.AnnotationHandle == native);
            }
        }
    }
}
