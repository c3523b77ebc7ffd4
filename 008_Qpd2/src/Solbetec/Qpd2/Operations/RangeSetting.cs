/*
 * Defines RangeSetting, the entry type that RangeFlagSettings holds. It names a target quantity
 * from FlagTargetsEnum, optional above and below thresholds with their levels, and a range switch
 * with a sorted set of integers. Selection converts that set to and from text through RangeText,
 * and FlagTargetName looks up a label through StringTable. Clone is shallow, so a clone and its
 * source share one Range set.
 */
namespace Solbetec.Qpd2.Operations{

public class RangeSetting : System.ICloneable, System.IDisposable {
    public enum FlagTargetsEnum
    {
        QUALITY,
        TPUHORIZONTAL,
        TPUVERTICAL,
        INTENSITY,
        POSITIONMODE,
        /// <summary>
        /// FlagTargetName has no case for this member, so it gets the placeholder text.
        /// </summary>
        FLAGTARGETSLAST
    }

    private FlagTargetsEnum _flagTarget;
 
//     <summary>
//     Information stored in this field exposes the filter target.
//     </summary>
 
    private System.Boolean _flagAbove;
 
//     <summary>
//     Information stored in this field exposes the filter above flag.
//     </summary>
 
    private System.Double _upperLevel;
 
//     <summary>
//     Information stored in this field exposes the upper limit.
//     </summary>
 
    private System.Boolean _flagBelow;
 
//     <summary>
//     Information stored in this field exposes the filter below flag.
//     </summary>
 
    private System.Double _lowerLevel;
 
//     <summary>
//     Information stored in this field exposes the lower limit.
//     </summary>
 
    private System.Boolean _flagRange;
 
//     <summary>
//     Information stored in this field exposes the filter range flag.
//     </summary>
 
    private System.Collections.Generic.SortedSet<System.Int32> _range;
 
//     <summary>
//     Information stored in this field exposes the range of legal values.
//     </summary>
 
    public FlagTargetsEnum FlagTarget
        {
            get
            {
                return _flagTarget;
            }
            set
            {
                _flagTarget = value;
            }
        }
    /// <summary>
    /// Read-only label for the current target, looked up again on every read.
    /// </summary>
    public System.String FlagTargetName
        {
            get
            {
                // Starts empty, so an unmatched target such as FLAGTARGETSLAST or a cast integer
                // falls through to the placeholder below.
                System.String value = System.String.Empty;
                switch (_flagTarget)
                {
                case FlagTargetsEnum.QUALITY:
                    value = "FilterTarget.Quality";
                    break;
                case FlagTargetsEnum.TPUHORIZONTAL:
                    value = "FilterTarget.TPUHorizontal";
                    break;
                case FlagTargetsEnum.TPUVERTICAL:
                    value = "FilterTarget.TPUVertical";
                    break;
                case FlagTargetsEnum.INTENSITY:
                    value = "FilterTarget.Intensity";
                    break;
                case FlagTargetsEnum.POSITIONMODE:
                    value = "FilterTarget.PositionMode";
                    break;
                }
                // This is value comparison with the empty string. Every case sets a non-empty key,
                // so only unmatched targets take this branch.
                if (value == System.String.Empty)
                {
                    value = "ADD NAME TO STRING TABLE";
                }
                else
                {
                    System.String text_id = value;
                    // Example: TPUVERTICAL looks up "FilterTarget.TPUVertical", and the returned
                    // text depends on StringTable.
                    value = StringTable.Get(text_id);
                }
                return value;
            }
        }
    public System.Boolean FlagAbove
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return _flagAbove;
            }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            set
            {
                _flagAbove = value;
            }
        }
    public System.Double UpperLevel
        {
            get
            {
                return _upperLevel;
            }
            // Any double is accepted; the setter does not compare it with LowerLevel.
            set
            {
                _upperLevel = value;
            }
        }
    public System.Boolean FlagBelow
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return _flagBelow;
            }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            set
            {
                _flagBelow = value;
            }
        }
    public System.Double LowerLevel
        {
            get
            {
                return _lowerLevel;
            }
            // Any double is accepted; the setter does not compare it with UpperLevel.
            set
            {
                _lowerLevel = value;
            }
        }
    public System.Boolean FlagRange
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return _flagRange;
            }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            set
            {
                _flagRange = value;
            }
        }
    /// <summary>
    /// Getter only, but the set itself can be changed. Callers can add or remove values directly,
    /// and SortedSet drops duplicates and keeps values in ascending order.
    /// </summary>
    public System.Collections.Generic.SortedSet<System.Int32> Range
        {
            get
            {
                return _range;
            }
        }
    public System.String Selection
        {
            get
            {
                return RangeText.Format(_range);
            }
            set
            {
                // Clearing first makes the assignment replace the selection rather than merge into
                // it. Parsed duplicates collapse because the set ignores repeated values.
                _range.Clear();
                foreach (int item in RangeText.Parse(value))
                {
                    _range.Add(item);
                }
            }
        }
/// <summary>
/// Defaults to the QUALITY target with an empty range, with the flags false and the levels 0.
/// </summary>
public RangeSetting()
        {
            _flagTarget = FlagTargetsEnum.QUALITY;
            _range = new System.Collections.Generic.SortedSet< int>();
        }
/// <summary>
/// Any enum value is stored as given, including FLAGTARGETSLAST.
/// </summary>
public RangeSetting(FlagTargetsEnum flagtarget)
        {
            _flagTarget = flagtarget;
            _range = new System.Collections.Generic.SortedSet< int>();
        }
    public virtual System.Object Clone()
        {
            // Copies the enum, flags and levels, but only the reference to Range. Editing one
            // object's Range or Selection therefore changes the other's.
            return ((Solbetec.Qpd2.Operations.RangeSetting)this).MemberwiseClone();
        }

    /// <summary>
    /// Holds nothing to release.
    /// </summary>
    protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
        }
    public void Dispose()
        {
            ((Solbetec.Qpd2.Operations.RangeSetting)this).Dispose(true);
            System.GC.SuppressFinalize(this);
        }
}

}
