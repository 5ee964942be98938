/*
 * Shows a scheme's report wrappers in a one-column grid and lets the user add or soft-delete them.
 * The caller assigns Reports, and OnLoadData copies each entry not flagged IsRemoved into Table. A
 * hidden Object column holds the wrapper itself, so rows are looked up by wrapper through
 * Table.Rows.Find. Adding opens a multi-select report dialog filtered by the current ReportInfo.
 * Deleting and UpdateReportInfo set IsRemoved and drop the grid row but leave the wrapper in
 * Reports, so WrapSchemeReport.SaveData can later act on the flag.
 */
using System;
using System.Linq;
using System.ComponentModel;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using System.Collections.Generic;
using System.Data;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Base;

namespace ObvaTo.Forms
{

    public partial class VspSchemeReportsControl : VspDataControlGrid
    {
        /// <summary>объект информации для отчета</summary>
        IReportInfo ReportInfo;
        #region Public
        /// <summary>список объектов</summary>
        public List<WrapSchemeReport> Reports { get; set; }
        public VspSchemeReportsControl()
        {
            InitializeComponent();
            // The wrapper itself is the row value. UpdateObject and RemoveObject search by it with
            // Rows.Find, which needs this column to be the table's primary key.
            ColumnObject = VspDataHelper.AddColumn(Table, "Object", typeof(WrapSchemeReport), false, true);
            ColumnName = VspDataHelper.AddColumn(Table, "Name", "Наименование", typeof(string), false, false);
            InternalGridControl.DataSource = Table;
            GridView.Columns[ColumnObject.ColumnName].Visible = false;
			// An ascending sort on the name column keeps the grid alphabetical whatever order rows
			// were added in.
			var columnEquipType = GridView.Columns[ColumnName.ColumnName];
			columnEquipType.MinWidth = 150;
			columnEquipType.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
        }
        /// <summary>
        /// Reports must be assigned before loading, because a null list throws in the foreach.
        /// Soft-deleted wrappers are skipped, so they stay out of the grid.
        /// </summary>
        protected override void OnLoadData()
        {
            BeginUpdate();
            Table.Rows.Clear();
            foreach (var item in Reports)
            {
                if (!item.IsRemoved)
                    UpdateObject(item);
            }
            EndUpdate();
        }
        /// <summary>
        /// Works as an upsert keyed by the wrapper. An existing row is refilled in place, otherwise
        /// a new row is appended, so a repeated call never duplicates a row.
        /// </summary>
        public void UpdateObject(WrapSchemeReport schemeReport)
        {
            BeginUpdate();
            DataRow row = Table.Rows.Find(schemeReport);
            if (row != null)
            {
                FillRow(row, schemeReport);
            }
            else
            {
                row = Table.NewRow();
                FillRow(row, schemeReport);
                Table.Rows.Add(row);
            }
            EndUpdate();
        }
        /// <summary>
        /// Only the grid row is removed, and nothing happens if no row matches. The wrapper stays
        /// in Reports.
        /// </summary>
        public void RemoveObject(WrapSchemeReport SchemeEquip)
        {
            BeginUpdate();
            DataRow row = Table.Rows.Find(SchemeEquip);
            if (row != null)
                Table.Rows.Remove(row);
            EndUpdate();
        }
        #endregion
        #region Private
        private void FillRow(DataRow row, WrapSchemeReport SchemeReport)
        {
            VspDataHelper.SetValue(row, ColumnObject, SchemeReport);
            VspDataHelper.SetValue(row, ColumnName, SchemeReport.Name);
        }
        #endregion
        #region Controller
        public override void OnFormLoad()
        {
            GridView.BestFitColumns();
        }
        protected override void OnAction(VspDataControlActionEventArgs e)
        {
            // A read-only control ignores both add and delete.
            if (ReadOnly)
                return;
            // The selection is read before the switch, but only the delete branch uses it.
            WrapSchemeReport[] SchemeItems = GetSelectedObjects().Cast<WrapSchemeReport>().ToArray();
            switch (e.Action.ActionType)
            {
                case VspDataControlActionEnum.ItemNew:
                    ReportFilter f = new ReportFilter();
                    // Reports already attached and not removed are excluded from the dialog so
                    // they cannot be picked twice. Soft-deleted ones stay selectable and are
                    // revived below.
                    f.SkipedReportIds = Reports.Where(it => !it.IsRemoved).Select(it => it.ReportId).ToHashSet();
                    f.ObjectInfo = ReportInfo;
                    int[] reportIdItems = VspFormManager.OpenForm<VspFormReports>(ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, VspDataControlGettingModeEnum.Multi, f) as int[];
                    if (reportIdItems != null && reportIdItems.Length > 0)
                    {
                        List<WrapSchemeReport> newSchemeItems = new List<WrapSchemeReport>();
                        WrapSchemeReport item = null;
                        BeginUpdate();
                        foreach (int reportId in reportIdItems)
                        {
                            // Example: report 5, deleted earlier, is found with IsRemoved true and
                            // simply revived, so it keeps its stored DbSchemeReport. Report 7,
                            // never attached, is not found and gets a new wrapper with no Object.
                            item = Reports.FirstOrDefault(it => it.ReportId == reportId);
                            if (item != null)
                            {
                                if (item.IsRemoved)
                                    item.IsRemoved = false;
                            }
                            else
                            {
                                // An id with no DbReport leaves item null, so that id is skipped
                                // without a row.
                                DbReport obj = Session.GetObjectByKey<DbReport>(reportId);
                                if (obj != null)
                                {
                                    item = new WrapSchemeReport(obj);
                                    Reports.Add(item);
                                }
                            }
                            if (item != null)
                            {
                                UpdateObject(item);
                                newSchemeItems.Add(item);
                            }
                        }
                        EndUpdate();
                        // The added and revived wrappers become the selection.
                        SetSelectedObjects(newSchemeItems.ToArray());
                    }
                    break;
                case VspDataControlActionEnum.ItemDelete:
                    // Nothing happens unless something is selected and the user confirms.
                    if (SchemeItems.Length > 0 && XtraMessageBox.Show(ParentForm, "Удалить выбранные элементы?", VspFormManager.AppCaptionName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        BeginUpdate();
                        foreach (WrapSchemeReport item in SchemeItems)
                        {
                            // The flag is set before the row is dropped, and the wrapper stays in
                            // Reports for saving.
                            item.IsRemoved = true;
                            RemoveObject(item);
                        }
                        EndUpdate();
                    }
                    break;
            }
        }
        protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            // Nothing sets buttonEditVisible, so the Open button stays hidden.
            bool buttonNewVisible = false, buttonEditVisible = false, buttonDeleteVisible = false;
            // In getting mode, and when read-only, New and Delete stay hidden.
            if (!ReadOnly && !e.IsGettingMode)
            {
                buttonNewVisible = true;
                buttonDeleteVisible = e.SelectedObjects.Length > 0;
            }
            e.BarSettings[BarItemNew] = BarSetting.SetVisibility(buttonNewVisible);
            e.BarSettings[BarItemOpen] = BarSetting.SetVisibility(buttonEditVisible);
            e.BarSettings[BarItemDelete] = BarSetting.SetVisibility(buttonDeleteVisible);
        }
        #endregion
        /// <summary>
        /// Обновляет данные информации для отчетов
        /// </summary>
        /// <param name="reportInfo"></param>
        public void UpdateReportInfo(IReportInfo reportInfo)
        {
            // The stored info also filters the next ItemNew dialog.
            ReportInfo = reportInfo;
            // удаляем не пригодные отчеты
            ReportFilter f = new ReportFilter();
            f.ObjectInfo = ReportInfo;
            foreach (var Report in Reports)
            {
                if (Report.IsRemoved)
                    continue;
				// Each active report is reloaded by id and tested against the filter built from
				// the new info. Any that fail become soft-deleted and leave the grid.
				if (!f.AllowObject(Session.GetObjectByKey<DbReport>(Report.ReportId, true)))
                {
                    Report.IsRemoved = true;
                    RemoveObject(Report);
                }
            }
        }
    }

}
