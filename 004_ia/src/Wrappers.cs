/*
 * Managed wrappers over native structures reached through raw pointers, plus helpers that release
 * unmanaged memory. NativeContext, NativeElement and NativeEntryList either wrap a caller's
 * pointer or build their own block through Module1 calls. Their fields are read and written at
 * fixed byte offsets from that pointer. A context's element is a view 8 bytes into the context's
 * own block, so it must not be used after the context is gone. The ia namespace holds the
 * exceptions for module-load failures; the handler variant carries a nested exception alongside
 * the primary one.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Permissions;
using System.Runtime.Serialization;

public partial class NativeContext : IDisposable
{
	public enum Mode
	{
		Default,
		Read,
		Write
	}

	/// <summary>
	/// Set from the caller's handle, where ownsNative is false, or from the parameterless
	/// constructor, where it is true.
	/// </summary>
	private unsafe f4a* native;

	private bool ownsNative;

	/// <summary>
	/// Built with the borrowing NativeElement constructor, so it never owns the memory it points
	/// into.
	/// </summary>
	private NativeElement element;

	private ParameterBlock parameters;

	public NativeElement Element => element;

	public ParameterBlock Parameters => parameters;

	public unsafe f4a* NativePointer => native;

	public unsafe NativeContext(f4a* handle)
	{
		this.native = handle;
		ownsNative = false;
		// The element starts 8 bytes past the context, e.g. a handle at 0x1000 gives an element at
		// 0x1008.
		element = new NativeElement((f4b*)((nint)handle + 8));
		parameters = new ParameterBlock();
	}

	public unsafe NativeContext()
	{
		// Passes the size 336 to Module1.b and hands any non-null result to Module1.d; a null
		// result leaves created null and skips the call to d.
		f4a* memory = (f4a*)Module1.b(336u);
		f4a* created;
		bool constructed = false;
		// The constructed flag lets the finally block return memory to Module1.b only when
		// Module1.d throws; after a successful call the finally does nothing.
		try
		{
			created = memory != null ? Module1.d(memory) : null;
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				Module1.b((void*)memory);
			}
		}
		// When memory was null, native is null here and the element view is based at address 8.
		native = created;
		ownsNative = true;
		element = new NativeElement((f4b*)((nint)created + 8));
		parameters = new ParameterBlock();
	}

	private void Destroy()
	{
		a();
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe bool IsValid()
	{
		return Module1.c(native);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe bool IsOpen()
	{
		return Module1.b(native);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe bool Process()
	{
		// Passes the native pointer, the unmanaged form of Parameters from parameters.b() cast to
		// f5b*, and the value 255 as f4m.
		return Module1.a(native, (f5b*)parameters.b(), (f4m)255);
	}

	[HandleProcessCorruptedStateExceptions]
	protected virtual void ReleaseResources(
		[MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			a();
			return;
		}
		a();
	}

	public void Dispose()
	{
		ReleaseResources(true);
		GC.SuppressFinalize(this);
	}
}

public partial class NativeElement : IDisposable
{
	/// <summary>
	/// Every property dereferences this pointer directly, so it needs a live pointer; nothing
	/// checks for null.
	/// </summary>
	private unsafe f4b* native;

	private bool ownsNative;

	/// <summary>
	/// Read-only 32-bit int at offset 8.
	/// </summary>
	public unsafe int Id => *(int*)((nint)native + 8);

	/// <summary>
	/// Built from the doubles at offsets 64 and 72 into a new Vertex, so changing that copy never
	/// writes back to native memory.
	/// </summary>
	public unsafe Solbetec.Geometry.Vertex Position
	{
		get
		{
			f4b* ptr = native;
			return new Solbetec.Geometry.Vertex(*(double*)((nint)ptr + 64), *(double*)((nint)ptr + 72));
		}
	}

	/// <summary>
	/// Stored right after the second Position coordinate (72 + 8 = 80).
	/// </summary>
	public unsafe double Distance
	{
		get
		{
			return *(double*)((nint)native + 80);
		}
		set
		{
			*(double*)((nint)native + 80) = value;
		}
	}

	/// <summary>
	/// Stored at offset 240 in the 64-bit DateTime.ToBinary form, which keeps the Kind; the getter
	/// decodes with FromBinary, so native writers must use the same encoding.
	/// </summary>
	public unsafe DateTime Timestamp
	{
		get
		{
			return System.DateTime.FromBinary(*(long*)((nint)native + 240));
		}
		set
		{
			long value2 = value.ToBinary();
			*(long*)((nint)native + 240) = value2;
		}
	}

	/// <summary>
	/// Reads the byte at offset 132 as signed, so any nonzero value is true, while the setter
	/// stores only 1 or 0.
	/// </summary>
	public unsafe bool IsActive
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get
		{
			return *(sbyte*)((nint)native + 132) != 0;
		}
		[param: MarshalAs(UnmanagedType.U1)]
		set
		{
			*(byte*)((nint)native + 132) = (value ? (byte)1 : (byte)0);
		}
	}

	public unsafe int Category
	{
		get
		{
			return *(int*)((nint)native + 136);
		}
		set
		{
			*(int*)((nint)native + 136) = value;
		}
	}

	public unsafe float Weight
	{
		get
		{
			return *(float*)((nint)native + 144);
		}
		set
		{
			*(float*)((nint)native + 144) = value;
		}
	}

	/// <summary>
	/// The bits are reinterpreted, not converted: uint 0xFF000000 is stored as the int -16777216
	/// and read back unchanged.
	/// </summary>
	public unsafe uint Color
	{
		get
		{
			return (uint)(*(int*)((nint)native + 164));
		}
		set
		{
			*(int*)((nint)native + 164) = (int)value;
		}
	}

	public unsafe f4b* NativePointer => native;

	public unsafe NativeElement(f4b* handle)
	{
		this.native = handle;
		ownsNative = false;
	}

	public unsafe NativeElement()
	{
		// Same pattern as NativeContext, with size 304 and Module1.e.
		f4b* memory = (f4b*)Module1.b(304u);
		bool constructed = false;
		f4b* created;
		try
		{
			created = memory != null ? Module1.e(memory) : null;
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				Module1.b((void*)memory);
			}
		}
		native = created;
		ownsNative = true;
	}

	private void Destroy()
	{
		a();
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe bool IsValid()
	{
		return Module1.d(native);
	}

	public unsafe void Release()
	{
		Module1.b(native);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe bool HasIndex(int index)
	{
		// The index is forwarded unchanged, with no range check on the managed side.
		return Module1.a(native, index);
	}

	public unsafe void Reset()
	{
		Module1.c(native);
	}

	[HandleProcessCorruptedStateExceptions]
	protected virtual void ReleaseResources(
		[MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		// With true, Destroy is called, which itself calls a(); with false, a() is called
		// directly, so both paths end in a().
		if (disposing)
		{
			Destroy();
			return;
		}
		a();
	}

	public void Dispose()
	{
		ReleaseResources(true);
		GC.SuppressFinalize(this);
	}
}

internal class FeatureFlags
{
	/// <summary>
	/// NativeBuffer and UnmanagedString inherit from this class, but the static field is one value
	/// shared by all of them.
	/// </summary>
	public static bool Enabled = true;
}

internal class DisposableCollection : IDisposable
{
	/// <summary>
	/// Items of any type may be added, and only those implementing IDisposable are disposed, in
	/// list order. The list is not cleared, so a second Dispose disposes them again. An exception
	/// from one item stops the rest.
	/// </summary>
	internal readonly LinkedList<object> items = new LinkedList<object>();

	private void DisposeItems()
	{
		foreach (object item in items)
		{
			if (item is IDisposable)
			{
				((IDisposable)item).Dispose();
			}
		}
	}

	protected virtual void ReleaseResources(
		[MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			DisposeItems();
		}
	}

	public void Dispose()
	{
		ReleaseResources(true);
		GC.SuppressFinalize(this);
	}
}

internal class NativeBuffer : FeatureFlags, IDisposable
{
	private unsafe sbyte* data;

	private unsafe void Free()
	{
		Module1.a((void*)data);
		// Nulling data means any later release passes null to Module1.a.
		data = null;
	}

	[HandleProcessCorruptedStateExceptions]
	protected virtual unsafe void ReleaseResources(
		[MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			Module1.a((void*)data);
			data = null;
			return;
		}
		Free();
	}

	public void Dispose()
	{
		ReleaseResources(true);
		GC.SuppressFinalize(this);
	}
}

internal class UnmanagedString : FeatureFlags, IDisposable
{
	private IntPtr handle;

	public unsafe UnmanagedString(char** target, string text)
	{
		// StringToHGlobalUni copies text as UTF-16 into unmanaged memory, and its address is
		// written into *target, so the caller's pointer is valid only until this object is
		// disposed. A null text gives IntPtr.Zero, which leaves *target null.
		handle = Marshal.StringToHGlobalUni(text);
		*target = (char*)handle.ToPointer();
	}

	private void Free()
	{
		// The zero check and reset make repeated disposal free the block only once.
		if (handle != IntPtr.Zero)
		{
			Marshal.FreeHGlobal(handle);
			handle = IntPtr.Zero;
		}
	}

	[HandleProcessCorruptedStateExceptions]
	protected virtual void ReleaseResources(
		[MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			Free();
			return;
		}
		Free();
	}

	public void Dispose()
	{
		ReleaseResources(true);
		GC.SuppressFinalize(this);
	}
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 24)]
[UnsafeValueType]
internal struct NativeRange
{
	/// <summary>
	/// Zeroes the ints at offsets 16 and 20 first. Module1.a then gets the target with false and 0,
	/// and after that target, source, 0 and uint.MaxValue.
	/// </summary>
	[SpecialName]
	public unsafe static void CopyFrom(NativeRange* target, NativeRange* source)
	{
		*(int*)((nint)target + 16) = 0;
		*(int*)((nint)target + 20) = 0;
		Module1.a(target, false, 0u);
		Module1.a(target, source, 0u, uint.MaxValue);
	}

	[SpecialName]
	public unsafe static void Clear(NativeRange* target)
	{
		Module1.a(target, true, 0u);
	}
}

public class ReservedToken
{
}

public partial class NativeEntryList : IDisposable
{
	private unsafe f7k* native;

	private ParameterBlock parameters;

	public ParameterBlock Parameters => parameters;

	public unsafe f7k* NativePointer => native;

	public unsafe NativeEntryList()
	{
		f7k* memory = (f7k*)Module1.b(40u);
		bool constructed = false;
		f7k* created;
		try
		{
			created = memory != null ? Module1.b(memory) : null;
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				Module1.b((void*)memory);
			}
		}
		native = created;
		parameters = new ParameterBlock();
	}

	private void Destroy()
	{
		a();
	}

	public unsafe void Flush()
	{
		Module1.a(native);
	}

	public unsafe void FlushEntries()
	{
		Module1.a((f7r*)((nint)native + 28));
	}

	/// <summary>
	/// The block at offset 28 holds two ints at +0 and +4, and the count is their difference
	/// divided by 336. For example, 0x2000 and 0x2540 differ by 1344, giving 4; integer division
	/// drops any remainder.
	/// </summary>
	public unsafe int GetEntryCount()
	{
		f7r* entries = (f7r*)((nint)native + 28);
		return (*(int*)((nint)entries + 4) - *(int*)entries) / 336;
	}

	[HandleProcessCorruptedStateExceptions]
	protected virtual void ReleaseResources(
		[MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			a();
			return;
		}
		a();
	}

	public void Dispose()
	{
		ReleaseResources(true);
		GC.SuppressFinalize(this);
	}
}

namespace ia
{
	[Serializable]
	internal class ModuleLoadException : Exception
	{
		public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

		protected ModuleLoadException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public ModuleLoadException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		public ModuleLoadException(string message)
			: base(message)
		{
		}
	}
	[Serializable]
	internal class ModuleLoadExceptionHandlerException : ModuleLoadException
	{
		/// <summary>
		/// Placeholder 0 is the runtime type, 1 the message, 2 the inner (primary) exception text
		/// and 3 the nested exception text.
		/// </summary>
		private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

		private Exception nestedException;

		public Exception NestedException
		{
			get
			{
				return nestedException;
			}
			set
			{
				nestedException = value;
			}
		}

		protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// Reads the value stored by GetObjectData, so both must use the key "NestedException".
			NestedException = (Exception)info.GetValue("NestedException", typeof(Exception));
		}

		public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nested)
			: base(message, innerException)
		{
			NestedException = nested;
		}

		public override string ToString()
		{
			// A missing message, inner or nested exception becomes an empty string, so the text
			// always has all four sections, possibly blank.
			string innerText = ((InnerException != null) ? InnerException.ToString() : string.Empty);
			string nestedText = ((NestedException != null) ? NestedException.ToString() : string.Empty);
			object[] values = new object[4];
			Type type = GetType();
			values[0] = type;
			values[1] = ((Message != null) ? Message : string.Empty);
			values[2] = ((innerText != null) ? innerText : string.Empty);
			values[3] = ((nestedText != null) ? nestedText : string.Empty);
			return string.Format(formatString, values);
		}

		[SecurityCritical]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("NestedException", NestedException, typeof(Exception));
		}
	}
}
