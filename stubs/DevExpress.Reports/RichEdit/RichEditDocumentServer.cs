// Stand-in for the DevExpress RichEdit document server (not the vendor's code): a document of text lines and tables that is saved as plain rows.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using DevExpress.XtraRichEdit.API.Native;

namespace DevExpress.XtraRichEdit
{
	public enum DocumentFormat { Undefined, PlainText, Rtf, Html, OpenXml, Mht, WordML, OpenDocument, ePub, Doc }

	public class RichEditDocumentServer : IDisposable
	{
		public Document Document { get; } = new Document();

		/// <summary>Writes the document's lines and table rows as separated values, whatever the format.</summary>
		public void SaveDocument(Stream stream, DocumentFormat format) =>
			XtraPrinting.PlainText.Write(stream, Document.Rows(), CultureInfo.CurrentCulture.TextInfo.ListSeparator, new UTF8Encoding(true));

		public Task SaveDocumentAsync(Stream stream, DocumentFormat format) => Task.Run(() => SaveDocument(stream, format));

		/// <summary>
		/// Writes the same separated-value rows as SaveDocument instead of the PDF file that the
		/// DevExpress server produces.
		/// </summary>
		public void ExportToPdf(Stream stream) => SaveDocument(stream, DocumentFormat.Undefined);

		public Task ExportToPdfAsync(Stream stream) => Task.Run(() => ExportToPdf(stream));

		public void Dispose() { }
	}
}

namespace DevExpress.XtraRichEdit.API.Native
{
	public enum AutoFitBehaviorType { FixedColumnWidth, AutoFitToContents, AutoFitToWindow }

	public enum TableLayoutType { Autofit, Fixed }

	public enum WidthType { None, Auto, FiftiesOfPercent, Fixed }

	/// <summary>A place in the document: inside a table cell, or at the end of the body text.</summary>
	public class DocumentPosition
	{
		internal DocumentPosition(TableCell cell) { Cell = cell; }

		internal TableCell Cell { get; }
	}

	public class DocumentRange
	{
		internal DocumentRange(DocumentPosition start) { Start = start; }

		public DocumentPosition Start { get; }
	}

	public class CharacterProperties
	{
		public Color? ForeColor { get; set; }
		public float? FontSize { get; set; }
	}

	public class DocumentPage
	{
		public PaperKind PaperKind { get; set; } = PaperKind.A4;
		public bool Landscape { get; set; }
	}

	public class Section
	{
		public DocumentPage Page { get; } = new DocumentPage();
	}

	public class SectionCollection : List<Section> { }

	public class TableCell
	{
		internal TableCell() { Range = new DocumentRange(new DocumentPosition(this)); }

		internal StringBuilder Text { get; } = new StringBuilder();

		public Color BackgroundColor { get; set; }

		public DocumentRange Range { get; }
	}

	public class TableRow
	{
		internal TableRow(int columns)
		{
			Cells = Enumerable.Range(0, columns).Select(i => new TableCell()).ToList();
			Range = new DocumentRange(Cells[0].Range.Start);
		}

		public List<TableCell> Cells { get; }

		public DocumentRange Range { get; }
	}

	public class Table
	{
		internal Table(int rows, int columns)
		{
			Rows = Enumerable.Range(0, rows).Select(i => new TableRow(columns)).ToList();
		}

		public List<TableRow> Rows { get; }

		public TableCell this[int row, int column] => Rows[row].Cells[column];

		public TableLayoutType TableLayout { get; set; }

		public WidthType PreferredWidthType { get; set; }

		public float PreferredWidth { get; set; }

		public void ForEachRow(Action<TableRow, int> action)
		{
			for (int i = 0; i < Rows.Count; i++)
				action(Rows[i], i);
		}

		public void BeginUpdate() { }

		public void EndUpdate() { }
	}

	public class TableCollection : List<Table>
	{
		/// <summary>
		/// The position and fit behavior are ignored: the table is always appended, and
		/// SaveDocument writes every table's rows after all text lines, where DevExpress inserts
		/// the table at the given position.
		/// </summary>
		public Table Create(DocumentPosition pos, int rowCount, int columnCount, AutoFitBehaviorType autoFit)
		{
			var table = new Table(rowCount, columnCount);
			Add(table);
			return table;
		}
	}

	public class Document
	{
		readonly List<string> lines = new List<string>();

		public Document()
		{
			Sections.Add(new Section());
			Range = new DocumentRange(new DocumentPosition(null));
		}

		public SectionCollection Sections { get; } = new SectionCollection();

		public TableCollection Tables { get; } = new TableCollection();

		public DocumentRange Range { get; }

		/// <summary>
		/// Returns a new object that is never applied, so color and font size changes are lost;
		/// DevExpress applies them to the range on EndUpdateCharacters.
		/// </summary>
		public CharacterProperties BeginUpdateCharacters(DocumentRange range) => new CharacterProperties();

		public void EndUpdateCharacters(CharacterProperties properties) { }

		public DocumentRange InsertSingleLineText(DocumentPosition pos, string text)
		{
			if (pos.Cell != null)
				pos.Cell.Text.Append(text);
			else
				lines.Add(text);
			return new DocumentRange(pos);
		}

		internal IEnumerable<string[]> Rows() =>
			lines.Select(l => new[] { l }).Concat(Tables.SelectMany(t => t.Rows.Select(r => r.Cells.Select(c => c.Text.ToString()).ToArray())));
	}
}
