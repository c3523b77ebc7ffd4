/*
 * Exercises wrapper types that sit on native blocks, building those blocks by hand and printing
 * what the wrappers report. Run picks the job. Resource fills a data block field by field and
 * hands it to NativeResource. Range sets a pair through PointerHolder and reads it back. Object
 * and holder create and dispose managed wrappers, and string copies a native string into a stack
 * buffer.
 */
extern alias p013;
using System;
using System.Globalization;
using DerivedNativeObject = p013::DerivedNativeObject;
using LabelKind = p013::LabelKind;
using NativeBuffer = p013::NativeBuffer;
using NativeResource = p013::NativeResource;
using NativeResourceData = p013::fn7;
using NativeRange = p013::foo;
using PointerHolder = p013::PointerHolder;
using ResourceHolder = p013::ResourceHolder;
using ResourceLabel = p013::ResourceLabel;
using ResourceMode = p013::ResourceMode;

namespace Examples
{
    /// <summary>013_part: mono examples/bin/Examples.exe 013 JOB [inputs].</summary>
    public static class Example013
    {
        public static void Run(string[] args)
        {
            switch (args.Length > 0 ? args[0] : "")
            {
                case "resource":
                    // VALUE is parsed with invariant culture, so it takes a dot as the decimal
                    // point. STATES is optional and defaults to empty, which leaves every flag at
                    // 0.
                    Resource(int.Parse(args[1]), double.Parse(args[2], CultureInfo.InvariantCulture), args[3], args.Length > 4 ? args[4] : "");
                    break;
                case "range":
                    Range(int.Parse(args[1]), int.Parse(args[2]));
                    break;
                case "object":
                    var derived = new DerivedNativeObject();
                    derived.Dispose();
                    Console.WriteLine("disposed; native pointer null: {0}", Pointer(derived));
                    break;
                case "holder":
                    var holder = new ResourceHolder { Index = int.Parse(args[1]), Mode = (ResourceMode)Enum.Parse(typeof(ResourceMode), args[2]) };
                    // The label reuses the holder's index as its id, so both lines print the same
                    // number.
                    var label = new ResourceLabel { Id = holder.Index, Text = args[3], Kind = (LabelKind)Enum.Parse(typeof(LabelKind), args[4]) };
                    Console.WriteLine("holder {0} {1}, data {2}; label {3} \"{4}\" {5}", holder.Index, holder.Mode,
                        holder.Data == null ? "none" : "set", label.Id, label.Text, label.Kind);
                    holder.Dispose();
                    label.Dispose();
                    break;
                case "string":
                    CopyString(args[1]);
                    break;
                default:
                    Console.WriteLine("jobs: resource NUMBER VALUE TEXT [STATES: any of valid,open,enabled,visible,ready,flag]");
                    Console.WriteLine("      range FIRST SECOND | object | holder INDEX MODE TEXT KIND | string TEXT");
                    break;
            }
        }

        private static unsafe bool Pointer(DerivedNativeObject derived)
        {
            return derived.NativePointer == null;
        }

        /// <summary>Hands a native resource in these states to NativeResource and reads it back.</summary>
        private static unsafe void Resource(int number, double value, string text, string states)
        {
            // Text is prepared with Tidy before Set is called on it, ahead of the numeric fields.
            // This method does not free the block; it passes it to NativeResource, whose disposal
            // ends the using block.
            var data = (NativeResourceData*)Crt.operator_new((uint)sizeof(NativeResourceData));
            StdString.Tidy(&data->Text, false, 0);
            StdString.Set(&data->Text, text);
            data->Number = number;
            data->Value = value;
            // A state is 1 only when its name appears exactly among the comma-separated states.
            // For example, open,ready sets Open and Ready and leaves the other four at 0, and an
            // empty list splits into one empty name that matches none.
            Func<string, byte> state = name => (byte)(Array.IndexOf(states.Split(','), name) >= 0 ? 1 : 0);
            data->Valid = state("valid");
            data->Open = state("open");
            data->Enabled = state("enabled");
            data->Visible = state("visible");
            data->Ready = state("ready");
            data->Flag = state("flag");
            using (var resource = new NativeResource(data))
            {
                Console.WriteLine("number {0}, value {1}, text \"{2}\"", resource.Number, resource.Value.ToString(CultureInfo.InvariantCulture), resource.Text);
                Console.WriteLine("valid {0}, open {1}, enabled {2}, visible {3}, ready {4}, flag {5}",
                    resource.IsValid, resource.IsOpen, resource.IsEnabled, resource.IsVisible, resource.IsReady, resource.IsFlagSet);
            }
        }

        private static unsafe void Range(int first, int second)
        {
            var range = (NativeRange*)Crt.operator_new((uint)sizeof(NativeRange));
            // First and Second are read through the holder's NativePointer, not the local pointer,
            // and inside the using block so the holder is still alive.
            using (var holder = new PointerHolder(range))
            {
                holder.SetRange(first, second);
                Console.WriteLine("native range: {0}..{1}", holder.NativePointer->First, holder.NativePointer->Second);
            }
        }

        /// <summary>Copies a native std::string into another and frees both.</summary>
        private static unsafe void CopyString(string text)
        {
            void* source = StdString.New(text);
            var copy = new NativeBuffer();
            // The copy is a stack value, so it is only Reset, while source came from StdString.New
            // and goes back through StdString.Delete. The copy is read and reset before the source
            // is deleted.
            NativeBuffer.Initialize(&copy, (NativeBuffer*)source);
            Console.WriteLine("copy: \"{0}\" ({1} characters)", StdString.Get(&copy), StdString.Length(&copy));
            NativeBuffer.Reset(&copy);
            StdString.Delete(source);
        }
    }
}
