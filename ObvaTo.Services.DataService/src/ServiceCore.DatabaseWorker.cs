
/*
 * Runs the service's database loop on a background thread. Each pass either opens the database
 * under a write lock and starts the background tasks, or takes a read lock and refreshes the
 * database server time offset and data events. On any exception the database is closed, dependent
 * tasks are stopped and the table cache is cleared, so the next pass tries to open it again.
 * Between passes the thread sleeps and may force a garbage collection.
 */
namespace ObvaTo.Services.DataService
{
  using DevExpress.Xpo;
  using DevExpress.Xpo.DB;
  using Grpc.Core;
  using System;
  using System.Collections.Concurrent;
  using System.Data.Common;
  using System.Threading;
  using ObvaTo.Data;
  using ObvaTo.Drivers;
  using ObvaTo.Guardant;

  /// <summary>
  /// Реализует ядро службы DataService.
  /// </summary>
  partial class ServiceCore : VspServerCore<DataService>, ISubscriberToCollections
  {
    /// <summary>
    /// Вызывается при запуске рабочего потока (фоновой задачи) для обработки технологических событий.
    /// </summary>
    /// <param name="sender">Объект, вызвавший событие.</param>
    /// <param name="e">Аргументы события.</param>
    private void DatabaseWorker_Work(object sender, VspThreadWorkEventArgs e)
    {
      // Reset at the start of each pass and set only in the catch block, so the finally block
      // tears down only after a failure.
      bool criticalError;
      var defaultTimeout = 500;
      // Tick timestamps for the three timed actions: garbage collection check every 3 s,
      // data-event sync every 1 s, cache clear every hour.
      var gcLast = VspCommonHelper.GetTickCount();
      var syncDataEventsLast = VspCommonHelper.GetTickCount();
      var resetCacheLast = VspCommonHelper.GetTickCount();

      while (!e.Cancel)
      {
        criticalError = false;

        try
        {
          if (!this.IsDatabaseOpened)
          {
            // The write lock is held while the database object is built and initialized.
            using (var ticket = this.Database.Write(e.CancellationToken))
            {
              var connectionString = VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource, default);
              if (StringHelper.IsNullOrWhiteSpace(connectionString))
              {
                // With no connection string the pass ends here; the finally block runs but finds
                // no error, so nothing is torn down.
                continue;
              }

              // SchemaAlreadyExists means the connection provider expects the schema to be present
              // already.
              ticket.Object = new VspDatabase(
                VspDataHelper.GetConnectionProvider(
                  connectionString, 
                  DevExpress.Xpo.DB.AutoCreateOption.SchemaAlreadyExists,
                  true),
                DataLayerTypeEnum.Client,
                CachedTableCollection.Default,
                true);
              this.DatabaseSession = ticket.Object.CreateSession();

              this.DatabaseWorker_InitializeData(this.DatabaseSession);

              // Subscription happens after data initialization.
              ticket.Object.SubscribeToDataEvents(this.DatabaseSession, this, SubscriberTarget.Collections);

              var session = this.DatabaseSession;
              // The first sync runs under the write ticket and sets SystemTimeOffset before the
              // flag below is raised.
              this.DatabaseWorker_Process(ticket, session, ref syncDataEventsLast);

              // Set only after every step above succeeded; a throw earlier leaves it false, so the
              // next pass retries opening.
              this.IsDatabaseOpened = true;
              Program.Log.Write(VspLogMessageType.Information, "SERVICE: DB CONNECTED");

              //Запускаем фоновые задачи сразу после открытия БД:
              this.ServiceTaskCancellation = new CancellationTokenSource();

              this.PollDataTask.Start(this.ServiceTaskCancellation.Token);
              this.TableStatisticTask.Start(this.ServiceTaskCancellation.Token);
              this.ClearDataTask.Start(this.ServiceTaskCancellation.Token);
              this.ClearFilesTask.Start(this.ServiceTaskCancellation.Token);
              this.FileMessageParserTask.Start(this.ServiceTaskCancellation.Token);
              this.PollDataControlTask.Start(this.ServiceTaskCancellation.Token);
              this.ReportTask.Start(this.ServiceTaskCancellation.Token);
              this.NotificationTask.Start(this.ServiceTaskCancellation.Token);
              this.MailingEmailTask.Start(this.ServiceTaskCancellation.Token);
              this.AutoResetMessageStatusTask.Start(this.ServiceTaskCancellation.Token);
              this.AccessObjectServiceTask.Start(this.ServiceTaskCancellation.Token);

              // The LoRa uplink task is started only on .NET 5 or later.
              if (VspGlobal.IsNet5OrGreater) { this.LoRaUplinkTask.Start(this.ServiceTaskCancellation.Token); }

              this.IOTVegaServiceTask.Start(this.ServiceTaskCancellation.Token);
            }
          }
          else
          {
            var ticket = this.Database.Read(e.CancellationToken);
            using (ticket)
            {
              var session = this.DatabaseSession;
              this.DatabaseWorker_Process(ticket, session, ref syncDataEventsLast);
            }
          }

          //Очищаем кэш БД раз в час ради оптимизации потребления памяти:
          if (VspCommonHelper.GetTickCountDiff(resetCacheLast) >= 1 * 1000 * 60 * 60)
          {
            // 1 * 1000 * 60 * 60 = 3,600,000 ms, so the shared table cache is cleared at most once
            // an hour.
            resetCacheLast = VspCommonHelper.GetTickCount();

            Program.Log.Write(VspLogMessageType.Debug, "SERVICE: DB CACHE CLEARED");
            CachedTableCollection.Default.Clear();
          }

          this.WatchDogClients(e);

        }
        catch (Exception ex)
        {
          // A critical error cancels the worker thread, ending the loop at the next check; a lock
          // timeout is logged as an error and anything else at debug level, but every case
          // triggers the teardown.
          if (ServiceHelper.IsCritical(ex))
          {
            ServiceEventHelper.WriteAppEventError(ex.Message, ex);
            Program.Log.Write(VspLogMessageType.Error, ex.Message, ex, true);
            ((VspThread)sender).CancelAsync();
          }
          else if (ex is LockTimeOutException)
          {
            Program.Log.Write(VspLogMessageType.Error, ex.Message, ex, true);
          }
          else
          {
            Program.Log.Write(VspLogMessageType.Debug, ex.Message, ex, true);
          }

          criticalError = true;
        }
        finally
        {
          if (criticalError)
          {

            if (this.IsDatabaseOpened)
            {
              Program.Log.Write(VspLogMessageType.Information, "SERVICE: DB DISCONNECTED");
            }

            this.IsDatabaseOpened = false;

            this.CloseDatabaseAndStopDependencies();

            // Restarting the cache timer makes the hourly clear count from this teardown.
            resetCacheLast = VspCommonHelper.GetTickCount();
            Program.Log.Write(VspLogMessageType.Debug, "SERVICE: DB CACHE CLEARED");
            CachedTableCollection.Default.Clear();
          }
        }

        if (!e.Cancel)
        {
          e.Thread.Sleep(defaultTimeout);

          if (VspCommonHelper.GetTickCountDiff(gcLast) >= 3000)
          {
            gcLast = VspCommonHelper.GetTickCount();
            var size = GC.GetTotalMemory(false);
            // 1024 * 1024 bytes is 1 MiB. Collection is forced only when the reported managed
            // memory reaches it, checked at most every 3 s.
            if (size >= 1024 * 1024)
            {
              GC.Collect();
            }
          }
        }
      }
    }

