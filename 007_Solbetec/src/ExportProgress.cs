/*
 * Groups the state of one LAS export run: the LasExportOptions it was created with, a list of
 * names, a list of ints, and two ProgressReporter instances, one for the overall run and one for
 * the current step. The constructor creates the lists and reporters once, and the properties hand
 * them out by reference, so callers fill and update them directly. ProgressChanged notifies
 * listeners through RaiseProgressChanged.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using Solbetec;
using System.Collections.Generic;
using Solbetec.SharedFiles.Qpd;


public unsafe class ExportProgress : IDisposable {
	private LasExportOptions options;
	private List<string> names;
	private List<int> values;
	private ProgressReporter overallProgress;
	private ProgressReporter stepProgress;

	public ExportProgress(LasExportOptions handle) {
		this.options = handle;
		this.names = new List<string>();
		this.values = new List<int>();
		this.overallProgress = new ProgressReporter();
		this.stepProgress = new ProgressReporter();
	}
	private void ReleaseManagedResources() {
	}
	private void ReleaseUnmanagedResources() {
	}
	public List<string> Names {
		get { return names; }
	}
	public List<int> Values {
		get { return values; }
	}
	public ProgressReporter OverallProgress {
		get { return overallProgress; }
	}
	public ProgressReporter StepProgress {
		get { return stepProgress; }
	}
	public event EventHandler ProgressChanged;
	protected void RaiseProgressChanged(object sender, EventArgs e) {
		// Copies the delegate to a local first, so a listener removed between the null check and
		// the call cannot cause a NullReferenceException.
		var handler = ProgressChanged;
		if (handler != null)
			handler(sender, e);
	}
	[HandleProcessCorruptedStateExceptions]
	protected virtual void ReleaseResources([MarshalAs(UnmanagedType.I1)] bool disposing) {
	}
	public void Dispose() {
		ReleaseResources(true);
		GC.SuppressFinalize(this);
	}
}
