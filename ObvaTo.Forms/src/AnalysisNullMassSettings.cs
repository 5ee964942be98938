/*
 * Shows a set of null-mass analysis settings as an editable grid and writes the edits back to
 * them. The constructor builds a DataTable in which a hidden object column keeps each setting
 * beside editable copies of its enable flag, minimum temperature, maximum mass and their measure
 * units. OnLoadData fills or refreshes that table from Settings, and the editor-showing handler
 * fills the unit combos for the focused row. ValidateData checks the enabled rows, and Save copies
 * every row's values back into the setting objects. Settings must be set before data is loaded,
 * and edits stay in the table until Save runs.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    public class AnalysisNullMassSettings : VspDataControlGrid
    {
        #region Properties
        /// <summary>
        /// Source of the rows, read by OnLoadData on each load; its membership also decides which
        /// null-mass-flow rows survive a reload.
        /// </summary>
        internal HashSet<AnalysisSettingNullMass> Settings { get; set; }

        /// <summary>
        /// Table columns kept as fields so the handlers, loader, validation and Save can address
        /// cells by column rather than by name.
        /// </summary>
        private DataColumn colEnable;
        private DataColumn colTemperature;
        private DataColumn colTemperatureMeasureUnit;
        private DataColumn colWeight;
        private DataColumn colWeightMeasureUnit;

        /// <summary>
        /// Shared editors for the two unit columns. Their items are refilled for the focused row
        /// each time an editor opens, and the hidden text box means a unit can only be picked from
        /// the list.
        /// </summary>
        private RepositoryItemComboBox editorTemperatureMeasureUnitCombo = new RepositoryItemComboBox() { TextEditStyle = TextEditStyles.HideTextEditor };
        private RepositoryItemComboBox editorWeightMeasureUnitCombo = new RepositoryItemComboBox() { TextEditStyle = TextEditStyles.HideTextEditor };

        private System.ComponentModel.IContainer components;
        #endregion Properties

        #region Constructors
        public AnalysisNullMassSettings()
        {
            InitializeComponent();

            GridView.OptionsBehavior.Editable = true;
            GridView.OptionsBehavior.ReadOnly = false;

            // The object column is hidden further down. It ties each row back to its setting for
            // Find, validation and Save. The channel name goes into the base ColumnName.
            ColumnObject = VspDataHelper.AddColumn(Table, "Object", typeof(AnalysisSettingNullMass), false, true);
            colEnable = VspDataHelper.AddColumn(Table, "Enable", typeof(bool), false);
            ColumnName = VspDataHelper.AddColumn(Table, "ChannelName", "Канал", typeof(string));
            colTemperature = VspDataHelper.AddColumn(Table, "Temperature", "t >= ?", typeof(double), true);
            colTemperatureMeasureUnit = VspDataHelper.AddColumn(Table, "TemperatureMeasureUnit", "Единицы температуры", typeof(MeasureUnitInfo), true);
            colWeight = VspDataHelper.AddColumn(Table, "Weight", "M <= ?", typeof(double), true);
            colWeightMeasureUnit = VspDataHelper.AddColumn(Table, "WeightMeasureUnit", "Единицы массы", typeof(MeasureUnitInfo), true);


            // Binding happens after all columns are added, so the grid view creates a column for
            // each of them.
            InternalGridControl.DataSource = Table;

            // Столбцы
            GridView.Columns[ColumnObject.ColumnName].Visible = false;
            // The enable column is a narrow, fixed-width cell with no caption.
            var colE = GridView.Columns[colEnable.ColumnName];
            colE.Width = 15;
            colE.OptionsColumn.AllowSize = false;
            colE.OptionsColumn.ShowCaption = false;
            colE.Visible = true;

            // Channel names are shown in ascending order and cannot be edited in the grid.
            var colN = GridView.Columns[ColumnName.ColumnName];
            colN.SortMode = ColumnSortMode.Custom;
            colN.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
            colN.OptionsColumn.AllowEdit = false;

            // The unit cells hold MeasureUnitInfo objects, so sorting and filtering go by their
            // display text rather than by the objects.
            var colTempMU = GridView.Columns[colTemperatureMeasureUnit.ColumnName];
            colTempMU.ColumnEdit = editorTemperatureMeasureUnitCombo;
            colTempMU.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
            colTempMU.SortMode = ColumnSortMode.DisplayText;
            colTempMU.FilterMode = ColumnFilterMode.DisplayText;
            var colWMU = GridView.Columns[colWeightMeasureUnit.ColumnName];
            colWMU.ColumnEdit = editorWeightMeasureUnitCombo;
            colWMU.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
            colWMU.SortMode = ColumnSortMode.DisplayText;
            colWMU.FilterMode = ColumnFilterMode.DisplayText;

            // Keeps the column set fixed: no column can be hidden or chosen from the customization
            // form.
            foreach (GridColumn col in GridView.Columns)
            {
                col.OptionsColumn.AllowShowHide = false;
                col.OptionsColumn.ShowInCustomizationForm = false;
            }

            // Панель управления
            BarManager.ForceInitialize();
            // Leaves only the filter button on both the toolbar and the popup menu.
            MenuBar.ItemLinks.Clear();
            MenuBar.ItemLinks.AddRange(new DevExpress.XtraBars.BarItem[]
            {
                    BarItemFilter
            });
            MenuPopup.ItemLinks.Clear();
            MenuPopup.ItemLinks.AddRange(new DevExpress.XtraBars.BarItem[]
            {
                    BarItemFilter
            });

            // Дубликаты кнопок панели управления
            RegBarGroupItemLink(BarItemFilter);

            GridView.CellValueChanged += GridView_CellValueChanged;
            GridView.ShowingEditor += GridView_ShowingEditor;
        }
        #endregion Constructors

        #region Events
        /// <summary>
        /// Before a unit cell opens its editor, loads the combo with the units allowed for this
        /// row's parameter. Other columns, and rows without a focused setting, open their editors
        /// unchanged.
        /// </summary>
        private void GridView_ShowingEditor(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Необходимо задать список возможных еденниц измерений для каждого элемента 
            if (GetFocusedObject() is AnalysisSettingNullMass set)
            {
                if (GridView.FocusedColumn.FieldName == colTemperatureMeasureUnit.ColumnName)
                {
                    SetUpCombo(set.TemperatureParam, editorTemperatureMeasureUnitCombo, e);
                }
                else if (GridView.FocusedColumn.FieldName == colWeightMeasureUnit.ColumnName)
                {
                    SetUpCombo(set.WeightParam, editorWeightMeasureUnitCombo, e);
                }
            }
        }

        /// <summary>
        /// Cancels editing when the parameter has no unit group, so such a row's unit cannot be
        /// changed by hand. Otherwise it replaces the combo items with the group's units sorted by
        /// name. BeginUpdate and EndUpdate batch the clear and refill into one update.
        /// </summary>
        private void SetUpCombo(SchemeParamInfo param, RepositoryItemComboBox combo, System.ComponentModel.CancelEventArgs e)
        {
            if (param.CommonParam.UnitGroup == null)
            {
                e.Cancel = true;
                return;
            }
            combo.Items.BeginUpdate();
            combo.Items.Clear();
            combo.Items.AddRange(param.CommonParam.UnitGroup.MeasureUnits.OrderBy(c => c.Name).ToArray());
            combo.Items.EndUpdate();
        }
        /// <summary>
        /// Reports an edited cell as a data change only once data has been loaded.
        /// </summary>
        private void GridView_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (IsDataLoaded)
            {
                RaiseDataChanged();
            }
        }
        #endregion Events

        #region Methods (Base)
        /// <summary>
        /// On the first load, adds one row per setting. On later loads, existing rows keep their
        /// cells and only get their object cell refreshed, so unsaved edits survive. Settings
        /// without a row get a new filled row, and null-mass-flow rows whose setting has left
        /// Settings are removed. Rows of other event group types are not removed here. BeginUpdate
        /// and EndUpdate wrap all of these changes.
        /// </summary>
        protected override void OnLoadData()
        {
            BeginUpdate();
            if (!IsDataLoaded)
            {
                foreach (var comp in Settings)
                {
                    DataRow row = Table.NewRow();
                    FillRow(row, comp);
                    Table.Rows.Add(row);
                }
            }
            else
            {
                foreach (var comp in Settings)
                {
                    // Rows.Find searches the table's primary key, using the setting object itself
                    // as the key value.
                    DataRow row = Table.Rows.Find(comp);
                    if (row != null)
                    {
                        row[ColumnObject] = comp;
                    }
                    else
                    {
                        row = Table.NewRow();
                        FillRow(row, comp);
                        Table.Rows.Add(row);
                    }
                }

                // Copies the rows to an array first, because removing rows while enumerating
                // Table.Rows directly would break the enumeration.
                foreach (var row in Table.Rows.Cast<DataRow>().ToArray())
                {
                    var setting = row.Field<AnalysisSettingNullMass>(ColumnObject);
                    // Contains uses the HashSet's equality, so a row whose setting is equal to one
                    // in Settings keeps its place.
                    if (setting.SchemeEvent.CommonEvent.EventGroupType == CommonEventGroupTypeEnum.NullMassFlow && !Settings.Contains(setting))
                    {
                        Table.Rows.Remove(row);
                    }
                }
            }

            EndUpdate();
        }

        /// <summary>
        /// Copies one setting into a row. The channel name is taken from the temperature
        /// parameter's channel key.
        /// </summary>
        private void FillRow(DataRow row, AnalysisSettingNullMass setting)
        {
            row[ColumnObject] = setting;
            VspDataHelper.SetValue(row, colEnable, setting.Enable);
            VspDataHelper.SetValue(row, ColumnName, setting.TemperatureParam.ChannelKey.Name);
            VspDataHelper.SetValue(row, colTemperature, setting.Value.Temperature);
            VspDataHelper.SetValue(row, colTemperatureMeasureUnit, setting.Value.TemperatureMeasureUnit);
            VspDataHelper.SetValue(row, colWeight, setting.Value.Weight);
            VspDataHelper.SetValue(row, colWeightMeasureUnit, setting.Value.WeightMeasureUnit);
        }
        #endregion Methods (Base)

        #region Methods (Interface)
        /// <summary>
        /// Проверяет правильность введенных данных
        /// </summary>
        /// <returns>Результат проверки.</returns>
        public ValidateDataResult ValidateData()
        {
            // Stops at the first enabled row with a problem, selects that row and returns a
            // warning for it. Disabled rows are skipped whatever their values hold. Example: an
            // enabled row with temperature 20 and mass -1 passes both presence checks and then
            // fails the mass sign check.
            foreach (DataRow row in Table.Rows)
            {
                if (row.Field<bool>(colEnable) && row.Field<bool>(colEnable))
                {

                    double? t = row.Field<double?>(colTemperature);
                    double? m = row.Field<double?>(colWeight);

                    if (!t.HasValue)
                    {
                        SetSelectedObjects(row.Field<AnalysisSettingNullMass>(ColumnObject));
                        return new ValidateDataResult(
                            "Для канала '" + row.Field<string>(ColumnName) + "' необходимо задать минимальное значение температуры.",
                             System.Windows.Forms.MessageBoxIcon.Warning);
                    }
                    if (!m.HasValue)
                    {
                        SetSelectedObjects(row.Field<AnalysisSettingNullMass>(ColumnObject));
                        return new ValidateDataResult(
                            "Для канала '" + row.Field<string>(ColumnName) + "' необходимо задать максимальное значение массы.",
                             System.Windows.Forms.MessageBoxIcon.Warning);
                    }

                    if (m.HasValue && m.Value < 0)
                    {
                        SetSelectedObjects(row.Field<AnalysisSettingNullMass>(ColumnObject));
                        return new ValidateDataResult(
                            "Для канала '" + row.Field<string>(ColumnName) + "' значение массы не может быть меньше 0.",
                             System.Windows.Forms.MessageBoxIcon.Warning);
                    }

                    // A row can have a temperature value but no unit, for example when its
                    // parameter has no unit group and the combo was cancelled.
                    if (row.Field<MeasureUnitInfo>(colTemperatureMeasureUnit) == null)
                    {
                        SetSelectedObjects(row.Field<AnalysisSettingNullMass>(ColumnObject));
                        return new ValidateDataResult(
                            "Для канала '" + row.Field<string>(ColumnName) + "' нужно задать единицу измерения температуры.",
                             System.Windows.Forms.MessageBoxIcon.Warning);
                    }

                    if (row.Field<MeasureUnitInfo>(colWeightMeasureUnit) == null)
                    {
                        SetSelectedObjects(row.Field<AnalysisSettingNullMass>(ColumnObject));
                        return new ValidateDataResult(
                            "Для канала '" + row.Field<string>(ColumnName) + "' нужно задать единицу измерения массы.",
                             System.Windows.Forms.MessageBoxIcon.Warning);
                    }
                }
            }

            // This is reached when every enabled row passed all five checks, or when there are no
            // enabled rows.
            return new ValidateDataResult(true);
        }

        /// <summary>
        /// Writes every row back into its setting, disabled rows included, and makes no checks of
        /// its own. Empty temperature or mass cells are stored as null.
        /// </summary>
        public void Save()
        {
            foreach (DataRow row in Table.Rows)
            {
                var setting = row.Field<AnalysisSettingNullMass>(ColumnObject);
                setting.Enable = row.Field<bool>(colEnable);
                setting.Value.Temperature = row.Field<double?>(colTemperature);
                setting.Value.Weight = row.Field<double?>(colWeight);
                setting.Value.TemperatureMeasureUnit = row.Field<MeasureUnitInfo>(colTemperatureMeasureUnit);
                setting.Value.WeightMeasureUnit = row.Field<MeasureUnitInfo>(colWeightMeasureUnit);
            }
        }
        #endregion Methods (Interface)

        #region Dispose
        /// <summary>
        /// Освобождает все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            // components is created in InitializeComponent. It is disposed only on explicit
            // disposal, and the base class then releases the rest.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Обязательный метод для поддержки конструктора - не изменяйте
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion  Component Designer generated code
        #endregion Dispose
    }

}
