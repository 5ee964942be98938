/*
 * A grid control shows and edits a list of absence records supplied by its owner. Each record has
 * a start date and an optional end date. The owner sets Records before data loads. OnLoadData
 * copies every record not flagged removed into the control's table, keeping the record object in a
 * hidden column. The new, open and delete actions go through a modal dialog or a confirmation box,
 * and each applies its change to the table rows and to the shared Records list. ValidateData then
 * checks the remaining records against a date passed in.
 */
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using ObvaTo.Data;
using ObvaTo.Services.Clients;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Base;

namespace ObvaTo.Forms
{
	public class VspMeasureSchemeCommercialApprovalAbsenceRecordsControl : VspDataControlGrid
	{
		private DataColumn cPeriodStart;
		private DataColumn cPeriodEnd;

		private System.ComponentModel.IContainer components;


		/// <summary>
		/// Shared with the owner. Added records and removal flags set here show up in the owner's
		/// list. It must be set before OnLoadData, which reads Count without a null check.
		/// </summary>
		internal List<WrapMeasureSchemeCommercialApprovalAbsenceRecord> Records { get; set; }


		public VspMeasureSchemeCommercialApprovalAbsenceRecordsControl() : base()
		{
			this.InitializeComponent();
			
			this.ColumnObject = VspDataHelper.AddColumn(this.Table, "Object", typeof(WrapMeasureSchemeCommercialApprovalAbsenceRecord), false, true);
			this.cPeriodStart = VspDataHelper.AddColumn(this.Table, "PeriodStart", "Дата начала", typeof(DateTime),      false, false);
			this.cPeriodEnd   = VspDataHelper.AddColumn(this.Table, "PeriodEnd",   "Дата окончания", typeof(DateTime),     true,  false);
		}


		protected override void OnLoadData()
		{
			this.Session = VspClient.Default.CreateUnitOfWork(true);

			// With an empty list the table is neither cleared nor refilled. Only a non-empty list
			// rebuilds the rows.
			if (this.Records.Count > 0)
			{
				this.BeginUpdate();

				this.Table.Rows.Clear();
				// Records flagged as removed are skipped, so a reload leaves out rows deleted
				// earlier.
				foreach (WrapMeasureSchemeCommercialApprovalAbsenceRecord item in this.Records.Where(c => !c.IsRemoved))
				{
					DataRow row = this.Table.NewRow();
					this.FillRow(row, item);
					this.Table.Rows.Add(row);
				}

				this.EndUpdate();
			}

			// The columns below are looked up by name in the view, so they are configured after
			// the table is bound.
			this.InternalGridControl.DataSource = this.Table;

			// настраиваем колоноки компонента
			// невидимые
			this.GridView.Columns[this.ColumnObject.ColumnName].Visible = false;

			// даты начала и окончания периода
			GridColumn column = this.GridView.Columns[this.cPeriodStart.ColumnName];
			column.DisplayFormat.FormatType   = FormatType.DateTime;
			column.DisplayFormat.FormatString = VspGlobal.DateTimeFormats[DateTimeAccuracyLevelEnum.Day].ViewFormat;
			// The default sort shows the latest start dates first.
			column.SortOrder                  = DevExpress.Data.ColumnSortOrder.Descending;
			column.MinWidth = 150;

			column = this.GridView.Columns[this.cPeriodEnd.ColumnName];
			column.DisplayFormat.FormatType   = FormatType.DateTime;
			column.DisplayFormat.FormatString = VspGlobal.DateTimeFormats[DateTimeAccuracyLevelEnum.Day].ViewFormat;
			column.MinWidth = 150;

			// запрещаем скрытие колонок и их показ в окне настройки
			foreach (GridColumn item in this.GridView.Columns)
			{
				item.OptionsColumn.AllowShowHide            = false;
				item.OptionsColumn.ShowInCustomizationForm  = false;
			}


			// выравниваем ширину колонок
			this.GridView.BestFitColumns();

			this.IsDataLoaded = true;
		}

		/// <summary>
		/// Columns are fitted again once the form has loaded.
		/// </summary>
		public override void OnFormLoad()
		{
			this.GridView.BestFitColumns();
		}


		private void FillRow(DataRow row, WrapMeasureSchemeCommercialApprovalAbsenceRecord wrapRecord)
		{
			row[ColumnObject] = wrapRecord;
			row[cPeriodStart] = wrapRecord.PeriodStart;
			// A record without an end date gets DBNull, so its end cell shows empty.
			row[cPeriodEnd]   = wrapRecord.PeriodEnd.HasValue ? wrapRecord.PeriodEnd.Value : DBNull.Value;
		}


