/*
 * Shows a user's reports in a grid backed by a DataTable with a hidden column holding each
 * WrapUserReport and a visible name column sorted ascending. The UserReports list is the source of
 * truth. OnLoadData builds rows from list entries not flagged IsRemoved. The add and delete
 * actions change that list in place, flipping IsRemoved instead of removing items, and then sync
 * the rows through UpdateObject and RemoveObject. Row lookup passes the wrapper object to
 * Table.Rows.Find, so the table needs a primary key on the object column.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms;

namespace ObvaTo.Forms.Forms.User.Report
{
    public class VspUserReportsControl : VspDataControlGrid
    {
        private System.ComponentModel.IContainer components;

        public VspUserReportsControl()
        {
            this.InitializeComponent();

            // The hidden column stores the wrapper itself, and its value is what Rows.Find matches
            // against in UpdateObject and RemoveObject.
            this.ColumnObject = VspDataHelper.AddColumn(this.Table, "Object", typeof(WrapUserReport), false, true);
            this.ColumnName = VspDataHelper.AddColumn(this.Table, "Name", "Наименование", typeof(string), false, false);

            this.InternalGridControl.DataSource = this.Table;
            this.GridView.Columns[this.ColumnObject.ColumnName].Visible = false;

            var colName = this.GridView.Columns[this.ColumnName.ColumnName];

            colName.MinWidth = 150;
            colName.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;

        }

        protected override void OnLoadData()
        {
            this.Table.Rows.Clear();

            // UpdateObject opens its own BeginUpdate/EndUpdate pair inside this one, so the calls
            // nest during a reload.
            this.BeginUpdate();
            this.Table.Rows.Clear();

            foreach (WrapUserReport userReport in this.UserReports)
            {
                // Entries flagged as removed stay in UserReports but get no grid row.
                if (!userReport.IsRemoved)
                {
                    this.UpdateObject(userReport);
                }
            }
            this.EndUpdate();
        }

        /// <summary>
        /// Works as an upsert keyed by the wrapper: an existing row has its name refreshed,
        /// otherwise a new row is filled and added. Calling it twice for the same wrapper still
        /// leaves one row.
        /// </summary>
        public void UpdateObject(WrapUserReport userEquip)
        {
            this.BeginUpdate();

            var row = this.Table.Rows.Find(userEquip);

            if (row != null)
            {
                this.FillRow(row, userEquip);
            }
            else
            {
                row = this.Table.NewRow();
                this.FillRow(row, userEquip);
                this.Table.Rows.Add(row);
            }

            this.EndUpdate();
        }

        /// <summary>
        /// Does nothing if the wrapper has no row.
        /// </summary>
        public void RemoveObject(WrapUserReport userEquip)
        {
            this.BeginUpdate();

            var row = this.Table.Rows.Find(userEquip);

            if (row != null)
            {
                this.Table.Rows.Remove(row);
            }

            this.EndUpdate();
        }

        private void FillRow(System.Data.DataRow row, WrapUserReport userReport)
        {

            row.SetValue(this.ColumnObject, userReport);
            row.SetValue(this.ColumnName, userReport.Name);
        }



        public override void OnFormLoad()
        {
            this.GridView.BestFitColumns();
        }
        protected override void OnAction(VspDataControlActionEventArgs e)
        {
            // The selection is read before the switch, but only the delete branch uses it.
            var selectedUserEquips = this.GetSelectedObjects().Cast<WrapUserReport>().ToArray();

            switch (e.Action.ActionType)
            {
                case VspDataControlActionEnum.ItemNew:
                    {
                        var filter = new ReportFilter();
                        // Ids of live entries are passed so the picker can skip reports already
                        // shown; entries flagged as removed are not skipped and can be picked
                        // again.
                        filter.SkipedReportIds = this.UserReports.Where(it=>!it.IsRemoved).Select(it=>it.ReportId).ToHashSet();
                        // The dialog result is cast with as, so anything other than an int[]
                        // becomes null and the list is left unchanged.
                        var result = VspFormManager.OpenForm<VspFormReports>(this.ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, VspDataControlGettingModeEnum.Multi, filter) as int[];
                        if (result != null && result.Length > 0)
                        {
                            var addedUserEquips = new System.Collections.Generic.List<WrapUserReport>();
                            WrapUserReport userEquip = null;

                            this.BeginUpdate();

                            foreach (int reportId in result)
                            {
                                // An existing wrapper is reused even when it is flagged as
                                // removed, so re-adding a report revives its old entry instead of
                                // creating a duplicate.
                                userEquip = this.UserReports.FirstOrDefault(it => it.ReportId == reportId);

                                if (userEquip == null)
                                {
                                    // If no DbReport exists for the id, userEquip stays null and
                                    // the id is skipped silently.
                                    var device = this.Session.GetObjectByKey<DbReport>(reportId);

                                    if (device != null)
                                    {
                                        userEquip = new WrapUserReport(device);
                                        this.UserReports.Add(userEquip);
                                    }
                                }
                                else
                                {
                                    if (userEquip.IsRemoved)
                                    {
                                        userEquip.IsRemoved = false;
                                    }
                                }

                                if (userEquip != null)
                                {
                                    this.UpdateObject(userEquip);

                                    addedUserEquips.Add(userEquip);
                                }
                            }

                            this.EndUpdate();

                            // Selects both the newly created and the revived entries so the user
                            // sees what was added.
                            this.SetSelectedObjects(addedUserEquips.ToArray());
                        }
                        break;
                    }


                case VspDataControlActionEnum.ItemDelete:
                    {
                        if (selectedUserEquips.Any() && XtraMessageBox.Show(this.ParentForm, "Удалить выбранные элементы?", VspFormManager.AppCaptionName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            this.BeginUpdate();

                            foreach (var userEquip in selectedUserEquips)
                            {
                                // The wrapper is only flagged, not dropped from UserReports, which
                                // is what lets a later add of the same report revive it.
                                userEquip.IsRemoved = true;

                                this.RemoveObject(userEquip);
                            }

                            this.EndUpdate();
                        }
                        break;
                    }
            }
        }

        protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);

            // In getting mode add and delete are hidden, open is always hidden, and delete also
            // needs at least one selected row.
            e.BarSettings[this.BarItemNew] = BarSetting.SetVisibility(!e.IsGettingMode);
            e.BarSettings[this.BarItemOpen] = BarSetting.SetVisibility(false);
            e.BarSettings[this.BarItemDelete] = BarSetting.SetVisibility(!e.IsGettingMode && e.SelectedObjects.Length > 0);
        }

        /// <summary>
        /// This list must be assigned before OnLoadData or any action runs; it keeps removed
        /// entries with IsRemoved set to true.
        /// </summary>
        public System.Collections.Generic.List<WrapUserReport> UserReports { get; set; }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
        }
    }
}
