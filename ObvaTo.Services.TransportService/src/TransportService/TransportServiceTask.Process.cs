/*
 * Answers client requests about communication sessions and registers new incoming TCP sessions.
 * All shared state lives in the Bag, which holds the client tasks and the communication sessions.
 * The Bag is only reached through read or write lock tickets, and the methods take a read ticket
 * to pick up work before a write ticket to change it. Process_DoSpgdataNeeds sends each client the
 * channels that opened or closed since its last answer, and Process_Monitor fills monitor requests
 * with a status line for every session. TCPnewConnection adds sessions that both processing
 * methods see on their next pass, and then sets the transport event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using ObvaTo.Drivers;
using ObvaTo.Services;

namespace ObvaTo.Services.TransportService
    {
    /// <summary>
    /// Задача для выполненя транспортным сервисом
    /// </summary>
    internal partial class TransportServiceTask
        {
        #region Обработка сессий канала связи

        /// <summary>
        ///     Отправка списка доступных каналов в транспортном сервсиею
        /// </summary>
        /// <param name="e">Поток выполнения задачи</param>
        private void Process_DoSpgdataNeeds(ICancel e)
            {
            // Time since the channel list was last sent, compared below with
            // TransportServiceProperties.SpgdataListPeriod, which is taken as seconds.
            TimeSpan span = DateTime.Now - LastResponseTimeSpgdata;
            // Runs only when a session channel state changed or the period has passed. For
            // example, with a period of 10 and the last send 4 seconds ago, the method returns at
            // once unless IsSessionChannelStateChanged is set.
            if (!IsSessionChannelStateChanged && span.TotalSeconds <= TransportServiceProperties.SpgdataListPeriod) return;
            // The flag and the timestamp are reset before any pending client task is found, so the
            // period restarts even when there is no one to answer.
            IsSessionChannelStateChanged = false;
            LastResponseTimeSpgdata = DateTime.Now;

            List<TsClientContent> spgdataTasks = new List<TsClientContent>();
            List<TsClientContent> SpdEventSubscribeTasks = new List<TsClientContent>();
            List<TsClientContent> SpdEventUnsubcribeTasks = new List<TsClientContent>();

            // Takes a read ticket and copies the pending tasks into local lists, so the later
            // steps work on these lists.
            using (var op = Bag.Read(e.CancellationToken))
                {
                // Both list command variants are collected. Each of them is rewritten to
                // GetSpgdataList2 further down.
                spgdataTasks = op.Object.ClientTasks.Where(c => c.State != TaskStateEnum.Completed && (c.ContentRequest.CommandType == TransportServiceCommandEnum.GetSpgdataList || c.ContentRequest.CommandType == TransportServiceCommandEnum.GetSpgdataList2)).ToList();
                // Subscribe and unsubscribe tasks are collected only for the empty check below. No
                // other step uses them.
                SpdEventSubscribeTasks = op.Object.ClientTasks.Where(c => c.State != TaskStateEnum.Completed && c.ContentRequest.CommandType == TransportServiceCommandEnum.SubscribeEvent).ToList();
                SpdEventUnsubcribeTasks = op.Object.ClientTasks.Where(c => c.State != TaskStateEnum.Completed && c.ContentRequest.CommandType == TransportServiceCommandEnum.UnsubscribeEvent).ToList();
                }

            // Returns early if no uncompleted task asks for a list, a subscription or an
            // unsubscription.
            if ((spgdataTasks.Count == 0) && (SpdEventSubscribeTasks.Count == 0) && (SpdEventUnsubcribeTasks.Count == 0)) return;

            Dictionary<int, TsSession> openedSessions = new Dictionary<int, TsSession>();

            // A second read ticket collects the open sessions and answers the pending event and
            // ping tasks of their equipment.
            using (LockTicket<TransportServiceTaskBag> op = Bag.Read(e.CancellationToken))
                {
                foreach (TsSession session in op.Object.CommSessions)
                    {
                    // Sessions whose channel is not Opened are skipped, so they are neither listed
                    // nor have their tasks completed.
                    if (session.ChannelState == TsChannelStateEnum.Opened)
                        {
                        // Open sessions are gathered only when some client wants a list.
                        // Dictionary.Add throws if two sessions share the same Id.
                        if (spgdataTasks.Count > 0)
                            openedSessions.Add(session.Id, session);

                        foreach (TsSessionEquip equip in session.Equips)
                            {
                            foreach (EquipTask task in equip.EquipTasks)
                                {
                                // Pending SpdGetEvent tasks on an open channel are completed with
                                // Ok.
                                if (task.RequestType == RequestTypeEnum.SpdGetEvent)
                                    {
                                    task.Complete(ErrorEnum.Ok);
                                    }
                                else if (task.RequestType == RequestTypeEnum.CONN_PING)
                                    {
                                    // A ping also counts as traffic: it refreshes the session's
                                    // last transaction time and clears its keep-alive marker
                                    // before the task is completed.
                                    session.UpdateLastTransaction();
                                    session.ClearLastKeepAlive();
                                    task.Complete(ErrorEnum.Ok);
                                    }
                                }
                            }
                        }
                    }
                }

            // The write ticket is taken only when there are list requests to update.
            if (spgdataTasks.Count > 0)
                {
                using (var err = Bag.Write(e.CancellationToken))
                    {
                    // chAdded is declared once for all clients and cleared at the end of each
                    // client's pass. chRemoved is rebuilt for each client.
                    Dictionary<int, TsSession> chAdded = new Dictionary<int, TsSession>();
                    Dictionary<int, TsSession> chRemoved;

                    foreach (TsClientContent clData in spgdataTasks)
                        {
                        // Both list variants are answered in the GetSpgdataList2 form, which this
                        // method builds.
                        clData.ContentRequest.CommandType = TransportServiceCommandEnum.GetSpgdataList2;

                        // The first time a client is answered it has no known sessions, so every
                        // open session counts as added and none as removed.
                        if (clData.KnownCommSessionIds == null)
                            {
                            clData.KnownCommSessionIds = new Dictionary<int, TsSession>();
                            chRemoved = new Dictionary<int, TsSession>();
                            }
                        else
                            {
                            // chRemoved starts as a copy of the sessions the client already knows.
                            // Each one that is still open is removed from it below, so what
                            // remains is the set of sessions that are no longer open.
                            chRemoved = new Dictionary<int, TsSession>(clData.KnownCommSessionIds);
                            }

                        // Worked example: the client knows {1, 2, 3} and the open sessions are {2,
                        // 4}. Session 4 is added, and 2 is taken out of chRemoved, leaving {1, 3}.
                        // The known set becomes {2, 4} after the removals.
                        foreach (KeyValuePair<int, TsSession> item in openedSessions)
                            {
                            if (!clData.KnownCommSessionIds.ContainsKey(item.Key))
                                {
                                clData.KnownCommSessionIds.Add(item.Key, item.Value);
                                chAdded.Add(item.Key, item.Value);
                                }
                            else
                                {
                                chRemoved.Remove(item.Key);
                                }
                            }

                        // A RequestDef is appended only when something changed, so the client
                        // receives only the differences and no repeated full list.
                        if (chRemoved.Count > 0 || chAdded.Count > 0)
                            {
                            RequestDef rd = new RequestDef();
                            rd.RequestType = RequestTypeEnum.Read;
                            // Removed sessions are dropped from the client's known set and
                            // reported with IsAlive false. Their error comes from the session
                            // object stored when they were first reported.
                            foreach (var item in chRemoved)
                                {
                                clData.KnownCommSessionIds.Remove(item.Key);
                                ListRow lr = new ListRow() { CommSessionId = item.Key, IsAlive = false };
                                // The session's error is copied to the row only when it is not Ok.
                                if (item.Value.Error != ErrorEnum.Ok) lr.Error = item.Value.Error;
                                rd.ListRows.Add(lr);
                                }

                            foreach (var item in chAdded)
                                {
                                // Added sessions are reported with IsAlive true, together with the
                                // device information that fits their connection type.
                                ListRow lr = new ListRow() { CommSessionId = item.Key, IsAlive = true };
                                if (item.Value.Error != ErrorEnum.Ok) lr.Error = item.Value.Error;

                                // The connection type of the session's group connection decides
                                // which single system information property is copied into the row.
                                // The branches are checked in order and the first match wins.
                                if ((item.Value.GroupConnection.Type == ConnectionTypeEnum.AssvNative) ||
                                     (item.Value.GroupConnection.Type == ConnectionTypeEnum.AssvServer) ||
                                     (item.Value.GroupConnection.Type == ConnectionTypeEnum.NativeClientServer) || (item.Value.GroupConnection.Type == ConnectionTypeEnum.Bars02Modem) || (item.Value.GroupConnection.Type == ConnectionTypeEnum.AssvClient))
                                    {
                                    lr.AssvSysInfo = item.Value.AssvSysInfo;
                                    }
                                else if (item.Value.GroupConnection.Type == ConnectionTypeEnum.Spd_Gprs)
                                    {
                                    lr.SpdSysInfo = item.Value.SpdSysInfo;
                                    }
                                else if ((item.Value.GroupConnection.Type == ConnectionTypeEnum.Teleofis) ||
                                              (item.Value.GroupConnection.Type == ConnectionTypeEnum.TeleofisIOServer) ||
                                              (item.Value.GroupConnection.Type == ConnectionTypeEnum.Teleofis_RTU)
                                            )
                                    {
                                    lr.TeleofisSysInfo = item.Value.TeleofisSysInfo;
                                    }
                                else if ((item.Value.GroupConnection.Type == ConnectionTypeEnum.iRZ_UDP) ||
                                              (item.Value.GroupConnection.Type == ConnectionTypeEnum.iRZ_NativeServer) ||
                                              (item.Value.GroupConnection.Type == ConnectionTypeEnum.iRZ_HTTP)
                                            )
                                    {
                                    lr.iRZSysInfo = item.Value.iRZSysInfo;
                                    }
                                else if (item.Value.GroupConnection.Type == ConnectionTypeEnum.Esco_GPRS)
                                    {
                                    lr.EscoGPRSSysInfo = item.Value.EscoGPRSSysInfo;
                                    }
                                else if (item.Value.GroupConnection.Type == ConnectionTypeEnum.UsrGprs730)
                                    {
                                    lr.UsrGprs730SysInfo = item.Value.UsrGprs730SysInfo;
                                    }
                                else if ((item.Value.GroupConnection.Type == ConnectionTypeEnum.Bars02Multiport_GPRS) ||
                                              (item.Value.GroupConnection.Type == ConnectionTypeEnum.Bars02ModemNative) ||
                                                (item.Value.GroupConnection.Type == ConnectionTypeEnum.Bars02GPRS))
                                    {
                                    lr.Bars02MultiportGPRSSysInfo = item.Value.Bars02MultiportGPRSSysInfo;
                                    }
                                else if ((item.Value.GroupConnection.Type == ConnectionTypeEnum.ELDIS_GPRS) || (item.Value.GroupConnection.Type == ConnectionTypeEnum.Eldis_Modem))
                                    {
                                    lr.EldisGPRSSysInfo = item.Value.EldisGPRSSysInfo;
                                    }
                                else if (item.Value.GroupConnection.Type == ConnectionTypeEnum.BitCordSprut_Modem)
                                    {
                                    // The value comes from the session's
                                    // BitCordSprutNetGPRSSysInfo but goes into the row's
                                    // BitCordSprutNetSysInfo.
                                    lr.BitCordSprutNetSysInfo = item.Value.BitCordSprutNetGPRSSysInfo;
                                    }
                                else if (item.Value.GroupConnection.Type == ConnectionTypeEnum.Pulsar)
                                    {
                                    lr.PulsarGPRSSysInfo = item.Value.PulsarGPRSSysInfo;
                                    }
                                else if ((item.Value.GroupConnection.Type == ConnectionTypeEnum.GPRSRobustel) || (item.Value.GroupConnection.Type == ConnectionTypeEnum.GPRSRobustel_Native) || (item.Value.GroupConnection.Type == ConnectionTypeEnum.Robustel_Gprs_Modem))
                                    {
                                    lr.RobustelGPRSSysInfo = item.Value.RobustelGPRSSysInfo;
                                    }
                                else if (item.Value.GroupConnection.Type == ConnectionTypeEnum.GPRSEbyte)
                                    {
                                    lr.EbyteGPRSSysInfo = item.Value.EbyteGPRSSysInfo;
                                    }
                                else if ((item.Value.GroupConnection.Type == ConnectionTypeEnum.LersLiteSimplified) || (item.Value.GroupConnection.Type == ConnectionTypeEnum.LersLite) || (item.Value.GroupConnection.Type == ConnectionTypeEnum.LersLite_GPRS) || (item.Value.GroupConnection.Type == ConnectionTypeEnum.LersLiteSimplified_GPRS))
                                    {
                                    lr.LersLiteSysInfo = item.Value.LersLiteSysInfo;
                                    }
                                else if ((item.Value.GroupConnection.Type == ConnectionTypeEnum.LersPlus) || (item.Value.GroupConnection.Type == ConnectionTypeEnum.LersPlusSimplified) || (item.Value.GroupConnection.Type == ConnectionTypeEnum.LersPlus_GPRS) || (item.Value.GroupConnection.Type == ConnectionTypeEnum.LersPlusSimplified_GPRS))
                                    {
                                    lr.LersPlusSysInfo = item.Value.LersPlusSysInfo;
                                    }
                                else if ((item.Value.GroupConnection.Type == ConnectionTypeEnum.Karat902Native) || (item.Value.GroupConnection.Type == ConnectionTypeEnum.Karat902Native_Gprs) || (item.Value.GroupConnection.Type == ConnectionTypeEnum.Karat902Native_Modem))
                                    {
                                    lr.Karat902SysInfo = item.Value.Karat902SysInfo;
                                    }
                                else if ((item.Value.GroupConnection.Type == ConnectionTypeEnum.GPRSHuawei) || (item.Value.GroupConnection.Type == ConnectionTypeEnum.GSM_CSD_Modem) || (item.Value.GroupConnection.Type == ConnectionTypeEnum.Spd_Gsm))
                                    {
                                    lr.GPRSSysInfo = item.Value.GPRSSysInfo;
                                    }
                                else if (item.Value.GroupConnection.Type == ConnectionTypeEnum.Eldis1203_GPRS)
                                    {
                                    lr.Eldis1203GPRSSysInfo = item.Value.Eldis1203GPRSSysInfo;
                                    }
                                else
                                    {
                                    // Types not named in any branch carry only the group
                                    // connection Id, with no device information.
                                    lr.GroupConnectionId = item.Value.GroupConnection.Id;
                                    }
                                rd.ListRows.Add(lr);
                                }
                            // The list answer always has result Ok and an empty value. The rows
                            // carry the content.
                            rd.Result = ErrorEnum.Ok;
                            rd.Value = string.Empty;
                            clData.ContentRequest.Requests.Add(rd);
                            }

                        // chAdded is cleared here because it is shared across clients. If it were
                        // not, the next client would be sent these sessions again, and
                        // Dictionary.Add would throw on a repeated Id.
                        chAdded.Clear();
                        chRemoved.Clear();
                        }
                    }
                openedSessions.Clear();
                }
            }

        /// <summary>
        ///     Отправка списка сессий, устройств, задач и их состояний
        /// </summary>
        /// <param name="e">Поток выполнения задачи</param>
        private void Process_Monitor(ICancel e)
            {
            // Collects the monitor requests that are due in this pass.
            List<TsClientContent> clientsTasks = new List<TsClientContent>();

            using (LockTicket<TransportServiceTaskBag> ticket = Bag.Read(e.CancellationToken))
                {
                foreach (TsClientContent task in ticket.Object.ClientTasks)
                    {
                    // Skips completed tasks and any task whose command is not GetMonitorValue.
                    if (task.State == TaskStateEnum.Completed || task.ContentRequest.CommandType != TransportServiceCommandEnum.GetMonitorValue)
                        continue;

                    TimeSpan period = DateTime.Now - task.lastTime;
                    // UpdatePeriod is nullable, and ConnectionTypeHelper.UpdatePeriodDefault is
                    // used when it is not set. For example, with a period of 5 seconds and
                    // lastTime 7 seconds ago, the task is due.
                    if (task.ContentRequest.UpdatePeriod.GetValueOrDefault(ConnectionTypeHelper.UpdatePeriodDefault) <= period)
                        {
                        // lastTime is moved forward when the task is selected, so the next
                        // snapshot waits a full period again.
                        task.lastTime = DateTime.Now;
                        clientsTasks.Add(task);
                        }
                    }
                }

            if (clientsTasks.Count == 0)
                return;

            // The write ticket lets the step change the client data while it reads every session.
            using (var ticket = Bag.Write(e.CancellationToken))
                {
                foreach (TsClientContent clData in clientsTasks)
                    {
                    // Each snapshot is framed by an empty RequestDef at the start and a Read/Ok
                    // RequestDef at the end. Sessions are added between them.
                    RequestDef rd = new RequestDef();
                    clData.ContentRequest.Requests.Add(rd);
                    // The previous snapshot's sessions are cleared first, so each answer is a
                    // full, current list with no entries added to the last one.
                    clData.Sessions.Clear();

                    foreach (TsSession session in ticket.Object.CommSessions)
                        {
                        // Each session is read under its own read lock, so its state, equipment
                        // and current request are read together.
                        using (var ct = LockTicket.Create(session.Locker, LockTypeEnum.Read, e.CancellationToken))
                        {
                        SessionDef sd = new SessionDef();
                        sd.SessionType = SessionType.Communication;
                        sd.SessionId = session.Id;
                        sd.GroupConnectionId = session.GroupConnection.Id;
                        string SessionState = null;

                        // For a channel that is not open, the text depends only on the channel
                        // state. A state not named in the switch leaves the text null.
                        if (session.ChannelState != TsChannelStateEnum.Opened)
                            {
                            switch (session.ChannelState)
                                {
                                case TsChannelStateEnum.IDLE:
                                    SessionState = "Ожидание";
                                    break;
                                case TsChannelStateEnum.Opening:
                                    SessionState = "Выполняется открытие канала связи";
                                    break;
                                case TsChannelStateEnum.Closing:
                                    SessionState = "Выполняется закрытие канала связи";
                                    break;
                                case TsChannelStateEnum.Closed:
                                    SessionState = "Канал закрыт";
                                    break;
                                case TsChannelStateEnum.ERROR:
                                    SessionState = "Ошибка в канале";
                                    break;
                                default:
                                    break;
                                }
                            }
                        else
                            {
                            // Once the channel is open, the equipment and the current request
                            // decide the text.
                            if (session.Equips.Count == 0)
                                {
                                SessionState = "Нет задач для исполнения";
                                }
                            else
                                {
                                // If a request is running, its equipment Id is reported. A task
                                // with an archive row key is described first; after that come
                                // BulkRead, then Write, and any other request is shown as reading.
                                EquipRequest eq = session.CurrentEquipRequest;
                                if (eq != null)
                                    {
                                    sd.EquipId = eq.Task.Equip.EquipDef.Id;
                                    if (eq.Task.RowKey != null)
                                        {
                                        SessionState = string.Format("Чтение записи архива: {0}", eq.Task.RowKey.ToString());
                                        }
                                    else if (eq.Task.RequestType == RequestTypeEnum.BulkRead)
                                        {
                                        SessionState = $"Пакетное получение данных";
                                        }
                                    else if (eq.Task.RequestType == RequestTypeEnum.Write)
                                        {
                                        SessionState = $"Запись данных";
                                        }
                                    else
                                        SessionState = $"Чтение данных";
                                    }
                                else
                                    {
                                    // With no current request, the equipment Id is taken from the
                                    // first device that has a definition and a task whose error is
                                    // still INDEFINITE. It is reported only when that device also
                                    // has type information.
                                    TsSessionEquip equip = session.Equips.FirstOrDefault(c => c.EquipDef != null && c.EquipTasks.Any(t => t.Error == ErrorEnum.INDEFINITE));
                                    if (equip != null && equip.EquipTypeInfo != null)
                                        {
                                        sd.EquipId = equip.EquipDef.Id;
                                        }

                                    // The connection and wait-connection states are both shown as
                                    // waiting, and Request has its own text. Any other state uses
                                    // the enum's description.
                                    if (session.State == TsSessionStateEnum.CONNECTION || session.State == TsSessionStateEnum.WAIT_CONNECTION)
                                        SessionState = "Ожидание";
                                    else if (session.State == TsSessionStateEnum.Request)
                                        SessionState = "Запрос";
                                    else
                                        SessionState = session.State.GetDescription();
                                    }
                                }
                            }

                        // A null text, from an unlisted channel state, becomes the unknown-state
                        // message, so the field is never null.
                        if (SessionState == null)
                            SessionState = "Неизвестное состояние";

                        sd.SessionState = SessionState;

                        string port = null;

                        // An incoming connection with group connection Id 0 is described by the
                        // first device information that is present, checked in the order below.
                        // Every other session is described by its group connection.
                        if (session.IsIncomingConnection && session.GroupConnection.Id == 0)
                            { //Входящее соединение
                            if (session.AssvSysInfo != null)
                                {
                                // HasFlag is checked in a fixed order, so a device type with
                                // several flags is labelled by the first match. If none matches,
                                // the general ASSV label is used.
                                if (session.AssvSysInfo.DeviceType.HasFlag(AssvDeviceTypeEnum.ASSW_030))
                                    port = string.Format("АССВ-030, идентификатор:{0}", session.AssvSysInfo.Id);
                                else if (session.AssvSysInfo.DeviceType.HasFlag(AssvDeviceTypeEnum.ASSW_030_2))
                                    port = string.Format("АССВ-030 2.0, идентификатор:{0}", session.AssvSysInfo.Id);
                                else if (session.AssvSysInfo.DeviceType.HasFlag(AssvDeviceTypeEnum.ASEW_040))
                                    port = string.Format("АСЕВ-040, идентификатор:{0}", session.AssvSysInfo.Id);
                                else if (session.AssvSysInfo.DeviceType.HasFlag(AssvDeviceTypeEnum.Aspd050))
                                    port = string.Format("АСПД-050, идентификатор:{0}", session.AssvSysInfo.Id);
                                else port = string.Format("АССВ-030/АСЕВ-040, идентификатор:{0}", session.AssvSysInfo.Id);
                                }
                            else if (session.SpdSysInfo != null)
                                {
                                port = string.Format("Взлет СПД, идентификатор:{0}", session.SpdSysInfo.Id);
                                }
                            else if (session.TeleofisSysInfo != null)
                                {//Телеофис WRX
                                port = string.Format("Teleofis WRX, IMEI:{0}", session.TeleofisSysInfo.imei);
                                }
                            else if (session.EscoGPRSSysInfo != null)
                                {//ЭСКО-GPRS
                                port = string.Format("ЭСКО-GPRS, идентификатор:{0}", session.EscoGPRSSysInfo.AdapterId);
                                }
                            else if (session.Bars02MultiportGPRSSysInfo != null)
                                {//БАРС-02(Многопортовый)
                                port = string.Format("БАРС-02(Многопортовый), идентификатор:{0}", session.Bars02MultiportGPRSSysInfo.AdapterId);
                                }
                            else if (session.EldisGPRSSysInfo != null)
                                {//GPRS-модем EL-210X (EL-310X)
                                port = string.Format("GPRS-модем EL-210X (EL-310X), IMEI:{0}", session.EldisGPRSSysInfo.IMEI);
                                }
                            else if (session.UsrGprs730SysInfo != null)
                                {//USR-GPRS232-730
                                port = string.Format("USR-GPRS232-730, идентификатор:{0}", session.UsrGprs730SysInfo.AdapterId);
                                }
                            else if (session.iRZSysInfo != null)
                                {//iRZ ATM
                                port = string.Format("iRZ ATM, IMEI:{0}", session.iRZSysInfo.imei);
                                }
                            else if (session.PulsarGPRSSysInfo != null)
                                {//GPRS-модем Пульсар
                                port = string.Format("GPRS-модем Пульсар, идентификатор:{0}", session.PulsarGPRSSysInfo.AdapterId);
                                }
                            else if (session.RobustelGPRSSysInfo != null)
                                {//Robustel модем
                                port = string.Format("GPRS-модем Robustel, идентификатор:{0}", session.RobustelGPRSSysInfo.AdapterId);
                                }
                            else if (session.EbyteGPRSSysInfo != null)
                                {//EBYTE модем
                                port = string.Format("GPRS-модем EBYTE, идентификатор:{0}", session.EbyteGPRSSysInfo.AdapterId);
                                }
                            else if (session.LersLiteSysInfo != null)
                                {//ЛЭРС Lite(упрощенный)
                                port = string.Format("ЛЭРС Lite, идентификатор:{0}", session.LersLiteSysInfo.serial);
                                }
                            else if (session.LersPlusSysInfo != null)
                                {//Лэрс + (упрощенный)
                                port = string.Format("ЛЭРС Plus, идентификатор:{0}", session.LersPlusSysInfo.serial);
                                }
                            else if (session.Karat902SysInfo != null)
                                {//Карат-902
                                port = string.Format("КАРАТ-902, идентификатор:{0}", session.Karat902SysInfo.AdapterId);
                                }
                            else if (session.GPRSSysInfo != null)
                                {
                                port = string.Format("GPRS-модем, порт:{0}", session.GPRSSysInfo.Port);
                                }
                            else if (session.Eldis1203GPRSSysInfo != null)
                                {//EL-1203
                                port = string.Format("GPRS-модем EL-1203, идентификатор:{0}", session.Eldis1203GPRSSysInfo.IMEI);
                                }
                            else
                                {
                                port = string.Format("Входящее TCP/IP соединение");
                                }
                            }
                        else
                            {
                            // The helper is also given the session's LoRa server.
                            port = ConnectionTypeHelper.GetGroupConnectionDescription(session.GroupConnection, session.LoRaServer);
                            }

                        // A null description from the helper is replaced with the undefined text.
                        if (port == null)
                            port = "Не определен";

                        sd.ConnectionPort = port;

                        // The serial port is reported only when a name is set and the COM port is
                        // connected.
                        if (!session.UsedSerialPortName.IsNullOrWhiteSpace() && session.IsComPortConnected)
                            {
                            sd.SerialPort = session.UsedSerialPortName;
                            }

                        clData.Sessions.Add(sd);
                            }
                        }
                    // The closing request is always Read with result Ok and an empty value, even
                    // when no sessions were added.
                    RequestDef end = new RequestDef();
                    end.RequestType = RequestTypeEnum.Read;
                    end.Result = ErrorEnum.Ok;
                    end.Value = string.Empty;
                    clData.ContentRequest.Requests.Add(end);
                    }
                }
            }
        #endregion

        #region Опрашиваемые устройства

        #region Новые входящие соединения через TCP/IP

        /// <summary>
        /// Входящее TCP/IP соединение
        /// </summary>
        /// <param name="socket">Сокет устройства</param>
        /// <returns>Признак успешного добавления сессии</returns>
        public bool TCPnewConnection(Socket socket)
            {
            // A write ticket without a cancellation token guards both the duplicate check and the
            // insert, so two sockets accepted at the same time cannot both pass the check.
            using (LockTicket<TransportServiceTaskBag> ticket = Bag.Write())
                {
                // The connection is refused if a session with GPRS information already uses the
                // same local port as this socket. LocalEndPoint is cast to IPEndPoint to read that
                // port.
                if(ticket.Object.CommSessions.Where(c=>c.GPRSSysInfo != null && c.GPRSSysInfo.Port == ((System.Net.IPEndPoint)socket.LocalEndPoint).Port).Count() > 0)
                    {
                    // A refused socket is closed here and false is returned, so the caller
                    // receives no session for it.
                    ServiceHelper.CloseSafely(socket);
                    return false;
                    }
                // The next session Id is taken from the Bag under the same write lock, so each new
                // session gets a different Id.
                TsSession newSession = new TsSession(this.GetNextIdCommunicationSession(ticket.Object), socket);
                // A keep-alive task is queued at once, with TransportService.FictionCallback as
                // its callback.
                newSession.AddTask_KeepAlive(TransportService.FictionCallback);
                ticket.Object.CommSessions.Add(newSession);
                }
        
            // The transport event is set only after the lock is released, so whatever waits on it
            // can see the new session.
            ServiceCore.TransportEvent.Set();
            return true;
            }
        #endregion

        #endregion
        }
    }
