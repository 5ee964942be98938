/*
 * Builds and maintains a tree with two roots. The first is a connections folder, which holds a
 * folder per equipment purpose, and each of those holds equipment type nodes. The second is a
 * gates folder. Sets of Set or List type go under their equipment type or under gates. OnLoadData
 * fills the tree once from a new unit of work, filtering equipment types by usage state and sets
 * by user permission, then subscribes to data events. Update, remove and user-object-change events
 * later place or drop set nodes through GetParentNodeForSet. A custom comparer orders nodes, and
 * OnAction and OnSelectionChanged tie the toolbar commands to the focused node and the user's
 * rights.
 */
using DevExpress.XtraTreeList.Nodes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using DevExpress.Xpo;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Services.Clients;
using ObvaTo.Data.SpDef;
using DevExpress.XtraTreeList;

namespace ObvaTo.Forms
{
	public class VspDataControlSetsTree : VspDataControlTree
	{
		/// <summary>
		/// Ranks tag types for nodes whose tags differ in type: DbSystemNode 0, DbSetGroup 1, DbSet
		/// 2, each taken from Count at the moment of Add. Unlisted types get Count (3), so they
		/// sort last.
		/// </summary>
		Dictionary<Type, int> SubSiteOrderName;
		/// <summary>
		/// Fixed positions of the folder texts in the order they are added, from connections 0 to
		/// gates 6, so folders keep this order instead of sorting alphabetically.
		/// </summary>
		Dictionary<object, int> SiteRetroRows;

		/// <summary>
		/// Folder nodes stay null until OnLoadData creates them. A purpose folder stays null if no
		/// equipment type of that purpose passes the usage-state filter.
		/// </summary>
		TreeListNode nodeConnections;
		TreeListNode nodeEquipsHeatMeasuring;
		TreeListNode nodeEquipsWaterMeasuring;
		TreeListNode nodeEquipsGasMeasuring;
		TreeListNode nodeEquipsTVMeasuring;
		TreeListNode nodeEquipsOtherMeasuring;
		TreeListNode nodeGates;

		private System.ComponentModel.IContainer components = null;
		private DevExpress.Utils.ImageCollection imageCollectionTree;

		protected DevExpress.XtraBars.BarButtonItem BarItemNewGroupConnection { get; private set; }
		protected DevExpress.XtraBars.BarButtonItem BarItemNewEquip { get; private set; }

		public VspDataControlSetsTree()
		{
			SubSiteOrderName = new Dictionary<Type, int>();
			SiteRetroRows = new Dictionary<object, int>();

			InitializeComponent();

			this.BarManager.ForceLinkCreate();

			BarItemNewSub.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;

			SubSiteOrderName.Add(typeof(DbSystemNode), SubSiteOrderName.Count);
			SubSiteOrderName.Add(typeof(DbSetGroup), SubSiteOrderName.Count);
			SubSiteOrderName.Add(typeof(DbSet), SubSiteOrderName.Count);

			SiteRetroRows.Add(NODE_TEXT_CONNECTIONS, SiteRetroRows.Count);
			SiteRetroRows.Add(NODE_TEXT_HEAT_MEASURING, SiteRetroRows.Count);
			SiteRetroRows.Add(NODE_TEXT_WATER_MEASURING, SiteRetroRows.Count);
			SiteRetroRows.Add(NODE_TEXT_GAZ_MEASURING, SiteRetroRows.Count);
			SiteRetroRows.Add(NODE_TEXT_TV_MEASURING, SiteRetroRows.Count);
			SiteRetroRows.Add(NODE_TEXT_OTHER_EQUIPS, SiteRetroRows.Count);
			SiteRetroRows.Add(NODE_TEXT_GATES, SiteRetroRows.Count);

			RemoveEmptyNodes = true;

			ColumnName = TreeListControl.Columns.Add();
			ColumnName.Caption = "Наименование";
			ColumnName.Visible = true;
			// Custom sort mode sends every ordering decision to TreeListControl_CompareNodeValues.
			// Turning off AllowSort keeps the user from replacing that order.
			ColumnName.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
			ColumnName.SortOrder = SortOrder.Ascending;
			ColumnName.OptionsColumn.AllowSort = false;


			TreeListControl.CompareNodeValues += TreeListControl_CompareNodeValues;
		}

