/*
 * Wraps a DevExpress PrintingSystem and PrintableComponentLink so a form can print, preview, set
 * up pages for and export whatever IBasePrintable is assigned to Component. Page settings and
 * margins forward straight to the link, while header and footer text, fonts and the two scaling
 * values are kept on the helper and applied by Init. Print, preview, page setup and export each
 * run Init first to rebuild the document. CreateMenu adds an export submenu to a DevExpress Bar;
 * each item carries a FileFormatInfo in Tag, and a click raises BeforeExport and then runs Export,
 * which asks for a file name, writes the file and offers to open it.
 */
using System;
using System.ComponentModel;
using System.Linq;
using DevExpress.XtraPrinting;
using System.Drawing.Printing;
using System.Windows.Forms;
using ObvaTo;
using System.Diagnostics;
using DevExpress.XtraEditors;
using DevExpress.Export;
using DevExpress.Utils;
using DevExpress.Utils.Svg;
using DevExpress.XtraBars;
using ObvaTo.Data;
using System.Drawing;

namespace ObvaTo.Forms
{
    public class VspPrintHelper : Component
    {
        /// <summary>
        /// Runs once, before the class is first used, and sets the process-wide DevExpress default
        /// export type to DataAware, so it applies to other DevExpress exports in the application
        /// as well.
        /// </summary>
        static VspPrintHelper()
        {
            DevExpress.Export.ExportSettings.DefaultExportType = ExportType.DataAware;
        }
        /// <summary>
        /// Holds the Enabled value so it can be applied to barItemExport, which stays null until
        /// CreateMenu runs.
        /// </summary>
        private bool enabled = true;

        private DevExpress.XtraPrinting.PrintingSystem printSystem;
        private DevExpress.XtraPrinting.PrintableComponentLink Link1;

        /// <summary>
        /// Link1 must exist before the defaults below, since Landscape, PaperKind and the margin
        /// setters write straight into it. The margin defaults go through the cof conversion: Left
        /// = 20 stores Round(20 × 3.937...) = 79 in Link1.Margins.Left.
        /// </summary>
        public VspPrintHelper()
        {
            InitializeComponent();

            // Инициализация PrintingSystem.
            this.printSystem = new DevExpress.XtraPrinting.PrintingSystem();

            // Инициализация Link1.
            this.Link1 = new DevExpress.XtraPrinting.PrintableComponentLink(this.printSystem);
            this.Link1.AfterCreateAreas += new EventHandler(Link1_AfterCreateAreas);
            this.Link1.BeforeCreateAreas += new EventHandler(Link1_BeforeCreateAreas);

            this.Landscape = true;
            this.Bottom = 10;
            this.Top = 10;
            this.Left = 20;
            this.Right = 10;
            this.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.FontHeader = new Font("Microsoft Sans Serif", 12, FontStyle.Bold);
            this.FontFooter = new Font("Microsoft Sans Serif", 10);
            this.AutoFitToPagesWidth = 1;
            this.ScaleFactor = 100;
            this.ExportFileName = "Document";
        }

        /// <summary>
        /// Adding itself to the container lets the container dispose this component together with
        /// its other members.
        /// </summary>
        public VspPrintHelper(IContainer container)
            : this()
        {
            container.Add(this);
        }

        /// <summary>
        /// Font given to the RichTextBox that Init uses to build the RTF report header; FontFooter
        /// plays the same role for the footer.
        /// </summary>
        [Browsable(true)]
        public Font FontHeader
        {
            get;
            set;
        }

        public Font FontFooter
        {
            get;
            set;
        }

        /// <summary>
        /// Init renders whatever is assigned here when it calls CreateDocument on the link.
        /// </summary>
        public IBasePrintable Component
        {
            get
            {
                return Link1.Component;
            }
            set
            {
                Link1.Component = value;
            }
        }

        public string ExportFileName
        {
            get;
            set;
        }

        /// <summary>
        /// Plain text that Init turns into RTF; when the IsNullOrWhiteSpace check is true, no
        /// header is added. ReportFooter works the same way for the footer.
        /// </summary>
        public string ReportHeader
        { get; set; }

