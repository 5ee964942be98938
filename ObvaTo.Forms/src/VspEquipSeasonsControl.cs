/*
 * Shows the seasons of one equipment type as an editable grid backed by an in-memory DataTable,
 * whose hidden object column keeps the wrapper behind each row. OnLoadData needs EquipTypeInfo and
 * EquipSeasons set first; it builds one row per season not marked removed, then binds and formats
 * the grid. OnAction keeps the table and the EquipSeasons list in step through the season dialog:
 * new items are appended to both, edits refill the row, and deletions drop the row but only flag
 * the wrapper. OnSelectionChanged switches the toolbar buttons to match the current selection.
 */
#region Using directives

using System;
using System.Linq;
using System.Data;
using System.Windows.Forms;
using System.Collections.Generic;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using ObvaTo.Forms.EquipSeason;
using ObvaTo.Services.Clients;

#endregion

namespace ObvaTo.Forms
{
	public class VspEquipSeasonsControl : VspDataControlGrid
	{
		#region Fields

		private System.Data.DataColumn columnTimeStart;
		private System.Data.DataColumn columnSeason;
		private System.ComponentModel.IContainer components;
		private DevExpress.Utils.ImageCollection imageCollection1;

		#endregion

		# region Properties

		/// <summary>
		/// Must be assigned before the data is loaded, or OnLoadData throws; it is also passed to
		/// every season dialog.
		/// </summary>
		internal EquipTypeInfo EquipTypeInfo { get; set; }
		/// <summary>
		/// Shared with the season dialogs and the caller; removed seasons stay in the list flagged
		/// IsRemoved, so readers must filter them out as OnLoadData does.
		/// </summary>
		internal List<WrapEquipSeason> EquipSeasons { get; set; }

		#endregion
		
		public VspEquipSeasonsControl()
		{
			InitializeComponent();

			// Колонки данных
			ColumnObject = VspDataHelper.AddColumn(Table, @"Object", typeof(WrapEquipSeason), false, true);
			// The object column is added first, then start date and season text, all on the
			// inherited Table.
			this.columnTimeStart = ObvaTo.Data.VspDataHelper.AddColumn(this.Table, "TimeStart", typeof(DateTime), false, false);
			this.columnSeason = ObvaTo.Data.VspDataHelper.AddColumn(this.Table, "Season", typeof(System.String), false, false);
		}

		// Заполняет таблицу данными
		protected override void OnLoadData()
		{
			if (EquipTypeInfo == null)
				throw new ArgumentNullException(nameof(EquipTypeInfo));

			// A new unit of work is created on every load and stored in the inherited Session.
			Session = VspClient.Default.CreateUnitOfWork(true);

			// Таблица
			if (EquipSeasons.Count > 0) {
				BeginUpdate();
				Table.Rows.Clear();

				// Flagged seasons are skipped, which hides items deleted earlier in this editing
				// session.
				foreach (var equipSeason in EquipSeasons.Where(c => !c.IsRemoved)) {
					var row = Table.NewRow();
					FillRow(row, equipSeason);
					Table.Rows.Add(row);
				}

				EndUpdate();
			}

			// Грид
			InternalGridControl.DataSource = Table;

			// Колонка объекта
			var columnObject = GridView.Columns[ColumnObject.ColumnName];
			columnObject.Caption = @"Объект";
			columnObject.Visible = false;

			// Колонка даты начала
			var columnTimeStart = GridView.Columns[this.columnTimeStart.ColumnName];
			columnTimeStart.Caption = @"Дата начала";
			columnTimeStart.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
			columnTimeStart.DisplayFormat.FormatString = "dd.MM.yyyy";
			// Ascending sort keeps the seasons in date order however rows were added.
			columnTimeStart.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
			columnTimeStart.MinWidth = 150;
			columnTimeStart.OptionsColumn.AllowShowHide = false;
			columnTimeStart.OptionsColumn.ShowInCustomizationForm = false;

			// Колонка сезона
			var columnSeason = GridView.Columns[this.columnSeason.ColumnName];
			columnSeason.Caption = @"Режим работы";
			columnSeason.MinWidth = 200;
			columnSeason.OptionsColumn.AllowShowHide = false;
			columnSeason.OptionsColumn.ShowInCustomizationForm = false;
			

			// Остальные колонки
			foreach (DevExpress.XtraGrid.Columns.GridColumn column in GridView.Columns) {
				column.OptionsColumn.AllowShowHide = false;
				column.OptionsColumn.ShowInCustomizationForm = false;
			}

			GridView.BestFitColumns();

			// Set only after the grid is bound and formatted, so an exception above leaves the
			// control marked as not loaded.
			IsDataLoaded = true;
		}

		/// <summary>
		/// Вызывается при первом показе окна
		/// </summary>
		public override void OnFormLoad()
		{
			GridView.BestFitColumns();
		}


