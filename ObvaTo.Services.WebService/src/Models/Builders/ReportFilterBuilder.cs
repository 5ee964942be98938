/*
 * Moves a report period onto the contract time of the report object's device before the period is
 * normalized. UpdatePeriod looks up the equipment type, its archive table for the requested
 * archive type and the latest equipment settings, then writes the adjusted start and end back into
 * the same parameter object; if any lookup yields null the period is left unchanged.
 */
using System;
using System.Reflection;
using ObvaTo.Data;
using ObvaTo.Services.WebService.Models.Interfaces;

namespace ObvaTo.Services.WebService.Models.Builders
{
    [Obfuscation(Exclude = false, Feature = "-rename")]
    class ReportFilterBuilder
    {
        public void UpdatePeriod(ReportObject reportObject, IReportPeriodParams param, SystemPropertiesReportPeriod systemPropertiesReportPeriod)
        {
            var equip = reportObject?.GetEquip();
            if (equip != null)
            {
                var equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equip.EquipTypeId.Code);
                if (equipType != null)
                {
                    var tableInfo = equipType.FindArchiveTable(param.ArchiveType);
                    if (tableInfo != null)
                    {
                        var equipSettingsInfo = EquipSettingsInfo.LoadEquipSettingsLast(equip.Session, equip.Id);
                        TableInfoBag tib;
                        // When the table has an empty span, a span is computed from the device
                        // settings via GetTableSpan; otherwise null is passed.
                        if (tableInfo.Span == ArchiveTimeSpan.Empty)
                        {
                            tib = new TableInfoBag(tableInfo, tableInfo.EquipTypeInfo.GetTableSpan(equipSettingsInfo, tableInfo));
                        }
                        else
                        {
                            tib = new TableInfoBag(tableInfo, null);
                        }

                        var tableContractTimeInfo = equipType.GetTableContractTime(equipSettingsInfo, tib);
                        // Each shift applies only when the table's used span is at least the month
                        // span (likewise day and hour below). Example: contract month 3 on a
                        // monthly table moves both bounds forward by 2 months.
                        if (tableContractTimeInfo.ContractTime.Month > 1 && tib.UsedSpan >= ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Month])
                        {
                            param.PeriodStart = param.PeriodStart.AddMonths(tableContractTimeInfo.ContractTime.Month - 1);
                            param.PeriodEnd = param.PeriodEnd.AddMonths(tableContractTimeInfo.ContractTime.Month - 1);
                        }

                        if (tableContractTimeInfo.ContractTime.Day > 1 && tib.UsedSpan >= ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Day])
                        {
                            // The day is clamped to the month length, so contract day 31 in a
                            // 28-day month becomes the 28th; rebuilding the date also drops the
                            // time of day.
                            param.PeriodStart = new DateTime(param.PeriodStart.Year, param.PeriodStart.Month, Math.Min(tableContractTimeInfo.ContractTime.Day, DateTime.DaysInMonth(param.PeriodStart.Year, param.PeriodStart.Month)));
                            param.PeriodEnd = new DateTime(param.PeriodEnd.Year, param.PeriodEnd.Month, Math.Min(tableContractTimeInfo.ContractTime.Day, DateTime.DaysInMonth(param.PeriodEnd.Year, param.PeriodEnd.Month)));
                        }

                        if (tableContractTimeInfo.ContractTime.TimeSpan > TimeSpan.Zero && tib.UsedSpan >= ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Hour])
                        {
                            // Sets the contract time of day on each bound's date, replacing
                            // whatever time the earlier steps left.
                            param.PeriodStart = param.PeriodStart.Date.Add(tableContractTimeInfo.ContractTime.TimeSpan);
                            param.PeriodEnd = param.PeriodEnd.Date.Add(tableContractTimeInfo.ContractTime.TimeSpan);
                        }

                        // The shifted bounds go through ReportPeriodData.FromParameters, whose
                        // TimeStart and TimeEnd become the final period.
                        var periodData = ReportPeriodData.FromParameters(reportObject, param.ArchiveType, param.PeriodType, param.PeriodStart, param.PeriodEnd, param.InitStartTime, systemPropertiesReportPeriod, (ContractTimeInfo)null);
                        param.PeriodStart = periodData.TimeStart;
                        param.PeriodEnd = periodData.TimeEnd;
                    }
                }
            }
        }
    }
}
