/*
 * Two jobs: one parses a BinaryOperationsTypes name or number and prints its integer value. The
 * other takes a pan position through NativePointMarshaller to an unmanaged record and back,
 * printing the raw fields and the value read back.
 */
extern alias p018;
using System;
using Solbetec.Geometry;
using p018::Solbetec.Qernel.Cad;
using NativePointMarshaller = p018::NativePointMarshaller;
using NativeVertexRecord = p018::NativeVertexRecord;
using VertexHolder = p018::VertexHolder;

namespace Examples
{
    /// <summary>018_ModuleLoading: mono examples/bin/Examples.exe 018 JOB [inputs].</summary>
    public static class Example018
    {
        public static void Run(string[] args)
        {
            switch (args.Length > 0 ? args[0] : "")
            {
                case "operation":
                    var operation = (BinaryOperationsTypes)Enum.Parse(typeof(BinaryOperationsTypes), args[1]);
                    Console.WriteLine("{0} = {1}", operation, (int)operation);
                    break;
                case "pan":
                    // double.Parse here uses the current culture, unlike invariant parsing.
                    Pan(new Vertex(double.Parse(args[1]), double.Parse(args[2])));
                    break;
                default:
                    Console.WriteLine("jobs: operation NAME|NUMBER | pan X Y");
                    break;
            }
        }

        /// <summary>A pan position to its native record and back.</summary>
        private static unsafe void Pan(Vertex pan)
        {
            // The record is unmanaged. Its doubles are read through raw byte offsets, then
            // converted back through FromNative, and it goes to Crt.operator_delete only after
            // both reads.
            NativeVertexRecord* record = NativePointMarshaller.ToNative(new VertexHolder { Pan = pan });
            Console.WriteLine("native record: x {0} at +56, y {1} at +64", *(double*)((byte*)record + 56), *(double*)((byte*)record + 64));
            Console.WriteLine("pan read back: {0}", NativePointMarshaller.FromNative(record).Pan);
            Crt.operator_delete(record);
        }
    }
}
