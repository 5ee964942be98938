/*
 * Shows a checkbox tree from which the user picks measure schemes and related objects: scheme
 * groups, scheme lists, balance groups and their subgroups, nodes with a subgroup entry, and
 * addresses with an address entry. Each load queries every entity type from the session and adds
 * or removes tree nodes as FilterData and SkipData allow. It then applies the check marks from
 * SelectedData. GetParentObject decides where each object hangs, OnUpdateObjectNode builds any
 * missing ancestors first, and OnAfterUpdateObjectNode adds the wrapper children of newly created
 * nodes. Check events pass through three handlers that keep subgroup entries, address entries and
 * their siblings mutually exclusive. The selection is read back by keeping only the checked tags
 * the Allow* flags permit, and SyncWrapObjects maps it onto id-keyed dictionaries supplied by the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using ObvaTo.Services;
using ObvaTo;
using ObvaTo.Services.Clients;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using DevExpress.Data.Browsing;
using DevExpress.XtraReports.UI;
using DevExpress.Xpo.DB;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;

namespace ObvaTo.Forms
{
	/// <summary>
	/// The Allow* flags shape the tree. OnCreateSession reads them once for data subscriptions,
	/// while the Update* methods and the check handlers read them again on every load or event.
	/// </summary>
	public class VspObjectMeasureSchemesControl : VspDataControlTree
	{
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Image list whose positions are the ImageIndex values set in OnFillObjectNodeSettings and
		/// stored in SchemeTypeIndexes.
		/// </summary>
		private DevExpress.Utils.ImageCollection imageeTree;

		/// <summary>
		/// Read by UpdateCheckState through its Objects and id sets without a null test, so it has
		/// to be assigned before data is loaded. SetSelectedObjects replaces it.
		/// </summary>
		internal VspSelectedData SelectedData { get; set; }
		/// <summary>
		/// Objects whose ids are listed here are kept out of the tree. For measure schemes, a
		/// listed node id also removes every scheme under that node.
		/// </summary>
		internal VspSelectedData SkipData { get; set; }
		/// <summary>
		/// When set, only listed ids are shown. Addresses are filtered by the DbAddress instances
		/// in its Objects rather than by an id set.
		/// </summary>
		internal VspSelectedData FilterData { get; set; }
		/// <summary>
		/// Applied to BarItemCheckedFilter only during the first load.
		/// </summary>
		internal bool AllowCheckedFilter { get; set; } = true;
		internal bool AllowMeasureSchemeGroups { get; set; }
		/// <summary>
		/// None leaves balance groups out. BalanceGroup makes the group itself selectable.
		/// BalanceSubGroup and BalanceSubGroups give each group two subgroup children, Zero and
		/// One, and BalanceSubGroup also allows only one of the two to be checked.
		/// </summary>
		internal SelectBalanceGroupEnum AllowBalanceGroups { get; set; } 
		/// <summary>
		/// Subgroup kept by CheckNodeFilter when both subgroups of a group are candidates and
		/// neither one is the clicked node.
		/// </summary>
		internal BalanceSubGroupEnum BalanceSubGroupDefault { get; set; } 
		internal bool AllowNodeSubGroups { get; set; }
		internal bool AllowAddressSubNodes { get; set; }
		/// <summary>
		/// Sort rank by tag type, used only when two siblings carry tags of different types. Types
		/// not listed rank after all listed ones.
		/// </summary>
		Dictionary<Type, int> nodeTypeOrders = new Dictionary<Type, int>();
		/// <summary>
		/// Sort rank of the four root placeholders, so balance groups come first and measure
		/// schemes last whatever their names.
		/// </summary>
		Dictionary<Object, int> nodeValueOrders = new Dictionary<Object, int>();
		/// <summary>
		/// The four root placeholders that GetParentObject returns as parents of top-level objects.
		/// </summary>
		ObjectRoot rootObjectMeasureSchemeGroup = ObjectRoot.MeasureSchemeGroups;
		ObjectRoot rootObjectBalanceGroup = ObjectRoot.BalanceGroups;
		ObjectRoot rootObjectList = ObjectRoot.MeasureSchemeLists;
		ObjectRoot rootObject = ObjectRoot.MeasureSchemes;
		/// <summary>
		/// Maps a scheme system type to its image position. Types with no entry fall back to the
		/// common scheme image at 1.
		/// </summary>
		Dictionary<SchemeSystemTypeEnum, Int32> SchemeTypeIndexes = new Dictionary<SchemeSystemTypeEnum, Int32>();
		public VspObjectMeasureSchemesControl()
		{
			InitializeComponent();

			// New, sub-item, open and delete stay hidden because the control only selects objects
			// and never edits them.
			BarItemNew.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
			BarItemNewSub.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
			BarItemOpen.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
			BarItemDelete.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;

            BarItemCheckedFilter.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;

			BarManager.ForceLinkCreate();

			// Ranks follow insertion order: ObjectRoot 0, WrapAddress 1, DbAddress 2, DbNode 3,
			// WrapObjectNodeSubGroup 4, DbMeasureScheme 5. Under an address, the address entry
			// therefore sorts above child addresses, and those sort above nodes.
			nodeTypeOrders.Add(typeof(ObjectRoot), nodeTypeOrders.Count);
			nodeTypeOrders.Add(typeof(WrapAddress), nodeTypeOrders.Count);
			nodeTypeOrders.Add(typeof(DbAddress), nodeTypeOrders.Count);
			nodeTypeOrders.Add(typeof(DbNode), nodeTypeOrders.Count);
			nodeTypeOrders.Add(typeof(WrapObjectNodeSubGroup), nodeTypeOrders.Count);
			nodeTypeOrders.Add(typeof(DbMeasureScheme), nodeTypeOrders.Count);

			nodeValueOrders.Add(rootObjectBalanceGroup, nodeValueOrders.Count);
			nodeValueOrders.Add(rootObjectMeasureSchemeGroup, nodeValueOrders.Count);
			nodeValueOrders.Add(rootObjectList, nodeValueOrders.Count);
			nodeValueOrders.Add(rootObject, nodeValueOrders.Count);

			// Works together with OnRemoveEmptyNode, which names the tag types that may be pruned
			// when they have no children.
			this.RemoveEmptyNodes = true;

			ColumnName = TreeListControl.Columns.Add();
			ColumnName.Name = "ColumnName";
			ColumnName.Caption = "Наименование";
			ColumnName.Visible = true;
			// User sorting is off and the sort mode is Custom, so sibling order comes only from
			// TreeListControl_CompareNodeValues.
			ColumnName.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
			ColumnName.SortOrder = SortOrder.Ascending;
			ColumnName.OptionsColumn.AllowSort = false;
			ColumnName.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.String;

			TreeListControl.OptionsSelection.MultiSelect = true;

			// These numbers match the positions at which InitializeComponent inserts the
			// per-system scheme images.
			SchemeTypeIndexes[SchemeSystemTypeEnum.SO] = 2;
			SchemeTypeIndexes[SchemeSystemTypeEnum.GVS] = 3;
			SchemeTypeIndexes[SchemeSystemTypeEnum.SO_GVS] = 4;
			SchemeTypeIndexes[SchemeSystemTypeEnum.HVS] = 5;
			SchemeTypeIndexes[SchemeSystemTypeEnum.Electric] = 6;
			SchemeTypeIndexes[SchemeSystemTypeEnum.Gas] = 7;
			SchemeTypeIndexes[SchemeSystemTypeEnum.PS] = 8;
			SchemeTypeIndexes[SchemeSystemTypeEnum.PS_GVS] = 9;

			TreeListControl.OptionsView.ShowCheckBoxes = true;
			TreeListControl.OptionsView.AutoWidth = false;
			TreeListControl.OptionsMenu.EnableColumnMenu = false;
			TreeListControl.OptionsMenu.EnableFooterMenu = false;
			TreeListControl.OptionsSelection.MultiSelect = true;
			TreeListControl.MultiCheck = true;

			// BeforeCheckNode applies checks. The other four handlers are where this control
			// adjusts which nodes a check affects, how parents react, and how siblings are
			// ordered.
			TreeListControl.BeforeCheckNode += TreeListControl_BeforeCheckNode;
			TreeListControl.CheckNodeFilter += TreeListControl_CheckNodeFilter;
			TreeListControl.CheckNodeProcess += TreeListControl_CheckNodeProcess;
			TreeListControl.CheckParentNodeProcess += TreeListControl_CheckParentNodeProcess;
			TreeListControl.CompareNodeValues += TreeListControl_CompareNodeValues;
		}

		/// <summary>
		/// AllowCheckNode returns null when the check should not happen. Otherwise the returned
		/// arguments are applied inside a BeginUpdate/EndUpdate pair, and RaiseDataChanged tells
		/// listeners that the selection has changed.
		/// </summary>
		private void TreeListControl_BeforeCheckNode(object sender, DevExpress.XtraTreeList.CheckNodeEventArgs e)
		{
			var args = TreeListControl.AllowCheckNode(e);

			if (args is not null)
			{
				TreeListControl.BeginUpdate();
				TreeListControl.DoCheckNodes(args);
				TreeListControl.EndUpdate();

				RaiseDataChanged();
			}
		}

		/// <summary>
		/// Trims e.Nodes, the list of candidate nodes for one check action, so that no exclusive
		/// group ends up with conflicting members. Only checking is filtered; unchecking passes
		/// through unchanged.
		/// </summary>
		private void TreeListControl_CheckNodeFilter(object sender, VspTreeListCheckNodeFilterArgs e)
		{
			if (e.State == CheckState.Checked)
			{
				// Two subgroups of the same balance group can clash only when more than one node
				// is a candidate.
				if (e.Nodes.Count > 1)
				{
					// Groups candidate subgroup entries by their balance group. Entries with no
					// parent node are ignored.
					foreach (var entry in e.Nodes.Where(c => c.Tag is WrapObjectBalanceSubGroup && c.ParentNode is not null).GroupBy(c => ((WrapObjectBalanceSubGroup)c.Tag).Object))
					{
						if (AllowBalanceGroups == SelectBalanceGroupEnum.BalanceSubGroup && entry.Count() > 1)
						{
							TreeListNode defSubGroupNode;

							// The clicked subgroup wins, and failing that the configured default.
							// If neither is among the candidates, both stay. Example: checking a
							// balance group offers Zero and One, and with BalanceSubGroupDefault =
							// One only One survives.
							if ((defSubGroupNode = entry.FirstOrDefault(c => c == e.Node)) is not null)
							{
								e.Nodes.RemoveAll(c => entry.Where(it => it != defSubGroupNode).Contains(c));
							}
							else if ((defSubGroupNode = entry.FirstOrDefault(c => ((WrapObjectBalanceSubGroup)c.Tag).SubGroup == this.BalanceSubGroupDefault)) is not null)
							{
								e.Nodes.RemoveAll(c => entry.Where(it => it != defSubGroupNode).Contains(c));
							}
						}
					}
				}

				// Children of a DbNode are its subgroup entry and its schemes. The clicked child
				// is preferred, otherwise the subgroup entry.
				foreach (var entry in e.Nodes.Where(c => c.ParentNode?.Tag is DbNode).GroupBy(c => (DbNode)c.ParentNode.Tag))
				{
					TreeListNode defSubGroupNode;

					if ((defSubGroupNode = entry.FirstOrDefault(c => c == e.Node)) is null)
					{
						defSubGroupNode = entry.FirstOrDefault(c => c.Tag is WrapObjectNodeSubGroup);
					}


					if (defSubGroupNode is not null)
					{
						// A kept subgroup entry removes every other candidate under that node. A
						// kept scheme removes only the subgroup entry, so several schemes may
						// stay. Example: checking a node that has an entry and two schemes leaves
						// only the entry.
						if (defSubGroupNode.Tag is WrapObjectNodeSubGroup)
						{
							e.Nodes.RemoveAll(c => entry.Where(it => it != defSubGroupNode).Contains(c));
						}
						else
						{
							e.Nodes.RemoveAll(c => entry.Where(it => it.Tag is WrapObjectNodeSubGroup).Contains(c));
						}
					}
				}

				// Same rule one level up. Under a DbAddress, the WrapAddress entry excludes child
				// addresses and nodes, and any other kept child drops the entry.
				foreach (var entry in e.Nodes.Where(c => c.ParentNode?.Tag is DbAddress).GroupBy(c => (DbAddress)c.ParentNode.Tag))
				{
					TreeListNode defAddress;

					if ((defAddress = entry.FirstOrDefault(c => c == e.Node)) is null)
					{
						defAddress = entry.FirstOrDefault(c => c.Tag is WrapAddress);
					}


					if (defAddress is not null)
					{
						if (defAddress.Tag is WrapAddress)
						{
							e.Nodes.RemoveAll(c => entry.Where(it => it != defAddress).Contains(c));
						}
						else
						{
							e.Nodes.RemoveAll(c => entry.Where(it => it.Tag is WrapAddress).Contains(c));
						}
					}
				}
			}
		}

		/// <summary>
		/// Applies structural single-node checks directly and sets Handled. Nodes without a parent,
		/// or cases no branch matches, are left to the default processing.
		/// </summary>
		private void TreeListControl_CheckNodeProcess(object sender, VspTreeListCheckNodeProcessArgs e)
		{
			if (e.State == CheckState.Checked && e.Node.ParentNode is not null)
			{
				if (AllowBalanceGroups == SelectBalanceGroupEnum.BalanceSubGroup && e.Node.Tag is WrapObjectBalanceSubGroup)
				{
					// In BalanceSubGroup mode the clicked subgroup ends up checked and the other
					// subgroup of the same group unchecked.
					ResetAllSubNodesExceptForOne(e.Node.ParentNode, e.Node, CheckState.Checked, CheckState.Unchecked);
					e.Handled = true;
				}
				else if (AllowAddressSubNodes && e.Node.Tag is WrapAddress)
				{
					// e.Node.ParentNode is the owning DbAddress. Address entries above it are
					// cleared, then everything under the owner is cleared, and only afterwards is
					// this entry checked. Reversing the order would uncheck the entry again.
					UncheckAllParentWrapAddressNodes(e.Node.ParentNode.ParentNode);
					UncheckAllChildren(e.Node.ParentNode);

					TreeListControl.SetNodeCheckState(e.Node, CheckState.Checked);
					e.Handled = true;
				}
				else if (e.Node.ParentNode.Tag is DbNode)
				{
					if (e.Node.Tag is WrapObjectNodeSubGroup)
					{
						ResetAllSubNodesExceptForOne(e.Node.ParentNode, e.Node, CheckState.Checked, CheckState.Unchecked);
					}
					else
					{
						TreeListNode defSubGroupNode = null;

						// Only a currently checked subgroup entry needs clearing before the scheme
						// itself is checked.
						if ((defSubGroupNode = e.Node.ParentNode.Nodes.FirstOrDefault(c => c.Tag is WrapObjectNodeSubGroup && c.CheckState == CheckState.Checked)) is not null)
						{
							TreeListControl.SetNodeCheckState(defSubGroupNode, CheckState.Unchecked);
						}

						TreeListControl.SetNodeCheckState(e.Node, CheckState.Checked);
					}

					UncheckAllParentWrapAddressNodes(e.Node.ParentNode);
					e.Handled = true;
				}
				else if (AllowAddressSubNodes && e.Node.Tag is DbAddress)
				{
					UncheckAllParentWrapAddressNodes(e.Node.ParentNode);
					UncheckAllChildren(e.Node);

					SetWrapAddressNodeState(e.Node, CheckState.Checked);

					TreeListControl.SetNodeCheckState(e.Node, CheckState.Checked);
					e.Handled = true;
				}
			}
		}


		/// <summary>
		/// Decides a parent's state after a child changes. When a branch's condition fails, Handled
		/// stays false and the default parent logic runs.
		/// </summary>
		private void TreeListControl_CheckParentNodeProcess(object sender, VspTreeListCheckParentNodeArgs e)
		{
			if (AllowBalanceGroups == SelectBalanceGroupEnum.BalanceSubGroup && e.Node.Tag is DbBalanceGroup)
			{
				// One checked subgroup is enough for the whole balance group to show as checked
				// rather than partly checked.
				if (e.Node.Nodes.Any(c => c.CheckState == CheckState.Checked))
				{
					TreeListControl.SetCheckStateWithRecursionIfNeed(e.Node, CheckState.Checked);
					e.Handled = true;
				}
			}
			else if (AllowNodeSubGroups && e.Node.Tag is DbNode)
			{
				// A node whose subgroup entry is checked counts as fully checked, and the same
				// holds for an address whose address entry is checked.
				if (e.Node.Nodes.FirstOrDefault(c => c.Tag is WrapObjectNodeSubGroup && c.CheckState == CheckState.Checked) is not null)
				{
					TreeListControl.SetNodeCheckState(e.Node, CheckState.Checked);
					e.Handled = true;
				}
			}
			else if (AllowAddressSubNodes && e.Node.Tag is DbAddress)
			{
				if (e.Node.Nodes.FirstOrDefault(c => c.Tag is WrapAddress && c.CheckState == CheckState.Checked) is not null)
				{
					TreeListControl.SetNodeCheckState(e.Node, CheckState.Checked);
					e.Handled = true;
				}
			}
		}

		/// <summary>
		/// Sorts siblings. Same-type tags are compared by root rank when both are root
		/// placeholders, otherwise by display text through StringHelper.CompareIC. Tags of
		/// different types are compared by type rank. Both tags must be non-null.
		/// </summary>
		private void TreeListControl_CompareNodeValues(object sender, CompareNodeValuesEventArgs e)
		{
			if (e.Node1.Tag.GetType() ==  e.Node2.Tag.GetType())
			{
				if (nodeValueOrders.TryGetValue(e.Node1.Tag, out Int32 xOrder) && nodeValueOrders.TryGetValue(e.Node2.Tag, out Int32 yOrder))
				{
					e.Result = xOrder.CompareTo(yOrder);
				}
				else
				{
					// The column is an unbound String column, so the node values are cast to
					// String.
					e.Result = StringHelper.CompareIC((String)e.NodeValue1, (String)e.NodeValue2);
				}
			}
			else
			{
				// Unlisted types get Count (6). Example: DbBalanceGroup and
				// WrapObjectBalanceSubGroup both get 6 and compare as equal, and any of them sorts
				// after a DbMeasureScheme at 5.
				if (nodeTypeOrders.TryGetValue(e.Node1.Tag.GetType(), out Int32 xOrder) == false)
				{
					xOrder = nodeTypeOrders.Count;
				}

				if (nodeTypeOrders.TryGetValue(e.Node2.Tag.GetType(), out Int32 yOrder) == false)
				{
					yOrder = nodeTypeOrders.Count;
				}

				e.Result = xOrder.CompareTo(yOrder);
			}
		}

		/// <summary>
		/// Sets the first WrapAddress child whose state differs from value. Each address gets one
		/// entry, so at most one node changes. A null node is ignored.
		/// </summary>
		private void SetWrapAddressNodeState(TreeListNode node, CheckState value) 
		{
            if (node is null)
                return;

            if (node.Nodes.FirstOrDefault(c => c.Tag is WrapAddress && c.CheckState != value) is TreeListNode defAddress)
            {
                TreeListControl.SetNodeCheckState(defAddress, value);
            }
		}

        /// <summary>
        /// Walks from node up through its ancestors and clears the address entry of each DbAddress
        /// found. A node with no parent is neither processed nor passed, so top-level roots are
        /// never touched. Example: Root &gt; A1 &gt; A2, called on A2, clears A2's entry, then
        /// A1's, then stops at Root. excludeStartNode skips only the first node, because recursive
        /// calls pass false.
        /// </summary>
        private void UncheckAllParentWrapAddressNodes(TreeListNode node, Boolean excludeStartNode = false)
        {
            if (node is null || node.ParentNode is null)
                return;

            if (excludeStartNode == false && node.Tag is DbAddress)
            {
                SetWrapAddressNodeState(node, CheckState.Unchecked);
            }

            if (node.ParentNode is not null)
            {
                UncheckAllParentWrapAddressNodes(node.ParentNode, false);
            }
        }

		/// <summary>
		/// Runs its body only while Session is null. It creates the unit of work, hooks data
		/// events, and registers the persistent classes whose changes should reach OnUpdateObject
		/// and OnRemoveObject.
		/// </summary>
		protected override void OnCreateSession()
		{
			if (Session is null)
			{
				Session = VspClient.Default.CreateUnitOfWork(true);
				VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.DataManager);

				// Optional types are registered according to the flags at this moment. Changing a
				// flag later does not change the subscriptions.
				if (AllowMeasureSchemeGroups)
				{
					SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbMeasureSchemeGroup)));
				}

				if (AllowBalanceGroups != SelectBalanceGroupEnum.None)
				{
					SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbBalanceGroup)));
				}

				SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbMeasureSchemeList)));
				SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbAddress)));
				SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbNode)));
				SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbMeasureScheme)));
			}
		}

		/// <summary>
		/// Loads or refreshes the tree. Only the first call creates the session and runs the
		/// one-time view setup, and later calls only re-sync nodes and checks.
		/// </summary>
		protected override void OnLoadData()
		{
			if (IsDataLoaded is false)
			{
				OnCreateSession();

				// ToArray forces both queries to run, so all addresses and nodes are loaded into
				// the session before the hierarchy is built from their AddressId and NodeId links.
				Session.Query<DbAddress>().ToArray();
				Session.Query<DbNode>().ToArray();
			}

			UpdateMeasureSchemeGroups();
			UpdateBalanceGroups();
			UpdateMeasureSchemeLists();
			UpdateNodes();
			UpdateMeasureSchemes();
			UpdateAddresses();

			// Checks are applied after all Update* passes, so every node that can receive a check
			// already exists.
			UpdateCheckState();

			if (IsDataLoaded is false)
            {
                BarItemCheckedFilter.Visibility = AllowCheckedFilter ? DevExpress.XtraBars.BarItemVisibility.Always : DevExpress.XtraBars.BarItemVisibility.Never;

				TreeListControl.ExpandAll();
				TreeListControl.ForceInitialize();
				TreeListControl.BestFitColumns(false);

				TreeListControl.FocusedNode = TreeListControl.GetNodeByVisibleIndex(0);
			}

			// Each Update* method calls BeginUpdate on the first change it makes. This closes that
			// batch once for the whole load.
			if (IsLockUpdate)
			{
				EndUpdate();
			}

			IsDataLoaded = true;
		}

		/// <summary>
		/// Chooses the image position and display text for each tag type. Types not listed leave
		/// the settings unchanged.
		/// </summary>
		protected override void OnFillObjectNodeSettings(ObjectNodeSettings settings, Object obj, TreeListNode node, TreeListNode parentNode)
		{
			var objType = obj.GetType();

			if (objType == typeof(ObjectRoot))
			{
				settings.ImageIndex = 10;
				settings.Name = ((ObjectRoot)obj).Name;
			}
			else if (objType == typeof(DbBalanceGroup))
			{
				settings.ImageIndex = 13;
				settings.Name = ((DbBalanceGroup)obj).Name;
			}
			else if (objType == typeof(WrapObjectBalanceSubGroup))
			{
				settings.ImageIndex = 13;
				settings.Name = ((WrapObjectBalanceSubGroup)obj).ToString();
			}
			else if (objType == typeof(DbMeasureSchemeGroup))
			{
				settings.ImageIndex = 14;
				settings.Name = ((DbMeasureSchemeGroup)obj).Name;
			}
			else if (objType == typeof(DbMeasureSchemeList))
			{
				settings.ImageIndex = 12;
				settings.Name = ((DbMeasureSchemeList)obj).Name;
			}
			else if (objType == typeof(DbAddress))
			{
				settings.ImageIndex = 11;
				settings.Name = ((DbAddress)obj).Name;
			}
			else if (objType == typeof(WrapAddress))
			{
				// Position 15 is the address-entry image that InitializeComponent gives a key
				// name.
				settings.ImageIndex = 15;
				settings.Name = obj.ToString();
			}
			else if (objType == typeof(DbNode))
			{
				settings.ImageIndex = 0;
				settings.Name = ((DbNode)obj).Name;
			}
			else if (objType == typeof(WrapObjectNodeSubGroup))
			{
				settings.ImageIndex = 0;
				settings.Name = ((WrapObjectNodeSubGroup)obj).ToString();
			}
			else if (objType == typeof(DbMeasureScheme))
			{
				// SystemType is cast to SchemeSystemTypeEnum. Example: a Gas scheme gets image 7,
				// and a system type missing from the map gets image 1.
				if (SchemeTypeIndexes.TryGetValue((SchemeSystemTypeEnum)((DbMeasureScheme)obj).SchemeId.SystemType, out int v) == false)
				{
					v = 1;
				}

				settings.ImageIndex = v;
				settings.Name = ((DbMeasureScheme)obj).FullName;
			}
		}

		protected override void OnRemoveObject(DataEventObjectInfo objectInfo)
		{
			RemoveObjectNode(objectInfo.Object);
		}

		/// <summary>
		/// Rebuilds the node of a changed object when its type is shown in the current mode, or
		/// when it already has a node. Nodes and addresses outside their sub-node modes therefore
		/// refresh only if some scheme has already placed them in the tree.
		/// </summary>
		protected override void OnUpdateObject(DataEventObjectInfo objectInfo)
		{
			if (objectInfo.Object is DbMeasureScheme || 
				(AllowMeasureSchemeGroups && objectInfo.Object is DbMeasureSchemeGroup) ||
				objectInfo.Object is DbMeasureSchemeList || 
				(AllowBalanceGroups != SelectBalanceGroupEnum.None && objectInfo.Object is DbBalanceGroup) ||
				(AllowNodeSubGroups && objectInfo.Object is DbNode) ||
				(AllowAddressSubNodes && objectInfo.Object is DbAddress) ||
				TreeListControl.ObjectNodes[objectInfo.Object] is not null)
			{
				UpdateObjectNode(objectInfo.Object, null);
			}
		}

		/// <summary>
		/// Returns the object whose node should contain obj, or null for top level. Example chain:
		/// a scheme goes under its DbNode, the node under its DbAddress, the address under its
		/// parent address, and the top address under the MeasureSchemes root.
		/// </summary>
		private Object GetParentObject(Object obj) 
		{
			if (obj is DbMeasureSchemeGroup)
			{
				return rootObjectMeasureSchemeGroup;
			}
			else if (obj is DbMeasureSchemeList)
			{
				return rootObjectList;
			}
			else if (obj is DbAddress)
			{
				return (Object)((DbAddress)obj).AddressId ?? rootObject;
			}
			else if (obj is WrapAddress)
			{
				return (Object)((WrapAddress)obj).Object ?? rootObject;
			}
			else if (obj is DbNode)
			{
				return (Object)((DbNode)obj).AddressId ?? rootObject;
			}
			else if (obj is WrapObjectNodeSubGroup)
			{
				return ((WrapObjectNodeSubGroup)obj).Object;
			}
			else if (obj is DbMeasureScheme)
			{
				return ((DbMeasureScheme)obj).NodeId;
			}
			else if(obj is DbBalanceGroup)
			{
				return rootObjectBalanceGroup;
			}
			else if(obj is WrapObjectBalanceSubGroup)
			{
				return ((WrapObjectBalanceSubGroup)obj).Object;
			}

			return null;
		}

		/// <summary>
		/// When the parent has no node yet, UpdateObjectNode is called for it first. This recursion
		/// creates the whole ancestor chain before obj is attached.
		/// </summary>
		protected override void OnUpdateObjectNode(Type objType, Object obj, ref TreeListNode parentNode)
		{
			Object parentObj = GetParentObject(obj);

			if (parentObj is not null)
			{
				if ((parentNode = TreeListControl.ObjectNodes[parentObj]) is null)
				{
					parentNode = UpdateObjectNode(parentObj, null);
				}
			}
		}

		/// <summary>
		/// Adds wrapper children only to newly created nodes, so refreshing an existing node does
		/// not add duplicates. Wrapper tags match none of the tests, so this step stops after one
		/// level.
		/// </summary>
		protected override void OnAfterUpdateObjectNode(Boolean wasCreated, TreeListNode node)
		{
            if (wasCreated)
            {
                if (AllowBalanceGroups == SelectBalanceGroupEnum.BalanceSubGroup || AllowBalanceGroups == SelectBalanceGroupEnum.BalanceSubGroups)
                {
                    if (node.Tag is DbBalanceGroup idNode)
                    {
                        // Both subgroup modes create the Zero and One children. Only
                        // BalanceSubGroup also makes them exclusive in the check handlers.
                        UpdateObjectNode(new WrapObjectBalanceSubGroup(idNode, BalanceSubGroupEnum.Zero), null);
                        UpdateObjectNode(new WrapObjectBalanceSubGroup(idNode, BalanceSubGroupEnum.One), null);
                    }
                }

                if (AllowNodeSubGroups)
                {
                    if (node.Tag is DbNode idNode)
                    {
                        // A node gets just one subgroup entry, always Zero.
                        UpdateObjectNode(new WrapObjectNodeSubGroup(idNode, BalanceSubGroupEnum.Zero), null);
                    }
                }


                if (AllowAddressSubNodes)
                {
                    if (node.Tag is DbAddress idNode)
                    {
                        UpdateObjectNode(new WrapAddress(idNode), null);
                    }
                }

            }
		}

		/// <summary>
		/// Any VspSelectedData passed in counts as existing. Every other object is judged by the
		/// base class.
		/// </summary>
		internal override Boolean IsExistObject(Object obj)
		{
			if (obj is VspSelectedData)
			{
				return true;
			}

			return base.IsExistObject(obj);
		}

		/// <summary>
		/// Keeps only the tag kinds the current mode allows, in input order. ObjectRoot, DbNode and
		/// DbAddress tags are never returned. A balance group itself is returned only in
		/// BalanceGroup mode, and its subgroups only in the two subgroup modes.
		/// </summary>
		internal List<Object> GetSelectedObjectsInternal(IEnumerable<Object> selected)
		{
			List<Object> selectedList = new List<object>();

			foreach (var item in selected)
			{
				if (item is DbMeasureScheme)
				{
					selectedList.Add(item);
				}
				else if (AllowMeasureSchemeGroups && item is DbMeasureSchemeGroup)
				{
					selectedList.Add(item);
				}
				else if (item is DbMeasureSchemeList)
				{
					selectedList.Add(item);
				}
				else if (AllowBalanceGroups == SelectBalanceGroupEnum.BalanceGroup && item is DbBalanceGroup)
				{
					selectedList.Add(item);
				}
				else if ((AllowBalanceGroups == SelectBalanceGroupEnum.BalanceSubGroup || AllowBalanceGroups == SelectBalanceGroupEnum.BalanceSubGroups) && item is WrapObjectBalanceSubGroup)
				{
					selectedList.Add(item);
				}
				else if (AllowNodeSubGroups && item is WrapObjectNodeSubGroup)
				{
					selectedList.Add(item);
				}
				else if (AllowAddressSubNodes && item is WrapAddress)
				{
					selectedList.Add(item);
				}
			}

			return selectedList;
		}

		internal override Object[] GetSelectedObjects()
		{
			if(GettingMode != VspDataControlGettingModeEnum.None && TreeListControl.OptionsView.ShowCheckBoxes)
			{
				// Visible nodes that are checked or partly checked qualify, so a partly checked
				// kind that is allowed, such as a balance group in BalanceGroup mode, is returned
				// too.
				return GetSelectedObjectsInternal(TreeListControl.GetAllNodes().Where(c => c.Visible && c.CheckState != CheckState.Unchecked).Select(it => it.Tag).Where(it => it is not null)).ToArray();
			}


			return base.GetSelectedObjects();
		}

		internal override void SetSelectedObjects(params Object[] selected)
		{
			if (GettingMode != VspDataControlGettingModeEnum.None && TreeListControl.OptionsView.ShowCheckBoxes)
			{
				// A single VspSelectedData argument is unpacked into a new instance built from its
				// Objects. Any other argument list becomes the selection as it stands.
				if (selected.Length == 1 && selected[0] is VspSelectedData selectedData)
				{
					this.SelectedData = new VspSelectedData(selectedData.Objects.ToArray());
				}
				else 
				{
					this.SelectedData = new VspSelectedData(selected);
				}

				// The checks are reapplied directly, and unlike a user check this does not raise
				// RaiseDataChanged.
				UpdateCheckState();
			}
			else
			{
				base.SetSelectedObjects(selected);
			}
		}

		/// <summary>
		/// Unlike GetSelectedObjects, this also includes hidden nodes and ignores GettingMode and
		/// the checkbox setting.
		/// </summary>
		internal VspSelectedData SaveData()
		{
			var nodes = TreeListControl.GetAllNodes().Where(c => c.CheckState != CheckState.Unchecked).ToList(); 


			return this.SaveDataTo(nodes.Where(c => c.Tag is not null).Select(c => c.Tag).ToList());
		}

		internal VspSelectedData SaveDataTo(IEnumerable<Object> selected)
		{
			return new VspSelectedData(GetSelectedObjectsInternal(selected));
		}

		/// <summary>
		/// Mark and sweep over caller-owned dictionaries keyed by id. Every entry is first marked
		/// IsRemoved. Entries named by selectedData are then unmarked or created, and unselected
		/// entries stay in place marked as removed. ObjectMeasureSchemes and
		/// ObjectMeasureSchemeLists are used without a null test, while the other four may be null.
		/// </summary>
		internal void SyncWrapObjects(VspSelectedData selectedData, Dictionary<Int32, WrapObjectMeasureScheme> ObjectMeasureSchemes, Dictionary<Int32, WrapObjectMeasureSchemeGroup> ObjectMeasureSchemeGroups, Dictionary<Int32, WrapObjectMeasureSchemeList> ObjectMeasureSchemeLists, Dictionary<Int32, WrapObjectBalanceGroup> ObjectBalanceGroups, Dictionary<Int32, WrapObjectNode> ObjectNodes, Dictionary<Int32, WrapObjectAddress> ObjectAddresses)
		{
			foreach (var item in ObjectMeasureSchemes.Values)
			{
				item.IsRemoved = true;
			}

			if (this.AllowMeasureSchemeGroups && ObjectMeasureSchemeGroups is not null)
			{
				foreach (var item in ObjectMeasureSchemeGroups.Values)
				{
					item.IsRemoved = true;
				}
			}

			foreach (var item in ObjectMeasureSchemeLists.Values)
			{
				item.IsRemoved = true;
			}

			if (this.AllowBalanceGroups != SelectBalanceGroupEnum.None && ObjectBalanceGroups is not null)
			{
				foreach (var item in ObjectBalanceGroups.Values)
				{
					item.IsRemoved = true;
					// SubGroup is reset before flags are combined below, so the result reflects
					// only the current selection.
					item.SubGroup = default;
				}
			}

			if (ObjectNodes is not null)
			{
				foreach (var item in ObjectNodes.Values)
				{
					item.IsRemoved = true;
					item.SubGroup = default;
				}
			}

			if (ObjectAddresses is not null)
			{
				foreach (var item in ObjectAddresses.Values)
				{
					item.IsRemoved = true;
				}
			}



			// New wrappers are built with a null object and only the id filled in.
			foreach (Int32 schemeId in selectedData.MeasureSchemeIds)
			{
				if (ObjectMeasureSchemes.TryGetValue(schemeId, out var wo) == false)
				{
					wo = new WrapObjectMeasureScheme(null);
					wo.MeasureSchemeId = schemeId;

					ObjectMeasureSchemes[schemeId] = wo;
				}
				else
				{
					wo.IsRemoved = false;
				}
			}

			// Group ids from the selection are added whenever this dictionary is supplied,
			// whatever AllowMeasureSchemeGroups is set to.
			if (ObjectMeasureSchemeGroups is not null)
			foreach (Int32 schemeId in selectedData.TotalMeasureSchemeGroupIds)
			{
				if (ObjectMeasureSchemeGroups.TryGetValue(schemeId, out var wo) == false)
				{
					wo = new WrapObjectMeasureSchemeGroup(null);
					wo.MeasureSchemeGroupId = schemeId;

					ObjectMeasureSchemeGroups[schemeId] = wo;
				}
				else
				{
					wo.IsRemoved = false;
				}
			}

			foreach (Int32 schemeId in selectedData.TotalMeasureSchemeListIds)
			{
				if (ObjectMeasureSchemeLists.TryGetValue(schemeId, out var wo) == false)
				{
					wo = new WrapObjectMeasureSchemeList(null);
					wo.MeasureSchemeListId = schemeId;

					ObjectMeasureSchemeLists[schemeId] = wo;
				}
				else
				{
					wo.IsRemoved = false;
				}
			}

			if (ObjectBalanceGroups is not null)
			{
				// BalanceGroup mode records whole groups with SubGroup Default. The subgroup modes
				// combine one flag per selected subgroup. Example: subgroups Zero and One of group
				// 7 give entry 7 the value Zero | One.
				if (this.AllowBalanceGroups == SelectBalanceGroupEnum.BalanceGroup && selectedData.BalanceGroupIds.Count > 0)
				{
					foreach (Int32 balanceGroupId in selectedData.BalanceGroupIds)
					{
						if (ObjectBalanceGroups.TryGetValue(balanceGroupId, out var wo) == false)
						{
							wo = new WrapObjectBalanceGroup(null);
							wo.BalanceGroupId = balanceGroupId;
							wo.SubGroup = BalanceSubGroupEnum.Default;

							ObjectBalanceGroups[balanceGroupId] = wo;
						}
						else
						{
							wo.IsRemoved = false;
							wo.SubGroup = BalanceSubGroupEnum.Default;
						}
					}
				}
				else if ((this.AllowBalanceGroups == SelectBalanceGroupEnum.BalanceSubGroup || this.AllowBalanceGroups == SelectBalanceGroupEnum.BalanceSubGroups) && selectedData.Objects.Any(c => c is WrapObjectBalanceSubGroup))
				{
					foreach (WrapObjectBalanceSubGroup wr in selectedData.Objects.OfType<WrapObjectBalanceSubGroup>())
					{
						if (ObjectBalanceGroups.TryGetValue(wr.Object.Id, out var wo) == false)
						{
							wo = new WrapObjectBalanceGroup(null);
							wo.BalanceGroupId = wr.Object.Id;
							wo.SubGroup |= wr.SubGroup;

							ObjectBalanceGroups[wr.Object.Id] = wo;

						}
						else
						{
							wo.IsRemoved = false;
							wo.SubGroup |= wr.SubGroup;
						}
					}
				}
			}

			if (ObjectNodes is not null)
			{
				// With node subgroups the flags come from the selected entries. Otherwise every
				// selected node id records Zero.
				if (this.AllowNodeSubGroups)
				{
					foreach (WrapObjectNodeSubGroup wr in selectedData.Objects.OfType<WrapObjectNodeSubGroup>())
					{
						if (ObjectNodes.TryGetValue(wr.Object.Id, out var wo) == false)
						{
							wo = new WrapObjectNode(null);
							wo.NodeId = wr.Object.Id;
							wo.SubGroup |= wr.SubGroup;

							ObjectNodes[wr.Object.Id] = wo;
						}
						else
						{
							wo.IsRemoved = false;
							wo.SubGroup |= wr.SubGroup;
						}
					}
				}
				else if (selectedData.NodeIds.Count > 0)
				{
					foreach (Int32 nodeId in selectedData.NodeIds)
					{
						if (ObjectNodes.TryGetValue(nodeId, out var wo) == false)
						{
							wo = new WrapObjectNode(null);
							wo.NodeId = nodeId;
							wo.SubGroup |= BalanceSubGroupEnum.Zero;

							ObjectNodes[nodeId] = wo;
						}
						else
						{
							wo.IsRemoved = false;
							wo.SubGroup |= BalanceSubGroupEnum.Zero;
						}
					}

				}
			}

			if (ObjectAddresses is not null)
			{
				// Address entries are recorded only in address sub-node mode. In other modes
				// existing entries simply stay marked as removed.
				if (this.AllowAddressSubNodes)
				{
					foreach (WrapAddress wr in selectedData.Objects.OfType<WrapAddress>())
					{
						if (ObjectAddresses.TryGetValue(wr.Object.Id, out var wo) == false)
						{
							wo = new WrapObjectAddress(null);
							wo.AddressId = wr.Object.Id;

							ObjectAddresses[wr.Object.Id] = wo;
						}
						else
						{
							wo.IsRemoved = false;
						}
					}
				}
             
			}
		}

		/// <summary>
		/// Roots, addresses and nodes are the containers that may be pruned when they have no
		/// children. Groups, lists, schemes and wrapper nodes return false.
		/// </summary>
		protected override Boolean OnRemoveEmptyNode(TreeListNode node)
		{
			if(node.Tag is not null)
			{
				if(node.Tag is ObjectRoot || node.Tag is DbAddress || node.Tag is DbNode)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// The pattern shared by the Update* methods: add nodes that are missing and pass the
		/// filter and skip tests, then remove existing nodes that fail them. BeginUpdate is called
		/// only on the first change, and OnLoadData ends the batch.
		/// </summary>
		private void UpdateBalanceGroups()
		{
			if (AllowBalanceGroups == SelectBalanceGroupEnum.None) return;

			var balanceGroups = Session.Query<DbBalanceGroup>().ToArray();
			var balanceGroupNodes = TreeListControl.ObjectNodes.GetObjectsByType<DbBalanceGroup>();

			foreach (var item in balanceGroups)
			{
				// GetObjectsByType can return null when no node of this type exists yet. The test
				// is then not equal to true, so the item counts as missing.
				if (balanceGroupNodes?.ContainsKey(item) != true)
				{
					if (FilterData == null || FilterData.BalanceGroupIds.Contains(item.Id))
					{
						if (SkipData == null || !SkipData.BalanceGroupIds.Contains(item.Id))
						{
							if (IsLockUpdate is false)
							{
								BeginUpdate();
							}

							UpdateObjectNode(item, null);
						}
					}
				}
			}

			if (balanceGroupNodes is not null)
			{
				// Without FilterData or SkipData nothing can fail the tests, so the removal pass
				// is skipped.
				if (FilterData is not null || SkipData is not null)
				{
					foreach (var item in balanceGroupNodes.Keys)
					{
						if ((FilterData is not null && !FilterData.BalanceGroupIds.Contains(item.Id)) || (SkipData is not null && SkipData.BalanceGroupIds.Contains(item.Id)))
						{
							if (IsLockUpdate is false)
							{
								BeginUpdate();
							}

							RemoveObjectNode(item);
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs only in node-subgroup mode. In other modes DbNode nodes appear only as ancestors
		/// created for schemes.
		/// </summary>
		private void UpdateNodes()
		{
			if (AllowNodeSubGroups is false) return;

			var nodes = Session.Query<DbNode>().ToArray();
			var nodeNodes = TreeListControl.ObjectNodes.GetObjectsByType<DbNode>();

			foreach (var item in nodes)
			{
				if (nodeNodes?.ContainsKey(item) != true)
				{
					if (FilterData == null || FilterData.NodeIds.Contains(item.Id))
					{
						if (SkipData == null || !SkipData.NodeIds.Contains(item.Id))
						{
							if (IsLockUpdate is false)
							{
								BeginUpdate();
							}

							UpdateObjectNode(item, null);
						}
					}
				}
			}

			if (nodeNodes is not null)
			{
				if (FilterData is not null || SkipData is not null)
				{
					foreach (var item in nodeNodes.Keys)
					{
						if ((FilterData is not null && !FilterData.NodeIds.Contains(item.Id)) || (SkipData is not null && SkipData.NodeIds.Contains(item.Id)))
						{
							if (IsLockUpdate is false)
							{
								BeginUpdate();
							}

							RemoveObjectNode(item);
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs only in address sub-node mode. The filter is the set of ids of the DbAddress
		/// objects in FilterData.Objects, and SkipData is not consulted. With no FilterData every
		/// address is added.
		/// </summary>
		private void UpdateAddresses()
		{
			if (AllowAddressSubNodes is false) return;

			var nodes = Session.Query<DbAddress>().ToArray();
			var nodeNodes = TreeListControl.ObjectNodes.GetObjectsByType<DbAddress>();

			var filterAddressIds = FilterData?.Objects.OfType<DbAddress>().Select(a => a.Id).ToHashSet();

			foreach (var item in nodes)
			{
				if (nodeNodes?.ContainsKey(item) != true)
				{
					if (filterAddressIds == null || filterAddressIds.Contains(item.Id))
					{
						if (IsLockUpdate is false)
						{
							BeginUpdate();
						}

						UpdateObjectNode(item, null);
					}
				}
			}

			if (filterAddressIds != null && nodeNodes != null)
			{
				foreach (var item in nodeNodes.Keys)
				{
					if (!filterAddressIds.Contains(item.Id))
					{
						if (IsLockUpdate is false)
						{
							BeginUpdate();
						}

						RemoveObjectNode(item);
					}
				}
			}
		}

		/// <summary>
		/// Always runs, because schemes are the base content. The skip test also checks the
		/// scheme's node. Example: with node id 5 in SkipData.NodeIds, every scheme whose NodeId.Id
		/// is 5 is left out, or removed if it is already shown.
		/// </summary>
		private void UpdateMeasureSchemes()
		{
			var measureSchemes = Session.Query<DbMeasureScheme>().ToArray();
			var measureSchemeNodes = TreeListControl.ObjectNodes.GetObjectsByType<DbMeasureScheme>();


			foreach (var item in measureSchemes)
			{
				if (measureSchemeNodes?.ContainsKey(item) != true)
				{
					if (FilterData == null || FilterData.MeasureSchemeIds.Contains(item.Id))
					{
						if (SkipData == null || (!SkipData.MeasureSchemeIds.Contains(item.Id) && !SkipData.NodeIds.Contains(item.NodeId.Id)))
						{
							if (IsLockUpdate is false)
							{
								BeginUpdate();
							}

							UpdateObjectNode(item, null);
						}
					}
				}
			}

			if (measureSchemeNodes is not  null)
			{
				if (FilterData is not null || SkipData is not null)
				{
					foreach (var item in measureSchemeNodes.Keys)
					{
						if ((FilterData is not null && !FilterData.MeasureSchemeIds.Contains(item.Id)) || (SkipData is not null && (SkipData.MeasureSchemeIds.Contains(item.Id) || SkipData.NodeIds.Contains(item.NodeId.Id))))
						{
							if (IsLockUpdate is false)
							{
								BeginUpdate();
							}

							RemoveObjectNode(item);
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs only when scheme groups are enabled, and matches against
		/// TotalMeasureSchemeGroupIds.
		/// </summary>
		private void UpdateMeasureSchemeGroups()
		{
			if (AllowMeasureSchemeGroups is false) return;

			var groups = Session.Query<DbMeasureSchemeGroup>().ToArray();
			var groupNodes = TreeListControl.ObjectNodes.GetObjectsByType<DbMeasureSchemeGroup>();

			foreach (var item in groups)
			{
				if (groupNodes?.ContainsKey(item) != true)
				{
					if (FilterData == null || FilterData.TotalMeasureSchemeGroupIds.Contains(item.Id))
					{
						if (SkipData == null || !SkipData.TotalMeasureSchemeGroupIds.Contains(item.Id))
						{
							if (IsLockUpdate is false)
							{
								BeginUpdate();
							}

							UpdateObjectNode(item, null);
						}
					}
				}
			}

			if (groupNodes is not null)
			{
				if (FilterData is not null || SkipData is not null)
				{
					foreach (var item in groupNodes.Keys)
					{
						if ((FilterData is not null && !FilterData.TotalMeasureSchemeGroupIds.Contains(item.Id)) || (SkipData is not null && SkipData.TotalMeasureSchemeGroupIds.Contains(item.Id)))
						{
							if (IsLockUpdate is false)
							{
								BeginUpdate();
							}

							RemoveObjectNode(item);
						}
					}
				}
			}
		}

		/// <summary>
		/// Always runs, and matches lists against TotalMeasureSchemeListIds.
		/// </summary>
		private void UpdateMeasureSchemeLists()
		{
			var lists = Session.Query<DbMeasureSchemeList>().ToArray();
			var listNodes = TreeListControl.ObjectNodes.GetObjectsByType<DbMeasureSchemeList>();

			foreach (var item in lists)
			{
				if (listNodes?.ContainsKey(item) != true)
				{
					if (FilterData == null || FilterData.TotalMeasureSchemeListIds.Contains(item.Id))
					{
						if (SkipData == null || !SkipData.TotalMeasureSchemeListIds.Contains(item.Id))
						{
							if (IsLockUpdate is false)
							{
								BeginUpdate();
							}

							UpdateObjectNode(item, null);
						}
					}
				}
			}

			if (listNodes is not null)
			{
				if (FilterData is not null || SkipData is not null)
				{
					foreach (var item in listNodes.Keys)
					{
						if ((FilterData is not null && !FilterData.TotalMeasureSchemeListIds.Contains(item.Id)) || (SkipData is not null && SkipData.TotalMeasureSchemeListIds.Contains(item.Id)))
						{
							if (IsLockUpdate is false)
							{
								BeginUpdate();
							}

							RemoveObjectNode(item);
						}
					}
				}
			}
		}

		/// <summary>
		/// Recomputes the state of each selectable kind of node from SelectedData and touches only
		/// nodes whose state differs. The whole pass runs inside BeginUpdate, and EndUpdate sits in
		/// finally, so it still runs when the pass throws.
		/// </summary>
		private void UpdateCheckState()
		{
			this.TreeListControl.BeginUpdate();

			try
			{
				if (AllowBalanceGroups == SelectBalanceGroupEnum.BalanceSubGroup || AllowBalanceGroups == SelectBalanceGroupEnum.BalanceSubGroups)
				{
					var balanceSubGroupNodes = this.TreeListControl.ObjectNodes.GetObjectsByType<WrapObjectBalanceSubGroup>();

					

					if (balanceSubGroupNodes is not null)
					{
						// A subgroup counts as checked when a balance-group wrapper, a subgroup
						// entry or a balance item with a BalanceGroupId names its group and its
						// flag. Example: a group wrapper with SubGroup Zero | One checks both
						// subgroup nodes of that group.
						var groups = this.SelectedData.Objects.OfType<WrapObjectBalanceGroup>().ToArray();
						var subGroups = this.SelectedData.Objects.OfType<WrapObjectBalanceSubGroup>().ToArray();
						var items = this.SelectedData.Objects.OfType<WrapBalanceGroupItem>().Where(c => c.BalanceGroupId.HasValue).ToArray();

						foreach (var balanceSubGroupNode in balanceSubGroupNodes)
						{
							CheckState value = CheckState.Unchecked;

							if (groups.Any(c => c.BalanceGroupId == balanceSubGroupNode.Key.Object.Id && c.SubGroup.HasFlag(balanceSubGroupNode.Key.SubGroup)))
							{
								value = CheckState.Checked;
							}
							else if (subGroups.Any(c => c.Object.Id == balanceSubGroupNode.Key.Object.Id && c.SubGroup.HasFlag(balanceSubGroupNode.Key.SubGroup)))
							{
								value = CheckState.Checked;
							}
							else if (items.Any(c => c.BalanceGroupId.Value == balanceSubGroupNode.Key.Object.Id && c.SubGroup.HasFlag(balanceSubGroupNode.Key.SubGroup)))
							{
								value = CheckState.Checked;
							}

							if (balanceSubGroupNode.Value.CheckState != value)
							{
								TreeListControl.SetCheckStateWithRecursion(balanceSubGroupNode.Value, value);
							}
						}
					}
				}
				else
				{
					// Also reached when balance groups are off. No DbBalanceGroup nodes exist
					// then, so the lookup is null and nothing happens.
					var balanceGroupNodes = TreeListControl.ObjectNodes.GetObjectsByType<DbBalanceGroup>();

					if (balanceGroupNodes is not null)
					{
						foreach (var balanceGroupNode in balanceGroupNodes)
						{
							CheckState value = CheckState.Unchecked;

							if (SelectedData.BalanceGroupIds.Contains(balanceGroupNode.Key.Id))
							{
								value = CheckState.Checked;
							}

							if (balanceGroupNode.Value.CheckState != value)
							{
								TreeListControl.SetCheckStateWithRecursion(balanceGroupNode.Value, value);
							}
						}
					}
				}

				if (this.AllowNodeSubGroups)
				{
					var nodeSubGroupNodes = this.TreeListControl.ObjectNodes.GetObjectsByType<WrapObjectNodeSubGroup>();

					if (nodeSubGroupNodes is not null)
					{
						// Same three sources as for balance subgroups, matched by node id and
						// flag.
						var nodes = this.SelectedData.Objects.OfType<WrapObjectNode>().ToArray();
						var subGroups = this.SelectedData.Objects.OfType<WrapObjectNodeSubGroup>().ToArray();
						var items = this.SelectedData.Objects.OfType<WrapBalanceGroupItem>().Where(c => c.NodeId.HasValue).ToArray();

						foreach (var nodeSubGroupNode in nodeSubGroupNodes)
						{
							CheckState value = CheckState.Unchecked;

							if (nodes.Any(c => c.NodeId == nodeSubGroupNode.Key.Object.Id && c.SubGroup.HasFlag(nodeSubGroupNode.Key.SubGroup)))
							{
								value = CheckState.Checked;
							}
							else if (subGroups.Any(c => c.Object.Id == nodeSubGroupNode.Key.Object.Id && c.SubGroup.HasFlag(nodeSubGroupNode.Key.SubGroup)))
							{
								value = CheckState.Checked;
							}
							else if (items.Any(c => c.NodeId.Value == nodeSubGroupNode.Key.Object.Id && c.SubGroup.HasFlag(nodeSubGroupNode.Key.SubGroup)))
							{
								value = CheckState.Checked;
							}

							if (nodeSubGroupNode.Value.CheckState != value)
							{
								TreeListControl.SetCheckStateWithRecursion(nodeSubGroupNode.Value, value);
							}
						}
					}
				}

				var measureSchemeNodes = TreeListControl.ObjectNodes.GetObjectsByType<DbMeasureScheme>();

				if (measureSchemeNodes is not null)
				{
					foreach (var measureSchemeNode in measureSchemeNodes)
					{
						CheckState value = CheckState.Unchecked;

						if (SelectedData.MeasureSchemeIds.Contains(measureSchemeNode.Key.Id))
						{
							value = CheckState.Checked;
						}

						if (measureSchemeNode.Value.CheckState != value)
						{
							TreeListControl.SetCheckStateWithRecursion(measureSchemeNode.Value, value);
						}
					}
				}

				var measureSchemeGroupNodes = this.TreeListControl.ObjectNodes.GetObjectsByType<DbMeasureSchemeGroup>();


				if (measureSchemeGroupNodes is not null)
				{
					foreach (var measureSchemeNode in measureSchemeGroupNodes)
					{
						CheckState value = CheckState.Unchecked;

						if (SelectedData.TotalMeasureSchemeGroupIds.Contains(measureSchemeNode.Key.Id))
						{
							value = CheckState.Checked;
						}

						if (measureSchemeNode.Value.CheckState != value)
						{
							TreeListControl.SetCheckStateWithRecursion(measureSchemeNode.Value, value);
						}
					}
				}

				var measureSchemeListNodes = this.TreeListControl.ObjectNodes.GetObjectsByType<DbMeasureSchemeList>();

				
				if (measureSchemeListNodes is not null)
				{
					foreach (var measureSchemeNode in measureSchemeListNodes)
					{
						CheckState value = CheckState.Unchecked;

						if (SelectedData.TotalMeasureSchemeListIds.Contains(measureSchemeNode.Key.Id))
						{
							value = CheckState.Checked;
						}

						if (measureSchemeNode.Value.CheckState != value)
						{
							TreeListControl.SetCheckStateWithRecursion(measureSchemeNode.Value, value);
						}
					}
				}

				if(this.AllowAddressSubNodes)
                {
					var addressSubNodes = this.TreeListControl.ObjectNodes.GetObjectsByType<WrapAddress>();
					// ToDictionary throws on duplicate keys, so the selection must not hold two
					// WrapObjectAddress instances with the same AddressId.
					var addresses = this.SelectedData.Objects.OfType<WrapObjectAddress>().ToDictionary(wo => wo.AddressId);
					
					
					// With no address wrappers in the selection, the existing entry checks are
					// left as they are rather than cleared.
					if(addressSubNodes is not null && addresses.Any() == true)
                    {
                        foreach (var item in addressSubNodes)
                        {
	                        CheckState value = addresses.ContainsKey(item.Key.Object.Id) ? CheckState.Checked : CheckState.Unchecked;

                            if (item.Value.CheckState != value)
							{
								// The owning address is set together with its subtree first, and
								// then the entry is set explicitly. This leaves the entry in the
								// intended state after the parent's recursive change.
								TreeListControl.SetCheckStateWithRecursion(item.Value.ParentNode, value);
								TreeListControl.SetNodeCheckState(item.Value, value);
							}
                        }
                    }
                    
                    
                }
			}

			finally
			{
				this.TreeListControl.EndUpdate();
			}
		}

		/// <summary>
		/// Disposes the designer container, which owns imageeTree, before the base control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Images from resources are inserted at positions 0 to 14, and those positions are the
		/// image indexes used elsewhere. Position 15 only receives a key name, and its image comes
		/// from the ImageStream loaded first.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspObjectMeasureSchemesControl));
			this.imageeTree = new DevExpress.Utils.ImageCollection(this.components);
			((System.ComponentModel.ISupportInitialize)(this.imageeTree)).BeginInit();
			this.SuspendLayout();

			this.imageeTree.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageeTree.ImageStream")));
			this.imageeTree.InsertImage(Properties.Resources.NodeR, "NodeR", typeof(Properties.Resources), 0, "NodeR");
			this.imageeTree.Images.SetKeyName(0, "NodeR");
			this.imageeTree.InsertImage(Properties.Resources.MeasureScheme_Common, "MeasureScheme_Common", typeof(Properties.Resources), 1);
			this.imageeTree.Images.SetKeyName(1, "MeasureScheme_Common");
			this.imageeTree.InsertImage(Properties.Resources.MeasureScheme_SO, "MeasureScheme_SO", typeof(Properties.Resources), 2);
			this.imageeTree.Images.SetKeyName(2, "MeasureScheme_SO");
			this.imageeTree.InsertImage(Properties.Resources.MeasureScheme_GVS, "MeasureScheme_GVS", typeof(Properties.Resources), 3);
			this.imageeTree.Images.SetKeyName(3, "MeasureScheme_GVS");
			this.imageeTree.InsertImage(Properties.Resources.MeasureScheme_SO_GVS, "MeasureScheme_SO_GVS", typeof(Properties.Resources), 4);
			this.imageeTree.Images.SetKeyName(4, "MeasureScheme_SO_GVS");
			this.imageeTree.InsertImage(Properties.Resources.MeasureScheme_HVS, "MeasureScheme_HVS", typeof(Properties.Resources), 5);
			this.imageeTree.Images.SetKeyName(5, "MeasureScheme_HVS");
			this.imageeTree.InsertImage(Properties.Resources.MeasureScheme_Electric, "MeasureScheme_Electric", typeof(Properties.Resources), 6);
			this.imageeTree.Images.SetKeyName(6, "MeasureScheme_Electric");
			this.imageeTree.InsertImage(Properties.Resources.MeasureScheme_GAS, "MeasureScheme_GAS", typeof(Properties.Resources), 7);
			this.imageeTree.Images.SetKeyName(7, "MeasureScheme_GAS");
			this.imageeTree.InsertImage(Properties.Resources.MeasureScheme_PS, "MeasureScheme_PS", typeof(Properties.Resources), 8);
			this.imageeTree.Images.SetKeyName(8, "MeasureScheme_PS");
			this.imageeTree.InsertImage(Properties.Resources.MeasureScheme_PS_GVS, "MeasureScheme_PS_GVS", typeof(Properties.Resources), 9);
			this.imageeTree.Images.SetKeyName(9, "MeasureScheme_PS_GVS");
			this.imageeTree.InsertImage(Properties.Resources.EquipType_RootFolder_16x16, "EquipType_RootFolder_16x16", typeof(Properties.Resources), 10);
			this.imageeTree.Images.SetKeyName(10, "EquipType_RootFolder_16x16");
			this.imageeTree.InsertImage(Properties.Resources.EquipType_Group_16x16, "EquipType_Group_16x16", typeof(Properties.Resources), 11);
			this.imageeTree.Images.SetKeyName(11, "EquipType_Group_16x16");
			this.imageeTree.InsertImage(Properties.Resources.EquipType_ListOfMeasureSchemes_16x16, "EquipType_ListOfMeasureSchemes_16x16", typeof(Properties.Resources), 12);
			this.imageeTree.Images.SetKeyName(12, "EquipType_ListOfMeasureSchemes_16x16");
			this.imageeTree.InsertImage(Properties.Resources.BalanceGroup_16x16, "BalanceGroup_16x16", typeof(Properties.Resources), 13);
			this.imageeTree.Images.SetKeyName(13, "BalanceGroup_16x16");
			this.imageeTree.InsertImage(Properties.Resources.MeasureSchemeGroup_16x16, "MeasureSchemeGroup_16x16", typeof(Properties.Resources), 14);
			this.imageeTree.Images.SetKeyName(14, "MeasureSchemeGroup_16x16");
			this.imageeTree.Images.SetKeyName(15, "AddressSubItems-2-t.png");

			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ImagesTree = this.imageeTree;
			this.LookAndFeel.UseDefaultLookAndFeel = false;
			this.LookAndFeel.UseWindowsXPTheme = true;
			this.Name = "VspObjectMeasureSchemesControl";
			((System.ComponentModel.ISupportInitialize)(this.imageeTree)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
