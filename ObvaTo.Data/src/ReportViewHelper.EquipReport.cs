/*
 * Fills an equipment report data set for one report request and returns false when the inputs it
 * needs cannot be resolved. It first gets the prepared report info and fills passport data and the
 * period text in the Settings row. When object data is allowed and the archive has fields, it
 * narrows the archive fields to those the report bindings and calculations read, then loads the
 * archive through MakeReportData. For heat system types it then derives idle-time corrections,
 * period averages, contract values and thermal losses into one Calc row. For a daily archive with
 * 28 to 31 rows it also fills a CalcAlritro row from a per-row calculation. The steps must run in
 * this order, because each calculation reads the Archive, Sum, Settings and CustomProperty tables
 * filled before it.
 */
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public static partial class ReportViewHelper
    {
        //внутренний метод (для объекта/оборудования)
        internal static bool FillReportDataEquip(bool allowReportObjectData, ReportDataSet dataSet, VspDataSessionBase session, IReportInfo reportInfo, ReportParameters reportParameters, HashSet<VspBinding> usedVspBinding)
        {
            // The cast throws InvalidCastException if the caller passes a data set that is not
            // ReportDataSetEquip; the typed tables Archive, Sum, Calc and CalcAlritro are all
            // reached through ds.
            ReportDataSetEquip ds = (ReportDataSetEquip)dataSet;
            //параметры отчета
            EquipTypeCodeEnum? equipCode = reportInfo.ReportItem.EquipTypeCode;
            // A null or default system type means no measure-scheme data is wanted; this value
            // chooses the archive source, whether event groups come from the scheme, and whether
            // the heat calculations run at all.
            SchemeSystemTypeEnum? schemeSystemType = reportInfo.ReportItem.SystemType;
            string events = reportInfo.ReportItem.Events;
            //подготовка
            var reportPrepareInfo = ReportHelper.GetReportPrepareInfoEquip(session.SessionSpDef, reportParameters);
            // Without prepare info there is no span, equipment or scheme to work with, so the
            // report is not filled and false tells the caller so.
            if (reportPrepareInfo == null) return false;

            // The span is stored on the data set before any filling, so code that reads
            // dataSet.ArchiveSpan sees the span this request resolved.
            dataSet.ArchiveSpan = reportPrepareInfo.Span;
            var equip = reportPrepareInfo.DbEquip;
            var ms = reportPrepareInfo.DbMeasureScheme;
            // A requested system type needs a measure scheme, because later steps read
            // ms.EquipSystemNumber and load calculation settings from ms; returning false here
            // keeps them from running with a null scheme.
            if (!schemeSystemType.IsNullOrDefaultValue() && ms == null) return false;
            var scheme = reportPrepareInfo.Scheme;
            var schemeParams = reportPrepareInfo.MsParams;
            // Passport data is filled before the allowReportObjectData check, so it is present
            // even when the archive part is skipped.
            FillPassportData((IPassportData)dataSet, session, schemeSystemType, reportPrepareInfo, reportParameters.PeriodTimeStart, reportParameters.PeriodTimeEnd, reportParameters.MeasureUnits);

            // The Settings table must already hold a row; Rows[0] throws IndexOutOfRangeException
            // on an empty table.
            var drSetting = ds.Settings.Rows[0];
            // The date format comes from the archive span, with minute accuracy as the finest
            // level, and is used for both ends of the period.
            var spanFormat = reportPrepareInfo.Span.GetDateTimeFormatView(DateTimeAccuracyLevelEnum.Minute);
            // The text reads "from start to end" in Russian with both times in the span's format.
            drSetting["Report_TimeRangeText"] = $"с {reportParameters.PeriodTimeStart.ToString(spanFormat)} по {reportParameters.PeriodTimeEnd.ToString(spanFormat)}";
            // Without permission for object data the method stops after passport and period text
            // and still reports success, leaving the archive and calculation tables untouched.
            if (!allowReportObjectData) return true;

            //архив
            var tableInfo = reportPrepareInfo.TableInfo;
            // An archive table with no fields leaves every archive and calculation table unfilled,
            // and the method still returns true at the end.
            if (tableInfo != null && tableInfo.Fields.Count > 0)
            {
                // The bag pairs the table info with the span; its UsedSpan is later compared with
                // the daily span to decide whether outside-temperature averages and the
                // CalcAlritro calculation run.
                var tableInfoBag = new TableInfoBag(tableInfo, reportPrepareInfo.Span);
                // The contract time comes from the equipment type for these settings and is what
                // turns the requested period into archive timestamps in the next call.
                var contractTime = tableInfo.EquipTypeInfo.GetTableContractTime(reportPrepareInfo.EquipSettingsInfo, tableInfoBag);
                var timeInterval = GetArchiveTimeStampInterval(contractTime, reportParameters.PeriodTimeStart, reportParameters.PeriodTimeEnd);
                // If the period cannot be mapped to archive timestamps nothing is loaded and false
                // is returned, even though passport data was already written.
                if (timeInterval == null) return false;

                BitNumberGroupCollection bitGroups = null;
                // Event bit groups are parsed from the report's events string against the
                // equipment type only when that string has content.
                if (!StringHelper.IsNullOrWhiteSpace(events)) bitGroups = BitNumberGroupCollection.Parse(events, tableInfo.EquipTypeInfo);
                // When a system type is set, groups taken from the measure scheme replace any
                // parsed from the events string, so the events string only counts for reports
                // without a system type.
                if (!schemeSystemType.IsNullOrDefaultValue()) bitGroups = PresentHelper.GetUsedEquipEventGroupCollection(tableInfo, ms.EquipSystemNumber, schemeParams, schemeSystemType.Value);

                // usedFields stays null when there are no bindings and is passed to MakeReportData
                // as null; otherwise it lists archive column names only.
                List<string> usedFields = null;
                // These are the data set members whose bindings point at archive columns; a
                // binding to any other table adds no archive field.
                var archiveFieldNames = new HashSet<string> {
                            ReportDataSet.ArchiveMember.Name,
                            ReportDataSetEquip.StartMember.Name,
                            ReportDataSetEquip.EndMember.Name,
                            ReportDataSetEquip.DiffMember.Name,
                            ReportDataSetEquip.SumMember.Name,
                            ReportDataSetEquip.AvgMember.Name
                        };
                // Field narrowing happens only when the caller passes the set of bindings the
                // report layout uses.
                if (usedVspBinding != null)
                {
                    usedFields = new List<string>();
                    // Column names are collected once into a set, so each membership check below
                    // is a hash lookup rather than a scan of the columns.
                    var archiveColumnNames = ds.Archive.Columns.Cast<DataColumn>().Select(it => it.ColumnName).ToHashSet();
                    foreach (var vspBinding in usedVspBinding)
                    {
                        // A binding counts only when its table is one of the archive-derived
                        // members and its field is a real archive column; other names are ignored
                        // rather than added.
                        if (archiveFieldNames.Contains(vspBinding.Table))
                        {
                            //расчет ВСЕГДА зависит от поля
                            if (archiveColumnNames.Contains(vspBinding.Field)) usedFields.Add(vspBinding.Field);
                        }
                    }

                    // When Calc or CalcAlritro values are bound, the fields the calculations read
                    // must be loaded too even if no binding names them, otherwise the sums read
                    // below would be empty.
                    if (!schemeSystemType.IsNullOrDefaultValue() && usedVspBinding.Any(it => it.Table == ReportDataSetEquip.CalcMember.Name || it.Table == ReportDataSetEquip.CalcAlritroMember.Name))
                    {
                        //расчеты используют ВСЕГДА
                        if (archiveColumnNames.Contains("ArchivePeriod")) usedFields.Add("ArchivePeriod");
                        // Period length and outside temperature are read by the idle-time and
                        // temperature-averaging steps, so they are added whenever a Calc or
                        // CalcAlritro binding exists.
                        if (archiveColumnNames.Contains(ReportHelper.TemperatureOutsideFieldName)) usedFields.Add(ReportHelper.TemperatureOutsideFieldName);

                        // These parameters are the period sums the Calc step reads from the Sum
                        // row: operating times, thermal energy, mass and volume for TS, SO and
                        // GVS.
                        var bindingFieldsByCommonParams = new CommonParamEnum[]
                        {
                                //циклы
                                CommonParamEnum.TimeWorkSO,
                                CommonParamEnum.TimeWorkGVS,
                                //тепловая энергия
                                CommonParamEnum.ThermalEnergyConsumedTS,
                                CommonParamEnum.ThermalEnergyConsumedSO,
                                CommonParamEnum.ThermalEnergyConsumedGVS,
                                //масса
                                CommonParamEnum.WeightConsumedTS,
                                CommonParamEnum.WeightConsumedSO,
                                CommonParamEnum.WeightConsumedGVS,
                                //объем
                                CommonParamEnum.VolumeConsumedTS,
                                CommonParamEnum.VolumeConsumedSO,
                                CommonParamEnum.VolumeConsumedGVS
                        };
                        foreach (var commonParamCode in bindingFieldsByCommonParams)
                        {
                            // A parameter missing from the scheme gives null through the
                            // conditional access and is skipped; the "Scheme" argument is passed
                            // to GetFieldName here in the same way as elsewhere in this method.
                            var field = scheme.FindParam(commonParamCode)?.GetFieldName("Scheme");
                            //выбираем только если поле входит в архив
                            if (field != null && archiveColumnNames.Contains(field)) usedFields.Add(field);
                        }

                        // The array is reused for per-channel mass and volume, which the
                        // CalcAlritro rows read per channel.
                        bindingFieldsByCommonParams = new CommonParamEnum[] {
                                //масса
                                CommonParamEnum.Weight,
                                //объем
                                CommonParamEnum.Volume
                        };
                        // Every channel of the scheme is checked, so a field is added for each
                        // channel that has mass or volume in the archive.
                        foreach (var schemeChannel in scheme.Channels)
                        {
                            foreach (var commonParamCode in bindingFieldsByCommonParams)
                            {
                                var field = schemeChannel.FindParam(commonParamCode)?.GetFieldName("Scheme");
                                //выбираем только если поле входит в архив
                                if (field != null && archiveColumnNames.Contains(field)) usedFields.Add(field);
                            }
                        }
                    }
                    //убираем дублирующие поля
                    usedFields = usedFields.Distinct().ToList();
                }

                DbEquip fillEquip = null;
                DbMeasureScheme fillMeasureScheme = null;
                // Equipment code alone selects the equipment archive, system type alone selects
                // the measure-scheme archive, and any other case, including both set or both
                // unset, passes both.
                if (!equipCode.IsNullOrDefaultValue() && schemeSystemType.IsNullOrDefaultValue())
                {
                    //только архив оборудования
                    fillEquip = equip;
                }
                else if (equipCode.IsNullOrDefaultValue() && !schemeSystemType.IsNullOrDefaultValue())
                {
                    //только архив измерений
                    fillMeasureScheme = ms;
                }
                else
                {
                    //архив оборудования + архив измерений
                    fillEquip = equip;
                    fillMeasureScheme = ms;
                }

                // Calls MakeReportData, which receives the chosen sources, the archive timestamp
                // interval, the field list and the event groups; the code below reads
                // ds.Sum.Rows[0] and ds.Archive after this call, so it must come first.
                MakeReportData(allowReportObjectData, ds, session, fillEquip, tableInfoBag, timeInterval.TimeStart.Time, timeInterval.TimeEnd.Time, reportParameters.ReportTimeType, reportParameters.MeasureUnits, usedFields, bitGroups, fillMeasureScheme, scheme, reportParameters.ArchiveType);

                //расчеты
                ReportCalcInfo calcInfo = null;
                // The Calc row is created for every report and added below even when no heat
                // calculation runs, so the Calc table gets one row that may be empty.
                var calcDataRow = ds.Calc.NewRow();
                // Heat calculations run only for system types SchemeHelper.IsHaveHeat accepts; all
                // results start as null and stay null unless a branch sets them.
                if (schemeSystemType != null && SchemeHelper.IsHaveHeat(schemeSystemType.Value))
                {
                    //настройки расчета
                    calcInfo = ReportCalcInfo.LoadFromDb(ms, null);
                    double? timeworkSO = null;
                    double? timeworkGVS = null;
                    double? timeidleSO = null;
                    double? timeidleGVS = null;

                    double? weightTS = null;
                    double? weightSO = null;
                    double? weightGVS = null;

                    double? weightAvgToPeriodGVS = null;

                    double? weightCorrectionTS = null;
                    double? weightCorrectionSO = null;
                    double? weightCorrectionGVS = null;

                    double? volumeTS = null;
                    double? volumeSO = null;
                    double? volumeGVS = null;

                    double? volumeAvgToPeriodGVS = null;

                    double? volumeCorrectionTS = null;
                    double? volumeCorrectionSO = null;
                    double? volumeCorrectionGVS = null;

                    double? volumeContractGVS = null;

                    double? thermalEnergyTS = null;
                    double? thermalEnergySO = null;
                    double? thermalEnergyGVS = null;

                    double? thermalEnergyAvgToPeriodSO = null;
                    double? thermalEnergyAvgToPeriodGVS = null;

                    double? thermalEnergyCorrectionTS = null;
                    double? thermalEnergyCorrectionSO = null;
                    double? thermalEnergyCorrectionGVS = null;

                    double? thermalEnergyContractSO = null;
                    double? thermalEnergyContractGVS = null;

                    double? thermalEnergyLosses = null;
                    double? thermalEnergyLossesTS = null;
                    double? thermalEnergyLossesSO = null;
                    double? thermalEnergyLossesGVS = null;

                    double? temperatureOutside = null;
                    double? temperatureOutsideForTimeWork = null;
                    double? temperatureOutsideForTimeIdle = null;

                    // Total period hours come from the Sum row's ArchivePeriod in hours; each idle
                    // time, average and contract value below is scaled by it.
                    var fullTimeHours = GetValue(ds.Sum.Rows[0], "ArchivePeriod", MeasureUnitTypeEnum.Hour, reportParameters.MeasureUnits);

                    //циклы
                    if (schemeSystemType.Value.HasFlag(SchemeSystemTypeEnum.SO) || schemeSystemType.Value.HasFlag(SchemeSystemTypeEnum.SV))
                    {
                        timeworkSO = GetValue(ds.Sum.Rows[0], scheme, CommonParamEnum.TimeWorkSO, null, MeasureUnitTypeEnum.Hour, reportParameters.MeasureUnits, false);
                        // Idle time is the period minus the operating time, with missing operating
                        // time taken as zero; for example 744 h period and 720 h work give 24 h
                        // idle, and a null period gives null idle.
                        timeidleSO = fullTimeHours - (timeworkSO ?? 0);
                    }
                    if (schemeSystemType.Value.HasFlag(SchemeSystemTypeEnum.GVS))
                    {
                        timeworkGVS = GetValue(ds.Sum.Rows[0], scheme, CommonParamEnum.TimeWorkGVS, null, MeasureUnitTypeEnum.Hour, reportParameters.MeasureUnits, false);
                        // Same rule for hot water: period hours minus GVS operating hours, or null
                        // when the period is missing.
                        timeidleGVS = fullTimeHours - (timeworkGVS ?? 0);
                    }
                    // Outside-temperature averages are only computed for a daily archive, where
                    // each row is one day.
                    if (tableInfoBag.UsedSpan == ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Day])
                    {
                        if (schemeSystemType.Value.HasFlag(SchemeSystemTypeEnum.SO) || schemeSystemType.Value.HasFlag(SchemeSystemTypeEnum.SV))
                        {
                            var fieldName_TimeWorkSO = scheme.FindParam(CommonParamEnum.TimeWorkSO)?.GetFieldName("Scheme");
                            var indexTimeWork = ds.Archive.Columns.IndexOf(fieldName_TimeWorkSO);
                            var indexArchivePeriod = ds.Archive.Columns.IndexOf("ArchivePeriod");
                            // IndexOf returns -1 for an absent or null column name, which the next
                            // check turns into skipping the averages.
                            var indexTemperatureOutside = ds.Archive.Columns.IndexOf(ReportHelper.TemperatureOutsideFieldName);
                            //наружная температура
                            if (indexTimeWork >= 0 && indexArchivePeriod >= 0 && indexTemperatureOutside >= 0)
                            {
                                var avgTemperatureOutsideList = new List<double?>();
                                var avgTemperatureOutsideForTimeWorkList = new List<double?>();
                                var avgTemperatureOutsideForTimeIdleList = new List<double?>();
                                // Each archive row adds its outside temperature to the overall
                                // list and, depending on its own work and idle hours, to the work
                                // list, the idle list or both.
                                foreach (DataRow dataRow in ds.Archive.Rows)
                                {
                                    var timeworkHours = GetValue(dataRow, indexTimeWork, MeasureUnitTypeEnum.Hour, reportParameters.MeasureUnits);
                                    var fullTimeHoursHours = GetValue(dataRow, indexArchivePeriod, MeasureUnitTypeEnum.Hour, reportParameters.MeasureUnits);
                                    // Row idle hours follow the same rule as the period: row
                                    // period minus row work, with missing work taken as zero.
                                    var timeidleHoursHours = fullTimeHoursHours - (timeworkHours ?? 0);
                                    var temperatureOutsideValue = GetValue(dataRow, indexTemperatureOutside, null, null);
                                    avgTemperatureOutsideList.Add(temperatureOutsideValue);
                                    // Comparisons with a null nullable double are false, so a row
                                    // with unknown work hours goes into neither the work list nor,
                                    // if its period is also null, the idle list.
                                    if (timeworkHours > 0) avgTemperatureOutsideForTimeWorkList.Add(temperatureOutsideValue);
                                    if (timeidleHoursHours > 0) avgTemperatureOutsideForTimeIdleList.Add(temperatureOutsideValue);
                                }
                                if (avgTemperatureOutsideList.Count > 0)
                                {
                                    // The average is only taken when every collected value is
                                    // present; one missing day leaves the average null instead of
                                    // averaging the remaining days.
                                    if (avgTemperatureOutsideList.All(it => it != null))
                                        temperatureOutside = avgTemperatureOutsideList.Average();
                                }
                                if (avgTemperatureOutsideForTimeWorkList.Count > 0)
                                {
                                    // The average over working days is the reference temperature
                                    // for the SO period-averaging formula below.
                                    if (avgTemperatureOutsideForTimeWorkList.All(it => it != null))
                                        temperatureOutsideForTimeWork = avgTemperatureOutsideForTimeWorkList.Average();
                                }
                                if (avgTemperatureOutsideForTimeIdleList.Count > 0)
                                {
                                    // The idle-day average is not used in any calculation here and
                                    // is only written to the Calc row.
                                    if (avgTemperatureOutsideForTimeIdleList.All(it => it != null))
                                        temperatureOutsideForTimeIdle = avgTemperatureOutsideForTimeIdleList.Average();
                                }
                            }
                        }
                    }

                    //тепловая энергия + массы + объемы
                    if (schemeSystemType.Value.HasFlag(SchemeSystemTypeEnum.GVS))
                    {
                        // Measured GVS sums are read from the Sum row in gigacalories, tonnes and
                        // cubic metres, and the formulas below work in these units.
                        var thermalEnergyMeasuredGVS = GetValue(ds.Sum.Rows[0], scheme, CommonParamEnum.ThermalEnergyConsumedGVS, null, MeasureUnitTypeEnum.GigaCalorie, reportParameters.MeasureUnits, false);
                        var weightMeasuredGVS = GetValue(ds.Sum.Rows[0], scheme, CommonParamEnum.WeightConsumedGVS, null, MeasureUnitTypeEnum.Ton, reportParameters.MeasureUnits, false);
                        var volumeMeasuredGVS = GetValue(ds.Sum.Rows[0], scheme, CommonParamEnum.VolumeConsumedGVS, null, MeasureUnitTypeEnum.MeterCubic, reportParameters.MeasureUnits, false);

                        // The adjustment modes run only when calculation when idle is on and at
                        // least one of correction, period averaging or contract is enabled;
                        // otherwise the measured sums are used unchanged.
                        if (reportParameters.EnableCalcWhenIdle && (calcInfo.EnableCorrection || calcInfo.EnableAvgToPeriod || calcInfo.EnableContract) && reportParameters.EnableCalcWhenIdle)
                        {
                            // No idle time means the measured values already cover the whole
                            // period; a null idle time fails this and every later comparison, so
                            // only the contract step can set values then.
                            if (timeidleGVS == 0)
                            {
                                //нет простоя
                                thermalEnergyGVS = thermalEnergyMeasuredGVS;
                                weightGVS = weightMeasuredGVS;
                                volumeGVS = volumeMeasuredGVS;
                            }
                            else if (timeidleGVS <= calcInfo.TimeIdleForCorrection * 24 && timeworkGVS != 0 && timeworkGVS >= calcInfo.TimeWork * 24 && calcInfo.EnableCorrection)
                            {
                                //режим коррекции
                                thermalEnergyCorrectionGVS = (thermalEnergyMeasuredGVS / timeworkGVS) * timeidleGVS;
                                thermalEnergyGVS = thermalEnergyMeasuredGVS + thermalEnergyCorrectionGVS;

                                weightCorrectionGVS = (weightMeasuredGVS / timeworkGVS) * timeidleGVS;
                                weightGVS = weightMeasuredGVS + weightCorrectionGVS;

                                volumeCorrectionGVS = (volumeMeasuredGVS / timeworkGVS) * timeidleGVS;
                                volumeGVS = volumeMeasuredGVS + volumeCorrectionGVS;
                            }
                            else if (timeidleGVS <= calcInfo.TimeIdleForAvgToPeriod * 24 && timeworkGVS != 0 && timeworkGVS >= calcInfo.TimeWork * 24 && calcInfo.EnableAvgToPeriod)
                            {
                                //режим усреднения за период
                                thermalEnergyGVS = thermalEnergyAvgToPeriodGVS = (thermalEnergyMeasuredGVS / timeworkGVS) * fullTimeHours;
                                weightGVS = weightAvgToPeriodGVS = (weightMeasuredGVS / timeworkGVS) * fullTimeHours;
                                volumeGVS = volumeAvgToPeriodGVS = (volumeMeasuredGVS / timeworkGVS) * fullTimeHours;
                            }

                            // Contract values only fill what the modes above left null, so
                            // measured or corrected values always take precedence.
                            if (calcInfo.EnableContract)
                            {
                                if (thermalEnergyGVS == null)
                                {
                                    double? thermalPowerGVS = GetValue(ds.Settings.Rows[0], $"Scheme_ContractThermalPowerGVS", MeasureUnitTypeEnum.GigaCaloriePerHour, reportParameters.MeasureUnits);
                                    // Contract energy is contract power times period hours, for
                                    // example 0.2 Gcal/h over 744 h gives 148.8 Gcal; a null power
                                    // or period leaves it null.
                                    thermalEnergyContractGVS = thermalEnergyGVS = thermalPowerGVS * fullTimeHours;
                                }
                                // Contract volume is filled only when both mass and volume are
                                // still null, and mass stays null afterwards because no contract
                                // mass is computed.
                                if (weightGVS == null && volumeGVS == null)
                                {
                                    double? volumeGVSContractMeasureUnits = GetValue(ds.Settings.Rows[0], $"Scheme_ContractExpenseVolumeGVS", MeasureUnitTypeEnum.MeterCubicHour, reportParameters.MeasureUnits);
                                    volumeContractGVS = volumeGVS = volumeGVSContractMeasureUnits * fullTimeHours;
                                }
                            }
                        }
                        else
                        {
                            thermalEnergyGVS = thermalEnergyMeasuredGVS;
                            weightGVS = weightMeasuredGVS;
                            volumeGVS = volumeMeasuredGVS;
                        }
                    }

                    // SO and SV share one block, and their TS values come from the same operating
                    // time timeworkSO.
                    if (schemeSystemType.Value.HasFlag(SchemeSystemTypeEnum.SO) || schemeSystemType.Value.HasFlag(SchemeSystemTypeEnum.SV))
                    {
                        var thermalEnergyMeasuredTS = GetValue(ds.Sum.Rows[0], scheme, CommonParamEnum.ThermalEnergyConsumedTS, null, MeasureUnitTypeEnum.GigaCalorie, reportParameters.MeasureUnits, false);
                        var weightMeasuredTS = GetValue(ds.Sum.Rows[0], scheme, CommonParamEnum.WeightConsumedTS, null, MeasureUnitTypeEnum.Ton, reportParameters.MeasureUnits, false);
                        var volumeMeasuredTS = GetValue(ds.Sum.Rows[0], scheme, CommonParamEnum.VolumeConsumedTS, null, MeasureUnitTypeEnum.MeterCubic, reportParameters.MeasureUnits, false);
                        var thermalEnergyMeasuredSO = GetValue(ds.Sum.Rows[0], scheme, CommonParamEnum.ThermalEnergyConsumedSO, null, MeasureUnitTypeEnum.GigaCalorie, reportParameters.MeasureUnits, false);
                        var weightMeasuredSO = GetValue(ds.Sum.Rows[0], scheme, CommonParamEnum.WeightConsumedSO, null, MeasureUnitTypeEnum.Ton, reportParameters.MeasureUnits, false);
                        var volumeMeasuredSO = GetValue(ds.Sum.Rows[0], scheme, CommonParamEnum.VolumeConsumedSO, null, MeasureUnitTypeEnum.MeterCubic, reportParameters.MeasureUnits, false);

                        // The SO block applies the same mode choice as GVS, with TS and SO
                        // measured sums scaled by SO operating and idle time.
                        if (reportParameters.EnableCalcWhenIdle && (calcInfo.EnableCorrection || calcInfo.EnableAvgToPeriod || calcInfo.EnableContract) && reportParameters.EnableCalcWhenIdle)
                        {
                            if (timeidleSO == 0)
                            {
                                //нет простоя
                                thermalEnergyTS = thermalEnergyMeasuredTS;
                                weightTS = weightMeasuredTS;
                                volumeTS = volumeMeasuredTS;
                                thermalEnergySO = thermalEnergyMeasuredSO;
                                weightSO = weightMeasuredSO;
                                volumeSO = volumeMeasuredSO;
                            }
                            else if (timeidleSO <= calcInfo.TimeIdleForCorrection * 24 && timeworkSO != 0 && timeworkSO >= calcInfo.TimeWork * 24 && calcInfo.EnableCorrection)
                            {
                                //режим коррекции
                                thermalEnergyCorrectionTS = (thermalEnergyMeasuredTS / timeworkSO) * timeidleSO;
                                thermalEnergyTS = thermalEnergyMeasuredTS + thermalEnergyCorrectionTS;

                                weightCorrectionTS = (weightMeasuredTS / timeworkSO) * timeidleSO;
                                weightTS = weightMeasuredTS + weightCorrectionTS;

                                volumeCorrectionTS = (volumeMeasuredTS / timeworkSO) * timeidleSO;
                                volumeTS = volumeMeasuredTS + volumeCorrectionTS;

                                thermalEnergyCorrectionSO = (thermalEnergyMeasuredSO / timeworkSO) * timeidleSO;
                                thermalEnergySO = thermalEnergyMeasuredSO + thermalEnergyCorrectionSO;

                                weightCorrectionSO = (weightMeasuredSO / timeworkSO) * timeidleSO;
                                weightSO = weightMeasuredSO + weightCorrectionSO;

                                volumeCorrectionSO = (volumeMeasuredSO / timeworkSO) * timeidleSO;
                                volumeSO = volumeMeasuredSO + volumeCorrectionSO;
                            }
                            else if (timeidleSO <= calcInfo.TimeIdleForAvgToPeriod * 24 && timeworkSO != 0 && timeworkSO >= calcInfo.TimeWork * 24 && calcInfo.EnableAvgToPeriod)
                            {
                                //режим усреднения за период
                                var temperatureInside = GetValue(ds.Settings.Rows[0], $"Scheme_TemperatureInside", null, null);
                                // Equal inside and working-day outside temperatures would make the
                                // divisor zero, so in that case SO energy stays null.
                                if (temperatureInside != temperatureOutsideForTimeWork)
                                {
                                    // The hourly rate is weighted by the ratio of temperature
                                    // differences; for example 50 Gcal over 600 h, inside 20,
                                    // period average -10, working-day average -12 and 720 h gives
                                    // 50/600*30/32*720 = 56.25 Gcal, and a null average, as
                                    // outside a daily archive, gives null.
                                    thermalEnergySO = thermalEnergyAvgToPeriodSO = thermalEnergyMeasuredSO / timeworkSO * (temperatureInside - temperatureOutside) / (temperatureInside - temperatureOutsideForTimeWork) * fullTimeHours;
                                }
                                // TS is SO plus GVS when the report includes GVS; if either part
                                // is null the sum is null.
                                thermalEnergyTS = thermalEnergySO;
                                if (schemeSystemType.Value.HasFlag(SchemeSystemTypeEnum.GVS))
                                    thermalEnergyTS = thermalEnergyTS + thermalEnergyGVS;
                            }

                            if (calcInfo.EnableContract)
                            {
                                // Contract SO energy is used only when both TS and SO are still
                                // null after the modes above.
                                if (thermalEnergyTS == null && thermalEnergySO == null)
                                {
                                    double? thermalPowerSO = GetValue(ds.Settings.Rows[0], $"Scheme_ContractThermalPowerSO", MeasureUnitTypeEnum.GigaCaloriePerHour, reportParameters.MeasureUnits);
                                    var temperatureOutsideCorrection = GetValue(ds.Settings.Rows[0], $"Scheme_TemperatureOutside", null, null);
                                    var temperatureInside = GetValue(ds.Settings.Rows[0], $"Scheme_TemperatureInside", null, null);
                                    if (temperatureInside != temperatureOutsideCorrection)
                                        thermalEnergyContractSO = thermalEnergySO = thermalPowerSO * (temperatureInside - temperatureOutside) / (temperatureInside - temperatureOutsideCorrection) * fullTimeHours;

                                    // TS is rebuilt from contract SO plus GVS, so it stays null
                                    // when contract SO could not be computed.
                                    thermalEnergyTS = thermalEnergySO;
                                    if (schemeSystemType.Value.HasFlag(SchemeSystemTypeEnum.GVS))
                                        thermalEnergyTS = thermalEnergyTS + thermalEnergyGVS;
                                }
                            }
                        }
                        else
                        {
                            thermalEnergyTS = thermalEnergyMeasuredTS;
                            weightTS = weightMeasuredTS;
                            volumeTS = volumeMeasuredTS;
                            thermalEnergySO = thermalEnergyMeasuredSO;
                            weightSO = weightMeasuredSO;
                            volumeSO = volumeMeasuredSO;
                        }
                    }

                    //тепловые потери
                    if (calcInfo.EnableLosses)
                    {
                        // Losses are contract loss power times period hours; a null setting or
                        // period leaves them null, which fails the positive check below.
                        thermalEnergyLosses = GetValue(ds.Settings.Rows[0], $"Scheme_ContractThermalPowerLosses", MeasureUnitTypeEnum.GigaCaloriePerHour, reportParameters.MeasureUnits) * fullTimeHours;
                        // Only positive losses are distributed; zero or null losses leave every
                        // total unchanged.
                        if (thermalEnergyLosses > 0)
                        {
                            // Where losses go is decided by the scheme's own system type first and
                            // then by the report's system type, so a report on part of a scheme
                            // may get no losses at all.
                            if (scheme.SystemType.HasFlag(SchemeSystemTypeEnum.SO_GVS))
                            {
                                // A report covering SO_GVS on an SO_GVS scheme adds losses to the
                                // TS total only.
                                if (schemeSystemType.Value.HasFlag(SchemeSystemTypeEnum.SO_GVS))
                                {
                                    thermalEnergyLossesTS = thermalEnergyLosses;
                                    thermalEnergyTS = thermalEnergyTS + thermalEnergyLosses;
                                }
                                else if (schemeSystemType.Value.HasFlag(SchemeSystemTypeEnum.SO) && (scheme.IsOpen || !scheme.IsDependent))
                                {
                                    thermalEnergyLossesTS = thermalEnergyLosses;
                                    thermalEnergyTS = thermalEnergyTS + thermalEnergyLosses;
                                }
                            }
                            else if (scheme.SystemType.HasFlag(SchemeSystemTypeEnum.SO) || scheme.SystemType.HasFlag(SchemeSystemTypeEnum.SV))
                            {
                                if (schemeSystemType.Value.HasFlag(SchemeSystemTypeEnum.SO) || schemeSystemType.Value.HasFlag(SchemeSystemTypeEnum.SV))
                                {
                                    //открытая или независимая
                                    if (scheme.IsOpen || !scheme.IsDependent)
                                    {
                                        thermalEnergyLossesTS = thermalEnergyLosses;
                                        thermalEnergyTS = thermalEnergyTS + thermalEnergyLosses;
                                    }
                                    //зависимая
                                    else
                                    {
                                        // For a dependent scheme the same losses are added to both
                                        // TS and SO.
                                        thermalEnergyLossesTS = thermalEnergyLosses;
                                        thermalEnergyLossesSO = thermalEnergyLosses;
                                        thermalEnergyTS = thermalEnergyTS + thermalEnergyLosses;
                                        thermalEnergySO = thermalEnergySO + thermalEnergyLosses;
                                    }
                                }
                            }
                            else if (scheme.SystemType.HasFlag(SchemeSystemTypeEnum.GVS))
                            {
                                // A GVS-only scheme adds the losses to both TS and GVS, but only
                                // when the report includes GVS.
                                if (schemeSystemType.Value.HasFlag(SchemeSystemTypeEnum.GVS))
                                {
                                    thermalEnergyLossesTS = thermalEnergyLosses;
                                    thermalEnergyLossesGVS = thermalEnergyLosses;
                                    thermalEnergyTS = thermalEnergyTS + thermalEnergyLosses;
                                    thermalEnergyGVS = thermalEnergyGVS + thermalEnergyLosses;
                                }
                            }
                        }
                    }

                    // Every result is written with the unit it was computed in together with the
                    // report's measure units; values no branch set are passed as null.
                    SetValue(calcDataRow, "TimeIdleSO", timeidleSO, MeasureUnitTypeEnum.Hour, reportParameters.MeasureUnits);
                    SetValue(calcDataRow, "TimeIdleGVS", timeidleGVS, MeasureUnitTypeEnum.Hour, reportParameters.MeasureUnits);

                    SetValue(calcDataRow, "ThermalEnergyLosses", thermalEnergyLosses, MeasureUnitTypeEnum.GigaCalorie, reportParameters.MeasureUnits);
                    SetValue(calcDataRow, "ThermalEnergyLossesTS", thermalEnergyLossesTS, MeasureUnitTypeEnum.GigaCalorie, reportParameters.MeasureUnits);
                    SetValue(calcDataRow, "ThermalEnergyLossesSO", thermalEnergyLossesSO, MeasureUnitTypeEnum.GigaCalorie, reportParameters.MeasureUnits);
                    SetValue(calcDataRow, "ThermalEnergyLossesGVS", thermalEnergyLossesGVS, MeasureUnitTypeEnum.GigaCalorie, reportParameters.MeasureUnits);

                    SetValue(calcDataRow, "ThermalEnergyTS", thermalEnergyTS, MeasureUnitTypeEnum.GigaCalorie, reportParameters.MeasureUnits);
                    SetValue(calcDataRow, "ThermalEnergySO", thermalEnergySO, MeasureUnitTypeEnum.GigaCalorie, reportParameters.MeasureUnits);
                    SetValue(calcDataRow, "ThermalEnergyGVS", thermalEnergyGVS, MeasureUnitTypeEnum.GigaCalorie, reportParameters.MeasureUnits);

                    SetValue(calcDataRow, "WeightTS", weightTS, MeasureUnitTypeEnum.Ton, reportParameters.MeasureUnits);
                    SetValue(calcDataRow, "WeightSO", weightSO, MeasureUnitTypeEnum.Ton, reportParameters.MeasureUnits);
                    SetValue(calcDataRow, "WeightGVS", weightGVS, MeasureUnitTypeEnum.Ton, reportParameters.MeasureUnits);

                    SetValue(calcDataRow, "VolumeTS", volumeTS, MeasureUnitTypeEnum.MeterCubic, reportParameters.MeasureUnits);
                    SetValue(calcDataRow, "VolumeSO", volumeSO, MeasureUnitTypeEnum.MeterCubic, reportParameters.MeasureUnits);
                    SetValue(calcDataRow, "VolumeGVS", volumeGVS, MeasureUnitTypeEnum.MeterCubic, reportParameters.MeasureUnits);

                    SetValue(calcDataRow, "ThermalEnergyCorrectionTS", thermalEnergyCorrectionTS, MeasureUnitTypeEnum.GigaCalorie, reportParameters.MeasureUnits);
                    SetValue(calcDataRow, "ThermalEnergyCorrectionSO", thermalEnergyCorrectionSO, MeasureUnitTypeEnum.GigaCalorie, reportParameters.MeasureUnits);
                    SetValue(calcDataRow, "ThermalEnergyCorrectionGVS", thermalEnergyCorrectionGVS, MeasureUnitTypeEnum.GigaCalorie, reportParameters.MeasureUnits);

                    SetValue(calcDataRow, "WeightCorrectionTS", weightCorrectionTS, MeasureUnitTypeEnum.Ton, reportParameters.MeasureUnits);
                    SetValue(calcDataRow, "WeightCorrectionSO", weightCorrectionSO, MeasureUnitTypeEnum.Ton, reportParameters.MeasureUnits);
                    SetValue(calcDataRow, "WeightCorrectionGVS", weightCorrectionGVS, MeasureUnitTypeEnum.Ton, reportParameters.MeasureUnits);

                    SetValue(calcDataRow, "VolumeCorrectionTS", volumeCorrectionTS, MeasureUnitTypeEnum.MeterCubic, reportParameters.MeasureUnits);
                    SetValue(calcDataRow, "VolumeCorrectionSO", volumeCorrectionSO, MeasureUnitTypeEnum.MeterCubic, reportParameters.MeasureUnits);
                    SetValue(calcDataRow, "VolumeCorrectionGVS", volumeCorrectionGVS, MeasureUnitTypeEnum.MeterCubic, reportParameters.MeasureUnits);

                    SetValue(calcDataRow, "ThermalEnergyAvgToPeriodSO", thermalEnergyAvgToPeriodSO, MeasureUnitTypeEnum.GigaCalorie, reportParameters.MeasureUnits);
                    SetValue(calcDataRow, "ThermalEnergyAvgToPeriodGVS", thermalEnergyAvgToPeriodGVS, MeasureUnitTypeEnum.GigaCalorie, reportParameters.MeasureUnits);
                    SetValue(calcDataRow, "WeightAvgToPeriodGVS", weightAvgToPeriodGVS, MeasureUnitTypeEnum.Ton, reportParameters.MeasureUnits);
                    SetValue(calcDataRow, "VolumeAvgToPeriodGVS", volumeAvgToPeriodGVS, MeasureUnitTypeEnum.MeterCubic, reportParameters.MeasureUnits);

                    SetValue(calcDataRow, "ThermalEnergyContractSO", thermalEnergyContractSO, MeasureUnitTypeEnum.GigaCalorie, reportParameters.MeasureUnits);
                    SetValue(calcDataRow, "ThermalEnergyContractGVS", thermalEnergyContractGVS, MeasureUnitTypeEnum.GigaCalorie, reportParameters.MeasureUnits);
                    SetValue(calcDataRow, "VolumeContractGVS", volumeContractGVS, MeasureUnitTypeEnum.MeterCubic, reportParameters.MeasureUnits);

                    // Temperatures are written with no unit conversion.
                    SetValue(calcDataRow, "TemperatureOutside", temperatureOutside, null, null);
                    SetValue(calcDataRow, "TemperatureOutsideForTimeWork", temperatureOutsideForTimeWork, null, null);
                    SetValue(calcDataRow, "TemperatureOutsideForTimeIdle", temperatureOutsideForTimeIdle, null, null);
                }
                // The Calc row is added once here whether or not the heat block ran.
                ds.Calc.Rows.Add(calcDataRow);

                // The second calculation runs only when the data set allows it, the system type
                // has heat and the archive is daily with 28 to 31 rows, a count matching one
                // calendar month of daily records.
                if (ds.AllowCalcAlritro
                      && schemeSystemType != null && SchemeHelper.IsHaveHeat(schemeSystemType.Value) && tableInfoBag.UsedSpan == ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Day]
                          && ds.Archive.Rows.Count >= 28 && ds.Archive.Rows.Count <= 31)
                {
                    var calc = new CalcAlritro.CalcIrcutsk
                    {
                        scheme = scheme
                    };
                    // The settings loaded for the Calc step are reused; they are loaded here only
                    // when that step did not run.
                    calc.ReportCalcInfo = calcInfo == null ? ReportCalcInfo.LoadFromDb(ms, null) : calcInfo;

                    // Contract powers come from Settings in gigacalories per hour, converted with
                    // the report's measure units.
                    calc.ThermalPowerSO = GetValue(ds.Settings.Rows[0], "Scheme_ContractThermalPowerSO", MeasureUnitTypeEnum.GigaCaloriePerHour, reportParameters.MeasureUnits);
                    calc.ThermalPowerGVS = GetValue(ds.Settings.Rows[0], "Scheme_ContractThermalPowerGVS", MeasureUnitTypeEnum.GigaCaloriePerHour, reportParameters.MeasureUnits);

                    // Density and the hot- and cold-water temperatures come from the
                    // CustomProperty table, which must already hold a row.
                    calc.Density = GetValue(ds.CustomProperty.Rows[0], "Scheme_Density", null, null);

                    calc.thws = GetValue(ds.CustomProperty.Rows[0], "Scheme_TemperatureGVS", null, null);
                    calc.tcw = GetValue(ds.CustomProperty.Rows[0], "Scheme_TemperatureColdWater", null, null);

                    calc.tvn = GetValue(ds.Settings.Rows[0], "Scheme_TemperatureInside", null, null);

                    // The outside-temperature cut-off is only set when the measure scheme has a
                    // temperature graph; otherwise it keeps its default.
                    if (ms.TemperatureGraphId != null)
                    {
                        calc.tnvCut = TemperatureGraph.GetTnvCut(ms.TemperatureGraphId);
                    }

                    // One calculation row is built for each archive row, in archive order.
                    foreach (DataRow dataRow in ds.Archive.Rows)
                    {
                        var row = new CalcAlritro.CalcIrcutskRow
                        {
                            Time = dataRow.Field<DateTime>(ReportHelper.TimeFieldName),
                            tnv = GetValue(dataRow, ReportHelper.TemperatureOutsideFieldName, MeasureUnitTypeEnum.Celsius, reportParameters.MeasureUnits),
                            //энергии
                            Qts = GetValue(dataRow, scheme, CommonParamEnum.ThermalEnergyConsumedTS, null, MeasureUnitTypeEnum.GigaCalorie, reportParameters.MeasureUnits, false),
                            Qso = GetValue(dataRow, scheme, CommonParamEnum.ThermalEnergyConsumedSO, null, MeasureUnitTypeEnum.GigaCalorie, reportParameters.MeasureUnits, false),
                            Qgvs = GetValue(dataRow, scheme, CommonParamEnum.ThermalEnergyConsumedGVS, null, MeasureUnitTypeEnum.GigaCalorie, reportParameters.MeasureUnits, false),
                            //массы
                            Mts = GetValue(dataRow, scheme, CommonParamEnum.WeightConsumedTS, null, MeasureUnitTypeEnum.Ton, reportParameters.MeasureUnits, false),
                            Mso = GetValue(dataRow, scheme, CommonParamEnum.WeightConsumedSO, null, MeasureUnitTypeEnum.Ton, reportParameters.MeasureUnits, false),
                            Mgvs = GetValue(dataRow, scheme, CommonParamEnum.WeightConsumedGVS, null, MeasureUnitTypeEnum.Ton, reportParameters.MeasureUnits, false),
                            //массы каналов
                            M1 = GetValue(dataRow, scheme, CommonParamEnum.Weight, new SchemeChannelKey(SchemeChannelTypeEnum.SO_in), MeasureUnitTypeEnum.Ton, reportParameters.MeasureUnits, false),
                            M2 = GetValue(dataRow, scheme, CommonParamEnum.Weight, new SchemeChannelKey(SchemeChannelTypeEnum.SO_out), MeasureUnitTypeEnum.Ton, reportParameters.MeasureUnits, false),
                            M3 = GetValue(dataRow, scheme, CommonParamEnum.Weight, new SchemeChannelKey(SchemeChannelTypeEnum.GVS_in), MeasureUnitTypeEnum.Ton, reportParameters.MeasureUnits, false),
                            M4 = GetValue(dataRow, scheme, CommonParamEnum.Weight, new SchemeChannelKey(SchemeChannelTypeEnum.GVS_out), MeasureUnitTypeEnum.Ton, reportParameters.MeasureUnits, false),
                            //суммарное время парамаметров
                            Tts = GetValue(dataRow, scheme, CommonParamEnum.TimeWork, null, MeasureUnitTypeEnum.Hour, reportParameters.MeasureUnits, false),
                            Tso = GetValue(dataRow, scheme, CommonParamEnum.TimeWorkSO, null, MeasureUnitTypeEnum.Hour, reportParameters.MeasureUnits, false),
                            Tgvs = GetValue(dataRow, scheme, CommonParamEnum.TimeWorkGVS, null, MeasureUnitTypeEnum.Hour, reportParameters.MeasureUnits, false)
                        };

                        // The on/off, CAA and season columns are optional, so each is read only
                        // when the archive table has it, and a null value leaves the row's
                        // default.
                        if (dataRow.Table.Columns.Contains("OnOffRecords"))
                        {
                            MeasureSchemeOnOffRecordCollection records = dataRow.Field<MeasureSchemeOnOffRecordCollection>("OnOffRecords");
                            // The row keeps the largest on/off kind from its records.
                            if (records != null) row.OnOffKind = records.GetMaxOnOffKind();
                        }
                        if (dataRow.Table.Columns.Contains("CAARecords"))
                        {
                            //датчик неисправен (подмена данных)
                            MeasureSchemeCommercialApprovalAbsenceRecordCollection caaRecords = dataRow.Field<MeasureSchemeCommercialApprovalAbsenceRecordCollection>("CAARecords");
                            // A CAA result marks the day's sensor as unserviceable, meaning its
                            // data was substituted.
                            if (caaRecords != null) row.IsUnserviceability = caaRecords.Result;
                        }

                        if (dataRow.Table.Columns.Contains(ReportHelper.SeasonIdFieldName))
                        {
                            int? seasonId = dataRow.Field<int?>(ReportHelper.SeasonIdFieldName);
                            // The stored season id is cast directly to SeasonTypeEnum.
                            if (seasonId != null) row.SeasonType = (SeasonTypeEnum)seasonId;
                        }

                        calc.Rows.Add(row);
                    }

                    // Calc runs once after all rows are added; the status, note, times and
                    // corrected sums read below are its outputs.
                    calc.Calc();

                    // calcDataRow now holds a row of CalcAlritro; the Calc row was already added
                    // above, so reusing the variable has no effect on it.
                    calcDataRow = ds.CalcAlritro.NewRow();
                    // The status is written both as its integer value and as its description text.
                    SetValue(calcDataRow, "StatusId", (int)calc.calcHeatStatus, null, null);
                    SetValue(calcDataRow, "StatusText", calc.calcHeatStatus.GetDescription(), null, null);
                    SetValue(calcDataRow, "Note", calc.Note, null, null);
                    // Period, measured working time and error time are written in hours; Twork
                    // takes the calculation's measured time.
                    SetValue(calcDataRow, "Tperiod", calc.Tperiod, MeasureUnitTypeEnum.Hour, reportParameters.MeasureUnits);
                    SetValue(calcDataRow, "Twork", calc.Tmeas, MeasureUnitTypeEnum.Hour, reportParameters.MeasureUnits);
                    SetValue(calcDataRow, "Terr", calc.Terr, MeasureUnitTypeEnum.Hour, reportParameters.MeasureUnits);
                    // Final, measured and correction energy follow in gigacalories, then mass and
                    // volume with their corrections.
                    SetValue(calcDataRow, "Q", calc.Qp, MeasureUnitTypeEnum.GigaCalorie, reportParameters.MeasureUnits);
                    SetValue(calcDataRow, "Qmeas", calc.Qmeas, MeasureUnitTypeEnum.GigaCalorie, reportParameters.MeasureUnits);
                    SetValue(calcDataRow, "Qcorr", calc.Qcorr, MeasureUnitTypeEnum.GigaCalorie, reportParameters.MeasureUnits);
                    SetValue(calcDataRow, "M", calc.Mp, MeasureUnitTypeEnum.Ton, reportParameters.MeasureUnits);
                    SetValue(calcDataRow, "Mcorr", calc.Mcorr, MeasureUnitTypeEnum.Ton, reportParameters.MeasureUnits);
                    SetValue(calcDataRow, "V", calc.Vp, MeasureUnitTypeEnum.MeterCubic, reportParameters.MeasureUnits);
                    SetValue(calcDataRow, "Vcorr", calc.Vcorr, MeasureUnitTypeEnum.MeterCubic, reportParameters.MeasureUnits);

                    // Only this path adds a CalcAlritro row, so that table stays empty when the
                    // conditions above fail.
                    ds.CalcAlritro.Rows.Add(calcDataRow);
                }
            }
            // Success is returned once the archive step either finished or was skipped because the
            // table had no fields.
            return true;
        }

    }
}
