// Stand-in for DevExpress WinForms (not the vendor's code): the grid control, a DataGridView in virtual mode that shows its main view's rows and columns.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Menu;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid
{
	/// <summary>A level of master-detail views (kept; details are not shown).</summary>
	public class GridLevelNode
	{
		public string RelationName { get; set; }
		public BaseView LevelTemplate { get; set; }
		public GridLevelNodeCollection Nodes { get; } = new GridLevelNodeCollection();
	}
	public class GridLevelNodeCollection : List<GridLevelNode>
	{
		public void AddRange(GridLevelNode[] nodes) => base.AddRange(nodes);
		public GridLevelNode Add(string relationName, BaseView template) { var n = new GridLevelNode { RelationName = relationName, LevelTemplate = template }; Add(n); return n; }
	}
	public class GridLevelTree : GridLevelNode { }

	/// <summary>The views of a grid; adding one registers it with the grid.</summary>
	public class ViewRepositoryCollection : List<BaseView>
	{
		readonly GridControl owner;
		internal ViewRepositoryCollection(GridControl owner) { this.owner = owner; }
		public new void Add(BaseView view)
		{
			if (view == null || Contains(view)) return;
			base.Add(view);
			owner.OnViewAdded(view);
		}
		public void AddRange(BaseView[] views) { foreach (var v in views) Add(v); }
		public new bool Remove(BaseView view)
		{
			if (!base.Remove(view)) return false;
			owner.OnViewRemoved(view);
			return true;
		}
	}

	/// <summary>
	/// Nothing here draws the navigator or its buttons; their settings are only kept, whereas
	/// DevExpress shows the embedded navigator at the grid's bottom edge when it is turned on.
	/// </summary>
	public class ControlNavigator
	{
		public AppearanceObject Appearance { get; } = new AppearanceObject();
		public string Text { get; set; }
		public string AccessibleName { get; set; }
		public NavigatorButtons Buttons { get; } = new NavigatorButtons();
		public Padding Margin { get; set; }
		public bool TextLocation { get; set; }
	}
	public class NavigatorButtons
	{
		public NavigatorButton Append { get; } = new NavigatorButton();
		public NavigatorButton Remove { get; } = new NavigatorButton();
		public NavigatorButton Edit { get; } = new NavigatorButton();
	}
	public class NavigatorButton { public bool Visible { get; set; } = true; public bool Enabled { get; set; } = true; }

	/// <summary>
	/// Shows the rows of <see cref="DataSource"/> through <see cref="MainView"/>: a virtual-mode DataGridView whose
	/// columns are the view's visible columns and whose row i is the view's row handle i.
	/// </summary>
	public class GridControl : DataGridView, ISupportInitialize, ISupportLookAndFeel, XtraPrinting.IPrintable
	{
		public const int InvalidRowHandle = int.MinValue;
		public const int AutoFilterRowHandle = int.MinValue + 2;

		object dataSource;
		string dataMember = "";
		IList dataList;
		BaseView mainView;
		int initCount, prevFocusedRow = InvalidRowHandle;
		GridColumn prevFocusedColumn;
		bool syncing;
		ToolTipController toolTipController;

		public GridControl()
		{
			VirtualMode = true;
			AutoGenerateColumns = false;
			AllowUserToAddRows = false;
			AllowUserToDeleteRows = false;
			AllowUserToResizeRows = false;
			SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			MultiSelect = false;
			RowHeadersWidth = 24;
			BackgroundColor = SystemColors.Window;
			EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
			LevelTree = new GridLevelTree();
			ViewCollection = new ViewRepositoryCollection(this);
		}

		// ---- views and data ----
		public ViewRepositoryCollection ViewCollection { get; }
		public GridLevelTree LevelTree { get; }
		public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
		public ControlNavigator EmbeddedNavigator { get; } = new ControlNavigator();
		public bool ShowOnlyPredefinedDetails { get; set; }
		public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
		public bool IgnoreChildren => true;
		public IDXMenuManager MenuManager { get; set; }
		public BaseView DefaultView => mainView;
		public IEnumerable<BaseView> Views => ViewCollection;
		public ToolTipController ToolTipController
		{
			get => toolTipController;
			set { toolTipController = value; value?.AddClientControl(this); }
		}

		/// <summary>The view that shows the data; a new grid gets a table view when asked for one.</summary>
		public BaseView MainView
		{
			get
			{
				if (mainView == null && !DesignMode) MainView = new GridView();
				return mainView;
			}
			set
			{
				if (mainView == value) return;
				mainView = value;
				if (value != null)
				{
					value.GridControl = this;
					ViewCollection.Add(value);
				}
				SyncView();
			}
		}
		ColumnView View => mainView as ColumnView;
		GridView TableView => mainView as GridView;

		public new object DataSource
		{
			get => dataSource;
			set { dataSource = value; BindData(); }
		}
		public new string DataMember
		{
			get => dataMember;
			set { dataMember = value ?? ""; BindData(); }
		}

		internal IList DataList => dataList;
		internal PropertyDescriptorCollection ItemProperties { get; private set; }

		void BindData()
		{
			if (dataList is IBindingList old) old.ListChanged -= OnListChanged;
			if (serverMode != null) serverMode.ListChanged -= OnServerModeChanged;
			serverMode = dataSource as VirtualServerModeSource;
			if (serverMode != null) serverMode.ListChanged += OnServerModeChanged;
			dataList = null;
			ItemProperties = null;
			if (dataSource != null)
			{
				dataList = ResolveList(dataSource, dataMember);
				ItemProperties = GetItemProperties(dataList);
			}
			if (dataList is IBindingList bl) bl.ListChanged += OnListChanged;
			if (initCount > 0) return;
			var view = View;
			if (view != null && view.Columns.Count == 0 && TableView?.OptionsBehavior.AutoPopulateColumns != false && ItemProperties != null)
				view.PopulateColumns();
			SyncView();
		}

		VirtualServerModeSource serverMode;
		/// <summary>A server-mode source got rows or started over: its list may be a new one.</summary>
		void OnServerModeChanged(object sender, EventArgs e)
		{
			Action refresh = () => { dataList = ResolveList(dataSource, dataMember); ItemProperties = GetItemProperties(dataList); View?.RefreshData(); };
			if (InvokeRequired) BeginInvoke(refresh); else refresh();
		}

		void OnListChanged(object sender, ListChangedEventArgs e)
		{
			if (e.ListChangedType == ListChangedType.ItemChanged && View != null)
			{
				Invalidate();
				return;
			}
			if (e.ListChangedType == ListChangedType.PropertyDescriptorAdded || e.ListChangedType == ListChangedType.PropertyDescriptorDeleted || e.ListChangedType == ListChangedType.PropertyDescriptorChanged)
				ItemProperties = GetItemProperties(dataList);
			if (InvokeRequired) BeginInvoke(new Action(() => View?.RefreshData()));
			else View?.RefreshData();
		}

		public void RefreshDataSource() => BindData();

		/// <summary>The rows of a data source: a list, a list source (table, binding source, server-mode source) or a table of a data set.</summary>
		internal static IList ResolveList(object source, string member)
		{
			if (source is System.Data.DataSet ds && !string.IsNullOrEmpty(member) && ds.Tables.Contains(member)) return ds.Tables[member].DefaultView;
			if (source is IListSource ls) source = ls.GetList();
			if (source is IList list) return list;
			return source is IEnumerable e ? e.Cast<object>().ToList() : null;
		}

		/// <summary>The fields of a list's rows: from a typed list, else from the item type.</summary>
		internal static PropertyDescriptorCollection GetItemProperties(IList list)
		{
			if (list == null) return null;
			if (list is ITypedList typed) return typed.GetItemProperties(null);
			var type = list.GetType();
			var itemType = type.IsArray ? type.GetElementType()
				: type.GetInterfaces().Concat(new[] { type }).Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IList<>)).Select(i => i.GetGenericArguments()[0]).FirstOrDefault();
			if ((itemType == null || itemType == typeof(object)) && list.Count > 0 && list[0] != null) return TypeDescriptor.GetProperties(list[0]);
			return itemType != null ? TypeDescriptor.GetProperties(itemType) : new PropertyDescriptorCollection(new PropertyDescriptor[0]);
		}
		public void ForceInitialize() => SyncView();
		public void BeginUpdate() => View?.BeginUpdate();
		public void EndUpdate() => View?.EndUpdate();

		void ISupportInitialize.BeginInit() => initCount++;
		void ISupportInitialize.EndInit()
		{
			if (--initCount > 0) return;
			initCount = 0;
			BindData();
		}
		public void BeginInit() => ((ISupportInitialize)this).BeginInit();
		public void EndInit() => ((ISupportInitialize)this).EndInit();

		internal void OnViewAdded(BaseView view) => RegisterView(view);
		internal void OnViewRemoved(BaseView view) => RaiseOnRemoveView(view);
		/// <summary>Called once for each view that joins the grid.</summary>
		protected virtual void RegisterView(BaseView gv) { }
		/// <summary>Called when a view leaves the grid.</summary>
		protected virtual void RaiseOnRemoveView(BaseView gv) { }

		/// <summary>Shows the main view: its options, then its columns, then its rows.</summary>
		internal void SyncView()
		{
			if (initCount > 0 || syncing) return;
			var view = View;
			if (view == null) return;
			if (view.IsUpdating) return;
			syncing = true;
			try
			{
				ApplyOptions();
				SyncColumns();
			}
			finally { syncing = false; }
			view.RefreshData();
		}

		void ApplyOptions()
		{
			var v = TableView;
			if (v == null) return;
			RowHeadersVisible = v.OptionsView.ShowIndicator;
			ColumnHeadersVisible = v.OptionsView.ShowColumnHeaders;
			MultiSelect = v.OptionsSelection.MultiSelect;
			ReadOnly = !v.OptionsBehavior.Editable || v.OptionsBehavior.ReadOnly;
			AllowUserToResizeColumns = v.OptionsCustomization.AllowColumnResizing;
			AllowUserToOrderColumns = v.OptionsCustomization.AllowColumnMoving;
			AutoSizeColumnsMode = v.OptionsView.ColumnAutoWidth ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
			AutoSizeRowsMode = v.OptionsView.RowAutoHeight ? DataGridViewAutoSizeRowsMode.DisplayedCells : DataGridViewAutoSizeRowsMode.None;
			if (v.RowHeight > 0) RowTemplate.Height = v.RowHeight;
			ApplyStyle(ColumnHeadersDefaultCellStyle, v.Appearance.HeaderPanel);
			ApplyStyle(DefaultCellStyle, v.Appearance.Row);
			if (v.OptionsView.EnableAppearanceOddRow) ApplyStyle(AlternatingRowsDefaultCellStyle, v.Appearance.OddRow);
			if (!v.Appearance.Empty.BackColor.IsEmpty) BackgroundColor = v.Appearance.Empty.BackColor;
		}

		static void ApplyStyle(DataGridViewCellStyle style, AppearanceObject a)
		{
			if (a.Options.UseBackColor && !a.BackColor.IsEmpty) style.BackColor = a.BackColor;
			if (a.Options.UseForeColor && !a.ForeColor.IsEmpty) style.ForeColor = a.ForeColor;
			if (a.Options.UseFont && a.Font != null) style.Font = a.Font;
			if (a.Options.UseTextOptions)
			{
				style.Alignment = ToCellAlignment(a.TextOptions.ToContentAlignment(ContentAlignment.MiddleLeft));
				if (a.TextOptions.WordWrap == WordWrap.Wrap) style.WrapMode = DataGridViewTriState.True;
			}
		}
		static DataGridViewContentAlignment ToCellAlignment(ContentAlignment a) => (DataGridViewContentAlignment)(int)a;

		void SyncColumns()
		{
			var view = View;
			var wanted = view.Columns.Where(c => c.Visible).OrderBy(c => c.Fixed == FixedStyle.Left ? 0 : c.Fixed == FixedStyle.Right ? 2 : 1).ThenBy(c => c.VisibleIndex).ToList();
			CancelEdit();
			Columns.Clear();
			foreach (var c in wanted)
			{
				var item = c.ColumnEdit;
				DataGridViewColumn dc;
				var type = c.ColumnType;
				if (item is RepositoryItemCheckEdit || (item == null && (type == typeof(bool) || type == typeof(bool?))))
					dc = new DataGridViewCheckBoxColumn { ThreeState = (item as RepositoryItemCheckEdit)?.AllowGrayed ?? type == typeof(bool?) };
				else if (item is RepositoryItemComboBox || item is RepositoryItemLookUpEditBase)
					dc = new DataGridViewComboBoxColumn { DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing, FlatStyle = FlatStyle.Flat };
				else
					dc = new DataGridViewTextBoxColumn();
				dc.Name = string.IsNullOrEmpty(c.Name) ? c.FieldName : c.Name;
				dc.HeaderText = c.OptionsColumn.ShowCaption ? c.Caption : "";
				dc.Tag = c;
				dc.SortMode = DataGridViewColumnSortMode.Programmatic;
				dc.ReadOnly = !c.OptionsColumn.AllowEdit || c.OptionsColumn.ReadOnly || (item?.ReadOnly ?? false);
				dc.MinimumWidth = Math.Max(2, c.MinWidth);
				dc.Width = Math.Max(dc.MinimumWidth, c.Width);
				// Only left-fixed columns are frozen; right-fixed ones are just moved to the end
				// and scroll with the rest, while DevExpress keeps them pinned at the right edge.
				if (c.Fixed == FixedStyle.Left) { dc.AutoSizeMode = DataGridViewAutoSizeColumnMode.None; dc.Frozen = true; }
				dc.Resizable = c.OptionsColumn.AllowSize && !c.OptionsColumn.FixedWidth ? DataGridViewTriState.True : DataGridViewTriState.False;
				if (c.OptionsColumn.FixedWidth) dc.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
				ApplyStyle(dc.DefaultCellStyle, c.AppearanceCell);
				ApplyStyle(dc.HeaderCell.Style, c.AppearanceHeader);
				if (c.SortOrder != ColumnSortOrder.None) dc.HeaderCell.SortGlyphDirection = c.SortOrder == ColumnSortOrder.Ascending ? SortOrder.Ascending : SortOrder.Descending;
				if (!string.IsNullOrEmpty(c.ToolTip)) dc.ToolTipText = c.ToolTip;
				Columns.Add(dc);
			}
		}

		static GridColumn ColumnOf(DataGridViewColumn dc) => dc?.Tag as GridColumn;
		GridColumn ColumnAt(int index) => index >= 0 && index < Columns.Count ? ColumnOf(Columns[index]) : null;

		/// <summary>The view's rows changed: new row count, focus kept on the same data row.</summary>
		internal void OnRowsChanged(int focusedListIndex)
		{
			var view = View;
			if (view == null) return;
			CancelEdit();
			int count = view.RowCount;
			rebuildingRows = true;
			try
			{
				RowCount = 0;
				RowCount = count;
				int handle = view.GetRowHandle(focusedListIndex);
				if (handle == InvalidRowHandle && count > 0) handle = 0;
				if (count == 0) ClearSelection();
				else FocusRow(handle);
			}
			catch (InvalidOperationException) { }
			finally { rebuildingRows = false; }
			RaiseFocusChanged();
			Invalidate();
		}

		// ---- focus and selection ----
		internal int FocusedRowIndex => CurrentCell != null ? CurrentCell.RowIndex : (RowCount > 0 && Rows.GetFirstRow(DataGridViewElementStates.Selected) >= 0 ? Rows.GetFirstRow(DataGridViewElementStates.Selected) : InvalidRowHandle);
		internal GridColumn FocusedGridColumn => CurrentCell != null ? ColumnAt(CurrentCell.ColumnIndex) : null;

		internal void FocusRow(int handle)
		{
			if (handle < 0 || handle >= RowCount || Columns.Count == 0)
			{
				if (handle < 0 && CurrentCell != null) { try { CurrentCell = null; } catch (InvalidOperationException) { } }
				RaiseFocusChanged();
				return;
			}
			int col = CurrentCell?.ColumnIndex ?? FirstVisibleColumnIndex();
			try
			{
				CurrentCell = Rows[handle].Cells[Math.Max(0, col)];
				if (!MultiSelect) { ClearSelection(); Rows[handle].Selected = true; }
			}
			catch (InvalidOperationException) { }
			RaiseFocusChanged();
		}

		int FirstVisibleColumnIndex()
		{
			var c = Columns.GetFirstColumn(DataGridViewElementStates.Visible);
			return c?.Index ?? 0;
		}

		internal void FocusColumn(GridColumn column)
		{
			var dc = Columns.Cast<DataGridViewColumn>().FirstOrDefault(c => c.Tag == column);
			if (dc == null || CurrentCell == null) return;
			try { CurrentCell = Rows[CurrentCell.RowIndex].Cells[dc.Index]; } catch (InvalidOperationException) { }
		}

		internal int[] SelectedRowIndexes()
		{
			var list = SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index).ToList();
			foreach (DataGridViewCell cell in SelectedCells) if (!list.Contains(cell.RowIndex)) list.Add(cell.RowIndex);
			if (list.Count == 0 && FocusedRowIndex >= 0) list.Add(FocusedRowIndex);
			list.Sort();
			return list.ToArray();
		}

		internal void SelectRowIndex(int handle, bool select)
		{
			if (handle >= 0 && handle < RowCount) Rows[handle].Selected = select;
		}

		internal void ShowRowAt(int handle, bool onlyIfHidden = false)
		{
			if (handle < 0 || handle >= RowCount) return;
			if (onlyIfHidden && Rows[handle].Displayed) return;
			try { FirstDisplayedScrollingRowIndex = handle; } catch (InvalidOperationException) { }
		}

		internal void InvalidateRowHandle(int handle)
		{
			if (handle >= 0 && handle < RowCount) InvalidateRow(handle);
		}

		internal void BestFit()
		{
			if (AutoSizeColumnsMode == DataGridViewAutoSizeColumnsMode.Fill) return;
			AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells);
		}

		internal void CopyToClipboard()
		{
			var content = GetClipboardContent();
			if (content != null) Clipboard.SetDataObject(content);
		}

		bool rebuildingRows;
		/// <summary>Tells the view when the focused row or column changed (once, after the rows were rebuilt).</summary>
		void RaiseFocusChanged()
		{
			var view = View;
			if (view == null || rebuildingRows) return;
			int focused = FocusedRowIndex;
			if (focused != prevFocusedRow)
			{
				int prev = prevFocusedRow;
				prevFocusedRow = focused;
				view.RaiseFocusedRowChanged(prev, focused);
			}
			var column = FocusedGridColumn;
			if (column != prevFocusedColumn)
			{
				var prev = prevFocusedColumn;
				prevFocusedColumn = column;
				view.RaiseFocusedColumnChanged(prev, column);
			}
		}

		protected override void OnCurrentCellChanged(EventArgs e)
		{
			base.OnCurrentCellChanged(e);
			RaiseFocusChanged();
		}

		protected override void OnSelectionChanged(EventArgs e)
		{
			base.OnSelectionChanged(e);
			if (!rebuildingRows) View?.RaiseSelectionChanged();
		}

		// ---- cell values ----
		protected override void OnCellValueNeeded(DataGridViewCellValueEventArgs e)
		{
			base.OnCellValueNeeded(e);
			var view = View;
			var column = ColumnAt(e.ColumnIndex);
			if (view == null || column == null) return;
			var value = view.GetRowCellValue(e.RowIndex, column);
			if (Columns[e.ColumnIndex] is DataGridViewCheckBoxColumn)
			{
				var item = (TableView?.GetCellEdit(e.RowIndex, column) ?? column.ColumnEdit) as RepositoryItemCheckEdit;
				var state = item != null ? item.GetCheckState(value) : value is bool b ? (b ? CheckState.Checked : CheckState.Unchecked) : CheckState.Indeterminate;
				e.Value = ((DataGridViewCheckBoxColumn)Columns[e.ColumnIndex]).ThreeState ? (object)state : state == CheckState.Checked;
			}
			else e.Value = value;
		}

		protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
		{
			base.OnCellFormatting(e);
			var view = View;
			var column = ColumnAt(e.ColumnIndex);
			if (view == null || column == null || e.RowIndex < 0) return;
			if (!(Columns[e.ColumnIndex] is DataGridViewCheckBoxColumn))
			{
				var value = view.GetRowCellValue(e.RowIndex, column);
				var item = TableView?.GetCellEdit(e.RowIndex, column) ?? column.ColumnEdit;
				e.Value = view.GetDisplayText(column, value, view.GetDataSourceRowIndex(e.RowIndex), item);
				e.FormattingApplied = true;
			}
			var table = TableView;
			if (table != null && table.HasCellStyle)
			{
				var rowAppearance = new AppearanceObject();
				table.RaiseRowStyle(new RowStyleEventArgs(e.RowIndex, rowAppearance));
				var appearance = new AppearanceObject(rowAppearance);
				table.RaiseRowCellStyle(new RowCellStyleEventArgs(e.RowIndex, column, appearance, view.GetRowCellValue(e.RowIndex, column)));
				ApplyStyle(e.CellStyle, appearance);
			}
		}

		protected override void OnCellParsing(DataGridViewCellParsingEventArgs e)
		{
			base.OnCellParsing(e);
			var column = ColumnAt(e.ColumnIndex);
			if (column == null || Columns[e.ColumnIndex] is DataGridViewCheckBoxColumn) return;
			e.Value = ColumnView.ConvertTo(e.Value, column.ColumnType);
			e.ParsingApplied = true;
		}

		protected override void OnCellValuePushed(DataGridViewCellValueEventArgs e)
		{
			base.OnCellValuePushed(e);
			var view = View;
			var column = ColumnAt(e.ColumnIndex);
			if (view == null || column == null) return;
			object value = e.Value;
			if (Columns[e.ColumnIndex] is DataGridViewCheckBoxColumn)
			{
				var state = value is CheckState cs ? cs : value is bool b && b ? CheckState.Checked : CheckState.Unchecked;
				var item = (TableView?.GetCellEdit(e.RowIndex, column) ?? column.ColumnEdit) as RepositoryItemCheckEdit;
				value = item != null ? item.GetValue(state) : (object)(state == CheckState.Checked);
			}
			view.SetRowCellValue(e.RowIndex, column, value);
		}

		protected override void OnCurrentCellDirtyStateChanged(EventArgs e)
		{
			base.OnCurrentCellDirtyStateChanged(e);
			if (IsCurrentCellDirty && CurrentCell is DataGridViewCheckBoxCell) CommitEdit(DataGridViewDataErrorContexts.Commit);
		}

		protected override void OnCellBeginEdit(DataGridViewCellCancelEventArgs e)
		{
			base.OnCellBeginEdit(e);
			var view = View;
			var column = ColumnAt(e.ColumnIndex);
			if (view == null || column == null) return;
			if (Columns[e.ColumnIndex] is DataGridViewComboBoxColumn)
				FillComboCell((DataGridViewComboBoxCell)Rows[e.RowIndex].Cells[e.ColumnIndex], TableView?.GetCellEdit(e.RowIndex, column) ?? column.ColumnEdit);
			if (!view.RaiseShowingEditor()) e.Cancel = true;
		}

		/// <summary>Fills a combo cell with the (value, text) pairs of its repository item.</summary>
		static void FillComboCell(DataGridViewComboBoxCell cell, RepositoryItem item)
		{
			var pairs = new List<KeyValuePair<object, string>>();
			if (item is RepositoryItemComboBox combo)
				foreach (var i in combo.Items) pairs.Add(new KeyValuePair<object, string>(combo.GetItemValue(i), combo.GetItemText(i)));
			else if (item is RepositoryItemLookUpEditBase lookUp)
				foreach (var row in lookUp.GetRows()) pairs.Add(new KeyValuePair<object, string>(lookUp.GetRowValue(row), lookUp.GetRowText(row)));
			cell.DisplayMember = "Value";
			cell.ValueMember = "Key";
			cell.DataSource = pairs;
		}

		protected override void OnCellEndEdit(DataGridViewCellEventArgs e)
		{
			base.OnCellEndEdit(e);
			View?.RaiseHiddenEditor();
		}

		protected override void OnDataError(bool displayErrorDialogIfNoHandler, DataGridViewDataErrorEventArgs e)
		{
			// Every conversion or commit error is dropped without a message here, while a
			// DevExpress grid by default tells the user that the entered value is invalid.
			e.ThrowException = false;
			e.Cancel = false;
		}

		protected override void OnRowValidating(DataGridViewCellCancelEventArgs e)
		{
			base.OnRowValidating(e);
			if (TableView != null && IsCurrentRowDirty && !TableView.RaiseValidateRow(e.RowIndex)) e.Cancel = true;
		}

		// ---- drawing ----
		protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
		{
			base.OnCellPainting(e);
			var table = TableView;
			if (table == null) return;
			var column = ColumnAt(e.ColumnIndex);
			if (e.RowIndex >= 0 && column != null && table.HasCustomDrawCell)
			{
				var appearance = new AppearanceObject { BackColor = e.CellStyle.BackColor, ForeColor = e.CellStyle.ForeColor, Font = e.CellStyle.Font };
				e.PaintBackground(e.ClipBounds, (e.State & DataGridViewElementStates.Selected) != 0);
				var args = new RowCellCustomDrawEventArgs(e.Graphics, e.CellBounds, appearance, e.RowIndex, column, table.GetRowCellValue(e.RowIndex, column), Convert.ToString(e.FormattedValue));
				table.RaiseCustomDrawCell(args);
				if (args.Handled) { e.Handled = true; return; }
				e.PaintContent(e.ClipBounds);
				e.Handled = true;
			}
			else if (e.RowIndex == -1 && column != null && table.HasCustomDrawColumnHeader)
			{
				var appearance = new AppearanceObject { BackColor = e.CellStyle.BackColor, ForeColor = e.CellStyle.ForeColor, Font = e.CellStyle.Font };
				var args = new ColumnHeaderCustomDrawEventArgs(e.Graphics, e.CellBounds, appearance, column);
				table.RaiseCustomDrawColumnHeader(args);
				if (args.Handled) e.Handled = true;
			}
		}

		// ---- mouse and keyboard ----
		internal GridHitInfo CalcHitInfo(Point point)
		{
			var info = new GridHitInfo { HitPoint = point, View = mainView };
			var ht = HitTest(point.X, point.Y);
			switch (ht.Type)
			{
				case DataGridViewHitTestType.Cell:
					info.HitTest = GridHitTest.RowCell; info.RowHandle = ht.RowIndex; info.Column = ColumnAt(ht.ColumnIndex); break;
				case DataGridViewHitTestType.RowHeader:
					info.HitTest = GridHitTest.RowIndicator; info.RowHandle = ht.RowIndex; break;
				case DataGridViewHitTestType.ColumnHeader:
					info.HitTest = GridHitTest.Column; info.Column = ColumnAt(ht.ColumnIndex); break;
				case DataGridViewHitTestType.TopLeftHeader:
					info.HitTest = GridHitTest.ColumnPanel; break;
				case DataGridViewHitTestType.HorizontalScrollBar:
					info.HitTest = GridHitTest.HScrollBar; break;
				case DataGridViewHitTestType.VerticalScrollBar:
					info.HitTest = GridHitTest.VScrollBar; break;
				default:
					info.HitTest = ClientRectangle.Contains(point) ? GridHitTest.EmptyRow : GridHitTest.None; break;
			}
			return info;
		}

		protected override void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs e)
		{
			base.OnColumnHeaderMouseClick(e);
			var table = TableView;
			var column = ColumnAt(e.ColumnIndex);
			if (table == null || column == null || e.Button != MouseButtons.Left) return;
			if (!table.OptionsCustomization.AllowSort || column.OptionsColumn.AllowSort == DefaultBoolean.False) return;
			var order = column.SortOrder == ColumnSortOrder.Ascending ? ColumnSortOrder.Descending : ColumnSortOrder.Ascending;
			table.BeginSort();
			if ((ModifierKeys & Keys.Shift) == 0) table.SortInfo.Clear();
			column.SortOrder = order;
			table.EndSort();
			foreach (DataGridViewColumn dc in Columns)
			{
				var gc = ColumnOf(dc);
				dc.HeaderCell.SortGlyphDirection = gc == null || gc.SortOrder == ColumnSortOrder.None ? SortOrder.None : gc.SortOrder == ColumnSortOrder.Ascending ? SortOrder.Ascending : SortOrder.Descending;
			}
		}

		protected override void OnCellMouseClick(DataGridViewCellMouseEventArgs e)
		{
			base.OnCellMouseClick(e);
			var table = TableView;
			if (table == null || e.RowIndex < 0) return;
			var location = PointToClient(MousePosition);
			var me = new MouseEventArgs(e.Button, e.Clicks, location.X, location.Y, e.Delta);
			var column = ColumnAt(e.ColumnIndex);
			table.RaiseRowCellClick(new RowCellClickEventArgs(me, e.RowIndex, column, column != null ? table.GetRowCellValue(e.RowIndex, column) : null));
			table.RaiseRowClick(new RowClickEventArgs(me, e.RowIndex));
		}

		protected override void OnColumnWidthChanged(DataGridViewColumnEventArgs e)
		{
			base.OnColumnWidthChanged(e);
			var column = ColumnOf(e.Column);
			if (column == null || syncing) return;
			column.View?.BeginUpdate();
			column.Width = e.Column.Width;
			column.View?.CancelUpdateSilently();
			TableView?.RaiseColumnWidthChanged(column);
		}

		protected override void OnColumnDisplayIndexChanged(DataGridViewColumnEventArgs e)
		{
			base.OnColumnDisplayIndexChanged(e);
			if (syncing) return;
			var view = View;
			if (view == null) return;
			view.BeginUpdate();
			foreach (DataGridViewColumn dc in Columns) { var c = ColumnOf(dc); if (c != null) c.VisibleIndex = dc.DisplayIndex; }
			view.CancelUpdateSilently();
			TableView?.RaiseColumnPositionChanged();
		}

		protected override void OnClick(EventArgs e) { base.OnClick(e); mainView?.RaiseClick(e); }
		protected override void OnDoubleClick(EventArgs e) { base.OnDoubleClick(e); mainView?.RaiseDoubleClick(e); }
		/// <summary>The view's mouse handlers run first; one that sets DXMouseEventArgs.Handled stops the grid's own handling.</summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			var dx = new DXMouseEventArgs(e);
			mainView?.RaiseMouseDown(dx);
			if (!dx.Handled) base.OnMouseDown(e);
		}
		protected override void OnMouseMove(MouseEventArgs e)
		{
			var dx = new DXMouseEventArgs(e);
			mainView?.RaiseMouseMove(dx);
			if (!dx.Handled) base.OnMouseMove(e);
		}
		protected override void OnKeyPress(KeyPressEventArgs e) { base.OnKeyPress(e); mainView?.RaiseKeyPress(e); }
		protected override void OnKeyUp(KeyEventArgs e) { base.OnKeyUp(e); mainView?.RaiseKeyUp(e); }
		protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); mainView?.RaiseGotFocus(); }
		protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); mainView?.RaiseLostFocus(); }

		protected override void OnKeyDown(KeyEventArgs e)
		{
			mainView?.RaiseKeyDown(e);
			if (!e.Handled) base.OnKeyDown(e);
		}

		/// <summary>Right click: the view's context menu (column header menu, or the row menu the form adds).</summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			mainView?.RaiseMouseUp(e);
			var table = TableView;
			if (table == null || e.Button != MouseButtons.Right) return;
			var hit = CalcHitInfo(e.Location);
			GridMenuType type = hit.InColumn ? GridMenuType.Column : hit.InRow ? GridMenuType.Row : GridMenuType.User;
			if (hit.InRow && hit.RowHandle >= 0 && hit.RowHandle != FocusedRowIndex) FocusRow(hit.RowHandle);
			GridViewMenu menu = type == GridMenuType.Column && table.OptionsMenu.EnableColumnMenu ? new GridViewColumnMenu(table, hit.Column) : null;
			var args = new PopupMenuShowingEventArgs(menu, type, hit, e.Location);
			table.RaisePopupMenuShowing(args);
			if (args.Allow && args.Menu != null) args.Menu.ShowPopup(this, e.Location);
		}

		/// <summary>
		/// Printing does nothing here; the DevExpress grid's Print prints the view through its
		/// printing library.
		/// </summary>
		public void Print() { }
	}
}
