using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using ObvaTo.Data;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SpDef;
using ObvaTo.Guardant;
using ObvaTo.Tests.AppService;
using Xunit;
using static ObvaTo.Tests.DataService.InProcessDataService;

namespace ObvaTo.Tests.DataService
{
    /// <summary>The data service's core in the test process reads the process-wide settings (VspGlobal.ServerConfiguration),
    /// which other tests set to their own databases, so these tests run alone.</summary>
    [CollectionDefinition("DataServiceCore", DisableParallelization = true)]
    public class DataServiceCore
    {
    }

    /// <summary>
    /// The data service's core made in this process as its program makes it, on the environment's database: the settings
    /// it reads, its log (in a folder of its own, removed with it) and its first read of the database.
    /// </summary>
    sealed class InProcessDataService : IDisposable
    {
        internal const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        readonly string logPath = Directory.CreateTempSubdirectory().FullName;
        readonly VspLog log;
        readonly VspDatabase database;
        readonly Session session;

        internal object Core { get; }

        internal InProcessDataService(ServiceTestEnvironment env, string logName)
        {
            var (ds, configured) = (env.Database.DataSource, VspGlobal.ServerConfiguration.DataSource);
            (configured.Provider, configured.Server, configured.Port, configured.Database, configured.User, configured.Password) = (ds.Provider, ds.Server, ds.Port, ds.Database, ds.User, ds.Password);
            (VspGlobal.ServerConfiguration.SystemNode.Id, VspGlobal.RegistrySettings.InstanceId) = (env.SystemNodeId, env.InstanceId);
            var program = Type.GetType("ObvaTo.Services.DataService.Program, ObvaTo.Services.DataService");
            log = new VspLog(new VspLogConfiguration { MinLogLevel = Microsoft.Extensions.Logging.LogLevel.None }, logPath, logName, null);
            program.GetProperty("Log", Members).SetValue(null, log);
            Core = New("ServiceCore", log, ServiceTestEnvironment.FreePort());
            program.GetProperty("ServiceCore", Members).SetValue(null, Core);
            CachedTableCollection.Default.Clear(); // rows another test read from its own database
            database = new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(ds), AutoCreateOption.SchemaAlreadyExists, true), DataLayerTypeEnum.Client, CachedTableCollection.Default, true);
            session = database.CreateSession();
            Core.GetType().GetProperty("DatabaseSession", Members).SetValue(Core, session);
            Call(Core, "DatabaseWorker_InitializeData", session);
        }

        internal static object Get(object target, string name) => target.GetType().GetProperty(name, Members).GetValue(target);
        internal static object Call(object target, string name, params object[] args) => target.GetType().GetMethod(name, Members, args.Select(a => a.GetType()).ToArray()).Invoke(target, args);
        internal static object New(string type, params object[] args) => Activator.CreateInstance(Type.GetType($"ObvaTo.Services.DataService.{type}, ObvaTo.Services.DataService"), Members, null, args, null);

        /// <summary>Places the licence, as the licence store finds it, in the service's licence holder.</summary>
        internal void PlaceLicence(VspLicense license)
        {
            typeof(VspLicense).GetProperty("StoreType").SetValue(license, LicenseStorageTypeEnum.SystemData);
            Call(license, "ApplyUsing", new VspLicenseUsing());
            using (var ticket = (IDisposable)Call(Get(Core, "LicenseBag"), "Write"))
                Get(ticket, "Object").GetType().GetProperty("License", Members).SetValue(Get(ticket, "Object"), license);
        }

        public void Dispose()
        {
            log.Close();
            session.Dispose();
            database.Dispose();
            Directory.Delete(logPath, true);
        }
    }

    [Collection("DataServiceCore")]
    public class ReportTests
    {
        /// <summary>
        /// The data service's report task, started in this process on its core after the core's first read of the
        /// database, finds an active report task of an equipment with stored day archives and saves the equipment's
        /// report of a finished day as a report file row; it runs only behind the licence check, here passed by an
        /// active subscription placed in the service's licence holder.
        /// </summary>
        [Fact]
        public void ReportTaskSavesTheEquipmentReportOfItsArchives()
        {
            using var env = new ServiceTestEnvironment();
            var tableInfo = EquipTypeHelper.FindEquipType(EquipTypeCodeEnum.TSRV_024M).FindArchiveTable(ArchiveTypeEnum.Day);
            int taskId;
            byte[] data;
            using (var database = new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(env.Database.DataSource), AutoCreateOption.SchemaAlreadyExists, true), DataLayerTypeEnum.Simple))
            using (var bag = database.CreateSessionBag<UnitOfWork, UnitOfWork>())
            {
                var uow = bag.SessionSpDef;
                var commonProperties = CommonProperties.FromDb(uow);
                commonProperties.CommonTasksSystemNode = env.SystemNodeId;
                commonProperties.ToDb(uow);
                var group = new DbGroupConnection(uow) { Name = "Группа", SystemNodeId = uow.GetObjectByKey<DbSystemNode>(env.SystemNodeId), Type = (int)ConnectionTypeEnum.ComPort_RS232 };
                var equip = new DbEquip(uow) { Name = "Теплосчётчик", SerialNumber = "1", EquipTypeId = new DbEquipType(uow) { Name = "ТСРВ-024М", Code = (int)EquipTypeCodeEnum.TSRV_024M, Guid = Guid.NewGuid().ToString("D") }, GroupConnectionId = group };
                new DbEquipSetting(uow) { EquipId = equip, TimeStart = new DateTime(2026, 1, 1), Properties = (int)EquipSettingPropertyEnum.SkipCheck };
                // The install's equipment report form, stored as the setup program's report sync stores it.
                var report = new DbReport(uow);
                ReportInfo.Load(FileStore.FromFile(Path.Combine(AppContext.BaseDirectory, "install", "Reports", "Equip.vspr"))).Save(FileStore.FromDatabase(report));
                new DbEquipReport(uow) { EquipId = equip, ReportId = report, DataSource = (int)ReportDataSourceEnum.Day };
                var task = new DbReportTask(uow) { Name = "Ведомости", Active = true, DataSource = (int)ReportDataSourceEnum.Day, StoreType = (int)ReportTaskStoreTypeEnum.Database, RunType = (int)ReportTaskRunTypeEnum.OnCompleteParamsPeriod, PeriodType = (int)ReportPeriodTypeEnum.Default, SourceEquip = (int)ReportTaskSourceEquip.EquipsOrLists, TimeStart = new DateTime(2026, 11, 1), TimeEnd = new DateTime(2026, 11, 1) };
                new DbReportTaskEquip(uow) { ReportTaskId = task, EquipId = equip };
                uow.CommitChanges();
                taskId = task.Id;

                // The device's day archive as the report reads it: rows of the present table from 1 to 3 November.
                var classInfo = bag.SessionSpData.Dictionary.CreateSpDataTableInfoClass(tableInfo, ArchiveTableTypeEnum.Present);
                database.CreateArchiveTableIfNotExists("{VSpDb:spbase}", classInfo, SystemMessageObjectTypeEnum.Equip, PollDataTypeEnum.ArchiveDay);
                for (var time = new DateTime(2026, 11, 1); time <= new DateTime(2026, 11, 3); time = time.AddDays(1))
                {
                    var row = (DbBaseArchive)classInfo.CreateNewObject(bag.SessionSpData);
                    row.Key.EquipId = equip.Id;
                    row.Key.TimeStamp = new ArchiveTimeStamp(tableInfo.Span, time).ToInt();
                    row.SetMemberValue(DbBaseArchive.StoreFields.Time, time);
                    foreach (var member in classInfo.PersistentProperties.Cast<DevExpress.Xpo.Metadata.XPMemberInfo>().Where(m => m.MemberType == typeof(double?) || m.MemberType == typeof(double)))
                        member.SetValue(row, 10.25 * time.Day);
                }
                bag.SessionSpData.CommitChanges();
            }

            // The data service's core in this process, with its settings and its first read of the database; a licence
            // whose subscription is in force placed in its licence holder.
            using (var service = new InProcessDataService(env, "report-tests"))
            {
                var license = new VspLicense();
                typeof(VspLicense).GetProperty("SubscriptionEndTime", Members).SetValue(license, DateTime.Now.AddYears(1));
                service.PlaceLicence(license);

                // The service's table statistic and report tasks, the report task woken until it has saved a report file.
                using var cancellation = new CancellationTokenSource();
                var tasks = new[] { Get(service.Core, "TableStatisticTask"), Get(service.Core, "ReportTask") };
                foreach (var task in tasks)
                    Call(task, "Start", cancellation.Token);
                var until = DateTime.UtcNow.AddSeconds(120);
                while ((data = env.Database.Scalar("select \"Data\" from \"ReportFile\" where \"ReportTaskId\" = $1", taskId) as byte[]) == null && DateTime.UtcNow < until)
                {
                    ((ManualResetEventSlim)Get(tasks[1], "WaitHandle")).Set();
                    Thread.Sleep(1000);
                }
                cancellation.Cancel();
                foreach (var task in tasks)
                    Call(task, "Stop");
            }

            // The saved document (the reports stand-in's rows): the equipment's report for 1 November with that day's values.
            Assert.NotNull(data);
            var document = System.Xml.Linq.XDocument.Load(new MemoryStream(data)).Root;
            Assert.Contains("Теплосчётчик", document.Attribute("Name").Value);
            Assert.Contains("01.11.2026 - 01.11.2026", document.Attribute("Name").Value);
            Assert.Contains(document.Descendants("Row"), r => r.Elements("Cell").Skip(1).FirstOrDefault()?.Value == 10.25.ToString("0.000"));
        }
    }
}
