using System;
using System.Runtime.InteropServices;
using Solbetec.Core;

/// <summary>
/// Provides readable names for bathymetric system types.
/// </summary>
public class SystemTypeFormatter: IDisposable
{
    #region Construction and destruction
    /// <summary>
    /// Constructor
    /// </summary>
    public SystemTypeFormatter() {}
    #endregion

    #region Public methods
    /// <summary>
    /// Return bathymetric system as string
    /// </summary>
    /// <returns>The display name of the system type.</returns>
    public string GetSystemTypeName(global::Solbetec.Core.BathymetricSystemType type)
    {
        // typeUndefined, typeDoNotUse and any integer cast to the enum outside 1 to 10 all fall to
        // the default branch and return "Unknown", so this method never throws.
        switch (type)
        {
            case BathymetricSystemType.typeSingleBeam:
                return "Single beam";
            case BathymetricSystemType.typeMultiBeam:
                return "Multi beam";
            case BathymetricSystemType.typePipeTracker:
                return "Pipe tracker";
            case BathymetricSystemType.typeLeveling:
                return "Leveling";
            case BathymetricSystemType.typeMerge:
                return "Merge";
            case BathymetricSystemType.typeDetectedPipe:
                return "Detected pipe";
            case BathymetricSystemType.typeMagnetometer:
                return "Magnetometer";
            case BathymetricSystemType.typeMultiTransducer:
                return "Multi transducer";
            case BathymetricSystemType.typeSidescanSonar:
                return "Side scan sonar";
            case BathymetricSystemType.typeLaser:
                return "Laser";
            default:
                return "Unknown";
        }
    }
    #endregion
    #region Memory management
    /// <summary>Dispose the object</summary>
    /// <param name="disposing">Indicate if dispose is called by the developer (true) or by the garbage collector (false)</param>
    protected virtual void Dispose2([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
    }

    /// <summary>Implementation of the IDisposable.Dispose interface</summary>
    public void Dispose()
    {
        // Dispose2 releases nothing here. SuppressFinalize matters only if a derived class adds a
        // finalizer, which then will not run after an explicit Dispose.
        Dispose2(true);
        GC.SuppressFinalize(this);
    }
    #endregion
}
