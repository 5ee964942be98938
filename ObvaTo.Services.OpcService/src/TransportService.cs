/*
 * Queues read and write tasks for equipment parameters on one system node, sends them to that
 * node's transport service and completes them from the answers that come back. AcceptTask puts a
 * task into the session of the equipment's group connection. A worker thread loops over the
 * sessions, and ProcessSession moves each session's current task one step per pass: settings
 * request, settings answer, parameter request, parameter answer. Answers arrive in
 * Client_ReceivedResponse, which matches them by request id, completes or advances the task, and
 * signals the worker to run again. The sessions dictionary has its own lock and each session has
 * its Locker; code that holds both takes the dictionary lock first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;

namespace ObvaTo.Services.OpcService
{
    /// <summary>
    /// Device tasks of OPC variables for the transport service of one system node. The tasks wait in the
    /// polling sessions (TsOpcSession, one per group connection); each session hands its current task to the
    /// transport service, which accepts it with a request id and sends the device's answers back through its
    /// callback. A task first reads the device settings its type asks for, then reads or writes the parameter.
    /// </summary>
    internal class TransportService
    {
        /// <summary>
        /// Sessions are keyed by group connection id. A session stays while it has equipment, and
        /// the worker drops it once its equipment list is empty.
        /// </summary>
        private readonly LockObject<Dictionary<int, TsOpcSession>> sessions;
        private readonly VspThread worker;
        /// <summary>
        /// Connection to the transport service. It is opened on the first send and dropped after a
        /// failed send, so the next send opens a new one; Stop disposes it.
        /// </summary>
        private VspServiceClientCallback client;

        internal SystemNodeDef SystemNode { get; private set; }

        /// <summary>
        /// Holds the timeouts used here: TimeOutSettingsResponse and TimeOutParamResponse for
        /// answers, and TimeOutCreateRequest for opening the client.
        /// </summary>
        internal TransportServiceSettings Settings { get; private set; }

        internal TransportService(SystemNodeDef systemNode)
        {
            SystemNode = systemNode;
            Settings = new TransportServiceSettings();
            sessions = new LockObject<Dictionary<int, TsOpcSession>>(nameof(TransportService) + "." + nameof(sessions), new Dictionary<int, TsOpcSession>());
            worker = new VspThread();
            worker.ThreadName = "WorkerTransport" + systemNode.Id;
            worker.Work += Worker_Work;
        }

        internal void Start()
        {
            worker.Run();
        }

        internal void Stop()
        {
            // The worker is cancelled before the sessions are emptied, so it no longer picks up
            // tasks that are being completed here.
            worker.Cancel(1000, true);
            using (var ticket = sessions.Write())
            {
                // Each queued task ends with TransportNotConnected under its session's write lock,
                // so no queued task is left unfinished when the service stops.
                foreach (var session in ticket.Object.Values)
                    using (LockTicket.Create(session.Locker, LockTypeEnum.Write))
                        session.Complete(ErrorEnum.TransportNotConnected);
                ticket.Object.Clear();
            }
            // With the client set to null, the first send after a later Start opens a new one.
            client?.Dispose();
            client = null;
        }

        /// <summary>
        /// The unfinished task of the equipment for the same set parameter, value and kind, if there is one.
        /// </summary>
        internal TsOpcEquipTask FindEquipTask(int equipId, TransportTask search)
        {
            // Holds the dictionary's read lock and then each session's read lock in turn. The
            // first session with a match wins, and within it the last matching task of the
            // equipment. Value is compared with the search's WriteValue, so a task matches only
            // when both values are equal.
            using (var ticket = sessions.Read())
                foreach (var session in ticket.Object.Values)
                    using (LockTicket.Create(session.Locker, LockTypeEnum.Read))
                    {
                        var task = session.Equips.Where(it => it.EquipDef.Id == equipId).SelectMany(it => it.Tasks)
                            .LastOrDefault(it => it.State != TaskStateEnum.Complete && it.SetParamId == search.SetParamId && it.Type == search.Type && it.Value == search.WriteValue);
                        if (task != null)
                            return task;
                    }
            return null;
        }

        /// <summary>
        /// Queues the task in the session of the equipment's group connection and returns it to its first
        /// subscriber; a later subscriber of the same unfinished task is added to it and gets null. Equipment or a
        /// group connection this node does not know gives a task completed with that error.
        /// </summary>
        internal TsOpcEquipTask AcceptTask(int equipId, TransportTask search, ITsOpcEquipTaskSubscription subscription)
        {
            // A matching unfinished task is shared. The subscription joins it once, under a lock
            // on the subscription list, and null tells the caller that the task already belongs to
            // its first subscriber.
            var task = FindEquipTask(equipId, search);
            if (task != null)
            {
                lock (task.Subscriptions)
                    if (!task.Subscriptions.Contains(subscription))
                        task.Subscriptions.Add(subscription);
                return null;
            }

            // Unknown equipment gives Err3, and known equipment whose group connection is unknown
            // gives Err5. Such a task has no equipment, is never queued and is returned already
            // complete.
            var equipDef = Program.ServiceCore.GetEquip(equipId);
            var group = equipDef == null ? null : Program.ServiceCore.GetGroupConnection(equipDef.GroupConnectionId);
            if (equipDef == null || group == null)
            {
                task = new TsOpcEquipTask(null, search);
                task.Subscriptions.Add(subscription);
                task.Complete(equipDef == null ? ErrorEnum.Err3 : ErrorEnum.Err5);
                return task;
            }

            using (var ticket = sessions.Write())
            {
                // A session is created on first need under the dictionary's write lock. Its SIP
                // account is read from the database only when the group names one, and a missing
                // row leaves it null.
                if (!ticket.Object.TryGetValue(group.Id, out var session))
                {
                    SipAccountDef sipAccount = null;
                    if (group.SipAccountId.HasValue)
                        using (var database = CreateDatabase())
                        using (var dbSession = database.CreateSession())
                        {
                            var dbSipAccount = dbSession.GetObjectByKey<DbSipAccount>(group.SipAccountId.Value);
                            sipAccount = dbSipAccount == null ? null : SipAccountDef.FromDb(dbSipAccount);
                        }
                    ticket.Object.Add(group.Id, session = new TsOpcSession(group, sipAccount, null));
                }
                using (LockTicket.Create(session.Locker, LockTypeEnum.Write))
                {
                    // There is one equipment entry per equipment id in a session, built with the
                    // equipment type's maker. When that maker is null, no settings are read before
                    // the parameter.
                    var equip = session.Equips.FirstOrDefault(it => it.EquipDef.Id == equipId);
                    if (equip == null)
                        session.Equips.Add(equip = new TsOpcEquip(session, equipDef, EquipTypeHelper.FindEquipTypeMaker(equipDef.EquipTypeCode)));
                    task = new TsOpcEquipTask(equip, search);
                    task.Subscriptions.Add(subscription);
                    task.Prepare();
                    equip.Tasks.Add(task);
                }
            }
            return task;
        }

        /// <summary>
        /// Each pass drops sessions left without equipment and copies the rest. The copies are
        /// processed outside the dictionary lock, so AcceptTask and incoming answers are not held
        /// up during a send. Between passes the loop waits on ProcessEventTransport with a limit of
        /// 200. The answer handler sets that event; it is reset after it fires so the next wait
        /// blocks again.
        /// </summary>
        private void Worker_Work(object sender, VspThreadWorkEventArgs e)
        {
            while (!e.Cancel)
            {
                try
                {
                    TsOpcSession[] list;
                    using (var ticket = sessions.Write(e.CancellationToken))
                    {
                        foreach (var item in ticket.Object.Where(it => it.Value.Equips.Count == 0).ToArray())
                            ticket.Object.Remove(item.Key);
                        list = ticket.Object.Values.ToArray();
                    }
                    foreach (var session in list)
                        ProcessSession(session, e.CancellationToken);
                }
                catch (Exception ex)
                {
                    // Cancellation is rethrown to end the thread. Any other error is logged, and
                    // the loop continues with the next pass.
                    if (VspCommonHelper.IsCancelException(ex, e))
                        throw;
                    Program.Log?.Write(VspLogMessageType.Error, "OPC: ошибка обмена с транспортной службой", ex, true);
                }
                if (!e.Cancel && Program.ServiceCore.ProcessEventTransport.Wait(200, e.CancellationToken))
                    Program.ServiceCore.ProcessEventTransport.Reset();
            }
        }

        /// <summary>
        /// One step of the session's current task (writes first, then in the order they came): its next request to
        /// the transport service, or the end of a task whose answer did not come in time.
        /// </summary>
        private void ProcessSession(TsOpcSession session, CancellationToken cancellationToken)
        {
            // Completed tasks are removed first, then equipment with no tasks left, so a session
            // emptied here is dropped by the worker on its next pass.
            using (LockTicket.Create(session.Locker, LockTypeEnum.Write, cancellationToken))
            {
                foreach (var equip in session.Equips)
                    equip.Tasks.RemoveAll(it => it.State == TaskStateEnum.Complete);
                session.Equips.RemoveAll(it => it.Tasks.Count == 0);

                var task = session.CurrentEquipTask;
                // A current task that is not yet complete keeps its place, so a session runs one
                // task at a time. Otherwise the task with the highest Priority is picked.
                // OrderByDescending is stable, so tasks with equal priority keep the order of
                // equipment in the session and of tasks within each equipment.
                if (task == null || task.State == TaskStateEnum.Complete)
                    task = session.CurrentEquipTask = session.Equips.SelectMany(it => it.Tasks).OrderByDescending(it => it.Priority).FirstOrDefault();
                if (task == null)
                    return;

                // A new task starts here. The equipment type decides which settings must be read
                // first for a poll; with no maker or no settings requests, the task goes straight
                // to the parameter request.
                if (task.State == TaskStateEnum.New)
                {
                    task.Run();
                    var maker = task.Equip.EquipTypeInfoMaker;
                    task.EquipSettingProcessInfo = maker?.EquipTypeInfo.GetEquipSettingProcessInfo(EquipSettingProcessReasonEnum.Poll, task.Equip.EquipDef.Id, task.Equip.EquipDef.Settings);
                    task.Stage = task.EquipSettingProcessInfo != null && task.EquipSettingProcessInfo.Requests.Count > 0 ? TsOpcEquipTaskStageEnum.SettingsRequest : TsOpcEquipTaskStageEnum.ParamRequest;
                }

                // A task with a request id is waiting for its answer and gets no new request. The
                // wait is measured from the session's LastTransaction, which the answer handler
                // refreshes on each matched answer. For example, with TimeOutParamResponse 30 and
                // the last answer 31 seconds ago, the task ends with
                // Err853_TransportServiceTimeOut.
                if (task.RequestId.HasValue)
                {
                    var timeout = task.Stage == TsOpcEquipTaskStageEnum.SettingsResponse ? Settings.TimeOutSettingsResponse : Settings.TimeOutParamResponse;
                    if ((DateTime.Now - session.LastTransaction).TotalSeconds >= timeout)
                        task.Complete(ErrorEnum.Err853_TransportServiceTimeOut);
                    return;
                }

                // Both builders complete the task themselves and return null when a parameter is
                // missing from the database, so nothing is sent.
                var request = task.Stage == TsOpcEquipTaskStageEnum.SettingsRequest ? MakeSettingsRequest(task) : MakeParamRequest(task);
                if (request == null)
                    return;
                VspContentResponse response;
                try
                {
                    response = SendToTransport(request, cancellationToken);
                }
                catch (Exception ex)
                {
                    // Cancellation is passed up to the worker. Any other send failure drops the
                    // client so the next send opens a new connection, and the task then ends with
                    // TransportNotConnected.
                    if (VspCommonHelper.IsCancelException(ex))
                        throw;
                    Program.Log?.Write(VspLogMessageType.Error, "OPC: транспортная служба недоступна", ex, true);
                    client?.Dispose();
                    client = null;
                    response = new VspContentResponse(ErrorEnum.TransportNotConnected);
                }
                if (response.Error != ErrorEnum.Ok)
                {
                    task.Complete(response.Error);
                    return;
                }
                // At this point the transport service has only accepted the request. Its results
                // come later through Client_ReceivedResponse, matched by this id.
                task.RequestId = response.RequestId;
                task.Stage = task.Stage == TsOpcEquipTaskStageEnum.SettingsRequest ? TsOpcEquipTaskStageEnum.SettingsResponse : TsOpcEquipTaskStageEnum.ParamResponse;
            }
        }

        /// <summary>
        /// The settings the equipment type asks for before its parameters (as the data service reads them).
        /// </summary>
        private TsRequestContent MakeSettingsRequest(TsOpcEquipTask task)
        {
            // All settings requests of the task go into one request for the equipment, and only
            // server errors are asked for as events. A missing equipment type parameter ends the
            // task with Err4 and nothing is sent.
            var request = NewRequest(task.Equip);
            request.ParamEvents = ResponseEventTypeEnum.OnlyServerError;
            using (var database = CreateDatabase())
            using (var dbSession = database.CreateSession())
                foreach (var requestDef in task.EquipSettingProcessInfo.Requests)
                {
                    var equipTypeParam = dbSession.GetObjectByKey<DbEquipTypeParam>(requestDef.ParamId);
                    if (equipTypeParam == null)
                    {
                        task.Complete(ErrorEnum.Err4);
                        return null;
                    }
                    request.Params.Upsert(ParamDef.FromDb(equipTypeParam));
                    request.Requests.Add(requestDef);
                }
            // This list collects the answers of every part until the last one. A fresh list each
            // round keeps answers from an earlier round out.
            task.EquipSettingResponses = new List<RequestDef>();
            return request;
        }

        /// <summary>
        /// Read of the set parameter's current value, or write of the task's value (as the data service asks them).
        /// </summary>
        private TsRequestContent MakeParamRequest(TsOpcEquipTask task)
        {
            var request = NewRequest(task.Equip);
            using (var database = CreateDatabase())
            using (var dbSession = database.CreateSession())
            {
                var setParam = dbSession.GetObjectByKey<DbSetParam>(task.SetParamId);
                // The null check covers both a missing set parameter and one with no equipment
                // type parameter; either case ends the task with Err4.
                if (setParam?.EquipTypeParamId == null)
                {
                    task.Complete(ErrorEnum.Err4);
                    return null;
                }
                var paramDef = ParamDef.FromDb(setParam.EquipTypeParamId);
                request.Params.Upsert(paramDef);
                var requestDef = new RequestDef { EquipId = task.Equip.EquipDef.Id, ParamId = paramDef.Id };
                // A write sends the task's value as both Value and ValueWrite and ignores
                // security. A read asks for the current value and wants only status word and value
                // events.
                if (task.Type == TransportTaskTypeEnum.WriteParam)
                {
                    request.CommandType = TransportServiceCommandEnum.Write;
                    requestDef.RequestType = RequestTypeEnum.Write;
                    requestDef.Properties = RequestPropertiesEnum.IgnoreSecurity;
                    requestDef.Value = requestDef.ValueWrite = task.Value;
                }
                else
                {
                    request.CommandType = TransportServiceCommandEnum.EquipData;
                    request.ParamEvents = ResponseEventTypeEnum.OnlyStatusWordAndParamValue;
                    requestDef.RequestType = RequestTypeEnum.Current;
                    requestDef.Properties = RequestPropertiesEnum.ParamValue;
                }
                // Channel number, read code and write code come from the set parameter only when
                // the parameter's channel number needs a channel to be entered. Only the codes
                // that are set are copied.
                if (EquipTypeInfo.IsNeedEnterChannel(paramDef.ChannelNumber))
                {
                    if (setParam.ChannelNumber != null)
                        requestDef.ChannelNumber = setParam.ChannelNumber.Value;
                    if (setParam.ReadCode != null)
                        requestDef.ReadCode = setParam.ReadCode.Value;
                    if (setParam.WriteCode != null)
                        requestDef.WriteCode = setParam.WriteCode.Value;
                }
                request.Requests.Add(requestDef);
            }
            return request;
        }

        /// <summary>
        /// Every request carries the session's group connection, its SIP account when there is one,
        /// and the equipment definition.
        /// </summary>
        private static TsRequestContent NewRequest(TsOpcEquip equip)
        {
            var request = new TsRequestContent();
            request.GroupConnections.Add(equip.Session.GroupConnection);
            if (equip.Session.SipAccount != null)
                request.SipAccounts.Add(equip.Session.SipAccount);
            request.Equips.Add(equip.EquipDef);
            return request;
        }

        /// <summary>
        /// An answer of the transport service goes to the task waiting for the request with its id. Answers with
        /// LinkCanceled_SystemNotWork are parts; the last answer carries the result of each request and, when one
        /// was set, of the whole request (Unknown when none was).
        /// </summary>
        private void Client_ReceivedResponse(object sender, VspServiceClientResponseEventArgs e)
        {
            // Messages without a VspContentResponse are ignored. The first session with an
            // unfinished task for this request id takes the answer, and an id that no task is
            // waiting for is dropped. The session list is copied so the dictionary lock is not
            // held while tasks are updated.
            if (!e.Message.TryGetData<VspContentResponse>(false, out var content) || content == null)
                return;
            TsOpcSession[] list;
            using (var ticket = sessions.Read(e.CancellationToken))
                list = ticket.Object.Values.ToArray();
            foreach (var session in list)
                using (LockTicket.Create(session.Locker, LockTypeEnum.Write, e.CancellationToken))
                {
                    var task = session.Equips.SelectMany(it => it.Tasks).FirstOrDefault(it => it.RequestId == content.RequestId && it.State != TaskStateEnum.Complete);
                    if (task == null)
                        continue;
                    // Each matched answer, partial or last, restarts the response timeout that
                    // ProcessSession checks.
                    session.LastTransaction = DateTime.Now;
                    if (content is TsResponseContentBase response)
                        try
                        {
                            ProcessResponse(task, response);
                        }
                        catch (Exception ex) when (!VspCommonHelper.IsCancelException(ex))
                        {
                            // An answer the equipment type cannot read ends the task.
                            Program.Log?.Write(VspLogMessageType.Error, "OPC: ответ транспортной службы не разобран", ex, true);
                            task.Complete(ErrorEnum.CanNotParseResponse);
                        }
                    else
                        task.Complete(content.Error);
                    // ProcessEventTransport wakes the worker early, so the session's next step
                    // does not wait out the pause; ProcessEventOpc is signalled as well.
                    Program.ServiceCore.ProcessEventTransport.Set();
                    Program.ServiceCore.ProcessEventOpc.Set();
                    return;
                }
        }

        private static void ProcessResponse(TsOpcEquipTask task, TsResponseContentBase response)
        {
            // An answer with LinkCanceled_SystemNotWork is a part with more to come; any other
            // error marks the last part.
            var final = response.Error != ErrorEnum.LinkCanceled_SystemNotWork;
            if (task.Stage == TsOpcEquipTaskStageEnum.SettingsResponse)
            {
                task.EquipSettingResponses.AddRange(response.Responses);
                if (!final)
                    return;
                // The first result that is not Ok among the collected answers becomes the error.
                // Without one, the error of the whole answer is used unless it is Unknown. For
                // example, results Ok and Err4 give Err4 and end the task.
                var error = task.EquipSettingResponses.Select(it => it.Result).FirstOrDefault(it => it != ErrorEnum.Ok);
                if (error == ErrorEnum.Ok && response.Error != ErrorEnum.Unknown)
                    error = response.Error;
                if (error != ErrorEnum.Ok)
                {
                    task.Complete(error);
                    return;
                }
                // The equipment type takes over the settings answers. Its request list then
                // decides whether another settings round is sent or the parameter request follows.
                // Clearing the request id lets ProcessSession send that next request.
                task.Equip.EquipTypeInfoMaker.EquipTypeInfo.ProcessEquipSettingResponses(task.EquipSettingProcessInfo, task.EquipSettingResponses);
                task.RequestId = null;
                task.Stage = task.EquipSettingProcessInfo.Requests.Count > 0 ? TsOpcEquipTaskStageEnum.SettingsRequest : TsOpcEquipTaskStageEnum.ParamRequest;
                return;
            }

            // Only the last answer for this equipment counts. An Ok answer completes the task with
            // the value (for a write, the written value, falling back to the read one), the
            // measure unit when a type was given, and the answer's time or now. A failed answer
            // ends the task even in a partial part. With no answer, the last part gives the whole
            // error, or ResponseExpected when that error is Ok or Unknown; a partial part keeps
            // the task waiting.
            var answer = response.Responses.LastOrDefault(it => it.EquipId == task.Equip.EquipDef.Id);
            if (answer != null && answer.Result == ErrorEnum.Ok)
            {
                var measureUnit = answer.MeasureUnitType.HasValue ? answer.MeasureUnitType.Value.FindMeasureUnit(false) : null;
                task.Complete(task.Type == TransportTaskTypeEnum.WriteParam ? answer.ValueWrite ?? answer.Value : answer.Value, measureUnit, answer.ResponseTime ?? DateTimeOffset.Now);
            }
            else if (answer != null)
                task.Complete(answer.Result);
            else if (final)
                task.Complete(response.Error != ErrorEnum.Ok && response.Error != ErrorEnum.Unknown ? response.Error : ErrorEnum.ResponseExpected);
        }

        /// <summary>
        /// Request to the transport service of the node with callback: it answers with the accepted request's id.
        /// The own node is reached on this machine at the configured port, another node at its internal address.
        /// </summary>
        private VspContentResponse SendToTransport(VspContentRequest request, CancellationToken cancellationToken)
        {
            // The client is rebuilt when it is missing or closed, and the handler is attached to
            // each new client. The own node is reached over loopback at the configured port;
            // another node is reached at its internal address and its own transport port.
            if (client == null || !client.IsOpened)
            {
                client?.Dispose();
                client = new VspServiceClientCallback();
                client.ReceivedResponse += Client_ReceivedResponse;
                var own = SystemNode.Id == VspGlobal.ServerConfiguration.SystemNode.Id;
                var uri = new Uri("http://" + (own ? "127.0.0.1" : SystemNode.InternalAddress) + ":" + (own ? VspGlobal.ServerConfiguration.Network.TransportServicePort : SystemNode.TransportServicePort));
                client.Open(uri, cancellationToken, TimeSpan.FromSeconds(Settings.TimeOutCreateRequest));
            }
            // AllowCallback lets the transport service send its later answers back over this
            // client.
            var message = new VspGrpcRequest
            {
                SenderType = VspMessageEndPointTypeEnum.OpcService,
                SenderSystemNodeId = VspGlobal.ServerConfiguration.SystemNode.Id,
                RecipientType = VspMessageEndPointTypeEnum.TransportService,
                RecipientSystemNodeId = SystemNode.Id,
                AllowCallback = true,
            };
            message.SetData(request);
            // The immediate reply carries the error and the id of the accepted request.
            return client.Request(message, cancellationToken).GetData<VspContentResponse>();
        }

        /// <summary>
        /// Each call builds a new database object, which callers dispose in their using blocks.
        /// SchemaAlreadyExists makes XPO use the schema as it is, without creating it.
        /// </summary>
        private static VspDatabase CreateDatabase()
        {
            return new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource), AutoCreateOption.SchemaAlreadyExists));
        }
    }
}
