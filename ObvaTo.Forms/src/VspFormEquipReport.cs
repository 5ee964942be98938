/*
 * Lets the user create or edit one report entry for an equipment type. OnLoadData reads the form
 * parameters, builds a single-selection report grid shown in a popup, and either restores a
 * passed-in entry or picks defaults. Changing the report refills the template combo and the
 * data-source boxes; changing the template refills only the data-source boxes. The change handlers
 * return early until IsDataLoaded is set at the end of loading, so loading calls both update
 * methods with force. The OK handler validates the input, rejects overlaps with other entries in
 * the passed list, writes the values into the entry and returns it through Params.Result.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.EquipReport;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
	public partial class VspFormEquipReport : VspForm
	{
		private VspDataControlReportsGrid reportsControl;
		private EquipTypeInfo equipTypeInfo;
		private WrapEquipReport wrapEquipReport;
		private List<WrapEquipReport> equipReports;


		public VspFormEquipReport()
		{
			InitializeComponent();
		}

		protected override void OnLoadData()
		{
			this.Session = VspClient.Default.CreateUnitOfWork(true);

			//params
			foreach (var item in this.Params.Objects.Where(obj => obj != null))
			{
				// Parameters are matched by runtime type; if two objects of the same type are
				// passed, the later one wins.
				if (item is EquipTypeInfo)
					this.equipTypeInfo = (EquipTypeInfo)item;
				else if (item is WrapEquipReport)
					this.wrapEquipReport = (WrapEquipReport)item;
				else if (item is List<WrapEquipReport>)
					this.equipReports = (List<WrapEquipReport>)item;
			}

			// The list is required because the OK handler checks it for duplicates. The single
			// entry is optional: null means a new entry is being created.
			if (this.equipReports == null)
				throw new ArgumentNullException("EquipReports");

			if (this.equipTypeInfo == null)
				throw new ArgumentNullException("EquipTypeInfo");

			//управляющие элементы
			this.reportsControl = new VspDataControlReportsGrid();
			// The grid lists only equipment reports for this equipment type's code and its data
			// sources, and it allows one selection.
			this.reportsControl.GettingMode = VspDataControlGettingModeEnum.Single;
			this.reportsControl.Filter = new ReportFilter(ReportTypeEnum.Equipment, this.equipTypeInfo.Code, ReportHelper.GetReportDataSource(this.equipTypeInfo));
			this.reportsControl.Name = "reportsControl";
			this.reportsControl.LoadData();

			this.reportEdit.Properties.PopupControl = this.CreateDataControlPopupContainer(this.reportsControl);
			this.reportEdit.Properties.PopupFormSize = new Size(this.reportEdit.Width, 240);
			this.reportEdit.Properties.CloseOnLostFocus = true;
			this.reportEdit.Properties.CloseOnOuterMouseClick = true;

			DbReport report = null;
			ReportTableInfo selectedReportTable = null;

			// Edit mode. Landscape is tested against false, so a stored null, as saved for
			// non-base reports, shows landscape.
			if (this.wrapEquipReport != null)
			{
				report = this.Session.GetObjectByKey<DbReport>(this.wrapEquipReport.ReportId);
				selectedReportTable = this.wrapEquipReport.ReportTableInfo;

				if (this.wrapEquipReport.Landscape == false)
					this.checkOrientationPortrait.Checked = true;
				else
					this.checkOrientationLandscape.Checked = true;
			}
			else
			{
				//выбираем первый подходящий отчет
				report = ReportHelper.FindReportBase(this.Session);

				//выбираем первый подходящий шаблон
				selectedReportTable = ReportHelper.FindReportTables(this.equipTypeInfo.Code, ReportDataSourceEnum.HourArchive | ReportDataSourceEnum.DayArchive | ReportDataSourceEnum.MonthArchive).FirstOrDefault();

				//по умолчанию выбирается альбомная ориентация
				this.checkOrientationLandscape.Checked = true;
			}

			if (report != null)
				this.reportEdit.EditValue = this.reportEdit.Properties.ToEditValue(report);

			this.UpdateComboTemplates(true);

			// A template is restored only for base reports; other reports have no templates in the
			// combo.
			if (report != null && ReportHelper.ReportIsBase(report) && selectedReportTable != null)
				this.comboReportTableInfo.SelectedItem = this.comboReportTableInfo.Properties.Items.GetItem(selectedReportTable);

			// This sets every data-source box to checked wherever the source is available. The
			// stored flags below must come after it, or they would be overwritten.
			this.UpdateDataSources(true);

			//источники данных для чтения
			if (this.wrapEquipReport != null)
			{
				this.checkDataSourceHour.Checked = this.wrapEquipReport.DataSource.HasFlag(ReportDataSourceEnum.HourArchive);
				this.checkDataSourceDay.Checked = this.wrapEquipReport.DataSource.HasFlag(ReportDataSourceEnum.DayArchive);
				this.checkDataSourceMonth.Checked = this.wrapEquipReport.DataSource.HasFlag(ReportDataSourceEnum.MonthArchive);
			}

			//режимы работы
			if (VspGlobal.IsDebug)
			{
				// The season boxes are used only in debug mode. Equipment types without seasons
				// force both boxes on and lock them.
				if (this.equipTypeInfo.IsHaveSeasons)
				{
					this.checkWinter.Checked = this.wrapEquipReport?.IsWorkInWinter ?? true;
					this.checkSummer.Checked = this.wrapEquipReport?.IsWorkInSummer ?? true;
				}
				else
				{
					this.checkWinter.Checked = true;
					this.checkWinter.Enabled = false;
					this.checkSummer.Checked = true;
					this.checkSummer.Enabled = false;
				}
			}
			else
			{
				this.labelSeason.Visible = this.checkWinter.Visible = this.checkSummer.Visible = false;
				// Hides the season row and shortens the form by 32 pixels so that no empty gap is
				// left above the button panel.
				this.ClientSize = new Size(this.ClientSize.Width, this.ClientSize.Height - 32);
			}

			this.IsDataLoaded = true;
		}


		private void butCancel_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void butOk_Click(object sender, EventArgs e)
		{
			// The selected report is resolved through this form's Session; null means nothing is
			// selected.
			var selectedDbReport = (DbReport)this.reportEdit.Properties.FromEditValue(this.Session, this.reportEdit.EditValue);
			if (selectedDbReport == null)
			{
				this.reportEdit.Focus();
				XtraMessageBox.Show(this, "Требуется выбрать отчетную форму.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			//шаблон отчета
			ReportTableInfo selectedReportTableInfo = null;
			// Stays null for non-base reports, and null is what gets stored in Landscape for them.
			bool? localLandscape = null;
			if (ReportHelper.ReportIsBase(selectedDbReport))
			{
				selectedReportTableInfo = this.comboReportTableInfo.SelectedItem is ImageComboBoxItem ? ((ImageComboBoxItem)this.comboReportTableInfo.SelectedItem).Value as ReportTableInfo : null;
				if (selectedReportTableInfo == null)
				{
					this.comboReportTableInfo.Focus();
					XtraMessageBox.Show(this, "Требуется выбрать шаблон.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}

				if (!this.checkOrientationLandscape.Checked && !this.checkOrientationPortrait.Checked)
				{
					this.checkOrientationLandscape.Focus();
					XtraMessageBox.Show(this, "Требуется выбрать ориентацию страницы.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}

				localLandscape = checkOrientationLandscape.Checked;
			}

			//источники данных для чтения
			if (!this.checkDataSourceHour.Checked && !this.checkDataSourceDay.Checked && !this.checkDataSourceMonth.Checked)
			{
				XtraMessageBox.Show(this, "Необходимо выбрать тип данных для отчета.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			//режимы работы
			bool isWinter;
			bool isSummer;
			if (VspGlobal.IsDebug)
			{
				if (!this.checkWinter.Checked && !this.checkSummer.Checked)
				{
					XtraMessageBox.Show(this, "Необходимо выбрать хотя бы один режим работы.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
				isWinter = this.checkWinter.Checked;
				isSummer = this.checkSummer.Checked;
			}
			else
			{
				// Outside debug mode the season boxes are hidden, so every entry counts for both
				// seasons.
				isWinter = true;
				isSummer = true;
			}

			//источники данных
			var selectedReportDataSource = ReportDataSourceEnum.Unknown;
			// The flags are OR-ed together. For example, with hour and month checked the value
			// becomes HourArchive | MonthArchive.
			if (this.checkDataSourceHour.Checked)
				selectedReportDataSource |= ReportDataSourceEnum.HourArchive;
			if (this.checkDataSourceDay.Checked)
				selectedReportDataSource |= ReportDataSourceEnum.DayArchive;
			if (this.checkDataSourceMonth.Checked)
				selectedReportDataSource |= ReportDataSourceEnum.MonthArchive;

			// An entry counts as a duplicate if it is not removed and is not the entry being
			// edited (compared by reference). It must also have the same report id and the same
			// template, share at least one selected data-source flag, and share at least one
			// season. Example: an existing winter-only entry with Hour|Day conflicts with a new
			// Day entry for winter and summer.
			var selectedReportDataSourceFlags = VspCommonHelper.GetEnumUsedFlagValues(selectedReportDataSource);

			// ищем такой же отчет
			if (this.equipReports.Any(c => c.IsRemoved == false && c != this.wrapEquipReport
				&& c.ReportId == selectedDbReport.Id
				&& c.ReportTableInfo == selectedReportTableInfo
				&& selectedReportDataSourceFlags.Any(f => c.DataSource.HasFlag(f))
				&& ((isWinter && c.IsWorkInWinter) || (isSummer && c.IsWorkInSummer))))
			{
				XtraMessageBox.Show(this, "Отчет с такими же настройками уже существует.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			// A new entry is created only in create mode; in edit mode the passed object is
			// changed in place and returned.
			if (this.wrapEquipReport == null)
				this.wrapEquipReport = new WrapEquipReport(null);

			this.wrapEquipReport.ReportId = selectedDbReport.Id;
			this.wrapEquipReport.ReportTableInfo = selectedReportTableInfo;
			this.wrapEquipReport.DataSource = selectedReportDataSource;
			this.wrapEquipReport.IsWorkInWinter = isWinter;
			this.wrapEquipReport.IsWorkInSummer = isSummer;
			this.wrapEquipReport.Landscape = localLandscape;

			this.Params.Result = this.wrapEquipReport;
			this.Close();
		}

		private void reportEdit_EditValueChanged(object sender, EventArgs e)
		{
			// Templates are refreshed first because UpdateDataSources reads the template combo's
			// selection.
			this.UpdateComboTemplates(false);
			this.UpdateDataSources(false);
		}

		private void UpdateComboTemplates(bool force)
		{
			// Skipped while loading unless forced, so the EditValue assignments made during
			// OnLoadData don't trigger it early.
			if (!this.IsDataLoaded && !force)
				return;

			try
			{
				this.comboReportTableInfo.Properties.BeginUpdate();
				this.comboReportTableInfo.Properties.Items.Clear();

				//запоминает шаблон перед обновлением
				ReportTableInfo prevReportTableInfo = this.comboReportTableInfo.SelectedItem is ImageComboBoxItem ? ((ImageComboBoxItem)this.comboReportTableInfo.SelectedItem).Value as ReportTableInfo : null;

				//выбранный отчет
				var selectedDbReport = (DbReport)this.reportEdit.Properties.FromEditValue(this.Session, this.reportEdit.EditValue);

				//выбранный шаблон
				ReportTableInfo selectedReportTableInfo = null;

				//шаблоны отчетов
				List<ReportTableInfo> reportTables = new List<ReportTableInfo>();

				//видимость
				bool isCanChooseOrientation = false;

				// Templates are offered only for a base report whose own data source is known. The
				// list keeps only templates with a known data source, and when nothing was
				// selected before, the first template is chosen. Orientation is enabled only in
				// this case.
				if (selectedDbReport != null)
				{
					//источник данных отчета
					var selectedDbReportDataSource = (ReportDataSourceEnum)selectedDbReport.DataSource;

					//если выбран отчет базы, и его источник данных не нулл, заполняем доступные шаблоны
					if (ReportHelper.ReportIsBase(selectedDbReport) && selectedDbReportDataSource != ReportDataSourceEnum.Unknown)
					{
						//добавляем шаблоны
						reportTables.AddRange(ReportHelper.FindReportTables(this.equipTypeInfo.Code, ReportDataSourceEnum.HourArchive | ReportDataSourceEnum.DayArchive | ReportDataSourceEnum.MonthArchive).Where(c => c.DataSource != ReportDataSourceEnum.Unknown));

						// выбираем тот же, если он есть в новых шаблонах
						selectedReportTableInfo = prevReportTableInfo;

						// выбираем первый из новых
						if (selectedReportTableInfo == null && reportTables.Count > 0)
							selectedReportTableInfo = reportTables[0];

						isCanChooseOrientation = true;
					}
				}

				//видимость выбора ориентации
				this.labelOrientation.Enabled = this.checkOrientationLandscape.Enabled = this.checkOrientationPortrait.Enabled = isCanChooseOrientation;

				//видимость выбора шаблона
				this.labelReportTable.Enabled = this.comboReportTableInfo.Enabled = reportTables.Count > 0;
				// Each item carries its ReportTableInfo as Value; the other handlers read it back
				// from there.
				this.comboReportTableInfo.Properties.Items.AddRange(reportTables.Select(c => new ImageComboBoxItem(c.Name, c)).ToArray());
				this.comboReportTableInfo.SelectedItem = this.comboReportTableInfo.Properties.Items.GetItem(selectedReportTableInfo);

				// EndUpdate is called on both the normal and the exception path, so the combo is
				// not left in update mode; an exception inside is not rethrown.
				this.comboReportTableInfo.Properties.EndUpdate();
			}
			catch
			{
				this.comboReportTableInfo.Properties.EndUpdate();
			}
		}

		private void UpdateDataSources(bool force)
		{
			// Uses the same loading gate as UpdateComboTemplates.
			if (!this.IsDataLoaded && !force)
				return;

			//выбранный отчет
			var selectedDbReport = (DbReport)this.reportEdit.Properties.FromEditValue(this.Session, this.reportEdit.EditValue);

			//доступные источники данных
			var dataSources = ReportDataSourceEnum.Unknown;

			// Available sources come from the report itself when it is not a base report, and from
			// the selected template when it is. With no report or no template they stay Unknown,
			// so every box ends up disabled and unchecked.
			if (selectedDbReport != null)
			{
				if (!ReportHelper.ReportIsBase(selectedDbReport))
				{
					dataSources = (ReportDataSourceEnum)selectedDbReport.DataSource;
				}
				else
				{
					var selectedReportTableInfo = this.comboReportTableInfo.SelectedItem is ImageComboBoxItem ? ((ImageComboBoxItem)this.comboReportTableInfo.SelectedItem).Value as ReportTableInfo : null;
					if (selectedReportTableInfo != null)
						dataSources = selectedReportTableInfo.DataSource;
				}
			}

			// A box is enabled and checked only if the source includes that flag and the equipment
			// type has a matching archive table. Example: a Hour|Day template on a device without
			// a day archive leaves only the hour box enabled and checked. The user's earlier
			// checks are overwritten.
			this.checkDataSourceHour.Enabled = this.checkDataSourceHour.Checked = dataSources.HasFlag(ReportDataSourceEnum.HourArchive) && this.equipTypeInfo.FindArchiveTable(ArchiveTypeEnum.Hour) != null;
			this.checkDataSourceDay.Enabled = this.checkDataSourceDay.Checked = dataSources.HasFlag(ReportDataSourceEnum.DayArchive) && this.equipTypeInfo.FindArchiveTable(ArchiveTypeEnum.Day) != null;
			this.checkDataSourceMonth.Enabled = this.checkDataSourceMonth.Checked = dataSources.HasFlag(ReportDataSourceEnum.MonthArchive) && this.equipTypeInfo.FindArchiveTable(ArchiveTypeEnum.Month) != null;
		}

		private void comboReportTableInfo_EditValueChanged(object sender, EventArgs e)
		{
			// A new template can offer different data sources, so the boxes are recomputed from
			// its flags.
			this.UpdateDataSources(false);
		}
	}
}
