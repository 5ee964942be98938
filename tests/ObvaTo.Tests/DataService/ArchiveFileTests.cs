using System;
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
            var tableInfo = EquipTypeHelper.FindEquipType(EquipTypeCodeEnum.TSRV_024M).FindArchiveTable(ArchiveTypeEnum.Day);
            GroupConnectionDef groupDef;
            EquipDef equipDef;
            string naturalTable, heatField;
            using (var database = new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(env.Database.DataSource), AutoCreateOption.SchemaAlreadyExists, true), DataLayerTypeEnum.Simple))
            using (var bag = database.CreateSessionBag<UnitOfWork, UnitOfWork>())
            {
                var uow = bag.SessionSpDef;
                var group = new DbGroupConnection(uow) { Name = "Группа", SystemNodeId = uow.GetObjectByKey<DbSystemNode>(env.SystemNodeId), Type = (int)ConnectionTypeEnum.ComPort_RSEthernet };
                var equip = new DbEquip(uow) { Name = "Теплосчётчик", SerialNumber = "1", EquipTypeId = new DbEquipType(uow) { Name = "ТСРВ-024М", Code = (int)EquipTypeCodeEnum.TSRV_024M, Guid = Guid.NewGuid().ToString("D") }, GroupConnectionId = group };
                var setting = new DbEquipSetting(uow) { EquipId = equip, TimeStart = new DateTime(2026, 10, 1) };
                new DbEquipSettingValue(uow) { EquipSettingId = setting, Name = "Version", Value = "76.30.03" };
                uow.CommitChanges();
                (groupDef, equipDef) = (GroupConnectionDef.FromDb(group), EquipDef.FromDb(equip, true));
                var classInfo = tableInfo.GetXPClassInfo(bag.SessionSpData, ArchiveTableTypeEnum.Natural);
                (naturalTable, heatField) = (classInfo.TableName, classInfo.FindMember("Wтс1").MappingField);
            }

            // The data service's core in this process; its data folder in a folder of the test.
            var installPath = VspGlobal.RegistrySettings.InstallPath;
            VspGlobal.RegistrySettings.InstallPath = Directory.CreateTempSubdirectory().FullName;
            using var service = new InProcessDataService(env, "ast-tests");

            try
            {
                var rows = $"select string_agg(\"{heatField}\"::text, ' ' order by \"TimeStamp\") from \"{naturalTable}\" where \"EquipId\" = $1";
                foreach (var licensed in new[] { false, true })
                {
                    if (licensed)
                    {
                        // A licence in force placed in the service's licence holder.
                        service.PlaceLicence(new VspLicense());
                    }

                    // The poll's part for 1 to 3 November writes its file and the transport's answer: the table header and a row a day.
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

                    // The file parser of that part, as the poll starts it.
                    Assert.True((bool)Call(New("FileParserTask", part), "ParseFile", CancellationToken.None));

                    Assert.Equal(licensed ? "10.25 20.5 30.75" : null, env.Database.Scalar($"select to_regclass('\"{naturalTable}\"')::text") is DBNull ? null : env.Database.Scalar(rows, equipDef.Id) as string);
                }
            }
            finally
            {
                Directory.Delete(VspGlobal.RegistrySettings.InstallPath, true);
                VspGlobal.RegistrySettings.InstallPath = installPath;
            }
        }
    }
}
