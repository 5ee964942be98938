/*
 * Edits one equipment assignment: its start hour and an initial counter value for each integrator
 * delta field in the equipment type's archive tables. LoadData needs EquipType and EquipAssign set
 * first. It fills the string-typed tabFields table with one row per distinct delta field name,
 * merging values already stored on EquipAssign. The grid and the popup menu edit that table in
 * place, and each edit sets IsChanged, while IsDataLoaded keeps the start-time handler quiet
 * during loading. ValidateData checks the hour against the archive range and against the sibling
 * assignments in EquipAssigns, and Save copies the rows back into EquipAssign.EquipAssignFields.
 */
using ObvaTo.Data;
using ObvaTo.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Spreadsheet;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using ObvaTo.Forms;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;
using System.Collections;
using System.Data;
using ObvaTo.Api;
using DevExpress.XtraGrid;

namespace ObvaTo.Forms
{
	public partial class VspEquipAssignControl : VspUserControl, IFormEquipEditor
    {
        /// <summary>
        /// LoadData writes these note texts, and the fill action matches rows by exact equality
        /// against them, so a Bag row whose note names its total integrator matches neither.
        /// </summary>
        private const string strDiffs = "Потребление";
        private const string strTotals = "Интегратор";

        /// <summary>
        /// Every column is string-typed, so a blank cell means no value; counter text is parsed
        /// only in Save.
        /// </summary>
        private DataTable tabFields;

        internal Data.SpDef.DbEquip Equip { get; set; }

        internal EquipTypeInfo EquipType { get; set; }
        
        internal List<WrapEquipAssign> EquipAssigns { get; set; }

        /// <summary>
        /// Exposes the sibling assignment list, the same list ValidateData searches for duplicate
        /// start times.
        /// </summary>
        public IList Collection => this.EquipAssigns;

        internal WrapEquipAssign EquipAssign { get; set; }

        public object Value
        {
            get => EquipAssign;
            // The setter casts, so any non-null object other than a WrapEquipAssign throws
            // InvalidCastException.
            set => EquipAssign = (WrapEquipAssign)value;
        }

        /// <summary>
        /// Grid edits, start-time changes and the menu actions set it; LoadData, Save and Cancel
        /// clear it.
        /// </summary>
        public bool IsChanged { get; private set; }

        private DataColumn colTotalCounter;
        private DataColumn colMeasureUnit;
        private DataColumn colNote;

        public event EventHandler ButSaveClick;
        public event EventHandler ButCancelClick;

        public VspEquipAssignControl()
        {
            InitializeComponent();
            tabFields = new DataTable();
            // The Name column is handed to the grid, and LoadData and Save address row names
            // through gridFields.ColumnName rather than a field of their own.
            gridFields.ColumnName = tabFields.Columns.Add("Name", typeof(String));
            colTotalCounter = tabFields.Columns.Add("TotalCounter", typeof(String));
            colMeasureUnit = tabFields.Columns.Add("MeasureUnit", typeof(String));
            colNote = tabFields.Columns.Add("Note", typeof(String));
            gridFields.DataSource = this.tabFields;
            // Turns back on the sorting the designer disables, so rows show in ascending name
            // order whatever order they were added in.
            viewFields.OptionsCustomization.AllowSort = true;
            viewFields.Columns[gridFields.ColumnName.ColumnName].SortOrder = ColumnSortOrder.Ascending;
            VspFormCommonHelper.SetArchiveTimeStampLimits(timeStart.Properties);
            VspFormCommonHelper.SetDateTimeFormat(timeStart.Properties, DateTimeAccuracyLevelEnum.Hour);
        }

        public void RaiseChanged()
        {
            IsChanged = true;
        }

        public void Cancel()
        {
            IsChanged = false;
        }

