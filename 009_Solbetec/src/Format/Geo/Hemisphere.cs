namespace Solbetec.Format.Geo
{
    /// <summary>
    /// describes a hemisphere
    /// </summary>
    public enum Hemisphere
    {
        /// <summary>
        /// north hemisphere
        /// </summary>
        North, 
        /// <summary>
        /// south hemisphere
        /// </summary>
        South, 
        /// <summary>
        /// west hemisphere
        /// </summary>
        West, 
        /// <summary>
        /// east hemisphere
        /// </summary>
        East
    } //enum Hemisphere
} //namespace
