// Stand-in for DevExpress WinForms (not the vendor's code): tree list nodes, columns, event arguments, view info, menu and texts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList.Nodes
{
	/// <summary>A node of a tree list: its values per column, check state, images and child nodes.</summary>
	public class TreeListNode
	{
		internal TreeListNodes owner;
		internal TreeNode view;
		internal bool expanded, settingCheck;
		internal int imageIndex = -1, selectImageIndex = -1, stateImageIndex = -1;
		readonly Dictionary<int, object> values = new Dictionary<int, object>();
		CheckState checkState;
		bool visible = true;
		object tag;

		public TreeListNode(int id, TreeListNodes owner)
		{
			Id = id;
			this.owner = owner;
			Nodes = new TreeListNodes(owner.TreeList, this);
		}

		public int Id { get; }
		public TreeListNodes Nodes { get; }
		public TreeList TreeList => owner?.TreeList;
		public TreeListNode ParentNode => owner?.ParentNode;
		public TreeListNodes Owner => owner;
		public int Level => ParentNode == null ? 0 : ParentNode.Level + 1;
		/// <summary>
		/// Setting HasChildren does nothing in this stub, and the getter only counts child nodes.
		/// In DevExpress, setting it to true shows an expand button on a node that has no child
		/// nodes yet, so its children can be loaded on demand.
		/// </summary>
		public bool HasChildren { get => Nodes.Count > 0; set { } }
		public TreeListNode FirstNode => Nodes.FirstNode;
		public int Index => owner?.IndexOf(this) ?? -1;
		public bool Focused => TreeList?.FocusedNode == this;
		public bool Selected
		{
			get => TreeList?.Selection.Contains(this) ?? false;
			set { if (value) TreeList?.Selection.Add(this); else TreeList?.Selection.Remove(this); }
		}
		public object Tag { get => tag; set { tag = value; } }
		public object Data { get; set; }

		public bool Expanded
		{
			get => expanded;
			set
			{
				expanded = value;
				if (view == null) return;
				if (value) view.Expand(); else view.Collapse();
			}
		}
		public void ExpandAll() { Expanded = true; foreach (var n in Nodes) n.ExpandAll(); }
		public void Collapse() => Expanded = false;
		public void Expand() => Expanded = true;

		public bool Visible
		{
			get => visible;
			set
			{
				if (visible == value) return;
				visible = value;
				owner?.OnVisibilityChanged(this);
			}
		}

		public CheckState CheckState
		{
			get => checkState;
			set
			{
				if (checkState == value) return;
				checkState = value;
				UpdateView();
			}
		}
		public bool Checked { get => checkState == CheckState.Checked; set => CheckState = value ? CheckState.Checked : CheckState.Unchecked; }
		internal void SetCheckStateSilently(CheckState state) => checkState = state;

		public int ImageIndex { get => imageIndex; set { imageIndex = value; UpdateView(); } }
		public int SelectImageIndex { get => selectImageIndex; set { selectImageIndex = value; UpdateView(); } }
		public int StateImageIndex { get => stateImageIndex; set { stateImageIndex = value; UpdateView(); } }

		// ---- values ----
		internal void SetData(object nodeData)
		{
			values.Clear();
			if (nodeData is object[] arr) for (int i = 0; i < arr.Length; i++) values[i] = arr[i];
			else if (nodeData is IDictionary d) foreach (DictionaryEntry e in d) { var c = TreeList?.Columns.ColumnByFieldName(Convert.ToString(e.Key)); if (c != null) values[c.AbsoluteIndex] = e.Value; }
			else if (nodeData != null) { Data = nodeData; }
		}

		public object GetValue(int columnIndex) => columnIndex >= 0 && values.TryGetValue(columnIndex, out var v) ? v : (Data != null && TreeList != null && columnIndex >= 0 && columnIndex < TreeList.Columns.Count ? GetDataValue(TreeList.Columns[columnIndex].FieldName) : null);
		public object GetValue(TreeListColumn column) => column == null ? null : GetValue(column.AbsoluteIndex);
		public object GetValue(string fieldName)
		{
			var c = TreeList?.Columns.ColumnByFieldName(fieldName);
			return c != null ? GetValue(c) : GetDataValue(fieldName);
		}
		public object GetValue(object column) =>
			column is TreeListColumn c ? GetValue(c) : column is int i ? GetValue(i) : column is string s ? GetValue(s) : null;
		object GetDataValue(string fieldName) => Data == null ? null : TypeDescriptor.GetProperties(Data).Find(fieldName ?? "", true)?.GetValue(Data);

		public void SetValue(int columnIndex, object value)
		{
			values[columnIndex] = value;
			UpdateView();
			var column = TreeList != null && columnIndex >= 0 && columnIndex < TreeList.Columns.Count ? TreeList.Columns[columnIndex] : null;
			TreeList?.OnNodeValueChanged(this, column, value);
		}
		public void SetValue(TreeListColumn column, object value) { if (column != null) SetValue(column.AbsoluteIndex, value); }
		public void SetValue(string fieldName, object value) => SetValue(TreeList?.Columns.ColumnByFieldName(fieldName), value);
		public void SetValue(object column, object value)
		{
			if (column is TreeListColumn c) SetValue(c, value);
			else if (column is int i) SetValue(i, value);
			else if (column is string s) SetValue(s, value);
		}
		public object this[object column] { get => GetValue(column); set => SetValue(column, value); }
		public string GetDisplayText(TreeListColumn column) => TreeList?.GetDisplayText(this, column) ?? Convert.ToString(GetValue(column));
		public string GetDisplayText(string fieldName) => GetDisplayText(TreeList?.Columns.ColumnByFieldName(fieldName));
		public string GetDisplayText(int columnIndex) => TreeList != null && columnIndex < TreeList.Columns.Count ? GetDisplayText(TreeList.Columns[columnIndex]) : Convert.ToString(GetValue(columnIndex));

		public bool HasAsParent(TreeListNode node) { for (var p = ParentNode; p != null; p = p.ParentNode) if (p == node) return true; return false; }
		internal bool HasAsChild(TreeListNode node) => node != null && node.HasAsParent(this);
		public void Remove() => TreeList?.DeleteNode(this);
		public void Select() => TreeList?.SelectNode(this);

		// ---- the TreeNode that shows it ----
		internal TreeNode CreateView()
		{
			view = new TreeNode { Tag = this };
			UpdateView();
			return view;
		}

		internal void UpdateView()
		{
			var tree = TreeList;
			if (view == null || tree == null) return;
			view.Text = tree.GetNodeText(this);
			int select = selectImageIndex >= 0 ? selectImageIndex : imageIndex;
			view.ImageIndex = imageIndex >= 0 ? imageIndex : select;
			view.SelectedImageIndex = select >= 0 ? select : view.ImageIndex;
			if (!tree.OptionsView.ShowCheckBoxes) view.StateImageIndex = stateImageIndex;
			else if (view.Checked != Checked) { settingCheck = true; try { view.Checked = Checked; } finally { settingCheck = false; } }
			tree.OnNodeStyle(this, view);
		}

		/// <summary>Makes the node shown: parents expanded, view built.</summary>
		internal void EnsureShown()
		{
			var tree = TreeList;
			if (tree == null) return;
			if (view == null || view.TreeView != tree)
			{
				for (var p = ParentNode; p != null; p = p.ParentNode) p.expanded = true;
				tree.RebuildView();
			}
		}

		public override string ToString() => view?.Text ?? Convert.ToString(GetValue(0));
	}

	/// <summary>The child nodes of a node (or the root nodes of a tree).</summary>
	public class TreeListNodes : IEnumerable<TreeListNode>
	{
		readonly List<TreeListNode> list = new List<TreeListNode>();
		public TreeListNodes(TreeList treeList, TreeListNode parentNode) { TreeList = treeList; ParentNode = parentNode; }
		public TreeList TreeList { get; }
		public TreeListNode ParentNode { get; }
		public int Count => list.Count;
		public TreeListNode this[int index] => list[index];
		public TreeListNode FirstNode => list.FirstOrDefault();
		/// <summary>The auto filter row: this stand-in has none (null).</summary>
		public TreeListNode AutoFilterNode => null;
		public int IndexOf(TreeListNode node) => list.IndexOf(node);
		public bool Contains(TreeListNode node) => list.Contains(node);

		public TreeListNode Add(object nodeData) => TreeList.AppendNode(nodeData, ParentNode);
		public TreeListNode Add(params object[] nodeData) => TreeList.AppendNode(nodeData, ParentNode);
		public void Remove(TreeListNode node) => TreeList.DeleteNode(node);
		public void RemoveAt(int index) => TreeList.DeleteNode(list[index]);
		public void Clear() => ClearNodes();

		internal void AddNode(TreeListNode node)
		{
			node.owner = this;
			list.Add(node);
			var tree = TreeList;
			if (tree.IsLocked || tree.SortedColumnCount > 0) { tree.MarkDirty(); if (!tree.IsLocked) tree.RebuildView(); }
			else if (node.Visible && (ParentNode == null || ParentNode.view != null))
			{
				var target = ParentNode?.view?.Nodes ?? ((TreeView)tree).Nodes;
				target.Add(node.CreateView());
				ParentNode?.UpdateView();
			}
			tree.RaiseNodeChangedInternal(node, NodeChangeTypeEnum.AddNode);
		}

		internal void RemoveNode(TreeListNode node, bool notify = true)
		{
			if (!list.Remove(node)) return;
			node.view?.Remove();
			node.view = null;
			if (notify) TreeList.RaiseNodeChangedInternal(node, NodeChangeTypeEnum.RemoveNode);
			TreeList.Selection.Remove(node);
		}

		internal void MoveNode(TreeListNode node, int index)
		{
			if (!list.Remove(node)) return;
			list.Insert(Math.Max(0, Math.Min(index, list.Count)), node);
			TreeList.MarkDirty();
			if (!TreeList.IsLocked) TreeList.RebuildView();
		}

		/// <summary>Removes the nodes and their views, the tree locked: a handle the TreeView makes anew meanwhile (Mono does so
		/// when it collapses the selected node of a closed window) does not rebuild the view in the middle of the clearing.</summary>
		internal void ClearNodes()
		{
			foreach (var n in list) { n.view = null; TreeList.Selection.Remove(n); }
			list.Clear();
			TreeList.BeginUpdate();
			try
			{
				if (ParentNode == null) ((TreeView)TreeList).Nodes.Clear();
				else ParentNode.view?.Nodes.Clear();
			}
			finally { TreeList.EndUpdate(); }
		}

		internal void OnVisibilityChanged(TreeListNode node)
		{
			TreeList.MarkDirty();
			if (!TreeList.IsLocked) TreeList.RebuildView();
		}

		public IEnumerator<TreeListNode> GetEnumerator() => list.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => list.GetEnumerator();
	}
}

