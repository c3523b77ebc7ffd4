/// <summary>
/// Owns a native list of 32-bit values; NativeRow copies it into its primary and secondary lists.
/// </summary>
public unsafe class NativeObject : System.IDisposable
{
	private NativeList* list = (NativeList*)Crt.malloc((uint)sizeof(NativeList));

	public void* c()
	{
		return list;
	}

	public void Dispose()
	{
		if (list != null)
		{
			StdVector.Free(list);
			Crt.free(list);
			list = null;
		}
	}
}
