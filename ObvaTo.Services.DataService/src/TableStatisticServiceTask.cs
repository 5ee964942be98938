/*
 * Runs a below-normal-priority background loop that recollects statistics for the equipment on
 * this service's system node and passes each result to Program.ServiceCore. Each pass opens a new
 * database and session, then loads the node's equipment and measurement schemes. It then takes one
 * equipment item per inner iteration: first a queued priority equipment id, then the equipment of
 * a queued priority measurement scheme, then the next item of the loaded list. For each item it
 * refreshes current, archive-table, measurement-scheme and event statistics. Other code can queue
 * ids in PriorityEquips and PriorityMeasureSchemes. Start and Stop take Locker's write lock around
 * running or aborting the worker.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using ObvaTo.Data;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Services.DataService
{
    /// <summary>
    /// Задача обновления статистики по архивным таблицам.
    /// </summary>
    class TableStatisticServiceTask
    {
        /// <summary>
        /// Worker thread that runs Worker_Work as its body and reports the end of the thread
        /// through Worker_Complete.
        /// </summary>
        VspThread Worker { get; set; }

        /// <summary>
        /// Queue of equipment ids to process ahead of the regular order, read from index 0 under
        /// the write lock. Ids are not deduplicated, so an id queued twice is processed twice.
        /// </summary>
        internal LockObject<List<int>> PriorityEquips { get; private set; }
        /// <summary>
        /// Queue of measurement scheme ids, read only when PriorityEquips is empty. Each accepted
        /// id is turned into a priority for the scheme's equipment, so that the whole equipment
        /// item is refreshed.
        /// </summary>
        internal LockObject<List<int>> PriorityMeasureSchemes { get; private set; }

        /// <summary>Конструктор.</summary>
        internal TableStatisticServiceTask()
        {
            // Lock that supports recursion. In this class only Start and Stop use it, so the two
            // calls cannot interleave.
            Locker = new VspLockerSlim(nameof(TableStatisticServiceTask), System.Threading.LockRecursionPolicy.SupportsRecursion);
            PriorityEquips = new LockObject<List<int>>($"{nameof(TableStatisticServiceTask)}.{nameof(PriorityEquips)}", new List<int>());
            PriorityMeasureSchemes = new LockObject<List<int>>($"{nameof(TableStatisticServiceTask)}.{nameof(PriorityMeasureSchemes)}", new List<int>());

            // The worker gets BelowNormal priority and a name, and the name appears in the
            // watchdog and stop log messages.
            Worker = new VspThread();
            Worker.ThreadName = "TableStatistic";
            Worker.Priority = ThreadPriority.BelowNormal;
            Worker.Work += Worker_Work;
            Worker.Complete += Worker_Complete;
        }

        readonly VspLockerSlim Locker;

        /// <summary>
        /// When e.IsCanceled is false, the work loop ended without a stop request, and the stop is
        /// logged as an error together with e.Error. A requested stop is logged only at debug
        /// level.
        /// </summary>
        private void Worker_Complete(object sender, VspThreadCompleteEventArgs e)
        {
            if (!e.IsCanceled)
                Program.Log.Write(VspLogMessageType.Error, $"Внеплановая остановка задачи \"{Worker.ThreadName}\".", e.Error, true);
            else
                Program.Log.Write(VspLogMessageType.Debug, $"Остановка задачи \"{Worker.ThreadName}\".", e.Error, true);
        }

        /// <summary>Запустить задачу.</summary>
        internal void Start(CancellationToken cancellationToken = default(CancellationToken))
        {
            using (LockTicket.Create(Locker, LockTypeEnum.Write))
                Worker.Run(token: cancellationToken);
        }
        /// <summary>Остановить задачу.</summary>
        internal void Stop()
        {
            using (LockTicket.Create(Locker, LockTypeEnum.Write))
                Worker.Abort(true);
        }

        /// <summary>
        /// The outer loop runs until cancellation. Each pass builds a session, works through the
        /// equipment list in the inner do-while, logs the pass time and pauses for one second. The
        /// inner loop ends when an iteration selects no equipment.
        /// </summary>
        void Worker_Work(object sender, VspThreadWorkEventArgs e)
        {
            // Null makes the first pass write the watchdog message at once.
            uint? lastDogWriteTime = null;
            while (!e.Cancel)
            {
                // The watchdog is checked only once per outer pass. A pass that takes longer than
                // 60000 ms therefore spaces the messages further apart than that.
                if (lastDogWriteTime == null || VspCommonHelper.GetTickCountDiff(lastDogWriteTime.Value) >= 60000)
                {
                    lastDogWriteTime = VspCommonHelper.GetTickCount();
                    Program.Log.Write(VspLogMessageType.Debug, $"Watch dog service: \"{Worker.ThreadName}\".");
                }

                // Set to true only in the outer catch. GC.Collect runs only after a pass that
                // finished without an exception.
                bool? exceptionOccured = false;

                try
                {
                    var sw = new Stopwatch();
                    sw.Start();

                    // A new database with AutoCreateOption.SchemaOnly is created for each pass and
                    // disposed at its end, so every pass reloads equipment and schemes from
                    // scratch.
                    using (var spData = new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource, null), AutoCreateOption.SchemaOnly), DataLayerTypeEnum.SimpleDataLayer))
                    {
                        using (var session = spData.CreateSessionBag<UnitOfWork, UnitOfWork>(false))
                        {
                            // Only equipment whose group connection belongs to this service's
                            // system node is loaded.
                            var dbEquipList = session.SessionSpDef.Query<DbEquip>().Where(c => c.GroupConnectionId != null && c.GroupConnectionId.SystemNodeId.Id == Program.ServiceCore.SystemNode.Id).ToList();

                            // Measurement schemes are included only when their equipment's group
                            // connection is on this node.
                            var dbMeasureSchemeList = session.SessionSpDef.Query<DbMeasureScheme>().Where(c => c.NodeEquipId != null && c.NodeEquipId.EquipId.GroupConnectionId != null && c.NodeEquipId.EquipId.GroupConnectionId.SystemNodeId.Id == Program.ServiceCore.SystemNode.Id).ToList();

                            // Cache of SchemeInfo per DbScheme for the pass. Each distinct scheme
                            // is loaded from the file store once, and priority schemes added later
                            // reuse the cache.
                            var schemeInfoDict = new Dictionary<DbScheme, SchemeInfo>();
                            foreach (var item in dbMeasureSchemeList)
                            {
                                if (!schemeInfoDict.ContainsKey(item.SchemeId))  //загружать информацию о схеме по мере надобности
                                    schemeInfoDict[item.SchemeId] = SchemeInfo.Load(FileStore.FromDatabase(item.SchemeId));
                            }

                            // Groups the schemes by their equipment, so that the schemes of an
                            // equipment item are found right after its archive tables are
                            // refreshed.
                            var measSchemeGroupedByEquip = dbMeasureSchemeList.Where(it => it.NodeEquipId != null).GroupBy(c => c.NodeEquipId.EquipId).ToDictionary(c => c.Key, c => c.ToList());

                            DbEquip dbEquip;
                            do
                            {
                                // The reset ends the do-while when nothing is selected. If an
                                // exception occurs before selection, dbEquip stays null and the
                                // pass ends. After selection, it stays non-null and the loop goes
                                // on.
                                dbEquip = null;
                                // Base pause of 100 ms between equipment items, raised below by
                                // the current load.
                                var delay = 100;

                                try
                                {
                                    int? priorityEquipId = null;
                                    // The priority equipment queue is read first. Only when it
                                    // yields nothing is the scheme queue consulted.
                                    using (var ticket = PriorityEquips.Write())
                                        if (ticket.Object.Count > 0)
                                        {
                                            priorityEquipId = ticket.Object[0];
                                            ticket.Object.RemoveAt(0);
                                        }

                                    if (priorityEquipId == null)
                                    {
                                        int? priorityMeasureSchemeId = null;
                                        using (var ticket = PriorityMeasureSchemes.Write())
                                            if (ticket.Object.Count > 0)
                                            {
                                                priorityMeasureSchemeId = ticket.Object[0];
                                                ticket.Object.RemoveAt(0);
                                            }

                                        if (priorityMeasureSchemeId != null)
                                        {
                                            DbMeasureScheme dbMeasScheme;
                                            // The scheme is looked up first in the loaded list.
                                            // Otherwise it is fetched by key and added to the
                                            // list, so a later request for the same id is found in
                                            // the list.
                                            if ((dbMeasScheme = dbMeasureSchemeList.FirstOrDefault(c => c.Id == priorityMeasureSchemeId.Value)) == null)
                                            {
                                                if ((dbMeasScheme = session.SessionSpDef.GetObjectByKey<DbMeasureScheme>(priorityMeasureSchemeId.Value, true)) != null)
                                                    dbMeasureSchemeList.Add(dbMeasScheme);
                                            }

                                            // A queued scheme is accepted only if its equipment is
                                            // on this node. Otherwise priorityEquipId stays null
                                            // and the regular order applies.
                                            if (dbMeasScheme?.NodeEquipId != null && dbMeasScheme.NodeEquipId.EquipId.GroupConnectionId != null && dbMeasScheme.NodeEquipId.EquipId.GroupConnectionId.SystemNodeId.Id == Program.ServiceCore.SystemNode.Id)
                                            {
                                                if (!schemeInfoDict.ContainsKey(dbMeasScheme.SchemeId))  //загружать информацию о схеме по мере надобности
                                                    schemeInfoDict[dbMeasScheme.SchemeId] = SchemeInfo.Load(FileStore.FromDatabase(dbMeasScheme.SchemeId));

                                                // The equipment and the scheme are merged into the
                                                // pass's list and grouping, so that the index lookup
                                                // and the scheme loop below find them.
                                                dbEquipList.Upsert(dbMeasScheme.NodeEquipId.EquipId);

                                                if (!measSchemeGroupedByEquip.TryGetValue(dbMeasScheme.NodeEquipId.EquipId, out var measSchemeList))
                                                    measSchemeGroupedByEquip[dbMeasScheme.NodeEquipId.EquipId] = measSchemeList = new List<DbMeasureScheme>();
                                                measSchemeList.Upsert(dbMeasScheme);

                                                // The scheme request becomes an equipment request.
                                                // All schemes grouped under that equipment are
                                                // refreshed with it.
                                                priorityEquipId = dbMeasScheme.NodeEquipId.EquipId.Id;
                                            }
                                        }
                                    }

                                    if (priorityEquipId != null)
                                    {
                                        // Removing the item from the list keeps the regular order
                                        // from processing it again in the same pass. An id that is
                                        // not in the list is loaded by key.
                                        var ind = dbEquipList.FindIndex(c => c.Id == priorityEquipId);
                                        if (ind >= 0)
                                        {
                                            dbEquip = dbEquipList[ind];
                                            dbEquipList.RemoveAt(ind);
                                        }
                                        else
                                            dbEquip = session.SessionSpDef.GetObjectByKey<DbEquip>(priorityEquipId.Value, true);
                                    }

                                    // With no priority item, the regular order takes the head of
                                    // the list.
                                    if (dbEquip == null && dbEquipList.Count > 0)
                                    {
                                        dbEquip = dbEquipList[0];
                                        dbEquipList.RemoveAt(0);
                                    }

                                    // Equipment loaded by key can belong to another node. It is
                                    // skipped, but dbEquip is non-null, so the loop continues.
                                    if (dbEquip != null && dbEquip.GroupConnectionId.SystemNodeId.Id == Program.ServiceCore.SystemNode.Id)
                                    {
                                        // Example of the pause: with 30 items left, 2 poll
                                        // sessions and a file-parser lock that is not acquired, it
                                        // is 100 + 30 + 2*50 + 5*50 = 480 ms. The largest possible
                                        // value is 100 + 200 + 250 + 250 = 800 ms.
                                        delay += Math.Min(dbEquipList.Count, 200);

                                        // The 1 ms timeout avoids waiting on a busy lock. An
                                        // unavailable lock counts as full load, that is 5 * 50.
                                        using (var pollDataTaskBag = Program.ServiceCore.PollDataTask.Bag.TryRead(millisecondsTimeout: 1))
                                            delay += (pollDataTaskBag != null ? Math.Min(pollDataTaskBag.Object.Sessions.Count, 5) : 5) * 50;

                                        using (var pollDataTaskFileParsers = Program.ServiceCore.PollDataTask.FileParsers.TryRead(millisecondsTimeout: 1))
                                            delay += (pollDataTaskFileParsers != null ? Math.Min(pollDataTaskFileParsers.Object.Tasks.Count, 5) : 5) * 50;

                                        // An equipment type code without a known type gets no
                                        // statistics, and the loop moves on after the pause.
                                        var equipTypeInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)dbEquip.EquipTypeId.Code);
                                        if (equipTypeInfo != null)
                                        {
                                            // Current statistics are collected for each current
                                            // type, in poll order.
                                            foreach (var typeEnum in PollDataCommonHelper.CurrentTypesAtPollOrder)
                                            {
                                                var statistic = PollDataCurrentStatistic.CollectFromDbTable(session, dbEquip.Id, typeEnum);

                                                Program.ServiceCore.UpdateCurrentStatistic(dbEquip.Id, statistic, true);
                                            }

                                            foreach (var typeEnum in PollDataCommonHelper.ArchiveTypesAtPollOrder)
                                            {
                                                var tableInfo = equipTypeInfo.FindArchiveTable(typeEnum);
                                                if (tableInfo != null)
                                                {
                                                    // For a table with an empty span, the span is taken
                                                    // from the equipment's latest settings. Otherwise
                                                    // null is passed.
                                                    var tableInfoBag = tableInfo.Span == ArchiveTimeSpan.Empty ? new TableInfoBag(tableInfo, equipTypeInfo.GetTableSpan(EquipSettingsInfo.LoadEquipSettingsLast(dbEquip), tableInfo)) : new TableInfoBag(tableInfo, null);

                                                    // statDay is the previously cached Natural
                                                    // statistic. It is used both as the baseline for
                                                    // collection and for change detection below.
                                                    var statDay = Program.ServiceCore.GetEquipTableStatistic(dbEquip.Id, tableInfo, ArchiveTableTypeEnum.Natural);
                                                    var tableDataType = VspDataHelper.CreateSpDataTableInfoClass(session.SessionSpData.Dictionary, tableInfo, ArchiveTableTypeEnum.Natural);
                                                    var tableDayStatistic = PollDataTableStatistic.CollectFromDbTable(session, tableInfoBag, ArchiveTableTypeEnum.Natural, dbEquip.Id, statDay, out var dayLastArchiveDate);
                                                    // If no Natural statistic is collected, the table is
                                                    // skipped apart from the 50 ms pause.
                                                    if (tableDayStatistic != null)
                                                    {
                                                        Program.ServiceCore.UpdateEquipTableStatistic(dbEquip.Id, tableDayStatistic, true);

                                                        var statMax = Program.ServiceCore.GetEquipTableStatistic(dbEquip.Id, tableInfo, ArchiveTableTypeEnum.Present);
                                                        var tableDataMaxType = VspDataHelper.CreateSpDataTableInfoClass(session.SessionSpData.Dictionary, tableInfo, ArchiveTableTypeEnum.Present);
                                                        var tableMaxStatistic = PollDataTableStatistic.CollectFromDbTable(session, tableInfoBag, ArchiveTableTypeEnum.Present, dbEquip.Id, statMax, out var maxLastArchiveDate);

                                                        if (tableMaxStatistic != null)
                                                        {
                                                            DateTime? lastArchiveDate = null;

                                                            var exists = false;

                                                            // Rebuilding the Present table needs both generated
                                                            // table classes and at least one field. Otherwise
                                                            // only the cached statistic is updated.
                                                            if (tableDataType != null && tableDataMaxType != null && tableInfo.Fields.Count > 0)
                                                            {
                                                                var reread = false;
                                                                PollDataTableStatistic newStatistic;

                                                                // Without a previous Present statistic, the rebuild
                                                                // is forced with exists set to true and a null
                                                                // newStatistic. The two last archive dates are
                                                                // combined through MinFromExists.
                                                                if (statMax == null)
                                                                {
                                                                    exists = true;
                                                                    lastArchiveDate = dayLastArchiveDate.MinFromExists(maxLastArchiveDate);

                                                                    newStatistic = null;
                                                                }
                                                                else
                                                                {
                                                                    // With a previous statistic, exists and
                                                                    // lastArchiveDate are set only when either table's
                                                                    // data changed. Otherwise MakePresent gets false and
                                                                    // null.
                                                                    if (!tableDayStatistic.IsEqualDataTo(statDay) || !tableMaxStatistic.IsEqualDataTo(statMax))
                                                                    {
                                                                        exists = true;
                                                                        lastArchiveDate = dayLastArchiveDate.MinFromExists(maxLastArchiveDate);
                                                                    }

                                                                    newStatistic = tableMaxStatistic;
                                                                }

                                                                // MakePresent works on spData, not on the session.
                                                                // When it sets reread, the Present statistic is
                                                                // collected again, still against statMax, and
                                                                // replaces tableMaxStatistic if one is returned.
                                                                PollDataHelper.MakePresent(spData, EquipTypeHelper.EquipTypeMakers[(EquipTypeCodeEnum)dbEquip.EquipTypeId.Code].EquipTypeInfo, dbEquip.Id, tableInfoBag, lastArchiveDate, tableDayStatistic, newStatistic, exists, out reread);
                                                                if (reread)
                                                                {
                                                                    var tableMaxStatisticRereaded = PollDataTableStatistic.CollectFromDbTable(session, tableInfoBag, ArchiveTableTypeEnum.Present, dbEquip.Id, statMax, out var maxLastArchiveDateRereaded);
#pragma warning disable CA1508 // Избегайте заведомо мертвого условия
                                                                    if (tableMaxStatisticRereaded != null)
                                                                        tableMaxStatistic = tableMaxStatisticRereaded;
#pragma warning restore CA1508 // Избегайте заведомо мертвого условия
                                                                }
                                                            }

                                                            // The cached Present statistic is updated even when
                                                            // the rebuild branch above did not run.
                                                            Program.ServiceCore.UpdateEquipTableStatistic(dbEquip.Id, tableMaxStatistic, true);

                                                            // Schemes are handled after the Present table,
                                                            // because MakeMeasureSchemeData receives
                                                            // tableMaxStatistic.
                                                            if (measSchemeGroupedByEquip.TryGetValue(dbEquip, out var measSchemeList))
                                                            {
                                                                foreach (var item in measSchemeList)
                                                                {
                                                                    try
                                                                    {
                                                                        // Schemes deleted since the list was loaded are
                                                                        // skipped.
                                                                        if (session.SessionSpDef.GetObjectByKey<DbMeasureScheme>(item.Id, true) == null) continue;

                                                                        // A scheme whose SchemeInfo is missing or null is
                                                                        // skipped.
                                                                        if (schemeInfoDict.TryGetValue(item.SchemeId, out var schemeInfo) && schemeInfo != null)
                                                                        {
                                                                            var statPreviousMeasScheme = Program.ServiceCore.GetMeasureSchemeTableStatistic(item.Id, typeEnum);
                                                                            var measSchemeStatistic = MeasureSchemeTableStatistic.CollectFromDbTable(session, item.Id, schemeInfo, typeEnum, tableInfoBag, statPreviousMeasScheme, out var lastArchiveDate2);
                                                                            if (measSchemeStatistic != null)
                                                                            {
                                                                                // Reset for each scheme, so one scheme's decision
                                                                                // does not carry over to the next. The rule is the
                                                                                // same as for the Present table, and it also counts
                                                                                // the scheme's own change and last archive date.
                                                                                lastArchiveDate = null;
                                                                                exists = false;

                                                                                if (statPreviousMeasScheme == null)
                                                                                {
                                                                                    exists = true;
                                                                                    lastArchiveDate = dayLastArchiveDate.MinFromExists(maxLastArchiveDate);
                                                                                    lastArchiveDate = lastArchiveDate.MinFromExists(lastArchiveDate2);
                                                                                }
                                                                                else if (!tableDayStatistic.IsEqualDataTo(statDay) || !tableMaxStatistic.IsEqualDataTo(statMax) || !measSchemeStatistic.IsEqualDataTo(statPreviousMeasScheme))
                                                                                {
                                                                                    exists = true;
                                                                                    lastArchiveDate = dayLastArchiveDate.MinFromExists(maxLastArchiveDate);
                                                                                    lastArchiveDate = lastArchiveDate.MinFromExists(lastArchiveDate2);
                                                                                }

                                                                                var reread = false;
                                                                                PollDataHelper.MakeMeasureSchemeData(spData, item, schemeInfo, typeEnum, tableMaxStatistic, measSchemeStatistic, lastArchiveDate, exists, out reread);
                                                                                // When the scheme data was rewritten, the statistic
                                                                                // is collected again before it is cached.
                                                                                if (reread)
                                                                                    measSchemeStatistic = MeasureSchemeTableStatistic.CollectFromDbTable(session, item.Id, schemeInfo, typeEnum, tableInfoBag, statPreviousMeasScheme, out var lastArchiveDateRereaded);
#pragma warning disable CA1508 // Избегайте заведомо мертвого условия
                                                                                if (measSchemeStatistic != null)
                                                                                    Program.ServiceCore.UpdateMeasureSchemeTableStatistic(item.Id, measSchemeStatistic, true);
#pragma warning restore CA1508 // Избегайте заведомо мертвого условия
                                                                            }
                                                                        }
                                                                    }
                                                                    catch (Exception ex)
                                                                    {
                                                                        // Cancellation exceptions propagate. Any other
                                                                        // failure is logged for this scheme only, and the
                                                                        // loop continues with the next scheme.
                                                                        if (VspCommonHelper.IsCancelException(ex, e)) throw;
                                                                        if (!e.Cancel)
                                                                            Program.Log.Write(VspLogMessageType.Error, string.Format("Не удалось обновить статистику точки учета Id = {0}", item.Id), ex);
                                                                        else throw;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }

                                                    // A 50 ms pause after each archive type that has a
                                                    // table keeps the database load spread out.
                                                    e.Thread.Sleep(50);
                                                }
                                            }

                                            // Event statistics are collected after the archive
                                            // tables for the equipment.
                                            var eventStatistic = PollDataCurrentStatistic.CollectFromDbTable(session, dbEquip.Id, PollDataTypeEnum.EquipEvents);
                                            Program.ServiceCore.UpdateCurrentStatistic(dbEquip.Id, eventStatistic, true);
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A failure for one equipment item is logged with its id,
                                    // which can be null if selection failed. The pass then
                                    // continues, or ends when dbEquip is null.
                                    if (VspCommonHelper.IsCancelException(ex, e)) throw;
                                    if (!e.Cancel)
                                        Program.Log.Write(VspLogMessageType.Error, string.Format("Не удалось обновить статистику прибора Id = {0}", dbEquip?.Id), ex);
                                    else throw;
                                }

                                // On cancellation the loop stops before the pause.
                                if (e.Cancel) break;

                                // The load-dependent pause computed above.
                                e.Thread.Sleep(delay);
                            }
                            while (dbEquip != null);
                        }
                    }

                    // The measured time covers the whole pass, including every pause.
                    sw.Stop();

                    Program.Log.Write(VspLogMessageType.Information, $"SERVICE: TABLE STAT COMPLETED. Time - {sw.Elapsed.ToString()}");
                }
                catch (Exception ex)
                {
                    // This catch receives failures from opening the database or loading the lists.
                    // The exception flag also suppresses GC.Collect for this pass.
                    if (VspCommonHelper.IsCancelException(ex, e)) throw;
                    exceptionOccured = true;
                    if (!e.Cancel)
                        Program.Log.Write(VspLogMessageType.Error, "SERVICE: TABLE STAT ERROR", ex);
                    else throw;
                }

                if (!e.Cancel)
                {
                    if (exceptionOccured == false)
                        GC.Collect();
                    // One-second pause before the next full pass reloads everything.
                    e.Thread.Sleep(1000);
                }
            }
        }
    }
}
