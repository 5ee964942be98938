/*
 * Lists the seasons held in Seasons as a grid of start time, season and state, and lets the user
 * add, edit and soft-delete them through VspFormMeasureSchemeSeason dialogs. OnLoadData fills rows
 * from every wrapper not flagged IsRemoved and then binds the table and sets up the grid columns
 * on each call, with FillRow copying a wrapper's fields into a row. OnAction keeps the table and
 * the Seasons list in step: new wrappers go into both, edits refill the selected row, and deletes
 * flag the wrapper and drop only its row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using ObvaTo.Data;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    public class VspMeasureSchemeSeasonsControl : VspDataControlGrid
    {
        /// <summary>
        /// Display columns filled by FillRow; the start column holds DateTime values, so the grid
        /// sorts it by date rather than as text.
        /// </summary>
        DataColumn columnTimeStart;
        DataColumn columnSeason;
        DataColumn columnConfirm;

        /// <summary>
        /// Season list set by the owner before loading; it is passed to each dialog, new wrappers
        /// are appended to it, and deleted ones stay in it with IsRemoved set.
        /// </summary>
        internal List<MeasureSchemeSeason.WrapMeasureSchemeSeason> Seasons { get; set; }

        public VspMeasureSchemeSeasonsControl()
        {
            InitializeComponent();
            ColumnObject = Table.AddColumn("Object", typeof(MeasureSchemeSeason.WrapMeasureSchemeSeason), false, true);
            columnTimeStart = Table.AddColumn("TimeStart", "Дата начала", typeof(DateTime), false, false);
            columnSeason = Table.AddColumn("Season", "Режим", typeof(string), false, false);
            columnConfirm = Table.AddColumn("Confirm", "Состояние", typeof(string), false, false);
        }

        /// <summary>
        /// Creates a new Session on every call. Binding and column setup happen here rather than in
        /// the constructor, so each load reapplies the hidden object column, date format, sort
        /// order and widths, and BestFitColumns runs every time.
        /// </summary>
        protected override void OnLoadData()
        {
            Session = VspClient.Default.CreateUnitOfWork(true);

            if (Seasons.Count > 0)
            {
                BeginUpdate();

                Table.Rows.Clear();

                foreach (var item in Seasons.Where(c => !c.IsRemoved))
                {
                    var row = Table.NewRow();
                    FillRow(row, item);
                    Table.Rows.Add(row);
                }

                EndUpdate();
            }

            // Binding after the rows are filled gives the grid its columns from the table, which
            // the lookups below depend on.
            InternalGridControl.DataSource = Table;

            GridView.Columns[ColumnObject.ColumnName].Visible = false;

            var columnBeginDate = GridView.Columns[columnTimeStart.ColumnName];
            columnBeginDate.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            // Start times are shown to minute precision using the shared format table, and the
            // earliest season comes first.
            columnBeginDate.DisplayFormat.FormatString = VspGlobal.DateTimeFormats[DateTimeAccuracyLevelEnum.Minute].ViewFormat;
            columnBeginDate.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
            columnBeginDate.MinWidth = 150;

            GridView.Columns[columnSeason.ColumnName].MinWidth = 200;
            GridView.Columns.Find(columnConfirm).MinWidth = 200;

            foreach (GridColumn column in GridView.Columns)
            {
                column.OptionsColumn.AllowShowHide = false;
                column.OptionsColumn.ShowInCustomizationForm = false;
            }

            GridView.BestFitColumns();

            IsDataLoaded = true;
        }

        public override void OnFormLoad()
        {
            GridView.BestFitColumns();
        }

        /// <summary>
        /// Stores the wrapper in the hidden column and turns the season and confirmation enums into
        /// their description text; used for both new and edited rows.
        /// </summary>
        void FillRow(DataRow row, MeasureSchemeSeason.WrapMeasureSchemeSeason wrapEquipSeason)
        {
            row[ColumnObject] = wrapEquipSeason;
            row[columnTimeStart] = wrapEquipSeason.TimeStart;
            row[columnSeason] = wrapEquipSeason.SeasonType.GetDescription();
            row[columnConfirm] = wrapEquipSeason.ConfirmType.GetDescription();
        }

        /// <summary>
        /// Does nothing in read-only mode; unlike the reports control, New and Open need nothing
        /// beyond the Seasons list.
        /// </summary>
        protected override void OnAction(VspDataControlActionEventArgs e)
        {
            if (ReadOnly)
            {
                return;
            }

            switch (e.Action.ActionType)
            {
                case VspDataControlActionEnum.ItemNew:

                    var newWrapMeasureSchemeSeason = VspFormManager.OpenForm<VspFormMeasureSchemeSeason>(ParentForm,
                         VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New, Seasons) as MeasureSchemeSeason.WrapMeasureSchemeSeason;

                    if (newWrapMeasureSchemeSeason != null)
                    {
                        BeginUpdate();
                        var row = Table.NewRow();
                        FillRow(row, newWrapMeasureSchemeSeason);
                        Table.Rows.Add(row);
                        EndUpdate();

                        // Appending to Seasons after the row is added keeps a later OnLoadData
                        // rebuild showing the new item.
                        Seasons.Add(newWrapMeasureSchemeSeason);
                    }
                    break;

                case VspDataControlActionEnum.ItemOpen:

                    var rows = GetSelectedDataRows();

                    // Only a single selected row is edited, and the wrapper the dialog returns
                    // refills that same row.
                    if (rows.Length == 1)
                    {
                        var wrapMeasureSchemeSeason = rows[0].Field<MeasureSchemeSeason.WrapMeasureSchemeSeason>(ColumnObject);

                        wrapMeasureSchemeSeason = VspFormManager.OpenForm<VspFormMeasureSchemeSeason>(ParentForm,
                             VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Modify, Seasons, wrapMeasureSchemeSeason) as MeasureSchemeSeason.WrapMeasureSchemeSeason;

                        if (wrapMeasureSchemeSeason != null)
                        {
                            BeginUpdate();
                            FillRow(rows[0], wrapMeasureSchemeSeason);
                            EndUpdate();
                        }
                    }
                    break;

                case VspDataControlActionEnum.ItemDelete:
                    var rowsDelete = GetSelectedDataRows();

                    // The confirmation comes before any change, so cancelling leaves both rows and
                    // wrappers untouched.
                    if (XtraMessageBox.Show(ParentForm,
                        "Удалить выбранные элементы?",
                        VspFormManager.AppCaptionName,
                        MessageBoxButtons.OKCancel,
                        MessageBoxIcon.Question) != DialogResult.OK)
                    {
                        break;
                    }

                    BeginUpdate();

                    foreach (var row in rowsDelete)
                    {
                        // Soft delete: the wrapper stays in Seasons with IsRemoved set, so
                        // OnLoadData skips it, and only the grid row is removed.
                        row.Field<MeasureSchemeSeason.WrapMeasureSchemeSeason>(ColumnObject).IsRemoved = true;
                        Table.Rows.Remove(row);
                    }

                    EndUpdate();
                    break;
            }
        }

        /// <summary>
        /// New shows whenever the control is editable and not in getting mode, Open only for
        /// exactly one selected object, and Delete for one or more.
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
            // VspMeasureSchemeSeasonsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Name = "VspMeasureSchemeSeasonsControl";
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
