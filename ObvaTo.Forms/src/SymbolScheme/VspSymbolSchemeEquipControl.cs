/*
 * Shows a tree of system nodes, their connection groups and the meters in each group, and keeps it
 * in step with data change events. FillData loads the tree once through OnLoadData, which shows
 * everything, one system node, one group, or only the meters placed on a symbol scheme. For each
 * node, the base tree calls OnUpdateObjectNode to choose its parent and OnFillObjectNodeSettings
 * to choose its icon and caption, and missing parents are created along the way. A group marked
 * IsAlone that holds exactly one meter is left out, and its meter hangs directly under the system
 * node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList;
using DevExpress.Data;
using DevExpress.Xpo;

using ObvaTo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;
using ObvaTo.Services.Clients;
using ObvaTo.Forms.Properties;
using System.ComponentModel;
using DevExpress.XtraGrid.Menu;

namespace ObvaTo.Forms.SymbolScheme
{
	public class VspSymbolSchemeEquipControl : VspDataControlTree
	{
        #region Variables
		private DevExpress.XtraTreeList.Nodes.TreeListNode nodeEquipLists;
        private DevExpress.XtraTreeList.Nodes.TreeListNode nodeSystemNodes;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Rank of each node type for ordering siblings of different types; a type with no entry
        /// ranks after all listed types.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private Dictionary<Type, int> nodeTypeOrders = new Dictionary<Type, int>();
        /// <summary>
        /// Explicit sort position of individual tagged objects; it applies only when both compared
        /// objects have an entry.
        /// </summary>
        private Dictionary<object, int> nodeValueOrders = new Dictionary<object, int>();
        private DevExpress.Utils.ImageCollection imagesTree;
        #endregion

        #region Constructors

        public VspSymbolSchemeEquipControl()
		{
			this.InitializeComponent();

			// The name column is unbound and sorted ascending by the custom handler; AllowSort is
			// off, so the user cannot change that order.
			this.ColumnName = this.TreeListControl.Columns.Add();
            this.ColumnName.Name = "ColumnName";
            this.ColumnName.Caption = "Наименование";
            this.ColumnName.Visible = true;
            this.ColumnName.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
            this.ColumnName.SortOrder = SortOrder.Ascending;
            this.ColumnName.OptionsColumn.AllowSort = false;
            this.ColumnName.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.String;

			this.TreeListControl.CompareNodeValues += TreeListControl_CompareNodeValues;
		}
        #endregion

        #region Properties
        #endregion

        #region Методы

        /// <summary>
        /// A second call does nothing, because OnLoadData returns once IsDataLoaded is set.
        /// </summary>
        public void FillData(object obj)
        {
            this.OnLoadData(obj);
        }

        #endregion

        #region Session

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Clears the session before the base class disposes.
                this.Session = null;

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        protected override void OnCreateSession()
        {
            // The session is created only once, so later calls keep the existing unit of work and
            // its subscriptions.
            if (this.Session == null)
            {
                this.Session = VspClient.Default.CreateUnitOfWork(true);
                VspClient.Default.SubscribeToDataEvents(this.Session, this, SubscriberTarget.Named);

                // Adds the persistent classes for system nodes, groups and meters to
                // SubscriptionClasses.
                this.SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbSystemNode)));
                this.SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbGroupConnection)));
                this.SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbEquip)));
            }
        }

        #endregion

        #region TreeListNode

        protected void OnLoadData(object obj)
        {
            // The tree is built only once; later data changes arrive through OnUpdateObject
            // instead.
            if (this.IsDataLoaded)
                return;

            // obj must not be null, because its runtime type is read below to choose what to show.
            this.OnCreateSession();

            var dbEquipTypes = this.Session.Query<DbEquipType>().ToArray();
            var dbSystemNodes = this.Session.Query<DbSystemNode>().ToArray();
            // Groups are keyed by their system node and meters by their group. Meters without a
            // group are dropped, so they never appear in this tree.
            var dictDbGroupConnections = this.Session.Query<DbGroupConnection>().ToArray().GroupBy(it => it.SystemNodeId).ToDictionary(it => it.Key, it => it.ToArray());
            var dictDbEquips = this.Session.Query<DbEquip>().ToArray().Where(c => c.GroupConnectionId != null).GroupBy(it => it.GroupConnectionId).ToDictionary(it => it.Key, it => it.ToArray());

            // All nodes are added inside BeginUpdate/EndUpdate, so the tree redraws once.
            this.BeginUpdate();
            DbGroupConnection[] dbGroupConnections = null;
            DbEquip[] dbEquips = null;

            if (obj.GetType() == typeof(DbSystemNode))
            {
                // Looks the system node up again by Id, so the tree holds the instance from this
                // control's own session.
                var currDbSystemNode = this.Session.Query<DbSystemNode>().FirstOrDefault(it => it.Id == ((DbSystemNode)obj).Id);
                this.UpdateObjectNode(currDbSystemNode);
                if (dictDbGroupConnections.TryGetValue(currDbSystemNode, out dbGroupConnections))
                {
                    foreach (var dbGroupConnection in dbGroupConnections)
                    {
                        dictDbEquips.TryGetValue(dbGroupConnection, out dbEquips);
                        // The group node is added unless the group is IsAlone and holds exactly
                        // one meter. Example: an IsAlone group with one meter is hidden and that
                        // meter goes under the system node; with two meters the group is shown.
                        if (!dbGroupConnection.IsAlone || dbEquips == null || dbEquips.Length != 1)
                        {
                            this.UpdateObjectNode(dbGroupConnection);
                        }
                        if (dbEquips != null && dbEquips.Length > 0)
                        {
                            foreach (var dbEquip in dbEquips)
                            {
                                this.UpdateEquipObjectNode(dbEquip);
                            }
                        }
                    }
                }
            }
            else if (obj.GetType() == typeof(DbGroupConnection))
            {
                // Only this group and its meters are loaded; OnUpdateObjectNode still creates the
                // parent system node as needed.
                var dbGroupConnection = this.Session.Query<DbGroupConnection>().FirstOrDefault(it => it.Id == ((DbGroupConnection)obj).Id);
                dictDbEquips.TryGetValue(dbGroupConnection, out dbEquips);
                if (!dbGroupConnection.IsAlone || dbEquips == null || dbEquips.Length != 1)
                {
                    this.UpdateObjectNode(dbGroupConnection);
                }
                if (dbEquips != null && dbEquips.Length > 0)
                {
                    foreach (var dbEquip in dbEquips)
                    {
                        this.UpdateEquipObjectNode(dbEquip);
                    }
                }
            }
            else if (obj.GetType() == typeof(WrapSymbolScheme))
            {
                // Only the meters placed on the scheme are shown. Each group is collected once,
                // even when several of its meters are on the scheme.
                var dbEquips_ = new List<DbEquip>();
                var dbGroupConnections_ = new List<DbGroupConnection>();
                foreach (var wrapEquip in ((WrapSymbolScheme)obj).ObjectEquips.Values) //обошли ObjectEquip
                {
                    var dbEquip = this.Session.GetObjectByKey<DbEquip>(wrapEquip.EquipId);
                    // Finds the group whose meter list contains this meter. If none matches, the
                    // default pair gives a null key, and the meter is skipped.
                    var dbGroupConnection = dictDbEquips.Where(c => c.Value.Contains(dbEquip)).FirstOrDefault().Key;
                    if (dbGroupConnection == null)
                    {
                        continue;
                    }
                    if (!dbGroupConnections_.Contains(dbGroupConnection))
                    {
                        dbGroupConnections_.Add(dbGroupConnection);
                    }
                    dbEquips_.Add(dbEquip);
                }

                // Groups are added before meters, so a meter's group node is usually already there
                // when the meter is placed. This branch does not apply the IsAlone check.
                foreach (var dbGroupConnection in dbGroupConnections_)
                {
                    this.UpdateObjectNode(dbGroupConnection);
                }
                foreach (var dbEquip in dbEquips_)
                {
                    this.UpdateEquipObjectNode(dbEquip);
                }
            }
            else
            {
                // Any other object type loads the full tree: every system node, its groups and
                // their meters.
                foreach (var dbSystemNode in dbSystemNodes)
                {
                    if ((obj.GetType() != typeof(DbSystemNode)) || ((DbSystemNode)obj == dbSystemNode))
                    {
                        this.UpdateObjectNode(dbSystemNode);
                        if (dictDbGroupConnections.TryGetValue(dbSystemNode, out dbGroupConnections))
                        {
                            foreach (var dbGroupConnection in dbGroupConnections)
                            {
                                dictDbEquips.TryGetValue(dbGroupConnection, out dbEquips);
                                if (!dbGroupConnection.IsAlone || dbEquips == null || dbEquips.Length != 1)
                                {
                                    this.UpdateObjectNode(dbGroupConnection);
                                }
                                if (dbEquips != null && dbEquips.Length > 0)
                                {
                                    foreach (var dbEquip in dbEquips)
                                    {
                                        this.UpdateEquipObjectNode(dbEquip);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Expanding happens before EndUpdate, so the expanded tree is drawn in a single pass.
            this.TreeListControl.ExpandAll();
            this.EndUpdate();

            // ForceInitialize builds the nodes before the column widths are fitted and the first
            // visible row is looked up.
            this.TreeListControl.ForceInitialize();
            this.TreeListControl.BestFitColumns(false);
            var nodeFocused = TreeListControl.GetNodeByVisibleIndex(0);
            // Focuses the first visible row. If it already has focus, the selection event is
            // raised directly, so listeners hear about the selection either way.
            if (this.TreeListControl.FocusedNode != nodeFocused)
            {
                this.TreeListControl.FocusedNode = this.TreeListControl.GetNodeByVisibleIndex(0);
            }
            else
            {
                this.RaiseSelectionChanged();
            }
            // Listening for user object changes starts only after the first load, and IsDataLoaded
            // is set last.
            this.SubscribeToUserObjectsChanged();
            this.IsDataLoaded = true;
        }

        protected override void OnFillObjectNodeSettings(ObjectNodeSettings settings, object obj, TreeListNode node, TreeListNode parentNode)
        {
            //Присваиваем ObjectNodeSettings полям в зависимости от типов
            var t = obj.GetType();
            // Each image index points into imagesTree: 0 system node, 1 group, 2 meter, 3 root
            // folder, 4 meter list. Any other object type throws.
            if (t == typeof(ObjectRoot))
            {
                settings.ImageIndex = 3;
                settings.Name = ((ObjectRoot)obj).Name;
            }
            else if (t == typeof(DbEquipList))
            {
                settings.ImageIndex = 4;
                settings.Name = ((DbEquipList)obj).Name;
            }
            else if (t == typeof(DbSystemNode))
            {
                settings.ImageIndex = 0;
                settings.Name = ((DbSystemNode)obj).Name;
            }
            else if (t == typeof(DbGroupConnection))
            {
                settings.ImageIndex = 1;
                settings.Name = ((DbGroupConnection)obj).Name;
            }
            else if (t == typeof(DbEquip))
            {
                var dbEquip = (DbEquip)obj;
                settings.ImageIndex = 2;
                // Meters use FullName, while every other type uses Name.
                settings.Name = dbEquip.FullName;
            }
            else
            {
                throw new Exception("Неизвестный obj");
            }
        }

        protected override void OnUpdateObject(DataEventObjectInfo objectInfo)
        {
            //обновляем объекты, если значения полей есть в списке доступных при авторизации
            if (objectInfo.Object.GetType() == typeof(DbSystemNode))
            {
                // System node changes are shown only if the current user may see that node.
                if (StatusInfo.Default.IsAllowedSystemNode(((DbSystemNode)objectInfo.Object).Id))
                {
                    this.UpdateObjectNode(objectInfo.Object);
                }
            }
            else if (objectInfo.Object.GetType() == typeof(DbGroupConnection) || objectInfo.Object.GetType() == typeof(DbEquip))
            {
                // A change to a meter is handled as a change to its group. A meter with no group
                // is ignored.
                var groupConnection = objectInfo.Object.GetType() == typeof(DbGroupConnection) ? (DbGroupConnection)objectInfo.Object : ((DbEquip)objectInfo.Object).GroupConnectionId;
                if (groupConnection != null && StatusInfo.Default.IsAllowedGroupConnection(groupConnection.Id))
                {
                    // Reloads every meter in the group, so the group rule below uses the current
                    // count. The count includes meters the user may not see.
                    var dbEquips = this.Session.Query<DbEquip>().Where(it => it.GroupConnectionId == groupConnection).ToArray();
                    foreach (var dbEquip in dbEquips)
                    {
                        if (StatusInfo.Default.IsAllowedEquip(dbEquip.Id))
                        {
                            this.UpdateEquipObjectNode(dbEquip);
                        }
                    }
                    // Applies the IsAlone rule again after the change. If a group drops to one
                    // meter, its node is removed and the meter is re-parented under the system
                    // node.
                    if (!groupConnection.IsAlone || dbEquips.Length != 1)
                    {
                        this.UpdateObjectNode(groupConnection);
                    }
                    else
                    {
                        this.TreeListControl.ObjectNodes.Remove(groupConnection);
                    }
                }
            }
        }

        /// <summary>
        /// Sets parentNode through the ref parameter. A missing parent is created first by a
        /// recursive UpdateObjectNode, so a child can arrive before its parent.
        /// </summary>
        protected override void OnUpdateObjectNode(Type objType, object obj, ref TreeListNode parentNode)
        {
            // Meter lists and system nodes hang under the two fixed top nodes held in fields.
            if (objType == typeof(DbEquipList))
            {
                parentNode = this.nodeEquipLists;
            }
            else if (objType == typeof(DbSystemNode))
            {
                parentNode = this.nodeSystemNodes;
            }
            else if (objType == typeof(DbGroupConnection))
            {
                var dbSystemNode = ((DbGroupConnection)obj).SystemNodeId;
                parentNode = this.TreeListControl.ObjectNodes[dbSystemNode];
                if (parentNode == null)
                {
                    parentNode = this.UpdateObjectNode(dbSystemNode);
                }
            }
            else if (objType == typeof(DbEquip))
            {
                var dbEquip = (DbEquip)obj;
                // A meter whose EquipId is set and allowed for the user is nested under that
                // EquipId object's node. Otherwise it goes under its group, or under the system
                // node when the group is hidden.
                if (dbEquip.EquipId != null && StatusInfo.Default.IsAllowedEquip(dbEquip.EquipId.Id))
                {
                    parentNode = this.TreeListControl.ObjectNodes[dbEquip.EquipId];
                    if (parentNode == null)
                    {
                        parentNode = this.UpdateObjectNode(dbEquip.EquipId);
                    }
                }
                else
                {
                    var groupConnection = ((DbEquip)obj).GroupConnectionId;

                    // The meters are counted from the session, so this agrees with the count
                    // OnUpdateObject uses for the same group.
                    var dbDevices = this.Session.Query<DbEquip>().Where(it => it.GroupConnectionId == groupConnection).ToArray();
                    if (!groupConnection.IsAlone || dbDevices.Length != 1)
                    {
                        parentNode = this.TreeListControl.ObjectNodes[groupConnection];
                        if (parentNode == null)
                        {
                            parentNode = this.UpdateObjectNode(groupConnection);
                        }
                    }
                    else
                    {
                        //если groupConnection создали только потому, что добавили прибор, то отображаем прибор
                        parentNode = this.TreeListControl.ObjectNodes[groupConnection.SystemNodeId];
                        if (parentNode == null)
                        {
                            parentNode = this.UpdateObjectNode(groupConnection.SystemNodeId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the node that UpdateObjectNode created or updated for the meter.
        /// </summary>
        private TreeListNode UpdateEquipObjectNode(DbEquip dbEquip)
        {
            return this.UpdateObjectNode(dbEquip);
        }

        #endregion

        #region Форматирование ячеек грида и сортировка

        private void TreeListControl_CompareNodeValues(object sender, CompareNodeValuesEventArgs e)
        {
            //если типы объектов в гриде одинаковые, то сортируем по наименованию/значению
            //если разные, то по порядке типа объектов
            //
            //в дочерних node передается родительский Name. Если сортировать по текущему Tag.GetType(),
            //то все дочерние элементы будут вставлены сразу же после родительских, а не в конец списка как положено.
            //Т.е. может получиться так:
            //    Счетчики
            //        Название 1
            //        Название 2
            //        Название a
            //        Название 5
            //        Прибор 2
            //    Прибор 1
            //
            //для группировки nodes следует сравнивать Tag.GetType(), который для дочерних равен их типу, а не ParentNode
            if (e.Node1.Tag.GetType() == e.Node2.Tag.GetType())
            {
                // Objects of the same type are ordered by their explicit entries if both have one.
                // Otherwise they compare by name, ignoring case.
                if (this.nodeValueOrders.TryGetValue(e.Node1.Tag, out var order1) && this.nodeValueOrders.TryGetValue(e.Node2.Tag, out var order2))
                {
                    e.Result = order1.CompareTo(order2);
                }
                else
                {
                    e.Result = StringHelper.CompareIC((string)e.NodeValue1, (string)e.NodeValue2);
                }
            }
            else
            {
                // For different types, an unlisted type gets Count as its rank. Example: with two
                // listed types ranked 0 and 1, an unlisted type ranks 2 and sorts after both, and
                // two unlisted types compare as equal.
                if (!this.nodeTypeOrders.TryGetValue(e.Node1.Tag.GetType(), out var order1))
                {
                    order1 = this.nodeTypeOrders.Count;
                }
                if (!this.nodeTypeOrders.TryGetValue(e.Node2.Tag.GetType(), out var order2))
                {
                    order2 = this.nodeTypeOrders.Count;
                }

                e.Result = order1.CompareTo(order2);
            }
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspSymbolSchemeEquipControl));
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
            this.imagesTree.InsertImage(ObvaTo.Forms.Properties.Resources.EquipType_Set_16x16, "EquipType_Set_16x16", typeof(ObvaTo.Forms.Properties.Resources), 5);
            this.imagesTree.Images.SetKeyName(5, "EquipType_Set_16x16");
            this.imagesTree.InsertImage(ObvaTo.Forms.Properties.Resources.Purpose_HeatMeter_16x16, "Purpose_HeatMeter_16x16", typeof(ObvaTo.Forms.Properties.Resources), 6);
            this.imagesTree.Images.SetKeyName(6, "Purpose_HeatMeter_16x16");
            this.imagesTree.InsertImage(ObvaTo.Forms.Properties.Resources.Purpose_FlowMeter_16x16, "Purpose_FlowMeter_16x16", typeof(ObvaTo.Forms.Properties.Resources), 7);
            this.imagesTree.Images.SetKeyName(7, "Purpose_FlowMeter_16x16");
            this.imagesTree.InsertImage(ObvaTo.Forms.Properties.Resources.Purpose_GasMeter_16x16, "Purpose_GasMeter_16x16", typeof(ObvaTo.Forms.Properties.Resources), 8);
            this.imagesTree.Images.SetKeyName(8, "Purpose_GasMeter_16x16");
            this.imagesTree.InsertImage(ObvaTo.Forms.Properties.Resources.Purpose_ElectricityMeter_16x16, "Purpose_ElectricityMeter_16x16", typeof(ObvaTo.Forms.Properties.Resources), 9);
            this.imagesTree.Images.SetKeyName(9, "Purpose_ElectricityMeter_16x16");
            this.imagesTree.InsertImage(ObvaTo.Forms.Properties.Resources.Purpose_Another_16x16, "Purpose_Another_16x16", typeof(ObvaTo.Forms.Properties.Resources), 10);
            this.imagesTree.Images.SetKeyName(10, "Purpose_Another_16x16");
            this.imagesTree.InsertGalleryImage("new_16x16.png", "images/actions/new_16x16.png", DevExpress.Images.ImageResourceCache.Default.GetImage("images/actions/new_16x16.png"), 11);
            this.imagesTree.Images.SetKeyName(11, "new_16x16.png");
            this.imagesTree.Images.SetKeyName(12, "SymbolSchemaArch_16x16.png");
            this.imagesTree.Images.SetKeyName(13, "SymbolSchemaReal_16x16.png");
            // 
            // VspSymbolSchemeEquipControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Name = "VspSymbolSchemeEquipControl";
            this.Size = new System.Drawing.Size(348, 322);
            ((System.ComponentModel.ISupportInitialize)(this.imagesTree)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
