/*
 * Shows event names as a checkbox tree built from EventItems, a dictionary keyed by integer event
 * code, so it must be assigned before data loads. Loading adds a node per code; the node hooks
 * create any parent group node first, so dictionary order does not matter. Checked nodes form the
 * selection, which is a list of int codes. That selection moves between three forms: the tree's
 * check states, an edit value (null, one boxed int, or an object array) and a JSON string produced
 * through BitNumberArray. Clicking a checkbox checks the node's children and parents, then writes
 * the new edit value into the owning editor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Элемент управления с названиями событий
    /// </summary>
    public class EventControl : VspDataControlTree
    {
        /// <summary>
        /// Описания событий
        /// </summary>
        internal Dictionary<int, EventItem> EventItems;
        /// <summary>
        /// Сортировать по кодам, а не по отображаемым названиям
        /// </summary>
        internal bool SortByCode;

        private System.ComponentModel.IContainer components;

        #region Class EventItem

        /// <summary>
        /// Описание события
        /// </summary>
        public class EventItem
        {
            /// <summary>
            /// Код
            /// </summary>
            public int Id { get; set; }

            /// <summary>
            /// Название
            /// </summary>
            public string Name { get; set; }
            
            /// <summary>
            /// Код группы событий
            /// </summary>
            public int? ParentId { get; set; }

            /// <summary>
            /// A null parentId puts the item at the top level; otherwise it names the code of the
            /// group the item sits under.
            /// </summary>
            public EventItem(int id, string name, int? parentId = null)
            {
                Id = id;
                Name = name;
                ParentId = parentId;
            }

            /// <summary>
            /// Equality and the hash use only Id, so two items with the same code but different
            /// names or parents count as equal.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (!(obj is EventItem mce))
                    return false;
                return Id == mce.Id;
            }

            public override int GetHashCode()
            {
                return Id.GetHashCode();
            }
        }

        #endregion
        
        /// <summary>
        /// Конструктор
        /// </summary>
        public EventControl()
        {
            InitializeComponent();

            // Tree contents come only from EventItems, so the new, open and delete commands are
            // hidden and only the checked-items filter is shown.
            BarItemNew.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            BarItemNewSub.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            BarItemOpen.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            BarItemDelete.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            BarItemCheckedFilter.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;

            ColumnName = TreeListControl.Columns.Add();
            ColumnName.Name = "ColumnName";
            ColumnName.Caption = "События";
            ColumnName.Visible = true;
            // Custom sort mode sends ordering through CompareNodeValues, and turning AllowSort off
            // stops the user from changing that order.
            ColumnName.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
            ColumnName.SortOrder = System.Windows.Forms.SortOrder.Ascending;
            ColumnName.OptionsColumn.AllowSort = false;
            ColumnName.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.String;

            TreeListControl.OptionsView.ShowColumns = false;
            TreeListControl.OptionsView.ShowCheckBoxes = true;
            TreeListControl.OptionsView.AutoWidth = true;
            TreeListControl.OptionsMenu.EnableColumnMenu = false;
            TreeListControl.OptionsMenu.EnableFooterMenu = false;

            TreeListControl.OptionsSelection.MultiSelect = true;

            TreeListControl.MultiCheck = true;

            AllowGetNull = true;

            TreeListControl.CompareNodeValues += TreeListControl_CompareNodeValues;
            TreeListControl.BeforeCheckNode += TreeListControl_BeforeCheckNode;

            TreeListControl.StateImageList = null;
            TreeListControl.SelectImageList = null;
        }

        /// <summary>
        /// Disabled nodes refuse the check. Otherwise the check states are set recursively first,
        /// so that GetSelectedObjects reads the updated states before the owner editor's value is
        /// replaced.
        /// </summary>
        private void TreeListControl_BeforeCheckNode(object sender, CheckNodeEventArgs e)
        {
            if (!TreeListControl.GetEnableNode(e.Node))
            {
                e.CanCheck = false;
                return;
            }

            BeginUpdate();
            TreeListControl.SetCheckStateWithRecursion(e);
            EndUpdate();

            RaiseDataChanged();

            var edit = GetOwnerEdit();
            if (edit != null)
            {
                edit.EditValue = ObjectsToObject(GetSelectedObjects());
                edit.Refresh();
            }
        }

        private void TreeListControl_CompareNodeValues(object sender, CompareNodeValuesEventArgs e)
        {
            // Nodes with children sort first because false sorts before true. For example, a group
            // and a leaf give false.CompareTo(true) = -1, so the group comes first.
            e.Result = (e.Node1.Nodes.Count == 0).CompareTo(e.Node2.Nodes.Count == 0);
            if (e.Result == 0)
            {
                if (SortByCode)
                {
                    // Codes are compared only when both tags are ints; otherwise this falls
                    // through to comparing the displayed text.
                    if (e.Node1.Tag is int code1 && e.Node2.Tag is int code2)
                    {
                        e.Result = code1.CompareTo(code2);
                        return;
                    }
                    
                }
                e.Result = SmartComparer.StaticCompare(e.NodeValue1, e.NodeValue2);
            }
        }

        /// <summary>
        /// Runs once, because IsDataLoaded stops a second load. Every key is passed on, and each
        /// parent group is created on demand by the node hooks below.
        /// </summary>
        protected override void OnLoadData()
        {
            if (IsDataLoaded)
            {
                return;
            }

            BeginUpdate();

            foreach (var id in EventItems.Keys)
            {
                UpdateObjectNode(id, null);
            }

            TreeListControl.ExpandAll();
            
            EndUpdate();
        }

        protected override void OnFillObjectNodeSettings(ObjectNodeSettings settings, object obj, TreeListNode node, TreeListNode parentNode)
        {
            if (obj is int objId)
            {
                if (EventItems.TryGetValue(objId, out EventItem eventItem))
                {
                    settings.Name = eventItem.Name;
                    if (eventItem.ParentId != null)
                    {
                        // Ensures the group node exists before its child is added, and recurses
                        // upward through nested groups.
                        parentNode = UpdateObjectNode(eventItem.ParentId.Value, null);
                    }
                }
            }
        }

        protected override void OnUpdateObjectNode(Type objType, object obj, ref TreeListNode parentNode)
        {
            if (obj is int objId && EventItems.TryGetValue(objId, out EventItem eventItem))
            {
                if (eventItem.ParentId != null)
                {
                    // Reuses an existing group node by code and builds it only if it is missing.
                    // If the code is not in EventItems, parentNode is left as the caller passed
                    // it.
                    parentNode = TreeListControl.ObjectNodes[eventItem.ParentId.Value];
                    if (parentNode == null)
                        parentNode = UpdateObjectNode(eventItem.ParentId.Value, null);
                }
            }
        }

        /// <summary>
        /// Only fully Checked int nodes count, so partly checked groups are left out while fully
        /// checked groups add their own code.
        /// </summary>
        internal override object[] GetSelectedObjects()
        {
            var nodes = TreeListControl.ObjectNodes.GetObjectsByType<int>();
            if (nodes != null)
            {
                return nodes
                    .Where(it => it.Value.CheckState == System.Windows.Forms.CheckState.Checked)
                    .Select(it => (object)it.Key)
                    .ToArray();
            }

            return new object[] { };
        }

        internal override void SetSelectedObjects(params object[] selected)
        {
            TreeListControl.BeginUpdate();
            try
            {
                // Non-int entries are dropped and duplicates merge in the set.
                var values = selected.OfType<int>().ToHashSet();
                var nodes = TreeListControl.ObjectNodes.GetObjectsByType<int>();
                if(nodes != null)
                {
                    foreach (var it in nodes)
                    {
                        System.Windows.Forms.CheckState state = System.Windows.Forms.CheckState.Unchecked;
                        if (values.Contains(it.Key))
                            state = System.Windows.Forms.CheckState.Checked;

                        // A node's state changes only when it differs from the target. Unchecked
                        // or indeterminate nodes become checked if their code is in the set, and
                        // checked nodes become unchecked if it is not. Recursion may change nodes
                        // that the loop visits later, so each node's state is read at the moment
                        // the loop reaches it.
                        switch (it.Value.CheckState)
                        {
                            case System.Windows.Forms.CheckState.Unchecked:
                            case System.Windows.Forms.CheckState.Indeterminate:
                                if (state == System.Windows.Forms.CheckState.Checked)
                                    TreeListControl.SetCheckStateWithRecursion(it.Value, state, state);
                                break;
                            case System.Windows.Forms.CheckState.Checked:
                                if (state == System.Windows.Forms.CheckState.Unchecked)
                                    TreeListControl.SetCheckStateWithRecursion(it.Value, state, state);
                                break;
                        }
                    }
                }
            }
            finally
            {
                // EndUpdate runs in finally so an exception cannot leave the tree's updates
                // suspended.
                TreeListControl.EndUpdate();
            }
        }

        /// <summary>
        /// Получить код выбранных событий в строковом виде
        /// </summary>
        internal string GetSelected()
        {
            // Turns the checked codes into an edit value and then into a JSON string.
            return GetSelected(ObjectsToObject(GetSelectedObjects()));
        }

        /// <summary>
        /// Установить выбранные события по коду
        /// </summary>
        internal void SetSelected(string selected)
        {
            // Reverses GetSelected: the JSON string becomes an edit value, then an object array,
            // which is applied to the check states.
            SetSelectedObjects(ObjectToObjects(GetEditValue(selected)));
        }

        /// <summary>
        /// Example: the edit value object[]{3, 7} gives nums [3, 7], sets bits 3 and 7, and returns
        /// their JSON. An empty selection returns null rather than empty JSON.
        /// </summary>
        internal static string GetSelected(object editValue)
        {
            var nums = GetSelectedNumbers(editValue);
            if (nums.Count > 0)
            {
                var bits = new BitNumberArray();
                foreach (var num in nums)
                {
                    bits[num] = true;
                }
                return bits.ToJson();
            }
            return null;
        }

        internal static object GetEditValue(string selected)
        {
            // A null, empty or whitespace string yields a null edit value with no parsing.
            if (!selected.IsNullOrWhiteSpace())
            {
                return GetEditValue(BitNumberArray.FromJson(selected).GetNumbers());
            }
            return null;
        }

        /// <summary>
        /// Accepts the two shapes produced by GetEditValue(int[]). Any other value, including null,
        /// gives an empty list.
        /// </summary>
        internal static List<int> GetSelectedNumbers(object editValue)
        {
            var nums = new List<int>();
            if (editValue is object[] arr)
            {
                nums.AddRange(arr.OfType<int>());
            }
            else if (editValue is int num)
            {
                nums.Add(num);
            }
            return nums;
        }

        internal static object GetEditValue(int[] numbers)
        {
            // Example: [] gives null, [5] gives boxed 5, and [2, 9] gives object[]{2, 9}.
            switch (numbers.Length)
            {
                case 0:
                    return null;
                case 1:
                    return numbers[0];
                default:
                    return numbers.Cast<object>().ToArray();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components is disposed only when it is not null.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // EventControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            LookAndFeel.UseDefaultLookAndFeel = false;
            LookAndFeel.UseWindowsXPTheme = true;
            Name = "EventControl";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
