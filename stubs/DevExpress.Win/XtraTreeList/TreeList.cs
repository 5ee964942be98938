// Stand-in for DevExpress WinForms (not the vendor's code): the tree list, a TreeView that shows a tree of nodes with column values, check states and images.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.ViewInfo;

namespace DevExpress.XtraTreeList
{
	/// <summary>
	/// A tree of <see cref="TreeListNode"/>s with values per column, shown as a TreeView: a node's text is the
	/// display text of its visible columns. Structure changes made between BeginUpdate/BeginUnboundLoad and
	/// their ends are shown at once at the end.
	/// </summary>
	public class TreeList : TreeView, ISupportInitialize, ISupportLookAndFeel, XtraPrinting.IPrintable
	{
		int lockCount, nextId;
		bool dirty, syncingView;
		object stateImageList, selectImageList;
		TreeListViewInfo viewInfo;
		ToolTipController toolTipController;
		readonly List<TreeListNode> selection = new List<TreeListNode>();

		public TreeList()
		{
			HideSelection = false;
			FullRowSelect = true;
			ShowLines = true;
			Columns = new TreeListColumnCollection(this);
			Nodes = new TreeListNodes(this, null);
			Selection = new TreeListMultiSelection(this);
		}

		public new TreeListNodes Nodes { get; }
		public TreeListColumnCollection Columns { get; }
		public TreeListMultiSelection Selection { get; }
		public TreeListOptionsView OptionsView { get; } = new TreeListOptionsView();
		public TreeListOptionsBehavior OptionsBehavior { get; } = new TreeListOptionsBehavior();
		public TreeListOptionsSelection OptionsSelection { get; } = new TreeListOptionsSelection();
		public TreeListOptionsMenu OptionsMenu { get; } = new TreeListOptionsMenu();
		public TreeListOptionsCustomization OptionsCustomization { get; } = new TreeListOptionsCustomization();
		public TreeListOptionsFilter OptionsFilter { get; } = new TreeListOptionsFilter();
		public TreeListOptionsDragAndDrop OptionsDragAndDrop { get; } = new TreeListOptionsDragAndDrop();
		public TreeListOptionsClipboard OptionsClipboard { get; } = new TreeListOptionsClipboard();
		public TreeListOptionsPrint OptionsPrint { get; } = new TreeListOptionsPrint();
		/// <summary>
		/// These appearances are stored but never applied when nodes are drawn in this stub, unlike
		/// DevExpress, where they set the look of rows, headers and panels.
		/// </summary>
		public TreeListAppearanceCollection Appearance { get; } = new TreeListAppearanceCollection();
		public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
		public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
		public bool IgnoreChildren => true;
		public IDXMenuManager MenuManager { get; set; }
		public int HorzScrollStep { get; set; }
		/// <summary>
		/// Setting the filter string does not filter nodes here until FilterNodes is called, unlike
		/// DevExpress, where setting ActiveFilterString applies the filter at once.
		/// </summary>
		public string ActiveFilterString { get; set; } = "";
		public bool ActiveFilterEnabled { get; set; } = true;
		/// <summary>
		/// Setting a data source builds no nodes in this stub, unlike DevExpress, where binding
		/// creates the nodes from the data; nodes come only from AppendNode.
		/// </summary>
		public object DataSource { get; set; }
		public int SortedColumnCount => Columns.Count(c => c.SortOrder != SortOrder.None);
		/// <summary>
		/// Always null here because this stub has no in-place editors, unlike DevExpress, which
		/// returns the editor that is open in a cell.
		/// </summary>
		public XtraEditors.BaseEdit ActiveEditor => null;
		public ToolTipController ToolTipController
		{
			get => toolTipController;
			set { toolTipController = value; value?.AddClientControl(this); }
		}

		/// <summary>Images of the nodes (SelectImageIndex / ImageIndex).</summary>
		public object SelectImageList
		{
			get => selectImageList;
			set { selectImageList = value; base.ImageList = Utils.ImageCollection.ToImageList(value); }
		}
		/// <summary>State images of the nodes; not shown while the nodes show check boxes.</summary>
		public new object StateImageList
		{
			get => stateImageList;
			set { stateImageList = value; UpdateStateImages(); }
		}
		void UpdateStateImages() => base.StateImageList = OptionsView.ShowCheckBoxes ? null : Utils.ImageCollection.ToImageList(stateImageList);

		protected internal TreeListViewInfo ViewInfo => viewInfo ??= CreateViewInfo();
		protected virtual TreeListViewInfo CreateViewInfo() => new TreeListViewInfo(this);

