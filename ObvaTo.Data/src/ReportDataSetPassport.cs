/*
 * Builds the data set for a passport report. OnInit adds Sensor, SensorList and TemperatureGraph
 * tables and links each one to the Report table through AddRelationId, using the static members'
 * names. It then generates columns for these tables and for the inherited Settings and
 * CustomProperty tables from the single reportInfo.ReportItem. OnGetFieldDisplayName gives the
 * archive member no display name and defers every other path to the base class.
 */
namespace ObvaTo.Data {
    using System.ComponentModel;
    using System.Data;
    using DevExpress.Xpo;

    public class ReportDataSetPassport : ReportDataSet, IPassportData {
        /// <summary>
        /// The Name of each of these three members is used as the relation name in OnInit.
        /// </summary>
        public static readonly ReportDataMember SensorMember = new ReportDataMember("Sensor", ReportArchiveMember);
        public static readonly ReportDataMember SensorListMember = new ReportDataMember("SensorList", ReportArchiveMember);

        public static readonly ReportDataMember TemperatureGrapgMember =
            new ReportDataMember("TemperatureGraph", ReportArchiveMember);

        [Browsable(false)]
        public DataTable Sensor { get; private set; }
        [Browsable(false)]
        public DataTable SensorList { get; private set; }
        [Browsable(false)]
        public DataTable TemperatureGraph { get; private set; }

        protected override void OnInit(Session session, IReportInfo reportInfo) {
            base.OnInit(session, reportInfo);
            // The tables join the set before the relations are created, because a DataSet relation
            // can only link tables already in that set.
            Tables.Add(Sensor = new DataTable("SensorTable"));
            Tables.Add(SensorList = new DataTable("SensorListTable"));
            Tables.Add(TemperatureGraph = new DataTable("TemperatureGraphTable"));
            AddRelationId(SensorMember.Name, Sensor, Report);
            AddRelationId(SensorListMember.Name, SensorList, Report);
            AddRelationId(TemperatureGrapgMember.Name, TemperatureGraph, Report);
            ReportItemDataSetHelper.GenerateSettingsFields(Settings, reportInfo.ReportItem);
            ReportItemDataSetHelper.GenerateSensorFields(Sensor, reportInfo.ReportItem);
            ReportItemDataSetHelper.GenerateSensorListFields(SensorList, reportInfo.ReportItem);
            ReportItemDataSetHelper.GenerateCustomPropertyFields(session, CustomProperty, reportInfo.ReportItem);
            // The temperature-graph columns take no report item, unlike the other generators.
            ReportItemDataSetHelper.GenerateTemperatureGraphFields(TemperatureGraph);
        }

        /// <summary>
        /// fieldAccessors must hold at least one entry, or indexing its last element throws
        /// IndexOutOfRangeException.
        /// </summary>
        protected override bool OnGetFieldDisplayName(string[] fieldAccessors, out string result) {
            // A path ending in ReportArchiveMember's name returns true with a null result. Any
            // other path, including one that only passes through that member, goes to the base
            // class.
            if (fieldAccessors[fieldAccessors.Length - 1] == ReportArchiveMember.Name) {
                result = null;
                return true;
            }
            return base.OnGetFieldDisplayName(fieldAccessors, out result);
        }
    }
}
