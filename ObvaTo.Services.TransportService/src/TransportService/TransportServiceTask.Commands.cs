/*
 * Handles client commands for the transport service and does the periodic upkeep of the shared bag
 * that holds client tasks and communication sessions. Process_SendAnswerToClients holds the bag's
 * write ticket while it walks the client tasks. It sends each task to a command helper by command
 * type, collects finished request results into a response, and then either sends the response
 * through ResponseToInvoker or gives it to a waiting caller through CompleteEvent. When a task
 * times out or its requests are answered, OnRemoveClientTask and OnRemoveClientTaskRequest detach
 * its requests from session equipment. Process_DeleteOldSessions holds both the bag ticket and
 * each session's own lock. It drops equipment that no client task refers to and moves idle
 * sessions from WaitingForDelete to ReadyForDelete, then removes and disposes them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using ProtocolType = System.Net.Sockets.ProtocolType;
using System.Threading;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using ObvaTo.Drivers;

namespace ObvaTo.Services.TransportService
{
    internal partial class TransportServiceTask
    {
        /// <summary>
        /// Works in two passes over the bag. The first pass marks client tasks deleted, either by
        /// an Id equal to the request's RequestId or by a shared group connection, and drops their
        /// service's keep-alive interest on the matching sessions. The second pass empties every
        /// session on a requested connection, which leaves those sessions for
        /// Process_DeleteOldSessions to delete.
        /// </summary>
        private void Command_DeleteSession(TsClientContent task)
        {
            // The write ticket is held for the whole method, so task flags and session contents
            // change together.
            using (var lt = this.Bag.Write())
            {
                foreach (var clientTask in lt.Object.ClientTasks)
                {
                    // Tasks of these three command types are never marked deleted by this command,
                    // whatever their Id or connections.
                    if (clientTask.ContentRequest.CommandType != TransportServiceCommandEnum.TestLink
                        && clientTask.ContentRequest.CommandType != TransportServiceCommandEnum.ClientTaskDeleteBySenderId
                        && clientTask.ContentRequest.CommandType != TransportServiceCommandEnum.ClientTaskAdd)
                    {
                        // A match by Id wins: the continue skips the connection comparison below,
                        // so such a task is not handled a second time in the same pass.
                        if (clientTask.Id == task.ContentRequest.RequestId)
                        {
                            SetDeleteTask(clientTask);
                            Program.Log.Write(VspLogMessageType.Debug, $"Удаляем задачу по ID {clientTask.Id}");

                            foreach (var session in lt.Object.CommSessions)
                            {
                                foreach (var connection in clientTask.ContentRequest.GroupConnections)
                                {
                                    // Here sessions are matched only by group connection Id, not
                                    // by IsEqualConnections as in the connection branch.
                                    if (session.GroupConnection.Id == connection.Id)
                                    {
                                        session.DeleteKeepAlive(clientTask.Service);
                                        Program.Log.Write(VspLogMessageType.Debug, "Удаляем интерес к сессии по ID: " + connection.Id);
                                    }
                                }
                            }
                            continue;
                        }
                        // Each pair of equal connections between this task and the request
                        // triggers its own SetDeleteTask call and keep-alive removal, so a task
                        // that shares several connections is handled once per pair.
                        foreach (var clientGroupConnection in clientTask.ContentRequest.GroupConnections)
                        {
                            foreach (var groupConnection in task.ContentRequest.GroupConnections)
                            {
                                if (IsEqualConnections(groupConnection, clientGroupConnection))
                                {
                                    SetDeleteTask(clientTask);
                                    Program.Log.Write(VspLogMessageType.Debug, $"Удаляем задачу {clientTask.Id}");

                                    // Sessions are matched against the client task's connection,
                                    // not against the request's, although the two compared equal
                                    // just above.
                                    foreach (var session in lt.Object.CommSessions.Where(session => IsEqualConnections(clientGroupConnection, session.GroupConnection)))
                                    {
                                        session.DeleteKeepAlive(clientTask.Service);

                                        // The switch only chooses the debug log text for the
                                        // connection type; no branch changes any state, and types
                                        // not listed log nothing.
                                        switch (session.GroupConnection.Type)
                                        {
                                            case ConnectionTypeEnum.ComPort:
                                            case ConnectionTypeEnum.RemoteComPort:
                                                Program.Log.Write(VspLogMessageType.Debug, "Удаляем интерес к сессии ComPort: " + session.GroupConnection.ComPortName + " " + session.GroupConnection.ComSpeed.GetValueOrDefault());
                                                break;
                                            case ConnectionTypeEnum.Asev4:
                                                Program.Log.Write(VspLogMessageType.Debug, "Удаляем интерес к сессии ASEV: " + session.GroupConnection.AdapterId + " " + session.GroupConnection.NetworkAddress);
                                                break;
                                            case ConnectionTypeEnum.ObvaTod:
                                                Program.Log.Write(VspLogMessageType.Debug, "Удаляем интерес к сессии Взлет СПД: " + session.GroupConnection.AdapterId);
                                                break;
                                            case ConnectionTypeEnum.BarsTechnologAtm232:
                                            case ConnectionTypeEnum.BarsTechnologAtm232Modified:
                                            case ConnectionTypeEnum.BarsTechnologAtm232Binary:
                                                Program.Log.Write(VspLogMessageType.Debug, "Удаляем интерес к сессии ТЕЛЕОФИС: " + session.GroupConnection.AdapterId + " " + session.ActivePhoneNumber);
                                                break;
                                            case ConnectionTypeEnum.IRZ_ATM_IT:
                                            case ConnectionTypeEnum.IRZ_ATM_GPRS:
                                            case ConnectionTypeEnum.IRZ:
                                                Program.Log.Write(VspLogMessageType.Debug, "Удаляем интерес к сессии iRZ ATM: " + session.GroupConnection.AdapterId + " " + session.ActivePhoneNumber);
                                                break;
                                            case ConnectionTypeEnum.Esco_GPRS:
                                                Program.Log.Write(VspLogMessageType.Debug, "Удаляем интерес к сессии EscoGPRS: " + session.GroupConnection.AdapterId);
                                                break;
                                            case ConnectionTypeEnum.EldisEl210X:
                                                Program.Log.Write(VspLogMessageType.Debug, "Удаляем интерес к сессии Элдис EL-210X: " + session.GroupConnection.AdapterId);
                                                break;
                                            case ConnectionTypeEnum.LoRaVeha:
                                                // This case reads the address and port from
                                                // session.LoRaServer instead of the group
                                                // connection.
                                                Program.Log.Write(VspLogMessageType.Debug, "Удаляем подключение к серверу LoRa Vega: " + session.LoRaServer.NetworkAddress + ":" + session.LoRaServer.NetworkPort);
                                                break;
                                            case ConnectionTypeEnum.Bars02GPRS:
                                            case ConnectionTypeEnum.Bars02_GPRS_Distributor_KorrZero:
                                            case ConnectionTypeEnum.Bars02_GPRS_Distributor:
                                                Program.Log.Write(VspLogMessageType.Debug, "Удаляем интерес к сессии Bars02_GPRS: " + session.GroupConnection.AdapterId);
                                                break;
                                            case ConnectionTypeEnum.USR_GPRS232_730_TCP_CENTR:
                                                Program.Log.Write(VspLogMessageType.Debug, "Удаляем интерес к сессии USR GPRS232-730: " + session.GroupConnection.AdapterId);
                                                break;
                                            case ConnectionTypeEnum.TcpAcceptClientEisu_102_103:
                                            case ConnectionTypeEnum.TcpAcceptClientAsev24PzaBlock:
                                            case ConnectionTypeEnum.TcpAcceptClientEisu8465:
                                            case ConnectionTypeEnum.TcpAcceptClientDynamicAdapterIdentification:
                                                Program.Log.Write(VspLogMessageType.Debug, "Удаляем интерес к сессии ASSV: " + session.GroupConnection.AdapterId + " " + session.ActivePhoneNumber);
                                                break;
                                            case ConnectionTypeEnum.GsmModem:
                                                Program.Log.Write(VspLogMessageType.Debug, "Удаляем интерес к сессии Modem: " + session.ActivePhoneNumber);
                                                break;
                                            case ConnectionTypeEnum.TcpDial:
                                            case ConnectionTypeEnum.TcpAccept:
                                                Program.Log.Write(VspLogMessageType.Debug, "Удаляем интерес к сессии: " + session.GroupConnection.NetworkAddress + ":" + session.GroupConnection.NetworkPort);
                                                break;
                                            case ConnectionTypeEnum.BitCord:
                                            case ConnectionTypeEnum.BitCord2:
                                                Program.Log.Write(VspLogMessageType.Debug, "Удаляем интерес к сессии BitCord: " + session.GroupConnection.AdapterId);
                                                break;
                                            case ConnectionTypeEnum.Pulsar:
                                                Program.Log.Write(VspLogMessageType.Debug, "Удаляем интерес к сессии Pulsar: " + session.GroupConnection.AdapterId);
                                                break;
                                            case ConnectionTypeEnum.Robustel_MR_CS_101:
                                            case ConnectionTypeEnum.Robustel_MR_CS_102:
                                            case ConnectionTypeEnum.Robustel_MR_CS_104:
                                                Program.Log.Write(VspLogMessageType.Debug, "Удаляем интерес к сессии Robustel: " + session.GroupConnection.AdapterId + " " + session.ActivePhoneNumber);
                                                break;
                                            case ConnectionTypeEnum.EbyteProtocol:
                                                Program.Log.Write(VspLogMessageType.Debug, "Удаляем интерес к сессии EBYTE: " + session.GroupConnection.AdapterId);
                                                break;
                                            case ConnectionTypeEnum.Lers_Gsm_1:
                                            case ConnectionTypeEnum.Lers_Gsm_2:
                                            case ConnectionTypeEnum.Lers_Gsm_3:
                                            case ConnectionTypeEnum.Lers_Gsm_4:
                                            case ConnectionTypeEnum.Lers_Gsm_5:
                                            case ConnectionTypeEnum.Lers_Gsm_6:
                                            case ConnectionTypeEnum.Lers_Gsm_7:
                                            case ConnectionTypeEnum.Lers_Gsm_All:
                                                Program.Log.Write(VspLogMessageType.Debug, "Удаляем интерес к сессии Lers GSM: " + session.GroupConnection.AdapterId);
                                                break;
                                            case ConnectionTypeEnum.KARAT_902_GPRS_TCP_CENTR:
                                            case ConnectionTypeEnum.KARAT_902_GPRS_NSK_TCP_CENTR:
                                            case ConnectionTypeEnum.KARAT_902_GPRS_VDS_TCP_CENTR:
                                                Program.Log.Write(VspLogMessageType.Debug, "Удаляем интерес к сессии КАРАТ-902: " + session.GroupConnection.AdapterId);
                                                break;
                                            case ConnectionTypeEnum.Siur_1_GPRS_TCP_CENTR:
                                            case ConnectionTypeEnum.Esm_32_M_GPRS_1_TCP_CENTR:
                                            case ConnectionTypeEnum.Esm_32_M_GPRS_2_TCP_CENTR:
                                                // Only the network port is logged for this group of
                                                // types.
                                                Program.Log.Write(VspLogMessageType.Debug, "Удаляем подключение к GPRS адаптеру на порту " + session.GroupConnection.NetworkPort);
                                                break;
                                            case ConnectionTypeEnum.EldisEl1203:
                                                Program.Log.Write(VspLogMessageType.Debug, "Удаляем интерес к сессии Элдис EL-1203: " + session.GroupConnection.AdapterId);
                                                break;
                                            case ConnectionTypeEnum.EldisEl310X:
                                                Program.Log.Write(VspLogMessageType.Debug, "Удаляем интерес к сессии Элдис EL-310X: " + session.GroupConnection.AdapterId);
                                                break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // This pass runs whether or not any task matched above: every session on a
                // requested connection loses all its equipment and services.
                foreach (var groupConnection in task.ContentRequest.GroupConnections)
                {
                    foreach (var session in lt.Object.CommSessions.Where(session => IsEqualConnections(groupConnection, session.GroupConnection)))
                    {
                        session.Equips.ForEach(c =>
                        {
                            // Each equipment entry is completed with AnswerNotReceived_BadToken
                            // before the list is cleared, so anyone waiting on it gets a result
                            // instead of nothing.
                            c.Complete(ErrorEnum.AnswerNotReceived_BadToken);
                        });
                        // With Equips and Services empty, the next Process_DeleteOldSessions pass
                        // moves the session to WaitingForDelete, whichever of its state branches
                        // applies.
                        session.Equips.Clear();
                        session.Services.Clear();
                    }
                }
            }
        }
        /// <summary>
        /// Fills task.ComDevices with the serial ports marked Free and with USB devices serialized
        /// to JSON. Then, under a read ticket, it marks as Busy each serial port that a session
        /// holds open and attaches any usage status.
        /// </summary>
        private void Command_GetDevices(TsClientContent task)
        {
            var res = SerialPortHelper.GetExistSerialPorts();
            // A null port list from the helper is treated as no ports, so the Select below never
            // sees null.
            if (res == null)
                res = Array.Empty<string>();

            task.ComDevices = new List<DeviceDescription>();

            foreach (var dev in res.Select(port => new DeviceDescription
            {
                DeviceType = "SerialCom",
                DeviceName = port,
                DeviceState = CommunicationDeviceStateEnum.Free
            }))
            {
                task.ComDevices.Add(dev);
            }

            var usbDevices = VspUsbDeviceHelper.GetExistUsbDevices();
            foreach (var usbDevice in usbDevices)
            {
                // USB entries get no DeviceState in the initializer, so they keep the property's
                // default value, and the bag checks below skip them.
                task.ComDevices.Add(new DeviceDescription
                {
                    DeviceType = "UsbDevice",
                    DeviceName = usbDevice.ToJson()
                });
            }

            using (var lt = this.Bag.Read())
            {
                foreach (var deviceDescription in task.ComDevices.Where(it => it.DeviceType == "SerialCom"))
                {
                    foreach (var session in lt.Object.CommSessions)
                    {
                        // The port match is plain string equality on the name, so it is
                        // case-sensitive, and a port counts as busy only while the session's port
                        // is open.
                        if (session.SerialPort != null && deviceDescription.DeviceName == session.SerialPort.PortName && session.SerialPort.IsOpen)
                        {
                            deviceDescription.DeviceState = CommunicationDeviceStateEnum.Busy;
                        }
                    }
                    // The usage status is added whether or not the port was marked Busy above.
                    if (lt.Object.SerialPortUsings.TryGetValue(deviceDescription.DeviceName, out var spu))
                    {
                        deviceDescription.DeviceStatus = spu.GetStatus();
                    }
                }
            }
        }
        /// <summary>
        /// Puts one "TcpPort" entry in task.ComDevices. It is ServiceListen if this service already
        /// listens on the port, Busy if a test bind fails, and Free otherwise. A ValueRequest that
        /// is not an integer leaves the list empty.
        /// </summary>
        private void Command_CheckTcpPort(TsClientContent task)
        {
            bool err = false;
            bool serviceHaveListenPort = false;

            task.ComDevices = new List<DeviceDescription>();

            // On a parse failure the method returns with an empty list, and the caller still sets
            // Ok and sends the reply.
            if (!int.TryParse(task.ContentRequest.ValueRequest, out var checkPort)) return;

            // The service's own listener is checked first, because binding a port it already
            // listens on would fail and be reported as Busy instead of ServiceListen.
            if (IsMyTcpPortListenSocket(checkPort))
            {
                serviceHaveListenPort = true;
            }

            var device = new DeviceDescription
            {
                DeviceType = "TcpPort",
                DeviceName = checkPort.ToString(),
                DeviceState = CommunicationDeviceStateEnum.Free
            };

            if (!serviceHaveListenPort)
            {
                Socket ts = null;
                try
                {
                    // Any exception in this block counts as Busy. For example, "70000" parses as
                    // an integer but IPEndPoint throws for it, so the port is reported as Busy.
                    // Only IPv4 on all interfaces is probed.
                    var ipe = new IPEndPoint(IPAddress.Any, checkPort);
                    ts = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    ts.Bind(ipe);
                }
                catch
                {
                    err = true;
                }
                finally
                {
                    // The probe socket only binds and never listens. Closing it right away means
                    // the check does not keep the port taken.
                    if (ts != null) ServiceHelper.CloseSafely(ts);
                }
            }

            // ServiceListen takes priority, and err can only be true when no own listener was
            // found.
            if (serviceHaveListenPort)
            {
                device.DeviceState = CommunicationDeviceStateEnum.ServiceListen;
            }
            else if (err)
            {
                device.DeviceState = CommunicationDeviceStateEnum.Busy;
            }

            task.ComDevices.Add(device);
        }
        /// <summary>
        /// Detaches every request of the task from the sessions' equipment tasks; a task with no
        /// requests does nothing.
        /// </summary>
        private void OnRemoveClientTask(TransportServiceTaskBag bag, TsClientContent clientTask)
        {
            if (clientTask.ContentRequest.Requests.Count == 0)
                return;
            foreach (var requestDef in clientTask.ContentRequest.Requests)
            {
                OnRemoveClientTaskRequest(bag, requestDef);
            }
        }
        /// <summary>
        /// Under each session's write lock, removes requestDef from the References of every
        /// equipment task in turn. An equipment task left with no references is flagged IsDeleted
        /// and taken out of its list.
        /// </summary>
        private void OnRemoveClientTaskRequest(TransportServiceTaskBag bag, RequestDef requestDef)
        {
            for (int si = 0; si < bag.CommSessions.Count; si++)
            {
                // The lock is taken per session, so only one session is locked at a time while the
                // bag's own ticket is held by the caller.
                using (var _ = LockTicket.Create(bag.CommSessions[si].Locker, LockTypeEnum.Write))
                {
                    for (var ei = 0; ei < bag.CommSessions[si].Equips.Count; ei++)
                    {
                        // ti moves on only when nothing was removed, because RemoveAt shifts the
                        // next item into index ti. For example, with tasks [A, B] where A's only
                        // reference is requestDef, A is removed, B moves to index 0 and is checked
                        // next.
                        for (var ti = 0; ti < bag.CommSessions[si].Equips[ei].EquipTasks.Count;)
                        {
                            bag.CommSessions[si].Equips[ei].EquipTasks[ti].References.Remove(requestDef);
                            if (bag.CommSessions[si].Equips[ei].EquipTasks[ti].References.Count == 0)
                            {
                                // The flag is set before removal, so anyone still holding the
                                // equipment task can see it was dropped.
                                bag.CommSessions[si].Equips[ei].EquipTasks[ti].IsDeleted = true;
                                bag.CommSessions[si].Equips[ei].EquipTasks.RemoveAt(ti);
                            }
                            else
                            {
                                ti++;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Runs one answering pass over all client tasks while holding the bag's write ticket. Each
        /// task is either removed as timed out, or advanced by its command and possibly answered
        /// and ended.
        /// </summary>
        private void Process_SendAnswerToClients(ICancel e)
        {
            using (var lt = Bag.Write(e.CancellationToken))
            {
                // An index loop is used because tasks are removed in place during the walk.
                for (int ict = 0; ict < lt.Object.ClientTasks.Count; ict++)
                {
                    try
                    {
                        var clientTask = lt.Object.ClientTasks[ict];

                        // обработка шины если задача протухла по времени
                        if (clientTask.State == TaskStateEnum.Timeout)
                        {
                            // References are detached before the task leaves the list, so no
                            // equipment task keeps pointing at its requests; ict-- keeps the next
                            // task from being skipped. Callback tasks are put into Timeout further
                            // down once they have finished, so they leave here on the next pass.
                            OnRemoveClientTask(lt.Object, clientTask);
                            lt.Object.ClientTasks.RemoveAt(ict);
                            ict--;
                            continue;
                        }

                        RequestDef rde = null;
                        TsResponseContentBase response = null;

                        // rde and response start as null for each task, and a response is sent
                        // below only if one of these branches builds it.
                        switch (clientTask.ContentRequest.CommandType)
                        {
                            // обработка шины если сервер попросил удалить шину
                            case TransportServiceCommandEnum.DeleteSession:
                                Command_DeleteSession(clientTask);
                                break;

                            // обработка шины если сервер попросил освободить шину
                            case TransportServiceCommandEnum.FreeSession:
                                Command_FreeSession(clientTask);
                                break;

                            // обработка шины если сервер попросил проверить связь
                            case TransportServiceCommandEnum.TestLink:
                                try
                                {
                                    // Only the first request is filled in, with Ok and a fixed
                                    // text. No response is built here, and TestLink tasks are
                                    // excluded from the ending check below, so the task stays in
                                    // the list.
                                    if (clientTask.ContentRequest.Requests.Count > 0)
                                    {
                                        rde = clientTask.ContentRequest.Requests[0];
                                        rde.Result = ErrorEnum.Ok;
                                        rde.Value = "Galleza Transport Service. Version 1.0.0.1";
                                    }
                                }
                                catch { }
                                break;

                            // The requests are cleared before the response is built. The non-empty
                            // check means this reply is sent once for each time requests are added
                            // to the task.
                            case TransportServiceCommandEnum.ClientTaskAdd:
                                if (clientTask.ContentRequest.Requests.Count > 0)
                                {
                                    clientTask.ContentRequest.Requests.Clear();
                                    response = clientTask.GetResponse();
                                }
                                break;


                            case TransportServiceCommandEnum.GetExportAdapterConfig:
                                // The device listing always reports Ok; an empty list is a valid
                                // answer.
                                Command_GetDevices(clientTask);
                                clientTask.Error = ErrorEnum.Ok;
                                response = clientTask.GetResponse();
                                break;

                            case TransportServiceCommandEnum.TcpPortFree:
                                // Ok is set even when the port text did not parse; in that case
                                // the reply carries an empty device list.
                                Command_CheckTcpPort(clientTask);
                                clientTask.Error = ErrorEnum.Ok;
                                response = clientTask.GetResponse();
                                break;

                            case TransportServiceCommandEnum.GetSessionDescriptions:
                                // Process_Monitor adds its requests with each session snapshot: the snapshot is
                                // answered once, and the task waits for the next one.
                                if (clientTask.ContentRequest.Requests.Count > 0)
                                {
                                    clientTask.ContentRequest.Requests.Clear();
                                    response = clientTask.GetResponse();
                                }
                                break;

                            default:
                                // Without the partial-answer flag the task waits for all of its
                                // requests: a single request whose Result is still negative holds
                                // back the whole answer for this pass.
                                if (!clientTask.ContentRequest.ParamEvents.HasFlag(ResponseEventTypeEnum.SendAnswerFromPartsNotWaitFullAnswer))
                                {
                                    if (!clientTask.ContentRequest.Requests.All(c => (int)c.Result >= 0))
                                        break;
                                }
                                for (int icrr = 0; icrr < clientTask.ContentRequest.Requests.Count; icrr++)
                                {
                                    try
                                    {
                                        rde = clientTask.ContentRequest.Requests[icrr];
                                        // && binds tighter than ||, so a request is included if it
                                        // is finished (non-negative Result), or if it has rows
                                        // while the partial flag is set and a callback is allowed.
                                        // Finished requests are detached and removed; partial ones
                                        // stay and wait for more rows.
                                        if ((int)rde.Result >= 0 || rde.Rows.Count > 0
                                            && clientTask.ContentRequest.ParamEvents.HasFlag(ResponseEventTypeEnum.SendAnswerFromPartsNotWaitFullAnswer)
                                            && clientTask.AllowCallback)
                                        {
                                            // One response object is created lazily and shared by
                                            // every request added in this pass.
                                            if (response == null) response = clientTask.GetResponse(null);
                                            response.Responses.Add(rde);
                                            if ((int)rde.Result >= 0)
                                            {
                                                OnRemoveClientTaskRequest(lt.Object, rde);
                                                clientTask.ContentRequest.Requests.RemoveAt(icrr);
                                                // icrr-- makes up for RemoveAt, so the request that
                                                // moved into this slot is checked next.
                                                icrr--;
                                            }
                                        }
                                    }
                                    catch { }
                                }
                                break;
                        }

                        if (response != null)
                        {
                            // Callback tasks are answered over the messaging path; other tasks
                            // have a caller blocked on CompleteEvent.
                            if (clientTask.AllowCallback)
                            {
                                try
                                {
                                    // Requests still pending mean this is a partial answer, and
                                    // LinkCanceled_SystemNotWork tells the client so. A final
                                    // answer carries Ok unless the task ended with an error: neither
                                    // a partial answer's code nor the pending result the task starts
                                    // with is reported as the task's error.
                                    if (clientTask.ContentRequest.Requests.Count > 0)
                                    {
                                        response.Error = ErrorEnum.LinkCanceled_SystemNotWork;
                                    }
                                    else
                                    {
                                        if (clientTask.Error == ErrorEnum.LinkCanceled_SystemNotWork || (int)clientTask.Error < 0)
                                            clientTask.Error = ErrorEnum.Ok;
                                        response.Error = clientTask.Error;
                                    }

                                    // The reply goes from this node's transport service back to
                                    // the sender's endpoint type and system node.
                                    var grpcResponse = new VspGrpcResponse()
                                    {
                                        SenderType = VspMessageEndPointTypeEnum.TransportService,
                                        SenderSystemNodeId = VspGlobal.ServerConfiguration.SystemNode.Id,
                                        RecipientType = clientTask.Sender.Type,
                                        RecipientSystemNodeId = clientTask.Sender.SystemNodeId,
                                    };
                                    grpcResponse.SetData(response);
                                    var errorS = true;
                                    var replyAndLog = true;
                                    // Only ClientTaskAdd replies pass false for both flags; every
                                    // other command is sent with both set to true.
                                    if (clientTask.ContentRequest.CommandType == TransportServiceCommandEnum.ClientTaskAdd)
                                    {
                                        errorS = false;
                                        replyAndLog = false;
                                    }
                                    ResponseToInvoker(response, clientTask, grpcResponse, e.CancellationToken, errorS, replyAndLog);
                                }
                                catch { }

                                // The rows are cleared after sending, so the next partial answer
                                // carries only rows gathered since then. The RequestDef objects
                                // are the same ones that stay in the request list.
                                if (clientTask.ContentRequest.ParamEvents.HasFlag(ResponseEventTypeEnum.SendAnswerFromPartsNotWaitFullAnswer))
                                {
                                    foreach (var requestDef in response.Responses)
                                    {
                                        requestDef.Rows.Clear();
                                    }
                                }

                                // A non-negative task error detaches and clears all remaining
                                // requests, which makes the task pass the ending check below in
                                // this same pass.
                                if ((int)clientTask.Error >= 0)
                                {
                                    OnRemoveClientTask(lt.Object, clientTask);
                                    clientTask.ContentRequest.Requests.Clear();
                                }
                            }
                            else
                            {
                                // The response is stored before the event is set, so the woken
                                // caller finds ContentResponse already filled in.
                                clientTask.ContentResponse = response;
                                clientTask.CompleteEvent.Set();
                            }
                        }

                        // A task with no requests left ends, unless its command is one of the four
                        // long-lived types. A callback task is marked Timeout and removed at the
                        // top of the next pass; a waiting caller is woken, with no response if
                        // none was built.
                        if (clientTask.ContentRequest.Requests.Count == 0 &&
                            clientTask.ContentRequest.CommandType != TransportServiceCommandEnum.TestLink
                            && clientTask.ContentRequest.CommandType != TransportServiceCommandEnum.ClientTaskDeleteBySenderId
                            && clientTask.ContentRequest.CommandType != TransportServiceCommandEnum.ClientTaskAdd
                            && clientTask.ContentRequest.CommandType != TransportServiceCommandEnum.GetSessionDescriptions)
                        {
                            if (clientTask.AllowCallback)
                            {
                                clientTask.State = TaskStateEnum.Timeout;
                            }
                            else
                            {
                                clientTask.CompleteEvent.Set();
                            }
                        }
                    }
                    catch { }
                }
            }
        }
        /// <summary>
        /// Runs one upkeep pass over all sessions under the bag's write ticket. Sessions marked
        /// WaitingForDelete are closed and flagged ReadyForDelete, open sessions lose equipment
        /// that no client task refers to, and sessions flagged ReadyForDelete are removed from the
        /// list and disposed at the end.
        /// </summary>
        private void Process_DeleteOldSessions(ICancel e)
        {
            using (var lt = Bag.Write(e.CancellationToken))
            {
                var needDeleteSessions = false;

                for (int iActiveSession = 0; iActiveSession < lt.Object.CommSessions.Count; iActiveSession++)
                {
                    var session = lt.Object.CommSessions[iActiveSession];

                    // A null ticket means the session lock could not be taken, so that session is
                    // left for a later pass.
                    using (var sessionLock = LockTicket.Create(session.Locker, LockTypeEnum.Write, e.CancellationToken))
                    {
                        if (sessionLock == null)
                        {
                            continue;
                        }

                        // обработка сессий, которым сказали умереть
                        if (session.State == TsSessionStateEnum.WaitingForDelete)
                        {
                            // The session is closed only if, after LetsBreakConnectionStart, it is
                            // still WaitingForDelete or SessionOpen. Any other resulting state
                            // leaves it in the list, to be looked at again on a later pass.
                            session.LetsBreakConnectionStart(ErrorEnum.Ok);
                            if (session.State != TsSessionStateEnum.WaitingForDelete && session.State != TsSessionStateEnum.SessionOpen)
                            {
                                continue;
                            }

                            // The flag limits the removal scan at the end to passes in which some
                            // session reached ReadyForDelete.
                            needDeleteSessions = true;
                            session.State = TsSessionStateEnum.ReadyForDelete;

                            session.Close();

                            Program.Log.Write(VspLogMessageType.Debug, $"Session {session.Id}. Удаляем сессию.");

                            continue;
                        }

                        // обработка сессий                    
                        switch (session.State)
                        {
                            case TsSessionStateEnum.SessionOpen:
                            case TsSessionStateEnum.SomeTasksComplete:
                                {
                                    // Unreferenced equipment is collected first and removed
                                    // afterwards, because removing from the List while the foreach
                                    // runs would throw InvalidOperationException.
                                    var badEquips = new List<TsSessionEquip>();

                                    foreach (var equip in session.Equips)
                                    {
                                        // Equipment is kept only while at least one client task
                                        // lists its Id in EquipTaskIds.
                                        if (!lt.Object.ClientTasks.Any(c => c.EquipTaskIds.Contains(equip.Id)))
                                        {
                                            badEquips.Add(equip);
                                        }
                                    }

                                    if (badEquips.Count > 0)
                                    {
                                        foreach (var badEquip in badEquips)
                                        {
                                            badEquip.EquipTasks.ForEach(c =>
                                            {
                                                // Pending equipment tasks are completed with
                                                // AnswerNotReceived_BadToken, so their waiters get a
                                                // result before the equipment is dropped.
                                                c.Complete(ErrorEnum.AnswerNotReceived_BadToken);
                                            });
                                            badEquip.EquipTasks.Clear();
                                            session.Equips.Remove(badEquip);
                                        }
                                    }

                                    // A session with no equipment becomes WaitingForDelete. It is
                                    // closed on the next pass, because that state is checked
                                    // before this switch.
                                    if (session.Equips.Count == 0)
                                    {
                                        session.State = TsSessionStateEnum.WaitingForDelete;
                                        session.Equips.Clear();
                                        continue;
                                    }

                                    // In SomeTasksComplete the session still has equipment. If
                                    // none of it has tasks left (each list non-null and empty),
                                    // the session is sent to deletion; otherwise it stays as it
                                    // is.
                                    if (session.State == TsSessionStateEnum.SomeTasksComplete)
                                    {
                                        // если остались задачи выполняемые, но нет ни одной клиентской - закрываем сессию
                                        if (session.Equips.All(c => c.EquipTasks != null && c.EquipTasks.Count == 0))
                                        {
                                            Program.Log.Write(VspLogMessageType.Debug, $"Session {session.Id}. Network: Была ошибка в сессии, остались не выполненные клиентские задачи, но задач у самой сессии нет - удаляем сессию");
                                            session.State = TsSessionStateEnum.WaitingForDelete;
                                            continue;
                                        }
                                    }
                                    break;
                                }
                            // поддержка AlwaysCheckLink по всей сессии
                            case TsSessionStateEnum.ConnectCompleteWaitEquipComplete:
                            // поддержка KeepAlive
                            case TsSessionStateEnum.LetsKeepAliveStart:
                            // Sessions in these states are left untouched by this pass.
                            case TsSessionStateEnum.VariantTest1Do1:
                            // варианты
                            case TsSessionStateEnum.VariantTest1Do2:
                                {
                                    break;
                                }

                            default:
                                {
                                    // In any other state a session is deleted once it has no
                                    // services, for example after Command_DeleteSession cleared
                                    // them.
                                    if (session.Services.Count == 0)
                                    {
                                        session.State = TsSessionStateEnum.WaitingForDelete;
                                    }
                                    break;
                                }
                        }
                    }
                }

                // Removal waits until after the loop, so the index walk above is not disturbed.
                if (needDeleteSessions)
                {
                    // The snapshot is taken with ToList before RemoveAll, so the same set of
                    // sessions is removed and then disposed.
                    var sessionsToDelete = lt.Object.CommSessions.Where(c => c.State == TsSessionStateEnum.ReadyForDelete).ToList();
                    lt.Object.CommSessions.RemoveAll(c => sessionsToDelete.Contains(c));
                    // Sessions are disposed only after they have left the list, so no later pass
                    // can reach a disposed session through the bag.
                    sessionsToDelete.ForEach(c => c.Dispose());
                }
            }
        }
    }
}
