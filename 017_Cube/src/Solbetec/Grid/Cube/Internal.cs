namespace Solbetec.Grid.Cube
{
    /// <summary>
    /// These values are fixed integers, and renumbering them changes the meaning of any value
    /// already passed as an int.
    /// </summary>
    public enum CubeConfidenceInterval : int
    {
        Percent68 = 0,
        Percent90 = 1,
        Percent95 = 2,
        Percent99 = 3
    }

    /// <summary>
    /// Specifies the grid resolution algorithm.
    /// </summary>
    public enum CubeResolveAlgorithm : int
    {
        /// <summary>
        /// Use the first available estimate
        /// </summary>
        Prior = 0,
        /// <summary>
        /// Use the estimate with most hypothesis support.
        /// </summary>
        Likelyhood = 1,
        /// <summary>
        /// Use the estimate with highest support and minimum uncertainty using
        /// statistical inference and Bayesian Methods.
        /// </summary>
        Posterior = 2,
        /// <summary>
        /// Use predicted surface value.
        /// </summary>
        PredictedSurface = 3
    }

    /// <summary>
    /// Specifies the parameter configuration for the grid
    /// </summary>
    public enum CubeConfiguration : int
    {
        /// <summary>
        /// Configuration Parameters are empirically determined to but be 
        /// a good setting, but are not tested to guarantee a certain 
        /// vertical resolution.
        /// </summary>
        Default = 0,
        /// <summary>
        /// Configuration parameters are empirically determined to be good 
        /// for general purpose deep-water survey (FFS / CPR). Not tested
        /// for guaranteed vertical resolution.
        /// </summary>
        DeepWater = 1,
        /// <summary>
        /// Configuration parameters are empirically determined to be for 
        /// for dense bathymetry suitble for water <= 40m. Not tested for 
        /// vertical resolution requirements.
        /// </summary>
        ShallowWater = 2,
        /// <summary>
        /// Configuration parameters are defined by an Xml string or file.
        /// </summary>
        Custom = 3
    }

}
