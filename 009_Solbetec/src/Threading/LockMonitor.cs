/*
 * Runs a caller's action under Monitor.TryEnter with a timeout, registering each attempt in a
 * dictionary shared across threads and keyed by an increasing id. When an attempt fails, throws,
 * or takes or holds the lock too long, a report goes through TraceAction. Failure and exception
 * reports also list the other attempts still registered. A timed-out attempt runs the optional
 * recovery action and returns false. A taken lock is exited in finally even when the body throws,
 * and the exception is rethrown.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;

namespace Solbetec.Threading
{
    public class LockMonitor
    {
        public int LockTimeout { get; set; }
        public int LockWarningTimeout { get; set; }
        public bool TraceOnlySuccesfullConcurrent { get; set; }
        public bool CollectStackInfoFailure { get; set; }
        public bool CollectStackInfoTiming { get; set; }
        private long _nextLockID = 1;
        private ConcurrentDictionary<long, LockData> _openLocks = new ConcurrentDictionary<long, LockData>();

        public Action<string> TraceAction { get; set; }

        public LockMonitor()
        {
            LockTimeout = 1000;
            LockWarningTimeout = 250;
            TraceOnlySuccesfullConcurrent = true;
            CollectStackInfoFailure = true;
            CollectStackInfoTiming = true;
            TraceAction = s => Trace.WriteLine(s);
        }


        public bool Lock(object lockObject, Action body, Action recovery = null)
        {
            // Interlocked.Increment keeps ids distinct across threads; since the field starts at
            // 1, the first call gets id 2.
            var data = new LockData { id = Interlocked.Increment(ref _nextLockID) };
            if (CollectStackInfoFailure)
            {
                data.stack = Environment.StackTrace;
                data.threadid = Thread.CurrentThread.ManagedThreadId;
            }
            _openLocks.TryAdd(data.id, data);
            bool lockTaken = false;
            bool exception = false;
            try
            {
                data.starttime = DateTime.Now;
                // The ref overload sets lockTaken only when the monitor was actually entered,
                // which is what finally relies on to decide whether to exit.
                Monitor.TryEnter(lockObject, LockTimeout, ref lockTaken);
                data.trytime = DateTime.Now;
                data.status = lockTaken ? LockData.state.successfull : LockData.state.failed;
                if (lockTaken)
                {
                    body();
                }
                else
                {
                    if (TraceAction != null) TraceAction(data.ToString("Lock Failed: ") + OpenLocksToString(data.id));
                    // A failed call is over here, so it leaves the open locks as well.
                    _openLocks.TryRemove(data.id, out data);
                    if (recovery != null) recovery();
                }
            }
            catch (Exception e)
            {
                exception = true;
                if (TraceAction != null) TraceAction(data.ToString("Exception Inside Lock: ") + OpenLocksToString(data.id) + "\r\nException: " + e);
                throw;
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(lockObject);
                    _openLocks.TryRemove(data.id, out data);
                    data.endtime = DateTime.Now;
                    if (exception && TraceAction != null) TraceAction(data.ToString("Release After Exception Inside Lock: "));
                    // A negative LockWarningTimeout turns the slow-lock report off; with the
                    // default 250, a TryMs or LockMs above 250 is reported.
                    if (TraceAction != null && LockWarningTimeout > -1)
                    {
                        if (data.TryMs > LockWarningTimeout || data.LockMs > LockWarningTimeout)
                        {
                            // The stack is captured here only if it was not captured on entry, so
                            // it reflects the point of release.
                            if (CollectStackInfoTiming && !CollectStackInfoFailure)
                            {
                                data.stack = Environment.StackTrace;
                                data.threadid = Thread.CurrentThread.ManagedThreadId;
                            }
                            TraceAction(data.ToString("Lock took a long time: "));
                        }
                    }
                }
            }
            return lockTaken;
        }

        /// <summary>
        /// The caller's own entry is skipped by exceptid; with TraceOnlySuccesfullConcurrent set,
        /// only entries marked successfull are listed.
        /// </summary>
        private string OpenLocksToString(long exceptid = 0)
        {
            if (TraceAction == null) return string.Empty;
            var sb = new System.Text.StringBuilder();
            // ToArray takes a snapshot, so entries that other threads add or remove do not disturb
            // the loop.
            foreach (var kvp in _openLocks.ToArray())
            {
                if (kvp.Key != exceptid)
                {
                    if (!TraceOnlySuccesfullConcurrent || kvp.Value.status == LockData.state.successfull) sb.Append(kvp.Value.ToString("\r\nOpen Lock: "));
                }
            }
            return sb.ToString();
        }
    }
}
