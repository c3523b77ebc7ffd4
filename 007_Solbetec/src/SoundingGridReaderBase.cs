/*
 * Holds the settings and open document shared by the sounding-grid readers and writers, leaving
 * the actual work to each subclass's Run. Open creates a document, loads the named file and
 * records the file name and layer. Subclasses reach these through Document and LayerId. Disposal,
 * with either flag, locks and disposes that document once Open has been called. Status messages go
 * out through the StatusChanged event, which subclasses raise via OnStatusChanged.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

using Solbetec.Math.Operations;
using Solbetec.SharedFiles.SoundingGrid;
using Solbetec.Geometry;

#endregion

public abstract class SoundingGridReaderBase : IDisposable
{
    private string _fileName;
    private SoundingGridDocument _document;
    private bool _isOpen;
    private int _layerId;
    private Entity _entity;
    private string _name;
    private SoundingGridCellType _cellType;
    private SoundingGridFilter _filter;
    private ProgressReporter _progress;
    private ExportWriter _writer;
    private double _scale;
    private byte _stride;
    private SoundingGridLevelOfDetail _levelOfDetail;
    private SoundingGridAttribute _attribute;
    private ValueOperation _operation;

    public delegate void StatusChangedHandler(object sender, MessageEventArgs e);

    public event StatusChangedHandler StatusChanged;

    public abstract void Run();

    protected void OnStatusChanged(object sender, MessageEventArgs e)
    {
        // Copying the delegate to a local means a handler removed on another thread between the
        // null check and the call cannot cause a NullReferenceException.
        StatusChangedHandler handler = this.StatusChanged;

        if (handler != null)
        {
            handler(sender, e);
        }
    }

    public SoundingGridReaderBase()
    {
        this._layerId = -1;
        this._entity = null;
        // Empty is the starting cell type, so CellTypes yields only code 0 until it is changed.
        this._cellType = SoundingGridCellType.Empty;
        this._progress = new ProgressReporter();
        this._writer = null;
        this._scale = 1.0;
        this._stride = 1;
        this._name = string.Empty;
        this._filter = new SoundingGridFilter();
        this._levelOfDetail = SoundingGridLevelOfDetail.Lowest;
        this._attribute = SoundingGridAttribute.Mean;
        this._operation = null;
    }

    private void DisposeManagedResources()
    {
        this.DisposeUnmanagedResources();
    }

    /// <summary>
    /// Guarded by _isOpen, so disposing a reader that was never opened touches no document. The
    /// document is locked before it is disposed.
    /// </summary>
    private void DisposeUnmanagedResources()
    {
        if (this._isOpen)
        {
            this._document.SetLocked();

            IDisposable disposable = this._document;

            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public virtual bool Open(string fileName, int layerId)
    {
        // The flag and the document are stored before loading. If LoadFileWithFlag throws,
        // disposal can still release the document.
        this._isOpen = true;
        this._fileName = fileName;
        this._layerId = layerId;

        SoundingGridDocument document = new SoundingGridDocument();
        this._document = document;
        document.LoadFileWithFlag(fileName);

        // Returns true whenever the load does not throw; failures surface only as exceptions.
        return true;
    }

    public Entity Entity
    {
        get
        {
            return this._entity;
        }
        set
        {
            this._entity = value;
        }
    }

    public string Name
    {
        get
        {
            return this._name;
        }
        set
        {
            this._name = value;
        }
    }

    /// <summary>
    /// Maps the cell type setting to raw byte codes: All gives [0, 1], Empty [0], Filled [1] and
    /// Interpolated [4]. Any other value gives an empty list. A new list is built on every read, so
    /// editing it leaves the setting unchanged.
    /// </summary>
    public List<byte> CellTypes
    {
        get
        {
            List<byte> cellTypes = new List<byte>();

            switch (this._cellType)
            {
                case SoundingGridCellType.All:
                {
                    cellTypes.Add(0);
                    cellTypes.Add(1);
                    break;
                }

                case SoundingGridCellType.Empty:
                {
                    cellTypes.Add(0);
                    break;
                }

                case SoundingGridCellType.Filled:
                {
                    cellTypes.Add(1);
                    break;
                }

                case SoundingGridCellType.Interpolated:
                {
                    cellTypes.Add(4);
                    break;
                }
            }

            return cellTypes;
        }
    }

    public byte Stride
    {
        get
        {
            return this._stride;
        }
        set
        {
            this._stride = value;
        }
    }

    /// <summary>
    /// There is no setter, so the reporter created in the constructor lasts for the object's whole
    /// life.
    /// </summary>
    public ProgressReporter Progress
    {
        get
        {
            return this._progress;
        }
    }

    public ExportWriter Writer
    {
        get
        {
            return this._writer;
        }
        set
        {
            this._writer = value;
        }
    }

    public double Scale
    {
        get
        {
            return this._scale;
        }
        set
        {
            this._scale = value;
        }
    }

    public SoundingGridLevelOfDetail LevelOfDetail
    {
        get
        {
            return this._levelOfDetail;
        }
        set
        {
            this._levelOfDetail = value;
        }
    }

    public SoundingGridAttribute Attribute
    {
        get
        {
            return this._attribute;
        }
        set
        {
            this._attribute = value;
        }
    }

    public SoundingGridFilter Filter
    {
        get
        {
            return this._filter;
        }
        set
        {
            this._filter = value;
        }
    }

    public ValueOperation Operation
    {
        get
        {
            return this._operation;
        }
        set
        {
            this._operation = value;
        }
    }

    /// <summary>
    /// Null until Open has run.
    /// </summary>
    protected SoundingGridDocument Document
    {
        get
        {
            return this._document;
        }
    }

    /// <summary>
    /// Stays -1 until Open supplies a layer.
    /// </summary>
    protected int LayerId
    {
        get
        {
            return this._layerId;
        }
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose5([MarshalAs(UnmanagedType.U1)] bool fDisposing)
    {
        // Both flags lead to the same document release, because the managed path only calls the
        // unmanaged one.
        if (fDisposing)
        {
            this.DisposeManagedResources();
        }
        else
        {
            this.DisposeUnmanagedResources();
        }
    }

    public void Dispose()
    {
        this.Dispose5(true);
        GC.SuppressFinalize(this);
    }
}
