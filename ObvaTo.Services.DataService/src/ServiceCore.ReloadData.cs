/*
 * Rebuilds the service's in-memory caches for the current system node from a database session:
 * system-wide settings, groups, devices, SIP accounts, poll sets, statistics, per-device
 * timestamps and offsets, measure schemes, message statuses and several device property sets. Each
 * cache is reached through a handle from its Write() call and is either replaced whole or cleared
 * and refilled through it. The remaining methods read, update and remove three per-device values:
 * the last poll start time, the last equipment-settings time and the last UTC offset. Updates
 * change memory first and, when a database is passed, store the value as a device property in the
 * same text format that ReloadData parses back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using global::DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;

namespace ObvaTo.Services.DataService
{
    internal partial class ServiceCore : VspServerCore<DataService>, ISubscriberToCollections, ISubscriber, IDisposable
    {
        private void ReloadData(Session session)
        {
            // The cast picks the overload taking a single DbEquip rather than the collection
            // overload used with dbEquips further down; the result is kept as the system-wide
            // value.
            SystemPollDataProperties = PollDataProperties.FromDb(session, (DbEquip)null);
            SystemCommonProperties = CommonProperties.FromDb(session);
            SystemAnalysisCommonProperties = SystemPropertiesAnalysisCommon.FromDb(session).Value;
            DefaultEquipTimeZone = SystemPropertiesEquipDefaultTimeZone.FromDb(DatabaseSession);
            ClearFilesTask.SystemCommonProperties = SystemCommonProperties;
            // Raised after the properties are handed over, so the flag is set only once they are
            // in place.
            ClearFilesTask.SystemDataIsLoaded = true;
            SystemTimeOffset = DatabaseSession.GetSystemTimeOffset();
            // Only devices whose group connection belongs to this node are loaded; devices with no
            // group are left out here but are added to equipIds later for message statuses.
            var dbEquips = session.Query<DbEquip>().Where(c => c.GroupConnectionId != null &&
                                                               c.GroupConnectionId.SystemNodeId.Id == SystemNode.Id).ToList();
            var dbGroupConnections = session.Query<DbGroupConnection>()
                                            .Where(it => it.SystemNodeId.Id == SystemNode.Id).ToList();
            var dbSipAccounts =
                session.Query<DbSipAccount>().Where(it => it.SystemNodeId.Id == SystemNode.Id).ToList();
            // Devices with no entry in equipSettings get null settings when their EquipDef is
            // built below.
            var equipSettings = EquipSettingsInfo.LoadEquipSettingsLast(session, dbEquips);
            // Groups come first, so a request that finds a device also finds its group.
            using (var groupConnectionsRef = GroupConnections.Write())
                groupConnectionsRef.Object = dbGroupConnections.ToDictionary(it => it.Id, it => GroupConnectionDef.FromDb(it));
            // Each of these assignments swaps in a new dictionary keyed by database id, so entries
            // for rows that no longer match the query disappear.
            using (var equipsRef = Equips.Write())
                equipsRef.Object = dbEquips.ToDictionary(c => c.Id, c =>
                    EquipDef.FromDb(c, equipSettings.TryGetValue(c.Id, out var s) ? s : null));
            using (var sipAccountsRef = SipAccounts.Write())
                sipAccountsRef.Object = dbSipAccounts.ToDictionary(it => it.Id, it => SipAccountDef.FromDb(it));

            // All sets and set-device links are read, regardless of node.
            var dbSets = session.Query<DbSet>().ToList();
            var dbSetEquips = session.Query<DbSetEquip>().ToList();
            // Unlike the caches above, the set dictionary is cleared and refilled in place, and
            // the handle is disposed in finally so it is released even if building a set throws.
            var setsRef = PollSets.Write();
            try
            {
                PollSets.GetObject(ref setsRef).Clear();
                foreach (var dbSet in dbSets)
                {
                    var ds = new DsSet
                    {
                        IsPollAllowed = dbSet.IsPollAllowed, AvailableForAll = dbSet.AvailableForAll,
                        IsCustomizing = dbSet.IsCustomizing,
                        EquipType = dbSet.EquipTypeId != null ? EquipTypeDef.FromDb(dbSet.EquipTypeId) : null,
                    };
                    PollSets.GetObject(ref setsRef).Add(dbSet.Id, ds);
                }

                // Links to unknown sets are skipped, and sets open to all devices never get a
                // device list. For example, set 5 with AvailableForAll false and links to devices
                // 10 and 11 ends with EquipIds {10, 11}, while a set with no links keeps EquipIds
                // null, not empty.
                foreach (var dbSetEquip in dbSetEquips)
                {
                    if (!PollSets.GetObject(ref setsRef).TryGetValue(dbSetEquip.SetId.Id, out var s))
                        continue;
                    if (s.AvailableForAll) continue;
                    if (s.EquipIds == null) s.EquipIds = new HashSet<int>();
                    s.EquipIds.Add(dbSetEquip.EquipId.Id);
                }
            }
            finally
            {
                ((IDisposable)setsRef)?.Dispose();
            }
            using (var setDataSourcesRef = SetDataSources.Write())
                setDataSourcesRef.Object = DsSetDataSource.FromDb(session, null);

            using (var tableStatRef = EquipTableStatisticData.Write())
            {
                tableStatRef.Object.Clear();
                // Only properties of this node's devices whose names start with the prefix are
                // read; a property that FromEquipProperty cannot turn into a statistic yields null
                // and is skipped by the pattern below.
                foreach (var eqProp in session.Query<DbEquipProperty>().Where(c => dbEquips.Contains(c.EquipId) && c.Name.StartsWith("PollDataTableStatistic")).ToList())
                {
                    if (PollDataTableStatistic.FromEquipProperty(eqProp) is { } tableStat)
                    {
                        // The statistic carries the id of the property row it was read from.
                        tableStat.Id = eqProp.Id;
                        UpdateEquipTableStatistic(tableStatRef, eqProp.EquipId.Id, tableStat, false);
                    }
                }
            }
            using (var curStatRef = CurrentStatisticData.Write())
            {
                curStatRef.Object.Clear();
                // Same scheme as the table statistics above, for the current-statistic properties.
                foreach (var eqProp in session.Query<DbEquipProperty>().Where(c => dbEquips.Contains(c.EquipId) && c.Name.StartsWith("PollDataCurrentStatistic")).ToList())
                {
                    if (PollDataCurrentStatistic.FromEquipProperty(eqProp) is { } curStat)
                    {
                        curStat.Id = eqProp.Id;
                        UpdateCurrentStatistic(curStatRef, eqProp.EquipId.Id, curStat, false);
                    }
                }
            }
            // Values are parsed with the exact pattern UpdateLastPollDataStartTime writes:
            // day.month.year, 24-hour time, the literal UTC, then an offset such as +03:00. A
            // value in any other shape makes ParseExact throw, and two such properties for one
            // device make ToDictionary throw.
            using (var startTimeRef = LastPollDataStartTimes.Write())
                startTimeRef.Object = session.Query<DbEquipProperty>().Where(it => it.Name == "LastPollDataStartTime" && dbEquips.Contains(it.EquipId))
                                             .ToDictionary(c => c.EquipId.Id, c => DateTimeOffset.ParseExact(c.Value, "dd.MM.yyyy HH:mm:ss \"UTC\"zzz", CultureInfo.InvariantCulture));
            using (var startTimeRef = LastPollDataEquipSettings.Write())
                startTimeRef.Object = session.Query<DbEquipProperty>().Where(it => it.Name == "LastPollDataEquipSettings" && dbEquips.Contains(it.EquipId))
                                             .ToDictionary(c => c.EquipId.Id, c => DateTimeOffset.ParseExact(c.Value, "dd.MM.yyyy HH:mm:ss \"UTC\"zzz", CultureInfo.InvariantCulture));
            // The invariant "c" format is TimeSpan's constant form, so "03:00:00" reads as three
            // hours and "-05:30:00" as minus five and a half hours.
            using (var startTimeRef = LastEquipTimeUtcOffsets.Write())
                startTimeRef.Object = session.Query<DbEquipProperty>().Where(it => it.Name == "LastEquipTimeUtcOffset" && dbEquips.Contains(it.EquipId))
                                             .ToDictionary(c => c.EquipId.Id, c => TimeSpan.ParseExact(c.Value, "c", CultureInfo.InvariantCulture));
            using (var pollDataPropsRef = PollDataPropertiesData.Write())
                pollDataPropsRef.Object = PollDataProperties.FromDb(session, dbEquips);
            using (var pollDataCntrStatRef = PollDataControlStatisticData.Write())
                pollDataCntrStatRef.Object = PollDataControlStatistic.FromDb(session, dbEquips);

            // Расчетные схемы
            var dbMeasureSchemes =
                session.Query<DbMeasureScheme>().Where(c => c.NodeEquipId != null &&
                    c.NodeEquipId.EquipId.GroupConnectionId != null &&
                    c.NodeEquipId.EquipId.GroupConnectionId.SystemNodeId.Id == SystemNode.Id ||
                    (c.SystemNodeId != null && c.SystemNodeId.Id == SystemNode.Id)).ToList();
            // dbMeasureSchemes holds schemes whose node device sits in a group on this node or
            // that name this node directly; since && binds tighter than ||, either condition alone
            // is enough.
            using (var measureSchemesRef = MeasureSchemes.Write())
                measureSchemesRef.Object = dbMeasureSchemes.ToDictionary(it => it.Id, it => MeasureSchemeDef.FromDb(it));
            using (var measureSchemeTableStatRef = MeasureSchemeTableStatisticData.Write())
            {
                measureSchemeTableStatRef.Object.Clear();
                // Properties are matched by the prefix and filtered to the schemes loaded above;
                // ones that do not convert are skipped.
                foreach (var eqProp in session.Query<DbMeasureSchemeProperty>().Where(c => dbMeasureSchemes.Contains(c.MeasureSchemeId) && c.Name.StartsWith("PollDataTableStatistic")).ToList())
                {
                    if (MeasureSchemeTableStatistic.FromMeasureSchemeProperty(eqProp) is { } tableStat)
                    {
                        tableStat.Id = eqProp.Id;
                        UpdateMeasureSchemeTableStatistic(measureSchemeTableStatRef, eqProp.MeasureSchemeId.Id, tableStat, false);
                    }
                }
            }

            var equipIds = dbEquips.Select(it => it.Id).ToList();
            var groupConnectionIds = dbGroupConnections.Select(it => it.Id).ToList();
            var measureSchemeIds = dbMeasureSchemes.Select(it => it.Id).ToList();
            // Devices without a group connection are added from the whole table, not just this
            // node, so their message statuses are loaded too.
            equipIds.AddRange(session.Query<DbEquip>().Where(it => it.GroupConnectionId == null).ToArray()
                                     .Select(it => it.Id));
            // Добавляем статус системы сбора, чтобы была возможность получить статусы собственных сообщений
            var systemMessageStatuses = session.Query<DbSystemMessageStatus>().Where(it =>
                (it.ObjectType == (int)SystemMessageObjectTypeEnum.SystemNode && it.ObjectId == SystemNode.Id) ||
                (it.ObjectType == (int)SystemMessageObjectTypeEnum.Equip && equipIds.Contains(it.ObjectId)) ||
                (it.ObjectType == (int)SystemMessageObjectTypeEnum.GroupConnection && groupConnectionIds.Contains(it.ObjectId)) ||
                (it.ObjectType == (int)SystemMessageObjectTypeEnum.MeasureScheme && measureSchemeIds.Contains(it.ObjectId)))
                                                         .ToArray();
            // The matching status rows are converted and passed on in one batch.
            UpdateSystemMessageStatus(SystemMessageStatusDef.FromDb(systemMessageStatuses));
            using (var equipCustomizingPropertiesRef = EquipCustomizingProperties.Write())
                equipCustomizingPropertiesRef.Object = EquipPropertiesAnalysisCustomizing.FromDb(session, dbEquips);
            using (var setDataColdWaterPropertiesRef = EquipSetDataColdWaterProperties.Write())
                setDataColdWaterPropertiesRef.Object = EquipPropertiesSetDataColdWater.FromDb(session, dbEquips);
            using (var setDateTimeRef = EquipSetDateTimeProperties.Write())
                setDateTimeRef.Object = EquipPropertiesTimeZone.FromDb(session, dbEquips);
        }

        /// <summary>
        /// Returns null when no time has been loaded or recorded for the device.
        /// </summary>
        internal DateTimeOffset? GetLastPollDataStartTime(int equipId)
        {
            using (var lastPollDataStartTimeRef = LastPollDataStartTimes.Read())
                return lastPollDataStartTimeRef.Object.TryGetValue(equipId, out var lastPollDataStartTime) ? lastPollDataStartTime : default(DateTimeOffset?);
        }

        internal DateTimeOffset? GetLastPollDataEquipSettings(int equipId)
        {
            using (var lastPollDataStartTimeRef = LastPollDataEquipSettings.Read())
                return lastPollDataStartTimeRef.Object.TryGetValue(equipId, out var lastPollDataStartTime) ? lastPollDataStartTime : default(DateTimeOffset?);
        }

        /// <summary>
        /// Returns null when no offset is known for the device.
        /// </summary>
        internal TimeSpan? GetLastEquipTimeUtcOffset(int equipId)
        {
            using (var lastEquipTimeUtcOffsetRef = LastEquipTimeUtcOffsets.Read())
                return lastEquipTimeUtcOffsetRef.Object.TryGetValue(equipId, out var lastEquipTimeUtcOffset) ? lastEquipTimeUtcOffset : default(TimeSpan?);
        }

        /// <summary>
        /// Without a database the new time lives only in memory, and the next ReloadData replaces
        /// it with the stored property value.
        /// </summary>
        internal void UpdateLastPollDataStartTime(int equipId, DateTimeOffset lastPollDataStartTime, VspDatabase database = null)
        {
            using (var lastPollDataStartTimeRef = LastPollDataStartTimes.Write())
                lastPollDataStartTimeRef.Object[equipId] = lastPollDataStartTime;
            // Formatted with the pattern ReloadData parses, so the stored text can be read back
            // there.
            if (database != null)
                UpdateEquipProperty(database, equipId, "LastPollDataStartTime", lastPollDataStartTime.ToString("dd.MM.yyyy HH:mm:ss \"UTC\"zzz", CultureInfo.InvariantCulture));
        }

        internal void UpdateLastPollDataEquipSettings(int equipId, DateTimeOffset lastPollDataEquipSettings, VspDatabase database = null)
        {
            using (var lastPollDataStartTimeRef = LastPollDataEquipSettings.Write())
                lastPollDataStartTimeRef.Object[equipId] = lastPollDataEquipSettings;
            if (database != null)
                UpdateEquipProperty(database, equipId, "LastPollDataEquipSettings", lastPollDataEquipSettings.ToString("dd.MM.yyyy HH:mm:ss \"UTC\"zzz", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The "c" format here matches the ParseExact call in ReloadData.
        /// </summary>
        internal void UpdateLastEquipTimeUtcOffset(int equipId, TimeSpan lastEquipTimeUtcOffset, VspDatabase database = null)
        {
            using (var lastEquipTimeUtcOffsetRef = LastEquipTimeUtcOffsets.Write())
                lastEquipTimeUtcOffsetRef.Object[equipId] = lastEquipTimeUtcOffset;
            if (database != null)
                UpdateEquipProperty(database, equipId, "LastEquipTimeUtcOffset", lastEquipTimeUtcOffset.ToString("c", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Writes one named property for a device in its own unit of work. Nothing is written when
        /// the device id is not found; otherwise the first property with that name is updated, or a
        /// new one is created, and the change is committed.
        /// </summary>
        private void UpdateEquipProperty(VspDatabase database, int equipId, string propertyName, string propertyValue)
        {
            using (var session = database.CreateUnitOfWork(false))
            {
                // The true argument asks XPO to read the row from the store rather than from its
                // object cache.
                var dbEquip = session.GetObjectByKey<DbEquip>(equipId, true);
                if (dbEquip != null)
                {
                    var dbEquipProperty = session.Query<DbEquipProperty>().FirstOrDefault(c =>
                        c.EquipId.Id == dbEquip.Id && c.Name == propertyName);
                    if (dbEquipProperty == null)
                        dbEquipProperty = new DbEquipProperty(session);
                    // Setting the device and name again is harmless for an existing row and needed
                    // for a new one.
                    dbEquipProperty.EquipId = dbEquip;
                    dbEquipProperty.Name = propertyName;
                    dbEquipProperty.Value = propertyValue;
                    session.CommitChanges();
                }
            }
        }

        /// <summary>
        /// Removes the time only from memory; the stored property stays, so a later ReloadData
        /// brings the value back.
        /// </summary>
        internal void RemoveLastPollDataStartTime(int equipId)
        {
            using (var lastPollDataStartTimeRef = LastPollDataStartTimes.Write())
                lastPollDataStartTimeRef.Object.Remove(equipId);
        }

        /// <summary>
        /// Like RemoveLastPollDataStartTime, this touches only the in-memory dictionary.
        /// </summary>
        internal void RemoveLastPollDataEquipSettings(int equipId)
        {
            using (var lastPollDataStartTimeRef = LastPollDataEquipSettings.Write())
                lastPollDataStartTimeRef.Object.Remove(equipId);
        }
    }
}