		// ---- update locking ----
		public new void BeginUpdate() => lockCount++;
		public new void EndUpdate()
		{
			if (--lockCount > 0) return;
			lockCount = 0;
			if (dirty) RebuildView();
		}
		public void BeginUnboundLoad() => BeginUpdate();
		public void EndUnboundLoad() => EndUpdate();
		public void BeginSort() => BeginUpdate();
		public void EndSort() { dirty = true; EndUpdate(); }
		/// <summary>
		/// Both are empty in this stub, so SelectionChanged still fires on every change, unlike
		/// DevExpress, where changes made between BeginSelection and EndSelection raise no
		/// notification until the end.
		/// </summary>
		public void BeginSelection() { }
		public void EndSelection() { }
		public void BeginDelete() => BeginUpdate();
		public void EndDelete() => EndUpdate();
		void ISupportInitialize.BeginInit() => BeginUpdate();
		void ISupportInitialize.EndInit() { dirty = true; EndUpdate(); }
		public void ForceInitialize() { if (lockCount == 0) RebuildView(); }
		public void LayoutChanged() => ForceInitialize();
		/// <summary>
		/// Only redraws the existing nodes, unlike DevExpress, where it reloads the nodes from the
		/// bound data source.
		/// </summary>
		public void RefreshDataSource() => ForceInitialize();
		public void RefreshNode(TreeListNode node) => node?.UpdateView();
		public new void Refresh() { RefreshAllText(Nodes); base.Refresh(); }
		void RefreshAllText(TreeListNodes nodes) { foreach (var n in nodes) { n.UpdateView(); RefreshAllText(n.Nodes); } }

		// ---- nodes ----
		internal int NewId() => nextId++;

		public TreeListNode AppendNode(object nodeData, TreeListNode parentNode) => AppendNode(nodeData, parentNode, null);
		public TreeListNode AppendNode(object nodeData, TreeListNode parentNode, object tag) => AppendNode(nodeData, parentNode, -1, -1, -1, tag);
		public TreeListNode AppendNode(object nodeData, TreeListNode parentNode, int imageIndex, int selectImageIndex, int stateImageIndex) =>
			AppendNode(nodeData, parentNode, imageIndex, selectImageIndex, stateImageIndex, null);
		public TreeListNode AppendNode(object nodeData, TreeListNode parentNode, int imageIndex, int selectImageIndex, int stateImageIndex, object tag)
		{
			var node = CreateNode(NewId(), parentNode?.Nodes ?? Nodes, tag);
			node.SetData(nodeData);
			node.imageIndex = imageIndex; node.selectImageIndex = selectImageIndex; node.stateImageIndex = stateImageIndex;
			(parentNode?.Nodes ?? Nodes).AddNode(node);
			return node;
		}
		public TreeListNode AppendNode(object nodeData, int parentNodeId) => AppendNode(nodeData, FindNodeByID(parentNodeId));
		protected virtual TreeListNode CreateNode(int nodeId, TreeListNodes owner, object tag) => new TreeListNode(nodeId, owner) { Tag = tag };

		public void DeleteNode(TreeListNode node)
		{
			if (node == null) return;
			if (FocusedNode == node || node.HasAsChild(FocusedNode)) FocusedNode = null;
			node.owner.RemoveNode(node);
		}
		public void ClearNodes()
		{
			OnClearNodes(Nodes);
			Nodes.ClearNodes();
		}
		protected virtual void OnClearNodes(TreeListNodes nodes) { }

		public TreeListNode FindNodeByID(int id) => NodesIterator(Nodes).FirstOrDefault(n => n.Id == id);
		public TreeListNode FindNode(Predicate<TreeListNode> match) => NodesIterator(Nodes).FirstOrDefault(n => match(n));
		public List<TreeListNode> GetNodeList() => NodesIterator(Nodes).ToList();
		public IEnumerable<TreeListNode> GetNodes() => NodesIterator(Nodes);
		internal static IEnumerable<TreeListNode> NodesIterator(TreeListNodes nodes)
		{
			foreach (var n in nodes)
			{
				yield return n;
				foreach (var c in NodesIterator(n.Nodes)) yield return c;
			}
		}

		/// <summary>The visible (shown, with expanded parents) nodes in display order.</summary>
		IEnumerable<TreeListNode> VisibleNodes(TreeListNodes nodes)
		{
			foreach (var n in nodes)
			{
				if (!n.Visible) continue;
				yield return n;
				if (n.Expanded) foreach (var c in VisibleNodes(n.Nodes)) yield return c;
			}
		}
		public TreeListNode GetNodeByVisibleIndex(int index) => index < 0 ? null : VisibleNodes(Nodes).ElementAtOrDefault(index);
		public int GetVisibleIndexByNode(TreeListNode node) { int i = 0; foreach (var n in VisibleNodes(Nodes)) { if (n == node) return i; i++; } return -1; }
		public int TopVisibleNodeIndex
		{
			get => TopNode == null ? 0 : GetVisibleIndexByNode(TopNode.Tag as TreeListNode);
			set { var n = GetNodeByVisibleIndex(value); if (n?.view != null) TopNode = n.view; }
		}
		public void MakeNodeVisible(TreeListNode node) { node?.view?.EnsureVisible(); }

		public new void ExpandAll() { BeginUpdate(); foreach (var n in NodesIterator(Nodes)) n.expanded = n.HasChildren; dirty = true; EndUpdate(); }
		public new void CollapseAll() { BeginUpdate(); foreach (var n in NodesIterator(Nodes)) n.expanded = false; dirty = true; EndUpdate(); }

		// ---- values ----
		internal string GetDisplayText(TreeListNode node, TreeListColumn column)
		{
			object value = node.GetValue(column);
			string text = column.ColumnEdit != null ? column.ColumnEdit.GetDisplayText(value) : column.Format.GetDisplayText(value);
			var e = new CustomColumnDisplayTextEventArgs(node, column, value, text);
			CustomColumnDisplayText?.Invoke(this, e);
			return e.DisplayText;
		}

