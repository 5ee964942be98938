/*
 * Runs the transport server's core with three background threads. One keeps a database connection
 * and in-memory caches of this node's equipment, connection groups, SIP accounts, LoRa servers,
 * redirect endpoints, modem pools and modems; one refreshes and distributes the license; one
 * drives the transport task loop. Start launches the database, license and transport workers, and
 * Stop cancels them, closes the database and its dependent services, then stops the transport
 * task. The database worker opens a thread-safe data layer, validates this node, fills the caches
 * in ReloadData and subscribes so that DataEventToCollections patches them batch by batch. Each
 * cache sits in a LockObject and is read or replaced through Read and Write tickets, and group
 * connection changes also open or close TCP listen sockets and queue groups to cancel on the
 * transport task.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Helpers;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;
using ObvaTo.Guardant;
using ObvaTo.Services.Remote.Spl;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;

namespace ObvaTo.Services.TransportService
{
    /// <summary>
    /// Ядро сервиса передачи данных.
    /// </summary>
    internal class ServiceCore : VspServerCore<TransportService>, ISubscriberToCollections, ISubscriber, IDisposable
    {
        /// <summary>
        /// Событие для пробуждения потока передачи данных.
        /// </summary>
        internal static ManualResetEventSlim TransportEvent { get; private set; }

        /// <summary>
        /// Основной объект выполнения текущих задач сервера.
        /// </summary>
        internal TransportServiceTask TransportTask { get; private set; }

        /// <summary>
        /// Основной объект выполнения текущих задач сервера.
        /// </summary>
        private VspThread TransportWorker { get; set; }

        /// <summary>
        /// Объект для периодического считывания лицензии в фоновом потоке.
        /// </summary>
        private VspThread LicenseWorker { get; set; }

        /// <summary>
        /// Описывает машину, на которой работает сервер.
        /// </summary>
        internal LockObject<VspMachineId> MachineIdBag { get; private set; }

        /// <summary>
        /// Описывает лицензию сервера.
        /// </summary>
        internal LockObject<LicenseBag> LicenseBag { get; private set; }

        /// <summary>
        /// Объект для обновления коллекции в фоновом потоке.
        /// </summary>
        private VspThread DatabaseWorker { get; set; }

        /// <summary>
        /// Задает состояние базы данных.
        /// </summary>
        private bool IsDatabaseOpened { get; set; }

        /// <summary>
        /// Основное подключение к базе данных.
        /// </summary>
        private LockObject<VspDatabase> Database { get; set; }

        /// <summary>
        /// Сеанс работы с базой данных.
        /// </summary>
        private Session DatabaseSession { get; set; }

        /// <summary>
        /// Описатели приборов для сервера.
        /// </summary>
        internal LockObject<Dictionary<int, EquipDef>> Equips { get; private set; }

        /// <summary>
        /// Описывает группы подключений для сервера.
        /// </summary>
        internal LockObject<Dictionary<int, GroupConnectionDef>> GroupConnections { get; private set; }

        /// <summary>
        /// Описывает учетные записи Sip для сервера.
        /// </summary>
        internal LockObject<Dictionary<int, SipAccountDef>> SipAccounts { get; private set; }

        /// <summary>
        /// Описывает сервер LoRaServer для сервера.
        /// </summary>
        internal LockObject<Dictionary<int, LoRaServerDef>> LoRaServers { get; private set; }

        /// <summary>
        /// Описывает конечную точку перенаправления для сервера.
        /// </summary>
        internal LockObject<Dictionary<int, RedirectEndpointDef>> RedirectEndpoints { get; private set; }

        /// <summary>
        /// Описывает пулы модемов для сервера.
        /// </summary>
        internal LockObject<Dictionary<int, ModemPoolDef>> ModemPools { get; private set; }

        /// <summary>
        /// Описывает модем для сервера.
        /// </summary>
        internal LockObject<Dictionary<int, ModemDef>> Modems { get; private set; }

        /// <summary>
        /// Описатели параметров приборов для сервера.
        /// </summary>
        internal LockObject<Dictionary<int, ParamDef>> Params { get; private set; }

        /// <summary>
        /// Отклонение текущего времени сервера от UTC.
        /// </summary>
        internal DateTimeOffset SystemTimeOffset { get; private set; }

        /// <summary>
        /// Описывает свойства экземпляра сервера.
        /// </summary>
        internal SystemNodePropertiesRedirect SystemNodeRedirectProperties { get; private set; }

        /// <summary>
        /// Описывает свойства экземпляра сервера.
        /// </summary>
        internal SystemNodePropertiesKeepAlive SystemNodeKeepAliveProperties { get; private set; }

        /// <summary>
        /// Описывает свойства экземпляра сервера.
        /// </summary>
        internal SystemNodePropertiesModem SystemNodeModemProperties { get; private set; }

        /// <summary>
        /// Описывает свойства групп подключений.
        /// </summary>
        private LockObject<Dictionary<int, GroupConnectionPropertiesRedirect>> GroupConnectionRedirectProperties { get; set; }

        /// <summary>
        /// Описывает свойства групп подключений.
        /// </summary>
        private LockObject<Dictionary<int, GroupConnectionPropertiesTs>> GroupConnectionTsProperties { get; set; }

        /// <summary>
        /// Описывает свойства групп подключений.
        /// </summary>
        private LockObject<Dictionary<int, GroupConnectionPropertiesSmsText>> GroupConnectionCallTextProperties { get; set; }

        /// <summary>
        /// Коллекции классов подписки на получение новых данных в базе данных.
        /// </summary>
        private HashSet<DevExpress.Xpo.Metadata.XPClassInfo> SubscriptionClasses;

        /// <summary>
        /// Разрешить обновление описателей опроса из базы данных.
        /// </summary>
        internal bool AllowUpdateDefinesFromDB;

        /// <summary>
        /// Every shared cache is built up front with an empty dictionary, and each LockObject gets
        /// a name made of class and property, for example "ServiceCore.Equips". The three workers
        /// are only created and wired here; nothing runs until Start is called.
        /// </summary>
        internal ServiceCore(VspLog logger, int port) : base(logger, port)
        {
            // TransportEvent is static, so each new core replaces the event seen by all code that
            // signals it. TransportWorker_Work waits on it for at most 50 ms per pass, and setting
            // it cuts that wait short.
            TransportEvent = new ManualResetEventSlim(false);
            TransportTask = new TransportServiceTask();
            // Created without an initial value. UpdateLicense fills it with the collected machine
            // descriptor, and only on the node that holds the license.
            MachineIdBag = new LockObject<VspMachineId>(nameof(ServiceCore) + "." + nameof(MachineIdBag));
            // Starts with an empty LicenseBag because SetLicense and the license reuse check in
            // UpdateLicense read and write the bag's fields directly through the ticket object.
            LicenseBag = new LockObject<LicenseBag>(nameof(ServiceCore) + "." + nameof(LicenseBag), new LicenseBag());
            Database = new LockObject<VspDatabase>(nameof(ServiceCore) + "." + nameof(Database));
            // Empty dictionaries rather than null, because getters such as GetEquip call
            // TryGetValue on the object before the database worker has connected. ReloadData later
            // swaps in whole new dictionaries.
            Equips = new LockObject<Dictionary<int, EquipDef>>(nameof(ServiceCore) + "." + nameof(Equips), new Dictionary<int, EquipDef>());
            GroupConnections = new LockObject<Dictionary<int, GroupConnectionDef>>(nameof(ServiceCore) + "." + nameof(GroupConnections), new Dictionary<int, GroupConnectionDef>());
            SipAccounts = new LockObject<Dictionary<int, SipAccountDef>>(nameof(ServiceCore) + "." + nameof(SipAccounts), new Dictionary<int, SipAccountDef>());
            LoRaServers = new LockObject<Dictionary<int, LoRaServerDef>>(nameof(ServiceCore) + "." + nameof(LoRaServers), new Dictionary<int, LoRaServerDef>());
            RedirectEndpoints = new LockObject<Dictionary<int, RedirectEndpointDef>>(nameof(ServiceCore) + "." + nameof(RedirectEndpoints), new Dictionary<int, RedirectEndpointDef>());
            ModemPools = new LockObject<Dictionary<int, ModemPoolDef>>(nameof(ServiceCore) + "." + nameof(ModemPools), new Dictionary<int, ModemPoolDef>());
            Modems = new LockObject<Dictionary<int, ModemDef>>(nameof(ServiceCore) + "." + nameof(Modems), new Dictionary<int, ModemDef>());
            Params = new LockObject<Dictionary<int, ParamDef>>(nameof(ServiceCore) + "." + nameof(Params), new Dictionary<int, ParamDef>());
            GroupConnectionRedirectProperties = new LockObject<Dictionary<int, GroupConnectionPropertiesRedirect>>(nameof(ServiceCore) + "." + nameof(GroupConnectionRedirectProperties), new Dictionary<int, GroupConnectionPropertiesRedirect>());
            GroupConnectionTsProperties = new LockObject<Dictionary<int, GroupConnectionPropertiesTs>>(nameof(ServiceCore) + "." + nameof(GroupConnectionTsProperties), new Dictionary<int, GroupConnectionPropertiesTs>());
            GroupConnectionCallTextProperties = new LockObject<Dictionary<int, GroupConnectionPropertiesSmsText>>(nameof(ServiceCore) + "." + nameof(GroupConnectionCallTextProperties), new Dictionary<int, GroupConnectionPropertiesSmsText>());
            // Membership in this set becomes the isSubscriptionClass flag that
            // DataEventToCollections passes to OnRemoveObject and OnUpdateObject; for any other
            // class those two methods return at once.
            var classes = VspDataHelper.XpoClasses;
            SubscriptionClasses = new HashSet<DevExpress.Xpo.Metadata.XPClassInfo> { classes.DbEquip, classes.DbEquipProperty, classes.DbEquipSetting, classes.DbGroupConnection, classes.DbGroupConnectionProperty,
                classes.DbLoRaServer, classes.DbModem, classes.DbModemPool, classes.DbRedirectEndpoint, classes.DbSipAccount, classes.DbSystemNode, classes.DbSystemNodeProperty, classes.DbSystemProperty };
            // Each Work handler loops until its cancel flag is set. All three workers share one
            // Complete handler, so if any of them ends cancelled while no global stop is under
            // way, the whole service is stopped through VspGlobal.Stop.
            DatabaseWorker = new VspThread() { ThreadName = "TransportService.Database" };
            DatabaseWorker.Work += DatabaseWorker_Work;
            DatabaseWorker.Complete += SomeMainWorker_Complete;
            LicenseWorker = new VspThread() { ThreadName = "TransportService.License" };
            LicenseWorker.Work += LicenseWorker_Work;
            LicenseWorker.Complete += SomeMainWorker_Complete;
            TransportWorker = new VspThread() { ThreadName = "TransportService.Transport" };
            TransportWorker.Work += TransportWorker_Work;
            TransportWorker.Complete += SomeMainWorker_Complete;
        }

        /// <summary>
        /// Признак того, что объект был освобожден.
        /// </summary>
        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Событие освобождения объекта.
        /// </summary>
        public event EventHandler Disposed;

        /// <summary>
        /// Only marks the core disposed and raises Disposed, once; a second call does nothing. It
        /// neither cancels the workers nor closes the database, which is Stop's job.
        /// </summary>
        public void Dispose()
        {
            if (!IsDisposed)
            {
                IsDisposed = true;

                Disposed?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Закрытие подключения к базе данных.
        /// </summary>
        private void CloseDatabaseAndStopDependencies()
        {
            TransportService[] services;

            // The running services are copied to an array under the read ticket and disposed after
            // the ticket is released, so disposal iterates the copy, not the live collection.
            using (var ticket = Services.Read())
                services = ticket.Object.Values.ToArray();

            foreach (var service in services)
                service.Dispose();

            // Listen sockets are closed on every tear-down; ReloadData reopens them from the
            // database on the next successful connect.
            TransportTask.CloseAllListenSockets();

            Program.Log.Write(VspLogMessageType.Debug, "SERVICE: Stop Database...");

            // The session is released before the database it was created from in
            // DatabaseWorker_Work. Both references are nulled, so a second tear-down, for example
            // Stop after the database worker already closed everything, finds nothing left to
            // dispose.
            if (DatabaseSession != null)
            {
                DatabaseSession.Dispose();
                DatabaseSession = null;
            }

            // The database is cleared under a write ticket, the same kind DatabaseWorker_Work
            // takes when it assigns a new database to this LockObject.
            using (var ticket = Database.Write())
                if (ticket.Object != null)
                {
                    ticket.Object.Dispose();
                    ticket.Object = null;
                }

            Program.Log.Write(VspLogMessageType.Debug, "SERVICE: DB CLOSED");
        }

        /// <summary>
        /// Запуск службы.
        /// </summary>
        internal void Start()
        {
            // The database worker starts first so that SystemNode and the caches begin loading
            // before the license and transport loops run. Start does not wait for any of them to
            // connect.
            DatabaseWorker.Run();
            LicenseWorker.Run();

            TransportWorker.Run();
        }

        /// <summary>
        /// Остановка службы.
        /// </summary>
        internal void Stop()
        {
            // Each worker is cancelled with 1000 as the first argument. The second argument is
            // true only while no global stop has been requested. The database is closed after all
            // three workers were asked to stop, and the transport task is stopped last, after its
            // listen sockets were closed during the tear-down.
            DatabaseWorker.Cancel(1000, !VspGlobal.StoppingToken.IsCancellationRequested);
            LicenseWorker.Cancel(1000, !VspGlobal.StoppingToken.IsCancellationRequested);

            TransportWorker.Cancel(1000, !VspGlobal.StoppingToken.IsCancellationRequested);

            CloseDatabaseAndStopDependencies();

            TransportTask.Stop();
        }

        /// <summary>
        /// Событие завершения выполняемой задачи.
        /// </summary>
        private void SomeMainWorker_Complete(object sender, VspThreadCompleteEventArgs e)
        {
            // A worker that finished cancelled while the global stopping token is still clear
            // calls VspGlobal.Stop. This way the database worker cancelling itself after a
            // critical error ends the service. During a global stop, this handler does nothing.
            if (e.IsCanceled && !VspGlobal.StoppingToken.IsCancellationRequested)
                VspGlobal.Stop();
        }

        /// <summary>
        /// Событие выполняемой задачи.
        /// </summary>
        private void TransportWorker_Work(object sender, VspThreadWorkEventArgs e)
        {
            // Each pass runs one TransportTask.Process round. It then sleeps up to 50 ms, or less
            // when TransportEvent is set, and repeats until cancelled.
            while (!e.Cancel)
            {
                try
                {
                    /* MAIN PROCESS */
                    TransportTask.Process(e);
                }
                catch (Exception err)
                {
                    // Errors raised after cancellation are not logged. In every case the transport
                    // task is stopped, and the loop goes on to call Process again on the next pass
                    // instead of ending the thread.
                    if (!e.Cancel)
                        //если в процессе работы произошла ошибка
                        Program.Log.Write(VspLogMessageType.Error, "SERVICE : TRANSPORT ERROR", err);

                    TransportTask.Stop();
                }
                finally
                {
                    // Wait returns true only when the event was set, and it is then reset so the
                    // next pass waits again. When the cancellation token fires, Wait throws
                    // OperationCanceledException, which leaves the loop and the Work handler.
                    if (!e.Cancel)
                    {
                        //ждем следующей проверки
                        if (TransportEvent.Wait(50, e.CancellationToken))
                            TransportEvent.Reset();

                    }
                }
            }
        }

        /// <summary>
        /// Событие выполняемой задачи.
        /// </summary>
        private void LicenseWorker_Work(object sender, VspThreadWorkEventArgs e)
        {
            // A check runs when counter reaches checkSyncs. Both start at 0, so the first check
            // happens on the first pass. With a 500 ms sleep per pass and checkSyncs drawn from 60
            // to 119, later checks are about 30 to 59.5 seconds apart.
            int delay = 500;
            int counter = 0;
            int checkSyncs = 0;
            Random random = new Random();
            uint? lifePointLicenseFileTask = null;
            // Twelve hours: 43,200 seconds times 1000 gives 43,200,000 ms, well inside the uint
            // range.
            uint licenseFileReadIntervalMs = (uint)TimeSpan.FromHours(12).TotalSeconds * 1000u;

            while (!e.Cancel)
            {
                if (counter >= checkSyncs)
                {
                    counter = 0;
                    // Random.Next excludes its upper bound, so 119 is the largest possible pass
                    // count before the next check.
                    checkSyncs = random.Next(60, 120);

                    try
                    {
                        // Each license check opens its own short-lived database and unit of work
                        // from the configured data source. It does not use the database worker's
                        // connection, so it does not depend on that worker having an open
                        // database.
                        using (var dataBase = new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource), AutoCreateOption.SchemaAlreadyExists)))
                        using (var session = dataBase.CreateUnitOfWork(false))
                        {
                            bool forceReadLicenseFile = false;

                            // The tick stamp is null on the first check, so the license file is
                            // read online at once. After that, forceReadLicenseFile is true at
                            // most once per 43,200,000 ms, measured with GetTickCountDiff between
                            // tick counts.
                            if (lifePointLicenseFileTask == null || VspCommonHelper.GetTickCountDiff(lifePointLicenseFileTask.Value) >= licenseFileReadIntervalMs)
                            {
                                lifePointLicenseFileTask = VspCommonHelper.GetTickCount();
                                forceReadLicenseFile = true;
                            }

                            // First throws when the Db.Version row is missing, and new Version
                            // throws on a malformed string. Either error lands in the outer catch,
                            // which logs it and waits for the next check.
                            string dbVersionStr = session.Query<DbSystemProperty>().First(c => c.Name == "Db.Version").Value;
                            Version dbVersion = new Version(dbVersionStr);
                            // Usage data is loaded for the database version just read. A null
                            // result still lets the license be updated, but it skips instance
                            // registration below.
                            VspLicenseUsing licenseUsing = VspLicenseUsing.LoadUsing(session, dbVersion);

                            // forceReadLicenseFile doubles as UpdateLicense's
                            // allowUpdateLicenseFileOnline, so online activation runs on the same
                            // 12-hour schedule. forceRewrite is false, which lets UpdateLicense
                            // fall back to a recently cached license.
                            UpdateLicense(e, dataBase, licenseUsing, false, forceReadLicenseFile);

                            if (forceReadLicenseFile && licenseUsing != null)
                            {
                                try
                                {
                                    // The model combines platform, product, OS and database
                                    // details. The usage data and then the current license copy
                                    // their own fields into it. Guid.ParseExact with format "D"
                                    // accepts only the hyphenated 36-character form; any other
                                    // Db.Ident text throws and is handled by the catch below, so
                                    // registration is skipped for this pass.
                                    SpInstanceModel instanceInfo = new SpInstanceModel()
                                    {
                                        AppType = AppTypeEnum.Transport,
                                        InstanceId = VspGlobal.RegistrySettings.InstanceId.Value,
                                        ProductBit = Environment.Is64BitProcess ? PlatformTypeEnum.Bit64 : PlatformTypeEnum.Bit32,
                                        ProductVersion = VspGlobal.ProductVersion.ToString(),
                                        InstanceComponents = VspGlobal.RegistrySettings.InstallComponents,
                                        OsBit = Environment.Is64BitOperatingSystem ? PlatformTypeEnum.Bit64 : PlatformTypeEnum.Bit32,
                                        OsType = VspMachineId.Collect().OsType,
                                        OsVersion = Environment.OSVersion.Version.ToString(),
                                        OsVersionString = Environment.OSVersion.VersionString,
                                        MachineName = Environment.MachineName,
                                        DatabaseVersion = dbVersionStr,
                                        DatabaseIdent = Guid.ParseExact(session.Query<DbSystemProperty>().First(c => c.Name == "Db.Ident").Value, "D"),
                                    };

                                    licenseUsing.CopyToModel(instanceInfo);

                                    // The license is read under a read ticket and may be null
                                    // before any has been set. Only a non-null license adds its
                                    // fields to the model.
                                    using (var tickeTask1 = LicenseBag.Read())
                                    {
                                        if (tickeTask1.Object?.License != null)
                                            tickeTask1.Object.License.CopyToModel(instanceInfo);
                                    }

                                    // Registration gets 5000 as its timeout argument and the
                                    // worker's token. Failures other than cancellation are dropped
                                    // without logging.
                                    SplHelper.RegInstance(instanceInfo, 5000, e.CancellationToken);
                                }
                                catch (Exception err)
                                {
                                    // IsCancelException decides whether an error comes from
                                    // cancellation. Those errors are rethrown out of the loop so
                                    // the worker ends.
                                    if (VspCommonHelper.IsCancelException(err, e))
                                        throw;
                                }
                            }
                        }
                    }
                    catch (Exception err)
                    {
                        if (VspCommonHelper.IsCancelException(err, e))
                            throw;

                        // The error is logged without the exception object, and the loop continues
                        // to the next scheduled check.
                        Program.Log.Write(VspLogMessageType.Error, "SERVICE : LICENSE ERROR");
                    }
                }

                // The counter advances only together with a 500 ms sleep, so each pass adds half a
                // second to the interval between checks.
                if (!e.Cancel)
                {
                    e.Thread.Sleep(delay);

                    counter++;
                }
            }
        }

        /// <summary>
        /// Обновление сведений о лицензии для всего множества экземпляров.
        /// </summary>
        private void UpdateLicense(ICancel e, VspDatabase dataBase, VspLicenseUsing licenseUsing, bool forceRewrite, bool allowUpdateLicenseFileOnline)
        {
            // There are three outcomes. With no confirmed node or no license node configured, the
            // license is an empty VspLicense. When this node holds the license, it is read from
            // the store and a fresh token is issued and persisted. When another node holds it, it
            // is fetched over HTTP from that node's transport service.
            try
            {
                using (var session = dataBase.CreateUnitOfWork(false))
                {
                    VspLicense licenseResult = new VspLicense();

                    // CheckDb with false validates the database for this node. A null result makes
                    // the cached license an empty VspLicense and adds no token.
                    var systemNode = ServiceHelper.CheckDb(session, false);
                    if (systemNode == null)
                    {
                        SetLicense(licenseResult, null);
                        return;
                    }

                    var commonProperties = CommonProperties.FromDb(session);
                    // A LicenseSystemNode of 0 means no node is designated to hold the license,
                    // which is handled like an unconfirmed node.
                    if (commonProperties.LicenseSystemNode == 0)
                    {
                        SetLicense(licenseResult, null);
                        return;
                    }

                    if (systemNode.Id == commonProperties.LicenseSystemNode)
                    {
                        /* лицензия хранится у текущего экземпляра */
                        /* компиляция описателя машины */
                        VspMachineId machineId = VspMachineId.Collect();
                        // The collected machine descriptor is published to MachineIdBag before it
                        // is written to the database, so it is set even if the database write
                        // below throws.
                        using (var tickeTask1 = MachineIdBag.Write())
                        {
                            tickeTask1.Object = machineId;
                        }

                        /* запись описателя машины в базу данных */
                        var machineIdDbProperty = session.Query<DbSystemProperty>().FirstOrDefault(c => c.Name == "Machine.Id");
                        // The Machine.Id row is inserted when missing, and otherwise rewritten
                        // only when its XML text differs. An unchanged machine therefore causes no
                        // commit here.
                        if (machineIdDbProperty == null)
                        {
                            machineIdDbProperty = new DbSystemProperty(session);
                            machineIdDbProperty.Name = "Machine.Id";
                            machineIdDbProperty.Value = machineId.ToXml().ToString();
                            session.CommitChanges();
                        }
                        else if (machineIdDbProperty.Value != machineId.ToXml().ToString())
                        {
                            machineIdDbProperty.Value = machineId.ToXml().ToString();
                            session.CommitChanges();
                        }

                        // Online activation is given the XML that is now stored, which equals the
                        // freshly collected descriptor.
                        if (allowUpdateLicenseFileOnline)
                            UpdateLicenseFileOnline(session, machineIdDbProperty.Value);

                        try
                        {
                            /* чтение свойств лицензии */
                            licenseResult = VspLicense.LoadFromStore(session, licenseUsing, true, e.CancellationToken);
                        }
                        catch (Exception err)
                        {
                            // A failed store read other than cancellation is logged and replaced
                            // by an error license, so the check below sees an error result rather
                            // than the exception.
                            if (VspCommonHelper.IsCancelException(err))
                                throw;

                            Program.Log.Write(VspLogMessageType.Error, "Не удалось прочитать сведения о лицензии.", err, false);

                            licenseResult = VspLicense.MakeError(null, "Не удалось прочитать сведения о лицензии");
                        }

                        /* генерация токена */
                        string licenseToken = RandomNumberGenerator.GetInt32(1024 * 1024 * 1024 - 1, int.MaxValue).ToString();

                        /* лицензия не прочитана - использование ранее полученной лицензии */
                        if (licenseResult == null || (licenseResult.StoreType != LicenseStorageTypeEnum.SystemData && licenseResult.StoreType != LicenseStorageTypeEnum.SystemFile))
                        {
                            /* информация о лицензии не получена, действия */
                            if (licenseResult == null)
                                Program.Log.Write(VspLogMessageType.Debug, "Не удалось прочитать сведения о лицензии.");
                            else
                                Program.Log.Write(VspLogMessageType.Debug, $"Не удалось прочитать сведения о лицензии ({licenseResult.ExistAnyDongle}, {licenseResult.ExistLogin}, {licenseResult.ExistSp3Level}, {licenseResult.ExistSp4Level}).", licenseResult.StateMessage);

                            // Only results stored as SystemData or SystemFile count as read.
                            // Anything else, including null, is logged and, unless the caller
                            // forces a rewrite, may be replaced by the cached license.
                            if (!forceRewrite)
                            {
                                using (var tickeTask1 = LicenseBag.Read())
                                if (tickeTask1.Object?.LastChangedTime != null && tickeTask1.Object.License?.StoreType == LicenseStorageTypeEnum.SystemData)
                                {
                                    // The cached license is reused only if it is stored as
                                    // SystemData and its reference changed at most 1,800,000 ms
                                    // (30 minutes) ago. Setting the same reference again keeps
                                    // LastChangedTime, so reuse does not extend the window: a
                                    // license cached at minute 0 is still reused at minute 25 but
                                    // not at minute 31.
                                    if (VspCommonHelper.GetTickCountDiff(tickeTask1.Object.LastChangedTime.Value) <= 1800000u)
                                        licenseResult = tickeTask1.Object.License;
                                }
                            }
                        }

                        /* копирование токена */
                        SetLicense(licenseResult, licenseToken);
                        // Only the encrypted form of the token is written to License.Token. The
                        // plain token stays in LicenseBag.Tokens, which keeps the last three
                        // issued.
                        string tokenCrypto = CryptHelper.CryptStringToStringUTF8(licenseToken, false);

                        /* сохранение описателя токена */
                        var licenseTokenDbProperty = session.Query<DbSystemProperty>().FirstOrDefault(c => c.Name == "License.Token");
                        // Missing License.Token and License.SubscriptionEndTime rows are created
                        // here. Both values are saved and then committed together by the final
                        // CommitChanges below.
                        if (licenseTokenDbProperty == null)
                        {
                            licenseTokenDbProperty = new DbSystemProperty(session);
                            licenseTokenDbProperty.Name = "License.Token";
                        }
                        licenseTokenDbProperty.Value = tokenCrypto;
                        licenseTokenDbProperty.Save();

                        /* сохранение даты, до наступления которой можно вести подписку */
                        var licenseTimeEndOfSubscription = session.Query<DbSystemProperty>().FirstOrDefault(c => c.Name == "License.SubscriptionEndTime");
                        if (licenseTimeEndOfSubscription == null)
                        {
                            licenseTimeEndOfSubscription = new DbSystemProperty(session);
                            licenseTimeEndOfSubscription.Name = "License.SubscriptionEndTime";
                        }
                        // The subscription end is obtained by copying the license into a throwaway
                        // SpInstanceModel. With no license or no end time, an empty string is
                        // stored. Otherwise the time is written as two-digit day, month, hour,
                        // minute and second and a four-digit year, using invariant culture.
                        var instanceInfo = new SpInstanceModel();
                        if (licenseResult != null)
                            licenseResult.CopyToModel(instanceInfo);
                        licenseTimeEndOfSubscription.Value = instanceInfo.TimeEndOfSubscription.HasValue
                                                           ? instanceInfo.TimeEndOfSubscription.Value.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture)
                                                           : string.Empty;
                        licenseTimeEndOfSubscription.Save();

                        session.CommitChanges();
                    }
                    else
                    {
                        /* лицензия хранится в другом экземпляре */
                        var licenseSystemNode = session.GetObjectByKey<DbSystemNode>(commonProperties.LicenseSystemNode, true);
                        // When the designated license node no longer exists, the cached license
                        // becomes the empty VspLicense created at the start.
                        if (licenseSystemNode == null)
                        {
                            /* экземпляр, в котором хранится лицензия не найден */
                            SetLicense(licenseResult, null);
                            return;
                        }

                        SystemNodeDef licenseSystemNodeDef = SystemNodeDef.FromDb(licenseSystemNode);
                        // The stored token is read from this shared database and passed to
                        // LoadFromService together with both endpoints.
                        string tokenCrypto = VspLicense.LoadToken(session);

                        // The address is built from the license node's internal address and
                        // transport service port, always with the http scheme.
                        Uri uri = new Uri($"{"http"}://{licenseSystemNodeDef.InternalAddress}:{licenseSystemNodeDef.TransportServicePort}");

                        /* запрос на сервер из другого экземпляра */
                        VspMessageEndPoint localEndPoint = new VspMessageEndPoint(VspMessageEndPointTypeEnum.TransportService, systemNode.Id);
                        // Both endpoints use the transport service type, one with this node's id
                        // and one with the license node's id.
                        VspMessageEndPoint serverEndPoint = new VspMessageEndPoint(VspMessageEndPointTypeEnum.TransportService, licenseSystemNodeDef.Id);

                        using (VspServiceClientCallback client = new VspServiceClientCallback())
                        {
                            // The client is opened with a 60-second timeout argument and the
                            // caller's token. It is disposed as soon as the license has been
                            // fetched.
                            client.Open(uri, e.CancellationToken, TimeSpan.FromSeconds(60));

                            licenseResult = VspLicense.LoadFromService(client, localEndPoint, serverEndPoint, tokenCrypto, e.CancellationToken);
                        }

                        // No token is stored here, because in this method only the branch for the
                        // node holding the license issues tokens.
                        SetLicense(licenseResult, null);
                    }
                }
            }
            catch (Exception err)
            {
                // On a failure outside cancellation, the cached license becomes an error license.
                // When cancelled, the exception is swallowed and the cached license is left
                // unchanged.
                if (!e.Cancel)
                {
                    /* ошибка выполнения */
                    Program.Log.Write(VspLogMessageType.Error, "SERVICE : Не удалось обновить сведения о лицензии.", err, false);

                    SetLicense(VspLicense.MakeError(null, null), null);
                }
            }
        }

        /// <summary>
        /// Stores the license and, when given, a token in LicenseBag under one write ticket.
        /// LastChangedTime moves only when a different object is stored, so storing the same
        /// reference again keeps its age. Tokens are kept newest first and capped at three: with
        /// [A, B, C] and a new D the list becomes [D, A, B, C], and RemoveRange(3, 1) trims it to
        /// [D, A, B]. A null or blank token leaves the list as it is.
        /// </summary>
        private void SetLicense(VspLicense result, string licenseToken)
        {
            using (var ticeketTask1 = LicenseBag.Write())
            {
                if (!ReferenceEquals(ticeketTask1.Object.License, result))
                {
                    ticeketTask1.Object.LastChangedTime = VspCommonHelper.GetTickCount();
                }
                ticeketTask1.Object.License = result;
                if (!StringHelper.IsNullOrWhiteSpace(licenseToken))
                {
                    ticeketTask1.Object.Tokens.Insert(0, licenseToken);
                    if (ticeketTask1.Object.Tokens.Count > 3)
                        ticeketTask1.Object.Tokens.RemoveRange(3, ticeketTask1.Object.Tokens.Count - 3);
                }
            }
        }

        /// <summary>
        /// Обновление активации лицензии.
        /// </summary>
        private static void UpdateLicenseFileOnline(UnitOfWork dbSession, string machineId)
        {
            // Sends one activation request to the license service and stores its answer as the
            // License.File property. UpdateLicense calls it only on the node that holds the
            // license.
            try
            {
                DbSystemProperty licenceFile = dbSession.Query<DbSystemProperty>().FirstOrDefault(c => c.Name == "License.File");

                SpActivateRequestModel requestModel = null;

                // An activation code in the OBVATO_ACTIVATECODE environment variable takes
                // priority over the stored license file. The stored file is still sent along with
                // the code.
                if (VspGlobal.TryGetEnvironmentVariable("OBVATO_ACTIVATECODE", out string activateCode))
                {
                    Program.Log.Write(VspLogMessageType.Debug, "UpdateLicense. Код активации задан.");

                    // When the variable is set but TryParseActivateCode fails, requestModel stays
                    // null even if a license file is stored. The stored file is then not sent on
                    // its own, and the method logs and returns.
                    if (VspCommonHelper.TryParseActivateCode(activateCode, out Guid ActivateCode))
                    {
                        requestModel = new SpActivateRequestModel()
                        {
                            Type = ActivateRequestTypeEnum.ByKey,
                            MachineId = machineId,
                            ActivateCode = ActivateCode,
                            LicenseFile = licenceFile?.Value,
                        };
                    }
                    else
                    {
                        Program.Log.Write(VspLogMessageType.Debug, "UpdateLicense. Не удалось разобрать код активации.");
                    }
                }
                else if (licenceFile != null)
                {
                    requestModel = new SpActivateRequestModel()
                    {
                        Type = ActivateRequestTypeEnum.ByFile,
                        MachineId = machineId,
                        LicenseFile = licenceFile.Value,
                    };
                }

                if (requestModel == null)
                {
                    Program.Log.Write(VspLogMessageType.Debug, "UpdateLicense. Не задан код активации.");
                    return;
                }

                // The call uses 60000 as its timeout argument and CancellationToken.None, so
                // cancelling the worker does not interrupt a request in flight.
                SpActivateResponseModel responseModel = SplHelper.ActivateLicense(requestModel, 60000, CancellationToken.None);

                if (responseModel != null)
                {
                    // A response without a license deletes the stored License.File, so a rejection
                    // by the service removes local activation. A null response means the service
                    // was not reached, and the stored file is left untouched.
                    if (responseModel.License == null)
                    {
                        Program.Log.Write(VspLogMessageType.Debug, "UpdateLicense. Cервер лицензии вернул ошибку: " + (responseModel?.ErrorMessage ?? "Неизвестная ошибка"));

                        if (licenceFile != null)
                        {
                            licenceFile.Delete();
                            dbSession.CommitChanges();
                            Program.Log.Write(VspLogMessageType.Debug, "UpdateLicense. Активация удалена.");
                        }
                    }
                    else
                    {
                        // A returned license is stored, creating the row if needed, and committed
                        // at once, before UpdateLicense goes on to read the store.
                        if (licenceFile == null)
                        {
                            licenceFile = new DbSystemProperty(dbSession) { Name = "License.File" };
                            licenceFile.Value = responseModel.License;
                            dbSession.CommitChanges();
                            Program.Log.Write(VspLogMessageType.Debug, "UpdateLicense. Активация выполнена успешно.");
                        }
                        else
                        {
                            licenceFile.Value = responseModel.License;
                            dbSession.CommitChanges();
                            Program.Log.Write(VspLogMessageType.Debug, "UpdateLicense. Активация обновлена.");
                        }
                    }
                }
                else
                {
                    Program.Log.Write(VspLogMessageType.Debug, "UpdateLicense. Не удалось подключиться к серверу лицензий.");
                }
            }
            catch (Exception err)
            {
                // Errors other than cancellation are swallowed without logging, and UpdateLicense
                // goes on to read the license from the store.
                if (VspCommonHelper.IsCancelException(err))
                    throw;
            }
        }

        /// <summary>
        /// Активация серийной лицензии.
        /// </summary>
        internal ErrorEnum ActivateLicense(string license, VspMachineId machineId)
        {
            // Stores a license text on this node, then rereads the license at once. It returns
            // LicenseNotFound when the node is not confirmed or no license node is set,
            // LicenseComputerMissMatch when another node holds the license, and
            // LicenseServerException for any other failure. Cancellation is rethrown.
            try
            {
                using (var dataBase = new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource), AutoCreateOption.SchemaAlreadyExists)))
                using (var session = dataBase.CreateUnitOfWork(false))
                {
                    var systemNode = ServiceHelper.CheckDb(session, false);
                    if (systemNode == null)
                        return ErrorEnum.LicenseNotFound;

                    var commonProperties = CommonProperties.FromDb(session);
                    if (commonProperties.LicenseSystemNode == 0)
                        return ErrorEnum.LicenseNotFound;

                    if (systemNode.Id != commonProperties.LicenseSystemNode)
                        return ErrorEnum.LicenseComputerMissMatch;

                    {
                        // License.File is written, creating the row when missing, and committed
                        // before the license is reloaded below, so the reload sees the new text.
                        var licenceFile = session.Query<DbSystemProperty>().FirstOrDefault(c => c.Name == "License.File");
                        if (licenceFile == null)
                        {
                            licenceFile = new DbSystemProperty(session) { Name = "License.File" };
                        }
                        licenceFile.Value = license;
                        session.CommitChanges();
                    }

                    VspLicenseUsing licenseUsing = VspLicenseUsing.LoadUsing(session, new Version(session.Query<DbSystemProperty>().First(c => c.Name == "Db.Version").Value));
                    // VspThreadWorkEventArgs(null) supplies the cancel argument for a call made
                    // outside any worker loop. forceRewrite true prevents falling back to the
                    // cached license, and online activation is skipped.
                    UpdateLicense(new VspThreadWorkEventArgs(null), dataBase, licenseUsing, true, false);

                    return ErrorEnum.Ok;
                }
            }
            catch (Exception err)
            {
                if (VspCommonHelper.IsCancelException(err))
                    throw;

                return ErrorEnum.LicenseServerException;
            }
        }

        internal ErrorEnum RemoveLicense()
        {
            // Same checks and results as ActivateLicense, but it deletes License.File when present
            // and then rereads the license, so the cached state reflects the removal right away.
            try
            {
                using (var dataBase = new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource), AutoCreateOption.SchemaAlreadyExists)))
                using (var session = dataBase.CreateUnitOfWork(false))
                {
                    var systemNode = ServiceHelper.CheckDb(session, false);
                    if (systemNode == null)
                        return ErrorEnum.LicenseNotFound;

                    var commonProperties = CommonProperties.FromDb(session);
                    if (commonProperties.LicenseSystemNode == 0)
                        return ErrorEnum.LicenseNotFound;

                    if (systemNode.Id != commonProperties.LicenseSystemNode)
                        return ErrorEnum.LicenseComputerMissMatch;

                    var licenceFile = session.Query<DbSystemProperty>().FirstOrDefault(c => c.Name == "License.File");
                    if (licenceFile != null)
                    {
                        licenceFile.Delete();
                        session.CommitChanges();
                    }

                    VspLicenseUsing licenseUsing = VspLicenseUsing.LoadUsing(session, new Version(session.Query<DbSystemProperty>().First(c => c.Name == "Db.Version").Value));
                    // forceRewrite true keeps the previously cached license from being reused
                    // after the file has been removed.
                    UpdateLicense(new VspThreadWorkEventArgs(null), dataBase, licenseUsing, true, false);

                    return ErrorEnum.Ok;
                }
            }
            catch (Exception err)
            {
                if (VspCommonHelper.IsCancelException(err))
                    throw;

                return ErrorEnum.LicenseServerException;
            }
        }

        /// <summary>
        /// Событие выполняемой задачи.
        /// </summary>
        private void DatabaseWorker_Work(object sender, VspThreadWorkEventArgs e)
        {
            // Each pass either opens the database and loads the caches, or runs one processing
            // step on the already open database, followed by a 500 ms sleep. Three tick stamps
            // pace the work: data event sync every 1000 ms, cache clearing every hour, and a
            // memory check every 3000 ms.
            int delay = 500;
            uint synchronizationOfPropertiesLast = VspCommonHelper.GetTickCount();
            uint synchronizationOfDatabaseLast = VspCommonHelper.GetTickCount();
            uint syncDataEventsLast = VspCommonHelper.GetTickCount();

            bool clearDatabase;
            while (!e.Cancel)
            {
                // Only the catch sets clearDatabase. The finally uses it to tear everything down,
                // so the next pass reconnects from scratch.
                clearDatabase = false;

                try
                {
                    if (!IsDatabaseOpened)
                    {
                        // The open sequence runs under the write ticket: create a thread-safe data
                        // layer and a session, validate this node, fill the caches, subscribe to
                        // data events, then run one processing step. IsDatabaseOpened turns true
                        // only after all of these succeed, so an error at any step makes a later
                        // pass start over.
                        using (var ticket = Database.Write(e.CancellationToken))
                        {
                            var connectionString = VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource);

                            // With no connection string configured nothing is opened. continue
                            // passes through the finally with clearDatabase false and skips the
                            // sleep below, going straight to the next pass.
                            if (StringHelper.IsNullOrWhiteSpace(connectionString))
                                continue;

                            ticket.Object = new VspDatabase(VspDataHelper.GetConnectionProvider(connectionString, AutoCreateOption.SchemaAlreadyExists), DataLayerTypeEnum.ThreadSafe);
                            DatabaseSession = ticket.Object.CreateSession(true);
                            //проверка данных из базы
                            SystemNode = ServiceHelper.CheckDb(DatabaseSession, true);
                            ReloadData(DatabaseSession);
                            // Subscribing after ReloadData means data events are applied on top of
                            // a complete initial load. This core is the subscriber whose
                            // DataEventToCollections receives them.
                            ticket.Object.SubscribeToDataEvents(DatabaseSession, this);

                            /* MAIN PROCESS */
                            DatabaseWorker_Process(in ticket, DatabaseSession, ref syncDataEventsLast);

                            IsDatabaseOpened = true;
                            Program.Log.Write(VspLogMessageType.Information, "SERVICE: DB CONNECTED");
                        }
                    }
                    else
                    {
                        // Once the database is open, later passes take only a read ticket on it.
                        using (var ticket = Database.Read(e.CancellationToken))
                        {
                            /* MAIN PROCESS */
                            DatabaseWorker_Process(in ticket, DatabaseSession, ref syncDataEventsLast);
                        }
                    }


                    // 3,600,000 ms is one hour, so while the database stays connected the shared
                    // cached table collection is cleared at most once per hour.
                    if (VspCommonHelper.GetTickCountDiff(synchronizationOfDatabaseLast) >= 3600000u)
                    {
                        synchronizationOfDatabaseLast = VspCommonHelper.GetTickCount();

                        Program.Log.Write(VspLogMessageType.Debug, "SERVICE: DB CACHE CLEARED");
                        CachedTableCollection.Default.Clear(false);
                    }

                    // Runs on every successful pass, after the processing step.
                    WatchDogClients(in e);
                }
                catch (Exception err)
                {
                    // Critical errors go to the application event log and cancel this worker,
                    // which can then stop the service through SomeMainWorker_Complete. Lock
                    // timeouts are logged as errors, and anything else only at debug level. Any
                    // error closes the database.
                    if (ServiceHelper.IsCritical(err))
                    {
                        ServiceEventHelper.WriteAppEventError(err.Message, err);
                        Program.Log.Write(VspLogMessageType.Error, err.Message, err);
                        ((VspThread)sender).CancelAsync();

                    }
                    else if (err is LockTimeOutException)
                    {
                        Program.Log.Write(VspLogMessageType.Error, err.Message, err);
                    }
                    else
                    {
                        Program.Log.Write(VspLogMessageType.Debug, err.Message);
                    }

                    clearDatabase = true;
                }
                finally
                {
                    if (clearDatabase)
                    {
                        // DB DISCONNECTED is logged only if the connection had been fully opened,
                        // so repeated failed open attempts do not log it.
                        if (IsDatabaseOpened)
                        {
                            Program.Log.Write(VspLogMessageType.Information, "SERVICE: DB DISCONNECTED");
                        }

                        IsDatabaseOpened = false;

                        // Tear-down also disposes the dependent services and closes listen
                        // sockets. The hourly timer is reset because the cache is cleared right
                        // here.
                        CloseDatabaseAndStopDependencies();

                        synchronizationOfDatabaseLast = VspCommonHelper.GetTickCount();

                        Program.Log.Write(VspLogMessageType.Debug, "SERVICE: DB CACHE CLEARED");
                        CachedTableCollection.Default.Clear(false);
                    }
                }

                if (!e.Cancel)
                {
                    //ждем следующей проверки
                    e.Thread.Sleep(delay);

                    // Every 3000 ms a full collection is forced when the managed heap reports at
                    // least 1,048,576 bytes (1 MiB).
                    if (VspCommonHelper.GetTickCountDiff(synchronizationOfPropertiesLast) >= 3000u)
                    {
                        //контроль мусора в памяти
                        synchronizationOfPropertiesLast = VspCommonHelper.GetTickCount();

                        if (GC.GetTotalMemory(false) >= 1024 * 1024)
                            GC.Collect();
                    }
                }
            }
        }

        /// <summary>
        /// One processing step. It records the database server's current time offset, warning when
        /// the time went backwards. Once at least 1000 ms have passed since the last sync, it asks
        /// the database object to sync data events. The ticket and session are passed by
        /// in-reference and are not replaced.
        /// </summary>
        private void DatabaseWorker_Process(in LockTicket<VspDatabase> ticket, in Session session, ref UInt32 syncDataEventsLast)
        {
            var serverTime = session.GetSystemTimeOffset();
            // Only the DateTime parts are compared. A backwards jump is logged as a warning, but
            // the new offset is still stored. On the first step after connecting, SystemTimeOffset
            // holds the value ReloadData read moments earlier.
            if (serverTime.DateTime < SystemTimeOffset.DateTime)
            {
                VspLog.Default?.Write(VspLogMessageType.Warning, $"DB UPDATE. Обнаружен перевод времени сервера базы данных назад." + $" {SystemTimeOffset.DateTime} -> {serverTime.DateTime}");
            }
            SystemTimeOffset = serverTime;

            if (VspCommonHelper.GetTickCountDiff(syncDataEventsLast) >= 1000u)
            {
                syncDataEventsLast = VspCommonHelper.GetTickCount();

                /* обновление коллекций из базы */
                ticket.Object.SyncDataEvents(null, true);
            }
        }

        /// <summary>
        /// Replaces each per-node cache with a fresh dictionary built from the database, and opens
        /// a listen socket for each working server group that has a port. It needs SystemNode to be
        /// set, and it reads the time offset through DatabaseSession rather than the parameter.
        /// Params is not filled here.
        /// </summary>
        private void ReloadData(Session session)
        {
            var systemNodeDataBase = session.GetObjectByKey<DbSystemNode>(SystemNode.Id);
            this.SystemNodeRedirectProperties = SystemNodePropertiesRedirect.FromDb(session, systemNodeDataBase);
            this.SystemNodeKeepAliveProperties = SystemNodePropertiesKeepAlive.FromDb(session, systemNodeDataBase);
            this.SystemNodeModemProperties = SystemNodePropertiesModem.FromDb(session, systemNodeDataBase);
            this.SystemTimeOffset = DatabaseSession.GetSystemTimeOffset();

            /* выбор дочерних экземпляров приборов */
            var Devices = session.Query<DbEquip>()
                                 .Where(c => c.GroupConnectionId != null && c.GroupConnectionId.SystemNodeId.Id == SystemNode.Id)
                                 .ToList();

            /* выбор групп подключений текущего экземпляра */
            var allGroupConnections = session.Query<DbGroupConnection>().Where(it => it.SystemNodeId.Id == SystemNode.Id).ToList();

            /* выбор групп TCP-сервера */
            var GroupConnectionsTcpServer = allGroupConnections.Where(it =>
                it.Type == (int)ConnectionTypeEnum.TCP_Server_Intelligent
                || it.Type == (int)ConnectionTypeEnum.TCP_Server_Simple
                || it.Type == (int)ConnectionTypeEnum.Web_Server_ModBus_TCP)
            .Where(it => !VspCommonHelper.IsNullOrDefaultValue(it.NetworkPort) && !((DbGroupConnectionPropertyEnum)it.Properties).HasFlag(DbGroupConnectionPropertyEnum.NonWorking))
            .ToList();

            // Equipment is tied to this node through its group connection, whereas SIP accounts,
            // LoRa servers, redirect endpoints, modem pools and modems are filtered by their own
            // SystemNodeId.
            var sipAccounts = session.Query<DbSipAccount>()
                .Where(it => it.SystemNodeId.Id == SystemNode.Id)
                .ToList();

            var loRaServers = session.Query<DbLoRaServer>()
                .Where(it => it.SystemNodeId.Id == SystemNode.Id)
                .ToList();

            var redirectEndpoints = session.Query<DbRedirectEndpoint>()
                .Where(it => it.SystemNodeId.Id == SystemNode.Id)
                .ToList();

            var modemPools = session.Query<DbModemPool>()
                .Where(it => it.SystemNodeId.Id == SystemNode.Id)
                .ToList();

            var modems = session.Query<DbModem>()
                .Where(it => it.SystemNodeId.Id == SystemNode.Id)
                .ToList();

            // Latest settings per equipment id. Equipment without an entry is built with null
            // settings.
            Dictionary<int, EquipSettingsInfo> equipSettings = EquipSettingsInfo.LoadEquipSettingsLast(session, Devices);

            /* заполнение описателей приборов */
            using (var ticket = Equips.Write())
            {
                // Assigning a new dictionary replaces the cache wholesale, so objects gone from
                // the database disappear from it. ToDictionary throws on a duplicate id.
                ticket.Object = Devices.ToDictionary(c => c.Id, c => EquipDef.FromDb(c, equipSettings.TryGetValue(c.Id, out var fromDb) ? fromDb : null));
            }

            /* заполнение текущих групп подключений */
            using (var ticket = GroupConnections.Write())
            {
                ticket.Object = allGroupConnections.ToDictionary(it => it.Id, it => GroupConnectionDef.FromDb(it));
            }

            // Only groups of type TCP_Server_Intelligent, TCP_Server_Simple or
            // Web_Server_ModBus_TCP with a set, non-default NetworkPort and without NonWorking get
            // a socket. UpdateGroupConnection uses the same three types and the same flag when it
            // moves sockets.
            foreach (var k in GroupConnectionsTcpServer)
            {
                TransportTask.OpenListenSocket(k.NetworkPort.Value, TransportTask);
            }

            using (var ticket = SipAccounts.Write())
            {
                ticket.Object = sipAccounts.ToDictionary(it => it.Id, it => SipAccountDef.FromDb(it));
            }

            using (var ticket = LoRaServers.Write())
            {
                ticket.Object = loRaServers.ToDictionary(it => it.Id, it => LoRaServerDef.FromDb(it));
            }

            using (var ticket = RedirectEndpoints.Write())
            {
                ticket.Object = redirectEndpoints.ToDictionary(it => it.Id, it => RedirectEndpointDef.FromDb(it));
            }

            using (var ticket = ModemPools.Write())
            {
                ticket.Object = modemPools.ToDictionary(c => c.Id, c => ModemPoolDef.FromDb(c));
            }

            using (var ticket = Modems.Write())
            {
                ticket.Object = modems.ToDictionary(c => c.Id, c => ModemDef.FromDb(c));
            }

            // Each group property set is built for all of this node's groups at once. Later
            // changes arrive one group at a time through the Update...Properties methods.
            using (var ticket = GroupConnectionRedirectProperties.Write())
            {
                ticket.Object = GroupConnectionPropertiesRedirect.FromDb(session, allGroupConnections);
            }

            using (var ticket = GroupConnectionTsProperties.Write())
            {
                ticket.Object = GroupConnectionPropertiesTs.FromDb(session, allGroupConnections);
            }

            using (var ticket = GroupConnectionCallTextProperties.Write())
            {
                ticket.Object = GroupConnectionPropertiesSmsText.FromDb(session, allGroupConnections);
            }
        }

        /// <summary>
        /// Событие генерируется при получении новых данных в БД.
        /// </summary>
        public void DataEventToCollections(object sender, DataEventToCollectionsEventArgs data)
        {
            // Applies one batch of database changes to the caches. Generic per-class handling
            // comes first. Then come node properties, groups and their properties, SIP accounts,
            // LoRa servers, redirect endpoints, modem pools, modems, equipment, and equipment
            // settings. Updated objects are reloaded from DatabaseSession by key, and a null
            // result is skipped.
            Program.Log.Write(VspLogMessageType.Trace, $"DB UPDATE. DataEventToCollections. Count: {data.Count}", data.ToString());

            /* обработка коллекции удаленных объектов */
            foreach (var objRemove in data.ObjectsToRemove)
            {
                // A class is processed when this session already holds objects of it in its
                // identity map or when it is a subscription class. OnRemoveObject then acts only
                // for subscription classes.
                var idMapCollection = SessionIdentityMap.GetMap(DatabaseSession, objRemove.Key) as System.Collections.ICollection;
                var isSubscriptionClass = this.SubscriptionClasses.Contains(objRemove.Key);

                if ((idMapCollection != null && idMapCollection.Count > 0) || isSubscriptionClass)
                {
                    foreach (var item in objRemove.Value)
                    {
                        this.OnRemoveObject(isSubscriptionClass, objRemove.Key, item.Key, item.Value);
                    }
                }
            }

            /* обработка коллекции измененных объектов */
            foreach (var objUpdate in data.ObjectsToUpdate)
            {
                var idMapCollection = SessionIdentityMap.GetMap(DatabaseSession, objUpdate.Key) as System.Collections.ICollection;
                var isSubscriptionClass = this.SubscriptionClasses.Contains(objUpdate.Key);

                if ((idMapCollection != null && idMapCollection.Count > 0) || isSubscriptionClass)
                {
                    List<int> idsFind = objUpdate.Value.Keys.ToList();
                    // The listed ids are reloaded in one call. Each loaded object's id is read
                    // back and used to find its changed properties in the event, and objects that
                    // no longer load are skipped.
                    var objsFind = DatabaseSession.GetObjectsByKey(objUpdate.Key, idsFind, true).Cast<object>().ToList();
                    for (int i = 0; i < objsFind.Count; i++)
                    {
                        if (objsFind[i] != null)
                        {
                            var obId = (int)objUpdate.Key.GetId(objsFind[i]);
                            this.OnUpdateObject(isSubscriptionClass, objUpdate.Key, obId, new DataEventObjectInfo(objsFind[i], objUpdate.Value[obId].Properties));
                        }
                    }
                }
            }


            // Node property rows whose SystemNodeId equals this node and whose Name contains
            // Redirect, KeepAlive or Modem anywhere trigger a reload. Ids are compared as text: a
            // row with SystemNodeId "7" matches SystemNode.Id 7 formatted as "7".
            var prefixs = new[] { "Redirect", "KeepAlive", "Modem" };

            data.ObjectsToUpdate.TryGetValue(VspDataHelper.XpoClasses.DbSystemNodeProperty, out var updateDbSystemNodeProperty);
            data.ObjectsToRemove.TryGetValue(VspDataHelper.XpoClasses.DbSystemNodeProperty, out var removeDbSystemNodeProperty);

            if (updateDbSystemNodeProperty?.Any(c => c.Value.Properties.Any(c => c.Key == "SystemNodeId" && c.Value == SystemNode.Id.ToString())
                                                  && c.Value.Properties.Any(c => c.Key == "Name" && c.Value != null && prefixs.Any(p => c.Value.Contains(p)))) == true
             || removeDbSystemNodeProperty?.Any(c => c.Value.Properties.Any(c => c.Key == "SystemNodeId" && c.Value == SystemNode.Id.ToString())
                                                  && c.Value.Properties.Any(c => c.Key == "Name" && c.Value != null && prefixs.Any(p => c.Value.Contains(p)))) == true)
            {
                Program.Log.Write(VspLogMessageType.Debug, "DB UPDATE. SystemNode Properties");

                // The node row is fetched by SystemNode.Id, and all three property sets are
                // rebuilt together, even if only one prefix changed.
                var systemNode = DatabaseSession.GetObjectByKey<DbSystemNode>(SystemNode.Id);
                this.SystemNodeRedirectProperties = SystemNodePropertiesRedirect.FromDb(DatabaseSession, systemNode);
                this.SystemNodeKeepAliveProperties = SystemNodePropertiesKeepAlive.FromDb(DatabaseSession, systemNode);
                this.SystemNodeModemProperties = SystemNodePropertiesModem.FromDb(DatabaseSession, systemNode);
            }

            /* обработка коллекции измененных объектов */
            if (data.ObjectsToUpdate.TryGetValue(VspDataHelper.XpoClasses.DbGroupConnection, out updateDbSystemNodeProperty))
            {
                // A group whose SystemNodeId now points to another node is dropped as if removed,
                // which closes its socket and removes its equipment. Groups still on this node are
                // rebuilt through UpdateGroupConnection.
                var result = DatabaseSession.GetObjectsByKey(VspDataHelper.XpoClasses.DbGroupConnection, updateDbSystemNodeProperty.Keys, true)
                   .Cast<DbGroupConnection>()
                   .Where(it => it != null)
                   .ToArray();

                foreach (var it in result)
                {
                    if (it.SystemNodeId.Id == SystemNode.Id)
                        this.UpdateGroupConnection(DatabaseSession, it);
                    else
                        this.RemoveGroupConnection(it.Id);
                }
            }

            /* обработка коллекции удаленных объектов */
            if (data.ObjectsToRemove.TryGetValue(VspDataHelper.XpoClasses.DbGroupConnection, out removeDbSystemNodeProperty))
            {
                // RemoveGroupConnection ignores ids that are not cached, so removals of other
                // nodes' groups change nothing.
                foreach (var it in removeDbSystemNodeProperty.Keys)
                    this.RemoveGroupConnection(it);
            }

            /* просмотр измененных описаний групп подключений или приборов */
            if (data.Source == DataEventSourceEnum.External)
            {
                HashSet<int> redirectProperties = new HashSet<int>();
                HashSet<int> tsProperties = new HashSet<int>();
                HashSet<int> smsProperties = new HashSet<int>();

                // The group cache is only read here. Reloading the property objects happens after
                // its ticket is released.
                using (var ticket = GroupConnections.Read())
                {
                    /* измененные описания групп подключений */
                    if (data.ObjectsToUpdate.TryGetValue(VspDataHelper.XpoClasses.DbGroupConnectionProperty, out updateDbSystemNodeProperty))
                    {
                        redirectProperties.AddRange(this.GetGroupConnectionIdFromGroupConnectionProperties(updateDbSystemNodeProperty.Values, ticket.Object.Keys, "Redirect"));
                        tsProperties.AddRange(this.GetGroupConnectionIdFromGroupConnectionProperties(updateDbSystemNodeProperty.Values, ticket.Object.Keys, "Ts"));
                        smsProperties.AddRange(this.GetGroupConnectionIdFromGroupConnectionProperties(updateDbSystemNodeProperty.Values, ticket.Object.Keys, "Sms"));
                    }
                    /* удаленные описания групп подключений */
                    if (data.ObjectsToRemove.TryGetValue(VspDataHelper.XpoClasses.DbGroupConnectionProperty, out removeDbSystemNodeProperty))
                    {
                        redirectProperties.AddRange(this.GetGroupConnectionIdFromGroupConnectionProperties(removeDbSystemNodeProperty.Values, ticket.Object.Keys, "Redirect"));
                        tsProperties.AddRange(this.GetGroupConnectionIdFromGroupConnectionProperties(removeDbSystemNodeProperty.Values, ticket.Object.Keys, "Ts"));
                        smsProperties.AddRange(this.GetGroupConnectionIdFromGroupConnectionProperties(removeDbSystemNodeProperty.Values, ticket.Object.Keys, "Sms"));
                    }
                }

                // Each affected group is reloaded and its whole redirect property set rebuilt, so
                // a change to one name with that prefix refreshes every redirect property of the
                // group. The Ts and Sms blocks below work the same way.
                if (redirectProperties.Count > 0)
                {
                    var result = DatabaseSession.GetObjectsByKey(VspDataHelper.XpoClasses.DbGroupConnection, redirectProperties.ToArray(), true)
                       .Cast<DbGroupConnection>()
                       .Where(it => it != null)
                       .ToArray();

                    foreach (var item in result)
                    {
                        var property = GroupConnectionPropertiesRedirect.FromDb(DatabaseSession, item);
                        this.UpdateGroupConnectionRedirectProperties(item.Id, property);
                    }
                }

                if (tsProperties.Count > 0)
                {
                    var result = DatabaseSession.GetObjectsByKey(VspDataHelper.XpoClasses.DbGroupConnection, tsProperties.ToArray(), true)
                       .Cast<DbGroupConnection>()
                       .Where(it => it != null)
                       .ToArray();

                    foreach (var item in result)
                    {
                        var property = GroupConnectionPropertiesTs.FromDb(DatabaseSession, item);
                        this.UpdateGroupConnectionTsProperties(item.Id, property);
                    }
                }

                if (smsProperties.Count > 0)
                {
                    var result = DatabaseSession.GetObjectsByKey(VspDataHelper.XpoClasses.DbGroupConnection, smsProperties.ToArray(), true)
                       .Cast<DbGroupConnection>()
                       .Where(it => it != null)
                       .ToArray();

                    foreach (var item in result)
                    {
                        var property = GroupConnectionPropertiesSmsText.FromDb(DatabaseSession, item);
                        this.UpdateGroupConnectionPropertiesSmsText(item.Id, property);
                    }
                }

                /* измененные описания приборов */
                data.ObjectsToUpdate.TryGetValue(VspDataHelper.XpoClasses.DbEquipProperty, out updateDbSystemNodeProperty);
            }

            /* обработка коллекции измененных объектов */
            if (data.ObjectsToUpdate.TryGetValue(VspDataHelper.XpoClasses.DbSipAccount, out updateDbSystemNodeProperty))
            {
                // SIP accounts, LoRa servers, redirect endpoints, modem pools and modems share one
                // pattern. Updated rows still on this node are rebuilt under one write ticket,
                // rows moved to another node are removed, and removed rows are dropped by id.
                var result = DatabaseSession.GetObjectsByKey(VspDataHelper.XpoClasses.DbSipAccount, updateDbSystemNodeProperty.Keys, true)
                   .Cast<DbSipAccount>()
                   .Where(it => it != null)
                   .ToArray();

                using (var ticket = SipAccounts.Write())
                {
                    foreach (var it in result)
                    {
                        if (it.SystemNodeId.Id == SystemNode.Id)
                            ticket.Object[it.Id] = SipAccountDef.FromDb(it);
                        else
                            ticket.Object.Remove(it.Id);
                    }
                }
            }

            /* обработка коллекции удаленных объектов */
            if (data.ObjectsToRemove.TryGetValue(VspDataHelper.XpoClasses.DbSipAccount, out removeDbSystemNodeProperty))
            {
                using (var ticket = SipAccounts.Write())
                {
                    foreach (var it in removeDbSystemNodeProperty.Keys)
                        ticket.Object.Remove(it);
                }
            }

            /* обработка коллекции измененных объектов */
            if (data.ObjectsToUpdate.TryGetValue(VspDataHelper.XpoClasses.DbLoRaServer, out updateDbSystemNodeProperty))
            {
                var result = DatabaseSession.GetObjectsByKey(VspDataHelper.XpoClasses.DbLoRaServer, updateDbSystemNodeProperty.Keys, true)
                   .Cast<DbLoRaServer>()
                   .Where(it => it != null)
                   .ToArray();

                using (var ticket = LoRaServers.Write())
                {
                    foreach (var it in result)
                    {
                        if (it.SystemNodeId.Id == SystemNode.Id)
                            ticket.Object[it.Id] = LoRaServerDef.FromDb(it);
                        else
                            ticket.Object.Remove(it.Id);
                    }
                }
            }

            /* обработка коллекции удаленных объектов */
            if (data.ObjectsToRemove.TryGetValue(VspDataHelper.XpoClasses.DbLoRaServer, out removeDbSystemNodeProperty))
            {
                using (var ticket = LoRaServers.Write())
                {
                    foreach (var it in removeDbSystemNodeProperty.Keys)
                        ticket.Object.Remove(it);
                }
            }

            /* обработка коллекции измененных объектов */
            if (data.ObjectsToUpdate.TryGetValue(VspDataHelper.XpoClasses.DbRedirectEndpoint, out updateDbSystemNodeProperty))
            {
                var result = DatabaseSession.GetObjectsByKey(VspDataHelper.XpoClasses.DbRedirectEndpoint, updateDbSystemNodeProperty.Keys, true)
                   .Cast<DbRedirectEndpoint>()
                   .Where(it => it != null)
                   .ToArray();

                using (var ticket = RedirectEndpoints.Write())
                {
                    foreach (var it in result)
                    {
                        if (it.SystemNodeId.Id == SystemNode.Id)
                            ticket.Object[it.Id] = RedirectEndpointDef.FromDb(it);
                        else
                            ticket.Object.Remove(it.Id);
                    }
                }
            }

            /* обработка коллекции удаленных объектов */
            if (data.ObjectsToRemove.TryGetValue(VspDataHelper.XpoClasses.DbRedirectEndpoint, out removeDbSystemNodeProperty))
            {
                using (var ticket = RedirectEndpoints.Write())
                {
                    foreach (var it in removeDbSystemNodeProperty.Keys)
                        ticket.Object.Remove(it);
                }
            }

            /* обработка коллекции измененных объектов */
            if (data.ObjectsToUpdate.TryGetValue(VspDataHelper.XpoClasses.DbModemPool, out updateDbSystemNodeProperty))
            {
                var result = DatabaseSession.GetObjectsByKey(VspDataHelper.XpoClasses.DbModemPool, updateDbSystemNodeProperty.Keys, true)
                   .Cast<DbModemPool>()
                   .Where(it => it != null)
                   .ToArray();

                using (var ticket = ModemPools.Write())
                {
                    foreach (var it in result)
                    {
                        if (it.SystemNodeId.Id == SystemNode.Id)
                            ticket.Object[it.Id] = ModemPoolDef.FromDb(it);
                        else
                            ticket.Object.Remove(it.Id);
                    }
                }
            }

            /* обработка коллекции удаленных объектов */
            if (data.ObjectsToRemove.TryGetValue(VspDataHelper.XpoClasses.DbModemPool, out removeDbSystemNodeProperty))
            {
                using (var ticket = ModemPools.Write())
                {
                    foreach (var it in removeDbSystemNodeProperty.Keys)
                        ticket.Object.Remove(it);
                }
            }

            /* обработка коллекции измененных объектов */
            if (data.ObjectsToUpdate.TryGetValue(VspDataHelper.XpoClasses.DbModem, out updateDbSystemNodeProperty))
            {
                var result = DatabaseSession.GetObjectsByKey(VspDataHelper.XpoClasses.DbModem, updateDbSystemNodeProperty.Keys, true)
                   .Cast<DbModem>()
                   .Where(it => it != null)
                   .ToArray();

                using (var ticket = Modems.Write())
                {
                    foreach (var it in result)
                    {
                        if (it.SystemNodeId.Id == SystemNode.Id)
                            ticket.Object[it.Id] = ModemDef.FromDb(it);
                        else
                            ticket.Object.Remove(it.Id);
                    }
                }
            }

            /* обработка коллекции удаленных объектов */
            if (data.ObjectsToRemove.TryGetValue(VspDataHelper.XpoClasses.DbModem, out removeDbSystemNodeProperty))
            {
                using (var ticket = Modems.Write())
                {
                    foreach (var it in removeDbSystemNodeProperty.Keys)
                        ticket.Object.Remove(it);
                }
            }

            /* обработка коллекции измененных объектов */
            if (data.ObjectsToUpdate.TryGetValue(VspDataHelper.XpoClasses.DbEquip, out updateDbSystemNodeProperty))
            {
                // Equipment stays cached only while it has a group connection on this node. Losing
                // the group or a move of the group to another node removes it.
                var result = DatabaseSession.GetObjectsByKey(VspDataHelper.XpoClasses.DbEquip, updateDbSystemNodeProperty.Keys, true)
                   .Cast<DbEquip>()
                   .Where(it => it != null)
                   .ToArray();

                foreach (var it in result)
                {
                    if (it.GroupConnectionId != null && it.GroupConnectionId.SystemNodeId.Id == SystemNode.Id)
                        this.UpdateEquip(DatabaseSession, it);
                    else
                        this.RemoveEquip(it.Id);
                }
            }

            /* обработка коллекции удаленных объектов */
            if (data.ObjectsToRemove.TryGetValue(VspDataHelper.XpoClasses.DbEquip, out removeDbSystemNodeProperty))
            {
                foreach (var it in removeDbSystemNodeProperty.Keys)
                    this.RemoveEquip(it);
            }

            /* просмотр измененных описаний приборов */
            if (data.Source == DataEventSourceEnum.External)
            {
                HashSet<int> usePropertyEquips = new HashSet<int>();

                using (var ticket = Equips.Read())
                {
                    if (data.ObjectsToUpdate.TryGetValue(VspDataHelper.XpoClasses.DbEquipProperty, out updateDbSystemNodeProperty))
                    {
                        usePropertyEquips.AddRange(this.GetEquipIdFromEquipProperties(updateDbSystemNodeProperty.Values, ticket.Object.Keys, "PollDataProperties"));
                    }
                    if (data.ObjectsToRemove.TryGetValue(VspDataHelper.XpoClasses.DbEquipProperty, out removeDbSystemNodeProperty))
                    {
                        usePropertyEquips.AddRange(this.GetEquipIdFromEquipProperties(removeDbSystemNodeProperty.Values, ticket.Object.Keys, "PollDataProperties"));
                    }
                }

                if (usePropertyEquips.Count > 0)
                {
                    var result = DatabaseSession.GetObjectsByKey(VspDataHelper.XpoClasses.DbEquip, usePropertyEquips.ToArray(), true)
                       .Cast<DbEquip>()
                       .Where(it => it != null)
                       .ToArray();

                    foreach (var it in result)
                        _ = it;
                }

                /* измененные описания приборов */
                data.ObjectsToUpdate.TryGetValue(VspDataHelper.XpoClasses.DbEquipProperty, out updateDbSystemNodeProperty);

                if (data.ObjectsToRemove.TryGetValue(VspDataHelper.XpoClasses.DbEquipProperty, out removeDbSystemNodeProperty))
                {
                    var devicesUpdateLPDST = new HashSet<int>();
                    var devicesUpdateLETUO = new HashSet<int>();

                    /* удаленные описания приборов */
                    using (var ticket = Equips.Read())
                    {
                        foreach (var it in removeDbSystemNodeProperty.Values)
                        {
                            string name = null;
                            int equipId = 0;
                            foreach (var prop in it.Properties)
                            {
                                switch (prop.Key)
                                {
                                    case "Name":
                                        name = prop.Value;
                                        break;
                                    case "EquipId":
                                        equipId = int.Parse(prop.Value);
                                        break;
                                }
                            }

                            if (string.Equals(name, "LastPollDataStartTime") && equipId != 0)
                            {
                                if (ticket.Object.ContainsKey(equipId))
                                    devicesUpdateLPDST.Add(equipId);
                            }
                            else if (string.Equals(name, "LastEquipTimeUtcOffset") && equipId != 0)
                            {
                                if (ticket.Object.ContainsKey(equipId))
                                    devicesUpdateLETUO.Add(equipId);
                            }
                        }
                    }
                }
            }

            /* просмотр измененных описаний приборов */
            HashSet<int> EquipIds = new HashSet<int>();

            // Any change to the settings of cached equipment rebuilds that equipment. The ids are
            // collected under a read ticket, and UpdateEquip, which takes a write ticket, runs
            // after it is released.
            using (var ticket = Equips.Read())
            {
                if (data.ObjectsToUpdate.TryGetValue(VspDataHelper.XpoClasses.DbEquipSetting, out updateDbSystemNodeProperty))
                {
                    EquipIds.AddRange(this.GetEquipIdFromEquipSittings(updateDbSystemNodeProperty.Values, ticket.Object.Keys));
                }
                if (data.ObjectsToRemove.TryGetValue(VspDataHelper.XpoClasses.DbEquipSetting, out removeDbSystemNodeProperty))
                {
                    EquipIds.AddRange(this.GetEquipIdFromEquipSittings(removeDbSystemNodeProperty.Values, ticket.Object.Keys));
                }
            }

            if (EquipIds.Count > 0)
            {
                // A Contains query over the id set loads all affected equipment rows in one query.
                var result = DatabaseSession.Query<DbEquip>().Where(c => EquipIds.Contains(c.Id)).ToArray();
                foreach (var it in result)
                {
                    this.UpdateEquip(DatabaseSession, it);
                }
            }
        }

        /// <summary>
        /// Picks group ids whose property row has a Name starting with the prefix and a group id
        /// that is non-zero and cached. TryParse leaves 0 for an unreadable id, which is then
        /// dropped. Example: a row with GroupConnectionId "12" and a Name beginning with Ts yields
        /// 12 for prefix "Ts" when 12 is cached, and nothing for prefix "Redirect".
        /// </summary>
        private HashSet<int> GetGroupConnectionIdFromGroupConnectionProperties(IEnumerable<DataEventObjectInfo> dataEventObjects, ICollection<int> allowGroupConnectionIds, string prefix)
        {
            HashSet<int> result = new HashSet<int>();

            /* измененные описания групп подключений */
            foreach (var it in dataEventObjects)
            {
                string name = null;
                int groupConnectionId = 0;
                foreach (var prop in it.Properties)
                {
                    switch (prop.Key)
                    {
                        case "Name":
                            name = prop.Value;
                            break;
                        case "GroupConnectionId":
                            int.TryParse(prop.Value, out groupConnectionId);
                            break;
                    }
                }

                if (!StringHelper.IsNullOrWhiteSpace(name) && name.StartsWith(prefix) && groupConnectionId != 0 && allowGroupConnectionIds.Contains(groupConnectionId))
                {
                    result.Add(groupConnectionId);
                }
            }

            return result;
        }

        /// <summary>
        /// Settings rows are matched only by EquipId. Every changed or removed row whose id parses,
        /// is non-zero and is cached contributes its id, whatever field changed.
        /// </summary>
        private HashSet<int> GetEquipIdFromEquipSittings(IEnumerable<DataEventObjectInfo> dataEventObjects, ICollection<int> allowEquipIds)
        {
            HashSet<int> result = new HashSet<int>();

            /* измененные значения */
            foreach (var it in dataEventObjects)
            {
                int updateEquipId = 0;
                foreach (var prop in it.Properties)
                {
                    if (prop.Key == "EquipId")
                        int.TryParse(prop.Value, out updateEquipId);
                }

                if (updateEquipId != 0)
                {
                    if (allowEquipIds.Contains(updateEquipId))
                    {
                        result.Add(updateEquipId);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Same selection as the group helper, keyed by EquipId and filtered by the name prefix.
        /// </summary>
        private HashSet<int> GetEquipIdFromEquipProperties(IEnumerable<DataEventObjectInfo> dataEventObjects, ICollection<int> allowEquipIds, string prefix)
        {
            HashSet<int> result = new HashSet<int>();

            /* измененные описания приборов */
            foreach (var it in dataEventObjects)
            {
                string name = null;
                int equipId = 0;
                foreach (var prop in it.Properties)
                {
                    switch (prop.Key)
                    {
                        case "Name":
                            name = prop.Value;
                            break;
                        case "EquipId":
                            int.TryParse(prop.Value, out equipId);
                            break;
                    }
                }

                if (!StringHelper.IsNullOrWhiteSpace(name) && name.StartsWith(prefix) && equipId != 0 && allowEquipIds.Contains(equipId))
                {
                    result.Add(equipId);
                }
            }

            return result;
        }

        /// <summary>
        /// Обновление свойств группы подключений.
        /// </summary>
        internal void UpdateGroupConnectionRedirectProperties(int groupConnectionId, GroupConnectionPropertiesRedirect redirectProperties)
        {
            // Replaces the whole redirect property set for the group, adding the entry when it is
            // missing.
            using (var ticket = GroupConnectionRedirectProperties.Write())
            {
                ticket.Object[groupConnectionId] = redirectProperties;
            }
        }

        /// <summary>
        /// Обновление свойств группы подключений.
        /// </summary>
        internal void UpdateGroupConnectionPropertiesSmsText(int groupConnectionId, GroupConnectionPropertiesSmsText Properties)
        {
            using (var ticket = GroupConnectionCallTextProperties.Write())
            {
                ticket.Object[groupConnectionId] = Properties;
            }
        }

        /// <summary>
        /// Получение текста вызова для конечной точки перенаправления.
        /// </summary>
        internal string GetCallTextByGroupConnection(int groupConnectionId)
        {
            // Id 0 and a group without cached properties both give an empty string.
            if (groupConnectionId == 0)
                return string.Empty;

            using (var ticket = GroupConnectionCallTextProperties.Read())
            {
                if (ticket.Object.TryGetValue(groupConnectionId, out var properties))
                    return properties.CallText;
            }

            return string.Empty;
        }

        /// <summary>
        /// Получение номер абонента в группе подлючения для конечной точки перенаправления.
        /// </summary>
        internal SimNumberEnum GetSimNumberByGroupConnection(int groupConnectionId)
        {
            // Falls back to Sim1 for id 0 and for groups without cached properties.
            if (groupConnectionId == 0)
                return SimNumberEnum.Sim1;

            using (var ticket = GroupConnectionTsProperties.Read())
            {
                if (ticket.Object.TryGetValue(groupConnectionId, out var properties))
                    return properties.SimNumber;
            }

            return SimNumberEnum.Sim1;
        }

        /// <summary>
        /// Saves a new SIM number for a group to the database and to the cache, both under one
        /// write ticket on the cache. If CommitChanges throws, the cache entry is not changed. Id 0
        /// and groups missing from the database do nothing.
        /// </summary>
        internal void UpdateGroupConnectionTsProperty(VspDatabase database, int groupConnectionId, SimNumberEnum simNumber)
        {
            if (groupConnectionId == 0)
                return;

            using (var session = database.CreateUnitOfWork(false))
            {
                var groupConnection = session.GetObjectByKey<DbGroupConnection>(groupConnectionId);
                if (groupConnection == null)
                    return;

                using (var ticket = GroupConnectionTsProperties.Write())
                {
                    var properties = GroupConnectionPropertiesTs.FromDb(session, groupConnection);
                    properties.SimNumber = simNumber;
                    properties.Save(session);
                    session.CommitChanges();

                    ticket.Object[groupConnectionId] = properties;
                }
            }
        }

        /// <summary>
        /// Обновление свойств группы подключений.
        /// </summary>
        internal void UpdateGroupConnectionTsProperties(int groupConnectionId, GroupConnectionPropertiesTs tsProperties)
        {
            using (var ticket = GroupConnectionTsProperties.Write())
            {
                ticket.Object[groupConnectionId] = tsProperties;
            }
        }

        /// <summary>
        /// Reacts only for subscription classes. Removing equipment or a group only logs here,
        /// because the caches change in the class-specific blocks of DataEventToCollections. A
        /// removed system property revalidates the node. Removal of this server's configured node
        /// row throws VspServiceException, which leaves DataEventToCollections before the rest of
        /// the batch is processed.
        /// </summary>
        private void OnRemoveObject(bool isSubscriptionClass, DevExpress.Xpo.Metadata.XPClassInfo xpClassInfo, int objId, DataEventObjectInfo objectInfo)
        {
            if (!isSubscriptionClass)
                return;

            if (xpClassInfo == VspDataHelper.XpoClasses.DbEquip)
            {
                Program.Log.Write(VspLogMessageType.Debug, "DB UPDATE. RemoveEquip Id: " + objId.ToString());
            }
            else if (xpClassInfo == VspDataHelper.XpoClasses.DbGroupConnection)
            {
                Program.Log.Write(VspLogMessageType.Debug, "DB UPDATE. RemoveGroupConnection Id: " + objId.ToString());
            }
            else if (xpClassInfo == VspDataHelper.XpoClasses.DbSystemProperty)
            {
                SystemNode = ServiceHelper.CheckDb(DatabaseSession, true);
            }
            else if (xpClassInfo == VspDataHelper.XpoClasses.DbSystemNode && objId == VspGlobal.ServerConfiguration.SystemNode.Id)
            {
                throw new VspServiceException($"Не найдено описание экземпляра сервера Id = {VspGlobal.ServerConfiguration.SystemNode.Id}.");
            }
        }

        /// <summary>
        /// A changed system property, or a change to this server's configured node row, reruns
        /// CheckDb and refreshes SystemNode. Equipment and group changes are only logged.
        /// </summary>
        private void OnUpdateObject(bool isSubscriptionClass, DevExpress.Xpo.Metadata.XPClassInfo xpClassInfo, int objId, DataEventObjectInfo objectInfo)
        {
            if (!isSubscriptionClass)
                return;

            if (xpClassInfo == VspDataHelper.XpoClasses.DbEquip)
            {
                Program.Log.Write(VspLogMessageType.Debug, "DB UPDATE. UpdateEquip Id: " + objId.ToString());
            }
            else if (xpClassInfo == VspDataHelper.XpoClasses.DbGroupConnection)
            {
                Program.Log.Write(VspLogMessageType.Debug, "DB UPDATE. UpdateGroupConnection Id: " + objId.ToString());
            }
            else if (xpClassInfo == VspDataHelper.XpoClasses.DbSystemProperty)
            {
                SystemNode = ServiceHelper.CheckDb(DatabaseSession, true);
            }
            else if (xpClassInfo == VspDataHelper.XpoClasses.DbSystemNode && objId == VspGlobal.ServerConfiguration.SystemNode.Id)
            {
                SystemNode = ServiceHelper.CheckDb(DatabaseSession, true);
            }
        }

        /// <summary>
        /// Получение описателя прибора.
        /// </summary>
        internal EquipDef GetEquip(int id)
        {
            // Returns null when the id is not cached.
            using (var ticket = Equips.Read())
            {
                return ticket.Object.TryGetValue(id, out var objectDef) ? objectDef : null;
            }
        }

        /// <summary>
        /// Обновление описателя прибора.
        /// </summary>
        internal EquipDef UpdateEquipDef(EquipDef equipDef)
        {
            // Adds or replaces the entry by Id. The log line says AddEquipDef when the id was
            // absent before the write.
            bool added = false;
            using (var ticket = Equips.Write())
            {
                added = !ticket.Object.ContainsKey(equipDef.Id);
                ticket.Object[equipDef.Id] = equipDef;
            }

            if (added)
            {
                Program.Log.Write(VspLogMessageType.Debug, $"DEF UPDATE. AddEquipDef. Id: {equipDef.Id}, name: {equipDef.FullName}");
            }
            else
            {
                Program.Log.Write(VspLogMessageType.Debug, $"DEF UPDATE. UpdateEquipDef. Id: {equipDef.Id}, name: {equipDef.FullName}");
            }
            return equipDef;
        }

        /// <summary>
        /// Обновление описателя прибора.
        /// </summary>
        internal EquipDef UpdateEquip(Session session, int id)
        {
            // An already cached descriptor is returned unchanged. Only a missing one is loaded
            // from the database and cached, and null comes back when the row does not exist.
            EquipDef equipDef = this.GetEquip(id);
            if (equipDef == null)
            {
                var dbEquip = session.GetObjectByKey<DbEquip>(id, true);
                if (dbEquip != null)
                    equipDef = this.UpdateEquip(session, dbEquip);
            }
            return equipDef;
        }

        /// <summary>
        /// Обновление описателя прибора.
        /// </summary>
        internal EquipDef UpdateEquip(Session session, DbEquip dbEquip)
        {
            // Always rebuilds the entry from the row and overwrites the cache. It passes true as
            // the second argument of EquipDef.FromDb, where ReloadData passes loaded settings.
            bool added = false;
            EquipDef equipDef;
            using (var ticket = Equips.Write())
            {
                added = !ticket.Object.ContainsKey(dbEquip.Id);
                ticket.Object[dbEquip.Id] = equipDef = EquipDef.FromDb(dbEquip, true);
            }

            if (added)
            {
                Program.Log.Write(VspLogMessageType.Debug, $"DEF UPDATE. AddEquip. Id: {dbEquip.Id}, name: {dbEquip.FullName}");
            }
            else
            {
                Program.Log.Write(VspLogMessageType.Debug, $"DEF UPDATE. UpdateEquip. Id: {dbEquip.Id}, name: {dbEquip.FullName}");
            }
            return equipDef;
        }

        /// <summary>
        /// Удаление описателя прибора.
        /// </summary>
        internal void RemoveEquip(int equipId)
        {
            // Removing an id that is not cached changes nothing and writes no log line.
            bool removed = false;
            using (var ticket = Equips.Write())
            {
                removed = ticket.Object.Remove(equipId);
            }

            if (removed)
            {
                Program.Log.Write(VspLogMessageType.Debug, $"DEF UPDATE. RemoveEquip. Id: {equipId}");
            }
        }

        /// <summary>
        /// Получение описателя группы подключений.
        /// </summary>
        internal GroupConnectionDef GetGroupConnection(int id)
        {
            using (var ticket = GroupConnections.Read())
            {
                return ticket.Object.TryGetValue(id, out var objectDef) ? objectDef : null;
            }
        }

        /// <summary>
        /// Обновление описателя группы подключений.
        /// </summary>
        internal GroupConnectionDef UpdateGroupConnectionDef(GroupConnectionDef groupConnectionDef)
        {
            // Replacing a cached group with one that differs by EqualsByParams queues its id in
            // TransportTask.GroupConnectionToCancel, while a new group queues nothing. Listen
            // sockets are not touched here.
            GroupConnectionDef current;
            using (var ticket = GroupConnections.Write())
            {
                ticket.Object.TryGetValue(groupConnectionDef.Id, out current);
                ticket.Object[groupConnectionDef.Id] = groupConnectionDef;
            }

            if (current == null)
            {
                Program.Log.Write(VspLogMessageType.Debug, $"DEF UPDATE. AddGroupConnectionDef. Id: {groupConnectionDef.Id}, data: {ConnectionTypeHelper.GetGroupConnectionDescription(groupConnectionDef, null)}");
            }
            else
            {
                Program.Log.Write(VspLogMessageType.Debug, $"DEF UPDATE. UpdateGroupConnectionDef. Id: {groupConnectionDef.Id}, data: {ConnectionTypeHelper.GetGroupConnectionDescription(groupConnectionDef, null)}");

                if (!groupConnectionDef.EqualsByParams(current))
                {
                    using (var ticket = TransportTask.GroupConnectionToCancel.Write())
                    {
                        ticket.Object.Add(groupConnectionDef.Id);
                    }
                }
            }

            return groupConnectionDef;
        }

        /// <summary>
        /// Обновление описателя группы подключений.
        /// </summary>
        internal GroupConnectionDef UpdateGroupConnection(Session session, int id)
        {
            // Returns the cached group unchanged when present. Otherwise it loads the group, which
            // also caches its equipment and may open a listen socket.
            GroupConnectionDef groupConnectionDef = this.GetGroupConnection(id);
            if (groupConnectionDef == null)
            {
                var dbGroupConnection = session.GetObjectByKey<DbGroupConnection>(id, true);
                if (dbGroupConnection != null)
                    groupConnectionDef = this.UpdateGroupConnection(session, dbGroupConnection);
            }
            return groupConnectionDef;
        }

        /// <summary>
        /// Обновление описателя группы подключений.
        /// </summary>
        internal GroupConnectionDef UpdateGroupConnection(Session session, DbGroupConnection dbGroupConnection)
        {
            // Rebuilds the cached group, queues it for cancel when its parameters changed, caches
            // the equipment of a group seen for the first time, and moves its listen socket. Ports
            // count only for working groups of the three server types. Going from 5000 to 5001
            // closes 5000 and opens 5001, 5000 to 5000 does nothing, and setting NonWorking leaves
            // no new port, so 5000 is closed.
            GroupConnectionDef current;
            GroupConnectionDef groupConnectionDef;
            int? previousNetworkPort = null;
            int? currentNetworkPort = null;

            using (var ticket = GroupConnections.Write())
            {
                ticket.Object.TryGetValue(dbGroupConnection.Id, out current);
                ticket.Object[dbGroupConnection.Id] = groupConnectionDef = GroupConnectionDef.FromDb(dbGroupConnection);
            }

            if (current == null)
            {
                Program.Log.Write(VspLogMessageType.Debug, $"DEF UPDATE. AddGroupConnection. Id: {dbGroupConnection.Id}, data: {ConnectionTypeHelper.GetGroupConnectionDescription(groupConnectionDef, null)}");
            }
            else
            {
                Program.Log.Write(VspLogMessageType.Debug, $"DEF UPDATE. UpdateGroupConnection. Id: {dbGroupConnection.Id}, data: {ConnectionTypeHelper.GetGroupConnectionDescription(groupConnectionDef, null)}");

                if (!groupConnectionDef.EqualsByParams(current))
                {
                    using (var ticket = TransportTask.GroupConnectionToCancel.Write())
                    {
                        ticket.Object.Add(groupConnectionDef.Id);
                    }
                }
            }

            if (current == null)
            {
                // Equipment is loaded only for a group that was not cached before. For an already
                // cached group, its equipment entries are left as they are.
                var dbEquips = session.Query<DbEquip>().Where(it => it.GroupConnectionId == dbGroupConnection)
                    .ToArray();
                foreach (var it in dbEquips)
                {
                    this.UpdateEquip(session, it);
                }
            }
            else
            {
                if (!current.Properties.HasFlag(DbGroupConnectionPropertyEnum.NonWorking))
                {
                    switch (current.Type)
                    {
                        case ConnectionTypeEnum.TCP_Server_Intelligent:
                        case ConnectionTypeEnum.TCP_Server_Simple:
                        case ConnectionTypeEnum.Web_Server_ModBus_TCP:
                            previousNetworkPort = current.NetworkPort;
                            break;
                    }
                }
            }

            if (!groupConnectionDef.Properties.HasFlag(DbGroupConnectionPropertyEnum.NonWorking))
            {
                switch (groupConnectionDef.Type)
                {
                    case ConnectionTypeEnum.TCP_Server_Intelligent:
                    case ConnectionTypeEnum.TCP_Server_Simple:
                    case ConnectionTypeEnum.Web_Server_ModBus_TCP:
                        currentNetworkPort = groupConnectionDef.NetworkPort;
                        break;
                }
            }

            // A new group has no previous port, so a working server group gets its socket opened,
            // while other group types get neither call.
            if (previousNetworkPort.HasValue && previousNetworkPort != currentNetworkPort)
            {
                this.TransportTask.CloseListenSocket(previousNetworkPort.Value);
            }

            if (currentNetworkPort.HasValue && currentNetworkPort != previousNetworkPort)
            {
                this.TransportTask.OpenListenSocket(currentNetworkPort.Value, TransportTask);
            }

            return groupConnectionDef;
        }

        /// <summary>
        /// Удаление описателя группы подключений.
        /// </summary>
        internal void RemoveGroupConnection(int groupConnectionId)
        {
            // Removes the group, queues it for cancel, closes its socket when it was one of the
            // three server types with a port, and removes cached equipment that belongs to it. An
            // id that is not cached does nothing.
            bool removed = false;
            ConnectionTypeEnum previousConnectionType = 0;
            int? previousNetworkPort = null;

            using (var ticket = GroupConnections.Write())
            {
                if (ticket.Object.ContainsKey(groupConnectionId))
                {
                    // Type and port are captured before the entry is removed. For an id that is
                    // not cached, removed is false, so these values are never used.
                    previousConnectionType = ticket.Object[groupConnectionId].Type;
                    previousNetworkPort = ticket.Object[groupConnectionId].NetworkPort;
                }

                removed = ticket.Object.Remove(groupConnectionId);
            }

            if (removed)
            {
                Program.Log.Write(VspLogMessageType.Debug, $"DEF UPDATE. RemoveGroupConnection. Id: {groupConnectionId}");

                using (var ticket = TransportTask.GroupConnectionToCancel.Write())
                {
                    ticket.Object.Add(groupConnectionId);
                }

                switch (previousConnectionType)
                {
                    case ConnectionTypeEnum.TCP_Server_Intelligent:
                    case ConnectionTypeEnum.TCP_Server_Simple:
                    case ConnectionTypeEnum.Web_Server_ModBus_TCP:
                        if (previousNetworkPort.HasValue)
                        {
                            this.TransportTask.CloseListenSocket(previousNetworkPort.Value);
                        }
                        break;
                }

                /* при удалении группы подключений удаляются приборы */
                int[] removeEquips;

                // The equipment ids are collected first and removed one by one afterwards, because
                // RemoveEquip takes its own write ticket on Equips.
                using (var ticket = Equips.Write())
                {
                    removeEquips = ticket.Object.Where(it => it.Value.GroupConnectionId == groupConnectionId).Select(it => it.Key).ToArray();
                }

                foreach (var deviceId in removeEquips)
                {
                    this.RemoveEquip(deviceId);
                }
            }
        }

        /// <summary>
        /// Получение описателя учетной записи Sip.
        /// </summary>
        internal SipAccountDef GetSipAccount(int id)
        {
            using (var ticket = SipAccounts.Read())
            {
                return ticket.Object.TryGetValue(id, out var objectDef) ? objectDef : null;
            }
        }

        /// <summary>
        /// Обновление описателя учетной записи Sip.
        /// </summary>
        internal SipAccountDef UpdateSipAccountDef(SipAccountDef sipAccountDef)
        {
            // Adds or replaces the entry by Id and returns the descriptor that was stored.
            using (var ticket = SipAccounts.Write())
            {
                return ticket.Object[sipAccountDef.Id] = sipAccountDef;
            }
        }

        /// <summary>
        /// Обновление описателя учетной записи Sip.
        /// </summary>
        internal SipAccountDef UpdateSipAccount(Session session, int id)
        {
            // Returns the cached account when present. Only a missing one is loaded and cached,
            // and null comes back when the row does not exist.
            SipAccountDef SipAccountDef = this.GetSipAccount(id);
            if (SipAccountDef == null)
            {
                var dbSipAccount = session.GetObjectByKey<DbSipAccount>(id, true);
                if (dbSipAccount != null)
                    SipAccountDef = this.UpdateSipAccount(session, dbSipAccount);
            }
            return SipAccountDef;
        }

        /// <summary>
        /// Обновление описателя учетной записи Sip.
        /// </summary>
        internal SipAccountDef UpdateSipAccount(Session session, DbSipAccount dbSipAccount)
        {
            SipAccountDef SipAccountDef;
            using (var ticket = SipAccounts.Write())
            {
                return ticket.Object[dbSipAccount.Id] = SipAccountDef = SipAccountDef.FromDb(dbSipAccount);
            }
        }

        /// <summary>
        /// Удаление описателя учетной записи Sip.
        /// </summary>
        internal void RemoveSipAccount(int id)
        {
            // Removing an id that is not cached changes nothing.
            using (var ticket = SipAccounts.Write())
            {
                ticket.Object.Remove(id);
            }
        }

        /// <summary>
        /// Получение описателя сервера LoRa.
        /// </summary>
        internal LoRaServerDef GetLoRaServer(int id)
        {
            using (var ticket = LoRaServers.Read())
            {
                return ticket.Object.TryGetValue(id, out var objectDef) ? objectDef : null;
            }
        }

        /// <summary>
        /// Обновление описателя сервера LoRa.
        /// </summary>
        internal LoRaServerDef UpdateLoRaServerDef(LoRaServerDef loRaServerDef)
        {
            using (var ticket = LoRaServers.Write())
            {
                return ticket.Object[loRaServerDef.Id] = loRaServerDef;
            }
        }

        /// <summary>
        /// Обновление описателя сервера LoRa.
        /// </summary>
        internal LoRaServerDef UpdateLoRaServer(Session session, int id)
        {
            // Same load-if-missing pattern for LoRa servers. The load goes through the
            // UpdateSipAccount overload that takes a DbLoRaServer and fills the LoRa cache.
            LoRaServerDef LoRaServerDef = this.GetLoRaServer(id);
            if (LoRaServerDef == null)
            {
                var dbLoRaServer = session.GetObjectByKey<DbLoRaServer>(id, true);
                if (dbLoRaServer != null)
                    LoRaServerDef = this.UpdateSipAccount(session, dbLoRaServer);
            }
            return LoRaServerDef;
        }

        /// <summary>
        /// Обновление описателя сервера LoRa.
        /// </summary>
        internal LoRaServerDef UpdateSipAccount(Session session, DbLoRaServer dbLoRaServer)
        {
            LoRaServerDef LoRaServerDef;
            using (var ticket = LoRaServers.Write())
            {
                return ticket.Object[dbLoRaServer.Id] = LoRaServerDef = LoRaServerDef.FromDb(dbLoRaServer);
            }
        }

        /// <summary>
        /// Удаление описателя сервера LoRa.
        /// </summary>
        internal void RemoveLoRaServer(int id)
        {
            using (var ticket = LoRaServers.Write())
            {
                ticket.Object.Remove(id);
            }
        }

        /// <summary>
        /// Получение описателя конечной точки перенаправления для группы подключений.
        /// </summary>
        internal RedirectEndpointDef GetRedirectEndpointByGroupConnection(GroupConnectionDef groupConnectionDef)
        {
            // For a known group (Id other than 0), the node must have a known-group endpoint
            // configured and the group must have enabled redirect properties; the group's own
            // endpoint wins, else the node's. Id 0 uses the node's unknown-group endpoint.
            // Example: node endpoint 3 with group endpoint null gives 3, and group endpoint 8
            // gives 8. RedirectEndpointIdKnown null gives null even when the group names 8.
            int? redirectEndpointId = null;

            using (var groupConnectionRedirectPropertiesTicket = GroupConnectionRedirectProperties.Read())
            {
                // The node properties are read into one local reference, so a reload in
                // DataEventToCollections during this call cannot mix old and new values.
                var systemNode = SystemNodeRedirectProperties;

                if (groupConnectionDef.Id != 0)
                {
                    if (systemNode.RedirectEndpointIdKnown == null)
                        return null;

                    /* известная группа подключений, проверка заданных свойств */
                    GroupConnectionPropertiesRedirect groupConnectionRedirectProperties;
                    // A known group without a cached redirect entry gets no endpoint, even when
                    // the node has one configured.
                    if (!groupConnectionRedirectPropertiesTicket.Object.TryGetValue(groupConnectionDef.Id, out groupConnectionRedirectProperties))
                    {
                        return null;
                    }

                    /* перенаправление выключено */
                    if (!groupConnectionRedirectProperties.Enabled)
                    {
                        return null;
                    }

                    /* конечная точка группы подключений или экземпляра */
                    redirectEndpointId = groupConnectionRedirectProperties.RedirectEndpointId ?? systemNode.RedirectEndpointIdKnown;
                }
                else
                {
                    /* неизвестная группа подключений */
                    if (systemNode.RedirectEndpointIdUnknown == null)
                    {
                        return null;
                    }

                    redirectEndpointId = systemNode.RedirectEndpointIdUnknown;
                }
            }

            if (redirectEndpointId == null)
                return null;

            // The endpoint is looked up after the group properties ticket is released. Null comes
            // back when that endpoint is not cached.
            return this.GetRedirectEndpoint(redirectEndpointId.Value);
        }

        /// <summary>
        /// Получение описателя конечной точки перенаправления.
        /// </summary>
        internal RedirectEndpointDef GetRedirectEndpoint(int id)
        {
            using (var ticket = RedirectEndpoints.Read())
            {
                return ticket.Object.TryGetValue(id, out var objectDef) ? objectDef : null;
            }
        }

        /// <summary>
        /// Обновление описателя конечной точки перенаправления.
        /// </summary>
        internal RedirectEndpointDef UpdateRedirectEndpointDef(RedirectEndpointDef redirectEndpointDef)
        {
            // Adds or replaces the entry by Id and returns the stored descriptor.
            using (var ticket = RedirectEndpoints.Write())
            {
                return ticket.Object[redirectEndpointDef.Id] = redirectEndpointDef;
            }
        }

        /// <summary>
        /// Обновление описателя конечной точки перенаправления.
        /// </summary>
        internal RedirectEndpointDef UpdateRedirectEndpoint(Session session, int id)
        {
            // Returns the cached endpoint when present; otherwise it loads and caches the row, or
            // returns null when the row does not exist.
            RedirectEndpointDef RedirectEndpointDef = this.GetRedirectEndpoint(id);
            if (RedirectEndpointDef == null)
            {
                var dbRedirectEndpoint = session.GetObjectByKey<DbRedirectEndpoint>(id, true);
                if (dbRedirectEndpoint != null)
                    RedirectEndpointDef = this.UpdateRedirectEndpoint(session, dbRedirectEndpoint);
            }
            return RedirectEndpointDef;
        }

        /// <summary>
        /// Обновление описателя конечной точки перенаправления.
        /// </summary>
        internal RedirectEndpointDef UpdateRedirectEndpoint(Session session, DbRedirectEndpoint dbRedirectEndpoint)
        {
            RedirectEndpointDef RedirectEndpointDef;
            using (var ticket = RedirectEndpoints.Write())
            {
                return ticket.Object[dbRedirectEndpoint.Id] = RedirectEndpointDef = RedirectEndpointDef.FromDb(dbRedirectEndpoint);
            }
        }

        /// <summary>
        /// Удаление описателя конечной точки перенаправления.
        /// </summary>
        internal void RemoveRedirectEndpoint(int id)
        {
            using (var ticket = RedirectEndpoints.Write())
            {
                ticket.Object.Remove(id);
            }
        }

        /// <summary>
        /// Получение описателя пула модемов.
        /// </summary>
        internal ModemPoolDef GetModemPool(int id)
        {
            using (var ticket = ModemPools.Read())
            {
                return ticket.Object.TryGetValue(id, out var objectDef) ? objectDef : null;
            }
        }

        /// <summary>
        /// Обновление описателя пула модемов.
        /// </summary>
        internal ModemPoolDef UpdateModemPoolDef(ModemPoolDef modemPoolDef)
        {
            using (var ticket = ModemPools.Write())
            {
                return ticket.Object[modemPoolDef.Id] = modemPoolDef;
            }
        }

        /// <summary>
        /// Обновление описателя пула модемов.
        /// </summary>
        internal ModemPoolDef UpdateModemPool(Session session, int id)
        {
            // Same load-if-missing pattern for modem pools. A cached pool is returned without
            // reloading it.
            ModemPoolDef SipAccountDef = this.GetModemPool(id);
            if (SipAccountDef == null)
            {
                var dbModemPool = session.GetObjectByKey<DbModemPool>(id, true);
                if (dbModemPool != null)
                    SipAccountDef = this.UpdateModemPool(session, dbModemPool);
            }
            return SipAccountDef;
        }

        /// <summary>
        /// Обновление описателя пула модемов.
        /// </summary>
        internal ModemPoolDef UpdateModemPool(Session session, DbModemPool dbModemPool)
        {
            ModemPoolDef SipAccountDef;
            using (var ticket = ModemPools.Write())
            {
                return ticket.Object[dbModemPool.Id] = SipAccountDef = ModemPoolDef.FromDb(dbModemPool);
            }
        }

        /// <summary>
        /// Получение описателя модема.
        /// </summary>
        internal ModemDef GetModem(int id)
        {
            using (var ticket = Modems.Read())
            {
                return ticket.Object.TryGetValue(id, out var objectDef) ? objectDef : null;
            }
        }

        /// <summary>
        /// Обновление описателя модема.
        /// </summary>
        internal ModemDef UpdateModemDef(ModemDef modemDef)
        {
            using (var ticket = Modems.Write())
            {
                return ticket.Object[modemDef.Id] = modemDef;
            }
        }

        /// <summary>
        /// Обновление описателя модема.
        /// </summary>
        internal ModemDef UpdateModem(Session session, int id)
        {
            // Same load-if-missing pattern for modems. A cached modem is returned without
            // reloading it.
            ModemDef SipAccountDef = this.GetModem(id);
            if (SipAccountDef == null)
            {
                var dbModem = session.GetObjectByKey<DbModem>(id, true);
                if (dbModem != null)
                    SipAccountDef = this.UpdateModem(session, dbModem);
            }
            return SipAccountDef;
        }

        /// <summary>
        /// Обновление описателя модема.
        /// </summary>
        internal ModemDef UpdateModem(Session session, DbModem dbModem)
        {
            ModemDef SipAccountDef;
            using (var ticket = Modems.Write())
            {
                return ticket.Object[dbModem.Id] = SipAccountDef = ModemDef.FromDb(dbModem);
            }
        }

        /// <summary>
        /// Получение описателя параметра прибора.
        /// </summary>
        internal ParamDef GetParam(int id)
        {
            // ReloadData does not fill this cache; within this class entries are added through
            // UpdateParamDef and UpdateParam.
            using (var ticket = Params.Read())
            {
                return ticket.Object.TryGetValue(id, out var equipParams) ? equipParams : null;
            }
        }

        /// <summary>
        /// Обновление описателя параметра прибора.
        /// </summary>
        internal ParamDef UpdateParamDef(ParamDef paramDef)
        {
            using (var ticket = Params.Write())
            {
                return ticket.Object[paramDef.Id] = paramDef;
            }
        }

        /// <summary>
        /// Обновление описателя параметра прибора.
        /// </summary>
        internal ParamDef UpdateParam(Session session, int id)
        {
            ParamDef paramDef = this.GetParam(id);
            if (paramDef == null)
            {
                // A missing parameter is loaded from its DbEquipTypeParam row by id and cached,
                // and null comes back when no row exists.
                var dbequipParam = session.GetObjectByKey<DbEquipTypeParam>(id, true);
                if (dbequipParam != null)
                    paramDef = this.UpdateParam(session, dbequipParam);
            }
            return paramDef;
        }

        /// <summary>
        /// Обновление описателя параметра прибора.
        /// </summary>
        internal ParamDef UpdateParam(Session session, DbEquipTypeParam dbEquipTypeParam)
        {
            ParamDef paramDef;
            using (var ticket = Params.Write())
            {
                return ticket.Object[dbEquipTypeParam.Id] = paramDef = ParamDef.FromDb(dbEquipTypeParam);
            }
        }

        /// <summary>
        /// Удаление описателя параметра прибора.
        /// </summary>
        internal void RemoveParam(int id)
        {
            // Removing an id that is not cached changes nothing.
            using (var ticket = Params.Write())
            {
                ticket.Object.Remove(id);
            }
        }
    }
}
