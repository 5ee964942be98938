/*
 * Runs a background loop that deletes archive, current-value and scheme-archive rows whose
 * equipment or measure scheme can no longer be found in the definitions data. The constructor sets
 * up a VspThread. Start runs it and Stop aborts it, both under the same write lock, and
 * Worker_Complete logs how it ended. Each cycle opens a new database and session and goes on only
 * on the node assigned to common tasks. It then loads equipment and schemes and checks every
 * "Table_" storage table, sleeping 4 seconds in debug builds or 4 hours otherwise between cycles.
 */
using DevExpress.Xpo.Metadata;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ObvaTo.Services.DataService;
using ObvaTo.Data;
using DevExpress.Xpo.DB;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.Exceptions;
using DevExpress.Xpo;
using DevExpress.Xpo.Helpers;
using DevExpress.Data.Linq;
using DevExpress.Data.Linq.Helpers;
using DevExpress.Data.Filtering.Helpers;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.SpData;
using DevExpress.Xpo.Metadata.Helpers;
using DevExpress.XtraReports.UI;
using DevExpress.XtraReports.Parameters;
using System.Collections.Concurrent;

namespace ObvaTo.Services.DataService
{
	/// <summary>Задача очистки данных.  </summary>
	internal class ClearDataServiceTask
	{
		/// <summary>The supervizor thread.</summary>
		private VspThread Worker { get; set; }

		/// <summary>Object for lock </summary>
		private readonly VspLockerSlim Locker = new VspLockerSlim("ClearDataServiceTask", System.Threading.LockRecursionPolicy.SupportsRecursion);


		/// <summary>Конструктор задачи очистки данных.  </summary>
		internal ClearDataServiceTask()
		{
			// Both handlers are attached here, before Start can call Run, so the first cycle and
			// the final stop are both handled.
			this.Worker = new VspThread();
			this.Worker.ThreadName = "ClearDataTask";
			this.Worker.Priority = ThreadPriority.BelowNormal;
			this.Worker.Work += this.Worker_Work;
			this.Worker.Complete += this.Worker_Complete;

		}

		/// <summary>Runs when the worker thread has been complete.</summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">Event information to send to registered event handlers.</param>
		private void Worker_Complete(object sender, VspThreadCompleteEventArgs e)
		{
			// A completion that was not cancelled is logged as an error with e.Error; a cancelled
			// stop gets only a debug entry.
			if (!e.IsCanceled)
			{
				//При отмене задачи поток получает исключение операции отменен пользователем!
				Program.Log.Write(VspLogMessageType.Error, "Внеплановая остановка задачи \"" + this.Worker.ThreadName + "\".", e.Error, true);
			}
			else
			{
				Program.Log.Write(VspLogMessageType.Debug, "Остановка задачи \"" + this.Worker.ThreadName + "\".", e.Error, true);
			}
		}

		/// <summary>Запуск задачи.  </summary>
		/// <param name="cancellationToken">Событие остановки программы.  </param>
		internal void Start(CancellationToken cancellationToken)
		{
			// Start and Stop take the same write lock, so a Run and an Abort on the worker never
			// overlap.
			using (LockTicket.Create(this.Locker, LockTypeEnum.Write))
			{
				this.Worker.Run(null, cancellationToken);

			}

		}

		/// <summary>Остановка задачи.  </summary>
		internal void Stop()
		{
			using (LockTicket.Create(this.Locker, LockTypeEnum.Write))
			{
				this.Worker.Abort(true);
			}
		}

