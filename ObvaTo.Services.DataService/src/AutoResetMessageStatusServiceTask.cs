/*
 * Runs a below-normal-priority background worker that calls the service core's
 * AutoResetMessageStatus in a loop, sleeping between passes, until the worker's cancellation flag
 * is set. Start and Stop run or abort the worker under a write lock, and the completion handler
 * logs whether the worker stopped through cancellation or unexpectedly.
 */
using DevExpress.Xpo;
using System;
using System.Threading;
using ObvaTo.Data;
using ObvaTo.Data.SpData;
using ObvaTo.Services.DataService;

namespace ObvaTo.Services.DataService
{
    class AutoResetMessageStatusServiceTask
    {
        VspThread Worker { get; set; }

        /// <summary>
        /// Recursive write lock shared by Start and Stop, so starting and aborting the worker never
        /// interleave, and a thread already holding the lock can take it again.
        /// </summary>
        readonly VspLockerSlim Locker = new VspLockerSlim($"{nameof(AutoResetMessageStatusServiceTask)}", LockRecursionPolicy.SupportsRecursion);

        internal AutoResetMessageStatusServiceTask()
        {
            Worker = new VspThread();
            Worker.ThreadName = $"{nameof(AutoResetMessageStatusServiceTask)}";
            Worker.Priority = ThreadPriority.BelowNormal;
            Worker.Work += new VspThread.VspThreadWorkHandler(Worker_Work);
            Worker.Complete += new VspThread.VspThreadCompleteHandler(Worker_Complete);
        }

        void Worker_Complete(object sender, VspThreadCompleteEventArgs e)
        {
            // A completion that was not a cancellation is logged as an error together with
            // e.Error; a cancelled stop is logged only at debug level.
            if (!e.IsCanceled)
            {
                Program.Log.Write(VspLogMessageType.Error, $"Внеплановая остановка задачи \"{Worker.ThreadName}\".", e.Error);
            }
            else
            {
                Program.Log.Write(VspLogMessageType.Debug, $"Остановка задачи \"{Worker.ThreadName}\".", e.Error);
            }
        }

        internal void Start(CancellationToken cancellationToken)
        {
            using (LockTicket.Create(this.Locker, LockTypeEnum.Write))
            {
                Worker.Run(null, cancellationToken);
            }
        }

        internal void Stop()
        {
            using (LockTicket.Create(this.Locker, LockTypeEnum.Write))
            {
                Worker.Abort();
            }
        }

        void Worker_Work(object sender, VspThreadWorkEventArgs e)
        {
            // Delay between passes: 4000 in debug builds, otherwise 4 * 60 * 60 * 1000 =
            // 14,400,000, which is four hours if Sleep takes milliseconds.
            int sleep = VspGlobal.IsDebug ? 4000 : 4 * 60 * 60 * 1000;
            uint? msgTick = null;
            while (!e.Cancel)
            {
                // Writes a watchdog line on the first pass and then only when GetTickCountDiff
                // reports at least 60000 since the last one, so the short debug sleep does not log
                // on every pass.
                if (!msgTick.HasValue || VspCommonHelper.GetTickCountDiff(msgTick.Value) >= 60000)
                {
                    msgTick = VspCommonHelper.GetTickCount();
                    Program.Log.Write(VspLogMessageType.Debug, $"Watch dog service: \"{Worker.ThreadName}\".");
                }
                try
                {
                    Program.ServiceCore.AutoResetMessageStatus(e.CancellationToken);
                }
                catch (Exception ex)
                {
                    // Cancellation exceptions are rethrown, which leaves the loop and ends the
                    // worker; every other exception is logged and the loop goes on.
                    if (VspCommonHelper.IsCancelException(ex, e))
                    {
                        throw;
                    }
                    else if (ex is LockTimeOutException)
                    {
                        Program.Log.Write(VspLogMessageType.Error, ex.Message, ex);
                    }
                    else
                    {
                        Program.Log.Write(VspLogMessageType.Debug, ex.Message);
                    }
                }
                finally
                {
                    // Skipping the sleep once cancellation is flagged lets the loop exit at once
                    // instead of waiting out the full delay.
                    if (!e.Cancel)
                    {
                        e.Thread.Sleep(sleep);
                    }
                }
            }
        }
    }
}
