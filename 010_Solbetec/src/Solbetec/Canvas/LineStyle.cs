namespace Solbetec.Canvas
{
    /// <summary>
    /// How a line is stroked. The records store it as an int (RecordAttributes, StyledVertexList,
    /// StyledLine); the values follow GDI+'s DashStyle.
    /// </summary>
    public enum LineStyle
    {
        Solid = 0,
        Dash = 1,
        Dot = 2,
        DashDot = 3,
        DashDotDot = 4
    }
}
