/*
 * Describes the file formats the program can save, export or offer in file dialogs, and turns a
 * format into a DevExpress export call. The static constructor builds one immutable FileFormatInfo
 * per supported format into Formats, then picks an ordered subset for ExportPrintFormats. Each
 * instance carries its dialog text and extensions and maps its format to a DevExpress ExportFormat
 * and, for images, a System.Drawing ImageFormat. The static helpers give a MIME type for a format
 * and write an XtraReport to a file path or a stream.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ObvaTo.Data
{
    public class FileFormatInfo
    {
        /// <summary>
        /// Keyed by FileFormatEnum and filled with fifteen entries. Enum values that only appear in
        /// the switches below, such as MemoryBmp, Emf, Gif or Tiff, have no entry, so indexing
        /// Formats with them throws KeyNotFoundException.
        /// </summary>
        public static ReadOnlyDictionary<FileFormatEnum, FileFormatInfo> Formats { get; private set; }

        /// <summary>
        /// The formats offered for export or print, in display order.
        /// </summary>
        public static ReadOnlyCollection<FileFormatInfo> ExportPrintFormats { get; private set; }

        /// <summary>
        /// Formats must be assigned before the subset list is built, because that list reads its
        /// entries back through the Formats indexer.
        /// </summary>
        static FileFormatInfo()
        {
            // ToDictionary throws ArgumentException if two entries share a Format value.
            // Extensions may repeat across entries: Htm and Brarerel both list "htm".
            var dict = new FileFormatInfo[]
            {
                new FileFormatInfo(FileFormatEnum.Xls, "Книга Excel 93-2003", "Книга Excel 93-2003 (*.xls)", new string[] { "xls" }),
                new FileFormatInfo(FileFormatEnum.Xlsx, "Книга Excel", "Книга Excel (*.xlsx)", new string[] { "xlsx" }),
                new FileFormatInfo(FileFormatEnum.Rtf, "Текст в формате RTF", "Текст в формате RTF (*.rtf)", new string[] { "rtf" }),
                new FileFormatInfo(FileFormatEnum.Txt, "Текстовый файл", "Текстовый файл (*.txt)", new string[] { "txt" }),
                new FileFormatInfo(FileFormatEnum.Htm, "Веб страница", "Веб страница (*.htm)", new string[] { "htm" }),
                new FileFormatInfo(FileFormatEnum.Pdf, "Файлы Adobe PDF", "Файлы Adobe PDF (*.pdf)", new string[] { "pdf" }),
                new FileFormatInfo(FileFormatEnum.Csv, "CSV (разделители - запятые)", "CSV (разделители - запятые) (*.csv)", new string[] { "csv" }),
                new FileFormatInfo(FileFormatEnum.Mht, "Веб-архив", "Веб-архив (*.mht)", new string[] { "mht" }),
                new FileFormatInfo(FileFormatEnum.Xps, "Документ XPS", "Документ XPS (*.xps)", new string[] { "xps" }),
                new FileFormatInfo(FileFormatEnum.Prnx, "Внутренний формат", "Внутренний формат (*." + VspGlobal.FileExtentions.ReportDocument + ")", new string[] { VspGlobal.FileExtentions.ReportDocument }),
                new FileFormatInfo(FileFormatEnum.Bmp, "Графический файл BMP", "Графический файл BMP (*.bmp)", new string[] { "bmp" }),
                new FileFormatInfo(FileFormatEnum.Png, "Графический файл PNG", "Графический файл PNG (*.png)", new string[] { "png" }),
                new FileFormatInfo(FileFormatEnum.Jpeg, "Графический файл JPEG", "Графический файл JPEG (*.jpg, *.jpeg)", new string[] { "jpg", "jpeg" }),
                new FileFormatInfo(FileFormatEnum.Brarerel, "Отчет в формате МОЭК", "Отчет в формате МОЭК (*.html)", new string[] { "htm", "html" }),
                new FileFormatInfo(FileFormatEnum.Zip, "Архив в формате ZIP", "Архив в формате ZIP (*.zip)", new string[] { "zip" }),
            }.ToDictionary(k => k.Format, v => v);

            FileFormatInfo.Formats = new ReadOnlyDictionary<FileFormatEnum, FileFormatInfo>(dict);

            // Prnx comes first, then Pdf, Xls, Xlsx, Htm, Mht, Rtf and Csv. Txt, Xps, the image
            // formats, Brarerel and Zip are left out.
            var lst = new List<FileFormatInfo>
            {
                Formats[FileFormatEnum.Prnx],
                Formats[FileFormatEnum.Pdf],
                Formats[FileFormatEnum.Xls],
                Formats[FileFormatEnum.Xlsx],
                Formats[FileFormatEnum.Htm],
                Formats[FileFormatEnum.Mht],
                Formats[FileFormatEnum.Rtf],
                Formats[FileFormatEnum.Csv],
            };

            FileFormatInfo.ExportPrintFormats = new ReadOnlyCollection<FileFormatInfo>(lst);
        }

        /// <summary>
        /// Private, so the static constructor creates the only instances. The extension array must
        /// be non-null, because Select runs on it right away.
        /// </summary>
        private FileFormatInfo(FileFormatEnum format, string displayName, string dialogFilter, string[] fileExtentions)
        {
            this.Format = format;
            this.DisplayName = displayName;
            this.DialogFilter = dialogFilter;
            this.FileExtentions = fileExtentions;
            // Each extension gets a "*." prefix, and the results are passed to StringHelper.Concat
            // with ";" as the separator. For Jpeg, {"jpg", "jpeg"} becomes "*.jpg" and "*.jpeg"
            // before joining.
            this.FilterFileExtentions = StringHelper.Concat(this.FileExtentions.Select(c => "*." + c).ToArray(), ";");
            // Uses the first listed extension, so Jpeg defaults to "jpg" and Brarerel to "htm". An
            // empty array gives an empty string.
            this.DefaultFileExtention = this.FileExtentions.FirstOrDefault() ?? string.Empty;
        }

        public FileFormatEnum Format { get; private set; }

        public string DisplayName { get; private set; }

        public string DialogFilter { get; private set; }

        public string[] FileExtentions { get; private set; }

        public string FilterFileExtentions { get; private set; }

        public string DefaultFileExtention { get; private set; }

        public override string ToString()
        {
            // Produces the enum member name, " - ", then the display name.
            return this.Format.ToString() + " - " + this.DisplayName;
        }

        /// <summary>
        /// Returns null for formats without a DevExpress export format, such as Brarerel and Zip.
        /// </summary>
        public ExportFormat? DevExportFormat
        {
            get
            {
                // Txt and Xps map directly even though they are not in ExportPrintFormats. All ten
                // image-like values collapse to ExportFormat.Image, so DevImageFormat is needed to
                // tell them apart.
                switch (this.Format)
                {
                    case FileFormatEnum.Pdf:
                        return ExportFormat.Pdf;

                    case FileFormatEnum.Htm:
                        return ExportFormat.Htm;

                    case FileFormatEnum.Mht:
                        return ExportFormat.Mht;

                    case FileFormatEnum.Rtf:
                        return ExportFormat.Rtf;

                    case FileFormatEnum.Xls:
                        return ExportFormat.Xls;

                    case FileFormatEnum.Xlsx:
                        return ExportFormat.Xlsx;

                    case FileFormatEnum.Csv:
                        return ExportFormat.Csv;

                    case FileFormatEnum.Txt:
                        return ExportFormat.Txt;

                    case FileFormatEnum.Xps:
                        return ExportFormat.Xps;

                    case FileFormatEnum.Prnx:
                        return ExportFormat.Prnx;

                    case FileFormatEnum.MemoryBmp:
                    case FileFormatEnum.Bmp:
                    case FileFormatEnum.Emf:
                    case FileFormatEnum.Wmf:
                    case FileFormatEnum.Gif:
                    case FileFormatEnum.Jpeg:
                    case FileFormatEnum.Png:
                    case FileFormatEnum.Tiff:
                    case FileFormatEnum.Exif:
                    case FileFormatEnum.Icon:
                        return ExportFormat.Image;

                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Gives the GDI+ image format for the image-like values and null for every other format,
        /// Png and Jpeg included only as image cases.
        /// </summary>
        public System.Drawing.Imaging.ImageFormat DevImageFormat
        {
            get
            {
                switch (this.Format)
                {
                    case FileFormatEnum.MemoryBmp:
                        return System.Drawing.Imaging.ImageFormat.MemoryBmp;

                    case FileFormatEnum.Bmp:
                        return System.Drawing.Imaging.ImageFormat.Bmp;

                    case FileFormatEnum.Emf:
                        return System.Drawing.Imaging.ImageFormat.Emf;

                    case FileFormatEnum.Wmf:
                        return System.Drawing.Imaging.ImageFormat.Wmf;

                    case FileFormatEnum.Gif:
                        return System.Drawing.Imaging.ImageFormat.Gif;

                    case FileFormatEnum.Jpeg:
                        return System.Drawing.Imaging.ImageFormat.Jpeg;

                    case FileFormatEnum.Png:
                        return System.Drawing.Imaging.ImageFormat.Png;

                    case FileFormatEnum.Tiff:
                        return System.Drawing.Imaging.ImageFormat.Tiff;

                    case FileFormatEnum.Exif:
                        return System.Drawing.Imaging.ImageFormat.Exif;

                    case FileFormatEnum.Icon:
                        return System.Drawing.Imaging.ImageFormat.Icon;

                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Fixed mapping for five formats. The others, such as Rtf, Mht, Txt, Prnx or images, fall
        /// through to the generic binary type.
        /// </summary>
        public static string GetMimeMediaType(FileFormatEnum fileFormat)
        {
            switch (fileFormat)
            {
                case FileFormatEnum.Csv:
                    return "text/csv";

                case FileFormatEnum.Htm:
                    return "text/html";

                case FileFormatEnum.Pdf:
                    return "application/pdf";

                case FileFormatEnum.Xls:
                case FileFormatEnum.Xlsx:
                    // Xlsx shares the older Excel media type with Xls.
                    return "application/vnd.ms-excel";

                case FileFormatEnum.Zip:
                    return "application/zip";
            }

            return "application/octet-stream";
        }

        public static string[] GetMimeMediaTypeParts(FileFormatEnum fileFormat)
        {
            // Splits at the slash into type and subtype, so Pdf gives {"application", "pdf"} and
            // Brarerel gives {"application", "octet-stream"}.
            return GetMimeMediaType(fileFormat).Split('/');
        }

        /// <summary>
        /// Seven formats have a dedicated XtraReport export call that writes to the path.
        /// </summary>
        public static void ExportReport(XtraReport report, FileFormatEnum exportFormat, string filePath)
        {
            switch (exportFormat)
            {
                case FileFormatEnum.Pdf:
                    report.ExportToPdf(filePath);
                    break;
                case FileFormatEnum.Xls:
                    report.ExportToXls(filePath);
                    break;
                case FileFormatEnum.Xlsx:
                    report.ExportToXlsx(filePath);
                    break;
                case FileFormatEnum.Htm:
                    report.ExportToHtml(filePath);
                    break;
                case FileFormatEnum.Mht:
                    report.ExportToMht(filePath);
                    break;
                case FileFormatEnum.Rtf:
                    report.ExportToRtf(filePath);
                    break;
                case FileFormatEnum.Csv:
                    report.ExportToCsv(filePath);
                    break;
                default:
                    // Every other value, including Prnx, Txt, Xps, images, Brarerel and Zip, lands
                    // here and saves the report's printing-system document as it is.
                    report.PrintingSystem.SaveDocument(filePath);
                    break;
            }
        }

        /// <summary>
        /// Same dispatch as the path overload, but it writes into a stream the caller supplies.
        /// </summary>
        public static void ExportReport(XtraReport report, FileFormatEnum exportFormat, System.IO.Stream stream)
        {
            switch (exportFormat)
            {
                case FileFormatEnum.Pdf:
                    report.ExportToPdf(stream);
                    break;
                case FileFormatEnum.Xls:
                    report.ExportToXls(stream);
                    break;
                case FileFormatEnum.Xlsx:
                    report.ExportToXlsx(stream);
                    break;
                case FileFormatEnum.Htm:
                    report.ExportToHtml(stream);
                    break;
                case FileFormatEnum.Mht:
                    report.ExportToMht(stream);
                    break;
                case FileFormatEnum.Rtf:
                    report.ExportToRtf(stream);
                    break;
                case FileFormatEnum.Csv:
                    report.ExportToCsv(stream);
                    break;
                default:
                    report.PrintingSystem.SaveDocument(stream);
                    break;
            }
        }
    }
}
