/*
 * Shows the equipment attached to one node in a grid and lets the user create, attach, open and
 * detach equipment. The constructor builds the table columns and swaps the single New button for a
 * submenu with two items. Each item's Tag carries the string "Create" or "Add", and OnAction reads
 * that string to pick the action. Rows are built from Node.NodeEquips, a dictionary keyed by
 * equipment id that the actions edit in place. Detaching equipment only sets IsRemoved and drops
 * the grid row, so the wrapper stays in the dictionary and can be revived by Add.
 * OnSelectionChanged shows or hides the actions based on ReadOnly, getting mode, user rights and
 * the size of the selection.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms.Forms.Node.NodeEquip
{
    public partial class VspNodeEquipsControl : VspDataControlGrid
    {
        #region Properties

        /// <summary>
        /// Must be set before data is loaded or any action runs, since OnLoadData and every action
        /// read or write Node.NodeEquips.
        /// </summary>
        internal WrapNode Node { get; set; }
        /// <summary>
        /// Submenu items under BarItemNewSub; OnSelectionChanged shows or hides them separately
        /// from the submenu itself.
        /// </summary>
        protected BarButtonItem BarItemNewCreate { get; private set; }
        protected BarButtonItem BarItemNewAdd { get; private set; }

        #endregion

        #region Data controls

        /// <summary>
        /// Kept as fields so FillRow can write values into them and the constructor can format
        /// their grid columns.
        /// </summary>
        DataColumn
            colEquipTypeName,
            colEquipTypeModificationName,
            colSerialNumber,
            colTimeLastChecking,
            colTimeNextChecking;
        #endregion

        #region Constructor

        public VspNodeEquipsControl() : base()
        {
            InitializeComponent();

            BarManager.ForceLinkCreate();

            // New is reached only through the submenu, so the plain New button is hidden for good.
            BarItemNew.Visibility = BarItemVisibility.Never;
            BarItemNewSub.Visibility = BarItemVisibility.Always;

            // The "Create" user object in the Tag is what OnAction compares against to call
            // actionNewCreate; "Add" below does the same for actionNewAdd.
            BarItemNewCreate = new BarButtonItem(BarManager, "Добавить новое оборудование", 0) { Tag = new VspDataControlAction(VspDataControlActionEnum.ItemNew, "Create") };
            BarItemNewCreate.ItemClick += BarMenuItemClick;
            BarItemNewSub.ItemLinks.Add(BarItemNewCreate);

            BarItemNewAdd = new BarButtonItem(BarManager, "Добавить существующее оборудование", 0) { Tag = new VspDataControlAction(VspDataControlActionEnum.ItemNew, "Add") };
            BarItemNewAdd.ItemClick += BarMenuItemClick;
            BarItemNewSub.ItemLinks.Add(BarItemNewAdd);

            // The hidden Object column holds the WrapNodeEquip itself, and UpdateObject and
            // RemoveObject pass that object to Rows.Find.
            ColumnObject = VspDataHelper.AddColumn(Table, "Object", typeof(WrapNodeEquip), false, true);
            ColumnName = VspDataHelper.AddColumn(Table, "Name", "Наименование", typeof(string), false);
			colEquipTypeName = VspDataHelper.AddColumn(Table, "EquipTypeName", "Модель", typeof(string), false);
            colSerialNumber = VspDataHelper.AddColumn(Table, "SerialNumber", "Заводской номер", typeof(string), false);
			colEquipTypeModificationName = VspDataHelper.AddColumn(Table, "EquipTypeModification", "Исполнение", typeof(string), true);
			colTimeLastChecking = VspDataHelper.AddColumn(Table, "TimeLastChecking", "Последняя поверка", typeof(System.DateTime), true);
			colTimeNextChecking = VspDataHelper.AddColumn(Table, "TimeNextChecking", "Следующая поверка", typeof(System.DateTime), true);

            // Binding happens after all columns are added, so the GridView.Columns lookups below
            // find a grid column for each table column.
            InternalGridControl.DataSource = Table;

            GridView.Columns[ColumnObject.ColumnName].Visible = false;

            {
                var column = GridView.Columns[ColumnName.ColumnName];
                column.MinWidth = 150;
                // Name is the default sort, and a minimum width keeps it readable after
                // BestFitColumns.
                column.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
            }

            {
                var column = GridView.Columns[colTimeLastChecking.ColumnName];
                column.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
                // Only the date part of the checking time is shown.
                column.DisplayFormat.FormatString = "dd.MM.yyyy";
            }

            {
                var column = GridView.Columns[colTimeNextChecking.ColumnName];
                column.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
                column.DisplayFormat.FormatString = "dd.MM.yyyy";
            }
        }

        #endregion

        /// <summary>
        /// Rebuilds the table from the node's dictionary. Entries flagged IsRemoved are skipped, so
        /// detached equipment stays hidden until Add revives it.
        /// </summary>
        protected override void OnLoadData()
        {
            Table.Rows.Clear();

            BeginUpdate();

            foreach (var nodeEquip in Node.NodeEquips.Values)
            {
                if (nodeEquip.IsRemoved) continue;
                UpdateObject(nodeEquip);
            }

            EndUpdate();
        }

        /// <summary>
        /// Обновялет объект в таблице.
        /// </summary>
        /// <param name="nodeEquip"></param>
        public void UpdateObject(WrapNodeEquip nodeEquip)
        {
            // Inserts or updates a row. Rows.Find searches the table's primary key for this
            // wrapper: a match is refilled in place, otherwise a new row is added. Calling it
            // twice with the same object therefore never duplicates a row.
            BeginUpdate();

            DataRow row = Table.Rows.Find(nodeEquip);
            if (row != null)
                FillRow(row, nodeEquip);
            else
            {
                row = Table.NewRow();
                FillRow(row, nodeEquip);
                Table.Rows.Add(row);
            }

            EndUpdate();
        }

        /// <summary>
        /// Drops only the grid row; the caller must set IsRemoved, and the dictionary entry is
        /// kept.
        /// </summary>
        public void RemoveObject(WrapNodeEquip nodeEquip)
        {
            BeginUpdate();

            DataRow row = Table.Rows.Find(nodeEquip);
            if (row != null)
                Table.Rows.Remove(row);

            EndUpdate();
        }

        /// <summary>
        /// Заполняет строку данных.
        /// </summary>
        /// <param name="row"></param>
        /// <param name="nodeEquip"></param>
        void FillRow(DataRow row, WrapNodeEquip nodeEquip)
        {
            // Copies every displayed property of the wrapper into its column, plus the wrapper
            // itself into the hidden key column.
            VspDataHelper.SetValue(row, ColumnObject, nodeEquip);

            VspDataHelper.SetValue(row, ColumnName, nodeEquip.Name);
            VspDataHelper.SetValue(row, colEquipTypeName, nodeEquip.EquipTypeName);
            VspDataHelper.SetValue(row, colSerialNumber, nodeEquip.SerialNumber);
            VspDataHelper.SetValue(row, colEquipTypeModificationName, nodeEquip.EquipTypeModificationName);
            VspDataHelper.SetValue(row, colTimeLastChecking, nodeEquip.TimeLastChecking);
            VspDataHelper.SetValue(row, colTimeNextChecking, nodeEquip.TimeNextChecking);
        }

        public override void OnFormLoad()
        {
            // Sizes the columns to their content once the form has loaded.
            GridView.BestFitColumns();
        }

        protected override void OnAction(VspDataControlActionEventArgs e)
        {
            // In read-only mode every action is ignored, even if a bar item is clicked.
            if (ReadOnly) return;

            // The selection is captured once, before any action changes the table; actionOpen and
            // actionRemove work on this array.
            var nodeEquips = GetSelectedObjects().Cast<WrapNodeEquip>().ToArray();

            void actionNewCreate()
            {
                // Throws when the user lacks the NewEquip right, even though OnSelectionChanged
                // already hides the item.
                VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.NewEquip);

                // Only a boxed int id from the dialog counts as success; any other result leaves
                // the node unchanged.
                if (VspFormManager.OpenForm<VspFormEquip>(ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New) is int equipId)
                {
                    var equip = Session.GetObjectByKey<DbEquip>(equipId);
                    if (equip != null)
                    {
                        var nodeEquip = new WrapNodeEquip(equip);
                        // The indexer overwrites any existing entry with the same id, so an older
                        // wrapper for that equipment is replaced.
                        Node.NodeEquips[equipId] = nodeEquip;

                        UpdateObject(nodeEquip);
                        SetSelectedObjects(nodeEquip);
                    }
                }
            }

            void actionNewAdd()
            {
                // SkipEquipIds holds the ids of equipment currently shown. Detached entries are
                // left out, so they can be picked again and revived below. NotAddedSkipNodeId is 0
                // when the node has no Object yet.
                var formParams = new VspFormEquipsV2.FormParams()
                {
					NotAdded = true,
					NotAddedSkipNodeId = Node.Object?.Id ?? 0,
					SkipEquipIds = Node.NodeEquips.Values.Where(it => !it.IsRemoved).Select(it => it.EquipId).ToHashSet(),
				};

				// Multi mode returns an int array; null or empty means nothing was picked.
				var equipIds = VspFormManager.OpenForm<VspFormEquipsV2>(ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, VspDataControlGettingModeEnum.Multi, formParams) as int[];
                if (equipIds != null && equipIds.Length > 0)
                {
                    var nodeEquips = new List<WrapNodeEquip>();

                    // TryGetValue resets this to null on a miss. Example: id 7 is not in the
                    // dictionary and the session returns no DbEquip for it; nodeEquip stays null,
                    // and the check further down skips it.
                    WrapNodeEquip nodeEquip = null;

                    BeginUpdate();

                    foreach (int equipId in equipIds)
                    {
                        // An existing entry is reused, so the same wrapper keeps its identity and
                        // its grid row key.
                        if (Node.NodeEquips.TryGetValue(equipId, out nodeEquip))
                        {
                            if (nodeEquip.IsRemoved)
                                nodeEquip.IsRemoved = false;
                        }
                        else
                        {
                            var equip = Session.GetObjectByKey<DbEquip>(equipId);
                            if (equip != null)
                            {
                                nodeEquip = new WrapNodeEquip(equip);
                                Node.NodeEquips[equipId] = nodeEquip;
                            }
                        }

                        if (nodeEquip != null)
                        {
                            UpdateObject(nodeEquip);
                            nodeEquips.Add(nodeEquip);
                        }
                    }

                    EndUpdate();

                    // Selects every attached item, including revived ones.
                    SetSelectedObjects(nodeEquips.ToArray());
                }
            }

            void actionOpen()
            {
                // Throws without the EditEquip right.
                VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.EditEquip);

                // Opening works only on exactly one selected item; any other count does nothing.
                if (nodeEquips.Length == 1)
                {
                    var equip = Session.GetObjectByKey<DbEquip>(nodeEquips[0].EquipId, true);
                    if (equip != null)
                        VspFormManager.OpenForm<VspFormEquip>(VspFormManager.MainForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, equip);
                }
            }

            void actionRemove()
            {
                // Nothing happens on an empty selection or when the user cancels the confirmation.
                if (nodeEquips.Length > 0 && XtraMessageBox.Show(ParentForm, "Удалить выбранные элементы?", VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    BeginUpdate();

                    foreach (var nodeEquip in nodeEquips)
                    {
                        // The flag is set before the row is removed, so the dictionary entry
                        // survives as detached.
                        nodeEquip.IsRemoved = true;
                        RemoveObject(nodeEquip);
                    }

                    EndUpdate();
                }
            }

            // ItemNew is split by the Tag string; action types not listed here are ignored.
            switch (e.Action.ActionType)
            {
                case VspDataControlActionEnum.ItemNew:
                    {
                        if (Equals(e.Action.UserObject, "Create")) actionNewCreate();
                        else if (Equals(e.Action.UserObject, "Add")) actionNewAdd();
                        break;
                    }
                case VspDataControlActionEnum.ItemOpen:
                    {
                        actionOpen();
                        break;
                    }
                case VspDataControlActionEnum.ItemDelete:
                    {
                        actionRemove();
                        break;
                    }
            }
        }

        /// <summary>
        /// Example: not read-only, two rows selected, user has EditEquip; Open is hidden because it
        /// needs exactly one row, and Delete is shown. Because Add is always visible when editing,
        /// the submenu is shown whenever the control is editable and not in getting mode.
        /// </summary>
        protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);

            bool actionNewCreateVisible = false;
            bool actionNewAddVisible = false;
            bool actionOpenVisible = false;
            bool actionDeleteVisible = false;

            if (!ReadOnly && !e.IsGettingMode)
            {
                actionNewCreateVisible = VspClient.Default.UserRights.Allow(UserRightEnum.NewEquip);
                actionNewAddVisible = true;
                actionOpenVisible = e.SelectedObjects.Length == 1 && VspClient.Default.UserRights.Allow(UserRightEnum.EditEquip);
                actionDeleteVisible = e.SelectedObjects.Length > 0;
            }

            e.BarSettings[BarItemNewCreate] = BarSetting.SetVisibility(actionNewCreateVisible);
            e.BarSettings[BarItemNewAdd] = BarSetting.SetVisibility(actionNewAddVisible);
            // The submenu is visible when at least one of its items is.
            e.BarSettings[BarItemNewSub] = BarSetting.SetVisibility(actionNewCreateVisible || actionNewAddVisible);

            e.BarSettings[BarItemOpen] = BarSetting.SetVisibility(actionOpenVisible);
            e.BarSettings[BarItemDelete] = BarSetting.SetVisibility(actionDeleteVisible);
        }
    }
}
