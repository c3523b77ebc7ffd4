/*
 * Mutable point record with a primary and a secondary position, value and flag word. Position,
 * Value and Flags expose the primary set.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using Solbetec.SharedFiles.Qpd;
using Solbetec.Geometry;


public unsafe class GeoPointRecord : ICloneable, IDisposable {
	private Vertex3D position;
	private Vertex3D secondaryPosition;
	private double value;
	private double secondaryValue;
	private uint flags;
	private uint secondaryFlags;

	/// <summary>
	/// Every field, primary and secondary, starts at default(Vertex3D), 0.0 or 0.
	/// </summary>
	public GeoPointRecord() {
		Vertex3D vertex;
		vertex = default(Vertex3D);
		this.position = vertex;
		Vertex3D location;
		location = default(Vertex3D);
		this.secondaryPosition = location;
		this.value = 0.0;
		this.secondaryValue = 0.0;
		this.flags = 0u;
		this.secondaryFlags = 0u;
	}
	private void ReleaseManagedResources() {
	}
	private void ReleaseUnmanagedResources() {
	}
	/// <summary>
	/// MemberwiseClone copies every field as it is, so any reference-typed field is shared with the
	/// clone rather than duplicated.
	/// </summary>
	public virtual object Clone() {
		return MemberwiseClone();
	}
	public Vertex3D Position {
		get { return position; }
		set { position = value; }
	}
	public double Value {
		get { return this.value; }
		set { this.value = value; }
	}
	public uint Flags {
		get { return flags; }
		set { flags = value; }
	}
	[HandleProcessCorruptedStateExceptions]
	protected virtual void ReleaseResources([MarshalAs(UnmanagedType.I1)] bool disposing) {
	}
	public void Dispose() {
		ReleaseResources(true);
		GC.SuppressFinalize(this);
	}
}
