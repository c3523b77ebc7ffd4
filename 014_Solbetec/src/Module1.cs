/*
 * Static helpers for a partial class that work on native structs through raw pointer offsets, and
 * that fill static double fields with fixed values. The init helpers zero chosen words and then
 * pass the struct to overloads of a. Several release helpers check the first word, run a cleanup
 * overload, free that word through b and then zero the header words, so a repeated call does
 * nothing. Bulk record transfer splits a count into chunks whose byte size fits in an int, and bit
 * 0 of the int at offset 24 of the awc struct picks which path runs. Each epsilon-square-root
 * setter must run after its paired epsilon setter, because it reads the field that setter writes.
 */
using Solbetec.Geodetic;

internal partial class Module1
{
	internal static unsafe void ResetBuffer(void* target, void* source)
	{
	}

	/// <summary>
	/// Stores the result of o() in the static bhe. AssignCachedO2, O3 and O4 do the same for bhc,
	/// tb and s9, and the N variants store n() instead.
	/// </summary>
	internal static unsafe void AssignCachedO()
	{
		bhe = o();
	}

	internal static unsafe void AssignCachedO2()
	{
		bhc = o();
	}

	internal static unsafe void AssignCachedN()
	{
		bha = n();
	}

	internal static unsafe void InitStructDefault(aru* target)
	{
		// Reinterprets the aru pointer as a NativeList and calls a with true and 0, the same
		// arguments that Destroy(NativeList*) passes.
		a((NativeList*)target, true, 0u);
	}

