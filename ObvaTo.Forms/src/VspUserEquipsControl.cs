/*
 * Shows the equipment hierarchy as a checkable tree so that one user's equipment and equipment
 * lists can be chosen. OnLoadData clones the user into a fresh unit of work and adds nodes for the
 * equipment lists and for equipment that has a group connection. It then ticks what the UserEquips
 * and UserEquipLists records already name. OnUpdateObjectNode decides each node's parent, and it
 * flattens a lone group holding one piece of equipment straight under its system node; the
 * data-event overrides keep that shape as records change. ApplyChanges turns the ticks back into
 * the three wrapper lists by flagging records removed or restored and by adding new ones.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Data.SpDef;
using DevExpress.XtraTreeList;

using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.StyleFormatConditions;
using DevExpress.Xpo.Metadata;
using ObvaTo.Services;
using ObvaTo.Services.Clients;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Tree control over its own session, whose node order comes from CompareNodeValues and whose
    /// node icons and captions come from OnFillObjectNodeSettings.
    /// </summary>
    public class VspUserEquipsControl : VspDataControlTree
    {
        /// <summary>
        /// Sets up the rank tables, toolbar items and the single name column, then hooks the sort
        /// and check handlers.
        /// </summary>
        public VspUserEquipsControl()
        {
            nodeTypesDictionary = new Dictionary<Type, int>();
            LevelsDictionary = new Dictionary<object, int>();
            SystemNode = ObjectTypeEx.AllNodes;
            GroupNode = ObjectTypeEx.GroupNode;

            InitializeComponent();

            this.InitializeLinks();
            BarItemNew.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
            BarItemNewSub.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
            BarItemOpen.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
            BarItemDelete.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;

            this.BarManager.ForceLinkCreate();
            // Rank of each tag type when two compared nodes differ in type: ObjectTypeEx 0,
            // DbSystemNode 1, DbGroupConnection 2, DbEquip 3. Any other type, DbEquipList
            // included, gets 4, the table's count, in CompareNodeValues.
            nodeTypesDictionary.Add(typeof(ObjectTypeEx), nodeTypesDictionary.Count);
            nodeTypesDictionary.Add(typeof(DbSystemNode), nodeTypesDictionary.Count);
            nodeTypesDictionary.Add(typeof(DbGroupConnection), nodeTypesDictionary.Count);
            nodeTypesDictionary.Add(typeof(DbEquip), nodeTypesDictionary.Count);
            // The two root folders: SystemNode sorts as level 0 and GroupNode as level 1, instead
            // of by name.
            LevelsDictionary.Add(SystemNode, LevelsDictionary.Count);
            LevelsDictionary.Add(GroupNode, LevelsDictionary.Count);

            // Lets OnRemoveEmptyNode decide which childless container nodes may be dropped.
            this.RemoveEmptyNodes = true;
            this.ColumnName = this.TreeListControl.Columns.Add();
            this.ColumnName.Caption = Strings.Name;
            this.ColumnName.Visible = true;
            // Custom sort hands every comparison to TreeListControl_CompareNodeValues, and
            // AllowSort false keeps the user from changing that order from the column header.
            this.ColumnName.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
            this.ColumnName.SortOrder = SortOrder.Ascending;
            this.ColumnName.OptionsColumn.AllowSort = false;

            // These check boxes are what UpdateCheckState sets and ApplyChanges reads, and the
            // BeforeCheckNode handler decides how a click spreads.
            this.TreeListControl.OptionsView.ShowCheckBoxes = true;
            this.TreeListControl.OptionsView.AutoWidth = false;
            

            this.TreeListControl.OptionsMenu.EnableColumnMenu = false;
            this.TreeListControl.OptionsMenu.EnableFooterMenu = false;

            this.TreeListControl.OptionsSelection.MultiSelect = true;

            this.TreeListControl.MultiCheck = true;
            this.TreeListControl.CompareNodeValues += this.TreeListControl_CompareNodeValues;
            this.TreeListControl.BeforeCheckNode += this.TreeListControl_BeforeCheckNode;
        }

        /// <summary>
        /// Type-to-rank table, used when two compared nodes carry tags of different types.
        /// </summary>
        private readonly Dictionary<Type, int> nodeTypesDictionary;
        /// <summary>
        /// Fixed order for the root folder objects, keyed by the ObjectTypeEx instances themselves.
        /// </summary>
        private readonly Dictionary<object, int> LevelsDictionary;
        private readonly ObjectTypeEx SystemNode;
        private readonly ObjectTypeEx GroupNode;
        /// <summary>
        /// Copy of the user from Params, cloned into this control's own session by OnLoadData.
        /// </summary>
        private DbUser DbUser;
        /// <summary>
        /// Measure schemes loaded on the first ApplyChanges call and reused on later calls.
        /// </summary>
        private List<DbMeasureScheme> DbMeasureSchemes;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Image list assigned to ImagesTree, whose indices 0 to 4 are the ImageIndex values set in
        /// OnFillObjectNodeSettings.
        /// </summary>
        private DevExpress.Utils.ImageCollection ITreeList;

        private void TreeListControl_BeforeCheckNode(object sender, CheckNodeEventArgs e)
        {
            // A disabled node refuses the check outright, so its state stays as it is.
            if (!this.TreeListControl.GetEnableNode(e.Node)) {
                e.CanCheck = false;
                return;
            }

            // Wrapping the recursive update in BeginUpdate and EndUpdate repaints the tree once,
            // after every affected node has changed.
            this.TreeListControl.BeginUpdate();

            this.TreeListControl.SetCheckStateWithRecursion(e);

            this.TreeListControl.EndUpdate();
        }

        private void TreeListControl_CompareNodeValues(object sender, CompareNodeValuesEventArgs e)
        {
            // Nodes of the same type are ordered by level when both are root folders, and
            // otherwise by name through StringHelper.CompareIC on the displayed values.
            if (e.Node1.Tag.GetType() == e.Node2.Tag.GetType()) {
                int num, num2;
                if (this.LevelsDictionary.TryGetValue(e.Node1.Tag, out num) && this.LevelsDictionary.TryGetValue(e.Node2.Tag, out num2)) {
                    e.Result = num.CompareTo(num2);
                    return;
                }
                e.Result = StringHelper.CompareIC((string)e.NodeValue1, (string)e.NodeValue2);
                return;
            }

            // Different types fall back to type rank. For a DbEquipList node against a DbEquip
            // node the ranks are 4 and 3, so the list sorts after the equipment.
            int value1, value2;
            if (!this.nodeTypesDictionary.TryGetValue(e.Node1.Tag.GetType(), out value1))
                value1 = this.nodeTypesDictionary.Count;
            if (!this.nodeTypesDictionary.TryGetValue(e.Node2.Tag.GetType(), out value2))
                value2 = this.nodeTypesDictionary.Count;

            e.Result = value1.CompareTo(value2);
        }

        protected override void OnLoadData()
        {
            // Loading runs once, because IsDataLoaded is set only at the very end, after the
            // subscriptions are registered.
            if (
IsDataLoaded)
                return;

            // The control works in its own unit of work, so the nodes and the cloned user share
            // one session.
            this.Session = VspClient.Default.CreateUnitOfWork(true);

            // Picks the DbUser out of Params.Objects, and if more than one is passed, the last one
            // wins.
            foreach (object obj in base.Params.Objects)

                if (obj is DbUser) {
                    DbUser = VspDataHelper.CloneObject((Session)this.Session, (DbUser)obj);
                }

            // Without a user the control cannot load, so it throws.
            if (DbUser == null)
                throw new ArgumentNullException("?????????????");

            var q1 = this.Session.Query<DbSystemNode>().ToArray();
            var q3 = this.Session.Query<DbEquipType>().ToArray();
            var q4 = this.Session.Query<DbGroupConnection>().ToArray();
            var q5 = this.Session.Query<DbEquip>().ToArray();
            var q7 = this.Session.Query<DbEquipList>().ToArray();

            this.BeginUpdate();
            // Every equipment list is passed to UpdateObjectNode, but equipment only when it
            // belongs to a group connection, since OnUpdateObjectNode finds an equipment's parent
            // through that connection.
            foreach (DbEquipList list in q7) {
                base.UpdateObjectNode(list);
            }
            foreach (DbEquip equip in q5.Where(it => it.GroupConnectionId != null)) {
                base.UpdateObjectNode(equip);
            }

            DevExpress.XtraTreeList.Nodes.TreeListNode node = null;
            // The two root folders and every system node start expanded, so the first level of
            // groups and equipment is visible.
            if ((node = TreeListControl.ObjectNodes[SystemNode]) != null)
                node.Expanded = true;
            if ((node = TreeListControl.ObjectNodes[GroupNode]) != null)
                node.Expanded = true;

            var nodes = TreeListControl.ObjectNodes.GetObjectsByType<DbSystemNode>();
            if (nodes != null) {
                foreach (var n in nodes.Values)
                    n.Expanded = true;
            }

            // Ticks are applied while updates are still suspended, so the tree repaints once with
            // the final check states.
            UpdateCheckState();

            this.EndUpdate();
            // Best fit and focusing the first visible row need the filled tree, so they come after
            // EndUpdate.
            this.TreeListControl.ForceInitialize();
            this.TreeListControl.BestFitColumns(false);
            this.TreeListControl.FocusedNode = this.TreeListControl.GetNodeByVisibleIndex(0);

            // From here the session receives database-changed events, and the four classes added
            // below are the ones whose changes this control reacts to.
            VspClient.Default.SubscribeToDataEvents((Session)Session, this, SubscriberTarget.DatabaseChanged);

            this.SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbEquipList)));
            this.SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbSystemNode)));
            this.SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbGroupConnection)));
            this.SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbEquip)));

            base.IsDataLoaded = true;
        }

        /// <summary>
        /// Ticks the nodes for the user's existing equipment and equipment lists. It does nothing
        /// until the session, both record lists and the tree exist. Records whose object or node is
        /// missing are skipped, and so are records marked removed.
        /// </summary>
        public void UpdateCheckState()
        {
            if (this.Session == null)
                return;
            if (this.UserEquips == null)
                return;
            if (this.UserEquipLists == null)
                return;
            if (this.TreeListControl == null)
                return;

            foreach (WrapUserEquip wrap in this.UserEquips) {
                if (wrap.IsRemoved)
                    continue;

                // The second argument true makes XPO read the record from the data store instead
                // of reusing a cached copy.
                DbEquip equip = ((Session)this.Session).GetObjectByKey<DbEquip>(wrap.EquipId, true);
                if (equip == null)
                    continue;

                DevExpress.XtraTreeList.Nodes.TreeListNode node = this.TreeListControl.ObjectNodes[equip];
                if (node == null)
                    continue;

                // Uses the same recursive check call as the BeforeCheckNode handler, so a tick set
                // here spreads the way a user's click does.
                this.TreeListControl.SetCheckStateWithRecursion(node, CheckState.Checked, null);
            }

            foreach (WrapUserEquipList wrap in this.UserEquipLists) {
                if (wrap.IsRemoved)
                    continue;

                // Lists are handled like equipment: each is looked up by EquipListId, its node is
                // found, and then it is ticked.
                DbEquipList equipList = ((Session)this.Session).GetObjectByKey<DbEquipList>(wrap.EquipListId, true);
                if (equipList == null)
                    continue;

                DevExpress.XtraTreeList.Nodes.TreeListNode node = this.TreeListControl.ObjectNodes[equipList];
                if (node == null)
                    continue;

                this.TreeListControl.SetCheckStateWithRecursion(node, CheckState.Checked, null);
            }


        }

        /// <summary>
        /// Rewrites UserEquips, UserEquipLists and UserMeasureSchemes from the current ticks. All
        /// three lists must already be set, because they are flagged and searched without null
        /// checks.
        /// </summary>
        internal void ApplyChanges()
        {
            // Any node that is not unchecked counts, so an indeterminate equipment or list node is
            // treated as chosen too.
            var allNodes = this.TreeListControl.GetAllNodes().Where(c => c.CheckState != CheckState.Unchecked).ToList();

            var equips = new List<DbEquip>();
            var equipLists = new List<DbEquipList>();
            var measureSchemes = new List<DbMeasureScheme>();
            foreach (TreeListNode node in allNodes) {
                if (node.Tag is DbEquip) {
                    equips.Add((DbEquip)node.Tag);
                }
                else if (node.Tag is DbEquipList) {
                    equipLists.Add((DbEquipList)node.Tag);
                }
            }
            // Every existing record is first flagged removed, and only records that match a
            // still-ticked object are restored below. Unticked items therefore stay in the lists,
            // flagged removed.
            this.UserEquips.ForEach(c => c.IsRemoved = true);
            this.UserEquipLists.ForEach(c => c.IsRemoved = true);
            this.UserMeasureSchemes.ForEach(c => c.IsRemoved = true);

            // The scheme list is fetched once and then reused on later calls, even if the schemes
            // change in between.
            if (DbMeasureSchemes == null) {
                this.DbMeasureSchemes = this.Session.Query<DbMeasureScheme>().ToList();
            }

            // Example: ticked equipment 7 that already has a record for 7 gets that record
            // restored, while ticked equipment 9 with no record gets a new WrapUserEquip whose
            // EquipId is 9.
            foreach (var equip in equips) {
                var wrap = this.UserEquips.FirstOrDefault(c => c.EquipId == equip.Id);
                if (wrap != null) {
                    wrap.IsRemoved = false;
                }
                else {
                    wrap = new WrapUserEquip(null);
                    wrap.EquipId = equip.Id;
                    this.UserEquips.Add(wrap);
                }

                // Only the first scheme whose NodeEquipId points at this equipment is restored or
                // added, because the break skips any further matches. Equipment with no such
                // scheme adds none.
                foreach (var dbMeasureScheme in DbMeasureSchemes) {
                    if (dbMeasureScheme.NodeEquipId?.EquipId == equip) {
                        var userWrap = this.UserMeasureSchemes.FirstOrDefault(c => c.MeasureSchemeId == dbMeasureScheme.Id);
                        if (userWrap != null) {
                            userWrap.IsRemoved = false;
                        }
                        else {
                            userWrap = new WrapUserMeasureScheme(null);
                            userWrap.MeasureSchemeId = dbMeasureScheme.Id;
                            UserMeasureSchemes.Add(userWrap);
                        }
                        break;
                    }
                }
            }

            // Equipment lists follow the same restore-or-add rule, but they bring no measure
            // schemes with them.
            foreach (var equipList in equipLists) {
                var wrap = this.UserEquipLists.FirstOrDefault(c => c.EquipListId == equipList.Id);
                if (wrap != null) {
                    wrap.IsRemoved = false;
                }
                else {
                    wrap = new WrapUserEquipList(null);
                    wrap.EquipListId = equipList.Id;
                    this.UserEquipLists.Add(wrap);
                }
            }
        }

        /// <summary>
        /// Gives each node kind its icon and caption: folders 3, equipment lists 4, system nodes 0,
        /// group connections 1, and equipment 2 with its FullName. A tag of any other type leaves
        /// the settings untouched.
        /// </summary>
        protected override void OnFillObjectNodeSettings(ObjectNodeSettings settings, object obj, DevExpress.XtraTreeList.Nodes.TreeListNode node, DevExpress.XtraTreeList.Nodes.TreeListNode parentNode)
        {
            Type objType = obj.GetType();
            if (objType == typeof(ObjectTypeEx)) {
                settings.ImageIndex = 3;
                settings.Name = ((ObjectTypeEx)obj).Name;
            }
            else if (objType == typeof(DbEquipList)) {
                settings.ImageIndex = 4;
                settings.Name = ((DbEquipList)obj).Name;
            }
            else if (objType == typeof(DbSystemNode)) {
                settings.ImageIndex = 0;
                settings.Name = ((DbSystemNode)obj).Name;
            }
            else if (objType == typeof(DbGroupConnection)) {
                settings.ImageIndex = 1;
                settings.Name = ((DbGroupConnection)obj).Name;
            }
            else if (objType == typeof(DbEquip)) {
                DbEquip e = (DbEquip)obj;
                settings.ImageIndex = 2;
                settings.Name = e.FullName;
            }
        }

        /// <summary>
        /// Only subscription classes matter here. Removing equipment may change the shape of its
        /// group, so the group and its remaining equipment are refreshed; any other object just
        /// loses its node.
        /// </summary>
        protected override void OnRemoveObject(DataEventObjectInfo objectInfo, bool isSubscriptionClass)
        {
            if (!isSubscriptionClass)
                return;

            if (objectInfo.Object.GetType() == typeof(DbEquip)) {

                DbEquip equip = (DbEquip)objectInfo.Object;
                RemoveObjectNode(equip);

                // A missing or deleted group needs no refresh.
                DbGroupConnection groupConnection = equip.GroupConnectionId;
                if (groupConnection != null && !groupConnection.IsDeleted) {

                    // The remaining members are refreshed first, so OnUpdateObjectNode can give
                    // them their new parent before the group node itself is removed or refreshed.
                    var q5 = this.Session.Query<DbEquip>().ToArray();
                    var q6 = q5.Where(x => x.GroupConnectionId == groupConnection).ToArray();

                    foreach (DbEquip e in q5.Where(x => x.GroupConnectionId == groupConnection))
                        UpdateObjectNode(e);

                    // A lone group left with exactly one piece of equipment is not shown, and that
                    // equipment sits directly under the group's system node instead.
                    if (groupConnection.IsAlone && q6.Length == 1) {
                        RemoveObjectNode(groupConnection);
                    }
                    else {
                        // Here the group is refreshed only if it already has a node.
                        if (this.TreeListControl.ObjectNodes[groupConnection] != null)
                            UpdateObjectNode(groupConnection);
                    }
                }
            }
            else
                RemoveObjectNode(objectInfo.Object);
        }

        /// <summary>
        /// Reacts to edits of subscription classes, and rebuilds the group shape when equipment or
        /// a group connection changes.
        /// </summary>
        protected override void OnUpdateObject(DataEventObjectInfo objectInfo, bool isSubscriptionClass)
        {
            if (!isSubscriptionClass)
                return;

            if (objectInfo.Object.GetType() == typeof(DbEquipList)) {
                UpdateObjectNode(objectInfo.Object);
            }
            else if (objectInfo.Object.GetType() == typeof(DbSystemNode)) {
                // System nodes are refreshed only when they are already shown, so an edit to a
                // system node alone does not add it to the tree.
                if (this.TreeListControl.ObjectNodes[objectInfo.Object] != null)
                    UpdateObjectNode(objectInfo.Object);
            }
            else if (objectInfo.Object.GetType() == typeof(DbGroupConnection)
                || objectInfo.Object.GetType() == typeof(DbEquip)) {

                // A changed group is used directly, and changed equipment leads to its group.
                // Equipment with no group is ignored here, as it is on load.
                DbGroupConnection groupConnection = objectInfo.Object.GetType() == typeof(DbGroupConnection)
                    ? (DbGroupConnection)objectInfo.Object : ((DbEquip)objectInfo.Object).GroupConnectionId;

                if (groupConnection != null) {

                    // Same regrouping as in OnRemoveObject. Example: a lone group that gains a
                    // second member goes from q6.Length 1 to 2, so it keeps its node and both
                    // members go under it.
                    var q5 = this.Session.Query<DbEquip>().ToArray();
                    var q6 = q5.Where(x => x.GroupConnectionId == groupConnection).ToArray();

                    foreach (DbEquip e in q5.Where(x => x.GroupConnectionId == groupConnection))
                        UpdateObjectNode(e);

                    if (groupConnection.IsAlone && q6.Length == 1) {
                        RemoveObjectNode(groupConnection);
                    }
                    else {
                        if (this.TreeListControl.ObjectNodes[groupConnection] != null)
                            UpdateObjectNode(groupConnection);
                    }

                    
                }
            }
        }

        /// <summary>
        /// Chooses the parent key: system nodes go under the SystemNode folder and groups under
        /// their system node. Equipment goes under its group, or under the group's system node when
        /// the group is lone with one member; other types keep the parent passed in.
        /// </summary>
        protected override void OnUpdateObjectNode(Type objType, object obj, ref DevExpress.XtraTreeList.Nodes.TreeListNode parentNode)
        {
            object objectKey = null;

            if (objType == typeof(DbSystemNode))
                objectKey = SystemNode;
            else if (objType == typeof(DbGroupConnection))
                objectKey = ((DbGroupConnection)obj).SystemNodeId;
            else if (objType == typeof(DbEquip)) {
                var groupConnection = ((DbEquip)obj).GroupConnectionId;

                // Equipment passed here must have a group connection, and the load and update
                // paths above only pass such equipment.
                var q5 = this.Session.Query<DbEquip>().ToArray();
                var q6 = q5.Where(x => x.GroupConnectionId == groupConnection).ToArray();
                if (groupConnection.IsAlone && q6.Length == 1) {
                    objectKey = groupConnection.SystemNodeId;
                }
                else {
                    objectKey = groupConnection;
                }
            }
            // A parent with no node yet is created through UpdateObjectNode, which runs this
            // method again for it. Equipment can thus pull in its group, the group its system
            // node, and that node the root folder.
            if (objectKey != null) {
                parentNode = this.TreeListControl.ObjectNodes[objectKey];
                if (parentNode == null)
                    parentNode = UpdateObjectNode(objectKey);
            }
        }

        /// <summary>
        /// Answers true for root folders, system nodes and group connections, the containers that
        /// may be dropped once empty. Equipment, equipment lists and untagged nodes are kept.
        /// </summary>
        protected override bool OnRemoveEmptyNode(DevExpress.XtraTreeList.Nodes.TreeListNode node)
        {
            if (node.Tag != null) {
                if (node.Tag is ObjectTypeEx
                    || node.Tag is DbSystemNode
                    || node.Tag is DbGroupConnection) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Releases the designer components before the base control disposes its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspUserEquipsControl));
            this.ITreeList = new DevExpress.Utils.ImageCollection();
            ((System.ComponentModel.ISupportInitialize)(this.ITreeList)).BeginInit();
            this.SuspendLayout();
            // 
            // ITreeList
            // 
            this.ITreeList.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("ITreeList.ImageStream")));
            this.ITreeList.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipType_SystemNode_16x16, "Root", typeof(global::ObvaTo.Forms.Properties.Resources), 0);
            this.ITreeList.Images.SetKeyName(0, "Root");
            this.ITreeList.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipType_Group_16x16, "Node", typeof(global::ObvaTo.Forms.Properties.Resources), 1);
            this.ITreeList.Images.SetKeyName(1, "Node");
            this.ITreeList.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipType_Common_16x16, "Leaf", typeof(global::ObvaTo.Forms.Properties.Resources), 2);
            this.ITreeList.Images.SetKeyName(2, "Leaf");
            this.ITreeList.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipType_RootFolder_16x16, "Folder", typeof(global::ObvaTo.Forms.Properties.Resources), 3);
            this.ITreeList.Images.SetKeyName(3, "Folder");
            this.ITreeList.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipType_ListOfEquips_16x16, "Group", typeof(global::ObvaTo.Forms.Properties.Resources), 4);
            this.ITreeList.Images.SetKeyName(4, "Group");
            
            // 
            // VspUserEquipsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ImagesTree = this.ITreeList;
            this.Name = "VspUserEquipsControl";
            ((System.ComponentModel.ISupportInitialize)(this.ITreeList)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Equipment records of the user, set by the caller before UpdateCheckState or
        /// ApplyChanges; UpdateCheckState does nothing while this list is null.
        /// </summary>
        internal List<WrapUserEquip> UserEquips { get; set; }
        /// <summary>
        /// Equipment list records of the user, set and used in the same way as UserEquips.
        /// </summary>
        internal List<WrapUserEquipList> UserEquipLists { get; set; }
        /// <summary>
        /// Measure scheme records of the user, which only ApplyChanges changes here.
        /// </summary>
        internal List<WrapUserMeasureScheme> UserMeasureSchemes { get; set; }
    }
}
