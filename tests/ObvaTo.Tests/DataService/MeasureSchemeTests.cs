using System;
using System.IO;
using System.Linq;
using System.Threading;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using ObvaTo.Data;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SpDef;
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
            var tableInfo = EquipTypeHelper.FindEquipType(EquipTypeCodeEnum.TSRV_024M).FindArchiveTable(ArchiveTypeEnum.Day);
            SchemeInfo schemeInfo;
            string archiveTable;
            int pointId;
            using (var database = new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(env.Database.DataSource), AutoCreateOption.SchemaAlreadyExists, true), DataLayerTypeEnum.Simple))
            using (var bag = database.CreateSessionBag<UnitOfWork, UnitOfWork>())
            {
                var uow = bag.SessionSpDef;
                var scheme = new DbScheme(uow);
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
                pointId = point.Id;
                archiveTable = schemeInfo.GetXPClassInfo(bag.SessionSpData, ArchiveTypeEnum.Day).TableName;

                // The device's day archive as the data service keeps it: rows of the present table from 1 to 5 November.
                var classInfo = bag.SessionSpData.Dictionary.CreateSpDataTableInfoClass(tableInfo, ArchiveTableTypeEnum.Present);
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
            }

            // The data service program, whose table statistic task runs until the point's day archive holds the five days.
            env.StartService("ObvaTo.Services.DataService", env.DataServicePort);
            var heat = $"select string_agg(\"{schemeInfo.FindParam(CommonParamEnum.ThermalEnergyConsumedSO).GetFieldName()}\"::text, ' ' order by \"TimeStamp\") from \"{archiveTable}\" where \"MeasureSchemeId\" = $1 having count(*) = 5";
            var until = DateTime.UtcNow.AddSeconds(120);
            while ((env.Database.Scalar($"select to_regclass('\"{archiveTable}\"')::text") is DBNull || env.Database.Scalar(heat, pointId) == null) && DateTime.UtcNow < until)
                Thread.Sleep(1000);

            // The point's consumed heat of each day, 1 to 5 November: the device's Wтс1 of that day.
            Assert.Equal("10.25 20.5 30.75 41 51.25", env.Database.Scalar(heat, pointId));
        }
    }
}
