/*
 * Builds every ServiceCore cache as a named lock object, the main and database worker threads, and
 * the service tasks, including the poll task. It also fixes the set of XPO classes held in
 * SubscriptionClasses. After a database connection, DatabaseWorker_InitializeData checks the
 * database and node, refills the caches and loads the license into LicenseBag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;
using ObvaTo.Guardant;

namespace ObvaTo.Services.DataService
{
    internal partial class ServiceCore
    {
        #region Конструктор

        public ServiceCore(VspLog logger, int port) : base(logger, port)
        {
            InitHelperOfData.Init();
            // Holds an empty definition until DatabaseWorker_InitializeData assigns the node
            // returned by CheckDb. The poll task reads SystemNode.Id for its transport messages.
            SystemNode = new SystemNodeDef();

            EquipSetDataColdWaterProperties = NewLockObject<Dictionary<int, EquipPropertiesSetDataColdWater>>(nameof(EquipSetDataColdWaterProperties));
            EquipSetDateTimeProperties = NewLockObject<Dictionary<int, EquipPropertiesTimeZone>>(nameof(EquipSetDateTimeProperties));
            EquipCustomizingProperties = NewLockObject<Dictionary<int, EquipPropertiesAnalysisCustomizing>>(nameof(EquipCustomizingProperties));
            LicenseBag = NewLockObject<LicenseBag>(nameof(LicenseBag));
            // Unlike the caches built by NewLockObject, this is created without an initial object.
            Database = new LockObject<VspDatabase>(nameof(ServiceCore) + "." + nameof(Database));
            Equips = NewLockObject<Dictionary<int, EquipDef>>(nameof(Equips));
            GroupConnections = NewLockObject<Dictionary<int, GroupConnectionDef>>(nameof(GroupConnections));
            SipAccounts = NewLockObject<Dictionary<int, SipAccountDef>>(nameof(SipAccounts));
            RedirectEndpoints = NewLockObject<Dictionary<int, RedirectEndpointDef>>(nameof(RedirectEndpoints));
            LastPollDataStartTimes = NewLockObject<Dictionary<int, DateTimeOffset>>(nameof(LastPollDataStartTimes));
            LastPollDataEquipSettings = NewLockObject<Dictionary<int, DateTimeOffset>>(nameof(LastPollDataEquipSettings));
            LastEquipTimeUtcOffsets = NewLockObject<Dictionary<int, TimeSpan>>(nameof(LastEquipTimeUtcOffsets));
            MeasureSchemes = NewLockObject<Dictionary<int, MeasureSchemeDef>>(nameof(MeasureSchemes));
            EquipTableStatisticData = NewLockObject<Dictionary<int, Dictionary<ArchiveTableType, PollDataTableStatistic>>>(nameof(EquipTableStatisticData));
            CurrentStatisticData = NewLockObject<Dictionary<int, Dictionary<PollDataTypeEnum, PollDataCurrentStatistic>>>(nameof(CurrentStatisticData));
            MeasureSchemeTableStatisticData = NewLockObject<Dictionary<int, Dictionary<ArchiveTypeEnum, MeasureSchemeTableStatistic>>>(nameof(MeasureSchemeTableStatisticData));
            PollDataPropertiesData = NewLockObject<Dictionary<int, PollDataProperties>>(nameof(PollDataPropertiesData));
            PollDataControlStatisticData = NewLockObject<Dictionary<int, PollDataControlStatistic>>(nameof(PollDataControlStatisticData));
            PollSets = NewLockObject<Dictionary<int, DsSet>>(nameof(PollSets));
            SetDataSources = NewLockObject<Dictionary<int, DsSetDataSource>>(nameof(SetDataSources));
            SystemMessageStatusData = NewLockObject<SystemMessageStatusData>(nameof(SystemMessageStatusData));

            MainEvent = new ManualResetEventSlim();
            MainTask = new DataServiceTask();
            // Both workers share one Complete handler.
            MainWorker = new VspThread { ThreadName = "WorkerMain" };
            MainWorker.Work += MainWorker_Work;
            MainWorker.Complete += SomeMainWorker_Complete;
            DatabaseWorker = new VspThread { ThreadName = "WorkerDatabase" };
            DatabaseWorker.Work += DatabaseWorker_Work;
            DatabaseWorker.Complete += SomeMainWorker_Complete;

            TableStatisticTask = new TableStatisticServiceTask();
            PollDataTask = new PollDataServiceTask();
            PollDataControlTask = new PollDataControlServiceTask();
            ClearDataTask = new ClearDataServiceTask();
            ClearFilesTask = new ClearFilesControlServiceTask();
            FileMessageParserTask = new FileMessageParserTask();
            ReportTask = new ReportServiceTask();
            NotificationTask = new NotificationServiceTask();
            MailingEmailTask = new MailingEmailServiceTask();
            AutoResetMessageStatusTask = new AutoResetMessageStatusServiceTask();
            AccessObjectServiceTask = new AccessObjectServiceTask();
            LoRaUplinkTask = new LoRaUplinkServiceTask();
            IOTVegaServiceTask = new IOTVegaServiceTask();

            // XPO classes kept in a HashSet, so each class appears only once.
            SubscriptionClasses = new HashSet<XPClassInfo>
            {
                VspDataHelper.XpoClasses.DbSystemNode, VspDataHelper.XpoClasses.DbSystemProperty, VspDataHelper.XpoClasses.DbGroupConnection,
                VspDataHelper.XpoClasses.DbSipAccount, VspDataHelper.XpoClasses.DbEquip, VspDataHelper.XpoClasses.DbEquipProperty,
                VspDataHelper.XpoClasses.DbEquipSetting, VspDataHelper.XpoClasses.DbMeasureScheme, VspDataHelper.XpoClasses.DbMeasureSchemeProperty,
                VspDataHelper.XpoClasses.DbSet, VspDataHelper.XpoClasses.DbSetEquip, VspDataHelper.XpoClasses.DbSetDataSource,
                VspDataHelper.XpoClasses.DbSetDataSourceItem, VspDataHelper.XpoClasses.DbSystemMessageStatus, VspDataHelper.XpoClasses.DbReportTask,
            };
        }

        /// <summary>
        /// Names the lock object "ServiceCore.&lt;name&gt;" and gives it a new empty instance.
        /// </summary>
        private static LockObject<T> NewLockObject<T>(string name) where T : new() =>
            new LockObject<T>(nameof(ServiceCore) + "." + name, new T());

        #endregion

        /// <summary>
        /// Первое чтение после подключения к БД: проверка БД и узла системы, загрузка кэшей и лицензии.
        /// </summary>
        private void DatabaseWorker_InitializeData(Session session)
        {
            // The checked node replaces the empty one before ReloadData fills the caches.
            SystemNode = ServiceHelper.CheckDb(session, true);
            ReloadData(session);

            // лицензия: файл лицензии из БД (ключ защиты держит транспортная служба)
            var dbVersion = new Version(session.Query<DbSystemProperty>().First(c => c.Name == "Db.Version").Value);
            // License usage is loaded for that database version, and loading can be cancelled by
            // the global stopping token.
            var license = VspLicense.LoadFromStore(session, VspLicenseUsing.LoadUsing(session, dbVersion), false, VspGlobal.StoppingToken);
            // The using declaration holds the LicenseBag write lock until the method ends, so the
            // license and its change tick are updated together.
            using var ticket = LicenseBag.Write();
            ticket.Object.License = license;
            ticket.Object.LastChangedTime = VspCommonHelper.GetTickCount();
        }
    }
}