        public void LoadData()
        {
            // Cleared during loading so the DateTimeChanged event raised by the next assignment
            // does not mark the control as changed.
            IsDataLoaded = false;
            timeStart.DateTime = EquipAssign.TimeStart;
            tabFields.Clear();
            var fields = new Dictionary<String, WrapEquipAssignField>();
            List<TableIntegrator> integrators = new List<TableIntegrator>();
            // Fields from all archive tables go into one dictionary keyed by delta field name, and
            // the first table and integrator to name a field win.
            foreach (TableInfo tableInfo in this.EquipType.GetArchiveTables().Values)
            {
                integrators.Clear();
                // Totals are queued before Bags, so a name used by both kinds keeps its Total
                // integrator and Total note.
                integrators.AddRange(tableInfo.Integrators.Where(c => c.Type == TableIntegratorTypeEnum.Total));
                integrators.AddRange(tableInfo.Integrators.Where(c => c.Type == TableIntegratorTypeEnum.Bag));
                foreach (var integrator in integrators)
                {
                    if (!fields.ContainsKey(integrator.DeltaField.Name))
                    {
                        // The assignment's existing field object is reused and updated in place
                        // with the integrator data below. Stored fields whose names match no
                        // integrator get no row, and Save leaves them untouched.
                        var assignedField = EquipAssign.EquipAssignFields.FirstOrDefault(c => c.Name == integrator.DeltaField.Name);
                        if (assignedField == null)
                        {
                            assignedField = new WrapEquipAssignField(null);
                            assignedField.Name = integrator.DeltaField.Name;
                        }
                        assignedField.TableFieldInfo = integrator.DeltaField;
                        assignedField.TableIntegrator = integrator;
                        // For a Bag integrator, the equipment type looks up the matching Total
                        // integrator so the note can name its source. A null result falls back to
                        // the plain consumption note.
                        assignedField.TableIntegratorBagTotal = integrator.Type == TableIntegratorTypeEnum.Bag ? this.EquipType.FindTotalIntegrator(tableInfo, integrator) : null;
                        fields.Add(integrator.DeltaField.Name, assignedField);
                    }
                }
            }
            if (fields.Count > 0)
            {
                tabFields.BeginLoadData();
                foreach (var assignedField in fields.Values)
                {
                    var row = tabFields.NewRow();
                    row[gridFields.ColumnName] = assignedField.Name;
                    // An unset counter leaves the cell DBNull, which Save treats as blank.
                    if (assignedField.TotalCounter.HasValue)
                    {
                        row[colTotalCounter] = assignedField.TotalCounter.Value;
                    }
                    MeasureUnitGroupInfo unitGroup = assignedField.TableFieldInfo?.Settings?.MeasureUnitGroup;
                    // A unit is shown only for a known unit group; a group of Unknown type leaves
                    // the cell empty.
                    if (unitGroup != null && unitGroup.Type != MeasureUnitGroupTypeEnum.Unknown)
                    {
                        row[colMeasureUnit] = unitGroup.BaseMeasureUnit.Name;
                    }
                    if (assignedField.TableIntegrator.Type == TableIntegratorTypeEnum.Total)
                    {
                        row[colNote] = strTotals;
                    }
                    else
                    {
                        row[colNote] = assignedField.TableIntegratorBagTotal != null ? "Потребление от " + assignedField.TableIntegratorBagTotal.TableIntegrator.DeltaField.Name : strDiffs;
                    }
                    tabFields.Rows.Add(row);
                }
                tabFields.EndLoadData();
            }
            gridFields.OnAfterLoadData();
            IsChanged = false;
            IsDataLoaded = true;
        }

