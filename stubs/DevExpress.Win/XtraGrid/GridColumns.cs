// Stand-in for DevExpress WinForms (not the vendor's code): grid columns, their options and sort information.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid
{
	public enum ColumnSortMode { Default, Value, DisplayText, Custom }
	public enum ColumnGroupInterval { Default, Value, Date, DateMonth, DateYear, DateRange, DisplayText, Alphabetical }
	public enum ColumnFilterMode { Value, DisplayText }
}

namespace DevExpress.XtraGrid.Columns
{
	public enum FixedStyle { None, Left, Right }
	public enum AutoFilterCondition { Default, Like, Equals, Contains, BeginsWith, EndsWith, DoesNotContain, DoesNotEqual, Greater, GreaterOrEqual, Less, LessOrEqual }

	public class OptionsColumn
	{
		public bool AllowEdit { get; set; } = true;
		public bool ReadOnly { get; set; }
		public bool AllowFocus { get; set; } = true;
		public DefaultBoolean AllowSort { get; set; }
		public DefaultBoolean AllowGroup { get; set; }
		public bool AllowMove { get; set; } = true;
		public bool AllowSize { get; set; } = true;
		public bool AllowShowHide { get; set; } = true;
		public bool AllowMoveToCustomizationForm { get; set; } = true;
		public bool ShowInCustomizationForm { get; set; } = true;
		public bool ShowCaption { get; set; } = true;
		public bool FixedWidth { get; set; }
		public bool Printable { get; set; } = true;
		public bool TabStop { get; set; } = true;
		public bool AllowIncrementalSearch { get; set; } = true;
	}

	public class OptionsColumnFilter
	{
		public AutoFilterCondition AutoFilterCondition { get; set; }
		public bool AllowAutoFilter { get; set; } = true;
		public bool AllowFilter { get; set; } = true;
		public bool ShowEmptyDateFilter { get; set; } = true;
	}

	/// <summary>A column of a grid view: which field it shows, how and where.</summary>
	public class GridColumn : Component
	{
		string fieldName = "", caption;
		bool visible;
		int visibleIndex = -1, width = 75;
		RepositoryItem columnEdit;
		ColumnSortOrder sortOrder;

		public GridColumn()
		{
			DisplayFormat.FormatString = "";
		}

		public ColumnView View { get; internal set; }
		public string Name { get; set; } = "";
		public string FieldName { get => fieldName; set { fieldName = value ?? ""; Changed(); } }
		public string Caption { get => caption ?? FieldName; set { caption = value; Changed(); } }
		public string ToolTip { get; set; }
		public object Tag { get; set; }
		public bool Visible
		{
			get => visible;
			set
			{
				if (visible == value) return;
				visible = value;
				if (value && visibleIndex < 0) visibleIndex = View?.Columns.Count(c => c.visible && c != this && c.visibleIndex >= 0) ?? 0;
				if (!value) visibleIndex = -1;
				Changed();
			}
		}
		public int VisibleIndex
		{
			get => visibleIndex;
			set { visibleIndex = value; visible = value >= 0; Changed(); }
		}
		public int AbsoluteIndex => View?.Columns.IndexOf(this) ?? -1;
		public int Width { get => width; set { width = value; Changed(); } }
		public int MinWidth { get; set; } = 20;
		public RepositoryItem ColumnEdit { get => columnEdit; set { columnEdit = value; Changed(); } }
		public FormatInfo DisplayFormat { get; } = new FormatInfo();
		public FormatInfo GroupFormat { get; } = new FormatInfo();
		public UnboundColumnType UnboundType { get; set; }
		public Type UnboundDataType { get; set; }
		public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
		public OptionsColumnFilter OptionsFilter { get; } = new OptionsColumnFilter();
		public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
		public AppearanceObject AppearanceHeader { get; } = new AppearanceObject();
		public ColumnSortOrder SortOrder
		{
			get => sortOrder;
			set
			{
				sortOrder = value;
				if (value == ColumnSortOrder.None) SortIndex = -1;
				else if (SortIndex < 0) SortIndex = View?.Columns.Count(c => c.SortIndex >= 0) ?? 0;
				View?.OnSortChanged();
			}
		}
		public int SortIndex { get; set; } = -1;
		public ColumnSortMode SortMode { get; set; }
		public int GroupIndex { get; set; } = -1;
		public ColumnGroupInterval GroupInterval { get; set; }
		public ColumnFilterMode FilterMode { get; set; }
		public FixedStyle Fixed { get; set; }
		public ShowButtonModeEnum ShowButtonMode { get; set; }
		public Views.Grid.GridColumnSummaryItemCollection Summary { get; } = new Views.Grid.GridColumnSummaryItemCollection();
		public int ImageIndex { get; set; } = -1;
		public GridColumnImageOptions ImageOptions { get; } = new GridColumnImageOptions();
		public bool IsUnbound => UnboundType != UnboundColumnType.Bound;

		/// <summary>The type of the values in the column (from the data source, or the unbound type).</summary>
		public Type ColumnType
		{
			get
			{
				switch (UnboundType)
				{
					case UnboundColumnType.Integer: return typeof(int);
					case UnboundColumnType.Decimal: return typeof(decimal);
					case UnboundColumnType.DateTime: return typeof(DateTime);
					case UnboundColumnType.String: return typeof(string);
					case UnboundColumnType.Boolean: return typeof(bool);
					case UnboundColumnType.Object: return typeof(object);
				}
				return View?.GetFieldType(FieldName) ?? typeof(object);
			}
		}

