/*
 * Writes header-plus-rows string data into a single worksheet and returns it as bytes in the
 * requested spreadsheet format. For CSV, the exporter's options are switched to semicolon
 * separators and the Windows Cyrillic code page before the document is created. Columns are
 * created and sized first, then one styled header row, then one row per value list. The bytes are
 * read only after the document's using block ends.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DevExpress.Export.Xl;
using DevExpress.XtraExport.Csv;

namespace ObvaTo.Services.WebService.Infrastructure.Exporters
{
    public class XlExporter
    {
        public byte[] Export((IEnumerable<string> columns, IEnumerable<IEnumerable<string>> values) data, XlDocumentFormat format)
        {
            var xlExporter = XlExport.CreateExporter(format);

            if (format == XlDocumentFormat.Csv)
            {
                // The cast only happens inside this branch, because only the CSV format is known
                // to yield this exporter type.
                var options = ((CsvDataAwareExporter)xlExporter).Options;
                options.ValueSeparator = ';';
                options.Encoding = Encoding.GetEncoding(1251);
            }

            using var stream = new MemoryStream();
            using (var doc = xlExporter.CreateDocument(stream))
            {
                doc.Properties.Application = "Учётная система";
                using var sheet = doc.CreateSheet();
                sheet.Name = "Архивные данные";

                foreach (var columnName in data.columns)
                {
                    using var column = sheet.CreateColumn();
                    // Each column's width is the longest string at its index across all rows, with
                    // nulls counted as 0. For example, values "Ab" and "Abcdef" under header
                    // "Name" give 6. With no rows, the header length alone decides the width.
                    var maxWidth = data.values.Any()
                        ? data.values
                            .Max(r => r.ToArray()[column.ColumnIndex]?.Length ?? 0)
                        : 0;
                    maxWidth = (new[] { maxWidth, columnName.Length }).Max();
                    column.WidthInCharacters = (new[] { maxWidth }).Max(r => r);
                }

                // Despite its name, this plain format is the one applied to the data cells below.
                var titleStyle = new XlCellFormatting
                {
                    Font = new XlFont() { SchemeStyle = XlFontSchemeStyles.None },
                };

                // White text on an RGB 119, 136, 153 fill, the same slate gray the Word exporter
                // uses for its header cells.
                var style = new XlCellFormatting
                {
                    Font = new XlFont() { Color = XlColor.FromArgb(255, 255, 255), SchemeStyle = XlFontSchemeStyles.None },
                    Fill = XlFill.SolidFill(XlColor.FromArgb(119, 136, 153))
                };

                using (var row = sheet.CreateRow())
                {
                    foreach (var columnName in data.columns)
                    {
                        using var cell = row.CreateCell();
                        cell.Value = columnName;
                        cell.ApplyFormatting(style);
                    }
                }

                foreach (var item in data.values)
                {
                    // Cells are created left to right, so each value lands under the header at the
                    // same position.
                    using (var row = sheet.CreateRow())
                    {
                        foreach (var value in item)
                        {
                            using var cell = row.CreateCell();
                            cell.Value = value;
                            cell.ApplyFormatting(titleStyle);
                        }
                    }
                }
            }

            return stream.ToArray();
        }
    }
}
