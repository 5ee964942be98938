/*
 * Builds the data for an equipment or measurement-scheme passport report, filling the tables of a
 * typed passport data set. FillReportDataPassport resolves the equipment, scheme and archive
 * statistics for the report parameters, then hands them to FillPassportData. FillPassportData
 * writes one Settings row with equipment, scheme and contract fields, then one Sensor row, one
 * SensorList row per sensor, one CustomProperty row and the temperature-graph rows. The scheme
 * system type decides which scheme sections are filled: when it is null or default, only equipment
 * data and equipment custom properties are written.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public static partial class ReportViewHelper
    {
        /// <summary>
        /// Writes every passport table from already-resolved data; periodTimeStart and
        /// periodTimeEnd are used only to pick the seasons in force. Settings must already hold the
        /// row that FirstRow returns, because fields are set on it and not added as a new row.
        /// </summary>
        internal static void FillPassportData(IPassportData typedDataSet, VspDataSessionBase session, SchemeSystemTypeEnum? reportSchemeSystemType, ReportPrepareInfoEquip reportPrepareInfo, DateTime periodTimeStart, DateTime periodTimeEnd, Dictionary<MeasureUnitGroupTypeEnum, MeasureUnitInfo> measureUnits)
        {
            DataRow dataRow = VspDataHelper.FirstRow(typedDataSet.Settings);

            DbEquip dbEquip = reportPrepareInfo.DbEquip;
            DbMeasureScheme dbScheme = reportPrepareInfo.DbMeasureScheme;
            SchemeInfo scheme = reportPrepareInfo.Scheme;
            List<MeasureSchemeParamInfo> msParams = reportPrepareInfo.MsParams;
            // Earliest next verification date among the main equipment and every sensor's
            // equipment, collected across both the equipment and sensor sections below.
            DateTime? timeNextChecking = null;

            if (dbEquip != null)
            {
                dataRow["Equip_Id"] = dbEquip.Id;
                dataRow["Equip_Name"] = dbEquip.FullName;
                if (dbEquip.EquipTypeModificationId != null)
                    dataRow["Equip_EquipType"] = dbEquip.EquipTypeId.Name + " (" + dbEquip.EquipTypeModificationId.Name + ")";
                else dataRow["Equip_EquipType"] = dbEquip.EquipTypeId.Name;
                dataRow["Equip_SerialNumber"] = dbEquip.SerialNumber;

                SetValue(dataRow, "Equip_LastChecking", dbEquip.TimeLastChecking);
                SetValue(dataRow, "Equip_NextChecking", dbEquip.TimeNextChecking);

                // The three calls differ only in the code passed to GetCrc; the trailing null goes
                // to SetValue's third parameter, so these values are passed without a measure
                // unit.
                SetValue(dataRow, "Equip_CrcSettings", reportPrepareInfo.EquipTypeInfo.GetCrc(
                    reportPrepareInfo.EquipSettingsInfo, "КС"), null);
                SetValue(dataRow, "Equip_CrcSoftware", reportPrepareInfo.EquipTypeInfo.GetCrc(
                    reportPrepareInfo.EquipSettingsInfo, "КСПО"), null);
                SetValue(dataRow, "Equip_CrcCalibration", reportPrepareInfo.EquipTypeInfo.GetCrc(
                    reportPrepareInfo.EquipSettingsInfo, "КСК"), null);
                SetValue(dataRow, "Equip_SoftwareVersion", reportPrepareInfo.EquipTypeInfo.GetSoftwareVersion(
                    reportPrepareInfo.EquipSettingsInfo), null);

				// Uses the first stored property whose name starts with this prefix; any other
				// text after the prefix is not checked.
				DbEquipProperty equipProperty = session.SessionSpDef
					.Query<DbEquipProperty>()
					.Where(c => dbEquip == c.EquipId && c.Name.StartsWith("LastEquipTimeUtcOffset"))
					.FirstOrDefault();
				// Format "c" is the invariant TimeSpan form such as "05:00:00"; a missing property
				// or unparsable value leaves Equip_TimeSpan unset and does not throw.
				if (equipProperty != null && TimeSpan.TryParseExact(equipProperty.Value,
					"c", System.Globalization.CultureInfo.InvariantCulture, out TimeSpan span))
                {
					TimeSpan systemSpan = session.SessionSpDef.GetSystemTimeUtcSpanOffset();
					// Device offset relative to the server: for example, a device at +05:00 and a
					// system offset of +03:00 give 2, written as hours.
					TimeSpan equipSpan = span - systemSpan;
					SetValue(dataRow, "Equip_TimeSpan", equipSpan.TotalHours, MeasureUnitTypeEnum.Hour, measureUnits);
				}

				// Column names come from the enum names, e.g. Equip_LastDateArchiveDay; an archive
				// type with no statistic leaves its column unset.
				foreach (ArchiveTypeEnum archiveType in new ArchiveTypeEnum[] { ArchiveTypeEnum.Hour, ArchiveTypeEnum.Day, ArchiveTypeEnum.Month })
                {
                    if (reportPrepareInfo.EquipTableStatistic.TryGetValue(archiveType, out PollDataTableStatistic statistic))
					{
						SetValue(dataRow, string.Format("Equip_LastDateArchive{0}", archiveType), statistic.GetLastRowTime());
					}
				}

				// Seeds the earliest next-checking search with the main equipment, so sensor
				// equipment can only move it earlier.
				timeNextChecking = dbEquip.TimeNextChecking;
                EquipPropertiesReportHeader eprh = EquipPropertiesReportHeader.FromDb(session.SessionSpDef, dbEquip);
                // Header fields are copied only when the equipment has header properties loaded;
                // otherwise these columns keep their defaults.
                if (eprh != null && eprh.Properties != null)
                {
                    dataRow["Equip_Consumer"] = eprh.Consumer;
                    dataRow["Equip_Address"] = eprh.Address;
                    dataRow["Equip_Contract"] = eprh.Contract;
                    dataRow["Equip_Gmin"] = eprh.Add1;
                    dataRow["Equip_Gmax"] = eprh.Add2;
                    dataRow["Equip_Tхв"] = eprh.Temperature;
                    dataRow["Equip_Pхв"] = eprh.Pressure;
                }
            }

            SystemPropertiesViewCommon systemProperty = SystemPropertiesViewCommon.FromDb(session.SessionSpDef);
            // The scheme section needs both a scheme and a non-default system type; otherwise the
            // else branch tries to infer an equipment address instead.
            if ((dbScheme != null) && !reportSchemeSystemType.IsNullOrDefaultValue())
            {
                dataRow["Scheme_Id"] = dbScheme.Id;
                dataRow["Scheme_Name"] = dbScheme.FullName;

                string nodeAddress = dbScheme.NodeId.GetFullNameAsAddress(systemProperty.Common.HideNodeNameInAddress);
                // A blank address is skipped so Scheme_Address stays null and Common_Address later
                // falls back to the equipment address.
                if (nodeAddress != null && !nodeAddress.IsNullOrWhiteSpace())
                    dataRow["Scheme_Address"] = nodeAddress;
                if (dbScheme.NodeId.ConsumerId != null)
                    dataRow["Scheme_Consumer"] = dbScheme.NodeId.ConsumerId.Name;

                SetValue(dataRow, "Scheme_NodeTypeId", dbScheme.NodeId.Type);
                SetValue(dataRow, "Scheme_NodeTypeText", ((NodeTypeEnum)dbScheme.NodeId.Type).GetDescription());
                SetValue(dataRow, "Scheme_NodeName", dbScheme.NodeId.Name);

                SetValue(dataRow, "Scheme_SchemeTypeName", dbScheme.SchemeId.Name);

                MeasureSchemePropertiesContract msf = MeasureSchemePropertiesContract.FromDb(session.SessionSpDef, dbScheme);
                SetValue(dataRow, "Scheme_ContractNumber", msf.Number);

                // Contract heat values are written only for system types that carry heat; other
                // types leave these columns empty.
                if (reportSchemeSystemType.Value.IsHaveHeat())
                {
                    SetValue(dataRow, "Scheme_ContractThermalPowerSO", msf.ThermalPowerSO, MeasureUnitTypeEnum.GigaCaloriePerHour, measureUnits);
                    SetValue(dataRow, "Scheme_ContractThermalPowerSV", msf.ThermalPowerSV, MeasureUnitTypeEnum.GigaCaloriePerHour, measureUnits);
                    SetValue(dataRow, "Scheme_ContractThermalPowerGVS", msf.ThermalPowerGVS, MeasureUnitTypeEnum.GigaCaloriePerHour, measureUnits);
                    SetValue(dataRow, "Scheme_ContractThermalPowerLosses", msf.ThermalPowerLosses, MeasureUnitTypeEnum.GigaCaloriePerHour, measureUnits);
                    SetValue(dataRow, "Scheme_ContractThermalPowerLossesGVS", msf.ThermalPowerLossesGVS, MeasureUnitTypeEnum.GigaCaloriePerHour, measureUnits);
                    SetValue(dataRow, "Scheme_ContractExpenseVolumeGVS", msf.ExpenseVolumeGVS, MeasureUnitTypeEnum.MeterCubicHour, measureUnits);

                    SetValue(dataRow, "Scheme_ContractTemperatureIndoor", msf.TemperatureIndoor, MeasureUnitTypeEnum.Celsius, measureUnits);
                    SetValue(dataRow, "Scheme_ContractFormula", msf.Formula);

                    if (reportSchemeSystemType.Value.AllowTemperatureGraph())
                    {
                        if (dbScheme.TemperatureGraphId != null)
                            SetValue(dataRow, "Scheme_TemperatureGraphName", dbScheme.TemperatureGraphId.Name);
                        if (dbScheme.Tnv != null)
                        {
                            double tnv = dbScheme.Tnv.Value;
                            // A contract indoor temperature takes precedence; only when it is null
                            // is the inside temperature derived from the outside design
                            // temperature.
                            double tvn = msf.TemperatureIndoor ?? TemperatureGraph.GetTemperatureInside(tnv);

                            SetValue(dataRow, "Scheme_TemperatureOutside", tnv);
                            SetValue(dataRow, "Scheme_TemperatureInside", tvn);
                        }
                    }
                }

                // Season text lists the winter description before the summer one, joined with ", "
                // when both flags are present.
                if (reportSchemeSystemType.Value.IsHaveSeasons())
                {
                    DbMeasureSchemeSeason[] seasons = session.SessionSpDef.Query<DbMeasureSchemeSeason>()
                        .Where(it => it.MeasureSchemeId == dbScheme).ToArray();
                    TimeRange reportRange = new TimeRange(periodTimeStart, periodTimeEnd);
                    // Returns flags, so a range touching both seasons yields Winter and Summer
                    // together, and Scheme_SeasonId stores the combined integer.
                    SeasonTypeEnum st = SeasonInfo.GetReportSeasons(seasons, reportRange);
                    string stText = string.Empty;

                    if (st.HasFlag(SeasonTypeEnum.Winter))
                        stText += SeasonTypeEnum.Winter.GetDescription();
                    if (st.HasFlag(SeasonTypeEnum.Summer))
                        stText += (!stText.IsNullOrWhiteSpace() ? ", " : "") + SeasonTypeEnum.Summer.GetDescription();

                    SetValue(dataRow, "Scheme_SeasonId", (int)st);
                    SetValue(dataRow, "Scheme_SeasonText", stText);

                    // Only a pure summer result swaps the formula; this must run after the heat
                    // block above, which it overwrites, and a mixed winter-summer result keeps the
                    // regular formula.
                    if (st == SeasonTypeEnum.Summer)
                        SetValue(dataRow, "Scheme_ContractFormula", msf.FormulaSummer);
                }
            }
            else
            {
                // Attempts the fallback only when the equipment header gave no address.
                if (dataRow.IsNull("Equip_Address") || dataRow.Field<string>("Equip_Address").IsNullOrWhiteSpace())
                {
                    // Попытаемся определить адрес по схемам измерений
                    DbMeasureScheme[] equipDbMeasureSchemes = session.SessionSpDef.Query<DbMeasureScheme>()
                        .Where(c => c.NodeEquipId != null && c.NodeEquipId.EquipId.Id == dbEquip.Id).ToArray()
                        .Where(c => c.TimeEnd == null).ToArray();
                    // An address is taken only when every active scheme sits on the same node; for
                    // example, two active schemes on different nodes leave the address empty.
                    if (equipDbMeasureSchemes.Length > 0 && equipDbMeasureSchemes.All(c => c.NodeId == equipDbMeasureSchemes[0].NodeId))
                        dataRow["Equip_Address"] = equipDbMeasureSchemes[0].NodeId.GetFullNameAsAddress(systemProperty.Common.HideNodeNameInAddress);
                }
            }

            // Each Common_ field prefers the scheme value when that column exists and is set, and
            // otherwise copies the equipment value, which may itself be null.
            dataRow["Common_Name"] = typedDataSet.Settings.Columns.Contains("Scheme_Name") && !dataRow.IsNull("Scheme_Name") ? dataRow["Scheme_Name"] : dataRow["Equip_Name"];
            dataRow["Common_Address"] = typedDataSet.Settings.Columns.Contains("Scheme_Address") && !dataRow.IsNull("Scheme_Address") ? dataRow["Scheme_Address"] : dataRow["Equip_Address"];
            dataRow["Common_Consumer"] = typedDataSet.Settings.Columns.Contains("Scheme_Consumer") && !dataRow.IsNull("Scheme_Consumer") ? dataRow["Scheme_Consumer"] : dataRow["Equip_Consumer"];
            dataRow["Common_Contract"] = typedDataSet.Settings.Columns.Contains("Scheme_ContractNumber") && !dataRow.IsNull("Scheme_ContractNumber") ? dataRow["Scheme_ContractNumber"] : dataRow["Equip_Contract"];

            // Sensor
            dataRow = typedDataSet.Sensor.NewRow();
            // Without a scheme type the Sensor row is still added below, but stays empty.
            if (!reportSchemeSystemType.IsNullOrDefaultValue())
            {
                foreach (MeasureSchemeParamInfo mspi in msParams.Where(it => it.NodeEquip != null))
                {
                    DbEquip dbEquip2 = mspi.NodeEquip.EquipId;
                    SensorTypeEnum sensor = mspi.SchemeParam.CommonParam.Sensor;
                    if (sensor != SensorTypeEnum.None)
                    {
                        // The parameter's field name prefixes each sensor's columns in the single
                        // Sensor row, so several sensors can share that row without clashing.
                        string prefix = mspi.SchemeParam.GetFieldName(null, false) + "_";

                        SetSensorValue(dataRow, dbEquip2, sensor, prefix, measureUnits);

                        DataRow dataRow2 = typedDataSet.SensorList.NewRow();
                        // The same sensor data also goes into its own SensorList row with
                        // unprefixed column names, giving one row per sensor.
                        SetSensorValue(dataRow2, dbEquip2, sensor, string.Empty, measureUnits);
                        SetValue(dataRow2, "SensorTypeId", (int)sensor);
                        SetValue(dataRow2, "SensorType", sensor.GetDescription());
                        // A parameter without a channel key writes null channel fields rather than
                        // failing.
                        SetValue(dataRow2, "Channel", mspi.SchemeParam.ChannelKey?.Name);
                        SetValue(dataRow2, "ChannelNumber", mspi.SchemeParam.ChannelKey?.Number);
                        SetValue(dataRow2, "ChannelType", mspi.SchemeParam.ChannelKey?.ChannelType.ToString());
                        SetValue(dataRow2, "ChannelTypeId", (int?)mspi.SchemeParam.ChannelKey?.ChannelType);

                        if (sensor == SensorTypeEnum.ExpenseVolume)
                        {
                            // Impulse weight is loaded only for volume-expense sensors, and is
                            // written to both the prefixed Sensor column and the SensorList row.
                            EquipPropertiesExpVolumeSensorSettings eps = new EquipPropertiesExpVolumeSensorSettings(dbEquip2);
                            eps.Load(session.SessionSpDef);
                            string ImpulseWeight = eps.ImpulseWeight;
                            SetValue(dataRow, prefix + "ImpulseWeight", ImpulseWeight);
                            SetValue(dataRow2, "ImpulseWeight", ImpulseWeight);
                        }

                        typedDataSet.SensorList.Rows.Add(dataRow2);

                        // Keeps the earliest known date, ignoring equipment with no next-checking
                        // date.
                        if (dbEquip2.TimeNextChecking != null && (timeNextChecking == null || dbEquip2.TimeNextChecking < timeNextChecking))
                            timeNextChecking = dbEquip2.TimeNextChecking;
                    }
                }

                // The Settings row is fetched again because dataRow now refers to the Sensor row.
                SetValue(VspDataHelper.FirstRow(typedDataSet.Settings), "Scheme_NextChecking", timeNextChecking);
            }
            typedDataSet.Sensor.Rows.Add(dataRow);

            // CustomProperty
            dataRow = typedDataSet.CustomProperty.NewRow();
            string columnName = null;

            foreach (DbEquipCustomProperty ecs in session.SessionSpDef.Query<DbEquipCustomProperty>().Where(it => it.EquipId == dbEquip))
            {
                // Custom property columns are named from the property code, e.g. code X becomes
                // Equip_X; properties with no matching column are skipped silently.
                columnName = "Equip_" + ecs.CustomPropertyId.Code;
                if (typedDataSet.CustomProperty.Columns.Contains(columnName))
                    dataRow.SetValue(columnName, CustomPropertyHelper.GetValue(ecs));
            }

            // Scheme custom properties use the Scheme_ prefix and are read only when a scheme type
            // is set; the row is added whether or not any value was written.
            if (!reportSchemeSystemType.IsNullOrDefaultValue())
            {
                foreach (DbMeasureSchemeCustomProperty msc in session.SessionSpDef.Query<DbMeasureSchemeCustomProperty>().Where(it => it.MeasureSchemeId == dbScheme))
                {
					columnName = "Scheme_" + msc.CustomPropertyId.Code;
                    if (typedDataSet.CustomProperty.Columns.Contains(columnName)) 
                        dataRow.SetValue(columnName, CustomPropertyHelper.GetValue(msc));
                }
            }
            typedDataSet.CustomProperty.Rows.Add(dataRow);

            // Graph rows are written only when the scheme type allows a temperature graph and the
            // scheme has one assigned.
            if (!reportSchemeSystemType.IsNullOrDefaultValue() && reportSchemeSystemType.Value.AllowTemperatureGraph() && dbScheme.TemperatureGraphId != null)
            {
                // Sorting is done in memory after loading, so rows go out from the highest outside
                // temperature to the lowest.
                foreach (DbTemperatureGraphValue tgv in session.SessionSpDef.Query<DbTemperatureGraphValue>().Where(it => it.TemperatureGraphId == dbScheme.TemperatureGraphId).ToArray().OrderByDescending(it => it.Tnv))
                {
                    dataRow = typedDataSet.TemperatureGraph.NewRow();
                    dataRow.SetValue("Tnv", tgv.Tnv);
                    dataRow.SetValue("T1", tgv.T1);
                    dataRow.SetValue("T2", tgv.T2);
                    typedDataSet.TemperatureGraph.Rows.Add(dataRow);
                }
            }
        }

        /// <summary>
        /// Returns false when the report cannot be built: no prepare info could be resolved, or the
        /// report needs a scheme and none was found.
        /// </summary>
        internal static bool FillReportDataPassport(ReportDataSet dataSet, VspDataSessionBase session, IReportInfo reportInfo, ReportParameters reportParameters)
        {
            ReportDataSetPassport reportDataSetPassport = (ReportDataSetPassport)dataSet;

            // A null or default system type marks an equipment-only passport, which needs no
            // scheme.
            SchemeSystemTypeEnum? reportSchemeSystemType = reportInfo.ReportItem.SystemType;

            ReportPrepareInfoEquip reportPrepareInfo = ReportHelper.GetReportPrepareInfoEquip(session.SessionSpDef, reportParameters);
            if (reportPrepareInfo == null)
                return false;
            // ArchiveSpan is assigned before the scheme check, so it is set even when the method
            // then returns false.
            dataSet.ArchiveSpan = reportPrepareInfo.Span;

            DbEquip dbEquip = reportPrepareInfo.DbEquip;
            DbMeasureScheme dbScheme = reportPrepareInfo.DbMeasureScheme;

            if (!reportSchemeSystemType.IsNullOrDefaultValue() && dbScheme == null)
                return false;

            // The same instant serves as both start and end of the period, so seasons are picked
            // for the current moment only.
            DateTime dateTimeNow = DateTime.Now;
            FillPassportData((IPassportData)dataSet, session, reportSchemeSystemType, reportPrepareInfo, dateTimeNow, dateTimeNow, reportParameters.MeasureUnits);

            return true;
        }
    }
}
