/*
 * Lists the user groups from a data session in a grid and keeps its rows in step with data events,
 * with every row keyed by the group object itself. Rows are created or refreshed through
 * UpdateUserGroup and FillRow on load and on each update event, and removed on remove events. In
 * the normal mode the grid's own selection drives the New, Open and Delete actions. In getting
 * mode a checkbox column appears, the checked rows become the selection, and each change is pushed
 * into the owner editor's value. Groups with a non-zero Code count as system groups and cannot be
 * deleted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Представляет визуальный элемент, содержащий групповые политики и которому можно назначить источник данных.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Maintainability", "CA1506: Avoid excessive class coupling", Justification = "Designer code")]
    public class VspDataControlUserGroupsGrid : VspDataControlGrid
    {
        #region Internal Properties

        /// <summary>
        /// When false, the group with Code 1 gets no row at all, whether on load or on update
        /// events, so it has to be set before OnLoadData runs to affect the first fill.
        /// </summary>
        internal bool AllowAdmin { get; set; }

        #endregion Internal Properties

        #region Public Constructors

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="VspDataControlUserGroupsGrid"/>.
        /// </summary>
        public VspDataControlUserGroupsGrid()
        {
            InitializeComponent();

            // The hidden Object column holds the DbUserGroup itself, and Rows.Find elsewhere looks
            // rows up by this object, which works only while the table's primary key is this
            // column.
            ColumnObject = VspDataHelper.AddColumn(Table, "Object", typeof(DbUserGroup), false, true);
            colEnable = VspDataHelper.AddColumn(Table, "Enable", "Выбрано", typeof(bool), false, false);
            // Default false so new rows start unchecked, because GetSelectedObjects reads this
            // column as a non-nullable bool and a DBNull there would throw.
            colEnable.DefaultValue = false;
            ColumnName = VspDataHelper.AddColumn(Table, "Name", "Наименование", typeof(string), false, false);
            // Holds display text ("да"/"нет") from FillRow rather than a flag.
            colIsSystem = VspDataHelper.AddColumn(Table, "IsSystem", "Системная", typeof(string), false, false);

            // Binding after the columns are added lets the grid build its columns from them, and
            // the Columns.Find calls below depend on that.
            InternalGridControl.DataSource = Table;

            GridView.OptionsBehavior.Editable = true;
            GridView.OptionsBehavior.ReadOnly = false;

            GridView.Columns.Find(ColumnObject).Visible = false;

            GridColumn gc;

            gc = GridView.Columns.Find(colEnable);
            gc.Width = 15;
            gc.OptionsColumn.AllowSize = false;
            gc.OptionsColumn.ShowCaption = false;
            gc.OptionsColumn.AllowEdit = true;
            // Hidden in normal mode; OnGettingModeChanged shows it only while a getting mode is
            // active.
            gc.Visible = false;
            var editCh = new RepositoryItemCheckEdit();
            // Changing can veto a toggle for the Code 1 group, and Changed commits an accepted
            // toggle and updates the owner editor.
            editCh.EditValueChanged += CheckEdit_EditValueChanged;
            editCh.EditValueChanging += CheckEdit_EditValueChanging;
            gc.ColumnEdit = editCh;

            gc = GridView.Columns.Find(ColumnName);
            gc.MinWidth = 150;
            gc.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
            gc.OptionsColumn.AllowEdit = false;

            gc = GridView.Columns.Find(colIsSystem);
            gc.OptionsColumn.AllowEdit = false;
        }

        #endregion Public Constructors

        #region Private Methods

        /// <summary>
        /// Uses the focused row, which is the row whose checkbox is being edited, and cancels the
        /// change for the group with Code 1 so its tick stays as SetSelectedObjects or the default
        /// left it.
        /// </summary>
        private void CheckEdit_EditValueChanging(object sender, ChangingEventArgs e)
        {
            if (GridView.FocusedRowObject is DataRowView row && row.Row.Field<DbUserGroup>(ColumnObject).Code == 1)
            {
                e.Cancel = true;
            }
        }

        private void CheckEdit_EditValueChanged(object sender, EventArgs e)
        {
            // PostEditor writes the editor value into the cell and UpdateCurrentRow commits it to
            // the DataRow, so GetSelectedObjects, which reads the table, already sees the new
            // tick; if posting fails nothing else runs.
            if (GridView.PostEditor())
            {
                GridView.UpdateCurrentRow();

                var edit = GetOwnerEdit();
                if (edit != null)
                {
                    edit.EditValue = ObjectsToObject(GetSelectedObjects());
                    edit.Refresh();
                }
            }
        }

        /// <summary>
        /// Raises the control's data-changed notification, then rebuilds the owner editor's value
        /// from the checked rows the same way the checkbox handler does.
        /// </summary>
        private void GridView_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            RaiseDataChanged();

            var edit = GetOwnerEdit();
            if (edit != null)
            {
                edit.EditValue = ObjectsToObject(GetSelectedObjects());
                edit.Refresh();
            }
        }

        #endregion Private Methods

        #region Protected Methods

        /// <summary>
        /// Creates the unit of work only once; later loads reuse the same session.
        /// </summary>
        protected override void OnCreateSession()
        {
            if (Session == null)
            {
                Session = VspClient.Default.CreateUnitOfWork(true);
            }
        }

        protected override void OnLoadData()
        {
            OnCreateSession();

            #region Data

            // BeginUpdate/EndUpdate batch the row inserts so the grid refreshes once instead of
            // once per group.
            BeginUpdate();

            foreach (var dbUserGroup in Session.Query<DbUserGroup>())
            {
                UpdateUserGroup(dbUserGroup);
            }

            EndUpdate();

            #endregion Data

            #region Data Subscriptions

            // Subscribing after the initial fill routes later changes to OnUpdateObject and
            // OnRemoveObject; DbUserGroupProperty is registered too, but those handlers act only
            // on DbUserGroup objects.
            VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Scada);

            SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbUserGroup)));
            SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbUserGroupProperty)));

            #endregion Data Subscriptions
        }

        /// <summary>
        /// Upserts one group: if a row keyed by this object exists it is refilled in place,
        /// otherwise a new row is filled and added, so repeated update events never create
        /// duplicates.
        /// </summary>
        private void UpdateUserGroup(DbUserGroup dbUserGroup)
        {
            if ((dbUserGroup.Code == 1) && (AllowAdmin == false))
                return;

            var dataRow = Table.Rows.Find(dbUserGroup);
            if (dataRow != null)
            {
                FillRow(dataRow, dbUserGroup);
                return;
            }
            dataRow = Table.NewRow();
            FillRow(dataRow, dbUserGroup);
            Table.Rows.Add(dataRow);
        }

        public override void OnFormLoad() { GridView.BestFitColumns(); }

        /// <summary>
        /// Example: Code 0 gives "нет", while Code 1 or 2 gives "да" in the IsSystem column.
        /// </summary>
        private void FillRow(DataRow row, DbUserGroup userGroup)
        {
            VspDataHelper.SetValue(row, ColumnObject, userGroup);
            VspDataHelper.SetValue(row, ColumnName, userGroup.Name);
            VspDataHelper.SetValue(row, colIsSystem, userGroup.Code != 0 ? "да" : "нет");
        }

        protected override void OnUpdateObject(DataEventObjectInfo objectInfo)
        {
            if (objectInfo.Object is DbUserGroup userGroup)
            {
                UpdateUserGroup(userGroup);
            }
        }

        /// <summary>
        /// Removes the row for a deleted group; events for groups with no row, such as the hidden
        /// Code 1 group, are ignored.
        /// </summary>
        protected override void OnRemoveObject(DataEventObjectInfo objectInfo)
        {
            if (objectInfo.Object is DbUserGroup userGroup)
            {
                var dataRow = Table.Rows.Find(userGroup);
                if (dataRow != null)
                {
                    Table.Rows.Remove(dataRow);
                }
            }
        }

        protected override void OnAction(VspDataControlActionEventArgs e)
        {
            // No toolbar actions run in getting mode, where the grid only picks groups.
            if (GettingMode != VspDataControlGettingModeEnum.None)
                return;

            switch (e.Action.ActionType)
            {
                case VspDataControlActionEnum.ItemNew: OpenFormForCreateObject<VspFormUserGroup, DbUserGroup>(); break;
                case VspDataControlActionEnum.ItemOpen:
                    var open = GetSelectedObjects().Cast<DbUserGroup>().ToArray();
                    if (open.Length == 1)
                        VspFormManager.OpenForm<VspFormUserGroup>(ParentForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, open[0]);
                    break;
                case VspDataControlActionEnum.ItemDelete:
                    var delete = GetSelectedObjects().Cast<DbUserGroup>().ToArray();
                    // Re-checks the same rule as the Delete button visibility, so a selection
                    // containing any group with non-zero Code is refused with a warning and
                    // nothing is deleted.
                    if (delete.Any(it => it.Code != 0))
                    {
                        XtraMessageBox.Show(this, "Системную группу пользователей удалить нельзя.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    VspFormCommonHelper.DeleteObjectsFromDbWithConfirm(ParentForm, delete, "Удалить выбранные элементы?\r\n\r\nВНИМАНИЕ! Выбранные объекты будут удалены из базы данных безвозвратно!");
                    break;
            }
        }

        /// <summary>
        /// Example: outside getting mode, two selected groups with Code 0 hide Open (needs exactly
        /// one) but show Delete; if either had Code 2, Delete would be hidden too.
        /// </summary>
        protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);

            bool visNew = false;
            bool visOpen = false;
            bool visDel = false;

            if (!e.IsGettingMode)
            {
                visNew = true;

                var selected = e.SelectedObjects.Cast<DbUserGroup>().ToArray();
                visOpen = selected.Length == 1;
                visDel = selected.Length != 0 && !selected.Any(it => it.Code != 0);
            }

            e.BarSettings[BarItemNew] = BarSetting.SetVisibility(visNew);
            e.BarSettings[BarItemOpen] = BarSetting.SetVisibility(visOpen);
            e.BarSettings[BarItemDelete] = BarSetting.SetVisibility(visDel);
        }

        protected override string GetEditValueItemDisplayText(object obj)
        {
            if (obj is DbUserGroup userGroup)
                return userGroup.Name;
            return base.GetEditValueItemDisplayText(obj);
        }

        #endregion Protected Methods

        #region Internal Methods

        /// <summary>
        /// In getting mode the selection is the checked rows, not the focused ones; for example,
        /// rows A, B and C with only B ticked return just B's group object.
        /// </summary>
        internal override object[] GetSelectedObjects()
        {
            if (GettingMode == VspDataControlGettingModeEnum.None)
                return base.GetSelectedObjects();
            return Table
                .Rows
                .Cast<DataRow>()
                .Where(it => it.Field<bool>(colEnable))
                .Select(it => it.Field<object>(ColumnObject))
                .ToArray();
        }

        /// <summary>
        /// In getting mode each row's tick is set from membership in the given objects, so rows not
        /// listed are cleared; for rows A, B and C and input A, C, only A and C end up checked. The
        /// HashSet gives constant-time lookups per row.
        /// </summary>
        internal override void SetSelectedObjects(params object[] selected)
        {
            if (GettingMode == VspDataControlGettingModeEnum.None)
            {
                base.SetSelectedObjects(selected);
                return;
            }

            BeginUpdate();
            var temp = selected.ToHashSet();
            Table
                .Rows
                .Cast<DataRow>()
                .ForEach(it =>
                {
                    it.SetField(colEnable, temp.Contains(it.Field<object>(ColumnObject)));
                });
            EndUpdate();
        }

        #endregion Internal Methods

        #region Protected Methods

        protected override void OnGettingModeChanged()
        {
            base.OnGettingModeChanged();

            // Ties checkbox visibility to the mode, matching how GetSelectedObjects and
            // SetSelectedObjects switch behaviour.
            GridView.Columns[colEnable.ColumnName].Visible = GettingMode != VspDataControlGettingModeEnum.None;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Protected Methods

        #region Private Fields

        private System.Data.DataColumn colEnable;
        private System.Data.DataColumn colIsSystem;
        private IContainer components;
        private ImageCollection imageCollection;

        #endregion Private Fields

        #region Component Designer generated code

        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(VspDataControlUserGroupsGrid));
            imageCollection = new ImageCollection(components);
            ((ISupportInitialize)imageCollection).BeginInit();
            SuspendLayout();
            //
            // vspPrintHelper1
            //
            vspPrintHelper1.ExportFileName = "Пользователи";
            //
            // imageCollection
            //
            imageCollection.ImageStream = (ImageCollectionStreamer)resources.GetObject("imageCollection.ImageStream");
            imageCollection.Images.SetKeyName(0, "EquipStatus_Error.png");
            imageCollection.Images.SetKeyName(1, "EquipStatus_Ok.png");
            //
            // VspDataControlUserGroupsGrid
            //
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ExportFileName = "Пользователи";
            LookAndFeel.UseDefaultLookAndFeel = false;
            LookAndFeel.UseWindowsXPTheme = true;
            Name = "VspDataControlUserGroupsGrid";
            ((ISupportInitialize)imageCollection).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion Component Designer generated code
    }
}
