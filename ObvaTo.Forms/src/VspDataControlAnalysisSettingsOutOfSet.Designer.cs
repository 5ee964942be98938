using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using ObvaTo.Data;
// ReSharper disable once RedundantUsingDirective
using ObvaTo.Forms.Controls;


namespace ObvaTo.Forms
{
  public class VspDataControlAnalysisSettingsOutOfSet : VspDataControlGrid
  {
    private RepositoryItemComboBox editorMeasureUnitCombo = new RepositoryItemComboBox();

    private System.ComponentModel.IContainer components = null;
    internal HashSet<AnalysisSettingOutOfSetPoint> Settings { get; set; }
    internal HashSet<AnalysisSettingOutOfSetPoint> InSettings { get; set; }

    #region Конструктор, деструктор ---------------------------------------------------------------------------

    public VspDataControlAnalysisSettingsOutOfSet()
    {
      InitializeComponent();

      GridView.OptionsBehavior.Editable = true;
      GridView.OptionsBehavior.ReadOnly = false;

      ColumnObject = Table.AddColumn("Object", typeof(AnalysisSettingOutOfSetPoint), false, true);
      colEnable = Table.AddColumn("Enable", typeof(bool), false, false);
      colGroup = Table.AddColumn("Group", "Группа", typeof(CommonEventGroupTypeEnum), false, false);
      ColumnName = Table.AddColumn("SchemeParam", "Параметр", typeof(string), false, false);
      colMinValue = Table.AddColumn("MinValue", "От", typeof(double), true, false);
      colMaxValue = Table.AddColumn("MaxValue", "До", typeof(double), true, false);
      colMeasureUnit = Table.AddColumn("MeasureUnit", "Единицы", typeof(MeasureUnitInfo), false, false);

      InternalGridControl.DataSource = Table;


      editorMeasureUnitCombo = new RepositoryItemComboBox { TextEditStyle = TextEditStyles.HideTextEditor };


      //-

      GridView.Columns[ColumnObject.ColumnName].Visible = false;


      //-

      GridColumn gridColumn;

      gridColumn = GridView.Columns[colEnable.ColumnName];
      gridColumn.Width = 15;
      gridColumn.OptionsColumn.AllowSize = false;
      gridColumn.OptionsColumn.ShowCaption = false;
      gridColumn.Visible = true;


      gridColumn = GridView.Columns[ColumnName.ColumnName];
      gridColumn.SortMode = ColumnSortMode.Custom;
      gridColumn.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
      gridColumn.OptionsColumn.AllowEdit = false;

      gridColumn = GridView.Columns[colMeasureUnit.ColumnName];
      gridColumn.ColumnEdit = editorMeasureUnitCombo;
      gridColumn.OptionsColumn.AllowSort = DefaultBoolean.True;
      gridColumn.SortMode = ColumnSortMode.DisplayText;
      gridColumn.FilterMode = ColumnFilterMode.DisplayText;

      foreach (GridColumn gColumn in GridView.Columns)
      {
        gColumn.OptionsColumn.AllowShowHide = false;
        gColumn.OptionsColumn.ShowInCustomizationForm = false;
      }


      BarManager.ForceInitialize();

      MenuBar.ItemLinks.Clear();
      MenuBar.ItemLinks.AddRange(new[] { BarItemFilter });
      MenuPopup.ItemLinks.Clear();
      MenuPopup.ItemLinks.AddRange(new[] { BarItemFilter });

      RegBarGroupItemLink(BarItemFilter);


      GridView.CellValueChanged += GridView_CellValueChanged;
      GridView.ShowingEditor += GridView_ShowingEditor;

      GridView.OptionsBehavior.AllowFixedGroups = DevExpress.Utils.DefaultBoolean.True;
    }

    #endregion

    #region Обработчики событий - -----------------------------------------------------------------------------

    private void GridView_ShowingEditor(object sender, System.ComponentModel.CancelEventArgs e)
    {
      if (!(GetFocusedObject() is AnalysisSettingOutOfSetPoint value))
        return;

      if (GridView.FocusedColumn.FieldName == colMeasureUnit.ColumnName)
      {
        if (value.SchemeParam.CommonParam.UnitGroup == null)
        {
          e.Cancel = true;
          return;
        }

        editorMeasureUnitCombo.Items.BeginUpdate();
        editorMeasureUnitCombo.Items.Clear();
        editorMeasureUnitCombo.Items.AddRange(value.SchemeParam.CommonParam.UnitGroup.MeasureUnits.OrderBy(_ => _.Name).ToArray());
        editorMeasureUnitCombo.Items.EndUpdate();
      }
    }

    private void GridView_CellValueChanged(object sender, CellValueChangedEventArgs e)
    {
      if (IsDataLoaded)
        RaiseDataChanged();
    }

