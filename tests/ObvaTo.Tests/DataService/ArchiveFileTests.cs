using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;
using ObvaTo.Drivers;
using ObvaTo.Guardant;
using ObvaTo.Services;
using ObvaTo.Tests.AppService;
using Xunit;
using static ObvaTo.Tests.DataService.InProcessDataService;

namespace ObvaTo.Tests.DataService
{
    [Collection("DataServiceCore")]
    public class ArchiveFileTests
    {
        /// <summary>
        /// A TSRV-024M day archive polled in the text form (.ast): the data service's archive part writes the file
        /// (CreateFile, then SaveDataAsdt with the transport's answer) and its file parser reads it back through
        /// AdapterHelper.GetAdapterFile. Without a licence the device type is refused and no row is stored; with a
        /// licence placed in the service's licence holder the rows reach the device's archive table.
        /// </summary>
        [Fact]
        public void PollArchiveFileRowsReachTheDeviceArchive()
        {
            using var env = new ServiceTestEnvironment();
            var (tableInfo, groupDef, equipDef, rows) = CreateDevice(env);

            // The data service's core in this process; its data folder in a folder of the test.
            using var dataFolder = new DataFolder();
            using var service = new InProcessDataService(env, "ast-tests");

            foreach (var licensed in new[] { false, true })
            {
                if (licensed)
                {
                    // A licence in force placed in the service's licence holder.
                    service.PlaceLicence(new VspLicense());
                }

                var part = WriteFile(tableInfo, groupDef, equipDef);

                // The file parser of that part, as the poll starts it.
                Assert.True((bool)Call(New("FileParserTask", part), "ParseFile", CancellationToken.None));

                Assert.Equal(licensed ? "10.25 20.5 30.75" : null, rows());
            }
        }

        /// <summary>
        /// The data reader's archive file loader (VspFormAsdvLoader, "Принять данные из АСДВ") on such a file: read by
        /// the file's adapter with the licence placed in the service's licence holder, and each table saved through
        /// DsHelper's save task for the device's node, as the loader does; the data service program stores the rows in
        /// the device's archive table.
        /// </summary>
        [Fact]
        public void LoadedArchiveFileRowsAreSavedInTheDeviceArchive()
        {
            using var env = new ServiceTestEnvironment();
            var (tableInfo, groupDef, equipDef, rows) = CreateDevice(env);
            env.StartService("ObvaTo.Services.AppService", env.AppServicePort);
            env.StartService("ObvaTo.Services.DataService", env.DataServicePort);
            using var client = env.ConnectClient();

            using var dataFolder = new DataFolder();
            using var service = new InProcessDataService(env, "ast-loader-tests");
            var license = new VspLicense();
            service.PlaceLicence(license);
            // The poll's part ends and closes its file.
            var part = WriteFile(tableInfo, groupDef, equipDef);
            Call(part, "CloseFile", false);
            var filePath = (string)Get(part, "FilePath");

            // The loader's read (worker_Work): the file's adapter loads it with the licence.
            var adapterFile = AdapterHelper.GetAdapterFile(filePath);
            using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            using (var session = client.CreateUnitOfWork(true))
                Assert.Equal(ErrorEnum.Ok, adapterFile.Load(session, license, stream));
            var equip = Assert.Single(adapterFile.Equips);

            // The loader's save (NextStep): a save task of the device's table for its node, through DsHelper.
            var task = new DsHelperTaskSaveData { SystemNodeId = env.SystemNodeId, EquipTable = new ArchiveEquipTable(equip.EquipDef, Assert.Single(equip.ArchiveTables)), UserId = client.UserId, PollDataSource = PollDataSourceEnum.VspConfAllow };
            task.ProcessStyle |= RequestProcessStyleEnum.SaveData;
            using var stopped = new ManualResetEventSlim();
            using var dsHelper = new DsHelper { Client = client };
            dsHelper.Stopped += (s, e) => stopped.Set();
            dsHelper.Start(new Dictionary<int, List<DsHelperTask>> { [env.SystemNodeId] = new List<DsHelperTask> { task } });
            Assert.True(stopped.Wait(TimeSpan.FromSeconds(60)), env.Output("ObvaTo.Services.DataService"));

            Assert.Equal(ErrorEnum.Ok, task.Result);
            Assert.Equal("10.25 20.5 30.75", rows());
            // The loader's source of the data is kept as the device's last one.
            Assert.Equal(((int)PollDataSourceEnum.VspConfAllow).ToString(), env.Database.Scalar("select \"Value\" from \"EquipProperty\" where \"EquipId\" = $1 and \"Name\" = $2", equipDef.Id, "LastEquipPollDataSource"));
        }

