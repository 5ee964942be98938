/*
 * Accepts client requests into a locked dictionary keyed by request Id and moves them through a
 * repeated three-stage pass driven by Process. The first stage turns each NotStarted request into
 * work: poll requests get per-equipment tasks attached to shared sessions in the poll-data bag,
 * while save, update and email requests start their own service tasks. The second stage refreshes
 * poll progress and completes client tasks once their equipment tasks finish. The third stage
 * builds responses, either sending them back to the caller or storing them and signalling an
 * event, and then drops Completed requests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using Microsoft.Extensions.Logging;
using System.Threading;

namespace ObvaTo.Services.DataService
{
    internal class DataServiceTask
    {
        /// <summary>
        /// Every read or change of the request dictionary goes through a Read or Write ticket on
        /// this lock object, including the id search in GetNextContentRequsetId.
        /// </summary>
        internal LockObject<Dictionary<int, DsClientContent>> ClientContents { get; private set; }

        internal DataServiceSettings Settings { get; private set; }

        internal DataServiceTask()
        {
            ClientContents = new LockObject<Dictionary<int, DsClientContent>>("DataServiceTask.ClientContents", new Dictionary<int, DsClientContent>());
            Settings = new DataServiceSettings();
        }

        /// <summary>
        /// Очищает коллекции
        /// </summary>
        public void ClearContents()
        {
            using (var clientContens = ClientContents.Write())
            {
                clientContens.Object.Clear();
            }
        }

        /// <summary>
        /// Shared by all instances; it starts at 1 and is stepped before use, so the first id
        /// handed out is 2.
        /// </summary>
        static private int lastContentRequsetId = 1;
        static private readonly object lastContentRequsetIdLock = new object();
        /// <summary>
        /// Возвращает Id запроса типа VspContent
        /// </summary>
        /// <returns></returns>
        internal int GetNextContentRequsetId(CancellationToken cancellationToken)
        {
            // The counter is static, so it is stepped under a static lock shared by all callers.
            using (var clientContens = ClientContents.Read(cancellationToken))
            lock (lastContentRequsetIdLock)
            {
                // The ClientContents read lock is held for the whole search, so the dictionary
                // cannot change while the loop checks it.
                do
                {
                    // The counter wraps from Int32.MaxValue back to 1, and any id already used as
                    // a key in ClientContents is skipped. For example, with keys 2 and 3 present
                    // and the counter at 1, the loop tries 2 and 3 and returns 4.
                    lastContentRequsetId = lastContentRequsetId < Int32.MaxValue ? lastContentRequsetId + 1 : 1;
                }
                while (clientContens.Object.ContainsKey(lastContentRequsetId));
                return lastContentRequsetId;
            }
        }

        /// <summary>
        /// Admits a new request. It returns ServiceBusy when the dictionary is full, and Ok after
        /// adding the request otherwise.
        /// </summary>
        internal ErrorEnum AcceptClientContent(DsClientContent clientContent, CancellationToken cancellationToken)
        {
            using (var clientContens = ClientContents.Read(cancellationToken))
            {
                // The request is rejected only when the count already exceeds the limit. With
                // MaxClientContents = 10, a request arriving at 10 entries is still accepted. The
                // read lock is released before the write below, so the check and the add are two
                // separate steps.
                if (clientContens.Object.Count > Settings.MaxClientContents)
                {
                    return ErrorEnum.ServiceBusy;
                }
            }

            // A poll request gets one DsClientTask for each requested equipment. They are built
            // before the request is put into the dictionary, so no other stage can see it half
            // filled.
            if (clientContent.ContentRequest.Ident.Id == VspContentClasses.DsPollDataRequest)
            {
                foreach (var equip in ((DsPollDataRequestContent)clientContent.ContentRequest).Equips)
                {
                    clientContent.Tasks.Add(new DsClientTask(clientContent, equip));
                }
            }

            using (var contents = ClientContents.Write(cancellationToken))
            {
                // Dictionary.Add throws on a duplicate Id instead of replacing the existing
                // request.
                contents.Object.Add(clientContent.Id, clientContent);
            }
            return ErrorEnum.Ok;
        }

        /// <summary>
        /// Определяет задачу на устройстве с приотетом к передаваемой задаче
        /// </summary>
        /// <param name="pdTicket">Билет блокировки</param>
        /// <param name="clientTask">Задача подписчика</param>
        /// <param name="equip">Прибор должен быть уже заблокирован</param>
        /// <param name="equipTasksInfo"></param>
        /// <returns></returns>
        internal ErrorEnum AcceptClientTask(LockTicket<PollDataServiceTaskBag> pdTicket, DsClientTask clientTask, DsEquip equip, PreTasksInfo equipTasksInfo)
        {
            // Each pre-task of the equipment is handed to the poll-data task together with the
            // client task. The bag ticket has to be the one already held by the caller.
            foreach (var task in equipTasksInfo.Tasks)
            {
                var equipTask = Program.ServiceCore.PollDataTask.AcceptTask(pdTicket, equip, task, clientTask);
                // AcceptTask may return null, which is then ignored. It may also return an
                // equipment task that is already attached, so the Contains check keeps each
                // equipment task in the list once even when several pre-tasks resolve to the same
                // one.
                if (equipTask != null && !clientTask.EquipTasks.Contains(equipTask))
                    clientTask.EquipTasks.Add(equipTask);
            }
            return ErrorEnum.Ok;
        }


        /// <summary>
        /// Обработать данные
        /// </summary>
        internal void Process(VspThreadWorkEventArgs e)
        {
            if (!e.Cancel)
            {
                try
                {
                    Process_ClientsToTasks(e);
                }
                catch (Exception ex)
                {
                    // Cancellation is rethrown to the thread. Any other failure is only logged, so
                    // the later stages still run in this pass.
                    if (VspCommonHelper.IsCancelException(ex, e))
                        throw;
                    Program.Log.Write(VspLogMessageType.Error, "Ошибка при вызове Process_ClientsToTasks", ex, true);
                }
            }

            if (!e.Cancel)
            {
                try
                {
                    Process_PollDataTasksToClients(e);
                }
                catch (Exception ex)
                {
                    if (VspCommonHelper.IsCancelException(ex, e))
                        throw;
                    Program.Log.Write(VspLogMessageType.Error, "Ошибка при вызове Process_PollDataTasksToClients", ex, true);
                }
            }

            if (!e.Cancel)
            {
                try
                {
                    Process_ResponsesToClients(e);
                }
                catch (Exception ex)
                {
                    if (VspCommonHelper.IsCancelException(ex, e))
                        throw;
                    Program.Log.Write(VspLogMessageType.Error, "Ошибка при вызове Process_ResponsesToClients", ex, true);
                }
            }

        }

        /// <summary>
        /// Обработать входящие запросы
        /// </summary>
        private void Process_ClientsToTasks(ICancel e)
        {
            using (var clientContens = ClientContents.Write(e.CancellationToken))
            {
                foreach (var clientContent in clientContens.Object.Values)
                {
                    // Only NotStarted requests are processed. A poll request with unstarted tasks
                    // stays NotStarted and is therefore revisited on the next pass.
                    if (clientContent.State != TaskStateEnum.NotStarted)
                        continue;

                    switch (clientContent.ContentRequest.Ident.Id)
                    {
                        // A cancel request is only marked Started here. The actual cancelling and
                        // its response happen in Process_ResponsesToClients.
                        case VspContentClasses.CancelRequest: //Команда Cancel
                            clientContent.State = TaskStateEnum.Started;
                            continue;
                        case VspContentClasses.DsPollDataRequest: //Команда опроса прибора
                            #region Команда опроса приборов
                            var pdc = (DsPollDataRequestContent)clientContent.ContentRequest;

                            foreach (var clientTask in clientContent.Tasks)
                            {
                                // Tasks already started or completed are skipped, so on a retry
                                // only the tasks that stalled earlier are tried again.
                                if (clientTask.State != TaskStateEnum.NotStarted)
                                    continue;
                                try
                                {
                                    var equipPollTask = clientTask.Request;


                                    var equipDef = Program.ServiceCore.GetEquip(equipPollTask.Id);
                                    // A missing equipment or group definition completes only this
                                    // task with an error. The request itself can still move on to
                                    // Started.
                                    if (equipDef == null)
                                    {
                                        Program.Log.Write(VspLogMessageType.Warning, $"Нет описания прибора (1) c Id {equipPollTask.Id}");
                                        clientTask.Complete(ErrorEnum.NotFoundEquipment);
                                        continue;
                                    }

                                    var group = Program.ServiceCore.GetGroupConnection(equipDef.GroupConnectionId);
                                    if (group == null)
                                    {
                                        Program.Log.Write(VspLogMessageType.Warning, $"Нет описания группы (1) c Id {equipDef.GroupConnectionId}");
                                        clientTask.Complete(ErrorEnum.NoGroupConnection);
                                        continue;
                                    }

                                    SipAccountDef sipAccount = null;
                                    // The SIP account is optional and is only looked up when the
                                    // group names one. Otherwise the session is created with null.
                                    if (group.SipAccountId.HasValue)
                                    {
                                        sipAccount = Program.ServiceCore.GetSipAccount(group.SipAccountId.Value);
                                    }


                                    //Получить задачу. Тут возможно отдыхание, происходит запрос в БД
                                    var equipTasks = Program.ServiceCore.GetEquipTasks(equipDef.Id, pdc.Task);

                                    //Если нет задач опроса, то сразу помечаем задачу клиента на прибор, как Выполнена (ничего не делать). Помечать задачу (DsClientTask) как Completed не нужно, это сделает Process_PollDataTasksToClients
                                    if (equipTasks == null || equipTasks.Tasks.Count == 0)
                                    {
                                        // This task keeps an empty EquipTasks list, so the
                                        // progress stage skips it and the response stage reports
                                        // it straight away as Completed with Ok.
                                        clientTask.Complete(ErrorEnum.Ok);
                                        if (equipTasks != null && !equipTasks.InfoText.IsNullOrWhiteSpace())
                                            Program.Log.Write(VspLogMessageType.Debug, $"Сбор данных (Client). Нет задач для прибора Id={equipDef.Id}.", equipTasks.InfoText);
                                        else
                                            Program.Log.Write(VspLogMessageType.Debug, $"Сбор данных (Client). Нет задач для прибора Id={equipDef.Id}.");

                                        continue;
                                    }

                                    DsSession session = null;
                                    //Блокируем
                                    using (var pdTicket = Program.ServiceCore.PollDataTask.Bag.TryWrite(cancellationToken: e.CancellationToken))//TryWrite т.к. можем попасть в блокировку, когда блокировка Bag заблокирована удаленным клиентом
                                    {
                                        // When the bag cannot be locked, the task stays NotStarted
                                        // and is retried on a later pass.
                                        if (pdTicket == null)
                                            continue;

                                        // One session per group connection is shared by every
                                        // client task on that group. It is created on first use
                                        // and stored in the bag under the group Id.
                                        if (!pdTicket.Object.Sessions.TryGetValue(group.Id, out session))
                                        {
                                            session = new DsSession(group, sipAccount);
                                            pdTicket.Object.Sessions.Add(group.Id, session);
                                        }

                                        // Only 1 ms is allowed to get the session write lock. On a
                                        // timeout the ticket is null and the task is left
                                        // NotStarted to be retried.
                                        using (var sessionTicket = LockTicket.Create(session.Locker, LockTypeEnum.Write, TimeSpan.FromMilliseconds(1), e.CancellationToken, true, false))
                                        {
                                            if (sessionTicket == null)  //deadlock?
                                                continue;

                                            // An equipment object is reused within its session by
                                            // definition Id. A new one is added only when
                                            // CreateEquip succeeds, and a null result completes
                                            // the task with ServiceError.
                                            var equip = session.Equips.FirstOrDefault(c => c.EquipDef.Id == equipDef.Id);
                                            if (equip == null)
                                            {
                                                equip = Program.ServiceCore.PollDataTask.CreateEquip(session, equipDef);
                                                if (equip == null)
                                                {
                                                    clientTask.Complete(ErrorEnum.ServiceError);
                                                    continue;
                                                }

                                                session.Equips.Add(equip);
                                            }

                                            // When the equipment already holds the maximum number
                                            // of tasks, the task is skipped without being marked.
                                            // This continue also skips the Started assignment
                                            // below, so the task waits for a later pass.
                                            if (equip.Tasks.Count >= Settings.MaxPollDataEquipTasks)
                                                continue;

                                            var error = AcceptClientTask(pdTicket, clientTask, equip, equipTasks);
                                            if (error != ErrorEnum.Ok)
                                            {
                                                clientTask.Complete(error);
                                            }
                                        }   //TicketEquip

                                        // This line is reached only when both locks were obtained
                                        // and the task was attached or completed inside them.
                                        clientTask.State = TaskStateEnum.Started;
                                    }   //TicketBag
                                }
                                catch (Exception ex)
                                {
                                    // Any other exception fails only this task with ServiceError,
                                    // and the loop goes on with the remaining tasks.
                                    if (VspCommonHelper.IsCancelException(ex))
                                        throw;

                                    Program.Log.Write(VspLogMessageType.Error, "Ошибка в Process_ClientsToTasks", ex, true);
                                    clientTask.Complete(ErrorEnum.ServiceError);
                                }
                            }
                            // The request becomes Started only when none of its tasks is still
                            // NotStarted. Otherwise it stays eligible for the next pass.
                            if (clientContent.Tasks.Any(c => c.State == TaskStateEnum.NotStarted))
                                continue;
                            clientContent.State = TaskStateEnum.Started;
                            #endregion
                            continue;
                        case VspContentClasses.DsSaveDataRequest: //Команда записи данных опроса
                            #region Команда записи данных опроса
                            var taskSd = new SaveDataTask(clientContent);
                            // The service task is kept on the request. The response is built in
                            // Process_ResponsesToClients only after the request reaches Completed.
                            clientContent.ServiceTasks.Add(taskSd);
                            clientContent.State = TaskStateEnum.Started;  //На этом этапе помечаем задачу как Stared, чтобы не запускать обработку повторно
                            taskSd.Start();
                            #endregion
                            continue;
                        case VspContentClasses.DsSaveDataMsRequest: //Команда записи данных опроса по схемме измерений
                            #region Команда записи данных опроса по схемме измерений
                            var taskSdMs = new SaveDataMsTask(clientContent);
                            clientContent.ServiceTasks.Add(taskSdMs);
                            clientContent.State = TaskStateEnum.Started;  //На этом этапе помечаем задачу как Stared, чтобы не запускать обработку повторно
                            taskSdMs.Start();
                            #endregion
                            continue;
                        case VspContentClasses.DsUpdateMessageRequest: //Команда обновления сообщения
                            #region Команда обновления сообщения
                            var taskUm = new UpdateMessageTask(clientContent);
                            clientContent.ServiceTasks.Add(taskUm);
                            clientContent.State = TaskStateEnum.Started;  //На этом этапе помечаем задачу как Stared, чтобы не запускать обработку повторно
                            taskUm.Start();
                            #endregion
                            continue;
                        case VspContentClasses.DsSendEmailRequest: //Отправка почтового сообщения
                            #region Отправка почтового сообщения
                            var taskEm = new SendEmailTask(clientContent);
                            clientContent.ServiceTasks.Add(taskEm);
                            clientContent.State = TaskStateEnum.Started;  //На этом этапе помечаем задачу как Stared, чтобы не запускать обработку повторно
                            taskEm.Start();
                            #endregion
                            continue;
                        default:
                            // An unknown request type is completed with ServiceError right away.
                            // The response stage then answers it through its default branch.
                            clientContent.Complete(ErrorEnum.ServiceError);
                            continue;
                    }
                }
            }
        }

        /// <summary>
        /// Обработать результаты
        /// </summary>
        private void Process_PollDataTasksToClients(ICancel e)
        {
            using (var clientContents = ClientContents.Write(e.CancellationToken))
            {
                foreach (var clientContent in clientContents.Object.Values) //Список clientContens всегда типа DsClientContent
                {
                    // Only started poll requests have equipment tasks whose progress can be
                    // collected.
                    if (clientContent.State == TaskStateEnum.NotStarted)
                        continue;

                    if (clientContent.ContentRequest.Ident.Id != VspContentClasses.DsPollDataRequest)
                        continue;

                    foreach (var clientTask in clientContent.Tasks)
                    {
                        if (clientTask.State == TaskStateEnum.NotStarted)
                            continue;

                        // Tasks without equipment tasks already carry their final state, whether a
                        // Complete(Ok) from having nothing to poll or an error.
                        if (clientTask.EquipTasks.Count == 0)   //Бывает, когда нет задач опроса. Пример: запрос на получение профиля нагрузки по прибору который не содержим такой задачи, в этом случае мы уже помечаем запросную задачу прибора как TaskStateEnum.Completed
                            continue;

                        // The read lock is taken on the session of the first equipment task with a
                        // zero timeout. If it cannot be taken, this task's progress is simply left
                        // for the next pass.
                        using (var ticket = LockTicket.Create(clientTask.EquipTasks[0].Equip.Session.Locker, LockTypeEnum.Read, TimeSpan.Zero, e.CancellationToken, true, false))
                        {
                            if (ticket == null) //deadlock?
                                continue;

                            // The counts are refreshed first so that the sums below use current
                            // values.
                            clientTask.EquipTasks.ForEach(c => c.UpdateCounts(false));

                            //Обновим процент выполнения
                            var allResponses = clientTask.EquipTasks.Sum(c => c.ResponseCountNeed);
                            var readyResponses = clientTask.EquipTasks.Sum(c => c.ResponseCountReceived);
                            // The division is skipped when nothing is expected, which avoids
                            // dividing by zero. It is integer math: 3 responses received out of 8
                            // needed gives 300 / 8 = 37 percent.
                            if (allResponses != 0)
                            {
                                var percent = (readyResponses * 100) / allResponses;
                                // IsStatusChanged is raised only when the percent actually moves,
                                // so an EveryTask request is not answered with the same progress
                                // twice.
                                if (clientTask.Percent != percent)
                                {
                                    clientTask.Percent = percent;
                                    clientTask.IsStatusChanged = true;
                                }
                            }


                            // The client task completes only when every equipment task has
                            // completed. Its error is then Ok if all are Ok, else the first
                            // positive equipment error, else Unknown.
                            if (clientTask.EquipTasks.All(c => c.State == TaskStateEnum.Completed))
                            {
                                //Значит формирование ответа может производиться и при наличии исключений
                                if (clientTask.EquipTasks.All(c => c.Error == ErrorEnum.Ok))
                                    clientTask.Complete(ErrorEnum.Ok);
                                else
                                {
                                    var etError = clientTask.EquipTasks.FirstOrDefault(c => (int)c.Error > 0);
                                    if (etError != null)
                                        clientTask.Complete(etError.Error);
                                    else
                                        clientTask.Complete(ErrorEnum.Unknown);
                                }
                                // The flag makes the response stage report this task even when the
                                // request waits for all of its tasks.
                                clientTask.IsStatusChanged = true;
                            }
                        }   //using (var ticket = clientTask...
                    }
                }
            }
        }


        /// <summary>
        /// Обработать результаты
        /// </summary>
        private void Process_ResponsesToClients(ICancel e)
        {
            using (var clientContents = ClientContents.Write(e.CancellationToken))
            {
                foreach (var clientContent in clientContents.Object.Values) //Список clientContens всегда типа DsClientContent
                {
                    // The write lock on each request blocks without a timeout while the response
                    // for that request is built.
                    using (var clientContentTicket = LockTicket.Create(clientContent.Locker, LockTypeEnum.Write, e.CancellationToken))
                    {
                        try
                        {
                            VspContentResponse responseContent = null;

                            switch (clientContent.ContentRequest.Ident.Id)
                            {
                                case VspContentClasses.CancelRequest: //Команда Cancel
                                    var cancelRequest = (VspContentCancelRequest)clientContent.ContentRequest;
                                    // The cancel request names its target through RequestId. When
                                    // the target is gone, the cancel is still answered with Ok.
                                    if (clientContents.Object.TryGetValue(cancelRequest.RequestId, out var cancelingClientContent))
                                    {
                                        foreach (var clientTask in cancelingClientContent.Tasks)
                                        {
                                            // The subscriptions are detached under the session
                                            // write lock of the first equipment task. Then the
                                            // list is cleared, so the progress stage skips these
                                            // tasks.
                                            if (clientTask.EquipTasks.Count > 0)
                                            {
                                                using (var ticket = LockTicket.Create(clientTask.EquipTasks[0].Equip.Session.Locker, LockTypeEnum.Write, e.CancellationToken))
                                                {
                                                    foreach (var equipTask in clientTask.EquipTasks)
                                                    {
                                                        equipTask.Subscriptions.Remove(clientTask);//Равносильно бесполезно
                                                    }
                                                    clientTask.EquipTasks.Clear();
                                                }
                                            }
                                            clientTask.Complete(ErrorEnum.Canceled);
                                        }
                                        // Marking the target Completed lets the removal step at
                                        // the end of this method drop it from the dictionary.
                                        cancelingClientContent.Complete(ErrorEnum.Canceled);
                                    }
                                    clientContent.Complete(ErrorEnum.Ok);
                                    responseContent = new VspContentResponse();
                                    responseContent.RequestId = clientContent.Id;
                                    break;
                                case VspContentClasses.DsPollDataRequest: //Команда опроса прибора 
                                    #region Команда опроса прибора 

                                    var pdReq = (DsPollDataRequestContent)clientContent.ContentRequest;
                                    bool isComplete;
                                    // Without the EveryTask flag, one response is sent after every
                                    // task has completed. With it, a response goes out whenever
                                    // any task has completed or changed its percent, carrying only
                                    // those tasks.
                                    if (!pdReq.ProcessStyle.HasFlag(RequestProcessStyleEnum.EveryTask))
                                        isComplete = clientContent.Tasks.All(c => c.State == TaskStateEnum.Completed);
                                    else
                                        isComplete = clientContent.Tasks.Any(c => (c.State == TaskStateEnum.Completed) || ( c.IsStatusChanged));
                                    // Nothing is sent this pass, and the request is checked again
                                    // on the next one.
                                    if (!isComplete)
                                        continue;
                                    var pdResp = new DsPollDataResponseContent();
                                    pdResp.RequestId = clientContent.Id;

                                    var removeRequestList = new List<DsClientTask>();
                                    foreach (var clientTask in clientContent.Tasks)
                                    {
                                        if (clientTask.State == TaskStateEnum.Completed || clientTask.IsStatusChanged)
                                        {
                                            var pollDataEquip = clientTask.Request;
                                            var pollDataResponseEquip = new DsPollDataResponseEquip();
                                            pollDataResponseEquip.Id = pollDataEquip.Id;
                                            // Completed tasks report their error and are removed
                                            // from the request. Unfinished tasks report only their
                                            // percent.
                                            if (clientTask.State == TaskStateEnum.Completed)
                                            {
                                                pollDataResponseEquip.Error = clientTask.Error;
                                                removeRequestList.Add(clientTask);
                                            }
                                            else
                                                pollDataResponseEquip.Percent = clientTask.Percent;
                                            pdResp.Equips.Add(pollDataResponseEquip);
                                            // The flag is reset so the same progress is not
                                            // reported again.
                                            clientTask.IsStatusChanged = false;

                                        }
                                    }
                                    // Removal happens after the loop because the task list cannot
                                    // be changed while it is being enumerated.
                                    foreach (var clientTask in removeRequestList)
                                    {
                                        OnRemoveClientTaskRequest(clientTask);
                                        clientContent.Tasks.Remove(clientTask);
                                    }

                                    //Если тип ответа FullReadComplete, то в конце записываем общую ошибку
                                    if (clientContent.Tasks.Count == 0 && clientContent.Error == (ErrorEnum)(-1))
                                    {
                                        clientContent.Complete(ErrorEnum.Ok);
                                    }

                                    responseContent = pdResp;
                                    #endregion
                                    break;
                                case VspContentClasses.DsSaveDataRequest: //Команда записи данных опроса
                                    if (clientContent.State == TaskStateEnum.Completed)
                                        responseContent = new DsSaveDataResponseContent { RequestId = clientContent.Id, EquipId = ((DsSaveDataRequestContent)clientContent.ContentRequest).Equip.Id };
                                    break;
                                case VspContentClasses.DsSaveDataMsRequest: //Команда записи данных опроса по схемме измерений
                                    if (clientContent.State == TaskStateEnum.Completed)
                                        responseContent = new DsSaveDataMsResponseContent { RequestId = clientContent.Id, MeasureSchemeId = ((DsSaveDataMsRequestContent)clientContent.ContentRequest).MeasureScheme.Id };
                                    break;
                                case VspContentClasses.DsUpdateMessageRequest: //Команда обновления сообщения
                                case VspContentClasses.DsSendEmailRequest: //Отправка почтового сообщения
                                    if (clientContent.State == TaskStateEnum.Completed)
                                        responseContent = new VspContentResponse { RequestId = clientContent.Id };
                                    break;
                                default:
                                    if (clientContent.State != TaskStateEnum.Completed)
                                        clientContent.Complete(ErrorEnum.ServiceError);
                                    responseContent = new VspContentResponse { RequestId = clientContent.Id };
                                    break;
                            }


                            if (responseContent != null)
                            {
                                // The request's own error is copied, so a request still unfinished
                                // sends its current error value with a progress response.
                                responseContent.Error = clientContent.Error;

                                // With a callback the response is sent back through the request's
                                // service. Otherwise it is stored on the request and CompleteEvent
                                // is set for a waiting caller.
                                if (clientContent.AllowCallback)
                                {
                                    try
                                    {
                                        var responseMessage = new VspGrpcResponse { SenderType = VspMessageEndPointTypeEnum.DataService, SenderSystemNodeId = Program.ServiceCore.SystemNode.Id };
                                        responseMessage.SetData(responseContent);

                                        ResponseToInvoker(responseContent, clientContent, responseMessage, e.CancellationToken, true, true);
                                    }
                                    catch (Exception ex)
                                    {
                                        // A failed send is dropped unless it is a cancellation,
                                        // and the release below still runs.
                                        if (VspCommonHelper.IsCancelException(ex))
                                            throw;
                                    }
                                }
                                else
                                {
                                    clientContent.ContentResponse = responseContent;
                                    clientContent.CompleteEvent.Set();
                                }


                                //Окончательное освобождение контента после recieveOnly
                                if (clientContent.Error >= 0)
                                {
                                    OnRemoveClientContent(clientContent);
                                    clientContent.Tasks.Clear();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            if (VspCommonHelper.IsCancelException(ex))
                                throw;

                            Program.Log.Write(VspLogMessageType.Error, "Ошибка в Process_ResponsesToClients", ex, true);
                            // Completing with ServiceError here means the request is removed at
                            // the end of this same pass.
                            clientContent.Complete(ErrorEnum.ServiceError);
                        }
                    }   //using (var clientContentTicket = ...
                }

                // The completed requests are copied to an array first because the dictionary
                // cannot be changed while its values are being enumerated.
                var removeContents = clientContents.Object.Values.Where(c => c.State == TaskStateEnum.Completed).ToArray();
                if (removeContents.Length > 0)
                {
                    foreach (var clientContent in removeContents)
                    {
                        OnRemoveClientContent(clientContent);
                        clientContents.Object.Remove(clientContent.Id);
                    }
                }
            }
        }

        /// <summary>
        /// Отправляет сообщение протокола VSP в развёрнутом виде обратно инициатору запроса.
        /// </summary>
        /// <param name="writeLogMessage">Запись в журнал времени обработки сообщений</param>
        /// <param name="writeLogContent">Запись в журнал строкового содержимого запроса</param>
        /// <returns></returns>
        private bool ResponseToInvoker(VspContent content, DsClientContent clientContent, VspGrpcResponse message, CancellationToken cancellationToken, bool writeLogMessage, bool writeLogContent)
        {
            var tempObject = default(object);
            if (clientContent.Service.ResponseToInvoker(message, cancellationToken, tempObject))
            {
                if (writeLogMessage== true && Program.Log.IsEnabled(LogLevel.Debug))
                    Program.Log.Write(VspLogMessageType.Debug, $"Отослан ответ \"{content.Ident.Id}\". Задача {clientContent.Id}", writeLogContent ? content.ToString() : null);
                return true;
            }
            else
                Program.Log.Write(VspLogMessageType.Debug, $"Ошибка отсылки ответа. Задача {clientContent.Id}");
            return false;
        }

        private void OnRemoveClientContent(DsClientContent clientContent)
        {
        }

        private void OnRemoveClientTaskRequest(DsClientTask clientTask)
        {
        }
    }
}