    /// <summary>
    /// Shared by both branches of the loop; syncDataEventsLast is passed by reference so the
    /// one-second interval carries across passes.
    /// </summary>
    private void DatabaseWorker_Process(
      in LockTicket<VspDatabase> ticket,
      in Session session,
      ref uint syncDataEventsLast)
    {
      var systemTimeOffset = session.GetSystemTimeOffset();
      // A backward jump of the database clock is only logged; the new offset is stored anyway.
      if (systemTimeOffset.DateTime < this.SystemTimeOffset.DateTime)
      {
        VspLog.Default?.Write(
          VspLogMessageType.Warning,
          "DB UPDATE. Обнаружен перевод времени сервера базы данных назад." +
          $" {this.SystemTimeOffset.DateTime} -> {systemTimeOffset.DateTime}");
      }
      this.SystemTimeOffset = systemTimeOffset;

      //В условиях интенсивной записи в БД периодически вызываем SyncDataEvents вручную:
      if (VspCommonHelper.GetTickCountDiff(syncDataEventsLast) >= 1000)
      {
        // The timestamp is updated before the sync call, so a failing sync is not repeated until
        // another second has passed.
        syncDataEventsLast = VspCommonHelper.GetTickCount();
        ticket.Object.SyncDataEvents(null, true);
      }
    }
  }
}
