/*
 * Converts DataFlags between bit masks and lists, and enforces a rule linking the accepted flag to
 * the deselect flags. ToFlagList splits a mask into the nonzero members whose bits are all set,
 * and ToMask ORs a list back into a mask. AddFlag and RemoveFlag edit a mask in list form, run
 * Normalize on it and then recompose it. The value 262144, also held in AcceptedMask, is the
 * cut-off used by HasNoListedFlags, GetAllFlags and IsMaskExcluded.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using Solbetec.SharedFiles.Qpd;

public unsafe class DataFlagsHelper {
	/// <summary>
	/// An empty sequence gives 0, and a repeated flag changes nothing because OR is idempotent.
	/// </summary>
	public static uint ToMask(IEnumerable<DataFlags> lstFlgs) {
		uint num = 0U;
		foreach (DataFlags current in lstFlgs)
			num |= (uint)current;
		return num;
	}

	public static List<DataFlags> ToFlagList(uint value) {
		List<DataFlags> list = new List<DataFlags>();
		// A member counts only if all of its bits are in value. Bits with no matching member are
		// dropped, and a multi-bit member appears only when every one of its bits is set.
		foreach (DataFlags dataFlags in Enum.GetValues(typeof(DataFlags))) {
			uint num = (uint)dataFlags;
			// Zero-valued members are skipped because (0 & value) == 0 would otherwise match every
			// mask.
			if (num != 0U && (num & value) == num)
				list.Add(dataFlags);
		}
		return list;
	}

	public static bool HasNoListedFlags(List<DataFlags> lstFlgs) {
		foreach (DataFlags dataFlags in Enum.GetValues(typeof(DataFlags))) {
			uint num = (uint)dataFlags;
			// Only nonzero members below 262144 count, so a list holding only higher members, or
			// nothing at all, returns true.
			if (num != 0U && num < 262144U && lstFlgs.Contains(dataFlags))
				return false;
		}
		return true;
	}

	public static bool IsMaskValid(uint value) {
		// True when none of the members that ToFlagList finds in the mask lies below 262144.
		return DataFlagsHelper.HasNoListedFlags(DataFlagsHelper.ToFlagList(value));
	}

	public static bool IsMaskExcluded(uint valueToReverse, uint value) {
		// Toggles the AcceptedMask bit of valueToReverse before the overlap test. For example,
		// valueToReverse 0 and value 262144 become 262144 & 262144, which is nonzero, so the
		// result is false.
		if ((DataFlagsHelper.AcceptedMask & valueToReverse) != 0U)
			valueToReverse &= ~DataFlagsHelper.AcceptedMask;
		else
			valueToReverse |= DataFlagsHelper.AcceptedMask;
		return (valueToReverse & value) == 0U;
	}

	public static bool HasNoOverlap(uint valueToReverse, List<DataFlags> lstFlgs) {
		// List form of IsMaskExcluded: statusValAccepted is toggled in the list built from
		// valueToReverse, and any member shared with lstFlgs gives false.
		List<DataFlags> list = DataFlagsHelper.ToFlagList(valueToReverse);
		if (list.Contains(DataFlags.statusValAccepted))
			list.Remove(DataFlags.statusValAccepted);
		else
			list.Add(DataFlags.statusValAccepted);
		foreach (DataFlags item in list)
			if (lstFlgs.Contains(item))
				return false;
		return true;
	}

	public static uint GetAllFlags() {
		uint num = 0U;
		foreach (DataFlags dataFlags in Enum.GetValues(typeof(DataFlags))) {
			// Uses <=, so a member equal to 262144 is included, unlike the < test in
			// HasNoListedFlags.
			if ((uint)dataFlags <= 262144U)
				num |= (uint)dataFlags;
		}
		return num;
	}

	public static List<DataFlags> GetStandardFlags() {
		List<DataFlags> list = new List<DataFlags>();
		foreach (DataFlags dataFlags in Enum.GetValues(typeof(DataFlags))) {
			uint num = (uint)dataFlags;
			// Keeps nonzero members strictly below 4095.
			if (num != 0U && num < 4095U)
				list.Add(dataFlags);
		}
		return list;
	}

	public static List<DataFlags> GetDefaultFlags() {
		List<DataFlags> list = new List<DataFlags>();
		// Builds a new list on each call, so a caller can change the result without affecting
		// later calls.
		list.Add(DataFlags.statusValAccepted);
		return list;
	}

	public static uint AddFlag(DataFlags value, uint orgValue) {
		// Works in list form so that Normalize can adjust statusValAccepted. For example, adding
		// statusValDeSelect_Z to a mask that holds statusValAccepted returns a mask without
		// statusValAccepted.
		List<DataFlags> lstFlgs = DataFlagsHelper.ToFlagList(orgValue);
		lstFlgs.Add(value);
		lstFlgs = DataFlagsHelper.Normalize(lstFlgs);
		return DataFlagsHelper.ToMask(lstFlgs);
	}

	public static uint RemoveFlag(DataFlags value, uint orgValue) {
		List<DataFlags> lstFlgs = DataFlagsHelper.ToFlagList(orgValue);
		// List.Remove drops one occurrence and does nothing if value is absent. After the last
		// deselect flag is removed, Normalize adds statusValAccepted back.
		lstFlgs.Remove(value);
		lstFlgs = DataFlagsHelper.Normalize(lstFlgs);
		return DataFlagsHelper.ToMask(lstFlgs);
	}

	private static List<DataFlags> Normalize(List<DataFlags> lstFlgs) {
		// Changes the given list in place and returns the same instance.
		if (lstFlgs.Contains(DataFlags.statusValDeSelect_XY) || lstFlgs.Contains(DataFlags.statusValDeSelect_Z)) {
			if (lstFlgs.Contains(DataFlags.statusValAccepted))
				lstFlgs.Remove(DataFlags.statusValAccepted);
		} else if (!lstFlgs.Contains(DataFlags.statusValAccepted))
			lstFlgs.Add(DataFlags.statusValAccepted);
		return lstFlgs;
	}

	/// <summary>
	/// IsMaskExcluded toggles this bit; it is a writable static field, so changing it affects every
	/// later call.
	/// </summary>
	public static uint AcceptedMask = 262144U;
}
