/*
 * Shows an editable grid of set points, one row per measure-unit group, each with a lower bound,
 * an upper bound and a unit. OnLoadData fills the table once from Properties.SetPoints. While the
 * user edits, ShowingEditor refills the unit combo with the units of the focused row's group.
 * ValidateData checks the bounds of every row, and Save copies the row values back to the set
 * point found by each row's key. Properties must be assigned before data is loaded or saved.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;
using ObvaTo.Data;

#nullable enable

namespace ObvaTo.Forms {
    /// <summary>
    /// Класс для образца "невозможных" показаний.
    /// </summary>
    public class VspDataControlBadData : VspDataControlGrid {

        public VspDataControlBadData() {
            InitializeComponent();

            // The inherited grid is made editable here, and the Name column is then locked, so
            // only the bounds and the unit can be changed.
            GridView.OptionsBehavior.Editable = true;
            GridView.OptionsBehavior.ReadOnly = false;

            // The hidden Object column holds the group key as an int, and Save reads it back as
            // MeasureUnitGroupTypeEnum to find the matching set point.
            ColumnObject = VspDataHelper.AddColumn(Table, "Object", typeof(int), false, true);
            ColumnName = VspDataHelper.AddColumn(Table, "Name", "Параметр", typeof(string), false, false);
            colMinValue = VspDataHelper.AddColumn(Table, "MinValue", "От", typeof(double), true, false);
            colMaxValue = VspDataHelper.AddColumn(Table, "MaxValue", "До", typeof(double), true, false);
            colMeasureUnit = VspDataHelper.AddColumn(Table, "MeasureUnit", "Единицы", typeof(MeasureUnitInfo), false, false);

            InternalGridControl.DataSource = Table;

            editorMeasureUnitCombo = new RepositoryItemComboBox() { TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor };

            GridView.Columns[ColumnObject.ColumnName].Visible = false;

            // The Name column is sorted ascending with a custom sort, so grid order can differ
            // from table order; this is why ValidateData maps table indices through GetRowHandle.
            var columnName = GridView.Columns[ColumnName.ColumnName];
            columnName.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
            columnName.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
            columnName.OptionsColumn.AllowEdit = false;

            // Unit cells hold MeasureUnitInfo objects, so sorting and filtering use the displayed
            // text rather than the objects themselves.
            var columnMeasureUnit = GridView.Columns[colMeasureUnit.ColumnName];
            columnMeasureUnit.ColumnEdit = editorMeasureUnitCombo;
            columnMeasureUnit.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
            columnMeasureUnit.SortMode = DevExpress.XtraGrid.ColumnSortMode.DisplayText;
            columnMeasureUnit.FilterMode = DevExpress.XtraGrid.ColumnFilterMode.DisplayText;

            // Users cannot hide any column or reach it through the customization form.
            foreach (DevExpress.XtraGrid.Columns.GridColumn column in GridView.Columns) {
                column.OptionsColumn.AllowShowHide = false;
                column.OptionsColumn.ShowInCustomizationForm = false;
            }

            // The bar manager is forced to build its bars before their links are replaced, which
            // leaves only the filter item in both the menu bar and the popup.
            BarManager.ForceInitialize();
            MenuBar.ItemLinks.Clear();
            MenuBar.ItemLinks.AddRange(new DevExpress.XtraBars.BarItem[] { BarItemFilter });
            MenuPopup.ItemLinks.Clear();
            MenuPopup.ItemLinks.AddRange(new DevExpress.XtraBars.BarItem[] { BarItemFilter });
            RegBarGroupItemLink(BarItemFilter);

            GridView.ShowingEditor += GridView_ShowingEditor;
        }

        /// <summary>
        /// Before the unit editor opens, the combo is refilled with the units of the focused row's
        /// group, sorted by name, so each row offers only units from its own group. Nothing is
        /// changed when the focused object is not an int or when another column has focus.
        /// </summary>
        private void GridView_ShowingEditor(object sender, System.ComponentModel.CancelEventArgs e) {
            var focusedObject = GetFocusedObject();
            if (focusedObject is int objectId) {
                if (GridView.FocusedColumn.FieldName == colMeasureUnit.ColumnName) {
                    // Wrapping the clear and the refill in BeginUpdate and EndUpdate applies them
                    // to the list as one change.
                    editorMeasureUnitCombo.Items.BeginUpdate();
                    editorMeasureUnitCombo.Items.Clear();

                    var group = MeasureUnitHelper.FindMeasureUnitGroup(objectId, true);
                    editorMeasureUnitCombo.Items.AddRange(group.MeasureUnits.OrderBy(c => c.Name).ToArray());
                    editorMeasureUnitCombo.Items.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Holds the set points being edited; it is declared non-null but stays null until the
        /// owner assigns it.
        /// </summary>
        internal BadDataProperties Properties { get; set; } = null!;

        #region Columns

        private DataColumn colMinValue = null!;
        private DataColumn colMaxValue = null!;
        private DataColumn colMeasureUnit = null!;

        #endregion

        #region Создание контрола

        RepositoryItemComboBox editorMeasureUnitCombo = new RepositoryItemComboBox();

        private System.ComponentModel.IContainer? components;

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }

        #endregion

        /// <summary>
        /// Rows are added only on the first call, and later calls just keep IsDataLoaded set, so
        /// the table never gets duplicate rows.
        /// </summary>
        protected override void OnLoadData() {
            if (!IsDataLoaded) {
                BeginUpdate();
                foreach (var setPoint in Properties.SetPoints) {
                    var row = Table.NewRow();
                    FillRow(row, setPoint);
                    Table.Rows.Add(row);
                }
                EndUpdate();
            }
            IsDataLoaded = true;
        }

        /// <summary>
        /// Fills one row from a dictionary entry: the key becomes the hidden id and, through its
        /// group, supplies the caption shown in the Name column.
        /// </summary>
        private void FillRow(DataRow row, KeyValuePair<MeasureUnitGroupTypeEnum, SetPoint> setPoint) {
            row[ColumnObject] = (int)setPoint.Key;
            VspDataHelper.SetValue(row, ColumnName, MeasureUnitHelper.FindMeasureUnitGroup(setPoint.Key, true).Caption);
            VspDataHelper.SetValue(row, colMinValue, setPoint.Value.Lo);
            VspDataHelper.SetValue(row, colMaxValue, setPoint.Value.Hi);
            VspDataHelper.SetValue(row, colMeasureUnit, setPoint.Value.MeasureUnit);
        }

        /// <summary>
        /// Stops at the first row whose lower bound is greater than its upper bound, selects that
        /// row and returns a warning. For example, From 10 with To 5 fails, while a row with an
        /// empty bound makes the comparison false and passes.
        /// </summary>
        public ValidateDataResult ValidateData() {
            for (var i = 0; i < Table.Rows.Count; i++) {
                var row = Table.Rows[i];

                var valueLo = row.Field<double?>(colMinValue);
                var valueHi = row.Field<double?>(colMaxValue);

                if (valueLo > valueHi && valueLo.HasValue && valueHi.HasValue) {
                    SetSelected(new int[] { GridView.GetRowHandle(i) });
                    return new ValidateDataResult($"Минимальное значение для параметра '{row.Field<string>(ColumnName)}' не может быть больше максимального.", MessageBoxIcon.Warning);
                }
            }
            return new ValidateDataResult(true);
        }

        /// <summary>
        /// Writes each row's bounds and unit to the set point stored under the row's key, skips
        /// rows whose key is not in the dictionary, and always returns true. No checks are made
        /// here, so ValidateData is expected to run first.
        /// </summary>
        public bool Save() {
            foreach (DataRow row in Table.Rows) {
                var objectId = row.Field<MeasureUnitGroupTypeEnum>(ColumnObject);
                if (Properties.SetPoints.TryGetValue(objectId, out var setPoint)) {
                    setPoint.Lo = row.Field<double?>(colMinValue);
                    setPoint.Hi = row.Field<double?>(colMaxValue);
                    setPoint.MeasureUnit = row.Field<MeasureUnitInfo>(colMeasureUnit);
                }
            }
            return true;
        }
    }
}
