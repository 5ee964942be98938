/*
 * Holds static export format tables and lists installed printers through DevExpress. ExportFormats
 * maps each format to a display name and file mask; ExportPrintFormats is an ordered subset looked
 * up from it, so it must be built afterwards. GetPrinters copies DevExpress printer items, sorted
 * by display name, into a PrinterContainer and sets its default printer.
 */
using DevExpress.Printing;
using DevExpress.XtraPrinting;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ObvaTo.Data
{
	public static class PrintHelper
	{
		public static ReadOnlyDictionary<ExportFormat, ExportFormatInfo> ExportFormats { get; private set; }
		public static ReadOnlyCollection<ExportFormatInfo> ExportPrintFormats { get; private set; }

		static PrintHelper()
		{
			// ToDictionary keys on Format, so listing a format twice throws during static
			// initialisation; the Image mask joins several extensions with semicolons.
			ExportFormats = new ReadOnlyDictionary<ExportFormat, ExportFormatInfo>(new ExportFormatInfo[]
				{
					new ExportFormatInfo(ExportFormat.Xls, "MS Excel", "*.xls"),
					new ExportFormatInfo(ExportFormat.Xlsx, "MS Excel 2007", "*.xlsx"),
					new ExportFormatInfo(ExportFormat.Rtf, "Rich Text", "*.rtf"),
					new ExportFormatInfo(ExportFormat.Txt, "Text File", "*.txt"),
					new ExportFormatInfo(ExportFormat.Htm, "HTML", "*.html"),
					new ExportFormatInfo(ExportFormat.Pdf, "Adobe PDF", "*.pdf"),
					new ExportFormatInfo(ExportFormat.Csv, "Comma Separated Values", "*.csv"),
					new ExportFormatInfo(ExportFormat.Mht, "Web Archive", "*.mht"),
					new ExportFormatInfo(ExportFormat.Image, "Images", "*.bmp;*.emf;*.exif;*.gif;*.jpeg;*.png;*.tiff;*.wmf"),
					new ExportFormatInfo(ExportFormat.Xps, "XML Paper Specification", "*.xps"),
					new ExportFormatInfo(ExportFormat.Prnx, "Galleza Document", VspGlobal.FileExtentions.ReportDocument)
				}
			.ToDictionary(k => k.Format, v => v));

			ExportPrintFormats = new ReadOnlyCollection<ExportFormatInfo>(new List<ExportFormatInfo>
			{
				ExportFormats[ExportFormat.Prnx],
				ExportFormats[ExportFormat.Pdf],
				ExportFormats[ExportFormat.Xls],
				ExportFormats[ExportFormat.Xlsx],
				ExportFormats[ExportFormat.Htm],
				ExportFormats[ExportFormat.Mht],
				ExportFormats[ExportFormat.Rtf],
				ExportFormats[ExportFormat.Csv]
			});
		}


		public static PrinterContainer GetPrinters()
		{
			var container = new PrinterContainer();
			try
			{
				var dxPrinterItemContainer = new PrinterItemContainer();
				foreach (var dxPrinter in dxPrinterItemContainer.Items.OrderBy(c => c.DisplayName))
				{
					// A printer whose PrinterInfo cannot be built is skipped and the rest are
					// still added.
					try
					{
						var printer = new PrinterInfo(dxPrinter);
						container.Printers.Add(printer);
					}
					catch { }
				}
				if (!StringHelper.IsNullOrWhiteSpace(dxPrinterItemContainer.DefaultPrinterName))
				{
					// Matched by Name, not DisplayName; if no printer matches, DefaultPrinter is
					// set to null.
					container.DefaultPrinter = container.Printers.FirstOrDefault(c => c.Name == dxPrinterItemContainer.DefaultPrinterName);
				}
			}
			catch
			{ }
			// After any enumeration failure the container holds only the printers added before it,
			// possibly none.
			return container;
		}

	}
}