		protected override void OnAction(VspDataControlActionEventArgs e)
		{
			// In read-only mode every action is ignored. OnSelectionChanged also hides the bar
			// items in that mode.
			if (this.ReadOnly)
			{
				return;
			}

			// действия, помимо прочих доступных
			switch (e.Action.ActionType)
			{
				case VspDataControlActionEnum.ItemNew:
				{
					// The dialog also receives the current list. A null result, such as a cancel,
					// leaves the table and Records unchanged.
					WrapMeasureSchemeCommercialApprovalAbsenceRecord wrapRecord = VspFormManager.OpenForm<VspFormMeasureSchemeCommercialApprovalAbsenceRecord>(
						this.ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New, this.Records)
							as WrapMeasureSchemeCommercialApprovalAbsenceRecord;
					if (wrapRecord != null)
					{
						this.BeginUpdate();

						DataRow row = this.Table.NewRow();
						this.FillRow(row, wrapRecord);
						this.Table.Rows.Add(row);
						
						this.EndUpdate();

						// The new record is added to both the table and Records so the two stay in
						// step.
						this.Records.Add(wrapRecord);
					}

					break;
				}
				
				case VspDataControlActionEnum.ItemOpen:
				{
					DataRow[] rows = this.GetSelectedDataRows();
					// Opening needs exactly one selected row, which matches when
					// OnSelectionChanged shows the open item.
					if (rows.Length == 1)
					{
						WrapMeasureSchemeCommercialApprovalAbsenceRecord wrapRecord = rows[0].Field<WrapMeasureSchemeCommercialApprovalAbsenceRecord>(this.ColumnObject);
						wrapRecord = VspFormManager.OpenForm<VspFormMeasureSchemeCommercialApprovalAbsenceRecord>(
							this.ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Modify, this.Records, wrapRecord)
								as WrapMeasureSchemeCommercialApprovalAbsenceRecord;
						if (wrapRecord != null)
						{
							this.BeginUpdate();

							// The row is refilled from the object the dialog returned. That object
							// replaces the one stored in the hidden column.
							this.FillRow(rows[0], wrapRecord);
							
							this.EndUpdate();
						}
					}

					break;
				}
				
				case VspDataControlActionEnum.ItemDelete:
				{
					DataRow[] rows = this.GetSelectedDataRows();
					// Rows are collected before asking for confirmation. On cancel nothing
					// changes.
					if (XtraMessageBox.Show(this.ParentForm, $"Удалить выбранные элементы?", VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.OK)
					{
						this.BeginUpdate();

						foreach (DataRow item in rows)
						{
							// The record stays in Records with IsRemoved set, so OnLoadData and
							// ValidateData skip it, while its row leaves the table.
							item.Field<WrapMeasureSchemeCommercialApprovalAbsenceRecord>(this.ColumnObject).IsRemoved = true;

							this.Table.Rows.Remove(item);
						}
						
						this.EndUpdate();
					}

					break;
				}
			}
		}
		protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e)
		{
			base.OnSelectionChanged(e);

			bool enNew    = false;
			bool enOpen   = false;
			bool enDelete = false;

			// настройка доступных действий
			if (!e.IsGettingMode && !this.ReadOnly)
			{
				enNew    = true;
				enOpen   = (e.SelectedObjects.Length == 1);
				enDelete = (e.SelectedObjects.Length > 0);
			}
			
			e.BarSettings[this.BarItemNew]    = BarSetting.SetVisibility(enNew);
			e.BarSettings[this.BarItemOpen]   = BarSetting.SetVisibility(enOpen);
			e.BarSettings[this.BarItemDelete] = BarSetting.SetVisibility(enDelete);
		}


		/// <summary>Проверка состояния всех записей - все ли введены коректно</summary>
		/// <returns>Результат проверки данных.</returns>
		public ValidateDataResult ValidateData(DateTime equipTimeStart)
		{
			// A null or empty list counts as valid.
			if (this.Records == null || !this.Records.Any())
			{
				return new ValidateDataResult(true);
			}
			foreach (WrapMeasureSchemeCommercialApprovalAbsenceRecord item in this.Records)
			{
				if (item.IsRemoved)
				{
					continue;
				}
				
				// Only calendar days are compared. A start at 08:00 on the same day as an
				// equipTimeStart of 12:00 passes. The first earlier start stops the loop with a
				// Stop-level error.
				if (item.PeriodStart.Date < equipTimeStart.Date)
				{
					return new ValidateDataResult("Начало периода на может быть раньше даты ввода в эксплуатацию!", MessageBoxIcon.Stop);
				}
			}
			return new ValidateDataResult(true);
		}


		protected override void Dispose(bool disposing)
		{
			// Only the container created in InitializeComponent is disposed here. The base class
			// handles the rest.
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}


		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = AutoScaleMode.Font;
		}
	}
}
