/*
 * Edits one temperature graph record and its per-outdoor-temperature rows, with a grid and a line
 * chart over the same in-memory table. The constructor builds Table and binds the grid and both
 * chart series to it. OnLoadData opens a unit of work, loads or creates the graph, fills the
 * parameter editors and the table, then applies rights and subscribes to data events. The user
 * edits rows by hand or regenerates them with Calculate. butOk_Click validates everything, merges
 * the rows into stored values keyed by Tnv and commits them in one step. Every editing action
 * checks the update right first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.XtraBars;
using DevExpress.XtraCharts;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Editor for one DbTemperatureGraph and its per-degree rows. The grid and chart both bind to
    /// Table, and the rows are written back to DbTemperatureGraphValue objects only on save.
    /// </summary>
    public class VspFormTemperatureGraph : VspDataForm
    {
        /// <summary>
        /// Working copy of the graph's rows with the Tnv, T1 and T2 columns, all doubles. It feeds
        /// the grid and both chart series. Its changes reach the database only when butOk_Click
        /// merges them.
        /// </summary>
        private System.Data.DataTable Table;
        /// <summary>
        /// Column objects are kept so rows are read and written by column rather than by name. cTnv
        /// also serves as the row key in the duplicate check and in the save merge.
        /// </summary>
        private System.Data.DataColumn cTnv;
        private System.Data.DataColumn cT1;
        private System.Data.DataColumn cT2;
        /// <summary>
        /// The graph being edited, attached to Session. It is null until OnLoadData sets it.
        /// </summary>
        private DbTemperatureGraph DbTemperatureGraph;

        /// <summary>
        /// Holds barManager1 and imageCollection1, which are created with it in InitializeComponent
        /// and released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraCharts.ChartControl chart;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.PanelControl panelControl2;
        private DevExpress.XtraEditors.SimpleButton butCalculate;
        private DevExpress.XtraEditors.SimpleButton butOk;
        private DevExpress.XtraEditors.SimpleButton butCancel;
        private DevExpress.XtraEditors.TextEdit textName;
        private DevExpress.XtraEditors.SpinEdit spinT1;
        private DevExpress.XtraEditors.SpinEdit spinT2;
        private DevExpress.XtraEditors.SpinEdit spinTnv;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.SpinEdit spinT1max;
        private DevExpress.XtraEditors.SpinEdit spinT1min;
        private VspGridControl gridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private VspSplitContainerControl vspSplitContainerControl1;
        private DevExpress.XtraEditors.CheckEdit checkUseT1min;
        private DevExpress.XtraEditors.CheckEdit checkUseT1max;
        /// <summary>
        /// The three grid editors repSpinT1, repSpinT2 and repSpinTnv supply the limits that
        /// ValidateTable enforces, so changing their MinValue or MaxValue changes what can be
        /// saved.
        /// </summary>
        private DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit repSpinT1;
        private DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit repSpinT2;
        private DevExpress.XtraGrid.Columns.GridColumn colTnv;
        private DevExpress.XtraGrid.Columns.GridColumn colT1;
        private DevExpress.XtraGrid.Columns.GridColumn colT2;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.StandaloneBarDockControl standaloneBarDockControl1;
        private DevExpress.XtraBars.BarButtonItem barAdd;
        private DevExpress.XtraBars.BarButtonItem barDelete;
        private DevExpress.Utils.ImageCollection imageCollection1;
        private DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit repSpinTnv;
        private DevExpress.XtraEditors.SimpleButton butSetDefaultName;

        public VspFormTemperatureGraph()
        {
            InitializeComponent();
            // The length limit comes from the mapped size of the Name member in the persistent
            // class metadata. The text box therefore accepts no more characters than that field
            // holds.
            textName.Properties.MaxLength = VspDataHelper.XpoClasses.DbTemperatureGraph.FindMember("Name").MappingFieldSize;
           
                   
            Table = new System.Data.DataTable();
            // The column names Tnv, T1 and T2 match the FieldName of colTnv, colT1 and colT2,
            // which is how the grid columns find their data.
            cTnv = VspDataHelper.AddColumn(Table, "Tnv", "tнв, °C", typeof(double), false, false);
            cT1 = VspDataHelper.AddColumn(Table, "T1", "t1, °C", typeof(double), false, false);
            cT2 = VspDataHelper.AddColumn(Table, "T2", "t2, °C", typeof(double), false, false);
            
            // Загружаем пустую таблицу для формирования столбцов.
            gridControl1.DataSource = Table;
            gridControl1.OnAfterLoadData();

            // The series bind to Table directly, so the chart is refreshed on every list change,
            // including edits typed in the grid.
            Table.DefaultView.ListChanged += DefaultView_ListChanged;

            // Both series use Tnv as a numerical argument. They differ only in caption, color and
            // value member.
            DevExpress.XtraCharts.Series series = new DevExpress.XtraCharts.Series("t1, °C", ViewType.Line);
            series.View.Color = VspFormCommonHelper.ColorDanger;
            series.DataSource = Table;
            series.ArgumentScaleType = ScaleType.Numerical;
            series.ArgumentDataMember = "Tnv";
            series.ValueScaleType = ScaleType.Numerical;
            series.ValueDataMembers.AddRange(new string[] { "t1" });
            chart.Series.Add(series);

            series = new DevExpress.XtraCharts.Series("t2, °C", ViewType.Line);
            series.View.Color = System.Drawing.Color.Blue;
            series.DataSource = Table;
            series.ArgumentScaleType = ScaleType.Numerical;
            series.ArgumentDataMember = "Tnv";
            series.ValueScaleType = ScaleType.Numerical;
            series.ValueDataMembers.AddRange(new string[] { "t2" });
            chart.Series.Add(series);
            // {A} in the pattern is replaced by the argument, so the crosshair header shows the
            // hovered Tnv value.
            chart.CrosshairOptions.GroupHeaderPattern = "tнв, °C : {A}";

            if (chart.Diagram is XYDiagram diagram)
            {
                // The X axis is reversed, so warmer outdoor temperatures are drawn on the left and
                // colder ones on the right.
                diagram.AxisX.Reverse = true;
            }
        }

        /// <summary>
        /// Only redraws the chart from Table. It does not re-read anything from Session.
        /// </summary>
        private void DefaultView_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
        {
            chart.RefreshData();
        }

        protected override void OnLoadData()
        {
            // The read right is checked before the session is created, so a denied user gets an
            // exception before any data is loaded.
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.TemperatureGraphRead);
            // Session is this form's unit of work. Every read and the single CommitChanges in
            // butOk_Click go through it.
            Session = VspClient.Default.CreateUnitOfWork(true);

            // For a new graph this lookup is discarded and replaced by a fresh object with default
            // design values.
            DbTemperatureGraph = Params.Objects.OfType<DbTemperatureGraph>().Select(it => Session.GetObjectByKey<DbTemperatureGraph>(it.Id, true)).FirstOrDefault();
            if (Params.ReasonType == VspFormReasonTypeEnum.New)
            {
                DbTemperatureGraph = new DbTemperatureGraph((DevExpress.Xpo.Session)Session);
                // These defaults pass ValidateCalcParams because 130 > 70. The minimum cap of 70
                // starts out enabled, while the maximum cap starts out off.
                DbTemperatureGraph.Tnv = -26;
                DbTemperatureGraph.T1 = 130;
                DbTemperatureGraph.T2 = 70;
                DbTemperatureGraph.T1max = null;
                DbTemperatureGraph.T1min = 70;
            }

            // Reached only when the form was opened without a DbTemperatureGraph in Params and not
            // as New.
            if (DbTemperatureGraph == null) throw new ArgumentNullException("TemperatureGraph");

            // Setting Text raises EditValueChanged, which updates the window caption.
            textName.Text = DbTemperatureGraph.Name;
            
            spinTnv.Value = DbTemperatureGraph.Tnv;
            spinT1.Value = DbTemperatureGraph.T1;
            spinT2.Value = DbTemperatureGraph.T2;
            // When no cap is stored, the max spin shows T1, so ticking the checkbox starts from
            // the design supply temperature. The min spin falls back to 70.
            spinT1max.Value = DbTemperatureGraph.T1max ?? DbTemperatureGraph.T1;
            spinT1min.Value = DbTemperatureGraph.T1min ?? 70;

            // Setting Checked raises the CheckedChanged handlers, which enable the cap spins. The
            // designer creates both spins disabled, so this restores their enabled state from the
            // stored caps.
            checkUseT1max.Checked = DbTemperatureGraph.T1max != null;
            checkUseT1min.Checked = DbTemperatureGraph.T1min != null;

            // Rows are added in query order. The grid shows them sorted by Tnv, descending,
            // through its SortInfo.
            var temperatureGraphValues = Session.Query<DbTemperatureGraphValue>().Where(it => it.TemperatureGraphId == DbTemperatureGraph).ToArray();

            // BeginLoadData turns off notifications, index maintenance and constraints while the
            // rows are added in bulk. EndLoadData turns them back on.
            Table.BeginLoadData();

            foreach (var temperatureGraphValue in temperatureGraphValues)
            {
                var row = Table.NewRow();
                FillRow(row, temperatureGraphValue);
                Table.Rows.Add(row);
            }

            // Loaded rows are accepted so the table starts with no pending changes.
            Table.AcceptChanges();
            Table.EndLoadData();

            // Subscribing.
            VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Collections);
            // The subscription to DbTemperatureGraph lets OnRemoveObjectEx close the form when
            // this record is deleted elsewhere.
            SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbTemperatureGraph);
            // Called once directly so the read-only state and the menu are set before IsDataLoaded
            // becomes true.
            OnUserRightsChanged();
            SubscribeToUserRightsChanged();

            IsDataLoaded = true;
        }

        /// <summary>
        /// Close does not stop this method, so SetReadOnly and UpdateMenu still run when read
        /// rights are lost.
        /// </summary>
        protected override void OnUserRightsChanged()
        {
            // Losing read rights closes the form. Edit rights only switch the listed controls to
            // read-only.
            if (VspClient.Default.UserRights.Deny(UserRightEnum.TemperatureGraphRead)) Close();
            VspClient.Default.UserRights.SetReadOnly(UserRightEnum.TemperatureGraphUpdate, butOk, butSetDefaultName, butCalculate, textName,
                                                            spinTnv, spinT1, spinT2, spinT1max, spinT1min, checkUseT1max, checkUseT1min, gridView);
            UpdateMenu();
        }

        private void butOk_Click(object sender, EventArgs e)
        {
            // This check is outside the try, so a denied update throws without setting
            // IsSaveFailed or disabling Ok.
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.TemperatureGraphUpdate);

            try
            {
                // Once a save has thrown, the catch sets IsSaveFailed and disables Ok, so later
                // saves in this session are refused silently.
                if (IsSaveFailed) return;

                // A name of only spaces is rejected like an empty one.
                if (textName.Text.IsNullOrWhiteSpace())
                {
                    textName.Focus();
                    XtraMessageBox.Show(this, "Наименование не может быть пустым.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // Uniqueness is checked against every graph in the session, compared with
                // EqualCompareICTrimEnd. A match with the edited object itself is allowed.
                var tables = Session.Query<DbTemperatureGraph>().ToArray();
                
                // All graphs in the session are loaded and compared in memory. A rename is checked
                // against the other records, but the edited graph's own name never blocks the
                // save.
                var scheme = tables.FirstOrDefault(it => it.Name.EqualCompareICTrimEnd(textName.Text));
                if (scheme != null && scheme != DbTemperatureGraph)
                {
                    textName.Focus();
                    XtraMessageBox.Show(this, "Наименование должно быть уникальным.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                       
                // Both validations must pass before any field is written. That keeps the session
                // unmodified when the user only gets a warning.
                if (!ValidateCalcParams() || !ValidateTable())
                {
                    return;
                }

                // Nothing is written to DbTemperatureGraph before this point, so any earlier
                // return leaves the object unchanged.
                DbTemperatureGraph.Name = textName.Text;
                // The spins use integer masks with IsFloatValue off, so these casts do not lose a
                // fraction.
                DbTemperatureGraph.Tnv = (int)spinTnv.Value;
                DbTemperatureGraph.T1 = (int)spinT1.Value;
                DbTemperatureGraph.T2 = (int)spinT2.Value;
                // When a cap is unchecked, null is stored and the value in its spin is discarded.
                DbTemperatureGraph.T1max = checkUseT1max.Checked ? (int)spinT1max.Value : (int?)null;
                DbTemperatureGraph.T1min = checkUseT1min.Checked ? (int)spinT1min.Value : (int?)null;
                
                
                // Stored values are keyed by Tnv. Row keys from the table are exact doubles, so a
                // stored value is reused only when its Tnv is equal to the table value.
                var temperatureGraphValues = Session.Query<DbTemperatureGraphValue>().Where(it => it.TemperatureGraphId == DbTemperatureGraph).ToDictionary(it => it.Tnv);
                // ToDictionary throws on a duplicate Tnv. ValidateTable has already rejected
                // duplicates at this point.
                var rows = Table.Rows.OfType<System.Data.DataRow>().ToDictionary(it => it.Field<double>(cTnv));

                // Example: the table holds 10, 0 and -26, and the stored values are 10 and -5.
                // Then 10 is updated, 0 and -26 are created, and -5 is deleted by the loop below.
                foreach (var row in rows)
                {
                    if (!temperatureGraphValues.TryGetValue(row.Key, out var temperatureGraphValue))
                    {
                        // The new value is created in Session and linked to the graph. It is
                        // written to the database only at CommitChanges.
                        temperatureGraphValue = new DbTemperatureGraphValue((DevExpress.Xpo.Session)Session);
                        temperatureGraphValue.TemperatureGraphId = DbTemperatureGraph;
                        temperatureGraphValue.Tnv = row.Key;
                    }
                    temperatureGraphValue.T1 = row.Value.Field<double>(cT1);
                    temperatureGraphValue.T2 = row.Value.Field<double>(cT2);
                }

                // Stored values whose Tnv no longer appears in the table are deleted, so after
                // commit the database matches the grid.
                foreach (var temperatureGraphValue in temperatureGraphValues)
                {
                    // Delete marks the stored value in Session. Removal happens at the commit.
                    if (!rows.ContainsKey(temperatureGraphValue.Key)) temperatureGraphValue.Value.Delete();
                }

                // One commit writes the graph fields, the new values, the updated values and the
                // deletions together.
                Session.CommitChanges();

                // The saved Id is returned to the caller through Params.Result before closing.
                Params.Result = DbTemperatureGraph.Id;
                Close();
            }
            catch
            {
                // throw; rethrows with the original stack, so the caller still sees the failure
                // after Ok is disabled.
                IsSaveFailed = true;
                butOk.Enabled = false;
                throw;
            }
        }

        private void butCancel_Click(object sender, EventArgs e)
        {
            // Commits nothing. Changes made in Table and Session since loading are not saved by
            // this form. The button is also the form's CancelButton, so Esc runs this handler too.
            Close();
        }

        /// <summary>
        /// Copies the three numeric fields of a stored value into a table row. OnLoadData uses it
        /// while filling the table.
        /// </summary>
        private void FillRow(System.Data.DataRow row, DbTemperatureGraphValue temperatureGraphValue)
        {
            row.SetValue(cTnv, temperatureGraphValue.Tnv);
            row.SetValue(cT1, temperatureGraphValue.T1);
            row.SetValue(cT2, temperatureGraphValue.T2);
        }

        private void textName_EditValueChanged(object sender, EventArgs e)
        {
            // The caption is reset to its base text each time and then extended, so suffixes do
            // not pile up. An empty or blank name leaves only the base caption.
            Text = "Температурный график";
            if (!textName.Text.IsNullOrWhiteSpace()) Text += " - " + textName.Text;
        }

        private void checkUseT1max_CheckedChanged(object sender, EventArgs e)
        {
            // Only the enabled state is tied to the checkbox. Read-only state is set separately by
            // OnUserRightsChanged.
            spinT1max.Enabled = checkUseT1max.Checked;
        }

        private void checkUseT1min1_CheckedChanged(object sender, EventArgs e)
        {
            // Same as the max cap: the min spin is usable only while its checkbox is ticked.
            spinT1min.Enabled = checkUseT1min.Checked;
        }

        private void barAdd_ItemClick(object sender, ItemClickEventArgs e)
        {
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.TemperatureGraphUpdate);
            // Closing the editor first commits any value still in the cell before a new row is
            // added.
            gridView.CloseEditor();

            // The row is created from Table, so it has the Tnv, T1 and T2 columns the grid and
            // chart expect.
            var row = Table.NewRow();
            // The new row starts at Tnv 0 with zero temperatures. Zero temperatures fail the range
            // check on save until they are edited, and a second added row duplicates Tnv 0.
            row.SetValue(cTnv, 0);
            row.SetValue(cT1, 0);
            row.SetValue(cT2, 0);
            Table.Rows.Add(row);
            // The grid sorts by Tnv, descending, so the new row's handle is found by scanning
            // rather than assumed to be last.
            gridView.FocusedRowHandle = GetRowHandle(row);
            gridView.FocusedColumn = colTnv;
        }

        /// <summary>
        /// Maps a DataRow to its grid handle by a linear scan over visible data rows. Returns
        /// Int32.MinValue when the row is not shown.
        /// </summary>
        protected int GetRowHandle(System.Data.DataRow row)
        {
            for (int i = 0; i < gridView.DataRowCount; i++)
            {
                // The grid's DataSource is a DataTable, so each grid row is a DataRowView wrapping
                // the DataRow.
                if (((System.Data.DataRowView) gridView.GetRow(i)).Row == row) return i;
            }

            return Int32.MinValue;
        }

        private void barDelete_ItemClick(object sender, ItemClickEventArgs e)
        {
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.TemperatureGraphUpdate);
            gridView.CloseEditor();

            // The grid allows multi-select, so several rows can be removed at once.
            var rows = GetSelectedDataRows();

            // With nothing selected the method returns without asking the user.
            if (rows.Length == 0) return;
            if (XtraMessageBox.Show(ParentForm, "Вы действительно хотите удалить записи?", VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                // Removed rows are accepted at once, so a deletion cannot be undone from the
                // table. It reaches the database only on save.
                Table.BeginLoadData();

                foreach (var row in rows)
                {
                    // Rows.Remove takes the row out of the collection entirely. Later loops over
                    // Table.Rows therefore never meet a row in the Deleted state.
                    Table.Rows.Remove(row);
                }

                Table.AcceptChanges();
                Table.EndLoadData();
            }
        }

        /// <summary>
        /// Maps the selected grid handles to the underlying DataRows.
        /// </summary>
        protected System.Data.DataRow[] GetSelectedDataRows()
        {
            // Selected handles that have no data row are dropped.
            return gridView.GetSelectedRows().Select(c => gridView.GetDataRow(c)).Where(c => c != null).ToArray();
        }

        private void butCalculate_Click(object sender, EventArgs e)
        {
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.TemperatureGraphUpdate);

            // When the parameters are invalid, the table is left untouched.
            if (!ValidateCalcParams()) return;

            gridView.BeginDataUpdate();
            // Clearing inside BeginDataUpdate replaces the whole table, including hand-added rows,
            // with one grid refresh at EndDataUpdate.
            Table.Clear();

            Table.BeginLoadData();

            // The rows of the heating schedule, from +10 down to the design outdoor temperature.
            foreach (var value in TemperatureGraph.CalculateTemperatureGraphValues((int)spinTnv.Value, (int)spinT1.Value, (int)spinT2.Value,
                checkUseT1max.Checked ? (int?)spinT1max.Value : null, checkUseT1min.Checked ? (int?)spinT1min.Value : null))
            {
                var row = Table.NewRow();
                row.SetValue(cTnv, value.Tnv);
                row.SetValue(cT1, value.T1);
                row.SetValue(cT2, value.T2);
                Table.Rows.Add(row);
            }

            // Generated rows are marked unchanged. Saving does not use row state; it matches rows
            // to stored values by Tnv.
            Table.AcceptChanges();
            Table.EndLoadData();
            gridView.EndDataUpdate();
        }

        private void butSetDefaultName_Click(object sender, EventArgs e)
        {
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.TemperatureGraphUpdate);
            if (!ValidateCalcParams()) return;

            // The default name is built from the current spin values and includes the caps only
            // when they are enabled.
            textName.Text = $"{spinT1.Value} - {spinT2.Value} °C, tнр = {spinTnv.Value} °C";
            if (checkUseT1max.Checked) textName.Text += $", tнс = {spinT1max.Value} °C";
            if (checkUseT1min.Checked) textName.Text += $", tни = {spinT1min.Value} °C";
        }

        private bool ValidateCalcParams()
        {
            // Equal values are rejected as well. T1 = 70 with T2 = 70 fails.
            if (spinT1.Value <= spinT2.Value)
            {
                spinT1.Focus();
                XtraMessageBox.Show(this, 
                                    "Расчетная температура воды подающего трубопровода должна быть больше обратного.", 
                                    VspFormManager.AppCaptionName, 
                                    MessageBoxButtons.OK, 
                                    MessageBoxIcon.Warning);
                return false;
            }

            // The caps are compared only when both are enabled. Max 70 with min 70 fails, while a
            // single enabled cap is not checked here.
            if (checkUseT1max.Checked && checkUseT1min.Checked && spinT1max.Value <= spinT1min.Value)
            {
                spinT1max.Focus();
                XtraMessageBox.Show(this, 
                                    "Максимальная температура воды подающего трубопровода должна быть больше минимальной.", 
                                    VspFormManager.AppCaptionName,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Delete and numpad Plus are routed to the bar actions, so they check the same rights and
        /// ask the same confirmation.
        /// </summary>
        private void gridView_KeyDown(object sender, KeyEventArgs e)
        {
            // Null sender and event arguments are passed on. The bar handlers do not read them.
            switch (e.KeyCode)
            {
                case Keys.Delete:
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    barDelete_ItemClick(null, null);
                    break;

                case Keys.Add:
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    barAdd_ItemClick(null, null);
                    break;
            }
        }

        private void gridView_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            // Keeps Delete's visibility in step with the grid's current selection.
            UpdateMenu();
        }

        /// <summary>
        /// Add needs update rights. Delete also needs at least one selected row, and its visibility
        /// is refreshed on focus change.
        /// </summary>
        private void UpdateMenu()
        {
            var allowEdit = false;
            var allowRowDelete = false;

            if (VspClient.Default.UserRights.Allow(UserRightEnum.TemperatureGraphUpdate))
            {
                allowEdit = true;
                // Delete is allowed only when the grid reports at least one selected row.
                allowRowDelete = gridView.GetSelectedRows().Length > 0;
            }

            // Both items are recomputed on every call, so a lost update right hides Add and Delete
            // together.
            barAdd.SetVisibility(allowEdit);
            barDelete.SetVisibility(allowRowDelete);
        }

        private bool ValidateTable()
        {
            // Duplicates are found by exact Tnv value. Focus goes to the last row of the first
            // duplicated group.
            var sameRow = Table.Rows.Cast<System.Data.DataRow>().GroupBy(it => it.Field<double>(cTnv)).FirstOrDefault(it => it.Count() > 1);
            if (sameRow != null)
            {
                gridControl1.Focus();
                // Example: with two rows at Tnv 0, focus goes to the one later in table order.
                gridView.FocusedRowHandle = GetRowHandle(sameRow.Last());
                gridView.FocusedColumn = colTnv;
                XtraMessageBox.Show(this, $"Запись Tнв = {sameRow.Key} °C добавлена несколько раз.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            foreach (var row in Table.Rows.Cast<System.Data.DataRow>())
            {
                // Field<double> requires a value in each cell. The grid editors are set with
                // AllowNullInput False in the designer.
                var tvn = row.Field<double>(cTnv);
                var t1 = row.Field<double>(cT1);
                var t2 = row.Field<double>(cT2);

                // Limits are taken from the grid editors: Tnv from -60 to 10, t1 from 25 to 150,
                // t2 from 22 to 105.
                if (tvn < (double)repSpinTnv.MinValue || tvn > (double)repSpinTnv.MaxValue)
                {
                    gridControl1.Focus();
                    gridView.FocusedRowHandle = GetRowHandle(row);
                    gridView.FocusedColumn = colTnv;
                    XtraMessageBox.Show(this, $"Значение tнв должно быть в диапазоне между {repSpinTnv.MinValue} и {repSpinTnv.MaxValue} °C.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                if (t1 < (double)repSpinT1.MinValue || t1 > (double)repSpinT1.MaxValue)
                {
                    gridControl1.Focus();
                    gridView.FocusedRowHandle = GetRowHandle(row);
                    gridView.FocusedColumn = colT1;
                    XtraMessageBox.Show(this, $"Значение t1 должно быть в диапазоне между {repSpinT1.MinValue} и {repSpinT1.MaxValue} °C.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                if (t2 < (double)repSpinT2.MinValue || t2 > (double)repSpinT2.MaxValue)
                {
                    gridControl1.Focus();
                    gridView.FocusedRowHandle = GetRowHandle(row);
                    gridView.FocusedColumn = colT2;
                    XtraMessageBox.Show(this, $"Значение t2 должно быть в диапазоне между {repSpinT2.MinValue} и {repSpinT2.MaxValue} °C.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Removals of any other object are ignored. Only the loss of this exact graph object
        /// closes the form.
        /// </summary>
        protected override void OnRemoveObjectEx(DataEventObjectInfo objectInfo, DevExpress.Xpo.Metadata.XPClassInfo xpClassInfo, int id)
        {
            var obj = objectInfo.Object as DbTemperatureGraph;
            
            if (obj != null && obj == DbTemperatureGraph) 
                Close();
        }

        /// <summary>
        /// Disposing components releases barManager1 and imageCollection1, which were created with
        /// that container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. Name and parameter editors sit in the top panel, a split container
        /// holds the toolbar and grid on the left and the chart on the right, and the bottom panel
        /// holds Calculate, Save and Cancel. This method also wires the event handlers, sorts the
        /// grid by Tnv descending, turns on multi-select, and sets butOk as AcceptButton and
        /// butCancel as CancelButton.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormTemperatureGraph));
            this.chart = new DevExpress.XtraCharts.ChartControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            this.butOk = new DevExpress.XtraEditors.SimpleButton();
            this.butCalculate = new DevExpress.XtraEditors.SimpleButton();
            this.butCancel = new DevExpress.XtraEditors.SimpleButton();
            this.textName = new DevExpress.XtraEditors.TextEdit();
            this.spinT1 = new DevExpress.XtraEditors.SpinEdit();
            this.spinT2 = new DevExpress.XtraEditors.SpinEdit();
            this.spinTnv = new DevExpress.XtraEditors.SpinEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.spinT1max = new DevExpress.XtraEditors.SpinEdit();
            this.spinT1min = new DevExpress.XtraEditors.SpinEdit();
            this.gridControl1 = new VspGridControl();
            this.gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colTnv = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repSpinTnv = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
            this.colT1 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repSpinT1 = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
            this.colT2 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repSpinT2 = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.checkUseT1min = new DevExpress.XtraEditors.CheckEdit();
            this.butSetDefaultName = new DevExpress.XtraEditors.SimpleButton();
            this.checkUseT1max = new DevExpress.XtraEditors.CheckEdit();
            this.vspSplitContainerControl1 = new VspSplitContainerControl();
            this.standaloneBarDockControl1 = new DevExpress.XtraBars.StandaloneBarDockControl();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.barAdd = new DevExpress.XtraBars.BarButtonItem();
            this.barDelete = new DevExpress.XtraBars.BarButtonItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.imageCollection1 = new DevExpress.Utils.ImageCollection(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.chart)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.panelControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinT1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinT2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinTnv.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinT1max.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinT1min.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repSpinTnv)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repSpinT1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repSpinT2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkUseT1min.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkUseT1max.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.vspSplitContainerControl1)).BeginInit();
            this.vspSplitContainerControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).BeginInit();
            this.SuspendLayout();
            // 
            // chart
            // 
            this.chart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chart.Legend.Name = "Default Legend";
            this.chart.Location = new System.Drawing.Point(0, 0);
            this.chart.Name = "chart";
            this.chart.SeriesSerializable = new DevExpress.XtraCharts.Series[0];
            this.chart.Size = new System.Drawing.Size(574, 386);
            this.chart.TabIndex = 0;
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(12, 12);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(77, 13);
            this.labelControl1.TabIndex = 1;
            this.labelControl1.Text = "Наименование:";
            // 
            // panelControl2
            // 
            this.panelControl2.Controls.Add(this.butOk);
            this.panelControl2.Controls.Add(this.butCalculate);
            this.panelControl2.Controls.Add(this.butCancel);
            this.panelControl2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelControl2.Location = new System.Drawing.Point(0, 516);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Size = new System.Drawing.Size(854, 45);
            this.panelControl2.TabIndex = 2;
            // 
            // butOk
            // 
            this.butOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.butOk.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Save;
            this.butOk.Location = new System.Drawing.Point(636, 10);
            this.butOk.Name = "butOk";
            this.butOk.Size = new System.Drawing.Size(100, 23);
            this.butOk.TabIndex = 1;
            this.butOk.Text = "Сохранить";
            this.butOk.Click += new System.EventHandler(this.butOk_Click);
            // 
            // butCalculate
            // 
            this.butCalculate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.butCalculate.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Calculate_16x16;
            this.butCalculate.Location = new System.Drawing.Point(12, 10);
            this.butCalculate.Name = "butCalculate";
            this.butCalculate.Size = new System.Drawing.Size(100, 23);
            this.butCalculate.TabIndex = 0;
            this.butCalculate.Text = "Рассчитать";
            this.butCalculate.Click += new System.EventHandler(this.butCalculate_Click);
            // 
            // butCancel
            // 
            this.butCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Cancel;
            this.butCancel.Location = new System.Drawing.Point(742, 10);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(100, 23);
            this.butCancel.TabIndex = 2;
            this.butCancel.Text = "Отмена";
            this.butCancel.Click += new System.EventHandler(this.butCancel_Click);
            // 
            // textName
            // 
            this.textName.Location = new System.Drawing.Point(332, 9);
            this.textName.Name = "textName";
            this.textName.Size = new System.Drawing.Size(404, 20);
            this.textName.TabIndex = 0;
            this.textName.EditValueChanged += new System.EventHandler(this.textName_EditValueChanged);
            // 
            // spinT1
            // 
            this.spinT1.EditValue = new decimal(new int[] {
            130,
            0,
            0,
            0});
            this.spinT1.Location = new System.Drawing.Point(332, 35);
            this.spinT1.Name = "spinT1";
            this.spinT1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinT1.Properties.IsFloatValue = false;
            this.spinT1.Properties.Mask.EditMask = "N00";
            this.spinT1.Properties.MaxValue = new decimal(new int[] {
            150,
            0,
            0,
            0});
            this.spinT1.Properties.MinValue = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.spinT1.Size = new System.Drawing.Size(60, 20);
            this.spinT1.TabIndex = 2;
            // 
            // spinT2
            // 
            this.spinT2.EditValue = new decimal(new int[] {
            70,
            0,
            0,
            0});
            this.spinT2.Location = new System.Drawing.Point(332, 61);
            this.spinT2.Name = "spinT2";
            this.spinT2.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinT2.Properties.IsFloatValue = false;
            this.spinT2.Properties.Mask.EditMask = "N00";
            this.spinT2.Properties.MaxValue = new decimal(new int[] {
            150,
            0,
            0,
            0});
            this.spinT2.Properties.MinValue = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.spinT2.Size = new System.Drawing.Size(60, 20);
            this.spinT2.TabIndex = 3;
            // 
            // spinTnv
            // 
            this.spinTnv.EditValue = new decimal(new int[] {
            26,
            0,
            0,
            -2147483648});
            this.spinTnv.Location = new System.Drawing.Point(332, 87);
            this.spinTnv.Name = "spinTnv";
            this.spinTnv.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinTnv.Properties.IsFloatValue = false;
            this.spinTnv.Properties.Mask.EditMask = "N00";
            this.spinTnv.Properties.MaxValue = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.spinTnv.Properties.MinValue = new decimal(new int[] {
            60,
            0,
            0,
            -2147483648});
            this.spinTnv.Size = new System.Drawing.Size(60, 20);
            this.spinTnv.TabIndex = 4;
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(12, 38);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(314, 26);
            this.labelControl2.TabIndex = 1;
            this.labelControl2.Text = "Расчетная температура воды подающего трубопровода, °C:\r\n\r\n";
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(12, 64);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(307, 13);
            this.labelControl3.TabIndex = 1;
            this.labelControl3.Text = "Расчетная температура воды обратного трубопровода, °C:";
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(12, 90);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(248, 13);
            this.labelControl4.TabIndex = 1;
            this.labelControl4.Text = "Расчетная температура наружного воздуха, °C:";
            // 
            // spinT1max
            // 
            this.spinT1max.EditValue = new decimal(new int[] {
            120,
            0,
            0,
            0});
            this.spinT1max.Enabled = false;
            this.spinT1max.Location = new System.Drawing.Point(777, 35);
            this.spinT1max.Name = "spinT1max";
            this.spinT1max.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinT1max.Properties.IsFloatValue = false;
            this.spinT1max.Properties.Mask.EditMask = "N00";
            this.spinT1max.Properties.MaxValue = new decimal(new int[] {
            150,
            0,
            0,
            0});
            this.spinT1max.Properties.MinValue = new decimal(new int[] {
            25,
            0,
            0,
            0});
            this.spinT1max.Size = new System.Drawing.Size(60, 20);
            this.spinT1max.TabIndex = 6;
            // 
            // spinT1min
            // 
            this.spinT1min.EditValue = new decimal(new int[] {
            25,
            0,
            0,
            0});
            this.spinT1min.Enabled = false;
            this.spinT1min.Location = new System.Drawing.Point(777, 61);
            this.spinT1min.Name = "spinT1min";
            this.spinT1min.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinT1min.Properties.IsFloatValue = false;
            this.spinT1min.Properties.Mask.EditMask = "N00";
            this.spinT1min.Properties.MaxValue = new decimal(new int[] {
            150,
            0,
            0,
            0});
            this.spinT1min.Properties.MinValue = new decimal(new int[] {
            25,
            0,
            0,
            0});
            this.spinT1min.Size = new System.Drawing.Size(60, 20);
            this.spinT1min.TabIndex = 8;
            // 
            // gridControl1
            // 
            this.gridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl1.Location = new System.Drawing.Point(0, 31);
            this.gridControl1.MainView = this.gridView;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repSpinT1,
            this.repSpinT2,
            this.repSpinTnv});
            this.gridControl1.Size = new System.Drawing.Size(262, 355);
            this.gridControl1.TabIndex = 0;
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView});
            // 
            // gridView
            // 
            this.gridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colTnv,
            this.colT1,
            this.colT2});
            this.gridView.GridControl = this.gridControl1;
            this.gridView.Name = "gridView";
            this.gridView.OptionsCustomization.AllowColumnMoving = false;
            this.gridView.OptionsCustomization.AllowColumnResizing = false;
            this.gridView.OptionsCustomization.AllowFilter = false;
            this.gridView.OptionsCustomization.AllowGroup = false;
            this.gridView.OptionsCustomization.AllowQuickHideColumns = false;
            this.gridView.OptionsMenu.EnableColumnMenu = false;
            this.gridView.OptionsMenu.EnableFooterMenu = false;
            this.gridView.OptionsMenu.EnableGroupPanelMenu = false;
            this.gridView.OptionsMenu.ShowAutoFilterRowItem = false;
            this.gridView.OptionsMenu.ShowDateTimeGroupIntervalItems = false;
            this.gridView.OptionsMenu.ShowGroupSortSummaryItems = false;
            this.gridView.OptionsMenu.ShowSplitItem = false;
            this.gridView.OptionsSelection.MultiSelect = true;
            this.gridView.OptionsView.ShowGroupPanel = false;
            this.gridView.SortInfo.AddRange(new DevExpress.XtraGrid.Columns.GridColumnSortInfo[] {
            new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.colTnv, DevExpress.Data.ColumnSortOrder.Descending)});
            this.gridView.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.gridView_FocusedRowChanged);
            this.gridView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridView_KeyDown);
            // 
            // colTnv
            // 
            this.colTnv.Caption = "tнв, °C";
            this.colTnv.ColumnEdit = this.repSpinTnv;
            this.colTnv.FieldName = "Tnv";
            this.colTnv.Name = "colTnv";
            this.colTnv.OptionsColumn.AllowShowHide = false;
            this.colTnv.OptionsColumn.ShowInCustomizationForm = false;
            this.colTnv.Visible = true;
            this.colTnv.VisibleIndex = 0;
            // 
            // repSpinTnv
            // 
            this.repSpinTnv.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            this.repSpinTnv.AutoHeight = false;
            this.repSpinTnv.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repSpinTnv.MaxValue = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.repSpinTnv.MinValue = new decimal(new int[] {
            60,
            0,
            0,
            -2147483648});
            this.repSpinTnv.Name = "repSpinTnv";
            // 
            // colT1
            // 
            this.colT1.Caption = "t1, °C";
            this.colT1.ColumnEdit = this.repSpinT1;
            this.colT1.FieldName = "T1";
            this.colT1.Name = "colT1";
            this.colT1.OptionsColumn.AllowShowHide = false;
            this.colT1.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.colT1.OptionsColumn.ShowInCustomizationForm = false;
            this.colT1.Visible = true;
            this.colT1.VisibleIndex = 1;
            // 
            // repSpinT1
            // 
            this.repSpinT1.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            this.repSpinT1.AutoHeight = false;
            this.repSpinT1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repSpinT1.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.repSpinT1.MaxValue = new decimal(new int[] {
            150,
            0,
            0,
            0});
            this.repSpinT1.MinValue = new decimal(new int[] {
            25,
            0,
            0,
            0});
            this.repSpinT1.Name = "repSpinT1";
            // 
            // colT2
            // 
            this.colT2.Caption = "t2, °C";
            this.colT2.ColumnEdit = this.repSpinT2;
            this.colT2.FieldName = "T2";
            this.colT2.Name = "colT2";
            this.colT2.OptionsColumn.AllowShowHide = false;
            this.colT2.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.colT2.OptionsColumn.ShowInCustomizationForm = false;
            this.colT2.Visible = true;
            this.colT2.VisibleIndex = 2;
            // 
            // repSpinT2
            // 
            this.repSpinT2.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            this.repSpinT2.AutoHeight = false;
            this.repSpinT2.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repSpinT2.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.repSpinT2.MaxValue = new decimal(new int[] {
            105,
            0,
            0,
            0});
            this.repSpinT2.MinValue = new decimal(new int[] {
            22,
            0,
            0,
            0});
            this.repSpinT2.Name = "repSpinT2";
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.checkUseT1min);
            this.panelControl1.Controls.Add(this.butSetDefaultName);
            this.panelControl1.Controls.Add(this.checkUseT1max);
            this.panelControl1.Controls.Add(this.labelControl1);
            this.panelControl1.Controls.Add(this.textName);
            this.panelControl1.Controls.Add(this.spinT1min);
            this.panelControl1.Controls.Add(this.spinT1max);
            this.panelControl1.Controls.Add(this.spinT1);
            this.panelControl1.Controls.Add(this.spinT2);
            this.panelControl1.Controls.Add(this.spinTnv);
            this.panelControl1.Controls.Add(this.labelControl2);
            this.panelControl1.Controls.Add(this.labelControl3);
            this.panelControl1.Controls.Add(this.labelControl4);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelControl1.Location = new System.Drawing.Point(0, 0);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(854, 122);
            this.panelControl1.TabIndex = 0;
            // 
            // checkUseT1min
            // 
            this.checkUseT1min.Location = new System.Drawing.Point(417, 62);
            this.checkUseT1min.Name = "checkUseT1min";
            this.checkUseT1min.Properties.AutoWidth = true;
            this.checkUseT1min.Properties.Caption = "Минимальная температура воды подающего трубопровода, °C:";
            this.checkUseT1min.Size = new System.Drawing.Size(349, 17);
            this.checkUseT1min.TabIndex = 7;
            this.checkUseT1min.CheckedChanged += new System.EventHandler(this.checkUseT1min1_CheckedChanged);
            // 
            // butSetDefaultName
            // 
            this.butSetDefaultName.Location = new System.Drawing.Point(742, 7);
            this.butSetDefaultName.Name = "butSetDefaultName";
            this.butSetDefaultName.Size = new System.Drawing.Size(100, 23);
            this.butSetDefaultName.TabIndex = 1;
            this.butSetDefaultName.Text = "По умолчанию";
            this.butSetDefaultName.Click += new System.EventHandler(this.butSetDefaultName_Click);
            // 
            // checkUseT1max
            // 
            this.checkUseT1max.Location = new System.Drawing.Point(417, 36);
            this.checkUseT1max.Name = "checkUseT1max";
            this.checkUseT1max.Properties.AutoWidth = true;
            this.checkUseT1max.Properties.Caption = "Максимальная температура воды подающего трубопровода, °C:";
            this.checkUseT1max.Size = new System.Drawing.Size(354, 17);
            this.checkUseT1max.TabIndex = 5;
            this.checkUseT1max.CheckedChanged += new System.EventHandler(this.checkUseT1max_CheckedChanged);
            // 
            // vspSplitContainerControl1
            // 
            this.vspSplitContainerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.vspSplitContainerControl1.Location = new System.Drawing.Point(0, 122);
            this.vspSplitContainerControl1.Name = "vspSplitContainerControl1";
            this.vspSplitContainerControl1.Panel1.Controls.Add(this.gridControl1);
            this.vspSplitContainerControl1.Panel1.Controls.Add(this.standaloneBarDockControl1);
            this.vspSplitContainerControl1.Panel1.Text = "Panel1";
            this.vspSplitContainerControl1.Panel2.Controls.Add(this.chart);
            this.vspSplitContainerControl1.Panel2.Text = "Panel2";
            this.vspSplitContainerControl1.Size = new System.Drawing.Size(854, 394);
            this.vspSplitContainerControl1.SplitterPosition = 266;
            this.vspSplitContainerControl1.TabIndex = 1;
            this.vspSplitContainerControl1.Text = "vspSplitContainerControl1";
            // 
            // standaloneBarDockControl1
            // 
            this.standaloneBarDockControl1.CausesValidation = false;
            this.standaloneBarDockControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.standaloneBarDockControl1.Location = new System.Drawing.Point(0, 0);
            this.standaloneBarDockControl1.Manager = this.barManager1;
            this.standaloneBarDockControl1.Name = "standaloneBarDockControl1";
            this.standaloneBarDockControl1.Size = new System.Drawing.Size(262, 31);
            this.standaloneBarDockControl1.Text = "standaloneBarDockControl1";
            // 
            // barManager1
            // 
            this.barManager1.AllowCustomization = false;
            this.barManager1.AllowMoveBarOnToolbar = false;
            this.barManager1.AllowQuickCustomization = false;
            this.barManager1.AllowShowToolbarsPopup = false;
            this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1});
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.DockControls.Add(this.standaloneBarDockControl1);
            this.barManager1.Form = this;
            this.barManager1.Images = this.imageCollection1;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barAdd,
            this.barDelete});
            this.barManager1.MaxItemId = 4;
            this.barManager1.ShowFullMenus = true;
            // 
            // bar1
            // 
            this.bar1.BarName = "Пользовательская 1";
            this.bar1.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Standalone;
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Standalone;
            this.bar1.FloatLocation = new System.Drawing.Point(14, 159);
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barAdd),
            new DevExpress.XtraBars.LinkPersistInfo(this.barDelete)});
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DisableCustomization = true;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.OptionsBar.UseWholeRow = true;
            this.bar1.StandaloneBarDockControl = this.standaloneBarDockControl1;
            this.bar1.Text = "Пользовательская 1";
            // 
            // barAdd
            // 
            this.barAdd.Caption = "Добавить";
            this.barAdd.Id = 2;
            this.barAdd.ImageOptions.ImageIndex = 0;
            this.barAdd.Name = "barAdd";
            this.barAdd.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barAdd_ItemClick);
            // 
            // barDelete
            // 
            this.barDelete.Caption = "Удалить";
            this.barDelete.Id = 3;
            this.barDelete.ImageOptions.ImageIndex = 1;
            this.barDelete.Name = "barDelete";
            this.barDelete.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barDelete_ItemClick);
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager1;
            this.barDockControlTop.Size = new System.Drawing.Size(854, 0);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 561);
            this.barDockControlBottom.Manager = this.barManager1;
            this.barDockControlBottom.Size = new System.Drawing.Size(854, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 0);
            this.barDockControlLeft.Manager = this.barManager1;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 561);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(854, 0);
            this.barDockControlRight.Manager = this.barManager1;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 561);
            // 
            // imageCollection1
            // 
            this.imageCollection1.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection1.ImageStream")));
            this.imageCollection1.InsertImage(global::ObvaTo.Forms.Properties.Resources.Item_Add_16x16, "Item_Add_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 0);
            this.imageCollection1.Images.SetKeyName(0, "Item_Add_16x16");
            this.imageCollection1.InsertImage(global::ObvaTo.Forms.Properties.Resources.Item_Delete_16x16, "Item_Delete_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 1);
            this.imageCollection1.Images.SetKeyName(1, "Item_Delete_16x16");
            // 
            // VspFormTemperatureGraph
            // 
            this.AcceptButton = this.butOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.butCancel;
            this.ClientSize = new System.Drawing.Size(854, 561);
            this.Controls.Add(this.vspSplitContainerControl1);
            this.Controls.Add(this.panelControl1);
            this.Controls.Add(this.panelControl2);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("VspFormTemperatureGraph.IconOptions.Icon")));
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MinimumSize = new System.Drawing.Size(870, 600);
            this.Name = "VspFormTemperatureGraph";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Температурный график";
            ((System.ComponentModel.ISupportInitialize)(this.chart)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.panelControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.textName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinT1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinT2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinTnv.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinT1max.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinT1min.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repSpinTnv)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repSpinT1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repSpinT2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.panelControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkUseT1min.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkUseT1max.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.vspSplitContainerControl1)).EndInit();
            this.vspSplitContainerControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
