/*
 * Mutable description of one survey: text fields, start and end times, bounds, two depth values,
 * an index, a number, a count and a validity flag. The constructor sets marker defaults rather
 * than zeros, so unset values can be told apart. Name, StartTime, Bounds, Depth, Index and IsValid
 * are the exposed properties.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using Solbetec.SharedFiles.Qpd;
using Solbetec.Geometry;
using Solbetec;


public unsafe class SurveyInfo : IDisposable {
	private string name;
	private string description;
	private string project;
	private string remarks;
	private DateTime startTime;
	private DateTime endTime;
	private Envelope bounds;
	private double depth;
	private double secondaryDepth;
	private int index;
	private int number;
	private int count;
	private bool isValid;

	public SurveyInfo() {
		this.name = string.Empty;
		this.description = string.Empty;
		this.project = string.Empty;
		this.remarks = string.Empty;
		// DateTime.MinValue marks a time that has not been set.
		this.startTime = DateTime.MinValue;
		this.endTime = DateTime.MinValue;
		// Bounds is null until it is set, so callers must check it before use.
		this.bounds = null;
		// NaN marks an unknown depth, and every comparison with NaN is false, so test it with
		// double.IsNaN.
		this.depth = double.NaN;
		this.secondaryDepth = double.NaN;
		this.index = -1;
		this.number = -1;
		this.count = 0;
		// The record starts out valid, unlike the other fields, which start unset.
		this.isValid = true;
	}
	private void ReleaseManagedResources() {
	}
	private void ReleaseUnmanagedResources() {
	}
	public string Name {
		get { return name; }
		set { name = value; }
	}
	public DateTime StartTime {
		get { return startTime; }
		set { startTime = value; }
	}
	public Envelope Bounds {
		get { return bounds; }
		set { bounds = value; }
	}
	public double Depth {
		get { return depth; }
		set { depth = value; }
	}
	public int Index {
		get { return index; }
		set { index = value; }
	}
	public bool IsValid {
		[return: MarshalAs(UnmanagedType.I1)]
		get { return isValid; }
		[param: MarshalAs(UnmanagedType.I1)]
		set { isValid = value; }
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
