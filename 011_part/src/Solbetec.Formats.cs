/*
 * Wraps native memory blocks that describe ASCII record layouts and builds preset layouts from
 * them. FormatField owns a 72-byte native field record and reads or writes its values at fixed
 * byte offsets. AsciiFormat does the same for a native format record and passes field add, insert,
 * remove and lookup calls to NativeMethods, either with a field's handle or with its Id. Category
 * is a plain managed id, name and value-type triple. Each FormatFactory method sets the shared
 * settings, registers its category ids, then switches on FormatKind to set the description and
 * delimiter and to add fields whose CategoryIndex matches those ids.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Solbetec.Formats.ASCII;

public partial class FormatField : System.IDisposable
{
    /// <summary>
    /// Points at the native field record that the constructor allocates and builds. It is null if
    /// the allocation returned null. Every property reads or writes this block at a fixed offset:
    /// Id at 8, CategoryIndex at 12, CategoryValueType at 16, Format at 20, Start/End/Length at
    /// 48/52/56, and ScaleFactor as a double at 64.
    /// </summary>
    private unsafe NativeFieldData* field_;

    /// <summary>
    /// Allocates and builds the record in two steps, so a failure in the second step can give back
    /// the memory from the first.
    /// </summary>
    public unsafe FormatField()
    {
        // The 72 bytes cover the furthest slot used, the 8-byte double at offset 64 (64 + 8 = 72).
        NativeFieldData* memory = (NativeFieldData*)NativeMethods.Allocate(72u);
        bool constructed = false;
        NativeFieldData* field;
        // If ConstructField throws, the flag is still false and the finally block frees the raw
        // memory.
        try
        {
            if (memory != null)
            {
                field = NativeMethods.ConstructField(memory);
            }
            else
            {
                field = null;
            }
            // The flag is set only once construction has finished or been skipped. From then on
            // the memory belongs to the field record and must not be freed here.
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                NativeMethods.Deallocate(memory);
            }
        }
        // Stored after the try block, so field_ is assigned only when no exception escaped.
        field_ = field;
    }

    /// <summary>
    /// The same offset-8 slot is read by ToString and is the key that AsciiFormat uses in
    /// RemoveField, HasField and GetFieldPosition.
    /// </summary>
    public unsafe int Id { get { return *(int*)((byte*)field_ + 8); } set { *(int*)((byte*)field_ + 8) = value; } }
    /// <summary>
    /// The enum is stored as a raw int at offset 20. NormalizeFormat rewrites this same slot.
    /// </summary>
    public unsafe FieldFormat Format { get { return (FieldFormat)(*(int*)((byte*)field_ + 20)); } set { *(int*)((byte*)field_ + 20) = (int)value; } }
    public string FormatString { get { return string.Empty; } set { } }
    public unsafe int Start { get { return *(int*)((byte*)field_ + 48); } set { *(int*)((byte*)field_ + 48) = value; } }
    public unsafe int End { get { return *(int*)((byte*)field_ + 52); } set { *(int*)((byte*)field_ + 52) = value; } }
    public unsafe int Length { get { return *(int*)((byte*)field_ + 56); } set { *(int*)((byte*)field_ + 56) = value; } }
    /// <summary>
    /// Holds the Id of a Category in the owning format, not a position in its Categories list. In
    /// the factories, 1 matches the category registered with id 1.
    /// </summary>
    public unsafe int CategoryIndex { get { return *(int*)((byte*)field_ + 12); } set { *(int*)((byte*)field_ + 12) = value; } }
    /// <summary>
    /// The enum is stored as a raw int at offset 16. The factories set it to the same ValueType as
    /// the category named by CategoryIndex.
    /// </summary>
    public unsafe ValueType CategoryValueType { get { return (ValueType)(*(int*)((byte*)field_ + 16)); } set { *(int*)((byte*)field_ + 16) = (int)value; } }
    /// <summary>
    /// The double lives at offset 64, the last 8 bytes of the 72-byte block. CreateTimeFormat sets
    /// it to -1.0 for its depth field.
    /// </summary>
    public unsafe double ScaleFactor { get { return *(double*)((byte*)field_ + 64); } set { *(double*)((byte*)field_ + 64) = value; } }

    public unsafe override string ToString()
    {
        // Reads the Id slot directly, so a field with Id 5 prints as "Field 5".
        int id = *(int*)((byte*)field_ + 8);
        return string.Format("Field {0}", id);
    }

    /// <summary>
    /// This raw pointer is what AsciiFormat.AddField and InsertField pass to the native side.
    /// </summary>
    public unsafe NativeFieldData* GetHandle()
    {
        return field_;
    }

    public unsafe void Free()
    {
        // Passes the record to the native delete call. It does not go through Dispose or
        // ReleaseCore.
        NativeMethods.DeleteField(field_);
    }

    /// <summary>
    /// Rewrites four raw Format codes in place: 12 becomes 156, 13 becomes 157, 14 becomes 151 and
    /// 15 becomes 152. Any other code is left as it is.
    /// </summary>
    public unsafe void NormalizeFormat()
    {
        int* ptr = (int*)((byte*)field_ + 20);

        switch (*ptr)
        {
            case 12:
                *ptr = 156;
                break;
            case 13:
                *ptr = 157;
                break;
            case 14:
                *ptr = 151;
                break;
            case 15:
                *ptr = 152;
                break;
        }
    }

    /// <summary>
    /// Calls ReleaseNative whether disposing is true or false, so the native release runs in both
    /// cases.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected virtual void ReleaseCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        ReleaseNative();
    }

    public void Dispose()
    {
        // Releases first and then calls SuppressFinalize, so the garbage collector does not
        // finalize an object that has already been released.
        ReleaseCore(true);
        System.GC.SuppressFinalize(this);
    }
}

/// <summary>
/// A fixed 24-byte native string slot. AsciiFormat keeps one of these at offset 36 of its record
/// for Description.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 24)]
[UnsafeValueType]
[NativeCppClass]
public struct NativeString
{
    /// <summary>
    /// Zeroes the ints at offsets 16 and 20, tidies the target with false, then assigns from
    /// source. The call passes 0 and uint.MaxValue as its last two arguments.
    /// </summary>
    public static unsafe void CopyFrom(NativeString* target, NativeString* source)
    {
        *(int*)((byte*)target + 16) = 0;
        *(int*)((byte*)target + 20) = 0;
        NativeMethods.TidyString(target, false, 0u);
        NativeMethods.AssignString(target, source, 0u, uint.MaxValue);
    }

    /// <summary>
    /// Same tidy call as in CopyFrom, but with true, which is what separates a release from the
    /// reset step before a copy.
    /// </summary>
    public static unsafe void Release(NativeString* target)
    {
        NativeMethods.TidyString(target, true, 0u);
    }
}

/// <summary>
/// Base for AsciiFormat. It supplies Dispose, which goes through the virtual ReleaseCore, so a
/// subclass only overrides ReleaseCore.
/// </summary>
public class ResourceBase : System.IDisposable
{
    public ResourceBase()
    {
    }

    /// <summary>
    /// Returns true for any list, including an empty one, unless a subclass overrides it.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public virtual bool Validate(List<int> values)
    {
        return true;
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void ReleaseCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
    }

    public void Dispose()
    {
        ReleaseCore(true);
        System.GC.SuppressFinalize(this);
    }
}

/// <summary>
/// A purely managed record with no native memory behind it. Its Id is the value a FormatField
/// stores in CategoryIndex.
/// </summary>
public class Category : System.IDisposable
{
    private int id_;
    private string name_;
    private ValueType valueType_;

    public Category(int id, string name, ValueType valueType)
    {
        id_ = id;
        name_ = name;
        valueType_ = valueType;
    }

    #region  Properties

    public int Id { get { return id_; } set { id_ = value; } }

    public string Name { get { return name_; } set { name_ = value; } }

    public ValueType ValueType { get { return valueType_; } set { valueType_ = value; } }

    /// <summary>
    /// True only for Double and Integer. Latitude, Longitude, Time, Date, Skip, String and Color
    /// all give false.
    /// </summary>
    public bool IsNumeric
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            int num;
            ValueType num2 = valueType_;
            if (num2 != ValueType.Double && num2 != ValueType.Integer)
            {
                num = 0;
            }
            else
            {
                num = 1;
            }
            return (num != 0);
        }
    }

    #endregion

    /// <summary>
    /// Returns the name, so lists of categories show their display names. It returns null if the
    /// category was built with a null name.
    /// </summary>
    public override string ToString()
    {
        return name_;
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void ReleaseCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
    }

    public void Dispose()
    {
        ReleaseCore(true);
        System.GC.SuppressFinalize(this);
    }
}

public partial class AsciiFormat : ResourceBase
{
    /// <summary>
    /// Points at the native format record. Header is at 68, ReadOnly is a byte at 32, Description
    /// is a 24-byte NativeString at 36, the delimiter code is at 60, the terminator code at 64, and
    /// StartRow/EndRow are at 72/76.
    /// </summary>
    private unsafe NativeFormatData* format_;

    #region  Categories

    /// <summary>
    /// Despite its name, this adds a category, not a field. The new category's id is the int read
    /// from offset 12 of the native format record.
    /// </summary>
    public unsafe void AddField(string name, ValueType type)
    {
        this.AddCategory(*(int*)((byte*)format_ + 12), name, type);
    }

    /// <summary>
    /// Passes the field's native handle, so the field's properties should be set before this call,
    /// as the factories do.
    /// </summary>
    public unsafe void AddField(FormatField field)
    {
        NativeMethods.AddField(format_, field.GetHandle());
    }

    /// <summary>
    /// Returns whatever int the native insert reports for the given location.
    /// </summary>
    public unsafe int InsertField(FormatField field, int insertLocation)
    {
        return NativeMethods.InsertField(format_, field.GetHandle(), insertLocation);
    }

    /// <summary>
    /// Matches by Id, not by handle, so any field with the same Id in the format is the one
    /// removed.
    /// </summary>
    public unsafe void RemoveField(FormatField field)
    {
        NativeMethods.RemoveField(format_, field.Id);
    }

    public FormatField GetField(int id)
    {
        return null;
    }

    /// <summary>
    /// Also looked up by Id, so two FormatField objects with equal Ids give the same position.
    /// </summary>
    public unsafe int GetFieldPosition(FormatField field)
    {
        return NativeMethods.GetFieldPosition(format_, field.Id);
    }

    public unsafe int HasField(FormatField field)
    {
        return NativeMethods.HasField(format_, field.Id);
    }

    /// <summary>
    /// CategoryIndex is set to the category's Id, the number the factories give it. If the
    /// category is not in the list, the field is left unchanged.
    /// </summary>
    public void SetCategory(FormatField field, Category category)
    {
        // Category does not override Equals, so Contains compares references. A separate Category
        // with the same Id and name does not count as being in the list.
        if (Categories.Contains(category))
        {
            field.CategoryIndex = category.Id;
        }
    }

    #endregion

    #region  Properties

    /// <summary>
    /// Stored as a raw int at offset 68 and cast to HeaderType with no range check.
    /// </summary>
    public unsafe HeaderType Header { get { return (HeaderType)(*(int*)((byte*)format_ + 68)); } set { *(int*)((byte*)format_ + 68) = (int)value; } }

    public unsafe string Description
    {
        // Offset 36 plus the 24-byte NativeString ends at 60, exactly where the delimiter code
        // starts.
        get { return StringMarshal.ToManaged((NativeString*)((byte*)format_ + 36)); }
        set { StringMarshal.ToNative(value, (NativeString*)((byte*)format_ + 36)); }
    }

    /// <summary>
    /// True for any positive code. A code of 0 (None) or a negative code counts as not delimited.
    /// </summary>
    public unsafe bool Delimited { [return: MarshalAs(UnmanagedType.U1)] get { return *(int*)((byte*)format_ + 60) > 0; } }
    /// <summary>
    /// Gives direct access to the raw character code. It is the only way to store a delimiter that
    /// the enum setter below does not cover.
    /// </summary>
    public unsafe int SeparationCharacterCode { get { return *(int*)((byte*)format_ + 60); } set { *(int*)((byte*)format_ + 60) = value; } }
    public unsafe Delimiter SeparationCharacter
    {
        get
        {
            // Decodes the character code: 9 is Tab, 32 is Space, 44 is Comma and 59 is Semicolon.
            // Any other nonzero code, such as 124, reads back as Other.
            switch (*(int*)((byte*)format_ + 60))
            {
                case 0:
                    return Delimiter.None;
                case 9:
                    return Delimiter.Tab;
                case 32:
                    return Delimiter.Space;
                case 44:
                    return Delimiter.Comma;
                case 59:
                    return Delimiter.Semicolon;
                default:
                    return Delimiter.Other;
            }
        }
        set
        {
            // Delimiter.Other and any value not listed leave the stored code unchanged. To set a
            // custom delimiter, write SeparationCharacterCode instead.
            switch (value)
            {
                case Delimiter.None:
                    *(int*)((byte*)format_ + 60) = 0;
                    break;
                case Delimiter.Tab:
                    *(int*)((byte*)format_ + 60) = 9;
                    break;
                case Delimiter.Space:
                    *(int*)((byte*)format_ + 60) = 32;
                    break;
                case Delimiter.Comma:
                    *(int*)((byte*)format_ + 60) = 44;
                    break;
                case Delimiter.Semicolon:
                    *(int*)((byte*)format_ + 60) = 59;
                    break;
            }
        }
    }

    public unsafe int TerminationCharacterCode { get { return *(int*)((byte*)format_ + 64); } set { *(int*)((byte*)format_ + 64) = value; } }
    public unsafe Terminator TerminationCharacter
    {
        // Only code 13 reads as CarriageReturn. Every other code, including 0 and 10, reads as
        // NewLine.
        get { return (*(int*)((byte*)format_ + 64) == 13) ? Terminator.CarriageReturn : Terminator.NewLine; }
        set
        {
            // CarriageReturn writes code 13. NewLine writes code 10.
            if (value == Terminator.CarriageReturn)
            {
                *(int*)((byte*)format_ + 64) = 13;
            }
            else if (value == Terminator.NewLine)
            {
                *(int*)((byte*)format_ + 64) = 10;
            }
        }
    }

    public unsafe int StartRow { get { return *(int*)((byte*)format_ + 72); } set { *(int*)((byte*)format_ + 72) = value; } }
    public unsafe int EndRow { get { return *(int*)((byte*)format_ + 76); } set { *(int*)((byte*)format_ + 76) = value; } }
    /// <summary>
    /// Reads any nonzero byte as true, and writes the value back as a one-byte bool at the same
    /// offset.
    /// </summary>
    public unsafe bool ReadOnly { [return: MarshalAs(UnmanagedType.U1)] get { return *(byte*)((byte*)format_ + 32) != 0; } [param: MarshalAs(UnmanagedType.U1)] set { *(bool*)((byte*)format_ + 32) = value; } }

    /// <summary>
    /// This property has no setter, so callers change what the list holds, not which list it is.
    /// SetCategory checks this list.
    /// </summary>
    public List<Category> Categories { get; }

    public List<FormatField> Fields { get; }

    #endregion

    public unsafe NativeFormatData* GetNative()
    {
        return format_;
    }

    /// <summary>
    /// Reads the same Description slot at offset 36, so a format shows its description as its name.
    /// </summary>
    public unsafe override string ToString()
    {
        return StringMarshal.ToManaged((NativeString*)((byte*)format_ + 36));
    }

    /// <summary>
    /// Both branches do the same two steps and differ only in the flag passed to the base class.
    /// The try/finally makes sure the base release still runs if ReleaseNative throws.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected override void ReleaseCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            try
            {
                this.ReleaseNative();
            }
            finally
            {
                base.ReleaseCore(true);
            }
        }
        else
        {
            try
            {
                this.ReleaseNative();
            }
            finally
            {
                base.ReleaseCore(false);
            }
        }
    }
}

public partial class StringMarshal
{
    public StringMarshal()
    {
    }
}

[NativeCppClass]
internal struct NativeSlot
{
    public static unsafe void Assign(NativeSlot* target, NativeSlot* source)
    {
    }
}

public class FormatFactory
{
    /// <summary>
    /// Every kind starts read-only with a NewLine terminator and categories 0 to 7 plus 9 (there is
    /// no 8). Kinds 0 to 3 then add their description, delimiter and fields. Any other kind returns
    /// the shared setup with no fields and no description set by this method.
    /// </summary>
    public static AsciiFormat CreateEnhancedFormat(FormatKind asciiFormat)
    {
        AsciiFormat ascii = new AsciiFormat();
        ascii.ReadOnly = true; //set to false if your want to allow changes
        ascii.TerminationCharacter = Terminator.NewLine;			//Terminate with line break

        #region  Add Categories

        // Id 0 is the skip category. Later fields refer to categories only by these ids.
        ascii.AddCategory(0, "[Skip]", ValueType.Skip); //This is for skipping data - do not remove it
        ascii.AddCategory(1, "Easting", ValueType.Double);
        ascii.AddCategory(2, "Northing", ValueType.Double);
        ascii.AddCategory(3, "Height", ValueType.Double);
        ascii.AddCategory(4, "Latitude", ValueType.Latitude);
        ascii.AddCategory(5, "Longitude", ValueType.Longitude);
        ascii.AddCategory(6, "Time", ValueType.Time);
        ascii.AddCategory(7, "Date", ValueType.Date);
        ascii.AddCategory(9, "Quality", ValueType.Integer);

        #endregion

        switch (asciiFormat)
        {
            case FormatKind.NewPointFormat:
                {
                    // This case adds no fields. It unlocks editing, so a user can define the
                    // columns.
                    ascii.Description = "New Point Format";
                    ascii.SeparationCharacter = Delimiter.Space;
                    ascii.ReadOnly = false; //This is the only format that should support editing
                    break;
                }
            case FormatKind.CommaSeparated:
                {
                    // These columns go in order Easting, Northing, Height. Their CategoryIndex
                    // values 1, 2 and 3 match the ids registered above.
                    ascii.Description = "ENH Comma Separated *"; //This will be read only...
                    ascii.SeparationCharacter = Delimiter.Comma;

                    #region  Add Fields

                    // Each field is fully set up before AddField hands its handle to the native
                    // format.
                    FormatField easting = new FormatField();
                    easting.CategoryIndex = 1; //Easting
                    easting.CategoryValueType = ValueType.Double; //Double
                    easting.Format = FieldFormat.DoubleDec2; //Double

                    FormatField northing = new FormatField();
                    northing.CategoryIndex = 2; //Northing
                    northing.CategoryValueType = ValueType.Double; //Double
                    northing.Format = FieldFormat.DoubleDec2; //Double

                    FormatField height = new FormatField();
                    height.CategoryIndex = 3; //Height
                    height.CategoryValueType = ValueType.Double; //Double
                    height.Format = FieldFormat.DoubleDec2; //Double

                    #endregion

                    #region  Add Fields to Format

                    // The order of the AddField calls sets the column order. For example, a line
                    // would read easting, northing, height.
                    ascii.AddField(easting);
                    ascii.AddField(northing);
                    ascii.AddField(height);

                    #endregion

                    break;
                }
            case FormatKind.SpaceSeparated:
                {
                    // Same three fields as the comma case. Only the description and the delimiter
                    // differ.
                    ascii.Description = "ENH Space Separated *"; //This will be read only...
                    ascii.SeparationCharacter = Delimiter.Space;

                    #region  Add Fields

                    FormatField easting = new FormatField();
                    easting.CategoryIndex = 1; //Easting
                    easting.CategoryValueType = ValueType.Double; //Double
                    easting.Format = FieldFormat.DoubleDec2; //Double

                    FormatField northing = new FormatField();
                    northing.CategoryIndex = 2; //Northing
                    northing.CategoryValueType = ValueType.Double; //Double
                    northing.Format = FieldFormat.DoubleDec2; //Double

                    FormatField height = new FormatField();
                    height.CategoryIndex = 3; //Height
                    height.CategoryValueType = ValueType.Double; //Double
                    height.Format = FieldFormat.DoubleDec2; //Double

                    #endregion

                    #region  Add Fields to Format

                    ascii.AddField(easting);
                    ascii.AddField(northing);
                    ascii.AddField(height);

                    #endregion

                    break;
                }
            case FormatKind.LatLonHeight:
                {
                    // Latitude and longitude use category ids 4 and 5 with GeoDMS. Height reuses
                    // id 3.
                    ascii.Description = "Lat, Lon, Height *"; //This will be read only...
                    ascii.SeparationCharacter = Delimiter.Comma;

                    #region  Add Fields

                    FormatField latitude = new FormatField();
                    latitude.CategoryIndex = 4; //Latitude
                    latitude.CategoryValueType = ValueType.Latitude; //Latitude
                    latitude.Format = FieldFormat.GeoDMS; //GeoDMS

                    FormatField longitude = new FormatField();
                    longitude.CategoryIndex = 5; //Longitude
                    longitude.CategoryValueType = ValueType.Longitude; //Longitude
                    longitude.Format = FieldFormat.GeoDMS; //GeoDMS

                    FormatField geoHeight = new FormatField();
                    geoHeight.CategoryIndex = 3; //Height
                    geoHeight.CategoryValueType = ValueType.Double; //Double
                    geoHeight.Format = FieldFormat.DoubleDec2; //Double

                    #endregion

                    #region  Add Fields to Format

                    ascii.AddField(latitude);
                    ascii.AddField(longitude);
                    ascii.AddField(geoHeight);

                    #endregion

                    break;
                }
        }
        return ascii;
    }

    /// <summary>
    /// Has the same structure as CreateEnhancedFormat, but registers ids 0 to 20 with no gaps,
    /// adding statistics such as StandardDeviation (8), Count (10) and the maximum and minimum
    /// height groups. Only kinds 0 to 3 add settings beyond the shared setup.
    /// </summary>
    public static AsciiFormat CreateMeanHeightFormat(FormatKind format_)
    {
        AsciiFormat ascii = new AsciiFormat();

        #region  Statistical Format

        ascii.ReadOnly = true; //set to false if your want to allow changes
        ascii.TerminationCharacter = Terminator.NewLine;			//Terminate with line break

        #region  Add Categories

        // In this factory, id 0 is named "[None]" rather than "[Skip]", but it keeps
        // ValueType.Skip.
        ascii.AddCategory(0, "[None]", ValueType.Skip); //This is for skipping data - do not remove it
        ascii.AddCategory(1, "Easting", ValueType.Double);
        ascii.AddCategory(2, "Northing", ValueType.Double);
        ascii.AddCategory(3, "Height", ValueType.Double);
        ascii.AddCategory(4, "Latitude", ValueType.Latitude);
        ascii.AddCategory(5, "Longitude", ValueType.Longitude);
        ascii.AddCategory(6, "Time", ValueType.Time);
        ascii.AddCategory(7, "Date", ValueType.Date);
        ascii.AddCategory(8, "StandardDeviation", ValueType.Double);
        ascii.AddCategory(9, "Quality", ValueType.Integer);
        ascii.AddCategory(10, "Count", ValueType.Integer);
        ascii.AddCategory(11, "Easting Maximum Height", ValueType.Double);
        ascii.AddCategory(12, "Northing Maximum Height", ValueType.Double);
        ascii.AddCategory(13, "Latitude Maximum Height", ValueType.Double);
        ascii.AddCategory(14, "Longitude Maximum Height", ValueType.Double);
        ascii.AddCategory(15, "Maximum Height", ValueType.Double);
        ascii.AddCategory(16, "Easting Minimum Height", ValueType.Double);
        ascii.AddCategory(17, "Northing Minimum Height", ValueType.Double);
        ascii.AddCategory(18, "Latitude Minimum Height", ValueType.Double);
        ascii.AddCategory(19, "Longitude Minimum Height", ValueType.Double);
        ascii.AddCategory(20, "Minimum Height", ValueType.Double);

        #endregion

        switch (format_)
        {
            #region Case NewPointFormat
            case FormatKind.NewPointFormat:
                {
                    // As in the other factory, this case adds no fields and sets ReadOnly back to
                    // false.
                    ascii.Description = "New Point Format";
                    ascii.SeparationCharacter = Delimiter.Space;
                    ascii.ReadOnly = false; //This is the only format that should support editing
                    break;
                }
            #endregion

            #region Case CommaSeparated
            case FormatKind.CommaSeparated:
                {
                    ascii.Description = "E, N, Mean Height Comma Separated *"; //This will be read only...
                    ascii.SeparationCharacter = Delimiter.Comma;

                    #region  Add Fields

                    FormatField easting = new FormatField();
                    easting.CategoryIndex = 1; //Easting
                    easting.CategoryValueType = ValueType.Double; //Double
                    easting.Format = FieldFormat.DoubleDec2; //Double

                    FormatField northing = new FormatField();
                    northing.CategoryIndex = 2; //Northing
                    northing.CategoryValueType = ValueType.Double; //Double
                    northing.Format = FieldFormat.DoubleDec2; //Double

                    // The third column refers to category 3, "Height". None of the statistics
                    // categories registered above is used by any preset here.
                    FormatField height = new FormatField();
                    height.CategoryIndex = 3; //Height
                    height.CategoryValueType = ValueType.Double; //Double
                    height.Format = FieldFormat.DoubleDec2; //Double

                    #endregion

                    #region  Add Fields to Format

                    ascii.AddField(easting);
                    ascii.AddField(northing);
                    ascii.AddField(height);

                    #endregion

                    break;
                }
            #endregion

            #region Case SpaceSeparated
            case FormatKind.SpaceSeparated:
                {
                    ascii.Description = "E, N, Mean Height Space Separated *"; //This will be read only...
                    ascii.SeparationCharacter = Delimiter.Space;

                    #region  Add Fields

                    FormatField easting = new FormatField();
                    easting.CategoryIndex = 1; //Easting
                    easting.CategoryValueType = ValueType.Double; //Double
                    easting.Format = FieldFormat.DoubleDec2; //Double

                    FormatField northing = new FormatField();
                    northing.CategoryIndex = 2; //Northing
                    northing.CategoryValueType = ValueType.Double; //Double
                    northing.Format = FieldFormat.DoubleDec2; //Double

                    FormatField height = new FormatField();
                    height.CategoryIndex = 3; //Height
                    height.CategoryValueType = ValueType.Double; //Double
                    height.Format = FieldFormat.DoubleDec2; //Double

                    #endregion

                    #region  Add Fields to Format

                    ascii.AddField(easting);
                    ascii.AddField(northing);
                    ascii.AddField(height);

                    #endregion

                    break;
                }
            #endregion

            #region Case LatLonHeight
            case FormatKind.LatLonHeight:
                {
                    // Latitude and longitude again use ids 4 and 5 with GeoDMS, with height on id
                    // 3.
                    ascii.Description = "Lat, Lon, Mean Height *"; //This will be read only...
                    ascii.SeparationCharacter = Delimiter.Comma;

                    #region  Add Fields

                    FormatField latitude = new FormatField();
                    latitude.CategoryIndex = 4; //Latitude
                    latitude.CategoryValueType = ValueType.Latitude; //Latitude
                    latitude.Format = FieldFormat.GeoDMS; //GeoDMS

                    FormatField longitude = new FormatField();
                    longitude.CategoryIndex = 5; //Longitude
                    longitude.CategoryValueType = ValueType.Longitude; //Longitude
                    longitude.Format = FieldFormat.GeoDMS; //GeoDMS

                    FormatField geoHeight = new FormatField();
                    geoHeight.CategoryIndex = 3; //Height
                    geoHeight.CategoryValueType = ValueType.Double; //Double
                    geoHeight.Format = FieldFormat.DoubleDec2; //Double

                    #endregion

                    #region  Add Fields to Format

                    ascii.AddField(latitude);
                    ascii.AddField(longitude);
                    ascii.AddField(geoHeight);

                    #endregion

                    break;
                }
            #endregion
        }

        #endregion

        return ascii;
    }

    /// <summary>
    /// Sets the space delimiter before the switch, so every kind, including ones that match no
    /// case, gets it. This method handles only kinds 4 to 7.
    /// </summary>
    public static AsciiFormat CreateTimeFormat(FormatKind format_)
    {
        AsciiFormat ascii = new AsciiFormat();

        #region  Text Format

        ascii.ReadOnly = true; //set to false if your want to allow changes
        ascii.TerminationCharacter = Terminator.NewLine;			//Terminate with line break
        ascii.SeparationCharacter = Delimiter.Space;

        #region  Add Categories

        ascii.AddCategory(0, "[Skip]", ValueType.Skip); //This is for skipping data - do not remove it

        // The ids here differ from the other factories: Time is 1, Easting is 3, Latitude is 5 and
        // Height is 7. So in this method, CategoryIndex 3 means Easting, not Height.
        ascii.AddCategory(1, "Time", ValueType.Time);
        ascii.AddCategory(2, "Date", ValueType.Date);
        ascii.AddCategory(3, "Easting", ValueType.Double);
        ascii.AddCategory(4, "Northing", ValueType.Double);
        ascii.AddCategory(5, "Latitude", ValueType.Latitude);
        ascii.AddCategory(6, "Longitude", ValueType.Longitude);
        ascii.AddCategory(7, "Height", ValueType.Double);
        ascii.AddCategory(11, "Heave", ValueType.Double);

        #endregion

        switch (format_)
        {
            case FormatKind.Reserved4:
                {
                    // The editable kind for this factory. It has no fields, and it keeps the space
                    // delimiter set above.
                    ascii.Description = "New Format";
                    ascii.ReadOnly = false; //This is the only format that should support editing
                    break;
                }
            case FormatKind.Reserved5:
                {
                    ascii.Description = "Seconds Since 1970 Grid based with height";
                    #region  Add Fields

                    // Uses id 1, which is Time in this factory, paired with ValueType.Time.
                    FormatField secondsSince1970 = new FormatField();
                    secondsSince1970.CategoryIndex = 1; //time
                    secondsSince1970.CategoryValueType = ValueType.Time; //time
                    secondsSince1970.Format = FieldFormat.TimeSeconds1970; //Seconds Since 1970

                    FormatField eastingM = new FormatField();
                    eastingM.CategoryIndex = 3; //Easting
                    eastingM.CategoryValueType = ValueType.Double; //Double
                    eastingM.Format = FieldFormat.DoubleDec2; //Double (two decimals)	

                    FormatField northingM = new FormatField();
                    northingM.CategoryIndex = 4; //Northing
                    northingM.CategoryValueType = ValueType.Double; //Double
                    northingM.Format = FieldFormat.DoubleDec2; //Double (two decimals)	

                    // Height is id 7 here, where the other factories use 3.
                    FormatField heightM = new FormatField();
                    heightM.CategoryIndex = 7; //Height
                    heightM.CategoryValueType = ValueType.Double; //Double
                    heightM.Format = FieldFormat.DoubleDec2; //Double (two decimals)	

                    #endregion

                    #region  Add Fields to Format

                    ascii.AddField(secondsSince1970);
                    ascii.AddField(eastingM);
                    ascii.AddField(northingM);
                    ascii.AddField(heightM);

                    #endregion
                    break;
                }
            case FormatKind.Reserved6:
                {
                    ascii.Description = "Seconds Since 1970 Geo based with height";
                    #region  Add Fields

                    FormatField secondsSince1970 = new FormatField();
                    secondsSince1970.CategoryIndex = 1; //time
                    secondsSince1970.CategoryValueType = ValueType.Time; //time
                    secondsSince1970.Format = FieldFormat.TimeSeconds1970; //Seconds Since 1970

                    // Latitude and longitude are ids 5 and 6 here, stored in the GeoDMM format.
                    FormatField latitude = new FormatField();
                    latitude.CategoryIndex = 5; //Latitude
                    latitude.CategoryValueType = ValueType.Latitude; //Latitude
                    latitude.Format = FieldFormat.GeoDMM; //GeoDMM

                    FormatField longitude = new FormatField();
                    longitude.CategoryIndex = 6; //Longitude
                    longitude.CategoryValueType = ValueType.Longitude; //Longitude
                    longitude.Format = FieldFormat.GeoDMM; //GeoDMM

                    FormatField geoHeight = new FormatField();
                    geoHeight.CategoryIndex = 7; //Height
                    geoHeight.CategoryValueType = ValueType.Double; //Double
                    geoHeight.Format = FieldFormat.DoubleDec2; //Double

                    #endregion

                    #region  Add Fields to Format

                    ascii.AddField(secondsSince1970);
                    ascii.AddField(latitude);
                    ascii.AddField(longitude);
                    ascii.AddField(geoHeight);

                    #endregion
                    break;
                }
            case FormatKind.Reserved7:
                {
                    // Has the same four columns as the previous case, but with GeoRad coordinates
                    // and a depth column built on the Height category.
                    ascii.Description = "Seconds Since 1970 Geo based in radians with depth";
                    #region  Add Fields

                    FormatField secondsSince1970 = new FormatField();
                    secondsSince1970.CategoryIndex = 1; //time
                    secondsSince1970.CategoryValueType = ValueType.Time; //time
                    secondsSince1970.Format = FieldFormat.TimeSeconds1970; //Seconds Since 1970

                    FormatField latitude = new FormatField();
                    latitude.CategoryIndex = 5; //Latitude
                    latitude.CategoryValueType = ValueType.Latitude; //Latitude
                    latitude.Format = FieldFormat.GeoRad; //GeoRad

                    FormatField longitude = new FormatField();
                    longitude.CategoryIndex = 6; //Longitude
                    longitude.CategoryValueType = ValueType.Longitude; //Longitude
                    longitude.Format = FieldFormat.GeoRad; //GeoRad

                    // Uses category 7, "Height", as in the previous cases. Only the ScaleFactor
                    // below sets this column apart.
                    FormatField geoDepth = new FormatField();
                    geoDepth.CategoryIndex = 7; //Height
                    geoDepth.CategoryValueType = ValueType.Double; //Double
                    geoDepth.Format = FieldFormat.DoubleDec2; //Double
                    geoDepth.ScaleFactor = -1.0; //Negate all values read/written.

                    #endregion

                    #region  Add Fields to Format

                    ascii.AddField(secondsSince1970);
                    ascii.AddField(latitude);
                    ascii.AddField(longitude);
                    ascii.AddField(geoDepth);

                    #endregion
                    break;
                }
        }

        #endregion

        return ascii;
    }

    /// <summary>
    /// Unlike the other factories, this one sets ReadOnly to false and Description to "New Format"
    /// before the switch. Any kind that matches no case keeps those values. No delimiter is set
    /// outside the two delimited cases.
    /// </summary>
    public static AsciiFormat CreateExtendedFormat(FormatKind format_)
    {
        AsciiFormat ascii = new AsciiFormat();

        #region  Common to all formats

        ascii.ReadOnly = false;
        ascii.Description = "New Format";
        ascii.TerminationCharacter = Terminator.NewLine;			//Terminate with line break

        #region  Add Categories

        // The ids have gaps: 6, 8, 9, 15, 17 to 19, 25, 27 to 31 and others are never registered.
        // A CategoryIndex that points to one of them matches no category here.
        ascii.AddCategory(0, "[Skip]", ValueType.Skip); //This is for skipping data - do not remove it
        ascii.AddCategory(1, "Easting", ValueType.Double);
        ascii.AddCategory(2, "Northing", ValueType.Double);
        ascii.AddCategory(3, "Height", ValueType.Double);
        ascii.AddCategory(4, "Latitude", ValueType.Latitude);
        ascii.AddCategory(5, "Longitude", ValueType.Longitude);
        ascii.AddCategory(7, "KP", ValueType.Double);

        ascii.AddCategory(10, "Easting SOS", ValueType.Double);
        ascii.AddCategory(11, "Northing SOS", ValueType.Double);
        ascii.AddCategory(12, "Height SOS", ValueType.Double);
        ascii.AddCategory(13, "Latitude SOS", ValueType.Latitude);
        ascii.AddCategory(14, "Longitude SOS", ValueType.Longitude);
        ascii.AddCategory(16, "KP SOS", ValueType.Double);

        ascii.AddCategory(20, "Easting EOS", ValueType.Double);
        ascii.AddCategory(21, "Northing EOS", ValueType.Double);
        ascii.AddCategory(22, "Height EOS", ValueType.Double);
        ascii.AddCategory(23, "Latitude EOS", ValueType.Latitude);
        ascii.AddCategory(24, "Longitude EOS", ValueType.Longitude);
        ascii.AddCategory(26, "KP EOS", ValueType.Double);
        ascii.AddCategory(32, "Radius", ValueType.Double);
        ascii.AddCategory(40, "Name", ValueType.String);
        ascii.AddCategory(43, "Color", ValueType.Color);
        ascii.AddCategory(44, "Attribute1", ValueType.Double);
        ascii.AddCategory(45, "Attribute2", ValueType.Double);
        ascii.AddCategory(48, "Radius1", ValueType.Double);
        ascii.AddCategory(49, "Radius2", ValueType.Double);

        #endregion

        #endregion

        switch (format_)
        {
            case FormatKind.NewFormat:
                {
                    // Repeats the values already set before the switch, so this case changes
                    // nothing.
                    ascii.Description = "New Format";
                    ascii.ReadOnly = false;
                    break;
                }
            case FormatKind.SpaceDelimitedEnh:
                {
                    ascii.Description = "E N H (Space delimited) *";
                    ascii.SeparationCharacter = Delimiter.Space;
                    // Locks the preset after setup, in the reverse order from the other factories,
                    // which start read-only and unlock.
                    ascii.ReadOnly = true; //prevent users from editing...

                    #region  Add Fields

                    FormatField easting = new FormatField();
                    easting.CategoryIndex = 1; //Easting
                    easting.CategoryValueType = ValueType.Double; //Double
                    easting.Format = FieldFormat.DoubleDec2; //Double

                    FormatField northing = new FormatField();
                    northing.CategoryIndex = 2; //Northing
                    northing.CategoryValueType = ValueType.Double; //Double
                    northing.Format = FieldFormat.DoubleDec2; //Double

                    FormatField height = new FormatField();
                    height.CategoryIndex = 3; //Height
                    height.CategoryValueType = ValueType.Double; //Double
                    height.Format = FieldFormat.DoubleDec2; //Double

                    #endregion

                    #region  Add Fields to Format

                    // These fields use ids 1, 2 and 3, which are Easting, Northing and Height in
                    // this factory too.
                    ascii.AddField(easting);
                    ascii.AddField(northing);
                    ascii.AddField(height);

                    #endregion
                    break;
                }
            case FormatKind.CommaDelimitedEnh:
                {
                    ascii.Description = "E N H (Comma delimited) *";
                    ascii.SeparationCharacter = Delimiter.Comma;
                    ascii.ReadOnly = true; //prevent users from editing...

                    #region  Add Fields

                    FormatField easting = new FormatField();
                    easting.CategoryIndex = 1; //Easting
                    easting.CategoryValueType = ValueType.Double; //Double
                    easting.Format = FieldFormat.DoubleDec2; //Double

                    FormatField northing = new FormatField();
                    northing.CategoryIndex = 2; //Northing
                    northing.CategoryValueType = ValueType.Double; //Double
                    northing.Format = FieldFormat.DoubleDec2; //Double

                    FormatField height = new FormatField();
                    height.CategoryIndex = 3; //Height
                    height.CategoryValueType = ValueType.Double; //Double
                    height.Format = FieldFormat.DoubleDec2; //Double

                    #endregion

                    #region  Add Fields to Format

                    // Same columns and order as the space-delimited case. Only the description and
                    // the delimiter differ.
                    ascii.AddField(easting);
                    ascii.AddField(northing);
                    ascii.AddField(height);

                    #endregion
                    break;
                }
        }

        return ascii;
    }

    /// <summary>
    /// Each factory checks only part of these values: Enhanced and MeanHeight check 0 to 3, Time
    /// checks 4 to 7, and Extended checks 9 to 11. Reserved8 matches no case in any of them.
    /// </summary>
    public enum FormatKind
    {
        NewPointFormat = 0,
        CommaSeparated = 1,
        SpaceSeparated = 2,
        LatLonHeight = 3,
        Reserved4 = 4,
        Reserved5 = 5,
        Reserved6 = 6,
        Reserved7 = 7,
        Reserved8 = 8,
        NewFormat = 9,
        SpaceDelimitedEnh = 10,
        CommaDelimitedEnh = 11
    }
}
