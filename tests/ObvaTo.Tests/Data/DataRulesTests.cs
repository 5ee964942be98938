/*
 * Checks rules the data layer must keep, on a real PostgreSQL database with triggers. New objects
 * get their own keys, and IN lists longer than the XPO limit still find the right rows. Bulk
 * inserts and updates sent straight to the provider are checked, as are large commits and new
 * objects linked to other new objects in the same commit. The other checks cover the sync of
 * present table fields, per-equipment poll settings that fall back to the system ones, and deletes
 * that reach subscribers as remove events. Each test builds its own database, writes through units
 * of work or ModifyData, then reads back in a fresh session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using Xunit;

namespace ObvaTo.Tests.Data
{
    /// <summary>
    /// Rules the data jobs rest on: batches of more than 40 statements go the bulk way
    /// (VspModifyDataHelper), IN lists longer than XpoDefault.MaxInSize go through a temporary
    /// table (VspSelectSqlGenerator), deletes reach subscribers through the triggers.
    /// </summary>
    public class DataRulesTests
    {
        [Fact]
        public void ManyNewObjectsGetTheirOwnKeysAndALongInListFindsExactlyThem()
        {
            using var database = new PgTestDatabase();
            using (var setupProvider = database.CreateProvider())
                database.CreateSchemaWithTriggers(setupProvider);
            using var db = new VspDatabase(database.CreateProvider(), DataLayerTypeEnum.Simple);

            var ids = new Dictionary<string, int>();
            using (var uow = db.CreateUnitOfWork())
            {
                // Every other user is enabled, so the rows differ in more than their names.
                var users = Enumerable.Range(0, 300).Select(i => new DbUser(uow) { Name = "user" + i, Enabled = i % 2 == 0 }).ToList();
                uow.CommitChanges();
                foreach (var user in users)
                    ids.Add(user.Name, user.Id);
            }
            // 300 distinct keys shows that each new object got its own key.
            Assert.Equal(300, ids.Values.Distinct().Count());

            // More values than XpoDefault.MaxInSize, with keys that do not exist among them.
            var wanted = ids.Values.Concat(Enumerable.Range(1, 700).Select(i => -i)).ToList();
            Assert.True(wanted.Count > XpoDefault.MaxInSize);
            // The query runs twice, each time in a new session, and both passes must give the same
            // result.
            for (int pass = 0; pass < 2; pass++)
            {
                using var session = db.CreateSession();
                // The negative ids match no user, so exactly the 300 stored users must come back.
                var found = session.GetObjects(session.GetClassInfo<DbUser>(), new InOperator("Id", wanted), null, 0, false, true)
                    .Cast<DbUser>().ToList();
                Assert.Equal(300, found.Count);
                // Each user's key matches the one recorded for its name after the insert.
                Assert.All(found, user => Assert.Equal(ids[user.Name], user.Id));
            }
        }

        [Fact]
        public void RunsOfMoreThan40EqualStatementsAreWrittenTheBulkWay()
        {
            using var database = new PgTestDatabase();
            using var provider = database.CreateProvider();
            database.CreateSchemaWithTriggers(provider);
            // The statements below are built by hand on the XPO table of DbUser and go straight to
            // the provider, below the session layer.
            var table = VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbUser)).Table;
            // Columns the stored table requires besides the ones the test writes, with a plain value each.
            var required = database.RequiredColumns(table.Name).Where(c => c.Name != "Name" && c.Name != "Enabled").ToList();

            // 45 inserts of one shape, keys coming back (the bulk insert with identities).
            var inserts = Enumerable.Range(0, 45).Select(i =>
            {
                // Each insert gets its own identity parameter value (1 to 45), and the result
                // gives back one identity per insert.
                var insert = new InsertStatement(table, null)
                {
                    IdentityColumn = "Id", IdentityColumnType = DBColumnType.Int32, IdentityParameter = new ParameterValue(i + 1),
                };
                insert.Operands.Add(new QueryOperand("Name", null, DBColumnType.String));
                insert.Operands.Add(new QueryOperand("Enabled", null, DBColumnType.Boolean));
                // Parameters follow the operand order: the name, then the enabled flag, then the
                // value for each required column.
                insert.Parameters.Add(new OperandValue("bulk" + i));
                insert.Parameters.Add(new OperandValue(i % 2 == 0));
                foreach (var column in required)
                {
                    insert.Operands.Add(new QueryOperand(column.Name, null));
                    insert.Parameters.Add(new OperandValue(column.Value));
                }
                return insert;
            }).ToArray();
            // 45 inserts of the same shape is more than the 40-statement bound, so this batch is
            // sent as one bulk run.
            var result = provider.ModifyData(inserts);
            var ids = result.Identities.Select(p => Convert.ToInt32(p.Value)).ToList();
            // 45 distinct keys means every insert got its own key.
            Assert.Equal(45, ids.Distinct().Count());

            // 45 updates of one shape, one row each by key (the bulk update).
            var updates = ids.Select((id, i) =>
            {
                // Each update matches one row by its key and expects exactly one affected record.
                var update = new UpdateStatement(table, null)
                {
                    Condition = new BinaryOperator(new QueryOperand("Id", null, DBColumnType.Int32), new OperandValue(id), BinaryOperatorType.Equal),
                    RecordsAffected = 1,
                };
                update.Operands.Add(new QueryOperand("Name", null, DBColumnType.String));
                update.Parameters.Add(new OperandValue("changed" + i));
                return update;
            }).ToArray();
            // Only Name changes, so Enabled must keep the value the insert wrote.
            provider.ModifyData(updates);

            using var db = new VspDatabase(database.CreateProvider(), DataLayerTypeEnum.Simple);
            using var session = db.CreateSession();
            // The rows are read back as XPO objects after the raw writes and keyed by id.
            var users = session.Query<DbUser>().ToList().ToDictionary(u => u.Id);
            Assert.Equal(45, users.Count);
            for (int i = 0; i < ids.Count; i++)
            {
                // The test expects the identities in insert order, so index i names both the
                // insert and the update of the same row.
                Assert.Equal("changed" + i, users[ids[i]].Name);
                Assert.Equal(i % 2 == 0, users[ids[i]].Enabled);
            }
        }

        [Fact]
        public void ManyChangesInOneCommitAreAllWritten()
        {
            using var database = new PgTestDatabase();
            using (var setupProvider = database.CreateProvider())
                database.CreateSchemaWithTriggers(setupProvider);
            using var db = new VspDatabase(database.CreateProvider(), DataLayerTypeEnum.Simple);

            List<int> ids;
            using (var uow = db.CreateUnitOfWork())
            {
                // 60 users go into one commit, more than the 40-statement bound, and the next
                // commit updates all 60.
                var users = Enumerable.Range(0, 60).Select(i => new DbUser(uow) { Name = "user" + i }).ToList();
                uow.CommitChanges();
                ids = users.Select(u => u.Id).ToList();
            }
            using (var uow = db.CreateUnitOfWork())
            {
                foreach (var id in ids)
                    uow.GetObjectByKey<DbUser>(id).Name = "renamed" + id;
                uow.CommitChanges();
            }
            using (var session = db.CreateSession())
            {
                var names = session.Query<DbUser>().ToList().ToDictionary(u => u.Id, u => u.Name);
                Assert.Equal(ids.Count, names.Count);
                Assert.All(ids, id => Assert.Equal("renamed" + id, names[id]));
            }
        }

        [Fact]
        public void NewObjectsThatReferToOtherNewObjectsInTheSameCommitKeepTheirLinks()
        {
            using var database = new PgTestDatabase();
            using (var setupProvider = database.CreateProvider())
                database.CreateSchemaWithTriggers(setupProvider);
            using var db = new VspDatabase(database.CreateProvider(), DataLayerTypeEnum.Simple);

            using (var uow = db.CreateUnitOfWork())
            {
                // One equipment type is shared by all 50 pieces of equipment.
                var equipType = new DbEquipType(uow) { Name = "КАРАТ-307", Code = 1, Guid = Guid.NewGuid().ToString("D") };
                for (int i = 0; i < 50; i++)
                {
                    var node = new DbNode(uow) { Name = "node" + i };
                    var equip = new DbEquip(uow) { Name = "equip" + i, SerialNumber = i.ToString(), EquipTypeId = equipType };
                    // Each link refers to a node and a piece of equipment that have no keys until
                    // the commit, so their new keys must reach the link rows in the same batch.
                    new DbNodeEquip(uow) { NodeId = node, EquipId = equip };
                }
                uow.CommitChanges();
            }
            using (var session = db.CreateSession())
            {
                var links = session.Query<DbNodeEquip>().ToList();
                Assert.Equal(50, links.Count);
                // nodeN and equipN share the number N. Cutting the 4- and 5-character prefixes
                // shows that each link joins the pair created together.
                Assert.All(links, link => Assert.Equal(link.NodeId.Name.Substring(4), link.EquipId.Name.Substring(5)));
            }
        }

        [Fact]
        public void PresentTableFieldsOfTheCatalogueAreWrittenOnceAndKeptInStep()
        {
            using var database = new PgTestDatabase();
            using (var setupProvider = database.CreateProvider())
                database.CreateSchemaWithTriggers(setupProvider);
            using var db = new VspDatabase(database.CreateProvider(), DataLayerTypeEnum.Simple);

            int count;
            using (var uow = db.CreateUnitOfWork())
            {
                // The first sync writes the present fields of the whole catalogue.
                EquipTypeHelper.SyncPresentTableField(uow);
                uow.CommitChanges();
            }
            using (var uow = db.CreateUnitOfWork())
            {
                var rows = uow.Query<DbTableField>().ToList();
                count = rows.Count;
                Assert.True(count > 100);
                // Every row has its own (TableId, Name) key, with no duplicates.
                Assert.Equal(count, rows.Select(r => (r.Key.TableId, r.Key.Name)).Distinct().Count());
                var changed = rows.First(r => r.MeasureUnit != null);
                // One field is changed and a row is added for a table the catalogue lacks, so the
                // next sync has both to undo.
                changed.MeasureUnit = -5;
                new DbTableField(uow) { Key = new DbTableField.KeyStruct { TableId = "Table_NoSuchType_Present_", Name = "X" } };
                uow.CommitChanges();
            }
            using (var uow = db.CreateUnitOfWork())
            {
                // The second sync must reset the changed field and drop the extra row.
                EquipTypeHelper.SyncPresentTableField(uow);
                uow.CommitChanges();
            }
            using (var session = db.CreateSession())
            {
                var rows = session.Query<DbTableField>().ToList();
                // The row count is the same as after the first sync, so nothing was written twice.
                Assert.Equal(count, rows.Count);
                Assert.DoesNotContain(rows, r => r.MeasureUnit == -5 || r.Key.TableId == "Table_NoSuchType_Present_");
            }
        }

        [Fact]
        public void PollSettingsAreStoredPerEquipAndAnEquipFollowsTheSystemUntilItHasItsOwn()
        {
            using var database = new PgTestDatabase();
            using (var setupProvider = database.CreateProvider())
                database.CreateSchemaWithTriggers(setupProvider);
            using var db = new VspDatabase(database.CreateProvider(), DataLayerTypeEnum.Simple);

            int equipId;
            using (var uow = db.CreateUnitOfWork())
            {
                // With nothing stored yet, the system poll data starts disabled.
                var system = PollDataProperties.FromDb(uow);
                Assert.False(system.PollData.Enabled);
                system.PollData.Enabled = true;
                system.PollData.Properties.Data = PollDataTypeEnum.ArchiveHour | PollDataTypeEnum.TimeSync;
                // The system settings are written with no equipment (null).
                system.ToDb(uow, null);

                var equipType = new DbEquipType(uow) { Name = "КАРАТ-307", Code = 1, Guid = Guid.NewGuid().ToString("D") };
                var equip = new DbEquip(uow) { Name = "Тепловычислитель", SerialNumber = "1", EquipTypeId = equipType };
                // New equipment with nothing of its own reads the system poll data, so it shows as
                // enabled and has no control properties.
                var own = PollDataProperties.FromDb(uow, equip);
                Assert.True(own.PollData.Enabled);
                Assert.Null(own.Control.Properties);
                own.Control.Properties = new PollDataProperties.ControlProperties { RetryCount = 7, WaitingTime = TimeSpan.FromMinutes(90) };
                // The time sync period set here reads back later as EveryHour+6.
                own.Control.Properties.PeriodTimeSync.Period = new PollDataPeriod(PollDataPeriodTypeEnum.EveryHour, 6);
                own.ToDb(uow, equip);
                uow.CommitChanges();
                equipId = equip.Id;
            }

            using (var uow = db.CreateUnitOfWork())
            {
                Assert.Equal(PollDataTypeEnum.ArchiveHour | PollDataTypeEnum.TimeSync, PollDataProperties.FromDb(uow).PollData.Properties.Data);
                var equip = uow.GetObjectByKey<DbEquip>(equipId);
                // Reading for a list of equipment gives a result keyed by equipment id.
                var read = PollDataProperties.FromDb(uow, new[] { equip })[equipId];
                // Only control properties were stored for the equipment, so its own poll data
                // properties read back as null.
                Assert.Null(read.PollData.Properties);
                Assert.Equal(7, read.Control.Properties.RetryCount);
                Assert.Equal(TimeSpan.FromMinutes(90), read.Control.Properties.WaitingTime);
                // Indexing by poll type gives the time sync settings, whose period prints as its
                // type and value joined by a plus sign.
                Assert.Equal("EveryHour+6", read.Control.Properties[PollDataTypeEnum.TimeSync].Period.ToString());
                // Setting the control properties to null and saving must remove the stored control
                // rows.
                read.Control.Properties = null;
                read.ToDb(uow, equip);
                uow.CommitChanges();
            }

            using (var uow = db.CreateUnitOfWork())
            {
                var equip = uow.GetObjectByKey<DbEquip>(equipId);
                Assert.Null(PollDataProperties.FromDb(uow, equip).Control.Properties);
                // No equipment property rows for the retry setting may remain.
                Assert.DoesNotContain(uow.Query<DbEquipProperty>().ToList(), p => p.Name.StartsWith("PollDataProperties.Control.Retry"));
            }
        }

        [Fact]
        public void ADeletedObjectIsSeenAsARemoveDataEvent()
        {
            using var database = new PgTestDatabase();
            using (var setupProvider = database.CreateProvider())
                database.CreateSchemaWithTriggers(setupProvider);
            using var observer = new VspDatabase(database.CreateProvider(), DataLayerTypeEnum.Simple);
            using var writer = new VspDatabase(database.CreateProvider(), DataLayerTypeEnum.Simple);
            using var observerSession = observer.CreateSession();
            var events = new List<DataEventToObjectEventArgs>();
            using var subscriber = new ListSubscriber(events);
            observer.SubscribeToDataEvents(observerSession, subscriber, SubscriberTarget.Object, typeof(DbUser));

            int id;
            using (var uow = writer.CreateUnitOfWork())
            {
                var user = new DbUser(uow) { Name = "sidorov" };
                uow.CommitChanges();
                id = user.Id;
            }
            // The insert's events are synced and then cleared, so only the delete's events are
            // checked below.
            Assert.True(observer.SyncDataEvents(null, true));
            events.Clear();

            using (var uow = writer.CreateUnitOfWork())
            {
                uow.Delete(uow.GetObjectByKey<DbUser>(id));
                uow.CommitChanges();
            }
            Assert.True(observer.SyncDataEvents(null, true));

            // The delete arrives as a Remove event for the user's id, and there is no Update event
            // for that id.
            Assert.Contains(events, e => e.ClassInfo.ClassType == typeof(DbUser) && e.Id == id && e.EventType == DataEventTypeEnum.Remove);
            Assert.DoesNotContain(events, e => e.Id == id && e.EventType == DataEventTypeEnum.Update);
        }

        /// <summary>
        /// Adds each event to the list the test passes in, so the test can inspect that list after
        /// each sync.
        /// </summary>
        private sealed class ListSubscriber : ISubscriberToObject
        {
            private readonly List<DataEventToObjectEventArgs> events;
            public ListSubscriber(List<DataEventToObjectEventArgs> events) => this.events = events;
            public event EventHandler Disposed;
            public bool IsDisposed { get; private set; }
            public void DataEventToObject(object sender, DataEventToObjectEventArgs args) => events.Add(args);
            public void Dispose()
            {
                IsDisposed = true;
                Disposed?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
