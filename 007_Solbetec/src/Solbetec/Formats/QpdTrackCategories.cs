namespace Solbetec.Formats
{
    /// <summary>
    /// The fields of a QPD track that an import may change, stored by their 32-bit codes.
    /// </summary>
    public enum QpdTrackCategories : uint
    {
    }
}
