/*
 * Mutable pairing of a 3D position with a time and an index.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using Solbetec.SharedFiles.Qpd;
using Solbetec.Geometry;

public unsafe class TimedPosition : IDisposable {
	private Vertex3D position;
	private DateTime time;
	private int index;

	public TimedPosition() {
		DateTime temp;
		// default(DateTime) is equal to DateTime.MinValue.
		temp = default(DateTime);
		this.time = temp;
		this.index = 0;
		// Position starts as Vertex3D.Empty rather than default(Vertex3D).
		this.position = Vertex3D.Empty;
	}
	private void ReleaseManagedResources() {
	}
	private void ReleaseUnmanagedResources() {
	}
	public int Index {
		get { return index; }
		set { index = value; }
	}
	public Vertex3D Position {
		get { return position; }
		set { position = value; }
	}
	public DateTime Time {
		get { return time; }
		set { time = value; }
	}
	[HandleProcessCorruptedStateExceptions]
	protected virtual void ReleaseResources([MarshalAs(UnmanagedType.I1)] bool disposing) {
	}
	public void Dispose() {
		ReleaseResources(true);
		GC.SuppressFinalize(this);
	}
}
