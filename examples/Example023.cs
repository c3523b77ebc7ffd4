/*
 * Runs one of four demonstration jobs on the native geometry wrappers, chosen by the first
 * argument: a 2x3 matrix in a native buffer, an owned list of native objects, a shape with a
 * topology and a copy, or a copied native string. Run parses the remaining arguments for the
 * chosen job, and each job prints what the wrappers report.
 */
extern alias p023;
using System;
using System.Linq;
using Solbetec.Geometry;
using NativeBlock = p023::NativeBlock;
using NativeBuffer = p023::NativeBuffer;
using NativeCurve = p023::NativeCurve;
using NativeCurveRef = p023::NativeCurveRef;
using NativeEdge = p023::NativeEdge;
using NativeList = p023::NativeList;
using NativeListHeader = p023::NativeListHeader;
using NativeListOwner = p023::NativeListOwner;
using NativeObject = p023::NativeObject;
using NativeShape = p023::NativeShape;
using NativeShapeRef = p023::NativeShapeRef;
using NativeTopologyOwner = p023::NativeTopologyOwner;
using NativeViewport = p023::NativeViewport;

namespace Examples
{
    /// <summary>023_part: mono examples/bin/Examples.exe 023 JOB [inputs].</summary>
    public static unsafe class Example023
    {
        public static void Run(string[] args)
        {
            // With no arguments the switch gets an empty string and falls to the usage line.
            switch (args.Length > 0 ? args[0] : "")
            {
                case "matrix":
                    // Matrix reads the first six numbers; any beyond them are ignored.
                    Matrix(args.Skip(1).Select(double.Parse).ToArray());
                    break;
                case "list":
                    List(int.Parse(args[1]));
                    break;
                case "shape":
                    Shape(new Vertex3D(double.Parse(args[1]), double.Parse(args[2]), double.Parse(args[3])));
                    break;
                case "string":
                    Text(args[1]);
                    break;
                default:
                    Console.WriteLine("jobs: matrix A B C D E F (two rows of three) | list COUNT | shape X Y Z | string TEXT");
                    break;
            }
        }

        /// <summary>A 2x3 matrix given row by row, and how the native buffer stores it.</summary>
        private static void Matrix(double[] values)
        {
            using (var matrix = new NativeBuffer())
            {
                // i / 3 picks the row and i % 3 the column, so values come in row by row; for
                // example, i = 4 lands at row 1, column 1.
                for (int i = 0; i < 6; i++)
                    matrix[i / 3, i % 3] = values[i];
                for (int row = 0; row < 2; row++)
                    Console.WriteLine("row {0}: {1} {2} {3}", row, matrix[row, 0], matrix[row, 1], matrix[row, 2]);
                // Prints the six doubles in the order the native block holds them, so the line
                // shows whether storage follows rows or columns.
                double* stored = (double*)matrix.Data;
                Console.WriteLine("stored: {0}", string.Join(" ", Enumerable.Range(0, 6).Select(i => stored[i])));
            }
        }

        /// <summary>
        /// An owned native list filled with objects that the caller's kernel hands in (blocks from
        /// the C runtime heap), listed, edited and cleared.
        /// </summary>
        private static void List(int count)
        {
            var owner = new NativeListOwner();
            // Passes 0, as Clone does for a wrapper that borrows a handle, so this list works on
            // the owner's header while the owner keeps the job of freeing it.
            var list = new NativeList((NativeListHeader*)owner.Pointer, 0);
            // Even indexes become edges and odd ones curves, each on its own 16-byte block; count
            // 3 gives edge, curve, edge.
            var objects = Enumerable.Range(0, count).Select(i => i % 2 == 0
                ? (NativeObject)new NativeEdge((NativeShapeRef*)Crt.malloc(16)) : new NativeCurve((NativeCurveRef*)Crt.malloc(16))).ToList();
            foreach (NativeObject item in objects)
                list.Add(item);
            Console.WriteLine("count: {0}", list.Count);
            // FindIndex maps each listed pointer back to its place in objects, so an unedited list
            // of 3 prints 0 1 2.
            Console.WriteLine("objects: {0}", string.Join(" ", list.Select(item => objects.FindIndex(o => o.Pointer == item.Pointer))));
            if (count > 1)
            {
                // For count 3, slot 0 gets object 2's pointer, then index 2 is erased, which
                // prints 2 1.
                list[0] = objects[count - 1];
                list.RemoveAt(count - 1);
                Console.WriteLine("first set to the last, last removed: {0}", string.Join(" ", list.Select(item => objects.FindIndex(o => o.Pointer == item.Pointer))));
            }
            var copies = new NativeObject[list.Count];
            list.CopyTo(copies, 0);
            // Contains goes through IndexOf, which compares pointers rather than wrapper objects.
            Console.WriteLine("copies borrow the handles: {0}", copies.All(c => list.Contains(c)));
            owner.Clear();
            Console.WriteLine("after clear: {0}", list.Count);
            // Module1.Delete frees only the vector's storage and the header, not the objects it
            // points to, so each item is disposed separately.
            owner.Dispose();
            foreach (NativeObject item in objects)
                item.Dispose();
        }

        /// <summary>A shape: point transforms, attaching to a topology, copies, viewports.</summary>
        private static void Shape(Vertex3D point)
        {
            using (var shape = new NativeShape())
            using (var topology = new NativeTopologyOwner())
            {
                // A new shape's factors are 1, so multiplying or dividing by them leaves a point
                // such as (2, 3, 4) unchanged.
                Console.WriteLine("factors: {0} {1} {2}", shape.GetFactorX(), shape.GetFactorY(), shape.GetFactorZ());
                Console.WriteLine("transform {0}: {1}, inverse: {2}", point, shape.Transform(point), shape.InverseTransform(point));
                shape.SetFlags(true);
                shape.ApplyMaskHigh();
                shape.Attach(topology);
                Console.WriteLine("attached: {0}", shape.IsAttached());
                using (var copy = (NativeShape)shape.Clone())
                {
                    Console.WriteLine("copy attached: {0}", copy.IsAttached());
                    copy.Reset();
                    // NewShape gives a copy its own 48-byte block and its own copy of the layer
                    // vector, so resetting the copy does not detach shape.
                    Console.WriteLine("copy reset, attached: {0}; shape attached: {1}", copy.IsAttached(), shape.IsAttached());
                }
                // The layer lookup returns null for an index out of range, and an empty topology
                // has no layers; the checks below print such a null as none.
                NativeViewport primary = shape.PrimaryViewport, secondary = shape.SecondaryViewport;
                Console.WriteLine("viewports: primary {0}, secondary {1}", primary == null ? "none" : primary.GetCoordinateX() + "",
                    secondary == null ? "none" : secondary.GetCoordinateX() + "");
                shape.Destroy();
                Console.WriteLine("destroyed, attached: {0}", shape.IsAttached());
            }
        }

        /// <summary>A native string copied into a second one and both destroyed.</summary>
        private static void Text(string text)
        {
            NativeBlock* source = (NativeBlock*)StdString.New(text);
            // CopyConstruct builds the string inside this raw block; the string is destructed
            // before free because it can own a separate character buffer.
            NativeBlock* copy = (NativeBlock*)Crt.malloc(24);
            NativeBlock.CopyConstruct(copy, source);
            Console.WriteLine("copy: \"{0}\" ({1} bytes)", StdString.Get(copy), StdString.Length(copy));
            NativeBlock.Destruct(source);
            NativeBlock.Destruct(copy);
            Crt.free(source);
            Crt.free(copy);
        }
    }
}
