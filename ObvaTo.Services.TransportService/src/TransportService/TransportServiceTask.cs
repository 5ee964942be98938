/*
 * Holds the shared state of the transport task and takes client requests into it.
 * AcceptClientContent first checks the task count and moves request values into their write
 * fields. It then refreshes every definition the request refers to, either from the database or
 * from the copy that was sent. Finally, under the bag's write lock, it settles each request's
 * device and group connection and queues the content as a client task. The id allocators wrap from
 * int.MaxValue back to 1. Stop breaks the sessions and disposes SIP callers under the same lock,
 * then clears the SIP invoker.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using DevExpress.Xpo.DB;
using Grpc.Core;
using Microsoft.Extensions.Logging;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using ObvaTo.Guardant;

namespace ObvaTo.Services.TransportService
{
    partial class TransportServiceTask
    {
        /// <summary>
        /// Shared state guarded by a named lock. The GetNextId methods take the bare bag object and
        /// update its counters, so they are called with a ticket already held, as
        /// AcceptClientContent does with Bag.Write.
        /// </summary>
        internal LockObject<TransportServiceTaskBag> Bag { get; private set; }
        internal VspTaskInvoker SipEventInvoker { get; private set; }
        /// <summary>
        /// The service is stopping: SIP event handlers stop at it.
        /// </summary>
        internal CancellationToken Break => VspGlobal.StoppingToken;
        /// <summary>
        /// Идентификаторы групп соединений для которых необходимо обновить
        /// </summary>
        internal LockObject<HashSet<int>> GroupConnectionToCancel = new LockObject<HashSet<int>>(nameof(GroupConnectionToCancel), new HashSet<int>());
        /// <summary>
        /// Обновить состояние сессий из-за обновления состемы каналов
        /// </summary>
        internal bool IsSessionChannelStateChanged { get; set; }

        internal DateTime LastResponseTimeSpgdata = DateTime.Now;
        private uint? statTick;

        /// <summary>
        /// ListenSocketConnections for unknow type connections, Key - ListenSocketDef.Id
        /// </summary>
        public LockObject<Dictionary<int, ListenSocketBag>> ListenSocketsAdapterWithoutIdentification = new LockObject<Dictionary<int, ListenSocketBag>>(nameof(TransportServiceTask) + "." + nameof(ListenSocketsAdapterWithoutIdentification), new Dictionary<int, ListenSocketBag>());

        private uint lastLogSerialPortUsings = VspCommonHelper.GetTickCount();

        internal TransportServiceTask()
        {
            // The lock is named after the class, and that name is what tells this lock apart from
            // the other LockObject instances.
            Bag = new LockObject<TransportServiceTaskBag>(nameof(TransportServiceTask), new TransportServiceTaskBag());
            SipEventInvoker = new VspTaskInvoker();
        }

        internal void Stop()
        {
            // The write ticket is held for the whole teardown, so no task, session or SIP using
            // can be added through Bag while sessions are being broken.
            using (var bagTicket = Bag.Write())
            {
                foreach (var commSession in bagTicket.Object.CommSessions)
                {
                    // A zero timeout means Stop does not wait on a session whose lock is busy
                    // before asking it to break.
                    using (LockTicket.Create(commSession.Locker, LockTypeEnum.Read, TimeSpan.Zero))
                    {
                        commSession.LetsBreakConnectionStart(ErrorEnum.Ok);
                    }
                }

                foreach (var sipUsing in bagTicket.Object.SipAccountUsings.Values)
                {
                    // A SIP using may have no caller, so only the callers that exist are disposed.
                    if (sipUsing.Caller != null)
                    {
                        sipUsing.Caller.Dispose();
                    }
                }
                // Emptying the map leaves no disposed caller reachable through the bag.
                bagTicket.Object.SipAccountUsings.Clear();
            }
            // The invoker is cleared only after the bag lock is released.
            SipEventInvoker.Clear();
        }

        /// <summary>
        /// GetNextIdClientTask
        /// </summary>
        internal int GetNextIdClientTask(TransportServiceTaskBag bag)
        {
            // A snapshot of the ids in use, so the loop below skips ids still held by live client
            // tasks.
            var busyIds = bag.ClientTasks.Select(c => c.Id).ToHashSet();

            do
            {
                // Wraps around without going to zero or below. For example, if lastIdClientTask is
                // int.MaxValue and ids 1 and 2 are busy, the loop tries 1, then 2, then returns 3.
                bag.lastIdClientTask = (bag.lastIdClientTask < int.MaxValue) ? bag.lastIdClientTask + 1 : 1;
            }
            while (busyIds.Contains(bag.lastIdClientTask));

            return bag.lastIdClientTask;
        }

        /// <summary>
        /// GetNextIdCommunicationSession
        /// </summary>
        int GetNextIdCommunicationSession(TransportServiceTaskBag bag)
        {
            // Same scheme as the client-task ids, but checked against the ids of the communication
            // sessions.
            var busyIds = bag.CommSessions.Select(c => c.Id).ToHashSet();

            do
            {
                bag.lastIdCommunicationSession = (bag.lastIdCommunicationSession < int.MaxValue) ? bag.lastIdCommunicationSession + 1 : 1;
            }
            while (busyIds.Contains(bag.lastIdCommunicationSession));

            return bag.lastIdCommunicationSession;
        }

        /// <summary>
        /// GetNextIdEquipUnique
        /// EquipTypeCodeVIRTUAL
        /// </summary>
        int GetNextIdEquipUnique(TransportServiceTaskBag bag)
        {
            // The same wrap-around as the other allocators, but the counter alone decides the id;
            // it is not checked against ids in use. It is called for devices that arrive without
            // an Id and for VIRTUAL devices made in AcceptClientContent.
            bag.lastIdEquipUnique = (bag.lastIdEquipUnique < int.MaxValue) ? bag.lastIdEquipUnique + 1 : 1;
            return bag.lastIdEquipUnique;
        }
        
        /// <summary>
        /// Sends a response through the client's service and returns whether it was accepted. For a
        /// RequestOneResponseLast command, every queued invoker task tagged with that command is
        /// removed first, and the new response carries the same tag, so only the newest such
        /// response waits in the queue.
        /// </summary>
        bool ResponseToInvoker(VspContent content, TsClientContent clientContent, VspGrpcResponse message, CancellationToken cancellationToken, bool writeLogMessage, bool writeLogContent)
        {
            object userState = null;
            if (clientContent.ContentRequest != null && clientContent.ContentRequest.CommandType == TransportServiceCommandEnum.RequestOneResponseLast)
            {
                using (var ticket = clientContent.Service.ResponseInvoker.TaskBag.Write(cancellationToken))
                    ticket.Object.Tasks.RemoveAll(c => c.UserState is TransportServiceCommandEnum taskCommandType && taskCommandType == TransportServiceCommandEnum.RequestOneResponseLast);

                userState = TransportServiceCommandEnum.RequestOneResponseLast;
            }

            // Success is logged only when writeLogMessage is set and Debug is enabled; the content
            // text is added only when writeLogContent is set. A failure is always passed to
            // Log.Write, whatever the flags.
            if (clientContent.Service.ResponseToInvoker(message, cancellationToken, userState))
            {
                if (writeLogMessage && Program.Log.IsEnabled(LogLevel.Debug))
                {
                    Program.Log.Write(VspLogMessageType.Debug, $"Отослан ответ \"{content.Ident.Id}\". Задача {clientContent.Id}", writeLogContent ? content.ToString() : null);
                }

                return true;
            }

            Program.Log.Write(VspLogMessageType.Debug, $"Ошибка отсылки ответа. Задача {clientContent.Id}");
            return false;
        }


        /// <summary>
        /// Returns the first registered group connection whose connection type has the same adapter
        /// group and identifier type as the given one and whose adapter ids compare equal. It
        /// returns null if the type is unknown or has adapter group None, if the registry is empty,
        /// or if nothing matches.
        /// </summary>
        public static GroupConnectionDef FindAdapterGroupConnection(GroupConnectionDef groupConnection)
        {
            var connectionType = ConnectionTypeHelper.FindConnectionType(groupConnection.Type);
            if (connectionType == null || connectionType.AdapterGroup == ConnectionAdapterGroupEnum.None)
                return null;

            using (var groupConnectionsTicket = Program.ServiceCore.GroupConnections.Read())
            {
                if (groupConnectionsTicket.Object.Count == 0)
                {
                    return null;
                }

                foreach (var groupConnection2 in groupConnectionsTicket.Object)
                {
                    var connectionType2 = ConnectionTypeHelper.FindConnectionType(groupConnection2.Value.Type);
                    if (connectionType2 != null && connectionType.AdapterGroup == connectionType2.AdapterGroup && connectionType.AdapterIdentificatorType == connectionType2.AdapterIdentificatorType)
                    {
                        if (AdaptersHelper.EqualAdaptersId(connectionType.AdapterGroup, connectionType.AdapterIdentificatorType, groupConnection, groupConnection2.Value))
                            return groupConnection2.Value;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// A whitelist of the connection types this task handles. Any value not listed here,
        /// including a new enum member, gives false.
        /// </summary>
        internal bool IsCorrectConnectionType(ConnectionTypeEnum connectionType)
        {
            switch (connectionType)
            {
                case ConnectionTypeEnum.COM:
                case ConnectionTypeEnum.TcpClient:
                case ConnectionTypeEnum.TCPServer:
                case ConnectionTypeEnum.TcpSocketCollection:
                case ConnectionTypeEnum.Udp:
                case ConnectionTypeEnum.Usb:
                case ConnectionTypeEnum.UsbCollection:
                case ConnectionTypeEnum.ComPort_RSEthernet:

                case ConnectionTypeEnum.ModemGSM:
                case ConnectionTypeEnum.ModemUSR3:
                case ConnectionTypeEnum.Modem2407:
                case ConnectionTypeEnum.Modem2303:

                case ConnectionTypeEnum.Eif017:
                case ConnectionTypeEnum.Eif020:
                case ConnectionTypeEnum.Galleza_View:
                case ConnectionTypeEnum.GallezaT_IP_View:
                case ConnectionTypeEnum.GallezaT_UDP_View:
                case ConnectionTypeEnum.GallezaT_GPRS_View:
                case ConnectionTypeEnum.Galleza_FIR_View:
                case ConnectionTypeEnum.Modbus_RTU_View:
                case ConnectionTypeEnum.Modbus_TCP_View:

                case ConnectionTypeEnum.Cek301P_Server:
                case ConnectionTypeEnum.Emako_Server:
                case ConnectionTypeEnum.Gurtam_Server:
                case ConnectionTypeEnum.Nadis_Server:
                case ConnectionTypeEnum.Wialon_Server:

                case ConnectionTypeEnum.Modem2407_Server:
                case ConnectionTypeEnum.Modem3G_Server:
                case ConnectionTypeEnum.Modem4G_Server:

                case ConnectionTypeEnum.Ascon_LC_GSM:
                case ConnectionTypeEnum.Ascon_LC_Sat:
                case ConnectionTypeEnum.BWT_Tide:
                case ConnectionTypeEnum.Emerson:
                case ConnectionTypeEnum.Metran400_LoRa:
                case ConnectionTypeEnum.VangaFC:
                case ConnectionTypeEnum.Mercury203:
                case ConnectionTypeEnum.Honeywell_XSeriesG5:
                case ConnectionTypeEnum.SkladUnit3_Server2:
                case ConnectionTypeEnum.Metran_IIR:
                case ConnectionTypeEnum.PRG150:

                case ConnectionTypeEnum.Galleza_ECI_View:
                case ConnectionTypeEnum.Metran_BRS30:
                case ConnectionTypeEnum.Galleza_FW_View:

                case ConnectionTypeEnum.LoRaServer:

                case ConnectionTypeEnum.Packets_Server:

                case ConnectionTypeEnum.Ekomonitor:

                case ConnectionTypeEnum.BWT_Quantum:

                case ConnectionTypeEnum.Galleza_MT_Hub_2019:
                case ConnectionTypeEnum.Galleza_MT_Hub_2020:
                case ConnectionTypeEnum.Foks:

                case ConnectionTypeEnum.Galleza4AL_Server:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Checks and prepares a client request in two phases: definitions are refreshed outside
        /// the bag lock, then requests are resolved under it. It returns Ok once the content is
        /// queued, or the Result of the request that stopped the batch.
        /// </summary>
        public ErrorEnum AcceptClientContent(TsClientContent clientContent, CancellationToken cancellationToken)
        {
            using (var bagTicket = Bag.Read(cancellationToken))
            {
                // A strict greater-than, so with MaxClientTasks equal to 100, a content arriving
                // while 100 tasks exist is still accepted and makes 101. The read ticket is
                // released before the write ticket below is taken.
                if (bagTicket.Object.ClientTasks.Count > TransportServiceProperties.MaxClientTasks)
                {
                    return ErrorEnum.ErrorTransportBufferOverflow;
                }
            }

            if (clientContent.ContentRequest.Requests.Count > 0)
            {
                foreach (var request in clientContent.ContentRequest.Requests)
                {
                    if (!string.IsNullOrWhiteSpace(request.Value))
                    {
                        // A write request keeps its value in ValueWrite. Every request has Value
                        // emptied below, whether or not it was copied.
                        if (clientContent.ContentRequest.CommandType == TransportServiceCommandEnum.RequestWrite)
                        {
                            request.ValueWrite = request.Value;
                        }
                        else if (clientContent.ContentRequest.CommandType == TransportServiceCommandEnum.ControlModemRequest && request.RequestType == RequestTypeEnum.SendMessageSms)
                        {
                            request.ValueWrite = request.Value;
                            // For SMS sending, ReadCode carries the part count. The cast expects a
                            // ControlModemRequest content to be a TsControlModemRequestContent.
                            request.ReadCode = ((TsControlModemRequestContent)clientContent.ContentRequest).MessageSmsPartCount;
                        }
                    }

                    request.Value = string.Empty;
                }
            }

            // One pooled database session serves every definition refresh below.
            // SchemaAlreadyExists means the schema is used as it is and not created.
            using (var database = new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource), AutoCreateOption.SchemaAlreadyExists), DataLayerTypeEnum.PooledDataLayer, CachedTableCollection.Default))
            using (var unitOfWork = database.CreateSession())
            {
                // Entries with Id 0 are definitions sent only with this request. They are not
                // refreshed here; the group and device lookups by Id 0 further down use them.
                foreach (var groupConnection in clientContent.ContentRequest.GroupConnections.Where(c => c.Id != 0))
                {
                    // AllowUpdateDefinesFromDB chooses between reloading the definition by id from
                    // the database and taking the sent definition as it is. The same choice
                    // repeats for each kind of definition below.
                    if (Program.ServiceCore.AllowUpdateDefinesFromDB)
                    {
                        Program.ServiceCore.UpdateGroupConnection(unitOfWork, groupConnection.Id);
                    }
                    else
                    {
                        Program.ServiceCore.UpdateGroupConnectionDef(groupConnection);
                    }
                }
                foreach (var sipAccount in clientContent.ContentRequest.SipAccounts.Where(c => c.Id != 0))
                {
                    if (Program.ServiceCore.AllowUpdateDefinesFromDB)
                    {
                        Program.ServiceCore.UpdateSipAccount(unitOfWork, sipAccount.Id);
                    }
                    else
                    {
                        Program.ServiceCore.UpdateSipAccountDef(sipAccount);
                    }
                }
                foreach (var loRaServer in clientContent.ContentRequest.LoRaServers.Where(c => c.Id != 0))
                {
                    if (Program.ServiceCore.AllowUpdateDefinesFromDB)
                    {
                        Program.ServiceCore.UpdateLoRaServer(unitOfWork, loRaServer.Id);
                    }
                    else
                    {
                        Program.ServiceCore.UpdateLoRaServerDef(loRaServer);
                    }
                }
                foreach (var redirectEndpoint in clientContent.ContentRequest.RedirectEndpoints.Where(c => c.Id != 0))
                {
                    if (Program.ServiceCore.AllowUpdateDefinesFromDB)
                    {
                        Program.ServiceCore.UpdateRedirectEndpoint(unitOfWork, redirectEndpoint.Id);
                    }
                    else
                    {
                        Program.ServiceCore.UpdateRedirectEndpointDef(redirectEndpoint);
                    }
                }

                foreach (var modemPool in clientContent.ContentRequest.ModemPools.Where(c => c.Id != 0))
                {
                    if (Program.ServiceCore.AllowUpdateDefinesFromDB)
                    {
                        Program.ServiceCore.UpdateModemPool(unitOfWork, modemPool.Id);
                    }
                    else
                    {
                        Program.ServiceCore.UpdateModemPoolDef(modemPool);
                    }
                }
                foreach (var modem in clientContent.ContentRequest.Modems.Where(c => c.Id != 0))
                {
                    if (Program.ServiceCore.AllowUpdateDefinesFromDB)
                    {
                        Program.ServiceCore.UpdateModem(unitOfWork, modem.Id);
                    }
                    else
                    {
                        Program.ServiceCore.UpdateModemDef(modem);
                    }
                }

                foreach (var equip in clientContent.ContentRequest.Equips)
                {
                    if (equip.Id != 0)
                    {
                        if (Program.ServiceCore.AllowUpdateDefinesFromDB)
                        {
                            // After the reload, settings the stored device lacks (null) are taken
                            // from the request and existing ones are kept. For example, stored A=1
                            // and request A=2, B=3 give A=1, B=3.
                            var currentEquip = Program.ServiceCore.UpdateEquip(unitOfWork, equip.Id);
                            foreach (var setting in equip.Settings)
                            {
                                if (currentEquip.Settings[setting.Key] == null)
                                    currentEquip.Settings[setting.Key] = setting.Value;
                            }
                        }
                        else
                        {
                            Program.ServiceCore.UpdateEquipDef(equip);
                        }
                    }
                    else
                    {
                        // A device without an Id gets a fresh unique id; the write ticket is taken
                        // once per such device.
                        using (var bagTicket = this.Bag.Write())
                            equip.EquipId_unique = GetNextIdEquipUnique(bagTicket.Object);
                    }
                }

                foreach (var param in clientContent.ContentRequest.Params)
                {
                    ParamDef paramDef1 = null;
                    if (param.Id != 0)
                    {
                        if (Program.ServiceCore.AllowUpdateDefinesFromDB)
                        {
                            paramDef1 = Program.ServiceCore.UpdateParam(unitOfWork, param.Id);
                        }
                        else
                        {
                            paramDef1 = Program.ServiceCore.UpdateParamDef(param);
                        }
                    }
                    // Falls back to the sent param when it has no Id or when the update gave null,
                    // so the unit name below is still set.
                    if (paramDef1 == null)
                    {
                        paramDef1 = param;
                    }

                    // sUnit becomes the name of the measure unit, or empty if the code is not
                    // found; the false argument is passed to FindMeasureUnit as given.
                    paramDef1.sUnit = MeasureUnitHelper.FindMeasureUnit(paramDef1.MeasureUnitCode, false)?.Name ?? string.Empty;
                }
            }

            using (var bagTicket = this.Bag.Write(cancellationToken))
            {
                foreach (var request in clientContent.ContentRequest.Requests)
                {
                    EquipDef equip;
                    // A device named by Id must be in the core registry. If it is not, the whole
                    // method returns that request's error before the content is queued, though
                    // definitions refreshed above stay refreshed.
                    if (request.EquipId != 0)
                    {
                        equip = Program.ServiceCore.GetEquip(request.EquipId);
                        if (equip == null)
                        {
                            Program.Log.Write(VspLogMessageType.Warning, $"Нет описания прибрибора (2) c Id {request.EquipId}");
                            request.SetError(ErrorEnum.ErrorParams);
                            return request.Result;
                        }
                    }
                    else if ((equip = clientContent.ContentRequest.Equips.FirstOrDefault(c => c.Id == 0)) != null)
                    {
                    }
                    else if (request.RequestType == RequestTypeEnum.ModemControlPowerOff || 
                        request.RequestType == RequestTypeEnum.ModemControlReset || 
                        request.RequestType == RequestTypeEnum.ModemControlTransferInBackup || 
                        request.RequestType == RequestTypeEnum.ModemControlRequestBalance || 
                        request.RequestType == RequestTypeEnum.ModemControlRequestLocateMap || 
                        request.RequestType == RequestTypeEnum.ModemControlRequestLocateReq || 
                        request.RequestType == RequestTypeEnum.ModemControlReceiveSms || 
                        request.RequestType == RequestTypeEnum.SendSmsInit || 
                        request.RequestType == RequestTypeEnum.SendSmsWrite || 
                        request.RequestType == RequestTypeEnum.SendSmsBreak || 
                        request.RequestType == RequestTypeEnum.SendSmsFinish || 
                        request.RequestType == RequestTypeEnum.SendSmsGetRemainCount || 
                        request.RequestType == RequestTypeEnum.SendMessageSms || 
                        request.RequestType == RequestTypeEnum.MegafonTransgranDirectInit ||
                        request.RequestType == RequestTypeEnum.Connect ||
                        request.RequestType == RequestTypeEnum.KeepAlive)
                    {
                        // Modem-control and SMS commands, and the connect and keep-alive of a
                        // group, need no real device, so a VIRTUAL device is made on the request's
                        // group and added to the batch.
                        equip = new EquipDef();
                        // Id 0 with a fresh unique id gives each virtual device its own identity.
                        equip.Id = 0;
                        equip.EquipId_unique = GetNextIdEquipUnique(bagTicket.Object);
                        equip.EquipTypeCode = EquipTypeCodeEnum.VIRTUAL;
                        equip.GroupConnectionId = request.GroupConnectionId;
                        // Once it is in Equips, later requests without an EquipId find a device
                        // with Id 0 in the branch above and share this one, unless an earlier Id 0
                        // device comes first.
                        clientContent.ContentRequest.Equips.Add(equip);
                    }
                    else
                    {
                        // Unlike the unknown-Id case, this request is only marked ErrorParams and
                        // the batch goes on, so the content is still queued with it.
                        Program.Log.Write(VspLogMessageType.Warning, $"Нет описания прибрибора (3) c Id {request.EquipId}");
                        request.SetError(ErrorEnum.ErrorParams);
                        continue;
                    }

                    // The device's group is the default; a live session named by SessionId
                    // replaces it with that session's group.
                    int requestGroupConnectionId = equip.GroupConnectionId;
                    if (request.SessionId != null)
                    {
                        TsSession session = null;
                        foreach (var s in bagTicket.Object.CommSessions)
                        {
                            // Each session is checked under a read lock with a zero timeout, so a
                            // busy session's lock is not waited for.
                            using (LockTicket.Create(s.Locker, LockTypeEnum.Read, TimeSpan.Zero))
                            {
                                // Sessions that are breaking, done or in error are skipped, so a
                                // SessionId pointing at one of them leaves the device's group in
                                // place.
                                switch (s.State)
                                {
                                    case TsSessionStateEnum.Break:
                                    case TsSessionStateEnum.BreakNext:
                                    case TsSessionStateEnum.BreakStop:
                                    case TsSessionStateEnum.BreakStopError:
                                    case TsSessionStateEnum.Done:
                                    case TsSessionStateEnum.Error:
                                    case TsSessionStateEnum.PauseError:
                                        continue;
                                }

                                if (s.Id == request.SessionId.Value)
                                {
                                    session = s;
                                    // This break leaves the foreach over sessions, since it is
                                    // outside the switch.
                                    break;
                                }
                            }
                        }

                        if (session != null)
                        {
                            requestGroupConnectionId = session.GroupConnection.Id;
                        }
                    }

                    // With no group yet, modem-control and SMS commands take the first sent group
                    // whatever its Id, and other requests need a sent group with Id 0. Connect and
                    // KeepAlive are not in this list, so they need the Id 0 group.
                    if (requestGroupConnectionId == 0)
                    {
                        GroupConnectionDef groupConnection = null;
                        if (request.RequestType == RequestTypeEnum.ModemControlPowerOff ||
                            request.RequestType == RequestTypeEnum.ModemControlReset ||
                            request.RequestType == RequestTypeEnum.ModemControlTransferInBackup ||
                            request.RequestType == RequestTypeEnum.ModemControlRequestBalance ||
                            request.RequestType == RequestTypeEnum.ModemControlRequestLocateMap ||
                            request.RequestType == RequestTypeEnum.ModemControlRequestLocateReq ||
                            request.RequestType == RequestTypeEnum.ModemControlReceiveSms ||
                            request.RequestType == RequestTypeEnum.SendSmsInit ||
                            request.RequestType == RequestTypeEnum.SendSmsWrite ||
                            request.RequestType == RequestTypeEnum.SendSmsBreak ||
                            request.RequestType == RequestTypeEnum.SendSmsFinish ||
                            request.RequestType == RequestTypeEnum.SendSmsGetRemainCount ||
                            request.RequestType == RequestTypeEnum.SendMessageSms ||
                            request.RequestType == RequestTypeEnum.MegafonTransgranDirectInit)
                        {
                            groupConnection = clientContent.ContentRequest.GroupConnections.FirstOrDefault();
                        }
                        else
                        {
                            groupConnection = clientContent.ContentRequest.GroupConnections.FirstOrDefault(c => c.Id == 0);
                        }
                        if (groupConnection == null)
                        {
                            Program.Log.Write(VspLogMessageType.Warning, $"Нет описания группы (2)");
                            // A missing group ends the whole method with
                            // ErrorTransportConnectionEnded, and the content is not queued.
                            request.SetError(ErrorEnum.ErrorTransportConnectionEnded);
                            return request.Result;
                        }
                        requestGroupConnectionId = groupConnection.Id;
                    }

                    // The resolved group is written back to the device. When several requests
                    // share one device, the last request's group is the one that remains.
                    equip.GroupConnectionId = requestGroupConnectionId;
                }

                // Reached only when no request ended the method early; requests marked with an
                // error through continue are queued with the rest.
                bagTicket.Object.ClientTasks.Add(clientContent);
            }

            return ErrorEnum.Ok;
        }
    }

    internal static class TransportServiceBreakExtensions
    {
        /// <summary>
        /// Throws OperationCanceledException when the token is cancelled, so a call such as
        /// Break.ThrowIf() ends the work once the service is stopping.
        /// </summary>
        internal static void ThrowIf(this CancellationToken token) => token.ThrowIfCancellationRequested();
    }
}
