/// <summary>
/// Groups the scheme container with three operation settings. SchemeCollection keeps
/// OperationsScheme objects in a BindingList, and its copy constructor fills a new list with each
/// scheme's Clone. ApplyRawDataSettings, DataFlagSettings and HeightFlagSettings are small value
/// holders derived from OperationSetting. Each reports its own OperationSettingsType, clones itself
/// with MemberwiseClone and compares by value only against its own type, returning false for any
/// other object.
/// </summary>
public class SchemeCollection : System.IDisposable {
    private System.ComponentModel.BindingList<Solbetec.Qpd2.Operations.OperationsScheme> _schemes;
/// <summary>
/// Copies rhs scheme by scheme, so rhs must be non-null. OperationsScheme.Clone is shallow, so each
/// copy still shares its Operations list and Area with the source scheme.
/// </summary>
public SchemeCollection(SchemeCollection rhs)
        {
            _schemes = new System.ComponentModel.BindingList<Solbetec.Qpd2.Operations.OperationsScheme>();
            foreach (Solbetec.Qpd2.Operations.OperationsScheme scheme in rhs._schemes)
            {
                // If a Clone override returns some other type, the as cast gives null, and that
                // null is added to the list.
                _schemes.Add(scheme.Clone() as Solbetec.Qpd2.Operations.OperationsScheme);
            }
        }
public SchemeCollection()
        {
            _schemes = new System.ComponentModel.BindingList<Solbetec.Qpd2.Operations.OperationsScheme>();
        }

    /// <summary>
    /// Returns the live list, so additions and removals made by callers raise the BindingList's
    /// change events. Only subclasses may replace the list.
    /// </summary>
    public System.ComponentModel.BindingList<Solbetec.Qpd2.Operations.OperationsScheme> Schemes
        {
            get
            {
                return _schemes;
            }
            protected set
            {
                _schemes = value;
            }
        }

    /// <summary>
    /// Holds no native resources, so disposal leaves the schemes untouched.
    /// </summary>
    protected virtual void Dispose8([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
        }
    public void Dispose()
        {
            this.Dispose8(true);
            System.GC.SuppressFinalize(this);
        }
}

public class ApplyRawDataSettings : OperationSetting {
    private System.Boolean _enableSoundings;
 
//     <summary>
//     Information stored in this property exposes the apply raw data state regarding sounding set.
//     </summary>
 
    private System.Boolean _resetPositions;
 
//     <summary>
//     Information stored in this property exposes the apply raw data state regarding position set.
//     </summary>
 
    public override Solbetec.Qpd2.Operations.OperationSettingsType OperationType {
        get
        {
            return Solbetec.Qpd2.Operations.OperationSettingsType.ApplyRawData;
        }
    }
    public System.Boolean EnableSoundings
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return _enableSoundings;
            }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            set
            {
                _enableSoundings = value;
            }
        }
    public System.Boolean ResetPositions
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return _resetPositions;
            }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            set
            {
                _resetPositions = value;
            }
        }
    /// <summary>
    /// Both flags are value types, so the copy is fully independent.
    /// </summary>
    public override System.Object Clone()
        {
            return ((ApplyRawDataSettings)this).MemberwiseClone();
        }
    public override System.String ToString()
        {
            // Format with no arguments returns the literal text, so the label is fixed and does
            // not reflect either flag.
            System.Object[] args = new System.Object[0];
            return System.String.Format("Apply raw data", args);
        }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public System.Boolean ValueEquals(ApplyRawDataSettings rhs)
        {
            int result;
            // Equal only when both flags match. rhs must be non-null.
            if (_enableSoundings == rhs._enableSoundings && _resetPositions == rhs._resetPositions)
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
        // Null and other setting types give false.
        ApplyRawDataSettings lhs = obj as ApplyRawDataSettings;
            if (lhs != null)
            {
                return this.ValueEquals(lhs);
            }
            return false;
        }
}

public class DataFlagSettings : OperationSetting {
    /// <summary>
    /// Bit mask of data-status flags, compared as one whole int.
    /// </summary>
    private int _dataFlags;
 
//     <summary>
//     Information stored in this property exposes data quality status bit flag filter.
//     </summary>
 
    public int DataFlags
        {
            get
            {
                return _dataFlags;
            }
            // Any int is accepted, including values with the sign bit set.
            set
            {
                _dataFlags = value;
            }
        }
    public override Solbetec.Qpd2.Operations.OperationSettingsType OperationType {
        get
        {
            return Solbetec.Qpd2.Operations.OperationSettingsType.FlagOnDataStatus;
        }
    }
    public override System.Object Clone()
        {
            return ((DataFlagSettings)this).MemberwiseClone();
        }
    public override System.String ToString()
        {
            System.Object[] args = new System.Object[0];
            // Fixed label; the mask value is not shown.
            return System.String.Format("Clip on flags", args);
        }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public System.Boolean ValueEquals(DataFlagSettings rhs)
        {
            // Compares the whole mask, so 0b0101 and 0b0111 differ even though they share bits.
            return _dataFlags == rhs._dataFlags;
        }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public override System.Boolean Equals(System.Object obj)
        {
        // Compares the field directly rather than through ValueEquals, with the same result.
        DataFlagSettings lhs = obj as DataFlagSettings;
            if (lhs != null)
            {
                return _dataFlags == lhs._dataFlags;
            }
            return false;
        }
}

public class HeightFlagSettings : OperationSetting {
    private System.Double _level;
 
//     <summary>
//     Information stored in this property exposes the position filter level in meters.
//     </summary>
 
    private System.Boolean _flagAbove;
 
//     <summary>
//     Information stored in this property exposes the position filter mode.
//     </summary>
 
    public System.Double Level
        {
            get
            {
                return _level;
            }
            set
            {
                _level = value;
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
    public override Solbetec.Qpd2.Operations.OperationSettingsType OperationType {
        get
        {
            return Solbetec.Qpd2.Operations.OperationSettingsType.FlagOnHeight;
        }
    }
    public override System.Object Clone()
        {
            // Level and FlagAbove are value types, so the clone is independent.
            return ((HeightFlagSettings)this).MemberwiseClone();
        }
    public override System.String ToString()
        {
            System.String value;
            // Example: FlagAbove true with Level 2.5 gives "Flag above 2.5"; FlagAbove false gives
            // "Flag below 2.5".
            if (_flagAbove)
            {
                value = "above";
            }
            else
            {
                value = "below";
            }
            // Level is boxed and formatted with the current culture, so the decimal separator can
            // vary.
            object[] args = new System.Object[]
            {
                value,
                _level
            };
            return System.String.Format("Flag {0} {1}", args);
        }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public System.Boolean ValueEquals(HeightFlagSettings rhs)
        {
            int result;
            // Level is compared with exact double equality, so 2.5 and 2.5000001 differ.
            if (_level == rhs._level && _flagAbove == rhs._flagAbove)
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
        // Only another HeightFlagSettings can be equal; null and other types give false.
        HeightFlagSettings lhs = obj as HeightFlagSettings;
            if (lhs != null)
            {
                return this.ValueEquals(lhs);
            }
            return false;
        }
}
