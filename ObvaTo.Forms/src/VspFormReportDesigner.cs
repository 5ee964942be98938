/*
 * An editor for a report form's name, description and XML layout text. OnLoadData checks the edit
 * right, takes the DesignReportInfo, and shows its template stream as UTF-8 text. OnOk writes the
 * fields back and saves the form in one of two ways: to a file, asking for a path when the form
 * has none, or to a DbReport record in its own unit of work. It then replaces DesignReport with
 * one that points at the store actually used, so callers can read where the form was saved.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Редактор отчетной формы: наименование, описание и макет (разметка XML шаблона).
	/// Объект - DesignReportInfo (описание, хранилище: файл или запись DbReport; пустой источник -
	/// новая форма). Сохраняет форму в ее хранилище.
	/// </summary>
	public class VspFormReportDesigner : VspFormDialog
	{
		private readonly TextEdit textName;
		private readonly MemoEdit memoDescription, memoLayout;

		internal DesignReportInfo DesignReport { get; private set; }

		public VspFormReportDesigner()
		{
			Text = "Отчетная форма";
			textName = AddField("Наименование:", new TextEdit());
			memoDescription = AddField("Описание:", new MemoEdit { Height = 40 });
			memoLayout = new MemoEdit { Dock = DockStyle.Fill, Name = "memoLayout" };
			memoLayout.Properties.WordWrap = false;
			memoLayout.Font = new Font(FontFamily.GenericMonospace, 9F);
			FieldsPanel.Dock = DockStyle.Top;
			FieldsPanel.Height = 90;
			Controls.Add(memoLayout);
			// The fields panel is docked to the top. Bringing the memo to the front makes its Fill
			// docking take the space left below the panel.
			memoLayout.BringToFront();
			ButOk.Text = "Сохранить";
			FormBorderStyle = FormBorderStyle.Sizable;
			ClientSize = new Size(800, 600);
		}

		protected override void OnLoadData()
		{
			VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.ReportEdit);
			DesignReport = Params.Objects.OfType<DesignReportInfo>().First();
			var report = DesignReport.Report;
			textName.Text = report.Name;
			memoDescription.Text = report.Description;
			if (report.Template != null)
			{
				// The stream is rewound before reading and again after, so the next reader starts
				// at the beginning.
				report.Template.Position = 0;
				memoLayout.Text = new StreamReader(report.Template, Encoding.UTF8).ReadToEnd();
				report.Template.Position = 0;
			}
			// System forms can be viewed but not saved, except in debug mode.
			ButOk.Enabled = !report.IsSystem || VspGlobal.IsDebug;
		}

		protected override bool OnOk()
		{
			if (StringHelper.IsNullOrWhiteSpace(textName.Text))
				return Warn(textName, "Наименование не может быть пустым.");
			var report = DesignReport.Report;
			report.Name = textName.Text;
			report.Description = memoDescription.Text;
			// The layout text replaces the whole template; a null text becomes an empty template.
			report.Template = new MemoryStream(Encoding.UTF8.GetBytes(memoLayout.Text ?? ""));

			var store = DesignReport.Store;
			if (store.Type == FileStoreTypeEnum.File)
			{
				if (store.Source == null)
				{
					using (var dialog = new SaveFileDialog { Filter = "Отчетная форма (*.xml)|*.xml|Все файлы (*.*)|*.*", FileName = report.Name })
					{
						// Cancelling returns false, so the dialog stays open and no file is
						// written.
						if (dialog.ShowDialog(this) != DialogResult.OK)
							return false;
						store = FileStore.FromFile(dialog.FileName);
					}
				}
				report.Save(store);
			}
			else
			{
				using (var session = VspClient.Default.CreateUnitOfWork(true))
				{
					// An existing record is fetched again in this unit of work; a form without a
					// record gets a new DbReport.
					var dbReport = store.Source is DbReport source ? session.GetObjectByKey<DbReport>(source.Id, true) : new DbReport(session);
					report.Save(FileStore.FromDatabase(dbReport));
					session.CommitChanges();
					// The store is rebuilt around the record from this session, so the new
					// DesignReport refers to the saved record.
					store = FileStore.FromDatabase(dbReport);
					Params.Result = dbReport.Id;
				}
			}
			DesignReport = new DesignReportInfo(report, store, DesignReport.CreateInfo);
			return true;
		}
	}
}
