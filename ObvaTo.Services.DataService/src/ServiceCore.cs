/*
 * Keeps in-memory caches of group connections, equipment, measure schemes and per-equipment
 * properties and statistics, each held in a LockObject that hands out read or write tickets.
 * Update methods store the converted definition under a write lock and use the check made under
 * that lock to choose a path. For an id not seen before, they load related rows through the given
 * session and fill the dependent caches. For a known id, they only add the id to a poll task set.
 * Remove methods drop the definition and, only when it was present, clear the dependent caches and
 * tell the poll task. Locks are released before calling methods that take their own locks, while
 * the statistics update keeps its cache lock held across the database save.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using Grpc.AspNetCore.Server.Model;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;
using ObvaTo.Guardant;

namespace ObvaTo.Services.DataService
{
    internal partial class ServiceCore : VspServerCore<DataService>, ISubscriberToCollections, ISubscriber, IDisposable
    {
        #region Fields
        /// <summary>
        /// Cold-water set-data properties keyed by equipment id, filled when equipment is first
        /// cached and read by EnableEquipSetDataColdWater.
        /// </summary>
        private readonly LockObject<Dictionary<int, EquipPropertiesSetDataColdWater>> EquipSetDataColdWaterProperties;

        /// <summary>
        /// Time-zone properties keyed by equipment id; having an entry here is all that
        /// EnableEquipSetDateTime checks.
        /// </summary>
        private readonly LockObject<Dictionary<int, EquipPropertiesTimeZone>> EquipSetDateTimeProperties;

        private HashSet<XPClassInfo> SubscriptionClasses;

        /// <summary>
        /// Analysis customizing properties keyed by equipment id; UpdateEquipCustomizingProperties
        /// can also write them to the database.
        /// </summary>
        private readonly LockObject<Dictionary<int, EquipPropertiesAnalysisCustomizing>> EquipCustomizingProperties;
        #endregion

        #region SipAccounts
        /// <summary>
        /// Returns the cached SIP account for the id, or null when none is cached; the read lock is
        /// held only for the lookup.
        /// </summary>
        internal SipAccountDef GetSipAccount(int id)
        {
            using LockTicket<Dictionary<int, SipAccountDef>> ticket = SipAccounts.Read();
            return ticket.Object.TryGetValue(id, out SipAccountDef res) ? res : null;
        }
        #endregion

        #region RedirectEndpoints
        /// <summary>
        /// Same lookup pattern as the other getters: null for an unknown id, read lock held only
        /// for the dictionary access.
        /// </summary>
        internal RedirectEndpointDef GetRedirectEndpoint(int id)
        {
            using LockTicket<Dictionary<int, RedirectEndpointDef>> ticket = RedirectEndpoints.Read();
            return ticket.Object.TryGetValue(id, out RedirectEndpointDef res) ? res : null;
        }
        #endregion

        #region GroupConnections
        /// <summary>
        /// Returns the cached group connection definition or null; the object returned is the one
        /// stored in the dictionary.
        /// </summary>
        internal GroupConnectionDef GetGroupConnection(int id)
        {
            using LockTicket<Dictionary<int, GroupConnectionDef>> ticket = GroupConnections.Read();
            return ticket.Object.TryGetValue(id, out GroupConnectionDef res) ? res : null;
        }

        /// <summary>
        /// Adds or replaces a group connection in the cache. Example: id 7 not yet cached counts as
        /// an add, so every equipment row bound to group 7 is loaded through UpdateEquip, along
        /// with the group's system message statuses. If id 7 was already cached, the definition is
        /// only replaced and 7 is flagged for the poll task.
        /// </summary>
        internal void UpdateGroupConnection(Session session, DbGroupConnection dbGroupConnection)
        {
            // The conversion runs before the write lock is taken, so the lock covers only the
            // membership check and the store.
            var updatedGroupConnection = GroupConnectionDef.FromDb(dbGroupConnection);

            var added = false;
            using (LockTicket<Dictionary<int, GroupConnectionDef>> ticket = GroupConnections.Write())
            {
                // Whether the group was new decides below between a full load and only flagging
                // the poll task.
                added = !ticket.Object.ContainsKey(dbGroupConnection.Id);

                // The indexer inserts a new entry or replaces an existing one, so calling this
                // method twice with the same id leaves one entry.
                ticket.Object[dbGroupConnection.Id] = updatedGroupConnection;
            }

            if (added)
            {
                Program.Log.Write(VspLogMessageType.Debug, String.Format("DEF UPDATE. AddGroupConnection. Id: {0}, data: {1}",
                        dbGroupConnection.Id, ConnectionTypeHelper.GetGroupConnectionDescription(updatedGroupConnection, null)));

                // A newly added group loads its equipment into the cache right away, since
                // equipment bound to it may already exist in the database.
                DbEquip[] updatedEquips = session.Query<DbEquip>().Where(it => it.GroupConnectionId == dbGroupConnection).ToArray();
                // Each equipment goes through UpdateEquip, which decides add or update on its own,
                // so equipment that was already cached is only flagged for the poll task rather
                // than reloaded.
                foreach (DbEquip dbEquip in updatedEquips)
                {
                    UpdateEquip(session, dbEquip);
                }

                // Only status rows for this group's object type and id are loaded, and they are
                // passed on only when at least one exists.
                DbSystemMessageStatus[] systemMessageStatuses = session.Query<DbSystemMessageStatus>().Where(it => it.ObjectType == (int)SystemMessageObjectTypeEnum.GroupConnektion && it.ObjectId == dbGroupConnection.Id).ToArray();
                if (systemMessageStatuses.Length > 0)
                    UpdateSystemMessageStatus(SystemMessageStatusDef.FromDb(systemMessageStatuses));
            }
            else
            {
                Program.Log.Write(VspLogMessageType.Debug, String.Format("DEF UPDATE. UpdateGroupConnection. Id: {0}, data: {1}",
                        dbGroupConnection.Id, ConnectionTypeHelper.GetGroupConnectionDescription(updatedGroupConnection, null)));

                using LockTicket<HashSet<int>> ticket = PollDataTask.UpdatedGroupConnections.Write();
                // A HashSet keeps one entry per id no matter how many updates arrive before the
                // poll task reads it.
                ticket.Object.Add(dbGroupConnection.Id);
            }
        }

        /// <summary>
        /// Removes a group connection with its statuses and all cached equipment bound to it. An id
        /// that is not cached leaves every cache and poll task set untouched.
        /// </summary>
        internal void RemoveGroupConnection(int groupConnectionId)
        {
            var removed = false;
            using (LockTicket<Dictionary<int, GroupConnectionDef>> ticket = GroupConnections.Write())
            {
                // Remove returns false for an unknown id, which skips all of the clean-up below.
                removed = ticket.Object.Remove(groupConnectionId);
            }

            if (removed)
            {
                Program.Log.Write(VspLogMessageType.Debug, String.Format("DEF UPDATE. RemoveGroupConnection. Id: {0}", groupConnectionId));

                // Statuses are cleared under the group connection object type, the same type used
                // when they were loaded on add.
                RemoveSystemMessageStatus(SystemMessageObjectTypeEnum.GroupConnektion, groupConnectionId);

                using (LockTicket<HashSet<int>> ticket = PollDataTask.RemovedGroupConnections.Write())
                {
                    // Flags the removal for the poll task before the group's equipment is removed
                    // below.
                    ticket.Object.Add(groupConnectionId);
                }

                // Ids are collected under the lock and removed after it is released, because
                // RemoveEquip takes the Equips write lock itself.
                int[] removedEquips;
                using (LockTicket<Dictionary<int, EquipDef>> ticket = Equips.Write())
                {
                    // A snapshot array is taken so that the dictionary is not enumerated while
                    // RemoveEquip changes it.
                    removedEquips = ticket.Object
                        .Where(it => it.Value.GroupConnectionId == groupConnectionId)
                        .Select(it => it.Key)
                        .ToArray();
                }

                foreach (int equipId in removedEquips)
                {
                    // Each call clears that equipment's caches and adds its id to the poll task's
                    // removed set.
                    RemoveEquip(equipId);
                }
            }
        }
        #endregion

        #region Equips
        /// <summary>
        /// Returns the cached equipment definition or null when the id is not cached.
        /// </summary>
        internal EquipDef GetEquip(int id)
        {
            using LockTicket<Dictionary<int, EquipDef>> ticket = Equips.Read();
            return ticket.Object.TryGetValue(id, out EquipDef res) ? res : null;
        }

        /// <summary>
        /// Adds or replaces an equipment definition. On first sight, it loads table statistics,
        /// poll data properties, control statistics, customizing, cold-water and time-zone
        /// properties and system message statuses, then queues the id for the statistics task. On a
        /// later update, it only flags the id for the poll task.
        /// </summary>
        internal void UpdateEquip(Session session, DbEquip dbEquip)
        {
            var added = false;
            using (LockTicket<Dictionary<int, EquipDef>> ticket = Equips.Write())
            {
                // New or known is decided under the same write lock that stores the definition, so
                // two concurrent updates cannot both count as an add.
                added = !ticket.Object.ContainsKey(dbEquip.Id);

                // Unlike the group connection, the definition is built inside the write lock.
                EquipDef updatedEquip = EquipDef.FromDb(dbEquip, true);
                ticket.Object[dbEquip.Id] = updatedEquip;
            }

            if (added)
            {
                Program.Log.Write(VspLogMessageType.Debug, String.Format("DEF UPDATE. AddEquip. Id: {0}, name: {1}",
                        dbEquip.Id, dbEquip.FullName));

                //load table statistic 
                foreach (DbEquipProperty dbEquipProperty in session.Query<DbEquipProperty>().Where(c => c.EquipId == dbEquip && c.Name.StartsWith("PollDataTableStatistic")).ToList())
                {
                    // Only properties whose names start with the statistic prefix are read. A row
                    // that FromEquipProperty turns into null fails the pattern and is skipped.
                    if (PollDataTableStatistic.FromEquipProperty(dbEquipProperty) is { } equipStatistic)
                    {
                        // The statistic takes the property row's key. Passing false keeps
                        // UpdateEquipTableStatistic from writing back to the database what was
                        // just read from it.
                        equipStatistic.Id = dbEquipProperty.Id;
                        UpdateEquipTableStatistic(dbEquipProperty.EquipId.Id, equipStatistic, false);
                    }
                }

                // Poll data properties and control statistics are read from the same session that
                // supplied the equipment row.
                UpdatePollDataEquipProperty(dbEquip.Id, PollDataProperties.FromDb(session, dbEquip), null);
                UpdatePollDataControlStatistic(PollDataControlStatistic.FromDb(session, dbEquip), null);

                // false limits this to the cache: the properties were just read from the database,
                // so no save is needed.
                UpdateEquipCustomizingProperties(dbEquip.Id, EquipPropertiesAnalysisCustomizing.FromDb(session, dbEquip), false);

                UpdateEquipSetDataColdWaterProperties(dbEquip.Id, EquipPropertiesSetDataColdWater.FromDb(session, dbEquip));

                // Uses DatabaseSession rather than the session passed in.
                UpdateEquipSetDateTimeProperties(dbEquip.Id, EquipPropertiesTimeZone.FromDb(DatabaseSession, dbEquip));

                DbSystemMessageStatus[] systemMessageStatuses = session.Query<DbSystemMessageStatus>().Where(it => it.ObjectType == (int)SystemMessageObjectTypeEnum.Equip && it.ObjectId == dbEquip.Id).ToArray();
                if (systemMessageStatuses.Length > 0)
                    UpdateSystemMessageStatus(SystemMessageStatusDef.FromDb(systemMessageStatuses));

                // New equipment is queued at most once so the statistics task handles it first.
                using (LockTicket<List<int>> ticket = TableStatisticTask.PriorityEquips.Write())
                {
                    // The queue is a List, so this Contains check is what prevents the same id
                    // from being queued twice.
                    if (!ticket.Object.Contains(dbEquip.Id))
                        ticket.Object.Add(dbEquip.Id);
                }
            }
            else
            {
                Program.Log.Write(VspLogMessageType.Debug, String.Format("DEF UPDATE. UpdateEquip. Id: {0}, name: {1}",
                        dbEquip.Id, dbEquip.FullName));

                using LockTicket<HashSet<int>> ticket = PollDataTask.UpdatedEquips.Write();
                // Known equipment only gets flagged; its dependent caches are not reloaded here.
                ticket.Object.Add(dbEquip.Id);
            }
        }

        /// <summary>
        /// Removes the equipment definition and, only when it was cached, every per-equipment cache
        /// and status. An unknown id does nothing.
        /// </summary>
        internal void RemoveEquip(int equipId)
        {
            var removed = false;
            using (LockTicket<Dictionary<int, EquipDef>> ticket = Equips.Write())
            {
                // The Equips lock is released before the clean-up calls, each of which takes the
                // lock of its own cache.
                removed = ticket.Object.Remove(equipId);
            }

            if (removed)
            {
                Program.Log.Write(VspLogMessageType.Debug, String.Format("DEF UPDATE. RemoveEquip. Id: {0}", equipId));

                // Every per-equipment cache is cleared so nothing stays behind for a deleted id.
                // The poll task is told last.
                RemoveEquipTableStatistic(equipId);
                RemoveCurrentStatistic(equipId);
                RemovePollDataEquipProperty(equipId);
                RemovePollDataControlStatistic(equipId);
                RemoveSystemMessageStatus(SystemMessageObjectTypeEnum.Equip, equipId);

                // Clears the last poll start time and the last settings kept for this equipment.
                RemoveLastPollDataStartTime(equipId);
                RemoveLastPollDataEquipSettings(equipId);

                RemoveEquipCustomizingProperties(equipId);

                RemoveEquipSetDataColdWaterProperties(equipId);

                RemoveEquipSetDateTimeProperties(equipId);


                // The poll task learns of the removal only after all cached data for the equipment
                // is gone.
                using (LockTicket<HashSet<int>> ticket = PollDataTask.RemovedEquips.Write())
                {
                    ticket.Object.Add(equipId);
                }
            }
        }
        #endregion

        #region MeasureSchemes
        /// <summary>
        /// Returns the cached measure scheme definition or null when the id is not cached.
        /// </summary>
        internal MeasureSchemeDef GetMeasureScheme(int id)
        {
            using LockTicket<Dictionary<int, MeasureSchemeDef>> ticket = MeasureSchemes.Read();
            return ticket.Object.TryGetValue(id, out MeasureSchemeDef res) ? res : null;
        }

        /// <summary>
        /// Adds or replaces a measure scheme. On first sight, it loads the scheme's table
        /// statistics and system message statuses. On every call, it queues the scheme for the
        /// statistics task.
        /// </summary>
        internal void UpdateMeasureScheme(Session session, DbMeasureScheme dbMeasureScheme)
        {
            var added = false;
            using (LockTicket<Dictionary<int, MeasureSchemeDef>> ticket = MeasureSchemes.Write())
            {
                added = !ticket.Object.ContainsKey(dbMeasureScheme.Id);

                // Built inside the write lock, the same way as equipment.
                var updatedMeasureScheme = MeasureSchemeDef.FromDb(dbMeasureScheme);
                ticket.Object[dbMeasureScheme.Id] = updatedMeasureScheme;
            }

            if (added)
            {
                //load table statistic 
                foreach (DbMeasureSchemeProperty dbMeasureSchemeProperty in session.Query<DbMeasureSchemeProperty>().Where(c => c.MeasureSchemeId == dbMeasureScheme && c.Name.StartsWith("PollDataTableStatistic")).ToList())
                {
                    // Property rows that FromMeasureSchemeProperty returns as null are skipped.
                    if (MeasureSchemeTableStatistic.FromMeasureSchemeProperty(dbMeasureSchemeProperty) is { } measureSchemeStatistic)
                    {
                        measureSchemeStatistic.Id = dbMeasureSchemeProperty.Id;
                        // false stores the loaded statistic in the cache only, with the property
                        // row's Id already set.
                        UpdateMeasureSchemeTableStatistic(dbMeasureSchemeProperty.MeasureSchemeId.Id, measureSchemeStatistic, false);
                    }
                }

                DbSystemMessageStatus[] systemMessageStatuses = session.Query<DbSystemMessageStatus>().Where(it => it.ObjectType == (int)SystemMessageObjectTypeEnum.MeasureScheme && it.ObjectId == dbMeasureScheme.Id).ToArray();
                if (systemMessageStatuses.Length > 0)
                    UpdateSystemMessageStatus(SystemMessageStatusDef.FromDb(systemMessageStatuses));
            }

            // Unlike equipment, the scheme is queued for the statistics task on every update, not
            // only on add.
            using (LockTicket<List<int>> ticket = TableStatisticTask.PriorityMeasureSchemes.Write())
            {
                ticket.Object.Upsert(dbMeasureScheme.Id);
            }
        }

        internal void RemoveMeasureScheme(int measureSchemeId)
        {
            var removed = false;
            // The write lock covers only the removal; the clean-up calls below take their own
            // locks.
            using (LockTicket<Dictionary<int, MeasureSchemeDef>> ticket = MeasureSchemes.Write())
            {
                removed = ticket.Object.Remove(measureSchemeId);
            }

            if (removed)
            {
                // Clean-up runs only when the scheme was actually cached, so repeated removals are
                // harmless.
                RemoveMeasureSchemeTableStatistic(measureSchemeId);
                RemoveSystemMessageStatus(SystemMessageObjectTypeEnum.MeasureScheme, measureSchemeId);
            }
        }
        #endregion

        #region SetDataTask
        /// <summary>
        /// Returns true only when the equipment has cold-water properties naming a cached source,
        /// and that source lists the mapped form of at least one parameter the properties use.
        /// Example: properties naming source 3, with source 3 cached and one mapped parameter in
        /// its CommonParams, give true. properties is still set whenever an entry exists, even when
        /// the result is false.
        /// </summary>
        internal bool EnableEquipSetDataColdWater(int equipId, out EquipPropertiesSetDataColdWater properties)
        {
            using (LockTicket<Dictionary<int, EquipPropertiesSetDataColdWater>> ticket = EquipSetDataColdWaterProperties.Read())
            {
                // Set-data is enabled only when properties exist, name a source, and that source
                // supports at least one of the common parameters the properties use.
                if (!ticket.Object.TryGetValue(equipId, out properties)
                      || properties.SetDataSourceId is null)
                    return false;
            }
            // The two caches are read under separate locks, so the source may change between the
            // two reads.
            using (LockTicket<Dictionary<int, DsSetDataSource>> ticket = SetDataSources.Read())
            {
                // Each parameter of the properties is mapped through GetSourceCommonParam before
                // the lookup, and an empty parameter set makes Any return false.
                return ticket.Object.TryGetValue(properties.SetDataSourceId.Value, out DsSetDataSource dsSetDataSource)
                    && SetDataHelper.GetCommonParams(properties).Any(it => dsSetDataSource.CommonParams.Contains(SetDataHelper.GetSourceCommonParam(it)));
            }
        }

        /// <summary>
        /// Replaces or inserts the cached cold-water properties for the equipment; the database is
        /// not touched.
        /// </summary>
        internal void UpdateEquipSetDataColdWaterProperties(int equipId, EquipPropertiesSetDataColdWater props)
        {
            using (LockTicket<Dictionary<int, EquipPropertiesSetDataColdWater>> ticket = EquipSetDataColdWaterProperties.Write())
            {
                ticket.Object[equipId] = props;
            }
        }

        /// <summary>
        /// Removing an id that is not cached has no effect.
        /// </summary>
        internal void RemoveEquipSetDataColdWaterProperties(int equipId)
        {
            using (LockTicket<Dictionary<int, EquipPropertiesSetDataColdWater>> ticket = EquipSetDataColdWaterProperties.Write())
            {
                ticket.Object.Remove(equipId);
            }
        }

        /// <summary>
        /// Returns the cached customizing properties or null when none exist for the equipment.
        /// </summary>
        internal EquipPropertiesAnalysisCustomizing GetEquipCustomizingProperties(int equipId)
        {
            using (LockTicket<Dictionary<int, EquipPropertiesAnalysisCustomizing>> ticket = EquipCustomizingProperties.Read())
            {
                return ticket.Object.TryGetValue(equipId, out EquipPropertiesAnalysisCustomizing res) ? res : null;
            }
        }

        /// <summary>
        /// Stores customizing properties in the cache and, when allowUpdateDatabase is true, saves
        /// them to the database first. A new database connection is opened on every call, even when
        /// no save is done. The cache write lock is held across the save, so readers wait until the
        /// commit finishes.
        /// </summary>
        internal void UpdateEquipCustomizingProperties(int equipId, EquipPropertiesAnalysisCustomizing props, bool allowUpdateDatabase)
        {
            using VspDatabase database = new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource), AutoCreateOption.SchemaAlreadyExists, true), DataLayerTypeEnum.ThreadSafe, CachedTableCollection.Default, false);
            using LockTicket<Dictionary<int, EquipPropertiesAnalysisCustomizing>> ticket = EquipCustomizingProperties.Write();
            if (allowUpdateDatabase)
            {
                using (UnitOfWork unitOfWork = database.CreateUnitOfWork(false))
                {
                    // Skipped when the equipment no longer exists; the cache is still updated
                    // below.
                    if (unitOfWork.GetObjectByKey<DbEquip>(equipId) != null)
                    {
                        props.Save(unitOfWork);
                        // A failing commit throws before the cache assignment, which leaves the
                        // cached value unchanged.
                        unitOfWork.CommitChanges();
                    }
                }
            }

            // The cache is updated even when the equipment row is missing or no save was
            // requested.
            ticket.Object[equipId] = props;
        }

        internal void RemoveEquipCustomizingProperties(int equipId)
        {
            using (LockTicket<Dictionary<int, EquipPropertiesAnalysisCustomizing>> ticket = EquipCustomizingProperties.Write())
            {
                ticket.Object.Remove(equipId);
            }
        }

        /// <summary>
        /// Example: an enum member with integer value 2 is stored as the text "2" under the
        /// property name given here.
        /// </summary>
        internal void UpdateLastEquipPollDataSource(VspDatabase database, int equipId, PollDataSourceEnum source)
        {
            // The enum is stored as its integer value in text form.
            UpdateEquipProperty(database, equipId, "LastEquipPollDataSource", ((int)source).ToString());
        }

        /// <summary>
        /// The out value is default when the method returns false and holds the cached properties
        /// when it returns true.
        /// </summary>
        internal bool EnableEquipSetDateTime(int equipId, out EquipPropertiesTimeZone properties)
        {
            // Only presence in the cache is checked: any equipment with an entry, even one holding
            // default time-zone values, counts as enabled and its properties are returned.
            using (LockTicket<Dictionary<int, EquipPropertiesTimeZone>> ticket = EquipSetDateTimeProperties.Read())
            {
                if (!ticket.Object.TryGetValue(equipId, out properties))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Replaces or inserts the cached time-zone properties; nothing is written to the database.
        /// </summary>
        internal void UpdateEquipSetDateTimeProperties(int equipId, EquipPropertiesTimeZone props)
        {
            using (LockTicket<Dictionary<int, EquipPropertiesTimeZone>> ticket = EquipSetDateTimeProperties.Write())
            {
                ticket.Object[equipId] = props;
            }
        }

        /// <summary>
        /// Removing an id that is not cached has no effect.
        /// </summary>
        internal void RemoveEquipSetDateTimeProperties(int equipId)
        {
            using (LockTicket<Dictionary<int, EquipPropertiesTimeZone>> ticket = EquipSetDateTimeProperties.Write())
            {
                ticket.Object.Remove(equipId);
            }
        }
        #endregion

        #region PollData
        /// <summary>
        /// Takes the read ticket and delegates to the overload below. The ticket-taking overload
        /// lets a caller that already holds the ticket make several lookups under one lock.
        /// </summary>
        internal PollDataTableStatistic GetEquipTableStatistic(int equipId, TableInfo tableInfo, ArchiveTableTypeEnum archiveTableType)
        {
            using LockTicket<Dictionary<int, Dictionary<ArchiveTableType, PollDataTableStatistic>>> ticket = EquipTableStatisticData.Read();
            return GetEquipTableStatistic(ticket, equipId, tableInfo, archiveTableType);
        }

        /// <summary>
        /// Looks up first by equipment id, then by the pair of table info and archive type wrapped
        /// in ArchiveTableType.
        /// </summary>
        internal PollDataTableStatistic GetEquipTableStatistic(LockTicket<Dictionary<int, Dictionary<ArchiveTableType, PollDataTableStatistic>>> ticket, int equipId, TableInfo tableInfo, ArchiveTableTypeEnum archiveTableType)
        {
            // Returns null when either the equipment or that table and archive-type pair has no
            // statistic.
            return !ticket.Object.TryGetValue(equipId, out Dictionary<ArchiveTableType, PollDataTableStatistic> equipStatistic) || !equipStatistic.TryGetValue(new ArchiveTableType(tableInfo, archiveTableType), out PollDataTableStatistic archiveTableStatistic) ? null : archiveTableStatistic;
        }

        /// <summary>
        /// Holds the write ticket for the whole update, including any database save.
        /// </summary>
        internal bool UpdateEquipTableStatistic(int equipId, PollDataTableStatistic equipStatisticNew, bool allowUpdateDatabase)
        {
            using LockTicket<Dictionary<int, Dictionary<ArchiveTableType, PollDataTableStatistic>>> ticket = EquipTableStatisticData.Write();
            return UpdateEquipTableStatistic(ticket, equipId, equipStatisticNew, allowUpdateDatabase);
        }

        /// <summary>
        /// Caller must already hold the write ticket on EquipTableStatisticData; the lock stays
        /// held across the database save so cache and database change together. Returns false when
        /// nothing was stored.
        /// </summary>
        private bool UpdateEquipTableStatistic(LockTicket<Dictionary<int, Dictionary<ArchiveTableType, PollDataTableStatistic>>> ticket, int equipId, PollDataTableStatistic equipStatisticNew, bool allowUpdateDatabase)
        {
            try
            {
                // A new statistic is dropped when the cached one for the same table and archive
                // type is not older or carries equal data. Example: cached CreatedTime 10:05 and
                // new 10:00 leaves the cache and database untouched.
                if (ticket.Object.TryGetValue(equipId, out Dictionary<ArchiveTableType, PollDataTableStatistic> equipStatisticOld)
                    && equipStatisticOld.TryGetValue(new ArchiveTableType(equipStatisticNew.ObjectKey.TableInfo, equipStatisticNew.ObjectKey.ArchiveTableType), out PollDataTableStatistic pollDataTableStatisticOld)
                    && (pollDataTableStatisticOld.CreatedTime >= equipStatisticNew.CreatedTime || pollDataTableStatisticOld.IsEqualDataTo(equipStatisticNew)))
                    return false;

                // The database save comes before the cache change, so a save that throws leaves
                // the cache as it was.
                if (allowUpdateDatabase)
                {
                    using VspDatabase database = new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource), AutoCreateOption.SchemaAlreadyExists, true), DataLayerTypeEnum.ThreadSafe, CachedTableCollection.Default, false);
                    using (UnitOfWork unitOfWork = database.CreateUnitOfWork())
                    {
                        // Equipment already deleted from the database: nothing is saved and the
                        // cache is not touched, so no statistic outlives its equipment.
                        if (!(unitOfWork.GetObjectByKey<DbEquip>(equipId) is DbEquip dbEquip))
                            return false;
                        // The property row comes from SaveToEquipProperty, and its key is used
                        // below when the statistic has no Id yet.
                        DbEquipProperty dbEquipProperty = equipStatisticNew.SaveToEquipProperty(unitOfWork, dbEquip);
                        unitOfWork.CommitChanges();
                        // The database Id is copied back only on the first save, so later saves of
                        // the same object reuse its property row.
                        if (!equipStatisticNew.Id.HasValue)
                            equipStatisticNew.Id = dbEquipProperty.Id;
                    }
                }

                // When TryGetValue fails, equipStatisticOld is null here, so the per-equipment
                // dictionary is created on first use.
                if (equipStatisticOld == null)
                {
                    // Created only on the first statistic for this equipment; later statistics
                    // reuse the same inner dictionary.
                    equipStatisticOld = new Dictionary<ArchiveTableType, PollDataTableStatistic>();
                    ticket.Object.Add(equipId, equipStatisticOld);
                }

                // The key is rebuilt from the statistic's own ObjectKey, so the entry always
                // matches the table and archive type it describes.
                equipStatisticOld[new ArchiveTableType(equipStatisticNew.ObjectKey.TableInfo, equipStatisticNew.ObjectKey.ArchiveTableType)] = equipStatisticNew;
                // true tells the caller that the cache now holds the new statistic, whether or not
                // it was saved.
                return true;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Drops every table statistic of the equipment at once; the database is not touched.
        /// </summary>
        internal void RemoveEquipTableStatistic(int equipId)
        {
            using (LockTicket<Dictionary<int, Dictionary<ArchiveTableType, PollDataTableStatistic>>> ticket = EquipTableStatisticData.Write())
            {
                ticket.Object.Remove(equipId);
            }
        }

        /// <summary>
        /// Removes the statistic for one table and archive type. The equipment's inner dictionary
        /// stays in place even when it becomes empty.
        /// </summary>
        internal void RemoveEquipTableStatistic(int equipId, TableInfo tableInfo, ArchiveTableTypeEnum archiveTableType)
        {
            using (LockTicket<Dictionary<int, Dictionary<ArchiveTableType, PollDataTableStatistic>>> ticket = EquipTableStatisticData.Write())
            {
                if (ticket.Object.TryGetValue(equipId, out Dictionary<ArchiveTableType, PollDataTableStatistic> equipStatistic))
                {
                    equipStatistic.Remove(new ArchiveTableType(tableInfo, archiveTableType));
                }
            }
        }

        /// <summary>
        /// Returns null when the equipment has no current statistics or none for that poll data
        /// type.
        /// </summary>
        internal PollDataCurrentStatistic GetCurrentStatistic(int equipId, PollDataTypeEnum pollDataType)
        {
            using LockTicket<Dictionary<int, Dictionary<PollDataTypeEnum, PollDataCurrentStatistic>>> ticket = CurrentStatisticData.Read();
            return ticket.Object.TryGetValue(equipId, out Dictionary<PollDataTypeEnum, PollDataCurrentStatistic> equipStatistic) && equipStatistic.TryGetValue(pollDataType, out PollDataCurrentStatistic pollDataCurrentStatistic) ? pollDataCurrentStatistic : null;
        }

        /// <summary>
        /// Unlike UpdateEquipTableStatistic, allowUpdateDatabase defaults to true here. The write
        /// ticket stays held while the ticket-taking overload runs.
        /// </summary>
        internal bool UpdateCurrentStatistic(int equipId, PollDataCurrentStatistic equipStatisticNew, bool allowUpdateDatabase = true)
        {
            using LockTicket<Dictionary<int, Dictionary<PollDataTypeEnum, PollDataCurrentStatistic>>> ticket = CurrentStatisticData.Write();
            return UpdateCurrentStatistic(ticket, equipId, equipStatisticNew, allowUpdateDatabase);
        }
        #endregion
    }
}