namespace DevExpress.XtraTreeList.Data
{
	public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }
}

namespace DevExpress.XtraTreeList.Columns
{
	public enum FixedStyle { None, Left, Right }
	public enum AutoFilterCondition { Default, Like, Equals, Contains }

	public class TreeListOptionsColumn
	{
		public bool AllowEdit { get; set; } = true;
		public bool ReadOnly { get; set; }
		public bool AllowFocus { get; set; } = true;
		public bool AllowSort { get; set; } = true;
		public bool AllowMove { get; set; } = true;
		public bool AllowSize { get; set; } = true;
		public bool AllowMoveToCustomizationForm { get; set; } = true;
		public bool ShowInCustomizationForm { get; set; } = true;
		public bool ShowCaption { get; set; } = true;
		public bool FixedWidth { get; set; }
		public bool Printable { get; set; } = true;
		public bool AllowFilter { get; set; } = true;
	}

	public class TreeListOptionsColumnFilter
	{
		public AutoFilterCondition AutoFilterCondition { get; set; }
		public bool AllowFilter { get; set; } = true;
		public bool AllowAutoFilter { get; set; } = true;
		public bool ShowEmptyDateFilter { get; set; }
	}

	/// <summary>A column of a tree list.</summary>
	public class TreeListColumn : Component
	{
		string caption, fieldName = "";
		bool visible;
		int visibleIndex = -1;
		SortOrder sortOrder;
		internal TreeListColumnCollection owner;

