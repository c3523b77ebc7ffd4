/// <summary>
/// Holds a spline-surface despiker setting, reported as OperationSettingsType.FlagOnSurfaceSpline:
/// a predefined profile from SurfaceSplinePredefines plus numeric parameters. Only
/// PredefinedSetting, Spacing and MinimumSoundings have public accessors; tolerance, minimum filter
/// distance and the intensity limits have none. Equality and the display text depend on the profile
/// alone. Two static helpers map each profile to a short name and a longer description.
/// </summary>
public class SplineSurfaceSettings : OperationSetting {
    public enum SurfaceSplinePredefines
    {
        ExtremelyHighDetailSurvey,
        IHOS44ExclusiveOrder,
        IHOS44FirstOrder,
        IHOS44SecondOrder,
        IHOS44SpecialOrder,
        NLNORMA,
        NLNORMB,
        /// <summary>
        /// Custom is the last value. Both helper switches send it, and any unlisted value, to
        /// "Custom".
        /// </summary>
        Custom
    }

    private SurfaceSplinePredefines _preDefinedSetting;
 
//     <summary>
//     Information stored in this field exposes the surface despiker predefined setting.
//     </summary>
 
    private System.Double _spacing;
 
//     <summary>
//     Information stored in this field exposes the surface despiker spacing.
//     </summary>
 
    private System.Double _tolerance;
 
//     <summary>
//     Information stored in this field exposes the surface despiker tolerance.
//     </summary>
 
    private System.Double _minFilterDistance;
 
//     <summary>
//     Information stored in this field exposes the surface despiker minimum distance.
//     </summary>
 
    private System.UInt32 _minimumSounding;
 
//     <summary>
//     Information stored in this field exposes the surface despiker minimum soundings.
//     </summary>
 
    private System.Double _maxIntensity;
 
//     <summary>
//     Information stored in this field exposes the surface despiker maximum intensity.
//     </summary>
 
    private System.Double _minIntensity;
//     <summary>
//     Information stored in this field exposes the surface despiker minimum intensity.
//     </summary>
 
public SurfaceSplinePredefines PredefinedSetting
        {
            get
            {
                return _preDefinedSetting;
            }
            // Changing the profile does not update Spacing or MinimumSoundings; each is set on its
            // own.
            set
            {
                _preDefinedSetting = value;
            }
        }
public System.Double Spacing
        {
            get
            {
                return _spacing;
            }
            set
            {
                // Any double is accepted, including zero and negative values.
                _spacing = value;
            }
        }
/// <summary>
/// The type is unsigned, so negative counts cannot be stored.
/// </summary>
public System.UInt32 MinimumSoundings
        {
            get
            {
                return _minimumSounding;
            }
            set
            {
                _minimumSounding = value;
            }
        }
/// <summary>
/// Recomputed from the profile on every read.
/// </summary>
public System.String PredefinedName
        {
            get
            {
                return GetShortName(_preDefinedSetting);
            }
        }
    public override Solbetec.Qpd2.Operations.OperationSettingsType OperationType {
        get
        {
            return Solbetec.Qpd2.Operations.OperationSettingsType.FlagOnSurfaceSpline;
        }
    }
    public override System.Object Clone()
        {
            // All fields are value types, so the copy is independent of the original.
            return ((SplineSurfaceSettings)this).MemberwiseClone();
        }
    public override System.String ToString()
        {
            // Example: IHOS44FirstOrder gives "Spline surface despiker: First Order".
            System.String value = GetShortName(_preDefinedSetting);
            object[] args = new System.Object[]
            {
                value
            };
            return System.String.Format("Spline surface despiker: {0}", args);
        }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public System.Boolean ValueEquals(SplineSurfaceSettings rhs)
        {
            // Compares only the profile, so two Custom settings with different Spacing or
            // MinimumSoundings still count as equal. The trailing != false leaves the result
            // unchanged.
            return _preDefinedSetting == rhs._preDefinedSetting != false;
        }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public override System.Boolean Equals(System.Object obj)
        {
        SplineSurfaceSettings lhs = obj as SplineSurfaceSettings;
            if (lhs != null)
            {
                // Same profile-only rule as ValueEquals; null and other types give false.
                return _preDefinedSetting == lhs._preDefinedSetting != false;
            }
            return false;
        }
/// <summary>
/// Short label for a profile. An out-of-range value cast to the enum returns "Custom".
/// </summary>
public static System.String GetShortName(SurfaceSplinePredefines pd)
        {
            switch (pd)
            {
            case SurfaceSplinePredefines.ExtremelyHighDetailSurvey:
                return "High Detail Survey";
            case SurfaceSplinePredefines.IHOS44ExclusiveOrder:
                return "Exclusive Order";
            case SurfaceSplinePredefines.IHOS44FirstOrder:
                return "First Order";
            case SurfaceSplinePredefines.IHOS44SecondOrder:
                return "Second Order";
            case SurfaceSplinePredefines.IHOS44SpecialOrder:
                return "Special Order";
            case SurfaceSplinePredefines.NLNORMA:
                return "NL NORM A";
            case SurfaceSplinePredefines.NLNORMB:
                return "NL NORM B";
            default:
                return "Custom";
            }
        }
/// <summary>
/// Longer label that adds a range in metres in parentheses, such as "IHO S44 First Order (20 -
/// 50m)". Custom gets no range.
/// </summary>
public static System.String GetDescription(SurfaceSplinePredefines pd)
        {
            switch (pd)
            {
            case SurfaceSplinePredefines.ExtremelyHighDetailSurvey:
                return "Extremely High Detail Survey (0 - 10m)";
            case SurfaceSplinePredefines.IHOS44ExclusiveOrder:
                // This text begins with SMA, unlike the short name's wording.
                return "SMA Exclusive Order (0 - 20m)";
            case SurfaceSplinePredefines.IHOS44FirstOrder:
                return "IHO S44 First Order (20 - 50m)";
            case SurfaceSplinePredefines.IHOS44SecondOrder:
                return "IHO S44 Second Order (50 - 100m)";
            case SurfaceSplinePredefines.IHOS44SpecialOrder:
                return "IHO S44 Special Order (0 - 20m)";
            case SurfaceSplinePredefines.NLNORMA:
                return "NL NORM A (0 - 10m)";
            case SurfaceSplinePredefines.NLNORMB:
                return "NL NORM B (0 - 20m)";
            default:
                return "Custom";
            }
        }
}
