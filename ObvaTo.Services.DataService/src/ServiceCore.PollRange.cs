using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Text.Json;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using ObvaTo.Drivers;
using EquipDef = ObvaTo.Data.Transport.EquipDef;
using ObvaTo.Guardant;
#if DEBUG
#endif

namespace ObvaTo.Services.DataService
{
    internal partial class ServiceCore : VspServerCore<DataService>, ISubscriberToCollections, ISubscriber, IDisposable
    {
        #region методы

        internal void RemoveLastEquipTimeUtcOffset(int equipId)
        {
            using (var lockTicket = LastEquipTimeUtcOffsets.Write())
                lockTicket.Object.Remove(equipId);
        }

        internal PollDataPeriod GetEquipPeriodEquipSettings(int equipId)
        {
            var pdp = GetPollDataProperties(equipId);
            if (pdp != null && pdp.PollData.Enabled && pdp.PollData.Properties != null)
                return pdp.PollData.Properties.PeriodEquipSettings;
            pdp = SystemPollDataProperties;
            return !pdp.PollData.Enabled || pdp.PollData.Properties == null ? PollDataProperties.DefaultPeriodEquipSettings : pdp.PollData.Properties.PeriodEquipSettings;
        }

        internal PollDataProperties.DataProperties GetEquipPollDataProperties(int equipId)
        {
            var pdp = SystemPollDataProperties;
            if (!pdp.PollData.Enabled || pdp.PollData.Properties != null && pdp.PollData.Properties.Data == PollDataProperties.DataProperties.none)
                return null;
            var result = pdp.PollData.Properties;
            pdp = GetPollDataProperties(equipId);
            if (pdp != null)
            {
                if (!pdp.PollData.Enabled || pdp.PollData.Properties != null && pdp.PollData.Properties.Data == PollDataProperties.DataProperties.none)
                    return null;
                if (pdp.PollData.Properties != null)
                    result = pdp.PollData.Properties;
            }
            return result;
        }

        /// <summary>Получить информацию о сроке хранения и временном диапазоне таблицы для определения диапазона задач сбора данных.</summary>
        /// <param name="equipDef">Описание прибора.</param>
        /// <param name="tableInfo">Информация о таблице в базе данных с данными прибора.</param>
        private Tuple<ArchiveTimeSpan, TableContractTimeInfo> GetTimeSpanAndTimeInfoForPollRange(EquipDef equipDef, TableInfo tableInfo)
        {
            var span = tableInfo.Span;
            if (span == ArchiveTimeSpan.Empty)
                span = tableInfo.EquipTypeInfo.GetTableSpan(equipDef.Settings, tableInfo);
            if (span == ArchiveTimeSpan.Empty)
                span = ArchiveTimeSpan.ArchiveSpans[tableInfo.GetArchiveType()];
            var tableContractTime = tableInfo.EquipTypeInfo.GetTableContractTime(equipDef.Settings, new TableInfoBag(tableInfo, span));
            return new Tuple<ArchiveTimeSpan, TableContractTimeInfo>(span, tableContractTime);
        }

