/*
 * Shows the measurement-scheme reports held in MsReports as grid rows and lets the user add, edit
 * and soft-delete them through the VspFormMeasureSchemeReport dialog. The constructor builds a
 * DataTable with a hidden column holding each wrapper object plus three text columns, and binds it
 * to the grid. OnLoadData rebuilds the rows from every wrapper not flagged IsRemoved, and FillRow
 * turns each wrapper into display text, reading the report through Session. OnAction keeps the
 * table and MsReports in step: new wrappers go into both, edits refill their row, and deletes flag
 * the wrapper while removing only its row.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    public class VspMeasureSchemeReportsControl : VspDataControlGrid
    {
        /// <summary>
        /// Display columns added beside the inherited ColumnObject and ColumnName; FillRow writes
        /// comma-joined text into them, and OnLoadData toggles the season column's visibility.
        /// </summary>
        DataColumn columnDataSources;
        DataColumn columnSeasons;

        /// <summary>
        /// Report wrapper list set by the owner before loading; it is passed to every dialog, new
        /// wrappers are appended to it, and deleted ones stay in it with IsRemoved set.
        /// </summary>
        internal List<MeasureSchemeReport.WrapMeasureSchemeReport> MsReports { get; set; }

        /// <summary>
        /// OnAction refuses New and Open while this is null, and OnLoadData shows the season column
        /// only when SchemeHelper.IsHaveSeasons accepts its SystemType.
        /// </summary>
        internal SchemeInfo SchemeInfo { get; set; }

        /// <summary>
        /// Only passed on to the report dialog together with SchemeInfo; this control does not read
        /// it otherwise.
        /// </summary>
        internal EquipTypeInfo EquipTypeInfo { get;  set; }  

        public VspMeasureSchemeReportsControl()
        {
            InitializeComponent();
            // The wrapper itself is stored in a hidden column so that action handlers can get back
            // to the object with Field<T>(ColumnObject).
            ColumnObject = Table.AddColumn("Object", typeof(MeasureSchemeReport.WrapMeasureSchemeReport), false, true);
            ColumnName = Table.AddColumn("Name", typeof(string), false, false);
            columnDataSources = Table.AddColumn("DataSource", typeof(string), false, false);
            columnSeasons = Table.AddColumn("Season", typeof(string), false, false);

            // The lookups below find grid columns by table column name, so the table is bound
            // first.
            InternalGridControl.DataSource = Table;

            GridColumn columnObject = GridView.Columns[ColumnObject.ColumnName];
            columnObject.Caption = "Объект";
            columnObject.Visible = false;

            GridColumn columnName = GridView.Columns[ColumnName.ColumnName];
            columnName.Caption = "Наименование";
            // Rows stay sorted by their displayed name, not by the order in which they were added.
            columnName.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
            columnName.MinWidth = 200;

            GridView.Columns[columnDataSources.ColumnName].Caption = "Данные";
            GridView.Columns[columnSeasons.ColumnName].Caption = "Режимы работы";

            // Stops the user from hiding any column or finding it in the customization form, so
            // the hidden Object column cannot be brought back into view.
            foreach (GridColumn column in GridView.Columns)
            {
                column.OptionsColumn.AllowShowHide = false;
                column.OptionsColumn.ShowInCustomizationForm = false;
            }
        }

        /// <summary>
        /// Reuses an existing Session when one is set, since FillRow needs it to load each
        /// DbReport. Rows are rebuilt only when MsReports has items, and BestFitColumns runs only
        /// on the first load, guarded by IsDataLoaded, so later reloads keep the current column
        /// widths.
        /// </summary>
        protected override void OnLoadData()
        {
            if (Session == null)
            {
                Session = VspClient.Default.CreateUnitOfWork(true);
            }

            if (MsReports.Count > 0)
            {
                BeginUpdate();

                // Clearing before refilling lets a reload after edits show the list as it now is,
                // with soft-deleted wrappers dropped by the IsRemoved filter.
                Table.Rows.Clear();

                foreach (var item in MsReports.Where(c => !c.IsRemoved))
                {
                    var row = Table.NewRow();
                    FillRow(row, item);
                    Table.Rows.Add(row);
                }

                EndUpdate();

                // Set again on each non-empty load, so the column follows whatever SchemeInfo is
                // current.
                GridView.Columns[columnSeasons.ColumnName].Visible = SchemeInfo != null && SchemeHelper.IsHaveSeasons(SchemeInfo.SystemType);
            }

            if (!IsDataLoaded)
            {
                GridView.BestFitColumns();
                IsDataLoaded = true;
            }
        }

        public override void OnFormLoad()
        {
            GridView.BestFitColumns();
        }

        /// <summary>
        /// Writes the display text for one wrapper into a row, so adding and editing share it. A
        /// base report's name gets the table name, if there is one, and the page orientation
        /// appended: report "R" with table "T" and Landscape false gives "R - T - Книжная"
        /// (portrait); other reports show just their name. Data sources are joined from the
        /// DataSource flags, e.g. HourArchive plus MonthArchive gives "Часовой архив, Месячный
        /// архив", and no flag gives an empty string. Seasons are joined the same way, winter
        /// first.
        /// </summary>
        void FillRow(DataRow row, MeasureSchemeReport.WrapMeasureSchemeReport wrapMeasureSchemeReport)
        {
            row[ColumnObject] = wrapMeasureSchemeReport;

            // Имя отчета

            var report = Session.GetObjectByKey<DbReport>(wrapMeasureSchemeReport.ReportId);
            var reportName = report.Name;

            if (ReportHelper.ReportIsBase(report))
            {
                if (wrapMeasureSchemeReport.ReportTableInfo != null)
                {
                    reportName = reportName + " - " + wrapMeasureSchemeReport.ReportTableInfo.Name;
                }

                reportName = reportName + " - " + (wrapMeasureSchemeReport.Landscape == false ? "Книжная" : "Альбомная");
            }

            row[ColumnName] = reportName;

            // Источники данных - часовой-, суточный архив, месячный архив

            var dataSources = string.Empty;

            if (wrapMeasureSchemeReport.DataSource.HasFlag(ReportDataSourceEnum.HourArchive))
            {
                dataSources += "Часовой архив";
            }

            if (wrapMeasureSchemeReport.DataSource.HasFlag(ReportDataSourceEnum.DayArchive))
            {
                // The separator is added only when earlier text exists, so the list never starts
                // with a comma.
                dataSources = dataSources + (!dataSources.IsNullOrWhiteSpace() ? ", " : "") + "Суточный архив";
            }

            if (wrapMeasureSchemeReport.DataSource.HasFlag(ReportDataSourceEnum.MonthArchive))
            {
                dataSources = dataSources + (!dataSources.IsNullOrWhiteSpace() ? ", " : "") + "Месячный архив";
            }

            row[columnDataSources] = dataSources;

            // Режимы работы - зима/лето

            var seasons = string.Empty;

            if (wrapMeasureSchemeReport.IsWorkInWinter)
            {
                seasons += SeasonTypeEnum.Winter.GetDescription();
            }

            if (wrapMeasureSchemeReport.IsWorkInSummer)
            {
                seasons = seasons + (!seasons.IsNullOrWhiteSpace() ? ", " : "") + SeasonTypeEnum.Summer.GetDescription();
            }

            row[columnSeasons] = seasons;
        }

        /// <summary>
        /// Ignores every action in read-only mode. New and Open first need a SchemeInfo; without
        /// one a notice is shown and no dialog opens.
        /// </summary>
        protected override void OnAction(VspDataControlActionEventArgs e)
        {
            if (ReadOnly)
            {
                return;
            }

            if (e.Action.ActionType == VspDataControlActionEnum.ItemNew
                || e.Action.ActionType == VspDataControlActionEnum.ItemOpen)
            {
                if (SchemeInfo == null)
                {
                    XtraMessageBox.Show(ParentForm,
                        "Необходимо выбрать схему подключения и прибор.",
                        VspFormManager.AppCaptionName,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information);

                    return;
                }
            }

            switch (e.Action.ActionType)
            {
                case VspDataControlActionEnum.ItemNew:

                    // A null result leaves everything unchanged; otherwise the returned wrapper is
                    // shown and recorded.
                    var newWrapMeasureSchemeReport = VspFormManager.OpenForm<VspFormMeasureSchemeReport>(ParentForm, 
                        VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New, MsReports, SchemeInfo, EquipTypeInfo) as MeasureSchemeReport.WrapMeasureSchemeReport;

                    if (newWrapMeasureSchemeReport != null)
                    {
                        BeginUpdate();
                        var row = Table.NewRow();
                        FillRow(row, newWrapMeasureSchemeReport);
                        Table.Rows.Add(row);
                        EndUpdate();

                        // Adding to MsReports after the row keeps the next OnLoadData rebuild
                        // matching the grid.
                        MsReports.Add(newWrapMeasureSchemeReport);
                    }
                    break;

                case VspDataControlActionEnum.ItemOpen:

                    var rows = GetSelectedDataRows();

                    // Editing works on exactly one selected row, matching the Open button being
                    // shown only for a single selection.
                    if (rows.Length == 1)
                    {
                        var wrapMeasureSchemeReport = rows[0].Field<MeasureSchemeReport.WrapMeasureSchemeReport>(ColumnObject);
                       
                        wrapMeasureSchemeReport = VspFormManager.OpenForm<VspFormMeasureSchemeReport>(ParentForm, 
                            VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Modify, MsReports, SchemeInfo, EquipTypeInfo, wrapMeasureSchemeReport) as MeasureSchemeReport.WrapMeasureSchemeReport;

                        if (wrapMeasureSchemeReport != null)
                        {
                            BeginUpdate();
                            // The same row is refilled in place from the wrapper the dialog
                            // returned.
                            FillRow(rows[0], wrapMeasureSchemeReport);
                            EndUpdate();
                        }
                    }
                    break;

                case VspDataControlActionEnum.ItemDelete:

                    var deleteRows = GetSelectedDataRows();

                    // With nothing selected the confirmation is not shown at all.
                    if (deleteRows.Length == 0)
                    {
                        break;
                    }

                    if (XtraMessageBox.Show(ParentForm,
                        "Удалить выбранные элементы?",
                        VspFormManager.AppCaptionName,
                        MessageBoxButtons.OKCancel,
                        MessageBoxIcon.Question) != DialogResult.OK)
                    {
                        break;
                    }

                    BeginUpdate();

                    foreach (var row in deleteRows)
                    {
                        // Soft delete: the wrapper is flagged IsRemoved and kept in MsReports, so
                        // later OnLoadData rebuilds skip it, while only its row leaves the table.
                        row.Field<MeasureSchemeReport.WrapMeasureSchemeReport>(ColumnObject).IsRemoved = true;
                        Table.Rows.Remove(row);
                    }

                    EndUpdate();
                    break;
            }
        }

        /// <summary>
        /// Shows New whenever the control is editable and not in getting mode, Open only for
        /// exactly one selected object and Delete for one or more; in read-only or getting mode all
        /// three are hidden.
        /// </summary>
        protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);

            var newEnabled = false;
            var openEnabled = false;
            var deleteEnabled = false;

            if (!e.IsGettingMode && !ReadOnly)
            {
                newEnabled = true;
                openEnabled = e.SelectedObjects.Length == 1;
                deleteEnabled = e.SelectedObjects.Length > 0;
            }

            e.BarSettings[BarItemNew] = BarSetting.SetVisibility(newEnabled);
            e.BarSettings[BarItemOpen] = BarSetting.SetVisibility(openEnabled);
            e.BarSettings[BarItemDelete] = BarSetting.SetVisibility(deleteEnabled);
        }

        /// <summary>
        /// Disposes the designer container, which owns imageCollection1, before the base cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        IContainer components;
        ImageCollection imageCollection1;
        /// <summary>
        /// Designer setup: loads an image stream from resources, inserts four named images under
        /// keys at positions 0 to 3, and sets DPI-based scaling.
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
            // VspMeasureSchemeReportsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Name = "VspMeasureSchemeReportsControl";
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
