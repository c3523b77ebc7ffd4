/*
 * Exercises the thread manager, lock monitor, progress reporting, trace logging and id sequences
 * end to end, each test building its own inputs and asserting only on observable results. The
 * threading test queues tasks on the manager's Instance and blocks until they finish. The lock
 * test uses a reset event so that one thread surely holds the lock while the main thread's
 * attempts time out. The progress test attaches a handler to the container's Instance and detaches
 * it before asserting.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Solbetec.Diagnostics;
using Solbetec.Progress;
using Solbetec.Threading;
using Xunit;
using Sequence = global::Solbetec.Sequence;
using ReusableSequence = global::Solbetec.ReusableSequence;

namespace Tests.Solbetec
{
    public class ThreadingTests
    {
        [Fact]
        public void ThreadManagerRunsTwoAtATimeAndHonoursStartAfter()
        {
            var manager = ThreadManager.Instance;
            manager.MaximumNumberOfTasks = 2;
            manager.PollingInterval = 0.02;
            // running counts bodies currently inside the work, under gate; maxRunning keeps its
            // peak, which is expected to reach exactly the limit of 2.
            int running = 0, maxRunning = 0;
            var gate = new object();
            var squares = new[] { 2, 3, 4 }.Select(n => new SimpleParameterizedThread(p =>
            {
                lock (gate) maxRunning = Math.Max(maxRunning, ++running);
                Thread.Sleep(100);
                lock (gate) running--;
                return (int)p * (int)p;
            }) { Parameter = n }).ToList();
            var before = StatusState.Unstarted;
            // This task starts only after the third square and records that task's status when it
            // runs. The expected value is Completed, so StartAfter waits for the predecessor to
            // finish.
            var last = new SimpleThread(() => before = squares[2].Status) { StartAfter = squares[2].ID };
            // Its latest start time is a day in the past, so it is expected to end Broken without
            // running.
            var late = new SimpleThread(() => { }) { MaximalStartTime = DateTime.Now.AddDays(-1) };
            // A task that depends on one that expired in the queue is stopped with it, not run.
            bool ran = false;
            var afterLate = new SimpleThread(() => ran = true) { StartAfter = late.ID, DependsOnPredecessor = true };
            var all = squares.Cast<ThreadBase>().Concat(new ThreadBase[] { last, late, afterLate }).ToList();
            all.ForEach(manager.AddTask);
            all.Wait(null, 20);
            Assert.Equal(new object[] { 4, 9, 16 }, squares.Select(t => t.Result));
            Assert.Equal(new[] { StatusState.Completed, StatusState.Completed, StatusState.Broken, StatusState.Broken }, new[] { before, last.Status, late.Status, afterLate.Status });
            Assert.False(ran);
            Assert.Equal(2, maxRunning);
        }

        [Fact]
        public void LockMonitorRecoversFromATimeoutAndForgetsIt()
        {
            var traces = new List<string>();
            // The LockTimeout of 50 is far shorter than the holder's 400 sleep, so both attempts
            // below time out. traces is locked because the action can run on the holder thread.
            var monitor = new LockMonitor { LockTimeout = 50, TraceOnlySuccesfullConcurrent = false, TraceAction = t => { lock (traces) traces.Add(t); } };
            object gate = new object();
            var holding = new ManualResetEvent(false);
            var holder = new Thread(() => monitor.Lock(gate, () => { holding.Set(); Thread.Sleep(400); }));
            holder.Start();
            holding.WaitOne();
            bool recovered = false;
            // The third argument is a recovery callback. It is expected to have run by the time
            // the holder thread has been joined.
            Assert.False(monitor.Lock(gate, () => { }, () => recovered = true));
            Assert.False(monitor.Lock(gate, () => { }));
            holder.Join();
            Assert.True(recovered);
            Assert.True(monitor.Lock(gate, () => { }));
            var failures = traces.Where(t => t.StartsWith("Lock Failed")).ToList();
            Assert.Equal(2, failures.Count);
            // Splitting on the marker gives one more part than the number of occurrences; text
            // with one marker splits into 2 parts. So the second failure is expected to list
            // exactly one open lock, without the earlier timed-out attempt.
            Assert.Equal(1, failures[1].Split(new[] { "Open Lock" }, StringSplitOptions.None).Length - 1);
        }

        private class Steps : ProgressProducer
        {
            public void Run() { UpdateProgress(50, "half", false); UpdateProgress(50, "half", false); UpdateProgress(100); }
        }

        [Fact]
        public void ProgressFlowsFromProducersAndPartsToTheContainer()
        {
            var seen = new List<string>();
            var steps = new Steps();
            steps.Progress += (s, e) => seen.Add(e.Percentage + " " + e.Description);
            steps.Run();
            // The repeated 50 update raises no second event, and the final call without a
            // description keeps "half".
            Assert.Equal(new[] { "50 half", "100 half" }, seen);

            var whole = new Progress { Description = "whole" };
            var secondHalf = new PartialProgress(whole, 50, 100) { ProgressPercentage = 0.5 };
            // The part maps its 0..1 range onto 50..100 of the whole: 50 + 0.5 × 50 = 75.
            Assert.Equal(75, whole.ProgressPercentage);
            seen.Clear();
            ProgressContainer.ProgressEventHandler changed = (s, e) => seen.Add(e.Percentage + (e.Finished ? " finished" : " " + e.Description));
            ProgressContainer.Instance.Changed += changed;
            // SetProgress takes a fraction, so 75 goes in as 0.75 and is reported back as 75.
            ProgressContainer.Instance.SetProgress(whole, secondHalf.Description, whole.ProgressPercentage / 100);
            ProgressContainer.Instance.SetFinished(whole, "");
            ProgressContainer.Instance.Changed -= changed;
            Assert.Equal(new[] { "75 whole", "0 finished" }, seen);
        }

        [Fact]
        public void TraceSourceLogPassesEventsUpToItsSwitch()
        {
            var log = new TraceSourceLog("Tests009") { Switch = LogEventType.Warning };
            var output = new StringWriter();
            log.AddListener(new TextWriterTraceListener(output));
            log.LogError("pump {0}", "stopped");
            // With no format arguments, the braces are written as given rather than read as a
            // placeholder.
            log.LogWarning("braces {} kept");
            log.LogInformation("not shown");
            log.Flush();
            // The Warning switch lets Error and Warning through and drops Information. Flush must
            // run before the writer is read.
            Assert.Equal(new[] { "Tests009 Error: 0 : pump stopped", "Tests009 Warning: 0 : braces {} kept" },
                output.ToString().Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries));
        }

        [Fact]
        public void SequencesHandOutNextAndFirstFreeIds()
        {
            var sequence = new Sequence();
            sequence.SetCurrent(41);
            Assert.Equal(42u, sequence.New());
            var reusable = new ReusableSequence();
            reusable.SetCurrentIds(new uint[] { 1, 2, 4 });
            // The lowest unused id is handed out first. Once 1 is removed it is free again and is
            // returned before any higher gap.
            Assert.Equal(3u, reusable.New());
            reusable.RemoveId(1);
            Assert.Equal(1u, reusable.New());
        }
    }
}
