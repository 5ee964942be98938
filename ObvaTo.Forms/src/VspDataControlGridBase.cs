/*
 * Maps the rows of a DevExpress grid to business objects so that the base data control can focus,
 * select, list, show and draw objects without knowing how rows are stored. When ColumnObject is
 * set, each row is a DataRowView and its object sits in that column; otherwise the row is read as
 * a ViewRecord. Object-to-row lookups scan the grid's data rows and compare by reference, and
 * int.MinValue stands for "no row". OnBeginUpdate and OnEndUpdate bracket bulk loads of the grid
 * and the DataTable together. The export file name is copied to the print helper whichever of the
 * two is assigned first.
 */
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.Xpo;
using DevExpress.Xpo.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using ObvaTo;
using ObvaTo.Data;

namespace ObvaTo.Forms {
    /// <summary>
    /// Nearly every member dereferences GridView or InternalGridControl without a null check, so a
    /// subclass has to assign both before any of these overrides run.
    /// </summary>
    public class VspDataControlGridBase : VspDataControl {

        /// <summary>
        /// Set through PrintHelper, whose setter also hands the helper the current export file
        /// name.
        /// </summary>
        private VspPrintHelper printHelper;
        /// <summary>
        /// Kept here so that a print helper assigned later still gets the name set earlier.
        /// </summary>
        private string exportFileName;

        /// <summary>
        /// VspGridControl.
        /// </summary>
        protected VspGridControl InternalGridControl { get; set; }
        /// <summary>
        /// DevExpress.XtraGrid.Views.Grid.GridView.
        /// </summary>
        protected GridView GridView { get; set; }

        /// <summary>
        /// DevExpress.XtraBars.BarManager.
        /// </summary>
        protected BarManager BarManager { get; set; }
        /// <summary>
        /// DevExpress.XtraBars.Bar.
        /// </summary>
        protected Bar MenuBar { get; set; }
        /// <summary>
        /// DevExpress.XtraBars.Bar.
        /// </summary>
        protected Bar StatusBar { get; set; }
        /// <summary>
        /// DevExpress.XtraBars.PopupMenu.
        /// </summary>
        protected PopupMenu MenuPopup { get; set; }
        /// <summary>
        /// DevExpress.Utils.ImageCollection.
        /// </summary>
        protected ImageCollection ImagesMenu { get; set; }
        /// <summary>
        /// DevExpress.Utils.SvgImageCollection.
        /// </summary>
        protected SvgImageCollection ImagesMenu16 { get; set; }
        /// <summary>
        /// DevExpress.Utils.SvgImageCollection.
        /// </summary>
        protected SvgImageCollection ImagesMenu32 { get; set; }
        /// <summary>
        /// DevExpress.XtraBars.BarButtonItem.
        /// </summary>
        protected BarButtonItem BarItemGet { get; set; }
        /// <summary>
        /// DevExpress.XtraBars.BarButtonItem.
        /// </summary>
        protected BarButtonItem BarItemNew { get; set; }
        /// <summary>
        /// DevExpress.XtraBars.BarSubItem.
        /// </summary>
        protected BarSubItem BarItemNewSub { get; set; }
        /// <summary>
        /// DevExpress.XtraBars.BarButtonItem.
        /// </summary>
        protected BarButtonItem BarItemOpen { get; set; }
        /// <summary>
        /// DevExpress.XtraBars.BarButtonItem.
        /// </summary>
        protected BarButtonItem BarItemDelete { get; set; }
        /// <summary>
        /// DevExpress.XtraBars.BarButtonItem.
        /// </summary>
        protected BarButtonItem BarItemFilter { get; set; }

