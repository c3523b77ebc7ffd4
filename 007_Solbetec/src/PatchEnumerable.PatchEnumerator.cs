/*
 * Enumerates records from the native modules of a BathymetrySession, keeping only modules whose
 * int key at offset 44 is in the groups dictionary. The constructor and Reset both run
 * InitializeState, which clears every cursor and pointer and also drops IncludeProjection and
 * Boundary, so those must be set again after a Reset. TryFindFirst and TryFindNext scan the
 * session's module table for the next qualifying module, and TryAdvanceRecord steps through the
 * current element block, handing over to TryAdvanceBlock at its end. Disposal releases native
 * state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Solbetec.Geometry;

public partial class PatchEnumerable : IEnumerable, IDisposable
{
	private partial class PatchEnumerator : IEnumerator, IDisposable
	{
		public PatchEnumerator(BathymetrySession p, Dictionary<int, List<int>> q)
		{
			InitializeState();
			session = p;
			groups = q;
		}

		private void FinalizeState()
		{
			ReleaseNativeState();
		}

		public bool IncludeProjection
		{
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				includeProjection = value;
			}
		}

		public ContourSet Boundary
		{
			set
			{
				// Only the Entity built from the contour set's vertices is stored; the ContourSet
				// itself is not kept.
				boundary = new Entity((System.Collections.Generic.IEnumerable<Solbetec.Geometry.Vertex>)value.GetVertices());
			}
		}

		public virtual void Reset()
		{
			InitializeState();
		}

		private unsafe void InitializeState()
		{
			boundary = null;
			includeProjection = false;
			started = false;
			finished = false;
			moduleIndex = 0u;
			blockIndex = 0u;
			groupIndex = 0u;
			recordIndex = 0u;
			record = new PointRecord();
			currentModule = null;
			currentHeader = null;
			currentBlock = null;
			projection = null;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool TryAdvance()
		{
			return TryAdvanceElement();
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private unsafe bool TryAdvanceRecord()
		{
			ElementBlock* block = currentBlock;
			// With no current block there is nothing to step through, so no element is reported.
			if (block == null)
			{
				return false;
			}
			uint value = recordIndex + 1u;
			recordIndex = value;
			// The ints at offsets 72 and 76 are 24 bytes apart per record; 240 bytes gives 10
			// records, so index 10 moves to the next block.
			if (value >= (uint)((*(int*)((nint)block + 72 + 4) - *(int*)((nint)block + 72)) / 24))
			{
				return TryAdvanceBlock();
			}
			return true;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private unsafe bool TryFindFirst()
		{
			// An empty groups dictionary can match no module, so the scan is skipped.
			if (groups.Count == 0)
			{
				return false;
			}
			uint index = 0u;
			IndexTable* table = (IndexTable*)((nint)session.NativeSystem.GetPointer() + 300);
			// The ints at offsets 0 and 4 differ by four bytes per entry; 400 bytes apart gives
			// 100 entries to scan.
			while (index < (uint)(*(int*)((nint)table + 4) - *(int*)table >> 2))
			{
				ModuleRecord* module = Module1.b(session.NativeSystem.GetPointer(), (int)index);
				// A module qualifies only if non-null, its ints at offsets 80 and 84 span at least
				// one entry, and Module1.dbh returns a positive value.
				if (module != null && (uint)(*(int*)((nint)module + 84) - *(int*)((nint)module + 80) >> 2) > 0u && Module1.dbh(module) > 0)
				{
					int key = *(int*)((nint)module + 44);
					if (groups.ContainsKey(key))
					{
						moduleIndex = index;
						currentModule = module;
						if (includeProjection)
						{
							Module1.CopyProjectionParams(projection, (ModuleData*)((nint)module + 96));
						}
						return true;
					}
				}
				index++;
				table = (IndexTable*)((nint)session.NativeSystem.GetPointer() + 300);
			}
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private unsafe bool TryFindNext()
		{
			if (groups.Count == 0)
			{
				return false;
			}
			// Starting one past the current module keeps the module found last time from being
			// returned again.
			moduleIndex++;
			uint index = moduleIndex;
			IndexTable* table = (IndexTable*)((nint)session.NativeSystem.GetPointer() + 300);
			while (index < (uint)(*(int*)((nint)table + 4) - *(int*)table >> 2))
			{
				ModuleRecord* module = Module1.b(session.NativeSystem.GetPointer(), (int)index);
				if (module != null && (uint)(*(int*)((nint)module + 84) - *(int*)((nint)module + 80) >> 2) > 0u && Module1.dbh(module) > 0)
				{
					int key = *(int*)((nint)module + 44);
					if (groups.ContainsKey(key))
					{
						// Unlike TryFindFirst, this resets blockIndex so block iteration restarts
						// inside the newly found module.
						blockIndex = 0u;
						moduleIndex = index;
						currentModule = module;
						if (includeProjection)
						{
							Module1.CopyProjectionParams(projection, (ModuleData*)((nint)module + 96));
						}
						return true;
					}
				}
				index++;
				table = (IndexTable*)((nint)session.NativeSystem.GetPointer() + 300);
			}
			return false;
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Both branches end in ReleaseNativeState, since FinalizeState only forwards to it.
			if (disposing)
			{
				FinalizeState();
			}
			else
			{
				ReleaseNativeState();
			}
		}

		public void Dispose()
		{
			DisposeCore(true);
			GC.SuppressFinalize(this);
		}
	}
}
