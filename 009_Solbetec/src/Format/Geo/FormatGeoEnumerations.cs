namespace Solbetec.Format.Geo
{
    /// <summary>
    /// geo-position format: SOLBETEC.Format.Geo
    /// </summary>
    public enum FormatGeoEnumerations
    {
        /// <summary>
        /// +DD MM SS.SSS; +
        /// +Hemisphere DD° MM’ SS.SSS”; +
        /// +Hemisphere DD-MM-SS.SSS; +
        /// +DDMMSS.SSS Hemisphere
        /// </summary>
        DMS,
        /// <summary>
        /// +DD MM.MMM; +
        /// +Hemisphere DD° MM.MMM’”; +
        /// +Hemisphere DD-MM.MMM; +
        /// +DDMM.MMM Hemisphere
        /// </summary>
        DMM,
        /// <summary>
        /// +DDD.DDD;+
        /// +Hemisphere DDD.DDD°; +
        /// +Hemisphere DDD.DDD; +
        /// +DDD.DDD Hemisphere
        /// </summary>
        DDD,
        /// <summary>
        /// ±DDD.DDD
        /// </summary>
        DDD_NH,
        /// <summary>
        /// + DD MM SS.SSS mmm; +
        /// + Hemisphere DD° MM’ SS.SSS mmm”; +
        /// + Hemisphere DD-MM-SS.SSS mmm; +
        /// + DDMMSS.SSS Hemisphere
        /// </summary>
        DMS_MM,
        /// <summary>
        /// + DD MM.MMM mmm; +
        /// + Hemisphere DD° MM.MMM mmm”; +
        /// + Hemisphere DD-MM.MMM mmm; +
        /// + DDMM.MMM mmm Hemisphere
        /// </summary>
        DMM_MM,
        /// <summary>
        /// + DDD.DDD mmm; +
        /// + Hemisphere DDD.DDD mmm°; +
        /// + Hemisphere DDD.DDD mmm; +
        /// + DDD.DDD mmm Hemisphere
        /// </summary>
        DDD_MM,
        /// <summary>
        /// ±DDD.DDD mmm
        /// </summary>
        DDD_NH_MM
    } //enum FormatGeoEnumerations
} //namespace
