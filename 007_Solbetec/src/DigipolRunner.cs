/*
 * Runs the external Digipol executable as a hidden child process, configured by a DigipolOptions
 * instance, and relays its console output into the fill operation's progress log. The two output
 * helpers write contour and iso lines to their files only when the matching option is on, and
 * report success without writing when it is off. RunDigipol passes the settings temp file on the
 * command line and blocks until the process exits.
 */
using System;
using System.Diagnostics;
using Solbetec.SharedFiles.Digipol;

public partial class DigipolRunner : GridFillOperation
{
    private DigipolOptions _option;

    public DigipolRunner() : base()
    {
        _option = new DigipolOptions();
    }

    public DigipolOptions Option
    {
        get { return _option; }
        set { _option = value; }
    }

    /// <summary>
    /// Returns true with nothing written when contours are off, so a disabled output counts as
    /// success to the caller.
    /// </summary>
    private bool OutputToFiles()
    {
        if (!_option.UseContours)
        {
            return true;
        }

        return OutputToFile(_option.ContourFile, _option.TempFileNames[DigipolOptions.TempFileTypes.Contour], _option.ContourLines, _option.UseContourZValues);
    }

    private bool OutputIsosToFile()
    {
        if (!_option.UseIsos)
        {
            return true;
        }

        return OutputToFile(_option.IsoFile, _option.TempFileNames[DigipolOptions.TempFileTypes.Iso], _option.IsoLines, false);
    }

    private void RunDigipol()
    {
        Process proc = new Process();
        proc.StartInfo.UseShellExecute = false;
        proc.StartInfo.CreateNoWindow = true;
        proc.StartInfo.RedirectStandardOutput = true;
        proc.StartInfo.RedirectStandardError = true;
        proc.StartInfo.FileName = _option.ExePath;
        // The settings path is wrapped in quotes so a path containing spaces reaches the process
        // as one argument.
        proc.StartInfo.Arguments = string.Format(" -set \"{0}\"", _option.TempFileNames[DigipolOptions.TempFileTypes.Settings]);
        proc.OutputDataReceived += new DataReceivedEventHandler(ProcessOutputDataHandler);
        proc.ErrorDataReceived += new DataReceivedEventHandler(ProcessErrorDataHandler);
        proc.Start();
        // Asynchronous reading can only begin after Start, and both streams are drained by the
        // handlers while this thread waits in WaitForExit.
        proc.BeginOutputReadLine();
        proc.BeginErrorReadLine();
        proc.WaitForExit();
        proc.Close();
    }

    private void ProcessOutputDataHandler(object sendingProcess, DataReceivedEventArgs outLine)
    {
        // Empty lines are dropped, including the null Data that signals the end of the stream.
        if (!String.IsNullOrEmpty(outLine.Data))
        {
            string str = String.Format("Digipol output: {0}", outLine.Data);
            OnProgressChanged(this, new LogEventArgs(str, TraceEventType.Verbose));
            Console.WriteLine(outLine.Data);
        }
    }

    private void ProcessErrorDataHandler(object sendingProcess, DataReceivedEventArgs outLine)
    {
        if (!String.IsNullOrEmpty(outLine.Data))
        {
            string str = String.Format("Digipol error: {0}", outLine.Data);
            OnProgressChanged(this, new LogEventArgs(str, TraceEventType.Error));
            Console.WriteLine(outLine.Data);
        }
    }
}
