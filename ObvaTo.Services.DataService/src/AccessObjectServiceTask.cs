/*
 * Runs a background loop that periodically rebuilds each database user's access objects and writes
 * them back, but only on the node configured as the one for common tasks. The constructor wires
 * the worker's Work and Complete events, Start runs it with a cancellation token, and Stop aborts
 * it. Each pass opens its own database and unit of work, loads the shared access data once, then
 * updates every user and commits. Between passes the loop waits on WaitHandle for the pause, and
 * any failure other than cancellation is logged and retried on the next pass.
 */
using System;
using System.Linq;
using System.Threading;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;

namespace ObvaTo.Services.DataService
{
  class AccessObjectServiceTask
  {
    private VspThread Worker { get; set; }

    /// <summary>
    /// Блокировка доступа для многопоточных операций.
    /// </summary>
    private readonly VspLockerSlim Locker = new VspLockerSlim("AccessObjectServiceTask", LockRecursionPolicy.SupportsRecursion);
    
    /// <summary>
    /// Starts unsignaled; the loop waits on it for the pause between passes, and that wait ends
    /// early if it is signaled.
    /// </summary>
    internal ManualResetEventSlim WaitHandle { get; private set; }
    
    /// <summary>
    /// Конструктор.
    /// </summary>
    internal AccessObjectServiceTask()
    {
      WaitHandle = new ManualResetEventSlim(false);
      Worker = new VspThread
      {
        ThreadName = "AccessObjectServiceTask",
        Priority = System.Threading.ThreadPriority.BelowNormal
      };
      Worker.Work += Worker_Work;
      Worker.Complete += Worker_Complete;
    }

    #region Thread
    /// <summary>
    /// Завершение потока.
    /// </summary>
    void Worker_Complete(object sender, VspThreadCompleteEventArgs e)
    {
      // A canceled end is a normal stop and is logged at Debug level; any other end of the loop is
      // logged as Error with its exception.
      if (e.IsCanceled)
      {
        Program.Log.Write(VspLogMessageType.Debug, "Остановка задачи \"" + Worker.ThreadName + "\".", e.Error, true);
      }
      else
      {
        Program.Log.Write(VspLogMessageType.Error, "Внеплановая остановка задачи \"" + Worker.ThreadName + "\".", e.Error, true);
      }
    }

    /// <summary>
    /// Запустить поток.
    /// </summary>
    /// <param name="cancellationToken"></param>
    internal void Start(CancellationToken cancellationToken)
    {
      using (LockTicket.Create(Locker, LockTypeEnum.Write))
      {
        Worker.Run(null, cancellationToken);
      }
    }

    /// <summary>
    /// Остановить поток.
    /// </summary>
    internal void Stop()
    {
      using (LockTicket.Create(Locker, LockTypeEnum.Write))
      {
        Worker.Abort();
      }
    }

    private void Worker_Work(object sender, VspThreadWorkEventArgs e)
    {
      // Pause between passes in milliseconds: 1000 in debug builds, 10000 otherwise.
      var pause = VspGlobal.IsDebug ? 1000 : 10000;
      // Null means no wait, so the first pass starts at once.
      int? waitHandleRemaining = null;
      uint? printLog = null;

      while (e.Cancel == false)
      {
        // Logs a liveness line on the first pass and again once the tick difference reaches 60000.
        if (printLog == null || VspCommonHelper.GetTickCountDiff(printLog.Value) >= 60000)
        {
          printLog = VspCommonHelper.GetTickCount();
          Program.Log.Write(VspLogMessageType.Debug, "Watch dog service: \"" + Worker.ThreadName + "\".");
        }

        try
        {
          if (waitHandleRemaining != null)
          {
            // Throws on cancellation, which the catch below rethrows to end the worker.
            WaitHandle.Wait(waitHandleRemaining.Value, e.CancellationToken);
            waitHandleRemaining = null;
          }

          using (VspDatabase database = new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource), AutoCreateOption.SchemaOnly, true), DataLayerTypeEnum.Normal))
          using (var uow = database.CreateUnitOfWork(true))
          {
            // On any other node, nothing is processed; the pause is set before continue because
            // continue skips the assignment at the end of the loop.
            if (Program.ServiceCore.SystemCommonProperties.CommonTasksSystemNode != Program.ServiceCore.SystemNode.Id)
            {
              waitHandleRemaining = pause;
              continue;
            }

            // Loaded once per pass and shared by every user's AccessObjects.
            AccessObjectsData accessObjectsData = AccessObjectsData.FromDb(uow, null);
            e.CancellationToken.ThrowIfCancellationRequested();
            foreach (var dbUser in uow.Query<DbUser>().ToArray())
            {
              e.CancellationToken.ThrowIfCancellationRequested();
              var user = new AccessObjects(AccessObjectsSettings.FromDb(dbUser), accessObjectsData);
              user.ToDb(dbUser);
            }

            uow.CommitChanges();
          }
        }
        catch (Exception ex)
        {
          // Cancellation is rethrown to end the worker; any other error is logged, lock timeouts
          // as Error and the rest as Debug, and the loop continues after the usual pause.
          if (VspCommonHelper.IsCancelException(ex, e))
            throw;
          else
          {
            if (ex is LockTimeOutException)
              Program.Log.Write(VspLogMessageType.Error, ex.Message, ex, true);
            else
              Program.Log.Write(VspLogMessageType.Debug, ex.Message, ex, true);
          }
        }

        waitHandleRemaining = pause;
      }
    }

    #endregion
  }
}
