using System;
using System.IO;
using System.Linq;
using System.Threading;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using ObvaTo.Data;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;
using ObvaTo.Services;
using ObvaTo.Tests.AppService;
using Xunit;

namespace ObvaTo.Tests.DataService
{
    public class MeasureSchemeTests
    {
        /// <summary>
        /// The data service program's table statistic task finds a measure point on the shipped scheme bound to a device
        /// with stored day archives and computes the point's day archive from them: the consumed heat of each day is the
        /// device's heat parameter the point maps to.
        /// </summary>
        [Fact]
        public void TableStatisticTaskComputesTheMeasurePointArchive()
        {
            using var env = new ServiceTestEnvironment();
            // The device's day archive as the data service keeps it: rows of the present table from 1 to 5 November.
            var (_, heat) = CreatePoint(env, ArchiveTableTypeEnum.Present);

            // The data service program, whose table statistic task runs until the point's day archive holds the five days.
            env.StartService("ObvaTo.Services.DataService", env.DataServicePort);

            // The point's consumed heat of each day, 1 to 5 November: the device's Wтс1 of that day.
            Assert.Equal("10.25 20.5 30.75 41 51.25", WaitForDays(heat, 5));
        }

        /// <summary>
        /// A day stored in the device's archive after the point's archive was computed reaches the point as well: the row
        /// is saved by the data service program on a save-data request sent as the import sends its parts (the service
        /// is left to process them), and the table statistic task computes the point's new day.
        /// </summary>
        [Fact]
        public void DeviceRowSavedLaterReachesTheMeasurePoint()
        {
            using var env = new ServiceTestEnvironment();
            // The device's archive as read from it: rows of the natural table from 1 to 5 November.
            var (equip, heat) = CreatePoint(env, ArchiveTableTypeEnum.Natural);
            env.StartService("ObvaTo.Services.DataService", env.DataServicePort);
            WaitForDays(heat, 5);

            var tableInfo = EquipTypeHelper.FindEquipType(EquipTypeCodeEnum.TSRV_024M).FindArchiveTable(ArchiveTypeEnum.Day);
            var table = new ArchiveTable { TableInfoBag = new TableInfoBag(tableInfo), ArchiveHeaders = new[] { "Wтс1" } };
            table.Rows.Add(new ArchiveTableRow(new ArchiveTimeStamp(tableInfo.Span, new DateTime(2026, 11, 6)), new[] { "61.5" }));
            using var client = new VspServiceClientCallback();
            client.Open(new Uri($"http://127.0.0.1:{env.DataServicePort}"), CancellationToken.None, TimeSpan.FromSeconds(10));
            var message = new VspGrpcRequest { SenderType = VspMessageEndPointTypeEnum.Client, SenderSystemNodeId = env.SystemNodeId, RecipientType = VspMessageEndPointTypeEnum.DataService, RecipientSystemNodeId = env.SystemNodeId };
            message.SetData(new DsSaveDataRequestContent { Equip = equip, PollDataType = PollDataTypeEnum.ArchiveDay, Table = table, DontMakePresent = true, DontMakeStatistic = true });
            Assert.Equal(ErrorEnum.Ok, client.Request(message, CancellationToken.None).GetData<VspContentResponse>().Error);

            Assert.Equal("10.25 20.5 30.75 41 51.25 61.5", WaitForDays(heat, 6));
        }