        /// <summary>
        /// A device's current values of one poll time saved three times by the data service's saver of current values, as
        /// its file parser saves them: the second save changes one of the two stored values, the third both of them.
        /// </summary>
        [Fact]
        public void CurrentValuesSavedAgainReplaceTheStoredValues()
        {
            using var env = new ServiceTestEnvironment();
            var (_, _, equipDef, _) = CreateDevice(env);
            using var service = new InProcessDataService(env, "current-tests");
            var pollTime = new DateTime(2026, 11, 1, 12, 0, 0, DateTimeKind.Utc);
            object Save(params (int Param, string Value)[] values)
            {
                var table = new System.Data.DataTable();
                foreach (var (name, type) in new[] { ("EquipId", typeof(int)), ("PollTimeUtc", typeof(DateTime)), ("EquipTypeParamId", typeof(int)), ("ChannelNumber", typeof(int)), ("TimeUtc", typeof(DateTime)), ("Error", typeof(int)), ("Value", typeof(string)), ("MeasureUnit", typeof(int)) })
                    table.Columns.Add(name, type);
                foreach (var (param, value) in values)
                    table.Rows.Add(equipDef.Id, pollTime, param, 0, pollTime, (int)ErrorEnum.Ok, value, DBNull.Value);
                using var database = new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(env.Database.DataSource), AutoCreateOption.SchemaAlreadyExists, true), DataLayerTypeEnum.Simple);
                return Type.GetType("ObvaTo.Services.DataService.PollDataHelper, ObvaTo.Services.DataService").GetMethod("SaveCurrent", Members).Invoke(null, new object[] { database, equipDef, table, null });
            }

