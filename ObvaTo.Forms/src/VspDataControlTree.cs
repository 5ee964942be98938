/*
 * Presents data objects as nodes of a VspTreeList inside a user control, with a toolbar and popup
 * menu whose items carry VspDataControlAction tags and all funnel into BarMenuItemClick. Derived
 * classes fill the tree by calling UpdateObjectNode and RemoveObjectNode, choosing the parent
 * node, column values and images through the OnUpdateObjectNode and OnFillObjectNodeSettings
 * hooks. Each node's Tag holds its data object, and the focus, selection and check-box queries
 * turn visible tagged nodes back into objects. Bulk changes are bracketed by OnBeginUpdate and
 * OnEndUpdate, which suspend tree loading and deletion and restore the scroll position afterwards.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using ObvaTo.Forms.GroupOperations.Shared;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Data;
using DevExpress.Utils;

namespace ObvaTo.Forms
{
    public class VspDataControlTree : VspDataControl
    {
        /// <summary>
        /// Top row index saved by OnBeginUpdate and written back by OnEndUpdate, so a reload does
        /// not scroll the tree away from where the user was.
        /// </summary>
        private int TopVisibleNodeIndex;

        #region Свойства

        public VspTreeList TreeListControl { get { return treeListControl; } }

        /// <summary>
        /// Панель задач
        /// </summary>
        protected DevExpress.XtraBars.BarManager BarManager { get { return barManager; } }
        /// <summary>
        /// Панель инструментов
        /// </summary>
        protected DevExpress.XtraBars.Bar MenuBar { get { return bar1; } }
        protected DevExpress.XtraBars.PopupMenu MenuPopup { get { return popupMenu; } }
        protected DevExpress.Utils.ImageCollection ImagesMenu { get { return imagesMenu; } }
        protected DevExpress.XtraBars.BarButtonItem BarGet { get { return butGet; } }
        protected DevExpress.XtraBars.BarButtonItem BarItemNew { get { return butNew; } }
        protected DevExpress.XtraBars.BarSubItem BarItemNewSub { get { return butNewSub; } }
        protected DevExpress.XtraBars.BarButtonItem BarItemOpen { get { return butOpen; } }
        protected DevExpress.XtraBars.BarButtonItem BarItemDelete { get { return butDelete; } }
        protected DevExpress.XtraBars.BarButtonItem BarItemFilter { get { return butFilter; } }
        protected DevExpress.XtraBars.BarSubItem BarItemCheckedFilter { get { return butCheckedFilter; } }

        /// <summary>
        /// ImageList для колонки с именем объекта
        /// </summary>
        [Category("Appearance"), TypeConverter(typeof(ImageCollectionImagesConverter))]
        [RefreshProperties(RefreshProperties.Repaint)]
        public object ImagesTree
        {
            // Node StateImageIndex values, taken from ObjectNodeSettings.ImageIndex, index into
            // this list, and GetObjectImage reads from it only when it is an ImageCollection.
            get { return treeListControl.StateImageList; }
            set { treeListControl.StateImageList = value; }
        }
        [Category("Appearance"), TypeConverter(typeof(ImageCollectionImagesConverter))]
        [RefreshProperties(RefreshProperties.Repaint)]
        public object SecondImagesTree
        {
            // UpdateObjectNodeBase sets both ImageIndex and SelectImageIndex of each node to
            // SecondImageIndex, and both index into this list.
            get { return treeListControl.SelectImageList; }
            set { treeListControl.SelectImageList = value; }
        }

        /// <summary>
        /// Колонка, являющаяся основной
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DevExpress.XtraTreeList.Columns.TreeListColumn ColumnName
        {
            get
            {
                // Yields null while treeListControl is null, and the setter then discards the
                // value.
                return treeListControl?.ColumnName;
            }
            protected set
            {
                if (treeListControl != null)
                {
                    treeListControl.ColumnName = value;
                }
            }
        }

        /// <summary>
        /// Убирать пустые узлы
        /// </summary>
        protected bool RemoveEmptyNodes { get; set; }
        #endregion

        #region Инициализация

        public VspDataControlTree()
        {
            InitializeComponent();

            // Captions and Tags are reassigned after InitializeComponent, and the Tag on each item
            // is the action value carried into BarMenuItemClick.
            butGet.Caption = BarItemCaptionGet;
            butGet.Tag = VspDataControlAction.ActionItemGet;
            butGet.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
            butNew.Caption = BarItemCaptionNew;
            butNew.Tag = VspDataControlAction.ActionItemNew;
            butNewSub.Caption = BarItemCaptionNew;
            butNewSub.Tag = VspDataControlAction.ActionItemNew;
            butOpen.Caption = BarItemCaptionOpen;
            butOpen.Tag = VspDataControlAction.ActionItemOpen;
            butDelete.Caption = BarItemCaptionDelete;
            butDelete.Tag = VspDataControlAction.ActionItemDelete;
            butFilter.Caption = BarItemCaptionFilter;
            butFilter.Tag = VspDataControlAction.ActionFilter;

            // The three check items share GroupIndex 1, so only one is checked at a time, and
            // "None" starts checked so the tree begins unfiltered by check state.
            butNone.Checked = true;
            butNone.Tag = new VspDataControlAction(VspDataControlActionEnum.CheckedFilter, CheckedFilterEnum.None);
            butChecked.Tag = new VspDataControlAction(VspDataControlActionEnum.CheckedFilter, CheckedFilterEnum.Checked);
            butUncheched.Tag = new VspDataControlAction(VspDataControlActionEnum.CheckedFilter, CheckedFilterEnum.Unchecked);
            butCheckedFilter.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;


            LookAndFeelComponents.Add(barManager);
        }

        protected override void OnAfterLoadData()
        {
            treeListControl.OnAfterLoadData();
            // Configuration is loaded into the tree only when the hosting form implements
            // IVspForm.
            if (ParentForm is IVspForm vspForm) { vspForm.Engine.LoadConfiguratonElement(treeListControl); }
            // Если нет выбранных объектов, то
            // выбранным объектом делаем текущий объект
            if (!TreeListControl.OptionsView.ShowCheckBoxes)
            {
                var focused = GetFocusedObject();
                if (focused != null)
                {
                    var selected = GetSelectedObjects();
                    // A null result from GetSelectedObjects leaves the selection untouched, and
                    // only an empty array triggers the fallback.
                    if (selected != null && selected.Length == 0) { SetSelectedObjects(focused); }
                }
            }
        }

        public override void ForceFocusedRow()
        {
            // Without a focused node nothing is scrolled.
            if (TreeListControl.FocusedNode != null)
            {
                TreeListControl.MakeNodeVisible(TreeListControl.FocusedNode);
            }
        }
        #endregion

        #region Обработчики событий
        private void treeListControl_ColumnFilterChanged(object sender, EventArgs e)
        {
            // Shows image 5 of imagesMenu (the filter-clear image) when a non-blank filter is both
            // set and enabled, and image 4 (the filter image) otherwise, so a disabled filter
            // looks like no filter.
            butFilter.ImageIndex = !StringHelper.IsNullOrWhiteSpace(treeListControl.ActiveFilterString) && treeListControl.ActiveFilterEnabled ? 5 : 4;
        }

        protected override void ToggleFilter()
        {
            // Acts as a toggle: any non-blank filter string or a visible auto-filter row counts as
            // "on", and "on" is switched off by clearing all column filters and hiding the row. A
            // whitespace-only filter string counts as off.
            if (!StringHelper.IsNullOrWhiteSpace(treeListControl.ActiveFilterString) || treeListControl.OptionsView.ShowAutoFilterRow )
            {
                treeListControl.ClearColumnsFilter();
                treeListControl.OptionsView.ShowAutoFilterRow = false;
                if (treeListControl.FocusedNode != null)
                { treeListControl.MakeNodeVisible(treeListControl.FocusedNode); }
            }
            else
            {
                treeListControl.OptionsView.ShowAutoFilterRow = true;
                // Focusing the auto-filter row lets the user type a filter straight away.
                treeListControl.FocusedNode = treeListControl.Nodes.AutoFilterNode;
            }
        }

        protected override void RaiseCheckedFilter(CheckedFilterEnum checkedFilter)
        {
            // The value is None, Checked or Unchecked, as carried by the tags of the three check
            // items.
            treeListControl.CheckedFilter = checkedFilter;
            // After the filter changes, the focused node is scrolled back into view if one
            // remains.
            if (treeListControl.FocusedNode != null) { treeListControl.MakeNodeVisible(treeListControl.FocusedNode); }
        }

        /// <summary>
        /// Must be paired with OnEndUpdate, which ends the same two modes in reverse order. The top
        /// row index is read before loading starts, because loading and deleting nodes can move it.
        /// </summary>
        protected override void OnBeginUpdate()
        {
            TreeListControl.AllowCloseEditor = false;
            TopVisibleNodeIndex = treeListControl.TopVisibleNodeIndex;
            treeListControl.BeginUnboundLoad();
            treeListControl.BeginDelete();
        }
        protected override void OnEndUpdate()
        {
            treeListControl.EndDelete();
            treeListControl.EndUnboundLoad();
            if (treeListControl.TopVisibleNodeIndex != TopVisibleNodeIndex)
            {
                // Example: with row 12 at the top before the update and row 0 after it, row 12 is
                // put back at the top, and the setter is skipped when nothing moved.
                treeListControl.TopVisibleNodeIndex = TopVisibleNodeIndex;
            }
            // Re-enables closing the cell editor, which was blocked for the whole update.
            TreeListControl.AllowCloseEditor = true;
        }

        protected DevExpress.XtraTreeList.Nodes.TreeListNode UpdateObjectNode(object obj, object exData = null)
        {
            // Returns null for a null object and otherwise the created or updated node.
            if (obj == null) { return null; }
            var node = TreeListControl.ObjectNodes[obj];
            // Stays null, meaning the root level, unless the hook assigns a parent, so an object
            // whose hook sets nothing is placed at or moved to the root.
            DevExpress.XtraTreeList.Nodes.TreeListNode parentNode = null;
            Type objType = obj.GetType();
            OnUpdateObjectNode(objType, obj, ref parentNode, exData);
            return UpdateObjectNodeBase(obj, node, parentNode, exData);
        }

        /// <summary>
        /// The exData overload forwards to the three-argument one and drops exData. A subclass
        /// overrides either, and overriding this one stops the other from running unless base is
        /// called.
        /// </summary>
        protected virtual void OnUpdateObjectNode(Type objType, object obj, ref DevExpress.XtraTreeList.Nodes.TreeListNode parentNode, object exData) => OnUpdateObjectNode(objType, obj, ref parentNode);
        protected virtual void OnUpdateObjectNode(Type objType, object obj, ref DevExpress.XtraTreeList.Nodes.TreeListNode parentNode) { }

        protected DevExpress.XtraTreeList.Nodes.TreeListNode UpdateObjectNodeBase(object obj, DevExpress.XtraTreeList.Nodes.TreeListNode node, DevExpress.XtraTreeList.Nodes.TreeListNode parentNode, object exData)
        {
            ObjectNodeSettings nodeSettings = new ObjectNodeSettings(this);
            // Settings start from the node's current expanded state, so a refresh keeps it unless
            // the hook changes it.
            if (node != null) { nodeSettings.Expanded = node.Expanded; }
            OnFillObjectNodeSettings(nodeSettings, obj, node, parentNode, exData);

            bool wasCreated;
            if (node == null)
            {
                // ColumnValues is matched to columns by position, and the update loop below reads
                // it by column index, so it needs an entry for every column.
                node = TreeListControl.ObjectNodes.Add(obj, parentNode, nodeSettings.ColumnValues);
                // Check-state bookkeeping for the parent runs only while check boxes are shown.
                if (TreeListControl.OptionsView.ShowCheckBoxes)
                { TreeListControl.UpdateCheckStateForParents(parentNode); }
                wasCreated = true;
            }
            else
            {
                // A reference comparison, so a hook returning a different parent moves the
                // existing node instead of creating a new one.
                if (node.ParentNode != parentNode)
                {
                    // произошла смена родительского узла
                    var oldParentNode = node.ParentNode;
                    TreeListControl.MoveNode(node, parentNode);
                    // Moving can leave the old parent without children, so that chain is pruned
                    // and RemoveEmptyNode returns the first surviving ancestor, or null if none
                    // survives.
                    var removedNode = RemoveEmptyNode(oldParentNode);
                    if (TreeListControl.OptionsView.ShowCheckBoxes && removedNode != null)
                    { TreeListControl.UpdateCheckStateForParents(removedNode); }
                    if (TreeListControl.OptionsView.ShowCheckBoxes)
                    { TreeListControl.UpdateCheckStateForParents(parentNode); }
                }
                // Only cells whose value differs by object.Equals are written, so boxed values
                // compare by value and unchanged cells cause no SetValue.
                for (int i = 0; i < treeListControl.Columns.Count; i++)
                {
                    if (!Equals(node.GetValue(treeListControl.Columns[i]), nodeSettings.ColumnValues[i]))
                    {
                        node.SetValue(treeListControl.Columns[i], nodeSettings.ColumnValues[i]);
                    }
                }
                wasCreated = false;
            }

            // Each image and expand property is assigned only when it differs from the current
            // value.
            if (node.StateImageIndex != nodeSettings.ImageIndex) { node.StateImageIndex = nodeSettings.ImageIndex; }
            if (node.SelectImageIndex != nodeSettings.SecondImageIndex || node.ImageIndex != nodeSettings.SecondImageIndex) 
            { node.SelectImageIndex = node.ImageIndex = nodeSettings.SecondImageIndex; }
            if (node.Expanded != nodeSettings.Expanded) { node.Expanded = nodeSettings.Expanded; }

            // The hook receives wasCreated so a subclass can tell a new node from a refreshed one.
            OnAfterUpdateObjectNode(wasCreated, node);
            return node;
        }

        protected virtual void OnFillObjectNodeSettings(ObjectNodeSettings settings, object obj, DevExpress.XtraTreeList.Nodes.TreeListNode node, DevExpress.XtraTreeList.Nodes.TreeListNode parentNode, object exData) => OnFillObjectNodeSettings(settings, obj, node, parentNode);
        protected virtual void OnFillObjectNodeSettings(ObjectNodeSettings settings, object obj, DevExpress.XtraTreeList.Nodes.TreeListNode node, DevExpress.XtraTreeList.Nodes.TreeListNode parentNode) { }
        protected virtual void OnAfterUpdateObjectNode(bool wasCreated, DevExpress.XtraTreeList.Nodes.TreeListNode node) { }
        protected void RemoveObjectNode(object obj)
        {
            // Does nothing for a null object or one that has no node in the tree.
            if (obj == null) { return; }
            var node = TreeListControl.ObjectNodes[obj];
            if (node != null)
            {
                var parentNode = node.ParentNode;
                TreeListControl.DeleteNode(node);
                // Deleting the node can empty its parent, so the parent chain is pruned, and check
                // state is refreshed from the first surviving ancestor.
                var removedNode = RemoveEmptyNode(parentNode);
                if (TreeListControl.OptionsView.ShowCheckBoxes && removedNode != null)
                { TreeListControl.UpdateCheckStateForParents(removedNode); }
            }
        }

        /// <summary>
        /// Defaults to false, so no node is pruned even with RemoveEmptyNodes set unless a subclass
        /// agrees for that node.
        /// </summary>
        protected virtual bool OnRemoveEmptyNode(DevExpress.XtraTreeList.Nodes.TreeListNode node) => false;
        /// <summary>
        /// Walks upward deleting childless nodes while the hook agrees, and returns the first node
        /// it stops at (or the passed node unchanged when RemoveEmptyNodes is off). Example: for A
        /// &gt; B where B's last child was just removed and the hook accepts B, B is deleted, and A
        /// still has another child, so A is returned. If the chain runs past the root, the result
        /// is null.
        /// </summary>
        private DevExpress.XtraTreeList.Nodes.TreeListNode RemoveEmptyNode(DevExpress.XtraTreeList.Nodes.TreeListNode node)
        {
            if (RemoveEmptyNodes)
            {
                while (node != null && node.Nodes.Count == 0 && OnRemoveEmptyNode(node))
                {
                    var parentNode = node.ParentNode;
                    treeListControl.DeleteNode(node);
                    node = parentNode;
                }
            }
            return node;
        }

        private void treeListControl_PopupMenuShowing(object sender, DevExpress.XtraTreeList.PopupMenuShowingEventArgs e)
        {
            // The shared popup opens only for node and column menus.
            if (e.Menu.MenuType == DevExpress.XtraTreeList.Menu.TreeListMenuType.Node ||
                e.Menu.MenuType == DevExpress.XtraTreeList.Menu.TreeListMenuType.Column)
            {
                var popupArgs = new VspDataControlPopupShowingEventArgs();
                RaisePopupShowing(popupArgs);
                // Subscribers can cancel through popupArgs. e.Point is in tree client coordinates,
                // so it is converted to screen coordinates for ShowPopup.
                if (!popupArgs.Cancel) { popupMenu.ShowPopup(treeListControl.PointToScreen(e.Point)); }
            }
        }

        /// <summary>
        /// The one handler for every toolbar and popup item, including the CheckedChanged of the
        /// three check-filter items and the items made by CreateMenuButtonItem.
        /// </summary>
        protected void BarMenuItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            RaiseMenuItemClick(sender, e);
        }
        private void treeListControl_KeyDown(object sender, KeyEventArgs e)
        {
            DoKeyDown(sender, e);
        }
        private void treeListControl_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            var hitInfo = treeListControl.CalcHitInfo(e.Location);
            // Clicks on the expand button or the check box are ignored so they keep their own
            // behavior.
            if (hitInfo.Node != null && hitInfo.HitInfoType != DevExpress.XtraTreeList.HitInfoType.Button && hitInfo.HitInfoType != DevExpress.XtraTreeList.HitInfoType.NodeCheckBox)
            {
                // A node that holds an object raises the open action. A node without an object
                // only toggles expansion, and because AllowExpandOnDblClick is off in the
                // designer, this is the only place where double-click expands.
                if (hitInfo.Node.Tag != null) { RaiseAction(GetOpenAction()); }
                else { hitInfo.Node.Expanded = !hitInfo.Node.Expanded; }
            }
        }
        private void treeListControl_FocusedNodeChanged(object sender, DevExpress.XtraTreeList.FocusedNodeChangedEventArgs e)
        {
            // Focus changes and selection changes raise the same notification.
            RaiseSelectionChanged();
        }
        private void treeListControl_SelectionChanged(object sender, EventArgs e)
        {
            RaiseSelectionChanged();
        }

        protected override void OnGettingModeChanged()
        {
            // Multi-select is on for every getting mode except Single, including None.
            treeListControl.OptionsSelection.MultiSelect = GettingMode != VspDataControlGettingModeEnum.Single;
        }
        protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e)
        {
            // The Get button is visible whenever an item is to be picked, that is, for any mode
            // other than None.
            e.BarSettings[butGet] = BarSetting.SetVisibility(GettingMode != VspDataControlGettingModeEnum.None);
        }

        protected override string GetEditValueItemDisplayText(object obj)
        {
            if (obj == null) { return string.Empty; }
            if (ColumnName != null)
            {
                var node = treeListControl.ObjectNodes[obj];
                // Uses the main column's cell text of the object's node, and falls back to the
                // base text when there is no main column or no node for the object.
                if (node != null) { return (string)node.GetValue(ColumnName); }
            }
            return base.GetEditValueItemDisplayText(obj);
        }

        internal override object GetFocusedObject()
        {
            // A focused node hidden by filtering counts as no focus. Tag is the data object and
            // can be null for nodes without one.
            if (treeListControl.FocusedNode == null || !treeListControl.FocusedNode.Visible) { return null; }
            return treeListControl.FocusedNode.Tag;
        }
        internal override object[] GetSelectedObjects()
        {
            // With check boxes shown and a getting mode active, checked nodes form the result:
            // every visible node whose state is not Unchecked, so indeterminate parents count too.
            // Otherwise the tree selection is used, and both paths drop hidden nodes and nodes
            // without an object.
            if (GettingMode != VspDataControlGettingModeEnum.None && TreeListControl.OptionsView.ShowCheckBoxes)
            {
                return TreeListControl.GetAllNodes().Where(c => c.Visible && c.CheckState != CheckState.Unchecked).Select(it => it.Tag).Where(it => it != null).ToArray();
            }
            return treeListControl.Selection.Cast<DevExpress.XtraTreeList.Nodes.TreeListNode>().Where(it => it.Visible).Select(it => it.Tag).Where(it => it != null).ToArray();
        }
        public override object[] GetVisibleObjects()
        {
            // Returns the objects of visible nodes in node-list order and skips nodes without an
            // object.
            return treeListControl.GetNodeList().Where(it => it.Visible && it.Tag != null).Select(it => it.Tag).ToArray();
        }

        internal override bool IsExistObject(object obj)
        {
            // An object counts only while its node exists and is not filtered out.
            return treeListControl.ObjectNodes[obj] != null && treeListControl.ObjectNodes[obj].Visible;
        }

        protected override void OnMakeVisibleObject(object obj)
        {
            if (obj == null) { return; }
            if (obj is IXPSimpleObject xPSimpleObject)
            {
                // Leaves when either session is missing or not connected, so no lookup runs
                // against a closed session.
                if (Session?.IsConnected != true || xPSimpleObject.Session?.IsConnected != true) { return; }
                // Maps the object into this control's Session so the node lookup uses the instance
                // from that session.
                obj = VspDataHelper.GetFromSession(xPSimpleObject, Session);
            }
            var node = treeListControl.ObjectNodes[obj];
            if (node != null)
            {
                // Selecting the node also focuses it, and then it is scrolled into view.
                SetSelectedObjects(obj);
                treeListControl.MakeNodeVisible(node);
            }
        }

        internal override void SetSelectedObjects(params object[] selected)
        {
            if (selected != null && selected.Length != 0)
            {
                // Objects without a node, or with a hidden node, are dropped silently.
                var nodes = selected.Select(it => treeListControl.ObjectNodes[it])
                    .Where(it => it != null && it.Visible).ToArray();
                // When none of the objects match, the selection is cleared but the focused node is
                // left as it was.
                treeListControl.BeginSelection();
                treeListControl.Selection.Clear();
                if (nodes.Length != 0)
                {
                    // The first matched node becomes the focused node.
                    treeListControl.Selection.Add(nodes);
                    // Если установить выделенную строку в качестве текущей,
                    // то отменится скрытие скобок и они снова будут видимы.
                    // исключена причина непрерывного установления Focused., т.к. это вызывает бесконечный цикл
                    if (treeListControl.FocusedNode != nodes[0])
                    {
                        treeListControl.FocusedNode = nodes[0];
                    }

                }
                treeListControl.EndSelection();
            }
            else
            {
                // A null or empty argument clears both the selection and the focus.
                treeListControl.Selection.Clear();
                treeListControl.FocusedNode = null;
            }
        }

        private void treeListControl_VisibleNode(object sender, EquipsTreeVisibleNodeEventArgs e)
        {
            // The subclass is asked only when the tree itself left visibility undecided, and it
            // gets whether the node passes the filter.
            if (e.Visible == VspTreeListNodeVisibleEnum.Unknown)
            {
                e.Visible = OnVisibleNode(e.Node, e.IsFitFilter);
            }
        }
        /// <summary>
        /// Скрыть узел
        /// </summary>
        /// <param name="node"></param>
        /// <returns>VspTreeListNodeVisibleEnum.Invisible - узел скрыт, VspTreeListNodeVisibleEnum.Visible - узел виден, VspTreeListNodeVisibleEnum.Unknown - не определено, решать автоматически</returns>
        protected virtual VspTreeListNodeVisibleEnum OnVisibleNode(DevExpress.XtraTreeList.Nodes.TreeListNode node, bool isFitFilter) => VspTreeListNodeVisibleEnum.Unknown;

        #endregion
        public override Image GetObjectImage(object obj)
        {
            if (obj != null)
            {
                if (treeListControl.StateImageList is DevExpress.Utils.ImageCollection imgList)
                {
                    // Uses the node's StateImageIndex when the object has a node, otherwise
                    // GetObjectImageKey if it is an int, otherwise -1. Example: no node and a
                    // string key give -1, and therefore a null image.
                    int imageIndex = treeListControl.ObjectNodes.GetNodeByObject(obj)?.StateImageIndex ?? (GetObjectImageKey(obj) is int id ? id : -1);
                    // Out-of-range indexes, including -1, yield null instead of throwing.
                    if (imageIndex >= 0 && imageIndex < imgList.Images.Count)
                    { return imgList.Images[imageIndex]; }
                }
            }
            return null;
        }

        protected DevExpress.XtraBars.BarButtonItem CreateMenuButtonItem(DevExpress.XtraBars.BarManager barManager, DevExpress.XtraBars.BarSubItem menu,
            DevExpress.XtraBars.ItemClickEventHandler clickHandler, object userObject, string caption, int? imageIndex = null)
        {
            // The item is created with the given bar manager, with an image index only when one is
            // supplied.
            var item = imageIndex.HasValue ? new DevExpress.XtraBars.BarButtonItem(barManager, caption, imageIndex.Value) : new DevExpress.XtraBars.BarButtonItem(barManager, caption);
            // Every item made here is tagged as an ItemOpen action carrying userObject, whatever
            // the caption.
            item.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, userObject);
            item.ItemClick += clickHandler;
            menu.ItemLinks.Add(item);
            return item;
        }
        /// <summary>
        /// Uses the enum's description text as the caption.
        /// </summary>
        protected DevExpress.XtraBars.BarButtonItem CreateGroupOperationMenuButtonItem(DevExpress.XtraBars.BarSubItem menu, GroupOperationEnum op, int? imageIndex = null)
        {
            return CreateGroupOperationMenuButtonItem(menu, op, op.GetDescription(), imageIndex);
        }
        protected DevExpress.XtraBars.BarButtonItem CreateGroupOperationMenuButtonItem(DevExpress.XtraBars.BarSubItem menu, GroupOperationEnum op, string caption, int? imageIndex = null)
        {
            // Group-operation items reuse BarMenuItemClick, so their action reaches
            // RaiseMenuItemClick with the GroupOperationEnum value in the tag.
            return CreateMenuButtonItem(BarManager, menu, BarMenuItemClick, op, caption, imageIndex);
        }

        /// <summary>
        /// Снимает отметки со всех подузлов
        /// </summary>
        /// <param name="node"></param>
        protected void UncheckAllChildren(DevExpress.XtraTreeList.Nodes.TreeListNode node)
        {
            // Depth-first over the whole subtree. An unchecked node is not written again but is
            // still descended into, because its children may be checked.
            if (node == null || !node.HasChildren) { return; }
            foreach (DevExpress.XtraTreeList.Nodes.TreeListNode subNode in node.Nodes)
            {
                if (subNode.CheckState != CheckState.Unchecked)
                {
                    TreeListControl.SetNodeCheckState(subNode, CheckState.Unchecked); // Can call event
                }
                UncheckAllChildren(subNode);
            }
        }
        protected void ResetAllSubNodesExceptForOne(DevExpress.XtraTreeList.Nodes.TreeListNode parentNode, DevExpress.XtraTreeList.Nodes.TreeListNode nodeToExcept, CheckState valueForOne = CheckState.Checked, CheckState valueForOther = CheckState.Unchecked)
        {
            // Only the direct children are set, not deeper levels. Every child is written whatever
            // its current state, and if nodeToExcept is not a child, all children get
            // valueForOther.
            if (parentNode == null || !parentNode.HasChildren) { return; }
            foreach (DevExpress.XtraTreeList.Nodes.TreeListNode subNode in parentNode.Nodes)
            {
                // Checking/Unchecking can call event to which this function belongs, so we have to make it this way
                TreeListControl.SetNodeCheckState(subNode, subNode == nodeToExcept ? valueForOne : valueForOther);
            }
        }

        #region Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspDataControlTree));
            this.barManager = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.butGet = new DevExpress.XtraBars.BarButtonItem();
            this.butNew = new DevExpress.XtraBars.BarButtonItem();
            this.butNewSub = new DevExpress.XtraBars.BarSubItem();
            this.butOpen = new DevExpress.XtraBars.BarButtonItem();
            this.butDelete = new DevExpress.XtraBars.BarButtonItem();
            this.butFilter = new DevExpress.XtraBars.BarButtonItem();
            this.butCheckedFilter = new DevExpress.XtraBars.BarSubItem();
            this.butNone = new DevExpress.XtraBars.BarCheckItem();
            this.butChecked = new DevExpress.XtraBars.BarCheckItem();
            this.butUncheched = new DevExpress.XtraBars.BarCheckItem();
            this.bar3 = new DevExpress.XtraBars.Bar();
            this.barAndDockingController = new DevExpress.XtraBars.BarAndDockingController(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.imagesMenu = new DevExpress.Utils.ImageCollection(this.components);
            this.treeListControl = new VspTreeList();
            this.imagesTree = new DevExpress.Utils.ImageCollection(this.components);
            this.popupMenu = new DevExpress.XtraBars.PopupMenu(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imagesMenu)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeListControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imagesTree)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu)).BeginInit();
            this.SuspendLayout();
            // 
            // barManager
            // 
            this.barManager.AllowCustomization = false;
            this.barManager.AllowItemAnimatedHighlighting = false;
            this.barManager.AllowMoveBarOnToolbar = false;
            this.barManager.AllowQuickCustomization = false;
            this.barManager.AllowShowToolbarsPopup = false;
            this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1,
            this.bar3});
            this.barManager.Controller = this.barAndDockingController;
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.Form = this;
            this.barManager.Images = this.imagesMenu;
            this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.butOpen,
            this.butNew,
            this.butNewSub,
            this.butDelete,
            this.butFilter,
            this.butGet,
            this.butCheckedFilter,
            this.butNone,
            this.butChecked,
            this.butUncheched});
            this.barManager.MaxItemId = 14;
            this.barManager.StatusBar = this.bar3;
            // 
            // bar1
            // 
            this.bar1.BarName = "Сервис";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.butGet),
            new DevExpress.XtraBars.LinkPersistInfo(this.butNew),
            new DevExpress.XtraBars.LinkPersistInfo(this.butNewSub),
            new DevExpress.XtraBars.LinkPersistInfo(this.butOpen),
            new DevExpress.XtraBars.LinkPersistInfo(this.butDelete),
            new DevExpress.XtraBars.LinkPersistInfo(this.butFilter, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.butCheckedFilter)});
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.Text = "Сервис";
            // 
            // butGet
            // 
            this.butGet.Caption = BarItemCaptionGet;
            this.butGet.Id = 5;
            this.butGet.ImageOptions.ImageIndex = 6;
            this.butGet.Name = "butGet";
            this.butGet.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarMenuItemClick);
            // 
            // butNew
            // 
            this.butNew.Caption = BarItemCaptionNew;
            this.butNew.Id = 1;
            this.butNew.ImageOptions.ImageIndex = 0;
            this.butNew.Name = "butNew";
            this.butNew.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarMenuItemClick);
            // 
            // butNewSub
            // 
            this.butNewSub.Caption = BarItemCaptionNew;
            this.butNewSub.Id = 2;
            this.butNewSub.ImageOptions.ImageIndex = 0;
            this.butNewSub.Name = "butNewSub";
            this.butNewSub.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // butOpen
            // 
            this.butOpen.Caption = BarItemCaptionOpen;
            this.butOpen.Id = 0;
            this.butOpen.ImageOptions.ImageIndex = 1;
            this.butOpen.Name = "butOpen";
            this.butOpen.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarMenuItemClick);
            // 
            // butDelete
            // 
            this.butDelete.Caption = BarItemCaptionDelete;
            this.butDelete.Id = 3;
            this.butDelete.ImageOptions.ImageIndex = 2;
            this.butDelete.Name = "butDelete";
            this.butDelete.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarMenuItemClick);
            // 
            // butFilter
            // 
            this.butFilter.Caption = "Фильтр";
            this.butFilter.Id = 4;
            this.butFilter.ImageOptions.ImageIndex = 4;
            this.butFilter.Name = "butFilter";
            this.butFilter.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarMenuItemClick);
            // 
            // butCheckedFilter
            // 
            this.butCheckedFilter.Caption = "Фильтр по отметкам";
            this.butCheckedFilter.Id = 9;
            this.butCheckedFilter.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.butNone),
            new DevExpress.XtraBars.LinkPersistInfo(this.butChecked),
            new DevExpress.XtraBars.LinkPersistInfo(this.butUncheched)});
            this.butCheckedFilter.Name = "butCheckedFilter";
            // 
            // butNone
            // 
            this.butNone.BindableChecked = true;
            this.butNone.Caption = "Все";
            this.butNone.Checked = true;
            this.butNone.GroupIndex = 1;
            this.butNone.Id = 10;
            this.butNone.Name = "butNone";
            this.butNone.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.BarMenuItemClick);
            // 
            // butChecked
            // 
            this.butChecked.Caption = "С отметками";
            this.butChecked.GroupIndex = 1;
            this.butChecked.Id = 12;
            this.butChecked.Name = "butChecked";
            this.butChecked.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.BarMenuItemClick);
            // 
            // butUncheched
            // 
            this.butUncheched.Caption = "Без отметок";
            this.butUncheched.GroupIndex = 1;
            this.butUncheched.Id = 13;
            this.butUncheched.Name = "butUncheched";
            this.butUncheched.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.BarMenuItemClick);
            // 
            // bar3
            // 
            this.bar3.BarName = "Строка состояния";
            this.bar3.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
            this.bar3.DockCol = 0;
            this.bar3.DockRow = 0;
            this.bar3.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            this.bar3.OptionsBar.AllowQuickCustomization = false;
            this.bar3.OptionsBar.DrawDragBorder = false;
            this.bar3.OptionsBar.UseWholeRow = true;
            this.bar3.Text = "Строка состояния";
            this.bar3.Visible = false;
            // 
            // barAndDockingController
            // 
            this.barAndDockingController.LookAndFeel.UseDefaultLookAndFeel = false;
            this.barAndDockingController.LookAndFeel.UseWindowsXPTheme = true;
            this.barAndDockingController.PropertiesBar.AllowLinkLighting = false;
            this.barAndDockingController.PropertiesBar.SubmenuHasShadow = false;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager;
            this.barDockControlTop.Size = new System.Drawing.Size(440, 26);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 260);
            this.barDockControlBottom.Manager = this.barManager;
            this.barDockControlBottom.Size = new System.Drawing.Size(440, 20);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 26);
            this.barDockControlLeft.Manager = this.barManager;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 234);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(440, 26);
            this.barDockControlRight.Manager = this.barManager;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 234);
            // 
            // imagesMenu
            // 
            this.imagesMenu.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imagesMenu.ImageStream")));
            this.imagesMenu.InsertImage(global::ObvaTo.Forms.Properties.Resources.Item_Add_16x16, "Item_Add_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 0);
            this.imagesMenu.Images.SetKeyName(0, "Item_Add_16x16");
            this.imagesMenu.InsertImage(global::ObvaTo.Forms.Properties.Resources.Item_Edit_16x16, "Item_Edit_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 1);
            this.imagesMenu.Images.SetKeyName(1, "Item_Edit_16x16");
            this.imagesMenu.InsertImage(global::ObvaTo.Forms.Properties.Resources.Item_Delete_16x16, "Item_Delete_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 2);
            this.imagesMenu.Images.SetKeyName(2, "Item_Delete_16x16");
            this.imagesMenu.InsertImage(global::ObvaTo.Forms.Properties.Resources.Action_Refresh_16x16, "Action_Refresh_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 3);
            this.imagesMenu.Images.SetKeyName(3, "Action_Refresh_16x16");
            this.imagesMenu.InsertImage(global::ObvaTo.Forms.Properties.Resources.Action_Filter_16x16, "Action_Filter_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 4);
            this.imagesMenu.Images.SetKeyName(4, "Action_Filter_16x16");
            this.imagesMenu.InsertImage(global::ObvaTo.Forms.Properties.Resources.Action_FilterClear_16x16, "Action_FilterClear_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 5);
            this.imagesMenu.Images.SetKeyName(5, "Action_FilterClear_16x16");
            this.imagesMenu.InsertImage(global::ObvaTo.Forms.Properties.Resources.Item_Get_16x16, "Item_Get_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 6);
            this.imagesMenu.Images.SetKeyName(6, "Item_Get_16x16");
            // 
            // treeListControl
            // 
            this.treeListControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeListControl.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.treeListControl.HorzScrollStep = 40;
            this.treeListControl.Location = new System.Drawing.Point(0, 26);
            this.treeListControl.MenuManager = this.barManager;
            this.treeListControl.Name = "treeListControl";
            this.treeListControl.OptionsBehavior.AllowExpandOnDblClick = false;
            this.treeListControl.OptionsBehavior.Editable = false;
            this.treeListControl.OptionsCustomization.AllowColumnMoving = false;
            this.treeListControl.OptionsCustomization.AllowQuickHideColumns = false;
            this.treeListControl.OptionsMenu.EnableColumnMenu = false;
            this.treeListControl.OptionsMenu.EnableFooterMenu = false;
            this.treeListControl.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.treeListControl.OptionsView.FocusRectStyle = DevExpress.XtraTreeList.DrawFocusRectStyle.None;
            this.treeListControl.OptionsView.ShowHorzLines = false;
            this.treeListControl.OptionsView.ShowIndicator = false;
            this.treeListControl.OptionsView.ShowVertLines = false;
            this.treeListControl.Size = new System.Drawing.Size(440, 234);
            this.treeListControl.StateImageList = this.imagesTree;
            this.treeListControl.TabIndex = 4;
            this.treeListControl.VisibleNode += new EquipsTreeVisibleNodeEventHandler(this.treeListControl_VisibleNode);
            this.treeListControl.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.treeListControl_FocusedNodeChanged);
            this.treeListControl.SelectionChanged += new System.EventHandler(this.treeListControl_SelectionChanged);
            this.treeListControl.PopupMenuShowing += new DevExpress.XtraTreeList.PopupMenuShowingEventHandler(this.treeListControl_PopupMenuShowing);
            this.treeListControl.ColumnFilterChanged += new System.EventHandler(this.treeListControl_ColumnFilterChanged);
            this.treeListControl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.treeListControl_KeyDown);
            this.treeListControl.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.treeListControl_MouseDoubleClick);
            // 
            // imagesTree
            // 
            this.imagesTree.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imagesTree.ImageStream")));
            // 
            // popupMenu
            // 
            this.popupMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.butGet),
            new DevExpress.XtraBars.LinkPersistInfo(this.butNew),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.butNewSub, DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu),
            new DevExpress.XtraBars.LinkPersistInfo(this.butOpen),
            new DevExpress.XtraBars.LinkPersistInfo(this.butDelete),
            new DevExpress.XtraBars.LinkPersistInfo(this.butFilter, true)});
            this.popupMenu.Manager = this.barManager;
            this.popupMenu.Name = "popupMenu";
            // 
            // VspDataControlTree
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.treeListControl);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "VspDataControlTree";
            this.Size = new System.Drawing.Size(440, 280);
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imagesMenu)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeListControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imagesTree)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        #endregion

        /// <summary>
        /// Owns every bar item, the popup menu and the menu images, and is registered in the
        /// constructor for look-and-feel handling.
        /// </summary>
        private DevExpress.XtraBars.BarManager barManager;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.Bar bar3;
        private DevExpress.XtraBars.BarAndDockingController barAndDockingController;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.Utils.ImageCollection imagesMenu;
        private DevExpress.XtraBars.BarButtonItem butOpen;
        /// <summary>
        /// The tree that every node, selection, filter and check-state operation in this class goes
        /// through.
        /// </summary>
        private VspTreeList treeListControl;
        private DevExpress.XtraBars.BarButtonItem butNew;
        private DevExpress.XtraBars.BarSubItem butNewSub;
        private DevExpress.XtraBars.BarButtonItem butDelete;
        private DevExpress.XtraBars.PopupMenu popupMenu;
        private DevExpress.Utils.ImageCollection imagesTree;
        private DevExpress.XtraBars.BarButtonItem butFilter;
        /// <summary>
        /// Made visible in the constructor and afterwards shown or hidden by OnSelectionChanged
        /// according to GettingMode.
        /// </summary>
        private DevExpress.XtraBars.BarButtonItem butGet;
        private DevExpress.XtraBars.BarSubItem butCheckedFilter;
        /// <summary>
        /// Check-state filter choice "all"; with butChecked and butUncheched it forms one exclusive
        /// group.
        /// </summary>
        private DevExpress.XtraBars.BarCheckItem butNone;
        private DevExpress.XtraBars.BarCheckItem butChecked;
        private DevExpress.XtraBars.BarCheckItem butUncheched;
    }
}