        public bool ValidateData()
        {
            // Commits any open cell edit so the value still being typed is part of the rows that
            // are checked.
            viewFields.CloseEditor();
            if (EquipAssigns != null)
            {
                // Minutes and seconds are dropped, so 14:37 becomes 14:00, the same value Save
                // writes. Without a sibling list, no check runs and the method returns true.
                var fieldAssignTime = new DateTime(timeStart.DateTime.Year, timeStart.DateTime.Month, timeStart.DateTime.Day, timeStart.DateTime.Hour, 0, 0);
                if (fieldAssignTime < ArchiveTimeStamp.MinTimeValue || fieldAssignTime > ArchiveTimeStamp.MaxTimeValue)
                {
                    XtraMessageBox.Show(ParentForm, "Указанный период находится вне допустимого диапазона.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
                foreach (var assign in EquipAssigns)
                {
                    // The assignment being edited is skipped by reference, so keeping its own
                    // start time does not count as a duplicate.
                    if (assign == EquipAssign)
                    {
                        continue;
                    }
                    if (assign.TimeStart == fieldAssignTime)
                    {
                        XtraMessageBox.Show(ParentForm, "Период с указанной датой начала уже существует.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return false;
                    }
                }
            }
            return true;
        }

        public bool Save()
        {
            // Save runs no validation of its own and applies the same hour truncation as
            // ValidateData.
            EquipAssign.TimeStart = new DateTime(timeStart.DateTime.Year, timeStart.DateTime.Month, timeStart.DateTime.Day, timeStart.DateTime.Hour, 0, 0);

            foreach (DataRow row in tabFields.Rows)
            {
                // The stored field is matched by the row's name; when none exists, one is created
                // only if the row has a value.
                WrapEquipAssignField assignedField = EquipAssign.EquipAssignFields.FirstOrDefault(c => c.Name == row.Field<string>(gridFields.ColumnName));
                if (!StringHelper.IsNullOrWhiteSpace(row.Field<string>(colTotalCounter)))
                {
                    double? totalCounter = StringHelper.StringToDouble(row.Field<string>(colTotalCounter));
                    if (assignedField == null)
                    {
                        assignedField = new WrapEquipAssignField(null);
                        assignedField.Name = row.Field<string>(gridFields.ColumnName);
                        assignedField.TotalCounter = totalCounter;
                        EquipAssign.EquipAssignFields.Add(assignedField);
                        EquipAssign.IsChanged = true;
                    }
                    else
                    {
                        // Only a real difference flags the assignment. Text that StringToDouble
                        // cannot parse gives null, and that null is stored as is.
                        if (assignedField.TotalCounter != totalCounter)
                        {
                            assignedField.TotalCounter = totalCounter;
                            EquipAssign.IsChanged = true;
                        }
                    }
                }
                else
                {
                    // A blank cell removes the stored field, and its backing Object is deleted too
                    // when it has one.
                    if (assignedField != null)
                    {
                        if (assignedField.Object != null)
                        {
                            assignedField.Object.Delete();
                        }
                        EquipAssign.EquipAssignFields.Remove(assignedField);
                        EquipAssign.IsChanged = true;
                    }
                }
            }
            // Returns true on every path. EquipAssign.IsChanged records whether the assignment
            // itself changed, separately from this control's flag.
            IsChanged = false;
            return true;
        }

        private void butSave_Click(object sender, EventArgs e)
        {
            ButSaveClick?.Invoke(sender, e);
        }

        private void butCancel_Click(object sender, EventArgs e)
        {
            ButCancelClick?.Invoke(sender, e);
        }

        private void timeStart_ValueChanged(object sender, EventArgs e)
        {
            if (!IsDataLoaded)
            {
                return;
            }
            RaiseChanged();
        }

        private void viewFields_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            // A row handle with no DataRowView behind it does not count as an edit.
            if (gridFields.GetDataRowView(e.RowHandle) == null)
            {
                return;
            }
            RaiseChanged();
        }

        private void viewFields_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
        }

        private void dataAssignUnitsNumeric_ParseEditValue(object sender, ConvertEditValueEventArgs e)
        {
            // Typed text is normalized: a parsed number is stored as the default text of the
            // double, and unparsable text becomes an empty string that clears the cell. Handled
            // stops the editor's own parsing, and values that are not strings pass through
            // unchanged.
            if (e.Value is String stringValue)
            {
                var doubleValue = StringHelper.StringToDouble(stringValue);
                if (doubleValue.HasValue)
                {
                    e.Value = doubleValue.ToString();
                }
                else
                {
                    e.Value = "";
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Both fill items share this handler, and e.Item decides which note a row must carry. Only
        /// blank cells change, and the zero is converted to the column's string type.
        /// </summary>
        private void barFillEmptyZero_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Batches the row updates while the loop writes into the table.
            tabFields.BeginLoadData();
            foreach (DataRow row in tabFields.Rows)
            {
                if (StringHelper.IsNullOrWhiteSpace(row.Field<string>(colTotalCounter)))
                {
                    if (e.Item == barFillEmptyZeroIntegrator && row.Field<string>(colNote) == strTotals)
                    {
                        row[colTotalCounter] = 0f;
                        if (!IsChanged)
                        {
                            IsChanged = true;
                        }
                    }
                    else if (e.Item == barFillEmptyZero && row.Field<string>(colNote) == strDiffs)
                    {
                        row[colTotalCounter] = 0f;
                        if (!IsChanged)
                        {
                            IsChanged = true;
                        }
                    }
                }
            }
            tabFields.EndLoadData();
        }

        /// <summary>
        /// Blanks every counter cell and sets the change flag only if at least one cell had a
        /// value. A later Save then removes the stored fields for those rows.
        /// </summary>
        private void barButtonItem1_ItemClick(object sender, ItemClickEventArgs e)
        {
            tabFields.BeginLoadData();
            foreach (DataRow row in tabFields.Rows)
            {
                if (!StringHelper.IsNullOrWhiteSpace(row.Field<string>(colTotalCounter)))
                {
                    row[colTotalCounter] = "";
                    if (!IsChanged)
                    {
                        IsChanged = true;
                    }
                }
            }
            tabFields.EndLoadData();
        }
    }
}