		// Добавляем данные в строку
		private void FillRow(DataRow row, WrapEquipSeason wrapEquipSeason)
		{
			// Объект
			row[ColumnObject] = wrapEquipSeason;
			// Season text is filled only for Winter and Summer; any other SeasonType leaves the
			// cell as an empty string.
			row[this.columnTimeStart] = wrapEquipSeason.TimeStart;
			var seasonType = string.Empty;
			switch (wrapEquipSeason.SeasonType) 
			{
				case SeasonTypeEnum.Winter:
				case SeasonTypeEnum.Summer:
					seasonType = wrapEquipSeason.SeasonType.GetDescription();
					break;
			}
			row[this.columnSeason] = seasonType;
		}

		
		// Действия с данными
		protected override void OnAction(VspDataControlActionEventArgs e)
		{
			switch (e.Action.ActionType) {
			// добавление нового объекта
				case VspDataControlActionEnum.ItemNew: {
					// Открываем новый объект
					var wrapEquipSeason = VspFormManager.OpenForm<VspFormEquipSeason>(ParentForm, VspFormShowTypeEnum.Dialog,
						VspFormReasonTypeEnum.New, EquipSeasons, EquipTypeInfo) as WrapEquipSeason;

					if (wrapEquipSeason != null) {
						BeginUpdate();
						var row = Table.NewRow();
						FillRow(row, wrapEquipSeason);
						Table.Rows.Add(row);
						EndUpdate();
						// The wrapper is appended to the shared list only after its row is in the
						// table.
						EquipSeasons.Add(wrapEquipSeason);
					}
					break;
				}

				// открытие выбранного объекта
				case VspDataControlActionEnum.ItemOpen: {
					var selectedRows = GetSelectedDataRows();
					if (selectedRows.Length == 1) {
						// Обновляем выбранный объект
						var wrapEquipSeason = selectedRows[0].Field<WrapEquipSeason>(ColumnObject);
						// Passing the current wrapper lets the dialog edit it; a null result means
						// the row stays unchanged.
						wrapEquipSeason = VspFormManager.OpenForm<VspFormEquipSeason>(ParentForm, VspFormShowTypeEnum.Dialog,
							VspFormReasonTypeEnum.Modify, EquipSeasons, EquipTypeInfo, wrapEquipSeason) as WrapEquipSeason;

						// Если данные изменились
						if (wrapEquipSeason != null) {
							BeginUpdate();
							// Refilling rewrites every cell, including the object cell, from the
							// wrapper the dialog returned.
							FillRow(selectedRows[0], wrapEquipSeason);
							EndUpdate();
						}
					}
					break;
				}
				
				// удаление выбранного объекта
				case VspDataControlActionEnum.ItemDelete: {
					var selectedRows = GetSelectedDataRows();
					if (XtraMessageBox.Show(ParentForm, @"Удалить выбранные элементы?", VspFormManager.AppCaptionName,
						MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK) {
							BeginUpdate();

						foreach (var row in selectedRows) {
							// The wrapper is flagged rather than removed from EquipSeasons, so the
							// caller still sees which seasons were deleted.
							row.Field<WrapEquipSeason>(ColumnObject).IsRemoved = true;
							Table.Rows.Remove(row);
						}

						EndUpdate();
					}
					break;
				}
			}
		}

		
		// Вызывается при выделении строки, меняет состояние кнопок
		protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e)
		{
			base.OnSelectionChanged(e);

			// In getting mode all three buttons are hidden; otherwise New is always shown, Open
			// needs exactly one selected row and Delete at least one, so with two rows selected
			// New and Delete show and Open is hidden.
			e.BarSettings[BarItemNew] = BarSetting.SetVisibility(!e.IsGettingMode);
			e.BarSettings[BarItemOpen] = BarSetting.SetVisibility(!e.IsGettingMode && e.SelectedObjects.Length == 1);
			e.BarSettings[BarItemDelete] = BarSetting.SetVisibility(!e.IsGettingMode && e.SelectedObjects.Length > 0);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspDataControlEquipTablesGrid));
			this.imageCollection1 = new DevExpress.Utils.ImageCollection(this.components);
			((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).BeginInit();
			this.SuspendLayout();
			// 
			// imageCollection1
			// 
			this.imageCollection1.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection1.ImageStream")));
			this.imageCollection1.InsertImage(ObvaTo.Forms.Properties.Resources.Set_ParamArchive, "Set_ParamArchive", typeof(ObvaTo.Forms.Properties.Resources), 0);
			this.imageCollection1.Images.SetKeyName(0, "Set_ParamArchive");
			this.imageCollection1.InsertImage(ObvaTo.Forms.Properties.Resources.Set_ParamArchiveGray, "Set_ParamArchiveGray", typeof(ObvaTo.Forms.Properties.Resources), 1);
			this.imageCollection1.Images.SetKeyName(1, "Set_ParamArchiveGray");
			this.imageCollection1.InsertImage(ObvaTo.Forms.Properties.Resources.Set_ParamArray, "Set_ParamArray", typeof(ObvaTo.Forms.Properties.Resources), 2);
			this.imageCollection1.Images.SetKeyName(2, "Set_ParamArray");
			this.imageCollection1.InsertImage(ObvaTo.Forms.Properties.Resources.Set_ParamArrayGray, "Set_ParamArrayGray", typeof(ObvaTo.Forms.Properties.Resources), 3);
			this.imageCollection1.Images.SetKeyName(3, "Set_ParamArrayGray");
			// 
			// VspEquipSeasonsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Name = "VspEquipSeasonsControl";
			((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
