/*
 * Keeps one signed-in user's connection to the local application service and turns that service's
 * data changes into events for the browser. The constructor builds the class-to-ItemType map and
 * resolves connection settings from the user row in the database. Connect opens the client, checks
 * the server version, starts StatusInfo, starts the worker thread, then creates the shared unit of
 * work and subscribes it to every mapped class. The worker loop reconnects, pings and syncs data
 * events every 200 ms. Changes come back through StatusInfo_UserObjectsChanged, which emits a JSON
 * SI payload, and through DataEventToObject, which updates the parent cache and raises
 * ObjectChanged or ObjectDeleted.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ObvaTo;
using ObvaTo.Api.Services.Enums;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;
using ObvaTo.Services.WebService.AppEventArgs;
using ObvaTo.Services.WebService.JsonConverters;
using ObvaTo.Services.WebService.Models;

namespace ObvaTo.Services.WebService.Infrastructure
{
    /// <summary>
    /// Two locks work together here: Locker serializes Connect, each worker pass and Dispose, while
    /// the Session lock guards the unit of work that both change handlers read.
    /// </summary>
    public class VspClientСontainer : ISubscriberToObject, IDisposable
    {
        /// <summary>
        /// Taken for writing by Connect, by every worker pass and by Dispose, so a connect never
        /// overlaps a reconnect or a teardown.
        /// </summary>
        private readonly VspLockerSlim Locker;
        /// <summary>
        /// Static, so one set is shared by every container in the process. It holds Id and runtime
        /// Type pairs with an optional parent, so a removal can still be described after the row is
        /// gone from the database.
        /// </summary>
        private static HashSet<Item<Type>> _objects;
        /// <summary>
        /// Built once, on first access. Rows are loaded only if the container is open at that
        /// moment. After that the same set is returned, and only DataEventToObject adds to it or
        /// removes from it.
        /// </summary>
        private HashSet<Item<Type>> Objects
        {
            get
            {
                if (_objects == null)
                {
                    _objects = new HashSet<Item<Type>>();
                    if (isOpened)
                    {
                        using (var session = Session.Write())
                        {
                            // Each query is materialized with ToArray before projecting. Type
                            // comes from ClassInfo.ClassType, so later lookups match on the
                            // runtime class. A parent is recorded only for group connections
                            // (system node), equips (group connection), addresses (parent
                            // address), nodes (address) and measure schemes (node).
                            _objects.AddRange(session.Object.Query<DbMeasureSchemeGroup>().ToArray().Select(r => new Item<Type>() { Id = r.Id, Type = r.ClassInfo.ClassType }));
                            _objects.AddRange(session.Object.Query<DbBalanceGroup>().ToArray().Select(r => new Item<Type>() { Id = r.Id, Type = r.ClassInfo.ClassType }));
                            _objects.AddRange(session.Object.Query<DbEquipList>().ToArray().Select(r => new Item<Type>() { Id = r.Id, Type = r.ClassInfo.ClassType }));
                            _objects.AddRange(session.Object.Query<DbSystemNode>().ToArray().Select(r => new Item<Type>() { Id = r.Id, Type = r.ClassInfo.ClassType }));
                            _objects.AddRange(session.Object.Query<DbGroupConnection>().ToArray().Select(r => new Item<Type>()
                            {
                                Id = r.Id,
                                Type = r.ClassInfo.ClassType,
                                Parent = r.SystemNodeId != null ? new Item<Type>() { Id = r.SystemNodeId.Id, Type = r.SystemNodeId.ClassInfo.ClassType } : null
                            }));
                            _objects.AddRange(session.Object.Query<DbEquip>().ToArray().Select(r => new Item<Type>()
                            {
                                Id = r.Id,
                                Type = r.ClassInfo.ClassType,
                                Parent = r.GroupConnectionId != null ? new Item<Type>() { Id = r.GroupConnectionId.Id, Type = r.GroupConnectionId.ClassInfo.ClassType } : null
                            }));
                            _objects.AddRange(session.Object.Query<DbMeasureSchemeList>().ToArray().Select(r => new Item<Type>() { Id = r.Id, Type = r.ClassInfo.ClassType }));
                            _objects.AddRange(session.Object.Query<DbAddress>().ToArray().Select(r => new Item<Type>()
                            {
                                Id = r.Id,
                                Type = r.ClassInfo.ClassType,
                                Parent = r.AddressId != null ? new Item<Type>() { Id = r.AddressId.Id, Type = r.AddressId.ClassInfo.ClassType } : null
                            }));
                            _objects.AddRange(session.Object.Query<DbNode>().ToArray().Select(r => new Item<Type>()
                            {
                                Id = r.Id,
                                Type = r.ClassInfo.ClassType,
                                Parent = r.AddressId != null ? new Item<Type>() { Id = r.AddressId.Id, Type = r.AddressId.ClassInfo.ClassType } : null
                            }));
                            _objects.AddRange(session.Object.Query<DbMeasureScheme>().ToArray().Select(r => new Item<Type>()
                            {
                                Id = r.Id,
                                Type = r.ClassInfo.ClassType,
                                Parent = r.NodeId != null ? new Item<Type>() { Id = r.NodeId.Id, Type = r.NodeId.ClassInfo.ClassType } : null
                            }));
                        }
                    }
                }
                return _objects;
            }
        }

        public string Id { get; private set; }
        public UserDef User { get; private set; }
        public VspClient Client { get; private set; }
        public StatusInfo StatusInfo { get; private set; }
        public VspClientConnectionSettings ConnectionSettings { get; private set; }
        private VspThread DatabaseWorker { get; set; }
        public bool IsDisposed { get; private set; }
        private bool isOpened;
        /// <summary>
        /// The setter raises OpenStateChange only when the value really flips, so the repeated
        /// assignments in the finally blocks of Connect and the worker stay silent while the state
        /// is unchanged.
        /// </summary>
        public bool IsOpened
        {
            get => isOpened;
            private set
            {
                if (isOpened != value)
                {
                    isOpened = value;
                    OpenStateChange?.Invoke(this, new OpenStateChaneEventArgs(value));
                }
            }
        }
        public event EventHandler<ObjectUpdateEventArgs> ObjectChanged;
        public event EventHandler<ObjectDeleteEventArgs> ObjectDeleted;
        public event EventHandler<UserUpdateEventArgs> UserChanged;

        public event EventHandler<SIEventArgs> SI;
        public event EventHandler<OpenStateChaneEventArgs> OpenStateChange;
        public event EventHandler<EventArgs> NotAuthentificated;
        public event EventHandler Disposed;

        /// <summary>
        /// Last DataEvent snapshot. It is taken in Connect before the worker starts, and each
        /// worker pass compares it with a fresh one by Age and LastTime.
        /// </summary>
        private DataEventInfo dataEvent;
        /// <summary>
        /// Counts worker passes. A ping is sent every 25th pass, so at a 200 ms sleep that is at
        /// least about 25 × 200 ms = 5 s apart, plus the time each pass takes.
        /// </summary>
        private int timerPingPongCount;
        /// <summary>
        /// Same classes as the Mapper keys. It drives the data-event subscriptions in Connect and
        /// filters which StatusInfo changes reach the browser.
        /// </summary>
        private readonly HashSet<XPClassInfo> _subscriptionClasses;
        /// <summary>
        /// The int value of each ItemType becomes the JSON property name under toAdd, toUpdate and
        /// toDelete in the SI payload.
        /// </summary>
        private readonly Dictionary<XPClassInfo, Api.Services.Enums.ItemType> Mapper;
        private string userName { get; set; }
        /// <summary>
        /// Holds no unit of work until the first successful Connect. Both change handlers use it
        /// under its write lock.
        /// </summary>
        internal LockObject<Session> Session { get; set; }
        /// <summary>
        /// One container per signed-in user (id of the first SignalR connection, user name). The
        /// client connects to the local application service on behalf of the user found in the
        /// database; the classes in Mapper are the ones the browser follows.
        /// </summary>
        public VspClientСontainer(string id, string userName, string password)
        {
            Id = id;
            this.userName = userName;
            Locker = new VspLockerSlim(nameof(VspClientСontainer));
            Session = new LockObject<Session>(nameof(VspClientСontainer) + "." + nameof(Session));
            // Created here but not opened; Connect and the worker's Reconnect open it.
            Client = new VspClient(CachedTableCollection.Default, VspClient.DefaultDataLayerType);

            XpoClasses classes = VspDataHelper.XpoClasses;
            Mapper = new Dictionary<XPClassInfo, ItemType>
            {
                { classes.DbAddress, ItemType.Address },
                { classes.DbBalanceGroup, ItemType.BalanceGroup },
                { classes.DbCustomProperty, ItemType.CustomProperty },
                { classes.DbEquip, ItemType.Equip },
                { classes.DbEquipList, ItemType.EquipList },
                { classes.DbEquipReport, ItemType.EquipReport },
                { classes.DbEquipType, ItemType.EquipType },
                { classes.DbGroupConnection, ItemType.GroupConnection },
                { classes.DbMeasureScheme, ItemType.MeasureScheme },
                { classes.DbMeasureSchemeList, ItemType.MeasureSchemeList },
                { classes.DbMeasureSchemeReport, ItemType.MeasureSchemeReport },
                { classes.DbMeasureSchemeGroup, ItemType.MeasureSchemeGroup },
                { classes.DbNode, ItemType.Node },
                { classes.DbReport, ItemType.Report },
                { classes.DbReportTask, ItemType.ReportTask },
                { classes.DbSet, ItemType.Set },
                { classes.DbSetEquip, ItemType.SetEquip },
                { classes.DbSymbolScheme, ItemType.SymbolScheme },
                { classes.DbSystemNode, ItemType.SystemNode },
                { classes.DbTemperatureGraph, ItemType.TemperatureGraph },
                { classes.DbTemperatureOutside, ItemType.TemperatureOutside },
                { classes.DbUser, ItemType.User },
                { classes.DbUserGroup, ItemType.UserGroup },
                { classes.DbUserGroupItem, ItemType.UserGroupItem },
            };
            // Taken from the Mapper keys so subscriptions and filtering always cover exactly the
            // mapped classes.
            _subscriptionClasses = new HashSet<XPClassInfo>(Mapper.Keys);

            // The worker is only wired here; Connect runs it. When the work loop ends, Complete
            // disposes the whole container.
            DatabaseWorker = new VspThread();
            DatabaseWorker.ThreadName = nameof(DatabaseWorker);
            DatabaseWorker.Work += DatabaseWorker_Work;
            DatabaseWorker.Complete += DatabaseWorker_Complete;

            // Resolved once. If it comes back null, every Connect on this instance fails with the
            // settings error text.
            ConnectionSettings = GetClientConnectionSettings();
        }

        /// <summary>
        /// The worker ends after an authorization failure or a critical exception and then tears
        /// the container down. If Complete fires during Dispose, the IsDisposed check makes the
        /// nested call return at once.
        /// </summary>
        private void DatabaseWorker_Complete(object sender, VspThreadCompleteEventArgs e) => this.Dispose();
        /// <summary>
        /// Returns true at once if the client is already open, with errorText null. Otherwise it
        /// goes through connect, version check, StatusInfo, worker and subscriptions, in that
        /// order. The finally block publishes the resulting open state on every path, including
        /// failures.
        /// </summary>
        public bool Connect(bool logSuccessfulLogin, out string errorText)
        {
            using (LockTicket.Create(Locker, LockTypeEnum.Write))
            {
                try
                {
                    errorText = null;
                    if (Client.IsOpened) return true;

                    if (ConnectionSettings == null)
                    {
                        errorText = "Не удалось получить настройки подключения к серверу.";
                        return false;
                    }

                    // A null result is reported as an unexpected error. A result that leaves the
                    // client closed passes its Error message to the caller.
                    var result = Client.Connect(ConnectionSettings, CancellationToken.None, logSuccessfulLogin);

                    if (result == null)
                    {
                        errorText = "Непредвиденная ошибка при попытке подключиться к серверу.";
                        return false;
                    }

                    if (!Client.IsOpened)
                    {
                        errorText = result.Error.Message;
                        return false;
                    }

                    // Disconnects on a product version mismatch, so the client does not stay open
                    // against a server it cannot use.
                    if (VspGlobal.ProductVersion != result.AuthorizationResult.ProductVersion)
                    {
                        Client.Disconnect();
                        errorText = "Неподходящая версия сервера.";
                        return false;
                    }

                    try
                    {
                        // StatusInfo must exist before the worker runs, because each worker pass
                        // calls ForseUpdate on it. The handler is attached after Init, so changes
                        // seen during Init are not forwarded.
                        StatusInfo = new StatusInfo(Client, false);
                        StatusInfo.Init(CancellationToken.None, true);
                        StatusInfo.UserObjectsChanged += StatusInfo_UserObjectsChanged;
                    }
                    catch
                    {
                        Client.Disconnect();
                        errorText = "Непредвиденная ошибка при попытке подключиться к серверу.";
                        return false;
                    }

                    // The baseline snapshot is taken before the worker starts, so the first pass
                    // compares against the state at connect time.
                    using (var dataEventTicket = Client.DataEvent.Read())
                        dataEvent = dataEventTicket.Object;

                    // Started only once. Later drops are handled by the worker's own Reconnect,
                    // not by calling Connect again.
                    if (!DatabaseWorker.IsWork)
                        DatabaseWorker.Run();

                    using (var session = Session.Write())
                    {
                        // The unit of work and its subscriptions are created only once per
                        // container, so a repeated Connect does not subscribe the classes twice.
                        if (session.Object == null)
                        {
                            session.Object = Client.CreateUnitOfWork(true);
                            foreach (var subscriptionClass in _subscriptionClasses)
                                Client.SubscribeToDataEvents(session.Object, this, SubscriberTarget.Object, subscriptionClass);
                        }
                    }

                    return true;
                }
                finally
                {
                    IsOpened = Client.IsOpened;
                }
            }
        }

        /// <summary>
        /// Turns a StatusInfo change into one JSON object with toAdd, toUpdate, toDelete and
        /// statistic, plus notifications when the unconfirmed count changed. The add/update/delete
        /// block runs only when updated or removed entries touch a mapped class; ItemsToAdded is
        /// read only inside that block.
        /// </summary>
        private void StatusInfo_UserObjectsChanged(object sender, StatusInfoEventArgs e)
        {
            JObject res = null;
            if (e.ItemsToUpdated.Any(r => this._subscriptionClasses.Contains(r.Key)) || e.ItemsToRemoved.Any(r => this._subscriptionClasses.Contains(r.Key)))
            {
                var statusInfo = (StatusInfo)sender;
                var toAdd = new JObject();
                var toUpdate = new JObject();
                var toDelete = new JObject();
                using (var session = Session.Write())
                {
                    foreach (var kvp in e.ItemsToAdded.Where(r => _subscriptionClasses.Contains(r.Key)))
                    {
                        // Added and updated objects are loaded by key through the shared unit of
                        // work and serialized with StatusInfo-aware converters.
                        var objs = session.Object.GetObjectsByKey(kvp.Key, kvp.Value.ToArray(), true).ToHashSet<object>();
                        // Group connections are filtered: non-alone ones are kept, and alone ones
                        // are kept unless they have exactly one equip. For example, an alone group
                        // with 1 equip is dropped, while one with 0 or 2 equips is kept.
                        if (kvp.Key == VspDataHelper.XpoClasses.DbGroupConnection)
                            objs = objs.Cast<DbGroupConnection>().Where(r => (!r.IsAlone) || (r.IsAlone && r.Equips.Count != 1)).ToHashSet<object>();
                        // The class key is written only when at least one loaded object is
                        // non-null.
                        if (objs.Any(r => r != null))
                        {
                            toAdd[$"{(int)Mapper[kvp.Key]}"] = JArray.FromObject(objs.Select(r => JObject.Parse(JsonConvert.SerializeObject(r, converters: new DbObjectSiAddConverter(statusInfo)))));
                        }
                    }
                    foreach (var kvp in e.ItemsToUpdated.Where(r => _subscriptionClasses.Contains(r.Key)))
                    {
                        var objs = session.Object.GetObjectsByKey(kvp.Key, kvp.Value.ToArray(), true).ToHashSet<object>();
                        if (objs.Any(r => r != null))
                        {
                            toUpdate[$"{(int)Mapper[kvp.Key]}"] = JArray.FromObject(objs.Select(r => JObject.Parse(JsonConvert.SerializeObject(r, converters: new DbObjectSiStateConverter(statusInfo)))));
                        }
                    }
                    foreach (var kvp in e.ItemsToRemoved.Where(r => _subscriptionClasses.Contains(r.Key)))
                    {
                        // Removed rows can no longer be loaded, so they come from the Objects
                        // cache, matched by Id and runtime type. Ids that are not in the cache do
                        // not appear in toDelete.
                        var objs = this.Objects.Where(r => kvp.Value.Contains(r.Id) && r.Type == kvp.Key.ClassType).ToHashSet<object>();
                        if (objs.Any(r => r != null))
                        {
                            toDelete[$"{(int)Mapper[kvp.Key]}"] = JArray.FromObject(objs.Select(r => JObject.Parse(JsonConvert.SerializeObject(r, converters: new DbObjectDeleteConverter()))));
                        }
                    }
                }
                // The state statistic is recomputed for every payload that carries object changes.
                res = new JObject { ["toAdd"] = toAdd, ["toUpdate"] = toUpdate, ["toDelete"] = toDelete, ["statistic"] = new StatisticService(Client, statusInfo).GetStatesStatistic() };
            }
            // The notification count can arrive on its own. In that case a payload holding only
            // notifications is created.
            if (e.AllCountNotConfirmUpdated)
            {
                var statusInfo = (StatusInfo)sender;
                if (res == null)
                    res = new JObject();
                res["notifications"] = statusInfo.AllCountNotConfirm;
            }
            // SI is raised only when there is something to send.
            if (res != null)
                SI?.Invoke(this, new SIEventArgs(res));
        }

        /// <summary>
        /// Each pass holds Locker for writing, honouring the cancellation token. It reconnects if
        /// the client is closed, pings every 25th pass, and syncs when the data event changed. It
        /// sleeps 200 ms outside the lock, so Connect and Dispose can take the lock between passes.
        /// </summary>
        private void DatabaseWorker_Work(object sender, VspThreadWorkEventArgs e)
        {
            while (!e.Cancel)
            {
                var isFali = false;
                var s = 200;

                using (LockTicket.Create(Locker, LockTypeEnum.Write, e.CancellationToken))
                {
                    try
                    {
                        if (!Client.IsOpened)
                        {
                            var result = Client.Reconnect(e.CancellationToken);
                            if (result == null)
                                throw new VspServiceException($"Непредвиденная ошибка при попытке подключиться к серверу.");

                            // This is an exact type comparison, so only a plain
                            // UnauthorizedAccessException takes the not-authenticated path. Any
                            // other error goes on as a normal reconnect attempt.
                            if (result.Error != null && result.Error.GetType() == typeof(UnauthorizedAccessException))
                                throw result.Error;

                            // A required clear or a version mismatch throws into the general
                            // catch. That path disconnects the client, and the next pass tries
                            // again unless IsCritical stops the thread.
                            if (result.NeedClear || (result.AuthorizationResult != null && result.AuthorizationResult.ProductVersion != VspGlobal.ProductVersion))
                                throw new VspServiceException("");
                        }


                        if (++this.timerPingPongCount >= 25)
                        {
                            this.timerPingPongCount = 0;
                            Client.Ping(e.CancellationToken);
                        }

                        DataEventInfo newEvent;
                        using (var dataEventTicket = Client.DataEvent.Read())
                            newEvent = dataEventTicket.Object;

                        // A change in either Age or LastTime counts as new data. The snapshot is
                        // stored before syncing, so the same event is not synced twice.
                        if (dataEvent.Age != newEvent.Age || dataEvent.LastTime != newEvent.LastTime)
                        {
                            dataEvent = newEvent;
                            Client.SyncDataEvents(newEvent);
                            // The user's objects and their links follow the change; UserObjectsChanged
                            // tells the browser what was added, changed or removed.
                            StatusInfo.ForseUpdate();
                        }

                        // Treats a client that closed during the pass as a failure, so the finally
                        // block disconnects it cleanly.
                        isFali = !Client.IsOpened;
                    }
                    catch (UnauthorizedAccessException)
                    {
                        // Tells listeners the user is no longer authenticated and stops the loop.
                        // The worker's Complete then disposes the container.
                        this.OnNotAuthentificated();
                        ((VspThread)sender).CancelAsync();
                        isFali = true;
                    }
                    catch (Exception ex)
                    {
                        // A critical exception stops the loop and leads to Dispose. Any other
                        // exception only disconnects, and the next pass reconnects.
                        if (ex.IsCritical())
                            ((VspThread)sender).CancelAsync();
                        isFali = true;
                    }
                    finally
                    {
                        // Runs on every pass, so IsOpened and OpenStateChange always follow the
                        // client's real state.
                        if (isFali) Client.Disconnect();
                        IsOpened = Client.IsOpened;
                    }
                }

                // Skips the sleep once cancellation is requested, so the loop ends without a 200
                // ms wait.
                if (!e.Cancel)
                {
                    e.Thread.Sleep(s);
                }
            }
        }

        /// <summary>
        /// Targets the loopback address only when the Server component is installed, using the
        /// configured application service port. The user is looked up by full name through a
        /// short-lived thread-safe database session. User is set even when no server is installed.
        /// Any exception leaves the result null.
        /// </summary>
        private VspClientConnectionSettings GetClientConnectionSettings()
        {
            VspClientConnectionSettings connectionSettings = null;
            try
            {
                var server = string.Empty;
                var port = 0;

                if (VspGlobal.RegistrySettings.InstallComponents.HasFlag(SetupComponent.Server))
                {
                   server = "127.0.0.1";
                   port = VspGlobal.ServerConfiguration.Network.ApplicationServicePort;
                }

                using (var database = new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource), AutoCreateOption.SchemaAlreadyExists, true), DataLayerTypeEnum.ThreadSafe))
                using (var session = database.CreateSession(false))
                {
                    User = AuthHelper.GetUserByFullName(session, userName);
                }

                // Settings exist only when both a server address and a user were found. They carry
                // the user's stored full name and password.
                if (!server.IsNullOrWhiteSpace() && User != null)
                {
                    connectionSettings = new VspClientConnectionSettings();
                    connectionSettings.Address = server;
                    connectionSettings.Port = port;
                    connectionSettings.User = User.FullName;
                    connectionSettings.Password = User.Password;
                }
            }
            catch {}

            return connectionSettings;
        }
        /// <summary>
        /// Idempotent: the lock(this) check-and-set lets only the first caller go on. It then waits
        /// on Locker for any running worker pass, cancels the worker, disposes StatusInfo and the
        /// client, and publishes the closed state. Disposed is raised last, while the lock is still
        /// held.
        /// </summary>
        public void Dispose()
        {
            lock (this)
            {
                if (IsDisposed) return;
                IsDisposed = true;
            }

            using (LockTicket.Create(Locker, LockTypeEnum.Write))
            {
                DatabaseWorker.Cancel();

                StatusInfo?.Dispose();
                Client.Dispose();
                IsOpened = Client.IsOpened;

                Disposed?.Invoke(this, EventArgs.Empty);
            }
        }

        private void OnNotAuthentificated() => NotAuthentificated?.Invoke(this, new EventArgs());

        /// <summary>
        /// Update events reload the object and refresh its cached parent, then raise ObjectChanged
        /// (and UserChanged for users). Remove events drop the item from the cache and raise
        /// ObjectDeleted with a serialized delete payload.
        /// </summary>
        public void DataEventToObject(object sender, DataEventToObjectEventArgs args)
        {
            if (args.EventType == DataEventTypeEnum.Update)
            {
                using (var session = Session.Write())
                {
                    // On Refresh, obj is null when the object was deleted before its update is
                    // handled; its removal follows, so the tree is left as it is.
                    var obj = session.Object.GetObjectByKey(args.ClassInfo, args.Id, true);
                    if (obj == null) return;
                    // Matches on Id and runtime type, the same key that Objects uses when it is
                    // loaded.
                    var existItem = Objects.FirstOrDefault(r => r.Id == args.Id && r.Type == args.ClassInfo.ClassType);
                    Item<Type> prevParent = null;
                    // A first-seen object gets its parent from the same five class rules used when
                    // the cache is loaded. Other classes are cached with no parent, and prevParent
                    // stays null.
                    if (existItem == null)
                    {
                        existItem = new Item<Type>() { Id = args.Id, Type = args.ClassInfo.ClassType };
                        if (args.ClassInfo.ClassType == typeof(DbGroupConnection))
                        {
                            var item = (DbGroupConnection)obj;
                            if (item.SystemNodeId != null)
                                existItem.Parent = new Item<Type> { Id = item.SystemNodeId.Id, Type = item.SystemNodeId.ClassInfo.ClassType };
                        }
                        else if (args.ClassInfo.ClassType == typeof(DbEquip))
                        {
                            var item = (DbEquip)obj;
                            if (item.GroupConnectionId != null)
                                existItem.Parent = new Item<Type> { Id = item.GroupConnectionId.Id, Type = item.GroupConnectionId.ClassInfo.ClassType };
                        }
                        else if (args.ClassInfo.ClassType == typeof(DbAddress))
                        {
                            var item = (DbAddress)obj;
                            if (item.AddressId != null)
                                existItem.Parent = new Item<Type> { Id = item.AddressId.Id, Type = item.AddressId.ClassInfo.ClassType };
                        }
                        else if (args.ClassInfo.ClassType == typeof(DbNode))
                        {
                            var item = (DbNode)obj;
                            if (item.AddressId != null)
                                existItem.Parent = new Item<Type> { Id = item.AddressId.Id, Type = item.AddressId.ClassInfo.ClassType };
                        }
                        else if (args.ClassInfo.ClassType == typeof(DbMeasureScheme))
                        {
                            var item = (DbMeasureScheme)obj;
                            if (item.NodeId != null)
                                existItem.Parent = new Item<Type> { Id = item.NodeId.Id, Type = item.NodeId.ClassInfo.ClassType };
                        }
                        Objects.Add(existItem);
                    }
                    else
                    {
                        // The old parent is copied before any change because the DbEquip branch
                        // edits Parent in place. Without the copy, prevParent would show the new
                        // group connection.
                        if(existItem.Parent != null)
                            prevParent = new Item<Type>{ Id = existItem.Parent.Id, Type = existItem.Parent.Type };
                        if (args.ClassInfo.ClassType == typeof(DbGroupConnection))
                        {
                            var item = (DbGroupConnection)obj;
                            existItem.Parent = item.SystemNodeId != null ? new Item<Type> { Id = item.SystemNodeId.Id, Type = item.SystemNodeId.ClassInfo.ClassType } : null;
                        }
                        else if (args.ClassInfo.ClassType == typeof(DbEquip))
                        {
                            var item = (DbEquip)obj;
                            if (item.GroupConnectionId != null)
                            {
                                if (existItem.Parent == null)
                                    existItem.Parent = new Item<Type>();
                                existItem.Parent.Id = item.GroupConnectionId.Id;
                                existItem.Parent.Type = item.GroupConnectionId.ClassInfo.ClassType;
                            }
                            else
                            {
                                existItem.Parent = null;
                            }
                        }
                        else if (args.ClassInfo.ClassType == typeof(DbAddress))
                        {
                            var item = (DbAddress)obj;
                            existItem.Parent = item.AddressId != null ? new Item<Type> { Id = item.AddressId.Id, Type = item.AddressId.ClassInfo.ClassType } : null;
                        }
                        else if (args.ClassInfo.ClassType == typeof(DbNode))
                        {
                            var item = (DbNode)obj;
                            existItem.Parent = item.AddressId != null ? new Item<Type> { Id = item.AddressId.Id, Type = item.AddressId.ClassInfo.ClassType } : null;
                        }
                        else if (args.ClassInfo.ClassType == typeof(DbMeasureScheme))
                        {
                            var item = (DbMeasureScheme)obj;
                            existItem.Parent = item.NodeId != null ? new Item<Type> { Id = item.NodeId.Id, Type = item.NodeId.ClassInfo.ClassType } : null;
                        }
                    }
                    // prevParent is null for new or parentless items. Otherwise it holds the
                    // parent as it was before this update, so listeners can see a move.
                    ObjectChanged?.Invoke(this, new ObjectUpdateEventArgs(obj, prevParent));
                    if(args.ClassInfo.ClassType == typeof(DbUser))
                        UserChanged?.Invoke(this, new UserUpdateEventArgs((DbUser)obj));
                }
            }
            if (args.EventType == DataEventTypeEnum.Remove)
            {
                // An unknown id still produces a delete event: a bare item is built from the
                // event's id and class, with no parent.
                var item = Objects.FirstOrDefault(r => r.Id == args.Id && r.Type == args.ClassInfo.ClassType);
                if (item != null)
                    Objects.Remove(item);
                else
                    item = new Item<Type> { Id = args.Id, Type = args.ClassInfo.ClassType };
                ObjectDeleted?.Invoke(this, new ObjectDeleteEventArgs(JObject.Parse(JsonConvert.SerializeObject(item, converters: new DbObjectDeleteConverter()))));
            }
        }
    }
}
