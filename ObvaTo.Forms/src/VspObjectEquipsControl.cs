/*
 * Shows equipment in a checkable DevExpress tree and keeps the checked set in three dictionaries
 * of wrappers exposed as properties. The tree has two roots. One holds equipment lists. The other
 * holds system nodes, and each system node holds a WrapSystemNode child, group connections and
 * equipment. OnLoadData builds or refreshes the nodes through UpdateEquipLists, UpdateEquips and
 * UpdateSystemNodes, where OnUpdateObjectNode picks each node's parent and creates missing parents
 * on demand; UpdateCheckState then copies the dictionaries onto the check boxes. The check
 * handlers keep a system node's wrapper exclusive with its other children, SaveData writes checked
 * nodes back into the dictionaries, and session data events refresh or remove single nodes later.
 */
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Data;
using DevExpress.XtraTreeList.Nodes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
   /// <summary>
   /// Behaviour throughout depends on the node's Tag type: ObjectRoot, DbEquipList, DbSystemNode,
   /// WrapSystemNode, DbGroupConnection or DbEquip.
   /// </summary>
   public class VspObjectEquipsControl : VspDataControlTree
   {
      private IContainer components;
      /// <summary>
      /// Holds the five node images; their insertion order in InitializeComponent fixes the
      /// ImageIndex values used in OnFillObjectNodeSettings.
      /// </summary>
      private DevExpress.Utils.ImageCollection imagesTree;

      #region ControlProperties

      /// <summary>
      /// Saved selection keyed by equipment id. UpdateCheckState reads it and SaveData rewrites it.
      /// Entries that are no longer checked are marked with IsRemoved rather than deleted, so a
      /// marked entry counts as unchecked.
      /// </summary>
      internal Dictionary<int, WrapObjectEquip> ObjectEquips { get; set; }
      /// <summary>
      /// Same scheme for equipment lists, keyed by list id.
      /// </summary>
      internal Dictionary<int, WrapObjectEquipList> ObjectEquipLists { get; set; }
      /// <summary>
      /// Same scheme for system nodes, keyed by the id of the DbSystemNode that a WrapSystemNode
      /// wraps.
      /// </summary>
      internal Dictionary<int, WrapObjectSystemNode> ObjectSystemNodes { get; set; }
      /// <summary>
      /// Optional id filters: null shows every object of that kind, while a set shows only the
      /// listed ids and removes nodes whose id is missing on the next load. If any of the three is
      /// non-null, new WrapSystemNode objects receive true as their second argument.
      /// </summary>
      internal HashSet<int> EquipIds { get; set; }
      internal HashSet<int> EquipListIds { get; set; }
      internal HashSet<int> SystemNodeIds { get; set; }

      /// <summary>
      /// Rank of each tag type, used when comparing nodes of different types; unregistered types
      /// rank after all registered ones.
      /// </summary>
      Dictionary<Type, int> nodeTypeOrders = new Dictionary<Type, int>();
      /// <summary>
      /// Fixed rank of the two root objects, so the roots sort by this rank instead of by name.
      /// </summary>
      Dictionary<object, int> nodeValueOrders = new Dictionary<object, int>();

      /// <summary>
      /// Parent of every DbEquipList node.
      /// </summary>
      ObjectRoot Object_EquipLists = ObjectRoot.EquipLists;
      /// <summary>
      /// Parent of every DbSystemNode node, and through them of group connections, wrappers and
      /// equipment.
      /// </summary>
      ObjectRoot Object_SystemNodes = ObjectRoot.Equips;

      #endregion

      public VspObjectEquipsControl()
      {
         InitializeComponent();

         // Creating, opening and deleting objects are not offered here; only the checked-filter
         // command is made visible.
         BarItemNew.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
         BarItemNewSub.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
         BarItemOpen.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
         BarItemDelete.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;

         BarItemCheckedFilter.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
         BarManager.ForceLinkCreate();

         // Each type's rank is the count before it is added, giving ObjectRoot 0, DbSystemNode 1,
         // WrapSystemNode 2, DbGroupConnection 3 and DbEquip 4.
         nodeTypeOrders.Add(typeof(ObjectRoot), nodeTypeOrders.Count);
         nodeTypeOrders.Add(typeof(DbSystemNode), nodeTypeOrders.Count);
         nodeTypeOrders.Add(typeof(WrapSystemNode), nodeTypeOrders.Count);
         nodeTypeOrders.Add(typeof(DbGroupConnection), nodeTypeOrders.Count);
         nodeTypeOrders.Add(typeof(DbEquip), nodeTypeOrders.Count);

         // The list root gets rank 0 and the equipment root rank 1, so the list root sorts first.
         nodeValueOrders.Add(Object_EquipLists, nodeValueOrders.Count);
         nodeValueOrders.Add(Object_SystemNodes, nodeValueOrders.Count);

         // Lets the base drop empty nodes of the tag types that OnRemoveEmptyNode accepts.
         RemoveEmptyNodes = true;

         ColumnName = TreeListControl.Columns.Add();
         ColumnName.Name = "ColumnName";
         ColumnName.Caption = "Наименование";
         ColumnName.Visible = true;
         // Custom sort mode sends every comparison to TreeListControl_CompareNodeValues. AllowSort
         // is off so the header cannot change the order.
         ColumnName.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
         ColumnName.SortOrder = SortOrder.Ascending;
         ColumnName.OptionsColumn.AllowSort = false;
         ColumnName.UnboundType = UnboundColumnType.String;

         // The check boxes carry the selection that SaveData reads.
         TreeListControl.OptionsView.ShowCheckBoxes = true;
         TreeListControl.OptionsView.AutoWidth = false;
         TreeListControl.OptionsMenu.EnableColumnMenu = false;
         TreeListControl.OptionsMenu.EnableFooterMenu = false;

         TreeListControl.OptionsSelection.MultiSelect = true;
         TreeListControl.MultiCheck = true;

         // These handlers adjust the tree's check processing so that a system node's wrapper and
         // its other children are not checked together.
         TreeListControl.CompareNodeValues += TreeListControl_CompareNodeValues;
         TreeListControl.BeforeCheckNode += TreeListControl_BeforeCheckNode;
         TreeListControl.CheckNodeFilter += TreeListControl_CheckNodeFilter;
         TreeListControl.CheckNodeProcess += TreeListControl_CheckNodeProcess;
         TreeListControl.CheckParentNodeProcess += TreeListControl_CheckParentNodeProcess;
      }

      /// <summary>
      /// For a system node whose WrapSystemNode child is checked, sets the system node itself to
      /// Checked and marks the event handled, skipping the default parent-state handling. Every
      /// other node falls through to the default.
      /// </summary>
      private void TreeListControl_CheckParentNodeProcess(object sender, VspTreeListCheckParentNodeArgs e)
      {
         if (e.Node.Tag is DbSystemNode)
         {
            if (e.Node.Nodes.Any(c => c.Tag is WrapSystemNode && c.CheckState == CheckState.Checked))
            {
               TreeListControl.SetCheckStateWithRecursionIfNeed(e.Node, CheckState.Checked);
               e.Handled = true;
            }
         }
      }

      /// <summary>
      /// Handles checking any node that has a parent. Unchecking, and checking a root-level node,
      /// fall through to the default handling. The branches are tested in order, so a
      /// WrapSystemNode or DbGroupConnection tag takes precedence over the parent-type tests below.
      /// </summary>
      private void TreeListControl_CheckNodeProcess(object sender, VspTreeListCheckNodeProcessArgs e)
      {
         if (e.State == CheckState.Checked && e.Node.ParentNode != null)
         {
            if (e.Node.Tag is WrapSystemNode)
            {
               // Checking the wrapper clears every sibling and the equipment inside sibling group
               // connections, leaving the wrapper as the only checked child of its system node.
               foreach (var entry in e.Node.ParentNode.Nodes)
               {
                  if (entry == e.Node)
                  {
                     TreeListControl.SetNodeCheckState(entry, CheckState.Checked);
                  }
                  else
                  {
                     TreeListControl.SetNodeCheckState(entry, CheckState.Unchecked);
                     if (entry.Tag is DbGroupConnection)
                     {
                        foreach (var childEntry in entry.Nodes)
                        {
                           TreeListControl.SetNodeCheckState(childEntry, CheckState.Unchecked);
                        }
                     }
                  }
               }

               e.Handled = true;
            }
            else if (e.Node.Tag is DbGroupConnection)
            {
               // Checking a group connection clears a checked wrapper sibling, then checks the
               // group and all its equipment.
               var systemNode = e.Node.ParentNode.Nodes.FirstOrDefault(c => c.Tag is WrapSystemNode && c.CheckState == CheckState.Checked);
               if (systemNode != null)
               {
                  TreeListControl.SetNodeCheckState(systemNode, CheckState.Unchecked);
               }

               TreeListControl.SetNodeCheckState(e.Node, CheckState.Checked);

               foreach (var entry in e.Node.Nodes)
               {
                  TreeListControl.SetNodeCheckState(entry, CheckState.Checked);
               }

               e.Handled = true;
            }
            else if (e.Node.ParentNode.Tag is DbSystemNode)
            {
               var systemNode = e.Node.ParentNode.Nodes.FirstOrDefault(c => c.Tag is WrapSystemNode && c.CheckState == CheckState.Checked);
               if (systemNode != null)
               {
                  TreeListControl.SetNodeCheckState(systemNode, CheckState.Unchecked);
               }

               TreeListControl.SetNodeCheckState(e.Node, CheckState.Checked);
               e.Handled = true;
            }
            else if (e.Node.ParentNode.Tag is DbGroupConnection)
            {
               if (e.Node.ParentNode.ParentNode != null)
               {
                  var systemNode = e.Node.ParentNode.ParentNode.Nodes.FirstOrDefault(c => c.Tag is WrapSystemNode && c.CheckState == CheckState.Checked);
                  if (systemNode != null)
                  {
                     TreeListControl.SetNodeCheckState(systemNode, CheckState.Unchecked);
                  }
               }

               TreeListControl.SetNodeCheckState(e.Node, CheckState.Checked);
               e.Handled = true;
            }
         }
      }

      /// <summary>
      /// When checking, trims e.Nodes per system node so that either its wrapper or its other
      /// children remain, never both. The clicked node decides if it belongs to the group;
      /// otherwise the first wrapper does. Example: e.Nodes holds wrapper W and group G of system
      /// node S. If G was clicked, W is removed. If the clicked node lies outside S, W is chosen
      /// and G is removed. A group with neither the clicked node nor a wrapper is left as is.
      /// </summary>
      private void TreeListControl_CheckNodeFilter(object sender, VspTreeListCheckNodeFilterArgs e)
      {
         if (e.State == CheckState.Checked)
         {
            foreach (var entry in e.Nodes.Where(c => c.ParentNode?.Tag is DbSystemNode).GroupBy(c => (DbSystemNode)c.ParentNode.Tag))
            {
               var defSystemNode = entry.FirstOrDefault(c => c == e.Node);
               if (defSystemNode == null)
               {
                  defSystemNode = entry.FirstOrDefault(c => c.Tag is WrapSystemNode);
               }

               if (defSystemNode != null)
               {
                  if (defSystemNode.Tag is WrapSystemNode)
                  {
                     e.Nodes.RemoveAll(c => entry.Where(it => it != defSystemNode).Contains(c));
                  }
                  else
                  {
                     // The chosen node is not a wrapper, so only this system node's wrappers leave
                     // e.Nodes.
                     e.Nodes.RemoveAll(c => entry.Where(it => it.Tag is WrapSystemNode).Contains(c));
                  }
               }
            }
         }
      }

      #region Checked

      /// <summary>
      /// Refuses the check on disabled nodes. Otherwise it applies the recursive check inside one
      /// BeginUpdate/EndUpdate pair and then calls RaiseDataChanged for every accepted check.
      /// </summary>
      private void TreeListControl_BeforeCheckNode(object sender, CheckNodeEventArgs e)
      {
         if (!TreeListControl.GetEnableNode(e.Node))
         {
            e.CanCheck = false;
            return;
         }

         TreeListControl.BeginUpdate();
         TreeListControl.SetCheckStateWithRecursion(e);
         TreeListControl.EndUpdate();

         RaiseDataChanged();
      }
      #endregion

      #region Compare

      /// <summary>
      /// Nodes whose tags share a type compare by fixed rank when both tags are registered roots;
      /// otherwise their node values, cast to string, compare through StringHelper.CompareIC. Nodes
      /// of different types compare by type rank. Example: a WrapSystemNode (rank 2) against a
      /// DbGroupConnection (rank 3) gives -1, so the wrapper sorts first. A DbEquipList is
      /// unregistered, gets rank 5 and sorts after every registered type.
      /// </summary>
      private void TreeListControl_CompareNodeValues(object sender, CompareNodeValuesEventArgs e)
      {
         if (e.Node1.Tag.GetType() == e.Node2.Tag.GetType())
         {
            if (nodeValueOrders.TryGetValue(e.Node1.Tag, out int nodeValueOrder1) && nodeValueOrders.TryGetValue(e.Node2.Tag, out int nodeValueOrder2))
            {
               e.Result = nodeValueOrder1.CompareTo(nodeValueOrder2);
            }
            else
            {
               e.Result = StringHelper.CompareIC((string)e.NodeValue1, (string)e.NodeValue2);
            }
         }
         else
         {
            // Unregistered types take Count, one past the highest registered rank.
            if (!nodeTypeOrders.TryGetValue(e.Node1.Tag.GetType(), out int order1))
            {
               order1 = nodeTypeOrders.Count;
            }

            if (!nodeTypeOrders.TryGetValue(e.Node2.Tag.GetType(), out int order2))
            {
               order2 = nodeTypeOrders.Count;
            }

            e.Result = order1.CompareTo(order2);
         }
      }
      #endregion

      #region Data

      /// <summary>
      /// Creates the unit of work only once, subscribes this control to data events with the
      /// SystemNodeObjects target, and adds the class info of the four persistent classes to
      /// SubscriptionClasses.
      /// </summary>
      protected override void OnCreateSession()
      {
         if (Session == null)
         {
            Session = VspClient.Default.CreateUnitOfWork(true);
            VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.SystemNodeObjects);

            SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbEquipList)));
            SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbSystemNode)));
            SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbGroupConnection)));
            SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbEquip)));
         }
      }

      /// <summary>
      /// Runs both for the first load and for later refreshes. The Update methods call BeginUpdate
      /// before a change only while IsLockUpdate is false; if IsLockUpdate is true at the end,
      /// EndUpdate is called here. Expanding nodes, fitting columns and setting focus happen only
      /// on the first load.
      /// </summary>
      protected override void OnLoadData()
      {
         if (!IsDataLoaded)
         {
            OnCreateSession();

            var systemNodes = Session.Query<DbSystemNode>().ToArray();
            var equipTypes = Session.Query<DbEquipType>().ToArray();
            var groupConnections = Session.Query<DbGroupConnection>().ToArray();
         }

         // Equipment is placed before system nodes. Placing an equipment node creates its group
         // connection and system node parents through OnUpdateObjectNode, so UpdateSystemNodes
         // then adds only the system nodes still missing.
         UpdateEquipLists();
         UpdateEquips();
         UpdateSystemNodes();

         // Runs after all nodes exist, so every box that has a dictionary entry can be set.
         UpdateCheckState();

         if (!IsDataLoaded)
         {
            TreeListNode node;
            if ((node = TreeListControl.ObjectNodes[Object_EquipLists]) != null)
            {
               node.Expanded = true;
            }
            if ((node = TreeListControl.ObjectNodes[Object_SystemNodes]) != null)
            {
               node.Expanded = true;
            }

            // Expands every system node so its wrapper, groups and equipment are visible at once.
            var systemNodeNodes = TreeListControl.ObjectNodes.GetObjectsByType<DbSystemNode>();
            if (systemNodeNodes != null)
            {
               foreach (var node1 in systemNodeNodes.Values)
               {
                  node1.Expanded = true;
               }
            }

            TreeListControl.ForceInitialize();
            TreeListControl.BestFitColumns(false);
            // Focuses the first visible row.
            TreeListControl.FocusedNode = TreeListControl.GetNodeByVisibleIndex(0);
         }

         if (IsLockUpdate)
         {
            EndUpdate();
         }

         IsDataLoaded = true;
      }

      /// <summary>
      /// Sets each equipment, list and wrapper node's box from the dictionaries: Checked when an
      /// entry exists and is not marked removed, Unchecked otherwise. Does nothing until all three
      /// dictionaries are assigned. Only nodes whose state differs are changed, and each change
      /// goes through SetCheckStateWithRecursion.
      /// </summary>
      private void UpdateCheckState()
      {
         if (ObjectEquips == null)
         {
            return;
         }
         if (ObjectEquipLists == null)
         {
            return;
         }

         if (ObjectSystemNodes == null)
         {
            return;
         }

         TreeListControl.BeginUpdate();

         try
         {
            var equipNodes = TreeListControl.ObjectNodes.GetObjectsByType<DbEquip>();
            if (equipNodes != null)
            {
               foreach (var entry in equipNodes)
               {
                  var checkState = CheckState.Unchecked;
                  if (ObjectEquips.TryGetValue(entry.Key.Id, out WrapObjectEquip oe) && !oe.IsRemoved)
                  {
                     checkState = CheckState.Checked;
                  }

                  if (entry.Value.CheckState != checkState)
                  {
                     TreeListControl.SetCheckStateWithRecursion(entry.Value, checkState);
                  }
               }
            }

            var listNodes = TreeListControl.ObjectNodes.GetObjectsByType<DbEquipList>();
            if (listNodes != null)
            {
               foreach (var entry in listNodes)
               {
                  var checkState = CheckState.Unchecked;
                  if (ObjectEquipLists.TryGetValue(entry.Key.Id, out WrapObjectEquipList oel) && !oel.IsRemoved)
                  {
                     checkState = CheckState.Checked;
                  }

                  if (entry.Value.CheckState != checkState)
                  {
                     TreeListControl.SetCheckStateWithRecursion(entry.Value, checkState);
                  }
               }
            }

            var systemNodeNodes = TreeListControl.ObjectNodes.GetObjectsByType<WrapSystemNode>();
            if (systemNodeNodes != null)
            {
               foreach (var entry in systemNodeNodes)
               {
                  var checkState = CheckState.Unchecked;
                  // Wrapper nodes are looked up by the id of the wrapped DbSystemNode.
                  if (ObjectSystemNodes.TryGetValue(entry.Key.Object.Id, out WrapObjectSystemNode oel) && !oel.IsRemoved)
                  {
                     checkState = CheckState.Checked;
                  }

                  if (entry.Value.CheckState != checkState)
                  {
                     TreeListControl.SetCheckStateWithRecursion(entry.Value, checkState);
                  }
               }
            }
         }
         finally
         {
            TreeListControl.EndUpdate();
         }
      }

      /// <summary>
      /// Writes the tree's selection back into the three dictionaries, counting checked and
      /// indeterminate nodes alike. Every existing entry is first marked removed; each selected
      /// object then clears its mark or gets a new wrapper, so entries are never deleted. Example:
      /// ObjectEquips holds ids 5 and 7, and equipment 7 and 9 are checked. Afterwards 5 is marked
      /// removed, 7 is kept and 9 is added. All three dictionaries must already be assigned.
      /// </summary>
      internal void SaveData()
      {
         var nodes = TreeListControl.GetAllNodes().Where(c => c.CheckState != CheckState.Unchecked).ToList();
         var equips = new List<DbEquip>();
         var lists = new List<DbEquipList>();
         var systemNodes = new List<DbSystemNode>();
         foreach (var node in nodes)
         {
            if (node.Tag is DbEquip equip)
            {
               equips.Add(equip);
            }
            else if (node.Tag is DbEquipList list)
            {
               lists.Add(list);
            }
            else if (node.Tag is WrapSystemNode systemNode)
            {
               // A checked wrapper stands for the whole system node and is stored by its
               // DbSystemNode.
               systemNodes.Add(systemNode.Object);
            }
         }

         foreach (var item in ObjectEquips.Values)
         {
            item.IsRemoved = true;
         }

         foreach (var item in ObjectEquipLists.Values)
         {
            item.IsRemoved = true;
         }

         foreach (var item in ObjectSystemNodes.Values)
         {
            item.IsRemoved = true;
         }

         foreach (var equip in equips)
         {
            if (ObjectEquips.TryGetValue(equip.Id, out WrapObjectEquip oe))
            {
               oe.IsRemoved = false;
            }
            else
            {
               oe = new WrapObjectEquip(equip);
               ObjectEquips[equip.Id] = oe;
            }
         }

         foreach (var list in lists)
         {
            if (ObjectEquipLists.TryGetValue(list.Id, out WrapObjectEquipList oel))
            {
               oel.IsRemoved = false;
            }
            else
            {
               // New list and system node wrappers are built with null and given only the id.
               oel = new WrapObjectEquipList(null);
               oel.EquipListId = list.Id;
               ObjectEquipLists[list.Id] = oel;
            }
         }

         foreach (var entry in systemNodes)
         {
            if (ObjectSystemNodes.TryGetValue(entry.Id, out WrapObjectSystemNode value))
            {
               value.IsRemoved = false;
            }
            else
            {
               value = new WrapObjectSystemNode(null);
               value.SystemNodeId = entry.Id;
               ObjectSystemNodes[entry.Id] = value;
            }
         }
      }

      /// <summary>
      /// Each system node newly added to the tree gets a WrapSystemNode child. The flag passed is
      /// true when any of EquipIds, EquipListIds or SystemNodeIds is set.
      /// </summary>
      protected override void OnAfterUpdateObjectNode(bool wasCreated, TreeListNode node)
      {
         if (wasCreated)
         {
            if (node.Tag is DbSystemNode systemNode)
            {
               UpdateObjectNode(new WrapSystemNode(systemNode, EquipIds != null || EquipListIds != null || SystemNodeIds != null));
            }
         }
      }

      /// <summary>
      /// Sets icon and text by exact tag type, so a subclass of these types gets neither. The
      /// wrapper shares the system node icon and takes its text from ToString.
      /// </summary>
      protected override void OnFillObjectNodeSettings(ObjectNodeSettings settings, object obj, TreeListNode node, TreeListNode parentNode)
      {
         var objType = obj.GetType();
         if (objType == typeof(ObjectRoot))
         {
            settings.ImageIndex = 3;
            settings.Name = ((ObjectRoot)obj).Name;
         }
         else if (objType == typeof(DbEquipList))
         {
            settings.ImageIndex = 4;
            settings.Name = ((DbEquipList)obj).Name;
         }
         else if (objType == typeof(DbSystemNode))
         {
            settings.ImageIndex = 0;
            settings.Name = ((DbSystemNode)obj).Name;
         }
         else if (objType == typeof(DbGroupConnection))
         {
            settings.ImageIndex = 1;
            settings.Name = ((DbGroupConnection)obj).Name;
         }
         else if (objType == typeof(DbEquip))
         {
            var equip = (DbEquip)obj;
            settings.ImageIndex = 2;
            settings.Name = equip.FullName;
         }
         else if (objType == typeof(WrapSystemNode))
         {
            settings.ImageIndex = 0;
            settings.Name = obj.ToString();
         }
      }
      #endregion

      #region DataEvents

      /// <summary>
      /// Removing equipment can change where the rest of its group belongs, because a group
      /// connection with IsAlone set is shown only while it holds more than one equipment. If the
      /// group still exists, its equipment is placed again. When exactly one equipment remains, the
      /// group node is removed; otherwise an existing group node is refreshed.
      /// </summary>
      protected override void OnRemoveObject(DataEventObjectInfo objectInfo)
      {
         if (objectInfo.Object.GetType() == typeof(DbEquip))
         {
            var equip = (DbEquip)objectInfo.Object;

            RemoveObjectNode(equip);

            var groupConnection = equip.GroupConnectionId;
            if (groupConnection.ExistInSession())
            {
               var equips = Session.Query<DbEquip>().Where(it => it.GroupConnectionId == groupConnection).ToArray();
               foreach (var it in equips)
               {
                  UpdateObjectNode(it);
               }

               if (groupConnection.IsAlone && equips.Length == 1)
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
            // Any other object simply loses its node.
            RemoveObjectNode(objectInfo.Object);
         }
      }

      /// <summary>
      /// Refreshes nodes for changed objects, honouring the id filters. A system node is refreshed
      /// only if it already has a node, and its wrapper is refreshed with it. A changed group
      /// connection or equipment re-places all equipment of that group, then applies the same
      /// IsAlone rule as OnRemoveObject.
      /// </summary>
      protected override void OnUpdateObject(DataEventObjectInfo objectInfo)
      {
         if (objectInfo.Object.GetType() == typeof(DbEquipList))
         {
            if (EquipListIds == null || EquipListIds.Contains(((DbEquipList)objectInfo.Object).Id))
            {
               UpdateObjectNode(objectInfo.Object);
            }
         }
         else if (objectInfo.Object is DbSystemNode systemNode)
         {
            if (SystemNodeIds == null || SystemNodeIds.Contains(systemNode.Id))
            {
               if (TreeListControl.ObjectNodes[objectInfo.Object] != null)
               {
                  UpdateObjectNode(objectInfo.Object);
                  var node = TreeListControl.ObjectNodes[objectInfo.Object].Nodes.FirstOrDefault(c => c.Tag is WrapSystemNode);
                  if (node != null)
                  {
                     UpdateObjectNode(node.Tag);
                  }
               }
            }
         }
         else if (objectInfo.Object.GetType() == typeof(DbGroupConnection) || objectInfo.Object.GetType() == typeof(DbEquip))
         {
            var groupConnection = objectInfo.Object.GetType() == typeof(DbGroupConnection) ? (DbGroupConnection)objectInfo.Object : ((DbEquip)objectInfo.Object).GroupConnectionId;

            if (groupConnection != null)
            {
               var equips = Session.Query<DbEquip>().Where(it => it.GroupConnectionId == groupConnection).ToArray();
               foreach (var it in equips)
               {
                  if (EquipIds == null || EquipIds.Contains(it.Id))
                  {
                     UpdateObjectNode(it);
                  }
               }

               if (groupConnection.IsAlone && equips.Length == 1)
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
      /// Chooses the parent for a node being placed and creates missing parents recursively. As a
      /// result, placing one equipment can build its group connection, system node and root in
      /// turn. Equipment normally goes under its group connection. A group connection with IsAlone
      /// set and exactly one equipment is skipped instead, and that equipment hangs straight under
      /// the system node. Example: group G has IsAlone set and holds only A, so A sits under the
      /// system node; once B joins, both go under G. Types not listed keep the parent passed in.
      /// </summary>
      protected override void OnUpdateObjectNode(Type objType, object obj, ref TreeListNode parentNode, object exData)
      {
         object parentValue = null;
         if (objType == typeof(DbEquipList))
         {
            parentValue = Object_EquipLists;
         }
         else if (objType == typeof(DbSystemNode))
         {
            parentValue = Object_SystemNodes;
         }
         else if (objType == typeof(DbGroupConnection))
         {
            parentValue = ((DbGroupConnection)obj).SystemNodeId;
         }
         else if (objType == typeof(DbEquip))
         {
            var groupConnection = ((DbEquip)obj).GroupConnectionId;

            DbEquip[] equips = null;
            // UpdateEquips passes a map from group connection to its equipment to avoid one query
            // per item. The map holds every non-null group connection, so the lookup finds the
            // entry for any equipment placed from there.
            var equipsMap = exData as Dictionary<DbGroupConnection, DbEquip[]>;
            if (equipsMap != null)
            {
               equipsMap.TryGetValue(groupConnection, out equips);
            }
            else
            {
               equips = Session.Query<DbEquip>().Where(it => it.GroupConnectionId == groupConnection).ToArray();
            }

            if (groupConnection.IsAlone && equips.Length == 1)
            {
               parentValue = groupConnection.SystemNodeId;
            }
            else
            {
               parentValue = groupConnection;
            }
         }
         else if (objType == typeof(WrapSystemNode))
         {
            parentValue = ((WrapSystemNode)obj).Object;
         }

         if (parentValue != null)
         {
            parentNode = TreeListControl.ObjectNodes[parentValue];
            if (parentNode == null)
            {
               parentNode = UpdateObjectNode(parentValue);
            }
         }
      }
      #endregion

      /// <summary>
      /// Only roots, system nodes and group connections are accepted as removable when empty;
      /// lists, equipment and wrappers are kept.
      /// </summary>
      protected override bool OnRemoveEmptyNode(TreeListNode node)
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

      /// <summary>
      /// Adds system nodes allowed by SystemNodeIds that have no node yet, then removes nodes
      /// outside the filter. When no system node nodes exist yet, all allowed system nodes are
      /// added, as in the equip and list updates.
      /// </summary>
      private void UpdateSystemNodes()
      {
         var systemNodes = Session.Query<DbSystemNode>().ToArray();

         var systemNodeNodes = TreeListControl.ObjectNodes.GetObjectsByType<DbSystemNode>();

         foreach (var systemNode in systemNodes)
         {
            if (SystemNodeIds == null || SystemNodeIds.Contains(systemNode.Id))
            {
               if (systemNodeNodes == null || !systemNodeNodes.ContainsKey(systemNode))
               {
                  // BeginUpdate runs only while no update lock is held, so later changes in the
                  // same load reuse it; OnLoadData ends it.
                  if (!IsLockUpdate)
                  {
                     BeginUpdate();
                  }
                  UpdateObjectNode(systemNode);
               }
            }
         }

         if (SystemNodeIds != null && systemNodeNodes != null)
         {
            foreach (var systemNode in systemNodeNodes.Keys)
            {
               if (!SystemNodeIds.Contains(systemNode.Id))
               {
                  if (!IsLockUpdate)
                  {
                     BeginUpdate();
                  }
                  RemoveObjectNode(systemNode);
               }
            }
         }
      }

      /// <summary>
      /// Places every equipment that has a group connection, passes EquipIds and has no node yet,
      /// then removes nodes whose id the filter excludes. Equipment without a group connection is
      /// never placed here.
      /// </summary>
      private void UpdateEquips()
      {
         var equips = Session.Query<DbEquip>().ToArray();
         var equipNodes = TreeListControl.ObjectNodes.GetObjectsByType<DbEquip>();

         // Groups the equipment once by group connection, so OnUpdateObjectNode can apply the
         // single-equipment rule without a query per item.
         var equipsMap = equips.Where(it => it.GroupConnectionId != null).GroupBy(it => it.GroupConnectionId).ToDictionary(it => it.Key, it => it.ToArray());

         foreach (var equip in equips)
         {
            if (equip.GroupConnectionId != null)
            {
               if (equipNodes == null || !equipNodes.ContainsKey(equip))
               {
                  if (EquipIds == null || EquipIds.Contains(equip.Id))
                  {
                     if (!IsLockUpdate)
                     {
                        BeginUpdate();
                     }
                     UpdateObjectNode(equip, equipsMap);
                  }
               }
            }
         }

         if (EquipIds != null && equipNodes != null)
         {
            foreach (var equip in equipNodes.Keys)
            {
               if (!EquipIds.Contains(equip.Id))
               {
                  if (!IsLockUpdate)
                  {
                     BeginUpdate();
                  }
                  RemoveObjectNode(equip);
               }
            }
         }
      }

      /// <summary>
      /// Same add-then-remove pass for equipment lists, filtered by EquipListIds.
      /// </summary>
      private void UpdateEquipLists()
      {
         var equipLists = Session.Query<DbEquipList>().ToArray();
         var listNodes = TreeListControl.ObjectNodes.GetObjectsByType<DbEquipList>();

         foreach (var equipList in equipLists)
         {
            if (listNodes == null || !listNodes.ContainsKey(equipList))
            {
               if (EquipListIds == null || EquipListIds.Contains(equipList.Id))
               {
                  if (!IsLockUpdate)
                  {
                     BeginUpdate();
                  }
                  UpdateObjectNode(equipList);
               }
            }
         }

         if (EquipListIds != null && listNodes != null)
         {
            foreach (var equipList in listNodes.Keys)
            {
               if (!EquipListIds.Contains(equipList.Id))
               {
                  if (!IsLockUpdate)
                  {
                     BeginUpdate();
                  }
                  RemoveObjectNode(equipList);
               }
            }
         }
      }

      protected override void Dispose(bool disposing)
      {
         if (disposing && components != null)
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// Builds the node image collection and hands it to the base through ImagesTree. The five
      /// images are inserted at indices 0 to 4, which are the ImageIndex values that
      /// OnFillObjectNodeSettings assigns.
      /// </summary>
      private void InitializeComponent()
      {
         var resources = new ComponentResourceManager(typeof(VspObjectEquipsControl));
         imagesTree = new DevExpress.Utils.ImageCollection();
         ((ISupportInitialize)imagesTree).BeginInit();
         SuspendLayout();

         imagesTree.ImageStream = (DevExpress.Utils.ImageCollectionStreamer)resources.GetObject("imagesTree.ImageStream");
         imagesTree.InsertImage(Properties.Resources.EquipType_SystemNode_16x16, "EquipType_SystemNode_16x16", typeof(Properties.Resources), 0);
         imagesTree.Images.SetKeyName(0, "EquipType_SystemNode_16x16");
         imagesTree.InsertImage(Properties.Resources.EquipType_Group_16x16, "EquipType_Group_16x16", typeof(Properties.Resources), 1);
         imagesTree.Images.SetKeyName(1, "EquipType_Group_16x16");
         imagesTree.InsertImage(Properties.Resources.EquipType_Common_16x16, "EquipType_Common_16x16", typeof(Properties.Resources), 2);
         imagesTree.Images.SetKeyName(2, "EquipType_Common_16x16");
         imagesTree.InsertImage(Properties.Resources.EquipType_RootFolder_16x16, "EquipType_RootFolder_16x16", typeof(Properties.Resources), 3);
         imagesTree.Images.SetKeyName(3, "EquipType_RootFolder_16x16");
         imagesTree.InsertImage(Properties.Resources.EquipType_ListOfEquips_16x16, "EquipType_ListOfEquips_16x16", typeof(Properties.Resources), 4);
         imagesTree.Images.SetKeyName(4, "EquipType_ListOfEquips_16x16");

         AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
         AutoScaleMode = AutoScaleMode.Dpi;
         ImagesTree = imagesTree;
         Name = "VspUserEquipsControl";

         ((ISupportInitialize)imagesTree).EndInit();
         ResumeLayout(false);
         PerformLayout();
      }
   }
}
