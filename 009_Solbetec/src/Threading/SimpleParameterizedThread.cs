using System;

namespace Solbetec.Threading
{
    /// <summary>
    /// Represents a simple thread that work on given method to run.
    /// </summary>
    public class SimpleParameterizedThread : ThreadBase
    {
        /// <summary>
        /// Occurs when the task is completed.
        /// </summary>
        public event EventHandler Completed;

        #region Parameters

        /// <summary>
        /// Task to run
        /// </summary>
        /// <param name="parameter">Simple parameter</param>
        /// <returns>Object return value</returns>
        public delegate object Task(object parameter);

        /// <summary>
        /// The encapsulated work to run
        /// </summary>
        private Task _taskToRun;

        /// <summary>
        /// Simple thread parameter stored in the Parameter object.
        /// </summary>
        public object Parameter { get; set; }

        /// <summary>
        /// Simple thread result stored in the Result object.
        /// </summary>
        public object Result { get; set; }

        /// <summary>
        /// Predicted future memory load. Accuracy determines the performance later on.
        /// </summary>
        public ulong PredictedMemoryLoad
        {
            // Forwards to the base property, so ThreadManager reads the same value through a
            // ThreadBase reference as callers set here.
            get
            {
                return base.PredictedMemoryLoad;
            }

            set
            {
                base.PredictedMemoryLoad = value;
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Crates an instance of the simple thread class.
        /// </summary>
        /// <param name="methodToRun">Method to run by the thread</param>
        public SimpleParameterizedThread(Task methodToRun)
        {
            _taskToRun = methodToRun;
            SupportsProgress = true;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The task to run's wrapper method.
        /// </summary>
        /// <returns>True if the execution was successful otherwise false.</returns>
        protected override bool DoTask()
        {
            try
            {
                // Result is assigned only on success. If the task throws, Result keeps whatever
                // value it held before.
                Result = _taskToRun(Parameter);
                return true;
            }
            catch (Exception)
            {
                // Every exception is swallowed. The only sign of failure is the false return; the
                // exception object is not kept.
                return false;
            }
        }

        /// <summary>
        /// Method to invoke when the execution has completed.
        /// </summary>
        protected override void OnCompleted()
        {
            // Handlers run synchronously on whatever thread calls OnCompleted.
            if (Completed != null)
                Completed(this, EventArgs.Empty);
        }

        #endregion
    }
}
