// Stand-in for DevExpress WinForms (not the vendor's code): grid views (rows of the data source, filter, sort, focus, selection, cell values and the view events).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.Base
{
	/// <summary>
	/// Imitates the DevExpress grid views. The column view keeps the data source indexes that pass
	/// the filter, in sorted order, and uses their positions as row handles. It reads and writes
	/// cell values through property descriptors and hands focus, selection and editing to the grid
	/// control. The option classes, menus and event arguments mostly just hold values.
	/// </summary>
	public enum ShowButtonModeEnum { Default, ShowAlways, ShowForFocusedRow, ShowForFocusedCell, ShowOnlyInEditor }
	public enum ShowFilterPanelMode { Default, ShowAlways, Never }

	/// <summary>A view of a grid control.</summary>
	public abstract class BaseView : Component, ISupportInitialize
	{
		GridControl gridControl;
		public GridControl GridControl
		{
			get => gridControl;
			set { if (gridControl == value) return; gridControl = value; OnGridControlChanged(); }
		}
		protected virtual void OnGridControlChanged() { }
		public string Name { get; set; }
		public string ViewCaption { get; set; }
		public object Tag { get; set; }
		public XtraEditors.Controls.BorderStyles BorderStyle { get; set; }
		public Control.ControlCollection Controls => gridControl?.Controls;
		public virtual void BeginInit() => BeginUpdate();
		public virtual void EndInit() => EndUpdate();
		public abstract void BeginUpdate();
		public abstract void EndUpdate();
		public void Invalidate() => gridControl?.Invalidate();
		public void LayoutChanged() => gridControl?.SyncView();
		public virtual void RefreshData() { }
		public virtual void PopulateColumns() { }
		public virtual object GetRow(int rowHandle) => null;

		public event EventHandler Click;
		public event EventHandler DoubleClick;
		public event MouseEventHandler MouseDown;
		public event MouseEventHandler MouseUp;
		public event MouseEventHandler MouseMove;
		public event KeyEventHandler KeyDown;
		public event KeyEventHandler KeyUp;
		public event KeyPressEventHandler KeyPress;
		public event EventHandler GotFocus;
		public event EventHandler LostFocus;
		internal void RaiseClick(EventArgs e) => Click?.Invoke(this, e);
		internal void RaiseDoubleClick(EventArgs e) => DoubleClick?.Invoke(this, e);
		internal void RaiseMouseDown(MouseEventArgs e) => MouseDown?.Invoke(this, e);
		internal void RaiseMouseUp(MouseEventArgs e) => MouseUp?.Invoke(this, e);
		internal void RaiseMouseMove(MouseEventArgs e) => MouseMove?.Invoke(this, e);
		internal void RaiseKeyDown(KeyEventArgs e) => KeyDown?.Invoke(this, e);
		internal void RaiseKeyUp(KeyEventArgs e) => KeyUp?.Invoke(this, e);
		internal void RaiseKeyPress(KeyPressEventArgs e) => KeyPress?.Invoke(this, e);
		internal void RaiseGotFocus() => GotFocus?.Invoke(this, EventArgs.Empty);
		internal void RaiseLostFocus() => LostFocus?.Invoke(this, EventArgs.Empty);
	}

	/// <summary>
	/// A view with columns over the rows of the grid's data source. Row handles are the positions of the
	/// rows after filtering and sorting; the data source index of a row is <see cref="GetDataSourceRowIndex"/>.
	/// </summary>
	public abstract class ColumnView : BaseView
	{
		int updateCount;
		bool columnsDirty, dataDirty;
		List<int> rows = new List<int>();
		string activeFilterString = "";
		bool activeFilterEnabled = true;

		protected ColumnView()
		{
			Columns = CreateColumnCollection();
			SortInfo = new GridColumnSortInfoCollection(this);
		}

		public GridColumnCollection Columns { get; }
		protected virtual GridColumnCollection CreateColumnCollection() => new GridColumnCollection(this);
		public GridColumnSortInfoCollection SortInfo { get; }
		public IEnumerable<GridColumn> SortedColumns => Columns.Where(c => c.SortOrder != ColumnSortOrder.None).OrderBy(c => c.SortIndex);
		public ViewAppearances Appearance { get; } = new ViewAppearances();
		public ViewAppearances AppearancePrint { get; } = new ViewAppearances();
		public DataController DataController => dataController ??= new DataController(this);
		DataController dataController;

		/// <summary>The data source as a list (through the grid control).</summary>
		public IList DataSourceList => GridControl?.DataList;
		public object DataSource => GridControl?.DataSource;

		public override void BeginUpdate() => updateCount++;
		public override void EndUpdate()
		{
			if (--updateCount > 0) return;
			updateCount = 0;
			if (columnsDirty) LayoutChanged();
			else if (dataDirty) RefreshData();
		}
		public void BeginDataUpdate() => BeginUpdate();
		public void EndDataUpdate() { dataDirty = true; EndUpdate(); }
		public void BeginSort() => BeginUpdate();
		public void EndSort() { dataDirty = true; EndUpdate(); }
		/// <summary>
		/// Both summary-update calls do nothing in this stub, whereas DevExpress holds back summary
		/// recalculation between BeginSummaryUpdate and EndSummaryUpdate.
		/// </summary>
		public void BeginSummaryUpdate() { }
		public void EndSummaryUpdate() { }
		/// <summary>
		/// Both selection calls do nothing in this stub, whereas DevExpress holds back selection
		/// updates and SelectionChanged between BeginSelection and EndSelection.
		/// </summary>
		public void BeginSelection() { }
		public void EndSelection() { }
		public bool IsUpdating => updateCount > 0;
		internal void CancelUpdateSilently() { if (updateCount > 0) updateCount--; }

		internal void OnColumnChanged()
		{
			if (updateCount > 0) { columnsDirty = true; return; }
			columnsDirty = false;
			LayoutChanged();
		}
		internal void OnSortChanged()
		{
			if (updateCount > 0) { dataDirty = true; return; }
			RefreshData();
		}

		protected override void OnGridControlChanged() => RefreshData();

		/// <summary>Rebuilds the row list: filter, then sort; keeps the focus on the same data row.</summary>
		public override void RefreshData()
		{
			if (updateCount > 0) { dataDirty = true; return; }
			dataDirty = columnsDirty = false;
			int focusedSource = GetDataSourceRowIndex(FocusedRowHandle);
			var list = DataSourceList;
			var result = new List<int>();
			if (list != null)
			{
				var criteria = ActiveFilterEnabled ? ActiveFilterString : "";
				for (int i = 0; i < list.Count; i++)
				{
					var e = new RowFilterEventArgs(i);
					OnCustomRowFilter(e);
					if (e.Handled ? e.Visible : FilterFits(criteria, list[i])) result.Add(i);
				}
				var sorted = SortedColumns.ToList();
				if (sorted.Count > 0) result = SortRows(result, sorted);
			}
			int oldCount = rows.Count;
			rows = result;
			GridControl?.OnRowsChanged(focusedSource);
			if (oldCount != rows.Count) RowCountChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>Whether a row fits the filter (criteria language, evaluated against the row's fields).</summary>
		bool FilterFits(string criteria, object row)
		{
			if (string.IsNullOrWhiteSpace(criteria)) return true;
			if (filterEvaluator == null || filterText != criteria)
			{
				filterEvaluator = new Data.Filtering.Helpers.ExpressionEvaluator(GridControl?.ItemProperties ?? TypeDescriptor.GetProperties(row), criteria);
				filterText = criteria;
			}
			return filterEvaluator.Fit(row);
		}
		Data.Filtering.Helpers.ExpressionEvaluator filterEvaluator;
		string filterText;

		List<int> SortRows(List<int> source, List<GridColumn> sorted)
		{
			var list = DataSourceList;
			Comparison<int> cmp = (a, b) =>
			{
				foreach (var col in sorted)
				{
					int r = 0;
					object v1 = GetListSourceValue(a, col), v2 = GetListSourceValue(b, col);
					bool handled = false;
					if (col.SortMode == ColumnSortMode.Custom)
					{
						var e = new CustomColumnSortEventArgs(col, v1, v2, a, b, list[a], list[b], col.SortOrder);
						OnCustomColumnSort(e);
						handled = e.Handled;
						r = e.Result;
					}
					if (!handled)
					{
						if (col.SortMode == ColumnSortMode.DisplayText)
							r = string.Compare(GetDisplayText(col, v1, a), GetDisplayText(col, v2, b), StringComparison.CurrentCulture);
						else r = CompareValues(v1, v2);
						if (col.SortOrder == ColumnSortOrder.Descending) r = -r;
					}
					if (r != 0) return r;
				}
				return a.CompareTo(b);
			};
			var arr = source.ToArray();
			Array.Sort(arr, cmp);
			return arr.ToList();
		}

		static int CompareValues(object a, object b)
		{
			if (a is DBNull) a = null;
			if (b is DBNull) b = null;
			if (a == null) return b == null ? 0 : -1;
			if (b == null) return 1;
			if (a is IComparable c && a.GetType() == b.GetType()) return c.CompareTo(b);
			try { return Comparer.Default.Compare(a, b); }
			catch (ArgumentException) { return string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCulture); }
		}

		// ---- rows and values ----
		public int RowCount => rows.Count;
		public int DataRowCount => rows.Count;
		public bool IsValidRowHandle(int rowHandle) => rowHandle >= 0 && rowHandle < rows.Count;
		public int GetDataSourceRowIndex(int rowHandle) => IsValidRowHandle(rowHandle) ? rows[rowHandle] : GridControl.InvalidRowHandle;
		public int GetRowHandle(int dataSourceIndex) { int i = rows.IndexOf(dataSourceIndex); return i >= 0 ? i : GridControl.InvalidRowHandle; }
		public int GetVisibleIndex(int rowHandle) => IsValidRowHandle(rowHandle) ? rowHandle : -1;
		public int GetVisibleRowHandle(int visibleIndex) => IsValidRowHandle(visibleIndex) ? visibleIndex : GridControl.InvalidRowHandle;

		public override object GetRow(int rowHandle)
		{
			var list = DataSourceList;
			return list != null && IsValidRowHandle(rowHandle) ? list[rows[rowHandle]] : null;
		}
		public DataRow GetDataRow(int rowHandle) => (GetRow(rowHandle) as DataRowView)?.Row;
		public DataRowView GetDataRowView(int rowHandle) => GetRow(rowHandle) as DataRowView;
		public object GetFocusedRow() => GetRow(FocusedRowHandle);
		public DataRow GetFocusedDataRow() => GetDataRow(FocusedRowHandle);
		public object FocusedRowObject => GetFocusedRow();

		public object GetRowCellValue(int rowHandle, GridColumn column) =>
			column != null && IsValidRowHandle(rowHandle) ? GetListSourceValue(rows[rowHandle], column) : null;
		public object GetRowCellValue(int rowHandle, string fieldName) => GetRowCellValue(rowHandle, Columns.ColumnByFieldName(fieldName) ?? new GridColumn { FieldName = fieldName });
		public string GetRowCellDisplayText(int rowHandle, GridColumn column) => GetDisplayText(column, GetRowCellValue(rowHandle, column), GetDataSourceRowIndex(rowHandle));
		public string GetRowCellDisplayText(int rowHandle, string fieldName) => GetRowCellDisplayText(rowHandle, Columns.ColumnByFieldName(fieldName));

		/// <summary>The value of a column in a data source row: a field of the row, or asked from CustomUnboundColumnData
		/// (an unbound column named like a field of the row shows that field when no handler gives a value).</summary>
		internal object GetListSourceValue(int listIndex, GridColumn column)
		{
			var list = DataSourceList;
			if (list == null || listIndex < 0 || listIndex >= list.Count || column == null) return null;
			object row = list[listIndex];
			if (column.IsUnbound || !HasField(column.FieldName))
			{
				var e = new CustomColumnDataEventArgs(column, listIndex, row, null, true);
				OnCustomUnboundColumnData(e);
				if (e.Value != null || !HasField(column.FieldName))
					return e.Value;
			}
			return GetListValue(row, column.FieldName);
		}

		bool HasField(string fieldName)
		{
			if (string.IsNullOrEmpty(fieldName)) return false;
			var props = GridControl?.ItemProperties;
			return props != null && props.Find(fieldName.Split('.')[0], true) != null;
		}

		internal static object GetListValue(object row, string fieldName)
		{
			object value = row;
			foreach (var part in (fieldName ?? "").Split('.'))
			{
				if (value == null || value is DBNull) return null;
				var pd = TypeDescriptor.GetProperties(value).Find(part, true);
				if (pd == null) return null;
				value = pd.GetValue(value);
			}
			return value;
		}

		internal Type GetFieldType(string fieldName)
		{
			var props = GridControl?.ItemProperties;
			var pd = props?.Find(fieldName ?? "", true);
			return pd?.PropertyType;
		}

		public void SetRowCellValue(int rowHandle, GridColumn column, object value)
		{
			if (column == null || !IsValidRowHandle(rowHandle)) return;
			int listIndex = rows[rowHandle];
			var list = DataSourceList;
			object row = list[listIndex];
			var changing = new CellValueChangedEventArgs(rowHandle, column, value);
			OnCellValueChanging(changing);
			if (column.IsUnbound || !HasField(column.FieldName))
			{
				OnCustomUnboundColumnData(new CustomColumnDataEventArgs(column, listIndex, row, value, false));
			}
			else
			{
				var pd = TypeDescriptor.GetProperties(row).Find(column.FieldName, true);
				if (pd == null || pd.IsReadOnly) return;
				pd.SetValue(row, ConvertTo(value, pd.PropertyType));
				(row as IEditableObject)?.EndEdit();
			}
			GridControl?.InvalidateRowHandle(rowHandle);
			OnCellValueChanged(new CellValueChangedEventArgs(rowHandle, column, value));
		}
		public void SetRowCellValue(int rowHandle, string fieldName, object value) => SetRowCellValue(rowHandle, Columns.ColumnByFieldName(fieldName), value);

		internal static object ConvertTo(object value, Type type)
		{
			if (value == null || value is DBNull)
				return type == typeof(object) || !type.IsValueType || Nullable.GetUnderlyingType(type) != null ? (type == typeof(object) ? value : null) : (value is DBNull ? value : Activator.CreateInstance(type));
			var target = Nullable.GetUnderlyingType(type) ?? type;
			if (target.IsInstanceOfType(value)) return value;
			try
			{
				if (value is string s)
				{
					if (s.Length == 0 && type != typeof(string)) return Nullable.GetUnderlyingType(type) != null || !type.IsValueType ? null : Activator.CreateInstance(type);
					var conv = TypeDescriptor.GetConverter(target);
					if (conv.CanConvertFrom(typeof(string))) return conv.ConvertFromString(null, CultureInfo.CurrentCulture, s);
				}
				if (target.IsEnum) return Enum.ToObject(target, value);
				return Convert.ChangeType(value, target, CultureInfo.CurrentCulture);
			}
			catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is NotSupportedException || ex is ArgumentException)
			{
				return value;
			}
		}

		/// <summary>The text a cell shows: editor or column format, then CustomColumnDisplayText.</summary>
		internal string GetDisplayText(GridColumn column, object value, int listIndex) => GetDisplayText(column, value, listIndex, column?.ColumnEdit);
		internal string GetDisplayText(GridColumn column, object value, int listIndex, RepositoryItem item)
		{
			if (column == null) return "";
			string text = item != null && string.IsNullOrEmpty(column.DisplayFormat.FormatString)
				? item.GetDisplayText(value)
				: column.DisplayFormat.GetDisplayText(value);
			var e = new CustomColumnDisplayTextEventArgs(column, value, text, listIndex);
			OnCustomColumnDisplayText(e);
			return e.DisplayText;
		}

		// ---- focus and selection (kept by the grid control) ----
		public int FocusedRowHandle
		{
			get => GridControl?.FocusedRowIndex ?? GridControl.InvalidRowHandle;
			set => GridControl?.FocusRow(value);
		}
		public GridColumn FocusedColumn
		{
			get => GridControl?.FocusedGridColumn;
			set => GridControl?.FocusColumn(value);
		}
		public int TopRowIndex { get => GridControl?.FirstDisplayedScrollingRowIndex ?? 0; set => GridControl?.ShowRowAt(value); }
		public int[] GetSelectedRows() => GridControl?.SelectedRowIndexes() ?? new int[0];
		public int SelectedRowsCount => GetSelectedRows().Length;
		public void SelectRow(int rowHandle) => GridControl?.SelectRowIndex(rowHandle, true);
		public void SelectAll() => GridControl?.SelectAll();
		public void ClearSelection() => GridControl?.ClearSelection();
		public void MakeRowVisible(int rowHandle) => GridControl?.ShowRowAt(rowHandle, true);
		/// <summary>
		/// The invalidate argument is ignored in this stub, while DevExpress uses it to decide
		/// whether to redraw the row.
		/// </summary>
		public void MakeRowVisible(int rowHandle, bool invalidate) => MakeRowVisible(rowHandle);
		public void MoveFirst() => FocusedRowHandle = 0;
		public void MoveNext() => FocusedRowHandle = Math.Min(RowCount - 1, FocusedRowHandle + 1);
		public void RefreshRow(int rowHandle) => GridControl?.InvalidateRowHandle(rowHandle);
		public void RefreshRowCell(int rowHandle, GridColumn column) => GridControl?.InvalidateRowHandle(rowHandle);
		public void UpdateCurrentRow() => GridControl?.CommitEdit(DataGridViewDataErrorContexts.Commit);

		// ---- editing ----
		public BaseEdit ActiveEditor => null;
		public void ShowEditor() => GridControl?.BeginEdit(true);
		public void HideEditor() => GridControl?.CancelEdit();
		public void CloseEditor() => GridControl?.CommitEdit(DataGridViewDataErrorContexts.Commit);
		/// <summary>
		/// Always returns true in this stub, whereas DevExpress returns false when the editor's
		/// value could not be saved, for example when validation fails.
		/// </summary>
		public bool PostEditor() { GridControl?.CommitEdit(DataGridViewDataErrorContexts.Commit); return true; }

		// ---- filter ----
		public string ActiveFilterString
		{
			get => activeFilterString;
			set { activeFilterString = value ?? ""; RefreshData(); ColumnFilterChanged?.Invoke(this, EventArgs.Empty); }
		}
		public bool ActiveFilterEnabled { get => activeFilterEnabled; set { activeFilterEnabled = value; RefreshData(); } }
		public void ClearColumnsFilter() => ActiveFilterString = "";
		internal void ClearColumnFilter(GridColumn column) => ClearColumnsFilter();
		public void ClearSorting() { BeginSort(); SortInfo.Clear(); EndSort(); }
		public void ClearGrouping() { foreach (var c in Columns) c.GroupIndex = -1; }
		/// <summary>
		/// Does nothing in this stub, which builds no group rows, whereas DevExpress expands every
		/// group row.
		/// </summary>
		public void ExpandAllGroups() { }

		public override void PopulateColumns()
		{
			BeginUpdate();
			Columns.Clear();
			var props = GridControl?.ItemProperties;
			// The rows of a table show its columns' captions.
			var table = (GridControl?.DataList as System.Data.DataView)?.Table;
			if (props != null)
				foreach (PropertyDescriptor pd in props)
					if (pd.IsBrowsable) Columns.AddVisible(pd.Name, table != null && table.Columns.Contains(pd.Name) ? table.Columns[pd.Name].Caption : pd.DisplayName);
			EndUpdate();
		}
		public virtual void BestFitColumns() => GridControl?.BestFit();
		public void BestFitColumns(bool applyAutoWidth) => BestFitColumns();
		internal void BestFitColumn(GridColumn column) => GridControl?.BestFit();

		// ---- events ----
		public event FocusedRowChangedEventHandler FocusedRowChanged;
		public event FocusedColumnChangedEventHandler FocusedColumnChanged;
		public event CellValueChangedEventHandler CellValueChanged;
		public event CellValueChangedEventHandler CellValueChanging;
		public event CustomColumnDisplayTextEventHandler CustomColumnDisplayText;
		public event CustomColumnSortEventHandler CustomColumnSort;
		public event RowFilterEventHandler CustomRowFilter;
		public event CustomColumnDataEventHandler CustomUnboundColumnData;
		public event Data.SelectionChangedEventHandler SelectionChanged;
		public event EventHandler ColumnFilterChanged;
		public event EventHandler RowCountChanged;
		public event CancelEventHandler ShowingEditor;
		public event EventHandler ShownEditor;
		public event EventHandler HiddenEditor;

		protected virtual void OnCustomRowFilter(RowFilterEventArgs e) => CustomRowFilter?.Invoke(this, e);
		protected virtual void OnCustomColumnSort(CustomColumnSortEventArgs e) => CustomColumnSort?.Invoke(this, e);
		protected virtual void OnCustomUnboundColumnData(CustomColumnDataEventArgs e) => CustomUnboundColumnData?.Invoke(this, e);
		protected virtual void OnCustomColumnDisplayText(CustomColumnDisplayTextEventArgs e) => CustomColumnDisplayText?.Invoke(this, e);
		protected virtual void OnCellValueChanged(CellValueChangedEventArgs e) => CellValueChanged?.Invoke(this, e);
		protected virtual void OnCellValueChanging(CellValueChangedEventArgs e) => CellValueChanging?.Invoke(this, e);
		internal void RaiseFocusedRowChanged(int prev, int focused) => FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(prev, focused));
		internal void RaiseFocusedColumnChanged(GridColumn prev, GridColumn focused) => FocusedColumnChanged?.Invoke(this, new FocusedColumnChangedEventArgs(prev, focused));
		internal void RaiseSelectionChanged() => SelectionChanged?.Invoke(this, new Data.SelectionChangedEventArgs(CollectionChangeAction.Refresh, GridControl.InvalidRowHandle));
		internal bool RaiseShowingEditor() { var e = new CancelEventArgs(); ShowingEditor?.Invoke(this, e); if (!e.Cancel) ShownEditor?.Invoke(this, EventArgs.Empty); return !e.Cancel; }
		internal void RaiseHiddenEditor() => HiddenEditor?.Invoke(this, EventArgs.Empty);
		internal void RaiseCellValueChangingFromEditor(int rowHandle, GridColumn column, object value) => OnCellValueChanging(new CellValueChangedEventArgs(rowHandle, column, value));
	}

	/// <summary>The view's link to its rows; asks a server-mode source for its next portion.</summary>
	public class DataController
	{
		readonly ColumnView view;
		internal DataController(ColumnView view) { this.view = view; }
		public void QueryMoreRows(int count) => (view.GridControl?.DataSource as VirtualServerModeSource)?.LoadMoreRows();
	}

	public class ViewAppearances
	{
		public AppearanceObject Row { get; } = new AppearanceObject();
		public AppearanceObject EvenRow { get; } = new AppearanceObject();
		public AppearanceObject OddRow { get; } = new AppearanceObject();
		public AppearanceObject HeaderPanel { get; } = new AppearanceObject();
		public AppearanceObject FooterPanel { get; } = new AppearanceObject();
		public AppearanceObject GroupRow { get; } = new AppearanceObject();
		public AppearanceObject GroupFooter { get; } = new AppearanceObject();
		public AppearanceObject ViewCaption { get; } = new AppearanceObject();
		public AppearanceObject Empty { get; } = new AppearanceObject();
		public AppearanceObject Lines { get; } = new AppearanceObject();
		public AppearanceObject FieldValue { get; } = new AppearanceObject();
	}

	// ---- event arguments ----
	public class FocusedRowChangedEventArgs : EventArgs
	{
		public FocusedRowChangedEventArgs(int prevFocusedRowHandle, int focusedRowHandle) { PrevFocusedRowHandle = prevFocusedRowHandle; FocusedRowHandle = focusedRowHandle; }
		public int PrevFocusedRowHandle { get; }
		public int FocusedRowHandle { get; }
	}
	public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);

	public class FocusedColumnChangedEventArgs : EventArgs
	{
		public FocusedColumnChangedEventArgs(GridColumn prevFocusedColumn, GridColumn focusedColumn) { PrevFocusedColumn = prevFocusedColumn; FocusedColumn = focusedColumn; }
		public GridColumn PrevFocusedColumn { get; }
		public GridColumn FocusedColumn { get; }
	}
	public delegate void FocusedColumnChangedEventHandler(object sender, FocusedColumnChangedEventArgs e);

	public class ColumnEventArgs : EventArgs
	{
		public ColumnEventArgs(GridColumn column) { Column = column; }
		public GridColumn Column { get; }
	}
	public delegate void ColumnEventHandler(object sender, ColumnEventArgs e);

	public class CellValueChangedEventArgs : EventArgs
	{
		public CellValueChangedEventArgs(int rowHandle, GridColumn column, object value) { RowHandle = rowHandle; Column = column; Value = value; }
		public int RowHandle { get; }
		public GridColumn Column { get; }
		public object Value { get; }
	}
	public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

	public class CustomColumnDisplayTextEventArgs : EventArgs
	{
		public CustomColumnDisplayTextEventArgs(GridColumn column, object value, string displayText, int listSourceRowIndex)
		{ Column = column; Value = value; DisplayText = displayText; ListSourceRowIndex = listSourceRowIndex; }
		public GridColumn Column { get; }
		public object Value { get; }
		public string DisplayText { get; set; }
		public int ListSourceRowIndex { get; }
	}
	public delegate void CustomColumnDisplayTextEventHandler(object sender, CustomColumnDisplayTextEventArgs e);

	public class CustomColumnSortEventArgs : EventArgs
	{
		public CustomColumnSortEventArgs(GridColumn column, object value1, object value2, int listSourceRowIndex1, int listSourceRowIndex2, object rowObject1, object rowObject2, ColumnSortOrder sortOrder)
		{ Column = column; Value1 = value1; Value2 = value2; ListSourceRowIndex1 = listSourceRowIndex1; ListSourceRowIndex2 = listSourceRowIndex2; RowObject1 = rowObject1; RowObject2 = rowObject2; SortOrder = sortOrder; }
		public GridColumn Column { get; }
		public object Value1 { get; }
		public object Value2 { get; }
		public int ListSourceRowIndex1 { get; }
		public int ListSourceRowIndex2 { get; }
		public object RowObject1 { get; }
		public object RowObject2 { get; }
		public ColumnSortOrder SortOrder { get; }
		public int Result { get; set; }
		public bool Handled { get; set; }
	}
	public delegate void CustomColumnSortEventHandler(object sender, CustomColumnSortEventArgs e);

	public class RowFilterEventArgs : EventArgs
	{
		public RowFilterEventArgs(int listSourceRow) { ListSourceRow = listSourceRow; Visible = true; }
		public int ListSourceRow { get; }
		public bool Visible { get; set; }
		public bool Handled { get; set; }
	}
	public delegate void RowFilterEventHandler(object sender, RowFilterEventArgs e);

	public class CustomColumnDataEventArgs : EventArgs
	{
		public CustomColumnDataEventArgs(GridColumn column, int listSourceRowIndex, object row, object value, bool isGetData)
		{ Column = column; ListSourceRowIndex = listSourceRowIndex; Row = row; Value = value; IsGetData = isGetData; }
		public GridColumn Column { get; }
		public int ListSourceRowIndex { get; }
		public object Row { get; }
		public object Value { get; set; }
		public bool IsGetData { get; }
		public bool IsSetData => !IsGetData;
	}
	public delegate void CustomColumnDataEventHandler(object sender, CustomColumnDataEventArgs e);

	public class CustomDrawEventArgs : EventArgs
	{
		public CustomDrawEventArgs(Graphics graphics, Rectangle bounds, AppearanceObject appearance)
		{ Cache = new Utils.Drawing.GraphicsCache(graphics); Bounds = bounds; Appearance = appearance; }
		public Utils.Drawing.GraphicsCache Cache { get; }
		public Graphics Graphics => Cache.Graphics;
		public Rectangle Bounds { get; }
		public AppearanceObject Appearance { get; }
		public bool Handled { get; set; }
		/// <summary>
		/// An empty body in this stub, so calling it draws nothing, whereas DevExpress draws the
		/// element the default way.
		/// </summary>
		public void DefaultDraw() { }
	}

	public class RowCellCustomDrawEventArgs : CustomDrawEventArgs
	{
		public RowCellCustomDrawEventArgs(Graphics graphics, Rectangle bounds, AppearanceObject appearance, int rowHandle, GridColumn column, object cellValue, string displayText)
			: base(graphics, bounds, appearance) { RowHandle = rowHandle; Column = column; CellValue = cellValue; DisplayText = displayText; }
		public int RowHandle { get; }
		public GridColumn Column { get; }
		public object CellValue { get; }
		public string DisplayText { get; set; }
	}
	public delegate void RowCellCustomDrawEventHandler(object sender, RowCellCustomDrawEventArgs e);
}

