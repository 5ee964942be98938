/*
 * Decides which poll tasks one device should run now, and keeps the shared per-device poll
 * settings and control statistics up to date. GetEquipTasks serves two paths. A null request comes
 * from the scheduler, and the request is then built from the stored poll settings. A client
 * request is taken as given. Either way it checks each requested data kind against the device
 * type's capabilities, the stored statistics and the configured periods, and adds archive,
 * current-value, time-sync and SpecGallezaControl pre-tasks. GetNeedPollRanges finds the gaps in
 * archive coverage, the cache methods use read/write tickets on shared dictionaries, and
 * CheckEquipSettings records a settings-status message.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;
using ObvaTo.Drivers;

namespace ObvaTo.Services.DataService
{
    internal partial class ServiceCore : VspServerCore<DataService>, ISubscriberToCollections
    {
        /// <summary>
        /// Расчитывает задачи для опроса прибора
        /// </summary>
        /// <param name="equipId"></param>
        /// <param name="dsPollDataRequestTask"></param>
        /// <returns></returns>
        internal PreTasksInfo GetEquipTasks(int equipId, DsPollDataRequestTask dsPollDataRequestTask)
        {
            // The result is returned on every path; the early exits below only set InfoText and
            // add no tasks.
            var preTasksInfo = new PreTasksInfo();
            bool isAllowPollTimeRangeNow;
            bool isUserTask;
            // A null request means the scheduler called; the request is built from the stored
            // properties with both rewrite flags and the force flag off, so scheduled polls never
            // rewrite stored archive rows.
            if (dsPollDataRequestTask == null)
            {//dataSourceTask == null - От шедулера
                var dataEquipPollProperties = GetEquipPollDataProperties(equipId);
                // No stored poll properties means data collection is switched off for this device,
                // so nothing is scheduled.
                if (dataEquipPollProperties == null)
                {
                    preTasksInfo.InfoText = "Сбор данных отключен.";
                    return preTasksInfo;
                }
                // Only the scheduler path checks the allowed poll window; false suppresses the
                // archive, current and time-sync sections below, but not the SpecGallezaControl
                // section at the end.
                isAllowPollTimeRangeNow = IsAllowPollTimeRangeNow(dataEquipPollProperties.AllowPollRange);
                isUserTask = false;
                dsPollDataRequestTask = new DsPollDataRequestTask
                {
                    Data = dataEquipPollProperties.Data,
                    TimeDepth = dataEquipPollProperties.ArchiveDepth,
                    AllowFillDataFar = dataEquipPollProperties.AllowFillDataFar,
                    ForcePollEquipSettings = false,
                    ReWrite = false,
                    ReWriteMissing = false
                };
            }
            else
            {//от клиента/севера
                // Client and server requests skip the window check, so the window conditions below
                // are always true on this path.
                isAllowPollTimeRangeNow = true;//Нет проверки при опросе прибора из клиента
                isUserTask = true;
            }
            // Both the device definition and its type description are needed for every section
            // below; if either is missing, the method stops with an explanatory message.
            var equipDef = GetEquip(equipId);
            if (equipDef == null)
            {
                preTasksInfo.InfoText = "Нет описания прибора.";
                return preTasksInfo;
            }
            var equipTypeInfo = EquipTypeHelper.FindEquipType(equipDef.EquipTypeCode);
            if (equipTypeInfo == null)
            {
                preTasksInfo.InfoText = "Нет описания типа прибора.";
                return preTasksInfo;
            }

            //архивы
            if (dsPollDataRequestTask.Data.HasAnyArchive() && (isAllowPollTimeRangeNow || isUserTask))
            {
                // Archive kinds come from the request flags and are filtered by what the device
                // type can deliver; an empty list leaves a message but the current-value and
                // time-sync sections still run.
                var archiveTypes = PollDataCommonHelper.GetArchiveTypes(dsPollDataRequestTask.Data).Where(c => equipTypeInfo.AllowPollDataArchive(c)).ToList();
                if (archiveTypes.Count == 0)
                {
                    preTasksInfo.InfoText = "Нет архивов для сбора.";
                }
                else
                {
                    foreach (var archiveType in archiveTypes)
                    {
                        // Archive kinds for which the device type has no table are skipped without
                        // any message.
                        var tableInfo = equipTypeInfo.FindArchiveTable(archiveType);
                        if (tableInfo != null)
                        {
                            // For scheduler polls, isPoll starts false when the table has no
                            // stored statistic, so such a table is never polled by the scheduler;
                            // user requests start true.
                            var tableStatistic = GetEquipTableStatistic(equipId, tableInfo, ArchiveTableTypeEnum.Natural);
                            var isPoll = isUserTask || tableStatistic != null;

                            //Расчитаем диапазоны запрашиваемых данных, чтобы исключить повторный сбор
                            if (!dsPollDataRequestTask.ReWrite && !dsPollDataRequestTask.ReWriteMissing
                                && tableStatistic != null && tableStatistic.ExistIntervals.Count > 0)
                            {
                                // Reached only when no rewrite is requested and data already
                                // exists; a null or empty result means the whole looking range is
                                // stored, and the table is skipped.
                                var needPollRangeInfo = GetNeedPollRange(equipDef,
                                                                         tableInfo,
                                                                         dsPollDataRequestTask.TimeDepth,
                                                                         isUserTask,
                                                                         dsPollDataRequestTask.AllowFillDataFar,
                                                                         false,
                                                                         false,
                                                                         tableStatistic,
                                                                         TimeSpan.Zero);
                                if (needPollRangeInfo != null && needPollRangeInfo.NeedRanges.Count > 0)
                                {
                                    if (isUserTask)
                                    {//от клиента/севера
                                        isPoll = true;
                                    }
                                    else
                                    {//Проверка таймера
                                        // The scheduler polls only if the earliest gap start plus
                                        // the configured period is at or before the stamp just
                                        // after the looking range. With an hourly period, a gap at
                                        // 10:00 gives 11:00 <= 12:00 and is polled; a gap at 11:30
                                        // gives 12:30 and waits.
                                        var equipPollProperties = Program.ServiceCore.GetPollDataProperties(equipId);
                                        // If the device has no stored poll properties, isPoll
                                        // keeps its starting value, which is true here because a
                                        // statistic exists.
                                        if (equipPollProperties != null)
                                        {
                                            // The device's own period table is used when present;
                                            // otherwise the system-wide table is used.
                                            var properties = (equipPollProperties.Control.Properties ?? Program.ServiceCore.SystemPollDataProperties.Control.Properties);
                                            var nextTime = needPollRangeInfo.NeedRanges.OrderBy(it => it.TimeStart).First().TimeStart.Time;
                                            nextTime = properties[PollDataCommonHelper.GetPollDataType(archiveType)].Period.AddToTime(nextTime);
                                            // Adding one to TimeEnd gives the first stamp after
                                            // the looking range, which is the bound compared
                                            // against.
                                            var next = (needPollRangeInfo.LookingRange.TimeEnd + 1).Time;
                                            if (nextTime <= next)
                                            {
                                                isPoll = true;
                                            }
                                            else
                                            {
                                                isPoll = false;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    isPoll = false;
                                }
                            }

                            if (isPoll)
                            {
                                // The archive pre-task copies the request's depth, fill-far, force
                                // and rewrite options unchanged.
                                var preTask = new PreTaskPollArchive();
                                preTask.TableInfo = tableInfo;
                                preTask.ArchiveDepth = dsPollDataRequestTask.TimeDepth;
                                preTask.AllowFillDataFar = dsPollDataRequestTask.AllowFillDataFar;
                                preTask.ForcePollEquipSettings = dsPollDataRequestTask.ForcePollEquipSettings;
                                preTask.ArchiveReWrite = dsPollDataRequestTask.ReWrite;
                                preTask.ArchiveReWriteMissing = dsPollDataRequestTask.ReWriteMissing;
                                preTask.IsUserTask = isUserTask;
                                preTasksInfo.Tasks.Add(preTask);
                            }
                            else
                            {
                                // Each skipped table adds a diagnostic block to InfoText, with
                                // CRLF between blocks; whitespace-only text is first reset to
                                // empty so the first block has no leading line break.
                                if (!StringHelper.IsNullOrWhiteSpace(preTasksInfo.InfoText))
                                {
                                    preTasksInfo.InfoText += "\r\n";
                                }
                                else
                                {
                                    preTasksInfo.InfoText = string.Empty;
                                }
                                preTasksInfo.InfoText += $"Type={archiveType.ToString()}, isUserTask={isUserTask.ToString()}, isAllowPollTime={isAllowPollTimeRangeNow.ToString()}";
                                if (tableStatistic != null)
                                {
                                    // The statistic is appended as XML to show why the table was
                                    // skipped; the null-conditional keeps a null XML result from
                                    // throwing.
                                    preTasksInfo.InfoText += $"\r\nStatistic:\r\n" + tableStatistic.ToXml()?.ToString() + "\r\n";
                                }
                            }
                        }
                    }
                }
            }

            //текущие
            if (dsPollDataRequestTask.Data.HasAnyCurrent() && (isAllowPollTimeRangeNow || isUserTask))
            {
                // Each current flag set in the request is handled on its own; the first switch
                // drops flags the device cannot serve, and continue moves on to the next flag.
                foreach (var localPollDataType in VspCommonHelper.GetEnumUsedFlagValues(dsPollDataRequestTask.Data.GetCurrents()))
                {
                    switch (localPollDataType)
                    {
                        case PollDataTypeEnum.EquipEvents:
                            if (!equipTypeInfo.AllowPollDataEquipEvents())
                            {
                                continue;
                            }
                            break;
                        case PollDataTypeEnum.SetParams:
                            // Parameter-setting and customizing tasks need matching sets on the
                            // device itself, not just support by the device type.
                            if (!HasEquipPollSets(equipDef))
                            {
                                continue;
                            }
                            break;
                        case PollDataTypeEnum.EquipCustomizing:
                            if (!HasEquipCustomizingSets(equipDef))
                            {
                                continue;
                            }
                            break;
                        case PollDataTypeEnum.SetDataColdWater://Команда установки таймера ХВС
                            if (!equipTypeInfo.AllowSetDataColdWater())
                            {
                                continue;
                            }
                            // The cold-water timer command needs both type support and a
                            // per-device enable check; the out value is discarded.
                            if (!EnableEquipSetDataColdWater(equipDef.Id, out var _))
                            {
                                continue;
                            }
                            break;
                        case PollDataTypeEnum.ColdWater://Актуальное значение ХВС
                            if (!equipTypeInfo.AllowColdWater())
                            {
                                continue;
                            }
                            break;
                        case PollDataTypeEnum.EquipDatabaseParams:
                            if (!equipTypeInfo.AllowEquipDatabaseParams())
                            {
                                continue;
                            }
                            break;
                        // Flags not listed above, including Archive, TimeSync and Cyclic, never
                        // produce a current-value task.
                        default:
                            continue;
                    }
                    bool isPoll = false;
                    // User requests always poll; the scheduler decides from the stored current
                    // statistic.
                    if (isUserTask)
                    {
                        isPoll = true;
                    }
                    else
                    {
                        // No statistic means no poll. An empty statistic or a missing range means
                        // poll now. Otherwise poll once the last stored end plus the period is in
                        // the past: a 10:00 end with a 15-minute period polls only after 10:15.
                        var currentStatistic = GetCurrentStatistic(equipId, localPollDataType);
                        if (currentStatistic != null)
                        {
                            if (currentStatistic.ExistRowCount == 0 || currentStatistic.ExistRange == null)
                            {
                                isPoll = true;
                            }
                            else
                            {
                                var equipPollProperties = Program.ServiceCore.GetPollDataProperties(equipId);
                                if (equipPollProperties != null)
                                {
                                    var properties = (equipPollProperties.Control.Properties ?? Program.ServiceCore.SystemPollDataProperties.Control.Properties);
                                    var period = properties[localPollDataType];
                                    // Missing device properties or a missing period entry leave
                                    // isPoll false, so that type is not polled by the scheduler.
                                    if (period != null)
                                    {
                                        var nextTime = period.Period.AddToTime(currentStatistic.ExistRange.End);
                                        // The comparison is strict and uses system UTC time, so a
                                        // value is not polled at the exact instant its period
                                        // ends.
                                        isPoll = nextTime < Program.ServiceCore.SystemTimeOffset.UtcDateTime;
                                    }
                                }
                            }
                        }
                        else
                        {
                            isPoll = false;
                        }
                    }

                    if (isPoll)
                    {
                        // Only the six types admitted by the first switch arrive here; readings
                        // become PreTaskPollCurrent, and the cold-water timer command becomes
                        // PreTaskSetData.
                        switch (localPollDataType)
                        {
                            case PollDataTypeEnum.None:
                            case PollDataTypeEnum.Archive:
                            case PollDataTypeEnum.TimeSync:
                            case PollDataTypeEnum.Cyclic:
                                continue;
                            case PollDataTypeEnum.EquipEvents:
                            case PollDataTypeEnum.SetParams:
                            case PollDataTypeEnum.EquipCustomizing:
                            case PollDataTypeEnum.ColdWater:
                            case PollDataTypeEnum.EquipDatabaseParams:
                                {
                                    var preTask = new PreTaskPollCurrent();
                                    preTask.PollDataType = localPollDataType;
                                    preTask.ForcePollEquipSettings = dsPollDataRequestTask.ForcePollEquipSettings;
                                    preTask.IsUserTask = isUserTask;
                                    preTasksInfo.Tasks.Add(preTask);
                                }
                                break;
                            case PollDataTypeEnum.SetDataColdWater:
                                {
                                    var preTask = new PreTaskSetData
                                    {
                                        PollDataType = localPollDataType,
                                        ForcePollEquipSettings = dsPollDataRequestTask.ForcePollEquipSettings,
                                        IsUserTask = isUserTask
                                    };
                                    preTasksInfo.Tasks.Add(preTask);
                                }
                                break;
                            default:
                                continue;
                        }
                    }
                }
            }

            //синхронизация времени
            if (dsPollDataRequestTask.Data.HasFlag(PollDataTypeEnum.TimeSync) && equipTypeInfo.AllowSetDateTime() && (isAllowPollTimeRangeNow || isUserTask))
            {
                // Time sync needs the request flag, type support for setting the clock and the
                // window check; for the scheduler, the timing rule matches the current values, and
                // a null statistic leaves isPoll false.
                bool isPoll = isUserTask;
                if (!isPoll)
                {
                    var localPollDataType = PollDataTypeEnum.TimeSync;
                    //последнее значение
                    var currentStatistic = GetCurrentStatistic(equipId, localPollDataType);
                    if (currentStatistic != null)
                    {
                        if (currentStatistic.ExistRowCount == 0 || currentStatistic.ExistRange == null)
                        {
                            isPoll = true;
                        }
                        else
                        {
                            var equipPollProperties = Program.ServiceCore.GetPollDataProperties(equipId);
                            if (equipPollProperties != null)
                            {
                                var properties = (equipPollProperties.Control.Properties ?? Program.ServiceCore.SystemPollDataProperties.Control.Properties);
                                var period = properties[localPollDataType];
                                if (period != null)
                                {
                                    var nextTime = period.Period.AddToTime(currentStatistic.ExistRange.End);
                                    isPoll = nextTime < Program.ServiceCore.SystemTimeOffset.UtcDateTime;
                                }
                            }
                        }
                    }
                }
                if (isPoll)
                {
                    var preTask = new PreTaskTimeSync();
                    preTask.PollDataType = PollDataTypeEnum.TimeSync;
                    // The time-sync task is created with IsUserTask false on both the user and
                    // scheduler paths.
                    preTask.IsUserTask = false;
                    preTasksInfo.Tasks.Add(preTask);
                }
            }

            //Задачи СИКОНа
            if (equipTypeInfo.Capability.HasFlag(EquipTypeCapabilityEnum.SpecGallezaControl))
            {
                // For types with the SpecGallezaControl capability, a separate parallel-layer
                // database session is opened on the server data source; this section ignores the
                // request flags and the poll window.
                using (var database = new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource), AutoCreateOption.SchemaAlreadyExists), DataLayerTypeEnum.Parallel, CachedTableCollection.Default, false))
                using (var uow = database.CreateUnitOfWork())
                {
                    var dbEquip = uow.GetObjectByKey<DbEquip>(equipId);
                    // Only the one listed type code yields a task; other types with the capability
                    // open the session and add nothing.
                    switch (equipTypeInfo.Code)
                    {
                        case EquipTypeCodeEnum.EL104_U2_DCAB_2TPV1_3TPR_1VIH_10IN1_1:
                            {
                                if (dbEquip != null)
                                {
                                    // The control scope is read from the database for this device;
                                    // a task is added only when it is enabled, and it carries the
                                    // stored Open value.
                                    var scopeGallezaControl = EquipPropertiesScopeGallezaControl.FromDb(uow, dbEquip);
                                    if (scopeGallezaControl.Enabled)
                                    {
                                        var preTask = new PreTaskSpecGallezaControl();
                                        preTask.Open = scopeGallezaControl.Open;
                                        preTasksInfo.Tasks.Add(preTask);
                                    }
                                }
                            }
                            break;
                    }
                }
            }

            return preTasksInfo;
        }

        /// <summary>
        /// Дни без данных, которые надо опросить в текущей статистике
        /// </summary>
        /// <param name="lookingRange"></param>
        /// <param name="tableStatistic"></param>
        /// <param name="allowFillDataFar"></param>
        /// <returns></returns>
        private List<ArchiveTimeStampInterval> GetNeedPollRangesForMissingIntervals(ArchiveTimeStampInterval lookingRange, IArchiveTableStatistic tableStatistic, bool allowFillDataFar)
        {
            var needRanges = new List<ArchiveTimeStampInterval>();
            if (tableStatistic != null && tableStatistic.Intervals != null)
            {
                // Returns copies of the stored intervals flagged Missing that
                // lookingRange.Contains accepts; a null statistic or null interval list gives an
                // empty list.
                var existIntervals = tableStatistic.Intervals.Where(i => i.RowsProperty.HasFlag(DbBaseArchivePropertyEnum.Missing)).Where(i => lookingRange.Contains(i)).Select(i => new ArchiveTimeStampInterval(i.TimeStart, i.TimeEnd)).ToList();
                if (existIntervals.Count > 0)
                {
                    foreach (var interval in existIntervals)
                    {
                        needRanges.Add(new ArchiveTimeStampInterval(interval.TimeStart, interval.TimeEnd));
                    }
                }
            }
            return needRanges;
        }

        /// <summary>
        /// Необходимые диапазоны данных, чтобы исключить повторный сбор
        /// </summary>
        /// <param name="lookingRange"></param>
        /// <param name="tableStatistic"></param>
        /// <param name="allowFillDataFar"></param>
        /// <returns></returns>
        private List<ArchiveTimeStampInterval> GetNeedPollRanges(ArchiveTimeStampInterval lookingRange, IArchiveTableStatistic tableStatistic, bool allowFillDataFar)
        {
            var needRanges = new List<ArchiveTimeStampInterval>();
            if (tableStatistic != null)
            {
                // Stays true when no stored interval reaches the looking range, so the whole range
                // is returned below.
                var noNeedAllData = true;
                if (tableStatistic.ExistIntervals.Count > 0)
                {
                    //существующие диапазоны
                    var existIntervals = tableStatistic.ExistIntervals.Where(c => lookingRange.TimeStart <= c.TimeEnd).ToList();
                    // Intervals that end before the looking start are dropped; the walk uses list
                    // order, so gaps are correct only when the intervals are sorted by start.
                    if (existIntervals.Count > 0)
                    {
                        noNeedAllData = false;
                        // The cursor is the first stamp not yet known to be covered; it starts at
                        // the looking start.
                        var timeStampLastStatus = lookingRange.TimeStart;
                        // Without fill-far, the walk stops once the cursor passes the looking end;
                        // with fill-far, every interval is visited, so gaps past the end are also
                        // found.
                        for (var i = 0; i < existIntervals.Count && (allowFillDataFar || timeStampLastStatus <= lookingRange.TimeEnd); i++)
                        {
                            if (timeStampLastStatus < existIntervals[i].TimeStart)
                            {//есть пробел
                                // With fill-far, the gap runs to just before the next interval
                                // even beyond the looking end; otherwise it is clipped to the
                                // looking end.
                                if (allowFillDataFar)
                                {//добавляем диапазон (от последнего статуса, до существующего - 1)
                                    needRanges.Add(new ArchiveTimeStampInterval(timeStampLastStatus, existIntervals[i].TimeStart - 1));
                                }
                                else
                                {//усечем диапазон, если выходит за допустимые рамки опроса
                                    needRanges.Add(new ArchiveTimeStampInterval(timeStampLastStatus, ArchiveTimeStamp.Min(existIntervals[i].TimeStart - 1, lookingRange.TimeEnd)));
                                }
                                // An interval that starts before the looking start only moves the
                                // cursor past its end and adds no range.
                                timeStampLastStatus = existIntervals[i].TimeEnd + 1;
                            }
                            else
                            {//нет пробела, выставляем последний статус
                                timeStampLastStatus = existIntervals[i].TimeEnd + 1;
                            }
                            // After the last interval, any stretch up to the looking end is added.
                            // Example, looking 1..10 with stored 3..4 and 7..8: gaps 1..2 and
                            // 5..6, then the tail 9..10.
                            if (i == existIntervals.Count - 1 && existIntervals[i].TimeEnd < lookingRange.TimeEnd)
                            {//последний интервал, диапазон выходит за конец интервала(две возможности)
                             //либо пробел между концом интервала и последним статусом, либо явно следующая после конца интервала дата
                                if (timeStampLastStatus < existIntervals[i].TimeEnd + 1)
                                {//пробел
                                    needRanges.Add(new ArchiveTimeStampInterval(existIntervals[i].TimeEnd + 1, lookingRange.TimeEnd));
                                }
                                else//нет пробела
                                {
                                    needRanges.Add(new ArchiveTimeStampInterval(timeStampLastStatus, lookingRange.TimeEnd));
                                }
                            }
                        }
                    }
                }
                // If stored intervals reach the range but leave no gap, the list stays empty,
                // meaning nothing to poll; a null statistic also gives an empty list, not the
                // whole range.
                if (noNeedAllData && needRanges.Count == 0)
                {//не существует и список диапазонов к опроса пустой, значит опросим все
                    needRanges.Add(lookingRange);
                }
            }
            return needRanges;
        }

        /// <summary>
        /// Время порбытия бюез стенной памяти
        /// </summary>
        /// <param name="tableInfo"></param>
        /// <returns></returns>
        internal static TimeSpan GetRealTimeDepthEquipArchive(TableInfo tableInfo)
        {
            // Converts a table's row capacity into time by multiplying by seconds per row. For
            // example, 1440 hourly rows gives 1440 × 3600 = 5,184,000 s, or 60 days.
            var maxRowCount = tableInfo.MaxRowCount;
            // Zero capacity is treated as unlimited, and the depth becomes the span from the
            // earliest archive stamp to local now.
            if (maxRowCount == 0)
            {
                return DateTime.Now - ArchiveTimeStamp.MinTimeValue;
            }
            // Months count as 31 days and years as 366, so the result is an upper bound;
            // unrecognized spans fall to the month factor through default.
            switch (ArchiveTimeSpan.GetArchiveType(tableInfo.Span))
            {
                case ArchiveTypeEnum.Hour:
                    maxRowCount = maxRowCount * 60 * 60;
                    break;
                case ArchiveTypeEnum.Day:
                    maxRowCount = maxRowCount * 60 * 60 * 24;
                    break;
                default:
                case ArchiveTypeEnum.Month:
                    maxRowCount = maxRowCount * 60 * 60 * 24 * 31;
                    break;
                case ArchiveTypeEnum.Year:
                    maxRowCount = maxRowCount * 60 * 60 * 24 * 366;
                    break;
            }
            return TimeSpan.FromSeconds(maxRowCount);
        }

        /// <summary>
        /// Возвращает настройки опроса данных для прибора
        /// </summary>
        /// <param name="equipId"></param>
        /// <returns></returns>
        internal PollDataProperties GetPollDataProperties(int equipId)
        {
            // Takes a read ticket only for the lookup and returns the stored object for the
            // device, or null when none is stored.
            using (var ticket = PollDataPropertiesData.Read())
                return ticket.Object.TryGetValue(equipId, out var equipSettings) ? equipSettings : null;
        }

        /// <summary>
        /// Возвращает статистику контрольных событий для прибора
        /// </summary>
        /// <param name="equipId"></param>
        /// <returns></returns>
        internal PollDataControlStatistic GetPollDataControlStatistic(int equipId)
        {
            // Same lookup as for poll properties, on the control-statistic dictionary; returns
            // null when no statistic is stored for the device.
            using (var ticket = PollDataControlStatisticData.Read())
                return ticket.Object.TryGetValue(equipId, out var pollDataControlStatistic) ? pollDataControlStatistic : null;
        }

        /// <summary>
        /// Обновляем/Добавляем настройки опроса прибора
        /// </summary>
        /// <param name="equipId"></param>
        /// <param name="pollDataEquipProperties"></param>
        /// <param name="database"></param>
        internal void UpdatePollDataEquipProperty(int equipId, PollDataProperties pollDataEquipProperties, VspDatabase database = null)
        {
            // The optional database write runs inside the write-ticket scope, and the stored
            // settings are written only when the device row exists.
            using (var ticket = PollDataPropertiesData.Write())
            {
                if (database != null)
                {
                    using (var uow = database.CreateUnitOfWork())
                    {
                        var dbEquip = uow.GetObjectByKey<DbEquip>(equipId);
                        if (dbEquip != null)
                        {
                            pollDataEquipProperties.ToDb(uow, dbEquip);
                            uow.CommitChanges();
                        }
                    }
                }
                // The cache entry is added or replaced even when no database was given or the
                // device row was not found.
                ticket.Object[equipId] = pollDataEquipProperties;
            }
        }

        /// <summary>
        /// Обновляем статистику контрольных событий для прибора
        /// </summary>
        /// <param name="pollDataControlStatistic"></param>
        /// <param name="database"></param>
        internal void UpdatePollDataControlStatistic(PollDataControlStatistic pollDataControlStatistic, VspDatabase database)
        {
            // Persists through the statistic's own ToDb and commits, and logs only when a database
            // was given; the cache is keyed by the statistic's EquipId.
            using (var ticket = PollDataControlStatisticData.Write())
            {
                if (database != null)
                {
                    using (var uow = database.CreateUnitOfWork())
                    {
                        pollDataControlStatistic.ToDb(uow);
                        uow.CommitChanges();
                    }
                    Program.Log.Write(VspLogMessageType.Debug, $"Контроль. Статистика обновлена.\r\nEquipId - {pollDataControlStatistic.EquipId}, LastTime - {pollDataControlStatistic.RetryLastTime}, Count - {pollDataControlStatistic.RetryCount}");
                }
                ticket.Object[pollDataControlStatistic.EquipId] = pollDataControlStatistic;
            }
        }

        /// <summary>
        /// Удаляем настройки опроса данных прибора
        /// </summary>
        /// <param name="equipId"></param>
        internal void RemovePollDataEquipProperty(int equipId)
        {
            using (var ticket = PollDataPropertiesData.Write())
            {
                // Only the in-memory entry is removed; the stored settings in the database are
                // untouched.
                ticket.Object.Remove(equipId);
            }
        }

        /// <summary>
        /// Удаляем статистику контрольных событий
        /// </summary>
        /// <param name="equipId"></param>
        internal void RemovePollDataControlStatistic(int equipId)
        {
            using (var ticket = PollDataControlStatisticData.Write())
            {
                // Affects only the in-memory statistic; the database is not touched.
                ticket.Object.Remove(equipId);
            }
        }

        /// <summary>
        /// Проверка целостности настроек
        /// </summary>
        /// <param name="database"></param>
        /// <param name="equipId"></param>
        private void CheckEquipSettings(VspDatabase database, int equipId)
        {
            //Проверка теакущего статуса с текущими архивами
            var existEquipArchivesData = false;
            // First scans the cached archive statistics for any table of the device with stored
            // intervals; the read ticket is released before the database is opened.
            using (var ticket = EquipTableStatisticData.Read())
            {
                if (ticket.Object.TryGetValue(equipId, out var statistics))
                {
                    foreach (var kvp in statistics)
                    {
                        if (kvp.Value.ExistIntervals.Count > 0)
                        {
                            existEquipArchivesData = true;
                            break;
                        }
                    }
                }
            }

            using (var uow = database.CreateUnitOfWork())
            {
                var dbEquip = uow.GetObjectByKey<DbEquip>(equipId);
                // An unknown device writes no status message at all.
                if (dbEquip == null)
                {
                    return;
                }
                // Devices with no archive data keep the Ok status, because the settings check
                // below runs only when data exists.
                var statusCode = SystemMessageStatusEnum.Ok;

                //Проверка наличия архивов и соответствие настроек. Проверка целостности настроек, проверка границ архивов, проверка интервалов.
                if (existEquipArchivesData)
                {
                    // An unknown type code also returns without writing a message.
                    var equipTypeInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)dbEquip.EquipTypeId.Code);
                    if (equipTypeInfo == null)
                    {
                        return;
                    }
                    var dbEquipSettings = EquipSettingsInfo.LoadEquipSettings(dbEquip);
                    // The last loaded entry is used as the current settings version; with none
                    // stored, a default instance is checked instead.
                    var equipSettings = dbEquipSettings.Count > 0 ? dbEquipSettings[dbEquipSettings.Count - 1] : new EquipSettingsInfo();
                    if (equipTypeInfo.CheckEquipSettings(equipSettings, EquipSettingsCheckReasonEnum.SingleVersionHaveArchivesData, false) != EquipSettingsCheckResultEnum.Ok)
                    {
                        // A failed check gives Bad, or Skip when the settings ask to skip the
                        // check.
                        statusCode = equipSettings.SkipCheck ? SystemMessageStatusEnum.Skip : SystemMessageStatusEnum.Bad;
                    }
                }
                // The status is recorded for this device under the CheckEquipSettings message code
                // in the same unit of work.
                Program.ServiceCore.UpdateMessage(uow, SystemMessageObject.FromEquip(equipId), SystemMessageCode.FromEnum(ErrorMessageEnum.CheckEquipSettings), statusCode);
            }
        }
    }
}
