using System;
using System.Collections.Generic;
using Solbetec.Core;

/// <summary>
/// What is known of where imported data came from: the times of its last edit, export, save,
/// import and reject from the audit log, the exported and rejected files, the rename comment, and
/// its bathymetric systems.
/// </summary>
public class ImportMetadata
{
    private List<SystemEntry> _systems = new List<SystemEntry>();

    public DateTime? EditTime { get; private set; }

    public DateTime? ExportTime { get; private set; }

    public DateTime? SaveTime { get; private set; }

    public DateTime? ImportTime { get; private set; }

    public DateTime? RejectTime { get; private set; }

    public string ExportFile { get; private set; }

    public string RejectFile { get; private set; }

    public string RenameComment { get; private set; }

    public void SetEditTime(DateTime? time)
    {
        EditTime = time;
    }

    public void SetExportTime(DateTime? time)
    {
        ExportTime = time;
    }

    public void SetSaveTime(DateTime? time)
    {
        SaveTime = time;
    }

    public void SetImportTime(DateTime? time)
    {
        ImportTime = time;
    }

    public void SetRejectTime(DateTime? time)
    {
        RejectTime = time;
    }

    public void SetExportFile(string file)
    {
        ExportFile = file;
    }

    public void SetRejectFile(string file)
    {
        RejectFile = file;
    }

    public void SetRenameComment(string comment)
    {
        RenameComment = comment;
    }

    public List<SystemEntry> GetSystems()
    {
        return _systems;
    }

    public void SetSystems(List<SystemEntry> systems)
    {
        _systems = systems;
    }
}

/// <summary>A bathymetric system of imported data: its number, name, type and group (-1: none).</summary>
public class SystemEntry
{
    public SystemEntry(int number, string name, BathymetricSystemType type, int group)
    {
        Number = number;
        Name = name;
        Type = type;
        Group = group;
    }

    public int Number { get; private set; }

    public string Name { get; private set; }

    public BathymetricSystemType Type { get; private set; }

    public int Group { get; private set; }
}
