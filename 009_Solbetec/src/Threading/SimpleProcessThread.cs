using System;
using System.Diagnostics;

namespace Solbetec.Threading
{
    /// <summary>
    /// Represents simple thread that's running an executable.
    /// </summary>
    public class SimpleProcessThread : ThreadBase
    {
        /// <summary>
        /// Exceutable to run
        /// </summary>
        public string Executable { get; set; }

        /// <summary>
        /// Occurs when the task has completed.
        /// </summary>
        public event EventHandler Completed;

        /// <summary>
        /// Executable parameters
        /// </summary>
        public string Arguments { get; set; }

        /// <summary>
        /// Initializes a new instance of the SimpleProcessThread class.
        /// </summary>
        public SimpleProcessThread()
        {
        }

        /// <summary>
        /// Initializes a new instance of the SimpleProcessThread class.
        /// </summary>
        /// <param name="executable">Executable</param>
        /// <param name="arguments">Command line arguments</param>
        public SimpleProcessThread(string executable, string arguments)
        {
            Executable = executable;
            Arguments = arguments;
        }

        /// <summary>
        /// Executes a process.
        /// </summary>
        /// <returns>True if success, otherwise false.</returns>
        protected override bool DoTask()
        {
            bool result = false;
            try
            {
                using (Process p = new Process())
                {
                    p.StartInfo.FileName = Executable;
                    // Must be false for the output and error streams to be redirected. Executable
                    // is then started directly, without shell file associations.
                    p.StartInfo.UseShellExecute = false;
                    p.StartInfo.CreateNoWindow = true;
                    // Both streams are redirected and read asynchronously, so a child that writes
                    // a lot cannot block on a full pipe.
                    p.StartInfo.RedirectStandardOutput = true;
                    p.StartInfo.RedirectStandardError = true;
                    p.StartInfo.Arguments = Arguments;
                    p.OutputDataReceived += new DataReceivedEventHandler(OnProcessOutputDataReceived);
                    p.ErrorDataReceived += new DataReceivedEventHandler(OnProcessErrorDataReceived);
                    p.Start();
                    // The asynchronous reads can only begin after Start.
                    p.BeginOutputReadLine();
                    p.BeginErrorReadLine();
                    // The parameterless overload also waits until the redirected streams reach end
                    // of file, so all output has been traced before the process is disposed.
                    p.WaitForExit();
                }
                // Reached whenever the process ran and exited, whatever its exit code. A non-zero
                // exit still returns true.
                result = true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
                Trace.WriteLine(ex.InnerException);
            }
            return result;
        }

        private void OnProcessOutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            // A null Data marks end of stream. Empty lines are skipped as well.
            if (!string.IsNullOrEmpty(e.Data))
            {
                Trace.WriteLine(e.Data);
            }
        }

        private void OnProcessErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Data))
            {
                // Error output goes to the same trace as standard output and cannot be told apart
                // from it there.
                Trace.WriteLine(e.Data);
            }
        }

        /// <summary>
        /// Method to invoke when the execution has completed.
        /// </summary>
        protected override void OnCompleted()
        {
            if (Completed != null)
                Completed(this, EventArgs.Empty);
        }
    }
}
