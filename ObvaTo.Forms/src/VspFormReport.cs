/*
 * Shows report documents and prints reports in batches. VspFormReport loads one of three things: a
 * saved document file given by path, a report built from ReportParameters, or a stored
 * DbReportFile. It keeps the resulting documents in Reports and shows them as tab-separated page
 * rows in a read-only memo, and its print and save buttons act on every document in that list.
 * VspFormReportPrint uses BuildReport for each object of a model, sends each document to a file or
 * a printer as the parameters say, and then shows them all. Reports owns the documents and
 * disposes them together with the form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DevExpress.XtraReports.UI;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Просмотр отчета. Объект: ReportParameters (отчет строится по параметрам) или DbReportFile
	/// (сохраненный документ; файл другого формата открывается программой системы). Документ
	/// показывается строками страниц, его можно напечатать и сохранить в файл.
	/// </summary>
	public class VspFormReport : VspForm
	{
		private readonly MemoEdit memoDocument;
		protected readonly PanelControl PanelButtons;
		protected readonly List<XtraReport> Reports = new List<XtraReport>();

		public DbReportFile ReportFile { get; protected set; }
		public ReportObject ReportObject { get; protected set; }
		public ReportTypeEnum ReportType { get; protected set; }

		public VspFormReport()
		{
			Text = "Отчет";
			memoDocument = new MemoEdit { Dock = DockStyle.Fill, Name = "memoDocument" };
			memoDocument.Properties.ReadOnly = true;
			memoDocument.Properties.WordWrap = false;
			memoDocument.Font = new Font(FontFamily.GenericMonospace, 9F);
			PanelButtons = new PanelControl { Dock = DockStyle.Top, Height = 34, Name = "panelButtons" };
			var butPrint = new SimpleButton { Text = "Печать...", Location = new Point(6, 5), Size = new Size(100, 23) };
			var butExport = new SimpleButton { Text = "Сохранить...", Location = new Point(112, 5), Size = new Size(100, 23) };
			// Each document gets its own print dialog; a document whose PrintingSystem is not of
			// that type is skipped.
			butPrint.Click += (s, e) => Reports.ForEach(it => (it.PrintingSystem as DevExpress.XtraPrinting.PrintingSystem)?.PrintDlg());
			butExport.Click += (s, e) => Export();
			PanelButtons.Controls.Add(butPrint);
			PanelButtons.Controls.Add(butExport);
			Controls.Add(memoDocument);
			Controls.Add(PanelButtons);
			ClientSize = new Size(800, 600);
		}

		protected override void OnLoadData()
		{
			// A string as the first object is taken as a file path. This branch needs neither the
			// rights check nor a data session.
			if (Params.Objects.FirstOrDefault() is string fileName)
			{
				// A saved document file (the report viewer, ObvaTo.ReportViewer): shown without the application service.
				var document = new XtraReport();
				using (var fs = File.OpenRead(fileName))
					document.PrintingSystem.LoadDocument(fs);
				Reports.Add(document);
				ShowDocuments();
				IsDataLoaded = true;
				return;
			}
			// Throws when the user lacks the Report right, before any session is opened.
			VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.Report);
			DataSession = VspClient.Default.CreateSessionBag(true);
			var parameters = Params.Objects.OfType<ReportParameters>().FirstOrDefault();
			var reportFile = Params.Objects.OfType<DbReportFile>().FirstOrDefault();
			if (parameters != null)
			{
				ReportObject = parameters.ReportObject;
				ReportType = parameters.ReportType;
				Reports.Add(BuildReport(DataSession, parameters));
			}
			else if (reportFile != null)
			{
				ReportFile = reportFile;
				var dbReportFile = DataSession.SessionSpDef.GetObjectByKey<DbReportFile>(reportFile.Id, true);
				// The report type is None when the file is not linked to a report.
				ReportType = dbReportFile.ReportId != null ? (ReportTypeEnum)dbReportFile.ReportId.ReportType : ReportTypeEnum.None;
				var document = LoadDocument(dbReportFile);
				if (document == null)
				{
					// Not a report document: the file is given to the program the system opens it with.
					BeginInvoke(new Action(Close));
					return;
				}
				Reports.Add(document);
			}
			ShowDocuments();
			IsDataLoaded = true;
		}

		/// <summary>Строит документ отчета по параметрам (как служба отчетов ObvaTo.Services.DataService).</summary>
		internal static XtraReport BuildReport(VspDataSessionBase session, ReportParameters parameters)
		{
			// The parameters are cloned so the caller's copy stays untouched, and the report
			// object is rebound to this session.
			parameters = (ReportParameters)parameters.Clone();
			parameters.ReportObject = parameters.ReportObject.CloneToSession(session.SessionSpDef);
			// A DbReportId of 0 picks the object's default report, and the chosen Id is written
			// back into the clone.
			var dbReport = parameters.DbReportId != 0
				? session.SessionSpDef.GetObjectByKey<DbReport>(parameters.DbReportId, true)
				: session.SessionSpDef.GetDefaultReport(parameters.ReportObject);
			if (dbReport == null)
				throw new Exception("Не задана форма отчета для " + parameters.ReportObject.Name);
			parameters.DbReportId = dbReport.Id;
			var reportInfo = ReportInfo.Load(FileStore.FromDatabase(dbReport));
			var report = XtraReport.FromStream(reportInfo.Template, true);
			// A base report has its content generated from the parameters before the data is
			// prepared.
			if (dbReport.ReportIsBase())
				ReportHelper.CreateReport(parameters, report);
			var reportDataSet = ReportHelper.CreateReportDataSet(reportInfo, parameters);
			ReportHelper.PrepareReport(true, session, report, reportDataSet, reportInfo, parameters, false);
			report.CreateDocument();
			// The name is set on the document that CreateDocument produced, so this step must come
			// after it.
			report.PrintingSystem.Document.Name = ReportHelper.GetDocumentName(session.SessionSpDef, ReportHelper.GetReportObjectBag(session.SessionSpDef, parameters), parameters);
			return report;
		}

		private static XtraReport LoadDocument(DbReportFile reportFile)
		{
			// Only Prnx files are loaded as documents. With FilePath storage, an existing file on
			// disk replaces the stored bytes. Any other content is opened by the shell, either at
			// its stored path or from a temp file named after the format's extension ("dat" if the
			// format is unknown). Null is returned whenever no document was loaded.
			var isDocument = (FileFormatEnum)reportFile.FileFormat == FileFormatEnum.Prnx;
			byte[] data = reportFile.Data;
			string path = null;
			if ((ReportTaskStoreTypeEnum)reportFile.StoreType == ReportTaskStoreTypeEnum.FilePath)
			{
				path = reportFile.FilePath;
				if (isDocument && File.Exists(path))
					data = File.ReadAllBytes(path);
			}
			if (isDocument && data != null)
			{
				var report = new XtraReport();
				using (var ms = new MemoryStream(data))
					report.PrintingSystem.LoadDocument(ms);
				return report;
			}
			if (path == null && data != null)
			{
				var extension = FileFormatInfo.Formats.TryGetValue((FileFormatEnum)reportFile.FileFormat, out var format) ? format.DefaultFileExtention : "dat";
				// A new GUID name keeps each temp file unique.
				path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "." + extension);
				File.WriteAllBytes(path, data);
			}
			if (path != null)
				Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
			return null;
		}

		protected void ShowDocuments()
		{
			// Rows from every page of every document are flattened: cells are joined by tabs and
			// rows by new lines.
			var lines = Reports.SelectMany(it => it.PrintingSystem.Pages.SelectMany(p => p.Rows))
				.Select(row => string.Join("\t", row));
			memoDocument.Text = string.Join(Environment.NewLine, lines);
			// The document name goes into the title only when exactly one document is shown.
			var name = Reports.Count == 1 ? Reports[0].PrintingSystem.Document.Name : null;
			Text = StringHelper.IsNullOrWhiteSpace(name) ? "Отчет" : "Отчет - " + name;
		}

		private void Export()
		{
			var formats = FileFormatInfo.ExportPrintFormats;
			// One dialog is reused for each document in turn. Cancelling stops the remaining
			// exports, and FilterIndex is 1-based, hence the -1.
			using (var dialog = new SaveFileDialog { Filter = string.Join("|", formats.Select(it => it.DialogFilter)), OverwritePrompt = true })
			{
				foreach (var report in Reports)
				{
					dialog.FileName = FileHelper.GetCorrectFileName(report.PrintingSystem.Document.Name ?? "Отчет");
					if (dialog.ShowDialog(this) != DialogResult.OK)
						return;
					FileFormatInfo.ExportReport(report, formats[dialog.FilterIndex - 1].Format, dialog.FileName);
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			// The form owns the documents in Reports, so it disposes them here.
			if (disposing)
				Reports.ForEach(it => it.Dispose());
			base.Dispose(disposing);
		}
	}

	/// <summary>
	/// Печать (вывод) отчетов по нескольким объектам. Объекты: модель (список объектов отчета,
	/// список точек учета или приборов), ReportParameters и, для ведомости в формате МОЭК, BrarerelReport.
	/// Документы строятся по каждому объекту и выводятся туда, куда указано в параметрах
	/// (в файлы или на принтер); без указания показываются в окне.
	/// </summary>
	public class VspFormReportPrint : VspFormReport
	{
		protected override void OnLoadData()
		{
			VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.Report);
			DataSession = VspClient.Default.CreateSessionBag(true);
			// ReportParameters must be among the objects; First throws otherwise.
			var parameters = Params.Objects.OfType<ReportParameters>().First();
			ReportType = parameters.ReportType;
			// The model is the first object that is neither the parameters nor a BrarerelReport.
			// If it gives no objects, the parameters' own object is used instead.
			var reportObjects = GetReportObjects(Params.Objects.FirstOrDefault(it => !(it is ReportParameters) && !(it is BrarerelReport)));
			if (reportObjects.Count == 0 && parameters.ReportObject != null)
				reportObjects.Add(parameters.ReportObject);

			// A BrarerelReport among the objects switches to saving one sheet per object, and the
			// form then closes without showing anything.
			if (Params.Objects.OfType<BrarerelReport>().Any())
			{
				// The MOEK sheet is written as HTML, one file per object.
				foreach (var reportObject in reportObjects)
				{
					var objectParameters = (ReportParameters)parameters.Clone();
					objectParameters.ReportObject = reportObject;
					VspFormCommonHelper.SaveBrarerelReport(true, objectParameters, false, null);
				}
				BeginInvoke(new Action(Close));
				return;
			}

			foreach (var reportObject in reportObjects)
			{
				var objectParameters = (ReportParameters)parameters.Clone();
				objectParameters.ReportObject = reportObject;
				var report = BuildReport(DataSession, objectParameters);
				// Destinations other than file and printer only keep the document for display.
				switch (parameters.ExportDest)
				{
					case ExportDestEnum.ToFile:
						var dir = VspUtils.GetNormalisedFullPath(parameters.ExportFilePath);
						// The file is named after the document plus the format's extension and
						// placed in the normalised export folder.
						var file = FileHelper.GetCorrectFilePath(dir, report.PrintingSystem.Document.Name + "." + parameters.ExportFormatInfo.DefaultFileExtention, true);
						FileFormatInfo.ExportReport(report, parameters.ExportFormatInfo.Format, file);
						break;
					case ExportDestEnum.ToPrinter:
						// An empty printer name is passed when no printer is set.
						report.Print(parameters.PrinterInfo?.Name ?? "");
						break;
				}
				Reports.Add(report);
			}
			ShowDocuments();
			IsDataLoaded = true;
		}

		/// <summary>
		/// Accepts a single object, a list, or a persistent object, which FromDb converts. Anything
		/// else, null included, gives an empty list.
		/// </summary>
		private static List<ReportObject> GetReportObjects(object model)
		{
			switch (model)
			{
				case ReportObject reportObject:
					return new List<ReportObject> { reportObject };
				case IEnumerable<ReportObject> list:
					return list.ToList();
				case PersistentBase dbObject:
					return new List<ReportObject> { ReportObject.FromDb(dbObject) };
				default:
					return new List<ReportObject>();
			}
		}
	}
}
