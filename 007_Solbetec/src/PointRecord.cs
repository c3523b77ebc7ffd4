/*
 * Mutable point record with a current and an original 3D position, a 2D location, four index slots
 * and a flag word. Clone gives a field-by-field copy.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using Solbetec.SharedFiles.Qpd;
using Solbetec.Geometry;


public unsafe class PointRecord : ICloneable, IDisposable {
	private Vertex3D position;
	private Vertex3D originalPosition;
	private Vertex location;
	private int index;
	private int secondIndex;
	private int thirdIndex;
	private int fourthIndex;
	private uint flags;

	public PointRecord() {
		Vertex3D temp;
		temp = default(Vertex3D);
		this.position = temp;
		Vertex3D temp2;
		temp2 = default(Vertex3D);
		this.originalPosition = temp2;
		// All four index slots start at -1 rather than 0, so an unset Index reads as -1.
		this.index = -1;
		this.secondIndex = -1;
		this.thirdIndex = -1;
		this.fourthIndex = -1;
		// location is not assigned here and keeps its default value.
		this.flags = 0;
	}
	private void ReleaseManagedResources() {
	}
	private void ReleaseUnmanagedResources() {
	}
	/// <summary>
	/// MemberwiseClone copies each field as it is, so any reference-typed field is shared with the
	/// clone.
	/// </summary>
	public virtual object Clone() {
		return MemberwiseClone();
	}
	public Vertex3D Position {
		get { return position; }
		set { position = value; }
	}
	public Vertex Location {
		get { return location; }
		set { location = value; }
	}
	public int Index {
		get { return index; }
		set { index = value; }
	}
	public uint Flags {
		get { return flags; }
		set { flags = value; }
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
