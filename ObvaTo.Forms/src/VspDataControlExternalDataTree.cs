/*
 * Shows the content of an external data source, held by an ExternalWork, as a checkable tree and
 * returns the objects the user checks together with everything they depend on. Seven fixed root
 * folders hold balance groups, measure scheme groups, measure scheme lists, addresses with nodes
 * and measure schemes, equip lists, system nodes with their connections and equips, and imported
 * files. OnLoadData takes the work from the control parameters, builds the root folders and adds
 * each object through UpdateObjectNode. The overrides OnUpdateObjectNode and
 * OnFillObjectNodeSettings decide each object's parent and its image, name, note and poll dates.
 * GetSelectedData reads the checked nodes and AddObjectToSelected expands each one into its
 * dependencies, skipping objects that carry an error. OnLoadData must run before selection,
 * because the work and the root node fields are filled there.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.External;
using ObvaTo.External.AlritroExcel;
using ObvaTo.External.ObvaTo4;
using ObvaTo.Services;
using ObvaTo.Services.Clients;
using DevExpress.XtraBars;
using DevExpress.XtraGrid;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.Utils;
using DevExpress.Xpo;
using System.Collections.ObjectModel;

namespace ObvaTo.Forms {
	/// <summary>
	/// Tree control over the data of one ExternalWork. Nodes are read-only, multi-selectable and
	/// checkable, and the Name column is sorted through a custom comparer.
	/// </summary>
	public class VspDataControlExternalDataTree : VspDataControlTree {

		#region Command

		/// <summary>
		/// Command keys stored in the Tag actions of the toolbar buttons. OnAction switches on
		/// these exact strings, so the constant values and the case labels must stay equal.
		/// </summary>
		private const string CommandSettings = "Settings";

		private const string CommandExpandAll = "ExpandAll";

		private const string CommandCollapseAll = "CollapseAll";

		#endregion

		#region Private data

		/// <summary>
		/// Work whose ExternalData is shown. It is reset and filled on every OnLoadData and stays
		/// null until then, which keeps the Settings command from opening a form.
		/// </summary>
		private ExternalWork work;

		/// <summary>
		/// Root folder node for balance groups. It is filled by OnLoadData, used as the parent in
		/// OnUpdateObjectNode and hidden by OnVisibleNode while it has no visible children.
		/// </summary>
		private TreeListNode nodeBalanceGroups;

		private TreeListNode nodeMeasureSchemeGroups;

		private TreeListNode nodeMeasureSchemeLists;

		/// <summary>
		/// Root folder for addresses. Nodes and addresses without a parent address hang here, and
		/// measure schemes sit below their nodes.
		/// </summary>
		private TreeListNode nodeMeasureSchemes;

		private TreeListNode nodeEquipLists;

		/// <summary>
		/// Root folder for system nodes. Group connections and equips hang below their system node.
		/// </summary>
		private TreeListNode nodeEquips;

		/// <summary>
		/// Файлы
		/// </summary>
		private TreeListNode nodeFiles;

		/// <summary>
		/// Designer container that owns imagesTree. Dispose releases it.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Node images. The ImageIndex values set in OnFillObjectNodeSettings and the values in
		/// SchemeTypeIndexes are positions in this collection, as inserted by InitializeComponent.
		/// </summary>
		private DevExpress.Utils.ImageCollection imagesTree;

		#endregion

		#region Toolbar

		/// <summary>
		/// Opens the connection settings dialog. It is placed in both the toolbar and the popup
		/// menu, and OnLoadData shows it only for some connection types.
		/// </summary>
		protected BarButtonItem BarItemSettings { get; private set; }

		/// <summary>
		/// Expand and collapse commands. They appear only in the popup menu.
		/// </summary>
		protected BarButtonItem BarItemExpandAll { get; private set; }

		protected BarButtonItem BarItemCollapseAll { get; private set; }

		#endregion

		#region Tree objects

		/// <summary>
		/// Sort rank of each node Tag type, used when two sibling nodes have tags of different
		/// types. Ranks are the insertion positions 0..6 given in the constructor. A type that is
		/// not listed ranks after all of them.
		/// </summary>
		private Dictionary<Type, int> nodeTypeOrders = new Dictionary<Type, int>();

		/// <summary>
		/// Fixed sort rank of the seven root folder objects. It keeps the folders in construction
		/// order instead of sorting them by caption.
		/// </summary>
		private Dictionary<object, int> nodeValueOrders = new Dictionary<object, int>();

		/// <summary>
		/// Tag objects of the root folders. Their instances serve as keys in nodeValueOrders, so
		/// each folder must keep this single instance.
		/// </summary>
		private VspDataControlExternalDataTreeObject Object_BalanceGroups = new VspDataControlExternalDataTreeObject("Балансовые группы");

		private VspDataControlExternalDataTreeObject Object_MeasureSchemeGroups = new VspDataControlExternalDataTreeObject("Группы точек учета");

		private VspDataControlExternalDataTreeObject Object_MeasureSchemeLists = new VspDataControlExternalDataTreeObject("Списки точек учета");

		private VspDataControlExternalDataTreeObject Object_MeasureSchemes = new VspDataControlExternalDataTreeObject("Точки учета");

		private VspDataControlExternalDataTreeObject Object_EquipLists = new VspDataControlExternalDataTreeObject("Списки приборов");

		private VspDataControlExternalDataTreeObject Object_Equips = new VspDataControlExternalDataTreeObject("Приборы");

		/// <summary>
		/// Файлы
		/// </summary>
		private VspDataControlExternalDataTreeObject Object_Files = new VspDataControlExternalDataTreeObject("Файлы");

		#endregion

		#region Indexes

		/// <summary>
		/// Maps a measure scheme system type to a position in imagesTree. Types that are not
		/// present fall back to image 7 in OnFillObjectNodeSettings.
		/// </summary>
		private Dictionary<SchemeSystemTypeEnum, int> SchemeTypeIndexes = new Dictionary<SchemeSystemTypeEnum, int>();

		#endregion

		#region Columns

		/// <summary>
		/// Columns.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TreeListColumn ColumnNote { get; protected set; }

		/// <summary>
		/// Poll date columns keyed by poll data type. FillPollColumns writes one value per entry,
		/// and OnLoadData shows or hides all of them at once.
		/// </summary>
		private Dictionary<PollDataTypeEnum, TreeListColumn> pollDataColumns = new Dictionary<PollDataTypeEnum, TreeListColumn>();

		#endregion

		#region VspDataControlExternalDataTree

		/// <summary>
		/// Hides the base item commands, adds the Settings, Expand all and Collapse all commands,
		/// fixes the sort ranks and image map, and creates the Name, Note and poll date columns.
		/// </summary>
		public VspDataControlExternalDataTree() {
			this.InitializeComponent();

			this.BarManager.ForceLinkCreate();

			this.BarItemNew.Visibility = BarItemVisibility.Never;
			this.BarItemNewSub.Visibility = BarItemVisibility.Never;
			this.BarItemOpen.Visibility = BarItemVisibility.Never;
			this.BarItemDelete.Visibility = BarItemVisibility.Never;

			// Insert position in the menus. Settings goes to position 0 of both the toolbar and
			// the popup. Collapse all goes to position 1 and Expand all to position 2, in the
			// popup only.
			var index = 0;

			// The settings icon is appended to ImagesMenu, so its index is the last one, Count -
			// 1, at the moment the button is created.
			this.ImagesMenu.AddImage(
				VspFormsResources.Equip_Settings
			);
			this.BarItemSettings = new BarButtonItem(
				this.BarManager,
				"Настройки",
				this.ImagesMenu.Images.Count - 1
			);
			this.BarItemSettings.Tag = new VspDataControlAction(
				VspDataControlActionEnum.ItemOpen,
				VspDataControlExternalDataTree.CommandSettings
			);
			this.BarItemSettings.ItemClick += this.BarMenuItemClick;
			this.MenuBar.ItemLinks.Insert(index, this.BarItemSettings);
			this.MenuPopup.ItemLinks.Insert(index, this.BarItemSettings);
			index++;

			// An image index of -1 gives these popup items no icon.
			this.BarItemCollapseAll = new BarButtonItem(this.BarManager, "Свернуть все", -1);
			this.BarItemCollapseAll.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, VspDataControlExternalDataTree.CommandCollapseAll);
			this.BarItemCollapseAll.ItemClick += this.BarMenuItemClick;
			this.MenuPopup.ItemLinks.Insert(index, this.BarItemCollapseAll);
			index++;
			this.BarItemExpandAll = new BarButtonItem(this.BarManager, "Развернуть все", -1);
			this.BarItemExpandAll.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, VspDataControlExternalDataTree.CommandExpandAll);
			this.BarItemExpandAll.ItemClick += this.BarMenuItemClick;
			this.MenuPopup.ItemLinks.Insert(index, this.BarItemExpandAll);

			// Sets BeginGroup on every link of the filter item and of Collapse all, which draws a
			// separator before each of them in the bars and menus that hold them.
			List<BarItemLink> bil = new List<BarItemLink>();
			bil.AddRange(this.BarItemFilter.Links.Cast<BarItemLink>());
			bil.AddRange(this.BarItemCollapseAll.Links.Cast<BarItemLink>());
			string dtf;
			foreach(BarItemLink link in bil) {
				link.BeginGroup = true;
			}

			// Each rank is the dictionary count before the add, so the seven types get 0..6 in
			// this order. Root folders sort first, then system nodes, connections, equips,
			// addresses, nodes and measure schemes.
			this.nodeTypeOrders.Add(typeof(VspDataControlExternalDataTreeObject), this.nodeTypeOrders.Count);
			this.nodeTypeOrders.Add(typeof(ExternalSystemNode), this.nodeTypeOrders.Count);
			this.nodeTypeOrders.Add(typeof(ExternalGroupConnection), this.nodeTypeOrders.Count);
			this.nodeTypeOrders.Add(typeof(ExternalEquip), this.nodeTypeOrders.Count);
			this.nodeTypeOrders.Add(typeof(ExternalAddress), this.nodeTypeOrders.Count);
			this.nodeTypeOrders.Add(typeof(ExternalNode), this.nodeTypeOrders.Count);
			this.nodeTypeOrders.Add(typeof(ExternalMeasureScheme), this.nodeTypeOrders.Count);

			// Root folders get ranks 0..6 in this order: balance groups, measure scheme groups,
			// measure scheme lists, measure schemes, equip lists, equips, files.
			this.nodeValueOrders.Add(this.Object_BalanceGroups, this.nodeValueOrders.Count);
			this.nodeValueOrders.Add(this.Object_MeasureSchemeGroups, this.nodeValueOrders.Count);
			this.nodeValueOrders.Add(this.Object_MeasureSchemeLists, this.nodeValueOrders.Count);
			this.nodeValueOrders.Add(this.Object_MeasureSchemes, this.nodeValueOrders.Count);
			this.nodeValueOrders.Add(this.Object_EquipLists, this.nodeValueOrders.Count);
			this.nodeValueOrders.Add(this.Object_Equips, this.nodeValueOrders.Count);
			this.nodeValueOrders.Add(this.Object_Files, this.nodeValueOrders.Count);

			// The child variants share the image of their parent type: 8, 9 and 10.
			this.SchemeTypeIndexes[SchemeSystemTypeEnum.DSP] = 8;
			this.SchemeTypeIndexes[SchemeSystemTypeEnum.GVS] = 9;
			this.SchemeTypeIndexes[SchemeSystemTypeEnum.HVS] = 10;
			this.SchemeTypeIndexes[SchemeSystemTypeEnum.DSP_Child] = 8;
			this.SchemeTypeIndexes[SchemeSystemTypeEnum.GVS_Child] = 9;
			this.SchemeTypeIndexes[SchemeSystemTypeEnum.HVS_Child] = 10;
			this.SchemeTypeIndexes[SchemeSystemTypeEnum.Electric] = 11;
			this.SchemeTypeIndexes[SchemeSystemTypeEnum.Gas] = 12;
			this.SchemeTypeIndexes[SchemeSystemTypeEnum.PS] = 13;
			this.SchemeTypeIndexes[SchemeSystemTypeEnum.PS_2COUNTERS] = 14;
			this.SchemeTypeIndexes[SchemeSystemTypeEnum.PS_GVS] = 15;

			// Check boxes with MultiCheck let whole branches be checked. Editing is off, so the
			// tree only presents data and selection.
			this.TreeListControl.OptionsView.ShowCheckBoxes = true;
			this.TreeListControl.OptionsBehavior.Editable = false;
			this.TreeListControl.OptionsBehavior.ReadOnly = true;
			this.TreeListControl.OptionsView.AutoWidth = false;
			this.TreeListControl.OptionsMenu.EnableColumnMenu = false;
			this.TreeListControl.OptionsMenu.EnableFooterMenu = false;
			this.TreeListControl.OptionsSelection.MultiSelect = true;

			this.TreeListControl.MultiCheck = true;

			// Custom sort mode with an ascending order sends sibling ordering through
			// TreeListControl_CompareNodeValues. AllowSort is false, so the user cannot replace
			// that order from the header.
			this.ColumnName = this.TreeListControl.Columns.Add();
			this.ColumnName.Name = nameof(this.ColumnName);
			this.ColumnName.Caption = "Наименование";
			this.ColumnName.Visible = true;
			this.ColumnName.Fixed = DevExpress.XtraTreeList.Columns.FixedStyle.Left;
			this.ColumnName.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
			this.ColumnName.SortOrder = SortOrder.Ascending;
			this.ColumnName.OptionsColumn.AllowSort = false;
			this.ColumnName.MinWidth = 180;
			this.ColumnName.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.String;

			this.ColumnNote = this.TreeListControl.Columns.Add();
			this.ColumnNote.Name = nameof(this.ColumnNote);
			this.ColumnNote.Caption = "Примечание";
			this.ColumnNote.Visible = true;
			this.ColumnNote.OptionsColumn.AllowSort = false;
			this.ColumnNote.MinWidth = 180;
			this.ColumnNote.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.String;

			// One date column per poll data type. Archive types get the archive description as
			// caption, the type itself as Tag and the archive's date format. Other types get a
			// fixed caption and a format with second accuracy.
			foreach(var entry in new PollDataTypeEnum[] {
				PollDataTypeEnum.VirtualAllHourFilled,
				PollDataTypeEnum.MinHour,
				PollDataTypeEnum.LastTransmiteDateData,
				PollDataTypeEnum.VirtualHourForEtermit
			}) {
				var column = this.TreeListControl.Columns.Add();
				column.Name = entry.ToString();
				if(entry.HasAnyArchive()) {
					var val = entry.GetArchiveType();

					column.Tag = entry;
					column.Caption = val.GetDescription();

					// dtf is assigned in both branches before it is used at the end of the loop
					// body.
					dtf = ArchiveTimeSpan.ArchiveSpans[val].GetDateTimeFormatView();
				}
				else {
					column.Caption = "Текущие данные";

					dtf = VspGlobal.DateTimeFormats[DateTimeAccuracyLevelEnum.Second].ViewFormat;
				}
				column.Visible = true;
				column.OptionsColumn.AllowSort = false;
				column.OptionsColumn.AllowEdit = false;
				column.OptionsColumn.ReadOnly = true;
				column.MinWidth = 110;
				column.Format.FormatType = DevExpress.Utils.FormatType.DateTime;
				column.Format.FormatString = dtf;
				column.OptionsFilter.ShowEmptyDateFilter = true;
				column.ShowButtonMode = DevExpress.XtraTreeList.ShowButtonModeEnum.ShowOnlyInEditor;
				column.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.DateTime;

				// Stored by type for FillPollColumns, which writes each column through its
				// AbsoluteIndex.
				this.pollDataColumns[entry] = column;
			}

			// Custom sort order and the check rules are attached only after all columns exist.
			this.TreeListControl.CompareNodeValues += this.TreeListControl_CompareNodeValues;
			this.TreeListControl.BeforeCheckNode += this.TreeListControl_BeforeCheckNode;
		}

		/// <summary>
		/// Sorts siblings. Tags of the same type compare by their fixed rank when both are root
		/// folder objects, and otherwise by case-insensitive node text. Tags of different types
		/// compare by type rank. For example, an ExternalEquip (rank 3) sorts before an
		/// ExternalMeasureScheme (rank 6). Unlisted types such as ExternalBalanceGroup and
		/// ExternalEquipList both get rank 7 and compare as equal.
		/// </summary>
		private void TreeListControl_CompareNodeValues(object sender, CompareNodeValuesEventArgs e) {
			if(e.Node1.Tag.GetType() == e.Node2.Tag.GetType()) {
				if(this.nodeValueOrders.TryGetValue(e.Node1.Tag, out var nodeOrder1) && this.nodeValueOrders.TryGetValue(e.Node2.Tag, out var nodeOrder2)) {
					e.Result = nodeOrder1.CompareTo(nodeOrder2);
					return;
				}
				else {
					// NodeValue1 and NodeValue2 are cast to string, which relies on the Name
					// column being of unbound string type.
					e.Result = StringHelper.CompareIC((string)e.NodeValue1, (string)e.NodeValue2);
					return;
				}
			}

			// A missing type takes rank Count (7), which places it after every listed type.
			if(!this.nodeTypeOrders.TryGetValue(e.Node1.Tag.GetType(), out var typeOrder1)) {
				typeOrder1 = this.nodeTypeOrders.Count;
			}
			if(!this.nodeTypeOrders.TryGetValue(e.Node2.Tag.GetType(), out var typeOrder2)) {
				typeOrder2 = this.nodeTypeOrders.Count;
			}
			e.Result = typeOrder1.CompareTo(typeOrder2);
		}

		/// <summary>
		/// Rebuilds the whole tree from the work's ExternalData. It creates the root folders, adds
		/// each category, expands the roots, matches external connections and equips to database
		/// records, checks imported files against measure schemes, sets poll column visibility and
		/// focuses the first row.
		/// </summary>
		protected override void OnLoadData() {
			// A unit of work is created only when none is set yet, so a session supplied by the
			// caller is kept.
			if(this.Session == null) {
				this.Session = VspClient.Default.CreateUnitOfWork(true);
			}

			this.work = null;
			// Takes the last ExternalWork found among the parameter objects. If there is none,
			// loading stops with an exception.
			foreach(var obj in this.Params.Objects) {
				if(obj is ExternalWork typedObject) {
					this.work = typedObject;
				}
			}

			if(this.work == null) {
				throw new ArgumentNullException("ExternalData");
			}

			var visible = false;
			// A null ConnectionSettings gives a null type, which matches no case, so Settings
			// stays hidden.
			switch(this.work.ConnectionSettings?.Type) {
				case ExternalConnectionTypeEnum.Ethernet:
				case ExternalConnectionTypeEnum.RS_RZ485_RS232:
				case ExternalConnectionTypeEnum.GSM_GPRS:
				case ExternalConnectionTypeEnum.LoRaWAN:
					visible = true;
					break;
			}
			this.BarItemSettings.SetVisibility(visible);

			// All group connections and equips are loaded once here and passed to the Find
			// helpers, which match external objects against these lists.
			var groupsConnections = this.Session.Query<DbGroupConnection>().ToList();
			var equips = this.Session.Query<DbEquip>().ToList();

			// Root folders are created before any object, so OnUpdateObjectNode finds its fixed
			// parents. The node fields are assigned from the return values.
			this.TreeListControl.BeginUnboundLoad();
			this.TreeListControl.ClearNodes();

			this.nodeBalanceGroups = this.UpdateObjectNode(this.Object_BalanceGroups);
			this.nodeMeasureSchemeGroups = this.UpdateObjectNode(this.Object_MeasureSchemeGroups);
			this.nodeMeasureSchemeLists = this.UpdateObjectNode(this.Object_MeasureSchemeLists);
			this.nodeMeasureSchemes = this.UpdateObjectNode(this.Object_MeasureSchemes);
			this.nodeEquipLists = this.UpdateObjectNode(this.Object_EquipLists);
			this.nodeEquips = this.UpdateObjectNode(this.Object_Equips);
			this.nodeFiles = this.UpdateObjectNode(this.Object_Files);

			foreach(var exBalanceGroup in this.work.ExternalData.BalanceGroups.Values) {
				this.UpdateObjectNode(exBalanceGroup);
			}
			if(this.nodeBalanceGroups != null) {
				this.nodeBalanceGroups.Expanded = true;
			}

			foreach(var exMeasureSchemeGroup in this.work.ExternalData.MeasureSchemeGroups.Values) {
				this.UpdateObjectNode(exMeasureSchemeGroup);
			}
			if(this.nodeMeasureSchemeGroups != null) {
				this.nodeMeasureSchemeGroups.Expanded = true;
			}

			foreach(var exList in this.work.ExternalData.MeasureSchemeLists.Values) {
				this.UpdateObjectNode(exList);
			}
			if(this.nodeMeasureSchemeLists != null) {
				this.nodeMeasureSchemeLists.Expanded = true;
			}

			// Addresses are added before nodes and nodes before measure schemes, so parents
			// usually exist already. OnUpdateObjectNode also creates a missing parent on demand.
			foreach(var exAddress in this.work.ExternalData.Addresses.Values) {
				this.UpdateObjectNode(exAddress);
			}

			foreach(var exNode in this.work.ExternalData.Nodes.Values) {
				this.UpdateObjectNode(exNode);
			}

			foreach(var exMs in this.work.ExternalData.MeasureSchemes.Values) {
				this.UpdateObjectNode(exMs);
			}
			if(this.nodeMeasureSchemes != null) {
				this.nodeMeasureSchemes.Expanded = true;
			}

			foreach(var exEquipList in this.work.ExternalData.EquipLists.Values) {
				this.UpdateObjectNode(exEquipList);
			}
			if(this.nodeEquipLists != null) {
				this.nodeEquipLists.Expanded = true;
			}

			TreeListNode nodeSystemNode = null;
			// For each system node, its group connections are selected by SystemNode.Id. A
			// connection that is alone with exactly one equip gets no node of its own, and its
			// equip is placed directly under the system node, matching the rule in
			// OnUpdateObjectNode.
			foreach(var systemNode in this.work.ExternalData.SystemNodes.Values) {
				nodeSystemNode = this.UpdateObjectNode(systemNode);
				foreach(var exConn in this.work.ExternalData.GroupConnections.Values.Where(c => c.SystemNode.Id == systemNode.Id).ToArray()) {
					// A database match is searched only when none is stored yet, so a match made
					// earlier is kept across reloads.
					if(exConn.InternalObject == null) {
						exConn.InternalObject = ExternalConnectionObvaTo4.FindGroupConnection(groupsConnections, exConn);
					}

					if(exConn.IsAlone && exConn.Equips.Count == 1) {
						//Пропускаем подключения, которые не нужно отображать
					}
					else {
						this.UpdateObjectNode(exConn);
					}

					foreach(var exEquip in exConn.Equips) {
						if(exEquip.InternalObject == null) {
							exEquip.InternalObject = ExternalConnectionObvaTo4.FindEquip(equips, exEquip);
						}
						this.UpdateObjectNode(exEquip);
					}
				}

				if(nodeSystemNode != null) {
					nodeSystemNode.Expanded = true;
				}
			}
			if(this.nodeEquips != null) {
				this.nodeEquips.Expanded = true;
			}

			// Only files with Error Ok are matched. No matching measure scheme gives Err652. Any
			// match that StatusInfo does not allow gives Err653, with serial and system number in
			// the text. Otherwise the matched array becomes InternalObject. Every file gets a
			// node, including files with errors.
			if(this.work.ExternalData.Files.Count > 0) {
				var msItems = this.Session.Query<DbMeasureScheme>().ToArray();

				foreach(var exFile in this.work.ExternalData.Files) {
					if(exFile.Error == ErrorEnum.Ok) {
						var msArray = ExternalConnectionAlritroExcel.FindMeasureSchemes(msItems, exFile);
						if(msArray.Length == 0) {
							exFile.Error = ErrorEnum.Err652_MeasureSchemeNotFound;
							exFile.ErrorText =
								$"Ошибка {(int)exFile.Error}: {exFile.Error.GetDescription()}" +
								$" (Заводской номер: {exFile.SerialNumber}, № ввода: {exFile.SystemNumber})"
								;
						}
						else if(msArray.Any(it => !StatusInfo.Default.IsAllowedMeasureScheme(it.Id))) {
							exFile.Error = ErrorEnum.Err653_MeasureSchemeNotAllow;
							exFile.ErrorText =
								$"Ошибка {(int)exFile.Error}: {exFile.Error.GetDescription()}" +
								$" (Заводской номер: {exFile.SerialNumber}, № ввода: {exFile.SystemNumber})"
								;
						}
						else {
							exFile.InternalObject = msArray;
						}
					}
					this.UpdateObjectNode(exFile);
				}
			}
			if(this.nodeFiles != null) {
				this.nodeFiles.Expanded = true;
			}

			// The poll columns are shown only for a ObvaTo4 source, and this is set after
			// loading finishes.
			this.TreeListControl.EndUnboundLoad();
			this.TreeListControl.ForceInitialize();

			if(this.work.ConnectionSource is ExternalConnectionObvaTo4) {
				foreach(var entry in pollDataColumns.OrderBy(c => c.Key)) {
					entry.Value.Visible = true;
				}
			}
			else {
				foreach(var entry in pollDataColumns.OrderByDescending(c => c.Key)) {
					entry.Value.Visible = false;
				}
			}

			// If the first visible node already has focus, setting it again does not move the
			// focus, so RaiseSelectionChanged is called directly and listeners are still notified.
			// On an empty tree both sides are null and the event is raised.
			var firstNode = this.TreeListControl.GetNodeByVisibleIndex(0);
			if(this.TreeListControl.FocusedNode != firstNode) {
				this.TreeListControl.FocusedNode = this.TreeListControl.GetNodeByVisibleIndex(0);
			}
			else {
				this.RaiseSelectionChanged();
			}
		}

		/// <summary>
		/// Выполняется пре оценке видимости ноды
		/// </summary>
		protected override VspTreeListNodeVisibleEnum OnVisibleNode(TreeListNode node, bool isFitFilter) {
			if(node != null) {
				if(
					   node == this.nodeBalanceGroups
					|| node == this.nodeMeasureSchemeGroups
					|| node == this.nodeMeasureSchemeLists
					|| node == this.nodeMeasureSchemes
					|| node == this.nodeEquipLists
					|| node == this.nodeEquips
					|| node == this.nodeFiles
				) {
					return VspTreeListNodeVisibleEnum.ShowIfHasVisibleChildren;
				}
			}
			return base.OnVisibleNode(node, isFitFilter);
		}

		/// <summary>
		/// Sets the image and name of each node from the exact Tag type, so subclasses of these
		/// types match no branch. File types are the exception: they match by assignability. The
		/// Note column then shows the error text, or the name of the matched database object.
		/// </summary>
		protected override void OnFillObjectNodeSettings(ObjectNodeSettings settings, object obj, TreeListNode node, TreeListNode parentNode) {
			var objType = obj.GetType();
			if(objType == typeof(VspDataControlExternalDataTreeObject)) {
				var typedObject = (VspDataControlExternalDataTreeObject)obj;
				settings.ImageIndex = 3; //RootFolder
				settings.Name = typedObject.Name;
			}
			else if(objType == typeof(ExternalSystemNode)) {
				var typedObject = (ExternalSystemNode)obj;
				settings.ImageIndex = 0; //SystemNode
				settings.Name = typedObject.Name;
			}
			else if(objType == typeof(ExternalGroupConnection)) {
				var typedObject = (ExternalGroupConnection)obj;
				settings.ImageIndex = 1; //Group
				settings.Name = typedObject.Name;
			}
			else if(objType == typeof(ExternalEquip)) {
				var typedObject = (ExternalEquip)obj;
				settings.ImageIndex = 2; //Common
				settings.Name = typedObject.FullName;

				// Poll dates are filled only when the data has temporary equip tables.
				if(typedObject.Data != null && typedObject.Data.TempEquipTables.Count > 0) {
					this.FillPollColumns(settings, typedObject);
				}
			}
			else if(objType == typeof(ExternalEquipList)) {
				var typedObject = (ExternalEquipList)obj;
				settings.ImageIndex = 17; //ListOfEquips
				settings.Name = typedObject.Name;
			}
			else if(objType == typeof(ExternalAddress)) {
				var typedObject = (ExternalAddress)obj;
				settings.ImageIndex = 1; //Group
				settings.Name = typedObject.Name;
			}
			else if(objType == typeof(ExternalNode)) {
				var typedObject = (ExternalNode)obj;
				settings.ImageIndex = 6; //NodeO
				settings.Name = typedObject.Name;
			}
			else if(objType == typeof(ExternalMeasureScheme)) {
				var typedObject = (ExternalMeasureScheme)obj;
				// Uses the image for the scheme's system type when it is known, and image 7
				// otherwise, including when Scheme or SchemeInfo is null.
				if(typedObject.Scheme != null && typedObject.Scheme.SchemeInfo != null && this.SchemeTypeIndexes.TryGetValue(typedObject.Scheme.SchemeInfo.SystemType, out var index)) {
					settings.ImageIndex = index;
				}
				else {
					settings.ImageIndex = 7; //MeasureScheme_Common
				}
				settings.Name = typedObject.FullName;

				if(typedObject.Data != null && typedObject.Data.TempEquipTables.Count > 0) {
					// A measure scheme shows the poll dates of the equip of its NodeEquip.
					if(typedObject.NodeEquip?.Equip != null) {
						this.FillPollColumns(settings, typedObject.NodeEquip.Equip);
					}
				}
			}
			else if(objType == typeof(ExternalMeasureSchemeGroup)) {
				var typedObject = (ExternalMeasureSchemeGroup)obj;
				settings.ImageIndex = 19; //MeasureSchemeGroup
				settings.Name = typedObject.Name;
			}
			else if(objType == typeof(ExternalMeasureSchemeList)) {
				var typedObject = (ExternalMeasureSchemeList)obj;
				settings.ImageIndex = 18; //ListOfMeasureSchemes
				settings.Name = typedObject.Name;
			}
			else if(objType == typeof(ExternalBalanceGroup)) {
				var typedObject = (ExternalBalanceGroup)obj;
				settings.ImageIndex = 16; //BalanceGroup
				settings.Name = typedObject.Name;
			}
			else if(objType.IsAssignableTo(typeof(ExternalFileAlritroExcel))) {
				var typedObject = (ExternalFileAlritroExcel)obj;
				settings.ImageIndex = -1; //None
				settings.Name = typedObject.Name;
			}

			// Runs for every ExternalDataObject after the type branches. A positive Error takes
			// precedence. Otherwise a matched DbEquip gives FullName, a DbGroupConnection gives
			// Name, and a DbMeasureScheme array gives full names joined by "; ", for example "A;
			// B". Any other InternalObject type writes a null note.
			if(objType.IsAssignableTo(typeof(ExternalDataObject))) {
				var typedObject = (ExternalDataObject)obj;

				if(typedObject.Error > 0) {
					settings.ColumnValues[this.ColumnNote.AbsoluteIndex] = typedObject.ErrorText ?? $"Ошибка {(int)typedObject.Error}: {typedObject.Error.GetDescription()}";
				}
				else if(typedObject.InternalObject != null) {
					string note = null;
					var type = typedObject.InternalObject.GetType();
					if(type == typeof(DbEquip)) {
						note = ((DbEquip)typedObject.InternalObject).FullName;
					}
					else if(type == typeof(DbGroupConnection)) {
						note = ((DbGroupConnection)typedObject.InternalObject).Name;
					}
					else if(type == typeof(DbMeasureScheme[])) {
						note = string.Join("; ", ((DbMeasureScheme[])typedObject.InternalObject).Select(it => it.FullName));
					}
					settings.ColumnValues[this.ColumnNote.AbsoluteIndex] = note;
				}
			}
		}

		/// <summary>
		/// Заполняет колонки данных опроса прибора
		/// </summary>
		private void FillPollColumns(ObjectNodeSettings settings, ExternalEquip exEquip) {
			var exTables = exEquip.Data.TempEquipTables.Where(c => c.Equip == exEquip).ToArray();

			foreach(var entry in this.pollDataColumns) {
				if(entry.Key.HasAnyArchive()) {
					var exTable = exTables.FirstOrDefault(c => c.TableInfoBag?.TableInfo?.GetArchiveType() == entry.Key.GetArchiveType());
					if(exTable != null && exTable.TableStatistic != null && exTable.TableStatistic.ExistIntervals.Count > 0) {
						var max = exTable.TableStatistic.ExistIntervals.Select(c => c.TimeEnd).Max();
						// The conversion uses the last equip settings, or a new EquipSettingsInfo
						// when there are none. Any exception leaves max at the raw interval end.
						try {
							max = exTable.TableInfoBag.TableInfo.EquipTypeInfo.GetTableContractTime(exTable.Equip.EquipSettings.LastOrDefault() ?? new EquipSettingsInfo(), exTable.TableInfoBag).ArchiveToContractEnd(max);
						}
						catch {
						}
						settings.ColumnValues[entry.Value.AbsoluteIndex] = max.Time;
					}
					else {
						settings.ColumnValues[entry.Value.AbsoluteIndex] = null;
					}
				}
				else if(entry.Key.HasAnyCurrent()) {
					DateTime? dateLastTransmit = null;

					foreach(var exTable in exTables) {
						if(exTable.TableStatistic?.ExistTimeRange != null) {
							// Keeps the greatest end. For example, ends of 10:00 and 12:00 give
							// 12:00.
							if(dateLastTransmit == null || dateLastTransmit < exTable.TableStatistic.ExistTimeRange.End) {
								dateLastTransmit = exTable.TableStatistic.ExistTimeRange.End;
							}
						}
					}
					if(dateLastTransmit != null) {
						settings.ColumnValues[entry.Value.AbsoluteIndex] = dateLastTransmit.Value.ToLocalTime();
					}
				}
			}
		}

		/// <summary>
		/// Chooses the parent node by object type. When the parent object has no node yet, it is
		/// created first through UpdateObjectNode, which recurses up the chain; for example, a
		/// measure scheme creates its node, which in turn creates its address. Types not listed
		/// here leave parentNode unchanged.
		/// </summary>
		protected override void OnUpdateObjectNode(Type objType, object obj, ref TreeListNode parentNode) {
			if(objType == typeof(ExternalSystemNode)) {
				parentNode = this.nodeEquips; //Root
			}
			else if(objType == typeof(ExternalGroupConnection)) {
				var exConn = (ExternalGroupConnection)obj;
				parentNode = this.TreeListControl.ObjectNodes[exConn.SystemNode];
				if(parentNode == null) {
					parentNode = this.UpdateObjectNode(exConn.SystemNode);
				}
			}
			else if(objType == typeof(ExternalEquip)) {
				var exConn = ((ExternalEquip)obj).GroupConnection;
				// A connection that is alone with one equip has no node of its own, so its equip
				// hangs under the system node. The same rule is used in OnLoadData.
				if(exConn.IsAlone && exConn.Equips.Count == 1) {
					parentNode = this.TreeListControl.ObjectNodes[exConn.SystemNode];
					if(parentNode == null) {
						parentNode = this.UpdateObjectNode(exConn.SystemNode);
					}
				}
				else {
					parentNode = this.TreeListControl.ObjectNodes[exConn];
					if(parentNode == null) {
						parentNode = this.UpdateObjectNode(exConn);
					}
				}
			}
			else if(objType == typeof(ExternalEquipList)) {
				parentNode = this.nodeEquipLists; //Root
			}
			else if(objType == typeof(ExternalAddress) || objType == typeof(ExternalNode)) {
				var exAddr = objType == typeof(ExternalAddress) ? ((ExternalAddress)obj).Address : ((ExternalNode)obj).Address;
				// Addresses and nodes nest under their parent address. Without one they hang at
				// the measure schemes root.
				if(exAddr != null) {
					parentNode = this.TreeListControl.ObjectNodes[exAddr];
					if(parentNode == null) {
						parentNode = this.UpdateObjectNode(exAddr);
					}
				}
				else {
					parentNode = this.nodeMeasureSchemes;
				}
			}
			else if(objType == typeof(ExternalMeasureScheme)) {
				var typedObject = (ExternalMeasureScheme)obj;
				parentNode = this.TreeListControl.ObjectNodes[typedObject.Node];
				if(parentNode == null) {
					parentNode = this.UpdateObjectNode(typedObject.Node);
				}
			}
			else if(objType == typeof(ExternalMeasureSchemeGroup)) {
				parentNode = this.nodeMeasureSchemeGroups; //Root
			}
			else if(objType == typeof(ExternalMeasureSchemeList)) {
				parentNode = this.nodeMeasureSchemeLists; //Root
			}
			else if(objType == typeof(ExternalBalanceGroup)) {
				parentNode = this.nodeBalanceGroups; //Root
			}
			else if(objType.IsAssignableTo(typeof(ExternalFileAlritroExcel))) {
				parentNode = this.nodeFiles; //Root
			}
		}

		/// <summary>
		/// Disabled nodes cannot be checked. Otherwise the check state is applied with recursion
		/// between BeginUpdate and EndUpdate, so the tree repaints once after the change.
		/// </summary>
		private void TreeListControl_BeforeCheckNode(object sender, CheckNodeEventArgs e) {
			if(!this.TreeListControl.GetEnableNode(e.Node)) {
				e.CanCheck = false;
				return;
			}
			this.TreeListControl.BeginUpdate();
			this.TreeListControl.SetCheckStateWithRecursion(e);
			this.TreeListControl.EndUpdate();
		}

		/// <summary>
		/// Handles only ItemOpen actions whose UserObject is one of the command strings. Settings
		/// opens a modal dialog for the current work and does nothing before the first load.
		/// </summary>
		protected override void OnAction(VspDataControlActionEventArgs e) {
			if(e.Action.ActionType == VspDataControlActionEnum.ItemOpen) {
				if(e.Action.UserObject is string) {
					switch((string)e.Action.UserObject) {
						case CommandSettings:
							if(this.work != null) {
								VspFormManager.OpenForm<VspFormExternalDataTreeSettings>(this.ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, this.work);
							}
							break;
						case CommandExpandAll:
							this.TreeListControl.ExpandAll();
							break;
						case CommandCollapseAll:
							this.TreeListControl.CollapseAll();
							break;
					}
				}
			}
		}

		/// <summary>
		/// Adds obj and, recursively, the objects it needs. An object with a positive Error, or
		/// whose owner object has one, is skipped along with its dependencies. Most branches add
		/// dependencies before the object itself. Types without a branch are added as they are.
		/// </summary>
		private void AddObjectToSelected(ref HashSet<ExternalDataObject> result, ExternalDataObject obj) {
			if(obj is ExternalAddress typedAddress) {
				if(typedAddress.Address != null) {
					this.AddObjectToSelected(ref result, typedAddress.Address);
				}
				result.Add(typedAddress);
			}
			else if(obj is ExternalNode node) {
				if(node.Address != null) {
					this.AddObjectToSelected(ref result, node.Address);
				}

				if(node.NodeEquips != null) {
					foreach(var nodeEquip in node.NodeEquips) {
						this.AddObjectToSelected(ref result, nodeEquip);
					}
				}

				result.Add(node);
			}
			else if(obj is ExternalNodeEquip nodeEquip) {
				this.AddObjectToSelected(ref result, nodeEquip.Equip);
				result.Add(nodeEquip);
			}
			else if(obj is ExternalMeasureSchemeGroup typedGroup) {
				if(typedGroup.Error > 0) {
					return;
				}

				foreach(var ms in typedGroup.MeasureSchemes) {
					this.AddObjectToSelected(ref result, ms);
				}

				result.Add(typedGroup);
			}
			else if(obj is ExternalMeasureSchemeList typedList) {
				if(typedList.Error > 0) {
					return;
				}

				foreach(var ms in typedList.MeasureSchemes) {
					this.AddObjectToSelected(ref result, ms);
				}

				result.Add(typedList);
			}
			else if(obj is ExternalMeasureScheme typedMeasureScheme) {
				if(typedMeasureScheme.Error > 0) {
					return;
				}
				else if(typedMeasureScheme.Node != null && typedMeasureScheme.Node.Error > 0) {
					return;
				}
				else if(typedMeasureScheme.Equip != null && typedMeasureScheme.Equip.Error > 0) {
					return;
				}
				else if(typedMeasureScheme.Scheme != null && typedMeasureScheme.Scheme.Error > 0) {
					return;
				}

				if(typedMeasureScheme.Node != null) {
					this.AddObjectToSelected(ref result, typedMeasureScheme.Node);
				}
				if(typedMeasureScheme.NodeEquip != null) {
					this.AddObjectToSelected(ref result, typedMeasureScheme.NodeEquip);
				}
				if(typedMeasureScheme.Scheme != null) {
					result.Add(typedMeasureScheme.Scheme);
				}
				foreach(var param in typedMeasureScheme.Params) {
					if(param.NodeEquip != null) {
						this.AddObjectToSelected(ref result, param.NodeEquip);
					}
				}

				result.Add(typedMeasureScheme);
			}
			else if(obj is ExternalModem exModem) {
				if(exModem.Error > 0) {
					return;
				}
				else if(exModem.SystemNode != null && exModem.SystemNode.Error > 0) {
					return;
				}

				// Modems and modem pools refer to each other. The Id check stops the loop: a pool
				// adds itself and then its modems, each modem adds itself and then its pool, and
				// the pool is found already present, so the recursion ends there.
				if(!result.Any(c => c is ExternalModem cExModem && cExModem.Id == exModem.Id)) {
					result.Add(exModem.SystemNode);
					result.Add(exModem);
					if(exModem.ModemPool != null) {
						this.AddObjectToSelected(ref result, exModem.ModemPool);
					}
				}
			}
			else if(obj is ExternalModemPool exModemPool) {
				if(exModemPool.Error > 0) {
					return;
				}
				else if(exModemPool.SystemNode != null && exModemPool.SystemNode.Error > 0) {
					return;
				}

				if(!result.Any(c => c is ExternalModemPool cExModemPool && cExModemPool.Id == exModemPool.Id)) {
					result.Add(exModemPool.SystemNode);
					result.Add(exModemPool);
					foreach(var poolModem in exModemPool.SystemNode.Modems.Where(c => c.ModemPool == exModemPool)) {
						this.AddObjectToSelected(ref result, poolModem);
					}
				}
			}
			else if(obj is ExternalLoRaServer exLoRaServer) {
				if(exLoRaServer.Error > 0) {
					return;
				}
				else if(exLoRaServer.SystemNode != null && exLoRaServer.SystemNode.Error > 0) {
					return;
				}

				result.Add(exLoRaServer.SystemNode);
				result.Add(exLoRaServer);
			}
			else if(obj is ExternalSipAccount exSipAccount) {
				if(exSipAccount.Error > 0) {
					return;
				}
				else if(exSipAccount.SystemNode != null && exSipAccount.SystemNode.Error > 0) {
					return;
				}

				result.Add(exSipAccount.SystemNode);
				result.Add(exSipAccount);
			}
			else if(obj is ExternalGroupConnection exConn) {
				if(exConn.Error > 0) {
					return;
				}
				else if(exConn.SystemNode != null && exConn.SystemNode.Error > 0) {
					return;
				}


				if(exConn.SystemNode != null) {
					result.Add(exConn.SystemNode);
				}
				if(exConn.Modem != null) {
					this.AddObjectToSelected(ref result, exConn.Modem);
				}
				else if(exConn.ModemPool != null) {
					this.AddObjectToSelected(ref result, exConn.ModemPool);
				}
				else if(StringHelper.IsNullOrWhiteSpace(exConn.ComPortName) && exConn.Type.IsModemType()) {
					foreach(var erExModem in exConn.SystemNode.Modems) {
						this.AddObjectToSelected(ref result, erExModem);
					}
				}
				if(exConn.LoRaServer != null) {
					this.AddObjectToSelected(ref result, exConn.LoRaServer);
				}
				if(exConn.SipAccount != null) {
					this.AddObjectToSelected(ref result, exConn.SipAccount);
				}
				else if(exConn.Type.IsSipType()) {
					foreach(var erExSip in exConn.SystemNode.SipAccounts) {
						this.AddObjectToSelected(ref result, erExSip);
					}
				}

				result.Add(exConn);
			}
			else if(obj is ExternalEquipList exEquipList) {
				if(exEquipList.Error > 0) {
					return;
				}

				foreach(var exEquip in exEquipList.Equips) {
					this.AddObjectToSelected(ref result, exEquip);
				}

				result.Add(exEquipList);
			}
			else if(obj is ExternalEquip exEquip) {
				if(exEquip.Error > 0) {
					return;
				}
				else if(exEquip.GroupConnection != null && exEquip.GroupConnection.Error > 0) {
					return;
				}

				if(exEquip.GroupConnection != null) {
					this.AddObjectToSelected(ref result, exEquip.GroupConnection);
				}

				if(exEquip.EquipType != null) {
					this.AddObjectToSelected(ref result, exEquip.EquipType);
				}

				result.Add(exEquip);
			}
			else if(obj is ExternalBalanceGroup exBalanceGroup) {
				if(exBalanceGroup.Error > 0) {
					return;
				}

				// The group is added before its items, so an item that leads back to the same
				// group finds it by Id and the recursion stops.
				if(!result.Any(c => c is ExternalBalanceGroup cExBalanceGroup && cExBalanceGroup.Id == exBalanceGroup.Id)) {
					result.Add(exBalanceGroup);
					foreach(var exItem in exBalanceGroup.Items) {
						this.AddObjectToSelected(ref result, exItem);
					}
				}
			}
			else if(obj is ExternalBalanceGroupItem exBalanceGroupItem) {
				if(exBalanceGroupItem.Error > 0) {
					return;
				}

				// HashSet.Add returns false for an item that is already present, so an item is
				// walked only once. Only the first set reference is followed, in this order:
				// measure scheme, measure scheme list, balance group, node. A target with an error
				// is skipped, but the item itself stays in the set.
				if(result.Add(exBalanceGroupItem)) {
					if(exBalanceGroupItem.MeasureSchemeId != null) {
						if(exBalanceGroupItem.MeasureSchemeId.Error > 0) {
							return;
						}
						this.AddObjectToSelected(ref result, exBalanceGroupItem.MeasureSchemeId);
					}
					else if(exBalanceGroupItem.MeasureSchemeListId != null) {
						if(exBalanceGroupItem.MeasureSchemeListId.Error > 0) {
							return;
						}
						this.AddObjectToSelected(ref result, exBalanceGroupItem.MeasureSchemeListId);
					}
					else if(exBalanceGroupItem.BalanceGroupId != null) {
						if(exBalanceGroupItem.BalanceGroupId.Error > 0) {
							return;
						}
						this.AddObjectToSelected(ref result, exBalanceGroupItem.BalanceGroupId);
					}
					else if(exBalanceGroupItem.NodeId != null) {
						if(exBalanceGroupItem.NodeId.Error > 0) {
							return;
						}

						this.AddObjectToSelected(ref result, exBalanceGroupItem.NodeId);
						// A node reference also brings every measure scheme of the same data whose
						// Node is this node.
						foreach(var msm in exBalanceGroupItem.NodeId.Data.MeasureSchemes.Values.Where(c => c.Node == exBalanceGroupItem.NodeId)) {
							this.AddObjectToSelected(ref result, msm);
						}
					}
				}
			}
			else {
				result.Add(obj);
			}
		}

		/// <summary>
		/// Список выбраных объетов
		/// </summary>
		internal HashSet<ExternalDataObject> GetSelectedData() {
			var collNodes = new List<TreeListNode>();
			ReadOnlyDictionary<object, TreeListNode> nodes = null;

			if((nodes = this.TreeListControl.ObjectNodes.GetObjectsByType(typeof(ExternalBalanceGroup))) != null) {
				collNodes.AddRange(nodes.Values.Where(it => it.CheckState != CheckState.Unchecked));
			}
			if((nodes = this.TreeListControl.ObjectNodes.GetObjectsByType(typeof(ExternalMeasureSchemeGroup))) != null) {
				collNodes.AddRange(nodes.Values.Where(it => it.CheckState != CheckState.Unchecked));
			}
			if((nodes = this.TreeListControl.ObjectNodes.GetObjectsByType(typeof(ExternalMeasureSchemeList))) != null) {
				collNodes.AddRange(nodes.Values.Where(it => it.CheckState != CheckState.Unchecked));
			}
			if((nodes = this.TreeListControl.ObjectNodes.GetObjectsByType(typeof(ExternalMeasureScheme))) != null) {
				collNodes.AddRange(nodes.Values.Where(it => it.CheckState != CheckState.Unchecked));
			}
			if((nodes = this.TreeListControl.ObjectNodes.GetObjectsByType(typeof(ExternalEquipList))) != null) {
				collNodes.AddRange(nodes.Values.Where(it => it.CheckState != CheckState.Unchecked));
			}
			if((nodes = this.TreeListControl.ObjectNodes.GetObjectsByType(typeof(ExternalGroupConnection))) != null) {
				collNodes.AddRange(nodes.Values.Where(it => it.CheckState != CheckState.Unchecked));
			}
			if((nodes = this.TreeListControl.ObjectNodes.GetObjectsByType(typeof(ExternalEquip))) != null) {
				collNodes.AddRange(nodes.Values.Where(it => it.CheckState != CheckState.Unchecked));
			}
			if((nodes = this.TreeListControl.ObjectNodes.GetObjectsByType(typeof(ExternalAddress))) != null) {
				collNodes.AddRange(nodes.Values.Where(it => it.CheckState != CheckState.Unchecked));
			}
			if((nodes = this.TreeListControl.ObjectNodes.GetObjectsByType(typeof(ExternalNode))) != null) {
				collNodes.AddRange(nodes.Values.Where(it => it.CheckState != CheckState.Unchecked));
			}
			collNodes.AddRange(nodeFiles.Nodes.Where(it => it.CheckState != CheckState.Unchecked));

			var dontNeedTypes = new HashSet<Type>();
			dontNeedTypes.Add(typeof(ExternalSystemNode));

			var result = new HashSet<ExternalDataObject>();

			foreach(var add in collNodes) {
				if(add.Tag is ExternalDataObject typedObj) {
					this.AddObjectToSelected(ref result, typedObj);
				}
			}

			// All is true on an empty set, so an empty result also takes this branch.
			if(result.All(c => dontNeedTypes.Contains(c.GetType()))) {
				return new HashSet<ExternalDataObject>();
			}

			foreach(var obj in result) {
				obj.IsSelected = true;
			}

			return result;
		}

		#endregion

		#region Dispose

		/// <summary>
		/// Disposes the designer container, which owns imagesTree, when called with disposing true,
		/// and then lets the base dispose the rest.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			components = new Container();
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(VspDataControlExternalDataTree));
			imagesTree = new DevExpress.Utils.ImageCollection(components);
			((System.ComponentModel.ISupportInitialize)(imagesTree)).BeginInit();
			SuspendLayout();
			// 
			// imagesTree
			// 
			imagesTree.ImageStream = (DevExpress.Utils.ImageCollectionStreamer)resources.GetObject("imagesTree.ImageStream");
			imagesTree.RegisterAssemblies(new string[] {
        "ObvaTo.Forms"});
			imagesTree.InsertImage(Properties.Resources.EquipType_SystemNode, "SystemNode.png", typeof(Properties.Resources), 0);
			imagesTree.Images.SetKeyName(0, "SystemNode.png");
			imagesTree.InsertImage(Properties.Resources.EquipType_Group, "Group.png", typeof(Properties.Resources), 1);
			imagesTree.Images.SetKeyName(1, "Group.png");
			imagesTree.InsertImage(Properties.Resources.EquipType_Common, "Common.png", typeof(Properties.Resources), 2);
			imagesTree.Images.SetKeyName(2, "Common.png");
			imagesTree.InsertImage(Properties.Resources.EquipType_RootFolder, "RootFolder.png", typeof(Properties.Resources), 3);
			imagesTree.Images.SetKeyName(3, "RootFolder.png");
			imagesTree.InsertImage(Properties.Resources.EquipType_List, "List.png", typeof(Properties.Resources), 4);
			imagesTree.Images.SetKeyName(4, "List.png");
			imagesTree.InsertImage(Properties.Resources.EquipType_Set, "Set.png", typeof(Properties.Resources), 5);
			imagesTree.Images.SetKeyName(5, "Set.png");
			imagesTree.InsertImage(Properties.Resources.NodeO, "NodeO.png", typeof(Properties.Resources), 6);
			imagesTree.Images.SetKeyName(6, "NodeO.png");
			imagesTree.InsertImage(Properties.Resources.MeasureScheme_Common, "MeasureScheme_Common.png", typeof(Properties.Resources), 7);
			imagesTree.Images.SetKeyName(7, "MeasureScheme_Common.png");
			imagesTree.InsertImage(Properties.Resources.MeasureScheme_SO, "MeasureScheme_SO.png", typeof(Properties.Resources), 8);
			imagesTree.Images.SetKeyName(8, "MeasureScheme_SO.png");
			imagesTree.InsertImage(Properties.Resources.MeasureScheme_GVS, "MeasureScheme_GVS.png", typeof(Properties.Resources), 9);
			imagesTree.Images.SetKeyName(9, "MeasureScheme_GVS.png");
			imagesTree.InsertImage(Properties.Resources.MeasureScheme_SO_GVS, "MeasureScheme_SO_GVS.png", typeof(Properties.Resources), 10);
			imagesTree.Images.SetKeyName(10, "MeasureScheme_SO_GVS.png");
			imagesTree.InsertImage(Properties.Resources.MeasureScheme_HVS, "MeasureScheme_HVS.png", typeof(Properties.Resources), 11);
			imagesTree.Images.SetKeyName(11, "MeasureScheme_HVS.png");
			imagesTree.InsertImage(Properties.Resources.MeasureScheme_Electric, "MeasureScheme_Electric.png", typeof(Properties.Resources), 12);
			imagesTree.Images.SetKeyName(12, "MeasureScheme_Electric.png");
			imagesTree.InsertImage(Properties.Resources.MeasureScheme_GAS, "MeasureScheme_GAS.png", typeof(Properties.Resources), 13);
			imagesTree.Images.SetKeyName(13, "MeasureScheme_GAS.png");
			imagesTree.InsertImage(Properties.Resources.MeasureScheme_PS, "MeasureScheme_PS.png", typeof(Properties.Resources), 14);
			imagesTree.Images.SetKeyName(14, "MeasureScheme_PS.png");
			imagesTree.InsertImage(Properties.Resources.MeasureScheme_PS_GVS, "MeasureScheme_PS_GVS.png", typeof(Properties.Resources), 15);
			imagesTree.Images.SetKeyName(15, "MeasureScheme_PS_GVS.png");
			imagesTree.InsertImage(Properties.Resources.BalanceGroup, "BalanceGroup.png", typeof(Properties.Resources), 16);
			imagesTree.Images.SetKeyName(16, "BalanceGroup.png");
			imagesTree.InsertImage(Properties.Resources.ListOfEquips, "ListOfEquips.png", typeof(Properties.Resources), 17);
			imagesTree.Images.SetKeyName(17, "ListOfEquips.png");
			imagesTree.InsertImage(Properties.Resources.ListOfMeasureSchemes, "ListOfMeasureSchemes.png", typeof(Properties.Resources), 18);
			imagesTree.Images.SetKeyName(18, "ListOfMeasureSchemes.png");
			imagesTree.InsertImage(Properties.Resources.MeasureSchemeGroup, "MeasureSchemeGroup.png", typeof(Properties.Resources), 19);
			imagesTree.Images.SetKeyName(19, "MeasureSchemeGroup.png");
			// 
			// VspDataControlExternalDataTree
			// 
			AutoScaleDimensions = new SizeF(96F, 96F);
			AutoScaleMode = AutoScaleMode.Dpi;
			ImagesTree = imagesTree;
			LookAndFeel.UseDefaultLookAndFeel = false;
			LookAndFeel.UseWindowsXPTheme = true;
			Margin = new Padding(0);
			Name = "VspDataControlExternalDataTree";
			((System.ComponentModel.ISupportInitialize)(imagesTree)).EndInit();
			ResumeLayout(false);
			PerformLayout();

		}

		#endregion
	}
}
