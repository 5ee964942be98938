/*
 * Checks small core rules one at a time: version comparison that treats missing parts as zero,
 * number parsing that takes either decimal separator and ignores spaces, and hex text conversion
 * in both directions. It also checks the background task invoker and the completion reports of
 * VspThread. The task and thread tests wait on events with timeouts instead of sleeping, so a hang
 * fails the test instead of blocking the run.
 */
using System;
using System.Threading;
using ObvaTo;
using Xunit;

namespace ObvaTo.Tests.Core
{
    public class CoreRulesTests
    {
        [Fact]
        public void VersionsCompareWithMissingPartsAsZero()
        {
            // DbUpdateHelper runs a patch only when the database version compares as exactly -1.
            Assert.Equal(0, new Version(1, 51).VspCompareTo(new Version(1, 51, 0)));
            // The minor part decides here: 50 against 51 gives -1, even though the third part, 9
            // against 0, is larger.
            Assert.Equal(-1, new Version(1, 50, 9).VspCompareTo(new Version(1, 51, 0)));
            // 1.51 is read as 1.51.0, so its missing third part counts as 0 and loses to 9, which
            // gives 1.
            Assert.Equal(1, new Version(1, 51, 9).VspCompareTo(new Version(1, 51)));
        }

        [Fact]
        public void NumbersWithACommaOrAPointBothParse()
        {
            Assert.Equal(1.5, "1,5".StringToDouble());
            // Spaces are dropped before parsing, the one inside the number as well as those around
            // it. The static call gives the same result as the extension form.
            Assert.Equal(1234.25, StringHelper.StringToDouble(" 1 234.25 "));
            // Text that is not a number gives null, not an exception.
            Assert.Null("abc".StringToDouble());
        }

        [Fact]
        public void HexTextRoundTripsAndBadTextIsRefused()
        {
            var bytes = new byte[] { 0x00, 0x1F, 0xA0 };
            Assert.Equal("001FA0", HexString.FromBytes(bytes));
            // Lower-case digits and a 0x prefix are accepted on the way back.
            Assert.Equal(bytes, HexString.ToBytes("0x001fa0"));
            // With false passed, an odd number of digits gives null instead of throwing. The
            // default form throws FormatException on a non-hex digit.
            Assert.Null(HexString.ToBytes("ABC", false));
            Assert.Throws<FormatException>(() => HexString.ToBytes("ZZ"));
        }

        [Fact]
        public void TaskInvokerRunsATaskGivenSeparateArguments()
        {
            using var invoker = new VspTaskInvoker();
            using var done = new ManualResetEventSlim();
            VspTask completed = null;
            // The handler stores the finished task before it sets the event, so the asserts that
            // follow the wait see it.
            invoker.CompleteTask += (s, e) => { completed = e.Task; done.Set(); };

            Func<int, int, int> add = (a, b) => a + b;
            // The arguments go to VspTask separately from the delegate, and the sum 2 + 3 = 5 ends
            // up in Result.
            Assert.True(invoker.Add(new VspTask(add, 2, 3)));

            Assert.True(done.Wait(5000));
            Assert.Equal(5, completed.Result);
            Assert.Null(completed.Error);
        }

        [Fact]
        public void TaskInvokerClearedWhileATaskRunsStartsNoSecondWorker()
        {
            using var invoker = new VspTaskInvoker();
            using var gate = new ManualResetEventSlim();
            using var firstStarted = new ManualResetEventSlim();
            using var secondStarted = new ManualResetEventSlim();
            // The first task signals that it has started, then blocks on the gate, so it is still
            // running when Clear is called.
            Action first = () => { firstStarted.Set(); gate.Wait(10000); };
            Action second = () => secondStarted.Set();

            Assert.True(invoker.Add(new VspTask(first)));
            Assert.True(firstStarted.Wait(5000));
            // Clear is called while a task runs. The running task is not stopped, because the next
            // task still waits for it to end.
            invoker.Clear();
            Assert.True(invoker.Add(new VspTask(second)));

            // The second task waits for the first to end; it does not run beside it.
            Assert.False(secondStarted.Wait(1000));
            // Releasing the gate ends the first task, after which the queued second task runs.
            gate.Set();
            Assert.True(secondStarted.Wait(5000));
        }

        [Fact]
        public void ACancelledThreadReportsCancellationAndAFailureReportsItsError()
        {
            // Complete may be raised on another thread, so results pass through a blocking
            // collection that is read with timed takes.
            var results = new System.Collections.Concurrent.BlockingCollection<VspThreadCompleteEventArgs>();
            var thread = new VspThread();
            thread.Complete += (s, e) => results.Add(e);

            thread.Work += LoopUntilCancelled;
            Assert.True(thread.Run());
            // A second Run while the first work is still going returns false.
            Assert.False(thread.Run());
            thread.Cancel();
            Assert.True(results.TryTake(out var cancelled, 5000));
            Assert.True(cancelled.IsCanceled);
            Assert.Null(cancelled.Error);

            // The loop handler is removed, so only the throwing handler runs on the next Run.
            thread.Work -= LoopUntilCancelled;
            thread.Work += (s, e) => throw new InvalidOperationException("failed");
            Assert.True(thread.Run());
            Assert.True(results.TryTake(out var failed, 5000));
            Assert.False(failed.IsCanceled);
            Assert.IsType<InvalidOperationException>(failed.Error);
        }

        /// <summary>
        /// Checks e.Cancel between sleeps on e.Thread, so the work ends only after Cancel is
        /// called.
        /// </summary>
        private static void LoopUntilCancelled(object sender, VspThreadWorkEventArgs e)
        {
            while (!e.Cancel)
            {
                e.Thread.Sleep(1000);
            }
        }
    }
}