        /// <summary>Получить информацию о текущем времени прибора <see cref="equipTimeStampEnd"/> и системном в формате времени прибора <see cref="equipTime"/> опроса вместе с временем создания архива и пересчитанное в контрактное время прибора архивное время.</summary>
        /// <param name="equipDef">Описание прибора.</param>
        /// <param name="systemTimeNow">Теущее системное время в формате DateTimeOffset.</param>
        /// <param name="timeSpanOnCreateArchive">Время создания архива.</param>
        /// <param name="tableSpan">Срок хранения таблицы.</param>
        /// <param name="tableContractTime">Информация о конртакном времени прибора для таблицы.</param>
        private Tuple<DateTime?, ArchiveTimeStamp?> GetCurrentEquipTimeForPollRange(EquipDef equipDef, DateTimeOffset systemTimeNow, TimeSpan timeSpanOnCreateArchive, ArchiveTimeSpan tableSpan, TableContractTimeInfo tableContractTime)
        {
            DateTime? equipTime = null;
            ArchiveTimeStamp? equipTimeStampEnd = null;
            var equipTimeUtcOffset = GetLastEquipTimeUtcOffset(equipDef.Id);
            if (equipTimeUtcOffset != null)
            {
                var t = systemTimeNow.UtcDateTime.Add((TimeSpan)equipTimeUtcOffset);
                // формальная проверка на вход данных во временной диапазон архива
                if (t - timeSpanOnCreateArchive >= ArchiveTimeStamp.MinTimeValue && t - timeSpanOnCreateArchive <= ArchiveTimeStamp.MaxTimeValue)
                {
                    equipTime = t;
                    if (tableContractTime != null)
                    {
                        var tempEquipTimeStampEnd = new ArchiveTimeStamp(tableSpan, t - timeSpanOnCreateArchive);
                        var aqTableTime = tableContractTime.ArchiveToContractStartTime(tempEquipTimeStampEnd + 1) + timeSpanOnCreateArchive;
                        if (aqTableTime > equipTime)
                        {
                            if (tempEquipTimeStampEnd.Time > ArchiveTimeStamp.MinTimeValue)
                                equipTimeStampEnd = tempEquipTimeStampEnd - 1; //берем интервал на минуту меньше, т.е. записей в архиве на одну меньше: актуально после перехода на новое время прибора на коротком интервале
                        }
                        else
                            equipTimeStampEnd = tempEquipTimeStampEnd;
                    }
                }
            }

            return new Tuple<DateTime?, ArchiveTimeStamp?>(equipTime, equipTimeStampEnd);
        }

        /// <summary>Получить по информации из <seealso cref="PollDataTimeBase"/> конечное время опроса в контрактном времени прибора <see cref="equipTime"/> или системное в контрактном формате.</summary>
        /// <param name="depth">Описание диапазона опроса.</param>
        /// <param name="systemTimeNow">Теущее системное время в формате DateTimeOffset.</param>
        /// <param name="equipTime">Время прибора в формате DateTime.</param>
        /// <param name="timeSpanOnCreateArchive">Время создания архива.</param>
        private DateTime GetPeriodEndForPollRange(PollDataTimeBase depth, DateTimeOffset systemTimeNow, DateTime? equipTime, TimeSpan timeSpanOnCreateArchive)
        {
            if ((depth is PollDataTimeInterval) && ((PollDataTimeInterval)depth).TimeEnd != null)
                return ((PollDataTimeInterval)depth).TimeEnd.Value;
            var periodEnd = equipTime ?? systemTimeNow.DateTime;
            periodEnd -= timeSpanOnCreateArchive;
            return periodEnd;
        }

        /// <summary>Проверить актуальность конечного времени опроса из-за задержки записи в таблице и вернуть предшествующий актуальный конец отрезка опроса при необходимости. </summary>
        /// <param name="equipDef">Описание прибора.</param>
        /// <param name="tableInfo">Информация о таблице в базе данных с данными прибора.</param>
        /// <param name="tableSpan">Временной диапазон таблицы.</param>
        /// <param name="equipTimeStampEnd">Время прибора в архивном формате <see cref="ArchiveTimeStamp"/> на текущий момент для проверки существующих записей.</param>
        /// <param name="archiveTimeStampEnd">Системная конечная граница области сбора данных.</param>
        /// <param name="systemTimeNow">Теущее системное время в формате DateTimeOffset.</param>
        /// <param name="equipTime">Время прибора в формате DateTime.</param>
        private ArchiveTimeStamp OldProcessingStepForPollRange(EquipDef equipDef, TableInfo tableInfo, PollDataTableStatistic tableStatistic, ArchiveTimeSpan tableSpan, ArchiveTimeStamp? equipTimeStampEnd, ArchiveTimeStamp archiveTimeStampEnd, DateTimeOffset systemTimeNow, DateTime? equipTime)
        {
            if (!equipTimeStampEnd.HasValue)
            {
                TimeSpan? tableCreatingRowTimeSpan = null;

                var tableCreatingRowTime = tableStatistic?.GetLastRowTime();
                if (tableCreatingRowTime != null)
                {
                    var tableCreatingArchiveStamp = new ArchiveTimeStamp(tableSpan, tableCreatingRowTime.Value);
                    if (tableCreatingRowTime.Value >= tableCreatingArchiveStamp.Time)
                        tableCreatingRowTimeSpan = tableCreatingRowTime.Value - tableCreatingArchiveStamp.Time;
                }

                var tableRowTimeType = tableInfo.EquipTypeInfo.GetTableRowTimeType(tableInfo);
                if (tableRowTimeType == TableRowTimeTypeEnum.LastElement)
                {
                    var tableCreatingRowTimeSpanByArchiveTimeLast = (archiveTimeStampEnd + 1).Time - archiveTimeStampEnd.Time;
                    if (tableCreatingRowTimeSpan == null || tableCreatingRowTimeSpanByArchiveTimeLast > tableCreatingRowTimeSpan.Value)
                        tableCreatingRowTimeSpan = tableCreatingRowTimeSpanByArchiveTimeLast;
                }
                else if (tableRowTimeType == TableRowTimeTypeEnum.FirstElement)
                {
                    if (tableCreatingRowTimeSpan == null)
                        tableCreatingRowTimeSpan = TimeSpan.Zero;
                }
                var existEndInterval = false;
                if (tableCreatingRowTimeSpan != null)
                    existEndInterval = archiveTimeStampEnd.Time + tableCreatingRowTimeSpan.Value + tableInfo.EquipTypeInfo.GetTableCreatingRowTime(tableInfo, equipDef) <= (equipTime ?? systemTimeNow.DateTime);
                if (!existEndInterval)
                    archiveTimeStampEnd -= 1;
            }
            return archiveTimeStampEnd;
        }

