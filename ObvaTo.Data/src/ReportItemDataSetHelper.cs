/*
 * Builds the group of DataTables behind one report item inside a ReportDataSet, then lays out
 * their columns. The constructor fetches each table by name plus a postfix, creates a report data
 * member for it, and relates it either to the report table or to the matching table of a parent
 * helper, so nested helpers form a tree through Childs. GenerateFields then adds columns, and
 * AllowDataField decides which measured fields go to Archive, Start, End, Diff, Sum or Avg. CopyTo
 * and GetVspBindings pair two helpers' tables by position in AllTables. A parent must be
 * constructed before its children, and GenerateFields runs after construction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    /// <summary>
    /// Holds one report item's tables and data members. An instance is either a root, tied to the
    /// data set's report table, or a child of another helper, tied to that helper's tables.
    /// </summary>
    public class ReportItemDataSetHelper
    {
        #region Properties

        /// <summary>
        /// Filled only by child constructors, which add themselves to their parent's list. The
        /// helper itself never adds to this list.
        /// </summary>
        public List<ReportItemDataSetHelper> Childs { get; private set; }

        /// <summary>
        /// Each Report*Member is built from its table's base name plus the postfix. Its parent
        /// member is ReportDataSet.ReportMember for a root helper, or the parent helper's matching
        /// member for a child. The member's Name is also used as the name of the relation the
        /// constructor adds for that table.
        /// </summary>
        public ReportDataMember ReportArchiveMember { get; private set; }

        public ReportDataMember ReportStartMember { get; private set; }

        public ReportDataMember ReportEndMember { get; private set; }

        public ReportDataMember ReportDiffMember { get; private set; }

        public ReportDataMember ReportSumMember { get; private set; }

        public ReportDataMember ReportAvgMember { get; private set; }

        public ReportDataMember ReportActiveEventsMember { get; private set; }

        public ReportDataMember ReportCalcMember { get; private set; }

        public ReportDataMember ReportCalcAlritroMember { get; private set; }

        public ReportDataMember ReportSettingsMember { get; private set; }

        public ReportDataMember ReportSensorMember { get; private set; }

        public ReportDataMember ReportSensorListMember { get; private set; }

        public ReportDataMember ReportCustomPropertyMember { get; private set; }

        public ReportDataMember ReportTemperatureGraphMember { get; private set; }

        /// <summary>
        /// These members hang under ReportArchiveMember, one for each per-period table that can be
        /// reached from an archive row. The constructor creates them for every helper, but it adds
        /// the matching relations only for a root helper.
        /// </summary>
        public ReportDataMember ArchiveStartMember { get; private set; }

        public ReportDataMember ArchiveEndMember { get; private set; }

        public ReportDataMember ArchiveDiffMember { get; private set; }

        public ReportDataMember ArchiveSumMember { get; private set; }

        public ReportDataMember ArchiveAvgMember { get; private set; }

        public ReportDataMember ArchiveCalcMember { get; private set; }

        /// <summary>
        /// Each table is taken from the data set by its base name plus the postfix. It is the same
        /// instance that the data set holds, so columns added here show up in the data set.
        /// </summary>
        public DataTable Archive { get; private set; }

        public DataTable Start { get; private set; }

        public DataTable End { get; private set; }

        public DataTable Diff { get; private set; }

        public DataTable Sum { get; private set; }

        public DataTable Avg { get; private set; }

        public DataTable ActiveEvents { get; private set; }

        public DataTable Calc { get; private set; }

        public DataTable CalcAlritro { get; private set; }

        public DataTable Settings { get; private set; }

        public DataTable Sensor { get; private set; }

        public DataTable SensorList { get; private set; }

        public DataTable CustomProperty { get; private set; }

        public DataTable TemperatureGraph { get; private set; }

        /// <summary>
        /// Lists the tables in a fixed order. CalcAlritro is appended at the end only when the data
        /// set allows it, so the count is 13 or 14.
        /// </summary>
        public List<DataTable> AllTables { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a root helper. The empty postfix gives the plain table names, such as
        /// "ArchiveTable", and members such as "Archive" that sit under the report member.
        /// </summary>
        public ReportItemDataSetHelper(ReportDataSet dataSet) :
            this(dataSet, null, "")
        {
        }

        /// <summary>
        /// The postfix keeps the names of nested helpers apart. For example, a postfix of "2" looks
        /// up "SumTable2" and names the member and relation "Sum2". Two helpers with the same
        /// postfix in one data set would ask for the same tables and relation names.
        /// </summary>
        public ReportItemDataSetHelper(ReportDataSet dataSet, ReportItemDataSetHelper parent, string postfix)
        {
            Childs = new List<ReportItemDataSetHelper>();
            // The order of this array fixes the table indexes that CopyTo and GetVspBindings
            // depend on. Reordering it breaks the pairing between helpers built from different
            // data sets. CalcAlritro is not listed here because it only exists when
            // AllowCalcAlritro is set.
            AllTables = new DataTable[]
            {
                Archive = dataSet.GetTable("ArchiveTable" + postfix),
                Start = dataSet.GetTable("StartTable" + postfix),
                End = dataSet.GetTable("EndTable" + postfix),
                Diff = dataSet.GetTable("DiffTable" + postfix),
                Sum = dataSet.GetTable("SumTable" + postfix),
                Avg = dataSet.GetTable("AvgTable" + postfix),
                ActiveEvents = dataSet.GetTable("ActiveEventsTable" + postfix),
                Calc = dataSet.GetTable("CalcTable" + postfix),
                Settings = dataSet.GetTable("SettingsTable" + postfix),
                Sensor = dataSet.GetTable("SensorTable" + postfix),
                SensorList = dataSet.GetTable("SensorListTable" + postfix),
                CustomProperty = dataSet.GetTable("CustomPropertyTable" + postfix),
                TemperatureGraph = dataSet.GetTable("TemperatureGraphTable" + postfix)
            }.ToList();

            // The child branch reads the parent's members and tables, so the parent must be fully
            // constructed first.
            if (parent != null)
            {
                // A child registers itself as soon as it is constructed, so building a child is
                // enough to attach it to the tree.
                parent.Childs.Add(this);

                // A child's members hang under the parent's matching member rather than under the
                // report member, which nests each child table's path inside the parent's path.
                ReportArchiveMember = new ReportDataMember("Archive" + postfix, parent.ReportArchiveMember);
                ReportStartMember = new ReportDataMember("Start" + postfix, parent.ReportStartMember);
                ReportEndMember = new ReportDataMember("End" + postfix, parent.ReportEndMember);
                ReportDiffMember = new ReportDataMember("Diff" + postfix, parent.ReportDiffMember);
                ReportSumMember = new ReportDataMember("Sum" + postfix, parent.ReportSumMember);
                ReportAvgMember = new ReportDataMember("Avg" + postfix, parent.ReportAvgMember);
                ReportActiveEventsMember = new ReportDataMember("ActiveEvents" + postfix, parent.ReportActiveEventsMember);
                ReportCalcMember = new ReportDataMember("Calc" + postfix, parent.ReportCalcMember);
                ReportCalcAlritroMember = new ReportDataMember("CalcAlritro" + postfix, parent.ReportCalcAlritroMember);
                ReportSettingsMember = new ReportDataMember("Settings" + postfix, parent.ReportSettingsMember);
                ReportSensorMember = new ReportDataMember("Sensor" + postfix, parent.ReportSensorMember);
                ReportSensorListMember = new ReportDataMember("SensorList" + postfix, parent.ReportSensorListMember);
                ReportCustomPropertyMember = new ReportDataMember("CustomProperty" + postfix, parent.ReportCustomPropertyMember);
                ReportTemperatureGraphMember = new ReportDataMember("TemperatureGraph" + postfix, parent.ReportTemperatureGraphMember);

                // Archive is the only table whose child-to-parent relation goes through
                // AddRelationTimeStamp. Every other table is related with AddRelationId.
                dataSet.AddRelationTimeStamp(ReportArchiveMember.Name, Archive, parent.Archive);
                dataSet.AddRelationId(ReportStartMember.Name, Start, parent.Start);
                dataSet.AddRelationId(ReportEndMember.Name, End, parent.End);
                dataSet.AddRelationId(ReportDiffMember.Name, Diff, parent.Diff);
                dataSet.AddRelationId(ReportActiveEventsMember.Name, ActiveEvents, parent.ActiveEvents);
                dataSet.AddRelationId(ReportSumMember.Name, Sum, parent.Sum);
                dataSet.AddRelationId(ReportAvgMember.Name, Avg, parent.Avg);
                dataSet.AddRelationId(ReportCalcMember.Name, Calc, parent.Calc);
                dataSet.AddRelationId(ReportSettingsMember.Name, Settings, parent.Settings);
                dataSet.AddRelationId(ReportSensorMember.Name, Sensor, parent.Sensor);
                dataSet.AddRelationId(ReportSensorListMember.Name, SensorList, parent.SensorList);
                dataSet.AddRelationId(ReportCustomPropertyMember.Name, CustomProperty, parent.CustomProperty);
                dataSet.AddRelationId(ReportTemperatureGraphMember.Name, TemperatureGraph, parent.TemperatureGraph);
            }
            else
            {
                // For a root, every member hangs directly under ReportDataSet.ReportMember.
                ReportArchiveMember = new ReportDataMember("Archive" + postfix, ReportDataSet.ReportMember);
                ReportStartMember = new ReportDataMember("Start" + postfix, ReportDataSet.ReportMember);
                ReportEndMember = new ReportDataMember("End" + postfix, ReportDataSet.ReportMember);
                ReportDiffMember = new ReportDataMember("Diff" + postfix, ReportDataSet.ReportMember);
                ReportSumMember = new ReportDataMember("Sum" + postfix, ReportDataSet.ReportMember);
                ReportAvgMember = new ReportDataMember("Avg" + postfix, ReportDataSet.ReportMember);
                ReportActiveEventsMember = new ReportDataMember("ActiveEvents" + postfix, ReportDataSet.ReportMember);
                ReportCalcMember = new ReportDataMember("Calc" + postfix, ReportDataSet.ReportMember);
                ReportCalcAlritroMember = new ReportDataMember("CalcAlritro" + postfix, ReportDataSet.ReportMember);
                ReportSettingsMember = new ReportDataMember("Settings" + postfix, ReportDataSet.ReportMember);
                ReportSensorMember = new ReportDataMember("Sensor" + postfix, ReportDataSet.ReportMember);
                ReportSensorListMember = new ReportDataMember("SensorList" + postfix, ReportDataSet.ReportMember);
                ReportCustomPropertyMember = new ReportDataMember("CustomProperty" + postfix, ReportDataSet.ReportMember);
                ReportTemperatureGraphMember = new ReportDataMember("TemperatureGraph" + postfix, ReportDataSet.ReportMember);

                // For a root, each table is related to dataSet.Report by Id under the member's
                // name. CalcAlritro is handled further down, once the flag is checked.
                dataSet.AddRelationId(ReportArchiveMember.Name, Archive, dataSet.Report);
                dataSet.AddRelationId(ReportStartMember.Name, Start, dataSet.Report);
                dataSet.AddRelationId(ReportEndMember.Name, End, dataSet.Report);
                dataSet.AddRelationId(ReportDiffMember.Name, Diff, dataSet.Report);
                dataSet.AddRelationId(ReportActiveEventsMember.Name, ActiveEvents, dataSet.Report);
                dataSet.AddRelationId(ReportSumMember.Name, Sum, dataSet.Report);
                dataSet.AddRelationId(ReportAvgMember.Name, Avg, dataSet.Report);
                dataSet.AddRelationId(ReportCalcMember.Name, Calc, dataSet.Report);
                dataSet.AddRelationId(ReportCustomPropertyMember.Name, CustomProperty, dataSet.Report);
                dataSet.AddRelationId(ReportSensorMember.Name, Sensor, dataSet.Report);
                dataSet.AddRelationId(ReportSensorListMember.Name, SensorList, dataSet.Report);
                dataSet.AddRelationId(ReportSettingsMember.Name, Settings, dataSet.Report);
                dataSet.AddRelationId(ReportTemperatureGraphMember.Name, TemperatureGraph, dataSet.Report);
            }

            // This must run after the member block above, because ReportCalcAlritroMember is
            // already assigned there even when no table backs it. When the flag is off,
            // CalcAlritro stays null.
            if (dataSet.AllowCalcAlritro)
            {
                // Appending after the fixed list keeps the first 13 indexes the same whether or
                // not the flag is set.
                AllTables.Add(CalcAlritro = dataSet.GetTable("CalcAlritroTable" + postfix));
                if (parent != null)
                {
                    // In the child case this passes parent.CalcAlritro, which is set only if the
                    // parent was built with the flag on.
                    dataSet.AddRelationId(ReportCalcAlritroMember.Name, CalcAlritro, parent.CalcAlritro);
                }
                else
                {
                    dataSet.AddRelationId(ReportCalcAlritroMember.Name, CalcAlritro, dataSet.Report);
                }
            }

            // The names differ from the top-level members ("StartOfArchive" rather than "Start"),
            // so the relation names added below do not clash with the ones added above.
            ArchiveStartMember = new ReportDataMember("StartOfArchive" + postfix, ReportArchiveMember);
            ArchiveEndMember = new ReportDataMember("EndOfArchive" + postfix, ReportArchiveMember);
            ArchiveDiffMember = new ReportDataMember("DiffOfArchive" + postfix, ReportArchiveMember);
            ArchiveSumMember = new ReportDataMember("SumOfArchive" + postfix, ReportArchiveMember);
            ArchiveAvgMember = new ReportDataMember("AvgOfArchive" + postfix, ReportArchiveMember);
            ArchiveCalcMember = new ReportDataMember("CalcOfArchive" + postfix, ReportArchiveMember);

            // Only a root relates Start, End, Diff, Sum, Avg and Calc to its own Archive table. In
            // a child helper these six members exist, but no relation is added under their names.
            if (parent == null)
            {
                dataSet.AddRelationId(ArchiveStartMember.Name, Start, Archive);
                dataSet.AddRelationId(ArchiveEndMember.Name, End, Archive);
                dataSet.AddRelationId(ArchiveDiffMember.Name, Diff, Archive);
                dataSet.AddRelationId(ArchiveSumMember.Name, Sum, Archive);
                dataSet.AddRelationId(ArchiveAvgMember.Name, Avg, Archive);
                dataSet.AddRelationId(ArchiveCalcMember.Name, Calc, Archive);
            }
        }

        #endregion

        #region Методы

        /// <summary>
        /// Static. It shapes the Settings table from the report item alone. Equip_ and Common_
        /// columns are always added, while Scheme_ columns depend on the system type and on what
        /// SchemeHelper reports for it.
        /// </summary>
        public static void GenerateSettingsFields(DataTable table, ReportItemInfo reportItem)
        {
            VspDataHelper.AddColumn(table, "Equip_Id", typeof(int), true, false);
            VspDataHelper.AddColumn(table, "Equip_Name", typeof(string), true, false);
            VspDataHelper.AddColumn(table, "Equip_Consumer", typeof(string), true, false);
            VspDataHelper.AddColumn(table, "Equip_EquipType", typeof(string), true, false);
            VspDataHelper.AddColumn(table, "Equip_SerialNumber", typeof(string), true, false);
            VspDataHelper.AddColumn(table, "Equip_Address", typeof(string), true, false);
            VspDataHelper.AddColumn(table, "Equip_Contract", typeof(string), true, false);
            VspDataHelper.AddColumn(table, "Equip_Gmin", typeof(string), true, false);
            VspDataHelper.AddColumn(table, "Equip_Gmax", typeof(string), true, false);
            VspDataHelper.AddColumn(table, "Equip_Tхв", typeof(string), true, false);
            VspDataHelper.AddColumn(table, "Equip_Pхв", typeof(string), true, false);
            VspDataHelper.AddColumn(table, "Equip_LastChecking", typeof(DateTime), true, false);
            VspDataHelper.AddColumn(table, "Equip_NextChecking", typeof(DateTime), true, false);
            VspDataHelper.AddColumn(table, "Equip_CrcSettings", typeof(string), true, false);
            VspDataHelper.AddColumn(table, "Equip_CrcSoftware", typeof(string), true, false);
            VspDataHelper.AddColumn(table, "Equip_CrcCalibration", typeof(string), true, false);
            VspDataHelper.AddColumn(table, "Equip_TimeSpan", typeof(double), true, false);
            VspDataHelper.AddColumn(table, "Equip_SoftwareVersion", typeof(string), true, false);
            // Formatting an enum value gives its member name, so this adds
            // Equip_LastDateArchiveHour, Equip_LastDateArchiveDay and Equip_LastDateArchiveMonth,
            // all as DateTime.
            foreach (var item in new[] { ArchiveTypeEnum.Hour, ArchiveTypeEnum.Day, ArchiveTypeEnum.Month })
            {
                VspDataHelper.AddColumn(table, string.Format("Equip_LastDateArchive{0}", item), typeof(DateTime), true, false);
            }
            //Схема
            if (!reportItem.SystemType.IsNullOrDefaultValue())
            {
                // This block is reached only when SystemType is neither null nor its default
                // value. Without a system type, the table has no Scheme_ columns at all.
                VspDataHelper.AddColumn(table, "Scheme_Id", typeof(int), true, false);
                VspDataHelper.AddColumn(table, "Scheme_Name", typeof(string), true, false);
                VspDataHelper.AddColumn(table, "Scheme_Address", typeof(string), true, false);
                VspDataHelper.AddColumn(table, "Scheme_Consumer", typeof(string), true, false);
                VspDataHelper.AddColumn(table, "Scheme_ContractNumber", typeof(string), true, false);
                VspDataHelper.AddColumn(table, "Scheme_NodeTypeId", typeof(int), true, false);
                VspDataHelper.AddColumn(table, "Scheme_NodeTypeText", typeof(string), true, false);
                VspDataHelper.AddColumn(table, "Scheme_NextChecking", typeof(string), true, false);
                VspDataHelper.AddColumn(table, "Scheme_NodeName", typeof(string), true, false);
                VspDataHelper.AddColumn(table, "Scheme_SchemeTypeName", typeof(string), true, false); //Название схемы
                // The three SchemeHelper checks are independent, so a system type can add any mix
                // of the heat, temperature graph and season column groups.
                if (SchemeHelper.IsHaveHeat(reportItem.SystemType.Value))
                {
                    VspDataHelper.AddColumn(table, "Scheme_ContractThermalPowerSO", typeof(double), true, false);
                    VspDataHelper.AddColumn(table, "Scheme_ContractThermalPowerSV", typeof(double), true, false);
                    VspDataHelper.AddColumn(table, "Scheme_ContractThermalPowerGVS", typeof(double), true, false);
                    VspDataHelper.AddColumn(table, "Scheme_ContractThermalPowerLosses", typeof(double), true, false);
                    VspDataHelper.AddColumn(table, "Scheme_ContractThermalPowerLossesGVS", typeof(double), true, false);
                    VspDataHelper.AddColumn(table, "Scheme_ContractExpenseVolumeGVS", typeof(double), true, false);
                    VspDataHelper.AddColumn(table, "Scheme_ContractTemperatureIndoor", typeof(double), true, false);
                    VspDataHelper.AddColumn(table, "Scheme_ContractFormula", typeof(string), true, false);
                }
                if (SchemeHelper.AllowTemperatureGraph(reportItem.SystemType.Value))
                {
                    VspDataHelper.AddColumn(table, "Scheme_TemperatureGraphName", typeof(string), true, false);
                    VspDataHelper.AddColumn(table, "Scheme_TemperatureInside", typeof(double), true, false);
                    VspDataHelper.AddColumn(table, "Scheme_TemperatureOutside", typeof(double), true, false);
                }
                if (SchemeHelper.IsHaveSeasons(reportItem.SystemType.Value))
                {
                    VspDataHelper.AddColumn(table, "Scheme_SeasonId", typeof(int), true, false);
                    VspDataHelper.AddColumn(table, "Scheme_SeasonText", typeof(string), true, false);
                }
            }
            // The Common_ columns come last and do not depend on the system type.
            VspDataHelper.AddColumn(table, "Common_Name", typeof(string), true, false);
            VspDataHelper.AddColumn(table, "Common_Address", typeof(string), true, false);
            VspDataHelper.AddColumn(table, "Common_Consumer", typeof(string), true, false);
            VspDataHelper.AddColumn(table, "Common_Contract", typeof(string), true, false);
        }

        /// <summary>
        /// Enumerating the query loads every DbCustomProperty through the session, so each call
        /// reads the custom property list. Each property becomes a column named by its Code, and
        /// the column type comes from CustomPropertyHelper.GetType.
        /// </summary>
        public static void GenerateCustomPropertyFields(Session session, DataTable table, ReportItemInfo reportItem)
        {
            foreach (var customProperty in session.Query<DbCustomProperty>())
            {
                // ObjectTypes is cast to the flags enum, so a single property can target several
                // object kinds. A property flagged for both Equip and MeasureScheme yields two
                // columns, for example "Equip_X" and "Scheme_X" for a code of "X".
                if (((CustomPropertyObjectTypeEnum)customProperty.ObjectTypes).HasFlag(CustomPropertyObjectTypeEnum.Equip))
                {
                    VspDataHelper.AddColumn(table, "Equip_" + customProperty.Code, CustomPropertyHelper.GetType(customProperty), true, false);
                }
                // Scheme_ custom columns follow the same rule as the Scheme_ settings columns:
                // they are skipped when SystemType is null or default.
                if (!reportItem.SystemType.IsNullOrDefaultValue() && ((CustomPropertyObjectTypeEnum)customProperty.ObjectTypes).HasFlag(CustomPropertyObjectTypeEnum.MeasureScheme))
                {
                    VspDataHelper.AddColumn(table, "Scheme_" + customProperty.Code, CustomPropertyHelper.GetType(customProperty), true, false);
                }
            }
        }

        /// <summary>
        /// Adds calculated heat columns to the Calc table, all of type double. When the system type
        /// has no heat, nothing is added and the table stays without columns.
        /// </summary>
        public static void GenerateCalcFields(DataTable table, ReportItemInfo reportItem, bool includeAvg = true)
        {
            // Only a null SystemType is skipped here. A default, non-null value still reaches
            // IsHaveHeat, unlike the IsNullOrDefaultValue checks used by the other generators.
            if (reportItem.SystemType != null)
            {
                if (SchemeHelper.IsHaveHeat(reportItem.SystemType.Value))
                {
                    VspDataHelper.AddColumn(table, "TimeIdleSO", typeof(double), true, false);
                    VspDataHelper.AddColumn(table, "TimeIdleGVS", typeof(double), true, false);
                    VspDataHelper.AddColumn(table, "ThermalEnergyLosses", typeof(double), true, false);
                    VspDataHelper.AddColumn(table, "ThermalEnergyLossesTS", typeof(double), true, false);
                    VspDataHelper.AddColumn(table, "ThermalEnergyLossesSO", typeof(double), true, false);
                    VspDataHelper.AddColumn(table, "ThermalEnergyLossesGVS", typeof(double), true, false);
                    VspDataHelper.AddColumn(table, "ThermalEnergyTS", typeof(double), true, false);
                    VspDataHelper.AddColumn(table, "ThermalEnergySO", typeof(double), true, false);
                    VspDataHelper.AddColumn(table, "ThermalEnergyGVS", typeof(double), true, false);
                    VspDataHelper.AddColumn(table, "WeightTS", typeof(double), true, false);
                    VspDataHelper.AddColumn(table, "WeightSO", typeof(double), true, false);
                    VspDataHelper.AddColumn(table, "WeightGVS", typeof(double), true, false);
                    VspDataHelper.AddColumn(table, "VolumeTS", typeof(double), true, false);
                    VspDataHelper.AddColumn(table, "VolumeSO", typeof(double), true, false);
                    VspDataHelper.AddColumn(table, "VolumeGVS", typeof(double), true, false);
                    VspDataHelper.AddColumn(table, "ThermalEnergyCorrectionTS", typeof(double), true, false);
                    VspDataHelper.AddColumn(table, "ThermalEnergyCorrectionSO", typeof(double), true, false);
                    VspDataHelper.AddColumn(table, "ThermalEnergyCorrectionGVS", typeof(double), true, false);
                    VspDataHelper.AddColumn(table, "WeightCorrectionTS", typeof(double), true, false);
                    VspDataHelper.AddColumn(table, "WeightCorrectionSO", typeof(double), true, false);
                    VspDataHelper.AddColumn(table, "WeightCorrectionGVS", typeof(double), true, false);
                    VspDataHelper.AddColumn(table, "VolumeCorrectionTS", typeof(double), true, false);
                    VspDataHelper.AddColumn(table, "VolumeCorrectionSO", typeof(double), true, false);
                    VspDataHelper.AddColumn(table, "VolumeCorrectionGVS", typeof(double), true, false);
                    VspDataHelper.AddColumn(table, "ThermalEnergyAvgToPeriodSO", typeof(double), true, false);
                    VspDataHelper.AddColumn(table, "ThermalEnergyAvgToPeriodGVS", typeof(double), true, false);
                    VspDataHelper.AddColumn(table, "WeightAvgToPeriodGVS", typeof(double), true, false);
                    VspDataHelper.AddColumn(table, "VolumeAvgToPeriodGVS", typeof(double), true, false);
                    VspDataHelper.AddColumn(table, "ThermalEnergyContractSO", typeof(double), true, false);
                    VspDataHelper.AddColumn(table, "ThermalEnergyContractGVS", typeof(double), true, false);
                    VspDataHelper.AddColumn(table, "VolumeContractGVS", typeof(double), true, false);
                    // GenerateFields uses the default of true. A caller passing false gets every
                    // heat column except the three outdoor temperature ones.
                    if (includeAvg)
                    {
                        VspDataHelper.AddColumn(table, "TemperatureOutside", typeof(double), true, false);
                        VspDataHelper.AddColumn(table, "TemperatureOutsideForTimeWork", typeof(double), true, false);
                        VspDataHelper.AddColumn(table, "TemperatureOutsideForTimeIdle", typeof(double), true, false);
                    }
                }

            }
        }

        /// <summary>
        /// Adds columns to the CalcAlritro table only for system types that have heat. The twelve
        /// value names in the loop all become double columns.
        /// </summary>
        public static void GenerateCalcAlritroFields(Session session, DataTable table, ReportItemInfo reportItem, bool includeStatus = true)
        {
            if (reportItem.SystemType != null)
            {
                if (SchemeHelper.IsHaveHeat(reportItem.SystemType.Value))
                {
                    // When includeStatus is true, the StatusId, StatusText and Note columns come
                    // before the value columns. GenerateFields uses the default of true.
                    if (includeStatus)
                    {
                        VspDataHelper.AddColumn(table, "StatusId", typeof(int), true, false);
                        VspDataHelper.AddColumn(table, "StatusText", typeof(string), true, false);
                        VspDataHelper.AddColumn(table, "Note", typeof(string), true, false);
                    }
                    foreach (var columnName in new[] { "Q", "Qmeas", "Qcorr", "Qh", "Qhws", "M", "Mcorr", "V", "Vcorr", "Tperiod", "Twork", "Terr" })
                    {
                        VspDataHelper.AddColumn(table, columnName, typeof(double), true, false);
                    }
                }
            }
        }

        /// <summary>
        /// Fills the column layout of every table in one pass. Calc is always generated.
        /// CalcAlritro is generated only when it was created, which means AllowCalcAlritro was set
        /// at construction.
        /// </summary>
        public void GenerateFields(Session session, ReportItemInfo reportItem, ReportDataSourceEnum dataSource)
        {
            // The six data tables all go through the same generator. AllowDataField, which checks
            // which of this helper's tables is being filled, decides which fields each table
            // actually receives.
            GenerateDataFields(Archive, reportItem, dataSource);
            GenerateDataFields(Start, reportItem, dataSource);
            GenerateDataFields(End, reportItem, dataSource);
            GenerateDataFields(Diff, reportItem, dataSource);
            GenerateDataFields(Sum, reportItem, dataSource);
            GenerateDataFields(Avg, reportItem, dataSource);
            //ActiveEvents
            VspDataHelper.AddColumn(ActiveEvents, "Number", typeof(string), true, false);
            VspDataHelper.AddColumn(ActiveEvents, "Name", typeof(string), true, false);
            // Settings, Sensor, SensorList and TemperatureGraph are shaped only by the static
            // generators, so their layout does not depend on dataSource.
            GenerateSettingsFields(Settings, reportItem);
            GenerateSensorFields(Sensor, reportItem);
            GenerateSensorListFields(SensorList, reportItem);
            GenerateCustomPropertyFields(session, CustomProperty, reportItem);
            GenerateTemperatureGraphFields(TemperatureGraph);
            GenerateCalcFields(Calc, reportItem);
            if (CalcAlritro != null)
            {
                GenerateCalcAlritroFields(session, CalcAlritro, reportItem);
            }
        }

        public void CopyTo(ReportItemDataSetHelper to)
        {
            // This relies on both helpers listing their tables in the same order, because tables
            // are matched by index. That holds because the constructor builds the list the same
            // way each time. CalcAlritro is appended last, so it only lines up when both data sets
            // agree on AllowCalcAlritro.
            for (var i = 0; i < AllTables.Count; i++)
            {
                // Tables are reached by index on both sides, so `to` must have at least as many
                // tables as this helper. Otherwise the list indexer throws partway through, after
                // the earlier tables have already been copied.
                VspDataHelper.CopyTo(AllTables[i], to.AllTables[i]);
            }
        }

        /// <summary>
        /// Translates bindings that name `to`'s tables into bindings that name this helper's tables
        /// at the same position, keeping the field. For example, with `to` built with postfix "1"
        /// and this as a root, a binding on "SumTable1" becomes one on "SumTable".
        /// </summary>
        public HashSet<VspBinding> GetVspBindings(ReportItemDataSetHelper to, HashSet<VspBinding> toBindings)
        {
            var res = new HashSet<VspBinding>();
            foreach (var binding in toBindings)
            {
                for (var i = 0; i < AllTables.Count; i++)
                {
                    // Table names are compared exactly. A binding whose table is not in `to`'s
                    // list produces nothing, so it is dropped from the result.
                    if (binding.Table == to.AllTables[i].TableName)
                    {
                        // The result is a new set, and toBindings is left unchanged. Duplicates
                        // collapse according to VspBinding's own equality.
                        res.Add(new VspBinding(AllTables[i].TableName, binding.Field));
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Builds the column set of one data table. It adds the base fields first, then the
        /// equipment type's fields, then the scheme's fields. Base and equipment fields are added
        /// with Columns.Add, which throws DuplicateNameException if the name already exists, so the
        /// same table cannot be generated twice.
        /// </summary>
        private void GenerateDataFields(DataTable table, ReportItemInfo reportItem, ReportDataSourceEnum dataSource)
        {
            // The dictionary only collects name and type pairs for the filter loop below. Each of
            // these names is tested against AllowDataField like any other field.
            var fields = new Dictionary<string, Type>();
            fields[ReportHelper.TimeFieldName] = typeof(DateTime);
            fields["ArchivePeriod"] = typeof(double);
            fields["TimeArchive"] = typeof(DateTime);
            fields["TimeReportStart"] = typeof(DateTime);
            fields["TimeContractStart"] = typeof(DateTime);
            fields["TimeContractEnd"] = typeof(DateTime);
            fields["Events"] = typeof(BitNumberGroupCollection);
            fields["IsEmpty"] = typeof(bool);
            foreach (var item in fields)
            {
                // A null unit group means that, in Sum and Avg, only the names AllowDataField
                // lists by hand get through. Traced through the filter, IsEmpty and TimeArchive
                // stay in Archive, Start and End, while ArchivePeriod and Events reach Archive and
                // Sum.
                if (AllowDataField(table, item.Key, null))
                {
                    table.Columns.Add(item.Key, item.Value);
                }
            }
            //Оборудование
            if (!reportItem.EquipTypeCode.IsNullOrDefaultValue())
            {
                EquipTypeInfo equipType;
                // If the equipment type code is not found, no equipment columns are added and no
                // error is raised.
                if (EquipTypeHelper.TryFindEquipType(reportItem.EquipTypeCode.Value, out equipType))
                {
                    foreach (var item in ReportViewHelper.GetAllFields(equipType, dataSource))
                    {
                        // The filter tests TableFieldInfo.Name, but the column is created with
                        // item.Name, so the "_Total" suffix rule applies to the underlying field
                        // name.
                        if (item.TableFieldInfo != null && item.TableFieldInfo.Name != "Time") //Первичное поле не добавляем т.к. оно общее для всех объектов
                        {
                            if (AllowDataField(table, item.TableFieldInfo.Name, item.TableFieldInfo.Settings?.MeasureUnitGroup))
                            {
                                // A DataColumn cannot hold a Nullable<T> type, so the underlying
                                // type is used. Null values are stored as DBNull instead.
                                var type = Nullable.GetUnderlyingType(item.TableFieldInfo.StorePresent.DataType.Type) ?? item.TableFieldInfo.StorePresent.DataType.Type;
                                // EquipEventBitNumberGroup columns are stored as BitNumberGroup,
                                // the same type the scheme's InvalidData column uses.
                                if (type == typeof(EquipEventBitNumberGroup))
                                {
                                    type = typeof(BitNumberGroup);
                                }
                                table.Columns.Add(new DataColumn(item.Name, type));
                            }
                        }
                    }
                }
            }
            //Схема
            if (!reportItem.SystemType.IsNullOrDefaultValue())
            {
                // The scheme is rebuilt from the system type and channels on every call, so each
                // data table builds its own SchemeInfo.
                var scheme = new SchemeInfo(reportItem.SystemType.Value, reportItem.Channels);
                // The outdoor temperature column needs a data source that includes Day and a
                // system type that allows a temperature graph. With the Temperature unit group, it
                // passes the filter only for Archive and Avg.
                if (dataSource.HasFlag(ReportDataSourceEnum.Day) && SchemeHelper.AllowTemperatureGraph(scheme.SystemType))
                {
                    if (AllowDataField(table, ReportHelper.TemperatureOutsideFieldName, MeasureUnitHelper.MeasureUnitGroups[MeasureUnitGroupTypeEnum.Temperature]))
                    {
                        VspDataHelper.AddColumn(table, ReportHelper.TemperatureOutsideFieldName, typeof(double), true, false);
                    }
                }
                // The season columns skip AllowDataField, so every one of the six data tables gets
                // them whenever the system type has seasons.
                if (SchemeHelper.IsHaveSeasons(scheme.SystemType))
                {
                    VspDataHelper.AddColumn(table, ReportHelper.SeasonIdFieldName, typeof(int), true, false);
                    VspDataHelper.AddColumn(table, ReportHelper.SeasonTextFieldName, typeof(string), true, false);
                }
                // Scheme fields follow the same rules as equipment fields: they are filtered by
                // their unit group and stored with their non-nullable type.
                foreach (var field in scheme.GetFields("Scheme"))
                {
                    if (AllowDataField(table, field.Name, field.SchemeParam.CommonParam.UnitGroup))
                    {
                        var type = Nullable.GetUnderlyingType(field.SchemeParam.CommonParam.DataType.Type) ?? field.SchemeParam.CommonParam.DataType.Type;
                        VspDataHelper.AddColumn(table, field.Name, type, true, false);
                    }
                }
                // This needs three things at once: the global AllowHourPower flag, the Archive
                // table, and a data source that includes Day. Then only an ES system type gets the
                // three Pmax columns.
                if (VspGlobal.AllowHourPower && table == Archive && dataSource.HasFlag(ReportDataSourceEnum.Day))
                {
                    if (reportItem.SystemType.Value.HasFlag(SchemeSystemTypeEnum.ES))
                    {
                        VspDataHelper.AddColumn(table, "PmaxDay", typeof(double), true, false);
                        VspDataHelper.AddColumn(table, "PmaxMorning", typeof(double), true, false);
                        VspDataHelper.AddColumn(table, "PmaxEvening", typeof(double), true, false);
                    }
                }
                // Archive and Sum both carry OnOffRecords and CAARecords, but with different
                // types: typed record collections in Archive and strings in Sum. InvalidData is a
                // BitNumberGroup in both.
                if (table == Archive && AllowDataField(table, "OnOffRecords", null))
                {
                    VspDataHelper.AddColumn(table, "OnOffRecords", typeof(MeasureSchemeOnOffRecordCollection), true, false);
                }
                if (table == Archive && AllowDataField(table, "CAARecords", null))
                {
                    VspDataHelper.AddColumn(table, "CAARecords", typeof(MeasureSchemeCommercialApprovalAbsenceRecordCollection), true, false);
                }
                if (table == Archive && AllowDataField(table, "InvalidData", null))
                {
                    VspDataHelper.AddColumn(table, "InvalidData", typeof(BitNumberGroup), true, false);
                }
                if (table == Sum && AllowDataField(table, "OnOffRecords", null))
                {
                    VspDataHelper.AddColumn(table, "OnOffRecords", typeof(string), true, false);
                }
                if (table == Sum && AllowDataField(table, "CAARecords", null))
                {
                    VspDataHelper.AddColumn(table, "CAARecords", typeof(string), true, false);
                }
                if (table == Sum && AllowDataField(table, "InvalidData", null))
                {
                    VspDataHelper.AddColumn(table, "InvalidData", typeof(BitNumberGroup), true, false);
                }
            }
        }

        /// <summary>
        /// Decides whether a field belongs in a data table, matching the table by reference against
        /// this helper's properties. Any table outside the six data tables gets false.
        /// </summary>
        private bool AllowDataField(DataTable table, string name, MeasureUnitGroupInfo unitGroup)
        {
            // Archive accepts every field, so the equipment and scheme generators give it their
            // full column set.
            if (table == Archive)
            {
                return true;
            }
            // Start and End keep only the time stamp fields and cumulative fields whose name ends
            // in "_Total". For example, "Q_Total" passes and "Q" does not.
            if (table == Start || table == End)
            {
                if (name == ReportHelper.TimeFieldName || name == "TimeArchive" || name == "TimeReportStart" || name == "TimeContractStart" || name == "TimeContractEnd")
                {
                    return true;
                }
                return name.EndsWith("_Total");
            }
            // Diff keeps only "_Total" fields, so it has no time column of its own.
            if (table == Diff)
            {
                return name.EndsWith("_Total");
            }
            if (table == Sum || table == Avg)
            {
                // These fields go only to Sum. Avg never receives them, even though this block
                // also handles Avg.
                if (name == "ArchivePeriod" || name == "Events" || name == "OnOffRecords" || name == "CAARecords" || name == "InvalidData")
                {
                    return table == Sum;
                }
                // "_Total" fields belong to Start, End and Diff, so Sum and Avg never carry them,
                // whatever their unit group.
                if (name.EndsWith("_Total"))
                {
                    return false;
                }
                // Amount-like unit groups (energy, weight, volume, time span) go to Sum, and rate
                // or level-like groups go to Avg. For example, a Pressure field reaches Archive
                // and Avg, and a Volume field reaches Archive and Sum.
                switch (unitGroup?.Type)
                {
                    case MeasureUnitGroupTypeEnum.TimeSpan:
                    case MeasureUnitGroupTypeEnum.ThermalEnergy:
                    case MeasureUnitGroupTypeEnum.ElectricEnergyActive:
                    case MeasureUnitGroupTypeEnum.ElectricEnergyReactive:
                    case MeasureUnitGroupTypeEnum.Weight:
                    case MeasureUnitGroupTypeEnum.Volume:
                        return table == Sum;
                    case MeasureUnitGroupTypeEnum.Temperature:
                    case MeasureUnitGroupTypeEnum.ElectricPowerActive:
                    case MeasureUnitGroupTypeEnum.ElectricPowerReactive:
                    case MeasureUnitGroupTypeEnum.WeightExpense:
                    case MeasureUnitGroupTypeEnum.VolumeExpense:
                    case MeasureUnitGroupTypeEnum.ThermalEnergyOnVolume:
                    case MeasureUnitGroupTypeEnum.Pressure:
                    case MeasureUnitGroupTypeEnum.Velocity:
                    case MeasureUnitGroupTypeEnum.Level:
                        return table == Avg;
                }
                // A null unit group, or a group not listed above, keeps the field out of both Sum
                // and Avg.
                return false;
            }
            return false;
        }

        /// <summary>
        /// For each scheme parameter that has a sensor, adds a block of columns named with that
        /// parameter's field name as the prefix. Without a system type, the Sensor table gets no
        /// columns.
        /// </summary>
        public static void GenerateSensorFields(DataTable table, ReportItemInfo reportItem)
        {
            if (!reportItem.SystemType.IsNullOrDefaultValue())
            {
                var scheme = new SchemeInfo(reportItem.SystemType.Value, reportItem.Channels);
                foreach (var schemeParam in scheme.AllSchemeParams)
                {
                    var sensorType = schemeParam.CommonParam.Sensor;
                    if (sensorType != SensorTypeEnum.None)
                    {
                        // For example, a field name of "V1" gives "V1_Name", "V1_SerialNumber",
                        // and so on, plus "V1_ImpulseWeight" when the sensor is a volume expense
                        // sensor.
                        var prefix = schemeParam.GetFieldName() + "_";
                        GenerateSensorCommonFields(table, prefix);

                        if (sensorType == SensorTypeEnum.ExpenseVolume)
                        {
                            GenerateExpVolumeSensorFields(table, prefix);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shapes the list table without any prefix, so every sensor shares the same columns. The
        /// common and type and channel columns are added even when there is no system type.
        /// </summary>
        public static void GenerateSensorListFields(DataTable table, ReportItemInfo reportItem)
        {
            GenerateSensorCommonFields(table, string.Empty);

            VspDataHelper.AddColumn(table, "SensorTypeId", typeof(int), true, false);
            VspDataHelper.AddColumn(table, "SensorType", typeof(string), true, false);
            VspDataHelper.AddColumn(table, "Channel", typeof(string), true, false);
            VspDataHelper.AddColumn(table, "ChannelType", typeof(string), true, false);
            VspDataHelper.AddColumn(table, "ChannelTypeId", typeof(int), true, false);
            VspDataHelper.AddColumn(table, "ChannelNumber", typeof(int), true, false);

            if (!reportItem.SystemType.IsNullOrDefaultValue())
            {
                var scheme = new SchemeInfo(reportItem.SystemType.Value, reportItem.Channels);
                // A single ImpulseWeight column is added if any parameter has a volume expense
                // sensor. Parameters with a null CommonParam are skipped by the check.
                if (scheme.AllSchemeParams.Any(schemeParam => schemeParam.CommonParam != null && schemeParam.CommonParam.Sensor == SensorTypeEnum.ExpenseVolume))
                {
                    GenerateExpVolumeSensorFields(table, "");
                }
            }
        }

        /// <summary>
        /// Every sensor gets these nine columns. With an empty prefix they become plain names, such
        /// as "Name" and "DN".
        /// </summary>
        private static void GenerateSensorCommonFields(DataTable table, string prefix)
        {
            VspDataHelper.AddColumn(table, prefix + "Name", typeof(string), true, false);
            VspDataHelper.AddColumn(table, prefix + "EquipType", typeof(string), true, false);
            VspDataHelper.AddColumn(table, prefix + "SerialNumber", typeof(string), true, false);
            VspDataHelper.AddColumn(table, prefix + "LastChecking", typeof(DateTime), true, false);
            VspDataHelper.AddColumn(table, prefix + "NextChecking", typeof(DateTime), true, false);
            VspDataHelper.AddColumn(table, prefix + "DN", typeof(double), true, false);
            VspDataHelper.AddColumn(table, prefix + "RelativeAccuracy", typeof(double), true, false);
            VspDataHelper.AddColumn(table, prefix + "Min", typeof(double), true, false);
            VspDataHelper.AddColumn(table, prefix + "Max", typeof(double), true, false);
        }

        /// <summary>
        /// Only volume expense sensors get this extra column. It is stored as a string.
        /// </summary>
        private static void GenerateExpVolumeSensorFields(DataTable table, string prefix)
        {
            VspDataHelper.AddColumn(table, prefix + "ImpulseWeight", typeof(string), true, false);
        }

        /// <summary>
        /// Adds three double columns. The result depends on nothing but the table passed in.
        /// </summary>
        public static void GenerateTemperatureGraphFields(DataTable table)
        {
            VspDataHelper.AddColumn(table, "Tnv", typeof(double), true, false);
            VspDataHelper.AddColumn(table, "T1", typeof(double), true, false);
            VspDataHelper.AddColumn(table, "T2", typeof(double), true, false);
        }

        #endregion
    }
}
