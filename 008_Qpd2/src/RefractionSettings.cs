/// <summary>
/// Holds a refraction-correction setting of two doubles, a refractor depth and a correction value,
/// tagged as OperationSettingsType.RefractionCorrection. Clone copies both values with
/// MemberwiseClone. ToString shows only the correction, in metres per second. Equality compares
/// both values exactly.
/// </summary>
public class RefractionSettings : OperationSetting {
    private System.Double _refractorDepth;
 
//     <summary>
//     Information stored in this property exposes the depth on which the sound velocity is constant.
//     </summary>
 
    private System.Double _refractionCorrection;
 
//     <summary>
//     Information stored in this property exposes the sound velocity.
//     </summary>
 
    public System.Double RefractorDepth
        {
            get
            {
                return _refractorDepth;
            }
            set
            {
                _refractorDepth = value;
            }
        }
    public System.Double RefractionCorrection
        {
            get
            {
                return _refractionCorrection;
            }
            set
            {
                _refractionCorrection = value;
            }
        }
    public override Solbetec.Qpd2.Operations.OperationSettingsType OperationType {
        get
        {
            return Solbetec.Qpd2.Operations.OperationSettingsType.RefractionCorrection;
        }
    }
    public override System.Object Clone()
        {
            return ((RefractionSettings)this).MemberwiseClone();
        }
    public override System.String ToString()
        {
            object[] args = new System.Object[]
            {
                _refractionCorrection
            };
            // Example: a correction of 1500 formats as "Sound velocity correction: 1500 m/s" under
            // the current culture. The depth does not appear.
            return System.String.Format("Sound velocity correction: {0} m/s", args);
        }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public System.Boolean ValueEquals(RefractionSettings rhs)
        {
            int result;
            // This is exact double comparison. Values that differ only by rounding, such as
            // 0.1+0.2 and 0.3, compare unequal. NaN never equals itself, so a setting holding NaN
            // is not equal to its own clone.
            if (_refractorDepth == rhs._refractorDepth && _refractionCorrection == rhs._refractionCorrection)
            {
                result = 1;
            }
            else
            {
                result = 0;
            }
            return result != 0;
        }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public override System.Boolean Equals(System.Object obj)
        {
        // Null and other types give false.
        RefractionSettings lhs = obj as RefractionSettings;
            if (lhs != null)
            {
                return this.ValueEquals(lhs);
            }
            return false;
        }
}
