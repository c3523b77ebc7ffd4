/*
 * Builds a sounding grid file from a source entity and reports the outcome through the Completed
 * event. The constructor fixes the target path and sets defaults: buffer size 200, Mean attribute
 * and Lowest level of detail. Callers set Source, ValueOperation and the other properties before
 * calling Build. Build opens the grid document, runs CreateSoudingGrid and saves only when that
 * returns true, then raises Completed with m_Progress and finally locks and disposes the document.
 * CreateSGridLODMultipliors fills m_LODLevelMultiplore with threshold-to-multiplier pairs for the
 * chosen attribute.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Solbetec.SharedFiles.SoundingGrid;
using Solbetec.Math.Operations;
using Solbetec.Geometry;

public partial class GridBuilder2 : IDisposable
{
    ProgressHandler m_Completed;
    string m_strQgrFile;
    SoundingGridDocument m_qgrFile;
    /// <summary>
    /// When true, Build opens m_qgrFile itself and locks and disposes it afterwards; the
    /// constructor sets it to true.
    /// </summary>
    Boolean m_bAutoOpenClose;
    /// <summary>
    /// Set to 200 by the constructor and changed to 365 or 255 by CreateSGridLODMultipliors for the
    /// DateTime and Quality attributes.
    /// </summary>
    int m_iBufferSize;
    Boolean m_bKeepDeletedSoundings;
    Entity m_CDataSoure;
    ValueOperation m_ValueOperation;
    ProgressState m_Progress;
    int m_iAmountOfSoundingsInGrid;
    SoundingGridAttribute m_GenerateSGridType;
    SoundingGridLevelOfDetail m_GenerateSGridLevelOfDetail;
    ProgressReporter m_ProgressReporter;

    /// <summary>
    /// Maps a threshold to a multiplier for the current attribute; CreateSGridLODMultipliors
    /// refills it from scratch.
    /// </summary>
    Dictionary<double, double> m_LODLevelMultiplore = new Dictionary<double, double>();

    public event ProgressHandler Completed
    {
        // Synchronized accessors lock on this instance, so concurrent subscribe and unsubscribe
        // calls cannot lose a handler while the delegate chain is rebuilt.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] add
        {
            m_Completed = (ProgressHandler)System.Delegate.Combine(m_Completed, value);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] remove
        {
            m_Completed = (ProgressHandler)System.Delegate.Remove(m_Completed, value);
        }
    }

    protected void OnProgressChanged(Object sender, ProgressState e)
    {
        // Copying the delegate to a local means a handler removed on another thread between the
        // null check and the call cannot cause a NullReferenceException.
        ProgressHandler handler = m_Completed;
        if ((handler != null))
        {
            handler(sender, e);
        }
    }

    public GridBuilder2(string strQgrFile)
    {
        m_bAutoOpenClose = true;
        m_strQgrFile = strQgrFile;
        m_qgrFile = null;
        m_iBufferSize = 200;
        m_bKeepDeletedSoundings = false;
        m_iAmountOfSoundingsInGrid = 0;
        m_CDataSoure = null;
        m_ValueOperation = null;
        m_Progress = new ProgressState();
        m_GenerateSGridType = SoundingGridAttribute.Mean;
        m_GenerateSGridLevelOfDetail = SoundingGridLevelOfDetail.Lowest;
        m_ProgressReporter = new ProgressReporter();
        m_LODLevelMultiplore = new Dictionary<double, double>();
    }

    protected virtual void Dispose(bool disposing)
    {
    }

    #region IDisposable Members
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
    #endregion

    public void Build()
    {
        try
        {
            // With m_bAutoOpenClose set, a fresh document is created and loaded from the path
            // given to the constructor.
            if (m_bAutoOpenClose)
            {
                m_qgrFile = new SoundingGridDocument();
                m_qgrFile.LoadFileWithFlag(m_strQgrFile);
            }
            // Saving happens only when the build reports success. Completed is raised either way,
            // but not when an exception skips the rest of the try block.
            if (CreateSoudingGrid())
            {
                Save();
            }
            OnProgressChanged(this, m_Progress);

        }
        catch (ThreadAbortException e)
        {
            // Thread, caught ThreadAbortException.
            System.Console.WriteLine("Thread - caught ThreadAbortException.");
            System.Console.WriteLine("Exception message: {0}", e.Message);
            // Resetting the thread is not possible, as an thread abort on an IO operation can corrupt the file which is being executed.
        }
        catch (Exception e)
        {
            // Any other exception is written to the console and swallowed, so Build returns
            // normally and callers see the failure only because Completed was not raised.
            System.Console.WriteLine("Thread - caught Exception.");
            System.Console.WriteLine("Exception message: {0}", e.Message);
        }
        finally
        {
            // In auto mode the document is locked and disposed on every path out of the try block,
            // and the field is reset so no disposed document is kept.
            if (m_bAutoOpenClose)
            {
                m_qgrFile.SetLocked();
                m_qgrFile.Dispose();
                m_qgrFile = null;
            }
        }
        
    }

    public int nData
    {
        get
        {
            return m_iAmountOfSoundingsInGrid;
        }
        set
        {
            m_iBufferSize = value;
        }
    }

    public Boolean KeepDeletedSoundings
    {
        set
        {
            m_bKeepDeletedSoundings = value;
        }
    }

    public Entity Source
    {
        set
        {
            m_CDataSoure = value;
        }
    }

    public ValueOperation ValueOperation
    {
        set
        {
            m_ValueOperation = value;
        }
    }

    public SoundingGridAttribute SoundingGridAttribute
    {
        get
        {
            return m_GenerateSGridType;
        }
        set
        {
            m_GenerateSGridType = value;
        }
    }

    public SoundingGridLevelOfDetail SoundingGridLevelOfDetail
    {
        get
        {
            return m_GenerateSGridLevelOfDetail;
        }
        set
        {
            m_GenerateSGridLevelOfDetail = value;
        }
    }

    public ProgressReporter Progress
    {
        get
        {
            return m_ProgressReporter;
        }
    }



    /// <summary>
    /// Clears the table first because Dictionary.Add throws on a key that is already present, so a
    /// second call would otherwise fail. In the Mean, Minimum, Maximum, Count and StandardDeviation
    /// tables every multiplier is its threshold divided by 200: for example, 20000 maps to 100 and
    /// 0.1 to 0.0005. An attribute not listed leaves the table empty.
    /// </summary>
    void CreateSGridLODMultipliors()
    {
        m_LODLevelMultiplore.Clear();
        switch (m_GenerateSGridType)
        {
            case SoundingGridAttribute.Mean:
            case SoundingGridAttribute.Minimum:
            case SoundingGridAttribute.Maximum:
                m_LODLevelMultiplore.Add(20000, 100);
                m_LODLevelMultiplore.Add(10000, 50);
                m_LODLevelMultiplore.Add(5000, 25);
                m_LODLevelMultiplore.Add(2000, 10);
                m_LODLevelMultiplore.Add(1000, 5);
                m_LODLevelMultiplore.Add(500, 2.5);
                m_LODLevelMultiplore.Add(200, 1);
                m_LODLevelMultiplore.Add(100, 0.5);
                m_LODLevelMultiplore.Add(50, 0.25);
                m_LODLevelMultiplore.Add(20, 0.1);
                m_LODLevelMultiplore.Add(10, 0.05);
                m_LODLevelMultiplore.Add(5, 0.025);
                m_LODLevelMultiplore.Add(2, 0.01);
                m_LODLevelMultiplore.Add(1, 0.005);
                m_LODLevelMultiplore.Add(0.5, 0.0025);
                m_LODLevelMultiplore.Add(0.2, 0.001);
                m_LODLevelMultiplore.Add(0.1, 0.0005);
                break;
            case SoundingGridAttribute.Count:
                m_LODLevelMultiplore.Add(50000, 250);
                m_LODLevelMultiplore.Add(20000, 100);
                m_LODLevelMultiplore.Add(10000, 50);
                m_LODLevelMultiplore.Add(5000, 25);
                m_LODLevelMultiplore.Add(2000, 10);
                m_LODLevelMultiplore.Add(1000, 5);
                m_LODLevelMultiplore.Add(800, 4);
                m_LODLevelMultiplore.Add(400, 2);
                m_LODLevelMultiplore.Add(200, 1);
                break;
            case SoundingGridAttribute.StandardDeviation:
                m_LODLevelMultiplore.Add(10, 0.05);
                m_LODLevelMultiplore.Add(5, 0.025);
                m_LODLevelMultiplore.Add(2, 0.01);
                m_LODLevelMultiplore.Add(1, 0.005);
                m_LODLevelMultiplore.Add(0.5, 0.0025);
                m_LODLevelMultiplore.Add(0.2, 0.001);
                m_LODLevelMultiplore.Add(0.1, 0.0005);
                break;
            case SoundingGridAttribute.DateTime:
                //Buffersize = 365 soundings on a single node.
                m_iBufferSize = 365;
                // DateTime thresholds are N years in seconds mapped to N days in seconds: one
                // year, 365 * 86400 = 31,536,000, maps to 86,400. The 100d literal makes this
                // product a double, since 100 * 365 * 86400 = 3,153,600,000 exceeds int.MaxValue.
                // Fifty years, 1,576,800,000, still fits in int.
                m_LODLevelMultiplore.Add(100d * 365 * (24 * 60 * 60), 100 * 24 * (60 * 60));
                m_LODLevelMultiplore.Add(50 * 365 * (24 * 60 * 60), 50 * 24 * (60 * 60));
                m_LODLevelMultiplore.Add(20 * 365 * (24 * 60 * 60), 20 * 24 * (60 * 60));
                m_LODLevelMultiplore.Add(10 * 365 * (24 * 60 * 60), 10 * 24 * (60 * 60));
                m_LODLevelMultiplore.Add(5 * 365 * (24 * 60 * 60), 5 * 24 * (60 * 60));
                m_LODLevelMultiplore.Add(2 * 365 * (24 * 60 * 60), 2 * 24 * (60 * 60));
                m_LODLevelMultiplore.Add(1 * 365 * (24 * 60 * 60), 1 * 24 * (60 * 60));
                break;
            case SoundingGridAttribute.Quality:
                //Buffersize = 255 qualities on a single node.
                m_iBufferSize = 255;
                // Quality uses a single entry, mapping 255 to a multiplier of 1.
                m_LODLevelMultiplore.Add(255, 1);
                break;
        }
    }

    /// <summary>
    /// Signature of Completed handlers; Build passes the builder itself and its m_Progress
    /// instance.
    /// </summary>
    public delegate void ProgressHandler(object sender, ProgressState e);
}