        public string ReportFooter
        { get; set; }

        /// <summary>
        /// Relayed from the link's BeforeCreateAreas, which fires during CreateDocument in Init;
        /// handlers receive this helper as sender, not the link.
        /// </summary>
        [Browsable(true)]
        public event EventHandler BeforeCreatDocument;

        [Browsable(true)]
        public event EventHandler AfterCreatDocument;

        /// <summary>
        /// Raised by an export menu click before the save dialog opens; a handler that sets Cancel
        /// stops the export.
        /// </summary>
        [Browsable(true)]
        public event System.ComponentModel.CancelEventHandler BeforeExport;

        private void Link1_BeforeCreateAreas(object sender, EventArgs e)
        {
            if(BeforeCreatDocument != null)
                BeforeCreatDocument(this, new EventArgs());
        }

        private void Link1_AfterCreateAreas(object sender, EventArgs e)
        {
            if (AfterCreatDocument != null)
                AfterCreatDocument(this, new EventArgs());
        }

        public bool Landscape
        {
            get
            {
                return Link1.Landscape;
            }
            set
            {
                Link1.Landscape = value;
            }
        }

        public PaperKind PaperKind
        {
            get
            {
                return Link1.PaperKind;
            }
            set
            {
                Link1.PaperKind = value;
            }
        }

