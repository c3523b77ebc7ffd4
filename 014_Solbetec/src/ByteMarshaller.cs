/*
 * Moves raw bytes and native values between unmanaged memory and managed types. It copies a native
 * buffer into a new array, copies an array into a buffer from Module1.a, reads a structure from
 * bytes, and turns a native time into a DateTime.
 */
using System;
using System.Runtime.InteropServices;

public class ByteMarshaller
{
	public static unsafe byte[] CopyToManaged(byte* source, int length)
	{
		byte[] result;
		// A null pointer or a zero length yields an empty array, never null.
		if (source != null && length != 0)
		{
			byte[] array = new byte[length];
			IntPtr sourcePointer = new IntPtr((void*)source);
			Marshal.Copy(sourcePointer, array, 0, length);
			result = array;
		}
		else
		{
			result = new byte[0];
		}
		return result;
	}

	public static unsafe byte* CopyToNative(byte[] data)
	{
		byte* result;
		int num = data.Length;
		// An empty array yields a null pointer, and Module1.a is not called.
		if (num == 0)
		{
			result = null;
		}
		else
		{
			byte* ptr = (byte*)Module1.a((uint)num);
			IntPtr destination = new IntPtr((void*)ptr);
			Marshal.Copy(data, 0, destination, data.Length);
			result = ptr;
		}
		return result;
	}

	/// <summary>The value of the given blittable type that the bytes hold.</summary>
	public static unsafe object a(byte[] data, Type type)
	{
		fixed (byte* bytes = data)
		{
			return Marshal.PtrToStructure(new IntPtr(bytes), type);
		}
	}

	/// <summary>A native time as a UTC DateTime (an unset time gives 1970-01-01).</summary>
	public static unsafe DateTime ToDateTime(NativeTimestamp* time)
	{
		return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(Module1.ToDateValue((awg*)time));
	}
}
