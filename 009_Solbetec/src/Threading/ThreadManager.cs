using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;

namespace Solbetec.Threading
{
    /// <summary>
    /// Represents the ThreadManager that works as a threading layer between the user program and
    /// the underlying asynchronous work that the program need to perform.
    /// </summary>
    public class ThreadManager
    {
        #region Constants
        /// <summary>
        /// At most two tasks run at once unless changed. The setter below clamps any value to at
        /// least 1.
        /// </summary>
        private int _maximumNumberOfTasks = 2;
        /// <summary>
        /// Seconds between scheduler cycles; see TimeSpan.FromSeconds in ThreadManagerLoop.
        /// </summary>
        private double _pollingInterval = 1;
        #endregion.

        #region Events
        /// <summary>
        /// Occurs when a thread is added to the queue.
        /// </summary>
        public event ThreadAddedEventHandler ThreadAdded;

        /// <summary>
        /// Occurs when a thread is making progress e.g. when progress is reported.
        /// </summary>
        public event ThreadProgressEventHandler ThreadProgress;

        /// <summary>
        /// Occurs when a thread has completed.
        /// </summary>
        public event ThreadCompletedEventHandler ThreadCompleted;
        #endregion

        #region Variables

        /// <summary>
        /// Thread instance, static to enable Generic 'embedding'
        /// </summary>
        private static ThreadManager _instance;

        /// <summary>
        /// Lists of tasks that are running at the moment.
        /// </summary>
        private List<ThreadBase> _runningTasks = new List<ThreadBase>();

        /// <summary>
        /// List of tasks that are queued.
        /// </summary>
        private List<ThreadBase> _queuedTasks = new List<ThreadBase>();

        /// <summary>
        /// List of completed tasks.
        /// </summary>
        private List<ThreadBase> _completedTasks = new List<ThreadBase>();

        /// <summary>
        /// List of broken tasks.
        /// </summary>
        private List<ThreadBase> _brokenTasks = new List<ThreadBase>();

        /// <summary>
        /// Thread instance doing the work.
        /// </summary>
        private Thread _workingThread;

        /// <summary>
        /// True if the instance is running, otherwise false.
        /// </summary>
        private bool _working;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes an instance of the ThreadManager class.
        /// </summary>
        private ThreadManager()
        {
            // 0 turns the memory check off; see CheckMemoryLoad.
            MemoryUsageThreshold = 0;
        }

