/*
 * Runs the service's two background loops: a main loop that keeps calling MainTask.Process, and a
 * database loop that opens the database, syncs its data events and tears everything down after any
 * error. Opening happens under the database write lock in a fixed order: connect, seed DataEvent,
 * create the long-lived session, CheckDb, create LicenseTask, load properties, subscribe, do the
 * first sync, then start the license task. Later passes sync under a read lock, and when the
 * database's last event time moves they bump DataEvent's age and notify every service.
 * DataEventToCollections turns removed or updated nodes, properties and users into re-checks,
 * reloads or disconnects. If either worker ends by cancellation before a global stop was
 * requested, the whole program is stopped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Exceptions;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Guardant;

namespace ObvaTo.Services.AppService
{
  internal class ServiceCore : VspServerCore<global::ObvaTo.Services.AppService.AppService>, IDisposable, ISubscriberToCollections
  {
    /// <summary>
    /// These three classes are always dispatched to OnRemoveObject and OnUpdateObject, even when
    /// the session has none of their objects loaded.
    /// </summary>
    private HashSet<XPClassInfo> SubscriptionClasses;

    /// <summary>
    /// Waited on for up to 100 ms between MainTask passes. Setting it wakes the main loop early,
    /// and the loop resets it after each signal.
    /// </summary>
    internal ManualResetEventSlim MainEvent { get; private set; }
    internal AppServiceTask MainTask { get; private set; }
    private VspThread MainWorker { get; set; }
    private VspThread DatabaseWorker { get; set; }
    private Session DatabaseSession { get; set; }
    internal LockObject<VspDatabase> Database { get; private set; }
    /// <summary>
    /// Becomes true only after the whole opening sequence succeeds. Any error in the database loop
    /// sets it back to false, so the next pass reopens from scratch.
    /// </summary>
    internal bool IsDatabaseOpened { get; private set; }
    /// <summary>
    /// A snapshot of an age counter and a last event time. Each pass that sees a new database time
    /// replaces it with the age raised by one.
    /// </summary>
    internal DataEventInfo DataEvent { get; private set; }

    private CancellationTokenSource ServiceTaskCancellation { get; set; }
    internal LockObject<LicenseBag> LicenseBag { get; private set; }
    internal LicenseServiceTask LicenseTask { get; private set; }
    internal SystemPropertiesDomain DomainSystemProperties { get; private set; }

    /// <summary>
    /// Both workers share one Complete handler. Nothing runs until Start is called.
    /// </summary>
    internal ServiceCore(VspLog logger, int port) : base(logger, port)
    {
      SubscriptionClasses = new HashSet<XPClassInfo> { VspDataHelper.XpoClasses.DbSystemNode, VspDataHelper.XpoClasses.DbSystemProperty, VspDataHelper.XpoClasses.DbUser };
      MainEvent = new ManualResetEventSlim(false);
      MainTask = new AppServiceTask();
      Database = new LockObject<VspDatabase>(nameof(ServiceCore) + "." + nameof(Database));
      LicenseBag = new LockObject<LicenseBag>(nameof(ServiceCore) + "." + nameof(LicenseBag), new LicenseBag());
      MainWorker = new VspThread() { ThreadName = "AppService.Main" };
      MainWorker.Work += MainWorker_Work;
      MainWorker.Complete += SomeMainWorker_Complete;
      DatabaseWorker = new VspThread() { ThreadName = "AppService.Database" };
      DatabaseWorker.Work += DatabaseWorker_Work;
      DatabaseWorker.Complete += SomeMainWorker_Complete;
    }

    public bool IsDisposed { get; private set; }
    public event EventHandler Disposed;
    /// <summary>
    /// Only marks the instance and raises Disposed once. Workers and the database are shut down by
    /// Stop, not here.
    /// </summary>
    public void Dispose()
    {
      if (IsDisposed == false)
      {
        IsDisposed = true;
        Disposed?.Invoke(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Shuts down in order: cancel the license token, dispose every service, stop the license task,
    /// then close the session and the database. The services are copied to an array so that they
    /// are disposed after the read lock is released.
    /// </summary>
    private void CloseDatabaseAndStopDependencies()
    {
      Program.Log.Write(VspLogMessageType.Debug, "SERVICE: Stop...");

      // When ServiceTaskCancellation is null, the lifted comparison null == false is false, so
      // cancelling is skipped. It is also skipped when cancellation was already requested.
      if (ServiceTaskCancellation?.Token.IsCancellationRequested == false)
        ServiceTaskCancellation.Cancel(true);

      // Для остановки сервисов, иначе не позволит закрыть БД из-за сессий.
      global::ObvaTo.Services.AppService.AppService[] services;
      using (var ticket = Services.Read())
        services = ticket.Object.Values.ToArray();
      foreach (var service in services)
        service.Dispose();

      // Any exception from stopping the license task is only logged. The finally block still
      // closes the session and the database.
      try
      {
        Program.Log.Write(VspLogMessageType.Debug, "SERVICE: Stop License...");
        LicenseTask.Stop();
      }
      catch (Exception ex)
      {
        Program.Log.Write(VspLogMessageType.Error, "SERVICE: Error stopping License", ex);
      }
      finally
      {
        Program.Log.Write(VspLogMessageType.Debug, "SERVICE: Stop Database...");
        if (DatabaseSession != null)
        {
          DatabaseSession.Dispose();
          DatabaseSession = null;
        }
        // The database is disposed and cleared under the write lock, so no reader can hold it
        // while it closes. The next opening pass assigns a new one.
        using (var ticket = Database.Write())
        {
          if (ticket.Object != null)
          {
            ticket.Object.Dispose();
            ticket.Object = null;
          }
        }
        Program.Log.Write(VspLogMessageType.Debug, "SERVICE: DB CLOSED");
      }
    }

    internal void Start()
    {
      MainWorker.Run();
      DatabaseWorker.Run();
    }
    internal void Stop()
    {
      // Both workers are cancelled, with 1000 ms given to each, before the database is closed, so
      // the teardown does not run under a live database loop.
      DatabaseWorker.Cancel(1000, VspGlobal.StoppingToken.IsCancellationRequested == false);
      MainWorker.Cancel(1000, VspGlobal.StoppingToken.IsCancellationRequested == false);
      CloseDatabaseAndStopDependencies();
    }
    /// <summary>
    /// Uses a short-lived session under the read lock. Returns null when the node is not found or
    /// when anything throws, including the case where no database is open.
    /// </summary>
    internal Data.Transport.SystemNodeDef GetSystemNode(int id)
    {
      try
      {
        using (var ticket = Database.Read())
        using (var session = ticket.Object.CreateSession(false))
        {
          var dbSystemNode = session.GetObjectByKey<DbSystemNode>(id, true);
          return dbSystemNode == null ? null : Data.Transport.SystemNodeDef.FromDb(dbSystemNode);
        }
      }
      catch
      {
        return null;
      }
    }
    /// <summary>
    /// After a failed pass the task is stopped and the loop goes on. If MainEvent is set 30 ms into
    /// the wait, Wait returns true, the event is reset and the next pass starts at once.
    /// </summary>
    private void MainWorker_Work(object sender, VspThreadWorkEventArgs e)
    {
      while (e.Cancel == false)
      {
        var hasError = false;

        try
        {
          MainTask.Process(e);
        }
        catch
        {
          hasError = true;
        }
        finally
        {
          if (hasError)
          {
            Program.Log.Write(VspLogMessageType.Debug, "SERVICE : ERROR");
            MainTask.Stop();
          }

          if (e.Cancel == false)
          {
            if (MainEvent.Wait(100, e.CancellationToken))
              MainEvent.Reset();
          }
        }
      }
    }
    /// <summary>
    /// The three tick timers start from the same moment: the GC check runs every 3 s, the event
    /// sync every 1 s and the cache clear every hour.
    /// </summary>
    private void DatabaseWorker_Work(object sender, VspThreadWorkEventArgs e)
    {
      var hasError = false;
      var sleepInterval = 500;
      var clearLastTimer = VspCommonHelper.GetTickCount();
      var syncDataEventsLast = clearLastTimer;
      var cacheClearLastTimer = clearLastTimer;
      while (e.Cancel == false)
      {
        hasError = false;
        var dataEventChanged = false;
        try
        {
          if (IsDatabaseOpened == false)
          {
            using (var ticket = Database.Write(e.CancellationToken))
            {
              var connectionString = VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource);
              // Without a connection string this pass ends before anything is opened, and the next
              // iteration tries again.
              if (string.IsNullOrWhiteSpace(connectionString))
                continue;

              ticket.Object = new VspDatabase(VspDataHelper.GetConnectionProvider(connectionString, AutoCreateOption.SchemaAlreadyExists), DataLayerTypeEnum.WorkingThreadSafeDataLayer, Data.CachedTableCollection.Default);
              // Seeding from the database's current age and time means only events after the
              // connection count as changes.
              DataEvent = new DataEventInfo(ticket.Object.DataEvent.Age, ticket.Object.DataEvent.LastTime);
              DatabaseSession = ticket.Object.CreateSession();
              // Проверяет/добавляет в БД системные настройки, получает SystemNode.
              SystemNode = ServiceHelper.CheckDb(DatabaseSession, true);
              // Создание заведомо после CheckDb.
              LicenseTask = new LicenseServiceTask();
              ReloadData(DatabaseSession);
              ticket.Object.SubscribeToDataEvents(DatabaseSession, this, SubscriberTarget.Collections);

              // The first sync runs while the write lock is still held and before the database is
              // flagged open. If it throws, the catch block tears everything down.
              DatabaseWorker_Process(e, ticket, ref syncDataEventsLast, ref dataEventChanged);

              IsDatabaseOpened = true;
              Program.Log.Write(VspLogMessageType.Information, "SERVICE: DB CONNECTED");

              // The license task starts last, with a new token that
              // CloseDatabaseAndStopDependencies cancels.
              ServiceTaskCancellation = new CancellationTokenSource();
              LicenseTask.Start(ServiceTaskCancellation.Token);
            }
          }
          else
          {
            using (var ticket = Database.Read(e.CancellationToken))
            {
              DatabaseWorker_Process(e, ticket, ref syncDataEventsLast, ref dataEventChanged);
            }
          }

          // 3600000 ms is one hour between cache clears.
          if (VspCommonHelper.GetTickCountDiff(cacheClearLastTimer) >= 3600000)
          {
            cacheClearLastTimer = VspCommonHelper.GetTickCount();
            Program.Log.Write(VspLogMessageType.Debug, "SERVICE: DB CACHE CLEARED");
            Data.CachedTableCollection.Default.Clear();
          }

          // Services are notified only after the database lock has been released.
          if (dataEventChanged)
            OnDataEventChanged(e.CancellationToken);

          WatchDogClients(e);
        }
        catch (Exception ex)
        {
          // Critical errors are written to the event log and cancel this worker, which lets the
          // Complete handler stop the program. Lock timeouts are logged as errors and all other
          // errors as debug, and every one of them forces a reconnect.
          if (ServiceHelper.IsCritical(ex))
          {
            ServiceEventHelper.WriteAppEventError(ex.Message, ex);
            Program.Log.Write(VspLogMessageType.Error, ex.Message, ex, true);
            ((VspThread)sender).CancelAsync();
          }
          else if (ex is LockTimeOutException lockTimeOutException)
            Program.Log.Write(VspLogMessageType.Error, ex.Message, ex, true);
          else
            Program.Log.Write(VspLogMessageType.Debug, ex.Message);
          hasError = true;
        }
        finally
        {
          // After any error the database is closed and the cache is cleared, and the hourly cache
          // timer restarts from this moment.
          if (hasError)
          {
            if (IsDatabaseOpened)
              Program.Log.Write(VspLogMessageType.Information, "SERVICE: DB DISCONNECTED");

            IsDatabaseOpened = false;
            CloseDatabaseAndStopDependencies();
            cacheClearLastTimer = VspCommonHelper.GetTickCount();
            Program.Log.Write(VspLogMessageType.Debug, "SERVICE: DB CACHE CLEARED");
            Data.CachedTableCollection.Default.Clear();
          }
        }

        if (e.Cancel == false)
        {
          // After each 500 ms sleep, a collection is forced at most once every 3 s, and only while
          // managed memory is at least 1,048,576 bytes.
          e.Thread.Sleep(sleepInterval);
          // Очистка GC раз в 3 сек.
          if (VspCommonHelper.GetTickCountDiff(clearLastTimer) >= 3 * 1000)
          {
            clearLastTimer = VspCommonHelper.GetTickCount();
            if (GC.GetTotalMemory(false) >= 1024 * 1024)
              GC.Collect();
          }
        }
      }
    }
    /// <summary>
    /// Syncs at most once per second, with up to three attempts. Trace: attempt 1 fails and the
    /// count becomes 1; after a 500 ms pause attempt 2 fails and it becomes 2; after another pause
    /// attempt 3 fails and count &gt;= 2 rethrows. Cancellation errors, or a database that is no
    /// longer open, rethrow at once.
    /// </summary>
    private void DatabaseWorker_Process(VspThreadWorkEventArgs e, LockTicket<VspDatabase> ticket, ref uint syncDataEventsLast, ref bool dataEventChanged)
    {
      // Синхронизация событий sql.
      if (VspCommonHelper.GetTickCountDiff(syncDataEventsLast) >= 1 * 1000)
      {
        syncDataEventsLast = VspCommonHelper.GetTickCount();

        var reConnectCount = 0;
        while (true)
        {
          if (reConnectCount > 0)
            e.Thread.Sleep(500);

          try
          {
            ticket.Object.SyncDataEvents();
            break;
          }
          catch (Exception ex)
          {
            if (VspCommonHelper.IsCancelException(ex))
              throw;

            if (ticket.Object.IsOpened == false || reConnectCount >= 2)
              throw;

            reConnectCount++;
          }
        }
      }

      // The age wraps at the top: ulong.MaxValue is followed by 0.
      if (DataEvent.LastTime != ticket.Object.DataEvent.LastTime)
      {
        DataEvent = new DataEventInfo(DataEvent.Age == ulong.MaxValue ? 0 : DataEvent.Age + 1, ticket.Object.DataEvent.LastTime);

        dataEventChanged = true;
      }
    }

    private void ReloadData(Session session)
    {
      DomainSystemProperties = SystemPropertiesDomain.FromDb(session);
    }
    /// <summary>
    /// Also fires after the CancelAsync call for critical errors. Any cancellation that happens
    /// while no global stop is pending stops the whole program.
    /// </summary>
    private void SomeMainWorker_Complete(object sender, VspThreadCompleteEventArgs e)
    {
      if (e.IsCanceled && VspGlobal.StoppingToken.IsCancellationRequested == false)
        VspGlobal.Stop();
    }

    /// <summary>
    /// If this server's own node is removed, the method throws. A removed property re-runs CheckDb
    /// and reloads the properties. A removed user has every service authorized as that user
    /// disposed under the services write lock.
    /// </summary>
    private void OnRemoveObject(bool isSubscriptionClass, XPClassInfo xpClassInfo, int objId, DataEventObjectInfo objectInfo)
    {
      if (!isSubscriptionClass)
        return;

      // Контроллируем объект узла сервера.
      if (xpClassInfo == VspDataHelper.XpoClasses.DbSystemNode)
      {
        if (objId == VspGlobal.ServerConfiguration.SystemNode.Id)
          throw new VspServiceException(string.Format("Не найдено описание экземпляра сервера Id = {0}.", VspGlobal.ServerConfiguration.SystemNode.Id));
      }
      // Контроллируем объект системных настроек.
      else if (xpClassInfo == VspDataHelper.XpoClasses.DbSystemProperty)
      {
        // Проверяет/добавляет в БД системные настройки, получает SystemNode.
        SystemNode = ServiceHelper.CheckDb(DatabaseSession, true);
        // Перезагружаем настройки сервера на которые подписан.
        DomainSystemProperties = SystemPropertiesDomain.FromDb(DatabaseSession);
      }
      // Контроллируем объект пользователя.
      else if (xpClassInfo == VspDataHelper.XpoClasses.DbUser)
      {
        // Реконнект пользователя.
        using (var ticket = Services.Write())
        {
          var services = ticket.Object.Values.Where(f => f.Authorization != null && f.Authorization.UserId == objId).ToArray();

          if (services.Length > 0)
          {
            foreach (var service in services)
              service.Dispose();
          }
        }
      }
    }
    /// <summary>
    /// A node change matters only when it is this server's node, and a user change matters only
    /// when the loaded user is disabled. Enabled users are left connected.
    /// </summary>
    private void OnUpdateObject(bool isSubscriptionClass, XPClassInfo xpClassInfo, int objId, DataEventObjectInfo objectInfo)
    {
      if (!isSubscriptionClass)
        return;

      // Контроллируем объект узла сервера.
      if (xpClassInfo == VspDataHelper.XpoClasses.DbSystemNode)
      {
        if (objId != VspGlobal.ServerConfiguration.SystemNode.Id)
          return;
        // Проверяет/добавляет в БД системные настройки, получает SystemNode.
        SystemNode = ServiceHelper.CheckDb(DatabaseSession, true);
      }
      // Контроллируем объект системных настроек.
      else if (xpClassInfo == VspDataHelper.XpoClasses.DbSystemProperty)
      {
        // Проверяет/добавляет в БД системные настройки, получает SystemNode.
        SystemNode = ServiceHelper.CheckDb(DatabaseSession, true);
        // Перезагружаем настройки сервера на которые подписан.
        DomainSystemProperties = SystemPropertiesDomain.FromDb(DatabaseSession);
      }
      // Контроллируем объект пользователя.
      else if (xpClassInfo == VspDataHelper.XpoClasses.DbUser)
      {
        if (objectInfo?.Object is DbUser dbUser && dbUser.Enabled == false)
        {
          // Реконнект пользователя.
          using (var ticket = Services.Write())
          {
            var services = ticket.Object.Values.Where(f => f.Authorization != null && f.Authorization.UserId == objId).ToArray();

            if (services.Length > 0)
            {
              foreach (var service in services)
                service.Dispose();
            }
          }
        }
      }
    }

    /// <summary>
    /// Назначено для: ObvaTo.Data.SubscriberTarget.Collections
    /// </summary>
    public void DataEventToCollections(object sender, DataEventToCollectionsEventArgs data)
    {
      // Обрабатываем удаление.
      foreach (var pairClass in data.ObjectsToRemove)
      {
        // Removals are handled before updates. A class is skipped unless the long-lived session
        // has objects of it loaded or it is one of the subscription classes.
        var checkCollection = SessionIdentityMap.GetMap(DatabaseSession, pairClass.Key) as ICollection;
        var subscriptionClassesSign = SubscriptionClasses.Contains(pairClass.Key);

        if ((checkCollection?.Count > 0) || subscriptionClassesSign)
        {
          foreach (var pairObject in pairClass.Value)
            OnRemoveObject(subscriptionClassesSign, pairClass.Key, pairObject.Key, pairObject.Value);
        }
      }

      // Обрабатываем изменение, в том числе и создание новых объектов.
      foreach (var pairClass in data.ObjectsToUpdate)
      {
        var checkCollection = SessionIdentityMap.GetMap(DatabaseSession, pairClass.Key) as ICollection;
        var subscriptionClassesSign = SubscriptionClasses.Contains(pairClass.Key);

        if ((checkCollection?.Count > 0) || subscriptionClassesSign)
        {
          var updateIds = pairClass.Value.Keys.ToList();
          // Passing true makes XPO fetch the objects from the database, not from the session
          // cache. Null entries, for keys no longer found, are skipped. Each id is read back from
          // the object itself and used to look up the changed properties.
          var updateObjects = DatabaseSession.GetObjectsByKey(pairClass.Key, updateIds, true).Cast<object>().ToList();

          for (var i = 0; i < updateObjects.Count; i++)
          {
            if (updateObjects[i] != null)
            {
              var objId = (int)pairClass.Key.GetId(updateObjects[i]);
              OnUpdateObject(subscriptionClassesSign, pairClass.Key, objId, new DataEventObjectInfo(updateObjects[i], pairClass.Value[objId].Properties));
            }
          }
        }
      }
    }
    /// <summary>
    /// Every service receives the same DataEvent snapshot under the services read lock.
    /// </summary>
    private void OnDataEventChanged(CancellationToken cancellationToken)
    {
      using (var ticket = Services.Read(cancellationToken))
      {
        foreach (var service in ticket.Object)
          service.Value.OnDataEventChanged(this, new DataEventArgs(DataEvent), cancellationToken);
      }
    }
  }
}