namespace DevExpress.XtraGrid.Views.Grid
{
	using DevExpress.Utils.Menu;
	using DevExpress.XtraEditors.Controls;
	using DevExpress.XtraGrid.Views.Base;
	using DevExpress.XtraGrid.Menu;

	public enum DetailMode { Default, Classic, Embedded }
	public enum DrawFocusRectStyle { None, CellFocus, RowFocus, RowFullFocus }
	public enum GridMenuType { User, Summary, Column, Group, Row, AutoFilter }
	public enum GridMultiSelectMode { RowSelect, CellSelect, CheckBoxRowSelect }
	public enum GroupFooterShowMode { Hidden, VisibleIfExpanded, VisibleAlways }
	public enum NewItemRowPosition { None, Top, Bottom }

	public class GridOptionsView
	{
		public bool ShowGroupPanel { get; set; } = true;
		public bool ShowIndicator { get; set; } = true;
		public bool ShowColumnHeaders { get; set; } = true;
		public bool ColumnAutoWidth { get; set; } = true;
		public bool ShowAutoFilterRow { get; set; }
		public bool ShowFooter { get; set; }
		public bool ShowViewCaption { get; set; }
		public bool ShowDetailButtons { get; set; } = true;
		public bool ShowGroupExpandCollapseButtons { get; set; } = true;
		public bool RowAutoHeight { get; set; }
		public bool EnableAppearanceOddRow { get; set; }
		public bool ShowBands { get; set; } = true;
		public bool ShowPreview { get; set; }
		public int BestFitMaxRowCount { get; set; } = -1;
		public ShowFilterPanelMode ShowFilterPanelMode { get; set; }
		public ShowButtonModeEnum ShowButtonMode { get; set; }
		public GroupFooterShowMode GroupFooterShowMode { get; set; }
		public NewItemRowPosition NewItemRowPosition { get; set; }
	}