	internal static unsafe void ReleaseStructA(arw* target)
	{
		a((avr*)target);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe NativeBuffer2* InitPairCopy(NativeBuffer2* target, NativeBuffer2* source)
	{
		*(int*)((nint)target + 16) = 0;
		*(int*)((nint)target + 20) = 0;
		// The first a call runs on the zeroed target with false and 0, as in InitFromCString. Only
		// after it is the source handed to the copy overload, starting at 0 with uint.MaxValue as
		// the count.
		a(target, false, 0u);
		a(target, source, 0u, uint.MaxValue);
		return target;
	}

	internal static unsafe NativeBuffer2* InitFromCString(NativeBuffer2* target, sbyte* text)
	{
		*(int*)((nint)target + 16) = 0;
		*(int*)((nint)target + 20) = 0;
		a(target, false, 0u);
		sbyte* cursor;
		uint length;
		// Measures the text by walking to the first zero byte, and the terminator is not counted.
		// For the bytes 'a', 'b', 'c' followed by 0, cursor stops three bytes past text and length
		// is 3.
		if (*text == 0)
		{
			length = 0u;
		}
		else
		{
			cursor = text;
			do
			{
				cursor = (sbyte*)((nint)cursor + (nint)1);
			}
			while (*cursor != 0);
			// The pointer difference equals the number of non-zero bytes before the terminator.
			length = (uint)(int)((nint)cursor - (nint)text);
		}
		a(target, text, length);
		return target;
	}

	internal static unsafe void Destroy(NativeBuffer2* target)
	{
		// Passes true where the init helpers pass false. The NativeList overload below uses the
		// same arguments.
		a(target, true, 0u);
	}

	internal static unsafe void Destroy(NativeList* target)
	{
		a(target, true, 0u);
	}

	internal static unsafe void Destroy(NativeSlot* target)
	{
	}

	internal static unsafe void Destroy(NativeRange* target)
	{
	}

	internal static unsafe void ReleaseEmptyAwa(awa* target)
	{
	}

	internal static unsafe void ReleaseBlock(void* block)
	{
		// ReleaseBlock and AllocBlock forward straight to the void* and uint overloads of b.
		b(block);
	}

	internal static unsafe void* AllocBlock(uint size)
	{
		return b(size);
	}

	internal static unsafe void ReleaseEmptyAwd(awd* target)
	{
	}

	internal static void SetSqrtConstantGb()
	{
		// √3.84146 ≈ 1.960. The later groups store this value again, along with √5.99147 ≈ 2.448,
		// √7.81473 ≈ 2.796 and √9.48773 ≈ 3.080, into separate static fields.
		np = System.Math.Sqrt(3.84146);
	}

	internal static void SetChi2DofRoot1()
	{
		nn = System.Math.Sqrt(5.99147);
	}

	internal static void SetChi3DofRoot1()
	{
		nl = System.Math.Sqrt(7.81473);
	}

	internal static void SetChi4DofRoot1()
	{
		nj = System.Math.Sqrt(9.48773);
	}

	internal static void SetMachineEpsilonRoot()
	{
		// 2.220446049250313E-16 equals 2^-52, the gap between 1.0 and the next double, so m8
		// becomes 2^-26 ≈ 1.49E-8.
		m8 = System.Math.Sqrt(2.220446049250313E-16);
	}

	internal static void SetEpsilonSqrtRoot()
	{
		// Reads m8, so it must run after SetMachineEpsilonRoot, or it takes the root of whatever
		// m8 held. With m8 = 2^-26 the result is 2^-13 ≈ 1.22E-4.
		m6 = System.Math.Sqrt(m8);
	}

	internal static void SetPlusPi()
	{
		// m4 and m2 form a mirrored pair: m2 is exactly -m4, and each reaches a0g beyond ±π. mz
		// and mx do the same around ±π/2. For a0g = 0.001, m4 ≈ 3.14259 and m2 ≈ -3.14259.
		m4 = a0g + System.Math.PI;
	}

	internal static void SetMinusPiMinus()
	{
		m2 = -System.Math.PI - a0g;
	}

	internal static void SetPlusHalfPi()
	{
		mz = a0g + System.Math.PI / 2.0;
	}

	internal static void SetMinusHalfPi()
	{
		mx = -System.Math.PI / 2.0 - a0g;
	}

	internal static unsafe void RegisterCallback()
	{
		// Passes the address of the static method fy to an overload of a as an unmanaged function
		// pointer.
		a((delegate*<void>)(&fy));
	}

	internal static unsafe void ReleaseWrapper(ayo* target)
	{
		// Reinterprets ayo as aw0 and passes the pointer to c. ReleaseHandle below instead passes
		// c the int stored in the struct.
		c((aw0*)target);
	}

	internal static unsafe void ReleaseHandle(ayt* target)
	{
		// Hands c the first int of the ayt struct, not the pointer itself.
		c(*(int*)target);
	}

	internal static void SetChi1DofRoot2()
	{
		n7 = System.Math.Sqrt(3.84146);
	}

	internal static void SetChi2DofRoot2()
	{
		n5 = System.Math.Sqrt(5.99147);
	}

	internal static void SetChi3DofRoot2()
	{
		n3 = System.Math.Sqrt(7.81473);
	}

	internal static void SetChi4DofRoot2()
	{
		n1 = System.Math.Sqrt(9.48773);
	}

	internal static unsafe void ReleaseAqsBlock(aqs* target)
	{
		// The four aq* release helpers here, and the a6* ones further down, all reinterpret their
		// argument as art and share one overload of a.
		a((art*)target);
	}

	internal static unsafe void ReleaseAqtBlock(aqt* target)
	{
		a((art*)target);
	}

	internal static unsafe void ReleaseAqvBlock(aqv* target)
	{
		a((art*)target);
	}

	internal static unsafe void ReleaseAqwBlock(aqw* target)
	{
		a((art*)target);
	}

	internal static unsafe void AssignCachedO3()
	{
		tb = o();
	}

	internal static unsafe void AssignCachedO4()
	{
		s9 = o();
	}

	internal static unsafe void AssignCachedN2()
	{
		s7 = n();
	}

	internal static void SetChi1DofRoot3()
	{
		s3 = System.Math.Sqrt(3.84146);
	}

	internal static void SetChi2DofRoot3()
	{
		s1 = System.Math.Sqrt(5.99147);
	}

	internal static void SetChi3DofRoot3()
	{
		sz = System.Math.Sqrt(7.81473);
	}

	internal static void SetChi4DofRoot3()
	{
		sx = System.Math.Sqrt(9.48773);
	}

	internal static void SetChi1DofRoot4()
	{
		t9 = System.Math.Sqrt(3.84146);
	}

	internal static void SetChi2DofRoot4()
	{
		t7 = System.Math.Sqrt(5.99147);
	}

	internal static void SetChi3DofRoot4()
	{
		t5 = System.Math.Sqrt(7.81473);
	}

	internal static void SetChi4DofRoot4()
	{
		t3 = System.Math.Sqrt(9.48773);
	}

	internal static void SetMachineEpsilonRoot2()
	{
		tu = System.Math.Sqrt(2.220446049250313E-16);
	}

	internal static void SetEpsilonSqrtRoot2()
	{
		// Depends on tu, which SetMachineEpsilonRoot2 sets. The same pairing holds for um/uo,
		// vd/vf, yk/ym and each later epsilon pair.
		ts = System.Math.Sqrt(tu);
	}

	internal static void SetChi1DofRoot5()
	{
		u3 = System.Math.Sqrt(3.84146);
	}

	internal static void SetChi2DofRoot5()
	{
		u1 = System.Math.Sqrt(5.99147);
	}

	internal static void SetChi3DofRoot5()
	{
		uz = System.Math.Sqrt(7.81473);
	}

	internal static void SetChi4DofRoot5()
	{
		ux = System.Math.Sqrt(9.48773);
	}

	internal static void SetMachineEpsilonRoot3()
	{
		uo = System.Math.Sqrt(2.220446049250313E-16);
	}

	internal static void SetEpsilonSqrtRoot3()
	{
		um = System.Math.Sqrt(uo);
	}

	internal static unsafe void FreeListForward(avz* list)
	{
		// Forwards unchanged, and FreeListContents holds the logic.
		FreeListContents(list);
	}

	internal static unsafe void FreeListContents(avz* list)
	{
		// A zero first word marks a list that is already released, so a second call does nothing.
		if (*(int*)list != 0)
		{
			// Runs the aqp cleanup overload while the first word still holds its value, then frees
			// that value with b. Clearing all three header words afterwards makes the struct read
			// as empty.
			a((aqp*)list);
			b(*(int*)list);
			*(int*)list = 0;
			*(int*)((nint)list + 4) = 0;
			*(int*)((nint)list + 8) = 0;
		}
	}

	internal static unsafe a0l* InitLinkedBuffer(a0l* target, a0j* source, a0k* allocator)
	{
		*(int*)target = (int)source;
		// Stores source, cast to int, in the first word and returns target so calls can be
		// chained.
		return target;
	}

	internal static void SetChi1DofRoot6()
	{
		vu = System.Math.Sqrt(3.84146);
	}

	internal static void SetChi2DofRoot6()
	{
		vs = System.Math.Sqrt(5.99147);
	}

	internal static void SetChi3DofRoot6()
	{
		vq = System.Math.Sqrt(7.81473);
	}

	internal static void SetChi4DofRoot6()
	{
		vo = System.Math.Sqrt(9.48773);
	}

	internal static void SetMachineEpsilonRoot4()
	{
		vf = System.Math.Sqrt(2.220446049250313E-16);
	}

	internal static void SetEpsilonSqrtRoot4()
	{
		vd = System.Math.Sqrt(vf);
	}

	internal static void SetChi1DofRoot7()
	{
		y9 = System.Math.Sqrt(3.84146);
	}

	internal static void SetChi2DofRoot7()
	{
		y7 = System.Math.Sqrt(5.99147);
	}

	internal static void SetChi3DofRoot7()
	{
		y5 = System.Math.Sqrt(7.81473);
	}

	internal static void SetChi4DofRoot7()
	{
		y3 = System.Math.Sqrt(9.48773);
	}

	internal static void SetMachineEpsilonRoot5()
	{
		ym = System.Math.Sqrt(2.220446049250313E-16);
	}

	internal static void SetEpsilonSqrtRoot5()
	{
		yk = System.Math.Sqrt(ym);
	}

	internal static void SetPlusPi2()
	{
		// A second copy of the ±π and ±π/2 bounds, each widened by a0g. yd is always the exact
		// negation of yf, and x8 of ya.
		yf = a0g + System.Math.PI;
	}

	internal static void SetMinusPiMinus2()
	{
		yd = -System.Math.PI - a0g;
	}

	internal static void SetPlusHalfPi2()
	{
		ya = a0g + System.Math.PI / 2.0;
	}

	internal static void SetMinusHalfPi2()
	{
		x8 = -System.Math.PI / 2.0 - a0g;
	}

	internal static unsafe void FreeBufferOwned(a1c* buffer)
	{
		// Same release sequence as FreeListContents: skip when the first word is zero, otherwise
		// clean up, free, and zero offsets 0, 4 and 8.
		if (*(int*)buffer != 0)
		{
			a((aqp*)buffer);
			b(*(int*)buffer);
			*(int*)buffer = 0;
			*(int*)((nint)buffer + 4) = 0;
			*(int*)((nint)buffer + 8) = 0;
		}
	}

	internal static void SetChi1DofRoot8()
	{
		zn = System.Math.Sqrt(3.84146);
	}

	internal static void SetChi2DofRoot8()
	{
		zl = System.Math.Sqrt(5.99147);
	}

	internal static void SetChi3DofRoot8()
	{
		zj = System.Math.Sqrt(7.81473);
	}

	internal static void SetChi4DofRoot8()
	{
		zh = System.Math.Sqrt(9.48773);
	}

	internal static void SetChi1DofRoot9()
	{
		zz = System.Math.Sqrt(3.84146);
	}

	internal static void SetChi2DofRoot9()
	{
		zx = System.Math.Sqrt(5.99147);
	}

	internal static void SetChi3DofRoot9()
	{
		zv = System.Math.Sqrt(7.81473);
	}

	internal static void SetChi4DofRoot9()
	{
		zt = System.Math.Sqrt(9.48773);
	}

	internal static void SetChi1DofRoot10()
	{
		z7 = System.Math.Sqrt(3.84146);
	}

	internal static void SetChi2DofRoot10()
	{
		aaq = System.Math.Sqrt(5.99147);
	}

	internal static void SetChi3DofRoot10()
	{
		aaf = System.Math.Sqrt(7.81473);
	}

	internal static void SetChi4DofRoot10()
	{
		aag = System.Math.Sqrt(9.48773);
	}

	internal static unsafe void ReleaseEmptyAqr(aqr* target)
	{
	}

	internal static void SetChi1DofRoot11()
	{
		abr = System.Math.Sqrt(3.84146);
	}

	internal static void SetChi2DofRoot11()
	{
		abp = System.Math.Sqrt(5.99147);
	}

	internal static void SetChi3DofRoot11()
	{
		abn = System.Math.Sqrt(7.81473);
	}

	internal static void SetChi4DofRoot11()
	{
		abl = System.Math.Sqrt(9.48773);
	}

	internal static unsafe void ReleaseAwgHandle(a2d* target)
	{
		// Reinterprets the a2d pointer as awg and hands it to bsa.
		bsa((awg*)target);
	}

	internal static unsafe void Initialize(NativeBlockFirst* target)
	{
	}

	internal static unsafe void DecrementRefCount(a2i* target)
	{
		*(int*)((nint)target + 16) = *(int*)((nint)target + 16) + -1;
		if (*(int*)((nint)target + 16) == 0)
		{
			*(int*)((nint)target + 12) = 0;
		}
	}

	internal static unsafe void ReleaseAywHandle(ayw* target)
	{
		b(*(int*)target);
	}

	internal static unsafe void ReleaseAqqForward(a2l* target)
	{
		b((aqq*)target);
	}

	internal static unsafe void ReleaseAqqOwned(a2k* target)
	{
		// Calls a on the aqq view first, then frees the first word with b and zeroes it. Only
		// offset 0 is cleared here.
		a((aqq*)target);
		b(*(int*)target);
		*(int*)target = 0;
	}

	internal static unsafe ayw* InitAywStruct(ayw* target, ayu* comparer, a0s* allocator)
	{
		*(int*)target = 0;
		*(int*)((nint)target + 4) = 0;
		*(int*)target = (int)a((a2m*)target);
		return target;
	}

	internal static unsafe void ReleaseAyvHandle(a2m* owner, ayv* node)
	{
		b((void*)node);
	}

	/// <summary>
	/// Frees a chain of nodes, stopping at the first node whose byte at offset 13 is non-zero. For
	/// each node, the subtree at offset 8 is released recursively. The walk then reads the next
	/// pointer at offset 0 before the node itself is freed, so the link is taken before its memory
	/// goes.
	/// </summary>
	internal static unsafe void ReleaseChainedNodes(ays* tree, ayv* node)
	{
		ayv* current = node;
		if (*(sbyte*)((nint)node + 13) == 0)
		{
			do
			{
				ReleaseChainedNodes(tree, *(ayv**)((nint)current + 8));
				current = *(ayv**)current;
				b((void*)node);
				node = current;
			}
			while (*(sbyte*)((nint)current + 13) == 0);
		}
	}

	internal static unsafe ayv* AllocNodeArray(uint count, ayv* hint)
	{
		void* block = null;
		if (count != 0)
		{
			// 214748364 × 20 = 4294967280, the largest multiple of 20 not above uint.MaxValue, so
			// any larger count would wrap the byte size. Such counts and failed allocations both
			// call t() and return null. A count of 0 returns null without allocating and without
			// calling t().
			if (214748364u < count)
			{
				t();
				return null;
			}
			// For example, a count of 3 asks b for 60 bytes, one 20-byte ayv slot each.
			block = b(count * 20);
			if (block == null)
			{
				t();
				return null;
			}
		}
		return (ayv*)block;
	}

	internal static void SetChi1DofRoot12()
	{
		ab9 = System.Math.Sqrt(3.84146);
	}

	internal static void SetChi2DofRoot12()
	{
		ab7 = System.Math.Sqrt(5.99147);
	}

	internal static void SetChi3DofRoot12()
	{
		ab5 = System.Math.Sqrt(7.81473);
	}

	internal static void SetChi4DofRoot12()
	{
		ab3 = System.Math.Sqrt(9.48773);
	}

	internal static void SetChi1DofRoot13()
	{
		acl = System.Math.Sqrt(3.84146);
	}

	internal static void SetChi2DofRoot13()
	{
		acj = System.Math.Sqrt(5.99147);
	}

	internal static void SetChi3DofRoot13()
	{
		ach = System.Math.Sqrt(7.81473);
	}

	internal static void SetChi4DofRoot13()
	{
		acf = System.Math.Sqrt(9.48773);
	}

	internal static void SetChi1DofRoot14()
	{
		acy = System.Math.Sqrt(3.84146);
	}

	internal static void SetChi2DofRoot14()
	{
		acw = System.Math.Sqrt(5.99147);
	}

	internal static void SetChi3DofRoot14()
	{
		acu = System.Math.Sqrt(7.81473);
	}

	internal static void SetChi4DofRoot14()
	{
		acs = System.Math.Sqrt(9.48773);
	}

	internal static unsafe void ReleaseNativeBlockOwner(a2r* owner)
	{
		// A null first word means there is nothing to release.
		NativeBlock* block = *(NativeBlock**)owner;
		if (block != null)
		{
			// b is called twice on the same address: first through its NativeBlock overload, then
			// through the void* overload that ReleaseBlock also uses.
			b(block);
			b((void*)block);
		}
	}

	internal static void SetChi1DofRoot15()
	{
		ada = System.Math.Sqrt(3.84146);
	}

	internal static void SetChi2DofRoot15()
	{
		ac8 = System.Math.Sqrt(5.99147);
	}

	internal static void SetChi3DofRoot15()
	{
		ac6 = System.Math.Sqrt(7.81473);
	}

	internal static void SetChi4DofRoot15()
	{
		ac4 = System.Math.Sqrt(9.48773);
	}

	internal static void SetChi1DofRoot16()
	{
		aeg = System.Math.Sqrt(3.84146);
	}

	internal static void SetChi2DofRoot16()
	{
		aee = System.Math.Sqrt(5.99147);
	}

	internal static void SetChi3DofRoot16()
	{
		aec = System.Math.Sqrt(7.81473);
	}

	internal static void SetChi4DofRoot16()
	{
		aea = System.Math.Sqrt(9.48773);
	}

	internal static void SetMachineEpsilonRoot6()
	{
		adt = System.Math.Sqrt(2.220446049250313E-16);
	}

	internal static void SetEpsilonSqrtRoot6()
	{
		adr = System.Math.Sqrt(adt);
	}

	internal static void SetPlusPi3()
	{
		adp = a0g + System.Math.PI;
	}

	internal static void SetMinusPiMinus3()
	{
		adn = -System.Math.PI - a0g;
	}

	internal static void SetPlusHalfPi3()
	{
		adk = a0g + System.Math.PI / 2.0;
	}

	internal static void SetMinusHalfPi3()
	{
		adi = -System.Math.PI / 2.0 - a0g;
	}

	internal static void SetChi1DofRoot17()
	{
		afh = System.Math.Sqrt(3.84146);
	}

	internal static void SetChi2DofRoot17()
	{
		aff = System.Math.Sqrt(5.99147);
	}

	internal static void SetChi3DofRoot17()
	{
		afd = System.Math.Sqrt(7.81473);
	}

	internal static void SetChi4DofRoot17()
	{
		afb = System.Math.Sqrt(9.48773);
	}

	internal static void SetMachineEpsilonRoot7()
	{
		aew = System.Math.Sqrt(2.220446049250313E-16);
	}

	internal static void SetEpsilonSqrtRoot7()
	{
		aeu = System.Math.Sqrt(aew);
	}

	internal static void SetPlusPi4()
	{
		aes = a0g + System.Math.PI;
	}

	internal static void SetMinusPiMinus4()
	{
		aeq = -System.Math.PI - a0g;
	}

	internal static void SetPlusHalfPi4()
	{
		aen = a0g + System.Math.PI / 2.0;
	}

	internal static void SetMinusHalfPi4()
	{
		ael = -System.Math.PI / 2.0 - a0g;
	}

	internal static void SetChi1DofRoot18()
	{
		af5 = System.Math.Sqrt(3.84146);
	}

	internal static void SetChi2DofRoot18()
	{
		af3 = System.Math.Sqrt(5.99147);
	}

	internal static void SetChi3DofRoot18()
	{
		af1 = System.Math.Sqrt(7.81473);
	}

	internal static void SetChi4DofRoot18()
	{
		afz = System.Math.Sqrt(9.48773);
	}

	internal static unsafe azk* InitVectorStruct(azk* target)
	{
		*(float*)target = 0f;
		*(float*)((nint)target + 4) = 0f;
		*(float*)((nint)target + 8) = 0f;
		*(int*)((nint)target + 12) = 0;
		*(int*)((nint)target + 16) = 0;
		*(int*)((nint)target + 20) = 0;
		*(int*)((nint)target + 24) = 0;
		return target;
	}

	internal static unsafe void FreeOwnedBlockForward(a3g* block)
	{
		FreeOwnedBlock(block);
	}

	internal static unsafe void FreeOwnedBlock(a3g* block)
	{
		// The same guarded release as FreeListContents, here for a3g.
		if (*(int*)block != 0)
		{
			a((aqp*)block);
			b(*(int*)block);
			*(int*)block = 0;
			*(int*)((nint)block + 4) = 0;
			*(int*)((nint)block + 8) = 0;
		}
	}

	internal static unsafe void ReleaseAj3jHandle(a3k* target)
	{
		a((a3j*)target);
	}

	internal static unsafe a3l.a* CopyPointWithDefault(a3l.a* first, a3l.a* last, a3l.a* destination, a3p* allocator)
	{
		// Both copy helpers pass a default aqo value as the last argument, which selects that
		// overload of a. The two differ only in their names.
		aqo tag = default(aqo);
		return a(first, last, destination, allocator, tag);
	}

	internal static unsafe a3l.a* CopyPointValues(a3l.a* target, a3l.a* source)
	{
		*(double*)((nint)target + 8) = *(double*)((nint)source + 8);
		*(double*)((nint)target + 16) = *(double*)((nint)source + 16);
		*(double*)((nint)target + 24) = *(double*)((nint)source + 24);
		return target;
	}

	internal static unsafe a3l.a* CopyPointWithOptions(a3l.a* first, a3l.a* last, a3l.a* destination, a3p* allocator)
	{
		aqo tag = default(aqo);
		return a(first, last, destination, allocator, tag);
	}

	internal static void SetChi1DofRoot19()
	{
		ah5 = System.Math.Sqrt(3.84146);
	}

	internal static void SetChi2DofRoot19()
	{
		ah3 = System.Math.Sqrt(5.99147);
	}

	internal static void SetChi3DofRoot19()
	{
		ah1 = System.Math.Sqrt(7.81473);
	}

	internal static void SetChi4DofRoot19()
	{
		ahz = System.Math.Sqrt(9.48773);
	}

	internal static unsafe void WriteFieldsA(a1f* fields, awc* writer)
	{
		// Bit 0 of the int at offset 24 picks the path. When it is clear, the int count at offset
		// 8 goes to a(writer, uint). When it is set, a length is read with d and passed to
		// a(fields, length, -1).
		if ((*(int*)((nint)writer + 24) & 1) == 0)
		{
			a(writer, (uint)(*(int*)((nint)fields + 8)));
		}
		else
		{
			uint length = d(writer);
			a(fields, (int)length, -1);
		}
		// Reads offsets 4 and 8 again after the branch, so on the set path the block is passed
		// with whatever count a(fields, length, -1) left at offset 8.
		a(writer, *(void**)((nint)fields + 4), *(int*)((nint)fields + 8));
	}

	internal static unsafe void WriteFieldsB(a1g* fields, awc* writer)
	{
		if ((*(int*)((nint)writer + 24) & 1) == 0)
		{
			a(writer, (uint)(*(int*)((nint)fields + 8)));
		}
		else
		{
			uint length = d(writer);
			a(fields, (int)length, -1);
		}
		a(writer, *(void**)((nint)fields + 4), *(int*)((nint)fields + 8));
	}

	internal static unsafe void WriteRecords68(awc* writer, azc* records, int count)
	{
		// A null array with a non-zero count calls k() before any transfer. A zero count returns
		// in either branch before the cursor is used.
		if (count != 0 && records == null)
		{
			k();
		}
		uint remaining;
		azc* readCursor;
		azc* writeCursor;
		if ((*(int*)((nint)writer + 24) & 1) == 0)
		{
			remaining = (uint)count;
			writeCursor = records;
			if ((uint)count <= 0)
			{
				return;
			}
			do
			{
				int chunkCount;
				// 31580641 × 68 = 2147483588, the largest record count whose byte size stays
				// within int.MaxValue. This matters because the cursor advance casts byteCount to
				// int. A count of 40000000 runs as 31580641 records, then 8419359.
				if (remaining >= 31580641)
				{
					chunkCount = 31580641;
				}
				else
				{
					chunkCount = (int)remaining;
				}
				uint chunk = (uint)chunkCount;
				uint byteCount = chunk * 68;
				a(writer, (void*)writeCursor, byteCount);
				remaining -= chunk;
				writeCursor = (azc*)((nint)(int)byteCount + (nint)writeCursor);
			}
			while (remaining > 0);
		}
		else
		{
			remaining = (uint)count;
			readCursor = records;
			if ((uint)count <= 0)
			{
				return;
			}
			do
			{
				uint chunkCount;
				if (remaining >= 31580641)
				{
					chunkCount = 31580641u;
				}
				else
				{
					chunkCount = remaining;
				}
				uint chunk = chunkCount;
				uint byteCount = chunk * 68;
				uint expected = byteCount;
				// On this path, bsm must report exactly the requested byte count. Any other result
				// calls a(3, 0) and ends the method, leaving later chunks unprocessed.
				if (bsm(writer, (void*)readCursor, expected) != expected)
				{
					a(3, 0);
					return;
				}
				remaining -= chunk;
				readCursor = (azc*)((nint)(int)byteCount + (nint)readCursor);
			}
			while (remaining > 0);
		}
	}

	internal static unsafe void WriteRecords20(awc* writer, azb* records, int count)
	{
		if (count != 0 && records == null)
		{
			k();
		}
		uint remaining;
		azb* readCursor;
		azb* writeCursor;
		if ((*(int*)((nint)writer + 24) & 1) == 0)
		{
			remaining = (uint)count;
			writeCursor = records;
			if ((uint)count <= 0)
			{
				return;
			}
			do
			{
				int chunkCount;
				// 107374182 × 20 = 2147483640, again the largest count whose 20-byte records fit
				// in int.MaxValue bytes.
				if (remaining >= 107374182)
				{
					chunkCount = 107374182;
				}
				else
				{
					chunkCount = (int)remaining;
				}
				uint chunk = (uint)chunkCount;
				uint byteCount = chunk * 20;
				a(writer, (void*)writeCursor, byteCount);
				remaining -= chunk;
				writeCursor = (azb*)((nint)(int)byteCount + (nint)writeCursor);
			}
			while (remaining > 0);
		}
		else
		{
			remaining = (uint)count;
			readCursor = records;
			if ((uint)count <= 0)
			{
				return;
			}
			do
			{
				uint chunkCount;
				if (remaining >= 107374182)
				{
					chunkCount = 107374182u;
				}
				else
				{
					chunkCount = remaining;
				}
				uint chunk = chunkCount;
				uint byteCount = chunk * 20;
				uint expected = byteCount;
				// The same exact-count check as in WriteRecords68: a mismatch calls a(3, 0) and
				// stops.
				if (bsm(writer, (void*)readCursor, expected) != expected)
				{
					a(3, 0);
					return;
				}
				remaining -= chunk;
				readCursor = (azb*)((nint)(int)byteCount + (nint)readCursor);
			}
			while (remaining > 0);
		}
	}

	internal static void SetChi1DofRoot20()
	{
		// Another set of the four roots. The remaining setter groups repeat this pattern for other
		// static fields, and each group is independent of the others.
		ail = System.Math.Sqrt(3.84146);
	}

	internal static void SetChi2DofRoot20()
	{
		aij = System.Math.Sqrt(5.99147);
	}

	internal static void SetChi3DofRoot20()
	{
		aih = System.Math.Sqrt(7.81473);
	}

	internal static void SetChi4DofRoot20()
	{
		aif = System.Math.Sqrt(9.48773);
	}

	internal static void SetChi1DofRoot21()
	{
		aiv = System.Math.Sqrt(3.84146);
	}

	internal static void SetChi2DofRoot21()
	{
		ait = System.Math.Sqrt(5.99147);
	}

	internal static void SetChi3DofRoot21()
	{
		air = System.Math.Sqrt(7.81473);
	}

	internal static void SetChi4DofRoot21()
	{
		aip = System.Math.Sqrt(9.48773);
	}

	internal static void SetChi1DofRoot22()
	{
		aj2 = System.Math.Sqrt(3.84146);
	}

	internal static void SetChi2DofRoot22()
	{
		aj0 = System.Math.Sqrt(5.99147);
	}

	internal static void SetChi3DofRoot22()
	{
		ajy = System.Math.Sqrt(7.81473);
	}

	internal static void SetChi4DofRoot22()
	{
		ajw = System.Math.Sqrt(9.48773);
	}

	internal static void SetMachineEpsilonRoot8()
	{
		ajd = System.Math.Sqrt(2.220446049250313E-16);
	}

	internal static void SetEpsilonSqrtRoot8()
	{
		ajb = System.Math.Sqrt(ajd);
	}

	internal static void SetPlusPi5()
	{
		// The third and later copies of the a0g-widened ±π and ±π/2 bounds keep the same mirrored
		// relation between each plus and minus field.
		ai9 = a0g + System.Math.PI;
	}

	internal static void SetMinusPiMinus5()
	{
		ai7 = -System.Math.PI - a0g;
	}

	internal static void SetPlusHalfPi5()
	{
		ai4 = a0g + System.Math.PI / 2.0;
	}

	internal static void SetMinusHalfPi5()
	{
		ai2 = -System.Math.PI / 2.0 - a0g;
	}

	internal static void SetChi1DofRoot23()
	{
		akb = System.Math.Sqrt(3.84146);
	}

	internal static void SetChi2DofRoot23()
	{
		aj9 = System.Math.Sqrt(5.99147);
	}

	internal static void SetChi3DofRoot23()
	{
		aj7 = System.Math.Sqrt(7.81473);
	}

	internal static void SetChi4DofRoot23()
	{
		aj5 = System.Math.Sqrt(9.48773);
	}

	internal static void SetChi1DofRoot24()
	{
		alc = System.Math.Sqrt(3.84146);
	}

	internal static void SetChi2DofRoot24()
	{
		ala = System.Math.Sqrt(5.99147);
	}

	internal static void SetChi3DofRoot24()
	{
		ak8 = System.Math.Sqrt(7.81473);
	}

	internal static void SetChi4DofRoot24()
	{
		ak6 = System.Math.Sqrt(9.48773);
	}

	internal static void SetMachineEpsilonRoot9()
	{
		akv = System.Math.Sqrt(2.220446049250313E-16);
	}

	internal static void SetEpsilonSqrtRoot9()
	{
		akt = System.Math.Sqrt(akv);
	}

	internal static void SetPlusPi6()
	{
		akr = a0g + System.Math.PI;
	}

	internal static void SetMinusPiMinus6()
	{
		akp = -System.Math.PI - a0g;
	}

	internal static void SetPlusHalfPi6()
	{
		akm = a0g + System.Math.PI / 2.0;
	}

	internal static void SetMinusHalfPi6()
	{
		akk = -System.Math.PI / 2.0 - a0g;
	}

	internal static void SetChi1DofRoot25()
	{
		alp = System.Math.Sqrt(3.84146);
	}

	internal static void SetChi2DofRoot25()
	{
		aln = System.Math.Sqrt(5.99147);
	}

	internal static void SetChi3DofRoot25()
	{
		all = System.Math.Sqrt(7.81473);
	}

	internal static void SetChi4DofRoot25()
	{
		alj = System.Math.Sqrt(9.48773);
	}

	internal static unsafe Solbetec.QINSy.SharedFiles.Project.ProjectGlobalReference ToProjectGlobalReference(NativeOptionsHandle.e* reference)
	{
		int value = *(int*)reference;
		// 0 maps to True and 1 to Grid. 2 casts to enum value 2, and every other input, negatives
		// included, casts to enum value 1.
		return value switch
		{
			0 => Solbetec.QINSy.SharedFiles.Project.ProjectGlobalReference.True, 
			1 => Solbetec.QINSy.SharedFiles.Project.ProjectGlobalReference.Grid, 
			_ => (Solbetec.QINSy.SharedFiles.Project.ProjectGlobalReference)((value != 2) ? 1 : 2), 
		};
	}

	internal static unsafe a4u* CopyNestedStruct(a4u* target, a4u* source)
	{
		*(int*)((nint)target + 4) = *(int*)((nint)source + 4);
		*(int*)((nint)target + 8) = *(int*)((nint)source + 8);
		// Copies field by field rather than as one block: ints at 4 and 8, then NativeIndex values
		// at 12 and 16 through AssignFrom. Offset 0 of target is left as it was.
		AssignFrom((NativeIndex*)((nint)target + 12), (NativeIndex*)((nint)source + 12));
		AssignFrom((NativeIndex*)((nint)target + 16), (NativeIndex*)((nint)source + 16));
		a4t* innerTarget;
		// Inside the nested a4t at offset 20, the int at 4 is copied directly, the NativeIndex at
		// 8 goes through AssignFrom, and the a4s at 12 goes through its own overload of a. Offset
		// 0 of the nested part is untouched.
		a4t* innerSource = (a4t*)((nint)source + 20);
		innerTarget = (a4t*)((nint)target + 20);
		*(int*)((nint)innerTarget + 4) = *(int*)((nint)innerSource + 4);
		AssignFrom((NativeIndex*)((nint)innerTarget + 8), (NativeIndex*)((nint)innerSource + 8));
		a((a4s*)((nint)innerTarget + 12), (a4s*)((nint)innerSource + 12));
		return target;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool IsDateValid(awg* date)
	{
		// A date counts as valid only when the double at offset 8 is strictly above -1.0, so
		// exactly -1.0 is invalid.
		return -1.0 < *(double*)((nint)date + 8);
	}

	internal static unsafe double ToDateValue(awg* date)
	{
		double seconds = *(double*)((nint)date + 8);
		if (-1.0 < seconds)
		{
			// Takes the day number at offset 4, subtracts 40587, multiplies by 86400 and adds the
			// seconds. Day 40588 with 3600 seconds gives 86400 + 3600 = 90000. Invalid dates
			// return 0.0.
			return (double)(*(int*)((nint)date + 4) - 40587) * 86400.0 + seconds;
		}
		return 0.0;
	}

	internal static void SetChi1DofRoot26()
	{
		aop = System.Math.Sqrt(3.84146);
	}

	internal static void SetChi2DofRoot26()
	{
		aon = System.Math.Sqrt(5.99147);
	}

	internal static void SetChi3DofRoot26()
	{
		aol = System.Math.Sqrt(7.81473);
	}

	internal static void SetChi4DofRoot26()
	{
		aoj = System.Math.Sqrt(9.48773);
	}

	internal static void SetMachineEpsilonRoot10()
	{
		// A further epsilon pair: an3 must be set after an5, in the same way as m6 after m8.
		an5 = System.Math.Sqrt(2.220446049250313E-16);
	}

	internal static void SetEpsilonSqrtRoot10()
	{
		an3 = System.Math.Sqrt(an5);
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool NeverMatches(a44* left, a45* right)
	{
		// Ignores both arguments and returns false for every pair.
		return false;
	}

	internal static unsafe void ReleaseA5iHandle(a5i* target)
	{
		// Forwards to FreeA5iOwned below, which does the guarded release.
		FreeA5iOwned(target);
	}

	internal static unsafe void ReleaseA5jHandle(a5j* target)
	{
		// The a5j, a5l, a5m and a5n helpers each pass the struct's first int to b.
		b(*(int*)target);
	}

	internal static unsafe void ReleaseA5lHandle(a5l* target)
	{
		b(*(int*)target);
	}

	internal static unsafe void ReleaseA5mHandle(a5m* target)
	{
		b(*(int*)target);
	}

	internal static unsafe void ReleaseA5nHandle(a5n* target)
	{
		b(*(int*)target);
	}

	internal static unsafe a5o* CopyA48ToA5o(a48* source, a5o* target)
	{
		*(int*)target = *(int*)source;
		return target;
	}

	internal static unsafe a5j* InitA5jStruct(a5j* target, a5q* comparer)
	{
		*(int*)target = 0;
		*(int*)((nint)target + 4) = 0;
		*(int*)target = (int)a((a5r*)target, 0, 0);
		return target;
	}

	internal static unsafe a5s* CopyA49ToA5s(a49* source, a5s* target)
	{
		*(int*)target = *(int*)source;
		return target;
	}

	internal static unsafe void FreeA5iOwned(a5i* target)
	{
		// A guarded release like FreeListContents: a non-zero first word is cleaned up, freed, and
		// zeroed together with offsets 4 and 8.
		if (*(int*)target != 0)
		{
			a((aqp*)target);
			b(*(int*)target);
			*(int*)target = 0;
			*(int*)((nint)target + 4) = 0;
			*(int*)((nint)target + 8) = 0;
		}
	}

	internal static void SetChi1DofRoot27()
	{
		apl = System.Math.Sqrt(3.84146);
	}

	internal static void SetChi2DofRoot27()
	{
		apj = System.Math.Sqrt(5.99147);
	}

	internal static void SetChi3DofRoot27()
	{
		aph = System.Math.Sqrt(7.81473);
	}

	internal static void SetChi4DofRoot27()
	{
		apf = System.Math.Sqrt(9.48773);
	}

	internal static void SetChi1DofRoot28()
	{
		apt = System.Math.Sqrt(3.84146);
	}

	internal static void SetChi2DofRoot28()
	{
		apr = System.Math.Sqrt(5.99147);
	}

	internal static void SetChi3DofRoot28()
	{
		app = System.Math.Sqrt(7.81473);
	}

	internal static void SetChi4DofRoot28()
	{
		apn = System.Math.Sqrt(9.48773);
	}

	internal static void SetChi1DofRoot29()
	{
		ap5 = System.Math.Sqrt(3.84146);
	}

	internal static void SetChi2DofRoot29()
	{
		ap3 = System.Math.Sqrt(5.99147);
	}

	internal static void SetChi3DofRoot29()
	{
		ap1 = System.Math.Sqrt(7.81473);
	}

	internal static void SetChi4DofRoot29()
	{
		apz = System.Math.Sqrt(9.48773);
	}

	internal static void SetChi1DofRoot30()
	{
		aqj = System.Math.Sqrt(3.84146);
	}

	internal static void SetChi2DofRoot30()
	{
		aqh = System.Math.Sqrt(5.99147);
	}

	internal static void SetChi3DofRoot30()
	{
		aqf = System.Math.Sqrt(7.81473);
	}

	internal static void SetChi4DofRoot30()
	{
		aqd = System.Math.Sqrt(9.48773);
	}

	internal static void SetChi1DofRoot31()
	{
		aqx = System.Math.Sqrt(3.84146);
	}

	internal static void SetChi2DofRoot31()
	{
		aqv = System.Math.Sqrt(5.99147);
	}

	internal static void SetChi3DofRoot31()
	{
		aqt = System.Math.Sqrt(7.81473);
	}

	internal static void SetChi4DofRoot31()
	{
		aqr = System.Math.Sqrt(9.48773);
	}

	internal static void SetChi1DofRoot32()
	{
		arb = System.Math.Sqrt(3.84146);
	}

	internal static void SetChi2DofRoot32()
	{
		aq9 = System.Math.Sqrt(5.99147);
	}

	internal static void SetChi3DofRoot32()
	{
		aq7 = System.Math.Sqrt(7.81473);
	}

	internal static void SetChi4DofRoot32()
	{
		aq5 = System.Math.Sqrt(9.48773);
	}

	internal static void SetMachineEpsilonRoot11()
	{
		ayy = System.Math.Sqrt(2.220446049250313E-16);
	}

	internal static void SetEpsilonSqrtRoot11()
	{
		// Must follow SetMachineEpsilonRoot11, since it takes the root of ayy.
		ayw = System.Math.Sqrt(ayy);
	}

	internal static unsafe void ReleaseA6jBlock(a6j* target)
	{
		a((art*)target);
	}

	internal static unsafe void ReleaseA6kBlock(a6k* target)
	{
		a((art*)target);
	}

	internal static unsafe void ReleaseBufferWrapper(a6n* target)
	{
		// The three wrapper releases reinterpret their a6 struct as the matching a7 type and
		// forward to the named release method.
		ReleaseBuffer((a7b*)target);
	}

	internal static unsafe void ReleaseSmallBufferWrapper(a6o* target)
	{
		ReleaseSmallBuffer((a7c*)target);
	}

	internal static unsafe void ReleaseIndexedBufferWrapper(a6p* target)
	{
		ReleaseIndexedBuffer((a7d*)target);
	}

	internal static unsafe void ReleaseA7eWrapper(a6q* target)
	{
		a((a7e*)target);
	}

	internal static unsafe void ReleaseA6tBlock(a6t* target)
	{
		a((art*)target);
	}

	internal static unsafe void ReleaseA6uBlock(a6u* target)
	{
		a((art*)target);
	}

	internal static unsafe double GetCachedLength(ChainSegment* segment, ProcessTarget target)
	{
		// Returns the cached double at offset 144 as it is, and the target argument plays no part.
		return *(double*)((nint)segment + 144);
	}

	internal static unsafe double ComputeSegmentLength(ChainSegment* segment, ProcessTarget target)
	{
		// A cached length of exactly 0.0 returns 0.0 before any conversion is done.
		if (*(double*)((nint)segment + 144) == 0.0)
		{
			return 0.0;
		}
		// Only the planar parts are taken, from offsets 8/16 and 32/40, with z forced to 0.0, so
		// any height is ignored.
		Solbetec.Geometry.Vertex3D start = new Solbetec.Geometry.Vertex3D(*(double*)((nint)segment + 8), *(double*)((nint)segment + 16), 0.0);
		Solbetec.Geometry.Vertex3D end = new Solbetec.Geometry.Vertex3D(*(double*)((nint)segment + 32), *(double*)((nint)segment + 40), 0.0);
		Solbetec.Geometry.Vertex3D convertedStart = target.a(start, true);
		Solbetec.Geometry.Vertex3D convertedEnd = target.a(end, true);
		// Both endpoints go through target.a with true, and the pair then goes through target.c.
		// Only the X of the returned Vertex is used below.
		Solbetec.Geometry.Vertex delta = target.c(convertedStart, convertedEnd, true);
		// A zero X falls back to the cached value at offset 144.
		if (delta.X == 0.0)
		{
			return *(double*)((nint)segment + 144);
		}
		// When the double at offset 56 is non-zero, X is multiplied by the value at offset 208, so
		// X = 100 with 0.9996 there gives 99.96. Otherwise X is returned unscaled.
		if (*(double*)((nint)segment + 56) != 0.0)
		{
			double scale = *(double*)((nint)segment + 208);
			return delta.X * scale;
		}
		return delta.X;
	}
}
