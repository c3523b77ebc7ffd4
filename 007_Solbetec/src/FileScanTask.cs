/*
 * A background task that scans one file. It marks itself as a memory object and reserves memory
 * sized from the file length. It forwards progress from its own ProgressReporter into the task's
 * progress percent and message, and raises Completed when the base task calls OnCompleted.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.IO;
using Solbetec.SharedFiles.Qpd;


public unsafe class FileScanTask : BackgroundTask, IDisposable {
	private string fileName;
	private ProgressReporter progressReporter;

	public FileScanTask(string filename) {
		this.fileName = filename;
		setMemoryObject(true);
		this.progressReporter = new ProgressReporter();
		this.progressReporter.SetProgressChanged(new ProgressReporter.ProgressCallback(OnProgress));
		FileInfo fi = new FileInfo(this.fileName);
		// Reserves four times the file size, so a 10,000,000-byte file asks for 40,000,000.
		// FileInfo.Length throws FileNotFoundException when the file does not exist, so
		// construction fails for a missing path.
		setMemorySize((ulong)(fi.Length * 4));
	}
	private void ReleaseManagedResources() {
		ReleaseUnmanagedResources();
	}
	private void ReleaseUnmanagedResources() {
	}
	public override void OnCompleted() {
		RaiseCompleted(this, EventArgs.Empty);
	}
	public override string ToString() {
		return string.Format("{0} status {1}", this.fileName, GetStatus());
	}
	public event EventHandler Completed;
	protected void RaiseCompleted(object sender, EventArgs e) {
		var handler = Completed;
		if (handler != null)
			handler(sender, e);
	}
	void OnProgress(object sender, ProgressEventArgs args) {
		// The completion fraction is scaled by 100 and truncated, so 0.257 becomes 25, not 26.
		ProgressPercent = (int)(args.GetFractionOfCompletion() * 100);
		SetProgressMessage(args.GetFormattedProgressInformation());
	}
	[HandleProcessCorruptedStateExceptions]
	protected virtual void ReleaseResources([MarshalAs(UnmanagedType.I1)] bool disposing) {
		if (disposing)
			ReleaseManagedResources();
		else
			ReleaseUnmanagedResources();
	}
	/// <summary>
	/// Sealed, so subclasses cannot override Dispose and must extend cleanup by overriding
	/// ReleaseResources.
	/// </summary>
	public sealed override void Dispose() {
		ReleaseResources(true);
		GC.SuppressFinalize(this);
	}
}
