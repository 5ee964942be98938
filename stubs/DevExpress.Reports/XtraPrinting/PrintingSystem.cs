// Stand-in for DevExpress printing (not the vendor's code): the printing system that holds a made document as pages of text rows, saves and loads it, exports it as plain rows and prints it as text.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using DevExpress.XtraPrinting.Drawing;

namespace DevExpress.XtraPrinting
{
	/// <summary>One page of a made document: its rows of cell texts.</summary>
	public class Page
	{
		public List<string[]> Rows { get; } = new List<string[]>();

		public Watermark Watermark { get; } = new Watermark();

		public void AssignWatermark(Watermark watermark) => Watermark.CopyFrom(watermark);
	}

	public class PageList : Collection<Page> { }

	public class Document
	{
		public string Name { get; set; }

		public int AutoFitToPagesWidth { get; set; }

		public float ScaleFactor { get; set; } = 1f;
	}

	public class PrintingSystemBase : Component
	{
		public PrintingSystemBase()
		{
			Document = new Document();
		}

		public Document Document { get; }

		public PageList Pages { get; } = new PageList();

		public ExportOptions ExportOptions { get; } = new ExportOptions();

		/// <summary>Set by the owner (a report or a link) to make its document before an export that finds none.</summary>
		internal Action CreateDocumentHandler { get; set; }

		internal bool HasDocument { get; set; }

		internal void EnsureDocument()
		{
			if (!HasDocument)
				CreateDocumentHandler?.Invoke();
		}

		internal void ClearPages()
		{
			Pages.Clear();
			HasDocument = false;
		}

		#region Save / Load
		public void SaveDocument(string path)
		{
			using (var fs = File.Create(path))
				SaveDocument(fs);
		}

		public void SaveDocument(Stream stream)
		{
			EnsureDocument();
			new XDocument(new XElement("Document", new XAttribute("Name", Document.Name ?? ""),
				Pages.Select(p => new XElement("Page",
					p.Rows.Select(r => new XElement("Row", r.Select(c => new XElement("Cell", c ?? "")))))))).Save(stream);
		}

		public void LoadDocument(Stream stream)
		{
			var root = XDocument.Load(stream).Root;
			Pages.Clear();
			Document.Name = (string)root.Attribute("Name");
			foreach (var p in root.Elements("Page"))
			{
				var page = new Page();
				page.Rows.AddRange(p.Elements("Row").Select(r => r.Elements("Cell").Select(c => c.Value).ToArray()));
				Pages.Add(page);
			}
			HasDocument = true;
		}
		#endregion

		#region Export
		/// <summary>Every format is written the same way: the document's rows as separated values, no layout.</summary>
		internal void WritePlain(Stream stream)
		{
			EnsureDocument();
			PlainText.Write(stream, Pages.SelectMany(p => p.Rows), CultureInfo.CurrentCulture.TextInfo.ListSeparator, new UTF8Encoding(true));
		}

		internal void WritePlain(string path)
		{
			using (var fs = File.Create(path))
				WritePlain(fs);
		}

		public void ExportToPdf(string path) => WritePlain(path);
		public void ExportToPdf(Stream stream) => WritePlain(stream);
		public void ExportToXls(string path) => WritePlain(path);
		public void ExportToXls(Stream stream) => WritePlain(stream);
		public void ExportToXlsx(string path) => WritePlain(path);
		public void ExportToXlsx(Stream stream) => WritePlain(stream);
		public void ExportToRtf(string path) => WritePlain(path);
		public void ExportToRtf(Stream stream) => WritePlain(stream);
		public void ExportToDocx(Stream stream) => WritePlain(stream);
		public void ExportToText(string path) => WritePlain(path);
		public void ExportToHtml(string path) => WritePlain(path);
		public void ExportToHtml(Stream stream) => WritePlain(stream);
		public void ExportToHtml(Stream stream, HtmlExportOptions options) => WritePlain(stream);
		public void ExportToMht(string path) => WritePlain(path);
		public void ExportToMht(Stream stream) => WritePlain(stream);
		public void ExportToCsv(string path) => WritePlain(path);
		public void ExportToCsv(Stream stream) => WritePlain(stream);
		public void ExportToImage(string path, System.Drawing.Imaging.ImageFormat format) => WritePlain(path);
		#endregion

