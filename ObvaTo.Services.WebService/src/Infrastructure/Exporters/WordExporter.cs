/*
 * Builds a landscape A4 rich-text document holding one table of string data and returns it as
 * bytes, either saved in a chosen document format or exported as PDF. Both public methods make
 * their own in-memory stream and document server, fill the server through the shared Generate
 * step, and then write it out before reading the stream. Generate sizes the table from the input,
 * styles the header row, shrinks the font on every row and then places each value by row and
 * column index.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Linq;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using ObvaTo;

namespace ObvaTo.Services.WebService.Infrastructure.Exporters
{
    public class WordExporter
    {
        public async Task<byte[]> Export((IEnumerable<string> columns, IEnumerable<IEnumerable<string>> values) data, DocumentFormat format)
        {
            using var stream = new MemoryStream();
            using var server = new RichEditDocumentServer();

            Generate(server, data.columns, data.values);

            // Saving must follow Generate, and the stream is read only after the save completes,
            // so the returned array holds the finished document.
            await server.SaveDocumentAsync(stream, format);
            return stream.ToArray();
        }

        public async Task<byte[]> ExportPdf((IEnumerable<string> columns, IEnumerable<IEnumerable<string>> values) data)
        {
            using var stream = new MemoryStream();
            using var server = new RichEditDocumentServer();

            Generate(server, data.columns, data.values);

            // Same flow as Export, but written through the PDF exporter.
            await server.ExportToPdfAsync(stream);
            return stream.ToArray();
        }

        private void Generate(RichEditDocumentServer server, IEnumerable<string> columns, IEnumerable<IEnumerable<string>> values)
        {
            var document = server.Document;
            document.Sections[0].Page.PaperKind = System.Drawing.Printing.PaperKind.A4;
            document.Sections[0].Page.Landscape = true;

            // One extra row is reserved for the headers, so 3 value rows with 4 columns give a 4
            // by 4 table.
            var table = document.Tables.Create(document.Range.Start, values.Count() + 1, columns.Count(), AutoFitBehaviorType.AutoFitToWindow);
            table.BeginUpdate();
            table.TableLayout = TableLayoutType.Fixed;
            table.PreferredWidthType = WidthType.FiftiesOfPercent;
            // In fiftieths of a percent, 5000 means the table spans the full page width.
            table.PreferredWidth = 5000;

            columns.Select((value, index) => (value: value, index: index)).ForEach(r =>
            {
                var cell = table[0, r.index];
                cell.BackgroundColor = Color.LightSlateGray;

                // The character settings cover the whole header row and are reapplied once per
                // column.
                var cp = document.BeginUpdateCharacters(table.Rows[0].Range);
                cp.ForeColor = Color.White;
                cp.FontSize = 6f;
                document.EndUpdateCharacters(cp);

                document.InsertSingleLineText(cell.Range.Start, r.value);
            });

            // Every row, header included, gets the 6-point size.
            table.ForEachRow((row, i) =>
            {
                var cp = document.BeginUpdateCharacters(table.Rows[i].Range);
                cp.FontSize = 6f;
                document.EndUpdateCharacters(cp);
            });

            foreach ((var list, var i) in values.ToList().Select((r, i) => (r.ToList(), i)))
            {
                foreach ((var rValue, var rIndex) in list.Select((r, i) => (r, i)))
                {
                    // Value row i goes to table row i + 1, below the header.
                    document.InsertSingleLineText(table[i + 1, rIndex].Range.Start, rValue);
                }
            }

            table.EndUpdate();
        }
    }
}
