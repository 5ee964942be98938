/*
 * Shows equipment types from the database in a grid with one row per type. Loading or a filter
 * change rebuilds the whole table from a session query. Data events update, add or remove a single
 * row in place. Every path decides whether a type appears through the same visibility rule
 * (`Need`), and every path builds rows through the same row filler (`FillRow`). Toolbar actions
 * open, create or delete types, and selection changes decide which of those buttons are visible,
 * based on user rights and whether a type is a system type.
 */
using DevExpress.Data;
using DevExpress.XtraBars;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    public class VspControlEquipTypes : VspDataControlGrid
    {
        private DataColumn colCheckingInterval;
        private DataColumn colPurpose;
        private DataColumn colSchemeSystem;
        private DataColumn colIsTemperatureSensor;
        private DataColumn colIsPressureSensor;
        private DataColumn colIsExpenseVolumeSensor;
        private DataColumn colIsExpenseWeightSensor;
        private DataColumn colIsSystem;
        /// <summary>
        /// Loaded in OnLoadData; until then it stays null, and Need treats null as not allowing
        /// debugging types.
        /// </summary>
        private CommonProperties commonProperties;

        private IContainer components = null;

        public VspControlEquipTypes()
        {
            InitializeComponent();

            // The hidden Object column holds the DbEquipType itself; Rows.Find elsewhere passes
            // the entity as the lookup value to locate its row.
            ColumnObject = VspDataHelper.AddColumn(this.Table, "Object", typeof(DbEquipType), false, true);
            ColumnName = VspDataHelper.AddColumn(this.Table, "Name", "Наименование", typeof(string), false, false);
            colPurpose = VspDataHelper.AddColumn(this.Table, "Purpose", "Назначение", typeof(string), true, false);
            colCheckingInterval = VspDataHelper.AddColumn(this.Table, "CheckingInterval", "Межповерочный интервал", typeof(string), false, false);
            colSchemeSystem = VspDataHelper.AddColumn(this.Table, "SchemeSystem", "Системы", typeof(string), true, false);
            colIsTemperatureSensor = VspDataHelper.AddColumn(this.Table, "IsTemperatureSensor", "t", typeof(string), true, false);
            colIsPressureSensor = VspDataHelper.AddColumn(this.Table, "IsPressureSensor", "p", typeof(string), true, false);
            colIsExpenseVolumeSensor = VspDataHelper.AddColumn(this.Table, "IsExpenseVolumeSensor", "Gv", typeof(string), true, false);
            colIsExpenseWeightSensor = VspDataHelper.AddColumn(this.Table, "IsExpenseWeightSensor", "Gm", typeof(string), true, false);
            colIsSystem = VspDataHelper.AddColumn(this.Table, "IsSystem", "Системная", typeof(string), false, false);

            // The table is bound only after all columns exist, so the view's Columns collection
            // can be indexed by these column names just below.
            this.InternalGridControl.DataSource = this.Table;

            this.GridView.Columns[ColumnObject.ColumnName].Visible = false;

            GridColumn col;
            col = this.GridView.Columns[ColumnName.ColumnName];
            col.MinWidth = 150;
            // With Custom sort mode, DevExpress raises CustomColumnSort for this column, so names
            // are ordered by SmartComparer rather than plain string order.
            col.SortMode = ColumnSortMode.Custom;
            col.SortOrder = ColumnSortOrder.Ascending;

            this.GridView.CustomColumnSort += GridView_CustomColumnSort;
        }

        private void GridView_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            // Setting Handled makes the grid use this result; without it the grid would fall back
            // to its default comparison.
            e.Result = SmartComparer.StaticCompare(e.Value1, e.Value2);
            e.Handled = true;
        }

        protected override void OnCreateSession()
        {
            // The session is created once and reused; later calls keep the existing unit of work
            // and its event subscription.
            if (this.Session == null)
            {
                this.Session = VspClient.Default.CreateUnitOfWork(true);
                VspClient.Default.SubscribeToDataEvents(this.Session, this, SubscriberTarget.Workspace);

                // Registers the DbEquipType class info in SubscriptionClasses, next to the
                // data-event subscription made with the same session.
                this.SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbEquipType)));
            }
        }

        protected override void OnLoadData()
        {
            this.OnCreateSession();

            // Must run before UpdateDataTable, because Need reads commonProperties to decide
            // whether debugging types are shown.
            this.commonProperties = CommonProperties.FromDb(this.Session);

            UpdateDataTable();
        }

        protected override void OnUpdateFilter() => this.UpdateDataTable();

        private void UpdateDataTable()
        {
            try
            {
                this.BeginUpdate();
                // Clears the table and refills it, so a filter change drops rows that no longer
                // pass rather than only adding new ones.
                this.Table.Rows.Clear();

                foreach (var it in this.Session.Query<DbEquipType>())
                {
                    if (this.Need(it))
                    {
                        var row = this.Table.NewRow();
                        this.FillRow(row, it);
                        this.Table.Rows.Add(row);
                    }
                }
            }
            finally
            {
                // In finally so the grid leaves update mode even if the query or a row fill
                // throws.
                this.EndUpdate();
            }
        }

        /// <summary>
        /// Decides visibility of a type. A type whose code is not None must be found in
        /// EquipTypeHelper, must not be NotUsing, and, if Debugging, is shown only when common
        /// properties allow debug equipment. For example, a Debugging type with commonProperties
        /// still null returns false. Code None skips these checks and goes straight to the filter.
        /// </summary>
        private bool Need(DbEquipType dbEquipType)
        {
            if (dbEquipType.Code != (int)EquipTypeCodeEnum.None) //Фиктивный тип
            {
                var equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)dbEquipType.Code);
                if (equipType == null)
                    return false;

                if (equipType.State == UsageStateEnum.NotUsing)
                    return false;

                if (equipType.State == UsageStateEnum.Debugging)
                {
                    if (this.commonProperties == null || !this.commonProperties.AllowDebugEquips)
                        return false;
                }
            }

            // No filter means every type that passed the checks above is shown.
            if (this.Filter == null)
            {
                return true;
            }

            return this.Filter.AllowObject(dbEquipType);
        }

        public override void OnFormLoad() => this.GridView.BestFitColumns();

        private void FillRow(DataRow row, DbEquipType equipType)
        {
            string strPurpose = null;
            string systems = null;

            // A code missing from EquipTypeHelper leaves purpose and systems null, and those cells
            // stay empty.
            var equipTypeInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equipType.Code);
            if (equipTypeInfo != null)
            {
                strPurpose = equipTypeInfo.Purpose.GetDescription();
                // Joins the descriptions of every flag set in SchemeSystemType with "; ". Two set
                // flags give "A; B", and no set flags give an empty string.
                systems = string.Join("; ", equipTypeInfo.SchemeSystemType.GetEnumUsedFlagValues().Select((it) => it.GetDescription()));
            }

            VspDataHelper.SetValue(row, ColumnObject, equipType);
            VspDataHelper.SetValue(row, ColumnName, this.GetEquipTypeName(equipType));
            VspDataHelper.SetValue(row, colPurpose, strPurpose);
            VspDataHelper.SetValue(row, colCheckingInterval, equipType.CheckingInterval);
            VspDataHelper.SetValue(row, colSchemeSystem, systems);
            // The four sensor columns show a marker string when the flag is set and stay empty
            // otherwise. IsSystem always writes one of two strings.
            VspDataHelper.SetValue(row, colIsTemperatureSensor, equipType.IsTemperatureSensor ? "да" : null);
            VspDataHelper.SetValue(row, colIsPressureSensor, equipType.IsPressureSensor ? "да" : null);
            VspDataHelper.SetValue(row, colIsExpenseVolumeSensor, equipType.IsExpenseVolumeSensor ? "да" : null);
            VspDataHelper.SetValue(row, colIsExpenseWeightSensor, equipType.IsExpenseWeightSensor ? "да" : null);
            VspDataHelper.SetValue(row, colIsSystem, equipType.IsSystem ? "да" : "нет");
        }

        /// <summary>
        /// Uses an exact type match, so objects of types derived from DbEquipType are ignored here.
        /// </summary>
        protected override void OnUpdateObject(DataEventObjectInfo objectInfo)
        {
            if (objectInfo.Object.GetType() == typeof(DbEquipType))
            {
                var row = this.Table.Rows.Find(objectInfo.Object);

                // Need is re-run on each update, so an edit can move a type into or out of the
                // grid: a passing type is refilled or added, and a failing one has its row
                // removed.
                if (this.Need((DbEquipType)objectInfo.Object))
                {
                    if (row != null)
                    {
                        this.FillRow(row, (DbEquipType)objectInfo.Object);
                    }
                    else
                    {
                        row = this.Table.NewRow();
                        this.FillRow(row, (DbEquipType)objectInfo.Object);
                        this.Table.Rows.Add(row);
                    }
                }
                else
                {
                    if (row != null)
                        this.Table.Rows.Remove(row);
                }
            }
        }

        protected override void OnRemoveObject(DataEventObjectInfo objectInfo)
        {
            if (objectInfo.Object.GetType() == typeof(DbEquipType))
            {
                var row = this.Table.Rows.Find(objectInfo.Object);
                if (row != null)
                    this.Table.Rows.Remove(row);
            }
        }

        protected override void OnAction(VspDataControlActionEventArgs e)
        {
            // Computed before the mode check so ItemGet can tell whether anything is selected.
            var selDbEquipTypes = GetSelectedObjects().Cast<DbEquipType>().ToArray();

            if (this.GettingMode != VspDataControlGettingModeEnum.None)
            {
                // In getting mode, ItemGet with nothing selected is marked handled. Every other
                // action in that mode returns without doing anything here.
                if ((e.Action.ActionType == VspDataControlActionEnum.ItemGet) && (selDbEquipTypes.Length == 0))
                    e.Handled = true;

                return;
            }

            switch (e.Action.ActionType)
            {
                case VspDataControlActionEnum.ItemNew:
                    {
                        // Throws when the user lacks the right, so the create form is not opened.
                        VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.EditEquipTypeProperties);

                        this.OpenFormForCreateObject<VspFormEquipType, DbEquipType>();
                        break;
                    }
                case VspDataControlActionEnum.ItemOpen:
                    {
                        // Open acts only on a single selection; with zero or several selected it
                        // does nothing.
                        if (selDbEquipTypes.Length == 1)
                        {
                            VspFormManager.OpenForm<VspFormEquipType>(VspFormManager.MainForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify,
                                selDbEquipTypes[0]);
                        }

                        break;
                    }
                case VspDataControlActionEnum.ItemDelete:
                    {
                        if (selDbEquipTypes.Length > 0)
                        {
                            // System types can be deleted only when VspGlobal.IsDebug is set. If
                            // any selected type is a system type, the whole delete is skipped
                            // without a message.
                            if (VspGlobal.IsDebug || selDbEquipTypes.All((it) => it.IsSystem == false))
                            {
                                var objectsToDelete = VspFormCommonHelper.GetObjectsToDelete(selDbEquipTypes);

                                // The objects to delete come from
                                // VspFormCommonHelper.GetObjectsToDelete, not the raw selection.
                                // The database delete runs only after the user confirms.
                                VspFormCommonHelper.DeleteObjectsFromDbWithConfirm(this.ParentForm, objectsToDelete, "Удалить выбранные элементы?\r\n\r\nВНИМАНИЕ! Выбранные объекты будут удалены из базы данных безвозвратно!");
                            }
                        }
                        break;
                    }
            }

        }

        protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);

            bool allowNew = false;
            bool allowOpen = false;
            bool allowDelete = false;

            // In getting mode all three buttons stay hidden, because the flags keep their false
            // defaults.
            if (!e.IsGettingMode)
            {
                var selDbEquipTypes = GetSelectedObjects().Cast<DbEquipType>().ToArray();
                allowOpen = (selDbEquipTypes.Length == 1);

                if (VspClient.Default.UserRights.Allow(UserRightEnum.EditEquipTypeProperties))
                {
                    allowNew = true;
                    // Mirrors the system-type rule in OnAction, so the Delete button is shown only
                    // when the delete would actually run.
                    allowDelete = e.SelectedObjects.Length > 0 && (VspGlobal.IsDebug || selDbEquipTypes.All((it) => it.IsSystem == false));
                }
            }

            e.BarSettings[this.BarItemNew] = BarSetting.SetVisibility(allowNew);
            e.BarSettings[this.BarItemOpen] = BarSetting.SetVisibility(allowOpen);
            e.BarSettings[this.BarItemDelete] = BarSetting.SetVisibility(allowDelete);
        }

        protected override string GetEditValueItemDisplayText(object obj)
        {
            if (obj != null && (obj is DbEquipType))
                return this.GetEquipTypeName((DbEquipType)obj);

            return base.GetEditValueItemDisplayText(obj);
        }

        /// <summary>
        /// Prefers the name from FindEquipTypeMaker and appends a debug suffix for Debugging types;
        /// for example, a debugging type named X shows as "X (Отладка)". When no maker is found, it
        /// falls back to the name stored in the database.
        /// </summary>
        private string GetEquipTypeName(DbEquipType dbEquipType)
        {
            string name;
            var equipType = EquipTypeHelper.FindEquipTypeMaker((EquipTypeCodeEnum)dbEquipType.Code);
            if (equipType != null)
            {
                name = equipType.Name;
                if (equipType.State == UsageStateEnum.Debugging)
                    name += " (Отладка)";
            }
            else
            {
                name = dbEquipType.Name;
            }
            return name;
        }

        /// <summary>
        /// Uses the same key lookup as the event handlers, so an object counts as present only if
        /// it currently passes Need and has a row.
        /// </summary>
        internal override bool IsExistObject(object obj) => this.Table.Rows.Find(obj) != null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-style setup. It creates the components container that Dispose releases and sets
        /// DPI-based scaling.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        }
    }
}
