/*
 * Builds a checkable DevExpress tree of equipment lists and of equipment grouped under system
 * nodes and group connections, so the user can choose what belongs to a report task. OnLoadData
 * opens its own unit of work, adds every equipment list and every grouped equipment through
 * UpdateObjectNode, and then checks nodes from the Equips and EquipLists wrappers.
 * UpdateObjectNode relies on OnUpdateObjectNode to find or create each parent and on
 * OnFillObjectNodeSettings for captions and icons. SaveData writes the check marks back into the
 * same wrapper lists, so the caller must set both lists before SaveData runs. Data events then
 * keep the tree current through OnUpdateObject and OnRemoveObject.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    public class VspReportTaskEquipsControl : VspDataControlTree
    {
        /// <summary>
        /// Report task found in Params and obtained within this control's Session; set in
        /// OnLoadData.
        /// </summary>
        private DbReportTask reportTask;

        /// <summary>
        /// Equipment links of the task, supplied from outside; UpdateCheckState reads them and
        /// SaveData rewrites their IsRemoved flags and appends new entries.
        /// </summary>
        internal List<WrapReportTaskEquip> Equips { get; set; }
        internal List<WrapReportTaskEquipList> EquipLists { get; set; }

        /// <summary>
        /// The tree is used only for selection, so the new, sub-item, open and delete commands are
        /// hidden.
        /// </summary>
        public VspReportTaskEquipsControl()
        {
            InitializeComponent();

            BarItemNew.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            BarItemNewSub.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            BarItemOpen.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            BarItemDelete.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;

            BarManager.ForceLinkCreate();

            // Each type's rank is its insertion position: ObjectRoot 0, DbSystemNode 1,
            // DbGroupConnection 2, DbEquip 3; used when sibling nodes carry tags of different
            // types.
            nodeTypeOrders.Add(typeof(ObjectRoot), nodeTypeOrders.Count);
            nodeTypeOrders.Add(typeof(DbSystemNode), nodeTypeOrders.Count);
            nodeTypeOrders.Add(typeof(DbGroupConnection), nodeTypeOrders.Count);
            nodeTypeOrders.Add(typeof(DbEquip), nodeTypeOrders.Count);

            // The equipment-lists root ranks 0 and the system-nodes root ranks 1, so the lists
            // root is shown first.
            nodeValueOrders.Add(Object_EquipLists, nodeValueOrders.Count);
            nodeValueOrders.Add(Object_SystemNodes, nodeValueOrders.Count);

            // Turns on the base class's removal of empty nodes; OnRemoveEmptyNode decides which
            // nodes qualify.
            RemoveEmptyNodes = true;

            ColumnName = TreeListControl.Columns.Add();
            ColumnName.Name = "ColumnName";
            ColumnName.Caption = "Наименование";
            ColumnName.Visible = true;
            // Custom sort mode sends every comparison through CompareNodeValues, and AllowSort
            // false keeps the user from changing that order from the header.
            ColumnName.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
            ColumnName.SortOrder = System.Windows.Forms.SortOrder.Ascending;
            ColumnName.OptionsColumn.AllowSort = false;
            ColumnName.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.String;

            TreeListControl.OptionsView.ShowCheckBoxes = true;
            TreeListControl.OptionsView.AutoWidth = false;

            TreeListControl.OptionsMenu.EnableColumnMenu = false;
            TreeListControl.OptionsMenu.EnableFooterMenu = false;

            TreeListControl.OptionsSelection.MultiSelect = true;

            TreeListControl.MultiCheck = true;

            TreeListControl.CompareNodeValues += TreeListControl_CompareNodeValues;
            TreeListControl.BeforeCheckNode += TreeListControl_BeforeCheckNode;
        }

        /// <summary>
        /// Disabled nodes refuse the check. Otherwise the new state is spread to related nodes
        /// inside one update batch, so the tree redraws once.
        /// </summary>
        private void TreeListControl_BeforeCheckNode(object sender, DevExpress.XtraTreeList.CheckNodeEventArgs e)
        {
            if (!TreeListControl.GetEnableNode(e.Node))
            {
                e.CanCheck = false;
                return;
            }

            TreeListControl.BeginUpdate();
            TreeListControl.SetCheckStateWithRecursion(e);
            TreeListControl.EndUpdate();
        }

        /// <summary>
        /// Same-type siblings use nodeValueOrders when both tags have a rank, which holds only for
        /// the two root objects, and otherwise compare their captions case-insensitively. Mixed
        /// types compare by type rank, and an unlisted type gets Count (4), so it sorts after all
        /// four listed types. Example: a DbGroupConnection (2) beside a DbEquip (3) gives a
        /// negative result, so group connections come before equipment placed directly under a
        /// system node.
        /// </summary>
        private void TreeListControl_CompareNodeValues(object sender, DevExpress.XtraTreeList.CompareNodeValuesEventArgs e)
        {
            if (e.Node1.Tag.GetType() == e.Node2.Tag.GetType())
            {
                if (nodeValueOrders.TryGetValue(e.Node1.Tag, out var order1) &&
                    nodeValueOrders.TryGetValue(e.Node2.Tag, out var order2))
                {
                    e.Result = order1.CompareTo(order2);
                }
                else
                {
                    // The column is an unbound string column, so the node values are captions.
                    e.Result = StringHelper.CompareIC((string)e.NodeValue1, (string)e.NodeValue2);
                }
            }
            else
            {
                if (!nodeTypeOrders.TryGetValue(e.Node1.Tag.GetType(), out var order1)) order1 = nodeTypeOrders.Count;
                if (!nodeTypeOrders.TryGetValue(e.Node2.Tag.GetType(), out var order2)) order2 = nodeTypeOrders.Count;

                e.Result = order1.CompareTo(order2);
            }
        }

        private Dictionary<Type, int> nodeTypeOrders = new Dictionary<Type, int>();
        private Dictionary<object, int> nodeValueOrders = new Dictionary<object, int>();

        /// <summary>
        /// These root objects are the keys of the two top-level nodes in ObjectNodes and in
        /// nodeValueOrders; system nodes hang under ObjectRoot.Equips.
        /// </summary>
        private ObjectRoot Object_EquipLists = ObjectRoot.EquipLists;
        private ObjectRoot Object_SystemNodes = ObjectRoot.Equips;

        protected override void OnLoadData()
        {
            if (IsDataLoaded) return; // для предотвращения повторной загрузки

            // Every object below comes from this unit of work, so identity comparisons such as
            // GroupConnectionId == groupConnection compare objects from the same session.
            Session = VspClient.Default.CreateUnitOfWork(true);

            foreach (var p in Params.Objects)
            {
                // If Params holds several DbReportTask objects, the last one is used.
                if (p is DbReportTask) reportTask = VspDataHelper.CloneObject((Session)Session, (DbReportTask)p);
            }
            if (reportTask == null) throw new ArgumentNullException("ReportTask");

            // перед построением дерева вроде нужно дождаться загрузки всех из списков
            var systemNodes = ((Session)Session).Query<DbSystemNode>().ToArray();
            var equipTypes = ((Session)Session).Query<DbEquipType>().ToArray();
            var groupConns = ((Session)Session).Query<DbGroupConnection>().ToArray();
            var equips = ((Session)Session).Query<DbEquip>().ToArray();
            var equipLists = ((Session)Session).Query<DbEquipList>().ToArray();

            // Only equipment lists and equipment that have a group connection are added directly.
            // Roots, system nodes and group connections appear only as parents created by
            // OnUpdateObjectNode, so a system node without grouped equipment gets no node.
            BeginUpdate();
            foreach (var it in equipLists)
            {
                UpdateObjectNode(it);
            }
            // Equipment without a group connection is skipped, since OnUpdateObjectNode places
            // equipment through its group connection.
            foreach (var it in equips.Where(it => it.GroupConnectionId != null))
            {
                UpdateObjectNode(it);
            }

            DevExpress.XtraTreeList.Nodes.TreeListNode node = null;
            // Both roots and every system node are expanded, while group connections stay
            // collapsed.
            if ((node = TreeListControl.ObjectNodes[Object_EquipLists]) != null)
            {
                node.Expanded = true;
            }

            if ((node = TreeListControl.ObjectNodes[Object_SystemNodes]) != null)
            {
                node.Expanded = true;
            }

            var nodes = TreeListControl.ObjectNodes.GetObjectsByType<DbSystemNode>();
            if (nodes != null)
            {
                foreach (var dev in nodes?.Values)
                {
                    dev.Expanded = true;
                }
            }

            // Check marks are applied inside the same update batch that built the nodes.
            UpdateCheckState();

            EndUpdate();
            // Initializes the tree before fitting column widths and focusing the first visible
            // node.
            TreeListControl.ForceInitialize();

            TreeListControl.BestFitColumns(false);
            TreeListControl.FocusedNode = TreeListControl.GetNodeByVisibleIndex(0);

            // Data events are subscribed only after the tree is complete, and the four classes
            // added next are the ones the handlers below react to.
            VspClient.Default.SubscribeToDataEvents((Session)Session, this, SubscriberTarget.Collections);

            SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbEquipList)));
            SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbSystemNode)));
            SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbGroupConnection)));
            SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbEquip)));

            // The flag is set last, so an exception earlier in loading leaves IsDataLoaded false.
            IsDataLoaded = true;
        }

        /// <summary>
        /// Returns without action while the session, either wrapper list or the tree is missing.
        /// For each wrapper not flagged IsRemoved, it fetches the object by Id with alwaysGetFromDb
        /// set, then skips Ids with no object or no node. It only sets Checked and never clears a
        /// check.
        /// </summary>
        public void UpdateCheckState()
        {
            if (Session == null) return;
            if (Equips == null) return;
            if (EquipLists == null) return;
            if (TreeListControl == null) return;

            DevExpress.XtraTreeList.Nodes.TreeListNode node;

            foreach (var eq in Equips)
            {
                if (eq.IsRemoved) continue;

                if (((Session)Session).GetObjectByKey<DbEquip>(eq.EquipId, true) is not DbEquip equip)
                {
                    continue;
                }

                if ((node = TreeListControl.ObjectNodes[equip]) != null)
                {
                    TreeListControl.SetCheckStateWithRecursion(node, System.Windows.Forms.CheckState.Checked);
                }
            }

            foreach (var el in EquipLists)
            {
                if (el.IsRemoved) continue;

                if (((Session)Session).GetObjectByKey<DbEquipList>(el.EquipListId, true) is not DbEquipList equipList)
                {
                    continue;
                }

                if ((node = TreeListControl.ObjectNodes[equipList]) != null)
                {
                    TreeListControl.SetCheckStateWithRecursion(node, System.Windows.Forms.CheckState.Checked);
                }
            }
        }

        /// <summary>
        /// Nodes count as selected when they are Checked or Indeterminate, but only DbEquip and
        /// DbEquipList tags are collected. For example, a group connection with two of three
        /// equipment checked is Indeterminate and is ignored, while its two checked equipment are
        /// recorded.
        /// </summary>
        internal void SaveData()
        {
            var nodes = TreeListControl.GetAllNodes().Where(c => c.CheckState != System.Windows.Forms.CheckState.Unchecked).ToList();

            var eqs = new List<DbEquip>();
            var els = new List<DbEquipList>();
            var schs = new List<DbMeasureScheme>();
            foreach (var node in nodes)
            {
                if (node.Tag is DbEquip equip)
                {
                    eqs.Add(equip);
                }
                else if (node.Tag is DbEquipList equipList)
                {
                    els.Add(equipList);
                }
            }

            // Every wrapper is first flagged removed, and wrappers still checked are then
            // unflagged. Example: Equips holds Ids 5 and 7, and the user leaves 7 checked and
            // checks 9: 5 stays removed, 7 is kept, and a new wrapper for 9 is appended.
            Equips.ForEach(c => c.IsRemoved = true);
            EquipLists.ForEach(c => c.IsRemoved = true);

            foreach (var equip in eqs)
            {
                if (Equips.FirstOrDefault(c => c.EquipId == equip.Id) is WrapReportTaskEquip we)
                {
                    we.IsRemoved = false;
                    continue;
                }

                // A new wrapper has no stored object yet, only the Id; its own SaveData creates
                // the link row later.
                we = new WrapReportTaskEquip(null);
                we.EquipId = equip.Id;
                Equips.Add(we);
            }

            foreach (var equipList in els)
            {
                if (EquipLists.FirstOrDefault(c => c.EquipListId == equipList.Id) is WrapReportTaskEquipList we)
                {
                    we.IsRemoved = false;
                    continue;
                }

                we = new WrapReportTaskEquipList(null);
                we.EquipListId = equipList.Id;
                EquipLists.Add(we);
            }
        }

        /// <summary>
        /// Image indexes match the keys loaded into imagesTree: 0 system node, 1 group, 2 common
        /// equipment, 3 root folder, 4 equipment list. Equipment shows FullName, other types show
        /// Name, and unlisted types leave settings unchanged.
        /// </summary>
        protected override void OnFillObjectNodeSettings(ObjectNodeSettings settings, object obj, DevExpress.XtraTreeList.Nodes.TreeListNode node, DevExpress.XtraTreeList.Nodes.TreeListNode parentNode)
        {
            var type = obj.GetType();

            if (type == typeof(ObjectRoot))
            {
                settings.ImageIndex = 3;
                settings.Name = ((ObjectRoot)obj).Name;
            }
            else if (type == typeof(DbEquipList))
            {
                settings.ImageIndex = 4;
                settings.Name = ((DbEquipList)obj).Name;
            }
            else if (type == typeof(DbSystemNode))
            {
                settings.ImageIndex = 0;
                settings.Name = ((DbSystemNode)obj).Name;
            }
            else if (type == typeof(DbGroupConnection))
            {
                settings.ImageIndex = 1;
                settings.Name = ((DbGroupConnection)obj).Name;
            }
            else if (type == typeof(DbEquip))
            {
                var item = (DbEquip)obj;

                settings.ImageIndex = 2;
                settings.Name = item.FullName;
            }
        }

        /// <summary>
        /// Deleting equipment can change where its siblings belong. The remaining equipment of the
        /// group connection is re-placed, and when the group connection is flagged IsAlone and the
        /// query finds exactly one equipment, that equipment sits directly under the system node.
        /// In that case the group connection node is removed; otherwise its node is refreshed if it
        /// is shown.
        /// </summary>
        protected override void OnRemoveObject(DataEventObjectInfo objectInfo)
        {
            if (objectInfo.Object.GetType() == typeof(DbEquip))
            {
                var equip = (DbEquip)objectInfo.Object;
                RemoveObjectNode(equip);
                DbGroupConnection groupConnection = equip.GroupConnectionId;

                // Skips the regrouping when the group connection itself is no longer in the
                // session.
                if (groupConnection.ExistInSession())
                {
                    var list = ((Session)Session).Query<DbEquip>().Where(it => it.GroupConnectionId == groupConnection).ToArray();
                    foreach (var di in list) UpdateObjectNode(di);

                    if (groupConnection.IsAlone && list.Length == 1)
                    {
                        RemoveObjectNode(groupConnection);
                    }
                    else
                    {
                        if (TreeListControl.ObjectNodes[groupConnection] != null)
                        {
                            UpdateObjectNode(groupConnection);
                        }
                    }
                }
            }
            else
            {
                RemoveObjectNode(objectInfo.Object);
            }
        }

        /// <summary>
        /// Equipment lists are always updated, which also adds new ones. System nodes are refreshed
        /// only when already shown, and a change to a group connection or to equipment re-places
        /// every equipment of that group connection by the same IsAlone rule as removal.
        /// </summary>
        protected override void OnUpdateObject(DataEventObjectInfo objectInfo)
        {
            if (objectInfo.Object.GetType() == typeof(DbEquipList))
            {
                UpdateObjectNode(objectInfo.Object);
            }
            else if (objectInfo.Object.GetType() == typeof(DbSystemNode))
            {
                if (TreeListControl.ObjectNodes[objectInfo.Object] != null)
                {
                    UpdateObjectNode(objectInfo.Object);
                }
            }
            else if (objectInfo.Object.GetType() == typeof(DbGroupConnection) ||
                        objectInfo.Object.GetType() == typeof(DbEquip))
            {
                var groupConnection = objectInfo.Object.GetType() == typeof(DbGroupConnection) ? (DbGroupConnection)objectInfo.Object : ((DbEquip)objectInfo.Object).GroupConnectionId;

                if (groupConnection != null)
                {
                    var list = ((Session)Session).Query<DbEquip>().Where(it => it.GroupConnectionId == groupConnection).ToArray();
                    foreach (var di in list) UpdateObjectNode(di);

                    if (groupConnection.IsAlone && list.Length == 1)
                    {
                        RemoveObjectNode(groupConnection);

                    }
                    else
                    {
                        if (TreeListControl.ObjectNodes[groupConnection] != null)
                        {
                            UpdateObjectNode(groupConnection);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the parent key: lists go under the lists root, system nodes under the Equips
        /// root, group connections under their system node, and equipment under its group
        /// connection. Equipment goes straight under the system node when the group connection is
        /// IsAlone and has exactly one equipment. A missing parent is created recursively, so
        /// equipment E in group connection G of system node S also creates G or S and the root.
        /// Root objects match no branch and keep parentNode as passed.
        /// </summary>
        protected override void OnUpdateObjectNode(Type objType, object obj, ref DevExpress.XtraTreeList.Nodes.TreeListNode parentNode)
        {
            object key = null;
            if (objType == typeof(DbEquipList))
            {
                key = Object_EquipLists;
            }
            else if (objType == typeof(DbSystemNode))
            {
                key = Object_SystemNodes;
            }
            else if (objType == typeof(DbGroupConnection))
            {
                key = ((DbGroupConnection)obj).SystemNodeId;
            }
            else if (objType == typeof(DbEquip))
            {
                var groupConnection = ((DbEquip)obj).GroupConnectionId;
                var list = ((Session)Session).Query<DbEquip>().Where(it => it.GroupConnectionId == groupConnection).ToArray();

                if (groupConnection.IsAlone && list.Length == 1)
                {
                    key = groupConnection.SystemNodeId;
                }
                else
                {
                    key = groupConnection;
                }
            }

            if (key != null)
            {
                parentNode = TreeListControl.ObjectNodes[key];
                if (parentNode == null) parentNode = UpdateObjectNode(key);
            }
        }

        /// <summary>
        /// Only containers qualify for empty-node removal: roots, system nodes and group
        /// connections. Equipment, equipment lists and untagged nodes are kept even without
        /// children.
        /// </summary>
        protected override bool OnRemoveEmptyNode(DevExpress.XtraTreeList.Nodes.TreeListNode node)
        {
            if (node.Tag != null)
            {
                if (node.Tag is ObjectRoot || node.Tag is DbSystemNode || node.Tag is DbGroupConnection)
                {
                    return true;
                }
            }
            return false;
        }

        #region IDisposable

        /// <summary>
        /// Освобождение занятых полей.
        /// </summary>
        protected override void Dispose(
            bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Container that owns imagesTree and is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Icons indexed by OnFillObjectNodeSettings; positions 0 to 4 are set in
        /// InitializeComponent.
        /// </summary>
        private DevExpress.Utils.ImageCollection imagesTree;


        /// <summary>
        /// Данный метод изменять его содержимое с помощью редактора кода не рекомендуется
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();

            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspReportTaskEquipsControl));

            this.imagesTree = new DevExpress.Utils.ImageCollection(this.components);

            ((System.ComponentModel.ISupportInitialize)(this.imagesTree)).BeginInit();

            this.SuspendLayout();

            // imagesTree
            this.imagesTree.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imagesTree.ImageStream")));
            this.imagesTree.InsertImage(Properties.Resources.EquipType_SystemNode_16x16, "EquipType_SystemNode_16x16", typeof(ObvaTo.Forms.Properties.Resources), 0);
            this.imagesTree.Images.SetKeyName(0, "EquipType_SystemNode_16x16");
            this.imagesTree.InsertImage(Properties.Resources.EquipType_Group_16x16, "EquipType_Group_16x16", typeof(ObvaTo.Forms.Properties.Resources), 1);
            this.imagesTree.Images.SetKeyName(1, "EquipType_Group_16x16");
            this.imagesTree.InsertImage(Properties.Resources.EquipType_Common_16x16, "EquipType_Common_16x16", typeof(ObvaTo.Forms.Properties.Resources), 2);
            this.imagesTree.Images.SetKeyName(2, "EquipType_Common_16x16");
            this.imagesTree.InsertImage(Properties.Resources.EquipType_RootFolder_16x16, "EquipType_RootFolder_16x16", typeof(ObvaTo.Forms.Properties.Resources), 3);
            this.imagesTree.Images.SetKeyName(3, "EquipType_RootFolder_16x16");
            this.imagesTree.InsertImage(Properties.Resources.EquipType_ListOfEquips_16x16, "EquipType_ListOfEquips_16x16", typeof(ObvaTo.Forms.Properties.Resources), 4);
            this.imagesTree.Images.SetKeyName(4, "EquipType_ListOfEquips_16x16");

            // VspReportTaskEquipsControl
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ImagesTree = this.imagesTree;
            this.Name = "VspReportTaskEquipsControl";

            ((System.ComponentModel.ISupportInitialize)(this.imagesTree)).EndInit();

            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
