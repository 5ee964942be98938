/*
 * Applies a batch of database change events to this service's in-memory state. It first passes
 * each removed and updated object to OnRemoveObject or OnUpdateObject, but only for classes that
 * are loaded in the session's identity map or listed in SubscriptionClasses. Then one section per
 * entity class refreshes its cache. For updates it re-reads the objects from DatabaseSession, and
 * for removals it uses only the ids and the property values carried in the event. Group
 * connections, SIP accounts, equips and measure schemes are kept only when they belong to the
 * current SystemNode and are evicted otherwise. Set data sources, poll sets, equip properties and
 * statistic caches are refreshed only when data.Source is ServiceCore, while equip settings and
 * system message statuses are handled for every event; shared collections are touched through
 * Read()/Write() handles disposed at the end of each scope.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Services.DataService
{
    internal partial class ServiceCore : VspServerCore<DataService>,
        ISubscriberToCollections
    {
        // вызывается при внутренних изменениях объектов данных бд
        public void DataEventToCollections(object sender, DataEventToCollectionsEventArgs data)
        {
            // The message carries the number of changes in the batch, and the full event is dumped
            // through data.ToString() as the detail text.
            Program.Log.Write(VspLogMessageType.Trace,
                $"DB UPDATE. DataEventToCollections. Count: {data.Count}",
                data.ToString());

            // если кто-то подписан на изменения в коллекциях

            // удаленные объекты
            foreach (var (@class, dictionary) in data.ObjectsToRemove)
            {
                // GetMap returns the session's identity map for this class, which holds the
                // objects of that class the session has loaded. If the result is not an
                // ICollection, map is null and the pattern below fails, so only a subscription
                // keeps the class.
                var map = DevExpress.Xpo.Helpers.SessionIdentityMap.GetMap(DatabaseSession, @class) as ICollection;
                var isSubscribedToClass = SubscriptionClasses.Contains(@class);
                // A class is skipped only when nothing of it is loaded and nobody subscribed to
                // it. For example, an empty map with no subscription skips the class, while an
                // empty map with a subscription still notifies.
                if (!(map is { Count: > 0 } || isSubscribedToClass)) continue;

                // Removed objects no longer exist in the database, so the id and the recorded item
                // from the event are passed on as they are.
                foreach (var (id, item) in dictionary)
                    OnRemoveObject(isSubscribedToClass, @class, id, item);
            }

            // обновленные объекты
            foreach (var (@class, dictionary) in data.ObjectsToUpdate)
            {
                var map = DevExpress.Xpo.Helpers.SessionIdentityMap.GetMap(DatabaseSession, @class) as ICollection;
                var isSubscribedToClass = SubscriptionClasses.Contains(@class);
                if (!(map is { Count: > 0 } || isSubscribedToClass)) continue;

                // The keys are copied into a list so that a single batched query can fetch every
                // updated object of this class.
                var keys = dictionary.Keys.ToList();
                // The third argument asks XPO to read fresh values from the database instead of
                // returning cached copies, so listeners see the committed state. Positions whose
                // object could not be loaded come back null.
                var objs = DatabaseSession.GetObjectsByKey(@class, keys, true).Cast<object>().ToList();
                for (var i = 0; i < objs.Count; ++i)
                {
                    // A null entry means the object was not found, for example because it was
                    // deleted after the event; it gets no update notification.
                    if (objs[i] is null) continue;
                    // The object's own id is passed and used to look up its property info, not
                    // the requested key at the same position.
                    var objId = (int) @class.GetId(objs[i]);
                    OnUpdateObject(isSubscribedToClass, @class, objId,
                        new DataEventObjectInfo(objs[i], dictionary[objId].Properties));
                }
            }

            #region Действия при обновлении

            // Обновление общих данных сервера

            if (data.ObjectsToRemove.ContainsKey(VspDataHelper.XpoClasses.DbSystemProperty) ||
                data.ObjectsToUpdate.ContainsKey(VspDataHelper.XpoClasses.DbSystemProperty))
            {
                // Any change or removal of a DbSystemProperty row reloads all four system-wide
                // property sets together, so they never come from different snapshots.
                SystemPollDataProperties = PollDataProperties.FromDb(DatabaseSession);
                SystemCommonProperties = CommonProperties.FromDb(DatabaseSession);
                SystemAnalysisCommonProperties = SystemPropertiesAnalysisCommon.FromDb(DatabaseSession).Value;
                DefaultEquipTimeZone = SystemPropertiesEquipDefaultTimeZone.FromDb(DatabaseSession);
                // The properties are assigned to ClearFilesTask before the loaded flag is set, so
                // the task never sees the flag raised alongside the old properties.
                ClearFilesTask.SystemCommonProperties = SystemCommonProperties;
                ClearFilesTask.SystemDataIsLoaded = true;
            }

            #endregion

            #region DbGroupConnection

            // Objects are re-read from the database, and any keys that no longer resolve are
            // dropped. The block runs only when at least one group connection was found.
            if (data.ObjectsToUpdate.TryGetValue(VspDataHelper.XpoClasses.DbGroupConnection, out var dataObjects) &&
                DatabaseSession.GetObjectsByKey(VspDataHelper.XpoClasses.DbGroupConnection, dataObjects.Keys, true)
                    .Cast<DbGroupConnection>().Where(it => it != null).ToArray() is { Length: > 0 } list1)
            {
                // Обновим информацию об изменении групп связи в очереди опроса
                foreach (var it in list1)
                {
                    // A group connection that now belongs to another node is removed from the
                    // local poll queue instead of being updated, so reassigning it to another node
                    // drops it here.
                    if (it.SystemNodeId.Id == SystemNode.Id)
                        UpdateGroupConnection(DatabaseSession, it);
                    else
                        RemoveGroupConnection(it.Id);
                }
            }

            // Removals run after updates, so an id that appears in both lists ends up removed.
            if (data.ObjectsToRemove.TryGetValue(VspDataHelper.XpoClasses.DbGroupConnection, out dataObjects))
            {
                // Обновим информацию об удалении групп связи в очереди опроса
                foreach (var id in dataObjects.Keys) RemoveGroupConnection(id);
            }

            #endregion

            #region DbSipAccount

            // With the "{ }" pattern the block is entered even for an empty array; the write lock
            // is then taken and released without any change.
            if (data.ObjectsToUpdate.TryGetValue(VspDataHelper.XpoClasses.DbSipAccount, out dataObjects) &&
                DatabaseSession.GetObjectsByKey(VspDataHelper.XpoClasses.DbSipAccount, dataObjects.Keys, true)
                    .Cast<DbSipAccount>().Where(it => it != null).ToArray() is { } list2)
            {
                // The write handle lives until the end of this if-block, so every change to
                // SipAccounts in the batch happens under one acquisition.
                using var vSipAccounts = SipAccounts.Write();
                // Обновим информацию об изменении СИП аккаунтов
                foreach (var it in list2)
                {
                    // SIP accounts of this node are replaced with a freshly built definition, and
                    // accounts of other nodes are removed from the local dictionary. Removing a
                    // key that is not there is harmless for a dictionary.
                    if (it.SystemNodeId.Id == SystemNode.Id)
                        vSipAccounts.Object[it.Id] = SipAccountDef.FromDb(it);
                    else
                        vSipAccounts.Object.Remove(it.Id);
                }
            }

            // A separate write handle is taken here because the one above has already been
            // disposed when its block ended.
            if (data.ObjectsToRemove.TryGetValue(VspDataHelper.XpoClasses.DbSipAccount, out dataObjects))
            {
                using var vSipAccounts = SipAccounts.Write();
                // Обновим информацию об удалении СИП аккаунтов
                foreach (var id in dataObjects.Keys) vSipAccounts.Object.Remove(id);
            }

            #endregion

            #region DbEquip

            // An equip belongs to this node only through its group connection, and this pattern
            // reaches that node id.
            if (data.ObjectsToUpdate.TryGetValue(VspDataHelper.XpoClasses.DbEquip, out dataObjects) &&
                DatabaseSession.GetObjectsByKey(VspDataHelper.XpoClasses.DbEquip, dataObjects.Keys, true)
                    .Cast<DbEquip>().Where(it => it != null).ToArray() is { Length: > 0 } list3)
            {
                // Обновим информацию об изменении устройств в очереди опроса
                foreach (var it in list3)
                {
                    // If GroupConnectionId or its SystemNodeId is null, the pattern fails and the
                    // equip is removed from the poll queue, the same as for an equip of another
                    // node.
                    if (it.GroupConnectionId is { SystemNodeId: { Id: var systemNodeId } } &&
                        systemNodeId == SystemNode.Id)
                        UpdateEquip(DatabaseSession, it);
                    else
                        RemoveEquip(it.Id);
                }
            }

            // Deleted equips are removed by key only, because they can no longer be loaded.
            if (data.ObjectsToRemove.TryGetValue(VspDataHelper.XpoClasses.DbEquip, out dataObjects))
            {
                // Обновим информацию об удалении устройств в очереди опроса
                foreach (var id in dataObjects.Keys) RemoveEquip(id);
            }

            #endregion

            #region DbMeasureScheme

            // A measure scheme can belong to this node in two ways: through its node equip's group
            // connection, or directly through its own SystemNodeId.
            if (data.ObjectsToUpdate.TryGetValue(VspDataHelper.XpoClasses.DbMeasureScheme, out dataObjects) &&
                DatabaseSession.GetObjectsByKey(VspDataHelper.XpoClasses.DbMeasureScheme, dataObjects.Keys, true)
                    .Cast<DbMeasureScheme>().Where(it => it != null).ToArray() is { Length: > 0 } list4)
            {
                // Обновим информацию об изменении схем измерения
                foreach (var it in list4)
                {
                    // Either path is enough to keep the scheme. If both are null or both point to
                    // other nodes, the scheme is removed from the local cache.
                    if ((it.NodeEquipId is {EquipId: {GroupConnectionId: { SystemNodeId: { Id: var systemNodeId } } } } && systemNodeId == SystemNode.Id) ||
                        (it.SystemNodeId is { Id: var systemNodeId2 } && systemNodeId2 == SystemNode.Id))
                        UpdateMeasureScheme(DatabaseSession, it);
                    else
                        RemoveMeasureScheme(it.Id);
                }
            }

            // Deleted schemes are dropped by id, after the update pass.
            if (data.ObjectsToRemove.TryGetValue(VspDataHelper.XpoClasses.DbMeasureScheme, out dataObjects))
            {
                // Обновим информацию об удалении схем измерения
                foreach (var id in dataObjects.Keys) RemoveMeasureScheme(id);
            }

            #endregion

            // The sections below run only for changes read back from the data events (Remote); these
            // hold every program's commits, this program's own too.
            if (data.Source == DataEventSourceEnum.ServiceCore)
            {
                #region DbSetDataSource

                // A HashSet collects the set data source ids, so a source reached both directly
                // and through several of its items is rebuilt only once.
                var changedSetDataSources = new HashSet<int>();
                if (data.ObjectsToUpdate.TryGetValue(VspDataHelper.XpoClasses.DbSetDataSource,
                    out dataObjects))
                    changedSetDataSources.AddRange(dataObjects.Keys);

                // A changed item marks its parent set data source as changed; the helper maps the
                // items' recorded values to parent ids.
                if (data.ObjectsToUpdate.TryGetValue(VspDataHelper.XpoClasses.DbSetDataSourceItem,
                    out dataObjects))
                    changedSetDataSources.AddRange(GetSetDataSourceIdFromSetDataSourceItems(dataObjects.Values));

                // A removed item also changes its parent, so the parent is rebuilt as well.
                if (data.ObjectsToRemove.TryGetValue(VspDataHelper.XpoClasses.DbSetDataSourceItem,
                    out dataObjects))
                    changedSetDataSources.AddRange(GetSetDataSourceIdFromSetDataSourceItems(dataObjects.Values));

                // обновление SetDataSources
                if (changedSetDataSources.Count > 0)
                {
                    // All changed sources are loaded by one FromDb call and upserted into
                    // SetDataSources under a single write lock.
                    using var vSetDataSources = SetDataSources.Write();
                    vSetDataSources.Object.UpsertRange(DsSetDataSource.FromDb(DatabaseSession, changedSetDataSources.ToList()));
                }

                // Removing whole set data sources comes after the upsert, so a source deleted in
                // the same batch does not stay in the cache.
                if (data.ObjectsToRemove.TryGetValue(VspDataHelper.XpoClasses.DbSetDataSource,
                    out dataObjects))
                {
                    using var vSetDataSources = SetDataSources.Write();
                    foreach (var id in dataObjects.Keys)
                        vSetDataSources.Object.Remove(id);
                }

                #endregion

                #region DbSet

                // As above, a HashSet collects set ids from direct set changes and from changes to
                // their DbSetEquip rows.
                var changedSets = new HashSet<int>();
                if (data.ObjectsToUpdate.TryGetValue(VspDataHelper.XpoClasses.DbSet, out dataObjects))
                    changedSets.AddRange(dataObjects.Keys);

                if (data.ObjectsToUpdate.TryGetValue(VspDataHelper.XpoClasses.DbSetEquip, out dataObjects))
                {
                    // Only a read lock on PollSets is needed, because its keys are passed to the
                    // helper that derives set ids from the set-equip rows.
                    using var vSetEquips = PollSets.Read();
                    changedSets.AddRange(GetSetIdFromSetEquips(dataObjects.Values, vSetEquips.Object.Keys));
                }

                if (data.ObjectsToRemove.TryGetValue(VspDataHelper.XpoClasses.DbSetEquip, out dataObjects))
                {
                    using var vSetEquips = PollSets.Read();
                    changedSets.AddRange(GetSetIdFromSetEquips(dataObjects.Values, vSetEquips.Object.Keys));
                }

                // обновление PollSets
                if (changedSets.Count > 0)
                {
                    // Each affected set is loaded fresh from the database, and ids that no longer
                    // resolve are filtered out.
                    var dbSets = DatabaseSession
                        .GetObjectsByKey(VspDataHelper.XpoClasses.DbSet, changedSets.ToArray(), true)
                        .Cast<DbSet>().Where(it => it != null).ToArray();
                    // The write handle is not declared with using because it is passed by ref
                    // below, and a using variable cannot be passed by ref. The finally block
                    // disposes whatever handle vPollSets holds at the end.
                    var vPollSets = PollSets.Write();
                    try
                    {
                        foreach (var dbSet in dbSets)
                        {
                            // Each set is rebuilt from scratch as a new DsSet and replaces the
                            // cached entry, so no stale equip ids carry over.
                            var pollSet = new DsSet
                            {
                                IsPollAllowed = dbSet.IsPollAllowed,
                                AvailableForAll = dbSet.AvailableForAll,
                                IsCustomizing = dbSet.IsCustomizing,
                                EquipType = dbSet.EquipTypeId != null ? EquipTypeDef.FromDb(dbSet.EquipTypeId) : null
                            };
                            // A set available to all equips keeps no equip list; only restricted
                            // sets load their DbSetEquip rows.
                            if (!pollSet.AvailableForAll)
                            {
                                var setEquips = DatabaseSession.Query<DbSetEquip>()
                                    .Where(c => c.SetId == dbSet).ToArray();
                                // With no rows, EquipIds keeps the value DsSet starts with, and
                                // ??= creates the set only when it is still null.
                                if (setEquips.Length != 0)
                                {
                                    pollSet.EquipIds ??= new HashSet<int>();
                                    pollSet.EquipIds.AddRange(setEquips.Select(c => c.EquipId.Id));
                                }
                            }

                            // Writes go through PollSets.GetObject with the handle passed by ref,
                            // not through vPollSets.Object directly.
                            PollSets.GetObject(ref vPollSets)[dbSet.Id] = pollSet;
                        }
                    }
                    finally
                    {
                        vPollSets?.Dispose();
                    }
                }

                // Deleted sets are removed after the rebuild, so a set deleted in the same batch
                // does not stay in the cache.
                if (data.ObjectsToRemove.TryGetValue(VspDataHelper.XpoClasses.DbSet, out dataObjects))
                {
                    using var vPollSets = PollSets.Write();
                    foreach (var id in dataObjects.Keys)
                        vPollSets.Object.Remove(id);
                }

                #endregion

                #region DbEquipProperty

                // The same id set is reused by four passes, one per equip property group, and it
                // is cleared between them so each pass touches only equips whose properties of
                // that group changed.
                var changedEquips = new HashSet<int>();

                // PollDataProperties
                using (var vEquips = Equips.Read())
                {
                    // The name passed to the helper picks which property group counts. Changes and
                    // removals of properties both mark the equip, as long as it is among the keys
                    // of Equips.
                    if (data.ObjectsToUpdate.TryGetValue(VspDataHelper.XpoClasses.DbEquipProperty, out dataObjects))
                        changedEquips.AddRange(GetEquipIdFromEquipProperties(dataObjects.Values, vEquips.Object.Keys,
                            "PollDataProperties"));
                    if (data.ObjectsToRemove.TryGetValue(VspDataHelper.XpoClasses.DbEquipProperty, out dataObjects))
                        changedEquips.AddRange(GetEquipIdFromEquipProperties(dataObjects.Values, vEquips.Object.Keys,
                            "PollDataProperties"));
                }
                // The Equips read lock is already released here, so the database reads and the
                // update calls below run without holding it.
                if (changedEquips.Count > 0)
                {
                    foreach (var it in DatabaseSession
                        .GetObjectsByKey(VspDataHelper.XpoClasses.DbEquip, changedEquips.ToArray(), true)
                        .Cast<DbEquip>().Where(it => it != null))
                    {
                        // The whole PollDataProperties group is reloaded for the equip and pushed
                        // as one value, rather than applying the single changed property.
                        var pollDataProperties = PollDataProperties.FromDb(DatabaseSession, it);
                        UpdatePollDataEquipProperty(it.Id, pollDataProperties);
                    }
                }

                // The set is cleared so the next pass does not reprocess the equips found by this
                // one.
                changedEquips.Clear();

                // EquipPropertiesAnalysisCustomizing
                using (var vEquips = Equips.Read())
                {
                    if (data.ObjectsToUpdate.TryGetValue(VspDataHelper.XpoClasses.DbEquipProperty, out dataObjects))
                        changedEquips.AddRange(GetEquipIdFromEquipProperties(dataObjects.Values, vEquips.Object.Keys,
                            "Analysis.Customizing"));
                    if (data.ObjectsToRemove.TryGetValue(VspDataHelper.XpoClasses.DbEquipProperty, out dataObjects))
                        changedEquips.AddRange(GetEquipIdFromEquipProperties(dataObjects.Values, vEquips.Object.Keys,
                            "Analysis.Customizing"));
                }
                if (changedEquips.Count > 0)
                {
                    foreach (var it in DatabaseSession
                        .GetObjectsByKey(VspDataHelper.XpoClasses.DbEquip, changedEquips.ToArray(), true)
                        .Cast<DbEquip>().Where(it => it != null))
                    {
                        // The third argument to UpdateEquipCustomizingProperties is false on this
                        // path.
                        var equipPropertiesAnalysisCustomizing = EquipPropertiesAnalysisCustomizing.FromDb(DatabaseSession, it);
                        UpdateEquipCustomizingProperties(it.Id, equipPropertiesAnalysisCustomizing, false);
                    }
                }

                changedEquips.Clear();

                // EquipPropertiesSetDataColdWater
                using (var vEquips = Equips.Read())
                {
                    if (data.ObjectsToUpdate.TryGetValue(VspDataHelper.XpoClasses.DbEquipProperty, out dataObjects))
                        changedEquips.AddRange(GetEquipIdFromEquipProperties(dataObjects.Values, vEquips.Object.Keys,
                            "SetData.ColdWater"));
                    if (data.ObjectsToRemove.TryGetValue(VspDataHelper.XpoClasses.DbEquipProperty, out dataObjects))
                        changedEquips.AddRange(GetEquipIdFromEquipProperties(dataObjects.Values, vEquips.Object.Keys,
                            "SetData.ColdWater"));
                }
                if (changedEquips.Count > 0)
                {
                    foreach (var it in DatabaseSession
                        .GetObjectsByKey(VspDataHelper.XpoClasses.DbEquip, changedEquips.ToArray(), true)
                        .Cast<DbEquip>().Where(it => it != null))
                    {
                        // The cold-water group is handled the same way: the equip's group is
                        // reloaded from the database and replaced as a whole.
                        var equipPropertiesSetDataColdWater = EquipPropertiesSetDataColdWater.FromDb(DatabaseSession, it);
                        UpdateEquipSetDataColdWaterProperties(it.Id, equipPropertiesSetDataColdWater);
                    }
                }

                changedEquips.Clear();

                // EquipPropertiesTimeZone
                using (var vEquips = Equips.Read())
                {
                    if (data.ObjectsToUpdate.TryGetValue(VspDataHelper.XpoClasses.DbEquipProperty, out dataObjects))
                        changedEquips.AddRange(GetEquipIdFromEquipProperties(dataObjects.Values, vEquips.Object.Keys,
                            "EquipTimeZone"));
                    if (data.ObjectsToRemove.TryGetValue(VspDataHelper.XpoClasses.DbEquipProperty, out dataObjects))
                        changedEquips.AddRange(GetEquipIdFromEquipProperties(dataObjects.Values, vEquips.Object.Keys,
                            "EquipTimeZone"));
                }
                if (changedEquips.Count > 0)
                {
                    foreach (var it in DatabaseSession
                        .GetObjectsByKey(VspDataHelper.XpoClasses.DbEquip, changedEquips.ToArray(), true)
                        .Cast<DbEquip>().Where(it => it != null))
                    {
                        // The time-zone group is reloaded here, but it is applied through
                        // UpdateEquipSetDateTimeProperties.
                        var equipPropertiesTimeZone = EquipPropertiesTimeZone.FromDb(DatabaseSession, it);
                        UpdateEquipSetDateTimeProperties(it.Id, equipPropertiesTimeZone);
                    }
                }

                // Updated property rows are loaded once and scanned three times, once for each
                // timestamp or offset name handled below.
                if (data.ObjectsToUpdate.TryGetValue(VspDataHelper.XpoClasses.DbEquipProperty, out dataObjects) &&
                    DatabaseSession.GetObjectsByKey(VspDataHelper.XpoClasses.DbEquipProperty, dataObjects.Keys, true)
                        .Cast<DbEquipProperty>().Where(it => it != null).ToArray() is { } dbEquipProperties)
                {
                    // The write handle of LastPollDataStartTimes is held across the whole loop,
                    // and UpdateLastPollDataStartTime is called while it is held.
                    using (LastPollDataStartTimes.Write())
                    {
                        foreach (var dbEquipProperty in dbEquipProperties)
                        {
                            if (dbEquipProperty.Name == "LastPollDataStartTime")
                            {
                                // The stored text must match exactly: a day.month.year date, a
                                // 24-hour time with seconds, a space, the literal UTC, and an
                                // offset such as +03:00. Any other text makes ParseExact throw
                                // FormatException, which stops the handler at that row.
                                UpdateLastPollDataStartTime(dbEquipProperty.EquipId.Id,
                                    DateTimeOffset.ParseExact(dbEquipProperty.Value,
                                        "dd.MM.yyyy HH:mm:ss \"UTC\"zzz",
                                        CultureInfo.InvariantCulture));
                            }
                        }
                    }

                    using (LastPollDataEquipSettings.Write())
                    {
                        foreach (var dbEquipProperty in dbEquipProperties)
                        {
                            if (dbEquipProperty.Name == "LastPollDataEquipSettings")
                            {
                                // The equip-settings time uses the same text format as
                                // LastPollDataStartTime.
                                UpdateLastPollDataEquipSettings(dbEquipProperty.EquipId.Id,
                                    DateTimeOffset.ParseExact(dbEquipProperty.Value,
                                        "dd.MM.yyyy HH:mm:ss \"UTC\"zzz",
                                        CultureInfo.InvariantCulture));
                            }
                        }
                    }

                    using (LastEquipTimeUtcOffsets.Write())
                    {
                        foreach (var dbEquipProperty in dbEquipProperties)
                        {
                            if (dbEquipProperty.Name == "LastEquipTimeUtcOffset")
                            {
                                // The "c" format is the invariant TimeSpan form, such as
                                // "03:00:00" for three hours or "-05:30:00" for minus five and a
                                // half hours.
                                UpdateLastEquipTimeUtcOffset(dbEquipProperty.EquipId.Id,
                                    TimeSpan.ParseExact(dbEquipProperty.Value, "c",
                                        CultureInfo.InvariantCulture));
                            }
                        }
                    }
                }

                // A removed row can no longer be loaded, so its name and equip id are read from
                // the property values recorded in the event.
                if (data.ObjectsToRemove.TryGetValue(VspDataHelper.XpoClasses.DbEquipProperty, out dataObjects))
                {
                    // Each kind of removed property gets its own set of equip ids, so every cache
                    // below is cleared under its own lock.
                    var startTimeEquips = new HashSet<int>();
                    var utcOffsetEquips = new HashSet<int>();
                    var equipSettingsEquips = new HashSet<int>();
                    var tableStatisticEquips = new HashSet<int>();
                    var currentStatisticEquips = new HashSet<int>();
                    using (var vEquips = Equips.Read())
                    {
                        foreach (var (_, objectInfo) in dataObjects)
                        {
                            string name = null;
                            // An equip id of zero means the recorded properties had no EquipId;
                            // that row is skipped by the check below.
                            var equipId = 0;
                            foreach (var property in objectInfo.Properties)
                            {
                                switch (property.Key)
                                {
                                    case "Name":
                                        name = property.Value;
                                        break;
                                    case "EquipId":
                                        // The recorded values are strings, so int.Parse turns the
                                        // id back into a number; text that is not a number throws
                                        // FormatException.
                                        equipId = int.Parse(property.Value);
                                        break;
                                }
                            }

                            if (equipId == 0) continue;
                            // The names are tested in order and the first match wins. Only equips
                            // still present in Equips are collected, so removals for unknown
                            // equips are ignored.
                            if (string.Equals(name, "LastPollDataStartTime"))
                            {
                                if (vEquips.Object.ContainsKey(equipId))
                                    startTimeEquips.Add(equipId);
                            }
                            else if (string.Equals(name, "LastEquipTimeUtcOffset"))
                            {
                                if (vEquips.Object.ContainsKey(equipId))
                                    utcOffsetEquips.Add(equipId);
                            }
                            else if (string.Equals(name, "LastPollDataEquipSettings"))
                            {
                                if (vEquips.Object.ContainsKey(equipId))
                                    equipSettingsEquips.Add(equipId);
                            }
                            else if (name.StartsWith("PollDataTableStatistic"))
                            {
                                if (vEquips.Object.ContainsKey(equipId))
                                    tableStatisticEquips.Add(equipId);
                            }
                            else if (name.StartsWith("PollDataCurrentStatistic") &&
                                     vEquips.Object.ContainsKey(equipId))
                            {
                                currentStatisticEquips.Add(equipId);
                            }
                        }
                    }

                    using (LastPollDataStartTimes.Write())
                    {
                        foreach (var equipId in startTimeEquips)
                            RemoveLastPollDataStartTime(equipId);
                    }

                    // Equip-settings timestamps have their own set, filled by the
                    // "LastPollDataEquipSettings" branch.
                    using (LastPollDataEquipSettings.Write())
                    {
                        foreach (var equipId in equipSettingsEquips)
                            RemoveLastPollDataEquipSettings(equipId);
                    }

                    using (LastEquipTimeUtcOffsets.Write())
                    {
                        foreach (var equipId in utcOffsetEquips)
                            RemoveLastEquipTimeUtcOffset(equipId);
                    }

                    // Dropping an equip's cached table statistics also puts the equip on
                    // TableStatisticTask's priority list. The Contains check keeps the list free
                    // of duplicates.
                    if (tableStatisticEquips.Count > 0)
                    {
                        using (var vEquipTableStatisticData = EquipTableStatisticData.Write())
                        {
                            foreach (var equipId in tableStatisticEquips)
                                vEquipTableStatisticData.Object.Remove(equipId);
                        }

                        using (var vPriorityEquips = TableStatisticTask.PriorityEquips.Write())
                        {
                            foreach (var equipId in tableStatisticEquips)
                            {
                                if (!vPriorityEquips.Object.Contains(equipId))
                                    vPriorityEquips.Object.Add(equipId);
                            }
                        }
                    }

                    // Current statistics follow the same pattern, but here the priority entry is
                    // added through VspCommonHelper.Upsert.
                    if (currentStatisticEquips.Count > 0)
                    {
                        using (var vCurrentStatisticData = CurrentStatisticData.Write())
                        {
                            foreach (var equipId in currentStatisticEquips)
                                vCurrentStatisticData.Object.Remove(equipId);
                        }

                        using (var vPriorityEquips = TableStatisticTask.PriorityEquips.Write())
                        {
                            foreach (var equipId in currentStatisticEquips)
                                VspCommonHelper.Upsert(vPriorityEquips.Object, equipId);
                        }
                    }
                }

                #endregion

                #region DbMeasureSchemeProperty

                // Only removals are handled for measure scheme properties, and only names with the
                // PollDataTableStatistic prefix for schemes that are still in MeasureSchemes.
                if (data.ObjectsToRemove.TryGetValue(VspDataHelper.XpoClasses.DbMeasureSchemeProperty, out dataObjects))
                {
                    var changedMeasureSchemes = new HashSet<int>();
                    using (var vMeasureSchemes = MeasureSchemes.Read())
                    {
                        foreach (var (_, objectInfo) in dataObjects)
                        {
                            string name = null;
                            // Zero means no MeasureSchemeId was recorded, and such a row is not
                            // collected.
                            var measureSchemeId = 0;
                            foreach (var property in objectInfo.Properties)
                            {
                                switch (property.Key)
                                {
                                    case "Name":
                                        name = property.Value;
                                        break;
                                    case "MeasureSchemeId":
                                        measureSchemeId = int.Parse(property.Value);
                                        break;
                                }
                            }

                            if (measureSchemeId != 0 && name.StartsWith("PollDataTableStatistic") &&
                                vMeasureSchemes.Object.ContainsKey(measureSchemeId))
                                changedMeasureSchemes.Add(measureSchemeId);
                        }
                    }

                    // The cached statistics of each affected scheme are dropped, and the scheme is
                    // put on TableStatisticTask's priority list for schemes.
                    if (changedMeasureSchemes.Count > 0)
                    {
                        using (var vMeasureSchemeTableStatisticData = MeasureSchemeTableStatisticData.Write())
                        {
                            foreach (var measureSchemeId in changedMeasureSchemes)
                                vMeasureSchemeTableStatisticData.Object.Remove(measureSchemeId);
                        }

                        using (var vPriorityMeasureSchemes = TableStatisticTask.PriorityMeasureSchemes.Write())
                        {
                            foreach (var measureSchemeId in changedMeasureSchemes)
                                VspCommonHelper.Upsert(vPriorityMeasureSchemes.Object, measureSchemeId);
                        }
                    }
                }

                #endregion
            }

            #region DbEquipSetting

            // This section runs for events from every source. Both changed and removed settings
            // mark the owning equip, limited to equips that are among the keys of Equips.
            var settingsChangedEquips = new HashSet<int>();
            using (var vEquips = Equips.Read())
            {
                if (data.ObjectsToUpdate.TryGetValue(VspDataHelper.XpoClasses.DbEquipSetting,
                    out dataObjects))
                    settingsChangedEquips.AddRange(GetEquipIdFromEquipSettings(dataObjects.Values, vEquips.Object.Keys));

                if (data.ObjectsToRemove.TryGetValue(VspDataHelper.XpoClasses.DbEquipSetting,
                    out dataObjects))
                    settingsChangedEquips.AddRange(GetEquipIdFromEquipSettings(dataObjects.Values, vEquips.Object.Keys));
            }

            // Each affected equip is rebuilt from the database and replaces its entry in Equips.
            // After that, its poll settings are checked again.
            if (settingsChangedEquips.Count > 0)
            {
                // обновление Equips
                var equipsFromDb = DatabaseSession
                    .GetObjectsByKey(VspDataHelper.XpoClasses.DbEquip, settingsChangedEquips.ToArray(), true)
                    .Cast<DbEquip>().Where(it => it != null).ToArray();
                {
                    // The inner braces end the Equips write lock before the new database session
                    // is opened and the settings check runs.
                    using var vEquips = Equips.Write();
                    foreach (var it in equipsFromDb)
                        vEquips.Object[it.Id] =
                            ObvaTo.Data.Transport.EquipDef.FromDb(it, true);
                }
                // применение новых настроек опроса по изменившимся серийникам
                {
                    // CheckEquipSettings works on a separate VspDatabase built from the configured
                    // data source, with the schema taken as already existing. The session is
                    // disposed when the block ends.
                    using var databaseSession = new VspDatabase(
                        VspDataHelper.GetConnectionProvider(
                            VspDataHelper.GetConnectionString(
                                VspGlobal.ServerConfiguration.DataSource), AutoCreateOption.SchemaAlreadyExists),
                        DataLayerTypeEnum.ThreadSafe, CachedTableCollection.Default);
                    foreach (var equipId in settingsChangedEquips)
                        CheckEquipSettings(databaseSession, equipId);
                }
            }

            #endregion

            #region DbSystemMessageStatus

            // Updated statuses are loaded from the database, converted, and filtered to this node
            // before UpdateSystemMessageStatus receives them.
            if (data.ObjectsToUpdate.TryGetValue(VspDataHelper.XpoClasses.DbSystemMessageStatus, out dataObjects))
            {
                var dbSystemMessageStatuses = DatabaseSession
                    .GetObjectsByKey(VspDataHelper.XpoClasses.DbSystemMessageStatus, dataObjects.Keys, true)
                    .Cast<DbSystemMessageStatus>().Where(it => it != null).ToArray();
                if (dbSystemMessageStatuses.Length != 0)
                {
                    var systemMessageStatuses = SystemMessageStatusDef.FromDb(dbSystemMessageStatuses);
                    // The data of all message objects is loaded in one batch and is then used to
                    // find the node of each status.
                    var messageObjectData = SystemMessageObjectData.FromDb(
                        systemMessageStatuses.Select(it => (ISystemMessageObject)it.MessageObject), DatabaseSession);
                    // только сообщения данного узла
                    var nodeSystemMessageStatuses = new List<SystemMessageStatusDef>();
                    foreach (var systemMessageStatus in systemMessageStatuses)
                    {
                        var systemNodeId = SystemMessageHelper.GetSystemNodeId(
                            systemMessageStatus, messageObjectData);
                        // A status whose node cannot be determined is kept as well, so only
                        // statuses that clearly belong to another node are left out.
                        if (!systemNodeId.HasValue || systemNodeId.Value == SystemNode.Id)
                            nodeSystemMessageStatuses.Add(systemMessageStatus);
                    }

                    if (nodeSystemMessageStatuses.Count > 0)
                        UpdateSystemMessageStatus(nodeSystemMessageStatuses);
                }
            }

            // Removal needs only the ids, which are turned into a HashSet and handled while the
            // write lock of SystemMessageStatusData is held.
            if (data.ObjectsToRemove.TryGetValue(VspDataHelper.XpoClasses.DbSystemMessageStatus, out dataObjects))
            {
                using (SystemMessageStatusData.Write())
                {
                    RemoveSystemMessageStatus(VspCommonHelper.ToHashSet(dataObjects.Keys));
                }
            }

            #endregion
        }
    }
}
