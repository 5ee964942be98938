/*
 * Edits a report file-name template record in the form's unit of work. For New, or when no object
 * is passed, OnLoadData creates a record. It copies the name, types and template text from the
 * passed object when there is one, and otherwise uses the default template. For any other case it
 * fetches the passed record. OnOk requires both a name and a template text, writes the editors
 * back, commits, and returns the record's Id.
 */
using System;
using System.Linq;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Шаблон имен файлов отчетов: наименование, тип отчета, тип объекта и шаблон.
	/// Результат - Id сохраненного шаблона.
	/// </summary>
	public class VspFormReportFileNameTemplate : VspFormDialog
	{
		private DbReportFileNameTemplate template;
		private readonly TextEdit textName;
		private readonly ImageComboBoxEdit comboReportType, comboReportObjectType;
		private readonly ButtonEdit editTemplate;

		public VspFormReportFileNameTemplate()
		{
			Text = "Шаблон имен файлов отчетов";
			textName = AddField("Наименование:", new TextEdit());
			comboReportType = AddField("Тип отчета:", new ImageComboBoxEdit());
			comboReportObjectType = AddField("Тип объекта:", new ImageComboBoxEdit());
			editTemplate = AddField("Шаблон:", new ButtonEdit());
			// Distinct keeps enum names that share a value from adding the same item twice.
			foreach (ReportTypeEnum value in Enum.GetValues(typeof(ReportTypeEnum)).Cast<ReportTypeEnum>().Distinct())
				comboReportType.Properties.Items.Add(new ImageComboBoxItem(value.GetDescription(), (int)value));
			foreach (ReportObjectTypeEnum value in Enum.GetValues(typeof(ReportObjectTypeEnum)))
				comboReportObjectType.Properties.Items.Add(new ImageComboBoxItem(value.GetDescription(), (int)value));
			// The button opens the template editor, and the text it returns replaces the current
			// template.
			editTemplate.ButtonClick += (s, e) => editTemplate.Text = VspFormCommonHelper.EditReportFileNameTemplate(this, editTemplate.Text, null);
		}

		protected override void OnLoadData()
		{
			Session = VspClient.Default.CreateUnitOfWork(true);
			var obj = Params.Objects.OfType<DbReportFileNameTemplate>().FirstOrDefault();
			// When New is given an existing template, a copy is made: a new record with its
			// values.
			if (Params.ReasonType == VspFormReasonTypeEnum.New || obj == null)
			{
				// Новый шаблон или пользовательская копия переданного (без Code).
				template = new DbReportFileNameTemplate(Session);
				template.Name = obj?.Name;
				// Missing types default to 0, and the same 0 is used in OnOk when nothing is
				// selected.
				template.ReportType = obj?.ReportType ?? 0;
				template.ReportObjectType = obj?.ReportObjectType ?? 0;
				template.Template = obj?.Template ?? ReportHelper.FileNameTemplates[ReportHelper.FileNameTemplateDefault];
			}
			else
			{
				template = Session.GetObjectByKey<DbReportFileNameTemplate>(obj.Id, true);
			}
			textName.Text = template.Name;
			comboReportType.EditValue = template.ReportType;
			comboReportObjectType.EditValue = template.ReportObjectType;
			editTemplate.Text = template.Template;
		}

		protected override bool OnOk()
		{
			if (StringHelper.IsNullOrWhiteSpace(textName.Text))
				return Warn(textName, "Наименование не может быть пустым.");
			if (StringHelper.IsNullOrWhiteSpace(editTemplate.Text))
				return Warn(editTemplate, "Шаблон не может быть пустым.");
			template.Name = textName.Text;
			// EditValue holds the int values given to the items, and no selection is stored as 0.
			template.ReportType = (int)(comboReportType.EditValue ?? 0);
			template.ReportObjectType = (int)(comboReportObjectType.EditValue ?? 0);
			template.Template = editTemplate.Text;
			// One commit stores both new and edited records, and the Id is read after it.
			Session.CommitChanges();
			Params.Result = template.Id;
			return true;
		}
	}
}