	public class GridOptionsBehavior
	{
		public bool Editable { get; set; } = true;
		public bool ReadOnly { get; set; }
		public EditorShowMode EditorShowMode { get; set; }
		public DefaultBoolean AllowAddRows { get; set; }
		public DefaultBoolean AllowDeleteRows { get; set; }
		public bool FocusLeaveOnTab { get; set; }
		public bool AutoPopulateColumns { get; set; } = true;
		public DefaultBoolean AllowFixedGroups { get; set; }
		public bool AllowIncrementalSearch { get; set; }
	}

	public class GridOptionsSelection
	{
		public bool MultiSelect { get; set; }
		public GridMultiSelectMode MultiSelectMode { get; set; }
		public bool EnableAppearanceFocusedCell { get; set; } = true;
		public bool EnableAppearanceFocusedRow { get; set; } = true;
		public bool EnableAppearanceHideSelection { get; set; } = true;
		public bool InvertSelection { get; set; }
		public bool UseIndicatorForSelection { get; set; } = true;
	}

	public class GridOptionsCustomization
	{
		public bool AllowGroup { get; set; } = true;
		public bool AllowSort { get; set; } = true;
		public bool AllowFilter { get; set; } = true;
		public bool AllowColumnMoving { get; set; } = true;
		public bool AllowColumnResizing { get; set; } = true;
		public bool AllowQuickHideColumns { get; set; } = true;
		public bool AllowBandMoving { get; set; } = true;
		public bool ShowBandsInCustomizationForm { get; set; } = true;
	}

