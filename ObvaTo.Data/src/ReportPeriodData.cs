/*
 * Computes the start and end of a report period with display formats, edit masks and whether the
 * end may be edited. For reporting and contract periods the range is snapped to a whole year,
 * month or day by archive type, then shifted by the contract month, day and time of day. The
 * contract time comes from report properties or from equipment settings, and the end is then
 * fixed. For other period types the given start and end are widened to whole hours, days or
 * months, and the end stays editable.
 */
using System;

namespace ObvaTo.Data
{
    /// <summary>
    /// Данные по периоду отчета
    /// </summary>
    public class ReportPeriodData
    {
        /// <summary>
        /// Время начала периода 1-го параметра
        /// </summary>
        public DateTime TimeStart { get; private set; }
        /// <summary>
        /// Время начала периода 2-го параметра
        /// </summary>
        public DateTime TimeEnd { get; private set; }
        /// <summary>
        /// Формат отображения 1-го параметра
        /// </summary>
        public string DisplayFormatStart { get; private set; }
        /// <summary>
        /// Формат отображения 2-го параметра
        /// </summary>
        public string DisplayFormatEnd { get; private set; }
        /// <summary>
        /// Формат ввода 1-го параметра
        /// </summary>
        public string EditMaskStart { get; private set; }
        /// <summary>
        /// Формат ввода 2-го параметра
        /// </summary>
        public string EditMaskEnd { get; private set; }
        /// <summary>
        /// Возможность ввода 2-го параметра
        /// </summary>
        public bool EnableEnd { get; private set; }

        /// <summary>
        /// Получения данных для построения отчета из аргументов отчета
        /// </summary>
        /// <param name="reportParameters"></param>
        /// <param name="systemPropertiesReportPeriod"></param>
        /// <returns></returns>
        public static ReportPeriodData FromReportParameters(ReportParameters reportParameters, SystemPropertiesReportPeriod systemPropertiesReportPeriod)
        {
            // initStartTime is false, so the given start time is used; with no contract time
            // passed, a reporting period reads it from the report period properties.
            return FromParameters(reportParameters.ReportObject, reportParameters.ArchiveType, reportParameters.PeriodType, reportParameters.PeriodTimeStart, reportParameters.PeriodTimeEnd, false, systemPropertiesReportPeriod, null);
        }

