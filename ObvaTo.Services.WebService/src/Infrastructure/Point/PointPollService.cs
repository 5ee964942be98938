/*
 * Polls measurement points through their equipment and reports progress through the Message event
 * as JSON payloads with action pollPointList. PollAsync loads the points and drops those it cannot
 * poll, sending a warning for each one. It records the remaining equipment groups in QueuedEquips,
 * sends one poll-data task per system node to DsHelper, and waits until the helper stops or the
 * caller cancels. The helper's Response and Stopped handlers, wired in the constructor, remove
 * each group from QueuedEquips when they report it, so a group is reported as success, error or
 * stopped only once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DevExpress.Xpo;
using Newtonsoft.Json.Linq;
using ObvaTo.Api.EventArguments;
using ObvaTo.Api.Services.Models;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;
using ObvaTo.Services.WebService.Infrastructure.Model;
using Message = ObvaTo.Api.Services.Models.Message;

namespace ObvaTo.Services.WebService.Infrastructure.Point
{
    internal class PointPollService : PointService
    {
        /// <summary>
        /// Every payload carries the action pollPointList and a state of warning, success, error or
        /// stopped, plus point ids or a points array.
        /// </summary>
        public event EventHandler<MessageEventArgs> Message;

        private DsHelper DsHelper { get; }

        /// <summary>
        /// Each key is an equipment and its elements are the points polled through it. PollAsync
        /// adds groups here, and the handlers remove them as they report, so a group still listed
        /// has not had a final message yet.
        /// </summary>
        private List<IGrouping<DbEquip, DbMeasureScheme>> QueuedEquips { get; } = new List<IGrouping<
            DbEquip, DbMeasureScheme>>();

        public PointPollService(VspClient client, StatusInfo statusInfo) : base(client, statusInfo)
        {
            // The helper shares the base service's client, and both event handlers are attached
            // once for the life of this service.
            DsHelper = new DsHelper
            {
                Client = VspClient
            };
            DsHelper.Response += OnDsHelperResponse;
            DsHelper.Stopped += OnDsHelperStopped;
        }

        /// <summary>
        /// Returns immediately when the client is not opened. The source is only checked inside the
        /// wait loop below; it is not passed to Task.Run.
        /// </summary>
        internal async Task PollAsync(int[] pointIds, PollDataSettings settings, CancellationTokenSource source)
        {
            try
            {
                await Task.Run(async () =>
                {
                    if (!VspClient.IsOpened)
                        return;
                    using (var uow = VspClient.CreateUnitOfWork(true))
                    {
                        // Ids that do not resolve give null and are dropped without a message.
                        // Points without a NodeEquipId get a warning and are excluded before they
                        // are grouped by equipment.
                        var scheme = uow.GetObjectsByKey(VspDataHelper.XpoClasses.DbMeasureScheme, pointIds, true)
                            .ToHashSet<DbMeasureScheme>()
                            .Where(r => r != null)
                            .Where(r =>
                            {
                                if (r.NodeEquipId == null)
                                    OnMessage(new Message
                                    {
                                        Data = new JObject
                                        {
                                            ["pointIds"] = JArray.FromObject(new[]
                                            {
                                                r.Id
                                            }),
                                            ["action"] = "pollPointList",
                                            ["state"] = "warning",
                                            ["text"] = "Пропущено"
                                        }
                                    });
                                return r.NodeEquipId != null;
                            }).GroupBy(r => r.NodeEquipId.EquipId)
                            .Where(r =>
                            {
                                // A group is kept only when its connection type is found and has
                                // the PollByEquip capability; otherwise every point in it gets its
                                // own warning. These filters send messages, and ToList makes them
                                // run exactly once, before QueuedEquips is filled.
                                var connectionType = ConnectionTypeHelper.FindConnectionType(r.Key.GroupConnectionId);
                                if (connectionType != null &&
                                    connectionType.Capability.HasFlag(ConnectionTypeCapabilityEnum.PollByEquip))
                                {
                                    return true;
                                }

                                foreach (var point in r)
                                {
                                    OnMessage(new Message
                                    {
                                        Data = new JObject
                                        {
                                            ["pointIds"] = JArray.FromObject(new[]
                                            {
                                                point.Id
                                            }),
                                            ["action"] = "pollPointList",
                                            ["state"] = "warning",
                                            ["text"] = "Пропущено"
                                        }
                                    });
                                }

                                return false;
                            }).ToList();
                        QueuedEquips.AddRange(scheme);

                        var request = new Dictionary<int, List<DsHelperTask>>();
                        // Equipments are grouped by the system node of their connection group, so
                        // each node gets one PollData task. For example, equipments A and B on
                        // node 5 and C on node 7 give {5: [task(A,B)], 7: [task(C)]}.
                        foreach (var queue in scheme.Select(r => r.Key).GroupBy(r => r.GroupConnectionId.SystemNodeId.Id)
                        )
                        {
                            var pack = new List<DsHelperTask>();
                            var task = new DsHelperTask
                            {
                                SystemNodeId = queue.Key,
                                Type = DsHelperTaskTypeEnum.PollData
                            };
                            task.ProcessStyle |= RequestProcessStyleEnum.OneRequest;

                            // When the settings yield no task object, the request is sent without
                            // a "task" entry.
                            var t = settings.GetTask();
                            if (t != null)
                                task.Objects.Add("task", t);
                            task.Equips.AddRange(queue.ToList());
                            pack.Add(task);
                            request.Add(queue.Key, pack);
                        }

                        // The helper is started only when at least one node has pollable
                        // equipment.
                        if (request.Count > 0)
                            DsHelper.Start(request);

                        // Checks every 150 ms while the helper runs. On cancellation it stops the
                        // helper with UserCanceled, which leads to the Stopped handler reporting
                        // whatever is still queued.
                        while (DsHelper.IsRunning)
                        {
                            if (source.IsCancellationRequested)
                            {
                                DsHelper.Stop(ErrorEnum.UserCanceled, null);
                                break;
                            }

                            await Task.Delay(150);
                        }
                    }
                });
            }
            catch
            {
                // Rethrows with the original stack, so any failure reaches the caller unchanged.
                throw;
            }
        }

        private void OnMessage(Message message)
        {
            Message?.Invoke(this, new MessageEventArgs(message));
        }

        private void OnDsHelperResponse(object sender, DsHelperResponseEventArgs args)
        {
            // Only responses with this identity are handled; all other response types are ignored.
            var content = args.Response.Ident.Id;
            switch (content)
            {
                case "Response:Ds\\PollData":
                {
                    var response = (DsPollDataResponseContent) args.Response;

                    Dictionary<int, Dictionary<ArchiveTableType, PollDataTableStatistic>> statistic = null;
                    // Archive statistics are read only while the client is opened; otherwise
                    // statistic stays null and is passed to GetLastArchiveTime as null.
                    if (VspClient?.IsOpened == true)
                        using (var uow = VspClient.CreateUnitOfWork(true))
                        {
                            var equips = uow
                                .GetObjectsByKeys<DbEquip>(
                                    response.Equips.Select(r => r.Id).ToArray(), false, false);

                            statistic = GetStatistic(uow, equips);
                        }

                    foreach (var responseEquip in response.Equips)
                    {
                        // A response for an equipment that is no longer queued is ignored, because
                        // that equipment was either already reported or never queued.
                        var scheme = QueuedEquips.FirstOrDefault(r => r.Key.Id == responseEquip.Id);
                        if (scheme == null)
                            continue;

                        var message = new Message
                        {
                            Data = new JObject
                            {
                                ["action"] = "pollPointList"
                            }
                        };

                        // Ok reports each point with its last archive time, and codes above Ok
                        // report the error text. Codes below Ok leave the group queued, so a later
                        // response or the Stopped handler reports it.
                        if (responseEquip.Error == ErrorEnum.Ok)
                        {
                            message.Data["state"] = "success";
                            message.Data["text"] = "Выполнено";
                            message.Data["points"] = new JArray(scheme.Select(r => new JObject
                            {
                                ["id"] = r.Id,
                                ["lastArchiveTime"] = GetLastArchiveTime(
                                    statistic, r.NodeEquipId?.EquipId.Id)
                            }));
                            OnMessage(message);
                            QueuedEquips.Remove(scheme);
                        }
                        else if (responseEquip.Error > ErrorEnum.Ok)
                        {
                            message.Data["state"] = "error";
                            message.Data["text"] = ServiceHelper.GetErrorText(responseEquip.Error);
                            message.Data["pointIds"] = new JArray(scheme.Select(r => r.Id));
                            OnMessage(message);
                            QueuedEquips.Remove(scheme);
                        }
                    }

                    break;
                }
            }
        }

        private void OnDsHelperStopped(object sender, DsHelperStoppedEventArgs args)
        {
            // Runs only when the stopped task ended with a code above Ok. Only queued groups whose
            // equipment belongs to that task are reported, in one stopped message, and then
            // removed.
            if (args.Task.Result > ErrorEnum.Ok)
            {
                var skippedEquips = QueuedEquips
                    .Where(r => args.Task.Equips.Contains(r.Key)).ToList();
                var skipped = skippedEquips.SelectMany(r => r);
                OnMessage(new Message
                {
                    Data = new JObject
                    {
                        ["action"] = "pollPointList",
                        ["state"] = "stopped",
                        ["text"] = !args.Message.IsNullOrWhiteSpace()
                            ? args.Message
                            : ServiceHelper.GetErrorText(args.Task.Result),
                        ["pointIds"] = new JArray(skipped.Select(r => r.Id))
                    }
                });
                skippedEquips.ForEach(r => QueuedEquips.Remove(r));
            }
        }
    }
}