	public class GridOptionsMenu
	{
		public bool EnableColumnMenu { get; set; } = true;
		public bool EnableFooterMenu { get; set; } = true;
		public bool EnableGroupPanelMenu { get; set; } = true;
		public bool ShowGroupSortSummaryItems { get; set; } = true;
		public bool ShowDateTimeGroupIntervalItems { get; set; } = true;
		public bool ShowAutoFilterRowItem { get; set; } = true;
		public bool ShowSplitItem { get; set; } = true;
	}

	public class GridOptionsFilter
	{
		public bool AllowFilterEditor { get; set; } = true;
		public bool AllowMRUFilterList { get; set; } = true;
		public bool AllowColumnMRUFilterList { get; set; } = true;
		public bool AllowFilterIncrementalSearch { get; set; } = true;
		public bool ShowAllTableValuesInCheckedFilterPopup { get; set; }
		public bool AllowMultiSelectInCheckedFilterPopup { get; set; } = true;
	}

	public class GridOptionsFind
	{
		public bool AllowFindPanel { get; set; } = true;
		public bool ShowCloseButton { get; set; } = true;
		public bool HighlightFindResults { get; set; } = true;
		public bool ShowFindButton { get; set; } = true;
		public bool ShowClearButton { get; set; } = true;
		public FindMode FindMode { get; set; }
	}
	public enum FindMode { Default, Always, FindClick }