		public TreeList TreeList => owner?.TreeList;
		public string Name { get; set; } = "";
		public string FieldName { get => fieldName; set { fieldName = value ?? ""; Changed(); } }
		public string Caption { get => caption ?? FieldName; set { caption = value; Changed(); } }
		public bool Visible
		{
			get => visible;
			set
			{
				if (visible == value) return;
				visible = value;
				visibleIndex = value ? (owner?.Count(c => c.visible && c != this) ?? 0) : -1;
				Changed();
			}
		}
		public int VisibleIndex { get => visibleIndex; set { visibleIndex = value; visible = value >= 0; Changed(); } }
		public int AbsoluteIndex => owner?.IndexOf(this) ?? -1;
		public int Width { get; set; } = 75;
		public int MinWidth { get; set; } = 20;
		public object Tag { get; set; }
		public RepositoryItem ColumnEdit { get; set; }
		public FormatInfo Format { get; } = new FormatInfo();
		public Data.UnboundColumnType UnboundType { get; set; }
		public TreeListOptionsColumn OptionsColumn { get; } = new TreeListOptionsColumn();
		public TreeListOptionsColumnFilter OptionsFilter { get; } = new TreeListOptionsColumnFilter();
		public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
		public AppearanceObject AppearanceHeader { get; } = new AppearanceObject();
		public FixedStyle Fixed { get; set; }
		public ShowButtonModeEnum ShowButtonMode { get; set; }
		public XtraGrid.ColumnSortMode SortMode { get; set; }
		public int SortIndex { get; set; } = -1;
		public SortOrder SortOrder
		{
			get => sortOrder;
			set
			{
				sortOrder = value;
				if (value == SortOrder.None) SortIndex = -1;
				else if (SortIndex < 0) SortIndex = owner?.Count(c => c.SortIndex >= 0) ?? 0;
				if (TreeList != null) { TreeList.MarkDirty(); if (!TreeList.IsLocked) TreeList.RebuildView(); }
			}
		}
		public XtraGrid.ColumnFilterMode FilterMode { get; set; }
		public int ImageIndex { get; set; } = -1;
		public string ToolTip { get; set; }
		/// <summary>
		/// ColumnType is always object in this stub, whereas in DevExpress it gives the type of the
		/// data the column shows.
		/// </summary>
		public Type ColumnType => typeof(object);
		/// <summary>
		/// BestFit does nothing in this stub and leaves Width unchanged. DevExpress's
		/// TreeListColumn.BestFit resizes the column to fit its content.
		/// </summary>
		public void BestFit() { }
		public override string ToString() => Caption;
		void Changed() => TreeList?.OnColumnsChanged();
	}