		/// <summary>The node's text: the texts of the visible columns.</summary>
		internal string GetNodeText(TreeListNode node)
		{
			var cols = Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).ToList();
			if (cols.Count == 0) return node.GetValue(0)?.ToString() ?? "";
			var first = GetDisplayText(node, cols[0]);
			var rest = cols.Skip(1).Select(c => GetDisplayText(node, c)).Where(t => !string.IsNullOrEmpty(t)).ToList();
			return rest.Count == 0 ? first : first + "   " + string.Join("  |  ", rest);
		}

		public void MoveNode(TreeListNode sourceNode, TreeListNode destinationNode) => MoveNode(sourceNode, destinationNode, false);
		/// <summary>
		/// modifySource is ignored in this stub, unlike DevExpress, where true also writes the new
		/// parent back to the data source.
		/// </summary>
		public void MoveNode(TreeListNode sourceNode, TreeListNode destinationNode, bool modifySource)
		{
			if (sourceNode == null) return;
			sourceNode.owner.RemoveNode(sourceNode);
			(destinationNode?.Nodes ?? Nodes).AddNode(sourceNode);
		}

		// ---- check states ----
		public void SetNodeCheckState(TreeListNode node, CheckState state) => SetNodeCheckState(node, state, false);
		public void SetNodeCheckState(TreeListNode node, CheckState state, bool recursive)
		{
			if (node == null) return;
			node.CheckState = state;
			if (recursive) foreach (var c in NodesIterator(node.Nodes)) c.CheckState = state;
		}

		// ---- focus and selection ----
		public TreeListNode FocusedNode
		{
			get => SelectedNode?.Tag as TreeListNode;
			set
			{
				if (value == null) { SelectedNode = null; return; }
				value.EnsureShown();
				if (value.view != null) SelectedNode = value.view;
			}
		}
		public TreeListColumn FocusedColumn { get; set; }
		public void SelectNode(TreeListNode node) { FocusedNode = node; Selection.Set(node); }
		public void ClearSelection() => Selection.Clear();
		public void SelectAll() { foreach (var n in NodesIterator(Nodes)) Selection.Add(n); }
		internal void OnSelectionChanged() { PaintSelection(); SelectionChanged?.Invoke(this, EventArgs.Empty); }
		void PaintSelection()
		{
			foreach (var n in NodesIterator(Nodes))
				if (n.view != null) n.view.BackColor = OptionsSelection.MultiSelect && Selection.Contains(n) && n.view != SelectedNode ? SystemColors.GradientInactiveCaption : Color.Empty;
		}

		/// <summary>
		/// The four editor methods do nothing here, unlike DevExpress, where they open, hide, close
		/// or save the in-place cell editor.
		/// </summary>
		public void ShowEditor() { }
		public void HideEditor() { }
		public void CloseEditor() { }
		public void PostEditor() { }
		/// <summary>
		/// Column widths are never changed in this stub, unlike DevExpress, where both overloads
		/// resize columns to fit their content.
		/// </summary>
		public void BestFitColumns() { }
		public void BestFitColumns(bool applyAutoWidth) { }
		public int RowHeight { get => ItemHeight; set { if (value > 0) ItemHeight = value; } }
		public new XtraEditors.Controls.BorderStyles BorderStyle
		{
			get => base.BorderStyle == System.Windows.Forms.BorderStyle.None ? XtraEditors.Controls.BorderStyles.NoBorder
				: base.BorderStyle == System.Windows.Forms.BorderStyle.FixedSingle ? XtraEditors.Controls.BorderStyles.Simple : XtraEditors.Controls.BorderStyles.Default;
			set => base.BorderStyle = value == XtraEditors.Controls.BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None
				: value == XtraEditors.Controls.BorderStyles.Default || value == XtraEditors.Controls.BorderStyles.Style3D ? System.Windows.Forms.BorderStyle.Fixed3D : System.Windows.Forms.BorderStyle.FixedSingle;
		}
		public TreeListOptionsFind OptionsFind { get; } = new TreeListOptionsFind();
		/// <summary>No find panel in this stand-in (the column filter and CustomRowFilter do filter).</summary>
		public void ShowFindPanel() { }

		// ---- filter ----
		TreeListFilterHelper filterHelper;
		/// <summary>The column filter (ActiveFilterString) as it applies to nodes.</summary>
		protected TreeListFilterHelper FilterHelper => filterHelper ?? (filterHelper = new TreeListFilterHelper(this));
		/// <summary>Filters every node again: CustomRowFilter decides where it sets Handled, the column filter elsewhere.</summary>
		public void FilterNodes()
		{
			BeginUpdate();
			foreach (var n in NodesIterator(Nodes).ToList()) DoFilterNode(n);
			EndUpdate();
		}
		protected void DoFilterNode(TreeListNode node)
		{
			if (node == null) return;
			var e = new FilterNodeEventArgs(node);
			CustomRowFilter?.Invoke(this, e);
			if (!e.Handled) node.Visible = FilterHelper.FilterCriteria is null || FilterHelper.Fit(node);
		}
		/// <summary>
		/// Only empties the filter string and leaves hidden nodes hidden until FilterNodes runs,
		/// unlike DevExpress, where clearing the column filter shows the nodes again.
		/// </summary>
		public void ClearColumnsFilter() { ActiveFilterString = ""; }
		public void ClearSorting() { BeginSort(); foreach (var c in Columns) c.SortOrder = SortOrder.None; EndSort(); }
		/// <summary>
		/// Opens nothing in this stub, unlike DevExpress, which shows the column customization
		/// form.
		/// </summary>
		public void ShowCustomization() { }

