/*
 * Extends the summary data set with per-report totals. After the base archive tables are built, it
 * adds a Sum table for data fields and a SumCalc table for calculated fields, each related to both
 * the Report and Archive tables, plus an Alritro variant when allowed. Overriding IsSumDataTable
 * routes the Sum table through the base field filter's sum rules.
 */
using DevExpress.Xpo;
using System.ComponentModel;
using System.Data;

namespace ObvaTo.Data {
    public class ReportDataSetSummary : ReportDataSetSummaryBase {
        /// <summary>
        /// Each member supplies the name under which a table or relation is registered; the table
        /// members have no parent, while the relation members hang under the report or archive
        /// member.
        /// </summary>
        public static readonly ReportDataMember
                SumMember = new ReportDataMember("SumTable", null),
                SumCalcMember = new ReportDataMember("SumCalcTable", null),
                SumCalcAlritroMember = new ReportDataMember("SumCalcAlritroTable", null),
                ReportSumMember = new ReportDataMember("Sum", ReportMember),
                ReportSumCalcMember = new ReportDataMember("SumCalc", ReportMember),
                ReportSumCalcAlritroMember = new ReportDataMember("SumCalcAlritro", ReportMember),
                SumOfArchiveMember = new ReportDataMember("SumOfArchive", ReportArchiveMember),
                SumCalcOfArchiveMember = new ReportDataMember("SumCalcOfArchive", ReportArchiveMember),
                SumCalcAlritroOfArchiveMember = new ReportDataMember("SumCalcAlritroOfArchive", ReportArchiveMember);

        [Browsable(false)]
        public DataTable Sum { get; private set; }
        [Browsable(false)]
        public DataTable SumCalc { get; private set; }
        [Browsable(false)]
        public DataTable SumCalcAlritro { get; private set; }
        protected override void OnInit(Session session, IReportInfo reportInfo) {
            // Runs first so that the single-item check has passed and the archive tables exist
            // before ReportItems[0] is read and relations to Archive are made.
            base.OnInit(session, reportInfo);

            Tables.Add(Sum = new DataTable(SumMember.Name));
            Tables.Add(SumCalc = new DataTable(SumCalcMember.Name));

            AddRelationId(ReportSumMember.Name, Sum, Report);
            AddRelationId(ReportSumCalcMember.Name, SumCalc, Report);

            AddRelationId(SumOfArchiveMember.Name, Sum, Archive);
            AddRelationId(SumCalcOfArchiveMember.Name, SumCalc, Archive);

            // Only Sum goes through the sum filter: a scheme field in, say, the Volume unit group
            // is kept, while Name, SubGroup and Events have no unit group and are dropped.
            GenerateDataFields(Sum, reportInfo.ReportItems[0].SystemType, reportInfo.ReportItems[0].Channels, reportInfo.DataSource);

            ReportItemDataSetHelper.GenerateCalcFields(SumCalc, reportInfo.ReportItems[0], false);

            // As in the base set, the Alritro sum table is created only when AllowCalcAlritro
            // holds, and stays null otherwise.
            if (AllowCalcAlritro) {
                Tables.Add(SumCalcAlritro = new DataTable(SumCalcAlritroMember.Name));
                AddRelationId(ReportSumCalcAlritroMember.Name, SumCalcAlritro, Report);
                AddRelationId(SumCalcAlritroOfArchiveMember.Name, SumCalcAlritro, Archive);
                ReportItemDataSetHelper.GenerateCalcAlritroFields(session, SumCalcAlritro, reportInfo.ReportItems[0], false);
            }
        }

        /// <summary>
        /// Compares by reference, so only this instance's Sum table gets the sum rules.
        /// </summary>
        protected override bool IsSumDataTable(DataTable table) => ReferenceEquals(table, Sum);
    }
}
