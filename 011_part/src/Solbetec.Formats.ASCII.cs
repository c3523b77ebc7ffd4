namespace Solbetec.Formats.ASCII
{
    /// <summary>What a category holds. Stored as an int in the native field block (+16).</summary>
    public enum ValueType
    {
        Skip,
        Double,
        Integer,
        Latitude,
        Longitude,
        Time,
        Date,
        String,
        Color
    }

    /// <summary>How a field's value is written. Stored as an int in the native field block (+20).</summary>
    public enum FieldFormat
    {
        DoubleDec2,
        GeoDMS,
        GeoDMM,
        GeoRad,
        TimeSeconds1970
    }

    /// <summary>The column separator; AsciiFormat maps it to a character code.</summary>
    public enum Delimiter
    {
        None,
        Tab,
        Space,
        Comma,
        Semicolon,
        Other
    }

    /// <summary>The line terminator; AsciiFormat maps it to a character code.</summary>
    public enum Terminator
    {
        NewLine,
        CarriageReturn
    }

    /// <summary>The header kind, stored as an int in the native format block (+68).</summary>
    public enum HeaderType
    {
    }
}