        private ArchiveTimeStamp GetArchiveTimeStampEnd(ArchiveTimeSpan tableSpan, DateTime archiveTimeEnd, ArchiveTimeStamp? equipTimeStampEnd)
        {
            var result = new ArchiveTimeStamp(tableSpan, archiveTimeEnd);
            if (equipTimeStampEnd != null && result > equipTimeStampEnd.Value)
                result = equipTimeStampEnd.Value;
            return result;
        }

        /// <summary>Проверить актуальность начального архивного таймстампа начала опроса.</summary>
        /// <param name="tableStatistic">Статистика таблицы сбора данных.</param>
        /// <param name="depth">Описание диапазона опроса.</param>
        /// <param name="tableSpan">Временной диапазон таблицы.</param>
        /// <param name="archiveTimeEnd">Архивное представление системного конца сборка данных.</param>
        /// <param name="allowFillDataFar">Дополнить архив новыми данными за пределами текущего диапазона для перезаписи и обновления данных при необходимости.</param>
        /// <param name="needReWrite">Перезаписать данные в архиве.</param>
        /// <param name="needReWriteMissing">Перезаписать данные в архиве только в отсутствующих ранее записях.</param>
        private ArchiveTimeStamp GetArchiveTimeStampStart(PollDataTableStatistic tableStatistic, PollDataTimeBase depth, ArchiveTimeSpan tableSpan, DateTime archiveTimeEnd, bool allowFillDataFar, bool needReWrite, bool needReWriteMissing)
        {
            var archiveTimeStampStart = new ArchiveTimeStamp(tableSpan, (depth.Type == PollDataTimeTypeEnum.OnDepth ? archiveTimeEnd - ((PollDataTimeDepth)depth).Depth : ((PollDataTimeInterval)depth).TimeStart));
            if (tableStatistic == null || tableStatistic.ExistRowCount == 0)
            {
                var beginOfFullCheckInterval = ArchiveTimeStamp.Move(tableSpan, archiveTimeStampStart.Time, -1);//при пустой или не созданной таблице полностью независимо от настроек проверяется базовое тформата первой строки со сдвигом влево (коррекция разницы между фиксированным временем архива и сроком хранения)
                if (ArchiveTimeStamp.MinTimeValue <= beginOfFullCheckInterval)
                    archiveTimeStampStart--;
            }
            else if ((tableStatistic.ExistIntervals.Count > 0) && (!needReWrite) && (!needReWriteMissing))
            {
                if (allowFillDataFar)
                {
                    if (tableStatistic.ExistIntervals.Any(c => c.TimeStart < archiveTimeStampStart))
                        archiveTimeStampStart = tableStatistic.ExistIntervals.Min(c => c.TimeEnd) + 1;
                }
                else
                {
                    var existArchiveTablePart = tableStatistic.ExistIntervals.FirstOrDefault(c => c.TimeStart < archiveTimeStampStart && archiveTimeStampStart <= c.TimeEnd);
                    if (existArchiveTablePart != null)
                        archiveTimeStampStart = existArchiveTablePart.TimeEnd + 1;
                }
            }

            return archiveTimeStampStart;
        }