	public class GridOptionsPrint
	{
		public bool AutoWidth { get; set; } = true;
		public bool UsePrintStyles { get; set; } = true;
		public bool EnableAppearanceOddRow { get; set; }
	}

	public class GridOptionsDetail
	{
		public DetailMode DetailMode { get; set; }
		public bool EnableMasterViewMode { get; set; } = true;
		public bool ShowDetailTabs { get; set; } = true;
		public bool SmartDetailExpand { get; set; } = true;
	}

	public class GridOptionsNavigation
	{
		public bool AutoMoveRowFocus { get; set; } = true;
		public bool AutoFocusNewRow { get; set; }
	}

	public class GridOptionsClipboard
	{
		public DefaultBoolean AllowCopy { get; set; }
	}

	public class GridOptionsEditForm
	{
		public DefaultBoolean ShowOnDoubleClick { get; set; }
	}

	public class GridOptionsHint
	{
		public bool ShowCellHints { get; set; } = true;
		public bool ShowColumnHeaderHints { get; set; } = true;
		public bool ShowFooterHints { get; set; } = true;
	}


	public class GridColumnSummaryItem
	{
		public GridColumnSummaryItem() { }
		public GridColumnSummaryItem(SummaryItemType summaryType, string fieldName, string displayFormat) { SummaryType = summaryType; FieldName = fieldName; DisplayFormat = displayFormat; }
		public SummaryItemType SummaryType { get; set; }
		public string FieldName { get; set; }
		public string DisplayFormat { get; set; }
		public object Tag { get; set; }
	}
	public class GridColumnSummaryItemCollection : List<GridColumnSummaryItem>
	{
		public void AddRange(GridColumnSummaryItem[] items) => base.AddRange(items);
	}