	public class TreeListColumnCollection : IEnumerable<TreeListColumn>
	{
		readonly List<TreeListColumn> list = new List<TreeListColumn>();
		public TreeListColumnCollection(TreeList treeList) { TreeList = treeList; }
		public TreeList TreeList { get; }
		public int Count => list.Count;
		public TreeListColumn this[int index] => list[index];
		public TreeListColumn this[string fieldName] => ColumnByFieldName(fieldName);
		public TreeListColumn ColumnByFieldName(string fieldName) => list.FirstOrDefault(c => c.FieldName == fieldName);
		public TreeListColumn ColumnByName(string name) => list.FirstOrDefault(c => c.Name == name);
		public int IndexOf(TreeListColumn column) => list.IndexOf(column);
		public bool Contains(TreeListColumn column) => list.Contains(column);
		public TreeListColumn Add() { var c = new TreeListColumn(); Add(c); return c; }
		public void Add(TreeListColumn column)
		{
			if (column == null || list.Contains(column)) return;
			list.Add(column);
			column.owner = this;
			TreeList.ColumnAdded(column);
		}
		public TreeListColumn AddField(string fieldName) { var c = new TreeListColumn { FieldName = fieldName, Name = "col" + fieldName }; Add(c); return c; }
		public TreeListColumn AddVisible(string fieldName) { var c = AddField(fieldName); c.Visible = true; return c; }
		public void AddRange(TreeListColumn[] columns) { foreach (var c in columns) Add(c); }
		public void Remove(TreeListColumn column) { if (list.Remove(column)) { column.owner = null; TreeList.OnColumnsChanged(); } }
		public void Clear() { foreach (var c in list) c.owner = null; list.Clear(); TreeList.OnColumnsChanged(); }
		public IEnumerator<TreeListColumn> GetEnumerator() => list.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => list.GetEnumerator();
	}
}

