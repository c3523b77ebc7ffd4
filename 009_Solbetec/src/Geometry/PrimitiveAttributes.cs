namespace Solbetec.Geometry
{
    /// <summary>
    /// enumeration of common attributes for all primitives
    /// </summary>
    public enum PrimitiveAttributes
    {
        /// <summary>
        /// Color of the primitive
        /// </summary>
        Color,

        /// <summary>
        /// Inner point or not (internal value)
        /// </summary>
        IsInner,

        /// <summary>
        /// z value
        /// </summary>
        ZValue,

        /// <summary>
        /// horizontal total propagated uncertainty
        /// </summary>
        TpeHorizontal = 100,

        /// <summary>
        /// vertical total propagated uncertainty
        /// </summary>
        TpeVertical,

        /// <summary>
        /// horizontal and vertical total propagated uncertainty
        /// </summary>
        Tpe,

        /* decoded MBES attributes */

        /// <summary>
        /// ping offset for a multi beam echo sounder
        /// </summary>
        PingOffset = 200,

        /// <summary>
        /// beam number for a multi beam echo sounder
        /// </summary>
        BeamNumber,

        /* decoded Qtm attributes */

        /// <summary>
        /// Qimera Section index
        /// </summary>
        QtmSectionIndex = 300,
        /// <summary>
        /// Qimera session point index
        /// </summary>
        QtmPointIndex,
        /// <summary>
        /// Qimera point status
        /// </summary>
        QtmStatus,
        /// <summary>
        /// Qimera point flags
        /// </summary>
        QtmFlags,
        /// <summary>
        /// user defined attribute
        /// </summary>
        User = 100000
    } //enum PrimitiveAttributes
}//namespace
