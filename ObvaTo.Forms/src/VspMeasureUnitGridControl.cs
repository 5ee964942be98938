/*
 * Shows one row per measure-unit group in a two-column grid backed by a private DataTable, where
 * the user picks a unit name for each group from a combo list. OnLoadData builds the rows from
 * MeasureUnitHelper's defaults, overridden by entries in DefaultMeasureUnits; SetValues and
 * UpdateFilter later rewrite cells in place but do nothing until data is loaded. Row visibility is
 * kept in a hidden Visible column that the grid's CustomRowFilter handler reads, so the filter
 * properties change only what is shown, never what GetValues or ValidateData see. Bulk changes are
 * wrapped in BeginUpdate/EndUpdate, which map to the table's BeginLoadData/EndLoadData.
 */
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    public partial class VspMeasureUnitGridControl : VspDataControl
    {
        /// <summary>
        /// Columns are Object (the MeasureUnitGroupInfo of the row), Visible, Name (group caption)
        /// and Value (chosen unit name as a string).
        /// </summary>
        private DataTable table;
        private DataColumn colVisible;
        private DataColumn colValue;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool FilterGroupsAllowed
        {
            get => filterGroupsAllowed;
            set
            {
                if (filterGroupsAllowed != value)
                {
                    filterGroupsAllowed = value;
                    UpdateFilter();
                }
            }
        }
        private bool filterGroupsAllowed;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public HashSet<MeasureUnitGroupTypeEnum> FilterGroups
        {
            get => filterGroups;
            set
            {
                // The check is by reference, so mutating the current set and assigning it again
                // does not refresh the rows; only a different instance triggers UpdateFilter.
                if (filterGroups != value)
                {
                    filterGroups = value;
                    UpdateFilter();
                }
            }
        }
        private HashSet<MeasureUnitGroupTypeEnum> filterGroups;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Dictionary<MeasureUnitGroupTypeEnum, MeasureUnitInfo> DefaultMeasureUnits { get; private set; }

        public VspMeasureUnitGridControl()
        {
            InitializeComponent();

            // Filtering starts enabled with an empty set, so after loading every row is hidden
            // until groups are added.
            filterGroupsAllowed = true;
            filterGroups = new HashSet<MeasureUnitGroupTypeEnum>();

            DefaultMeasureUnits = new Dictionary<MeasureUnitGroupTypeEnum, MeasureUnitInfo>();

            // Инициализация таблицы
            table = new DataTable();
            // Name and Value match the FieldName of the two designer columns, so they are bound to
            // them; Object and Visible have no grid column and stay hidden.
            gridControl.ColumnObject = table.Columns.Add("Object", typeof(object));
            colVisible = table.Columns.Add("Visible", typeof(Boolean));
            gridControl.ColumnName = table.Columns.Add("Name", typeof(string));
            colValue = table.Columns.Add("Value", typeof(string));

            // Инициализация привязки к источнику данных
            gridControl.DataSource = table;
        }

        protected override void OnLoadData()
        {
            // The helper's entries define which rows exist; display order comes from the ascending
            // sort on the Name column set in the designer.
            Dictionary<MeasureUnitGroupTypeEnum, MeasureUnitInfo> dict = MeasureUnitHelper.GetDefaultMeasureUnitsForView();

            BeginUpdate();
            table.Clear();

            foreach (var item in dict)
            {
                DataRow row = table.NewRow();
                row[gridControl.ColumnObject] = item.Value.Group;
                row[gridControl.ColumnName] = item.Value.Group.Caption;

                // Если есть данные, то берем их из них
                if (DefaultMeasureUnits != null && DefaultMeasureUnits.TryGetValue(item.Key, out MeasureUnitInfo measureUnit))
                {
                    row[colValue] = measureUnit.Name;
                }
                // Иначе задаем значения по умолчанию
                else
                {
                    row[colValue] = item.Value.Name;
                }

                // Если должен быть фильтр групп, то заполняем свойство Visible
                if (FilterGroupsAllowed)
                {
                    // With filtering on, a null FilterGroups hides every row.
                    row[colVisible] = FilterGroups != null && FilterGroups.Contains(item.Key);
                }
                // Иначе, все строки отображаются
                else
                {
                    row[colVisible] = true;
                }

                table.Rows.Add(row);
            }

            EndUpdate();
            gridControl.OnAfterLoadData();
        }

        public void SetValues(Dictionary<MeasureUnitGroupTypeEnum, MeasureUnitInfo> values)
        {
            // Calls made before the first load are dropped, not queued. Groups missing from values
            // keep their current cell text.
            if (!IsDataLoaded)
            {
                return;
            }

            BeginUpdate();

            foreach (DataRow row in table.Rows)
            {
                // The group stored in the hidden Object column supplies the Type used as the
                // dictionary key.
                if (values.TryGetValue(row.Field<MeasureUnitGroupInfo>(gridControl.ColumnObject).Type, out MeasureUnitInfo info))
                {
                    row[colValue] = info.Name;
                }
            }

            EndUpdate();
        }

        // Обновление фильтра отображаемых групп
        private void UpdateFilter()
        {
            if (!IsDataLoaded)
            {
                return;
            }

            BeginUpdate();

            foreach (DataRow row in table.Rows)
            {
                // Если должен быть фильтр групп, то заполняем свойство Visible
                if (FilterGroupsAllowed)
                {
                    // Same visibility rule as in OnLoadData; the two must agree or rows would
                    // change visibility after a reload.
                    row[colVisible] = FilterGroups != null && FilterGroups.Contains(row.Field<MeasureUnitGroupInfo>(gridControl.ColumnObject).Type);
                }
                // Иначе, все строки отображаются
                else
                {
                    row[colVisible] = true;
                }
            }

            EndUpdate();
        }

        protected override void OnBeginUpdate()
        {
            table.BeginLoadData();
        }

        protected override void OnEndUpdate()
        {
            table.EndLoadData();
        }

        // Прооврка данных
        public bool ValidateData()
        {
            if (IsDataLoaded)
            {
                foreach (DataRow row in table.Rows)
                {
                    // Only null is rejected; rows hidden by the filter are checked too, and an
                    // empty string passes here although GetValues skips it.
                    if (row.IsNull(colValue))
                    {
                        XtraMessageBox.Show(ParentForm, "Не заданы единицы измерения.", VspFormManager.AppCaptionName,
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return false;
                    }
                }
            }

            // Also returns true when nothing is loaded yet.
            return true;
        }

        public Dictionary<MeasureUnitGroupTypeEnum, MeasureUnitInfo> GetValues()
        {
            Dictionary<MeasureUnitGroupTypeEnum, MeasureUnitInfo> dict = new Dictionary<MeasureUnitGroupTypeEnum, MeasureUnitInfo>();

            if (IsDataLoaded)
            {
                foreach (DataRow row in table.Rows)
                {
                    MeasureUnitGroupInfo group = row.Field<MeasureUnitGroupInfo>(gridControl.ColumnObject);

                    if (!row.IsNull(colValue))
                    {
                        string strValue;

                        // Blank names and names not found among the group's units are left out, so
                        // the result can have fewer entries than the table has rows; matching uses
                        // string ==, which is case-sensitive.
                        if (!((strValue = row.Field<string>(colValue)).IsNullOrWhiteSpace()))
                        {
                            var measureUnit = group.MeasureUnits.FirstOrDefault(c => c.Name == strValue);
                            if (measureUnit != null)
                            {
                                dict[group.Type] = measureUnit;
                            }
                        }
                    }
                }
            }

            return dict;
        }

        private void gridView_CustomRowFilter(object sender, DevExpress.XtraGrid.Views.Base.RowFilterEventArgs e)
        {
            // Outside the table's range Handled stays false and the grid applies its own
            // filtering.
            if (e.ListSourceRow >= 0 && e.ListSourceRow < table.Rows.Count)
            {
                DataRow row = table.Rows[e.ListSourceRow];

                // Фильтр по свойству Visible
                e.Visible = row.Field<bool>(colVisible);
                e.Handled = true;
            }
        }

        private void gridView_CustomRowCellEdit(object sender, DevExpress.XtraGrid.Views.Grid.CustomRowCellEditEventArgs e)
        {
            // Установка редактора выбора единицы измерения
            if (e.Column.FieldName == colValue.ColumnName)
            {
                e.RepositoryItem = comboEditor;
            }
        }

        private void gridView_ShowingEditor(object sender, CancelEventArgs e)
        {
            // The focused row is taken as the row being edited, and its hidden Object cell
            // supplies the group whose units are offered.
            var group = ((DataRowView)gridView.GetRow(gridView.FocusedRowHandle)).Row.Field<MeasureUnitGroupInfo>(gridControl.ColumnObject);
            if (group == null)
            {
                e.Cancel = true;
                return;
            }

            comboEditor.Items.BeginUpdate();
            comboEditor.Items.Clear();
            // The list is rebuilt each time an editor opens, sorted by name; with the text box
            // hidden, the user can only pick from this list.
            comboEditor.Items.AddRange(group.MeasureUnits.OrderBy(c => c.Name).Select(c => c.Name).ToArray());
            comboEditor.Items.EndUpdate();
        }
    }
}