    #endregion

    #region Загрузка данных -----------------------------------------------------------------------------------

    protected override void OnLoadData()
    {
      BeginUpdate();

      if (!IsDataLoaded)
      {
        foreach (var setting in Settings)
        {
          DataRow row = Table.NewRow();
          FillRow(row, setting);
          Table.Rows.Add(row);
        }

        foreach (var setting in InSettings)
        {
          DataRow row = Table.NewRow();
          FillRow(row, setting);
          Table.Rows.Add(row);
        }
      }
      else
      {
        foreach (var setting in Settings)
        {
          DataRow row = Table.Rows.Find(setting);
          if (row != null)
            row[ColumnObject] = setting;
          else
          {
            row = Table.NewRow();
            FillRow(row, setting);
            Table.Rows.Add(row);
          }
        }

        foreach (var setting in InSettings)
        {
          DataRow row = Table.Rows.Find(setting);
          if (row != null)
            row[ColumnObject] = setting;
          else
          {
            row = Table.NewRow();
            FillRow(row, setting);
            Table.Rows.Add(row);
          }
        }

        foreach (DataRow row in Table.Rows.Cast<DataRow>().ToArray())
        {
          AnalysisSettingOutOfSetPoint setting = row.Field<AnalysisSettingOutOfSetPoint>(ColumnObject);
          if (setting.SchemeEvent.CommonEvent.EventGroupType == CommonEventGroupTypeEnum.TransgressionReconnect ||
              setting.SchemeEvent.CommonEvent.EventGroupType == CommonEventGroupTypeEnum.Transgression)
          {
            if (!Settings.Contains(setting))
              Table.Rows.Remove(row);
          }
          if (setting.SchemeEvent.CommonEvent.EventGroupType == CommonEventGroupTypeEnum.InTransgressionReconnect ||
              setting.SchemeEvent.CommonEvent.EventGroupType == CommonEventGroupTypeEnum.InTransgression)
          {
            if (!InSettings.Contains(setting))
              Table.Rows.Remove(row);
          }
        }
      }

      EndUpdate();

      GridView.GroupFormat = "{1}";
      GridView.Columns["Group"].Group();

      IsDataLoaded = true;
    }

    private void FillRow(DataRow row, AnalysisSettingOutOfSetPoint setting)
    {
      row[ColumnObject] = setting;

      row.SetValue(colEnable, setting.Enable);
      row.SetValue(colGroup, setting.SchemeEvent.CommonEvent.EventGroupType);
      row.SetValue(ColumnName, SchemeHelper.GetFieldDescription(setting.SchemeParam, false));
      row.SetValue(colMinValue, setting.Value.Lo);
      row.SetValue(colMaxValue, setting.Value.Hi);
      row.SetValue(colMeasureUnit, setting.Value.MeasureUnit);
    }

    #endregion

    #region Работа со значениями - -----------------------------------------------------------------------------

    public ValidateDataResult ValidateData()
    {
      foreach (DataRow row in Table.Rows)
      {
        if (row.Field<bool>(colEnable))
        {
          double? minValue = row.Field<double?>(colMinValue);
          double? maxValue = row.Field<double?>(colMaxValue);
          if (minValue == null && maxValue == null)
          {
            SetSelectedObjects(row.Field<AnalysisSettingOutOfSetPoint>(ColumnObject));
            return new ValidateDataResult($"Для параметра '{row.Field<string>(ColumnName)}' необходимо задать хотя бы одно значение.", MessageBoxIcon.Warning);
          }
          if (minValue > maxValue && minValue != null && maxValue != null)
          {
            SetSelectedObjects(row.Field<AnalysisSettingOutOfSetPoint>(ColumnObject));
            return new ValidateDataResult($"Минимальное значение для параметра '{row.Field<string>(ColumnName)}' не может быть больше максимального.", MessageBoxIcon.Warning);
          }
        }
      }

      return new ValidateDataResult(true);
    }

    public void Save()
    {
      foreach (DataRow row in Table.Rows)
      {
        var setting = row.Field<AnalysisSettingOutOfSetPoint>(ColumnObject);

        setting.Enable = row.Field<bool>(colEnable);
        setting.Value.Lo = row.Field<double?>(colMinValue);
        setting.Value.Hi = row.Field<double?>(colMaxValue);
        setting.Value.MeasureUnit = row.Field<MeasureUnitInfo>(colMeasureUnit);
      }
    }

    #endregion

    #region Code ------------------------------------------------------------------------------------------------

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    DataColumn colGroup;
    DataColumn colEnable;
    DataColumn colMinValue;
    DataColumn colMaxValue;
    DataColumn colMeasureUnit;

    #region Component Designer generated code

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
    }

    #endregion
    #endregion
  }
}