	/// <summary>The table view: rows and columns, with the options the grid control shows them by.</summary>
	public class GridView : ColumnView
	{
		public GridView() { }
		public GridView(GridControl grid) { GridControl = grid; }

		public GridOptionsView OptionsView { get; } = new GridOptionsView();
		public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();
		public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
		public GridOptionsCustomization OptionsCustomization { get; } = new GridOptionsCustomization();
		public GridOptionsMenu OptionsMenu { get; } = new GridOptionsMenu();
		public GridOptionsFilter OptionsFilter { get; } = new GridOptionsFilter();
		public GridOptionsFind OptionsFind { get; } = new GridOptionsFind();
		public GridOptionsPrint OptionsPrint { get; } = new GridOptionsPrint();
		public GridOptionsDetail OptionsDetail { get; } = new GridOptionsDetail();
		public GridOptionsNavigation OptionsNavigation { get; } = new GridOptionsNavigation();
		public GridOptionsClipboard OptionsClipboard { get; } = new GridOptionsClipboard();
		public GridOptionsEditForm OptionsEditForm { get; } = new GridOptionsEditForm();
		public GridOptionsHint OptionsHint { get; } = new GridOptionsHint();
		public DrawFocusRectStyle FocusRectStyle { get; set; }
		public int FixedLineWidth { get; set; } = 2;
		public int DetailHeight { get; set; } = 350;
		public int RowHeight { get; set; } = -1;
		public int ColumnPanelRowHeight { get; set; } = -1;
		public int ViewCaptionHeight { get; set; } = -1;
		public int HorzScrollStep { get; set; }
		public int BestFitMaxRowCount { get; set; } = -1;
		public string GroupFormat { get; set; } = "{0}: [#image]{1} {2}";
		public ShowButtonModeEnum ShowButtonMode { get => OptionsView.ShowButtonMode; set => OptionsView.ShowButtonMode = value; }
		public GroupFooterShowMode GroupFooterShowMode { get => OptionsView.GroupFooterShowMode; set => OptionsView.GroupFooterShowMode = value; }

