/*
 * These tests each build a fresh PostgreSQL test database and reach it through XPO providers,
 * except the catalogue lookup, which needs no database. They check schema creation, and objects
 * saved by one VspDatabase and seen by a second one through data events. They also check that an
 * equipment type's hour archive table is made on demand and holds rows, that a present row is
 * computed from an uncommitted archive row, and that a scheme sync keeps stored schemes when a
 * scheme file fails to load. Setup providers are disposed before the databases under test open
 * their own providers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using ObvaTo.Data;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SpDef;
using Xunit;

namespace ObvaTo.Tests.Data
{
    public class DataJobsTests
    {
        [Fact]
        public void SchemaIsCreatedOnAnEmptyDatabase()
        {
            // The new database starts with no storage tables, so the check after CreateSchema
            // proves it made them.
            using var database = new PgTestDatabase();
            using var provider = database.CreateProvider();
            Assert.Empty(provider.GetStorageTablesList(false));

            VspDataHelper.CreateSchema(provider);

            var tables = provider.GetStorageTablesList(false);
            // Expected tables are those of persistent classes in DbUser's namespace; Distinct
            // drops repeated names where several classes map to one table.
            var expected = VspDataHelper.XpoDictionary.Classes.Cast<XPClassInfo>()
                .Where(c => c.IsPersistent && c.FullName.StartsWith(typeof(DbUser).Namespace))
                .Select(c => c.TableName).Distinct().ToList();
            // Assert.All passes on an empty list, so this count keeps the test from passing when
            // the filter finds no classes.
            Assert.True(expected.Count > 100);
            Assert.All(expected, name => Assert.Contains(name, tables));
        }

        [Fact]
        public void SavedObjectsAreReadBackChangedAndSeenAsDataEvents()
        {
            using var database = new PgTestDatabase();
            using (var setupProvider = database.CreateProvider())
                database.CreateSchemaWithTriggers(setupProvider);

            // Observer and writer have providers of their own, so the writer's changes reach the
            // observer only through the database, which the Remote source check below relies on.
            using var observer = new VspDatabase(database.CreateProvider(), DataLayerTypeEnum.Simple);
            using var writer = new VspDatabase(database.CreateProvider(), DataLayerTypeEnum.Simple);
            using var observerSession = observer.CreateSession();
            using var subscriber = new TestSubscriber();
            // Only DbUser and DbEquip are targeted; the type, node and link objects saved below
            // are not expected among the events.
            observer.SubscribeToDataEvents(observerSession, subscriber, SubscriberTarget.Object, typeof(DbUser), typeof(DbEquip));

            int userId, equipId;
            // Ids are read only after CommitChanges, once the database has given the new rows
            // their keys.
            using (var uow = writer.CreateUnitOfWork())
            {
                var user = new DbUser(uow) { Name = "ivanov", Enabled = true };
                var equipType = new DbEquipType(uow) { Name = "КАРАТ-307", Code = 1, Guid = Guid.NewGuid().ToString("D") };
                var node = new DbNode(uow) { Name = "ул. Мира, 1" };
                var equip = new DbEquip(uow) { Name = "Тепловычислитель", SerialNumber = "1234", EquipTypeId = equipType };
                new DbNodeEquip(uow) { NodeId = node, EquipId = equip };
                uow.CommitChanges();
                userId = user.Id;
                equipId = equip.Id;
            }

            // A fresh unit of work reads the rows back from the database, including the node
            // reached through the DbNodeEquip link.
            using (var uow = writer.CreateUnitOfWork())
            {
                var user = uow.GetObjectByKey<DbUser>(userId);
                Assert.Equal("ivanov", user.Name);
                var equip = uow.GetObjectByKey<DbEquip>(equipId);
                Assert.Equal("1234", equip.SerialNumber);
                Assert.Equal("ул. Мира, 1", equip.NodeEquips.Single().NodeId.Name);
                // The rename is what should give the observer an Update event for the user.
                user.Name = "petrov";
                uow.CommitChanges();
            }

            // SyncDataEvents must report true before the subscriber's list is checked.
            Assert.True(observer.SyncDataEvents(null, true));

            // The user event must be an Update from a Remote source; the equipment was only
            // inserted, so any event for it is enough.
            Assert.Contains(subscriber.Events, e => e.ClassInfo.ClassType == typeof(DbUser) && e.Id == userId
                && e.EventType == DataEventTypeEnum.Update && e.Source == DataEventSourceEnum.Remote);
            Assert.Contains(subscriber.Events, e => e.ClassInfo.ClassType == typeof(DbEquip) && e.Id == equipId);
            // The observer's own unit of work must see the writer's new name.
            using (var uow = observer.CreateUnitOfWork())
                Assert.Equal("petrov", uow.GetObjectByKey<DbUser>(userId).Name);
        }

        [Fact]
        public void EquipmentCatalogueLoadsAndFindsATypeByItsCode()
        {
            // The catalogue is loaded by Init; no database is used here.
            InitHelperOfData.Init();

            var equipType = EquipTypeHelper.FindEquipType(EquipTypeCodeEnum.Karat307);

            Assert.NotNull(equipType);
            Assert.Equal(EquipTypeCodeEnum.Karat307, equipType.Code);
            Assert.Equal("КАРАТ-307", equipType.Name);
            // The hour archive table found here is the one the next test creates in the database.
            Assert.NotNull(equipType.FindArchiveTable(ArchiveTypeEnum.Hour));
        }

        [Fact]
        public void DeviceArchiveTableIsCreatedOnDemandAndTakesRows()
        {
            using var database = new PgTestDatabase();
            using (var setupProvider = database.CreateProvider())
                database.CreateSchemaWithTriggers(setupProvider);
            var tableInfo = EquipTypeHelper.FindEquipType(EquipTypeCodeEnum.Karat307).FindArchiveTable(ArchiveTypeEnum.Hour);

            using var db = new VspDatabase(database.CreateProvider(), DataLayerTypeEnum.Simple);
            using var bag = db.CreateSessionBag<UnitOfWork, UnitOfWork>();
            // The class for the archive table is built at run time from the catalogue's table
            // info, in its Natural kind.
            var classInfo = bag.SessionSpData.Dictionary.CreateSpDataTableInfoClass(tableInfo, ArchiveTableTypeEnum.Natural);
            // The table must not exist before the create call.
            Assert.False(db.ExistTable("{VSpDb:spbase}", classInfo));

            // The first call creates the table and returns true; the second finds it and returns
            // false.
            Assert.True(db.CreateArchiveTableIfNotExists("{VSpDb:spbase}", classInfo, SystemMessageObjectTypeEnum.Equip, PollDataTypeEnum.ArchiveHour));
            Assert.False(db.CreateArchiveTableIfNotExists("{VSpDb:spbase}", classInfo, SystemMessageObjectTypeEnum.Equip, PollDataTypeEnum.ArchiveHour));

            var time = new DateTime(2024, 3, 5, 14, 0, 0);
            // The row's key is equipment id 7, with no DbEquip row of that id, and a timestamp
            // turned into an int from the table's span and the time.
            var row = (DbBaseArchive)classInfo.CreateNewObject(bag.SessionSpData);
            row.Key.EquipId = 7;
            row.Key.TimeStamp = new ArchiveTimeStamp(tableInfo.Span, time).ToInt();
            row.SetMemberValue(DbBaseArchive.StoreFields.Time, time);
            bag.SessionSpData.CommitChanges();

            // A separate Session bag reads the row back, so the check does not see the writer's
            // objects in memory.
            using var reader = db.CreateSessionBag<Session, Session>();
            var rows = reader.SessionSpData.GetObjects(classInfo, null, null, 0, false, true).Cast<DbBaseArchive>().ToList();
            Assert.Single(rows);
            Assert.Equal(7, rows[0].Key.EquipId);
            // The stored time must come back unchanged.
            Assert.Equal(time, rows[0].GetMemberValue(DbBaseArchive.StoreFields.Time));
        }

        /// <summary>
        /// The present archive of a TSRV-026 hour row keeps the hours of heating work: the hour less the
        /// disconnection, power-loss and out-of-mode times read in minutes (15, 0 and 15 give half an hour).
        /// </summary>
        [Fact]
        public void Tsrv026HourRowGivesHeatingWorkInHours()
        {
            using var database = new PgTestDatabase();
            using (var setupProvider = database.CreateProvider())
                database.CreateSchemaWithTriggers(setupProvider);
            var tableInfo = EquipTypeHelper.FindEquipType(EquipTypeCodeEnum.TSRV_026).FindArchiveTable(ArchiveTypeEnum.Hour);

            using var db = new VspDatabase(database.CreateProvider(), DataLayerTypeEnum.Simple);
            using var bag = db.CreateSessionBag<UnitOfWork, UnitOfWork>();
            var classInfo = bag.SessionSpData.Dictionary.CreateSpDataTableInfoClass(tableInfo, ArchiveTableTypeEnum.Natural);
            var time = new DateTime(2024, 3, 5, 14, 0, 0);
            var row = (DbBaseArchive)classInfo.CreateNewObject(bag.SessionSpData);
            row.Key.EquipId = 7;
            row.Key.TimeStamp = new ArchiveTimeStamp(tableInfo.Span, time).ToInt();
            row.SetMemberValue(DbBaseArchive.StoreFields.Time, time);
            // The minute values go in by field name; the row is never committed, so MakePresent
            // works on it in memory.
            foreach (var (name, minutes) in new[] { ("Tоткт", 15.0), ("Tоткг", 15.0), ("Tпит", 0.0), ("Tреж", 15.0) })
                row.SetMemberValue(name, minutes);

            // The DbEquip carries id 7 to match the row key; no present rows or settings exist
            // yet.
            var present = PresentHelper.MakePresent(bag, new DbEquip(bag.SessionSpDef) { Id = 7 }, new TableInfoBag(tableInfo),
                new List<DbBaseArchive> { row }, new List<DbBaseArchivePresent>(), new List<EquipSettingsInfo>(), false, null);

            // 60 minutes less 15, 0 and 15 leave 30 minutes, so 0.5 hours, compared to 9 decimal
            // places.
            Assert.Equal(0.5, Convert.ToDouble(present.Single().GetMemberValue("Tнарт")), 9);
            Assert.Equal(0.5, Convert.ToDouble(present.Single().GetMemberValue("Tнарг")), 9);
        }

        /// <summary>
        /// A scheme sync that meets a scheme file it cannot load (here one that is not XML) deletes no stored scheme:
        /// that file may be the one behind it, so no row counts as having no file.
        /// </summary>
        [Fact]
        public void SchemeSyncKeepsStoredSchemesWhenAFileFailsToLoad()
        {
            using var database = new PgTestDatabase();
            using (var setupProvider = database.CreateProvider())
                database.CreateSchemaWithTriggers(setupProvider);
            using var db = new VspDatabase(database.CreateProvider(), DataLayerTypeEnum.Simple);
            // A system scheme is stored first, so the sync has a row it could delete.
            var scheme = new SchemeInfo(SchemeSystemTypeEnum.HVS, new[] { new SchemeChannelKey(SchemeChannelTypeEnum.HVS) }) { Name = "ХВС", IsSystem = true };
            using (var uow = db.CreateUnitOfWork())
            {
                scheme.Save(FileStore.FromDatabase(new DbScheme(uow)));
                uow.CommitChanges();
            }
            // The unloadable file goes into the common system scheme folder under a random name,
            // so it cannot clash with another scheme file there.
            var folder = VspGlobal.GetPath(VspPathInfo.Create(VspPathStoreEnum.Common, VspPathEnum.SystemScheme));
            var file = System.IO.Path.Combine(folder, Guid.NewGuid().ToString("N") + "." + VspGlobal.FileExtentions.SchemeFile);
            System.IO.Directory.CreateDirectory(folder);
            System.IO.File.WriteAllText(file, "not a scheme");
            try
            {
                using var uow = db.CreateUnitOfWork();
                SchemeHelper.Sync(uow, true);
                uow.CommitChanges();
            }
            finally
            {
                System.IO.File.Delete(file);
            }

            // The stored scheme must still be there after the sync.
            using (var uow = db.CreateUnitOfWork())
                Assert.Contains(uow.Query<DbScheme>().ToList(), it => it.Guid == scheme.Guid.ToString("D"));
        }

        /// <summary>
        /// Records each data event in the order it arrives; Dispose raises Disposed for whoever
        /// listens.
        /// </summary>
        private sealed class TestSubscriber : ISubscriberToObject
        {
            public List<DataEventToObjectEventArgs> Events { get; } = new List<DataEventToObjectEventArgs>();
            public event EventHandler Disposed;
            public bool IsDisposed { get; private set; }
            public void DataEventToObject(object sender, DataEventToObjectEventArgs args) => Events.Add(args);
            public void Dispose()
            {
                IsDisposed = true;
                Disposed?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
