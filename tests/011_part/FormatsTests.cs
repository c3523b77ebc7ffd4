/*
 * Checks the ASCII format model: a FormatField's properties and its format normalization, edits to
 * an AsciiFormat's delimiters, categories and field order, the factory-built formats, and which
 * value types count as numeric. Most checks go through public properties. The Columns helper reads
 * the native block behind a format directly, so the factory checks can see which category each
 * column uses without a managed accessor.
 */
using System.Linq;
using Solbetec.Formats.ASCII;
using Xunit;
using ValueType = Solbetec.Formats.ASCII.ValueType;

namespace Tests.Part011
{
    public class FormatsTests
    {
        /// <summary>The category ids of the format's columns, as the native format holds them.</summary>
        private static unsafe int[] Columns(AsciiFormat format)
        {
            byte* native = (byte*)format.GetNative();
            // The native block starts with two 32-bit words, read as the start and end addresses
            // of an array of 72-byte entries. Their difference divided by 72 is the column count,
            // so a gap of 216 bytes gives 3 columns.
            int count = (*(int*)(native + 4) - *(int*)native) / 72;
            // Each entry's category id is the int at byte 12, reached through the start address
            // held in the first word.
            return Enumerable.Range(0, count).Select(i => *(int*)((byte*)*(int*)native + i * 72 + 12)).ToArray();
        }

        [Fact]
        public void FieldDescribesAColumn()
        {
            var field = new FormatField();
            // A new field already has a scale factor of 1 before any setter runs.
            Assert.Equal(1.0, field.ScaleFactor);
            field.Id = 3;
            field.CategoryIndex = 7;
            field.CategoryValueType = ValueType.Latitude;
            field.Format = (FieldFormat)12;
            field.Start = 4;
            field.End = 9;
            field.Length = 6;
            field.ScaleFactor = -1;
            // Only Format is expected to change here, from 12 to 156. Every other value comes back
            // as set, including the negative scale factor, and ToString gives "Field " followed by
            // the Id.
            field.NormalizeFormat();
            Assert.Equal(new object[] { 3, 7, ValueType.Latitude, (FieldFormat)156, 4, 9, 6, -1.0, "Field 3" },
                new object[] { field.Id, field.CategoryIndex, field.CategoryValueType, field.Format, field.Start, field.End, field.Length, field.ScaleFactor, field.ToString() });
            field.Dispose();
        }

        [Fact]
        public void FormatIsDefinedAndEdited()
        {
            var format = new AsciiFormat();
            format.Description = "A description longer than fifteen characters";
            // The code is set before the delimiter kind is switched to Other, and the assertions
            // below expect the code to be kept, with Delimited true.
            format.SeparationCharacterCode = 124;
            format.SeparationCharacter = Delimiter.Other;
            format.TerminationCharacter = Terminator.CarriageReturn;
            // Only the last terminator assigned is expected to remain.
            format.TerminationCharacter = Terminator.NewLine;
            Assert.Equal("A description longer than fifteen characters", format.ToString());
            Assert.Equal(new object[] { Delimiter.Other, 124, true, Terminator.NewLine },
                new object[] { format.SeparationCharacter, format.SeparationCharacterCode, format.Delimited, format.TerminationCharacter });

            format.AddCategory(0, "[Skip]", ValueType.Skip);
            format.AddCategory(5, "Easting", ValueType.Double);
            // AddField with a name and a type also adds a category. The test expects that category
            // to get id 6, one above the largest id given so far, 5.
            format.AddField("Depth", ValueType.Double);
            Assert.Equal(6, format.Categories.Last().Id);

            var fields = Enumerable.Range(1, 3).Select(id => new FormatField { Id = id }).ToArray();
            format.AddField(fields[0]);
            format.AddField(fields[1]);
            // Inserting at 0 returns the position used and moves the two fields already added down
            // by one, giving positions 1, 2 and 0.
            Assert.Equal(0, format.InsertField(fields[2], 0));
            Assert.Equal(new[] { 1, 2, 0 }, fields.Select(format.GetFieldPosition));
            // A fresh field with only Id 1 set still removes fields[0], so removal matches on Id
            // rather than on the instance. The order [3, 1, 2] becomes [3, 2], which leaves
            // fields[1] at position 1.
            format.RemoveField(new FormatField { Id = 1 });
            Assert.Equal(0, format.HasField(fields[0]));
            Assert.Equal(1, format.GetFieldPosition(fields[1]));
            format.Dispose();
        }

        [Fact]
        public void SetCategoryGivesTheCategoryIdAsTheFactoriesDo()
        {
            AsciiFormat format = FormatFactory.CreateEnhancedFormat(FormatFactory.FormatKind.NewPointFormat);
            Category quality = format.Categories.Single(c => c.Name == "Quality");
            var field = new FormatField();
            // In the new-point format, Quality is expected to map to index 9.
            format.SetCategory(field, quality);
            Assert.Equal(9, field.CategoryIndex);
            // A category the format does not hold leaves the field's index as it was.
            format.SetCategory(field, new Category(2, "Elsewhere", ValueType.Double));
            Assert.Equal(9, field.CategoryIndex);
        }

        [Fact]
        public void FactoriesBuildThePredefinedFormats()
        {
            AsciiFormat enh = FormatFactory.CreateExtendedFormat(FormatFactory.FormatKind.CommaDelimitedEnh);
            // The extended comma-delimited format is read-only and holds 26 categories, although
            // only three of them are in its columns.
            Assert.Equal(new object[] { "E N H (Comma delimited) *", Delimiter.Comma, true, 26 },
                new object[] { enh.Description, enh.SeparationCharacter, enh.ReadOnly, enh.Categories.Count });
            Assert.Equal(new[] { 1, 2, 3 }, Columns(enh));

            AsciiFormat time = FormatFactory.CreateTimeFormat(FormatFactory.FormatKind.Reserved6);
            Assert.Equal(new[] { 1, 5, 6, 7 }, Columns(time));
            // Filtering the categories by column id keeps the categories' own order, and the test
            // expects that order to be Time, Latitude, Longitude, Height.
            Assert.True(time.Categories.Where(c => Columns(time).Contains(c.Id)).Select(c => c.Name).SequenceEqual(new[] { "Time", "Latitude", "Longitude", "Height" }));

            AsciiFormat edit = FormatFactory.CreateMeanHeightFormat(FormatFactory.FormatKind.NewPointFormat);
            // The mean-height factory gives an editable format with no columns yet.
            Assert.Equal(new object[] { "New Point Format", false, 0 }, new object[] { edit.Description, edit.ReadOnly, Columns(edit).Length });
        }

        [Fact]
        public void OnlyDoubleAndIntegerCategoriesAreNumeric()
        {
            // Only Double and Integer count as numeric. Latitude and Time do not.
            Assert.Equal(new[] { false, true, true, false, false, false },
                new[] { ValueType.Skip, ValueType.Double, ValueType.Integer, ValueType.Latitude, ValueType.Time, ValueType.String }.Select(t => new Category(0, "", t).IsNumeric));
        }
    }
}
