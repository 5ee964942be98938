// Stand-in for DevExpress WinForms (not the vendor's code): vertical grid (one row per field, one column per data record), shown by a DataGridView.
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
using DevExpress.XtraVerticalGrid.Events;
using DevExpress.XtraVerticalGrid.Rows;

namespace DevExpress.XtraVerticalGrid.Rows
{
	public enum FixedStyle { None, Top, Bottom }

	public class RowProperties
	{
		public string Caption { get; set; }
		public string FieldName { get; set; }
		public RepositoryItem RowEdit { get; set; }
		public FormatInfo Format => DisplayFormat;
		public FormatInfo DisplayFormat { get; } = new FormatInfo();
		public bool ReadOnly { get; set; }
		public Data.ColumnSortOrder SortOrder { get; set; }
		public Type RowType { get; set; }
	}

	public class BaseRow
	{
		public RowProperties Properties { get; } = new RowProperties();
		public string Name { get; set; }
		public object Tag { get; set; }
		public bool Visible { get; set; } = true;
		public FixedStyle Fixed { get; set; }
		public int Height { get; set; } = -1;
		public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
	}

	public class EditorRow : BaseRow
	{
		public EditorRow() { }
		public EditorRow(string fieldName) { Properties.FieldName = fieldName; Properties.Caption = fieldName; }
	}

	public class VGridRows : List<BaseRow>
	{
		readonly VGridControl owner;
		internal VGridRows(VGridControl owner) { this.owner = owner; }
		public new void Add(BaseRow row) { base.Add(row); owner.Rebuild(); }
		public void AddRange(BaseRow[] rows) { base.AddRange(rows); owner.Rebuild(); }
		public new void Clear() { base.Clear(); owner.Rebuild(); }
	}
}

namespace DevExpress.XtraVerticalGrid.Events
{
	public class GetCustomRowCellStyleEventArgs : EventArgs
	{
		public GetCustomRowCellStyleEventArgs(BaseRow row, int recordIndex, AppearanceObject appearance) { Row = row; RecordIndex = recordIndex; Appearance = appearance; }
		public BaseRow Row { get; }
		public int RecordIndex { get; }
		public AppearanceObject Appearance { get; }
	}
	public delegate void GetCustomRowCellStyleEventHandler(object sender, GetCustomRowCellStyleEventArgs e);

	public class CustomDrawRowValueCellEventArgs : EventArgs
	{
		readonly DataGridViewCellPaintingEventArgs paint;
		internal CustomDrawRowValueCellEventArgs(DataGridViewCellPaintingEventArgs paint, BaseRow row, int recordIndex)
		{ this.paint = paint; Row = row; RecordIndex = recordIndex; Cache = new Utils.Drawing.GraphicsCache(paint.Graphics); }
		public BaseRow Row { get; }
		public int RecordIndex { get; }
		public Utils.Drawing.GraphicsCache Cache { get; }
		public Rectangle Bounds => paint.CellBounds;
		public bool Handled { get; set; }
		public void DefaultDraw() => paint.Paint(paint.ClipBounds, DataGridViewPaintParts.All);
	}
	public delegate void CustomDrawRowValueCellEventHandler(object sender, CustomDrawRowValueCellEventArgs e);
}

namespace DevExpress.XtraVerticalGrid
{
	public enum HitInfoTypeEnum { None, HeaderCell, ValueCell, Empty }

	public class VGridHitInfo
	{
		public HitInfoTypeEnum HitInfoType { get; internal set; }
		public BaseRow Row { get; internal set; }
		public int RecordIndex { get; internal set; } = -1;
	}

	/// <summary>
	/// Editable defaults to true but nothing in this stub reads it, and the grid is always
	/// read-only, whereas in DevExpress an editable vertical grid lets users edit cell values in
	/// place.
	/// </summary>
	public class VGridOptionsBehavior { public bool Editable { get; set; } = true; }
	public class VGridOptionsMenu
	{
		public bool EnableContextMenu { get; set; } = true;
		public bool EnableRecordHeaderMenu { get; set; } = true;
	}

	/// <summary>Shows each field as a row and each record of the data source as a column.</summary>
	public class VGridControl : DataGridView, ISupportInitialize, XtraPrinting.IPrintable
	{
		object dataSource;
		IList records;
		ToolTipController toolTipController;

		public VGridControl()
		{
			Rows = new VGridRows(this);
			AllowUserToAddRows = false;
			AllowUserToDeleteRows = false;
			RowHeadersWidth = 160;
			ColumnHeadersVisible = false;
			ReadOnly = true;
			BackgroundColor = SystemColors.Window;
		}

