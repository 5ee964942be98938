/*
 * Lets the user delete collected poll data for the equipment selected in the list, and also open
 * the symbol scheme editor for that selection. The delete handler checks the service right, asks
 * for settings and a confirmation, and splits the selection by whether the equipment type has any
 * poll data. It then starts threadWorker with the task, settings and supported equipment.
 * threadWorker_Work runs on that thread and reports one DeletePollDataState per equipment, and
 * threadWorker_ProgressChanged writes each state into the grid row and the shared percents
 * dictionary. The flags hasAnyError, userCancelTask and lastTask are reset before each run so the
 * progress handler and bar updates start from a clean state.
 */
using DevExpress.Data.Filtering;
using DevExpress.XtraEditors;
using ObvaTo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using ObvaTo.Services;
using ObvaTo.Services.Clients;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using SpDataTableInfo = ObvaTo.Data.SpData;

namespace ObvaTo.Forms
{
	public partial class VspFormEquipList : VspForm, ISubscriberToCollection, IDisposable
	{
		private void barAddSymbolSchemeForEquipGroup_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			// The selection is materialised once; with nothing selected the editor is not opened.
			var equips = GetSelectedEquips().ToList();
			if (equips.Count > 0)
			{
				var selectedData = new VspSelectedData(equips);
				SymbolSchemeHelper.OpenEditor(ParentForm, new object[] { selectedData, SetTypeEnum.EquipList });
			}
		}

