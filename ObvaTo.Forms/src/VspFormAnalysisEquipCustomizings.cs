/*
 * Loads a list of devices, then checks on a background worker whether their current poll data over
 * a chosen period matches the reference and project setting sets assigned to each device, and
 * shows the results in a grid. OnLoadData builds an in-memory DataTable keyed by device id and
 * fills it from the VspSelectedData passed in the form parameters; drag-and-drop can add more rows
 * later. RunWorker clears the result columns and hands the ids and period to worker_Work on the
 * worker thread. worker_Work reports each finished device through SetProgress, and
 * worker_ProgressChanged writes that device's row. worker_Complete rewrites every row from the
 * final result and sets the status text. Every bulk table change is wrapped in
 * BeginUpdate/EndUpdate, which route to OnBeginUpdate/OnEndUpdate.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using DevExpress.Xpo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Columns;
using DevExpress.Data.Filtering;
using DevExpress.XtraBars;
using DevExpress.XtraReports.UI;
using DevExpress.XtraGrid.Views.Base;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;
using DevExpress.Xpo.Metadata;
using ObvaTo.Services.Clients;
using ObvaTo.Api;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraGrid;
using System.Reflection;
using WorkerSettings = ObvaTo.Forms.FormAnalysisEquipCustomizings.WorkerSettings;
using WorkerResult = ObvaTo.Forms.FormAnalysisEquipCustomizings.WorkerResult;
using WorkerResultItem = ObvaTo.Forms.FormAnalysisEquipCustomizings.WorkerResultItem;

namespace ObvaTo.Forms
{
	public partial class VspFormAnalysisEquipCustomizings : VspDataForm
	{
		/// <summary>
		/// Backing table for the grid; it stays null until OnLoadData runs, which is why
		/// RowCellStyle and UpdateStatusCounts check it first.
		/// </summary>
		DataTable table;
		/// <summary>
		/// Device id column; Rows.Find looks rows up by this value, so it must be the table's
		/// primary key.
		/// </summary>
		DataColumn cKey;
		/// <summary>
		/// The next three columns hold result text only; RunWorker resets them to empty before each
		/// run.
		/// </summary>
		DataColumn cState;
		DataColumn cStandart;
		DataColumn cProject;

		#region Конструкторы (Constructors)
		public VspFormAnalysisEquipCustomizings()
		{
			InitializeComponent();

			barItemFilter.Caption = "Показать/скрыть строку авто-фильтра";

			// The default period runs from one month ago to today, as whole days.
			barItemTimeStart.EditValue = DateTime.Now.AddMonths(-1).Date;
			barItemTimeEnd.EditValue = DateTime.Now.Date;

			VspFormCommonHelper.SetArchiveTimeStampLimits(repTimeStart);
			VspFormCommonHelper.SetDateTimeFormat(repTimeStart,DateTimeAccuracyLevelEnum.None);

			VspFormCommonHelper.SetArchiveTimeStampLimits(repTimeEnd);
			VspFormCommonHelper.SetDateTimeFormat(repTimeEnd, DateTimeAccuracyLevelEnum.None);

			foreach (GridColumn column in gridView.Columns)
			{
				column.OptionsColumn.AllowShowHide = false;
				column.OptionsColumn.AllowMove = false;
			}

			// Applies the designer's link layout now, so the ItemLinks lookups below find their
			// links; First throws if an item is not linked on that bar or menu.
			barManager.ForceInitialize();

			// The create-list item is linked only in the popup menu, so only there does it start a
			// new group.
			var barItemLink = popupMenu1.ItemLinks.First(c => c.Item == barItemNewEquipList);
			barItemLink.BeginGroup = true;
			RegBarGroupItemLink(barItemLink, null);

			RegBarGroupItemLink
			(
				bar1.ItemLinks.First(c => c.Item == barItemOpen),
				bar1.ItemLinks.First(c => c.Item == barItemRemove)
			);
			RegBarGroupItemLink
			(
				popupMenu1.ItemLinks.First(c => c.Item == barItemOpen),
				popupMenu1.ItemLinks.First(c => c.Item == barItemRemove)
			);
			
			vspPrintHelper.CreateMenu(bar1);
		}
		#endregion

		#region Свойства (Properties)
		#endregion

		#region Методы (Methods)
		protected override void OnLoadData()
		{
			// [VSP-T225] Проверка прав пользователя
			VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.EquipManagement);

			// Unit of work shared by the UI thread for loading rows and for GetSelectedEquips; the
			// worker opens its own sessions instead.
			Session = VspClient.Default.CreateUnitOfWork(true);

			VspSelectedData selectedData = null;

			// If several VspSelectedData objects are passed, the last one wins; none at all aborts
			// loading with an exception.
			foreach (object data in Params.Objects)
			{
				VspSelectedData sd = data as VspSelectedData;
				if (sd != null)
				{
					selectedData = sd;
				}
			}

			if (selectedData == null)
			{
				throw new ArgumentNullException(nameof(selectedData));
			}

			// The table is rebuilt from scratch on each load, and the column fields are reassigned
			// to the new columns.
			table = new DataTable();

			cKey = VspDataHelper.AddColumn(table, "Key", typeof(Int32), false, true);
			gridControl.ColumnName = VspDataHelper.AddColumn(table, "Name", typeof(String), false, false);
			cState = VspDataHelper.AddColumn(table, "State", typeof(String), true, false);
			cStandart = VspDataHelper.AddColumn(table, "Standart", typeof(String), true, false);
			cProject = VspDataHelper.AddColumn(table, "Project", typeof(String), true, false);

			BeginUpdate();

			foreach (DbEquip dbEquip in Session.GetObjectsByKeys<DbEquip>(selectedData.TotalEquipIds.ToArray(), true, true))
			{
				DataRow row = table.NewRow();

				FillDataRow(row, dbEquip);

				table.Rows.Add(row);
			}

			EndUpdate();

			gridControl.DataSource = table;
			gridControl.OnAfterLoadData();

			SetText();

			UpdateWorkerStatus("Готово");
			UpdateStatusCounts();

			// Checks the right once now, then reacts to later changes through OnUserRightsChanged.
			OnUserRightsChanged();
			SubscribeToUserRightsChanged();
		}

		// [VSP-T225] Реакция на изменение прав пользователя
		protected override void OnUserRightsChanged()
		{
			// Closes the form as soon as the device management right is denied, even while a run
			// is in progress.
			if (VspClient.Default.UserRights.Deny(UserRightEnum.EquipManagement))
			{
				Close();
			}
		}
		
		private void Form_FormClosed(Object sender, FormClosedEventArgs e)
		{
			// Stops the background run when the form closes; the worker callbacks still guard
			// against a disposed form.
			worker.Abort(true);
		}

		protected override void OnBeginUpdate()
		{
			gridView.BeginDataUpdate();
			table.BeginLoadData();
		}

		/// <summary>
		/// AcceptChanges marks every row unchanged after a bulk edit; RaiseSelectionChanged then
		/// refreshes counts and bar item visibility, because rows may have appeared or vanished.
		/// </summary>
		protected override void OnEndUpdate()
		{
			table.AcceptChanges();
			table.EndLoadData();
			gridView.EndDataUpdate();
			RaiseSelectionChanged();
		}

		/// <summary>
		/// Upserts a row by device id, so dropping a device that is already listed only refreshes
		/// its name instead of adding a duplicate.
		/// </summary>
		private void FillDataRow(DbEquip dbEquip)
		{
			DataRow row = table.Rows.Find(dbEquip.Id);

			if (row == null)
			{
				row = table.NewRow();

				FillDataRow(row, dbEquip);

				table.Rows.Add(row);
			}
			else
			{
				FillDataRow(row, dbEquip);
			}
		}

		/// <summary>
		/// Writes only the key and name; the result columns are filled by FillDataRow_FillState.
		/// </summary>
		private void FillDataRow(DataRow row, DbEquip dbEquip)
		{
			VspDataHelper.SetValue(row, cKey, dbEquip.Id);
			VspDataHelper.SetValue(row, gridControl.ColumnName, dbEquip.FullName);
		}

		private void FillDataRow_ClearState(DataRow row)
		{
			VspDataHelper.SetValue(row, cState, String.Empty);
			VspDataHelper.SetValue(row, cStandart, String.Empty);
			VspDataHelper.SetValue(row, cProject, String.Empty);
		}

		/// <summary>
		/// Rows removed by the user while a run is in progress are not found and are skipped
		/// silently.
		/// </summary>
		private void FillDataRow_FillState(WorkerResultItem resultItem)
		{
			DataRow row = table.Rows.Find(resultItem.EquipId);

			if (row != null)
			{
				VspDataHelper.SetValue(row, cState, resultItem.State);
				// Every item is expected to hold an entry for both set kinds, since both are
				// indexed directly here.
				VspDataHelper.SetValue(row, cStandart, resultItem.Parts[EquipCustomizingSetEnum.Standart].Message);
				VspDataHelper.SetValue(row, cProject, resultItem.Parts[EquipCustomizingSetEnum.Project].Message);
			}
		}

		private void RunWorker()
		{
			// A second click during a run is ignored instead of starting another one.
			if (worker.IsWork)
			{
				return;
			}

			// Сбрасываем состояния приборов для анализа
			BeginUpdate();

			foreach (DataRow row in table.Rows)
			{
				FillDataRow_ClearState(row);
			}

			EndUpdate();
			UpdateStatusCounts();

			// Ids are taken from the table as it is now, so removed rows are not analysed. TimeEnd
			// becomes the last second of the end day: picking day D gives D 23:59:59.
			var workerSettings = new WorkerSettings
			{
				EquipIds = table.Rows.Cast<DataRow>()
					.Select(c => c.Field<Int32>(cKey))
					.ToList(),
				TimeStart = ((DateTime)barItemTimeStart.EditValue).Date,
				TimeEnd = ((DateTime)barItemTimeEnd.EditValue).Date.AddDays(1).AddSeconds(-1),
			};

			worker.Run(workerSettings);
		}

		private void worker_Work(Object sender, VspThreadWorkEventArgs e)
		{
			// A null percent shows the marquee bar until the first per-device progress arrives.
			worker.SetProgress(null);

			VspDataSessionBase sessions = null;
			WorkerResult result = new WorkerResult();

			try
			{
				// Gets its own session bag because this runs on the worker thread; the finally
				// block disposes it.
				sessions = VspClient.Default.CreateSessionBag(false);

				WorkerSettings workerSettings = (WorkerSettings)e.Argument;

				List<DbEquip> dbEquips = sessions.SessionSpDef.GetObjectsByKeys<DbEquip>(workerSettings.EquipIds.ToArray(), true, false).ToList();

				// Creates a result item for every device before any check, so worker_Complete can
				// write each row even when a check below fails.
				foreach (DbEquip dbEquip in dbEquips)
				{
					WorkerResultItem item = new WorkerResultItem(dbEquip.Id);
					result.Items[dbEquip.Id] = item;
				}

                // Throwing a UserException makes its message the status text shown by
                // worker_Complete.
                if (workerSettings.TimeStart > workerSettings.TimeEnd)
                {
                    throw new UserException("Время начала периода позже окончания периода");
                }

				XPClassInfo spDataClassInfo = VspDataHelper.CreateSpDataCurrentClass(sessions.SessionSpData.Dictionary);
				// Without the current-data storage table there is nothing to analyse, so every
				// device gets the same error and the method returns early; finally still sets
				// e.Result.
				if (VspDataHelper.StorageTableExists(sessions.SessionSpData, spDataClassInfo) == false)
				{
					result.Items.ForEach(c =>
					{
						result.SetError(c.Value, "Нет собранных данных");
					});
					worker.SetProgress(result.Percent, null);
					return;
				}

				Dictionary<Int32, EquipPropertiesAnalysisCustomizing> equipIdsEquipPropertiesAnalysisCustomizing = EquipPropertiesAnalysisCustomizing.FromDb(
					sessions.SessionSpDef,
					dbEquips);

				var equipIdsEquipSettingsInfos = EquipSettingsInfo.LoadEquipSettingsLast(sessions.SessionSpDef, dbEquips);

				// All sets are loaded once for the whole run, together with their explicit device
				// links grouped by set id, so the per-device loop does no extra set queries.
				var dbSets = sessions
					.SessionSpDef.Query<DbSet>()
					.ToDictionary(c => c.Id);

				var dbSetsEquip = sessions
					.SessionSpDef.Query<DbSetEquip>().Where(c => dbSets.Keys.Contains(c.SetId.Id)).ToArray()
					.GroupBy(
						c => c.SetId.Id,
						c => c)
					.ToDictionary
					(
						c => c.Key,
						c => c.ToArray()
					);

				foreach (DbEquip dbEquip in dbEquips)
				{
					// Cancellation is checked once per device, so the device being analysed
					// finishes first.
					if (e.Cancel)
					{
						break;
					}

					EquipTypeInfo equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)dbEquip.EquipTypeId.Code);

					// Проверка возможности анализа для текущего прибора

					if (equipType == null)
					{
						result.SetError(dbEquip, "Не удалось определить модель прибора");
						worker.SetProgress(result.Percent, result.Items[dbEquip.Id]);
						continue;
					}

					// Devices whose model cannot poll current data are skipped.
					if (equipType.GetAllowPollData().HasFlag(PollDataTypeEnum.Curr) == false)
					{
						result.SetError(dbEquip, "Пропущено");
						worker.SetProgress(result.Percent, result.Items[dbEquip.Id]);
						continue;
					}

					if (equipIdsEquipPropertiesAnalysisCustomizing.TryGetValue(dbEquip.Id, out var equipPropertiesAnalysisCustomizing) == false ||
						equipPropertiesAnalysisCustomizing == null)
					{
						result.SetError(dbEquip, "Пропущено");
						worker.SetProgress(result.Percent, result.Items[dbEquip.Id]);
						continue;
					}

					WorkerResultItem resultItem = result.Items[dbEquip.Id];

					if (equipPropertiesAnalysisCustomizing.SetIdStandart is not null)
					{
						resultItem.Parts[EquipCustomizingSetEnum.Standart].SetId = equipPropertiesAnalysisCustomizing.SetIdStandart.Value;
					}

					if (equipPropertiesAnalysisCustomizing.SetIdProject is not null)
					{
						resultItem.Parts[EquipCustomizingSetEnum.Project].SetId = equipPropertiesAnalysisCustomizing.SetIdProject.Value;
					}

					// A device needs at least one of the two sets assigned; with neither it is
					// skipped.
					if (resultItem.Parts.Any(c => c.Value.SetId.HasValue) == false)
					{
						result.SetError(dbEquip, "Пропущено");
						worker.SetProgress(result.Percent, result.Items[dbEquip.Id]);
						continue;
					}

					// Проверка настроек прибора
					if (equipIdsEquipSettingsInfos.TryGetValue(dbEquip.Id, out var equipSettingsInfo) == false ||
						equipType.CheckEquipSettings(equipSettingsInfo, EquipSettingsCheckReasonEnum.DataAnalysis) != EquipSettingsCheckResultEnum.Ok)
					{
						result.SetError(dbEquip, "Не заданы настройки прибора");
						worker.SetProgress(result.Percent, result.Items[dbEquip.Id]);
						continue;
					}

					// Each assigned set that fails a check gets its own message; a null message
					// means the set is still usable.
					foreach (var part in resultItem.Parts.Where(c => c.Value.SetId.HasValue))
					{
						if (dbSets.TryGetValue(part.Value.SetId.Value, out var dbSet) == false)
						{
							part.Value.Message = "Не удалось найти выбранный набор";
							continue;
						}

						if (dbSet.IsCustomizing == false)
						{
							part.Value.Message = "Выбранный набор не отмечен для приборных настроек";
							continue;
						}

						// A set passes straight away only if it is available for all devices and
						// its equipment type code equals the device's. Otherwise it passes only
						// through an explicit DbSetEquip link to this device; for example, a set
						// not available for all passes only with such a link.
						if (dbSet.AvailableForAll == false || dbSet.EquipTypeId == null ||
							dbSet.EquipTypeId.Code != dbEquip.EquipTypeId.Code)
						{
							if (
								dbSetsEquip.TryGetValue(dbSet.Id, out var dbSetEquips) &&
								dbSetEquips.Any(se => se.EquipId.Id == dbEquip.Id)
								)
							{
								// оставляем как есть
							}
							else
							{
								part.Value.Message = "Выбранный набор не предназначен для текущего прибора";
								continue;
							}
						}
					}

					// Есть ли подходящий набор для текущего прибора?
					if (resultItem.Parts.Any(c => (c.Value.SetId.HasValue && c.Value.Message == null)) == false)
					{
						result.SetError(dbEquip, "Ошибки настроек");
						worker.SetProgress(result.Percent, result.Items[dbEquip.Id]);
						continue;
					}

					// Выбираем данные для прибора
					var currPollDataQueryResult = PollDataCurrentStatistic.LoadCurrentRows
					(
						sessions.SessionSpData,
						dbEquip,
						PollDataTypeEnum.Curr,
						null,
						workerSettings.TimeStart,
						workerSettings.TimeEnd,
						true
					);

					if (currPollDataQueryResult.Length == 0)
					{
						result.SetError(dbEquip, "Нет данных за указанный период");
						worker.SetProgress(result.Percent, result.Items[dbEquip.Id]);
						continue;
					}

					// Groups rows by poll time limited through LimitAsCurrentTS; each group is
					// checked on its own below.
					var dbTables_CurPollData_ParamsBases = currPollDataQueryResult
						.GroupBy(c => VspCommonHelper.LimitAsCurrentTS(c.Key.PollTimeUtc))
						.ToDictionary(c => c.Key, c => c.ToArray());

					// Выполняем анализ для выбранных наборов
					foreach (var part in resultItem.Parts.Where(c => c.Value.SetId.HasValue && c.Value.Message == null))
					{
						bool complete = true;
						// A set with no parameters for this device counts as matching, because
						// complete starts true and no group is checked.
						var wrapEquipSetParams = SetHelper.GetEquipSetParams(dbSets[part.Value.SetId.Value], dbEquip);
						if (wrapEquipSetParams.Count > 0)
						{
							foreach (var pair in dbTables_CurPollData_ParamsBases)
							{
								// The first group that fails the analysis marks the whole set as
								// mismatched.
								if (EquipCustomizingHelper.Analysis(equipPropertiesAnalysisCustomizing, pair.Value, wrapEquipSetParams) == false)
								{
									complete = false;
									break;
								}
							}
						}

						part.Value.Message = complete ? "Соответствие" : "Несоответствие";
					}

					// The completed state is also recorded through SetError, the same call used
					// for the failures above.
					result.SetError(dbEquip, "Выполнено");
					worker.SetProgress(result.Percent, result.Items[dbEquip.Id]);
				}
			}
			catch (UserException exc)
			{
				result.Error = exc.Message;
            }
            catch (Exception)
			{
				result.Error = "При запросе данных произошла ошибка";
            }
			finally
			{
				if (sessions != null)
				{
					sessions.Dispose();
				}

				// Set in finally so worker_Complete always receives a WorkerResult, even after an
				// exception.
				e.Result = result;
			}
		}

		private void worker_ProgressChanged(Object sender, VspThreadProgressChangedEventArgs e)
		{
			// Late progress after the form closed or the run ended is dropped.
			if (IsDisposed || worker.IsWork == false)
			{
				return;
			}
			UpdateWorkerStatus("Запрос данных...", e.Percent);

			// Progress sent with a null state, as on the early return in worker_Work, only updates
			// the bar.
			var resultItem = e.UserState as WorkerResultItem;
			if (resultItem != null)
			{
				BeginUpdate();
				FillDataRow_FillState(resultItem);
				EndUpdate();
			}
		}

		private void worker_Complete(Object sender, VspThreadCompleteEventArgs e)
		{
			if (IsDisposed)
			{
				return;
			}

			String status = "Готово";

			WorkerResult result = e.Result as WorkerResult;
			if (result != null)
			{
				// A run-level error replaces the ready text in the status bar.
				if (StringHelper.IsNullOrWhiteSpace(result.Error) == false)
				{
					status = result.Error;
				}

				BeginUpdate();
				// Writes every item again, covering devices whose progress report was dropped.
				result.Items.ForEach(c =>
				{
					FillDataRow_FillState(c.Value);
				});
				EndUpdate();
			}

			UpdateWorkerStatus(status);

			UpdateStatusCounts();
		}

		private void barItemRefrech_ItemClick(Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			RunWorker();
		}

		private void barItemCancel_ItemClick(Object sender, ItemClickEventArgs e)
		{
			// Only requests a stop; worker_Complete still runs and overwrites this status text.
			worker.Cancel();
			UpdateWorkerStatus("Запрос данных отменен");
		}

		private GridColumn AddColumn(PropertyInfo property, Int32? width = null)
		{
			GridColumn c = new GridColumn();
			c.Tag = property;
			c.FieldName = property.Name;
			c.Caption = property.GetDescription();
			c.Visible = true;

			if (width.HasValue)
			{
				c.Width = width.Value;
			}

			gridView.Columns.Add(c);

			return c;
		}

		/// <summary>
		/// Highlights a row in the danger colour when either set column holds the mismatch text
		/// that worker_Work writes.
		/// </summary>
		private void gridView_RowCellStyle(object sender, RowCellStyleEventArgs e)
		{
			if (this.table == null)
			{
				return;
			}

			// Handles such as the auto-filter row have no data row and are skipped.
			DataRow row = gridView.GetDataRow(e.RowHandle);
			if (row == null)
			{
				return;
			}

			if (row.Field<String>(cStandart) == "Несоответствие" ||
				row.Field<String>(cProject) == "Несоответствие")
			{
				e.Appearance.ForeColor = VspFormCommonHelper.ColorDanger;
				e.Appearance.Options.UseForeColor = true;
			}
		}

		private void barNewEquipList_ItemClick(object sender, ItemClickEventArgs e)
		{
			// The new list form is opened for Params.PreviousForm, not for this form.
			List<DbEquip> dbEquips = GetSelectedEquips();
			if (dbEquips.Count > 0)
			{
				VspFormManager.OpenForm<VspFormEquipList>
				(
					Params.PreviousForm,
					VspFormShowTypeEnum.Mdi,
					VspFormReasonTypeEnum.New,
					new VspSelectedData(dbEquips)
				);
			}
		}

		private List<DataRow> GetSelectedRows()
		{
			List<Int32> rowHandles = gridView.GetSelectedRows().ToList();
			// Drops handles without a data row, such as group or filter rows, and rows already
			// removed from the table.
			return rowHandles.Select(c => gridView.GetDataRow(c)).Where(c => c != null && c.RowState != DataRowState.Detached).ToList();
		}

		private List<DbEquip> GetSelectedEquips()
		{
			List<DataRow> dataRows = GetSelectedRows();
			if (dataRows == null || dataRows.Count == 0)
			{
				return new List<DbEquip>();
			}

			// Devices are reloaded from the form's session by key; a key with no object yields no
			// entry, so the count can be below the number of rows.
			return Session.GetObjectsByKeys<DbEquip>
			(
				dataRows.Select(c => c.Field<Int32>(cKey)).ToArray(),
				true,
				true
			).ToList();
		}

		private void gridView_PopupMenuShowing(object sender, DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventArgs e)
		{
			if (e.MenuType == GridMenuType.Row)
			{
				var point = gridControl.PointToScreen(e.Point);
				popupMenu1.ShowPopup(point);
			}
		}

		private void barItemOpen_ItemClick(object sender, ItemClickEventArgs e)
		{
			List<DbEquip> dbEquips = GetSelectedEquips();
			// Opens the single-device analysis only for exactly one selection, passing the same
			// period RunWorker would use.
			if (dbEquips != null && dbEquips.Count == 1)
			{
				VspFormManager.OpenForm<VspFormAnalysisEquipCustomizing>(
					ParentForm,
					VspFormShowTypeEnum.Mdi,
					VspFormReasonTypeEnum.Edit,
					dbEquips[0],
					((DateTime)barItemTimeStart.EditValue).Date,
					((DateTime)barItemTimeEnd.EditValue).Date.AddDays(1).AddSeconds(-1));
			}
		}

		private void barItemRemove_ItemClick(object sender, ItemClickEventArgs e)
		{
			List<DataRow> dataRows = GetSelectedRows();

			// Removes rows from the list only, after confirmation; the devices themselves are not
			// touched.
			if (dataRows.Count > 0
				&&
				DevExpress.XtraEditors.XtraMessageBox.Show
				(
					ParentForm,
					"Удалить выбранные приборы?",
					VspFormManager.AppCaptionName,
					MessageBoxButtons.OKCancel,
					MessageBoxIcon.Question
				) == System.Windows.Forms.DialogResult.OK)
			{
				BeginUpdate();
				foreach (DataRow row in dataRows)
				{
					table.Rows.Remove(row);
				}
				EndUpdate();
			}
		}

		private void barItemFilter_ItemClick(object sender, ItemClickEventArgs e)
		{
			// Toggles: an active filter or a visible filter row is cleared and hidden; otherwise
			// the row is shown and focused so typing starts filtering.
			if (StringHelper.IsNullOrWhiteSpace(gridView.ActiveFilterString) == false || gridView.OptionsView.ShowAutoFilterRow)
			{
				gridView.ClearColumnsFilter();
				gridView.OptionsView.ShowAutoFilterRow = false;
			}
			else
			{
				gridView.OptionsView.ShowAutoFilterRow = true;
				gridView.FocusedRowHandle = DevExpress.XtraGrid.GridControl.AutoFilterRowHandle;
			}
		}

		private void gridView_ColumnFilterChanged(object sender, EventArgs e)
		{
			UpdateStatusCounts();

			// Image 7 is the filter-clear icon and image 6 the plain filter icon from
			// imageCollection1.
			barItemFilter.ImageIndex = StringHelper.IsNullOrWhiteSpace(gridView.ActiveFilterString) == false && gridView.ActiveFilterEnabled ? 7 : 6;
		}

		private void gridView_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
		{
			RaiseSelectionChanged();
		}

		private void gridView_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
		{
			RaiseSelectionChanged();
		}

		private void gridView_RowCellClick(object sender, RowCellClickEventArgs e)
		{
			// A double click on a cell acts like the Open item.
			if (e.Clicks == 2 && e.Column != null)
			{
				barItemOpen_ItemClick(sender, new ItemClickEventArgs(barItemOpen, null));
			}
		}

		private void gridView_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Enter:
					e.Handled = true;
					// Suppressing the key stops the grid's own Enter and Delete handling.
					e.SuppressKeyPress = true;
					barItemOpen_ItemClick(sender, new ItemClickEventArgs(barItemOpen, null));
					break;
				case Keys.Delete:
					e.Handled = true;
					e.SuppressKeyPress = true;
					barItemRemove_ItemClick(sender, new ItemClickEventArgs(barItemRemove, null));
					break;
			}
		}

		protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs args)
		{
			UpdateStatusCounts();

			UpdateEnabledBarItems();
		}

		private void UpdateEnabledBarItems()
		{
			List<DataRow> dataRows = GetSelectedRows();
			List<DbEquip> dbEquips = GetSelectedEquips();

			VspSelectedData selectedData = new VspSelectedData(dbEquips);

			// Open needs exactly one selected row that also resolves to a device; create-list
			// needs the selection to hold any device.
			barItemOpen.Visibility = BarSetting.SetVisibility(dataRows.Count == 1 && dbEquips.Count == 1).Visibility.Value;
			barItemRemove.Visibility = BarSetting.SetVisibility(dataRows.Count > 0).Visibility.Value;
			barItemNewEquipList.Visibility = BarSetting.SetVisibility(selectedData.HasAnyEquip).Visibility.Value;
		}

		private void UpdateWorkerStatus(String status, Int32? percent = null)
		{
			Boolean isWork = worker.IsWork;

			barItemRefrech.Enabled = isWork == false;
			barItemTimeStart.Enabled = isWork == false;
			barItemTimeEnd.Enabled = isWork == false;

			// An indeterminate run shows the marquee bar, a run with a percent shows the progress
			// bar, and when idle both and Cancel are hidden. Refresh and the period editors are
			// disabled while the worker runs.
			barItemMarqueeProgress.SetVisibility((isWork && percent.HasValue == false));
			barItemProgress.SetVisibility((isWork && percent.HasValue));
			barItemCancel.SetVisibility((isWork));

			barItemStatus.Caption = status;
			if (percent.HasValue)
			{
				barItemProgress.EditValue = percent;
			}
		}

		private void UpdateStatusCounts()
		{
			String statusCounts = null;

			if (table != null)
			{
				statusCounts = VspFormCommonHelper.GetStatusCountText
				(
					gridView.SelectedRowsCount,
					gridView.RowCount,
					table.Rows.Count
				);
			}

			if (StringHelper.IsNullOrWhiteSpace(statusCounts) == false)
			{
				barItemStatusSelection.Caption = statusCounts;
				// Visibility is assigned only when it changes, to avoid needless bar updates.
				if (barItemStatusSelection.Visibility != BarItemVisibility.Always)
				{
					barItemStatusSelection.Visibility = BarItemVisibility.Always;
				}
			}
			else
			{
				if (barItemStatusSelection.Visibility != BarItemVisibility.Never)
				{
					barItemStatusSelection.Visibility = BarItemVisibility.Never;
				}
			}
		}

		private void SetText()
		{
			vspPrintHelper.ExportFileName = Text = "Анализ настроечных параметров приборов";
		}

		private void gridControl_DragOver(Object sender, DragEventArgs e)
		{
			VspDragObject dragObject = VspDragObject.GetData(e.Data);
			// Accepts drops only from other controls, and only selections that hold devices
			// suitable for this analysis; anything else shows no drop effect.
			if (dragObject != null && dragObject.SourceControl != this && dragObject.DragObject is VspSelectedData)
			{
				VspSelectedData selectedData = (VspSelectedData)dragObject.DragObject;
				if (selectedData.HasAnyEquipForAnalysisEquipCustomizing && selectedData.TotalEquipIds.Count > 0)
				{
					e.Effect = DragDropEffects.Copy;

					return;
				}
			}

			e.Effect = DragDropEffects.None;
		}

		private void gridControl_DragDrop(Object sender, DragEventArgs e)
		{
			VspDragObject dragObject = VspDragObject.GetData(e.Data);
			if (dragObject != null && dragObject.SourceControl != this && dragObject.DragObject is VspSelectedData)
			{
				VspSelectedData selectedData = dragObject.DragObject as VspSelectedData;
				if (selectedData != null && selectedData.TotalEquipIds.Count > 0)
				{
					BeginUpdate();

					// Dropped devices are merged into the table by id; new rows start without
					// result text until the next run.
					foreach (DbEquip dbEquip in Session.GetObjectsByKeys<DbEquip>(selectedData.TotalEquipIds.ToArray(), true, true))
					{
						FillDataRow(dbEquip);
					}

					EndUpdate();
				}
			}
		}
		#endregion

		#region Вложенные типы (Nested Types)
		#endregion
	}
}
