/*
 * Defines OperationsScheme, a named list of OperationSetting steps with an optional area, which
 * raises PropertyChanged so bound views can update. All three constructors start with an empty
 * name and description, no area, read-only off and a fresh OperationsSettingsList. They differ
 * only in whether they add one setting, a sequence or nothing. Name and Description notify
 * subscribers only when the new value differs, while ReadOnly, Operations and Area change
 * silently. Clone is a shallow MemberwiseClone.
 */
namespace Solbetec.Qpd2.Operations{

//     <summary>
//     A class used to represent an ordered list of operations.
//     </summary>
 
public class OperationsScheme : System.ICloneable, System.ComponentModel.INotifyPropertyChanged, System.IDisposable {
    /// <summary>
    /// Delegate chain behind the PropertyChanged event; it is null while nobody subscribes.
    /// </summary>
    private System.ComponentModel.PropertyChangedEventHandler _propertyChanged;

    private System.String _name;
 
//     <summary>
//     Information stored in this property exposes the schema name.
//     </summary>
 
    private System.String _description;
 
//     <summary>
//     Information stored in this property exposes the schema description.
//     </summary>
 
    private AreaPolygon _area;
 
//     <summary>
//     Information stored in this property exposes the area where the schema is valid.
//     If area is null the schema will be valid everywhere.
//     </summary>
 
    private AreaPolygon _updateArea;
 
    /// <summary>
    /// Drives ImageIndex: false gives 1 and true gives 0.
    /// </summary>
    private System.Boolean _readOnly;
 
//     <summary>
//     Information stored in this property exposes the scheme read only mode.
//     </summary>
 
    private Solbetec.Qpd2.Operations.OperationsSettingsList _operations;
 
//     <summary>
//     Information stored in this field exposes the scheme operations.
//     </summary>
 

public OperationsScheme(OperationSetting operation)
        {
            _name = System.String.Empty;
            _description = System.String.Empty;
            _area = null;
            _updateArea = null;
            _readOnly = false;
            Solbetec.Qpd2.Operations.OperationsSettingsList operationsSettingsList = new Solbetec.Qpd2.Operations.OperationsSettingsList();
            _operations = operationsSettingsList;
            // A null operation is stored as a null entry, because List.Add accepts null.
            operationsSettingsList.Add(operation);
        }
public OperationsScheme(System.Collections.Generic.IEnumerable<OperationSetting> collection)
        {
            _name = System.String.Empty;
            _description = System.String.Empty;
            _area = null;
            _updateArea = null;
            _readOnly = false;
            Solbetec.Qpd2.Operations.OperationsSettingsList operationsSettingsList = new Solbetec.Qpd2.Operations.OperationsSettingsList();
            _operations = operationsSettingsList;
            // AddRange throws ArgumentNullException when collection is null, before any item is
            // added.
            operationsSettingsList.AddRange(collection);
        }
public OperationsScheme()
        {
            _name = System.String.Empty;
            _description = System.String.Empty;
            _area = null;
            _updateArea = null;
            _readOnly = false;
            _operations = new Solbetec.Qpd2.Operations.OperationsSettingsList();
        }
    public System.String Name
        {
            get
            {
                return _name;
            }
            set
            {
                // String.Equals here is ordinal. Setting the same text again raises no event, but
                // a case change such as "a" to "A" does.
                if (!_name.Equals(value))
                {
                    _name = value;
                    // The event name must match the property name exactly, or binding will not
                    // refresh the right property.
                    System.String info = "Name";
                    ((Solbetec.Qpd2.Operations.OperationsScheme)this).raise_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(info));
                }
            }
        }
    public System.String Description
        {
            get
            {
                return _description;
            }
            set
            {
                // Same rule as Name: only a real change notifies.
                if (!_description.Equals(value))
                {
                    _description = value;
                    System.String info = "Description";
                    ((Solbetec.Qpd2.Operations.OperationsScheme)this).raise_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(info));
                }
            }
        }
    public System.Boolean ReadOnly
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return _readOnly;
            }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            set
            {
                // No PropertyChanged is raised here, even though ImageIndex depends on this flag.
                _readOnly = value;
            }
        }
    /// <summary>
    /// Computed from ReadOnly on every read: editable schemes give 1 and read-only ones give 0. The
    /// setter ignores its value.
    /// </summary>
    public System.Int32 ImageIndex
        {
            get
            {
                int result;
                if (!_readOnly)
                {
                    result = 1;
                }
                else
                {
                    result = 0;
                }
                return result;
            }
            set
            {
            }
        }
    public Solbetec.Qpd2.Operations.OperationsSettingsList Operations
        {
            get
            {
                return _operations;
            }
            set
            {
                // Replaces the list without notification and accepts null.
                _operations = value;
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
    public override System.String ToString()
        {
            // An unnamed scheme gives an empty string.
            return _name;
        }
    /// <summary>
    /// Shallow copy: the clone shares the Operations list, the Area and the current PropertyChanged
    /// subscribers with the original.
    /// </summary>
    public virtual System.Object Clone()
        {
            return ((Solbetec.Qpd2.Operations.OperationsScheme)this).MemberwiseClone();
        }
    /// <summary>
    /// Has the same effect as the inline raise calls in the setters.
    /// </summary>
    private void NotifyPropertyChanged(System.String info)
        {
            ((Solbetec.Qpd2.Operations.OperationsScheme)this).raise_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(info));
        }
    public virtual event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            // Synchronized locks the instance, so concurrent add and remove calls cannot lose a
            // handler during the combine-and-store step.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                _propertyChanged = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Combine(_propertyChanged, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                _propertyChanged = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Remove(_propertyChanged, value);
            }
        }

    [System.Runtime.CompilerServices.SpecialName]
        protected virtual void raise_PropertyChanged(System.Object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The field is copied first, so a handler removed on another thread after the null
            // check cannot lead to a null call.
            System.ComponentModel.PropertyChangedEventHandler propertyChangedEvent = this._propertyChanged;
            if (propertyChangedEvent != null)
            {
                propertyChangedEvent(sender, e);
            }
        }

    /// <summary>
    /// No resources to release; disposal leaves the operations and subscribers in place.
    /// </summary>
    protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
        }
    public void Dispose()
        {
            ((Solbetec.Qpd2.Operations.OperationsScheme)this).Dispose(true);
            System.GC.SuppressFinalize(this);
        }
}

}
