/*
 * Runs a background worker that repeatedly builds stored report files for the configured report
 * tasks and queues email messages about them. ReportServiceTask owns a VspThread whose Work
 * handler loops until cancellation. Each pass waits, opens a database session and goes on only on
 * the node set for common tasks, with a loaded license and an active subscription. For each active
 * task it gathers equipment and measure-scheme reports and walks archive periods from the task's
 * start time. For each period it decides whether a file is due, renders and commits it, then
 * creates mailing messages for permitted users. Start and Stop run under one write lock, and
 * Worker_Complete logs how the thread ended.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Globalization;
using System.Threading;
using ObvaTo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Guardant;

namespace ObvaTo.Services.DataService
{
	internal class ReportServiceTask
	{
		/// <summary>
		/// Background thread that runs Worker_Work; it is set up once in the constructor and driven
		/// by Start and Stop.
		/// </summary>
		private VspThread Worker { get; set; }
		/// <summary>
		/// Signalling this handle from outside ends the current wait between passes early, so a new
		/// pass starts at once instead of after the poll interval.
		/// </summary>
		internal ManualResetEventSlim WaitHandle { get; private set; }
		/// <summary>
		/// Write lock shared by Start and Stop so that running and aborting the worker cannot
		/// interleave; recursion is allowed, so a nested acquire on the same thread does not
		/// deadlock.
		/// </summary>
		private readonly VspLockerSlim Locker = new VspLockerSlim(nameof(ReportServiceTask), LockRecursionPolicy.SupportsRecursion);

		/// <summary>
		/// The handle starts unsignalled, so the first wait lasts its full delay unless something
		/// sets it; the worker runs at below-normal priority.
		/// </summary>
		internal ReportServiceTask()
		{
			this.WaitHandle = new ManualResetEventSlim(false);
			this.Worker = new VspThread();
			this.Worker.ThreadName = nameof(ReportServiceTask);
			this.Worker.Priority = ThreadPriority.BelowNormal;
			this.Worker.Work += this.Worker_Work;
			this.Worker.Complete += this.Worker_Complete;
		}

		/// <summary>
		/// A completion that was not cancelled is logged as an error with the exception; a
		/// cancelled one is logged at debug level.
		/// </summary>
		private void Worker_Complete(object sender, VspThreadCompleteEventArgs e)
		{
			if (!e.IsCanceled)
				Program.Log.Write(VspLogMessageType.Error, $"Внеплановая остановка задачи \"{this.Worker.ThreadName}\".", e.Error, true);
			else
				Program.Log.Write(VspLogMessageType.Debug, $"Остановка задачи \"{this.Worker.ThreadName}\".", e.Error, true);
		}

		/// <summary>
		/// Runs the worker with no argument; the token is what later sets e.Cancel and
		/// e.CancellationToken inside Worker_Work.
		/// </summary>
		internal void Start(CancellationToken cancellationToken)
		{
			using (LockTicket.Create(this.Locker, LockTypeEnum.Write))
				this.Worker.Run(null, cancellationToken);
		}

		/// <summary>
		/// Aborts the worker while holding the same write lock as Start.
		/// </summary>
		internal void Stop()
		{
			using (LockTicket.Create(this.Locker, LockTypeEnum.Write))
				this.Worker.Abort(true);
		}

		/// <summary>
		/// Main loop: one pass per iteration, with the wait for the previous pass's delay at the
		/// top of the next iteration so that cancellation is checked first.
		/// </summary>
		private void Worker_Work(object sender, VspThreadWorkEventArgs e)
		{
			// Pause between passes: 60 000 ms in debug builds, 600 000 ms (ten minutes) otherwise.
			int pollInterval = VspGlobal.IsDebug ? 60_000 : 600_000;
			// Tick count of the last watchdog log line; null forces a log line on the first
			// iteration.
			uint? serviceTickCount = null;

			// Null means no wait, so the very first pass runs at once; every later path sets a
			// value before looping.
			int? delay = null;

			while (!e.Cancel)
			{
				// Writes a watchdog line at most once per 60 000 ms of ticks, whatever the poll
				// interval is.
				if (!serviceTickCount.HasValue || VspCommonHelper.GetTickCountDiff(serviceTickCount.Value) >= 60_000)
				{
					serviceTickCount = VspCommonHelper.GetTickCount();
					Program.Log.Write(VspLogMessageType.Debug, $"Watch dog service: \"{this.Worker.ThreadName}\".");
				}

				try
				{

					// Wait returns true only when WaitHandle was set; resetting it then makes the
					// following wait last its full delay again. Cancellation of the token ends the
					// wait through the catch below.
					if (delay != null)
					{
						if (this.WaitHandle.Wait(delay.Value, e.CancellationToken))
							this.WaitHandle.Reset();

						delay = null;
					}

					int maked = default(int);

					#region Основной код

					// A fresh database connection and session bag are opened for each pass and
					// disposed when it ends, including when a continue leaves early.
					using (var dataBase = new VspDatabase(VspDataHelper.GetConnectionProvider(VspGlobal.ServerConfiguration.DataSource.GetConnectionString(), DevExpress.Xpo.DB.AutoCreateOption.SchemaOnly, true), DataLayerTypeEnum.SpDef, CachedTableCollection.Default, false))
					using (var dbSession = dataBase.CreateSessionBag())
					{
						// Only the node named as the common-tasks node does this work. The
						// continue skips the delay assignment at the end of the loop, so the value
						// set here is the one used.
						if (Program.ServiceCore.SystemCommonProperties.CommonTasksSystemNode != Program.ServiceCore.SystemNode.Id)
						{
							delay = pollInterval;
							continue;
						}

						VspLicense license;
						using (var licenseBagTicket = Program.ServiceCore.LicenseBag.Read(e.CancellationToken))
							license = licenseBagTicket.Object.License;

						// With no license loaded yet, the pass retries after 5000 ms instead of
						// the full poll interval.
						if (license == null)
						{
							delay = 5000;
							continue;
						}

						if (!license.IsActiveSubscription)
						{
							delay = pollInterval;
							continue;
						}

						// Tasks are read into an array first, so the loop below works on a
						// snapshot while other sessions commit.
						DbReportTask[] dbReportTasks = dbSession.SessionSpDef.Query<DbReportTask>().ToArray();
						foreach (DbReportTask dbReportTask in dbReportTasks)
						{
							try
							{
								// Every step below either skips the task with continue or works
								// inside this try. An exception here is logged and the loop moves
								// on to the next task instead of ending the pass.
								if (!dbReportTask.Active)
									continue;

								ReportDataSourceEnum dataSource = (ReportDataSourceEnum)dbReportTask.DataSource;
								// A task is kept by its hour, day or month archive, the data sources a
								// task stores (ReportHelper.GetReportDataSource) and the archive read below.
								if (dataSource != ReportDataSourceEnum.Hour && dataSource != ReportDataSourceEnum.Day && dataSource != ReportDataSourceEnum.Month)
									continue;

								// Only the first archive type of the data source is used for table
								// lookups and period stepping.
								var archiveType = ReportHelper.GetArchiveTypes(dataSource).First();
								// Season flags chosen on the task; they filter scheme reports here
								// and single periods further down.
								SeasonTypeEnum seasons = (SeasonTypeEnum)dbReportTask.Seasons;
								ReportTaskStoreTypeEnum storeType = (ReportTaskStoreTypeEnum)dbReportTask.StoreType;
								if (storeType != ReportTaskStoreTypeEnum.Database)
									continue;

								var fileExtensionInfo = FileFormatInfo.Formats[FileFormatEnum.Pdf];

								ReportTaskRunTypeEnum reportTaskRunType = (ReportTaskRunTypeEnum)dbReportTask.RunType;
								if (reportTaskRunType != ReportTaskRunTypeEnum.OnCompleteParamsPeriod && reportTaskRunType != ReportTaskRunTypeEnum.OnTime)
									continue;

								// A null run period counts as None, which passes only for the
								// OnCompleteParamsPeriod run type.
								ReportTaskRunPeriodEnum reportTaskRunPeriod = (ReportTaskRunPeriodEnum)(dbReportTask.RunPeriod ?? (int)ReportTaskRunPeriodEnum.None);
								if (reportTaskRunType == ReportTaskRunTypeEnum.OnTime && reportTaskRunPeriod != ReportTaskRunPeriodEnum.Day && reportTaskRunPeriod != ReportTaskRunPeriodEnum.Month)
									continue;

								ContractTimeInfo contractTime = null;
								ReportPeriodTypeEnum reportPeriodType;
								// Custom periods become a ContractTime period with their own
								// ContractTimeInfo. ContractTime and Default pass through with
								// contractTime left null, and any other value skips the task.
								switch ((ReportPeriodTypeEnum)dbReportTask.PeriodType)
								{
									case ReportPeriodTypeEnum.Custom:
										TimeSpan timeSpan;
										// A stored time of day is used only for half-hour, hour
										// and day archives and must be in the invariant "c"
										// format, for example "08:00:00"; otherwise the default
										// contract time applies.
										if (!string.IsNullOrWhiteSpace(dbReportTask.PeriodTimeSpan) && (archiveType == ArchiveTypeEnum.HalfHour || archiveType == ArchiveTypeEnum.Hour || archiveType == ArchiveTypeEnum.Day))
											timeSpan = TimeSpan.ParseExact(dbReportTask.PeriodTimeSpan, "c", CultureInfo.InvariantCulture);
										else
											timeSpan = ContractTimeInfo.Default.TimeSpan;

										int day;
										// The stored day applies only to day and month archives.
										if (dbReportTask.PeriodDay != null && (archiveType == ArchiveTypeEnum.Day || archiveType == ArchiveTypeEnum.Month))
											day = dbReportTask.PeriodDay.Value;
										else
											day = ContractTimeInfo.Default.Day;

										int month;
										// The stored month is zero-based and shifted by one here:
										// PeriodMonth 0 gives month 1. It applies only to month
										// archives.
										if (dbReportTask.PeriodMonth != null && archiveType == ArchiveTypeEnum.Month)
											month = dbReportTask.PeriodMonth.Value + 1;
										else
											month = ContractTimeInfo.Default.Month;

										contractTime = new ContractTimeInfo(month, day, timeSpan);
										reportPeriodType = ReportPeriodTypeEnum.ContractTime;
										break;
									case ReportPeriodTypeEnum.ContractTime:
										reportPeriodType = ReportPeriodTypeEnum.ContractTime;
										break;
									case ReportPeriodTypeEnum.Default:
										reportPeriodType = ReportPeriodTypeEnum.Default;
										break;
									default:
										continue;
								}

								// Groups that the task does not set are filled with the default
								// view unit. Groups with no default stay missing, and explicit
								// task settings are never overwritten.
								Dictionary<MeasureUnitGroupTypeEnum, MeasureUnitInfo> measureUnits = dbReportTask.GetMeasureUnits();
								foreach (var kvp in MeasureUnitHelper.MeasureUnitGroups)
								{
									if (!measureUnits.ContainsKey(kvp.Key))
									{
										MeasureUnitInfo measureUnit = MeasureUnitHelper.GetDefaultMeasureUnitForView(kvp.Value);
										if (measureUnit != null)
											measureUnits[kvp.Key] = measureUnit;
									}
								}

								// The set stays empty unless the task's equipment source is All or
								// EquipsOrLists, and an empty set means no equipment reports are
								// gathered below.
								HashSet<DbEquip> dbEquips = new HashSet<DbEquip>();
								if (dbReportTask.SourceEquip == (int)ReportTaskSourceEquip.EquipsOrLists || dbReportTask.SourceEquip == (int)ReportTaskSourceEquip.All)
								{
									HashSet<DbEquip> tempEquips = new HashSet<DbEquip>();
									switch ((ReportTaskSourceEquip)dbReportTask.SourceEquip)
									{
										case ReportTaskSourceEquip.All:
											tempEquips.AddRange(dbSession.SessionSpDef.Query<DbEquip>().ToArray());
											break;
										case ReportTaskSourceEquip.EquipsOrLists:
											// Equipment comes from the task's lists (through their
											// items) and from direct task links; the HashSet keeps
											// one entry when both name the same device.
											List<DbEquipList> lists = dbSession.SessionSpDef.Query<DbReportTaskEquipList>().Where(c => c.ReportTaskId == dbReportTask).ToArray().Select(c => c.EquipListId).ToList();
											tempEquips.AddRange(dbSession.SessionSpDef.Query<DbEquipListItem>().Where(c => lists.Contains(c.EquipListId)).ToArray().Select(c => c.EquipId));
											tempEquips.AddRange(dbSession.SessionSpDef.Query<DbReportTaskEquip>().Where(c => c.ReportTaskId == dbReportTask).ToArray().Select(c => c.EquipId).ToArray());
											break;
									}
									// Joins all gathered equipment into one set for the report
									// lookup below.
									dbEquips.AddRange(tempEquips);
								}

								HashSet<DbMeasureScheme> dbMeasureSchemes = new HashSet<DbMeasureScheme>();
								if (dbReportTask.SourceMeasureScheme == (int)ReportTaskSourceMeasureScheme.MeasureSchemeOrLists || dbReportTask.SourceMeasureScheme == (int)ReportTaskSourceMeasureScheme.AllMeasureSchemes)
								{
									HashSet<DbMeasureScheme> tempMeasureSchemes = new HashSet<DbMeasureScheme>();
									switch ((ReportTaskSourceMeasureScheme)dbReportTask.SourceMeasureScheme)
									{
										case ReportTaskSourceMeasureScheme.AllMeasureSchemes:
											tempMeasureSchemes.AddRange(dbSession.SessionSpDef.Query<DbMeasureScheme>().ToArray());
											break;
										case ReportTaskSourceMeasureScheme.MeasureSchemeOrLists:
											List<DbMeasureSchemeList> lists = dbSession.SessionSpDef.Query<DbReportTaskMeasureSchemeList>().Where(c => c.ReportTaskId == dbReportTask).ToArray().Select(c => c.MeasureSchemeListId).ToList();
											tempMeasureSchemes.AddRange(dbSession.SessionSpDef.Query<DbMeasureSchemeListItem>().Where(c => lists.Contains(c.MeasureSchemeListId)).ToArray().Select(c => c.MeasureSchemeId));
											tempMeasureSchemes.AddRange(dbSession.SessionSpDef.Query<DbReportTaskMeasureScheme>().Where(c => c.ReportTaskId == dbReportTask).ToArray().Select(c => c.MeasureSchemeId).ToArray());
											break;
									}
									dbMeasureSchemes.AddRange(tempMeasureSchemes);
								}

								// One entry per report and object pair; Upsert is used for each
								// add, so the pair is not meant to be listed twice.
								List<ReportObjectBag> reportObjectBags = new List<ReportObjectBag>();
								{
									DbEquipReport[] reports;

									if (dbEquips.Count > 0)
									{
										reports = dbSession.SessionSpDef.Query<DbEquipReport>().Where(c => dbEquips.Contains(c.EquipId)).ToArray();
										for (int i = 0; i < reports.Length; i++)
										{
											DbEquipReport dbEquipReport = reports[i];
											// The data source is a flag set, so a report stays if
											// its flags include the task's source; for example, a
											// report marked for hour and day is kept for a day
											// task.
											if (!((ReportDataSourceEnum)dbEquipReport.DataSource).HasFlag(dataSource))
												continue;

											EquipTypeInfo equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)dbEquipReport.EquipId.EquipTypeId.Code);
											if (equipType == null)
												continue;

											ReportTableInfo reportTableInfo = null;
											// A named template must be found among the object's
											// report tables for this source; if it is not found,
											// that report is skipped. A null name keeps a null
											// table.
											if (dbEquipReport.ReportTemplateName != null)
											{
												reportTableInfo = ReportHelper.FindReportTables(dbEquipReport.EquipId, dataSource).FirstOrDefault(c => c.Name == dbEquipReport.ReportTemplateName);
												if (reportTableInfo == null)
													continue;
											}

											ReportBag reportBag = new ReportBag(dbEquipReport.ReportId, reportTableInfo, dbEquipReport.Landscape);
											ReportObject ReportObject = ReportObject.FromDb(dbEquipReport.EquipId);
											ReportObjectBag reportObjectBag = new ReportObjectBag(reportBag, ReportObject);
											reportObjectBags.Upsert(reportObjectBag);
										}
									}

									if (dbMeasureSchemes.Count > 0)
									{
										_ = SystemPropertiesReportPeriod.FromDb(dbSession.SessionSpDef);
										var measureSchemeReports = dbSession.SessionSpDef.Query<DbMeasureSchemeReport>().Where(c => dbMeasureSchemes.Contains(c.MeasureSchemeId)).ToArray().GroupBy(c => c.MeasureSchemeId).ToDictionary(c => c.Key, c => c.ToArray());
										foreach (var dbMeasureScheme in dbMeasureSchemes)
										{
											if (dbMeasureScheme.NodeEquipId == null)
												continue;

											EquipTypeInfo equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)dbMeasureScheme.NodeEquipId.EquipId.EquipTypeId.Code);
											if (equipType != null)
											{
												if (measureSchemeReports.TryGetValue(dbMeasureScheme, out DbMeasureSchemeReport[] dbMeasureSchemeReports))
												{
													var schemeReports = dbMeasureSchemeReports;
													for (int i = 0; i < schemeReports.Length; i++)
													{
														DbMeasureSchemeReport dbMeasureSchemeReport = schemeReports[i];
														if (!((ReportDataSourceEnum)dbMeasureSchemeReport.DataSource).HasFlag(dataSource))
															continue;

														ReportTableInfo reportTableInfo = null;
														if (dbMeasureSchemeReport.ReportTemplateName != null)
														{
															reportTableInfo = ReportHelper.FindReportTables(dbMeasureSchemeReport.MeasureSchemeId, dataSource).FirstOrDefault(c => c.Name == dbMeasureSchemeReport.ReportTemplateName);
															if (reportTableInfo == null)
																continue;
														}

														// Schemes whose system type has no seasons are
														// always kept. Otherwise the report must work in a
														// season that the task also selects, for example
														// winter on both sides.
														if (!SchemeHelper.IsHaveSeasons((SchemeSystemTypeEnum)dbMeasureSchemeReport.MeasureSchemeId.SchemeId.SystemType) || ((dbMeasureSchemeReport.IsWorkInWinter && seasons.HasFlag(SeasonTypeEnum.Winter)) || (dbMeasureSchemeReport.IsWorkInSummer && seasons.HasFlag(SeasonTypeEnum.Summer))))
														{
															ReportBag reportBag = new ReportBag(dbMeasureSchemeReport.ReportId, reportTableInfo, dbMeasureSchemeReport.Landscape);
															ReportObject ReportObject = ReportObject.FromDb(dbMeasureSchemeReport.MeasureSchemeId);
															ReportObjectBag reportObjectBag = new ReportObjectBag(reportBag, ReportObject);
															reportObjectBags.Upsert(reportObjectBag);
														}
													}
												}
											}
										}
									}
								}

								// Tasks with no matching reports go straight to the mailing step.
								if (reportObjectBags.Count > 0)
								{
									var systemPropertiesReportPeriod = SystemPropertiesReportPeriod.FromDb(dbSession.SessionSpDef);

									Dictionary<DbMeasureScheme, DbMeasureSchemeSeason[]> dbMeasureSchemeSeasons;
									// Seasons are loaded only when at least one gathered object is
									// a measure scheme.
									if (reportObjectBags.Any(c => c.ReportObject.Type == ReportObjectTypeEnum.MeasureScheme))
										dbMeasureSchemeSeasons = SeasonInfo.LoadSeasons(dbSession.SessionSpDef, dbMeasureSchemes);
									else
										dbMeasureSchemeSeasons = new Dictionary<DbMeasureScheme, DbMeasureSchemeSeason[]>();

									foreach (var reportObjectBag in reportObjectBags)
									{
										try
										{
											// Each report object is tried on its own: an exception
											// is logged and ends only that object's period walk
											// for this pass.
											var equip = Program.ServiceCore.GetEquip(reportObjectBag.ReportObject.GetEquip().Id);
											if (equip == null)
												continue;

											if (!license.IsAllowedReportObject(reportObjectBag.ReportObject))
												continue;

											var equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)reportObjectBag.ReportObject.GetEquip().EquipTypeId.Code);

											// Objects whose equipment type has no table for this
											// archive type are skipped.
											var tableInfo = equipType.FindArchiveTable(archiveType);
											if (tableInfo == null)
												continue;

											TableInfoBag tableInfoBag;

											// A table with an empty span takes its span from the
											// equipment's latest settings; otherwise the table's
											// own span is used.
											if (tableInfo.Span == ArchiveTimeSpan.Empty)
												tableInfoBag = new TableInfoBag(tableInfo, equipType.GetTableSpan(EquipSettingsInfo.LoadEquipSettingsLast(reportObjectBag.ReportObject.GetEquip()), tableInfo));
											else
												tableInfoBag = new TableInfoBag(tableInfo);

											List<ArchiveTimeStampIntervalEx> existIntervals = null;
											if (reportObjectBag.ReportObject.Type == ReportObjectTypeEnum.MeasureScheme)
											{
												var measureSchemeTableStatistic = Program.ServiceCore.GetMeasureSchemeTableStatistic(((DbMeasureScheme)reportObjectBag.ReportObject.Object).Id, archiveType);
												if (measureSchemeTableStatistic != null)
													existIntervals = measureSchemeTableStatistic.ExistIntervals;
											}
											else
											{
												var equipTableStatistic = Program.ServiceCore.GetEquipTableStatistic(((DbEquip)reportObjectBag.ReportObject.Object).Id, tableInfoBag.TableInfo, ArchiveTableTypeEnum.Present);
												if (equipTableStatistic != null)
													existIntervals = equipTableStatistic.ExistIntervals;
											}

											// Without table statistics from the service core the
											// object is skipped for this pass.
											if (existIntervals == null)
												continue;

											var timeStart = dbReportTask.TimeStart;
											// Open-ended tasks run up to the current local time.
											var timeEnd = dbReportTask.TimeEnd ?? DateTime.Now;

											// The period walk uses the report span derived from
											// the table's used span.
											var usedSpan = ArchiveTimeSpan.GetReportSpan(tableInfoBag.UsedSpan);

											var periodStart = new ArchiveTimeStamp(usedSpan, timeStart);
											var periodEnd = new ArchiveTimeStamp(usedSpan, timeEnd);

											// Each path through this loop moves periodStart
											// forward by one step before continuing, which keeps
											// the walk finite. periodStart <= periodEnd includes
											// the step that contains timeEnd.
											while (periodStart <= periodEnd)
											{
												ReportCheckViewInfo checkInfo = null;

												// Builds the reporting period for the step that
												// begins at periodStart, using the task's period
												// type and, for custom periods, its contract time.
												var reportPeriodData = ReportPeriodData.FromParameters(reportObjectBag.ReportObject, archiveType, reportPeriodType, periodStart.Time,
													periodStart.Time, false, systemPropertiesReportPeriod, contractTime);

												// Periods whose computed start falls before the
												// task's start time are skipped, which can happen
												// when a contract time shifts the period earlier.
												if (reportPeriodData.TimeStart < dbReportTask.TimeStart)
												{
													periodStart += 1;
													continue;
												}

												if (reportObjectBag.ReportObject.Type == ReportObjectTypeEnum.MeasureScheme)
												{
													if (reportObjectBag.ReportObject.Object is DbMeasureScheme dbMeasureScheme)
													{
														dbMeasureSchemeSeasons.TryGetValue(dbMeasureScheme, out DbMeasureSchemeSeason[] dbMeasureSchemeSeason);
														// For seasonal schemes, a period is kept only if it
														// falls in a season that the task also selects.
														// Without season rows, TryGetValue leaves the array
														// null, and that null is what GetReportSeasons
														// receives.
														if (SchemeHelper.IsHaveSeasons((SchemeSystemTypeEnum)dbMeasureScheme.SchemeId.SystemType))
														{
															SeasonTypeEnum reportSeasons = SeasonInfo.GetReportSeasons(dbMeasureSchemeSeason, new TimeRange(reportPeriodData.TimeStart, reportPeriodData.TimeEnd));
															// Skips when neither winter nor summer is present
															// both in the period and in the task's season flags.
															if ((!reportSeasons.HasFlag(SeasonTypeEnum.Winter) || !seasons.HasFlag(SeasonTypeEnum.Winter)) && (!reportSeasons.HasFlag(SeasonTypeEnum.Summer) || !seasons.HasFlag(SeasonTypeEnum.Summer)))
															{
																periodStart += 1;
																continue;
															}
														}
													}
												}

												// If the view check reports any error for this
												// period's archive data, the period is skipped.
												checkInfo = ReportViewHelper.CheckOfViewInfo(dbSession.SessionSpDef, reportObjectBag.ReportObject, archiveType, ArchiveTableTypeEnum.Present, reportPeriodData.TimeStart, reportPeriodData.TimeEnd);
												if (checkInfo.Error != ErrorEnum.Ok)
												{
													periodStart += 1;
													continue;
												}

												bool needCreate = false;
												DateTimeOffset now = Program.ServiceCore.SystemTimeOffset;
												// needCreate stays false unless the run-type rules
												// below find the period ready.
												if (reportTaskRunType == ReportTaskRunTypeEnum.OnCompleteParamsPeriod)
												{
													// Data counts as complete once any existing interval
													// ends at or after the end of the checked interval.
													needCreate = checkInfo.TableStatistic.ExistIntervals.Any(c => checkInfo.Interval.TimeEnd <= c.TimeEnd);
													if (!needCreate && dbReportTask.RunDataWaitTimeSpan != null)
													{
														// Time after the start of an archive interval at
														// which the device creates its row; it shifts the
														// expected creation moment below.
														TimeSpan creatingRowTime = checkInfo.TableInfoBag.TableInfo.EquipTypeInfo.GetTableCreatingRowTime(checkInfo.TableInfoBag.TableInfo, equip);

														DateTime? equipTime = null;
														// With a known offset, the device clock is estimated
														// as UTC now plus that offset. Without one, the
														// server's local time is used.
														TimeSpan? timeUtcOffset = Program.ServiceCore.GetLastEquipTimeUtcOffset(equip.Id);
														if (timeUtcOffset != null)
														{
															DateTime equipTimeEx = now.UtcDateTime.Add((TimeSpan)timeUtcOffset);
															// The estimate is accepted only if, after
															// subtracting the row creation time, it stays inside
															// the valid archive timestamp range; otherwise
															// equipTime stays null and nothing is forced.
															if (equipTimeEx - creatingRowTime >= ArchiveTimeStamp.MinTimeValue && equipTimeEx - creatingRowTime <= ArchiveTimeStamp.MaxTimeValue)
																equipTime = equipTimeEx;
														}
														else equipTime = now.DateTime;

														if (equipTime != null)
														{
															// Start of the archive interval that follows the
															// checked one, in contract terms.
															var nextArchiveTimeStamp = checkInfo.TableContractTime.ContractEndToContractStart(checkInfo.Interval.TimeEnd + 1);
															// When the next row should appear on the device: the
															// start of the next interval plus the row creation
															// time.
															DateTime nextArchiveCreationEquipLocalTime = checkInfo.TableContractTime.ContractStartToContractStartTime(nextArchiveTimeStamp) + creatingRowTime;
															TimeSpan runDataWaitTimeSpan = TimeSpan.ParseExact(dbReportTask.RunDataWaitTimeSpan, "c", CultureInfo.InvariantCulture);
															// Example: next interval at 00:00, creation time 5
															// minutes and a 1-hour wait give 01:05; once the
															// device clock passes it, the report is built even
															// with incomplete data.
															if ((nextArchiveCreationEquipLocalTime + runDataWaitTimeSpan) < equipTime.Value)
																needCreate = true;
														}
													}
												}
												else if (reportTaskRunType == ReportTaskRunTypeEnum.OnTime)
												{
													// Same rules as the custom period above, applied to
													// the run settings: the time only for half-hour,
													// hour and day archives, the day only for day and
													// month archives, and the zero-based month only for
													// month archives.
													TimeSpan strictlyTimeTime;
													if (!string.IsNullOrWhiteSpace(dbReportTask.RunTimeSpan) && (archiveType == ArchiveTypeEnum.HalfHour || archiveType == ArchiveTypeEnum.Hour || archiveType == ArchiveTypeEnum.Day))
														strictlyTimeTime = TimeSpan.ParseExact(dbReportTask.RunTimeSpan, "c", CultureInfo.InvariantCulture);
													else
														strictlyTimeTime = ContractTimeInfo.Default.TimeSpan;

													int day;
													if (dbReportTask.RunDay != null && (archiveType == ArchiveTypeEnum.Day || archiveType == ArchiveTypeEnum.Month))
														day = dbReportTask.RunDay.Value;
													else
														day = ContractTimeInfo.Default.Day;

													int month;
													if (dbReportTask.RunMonth != null && archiveType == ArchiveTypeEnum.Month)
														month = dbReportTask.RunMonth.Value + 1;
													else
														month = ContractTimeInfo.Default.Month;

													ContractTimeInfo strictlyTimeContractTime = new ContractTimeInfo(month, day, strictlyTimeTime);
													if (reportTaskRunPeriod == ReportTaskRunPeriodEnum.Day)
													{
														var periodEndTemp = periodStart;
														DateTime triggerTime;
														do
														{
															// Trigger time is the step's start plus the run
															// time, plus Day - 1 days and Month - 1 days. For
															// example, 02:00 with day 1 and month 1 gives the
															// step start plus two hours.
															triggerTime = periodEndTemp.Time;
															triggerTime = triggerTime.Add(strictlyTimeContractTime.TimeSpan);
															triggerTime = triggerTime.AddDays(strictlyTimeContractTime.Day - 1);
															triggerTime = triggerTime.AddDays(strictlyTimeContractTime.Month - 1);
															// Advances one archive step until the trigger
															// reaches the period's start; the do form computes
															// at least one trigger.
															periodEndTemp++;
														}
														while (triggerTime < reportPeriodData.TimeStart);

														// A daily run is due once its trigger has passed on
														// the server clock.
														if (triggerTime < now.DateTime)
															needCreate = true;
													}
													else if (reportTaskRunPeriod == ReportTaskRunPeriodEnum.Month)
													{
														var periodEndTemp = periodStart;
														DateTime triggerTime;
														do
														{
															// The monthly form repeats the daily trigger
															// arithmetic but steps until the trigger reaches the
															// period's end, so the run waits for the period to
															// finish.
															triggerTime = periodEndTemp.Time;
															triggerTime = triggerTime.Add(strictlyTimeContractTime.TimeSpan);
															triggerTime = triggerTime.AddDays(strictlyTimeContractTime.Day - 1);
															triggerTime = triggerTime.AddDays(strictlyTimeContractTime.Month - 1);
															periodEndTemp++;
														}
														while (triggerTime < reportPeriodData.TimeEnd);

														if (triggerTime < now.DateTime)
															needCreate = true;
													}
												}

												// Periods not yet due are skipped and checked again
												// on a later pass.
												if (!needCreate)
												{
													periodStart += 1;
													continue;
												}

												// A separate unit of work holds the new file, so it
												// is committed apart from the read session.
												using (var dbSessionEx = dataBase.CreateUnitOfWork(false))
												{
													{
														// The criteria match a file for the same task,
														// report, template (or no template), data source,
														// exact period, object and store format. Any match
														// means the period was already produced.
														DevExpress.Data.Filtering.CriteriaOperator criteria = new DevExpress.Data.Filtering.BinaryOperator(DbReportFile.Fields.ReportTaskId, new DevExpress.Data.Filtering.ConstantValue(dbReportTask.Id), DevExpress.Data.Filtering.BinaryOperatorType.Equal);
														criteria = DevExpress.Data.Filtering.CriteriaOperator.And(criteria, new DevExpress.Data.Filtering.BinaryOperator(DbReportFile.Fields.ReportId, new DevExpress.Data.Filtering.ConstantValue(reportObjectBag.ReportBag.ReportId), DevExpress.Data.Filtering.BinaryOperatorType.Equal));

														if (reportObjectBag.ReportBag.ReportTable != null)
															criteria = DevExpress.Data.Filtering.CriteriaOperator.And(criteria, new DevExpress.Data.Filtering.BinaryOperator(DbReportFile.Fields.ReportTemplateName, new DevExpress.Data.Filtering.ConstantValue(reportObjectBag.ReportBag.ReportTable.Name), DevExpress.Data.Filtering.BinaryOperatorType.Equal));
														else
															criteria = DevExpress.Data.Filtering.CriteriaOperator.And(criteria, new DevExpress.Data.Filtering.NullOperator(DbReportFile.Fields.ReportTemplateName));

														criteria = DevExpress.Data.Filtering.CriteriaOperator.And(criteria, new DevExpress.Data.Filtering.BinaryOperator(DbReportFile.Fields.DataSource, new DevExpress.Data.Filtering.ConstantValue((int)dataSource), DevExpress.Data.Filtering.BinaryOperatorType.Equal));
														criteria = DevExpress.Data.Filtering.CriteriaOperator.And(criteria, new DevExpress.Data.Filtering.BinaryOperator(DbReportFile.Fields.TimeStart, new DevExpress.Data.Filtering.ConstantValue(reportPeriodData.TimeStart), DevExpress.Data.Filtering.BinaryOperatorType.Equal));
														criteria = DevExpress.Data.Filtering.CriteriaOperator.And(criteria, new DevExpress.Data.Filtering.BinaryOperator(DbReportFile.Fields.TimeEnd, new DevExpress.Data.Filtering.ConstantValue(reportPeriodData.TimeEnd), DevExpress.Data.Filtering.BinaryOperatorType.Equal));

														if (reportObjectBag.ReportObject.Type == ReportObjectTypeEnum.MeasureScheme)
															criteria = DevExpress.Data.Filtering.CriteriaOperator.And(criteria, new DevExpress.Data.Filtering.BinaryOperator(DbReportFile.Fields.MeasureSchemeId, new DevExpress.Data.Filtering.ConstantValue(((DbMeasureScheme)reportObjectBag.ReportObject.Object).Id), DevExpress.Data.Filtering.BinaryOperatorType.Equal));
														else
															criteria = DevExpress.Data.Filtering.CriteriaOperator.And(criteria, new DevExpress.Data.Filtering.NullOperator(DbReportFile.Fields.MeasureSchemeId));

														if (reportObjectBag.ReportObject.Type == ReportObjectTypeEnum.Equip)
															criteria = DevExpress.Data.Filtering.CriteriaOperator.And(criteria, new DevExpress.Data.Filtering.BinaryOperator(DbReportFile.Fields.EquipId, new DevExpress.Data.Filtering.ConstantValue(((DbEquip)reportObjectBag.ReportObject.Object).Id), DevExpress.Data.Filtering.BinaryOperatorType.Equal));
														else
															criteria = DevExpress.Data.Filtering.CriteriaOperator.And(criteria, new DevExpress.Data.Filtering.NullOperator(DbReportFile.Fields.EquipId));

														criteria = DevExpress.Data.Filtering.CriteriaOperator.And(criteria, new DevExpress.Data.Filtering.BinaryOperator(DbReportFile.Fields.StoreType, new DevExpress.Data.Filtering.ConstantValue((int)storeType), DevExpress.Data.Filtering.BinaryOperatorType.Equal));
														criteria = DevExpress.Data.Filtering.CriteriaOperator.And(criteria, new DevExpress.Data.Filtering.BinaryOperator(DbReportFile.Fields.FileFormat, new DevExpress.Data.Filtering.ConstantValue((int)fileExtensionInfo.Format), DevExpress.Data.Filtering.BinaryOperatorType.Equal));

														// The duplicate check reads through the pass's main
														// session; an existing file skips the period without
														// rebuilding it.
														if (dbSession.SessionSpDef.GetObjects(VspDataHelper.XpoClasses.DbReportFile, criteria, null, 0, false, true).Cast<DbReportFile>().ToList().Count > 0)
														{
															periodStart += 1;
															continue;
														}
													}

													ReportParameters reportParameters = new ReportParameters();
													reportParameters.DbReportId = reportObjectBag.ReportBag.ReportId;
													reportParameters.ReportTableInfo = reportObjectBag.ReportBag.ReportTable;
													// A null Landscape setting counts as landscape; only
													// an explicit false gives portrait.
													reportParameters.Landscape = reportObjectBag.ReportBag.Landscape != false;
													reportParameters.ReportObject = reportObjectBag.ReportObject;
													reportParameters.ArchiveType = archiveType;
													reportParameters.PeriodType = reportPeriodType;
													reportParameters.PeriodTimeStart = reportPeriodData.TimeStart;
													reportParameters.PeriodTimeEnd = reportPeriodData.TimeEnd;
													reportParameters.ReportTimeType = (ReportTimeTypeEnum)dbReportTask.TimeType;
													reportParameters.AddEmptyRows = dbReportTask.AddEmptyRows;
													reportParameters.EnableCalcWhenIdle = dbReportTask.EnableCalcWhenIdle;

													reportParameters.MeasureUnits.AddRange(measureUnits);

													// A base report takes its type from the template
													// table when one is set, and otherwise keeps the
													// default. Other reports use their own stored type.
													ReportTypeEnum reportType = default(ReportTypeEnum);
													if (reportObjectBag.ReportBag.Object != null)
													{
														if (ReportHelper.ReportIsBase(reportObjectBag.ReportBag.Object))
														{
															if (reportObjectBag.ReportBag.ReportTable != null)
																reportType = reportObjectBag.ReportBag.ReportTable.ReportType;
														}
														else
															reportType = (ReportTypeEnum)reportObjectBag.ReportBag.Object.ReportType;
													}
													reportParameters.ReportType = reportType;
													// A missing file-name template is stored as id 0 for
													// both equipment and scheme summary sheets.
													reportParameters.FileNameTemplateIds[new ReportTypeInfo(ReportObjectTypeEnum.Equip, ReportTypeEnum.SummarySheet)] = dbReportTask.NameTemplateIdEqParSheet?.Id ?? 0;
													reportParameters.FileNameTemplateIds[new ReportTypeInfo(ReportObjectTypeEnum.MeasureScheme, ReportTypeEnum.SummarySheet)] = dbReportTask.NameTemplateIdMsParSheet?.Id ?? 0;

													// The layout is loaded from the report's stored
													// file, and the rendered document is built from it.
													var reportInfo = ReportInfo.Load(FileStore.FromDatabase(reportObjectBag.ReportBag.Object));
													var report = DevExpress.XtraReports.UI.XtraReport.FromStream(reportInfo.Template, true);

													// Base reports get their content generated from the
													// parameters before the data set is built.
													if (ReportHelper.ReportIsBase(reportObjectBag.ReportBag.Object))
														ReportHelper.CreateReport(reportParameters, report);

													var reportDataSet = ReportHelper.CreateReportDataSet(reportInfo, reportParameters);
													ReportHelper.PrepareReport(true, dbSession, report, reportDataSet, reportInfo, reportParameters, false);
													report.CreateDocument();
													// The new file row lives in the unit of work, so
													// related objects are fetched or cloned into that
													// session instead of reusing objects from the read
													// session.
													DbReportFile userReportFile = new DbReportFile(dbSessionEx);
													userReportFile.ReportTaskId = dbReportTask.GetFromSession<DbReportTask>(dbSessionEx);
													userReportFile.IsMailingDone = false;
													userReportFile.ReportId = dbSessionEx.GetObjectByKey<DbReport>(reportObjectBag.ReportBag.ReportId, true);
													if (reportObjectBag.ReportBag.ReportTable != null)
														userReportFile.ReportTemplateName = reportObjectBag.ReportBag.ReportTable.Name;
													userReportFile.DataSource = (int)dataSource;
													userReportFile.TimeStart = reportPeriodData.TimeStart;
													userReportFile.TimeEnd = reportPeriodData.TimeEnd;

													if (reportObjectBag.ReportObject.Type == ReportObjectTypeEnum.MeasureScheme)
														userReportFile.MeasureSchemeId = VspDataHelper.CloneObject<DbMeasureScheme>(dbSessionEx, (DbMeasureScheme)reportObjectBag.ReportObject.Object);

													if (reportObjectBag.ReportObject.Type == ReportObjectTypeEnum.Equip)
														userReportFile.EquipId = VspDataHelper.CloneObject<DbEquip>(dbSessionEx, (DbEquip)reportObjectBag.ReportObject.Object);

													userReportFile.StoreType = (int)storeType;
													userReportFile.FileFormat = (int)fileExtensionInfo.Format;

													// Only database storage writes the rendered
													// document, as bytes, into the file row.
													switch (storeType)
													{
														case ReportTaskStoreTypeEnum.Database:
															using (MemoryStream ms = new MemoryStream())
															{
																report.PrintingSystem.SaveDocument(ms);
																ms.Position = 0;
																userReportFile.Data = ms.ToArray();
															}
															break;
													}
													// Set before commit so that mailing and any
													// duplicate check later see a finished, error-free
													// file.
													userReportFile.Error = (int)ErrorEnum.Ok;

													dbSessionEx.CommitChanges();
												}

												// Counted only after a successful commit; the count
												// feeds the summary log line of the pass.
												periodStart += 1;
												maked++;
											}
										}
										catch (Exception ex)
										{
											// Cancellation is rethrown so the worker stops. Lock
											// timeouts are logged as errors with the exception,
											// and other failures only as a debug message, so one
											// bad object does not stop the task.
											if (ex.IsCancelException(e))
												throw;
											else if (ex is LockTimeOutException)
												Program.Log.Write(VspLogMessageType.Error, ex.Message, ex, true);
											else
												Program.Log.Write(VspLogMessageType.Debug, ex.Message);
										}
									}
								}

								// Mailing runs after file creation, so files built in this pass
								// are included.
								if (dbReportTask.IsMailingEnabled)
								{
									using (var dbSessionEx = dataBase.CreateUnitOfWork(false))
									{
										// Files of this task not yet handled for mailing,
										// including ones from earlier passes.
										DbReportFile[] dbUserReportFiles = dbSessionEx.Query<DbReportFile>().Where(c => c.ReportTaskId != null && c.ReportTaskId.Id == dbReportTask.Id && c.IsMailingDone == false).ToArray();
										if (dbUserReportFiles.Length > 0)
										{
											var dbMailingItems = dbSessionEx.Query<DbReportTaskMailingItem>().Where(c => c.ReportTaskId.Id == dbReportTask.Id).ToArray();
											if (dbMailingItems.Length > 0)
											{
												// Users are handled only if at least one mailing
												// item has a user with a valid email.
												if (dbMailingItems.Any(c => c.UserId != null && c.UserId.Email.IsCorrectEmail()))
												{
													// Access data is loaded once and shared by every
													// recipient's access check.
													var accessObjectsData = AccessObjectsData.FromDb(dbSessionEx, null);

													foreach (DbReportTaskMailingItem mailingItem in dbMailingItems)
													{

														if (mailingItem.UserId != null && mailingItem.UserId.Email.IsCorrectEmail())
														{
															var userObjects = new AccessObjects(AccessObjectsSettings.FromDb(mailingItem.UserId), accessObjectsData);
															// A file goes to a user only if the user may see its
															// report and also its measure scheme or its
															// equipment.
															DbReportFile[] accessReportFiles = dbUserReportFiles.Where(c => userObjects.IsAllowedReport(c.ReportId.Id) && ((c.MeasureSchemeId != null && userObjects.IsAllowedMeasureScheme(c.MeasureSchemeId.Id)) || (c.EquipId != null && userObjects.IsAllowedEquip(c.EquipId.Id)))).ToArray();
															if (accessReportFiles.Length > 0)
															{
																var userReportFileIds = accessReportFiles.Select(urf => urf.Id).ToArray();
																// Messages already queued for this user and these
																// files are loaded in one query, so a file is not
																// queued twice.
																DbMailingMessage[] mailingMessagesForUser = dbSessionEx.Query<DbMailingMessage>().Where(c => c.Type == (int)MailingMessageTypeEnum.Email && c.SenderType == (int)MailingEndpointTypeEnum.System && c.SenderId == 0 && c.RecipientType == (int)MailingEndpointTypeEnum.User && c.RecipientId == mailingItem.UserId.Id && c.ContentType == (int)MailingMessageContentTypeEnum.ReportFile && userReportFileIds.Contains(c.ContentId)).ToArray();

																foreach (DbReportFile userReportFile in accessReportFiles)
																{
																	if (!mailingMessagesForUser.Any(c => c.ContentId == userReportFile.Id))
																	{
																		var mailingMessage = new DbMailingMessage(dbSessionEx);
																		mailingMessage.SenderType = (int)MailingEndpointTypeEnum.System;
																		mailingMessage.SenderId = 0;
																		mailingMessage.RecipientType = (int)MailingEndpointTypeEnum.User;
																		mailingMessage.RecipientId = mailingItem.UserId.Id;
																		mailingMessage.CreateTime = DateTime.UtcNow;
																		mailingMessage.Type = (int)MailingMessageTypeEnum.Email;
																		mailingMessage.ContentType = (int)MailingMessageContentTypeEnum.ReportFile;
																		mailingMessage.ContentId = userReportFile.Id;
																		// Merging is allowed and grouped by task id, so
																		// messages from one task can be combined.
																		mailingMessage.IsAllowMerge = true;
																		mailingMessage.MergeGroupId = userReportFile.ReportTaskId.Id;
																	}
																}

																// Commits in batches once more than 100 objects wait
																// to be saved, which keeps the unit of work from
																// growing without limit.
																if (dbSessionEx.GetObjectsToSave().Count > 100)
																	dbSessionEx.CommitChanges();
															}
														}
													}

												}
											}

											// Every pending file is marked done even when no user
											// qualified or no mailing items exist, so it is not
											// picked up again.
											dbUserReportFiles.ForEach(c => c.IsMailingDone = true);
											dbSessionEx.CommitChanges();
										}

									}
								}
							}
							catch (Exception ex)
							{
								if (ex.IsCancelException(e))
									throw;
								else if (ex is LockTimeOutException)
									Program.Log.Write(VspLogMessageType.Error, ex.Message, ex, true);
								else
									Program.Log.Write(VspLogMessageType.Debug, ex.Message);
							}
						}
					};

					#endregion

					// A summary is logged only when at least one report was built in this pass.
					if (maked > 0)
					{
						#region Вывод сообщения в лог

						var strMessage = "SERVICE: REPORT TASK COMPLETED:";
						if (maked > 0) strMessage += $"\r\n    Maked Reports: {maked}.";
						Program.Log.Write(VspLogMessageType.Debug, strMessage);

						#endregion
					}
				}
				catch (Exception ex)
				{
					// Same policy as the inner handlers: cancellation is rethrown, lock timeouts
					// are logged as errors, and anything else at debug level. The loop then sets
					// the normal delay and tries again.
					if (ex.IsCancelException(e))
						throw;
					else if (ex is LockTimeOutException)
						Program.Log.Write(VspLogMessageType.Error, ex.Message, ex, true);
					else
						Program.Log.Write(VspLogMessageType.Debug, ex.Message);
				}

				// Reached after a completed or failed pass; the early continue paths above skip
				// this line and keep their own delay.
				delay = pollInterval;
			}
		}
	}
}