namespace DevExpress.XtraTreeList
{
	// ---- event arguments ----
	public class NodeEventArgs : EventArgs
	{
		public NodeEventArgs(TreeListNode node) { Node = node; }
		public TreeListNode Node { get; }
	}
	public delegate void NodeEventHandler(object sender, NodeEventArgs e);

	/// <summary>A node being filtered: a handler that sets Node.Visible itself sets Handled.</summary>
	public class FilterNodeEventArgs : NodeEventArgs
	{
		public FilterNodeEventArgs(TreeListNode node) : base(node) { }
		public bool Handled { get; set; }
	}
	public delegate void FilterNodeEventHandler(object sender, FilterNodeEventArgs e);

	public class FocusedNodeChangedEventArgs : NodeEventArgs
	{
		public FocusedNodeChangedEventArgs(TreeListNode oldNode, TreeListNode node) : base(node) { OldNode = oldNode; }
		public TreeListNode OldNode { get; }
	}
	public delegate void FocusedNodeChangedEventHandler(object sender, FocusedNodeChangedEventArgs e);

	public class BeforeFocusNodeEventArgs : NodeEventArgs
	{
		public BeforeFocusNodeEventArgs(TreeListNode oldNode, TreeListNode node) : base(node) { OldNode = oldNode; }
		public TreeListNode OldNode { get; }
		public bool CanFocus { get; set; } = true;
	}
	public delegate void BeforeFocusNodeEventHandler(object sender, BeforeFocusNodeEventArgs e);

	public class FocusedColumnChangedEventArgs : EventArgs
	{
		public FocusedColumnChangedEventArgs(TreeListColumn column, TreeListColumn oldColumn) { Column = column; OldColumn = oldColumn; }
		public TreeListColumn Column { get; }
		public TreeListColumn OldColumn { get; }
	}
	public delegate void FocusedColumnChangedEventHandler(object sender, FocusedColumnChangedEventArgs e);

	public class CheckNodeEventArgs : NodeEventArgs
	{
		public CheckNodeEventArgs(TreeListNode node, CheckState prevState, CheckState state) : base(node) { PrevState = prevState; State = state; }
		public CheckState PrevState { get; }
		public CheckState State { get; set; }
		public bool CanCheck { get; set; } = true;
	}
	public delegate void CheckNodeEventHandler(object sender, CheckNodeEventArgs e);

	public class BeforeExpandEventArgs : NodeEventArgs
	{
		public BeforeExpandEventArgs(TreeListNode node) : base(node) { }
		public bool CanExpand { get; set; } = true;
	}
	public delegate void BeforeExpandEventHandler(object sender, BeforeExpandEventArgs e);

	public class BeforeCollapseEventArgs : NodeEventArgs
	{
		public BeforeCollapseEventArgs(TreeListNode node) : base(node) { }
		public bool CanCollapse { get; set; } = true;
	}
	public delegate void BeforeCollapseEventHandler(object sender, BeforeCollapseEventArgs e);

	public class CompareNodeValuesEventArgs : EventArgs
	{
		public CompareNodeValuesEventArgs(TreeListNode node1, TreeListNode node2, object nodeValue1, object nodeValue2, TreeListColumn column, SortOrder sortOrder)
		{ Node1 = node1; Node2 = node2; NodeValue1 = nodeValue1; NodeValue2 = nodeValue2; Column = column; SortOrder = sortOrder; }
		public TreeListNode Node1 { get; }
		public TreeListNode Node2 { get; }
		public object NodeValue1 { get; }
		public object NodeValue2 { get; }
		public TreeListColumn Column { get; }
		public SortOrder SortOrder { get; }
		public int Result { get; set; }
	}
	public delegate void CompareNodeValuesEventHandler(object sender, CompareNodeValuesEventArgs e);

