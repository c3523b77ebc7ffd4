using System;
using System.Threading;

namespace Solbetec.Threading
{
    /// <summary>
    /// A task that runs DoTask on a thread of its own. Status moves from Unstarted to InProgress,
    /// then to Completed when DoTask returns true, or to Broken when it returns false, throws or is
    /// stopped; OnCompleted runs after that.
    /// </summary>
    public abstract class ThreadBase
    {
        private Thread _thread;

        protected ThreadBase()
        {
            ID = Guid.NewGuid();
            Status = StatusState.Unstarted;
            MinimalStartTime = DateTime.MinValue;
            MaximalStartTime = DateTime.MaxValue;
        }

        public Guid ID { get; private set; }

        /// <summary>The task that must end before this one starts, or Guid.Empty.</summary>
        public Guid StartAfter { get; set; }

        /// <summary>When true, stopping the predecessor stops this task too.</summary>
        public bool DependsOnPredecessor { get; set; }

        public DateTime MinimalStartTime { get; set; }

        public DateTime MaximalStartTime { get; set; }

        public ulong PredictedMemoryLoad { get; set; }

        public StatusState Status { get; set; }

        public bool SupportsProgress { get; set; }

        public int Progress { get; set; }

        public string ProgressInformation { get; set; }

        public string Description { get; set; }

        protected abstract bool DoTask();

        protected virtual void OnCompleted()
        {
        }

        public void Start()
        {
            Status = StatusState.InProgress;
            _thread = new Thread(Run) { IsBackground = true, Name = Description };
            _thread.Start();
        }

        public virtual void StopTask()
        {
            lock (this)
                Status = StatusState.Broken;
            if (_thread != null && _thread.IsAlive && _thread != Thread.CurrentThread)
                _thread.Abort();
        }

        private void Run()
        {
            bool ok = false;
            try
            {
                ok = DoTask();
            }
            catch (ThreadAbortException)
            {
                Thread.ResetAbort();
            }
            catch (Exception)
            {
            }
            lock (this)
                Status = ok && Status == StatusState.InProgress ? StatusState.Completed : StatusState.Broken;
            OnCompleted();
        }
    }
}
