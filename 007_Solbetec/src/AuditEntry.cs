/*
 * Holds one audit log record: an AuditAction, a start and an end DateTime, a user and a comment,
 * all readable and writable through properties. AuditLogReader.ReadEntries builds these and
 * collects them in an AuditEntryList. Dispose calls ReleaseResources(true) and then suppresses
 * finalization.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using Solbetec.SharedFiles.Qpd;

public unsafe class AuditEntry : IDisposable {
	private AuditAction action;
	private DateTime timeStart;
	private DateTime timeEnd;
	private string user;
	private string comment;

	/// <summary>
	/// Stores every argument as given with no checks, so null strings or an end time earlier than
	/// the start time are kept.
	/// </summary>
	public AuditEntry(AuditAction Action, DateTime timeStart, DateTime timeEnd, string strUser, string strComment) {
			this.action = Action;
			this.timeStart = timeStart;
			this.timeEnd = timeEnd;
			this.user = strUser;
			this.comment = strComment;
	}
	/// <summary>
	/// An empty entry has action None and both times at DateTime.MinValue, and its strings start
	/// empty rather than null.
	/// </summary>
	public AuditEntry() {
		this.action = AuditAction.None;
		this.timeStart = DateTime.MinValue;
		this.timeEnd = DateTime.MinValue;
		this.user = string.Empty;
		this.comment = string.Empty;
	}
	private void ReleaseManagedResources() {
	}
	private void ReleaseUnmanagedResources() {
	}
	public AuditAction Action {
		get { return action; }
		set { action = value; }
	}
	public DateTime TimeStart {
		get { return timeStart; }
		set { timeStart = value; }
	}
	public DateTime TimeEnd {
		get { return timeEnd; }
		set { timeEnd = value; }
	}
	public string User {
		get { return user; }
		set { user = value; }
	}
	public string Comment {
		get { return comment; }
		set { comment = value; }
	}
	[HandleProcessCorruptedStateExceptions]
	protected virtual void ReleaseResources([MarshalAs(UnmanagedType.I1)] bool disposing) {
	}
	public void Dispose() {
		ReleaseResources(true);
		GC.SuppressFinalize(this);
	}
	/// <summary>
	/// Each member has an explicit value, so casts between AuditAction and int give 0 for None
	/// through 12 for Move, whatever the member order.
	/// </summary>
	public enum AuditAction {
		None = 0,
		Create = 1,
		Open = 2,
		Close = 3,
		Edit = 4,
		Save = 5,
		Delete = 6,
		Import = 7,
		Export = 8,
		Accept = 9,
		Reject = 10,
		Rename = 11,
		Move = 12,
	}
}
