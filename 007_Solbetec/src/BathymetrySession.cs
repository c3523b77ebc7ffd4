/*
 * Wraps a native bathymetry system in a managed session. NativeSystemHandle owns the native
 * pointer, and the session answers open, empty and modified queries and looks up per-module system
 * types through Module1 calls on that pointer. Close disposes the handle and clears the open flag,
 * and both dispose paths go through Close. NativeSystemHandle.GetPointer throws on a null pointer,
 * so native calls fail at once instead of reading address zero. SystemEntry pairs a name with an
 * integer and is read-only.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using Solbetec.SharedFiles.Qpd;
using Solbetec.Geometry;
using Solbetec.Core;


public unsafe partial class BathymetrySession : IDisposable {
	private string sessionName;
	private bool isOpen;
	private bool isModified;
	private bool isLoaded;
	private bool isLocked;
	/// <summary>
	/// A public field holding the native pointer that the Module1 calls and
	/// AuditLogReader.ReadEntries read from.
	/// </summary>
	public NativeSystemHandle NativeSystem;

	public BathymetrySession() {
		this.isOpen = false;
		this.isModified = false;
		this.isLoaded = false;
		this.isLocked = false;
		this.NativeSystem = new NativeSystemHandle();
	}
	private void ReleaseManagedResources() {
		Close();
	}
	private void ReleaseUnmanagedResources() {
		Close();
	}
	public void Close() {
		if (this.NativeSystem != null)
			this.NativeSystem.Dispose();
		this.isOpen = false;
	}
	[return: MarshalAs(UnmanagedType.I1)]
	public bool IsOpen() {
		return isOpen;
	}
	public bool IsEmpty {
		[return: MarshalAs(UnmanagedType.I1)]
		get {
			// When the session is not open this returns true and never reaches GetPointer, which
			// would throw on a null pointer.
			return isOpen == true ? Module1.IsEmpty(NativeSystem.GetPointer()) : true;
		}
	}
	public string GetSessionName() {
		return sessionName;
	}
	public BathymetricSystemType GetSystemType(int index) {
		// 11 is returned when Module1.GetModuleRecord gives null for the index. Otherwise the
		// record's thirteenth int (int offset 12, byte offset 48) is cast to
		// BathymetricSystemType.
		int i = 11;
		ModuleRecord* record = Module1.GetModuleRecord(NativeSystem.GetPointer(), index);
		if (record != null)
			i = ((int*)record)[12];
		return (BathymetricSystemType)i;
	}
	public bool IsModified {
		[return: MarshalAs(UnmanagedType.I1)]
		get { return isModified; }
		[param: MarshalAs(UnmanagedType.I1)]
		set { isModified = value; }
	}
	[HandleProcessCorruptedStateExceptions]
	protected virtual void ReleaseResources([MarshalAs(UnmanagedType.I1)] bool disposing) {
		// Both branches end in Close, so cleanup is the same whatever value disposing has.
		if (disposing)
			ReleaseManagedResources();
		else
			ReleaseUnmanagedResources();
	}
	public void Dispose() {
		ReleaseResources(true);
		GC.SuppressFinalize(this);
	}

	public class SystemEntry {
		private string name;
		private int value;

		public SystemEntry(string checkValue, int value) {
			this.name = checkValue;
			this.value = value;
		}
		public string Name {
			get { return name; }
		}
		public int Value {
			get { return value; }
		}
	}
}

public unsafe partial class NativeSystemHandle : IDisposable {
	private NativeSystemData* data;
	private bool isOwner;

	private void ReleaseManagedResources() {
		// Disposing with true also runs the unmanaged release, so one Dispose frees both kinds of
		// resource.
		ReleaseUnmanagedResources();
	}
	/// <summary>
	/// Throws NullReferenceException instead of returning null, so callers such as IsEmpty and
	/// ReadEntries never use a null base pointer.
	/// </summary>
	public NativeSystemData* GetPointer() {
		NativeSystemData* pointer = data;
		if (pointer == null)
			throw new NullReferenceException();
		return pointer;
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
