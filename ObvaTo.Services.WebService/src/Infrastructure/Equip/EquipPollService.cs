/*
 * Polls data for a set of equipment ids through a DsHelper and reports progress as Message events
 * whose data carries the action "pollEquipList". PollAsync loads the equipment and drops any whose
 * connection type lacks Data capability, sending a warning for each one. It records the remaining
 * ids in QueuedEquips, builds one PollData task per system node, starts DsHelper and waits until
 * it stops or cancellation is requested. The DsHelper handlers turn each equipment result into a
 * success or error message and remove its id from QueuedEquips. When a run stops with a positive
 * result, they report the ids still queued.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DevExpress.Xpo;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObvaTo.Api.EventArguments;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;
using ObvaTo.Services.WebService.Infrastructure.Model;

namespace ObvaTo.Services.WebService.Infrastructure.Equip
{
	#region EquipPollService

	internal class EquipPollService: EquipService
	{
		#region DsHelper

		/// <summary>
		/// Created in the constructor with the service's client; poll results only come back
		/// through its Response and Stopped events.
		/// </summary>
		private DsHelper DsHelper { get; }

		#endregion

		#region QueueEquips

		/// <summary>
		/// Ids passed to DsHelper that have not yet had a success or error response; each response
		/// removes one occurrence, and the stopped message lists whatever is left.
		/// </summary>
		private List<int> QueuedEquips { get; } = new List<int>();

		#endregion

		#region Events

		public event System.EventHandler<MessageEventArgs> Message;

		#endregion

		#region Constructors

		public EquipPollService(VspClient client, StatusInfo statusInfo): base(client, statusInfo)
		{
			DsHelper = new DsHelper()
			{
				Client = VspClient
			};
			DsHelper.Response += OnDsHelperResponse;
			DsHelper.Stopped += OnDsHelperStopped;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns without sending any message when the client is not open, and completes only once
		/// DsHelper is no longer running.
		/// </summary>
		internal async Task PollAsync(int[] equipIds, PollDataSettings settings, CancellationTokenSource source)
		{
			try
			{
				await Task.Run(async () =>
				{

					{
						if (!VspClient.IsOpened)
							return;

						using (var session = VspClient.CreateUnitOfWork())
						{
							// Keys that match no record yield nulls, which are filtered out here.
							var equips = session.GetObjectsByKey(VspDataHelper.XpoClasses.DbEquip, equipIds, true).ToHashSet<DbEquip>()
								.Where(r => r != null);

							// The same warning shape as the poll messages is used, with state
							// "warning" and only the equip id.
							equips = equips.Where(r =>
							{
								var connectionType = ConnectionTypeHelper.FindConnectionType(r.GroupConnectionId);
								if (connectionType != null && connectionType.Capability.HasFlag(ConnectionTypeCapabilityEnum.Data))
								{
									return true;
								}
								else
								{
									OnMessage(new Api.Services.Models.Message()
									{
										Data = new JObject()
										{
											["equip"] = new JObject()
											{
												["id"] = r.Id
											},
											["action"] = "pollEquipList",
											["state"] = "warning",
											["text"] = "Пропущено"
										}
									});
								}

								return false;
							});

							if (equips.Any())
							{
								QueuedEquips.AddRange(equips.Select(r => r.Id));

								var taskDict = new Dictionary<int, List<DsHelperTask>>();
								// Equipment is grouped by its connection's system node: equips 5
								// and 7 on node 2 and equip 9 on node 3 give two dictionary
								// entries, keyed 2 and 3, each holding a one-task list.
								foreach (var group in equips.GroupBy(r => r.GroupConnectionId.SystemNodeId.Id))
								{
									var taskList = new List<DsHelperTask>();
									var task = new DsHelperTask()
									{
										SystemNodeId = group.Key,
										Type = DsHelperTaskTypeEnum.PollData,
									};
									task.ProcessStyle |= RequestProcessStyleEnum.NoCreateEquipDownload;
									// The range task from the settings is attached under the
									// "task" key only when GetTask returns non-null.
									var rangeTask = settings.GetTask();
									if (rangeTask != null)
										task.Objects.Add("task", rangeTask);
									task.Equips.AddRange(group.ToList());
									taskList.Add(task);

									taskDict.Add(group.Key, taskList);
								}

								DsHelper.Start(taskDict);

								// Cancellation is checked only between 150 ms delays, so Stop with
								// ServiceTaskCancelled may be issued up to that long after the
								// request.
								while (DsHelper.IsRunning)
								{
									if (source.IsCancellationRequested)
									{
										DsHelper.Stop(ErrorEnum.ServiceTaskCancelled);
										break;
									}
									await Task.Delay(150);
								}
							}
						}
					}
				});
			}
			catch
			{
				throw;
			}
		}

		private void OnMessage(Api.Services.Models.Message message)
		{
			Message?.Invoke(this, new MessageEventArgs(message));
		}

		#endregion

		#region Handlers

		#region DsHelper

		/// <summary>
		/// Only responses whose ident is the PollData response are handled; all others are ignored.
		/// </summary>
		private void OnDsHelperResponse(object sender, DsHelperResponseEventArgs args)
		{
			var id = args.Response.Ident.Id;
			if (id == "Response:Ds\\PollData")
			{
				var content = (DsPollDataResponseContent)args.Response;
				var message = new Api.Services.Models.Message
				{
					Data = new JObject
					{
						["action"] = "pollEquipList"
					}
				};

				// Both stay null when the client is closed, and the messages are then sent without
				// archive and poll times.
				Dictionary<int, DbEquip> dbEquips = null;
				Dictionary<DbEquip, Dictionary<VspObjectKey, IVspObjectKeySupport>> statistic = null;
				if (VspClient != null && VspClient.IsOpened)
				{
					using (var session = VspClient.CreateUnitOfWork())
					{
						var equips = session.GetObjectsByKeys<DbEquip>(content.Equips.Select(r => r.Id).ToArray(), false, false);
						dbEquips = equips.ToDictionary(it => it.Id);
						statistic = GetStatistic(session, equips);
					}
				}

				foreach (var responseEquip in content.Equips)
				{
					// One message object is reused for every equipment, and only its equip node is
					// replaced on each pass.
					message.Data["equip"] = new JObject
					{
						["id"] = responseEquip.Id
					};

					// Ok sends a success message and a positive error sends an error message; any
					// other value sends nothing and leaves the id queued.
					if (responseEquip.Error == ErrorEnum.Ok)
					{
						if (dbEquips != null && statistic != null &&
						    dbEquips.TryGetValue(responseEquip.Id, out var dbEquip) &&
						    statistic.TryGetValue(dbEquip, out var dataByVspObjectKey))
						{
							message.Data["equip"]["archiveHourTime"] =
								GetLastArchiveTime(dbEquip, ArchiveTypeEnum.Hour, dataByVspObjectKey);
							message.Data["equip"]["archiveDayTime"] =
								GetLastArchiveTime(dbEquip, ArchiveTypeEnum.Day, dataByVspObjectKey);
							message.Data["equip"]["archiveMonthTime"] =
								GetLastArchiveTime(dbEquip, ArchiveTypeEnum.Month, dataByVspObjectKey);
							// The current poll time is converted to local time, while the journal
							// event time is passed through unchanged.
							message.Data["equip"]["pollCurrentTime"] =
								GetCurrentRange(dbEquip, dataByVspObjectKey)?.End.ToLocalTime();
							message.Data["equip"]["journalEventTime"] =
								GetJournalEventRange(dbEquip, dataByVspObjectKey)?.End;
							message.Data["equip"]["pollSource"] = (int)GetPollDataSource(dbEquip, dataByVspObjectKey);
						}

						message.Data["state"] = "success";
						message.Data["text"] = "Выполнено";

						if (QueuedEquips.Any(r => r == responseEquip.Id))
						{
							QueuedEquips.Remove(responseEquip.Id);
						}

						OnMessage(message);
					}
					else if (responseEquip.Error > 0)
					{
						message.Data["state"] = "error";
						message.Data["text"] = ServiceHelper.GetErrorText(responseEquip.Error);

						if (QueuedEquips.Any(r => r == responseEquip.Id))
						{
							QueuedEquips.Remove(responseEquip.Id);
						}

						OnMessage(message);
					}
				}
			}
		}

		private void OnDsHelperStopped(object sender, DsHelperStoppedEventArgs args)
		{
			// Only a positive task result sends the stopped message; its text is args.Message
			// unless that is blank, in which case the error text for the result is used.
			if (args.Task.Result > 0)
			{
				OnMessage(new Api.Services.Models.Message()
				{
					Data = new JObject()
					{
						["action"] = "pollEquipList",
						["state"] = "stopped",
						["text"] = StringHelper.IsNullOrWhiteSpace(args.Message)
							? ServiceHelper.GetErrorText(args.Task.Result)
							: args.Message,
						["equipIds"] = new JArray(QueuedEquips)
					}
				});
			}
		}

		#endregion

		#endregion
	}

	#endregion
}
