namespace Solbetec.Draw3d
{
    /// <summary>Where an annotation's text sits along one axis: start, middle or end.</summary>
    public enum Alignments
    {
        Near,
        Center,
        Far
    }
}
