/*
 * Builds a checkbox tree for picking measurement schemes and measurement scheme lists for a report
 * task, and writes the picks back into two wrapper lists. OnLoadData copies the report task from
 * Params into a new unit of work and adds every scheme list and scheme. The OnUpdateObjectNode
 * override uses GetParentObject to find each object's parent node, creating missing parents first.
 * UpdateCheckState then ticks what the wrapper lists already hold. Siblings are sorted by type
 * rank, then by fixed root rank, then by name ignoring case. SaveData turns the checked nodes back
 * into wrappers, whose own SaveData does the persisting.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using DevExpress.XtraBars;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.Properties;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
	public class VspReportTaskMeasureSchemesControl : VspDataControlTree
	{
		/// <summary>
		/// Copy of the DbReportTask found in Params, loaded into this control's Session; OnLoadData
		/// throws if Params holds none.
		/// </summary>
		private DbReportTask reportTask;
		private IContainer components;

		private ImageCollection imageeTree;

		/// <summary>
		/// Supplied from outside; UpdateCheckState does nothing while it is null, and SaveData
		/// edits its entries in place and appends new ones.
		/// </summary>
		internal List<WrapReportTaskMeasureScheme> MeasureSchemes { get; set; }

		internal List<WrapReportTaskMeasureSchemeList> MeasureSchemeLists { get; set; }

		/// <summary>
		/// Sort rank for siblings of different types, filled in the constructor: ObjectRoot 0,
		/// DbAddress 1, DbNode 2, DbMeasureScheme 3. Types not listed, such as DbMeasureSchemeList,
		/// get Count (4) and sort last.
		/// </summary>
		private Dictionary<Type, int> nodeTypeOrders = new Dictionary<Type, int>();

		/// <summary>
		/// Fixed ranks for the two root objects, so the list root (0) comes before the scheme root
		/// (1) whatever their names.
		/// </summary>
		private Dictionary<object, int> nodeValueOrders = new Dictionary<object, int>();

		/// <summary>
		/// Top node that every DbMeasureSchemeList is placed under.
		/// </summary>
		private ObjectRoot rootObjectList = ObjectRoot.MeasureSchemeLists;

		/// <summary>
		/// Top node for addresses and nodes that have no parent address.
		/// </summary>
		private ObjectRoot rootObject = ObjectRoot.MeasureSchemes;

		/// <summary>
		/// Maps a scheme's system type to its icon index in imageeTree (2 to 9, matching
		/// InitializeComponent); types not listed fall back to 1.
		/// </summary>
		private Dictionary<SchemeSystemTypeEnum, int> SchemeTypeIndexes = new Dictionary<SchemeSystemTypeEnum, int>();

		public VspReportTaskMeasureSchemesControl()
		{
			this.InitializeComponent();
			// The create, sub-create, open and delete commands are hidden, so the control offers
			// only selection by checkbox.
			BarItemNew.Visibility = BarItemVisibility.Never;
			BarItemNewSub.Visibility = BarItemVisibility.Never;
			BarItemOpen.Visibility = BarItemVisibility.Never;
			BarItemDelete.Visibility = BarItemVisibility.Never;
			BarManager.ForceLinkCreate();
			// Each rank is read from Count before its Add, so ranks follow insertion order.
			nodeTypeOrders.Add(typeof(ObjectRoot), nodeTypeOrders.Count);
			nodeTypeOrders.Add(typeof(DbAddress), nodeTypeOrders.Count);
			nodeTypeOrders.Add(typeof(DbNode), nodeTypeOrders.Count);
			nodeTypeOrders.Add(typeof(DbMeasureScheme), nodeTypeOrders.Count);
			nodeValueOrders.Add(rootObjectList, nodeValueOrders.Count);
			nodeValueOrders.Add(rootObject, nodeValueOrders.Count);

			// OnRemoveEmptyNode below decides which empty nodes may be dropped.
			RemoveEmptyNodes = true;

			ColumnName = this.TreeListControl.Columns.Add();
			ColumnName.Name = "ColumnName";
			ColumnName.Caption = "Наименование";
			ColumnName.Visible = true;
			// Custom sort mode sends every comparison to TreeListControl_CompareNodeValues;
			// AllowSort false stops the user from changing the order.
			ColumnName.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
			ColumnName.SortOrder = SortOrder.Ascending;
			ColumnName.OptionsColumn.AllowSort = false;
			ColumnName.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.String;

			TreeListControl.OptionsSelection.MultiSelect = true;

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
			TreeListControl.CompareNodeValues += TreeListControl_CompareNodeValues;
			TreeListControl.BeforeCheckNode += TreeListControl_BeforeCheckNode;
		}

		private void TreeListControl_BeforeCheckNode(object sender, CheckNodeEventArgs e)
		{
			// Disabled nodes refuse the check. Otherwise the check is applied through
			// SetCheckStateWithRecursion inside one BeginUpdate/EndUpdate batch.
			if (!TreeListControl.GetEnableNode(e.Node))
			{
				e.CanCheck = false;
				return;
			}
			TreeListControl.BeginUpdate();
			TreeListControl.SetCheckStateWithRecursion(e);
			TreeListControl.EndUpdate();
		}

		protected override void OnLoadData()
		{
			// Loading runs only once for each control.
			if (IsDataLoaded)
			{
				return;
			}
			Session = VspClient.Default.CreateUnitOfWork(true);
			foreach (object obj in Params.Objects)
			{
				if (obj is DbReportTask)
				{
					// If Params holds several report tasks, the last one wins.
					reportTask = VspDataHelper.CloneObject(Session, (DbReportTask)obj);
				}
			}
			if (reportTask == null)
			{
				throw new ArgumentNullException("ReportTask");
			}
			DbAddress[] addresses = Session.Query<DbAddress>().ToArray();
			DbNode[] nodes = Session.Query<DbNode>().ToArray();
			BeginUpdate();
			// Lists go in first, each under rootObjectList.
			using (IEnumerator<DbMeasureSchemeList> enumerator = Session.Query<DbMeasureSchemeList>().GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					DbMeasureSchemeList measureSchemeList = enumerator.Current;
					UpdateObjectNode(measureSchemeList, null);
				}
			}
			// Each scheme pulls in its node, address chain and root through OnUpdateObjectNode as
			// it is added.
			using (IEnumerator<DbMeasureScheme> enumerator2 = Session.Query<DbMeasureScheme>().GetEnumerator())
			{
				while (enumerator2.MoveNext())
				{
					DbMeasureScheme measureScheme = enumerator2.Current;
					UpdateObjectNode(measureScheme, null);
				}
			}
			TreeListControl.ExpandAll();

			// This must run after every node exists, because UpdateCheckState finds nodes through
			// ObjectNodes and skips objects that have none.
			UpdateCheckState();


			EndUpdate();
			TreeListControl.ForceInitialize();
			TreeListControl.BestFitColumns(false);
			TreeListControl.FocusedNode = TreeListControl.GetNodeByVisibleIndex(0);
			// After subscribing, data events reach OnUpdateObject and OnRemoveObject; the four
			// classes that make up the tree are registered.
			VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Xpo);
			SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbMeasureSchemeList)));
			SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbAddress)));
			SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbNode)));
			SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbMeasureScheme)));
			IsDataLoaded = true;
		}

		public void UpdateCheckState()
		{
			// Quietly does nothing until the session, both wrapper lists and the tree are all
			// present.
			if (Session == null) { return; }
			if (MeasureSchemes == null) { return; }
			if (MeasureSchemeLists == null) { return; }
			if (TreeListControl == null) { return; }


			// Отмечаем галочками те списки измерений и схемы, которые уже выбраны
			foreach (var measureScheme in MeasureSchemes)
			{
				if(measureScheme.IsRemoved)
				{
					continue;
				}

				// The object is fetched through this control's Session because ObjectNodes is
				// keyed by that session's objects. Ids with no object or no node are skipped.
				var newObject = Session.GetObjectByKey<DbMeasureScheme>(measureScheme.MeasureSchemeId, true);
				if (newObject == null)
				{
					continue;
				}
				TreeListNode node;
				if ((node = TreeListControl.ObjectNodes[newObject]) != null)
				{
					TreeListControl.SetCheckStateWithRecursion(node, CheckState.Checked);
				}
			}
			foreach (var measureSchemeList in MeasureSchemeLists)
			{
				if (measureSchemeList.IsRemoved)
				{
					continue;
				}

				var newObject = Session.GetObjectByKey<DbMeasureSchemeList>(measureSchemeList.MeasureSchemeListId, true);
				if (newObject == null)
				{
					continue;
				}
				TreeListNode node;
				if ((node = TreeListControl.ObjectNodes[newObject]) != null)
				{
					TreeListControl.SetCheckStateWithRecursion(node, CheckState.Checked);
				}
			}

		}



		/// <summary>
		/// Sets the icon and caption for each node type. Indexes refer to imageeTree: 10 is the
		/// root folder, 12 a list, 11 an address and 0 a node. Other types leave settings
		/// unchanged.
		/// </summary>
		protected override void OnFillObjectNodeSettings(ObjectNodeSettings settings, object obj, TreeListNode node, TreeListNode parentNode)
		{
			Type objType = obj.GetType();
			if (objType == typeof(ObjectRoot))
			{
				settings.ImageIndex = 10;
				settings.Name = ((ObjectRoot)obj).Name;
				return;
			}
			if (objType == typeof(DbMeasureSchemeList))
			{
				settings.ImageIndex = 12;
				settings.Name = ((DbMeasureSchemeList)obj).Name;
				return;
			}
			if (objType == typeof(DbAddress))
			{
				settings.ImageIndex = 11;
				settings.Name = ((DbAddress)obj).Name;
				return;
			}
			if (objType == typeof(DbNode))
			{
				settings.ImageIndex = 0;
				settings.Name = ((DbNode)obj).Name;
				return;
			}
			if (objType == typeof(DbMeasureScheme))
			{
				int imageIndex;
				// SystemType is cast to SchemeSystemTypeEnum; for example, GVS gives icon 3, and
				// an unmapped type keeps icon 1.
				if (!SchemeTypeIndexes.TryGetValue((SchemeSystemTypeEnum)((DbMeasureScheme)obj).SchemeId.SystemType, out imageIndex))
				{
					imageIndex = 1;
				}
				settings.ImageIndex = imageIndex;
				settings.Name = ((DbMeasureScheme)obj).FullName;
				return;
			}
		}

		protected override void OnRemoveObject(DataEventObjectInfo objectInfo)
		{
			RemoveObjectNode(objectInfo.Object);
		}

		protected override void OnUpdateObject(DataEventObjectInfo objectInfo)
		{
			// Schemes and lists are always passed on, so new ones get inserted. Other objects are
			// passed on only if they already have a node, so an unrelated new address or node is
			// not added.
			if (objectInfo.Object is DbMeasureScheme ||
				objectInfo.Object is DbMeasureSchemeList ||
				TreeListControl.ObjectNodes[objectInfo.Object] != null)
			{
				UpdateObjectNode(objectInfo.Object, null);
			}
		}

		/// <summary>
		/// Returns the object whose node should hold obj. Lists go under the list root. An address
		/// goes under its parent address, and a node under its address, or under the scheme root
		/// when that is null. A scheme goes under its node. Roots and any other types get null.
		/// </summary>
		private object GetParentObject(object obj)
		{
			if (obj is DbMeasureSchemeList)
			{
				return rootObjectList;
			}
			if (obj is DbAddress)
			{
				object parentObject = ((DbAddress)obj).AddressId;
				if (parentObject == null)
				{
					parentObject = rootObject;
				}
				return parentObject;
			}
			if (obj is DbNode)
			{
				object parentObject = ((DbNode)obj).AddressId;
				if (parentObject == null)
				{
					parentObject = rootObject;
				}
				return parentObject;
			}
			if (obj is DbMeasureScheme)
			{
				return ((DbMeasureScheme)obj).NodeId;
			}
			return null;
		}

		protected override void OnUpdateObjectNode(Type objType, object obj, ref TreeListNode parentNode)
		{
			// A parent without a node is created through UpdateObjectNode, which comes back here
			// for its own parent. For example, a scheme builds root, address, node and then the
			// scheme, each parent before its child.
			var parentObject = GetParentObject(obj);
			if (parentObject != null)
			{
				parentNode = TreeListControl.ObjectNodes[parentObject];
				if (parentNode == null) { parentNode = UpdateObjectNode(parentObject, null); }
			}
		}

		private void TreeListControl_CompareNodeValues(object sender, CompareNodeValuesEventArgs e)
		{
			// Same type: the two roots compare by fixed rank. For example, the list root (0) comes
			// before the scheme root (1).
			if (e.Node1.Tag.GetType() == e.Node2.Tag.GetType())
			{
				int n1, n2;
				if (nodeValueOrders.TryGetValue(e.Node1.Tag, out n1) &&
					nodeValueOrders.TryGetValue(e.Node2.Tag, out n2))
				{
					e.Result = n1.CompareTo(n2); return;
				}
				// Other same-typed pairs compare their captions ignoring case; the string cast
				// relies on ColumnName being an unbound String column.
				e.Result = StringHelper.CompareIC((string)e.NodeValue1, (string)e.NodeValue2);
			}
			else
			{
				// Different types compare by type rank. For example, under an address a child
				// address (1) comes before a node (2).
				int n1, n2;
				if (!nodeTypeOrders.TryGetValue(e.Node1.Tag.GetType(), out n1))
				{
					n1 = nodeTypeOrders.Count;
				}
				if (!nodeTypeOrders.TryGetValue(e.Node2.Tag.GetType(), out n2))
				{
					n2 = nodeTypeOrders.Count;
				}
				e.Result = n1.CompareTo(n2);
			}
		}

		internal void SaveData()
		{
			// Any state but Unchecked counts as selected, indeterminate included. Only scheme and
			// list tags are collected; roots, addresses and nodes are ignored.
			var selNodes = TreeListControl.GetAllNodes().Where(c => c.CheckState != CheckState.Unchecked).ToList();
			var selMeasureSchemes = new List<DbMeasureScheme>();
			var selMeasureSchemeLists = new List<DbMeasureSchemeList>();
			foreach (var node in selNodes)
			{
				if (node.Tag is DbMeasureScheme)
				{
					selMeasureSchemes.Add((DbMeasureScheme)node.Tag);
				}
				else if (node.Tag is DbMeasureSchemeList)
				{
					selMeasureSchemeLists.Add((DbMeasureSchemeList)node.Tag);
				}
				
			}

			// Отмечаем всё к удалению
			MeasureSchemes.ForEach(c => c.IsRemoved = true);
			// Everything starts as removed, so whatever is not found selected below stays removed
			// for the wrapper SaveData to delete.
			MeasureSchemeLists.ForEach(c => c.IsRemoved = true);


			// Добавляем выбранные схемы измерений
			foreach (var measureScheme in selMeasureSchemes)
			{
				WrapReportTaskMeasureScheme wrap;
				// Existing wrappers are matched by id and revived; new ones start with no database
				// object. For example, wrappers 5 and 7 with checks on 7 and 9 leave 5 removed, 7
				// revived and 9 added.
				if ((wrap = MeasureSchemes.FirstOrDefault(c => c.MeasureSchemeId == measureScheme.Id)) != null)
				{
					wrap.IsRemoved = false;
				}
				else
				{
					wrap = new WrapReportTaskMeasureScheme(null);
					wrap.MeasureSchemeId = measureScheme.Id;
					MeasureSchemes.Add(wrap);
				}
			}

			// Добавляем выбранные списки измерений
			foreach (var measureSchemeList in selMeasureSchemeLists)
			{
				WrapReportTaskMeasureSchemeList wrap;
				if ((wrap = MeasureSchemeLists.FirstOrDefault(c => c.MeasureSchemeListId == measureSchemeList.Id)) != null)
				{
					wrap.IsRemoved = false;
				}
				else
				{
					wrap = new WrapReportTaskMeasureSchemeList(null);
					wrap.MeasureSchemeListId = measureSchemeList.Id;
					MeasureSchemeLists.Add(wrap);
				}
			}
		}

		protected override bool OnRemoveEmptyNode(TreeListNode node)
		{
			if (node.Tag != null)
			{
				// Roots, addresses and nodes may be dropped when empty; scheme and list nodes are
				// kept.
				if (node.Tag is ObjectRoot || node.Tag is DbAddress || node.Tag is DbNode)
				{
					return true;
				}
			}

			return false;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				// The container owns imageeTree.
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Image positions 0 to 12 are the indexes that OnFillObjectNodeSettings and
		/// SchemeTypeIndexes use, so reordering the inserts changes which icons are shown.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspReportTaskMeasureSchemesControl));
			imageeTree = new DevExpress.Utils.ImageCollection(components);
			((System.ComponentModel.ISupportInitialize)(imageeTree)).BeginInit();
			SuspendLayout();
			//
			// imageeTree
			//
			imageeTree.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageeTree.ImageStream")));
			imageeTree.InsertImage(Resources.NodeR, "NodeR", typeof(Resources), 0);
			imageeTree.Images.SetKeyName(0, "NodeR");
			imageeTree.InsertImage(Resources.MeasureScheme_Common, "MeasureScheme_Common", typeof(Resources), 1);
			imageeTree.Images.SetKeyName(1, "MeasureScheme_Common");
			imageeTree.InsertImage(Resources.MeasureScheme_SO, "MeasureScheme_SO", typeof(Resources), 2);
			imageeTree.Images.SetKeyName(2, "MeasureScheme_SO");
			imageeTree.InsertImage(Resources.MeasureScheme_GVS, "MeasureScheme_GVS", typeof(Resources), 3);
			imageeTree.Images.SetKeyName(3, "MeasureScheme_GVS");
			imageeTree.InsertImage(Resources.MeasureScheme_SO_GVS, "MeasureScheme_SO_GVS", typeof(Resources), 4);
			imageeTree.Images.SetKeyName(4, "MeasureScheme_SO_GVS");
			imageeTree.InsertImage(Resources.MeasureScheme_HVS, "MeasureScheme_HVS", typeof(Resources), 5);
			imageeTree.Images.SetKeyName(5, "MeasureScheme_HVS");
			imageeTree.InsertImage(Resources.MeasureScheme_Electric, "MeasureScheme_Electric", typeof(Resources), 6);
			imageeTree.Images.SetKeyName(6, "MeasureScheme_Electric");
			imageeTree.InsertImage(Resources.MeasureScheme_GAS, "MeasureScheme_GAS", typeof(Resources), 7);
			imageeTree.Images.SetKeyName(7, "MeasureScheme_GAS");
			imageeTree.InsertImage(Resources.MeasureScheme_PS, "MeasureScheme_PS", typeof(Resources), 8);
			imageeTree.Images.SetKeyName(8, "MeasureScheme_PS");
			imageeTree.InsertImage(Resources.MeasureScheme_PS_GVS, "MeasureScheme_PS_GVS", typeof(Resources), 9);
			imageeTree.Images.SetKeyName(9, "MeasureScheme_PS_GVS");
			imageeTree.InsertImage(Resources.EquipType_RootFolder_16x16, "EquipType_RootFolder_16x16", typeof(Resources), 10);
			imageeTree.Images.SetKeyName(10, "EquipType_RootFolder_16x16");
			imageeTree.InsertImage(Resources.EquipType_Group_16x16, "EquipType_Group_16x16", typeof(Resources), 11);
			imageeTree.Images.SetKeyName(11, "EquipType_Group_16x16");
			imageeTree.InsertImage(Resources.EquipType_ListOfMeasureSchemes_16x16, "EquipType_ListOfMeasureSchemes_16x16", typeof(Resources), 12);
			imageeTree.Images.SetKeyName(12, "EquipType_ListOfMeasureSchemes_16x16");
			//
			// VspReportTaskMeasureSchemesControl
			//
			AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			ImagesTree = imageeTree;
			Name = "VspReportTaskMeasureSchemesControl";
			((System.ComponentModel.ISupportInitialize)(imageeTree)).EndInit();
			ResumeLayout(false);
			PerformLayout();

		}
	}
}
