/*
 * Builds ASCII column formats from the command line and prints them through both their managed
 * properties and the native block behind them. Run picks a job from args[0]. Predefined asks
 * FormatFactory for a ready-made format. Define starts an empty AsciiFormat, adds a [Skip]
 * category, then adds or removes one column per argument. Both end in Print, which shows each
 * format twice: once through AsciiFormat members and once by walking its native field array.
 */
using System;
using System.Linq;
using Solbetec.Formats.ASCII;
using ValueType = Solbetec.Formats.ASCII.ValueType;

namespace Examples
{
    /// <summary>011_part (Solbetec.Formats): mono examples/bin/Examples.exe 011 JOB [inputs].</summary>
    public static class Example011
    {
        public static void Run(string[] args)
        {
            // An empty argument list falls through to the usage text. Predefined and define each
            // need args[1] and args[2], and Enum.Parse throws ArgumentException for a name that is
            // not a member of its enum.
            switch (args.Length > 0 ? args[0] : "")
            {
                case "predefined":
                    Predefined(args[1], (FormatFactory.FormatKind)Enum.Parse(typeof(FormatFactory.FormatKind), args[2]));
                    break;
                case "define":
                    Define(args[1], (Delimiter)Enum.Parse(typeof(Delimiter), args[2]), args.Skip(3).ToArray());
                    break;
                default:
                    Console.WriteLine("jobs: predefined Enhanced|MeanHeight|Time|Extended KIND");
                    Console.WriteLine("      define DESCRIPTION DELIMITER NAME:VALUETYPE:FORMAT[:POSITION]|-ID...");
                    break;
            }
        }

        /// <summary>Builds a predefined format and prints it.</summary>
        private static void Predefined(string factory, FormatFactory.FormatKind kind)
        {
            // Any factory name other than Enhanced, MeanHeight or Time selects the extended
            // format, a misspelled name included.
            AsciiFormat format =
                factory == "Enhanced" ? FormatFactory.CreateEnhancedFormat(kind) :
                factory == "MeanHeight" ? FormatFactory.CreateMeanHeightFormat(kind) :
                factory == "Time" ? FormatFactory.CreateTimeFormat(kind) :
                FormatFactory.CreateExtendedFormat(kind);
            Print(format);
        }

        /// <summary>
        /// Defines a format: each NAME:VALUETYPE:FORMAT[:POSITION] adds a category and a column of
        /// it (inserted at POSITION when given); the columns get ids 1, 2, ... in order. -ID
        /// removes the column with that id.
        /// </summary>
        private static void Define(string description, Delimiter delimiter, string[] columns)
        {
            var format = new AsciiFormat();
            format.Description = description;
            format.SeparationCharacter = delimiter;
            // Category 0 is taken by [Skip], so with one category per column the id set from
            // Categories.Count - 1 gives the first column 1, the second 2, and so on.
            format.AddCategory(0, "[Skip]", ValueType.Skip);
            foreach (string column in columns)
            {
                if (column.StartsWith("-"))
                {
                    var removed = new FormatField();
                    // A new field with only its id set stands for the column to remove, so -2
                    // targets the column with id 2. The HasField result printed next shows whether
                    // the format still reports it.
                    removed.Id = int.Parse(column.Substring(1));
                    format.RemoveField(removed);
                    Console.WriteLine("removed {0}; has it: {1}", removed, format.HasField(removed));
                    continue;
                }
                // The parts are positional, so a name containing ':' shifts every later part. A
                // fourth part, when present, is the insert position.
                string[] parts = column.Split(':');
                format.AddField(parts[0], (ValueType)Enum.Parse(typeof(ValueType), parts[1]));
                var field = new FormatField();
                field.Id = format.Categories.Count - 1;
                // The new field is linked to the category just appended and takes its value type
                // before it joins the format.
                format.SetCategory(field, format.Categories.Last());
                field.CategoryValueType = format.Categories.Last().ValueType;
                field.Format = (FieldFormat)Enum.Parse(typeof(FieldFormat), parts[2]);
                if (parts.Length > 3)
                    format.InsertField(field, int.Parse(parts[3]));
                else
                    format.AddField(field);
                Console.WriteLine("{0}: category {1} ({2}), position {3}", field, field.CategoryIndex, format.Categories.Last(), format.GetFieldPosition(field));
            }
            Print(format);
        }

        private static unsafe void Print(AsciiFormat format)
        {
            Console.WriteLine("\"{0}\"  read-only: {1}  delimited: {2} ({3}, code {4})  terminator: {5} (code {6})",
                format, format.ReadOnly, format.Delimited, format.SeparationCharacter, format.SeparationCharacterCode, format.TerminationCharacter, format.TerminationCharacterCode);
            Console.WriteLine("categories: {0}", string.Join(", ", format.Categories.Select(c => c.Id + " " + c.Name + (c.IsNumeric ? "" : " (" + c.ValueType + ")"))));
            // The columns as a native reader of the format sees them: 72-byte fields from +0 to +4.
            byte* native = (byte*)format.GetNative();
            // The start and end addresses are stored as 32-bit ints at +0 and +4. Each field keeps
            // its category index, value type and format as ints at +12, +16 and +20, and its scale
            // as a double at +64.
            for (byte* field = (byte*)*(int*)native; field < (byte*)*(int*)(native + 4); field += 72)
                Console.WriteLine("column: category {0}, {1}, {2}, scale {3}", *(int*)(field + 12), (ValueType)(*(int*)(field + 16)), (FieldFormat)(*(int*)(field + 20)), *(double*)(field + 64));
        }
    }
}
