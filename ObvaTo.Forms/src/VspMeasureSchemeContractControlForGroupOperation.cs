/*
 * Shows a fixed set of contract parameters as rows in a grid and collects which of them a group
 * operation should change. Each row of the backing table holds a name, a value, the editor used
 * for that value, a "change?" checkbox and a visibility flag. LoadData copies the given contract
 * into a new object, fills the values and clears every checkbox. SaveData then writes each row
 * into that copy as an optional value, where None means leave the field alone. IsHeat shows or
 * hides the seven heat rows: the grid's CustomRowFilter hides rows whose Visible flag is false,
 * and CustomRowCellEdit gives each Value cell the editor stored in its row.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Grid;
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Forms.GroupOperations.Managers;

namespace ObvaTo.Forms
{
    public partial class VspMeasureSchemeContractControlForGroupOperation : VspUserControl
    {
        /// <summary>
        /// Backs the grid. Its columns are created in the constructor. Visible and Editor are read
        /// by the event handlers, not shown as grid columns.
        /// </summary>
        private DataTable Table;
        private DataColumn colValue;
        private DataColumn colEditor;
        private DataColumn colVisible;
        private DataColumn colModified;

        /// <summary>
        /// Rows are kept by reference so values can be read and written by meaning rather than by
        /// index. The order of the AddRow calls sets the row order in the grid.
        /// </summary>
        private DataRow rowNumber;
        private DataRow rowThermalPowerSO;
        private DataRow rowThermalPowerSV;
        private DataRow rowThermalPowerGVS;
        private DataRow rowThermalPowerLosses;
        private DataRow rowThermalPowerLossesGVS;
        private DataRow rowExpenseVolumeGVS;
        private DataRow rowTemperatureIndoor;

        private ContractParametersData contract;

        /// <summary>
        /// Starts false to match the hidden state that AddRow gives the heat rows, so the first set
        /// to true is what reveals them.
        /// </summary>
        private bool isHeat = false;

        public ContractParametersData Contract => contract;

        internal bool IsHeat
        {
            get => isHeat;
            set
            {
                // Skips the row updates and the refresh when the value is unchanged. rowNumber is
                // never touched here, so it stays visible in both modes.
                if (isHeat != value)
                {
                    isHeat = value;
                    rowThermalPowerSO[colVisible] = isHeat;
                    rowThermalPowerSV[colVisible] = isHeat;
                    rowThermalPowerGVS[colVisible] = isHeat;
                    rowThermalPowerLosses[colVisible] = isHeat;
                    rowThermalPowerLossesGVS[colVisible] = isHeat;
                    rowExpenseVolumeGVS[colVisible] = isHeat;
                    rowTemperatureIndoor[colVisible] = isHeat;
                    // Reruns CustomRowFilter so the new Visible flags take effect on screen.
                    gridView.RefreshData();
                }
            }
        }

        /// <summary>
        /// Looks only at the checkboxes, including those of hidden rows. A heat row ticked before
        /// IsHeat became false still makes this true, while SaveData returns None for that row.
        /// </summary>
        public bool HasSelectedForModification()
        {
            return new DataRow[]
            {
                rowThermalPowerSO, rowThermalPowerSV, rowThermalPowerGVS, rowThermalPowerLosses, rowThermalPowerLossesGVS, rowExpenseVolumeGVS, rowTemperatureIndoor, rowNumber
            }.Any(row => IsSelectedForModification(row));
        }

        public VspMeasureSchemeContractControlForGroupOperation()
        {
            InitializeComponent();

            Table = new System.Data.DataTable();
            // The name column is registered on the grid through ColumnName, and AddRow uses that
            // name to fill each row's caption.
            grid.ColumnName = VspDataHelper.AddColumn(Table, "Name", "Наименование", typeof(string), false, false);
            colValue = VspDataHelper.AddColumn(Table, "Value", "Значение", typeof(object), true, false);
            // Holds a RepositoryItem per row, so one Value column can use a text editor in one row
            // and a spin editor in another.
            colEditor = VspDataHelper.AddColumn(Table, "Editor", "Редактор", typeof(RepositoryItem), false, false);
            colModified = VspDataHelper.AddColumn(Table, "Modified", "Изменить?", typeof(bool), false, false);
            colVisible = VspDataHelper.AddColumn(Table, "Visible", "Видимость", typeof(bool), false, false);
            
            // Only the contract number row is visible by default. The heat rows below start hidden
            // until IsHeat is set to true.
            rowNumber = AddRow("Номер договора", textEdit, true);
            
            rowThermalPowerSO = AddRow("Нагрузка на отопление, Гкал/час", spinEdit);
            rowThermalPowerSV = AddRow("Нагрузка на вентиляцию, Гкал/час", spinEdit);
            rowThermalPowerGVS = AddRow("Нагрузка на ГВС, Гкал/час", spinEdit);
            rowThermalPowerLosses = AddRow("Нагрузка на технологические потери, Гкал/час", spinEdit);
            rowThermalPowerLossesGVS = AddRow("Нагрузка на технологические нужды ГВС, Гкал/час", spinEdit);
            rowExpenseVolumeGVS = AddRow("Расход на ГВС, м3/час", spinEdit);
            rowTemperatureIndoor = AddRow("Температура внутри помещения, °C", spinEdit);
            
            grid.DataSource = Table;
            
            // Replaces the MouseDownFocused mode set in InitializeComponent.
            gridView.OptionsBehavior.EditorShowMode = EditorShowMode.Default;
        }

        private DataRow AddRow(string name, RepositoryItem editor, bool visible = false)
        {
            DataRow rowConsumerName = Table.NewRow();
            rowConsumerName[grid.ColumnName] = name;
            rowConsumerName[colEditor] = editor;
            rowConsumerName[colModified] = false;
            rowConsumerName[colVisible] = visible;
            Table.Rows.Add(rowConsumerName);
            return rowConsumerName;
        }

        public void LoadData(ContractParametersData contract)
        {
            // SaveData assigns properties on this new instance, not on the object passed in. Read
            // the results through Contract.
            this.contract = new ContractParametersData
            {
                ExpenseVolumeGVS = contract.ExpenseVolumeGVS,
                Number = contract.Number,
                TemperatureIndoor = contract.TemperatureIndoor,
                ThermalPowerGVS = contract.ThermalPowerGVS,
                ThermalPowerLosses = contract.ThermalPowerLosses,
                ThermalPowerLossesGVS = contract.ThermalPowerLossesGVS,
                ThermalPowerSO = contract.ThermalPowerSO,
                ThermalPowerSV = contract.ThermalPowerSV
            };
            
            // A value that is absent becomes null, which shows as an empty cell. The cast to
            // object gives both branches of the conditional a common type.
            rowNumber[colValue] = contract.Number.TryGetValue(out var number) ? number : (object)null;
            rowThermalPowerSO[colValue] = contract.ThermalPowerSO.TryGetValue(out var thermalPowerSO) ? thermalPowerSO : (double?)null;
            rowThermalPowerSV[colValue] = contract.ThermalPowerSV.TryGetValue(out var thermalPowerSV) ? thermalPowerSV : (double?)null;
            rowThermalPowerGVS[colValue] = contract.ThermalPowerGVS.TryGetValue(out var thermalPowerGVS) ? thermalPowerGVS : (double?)null;
            rowThermalPowerLosses[colValue] = contract.ThermalPowerLosses.TryGetValue(out var thermalPowerLosses) ? thermalPowerLosses : (double?)null;
            rowThermalPowerLossesGVS[colValue] = contract.ThermalPowerLossesGVS.TryGetValue(out var thermalPowerLossesGVS) ? thermalPowerLossesGVS : (double?)null;
            rowExpenseVolumeGVS[colValue] = contract.ExpenseVolumeGVS.TryGetValue(out var expenseVolumeGVS) ? expenseVolumeGVS : (double?)null;
            rowTemperatureIndoor[colValue] = contract.TemperatureIndoor.TryGetValue(out var temperatureIndoor) ? temperatureIndoor : (double?)null;
            // Clears every checkbox, so a reload starts with nothing marked for change.
            rowNumber[colModified] = false;
            rowThermalPowerSO[colModified] = false;
            rowThermalPowerSV[colModified] = false;
            rowThermalPowerGVS[colModified] = false;
            rowThermalPowerLosses[colModified] = false;
            rowThermalPowerLossesGVS[colModified] = false;
            rowExpenseVolumeGVS[colModified] = false;
            rowTemperatureIndoor[colModified] = false;

            grid.OnAfterLoadData();

            IsDataLoaded = true;
        }

        /// <summary>
        /// Always reports success, because no value is checked here.
        /// </summary>
        public ValidateDataResult ValidateData()
        {
            return new ValidateDataResult(true);
        }

        /// <summary>
        /// LoadData must run first, because contract is assigned only there.
        /// </summary>
        public void SaveData()
        {
            contract.Number = GetStringValue(rowNumber);
            contract.ThermalPowerSO = GetDoubleValue(rowThermalPowerSO);
            contract.ThermalPowerSV = GetDoubleValue(rowThermalPowerSV);
            contract.ThermalPowerGVS = GetDoubleValue(rowThermalPowerGVS);
            contract.ThermalPowerLosses = GetDoubleValue(rowThermalPowerLosses);
            contract.ThermalPowerLossesGVS = GetDoubleValue(rowThermalPowerLossesGVS);
            contract.ExpenseVolumeGVS = GetDoubleValue(rowExpenseVolumeGVS);
            contract.TemperatureIndoor = GetDoubleValue(rowTemperatureIndoor);
        }

        private bool IsSelectedForModification(DataRow row) => row.Field<bool>(colModified);

        private bool IsVisible(DataRow row) => row.Field<bool>(colVisible);

        /// <summary>
        /// Returns one of three outcomes. None means the row is unticked or hidden, so the field is
        /// left unchanged. Some(null) means the row is ticked and the cell is empty, so the value
        /// is cleared. Some(number) is returned otherwise. For example, with SO ticked and 1.5
        /// entered, the result is Some(1.5). With IsHeat false, the same row gives None.
        /// </summary>
        private VspOptional<double?> GetDoubleValue(DataRow row)
        {
            bool changed = IsSelectedForModification(row);
            bool visible = IsVisible(row);
            if (!changed || !visible)
            {
                return VspOptional.None<double?>();
            }

            if (row.IsNull(colValue))
            {
                return VspOptional.Some<double?>(null);
            }

            // The Value column is typed object, so Convert turns whatever numeric type the spin
            // editor stored into a double.
            return VspOptional.Some<double?>(Convert.ToDouble(row[colValue]));
        }

        /// <summary>
        /// Follows the same None / Some(null) / Some(value) rules as GetDoubleValue, for the
        /// contract number.
        /// </summary>
        private VspOptional<string> GetStringValue(DataRow row)
        {
            bool changed = IsSelectedForModification(row);
            bool visible = IsVisible(row);
            if (!changed || !visible)
            {
                return VspOptional.None<string>();
            }

            if (row.IsNull(colValue))
            {
                return VspOptional.Some<string>(null);
            }

            return VspOptional.Some<string>(Convert.ToString(row[colValue]));
        }

        /// <summary>
        /// A null DataRowView covers handles that do not map to a table row. Only the Value column
        /// is switched, and the other columns keep their designer editors.
        /// </summary>
        private void gridView_CustomRowCellEdit(object sender, CustomRowCellEditEventArgs e)
        {
            DataRowView drv = grid.GetDataRowView(e.RowHandle);
            if (drv == null) return;
            if (e.Column.FieldName == colValue.ColumnName)
            {
                e.RepositoryItem = drv.Row.Field<RepositoryItem>(colEditor);
            }
        }

        /// <summary>
        /// The range check guards against list indexes outside the table. Hidden rows are filtered
        /// out, with Handled set so the grid uses this decision. Visible rows are left to the
        /// grid's own filtering.
        /// </summary>
        private void gridView_CustomRowFilter(object sender, DevExpress.XtraGrid.Views.Base.RowFilterEventArgs e)
        {
            if (e.ListSourceRow >= 0 && e.ListSourceRow < Table.Rows.Count)
            {
                DataRow row = Table.Rows[e.ListSourceRow];
                if (!IsVisible(row))
                {
                    e.Visible = false;
                    e.Handled = true;
                }
            }
        }
    }
}