        /// <summary>
        /// GetDataRow finds rows with Rows.Find, which searches the table's primary key, so lookups
        /// by object work only when that key holds the objects.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected DataTable Table { get; set; }
        /// <summary>
        /// Passes through to the grid control: reads give null and writes are ignored while
        /// InternalGridControl is null.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected DataColumn ColumnImage {
            get { return InternalGridControl?.ColumnImage; }
            set { if (InternalGridControl != null) InternalGridControl.ColumnImage = value; }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected DataColumn ColumnObject {
            get { return InternalGridControl?.ColumnObject; }
            set { if (InternalGridControl != null) InternalGridControl.ColumnObject = value; }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected DataColumn ColumnName {
            get { return InternalGridControl?.ColumnName; }
            set { if (InternalGridControl != null) InternalGridControl.ColumnName = value; }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected VspPrintHelper PrintHelper {
            get { return printHelper; }
            // Copies the stored export name onto the new helper so that setting order does not
            // matter.
            set { printHelper = value; if (printHelper != null) printHelper.ExportFileName = exportFileName; }
        }
        [Browsable(true)]
        public string ExportFileName {
            get { return exportFileName; }
            set { exportFileName = value; if (printHelper != null) printHelper.ExportFileName = exportFileName; }
        }

        public VspDataControlGridBase() { InitializeComponent(); }

        /// <summary>
        /// After the grid loads, the parent form's engine restores the grid's configuration, but
        /// only when the parent form implements IVspForm. If a row has focus but nothing is
        /// selected, the focused object is then selected so that focus and selection agree.
        /// </summary>
        protected override void OnAfterLoadData() {
            InternalGridControl.OnAfterLoadData();

            if ((ParentForm as IVspForm) is IVspForm form) {
                form.Engine.LoadConfiguratonElement(InternalGridControl);
            }

            object focused = GetFocusedObject();
            if (focused != null) {
                object[] selected = GetSelectedObjects();
                if (selected != null && selected.Length == 0)
                    SetSelectedObjects(new object[] { focused });
            }
        }

        /// <summary>
        /// int.MinValue is the "no row" handle, so there is nothing to scroll to.
        /// </summary>
        public override void ForceFocusedRow() {
            if (GridView.FocusedRowHandle != int.MinValue)
                GridView.MakeRowVisible(GridView.FocusedRowHandle, true);
        }

        /// <summary>
        /// When ColumnObject is set, the cast to DataRowView assumes table-bound rows. A detached
        /// row, one that has been removed from its table, yields null instead of a value.
        /// </summary>
        protected object GetObject(object row) {
            if (row == null) return null;
            if (ColumnObject != null) {
                if (((DataRowView)row).Row.RowState == DataRowState.Detached) return null;
                return ((DataRowView)row).Row[ColumnObject];
            }
            if (row is ViewRecord)
                return ((ViewRecord)row).GetObject();
            return null;
        }
        protected object GetRow(object obj) { return GridView.GetRow(GetRowHandle(obj)); }
        public DataRow GetDataRow(object obj) {
            if (Table == null || ColumnObject == null) return null;
            return Table.Rows.Find(obj);
        }
        /// <summary>
        /// Linear scan over the grid's data rows, which are the rows left after filtering. The
        /// comparison is by reference, and without ColumnObject the result is always int.MinValue,
        /// so in ViewRecord mode no object can be found, selected or made visible.
        /// </summary>
        protected int GetRowHandle(object obj) {
            if (ColumnObject != null)
                for (int i = 0; i < GridView.DataRowCount; i++)
                    if (((DataRowView)GridView.GetRow(i)).Row[ColumnObject] == obj)
                        return i;
            return int.MinValue;
        }

        /// <summary>
        /// Acts as a two-state toggle: an active filter string or a shown filter row is cleared,
        /// otherwise the filter row is shown and focused so the user can type at once.
        /// </summary>
        protected override void ToggleFilter() {
            if (!StringHelper.IsNullOrWhiteSpace(GridView.ActiveFilterString) || GridView.OptionsView.ShowAutoFilterRow) {
                GridView.ClearColumnsFilter();
                GridView.OptionsView.ShowAutoFilterRow = false;
            } else {
                GridView.OptionsView.ShowAutoFilterRow = true;
                GridView.FocusedRowHandle = DevExpress.XtraGrid.GridControl.AutoFilterRowHandle;
            }
        }

        protected override void OnGettingModeChanged() {
            // Only Single mode turns off multi-select; None and every other mode allow it.
            GridView.OptionsSelection.MultiSelect = !(GettingMode == VspDataControlGettingModeEnum.Single);
        }
        protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs args) {
            // The Get button is shown in every mode except None.
            args.BarSettings[BarItemGet] = BarSetting.SetVisibility(GettingMode != VspDataControlGettingModeEnum.None);
        }

        protected override string GetEditValueItemDisplayText(object obj) {
            if (obj == null) return string.Empty;
            // When no data row matches the object, or no name column is set, the text comes from
            // the base implementation.
            return (ColumnName != null && GetDataRow(obj) is DataRow row) ? (string)row[ColumnName] : base.GetEditValueItemDisplayText(obj);
        }
        internal override object GetFocusedObject() { return GetObject(GridView.GetFocusedRow()); }
        /// <summary>
        /// Returns objects in the grid's selection order, and rows without an object are dropped.
        /// The result is an array and never null.
        /// </summary>
        internal override object[] GetSelectedObjects() {
            return
                    GridView.GetSelectedRows().Select(c => GetObject(GridView.GetRow(c))).Where(c => c != null).ToArray();
        }
        internal virtual T[] GetSelectedObjects<T>() {
            return
                    GridView.GetSelectedRows().Select(c => GetObject(GridView.GetRow(c))).Where(c => c != null).Cast<T>().ToArray();
        }
        /// <summary>
        /// Collects objects from the filtered data rows, not only those scrolled into view, and
        /// skips rows without an object.
        /// </summary>
        public override object[] GetVisibleObjects() {
            List<object> lst = new List<object>();
            object obj = null;
            for (int i = 0; i < GridView.DataRowCount; i++) {
                obj = GetObject(GridView.GetRow(i));
                if (obj != null) lst.Add(obj);
            }
            return lst.ToArray();
        }
        protected T[] GetSelectedRows<T>() { return GridView.GetSelectedRows().Select(c => GridView.GetRow(c)).Where(it => it != null).Cast<T>().ToArray(); }
        protected DataRow[] GetSelectedDataRows() { return GridView.GetSelectedRows().Select(c => GridView.GetDataRow(c)).Where(c => c != null).ToArray(); }
        /// <summary>
        /// An XPO object is first fetched again through this control's Session, because the grid
        /// holds that session's instances and GetRowHandle matches by reference. If either session
        /// is not connected, nothing happens.
        /// </summary>
        protected override void OnMakeVisibleObject(object obj) {
            if (obj == null) return;
            if (obj is IXPSimpleObject xpsimple) {
                if (Session?.IsConnected != true || xpsimple.Session?.IsConnected != true) return;
                else obj = VspDataHelper.GetFromSession<IXPSimpleObject>(xpsimple, (Session)Session);
            }
            int rowHandle = GetRowHandle(obj);
            if (rowHandle != int.MinValue) {
                SetSelected(rowHandle);
                GridView.MakeRowVisible(rowHandle);
            }
        }
        /// <summary>
        /// The HashSet drops duplicate handles and objects that are not found. Because its order is
        /// not guaranteed, the focused row may not belong to the first object passed in. An empty
        /// or null array clears the selection.
        /// </summary>
        internal override void SetSelectedObjects(params object[] selected) {
            if (selected != null && selected.Length > 0) {
                HashSet<int> rows = new HashSet<int>();
                int row;
                foreach (object obj in selected)
                    if ((row = GetRowHandle(obj)) != int.MinValue)
                        rows.Add(row);
                SetSelected(rows.ToArray());
            } else GridView.ClearSelection();
        }
        /// <summary>
        /// BeginSelection and EndSelection batch the changes so the grid reports the new selection
        /// once. The first handle becomes the focused row, and it is set only when it differs so
        /// that no focus change is raised needlessly. An empty array only clears the selection.
        /// </summary>
        protected void SetSelected(params int[] rowHandles) {
            GridView.BeginSelection();
            GridView.ClearSelection();
            if (rowHandles.Length > 0) {
                foreach (int rowhandle in rowHandles) GridView.SelectRow(rowhandle);
                int first = rowHandles.First();
                if (GridView.FocusedRowHandle != first) GridView.FocusedRowHandle = first;
            }
            GridView.EndSelection();
        }

        /// <summary>
        /// Reference scan over the filtered data rows, returning int.MinValue when the row is not
        /// shown.
        /// </summary>
        private int FindRowHandleByDataRow(DataRow row) {
            for (int i = 0; i < GridView.DataRowCount; i++)
                if (GridView.GetDataRow(i) == row)
                    return i;
            return int.MinValue;
        }

        /// <summary>
        /// The grid update starts before the table load so the grid does not refresh while rows are
        /// being added.
        /// </summary>
        protected override void OnBeginUpdate() {
            GridView.BeginDataUpdate();
            if (Table != null) Table.BeginLoadData();
        }
        /// <summary>
        /// AcceptChanges marks every row Unchanged and removes rows marked Deleted before
        /// EndLoadData restores constraints. The grid update ends last, so the grid refreshes once
        /// over the final table.
        /// </summary>
        protected override void OnEndUpdate() {
            if (Table != null) { Table.AcceptChanges(); Table.EndLoadData(); }
            GridView.EndDataUpdate();
        }

        internal override bool IsExistObject(object obj) { return GetRowHandle(obj) != int.MinValue; }

        /// <summary>
        /// Resolves an image through the image column's combo box editor. The key is the row's
        /// image-column value, or GetObjectImageKey when no row matches. For example, key 3 finds
        /// the item whose value is 3, and that item's ImageIndex must fall inside its
        /// ImageCollection. Any miss, including items whose images are not an ImageCollection,
        /// returns null.
        /// </summary>
        public override Image GetObjectImage(object obj) {
            if (obj != null && ColumnImage is DataColumn) {
                GridColumn column = GridView?.Columns[ColumnImage.ColumnName];
                if (column is GridColumn) {
                    RepositoryItemImageComboBox repositoryItem = column.ColumnEdit as RepositoryItemImageComboBox;
                    if (repositoryItem != null) {
                        object imageKey = (GetDataRow(obj) is DataRow row) ? row[ColumnImage] : GetObjectImageKey(obj);
                        if (imageKey != null) {
                            ImageComboBoxItem item = repositoryItem.Items.GetItem(imageKey);
                            if (item is ImageComboBoxItem) {
                                if (item.Images is ImageCollection imagesCol && 0 <= item.ImageIndex && item.ImageIndex < imagesCol.Images.Count) return imagesCol.Images[item.ImageIndex];
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Disposes the designer container before the base control's own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) { components.Dispose(); }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        ///
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Designer-generated code that only sets the control's name inside a layout suspend and
        /// resume.
        /// </summary>
        private void InitializeComponent() {
            this.SuspendLayout();
            // 
            // VspDataControlGridBase
            // 
            this.Name = "VspDataControlGridBase";
            this.ResumeLayout(false);
        }
        #endregion
    }

}
