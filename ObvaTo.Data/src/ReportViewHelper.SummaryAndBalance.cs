/*
 * Builds the data for summary, balance and equipment-group reports by running the per-scheme
 * parameter-sheet fill for each measure scheme of the report object and merging the per-scheme
 * results into shared tables. FillReportDataSummaryOrBalance is the common pass: it gives each
 * scheme a zero-based "Index" and adds one row per filled scheme to every archive table.
 * FillReportDataSummary then sums each archive table into one total row, and FillReportDataBalance
 * sums per subgroup bit and, when Alritro calculation is on, derives leak values.
 * FillReportDataEquipGroup fills each child data set and merges their archive timestamps into one
 * timeline.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    /// <summary>
    /// Хэлпер для получения данных для представления отчета.
    /// </summary>
    public static partial class ReportViewHelper
    {
        /// <summary>
        /// Matches the equipment type code against a fixed set of codes as they stand; any code
        /// outside the set gives false.
        /// </summary>
        public static bool IsAlritroEquipMts(DbEquip equip)
        {
            // A missing equipment counts as not matching instead of throwing.
            if (equip == null) return false;
            switch (equip.EquipTypeId.Code)
            {
                case 50:
                case 61:
                case 72:
                case 73:
                case 77:
                case 78:
                case 91:
                case 109:
                case 121:
                case 163:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Shared first pass for summary and balance reports. Returns false, before touching any
        /// table, when the report item has no system type or the report object yields no measure
        /// schemes. Otherwise it returns true, even if no scheme produced rows. Callers stop on
        /// false and skip their own aggregation.
        /// </summary>
        private static bool FillReportDataSummaryOrBalance(bool allowReportObjectData, ReportDataSet dataSet, VspDataSessionBase session, IReportInfo reportInfo, ReportParameters reportParameters, HashSet<VspBinding> usedVspBinding)
        {
            // The data set must derive from ReportDataSetSummaryBase; the direct cast throws
            // otherwise.
            var reportDataSet = (ReportDataSetSummaryBase)dataSet;

            // With no system type on the report item there is nothing to fill.
            if (VspCommonHelper.IsNullOrDefaultValue(reportInfo.ReportItem.SystemType)) return false;
            var systemType = reportInfo.ReportItem.SystemType.Value;
            var channels = reportInfo.ReportItem.Channels;
            // The data source is passed into every per-scheme table settings object built in the
            // loop below.
            var dataScoure = reportInfo.DataSource;

            DbBalanceGroup balanceGroup = null;
            Dictionary<DbMeasureScheme, BalanceSubGroupEnum> dict1;
            // A balance group supplies each scheme together with its subgroup; any other report
            // object gets BalanceSubGroupEnum.None for every scheme.
            if (reportParameters.ReportObject.Object is DbBalanceGroup)
            {
                balanceGroup = (DbBalanceGroup)reportParameters.ReportObject.Object;
                dict1 = BalanceGroupHelper.CollectMeasureSchemesDictOfBalanceGroup(balanceGroup);
            }
            else
            {
                // ToDictionary throws ArgumentException if two returned schemes compare equal.
                dict1 = reportParameters.ReportObject.GetMeasureSchemes().ToDictionary(c => c, c => BalanceSubGroupEnum.None);
            }
            // A null or empty scheme map means there is no report to build.
            if (dict1 == null || dict1.Count == 0) return false;
            // The report record and system period properties are loaded once and reused for every
            // scheme.
            var reportDb = ReportHelper.FindReportBase(session.SessionSpDef);
            var systemPropertiesReportPeriod = SystemPropertiesReportPeriod.FromDb(session.SessionSpDef);
            // This is the caller's period; each scheme's own validity interval must overlap it for
            // the scheme to be filled with data.
            var periodTimeRange = new TimeRange(reportParameters.PeriodTimeStart, reportParameters.PeriodTimeEnd);

            ErrorEnum checkSysDates;
            {
                DataRow _settings_first_row;
                // Only the first settings row receives the common name; an empty settings table is
                // left untouched.
                if ((_settings_first_row = reportDataSet.Settings.Rows.Cast<DataRow>().FirstOrDefault()) != null)
                {
                    if (balanceGroup != null)
                    {
                        // A balance group's name always wins; otherwise the report object's name
                        // is written only when it is not blank, so an existing value survives.
                        _settings_first_row["Common_Name"] = balanceGroup.Name;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(reportParameters.ReportObject.Name))
                            _settings_first_row["Common_Name"] = reportParameters.ReportObject.Name;
                    }
                }
                // The position of each table in this list is what pairs it with the per-scheme
                // source table at the same position below, with Archive first.
                var reportTables = new List<System.Data.DataTable> {
                    reportDataSet.Archive, reportDataSet.ArchiveStart, reportDataSet.ArchiveEnd, reportDataSet.ArchiveDiff, reportDataSet.ArchiveSettings, reportDataSet.ArchiveSensor, reportDataSet.ArchiveCustomProperty, reportDataSet.ArchiveCalc
                };
                // Added last and only when enabled, so the position stays aligned with the
                // per-scheme list built inside the loop.
                if (reportDataSet.AllowCalcAlritro)
                    reportTables.Add(reportDataSet.ArchiveCalcAlritro);
                // BeginLoadData turns off notifications, index maintenance and constraints while
                // rows are appended; the matching EndLoadData runs after the loop.
                reportTables.ForEach(it => it.BeginLoadData());
                // Starts at -1 and is incremented before any skip, so the first scheme gets Index
                // 0 and a skipped scheme still uses up its number. Example: with schemes A, B, C
                // sorted by name, if B's scheme file does not load, the rows carry Index 0 and 2.
                int loop = -1;
                // Ordering by full name keeps each scheme's Index stable for the same set of
                // schemes.
                foreach (var it0 in dict1.OrderBy(c => c.Key.FullName))
                {
                    loop++;
                    // A scheme whose stored scheme file yields no SchemeInfo is skipped with no
                    // rows at all.
                    var schemeInfo = SchemeInfo.Load(FileStore.FromDatabase(it0.Key.SchemeId));
                    if (schemeInfo == null) continue;
                    var reportSummaryItemInfo = new ReportItemInfo(null, schemeInfo);
                    // Each scheme is processed as a single-item parameter sheet for a measure
                    // scheme object.
                    var reportTableInfoSettings = new ReportTableInfoSettings(ReportTypeEnum.ParametersSheet, ReportObjectTypeEnum.MeasureScheme, dataScoure, new[] { reportSummaryItemInfo });
                    var reportTableInfo = new ReportTableInfo(reportTableInfoSettings);
                    var reportObject = ReportObject.FromDb(it0.Key);

                    // The bag pairs the base report with this scheme's table info; its Landscape
                    // and table settings feed the cloned parameters.
                    var reportBag = new ReportObjectBag(new ReportBag(reportDb, reportTableInfo), reportObject);

                    // Per-scheme values are written to a clone, while the original
                    // reportParameters keeps the caller's period, which the contract calculation
                    // below reads.
                    var _reportParameters = (ReportParameters)reportParameters.Clone();
                    _reportParameters.DbReportId = reportDb.Id;
                    // Landscape is used unless the bag says false.
                    _reportParameters.Landscape = reportBag.ReportBag.Landscape != false;
                    _reportParameters.ReportTableInfo = reportBag.ReportBag.ReportTable;
                    _reportParameters.ReportObject = reportBag.ReportObject;

                    // The period is recomputed from the per-scheme parameters and the system
                    // period properties, so it can differ from the caller's period.
                    var periodData = ReportPeriodData.FromReportParameters(_reportParameters, systemPropertiesReportPeriod);
                    _reportParameters.PeriodTimeStart = periodData.TimeStart;
                    _reportParameters.PeriodTimeEnd = periodData.TimeEnd;

                    // The check result is the last condition for allowFilling on the next line.
                    checkSysDates = CheckOfView(session.SessionSpDef, _reportParameters.ReportObject, _reportParameters.ArchiveType, _reportParameters.ArchiveTableType, _reportParameters.PeriodTimeStart, _reportParameters.PeriodTimeEnd);

                    // Data is read only if the caller allows it, the scheme is not excluded, the
                    // check passed, and the scheme's interval overlaps the caller's period. An
                    // open end counts as DateTime.MaxValue, so a scheme with no end overlaps every
                    // period that ends after its start. FillReportData still runs when this is
                    // false; its result decides whether the scheme gets rows.
                    var allowFilling = allowReportObjectData && !it0.Key.IsExclude && periodTimeRange.IsIntersect(new TimeRange(it0.Key.TimeStart, it0.Key.TimeEnd ?? DateTime.MaxValue)) && checkSysDates == ErrorEnum.Ok;
                    // A parameter-sheet data set is created and initialised separately for each
                    // scheme, then read once and dropped.
                    var reportItemDataSet = (ReportDataSetEquip)ReportHelper.CreateReportDataSet(reportTableInfoSettings);
                    InitReportDataSet(session.SessionSpDef, reportItemDataSet, reportTableInfoSettings);
                    // No binding filter is passed, so the per-scheme fill is not narrowed to
                    // particular fields.
                    if (FillReportData(allowFilling, reportItemDataSet, session, reportTableInfoSettings, _reportParameters, null))
                    {
                        // The order must match reportTables position by position; the leading null
                        // stands for Archive, and CalcAlritro is added only when reportTables also
                        // has ArchiveCalcAlritro.
                        var tables = new List<System.Data.DataTable> { null, reportItemDataSet.Start, reportItemDataSet.End, reportItemDataSet.Diff, reportItemDataSet.Settings, reportItemDataSet.Sensor, reportItemDataSet.CustomProperty, reportItemDataSet.Calc };
                        if (reportDataSet.AllowCalcAlritro)
                            tables.Add(reportItemDataSet.CalcAlritro);

                        // loop1 walks reportTables and the per-scheme list in step; position 0 is
                        // Archive.
                        int loop1 = -1;
                        foreach (var table in reportTables)
                        {
                            loop1++;
                            var row = table.NewRow();
                            // Index ties every row, in every table, back to the same scheme.
                            row["Index"] = loop;
                            // The Archive row carries the name and the subgroup as an int, then
                            // the first Sum row and the first Avg row are copied in, Sum before
                            // Avg.
                            if (loop1 == 0)
                            {
                                row[ReportHelper.FieldOfName] = it0.Key.FullName;
                                row[ReportHelper.FieldOfSubGroup] = (int)it0.Value;
                                var _sum_row = reportItemDataSet.Sum.FirstRow();
                                if (_sum_row != null)
                                    _sum_row.CopyTo(row);
                                var _avg_row = reportItemDataSet.Avg.FirstRow();
                                if (_avg_row != null)
                                    _avg_row.CopyTo(row);
                            }
                            else
                            {
                                // The other tables take the first row of the per-scheme table at
                                // the same position; a missing or empty source leaves only Index
                                // set.
                                var src = tables[loop1];
                                if (src != null)
                                {
                                    var _row = src.FirstRow();
                                    if (_row != null)
                                        _row.CopyTo(row);
                                }
                            }
                            // A row is added even when nothing was copied, so every table gets
                            // exactly one row per filled scheme.
                            table.Rows.Add(row);
                        }
                        // The sensor list takes every per-scheme row, not only the first, and each
                        // gets the scheme's Index.
                        foreach (DataRow _row in reportItemDataSet.SensorList.Rows)
                        {
                            var row = reportDataSet.ArchiveSensorList.NewRow();
                            row["Index"] = loop;
                            _row.CopyTo(row);
                            reportDataSet.ArchiveSensorList.Rows.Add(row);
                        }
                        if (reportDataSet.AllowCalcAlritro)
                        {
                            // Contract values are only produced for a balance data set with
                            // Alritro calculation on.
                            if (reportDataSet is ReportDataSetBalance)
                            {
                                var _row = ((ReportDataSetBalance)reportDataSet).ContractValues.NewRow();
                                double thermalEnergyCons = 0;
                                double heatFlowCons = 0;
                                double weightCons = 0;
                                double volumeCons = 0;

                                // Hours in the caller's whole period, not the recomputed
                                // per-scheme one; a 30-day period gives 720.
                                var dT = (reportParameters.PeriodTimeEnd - reportParameters.PeriodTimeStart).TotalHours;
                                // outTemp is the outside temperature's calculated value and
                                // outTempAvg is its average over the period; both stay 0 when the
                                // scheme has no outside temperature, no calculated value, or no
                                // stored values.
                                var outTemp = 0d;
                                var outTempAvg = 0d;
                                var measureScheme = it0.Key;
                                var customPropertyDict = new Dictionary<string, object>();
                                var temperatureOutside = measureScheme.TemperatureOutsideId;
                                if (temperatureOutside != null)
                                {
                                    if (temperatureOutside.CalculateValue != null)
                                        outTemp = temperatureOutside.CalculateValue.Value;
                                }
                                if (temperatureOutside != null)
                                {
                                    //Средняя температура за период
                                    if (temperatureOutside.CalculateValue != null)
                                    {
                                        TemperatureOutside tempOut = null;
                                        // Stored outside temperatures are loaded for the caller's
                                        // period.
                                        tempOut = TemperatureOutside.FromDb(measureScheme.TemperatureOutsideId, reportParameters.PeriodTimeStart, reportParameters.PeriodTimeEnd);
                                        if (tempOut != null && tempOut.Values.Count > 0)
                                        {
                                            var tempOutArr = tempOut.Values.Select(c => c.Tnv).ToList();
                                            outTempAvg = tempOut.Average();
                                        }
                                    }
                                }
                                // Each scheme custom property is keyed as "Scheme_" plus its code;
                                // Dictionary.Add throws if two properties share a code.
                                foreach (var item in session.SessionSpDef.Query<DbMeasureSchemeCustomProperty>().Where(it => it.MeasureSchemeId == measureScheme))
                                {
                                    var columnName = "Scheme_" + item.CustomPropertyId.Code;
                                    customPropertyDict.Add(columnName, CustomPropertyHelper.GetValue(item));
                                }
                                var custProperty = MeasureSchemePropertiesContract.FromDb(session.SessionSpDef, measureScheme);
                                // Contract values are computed only when both temperature
                                // properties exist, both thermal powers are present and both
                                // temperatures are non-null; otherwise all four stay 0 and the row
                                // is still added. The stored values must be boxed doubles or null
                                // for the casts below.
                                if ((customPropertyDict.ContainsKey("Scheme_TemperatureGVS") && customPropertyDict.ContainsKey("Scheme_TemperatureColdWater")))
                                {
                                    var headTemp = (double?)customPropertyDict["Scheme_TemperatureGVS"];
                                    var coldWaterTemp = (double?)customPropertyDict["Scheme_TemperatureColdWater"];
                                    // Worked example: ThermalPowerGVS 0.24 and dT 720 give
                                    // heatFlowCons 0.24 / 2.4 * 720 = 72; with temperatures 60 and
                                    // 5, volumeCons = 72 / 55 * 1000 ≈ 1309.1 and weightCons ≈
                                    // 1309.1 / 0.98 ≈ 1335.8. ThermalPowerSO 0.5 with outTempAvg
                                    // -5 and outTemp -25 gives 0.5 * 720 * 25 / 45 = 200.
                                    if (custProperty.ThermalPowerSO != null)
                                    {
                                        //Гкал                                                                     
                                        if (custProperty.ThermalPowerGVS != null && headTemp != null && coldWaterTemp != null)
                                        {
                                            //Гкал
                                            heatFlowCons = custProperty.ThermalPowerGVS.Value / 2.4 * dT;
                                            //м3
                                            volumeCons = heatFlowCons / (headTemp.Value - coldWaterTemp.Value) * 1000;
                                            //Расчетный
                                            weightCons = volumeCons / 0.98;
                                            //Гкал
                                            thermalEnergyCons = (custProperty.ThermalPowerSO.Value) * (dT) * ((20 - (outTempAvg))) / ((20 - outTemp));
                                        }
                                    }
                                }                                
                                // Name and subgroup are stored so FillReportDataBalance can later
                                // sum these rows by subgroup bit.
                                _row[ReportHelper.FieldOfName] = it0.Key.FullName;
                                _row[ReportHelper.FieldOfSubGroup] = (int)it0.Value;
                                //договорные значения
                                _row["Qhcontr"] = thermalEnergyCons;
                                _row["Qhwscontr"] = heatFlowCons;
                                _row["Mhwscontr"] = volumeCons;
                                _row["Vhwscontr"] = weightCons;
                                ((ReportDataSetBalance)reportDataSet).ContractValues.Rows.Add(_row);
                            }
                        }
                    }
                }
                reportTables.ForEach(it => it.EndLoadData());
            }

            return true;
        }

        /// <summary>
        /// Runs the shared pass, then builds one summed row for subgroup 1 and one for subgroup 2
        /// from Archive, ArchiveCalc and, when enabled, ArchiveCalcAlritro. With Alritro
        /// calculation on, it also sums the contract values by subgroup and adds one leak row.
        /// Returns false only when the shared pass does.
        /// </summary>
        internal static bool FillReportDataBalance(bool allowReportObjectData, ReportDataSet dataSet, VspDataSessionBase session, IReportInfo reportInfo, ReportParameters reportParameters, HashSet<VspBinding> usedVspBinding)
        {
            //ReportDataSetBalance
            if (!FillReportDataSummaryOrBalance(allowReportObjectData, dataSet, session, reportInfo, reportParameters, usedVspBinding)) return false;
            // The data set must be a ReportDataSetBalance; the direct cast throws otherwise.
            var reportDataSet = (ReportDataSetBalance)dataSet;

            DataRow dr;
            System.Data.DataTable table;

            //Таблицы отчета по подгруппам SubGroupSum
            var thermalEnergyConsTSs = new double[2];
            // Index 0 holds subgroup 1 and index 1 holds subgroup 2; these totals are filled only
            // from Archive and only when Alritro calculation is on.
            var weightConsTSs = new double[2];
            var thermalEnergyConsGVSs = new double[2];

            // Position n in both subgroup lists is filled from position n in reportTablesCalc, so
            // the Alritro tables are added to all three lists or to none.
            var subGroupSum1 = new List<System.Data.DataTable> { reportDataSet.SubGroupSum1, reportDataSet.SubGroupSumCalc1 };
            var subGroupSum2 = new List<System.Data.DataTable> { reportDataSet.SubGroupSum2, reportDataSet.SubGroupSumCalc2 };
            var reportTablesCalc = new List<System.Data.DataTable> { reportDataSet.Archive, reportDataSet.ArchiveCalc };
            if (reportDataSet.AllowCalcAlritro)
            {
                subGroupSum1.Add(reportDataSet.SubGroupSumCalcAlritro1);
                subGroupSum2.Add(reportDataSet.SubGroupSumCalcAlritro2);
                reportTablesCalc.Add(reportDataSet.ArchiveCalcAlritro);
            }
            // Schemes are picked by subgroup bit from Archive rows, and their Index values select
            // the matching rows in the other tables. A subgroup value of 3 puts a scheme in both
            // sets; a value with neither bit set puts it in none.
            var indexes1 = reportDataSet.Archive.Rows
                .Cast<DataRow>()
                .Where(c => (c.Field<int>(ReportHelper.FieldOfSubGroup) & 1) == 1)
                .Select(it => it.Field<int>("Index")).ToHashSet();
            var indexes2 = reportDataSet.Archive.Rows
                .Cast<DataRow>()
                .Where(c => (c.Field<int>(ReportHelper.FieldOfSubGroup) & 2) == 2)
                .Select(it => it.Field<int>("Index")).ToHashSet();
            // Outer loop over source tables, inner loop over the two subgroups: each source table
            // yields one row in each subgroup table.
            for (int loop = 0; loop < reportTablesCalc.Count; loop++)
            {
                for (int loop1 = 1; loop1 <= 2; loop1++)
                {
                    // Position loop in subGroupSum1/2 must match position loop in
                    // reportTablesCalc, including the optional Alritro table.
                    table = (loop1 == 1 ? subGroupSum1 : subGroupSum2)[loop];
                    var indexes = loop1 == 1 ? indexes1 : indexes2;
                    dr = table.NewRow();
                    foreach (DataColumn column in table.Columns)
                    {
                        // Id and SubGroup are left at their defaults in the total row.
                        if (column.ColumnName == "Id") continue;
                        if (column.ColumnName == ReportHelper.FieldOfSubGroup) continue;
                        object val = DBNull.Value;
                        // Columns are matched by name; a target column missing from the source
                        // stays DBNull.
                        var sourceColumn = reportTablesCalc[loop].Columns[column.ColumnName];
                        if (sourceColumn != null)
                        {
                            // Only cells holding a double are summed; DBNull and other types are
                            // ignored. Example: 10.0, DBNull and 5.0 give 15.0, and a column with
                            // no double at all stays DBNull.
                            var rows = reportTablesCalc[loop].Rows.Cast<DataRow>().Where(it => indexes.Contains(it.Field<int>("Index"))).Select(it => it[sourceColumn]);
                            if (rows.OfType<double>().Any()) val = rows.OfType<double>().Sum();
                        }
                        dr[column] = val;
                        if (reportDataSet.AllowCalcAlritro)
                        {
                            // Only Archive totals (position 0) feed the leak calculation.
                            if (loop == 0)
                            {
                                if (column.ColumnName == "Scheme_ThermalEnergyConsumedTS")
                                    thermalEnergyConsTSs[loop1 - 1] = val != DBNull.Value ? (double)val : 0;
                                if (column.ColumnName == "Scheme_WeightConsumedTS")
                                    weightConsTSs[loop1 - 1] = val != DBNull.Value ? (double)val : 0;
                                if (column.ColumnName == "Scheme_ThermalEnergyConsumedGVS")
                                    thermalEnergyConsGVSs[loop1 - 1] = val != DBNull.Value ? (double)val : 0;
                            }
                        }
                    }
                    table.Rows.Add(dr);
                }
            }

            #region Расчет темплемента небаланса

            // Leak values are produced only when Alritro calculation is on, which is also when the
            // shared pass added contract rows.
            if (reportDataSet.AllowCalcAlritro)
            {
                double thermalEnergyCons = 0;
                double heatFlowCons = 0;
                double weightCons = 0;

                var weightCons1 = new double[2];
                var heatFlowCons1 = new double[2];
                var thermalEnergyCons1 = new double[2];

                // loop1 and subGroupSum take the same values 1 and 2, used both as a bit mask and,
                // minus one, as the array index.
                for (int loop1 = 1; loop1 <= 2; loop1++)
                {
                    // ContractValues is both the column list and the data source here; no row is
                    // added to it, and the sums go only into the arrays.
                    table = reportDataSet.ContractValues;
                    var subGroupSum = loop1 == 1 ? 1 : 2;
                    foreach (DataColumn column in table.Columns)
                    {
                        if (column.ColumnName == ReportHelper.FieldOfName) continue;
                        if (column.ColumnName == ReportHelper.FieldOfSubGroup) continue;
                        object val = DBNull.Value;
                        var sourceColumn = reportDataSet.ContractValues.Columns[column.ColumnName];
                        if (sourceColumn != null)
                        {
                            // Rows are chosen by subgroup bit, so a row with subgroup 3 counts in
                            // both totals.
                            var rows = reportDataSet.ContractValues.Rows.Cast<DataRow>().Where(c => (c.Field<int>(ReportHelper.FieldOfSubGroup) & subGroupSum) == subGroupSum).Select(it => it[sourceColumn]);
                            if (rows.OfType<double>().Any())
                                val = rows.OfType<double>().Sum();
                        }
                        if (column.ColumnName == "Qhcontr")
                            thermalEnergyCons1[subGroupSum - 1] = val != DBNull.Value ? (double)val : 0;
                        if (column.ColumnName == "Qhwscontr")
                            heatFlowCons1[subGroupSum - 1] = val != DBNull.Value ? (double)val : 0;
                        if (column.ColumnName == "Mhwscontr")
                            weightCons1[subGroupSum - 1] = val != DBNull.Value ? (double)val : 0;
                    }
                }

                // Each contract difference is subgroup 1 minus subgroup 2.
                thermalEnergyCons = thermalEnergyCons1[0] - thermalEnergyCons1[1];
                heatFlowCons = heatFlowCons1[0] - heatFlowCons1[1];
                weightCons = weightCons1[0] - weightCons1[1];

                if (true)
                {
                    // Example: GVS energy totals 100 and 60 with a weight difference of 10 give
                    // Gleak 30; TS energy 500 and 300, TS weight 50 and 20, and contract
                    // differences 100 and 20 give Qleak 550 - 320 - 120 = 110. One row is added to
                    // LeakValues.
                    var hleak = thermalEnergyConsGVSs[0] - thermalEnergyConsGVSs[1] - (weightCons);
                    var qleak = (thermalEnergyConsTSs[0] + weightConsTSs[0]) - (thermalEnergyConsTSs[1] + weightConsTSs[1]) - (thermalEnergyCons + heatFlowCons);
                    table = reportDataSet.LeakValues;
                    dr = table.NewRow();
                    dr["Gleak"] = hleak;
                    dr["Qleak"] = qleak;
                    table.Rows.Add(dr);
                }
            }
            #endregion
            return true;
        }

        /// <summary>
        /// Заполнение сводки по группе принадлежности
        /// </summary>
        internal static bool FillReportDataSummary(bool allowReportObjectData, ReportDataSet dataSet, VspDataSessionBase session, IReportInfo reportInfo, ReportParameters reportParameters, HashSet<VspBinding> usedVspBinding)
        {
            // If the shared pass fails, no total rows are added.
            if (!FillReportDataSummaryOrBalance(allowReportObjectData, dataSet, session, reportInfo, reportParameters, usedVspBinding)) return false;
            var reportDataSet = (ReportDataSetSummary)dataSet;

            DataRow dr;
            DataTable table;

            // Position n in tables is filled from position n in reportTablesCalc; the Alritro pair
            // is added to both lists or neither.
            var tables = new List<System.Data.DataTable> { reportDataSet.Sum, reportDataSet.SumCalc };
            var reportTablesCalc = new List<System.Data.DataTable> { reportDataSet.Archive, reportDataSet.ArchiveCalc };
            if (reportDataSet.AllowCalcAlritro)
            {
                tables.Add(reportDataSet.SumCalcAlritro);
                reportTablesCalc.Add(reportDataSet.ArchiveCalcAlritro);
            }

            // Starts at -1 and is incremented first, so it indexes reportTablesCalc from 0.
            int loop = -1;
            foreach (var item0 in tables)
            {
                loop++;
                table = item0;
                dr = table.NewRow();
                foreach (DataColumn column in table.Columns)
                {
                    // Id and SubGroup are left at their defaults in the total row.
                    if (column.ColumnName == "Id") continue;
                    if (column.ColumnName == ReportHelper.FieldOfSubGroup) continue;
                    object val = DBNull.Value;
                    var sourceColumn = reportTablesCalc[loop].Columns[column.ColumnName];
                    if (sourceColumn != null)
                    {
                        // Every row is summed with no subgroup filter. Example: three schemes with
                        // 10.0, 20.0 and DBNull give 30.0.
                        var rows = reportTablesCalc[loop].Rows.Cast<DataRow>().Select(it => it[sourceColumn]);
                        if (rows.OfType<double>().Any())
                            val = rows.OfType<double>().Sum();
                    }
                    dr[column] = val;
                }
                // Each total table gets exactly one row.
                table.Rows.Add(dr);
            }
            return true;
        }

        /// <summary>
        /// Fills each child data set of an equipment group from its own scheme, keeps the smallest
        /// archive span among the children that filled, and builds the group archive as a merged,
        /// sorted list of their timestamps. Always returns true.
        /// </summary>
        private static bool FillReportDataEquipGroup(bool allowReportObjectData, ReportDataSet dataSet, VspDataSessionBase session, IReportInfo reportInfo, ReportParameters reportParameters, HashSet<VspBinding> usedVspBinding)
        {
            var reportDataSet = (ReportDataSetEquipGroup)dataSet;

            DataRow firstRow = null;

            var reportDb = ReportHelper.FindReportBase(session.SessionSpDef);
            var systemPropertiesReportPeriod = SystemPropertiesReportPeriod.FromDb(session.SessionSpDef);
            var periodTimeRange = new TimeRange(reportParameters.PeriodTimeStart, reportParameters.PeriodTimeEnd);

            // Stays Empty if no child fills, and the contract time below is then built from Empty.
            ArchiveTimeSpan archiveSpan = ArchiveTimeSpan.Empty;
            var reportObjectArray = reportParameters.ReportObject.GetMeasureSchemes();
            // Report item i is paired with scheme i; items or schemes beyond the shorter count are
            // ignored, and Helper.Childs must have an entry for each i reached.
            for (int i = 0; i < reportInfo.ReportItems.Count && i < reportObjectArray.Length; i++)
            {
                var reportItemInfo = reportInfo.ReportItems[i];
                var reportObjectSource = reportObjectArray[i];
                var reportTableInfoSettings = new ReportTableInfoSettings(ReportTypeEnum.ParametersSheet, ReportObjectTypeEnum.MeasureScheme, reportInfo.DataSource, new[] { reportItemInfo });
                var reportTableInfo = new ReportTableInfo(reportTableInfoSettings);
                var reportObject = ReportObject.FromDb(reportObjectSource);

                var _reportParameters = (ReportParameters)reportParameters.Clone();
                _reportParameters.DbReportId = reportDb.Id;
                _reportParameters.ReportTableInfo = reportTableInfo;
                _reportParameters.ReportObject = reportObject;

                var periodData = ReportPeriodData.FromReportParameters(_reportParameters, systemPropertiesReportPeriod);
                _reportParameters.PeriodTimeStart = periodData.TimeStart;
                _reportParameters.PeriodTimeEnd = periodData.TimeEnd;

                var reportItemDataSet = (ReportDataSetEquip)ReportHelper.CreateReportDataSet(reportTableInfoSettings);
                InitReportDataSet(session.SessionSpDef, reportItemDataSet, reportTableInfoSettings);

                // Bindings are narrowed to child i only when the caller gives a set, and the
                // archive time field is always added to that set.
                HashSet<VspBinding> _usedVspBinding = null;
                if (usedVspBinding != null)
                {
                    _usedVspBinding = reportItemDataSet.Helper.GetVspBindings(reportDataSet.Helper.Childs[i], usedVspBinding);
                    _usedVspBinding.Add(new VspBinding(ReportDataSet.ReportArchiveMember.Name, ReportHelper.TimeFieldName));
                }

                // Data is always requested here, unlike the summary pass.
                if (FillReportData(true, reportItemDataSet, session, reportTableInfoSettings, _reportParameters, _usedVspBinding))
                {
                    // The Empty test makes the first filled child set the span; later children
                    // replace it only when their span compares smaller.
                    if (archiveSpan == ArchiveTimeSpan.Empty || reportItemDataSet.ArchiveSpan < archiveSpan) {
                        archiveSpan = reportItemDataSet.ArchiveSpan;
                    }
                    // Results are copied into child i only on success.
                    reportItemDataSet.Helper.CopyTo(reportDataSet.Helper.Childs[i]);
                }
            }

            var contractTime = TableContractTimeInfo.GetTableContractTime(DateTime.Now, systemPropertiesReportPeriod.ContractTime, TableRowTimeTypeEnum.EndOfInterval, archiveSpan);
            reportDataSet.ArchiveSpan = archiveSpan;

            var archiveDirectory = new Dictionary<ArchiveTimeStamp, bool>();
            foreach (var item0 in reportDataSet.Helper.Childs.Select(it => it.Archive))
            {
                item0.BeginLoadData();
                foreach (DataRow dr in item0.Rows)
                {
                    // Rows lacking a time or an IsEmpty value are skipped and get no TimeStamp.
                    if (!dr.IsNull(ReportHelper.TimeFieldName) && !dr.IsNull("IsEmpty"))
                    {
                        // Every child's time is mapped onto the common span, so rows from children
                        // with different spans land on the same grid and key the same entry.
                        var timeStamp = new ArchiveTimeStamp(archiveSpan, (DateTime)dr[ReportHelper.TimeFieldName]);
                        dr["TimeStamp"] = timeStamp.ToInt();
                        // A timestamp is empty in the merged archive only if it is empty in every
                        // child that has it. Example: child A true and child B false at the same
                        // stamp give false.
                        if (!archiveDirectory.TryGetValue(timeStamp, out var val))
                        {
                            archiveDirectory[timeStamp] = (bool)dr["IsEmpty"];
                        }
                        else
                        {
                            archiveDirectory[timeStamp] = val && (bool)dr["IsEmpty"];
                        }
                    }
                }
                item0.EndLoadData();
            }
            // Unlike the shared pass, the name is written even when blank.
            if ((firstRow = reportDataSet.Settings.Rows.Cast<DataRow>().FirstOrDefault()) != null)
            {
                firstRow["Common_Name"] = reportParameters.ReportObject.Name;
            }

            if (archiveDirectory.Count > 0)
            {
                reportDataSet.Archive.BeginLoadData();
                // Entries are added in ArchiveTimeStamp order, and each time is converted to the
                // contract end time of its interval.
                foreach (var item0 in archiveDirectory.OrderBy(it => it.Key))
                {
                    firstRow = reportDataSet.Archive.NewRow();
                    firstRow["TimeStamp"] = item0.Key.ToInt();
                    firstRow[ReportHelper.TimeFieldName] = contractTime.ArchiveToContractEndTime(item0.Key);
                    firstRow["IsEmpty"] = item0.Value;
                    reportDataSet.Archive.Rows.Add(firstRow);
                }
                reportDataSet.Archive.EndLoadData();
            }

            // Every helper table that exists gets one blank row appended.
            new System.Data.DataTable[] { reportDataSet.Helper.Start, reportDataSet.Helper.End, reportDataSet.Helper.Diff, reportDataSet.Helper.Sum, reportDataSet.Helper.Avg, reportDataSet.Helper.ActiveEvents, reportDataSet.Helper.Calc, reportDataSet.Helper.CalcAlritro, reportDataSet.Helper.CustomProperty, reportDataSet.Helper.Sensor, reportDataSet.Helper.SensorList, reportDataSet.Helper.TemperatureGraph }
            .Where(table => table != null).ForEach(table => table.Rows.Add(table.NewRow()));
            return true;
        }

    }
}
