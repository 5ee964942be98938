// Stand-in for DevExpress WinForms (not the vendor's code): banded grid view (bands kept, columns shown as a table), layout control (items place their controls), table panel, image resource cache.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid.Views.BandedGrid
{
	public class BandedGridColumn : GridColumn
	{
		public GridBand OwnerBand { get; set; }
		public int RowIndex { get; set; }
	}

	public class GridBandColumnCollection : List<BandedGridColumn>
	{
		readonly GridBand band;
		internal GridBandColumnCollection(GridBand band) { this.band = band; }
		public new void Add(BandedGridColumn column)
		{
			base.Add(column);
			column.OwnerBand = band;
			band.View?.Columns.Add(column);
		}
		public void AddRange(BandedGridColumn[] columns) { foreach (var c in columns) Add(c); }
	}

	/// <summary>A header over a group of columns.</summary>
	public class GridBand
	{
		public GridBand() { Columns = new GridBandColumnCollection(this); }
		public string Caption { get; set; }
		public string Name { get; set; }
		public bool Visible { get; set; } = true;
		public int VisibleIndex { get; set; }
		public int Width { get; set; }
		public object Tag { get; set; }
		public FixedStyle Fixed { get; set; }
		public AppearanceObject AppearanceHeader { get; } = new AppearanceObject();
		public GridBandColumnCollection Columns { get; }
		/// <summary>
		/// Child bands get a collection with no view, so their columns never join the view's
		/// columns and never show, whereas DevExpress shows the columns of nested bands under their
		/// parent band.
		/// </summary>
		public GridBandCollection Children { get; } = new GridBandCollection(null);
		internal BandedGridView View { get; set; }
	}

	public class GridBandCollection : List<GridBand>
	{
		readonly BandedGridView view;
		internal GridBandCollection(BandedGridView view) { this.view = view; }
		public new void Add(GridBand band)
		{
			base.Add(band);
			band.View = view;
			if (view != null) foreach (var c in band.Columns) view.Columns.Add(c);
		}
		public void AddRange(GridBand[] bands) { foreach (var b in bands) Add(b); }
		public GridBand AddBand(string caption) { var b = new GridBand { Caption = caption }; Add(b); return b; }
	}

	/// <summary>The columns of a banded view (new columns are banded ones).</summary>
	public class BandedGridColumnCollection : GridColumnCollection
	{
		public BandedGridColumnCollection(Views.Base.ColumnView view) : base(view) { }
		protected override GridColumn CreateColumn() => new BandedGridColumn();
		public new BandedGridColumn this[int index] => (BandedGridColumn)base[index];
		public new BandedGridColumn AddVisible(string fieldName) => (BandedGridColumn)base.AddVisible(fieldName);
		public new BandedGridColumn AddVisible(string fieldName, string caption) => (BandedGridColumn)base.AddVisible(fieldName, caption);
		public new IEnumerator<BandedGridColumn> GetEnumerator() => list.OfType<BandedGridColumn>().GetEnumerator();
	}

	/// <summary>A table view with bands over its columns; the bands are kept, the columns show as in a table view.</summary>
	public class BandedGridView : GridView
	{
		public BandedGridView() { Bands = new GridBandCollection(this); }
		public BandedGridView(GridControl grid) : this() { GridControl = grid; }
		public GridBandCollection Bands { get; }
		protected override GridColumnCollection CreateColumnCollection() => new BandedGridColumnCollection(this);
		public new BandedGridColumnCollection Columns => (BandedGridColumnCollection)base.Columns;
	}

}

namespace DevExpress.XtraLayout.Utils
{
	public enum LayoutVisibility { Always, Never, OnlyInCustomization, OnlyInRuntime }
}

namespace DevExpress.XtraLayout
{
	public class OptionsItemText { public int TextToControlDistance { get; set; } }

	public class BaseLayoutItem : ISupportInitialize
	{
		/// <summary>The item's settings take effect as they are set; nothing waits for EndInit.</summary>
		public void BeginInit() { }
		public void EndInit() { }
		public string Name { get; set; }
		public string Text { get; set; }
		public string CustomizationFormText { get; set; }
		public Point Location { get; set; }
		public Size Size { get; set; }
		public bool TextVisible { get; set; } = true;
		public Size TextSize { get; set; }
		public Locations TextLocation { get; set; }
		public Utils.LayoutVisibility Visibility { get; set; }
	}

