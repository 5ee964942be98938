/*
 * Keeps the service's database connection alive on a background VspThread and tracks this server's
 * system node record. Each worker pass takes the write lock on Database, opens the database and a
 * long-lived DatabaseSession when needed, and subscribes to data events. It then syncs those
 * events, clears the shared table cache hourly and refreshes the shared status data every five
 * seconds. An error in a pass closes the database and clears the cache, so the next pass
 * reconnects; a critical error also cancels the worker. DataEventToCollections re-reads SystemNode
 * when the node or system properties change, and GetSystemNode reads nodes under the read lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;
using ObvaTo.Api.Services.Enums;
using ObvaTo.Data;

namespace ObvaTo.Services.WebService
{
    internal class ServiceCore : ISubscriberToCollections, IDisposable
    {
        /// <summary>
        /// Classes whose removals and updates reach the handlers even when the session holds no
        /// objects of that class. The constructor fills it with the system node, system property
        /// and user classes.
        /// </summary>
        private HashSet<XPClassInfo> SubscriptionClasses;
        
        private VspThread WorkerDatabase { get; set; }

        /// <summary>
        /// Long-lived session created by the worker on connect. It is used for data events, status
        /// updates and system node checks, and is null while the database is closed.
        /// </summary>
        private Session DatabaseSession { get; set; }

        /// <summary>
        /// Holds the open database, or null once closed. The worker takes the write lock for each
        /// pass, and GetSystemNode takes the read lock.
        /// </summary>
        private LockObject<VspDatabase> Database { get; set; }

        /// <summary>
        /// Set and cleared only by the worker; false makes the next pass open the database.
        /// </summary>
        internal bool IsDatabaseOpened { get; private set; }

        /// <summary>
        /// Result of the last ServiceHelper.CheckDb; it is an empty node until the first
        /// connection.
        /// </summary>
        internal Data.Transport.SystemNodeDef SystemNode { get; private set; }

        public bool IsDisposed { get; private set; }

        public event EventHandler Disposed;

        internal ServiceCore(VspLog logger)
        {
            SubscriptionClasses = new HashSet<XPClassInfo>();

            // Data helpers are initialised before any lock or database object is created.
            InitHelperOfData.Init();
            
            Database = new LockObject<VspDatabase>(nameof(ServiceCore) + "." + nameof(Database));

            // The database worker refreshes the shared status snapshot through this lock.
            StatusInfoCommonData.LockDefault = new LockObject<StatusInfoCommonData>(nameof(StatusInfoCommonData) + "." + nameof(StatusInfoCommonData.LockDefault));
            
            SystemNode = new Data.Transport.SystemNodeDef();

            // The worker is configured here but only runs after Start. Its Complete handler can
            // stop the whole program.
            WorkerDatabase = new VspThread();
            WorkerDatabase.ThreadName = nameof(WorkerDatabase);
            WorkerDatabase.Work += WorkerDatabase_Work;
            WorkerDatabase.Complete += WorkerMainOrDatabase_Complete;
            
            SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbSystemNode);
            SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbSystemProperty);
            SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbUser);
        }

        /// <summary>
        /// Marks the object disposed and raises Disposed on the first call only. It releases no
        /// database resources; Stop does that.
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
        /// Disposes the session before the database it was created from. The database is disposed
        /// and cleared while the write lock on Database is held. Both references end up null, and
        /// repeated calls do nothing.
        /// </summary>
        private void CloseDatabaseAndStopDependencies()
        {
            if (DatabaseSession != null)
            {
                DatabaseSession.Dispose();
                DatabaseSession = null;
            }

            using (var _ = Database.Write())
            {
                if (_.Object != null)
                {
                    _.Object.Dispose();

                    _.Object = null;
                }
            }
        }

        internal void Start()
        {
            WorkerDatabase.Run();
        }

        /// <summary>
        /// Cancels the worker first, passing 1000 and a flag that is true unless a global stop is
        /// already underway. Only then are the session and database closed.
        /// </summary>
        internal void Stop()
        {
            WorkerDatabase.Cancel(1000, !VspGlobal.StoppingToken.IsCancellationRequested);

            CloseDatabaseAndStopDependencies();
        }

        /// <summary>
        /// Looks up a node by id in a fresh session under the read lock and converts it with
        /// SystemNodeDef.FromDb. Returns null when the node is missing, and also on any exception,
        /// such as when the database has been closed and ticket.Object is null.
        /// </summary>
        internal Data.Transport.SystemNodeDef GetSystemNode(int id)
        {
            try
            {
                using (LockTicket<VspDatabase> ticket = Database.Read())
                {
                    using (Session session = ticket.Object.CreateSession(false))
                    {
                        Data.SpDef.DbSystemNode node = session.GetObjectByKey<Data.SpDef.DbSystemNode>(id, true);

                        return node != null ? Data.Transport.SystemNodeDef.FromDb(node) : null;
                    }
                }
            }
            catch
            {
                return null;
            }
        }

        private void WorkerDatabase_Work(object sender, VspThreadWorkEventArgs e)
        {
            // counter counts slept passes for the periodic GC check. tickCountReport of 0 means a
            // status refresh is due at once. tickCountCollect starts the hourly cache timer now.
            int counter = 0;

            uint tickCountReport = 0;
            uint tickCountCollect = VspCommonHelper.GetTickCount();

            while (!e.Cancel)
            {
                int sleep;

                // If the write lock is not obtained within 200, this pass does no work and sleeps
                // 300 instead of 500.
                using (var ticket = Database.TryWrite(200))
                {
                    if (ticket != null)
                    {
                        bool closeDatabaseAndStopDependencies = false;

                        sleep = 500;

                        try
                        {
                            if (!IsDatabaseOpened)
                            {
                                string connectionString = VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource);

                                // Without a connection string, continue leaves the ticket and goes
                                // straight to the next pass, skipping the sleep below.
                                if (StringHelper.IsNullOrWhiteSpace(connectionString))
                                {
                                    continue;
                                }

                                // The schema must already exist (SchemaAlreadyExists). The client
                                // data layer uses CachedTableCollection.Default, the same
                                // collection that is cleared hourly and on disconnect.
                                ticket.Object = new VspDatabase(VspDataHelper
                                            .GetConnectionProvider(connectionString, AutoCreateOption.SchemaAlreadyExists, true),
                                    DataLayerTypeEnum.Client, CachedTableCollection.Default);

                                DatabaseSession = ticket.Object.CreateSession();

                                // CheckDb reads this server's node. An exception here falls into
                                // the catch and closes the database again.
                                SystemNode = ServiceHelper.CheckDb(DatabaseSession, true);

                                // From here on, this object's DataEventToCollections receives
                                // changes for DatabaseSession.
                                ticket.Object.SubscribeToDataEvents(DatabaseSession, this);

                                IsDatabaseOpened = true;

                                // Resetting to 0 forces a status refresh on this first connected
                                // pass.
                                tickCountReport = 0;

                                Program.Log.Write(VspLogMessageType.Debug, $"SERVICE: DB CONNECTED");
                            }

                            ticket.Object.SyncDataEvents();

                            // 60 * 60 * 1000 ms is one hour, measured from the last clear or the
                            // last disconnect.
                            if (VspCommonHelper.GetTickCountDiff(tickCountCollect) >= 60 * 60 * 1000)
                            {
                                tickCountCollect = VspCommonHelper.GetTickCount();

                                Program.Log.Write(VspLogMessageType.Debug, $"SERVICE: DB CACHE CLEARED");

                                CachedTableCollection.Default.Clear();
                            }

                            // Status data is refreshed at most every 5 * 1000 ms, and at once when
                            // tickCountReport is 0. The cancellation token lets a stop reach the
                            // update.
                            if (tickCountReport == 0 || VspCommonHelper.GetTickCountDiff(tickCountReport) >= 5 * 1000)
                            {
                                tickCountReport = VspCommonHelper.GetTickCount();

                                Stopwatch sw = new Stopwatch();
                                sw.Start();

                                StatusInfoCommonData.UpdateDefault(DatabaseSession, null, false, e.CancellationToken);

                                sw.Stop();
                            }
                        }
                        catch (Exception ex)
                        {
                            // A critical error is also written to the application event log and
                            // cancels this worker; other errors are only logged at Debug level.
                            // Both cases close the database in the finally block.
                            if (ServiceHelper.IsCritical(ex))
                            {
                                Program.Log.Write(VspLogMessageType.Debug, $"SERVICE: SERVICE ERROR", ex, true);
                                
                                ServiceEventHelper.WriteAppEventError(ex.Message, ex);

                                ((VspThread)sender).CancelAsync();
                            }
                            else
                            {
                                Program.Log.Write(VspLogMessageType.Debug, $"SERVICE: DB ERROR", ex, true);
                            }

                            closeDatabaseAndStopDependencies = true;
                        }
                        finally
                        {
                            // DB DISCONNECTED is logged only if the database had been open. The
                            // cache timer restarts, so the next hourly clear counts from this
                            // disconnect.
                            if (closeDatabaseAndStopDependencies)
                            {
                                if (IsDatabaseOpened)
                                {
                                    Program.Log.Write(VspLogMessageType.Debug, $"SERVICE: DB DISCONNECTED");
                                }
                                
                                IsDatabaseOpened = false;

                                CloseDatabaseAndStopDependencies();

                                tickCountCollect = VspCommonHelper.GetTickCount();

                                Program.Log.Write(VspLogMessageType.Debug, $"SERVICE: DB CACHE CLEARED");
                                CachedTableCollection.Default.Clear();
                            }
                        }
                    }
                    else
                    {
                        sleep = 300;
                    }
                }

                // No sleep after cancellation, so the loop ends at once.
                if (!e.Cancel)
                {
                    e.Thread.Sleep(sleep);

                    counter++;

                    // On every 50th slept pass, a full collection runs if the managed heap reports
                    // at least 1 MiB (1,048,576 bytes).
                    if (counter >= 50)
                    {
                        counter = 0;

                        if (GC.GetTotalMemory(false) >= 1 * 1024 * 1024)
                        {
                            GC.Collect();
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Runs when the worker ends. A cancelled worker, as after a critical error, stops the
        /// whole program through Program.Stop unless a global stop is already underway.
        /// </summary>
        private void WorkerMainOrDatabase_Complete(object sender, VspThreadCompleteEventArgs e)
        {
            if (e.IsCanceled)
            {
                if (!VspGlobal.StoppingToken.IsCancellationRequested)
                {
                    Program.Stop();
                }
            }
        }

        /// <summary>
        /// Handles removals first, then updates, per class. A class is processed only if
        /// DatabaseSession already holds loaded objects of it or if it is in SubscriptionClasses.
        /// </summary>
        public void DataEventToCollections(object sender, DataEventToCollectionsEventArgs data)
        {
            foreach (var pair in data.ObjectsToRemove)
            {
                ICollection map = SessionIdentityMap.GetMap(DatabaseSession, pair.Key) as ICollection;

                bool isSubscriptionClass = SubscriptionClasses.Contains(pair.Key);

                if ((map != null && map.Count > 0) || isSubscriptionClass)
                {
                    foreach (var item in pair.Value)
                    {
                        OnRemoveObject(isSubscriptionClass, pair.Key, item.Key, item.Value);
                    }
                }
            }

            foreach (var pair in data.ObjectsToUpdate)
            {
                ICollection map = SessionIdentityMap.GetMap(DatabaseSession, pair.Key) as ICollection;

                bool isSubscriptionClass = SubscriptionClasses.Contains(pair.Key);

                if ((map != null && map.Count > 0) || isSubscriptionClass)
                {
                    // Updated objects are reloaded from the database by key into DatabaseSession.
                    // This refreshes loaded copies even for classes the handlers ignore, and null
                    // results are skipped.
                    List<int> objKeys = pair.Value.Keys.ToList();

                    List<object> dbObjects = DatabaseSession.GetObjectsByKey(pair.Key, objKeys, true).Cast<object>().ToList();

                    for (int i = 0; i < dbObjects.Count; i++)
                    {
                        if (dbObjects[i] == null)
                        {
                            continue;
                        }
                        
                        int id = (int) pair.Key.GetId(dbObjects[i]);

                        // The callback receives the id read from the object, which also looks up
                        // its properties.
                        OnUpdateObject(isSubscriptionClass, pair.Key, id, new DataEventObjectInfo(dbObjects[i], pair.Value[id].Properties));

                    }
                }
            }
        }

        /// <summary>
        /// Acts only for subscription classes. Removing this server's own node row throws
        /// VspServiceException, and removing a system property re-reads SystemNode. Other classes,
        /// such as users, change nothing.
        /// </summary>
        private void OnRemoveObject(bool isSubscriptionClass, XPClassInfo xpClassInfo, int objId, DataEventObjectInfo objectInfo)
        {
            if (!isSubscriptionClass)
            {
                return;
            }

            if (xpClassInfo == VspDataHelper.XpoClasses.DbSystemNode)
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
        /// Re-reads SystemNode when this server's own node row or any system property changes.
        /// Other node rows and other classes are ignored.
        /// </summary>
        private void OnUpdateObject(bool isSubscriptionClass, XPClassInfo xpClassInfo, int objId, DataEventObjectInfo objectInfo)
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
    }
}
