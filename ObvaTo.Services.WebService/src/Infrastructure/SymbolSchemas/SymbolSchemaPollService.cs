/*
 * Polls equipment parameters through a TsHelper bound to the service's VspClient, reports each
 * reading as a JSON message on the Message event, and writes single parameter values. Both polling
 * overloads load each parameter's equipment from a unit of work, build one read task per equipment
 * with CreateTask, start the tasks, and watch the token source for cancellation. One overload runs
 * a single pass; the other restarts each finished task after a pause until it is cancelled.
 * OnResponse turns every response into a message carrying the value, measurement unit, state and a
 * style name. WriteAsync runs one task built by CreateWriteTask and turns an error response into a
 * ResponseException.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DevExpress.Xpo;
using ObvaTo.Api.EventArguments;
using ObvaTo.Api.Services.Models;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;
using ObvaTo.Services.Clients;
using ObvaTo.Services.WebService.Infrastructure.Base;
using ObvaTo.Services.WebService.Models.SymbolSchemas;

namespace ObvaTo.Services.WebService.Infrastructure.SymbolSchemas
{
    internal class SymbolSchemaPollService : BaseService
    {
        /// <summary>
        /// Receives every message built by OnResponse and the "stopped" notices raised by both
        /// polling overloads.
        /// </summary>
        public event EventHandler<MessageEventArgs> Message;

        /// <summary>
        /// Holds scheduling state for one piece of equipment in the repeating poll. The equipment
        /// and its parameters are kept so the task can be rebuilt each time it finishes.
        /// </summary>
        private class TaskWrapper
        {
            public TsHelperTask Task
            {
                get; set;
            }

            public DbEquip Equip
            {
                get; set;
            }

            public Parameter[] Parameters
            {
                get; set;
            }

            /// <summary>
            /// Null while a task is running or queued. When set, it holds the tick count at which
            /// the last task stopped, and the loop measures the pause from this value.
            /// </summary>
            public uint? LastTick
            {
                get; set;
            }
        }

        /// <summary>
        /// Value of "action" in every message this class raises, so receivers can tell these
        /// messages apart from others.
        /// </summary>
        const string PollSymbolSchemaMessage = "pollSymbolSchema";

        public SymbolSchemaPollService(VspClient client, StatusInfo statusInfo) : base(client, statusInfo)
        {
        }

        /// <summary>
        /// Repeating poll. `pause` is in seconds and is the wait between the end of one task for a
        /// device and the start of the next. It returns only after cancellation, when the client is
        /// closed, when there is nothing to poll, or when an exception is caught.
        /// </summary>
        internal async Task<Result> PollAsync(IEnumerable<Parameter> parameters, int pause, CancellationTokenSource source)
        {
            TsHelper tsHelper = new TsHelper
            {
                Client = VspClient
            };

            tsHelper.Response += OnResponse;
            List<TaskWrapper> wrappers = new List<TaskWrapper>();
            tsHelper.Stopped += (object sender, TsHelperStoppedEventArgs args) =>
            {
                // Only tasks whose stop event reports exactly one group connection are
                // rescheduled. The equipment is matched by the first entry in the task's equipment
                // list.
                if (args.Task.GroupConnections.Count == 1)
                {
                    lock (wrappers)
                    {
                        var wrapper = wrappers.FirstOrDefault(r => r.Equip.Id == args.Task.Equips[0].Id);
                        if (wrapper != null)
                        {
                            // Stamping the stop time and clearing Task marks the wrapper as
                            // waiting. The loop restarts it once the pause has passed.
                            wrapper.LastTick = VspCommonHelper.GetTickCount();
                            wrapper.Task = null;
                        }
                    }
                }
            };

            Result result = new Result
            {
                Type = Api.Enums.ResultType.Success,
                Text = "Опрос приборов:"
            };

            // The four-argument TimeSpan constructor is days, hours, minutes, seconds, so pause =
            // 5 gives 5000 ms. A negative pause is clamped to 0, which means a stopped task is
            // restarted on the next check.
            TimeSpan period = new TimeSpan(0, 0, 0,pause<0? 0 : pause);

            try
            {
                // Any exception thrown inside this delegate surfaces at the await and is caught
                // below. It is then reported through result.Error rather than thrown to the
                // caller.
                await Task.Run(async () =>
                {
                    if (!VspClient.IsOpened)
                    {
                        result.Type = Api.Enums.ResultType.Error;
                        result.Error = "Ошибка vspClient: closed.";
                        return;
                    }

                    // The unit of work stays open for the whole loop, because the equipment
                    // objects stored in the wrappers come from it and are passed to CreateTask
                    // again on every restart.
                    using (var session = VspClient.CreateUnitOfWork(true))
                    {
                        List<TsHelperTask> tasks = new List<TsHelperTask>();

                        if (parameters.Any())
                        {
                            // Parameters with ParamId <= 0 are dropped, and parameters whose
                            // equipment id does not load are dropped too. For example, {EquipId 7,
                            // ParamId 3}, {7, 0} and {unknown id, 4} yield one group for equipment
                            // 7 with a single parameter.
                            var groups = from r in parameters
                                         where r.ParamId > 0
                                         group r by session.GetObjectByKey<DbEquip>(r.EquipId) into gr
                                         where gr.Key != null
                                         select gr;

                            foreach (var group in groups)
                            {
                                var task = CreateTask(group.Key, group.ToArray());
                                tasks.Add(task);

                                // Wrappers belong to this call only, so repeated PollAsync calls
                                // on the same instance do not see older entries.
                                wrappers.Add(new TaskWrapper
                                {
                                    Task = task,
                                    Equip = group.Key,
                                    Parameters = group.ToArray()
                                });
                            }
                        }

                        if (tasks.Any())
                        {
                            // All devices start together. After this, each device is rescheduled
                            // on its own by its Stopped event.
                            tsHelper.Start(tasks);

                            // Cancellation is the only normal way out of this loop.
                            while (true)
                            {
                                if (source.IsCancellationRequested)
                                {
                                    // Stops all running tasks with the user-abort description,
                                    // marks the result as an error and tells listeners the poll
                                    // has stopped.
                                    tsHelper.Stop(true, ErrorEnum.OperationAbortedByUser.GetDescription());
                                    result.Type = Api.Enums.ResultType.Error;
                                    result.Error = "Операция остановлена пользователем.";
                                    OnMessage(new Api.Services.Models.Message
                                    {
                                        Data = new JObject
                                        {
                                            ["action"] = PollSymbolSchemaMessage,
                                            ["state"] = "stopped"
                                        }
                                    });
                                    break;
                                }
                                else
                                {
                                    List<TsHelperTask> tasks2 = new List<TsHelperTask>();

                                    // With a 5 s pause, a task that stopped at tick 10000 is due
                                    // at tick 15000 or later. Checks happen about once a second,
                                    // so the restart can come up to roughly a second after that.
                                    foreach (var wrapper in wrappers.Where(r => r.LastTick.HasValue && VspCommonHelper.GetTickCountDiff(r.LastTick.Value) >= period.TotalMilliseconds))
                                    {
                                        // Clearing LastTick keeps the wrapper from being picked
                                        // again before its new task stops.
                                        wrapper.LastTick = null;
                                        wrapper.Task = CreateTask(wrapper.Equip, wrapper.Parameters);
                                        tasks2.Add(wrapper.Task);
                                    }

                                    if (tasks2.Any())
                                        tsHelper.Start(tasks2);

                                    // One-second check interval. It sets how quickly cancellation
                                    // is noticed and how late a restart can be.
                                    await Task.Delay(1000);
                                }
                            }
                        }
                        else
                        {
                            // Reached when every parameter was filtered out or none was given.
                            result.Type = Api.Enums.ResultType.Error;
                            result.Error = "Нет параметров для опроса.";
                        }
                    }
                });
            }
            catch (Exception e)
            {
                // Only the exception message is kept, and it is returned in the result.
                result.Type = Api.Enums.ResultType.Error;
                result.Error = e.Message;
            }

            return result;
        }

        /// <summary>
        /// Single pass. It polls every selected device once and waits until the helper stops
        /// running. This overload has no IsOpened check and no try/catch, so exceptions reach the
        /// caller.
        /// </summary>
        internal async Task<Result> PollAsync(IEnumerable<Parameter> parameters, CancellationTokenSource source)
        {
            TsHelper tsHelper = new TsHelper
            {
                Client = VspClient
            };

            tsHelper.Response += OnResponse;
            // The "stopped" notice is sent from a Stopped event only when the helper no longer
            // reports running, so one notice follows the end of the whole pass.
            tsHelper.Stopped += (object sender, TsHelperStoppedEventArgs args) =>
            {
                if (!tsHelper.IsRunning)
                {
                    OnMessage(new Api.Services.Models.Message
                    {
                        Data = new JObject
                        {
                            ["action"] = PollSymbolSchemaMessage,
                            ["state"] = "stopped"
                        }
                    });
                }
            };

            Result result = new Result
            {
                Type = Api.Enums.ResultType.Success,
                Text = "Опрос приборов:"
            };

            await Task.Run(async () =>
            {
                using (var session = VspClient.CreateUnitOfWork(true))
                {
                    List<TsHelperTask> tasks = new List<TsHelperTask>();

                    if (parameters.Any())
                    {
                        // Uses the same filtering and per-equipment grouping as the repeating
                        // overload, but builds no wrappers because nothing is restarted.
                        tasks.AddRange((from r in parameters
                                        where r.ParamId > 0
                                        group r by session.GetObjectByKey<DbEquip>(r.EquipId) into gr
                                        where gr.Key != null
                                        select gr).Select(r => CreateTask(r.Key, r.ToArray())));
                    }

                    if (tasks.Any())
                    {
                        tsHelper.Start(tasks);

                        while (tsHelper.IsRunning)
                        {
                            // Stop is called again on every 150 ms check until the helper reports
                            // that it is no longer running.
                            if (source.IsCancellationRequested)
                                tsHelper.Stop(true, ErrorEnum.OperationAbortedByUser.GetDescription());

                            await Task.Delay(150);
                        }
                    }
                    else
                    {
                        result.Type = Api.Enums.ResultType.Error;
                        result.Error = "Нет параметров для опроса.";
                    }
                }
            });

            // The result stays Success even when devices returned errors. Per-parameter errors
            // reach listeners only as messages.
            return result;
        }

        /// <summary>
        /// Builds one read task for a single piece of equipment, with one request per parameter.
        /// The task's group connection and system node are taken from the equipment record.
        /// </summary>
        private TsHelperTask CreateTask(DbEquip equip, Parameter[] parameters)
        {
            var task = new TsHelperTask
            {
                ParamEvents = ResponseEventTypeEnum.DisablingParams,
                SystemNodeId = equip.GroupConnectionId.SystemNodeId.Id
            };

            task.UpsertGroupConnection(equip.GroupConnectionId);
            task.UpsertEquip(EquipDef.FromDb(equip, false), null);

            // Modbus requests use the channel number as both read and write code. SPE542 requests
            // carry only the channel number. Any other type sends just the parameter and equipment
            // ids.
            if (equip.EquipTypeId.Code == (int)EquipTypeCodeEnum.Modbus)
                task.Requests.AddRange(parameters.Select(r => new RequestDef
                {
                    ParamId = r.ParamId,
                    EquipId = equip.Id,
                    WriteCode = r.ChannelNumber,
                    ReadCode = r.ChannelNumber,
                    ChannelNumber = r.ChannelNumber
                }));
            else if (equip.EquipTypeId.Code == (int)EquipTypeCodeEnum.SPE542)
                task.Requests.AddRange(parameters.Select(r => new RequestDef
                {
                    ParamId = r.ParamId,
                    EquipId = equip.Id,
                    ChannelNumber = r.ChannelNumber
                }));
            else
                task.Requests.AddRange(parameters.Select(r => new RequestDef
                {
                    ParamId = r.ParamId,
                    EquipId = equip.Id
                }));

            return task;
        }

        /// <summary>
        /// Returns null when equip is null; WriteAsync calls it only with equipment that has
        /// loaded. The value is placed in both Value and ValueWrite.
        /// </summary>
        private TsHelperTask CreateWriteTask(DbEquip equip, Parameter parameter)
        {
            TsHelperTask task = null;

            if (equip != null)
            {
                task = new TsHelperTask
                {
                    ParamEvents = ResponseEventTypeEnum.EnablingParams,
                    SystemNodeId = equip.GroupConnectionId.SystemNodeId.Id,
                    Type = TsHelperTaskTypeEnum.Write
                };

                task.UpsertGroupConnection(equip.GroupConnectionId);
                task.UpsertEquip(EquipDef.FromDb(equip, false), null);

                // The channel number comes from the equipment type parameter record loaded by
                // ParamId, not from the incoming parameter. It is read only for SPE542 and Modbus
                // equipment.
                var parameterInfo = equip.Session.GetObjectByKey<DbEquipTypeParam>(parameter.ParamId);
                // EquipId comes from the parameter, whereas the task's equipment entry comes from
                // equip.
                var requestDef = new RequestDef
                {
                    ParamId = parameter.ParamId,
                    EquipId = parameter.EquipId,
                    Value = parameter.Value,
                    ValueWrite = parameter.Value
                };

                if (equip.EquipTypeId.Code == (int)EquipTypeCodeEnum.SPE542)
                {
                    requestDef.ChannelNumber = parameterInfo.ChannelNumber;
                }
                else if (equip.EquipTypeId.Code == (int)EquipTypeCodeEnum.Modbus)
                {
                    requestDef.ChannelNumber = parameterInfo.ChannelNumber;
                    requestDef.ReadCode = parameterInfo.ChannelNumber;
                    requestDef.WriteCode = parameterInfo.ChannelNumber;
                }

                task.Requests.Add(requestDef);
            }

            return task;
        }

        private void OnMessage(Api.Services.Models.Message message)
        {
            Message?.Invoke(this, new MessageEventArgs(message));
        }

        /// <summary>
        /// Converts each response in a TsResponseContent into one message; any other content type
        /// is ignored. Both polling overloads and their restarted tasks feed this handler.
        /// </summary>
        private void OnResponse(object sender, TsHelperResponseEventArgs args)
        {
            if (args.ResponseContent is TsResponseContent content)
            {
                foreach (var response in content.Responses)
                {
                    // Value and mu start as null, so an error response still sends both keys,
                    // empty.
                    var message = new Api.Services.Models.Message
                    {
                        Data = new JObject
                        {
                            ["action"] = PollSymbolSchemaMessage,
                            ["equipId"] = response.EquipId,
                            ["paramId"] = response.ParamId,
                            ["value"] = null,
                            ["mu"] = null
                        }
                    };

                    if (response.Result == ObvaTo.Data.ErrorEnum.Ok)
                    {
                        var data = ResponseData.Parse(response);

                        // Only the first parsed value is sent as the reading.
                        message.Data["value"] = data.Values[0];

                        // A unit is added only when a second value exists, is not blank and
                        // matches a known unit. Its type is sent as an integer.
                        if (data.Values.Length > 1 && !data.Values[1].IsNullOrWhiteSpace())
                        {
                            var mu = MeasureUnitHelper.FindMeasureUnit(data.Values[1]);

                            if (mu != null)
                            {
                                message.Data["mu"] = (int)mu.Type;
                            }
                        }

                        message.Data["state"] = "success";
                        // Interpolating the enum gives its name, so this produces "StyleNormal".
                        message.Data["style"] = $"Style{ObvaTo.Data.SymbolSchema.SchemaItemStatus.Normal}";
                    }
                    else
                    {
                        message.Data["state"] = "error";
                        message.Data["error"] = ServiceHelper.GetErrorText(response.Result);
                        message.Data["style"] = $"Style{ObvaTo.Data.SymbolSchema.SchemaItemStatus.Error}";

                        // These four connection-level results override the error style. For
                        // example, DeviceNotAnswer gives state "error" with style
                        // "StyleUnknownState" instead of "StyleError".
                        if (response.Result == ErrorEnum.ConnectionNotEstablished || response.Result == ErrorEnum.ConnectionInterrupted || response.Result == ErrorEnum.GroupBusy || response.Result == ErrorEnum.DeviceNotAnswer)
                        {
                            message.Data["style"] = $"Style{ObvaTo.Data.SymbolSchema.SchemaItemStatus.UnknownState}";
                        }
                    }

                    OnMessage(message);
                }
            }
        }

        /// <summary>
        /// Writes one parameter value and waits for the helper to stop. It returns normally on
        /// success and on cancellation, and throws ResponseException when an error text was
        /// recorded.
        /// </summary>
        internal async Task WriteAsync(Parameter parameter,CancellationTokenSource source)
        {
            string errorMessage = null;

            var tsHelper = new TsHelper
            {
                Client = VspClient
            };

            // If several responses fail, the text from the last one is kept.
            tsHelper.Response += delegate (object sender, TsHelperResponseEventArgs args) {
                if (args.ResponseContent is TsResponseContent content)
                {
                    foreach (var response in content.Responses)
                    {
                        if (response.Result != ErrorEnum.Ok)
                        {
                            errorMessage = ServiceHelper.GetErrorText(response.Result);
                        }
                    }
                }
            };

            await Task.Run(async () =>
            {
                using (var session = VspClient.CreateUnitOfWork(true))
                {
                    var equip = session.GetObjectByKey<DbEquip>(parameter.EquipId);

                    if (equip != null)
                    {
                        var tasks = new List<TsHelperTask> { CreateWriteTask(equip,parameter) };

                        tsHelper.Start(tasks);

                        while (tsHelper.IsRunning)
                        {
                            if (source.IsCancellationRequested)
                            {
                                tsHelper.Stop(true, ErrorEnum.OperationAbortedByUser.GetDescription());

                                // Cancelling returns without recording an error, so the method
                                // completes quietly unless an error response arrived earlier.
                                return;
                            }

                            await Task.Delay(150);
                        }

                    }
                    else
                    {
                        // An unknown equipment id is reported through the same exception path as a
                        // failed write.
                        errorMessage = $"Отсутствует прибор id = {parameter.EquipId}. Запись не завершена.";
                    }
                }
            });

            if(errorMessage != null)
            {
                // Status 550 is attached to every write failure this method reports, both failed
                // responses and missing equipment.
                throw new ResponseException(errorMessage) { Status = 550 };
            }
        }
    }
}