		public TreeListHitInfo CalcHitInfo(Point point)
		{
			var info = new TreeListHitInfo { MousePoint = point };
			var ht = HitTest(point);
			info.Node = ht.Node?.Tag as TreeListNode;
			switch (ht.Location)
			{
				case TreeViewHitTestLocations.PlusMinus: info.HitInfoType = HitInfoType.Button; break;
				case TreeViewHitTestLocations.StateImage: info.HitInfoType = CheckBoxes ? HitInfoType.NodeCheckBox : HitInfoType.StateImage; break;
				case TreeViewHitTestLocations.Image: info.HitInfoType = HitInfoType.SelectImage; break;
				case TreeViewHitTestLocations.Label: case TreeViewHitTestLocations.RightOfLabel: info.HitInfoType = HitInfoType.Cell; break;
				case TreeViewHitTestLocations.Indent: info.HitInfoType = HitInfoType.Row; break;
				default: info.HitInfoType = info.Node == null ? HitInfoType.Empty : HitInfoType.Row; break;
			}
			// The column is always the first visible one, whatever the point, unlike DevExpress,
			// which reports the column under the point.
			if (info.Node != null) info.Column = Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).FirstOrDefault();
			return info;
		}

		// ---- the view ----
		internal bool IsLocked => lockCount > 0;
		internal void MarkDirty() => dirty = true;

		/// <summary>Shows the node tree again: order, visibility, texts, images, checks and expansion.</summary>
		internal void RebuildView()
		{
			dirty = false;
			if (IsDisposed) return;
			CheckBoxes = OptionsView.ShowCheckBoxes;
			UpdateStateImages();
			var focused = FocusedNode;
			syncingView = true;
			base.BeginUpdate();
			try
			{
				base.Nodes.Clear();
				Fill(base.Nodes, Nodes);
			}
			finally
			{
				base.EndUpdate();
				syncingView = false;
			}
			if (focused != null && focused.view?.TreeView == this) SelectedNode = focused.view;
			else RaiseFocusChanged(focused, FocusedNode);
		}

		void Fill(TreeNodeCollection target, TreeListNodes nodes)
		{
			foreach (var n in Sorted(nodes))
			{
				if (!n.Visible) continue;
				var view = n.CreateView();
				target.Add(view);
				Fill(view.Nodes, n.Nodes);
				if (n.expanded && n.HasChildren) view.Expand(); else view.Collapse();
			}
		}

		/// <summary>The nodes in the order of the sorted columns (CompareNodeValues may decide).</summary>
		internal IEnumerable<TreeListNode> Sorted(TreeListNodes nodes)
		{
			var sorted = Columns.Where(c => c.SortOrder != SortOrder.None).OrderBy(c => c.SortIndex).ToList();
			if (sorted.Count == 0) return nodes;
			var arr = nodes.ToArray();
			var order = arr.Select((n, i) => new KeyValuePair<TreeListNode, int>(n, i)).ToArray();
			Array.Sort(order, (a, b) =>
			{
				foreach (var c in sorted)
				{
					object v1 = a.Key.GetValue(c), v2 = b.Key.GetValue(c);
					var e = new CompareNodeValuesEventArgs(a.Key, b.Key, v1, v2, c, c.SortOrder);
					e.Result = CompareValues(v1, v2);
					RaiseCompareNodeValues(e);
					int r = e.Result;
					if (c.SortOrder == SortOrder.Descending) r = -r;
					if (r != 0) return r;
				}
				return a.Value.CompareTo(b.Value);
			});
			return order.Select(p => p.Key);
		}
		static int CompareValues(object a, object b)
		{
			if (a == null || a is DBNull) return b == null || b is DBNull ? 0 : -1;
			if (b == null || b is DBNull) return 1;
			if (a is IComparable c && a.GetType() == b.GetType()) return c.CompareTo(b);
			return string.Compare(Convert.ToString(a, CultureInfo.CurrentCulture), Convert.ToString(b, CultureInfo.CurrentCulture), StringComparison.CurrentCulture);
		}

		// ---- events ----
		public event FocusedNodeChangedEventHandler FocusedNodeChanged;
		public event NodeEventHandler AfterFocusNode;
		public event FilterNodeEventHandler CustomRowFilter;
		public event BeforeFocusNodeEventHandler BeforeFocusNode;
		public event FocusedColumnChangedEventHandler FocusedColumnChanged;
		public event CheckNodeEventHandler BeforeCheckNode;
		public event NodeEventHandler AfterCheckNode;
		public new event NodeEventHandler AfterExpand;
		public new event BeforeExpandEventHandler BeforeExpand;
		public new event NodeEventHandler AfterCollapse;
		public new event BeforeCollapseEventHandler BeforeCollapse;
		public event CompareNodeValuesEventHandler CompareNodeValues;
		public event CustomColumnDisplayTextEventHandler CustomColumnDisplayText;
		public event CustomDrawNodeCellEventHandler CustomDrawNodeCell;
		public event GetCustomNodeCellStyleEventHandler NodeCellStyle;
		public event PopupMenuShowingEventHandler PopupMenuShowing;
		public event CellValueChangedEventHandler CellValueChanged;
		/// <summary>
		/// CellValueChanging, ShowingEditor, ColumnFilterChanged, CalcNodeDragImageIndex and
		/// CustomDrawNodeCheckBox are declared but never raised by this stub, unlike DevExpress,
		/// which raises each in its own situation.
		/// </summary>
		public event CellValueChangedEventHandler CellValueChanging;
		public event NodeChangedEventHandler NodeChanged;
		public event CancelEventHandler ShowingEditor;
		public event EventHandler SelectionChanged;
		public event EventHandler ColumnFilterChanged;
		public event BeforeDragNodeEventHandler BeforeDragNode;
		public event CalcNodeDragImageIndexEventHandler CalcNodeDragImageIndex;
		public event CustomDrawNodeCheckBoxEventHandler CustomDrawNodeCheckBox;

		protected virtual void RaiseFocusedNodeChanged(TreeListNode oldNode, TreeListNode newNode) => FocusedNodeChanged?.Invoke(this, new FocusedNodeChangedEventArgs(oldNode, newNode));
		/// <summary>Asks before the focus leaves a node; the first focus of the tree leaves none (the suite's tree has a focused node from its start).</summary>
		protected virtual void RaiseBeforeFocusNode(TreeListNode oldNode, TreeListNode node, ref bool canFocus)
		{
			if (oldNode == null) return;
			var e = new BeforeFocusNodeEventArgs(oldNode, node) { CanFocus = canFocus };
			BeforeFocusNode?.Invoke(this, e);
			canFocus = e.CanFocus;
		}
		protected virtual void RaiseFocusedColumnChanged(int newVisibleIndex, int oldVisibleIndex) =>
			FocusedColumnChanged?.Invoke(this, new FocusedColumnChangedEventArgs(Columns.FirstOrDefault(c => c.VisibleIndex == newVisibleIndex), Columns.FirstOrDefault(c => c.VisibleIndex == oldVisibleIndex)));
		protected virtual void RaisePopupMenuShowing(PopupMenuShowingEventArgs e) => PopupMenuShowing?.Invoke(this, e);
		protected virtual void RaiseNodeChanged(NodeChangedEventArgs e) => NodeChanged?.Invoke(this, e);
		protected virtual void RaiseAfterCollapse(TreeListNode node) => AfterCollapse?.Invoke(this, new NodeEventArgs(node));
		protected virtual void RaiseAfterExpand(TreeListNode node) => AfterExpand?.Invoke(this, new NodeEventArgs(node));
		protected virtual void RaiseCustomDrawNodeCell(CustomDrawNodeCellEventArgs e) => CustomDrawNodeCell?.Invoke(this, e);
		protected virtual void RaiseCompareNodeValues(CompareNodeValuesEventArgs e) => CompareNodeValues?.Invoke(this, e);
		protected virtual void RaiseBeforeCheckNode(CheckNodeEventArgs e) => BeforeCheckNode?.Invoke(this, e);
		protected virtual void RaiseAfterCheckNode(TreeListNode node) => AfterCheckNode?.Invoke(this, new NodeEventArgs(node));
		protected virtual void OnColumnAdded(TreeListColumn column) { }
		internal void ColumnAdded(TreeListColumn column) { OnColumnAdded(column); OnColumnsChanged(); }
		internal void OnColumnsChanged() { if (lockCount > 0) dirty = true; else if (IsHandleCreated) RefreshAllText(Nodes); }
		internal void RaiseNodeChangedInternal(TreeListNode node, NodeChangeTypeEnum type) => RaiseNodeChanged(new NodeChangedEventArgs(node, type));

		internal void OnNodeValueChanged(TreeListNode node, TreeListColumn column, object value)
		{
			CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(node, column, value, false));
		}

		/// <summary>A node's check state is changing: asks BeforeCheckNode, then tells AfterCheckNode.</summary>
		internal bool OnNodeCheckChanging(TreeListNode node, CheckState prev, ref CheckState state)
		{
			var e = new CheckNodeEventArgs(node, prev, state);
			RaiseBeforeCheckNode(e);
			if (!e.CanCheck) return false;
			state = e.State;
			return true;
		}
		internal void OnNodeChecked(TreeListNode node) { RaiseAfterCheckNode(node); RaiseNodeChanged(new NodeChangedEventArgs(node, NodeChangeTypeEnum.CheckChanged)); }

		TreeListNode lastFocused;
		void RaiseFocusChanged(TreeListNode oldNode, TreeListNode newNode)
		{
			if (oldNode == newNode && lastFocused == newNode) return;
			lastFocused = newNode;
			// With several allowed, a node focused from code or by a plain click becomes the selection, unless it is selected
			// already (a selection made with it stays); a Ctrl or Shift click leaves the selection to the click.
			if (!OptionsSelection.MultiSelect || newNode != null && !Selection.Contains(newNode) && (ModifierKeys & (Keys.Control | Keys.Shift)) == 0) Selection.Set(newNode);
			RaiseFocusedNodeChanged(oldNode, newNode);
			AfterFocusNode?.Invoke(this, new NodeEventArgs(newNode));
		}

		protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
		{
			base.OnBeforeSelect(e);
			if (syncingView) return;
			bool can = true;
			RaiseBeforeFocusNode(FocusedNode, e.Node?.Tag as TreeListNode, ref can);
			if (!can) e.Cancel = true;
		}

		protected override void OnAfterSelect(TreeViewEventArgs e)
		{
			base.OnAfterSelect(e);
			if (syncingView) return;
			RaiseFocusChanged(lastFocused, e.Node?.Tag as TreeListNode);
			PaintSelection();
		}

		protected override void OnBeforeCheck(TreeViewCancelEventArgs e)
		{
			base.OnBeforeCheck(e);
			if (syncingView || !(e.Node?.Tag is TreeListNode node) || node.settingCheck) return;
			// A plain click on a box focuses its node first (so it becomes the selection, as a focused node does).
			if (e.Action == TreeViewAction.ByMouse && (ModifierKeys & (Keys.Control | Keys.Shift)) == 0) SelectedNode = e.Node;
			var prev = node.CheckState;
			var state = prev == CheckState.Checked ? CheckState.Unchecked : CheckState.Checked;
			if (!OnNodeCheckChanging(node, prev, ref state)) { e.Cancel = true; return; }
			node.SetCheckStateSilently(state);
		}

		protected override void OnAfterCheck(TreeViewEventArgs e)
		{
			base.OnAfterCheck(e);
			if (syncingView || !(e.Node?.Tag is TreeListNode node) || node.settingCheck) return;
			if (node.view.Checked != node.Checked) node.UpdateView();
			OnNodeChecked(node);
		}

		protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
		{
			base.OnBeforeExpand(e);
			if (syncingView || !(e.Node?.Tag is TreeListNode node)) return;
			var args = new BeforeExpandEventArgs(node);
			BeforeExpand?.Invoke(this, args);
			if (!args.CanExpand) e.Cancel = true;
		}
		protected override void OnAfterExpand(TreeViewEventArgs e)
		{
			base.OnAfterExpand(e);
			if (syncingView || !(e.Node?.Tag is TreeListNode node)) return;
			node.expanded = true;
			RaiseAfterExpand(node);
		}
		protected override void OnBeforeCollapse(TreeViewCancelEventArgs e)
		{
			base.OnBeforeCollapse(e);
			if (syncingView || !(e.Node?.Tag is TreeListNode node)) return;
			var args = new BeforeCollapseEventArgs(node);
			BeforeCollapse?.Invoke(this, args);
			if (!args.CanCollapse) e.Cancel = true;
		}
		protected override void OnAfterCollapse(TreeViewEventArgs e)
		{
			base.OnAfterCollapse(e);
			if (syncingView || !(e.Node?.Tag is TreeListNode node)) return;
			node.expanded = false;
			RaiseAfterCollapse(node);
		}

		protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
		{
			base.OnNodeMouseClick(e);
			if (e.Button == MouseButtons.Right && OptionsSelection.SelectNodesOnRightClick && e.Node != null) SelectedNode = e.Node;
			if (OptionsSelection.MultiSelect && e.Node?.Tag is TreeListNode node && e.Button == MouseButtons.Left)
			{
				if ((ModifierKeys & Keys.Control) != 0) { if (Selection.Contains(node)) Selection.Remove(node); else Selection.Add(node); }
				else Selection.Set(node);
			}
		}

		/// <summary>Right click: the tree's context menu for the node or the column.</summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (e.Button != MouseButtons.Right) return;
			var hit = CalcHitInfo(e.Location);
			var menu = new Menu.TreeListMenu(this) { MenuType = hit.Node != null ? XtraTreeList.Menu.TreeListMenuType.Node : XtraTreeList.Menu.TreeListMenuType.User };
			var args = new PopupMenuShowingEventArgs(menu, e.Location, hit);
			RaisePopupMenuShowing(args);
			if (args.Allow && args.Menu != null && args.Menu.Items.Count > 0) args.Menu.ShowPopup(this, e.Location);
		}

		protected override void OnItemDrag(ItemDragEventArgs e)
		{
			if (e.Item is TreeNode tn && tn.Tag is TreeListNode node && BeforeDragNode != null)
			{
				var args = new BeforeDragNodeEventArgs(node);
				BeforeDragNode(this, args);
				if (!args.CanDrag) return;
			}
			base.OnItemDrag(e);
			if (OptionsDragAndDrop.DragNodesMode != DragNodesMode.None && e.Item is TreeNode t && t.Tag is TreeListNode n)
				DoDragDrop(n, DragDropEffects.Move | DragDropEffects.Copy);
		}

		protected override void OnDrawNode(DrawTreeNodeEventArgs e)
		{
			if (CustomDrawNodeCell != null && e.Node?.Tag is TreeListNode node)
			{
				// Raised once per node with the first visible column and the whole node text,
				// unlike DevExpress, which raises CustomDrawNodeCell for each cell.
				var column = Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).FirstOrDefault();
				var args = new CustomDrawNodeCellEventArgs(e.Graphics, e.Bounds, node, column, e.Node.Text);
				RaiseCustomDrawNodeCell(args);
				if (args.Handled) return;
			}
			e.DrawDefault = true;
			base.OnDrawNode(e);
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			if (lockCount == 0) RebuildView();
		}

		protected internal virtual void OnNodeStyle(TreeListNode node, TreeNode view)
		{
			if (NodeCellStyle == null) return;
			// Asked once per node for the first visible column, and the style colours the whole
			// node, unlike DevExpress, where NodeCellStyle is raised per cell.
			var column = Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).FirstOrDefault();
			var args = new GetCustomNodeCellStyleEventArgs(node, column, new AppearanceObject());
			NodeCellStyle(this, args);
			if (args.Appearance.Options.UseForeColor) view.ForeColor = args.Appearance.ForeColor;
			if (args.Appearance.Options.UseBackColor) view.BackColor = args.Appearance.BackColor;
			if (args.Appearance.Options.UseFont) view.NodeFont = args.Appearance.Font;
		}
	}


	// ---- options ----
	public enum DrawFocusRectStyle { None, CellFocus, RowFocus, RowFullFocus }
	public enum ShowButtonModeEnum { Default, ShowAlways, ShowForFocusedRow, ShowForFocusedCell, ShowOnlyInEditor }
	public enum TreeListEditorShowMode { Default, MouseDown, MouseUp, Click, MouseDownFocused, DoubleClick }
	public enum DefaultNodeCheckBoxStyle { Default, Check, Radio }
	public enum DragNodesMode { None, Single, Multiple, Standard, Advanced }
	public enum TreeListMultiSelectMode { RowSelect, CellSelect }
	public enum ShowFilterPanelMode { Default, ShowAlways, Never }
	public enum NodeChangeTypeEnum { AddNode, RemoveNode, CheckChanged, Expanded, ImageIndex, SelectImageIndex, StateImageIndex, Tag, Value }

	public class TreeListOptionsView
	{
		public bool ShowIndicator { get; set; } = true;
		public bool ShowColumns { get; set; } = true;
		public bool ShowCheckBoxes { get; set; }
		public bool ShowHorzLines { get; set; } = true;
		public bool ShowVertLines { get; set; } = true;
		public bool ShowIndentAsRowStyle { get; set; }
		public bool ShowAutoFilterRow { get; set; }
		public bool AutoWidth { get; set; } = true;
		public bool ShowPreview { get; set; }
		public bool EnableAppearanceOddRow { get; set; }
		public bool RowAutoHeight { get; set; }
		public int BestFitMaxRowCount { get; set; } = -1;
		public DrawFocusRectStyle FocusRectStyle { get; set; }
		public ShowFilterPanelMode ShowFilterPanelMode { get; set; }
		public ShowButtonModeEnum ShowButtonMode { get; set; }
		public DefaultNodeCheckBoxStyle CheckBoxStyle { get; set; }
	}

	public class TreeListOptionsBehavior
	{
		public bool Editable { get; set; } = true;
		public bool ReadOnly { get; set; }
		public TreeListEditorShowMode EditorShowMode { get; set; }
		public bool AllowExpandOnDblClick { get; set; } = true;
		public DefaultBoolean AllowExpandAnimation { get; set; }
		public bool AllowIncrementalSearch { get; set; }
		public bool AutoPopulateColumns { get; set; } = true;
		public DragNodesMode DragNodes { get; set; }
	}

	public class TreeListOptionsSelection
	{
		public bool MultiSelect { get; set; }
		public TreeListMultiSelectMode MultiSelectMode { get; set; }
		public bool EnableAppearanceFocusedCell { get; set; } = true;
		public bool EnableAppearanceFocusedRow { get; set; } = true;
		public bool EnableAppearanceHideSelection { get; set; } = true;
		public bool InvertSelection { get; set; }
		public bool UseIndicatorForSelection { get; set; }
		public bool SelectNodesOnRightClick { get; set; }
	}

	public class TreeListOptionsMenu
	{
		public bool EnableColumnMenu { get; set; } = true;
		public bool EnableFooterMenu { get; set; } = true;
		public bool ShowAutoFilterRowItem { get; set; } = true;
		public bool ShowExpandCollapseItems { get; set; } = true;
	}

	public class TreeListOptionsCustomization
	{
		public bool AllowSort { get; set; } = true;
		public bool AllowFilter { get; set; } = true;
		public bool AllowColumnMoving { get; set; } = true;
		public bool AllowColumnResizing { get; set; } = true;
		public bool AllowQuickHideColumns { get; set; } = true;
		public bool AllowBandMoving { get; set; } = true;
		public bool ShowBandsInCustomizationForm { get; set; } = true;
	}

	public class TreeListOptionsFind
	{
		public bool AllowFindPanel { get; set; }
	}

	/// <summary>The tree's column filter: ActiveFilterString evaluated on a node's column values (by field name).</summary>
	public class TreeListFilterHelper
	{
		readonly TreeList treeList;
		internal TreeListFilterHelper(TreeList treeList) { this.treeList = treeList; }
		public global::DevExpress.Data.Filtering.CriteriaOperator FilterCriteria =>
			treeList.ActiveFilterEnabled && !string.IsNullOrWhiteSpace(treeList.ActiveFilterString) ? global::DevExpress.Data.Filtering.CriteriaOperator.Parse(treeList.ActiveFilterString) : null;
		public bool Fit(TreeListNode node)
		{
			var properties = new PropertyDescriptorCollection(treeList.Columns.Select(c => (PropertyDescriptor)new ColumnValueDescriptor(c)).ToArray());
			return new global::DevExpress.Data.Filtering.Helpers.ExpressionEvaluator(properties, FilterCriteria).Fit(node);
		}
		sealed class ColumnValueDescriptor : PropertyDescriptor
		{
			readonly TreeListColumn column;
			public ColumnValueDescriptor(TreeListColumn column) : base(string.IsNullOrEmpty(column.FieldName) ? column.Name ?? "" : column.FieldName, null) { this.column = column; }
			public override object GetValue(object component) => ((TreeListNode)component).GetValue(column);
			public override Type ComponentType => typeof(TreeListNode);
			public override bool IsReadOnly => true;
			public override Type PropertyType => typeof(object);
			public override bool CanResetValue(object component) => false;
			public override void ResetValue(object component) { }
			public override void SetValue(object component, object value) { }
			public override bool ShouldSerializeValue(object component) => false;
		}
	}

	public class TreeListOptionsFilter
	{
		public bool AllowFilterEditor { get; set; } = true;
		public bool AllowMRUFilterList { get; set; } = true;
		public bool AllowColumnMRUFilterList { get; set; } = true;
		public FilterMode FilterMode { get; set; }
	}
	public enum FilterMode { Default, ParentsMatch, Extended, Smart, EntireBranch, Matches }

	public class TreeListOptionsDragAndDrop
	{
		public DragNodesMode DragNodesMode { get; set; }
	}

	public class TreeListOptionsClipboard
	{
		public DefaultBoolean AllowCopy { get; set; }
	}

	public class TreeListOptionsPrint
	{
		public bool AutoWidth { get; set; } = true;
		public bool UsePrintStyles { get; set; }
	}

	public class TreeListAppearanceCollection
	{
		public AppearanceObject Row { get; } = new AppearanceObject();
		public AppearanceObject HeaderPanel { get; } = new AppearanceObject();
		public AppearanceObject Empty { get; } = new AppearanceObject();
		public AppearanceObject EvenRow { get; } = new AppearanceObject();
		public AppearanceObject OddRow { get; } = new AppearanceObject();
		public AppearanceObject FooterPanel { get; } = new AppearanceObject();
	}

	/// <summary>The selected nodes of a tree that allows several.</summary>
	public class TreeListMultiSelection : IEnumerable<TreeListNode>
	{
		readonly TreeList tree;
		readonly List<TreeListNode> nodes = new List<TreeListNode>();
		internal TreeListMultiSelection(TreeList tree) { this.tree = tree; }
		public int Count => nodes.Count;
		public TreeListNode this[int index] => nodes[index];
		public void Add(TreeListNode node) { if (node != null && !nodes.Contains(node)) { nodes.Add(node); tree.OnSelectionChanged(); } }
		public void AddElem(TreeListNode node) => Add(node);
		public void Add(IEnumerable<TreeListNode> list) { foreach (var n in list) if (n != null && !nodes.Contains(n)) nodes.Add(n); tree.OnSelectionChanged(); }
		public void Remove(TreeListNode node) { if (nodes.Remove(node)) tree.OnSelectionChanged(); }
		public void Clear() { if (nodes.Count == 0) return; nodes.Clear(); tree.OnSelectionChanged(); }
		public bool Contains(TreeListNode node) => nodes.Contains(node);
		internal void Set(TreeListNode node)
		{
			if (nodes.Count == 1 && nodes[0] == node) return;
			nodes.Clear();
			if (node != null) nodes.Add(node);
			tree.OnSelectionChanged();
		}
		public IEnumerator<TreeListNode> GetEnumerator() => nodes.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => nodes.GetEnumerator();
	}

	/// <summary>What is under a point of the tree.</summary>
	public class TreeListHitInfo
	{
		public HitInfoType HitInfoType { get; internal set; }
		public TreeListNode Node { get; internal set; }
		public TreeListColumn Column { get; internal set; }
		public Point MousePoint { get; internal set; }
		public bool InRow => Node != null;
		public bool InColumn => HitInfoType == HitInfoType.Column;
		public bool InColumnPanel => HitInfoType == HitInfoType.Column || HitInfoType == HitInfoType.ColumnEdge;
	}
	public enum HitInfoType { None, Empty, Cell, Row, RowIndent, Button, NodeCheckBox, SelectImage, StateImage, Column, ColumnEdge, ColumnButton, RowIndicator, RowFooter, SummaryFooter, HScrollBar, VScrollBar, BehindColumn, CustomizationForm, FilterPanel, AutoFilterRow, Caption }
}
