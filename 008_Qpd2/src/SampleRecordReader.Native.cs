public partial class SampleRecordReader
{
	/// <summary>Opens the per-sample records of a file; each HasSample reads the next one.</summary>
	public unsafe SampleRecordReader(string fileName)
	{
		this.__reader = Module1.DYNAMIC_QPDF_ALIGNMENT_UNCERTAINTY_Open(fileName);
		this.__record = (fdv*)Crt.malloc((uint)sizeof(fdv));
	}

	private unsafe void Release()
	{
		this.Free();
		Crt.free(this.__record);
		this.__record = null;
	}
}
