/*
 * Starts a command as a separate process on a new thread and reports the outcome through the
 * succeeded flag and the Finished event.
 */
using System;
using System.Diagnostics;
using System.Threading;

public class ProcessRunner
{
  private EventHandler _finished;
  public bool succeeded;
  public object tag;
  private string _command;

  public event EventHandler Finished
  {
    add { _finished += value; }
    remove { _finished -= value; }
  }

  protected void OnFinished(object sender, EventArgs e)
  {
    EventHandler handler = _finished;
    if (handler != null)
      handler(sender, e);
  }

  public ProcessRunner(string command)
  {
    _command = command;
  }

  public void Start2()
  {
    // Finished is raised on this new thread, not the caller's.
    new Thread(new ThreadStart(Run)).Start();
  }

  private void Run()
  {
    try
    {
      Process process = Process.Start(_command);
      process.WaitForExit();
      // True only once the process has exited; any exception while starting or waiting sets false,
      // and Finished fires in both cases.
      succeeded = true;
    }
    catch (Exception)
    {
      succeeded = false;
    }
    finally
    {
      OnFinished(this, new EventArgs());
    }
  }
}
