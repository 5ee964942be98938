/*
 * Hosts value elements as hidden children and shows their values in a grid: a time column plus one
 * string column per child. Adding or removing a child rebuilds the columns in ReloadColumns, which
 * then refills the rows. A new live value on any child refills the rows from all children, unless
 * archive mode is on. Rows are merged by timestamp, so values of different children with the same
 * time share one row. They are listed newest first and capped at BufVal. FArch remembers whether
 * live or archive values were loaded last, so a column rebuild reloads the same source.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Grid;
using ObvaTo.Data.SymbolSchema;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Table of values: one column per value element placed in it (in ColumnTbl order), one row per
	/// time a value came; its value elements stay hidden.
	/// </summary>
	public class SchemaItemTbl : SchemaItemLabel, ISchemaItemWithValue, ISchemaItemWithAutoSizeCheck
	{
		/// <summary>
		/// Name of the first column of every Table; LoadRows keys and merges rows on it.
		/// </summary>
		private const string TimeColumn = "Time";

		private long FDpzTime = 600;
		private int FBufVal = 1000;
		private bool FAutoSizeCheck = true;
		private bool FAutoWidthColumnCheck = true;
		private int FColumnHeadersHeight = 20;
		private int FRowHeadersHeight = 15;
		/// <summary>
		/// Set by Tbl_LoadRealData and Tbl_LoadRealArchData. ReloadColumns reloads from the source
		/// it names, and while it is true, new live values do not replace the archive view.
		/// </summary>
		private bool FArch;

		internal VspGridControl gridControlView;
		internal GridView gridViewTbl;
		/// <summary>
		/// ReloadColumns replaces this with a new instance, so any earlier reference keeps pointing
		/// at the old table.
		/// </summary>
		internal DataTable Table = new DataTable();

		/// <summary>
		/// The table shows new values as they come.
		/// </summary>
		internal bool EnUpdate = true;

		/// <summary>
		/// The table is shown in a value viewer window (ItemViewerTbl).
		/// </summary>
		public bool startItemViewer;

		/// <summary>
		/// Period of the archived values the table shows.
		/// </summary>
		public DateTime StartTime = DateTime.Now;
		public DateTime EndTime = DateTime.Now;

		public SchemaItemTbl()
		{
			gridControlView = new VspGridControl { Name = "gridControlView", Location = new Point(0, 0) };
			gridViewTbl = new GridView(gridControlView) { Name = "gridViewTbl" };
			gridControlView.MainView = gridViewTbl;
			gridViewTbl.OptionsBehavior.Editable = false;
			gridViewTbl.OptionsView.ShowGroupPanel = false;
			gridViewTbl.OptionsView.ShowIndicator = false;
			gridViewTbl.OptionsView.ColumnAutoWidth = false;
			gridViewTbl.OptionsView.ShowViewCaption = true;
			gridViewTbl.ColumnPanelRowHeight = FColumnHeadersHeight;
			// The grid fills the element, so its mouse events are passed on to the element's own
			// handlers; otherwise clicks on the table would never reach them.
			gridControlView.MouseDown += (s, e) => OnMouseDown(e);
			gridControlView.MouseMove += (s, e) => OnMouseMove(e);
			gridControlView.MouseUp += (s, e) => OnMouseUp(e);
			gridControlView.MouseClick += (s, e) => OnMouseClick(e);
			gridControlView.DoubleClick += (s, e) => OnDoubleClick(e);
			Controls.Add(gridControlView);
			Table.Columns.Add(TimeColumn, typeof(DateTime)).Caption = "Время";
			gridControlView.DataSource = Table;
			// The text box stays hidden; GetText shows the element's text as the grid's view
			// caption instead.
			ElemTextBox.Visible = false;
			ItemType = SchemaItemType.ParamTbl;
			Size = new Size(400, 200);
			ControlAdded += SchemaTbl_ControlAdded;
			ControlRemoved += SchemaTbl_ControlRemoved;
		}

		#region Properties

		public long DpzTime
		{
			get { return FDpzTime; }
			set { if (FDpzTime != value) { FDpzTime = value; OnChanged(); } }
		}

		/// <summary>
		/// Most values each column keeps (and rows the table shows).
		/// </summary>
		public int BufVal
		{
			get { return FBufVal; }
			set
			{
				if (FBufVal != value)
				{
					FBufVal = value;
					// Each child gets the same limit, so children keep as many values as the table
					// can show as rows.
					foreach (var item in ValueItems())
						item.BufVal = value;
					OnChanged();
				}
			}
		}

		/// <summary>
		/// The table fills the viewer when it is the only element of the scheme.
		/// </summary>
		public bool AutoSizeCheck
		{
			get { return FAutoSizeCheck; }
			set { if (FAutoSizeCheck != value) { FAutoSizeCheck = value; OnChanged(); } }
		}

		/// <summary>
		/// Column widths follow their contents.
		/// </summary>
		public bool AutoWidthColumnCheck
		{
			get { return FAutoWidthColumnCheck; }
			set
			{
				if (FAutoWidthColumnCheck != value)
				{
					FAutoWidthColumnCheck = value;
					OnChanged();
				}
				// The loop runs even when the value is unchanged, so setting the property also
				// re-applies AllowSize to existing columns; auto-width columns cannot be resized
				// by hand.
				foreach (DevExpress.XtraGrid.Columns.GridColumn column in gridViewTbl.Columns)
					column.OptionsColumn.AllowSize = !value;
			}
		}

		public int ColumnHeadersHeight
		{
			get { return FColumnHeadersHeight; }
			set
			{
				if (FColumnHeadersHeight != value)
				{
					FColumnHeadersHeight = value;
					gridViewTbl.ColumnPanelRowHeight = value;
					OnChanged();
				}
			}
		}

		public int RowHeadersHeight
		{
			get { return FRowHeadersHeight; }
			set
			{
				if (FRowHeadersHeight != value)
				{
					FRowHeadersHeight = value;
					gridViewTbl.RowHeight = value;
					OnChanged();
				}
			}
		}

		public string ValueToWrite { get; set; } = string.Empty;

		#endregion

		/// <summary>
		/// Value elements of the table in column order.
		/// </summary>
		private SchemaItemLabelValue[] ValueItems()
		{
			// OrderBy is stable, so children with equal ColumnTbl keep their order in Controls.
			return Controls.OfType<SchemaItemLabelValue>().OrderBy(it => it.ColumnTbl).ToArray();
		}

		/// <summary>
		/// For example, IDItem 7 with ColumnTbl 2 gives "Item7_2"; LoadRows finds a child's column
		/// by this name.
		/// </summary>
		private static string ColumnName(SchemaItemLabelValue item) => "Item" + item.IDItem + "_" + item.ColumnTbl;

		/// <summary>
		/// Builds one column for each value element, headed by its text.
		/// </summary>
		public void ReloadColumns()
		{
			gridViewTbl.BeginUpdate();
			try
			{
				// The grid is unbound while the columns are cleared and the table is replaced;
				// rebinding to the new table makes the grid create its columns from it.
				gridControlView.DataSource = null;
				gridViewTbl.Columns.Clear();
				Table = new DataTable();
				Table.Columns.Add(TimeColumn, typeof(DateTime)).Caption = "Время";
				foreach (var item in ValueItems())
				{
					// The header is the child's text, or its tooltip when the text is blank,
					// followed by the unit when one is used. For example, text P, Separator ", "
					// and Unit kPa give "P, kPa".
					string caption = item.GetText();
					if (StringHelper.IsNullOrWhiteSpace(caption))
						caption = item.ToolTip;
					if (item.UseSpServerUnit && !StringHelper.IsNullOrWhiteSpace(item.Unit))
						caption += item.Separator + item.Unit;
					Table.Columns.Add(ColumnName(item), typeof(string)).Caption = caption;
				}
				gridControlView.DataSource = Table;
				foreach (DataColumn column in Table.Columns)
				{
					// Columns the grid did not create from the table are skipped.
					var gridColumn = gridViewTbl.Columns[column.ColumnName];
					if (gridColumn == null)
						continue;
					gridColumn.Caption = column.Caption;
					gridColumn.OptionsColumn.AllowSize = !FAutoWidthColumnCheck;
					if (column.ColumnName == TimeColumn)
					{
						gridColumn.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
						gridColumn.DisplayFormat.FormatString = "dd.MM.yyyy HH:mm:ss";
					}
				}
			}
			finally
			{
				gridViewTbl.EndUpdate();
			}
			LoadRows(FArch);
		}

		/// <summary>
		/// Shows the values the elements took while the scheme was open.
		/// </summary>
		public void Tbl_LoadRealData()
		{
			FArch = false;
			LoadRows(false);
		}

		/// <summary>
		/// Shows the archived values of the elements.
		/// </summary>
		public void Tbl_LoadRealArchData()
		{
			FArch = true;
			LoadRows(true);
		}

		/// <summary>
		/// Merges all children's values by time. For example, child A has values at 10:00 and 10:01
		/// and child B has one at 10:01: this gives two rows, and the 10:01 row holds both values.
		/// </summary>
		private void LoadRows(bool arch)
		{
			var rows = new SortedDictionary<DateTime, DataRow>();
			Table.BeginLoadData();
			try
			{
				Table.Rows.Clear();
				foreach (var item in ValueItems())
				{
					string column = ColumnName(item);
					// A child added while EnUpdate was false has no column yet and is left out
					// until ReloadColumns runs.
					if (!Table.Columns.Contains(column))
						continue;
					IEnumerable<StructLabelValue> values = arch ? item.StructArchLabelValue : item.StructLabelValue;
					foreach (var value in values.ToArray())
					{
						if (!rows.TryGetValue(value.timeVal, out DataRow row))
						{
							row = Table.NewRow();
							row[TimeColumn] = value.timeVal;
							rows.Add(value.timeVal, row);
						}
						// If one child has two values with the same time, the later one overwrites
						// the cell.
						row[column] = value.value;
					}
				}
				// The SortedDictionary is ascending, so Reverse puts the newest first. With 1500
				// distinct times and BufVal 1000, only the 1000 newest rows are added; the rest
				// are dropped.
				foreach (var row in rows.Values.Reverse().Take(FBufVal))
					Table.Rows.Add(row);
			}
			finally
			{
				Table.EndLoadData();
			}
			gridControlView.RefreshDataSource();
			if (FAutoWidthColumnCheck)
				gridViewTbl.BestFitColumns();
		}

		private void SchemaTbl_ControlAdded(object sender, ControlEventArgs e)
		{
			if (!(e.Control is SchemaItemLabelValue item))
				return;
			item.IDParentItem = IDItem;
			item.FUzelSchema = FUzelSchema;
			item.BufVal = FBufVal;
			item.Visible = false;
			// An unset column gets the count of value children, including this one; for example,
			// the third child gets 3.
			if (item.ColumnTbl < 0)
				item.ColumnTbl = Controls.OfType<SchemaItemLabelValue>().Count();
			// Only the live list is watched; archive values reach the table only through
			// Tbl_LoadRealArchData or a rebuild.
			item.StructLabelValue.ListChanged += ChildElement_ValuesChanged;
			if (EnUpdate)
				ReloadColumns();
		}

		private void SchemaTbl_ControlRemoved(object sender, ControlEventArgs e)
		{
			if (!(e.Control is SchemaItemLabelValue item))
				return;
			// Unsubscribing keeps a removed child from refilling this table.
			item.StructLabelValue.ListChanged -= ChildElement_ValuesChanged;
			if (EnUpdate)
				ReloadColumns();
		}

		private void ChildElement_ValuesChanged(object sender, ListChangedEventArgs e)
		{
			// Only added values trigger a refill; changes or removals, edit mode, archive mode and
			// EnUpdate false all skip it.
			if (EnUpdate && !EditMode && !FArch && e.ListChangedType == ListChangedType.ItemAdded)
				LoadRows(false);
		}

		public override string GetText()
		{
			string text = base.GetText();
			// The base constructor sizes the item before this one makes its grid.
			if (gridViewTbl != null)
				gridViewTbl.ViewCaption = text;
			return text;
		}

		public override void DoAutoSizeChilds()
		{
			base.DoAutoSizeChilds();
			if (gridControlView == null)
				return;
			ElemTextBox.Visible = false;
			gridControlView.Bounds = new Rectangle(0, 0, ClientSize.Width, ClientSize.Height);
			BorderCursor();
		}
	}
}
