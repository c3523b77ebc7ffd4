public partial class DeviceHandle
{
	/// <summary>Unloads the alignment and frees the native object.</summary>
	private unsafe void Release()
	{
		if (this.__impl != null)
		{
			Module1.DYNAMIC_QPDF_ALIGNMENT__UNLOADInternal(this.__impl);
			Module1.operator_delete(this.__impl);
			this.__impl = null;
		}
	}
}
