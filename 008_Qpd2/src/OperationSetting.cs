/// <summary>
/// Abstract base for every operation setting. Subclasses must supply Clone and may override
/// OperationType, which reports Unknown here. They may also override Dispose7, which Dispose calls
/// with true before suppressing finalization.
/// </summary>
public abstract class OperationSetting : System.ICloneable, System.IDisposable {
    public abstract object Clone();

    public virtual Solbetec.Qpd2.Operations.OperationSettingsType OperationType
    {
        get
        {
            return Solbetec.Qpd2.Operations.OperationSettingsType.Unknown;
        }
    }
    protected virtual void Dispose7([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
    {
    }
    public void Dispose()
        {
            this.Dispose7(true);
            System.GC.SuppressFinalize(this);
        }
}