	public class CustomColumnDisplayTextEventArgs : EventArgs
	{
		public CustomColumnDisplayTextEventArgs(TreeListNode node, TreeListColumn column, object value, string displayText) { Node = node; Column = column; Value = value; DisplayText = displayText; }
		public TreeListNode Node { get; }
		public TreeListColumn Column { get; }
		public object Value { get; }
		public string DisplayText { get; set; }
	}
	public delegate void CustomColumnDisplayTextEventHandler(object sender, CustomColumnDisplayTextEventArgs e);

	public class CustomDrawNodeCellEventArgs : EventArgs
	{
		public CustomDrawNodeCellEventArgs(Graphics graphics, Rectangle bounds, TreeListNode node, TreeListColumn column, string cellText)
		{ Cache = new Utils.Drawing.GraphicsCache(graphics); Bounds = bounds; Node = node; Column = column; CellText = cellText; CellValue = node?.GetValue(column); }
		public Utils.Drawing.GraphicsCache Cache { get; }
		public Graphics Graphics => Cache.Graphics;
		public Rectangle Bounds { get; }
		public TreeListNode Node { get; }
		public TreeListColumn Column { get; }
		public string CellText { get; set; }
		public object CellValue { get; }
		public AppearanceObject Appearance { get; } = new AppearanceObject();
		public bool Handled { get; set; }
		/// <summary>
		/// DefaultDraw draws nothing in this stub, while in DevExpress it paints the cell the
		/// default way from inside a custom-draw handler.
		/// </summary>
		public void DefaultDraw() { }
	}
	public delegate void CustomDrawNodeCellEventHandler(object sender, CustomDrawNodeCellEventArgs e);

	/// <summary>Drawing of a node's check box (the TreeView draws its own; kept for handlers).</summary>
	public class CustomDrawNodeCheckBoxEventArgs : EventArgs
	{
		public CustomDrawNodeCheckBoxEventArgs(TreeListNode node, Graphics graphics, Rectangle bounds) { Node = node; Graphics = graphics; Bounds = bounds; }
		public TreeListNode Node { get; }
		public Graphics Graphics { get; }
		public Rectangle Bounds { get; }
		public AppearanceObject Appearance { get; } = new AppearanceObject();
		public Utils.Drawing.ObjectInfoArgs ObjectArgs { get; } = new Utils.Drawing.CheckObjectInfoArgs(null);
		public Utils.Drawing.ObjectPainter Painter { get; } = new Utils.Drawing.CheckObjectPainter();
		public bool Handled { get; set; }
	}
	public delegate void CustomDrawNodeCheckBoxEventHandler(object sender, CustomDrawNodeCheckBoxEventArgs e);

	public class GetCustomNodeCellStyleEventArgs : EventArgs
	{
		public GetCustomNodeCellStyleEventArgs(TreeListNode node, TreeListColumn column, AppearanceObject appearance) { Node = node; Column = column; Appearance = appearance; }
		public TreeListNode Node { get; }
		public TreeListColumn Column { get; }
		public AppearanceObject Appearance { get; }
	}
	public delegate void GetCustomNodeCellStyleEventHandler(object sender, GetCustomNodeCellStyleEventArgs e);


