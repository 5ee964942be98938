/*
 * Shows a contract's fields as an editable two-column list of names and values, backed by a
 * DataTable with one row per field. Each row stores its own editor and a visibility flag, and two
 * grid event handlers read them: one picks the value editor for each cell and the other hides rows
 * whose flag is false. The SystemType setter switches the flags for the heat and season rows.
 * LoadData keeps the contract and copies its fields into the rows; SaveData writes them back and
 * so needs LoadData to have run first. Rows that are hidden when saving are written back as null.
 */
using System;
using System.ComponentModel;
using System.Data;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Мнемосхема. Вкладка "Договор".
    /// </summary>
    public class VspMeasureSchemeContractControl : VspUserControl
    {
        #region Поля

        /// <summary>
        /// Таблица данных.
        /// </summary>
        DataTable Table;

        /// <summary>
        /// Колонка таблицы данных: "Значение".
        /// </summary>
        DataColumn colValue;
        /// <summary>
        /// Колонка таблицы данных: "Редактор строки".
        /// </summary>
        DataColumn colEditor;
        /// <summary>
        /// Колонка таблицы данных: "Видимость строки".
        /// </summary>
        DataColumn colVisible;

        /// <summary>
        /// Строка таблицы данных: "Номер договора".
        /// </summary>
        DataRow rowNumber;
        /// <summary>
        /// Строка таблицы данных: "Нагрузка на отопление".
        /// </summary>
        DataRow rowThermalPowerSO;
        /// <summary>
        /// Строка таблицы данных: "Нагрузка на вентиляцию".
        /// </summary>
        DataRow rowThermalPowerSV;
        /// <summary>
        /// Строка таблицы данных: "Нагрузка на горячее водоснабжение".
        /// </summary>
        DataRow rowThermalPowerGVS;
        /// <summary>
        /// Строка таблицы данных: "Нагрузка на технологические потери".
        /// </summary>
        DataRow rowThermalPowerLosses;
        /// <summary>
        /// Строка таблицы данных: "Нагрузка на технологические нужды ГВС".
        /// </summary>
        DataRow rowThermalPowerLossesGVS;
        /// <summary>
        /// Строка таблицы данных: "Расход на ГВС".
        /// </summary>
        DataRow rowExpenseVolumeGVS;
        /// <summary>
        /// Строка таблицы данных: "Температура внутри помещения".
        /// </summary>
        DataRow rowTemperatureIndoor;
        /// <summary>
        /// Строка таблицы данных: Расчетные формулы для отопительного режима.
        /// </summary>
        DataRow rowFormula;
        /// <summary>
        /// Строка таблицы данных: Расчетные формулы для межотопительного режима.
        /// </summary>
        DataRow rowFormulaSummer;

        /// <summary>
        /// Данные из договора.
        /// </summary>
        MeasureSchemePropertiesContract contract;

        /// <summary>
        /// Тип системы.
        /// </summary>
        SchemeSystemTypeEnum systemType;

        #endregion

        #region Свойства

        /// <summary>
        /// Тип системы.
        /// </summary>
        internal SchemeSystemTypeEnum SystemType
        {
            get { return systemType; }
            set
            {
                // The guard means setting the current value does nothing, including the enum's
                // default value before any other assignment; the rows then keep the visibility
                // AddRow gave them, so only the contract number shows.
                if (systemType != value)
                {
                    systemType = value;
                    // Every heat-related row follows SchemeHelper.IsHaveHeat. Hiding a row also
                    // makes SaveData write null for that field, so a system type without heat
                    // clears these loads on the next save.
                    this.rowThermalPowerSO[colVisible] = SchemeHelper.IsHaveHeat(systemType);
                    this.rowThermalPowerSV[colVisible] = SchemeHelper.IsHaveHeat(systemType);
                    this.rowThermalPowerGVS[colVisible] = SchemeHelper.IsHaveHeat(systemType);
                    this.rowThermalPowerLosses[colVisible] = SchemeHelper.IsHaveHeat(systemType);
                    this.rowThermalPowerLossesGVS[colVisible] = SchemeHelper.IsHaveHeat(systemType);
                    this.rowExpenseVolumeGVS[colVisible] = SchemeHelper.IsHaveHeat(systemType);
                    this.rowTemperatureIndoor[colVisible] = SchemeHelper.IsHaveHeat(systemType);
                    this.rowFormula[colVisible] = SchemeHelper.IsHaveHeat(systemType);
                    // The heating-formula row keeps its value but its caption changes: the longer
                    // "heating mode" wording is used only when a second, inter-heating formula row
                    // is also shown.
                    this.rowFormula[this.grid.ColumnName] = SchemeHelper.IsHaveSeasons(systemType) ? "Расчетные формулы для отопительного режима работы" : "Расчетные формулы";
                    this.rowFormulaSummer[colVisible] = SchemeHelper.IsHaveSeasons(systemType);
                    // Changing the flags in the table does not hide or show rows by itself;
                    // refreshing the view runs gridView1_CustomRowFilter again for every row.
                    this.gridView.RefreshData();
                }
            }
        }

        #endregion

        #region Конструктор

        /// <summary>
        /// Конструктор.
        /// </summary>
        public VspMeasureSchemeContractControl()
        {
            InitializeComponent();

            this.Table = new DataTable();
            // The name column's key is kept on the grid and is later used as the row indexer in
            // AddRow and the SystemType setter.
            this.grid.ColumnName = VspDataHelper.AddColumn(Table, "Name", "Наименование", typeof(string), false, false);
            // Typed as object so text rows and numeric rows can share one value column.
            this.colValue = VspDataHelper.AddColumn(Table, "Value", "Значение", typeof(object), true, false);
            // Holds the editor for each row; gridView1_CustomRowCellEdit reads it when a value
            // cell is edited.
            this.colEditor = VspDataHelper.AddColumn(Table, "Editor", "Редактор", typeof(RepositoryItem), false, false);
            // Read by gridView1_CustomRowFilter to hide rows and by the Get*Value helpers to skip
            // hidden rows.
            this.colVisible = VspDataHelper.AddColumn(Table, "Visible", "Видимость", typeof(bool), false, false);

            // Only the contract number starts visible; all other rows stay hidden until SystemType
            // turns them on.
            this.rowNumber = AddRow("Номер договора", this.textEdit, visible: true);
            this.rowThermalPowerSO = AddRow("Нагрузка на отопление, Гкал/час", this.spinEdit);
            this.rowThermalPowerSV = AddRow("Нагрузка на вентиляцию, Гкал/час", this.spinEdit);
            this.rowThermalPowerGVS = AddRow("Нагрузка на ГВС, Гкал/час", this.spinEdit);
            this.rowThermalPowerLosses = AddRow("Нагрузка на технологические потери, Гкал/час", this.spinEdit);
            this.rowThermalPowerLossesGVS = AddRow("Нагрузка на технологические нужды ГВС, Гкал/час", this.spinEdit);
            this.rowExpenseVolumeGVS = AddRow("Расход на ГВС, м3/час", this.spinEdit);
            this.rowTemperatureIndoor = AddRow("Температура внутри помещения, °C", this.spinEdit);
            this.rowFormula = AddRow("Расчетные формулы для отопительного режима работы", this.textEdit);
            this.rowFormulaSummer = AddRow("Расчетные формулы для межотопительного режима работы", this.textEdit);
            // The table is bound only after every row has been added.
            this.grid.DataSource = Table;
        }

        /// <summary>
        /// Добавить строку в таблицу данных настроек параметров.
        /// </summary>
        /// <param name="name">Наименование параметра.</param>
        /// <param name="editor">Редактор значения параметра.</param>
        /// <param name="visible">Видимость параметра по умолчанию.</param>
        /// <returns>Строка.</returns>
        private DataRow AddRow(string name, RepositoryItem editor, bool visible = false)
        {
            // Adds the row to the table at once, so rows appear in the order of the AddRow calls.
            var row = Table.NewRow();
            row[grid.ColumnName] = name;
            row[colEditor] = editor;
            row[colVisible] = visible;
            Table.Rows.Add(row);
            return row;
        }

        #endregion

        #region Методы

        /// <summary>
        /// Загрузить данные договора.
        /// </summary>
        /// <param name="contract">Данные договора.</param>
        public void LoadData(MeasureSchemePropertiesContract contract)
        {
            // The contract is kept so that SaveData writes into this same object. A null contract
            // fails on the next line.
            this.contract = contract;
            rowNumber[colValue] = contract.Number;
            rowThermalPowerSO[colValue] = contract.ThermalPowerSO;
            rowThermalPowerSV[colValue] = contract.ThermalPowerSV;
            rowThermalPowerGVS[colValue] = contract.ThermalPowerGVS;
            rowThermalPowerLosses[colValue] = contract.ThermalPowerLosses;
            rowThermalPowerLossesGVS[colValue] = contract.ThermalPowerLossesGVS;
            rowExpenseVolumeGVS[colValue] = contract.ExpenseVolumeGVS;
            rowTemperatureIndoor[colValue] = contract.TemperatureIndoor;
            rowFormula[colValue] = contract.Formula;
            rowFormulaSummer[colValue] = contract.FormulaSummer;

            grid.OnAfterLoadData();

            // Set only after all the values are copied.
            IsDataLoaded = true;
        }

        /// <summary>
        /// Проверить корректность введенных данных.
        /// </summary>
        /// <returns>Результат проверки.</returns>
        public ValidateDataResult ValidateData()
        {
            // Accepts any input: the result is always constructed as successful.
            return new ValidateDataResult(true);
        }

        /// <summary>
        /// Сохранить данные.
        /// </summary>
        public void SaveData()
        {
            // Writes into the contract kept by LoadData; if LoadData has not run, contract is null
            // and this line fails.
            contract.Number = GetStringValue(rowNumber);
            // Each numeric field becomes null when its row is hidden or empty. For example, a
            // heating load of 0.5 is saved as null once SystemType hides that row.
            contract.ThermalPowerSO = GetDoubleValue(rowThermalPowerSO);
            contract.ThermalPowerSV = GetDoubleValue(rowThermalPowerSV);
            contract.ThermalPowerGVS = GetDoubleValue(rowThermalPowerGVS);
            contract.ThermalPowerLosses = GetDoubleValue(rowThermalPowerLosses);
            contract.ThermalPowerLossesGVS = GetDoubleValue(rowThermalPowerLossesGVS);
            contract.ExpenseVolumeGVS = GetDoubleValue(rowExpenseVolumeGVS);
            contract.TemperatureIndoor = GetDoubleValue(rowTemperatureIndoor);
            contract.Formula = GetStringValue(rowFormula);
            contract.FormulaSummer = GetStringValue(rowFormulaSummer);
        }

        /// <summary>
        /// Получить double-значение строки.
        /// </summary>
        /// <param name="row">Строка.</param>
        /// <returns>Значение.</returns>
        private double? GetDoubleValue(DataRow row)
        {
            if (row.Field<bool>(colVisible) && (row.IsNull(colValue) == false))
                return Convert.ToDouble(row[colValue]);
            return null;
        }

        /// <summary>
        /// Получить string-значение строки.
        /// </summary>
        /// <param name="row">Строка.</param>
        /// <returns>Значение.</returns>
        private string GetStringValue(DataRow row)
        {
            // Same rule as GetDoubleValue: a hidden or empty row gives null, not an empty string.
            if (row.Field<bool>(colVisible) && (row.IsNull(colValue) == false))
                return Convert.ToString(row[colValue]);
            return null;
        }

        /// <summary>
        /// Обработка события: Необходимо подготовить ячейку к редактированию.
        /// </summary>
        /// <param name="sender">Объект, инициировавший событие.</param>
        /// <param name="e">Аргументы события.</param>
        private void gridView1_CustomRowCellEdit(object sender, CustomRowCellEditEventArgs e)
        {
            // Finds the table row shown at this grid row; a null result leaves the editor
            // unchanged.
            var view = grid.GetDataRowView(e.RowHandle);
            // Only the value column gets the row's own editor, spin or text, chosen in the
            // constructor; the name column is left alone.
            if ((view != null) && (e.Column.FieldName == colValue.ColumnName))
                e.RepositoryItem = view.Row.Field<RepositoryItem>(colEditor);
        }

        /// <summary>
        /// Обработка события: Определить скрытую строку.
        /// </summary>
        /// <param name="sender">Объект, инициировавший событие.</param>
        /// <param name="e">Аргументы события.</param>
        private void gridView1_CustomRowFilter(object sender, RowFilterEventArgs e)
        {
            // Bounds-checks the source index before indexing Table.Rows, then hides only rows
            // whose Visible flag is false.
            if ((e.ListSourceRow >= 0) && (e.ListSourceRow < Table.Rows.Count) && (Table.Rows[e.ListSourceRow].Field<bool>(colVisible) == false))
            {
                e.Visible = false;
                // Marks the decision as made so the grid uses it; visible rows are not handled
                // here and the grid decides them itself.
                e.Handled = true;
            }
        }

        #endregion

        #region Методы (designer)

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Таблица.
        /// </summary>
        private VspGridControl grid;
        /// <summary>
        /// Представление таблицы.
        /// </summary>
        private GridView gridView;
        /// <summary>
        /// Колонка таблицы: "Наименование".
        /// </summary>
        private DevExpress.XtraGrid.Columns.GridColumn gridColName;
        /// <summary>
        /// Колонка таблицы: "Значение".
        /// </summary>
        private DevExpress.XtraGrid.Columns.GridColumn gridColValue;
        /// <summary>
        /// Редактор числовых значений.
        /// </summary>
        private RepositoryItemSpinEdit spinEdit;
        /// <summary>
        /// Редактор текстовых значений.
        /// </summary>
        private RepositoryItemTextEdit textEdit;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's component container only when called from Dispose, not from
            // a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base control still disposes the grid and other child controls.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Инициализировать компонент.
        /// </summary>
        private void InitializeComponent()
        {
            this.grid = new VspGridControl();
            this.gridView = new GridView();
            this.gridColName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColValue = new DevExpress.XtraGrid.Columns.GridColumn();
            this.spinEdit = new RepositoryItemSpinEdit();
            this.textEdit = new RepositoryItemTextEdit();
            ((ISupportInitialize)(this.grid)).BeginInit();
            ((ISupportInitialize)(this.gridView)).BeginInit();
            ((ISupportInitialize)(this.spinEdit)).BeginInit();
            ((ISupportInitialize)(this.textEdit)).BeginInit();
            this.SuspendLayout();
            // 
            // grid
            // 
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.Location = new System.Drawing.Point(0, 0);
            this.grid.MainView = this.gridView;
            this.grid.Name = "grid";
            this.grid.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
                this.spinEdit,
                this.textEdit});
            this.grid.Size = new System.Drawing.Size(727, 340);
            this.grid.TabIndex = 0;
            this.grid.ViewCollection.AddRange(new BaseView[] {
                this.gridView});
            // 
            // gridView
            // 
            this.gridView.Appearance.HeaderPanel.Options.UseTextOptions = true;
            this.gridView.Appearance.HeaderPanel.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridView.Appearance.HeaderPanel.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.gridView.Appearance.HeaderPanel.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.gridView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.gridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
                this.gridColName,
                this.gridColValue});
            this.gridView.GridControl = this.grid;
            this.gridView.Name = "gridView";
            this.gridView.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.MouseDownFocused;
            this.gridView.OptionsCustomization.AllowFilter = false;
            this.gridView.OptionsCustomization.AllowGroup = false;
            this.gridView.OptionsCustomization.AllowQuickHideColumns = false;
            this.gridView.OptionsCustomization.AllowSort = false;
            this.gridView.OptionsFilter.AllowColumnMRUFilterList = false;
            this.gridView.OptionsFilter.AllowFilterEditor = false;
            this.gridView.OptionsFilter.AllowMRUFilterList = false;
            this.gridView.OptionsMenu.EnableColumnMenu = false;
            this.gridView.OptionsMenu.EnableFooterMenu = false;
            this.gridView.OptionsMenu.EnableGroupPanelMenu = false;
            this.gridView.OptionsView.ColumnAutoWidth = false;
            this.gridView.OptionsView.ShowGroupPanel = false;
            this.gridView.OptionsView.ShowIndicator = false;
            this.gridView.CustomRowCellEdit += new DevExpress.XtraGrid.Views.Grid.CustomRowCellEditEventHandler(this.gridView1_CustomRowCellEdit);
            this.gridView.CustomRowFilter += new DevExpress.XtraGrid.Views.Base.RowFilterEventHandler(this.gridView1_CustomRowFilter);
            // 
            // gridColName
            // 
            this.gridColName.Caption = "Наименование";
            this.gridColName.FieldName = "Name";
            this.gridColName.Name = "gridColName";
            this.gridColName.OptionsColumn.AllowEdit = false;
            this.gridColName.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.gridColName.OptionsColumn.AllowMove = false;
            this.gridColName.OptionsColumn.AllowShowHide = false;
            this.gridColName.OptionsColumn.ShowInCustomizationForm = false;
            this.gridColName.Visible = true;
            this.gridColName.VisibleIndex = 0;
            this.gridColName.Width = 376;
            // 
            // gridColValue
            // 
            this.gridColValue.Caption = "Значение";
            this.gridColValue.FieldName = "Value";
            this.gridColValue.Name = "gridColValue";
            this.gridColValue.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.gridColValue.OptionsColumn.AllowMove = false;
            this.gridColValue.OptionsColumn.AllowShowHide = false;
            this.gridColValue.OptionsColumn.ShowInCustomizationForm = false;
            this.gridColValue.Visible = true;
            this.gridColValue.VisibleIndex = 1;
            this.gridColValue.Width = 196;
            // 
            // spinEdit
            // 
            this.spinEdit.AutoHeight = false;
            this.spinEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            this.spinEdit.Name = "spinEdit";
            // 
            // textEdit
            // 
            this.textEdit.AutoHeight = false;
            this.textEdit.Name = "textEdit";
            // 
            // VspMeasureSchemeContractControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.grid);
            this.Name = "VspMeasureSchemeContractControl";
            this.Size = new System.Drawing.Size(727, 340);
            ((ISupportInitialize)(this.grid)).EndInit();
            ((ISupportInitialize)(this.gridView)).EndInit();
            ((ISupportInitialize)(this.spinEdit)).EndInit();
            ((ISupportInitialize)(this.textEdit)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
