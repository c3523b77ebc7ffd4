public unsafe partial class NativeRow
{
	/// <summary>Frees an owned row and its lists; a borrowed row stays with its table.</summary>
	private void ReleaseNative()
	{
		if (ownsRow && row != null)
		{
			Module1.DestroyRow(row);
			Module1.b(row);
			row = null;
		}
	}
}
