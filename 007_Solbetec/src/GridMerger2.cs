/*
 * Merges source grids into one writable target grid through a GridBuilder. MergeGrids first feeds
 * in the saved partitions of the grids being replaced, then the new grids whose partitions are
 * written on the fly, and then the grids added by extent only. It writes the merged result once,
 * then deletes the old partition files, removes the temporary partitions and disposes every source
 * grid it loaded. Each source grid has its arrays voided on all layers right after loading.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Solbetec.Geometry;

public class GridMerger2 : IDisposable
{
    private SoundingGridDocument _grid;
    private Entity _mergePoly;

    /// <summary>
    /// Throws IOException unless the target grid is non-null, valid and writable.
    /// </summary>
    public GridMerger2(SoundingGridDocument grid)
    {
        _grid = grid;
        if (_grid != null && _grid.IsValid() && !_grid.IsReadOnly())
        {
            _mergePoly = null;
        }
        else
        {
            throw new IOException("Cannot merge grids. Unable to write in target grid");
        }
    }

    //Finalize
    ~GridMerger2()
    { Dispose19(false); }

    private void DisposeUnmanagedResources(){}
    private void DisposeManagedResources(){}

    [return: MarshalAs(UnmanagedType.U1)]
    public bool MergeGrids(int layer, List<String> originalGridsToDelete, List<String> newGridsToMerge, List<String> newGridsToReadFromFile)
    {
        // The GridBuilder constructor repeats the writability check and allocates native partition
        // data, so it can throw here before any file is touched.
        GridBuilder mergerGrid = new GridBuilder(_grid);
        List<PartitionWriter> tmpPartFilesToDelete;
        string path;
        PartitionWriter listedGrid;
        SoundingGridDocument inMemoryGrid;
        PartitionWriter gridPartition;
        string gridPath;
        string tmpPartFile;
        List<SoundingGridDocument> gridPartitions;
        List<string> partitionFilesToDelete = new List<string>();
        tmpPartFilesToDelete = new List<PartitionWriter>();
        gridPartitions = new List<SoundingGridDocument>();
        foreach (String inPath in originalGridsToDelete)
        {
            // Partition files sit beside their grid with the extension changed, for example
            // survey.grd gives survey.partitions; a file that fails to read is not merged but is
            // still queued for deletion.
            path = Path.ChangeExtension(inPath, ".partitions");
            listedGrid = new PartitionWriter();
            if (listedGrid.ReadFromFile(path)) //then it will be replaced by one or more newGridsToMerge
            {
                mergerGrid.MergePartition(listedGrid);
            }
            partitionFilesToDelete.Add(path);
        }

        foreach (string newGridToMerge in newGridsToMerge)
        {
            gridPath = newGridToMerge;
            // A grid that fails to load comes back as null and is skipped without an error.
            inMemoryGrid = CreateInMemoryGrid(gridPath);
            if (inMemoryGrid != null)
            {
                gridPartition = new PartitionWriter();
                tmpPartFile = Path.ChangeExtension(gridPath, ".partitions");
                gridPartition.FileToDeleteLater = tmpPartFile;
                // Only grids whose partition write succeeds are merged and tracked for cleanup.
                if (gridPartition.WriteGrid(inMemoryGrid, 0)) //then there has been data in grid
                {
                    gridPartitions.Add(inMemoryGrid);
                    tmpPartFilesToDelete.Add(gridPartition);
                    mergerGrid.AddGridWithPartition(inMemoryGrid, gridPartition);
                }
            }
        }

        foreach (string newGridRead in newGridsToReadFromFile)
        {
            inMemoryGrid = CreateInMemoryGrid(newGridRead);
            if (inMemoryGrid != null)
            {
                // These grids join by extent without a partition, but they are still disposed at
                // the end.
                mergerGrid.AddGrid(inMemoryGrid);
                gridPartitions.Add(inMemoryGrid);
            }
        }

        mergerGrid.SetLayerIndex(0);
        // The merged grid is written once, after every source has been registered, and the builder
        // is disposed before any file is removed.
        mergerGrid.WriteMergedGrid();
        if (mergerGrid != null)
        {
            mergerGrid.Dispose();
        }

        // Deletion errors are swallowed, so one locked or missing file does not stop the rest of
        // the cleanup.
        foreach (String delFile in partitionFilesToDelete)
        {
            try
            {
                File.Delete(delFile);
            }
            catch (Exception) { }//just trying to cleanup
        }

        foreach (PartitionWriter gPartition in tmpPartFilesToDelete)
        {
            gPartition.DeletePartitions();
            if (gPartition != null)
            {
                gPartition.Dispose();
            }
        }

        foreach (SoundingGridDocument gridP in gridPartitions)
        {
            try
            {
                // Each grid is locked before it is disposed; an exception for one grid is printed
                // and the loop moves on to the next.
                gridP.SetLocked();
                if (gridP != null)
                {
                    gridP.Dispose();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        // Returns true whenever the method runs to the end, whatever WriteMergedGrid reported.
        return true;
    }

    /// <summary>
    /// Loads the file into a new document and voids its arrays on all layers, or returns null when
    /// loading fails.
    /// </summary>
    private static unsafe SoundingGridDocument CreateInMemoryGrid(String gridPath)
    {
        SoundingGridDocument grid = new SoundingGridDocument();
        if (grid.LoadFileWithFlag(gridPath))
        {
            Module1.VoidGridArrays(grid.GridHandle.GetPointer(), ProcessFlags.AllLayers);
            return grid;
        }
        return null;
    }

    /// <summary>
    /// executes in two distinct scenarios:
    /// 
    /// 1. If disposing is true, the method has been called directly or indirectly by user's code via the Dispose method.
    /// Both managed and unmanaged resources can be disposed
    /// 
    /// 2. if disposing is false, the method has been called by the runtime from inside the finalizer(and you should not
    /// reference other objects). Only unmanaged resources can be disposed.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose19([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            DisposeManagedResources();
        }
        else
        {
            DisposeUnmanagedResources();
        }
    }

    public void Dispose()
    {
        Dispose19(true);
        GC.SuppressFinalize(this); // Inhibits callback to finalizer
    }
}
