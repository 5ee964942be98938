/*
 * Runs a service core with two background workers. The main worker repeatedly runs the OPC service
 * task. The database worker opens the database; starts a transport service for each node that has
 * the Server component; loads the equipment and group connection definitions for this system node;
 * keeps them current from database change events; and starts or stops the OPC server to match
 * whether the database is open. Shared state sits in LockObject wrappers and is reached through
 * Read/Write tickets. Start runs both workers, and Stop cancels them, stops the OPC server and
 * closes the database with everything that depends on it.
 */
using DevExpress.Xpo.Metadata;
using Grpc.Core;
using Opc.Ua;
using Opc.Ua.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Threading;
using System.Security.Cryptography.X509Certificates;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;

namespace ObvaTo.Services.OpcService
{
    /// <summary>
    /// Implements ISubscriberToCollections so that, once the database worker subscribes, database
    /// changes arrive in DataEventToCollections.
    /// </summary>
    internal class ServiceCore : VspServerCore<OpcService>, ISubscriberToCollections, IDisposable
    {
        /// <summary>
        /// The main worker waits on this for up to 100 ms between passes; setting it starts the
        /// next pass early, and the loop resets it after seeing it set.
        /// </summary>
        internal ManualResetEventSlim MainEvent { get; private set; }
        internal OpcServiceTask MainTask { get; private set; }
        VspThread MainWorker { get; set; }
        VspThread DatabaseWorker { get; set; }
        /// <summary>
        /// Set only by the database worker after every opening step has succeeded, and cleared in
        /// its error path; the OPC step reads it to decide whether to start or stop the server.
        /// </summary>
        bool IsDatabaseOpened { get; set; }
        /// <summary>
        /// Holds null until the database worker opens a connection, and goes back to null when
        /// CloseDatabaseAndStopDependencies runs.
        /// </summary>
        LockObject<VspDatabase> Database { get; set; }
        internal LockObject<VspOpcServer> OpcServer { get; private set; }
        internal LockObject<Dictionary<int, TransportService>> TsServers { get; private set; }
        internal LockObject<Dictionary<int, EquipDef>> Equips { get; private set; }
        internal LockObject<Dictionary<int, GroupConnectionDef>> GroupConnections { get; private set; }
        /// <summary>
        /// Created from Database when it opens and disposed before it; ReloadData and the data
        /// event handlers use it without taking the Database lock.
        /// </summary>
        DevExpress.Xpo.Session DatabaseSession { get; set; }
        /// <summary>
        /// Last database server time read, kept so the next read can detect a clock that moved
        /// backwards.
        /// </summary>
        internal DateTimeOffset SystemTimeOffset { get; private set; }
        internal ManualResetEventSlim ProcessEventOpc { get; set; }
        internal ManualResetEventSlim ProcessEventTransport { get; set; }

        public bool IsDisposed { get; private set; }

        public event EventHandler Disposed;

