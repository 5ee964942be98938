/*
 * Runs data collection for equipment on a background worker that loops every 200 ms. Each pass
 * applies queued database changes, runs the scheduler at most every 10 s, takes one step of the
 * current task in every session, and then removes empty sessions and finished file parsers. Bag
 * keys sessions by group connection id; each session holds equips, and each equip holds a queue of
 * tasks. A step sends the task's request to the transport service on this node, which answers with
 * a request id; later responses arrive in TransportClient_ReceivedResponse and are matched to the
 * task by that id. Locks are always taken Bag first, then the session locker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;
using ObvaTo.Drivers;
using ObvaTo.Services.DataService.Tasks.TimeSync;

namespace ObvaTo.Services.DataService
{
    /// <summary>
    /// Разборщики файлов опроса архивов
    /// </summary>
    internal class PollDataFileParsers
    {
        /// <summary>
        /// Advance adds a parser when an archive task reaches FileParsingStart. The worker loop
        /// drops parsers whose worker has stopped, and Stop stops and clears them all.
        /// </summary>
        internal List<FileParserTask> Tasks { get; private set; } = new List<FileParserTask>();
    }

    /// <summary>
    /// Сбор данных: очередь задач приборов по сессиям связи (группам подключения). Шедулер ставит в очередь задачи
    /// приборов, срок опроса которых наступил; цикл отдаёт запросы задач транспортной службе и передаёт задачам ответы.
    /// </summary>
    internal class PollDataServiceTask
    {
        #region Свойства

        /// <summary>
        /// Sessions are keyed by group connection id. Callers that also lock a session take this
        /// lock first (Stop, AcceptTask, ProcessChanges), so the lock order stays the same
        /// everywhere.
        /// </summary>
        internal LockObject<PollDataServiceTaskBag> Bag { get; private set; }
        internal LockObject<PollDataFileParsers> FileParsers { get; private set; }
        /// <summary>
        /// ProcessChanges empties these four id sets on every loop pass. A group id cancels its
        /// whole session; an equip id cancels only that equip's tasks.
        /// </summary>
        internal LockObject<HashSet<int>> UpdatedGroupConnections { get; private set; }
        internal LockObject<HashSet<int>> RemovedGroupConnections { get; private set; }
        internal LockObject<HashSet<int>> UpdatedEquips { get; private set; }
        internal LockObject<HashSet<int>> RemovedEquips { get; private set; }

        VspThread Worker { get; set; }

        /// <summary>
        /// Serialises Start and Stop. Recursion is allowed, so the same thread may take it again.
        /// </summary>
        readonly VspLockerSlim Locker = new VspLockerSlim(nameof(PollDataServiceTask), LockRecursionPolicy.SupportsRecursion);

        // Клиент транспортной службы этого узла
        global::VspServiceClientCallback transportClient;

        // Клиент транспортной службы, принявший запрос задачи: ответы на запрос приходят только ему
        readonly ConditionalWeakTable<DsEquipTask, global::VspServiceClientCallback> requestClients = new ConditionalWeakTable<DsEquipTask, global::VspServiceClientCallback>();

        int lastRequestId;

        /// <summary>
        /// With the 200 ms pause between passes, Schedule runs on roughly every 50th pass.
        /// </summary>
        static readonly TimeSpan SchedulePeriod = TimeSpan.FromSeconds(10);
        /// <summary>
        /// While an archive task waits for file parsing, it may send a request only after this much
        /// time has passed since the session's last transaction.
        /// </summary>
        static readonly TimeSpan KeepAlivePeriod = TimeSpan.FromSeconds(30);

        #endregion

        internal PollDataServiceTask()
        {
            // Each lock object is named "PollDataServiceTask.<property>".
            Bag = new LockObject<PollDataServiceTaskBag>(nameof(PollDataServiceTask) + "." + nameof(Bag), new PollDataServiceTaskBag());
            FileParsers = new LockObject<PollDataFileParsers>(nameof(PollDataServiceTask) + "." + nameof(FileParsers), new PollDataFileParsers());
            UpdatedGroupConnections = new LockObject<HashSet<int>>(nameof(PollDataServiceTask) + "." + nameof(UpdatedGroupConnections), new HashSet<int>());
            RemovedGroupConnections = new LockObject<HashSet<int>>(nameof(PollDataServiceTask) + "." + nameof(RemovedGroupConnections), new HashSet<int>());
            UpdatedEquips = new LockObject<HashSet<int>>(nameof(PollDataServiceTask) + "." + nameof(UpdatedEquips), new HashSet<int>());
            RemovedEquips = new LockObject<HashSet<int>>(nameof(PollDataServiceTask) + "." + nameof(RemovedEquips), new HashSet<int>());

            Worker = new VspThread();
            Worker.ThreadName = nameof(PollDataServiceTask);
            Worker.Work += new VspThread.VspThreadWorkHandler(Worker_Work);
            Worker.Complete += new VspThread.VspThreadCompleteHandler(Worker_Complete);
        }

        #region Запуск/Остановка

        internal void Start(CancellationToken cancellationToken)
        {
            using (LockTicket.Create(this.Locker, LockTypeEnum.Write))
            {
                // The cancellation token stops the loop through e.Cancel or a cancel exception.
                Worker.Run(null, cancellationToken);
            }
        }

        internal void Stop()
        {
            using (LockTicket.Create(this.Locker, LockTypeEnum.Write))
            {
                // The worker is aborted first, so the loop no longer reads parsers or sessions
                // while they are being cleared.
                Worker.Abort();
                using (var ticket = FileParsers.Write())
                {
                    ticket.Object.Tasks.ForEach(c => c.Stop());
                    ticket.Object.Tasks.Clear();
                }
                // Ответы на запросы задач шли закрываемому клиенту транспортной службы: задачи сессий завершаются,
                // сессии убираются, и после запуска шедулер ставит приборы в очередь заново
                using (var ticket = Bag.Write())
                {
                    // Each session is completed under its own write lock while the Bag write lock
                    // is held, which keeps the Bag-then-session lock order.
                    foreach (var session in ticket.Object.Sessions.Values)
                        using (LockTicket.Create(session.Locker, LockTypeEnum.Write))
                            session.Complete(ErrorEnum.Canceled);
                    ticket.Object.Sessions.Clear();
                }
                // Dropping the client makes the next SendToTransport open a new one and attach the
                // response handler again.
                transportClient?.Dispose();
                transportClient = null;
            }
        }

        void Worker_Complete(object sender, VspThreadCompleteEventArgs e)
        {
            // A completion that is not a cancellation means the loop ended on its own, so it is
            // logged as an error.
            if (!e.IsCanceled)
                Program.Log.Write(VspLogMessageType.Error, $"Внеплановая остановка задачи \"{Worker.ThreadName}\".", e.Error);
            else
                Program.Log.Write(VspLogMessageType.Debug, $"Остановка задачи \"{Worker.ThreadName}\".", e.Error);
        }

        void Worker_Work(object sender, VspThreadWorkEventArgs e)
        {
            // MinValue makes the scheduler run on the very first pass.
            DateTime lastSchedule = DateTime.MinValue;
            while (!e.Cancel)
            {
                try
                {
                    // Changes are applied before scheduling, so a cancelled equip that has already
                    // been pruned can be queued again from its new definition.
                    ProcessChanges(e.CancellationToken);
                    // Шедулер: задачи приборов, срок опроса которых наступил
                    if (DateTime.Now - lastSchedule >= SchedulePeriod)
                    {
                        lastSchedule = DateTime.Now;
                        Schedule(e.CancellationToken);
                    }
                    // The sessions are copied out, so the Bag lock is released before any session
                    // lock is taken. Sessions added during the pass are handled on the next pass.
                    DsSession[] sessions;
                    using (var ticket = Bag.Read(e.CancellationToken))
                        sessions = ticket.Object.Sessions.Values.ToArray();
                    foreach (var session in sessions)
                        ProcessSession(session, e.CancellationToken);
                    // This runs after ProcessSession, because ProcessSession is where equips
                    // without tasks are removed, which can leave a session empty.
                    RemoveEmptySessions(e.CancellationToken);
                    using (var ticket = FileParsers.Write(e.CancellationToken))
                        ticket.Object.Tasks.RemoveAll(c => !c.Worker.IsWork);
                }
                catch (Exception ex)
                {
                    // A cancel exception ends the worker; any other exception is logged and the
                    // loop goes on after the pause.
                    if (VspCommonHelper.IsCancelException(ex, e))
                        throw;
                    Program.Log.Write(VspLogMessageType.Error, "Ошибка в PollDataServiceTask", ex, true);
                }
                finally
                {
                    if (!e.Cancel)
                        e.Thread.Sleep(200);
                }
            }
        }

        #endregion

        #region Очередь задач

        /// <summary>
        /// Прибор сессии с драйвером его типа; null, если для типа прибора нет драйвера
        /// </summary>
        internal DsEquip CreateEquip(DsSession session, EquipDef equipDef)
        {
            // The driver is chosen by equipment type code, protocol and the session's group
            // connection.
            var driver = DriverHelper.GetDriver(equipDef.EquipTypeCode, equipDef.Protocol, session.GroupConnection);
            return driver == null ? null : new DsEquip(session, driver, equipDef);
        }

        /// <summary>
        /// Незавершенная задача прибора того же вида, что и предзадача (для архивов - той же таблицы, для текущих - тех же данных)
        /// </summary>
        internal DsEquipTask FindEquipTask(LockTicket<PollDataServiceTaskBag> bag, int equipId, PreTaskBase preTask, CancellationToken cancellationToken)
        {
            // This returns from the first session that holds the equip. If that equip has no
            // matching task, the result is null and no other session is checked.
            foreach (var session in bag.Object.Sessions.Values)
            {
                using (LockTicket.Create(session.Locker, LockTypeEnum.Read, cancellationToken))
                {
                    var equip = session.Equips.FirstOrDefault(c => c.EquipDef.Id == equipId);
                    if (equip != null)
                        return FindEquipTask(equip, preTask);
                }
            }
            return null;
        }

        static DsEquipTask FindEquipTask(DsEquip equip, PreTaskBase preTask)
        {
            // A task matches if it is not completed and has the same Type. Archive tasks must also
            // share the TableInfo, and current tasks the PollDataType; every other type matches on
            // Type alone.
            return equip.Tasks.FirstOrDefault(c => c.State != TaskStateEnum.Completed && c.Type == preTask.Type && preTask switch
            {
                PreTaskPollArchive p => ((DsEquipTaskPollArchive)c).TableInfo == p.TableInfo,
                PreTaskPollCurrent p => ((DsEquipTaskPollCurrent)c).PollDataType == p.PollDataType,
                _ => true,
            });
        }

        /// <summary>
        /// Ставит задачу в очередь прибора (прибор и сессия должны быть заблокированы); такая же задача в очереди
        /// получает еще одного подписчика. Возвращает задачу или null, если задача сразу завершилась без подписчиков.
        /// </summary>
        internal DsEquipTask AcceptTask(LockTicket<PollDataServiceTaskBag> pdTicket, DsEquip equip, PreTaskBase preTask, IDsEquipTaskSubscription subscription)
        {
            // Duplicate requests are merged. For example, two subscribers asking for the same
            // archive table share one task that holds two subscriptions.
            var task = FindEquipTask(equip, preTask);
            if (task == null)
            {
                task = preTask switch
                {
                    PreTaskPollArchive p => new DsEquipTaskPollArchive(equip, p),
                    PreTaskPollCurrent p => new DsEquipTaskPollCurrent(equip, p),
                    PreTaskSetData p => new DsEquipTaskSetData(equip, p),
                    PreTaskTimeSync p => new DsEquipTaskTimeSync(equip, p),
                    PreTaskSpecGallezaControl p => new DsEquipTaskSpecGallezaControl(equip, p),
                    _ => null,
                };
                // An unknown pre-task type queues nothing and returns null.
                if (task == null)
                    return null;
                // If Prepare completes the task at once, it is not queued, but it is still
                // returned and still gets the subscription.
                task.Prepare();
                if (task.State != TaskStateEnum.Completed)
                    equip.Tasks.Add(task);
            }
            // A null subscription (as the scheduler passes) adds nothing, and the same
            // subscription is never added twice.
            if (subscription != null && !task.Subscriptions.Contains(subscription))
                task.Subscriptions.Add(subscription);
            return task;
        }

        /// <summary>
        /// Ставит задачу в очередь прибора из БД (сессия и прибор создаются при необходимости)
        /// </summary>
        internal DsEquipTask AcceptTask(DbEquip dbEquip, PreTaskBase preTask, IDsEquipTaskSubscription subscription, CancellationToken cancellationToken)
        {
            return AcceptTask(dbEquip.Id, preTask, subscription, cancellationToken);
        }

        DsEquipTask AcceptTask(int equipId, PreTaskBase preTask, IDsEquipTaskSubscription subscription, CancellationToken cancellationToken)
        {
            // Both the equip and its group connection come from the ServiceCore caches. If either
            // is unknown, nothing is queued.
            var equipDef = Program.ServiceCore.GetEquip(equipId);
            if (equipDef == null)
                return null;
            var group = Program.ServiceCore.GetGroupConnection(equipDef.GroupConnectionId);
            if (group == null)
                return null;
            // A write lock is needed because a session may be added to Bag.
            using (var pdTicket = Bag.Write(cancellationToken))
            {
                if (!pdTicket.Object.Sessions.TryGetValue(group.Id, out var session))
                {
                    // One session per group connection, with its SIP account when the group has
                    // one.
                    session = new DsSession(group, group.SipAccountId.HasValue ? Program.ServiceCore.GetSipAccount(group.SipAccountId.Value) : null);
                    pdTicket.Object.Sessions.Add(group.Id, session);
                }
                using (LockTicket.Create(session.Locker, LockTypeEnum.Write, cancellationToken))
                {
                    var equip = session.Equips.FirstOrDefault(c => c.EquipDef.Id == equipId);
                    if (equip == null)
                    {
                        // With no driver the method returns null. The session may be left empty,
                        // and RemoveEmptySessions drops it later.
                        if ((equip = CreateEquip(session, equipDef)) == null)
                            return null;
                        session.Equips.Add(equip);
                    }
                    return AcceptTask(pdTicket, equip, preTask, subscription);
                }
            }
        }

        /// <summary>
        /// Настройки прибора можно не опрашивать, пока не истек период опроса настроек от их последнего опроса
        /// </summary>
        internal static bool AllowSkipPollEquipSettings(in DsEquipTask task)
        {
            var equipId = task.Equip.EquipDef.Id;
            var last = Program.ServiceCore.GetLastPollDataEquipSettings(equipId);
            var period = Program.ServiceCore.GetEquipPeriodEquipSettings(equipId);
            // For example, if settings were last read at 10:00 UTC with a one-day period, skipping
            // is allowed until 10:00 the next day by system time. With no last read or no period,
            // the result is false and settings are read.
            return last.HasValue && period != null && period.AddToTime(last.Value.UtcDateTime) > Program.ServiceCore.SystemTimeOffset.UtcDateTime;
        }

        /// <summary>
        /// Шедулер: приборам без задач в очереди ставятся задачи, срок которых наступил (ServiceCore.GetEquipTasks)
        /// </summary>
        void Schedule(CancellationToken cancellationToken)
        {
            int[] equipIds;
            using (var ticket = Program.ServiceCore.Equips.Read(cancellationToken))
                equipIds = ticket.Object.Keys.ToArray();
            HashSet<int> busy;
            // An equip counts as busy while it sits in any session, so it gets no new tasks until
            // all of its tasks have finished and it has been pruned.
            using (var ticket = Bag.Read(cancellationToken))
                busy = ticket.Object.Sessions.Values.SelectMany(c => c.Equips).Select(c => c.EquipDef.Id).ToHashSet();
            foreach (var equipId in equipIds.Where(c => !busy.Contains(c)))
            {
                // Due pre-tasks are queued without a subscriber.
                var tasksInfo = Program.ServiceCore.GetEquipTasks(equipId, null);
                foreach (var preTask in tasksInfo.Tasks)
                    AcceptTask(equipId, preTask, null, cancellationToken);
            }
        }

        /// <summary>
        /// Изменённые и удалённые в БД приборы и группы подключения снимаются с опроса; следующий проход шедулера
        /// ставит их задачи заново по новым описаниям.
        /// </summary>
        void ProcessChanges(CancellationToken cancellationToken)
        {
            var groups = new HashSet<int>();
            var equips = new HashSet<int>();
            // Each of the four sets is emptied under its own lock. Group ids go into one set and
            // equip ids into the other, and clearing the sources means each id is handled only
            // once.
            foreach (var (set, target) in new[] { (UpdatedGroupConnections, groups), (RemovedGroupConnections, groups), (UpdatedEquips, equips), (RemovedEquips, equips) })
                using (var ticket = set.Write(cancellationToken))
                {
                    target.UnionWith(ticket.Object);
                    ticket.Object.Clear();
                }
            if (groups.Count == 0 && equips.Count == 0)
                return;
            // A read lock on Bag is enough here because no session is added or removed. A changed
            // group cancels the whole session; otherwise only the listed equips are cancelled.
            using (var pdTicket = Bag.Read(cancellationToken))
                foreach (var session in pdTicket.Object.Sessions.Values)
                    using (LockTicket.Create(session.Locker, LockTypeEnum.Write, cancellationToken))
                    {
                        if (groups.Contains(session.GroupConnection.Id))
                            session.Complete(ErrorEnum.Canceled);
                        else
                            foreach (var equip in session.Equips.Where(c => equips.Contains(c.EquipDef.Id)).ToArray())
                                session.CompleteEquip(equip, ErrorEnum.Canceled);
                    }
        }

        void RemoveEmptySessions(CancellationToken cancellationToken)
        {
            // The matches are copied to an array first, so the dictionary is not changed while it
            // is being enumerated.
            using (var pdTicket = Bag.Write(cancellationToken))
                foreach (var item in pdTicket.Object.Sessions.Where(c => c.Value.Equips.Count == 0).ToArray())
                    pdTicket.Object.Sessions.Remove(item.Key);
        }

        #endregion

        #region Выполнение задач сессии

        /// <summary>
        /// Один шаг текущей задачи сессии: переход из начальной стадии и запрос транспортной службе; ответы
        /// на запрос приходят от неё позже (TransportClient_ReceivedResponse).
        /// </summary>
        void ProcessSession(DsSession session, CancellationToken cancellationToken)
        {
            using (LockTicket.Create(session.Locker, LockTypeEnum.Write, cancellationToken))
            {
                foreach (var equip in session.Equips)
                {
                    // Completed tasks are marked IsRemoved and then removed. Equips left with no
                    // tasks are removed next, which the scheduler relies on to treat them as free
                    // again.
                    equip.Tasks.Where(c => c.State == TaskStateEnum.Completed).ToList().ForEach(c => c.IsRemoved = true);
                    equip.Tasks.RemoveAll(c => c.IsRemoved);
                }
                session.Equips.RemoveAll(c => c.Tasks.Count == 0);
                // Текущая задача сменяется и тогда, когда она завершена вместе с сессией (Complete: её приборы уже убраны, отметки IsRemoved нет)
                var task = session.CurrentEquipTask;
                // A session runs one task at a time. The next one is the first task of the first
                // equip, in queue order.
                if (task == null || task.IsRemoved || task.State == TaskStateEnum.Completed)
                    task = session.CurrentEquipTask = session.Equips.SelectMany(c => c.Tasks).FirstOrDefault();
                if (task == null)
                    return;
                // A new task is run once. Advance then moves it past any stage that sends no
                // request.
                if (task.State == TaskStateEnum.New)
                    task.Run();
                Advance(task);
                // Клиент, принявший запрос, закрыт (связь с транспортной службой прервана): ответов не будет, задача завершается
                if (task.RequestId.HasValue && requestClients.TryGetValue(task, out var requestClient) && !requestClient.IsOpened)
                    task.Complete(ErrorEnum.TransportNotConnected);
                // While RequestId is set, the task sends no further request; it is waiting for
                // responses.
                if (task.State == TaskStateEnum.Completed || task.RequestId.HasValue)
                    return;
                // For example, if the last transaction was at 12:00:00, a parse-waiting archive
                // task sends nothing before 12:00:30.
                if (task is DsEquipTaskPollArchive { Stage: DsEquipTaskPollArchiveStageEnum.FileParsingWaitComplete } && DateTime.Now - session.LastTransaction < KeepAlivePeriod)
                    return;
                var request = task.ProcessRequest(cancellationToken);
                // No request means either a stage that sends none is skipped or the task is
                // completed (see OnNoRequest).
                if (request == null)
                {
                    OnNoRequest(task);
                    return;
                }
                // The transaction time is stamped before sending, so the keep-alive interval
                // counts from the send.
                session.UpdateLastTransaction();
                VspContentResponse response;
                try
                {
                    response = SendToTransport(request, cancellationToken);
                }
                catch (Exception ex)
                {
                    if (VspCommonHelper.IsCancelException(ex))
                        throw;
                    // A failed send drops the client so the next send reopens it, and the task
                    // completes with TransportNotConnected.
                    Program.Log.Write(VspLogMessageType.Error, "Сбор данных: ошибка запроса к транспортной службе", ex, true);
                    transportClient?.Dispose();
                    transportClient = null;
                    response = new VspContentResponse(ErrorEnum.TransportNotConnected);
                }
                // Транспортная служба приняла запрос: ответы на него придут с его номером
                if (response.Error == ErrorEnum.Ok)
                {
                    task.RequestId = response.RequestId;
                    // The client is stored per task so a closed connection can be detected later.
                    // The weak table does not keep a removed task alive.
                    requestClients.AddOrUpdate(task, transportClient);
                }
                else
                    task.Complete(response.Error);
            }
        }

        /// <summary>
        /// Ответ транспортной службы передаётся задаче, ожидающей ответа на запрос с этим номером
        /// </summary>
        void TransportClient_ReceivedResponse(object sender, VspServiceClientResponseEventArgs e)
        {
            // Messages that are not a response, or carry no content, are ignored.
            if (!e.Message.TryGetData<VspContentResponse>(false, out var content) || content == null)
                return;
            DsSession[] sessions;
            using (var ticket = Bag.Read(e.CancellationToken))
                sessions = ticket.Object.Sessions.Values.ToArray();
            foreach (var session in sessions)
            {
                using (LockTicket.Create(session.Locker, LockTypeEnum.Write, e.CancellationToken))
                {
                    // Only unfinished tasks match the request id. The first match is handled, and
                    // the method returns without checking other sessions.
                    var task = session.Equips.SelectMany(c => c.Tasks).FirstOrDefault(c => c.RequestId == content.RequestId && c.State != TaskStateEnum.Completed);
                    if (task == null)
                        continue;
                    session.UpdateLastTransaction();
                    session.IsAlive = true;
                    // TsResponseContentBase content goes to the task even when it carries an
                    // error; any other error completes the task.
                    if (content is TsResponseContentBase || content.Error == ErrorEnum.Ok)
                        task.ProcessResponse(content, e.CancellationToken);
                    else
                        task.Complete(content.Error);
                    return;
                }
            }
        }

        /// <summary>
        /// Переход задачи из стадий, в которых она сама запросов не формирует
        /// </summary>
        void Advance(DsEquipTask task)
        {
            switch (task)
            {
                case DsEquipTaskPollArchive a when a.Stage == DsEquipTaskPollArchiveStageEnum.BeforeConnect:
                    a.Stage = DsEquipTaskPollArchiveStageEnum.Connect;
                    break;
                case DsEquipTaskPollArchive a when a.Stage == DsEquipTaskPollArchiveStageEnum.AfterConnect:
                    a.Stage = DsEquipTaskPollArchiveStageEnum.ReadTime;
                    break;
                case DsEquipTaskPollArchive a when a.Stage == DsEquipTaskPollArchiveStageEnum.FileParsingStart:
                    // The parser is registered before it starts, so Stop can reach it. The stage
                    // moves to waiting before Start is called.
                    var parser = new FileParserTask(a.CurrentPart);
                    using (var ticket = FileParsers.Write())
                        ticket.Object.Tasks.Add(parser);
                    a.Stage = DsEquipTaskPollArchiveStageEnum.FileParsingWaitComplete;
                    parser.Start();
                    break;
                case DsEquipTaskPollCurrent c when c.Stage == DsEquipTaskPollCurrentStageEnum.Init:
                    // The settings stage is skipped when settings are not forced and were read
                    // within their period.
                    c.SetStage(!c.ForcePollEquipSettings && AllowSkipPollEquipSettings(task) ? DsEquipTaskPollCurrentStageEnum.ReadParams : DsEquipTaskPollCurrentStageEnum.ReadSettings);
                    break;
                case DsEquipTaskSetData s when s.Stage == DsEquipTaskSetDataStageEnum.Init:
                    s.SetStage(!s.ForcePollEquipSettings && AllowSkipPollEquipSettings(task) ? DsEquipTaskSetDataStageEnum.ReadParams : DsEquipTaskSetDataStageEnum.ReadSettings);
                    break;
                case DsEquipTaskTimeSync t when t.Stage == DsEquipTaskTimeSyncStageEnum.Init:
                    t.Stage = DsEquipTaskTimeSyncStageEnum.WriteTime;
                    break;
                case DsEquipTaskSpecGallezaControl g when g.Stage == DsEquipTaskSpecGallezaControlStageEnum.Init:
                    g.Stage = DsEquipTaskSpecGallezaControlStageEnum.Request;
                    break;
            }
        }

        /// <summary>
        /// Задача не сформировала запрос: стадия без запросов пропускается, иначе задача завершается
        /// </summary>
        static void OnNoRequest(DsEquipTask task)
        {
            switch (task)
            {
                case DsEquipTaskPollArchive a when a.Stage == DsEquipTaskPollArchiveStageEnum.ReadTime:
                    // нет параметра часов прибора
                    a.SetStage(!a.ForcePollEquipSettings && AllowSkipPollEquipSettings(task) ? DsEquipTaskPollArchiveStageEnum.ReadArchive : DsEquipTaskPollArchiveStageEnum.ReadSettings);
                    break;
                case DsEquipTaskPollArchive a when a.Stage == DsEquipTaskPollArchiveStageEnum.ReadSettings:
                    a.SetStage(DsEquipTaskPollArchiveStageEnum.ReadArchive);
                    break;
                case DsEquipTaskPollArchive a when a.Stage == DsEquipTaskPollArchiveStageEnum.ReadArchive:
                    // A part without a request fails with RequestNotPresent. With no part left,
                    // the task completes with the first non-Ok child error, or the enum's default
                    // value when every child is Ok.
                    if (a.CurrentPart != null)
                        a.CurrentPart.Complete(ErrorEnum.RequestNotPresent);
                    else // все части опрошены и разобраны
                        a.Complete(a.Childs.Select(c => c.Error).FirstOrDefault(c => c != ErrorEnum.Ok));
                    break;
                case DsEquipTaskPollCurrent c when c.Stage == DsEquipTaskPollCurrentStageEnum.ReadSettings:
                    c.SetStage(DsEquipTaskPollCurrentStageEnum.ReadParams);
                    break;
                case DsEquipTaskSetData s when s.Stage == DsEquipTaskSetDataStageEnum.ReadSettings:
                    s.SetStage(DsEquipTaskSetDataStageEnum.ReadParams);
                    break;
                default:
                    // Any other stage without a request completes the task with RequestNotPresent.
                    task.Complete(ErrorEnum.RequestNotPresent);
                    break;
            }
        }

        /// <summary>
        /// Запрос транспортной службе этого узла (с обратным вызовом: она отвечает приёмом запроса и его номером)
        /// </summary>
        VspContentResponse SendToTransport(VspContentRequest request, CancellationToken cancellationToken)
        {
            // A missing or closed client is replaced by a new one, which gets the response handler
            // and is opened on the local transport service port with a 60 s timeout.
            if (transportClient == null || !transportClient.IsOpened)
            {
                transportClient?.Dispose();
                transportClient = new global::VspServiceClientCallback();
                transportClient.ReceivedResponse += TransportClient_ReceivedResponse;
                transportClient.Open(new Uri("http://127.0.0.1:" + VspGlobal.ServerConfiguration.Network.TransportServicePort), cancellationToken, TimeSpan.FromSeconds(60));
            }
            // Sender and recipient are both this node. AllowCallback lets later responses come
            // back through the same client.
            var message = new VspGrpcRequest
            {
                SenderType = VspMessageEndPointTypeEnum.DataService,
                SenderSystemNodeId = Program.ServiceCore.SystemNode.Id,
                RecipientType = VspMessageEndPointTypeEnum.TransportService,
                RecipientSystemNodeId = Program.ServiceCore.SystemNode.Id,
                AllowCallback = true,
            };
            message.SetData(request);
            // The reply only confirms that the request was accepted and gives its RequestId; the
            // data itself comes later through ReceivedResponse.
            return transportClient.Request(message, cancellationToken).GetData<VspContentResponse>();
        }

        #endregion
    }
}
