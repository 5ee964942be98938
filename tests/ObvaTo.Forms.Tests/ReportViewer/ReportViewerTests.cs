/*
 * Builds a small report in memory, exports it to a temporary file, and opens that file in
 * VspFormReport through the form manager. It checks that the form's memo text holds both data
 * rows, with tab-separated columns, and that the window title carries the report's display name.
 * Any error reported through CatchError fails the test, and the temporary file is deleted in
 * finally even when an assert fails.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraReports.UI;
using ObvaTo.Data;
using Xunit;

namespace ObvaTo.Forms.Tests.ReportViewer
{
    /// <summary>
    /// The test uses no client session, so it joins no collection or fixture.
    /// </summary>
    public class ReportViewerTests
    {
        /// <summary>A report document saved as the system saves it (.sprd) opens in the viewer's form as the report viewer's Program opens it, and its values show.</summary>
        [Fact]
        public void OpensSavedReportDocumentAndShowsItsValues()
        {
            var table = new DataTable("Data");
            table.Columns.Add("Time", typeof(string));
            table.Columns.Add("Value", typeof(double));
            table.Rows.Add("01.12.2026", 12.5);
            table.Rows.Add("02.12.2026", 13.75);
            var report = new XtraReport { DataSource = table, DisplayName = "Суточный отчет" };
            var row = new XRTableRow();
            foreach (var field in new[] { "[Time]", "[Value]" })
            {
                var cell = new XRTableCell();
                // Each cell's Text is bound by expression to one column of the table.
                cell.ExpressionBindings.Add(new ExpressionBinding("Text", field));
                row.Cells.Add(cell);
            }
            var grid = new XRTable();
            grid.Rows.Add(row);
            var detail = new DetailBand();
            detail.Controls.Add(grid);
            report.Bands.Add(detail);
            // The document is built before export, so the file holds rendered pages with the data
            // rows.
            report.CreateDocument();

            // A unique name in the temp folder, with the .sprd extension the viewer opens.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".sprd");
            try
            {
                // The content is written in Prnx format under the .sprd name.
                FileFormatInfo.ExportReport(report, FileFormatEnum.Prnx, path);

                Exception error = null;
                VspFormErrorEventHandler handler = (s, e) => error = e.Error;
                VspFormManager.CatchError += handler;
                try
                {
                    // The form is only created here; the following Show is non-modal, so the test
                    // does not block.
                    var result = VspFormManager.CreateForm<VspFormReport>(null, VspFormShowTypeEnum.ModalForm, VspFormReasonTypeEnum.WorkUser, path);
                    Assert.NotNull(result);
                    using (var form = result.Form)
                    {
                        form.Show();
                        Application.DoEvents();
                        Assert.Null(error);
                        var text = form.Controls.OfType<MemoEdit>().Single().Text;
                        // Commas are turned into points so the check holds under either decimal
                        // separator: 12,5 becomes 12.5.
                        Assert.Contains("01.12.2026\t12.5", text.Replace(',', '.'));
                        Assert.Contains("02.12.2026\t13.75", text.Replace(',', '.'));
                        Assert.Contains("Суточный отчет", form.Text);
                        form.Close();
                    }
                }
                finally
                {
                    VspFormManager.CatchError -= handler;
                }
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
