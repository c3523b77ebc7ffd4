/*
 * Builds an AuditEntryList by walking a table of fixed-size records inside a session's native
 * memory.
 */
using System.Runtime.CompilerServices;
using Solbetec.SharedFiles.Qpd;

public unsafe partial class AuditLogReader {

	public static AuditEntryList ReadEntries(BathymetrySession pFile) {
		AuditEntryList entries = new AuditEntryList();
		uint index = 0U;
		int offset = 0;
		// The table sits 288 bytes into the block from NativeSystem.GetPointer(), which throws
		// NullReferenceException when there is no native data.
		NativeRecordTable* table = (NativeRecordTable*)((byte*)pFile.NativeSystem.GetPointer() + 288);
		// The table's first two ints are read as start and end, and their difference divided by
		// the 96-byte step gives the count. For example, start 1000 and end 1288 give 3 records,
		// at 1000, 1096 and 1192; any remainder is dropped.
		while (index < (uint)((*((int*)table + 1) - *(int*)table) / 96)) {
			AuditEntry value = AuditLogReader.ReadEntry(*(int*)table + offset);
			entries.Add(value);
			index++;
			offset += 96;
			// The table pointer is fetched from the handle again on each pass, so the loop test
			// uses the current native values.
			table = (NativeRecordTable*)((byte*)pFile.NativeSystem.GetPointer() + 288);
		}
		return entries;
	}
}
