using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DevExpress.Xpo;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Services.ExtensionService
{
    internal class ServiceCore: ISubscriberToCollections, IDisposable
    {
        #region Поля (Компоненты)

        private VspThread DatabaseWorker { get; set; }
        private VspThread ItbWorker { get; set; }
        private VspThread AlritroWorker { get; set; }
        private VspThread SpReadWorker { get; set; }

        private bool IsDatabaseOpened { get; set; }
        private LockObject<VspDatabase> Database { get; set; }
        private Session DatabaseSession { get; set; }

        #endregion

        #region Свойства

        public bool IsDisposed { get; private set; }

        #endregion

        #region События

        public event EventHandler Disposed;

        #endregion

        #region Конструктор

        internal ServiceCore()
        {
            SubscriptionClasses = new HashSet<XPClassInfo>();

            var lockObjectTitle = nameof(ServiceCore) + "." + nameof(Database);
            Database = new LockObject<VspDatabase>(in lockObjectTitle);

            DatabaseWorker = new VspThread {ThreadName = "WorkerDatabase"};
            DatabaseWorker.Work += DatabaseWorker_Work;
            DatabaseWorker.Complete += SomeMainWorker_Complete;

            ItbWorker = new VspThread {ThreadName = "Itb"};
            ItbWorker.Work += ItbWorker_Work;
            ItbWorker.Complete += ItbWorker_Complete;

            AlritroWorker = new VspThread {ThreadName = "Alritro"};
            AlritroWorker.Work += AlritroWorker_Work;
            AlritroWorker.Complete += AlritroWorker_Complete;

            SpReadWorker = new VspThread {ThreadName = "SpRead"};
            SpReadWorker.Work += SpReadWorker_Work;
            SpReadWorker.Complete += SpReadWorker_Complete;

            InitHelperOfData.Init();
            SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbSystemProperty);
            SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbSystemNode);
            SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbTemperatureOutside);
            SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbTemperatureOutsideValue);
            SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbTemperatureGraph);
            SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbTemperatureGraphValue);
        }

        #endregion

        #region Частные вспомогательные методы

        /// <summary>
        /// Требует синхронизации объекта <see cref="Database" />
        /// </summary>
        private void CloseDatabaseAndStopDependencies()
        {
            Program.Log.Write(VspLogMessageType.Debug, "SERVICE: Stop Database...");

            DatabaseSession?.Dispose();
            DatabaseSession = null;
            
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

        #endregion

        #region Публичные методы

        internal SystemNodeDef SystemNode { get; private set; }

        internal void Start()
        {
            DatabaseWorker.Run();
            ItbWorker.Run();
            AlritroWorker.Run();
            SpReadWorker.Run();
        }

        internal void Stop()
        {
            // The database worker gets a 1000 ms cancel wait; the second argument depends on
            // whether host shutdown was already requested.
            DatabaseWorker.Cancel(1000, !VspGlobal.StoppingToken.IsCancellationRequested);
            ItbWorker.Cancel();
            AlritroWorker.Cancel();
            SpReadWorker.Cancel();
            // Runs after the workers are cancelled so the database is not disposed under a running
            // worker.
            CloseDatabaseAndStopDependencies();
        }

        public void Dispose()
        {
            // Guard makes repeated Dispose calls raise Disposed only once.
            if (!IsDisposed)
            {
                IsDisposed = true;
                Disposed?.Invoke(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Частные обработчики событий

        private void SpReadWorker_Complete(object sender, VspThreadCompleteEventArgs e)
        {
        }

        private void SpReadWorker_Work(object sender, VspThreadWorkEventArgs e)
        {
            // Blocks the worker thread on the async loop; cancellation of the token ends the wait,
            // which surfaces as an OperationCanceledException on this thread.
            SpReadWorker_WorkAsync(sender, e).Wait(e.CancellationToken);
        }

        private async Task SpReadWorker_WorkAsync(object sender, VspThreadWorkEventArgs e)
        {
            // When the service is switched off the worker returns at once and never rechecks the
            // setting while running.
            var service = new SpReadService();
            if (!service.ServiceOn)
            {
                return;
            }

            var lastWake = DateTime.Now;
            await service.ReadAllExternalDataAsync(e.CancellationToken);

            // Loops until cancelled; each pass either reads (when the hour or day changed since
            // lastWake) or waits out the rest of the hour measured from lastWake, so reads happen
            // about once per hour.
            while (!e.Cancel)
            {
                // Day is compared as well as Hour so that the same hour on a different day still
                // triggers a read.
                if (DateTime.Now.Hour != lastWake.Hour || DateTime.Now.Day != lastWake.Day)
                {
                    lastWake = DateTime.Now;
                    await service.ReadAllExternalDataAsync(e.CancellationToken);
                }

                if (DateTime.Now.Hour == lastWake.Hour && DateTime.Now.Day == lastWake.Day)
                {
                    // Example: lastWake at 14:00:00 and now 14:20:00 gives elapsed 1_200_000, so
                    // the delay is 2_400_000 ms and the next pass lands near 15:00, where the hour
                    // check fires.
                    var elapsed = (int) (DateTime.Now - lastWake).TotalMilliseconds;
                    if (elapsed < 3600_000)
                    {
                        await Task.Delay(3600_000 - elapsed, e.CancellationToken);
                    }
                }
            }
        }

        private void AlritroWorker_Complete(object sender, VspThreadCompleteEventArgs e)
        {
        }

        private void AlritroWorker_Work(object sender, VspThreadWorkEventArgs e)
        {
            var service = new IrmeteoService();
            if (!service.ServiceOn)
            {
                return;
            }

            var lastCheck = DateTime.Now;
            service.Send();

            while (!e.Cancel)
            {
                // Only Hour is compared, so a check exactly 24 hours later with the same hour
                // value would not send.
                if (DateTime.Now.Hour != lastCheck.Hour)
                {
                    service.Send();
                    Program.Log.Write(VspLogMessageType.Debug, "UPDATE: OutdoorTemperature");
                }

                // lastCheck is refreshed every pass, so the hour comparison is always against the
                // previous wake-up, one sleep interval earlier.
                lastCheck = DateTime.Now;
                e.Thread.Sleep(3600_000);
            }
        }

        private void ItbWorker_Complete(object sender, VspThreadCompleteEventArgs e)
        {
        }

        private void ItbWorker_Work(object sender, VspThreadWorkEventArgs e)
        {
#if ITB_LOADER // ItbAllSettings.cs is out of the build (see the csproj): without it the worker ends at once, as without the AllowLoadExternalData flag
            var settings = new ItbAllSettings();
            if (!settings.LoadExternalData)
            {
                return;
            }

            Program.Log.Write(VspLogMessageType.Debug, "START LOAD: " + DateTime.Now);
            // Initial full load runs once at startup: current state is saved first, then all
            // settings are loaded and saved.
            settings.SaveCurrentState();
            settings.Load(ItbAllSettings.readAllSetting);
            settings.Save();
            Program.Log.Write(VspLogMessageType.Debug, "FINISH LOAD: " + DateTime.Now);

            var lastCheck = DateTime.Now;
            while (!e.Cancel)
            {
                // Daily refresh: fires on the first wake-up after the calendar day changes, which
                // with hourly sleeps is within an hour of midnight.
                if (DateTime.Now.Day != lastCheck.Day)
                {
                    settings.SaveOutdoorTemperature();
                    Program.Log.Write(VspLogMessageType.Debug, "UPDATE: OutdoorTemperature");
                    settings.SaveCurrentState();
                    Program.Log.Write(VspLogMessageType.Debug, "UPDATE: Current State");
                }

                lastCheck = DateTime.Now;
                e.Thread.Sleep(3600_000);
            }
#endif
        }

        /// <summary>
        /// Handler for the database worker only: if it ended cancelled while the host is not
        /// already stopping, the whole service is stopped instead of running without a database.
        /// </summary>
        private void SomeMainWorker_Complete(object sender, VspThreadCompleteEventArgs e)
        {
            if (e.IsCanceled && !VspGlobal.StoppingToken.IsCancellationRequested)
            {
                VspGlobal.Stop(); // обработка может вызываться в синхронном коде
            }
        }

        /// <summary>
        /// Connection supervisor: opens the database when closed, syncs data events roughly once a
        /// second, clears the table cache hourly, and on any exception tears the connection down so
        /// the next pass reconnects.
        /// </summary>
        private void DatabaseWorker_Work(object sender, VspThreadWorkEventArgs e)
        {
            const int threadSleep = 500;

            var memoryGCLast = VspCommonHelper.GetTickCount();
            var syncDataEventsLast = VspCommonHelper.GetTickCount();
            var clearCacheLast = VspCommonHelper.GetTickCount();

            while (!e.Cancel)
            {
                var isNeedDispose = false;
                try
                {
                    // The write lock is held for the whole open sequence so readers never see a
                    // half-built database object.
                    if (!IsDatabaseOpened)
                    {
                        using var ticket = Database.Write(e.CancellationToken);
                   
                        var connectionString = VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource);
                        if (StringHelper.IsNullOrWhiteSpace(connectionString))
                        {
                            e.Thread.Sleep(threadSleep);
                            continue; // это нормально, если нет строки подключения, то сервис не подключается к БД
                        }

                        // The session is created and checked before subscribing, so CheckDb
                        // failures abort the open without leaving a subscription.
                        ticket.Object = new VspDatabase(VspDataHelper.GetConnectionProvider(connectionString), DataLayerTypeEnum.ThreadSafeDatabase, CachedTableCollection.Default);
                        DatabaseSession = ticket.Object.CreateSession(true);

                        SystemNode = ServiceHelper.CheckDb(DatabaseSession);

                        ticket.Object.SubscribeToDataEvents(DatabaseSession, this);
                        DatabaseWorker_Process(ticket, DatabaseSession, ref syncDataEventsLast);

                        // Set only after every open step succeeded; an exception before this keeps
                        // the flag false and the finally block closes whatever was created.
                        IsDatabaseOpened = true;
                        Program.Log.Write(VspLogMessageType.Debug, "SERVICE: DB CONNECTED");
                    }
                    else
                    {
                        using var ticket = Database.Read(e.CancellationToken);
                        DatabaseWorker_Process(ticket, DatabaseSession, ref syncDataEventsLast);
                    }

                    if (VspCommonHelper.GetTickCountDiff(clearCacheLast) >= 3600_000)
                    {
                        clearCacheLast = VspCommonHelper.GetTickCount();

                        Program.Log.Write(VspLogMessageType.Debug, "SERVICE: DB CACHE CLEARED");
                        CachedTableCollection.Default.Clear();
                    }
                }
                catch (Exception exception)
                {
                    // Critical errors cancel this worker, and its Complete handler then stops the
                    // service; other errors only lead to a reconnect on the next pass.
                    if (ServiceHelper.IsCritical(exception))
                    {
                        ServiceEventHelper.WriteAppEventError(exception.Message, exception);
                        Program.Log.Write(VspLogMessageType.Error, exception.Message, exception);
                        sender.NotNull<VspThread>().CancelAsync();
                    }
                    else if (exception is LockTimeOutException)
                    {
                        Program.Log.Write(VspLogMessageType.Error, exception.Message, exception);
                    }
                    else
                    {
                        Program.Log.Write(VspLogMessageType.Debug, exception.Message, exception);
                    }

                    // Every exception, critical or not, forces the close-and-reconnect path below.
                    isNeedDispose = true;
                }
                finally
                {
                    if (isNeedDispose)
                    {
                        if (IsDatabaseOpened)
                        {
                            Program.Log.Write(VspLogMessageType.Debug, "SERVICE: DB DISCONNECTED");
                        }

                        IsDatabaseOpened = false;
                        CloseDatabaseAndStopDependencies();

                        // Reset so the hourly cache clear counts from this forced clear.
                        clearCacheLast = VspCommonHelper.GetTickCount();

                        Program.Log.Write(VspLogMessageType.Debug, "SERVICE: DB CACHE CLEARED");
                        // The cache is cleared on disconnect so stale rows are not served after
                        // reconnecting.
                        CachedTableCollection.Default.Clear(false);
                    }
                }

                if (!e.Cancel)
                {
                    e.Thread.Sleep(threadSleep);

                    // At most every 3 s, a full collection is forced once managed memory reaches 1
                    // MiB.
                    if (VspCommonHelper.GetTickCountDiff(memoryGCLast) >= 3_000)
                    {
                        memoryGCLast = VspCommonHelper.GetTickCount();

                        if (GC.GetTotalMemory(false) >= 1 * 1024 * 1024)
                        {
                            GC.Collect();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sync is throttled to once per 1000 ms using the caller's timestamp, which is passed by
        /// ref so the throttle persists across loop passes.
        /// </summary>
        private void DatabaseWorker_Process(in LockTicket<VspDatabase> ticket, in Session session, ref uint syncDataEventsLast)
        {
            if (VspCommonHelper.GetTickCountDiff(syncDataEventsLast) >= 1000)
            {
                syncDataEventsLast = VspCommonHelper.GetTickCount();
                // Dispatches pending data events; they arrive in DataEventToCollections on this
                // thread while the caller holds the lock ticket.
                ticket.Object.SyncDataEvents(null, true);
            }
        }

        #endregion

        #region Интерфейс ISubscriberToCollections

        private HashSet<XPClassInfo> SubscriptionClasses;

        /// <summary>
        /// Handles removals first, then updates. A class is processed when the session already
        /// holds objects of it in its identity map, or when it is one of the subscribed classes.
        /// </summary>
        public void DataEventToCollections(object sender, DataEventToCollectionsEventArgs data)
        {
            foreach (var classObjects in data.ObjectsToRemove)
            {
                var map = SessionIdentityMap.GetMap(DatabaseSession, classObjects.Key) as System.Collections.ICollection;
                var isSubscriptionClass = SubscriptionClasses.Contains(classObjects.Key);
                if ((map != null && map.Count > 0) || isSubscriptionClass)
                {
                    foreach (var objs in classObjects.Value)
                    {
                        OnRemoveObject(isSubscriptionClass, classObjects.Key, objs.Key, objs.Value);
                    }
                }

                if (VspGlobal.IsDebug)
                {
                    var objectIds = StringHelper.Concat(classObjects.Value.Keys.Select(it => it.ToString()).ToList(), ", ", false);

                    Program.Log.Write(VspLogMessageType.Debug, $"Remove: {classObjects.Key.TableName} - {objectIds}");
                }
            }

            foreach (var classObjects in data.ObjectsToUpdate)
            {
                var map = SessionIdentityMap.GetMap(DatabaseSession, classObjects.Key) as System.Collections.ICollection;
                var isSubscriptionClass = SubscriptionClasses.Contains(classObjects.Key);
                if ((map != null && map.Count > 0) || isSubscriptionClass)
                {
                    var ids = classObjects.Value.Keys.ToList();
                    // Objects are reloaded by key so handlers see current values; entries that no
                    // longer exist come back null and are skipped.
                    var objs = DatabaseSession.GetObjectsByKey(classObjects.Key, ids, true)
                        .Cast<object>().ToList();
                    for (var i = 0; i < objs.Count; i++)
                    {
                        var obj = objs[i];
                        if (obj == null)
                        {
                            continue;
                        }

                        // GetId is assumed to return an int key; the same id indexes the event's
                        // property set for this object.
                        var id = (int) classObjects.Key.GetId(obj);
                        OnUpdateObject(isSubscriptionClass, classObjects.Key, id,
                            new DataEventObjectInfo(obj, classObjects.Value[id].Properties));
                    }
                }

                if (VspGlobal.IsDebug)
                {
                    var objectIds = StringHelper.Concat(classObjects.Value.Keys.Select(it => it.ToString()).ToList(), ", ", false);

                    Program.Log.Write(VspLogMessageType.Debug, $"Update: {classObjects.Key.TableName} - {objectIds}");
                }
            }
        }

        /// <summary>
        /// Only subscribed classes react. Removing this server's own node row is fatal, and the
        /// exception propagates out of SyncDataEvents into the supervisor's catch.
        /// </summary>
        void OnRemoveObject(bool isSubscriptionClass, XPClassInfo xpClassInfo, int objId, DataEventObjectInfo objectInfo)
        {
            if (!isSubscriptionClass)
            {
                return;
            }

            if (xpClassInfo == VspDataHelper.XpoClasses.DbSystemNode)
            {
                if (objId == VspGlobal.ServerConfiguration.SystemNode.Id)
                {
                    throw new VspServiceException($"Не найдено описание экземпляра сервера Id = {VspGlobal.ServerConfiguration.SystemNode.Id}.");
                }
            }
            else if (xpClassInfo == VspDataHelper.XpoClasses.DbSystemProperty)
            {
                // Any change to system properties re-runs the database check and replaces
                // SystemNode.
                SystemNode = ServiceHelper.CheckDb(DatabaseSession, true);
            }
        }
        
        /// <summary>
        /// Node updates matter only for this server's own node id; any system property update
        /// always re-checks.
        /// </summary>
        void OnUpdateObject(bool isSubscriptionClass, XPClassInfo xpClassInfo, int objId, DataEventObjectInfo objectInfo)
        {
            if (!isSubscriptionClass)
            {
                return;
            }

            if (xpClassInfo == VspDataHelper.XpoClasses.DbSystemNode)
            {
                if (objId == VspGlobal.ServerConfiguration.SystemNode.Id)
                {
                    SystemNode = ServiceHelper.CheckDb(DatabaseSession, true);
                }
            }
            else if (xpClassInfo == VspDataHelper.XpoClasses.DbSystemProperty)
            {
                SystemNode = ServiceHelper.CheckDb(DatabaseSession, true);
            }
        }

        #endregion
    }
}
