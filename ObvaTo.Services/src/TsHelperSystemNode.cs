/*
 * Sends one node's tasks to a transport service and carries each task through to its end.
 * StartAsync queues tasks and starts a worker thread. The worker opens a client, takes each New
 * task, marks it Running and sends its first request. Replies arrive on the client's event, are
 * matched to a task by request id, and either send a follow-up request or finish the task. Read
 * and write tasks may first pass through a settings stage, which corrects device settings before
 * the parameter request. Every finish goes through StopTask, which cancels the last request,
 * removes the task and reports to the owning TsHelper. Locker guards the client and task state,
 * and Tasks has a lock of its own.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;
using ObvaTo.Services.Clients;

namespace ObvaTo.Services
{
	internal class TsHelperSystemNode : IDisposable
	{
		/// <summary>
		/// Limit on tasks in the Running state. When it is reached, the worker sleeps 200 ms and
		/// starts no new task.
		/// </summary>
		const int maxCountRunningTask = 20;

		bool isDisposed;
		/// <summary>
		/// Set true when the worker starts and false at the start of Stop. The reply handler
		/// retries taking the write lock only while this is true.
		/// </summary>
		bool isAllowProcess;
		TsHelper TsHelper;		
		internal VspLockerSlim Locker { get; private set; }
		internal int SystemNodeId { get; private set; }
		/// <summary>
		/// Tasks waiting, running or awaiting replies. Entries are removed only by StopTask.
		/// </summary>
		internal LockObject<List<TsHelperTask>> Tasks { get; private set; }

		internal VspClient Client { get; private set; }
		internal VspThread Thread { get; private set; }

		/// <summary>
		/// Set true when StartAsync adds tasks. StopTask resets it to whether any tasks remain.
		/// </summary>
		internal bool IsWork { get; private set; }

		/// <summary>
		/// Only subscribes the worker handler. The thread does not run until ProcessTasks starts
		/// it.
		/// </summary>
		internal TsHelperSystemNode(TsHelper tsHelper, int systemNodeId)
		{
			TsHelper = tsHelper;
			SystemNodeId = systemNodeId;
			// Stop and StopTasks hold the write lock while StopTask takes it again.
			Locker = new VspLockerSlim(nameof(TsHelperSystemNode), LockRecursionPolicy.SupportsRecursion);
			Tasks = new LockObject<List<TsHelperTask>>(nameof(TsHelperSystemNode) + "." + nameof(Tasks), new List<TsHelperTask>());
			Thread = new VspThread();
			Thread.Work += Thread_Work;
		}

		public void Dispose()
		{
			// The flag makes Dispose stop the node only once. Stop can still be called directly.
			if (!isDisposed)
			{
				isDisposed = true;
				Stop();
			}
		}

		/// <summary>
		/// Tasks and IsWork are set under the list write lock before the worker is started, so the
		/// worker's first pass sees them. If the worker is already running, the new tasks simply
		/// join its loop.
		/// </summary>
		internal async Task StartAsync(IEnumerable<TsHelperTask> task)
		{
			using (var ticket = Tasks.Write())
			{
				ticket.Object.AddRange(task);
				IsWork = true;
			}
			await Task.Run(() => ProcessTasks());
		}

		/// <summary>
		/// Ends the node with the source_node_aborted error text, reported as a failure.
		/// </summary>
		internal void Stop() => Stop(false, ServiceHelper.GetErrorText(ErrorEnum.source_node_aborted));

		/// <summary>
		/// isAllowProcess is cleared first so pending reply handlers stop retrying. The worker is
		/// then aborted. Tasks are ended before the client is closed, so cancel requests can still
		/// go over an open connection.
		/// </summary>
		public void Stop(bool goodRequest, string message = null)
		{
			isAllowProcess = false;
			if (Thread.IsWork)
			{
				Thread.Abort(true);
			}

			using (Locker.WriteTicket())
			{
				StopTasks(goodRequest, message);
				CloseClient();
			}
		}

		/// <summary>
		/// Handlers are detached before disposal, so events from the old client no longer reach
		/// this node. A null Client is what the worker and handlers test for "no connection".
		/// </summary>
		private void CloseClient()
		{
			if (Client != null)
			{
				Client.ReceiveTransportService -= Client_ReceiveDataTransport;
				Client.Disconnected -= Client_Disconnected;

				Client.Dispose();
				Client = null;
			}
		}

		/// <summary>
		/// Each pass does four things: it ensures a connection, finds the first New task, counts
		/// the Running ones, and then starts the task or waits. The loop ends when no New task is
		/// left, even if Running tasks still await replies. The reply handler finishes those, and
		/// the next StartAsync restarts the worker.
		/// </summary>
		private void Thread_Work(object sender, VspThreadWorkEventArgs e)
		{
			int countProcessed = 0;
			TsHelperTask task = null;
			isAllowProcess = true;

			while (!e.Cancel)
			{
				// Установка соединения с транспортным сервисом

				using (Locker.WriteTicket())
				{
					// Соедияемся, если соединение не установлено			
					if (Client == null || Client.IsOpened == false)
					{
						// A client that exists but is no longer open is disposed before a new one
						// is made.
						if (Client != null)
						{
							CloseClient();
						}

						// Without the owning transport client no connection can be made, so every
						// task ends with a socket error and the worker stops.
						if (TsHelper.Client == null)
						{
							StopTasks(false, ServiceHelper.GetErrorText(ErrorEnum.transport_socket_error));
							break;
						}

						// Any exception while creating or subscribing is swallowed. The check
						// below turns a null or unopened client into ending all tasks.
						try
						{
							Client = TsHelper.Client?.CreateClearClient(e.CancellationToken);
							Client.ReceiveTransportService += Client_ReceiveDataTransport;
							Client.Disconnected += Client_Disconnected;
						}
						catch
						{
						}

						if (Client == null || Client.IsOpened == false)
						{
							CloseClient();
							StopTasks(false, ServiceHelper.GetErrorText(ErrorEnum.transport_socket_error));
							break;
						}
					}
				}

				// Получение задачи, для отправки транспортному сервису

				task = null;
				// The task list is read under the node read lock so a task's state cannot change
				// between the two queries.
				using (Locker.ReadTicket(e.CancellationToken))
				{
					using (var tasksTicket = Tasks.Read())
					{
						task = tasksTicket.Object.FirstOrDefault(it => it.State == TaskStateEnum.New);
						countProcessed = tasksTicket.Object.Count(it => it.State == TaskStateEnum.Running);
					}
				}

				// No New task remains, so the worker exits.
				if (task == null)
				{
					break;
				}

				// Отправка запроса транспортному сервису

				if (countProcessed >= maxCountRunningTask)
				{
					// After the pause the loop runs again, rechecking the connection and the
					// running count.
					e.Thread.Sleep(200);
				}
				else
				{
					using (Locker.WriteTicket(e.CancellationToken))
					{
						// Marking it Running before sending stops the next pass from picking it
						// again, and it now counts toward the cap. A null reply makes
						// ProcessRequests build the task's first request.
						task.State = TaskStateEnum.Running;
						ProcessRequests(task, null, e.CancellationToken);
					}
				}
			}
		}

		/// <summary>
		/// Wraps the content in a request from this client's node to the task's node. A reply is
		/// matched to its task only through LastRequestId, which changes only when the result is
		/// Ok. StopTask passes allowCallback false for cancel requests.
		/// </summary>
		private VspContentResponse SendRequest(TsHelperTask task, VspContentRequest vspContentRequest, CancellationToken cancellationToken, bool allowCallback = true)
		{
			var request = new VspGrpcRequest();
			request.SenderType     = VspMessageEndPointTypeEnum.Client;
			request.SenderSystemNodeId = Client.SystemNodeId;
			request.RecipientType  = VspMessageEndPointTypeEnum.TransportService;
			request.RecipientSystemNodeId = task.SystemNodeId;
			request.AllowCallback  = allowCallback;
			request.SetData(vspContentRequest);

			var result = Client.Request(request, cancellationToken).GetData<VspContentResponse>();
			if (result.Error == ErrorEnum.Ok)
			{
				task.LastRequestId = result.RequestId;
			}

			return result;
		}

		/// <summary>
		/// The list is copied to an array first because StopTask removes each task from it.
		/// </summary>
		private void StopTasks(bool goodRequest, string message = null)
		{
			using (Locker.WriteTicket())
			{
				TsHelperTask[] tasks;
				using (var tasksTicket = Tasks.Read())
				{
					tasks = tasksTicket.Object.ToArray();
				}

				foreach (var task in tasks)
				{
					StopTask(task, goodRequest, message);
				}
			}
		}

		/// <summary>
		/// A task already Ended returns here without being reported again.
		/// </summary>
		public void StopTask(TsHelperTask task, bool goodRequest, string message = null)
		{
			using (Locker.ReadTicket())
			{
				if (task.State == TaskStateEnum.Ended)
				{
					return;
				}
			}

			using (Locker.WriteTicket())
			{
				// The task is marked Ended before the cancel is sent, so the check above turns
				// away a later call.
				task.State = TaskStateEnum.Ended;

				// Отмена запроса на выдачу кадров транспортному сервису
				try
				{
					// A cancel is sent only over an open client and only for a task that received
					// a request id. Any failure here is ignored so removal and reporting still
					// happen.
					if (Client != null && Client.IsOpened == true)
					{
						if (task.LastRequestId != null)
						{
							var cancelRequest = new VspContentCancelRequest();
							cancelRequest.RequestId = task.LastRequestId.Value;
							SendRequest(task, cancelRequest, CancellationToken.None, false);
						}
					}
				}
				catch
				{
				}

				using (var tasksTicket = Tasks.Write())
				{
					tasksTicket.Object.Remove(task);
					// IsWork becomes false when the last task is removed.
					IsWork = tasksTicket.Object.Count > 0;
				}
			}

			// The stop is reported after the write lock section of this method is left.
			TsHelper.RaiseStopped(task, goodRequest, message);
		}

		/// <summary>
		/// Runs on the client's event. Null content and content types other than the two cases
		/// below are ignored.
		/// </summary>
		private void Client_ReceiveDataTransport(object sender, ReceiveServiceResponseEventArgs args)
		{
			if (Client == null)
			{
				return;
			}

			TsHelperTask task = null;

			if (args.Content != null)
			{
				while (isAllowProcess)
				{
					// The inner break leaves the while loop after one handled reply. The loop
					// repeats only when no ticket is returned.
					using (var ticket = Locker.WriteTicket())
					{
						if (ticket != null)
						{
							switch (args.Content)
							{
								// Транспортный сервис принудительно закрылся
								case VspContentServiceDisconnectedResponse disconnect:
									ProcessServiceDisconnected(args);
									break;

								// Приняли ответное сообщение транспортного сервиса
								case VspContentResponse response:
									using (var tasksTicket = Tasks.Read())
									{
										// Replies are matched by request id. A reply whose id
										// matches no task is dropped.
										task = tasksTicket.Object.FirstOrDefault(it => it.LastRequestId == response.RequestId);
									}

									if (task != null)
									{
										ProcessRequests(task, args, CancellationToken.None);
									}
									break;
							}
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Loss of the connection ends the whole node and every task with the
		/// transport_service_disconnected text.
		/// </summary>
		private void Client_Disconnected(object sender, EventArgs e)
		{
			if (Client == null)
			{
				return;
			}

			Stop(false, ServiceHelper.GetErrorText(ErrorEnum.transport_service_disconnected));
		}

		internal void ProcessServiceDisconnected(ReceiveServiceResponseEventArgs args)
		{
			if (Client == null)
			{
				return;
			}

			// The error comes from the sender's endpoint type. A busy result is reported with the
			// transport_service_is_closed text instead.
			var error = ServiceHelper.GetErrorByEndPoint(args.Message.SenderType);
			if (error != ErrorEnum.transport_server_busy)
			{
				Stop(false, ServiceHelper.GetErrorText(error));
			}
			else
			{
				Stop(false, ServiceHelper.GetErrorText(ErrorEnum.transport_service_is_closed));
			}
		}

		/// <summary>
		/// With receiveData null this builds and sends a task's first request, chosen by task type.
		/// With a reply it checks that the reply belongs to the task's last request, then acts by
		/// command type and then by RequestStage. Any exception ends the task with the
		/// transport-unavailable message.
		/// </summary>
		internal void ProcessRequests(TsHelperTask task, ReceiveServiceResponseEventArgs receiveData, CancellationToken cancellationToken)
		{
			if (task == null)
			{
				return;
			}

			try 
			{
					// Without an open client the task ends at once with a socket error.
					if (Client == null || Client.IsOpened == false)
					{
						StopTask(task, false, ServiceHelper.GetErrorText(ErrorEnum.transport_socket_error));
						return;
					}

					if (receiveData != null)
					{
						if (!(receiveData.Content is VspContentResponse))
						{
							return;
						}

						// Replies to an earlier request are ignored. For example, with
						// LastRequestId 7 a reply with RequestId 6 returns here.
						if (task.LastRequestId != ((VspContentResponse)receiveData.Content).RequestId)
						{
							return;
						}
					}

					// Read and write tasks without devices or requests return here without sending
					// anything.
					if ((task.Type == TsHelperTaskTypeEnum.Read || task.Type == TsHelperTaskTypeEnum.Write) && (task.Equips.Count == 0 || task.Requests.Count == 0))
					{
						return;
					}

					if (task.Type == TsHelperTaskTypeEnum.SetAssvControl)
					{
						if (task.GroupConnections.Count == 0)
						{
							return;
						}
						// For SetAssvControl, ValueWrite must be exactly "0" or "1".
						if (task.ValueWrite != "0" && task.ValueWrite != "1")
						{
							return;
						}
					}

					// Создаем новый пакет и заполянем в соответствии с указанной задачей
					TsRequestContent currentContent = null;

					if (receiveData != null)
					{
						#region Обработка ответа
						
						var currentResult = (VspContentResponse)receiveData.Content;
						// A response that is not a TsResponseContent ends the task. Its own error
						// text is used when Error is not negative, and the format-error message
						// otherwise.
						var result = receiveData.Content as TsResponseContent;
						if (result == null)
						{
							if (currentResult.Error >= 0)
							{
								StopTask(task, false, ServiceHelper.GetErrorText(currentResult.Error));
							}
							else
							{
								StopTask(task, false, "Ошибка: Нарушен формат ответного сообщения");
							}
							return;
						}

						// A session list reply is passed on when Ok, but the task is not stopped
						// here.
						if (result.CommandType == TransportServiceCommandEnum.GetSessionList)
						{
							if (result.Error != ErrorEnum.Ok)
							{
								StopTask(task, false, ServiceHelper.GetErrorText(result.Error));
							}
							else
							{
								TsHelper.RaiseResponse(task, result);
							}
							return;
						}

						// DeleteSessions ends the task as successful without reading Error.
						if (result.CommandType == TransportServiceCommandEnum.DeleteSessions)
						{
							StopTask(task, true, null);
							return;
						}

						if (result.CommandType == TransportServiceCommandEnum.GetDevices)
						{
							if (result.Error != ErrorEnum.Ok)
							{
								StopTask(task, false, ServiceHelper.GetErrorText(result.Error));
								return;
							}
							StopTask(task, true, null);
							return;
						}

						if (result.CommandType == TransportServiceCommandEnum.CheckTcpPort)
						{
							if (result.Error != ErrorEnum.Ok)
							{
								StopTask(task, false, ServiceHelper.GetErrorText(result.Error));
								return;
							}
							StopTask(task, true, null);
							return;
						}

						// For the modem command, the response is passed on before the task ends as
						// successful.
						if (result.CommandType == TransportServiceCommandEnum.ControlModem)
						{
							if (result.Error != ErrorEnum.Ok)
							{
								StopTask(task, false, ServiceHelper.GetErrorText(result.Error));
								return;
							}
							TsHelper.RaiseResponse(task, result);
							StopTask(task, true);
							return;
						}

						// From here on only stage-driven replies remain, and each must carry at
						// least one device response.
						if (result.Responses.Count == 0)
						{
							StopTask(task, false, "Ошибка: Нарушен формат ответного сообщения");
							return;
						}

						// Init means no request stage was recorded before this reply arrived, so
						// the task fails.
						switch (task.RequestStage)
						{
							case EquipRequestStageEnum.Init:
								StopTask(task, false, "Ошибка: Общий сбой запроса параметров.");
								return;

							case EquipRequestStageEnum.GetSettings:
								// In the settings stage, one failed response fails the whole task.
								if (result.Error != ErrorEnum.Ok || result.Responses.Any(c => c.Result != ErrorEnum.Ok))
								{
									StopTask(task, false, "Ошибка: Не удалось получить настройки прибора. " + ServiceHelper.GetErrorText(result));
									return;
								}

								// Each device in the reply feeds its responses to its type's
								// setting process. A device with no further requests has its
								// settings saved and committed. A device still needing requests
								// adds them to a follow-up. For example, if device A is finished
								// and device B needs one more request, only B's request is sent
								// and the stage stays GetSettings.
								var equipIds = result.Responses.Select(c => c.EquipId).Distinct().ToHashSet();

								currentContent = new TsRequestContent();
								currentContent.ParamEvents = ResponseEventTypeEnum.StopOnFirstError;

								foreach (var equipId in equipIds)
								{
									// First throws if the reply names a device not in the task,
									// and the outer catch then ends the task.
									var equip = task.Equips.First(c => c.Id == equipId);
									var equipType = EquipTypeHelper.FindEquipType(equip.EquipTypeCode);
									var responses = result.Responses.Where(c => c.EquipId == equipId).ToList();
									if (responses.Count > 0)
									{
										var equipSettingProcess = task.EquipSettingProcesses[equip.Id];
										equipType.ProcessEquipSettingResponses(equipSettingProcess, responses);
										using (var unitOfWork = TsHelper.Client.CreateUnitOfWork())
										{
											if (equipSettingProcess.Requests.Count == 0)
											{
												// Сохраняем изменяемые настройки прибора
												EquipSettingsInfo.SaveEquipSettings(unitOfWork, equip.Id, equipType, equipSettingProcess.EquipSettingsInfo);
												unitOfWork.CommitChanges();
											}
											else
											{
												var equipDb = unitOfWork.GetObjectByKey<DbEquip>(equip.Id, true);

												TsContentHelper.UpsertGroupConnection(currentContent, equipDb.GroupConnectionId);
												TsContentHelper.UpsertEquip(currentContent, EquipDef.FromDb(equipDb), equipSettingProcess.EquipSettingsInfo);
											
												foreach (var request in equipSettingProcess.Requests)
												{
													// Добавляем параметр
													if (!currentContent.Params.Any(c => c.Id == request.ParamId))
													{
														currentContent.Params.Add(ParamDef.FromDb(unitOfWork.GetObjectByKey<DbEquipTypeParam>(request.ParamId, true)));
													}
													currentContent.Requests.Add(request);
												}
											}
										}
									}
								}

								// If follow-up requests were collected, only they are sent and the
								// stage does not change.
								if (currentContent.Requests.Count > 0)
								{
									SendRequest(task, currentContent, cancellationToken);
								}
								else
								{
									// The parameter request uses the task's own ParamEvents,
									// unlike the StopOnFirstError used during settings. It covers
									// every task request, with the last saved settings for each
									// device.
									currentContent.ParamEvents = task.ParamEvents;
									using (var unitOfWork = TsHelper.Client.CreateUnitOfWork())
									{
										foreach (var request in task.Requests)
										{
											// Requests for every device of the task are sent,
											// not only those in this settings reply.
											if (task.Equips.Any(c => c.Id == request.EquipId))
											{
												if (!currentContent.Equips.Any(c => c.Id == request.EquipId))
												{
													var equipDb = unitOfWork.GetObjectByKey<DbEquip>(request.EquipId, true);

													TsContentHelper.UpsertGroupConnection(currentContent, equipDb.GroupConnectionId);
													var equipSettingsInfo = EquipSettingsInfo.LoadEquipSettingsLast(equipDb);
													TsContentHelper.UpsertEquip(currentContent, EquipDef.FromDb(equipDb, equipSettingsInfo));
												}
												var param = unitOfWork.GetObjectByKey<DbEquipTypeParam>(request.ParamId, true);
												if (param != null)
												{
													if (!currentContent.Params.Any(it => it.Id == param.Id))
													{
														currentContent.Params.Add(ParamDef.FromDb(param));
													}
												}
												currentContent.Requests.Add(request);
											}
										}
									}
									SendRequest(task, currentContent, cancellationToken);
									task.RequestStage = EquipRequestStageEnum.GetParams;
								}
								return;

							// The response is always passed on first. A busy result stops the task
							// only when ImmediateNotify is not set. Otherwise the task succeeds
							// only if both Error and every device result are Ok.
							case EquipRequestStageEnum.GetParams:
								TsHelper.RaiseResponse(task, result);
								if (result.Error == ErrorEnum.transport_server_busy)
								{
									if (!task.ParamEvents.HasFlag(ResponseEventTypeEnum.ImmediateNotify))
									{
										StopTask(task, false, "");
									}
									return;
								}
								if (result.Error == ErrorEnum.Ok)
								{
									if (result.Responses.Any(c => c.Result != ErrorEnum.Ok))
									{
										StopTask(task, false, ServiceHelper.GetErrorText(result));
									}
									else
									{
										StopTask(task, true, "Запрос завершен");
									}
								}
								else
								{
									StopTask(task, false, ServiceHelper.GetErrorText(result));
								}
								return;
						}

						if (task.RequestStage != EquipRequestStageEnum.GetSettings)
						{
							throw new Exception("Не должен был сюда попасть");
						}

						#endregion
					}
					else
					{
						// No reply means this is the task's first request. Every branch below
						// sends it and moves the task to GetParams, except the settings path for
						// read and write.
						if (task.Type == TsHelperTaskTypeEnum.SetAssvControl)
						{
							currentContent = new TsRequestContent();
							currentContent.CommandType = TransportServiceCommandEnum.SetData;
							currentContent.ParamEvents = ResponseEventTypeEnum.StopOnFirstError;

							TsContentHelper.UpsertGroupConnections(currentContent, task);

							var request = new RequestDef();
							request.RequestType = RequestTypeEnum.SetAssvControl;
							request.Value = task.ValueWrite;

							currentContent.Requests.Add(request);

							SendRequest(task, currentContent, cancellationToken);
							task.RequestStage = EquipRequestStageEnum.GetParams;
						} 
						else if (task.Type == TsHelperTaskTypeEnum.GetSessionList)
						{
							currentContent = new TsRequestContent();
							currentContent.CommandType = TransportServiceCommandEnum.GetSessionList;
							currentContent.ParamEvents = ResponseEventTypeEnum.StopOnFirstError;
							currentContent.UpdatePeriod = ConnectionTypeHelper.UpdatePeriodDefault;

							SendRequest(task, currentContent, cancellationToken);
							task.RequestStage = EquipRequestStageEnum.GetParams;
						}
						else if (task.Type == TsHelperTaskTypeEnum.GetDevices)
						{
							currentContent = new TsRequestContent();
							currentContent.CommandType = TransportServiceCommandEnum.GetDevices;
							currentContent.ParamEvents = ResponseEventTypeEnum.StopOnFirstError;

							SendRequest(task, currentContent, cancellationToken);
							task.RequestStage = EquipRequestStageEnum.GetParams;
						}
						else if (task.Type == TsHelperTaskTypeEnum.DeleteSessions)
						{
							currentContent = new TsRequestContent();
							currentContent.CommandType = TransportServiceCommandEnum.DeleteSessions;
							currentContent.ParamEvents = ResponseEventTypeEnum.StopOnFirstError;

							// Заполняем соединения со списком приборов
							using (var unitOfWork = TsHelper.Client.CreateUnitOfWork())
							{
								TsContentHelper.UpsertGroupConnections(currentContent, task);

								foreach (var equipDef in task.Equips)
								{
									TsContentHelper.UpsertEquip(currentContent, equipDef, EquipSettingsInfo.LoadEquipSettingsLast(unitOfWork, equipDef.Id));
								}
							}

							SendRequest(task, currentContent, cancellationToken);
							task.RequestStage = EquipRequestStageEnum.GetParams;
						}
						else if (task.Type == TsHelperTaskTypeEnum.ControlModem)
						{
							currentContent = new TsControlModemRequestContent();
							currentContent.CommandType = TransportServiceCommandEnum.ControlModem;
							currentContent.ParamEvents = ResponseEventTypeEnum.StopOnFirstError;
							((TsControlModemRequestContent)currentContent).MessageSmsPartCount = (((TsHelperTaskControlModem)task).Properties is SmsProperties) ? ((SmsProperties)((TsHelperTaskControlModem)task).Properties).MessageSmsPartCount : 5;

							var groupConnection = new GroupConnectionDef()
							{
								Type = ConnectionTypeEnum.GSM,
								ComPortName = ((TsHelperTaskControlModem)task).Properties.PortName,								
								ModemId = (((TsHelperTaskControlModem)task).Properties is SmsProperties) ? ((SmsProperties)((TsHelperTaskControlModem)task).Properties).ModemId : null,
								ModemPoolId = (((TsHelperTaskControlModem)task).Properties is SmsProperties) ? ((SmsProperties)((TsHelperTaskControlModem)task).Properties).ModemPoolId : null,
								ComSpeed = ((TsHelperTaskControlModem)task).Properties.PortSpeed,
								PhoneNumber = ((TsHelperTaskControlModem)task).RecipientPhone,
								TimeOut = 30
							};
							currentContent.GroupConnections.Add(groupConnection);

							var request = new RequestDef()
							{
								RequestType = ((TsHelperTaskControlModem)task).RequestType,
								ChannelNumber = new Random().Next(0, Int32.MaxValue),
								Value = task.ValueWrite
							};
							currentContent.Requests.Add(request);

							SendRequest(task, currentContent, cancellationToken);
							task.RequestStage = EquipRequestStageEnum.GetParams;
						}
						else
						{
							// Before reading or writing, each device's last saved settings are
							// checked. A device that fails the check gets settings-correction
							// requests first.
							if (task.Type != TsHelperTaskTypeEnum.ReadWithoutDb)
							{
								// Формирование параметров чтения и запоминание текущих параметров приборов
								using (var unitOfWork = TsHelper.Client.CreateUnitOfWork())
								{
									// Проверяем, что для приборов нужно сменить режим
									foreach (var equipDef in task.Equips)
									{
										var equipSettingsInfo = EquipSettingsInfo.LoadEquipSettingsLast(unitOfWork, equipDef.Id);
										var equipType = EquipTypeHelper.FindEquipType(equipDef.EquipTypeCode);

										if (equipType.CheckEquipSettings(equipSettingsInfo, EquipSettingsCheckReasonEnum.BeforeRequest) != EquipSettingsCheckResultEnum.Ok)
										{
											var equipSettingProcess = equipType.GetEquipSettingProcessInfo(EquipSettingProcessReasonEnum.SettingsCorrect, equipDef.Id, equipSettingsInfo);
											
											// Correction is needed but the device type yields no
											// requests, so the task cannot proceed.
											if (equipSettingProcess.Requests.Count == 0)
											{
												StopTask(task, false, "Невозможно выполнить операцию");
												return;
											}
											
											if (currentContent == null)
											{
												currentContent = new TsRequestContent();
												currentContent.ParamEvents = ResponseEventTypeEnum.StopOnFirstError;
											}
											
											TsContentHelper.UpsertGroupConnection(currentContent, unitOfWork.GetObjectByKey<DbGroupConnection>(equipDef.GroupConnectionId, true));
											TsContentHelper.UpsertEquip(currentContent, equipDef, equipSettingProcess.EquipSettingsInfo);

											foreach (var request in equipSettingProcess.Requests)
											{
												// Добавляем параметр
												if (!currentContent.Params.Any(c => c.Id == request.ParamId))
												{
													currentContent.Params.Add(ParamDef.FromDb(unitOfWork.GetObjectByKey<DbEquipTypeParam>(request.ParamId, true)));
												}
												currentContent.Requests.Add(request);
											}

											// The process is stored per device so the GetSettings
											// reply can be fed back to it.
											task.EquipSettingProcesses[equipDef.Id] = equipSettingProcess;
										}
									}

									// If any device needed correction, only the settings requests
									// go out and the stage becomes GetSettings. The parameter
									// request waits for those replies.
									if (currentContent != null)
									{
										SendRequest(task, currentContent, cancellationToken);
										task.RequestStage = EquipRequestStageEnum.GetSettings;
										return;
									}

									currentContent = new TsRequestContent();

									currentContent.ParamEvents = task.ParamEvents;

									foreach (var equipDef in task.Equips)
									{
										TsContentHelper.UpsertGroupConnection(currentContent, unitOfWork.GetObjectByKey<DbGroupConnection>(equipDef.GroupConnectionId, true));
										var equipSettingsInfo = EquipSettingsInfo.LoadEquipSettingsLast(unitOfWork, equipDef.Id);
										TsContentHelper.UpsertEquip(currentContent, equipDef, equipSettingsInfo);
									}

									foreach (var request in task.Requests)
									{
										// A request whose parameter is not found is skipped.
										// CommandType is GetData for Read and SetData for Write,
										// and it is set only when at least one parameter was
										// found.
										var equipTypeParam = unitOfWork.GetObjectByKey<DbEquipTypeParam>(request.ParamId);
										if (equipTypeParam != null)
										{
											if (!currentContent.Params.Any(it => it.Id == equipTypeParam.Id))
											{
												currentContent.Params.Add(ParamDef.FromDb(equipTypeParam));
											}
											if (task.Type == TsHelperTaskTypeEnum.Read)
											{
												currentContent.CommandType = TransportServiceCommandEnum.GetData;
											}
											else if (task.Type == TsHelperTaskTypeEnum.Write)
											{
												currentContent.CommandType = TransportServiceCommandEnum.SetData;
											}
											currentContent.Requests.Add(request);
										}
									}
								}
							}
							else
							{
								// ReadWithoutDb sends the task's own device and parameter as a
								// single request, with no settings check and no database access.
								currentContent = new TsRequestContent();
								currentContent.ParamEvents = ResponseEventTypeEnum.StopOnFirstError;

								TsContentHelper.UpsertGroupConnections(currentContent, task);

								currentContent.Equips.Add(task.Equip);
								currentContent.Params.Add(task.Param);

								var request = new RequestDef
								{
									ParamId = task.Param.Id,
									EquipId = task.Equip.Id
								};
								currentContent.Requests.Add(request);
							}

							// The request is sent before the stage is set. A reply that comes back
							// before the stage is set still sees the old stage.
							SendRequest(task, currentContent, cancellationToken);
							task.RequestStage = EquipRequestStageEnum.GetParams;
						}
					}
				}
				catch
				{
					StopTask(task, false, "Транспорт недоступен");
				}
		}

		/// <summary>
		/// Starts the worker under the write lock only if it is not already running, so repeated
		/// StartAsync calls never start a second loop.
		/// </summary>
		private void ProcessTasks()
		{
			using (Locker.WriteTicket())
			{
				if (!Thread.IsWork)
				{
					Thread.Run();
				}
			}
		}
	}
}
