using System;
using System.Runtime.InteropServices;

public class ByteMarshaller
{
	public static unsafe byte[] CopyToManaged(byte* source, int length)
	{
		byte[] result;
		// A null source or a zero length gives an empty array, never null. A negative length
		// throws when the array is created.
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
		// An empty array returns null instead of an allocation.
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
}
