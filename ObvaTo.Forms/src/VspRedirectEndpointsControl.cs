/*
 * Shows a list of redirect endpoints in a grid and lets the user add, edit and delete them.
 * RedirectEndpoints must be assigned before OnLoadData runs. Each row keeps its wrapper in a
 * hidden Object column next to the name, host and port. New and Open open VspFormRedirectEndpoint
 * as a dialog and pass it the whole list, so it can check that names are unique; the rows and the
 * list are then updated to match. Delete marks wrappers IsRemoved and keeps them in the list, so a
 * later SaveData on each wrapper can remove its database record.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    public class VspRedirectEndpointsControl : VspDataControlGrid
    {
        private DataColumn colHost;

        private DataColumn colPort;

        private System.ComponentModel.IContainer components;

        #region Свойства

        internal System.Collections.Generic.List<WrapRedirectEndpoint> RedirectEndpoints { get; set; }

        #endregion

        public VspRedirectEndpointsControl()
        {
            InitializeComponent();

            // The Object column holds the wrapper itself and is hidden; the other three mirror its
            // Data for display.
            ColumnObject = VspDataHelper.AddColumn(Table, "Object", typeof(WrapRedirectEndpoint), false, true);
            ColumnName = VspDataHelper.AddColumn(Table, "Name", "Наименование", typeof(string), false, false);
            colHost = VspDataHelper.AddColumn(Table, "Host", "Сетевой адрес", typeof(string), false, false);
            colPort = VspDataHelper.AddColumn(Table, "Protocol", "Порт", typeof(int), false, false);
        }

        protected override void OnLoadData()
        {
            // Clearing first keeps a repeated load from duplicating rows.
            Table.Rows.Clear();

            if (RedirectEndpoints.Count > 0)
            {
                BeginUpdate();

                // Removed wrappers stay in the list for saving but get no row.
                foreach (var wrapRedirectEndpoint in RedirectEndpoints.Where(c => !c.IsRemoved))
                {
                    var row = Table.NewRow();
                    FillRow(row, wrapRedirectEndpoint);
                    Table.Rows.Add(row);
                }

                EndUpdate();
            }

            // Assigned even when the list is empty, so the column setup below runs on every load.
            InternalGridControl.DataSource = Table;

            var colObject = GridView.Columns[ColumnObject.ColumnName];
            colObject.Caption = "Объект";
            colObject.Visible = false;

            var colName = GridView.Columns[ColumnName.ColumnName];
            colName.Caption = "Наименование";
            colName.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
            colName.MinWidth = 200;

            GridView.BestFitColumns();

            // Marks the control as loaded before listeners are told that its data changed.
            IsDataLoaded = true;
            RaiseDataChanged();
        }

        public override void OnFormLoad()
        {
            GridView.BestFitColumns();
        }

        private void FillRow(DataRow row, WrapRedirectEndpoint wrapRedirectEndpoint)
        {
            // Keeping the wrapper in the row is how the actions below map a selected row back to
            // its object.
            row[ColumnObject] = wrapRedirectEndpoint;
            row[ColumnName] = wrapRedirectEndpoint.Data.Name;
            row[colHost] = wrapRedirectEndpoint.Data.Host;
            row[colPort] = wrapRedirectEndpoint.Data.Port;
        }

        protected override void OnAction(VspDataControlActionEventArgs e)
        {
            if (ReadOnly)
            {
                return;
            }

            switch (e.Action.ActionType)
            {
                case VspDataControlActionEnum.ItemNew:
                {
                    // The pattern match skips everything on Cancel or on any result that is not a
                    // wrapper.
                    if (VspFormManager.OpenForm<VspFormRedirectEndpoint>(ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New, RedirectEndpoints) is
                        WrapRedirectEndpoint wrapRedirectEndpoint)
                    {
                        BeginUpdate();
                        var row = Table.NewRow();
                        FillRow(row, wrapRedirectEndpoint);
                        Table.Rows.Add(row);
                        EndUpdate();

                        // The new wrapper has no database object yet; it gets one when SaveData
                        // runs.
                        RedirectEndpoints.Add(wrapRedirectEndpoint);

                        RaiseDataChanged();
                    }
                    break;
                }

                case VspDataControlActionEnum.ItemOpen:
                {
                    var rows = GetSelectedDataRows();

                    // Editing works on exactly one selected row; any other count does nothing.
                    if (rows.Length == 1)
                    {
                        var wrapRedirectEndpoint = rows[0].Field<WrapRedirectEndpoint>(ColumnObject);

                        // The dialog edits the passed wrapper in place and returns it. The row is
                        // then refilled from it, so the grid shows the new values.
                        if ((wrapRedirectEndpoint = VspFormManager.OpenForm<VspFormRedirectEndpoint>(ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Modify, RedirectEndpoints,
                                                                                                    wrapRedirectEndpoint)
                            as WrapRedirectEndpoint) != null)
                        {
                            BeginUpdate();
                            FillRow(rows[0], wrapRedirectEndpoint);
                            EndUpdate();

                            RaiseDataChanged();
                        }
                    }
                    break;
                }

                case VspDataControlActionEnum.ItemDelete:
                {
                    var rows = GetSelectedDataRows();

                    if (rows.Length > 0 && XtraMessageBox.Show(ParentForm, "Удалить выбранные элементы?", VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                    {
                        BeginUpdate();

                        foreach (var row in rows)
                        {
                            var wrapRedirectEndpoint = row.Field<WrapRedirectEndpoint>(ColumnObject);
                            // The wrapper is read from the row before the row is removed. It stays
                            // in RedirectEndpoints with IsRemoved set, so OnLoadData skips it and
                            // its SaveData deletes the record.
                            wrapRedirectEndpoint.IsRemoved = true;
                            Table.Rows.Remove(row);
                        }

                        EndUpdate();

                        RaiseDataChanged();
                    }
                    break;
                }
            }
        }

        protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);

            var enableNew = false;
            var enableOpen = false;
            var enableDelete = false;

            // In getting mode or read-only mode all three items stay hidden. Otherwise, with three
            // rows selected for example, New and Delete show and Open does not.
            if (!e.IsGettingMode && !ReadOnly)
            {
                enableNew = true;
                enableOpen = e.SelectedObjects.Length == 1;
                enableDelete = e.SelectedObjects.Length > 0;
            }

            e.BarSettings[BarItemNew] = BarSetting.SetVisibility(enableNew);
            e.BarSettings[BarItemOpen] = BarSetting.SetVisibility(enableOpen);
            e.BarSettings[BarItemDelete] = BarSetting.SetVisibility(enableDelete);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        }
    }
}
