// Stand-in for DevExpress data export (not the vendor's code): the sheet exporter that writes its rows as separated values (CSV with the chosen separator and encoding).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using DevExpress.XtraExport.Csv;

namespace DevExpress.Export
{
	public enum ExportType { Default, DataAware, WYSIWYG }

	public static class ExportSettings
	{
		public static ExportType DefaultExportType { get; set; }
	}
}

namespace DevExpress.Export.Xl
{
	public enum XlDocumentFormat { Xlsx, Xls, Csv }

	public enum XlFontSchemeStyles { None, Minor, Major }

	public struct XlColor
	{
		public int Argb { get; private set; }

		public static XlColor FromArgb(int red, int green, int blue) => new XlColor { Argb = unchecked((int)0xFF000000) | red << 16 | green << 8 | blue };
	}

	public class XlFont
	{
		public XlColor Color { get; set; }
		public XlFontSchemeStyles SchemeStyle { get; set; }
	}

	public class XlFill
	{
		public XlColor Color { get; private set; }

		public static XlFill SolidFill(XlColor color) => new XlFill { Color = color };
	}

	public class XlCellFormatting
	{
		public XlFont Font { get; set; }
		public XlFill Fill { get; set; }
	}

	public interface IXlExporter
	{
		XlDocument CreateDocument(Stream stream);
	}

	/// <summary>
	/// DevExpress returns a spreadsheet exporter for Xlsx and Xls and the CSV exporter only for
	/// Csv; here the format argument is ignored.
	/// </summary>
	public static class XlExport
	{
		/// <summary>Every format gets the separated-values writer; a CSV one can be given its separator and encoding.</summary>
		public static IXlExporter CreateExporter(XlDocumentFormat format) => new CsvDataAwareExporter();
	}

	public class XlDocumentProperties
	{
		public string Application { get; set; }
	}

	/// <summary>A document being written: its sheets' rows are written to the stream when it is disposed.</summary>
	public class XlDocument : IDisposable
	{
		readonly Stream stream;
		readonly CsvDataAwareExporterOptions options;
		readonly List<XlSheet> sheets = new List<XlSheet>();

		internal XlDocument(Stream stream, CsvDataAwareExporterOptions options)
		{
			this.stream = stream;
			this.options = options;
		}

		public XlDocumentProperties Properties { get; } = new XlDocumentProperties();

		public XlSheet CreateSheet()
		{
			var sheet = new XlSheet();
			sheets.Add(sheet);
			return sheet;
		}

		public void Dispose() =>
			XtraPrinting.PlainText.Write(stream, sheets.SelectMany(s => s.Rows.Select(r => r.Cells.Select(c => Convert.ToString(c.Value, CultureInfo.CurrentCulture)).ToArray())),
				options.ValueSeparator.ToString(), options.Encoding);
	}

	public class XlSheet : IDisposable
	{
		internal List<XlRow> Rows { get; } = new List<XlRow>();
		int columns;

		/// <summary>
		/// The sheet name is never written: the rows of all sheets go into one text stream, where
		/// DevExpress names each worksheet.
		/// </summary>
		public string Name { get; set; }

		public XlColumn CreateColumn() => new XlColumn(columns++);

		public XlRow CreateRow()
		{
			var row = new XlRow();
			Rows.Add(row);
			return row;
		}

		public void Dispose() { }
	}

	public class XlColumn : IDisposable
	{
		internal XlColumn(int index) { ColumnIndex = index; }

		public int ColumnIndex { get; }

		public int WidthInCharacters { get; set; }

		public void Dispose() { }
	}

	public class XlRow : IDisposable
	{
		internal List<XlCell> Cells { get; } = new List<XlCell>();

		public XlCell CreateCell()
		{
			var cell = new XlCell();
			Cells.Add(cell);
			return cell;
		}

		public void Dispose() { }
	}

	public class XlCell : IDisposable
	{
		public object Value { get; set; }

		public XlCellFormatting Formatting { get; private set; }

		/// <summary>
		/// Formatting is only stored and never written, as are column widths, since the output is
		/// plain text; DevExpress applies them to the spreadsheet cells and columns.
		/// </summary>
		public void ApplyFormatting(XlCellFormatting formatting) => Formatting = formatting;

		public void Dispose() { }
	}
}

namespace DevExpress.XtraExport.Csv
{
	public class CsvDataAwareExporterOptions
	{
		public char ValueSeparator { get; set; } = CultureInfo.CurrentCulture.TextInfo.ListSeparator[0];
		public Encoding Encoding { get; set; } = new UTF8Encoding(true);
	}

	public class CsvDataAwareExporter : Export.Xl.IXlExporter
	{
		public CsvDataAwareExporterOptions Options { get; } = new CsvDataAwareExporterOptions();

		public Export.Xl.XlDocument CreateDocument(Stream stream) => new Export.Xl.XlDocument(stream, Options);
	}
}
