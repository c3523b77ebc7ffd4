/*
 * Runs one job, named by the first argument, against the p015 Editor3D wrapper types. Most jobs
 * create a wrapper with its default constructor, set one or more properties from the arguments and
 * print them as read back. The bytes job copies text to native memory and back, and the label job
 * uses a nested subclass that writes a std::string into the label's native payload. A missing or
 * unknown job prints the usage text.
 */
extern alias p015;
using System;
using System.Linq;
using System.Text;
using Solbetec.Geometry;
using p015::Solbetec.QINSy.SocketCommunication.Editor3D;
using ByteMarshal = p015::ByteMarshal;
using NativeCounter = p015::NativeCounter;
using NativeCursor = p015::NativeCursor;
using NativeFlagged = p015::NativeFlagged;
using NativeGroup = p015::NativeGroup;
using NativeKind = p015::NativeKind;
using NativeLabel = p015::NativeLabel;
using NativeLayer = p015::NativeLayer;
using NativeRecord = p015::NativeRecord;
using NativeStringValue = p015::NativeStringValue;
using NativeVertexSet = p015::NativeVertexSet;

namespace Examples
{
    /// <summary>015_Editor3D: mono examples/bin/Examples.exe 015 JOB [inputs].</summary>
    public static class Example015
    {
        /// <summary>
        /// Usage text for the default case: each entry names a job and its arguments.
        /// </summary>
        private const string Jobs = "jobs: commands NAME|NUMBER... | flag true|false | record KIND VALUE NUMBER | cursor NUMBER | layer On|Off | kind N | count | vertices X,Y... | label TEXT | bytes TEXT";

        public static void Run(string[] args)
        {
            switch (args.Length > 0 ? args[0] : "")
            {
                case "commands":
                    foreach (string command in args.Skip(1))
                    {
                        // Enum.Parse also accepts a numeric string, so "99" parses even without a
                        // member of that value and prints as 99 = 99.
                        var code = (SocketCommands)Enum.Parse(typeof(SocketCommands), command);
                        Console.WriteLine("{0} = {1}", code, (int)code);
                    }
                    break;
                case "flag":
                    using (var group = new NativeGroup())
                    using (var flagged = new NativeFlagged())
                    {
                        // The chained assignment sets flagged.Flag first, then gives group.Flag
                        // the same parsed value rather than reading it back from flagged.
                        group.Flag = flagged.Flag = bool.Parse(args[1]);
                        Console.WriteLine("group flag: {0}, flagged flag: {1}", group.Flag, flagged.Flag);
                    }
                    break;
                case "record":
                    using (var record = new NativeRecord())
                    {
                        record.Kind = (NativeRecord.RecordKind)Enum.Parse(typeof(NativeRecord.RecordKind), args[1]);
                        // Unlike the invariant-culture parsing in Example014, this uses the
                        // current culture, so the decimal separator follows the machine locale.
                        record.Value = double.Parse(args[2]);
                        record.Number = int.Parse(args[3]);
                        Console.WriteLine("kind: {0}, value: {1}, number: {2}", record.Kind, record.Value, record.Number);
                    }
                    break;
                case "cursor":
                    using (var cursor = new NativeCursor())
                    {
                        cursor.Number = int.Parse(args[1]);
                        Console.WriteLine("cursor number: {0}", cursor.Number);
                    }
                    break;
                case "layer":
                    using (var layer = new NativeLayer())
                    {
                        layer.Mode = (NativeLayer.LayerMode)Enum.Parse(typeof(NativeLayer.LayerMode), args[1]);
                        Console.WriteLine("layer mode: {0}", layer.Mode);
                    }
                    break;
                case "kind":
                    using (var kind = new NativeKind())
                    {
                        kind.Kind = (NativeKind.NativeKindValue)Enum.Parse(typeof(NativeKind.NativeKindValue), args[1]);
                        Console.WriteLine("kind: {0}", kind.Kind);
                    }
                    break;
                case "count":
                    using (var counter = new NativeCounter())
                        Console.WriteLine("count of a new payload: {0}", counter.GetCount());
                    break;
                case "vertices":
                    using (var set = new NativeVertexSet())
                    {
                        // Each "X,Y" argument is split on the comma before parsing, and an
                        // argument without a comma throws; the list is assigned whole to Vertices
                        // and then read back.
                        set.Vertices = args.Skip(1).Select(v => v.Split(',')).Select(v => new Vertex(double.Parse(v[0]), double.Parse(v[1]))).ToList();
                        Console.WriteLine("{0} vertices: {1}", set.Vertices.Count, string.Join(" ", set.Vertices));
                    }
                    break;
                case "label":
                    using (var label = new ReceivedLabel(args[1]))
                        Console.WriteLine("label text: {0}", label.Text);
                    break;
                case "bytes":
                    // The argument is UTF-8 encoded, so "é" becomes the two bytes C3-A9.
                    Bytes(Encoding.UTF8.GetBytes(args[1]));
                    break;
                default:
                    Console.WriteLine(Jobs);
                    break;
            }
        }

        /// <summary>Copies the bytes to a native buffer and back.</summary>
        private static unsafe void Bytes(byte[] bytes)
        {
            byte* native = ByteMarshal.ToNativeBytes(bytes);
            // Copies the same number of bytes back; the native buffer is freed before the result
            // is printed.
            byte[] back = ByteMarshal.ToManagedBytes(native, bytes.Length);
            Crt.free(native);
            Console.WriteLine("{0} bytes: {1} ({2})", back.Length, BitConverter.ToString(back), Encoding.UTF8.GetString(back));
        }

        /// <summary>A label payload as Editor3D's side fills it: its std::string copied in.</summary>
        private sealed unsafe class ReceivedLabel : NativeLabel
        {
            /// <summary>
            /// The base NativeLabel constructor runs first and sets nativeHandle; the text is
            /// assigned to the string value 4 bytes past the handle's start.
            /// </summary>
            public ReceivedLabel(string text)
            {
                void* received = StdString.New(text);
                NativeStringValue.Assign((NativeStringValue*)((byte*)this.nativeHandle + 4), (NativeStringValue*)received);
                // The temporary std::string is deleted once Assign has returned.
                StdString.Delete(received);
            }
        }
    }
}
