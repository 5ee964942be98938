// Stand-in for DevExpress reporting (not the vendor's code): the report: page settings, parameters, layout save/load, document making and export.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Printing;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraReports.Parameters;

namespace DevExpress.XtraReports.UI
{
	public class XtraReport : XtraReportBase
	{
		public XtraReport()
		{
			PrintingSystem = new PrintingSystem { CreateDocumentHandler = CreateDocument };
		}

		public override BandKind BandKind => BandKind.DetailReport;

		#region Page settings
		/// <summary>Report units per inch: 100 (hundredths of an inch) unless the layout says otherwise.</summary>
		public float Dpi { get; set; } = GraphicsDpi.HundredthsOfAnInch;

		public bool Landscape { get; set; }

		/// <summary>Width of the A4 page (its height when landscape) in report units.</summary>
		public int PageWidth => (int)Math.Round((Landscape ? 1169 : 827) * Dpi / GraphicsDpi.HundredthsOfAnInch);

		public Margins Margins { get; set; } = new Margins(100, 100, 100, 100);
		#endregion

		public string DisplayName { get; set; }

		public bool RequestParameters { get; set; } = true;
		public bool ShowPrintMarginsWarning { get; set; } = true;
		public bool ShowPrintStatusDialog { get; set; } = true;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ParameterCollection Parameters { get; } = new ParameterCollection();

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CalculatedFieldCollection CalculatedFields { get; } = new CalculatedFieldCollection();

		/// <summary>Named settings stored with the layout, e.g. the data serializer's name under "DataSerializationExtension".</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Dictionary<string, string> Extensions { get; } = new Dictionary<string, string>();

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Watermark Watermark { get; } = new Watermark();

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PrintingSystemBase PrintingSystem { get; }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ExportOptions ExportOptions => PrintingSystem.ExportOptions;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PageList Pages => PrintingSystem.Pages;

		public void BeginUpdate() { }

		public void EndUpdate() { }

		#region Document
		/// <summary>Fills the pages from the data source: headers once, the detail band per data row, footers with their totals.</summary>
		public void CreateDocument()
		{
			PrintingSystem.ClearPages();
			var page = new Page();
			new ReportRenderer(this, page.Rows).Render();
			PrintingSystem.Pages.Add(page);
			if (PrintingSystem.Document.Name == null)
				PrintingSystem.Document.Name = DisplayName ?? Name;
			PrintingSystem.HasDocument = true;
		}

		public void Print(string printerName = "") => PrintingSystem.Print(printerName);
		#endregion

		#region Export
		public void ExportToPdf(string path, PdfExportOptions options = null) => PrintingSystem.ExportToPdf(path);
		public void ExportToPdf(Stream stream, PdfExportOptions options = null) => PrintingSystem.ExportToPdf(stream);
		public void ExportToXls(string path) => PrintingSystem.ExportToXls(path);
		public void ExportToXls(Stream stream) => PrintingSystem.ExportToXls(stream);
		public void ExportToXlsx(string path) => PrintingSystem.ExportToXlsx(path);
		public void ExportToXlsx(Stream stream) => PrintingSystem.ExportToXlsx(stream);
		public void ExportToHtml(string path) => PrintingSystem.ExportToHtml(path);
		public void ExportToHtml(Stream stream) => PrintingSystem.ExportToHtml(stream);
		public void ExportToHtml(Stream stream, HtmlExportOptions options) => PrintingSystem.ExportToHtml(stream, options);
		public void ExportToMht(string path) => PrintingSystem.ExportToMht(path);
		public void ExportToMht(Stream stream) => PrintingSystem.ExportToMht(stream);
		public void ExportToRtf(string path) => PrintingSystem.ExportToRtf(path);
		public void ExportToRtf(Stream stream) => PrintingSystem.ExportToRtf(stream);
		public void ExportToCsv(string path) => PrintingSystem.ExportToCsv(path);
		public void ExportToCsv(Stream stream) => PrintingSystem.ExportToCsv(stream);

		public Task ExportToPdfAsync(Stream stream, PdfExportOptions options = null, CancellationToken token = default) => Task.Run(() => PrintingSystem.ExportToPdf(stream), token);
		public Task ExportToXlsAsync(Stream stream, CancellationToken token = default) => Task.Run(() => PrintingSystem.ExportToXls(stream), token);
		public Task ExportToXlsxAsync(Stream stream, CancellationToken token = default) => Task.Run(() => PrintingSystem.ExportToXlsx(stream), token);
		public Task ExportToRtfAsync(Stream stream, CancellationToken token = default) => Task.Run(() => PrintingSystem.ExportToRtf(stream), token);
		public Task ExportToDocxAsync(Stream stream, CancellationToken token = default) => Task.Run(() => PrintingSystem.ExportToDocx(stream), token);
		public Task ExportToCsvAsync(Stream stream, CancellationToken token = default) => Task.Run(() => PrintingSystem.ExportToCsv(stream), token);
		#endregion

		#region Layout
		public void SaveLayoutToXml(Stream stream) => ReportLayout.Save(this, stream);

		/// <summary>Replaces this report's bands, parameters and settings with those of a saved layout.</summary>
		public void LoadLayoutFromXml(Stream stream, bool loadState) => ReportLayout.Load(this, stream);

		/// <summary>Makes a report (of the type named in the layout, when it can be found) from a saved layout.</summary>
		public static XtraReport FromStream(Stream stream, bool loadState) => ReportLayout.Create(stream);
		#endregion
	}
}
