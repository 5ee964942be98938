/*
 * Shows seven fixed report parameters as grid rows, each with a value cell and a "Modified" tick,
 * for editing the same parameters across a group of objects. LoadData copies the given
 * EquipReportParametersData and shows its current values. SaveData writes back into that copy only
 * the rows the user ticked. LoadData must run first: until then Parameters returns null and
 * SaveData throws on the null copy.
 */
using System;
using System.Data;
using System.Linq;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Grid;
using ObvaTo.Data;
using ObvaTo.Forms.GroupOperations.Managers;

namespace ObvaTo.Forms.GroupOperations.Controls;

public partial class VspEquipReportParametersControlForGroupOperation : VspUserControl
{
    private DataTable Table;
    private DataColumn colValue;
    /// <summary>
    /// Holds the RepositoryItem that edits each row's value. gridView_CustomRowCellEdit reads it
    /// back.
    /// </summary>
    private DataColumn colEditor;
    private DataColumn colModified;

    private DataRow rowConsumer;
    private DataRow rowAddress;
    private DataRow rowContract;
    private DataRow rowGmin;
    private DataRow rowGmax;
    private DataRow rowTemperature;
    private DataRow rowPressure;

    private EquipReportParametersData? parameters;

    public EquipReportParametersData Parameters => parameters!;

    public VspEquipReportParametersControlForGroupOperation()
    {
        InitializeComponent();
        Table = new DataTable();
        // The column is also registered on the grid, because AddRow writes names through
        // grid.ColumnName.
        grid.ColumnName = VspDataHelper.AddColumn(Table, "Name", "Наименование", typeof(string), false, false);
        colValue = VspDataHelper.AddColumn(Table, "Value", "Значение", typeof(object), true, false);
        colEditor = VspDataHelper.AddColumn(Table, "Editor", "Редактор", typeof(RepositoryItem), false, false);
        colModified = VspDataHelper.AddColumn(Table, "Modified", "Изменить?", typeof(bool), false, false);

        // Every parameter is edited as text, including Gmin, Gmax, temperature and pressure. To
        // change one row's editor, pass another repository item here.
        rowConsumer = AddRow("Потребитель", textEdit);
        rowAddress = AddRow("Адрес", textEdit);
        rowContract = AddRow("Договор", textEdit);
        rowGmin = AddRow("Наименьший расход теплоносителя Gmin", textEdit);
        rowGmax = AddRow("Наибольший расход теплоносителя Gmax", textEdit);
        rowTemperature = AddRow("Температура холодной воды", textEdit);
        rowPressure = AddRow("Давление холодной воды", textEdit);

        grid.DataSource = Table;
        gridView.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.Default;
    }

    private DataRow AddRow(string name, RepositoryItem editor)
    {
        var row = Table.NewRow();
        row[grid.ColumnName] = name;
        row[colEditor] = editor;
        // Rows start unticked, so SaveData yields None for them.
        row[colModified] = false;
        Table.Rows.Add(row);
        return row;
    }

    private bool IsSelectedForModification(DataRow row)
    {
        return row.Field<bool>(colModified);
    }

    public bool HasSelectedForModification()
    {
        // Returns true when at least one of the seven rows is ticked.
        return (new[] {rowConsumer, rowAddress, rowContract, rowGmin, rowGmax, rowTemperature, rowPressure}).Any(row => IsSelectedForModification(row));
    }

    public void LoadData(EquipReportParametersData data)
    {
        // SaveData assigns to this new instance, not to the instance passed in.
        parameters = new EquipReportParametersData
        {
            Address = data.Address,
            Consumer = data.Consumer,
            Contract = data.Contract,
            Gmax = data.Gmax,
            Gmin = data.Gmin,
            Pressure = data.Pressure,
            Temperature = data.Temperature,
        };

        // A parameter with no value puts null in its cell. The Modified ticks are left alone, so
        // they persist across repeated loads.
        rowConsumer[colValue] = parameters.Consumer.TryGetValue(out var value) ? value : null;
        rowAddress[colValue] = parameters.Address.TryGetValue(out value) ? value : null;
        rowContract[colValue] = parameters.Contract.TryGetValue(out value) ? value : null;
        rowGmin[colValue] = parameters.Gmin.TryGetValue(out value) ? value : null;
        rowGmax[colValue] = parameters.Gmax.TryGetValue(out value) ? value : null;
        rowTemperature[colValue] = parameters.Temperature.TryGetValue(out value) ? value : null;
        rowPressure[colValue] = parameters.Pressure.TryGetValue(out value) ? value : null;
    }

    private void gridView_CustomRowCellEdit(object sender, CustomRowCellEditEventArgs e)
    {
        var rowView = grid.GetDataRowView(e.RowHandle);
        if (rowView != null)
        {
            if (e.Column.FieldName == colValue.ColumnName)
            {
                // Only the Value column gets a per-row editor. The other columns keep the editors
                // set in the designer.
                e.RepositoryItem = rowView.Row.Field<RepositoryItem>(colEditor);
            }
        }
    }

    /// <summary>
    /// There are three outcomes. An unticked row gives None. A ticked row with an empty cell gives
    /// Some(null). A ticked row with a value gives Some of its Convert.ToString text, so a cell
    /// holding "5.2" gives Some("5.2").
    /// </summary>
    private VspOptional<string> GetStringValue(DataRow row)
    {
        if (!IsSelectedForModification(row))
        {
            return VspOptional.None<string>();
        }
        if (row.IsNull(colValue))
        {
            return VspOptional.Some<string>(null!);
        }
        return VspOptional.Some<string>(Convert.ToString(row[colValue])!);
    }

    public void SaveData()
    {
        // Every parameter is overwritten, so an unticked row replaces the value copied by LoadData
        // with None.
        parameters!.Consumer = GetStringValue(rowConsumer);
        parameters.Address = GetStringValue(rowAddress);
        parameters.Contract = GetStringValue(rowContract);
        parameters.Gmin = GetStringValue(rowGmin);
        parameters.Gmax = GetStringValue(rowGmax);
        parameters.Temperature = GetStringValue(rowTemperature);
        parameters.Pressure = GetStringValue(rowPressure);
    }
}