            Assert.Equal(ErrorEnum.Ok, Save((1, "1"), (2, "2")));
            Assert.Equal(ErrorEnum.Ok, Save((1, "3")));
            // The statistics that PostgreSQL's autovacuum gathers: the stored rows are then read in the order they are kept,
            // the changed one last.
            env.Database.Execute("analyze");
            Assert.Equal(ErrorEnum.Ok, Save((1, "4"), (2, "5")));
            Assert.Equal("4 5", env.Database.Scalar($"select string_agg(\"Value\", ' ' order by \"EquipTypeParamId\") from \"{EquipTypeInfo.GetCurrentTableName()}\" where \"EquipId\" = $1", equipDef.Id));
        }

        /// <summary>The install path in a folder of the test while it lives (the data service's data folder is under it).</summary>
        sealed class DataFolder : IDisposable
        {
            readonly string installPath = VspGlobal.RegistrySettings.InstallPath;

            public DataFolder() => VspGlobal.RegistrySettings.InstallPath = Directory.CreateTempSubdirectory().FullName;

            public void Dispose()
            {
                Directory.Delete(VspGlobal.RegistrySettings.InstallPath, true);
                VspGlobal.RegistrySettings.InstallPath = installPath;
            }
        }

        /// <summary>
        /// A TSRV-024M device with settings from 1 October; its day archive table, and its stored heat by day in that
        /// table (null while the table does not exist).
        /// </summary>
        static (TableInfo, GroupConnectionDef, EquipDef, Func<object>) CreateDevice(ServiceTestEnvironment env)
        {
            var tableInfo = EquipTypeHelper.FindEquipType(EquipTypeCodeEnum.TSRV_024M).FindArchiveTable(ArchiveTypeEnum.Day);
            using var database = new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(env.Database.DataSource), AutoCreateOption.SchemaAlreadyExists, true), DataLayerTypeEnum.Simple);
            using var bag = database.CreateSessionBag<UnitOfWork, UnitOfWork>();
            var uow = bag.SessionSpDef;
            var group = new DbGroupConnection(uow) { Name = "Группа", SystemNodeId = uow.GetObjectByKey<DbSystemNode>(env.SystemNodeId), Type = (int)ConnectionTypeEnum.ComPort_RSEthernet };
            var equip = new DbEquip(uow) { Name = "Теплосчётчик", SerialNumber = "1", EquipTypeId = new DbEquipType(uow) { Name = "ТСРВ-024М", Code = (int)EquipTypeCodeEnum.TSRV_024M, Guid = Guid.NewGuid().ToString("D") }, GroupConnectionId = group };
            var setting = new DbEquipSetting(uow) { EquipId = equip, TimeStart = new DateTime(2026, 10, 1) };
            new DbEquipSettingValue(uow) { EquipSettingId = setting, Name = "Version", Value = "76.30.03" };
            uow.CommitChanges();
            var classInfo = tableInfo.GetXPClassInfo(bag.SessionSpData, ArchiveTableTypeEnum.Natural);
            var (naturalTable, heatField, equipId) = (classInfo.TableName, classInfo.FindMember("Wтс1").MappingField, equip.Id);
            var rows = $"select string_agg(\"{heatField}\"::text, ' ' order by \"TimeStamp\") from \"{naturalTable}\" where \"EquipId\" = $1";
            return (tableInfo, GroupConnectionDef.FromDb(group), EquipDef.FromDb(equip, true),
                () => env.Database.Scalar($"select to_regclass('\"{naturalTable}\"')::text") is DBNull ? null : env.Database.Scalar(rows, equipId) as string);
        }

        /// <summary>
        /// The data service's archive poll part for 1 to 3 November writes its file (.ast) and the transport's answer:
        /// the table header and a row a day (each number the day times 10.25); returns the part.
        /// </summary>
        static object WriteFile(TableInfo tableInfo, GroupConnectionDef groupDef, EquipDef equipDef)
        {
            var equip = New("DsEquip", New("DsSession", groupDef, null), DriverHelper.GetDriver(EquipTypeCodeEnum.TSRV_024M), equipDef);
            var preTask = New("PreTaskPollArchive");
            preTask.GetType().GetProperty("TableInfo", Members).SetValue(preTask, tableInfo);
            var part = New("DsEquipTaskPollArchivePart", New("DsEquipTaskPollArchive", equip, preTask), new ArchiveTimeStampInterval(new ArchiveTimeStamp(tableInfo.Span, new DateTime(2026, 11, 1)), new ArchiveTimeStamp(tableInfo.Span, new DateTime(2026, 11, 3))));
            Assert.True((bool)Call(part, "CreateFile", new RangeDef(new DateTime(2026, 11, 1), new DateTime(2026, 11, 3)), new AsdvJob(), new ParamDef { Id = tableInfo.ParamId }));
            var answer = new RequestDef { ParamId = tableInfo.ParamId, Value = new[] { "Time", "Wтс1" }.SetFramesAndJoin() };
            for (var time = new DateTime(2026, 11, 1); time.Day <= 3; time = time.AddDays(1))
                answer.Rows.Add(new Row(new TableKey(time)) { Value = new[] { time.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu), (10.25 * time.Day).ToString("R", CultureInfo.InvariantCulture) }.SetFramesAndJoin() });
            Assert.True((bool)Call(part, "SaveDataAsdt", new TsResponseContent { Error = ErrorEnum.Ok, Responses = { answer } }));
            Call(part, "CompleteFileWrite");
            Assert.EndsWith(".ast", (string)Get(part, "FilePath"));
            return part;
        }
    }
}
