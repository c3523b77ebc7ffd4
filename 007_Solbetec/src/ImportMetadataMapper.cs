/*
 * Copies facts from a bathymetry session into import metadata. MapAuditHistory reads the session's
 * audit log and stores the end time of the last entry of each action kind, and for exports and
 * rejects also their file text. MapSystems records every system whose type is one of five listed
 * bathymetric kinds. Both methods are static and write straight into the metadata object they are
 * given.
 */
using System;
using System.Collections.Generic;

public class ImportMetadataMapper
{
    /// <summary>
    /// Each action takes its most recent entry. A null TimeEnd is passed on unchanged. Always
    /// returns true.
    /// </summary>
    public static bool MapAuditHistory(BathymetrySession session, ImportMetadata metadata)
    {
        AuditEntryList entries = AuditLogReader.ReadEntries(session);

        AuditEntry edit = Module1.FindLastEntry(entries, AuditEntry.AuditAction.Edit);
        if (edit != null)
        {
            DateTime? editTime = edit.TimeEnd;
            metadata.SetEditTime(editTime);
        }

        AuditEntry exportFile = Module1.FindLastEntry(entries, AuditEntry.AuditAction.Export);
        if (exportFile != null)
        {
            // The file text starts six characters past where "file:" begins, which is after the
            // five marker characters and one more; for example, "Exported file: a.xyz" gives
            // "a.xyz".
            metadata.SetExportFile(exportFile.Comment.Substring(exportFile.Comment.IndexOf("file:") + 6));
        }

        AuditEntry export = Module1.FindLastEntry(entries, AuditEntry.AuditAction.Export);
        if (export != null)
        {
            DateTime? exportTime = export.TimeEnd;
            metadata.SetExportTime(exportTime);
        }

        AuditEntry save = Module1.FindLastEntry(entries, AuditEntry.AuditAction.Save);
        if (save != null)
        {
            DateTime? saveTime = save.TimeEnd;
            metadata.SetSaveTime(saveTime);
        }

        AuditEntry import = Module1.FindLastEntry(entries, AuditEntry.AuditAction.Import);
        if (import != null)
        {
            DateTime? importTime = import.TimeEnd;
            metadata.SetImportTime(importTime);
        }

        AuditEntry reject = Module1.FindLastEntry(entries, AuditEntry.AuditAction.Reject);
        if (reject != null)
        {
            DateTime? rejectTime = reject.TimeEnd;
            metadata.SetRejectTime(rejectTime);
        }

        AuditEntry rejectFile = Module1.FindLastEntry(entries, AuditEntry.AuditAction.Reject);
        if (rejectFile != null)
        {
            metadata.SetRejectFile(rejectFile.Comment.Substring(rejectFile.Comment.IndexOf("file:") + 6));
        }

        // Renames are looked up with FindLastRename rather than FindLastEntry, and only the
        // comment is kept.
        AuditEntry rename = Module1.FindLastRename(entries, AuditEntry.AuditAction.Rename);
        if (rename != null)
        {
            metadata.SetRenameComment(rename.Comment.ToString());
        }
        return true;
    }

    public static bool MapSystems(BathymetrySession session, ImportMetadata metadata)
    {
        Solbetec.Core.BathymetricSystemType systemType;
        bool found = false;
        // Each call replaces the list with a new empty one, so repeated calls do not add to
        // entries from earlier runs.
        metadata.SetSystems(new List<SystemEntry>());
        foreach (KeyValuePair<int, string> system in session.GetSystemNames())
        {
            systemType = session.GetSystemType(system.Key);
            switch (systemType)
            {
                case Solbetec.Core.BathymetricSystemType.typeSingleBeam:
                case Solbetec.Core.BathymetricSystemType.typeMultiBeam:
                case Solbetec.Core.BathymetricSystemType.typeLaser:
                case Solbetec.Core.BathymetricSystemType.typeTrack:
                // Any other system type matches no case and is skipped; found becomes true only
                // once at least one of these types is seen.
                case Solbetec.Core.BathymetricSystemType.typePhotogrammetry:
                    metadata.GetSystems().Add(new SystemEntry(system.Key, system.Value, systemType, -1));
                    found = true;
                    break;
            }
        }
        return found;
    }

    public ImportMetadataMapper()
    {
    }
}