		/// <summary>
		/// If either node has a null Tag, Result is left untouched. Tags of the same type compare
		/// by SiteRetroRows position when both are folder texts, otherwise by case-insensitive
		/// display text. Tags of different types compare by rank, so a DbSetGroup (1) sorts before
		/// a DbSet (2), giving a positive Result.
		/// </summary>
		void TreeListControl_CompareNodeValues(object sender, CompareNodeValuesEventArgs e)
		{
			if (e.Node1.Tag != null && e.Node2.Tag != null)
			{
				Type type1 = e.Node1.Tag.GetType();
				Type type2 = e.Node2.Tag.GetType();
				if (type1 == type2)
				{
					int row1;
					int row2;

					if (SiteRetroRows.TryGetValue(e.Node1.Tag, out row1) && SiteRetroRows.TryGetValue(e.Node2.Tag, out row2))
					{
						e.Result = row1.CompareTo(row2);
					}
					else
					{
						// The casts assume both node values are strings. A folder text paired with
						// a string not in SiteRetroRows also falls through to this name
						// comparison.
						e.Result = StringHelper.CompareIC((string)e.NodeValue1, (string)e.NodeValue2);
					}
				}
				else
				{
					int order1;
					int order2;
					if (!SubSiteOrderName.TryGetValue(e.Node1.Tag.GetType(), out order1))
					{
						order1 = SubSiteOrderName.Count;
					}
					if (!SubSiteOrderName.TryGetValue(e.Node2.Tag.GetType(), out order2))
					{
						order2 = SubSiteOrderName.Count;
					}
					e.Result = order1.CompareTo(order2);
				}

			}
		}