        /// <summary>
        /// The device's hour rows saved by the data service program on a save-data request reach the measure point's hour
        /// archive, whose table name (Table_Scheme_G, the scheme's Guid in 32 hex digits, _Hour) is 51 characters long.
        /// </summary>
        [Fact]
        public void DeviceHourRowsReachTheMeasurePointHourArchive()
        {
            using var env = new ServiceTestEnvironment();
            var (equip, heat) = CreatePoint(env, ArchiveTableTypeEnum.Natural);
            env.StartService("ObvaTo.Services.DataService", env.DataServicePort);
            WaitForDays(heat, 5);

            // The device's Wтс1 of the hours 01:00 and 02:00 on 6 November.
            var tableInfo = EquipTypeHelper.FindEquipType(EquipTypeCodeEnum.TSRV_024M).FindArchiveTable(ArchiveTypeEnum.Hour);
            var table = new ArchiveTable { TableInfoBag = new TableInfoBag(tableInfo), ArchiveHeaders = new[] { "Wтс1" } };
            table.Rows.Add(new ArchiveTableRow(new ArchiveTimeStamp(tableInfo.Span, new DateTime(2026, 11, 6, 1, 0, 0)), new[] { "1.5" }));
            table.Rows.Add(new ArchiveTableRow(new ArchiveTimeStamp(tableInfo.Span, new DateTime(2026, 11, 6, 2, 0, 0)), new[] { "2.5" }));
            using var client = new VspServiceClientCallback();
            client.Open(new Uri($"http://127.0.0.1:{env.DataServicePort}"), CancellationToken.None, TimeSpan.FromSeconds(10));
            var message = new VspGrpcRequest { SenderType = VspMessageEndPointTypeEnum.Client, SenderSystemNodeId = env.SystemNodeId, RecipientType = VspMessageEndPointTypeEnum.DataService, RecipientSystemNodeId = env.SystemNodeId };
            message.SetData(new DsSaveDataRequestContent { Equip = equip, PollDataType = PollDataTypeEnum.ArchiveHour, Table = table, DontMakePresent = true, DontMakeStatistic = true });
            Assert.Equal(ErrorEnum.Ok, client.Request(message, CancellationToken.None).GetData<VspContentResponse>().Error);

            // The point's consumed heat of the two hours, from its hour table.
            var schemeInfo = SchemeInfo.Load(FileStore.FromFile(Path.Combine(AppContext.BaseDirectory, "install", "Schemes", "SO.sch")));
            var hourTable = SchemeHelper.GetArchiveTableName(schemeInfo, ArchiveTypeEnum.Hour);
            var sql = $"select string_agg(\"{schemeInfo.FindParam(CommonParamEnum.ThermalEnergyConsumedSO).GetFieldName()}\"::text, ' ' order by \"TimeStamp\") from \"{hourTable}\" having count(*) = $1";
            Assert.Equal("1.5 2.5", WaitForDays(hours => env.Database.Scalar($"select to_regclass('\"{hourTable}\"')::text") is DBNull ? null : env.Database.Scalar(sql, hours), 2));
        }

