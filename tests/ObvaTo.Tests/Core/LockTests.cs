/*
 * Exercises LockObject read and write tickets across threads. A lock held on another thread makes
 * Write time out with LockTimeOutException, and the Try forms return null instead of waiting. The
 * holding thread may take the lock again while other threads wait for it. HoldWrite keeps a write
 * ticket open on a separate thread until its event is set. Each test releases and joins that
 * thread in finally, so the lock is free for the rest of the test.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ObvaTo;
using Xunit;

namespace ObvaTo.Tests.Core
{
    public class LockTests
    {
        /// <summary>
        /// Holds the write lock on another thread until released.
        /// </summary>
        private static (Thread thread, ManualResetEventSlim release) HoldWrite(LockObject<int> lockObject)
        {
            // Waiting on taken makes the caller continue only once the ticket is really held, so
            // the test never races the helper thread.
            var taken = new ManualResetEventSlim();
            var release = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                using (lockObject.Write())
                {
                    taken.Set();
                    release.Wait();
                }
            });
            thread.Start();
            taken.Wait();
            return (thread, release);
        }

        [Fact]
        public void AHeldLockTimesOutWithLockTimeOutException()
        {
            var lockObject = new LockObject<int>("test", 0);
            var (thread, release) = HoldWrite(lockObject);
            try
            {
                var started = DateTime.UtcNow;
                // Write with no timeout waits about LockTicketHelper.TimeSpanMax before it throws.
                // The elapsed-time check allows one second of slack below that value.
                Assert.Throws<LockTimeOutException>(() => lockObject.Write());
                Assert.True(DateTime.UtcNow - started >= LockTicketHelper.TimeSpanMax - TimeSpan.FromSeconds(1));
            }
            finally
            {
                release.Set();
                // Joining after the release makes sure the helper's ticket is disposed before the
                // lock is used again below.
                thread.Join();
            }

            // Once the holder lets go the lock is free again.
            using (var ticket = lockObject.Write())
            {
                ticket.Object = 5;
            }
        }

        [Fact]
        public void TryWriteGivesNullAtOnceWhileAnotherThreadHoldsTheLock()
        {
            var lockObject = new LockObject<int>("test", 0);
            var (thread, release) = HoldWrite(lockObject);
            try
            {
                Assert.Null(lockObject.TryWrite());
                // TryRead with a timeout waits up to 100 ms and also gives null while the writer
                // holds the lock.
                Assert.Null(lockObject.TryRead(TimeSpan.FromMilliseconds(100)));
            }
            finally
            {
                release.Set();
                thread.Join();
            }

            using (var ticket = lockObject.TryWrite())
            {
                Assert.NotNull(ticket);
            }
        }

        [Fact]
        public void TheHoldingThreadReentersAndAWaitingReaderGetsInAfterRelease()
        {
            var lockObject = new LockObject<int>("test", 0);
            Task<int> reader;
            using (var outer = lockObject.Write())
            {
                // A second Write on the thread that already holds the write lock enters again
                // instead of blocking.
                using (var inner = lockObject.Write())
                {
                    inner.Object = 7;
                }
                // A Read inside the thread's own write lock is allowed and sees the value set
                // through the inner ticket.
                using (var read = lockObject.Read())
                {
                    Assert.Equal(7, read.Object);
                }

                reader = Task.Run(() => { using (var t = lockObject.Read()) return t.Object; });
                // The reader on another thread stays blocked for as long as the outer write ticket
                // lives.
                Assert.False(reader.Wait(200));
            }

            // Disposing the outer ticket frees the lock, so the waiting reader gets in and reads
            // 7.
            Assert.True(reader.Wait(5000));
            Assert.Equal(7, reader.Result);
        }
    }
}
