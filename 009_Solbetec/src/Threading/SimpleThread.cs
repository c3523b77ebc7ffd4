using System;

namespace Solbetec.Threading
{
    /// <summary>
    /// Represents a simple thread that work on given method to run.
    /// </summary>
    public class SimpleThread : ThreadBase
    {
        /// <summary>
        /// Occurs when the task is completed.
        /// </summary>
        public event EventHandler Completed;

        /// <summary>
        /// Task to run
        /// </summary>
        public delegate void Task();

        /// <summary>
        /// The encapsulated work to run - without parameters
        /// </summary>
        public Task _methodToRun;

        /// <summary>
        /// Crates an instance of the simple thread class.
        /// </summary>
        /// <param name="methodToRun">Method to run by the thread</param>
        public SimpleThread(Task methodToRun)
        {
            // A null methodToRun is accepted here. DoTask then catches the NullReferenceException
            // and returns false.
            _methodToRun = methodToRun;
            SupportsProgress = true;
        }

        /// <summary>
        /// The task to run's wrapper method.
        /// </summary>
        /// <returns>True if the execution was successful otherwise false.</returns>
        protected override bool DoTask()
        {
            try
            {
                // Any exception is caught and reported only as a false return.
                _methodToRun();
                return true;
            }
            catch (Exception)
            {
                return false;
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
