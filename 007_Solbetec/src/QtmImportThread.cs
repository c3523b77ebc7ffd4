/*
 * Runs a point import as a cancellable background task. DoTask imports the main file into a new
 * GridSource, optionally with a separate grid file, then imports each listed extra file into that
 * model, choosing the importer by extension and updating ProgressPercent after each. Callers fill
 * QpdFileNames and set the write-only options before the task runs; the reference options only
 * affect point files when ReferenceData has entries. Progress from the ProgressReporter is
 * forwarded to the percent, message and Progress event, and OnCompleted raises Completed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;

public class QtmImportThread : BackgroundTask, IDisposable
{
  public delegate void ProgressHandler(object s, ProgressEventArgs e);
  public event ProgressHandler Progress;

  protected void RaiseProgress(object s, ProgressEventArgs e)
  {
    ProgressHandler handler = Progress;
    if (handler != null)
      handler(s, e);
  }

  public event EventHandler Completed = null;
  protected void RaiseCompleted(object s, EventArgs e)
  {
    EventHandler handler = Completed;
    if (handler != null)
      handler(s, e);
  }

  private readonly ProgressReporter _progressController;

  private string _qtmFileName;
  private readonly List<string> _qpdFileNames;
  private List<int> _referenceData;
  bool _useExistingQtg;
  bool _generateAtImport;
  private uint _referenceOption;
  private string _qtgFileName;
  private GridSource _qtmModel;

  public QtmImportThread()
  {
    _qtmFileName = String.Empty;
    _qpdFileNames = new List<string>();
    _referenceData = new List<int>();
    // Points are generated at import by default, while _useExistingQtg and _referenceOption keep
    // their defaults of false and 0.
    _generateAtImport = true;

    _qtgFileName = String.Empty;

    IsCancellable = true;

    _progressController = new ProgressReporter();
    _progressController.SetProgressChanged(new ProgressReporter.ProgressCallback(OnReporterProgress));

    Prepare();
  }

  private void ReleaseManaged()
  {
    ReleaseUnmanaged();
  }

  private void ReleaseUnmanaged()
  {
  }

  /// <summary>
  /// Returns false when the import throws; the exception message is traced.
  /// </summary>
  public override bool DoTask()
  {
    string s = String.Empty;

    try
    {
      TimingLog profile = new TimingLog();
      profile.CreateProfile();

      _qtmModel = new GridSource();
      bool retVal = false;
      // An empty _qtgFileName selects the one-argument Import, and any other value is passed as
      // the second argument.
      if (_qtgFileName == String.Empty)
        retVal = _qtmModel.Import(_qtmFileName);
      else
        retVal = _qtmModel.Import(_qtmFileName, _qtgFileName);

      // If the main import returns false, no listed file is processed and DoTask still returns
      // true; only an exception gives false.
      if (retVal)
      {
        int counter = 0;
        int numNames = _qpdFileNames.Count;

        foreach (string tmpName in _qpdFileNames)
        {
          Trace.WriteLine("QtmImportThread : File name " + tmpName);

          FileInfo fileinfo = new FileInfo(tmpName);

          // The point extension match ignores case, so ".QPD" is also handled as a point file.
          if (String.Equals(fileinfo.Extension, ".qpd", StringComparison.OrdinalIgnoreCase))
          {
            // Any entry in ReferenceData switches every point file to the reference import with
            // the stored options.
            if (0 < _referenceData.Count)
              PointImporter.DoImportAsReference(_qtmModel, tmpName, _referenceData, _generateAtImport, _useExistingQtg, _referenceOption);
            else
              PointImporter.DoImport(_qtmModel, tmpName);
          }
          else if (fileinfo.Extension == ".qtg")
          {
            QtgReader.DoImport(_qtmModel, tmpName);
          }
          else
          {
            QtmFileImporter.DoImport(_qtmModel, tmpName);
          }

          ++counter;
          // For example, after 3 of 4 files this gives 75; with an empty list the loop never runs,
          // so there is no division by zero.
          ProgressPercent = (int)(counter * 100.0 / numNames);
        }

        // The model's handle is released only after a successful main import.
        _qtmModel.ReleaseHandle();
      }

      profile.DestroyProfile();
      Trace.WriteLine(profile.ToString());
    }
    catch (Exception ex)
    {
      s = ex.Message;
      Trace.WriteLine(s);
      Trace.WriteLine(ex.InnerException);
      return false;
    }

    return true;
  }

  public override void OnCompleted()
  {
    RaiseCompleted(this, EventArgs.Empty);
  }

  public string FileName
  {
    get { return _qtmFileName; }
    set
    {
      _qtmFileName = value;
      Prepare();
    }
  }

  public List<string> QpdFileNames
  {
    get { return _qpdFileNames; }
  }

  public List<int> ReferenceData
  {
    set { _referenceData = value; }
  }

  public bool UseExistingQtg
  {
    set { _useExistingQtg = value; }
  }

  public bool GenerateAtImport
  {
    set { _generateAtImport = value; }
  }

  public uint ReferenceOption
  {
    set { _referenceOption = value; }
  }

  void OnReporterProgress(object s, ProgressEventArgs a)
  {
    // The cast truncates, so a fraction of 0.999 shows as 99.
    int value = (int)(a.GetFractionOfCompletion() * 100.0);
    ProgressPercent = value;

    string test = a.GetFormattedProgressInformation();
    SetProgressMessage(test);

    RaiseProgress(s, a);
  }

  private void Prepare()
  {
    SetCaption("Import Points: " + Path.GetFileNameWithoutExtension(_qtmFileName));
  }

  protected virtual void Dispose32(bool disposing)
  {
    if (disposing)
    {
      ReleaseManaged();
    }
    else
    {
      ReleaseUnmanaged();
    }
  }

  public sealed override void Dispose()
  {
    Dispose32(true);
    GC.SuppressFinalize(this);
  }
}
