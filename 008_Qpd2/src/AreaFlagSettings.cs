/// <summary>
/// Holds a flag-on-area operation setting made of an AreaPolygon and an all-area switch, and
/// reports it as OperationSettingsType.FlagOnArea. Clone is a shallow MemberwiseClone, so the copy
/// shares the same AreaPolygon instance with the original. Equals accepts only another
/// AreaFlagSettings and defers to ValueEquals, which compares the polygons with Object.Equals and
/// the switches by value.
/// </summary>
public class AreaFlagSettings : OperationSetting {
    private System.Boolean _allArea;
 
//     <summary>
//     Information stored in this field exposes the filter all area flag.
//     </summary>
 
    private AreaPolygon _area;
 
//     <summary>
//     Information stored in this field exposes the filter area.
//     </summary>
 
public System.Boolean AllArea
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return _allArea;
            }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            set
            {
                _allArea = value;
            }
        }
public AreaPolygon Area
        {
            get
            {
                return _area;
            }
            set
            {
                _area = value;
            }
        }
    public override Solbetec.Qpd2.Operations.OperationSettingsType OperationType {
        get
        {
            return Solbetec.Qpd2.Operations.OperationSettingsType.FlagOnArea;
        }
    }
    public override System.Object Clone()
        {
            return ((AreaFlagSettings)this).MemberwiseClone();
        }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public System.Boolean ValueEquals(AreaFlagSettings rhs)
        {
            int result;
            AreaPolygon area = rhs._area;
            // Object.Equals counts two null areas as equal and otherwise uses the polygon's own
            // Equals. rhs must be non-null, or reading its fields throws.
            if (System.Object.Equals(_area, area) && _allArea == rhs._allArea)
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
        // Null and every other type, including other OperationSetting subclasses, give false.
        AreaFlagSettings lhs = obj as AreaFlagSettings;
            if (lhs != null)
            {
                return this.ValueEquals(lhs);
            }
            return false;
        }
}
