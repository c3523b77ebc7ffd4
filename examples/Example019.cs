/*
 * Drives a SceneRenderer from the command line to show the managed wrappers over its native scene.
 * It covers input events for selection, vertex and scalar changes, scene collection counts,
 * selection state, render settings assigned to a native layer, and annotation wrappers. The outer
 * Run builds the renderer and adds scene items only for the scene job. It then wraps
 * renderer.Document in a NativeDocument held for the whole inner Run, so every job works on one
 * renderer and document, and the document is disposed when the job returns. Layers and annotations
 * are handled as native pointers, hence the unsafe methods.
 */
extern alias p019;
using System;
using System.Linq;
using System.Windows.Forms;
using Solbetec.Geometry;
using p019::Solbetec.Draw3d;
using AnnotationBase = p019::AnnotationBase;
using LineAnnotation = p019::LineAnnotation;
using NativeDocument = p019::NativeDocument;
using NativeLayer = p019::NativeLayer;
using PolygonAnnotation = p019::PolygonAnnotation;
using RenderSettings = p019::RenderSettings;
using SceneEvents = p019::SceneEvents;
using SceneRenderer = p019::SceneRenderer;
using SceneState = p019::SceneState;
using SizedAnnotation = p019::SizedAnnotation;
using TextAnnotation = p019::TextAnnotation;

namespace Examples
{
    /// <summary>019_part: mono examples/bin/Examples.exe 019 JOB [inputs].</summary>
    public static class Example019
    {
        /// <summary>
        /// Points are comma-separated numbers with no spaces; the vertex job's third argument has
        /// only X,Y.
        /// </summary>
        private const string Jobs = "jobs: select open|closed X,Y,Z... | vertex X,Y,Z X,Y,Z X,Y | scalar VALUE | scene KIND... | state X,Y,Z | settings KEY ENABLED FACTOR LEVEL | annotation line|polygon|sized|text H V FONT SIZE";

        public static unsafe void Run(string[] args)
        {
            var renderer = new SceneRenderer();
            // Items are added before the NativeDocument is created, so the scene job's counts
            // include them.
            if (args.Length > 0 && args[0] == "scene")
            {
                foreach (string kind in args.Skip(1))
                    renderer.Add((SceneRenderer.ItemKind)Enum.Parse(typeof(SceneRenderer.ItemKind), kind));
            }
            using (var document = new NativeDocument(renderer.Document))
            {
                Run(renderer, document, args);
            }
        }

        private static unsafe void Run(SceneRenderer renderer, NativeDocument document, string[] args)
        {
            switch (args.Length > 0 ? args[0] : "")
            {
                case "select":
                case "vertex":
                case "scalar":
                    Input(renderer, args);
                    break;
                case "scene":
                    var scene = document.Scene;
                    Console.WriteLine("objects {0}, nodes {1}, shapes {2}, lights {3}, point shapes {4}, captions {5}, labels {6}",
                        scene.Objects.Count, scene.Nodes.Count, scene.Shapes.Count, scene.Lights.Count,
                        scene.PointShapes.Count, scene.Captions.Count, scene.Labels.Count);
                    // Compares the root wrapper's native handle with renderer.Root, so the test is
                    // on the native object, not on managed references.
                    Console.WriteLine("root object: {0}", scene.RootObject.GetNativeHandle() == renderer.Root ? "the scene's root" : "other");
                    break;
                case "state":
                    using (var state = new SceneState())
                    {
                        // Printed before any assignment, so the output shows the values of a new
                        // SceneState.
                        Console.WriteLine("before: selected {0}, point {1}, shape {2}", state.IsSelected, state.SelectedPoint, state.SelectedShape == null ? "none" : "set");
                        state.SelectedPoint = Point3(args[1]);
                        state.IsSelected = true;
                        Console.WriteLine("after: selected {0}, point {1}", state.IsSelected, state.SelectedPoint);
                    }
                    break;
                case "settings":
                    using (var settings = new RenderSettings())
                    {
                        // Keys is a flags enum, so besides a single name such as F1 a comma list
                        // such as Control,A is accepted.
                        settings.PrimaryKey = (Keys)Enum.Parse(typeof(Keys), args[1]);
                        settings.IsEnabled = bool.Parse(args[2]);
                        settings.Factor = float.Parse(args[3]);
                        settings.Level = int.Parse(args[4]);
                        NativeLayer* layer = renderer.AddLayer();
                        // The layer comes from the renderer, and its fields are read straight from
                        // the native struct after the assignment, so the printed values are those
                        // the layer holds; PrimaryKey is cast back to Keys for display.
                        settings.Layer = layer;
                        Console.WriteLine("layer: enabled {0}, key {1}, factor {2}, level {3}", layer->IsEnabled, (Keys)layer->PrimaryKey, layer->Factor, layer->Level);
                    }
                    break;
                case "annotation":
                    // args[2] and args[3] are the horizontal and vertical Alignments names,
                    // args[4] the font name and args[5] its size in points.
                    var native = renderer.AddAnnotation((Alignments)Enum.Parse(typeof(Alignments), args[2]), (Alignments)Enum.Parse(typeof(Alignments), args[3]), args[4], float.Parse(args[5]));
                    using (AnnotationBase annotation = Annotation(args[1], native))
                        Console.WriteLine("{0}: horizontal {1}, vertical {2}, font {3} {4}pt", annotation.GetType().Name, annotation.HorizontalAlignment, annotation.VerticalAlignment, annotation.Font.Name, annotation.Font.Size);
                    break;
                default:
                    Console.WriteLine(Jobs);
                    break;
            }
        }

