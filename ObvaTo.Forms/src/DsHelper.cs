/*
 * Runs queued requests against data services on several system nodes and reports their progress
 * through events. Start groups tasks by node into lists, sends the first task of each node at
 * once, and keeps the rest waiting. Replies come in through the client's ReceiveDataService event
 * and are matched to a task by sender node and RequestId. HandleTask reads the reply and then
 * sends the task's request if it is still pending. SetTaskComplete ends a task, raises Stopped and
 * starts the next task in the same node's list, so each node runs its tasks one at a time in
 * order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Services
{
    /// <summary>
    /// A Component so it can sit on a form and be disposed with the form's container.
    /// </summary>
    public class DsHelper : Component
    {
        /// <summary>
        /// Keyed by system node id, and each list is that node's queue: its first entry is the task
        /// in flight. Empty lists are removed, so Count == 0 means nothing is active, and Start
        /// requires this.
        /// </summary>
        Dictionary<int, List<DsHelperTask>> _activeTasks = new Dictionary<int, List<DsHelperTask>>();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ReadOnlyDictionary<int, List<DsHelperTask>> ActiveTasks { get; private set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsRunning { get; private set; }

        /// <summary>
        /// Null means the effective client is VspClient.Default.
        /// </summary>
        VspClient client;

        /// <summary>
        /// The client the requests go through (VspClient.Default unless set).
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public VspClient Client
        {
            get { return client ?? VspClient.Default; }
            // Detaching from the effective client before the swap keeps handlers off the old
            // client and avoids a second subscription. Setting null reattaches to
            // VspClient.Default.
            set
            {
                Client.ReceiveDataService -= OnVspClientReceiveDataService;
                Client.Disconnected -= OnVspClientDisconnected;
                client = value;
                Client.ReceiveDataService += OnVspClientReceiveDataService;
                Client.Disconnected += OnVspClientDisconnected;
            }
        }

        /// <summary>
        /// <param name="sender">Объекскт DsHelper.</param>
        /// <param name="e">Параметры события: DsHelperStartedEventArgs.</param>
        /// </summary>
        public event DsHelperStartedEventHandler Request;
        /// <summary>
        /// <param name="sender">Объекскт DsHelper.</param>
        /// <param name="e">Параметры события: DsHelperStoppedEventArgs.</param>
        /// </summary>
        public event DsHelperStoppedEventHandler Stopped;
        /// <summary>
        /// <param name="sender">Объекскт DsHelper.</param>
        /// <param name="e">Параметры события: DsHelperResponseEventArgs.</param>
        /// </summary>
        public event DsHelperResponseEventHandler Response;

        /// <summary>
        /// InitializeComponent runs first so the designer container exists, then the handlers
        /// attach to the effective client, which is Default until Client is set.
        /// </summary>
        public DsHelper()
        {
            InitializeComponent();

            ActiveTasks = new ReadOnlyDictionary<int, List<DsHelperTask>>(_activeTasks);
            Client.ReceiveDataService += OnVspClientReceiveDataService;
            Client.Disconnected += OnVspClientDisconnected;
            // Disposal goes through OnDisposed, which detaches and cancels outstanding work.
            Disposed += OnDisposed;
        }

        public DsHelper(IContainer container) : this()
        {
            // Registers with the container so disposing the container also disposes this helper.
            container.Add(this);
        }

        /// <summary>
        /// Subscribers are cleared before Stop, so disposal completes every task without raising
        /// Stopped to outside code.
        /// </summary>
        void OnDisposed(object sender, EventArgs e)
        {
            Client.ReceiveDataService -= OnVspClientReceiveDataService;
            Client.Disconnected -= OnVspClientDisconnected;

            Request = null;
            Stopped = null;
            Response = null;

            Stop(ErrorEnum.DsHelperDisposing);
        }

        void OnVspClientDisconnected(object sender, EventArgs e)
        {
            // A lost connection completes every active task. Each task keeps any result it already
            // had, and the others get ErrorEnum.Unknown.
            Stop(ErrorEnum.Unknown, "Соединение с сервером потеряно.");
        }

        void OnVspClientReceiveDataService(object sender, ReceiveServiceResponseEventArgs e)
        {
            // Locks the same object as Start and Stop, so a reply is never processed while tasks
            // are being added or stopped.
            lock (this)
            {
                List<DsHelperTask> ts;

                // Only VspContentResponse replies from a node with active tasks are considered,
                // and other messages are ignored.
                if (e.Content is VspContentResponse && _activeTasks.TryGetValue(e.Message.SenderSystemNodeId, out ts))
                {
                    foreach (DsHelperTask t in ts) {
                        // Only the first task whose LastRequestId equals the reply's RequestId is
                        // handled.
                        if (t.LastRequestId == ((VspContentResponse)e.Content).RequestId) {
                            HandleTask(t, e);
                            return;
                        }
                    }

                    return;
                }
            }
        }

        /// <summary>
        /// Исключение - если идет опрос.
        /// </summary>
        public void Start(Dictionary<int, List<DsHelperTask>> tasks)
        {
            lock (this) {
                // Starting again while any task is still active is rejected.
                if (_activeTasks.Count != 0)
                    throw new InvalidOperationException();

                // A null or empty set of tasks is also rejected.
                if (tasks == null || tasks.Count == 0)
                    throw new InvalidOperationException();

                foreach (var kv in tasks)
                    _activeTasks.Add(kv.Key, kv.Value);

                bool started = false;

                // Only the first task of each node is sent here. Later tasks start from
                // SetTaskComplete when the one before them ends.
                foreach (var kv in tasks)
                {
                    DsHelperTask t = kv.Value.First();
                    HandleTask(t);

                    // HandleTask may complete the task at once on a send error, so its state is
                    // checked after the call.
                    if (!started && t.State == TaskStateEnum.Started)
                        started = true;
                }

                IsRunning = started;
            }
        }

        /// <summary>
        /// The tasks grouped by their node (the callers that pass a list or one task).
        /// </summary>
        public void Start(IEnumerable<DsHelperTask> tasks) => Start(tasks.GroupBy(t => t.SystemNodeId).ToDictionary(g => g.Key, g => g.ToList()));

        public void Start(DsHelperTask task) => Start(new[] { task });

        public void Stop(ErrorEnum tasksResult, string message = null)
        {
            lock (this) {
                // Takes a snapshot because SetTaskComplete removes tasks from these lists and
                // dictionary while the loop runs.
                DsHelperTask[] ts = _activeTasks.Values.SelectMany(x => x).ToArray();

                foreach (DsHelperTask t in ts) {
                    SetTaskComplete(t, tasksResult, message);
                }
            }
        }

        /// <summary>
        /// Ends one task and advances its node's queue. It is called under the lock from Stop, from
        /// reply handling, and from HandleTask's error path.
        /// </summary>
        void SetTaskComplete(DsHelperTask task, ErrorEnum result, string message = null)
        {
            // A cancel goes out only for a task that has a request in flight on an open
            // connection. Failures of the cancel are ignored so completion still happens.
            if (task.State == TaskStateEnum.Started && Client.IsOpened && task.LastRequestId != null) {
                try {
                    VspContentCancelRequest r = new VspContentCancelRequest {
                        RequestId = (int) task.LastRequestId
                    };
                    // The cancel passes allowCallback false.
                    DoVspClientRequest(task, r, false);
                }
                catch {

                }

                task.LastRequestId = null;
            }

            if (task.State != TaskStateEnum.Completed)
                task.State = TaskStateEnum.Completed;

            // The first result recorded wins. A task that already has a non-Unknown result keeps
            // it when Stop later passes another one.
            if (task.Result == ErrorEnum.Unknown)
                task.Result = result;

            List<DsHelperTask> ts;
            if (_activeTasks.TryGetValue(task.SystemNodeId, out ts))
            {
                ts.Remove(task);

                if (ts.Count == 0)
                    _activeTasks.Remove(task.SystemNodeId);

                if (_activeTasks.Count == 0)
                    IsRunning = false;

                // Exceptions from Stopped handlers are swallowed so the queue still advances.
                if (Stopped != null)
                {
                    try
                    {
                        Stopped(this, new DsHelperStoppedEventArgs(task, message));
                    }
                    catch
                    {

                    }
                }

                // Starts the node's next task. That task is Pending, so HandleTask sends its
                // request.
                if (ts.Count > 0)
                    HandleTask(ts.First());
            }
        }

        /// <summary>
        /// Works in two phases: with e it interprets the reply, and then, if the task is still
        /// Pending, it builds and sends the task's request. A task that got a reply is already
        /// Started or Completed, so the second phase sends nothing for it.
        /// </summary>
        void HandleTask(DsHelperTask task, ReceiveServiceResponseEventArgs e = null)
        {
            // Если запуск задачи дает ошибку,
            // не надо прерывать цепочку запросов других задач.
            try {
                VspContentRequest request = null;

                if (e != null) {
                    switch (e.Content.Ident.Id) {
                        case VspContentClasses.DsPollDataResponse:
                            DsPollDataResponseContent responsePoll = (DsPollDataResponseContent) e.Content;

                            if (Response != null) {
                                Response(this, new DsHelperResponseEventArgs(task, responsePoll));
                            }

                            switch (responsePoll.Error) {
                                case ErrorEnum.Unknown:
                                    // An Unknown error keeps a Continuous task active to wait for
                                    // further replies. Any other task completes.
                                    if (!task.ProcessStyle.HasFlag(RequestProcessStyleEnum.Continuous))
                                        SetTaskComplete(task, ErrorEnum.Unknown, "");
                                    break;
                                case ErrorEnum.Ok:
                                    // Если есть хотя бы один положительный ответ.
                                    if (responsePoll.Equips.Any(x => x.Error != 0)) {
                                        SetTaskComplete(task , responsePoll.Error);
                                    }
                                    else {
                                        // Marking Completed first makes SetTaskComplete skip the
                                        // cancel request, since the server has already answered.
                                        task.State = TaskStateEnum.Completed;
                                        SetTaskComplete(task, ErrorEnum.Unknown, "По запросу ничего не получено.");
                                    }
                                    break;
                                default:
                                    // Завершаем задачу при получении любой ошибки, не только EQUIP_ERROR_VSP_SERVER, но и других
                                    // (например PDS_ERROR_APPLICATION_BUSY).
                                    SetTaskComplete(task, responsePoll.Error);
                                    break;
                            };

                            break;
                        case VspContentClasses.DsSaveDataResponse:
                            DsSaveDataResponseContent responseSave = (DsSaveDataResponseContent) e.Content;

                            if (Response != null) {
                                Response(this, new DsHelperResponseEventArgs(task, responseSave));
                            }

                            // Completed before SetTaskComplete, so no cancel is sent for a save
                            // that has been answered.
                            task.State = TaskStateEnum.Completed;
                            SetTaskComplete(task, responseSave.Error);
                            break;
                        case VspContentClasses.DsUpdateMessageResponse:
                            DsUpdateMessageResponseContent responseMessage = (DsUpdateMessageResponseContent) e.Content;

                            if (Response != null) {
                                Response(this, new DsHelperResponseEventArgs(task, responseMessage));
                            }

                            // Same as for saves: the update has been answered, so no cancel is
                            // sent.
                            task.State = TaskStateEnum.Completed;
                            SetTaskComplete(task, responseMessage.Error);
                            break;
                        default:
                            // An unrecognised reply type ends the task with
                            // DsHelperMessageUnknown.
                            SetTaskComplete(task, ErrorEnum.DsHelperMessageUnknown, "Принят неизвестный ответ по запросу.");
                            break;
                    }
                }

                if (task.State == TaskStateEnum.Pending) {
                    switch (task.Type) {
                        case DsHelperTaskTypeEnum.PollData:
                            DsPollDataRequestContent pollRequest = new DsPollDataRequestContent {
                                ProcessStyle = task.ProcessStyle
                            };

                            object pollSettings;

                            // The poll settings of the request (what to poll, archive depth) are passed
                            // to the server through the task's Objects bag under the key "task".
                            if (task.Objects.TryGetValue("task", out pollSettings))
                                pollRequest.Task = (DsPollDataRequestTask)pollSettings;

                            // Only each equip's Id goes into the request.
                            foreach (DbEquip equip in task.Equips) {
                                DsPollDataRequestEquip requestEquip = new DsPollDataRequestEquip {
                                    Id = equip.Id,
                                };

                                pollRequest.Equips.Add(requestEquip);
                            }

                            request = pollRequest;
                            break;
                        case DsHelperTaskTypeEnum.SaveData:
                            // The cast requires SaveData tasks to be DsHelperTaskSaveData. A
                            // mismatch throws and ends up in the catch below. The same holds for
                            // the UpdateMessage and SendEmail casts.
                            DsHelperTaskSaveData saveTask = (DsHelperTaskSaveData) task;

                            DsSaveDataRequestContent saveRequest = new DsSaveDataRequestContent {
                                Equip = saveTask.EquipTable.Equip,
                                PollDataType = PollDataCommonHelper.GetPollDataType(saveTask.EquipTable.Table.TableInfoBag.TableInfo.GetArchiveType()),
                                Table = saveTask.EquipTable.Table,
                                GroupConnection = saveTask.EquipTable.GroupConnection,
                                UserId = saveTask.UserId,
                                PollDataSource = saveTask.PollDataSource
                            };

                            request = saveRequest;
                            break;
                        case DsHelperTaskTypeEnum.UpdateMessage:
                            DsHelperTaskUpdateMessage messageTask = (DsHelperTaskUpdateMessage) task;

                            DsUpdateMessageRequestContent messageRequest = new DsUpdateMessageRequestContent {
                                UpdateMessageDatas = messageTask.UpdateMessageDatas
                            };

                            request = messageRequest;
                            break;
                        case DsHelperTaskTypeEnum.SendEmail:
                            DsHelperTaskSendEmail emailTask = (DsHelperTaskSendEmail) task;

                            request = new DsSendEmailRequestContent {
                                RecipientEmail = emailTask.RecipientEmail,
                                SmtpProperties = emailTask.SmtpProperties
                            };
                            break;
                        default:
                            // An unsupported type completes the task, and request stays null so
                            // nothing is sent.
                            SetTaskComplete(task, ErrorEnum.DsHelperUnsupportedTaskType, null);
                            break;
                    }
                }

                if (request != null) {
                    // The monitor is reentrant, so taking it again from inside the receive handler
                    // or Start does not block.
                    lock (this) {
                        VspContentResponse resp = DoVspClientRequest(task, request);

                        // A rejected request ends the task with the server's error and does not
                        // raise Request.
                        if (resp.Error != ErrorEnum.Ok) {
                            SetTaskComplete(task, resp.Error);
                            return;
                        }

                        // Stored so the receive handler can match the next reply and
                        // SetTaskComplete can cancel it.
                        task.LastRequestId = resp.RequestId;

                        if (task.State == TaskStateEnum.Pending)
                            task.State = TaskStateEnum.Started;

                        if (Request != null)
                            Request(this, new DsHelperStartedEventArgs(task));
                    }
                }
            }
            catch (Exception ex) {
                // Any exception while reading a reply or sending ends the task with
                // DsHelperUnsupportedTaskType and the exception text, so other tasks keep running.
                SetTaskComplete(task, ErrorEnum.DsHelperUnsupportedTaskType, ex.Message);
            }
        }

        /// <summary>
        /// Wraps the content in a message from this client's node to the data service on the task's
        /// node, and returns the reply content.
        /// </summary>
        VspContentResponse DoVspClientRequest(DsHelperTask task, VspContentRequest request, bool allowCallback = true)
        {
            var m = new VspGrpcRequest();
            m.SenderType = VspMessageEndPointTypeEnum.Client;
            m.SenderSystemNodeId = Client.SystemNodeId;
            m.RecipientType = VspMessageEndPointTypeEnum.DataService;
            m.RecipientSystemNodeId = task.SystemNodeId;
            m.AllowCallback = allowCallback;
            m.SetData(request);

            // The reply's RequestId is what later matches incoming service messages to a task, so
            // the content must be a VspContentResponse (an error reply throws here).
            return Client.Request(m, System.Threading.CancellationToken.None).GetData<VspContentResponse>();
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container. Detaching from the client is done in OnDisposed.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
    }

    /// <summary>
    /// Raised for every poll, save or update reply before the task is completed, with the reply
    /// content as received.
    /// </summary>
    public class DsHelperResponseEventArgs : EventArgs
    {
        public DsHelperTask Task { get; private set; }
        public VspContentResponse Response { get; private set; }

        public DsHelperResponseEventArgs(DsHelperTask task, VspContentResponse contentResponse)
        {
            Task = task;
            Response = contentResponse;
        }
    }

    public class DsHelperStoppedEventArgs : EventArgs
    {
        public DsHelperTask Task { get; private set; }
        /// <summary>
        /// The text passed to SetTaskComplete. It is null for most endings and empty for a finished
        /// non-continuous poll.
        /// </summary>
        public string Message;

        public DsHelperStoppedEventArgs(DsHelperTask task, string message)
        {
            Task = task;
            Message = message;
        }
    }
}
