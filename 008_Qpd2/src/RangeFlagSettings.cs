/// <summary>
/// Holds the list of RangeSetting entries for a flag-on-range operation. The list is exposed
/// through a getter only, so callers edit it in place rather than replace it.
/// </summary>
public class RangeFlagSettings : OperationSetting {
    private System.Collections.Generic.List<Solbetec.Qpd2.Operations.RangeSetting> _rangeSettings = new System.Collections.Generic.List<Solbetec.Qpd2.Operations.RangeSetting>();
 
//     <summary>
//     Information stored in this property exposes the range setting data
//     </summary>
 
public System.Collections.Generic.List<Solbetec.Qpd2.Operations.RangeSetting> RangeSettings
        {
            get
            {
                return _rangeSettings;
            }
        }
/// <summary>
/// Builds a new list of per-entry clones, so the copy's list can change without affecting the
/// original. Each RangeSetting.Clone is shallow, so the cloned entries still share their Range sets
/// with the source entries.
/// </summary>
public override System.Object Clone()
        {
            RangeFlagSettings cloneScheme = new RangeFlagSettings();
            cloneScheme._rangeSettings.Clear();
            foreach (Solbetec.Qpd2.Operations.RangeSetting setting in _rangeSettings)
            {
                cloneScheme._rangeSettings.Add(setting.Clone() as Solbetec.Qpd2.Operations.RangeSetting);
            }
            return cloneScheme;
        }
    public override Solbetec.Qpd2.Operations.OperationSettingsType OperationType {
        get
        {
            return Solbetec.Qpd2.Operations.OperationSettingsType.FlagOnRange;
        }
    }
    /// <summary>
    /// Only forwards to the base, which does nothing.
    /// </summary>
    protected override void Dispose7([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            base.Dispose7(disposing);
        }
}
