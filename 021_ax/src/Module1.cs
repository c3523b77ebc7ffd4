/*
 * Links managed code to a native module. It declares native entry points that return co3 status
 * values and turns those statuses into text. It also keeps the load and unload bookkeeping.
 * Loading starts with AllocateModuleHandle, which puts a GCHandle in the module's first four
 * bytes. LoadNativeModule then stores stage messages in that handle and counts the load in ca, so
 * that OnLoadFailed or OnProcessExit can undo it with the same decrement-then-cleanup step. A
 * separate count, LockCount, controls creation of a stored target, which must exist before either
 * 128-byte table is allocated and kept in EncodePointer form.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using ax;

internal partial class Module1
{
	/// <summary>
	/// OnProcessExit uses this as a once-only gate: Interlocked.Exchange sets it to 1, and only the
	/// caller that saw 0 runs the cleanup. FixedAddressValueType keeps each of these static value
	/// fields at one fixed address for its whole lifetime, so native code can hold a pointer to it.
	/// </summary>
	[FixedAddressValueType]
	internal static int UnloadState;

	[FixedAddressValueType]
	internal static cpi.a PendingHandle;

	[FixedAddressValueType]
	internal static bool IsRegistered;

	[FixedAddressValueType]
	internal static cpi.a LoadedHandle;

	/// <summary>
	/// OnProcessExit does nothing while this is 0; ClearUnloadRegistration sets it to 0.
	/// </summary>
	[FixedAddressValueType]
	internal static int UnloadRegistered;

	[FixedAddressValueType]
	internal static cpi.a PrimaryHandle;

	[FixedAddressValueType]
	internal static cpi.a SecondaryHandle;

	/// <summary>
	/// Set to 32 by InitializePrimaryTable in the same step that allocates the 128-byte
	/// PrimaryTable block.
	/// </summary>
	[FixedAddressValueType]
	internal static uint TableSize;

	/// <summary>
	/// Holds an EncodePointer result, not a raw address, so it must go through DecodePointer before
	/// use. A table of delegate*&lt;void&gt; entries, typed void* as Mono cannot lay out a static field
	/// of a pointer to a function pointer.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe void* PrimaryTable;

	/// <summary>
	/// Receives the same encoded value as PrimaryTable when the table is created, so the two start
	/// out equal and this one must also be decoded before use.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe void* PrimaryTableCopy;

	/// <summary>
	/// Raw GCHandle value read by GetStoredHandleTarget, where null means no handle.
	/// StoreHandleTarget nulls it before calling a.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe void* HandlePointer;

	/// <summary>
	/// Reference count for AcquireReference and ReleaseReference. It is reset to 0 whenever a new
	/// target is stored, and a release that brings it to 0 calls n.
	/// </summary>
	[FixedAddressValueType]
	internal static int LockCount;

	/// <summary>
	/// Kernel32 pair: EncodePointer returns an encoded form of a pointer, and only DecodePointer in
	/// the same process turns it back into the original address.
	/// </summary>
	[DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
	[SuppressUnmanagedCodeSecurity]
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	public static extern unsafe void* DecodePointer(void* p0);

	[DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* EncodePointer(void* p0);

	/// <summary>
	/// MethodImplOptions.Unmanaged marks each of these as implemented in native code. Each returns
	/// a co3 status of the kind GetErrorMessage turns into text.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe co3 InvokeNativeWithContext(co4 p0, co7* p1, co8* p2);

	/// <summary>
	/// The three buffer calls share one parameter list but bind separate native routines.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe co3 CallNativeBuffers(byte* p0, co5 p1, int p2, co4 p3, byte* p4, int p5, co4 p6, cpa* p7, int p8);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe co3 CallNativeBuffersChecked(byte* p0, co5 p1, int p2, co4 p3, byte* p4, int p5, co4 p6, cpa* p7, int p8);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe co3 CallNativeBuffersAlt(byte* p0, co5 p1, int p2, co4 p3, byte* p4, int p5, co4 p6, cpa* p7, int p8);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* GetNativeHandle();

	[SuppressUnmanagedCodeSecurity]
	internal static partial void SetNativeFlag(int p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	internal static extern void ResetNativeState();

	[SuppressUnmanagedCodeSecurity]
	internal static partial void SetNativeMask(uint p0);

	/// <summary>
	/// OnDomainUnload calls this only while cd is set, and clears cd right after.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	internal static partial void NativeShutdown();

	[SuppressUnmanagedCodeSecurity]
	internal static unsafe partial int NativeQuery(cpq* p0);

	/// <summary>
	/// Maps a co3 status to fixed text with a flat switch. Some values have no case: -165, -89 to
	/// -84, -68, everything from -9997 to -180, anything below -9999 and anything above 31. These
	/// fall to default and return an empty string, as -3 and -1 do. IppException.Message then shows
	/// the IPPI Error or Warning prefix with nothing after it.
	/// </summary>
	internal static string GetErrorMessage(co3 status)
	{
		switch ((int)status)
		{
			case -9999:
				return "The requested mode is currently not supported";
			case -9998:
				return "The target cpu is not supported";
			case -179:
				return "Not positive-definite matrix";
			case -178:
				return "ECC: Bad ephemeral key";
			case -177:
				return "ECC: Bad message diges";
			case -176:
				return "ECC: Invalid share key";
			case -175:
				return "ECC: Invalid public key";
			case -174:
				return "ECC: Invalid private key ";
			case -173:
				return "ECC: Point out of EC";
			case -172:
				return "ECC: Invalid Flag";
			case -171:
				return "Error in fields IppMP3FrameHeader structure ";
			case -170:
				return "Error in fields IppMP3SideInfo structure";
			case -169:
				return "Step for Block less than 8";
			case -168:
				return "Step for MB less than 16";
			case -167:
				return "AAC: Invalid number of elements for one program";
			case -166:
				return "AAC: Invalid section codebook";
			case -164:
				return "AAC: Invalid scalefactor value";
			case -163:
				return "AAC: Invalid quantized coefficient value";
			case -162:
				return "AAC: Invalid coefficient index ";
			case -161:
				return "AAC: Invalid predicted coefficient index ";
			case -160:
				return "AAC: Invalid pulse data attributes ";
			case -159:
				return "AAC: Gain control not supported";
			case -158:
				return "AAC: Invalid number of sections";
			case -157:
				return "AAC: Invalid number of TNS filters ";
			case -156:
				return "AAC: Invalid TNS region length ";
			case -155:
				return "AAC: Invalid order of TNS filter ";
			case -154:
				return "AAC: Invalid bit-resolution for TNS filter coefficients";
			case -153:
				return "AAC: Invalid TNS filter coefficients ";
			case -152:
				return "AAC: Invalid TNS filter direction";
			case -151:
				return "AAC: Invalid TNS profile ";
			case -150:
				return "AAC: Internal error";
			case -149:
				return "AAC: Invalid current bit offset in bitstream ";
			case -148:
				return "AAC: Invalid ADTS syncword ";
			case -147:
				return "AAC: Invalid sample rate index";
			case -146:
				return "AAC: Invalid window length (not short or long) ";
			case -145:
				return "AAC: Invalid number of groups for current window length";
			case -144:
				return "AAC: Invalid window sequence range ";
			case -143:
				return "AAC: Invalid common window flag";
			case -142:
				return "AAC: Invalid stereo mask ";
			case -141:
				return "AAC: Invalid channel number";
			case -140:
				return "AAC: Invalid mono-stereo flag";
			case -139:
				return "AAC: Invalid this Stereo Layer flag ";
			case -138:
				return "AAC: Invalid this Mono Layer flag";
			case -137:
				return "AAC: Invalid scalable object flag";
			case -136:
				return "AAC: Invalid audio object type ";
			case -135:
				return "AAC: Invalid window shape";
			case -134:
				return "AAC: Invalid PCM output interleaving indicator ";
			case -133:
				return "VLC: Invalid header inside table ";
			case -132:
				return "VLC: Unsupported table format ";
			case -131:
				return "VLC: Unsupported Ecs-algorithm ";
			case -130:
				return "VLC: Incorrect Esc-code length inside table header ";
			case -129:
				return "VLC: Unsupported code length inside table ";
			case -128:
				return "VLC: Invalid internal table ";
			case -127:
				return "VLC: Invalid input data ";
			case -126:
				return "VLC: Invalid AAC-Esc code length ";
			case -125:
				return "Noise value for Wiener Filter is out range. ";
			case -124:
				return "Data under run error ";
			case -123:
				return "Detected padding error shows the possible data corruption ";
			case -122:
				return "Wrong value for crypto CFB block size ";
			case -121:
				return "Invalid padding scheme";
			case -120:
				return "A compromised key causes suspansion of requested cryptographic operation";
			case -119:
				return "Wrong value of string length ";
			case -118:
				return "Bad modulus caused a module inversion failure ";
			case -117:
				return "Linear prediction could not be evaluated ";
			case -116:
				return "Reflection coefficients could not be computed ";
			case -115:
				return "Incorrect Linear Spectral Pair values ";
			case -114:
				return "No roots are found for equation ";
			case -113:
				return "Pass number exceeds allowed limits [0,nOfPasses-1] ";
			case -112:
				return "Codeblock for decoding is damaged ";
			case -111:
				return "Illegal Huffman code during CBPY stream processing ";
			case -110:
				return "Illegal Huffman code during MCBPC Inter stream processing ";
			case -109:
				return "Illegal Huffman code during MCBPC Intra stream processing ";
			case -108:
				return "Step value is not pixel multiple ";
			case -107:
				return "Number of levels for histogram is less than 2 ";
			case -106:
				return "Number of levels for LUT is less than 2 ";
			case -105:
				return "Incorrect bit offset value ";
			case -104:
				return "Incorrect quantization parameter ";
			case -103:
				return "Incorrect block index ";
			case -102:
				return "Incorrect block type ";
			case -101:
				return "Illegal Huffman code during MV stream processing ";
			case -100:
				return "Illegal Huffman code during VLC stream processing ";
			case -99:
				return "Illegal code during DC stream processing ";
			case -98:
				return "Incorrect fcode value ";
			case -97:
				return "Incorrect buffer alignment";
			case -96:
				return "Incorrect temporal difference ";
			case -95:
				return "Incorrect size of block or macroblock ";
			case -94:
				return "All BAB values are zero ";
			case -93:
				return "Incorrect prediction direction";
			case -92:
				return "Incorrect number of bits per pixel";
			case -91:
				return "Incorrect video component mode";
			case -90:
				return "Incorrect DC linear mode ";
			case -83:
				return "Prediction Mode value error ";
			case -82:
				return "Step value is less than 8 ";
			case -81:
				return "Step value is less than 16";
			case -80:
				return "Frame width is less then 8";
			case -79:
				return "Frame height is less than or equal to zero";
			case -78:
				return "Expand pixels number is less than 8";
			case -77:
				return "Step value is less than the plane width";
			case -76:
				return "Quantizer value is less than or equal to zero, or greater than 31";
			case -75:
				return "Illegal Huffman code during MV stream processing";
			case -74:
				return "Illegal Huffman code during VLC stream processing";
			case -73:
				return "Illegal code during DC stream processing";
			case -72:
				return "Zigzag compact length is more than 64";
			case -71:
				return "Incorrect value of the filter bank frequency parameter";
			case -70:
				return "Incorrect value of the filter bank parameter";
			case -69:
				return "Filter bank is not correctly initialized";
			case -67:
				return "Negative occupation count";
			case -66:
				return "Incorrect value of the codebook flag parameter ";
			case -65:
				return "No convergence of SVD algorithm";
			case -64:
				return "JPEG Huffman table is destroyed";
			case -63:
				return "JPEG DCT coefficient is out of the range ";
			case -62:
				return "Attempt to access out of the buffer";
			case -61:
				return "System error in the draw text operation ";
			case -60:
				return "Wrong order of the destination channels ";
			case -59:
				return "All values of the mask are zero ";
			case -58:
				return "The quadrangle is nonconvex or degenerates into triangle, line or point ";
			case -57:
				return "Size of the rectangle region is less than or equal to 1 ";
			case -56:
				return "Unallowable values of the transformation coefficients ";
			case -55:
				return "Bad value of noise amplitude for dithering";
			case -54:
				return "Number of dithering levels is out of range";
			case -53:
				return "Bad or unsupported number of channels";
			case -52:
				return "COI is out of range";
			case -51:
				return "Divisor is equal to zero, function is aborted ";
			case -50:
				return "Illegal type of image compositing operation ";
			case -49:
				return "Gamma range bounds is less than or equal to zero";
			case -48:
				return "Sum of the conversion coefficients must be less than or equal to 1";
			case -47:
				return "Illegal channel number";
			case -46:
				return "Tone magnitude is less than or equal to zero";
			case -45:
				return "Tone frequency is negative, or greater than or equal to 0.5 ";
			case -44:
				return "Tone phase is negative, or greater than or equal to 2*PI";
			case -43:
				return "Triangle magnitude is less than or equal to zero";
			case -42:
				return "Triangle frequency is negative, or greater than or equal to 0.5 ";
			case -41:
				return "Triangle phase is negative, or greater than or equal to 2*PI";
			case -40:
				return "Triangle asymmetry is less than -PI, or greater than or equal to PI ";
			case -39:
				return "Kaiser window is too huge ";
			case -38:
				return "Magnitude value is negative ";
			case -37:
				return "Stride value is less than the row length ";
			case -36:
				return "Negative epsilon value error";
			case -35:
				return "Invalid offset value of wavelet filter ";
			case -34:
				return "Anchor point is outside the mask ";
			case -33:
				return "Invalid mask size ";
			case -32:
				return "Shift value is less than zero";
			case -31:
				return "Sampling factor is less than or equal to zero";
			case -30:
				return "Phase value is out of range: 0 <= phase < factor ";
			case -29:
				return "MR FIR sampling factor is less than or equal to zero ";
			case -28:
				return "MR FIR sampling phase is negative, or greater than or equal to the sampling factor ";
			case -27:
				return "Relative frequency value is out of range ";
			case -26:
				return "Length of a FIR filter is less than or equal to zero ";
			case -25:
				return "Order of an IIR filter is less than or equal to zero ";
			case -24:
				return "Invalid value of the delay line sample index ";
			case -23:
				return "Resize factor(s) is less than or equal to zero ";
			case -22:
				return "Invalid interpolation mode ";
			case -21:
				return "Invalid flip mode ";
			case -20:
				return "Moment value M(0,0) is too small to continue calculations ";
			case -19:
				return "Negative value of the level in the threshold operation";
			case -18:
				return "Invalid threshold bounds ";
			case -17:
				return "Context parameter doesn't match the operation ";
			case -16:
				return "Invalid value of the FFT flag parameter ";
			case -15:
				return "Invalid value of the FFT order parameter ";
			case -14:
				return "Step value is less than or equal to zero ";
			case -13:
				return "Scale bounds are out of the range ";
			case -12:
				return "Bad or unsupported data type ";
			case -11:
				return "Argument is out of range or point is outside the image ";
			case -10:
				return "An attempt to divide by zero ";
			case -9:
				return "Not enough memory allocated for the operation ";
			case -8:
				return "Null pointer error ";
			case -7:
				return "Bad values of bounds: the lower bound is greater than the upper bound ";
			case -6:
				return "Wrong value of data size ";
			case -5:
				return "Function arg/param is bad ";
			case -4:
				return "Not enough memory for the operation ";
			case -3:
				return "";
			case -2:
				return "Unknown/unspecified error ";
			case -1:
				return "";
			case 0:
				return "error, it's OK ";
			case 1:
				return "operation has been executed ";
			case 2:
				return "pointer in operation in which it must be aligned ";
			case 3:
				return "value(s) of the argument in the function Sqrt ";
			case 4:
				return "result. Zero value was met by InvThresh with zero level ";
			case 5:
				return "size of the Median Filter mask was replaced by the odd one ";
			case 6:
				return "value(s) of the divisor in the function Div ";
			case 7:
				return "value(s) of the argument in the function Ln ";
			case 8:
				return "value(s) of the argument in the function Ln ";
			case 9:
				return "a Number argument value warning ";
			case 10:
				return "marker was met in the bitstream ";
			case 11:
				return "result values are floored ";
			case 12:
				return "occurred in the operation";
			case 13:
				return "LP syntethis filter stability check is applied at the low boundary of [0,pi]";
			case 14:
				return "LP syntethis filter stability check is applied at the high boundary of [0,pi]";
			case 15:
				return "LP syntethis filter stability check is applied at both boundaries of [0,pi]";
			case 16:
				return "occupation count";
			case 17:
				return "occurred in the operation";
			case 18:
				return "occurred in the operation";
			case 19:
				return "is out of the function domain";
			case 20:
				return "target cpu is not Genuine Intel";
			case 21:
				return "library for given cpu cannot be set";
			case 22:
				return "does not contain IPP functions calls";
			case 23:
				return "newest version of IPP dll's not found by dispatcher";
			case 24:
				return "function does nothing in the dynamic version of the library";
			case 25:
				return "entropy in the random seed and stimulus bit string caused the prime/key generation to fail";
			case 26:
				return "of destination strings is more than expected";
			case 27:
				return "of one of the destination strings is more than expected";
			case 28:
				return "vertex of destination quad is not equal to customer's one";
			case 29:
				return "ROI that has no intersection with the source or destination ROI. No operation";
			case 30:
				return "quadrangle that has no intersection with the source or destination ROI. No operation";
			case 31:
				return "created codebook is less than cdbkSize argument";
			default:
				return "";
		}
	}

	/// <summary>
	/// True only when aw is 0 or 1; any other value, including uint.MaxValue, gives false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsWaitingForInit()
	{
		return Module1.aw != uint.MaxValue && (Module1.aw == 1u || Module1.aw == 0u);
	}

	/// <summary>
	/// Never returns. It raises ModuleLoadExceptionHandlerException holding both the exception that
	/// started the load failure and the one thrown while cleaning up after it; OnLoadFailed calls
	/// it from its catch.
	/// </summary>
	internal static void ThrowNestedLoadFailure(Exception primary, Exception nested)
	{
		throw new ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", primary, nested);
	}

	/// <summary>
	/// Always throws. ThrowLoadFailureWithInner does the same but attaches the causing exception,
	/// which is the form LoadNativeModule uses.
	/// </summary>
	internal static void ThrowLoadFailure(string message)
	{
		throw new ModuleLoadException(message);
	}

	internal static void ThrowLoadFailureWithInner(string message, Exception inner)
	{
		throw new ModuleLoadException(message, inner);
	}

	/// <summary>
	/// Forwards the handler to cpb.b.a; RegisterUnloadEvents passes OnProcessExit through here.
	/// </summary>
	internal static void RegisterUnloadHandler(EventHandler handler)
	{
		cpb.b.a(handler);
	}

	/// <summary>
	/// Reads 16 bytes in Guid field order: a 4-byte value at offset 0, 2-byte values at 4 and 6,
	/// and single bytes at offsets 8 through 15. The multi-byte fields are read in the machine's
	/// byte order, so source must point to at least 16 readable bytes laid out that way.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static Guid ReadGuid(cpc* source)
	{
		uint num = *(uint*)source;
		ushort num2 = *(ushort*)((byte*)source + 4);
		ushort num3 = *(ushort*)((byte*)source + 6);
		byte b = *(byte*)((byte*)source + 8);
		byte b2 = *(byte*)((byte*)source + 9);
		byte b3 = *(byte*)((byte*)source + 10);
		byte b4 = *(byte*)((byte*)source + 11);
		byte b5 = *(byte*)((byte*)source + 12);
		byte b6 = *(byte*)((byte*)source + 13);
		byte b7 = *(byte*)((byte*)source + 14);
		byte b8 = *(byte*)((byte*)source + 15);
		return new Guid(num, num2, num3, b, b2, b3, b4, b5, b6, b7, b8);
	}

	/// <summary>
	/// Ignores cookie and always returns 0.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static int KeepModuleAlive(void* cookie)
	{
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	/// <summary>
	/// True when ad() holds and bw is false, or when ac() holds, bz is false and at is zero.
	/// OnDomainUnload clears bw and bz, so once it has run those two flags no longer block either
	/// branch.
	/// </summary>
	[SecuritySafeCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool CanUnloadNow()
	{
		return Module1.ad() && !Module1.bw || (Module1.ac() && !Module1.bz && Module1.at == (cpl)0);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsInitialized()
	{
		return Module1.bx;
	}

	/// <summary>
	/// Each of these reset helpers zeroes one field. ResetUnloadState reopens the once-only gate in
	/// OnProcessExit, and ClearUnloadRegistration turns that handler off entirely.
	/// </summary>
	internal static void ClearUnloadRegistration()
	{
		Module1.UnloadRegistered = 0;
	}

	internal static void ResetUnloadState()
	{
		Module1.UnloadState = 0;
	}

	internal static void ClearRegistered()
	{
		Module1.IsRegistered = false;
	}

	internal static void ClearPrimaryHandle()
	{
		Module1.PrimaryHandle = (cpi.a)0;
	}

	internal static void ClearLoadedHandle()
	{
		Module1.LoadedHandle = (cpi.a)0;
	}

	internal static void ClearSecondaryHandle()
	{
		Module1.SecondaryHandle = (cpi.a)0;
	}

	internal static void ClearPendingHandle()
	{
		Module1.PendingHandle = (cpi.a)0;
	}

	/// <summary>
	/// Records the stage message in the module's GCHandle before calling z(). GetGCHandleTarget
	/// returns whichever message was stored last, and LoadNativeModule's catch uses that as the
	/// ModuleLoadException text, so the message has to be set before the step it describes. The
	/// handle must already exist from AllocateModuleHandle.
	/// </summary>
	[SecurityCritical]
	internal unsafe static void SetInitFailure(cpe* module)
	{
		Module1.SetGCHandleTarget((cpf*)module, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		Module1.z();
	}

	/// <summary>
	/// Same pattern: store the stage message, then hook OnProcessExit through
	/// RegisterUnloadHandler.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void RegisterUnloadEvents(cpe* module)
	{
		Module1.SetGCHandleTarget((cpf*)module, "The C++ module failed to load during registration for the unload events.\n");
		Module1.RegisterUnloadHandler(new EventHandler(Module1.OnProcessExit));
	}

	[SecurityCritical]
	internal static void InitializeUnloadEvents()
	{
		Module1.e();
	}

	/// <summary>
	/// Calls h(), then clears bw and bz. NativeShutdown runs only if cd is set, and cd is cleared
	/// together with at, so a repeat call skips the shutdown unless cd was set again. The cookie is
	/// ignored and the result is always 0.
	/// </summary>
	[SecurityCritical]
	internal unsafe static int OnDomainUnload(void* cookie)
	{
		Module1.h();
		Module1.bw = false;
		if (Module1.cd)
		{
			Module1.NativeShutdown();
			Module1.at = (cpl)0;
			Module1.cd = false;
		}
		Module1.bz = false;
		return 0;
	}

	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[PrePrepareMethod]
	internal static void OnProcessExit(object sender, EventArgs args)
	{
		// Both tests are needed. UnloadRegistered must be nonzero, and Exchange returns the old
		// UnloadState, so only the first caller that sees 0 gets in; later or concurrent calls
		// find 1 and do nothing.
		if (Module1.UnloadRegistered != 0 && Interlocked.Exchange(ref Module1.UnloadState, 1) == 0)
		{
			// The decrement result is taken before InitializeUnloadEvents runs, and q() runs only
			// if this call brought ca to zero. For example, ca going from 1 to 0 runs q(), while
			// ca going from 2 to 1 does not.
			bool flag = Interlocked.Decrement(ref Module1.ca) == 0L;
			Module1.InitializeUnloadEvents();
			if (flag)
			{
				Module1.q();
			}
		}
	}

	/// <summary>
	/// Undoes LoadNativeModule's increment of ca with the same decrement, InitializeUnloadEvents,
	/// q() sequence as OnProcessExit, but without the UnloadState gate. If that cleanup throws,
	/// ThrowNestedLoadFailure raises the original failure and the new exception together, and the
	/// caller's ModuleLoadException is never reached.
	/// </summary>
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[DebuggerStepThrough]
	internal unsafe static void OnLoadFailed(cpe* module, Exception primary)
	{
		try
		{
			bool flag = Interlocked.Decrement(ref Module1.ca) == 0L;
			Module1.InitializeUnloadEvents();
			if (flag)
			{
				Module1.q();
			}
		}
		catch (Exception ex)
		{
			Module1.ThrowNestedLoadFailure(primary, ex);
		}
	}

	/// <summary>
	/// Gives the module a GCHandle in its first four bytes and returns the same pointer. The
	/// message helpers and FreeModuleHandle on this module depend on that handle existing.
	/// </summary>
	[SecurityCritical]
	internal unsafe static cpe* AllocateModuleHandle(cpe* module)
	{
		Module1.AllocGCHandle((cpf*)module);
		return module;
	}

	/// <summary>
	/// Frees that handle and zeroes the slot; the module cannot be passed to the message helpers
	/// again until a new handle is allocated.
	/// </summary>
	[SecurityCritical]
	internal unsafe static void FreeModuleHandle(cpe* module)
	{
		Module1.FreeGCHandle((cpf*)module);
	}

	/// <summary>
	/// Records the generic load message, counts the load in ca, then calls d(module). On any
	/// exception it undoes the count and throws ModuleLoadException, using the last stored message
	/// and the exception as inner.
	/// </summary>
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[DebuggerStepThrough]
	internal unsafe static void LoadNativeModule(cpe* module)
	{
		bool flag = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			Module1.SetGCHandleTarget((cpf*)module, "The C++ module failed to load.\n");
			// The increment sits in the finally of an empty try inside a constrained region, so
			// the increment and flag = true run together without being cut off partway. The catch
			// then reads flag to learn whether ca was raised.
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				Interlocked.Increment(ref Module1.ca);
				flag = true;
			}
			Module1.d(module);
		}
		catch (Exception ex)
		{
			// Without this check, a failure in SetGCHandleTarget, which runs before the increment,
			// would decrement ca with no matching increment.
			if (flag)
			{
				Module1.OnLoadFailed(module, ex);
			}
			// Reached only if OnLoadFailed did not itself throw; the message is whichever stage
			// text was stored last.
			Module1.ThrowLoadFailureWithInner(Module1.GetGCHandleTarget((cpf*)module), ex);
		}
	}

	/// <summary>
	/// Allocates a normal GCHandle with no target and writes its value into the first 4 bytes of
	/// handle as a 32-bit int. The other helpers rebuild the GCHandle from that int.
	/// </summary>
	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static cpf* AllocGCHandle(cpf* handle)
	{
		*(int*)handle = ((IntPtr)GCHandle.Alloc(null)).ToInt32();
		return handle;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeGCHandle(cpf* handle)
	{
		// Zeroing the slot after Free leaves it no longer holding the freed handle's value.
		IntPtr ptr = new IntPtr(*(int*)handle);
		GCHandle gchandle = (GCHandle)ptr;
		gchandle.Free();
		*(int*)handle = 0;
	}

	/// <summary>
	/// Replaces the handle's target with message, overwriting any earlier stage text, and returns
	/// the same pointer.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static cpf* SetGCHandleTarget(cpf* handle, string message)
	{
		IntPtr ptr = new IntPtr(*(int*)handle);
		GCHandle gchandle = (GCHandle)ptr;
		gchandle.Target = message;
		return handle;
	}

	/// <summary>
	/// Returns the last message stored, or null if none was set after AllocGCHandle created the
	/// handle with a null target.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static string GetGCHandleTarget(cpf* handle)
	{
		IntPtr ptr = new IntPtr(*(int*)handle);
		GCHandle gchandle = (GCHandle)ptr;
		return (string)gchandle.Target;
	}

	/// <summary>
	/// Returns null when HandlePointer is null; otherwise rebuilds the GCHandle from that pointer
	/// and returns it boxed.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static ValueType GetStoredHandleTarget()
	{
		if (Module1.HandlePointer != null)
		{
			IntPtr intPtr = new IntPtr(Module1.HandlePointer);
			ValueType result = (ValueType)GCHandle.FromIntPtr(intPtr);
			return result;
		}
		return null;
	}

	/// <summary>
	/// Clears HandlePointer before passing target to a, so GetStoredHandleTarget reports null until
	/// HandlePointer is set again.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void StoreHandleTarget(object target)
	{
		Module1.HandlePointer = null;
		Module1.a(target);
	}

	/// <summary>
	/// True whenever o() returns something other than null.
	/// </summary>
	[SecuritySafeCritical]
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HasStoredTarget()
	{
		return !(Module1.o() == null);
	}

	/// <summary>
	/// The first acquire, when nothing is stored yet, stores a fresh object and restarts LockCount
	/// at 0 before incrementing, so the count ends at 1; each later acquire adds one. Example:
	/// three acquires give 3, and the third ReleaseReference brings it back to 0 and calls n().
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void AcquireReference()
	{
		if (!Module1.HasStoredTarget())
		{
			Module1.StoreHandleTarget(new object());
			Module1.LockCount = 0;
		}
		Module1.LockCount++;
	}

	/// <summary>
	/// Must pair with an earlier acquire; n() runs only on the release that makes the count exactly
	/// 0.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void ReleaseReference()
	{
		Module1.LockCount--;
		if (Module1.LockCount == 0)
		{
			Module1.n();
		}
	}

	/// <summary>
	/// Takes a reference, then reports whether a target is now stored; ReleaseLock is its
	/// counterpart.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryAcquire()
	{
		Module1.AcquireReference();
		return Module1.HasStoredTarget();
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void ReleaseLock()
	{
		Module1.ReleaseReference();
	}

	/// <summary>
	/// Same steps as InitializePrimaryTable but fills am, an and ak, and returns 0 instead of 1
	/// when TryAcquire fails.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static int InitializeAltTable()
	{
		int result = 0;
		if ((bool)Module1.TryAcquire() == true)
		{
			IntPtr hglobal = Marshal.AllocHGlobal(128);
			Module1.am = (delegate*<void>*)Module1.EncodePointer(hglobal.ToPointer());
			Module1.an = Module1.am;
			Module1.ak = 32u;
			result = 1;
		}
		return result;
	}

	/// <summary>
	/// After a successful TryAcquire, allocates 128 bytes of unmanaged memory, whose contents
	/// Marshal.AllocHGlobal leaves uninitialized, and stores only the encoded pointer. It returns 1
	/// whether or not TryAcquire succeeded, and leaves the table fields unchanged on failure.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static int InitializePrimaryTable()
	{
		if ((bool)Module1.TryAcquire() == true)
		{
			IntPtr hglobal = Marshal.AllocHGlobal(128);
			Module1.PrimaryTable = (delegate*<void>*)Module1.EncodePointer(hglobal.ToPointer());
			Module1.PrimaryTableCopy = Module1.PrimaryTable;
			Module1.TableSize = 32u;
		}
		return 1;
	}

	/// <summary>
	/// Handle of the module that defines cpp; ResolveMethodPointer resolves tokens against it.
	/// </summary>
	[DebuggerStepThrough]
	internal static ModuleHandle GetCurrentModuleHandle()
	{
		return typeof(cpp).Module.ModuleHandle;
	}

	/// <summary>
	/// Treats the value passed in as a metadata method token, not a callable address. It casts the
	/// value to int, resolves it in the module from GetCurrentModuleHandle, and returns the
	/// method's native entry point. A value that is not a valid method token in that module makes
	/// ResolveMethodHandle throw.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
	{
		ModuleHandle moduleHandle = Module1.GetCurrentModuleHandle();
		RuntimeMethodHandle handle = moduleHandle.ResolveMethodHandle((int)(void*)methodToken);
		IntPtr functionPointer = handle.GetFunctionPointer();
		return (delegate*<void*>)functionPointer.ToPointer();
	}
}