        /// <summary>
        /// Instantiate the singleton thread manager instance.
        /// </summary>
        static ThreadManager()
        {
            // The CLR runs a static constructor once, before first use, so Instance is never null.
            _instance = new ThreadManager();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Returns the ThreadManager instance.
        /// </summary>
        public static ThreadManager Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Gets or sets the maximum number of running threads.
        /// </summary>
        public int MaximumNumberOfTasks
        {
            get { return _maximumNumberOfTasks; }
            set
            {
                _maximumNumberOfTasks = System.Math.Max(value, 1); // At least one thread
            }
        }

        /// <summary>
        /// Gets or sets the polling interval.
        /// </summary>
        public double PollingInterval
        {
            get { return _pollingInterval; }
            // Seconds, e.g. 0.5 gives a 500 ms cycle. A negative value makes Thread.Sleep throw on
            // the worker thread.
            set { _pollingInterval = value; }
        }

        /// <summary>
        /// Defines the memory usage threshold after which queued threads will not be started.
        /// </summary>
        public ulong MemoryUsageThreshold { get; set; }

        /// <summary>
        /// Gets an array of queued tasks.
        /// </summary>
        public ThreadBase[] QueuedTasks
        {
            get
            {
                ThreadBase[] result;
                // Returns a copy taken under the lock. Later queue changes do not affect the
                // array.
                lock (_queuedTasks)
                {
                    result = new ThreadBase[_queuedTasks.Count];
                    _queuedTasks.CopyTo(result);
                }
                return result;
            }
        }

        /// <summary>
        /// Gets an array of currently running tasks.
        /// </summary>
        public ThreadBase[] RunningTasks
        {
            get
            {
                ThreadBase[] result;
                lock (_runningTasks)
                {
                    result = new ThreadBase[_runningTasks.Count];
                    _runningTasks.CopyTo(result);
                }
                return result;
            }
        }

        /// <summary>
        /// Gets an array of completed tasks.
        /// </summary>
        public ThreadBase[] CompletedTasks
        {
            get
            {
                ThreadBase[] result;
                lock (_completedTasks)
                {
                    result = new ThreadBase[_completedTasks.Count];
                    _completedTasks.CopyTo(result);
                }
                return result;
            }
        }

        /// <summary>
        /// Gets an array of broken tasks.
        /// </summary>
        public ThreadBase[] BrokenTasks
        {
            get
            {
                ThreadBase[] result;
                lock (_brokenTasks)
                {
                    result = new ThreadBase[_brokenTasks.Count];
                    _brokenTasks.CopyTo(result);
                }
                return result;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Adds a task to the queue.
        /// </summary>
        /// <param name="task">Task to add</param>
        public void AddTask(ThreadBase task)
        {
            if (task != null)
            {
                bool success = false;
                lock (_queuedTasks)
                {
                    _queuedTasks.Add(task);
                    success = true;
                }
                // Raised outside the queue lock, on the caller's thread.
                if (success && ThreadAdded != null)
                {
                    ThreadAdded(this, new ThreadAddedEventArgs(task));
                }
                // The worker starts on the first AddTask. After StopAllTasks clears _working, the
                // next AddTask starts a new worker, and tasks still queued are picked up again.
                if (!_working)
                {
                    Initialize();
                }
            }
        }
        #endregion

        #region WorkerThread

        /// <summary>
        /// Initializes the instance.
        /// </summary>
        private void Initialize()
        {
            if (!_working)
            {
                _workingThread = new Thread(new ThreadStart(ThreadManagerLoop));
                // A background thread does not keep the process alive at exit.
                _workingThread.IsBackground = true;
                _workingThread.Priority = ThreadPriority.BelowNormal;
                // Set before Start so that the loop condition already holds when the thread
                // begins.
                _working = true;
                _workingThread.Start();
            }
        }

        /// <summary>
        /// Method that's is performing the queue handling.
        /// </summary>
        private void ThreadManagerLoop()
        {
            // Removal comes first so that finished and broken tasks free running slots before new
            // starts are counted. Tasks that CanStartTask marks Broken during StartQueuedTasks are
            // only moved out on the next cycle.
            while (_working)
            {
                RemoveCompletedTasks();
                RemoveCancelledTask();
                StartQueuedTasks();
                ReportProgress();

                // A task can start up to one interval after its predecessor completes.
                Thread.Sleep(TimeSpan.FromSeconds(_pollingInterval));
            }
        }

        /// <summary>
        /// Method that reports a task's progress to clients.
        /// </summary>
        private void ReportProgress()
        {
            // Runs on the worker thread, as do the ThreadCompleted events. Windows Forms handlers
            // must marshal to the UI thread before touching controls.
            for (int i = _runningTasks.Count - 1; i >= 0; i--)
            {
                ThreadBase task = _runningTasks[i];
                if (task.Status == StatusState.InProgress)
                {
                    if (ThreadProgress != null)
                    {
                        ThreadProgress(this, new ThreadProgressEventArgs(task));
                    }
                }
            }
        }

        /// <summary>
        /// Method that starts queued tasks if the maximum number of running tasks are not exceeded.
        /// </summary>
        private void StartQueuedTasks()
        {
            // Each start removes one task from the queue, so the loop ends once the slots are full
            // or no queued task qualifies.
            while (_queuedTasks.Count > 0 && _runningTasks.Count < _maximumNumberOfTasks)
            {
                // Is there a task with a resolved dependency that we can start?
                var task = FindNextQueuedTaskToStart();
                // The remaining tasks wait for a later cycle, for example because their
                // predecessor, time window or memory budget does not allow a start yet.
                if (task == null)
                    return;

                StartQueuedTask(task);
            }
        }

        private void StartQueuedTask(ThreadBase task)
        {
            lock (_runningTasks)
            {
                // The task is added to the running list before it leaves the queue, so
                // FindThreadByGuid finds it in one list or the other at every moment.
                _runningTasks.Add(task);
            }
            lock (_queuedTasks)
            {
                _queuedTasks.Remove(task); // Bad idea to remove during iteration - lets do it here.
            }

            lock (task)
            {
                // Locking the task matches CanStartTask and RemoveCompletedTasks, which read its
                // state under the same lock.
                task.Start(); // Give it a go...
            }
        }

        /// <summary>
        /// Goes through the list of queued tasks and tries to find a task which have no predecessor to wait for or where the predecessor
        /// already have completed.
        /// </summary>
        /// <returns>Next queued task or null</returns>
        private ThreadBase FindNextQueuedTaskToStart()
        {
            ThreadBase result;
            lock (_queuedTasks)
            {
                // PLINQ can evaluate the predicate for several tasks at once, and for tasks other
                // than the one returned. Each call must therefore stay thread-safe, and any of
                // those tasks may be marked Broken.
                result = _queuedTasks.AsParallel().FirstOrDefault(qtask => CanStartTask(qtask));
            }
            return result;
        }

        /// <summary>
        /// checks if the task is ready to be started.
        /// </summary>
        /// <param name="qtask">Queued task</param>
        /// <returns>True it conditions are OK</returns>
        private bool CanStartTask(ThreadBase qtask)
        {
            lock (qtask)
            {
                // The checks run in order. A task held back by the start time or the memory budget
                // is not marked Broken in that cycle, even if its window has already closed.
                if (qtask.MinimalStartTime > DateTime.Now)
                    return false; // Cannot be started now, too early.

                if (!CheckMemoryLoad(qtask))
                    return false; // Cannot be started now, memory usage too heavy.

                if (qtask.MaximalStartTime < DateTime.Now)
                {
                    // Only the status changes here. RemoveCancelledTaskFromQueued moves the task
                    // out and raises ThreadCompleted on the next cycle.
                    qtask.Status = StatusState.Broken; // Start time have expired - mark as broken.
                    return false;
                }

                if (qtask.StartAfter == Guid.Empty)
                    return true; // We're free to go...

                var task = FindThreadByGuid(qtask.StartAfter);
                // A predecessor that no list holds any more, for example after
                // RemoveAllCompletedTasks, counts as done. A Broken predecessor also releases the
                // task, unless the task depends on it: then it is stopped with it, as
                // RemoveCanceldTaskFromRunning stops the dependents of a running one.
                if (task == null ||  // Not found, lets assume its already done.
                    task.Status == StatusState.Completed || 
                    (task.Status == StatusState.Broken && !qtask.DependsOnPredecessor))
                    return true; // Completed OK for me to go.
                if (task.Status == StatusState.Broken)
                    qtask.Status = StatusState.Broken;
            }
            return false; // No run.
        }

        /// <summary>
        /// Searches the queued, running, completed and broken tasks in that order.
        /// </summary>
        /// <param name="guid">GUID representing a task</param>
        /// <returns>Task or null if not found</returns>
        public ThreadBase FindThreadByGuid(Guid guid)
        {
            // The lists are searched in order queued, running, completed, broken, so a task found
            // in an earlier list is returned first.
            ThreadBase task = _queuedTasks.Find(rec => rec.ID == guid);
            if (task != null)
                return task;

            task = _runningTasks.Find(rec => rec.ID == guid);
            if (task != null)
                return task;

            task = _completedTasks.Find(rec => rec.ID == guid);
            if (task != null)
                return task;

            task = _brokenTasks.Find(rec => rec.ID == guid);
            if (task != null)
                return task;

            return null;
        }

        /// <summary>
        /// Method checked weather existing memorty load + expected load will result in a memory being exceeded.
        /// </summary>
        /// <param name="task">Task / thread to examine for memory requirements</param>
        /// <returns>True if we can go, false otherwise</returns>
        private bool CheckMemoryLoad(ThreadBase task)
        {
            bool result = false;
            if (task != null)
            {
                if (MemoryUsageThreshold == 0)
                {
                    result = true; // No memory checking.
                }
                else
                {
                    lock (task)
                    {
                        // Sums the candidate with every running task. Example: threshold 1000,
                        // running tasks predicting 300 and 400. A candidate of 200 gives 900 and
                        // starts; a candidate of 300 gives 1000 and waits.
                        ulong expectedLoad = task.PredictedMemoryLoad;
                        int numberOfElements = 0;
                        lock (_runningTasks)
                        {
                            _runningTasks.ForEach(rec => { expectedLoad += rec.PredictedMemoryLoad; }); // Simple sum.
                            numberOfElements = _runningTasks.Count;
                        }
                        // With nothing running, the task starts even if its own prediction exceeds
                        // the threshold, so one oversized task cannot stall the queue.
                        if (numberOfElements == 0) // Always start the first...
                        {
                            result = true;
                        }
                        else
                        {
                            // Strictly less than: reaching the threshold exactly is refused.
                            result = expectedLoad < MemoryUsageThreshold; // Check
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Goes through the list of running tasks and queued tasks and check if the status is 'cancelled'
        /// and in that case removes the target from the queue and raises the completed event.
        /// </summary>
        private void RemoveCancelledTask()
        {
            RemoveCancelledTaskFromQueued();
            RemoveCanceldTaskFromRunning();
        }

        /// <summary>
        /// Remove cancelled tasks from queue of waiting threads.
        /// </summary>
        private void RemoveCancelledTaskFromQueued()
        {
            List<ThreadCompletedEventArgs> eventArgs = new List<ThreadCompletedEventArgs>();

            lock (_queuedTasks)
            {
                for (int i = _queuedTasks.Count - 1; i >= 0; i--)
                {
                    if (_queuedTasks[i].Status == StatusState.Broken)
                    {
                        ThreadBase task = _queuedTasks[i];
                        lock (_brokenTasks)
                        {
                            _brokenTasks.Add(task);
                        }
                        _queuedTasks.Remove(task);
                        Console.WriteLine("Cancelled " + task.Description);
                        eventArgs.Add(new ThreadCompletedEventArgs(task));
                    }
                }
            }

            // Events are raised after every lock is released, so handlers may call back into the
            // manager.
            if (ThreadCompleted != null && eventArgs.Count > 0)
                eventArgs.ForEach(e => ThreadCompleted(this, e));
        }

        /// <summary>
        /// Remove cancelled task from running tasks (those running and waiting for progress).
        /// This method checks queued tasks for any task that awaits this task - if any is found, it's removed from the queued tasks
        /// and added to the running task. The task's StopTask method is invoked to attempt to cancel execution.
        /// </summary>
        private void RemoveCanceldTaskFromRunning()
        {
            List<ThreadCompletedEventArgs> eventArgs = new List<ThreadCompletedEventArgs>();
            lock (_runningTasks)
            {
                for (int i = _runningTasks.Count - 1; i >= 0; i--)
                {
                    if (_runningTasks[i].Status == StatusState.Broken)
                    {
                        List<ThreadBase> qRemoved = new List<ThreadBase>();
                        ThreadBase task = _runningTasks[i];
                        lock (_brokenTasks)
                        {
                            lock (_queuedTasks)
                            {
                                foreach (ThreadBase t in _queuedTasks)
                                {
                                    // Only dependents flagged DependsOnPredecessor are stopped.
                                    // Other dependents stay queued and can start, since a Broken
                                    // predecessor counts as done.
                                    if (t.StartAfter == task.ID && t.DependsOnPredecessor)
                                    {
                                        t.StopTask();
                                        qRemoved.Add(t);
                                    }
                                }
                            }
                            _brokenTasks.Add(task);
                        }
                        _runningTasks.Remove(task);
                        eventArgs.Add(new ThreadCompletedEventArgs(task));
                        // Moved only after the foreach above ends, because changing _queuedTasks
                        // during its enumeration would throw. Stopped dependents skip
                        // StartQueuedTask, so Start is never called on them, yet they occupy
                        // running slots until their status turns Completed or Broken.
                        lock (_queuedTasks)
                        {
                            foreach (ThreadBase t in qRemoved)
                            {
                                _runningTasks.Add(t);
                                _queuedTasks.Remove(t);
                            }
                        }
                    }
                }
            }
            if (ThreadCompleted != null && eventArgs.Count > 0)
                eventArgs.ForEach(e => ThreadCompleted(this, e));
        }

        /// <summary>
        /// Remove completed tasks from list of running tasks.
        /// </summary>
        private void RemoveCompletedTasks()
        {
            List<ThreadCompletedEventArgs> eventArgs = new List<ThreadCompletedEventArgs>();

            lock (_runningTasks)
            {
                // Iterating backwards keeps Remove from shifting entries that have not been
                // visited yet.
                for (int i = _runningTasks.Count - 1; i >= 0; i--)
                {
                    var task = _runningTasks[i];
                    // The status is read under the task's lock, the same lock taken around
                    // task.Start.
                    lock (task)
                    {
                        if (task.Status == StatusState.Completed)
                        {
                            lock (_completedTasks)
                            {
                                _completedTasks.Add(task);
                            }
                            _runningTasks.Remove(task);
                            eventArgs.Add(new ThreadCompletedEventArgs(task));
                        }
                    }
                }
            }

            if (ThreadCompleted != null && eventArgs.Count > 0)
                eventArgs.ForEach(e => ThreadCompleted(this, e));
        }

        /// <summary>
        /// Stop all the running tasks.
        /// </summary>
        public void StopAllTasks()
        {
            if (_workingThread != null)
            {
                // The worker sees the flag only after its current sleep, so Join can take up to
                // one PollingInterval. Queued tasks stay queued.
                _working = false;
                _workingThread.Join();
                // After Join the worker no longer changes _runningTasks, so it is enumerated
                // without a lock.
                foreach (ThreadBase task in _runningTasks)
                {
                    task.StopTask();
                }
            }
        }

        /// <summary>
        /// Remove a collection of completed tasks.
        /// </summary>
        /// <param name="threads">Collection of completed threads</param>
        public void RemoveCompletedTasks(IEnumerable<ThreadBase> threads)
        {
            // Once removed, these tasks are unknown to FindThreadByGuid, so queued tasks that
            // start after them treat the predecessor as done.
            lock (_completedTasks)
            {
                foreach (ThreadBase task in threads)
                {
                    _completedTasks.Remove(task);
                }
            }
        }

        /// <summary>
        /// Remove all the completed tasks.
        /// </summary>
        public void RemoveAllCompletedTasks()
        {
            lock (_completedTasks)
            {
                // Same effect as above: queued dependents of the cleared tasks are treated as free
                // to start.
                _completedTasks.Clear();
            }
        }
        #endregion
    }

    #region EventArguments
    /// <summary>
    /// Represents event args for the ThreadAdded event.
    /// </summary>
    public class ThreadAddedEventArgs : EventArgs
    {
        private ThreadBase _thread;

        /// <summary>
        /// Gets the Thread in question.
        /// </summary>
        public ThreadBase Thread
        {
            get { return _thread; }
        }

        /// <summary>
        /// Initializes a new instance of the ThreadAddedEventArgs class.
        /// </summary>
        /// <param name="thread"></param>
        public ThreadAddedEventArgs(ThreadBase thread)
        {
            _thread = thread;
        }
    }

    /// <summary>
    /// Represents event arguments for the ThreadProgress event.
    /// </summary>
    public class ThreadProgressEventArgs : EventArgs
    {
        private ThreadBase _thread;

        /// <summary>
        /// Gets the Thread in question.
        /// </summary>
        public ThreadBase Thread
        {
            get { return _thread; }
        }

        /// <summary>
        /// Initializes a new instance of the ThreadProgressEventArgs class.
        /// </summary>
        /// <param name="thread"></param>
        public ThreadProgressEventArgs(ThreadBase thread)
        {
            _thread = thread;
        }
    }

    /// <summary>
    /// Represents event arguments for the ThreadCompleted event.
    /// </summary>
    public class ThreadCompletedEventArgs : EventArgs
    {
        private ThreadBase _thread;

        /// <summary>
        /// Gets the Thread in question.
        /// </summary>
        public ThreadBase Thread
        {
            get { return _thread; }
        }

        /// <summary>
        /// Initializes a new instance of the ThreadCompletedEventArgs class.
        /// </summary>
        /// <param name="thread"></param>
        public ThreadCompletedEventArgs(ThreadBase thread)
        {
            _thread = thread;
        }
    }
    #endregion
}
