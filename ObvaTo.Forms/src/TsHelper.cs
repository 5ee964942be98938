/*
 * Queues request tasks for server nodes and runs them on a background worker that sends
 * transport-service requests through the shared client. Replies come back through the client's
 * receive event, are matched to their task and passed to Analysis. Analysis also builds each
 * task's first request and moves Read and Write tasks from fetching equipment settings to
 * requesting parameters. Each task ends in StopRequest, which cancels its last server request,
 * removes it from the list and raises OnStopRequest. Intermediate results go out through
 * OnAnalysisResponse, and locking the task object keeps the work on one task in order.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;
using ObvaTo.Services;
using ObvaTo.Services.Clients;
using ObvaTo.Data;
using System.Xml.Linq;
using DevExpress.Xpo;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Класс отправки запросов и анализа ответов.
    /// </summary>
    public class TsHelper : Component
    {
        /// <summary>
        /// Поток запросов.
        /// </summary>
        VspThread Thread;

        /// <summary>
        /// Поток запросов обрабатывает задания (изменяется под блокировкой Tasks).
        /// </summary>
        bool IsWorkerActive;

        #region Задания на запрос

        /// <summary>
        /// Задания на запрос.
        /// </summary>
        LockObject<List<TsHelperTask>> Tasks = new LockObject<List<TsHelperTask>>(new List<TsHelperTask>());

        /// <summary>
        /// Идущие запросы.
        /// </summary>
        public bool IsRunning
        {
            // True while any task is still in the list, whether it is waiting or running; tasks
            // leave the list only in StopRequest.
            get { using (var tasks = Tasks.Read()) { return tasks.Object.Count > 0; } }
        }

        #endregion

        /// <summary>
        /// Список шаблонов регистраторов.
        /// </summary>
        public List<DeviceDescription> CommunicationDevices = new List<DeviceDescription>();

        #region Конструкторы

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="container">Контейнер или форма.</param>
        public TsHelper(IContainer container)
            : this()
        {
            // Adding the component to the container means disposing the form disposes this helper,
            // and that runs TsHelper_Disposed.
            container.Add(this);
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        public TsHelper()
        {
            InitializeComponent();

            // These handlers are attached to the shared client singleton rather than to this
            // component, so TsHelper_Disposed has to detach them again; otherwise the client would
            // keep calling into a disposed helper.
            VspClient.Default.ReceiveTransportService += Client_ReceiveTransportService;
            VspClient.Default.Disconnected += Default_Disconnected;
            Disposed += TsHelper_Disposed;

            // The worker thread is created once here; StartRequests replaces it only if the old
            // thread object still reports that it is working when a new run must start.
            Thread = new VspThread();
            Thread.Work += ThreadHandler;
        }

        /// <summary>
        /// Событие освобождения компонента.
        /// </summary>
        void TsHelper_Disposed(object sender, EventArgs e)
        {
            VspClient.Default.ReceiveTransportService -= Client_ReceiveTransportService;
            VspClient.Default.Disconnected -= Default_Disconnected;
            // The handlers are cleared before stopping, so the StopRequest call below removes
            // every remaining task and sends its cancel request without notifying any subscriber.
            onAnalysisResponse = null;
            onStopRequest = null;
            StopRequest(true);
        }

        /// <summary>
        /// Обработчик потока запросов.
        /// </summary>
        void ThreadHandler(object sender, VspThreadWorkEventArgs e)
        {
            // c holds how many tasks are already in Run state, meaning they were sent and are
            // still waiting for their outcome.
            var c = 0;
            var stop = false;
            TsHelperTask task = null;
            while (true)
            {

                task = null;
                // The scan and the reset of IsWorkerActive happen under one write lock.
                // StartRequests tests the flag under the same lock, so it either sees the worker
                // still active and leaves the new tasks to it, or sees the flag cleared and starts
                // the thread. Without this, tasks added just as the worker exits could be left
                // waiting with no worker.
                using (var tasks = Tasks.Write())
                {
                    task = tasks.Object.FirstOrDefault(it => it.State == TaskStateEnum.Wait);
                    c = tasks.Object.Count(it => it.State == TaskStateEnum.Run);
                    // The worker exits when no task is waiting or when cancellation was requested,
                    // even if tasks are still waiting.
                    stop = task == null || e.Cancel;
                    if (stop)
                        IsWorkerActive = false;
                }
                // At 20 or more running tasks the worker sleeps 200 ms and scans again, so at most
                // 20 tasks are in flight. For example, with 25 queued tasks the first 20 are sent,
                // and the other 5 start only after StopRequest removes finished ones from the
                // list.
                if (stop)
                    break;
                else if (c >= 20)
                    VspThread.Sleep(200);
                else
                    lock (task)
                    {
                        // The state becomes Run before Analysis so the next scan skips this task.
                        // The task lock is held throughout, so a reply handled in
                        // Client_ReceiveTransportService waits until Analysis has set
                        // LastRequestId and RequestStage.
                        task.State = TaskStateEnum.Run;
                        Analysis(task);
                    }
            }//while
        }//ThreadHandler

        /// <summary>
        /// Событие получения ответа сервиса передачи транспортных сообщений.
        /// </summary>
        void Client_ReceiveTransportService(object sender, ReceiveServiceResponseEventArgs args)
        {

            TsHelperTask task = null;
            // Only response content carries a request id. A task matches when the sender's node is
            // the task's target node and the id equals the one SendRequest last stored. Replies
            // for tasks that were already stopped and removed find no match and are dropped.
            if (args.Content is VspContentResponse)
                using (var Tasks = this.Tasks.Read())
                    task = Tasks.Object.FirstOrDefault(it => it.SystemNodeId == args.Message.Sender.SystemNodeId &&
                                                                   it.LastRequestId == ((VspContentResponse)args.Content).RequestId);
            // Analysis checks the request id again under the lock, because LastRequestId can
            // change between the lookup above and taking the lock.
            if (task != null) 
                lock (task)
                    Analysis(task, args);
        }//Client_ReceiveTransportService

        /// <summary>
        /// Событие обрыва подключения.
        /// </summary>
        void Default_Disconnected(object sender, EventArgs e)
        {
            // After a disconnect no reply can arrive, so every queued task is failed with a
            // no-connection message.
            StopRequest(false, "Нет соединения с сервером");
        }//Default_Disconnected 

        #endregion

        /// <summary>
        /// Overwrites the task's target node with the given id and queues it as a one-item list.
        /// </summary>
        public void StartRequests(int SystemNodeId, TsHelperTask requestTask)
        {
            requestTask.SystemNodeId = SystemNodeId;
            var tasks = new List<TsHelperTask>();
            tasks.Add(requestTask);
            StartRequests(tasks);
        }

        /// <summary>
        /// Поставка заданий на запрос.
        /// </summary>
        public void StartRequests(List<TsHelperTask> requestTasks)
        {
            // Tasks are added under the write lock together with the worker flag, so either a
            // running worker picks them up on its next pass or the thread is started here.
            var start = false;
            using (var tasks = Tasks.Write())
            {
                foreach (var task in requestTasks)
                    tasks.Object.Add(task);
                if (!IsWorkerActive)
                    IsWorkerActive = start = true;
            }
            if (start)
            {
                // The thread object can still report that it is working after the previous worker
                // cleared IsWorkerActive but before its handler returned. In that case a new
                // thread object is created instead of running the old one again.
                if (Thread.IsWork)
                {
                    Thread = new VspThread();
                    Thread.Work += ThreadHandler;
                }
                Thread.Run();
            }
        }//StartRequests

        /// <summary>
        /// Анализ контента запроса и ответа.
        /// </summary>
        void Analysis(TsHelperTask task, ReceiveServiceResponseEventArgs args = null)
        {

            // A null args means this is the first pass: build and send the task's first request.
            // Otherwise args is a server reply to process.
            if (task == null) return;

            // Replies that are not response content, or that carry an id other than the task's
            // last request id, are treated as stale and ignored.
            if (args != null && (!(args.Content is VspContentResponse) || task.LastRequestId != ((VspContentResponse)args.Content).RequestId)) return;

            if (task.Type == TsHelperTaskTypeEnum.Read || task.Type == TsHelperTaskTypeEnum.Write)
            {
                // Read and Write tasks with no equipment or no requests return here without
                // sending anything and without stopping the task.
                if (task.Equips.Count == 0 || task.Requests.Count == 0) return;
            }

            if (task.Type == TsHelperTaskTypeEnum.SetAssvControl)
            {
                // SetAssvControl needs at least one group connection and a value of exactly "ON"
                // or "OFF"; any other input returns here in the same way.
                if (task.GroupConnections.Count == 0) return;
                else if (task.ValueWrite != "ON" && task.ValueWrite != "OFF") return;
            }

            // Any exception while building a request, sending it or reading a reply is caught
            // below, and the task is then stopped with an internal-procedure error.
            try
            {
                if (args == null)
                {
                    if (task.Type == TsHelperTaskTypeEnum.Read ||
                        task.Type == TsHelperTaskTypeEnum.Write)
                    {
                        // requests stays null unless some equipment's stored settings fail the
                        // action-request check. It then collects the settings-retrieval requests
                        // for all such equipment in one message.
                        TsRequestContent requests = null;
                        using (var unitOfWork = VspClient.Default.CreateUnitOfWork(true))
                        {
                            foreach (var equip in task.Equips)
                            {
                                // The latest stored settings of each equipment are checked, and
                                // only equipment that fails the check is given settings requests.
                                var equipSettingsInfo = EquipSettingsInfo.LoadEquipSettingsLast(unitOfWork, equip.Id);
                                var equipType = EquipTypeHelper.EquipTypes[(EquipTypeCodeEnum) equip.EquipTypeId.Code];

                                if (equipType.CheckEquipSettings(equipSettingsInfo, EquipSettingsCheckReasonEnum.ActionRequest) != EquipSettingsCheckResultEnum.Ok)
                                {
                                    var equipSettingProcess = equipType.GetEquipSettingProcessInfo(EquipSettingProcessReasonEnum.SendData, equip.Id, equipSettingsInfo);
                                    // If equipment fails the settings check but its type produces
                                    // no settings requests, this is reported as a database error
                                    // and the whole task ends.
                                    if (equipSettingProcess.Requests.Count == 0)
                                    {
                                        StopRequest(task, false, "Ошибка обращения к БД");
                                        return;
                                    }

                                    if (requests == null)
                                    {
                                        requests = new TsRequestContent();
                                        requests.ParamEvents = ResponseEventTypeEnum.SpIdUdpateSettings;
                                    }

                                    // Group connections are deduplicated by id because several
                                    // equipment can share one. SIP accounts are added for each
                                    // equipment without that check.
                                    if (requests.GroupConnections.All(it => it.Id != equip.GroupConnectionId.Id))
                                        requests.GroupConnections.Add(GroupConnectionDef.FromDb(equip.GroupConnectionId));

                                    if (equip.GroupConnectionId.SipAccountId != null)
                                        requests.SipAccounts.Add(SipAccountDef.FromDb(equip.GroupConnectionId.SipAccountId));

                                    requests.Equips.Add(EquipDef.FromDb(equip, equipSettingProcess.EquipSettingsInfo));

                                    foreach (var requestSetting in equipSettingProcess.Requests)
                                    {
                                        if (requests.Params.All(it => it.Id != requestSetting.ParamId))
                                            requests.Params.Add(ParamDef.FromDb(unitOfWork.GetObjectByKey<DbEquipTypeParam>(requestSetting.ParamId, true)));
                                        requests.Requests.Add(requestSetting);
                                    }

                                    // The settings process is stored per equipment id so the
                                    // GetSettings reply handling can continue it for the same
                                    // equipment.
                                    task.EquipSettingProcesses[equip.Id] = equipSettingProcess;
                                }
                            }//foreach equip

                            // When any settings were missing, only the settings request is sent
                            // now and the task moves to GetSettings. The parameter requests are
                            // built later from that reply.
                            if (requests != null)
                            {
                                SendRequest(task, requests);
                                task.RequestStage = EquipRequestStageEnum.GetSettings;
                                return;
                            }

                            // All stored settings passed, so the parameter request is built
                            // directly, using the task's own event flags.
                            requests = new TsRequestContent();
                            requests.ParamEvents = task.ParamEvents;
                            foreach (var equip in task.Equips)
                            {
                                if (requests.GroupConnections.All(it => it.Id != equip.GroupConnectionId.Id))
                                    requests.GroupConnections.Add(GroupConnectionDef.FromDb(equip.GroupConnectionId));
                                if (equip.GroupConnectionId.SipAccountId != null)
                                    requests.SipAccounts.Add(SipAccountDef.FromDb(equip.GroupConnectionId.SipAccountId));
                                requests.Equips.Add(EquipDef.FromDb(equip, EquipSettingsInfo.LoadEquipSettingsLast(unitOfWork, equip.Id)));
                            }

                            foreach (var request in task.Requests)
                            {
                                // A parameter missing from the database is skipped together with
                                // its request. The command type is set only inside this branch, so
                                // it stays at its default if no parameter is found.
                                var param = unitOfWork.GetObjectByKey<DbEquipTypeParam>(request.ParamId);
                                if (param != null)
                                {
                                    if (requests.Params.All(it => it.Id != param.Id))
                                        requests.Params.Add(ParamDef.FromDb(param));
                                    if (task.Type == TsHelperTaskTypeEnum.Read) requests.CommandType = TransportServiceCommandEnum.Read;
                                    else if (task.Type == TsHelperTaskTypeEnum.Write) requests.CommandType = TransportServiceCommandEnum.Write;
                                    requests.Requests.Add(request);
                                }
                            }
                        }
                        // The stage is set after SendRequest, so an exception while sending leaves
                        // it unchanged and the catch below stops the task.
                        SendRequest(task, requests);
                        task.RequestStage = EquipRequestStageEnum.GetParams;
                    }
                    else if (task.Type == TsHelperTaskTypeEnum.ReadWithoutDb)
                    {
                        // ReadWithoutDb takes every definition from the task itself, with no
                        // database access, and sends one request for one parameter of one
                        // equipment.
                        var requests = new TsRequestContent();
                        requests.ParamEvents = ResponseEventTypeEnum.SpIdUdpateSettings;
                        requests.GroupConnections.Add(task.Connection);
                        // The SIP account is included only when the connection refers to one,
                        // meaning a non-zero id.
                        if (task.Connection.SipAccountId != 0)
                            requests.SipAccounts.Add(task.SipAccount);
                        requests.Equips.Add(task.Equip);
                        requests.Params.Add(task.Param);
                        var request1 = new RequestDef()
                        {
                            ParamId = task.Param.Id,
                            EquipId = task.Equip.Id
                        };
                        requests.Requests.Add(request1);
                        SendRequest(task, requests);
                        task.RequestStage = EquipRequestStageEnum.GetParams;
                    }
                    else if (task.Type == TsHelperTaskTypeEnum.SetAssvControl)
                    {
                        // Only the first group connection, the first SIP account and the first
                        // redirect endpoint are sent, together with a single AssvControl request
                        // that carries the ON or OFF value.
                        var requests = new TsRequestContent();
                        requests.CommandType = TransportServiceCommandEnum.Write;
                        requests.ParamEvents = ResponseEventTypeEnum.SpIdUdpateSettings;
                        requests.GroupConnections.Add(GroupConnectionDef.FromDb(task.GroupConnections[0]));
                        if (task.SipAccounts.Count > 0)
                            requests.SipAccounts.Add(SipAccountDef.FromDb(task.SipAccounts[0]));
                        if (task.RedirectEndpoints.Count > 0)
                            requests.RedirectEndpoints.Add(RedirectEndpointDef.FromDb(task.RedirectEndpoints[0]));
                        var request1 = new RequestDef()
                        {
                            RequestType = RequestTypeEnum.AssvControl,
                            Value = task.ValueWrite
                        };
                        requests.Requests.Add(request1);
                        SendRequest(task, requests);
                        task.RequestStage = EquipRequestStageEnum.GetParams;
                    }
                    else if (task.Type == TsHelperTaskTypeEnum.GetStatus)
                    {
                        // GetStatus sends only the equipment definitions, each with its latest
                        // stored settings.
                        var requests = new TsRequestContent();
                        requests.CommandType = TransportServiceCommandEnum.GetStatus;
                        requests.ParamEvents = ResponseEventTypeEnum.SpIdUdpateSettings;
                        using (var unitOfWork = VspClient.Default.CreateUnitOfWork(true))
                            foreach(var equip in task.Equips)
                                requests.Equips.Add(EquipDef.FromDb(equip, EquipSettingsInfo.LoadEquipSettingsLast(unitOfWork, equip.Id)));
                        SendRequest(task, requests);
                        task.RequestStage = EquipRequestStageEnum.GetParams;
                    }
                    else if (task.Type == TsHelperTaskTypeEnum.GetSessionList)
                    {
                        var requests = new TsRequestContent();
                        requests.CommandType = TransportServiceCommandEnum.GetSessionList;
                        requests.ParamEvents = ResponseEventTypeEnum.SpIdUdpateSettings;
                        // Of the command types built here, only the session-list request sets
                        // Retry.
                        requests.Retry = 1;
                        SendRequest(task, requests);
                        task.RequestStage = EquipRequestStageEnum.GetParams;
                    }
                    else if (task.Type == TsHelperTaskTypeEnum.ClearTransportData)
                    {
                        // ClearTransportData, and likewise GetDevices below, carry nothing but the
                        // command type and the event flags.
                        var requests = new TsRequestContent();
                        requests.CommandType = TransportServiceCommandEnum.ClearTransportData;
                        requests.ParamEvents = ResponseEventTypeEnum.SpIdUdpateSettings;
                        SendRequest(task, requests);
                        task.RequestStage = EquipRequestStageEnum.GetParams;
                    }
                    else if (task.Type == TsHelperTaskTypeEnum.GetDevices)
                    {
                        var requests = new TsRequestContent();
                        requests.CommandType = TransportServiceCommandEnum.GetDevices;
                        requests.ParamEvents = ResponseEventTypeEnum.SpIdUdpateSettings;
                        SendRequest(task, requests);
                        task.RequestStage = EquipRequestStageEnum.GetParams;
                    }
                    else if (task.Type == TsHelperTaskTypeEnum.DeleteSessions)
                    {
                        var requests = new TsRequestContent();
                        requests.CommandType = TransportServiceCommandEnum.DeleteSessions;
                        requests.ParamEvents = ResponseEventTypeEnum.SpIdUdpateSettings;
                        using (var unitOfWork = VspClient.Default.CreateUnitOfWork(true))
                            foreach (var equip in task.Equips)
                                requests.Equips.Add(EquipDef.FromDb(equip, EquipSettingsInfo.LoadEquipSettingsLast(unitOfWork, equip.Id)));
                        // The connection and the SIP account are added only when the task supplies
                        // them.
                        if (task.Connection != null)
                            requests.GroupConnections.Add(task.Connection);
                        if (task.SipAccount != null && task.Connection.SipAccountId != 0)
                            requests.SipAccounts.Add(task.SipAccount);
                        SendRequest(task, requests);
                        task.RequestStage = EquipRequestStageEnum.GetParams;
                    }
                }
                else
                {
                    // The cast cannot fail because the earlier check already returned for any
                    // other content. A reply that is not transport content ends the task: an Ok
                    // code gives an empty message, a code above Ok gives its error text, and a
                    // code below Ok gives a generic message.
                    var response = (VspContentResponse)args.Content;
                    var responseT = args.Content as TsResponseContent;
                    if (responseT == null)
                    {
                        if (response.Error >= ErrorEnum.Ok)
                            StopRequest(task, false, GetErrorText(response.Error));
                        else
                            StopRequest(task, false, "Ошибка получения данных от сервера");
                        return;
                    }

                    if (responseT.CommandType == TransportServiceCommandEnum.GetStatus)
                    {
                        // Status is reported as successful unless the status text contains the
                        // substring checked here. RequestStatusInfo is used as the stop message.
                        var ok = !responseT.RequestStatus.Contains("обработка");
                        StopRequest(task, ok, responseT.RequestStatusInfo);
                        return;
                    }
                    else if (responseT.CommandType == TransportServiceCommandEnum.GetSessionList)
                    {
                        // An error stops the task. On success the whole reply goes to
                        // OnAnalysisResponse and the task is not stopped here. Exceptions thrown
                        // by the handler are swallowed.
                        if (responseT.Error != ErrorEnum.Ok)
                        {
                            StopRequest(task, false, GetErrorText(responseT.Error));
                        }
                        else
                        {
                            try
                            {
                                onAnalysisResponse(this, new TsHelperResponseEventArgs(task, responseT));
                            }
                            catch { }
                        }
                        return;
                    }
                    else if (responseT.CommandType == TransportServiceCommandEnum.ClearTransportData ||
                             responseT.CommandType == TransportServiceCommandEnum.DeleteSessions)
                    {
                        // These two commands count as successful on any reply; the error code is
                        // not checked.
                        StopRequest(task, true);
                        return;
                    }
                    else if (responseT.CommandType == TransportServiceCommandEnum.GetDevices)
                    {
                        if (responseT.Error != ErrorEnum.Ok)
                        {
                            StopRequest(task, false, GetErrorText(responseT.Error));
                            return;
                        }
                        else
                        {
                            // The public device list is cleared and refilled in place, on the
                            // thread that raised the receive event.
                            CommunicationDevices.Clear();
                            foreach (var device in responseT.ComDevices)
                                CommunicationDevices.Add(device);
                        }
                        StopRequest(task, true);
                        return;
                    }

                    if (responseT.Responses.Count == 0)
                        StopRequest(task, false, "Ошибка получения данных от сервера");

                    if (task.RequestStage == EquipRequestStageEnum.Init)
                    {
                        // A reply while the stage is still Init means no request was recorded as
                        // sent, and this is reported as an internal error.
                        StopRequest(task, false, "Ошибка внутренней процедуры");
                    }
                    else if (task.RequestStage == EquipRequestStageEnum.GetSettings)
                    {
                        // A top-level error or any failed individual reply ends the settings
                        // stage. GetErrorText(responseT) combines both texts.
                        if (responseT.Error != ErrorEnum.Ok || responseT.Responses.Any(c => c.Result != ErrorEnum.Ok))
                        {
                            StopRequest(task, false, "Ошибка получения настроек шаблона состояния: " + GetErrorText(responseT));
                            return;
                        }

                        // Replies are grouped by equipment id. First throws if an id is not in
                        // task.Equips, and the outer catch then stops the task with an internal
                        // error.
                        var equipIds = VspCommonHelper.ToHashSet(responseT.Responses.Select(c => c.EquipId).Distinct());
                        var requests = new TsRequestContent();
                        requests.ParamEvents = ResponseEventTypeEnum.SpIdUdpateSettings;

                        foreach (var equipId in equipIds)
                        {
                            var equip = task.Equips.First(c => c.Id == equipId);
                            var equipType = EquipTypeHelper.EquipTypes[(EquipTypeCodeEnum) equip.EquipTypeId.Code];
                            var equipResponses = responseT.Responses.Where(c => c.EquipId == equipId).ToList();
                            if (equipResponses.Count > 0)
                            {
                                var equipSettingProcess = task.EquipSettingProcesses[equip.Id];
                                // The equipment type uses the replies to update the process. If no
                                // further settings requests remain, the collected settings are
                                // saved and committed; otherwise the next settings requests go
                                // into another round.
                                equipType.ProcessEquipSettingResponses(equipSettingProcess, equipResponses);
                                using (var unitOfWork = VspClient.Default.CreateUnitOfWork(true))
                                {
                                    if (equipSettingProcess.Requests.Count == 0)
                                    {
                                        EquipSettingsInfo.SaveEquipSettings(unitOfWork, equip.Id, equipType, equipSettingProcess.EquipSettingsInfo);
                                        unitOfWork.CommitChanges();
                                    }
                                    else
                                    {
                                        requests.GroupConnections.Add(GroupConnectionDef.FromDb(equip.GroupConnectionId));
                                        if (equip.GroupConnectionId.SipAccountId != null)
                                            requests.SipAccounts.Add(SipAccountDef.FromDb(equip.GroupConnectionId.SipAccountId));
                                        requests.Equips.Add(EquipDef.FromDb(equip, equipSettingProcess.EquipSettingsInfo));

                                        foreach (var requestSetting in equipSettingProcess.Requests)
                                        {
                                            if (requests.Params.All(it => it.Id != requestSetting.ParamId))
                                                requests.Params.Add(ParamDef.FromDb(unitOfWork.GetObjectByKey<DbEquipTypeParam>(requestSetting.ParamId, true)));
                                            requests.Requests.Add(requestSetting);
                                        }
                                    }
                                }
                            }
                        }//foreach equipId

                        // If any equipment still needs settings, another settings round is sent
                        // and the stage stays GetSettings. Otherwise the task's parameter requests
                        // are sent, but only those whose equipment appears in this reply. For
                        // example, with equipment 1 and 2 where only 1 lacked settings, equipIds
                        // is {1}, so the requests for 2 are not included.
                        if (requests.Requests.Count > 0)
                        {
                            SendRequest(task, requests);
                        }
                        else
                        {
                            requests.ParamEvents = task.ParamEvents;
                            using (var unitOfWork = VspClient.Default.CreateUnitOfWork(true))
                            {
                                foreach (var request in task.Requests)
                                {
                                    if (equipIds.Contains(request.EquipId))
                                    {
                                        if (!requests.Equips.Any(it => it.Id == request.EquipId))
                                        {
                                            // The equipment is reloaded by key, and its definition
                                            // is built from the latest settings, which include any
                                            // saved just above.
                                            var equip = unitOfWork.GetObjectByKey<DbEquip>(request.EquipId, true);
                                            requests.GroupConnections.Add(GroupConnectionDef.FromDb(equip.GroupConnectionId));
                                            if (equip.GroupConnectionId.SipAccountId != null)
                                                requests.SipAccounts.Add(SipAccountDef.FromDb(equip.GroupConnectionId.SipAccountId));
                                            requests.Equips.Add(EquipDef.FromDb(equip, EquipSettingsInfo.LoadEquipSettingsLast(equip)));
                                        }

                                        var param = unitOfWork.GetObjectByKey<DbEquipTypeParam>(request.ParamId, true);
                                        if (param != null && !requests.Params.Any(it => it.Id == param.Id))
                                            requests.Params.Add(ParamDef.FromDb(param));
                                        requests.Requests.Add(request);
                                    }
                                }
                            }
                            SendRequest(task, requests);
                            task.RequestStage = EquipRequestStageEnum.GetParams;
                        }
                    }
                    else if (task.RequestStage == EquipRequestStageEnum.GetParams)
                    {
                        // Each individual reply goes to OnAnalysisResponse, and a failing handler
                        // does not stop the loop. With no subscriber the method returns at once,
                        // so the stop handling after the loop does not run.
                        foreach (var response1 in responseT.Responses)
                        {
                            if (onAnalysisResponse == null)
                                return;
                            try
                            {
                                onAnalysisResponse(this, new TsHelperResponseEventArgs(task, response1));
                            }
                            catch { }
                        }
                        // ContinueData means more data follows, and the task stays active only if
                        // its flags include ChangeBaseSettings; otherwise it stops with an empty
                        // message. Ok stops with success unless any individual reply failed, and
                        // any other code stops with the error text.
                        switch (responseT.Error)
                        {
                            case ErrorEnum.ContinueData:
                                if (!task.ParamEvents.HasFlag(ResponseEventTypeEnum.ChangeBaseSettings))
                                    StopRequest(task, false, "");
                                break;
                            case ErrorEnum.Ok:
                                if (responseT.Responses.Any(c => c.Result != ErrorEnum.Ok))
                                    StopRequest(task, false, GetErrorText(responseT));
                                else StopRequest(task, true, "Операция завершена");
                                break;
                            default:
                                StopRequest(task, false, GetErrorText(responseT));
                                break;
                        }
                    }
                    else
                        throw new Exception("Неизвестный этап запроса");
                }//else
            }//try
            catch
            {
                // As with every StopRequest call, this also sends a cancel for the task's last
                // request id if one is set.
                StopRequest(task, false, "Ошибка внутренней процедуры");
            }//catch
        }//Analysis

        /// <summary>
        /// Посылка запроса.
        /// </summary>
        VspContentResponse SendRequest(TsHelperTask task, VspContentRequest contens, bool AllowCallback = true)
        {
            // The message goes from this client's node to the server node stored in the task, with
            // the request content serialized as an XML string.
            var request = new VspMessage();
            request.Sender.Type = VspMessageEndPointTypeEnum.ObvaToClient;
            request.Sender.SystemNodeId = VspClient.Default.SystemNodeId;
            request.Recipient.Type = VspMessageEndPointTypeEnum.Server;
            request.Recipient.SystemNodeId = task.SystemNodeId;
            request.AllowCallback = AllowCallback;
            request.Content = contens.ToXml().ToString();
            // The call waits for the reply message, passes it through HandleError and parses its
            // content back into response content. The cast throws if the reply holds some other
            // content type.
            var response = (VspContentResponse)VspContent.FromXml(XElement.Parse(VspClient.Default.Request(request).HandleError().Content));
            // The stored id changes only when the request is acknowledged with Ok, and this
            // includes cancel requests. Incoming replies are matched against this id.
            if (response.Error == ErrorEnum.Ok)
                task.LastRequestId = response.RequestId;

            return response;
        }

        public void StopRequest(bool goodRequest, string message = null)
        {
            // The worker is cancelled first so it starts no further waiting tasks while the list
            // is being emptied.
            if (Thread.IsWork)
                Thread.CancelAsync();
            TsHelperTask task;
            // Tasks are taken one at a time from the front of the list under the read lock and
            // stopped outside it, because StopRequest takes the write lock itself. Each call
            // removes its task, so the loop ends when the list is empty.
            while (true)
            {
                task = null;
                using (var tasks = Tasks.Read())
                    if (tasks.Object.Count > 0)
                        task = tasks.Object[0];
                if (task != null)
                    StopRequest(task, goodRequest, message);
                else break;
            }
        }

        public void StopRequest(TsHelperTask task, bool goodRequest, string message = null)
        {
            lock (task)
            {
                // Under the task lock this check makes stopping happen only once: a second call
                // for an already stopped task returns without cancelling, removing or notifying
                // again.
                if (task.State == TaskStateEnum.Stop) return;

                task.State = TaskStateEnum.Stop;

                try
                {
                    // The cancel is sent with callbacks disabled, and any failure is ignored, so
                    // an unreachable server does not block the cleanup below.
                    if (task.LastRequestId != null)
                        SendRequest(task, new VspContentCancelRequest()
                        {
                            RequestId = task.LastRequestId.Value
                        },
                        false);

                }//try
                catch { }
            }//lock (task)

            // The task is removed before subscribers are notified, so IsRunning already reflects
            // the removal inside OnStopRequest handlers.
            using (var tasks = Tasks.Write())
                tasks.Object.Remove(task);

            // Exceptions thrown by stop handlers are swallowed, so the caller, which may be the
            // worker or the receive handler, carries on.
            if (onStopRequest == null) return;
            try
            {
                onStopRequest(this, new TsHelperStoppedEventArgs(task, goodRequest, message));
            }
            catch { }
        }//StopRequest

        /// <summary>
        /// Получение текста ошибки от ответа сервера.
        /// </summary>
        public static string GetErrorText(TsResponseContent Response)
        {
            // Combines the overall error with the first individual reply whose code is above Ok,
            // is not ConnectionFail and differs from the overall code. With an overall Ok and one
            // failed reply, the result is that reply's text alone; with two different errors it
            // reads "overall (individual)".
            var result = GetErrorText(Response.Error);
            var requestDef = Response.Responses.FirstOrDefault(c => c.Result > ErrorEnum.Ok && c.Result != ErrorEnum.ConnectionFail);
            if (requestDef != null && requestDef.Result != Response.Error)
            {
                var resultRequestDef = GetErrorText(requestDef.Result);
                if (result.IsNullOrWhiteSpace()) result = resultRequestDef;
                else if (!resultRequestDef.IsNullOrWhiteSpace())
                    result = result + " (" + resultRequestDef + ")";
            }
            return result;
        }

        public static string GetErrorText(ErrorEnum error)
        {
            // Codes at or below Ok give an empty string. Higher codes give the numeric code
            // together with the enum description.
            if (error > ErrorEnum.Ok)
                return String.Format("Не получен ответ от сервера (код ошибки: {0}) {1}", (int)error,
                                     VspCommonHelper.GetDescription(error));
            else return "";
        }//GetErrorText

        #region Событие полcучения рузельтата

        /// <summary>
        /// Событие полcучения рузельтата.
        /// </summary>
        public event TsHelperResponseEventHandler OnAnalysisResponse
        {
            // The public events forward to private fields so that TsHelper_Disposed can drop every
            // subscriber at once by assigning null.
            add { onAnalysisResponse += value; }
            remove { onAnalysisResponse -= value; }
        }

        /// <summary>
        /// Событие полcучения рузельтата. (внутренее)
        /// </summary>
        TsHelperResponseEventHandler onAnalysisResponse;

        #endregion

        #region Событие остановки запроса

        /// <summary>
        /// Событие остановки запроса.
        /// </summary>
        public event TsHelperStoppedEventHandler OnStopRequest
        {
            add { onStopRequest += value; }
            remove { onStopRequest -= value; }
        }

        /// <summary>
        /// Событие остановки запроса. (внутренее)
        /// </summary>
        TsHelperStoppedEventHandler onStopRequest;

        #endregion

        #region Компоненты

        /// <summary>
        /// Required designer variable.
        /// </summary>
        /// <remarks>Обязательная переменная конструктора.</remarks>
        IContainer components;

        /// <summary>
        /// Освобождение ресурсов.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container created in InitializeComponent is disposed here; the
            // client handlers are detached in TsHelper_Disposed.
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Инициализация компонентов.
        /// <remarks>
        /// Не изменяйте данный код. Конструктор должен содержать только
        /// InitializeComponent.
        /// </remarks>
        /// </summary>
        void InitializeComponent()
        {
            components = new Container();
        }

        #endregion
    }//TsHelper
}
