namespace Solbetec.SharedFiles.Qpd
{
    /// <summary>The layout of the QPD track records that an import reads.</summary>
    public class QpdLayoutModel
    {
    }
}