		public void BestFit() => View?.BestFitColumn(this);
		/// <summary>Groups the rows by this column (kept; rows are shown ungrouped).</summary>
		public void Group() => GroupIndex = View?.Columns.Count(c => c.GroupIndex >= 0 && c != this) ?? 0;
		public override string ToString() => Caption;

		void Changed() => View?.OnColumnChanged();
	}

	public class GridColumnImageOptions
	{
		public System.Drawing.Image Image { get; set; }
		public int ImageIndex { get; set; } = -1;
		public Utils.Svg.SvgImage SvgImage { get; set; }
	}

	/// <summary>The columns of a view; adding or removing one tells the view.</summary>
	public class GridColumnCollection : IList<GridColumn>, IList
	{
		protected readonly List<GridColumn> list = new List<GridColumn>();
		readonly ColumnView view;
		public GridColumnCollection(ColumnView view) { this.view = view; }

		public int Count => list.Count;
		public GridColumn this[int index] { get => list[index]; set => throw new NotSupportedException(); }
		public GridColumn this[string fieldName] => ColumnByFieldName(fieldName);
		public GridColumn ColumnByFieldName(string fieldName) => list.FirstOrDefault(c => c.FieldName == fieldName);
		public GridColumn ColumnByName(string name) => list.FirstOrDefault(c => c.Name == name);

		public void Add(GridColumn column) { Insert(list.Count, column); }
		public GridColumn AddField(string fieldName) { var c = CreateColumn(); c.FieldName = fieldName; c.Name = "col" + fieldName; Add(c); return c; }
		protected virtual GridColumn CreateColumn() => new GridColumn();
		public GridColumn AddVisible(string fieldName) => AddVisible(fieldName, fieldName);
		public GridColumn AddVisible(string fieldName, string caption)
		{
			var c = AddField(fieldName);
			c.Caption = caption;
			c.Visible = true;
			return c;
		}
		public void AddRange(GridColumn[] columns)
		{
			view.BeginUpdate();
			try { foreach (var c in columns) Add(c); }
			finally { view.EndUpdate(); }
		}
		public void Insert(int index, GridColumn column)
		{
			if (column == null || list.Contains(column)) return;
			column.View?.Columns.Remove(column);
			list.Insert(index, column);
			column.View = view;
			view.OnColumnChanged();
		}
		public bool Remove(GridColumn column)
		{
			if (!list.Remove(column)) return false;
			column.View = null;
			view.OnColumnChanged();
			return true;
		}
		public void RemoveAt(int index) => Remove(list[index]);
		public void Clear()
		{
			foreach (var c in list) c.View = null;
			list.Clear();
			view.OnColumnChanged();
		}
		public int IndexOf(GridColumn column) => list.IndexOf(column);
		public bool Contains(GridColumn column) => list.Contains(column);
		public void CopyTo(GridColumn[] array, int index) => list.CopyTo(array, index);
		public void ForEach(Action<GridColumn> action) { foreach (var c in list.ToArray()) action(c); }
		public IEnumerator<GridColumn> GetEnumerator() => list.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => list.GetEnumerator();
		bool ICollection<GridColumn>.IsReadOnly => false;
		bool IList.IsReadOnly => false;
		bool IList.IsFixedSize => false;
		object ICollection.SyncRoot => list;
		bool ICollection.IsSynchronized => false;
		object IList.this[int index] { get => list[index]; set => throw new NotSupportedException(); }
		int IList.Add(object value) { Add((GridColumn)value); return Count - 1; }
		bool IList.Contains(object value) => list.Contains(value as GridColumn);
		int IList.IndexOf(object value) => list.IndexOf(value as GridColumn);
		void IList.Insert(int index, object value) => Insert(index, (GridColumn)value);
		void IList.Remove(object value) => Remove(value as GridColumn);
		void ICollection.CopyTo(Array array, int index) => ((ICollection)list).CopyTo(array, index);
	}

	public class GridColumnSortInfo
	{
		public GridColumnSortInfo(GridColumn column, ColumnSortOrder sortOrder) { Column = column; SortOrder = sortOrder; }
		public GridColumn Column { get; }
		public ColumnSortOrder SortOrder { get; }
	}

	/// <summary>The sort order of a view; changing it sorts the columns.</summary>
	public class GridColumnSortInfoCollection : IEnumerable<GridColumnSortInfo>
	{
		readonly ColumnView view;
		internal GridColumnSortInfoCollection(ColumnView view) { this.view = view; }
		IEnumerable<GridColumnSortInfo> Items => view.Columns.Where(c => c.SortOrder != ColumnSortOrder.None).OrderBy(c => c.SortIndex).Select(c => new GridColumnSortInfo(c, c.SortOrder));
		public int Count => Items.Count();
		public GridColumnSortInfo this[int index] => Items.ElementAt(index);
		public void Add(GridColumnSortInfo info) => AddRange(new[] { info });
		public void AddRange(GridColumnSortInfo[] infos)
		{
			int n = Count;
			foreach (var i in infos)
			{
				if (i.Column == null) continue;
				i.Column.SortIndex = n++;
				i.Column.SortOrder = i.SortOrder;
			}
		}
		public void Clear() { foreach (var c in view.Columns) c.SortOrder = ColumnSortOrder.None; }
		public IEnumerator<GridColumnSortInfo> GetEnumerator() => Items.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
