/*
 * Type codes for field values: Unknown is zero, then Boolean, signed and unsigned integer widths,
 * Single, Double, String and Array.
 */
using System;

namespace Solbetec.File.Generic
{
	/// <summary>
	/// Summary description for ObjectFieldValueType.
	/// </summary>
	public enum ObjectFieldValueType
	{
		Unknown = 0,
		Boolean = 1,
		SignedChar = 2,
		UnsignedChar = 3,
		SignedShort = 4,
		UnsignedShort = 5,
		SignedInteger = 6,
		UnsignedInteger = 7,
		Single = 8,
		Double = 9,
		String = 10,
		Array = 11
	}
}
