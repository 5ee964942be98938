/*
 * Runs a background thread that, about once a second, checks every piece of equipment served by
 * this system node and decides whether its archive and current data need polling again. For each
 * equipment it posts status messages for checking deadlines, clock offset and each data type. It
 * starts or adopts poll tasks from Program.ServiceCore.PollDataTask when data is stale, and keeps
 * them per equipment id in EquipTasks. When all of an equipment's tasks complete, it writes
 * check-data system messages, counts retries and, if configured, switches control off for that
 * equipment. Start must be called to launch the loop, and Stop aborts it and clears the tracked
 * tasks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using SpDef = ObvaTo.Data.SpDef;

namespace ObvaTo.Services.DataService
{
	internal class PollDataControlServiceTask : IDsEquipTaskSubscription
	{
		/// <summary>
		/// Thread that runs Worker_Work; the constructor configures it but does not start it, so
		/// nothing runs until Start.
		/// </summary>
		private VspThread Worker { get; set; }
		
		/// <summary>
		/// Start and Stop take this lock for writing; recursion is allowed, so a thread already
		/// holding it may enter again.
		/// </summary>
		private readonly VspLockerSlim Locker = new VspLockerSlim(nameof(PollDataControlServiceTask), LockRecursionPolicy.SupportsRecursion);
		/// <summary>
		/// Control tasks per equipment id. Entries are created on first use in the loop, and are
		/// dropped when GetEquip no longer finds the equipment or when Stop runs.
		/// </summary>
		private Dictionary<int, PollDataControlTaskCollection> EquipTasks = new Dictionary<int, PollDataControlTaskCollection>();
		
		/// <summary>
		/// Only wires up the thread's name, priority and handlers; Start has to be called
		/// separately.
		/// </summary>
		internal PollDataControlServiceTask()
		{
			Worker = new VspThread();
			Worker.ThreadName = "PollDataControl";
			Worker.Priority = ThreadPriority.BelowNormal;
			Worker.Work += Worker_Work;
			Worker.Complete += Worker_Complete;
		}

		/// <summary>
		/// A stop that was not requested by cancellation is logged as an error together with
		/// e.Error; a cancelled stop is logged only at debug level.
		/// </summary>
		private void Worker_Complete(Object sender, VspThreadCompleteEventArgs e)
		{
			if (!e.IsCanceled) Program.Log.Write(VspLogMessageType.Error, $"Внеплановая остановка задачи \"{Worker.ThreadName}\".", e.Error, true);
			else Program.Log.Write(VspLogMessageType.Debug, $"Остановка задачи \"{Worker.ThreadName}\".", e.Error, true);
		}

		/// <summary>
		/// Runs the worker with no argument; the token is how the loop's e.Cancel and cancellation
		/// exceptions are driven.
		/// </summary>
		internal void Start(CancellationToken cancellationToken)
		{
			using (var equips = LockTicket.Create(Locker, LockTypeEnum.Write))
				Worker.Run(null, cancellationToken);
		}

		internal void Stop()
		{
			using (var equips = LockTicket.Create(Locker, LockTypeEnum.Write))
			{
				// The abort and the clear both happen under the write lock, so Start cannot run
				// between them.
				Worker.Abort(true);
				EquipTasks.Clear();
			}
		}

		/// <summary>
		/// Main loop: each pass handles every eligible equipment inside one unit of work, commits,
		/// prunes EquipTasks and then sleeps one second. Only a cancellation exception or e.Cancel
		/// ends it.
		/// </summary>
		private void Worker_Work(Object sender, VspThreadWorkEventArgs e)
		{
			// Null forces the watchdog message on the very first pass.
			uint? watchDogTickTime = null;

			while (!e.Cancel)
			{
				try
				{
					// Tick difference is in milliseconds, so the watchdog line is written at most
					// once every 60 seconds.
					if (!watchDogTickTime.HasValue || VspCommonHelper.GetTickCountDiff(watchDogTickTime.Value) >= 60000)
					{
						var describe = String.Empty;
						try
						{
							// describe stays empty unless the DbSystemNode class metadata lacks a
							// GroupConnections member; in that case every member name is listed. A
							// failure while reading the metadata is appended instead of being
							// thrown.
							if (VspDataHelper.XpoClasses.DbSystemNode.FindMember("GroupConnections") == null)
							{
								describe += "Members:";
								foreach (var member in VspDataHelper.XpoClasses.DbSystemNode.Members)
									describe += "\r\n" + member.Name;
							}
						}
						catch (Exception exception)
						{
							describe += "Error = " + exception.Message;
						}

						watchDogTickTime = VspCommonHelper.GetTickCount();
						Program.Log.Write(VspLogMessageType.Debug, $"Watch dog service: \"{Worker.ThreadName}\".", describe);
					}

					// Snapshots for the node-level status below; they are read again per equipment
					// so that changes made mid-pass are picked up.
					var systemPollDataProperties = Program.ServiceCore.SystemPollDataProperties;
					var systemCommonProperties = Program.ServiceCore.SystemCommonProperties;
					var systemTimeOffset = Program.ServiceCore.SystemTimeOffset;
					
					List<UpdateMessageData> systemMessageUpdateItems = null;

					// Rebuilt each pass: seven current-data types first, then the archive types in
					// ArchiveTypesAtPollOrder. Messages for each equipment are queued in this
					// order.
					var pollDataTypes = new List<PollDataTypeEnum>();
					pollDataTypes.Add(PollDataTypeEnum.SetParams);
					pollDataTypes.Add(PollDataTypeEnum.EquipEvents);
					pollDataTypes.Add(PollDataTypeEnum.EquipCustomizing);
					pollDataTypes.Add(PollDataTypeEnum.SetDataColdWater);
					pollDataTypes.Add(PollDataTypeEnum.ColdWater);
					pollDataTypes.Add(PollDataTypeEnum.EquipDatabaseParams);
					pollDataTypes.Add(PollDataTypeEnum.TimeSync);
					foreach (var archiveType in PollDataCommonHelper.ArchiveTypesAtPollOrder)
						pollDataTypes.Add(PollDataCommonHelper.GetPollDataType(archiveType));

					var databaseConfig = VspGlobal.ServerConfiguration.DataSource;
					// A fresh data layer is opened on every pass and disposed at its end;
					// SchemaAlreadyExists means the schema is not created here.
					using (var database = new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(databaseConfig), DevExpress.Xpo.DB.AutoCreateOption.SchemaAlreadyExists, true), DataLayerTypeEnum.Standard, CachedTableCollection.Default))
					using (var uow = database.CreateUnitOfWork())
					{
						// Node status: Undefined while polling is off, Ok when control is on, and
						// Error when polling is on but control is off.
						var serviceControlMessageStatus = SystemMessageStatusEnum.Undefined;
						if (systemPollDataProperties.PollData.Enabled)
							serviceControlMessageStatus = systemPollDataProperties.Control.Enabled ? SystemMessageStatusEnum.Ok : SystemMessageStatusEnum.Error;
						else serviceControlMessageStatus = SystemMessageStatusEnum.Undefined;
						
						Program.ServiceCore.UpdateMessage(uow, SystemMessageObject.FromSystemNode(VspGlobal.ServerConfiguration.SystemNode.Id), SystemMessageCode.FromEnum(PollDataControlMessageEnum.Control), serviceControlMessageStatus);
						
						// ToArray materialises the whole equipment list before iterating.
						var dbEquips = uow.Query<SpDef.DbEquip>().ToArray();
						Data.Transport.EquipDef equip = null;
						Data.Transport.GroupConnectionDef groupConnection = null;
						EquipTypeInfo equipTypeInfo = null;
						foreach (var dbEquip in dbEquips)
						{
							// Returning here leaves the using blocks without reaching
							// CommitChanges below, so this pass's pending objects are not
							// committed by this method.
							if (e.Cancel) return;
							// Equipment with a group connection is handled only by that
							// connection's node; equipment without one is handled only by the node
							// named as CommonTasksSystemNode.
							if (dbEquip.GroupConnectionId != null)
							{
								if (dbEquip.GroupConnectionId.SystemNodeId.Id != Program.ServiceCore.SystemNode.Id) continue;
							}
							else
							{
								if (systemCommonProperties.CommonTasksSystemNode != Program.ServiceCore.SystemNode.Id) continue;
							}

							var equipSystemMessageObject = SystemMessageObject.FromEquip(dbEquip.Id);

							systemTimeOffset = Program.ServiceCore.SystemTimeOffset;
							
							// Both stay null when expiry checking is off or TimeNextChecking is
							// unset; needCheckingNow also stays null when the deadline option is
							// off.
							bool? needChecking = null, needCheckingNow = null;
							if (systemCommonProperties.CheckingExpired)
							{
								if (dbEquip.TimeNextChecking != null)
								{
									needChecking = systemTimeOffset.LocalDateTime > dbEquip.TimeNextChecking;
									
									if (systemCommonProperties.CheckingDeadline)
									{
										try
										{
											// True inside the window of CheckingDeadlineDays
											// before the due time. For example, due on the 10th
											// with 5 days gives true for local times after the 5th
											// up to and including the 10th. An exception from the
											// date arithmetic is swallowed and leaves
											// needCheckingNow null.
											needCheckingNow = systemTimeOffset.LocalDateTime > dbEquip.TimeNextChecking.Value.AddDays((double)-systemCommonProperties.CheckingDeadlineDays) && systemTimeOffset.LocalDateTime <= dbEquip.TimeNextChecking;
										}
										catch
										{
										}
									}
								}
							}

							// Required is driven by the deadline window and Expired by being past
							// the due time.
							Program.ServiceCore.UpdateMessages(uow, new[] { new UpdateMessageData(equipSystemMessageObject, SystemMessageCode.FromEnum(CheckingMessageEnum.Required), SystemMessageHelper.GetMessageStatus(needCheckingNow)),
								new UpdateMessageData(equipSystemMessageObject, SystemMessageCode.FromEnum(CheckingMessageEnum.Expired), SystemMessageHelper.GetMessageStatus(needChecking)) });

							// Equipment without a transport definition, a known type or a group
							// connection is skipped silently, and no further messages are posted
							// for it.
							if ((equip = Program.ServiceCore.GetEquip(dbEquip.Id)) != null)
							{
								if ((equipTypeInfo = EquipTypeHelper.FindEquipType(equip.EquipTypeCode)) != null)
								{
									if ((groupConnection = Program.ServiceCore.GetGroupConnection(equip.GroupConnectionId)) != null)
									{
										// The connection counts as alive only if a session exists
										// for the group connection and its IsAlive is true. It is
										// read under the bag's read lock and then the session's
										// read lock.
										var connectionAlive = false;
										using (var bag = Program.ServiceCore.PollDataTask.Bag.Read())
										{
											DsSession session;
											if (Program.ServiceCore.PollDataTask.Bag.GetObject(bag).Sessions.TryGetValue(groupConnection.Id, out session))
											{
												using (var sessionLock = LockTicket.Create(session.Locker, LockTypeEnum.Read))
												{
													if (session.IsAlive != null && session.IsAlive.Value) connectionAlive = true;
												}
											}
										}

										// Despite its name, true here marks a problem. An offset
										// of +3 days gives true (Error), an offset of 1 hour gives
										// false (Ok), and no known offset gives null (Undefined).
										bool? systemTimeValid = null;
										var equipTimeUtcOffset = Program.ServiceCore.GetLastEquipTimeUtcOffset(equip.Id);
										if (equipTimeUtcOffset != null)
										{
											var lastEquipTime = systemTimeOffset.UtcDateTime.Add(equipTimeUtcOffset.Value);
											// If applying the offset lands outside the archive
											// timestamp range, the clock is also flagged as a
											// problem.
											if (lastEquipTime >= ArchiveTimeStamp.MinTimeValue && lastEquipTime <= ArchiveTimeStamp.MaxTimeValue)
												systemTimeValid = equipTimeUtcOffset.Value < TimeSpan.FromDays(-2) || equipTimeUtcOffset.Value > TimeSpan.FromDays(+2);
											else systemTimeValid = true;
										}

										var systemMessageStatus = systemTimeValid != null ? systemTimeValid.Value ? SystemMessageStatusEnum.Error : SystemMessageStatusEnum.Ok : SystemMessageStatusEnum.Undefined;
										Program.ServiceCore.UpdateMessage(uow, SystemMessageObject.FromEquip(equip.Id), SystemMessageCode.FromEnum(ErrorMessageEnum.SystemTime), systemMessageStatus);
										
										// Created lazily so that every served equipment gets a
										// persistent task collection across passes.
										PollDataControlTaskCollection controlTasks = null;
										if (!EquipTasks.TryGetValue(equip.Id, out controlTasks))
										{
											controlTasks = new PollDataControlTaskCollection();
											EquipTasks[equip.Id] = controlTasks;
										}

										// Failures inside this block are logged for this equipment
										// only, and the pass moves on to the next one.
										try
										{
											var controlEnabledChanged = false;
											
											var newTask = false;
											
											var equipPollDataProps = Program.ServiceCore.GetPollDataProperties(equip.Id);
											// These continues skip the equipment before any
											// message items are queued, so its data-type statuses
											// are left as they were.
											if (equipPollDataProps == null) continue;
											var equipPollDataControlStatistic = Program.ServiceCore.GetPollDataControlStatistic(equip.Id);
											if (equipPollDataControlStatistic == null) continue;

											systemMessageUpdateItems = new List<UpdateMessageData>();

											systemCommonProperties = Program.ServiceCore.SystemCommonProperties;
											systemPollDataProperties = Program.ServiceCore.SystemPollDataProperties;
											var systemPollDataDataProperties = systemPollDataProperties.PollData.Properties;
											var systemPollDataControlProperties = systemPollDataProperties.Control.Properties;
											// Equipment-level property sets replace the system
											// ones only when they are non-null.
											var equipPollDataDataProperties = systemPollDataDataProperties;
											if (equipPollDataProps.PollData.Properties != null) equipPollDataDataProperties = equipPollDataProps.PollData.Properties;
											var equipPollDataControlProperties = systemPollDataControlProperties;
											if (equipPollDataProps.Control.Properties != null) equipPollDataControlProperties = equipPollDataProps.Control.Properties;

											// Auto-enable: when polling is on at both levels and
											// control is on for the system but off for this
											// equipment, control is switched back on once a poll
											// has started after the equipment's Control message
											// was received.
											if (systemPollDataDataProperties.AutoEnableControl && systemPollDataProperties.PollData.Enabled && equipPollDataProps.PollData.Enabled && systemPollDataProperties.Control.Enabled && !equipPollDataProps.Control.Enabled)
											{
												var lastPollDataStartTime = Program.ServiceCore.GetLastPollDataStartTime(equip.Id);
												var serviceControlMessage = Program.ServiceCore.GetSystemMessageStatus(equipSystemMessageObject, SystemMessageCode.FromEnum(PollDataControlMessageEnum.Control));
												if (lastPollDataStartTime != null && serviceControlMessage != null && lastPollDataStartTime.Value.UtcDateTime > serviceControlMessage.TimeReceivedUtc)
												{
													// Persisted through its own unit of work and also
													// mirrored into the cached properties; the retry
													// state is reset only if both a count and a time
													// were recorded.
													UpdateControlEnabled(database, equip.Id, true);
													equipPollDataProps.Control.Enabled = true;
													Program.ServiceCore.UpdatePollDataEquipProperty(equip.Id, equipPollDataProps);
													if (equipPollDataControlStatistic.RetryCount != 0 && equipPollDataControlStatistic.RetryLastTime != null)
													{
														equipPollDataControlStatistic.RetryCount = 0;
														equipPollDataControlStatistic.RetryLastTime = null;
														controlTasks.NextNumber = 0;
														Program.ServiceCore.UpdatePollDataControlStatistic(equipPollDataControlStatistic, database);
													}
												}
											}

											PreTasksInfo preTasksInfo = null;
											// Pre-task templates are fetched only while polling is
											// enabled at both levels; otherwise no new tasks can
											// be adopted below.
											if (systemPollDataProperties.PollData.Enabled && equipPollDataProps.PollData.Enabled) preTasksInfo = Program.ServiceCore.GetEquipTasks(equip.Id, null);

											var systemMessageStatus1 = default(SystemMessageStatusEnum);

											if (systemPollDataProperties.PollData.Enabled && equipPollDataProps.PollData.Enabled)
											{
												if (systemPollDataProperties.Control.Enabled && equipPollDataProps.Control.Enabled)
												{
													systemMessageStatus1 = SystemMessageStatusEnum.Ok;
													// With AutoDisableControl, the retry count survives
													// until a poll starts after the last retry. For
													// example, a retry at 10:00 and a poll start at
													// 10:05 reset it, while a poll start at 09:55 keeps
													// it. Without AutoDisableControl it is always reset
													// here.
													if (equipPollDataControlStatistic.RetryCount != 0)
													{
														var lastPollDataStartTime = Program.ServiceCore.GetLastPollDataStartTime(equip.Id);
														var resetRetryCount = true;
														if (equipPollDataControlProperties.AutoDisableControl)
														{
															if (lastPollDataStartTime == null || equipPollDataControlStatistic.RetryLastTime != null && equipPollDataControlStatistic.RetryLastTime >= lastPollDataStartTime) resetRetryCount = false;
														}
														
														if (resetRetryCount)
														{
															equipPollDataControlStatistic.RetryCount = 0;
															controlTasks.NextNumber = 0;
															Program.ServiceCore.UpdatePollDataControlStatistic(equipPollDataControlStatistic, database);
														}
													}
												}
												else systemMessageStatus1 = SystemMessageStatusEnum.Error;
											}
											else systemMessageStatus1 = SystemMessageStatusEnum.Undefined;

											// The equipment's overall control status is queued
											// before the per-type statuses.
											systemMessageUpdateItems.Add(new UpdateMessageData(equipSystemMessageObject, SystemMessageCode.FromEnum(PollDataControlMessageEnum.Control), systemMessageStatus1));

											var required = false;

											foreach (var pollDataType in pollDataTypes)
											{
												TableInfo tableInfo = null;
												PollDataControlTask controlTask;
												bool enabledInSystem;
												PollDataControlMessageEnum systemMessageCode;
												// First pass per type: it finds the tracked task of
												// matching kind, picks the message code and decides
												// whether this type is enabled. Every case requires
												// the system Data flag plus polling and control
												// enabled at both levels, and each adds its own
												// equipment-type check.
												switch (pollDataType)
												{
													case PollDataTypeEnum.ArchiveHour:
													case PollDataTypeEnum.ArchiveDay:
													case PollDataTypeEnum.ArchiveMonth:
														var archiveType = PollDataCommonHelper.GetArchiveType(pollDataType);
														tableInfo = equipTypeInfo.FindArchiveTable(archiveType);
														// Equipment types with no table for this archive
														// type get no message for it at all.
														if (tableInfo == null) continue;

														controlTask = controlTasks.Tasks.FirstOrDefault(it => it.EquipTask is DsEquipTaskPollArchive equipTaskPollArchive && equipTaskPollArchive.TableInfo == tableInfo);

														systemMessageCode = SystemMessageHelper.GetPollDataControlMessage(archiveType);
														enabledInSystem = systemPollDataDataProperties.Data.HasFlag(pollDataType) && systemPollDataProperties.PollData.Enabled && equipPollDataProps.PollData.Enabled && systemPollDataProperties.Control.Enabled && equipPollDataProps.Control.Enabled && equipTypeInfo.AllowPollDataArchive(archiveType);
														break;
													case PollDataTypeEnum.SetParams:
														controlTask = controlTasks.Tasks.FirstOrDefault(it => it.EquipTask is DsEquipTaskPollCurrent equipTaskPollCurrent && equipTaskPollCurrent.PollDataType.HasFlag(pollDataType));
														systemMessageCode = PollDataControlMessageEnum.CurrentControl;
														enabledInSystem = systemPollDataDataProperties.Data.HasFlag(pollDataType) && systemPollDataProperties.PollData.Enabled && equipPollDataProps.PollData.Enabled && systemPollDataProperties.Control.Enabled && equipPollDataProps.Control.Enabled && equipTypeInfo.Capability.HasFlag(EquipTypeCapabilityEnum.PollDataCurrent) && Program.ServiceCore.HasEquipPollSets(equip);
														break;
													case PollDataTypeEnum.EquipCustomizing:
														controlTask = controlTasks.Tasks.FirstOrDefault(it => it.EquipTask is DsEquipTaskPollCurrent equipTaskPollCurrent && equipTaskPollCurrent.PollDataType.HasFlag(pollDataType));
														systemMessageCode = PollDataControlMessageEnum.CurrentReadingsCustomizingControl;
														enabledInSystem = systemPollDataDataProperties.Data.HasFlag(pollDataType) && systemPollDataProperties.PollData.Enabled && equipPollDataProps.PollData.Enabled && systemPollDataProperties.Control.Enabled && equipPollDataProps.Control.Enabled && equipTypeInfo.Capability.HasFlag(EquipTypeCapabilityEnum.PollDataCurrent) && Program.ServiceCore.HasEquipCustomizingSets(equip);
														break;
													case PollDataTypeEnum.EquipEvents:
														controlTask = controlTasks.Tasks.FirstOrDefault(it => it.EquipTask is DsEquipTaskPollCurrent equipTaskPollCurrent && equipTaskPollCurrent.PollDataType.HasFlag(pollDataType));
														systemMessageCode = PollDataControlMessageEnum.PollDataEventsLogControl;
														enabledInSystem = systemPollDataDataProperties.Data.HasFlag(pollDataType) && systemPollDataProperties.PollData.Enabled && equipPollDataProps.PollData.Enabled && systemPollDataProperties.Control.Enabled && equipPollDataProps.Control.Enabled && equipTypeInfo.Capability.HasFlag(EquipTypeCapabilityEnum.PollDataCurrent) && equipTypeInfo.AllowPollDataEquipEvents();
														break;
													case PollDataTypeEnum.SetDataColdWater:
														controlTask = controlTasks.Tasks.FirstOrDefault(it => it.EquipTask is DsEquipTaskSetData equipTaskSetData && equipTaskSetData.PollDataType.HasFlag(pollDataType));
														systemMessageCode = PollDataControlMessageEnum.WorkSetDataColdWaterControl;
														enabledInSystem = systemPollDataDataProperties.Data.HasFlag(pollDataType) && systemPollDataProperties.PollData.Enabled && equipPollDataProps.PollData.Enabled && systemPollDataProperties.Control.Enabled && equipPollDataProps.Control.Enabled && equipTypeInfo.Capability.HasFlag(EquipTypeCapabilityEnum.PollDataCurrent) && equipTypeInfo.AllowSetDataColdWater() && Program.ServiceCore.EnableEquipSetDataColdWater(equip.Id, out _);
														break;
													case PollDataTypeEnum.ColdWater:
														controlTask = controlTasks.Tasks.FirstOrDefault(it => it.EquipTask is DsEquipTaskPollCurrent equipTaskPollCurrent && equipTaskPollCurrent.PollDataType.HasFlag(pollDataType));
														systemMessageCode = PollDataControlMessageEnum.ParamsControl;
														enabledInSystem = systemPollDataDataProperties.Data.HasFlag(pollDataType) && systemPollDataProperties.PollData.Enabled && equipPollDataProps.PollData.Enabled && systemPollDataProperties.Control.Enabled && equipPollDataProps.Control.Enabled && equipTypeInfo.Capability.HasFlag(EquipTypeCapabilityEnum.PollDataCurrent) && equipTypeInfo.AllowColdWater();
														break;
													case PollDataTypeEnum.EquipDatabaseParams:
														controlTask = controlTasks.Tasks.FirstOrDefault(it => it.EquipTask is DsEquipTaskPollCurrent equipTaskPollCurrent && equipTaskPollCurrent.PollDataType.HasFlag(pollDataType));
														systemMessageCode = PollDataControlMessageEnum.EquipDatabaseParamsControl;
														enabledInSystem = systemPollDataDataProperties.Data.HasFlag(pollDataType) && systemPollDataProperties.PollData.Enabled && equipPollDataProps.PollData.Enabled && systemPollDataProperties.Control.Enabled && equipPollDataProps.Control.Enabled && equipTypeInfo.Capability.HasFlag(EquipTypeCapabilityEnum.PollDataCurrent) && equipTypeInfo.AllowEquipDatabaseParams();
														break;
													case PollDataTypeEnum.TimeSync:
														controlTask = controlTasks.Tasks.FirstOrDefault(it => it.EquipTask is DsEquipTaskTimeSync equipTaskTimeSync && equipTaskTimeSync.PollDataType.HasFlag(pollDataType));
														systemMessageCode = PollDataControlMessageEnum.SetDateTimeControl;
														enabledInSystem = systemPollDataDataProperties.Data.HasFlag(pollDataType) && systemPollDataProperties.PollData.Enabled && equipPollDataProps.PollData.Enabled && systemPollDataProperties.Control.Enabled && equipPollDataProps.Control.Enabled && equipTypeInfo.Capability.HasFlag(EquipTypeCapabilityEnum.PollDataCurrent) && equipTypeInfo.AllowSetDateTime();
														break;
													default: continue;
												}

												// A task the poll service has finished and removed
												// is marked completed here; that is what the later
												// all-completed check relies on.
												if (controlTask != null && !controlTask.IsCompleted && controlTask.EquipTask.State == TaskStateEnum.Complete && controlTask.EquipTask.IsRemoved)
													controlTask.IsCompleted = true;

												// A disabled type reports Undefined and drops this
												// service's subscription from any running task.
												if (!enabledInSystem)
												{
													systemMessageUpdateItems.Add(new UpdateMessageData(equipSystemMessageObject, SystemMessageCode.FromEnum(systemMessageCode), SystemMessageStatusEnum.Undefined));
													CancelTask(controlTask);
													continue;
												}

												var needPoll = false;

												switch (pollDataType)
												{
													case PollDataTypeEnum.ArchiveHour:
													case PollDataTypeEnum.ArchiveDay:
													case PollDataTypeEnum.ArchiveMonth:
														var tableStatistic = Program.ServiceCore.GetEquipTableStatistic(equip.Id, tableInfo, ArchiveTableTypeEnum.Natural);
														// Missing statistics skip the type without posting
														// any status.
														if (tableStatistic == null) continue;
														if (tableStatistic.Id == null) continue;

														if (tableStatistic.ExistRowCount == 0)
														{
															needPoll = true;
														}
														else
														{
															// While the connection is down, WaitingTime is
															// passed on to the range lookup; while it is alive,
															// no wait is applied.
															var locWaitingTime = connectionAlive ? TimeSpan.Zero : equipPollDataControlProperties.WaitingTime;

															var lookingRange = Program.ServiceCore.GetNeedPollRange(equip, tableInfo, equipPollDataDataProperties.ArchiveDepth, false, false, equipPollDataDataProperties.AllowFillDataFar, false, tableStatistic, locWaitingTime);
															if (lookingRange != null && lookingRange.NeedRanges.Count > 0)
															{
																// Polling is due when the earliest missing range,
																// pushed forward by the type's Period, still starts
																// no later than one step past the end of the looking
																// range.
																var startTime = lookingRange.NeedRanges.OrderBy(it => it.TimeStart).First().TimeStart.Time;
																startTime = equipPollDataControlProperties[pollDataType].Period.AddToTime(startTime);
																var endTime = (lookingRange.LookingRange.TimeEnd + 1).Time;
																if (startTime <= endTime) needPoll = true;
															}
														}

														break;
													case PollDataTypeEnum.SetParams:
													case PollDataTypeEnum.EquipCustomizing:
													case PollDataTypeEnum.EquipEvents:
													case PollDataTypeEnum.SetDataColdWater:
													case PollDataTypeEnum.ColdWater:
													case PollDataTypeEnum.EquipDatabaseParams:
													case PollDataTypeEnum.TimeSync:
														// A task that completed without error leaves
														// needPoll false, so the type reports Ok for this
														// pass.
														if (controlTask == null || !controlTask.IsCompleted || controlTask.EquipTask.Error != ErrorEnum.Ok)
														{
															var pollDataCurrentStatistic = Program.ServiceCore.GetCurrentStatistic(equip.Id, pollDataType);
															if (pollDataCurrentStatistic == null) continue;
															if (pollDataCurrentStatistic.Id == null) continue;

															if (pollDataCurrentStatistic.ExistRowCount == 0 || pollDataCurrentStatistic.ExistRange == null)
															{
																needPoll = true;
															}
															else
															{
																// For example, data ending 10:00 with a one-hour
																// period and a 30-minute wait on a dead connection
																// gives 11:30, so polling is due from 11:30 UTC
																// onwards.
																var nextPollTime = equipPollDataControlProperties[pollDataType].Period.AddToTime(pollDataCurrentStatistic.ExistRange.End);
																if (!connectionAlive) nextPollTime += equipPollDataControlProperties.WaitingTime;
																needPoll = nextPollTime < systemTimeOffset.UtcDateTime;
															}
														}
														break;
												}

												if (!needPoll)
												{
													systemMessageUpdateItems.Add(new UpdateMessageData(equipSystemMessageObject, SystemMessageCode.FromEnum(systemMessageCode), SystemMessageStatusEnum.Ok));
													continue;
												}

												// Set when any type needs data; it drives the retry
												// bookkeeping and the resets further down.
												required = true;

												var requestAllow = true;
												var createNewTask = true;

												// A request is refused when the connection type
												// cannot poll, when a connection that is not
												// HostGroupOnly is down, when the type's RetryTime
												// since the last retry has not yet passed, or, while
												// the connection is down, when auto-request is off
												// or the server is in Reserve mode.
												var connectionTypeInfo = ConnectionTypeHelper.FindConnectionType(groupConnection.Type);
												if (connectionTypeInfo == null || !connectionTypeInfo.Capability.HasFlag(ConnectionTypeCapabilityEnum.DataPoll))
													requestAllow = false;
												else if (!connectionTypeInfo.Bound.HasFlag(ConnectionTypeBoundEnum.HostGroupOnly) && !connectionAlive)
													requestAllow = false;
												else if (equipPollDataControlStatistic.RetryLastTime != null && systemTimeOffset < equipPollDataControlStatistic.RetryLastTime.Value.Add(equipPollDataControlProperties[pollDataType].RetryTime))
													requestAllow = false;
												else if (!connectionAlive)
												{
													if (!systemPollDataProperties.AutoRequest.Enabled || equipPollDataProps != null && !equipPollDataProps.AutoRequest.Enabled) requestAllow = false;
													else if (systemCommonProperties.ServerMode == ServerModeEnum.Reserve) requestAllow = false;
												}

												// Only a still-running task clears createNewTask. A
												// completed task that left data missing, a refused
												// request, or no matching pre-task all end in an
												// Error status.
												if (requestAllow)
												{
													if (controlTask != null)
													{
														if (!controlTask.IsCompleted) createNewTask = false;
													}
													else if (preTasksInfo != null)
													{
														PreTaskBase newPreTask = null;
														switch (pollDataType)
														{
															case PollDataTypeEnum.ArchiveHour:
															case PollDataTypeEnum.ArchiveDay:
															case PollDataTypeEnum.ArchiveMonth:
																newPreTask = preTasksInfo.Tasks.OfType<PreTaskPollArchive>().FirstOrDefault(c => c.TableInfo == tableInfo);
																break;
															case PollDataTypeEnum.SetParams:
															case PollDataTypeEnum.EquipCustomizing:
															case PollDataTypeEnum.EquipEvents:
															case PollDataTypeEnum.ColdWater:
															case PollDataTypeEnum.EquipDatabaseParams:
																newPreTask = preTasksInfo.Tasks.OfType<PreTaskPollCurrent>().FirstOrDefault(c => c.PollDataType.HasFlag(pollDataType));
																break;
															case PollDataTypeEnum.SetDataColdWater:
																newPreTask = preTasksInfo.Tasks.OfType<PreTaskSetData>().FirstOrDefault(c => c.PollDataType.HasFlag(pollDataType));
																break;
															case PollDataTypeEnum.TimeSync:
																newPreTask = preTasksInfo.Tasks.OfType<PreTaskTimeSync>().FirstOrDefault(c => c.PollDataType.HasFlag(pollDataType));
																break;
														}

														if (newPreTask != null)
														{
															DsEquipTask equipTask;
															// An existing task in the poll service is reused;
															// otherwise a new one is accepted with this object
															// as a subscriber. Either way it is tracked, and
															// newTask is set.
															using (var bag = Program.ServiceCore.PollDataTask.Bag.Read(e.CancellationToken))
																equipTask = Program.ServiceCore.PollDataTask.FindEquipTask(bag, equip.Id, newPreTask, e.CancellationToken);
															if (equipTask == null) equipTask = Program.ServiceCore.PollDataTask.AcceptTask(dbEquip, newPreTask, this, e.CancellationToken);
															if (equipTask != null)
															{
																controlTask = new PollDataControlTask(equipTask);
																controlTasks.Tasks.Add(controlTask);
																createNewTask = false;
																newTask = true;
															}
														}
													}
												}

												if (createNewTask)
													systemMessageUpdateItems.Add(new UpdateMessageData(equipSystemMessageObject, SystemMessageCode.FromEnum(systemMessageCode), SystemMessageStatusEnum.Error));
											}

											if (newTask)
											{
												if (equipPollDataControlProperties.AutoDisableControl)
												{
													// With AutoDisableControl the attempt number is the
													// stored retry count plus one; for example, a stored
													// count of 2 makes this attempt 3. Without it, the
													// number stays 0.
													controlTasks.Number = equipPollDataControlStatistic.RetryCount + 1;
													controlTasks.NextNumber = equipPollDataControlStatistic.RetryCount + 1;
												}
												else
												{
													controlTasks.Number = 0;
													controlTasks.NextNumber = 0;
												}

												// Creates a check-data message in the pass's unit of
												// work; it is saved by the commit at the end of the
												// pass.
												var currentControlMessage = new SpDef.DbSystemMessage(uow);
												currentControlMessage.ObjectType = (Byte)SystemMessageObjectTypeEnum.Equip;
												currentControlMessage.ObjectId = equip.Id;
												currentControlMessage.Type = (Byte)SystemMessageTypeEnum.CheckData;
												currentControlMessage.TimeReceivedUtc = systemTimeOffset.UtcDateTime;
												currentControlMessage.Code = (Int16)controlTasks.Number;
												currentControlMessage.Status = 0; 
											}

											// Only once every tracked task for this equipment has
											// completed is the attempt evaluated and the
											// collection cleared.
											if (controlTasks.Tasks.Count > 0 && controlTasks.Tasks.All(it => it.IsCompleted))
											{
												if (required)
												{
													if (equipPollDataControlProperties.AutoDisableControl)
													{
														// Attempts ending in HostGroupConnectionLost do not
														// advance the retry count. Once the count reaches
														// the configured RetryCount (for example 3 of 3),
														// control is switched off for the equipment.
														if (!controlTasks.Tasks.Any(it => it.EquipTask.Error == ErrorEnum.HostGroupConnectionLost)) equipPollDataControlStatistic.RetryCount = controlTasks.NextNumber;
														if (equipPollDataControlStatistic.RetryCount >= equipPollDataControlProperties.RetryCount)
														{
															UpdateControlEnabled(database, equip.Id, false);
															equipPollDataProps.Control.Enabled = false;
															Program.ServiceCore.UpdatePollDataEquipProperty(equip.Id, equipPollDataProps);
															controlEnabledChanged = true;
														}
													}

													if (!controlEnabledChanged)
													{
														// The retry time starts the RetryTime window that
														// blocks new requests in the checks above.
														equipPollDataControlStatistic.RetryLastTime = systemTimeOffset;
														Program.ServiceCore.UpdatePollDataControlStatistic(equipPollDataControlStatistic, database);
													}
												}

												var newCurrentControlMessageData = false;
												// One check-data message is written per distinct
												// non-Ok error; if there are none, a single message
												// with Error 0 is written instead.
												var errors = controlTasks.Tasks.Select(it => it.EquipTask.Error).Where(it => it != ErrorEnum.Ok).Distinct();
												foreach (var error in errors)
												{
													newCurrentControlMessageData = true;
													var dataMessage = new SpDef.DbSystemMessage(uow);
													dataMessage.ObjectType = (Byte)SystemMessageObjectTypeEnum.Equip;
													dataMessage.ObjectId = equip.Id;
													dataMessage.Type = (Byte)SystemMessageTypeEnum.CheckData;
													dataMessage.TimeReceivedUtc = systemTimeOffset.UtcDateTime;
													dataMessage.Code = (Int16)controlTasks.Number;
													dataMessage.Status = 0;
													dataMessage.Error = (Int32?)error;
												}

												if (!newCurrentControlMessageData)
												{
													var currentDataMessageData = new SpDef.DbSystemMessage(uow);
													currentDataMessageData.ObjectType = (Byte)SystemMessageObjectTypeEnum.Equip;
													currentDataMessageData.ObjectId = equip.Id;
													currentDataMessageData.Type = (Byte)SystemMessageTypeEnum.CheckData;
													currentDataMessageData.TimeReceivedUtc = systemTimeOffset.UtcDateTime;
													currentDataMessageData.Code = (Int16)controlTasks.Number;
													currentDataMessageData.Status = 0;
													currentDataMessageData.Error = 0;
												}

												// Clearing lets the next pass start a fresh attempt
												// with new tasks.
												controlTasks.Tasks.Clear();
											}

											// Retry state is reset when nothing was needed or
											// control was just switched off, and only if something
											// is actually stored.
											if (!required || controlEnabledChanged)
											{
												if (equipPollDataControlStatistic.RetryCount != 0 || equipPollDataControlStatistic.RetryLastTime != null)
												{
													controlTasks.NextNumber = 0;
													equipPollDataControlStatistic.RetryCount = 0;
													equipPollDataControlStatistic.RetryLastTime = null;
													Program.ServiceCore.UpdatePollDataControlStatistic(equipPollDataControlStatistic, database);
												}
											}

											// All of this equipment's queued statuses are posted
											// together.
											Program.ServiceCore.UpdateMessages(uow, systemMessageUpdateItems);
										}
										catch (Exception exception)
										{
											// Cancellation is rethrown to end the loop; other
											// errors are logged unless cancellation has already
											// been requested.
											if (exception.IsCancelException(e)) throw;
											if (!e.Cancel) Program.Log.Write(VspLogMessageType.Error, $"Не удалось выполнить контроль архивных данных прибора Id = {equip.Id}", exception, false);
											else throw;
										}
									}
								}
							}
						}

						// Commits only when this pass has pending objects, such as the check-data
						// messages created above.
						if (uow.GetObjectsToSave().Count > 0) uow.CommitChanges();
					}

					// Iterates a copy so that entries can be removed; tasks of equipment that no
					// longer exists are unsubscribed and dropped.
					foreach (var keyValue in EquipTasks.ToArray())
					{
						if (Program.ServiceCore.GetEquip(keyValue.Key) == null)
						{
							foreach (var controlTask in keyValue.Value.Tasks) CancelTask(controlTask);
							EquipTasks.Remove(keyValue.Key);
						}
					}
				}
				catch (Exception exception)
				{
					// Non-cancellation errors are logged, and the loop tries again after the
					// one-second pause.
					if (exception.IsCancelException(e)) throw;
					Program.Log.Write(VspLogMessageType.Error, "Ошибка в PollDataControlTask.", exception, true);
				}

				if (!e.Cancel) e.Thread.Sleep(1000);
			}
		}

		/// <summary>
		/// Writes the equipment's Control.Enabled property row in its own unit of work and commits
		/// it at once, independently of the loop's unit of work. It throws if the equipment row is
		/// not found, and that exception is caught by the per-equipment handler.
		/// </summary>
		private void UpdateControlEnabled(in VspDatabase database, Int32 EquipId, Boolean enabled)
		{
			using (var uow = database.CreateUnitOfWork())
			{
				var equip = uow.GetObjectByKey<SpDef.DbEquip>(EquipId, true);
				if (equip == null) throw new Exception("Не найден прибор.");

				// The row is looked up by equipment and by a name built from nameof. If no row
				// matches, one is created with the same name.
				var equipProperty = uow.Query<SpDef.DbEquipProperty>().FirstOrDefault(it => it.EquipId == equip && it.Name == $"{nameof(Data.PollDataProperties)}.{nameof(Data.PollDataProperties.Control)}.Enabled");
				if (equipProperty == null)
				{
					equipProperty = new SpDef.DbEquipProperty(uow);
					equipProperty.Name = $"{nameof(Data.PollDataProperties)}.{nameof(Data.PollDataProperties.Control)}.Enabled";
					equipProperty.EquipId = equip;
				}
				// The value is stored as bool.ToString(), so it is "True" or "False", and it is
				// assigned only when it differs.
				if (equipProperty.Value != enabled.ToString()) equipProperty.Value = enabled.ToString();
				uow.CommitChanges();
			}
		}

		/// <summary>
		/// Only unsubscribes this service from a task that is not yet completed, under the write
		/// lock of the equipment session. It does not mark the control task as completed.
		/// </summary>
		private void CancelTask(PollDataControlTask task)
		{
			if (task != null && !task.IsCompleted)
			{
				using (var equips = LockTicket.Create(task.EquipTask.Equip.Session.Locker, LockTypeEnum.Write))
					task.EquipTask.Subscriptions.Remove(this);
			}
		}
	}
}
