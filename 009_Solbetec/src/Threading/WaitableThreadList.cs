/*
 * Blocks the calling thread by polling until ThreadBase work finishes, either for a list of them
 * or for a single one. Each pass checks status, optionally reports progress through a callback,
 * then sleeps for the polling interval in milliseconds, 500 by default. For a list, status reads
 * go through IsWorking and IsCompleted, which take each ThreadBase instance's monitor. The
 * single-thread overload reads Status directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Solbetec.Threading
{
    public static class WaitableThreadList
    {
        /// <summary>
        /// The callback gets one value per pass, before the sleep, so the first report comes at
        /// once.
        /// </summary>
        static public void Wait(this List<ThreadBase> threads, Action<double> callback = null,int pollinginterval=500)
        {
            int lastUpdate = 0;
            int maxItems = threads.Count();
            // The loop repeats while any thread reports Unstarted or InProgress. An empty list never
            // enters the loop, so maxItems is never zero when it is used as a divisor.
            while (threads.Any(IsWorking))
            {   
                if (callback != null)
                {
                    int completeItems = threads.Count(IsCompleted);
                    if (completeItems != lastUpdate)
                    {
                        lastUpdate = completeItems;
                    }
                
                    if (threads.All(t=>t.SupportsProgress))
                    {
                        int progress = 0;
                        threads.ForEach(t => { progress += t.Progress; });
                        // Mean of the Progress values over all threads; for example, Progress 50
                        // and 100 over two threads gives 150 / 2 = 75.
                        callback((double)progress / (double)maxItems);
                    }
                    else
                    {
                        // Completion share as a percentage; for example, 3 of 4 threads Completed
                        // gives 3 * 100.0 / 4 = 75.
                        callback(completeItems * 100.0 / maxItems);
                    }
                }
                Thread.Sleep(pollinginterval);
            }
        }
        static private bool IsWorking(ThreadBase threadBase)
        { 
            bool lockTaken = false;
            try
            {
                // lockTaken becomes true only once the monitor is held, so the finally block exits
                // only a lock that was really taken.
                Monitor.Enter(threadBase, ref lockTaken);
                return (threadBase.Status == StatusState.InProgress || threadBase.Status == StatusState.Unstarted);
            }
            finally
            {
                if (lockTaken) Monitor.Exit(threadBase);
            }
        }

        static private bool IsCompleted (ThreadBase threadBase)
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(threadBase, ref lockTaken);
                return (threadBase.Status == StatusState.Completed);
            }
            finally
            {
                if (lockTaken) Monitor.Exit(threadBase);
            }
        }

        static public void Wait(this ThreadBase thread,Action<ThreadBase> callback=null,int pollinginterval=500)
        {
            // Ends once Status is neither Unstarted nor InProgress; if that already holds on
            // entry, the callback never runs.
            while (thread.Status == StatusState.Unstarted || thread.Status == StatusState.InProgress)
            {
                if (callback != null)
                {
                    callback(thread);
                }
                Thread.Sleep(pollinginterval);
            }
        }
    }
}