        /// <summary>
        /// A TSRV-024M device with settings from 1 October, its rows of 1 to 5 November in its day archive table of the
        /// given kind (each number the day times 10.25), and a measure point on the shipped scheme bound to it whose
        /// consumed heat is the device's Wтс1; returns the device and the point's consumed heat by day once its day archive
        /// holds the given number of days (null before).
        /// </summary>
        static (EquipDef, Func<int, object>) CreatePoint(ServiceTestEnvironment env, ArchiveTableTypeEnum tableType)
        {
            var tableInfo = EquipTypeHelper.FindEquipType(EquipTypeCodeEnum.TSRV_024M).FindArchiveTable(ArchiveTypeEnum.Day);
            using var database = new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(env.Database.DataSource), AutoCreateOption.SchemaAlreadyExists, true), DataLayerTypeEnum.Simple);
            using var bag = database.CreateSessionBag<UnitOfWork, UnitOfWork>();
            var uow = bag.SessionSpDef;
            var scheme = new DbScheme(uow);
            SchemeInfo schemeInfo;
            (schemeInfo = SchemeInfo.Load(FileStore.FromFile(Path.Combine(AppContext.BaseDirectory, "install", "Schemes", "SO.sch")))).Save(FileStore.FromDatabase(scheme));
            var group = new DbGroupConnection(uow) { Name = "Группа", SystemNodeId = uow.GetObjectByKey<DbSystemNode>(env.SystemNodeId), Type = (int)ConnectionTypeEnum.ComPort_RS232 };
            var equip = new DbEquip(uow) { Name = "Теплосчётчик", SerialNumber = "1", EquipTypeId = new DbEquipType(uow) { Name = "ТСРВ-024М", Code = (int)EquipTypeCodeEnum.TSRV_024M, Guid = Guid.NewGuid().ToString("D") }, GroupConnectionId = group };
            // The device's settings from 1 October as read from it: version, units, contract hour and day.
            var setting = new DbEquipSetting(uow) { EquipId = equip, TimeStart = new DateTime(2026, 10, 1) };
            foreach (var (name, value) in new[] { ("Version", "76.30.03"), ("UnitCode1", "1"), ("UnitCode2", "1"), ("UnitCode3", "1"), ("UnitCode4", "1"), ("UnitCode5", "1"), ("UnitCode6", "0"), ("UnitCode7", "1") })
                new DbEquipSettingValue(uow) { EquipSettingId = setting, Name = name, Value = value };
            var node = new DbNode(uow) { Name = "Объект", Type = (int)NodeTypeEnum.Ordinary };
            var point = new DbMeasureScheme(uow) { Name = "Точка", NodeId = node, SchemeId = scheme, NodeEquipId = new DbNodeEquip(uow) { NodeId = node, EquipId = equip }, TimeStart = new DateTime(2026, 1, 1) };
            new DbMeasureSchemeParam(uow) { MeasureSchemeId = point, CommonParam = (int)CommonParamEnum.ThermalEnergyConsumedSO, ArchiveMeasureParam = "Wтс1" };
            uow.CommitChanges();

            var classInfo = bag.SessionSpData.Dictionary.CreateSpDataTableInfoClass(tableInfo, tableType);
            database.CreateArchiveTableIfNotExists("{VSpDb:spbase}", classInfo, SystemMessageObjectTypeEnum.Equip, PollDataTypeEnum.ArchiveDay);
            for (var time = new DateTime(2026, 11, 1); time <= new DateTime(2026, 11, 5); time = time.AddDays(1))
            {
                var row = (DbBaseArchive)classInfo.CreateNewObject(bag.SessionSpData);
                row.Key.EquipId = equip.Id;
                row.Key.TimeStamp = new ArchiveTimeStamp(tableInfo.Span, time).ToInt();
                row.SetMemberValue(DbBaseArchive.StoreFields.Time, time);
                foreach (var member in classInfo.PersistentProperties.Cast<DevExpress.Xpo.Metadata.XPMemberInfo>().Where(m => m.MemberType == typeof(double?) || m.MemberType == typeof(double)))
                    member.SetValue(row, 10.25 * time.Day);
            }
            bag.SessionSpData.CommitChanges();
            var table = schemeInfo.GetXPClassInfo(bag.SessionSpData, ArchiveTypeEnum.Day).TableName;
            var sql = $"select string_agg(\"{schemeInfo.FindParam(CommonParamEnum.ThermalEnergyConsumedSO).GetFieldName()}\"::text, ' ' order by \"TimeStamp\") from \"{table}\" where \"MeasureSchemeId\" = $1 having count(*) = $2";
            return (EquipDef.FromDb(equip, false), days => env.Database.Scalar($"select to_regclass('\"{table}\"')::text") is DBNull ? null : env.Database.Scalar(sql, point.Id, days));
        }

        /// <summary>The point's consumed heat by day once its day archive holds the given number of days (two minutes at most).</summary>
        static object WaitForDays(Func<int, object> heat, int days)
        {
            var until = DateTime.UtcNow.AddSeconds(120);
            while (heat(days) == null && DateTime.UtcNow < until)
                Thread.Sleep(1000);
            return heat(days);
        }
    }
}