		#region Print
		/// <summary>Prints the document's rows as lines of text on the named printer (the default one when no name is given).</summary>
		public void Print(string printerName)
		{
			EnsureDocument();
			var lines = new Queue<string>(Pages.SelectMany(p => p.Rows).Select(r => string.Join("  ", r)));
			using (var doc = new PrintDocument())
			using (var font = new Font(FontFamily.GenericMonospace, 8f))
			{
				if (!string.IsNullOrEmpty(printerName))
					doc.PrinterSettings.PrinterName = printerName;
				doc.DocumentName = Document.Name ?? "";
				doc.PrintPage += (s, e) =>
				{
					float y = e.MarginBounds.Top, h = font.GetHeight(e.Graphics);
					while (lines.Count > 0 && y + h <= e.MarginBounds.Bottom)
					{
						e.Graphics.DrawString(lines.Dequeue(), font, Brushes.Black, e.MarginBounds.Left, y);
						y += h;
					}
					e.HasMorePages = lines.Count > 0;
				};
				doc.Print();
			}
		}
		#endregion
	}

	public class PrintingSystem : PrintingSystemBase
	{
#if NETFRAMEWORK
		internal PageSettings PageSettings { get; } = new PageSettings();

		/// <summary>Shows the page setup dialog for the document's page settings.</summary>
		public void PageSetup()
		{
			using (var dlg = new System.Windows.Forms.PageSetupDialog { PageSettings = PageSettings })
				dlg.ShowDialog();
		}

		/// <summary>Lets the user pick a printer and prints the document's rows there.</summary>
		public void PrintDlg()
		{
			using (var dlg = new System.Windows.Forms.PrintDialog { PrinterSettings = new PrinterSettings(), UseEXDialog = true })
				if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
					Print(dlg.PrinterSettings.PrinterName);
		}

		/// <summary>Shows the document's rows in a plain window.</summary>
		internal void ShowPreview()
		{
			EnsureDocument();
			var text = string.Join(Environment.NewLine, Pages.SelectMany(p => p.Rows).Select(r => string.Join("\t", r)));
			using (var form = new System.Windows.Forms.Form { Text = Document.Name ?? "", Width = 900, Height = 600 })
			{
				form.Controls.Add(new System.Windows.Forms.TextBox
				{
					Multiline = true, ReadOnly = true, ScrollBars = System.Windows.Forms.ScrollBars.Both, WordWrap = false,
					Dock = System.Windows.Forms.DockStyle.Fill, Text = text,
				});
				form.ShowDialog();
			}
		}
#endif
	}

	/// <summary>Writes rows of texts as separated values, quoting a text that holds the separator, a quote or a line break.</summary>
	internal static class PlainText
	{
		public static void Write(Stream stream, IEnumerable<string[]> rows, string separator, Encoding encoding)
		{
			var writer = new StreamWriter(stream, encoding);
			foreach (var row in rows)
				writer.WriteLine(string.Join(separator, row.Select(c => Quote(c ?? "", separator))));
			writer.Flush();
		}

		static string Quote(string s, string sep) =>
			s.Contains(sep) || s.Contains("\"") || s.Contains("\n") ? "\"" + s.Replace("\"", "\"\"") + "\"" : s;
	}

	#region Export options
	public class ExportOptions
	{
		public PdfExportOptions Pdf { get; } = new PdfExportOptions();
	}

	public class PdfExportOptions
	{
		public PdfSignatureOptions SignatureOptions { get; } = new PdfSignatureOptions();
	}

	public enum HtmlExportMode { SingleFile, SingleFilePageByPage, DifferentFiles }

	public class HtmlExportOptions
	{
		public bool EmbedImagesInHTML { get; set; }
		public HtmlExportMode ExportMode { get; set; }
		public bool ExportWatermarks { get; set; }
		public Color PageBorderColor { get; set; }
	}

	public class PdfSignatureOptions
	{
		public System.Security.Cryptography.X509Certificates.X509Certificate2 Certificate { get; set; }
		public string Reason { get; set; }
		public string Location { get; set; }
	}
	#endregion
}