        /// <summary>
        /// A value set before CreateMenu is kept in enabled and applied when the submenu is built;
        /// after that, the current submenu is updated at once.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return this.enabled;
            }
            set
            {
                this.enabled = value;
                if (barItemExport != null)
                    barItemExport.Enabled = this.enabled;
            }
        }

        /// <summary>
        /// Factor between the doubles exposed by the margin properties and the integers in
        /// Link1.Margins. Storing rounds to an integer, so values don't always round-trip: Bottom =
        /// 10 stores Round(39.37) = 39, and reading returns Round(39 / 3.937..., 2) = 9.91.
        /// </summary>
        const double cof = 3.937007874015748;

        public double Bottom
        {
            get
            {
                return Math.Round(Link1.Margins.Bottom / cof, 2);
            }
            set
            {
                Link1.Margins.Bottom = (int)Math.Round(value * cof);
            }
        }

        public Double Top
        {
            get
            {
                return Math.Round(Link1.Margins.Top / cof, 2);
            }
            set
            {
                Link1.Margins.Top = (int)Math.Round(value * cof);
            }
        }

        public double Left
        {
            get
            {
                return Math.Round(Link1.Margins.Left / cof, 2);
            }
            set
            {
                Link1.Margins.Left = (int)Math.Round(value * cof);
            }
        }

        public double Right
        {
            get
            {
                return Math.Round(Link1.Margins.Right / cof, 2);
            }
            set
            {
                Link1.Margins.Right = (int)Math.Round(value * cof);
            }
        }

        /// <summary>
        /// Number of pages wide to fit the document into; any value above zero makes Init use it
        /// and ignore ScaleFactor, while zero or less selects ScaleFactor.
        /// </summary>
        public int AutoFitToPagesWidth
        {
            get;
            set;
        }

        /// <summary>
        /// Percentage that Init turns into a fraction: 150 becomes 1.5.
        /// </summary>
        public float ScaleFactor
        {
            get;
            set;
        }

        /// <summary>
        /// Rebuilds the document from Component, then applies scaling unless BlockScale is true.
        /// ShowPageSetup and the XLS/XLSX exports pass true, so those leave AutoFitToPagesWidth and
        /// ScaleFactor unapplied.
        /// </summary>
        private void Init(bool BlockScale=false)
        {
            // Cleared on every call so a header or footer that has since been emptied is not kept
            // from the previous build.
            this.Link1.RtfReportHeader = null;
            this.Link1.RtfReportFooter = null;

            if (!ReportHeader.IsNullOrWhiteSpace())
            {
                // The RichTextBox only serves to turn the plain text and chosen font into RTF; the
                // line break appended after the text leaves an empty line below the header.
                RichTextBox rtb = new RichTextBox();

                rtb.Font = FontHeader;
                rtb.AppendText(ReportHeader);
                rtb.SelectionAlignment = HorizontalAlignment.Left;
                rtb.AppendText("\n");

                this.Link1.RtfReportHeader = rtb.Rtf;
            }


            if (!ReportFooter.IsNullOrWhiteSpace())
            {
                RichTextBox rtb = new RichTextBox();

                rtb.Font = FontFooter;
                // The footer gets its line break first, so the blank line falls between the
                // content and the footer text.
                rtb.AppendText("\n");
                rtb.AppendText(ReportFooter);
                rtb.SelectionAlignment = HorizontalAlignment.Left;
                rtb.SelectionBackColor = Color.White;

                this.Link1.RtfReportFooter = rtb.Rtf;
            }

            // Create the report.
            this.Link1.CreateDocument();

            // Scaling is set on the document just built by CreateDocument; AutoFitToPagesWidth
            // takes precedence whenever it is above zero.
            if (!BlockScale)
            {
                if (AutoFitToPagesWidth > 0)
                    this.printSystem.Document.AutoFitToPagesWidth = AutoFitToPagesWidth;
                else
                    this.printSystem.Document.ScaleFactor = ScaleFactor / 100f;
            }
        }

        public void ShowPageSetup()
        {
            this.Init(true);
            this.printSystem.PageSetup();
        }

        /// <summary>
        /// Rebuilds with scaling applied, then opens the print dialog for the same printing system.
        /// </summary>
        public void Print()
        {
            this.Init(false);
            this.Link1.PrintingSystem.PrintDlg();
        }

        public void ShowPreview()
        {
            this.Init(false);
            this.Link1.ShowPreview();
        }

        /// <summary>
        /// Opens the scale dialog seeded with the current values. The result is cast with as, so
        /// when null or anything other than a Tuple&lt;int, float&gt; comes back, the current
        /// settings stay as they were. New values take effect on the next Init.
        /// </summary>
        public void ShowScale()
        {
            Tuple<int, float> scales = VspFormManager.OpenForm<VspFormScale>(VspFormManager.MainForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, new Tuple<int, float>(this.AutoFitToPagesWidth, (float)this.ScaleFactor)) as Tuple<int, float>;
            if (scales != null)
            {
                this.AutoFitToPagesWidth = scales.Item1;
                this.ScaleFactor = scales.Item2;
            }
        }

        /// <summary>
        /// Asks for a target file, rebuilds the document and writes it in the chosen format; only
        /// after a successful write does it offer to open the file.
        /// </summary>
        public void Export(FileFormatInfo fileFormatInfo)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.OverwritePrompt = true;
            dlg.AddExtension = true;
            if (ExportFileName != null)
                dlg.FileName = FileHelper.GetCorrectFileName(ExportFileName);
            dlg.Title = "Экспорт";
            dlg.Filter = fileFormatInfo.DialogFilter + "|" + fileFormatInfo.FilterFileExtentions;

            dlg.DefaultExt = fileFormatInfo.DefaultFileExtention;

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // Spreadsheet exports skip the scaling step in Init; every other format is built
                // with the current scaling.
                if (fileFormatInfo.Format == FileFormatEnum.Xls || fileFormatInfo.Format == FileFormatEnum.Xlsx)
                {
                    this.Init(true);
                }
                else
                {
                    this.Init(false);
                }

                try
                {
                    switch (fileFormatInfo.Format)
                    {
                        case FileFormatEnum.Xls:
                            this.Link1.PrintingSystem.ExportToXls(dlg.FileName);
                            break;
                        case FileFormatEnum.Xlsx:
                            this.Link1.PrintingSystem.ExportToXlsx(dlg.FileName);
                            break;
                        case FileFormatEnum.Rtf:
                            this.Link1.PrintingSystem.ExportToRtf(dlg.FileName);
                            break;
                        case FileFormatEnum.Txt:
                            this.Link1.PrintingSystem.ExportToText(dlg.FileName);
                            break;
                        case FileFormatEnum.HTML:
                            this.Link1.PrintingSystem.ExportToHtml(dlg.FileName);
                            break;
                        case FileFormatEnum.Pdf:
                            this.Link1.PrintingSystem.ExportToPdf(dlg.FileName);
                            break;
                        case FileFormatEnum.Csv:
                            this.Link1.PrintingSystem.ExportToCsv(dlg.FileName);
                            break;
                        case FileFormatEnum.Mht:
                            this.Link1.PrintingSystem.ExportToMht(dlg.FileName);
                            break;
                        case FileFormatEnum.Prnx:
                            this.Link1.PrintingSystem.SaveDocument(dlg.FileName);
                            break;
                        case FileFormatEnum.Bmp:
                            this.Link1.PrintingSystem.ExportToImage(dlg.FileName, fileFormatInfo.DevImageFormat);
                            break;
                        case FileFormatEnum.Png:
                            this.Link1.PrintingSystem.ExportToImage(dlg.FileName, fileFormatInfo.DevImageFormat);
                            break;
                        case FileFormatEnum.Jpeg:
                            this.Link1.PrintingSystem.ExportToImage(dlg.FileName, fileFormatInfo.DevImageFormat);
                            break;
                    }
                }
                catch (Exception e)
                {
                    // Any failure is reported and ends the export before the open prompt; only an
                    // IOException adds its own message to the text.
                    string errText = "Не удалось экспортировать данные в файл.";
                    if (e is System.IO.IOException)
                        errText = errText + "\r\n" + e.Message;
                    XtraMessageBox.Show(VspFormManager.MainForm, errText, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                

                if (XtraMessageBox.Show(VspFormManager.MainForm, "Открыть файл?", VspFormManager.AppCaptionName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // With UseShellExecute the shell opens the saved path with the program
                    // associated with its extension; a failure only shows a message.
                    Process process = new Process();
                    process.StartInfo.UseShellExecute = true;
                    process.StartInfo.FileName = dlg.FileName;
                    try
                    {
                        process.Start();
                    }
                    catch
                    {
                        XtraMessageBox.Show(VspFormManager.MainForm, "Не удалось открыть файл.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Uses a default set of formats: PDF, RTF, XLSX, CSV and plain text.
        /// </summary>
        public void CreateMenu(Bar bar, BarItem beforeBarItem = null)
        {
            CreateMenu(bar, new []{FileFormatEnum.Pdf, FileFormatEnum.Rtf, FileFormatEnum.Xlsx, FileFormatEnum.Csv, FileFormatEnum.Txt}, beforeBarItem);
        }

        public void CreateMenu(Bar bar, FileFormatEnum[] fileFormats, BarItem beforeBarItem = null)
        {
            // Makes the bar manager finish initializing before its links are searched and new
            // items are added.
            bar.Manager.ForceInitialize();

            // Picks the link of beforeBarItem that sits on this bar, if any, so the new submenu is
            // inserted ahead of it.
            BarItemLink beforeItemLink = null;
            if (beforeBarItem != null)
                beforeItemLink = beforeBarItem.Links.FirstOrDefault(it => it.Bar == bar);

            
            // Each call creates a new submenu and replaces barItemExport, so Enabled afterwards
            // controls only the most recent one.
            barItemExport = new BarSubItem(bar.Manager, "Экспорт", -1);
            barItemExport.ImageOptions.SvgImage = ObvaTo.Forms.Properties.Resources.Common_ExportFile;
            barItemExport.PaintStyle = BarItemPaintStyle.CaptionGlyph;
            // BeginGroup draws a group separator before the submenu.
            bar.ItemLinks.Insert(beforeItemLink, barItemExport).BeginGroup = true;

            foreach (var fileFormat in fileFormats)
            {
                // Formats for which AddBarItemExportTo returns null are left out of the menu; Tag
                // carries the FileFormatInfo that exportTo_ItemClick later passes to Export.
                FileFormatInfo fileFormatInfo = FileFormatInfo.Formats[fileFormat];
                BarItem bi = AddBarItemExportTo(bar, fileFormatInfo);
                if (bi != null)
                {
                    bi.Tag = fileFormatInfo;
                    bi.ItemClick += exportTo_ItemClick;
                    barItemExport.ItemLinks.Add(bi);
                }
            }


            // The recorded flag is applied to the new submenu, so a value set before this call
            // takes effect.
            barItemExport.Enabled = enabled;
        }

        /// <summary>
        /// Opens the preview through ShowPreview, which rebuilds the document with scaling first.
        /// </summary>
        private void barItemPreview_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.ShowPreview();
        }

        /// <summary>
        /// Returns a button with the format's icon and caption, or null for any format without a
        /// case below, which tells the caller to skip it.
        /// </summary>
        private BarItem AddBarItemExportTo(Bar bar, FileFormatInfo fileFormatInfo)
        {
            SvgImage svgImage = null;
            string capt = null;

            switch (fileFormatInfo.Format)
            {
                case FileFormatEnum.Pdf:
                    svgImage = ObvaTo.Forms.Properties.Resources.FileFormat_PDF;
                    capt = "PDF";
                    break;
                case FileFormatEnum.HTML:
                    svgImage = ObvaTo.Forms.Properties.Resources.FileFormat_HTML;
                    capt = "HTML";
                    break;
                case FileFormatEnum.Mht:
                    svgImage = ObvaTo.Forms.Properties.Resources.FileFormat_MHT;
                    capt = "MHT";
                    break;
                case FileFormatEnum.Rtf:
                    svgImage = ObvaTo.Forms.Properties.Resources.FileFormat_RTF;
                    capt = "RTF";
                    break;
                case FileFormatEnum.Xls:
                    svgImage = ObvaTo.Forms.Properties.Resources.FileFormat_XLS;
                    capt = "XLS";
                    break;
                case FileFormatEnum.Xlsx:
                    svgImage = ObvaTo.Forms.Properties.Resources.FileFormat_XLSX;
                    capt = "XLSX";
                    break;
                case FileFormatEnum.Csv:
                    svgImage = ObvaTo.Forms.Properties.Resources.FileFormat_CSV;
                    capt = "CSV";
                    break;
                case FileFormatEnum.Txt:
                    svgImage = ObvaTo.Forms.Properties.Resources.FileFormat_TXT;
                    capt = "Текстовый файл";
                    break;
                case FileFormatEnum.Xps:
                    svgImage = ObvaTo.Forms.Properties.Resources.FileFormat_XPS;
                    capt = "XPS";
                    break;
                case FileFormatEnum.Prnx:
                    svgImage = ObvaTo.Forms.Properties.Resources.FileFormat_PRNX;
                    capt = "Внутренний формат";
                    break;
                case FileFormatEnum.Bmp:
                    svgImage = ObvaTo.Forms.Properties.Resources.FileFormat_BMP;
                    capt = "Графический файл BMP";
                    break;
                case FileFormatEnum.Png:
                    svgImage = ObvaTo.Forms.Properties.Resources.FileFormat_PNG;
                    capt = "Графический файл PNG";
                    break;
                case FileFormatEnum.Jpeg:
                    svgImage = ObvaTo.Forms.Properties.Resources.FileFormat_JPEG;
                    capt = "Графический файл JPEG";
                    break;
            }

            if (svgImage != null && capt != null)
            {
                BarButtonItem bi = new BarButtonItem(bar.Manager, capt, -1);
                bi.ImageOptions.SvgImage = svgImage;
                return bi;
            }
            return null;

        }


        private void exportTo_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Cancel starts as false, so the export goes ahead unless a BeforeExport handler sets
            // it.
            System.ComponentModel.CancelEventArgs ce = new System.ComponentModel.CancelEventArgs(false);

            BeforeExport?.Invoke(this, ce);
            if (!ce.Cancel)
                this.Export((FileFormatInfo)e.Item.Tag);
        }

        /// <summary>
        /// Null until CreateMenu runs, which is why the Enabled setter checks it before use.
        /// </summary>
        public BarSubItem barItemExport
        {
            get;
            private set;
        }

        /// <summary> 
        /// Обязательная переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный при проектировании компонентов

        /// <summary> 
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