		private void barServiceDeletePollData_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			// The right check comes first, so a user without the service right gets an exception
			// before any dialog opens.
			VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.Service);

			var equips = GetSelectedEquips();
			if (equips.Count == 0)
				return;

			// The dialog's result is cast to DeletePollDataSettings, and a null result ends the
			// handler before anything is deleted.
			var settings = VspFormManager.OpenForm<VspFormDeletePollDataSettings>(
				this,
				VspFormShowTypeEnum.Dialog,
				VspFormReasonTypeEnum.Default,
				new object[] { pollDataRequestTask }) as DeletePollDataSettings;
			if (settings == null)
				return;

			if (XtraMessageBox.Show(
				this,
				$"Внимание! Собранные данные будут удалены без возможности восстановления!\r\n\r\nВы действительно хотите выполнить удаление собранных данных?",
				VspFormManager.AppCaptionName,
				MessageBoxButtons.OKCancel,
				MessageBoxIcon.Question) != DialogResult.OK)
				return;

			// Equipment whose type is unknown or has no poll data goes to unsupEquips and is only
			// marked with the skip status; only supEquips are handed to the worker.
			var unsupEquips = new List<DbEquip>();
			var supEquips = new List<DbEquip>();
			foreach (var equip in equips)
			{
				var equipInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equip.EquipTypeId.Code);
				if (equipInfo != null && equipInfo.IsHaveAnyPollData)
				{
					supEquips.Add(equip);
				}
				else
				{
					unsupEquips.Add(equip);
				}
			}

			if (unsupEquips != null && unsupEquips.Count > 0)
			{
				UpdateEquipStates(unsupEquips.Select(c => c.Id).ToList(), "Пропущено", false);
			}

			if (supEquips.Count > 0)
			{
				var supEquipIds = supEquips.Select(c => c.Id).ToList();
				foreach (var eqipId in supEquipIds) 
				{
					// Supported equipment starts at 0 percent so the overall progress counts it
					// from the start of the run.
					percents[eqipId] = 0;
				}
				UpdateEquipStates(supEquipIds, "Выполняется", false);

				// Flags are reset and lastTask is recorded before Run, because the worker and
				// progress handler read this state while the task runs.
				hasAnyError = false;
				userCancelTask = false;
				CleanPercent();
				lastTask = EquipListTaskEnum.DeletePollData;
				threadWorker.Run(new object[] { lastTask, settings, supEquips });
				UpdateEnabledBarItems();
				UpdateProgressBar();
				UpdateStatusLabel();
			}

		}

		private void threadWorker_Work(object sender, VspThreadWorkEventArgs e)
		{
			// A non-array argument throws ArgumentNullException, so the caller must pass an object
			// array.
			if (!(e.Argument is object[] args))
				throw new ArgumentNullException("args");

			var thread = (VspThread)sender;

			// Arguments are picked by type, so their order in the array does not matter, but First
			// throws if a type is absent.
			var task = args.OfType<EquipListTaskEnum>().First();

			if (task == EquipListTaskEnum.DeletePollData)
			{
				var data = args.OfType<DeletePollDataSettings>().First();
				var deletePollDataTypes = data.Data.GetEnumUsedFlagValues();
				var equips = args.OfType<List<DbEquip>>().First();

				// The session bag lives until the end of this block, so every equipment in the
				// loop shares one session.
				using var session = VspClient.Default.CreateSessionBag(true);
				var archiveTableNames = new ArchiveTableTypeEnum[] { ArchiveTableTypeEnum.Natural, ArchiveTableTypeEnum.Present };
				// Only storage tables whose names start with Table_ are kept; the archive loop
				// later skips any table name not in this set.
				var dataStorageTableNameList = VspClient.Default.GetStorageTablesList("{VSpDb:spbase}", false).Where(c => c.StartsWith("Table_")).ToHashSet();

				foreach (var selectedEquip in equips)
				{
					try
					{
						// The equipment is reloaded by key in the worker's session; if it no
						// longer exists it is reported as Ok and skipped.
						var equip = session.SessionSpDef.GetObjectByKey<DbEquip>(selectedEquip.Id, true);
						if (equip == null)
						{
							thread.SetProgress(new DeletePollDataState() { EquipId = selectedEquip.Id, Error = ErrorEnum.Ok });
							continue;
						}

						var equipInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equip.EquipTypeId.Code);
						if (equipInfo == null)
						{
							thread.SetProgress(new DeletePollDataState() { EquipId = equip.Id, Error = ErrorEnum.Ok });
							continue;
						}

						// Оборудование с настройками
						EquipSettingsInfo? equipSettingsInfo = null;
						// Measure schemes are found through their node equipment, so their archive
						// rows and properties are deleted together with the equipment's own.
						var schemes = session.SessionSpDef.Query<DbMeasureScheme>().Where(c => c.NodeEquipId != null && c.NodeEquipId.EquipId.Id == equip.Id).ToArray();

						if (data.Data.HasAnyArchive())
						{
							foreach (var pollDataType in deletePollDataTypes.Where(c => c.HasAnyArchive()))
							{
								var archiveType = pollDataType.GetArchiveType();
								if (equipInfo.FindArchiveTable(archiveType) is TableInfo table && table.IsArchive && table.Fields.Count > 0)
								{
									// When the table has no fixed span, the last equipment
									// settings are loaded at most once per equipment and reused
									// for later data types.
									var archiveTimeSpan_default = table.Span;
									if (archiveTimeSpan_default == ArchiveTimeSpan.Empty)
									{
										if (equipSettingsInfo == null)
											equipSettingsInfo = EquipSettingsInfo.LoadEquipSettingsLast(equip);
										archiveTimeSpan_default = equipInfo.GetTableSpan(equipSettingsInfo, table);
									}
									// With no span the period boundaries cannot be built, so this
									// data type is reported as FAIL_PERIOD and the loop moves on
									// to the next one.
									if (archiveTimeSpan_default == ArchiveTimeSpan.Empty)
									{
										thread.SetProgress(new DeletePollDataState() { EquipId = equip.Id, Error = ErrorEnum.FAIL_PERIOD });
										continue;
									}

									// A null start or end leaves that side of the range open, so
									// only the bounds that were set are added to the criteria.
									var timeStart = data.TimeStart == null ? null : (ArchiveTimeStamp?)new ArchiveTimeStamp(archiveTimeSpan_default, data.TimeStart.Value);
									var timeEnd = data.TimeEnd == null ? null : (ArchiveTimeStamp?)new ArchiveTimeStamp(archiveTimeSpan_default, data.TimeEnd.Value);

									foreach (var archiveTableName in archiveTableNames)
									{
										// Both the Natural and the Present table must exist in
										// storage before any rows are deleted from them.
										if (dataStorageTableNameList.Contains(EquipTypeInfo.GetArchiveTableName(table, archiveTableName)))
										{
											if (table.GetXPClassInfo(session, archiveTableName) is XPClassInfo xpClassInfo_Archive && session.SessionSpData.StorageTableExists(xpClassInfo_Archive))
											{
												// Rows are matched by equipment id and, when given,
												// by the integer form of the archive time stamp
												// built with this table's span.
												CriteriaOperator criteria = new BinaryOperator("Key.EquipId", equip.Id, BinaryOperatorType.Equal);
												if (timeStart != null)
													criteria &= new BinaryOperator("Key.TimeStamp", timeStart.Value.ToInt(), BinaryOperatorType.GreaterOrEqual);
												if (timeEnd != null)
													criteria &= new BinaryOperator("Key.TimeStamp", timeEnd.Value.ToInt(), BinaryOperatorType.LessOrEqual);

												session.SessionSpData.Delete(xpClassInfo_Archive, criteria);
												e.Thread.Sleep(OkIcon);
											}
										}
									}

									if (schemes.Length > 0)
									{
										foreach (var scheme in schemes)
										{
											// Each scheme's definition is loaded from the file
											// store to get the storage class for this archive
											// type.
											var schemeLoad = SchemeInfo.Load(FileStore.FromDatabase(scheme.SchemeId));
											var xpClassInfo_MeasureScheme = schemeLoad.GetXPClassInfo(session, archiveType);
											if (session.SessionSpData.StorageTableExists(xpClassInfo_MeasureScheme))
											{
												CriteriaOperator criteria = new BinaryOperator("Key.MeasureSchemeId", scheme.Id, BinaryOperatorType.Equal);
												if (timeStart != null)
													criteria &= new BinaryOperator("Key.TimeStamp", timeStart.Value.ToInt(), BinaryOperatorType.GreaterOrEqual);
												if (timeEnd != null)
													criteria &= new BinaryOperator("Key.TimeStamp", timeEnd.Value.ToInt(), BinaryOperatorType.LessOrEqual);

												session.SessionSpData.Delete(xpClassInfo_MeasureScheme, criteria);
												e.Thread.Sleep(OkIcon);
											}
										}
									}

									// After the rows are gone, the stored statistic properties for
									// each table kind are removed; the Present kind also loses its
									// present-info property.
									foreach (var archiveTableName in archiveTableNames)
									{
										session.SessionSpDef.Delete<DbEquipProperty>(
											CriteriaOperator.And(
												new BinaryOperator(nameof(DbEquipProperty.EquipId), equip.Id),
												new BinaryOperator(nameof(DbEquipProperty.Name), PollDataTableStatistic.GetEquipPropertyName(table, archiveTableName), BinaryOperatorType.Equal)));
										if (archiveTableName == ArchiveTableTypeEnum.Present)
										{
											session.SessionSpDef.Delete<DbEquipProperty>(
												CriteriaOperator.And(
													new BinaryOperator(nameof(DbEquipProperty.EquipId), equip.Id),
													new BinaryOperator(nameof(DbEquipProperty.Name), PollDataPresentInfo.GetEquipPropertyName(table), BinaryOperatorType.Equal)));
										}
									}

									// Each scheme loses both its statistic and its processing-data
									// property for this archive type.
									foreach (var scheme in schemes)
									{
										session.SessionSpDef.Delete<DbMeasureSchemeProperty>(
											CriteriaOperator.And(
												new BinaryOperator(nameof(DbMeasureSchemeProperty.MeasureSchemeId), scheme.Id),
												new BinaryOperator(nameof(DbMeasureSchemeProperty.Name), MeasureSchemeTableStatistic.GetMeasureSchemePropertyName(archiveType), BinaryOperatorType.Equal)));
										session.SessionSpDef.Delete<DbMeasureSchemeProperty>(
											CriteriaOperator.And(
												new BinaryOperator(nameof(DbMeasureSchemeProperty.MeasureSchemeId), scheme.Id),
												new BinaryOperator(nameof(DbMeasureSchemeProperty.Name), MeasureSchemeProcessingData.GetPropertyName(archiveType), BinaryOperatorType.Equal)));
									}

									e.Thread.Sleep(OkIcon);
								}
							}
						}

						if (data.Data.HasAnyCurrent())
						{
							//если таблицы таблицы измерений нет, то не проходи за
							//данными из неё
							if (VspDataHelper.CreateSpDataCurrentClass(session.SessionSpData.Dictionary) is XPClassInfo xpClassInfo_Cur &&
								session.SessionSpData.StorageTableExists(xpClassInfo_Cur))
							{
								var deleteCurrents = data.Data.GetCurrents();
								var deleteCurrentList = deleteCurrents.GetEnumUsedFlagValues();
								if (deleteCurrentList.Count > 0)
								{
									// The start and end are shifted by the machine's current UTC
									// offset to compare with PollTimeUtc; with an offset of
									// +03:00, 12:00 becomes 09:00.
									var timeStart = data.TimeStart == null ? null : (DateTime?)data.TimeStart.Value - DateTimeOffset.Now.Offset;
									var timeEnd = data.TimeEnd == null ? null : (DateTime?)data.TimeEnd.Value - DateTimeOffset.Now.Offset;

									// Only PollDataType is selected, grouped by equipment and
									// type, so each stored combination of flags comes back once.
									var fields = new CriteriaOperatorCollection { SpDataTableInfo.DbTable_CurVal_ParamsBase.Fields.PollDataType };
									CriteriaOperator criteria = new BinaryOperator((CriteriaOperator)SpDataTableInfo.DbTable_CurVal_ParamsBase.Fields.EquipId, (CriteriaOperator)new ConstantValue(equip.Id), BinaryOperatorType.Equal);
									if (timeStart != null)
										criteria = CriteriaOperator.And(criteria, new BinaryOperator(SpDataTableInfo.DbTable_CurVal_ParamsBase.Fields.PollTimeUtc, (CriteriaOperator)timeStart.Value, BinaryOperatorType.GreaterOrEqual));
									if (timeEnd != null)
										criteria = CriteriaOperator.And(criteria, new BinaryOperator(SpDataTableInfo.DbTable_CurVal_ParamsBase.Fields.PollTimeUtc, (CriteriaOperator)timeEnd.Value, BinaryOperatorType.LessOrEqual));

									CriteriaOperator criteriaPollDataType = null;
									foreach (var deleteCurrent in deleteCurrentList)
									{
										// A row matches a flag when (PollDataType & flag) == flag;
										// for flag 4 a stored value of 6 matches because 6 & 4 =
										// 4. Flags are OR-ed together, so a row with any chosen
										// flag matches.
										var critOperator = new BinaryOperator(new BinaryOperator(SpDataTableInfo.DbTable_CurVal_ParamsBase.Fields.PollDataType, (int)deleteCurrent, BinaryOperatorType.BitwiseAnd), new ConstantValue((int)deleteCurrent), BinaryOperatorType.Equal);
										if (criteriaPollDataType == null)
											criteriaPollDataType = critOperator;
										else
											criteriaPollDataType = CriteriaOperator.Or(criteriaPollDataType, critOperator);
									}

									if (criteriaPollDataType is not null)
										criteria = CriteriaOperator.And(criteria, criteriaPollDataType);

									var groupFields = new CriteriaOperatorCollection { SpDataTableInfo.DbTable_CurVal_ParamsBase.Fields.EquipId, SpDataTableInfo.DbTable_CurVal_ParamsBase.Fields.PollDataType };
									var records = session.SessionSpData.SelectData(xpClassInfo_Cur, fields, criteria, groupFields, null, false, 0, 0, null);
									if (records?.Count > 0)
									{
										// Rows are rewritten only when every record holds a single
										// Int32; otherwise this equipment's current data is left
										// unchanged.
										if (records.All(c => c != null && c.Length == 1 && c[0] is Int32))
										{
											foreach (var record in records)
											{
												var pollDataTypeOld = (int)record[0];
												var pollDataType = pollDataTypeOld;
												// The chosen flags are cleared from the stored
												// value: deleting flag 4 from 6 leaves 2, so the
												// rows are updated, while deleting it from 4 leaves
												// 0 and the rows are deleted.
												deleteCurrentList.ForEach(c => pollDataType &= ~(int)c);

												criteria = new BinaryOperator(SpDataTableInfo.DbTable_CurVal_ParamsBase.Fields.EquipId, equip.Id, BinaryOperatorType.Equal);
												if (timeStart != null)
													criteria = CriteriaOperator.And(criteria, new BinaryOperator(SpDataTableInfo.DbTable_CurVal_ParamsBase.Fields.PollTimeUtc, (CriteriaOperator)timeStart.Value, BinaryOperatorType.GreaterOrEqual));
												if (timeEnd != null)
													criteria = CriteriaOperator.And(criteria, new BinaryOperator(SpDataTableInfo.DbTable_CurVal_ParamsBase.Fields.PollTimeUtc, (CriteriaOperator)timeEnd.Value, BinaryOperatorType.LessOrEqual));
												// The update criteria match the exact old value
												// rather than the bitwise test, so each grouped
												// value changes only its own rows.
												criteria = CriteriaOperator.And(criteria, new BinaryOperator(SpDataTableInfo.DbTable_CurVal_ParamsBase.Fields.PollDataType, (CriteriaOperator)new ConstantValue(pollDataTypeOld), BinaryOperatorType.Equal));

												if (pollDataType != 0)
													session.SessionSpData.Update(xpClassInfo_Cur, SpDataTableInfo.DbTable_CurVal_ParamsBase.StoreFields.PollDataType, pollDataType, criteria);
												else
													session.SessionSpData.Delete(xpClassInfo_Cur, criteria);

												e.Thread.Sleep(OkIcon);
											}
										}
									}

									// The current-data statistic property is removed for the
									// chosen set of current types, even when no rows matched.
									session.SessionSpDef.Delete<DbEquipProperty>(
											CriteriaOperator.And(
												new BinaryOperator(nameof(DbEquipProperty.EquipId), equip.Id),
												new BinaryOperator(nameof(DbEquipProperty.Name), PollDataCurrentStatistic.GetEquipPropertyName(deleteCurrents), BinaryOperatorType.Equal)));
								}
							}
						}

						thread.SetProgress(new DeletePollDataState() { EquipId = selectedEquip.Id, Error = ErrorEnum.Ok });
					}
					catch (Exception err)
					{
						// Cancellation is rethrown to stop the worker; any other exception marks
						// only this equipment as FAIL_EXCEPTION and the loop continues.
						if (err.IsCancelException())
							throw;
						thread.SetProgress(new DeletePollDataState() { EquipId = selectedEquip.Id, Error = ErrorEnum.FAIL_EXCEPTION });
					}
				}

				// Shrinking runs once, after all equipment, and only when the settings ask for it.
				if (data.ShrinkDatabase)
					VspClient.Default.ShrinkDatabase("{VSpDb:spbase}");

				e.Result = ErrorEnum.Ok;
			}
		}

		private void threadWorker_ProgressChanged(object sender, VspThreadProgressChangedEventArgs e)
		{
			// States of other types are ignored, so this handler reacts only to delete progress.
			if (!(e.UserState is DeletePollDataState state))
				return;

			var strState = (object)DBNull.Value;
			var strError = (object)DBNull.Value;
			Int32 progress = 0;
			var strOperation = string.Empty;

			// Ok and any error above Ok both count as finished at 100 percent; an error also sets
			// hasAnyError and fills the error column.
			if (state.Error == ErrorEnum.Ok)
			{
				strOperation = "Выполнено";
				strState = OkIcon;
				progress = 100;
			}
			else if (state.Error > ErrorEnum.Ok)
			{
				hasAnyError = true;
				strOperation = ServiceHelper.GetErrorText(state.Error);
				strState = ErrorIcon;
				strError = ServiceHelper.GetErrorText(state.Error);
				progress = 100;
			}
			else if (state.Percent != null)
			{
				// Percent is clamped to 0..100, so 130 shows as 100 and -5 as 0.
				if (state.Percent.Value < 0)
					progress = 0;
				else if (state.Percent.Value > 100)
					progress = 100;
				else
					progress = state.Percent.Value;
				strOperation = $"Выполняется {progress.ToString()}%";
			}

			percents[state.EquipId] = progress;

			// The row is found by equipment id as its key; equipment with no row still updates
			// percents.
			var row = table.Rows.Find(state.EquipId);
			if (row != null)
			{
				row.SetValue(cState, strOperation);
				row.SetValue(cErrorIcon, strState);
				row.SetValue(cError, strError);

				// For the focused row the open editor is closed before refreshing, so the new
				// values appear at once.
				if (gridView.GetFocusedDataRow() == row)
				{
					if (gridView.ActiveEditor != null)
						gridView.HideEditor();
					gridView.RefreshRow(gridView.FocusedRowHandle);
				}
			}

			UpdateProgressBar();
		}
	}
}