		/// <summary>Runs when the worker thread has been started.</summary>
		/// <param name="sender">Источник вызова (VspThread).</param>
		/// <param name="e">Информация о состоянии задачи.</param>
		private void Worker_Work(object sender, VspThreadWorkEventArgs e)
		{
			// The wait is in milliseconds: 4000 is 4 seconds and 14400000 is 4 hours.
			int tmWait = VspGlobal.IsDebug ? 4000 : 14400000;
			uint? tickStart = null;
			while (!e.Cancel)
			{
				// The watchdog message is written on the first pass, while tickStart is null, and
				// later only once 60000 ms have passed since the last one. With the 4-hour wait,
				// every pass logs it.
				if (!tickStart.HasValue || VspCommonHelper.GetTickCountDiff(tickStart.Value) >= 60000u)
				{
					tickStart = VspCommonHelper.GetTickCount();

					Program.Log.Write(VspLogMessageType.Debug, "Watch dog service: \"" + this.Worker.ThreadName + "\".");
				}


				try
				{
					int delCnt = 0;
					int msChCnt = 0;
					int delCurCnt = 0;

					using VspDatabase db = new VspDatabase(
						VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource), DevExpress.Xpo.DB.AutoCreateOption.SchemaOnly, true),
						DataLayerTypeEnum.CachedShared
						);

					// A continue inside this block still runs the outer finally, so skipped cycles
					// also sleep before the next check.
					using (VspDataSessionBase session = db.CreateSessionBag<UnitOfWork, UnitOfWork>(false))
					{
						// Only the node set as CommonTasksSystemNode cleans; every other node just
						// waits and checks again.
						if (Program.ServiceCore.SystemCommonProperties.CommonTasksSystemNode != Program.ServiceCore.SystemNode.Id)
							continue;

						var tableNames = db
							.GetStorageTablesList("{VSpDb:spbase}", false)
							.Where(c => c.StartsWith("Table_"))
							.ToArray();

						if (tableNames.Length == 0)
							continue;

						// The map is looked up by table name; tables with no entry in it are
						// skipped further down.
						Dictionary<string, PollDataTableInfo> pollTables = PollDataTableInfo.GetAllPollDataTables(session.SessionSpDef);

						DbEquip[] dbEquips = session.SessionSpDef.Query<DbEquip>().ToArray();
						// Equipment is split into items whose group connection belongs to this
						// node and all the rest. Both lists together hold every loaded item, so an
						// id found in neither was not loaded.
						DbEquip[] dbEquipsMy = dbEquips.Where(c => c.GroupConnectionId != null && c.GroupConnectionId.SystemNodeId.Id == Program.ServiceCore.SystemNode.Id).ToArray();
						DbEquip[] dbEquipsOut = dbEquips.Except(dbEquipsMy).ToArray();

						DbMeasureScheme[] tblMeasureSchemes = session.SessionSpDef.Query<DbMeasureScheme>().ToArray();
						// A scheme counts as this node's if its own SystemNodeId matches or its
						// node equipment is in dbEquipsMy.
						DbMeasureScheme[] tblMeasureSchemesMy = tblMeasureSchemes.Where(c => (c.SystemNodeId != null && c.SystemNodeId.Id == Program.ServiceCore.SystemNode.Id) || (c.NodeEquipId != null && dbEquipsMy.Contains(c.NodeEquipId.EquipId))).ToArray();
						DbMeasureScheme[] _tblMeasureSchemesOther = tblMeasureSchemes.Except(tblMeasureSchemesMy).ToArray();


						foreach (var idTable in tableNames)
						{
							// Cancellation is checked before each table. Breaking here skips the
							// remaining tables, and the finally then skips the sleep.
							if (e.Cancel) break;

							if (!pollTables.TryGetValue(idTable, out PollDataTableInfo pollTable)) continue;

							if (pollTable is EquipTypeArchiveTableInfo asArh)
							{
								try
								{
									// A null class or a missing storage table makes the continue
									// move on to the next table name.
									XPClassInfo ci = asArh.TableInfo.GetXPClassInfo(session, asArh.ArchiveTableType);
									if (ci == null) continue;

									if (!VspDataHelper.StorageTableExists(session.SessionSpData, ci)) continue;

									CriteriaOperatorCollection pk_properties = new CriteriaOperatorCollection();
									pk_properties.Add(ObvaTo.Data.SpData.DbBaseArchive.Fields.EquipId);

									CriteriaOperatorCollection data_properties = new CriteriaOperatorCollection();
									data_properties.Add(ObvaTo.Data.SpData.DbBaseArchive.Fields.EquipId);

									// This is XPO SelectData with the EquipId column both selected
									// and grouped. It returns one row per distinct EquipId, and
									// zero skip and top means no limit.
									List<object[]> dbList = session.SessionSpData.SelectData(ci, pk_properties, null, data_properties, null, false, 0, 0, null);
									if (dbList.Count > 0)
									{

										foreach (int equipId in dbList.Select(c => (int)c[0]))
										{
											// An id is deleted only when it is in neither list and
											// a lookup by key in the definitions session also
											// returns null.
											if (!dbEquipsMy.Any(c => c.Id == equipId) && !dbEquipsOut.Any(c => c.Id == equipId) && session.SessionSpDef.GetObjectByKey<DbEquip>(equipId, true) == null)
											{
												// One Delete removes every row for that equipment,
												// and delCnt goes up once per equipment id. For
												// example, 500 rows for equipment 17 add 1 to the
												// count.
												session.SessionSpData.Delete(ci, new BinaryOperator("Key.EquipId", equipId));
												delCnt++;
											}
										}

									}

								}
								catch (Exception exp)
								{
									// Cancellation exceptions are rethrown to end the worker; any
									// other error is logged, and the scan goes on with the next
									// table.
									if (VspCommonHelper.IsCancelException(exp, e)) throw;
									Program.Log.Write(VspLogMessageType.Error, "Ошибка в ClearDataServiceTask", exp, true);
								}
							}
							else if (pollTable is EquipTypeCurrentTableInfo)
							{
								try
								{
									// Current values use one shared class built from the data
									// dictionary, not a class per table. The same orphan check
									// then counts deletions in delCurCnt.
									XPClassInfo ci = VspDataHelper.CreateSpDataCurrentClass(session.SessionSpData.Dictionary);
									if (ci == null) continue;

									if (!VspDataHelper.StorageTableExists(session.SessionSpData, ci)) continue;

									CriteriaOperatorCollection pk_properties = new CriteriaOperatorCollection();
									pk_properties.Add(ObvaTo.Data.SpData.DbTable_CurVal_ParamsBase.Fields.EquipId);

									CriteriaOperatorCollection data_properties = new CriteriaOperatorCollection();
									data_properties.Add(ObvaTo.Data.SpData.DbTable_CurVal_ParamsBase.Fields.EquipId);

									List<object[]> dbList = session.SessionSpData.SelectData(ci, pk_properties, null, data_properties, null, false, 0, 0, null);
									if (dbList.Count > 0)
									{
										foreach (int equipId in dbList.Select(c => (int)c[0]))
										{
											if (!dbEquipsMy.Any(c => c.Id == equipId) && !dbEquipsOut.Any(c => c.Id == equipId) && session.SessionSpDef.GetObjectByKey<DbEquip>(equipId, true) == null)
											{
												session.SessionSpData.Delete(ci, new BinaryOperator("Key.EquipId", equipId));
												delCurCnt++;
											}
										}


									}

								}
								catch (Exception exp)
								{
									if (VspCommonHelper.IsCancelException(exp, e)) throw;
									Program.Log.Write(VspLogMessageType.Error, "Ошибка в ClearDataServiceTask", exp, true);
								}
							}
							else if (pollTable is SchemeArchiveTableInfo asInfo)
							{
								try
								{
									// Each scheme archive table has its class built from its Guid
									// and ArchiveType, and rows are grouped by MeasureSchemeId.
									XPClassInfo ci = VspDataHelper.CreateSpDataSchemeInfoClassBase(session.SessionSpData.Dictionary, asInfo.Guid, asInfo.ArchiveType);
									if (ci == null) continue;

									if (!VspDataHelper.StorageTableExists(session.SessionSpData, ci)) continue;

									CriteriaOperatorCollection pk_properties = new CriteriaOperatorCollection();
									pk_properties.Add(ObvaTo.Data.SpData.DbArchiveMeasureScheme.Fields.MeasureSchemeId);

									CriteriaOperatorCollection data_properties = new CriteriaOperatorCollection();
									data_properties.Add(ObvaTo.Data.SpData.DbArchiveMeasureScheme.Fields.MeasureSchemeId);

									List<object[]> dbList = session.SessionSpData.SelectData(ci, pk_properties, null, data_properties, null, false, 0, 0, null);
									if (dbList.Count > 0)
									{

										foreach (int measureSchemeId in dbList.Select(c => (int)c[0]))
										{
											// The check is the same as for equipment, but it uses
											// the two scheme lists and a DbMeasureScheme lookup.
											if (!tblMeasureSchemesMy.Any(c => c.Id == measureSchemeId) && !_tblMeasureSchemesOther.Any(c => c.Id == measureSchemeId) && session.SessionSpDef.GetObjectByKey<DbMeasureScheme>(measureSchemeId, true) == null)
											{
												session.SessionSpData.Delete(ci, new BinaryOperator("Key.MeasureSchemeId", measureSchemeId));
												msChCnt++;
											}
										}

									}

								}
								catch (Exception exp)
								{
									if (VspCommonHelper.IsCancelException(exp, e)) throw;
									Program.Log.Write(VspLogMessageType.Error, "Ошибка в ClearDataServiceTask", exp, true);
								}
							}

						}
					}

					// A summary is logged only when something was deleted, with one line per
					// non-zero counter. For example, delCnt 2 and the others 0 give the heading
					// plus "Equips: Parts=2.".
					if (delCnt > 0 || msChCnt > 0 || delCurCnt > 0)
					{
						string msg = "SERVICE: CLEAR DATA COMPLETED:";
						if (delCnt > 0)
						{
							msg += $"\r\n    Equips: Parts={delCnt}.";
						}
						if (msChCnt > 0)
						{
							msg += $"\r\n    MeasureSchemes: Parts={msChCnt}.";
						}
						if (delCurCnt > 0)
						{
							msg += $"\r\n    Currents: Parts={delCurCnt}.";
						}

						Program.Log.Write(VspLogMessageType.Debug, msg);
					}
				}
				catch (Exception exp)
				{
					// Cancellation ends the loop by rethrowing. Lock timeouts are logged as
					// errors, and other failures only as debug messages before the next cycle.
					if (VspCommonHelper.IsCancelException(exp, e)) throw;

					if (exp is LockTimeOutException)
					{
						Program.Log.Write(VspLogMessageType.Error, exp.Message, exp, true);
					}
					else
					{
						Program.Log.Write(VspLogMessageType.Debug, exp.Message);
					}
				}
				finally
				{
					// No sleep happens once cancellation is set, so a stop is not held up by a
					// wait of up to 4 hours.
					if (!e.Cancel)
					{
						e.Thread.Sleep(tmWait);
					}
				}
			}
		}


	}
}