		public GridHitInfo CalcHitInfo(Point point) => GridControl?.CalcHitInfo(point) ?? new GridHitInfo();
		public GridHitInfo CalcHitInfo(int x, int y) => CalcHitInfo(new Point(x, y));
		/// <summary>
		/// ShowCustomization and ShowFindPanel open nothing in this stub, whereas DevExpress shows
		/// the Customization Form and the Find Panel.
		/// </summary>
		public void ShowCustomization() { }
		public void ShowFindPanel() { }
		public void CopyToClipboard() => GridControl?.CopyToClipboard();

		public event RowCellStyleEventHandler RowCellStyle;
		public event RowStyleEventHandler RowStyle;
		public event RowCellCustomDrawEventHandler CustomDrawCell;
		public event ColumnHeaderCustomDrawEventHandler CustomDrawColumnHeader;
		public event RowCellClickEventHandler RowCellClick;
		public event RowClickEventHandler RowClick;
		public event PopupMenuShowingEventHandler PopupMenuShowing;
		public event CustomRowCellEditEventHandler CustomRowCellEdit;
		public event ColumnEventHandler ColumnWidthChanged;
		public event EventHandler ColumnPositionChanged;
		public event GroupLevelStyleEventHandler GroupLevelStyle;
		public event ValidateRowEventHandler ValidateRow;

		internal void RaiseRowCellStyle(RowCellStyleEventArgs e) => RowCellStyle?.Invoke(this, e);
		internal void RaiseRowStyle(RowStyleEventArgs e) => RowStyle?.Invoke(this, e);
		internal bool HasCustomDrawCell => CustomDrawCell != null;
		internal bool HasCustomDrawColumnHeader => CustomDrawColumnHeader != null;
		internal bool HasCellStyle => RowCellStyle != null || RowStyle != null;
		internal void RaiseCustomDrawCell(RowCellCustomDrawEventArgs e) => CustomDrawCell?.Invoke(this, e);
		internal void RaiseCustomDrawColumnHeader(ColumnHeaderCustomDrawEventArgs e) => CustomDrawColumnHeader?.Invoke(this, e);
		internal void RaiseRowCellClick(RowCellClickEventArgs e) => RowCellClick?.Invoke(this, e);
		internal void RaiseRowClick(RowClickEventArgs e) => RowClick?.Invoke(this, e);
		internal void RaisePopupMenuShowing(PopupMenuShowingEventArgs e) => PopupMenuShowing?.Invoke(this, e);
		internal void RaiseColumnWidthChanged(Columns.GridColumn c) => ColumnWidthChanged?.Invoke(this, new ColumnEventArgs(c));
		internal void RaiseColumnPositionChanged() => ColumnPositionChanged?.Invoke(this, EventArgs.Empty);

		/// <summary>The repository item a cell uses (CustomRowCellEdit may choose another one).</summary>
		internal RepositoryItem GetCellEdit(int rowHandle, Columns.GridColumn column)
		{
			if (CustomRowCellEdit == null) return column.ColumnEdit;
			var e = new CustomRowCellEditEventArgs(rowHandle, column, column.ColumnEdit, GetRowCellValue(rowHandle, column));
			CustomRowCellEdit(this, e);
			return e.RepositoryItem;
		}
		internal bool RaiseValidateRow(int rowHandle)
		{
			if (ValidateRow == null) return true;
			var e = new ValidateRowEventArgs(rowHandle, GetRow(rowHandle));
			ValidateRow(this, e);
			return e.Valid;
		}
	}

	// ---- event arguments of the table view ----
	public class RowCellStyleEventArgs : EventArgs
	{
		public RowCellStyleEventArgs(int rowHandle, Columns.GridColumn column, AppearanceObject appearance, object cellValue) { RowHandle = rowHandle; Column = column; Appearance = appearance; CellValue = cellValue; }
		public int RowHandle { get; }
		public Columns.GridColumn Column { get; }
		public AppearanceObject Appearance { get; }
		public object CellValue { get; }
		/// <summary>
		/// Always Normal in this stub, here and in RowStyleEventArgs, whereas DevExpress reports
		/// whether the cell or row is selected or focused.
		/// </summary>
		public Utils.Drawing.ObjectState State => Utils.Drawing.ObjectState.Normal;
	}
	public delegate void RowCellStyleEventHandler(object sender, RowCellStyleEventArgs e);

	public class RowStyleEventArgs : EventArgs
	{
		public RowStyleEventArgs(int rowHandle, AppearanceObject appearance) { RowHandle = rowHandle; Appearance = appearance; }
		public int RowHandle { get; }
		public AppearanceObject Appearance { get; }
		public bool HighPriority { get; set; }
		public Utils.Drawing.ObjectState State => Utils.Drawing.ObjectState.Normal;
	}
	public delegate void RowStyleEventHandler(object sender, RowStyleEventArgs e);

	public class ColumnHeaderCustomDrawEventArgs : CustomDrawEventArgs
	{
		public ColumnHeaderCustomDrawEventArgs(Graphics graphics, Rectangle bounds, AppearanceObject appearance, Columns.GridColumn column) : base(graphics, bounds, appearance) { Column = column; }
		public Columns.GridColumn Column { get; }
		/// <summary>The grid draws its headers itself; the header painter draws nothing more.</summary>
		public DevExpress.Utils.Drawing.ObjectPainter Painter { get; } = new DevExpress.Utils.Drawing.ObjectPainter();
		public DevExpress.Utils.Drawing.ObjectInfoArgs Info { get; } = new DevExpress.Utils.Drawing.ObjectInfoArgs();
	}
	public delegate void ColumnHeaderCustomDrawEventHandler(object sender, ColumnHeaderCustomDrawEventArgs e);

	public class RowCellClickEventArgs : MouseEventArgs
	{
		public RowCellClickEventArgs(MouseEventArgs e, int rowHandle, Columns.GridColumn column, object cellValue)
			: base(e.Button, e.Clicks, e.X, e.Y, e.Delta) { RowHandle = rowHandle; Column = column; CellValue = cellValue; }
		public int RowHandle { get; }
		public Columns.GridColumn Column { get; }
		public object CellValue { get; }
		public bool Handled { get; set; }
	}
	public delegate void RowCellClickEventHandler(object sender, RowCellClickEventArgs e);