		protected override void OnLoadData()
		{
			// Repeated calls return at once, so the folder fields and subscriptions are set up
			// only once.
			if (IsDataLoaded) return;

			Session = VspClient.Default.CreateUnitOfWork(true);

			// Preload data to increase performance
			var sites = Session.Query<DbSystemNode>().ToArray();
			var equipTypes = Session.Query<DbEquipType>().ToList();
			// Sets are materialised before filtering so the IsAllowedSet check and the Set/List
			// filter run in memory.
			var allowedSets = Session.Query<DbSet>().ToList().Where(it => StatusInfo.Default.IsAllowedSet(it.Id)).Where(it => it.Type == SetTypeEnum.Set || it.Type == SetTypeEnum.List).ToList();

			var properties = CommonProperties.FromDb(Session);
			// Keeps Debugged types, plus Developed ones when AllowDebugEquips is on, and groups
			// them into a purpose → array dictionary that drives the folder creation below.
			var equipTypesInfo = EquipTypeHelper.EquipTypes.Values.Where(it => it.State== UsageStateEnum.Debugged || (properties.AllowDebugEquips && it.State == UsageStateEnum.Developed)).GroupBy(it => it.Purpose).ToDictionary(it => it.Key, it => it.ToArray());

			// Node additions are batched between BeginUnboundLoad and EndUnboundLoad.
			TreeListControl.BeginUnboundLoad();

			// Node for EquipTypes
			nodeConnections = TreeListControl.ObjectNodes.Add(NODE_TEXT_CONNECTIONS, null, 3, new object[] { NODE_TEXT_CONNECTIONS });
			// Each known purpose gets its own folder, using image indexes 6–9 from
			// InitializeComponent. Every other purpose shares one "other" folder (image 10), which
			// is created on first need.
			foreach(var item in equipTypesInfo)
			{
				switch (item.Key)
				{
					case EquipTypePurposeEnum.HeatConsumeMeter:
						nodeEquipsHeatMeasuring = TreeListControl.ObjectNodes.Add(NODE_TEXT_HEAT_MEASURING, nodeConnections, 6, new object[] { NODE_TEXT_HEAT_MEASURING });
						AddNodeForEquipType(nodeEquipsHeatMeasuring, item.Value);
						break;
					case EquipTypePurposeEnum.WaterConsumeMeter:
						nodeEquipsWaterMeasuring = TreeListControl.ObjectNodes.Add(NODE_TEXT_WATER_MEASURING, nodeConnections, 7, new object[] { NODE_TEXT_WATER_MEASURING });
						AddNodeForEquipType(nodeEquipsWaterMeasuring, item.Value);
						break;
					case EquipTypePurposeEnum.GasConsumeMeter:
						nodeEquipsGasMeasuring = TreeListControl.ObjectNodes.Add(NODE_TEXT_GAZ_MEASURING, nodeConnections, 8, new object[] { NODE_TEXT_GAZ_MEASURING });
						AddNodeForEquipType(nodeEquipsGasMeasuring, item.Value);
						break;
					case EquipTypePurposeEnum.TVConsumeMeter:
						nodeEquipsTVMeasuring = TreeListControl.ObjectNodes.Add(NODE_TEXT_TV_MEASURING, nodeConnections, 9, new object[] { NODE_TEXT_TV_MEASURING });
						AddNodeForEquipType(nodeEquipsTVMeasuring, item.Value);
						break;
					default:
						if (nodeEquipsOtherMeasuring == null)
						{
							nodeEquipsOtherMeasuring = TreeListControl.ObjectNodes.Add(NODE_TEXT_OTHER_EQUIPS, nodeConnections, 10, new object[] { NODE_TEXT_OTHER_EQUIPS });
						}
						AddNodeForEquipType(nodeEquipsOtherMeasuring, item.Value);
						break;
				}
			}

			// Node for sets
			nodeGates = TreeListControl.ObjectNodes.Add(NODE_TEXT_GATES, null, 3, new object[] { NODE_TEXT_GATES });
			// Sets whose parent lookup returns null are not added. The parent is only checked
			// here; UpdateObjectNode receives just the set.
			foreach (var set in allowedSets)
			{
				TreeListNode parent = GetParentNodeForSet(set);
				if (parent != null)
				{
					UpdateObjectNode(set);
				}
			}

			nodeConnections.Expanded = true;

			TreeListControl.EndUnboundLoad();
			TreeListControl.ForceInitialize();

			TreeListControl.BestFitColumns(false);
			// Focuses the first visible node so the selection handler sets up the toolbar at once.
			TreeListControl.FocusedNode = TreeListControl.GetNodeByVisibleIndex(0);

			VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Update);
			// Registering DbSet here makes OnUserObjectsChanged react to set changes and pass them
			// on to OnUpdateObject and OnRemoveObject.
			SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbSet)));

			SubscribeToUserObjectsChanged();

			IsDataLoaded = true;
		}


		/// <summary>
		/// Runs only when an updated or removed key is a subscription class, and wraps the work in
		/// BeginUpdate/EndUpdate. Updated ids are fetched with GetObjectByKey. Removed ids use
		/// GetLoadedObjectByKey, so only objects already held by the session are removed from the
		/// tree.
		/// </summary>
		protected override void OnUserObjectsChanged(StatusInfoEventArgs e)
		{
			// Refresh only for update or remove objects
			if (e.ItemsToUpdated.Any(it => this.SubscriptionClasses.Contains(it.Key)) ||
				e.ItemsToRemoved.Any(it => this.SubscriptionClasses.Contains(it.Key)))
			{
				BeginUpdate();
				object obj = null;
				foreach (var pair in e.ItemsToUpdated)
				{
					if (SubscriptionClasses.Contains(pair.Key))
					{
						foreach (int objId in pair.Value)
						{
							obj = Session.GetObjectByKey(pair.Key, objId);
							if (obj != null) OnUpdateObject(DataEventObjectInfo.ParseFromObject(obj), true);
						}
					}
				}
				foreach (var pair in e.ItemsToRemoved)
				{
					if (SubscriptionClasses.Contains(pair.Key))
					{
						foreach (int objId in pair.Value)
						{
							obj = Session.GetLoadedObjectByKey(pair.Key, objId);
							if (obj != null) OnRemoveObject(DataEventObjectInfo.ParseFromObject(obj), true);
						}
					}
				}
				EndUpdate();
			}
		}

		/// <summary>
		/// Matches each EquipTypeInfo to a DbEquipType by Code and adds that object as a node with
		/// image 2 and the info's name. A missing code throws, which stops OnLoadData after
		/// BeginUnboundLoad.
		/// </summary>
		void AddNodeForEquipType(TreeListNode parentNode, EquipTypeInfo[] itemEquipTypeInfoArray)
		{
			foreach (var itemEquipTypeInfo in itemEquipTypeInfoArray)
			{
				var equipType = Session.Query<DbEquipType>().Where(it => it.Code == itemEquipTypeInfo.Code).FirstOrDefault();
				if (equipType == null) throw new Exception(String.Format("В.БД не обнаружен тип оборудования <{0}>", itemEquipTypeInfo.Name));
				
				TreeListControl.ObjectNodes.Add(equipType, parentNode, 2, new object[] { itemEquipTypeInfo.Name });

			}
		}

		/// <summary>
		/// Only DbSet nodes get image 5 and the set's name; settings for other objects are left as
		/// they came in.
		/// </summary>
		protected override void OnFillObjectNodeSettings(ObjectNodeSettings settings, object obj, TreeListNode node, TreeListNode parentNode)
		{
			if (obj.GetType() == typeof(DbSet))
			{
				settings.ImageIndex = 5;
				settings.Name = ((DbSet)obj).Name;
			}
		}

		/// <summary>
		/// Removal depends only on the subscription flag, not on the object's type.
		/// </summary>
		protected override void OnRemoveObject(DataEventObjectInfo objectInfo, bool isSubscriptionClass)
		{
			if (isSubscriptionClass)
			{
				TreeListControl.ObjectNodes.Remove(objectInfo.Object);
			}
		}

		/// <summary>
		/// An allowed Set or List set is added or moved if it has a parent; an allowed set of any
		/// other type is removed. Sets that are not allowed and non-set objects are ignored here,
		/// so such an existing node stays in place.
		/// </summary>
		protected override void OnUpdateObject(DataEventObjectInfo objectInfo, bool isSubscriptionClass)
		{
			if (isSubscriptionClass)
			{
				if (objectInfo.Object is DbSet && StatusInfo.Default.IsAllowedSet(((DbSet)objectInfo.Object).Id))
				{
					if (((DbSet)objectInfo.Object).Type == SetTypeEnum.Set || ((DbSet)objectInfo.Object).Type == SetTypeEnum.List)
					{
						if (GetParentNodeForSet((DbSet)objectInfo.Object) != null)
						{
							UpdateObjectNode(objectInfo.Object);
						}
					}
					else
					{
						TreeListControl.ObjectNodes.Remove(objectInfo.Object);
					}
				}
			}
		}

		/// <summary>
		/// A set with EquipTypeId goes under that equipment type's node. One with neither
		/// EquipTypeId nor EquipId goes under gates. One with only EquipId gets null and is not
		/// shown.
		/// </summary>
		TreeListNode GetParentNodeForSet(DbSet set)
		{
			TreeListNode parentNode = null;
			if (set.EquipTypeId != null)
			{
				parentNode = TreeListControl.ObjectNodes[set.EquipTypeId];
			}
			else if (set.EquipId == null)
			{
				parentNode = nodeGates;
			}
			return parentNode;
		}

		/// <summary>
		/// Supplies the parent for DbSet objects through GetParentNodeForSet; for other types the
		/// parent passed in is kept.
		/// </summary>
		protected override void OnUpdateObjectNode(Type objType, object obj, ref DevExpress.XtraTreeList.Nodes.TreeListNode parentNode)
		{
			if (objType == typeof(DbSet))
			{
				parentNode = GetParentNodeForSet((DbSet)obj);
			}
		}

		/// <summary>
		/// ItemNew needs the ProjectChange right. A focused equipment type opens a new-set form
		/// seeded with that type, and the gates folder opens one seeded with SetTypeEnum.List.
		/// ItemOpen needs AdminMenu and a focused DbSet. ItemDelete needs ProjectChange and a DbSet
		/// and asks for confirmation, but leaves e.Handled unset. A denied right returns before
		/// e.Handled is touched.
		/// </summary>
		protected override void OnAction(VspDataControlActionEventArgs e)
		{
			switch (e.Action.ActionType)
			{
				case VspDataControlActionEnum.ItemNew:
					if (VspClient.Default.UserRights.Deny(UserRightEnum.ProjectChange1028)) return;
					var objForParent = TreeListControl.GetFocusedObject();
					if (objForParent != null && objForParent.GetType() == typeof(DbEquipType))
					{
						VspFormManager.OpenForm<VspFormSet>(ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.New, objForParent);
						e.Handled = true;
					}
					else
					{
						var tempNode = TreeListControl.FocusedNode;
						if (tempNode == nodeGates)
						{
							VspFormManager.OpenForm<VspFormSet>(ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.New, SetTypeEnum.List);
							e.Handled = true;
						}
					}
					
					break;
				case VspDataControlActionEnum.ItemOpen:
					if (VspClient.Default.UserRights.Deny(UserRightEnum.AdminMenu1028)) return;
					var obj = TreeListControl.GetFocusedObject();
					if (obj != null && obj.GetType() == typeof(DbSet))
					{
						VspFormManager.OpenForm<VspFormSet>(ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Modify, obj);
						e.Handled = true;
					}
					break;

				case VspDataControlActionEnum.ItemDelete:
					if (VspClient.Default.UserRights.Deny(UserRightEnum.ProjectChange1028)) return;
					obj = TreeListControl.GetFocusedObject();
					if (obj != null && obj.GetType() == typeof(DbSet))
					{
						DeleteObjectsFromDbWithConfirm(VspFormCommonHelper.GetObjectsToDelete(obj), MessageTextOnItemDeleteFromDB);
					}
					break;
			}
		}

		/// <summary>
		/// Mirrors OnAction: New shows for an equipment type or the gates folder, Open and Delete
		/// for a set. Missing rights then hide the matching buttons, and getting mode hides all
		/// three.
		/// </summary>
		protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e)
		{
			base.OnSelectionChanged(e);
			bool newVisible = false;
			bool openVisible = false;
			bool deleteVisible = false;

			if (e.FocusedObject != null)
			{
				if (e.FocusedObject is DbEquipType)
				{
					newVisible = true;
				}
				else if (e.FocusedObject is DbSet)
				{
					openVisible = true;
					deleteVisible = true;
				}
				//Проверка родительского узла для новой установки
				else if (e.FocusedObject is String && (string)e.FocusedObject == NODE_TEXT_GATES)
				{
					newVisible = true;
				}
			}

			if (VspClient.Default.UserRights.Deny(UserRightEnum.AdminMenu1028))
			{
				openVisible = false;
			}

			if (VspClient.Default.UserRights.Deny(UserRightEnum.ProjectChange1028))
			{
				newVisible = false;
				deleteVisible = false;
			}

			if (e.IsGettingMode)
			{
				newVisible = deleteVisible = openVisible = false;
			}

			e.BarSettings[BarItemNew] = BarSetting.SetVisibility(newVisible);
			e.BarSettings[BarItemOpen] = BarSetting.SetVisibility(openVisible);
			e.BarSettings[BarItemDelete] = BarSetting.SetVisibility(deleteVisible);
		}

		protected override void Dispose(bool disposing)
		{
			// Disposes the designer container only on explicit disposal, then lets the base class
			// release its own resources.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspDataControlSetsTree));
			this.imageCollectionTree = new DevExpress.Utils.ImageCollection();
			((System.ComponentModel.ISupportInitialize)(this.imageCollectionTree)).BeginInit();
			this.SuspendLayout();
			// 
			// imageCollectionTree
			// 
			this.imageCollectionTree.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("ImagesTree.ImageStream")));
			this.imageCollectionTree.InsertImage((global::ObvaTo.Forms.Properties.Resources.EquipType_SystemNode_16x16), "SystemNode", typeof(global::ObvaTo.Forms.Properties.Resources), 0);
			this.imageCollectionTree.Images.SetKeyName(0, "SystemNode");
			this.imageCollectionTree.InsertImage((global::ObvaTo.Forms.Properties.Resources.EquipType_Group_16x16), "EquipTypeGroup", typeof(global::ObvaTo.Forms.Properties.Resources), 1);
			this.imageCollectionTree.Images.SetKeyName(1, "EquipTypeGroup");
			this.imageCollectionTree.InsertImage((global::ObvaTo.Forms.Properties.Resources.EquipType_Common_16x16), "EquipTypeCommon", typeof(global::ObvaTo.Forms.Properties.Resources), 2);
			this.imageCollectionTree.Images.SetKeyName(2, "EquipTypeCommon");
			this.imageCollectionTree.InsertImage((global::ObvaTo.Forms.Properties.Resources.EquipType_RootFolder_16x16), "RootFolder", typeof(global::ObvaTo.Forms.Properties.Resources), 3);
			this.imageCollectionTree.Images.SetKeyName(3, "RootFolder");
			this.imageCollectionTree.InsertImage((global::ObvaTo.Forms.Properties.Resources.EquipType_List_16x16), "Shutter.List.16x16.png", typeof(global::ObvaTo.Forms.Properties.Resources), 4);
			this.imageCollectionTree.Images.SetKeyName(4, "Shutter.List.16x16.png");
			this.imageCollectionTree.InsertImage((global::ObvaTo.Forms.Properties.Resources.EquipType_Set_16x16), "11304070125Chart_BarChart_Green_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 5);
			this.imageCollectionTree.Images.SetKeyName(5, "11304070125Chart_BarChart_Green_16x16");
			this.imageCollectionTree.InsertImage((global::ObvaTo.Forms.Properties.Resources.Purpose_HeatMeter_16x16), "Shutter.HeatMeter.16x16.png", typeof(global::ObvaTo.Forms.Properties.Resources), 6);
			this.imageCollectionTree.Images.SetKeyName(6, "Shutter.HeatMeter.16x16.png");
			this.imageCollectionTree.InsertImage((global::ObvaTo.Forms.Properties.Resources.Purpose_FlowMeter_16x16), "Shutter.FlowMeter.16x16.png", typeof(global::ObvaTo.Forms.Properties.Resources), 7);
			this.imageCollectionTree.Images.SetKeyName(7, "Shutter.FlowMeter.16x16.png");
			this.imageCollectionTree.InsertImage((global::ObvaTo.Forms.Properties.Resources.Purpose_GasMeter_16x16), "Shutter.GasMeter.16x16.png", typeof(global::ObvaTo.Forms.Properties.Resources), 8);
			this.imageCollectionTree.Images.SetKeyName(8, "Shutter.GasMeter.16x16.png");
			this.imageCollectionTree.InsertImage((global::ObvaTo.Forms.Properties.Resources.Purpose_ElectricityMeter_16x16), "Shutter.ElectricityMeter.16x16.png", typeof(global::ObvaTo.Forms.Properties.Resources), 9);
			this.imageCollectionTree.Images.SetKeyName(9, "Shutter.ElectricityMeter.16x16.png");
			this.imageCollectionTree.InsertImage((global::ObvaTo.Forms.Properties.Resources.Purpose_Another_16x16), "Shutter.Another.16x16.png", typeof(global::ObvaTo.Forms.Properties.Resources), 10);
			this.imageCollectionTree.Images.SetKeyName(10, "Shutter.Another.16x16.png");
			// 
			// VspDataControlSetsTree
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.ImagesTree = this.imageCollectionTree;
			this.Name = "VspDataControlSetsTree";
			((System.ComponentModel.ISupportInitialize)(this.imageCollectionTree)).EndInit();
			this.ResumeLayout(false);

		}


		#endregion
	}
}
