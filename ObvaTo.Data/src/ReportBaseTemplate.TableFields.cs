/*
 * Builds report table definitions: a ReportTableInfo with a name, a header text and a list of
 * ReportTupleField entries, each pairing a per-row (delta) field with an optional footer (total)
 * field. Fields come either from an equipment type's archive descriptions, located through
 * FindTableFieldInfo, or from measurement scheme parameters through MakeTupleField. Every
 * ReportField is given a caption that can carry a unit-group binding expression, a numeric format
 * and a summary function, all chosen from the field's measure unit group type. Header texts are
 * chosen by report type and then by scheme system type or equipment purpose, with a generic
 * fallback.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using DevExpress.XtraReports.Parameters;
using System.Linq;

namespace ObvaTo.Data {
    public partial class ReportBaseTemplate {
        //------------------------------------------------------------------------------------------
        internal static Font FontHeader = ReportHelper.GetFormatType(FormatTypeEnum.TableHeader);
        /// <summary>
        /// Font for table data cells, read once from ReportHelper when the class is first used, as
        /// is the header font above.
        /// </summary>
        internal static Font FontData = ReportHelper.GetFormatType(FormatTypeEnum.TableData);
        internal static int DefaultGroupColumnCountLandscape = 3;
        internal static int DefaultGroupColumnCount = 2;
        internal static string[] GroupColumnNames = { "Интеграторы", "Начало", "Конец", "За период" };
        internal static float extraDataFieldWidth = 40;
        internal static float rowHeightDay = 40;

        //------------------------------------------------------------------------------------------
        private static char[] FieldNameSeparator = new char[] { ';' };

        //------------------------------------------------------------------------------------------

        private static ReportTableInfo DefineEquipTableInternal(ReportTableInfoSettings settings, int systemNumber,
            string dataFieldBindingsStr, string dataFieldCaptionsStr, string footerFieldBindingsStr, string footerFieldCaptionsStr) {

            // Passes null for the table name and header, so the overload below derives both from
            // the equipment type or the system number.
            return DefineEquipTableInternal(settings, null, null, systemNumber, dataFieldBindingsStr, dataFieldCaptionsStr, footerFieldBindingsStr, footerFieldCaptionsStr);
        }

        /// <summary>
        /// When an equipment type is set, missing name and header come from its measure system, and
        /// the semicolon lists become fields. Otherwise a default name and header built from
        /// systemNumber are used and no fields are added. Data bindings and captions are paired by
        /// position, as are footer bindings and captions, so the counts in each pair must match.
        /// Example: bindings "Q;M1" with captions "Q, {1};M1" give two data tuples, and footer
        /// "Q_Total" then attaches its total to the "Q" tuple.
        /// </summary>
        private static ReportTableInfo DefineEquipTableInternal(ReportTableInfoSettings settings, string reportTableName, string reportHeaderText, int systemNumber,
            string dataFieldBindingsStr, string dataFieldCaptionsStr, string footerFieldBindingsStr, string footerFieldCaptionsStr) {

            EquipTypeInfo equipTypeInfo = null;
            string tableName = reportTableName;
            string headerText = reportHeaderText;
            // A code other than None requires the type and the requested system number to exist in
            // the type descriptions, otherwise an exception is thrown.
            if (settings.ReportItem.EquipTypeCode.Value != EquipTypeCodeEnum.None) {
                equipTypeInfo = EquipTypeHelper.FindEquipType(settings.ReportItem.EquipTypeCode.Value);
                if (equipTypeInfo == null)
                    throw new Exception(String.Format("Не найден тип прибора c Code '{0}'", (int)settings.ReportItem.EquipTypeCode.Value));

                var measureSystem = equipTypeInfo.MeasureSystems.FirstOrDefault(it => it.Number == systemNumber);
                if (measureSystem == null)
                    throw new Exception(String.Format("В описании прибора '{0}' не найдена измеряемая система №{1}", equipTypeInfo.Name, systemNumber));

                // An explicitly passed name or header always wins over the values derived here.
                if (tableName.IsNullOrWhiteSpace()) {
                    tableName = measureSystem.Name;
                }
                if (headerText.IsNullOrWhiteSpace()) {
                    headerText = GetDefaultReportHederText(ReportTypeEnum.ParametersSheet, equipTypeInfo.Purpose, systemNumber);
                }
            } else {
                if (tableName.IsNullOrWhiteSpace()) {
                    tableName = String.Format("ТC{0}", systemNumber.ToString());
                }
                if (headerText.IsNullOrWhiteSpace()) {
                    headerText = GetDefaultReportHederText(ReportTypeEnum.ParametersSheet, EquipTypePurposeEnum.None, systemNumber);
                }
            }
            ReportTableInfo result = new ReportTableInfo(settings);
            result.Name = tableName;
            result.HeaderText = headerText;
            if (equipTypeInfo != null) {
                // RemoveEmptyEntries drops blanks, so "A;;B" counts as two entries, which matters
                // for the length check below.
                var dataFieldBindings = dataFieldBindingsStr.Split(FieldNameSeparator, StringSplitOptions.RemoveEmptyEntries);
                var dataFieldCaptions = dataFieldCaptionsStr.Split(FieldNameSeparator, StringSplitOptions.RemoveEmptyEntries);
                var footerFieldBindings = footerFieldBindingsStr.Split(FieldNameSeparator, StringSplitOptions.RemoveEmptyEntries);
                var footerFieldCaptions = footerFieldCaptionsStr.Split(FieldNameSeparator, StringSplitOptions.RemoveEmptyEntries);
                if (dataFieldBindings.Length != dataFieldCaptions.Length || footerFieldBindings.Length != footerFieldCaptions.Length)
                    throw new Exception(String.Format("Несоответствие между Field и FieldBinding. Code - '{0}', '{1}'", settings.ReportItem.EquipTypeCode.Value, systemNumber));

                for (int i = 0; i < dataFieldBindings.Length; i++) {
                    var field = DefineTableField(equipTypeInfo, dataFieldBindings[i], dataFieldCaptions[i], settings.DataSource, false);
                    result.Fields.Add(new ReportTupleField(dataFieldBindings[i], field, null));
                }
                for (int i = 0; i < footerFieldBindings.Length; i++) {
                    var field = DefineTableField(equipTypeInfo, footerFieldBindings[i], footerFieldCaptions[i], settings.DataSource, true);
                    // Removing the suffix gives the base name, so the total field can be joined to
                    // the data field bound to that same name.
                    string fieldName = footerFieldBindings[i].Replace("_Total", "");
                    var tupleField = result.Fields.FirstOrDefault(it => it.DeltaField != null && it.DeltaField.Binding == fieldName);
                    // A total with no matching data field still gets its own tuple, with an empty
                    // delta side.
                    if (tupleField == null) {
                        result.Fields.Add(new ReportTupleField(fieldName, null, field));
                    } else {
                        tupleField.TotalField = field;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Header text always uses the ParametersSheet wording for the item's system type.
        /// </summary>
        private static ReportTableInfo DefineMsTableInternal(ReportTableInfoSettings settings, string name) {
            return new ReportTableInfo(settings) {
                Name = name,
                HeaderText = GetDefaultReportHederText(ReportTypeEnum.ParametersSheet, settings.ReportItem.SystemType.Value) 
            };
        }
        /// <summary>
        /// Unlike the method above, the header wording follows the settings' report type.
        /// </summary>
        public static ReportTableInfo DefineSummaryTableInternal(ReportTableInfoSettings settings, string name) {
            return new ReportTableInfo(settings) {
                Name = name,
                HeaderText = GetDefaultReportHederText(settings.ReportType, settings.ReportItem.SystemType.Value)
            };
        }

        //------------------------------------------------------------------------------------------

        public static ReportTableFieldInfo FindTableFieldInfo(EquipTypeInfo equipTypeInfo, string name, ReportDataSourceEnum reportDataSource) {
            // Searches every archive table of the equipment type that belongs to the data source
            // for a stored field with this name. The first match fills TableFieldInfo. A later
            // match that differs by TableFieldInfoEqualsForReport sets it to null, and it stays
            // null after that, which marks the field as inconsistent. ReportDataSource collects
            // the flag of each archive type that has the field. Returns null when no archive has
            // it.
            if (equipTypeInfo == null)
                throw new NullReferenceException("equipTypeInfo");

            ReportTableFieldInfo result = null;
            foreach (var archiveType in ReportHelper.GetArchiveTypes(reportDataSource)) {
                var archiveTable = equipTypeInfo.FindArchiveTable(archiveType);
                if (archiveTable != null) {
                    // Fields without StorePresent are skipped, so they are never found here.
                    var field = archiveTable.Fields.FirstOrDefault(it => it.StorePresent != null && it.Name == name);
                    if (field != null) {
                        if (result == null) {
                            result = new ReportTableFieldInfo();
                            result.Name = name;
                            result.TableFieldInfo = field;
                        } else {
                            if (result.TableFieldInfo != null && !TableFieldInfoEqualsForReport(result.TableFieldInfo, field)) {
                                result.TableFieldInfo = null;
                            }
                        }
                        result.ReportDataSource |= ReportHelper.GetReportDataSource(archiveType);
                    }
                }
            }
            return result;
        }

        private static ReportField DefineTableField(EquipTypeInfo equipTypeInfo, string binding, string caption, ReportDataSourceEnum reportDataSource, bool isTotal) {
            // The "Events" binding is not looked up in the archives; it gets a plain caption, an
            // empty format and no summary function.
            if (equipTypeInfo == null)
                throw new NullReferenceException("equipTypeInfo");
            if (binding == "Events") {
                return new ReportField(binding,
                    GetStandartCaption(caption, binding, null, null),
                    GetStandartFormat(null),
                    GetStandartSummaryFunc(null));
            }
            ReportTableFieldInfo finfo = FindTableFieldInfo(equipTypeInfo, binding, reportDataSource);
            // Both a missing field and a field whose definitions conflict between archives are
            // errors for an explicitly requested binding.
            if (finfo == null)
                throw new Exception(String.Format("В описании архивов прибора '{0}' не найдено поле '{1}'", equipTypeInfo.Name, binding));

            if (finfo.TableFieldInfo == null)
                throw new Exception(String.Format("В описании архивов прибора '{0}' поле '{1}' имеет разное назначение.", equipTypeInfo.Name, binding));

            // A null field name is passed here, so the caption text comes entirely from the
            // caption string given by the caller.
            return DefineTableField(finfo.TableFieldInfo, caption, null, isTotal);
        }

        private static ReportField DefineTableField(TableFieldInfo tableFieldInfo, string captionFormat, string fieldName, bool isTotal) {
            // Total fields bind their unit to the report-level unit group and get no summary
            // function. Data fields bind to the archive's unit group and are summarized according
            // to their unit type.
            MeasureUnitGroupInfo measureUnitGroup = tableFieldInfo.Settings?.MeasureUnitGroup;
            var unitGroupPath = isTotal ? ReportDataSet.ReportUnitGroupMember.Path : ReportDataSet.UnitGroupOfArchiveMember.Path;
            string caption = GetStandartCaption(captionFormat, fieldName, unitGroupPath, measureUnitGroup);
            string format = GetStandartFormat(measureUnitGroup);
            string summaryFunc = isTotal ? null : GetStandartSummaryFunc(measureUnitGroup);
            return new ReportField(tableFieldInfo.Name, caption, format, summaryFunc);
        }

        //------------------------------------------------------------------------------------------

        private static string GetStandartCaption(string format, string fieldName, string unitGroupPath, MeasureUnitGroupInfo unitGroup) {
            // Placeholder {0} is the field name and {1} is the unit binding expression. Without a
            // format, a unit part is added only when both a path and a unit group exist. Example:
            // field "M1", path P, Weight group gives "M1, [P.Weight]"; with no unit group the
            // result is just "M1".
            if (format.IsNullOrWhiteSpace()) {
                if (!unitGroupPath.IsNullOrWhiteSpace() && unitGroup != null)
                    format = "{0}, {1}";
                else
                    format = "{0}";
            }
            return String.Format(format, (fieldName ?? String.Empty), GetUnitGroupBinding(unitGroupPath, unitGroup));
        }

        /// <summary>
        /// Energy, power and accumulated thermal energy, weight and volume get three decimals, and
        /// every other type gets two. A missing unit group gives an empty format.
        /// </summary>
        private static string GetStandartFormat(MeasureUnitGroupInfo unitGroup) {
            if (unitGroup == null)
                return String.Empty;

            switch (unitGroup.Type) {
                case MeasureUnitGroupTypeEnum.ElectricEnergyActive:
                case MeasureUnitGroupTypeEnum.ElectricPowerActive:
                case MeasureUnitGroupTypeEnum.ElectricEnergyReactive:
                case MeasureUnitGroupTypeEnum.ElectricPowerReactive:
                case MeasureUnitGroupTypeEnum.ElectricPowerFull:
                    return "{0:F3}";

                case MeasureUnitGroupTypeEnum.ThermalEnergy:
                case MeasureUnitGroupTypeEnum.Weight:
                case MeasureUnitGroupTypeEnum.Volume:
                    return "{0:F3}";

                case MeasureUnitGroupTypeEnum.TimeSpan:
                case MeasureUnitGroupTypeEnum.Temperature:
                case MeasureUnitGroupTypeEnum.ThermalPower:
                case MeasureUnitGroupTypeEnum.WeightExpense:
                case MeasureUnitGroupTypeEnum.VolumeExpense:
                case MeasureUnitGroupTypeEnum.Pressure:
                case MeasureUnitGroupTypeEnum.ElectricConst:
                case MeasureUnitGroupTypeEnum.Resistance:
                case MeasureUnitGroupTypeEnum.Velocity:
                case MeasureUnitGroupTypeEnum.Level:
                default:
                    return "{0:F2}";
            }
        }


        /// <summary>
        /// Accumulated quantities are summed and rate or state quantities are averaged. Types not
        /// listed, such as ElectricPowerFull, Resistance or ElectricConst, get null, which means no
        /// summary function. A missing unit group also gives null.
        /// </summary>
        private static string GetStandartSummaryFunc(MeasureUnitGroupInfo unitGroup) {
            if (unitGroup == null)
                return null;

            switch (unitGroup.Type) {
                case MeasureUnitGroupTypeEnum.TimeSpan:
                case MeasureUnitGroupTypeEnum.ThermalEnergy:
                case MeasureUnitGroupTypeEnum.ElectricEnergyActive:
                case MeasureUnitGroupTypeEnum.ElectricEnergyReactive:
                case MeasureUnitGroupTypeEnum.Weight:
                case MeasureUnitGroupTypeEnum.Volume:
                    return SumSummaryFuncName;

                case MeasureUnitGroupTypeEnum.Temperature:
                case MeasureUnitGroupTypeEnum.ThermalPower:
                case MeasureUnitGroupTypeEnum.ElectricPowerActive:
                case MeasureUnitGroupTypeEnum.ElectricPowerReactive:
                case MeasureUnitGroupTypeEnum.WeightExpense:
                case MeasureUnitGroupTypeEnum.VolumeExpense:
                case MeasureUnitGroupTypeEnum.ThermalEnergyOnVolume:
                case MeasureUnitGroupTypeEnum.Pressure:
                case MeasureUnitGroupTypeEnum.Velocity:
                case MeasureUnitGroupTypeEnum.Level:
                    return AvgSummaryFuncName;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Produces a bracketed field reference made from the path and the enum member name, for
        /// example "[P.Volume]". Without a path or a unit group it returns an empty string.
        /// </summary>
        private static string GetUnitGroupBinding(string unitGroupPath, MeasureUnitGroupInfo unitGroup) {
            if (!unitGroupPath.IsNullOrWhiteSpace() && unitGroup != null) {
                return String.Format("[{0}.{1}]", unitGroupPath, unitGroup.Type.ToString());
            }
            return String.Empty;
        }

        //------------------------------------------------------------------------------------------

        public static bool TableFieldInfoEqualsForReport(TableFieldInfo fieldInfo1, TableFieldInfo fieldInfo2) {
            // Two definitions count as the same for a report when they match in name, stored data
            // type, unit group type (a missing group counts as 0) and measure parameter. Both
            // arguments must be non-null, and both StorePresent values are dereferenced.
            if (fieldInfo1 == null)
                throw new NullReferenceException("fieldInfo1");
            if (fieldInfo2 == null)
                throw new NullReferenceException("fieldInfo2");

            if (fieldInfo1.Name != fieldInfo2.Name)
                return false;

            if (fieldInfo1.StorePresent.DataType.Type != fieldInfo2.StorePresent.DataType.Type)
                return false;

            var mugType1 = fieldInfo1.Settings?.MeasureUnitGroup == null ? 0 : fieldInfo1.Settings.MeasureUnitGroup.Type;
            var mugType2 = fieldInfo2.Settings?.MeasureUnitGroup == null ? 0 : fieldInfo2.Settings.MeasureUnitGroup.Type;
            if (mugType1 != mugType2)
                return false;

            if (fieldInfo1.MeasureParam != fieldInfo2.MeasureParam)
                return false;

            return true;
        }
        /// <summary>
        /// Collects every field available to the report items into one table. Balance and summary
        /// reports start with the common balance fields. Each item then adds its scheme fields if
        /// it has a system type, and its equipment fields if it has a type code that resolves. Both
        /// can be added for the same item. An unknown equipment code is skipped without an error.
        /// </summary>
        public static ReportTableInfo GetAllReportTable(ReportTableInfoSettings settings) {
            var result = new ReportTableInfo(settings);
            result.Name = "Все поля";
            result.HeaderText = GetDefaultReportHederText(settings);

            switch (settings.ReportType) {
                case ReportTypeEnum.Balance:
                case ReportTypeEnum.Summary: {
                        result.DefineBalanceCommonFields();
                        break;
                    }
            }

            for (int reportItemIndex = 0; reportItemIndex < settings.ReportItems.Count; reportItemIndex++) {
                var reportItem = settings.ReportItems[reportItemIndex];
                if (reportItem.SystemType.HasValue) {
                    result.Fields.AddRange(GetAllFields(reportItemIndex, reportItem.SystemType.Value, reportItem.Channels));
                }
                if (reportItem.EquipTypeCode.HasValue) {
                    if (EquipTypeHelper.TryFindEquipType(reportItem.EquipTypeCode.Value, out EquipTypeInfo equipTypeInfo)) {
                        // Fields from an equipment type are appended for each report item.
                        result.Fields.AddRange(GetAllFields(reportItemIndex, equipTypeInfo, settings.DataSource));
                    }
                }
                // Event fields are defined for every item, whatever fields it added above.
                result.DefineFieldEvents(reportItem);
            }
            return result;
        }

        /// <summary>
        /// Only measurement-scheme groups produce a table; any other object type returns null.
        /// </summary>
        public static ReportTableInfo GetDynamicReportTable(IReportInfo reportInfo) {
            ReportTableInfo result = null;

            switch (reportInfo.ReportObjectType) {
                case ReportObjectTypeEnum.MeasureSchemeGroup: {
                        var settings = ReportTableInfoSettings.FromOther(reportInfo);

                        var reportTableInfo = new ReportTableInfo(settings);
                        reportTableInfo.Index = -2;
                        reportTableInfo.Name = "Основные поля";
                        reportTableInfo.HeaderText = GetDefaultReportHederText(settings);
                        for (int i = 0; i < settings.ReportItems.Count; i++) {
                            var item = settings.ReportItems[i];
                            // Every item must have a system type here, because .Value on an empty
                            // nullable throws InvalidOperationException.
                            reportTableInfo.DefineMainSystemParams(item, item.SystemType.Value);
                            reportTableInfo.DefineFieldEvents(item);
                        }
                        return reportTableInfo;
                    }
            }

            return result;
        }

        //------------------------------------------------------------------------------------------

        public static List<ReportTupleField> GetAllFields(int reportItemIndex, EquipTypeInfo equipTypeInfo, ReportDataSourceEnum reportDataSource) {
            // Definitions with a null TableFieldInfo, which the archive search uses to mark
            // conflicts, are dropped. Names ending in "_Total" become footer fields and the rest
            // become data fields. Each footer joins the data tuple whose binding equals its name
            // without the suffix (for example "V_Total" joins "V"), or is added on its own when no
            // such tuple exists.
            List<ReportTupleField> result = new List<ReportTupleField>();

            var allFields = ReportViewHelper.GetAllFields(equipTypeInfo, reportDataSource)
                .Where(it => it.TableFieldInfo != null).ToList();

            var dataFields = allFields.Where(it => !it.Name.EndsWith("_Total")).ToArray();
            var footerFields = allFields.Where(it => it.Name.EndsWith("_Total")).ToArray();

            foreach (var tableFieldInfo in dataFields.Select(it => it.TableFieldInfo)) {
                // The field name is passed as the caption text, so the caption is the name plus
                // the archive unit binding.
                var field = DefineTableField(tableFieldInfo, null, tableFieldInfo.Name, false);
                result.Add(new ReportTupleField(reportItemIndex, tableFieldInfo.Name, field, null));
            }

            foreach (var tableFieldInfo in footerFields.Select(it => it.TableFieldInfo)) {
                string fieldName = tableFieldInfo.Name.Replace("_Total", "");
                var field = DefineTableField(tableFieldInfo, null, fieldName, true);
                var tupleField = result.FirstOrDefault(it => it.DeltaField != null && it.DeltaField.Binding == fieldName);
                if (tupleField == null) {
                    result.Add(new ReportTupleField(fieldName, null, field));
                } else {
                    tupleField.TotalField = field;
                }
            }
            return result;
        }

        /// <summary>
        /// Scheme parameters are walked in SchemeParamComparer order, and only those measured in
        /// the archive produce fields.
        /// </summary>
        public static List<ReportTupleField> GetAllFields(int reportItemIndex, SchemeSystemTypeEnum systemType, List<SchemeChannelKey> channels) {
            List<ReportTupleField> result = new List<ReportTupleField>();

            SchemeInfo schemeInfo = new SchemeInfo(systemType, channels);
            foreach (var item in schemeInfo.AllSchemeParams.OrderBy(it => it, SchemeParamComparer.Value)) {
                if (item.MeasureType.HasFlag(MeasureTypeEnum.Archive)) {
                    SchemeChannelKey channelKey = null;
                    // Only parameters whose parent is a channel get a channel key and a numeric
                    // postfix; the others get an empty postfix.
                    if (item.Parent != null && item.Parent is SchemeChannelInfo) {
                        channelKey = ((SchemeChannelInfo)item.Parent).Key;
                    }
                    string channelPostfix = GetChannelPostfix(channels, channelKey);
                    result.Add(MakeTupleField(reportItemIndex, channelKey, item.CommonParam, channelPostfix));
                }
            }
            return result;
        }

        public static string GetChannelPostfix(List<SchemeChannelKey> channels, SchemeChannelKey channel) {
            // Returns the channel's 1-based position in the list sorted by SchemeChannelComparer.
            // Example: sorted [A, B] and channel B gives "2". A channel missing from the list
            // gives IndexOf -1, so "0". A null list or channel gives an empty string.
            if (channels == null || channel == null)
                return String.Empty;

            return (channels.OrderBy(it => it, SchemeChannelComparer.Value)
                .ToList().IndexOf(channel) + 1).ToString();
        }

        //------------------------------------------------------------------------------------------

        public static ReportTupleField MakeTupleField(int reportItemIndex, CommonParamEnum commonParamType) {
            // Builds a tuple with no channel and an empty postfix for a common parameter looked up
            // by its enum value.
            return MakeTupleField(reportItemIndex, null, CommonParamHelper.FindCommonParam(commonParamType), String.Empty);
        }

        public static ReportTupleField MakeTupleField(int reportItemIndex, SchemeChannelKey channel, CommonParamEnum commonParamType, string channelPostfix) {
            return MakeTupleField(reportItemIndex, channel, CommonParamHelper.FindCommonParam(commonParamType), channelPostfix);
        }

        /// <summary>
        /// ShortName is used as a format string with the postfix as {0}. For example, "M{0}" with
        /// postfix "2" gives "M2", and an empty postfix removes the placeholder. The delta field
        /// binds to the archive unit group and gets a summary function. A total field is added only
        /// when the parameter has one, using the report unit group and no summary function.
        /// </summary>
        public static ReportTupleField MakeTupleField(int reportItemIndex, SchemeChannelKey channel, CommonParamInfo commonParam, string channelPostfix) {
            if (channelPostfix == null)
                channelPostfix = String.Empty;
            string name = SchemeHelper.GetFieldName(channel, commonParam, false);
            string caption = GetStandartCaption(null, String.Format(commonParam.ShortName, channelPostfix), ReportDataSet.UnitGroupOfArchiveMember.Path, commonParam.UnitGroup);
            string format = GetStandartFormat(commonParam.UnitGroup);
            string summaryFunc = GetStandartSummaryFunc(commonParam.UnitGroup);
            var result = new ReportTupleField(name);
            result.ReportItemIndex = reportItemIndex;
            result.DeltaField = new ReportField(name, caption, format, summaryFunc);
            if (commonParam.ExistTotal) {
                string totalName = SchemeHelper.GetFieldName(channel, commonParam, true);
                string totalCaption = GetStandartCaption(null, String.Format(commonParam.ShortName, channelPostfix), ReportDataSet.ReportUnitGroupMember.Path, commonParam.UnitGroup);
                result.TotalField = new ReportField(totalName, totalCaption, format, null);
            }
            return result;
        }
        /// <summary>
        /// For a parameters sheet, a single equipment item whose type resolves gets the
        /// purpose-based header without a system number. A single measure-scheme item with a system
        /// type gets the system-based header. Every other case gets the generic sheet header.
        /// Group, balance and summary reports use their report-type header, and any other report
        /// type gets the fixed fallback text.
        /// </summary>
        public static string GetDefaultReportHederText(ReportTableInfoSettings settings) {
            switch (settings.ReportType) {
                case ReportTypeEnum.ParametersSheet: {
                        if (settings.ReportObjectType == ReportObjectTypeEnum.Equip && settings.ReportItems.Count == 1) {
                            if (settings.ReportItems[0].EquipTypeCode.HasValue) {
                                if (EquipTypeHelper.TryFindEquipType(settings.ReportItems[0].EquipTypeCode.Value, out EquipTypeInfo equipTypeInfo)) {
                                    return GetDefaultReportHederText(settings.ReportType, equipTypeInfo.Purpose, 0);
                                }
                            }
                        }
                        if (settings.ReportObjectType == ReportObjectTypeEnum.MeasureScheme && settings.ReportItems.Count == 1) {
                            if (settings.ReportItems[0].SystemType.HasValue) {
                                return GetDefaultReportHederText(settings.ReportType, settings.ReportItems[0].SystemType.Value);
                            }
                        }
                        return GetDefaultReportHederText(settings.ReportType, SchemeSystemTypeEnum.None);
                    }

                case ReportTypeEnum.ParametersSheetGroup:
                case ReportTypeEnum.Balance:
                case ReportTypeEnum.Summary: {
                        return GetDefaultReportHederText(settings.ReportType, SchemeSystemTypeEnum.None);
                    }
            }
            return "Отчет";
        }
        /// <summary>
        /// Only the parameters sheet varies by system type; the group sheet, balance and summary
        /// reports each have one fixed text, and other report types fall back to a generic text.
        /// </summary>
        public static string GetDefaultReportHederText(ReportTypeEnum reportType, SchemeSystemTypeEnum systemType) {
            if (reportType == ReportTypeEnum.ParametersSheet) {
                switch (systemType) {
                    case SchemeSystemTypeEnum.SO:
                    case SchemeSystemTypeEnum.SV:
                        return "Ведомость учета параметров потребления тепла";
                    case SchemeSystemTypeEnum.SO_Refill:
                    case SchemeSystemTypeEnum.SV_Refill:
                        return "Ведомость учета параметров потребления тепла и подпитки";
                    case SchemeSystemTypeEnum.SO_GVS:
                        return "Ведомость учета параметров потребления тепла и горячей воды";
                    case SchemeSystemTypeEnum.SO_GVS_Refill:
                        return "Ведомость учета параметров потребления тепла, горячей воды и подпитки";
                    case SchemeSystemTypeEnum.SO_GVS_Refill_HVS:
                        return "Ведомость учета параметров потребления тепла, горячей воды, подпитки и холодной воды";
                    case SchemeSystemTypeEnum.GVS:
                        return "Ведомость учета параметров потребления горячей воды";
                    case SchemeSystemTypeEnum.GVS_Refill:
                        return "Ведомость учета параметров потребления горячей воды и подпитки";
                    case SchemeSystemTypeEnum.HVS:
                        return "Ведомость учета параметров потребления холодной воды";
                    case SchemeSystemTypeEnum.STV:
                        return "Ведомость учета параметров сточных вод";
                    case SchemeSystemTypeEnum.Level:
                        return "Ведомость учета параметров уровня";
                    case SchemeSystemTypeEnum.ES:
                        return "Ведомость учета параметров потребления электроэнергии";
                    case SchemeSystemTypeEnum.GS:
                        return "Ведомость учета параметров потребления газа";
                    default:
                        return "Ведомость учета параметров потребления";
                };
            }
            if (reportType == ReportTypeEnum.ParametersSheetGroup) {
                return "Ведомость учета параметров потребления";
            }
            if (reportType == ReportTypeEnum.Balance) {
                return "Балансовый отчет";
            }
            if (reportType == ReportTypeEnum.Summary) {
                return "Сводный отчет";
            }
            return "Отчет";
        }
        /// <summary>
        /// For heat meters, a nonzero system number appends a per-system suffix, for example 2 adds
        /// " по теплосистеме 2". A zero adds nothing. Report types other than the parameters sheet
        /// return the fallback text.
        /// </summary>
        public static string GetDefaultReportHederText(ReportTypeEnum reportType, EquipTypePurposeEnum equipTypePurpose, int systemNumber = 0) {
            if (reportType == ReportTypeEnum.ParametersSheet) {
                switch (equipTypePurpose) {
                    case EquipTypePurposeEnum.HeatMeter:
                        return String.Format("Ведомость учета параметров потребления тепловой энергии и теплоносителя{0}",
                            systemNumber != 0 ? " по теплосистеме " + systemNumber.ToString() : String.Empty);
                    case EquipTypePurposeEnum.FlowMeter:
                        return "Ведомость учета параметров потребления воды";
                    case EquipTypePurposeEnum.LevelGauge:
                        return "Ведомость учета параметров уровня";
                    case EquipTypePurposeEnum.ElectricityMeter:
                        return "Ведомость учета параметров электроэнергии";
                    case EquipTypePurposeEnum.None:
                    default:
                        return "Ведомость учета параметров потребления";
                }
            }
            return "Отчет";
        }
    }
}
