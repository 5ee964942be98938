// Stand-in for DevExpress printing (not the vendor's code): printable components and the link that makes a document of a component's rows.
using System;
using System.Drawing.Printing;
using System.Linq;

namespace DevExpress.XtraPrinting
{
	/// <summary>Marks a component that a link can print.</summary>
	public interface IBasePrintable { }

	public interface IPrintable : IBasePrintable { }

#if NETFRAMEWORK
	/// <summary>Makes a document of a component: a header and footer text, then the component's rows (the cells of a grid, else its text).</summary>
	public class PrintableComponentLink : System.ComponentModel.Component
	{
		public PrintableComponentLink() : this(new PrintingSystem()) { }

		public PrintableComponentLink(PrintingSystem printingSystem)
		{
			PrintingSystem = printingSystem;
			printingSystem.CreateDocumentHandler = CreateDocument;
		}

		public PrintingSystem PrintingSystem { get; }

		public IBasePrintable Component { get; set; }

		public bool Landscape { get; set; }

		public PaperKind PaperKind { get; set; } = PaperKind.A4;

		public Margins Margins { get; set; } = new Margins(100, 100, 100, 100);

		public string RtfReportHeader { get; set; }

		public string RtfReportFooter { get; set; }

		public event EventHandler BeforeCreateAreas;

		public event EventHandler AfterCreateAreas;

		public void CreateDocument()
		{
			BeforeCreateAreas?.Invoke(this, EventArgs.Empty);
			PrintingSystem.ClearPages();
			var page = new Page();
			AddText(page, RtfReportHeader);
			if (Component is System.Windows.Forms.DataGridView grid)
			{
				var columns = grid.Columns.Cast<System.Windows.Forms.DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).ToArray();
				page.Rows.Add(columns.Select(c => c.HeaderText).ToArray());
				foreach (System.Windows.Forms.DataGridViewRow row in grid.Rows)
					if (!row.IsNewRow && row.Visible)
						page.Rows.Add(columns.Select(c => Convert.ToString(row.Cells[c.Index].FormattedValue)).ToArray());
			}
			else if (Component is System.Windows.Forms.Control control)
				AddText(page, control.Text, false);
			AddText(page, RtfReportFooter);
			PrintingSystem.Pages.Add(page);
			PrintingSystem.HasDocument = true;
			AfterCreateAreas?.Invoke(this, EventArgs.Empty);
		}

		static void AddText(Page page, string text, bool rtf = true)
		{
			if (string.IsNullOrEmpty(text))
				return;
			if (rtf)
				using (var box = new System.Windows.Forms.RichTextBox { Rtf = text })
					text = box.Text;
			foreach (var line in text.Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.Length > 0))
				page.Rows.Add(new[] { line });
		}

		public void ShowPreview() => PrintingSystem.ShowPreview();
	}
#endif
}
