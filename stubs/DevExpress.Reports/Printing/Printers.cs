// Stand-in for DevExpress printing (not the vendor's code): the list of printers installed on this machine.
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using DevExpress.Printing.Native.PrintEditor;

namespace DevExpress.Printing.Native.PrintEditor
{
	[System.Flags]
	public enum PrinterType { None = 0, Default = 1, Network = 2, Fax = 4 }
}

namespace DevExpress.Printing
{
	public class PrinterItem
	{
		public PrinterItem(string fullName, PrinterType printerType)
		{
			FullName = fullName;
			PrinterType = printerType;
		}

		public string FullName { get; }

		public string DisplayName => FullName;

		public PrinterType PrinterType { get; }
	}

	/// <summary>The printers the system knows of, and the default one.</summary>
	public class PrinterItemContainer
	{
		public PrinterItemContainer()
		{
			var settings = new PrinterSettings();
			DefaultPrinterName = settings.IsDefaultPrinter ? settings.PrinterName : null;
			// A printer shared by another computer is named by its UNC path.
			Items = PrinterSettings.InstalledPrinters.Cast<string>().Select(n => new PrinterItem(n,
				(n == DefaultPrinterName ? PrinterType.Default : PrinterType.None) | (n.StartsWith(@"\\") ? PrinterType.Network : PrinterType.None))).ToList();
		}

		public List<PrinterItem> Items { get; }

		public string DefaultPrinterName { get; }
	}
}