	/// <summary>An item that places one control with its caption.</summary>
	public class LayoutControlItem : BaseLayoutItem
	{
		public Control Control { get; set; }
	}

	public class LayoutControlGroup : BaseLayoutItem
	{
		public List<BaseLayoutItem> Items { get; } = new List<BaseLayoutItem>();
		public bool GroupBordersVisible { get; set; } = true;
		public DefaultBoolean EnableIndentsWithoutBorders { get; set; }
		public OptionsItemText OptionsItemText { get; } = new OptionsItemText();
		public void AddRange(BaseLayoutItem[] items) => Items.AddRange(items);
	}

	/// <summary>Places the controls of its items at the items' bounds (caption room at the left unless the text is hidden).</summary>
	public class LayoutControl : Panel, ISupportInitialize, XtraPrinting.IPrintable
	{
		public LayoutControlGroup Root { get; set; } = new LayoutControlGroup();
		public LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new LookAndFeel.UserLookAndFeel();
		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			if (Root == null) return;
			// Only items directly in Root are placed, each at its own Location and Size; items
			// inside nested groups get no bounds here, whereas the DevExpress layout control
			// arranges the items of every group.
			foreach (var item in Root.Items.OfType<LayoutControlItem>())
			{
				if (item.Control == null) continue;
				int text = item.TextVisible ? item.TextSize.Width : 0;
				item.Control.Bounds = new Rectangle(item.Location.X + text, item.Location.Y, Math.Max(1, item.Size.Width - text), Math.Max(1, item.Size.Height));
			}
		}
		public void BeginInit() { }
		public void EndInit() => PerformLayout();
	}
}

namespace DevExpress.Utils.Layout
{
	public enum TablePanelEntityStyle { Absolute, Relative, AutoSize }

	public class TablePanelRow
	{
		public TablePanelRow(TablePanelEntityStyle style, float height) { Style = style; Height = height; }
		public bool Visible { get; set; } = true;
		public TablePanelEntityStyle Style { get; set; }
		public float Height { get; set; }
	}

	public class TablePanelColumn
	{
		public TablePanelColumn(TablePanelEntityStyle style, float width) { Style = style; Width = width; }
		public TablePanelEntityStyle Style { get; set; }
		public float Width { get; set; }
	}

	/// <summary>A grid of rows and columns, shown by a TableLayoutPanel.</summary>
	public class TablePanel : TableLayoutPanel, ISupportInitialize
	{
		public TablePanelRowCollection Rows => rows ??= new TablePanelRowCollection(this);
		public TablePanelColumnCollection Columns => columns ??= new TablePanelColumnCollection(this);
		TablePanelRowCollection rows;
		TablePanelColumnCollection columns;
		internal static SizeType ToSizeType(TablePanelEntityStyle s) => s == TablePanelEntityStyle.Absolute ? SizeType.Absolute : s == TablePanelEntityStyle.Relative ? SizeType.Percent : SizeType.AutoSize;
		public void BeginInit() { }
		public void EndInit() { }
	}

	public class TablePanelRowCollection : List<TablePanelRow>
	{
		readonly TablePanel panel;
		internal TablePanelRowCollection(TablePanel panel) { this.panel = panel; }
		public void AddRange(TablePanelRow[] items)
		{
			foreach (var r in items) { Add(r); panel.RowStyles.Add(new RowStyle(TablePanel.ToSizeType(r.Style), r.Height)); }
			panel.RowCount = Count;
		}
	}

	public class TablePanelColumnCollection : List<TablePanelColumn>
	{
		readonly TablePanel panel;
		internal TablePanelColumnCollection(TablePanel panel) { this.panel = panel; }
		public void AddRange(TablePanelColumn[] items)
		{
			foreach (var c in items) { Add(c); panel.ColumnStyles.Add(new ColumnStyle(TablePanel.ToSizeType(c.Style), c.Width)); }
			panel.ColumnCount = Count;
		}
	}
}

namespace DevExpress.Images
{
	/// <summary>Named images of the suite's gallery; the gallery itself is not part of the stand-in.</summary>
	public class ImageResourceCache
	{
		public static ImageResourceCache Default { get; } = new ImageResourceCache();
		/// <summary>
		/// Every name gives null here, while the DevExpress cache returns the gallery image stored
		/// under a known name.
		/// </summary>
		public Image GetImage(string name) => null;
	}
}
