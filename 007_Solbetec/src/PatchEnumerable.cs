/*
 * Configures and hands out enumerations over a session's data. It stores a map from profile index
 * to transducer indexes, an optional ContourSet boundary and a selection flag. Each GetEnumerator
 * call builds a new PatchEnumerator from the current settings.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using Solbetec.SharedFiles.Qpd;
using Solbetec.Geometry;
using System.Collections.Generic;
using System.Collections;
using Solbetec;


public unsafe partial class PatchEnumerable : IEnumerable, IDisposable {
	private BathymetrySession session;
	private ContourSet sequence;
	private Dictionary<int, List<int>> groups;
	private bool includeSelected;

	public PatchEnumerable(BathymetrySession file) {
		this.session = file;
		this.groups = new Dictionary<int, List<int>>();
		this.sequence = null;
		this.includeSelected = false;
	}
	private void ReleaseManagedResources() {
	}
	private void ReleaseUnmanagedResources() {
	}
	[return: MarshalAs(UnmanagedType.I1)]
	public bool AddGroup(int profileIndex, int transducerIndex) {
		List<int> temp = new List<int>();
		temp.Add(transducerIndex);
		// Dictionary.Add throws ArgumentException if profileIndex is already present, so this
		// method gives each profile one single-transducer list. SetGroups can supply several
		// transducers per profile.
		groups.Add(profileIndex, temp);
		return true;
	}
	[return: MarshalAs(UnmanagedType.I1)]
	public bool SetGroups(Dictionary<int, List<int>> value) {
		// Replaces the whole map with the caller's instance and always returns true.
		this.groups = value;
		return true;
	}
	public Envelope Bounds {
		set {
			// Bounds and Sequence write the same field, so whichever is set last decides the
			// boundary.
			this.sequence = new ContourSet(value.GetVertices());
		}
	}
	public ContourSet Sequence {
		set { this.sequence = value; }
	}
	public bool IncludeSelected {
		[return: MarshalAs(UnmanagedType.I1)]
		get { return includeSelected; }
		[param: MarshalAs(UnmanagedType.I1)]
		set { includeSelected = value; }
	}
	public virtual IEnumerator GetEnumerator() {
		PatchEnumerable.PatchEnumerator en =
			new PatchEnumerable.PatchEnumerator(session, groups);
		en.IncludeProjection = includeSelected;
		// The enumerator's Boundary is left untouched when no sequence has been set.
		if (sequence != null)
			en.Boundary = sequence;
		return en;
	}
	[HandleProcessCorruptedStateExceptions]
	protected virtual void ReleaseResources([MarshalAs(UnmanagedType.I1)] bool disposing) {
		if (disposing)
			ReleaseManagedResources();
		else
			ReleaseUnmanagedResources();
	}
	public void Dispose() {
		ReleaseResources(true);
		GC.SuppressFinalize(this);
	}
}
