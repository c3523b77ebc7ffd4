public unsafe partial class NativeRecordCollection
{
	/// <summary>Frees the records, their samples, the table rows and the set itself.</summary>
	private void ReleaseNative()
	{
		if (recordSet != null)
		{
			Module1.DestroyRecordSet(recordSet);
			Module1.b(recordSet);
			recordSet = null;
		}
	}
}
