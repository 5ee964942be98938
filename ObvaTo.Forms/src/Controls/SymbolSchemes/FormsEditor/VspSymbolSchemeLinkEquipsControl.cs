/*
 * Builds a tree for picking an equipment and symbol scheme pair, with a fixed root over system
 * nodes, group connections, equipment, and one child per scheme each equipment can use. OnLoadData
 * loads every relevant object into one unit of work and adds equipment nodes. OnUpdateObjectNode
 * then resolves each node's parent, creating any missing ancestor on the way, and
 * OnFillObjectNodeSettings sets each node's image and caption. Sibling order comes from
 * CompareNodeValues. Data events handled in OnUpdateObject rebuild the affected branches, and all
 * lookups rely on objects belonging to Session.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Xpo;
using DevExpress.XtraBars;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Data;
using DevExpress.XtraTreeList.Nodes;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;
using ObvaTo.Services.Clients;
using ObvaTo.Forms.Controls;

namespace ObvaTo.Forms.Controls.SymbolSchemes.FormsEditor
{
    public class VspSymbolSchemeLinkEquipsControl : VspDataControlTree
    {
        /// <summary>
        /// Scheme and equipment taken from Params and cloned into Session; after loading they
        /// choose the node that is selected first.
        /// </summary>
        DbSymbolScheme SymbolScheme;
        DbEquip DbEquip;

        IContainer components;

        DevExpress.Utils.ImageCollection imagesTree;

        /// <summary>
        /// Sort rank per tag type, in the order added in the constructor: ObjectRoot 0,
        /// DbSystemNode 1, DbGroupConnection 2, DbEquip 3. Any other type, such as
        /// ObjectEquipSymbolScheme, gets the count 4 and sorts after them.
        /// </summary>
        readonly Dictionary<Type, int> nodeTypeOrders = new Dictionary<Type, int>();
        /// <summary>
        /// Fixed sort rank for individual tag objects; it is used only when both compared tags are
        /// keys here.
        /// </summary>
        readonly Dictionary<object, int> nodeValueOrders = new Dictionary<object, int>();

        /// <summary>
        /// Root object at the top of the tree; every system node is placed under it.
        /// </summary>
        ObjectRoot Object_SystemNodes = ObjectRoot.Equips;

        public VspSymbolSchemeLinkEquipsControl()
        {
            InitializeComponent();
            // The New, New sub, Open and Delete bar items are hidden from the bar.
            BarItemNew.Visibility = BarItemVisibility.Never;
            BarItemNewSub.Visibility = BarItemVisibility.Never;
            BarItemOpen.Visibility = BarItemVisibility.Never;
            BarItemDelete.Visibility = BarItemVisibility.Never;

            BarManager.ForceLinkCreate();

            // Each rank is the count at the time of insertion, so reordering these lines reorders
            // siblings of different types.
            nodeTypeOrders.Add(typeof(ObjectRoot), nodeTypeOrders.Count);
            nodeTypeOrders.Add(typeof(DbSystemNode), nodeTypeOrders.Count);
            nodeTypeOrders.Add(typeof(DbGroupConnection), nodeTypeOrders.Count);
            nodeTypeOrders.Add(typeof(DbEquip), nodeTypeOrders.Count);

            nodeValueOrders.Add(Object_SystemNodes, nodeValueOrders.Count);

            // Works with OnRemoveEmptyNode, which returns true only for root, system node and
            // group connection nodes.
            RemoveEmptyNodes = true;

            ColumnName = TreeListControl.Columns.Add();
            ColumnName.Name = "ColumnName";
            ColumnName.Caption = "Наименование";
            ColumnName.Visible = true;
            // Custom sort mode sends every comparison to TreeListControl_CompareNodeValues;
            // AllowSort false stops the user from changing the order.
            ColumnName.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
            ColumnName.SortOrder = System.Windows.Forms.SortOrder.Ascending;
            ColumnName.OptionsColumn.AllowSort = false;
            // The column holds strings, which the casts to string in the comparer depend on.
            ColumnName.UnboundType = UnboundColumnType.String;

            TreeListControl.OptionsView.ShowCheckBoxes = false;
            TreeListControl.OptionsView.AutoWidth = true;
            TreeListControl.OptionsMenu.EnableColumnMenu = false;
            TreeListControl.OptionsMenu.EnableFooterMenu = false;
            TreeListControl.OptionsSelection.MultiSelect = false;

            TreeListControl.CompareNodeValues += TreeListControl_CompareNodeValues;
            TreeListControl.BeforeCheckNode += TreeListControl_BeforeCheckNode;
        }

        void TreeListControl_CompareNodeValues(object sender, CompareNodeValuesEventArgs e)
        {
            // Nodes with different tag types are ordered by type rank. Nodes of the same type use
            // the value rank, or else their captions.
            if (e.Node1.Tag.GetType() != e.Node2.Tag.GetType())
            {
                // A type missing from nodeTypeOrders gets rank Count, so it sorts after every
                // listed type.
                if (!nodeTypeOrders.TryGetValue(e.Node1.Tag.GetType(), out var n1Order))
                    n1Order = nodeTypeOrders.Count;
                if (!nodeTypeOrders.TryGetValue(e.Node2.Tag.GetType(), out var n2Order))
                    n2Order = nodeTypeOrders.Count;

                e.Result = n1Order.CompareTo(n2Order);
            }
            else
            {
                // Both tags must be present. If only one is, the captions are compared with
                // CompareIC instead.
                if (nodeValueOrders.TryGetValue(e.Node1.Tag, out var nv1Order) && nodeValueOrders.TryGetValue(e.Node2.Tag, out var nv2Order))
                    e.Result = nv1Order.CompareTo(nv2Order);
                else
                    e.Result = ((string)e.NodeValue1).CompareIC((string)e.NodeValue2);
            }
        }

        void TreeListControl_BeforeCheckNode(object sender, CheckNodeEventArgs e)
        {
            // A disabled node cannot be checked, so the recursive update below is skipped for it.
            if (!TreeListControl.GetEnableNode(e.Node))
            {
                e.CanCheck = false;
                return;
            }

            // Wrapping the recursive check-state change in BeginUpdate/EndUpdate makes the tree
            // repaint once, not once per changed node.
            TreeListControl.BeginUpdate();
            TreeListControl.SetCheckStateWithRecursion(e);
            TreeListControl.EndUpdate();
        }

        protected override void OnLoadData()
        {
            // Data is loaded once; later calls return at once.
            if (IsDataLoaded)
                return;

            // Every object used below is cloned into this new unit of work, so that reference
            // comparisons in queries and node lookups see the same instances.
            Session = VspClient.Default.CreateUnitOfWork(true);
            foreach (object obj in Params.Objects)    
            {
                // If several objects of one type are passed, the last one wins.
                if (obj is DbSymbolScheme dbSS && dbSS != null)
                    SymbolScheme = VspDataHelper.CloneObject(Session, dbSS);
                if (obj is DbEquip dbEquip && dbEquip != null)
                    DbEquip = VspDataHelper.CloneObject(Session, dbEquip);
            }

            // The results are discarded; these queries only load the objects into Session before
            // the tree is built.
            Session.Query<DbSystemNode>().ToArray();
            Session.Query<DbEquipType>().ToArray();
            Session.Query<DbGroupConnection>().ToArray();

            var equips = Session.Query<DbEquip>().ToArray();
            Session.Query<DbSymbolScheme>().ToArray();
            Session.Query<DbSymbolSchemeEquip>().ToArray();

            BeginUpdate();

            // Only equipment with a group connection is added. UpdateEquipObjectNode skips
            // equipment without schemes, so ancestors appear only above equipment that has at
            // least one scheme.
            foreach (var dbEquip in equips.Where(it => it.GroupConnectionId != null))
                UpdateEquipObjectNode(dbEquip);

            TreeListNode ObjectNode_SystemNodes = null;
            if ((ObjectNode_SystemNodes = TreeListControl.ObjectNodes[Object_SystemNodes]) != null) ObjectNode_SystemNodes.Expanded = true;

            var nodesSystem = TreeListControl.ObjectNodes.GetObjectsByType<DbSystemNode>();
            if (nodesSystem != null)
                foreach (var node in nodesSystem.Values)
                    node.Expanded = true;

            EndUpdate();
            TreeListControl.ForceInitialize();
            TreeListControl.BestFitColumns(false);

            // With a scheme given, its pair with DbEquip is selected; otherwise the first visible
            // row gets focus.
            if (SymbolScheme != null)
            {
                SelectObject(new ObjectEquipSymbolScheme(SymbolScheme, DbEquip));
            }
            else
            {
                TreeListControl.FocusedNode = TreeListControl.GetNodeByVisibleIndex(0);
            }

            // OnUpdateObject handles four of these five classes directly; DbSymbolSchemeEquip is
            // not matched by any of its branches.
            VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Data);
            SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbSystemNode)));
            SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbGroupConnection)));
            SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbEquip)));

            SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbSymbolScheme)));
            SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbSymbolSchemeEquip)));

            SubscribeToUserObjectsChanged();
            // Set only after every step above has run.
            IsDataLoaded = true;
        }
        /// <summary>
        /// Clears the selection, then selects, reveals and focuses the node for obj when one
        /// exists.
        /// </summary>
        public void SelectObject(object obj)
        {
            TreeListNode NodeForSelect = null;
            if (obj != null)
            {
                // Node keys are objects of Session, so an object from another session is cloned
                // first or the lookup would miss it.
                if (obj.IsAssignableTo(typeof(IXPSimpleObject)) && ((IXPSimpleObject)obj).Session != Session)
                    obj = VspDataHelper.CloneObject(Session, (IXPSimpleObject)obj);

                NodeForSelect = TreeListControl.ObjectNodes.GetNodeByObject(obj);
            }

            TreeListControl.Selection.Clear();
            if (NodeForSelect != null)
            {
                TreeListControl.MakeNodeVisible(NodeForSelect);
                TreeListControl.Selection.Add(NodeForSelect);
                TreeListControl.FocusedNode = NodeForSelect;
            }
        }

        /// <summary>
        /// Обновление объекта
        /// </summary>
        TreeListNode UpdateEquipObjectNode(DbEquip dbEquip)
        {
            // Schemes come from two sources: schemes of the equipment's type marked
            // AvailableForAll, and link rows for schemes that are not AvailableForAll. With
            // neither, no node is made and null is returned.
            var eqSSs = Session.Query<DbSymbolScheme>().Where(it => it.EquipTypeId == dbEquip.EquipTypeId && it.AvailableForAll).ToArray();
            var eqSEs = Session.Query<DbSymbolSchemeEquip>().Where(it => it.EquipId == dbEquip && !it.SymbolSchemeId.AvailableForAll).ToArray();
            if (eqSSs.Count() == 0 && eqSEs.Count() == 0)
                return null;

            // The equipment node is created first; OnUpdateObjectNode builds its ancestors, and
            // each pair node below is then placed under it.
            var node = UpdateObjectNode(dbEquip);

            foreach (var eqSS in eqSSs)
                UpdateObjectNode(new ObjectEquipSymbolScheme() { Equip = dbEquip, SymbolScheme = eqSS } );

            foreach (var eqSE in eqSEs)
                UpdateObjectNode(new ObjectEquipSymbolScheme() { Equip = dbEquip, SymbolScheme = eqSE.SymbolSchemeId } );

            node.Expanded = true;
            return node;
        }

        /// <summary>
        /// Image indexes follow the insertion order in InitializeComponent: 0 system node, 1 group,
        /// 2 equipment, 3 root folder, 5 scheme. A type not listed leaves settings unchanged.
        /// </summary>
        protected override void OnFillObjectNodeSettings(ObjectNodeSettings settings, object obj, TreeListNode node, TreeListNode parentNode)
        {
            var type = obj.GetType();
            if (type == typeof(ObjectRoot))
            {
                settings.ImageIndex = 3;
                settings.Name = ((ObjectRoot)obj).Name;
                return;
            }

            if (type == typeof(DbSystemNode))
            {
                settings.ImageIndex = 0;
                settings.Name = ((DbSystemNode)obj).Name;
                return;
            }

            if (type == typeof(DbGroupConnection))
            {
                settings.ImageIndex = 1;
                settings.Name = ((DbGroupConnection)obj).Name;
                return;
            }

            if (type == typeof(DbEquip))
            {
                var dbEquip = (DbEquip)obj;
                settings.ImageIndex = 2;
                settings.Name = dbEquip.FullName;
                return;
            }

            if (type == typeof(ObjectEquipSymbolScheme))
            {
                settings.ImageIndex = 5;
                settings.Name = obj.ToString();
                return;
            }
        }

        protected override void OnUpdateObject(DataEventObjectInfo objectInfo)
        {
            if (objectInfo.Object.GetType() == typeof(DbSystemNode))
            {
                // A system node is refreshed only if it is already shown; a new one appears once
                // equipment beneath it gets a node.
                if (TreeListControl.ObjectNodes[objectInfo.Object] != null)
                    UpdateObjectNode(objectInfo.Object);
            }
            else if ((objectInfo.Object.GetType() == typeof(DbGroupConnection)) || (objectInfo.Object.GetType() == typeof(DbEquip)))
            {
                // A change to equipment is handled through its group connection, because the
                // number of equipment items in a group decides whether the group node is shown.
                var groupConnection = (objectInfo.Object.GetType() == typeof(DbGroupConnection)) ? (DbGroupConnection)objectInfo.Object : ((DbEquip)objectInfo.Object).GroupConnectionId;
                if (groupConnection != null)
                {
                    var equips = Session.Query<DbEquip>().Where(it => it.GroupConnectionId == groupConnection).ToArray();
                    foreach (var equip in equips)
                        UpdateEquipObjectNode(equip);

                    // A group marked IsAlone with exactly one equipment item is not shown and its
                    // equipment hangs under the system node. With two items, the group node stays.
                    if (!groupConnection.IsAlone || equips.Length != 1)
                    {
                        if (TreeListControl.ObjectNodes[groupConnection] != null)
                            UpdateObjectNode(groupConnection);
                    }
                    else
                    {
                        RemoveObjectNode(groupConnection);
                    }
                }
            }
            else if (objectInfo.Object.GetType() == typeof(DbSymbolScheme))
            {
                var dbSymbolScheme = (DbSymbolScheme)objectInfo.Object;
                // Changes to schemes that StatusInfo does not allow are ignored, and their
                // existing nodes stay as they are.
                if (StatusInfo.Default.IsAllowedSymbolScheme(dbSymbolScheme.Id))
                {
                    var nodesForUpdate = new HashSet<ObjectEquipSymbolScheme>();

                    ObjectEquipSymbolScheme[] ObjectsToRemove = null;
                    var ObjectNodesSymbolScheme = TreeListControl.ObjectNodes.GetObjectsByType(typeof(ObjectEquipSymbolScheme));
                    if (ObjectNodesSymbolScheme != null)
                        ObjectsToRemove = ObjectNodesSymbolScheme.Keys.OfType<ObjectEquipSymbolScheme>().Where(it => it.SymbolScheme == dbSymbolScheme).ToArray();

                    DbEquip[] dbEquips = null;
                    // The target equipment is every item of the scheme's type when it is
                    // AvailableForAll with a type, and otherwise the items linked through
                    // DbSymbolSchemeEquip rows.
                    if (dbSymbolScheme.AvailableForAll && dbSymbolScheme.EquipTypeId != null)
                        dbEquips = Session.Query<DbEquip>().Where(it => it.EquipTypeId == dbSymbolScheme.EquipTypeId).ToArray();
                    else 
                        dbEquips = Session.Query<DbSymbolSchemeEquip>().Where(it => it.SymbolSchemeId == dbSymbolScheme).ToArray().Select(it => it.EquipId).ToArray();

                    foreach (var dbEquip in dbEquips)
                        nodesForUpdate.Add(new ObjectEquipSymbolScheme() { Equip = dbEquip, SymbolScheme = dbSymbolScheme });

                    if (ObjectsToRemove != null)
                        foreach (var obj in ObjectsToRemove)
                        {   
                            // Contains uses ObjectEquipSymbolScheme's own equality; existing pairs
                            // no longer in the target set are removed.
                            if (!nodesForUpdate.Contains(obj))
                                TreeListControl.ObjectNodes.Remove(obj);
                        }

                    foreach (var nodeForUpdate in nodesForUpdate)
                        UpdateObjectNode(nodeForUpdate);
                }
            }
        }

        /// <summary>
        /// Chooses the parent for a new or updated node. A parent that is not yet in the tree is
        /// created through UpdateObjectNode, which recurses up to the root.
        /// </summary>
        protected override void OnUpdateObjectNode(Type objType, object obj, ref TreeListNode parentNode)
        {
            object parentObj = null;
            if (objType == typeof(DbSystemNode))
            {
                parentObj = Object_SystemNodes;
            }
            else if (objType == typeof(DbGroupConnection))
            {
                parentObj = ((DbGroupConnection)obj).SystemNodeId;
            }
            else if (objType == typeof(DbEquip))
            {
                // Equipment reaches this point only with a group connection, because of the filter
                // in OnLoadData and the null check in OnUpdateObject.
                var groupConnection = ((DbEquip)obj).GroupConnectionId;
                var equips = Session.Query<DbEquip>().Where(it => it.GroupConnectionId == groupConnection).ToArray();
                // Same rule as in OnUpdateObject: a lone group with one equipment item is skipped
                // as a parent.
                if (!groupConnection.IsAlone || equips.Length != 1)
                    parentObj = groupConnection;
                else 
                    parentObj = groupConnection.SystemNodeId;
            }
            else if (objType == typeof(ObjectEquipSymbolScheme))
            {
                var objTag = (ObjectEquipSymbolScheme)obj;
                // A pair sets parentNode directly to its equipment node; parentObj stays null, so
                // the lookup below is skipped.
                parentNode = TreeListControl.ObjectNodes[objTag.Equip];
                if (parentNode == null)
                    parentNode = UpdateObjectNode(objTag.Equip);
            }

            if (parentObj != null)
            {
                parentNode = TreeListControl.ObjectNodes[parentObj];
                if (parentNode == null)
                    parentNode = UpdateObjectNode(parentObj);
            }
        }

        /// <summary>
        /// Root, system node and group connection nodes return true; equipment, pairs and untagged
        /// nodes return false.
        /// </summary>
        protected override bool OnRemoveEmptyNode(TreeListNode node)
        { 
            if (node.Tag != null)
                if (node.Tag is ObjectRoot || node.Tag is DbSystemNode || node.Tag is DbGroupConnection)
                    return true;

            return false;
        }

        protected override void Dispose(bool disposing)
        {
            // components owns imagesTree, so disposing it releases the tree images.
            if (disposing && (components != null)) 
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Image order here fixes the indexes used in OnFillObjectNodeSettings, so inserting or
        /// moving an image shifts every icon.
        /// </summary>
        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspSymbolSchemeLinkEquipsControl));
            this.imagesTree = new DevExpress.Utils.ImageCollection(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.imagesTree)).BeginInit();
            this.SuspendLayout();
            // 
            // imagesTree
            // 
            this.imagesTree.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imagesTree.ImageStream")));
            this.imagesTree.InsertImage(ObvaTo.Forms.Properties.Resources.EquipType_SystemNode_16x16, "EquipType_SystemNode_16x16", typeof(ObvaTo.Forms.Properties.Resources), 0);
            this.imagesTree.Images.SetKeyName(0, "EquipType_SystemNode_16x16");
            this.imagesTree.InsertImage(ObvaTo.Forms.Properties.Resources.EquipType_Group_16x16, "EquipType_Group_16x16", typeof(ObvaTo.Forms.Properties.Resources), 1);
            this.imagesTree.Images.SetKeyName(1, "EquipType_Group_16x16");
            this.imagesTree.InsertImage(ObvaTo.Forms.Properties.Resources.EquipType_Common_16x16, "EquipType_Common_16x16", typeof(ObvaTo.Forms.Properties.Resources), 2);
            this.imagesTree.Images.SetKeyName(2, "EquipType_Common_16x16");
            this.imagesTree.InsertImage(ObvaTo.Forms.Properties.Resources.EquipType_RootFolder_16x16, "EquipType_RootFolder_16x16", typeof(ObvaTo.Forms.Properties.Resources), 3);
            this.imagesTree.Images.SetKeyName(3, "EquipType_RootFolder_16x16");
            this.imagesTree.InsertImage(ObvaTo.Forms.Properties.Resources.EquipType_ListOfEquips_16x16, "EquipType_ListOfEquips_16x16", typeof(ObvaTo.Forms.Properties.Resources), 4);
            this.imagesTree.Images.SetKeyName(4, "EquipType_ListOfEquips_16x16");
            this.imagesTree.InsertImage(ObvaTo.Forms.Properties.Resources.SymbolSchemaReal_16x16, "SymbolSchemaReal_16x16", typeof(ObvaTo.Forms.Properties.Resources), 5);
            this.imagesTree.Images.SetKeyName(5, "SymbolSchemaReal_16x16");
            // 
            // VspSymbolSchemeLinkEquipsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ImagesTree = this.imagesTree;
            this.Name = "VspSymbolSchemeLinkEquipsControl";
            ((System.ComponentModel.ISupportInitialize)(this.imagesTree)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