        public ServiceCore(VspLog logger, int port) : base(logger, port)
        {
            SubscriptionClasses = new HashSet<XPClassInfo>();
            ProcessEventOpc = new ManualResetEventSlim();
            ProcessEventTransport = new ManualResetEventSlim();
            InitHelperOfData.Init();
            Database = new LockObject<VspDatabase>(nameof(ServiceCore) + "." + nameof(Database));
            SystemNode = new SystemNodeDef();
            Equips = new LockObject<Dictionary<int, EquipDef>>(nameof(ServiceCore) + "." + nameof(Equips), new Dictionary<int, EquipDef>());
            GroupConnections = new LockObject<Dictionary<int, GroupConnectionDef>>(nameof(ServiceCore) + "." + nameof(GroupConnections), new Dictionary<int, GroupConnectionDef>());
            MainEvent = new ManualResetEventSlim();
            MainTask = new OpcServiceTask();
            MainWorker = new VspThread();
            MainWorker.ThreadName = "WorkerMain";
            MainWorker.Work += MainWorker_Work;
            // Both workers share one Complete handler, so a cancelled completion of either worker
            // can stop the whole program.
            MainWorker.Complete += SomeMainWorker_Complete;

            DatabaseWorker = new VspThread();
            DatabaseWorker.ThreadName = "WorkerDatabase";
            DatabaseWorker.Work += DatabaseWorker_Work;
            DatabaseWorker.Complete += SomeMainWorker_Complete;
            OpcServer = new LockObject<VspOpcServer>(nameof(ServiceCore) + "." + nameof(OpcServer));
            TsServers = new LockObject<Dictionary<int, TransportService>>(nameof(ServiceCore) + "." + nameof(TsServers), new Dictionary<int, TransportService>());
            
            // Remove and update events for these classes reach OnRemoveObject/OnUpdateObject with
            // isSubscriptionClass true. Other classes are handled only if the session's identity
            // map holds objects of that class, and then the handlers return at once.
            SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbSystemNode);
            SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbSystemProperty);
            SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbEquip);
            SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbEquipProperty);
            SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbSystemMessageStatus);
        }
        HashSet<XPClassInfo> SubscriptionClasses;

        /// <summary>
        /// Only sets the flag and raises Disposed once; it stops no workers and closes nothing,
        /// which is Stop's job.
        /// </summary>
        public void Dispose()
        {
            if (!IsDisposed)
            {
                IsDisposed = true;
                if (Disposed != null)
                {
                    Disposed(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Runs from Stop and from the database worker's error path, so it must cope with a
        /// database that is already closed; the null checks cover that. Order: dispose services,
        /// stop and clear transport services, then dispose the session before the database that
        /// created it.
        /// </summary>
        void CloseDatabaseAndStopDependencies()
        {
            OpcService[] services;
            // The services are copied to an array so each Dispose runs after the read lock is
            // released.
            using (var objServices = Services.Read(false))
            {
                services = objServices.Object.Values.ToArray();
            }
            foreach (var item in services)
            {
                item.Dispose();
            }
            using (var objServers = TsServers.Write())
            {
                foreach (var item in objServers.Object)
                {
                    item.Value.Stop();
                }
                // Clearing lets ReloadData add the same node ids again on the next open without
                // Add throwing on a duplicate key.
                objServers.Object.Clear();
            }
            if (DatabaseSession != null)
            {
                DatabaseSession.Dispose();
                DatabaseSession = null;
            }
            using (var objDatabase = Database.Write())
            {
                if (objDatabase.Object != null)
                {
                    objDatabase.Object.Dispose();
                    objDatabase.Object = null;
                }
            }
        }

        internal void Start()
        {
            MainWorker.Run();
            DatabaseWorker.Run();
        }

        internal void Stop()
        {
            // Cancelling the database worker first keeps its loop from starting a new OPC server
            // after the one below is stopped.
            DatabaseWorker.Cancel(1000, !VspGlobal.StoppingToken.IsCancellationRequested);
            MainWorker.Cancel(1000, !VspGlobal.StoppingToken.IsCancellationRequested);
            using (var objLock = OpcServer.Write())
            {
                // The reference is cleared and the server stopped inside the write lock, as in the
                // database worker's stop path, so no reader sees a stopped server.
                if (objLock.Object != null)
                {
                    objLock.Object = null;
                    Program.OpcApp.StopServer();
                }
            }
            CloseDatabaseAndStopDependencies();
        }

        /// <summary>
        /// Loops until cancelled. An exception from Process is logged at Debug level without
        /// details, MainTask.Stop is called, and the loop continues. If the token is cancelled
        /// during the wait, ManualResetEventSlim.Wait throws OperationCanceledException, and that
        /// exception leaves this method outside the try.
        /// </summary>
        private void MainWorker_Work(object sender, VspThreadWorkEventArgs e)
        {
            for (; !e.Cancel;)
            {
                try
                {
                    MainTask.Process(e);
                }
                catch
                {
                    Program.Log.Write(VspLogMessageType.Debug, "SERVICE : ERROR");
                    MainTask.Stop();
                }
                // Waits 100 * 1 = 100 ms. The reset happens only when Wait returned true, meaning
                // the event was set; a timeout needs no reset.
                if (!e.Cancel && MainEvent.Wait(100 * 1, e.CancellationToken)) MainEvent.Reset();
            }
        }

        /// <summary>
        /// Each pass opens the database or, if it is already open, refreshes it; clears the table
        /// cache hourly and checks clients. On any error it closes everything so the next pass
        /// reopens from scratch. It then brings the OPC server in line with the database state,
        /// sleeps 500 ms and, every 3 s, forces a collection when the heap exceeds 1 MB.
        /// </summary>
        private void DatabaseWorker_Work(object sender, VspThreadWorkEventArgs e)
        {
            int timeOut = 500;
            // Three tick-count markers: one for the 3-second memory check, one for the 1-second
            // SyncDataEvents throttle (passed by ref), and one for the hourly cache clear.
            uint beginGetTickCount = VspCommonHelper.GetTickCount();
            uint syncDataEventsLast = VspCommonHelper.GetTickCount();
            uint clearCacheTableLast = VspCommonHelper.GetTickCount();
            for (; !e.Cancel;)
            {
                try
                {
                    // Opening holds the write lock so no reader sees a half-built database. If any
                    // step throws, IsDatabaseOpened stays false and the catch block tears
                    // everything down.
                    if (!IsDatabaseOpened)
                    {
                        using (var objDatabase = Database.Write(e.CancellationToken))
                        {
                            var conString = VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource);
                            // No database is created while the configured data source yields a
                            // blank connection string; a later pass tries again.
                            if (conString.IsNullOrWhiteSpace())
                            {
                                continue;
                            }
                            objDatabase.Object = new VspDatabase(VspDataHelper.GetConnectionProvider(conString, DevExpress.Xpo.DB.AutoCreateOption.SchemaAlreadyExists, true), DataLayerTypeEnum.MultiClient);
                            DatabaseSession = objDatabase.Object.CreateSession(true);
                            // SystemNode must be set before ReloadData, which filters equipment
                            // and group connections by SystemNode.Id.
                            SystemNode = ServiceHelper.CheckDb(DatabaseSession, true);
                            ReloadData(DatabaseSession);
                            // From here on, changes for this session are delivered to
                            // DataEventToCollections.
                            objDatabase.Object.SubscribeToDataEvents(DatabaseSession, this, SubscriberTarget.ClientNotifications);
                            DatabaseWorker_Process(in objDatabase, DatabaseSession, ref syncDataEventsLast);
                            IsDatabaseOpened = true;
                            Program.Log.Write(VspLogMessageType.Information, "SERVICE: DB CONNECTED");
                        }
                    }
                    else
                    {
                        // Once the database is open, later passes need only a read lock.
                        using (var objDatabase = Database.Read(e.CancellationToken))
                        {
                            DatabaseWorker_Process(in objDatabase, DatabaseSession, ref syncDataEventsLast);
                        }
                    }
                    // 3600 * 1000 = 3,600,000 ms, so the cache is cleared at most once an hour.
                    if (VspCommonHelper.GetTickCountDiff(clearCacheTableLast) >= 3600 * 1000)
                    {
                        clearCacheTableLast = VspCommonHelper.GetTickCount();
                        Program.Log.Write(VspLogMessageType.Debug, "SERVICE: DB CACHE CLEARED");
                        CachedTableCollection.Default.Clear(false);
                    }
                    WatchDogClients(e);
                }
                catch (Exception exc)
                {
                    // A critical exception is written to the application event log and the thread
                    // is asked to cancel; the shared Complete handler then stops the program. Lock
                    // timeouts are logged as errors with the exception, and other exceptions at
                    // Debug level. In every case the database is treated as lost.
                    if (exc.IsCritical())
                    {
                        ServiceEventHelper.WriteAppEventError(exc.Message, exc);
                        (sender as VspThread).CancelAsync();
                    }
                    else
                    {
                        if (exc is LockTimeOutException)
                        {
                            Program.Log.Write(VspLogMessageType.Error, exc.Message, exc, true);
                        }
                        else
                        {
                            Program.Log.Write(VspLogMessageType.Debug, exc.Message);
                        }
                    }
                    // DISCONNECTED is logged only on a change from open to closed, not on every
                    // failed reopen attempt.
                    if (IsDatabaseOpened)
                    {
                        Program.Log.Write(VspLogMessageType.Information, "SERVICE: DB DISCONNECTED");
                    }
                    IsDatabaseOpened = false;
                    CloseDatabaseAndStopDependencies();
                    clearCacheTableLast = VspCommonHelper.GetTickCount();
                    Program.Log.Write(VspLogMessageType.Debug, "SERVICE: DB CACHE CLEARED");
                    CachedTableCollection.Default.Clear(false);
                }
                if (!e.Cancel)
                {
                    // TryWrite(1) returns null if the lock is busy; the OPC step is then skipped
                    // for this pass and retried on the next one.
                    using (var objLock = OpcServer.TryWrite(1))
                    {
                        if (objLock != null)
                        {
                            try
                            {
                                // A closed database stops a running server, and an open database
                                // with no server starts one; in the other two states nothing
                                // changes.
                                if (!IsDatabaseOpened && objLock.Object != null)
                                {
                                    Program.Log.Write(VspLogMessageType.Debug, "SERVICE: OPC STOP...");
                                    objLock.Object = null;
                                    Program.OpcApp.StopServer();
                                }
                                if (IsDatabaseOpened && objLock.Object == null)
                                {
                                    // If the database lock is busy, the server stays null and the
                                    // next pass tries to start it again.
                                    using (var objDatabase = Database.TryRead(1))
                                    {
                                        if (objDatabase != null)
                                        {
                                            Program.Log.Write(VspLogMessageType.Debug, "SERVICE: OPC START...");
                                            objLock.Object = new VspOpcServer(objDatabase.Object);
                                            // GetAwaiter().GetResult() blocks this worker until
                                            // the server has started, and rethrows the original
                                            // exception rather than an AggregateException.
                                            Program.OpcApp.Start(objLock.Object).GetAwaiter().GetResult();
                                        }
                                    }
                                }
                            }
                            catch (Exception exc)
                            {
                                // This step lies outside the main try, so a rethrown cancellation
                                // leaves the loop and the method. Any other failure is logged as
                                // an OPC server setup error and cancels the thread.
                                if (exc.IsCancelException(e))
                                {
                                    throw;
                                }
                                else
                                {
                                    ServiceEventHelper.WriteAppEventError("Ошибка настройки Opc сервера.", exc);
                                    (sender as VspThread).CancelAsync();
                                }
                            }
                        }
                    }
                }
                if (!e.Cancel)
                {
                    e.Thread.Sleep(timeOut);
                    // Every 1000 * 3 = 3000 ms, if the managed heap holds at least 1024 * 1024 =
                    // 1,048,576 bytes, a full collection is forced.
                    if (VspCommonHelper.GetTickCountDiff(beginGetTickCount) >= 1000 * 3)
                    {
                        beginGetTickCount = VspCommonHelper.GetTickCount();
                        if (GC.GetTotalMemory(false) >= 1024 * 1024)
                        {
                            GC.Collect();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The caller keeps holding the database lock through ticket. Example: stored time 10:00:05
        /// and read time 10:00:02 log a warning, then 10:00:02 is stored. SyncDataEvents runs at
        /// most once per 1000 ms, measured from the marker the caller owns.
        /// </summary>
        private void DatabaseWorker_Process(in LockTicket<VspDatabase> ticket, in DevExpress.Xpo.Session session, ref uint syncDataEventsLast)
        {
            var response = session.GetSystemTimeOffset();
            if (response.DateTime < SystemTimeOffset.DateTime)
            {
                VspLog.Default?.Write(VspLogMessageType.Warning, "DB UPDATE. Обнаружен перевод времени сервера базы данных назад." +
                    string.Format(" {0} -> {1}", SystemTimeOffset.DateTime, response.DateTime));
            }
            SystemTimeOffset = response;
            if (VspCommonHelper.GetTickCountDiff(syncDataEventsLast) >= 1000)
            {
                syncDataEventsLast = VspCommonHelper.GetTickCount();
                ticket.Object.SyncDataEvents(null, true);
            }
        }

        /// <summary>
        /// A worker that completes cancelled stops the program unless a global stop is already
        /// under way; a normal completion does nothing.
        /// </summary>
        private void SomeMainWorker_Complete(object sender, VspThreadCompleteEventArgs e)
        {
            if (e.IsCanceled)
            {
                if (!VspGlobal.StoppingToken.IsCancellationRequested)
                {
                    VspGlobal.Stop();
                }
            }
        }

        /// <summary>
        /// Handles removals before updates in two phases. First, each changed class goes through
        /// the generic OnRemoveObject/OnUpdateObject handlers. Then DbGroupConnection and DbEquip
        /// changes update this core's dictionaries.
        /// </summary>
        public void DataEventToCollections(object sender, DataEventToCollectionsEventArgs data)
        {
            foreach (var xpo in data.ObjectsToRemove)
            {
                var identityMap = DevExpress.Xpo.Helpers.SessionIdentityMap.GetMap(DatabaseSession, xpo.Key) as System.Collections.ICollection;
                var isNotEmptyCollection = identityMap != null && identityMap.Count > 0;
                var isSubscriptonObject = SubscriptionClasses.Contains(xpo.Key);
                // A class is skipped only when it is neither subscribed nor loaded in the session.
                // A loaded but unsubscribed class still runs the loop, but the handler returns at
                // once.
                if (!isNotEmptyCollection && !isSubscriptonObject) continue;
                foreach (var item in xpo.Value)
                {
                    OnRemoveObject(isSubscriptonObject, xpo.Key, item.Key, item.Value);
                }
            }
            foreach (var xpo in data.ObjectsToUpdate)
            {
                var identityMap = DevExpress.Xpo.Helpers.SessionIdentityMap.GetMap(DatabaseSession, xpo.Key) as System.Collections.ICollection;
                var isNotEmptyCollection = identityMap != null && identityMap.Count > 0;
                var isSubscriptonObject = SubscriptionClasses.Contains(xpo.Key);
                if (!isNotEmptyCollection && !isSubscriptonObject) continue;
                var objKeys = xpo.Value.Keys.ToList();
                // A null entry means the object is already gone and is skipped.
                var objs = DatabaseSession.GetObjectsByKey(xpo.Key, objKeys, true).Cast<object>().ToList();
                for (int i = 0; i < objs.Count; i++)
                {
                    if (objs[i] != null)
                    {
                        // xpo.Value[objId] is expected to exist because the objects were fetched
                        // by exactly those keys.
                        var objId = (int)xpo.Key.GetId(objs[i]);
                        OnUpdateObject(isSubscriptonObject, xpo.Key, objId, new DataEventObjectInfo(objs[i], xpo.Value[objId].Properties));
                    }
                }
            }
            // An updated group connection is kept only if it belongs to this system node; one that
            // now belongs to another node is dropped from the local dictionary.
            if (data.ObjectsToUpdate.TryGetValue(VspDataHelper.XpoClasses.DbGroupConnection, out var dbGroupConnectionIds))
            {
                foreach (var item in DatabaseSession.GetObjectsByKey(VspDataHelper.XpoClasses.DbGroupConnection, dbGroupConnectionIds.Keys, true).Cast<DbGroupConnection>().Where(it => it != null).ToArray())
                {
                    if (item.SystemNodeId.Id == SystemNode.Id)
                    {
                        UpdateGroupConnection(DatabaseSession, item);
                    }
                    else
                    {
                        RemoveGroupConnection(item.Id);
                    }
                }
            }
            // Removed ids are dropped whether or not they were present; Dictionary.Remove does
            // nothing for a missing key.
            if (data.ObjectsToRemove.TryGetValue(VspDataHelper.XpoClasses.DbGroupConnection, out dbGroupConnectionIds))
            {
                foreach (var item in dbGroupConnectionIds.Keys)
                {
                    RemoveGroupConnection(item);
                }
            }
            // Equipment belongs to a node through its group connection, so the same keep-or-drop
            // rule is applied through GroupConnectionId.SystemNodeId.
            if (data.ObjectsToUpdate.TryGetValue(VspDataHelper.XpoClasses.DbEquip, out var dbEquipIds))
            {
                foreach (var item in DatabaseSession.GetObjectsByKey(VspDataHelper.XpoClasses.DbEquip, dbEquipIds.Keys, true).Cast<DbEquip>().Where(it => it != null).ToArray())
                {
                    if (item.GroupConnectionId.SystemNodeId.Id == SystemNode.Id)
                    {
                        UpdateEquip(DatabaseSession, item);
                    }
                    else
                    {
                        RemoveEquip(item.Id);
                    }
                }
            }
            if (data.ObjectsToRemove.TryGetValue(VspDataHelper.XpoClasses.DbEquip, out dbEquipIds))
            {
                foreach (var item in dbEquipIds.Keys)
                {
                    RemoveEquip(item);
                }
            }
        }

        /// <summary>
        /// Removing the DbSystemNode whose id matches this server's configured node throws
        /// VspServiceException to the caller. Removing a system property reloads SystemNode through
        /// CheckDb, and the equipment branches only log.
        /// </summary>
        private void OnRemoveObject(bool isSubscriptionClass, XPClassInfo xpClassInfo, int objId, DataEventObjectInfo objectInfo)
        {
            if (!isSubscriptionClass)
            {
                return;
            }
            if (xpClassInfo == VspDataHelper.XpoClasses.DbEquip)
            {
                Program.Log.Write(VspLogMessageType.Debug, "DB UPDATE. RemoveEquip Id: " + objId);
            }
            else if (xpClassInfo == VspDataHelper.XpoClasses.DbGroupConnection)
            {
                Program.Log.Write(VspLogMessageType.Debug, "DB UPDATE. RemoveGroupConnection Id: " + objId);
            }
            else if (xpClassInfo == VspDataHelper.XpoClasses.DbSystemNode)
            {
                if (objId == VspGlobal.ServerConfiguration.SystemNode.Id)
                {
                    throw new VspServiceException(string.Format("Не найдено описание экземпляра сервера Id = {0}.", VspGlobal.ServerConfiguration.SystemNode.Id));
                }
            }
            else if (xpClassInfo == VspDataHelper.XpoClasses.DbSystemProperty)
            {
                SystemNode = ServiceHelper.CheckDb(DatabaseSession, true);
            }
        }

        /// <summary>
        /// Updating this server's own node record, or any system property, reloads SystemNode
        /// through CheckDb; the equipment and group connection branches only log.
        /// </summary>
        private void OnUpdateObject(bool isSubscriptionClass, XPClassInfo xpClassInfo, int objId, DataEventObjectInfo objectInfo)
        {
            if (!isSubscriptionClass)
            {
                return;
            }
            if (xpClassInfo == VspDataHelper.XpoClasses.DbEquip)
            {
                Program.Log.Write(VspLogMessageType.Debug, "DB UPDATE. UpdateEquip Id: " + objId);
            }
            else if (xpClassInfo == VspDataHelper.XpoClasses.DbGroupConnection)
            {
                Program.Log.Write(VspLogMessageType.Debug, "DB UPDATE. UpdateGroupConnection Id: " + objId);
            }
            else if (xpClassInfo == VspDataHelper.XpoClasses.DbSystemNode)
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

        /// <summary>
        /// Returns null when no transport service was started for that node id.
        /// </summary>
        internal TransportService GetTransportService(int systemNodeId)
        {
            using (var obj = TsServers.Read())
            {
                return (obj.Object.TryGetValue(systemNodeId, out var r) ? r : null);
            }
        }

        /// <summary>
        /// Rebuilds all cached data for a fresh connection: it starts transport services, refreshes
        /// SystemTimeOffset, and replaces the whole equipment and group connection dictionaries.
        /// The time is read through DatabaseSession, the same session the database worker passes
        /// in.
        /// </summary>
        private void ReloadData(DevExpress.Xpo.Session session)
        {
            var dbSystemNodes = DevExpress.Xpo.XPQueryExtensions.Query<DbSystemNode>(session).ToList();
            using (var objTsServers = TsServers.Write())
            {
                foreach (var item in dbSystemNodes)
                {
                    // A transport service is started only for nodes that have the Server component,
                    // and it is keyed by node id. Add throws on a duplicate id, but the dictionary
                    // is cleared on every close.
                    if (item.HasComponents(SetupComponent.Server))
                    {
                        var tsServer = new TransportService(SystemNodeDef.FromDb(item));
                        objTsServers.Object.Add(item.Id, tsServer);
                        tsServer.Start();
                    }
                }
            }

            SystemTimeOffset = DatabaseSession.GetSystemTimeOffset();

            // Equipment is matched to this node through its group connection, the same rule
            // DataEventToCollections applies to updates.
            var dbEquips = DevExpress.Xpo.XPQueryExtensions.Query<DbEquip>(session).Where(c => c.GroupConnectionId.SystemNodeId.Id == SystemNode.Id).ToList();
            var dbGroupConnections = DevExpress.Xpo.XPQueryExtensions.Query<DbGroupConnection>(session).Where(it => it.SystemNodeId.Id == SystemNode.Id).ToList();

            var equipSettings = EquipSettingsInfo.LoadEquipSettingsLast(session, dbEquips);

            using (var objEquips = Equips.Write())
            {
                // Equipment with no entry in the last settings gets null settings.
                objEquips.Object = dbEquips.ToDictionary(c => c.Id, c => EquipDef.FromDb(c, equipSettings.TryGetValue(c.Id, out var v) ? v : null));
            }
            using (var objGroupConnections = GroupConnections.Write())
            {
                objGroupConnections.Object = dbGroupConnections.ToDictionary(it => it.Id, it => GroupConnectionDef.FromDb(it));
            }
        }

        /// <summary>
        /// Returns null for an unknown id.
        /// </summary>
        internal EquipDef GetEquip(int id)
        {
            using (var objLock = Equips.Read())
            {
                return (objLock.Object.TryGetValue(id, out var r) ? r : null);
            }
        }

        internal void UpdateEquip(DevExpress.Xpo.Session session, DbEquip dbEquip)
        {
            using (var objLock = Equips.Write())
            {
                var newEquip = EquipDef.FromDb(dbEquip, true);
                // The indexer adds a new entry or replaces an existing one, so the same id can be
                // updated repeatedly.
                objLock.Object[dbEquip.Id] = newEquip;
            }
        }

        /// <summary>
        /// Removing an id that is not present does nothing.
        /// </summary>
        internal void RemoveEquip(int equipId)
        {
            using (var objLock = Equips.Write())
            {
                objLock.Object.Remove(equipId);
            }
        }

        /// <summary>
        /// Returns null for an unknown id.
        /// </summary>
        internal GroupConnectionDef GetGroupConnection(int id)
        {
            using (var objLock = GroupConnections.Read())
            {
                return (objLock.Object.TryGetValue(id, out var r) ? r : null);
            }
        }

        internal void UpdateGroupConnection(DevExpress.Xpo.Session session, DbGroupConnection dbGroupConnection)
        {
            using (var objLock = GroupConnections.Write())
            {
                // Adds or replaces the entry for this id.
                objLock.Object[dbGroupConnection.Id] = GroupConnectionDef.FromDb(dbGroupConnection);
            }
        }

        /// <summary>
        /// Removing an id that is not present does nothing.
        /// </summary>
        internal void RemoveGroupConnection(int groupConnectionId)
        {
            using (var objLock = GroupConnections.Write())
            {
                objLock.Object.Remove(groupConnectionId);
            }
        }
    }
}
