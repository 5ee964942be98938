/*
 * Shows a set of discharge analysis settings as an editable grid and writes the user's edits back
 * into the same setting objects. The caller assigns Settings before data is loaded. OnLoadData
 * builds one row per setting on the first load and on later loads matches the rows to the set
 * again. Cell edits made after the first load raise a data-changed notification. Save copies
 * Enable and SetPoint from each row into the setting object kept in that row's hidden Object
 * column.
 */
using DevExpress.Data;
using DevExpress.XtraEditors;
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
    public class VspDataControlAnalysisSettingsDischarge : VspDataControlGrid
    {
        /// <summary>
        /// Список записей, которые должны быть отображены в таблице
        /// </summary>
        internal HashSet<AnalysisSettingDischarge> Settings { get; set; }

        private DataColumn colEnable;
        private DataColumn colSetPoint;
        private System.ComponentModel.IContainer components;

        public VspDataControlAnalysisSettingsDischarge()
        {
            this.InitializeComponent();


            GridView.OptionsBehavior.Editable = true;
            GridView.OptionsBehavior.ReadOnly = false;

            // The setting object itself is the primary key, so OnLoadData can find a row by its
            // setting with Rows.Find; its grid column is hidden below.
            this.ColumnObject = this.Table.AddColumn("Object", typeof(AnalysisSettingDischarge), allowNull: false, isPrimaryKey: true);
            colEnable = this.Table.AddColumn("Enable", typeof(bool), allowNull: false);
            this.ColumnName = this.Table.AddColumn("Name", "Система / Канал", typeof(string), allowNull: false);
            colSetPoint = this.Table.AddColumn("SetPoint", "Порог, разы", typeof(double), allowNull: false);

            // The grid is bound only after every table column exists, so the view columns looked
            // up by name below are present.
            this.InternalGridControl.DataSource = this.Table;

            this.GridView.Columns[this.ColumnObject.ColumnName].Visible = false;

            var colGridEnable = this.GridView.Columns[this.colEnable.ColumnName];
            colGridEnable.Width = 15;
            colGridEnable.OptionsColumn.AllowSize = false;
            colGridEnable.OptionsColumn.ShowCaption = false;
            colGridEnable.Visible = true;

            var colGridName = this.GridView.Columns[this.ColumnName.ColumnName];
            colGridName.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
            colGridName.SortOrder = ColumnSortOrder.Ascending;
            colGridName.OptionsColumn.AllowEdit = false;

            // Threshold edits are limited to 1 through 10, in the multiples named by the column
            // caption.
            var repSetPoint = new RepositoryItemSpinEdit { MinValue = 1, MaxValue = 10 };
            this.GridView.Columns[this.colSetPoint.ColumnName].ColumnEdit = repSetPoint;

            foreach (GridColumn col in this.GridView.Columns)
            {
                col.OptionsColumn.AllowShowHide = false;
                col.OptionsColumn.ShowInCustomizationForm = false;
            }

            // The bar manager is initialized before the menu bar and popup menu are emptied and
            // refilled, so each ends up holding only the filter item.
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
            // Notifications are suppressed until the first OnLoadData has finished and set
            // IsDataLoaded.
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
                // On a reload, a setting already in the table only has its stored object replaced,
                // so values edited in the grid stay. For example, with rows for A and C and
                // Settings {A, B}, A is kept, B is added through FillRow, and C is removed by the
                // next loop.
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

                // The loop runs over a copy of the rows so that rows can be removed without
                // changing the collection being enumerated.
                foreach (var row in this.Table.Rows.Cast<DataRow>().ToArray())
                {
                    var param = row.Field<AnalysisSettingDischarge>(this.ColumnObject);
                    if (!this.Settings.Contains(param))
                    {
                        this.Table.Rows.Remove(row);
                    }
                }
            }

            this.EndUpdate();
            // This is set after all rows are in place, so only later cell edits reach
            // RaiseDataChanged.
            this.IsDataLoaded = true;
        }

        /// <summary>
        /// Заполнить поля и атрибуты строки таблицы согласно заданным данным
        /// </summary>
        /// <param name="row">Строка для заполнения</param>
        /// <param name="setting">Параметр аварии по разрядам</param>
        private void FillRow(DataRow row, AnalysisSettingDischarge setting)
        {
            row[this.ColumnObject] = setting;
            VspDataHelper.SetValue(row, this.colEnable, setting.Enable);
            // The display text comes from the event's Scope; it is read-only in the grid and Save
            // never writes it back.
            VspDataHelper.SetValue(row, this.ColumnName, setting.SchemeEvent.Scope.ToString());
            VspDataHelper.SetValue(row, this.colSetPoint, setting.SetPoint);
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
            // Writes go into the objects held in the rows, which after a reload are the instances
            // from Settings. The Name column is not copied.
            foreach (DataRow row in this.Table.Rows)
            {
                var setting = row.Field<AnalysisSettingDischarge>(this.ColumnObject);
                setting.Enable = row.Field<bool>(this.colEnable);
                setting.SetPoint = row.Field<double>(this.colSetPoint);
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
