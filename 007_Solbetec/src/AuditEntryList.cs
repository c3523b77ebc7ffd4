/*
 * Names a List<AuditEntry> type with no members of its own; AuditLogReader.ReadEntries fills and
 * returns one.
 */
using Solbetec.SharedFiles.Qpd;
using System.Collections.Generic;


public unsafe class AuditEntryList : List<AuditEntry> {
}
