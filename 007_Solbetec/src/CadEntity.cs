using System.Collections;

/// <summary>
/// A feature of a CAD drawing: text, shape or area, with its attributes by name.
/// </summary>
public class CadEntity
{
    private readonly Hashtable _attributes = new Hashtable();

    public Hashtable GetAttributes()
    {
        return _attributes;
    }
}

namespace Solbetec.SharedFiles.CadLib
{
    /// <summary>A text feature; its text is the TEXT attribute.</summary>
    public class TextEntity : CadEntity
    {
    }

    /// <summary>A shape feature: a symbol placed at a position.</summary>
    public class ShapeEntity : CadEntity
    {
        public Solbetec.Geometry.Vertex Position { get; set; }
    }
}
