// Stand-in for DevExpress WinForms (not the vendor's code): spreadsheet control, a renderer: keeps the cells' values and formats and the loaded document, draws an empty control.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.Spreadsheet
{
	public enum DocumentFormat { Undefined, Xlsx, Xls, Csv, Text, OpenXml }

	public class SpreadsheetFont
	{
		public string Name { get; set; } = "Calibri";
		public double Size { get; set; } = 11;
		public bool Bold { get; set; }
		public bool Italic { get; set; }
		public Color Color { get; set; } = Color.Black;
	}

	public class CellValue
	{
		public CellValue(object value) { Value = value; }
		public object Value { get; }
		public bool IsEmpty => Value == null;
		public string TextValue => Value as string;
		public override string ToString() => Convert.ToString(Value);
	}

	/// <summary>One cell: value, font, fill and a tag.</summary>
	public class Cell
	{
		internal Cell(int row, int column) { RowIndex = row; ColumnIndex = column; }
		public int RowIndex { get; }
		public int ColumnIndex { get; }
		public CellValue Value { get; set; }
		public object Tag { get; set; }
		public SpreadsheetFont Font { get; } = new SpreadsheetFont();
		public Color FillColor { get; set; }
		public string DisplayText => Value?.ToString() ?? "";
		public void SetValue(object value) => Value = value == null ? null : new CellValue(value);
	}

	public class Protection { public bool Locked { get; set; } = true; }

	/// <summary>The cells that exist (have been touched), in row/column order.</summary>
	public class CellCollection : IEnumerable<Cell>
	{
		readonly Worksheet sheet;
		internal CellCollection(Worksheet sheet) { this.sheet = sheet; }
		public Protection Protection { get; } = new Protection();
		public Cell this[int row, int column] => sheet.GetCell(row, column);
		public IEnumerator<Cell> GetEnumerator() => sheet.GetExistingCells().GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class Row
	{
		readonly Worksheet sheet;
		internal Row(Worksheet sheet, int index) { this.sheet = sheet; Index = index; }
		public int Index { get; }
		public Cell this[int column] => sheet.GetCell(Index, column);
	}

	public class RowCollection
	{
		readonly Worksheet sheet;
		internal RowCollection(Worksheet sheet) { this.sheet = sheet; }
		public Row this[int index] => new Row(sheet, index);
	}

	public class Worksheet
	{
		readonly Dictionary<(int, int), Cell> cells = new Dictionary<(int, int), Cell>();
		public Worksheet() { Cells = new CellCollection(this); Rows = new RowCollection(this); }
		public string Name { get; set; } = "Sheet1";
		public CellCollection Cells { get; }
		public RowCollection Rows { get; }
		internal Cell GetCell(int row, int column)
		{
			if (!cells.TryGetValue((row, column), out var c)) cells[(row, column)] = c = new Cell(row, column);
			return c;
		}
		public IEnumerable<Cell> GetExistingCells() => cells.Values.OrderBy(c => c.RowIndex).ThenBy(c => c.ColumnIndex).ToList();
		internal void Clear() => cells.Clear();
	}

	public interface IWorkbook
	{
		Worksheet ActiveWorksheet { get; }
	}

	public class CellRange
	{
		internal CellRange(IEnumerable<Cell> cells) { ExistingCells = cells.ToList(); }
		public IEnumerable<Cell> ExistingCells { get; }
	}
}

namespace DevExpress.XtraSpreadsheet
{
	using DevExpress.Spreadsheet;

	public class SpreadsheetCellEventArgs : EventArgs
	{
		public SpreadsheetCellEventArgs(Cell cell) { Cell = cell; }
		public Cell Cell { get; }
		public int RowIndex => Cell.RowIndex;
		public int ColumnIndex => Cell.ColumnIndex;
	}
	public delegate void SpreadsheetCellEventHandler(object sender, SpreadsheetCellEventArgs e);

	/// <summary>The spreadsheet control: keeps its sheet and document; nothing is drawn, so no cell is under a point.</summary>
	public class SpreadsheetControl : Control, IWorkbook, XtraPrinting.IPrintable
	{
		byte[] document;
		public Worksheet ActiveWorksheet { get; } = new Worksheet();
		public IWorkbook Document => this;
		public Cell ActiveCell => ActiveWorksheet.Cells[0, 0];
		public CellRange Selection => new CellRange(new[] { ActiveCell });
		public event SpreadsheetCellEventHandler CellValueChanged;
		/// <summary>The selection is the active cell alone; it never changes.</summary>
		public event EventHandler SelectionChanged;
		public void BeginUpdate() => SuspendLayout();
		public void EndUpdate() => ResumeLayout();
		public Cell GetCellFromPoint(Point point) => null;
		/// <summary>Keeps the document as loaded; the cells start empty.</summary>
		public void LoadDocument(byte[] data, DocumentFormat format) { document = data; ActiveWorksheet.Clear(); }
		/// <summary>The document as it was loaded (null when none was).</summary>
		public byte[] SaveDocument(DocumentFormat format) => document;
	}
}
