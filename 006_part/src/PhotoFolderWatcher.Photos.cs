using System;
using System.Collections.Generic;
using System.IO;

public partial class PhotoFolderWatcher
{
    /// <summary>
    /// Lists a photo of a supported type that is not listed yet and whose file is there, and raises
    /// Changed. The watcher hands on its events from several threads at once and out of order (a
    /// late Created or Changed of a file already deleted or renamed), so the check and the add are
    /// one step.
    /// </summary>
    private void AddPhoto(string strPath)
    {
        lock (this.photos)
        {
            if (!this.IsSupportedExtension(Path.GetExtension(strPath)) || this.FindPhoto(strPath) != null || !File.Exists(strPath))
            {
                return;
            }
            FileInfo file = new FileInfo(strPath);
            ImageRecord record = new ImageRecord();
            record.Name = file.Name;
            this.photos.Add(new PhotoEntry(file, record));
        }
        this.RaiseChanged();
    }

    /// <summary>Refreshes a listed photo's file details; an unlisted one is added.</summary>
    private void UpdatePhoto(string strPath)
    {
        lock (this.photos)
        {
            PhotoEntry photo = this.FindPhoto(strPath);
            if (photo == null)
            {
                this.AddPhoto(strPath);
                return;
            }
            photo.Update(new FileInfo(strPath), photo.Description);
        }
        this.RaiseChanged();
    }

    /// <summary>
    /// Moves a listed photo to its new name, keeping its state; a new name of an unsupported type,
    /// one already gone or one already listed (by a late event) removes it.
    /// </summary>
    private void RenamePhoto(string strOldPath, string strNewPath)
    {
        lock (this.photos)
        {
            PhotoEntry photo = this.FindPhoto(strOldPath);
            if (photo == null || !this.IsSupportedExtension(Path.GetExtension(strNewPath)) || !File.Exists(strNewPath) || this.FindPhoto(strNewPath) != null)
            {
                this.RemovePhoto(strOldPath);
                this.AddPhoto(strNewPath);
                return;
            }
            photo.Description.Name = Path.GetFileName(strNewPath);
            photo.Update(new FileInfo(strNewPath), photo.Description);
            this.RaiseChanged();
        }
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    private bool MatchesRemovedPath(PhotoEntry photo)
    {
        return photo.FullName == Path.GetFullPath(this.pathToRemove);
    }

    private PhotoEntry FindPhoto(string strPath)
    {
        string fullPath = Path.GetFullPath(strPath);
        return this.photos.Find(photo => photo.FullName == fullPath);
    }
}

internal partial class FolderScanner
{
    /// <summary>Joins the bounds of the supported images that have a georeference; true when one has.</summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    private bool ScanFiles(List<string> files, SearchOptions aSettings)
    {
        foreach (string file in files)
        {
            if (!this.IsSupportedFile(file))
            {
                continue;
            }
            WorldFileReader reader = new WorldFileReader(file);
            if (!reader.IsValid)
            {
                continue;
            }
            GeoBounds found = reader.Bounds;
            this.bounds = this.bounds == null ? found : new GeoBounds(
                Math.Max(this.bounds.GetMaximumY(), found.GetMaximumY()), Math.Min(this.bounds.GetMinimumX(), found.GetMinimumX()),
                Math.Min(this.bounds.GetMinimumY(), found.GetMinimumY()), Math.Max(this.bounds.GetMaximumX(), found.GetMaximumX()));
        }
        return this.bounds != null;
    }
}
