/*
 * Validates one BinningSettings by wrapping it in a one-item list and returning the list
 * overload's result.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

public partial class SettingsValidator
{
	[return: MarshalAs(UnmanagedType.U1)]
	public static bool Validate(BinningSettings settings)
	{
		List<BinningSettings> list = new List<BinningSettings>();
		list.Add(settings);
		return Validate(list);
	}
}
