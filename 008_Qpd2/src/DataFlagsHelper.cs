/*
 * Converts between uint bit masks and lists of DataFlags members, and keeps the accepted bit
 * consistent with the two deselect bits. ExpandFlags turns a mask into the members wholly
 * contained in it, and CombineFlags ORs a list back into a mask. AddFlag and RemoveFlag round-trip
 * through both, calling NormalizeAccepted in between. The remaining methods test masks or lists
 * against filters, and two of them first invert the accepted bit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Solbetec.Qpd2;

public class DataFlagsHelper
{
	/// <summary>
	/// Same bit as DataFlags.statusValAccepted, bit 18.
	/// </summary>
	public static uint AcceptedMask = 262144u;

	public static uint CombineFlags(IEnumerable<DataFlags> flags)
	{
		// An empty sequence yields 0, and duplicates change nothing because the bits are ORed.
		uint num = 0u;
		using IEnumerator<DataFlags> enumerator = flags.GetEnumerator();
		while (enumerator.MoveNext())
		{
			DataFlags current = enumerator.Current;
			num |= (uint)current;
		}
		return num;
	}

	public static List<DataFlags> ExpandFlags(uint mask)
	{
		List<DataFlags> list = new List<DataFlags>();
		IEnumerator enumerator = Enum.GetValues(typeof(DataFlags)).GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				DataFlags dataFlags = (DataFlags)enumerator.Current;
				// statusOK is 0 and would match every mask, so it is skipped.
				if (dataFlags == DataFlags.statusOK)
				{
					continue;
				}
				// A member is kept only if all its bits are in mask, so composites appear too.
				// Mask 0xFFF yields the twelve record flags plus statusInvalid, while mask 0x3
				// yields only statusRecBlockedDepth and statusRecBlockedRange.
				if (((uint)dataFlags & mask) == (uint)dataFlags)
				{
					list.Add(dataFlags);
				}
			}
		}
		finally
		{
			if (enumerator is IDisposable disposable)
			{
				disposable.Dispose();
			}
		}
		return list;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	public static bool HasNoneOf(List<DataFlags> flags)
	{
		foreach (DataFlags item in Enum.GetValues(typeof(DataFlags)))
		{
			uint num = (uint)item;
			// In unsigned arithmetic, num - 1 <= 262142 holds only for values 1 to 262143.
			// statusOK wraps to 0xFFFFFFFF, and statusValAccepted, every higher member and every
			// negative member fall outside. So the result is false if the list holds any record or
			// validation flag below accepted.
			if ((num - 1) <= 262142 && flags.Contains(item))
			{
				return false;
			}
		}
		return true;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	public static bool IsValidMask(uint mask)
	{
		// True only when mask has none of bits 0 through 17 set: 0x40000 passes, while 0x40080
		// fails because statusRecDespiked expands out of it.
		return HasNoneOf(ExpandFlags(mask));
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	public static bool PassesAcceptedMask(uint mask, uint filter)
	{
		// Inverts the accepted bit before testing. Mask 0 with filter 0x40000 becomes 0x40000 and
		// fails, while mask 0x40000 with the same filter becomes 0 and passes.
		if ((AcceptedMask & mask) != 0)
		{
			mask &= ~AcceptedMask;
		}
		else
		{
			mask |= AcceptedMask;
		}
		int num;
		if ((mask & filter) == 0)
		{
			num = 1;
		}
		else
		{
			num = 0;
		}
		return (byte)num != 0;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	public static bool MatchesAfterToggle(uint mask, List<DataFlags> excluded)
	{
		List<DataFlags> list = ExpandFlags(mask);
		// Same inversion as PassesAcceptedMask, but applied to the expanded list rather than to
		// the bits.
		if (list.Contains(DataFlags.statusValAccepted))
		{
			list.Remove(DataFlags.statusValAccepted);
		}
		else
		{
			list.Add(DataFlags.statusValAccepted);
		}
		foreach (DataFlags item in list)
		{
			if (excluded.Contains(item))
			{
				return false;
			}
		}
		return true;
	}

	public static uint GetAllFlagsUpToAccepted()
	{
		uint num = 0u;
		IEnumerator enumerator = Enum.GetValues(typeof(DataFlags)).GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				DataFlags dataFlags = (DataFlags)enumerator.Current;
				// Keeps members up to and including accepted; negative members become large
				// unsigned values and drop out, so the result is 0x7FFFF.
				if ((uint)dataFlags <= 262144u)
				{
					num |= (uint)dataFlags;
				}
			}
		}
		finally
		{
			if (enumerator is IDisposable disposable)
			{
				disposable.Dispose();
			}
		}
		return num;
	}

	public static List<DataFlags> GetRecordFlags()
	{
		List<DataFlags> list = new List<DataFlags>();
		IEnumerator enumerator = Enum.GetValues(typeof(DataFlags)).GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				DataFlags dataFlags = (DataFlags)enumerator.Current;
				if (dataFlags == DataFlags.statusOK)
				{
					continue;
				}
				// Keeps values 1 to 2048, the single record bits; statusInvalid (4095) itself is
				// excluded.
				if ((uint)dataFlags < 4095)
				{
					list.Add(dataFlags);
				}
			}
		}
		finally
		{
			if (enumerator is IDisposable disposable)
			{
				disposable.Dispose();
			}
		}
		return list;
	}

	public static List<DataFlags> CreateAcceptedList()
	{
		List<DataFlags> list = new List<DataFlags>();
		list.Add(DataFlags.statusValAccepted);
		return list;
	}

	public static uint AddFlag(DataFlags flag, uint mask)
	{
		List<DataFlags> list = ExpandFlags(mask);
		list.Add(flag);
		// Example: AddFlag(statusValDeSelect_Z, 0x40000) expands to [statusValAccepted], adds the
		// deselect flag, drops accepted and returns 0x20000.
		list = NormalizeAccepted(list);
		return CombineFlags(list);
	}

	public static uint RemoveFlag(DataFlags flag, uint mask)
	{
		List<DataFlags> list = ExpandFlags(mask);
		// List.Remove drops only the first match and ignores an absent flag. Normalization can
		// then add accepted back: removing statusValDeSelect_XY from 0x10000 returns 0x40000.
		list.Remove(flag);
		list = NormalizeAccepted(list);
		return CombineFlags(list);
	}

	private static List<DataFlags> NormalizeAccepted(List<DataFlags> flags)
	{
		// Invariant: accepted is set exactly when neither deselect flag is present.
		if (!flags.Contains(DataFlags.statusValDeSelect_XY) && !flags.Contains(DataFlags.statusValDeSelect_Z))
		{
			if (!flags.Contains(DataFlags.statusValAccepted))
			{
				flags.Add(DataFlags.statusValAccepted);
			}
		}
		else if (flags.Contains(DataFlags.statusValAccepted))
		{
			flags.Remove(DataFlags.statusValAccepted);
		}
		return flags;
	}
}
