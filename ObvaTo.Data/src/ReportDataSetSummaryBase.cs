/*
 * Builds the archive side of a single-item summary report. It rejects report info without exactly
 * one item, creates start, end, difference, settings, sensor, custom-property and calculated
 * tables, links each to the Archive table by index, and fills their columns. Data columns come
 * from GenerateDataFields, which offers fixed fields plus the scheme's fields and lets
 * AllowDataField pick which table keeps which. Derived sets plug in their own totals table through
 * IsSumDataTable.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;

namespace ObvaTo.Data {
    public class ReportDataSetSummaryBase : ReportDataSet {
        public static readonly ReportDataMember
                ArchiveStartMember = new ReportDataMember("ArchiveStart", ReportArchiveMember),
                ArchiveEndMember = new ReportDataMember("ArchiveEnd", ReportArchiveMember),
                ArchiveDiffMember = new ReportDataMember("ArchiveDiff", ReportArchiveMember),
                ArchiveSettingsMember = new ReportDataMember("ArchiveSettings", ReportArchiveMember),
                ArchiveSensorMember = new ReportDataMember("ArchiveSensor", ReportArchiveMember),
                ArchiveSensorListMember = new ReportDataMember("ArchiveSensorList", ReportArchiveMember),
                ArchiveCustomPropertyMember = new ReportDataMember("ArchiveCustomProperty", ReportArchiveMember),
                ArchiveCalcMember = new ReportDataMember("ArchiveCalc", ReportArchiveMember),
                ArchiveCalcAlritroMember = new ReportDataMember("ArchiveCalcAlritro", ReportArchiveMember);
        
        [Browsable(false)]
        public DataTable ArchiveStart { get; private set; }
        [Browsable(false)]
        public DataTable ArchiveEnd { get; private set; }
        [Browsable(false)]
        public DataTable ArchiveDiff { get; private set; }
        [Browsable(false)]
        public DataTable ArchiveSettings { get; private set; }
        [Browsable(false)]
        public DataTable ArchiveSensor { get; private set; }
        [Browsable(false)]
        public DataTable ArchiveSensorList { get; private set; }
        [Browsable(false)]
        public DataTable ArchiveCustomProperty { get; private set; }
        [Browsable(false)]
        public DataTable ArchiveCalc { get; private set; }
        [Browsable(false)]
        public DataTable ArchiveCalcAlritro { get; private set; }

        protected override void OnInit(Session session, IReportInfo reportInfo) {
            // Both this method and the derived OnInit index ReportItems[0], so zero or several
            // items end here with an exception before any table is created.
            if (reportInfo.ReportItems.Count != 1)
                throw new InvalidOperationException();

            base.OnInit(session, reportInfo);

            ReportItemInfo reportItem = reportInfo.ReportItems[0];

            // Table names carry a Table suffix; the member names instead name the relations below.
            Tables.Add(ArchiveStart = new DataTable("ArchiveStartTable"));
            Tables.Add(ArchiveEnd = new DataTable("ArchiveEndTable"));
            Tables.Add(ArchiveDiff = new DataTable("ArchiveDiffTable"));
            Tables.Add(ArchiveSettings = new DataTable("ArchiveSettingsTable"));
            Tables.Add(ArchiveSensor = new DataTable("ArchiveSensorTable"));
            Tables.Add(ArchiveSensorList = new DataTable("ArchiveSensorListTable"));
            Tables.Add(ArchiveCustomProperty = new DataTable("ArchiveCustomPropertyTable"));
            Tables.Add(ArchiveCalc = new DataTable("ArchiveCalcTable"));

            AddRelationIndex(ArchiveStartMember.Name, ArchiveStart, Archive);
            AddRelationIndex(ArchiveEndMember.Name, ArchiveEnd, Archive);
            AddRelationIndex(ArchiveDiffMember.Name, ArchiveDiff, Archive);
            AddRelationIndex(ArchiveSettingsMember.Name, ArchiveSettings, Archive);
            AddRelationIndex(ArchiveSensorMember.Name, ArchiveSensor, Archive);
            AddRelationIndex(ArchiveSensorListMember.Name, ArchiveSensorList, Archive);
            AddRelationIndex(ArchiveCustomPropertyMember.Name, ArchiveCustomProperty, Archive);
            AddRelationIndex(ArchiveCalcMember.Name, ArchiveCalc, Archive);

            // Adds a Common_Name text column to the inherited Settings table.
            VspDataHelper.AddColumn(Settings, "Common_Name", typeof(string), true, false);

            // The same candidates go to four tables and AllowDataField splits them: a field X goes
            // to Archive while X_Total goes to ArchiveStart, ArchiveEnd and ArchiveDiff, so
            // Events, which lacks the suffix, lands only in Archive.
            GenerateDataFields(Archive, reportItem.SystemType, reportItem.Channels, reportInfo.DataSource);
            GenerateDataFields(ArchiveStart, reportItem.SystemType, reportItem.Channels, reportInfo.DataSource);
            GenerateDataFields(ArchiveEnd, reportItem.SystemType, reportItem.Channels, reportInfo.DataSource);
            GenerateDataFields(ArchiveDiff, reportItem.SystemType, reportItem.Channels, reportInfo.DataSource);

            ReportItemDataSetHelper.GenerateSettingsFields(ArchiveSettings, reportItem);
            ReportItemDataSetHelper.GenerateSensorFields(ArchiveSensor, reportItem);
            ReportItemDataSetHelper.GenerateSensorListFields(ArchiveSensorList, reportItem);
            ReportItemDataSetHelper.GenerateCustomPropertyFields(session, ArchiveCustomProperty, reportItem);
            ReportItemDataSetHelper.GenerateCalcFields(ArchiveCalc, reportItem, true);

            // The Alritro calculation table exists only when AllowCalcAlritro holds; otherwise
            // ArchiveCalcAlritro stays null and no relation is added.
            if (AllowCalcAlritro) {
                Tables.Add(ArchiveCalcAlritro = new DataTable("ArchiveCalcAlritroTable"));
                AddRelationIndex(ArchiveCalcAlritroMember.Name, ArchiveCalcAlritro, Archive);
                ReportItemDataSetHelper.GenerateCalcAlritroFields(session, ArchiveCalcAlritro, reportItem, true);
            }
        }
        /// <summary>
        /// Collects candidate columns in two stages: fixed fields with types set here, then, when a
        /// system type is given, the temperature and scheme fields described by SchemeInfo; each
        /// candidate passes AllowDataField with its unit group before a column is added.
        /// </summary>
        protected void GenerateDataFields(DataTable table, SchemeSystemTypeEnum? systemType, List<SchemeChannelKey> channels, ReportDataSourceEnum? dataSource) {
            var fieldNames = new Dictionary<string, Type>();
            fieldNames[ReportHelper.FieldOfName] = typeof(string);
            fieldNames[ReportHelper.FieldOfSubGroup] = typeof(int);
            fieldNames["Events"] = typeof(BitNumberGroupCollection);
            // OnOffRecords, CAARecords and InvalidData are offered only for a real system type; a
            // null or default one leaves just the three fixed fields.
            if (!VspCommonHelper.IsNullOrDefaultValue(systemType)) {
                fieldNames["OnOffRecords"] = typeof(string);
                fieldNames["CAARecords"] = typeof(string);
                fieldNames["InvalidData"] = typeof(BitNumberGroup);
            }
            // These fixed fields carry no unit group, so a sum table never keeps them.
            foreach (var fieldName in fieldNames)
                if (AllowDataField(table, fieldName.Key, null))
                    table.Columns.Add(fieldName.Key, fieldName.Value);

            if (!VspCommonHelper.IsNullOrDefaultValue(systemType)) {
                var schemeInfo = new SchemeInfo(systemType!.Value, channels);
                // The outside temperature column needs a data source with the Day flag and a
                // scheme that allows a temperature graph; it is offered under the temperature unit
                // group, which the sum rules reject.
                if (!VspCommonHelper.IsNullOrDefaultValue(dataSource) && dataSource!.Value.HasFlag(ReportDataSourceEnum.Day) && SchemeHelper.AllowTemperatureGraph(schemeInfo.SystemType))
                    if (AllowDataField(table, ReportHelper.TemperatureOutsideFieldName, MeasureUnitHelper.MeasureUnitGroups[MeasureUnitGroupTypeEnum.Temperature]))
                        VspDataHelper.AddColumn(table, ReportHelper.TemperatureOutsideFieldName, typeof(double), true, false);
                foreach (var fieldInfo in schemeInfo.GetFields("Scheme", null)) {
                    if (AllowDataField(table, fieldInfo.Name, fieldInfo.SchemeParam.CommonParam.UnitGroup)) {
                        // DataColumn does not accept Nullable<T> as a column type, so a double?
                        // parameter becomes a double column.
                        Type type = Nullable.GetUnderlyingType(fieldInfo.SchemeParam.CommonParam.DataType.Type) ?? fieldInfo.SchemeParam.CommonParam.DataType.Type;
                        VspDataHelper.AddColumn(table, fieldInfo.Name, type, true, false);
                    }
                }
            }
        }
        /// <summary>
        /// Decides by table identity: Archive takes names without the _Total suffix, the start, end
        /// and difference tables take only _Total names, a derived sum table takes non-_Total
        /// fields whose unit group is time span, energy, weight or volume, and any other table
        /// takes nothing.
        /// </summary>
        protected bool AllowDataField(DataTable table, string name, MeasureUnitGroupInfo unitGroup) {
            if (table == Archive)
                return !name.EndsWith("_Total");
            if (table == ArchiveStart || table == ArchiveEnd || table == ArchiveDiff)
                return name.EndsWith("_Total");
            if (IsSumDataTable(table)) {
                if (name.EndsWith("_Total")) return false;
                // A null unit group gives a null Type and falls to the default branch, so fields
                // without a unit group are refused.
                switch (unitGroup?.Type) {
                    case MeasureUnitGroupTypeEnum.TimeSpan:
                    case MeasureUnitGroupTypeEnum.ThermalEnergy:
                    case MeasureUnitGroupTypeEnum.ElectricEnergyActive:
                    case MeasureUnitGroupTypeEnum.ElectricEnergyReactive:
                    case MeasureUnitGroupTypeEnum.Weight:
                    case MeasureUnitGroupTypeEnum.Volume:
                        return true;
                    default:
                        return false;
                }
            }
            return false;
        }
        /// <summary>
        /// The base set has no totals table; a derived set returns true for its own one to switch
        /// on the sum rules.
        /// </summary>
        protected virtual bool IsSumDataTable(DataTable table) => false;
    }
}