        /// <summary>Получить диапазон опроса для формирования задачи сбора данных.</summary>
        /// <param name="equipDef">Описание прибора.</param>
        /// <param name="tableInfo">Информация о таблице в базе данных с данными прибора.</param>
        /// <param name="depth">Описание диапазона опроса.</param>
        /// <param name="isUserTask">Задача является пользовательской.</param>
        /// <param name="allowFillDataFar">Дополнить архив новыми данными за пределами текущего диапазона для перезаписи и обновления данных при необходимости.</param>
        /// <param name="needReWrite">Перезаписать данные в архиве.</param>
        /// <param name="needReWriteMissing">Перезаписать данные в архиве только в отсутствующих ранее записях.</param>
        /// <param name="tableStatistic">Статистика таблицы сбора данных. Если статистика не задана (null) для таблицы, она будет определена в методе.</param>
        internal NeedPollRangeInfo GetNeedPollRange(EquipDef equipDef, TableInfo tableInfo, PollDataTimeBase depth, bool isUserTask, bool allowFillDataFar, bool needReWrite, bool needReWriteMissing, PollDataTableStatistic tableStatistic, TimeSpan waitingTime)
        {
            try
            {
                var (tableSpan, tableContractTime) = GetTimeSpanAndTimeInfoForPollRange(equipDef, tableInfo);

                if (tableStatistic == null || tableSpan != tableStatistic.TableSpan)
                    tableStatistic = new PollDataTableStatistic(new PollDataTableStatistic.Key(equipDef.Id, tableInfo, ArchiveTableTypeEnum.Natural), tableSpan, DateTimeOffset.Now); // если статистика пустая или не соответствует ожиданиям - статистика будет подгружаться непосредственным способом

                var systemTimeNow = SystemTimeOffset;
                var timeSpanOnCreateArchive = tableInfo.EquipTypeInfo.GetTableCreatingRowTime(tableInfo, equipDef);
                timeSpanOnCreateArchive += waitingTime; // пользовательское удержание данных во времени

                var (equipTime, equipTimeStampEnd) = GetCurrentEquipTimeForPollRange(equipDef, systemTimeNow, timeSpanOnCreateArchive, tableSpan, tableContractTime);
                var periodEnd = GetPeriodEndForPollRange(depth, systemTimeNow, equipTime, timeSpanOnCreateArchive);
                var archiveTimeStampEnd = GetArchiveTimeStampEnd(tableSpan, periodEnd, equipTimeStampEnd);
                archiveTimeStampEnd = OldProcessingStepForPollRange(equipDef, tableInfo, tableStatistic, tableSpan, equipTimeStampEnd, archiveTimeStampEnd, systemTimeNow, equipTime);

                var archiveTimeStampStart = GetArchiveTimeStampStart(tableStatistic, depth, tableSpan, periodEnd, allowFillDataFar, needReWrite, needReWriteMissing);
                if (tableInfo.MaxRowCount > 0 && equipTimeStampEnd != null && archiveTimeStampStart < archiveTimeStampEnd && ArchiveTimeStamp.GetIntervalRowCount(archiveTimeStampStart, equipTimeStampEnd.Value) > tableInfo.MaxRowCount)
                    archiveTimeStampStart = equipTimeStampEnd.Value - (tableInfo.MaxRowCount - 1);

                if (archiveTimeStampStart > archiveTimeStampEnd)
                    return null;

                var archiveTimeStampInterval = new ArchiveTimeStampInterval(archiveTimeStampStart, archiveTimeStampEnd);
                var needPollRanges = GetNeedPollRanges(archiveTimeStampInterval, tableStatistic, allowFillDataFar);
                if (isUserTask && needReWriteMissing)
                {
                    var needPollRangesForMissingIntervals = GetNeedPollRangesForMissingIntervals(archiveTimeStampInterval, tableStatistic, allowFillDataFar);
                    var needPollRangesExtend = ArchiveTimeStampInterval.MergeIntervals(needPollRanges, needPollRangesForMissingIntervals);
                    return new NeedPollRangeInfo(archiveTimeStampInterval, needPollRangesExtend);
                }

                return new NeedPollRangeInfo(archiveTimeStampInterval, needPollRanges);
            }
            catch (Exception e)
            {
                if (e.IsCancelException()) throw; // завершение службы
                Program.Log.Write(VspLogMessageType.Error, $"Не удалось определить задачи сбора данных для прибора Id = {equipDef.Id}.", e, true);
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal bool IsSetOfEquip(DsSet dsSet, EquipDef equipDef)
        {
            return
                dsSet.AvailableForAll && dsSet.EquipType != null && dsSet.EquipType.Code == equipDef.EquipTypeCode ||
                (dsSet.EquipIds != null && dsSet.EquipIds.Contains(equipDef.Id));
        }

        internal bool HasEquipPollSets(EquipDef equipDef)
        {
            var lockTicket = PollSets.Read();
            try
            {
                foreach (var dsSet in PollSets.GetObject(ref lockTicket))
                    if (dsSet.Value.IsPollAllowed)
                        if (IsSetOfEquip(dsSet.Value, equipDef))
                            return true;
            }
            finally
            {
                if (lockTicket != null)
                    ((IDisposable)lockTicket).Dispose();
            }
            return false;
        }

        internal bool HasEquipCustomizingSets(EquipDef equipDef)
        {
            var equip = GetEquipCustomizingProperties(equipDef.Id);
            if (equip == null)
                return false;
            if (equip.SetIdStandart == null && equip.SetIdProject == null)
                return false;
            using (var lockTicket = PollSets.Read())
            {
                DsSet dsSet;
                if (equip.SetIdStandart != null)
                    if (lockTicket.Object.TryGetValue(equip.SetIdStandart.Value, out dsSet) && dsSet.IsCustomizing && IsSetOfEquip(dsSet, equipDef))
                        return true;
                if (equip.SetIdProject != null)
                    if (lockTicket.Object.TryGetValue(equip.SetIdProject.Value, out dsSet) && dsSet.IsCustomizing && IsSetOfEquip(dsSet, equipDef))
                        return true;
            }
            return false;
        }

        internal DsSet GetEquipSet(int setId)
        {
            using (var lockTicket = PollSets.Read())
                return lockTicket.Object.TryGetValue(setId, out var result) ? result : null;
        }

        internal int[] GetEquipCustomizingSetIds(EquipDef equipDef)
        {
            var result = new int[] { };
            var equip = GetEquipCustomizingProperties(equipDef.Id);
            if (equip == null)
                return result;
            if (equip.SetIdStandart == null && equip.SetIdProject == null)
                return result;
            using (var lockTicket = PollSets.Read())
            {
                DsSet dsSet;
                if (equip.SetIdStandart != null)
                    if (lockTicket.Object.TryGetValue(equip.SetIdStandart.Value, out dsSet) && dsSet.IsCustomizing && IsSetOfEquip(dsSet, equipDef))
                    {
                        Array.Resize(ref result, result.Length + 1);
                        result[result.Length - 1] = equip.SetIdStandart.Value;
                    }
                if (equip.SetIdProject != null && equip.SetIdProject != equip.SetIdStandart)
                    if (lockTicket.Object.TryGetValue(equip.SetIdProject.Value, out dsSet) && dsSet.IsCustomizing && IsSetOfEquip(dsSet, equipDef))
                    {
                        Array.Resize(ref result, result.Length + 1);
                        result[result.Length - 1] = equip.SetIdProject.Value;
                    }
            }
            return result;
        }

        internal bool IsAllowPollTimeRangeNow(TimeSpanRange allowTimeRange)
        {
            var now = SystemTimeOffset.LocalDateTime.TimeOfDay; // время в формате local time
            return allowTimeRange.ContainsEx(now);
        }

        #endregion методы
    }
}