		public new VGridRows Rows { get; }
		public VGridOptionsBehavior OptionsBehavior { get; } = new VGridOptionsBehavior();
		public VGridOptionsMenu OptionsMenu { get; } = new VGridOptionsMenu();
		public IDXMenuManager MenuManager { get; set; }
		public ToolTipController ToolTipController { get => toolTipController; set { toolTipController = value; value?.AddClientControl(this); } }
		public event GetCustomRowCellStyleEventHandler RecordCellStyle;
		public event CustomDrawRowValueCellEventHandler CustomDrawRowValueCell;

		public new object DataSource
		{
			get => dataSource;
			set
			{
				if (dataSource is IBindingList old) old.ListChanged -= OnListChanged;
				dataSource = value;
				records = value == null ? null : XtraGrid.GridControl.ResolveList(value, null);
				if (records is IBindingList bl) bl.ListChanged += OnListChanged;
				Rebuild();
			}
		}
		void OnListChanged(object sender, ListChangedEventArgs e) => Rebuild();

		public int RecordCount => records?.Count ?? 0;
		public int FocusedRecord
		{
			get => CurrentCell?.ColumnIndex ?? -1;
			set { if (value >= 0 && value < ColumnCount && RowCount > 0) CurrentCell = base.Rows[0].Cells[value]; }
		}
		/// <summary>
		/// Returns the index unchanged in this stub; DevExpress maps a visible record index to its
		/// data source index, and the two can differ once records are sorted or filtered.
		/// </summary>
		public int GetDataSourceRecordIndex(int recordIndex) => recordIndex;
		public object GetCellValue(BaseRow row, int recordIndex)
		{
			if (row == null || records == null || recordIndex < 0 || recordIndex >= records.Count) return null;
			var item = records[recordIndex];
			var pd = TypeDescriptor.GetProperties(item).Find(row.Properties.FieldName ?? "", true);
			return pd?.GetValue(item);
		}
		public void BestFit() => AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells);

		public VGridHitInfo CalcHitInfo(Point point)
		{
			var ht = HitTest(point.X, point.Y);
			var info = new VGridHitInfo();
			if (ht.RowIndex >= 0 && ht.RowIndex < base.Rows.Count) info.Row = base.Rows[ht.RowIndex].Tag as BaseRow;
			if (ht.Type == DataGridViewHitTestType.RowHeader) info.HitInfoType = HitInfoTypeEnum.HeaderCell;
			else if (ht.Type == DataGridViewHitTestType.Cell) { info.HitInfoType = HitInfoTypeEnum.ValueCell; info.RecordIndex = ht.ColumnIndex; }
			return info;
		}

		/// <summary>Shows the rows (fields) against the records.</summary>
		internal void Rebuild()
		{
			base.Rows.Clear();
			Columns.Clear();
			int count = RecordCount;
			for (int i = 0; i < count; i++) Columns.Add("r" + i, "");
			if (count == 0) Columns.Add("empty", "");
			foreach (var row in Rows.Where(r => r.Visible).OrderBy(r => r.Fixed == FixedStyle.Top ? 0 : r.Fixed == FixedStyle.Bottom ? 2 : 1))
			{
				int index = base.Rows.Add();
				var gr = base.Rows[index];
				gr.Tag = row;
				gr.HeaderCell.Value = row.Properties.Caption ?? row.Properties.FieldName;
				for (int i = 0; i < count; i++)
				{
					var value = GetCellValue(row, i);
					gr.Cells[i].Value = row.Properties.RowEdit != null ? row.Properties.RowEdit.GetDisplayText(value) : row.Properties.Format.GetDisplayText(value);
				}
			}
		}

		protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
		{
			base.OnCellFormatting(e);
			if (RecordCellStyle == null || e.RowIndex < 0 || !(base.Rows[e.RowIndex].Tag is BaseRow row)) return;
			var a = new AppearanceObject();
			RecordCellStyle(this, new GetCustomRowCellStyleEventArgs(row, e.ColumnIndex, a));
			if (a.Options.UseBackColor) e.CellStyle.BackColor = a.BackColor;
			if (a.Options.UseForeColor) e.CellStyle.ForeColor = a.ForeColor;
			if (a.Options.UseFont && a.Font != null) e.CellStyle.Font = a.Font;
		}

		protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
		{
			base.OnCellPainting(e);
			if (CustomDrawRowValueCell == null || e.RowIndex < 0 || e.ColumnIndex < 0 || !(base.Rows[e.RowIndex].Tag is BaseRow row)) return;
			var args = new CustomDrawRowValueCellEventArgs(e, row, e.ColumnIndex);
			CustomDrawRowValueCell(this, args);
			if (args.Handled) e.Handled = true;
		}

		void ISupportInitialize.BeginInit() { }
		void ISupportInitialize.EndInit() => Rebuild();
	}
}
