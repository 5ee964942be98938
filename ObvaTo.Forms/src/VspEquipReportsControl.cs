/*
 * Shows an editable grid of a device's report entries, held in the EquipReports list and mirrored
 * into the inherited Table through the four columns made in the constructor. OnLoadData needs
 * EquipTypeInfo set. It opens a new unit of work into Session and fills one row per entry not
 * flagged removed, through FillRow, which looks each report up in that Session. OnAction adds or
 * edits entries through a dialog form and keeps rows and list in step. Deleting only flags an
 * entry, so it stays in the list. OnSelectionChanged shows the menu buttons that suit the current
 * selection.
 */
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Xpo;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Таблица отчетов устройства.
    /// </summary>
    public class VspEquipReportsControl : VspDataControlGrid
    {
        /// <summary>
        /// Источники данных отчета.
        /// </summary>
        private DataColumn columnDataSources;
        /// <summary>
        /// Режимы работы отчет.
        /// </summary>
        private DataColumn columnSeasons;


        /// <summary>
        /// Объект о типе устройства. Можно и не устанавливать, если компонент только для просмотра отчетов.
        /// </summary>
        internal EquipTypeInfo EquipTypeInfo { get; set; }
        /// <summary>
        /// Отчеты.
        /// </summary>
        internal List<EquipReport.WrapEquipReport> EquipReports { get; set; }


        /// <summary>
        /// Конструктор по умолчанию.
        /// </summary>
        public VspEquipReportsControl()
        {
            InitializeComponent();

            //
            ColumnObject = VspDataHelper.AddColumn(Table, "Object", typeof(EquipReport.WrapEquipReport), false, true);
            // FillRow builds the text of the Name column, and OnLoadData sorts the grid on it in
            // ascending order.
            ColumnName = VspDataHelper.AddColumn(Table, "Name", typeof(string));
            columnDataSources = VspDataHelper.AddColumn(Table, "DataSource", typeof(string));
            // OnLoadData shows the Season column only when VspGlobal.IsDebug is set.
            columnSeasons = VspDataHelper.AddColumn(Table, "Season", typeof(string));
        }


        /// <summary>
        /// Вызывается при загрузке данных в компонент.
        /// </summary>
        protected override void OnLoadData()
        {
            // This check comes first, so a missing type throws before Session is replaced or any
            // rows are cleared.
            if ( EquipTypeInfo == null )
            {
                throw new ArgumentNullException(nameof(EquipTypeInfo));
            }
            // FillRow looks each report up by key in this session, so it must be set before any
            // row is filled; the add and edit actions reuse it.
            Session = VspClient.Default.CreateUnitOfWork(true);
            // With an empty list the table keeps whatever rows it already had.
            if ( EquipReports.Count > 0 )
            {
                BeginUpdate();
                Table.Rows.Clear();
                // Entries flagged IsRemoved by an earlier delete are skipped, so they stay in the
                // list without getting a row.
                foreach ( var wrapEquipReport in EquipReports.Where(c => !c.IsRemoved) )
                {
                    // создаем новую строку
                    DataRow row = Table.NewRow();
                    FillRow(row, wrapEquipReport);
                    Table.Rows.Add(row);
                }
                EndUpdate();
            }
            // The column lookups below go by the DataTable column names, so they rely on this
            // binding.
            InternalGridControl.DataSource = Table;
            // колонка основного объекта
            var columnObject = GridView.Columns[ColumnObject.ColumnName];
            columnObject.Caption = "Объект";
            // The hidden object column carries the wrapper that OnAction reads back from selected
            // rows.
            columnObject.Visible = false;
            // колонка имени
            var columnName = GridView.Columns[ColumnName.ColumnName];
            columnName.Caption = "Наименование";
            columnName.SortOrder = ColumnSortOrder.Ascending;
            columnName.MinWidth = 200;
            // колонка источника данные
            var columnDataSource = GridView.Columns[columnDataSources.ColumnName];
            columnDataSource.Caption = "Данные";
            // колонка режимы работы
            var columnSeason = GridView.Columns[columnSeasons.ColumnName];
            columnSeason.Caption = "Режимы работы";
            columnSeason.Visible = VspGlobal.IsDebug;
            //
            foreach ( GridColumn column in GridView.Columns )
            {
                // With show/hide and the customization form turned off, the visibility set above
                // cannot be changed by the user.
                column.OptionsColumn.AllowShowHide = false;
                column.OptionsColumn.ShowInCustomizationForm = false;
            }
            //
            if ( !IsDataLoaded )
            {
                GridView.BestFitColumns();
                IsDataLoaded = true;
            }
        }


        /// <summary>
        /// Вызывается при загрузке формы окна.
        /// </summary>
        public override void OnFormLoad()
        {
            GridView.BestFitColumns();
        }


        /// <summary>
        /// Заполнить строку значениями.
        /// </summary>
        /// <param name="row">Строка.</param>
        /// <param name="wrapEquipReport">Объект отчета.</param>
        private void FillRow(DataRow row, EquipReport.WrapEquipReport wrapEquipReport)
        {
            // Storing the wrapper in the row lets edit and delete map a selected row back to its
            // list entry.
            row[ColumnObject] = wrapEquipReport;
            DbReport dbReport = Session.GetObjectByKey<DbReport>(wrapEquipReport.ReportId);
            var strName = dbReport.Name;
            // For base reports the table info name, if any, and the page orientation are added to
            // the name. For example, "Report" becomes "Report - Table - Книжная" when Landscape is
            // false, and any other Landscape value gives "Альбомная".
            if ( ReportHelper.ReportIsBase(dbReport) )
            {
                if ( wrapEquipReport.ReportTableInfo != null )
                {
                    strName += $" - {wrapEquipReport.ReportTableInfo.Name}";
                }
                strName += $" - {(wrapEquipReport.Landscape == false ? "Книжная" : "Альбомная")}";
            }
            row[ColumnName] = strName;
            // архив
            string strDataSource = String.Empty;
            // Each flag is tested on its own, in hour, day, month order, and the parts are joined
            // with ", ". For example, DayArchive|MonthArchive gives "Суточный архив, Месячный
            // архив", and no flag gives an empty string.
            if ( wrapEquipReport.DataSource.HasFlag(ReportDataSourceEnum.HourArchive) )
            {
                strDataSource += "Часовой архив";
            }
            if ( wrapEquipReport.DataSource.HasFlag(ReportDataSourceEnum.DayArchive) )
            {
                strDataSource += (StringHelper.IsNullOrWhiteSpace(strDataSource) ? "" : ", ") + "Суточный архив";
            }
            if ( wrapEquipReport.DataSource.HasFlag(ReportDataSourceEnum.MonthArchive) )
            {
                strDataSource += (StringHelper.IsNullOrWhiteSpace(strDataSource) ? "" : ", ") + "Месячный архив";
            }
            row[columnDataSources] = strDataSource;
            // работа
            string strSeason = String.Empty;
            // The seasons are joined the same way, winter before summer; a report that runs in
            // neither season gets an empty string.
            if ( wrapEquipReport.IsWorkInWinter )
            {
                strSeason += VspCommonHelper.GetDescription(SeasonTypeEnum.Winter);
            }
            if ( wrapEquipReport.IsWorkInSummer )
            {
                strSeason += (StringHelper.IsNullOrWhiteSpace(strSeason) ? "" : ", ") + VspCommonHelper.GetDescription(SeasonTypeEnum.Summer);
            }
            row[columnSeasons] = strSeason;
        }


        /// <summary>
        /// Вызывается при выполнении действия кнопки в меню.
        /// </summary>
        /// <param name="e">Параметры события.</param>
        protected override void OnAction(VspDataControlActionEventArgs e)
        {
            // In read-only mode no action runs, which matches OnSelectionChanged hiding the
            // buttons.
            if ( ReadOnly )
            {
                return;
            }
            switch ( e.Action.ActionType )
            {
                case VspDataControlActionEnum.ItemNew:
                    // добавление
                    var newWrapObject = VspFormManager.OpenForm<VspFormEquipReport>(ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New, EquipReports, this.EquipTypeInfo) as EquipReport.WrapEquipReport;
                    if ( newWrapObject != null )
                    {
                        BeginUpdate();
                        // создаем новую строку
                        DataRow row = Table.NewRow();
                        FillRow(row, newWrapObject);
                        Table.Rows.Add(row);
                        EndUpdate();
                        //
                        EquipReports.Add(newWrapObject);
                    }
                    break;
                case VspDataControlActionEnum.ItemOpen:
                    DataRow[] selectedRows = GetSelectedDataRows();
                    // Editing happens only for exactly one selected row; a multi-row selection
                    // does nothing.
                    if ( selectedRows.Length == 1 )
                    {
                        // редактирование
                        var wrapObject = selectedRows[0].Field<EquipReport.WrapEquipReport>(ColumnObject);
                        // The row is refilled in place with the wrapper the dialog returns;
                        // EquipReports itself is not changed here.
                        wrapObject = VspFormManager.OpenForm<VspFormEquipReport>(ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Modify, EquipReports, this.EquipTypeInfo, wrapObject) as EquipReport.WrapEquipReport;
                        if ( wrapObject != null )
                        {
                            BeginUpdate();
                            FillRow(selectedRows[0], wrapObject);
                            EndUpdate();
                        }
                    }
                    break;
                case VspDataControlActionEnum.ItemDelete:
                    DataRow[] selectedDataRows = GetSelectedDataRows();
                    // выбрано хотя бы одно устройство
                    if ( selectedDataRows.Length > 0 )
                    {
                        // Nothing is removed unless the user confirms with OK.
                        if ( XtraMessageBox.Show(ParentForm, "Удалить выбранные элементы?", VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK )
                        {
                            BeginUpdate();
                            foreach ( var dataRow in selectedDataRows )
                            {
                                // The entry is flagged rather than taken out of EquipReports, so
                                // the list still holds it and OnLoadData will skip it.
                                dataRow.Field<EquipReport.WrapEquipReport>(ColumnObject).IsRemoved = true;
                                Table.Rows.Remove(dataRow);
                            }
                            EndUpdate();
                        }
                    }
                    break;
            }
        }


        /// <summary>
        /// Вызывается, если изменились выделенные строки.
        /// </summary>
        /// <param name="e">Параметры события.</param>
        protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e)
        {
            // The base handler runs first, so the bar settings set below take effect after
            // whatever it sets.
            base.OnSelectionChanged(e);
            //
            bool isExistNewButton = false;
            bool isExistOpenButton = false;
            bool isExistDeleteButton = false;
            // In read-only or getting mode all three buttons stay hidden. Otherwise New is always
            // shown, Open needs exactly one selected object, and Delete needs at least one.
            if ( !ReadOnly && !e.IsGettingMode )
            {
                isExistNewButton = true;
                isExistOpenButton = e.SelectedObjects.Length == 1;
                isExistDeleteButton = e.SelectedObjects.Length > 0;
            }
            e.BarSettings[BarItemNew] = BarSetting.SetVisibility(isExistNewButton);
            e.BarSettings[BarItemOpen] = BarSetting.SetVisibility(isExistOpenButton);
            e.BarSettings[BarItemDelete] = BarSetting.SetVisibility(isExistDeleteButton);
        }


        #region Код, автоматически созданный конструктором компонентов.

        /// <summary>
        /// Обязательная переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private DevExpress.Utils.ImageCollection imageCollection1;

        /// <summary>
        /// Освобождает занятые ресурсы.
        /// </summary>
        /// <param name="disposing">Признак освобождения управляемых ресурсов.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container holding imageCollection1, then lets the base class
            // release the rest.
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspDataControlEquipTablesGrid));
            this.imageCollection1 = new DevExpress.Utils.ImageCollection(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).BeginInit();
            this.SuspendLayout();
            // 
            // imageCollection1
            // 
            this.imageCollection1.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection1.ImageStream")));
            this.imageCollection1.InsertImage(global::ObvaTo.Forms.Properties.Resources.Set_ParamArchive, "Set_ParamArchive", typeof(global::ObvaTo.Forms.Properties.Resources), 0);
            this.imageCollection1.Images.SetKeyName(0, "Set_ParamArchive");
            this.imageCollection1.InsertImage(global::ObvaTo.Forms.Properties.Resources.Set_ParamArchiveGray, "Set_ParamArchiveGray", typeof(global::ObvaTo.Forms.Properties.Resources), 1);
            this.imageCollection1.Images.SetKeyName(1, "Set_ParamArchiveGray");
            this.imageCollection1.InsertImage(global::ObvaTo.Forms.Properties.Resources.Set_ParamArray, "Set_ParamArray", typeof(global::ObvaTo.Forms.Properties.Resources), 2);
            this.imageCollection1.Images.SetKeyName(2, "Set_ParamArray");
            this.imageCollection1.InsertImage(global::ObvaTo.Forms.Properties.Resources.Set_ParamArrayGray, "Set_ParamArrayGray", typeof(global::ObvaTo.Forms.Properties.Resources), 3);
            this.imageCollection1.Images.SetKeyName(3, "Set_ParamArrayGray");
            // 
            // VspEquipReportsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Name = "VspEquipReportsControl";
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