	public class PopupMenuShowingEventArgs : EventArgs
	{
		public PopupMenuShowingEventArgs(Menu.TreeListMenu menu, Point point, TreeListHitInfo hitInfo) { Menu = menu; Point = point; HitInfo = hitInfo; }
		public Menu.TreeListMenu Menu { get; set; }
		public Point Point { get; }
		public TreeListHitInfo HitInfo { get; }
		public bool Allow { get; set; } = true;
	}
	public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);

	public class CellValueChangedEventArgs : NodeEventArgs
	{
		public CellValueChangedEventArgs(TreeListNode node, TreeListColumn column, object value, bool changedByUser) : base(node) { Column = column; Value = value; ChangedByUser = changedByUser; }
		public TreeListColumn Column { get; }
		public object Value { get; }
		public bool ChangedByUser { get; }
	}
	public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

	public class NodeChangedEventArgs : NodeEventArgs
	{
		public NodeChangedEventArgs(TreeListNode node, NodeChangeTypeEnum changeType) : base(node) { ChangeType = changeType; }
		public NodeChangeTypeEnum ChangeType { get; }
	}
	public delegate void NodeChangedEventHandler(object sender, NodeChangedEventArgs e);

	public class BeforeDragNodeEventArgs : NodeEventArgs
	{
		public BeforeDragNodeEventArgs(TreeListNode node) : base(node) { }
		public bool CanDrag { get; set; } = true;
	}
	public delegate void BeforeDragNodeEventHandler(object sender, BeforeDragNodeEventArgs e);

	public class CalcNodeDragImageIndexEventArgs : NodeEventArgs
	{
		public CalcNodeDragImageIndexEventArgs(TreeListNode node, Point pt, DragEventArgs dragArgs) : base(node) { PtClient = pt; DragArgs = dragArgs; }
		public Point PtClient { get; }
		public DragEventArgs DragArgs { get; }
		public int ImageIndex { get; set; } = -1;
	}
	public delegate void CalcNodeDragImageIndexEventHandler(object sender, CalcNodeDragImageIndexEventArgs e);

}

namespace DevExpress.XtraTreeList.ViewInfo
{
	/// <summary>Layout of one node row.</summary>
	public class RowInfo
	{
		public RowInfo(TreeListNode node) { Node = node; }
		public TreeListNode Node { get; }
		public Rectangle StateImageBounds { get; set; }
		public Rectangle SelectImageBounds { get; set; }
		public Rectangle Bounds { get; set; }
	}

	public class ResourceInfo
	{
		public Size StateImageSize { get; set; }
		public Size SelectImageSize { get; set; }
	}

	/// <summary>Layout data of a tree list; derived classes adjust the image areas of a row.</summary>
	public class TreeListViewInfo
	{
		public TreeListViewInfo(TreeList treeList) { TreeList = treeList; }
		public TreeList TreeList { get; }
		public ResourceInfo RC { get; } = new ResourceInfo();
		/// <summary>
		/// CalcStateImageBounds and CalcSelectImageBounds are empty in this stub, so a row's image
		/// bounds stay empty unless a derived class sets them. DevExpress's view info computes them
		/// from the indent area and the image sizes.
		/// </summary>
		protected virtual void CalcStateImageBounds(RowInfo rInfo, Rectangle indentBounds) { }
		protected virtual void CalcSelectImageBounds(RowInfo rInfo, Rectangle indentBounds) { }
	}
}

namespace DevExpress.XtraTreeList.Menu
{
	public enum TreeListMenuType { User, Column, Summary, Node, AutoFilter }

	/// <summary>Context menu of a tree list.</summary>
	public class TreeListMenu : DXPopupMenu
	{
		public TreeListMenu(TreeList treeList) { TreeList = treeList; }
		public TreeList TreeList { get; }
		public TreeListMenuType MenuType { get; set; }
	}
}

namespace DevExpress.XtraTreeList.Localization
{
	public enum TreeListStringId { MenuColumnSortAscending, MenuColumnSortDescending, MenuColumnRemoveColumnSorting, MenuColumnClearSorting, MenuColumnHide, MenuColumnBestFit, MenuColumnBestFitAllColumns, MenuColumnColumnCustomization, MenuColumnFilterEditor, MenuColumnAutoFilterRowShow, MenuColumnAutoFilterRowHide, MenuColumnFindFilterShow, MenuColumnFindFilterHide }

	public class TreeListLocalizer
	{
		public static TreeListLocalizer Active { get; set; } = new TreeListLocalizer();
		/// <summary>
		/// GetLocalizedString returns the enum member's name here, such as
		/// "MenuColumnSortAscending", whereas DevExpress's default localizer returns readable
		/// English menu text.
		/// </summary>
		public virtual string GetLocalizedString(TreeListStringId id) => id.ToString();
	}
}
