/*
 * Presents leak analysis settings in an editable grid with an enable flag, a percentage threshold
 * and an hour offset for each setting. Settings must be set before loading. OnLoadData either
 * fills the table from the set or, once loaded, adds missing settings and drops rows whose setting
 * has left the set. After loading, each cell edit raises a data-changed notification. Save pushes
 * Enable, SetPoint and TimeShift from every row into its stored setting object.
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
    public class VspDataControlAnalysisSettingsLeak : VspDataControlGrid
    {
        /// <summary>
        /// Список записей, которые должны быть отображены в таблице
        /// </summary>
        internal HashSet<AnalysisSettingLeak> Settings { get; set; }

        private DataColumn colEnable;
        private DataColumn colSetPoint;
        private DataColumn colTimeShift;
        private System.ComponentModel.IContainer components;

        public VspDataControlAnalysisSettingsLeak()
        {
            this.InitializeComponent();

            GridView.OptionsBehavior.Editable = true;
            GridView.OptionsBehavior.ReadOnly = false;

            // This hidden primary-key column holds the setting instance, so OnLoadData can use
            // Rows.Find(param) to locate the row for a setting.
            this.ColumnObject = this.Table.AddColumn("Object", typeof(AnalysisSettingLeak), allowNull: false, isPrimaryKey: true);
            colEnable = this.Table.AddColumn("Enable", typeof(bool), allowNull: false);
            this.ColumnName = this.Table.AddColumn("Name", "Система / Канал", typeof(string), allowNull: false);
            colSetPoint = this.Table.AddColumn("SetPoint", "Порог, %", typeof(double), allowNull: false);
            colTimeShift = this.Table.AddColumn("TimeShift", "Сдвиг времени, ч.", typeof(int), allowNull: false);

            // The grid is bound after the table schema is complete, so the grid columns used below
            // can be looked up by name.
            this.InternalGridControl.DataSource = this.Table;

            this.GridView.Columns[this.ColumnObject.ColumnName].Visible = false;

            // Enable appears as a narrow column that cannot be resized and has no caption.
            var colGridEnable = this.GridView.Columns[this.colEnable.ColumnName];
            colGridEnable.Width = 15;
            colGridEnable.OptionsColumn.AllowSize = false;
            colGridEnable.OptionsColumn.ShowCaption = false;
            colGridEnable.Visible = true;

            // Rows are ordered ascending by the name column, which cannot be edited.
            var colGridName = this.GridView.Columns[this.ColumnName.ColumnName];
            colGridName.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
            colGridName.SortOrder = ColumnSortOrder.Ascending;
            colGridName.OptionsColumn.AllowEdit = false;

            // The threshold is a percentage, so the editor keeps it between 0 and 100.
            var repSetPoint = new RepositoryItemSpinEdit { MinValue = 0, MaxValue = 100 };
            this.GridView.Columns[this.colSetPoint.ColumnName].ColumnEdit = repSetPoint;
            // The time shift takes whole hours only, from -12 to 12.
            var repTimeShift = new RepositoryItemSpinEdit { IsFloatValue = false, MinValue = -12, MaxValue = 12 };
            this.GridView.Columns[this.colTimeShift.ColumnName].ColumnEdit = repTimeShift;

            // Users can neither hide columns nor see them in the customization form.
            foreach (GridColumn col in this.GridView.Columns)
            {
                col.OptionsColumn.AllowShowHide = false;
                col.OptionsColumn.ShowInCustomizationForm = false;
            }

            // Bars must be initialized before their item links are cleared and replaced by the
            // filter item alone.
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
            // Edits are reported only after the first load has completed.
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
                foreach (var param in this.Settings)
                {
                    // On a reload, a found row keeps its edited cells and only its key object is
                    // swapped for the instance in Settings. With rows {X, Y} and Settings {Y, Z},
                    // for example, Y is refreshed, Z gets a new row, and X is deleted below.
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

                // ToArray takes a snapshot, so rows can be removed while it is iterated.
                foreach (var row in this.Table.Rows.Cast<DataRow>().ToArray())
                {
                    var param = row.Field<AnalysisSettingLeak>(this.ColumnObject);
                    if (!this.Settings.Contains(param))
                    {
                        this.Table.Rows.Remove(row);
                    }
                }
            }

            this.EndUpdate();
            // Set last, so the row building above never counts as a user change.
            this.IsDataLoaded = true;
        }

        /// <summary>
        /// Заполнить поля и атрибуты строки таблицы согласно заданным данным
        /// </summary>
        /// <param name="row">Строка для заполнения</param>
        /// <param name="setting">Параметр аварии по утечкам</param>
        private void FillRow(DataRow row, AnalysisSettingLeak setting)
        {
            row[this.ColumnObject] = setting;
            VspDataHelper.SetValue(row, this.colEnable, setting.Enable);
            // The row caption is the text of the event's Scope and is not saved back.
            VspDataHelper.SetValue(row, this.ColumnName, setting.SchemeEvent.Scope.ToString());
            VspDataHelper.SetValue(row, this.colSetPoint, setting.SetPoint);
            VspDataHelper.SetValue(row, this.colTimeShift, setting.TimeShift);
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
            // Each row's stored object receives the edited values. The columns were added with
            // allowNull false, so the bool, double and int reads get values.
            foreach (DataRow row in this.Table.Rows)
            {
                var setting = row.Field<AnalysisSettingLeak>(this.ColumnObject);
                setting.Enable = row.Field<bool>(this.colEnable);
                setting.SetPoint = row.Field<double>(this.colSetPoint);
                setting.TimeShift = row.Field<int>(this.colTimeShift);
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
