/*
 * Lists out-of-average analysis settings in an editable grid, each with an enable flag, a
 * percentage threshold and a period in days. The caller fills Settings first. OnLoadData then
 * either creates a row per setting or, on later calls, reconciles the existing rows with the set
 * while preserving in-grid edits. Cell changes after loading raise a data-changed notification.
 * Save copies Enable, SetPoint and Count back into the setting object held in each row.
 */
using DevExpress.Data;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using ObvaTo.Data;
using System;
using System.Data;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ObvaTo.Forms
{
    public class VspDataControlAnalysisSettingsOutOfAvg : VspDataControlGrid
    {
        /// <summary>
        /// Список записей, которые должны быть отображены в таблице
        /// </summary>
        internal HashSet<AnalysisSettingOutOfAvg> Settings { get; set; }

        private DataColumn colEnable;
        private DataColumn colSetPoint;
        private DataColumn colCount;
        private System.ComponentModel.IContainer components;

        public VspDataControlAnalysisSettingsOutOfAvg()
        {
            this.InitializeComponent();


            GridView.OptionsBehavior.Editable = true;
            GridView.OptionsBehavior.ReadOnly = false;

            // The key column stores the setting instance; this is what lets Rows.Find(param) match
            // a row to a setting during reloads.
            this.ColumnObject = this.Table.AddColumn("Object", typeof(AnalysisSettingOutOfAvg), allowNull: false, isPrimaryKey: true);
            colEnable = this.Table.AddColumn("Enable", typeof(bool), allowNull: false);
            // The display column is named SchemeParam here but is still used as ColumnName.
            this.ColumnName = this.Table.AddColumn("SchemeParam", "Параметр", typeof(string), allowNull: false);
            colSetPoint = this.Table.AddColumn("SetPoint", "Порог, %", typeof(double), allowNull: false);
            colCount = this.Table.AddColumn("Count", "Период, дн.", typeof(int), allowNull: false);

            // The data source is assigned once all columns are added, so the grid columns fetched
            // by name below exist.
            this.InternalGridControl.DataSource = this.Table;

            this.GridView.Columns[this.ColumnObject.ColumnName].Visible = false;

            // Enable is a fixed-width, 15-pixel column shown without a caption.
            var colGridEnable = this.GridView.Columns[this.colEnable.ColumnName];
            colGridEnable.Width = 15;
            colGridEnable.OptionsColumn.AllowSize = false;
            colGridEnable.OptionsColumn.ShowCaption = false;
            colGridEnable.Visible = true;

            // The parameter column is sorted ascending and cannot be edited.
            var colGridName = this.GridView.Columns[this.ColumnName.ColumnName];
            colGridName.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
            colGridName.SortOrder = ColumnSortOrder.Ascending;
            colGridName.OptionsColumn.AllowEdit = false;

            // The threshold editor allows 0 to 1000 percent.
            var repSetPoint = new RepositoryItemSpinEdit { MinValue = 0, MaxValue = 1000 };
            this.GridView.Columns[this.colSetPoint.ColumnName].ColumnEdit = repSetPoint;
            // The period editor accepts integers from 4 through 100 days and is assigned to the
            // Count column.
            var repTimeShift = new RepositoryItemSpinEdit { MinValue = 4, MaxValue = 100, IsFloatValue = false };
            this.GridView.Columns[this.colCount.ColumnName].ColumnEdit = repTimeShift;

            foreach (GridColumn col in this.GridView.Columns)
            {
                col.OptionsColumn.AllowShowHide = false;
                col.OptionsColumn.ShowInCustomizationForm = false;
            }

            // The bar manager is initialized before both menus are reduced to the filter item.
            this.BarManager.ForceInitialize();

            this.MenuBar.ItemLinks.Clear();
            this.MenuBar.ItemLinks.AddRange(new[] { this.BarItemFilter });
            this.MenuPopup.ItemLinks.Clear();
            this.MenuPopup.ItemLinks.AddRange(new[] { this.BarItemFilter });
            this.RegBarGroupItemLink(this.BarItemFilter);
            this.GridView.CellValueChanged += GridView_CellValueChanged;
        }

        private void GridView_CellValueChanged(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
        {
            // Nothing is raised until IsDataLoaded is set at the end of the first load.
            if (this.IsDataLoaded)
            {
                this.RaiseDataChanged();
            }
        }

        protected override void OnLoadData()
        {
            this.BeginUpdate();

            if (!this.IsDataLoaded)
            {
                foreach (var sag in this.Settings)
                {
                    var row = this.Table.NewRow();
                    this.FillRow(row, sag);
                    this.Table.Rows.Add(row);
                }
            }
            else
            {
                // Existing rows keep their edited cells; only the stored object is replaced by the
                // one from Settings. Settings absent from the table get fresh rows through
                // FillRow.
                foreach (var param in this.Settings)
                {
                    var row = this.Table.Rows.Find(param);
                    if (row != null)
                    {
                        row[this.ColumnObject] = param;
                    }
                    else
                    {
                        row = this.Table.NewRow();
                        this.FillRow(row, param);
                        this.Table.Rows.Add(row);
                    }
                }

                // Rows whose setting is no longer in Settings are removed; iterating a copy keeps
                // the removals from disturbing the enumeration. With rows {P, Q} and Settings {Q},
                // P is removed.
                foreach (var row in this.Table.Rows.Cast<DataRow>().ToArray())
                {
                    var param = row.Field<AnalysisSettingOutOfAvg>(this.ColumnObject);
                    if (!this.Settings.Contains(param))
                    {
                        this.Table.Rows.Remove(row);
                    }
                }
            }

            this.EndUpdate();
            // Set after the table is filled, so subsequent edits count as changes.
            this.IsDataLoaded = true;
        }

        /// <summary>
        /// Заполнить поля и атрибуты строки таблицы согласно заданным данным
        /// </summary>
        /// <param name="row">Строка для заполнения</param>
        /// <param name="setting">Параметр аварии по выходу за среднее</param>
        private void FillRow(DataRow row, AnalysisSettingOutOfAvg setting)
        {
            row[this.ColumnObject] = setting;
            VspDataHelper.SetValue(row, this.colEnable, setting.Enable);
            // The row caption is the description that SchemeHelper returns for the setting's
            // SchemeParam; it is display-only.
            VspDataHelper.SetValue(row, this.ColumnName, SchemeHelper.GetFieldDescription(setting.SchemeParam, false));
            VspDataHelper.SetValue(row, this.colSetPoint, setting.SetPoint);
            VspDataHelper.SetValue(row, this.colCount, setting.Count);
        }

        public ValidateDataResult ValidateData()
        {
            foreach (DataRow row in this.Table.Rows)
            {
                var enable = row.Field<bool>(this.colEnable);
            }
            return new ValidateDataResult(valid: true);
        }

        public void Save()
        {
            // The values are written into each row's stored setting object; the parameter text is
            // not saved.
            foreach (DataRow row in this.Table.Rows)
            {
                var setting = row.Field<AnalysisSettingOutOfAvg>(this.ColumnObject);
                setting.Enable = row.Field<bool>(this.colEnable);
                setting.SetPoint = row.Field<double>(this.colSetPoint);
                setting.Count = row.Field<int>(this.colCount);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
