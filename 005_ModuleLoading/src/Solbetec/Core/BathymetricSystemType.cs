namespace Solbetec.Core
{
    /// <summary>
    /// Defines the types of Bathymetric Systems
    /// </summary>
    public enum BathymetricSystemType
    {
        /// <summary>
        /// Undefined
        /// </summary>
        typeUndefined = 0,

        /// <summary>
        /// Single Beam Bathymetric System
        /// </summary>
        typeSingleBeam = 1,

        /// <summary>
        /// Multi Beam Bathymetric System
        /// </summary>
        typeMultiBeam = 2,

        /// <summary>
        /// Pipe Tracker Bathymetric System
        /// </summary>
        typePipeTracker = 3,

        /// <summary>
        /// Leveling Bathymetric System
        /// </summary>
        typeLeveling = 4,

        /// <summary>
        /// Merge Bathymetric System
        /// </summary>
        typeMerge = 5,

        /// <summary>
        /// Detected Pipe Bathymetric System
        /// </summary>
        typeDetectedPipe = 6,

        /// <summary>
        /// Magnetometer Bathymetric System
        /// </summary>
        typeMagnetometer = 7,

        /// <summary>
        /// Multi Transducer Bathymetric System
        /// </summary>
        typeMultiTransducer = 8,

        /// <summary>
        /// Sidescan Sonar Bathymetric System
        /// </summary>
        typeSidescanSonar = 9,

        /// <summary>
        /// Laser Bathymetric System
        /// </summary>
        typeLaser = 10,

        /// <summary>
        /// Do not use enum value
        /// </summary>
        typeDoNotUse = 11,

        /// <summary>
        /// Track Bathymetric System
        /// </summary>
        typeTrack = 12,

        /// <summary>
        /// Photogrammetry Bathymetric System
        /// </summary>
        typePhotogrammetry = 13
    }
}