        /// <summary>
        /// Any kind other than line, polygon or sized, including a misspelling, gets a
        /// TextAnnotation. The native pointer is only cast, so the kind word alone decides which
        /// wrapper views the one annotation.
        /// </summary>
        private static unsafe AnnotationBase Annotation(string kind, p019::NativeAnnotation* native)
        {
            switch (kind)
            {
                case "line": return new LineAnnotation((p019::NativeLineAnnotation*)native);
                case "polygon": return new PolygonAnnotation((p019::NativePolygonAnnotation*)native);
                case "sized": return new SizedAnnotation((p019::NativeSizedAnnotation*)native);
                default: return new TextAnnotation((p019::NativeTextAnnotation*)native);
            }
        }

        /// <summary>The user's input on the scene, reported through SceneEvents.</summary>
        private static unsafe void Input(SceneRenderer renderer, string[] args)
        {
            // Handlers are attached before the renderer call, so an event raised during Select,
            // MoveVertex or ChangeScalar is printed; the events object is disposed after that
            // call.
            using (var events = new SceneEvents(renderer.Scene))
            {
                events.SelectionChanged += selection => Console.WriteLine("selection {0}: {1}", selection.IsClosed ? "closed" : "open", string.Join(" ", selection.Vertices));
                events.VertexChanged += segment => Console.WriteLine("vertex moved: start {0}, end {1}, position {2}", segment.Start, segment.End, segment.Position);
                events.ScalarChanged += scalar => Console.WriteLine("scalar: {0}", scalar.Value);
                if (args[0] == "select")
                    renderer.Select(args.Skip(2).Select(Point3).ToList(), args[1] == "closed");
                else if (args[0] == "vertex")
                {
                    // Only the first two numbers are used: a third is ignored, and fewer than two
                    // throw.
                    double[] position = args[3].Split(',').Select(double.Parse).ToArray();
                    renderer.MoveVertex(Point3(args[1]), Point3(args[2]), new Vertex(position[0], position[1]));
                }
                else
                    renderer.ChangeScalar(float.Parse(args[1]));
            }
        }

        /// <summary>
        /// Needs at least three comma-separated numbers, parsed in the current culture. Extra
        /// numbers are ignored, and fewer throw IndexOutOfRangeException.
        /// </summary>
        private static Vertex3D Point3(string text)
        {
            double[] c = text.Split(',').Select(double.Parse).ToArray();
            return new Vertex3D(c[0], c[1], c[2]);
        }
    }
}