        /// <summary>
        /// Получения данных для построения отчета из аргументов отчета
        /// </summary>
        /// <param name="reportObject"></param>
        /// <param name="archiveType"></param>
        /// <param name="periodType"></param>
        /// <param name="timeStart"></param>
        /// <param name="timeEnd"></param>
        /// <param name="initStartTime"></param>
        /// <param name="systemPropertiesReportPeriod"></param>
        /// <param name="reportContractTimeInfo"></param>
        /// <returns></returns>
        public static ReportPeriodData FromParameters(
            ReportObject reportObject, 
            ArchiveTypeEnum archiveType, 
            ReportPeriodTypeEnum periodType, 
            DateTime timeStart, 
            DateTime timeEnd,
            bool initStartTime = false, 
            SystemPropertiesReportPeriod systemPropertiesReportPeriod = null, 
            ContractTimeInfo reportContractTimeInfo = null)
        {
            ReportPeriodData periodData = new ReportPeriodData();
            // Both reporting and contract periods derive the end from the start and fix it; all
            // other period types keep a user-chosen end.
            if (periodType == ReportPeriodTypeEnum.Reporting || periodType == ReportPeriodTypeEnum.Contract)
            {
                // With initStartTime the given start is ignored and the current time is moved back
                // one year for Month, one month for Day and one day for any other archive type.
                var initTime = initStartTime ? 
                    ((archiveType == ArchiveTypeEnum.Month ? DateTime.Now.AddYears(-1) : (archiveType == ArchiveTypeEnum.Day ? DateTime.Now.AddMonths(-1) : DateTime.Now.AddDays(-1)))) 
                    : timeStart;
                // Only initTime decides the calendar unit here; for the default case the given
                // timeStart and timeEnd are kept as they are.
                switch (archiveType)
                {
                    case ArchiveTypeEnum.Month:
                        // если месяц:
                        //  если начальное время не определено: начинаем с начала прошлого года
                        //  просчитываем и показываем начало этого года
                        //  конец указанного года
                        periodData.TimeStart = new DateTime(initTime.Year, 1, 1, 0, 0, 0);
                        // One year minus one second: a start of 1 January in year Y gives an end
                        // of 31 December of Y at 23:59:59.
                        periodData.TimeEnd = periodData.TimeStart.AddYears(1).AddSeconds(-1);
                        periodData.DisplayFormatStart = "yyyy 'г'";
                        periodData.EditMaskStart = "yyyy 'г'";
                        periodData.DisplayFormatEnd = "yyyy 'г'";
                        periodData.EditMaskEnd = "yyyy 'г'";
                        break;
                    case ArchiveTypeEnum.Day:
                        // если день:
                        //  если начальное время не определено: начинаем с начала прошлого месяца
                        //  просчитываем и показываем начало этого месяца
                        //  конец указанного месяца
                        periodData.TimeStart = new DateTime(initTime.Year, initTime.Month, 1, 0, 0, 0);
                        // One month minus one second, so the end is the last day of that month at
                        // 23:59:59 whatever its length.
                        periodData.TimeEnd = periodData.TimeStart.AddMonths(1).AddSeconds(-1);
                        periodData.DisplayFormatStart = "MMMM/yyyy";
                        periodData.EditMaskStart = "MMMM/yyyy";
                        periodData.DisplayFormatEnd = "MMMM/yyyy";
                        periodData.EditMaskEnd = "MMMM/yyyy";
                        break;
                    case ArchiveTypeEnum.Hour:
                        // если час:
                        //  если начальное время не определено: начинаем с 1-го часа вчерашнего дня
                        //  просчитываем и показываем начало этого дня
                        //  конец текущего дня
                        periodData.TimeStart = new DateTime(initTime.Year, initTime.Month, initTime.Day, 0, 0, 0);
                        // One day minus one second: the range covers that single day from 00:00:00
                        // to 23:59:59.
                        periodData.TimeEnd = periodData.TimeStart.AddDays(1).AddSeconds(-1);
                        periodData.DisplayFormatStart = "dd/MM/yyyy";
                        periodData.EditMaskStart = "dd/MM/yyyy";
                        periodData.DisplayFormatEnd = "dd/MM/yyyy";
                        periodData.EditMaskEnd = "dd/MM/yyyy";
                        break;
                    default:
                        periodData.TimeStart = timeStart;
                        periodData.TimeEnd = timeEnd;
                        periodData.DisplayFormatStart = "dd/MM/yyyy HH:mm:ss";
                        periodData.EditMaskStart = "dd/MM/yyyy HH:mm:ss";
                        periodData.DisplayFormatEnd = "dd/MM/yyyy HH:mm:ss";
                        periodData.EditMaskEnd = "dd/MM/yyyy HH:mm:ss";
                        break;
                }
                //если указанный месяц - расчетный, берем начало суток, месяца 
                var dbEquip = reportObject?.GetEquip();
                if (dbEquip != null)
                {
                    // The equipment type is found from the equipment's type code; an unknown type,
                    // or one with no archive table for this archive type, also leaves the range
                    // unshifted.
                    var equipTypeInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)dbEquip.EquipTypeId.Code);
                    if (equipTypeInfo != null)
                    {
                        var archiveTableInfo = equipTypeInfo.FindArchiveTable(archiveType);
                        if (archiveTableInfo != null)
                        {
                            // The latest saved equipment settings give both the table span and,
                            // for contract periods, the contract time.
                            var equipSettings = EquipSettingsInfo.LoadEquipSettingsLast(dbEquip);
                            var span = equipTypeInfo.GetTableSpan(equipSettings, archiveTableInfo);
                            // A reporting period prefers the contract time passed in and otherwise
                            // reads it from the report period properties; a contract period takes
                            // it from the equipment type and settings.
                            var contractTime = (periodType == ReportPeriodTypeEnum.Reporting) 
                                ? (reportContractTimeInfo ?? ReportPeriodPropertiesHelper.GetReportPeriodProperties(systemPropertiesReportPeriod, reportObject).ContractTime) 
                                : equipTypeInfo.GetContractTimeInfo(equipSettings);
                            // Month 1 needs no shift, and the month shift applies only when the
                            // table span is at least the month span. With month 3 both ends move
                            // two months: a year starting 1 January starts on 1 March, and the end
                            // 31 December 23:59:59 becomes the last day of February at 23:59:59,
                            // one second before the next start.
                            if (contractTime.Month > 1 && span >= ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Month])
                            {
                                // указано начало отчетного месяца
                                periodData.TimeStart = periodData.TimeStart.AddMonths(contractTime.Month - 1);
                                periodData.TimeEnd = periodData.TimeEnd.AddMonths(contractTime.Month - 1);
                            }
                            // The day is capped at the number of days in the month of each end.
                            // With day 10, a month from the 1st to its last day at 23:59:59
                            // becomes the 10th to the 9th of the next month at 23:59:59.
                            if (contractTime.Day > 1 && span >= ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Day])
                            {
                                // указано начало отчетных суток
                                periodData.TimeStart = periodData.TimeStart.AddDays(Math.Min(contractTime.Day, DateTime.DaysInMonth(periodData.TimeStart.Year, periodData.TimeStart.Month)) - 1);
                                periodData.TimeEnd = periodData.TimeEnd.AddDays(Math.Min(contractTime.Day, DateTime.DaysInMonth(periodData.TimeEnd.Year, periodData.TimeEnd.Month)) - 1);
                            }
                            // The time-of-day shift moves both ends by the same amount: with 10
                            // hours, a day from 00:00:00 to 23:59:59 runs from 10:00:00 to
                            // 09:59:59 of the next day.
                            if (contractTime.TimeSpan > TimeSpan.Zero && span >= ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Hour])
                            {
                                // указано начало отчетного часа
                                periodData.TimeStart = periodData.TimeStart.Add(contractTime.TimeSpan);
                                periodData.TimeEnd = periodData.TimeEnd.Add(contractTime.TimeSpan);
                            }
                        }
                    }
                }
                // The end follows from the start, so it is not editable.
                periodData.EnableEnd = false;
            }
            else
            {
                switch (archiveType)
                {
                    case ArchiveTypeEnum.Hour:
                        // Widened to whole hours: the start drops its minutes and seconds, and the
                        // end goes to minute 59, second 59 of its hour.
                        periodData.TimeStart = new DateTime(timeStart.Year, timeStart.Month, timeStart.Day, timeStart.Hour, 0, 0);
                        periodData.TimeEnd = new DateTime(timeEnd.Year, timeEnd.Month, timeEnd.Day, timeEnd.Hour, 59, 59);
                        periodData.DisplayFormatStart = "dd/MM/yyyy HH 'ч'";
                        periodData.EditMaskStart = "dd/MM/yyyy HH 'ч'";
                        periodData.DisplayFormatEnd = "dd/MM/yyyy HH 'ч'";
                        periodData.EditMaskEnd = "dd/MM/yyyy HH 'ч'";
                        break;
                    case ArchiveTypeEnum.Day:
                        // Whole days: the start day from 00:00:00 and the end day to 23:59:59.
                        periodData.TimeStart = new DateTime(timeStart.Year, timeStart.Month, timeStart.Day, 0, 0, 0);
                        periodData.TimeEnd = new DateTime(timeEnd.Year, timeEnd.Month, timeEnd.Day, 23, 59, 59);
                        periodData.DisplayFormatStart = "dd/MM/yyyy";
                        periodData.EditMaskStart = "dd/MM/yyyy";
                        periodData.DisplayFormatEnd = "dd/MM/yyyy";
                        periodData.EditMaskEnd = "dd/MM/yyyy";
                        break;
                    case ArchiveTypeEnum.Month:
                        periodData.TimeStart = new DateTime(timeStart.Year, timeStart.Month, 1, 0, 0, 0);
                        // The end goes to the last day of its month at 23:59:59, found with
                        // DaysInMonth, so February and 31-day months both end correctly.
                        periodData.TimeEnd = new DateTime(timeEnd.Year, timeEnd.Month, DateTime.DaysInMonth(timeEnd.Year, timeEnd.Month), 23, 59, 59);
                        periodData.DisplayFormatStart = "MMMM/yyyy";
                        periodData.EditMaskStart = "MMMM/yyyy";
                        periodData.DisplayFormatEnd = "MMMM/yyyy";
                        periodData.EditMaskEnd = "MMMM/yyyy";
                        break;
                    default:
                        periodData.TimeStart = timeStart;
                        periodData.TimeEnd = timeEnd;
                        periodData.DisplayFormatStart = "dd/MM/yyyy HH:mm:ss";
                        periodData.EditMaskStart = "dd/MM/yyyy HH:mm:ss";
                        periodData.DisplayFormatEnd = "dd/MM/yyyy HH:mm:ss";
                        periodData.EditMaskEnd = "dd/MM/yyyy HH:mm:ss";
                        break;
                }
                // Free periods keep an end that may be edited independently of the start.
                periodData.EnableEnd = true;
            }
            return periodData;
        }
    }
}
