/*
 * Builds the data set for an equipment-group report. OnInit creates a root helper, adds time,
 * IsEmpty and Common_Name columns to its archive and settings tables, then generates fields for
 * each report item through a child helper. Reset clears the helper until OnInit runs again.
 */
namespace ObvaTo.Data {
    using System;
    using System.ComponentModel;
    using DevExpress.Xpo.Metadata;
    using DevExpress.Xpo;

    public class ReportDataSetEquipGroup : ReportDataSet {
        [Browsable(false)]
        public ReportItemDataSetHelper Helper { get; private set; }

        protected override void OnInit(Session session, IReportInfo reportInfo) {
            base.OnInit(session, reportInfo);
            Helper = new ReportItemDataSetHelper(this);
            VspDataHelper.AddColumn(Helper.Archive, ReportHelper.TimeFieldName, typeof(DateTime), true, false);
            VspDataHelper.AddColumn(Helper.Archive, "IsEmpty", typeof(bool), true, false);
            VspDataHelper.AddColumn(Helper.Settings, "Common_Name", typeof(string), true, false);
            for (var i = 0; i < reportInfo.ReportItems.Count; i++) {
                var itempInfo = reportInfo.ReportItems[i];
                // The child helper gets a one-based suffix, so the third report item is labelled
                // "3".
                var itemDataSetHelper = new ReportItemDataSetHelper(this, Helper, (i + 1).ToString());
                itemDataSetHelper.GenerateFields(session, itempInfo, reportInfo.DataSource);
            }
        }

        public override void Reset() {
            base.Reset();
            // Helper stays null after Reset until the next OnInit creates it again.
            Helper = null;
        }
    }
}
