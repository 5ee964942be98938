/*
 * Shows one editable grid row per report type and lets the user pick a file-name template for each
 * from a popup list, then returns the choices as a map from report type to template id. OnLoadData
 * builds the popup editor and fills the table from ReportHelper.AllReportTypeInfos, and it does so
 * only once. SetValues and GetValues work on the rows that OnLoadData created, so SetValues does
 * nothing before loading. Row visibility is kept in a hidden Visible column: FillDataRow and
 * OnUpdateFilter set it from Filter, and the grid's custom row filter reads it back. Before each
 * edit, the popup's filter is narrowed to the focused row's report type.
 */
using DevExpress.Xpo;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    public class VspControlReportFileNameTemplatesSelect : VspDataControlGrid
    {
        private IContainer components = null;

        /// <summary>
        /// OnLoadData replaces this instance with one wired into the popup editor, and SetValues
        /// later looks templates up through that instance's Session.
        /// </summary>
        private VspControlReportFileNameTemplates ReportFileNameTemplatesControl = new VspControlReportFileNameTemplates();

        private VspPopupContainerEditRepositoryItem ReportFileNameTemplatesEdit = new VspPopupContainerEditRepositoryItem();

        private DataColumn colValue;

        private DataColumn colVisible;



        public VspControlReportFileNameTemplatesSelect()
        {
            InitializeComponent();

            // The ReportTypeInfo key for each row is stored in this column, which is hidden from
            // the grid further down.
            ColumnObject = VspDataHelper.AddColumn(Table, "Object", typeof(ReportTypeInfo), false, true);
            ColumnName = VspDataHelper.AddColumn(Table, "Name", "Тип отчета", typeof(string));
            colValue = VspDataHelper.AddColumn(Table, "Value", "Шаблон имен файлов", typeof(DbReportFileNameTemplate), true);
            colVisible = VspDataHelper.AddColumn(Table, "Visible", typeof(bool));

            InternalGridControl.DataSource = Table;
            GridView.CustomRowFilter += gridView_CustomRowFilter;
            GridView.ShowingEditor += GridView_ShowingEditor;

            MenuBar.Visible = false;
            BarItemNew.Visibility = BarItemVisibility.Never;
            BarItemNewSub.Visibility = BarItemVisibility.Never;
            BarItemOpen.Visibility = BarItemVisibility.Never;
            BarItemDelete.Visibility = BarItemVisibility.Never;
            BarItemFilter.Visibility = BarItemVisibility.Never;

            GridView.OptionsView.ColumnAutoWidth = true;
            GridView.OptionsBehavior.ReadOnly = false;
            GridView.OptionsBehavior.Editable = true;
            GridView.Columns.Find(ColumnObject).Visible = false;
            GridView.Columns.Find(colVisible).Visible = false;
        }


        /// <summary>
        /// Only the template column can be edited, and only on a row holding a ReportTypeInfo. Any
        /// other column or row cancels the editor. Setting the popup control's Filter here makes
        /// the popup list follow the row being edited.
        /// </summary>
        private void GridView_ShowingEditor(object sender, CancelEventArgs e)
        {
            if (GridView.FocusedColumn?.FieldName == colValue.ColumnName &&
                GetFocusedObject() is ReportTypeInfo info)
            {
                ReportFileNameTemplatesControl.Filter = new ReportTypeFilter(info);
            }
            else
            {
                e.Cancel = true;
            }
        }

        protected override void OnLoadData()
        {
            // Without this guard a second LoadData call would add every report type a second time.
            if (IsDataLoaded)
            {
                return;
            }

            var valueColumn = GridView.Columns.Find(colValue);
            ReportFileNameTemplatesControl = new VspControlReportFileNameTemplates();
            ReportFileNameTemplatesControl.GettingMode = VspDataControlGettingModeEnum.Single;
            ReportFileNameTemplatesControl.Name = nameof(ReportFileNameTemplatesControl);
            ReportFileNameTemplatesEdit = new VspPopupContainerEditRepositoryItem();
            ReportFileNameTemplatesEdit.PopupControl = (PopupContainerControl)((IVspForm)ParentForm).Engine.CreateDataControlPopupContainer(ReportFileNameTemplatesControl);
            // The popup takes its width from the value column at load time, so resizing the column
            // later does not change it. The height is fixed at 240.
            ReportFileNameTemplatesEdit.PopupFormSize = new System.Drawing.Size(valueColumn.Width, 240);
            ReportFileNameTemplatesEdit.CloseOnLostFocus = true;
            ReportFileNameTemplatesEdit.CloseOnOuterMouseClick = true;
            valueColumn.ColumnEdit = ReportFileNameTemplatesEdit;
            valueColumn.ShowButtonMode = ShowButtonModeEnum.ShowAlways;

            // The popup control is loaded before the rows are built because SetValues relies on
            // its Session.
            ReportFileNameTemplatesControl.LoadData();

            foreach (var type in ReportHelper.AllReportTypeInfos)
            {
                var row = Table.NewRow();
                FillDataRow(row, type.Key, type.Value);
                Table.Rows.Add(row);
            }

            IsDataLoaded = true;
        }

        private void FillDataRow(DataRow row, ReportTypeInfo reportType, string name)
        {
            row.SetValue(ColumnObject, reportType);
            row.SetValue(ColumnName, name);
            // When no filter is set, every row is visible.
            row.SetValue(colVisible, Filter?.AllowObject(reportType) ?? true);
        }

        public void SetValues(Dictionary<ReportTypeInfo, int> values)
        {
            if (IsDataLoaded == false)
            {
                return;
            }

            BeginUpdate();

            foreach (DataRow row in Table.Rows)
            {
                var reportType = row.Field<ReportTypeInfo>(ColumnObject);
                DbReportFileNameTemplate template;

                // A stored id is kept only if it is nonzero, found in the session, and matches the
                // row's object type and report type. For example, if id 5 belongs to a template
                // for another report type, the row gets the default template instead. A report
                // type missing from the values map also gets the default.
                if (values.TryGetValue(reportType, out int id) == false ||
                    id == 0 || ReportFileNameTemplatesControl.Session.TryGetObjectByKey(id, false, out template) == false ||
                    template.ReportObjectType != (int)reportType.ReportObjectType || template.ReportType != (int)reportType.ReportType)
                {
                    // The default is the first matching template by Name, or null if none matches.
                    // ToArray loads every template and filters in memory, once per row.
                    template = ReportFileNameTemplatesControl.Session.Query<DbReportFileNameTemplate>().ToArray().
                        Where(it => it.ReportObjectType == (int)reportType.ReportObjectType &&
                        it.ReportType == (int)reportType.ReportType).
                        OrderBy(it => it.Name).FirstOrDefault();
                }

                row.SetValue(colValue, template);
            }

            EndUpdate();
        }

        /// <summary>
        /// Rows with no template are left out, so the map can have fewer entries than the table has
        /// rows.
        /// </summary>
        public Dictionary<ReportTypeInfo, int> GetValues()
        {
            var values = new Dictionary<ReportTypeInfo, int>();

            foreach (DataRow row in Table.Rows)
            {
                var template = row.Field<DbReportFileNameTemplate>(colValue);
                if (template != null)
                {
                    values[row.Field<ReportTypeInfo>(ColumnObject)] = template.Id;
                }
            }

            return values;
        }

        /// <summary>
        /// Visibility is re-evaluated for every row. The updates are wrapped in BeginUpdate and
        /// EndUpdate, as in SetValues.
        /// </summary>
        protected override void OnUpdateFilter()
        {
            if (IsDataLoaded == false)
            {
                return;
            }

            BeginUpdate();

            foreach (DataRow row in Table.Rows)
            {
                row.SetValue(colVisible, Filter?.AllowObject(row.Field<ReportTypeInfo>(ColumnObject)) ?? true);
            }

            EndUpdate();
        }

        private void gridView_CustomRowFilter(object sender, RowFilterEventArgs e)
        {
            // ListSourceRow indexes Table.Rows directly because Table is the grid's data source.
            // An index outside that range falls back to the grid's own filtering.
            if (e.ListSourceRow >= 0 && e.ListSourceRow < Table.Rows.Count)
            {
                var row = Table.Rows[e.ListSourceRow];
                e.Visible = row.Field<bool>(colVisible);
                e.Handled = true;
            }
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the components container that Dispose releases.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