	public class RowClickEventArgs : MouseEventArgs
	{
		public RowClickEventArgs(MouseEventArgs e, int rowHandle) : base(e.Button, e.Clicks, e.X, e.Y, e.Delta) { RowHandle = rowHandle; }
		public int RowHandle { get; }
		public bool Handled { get; set; }
		/// <summary>
		/// Always null in this stub, whereas DevExpress gives the hit information for the clicked
		/// point.
		/// </summary>
		public HitInfo HitInfo => null;
	}
	public delegate void RowClickEventHandler(object sender, RowClickEventArgs e);
	public class HitInfo { }

	public class PopupMenuShowingEventArgs : EventArgs
	{
		public PopupMenuShowingEventArgs(GridViewMenu menu, GridMenuType menuType, GridHitInfo hitInfo, Point point) { Menu = menu; MenuType = menuType; HitInfo = hitInfo; Point = point; }
		public GridViewMenu Menu { get; set; }
		public GridMenuType MenuType { get; }
		public GridHitInfo HitInfo { get; }
		public Point Point { get; }
		public bool Allow { get; set; } = true;
	}
	public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);

	public class CustomRowCellEditEventArgs : EventArgs
	{
		public CustomRowCellEditEventArgs(int rowHandle, Columns.GridColumn column, RepositoryItem repositoryItem, object cellValue) { RowHandle = rowHandle; Column = column; RepositoryItem = repositoryItem; CellValue = cellValue; }
		public object CellValue { get; }
		public int RowHandle { get; }
		public Columns.GridColumn Column { get; }
		public RepositoryItem RepositoryItem { get; set; }
	}
	public delegate void CustomRowCellEditEventHandler(object sender, CustomRowCellEditEventArgs e);

	public class GroupLevelStyleEventArgs : EventArgs
	{
		public int Level { get; set; }
		public AppearanceObject LevelAppearance { get; } = new AppearanceObject();
	}
	public delegate void GroupLevelStyleEventHandler(object sender, GroupLevelStyleEventArgs e);

	public class ValidateRowEventArgs : EventArgs
	{
		public ValidateRowEventArgs(int rowHandle, object row) { RowHandle = rowHandle; Row = row; }
		public int RowHandle { get; }
		public object Row { get; }
		public bool Valid { get; set; } = true;
		public string ErrorText { get; set; }
	}
	public delegate void ValidateRowEventHandler(object sender, ValidateRowEventArgs e);



}

namespace DevExpress.XtraGrid.Menu
{
	using DevExpress.Data;
	using DevExpress.Utils.Menu;
	using DevExpress.XtraGrid.Views.Grid;
	using DevExpress.XtraGrid.Views.Grid.ViewInfo;

	/// <summary>Context menu of a view (column header menu, row menu).</summary>
	public class GridViewMenu : DXPopupMenu
	{
		public GridViewMenu(GridView view) { View = view; }
		public GridView View { get; }
		public virtual GridMenuType MenuType => GridMenuType.User;
		public void Init(GridHitInfo hitInfo) { }
	}

	/// <summary>The menu of a column header: sorting, hiding and sizing the column.</summary>
	public class GridViewColumnMenu : GridViewMenu
	{
		public GridViewColumnMenu(GridView view, Columns.GridColumn column) : base(view)
		{
			Column = column;
			var loc = Localization.GridLocalizer.Active;
			Items.Add(new DXMenuItem(loc.GetLocalizedString(Localization.GridStringId.MenuColumnSortAscending), (s, e) => Sort(ColumnSortOrder.Ascending)));
			Items.Add(new DXMenuItem(loc.GetLocalizedString(Localization.GridStringId.MenuColumnSortDescending), (s, e) => Sort(ColumnSortOrder.Descending)));
			Items.Add(new DXMenuItem(loc.GetLocalizedString(Localization.GridStringId.MenuColumnClearSorting), (s, e) => view.ClearSorting()));
			Items.Add(new DXMenuItem(loc.GetLocalizedString(Localization.GridStringId.MenuColumnRemoveColumn), (s, e) => { if (column != null) column.Visible = false; }) { BeginGroup = true });
			Items.Add(new DXMenuItem(loc.GetLocalizedString(Localization.GridStringId.MenuColumnColumnCustomization), (s, e) => view.ShowCustomization()));
			Items.Add(new DXMenuItem(loc.GetLocalizedString(Localization.GridStringId.MenuColumnBestFit), (s, e) => view.BestFitColumns()) { BeginGroup = true });
			Items.Add(new DXMenuItem(loc.GetLocalizedString(Localization.GridStringId.MenuColumnBestFitAllColumns), (s, e) => view.BestFitColumns()));
		}
		public Columns.GridColumn Column { get; }
		public override GridMenuType MenuType => GridMenuType.Column;
		void Sort(ColumnSortOrder order)
		{
			if (Column == null) return;
			View.BeginSort();
			View.SortInfo.Clear();
			Column.SortOrder = order;
			View.EndSort();
		}
	}
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
	using DevExpress.XtraGrid.Columns;

	public enum GridHitTest { None, Column, ColumnEdge, ColumnPanel, RowCell, RowIndicator, Row, EmptyRow, Footer, GroupPanel, VScrollBar, HScrollBar, FilterPanel }

	/// <summary>What is under a point of the grid.</summary>
	public class GridHitInfo
	{
		public GridHitTest HitTest { get; internal set; }
		public int RowHandle { get; internal set; } = GridControl.InvalidRowHandle;
		public GridColumn Column { get; internal set; }
		public Point HitPoint { get; internal set; }
		public bool InRow => HitTest == GridHitTest.RowCell || HitTest == GridHitTest.Row || HitTest == GridHitTest.RowIndicator;
		public bool InColumn => HitTest == GridHitTest.Column;
		public bool InColumnPanel => HitTest == GridHitTest.Column || HitTest == GridHitTest.ColumnPanel;
		public bool IsValid => HitTest != GridHitTest.None;
		public Views.Base.BaseView View { get; internal set; }
	}

}
