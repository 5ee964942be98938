/*
 * Moves pending client requests into communication sessions and per-device task queues.
 * Process_LoadClientTasksIntoSessions holds a write lock on the task bag for a whole pass. For
 * each unserved request it resolves the device definition, plus a parent for SIM340 modem
 * children. It then calls AcceptEquip to find or create the matching session and session device.
 * Under the session lock, AcceptEquipTask merges the request into an existing device task or
 * inserts a new one by priority. The ref flags isServedClientTask and needBreak decide whether the
 * client task becomes Served_CanDelete or is retried on a later pass. SetDeleteTask cancels a
 * client task's requests, and SIP_Error queues SIP responses for deferred handling.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Timers;
using ObvaTo;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using ObvaTo.Drivers;
using ObvaTo.Guardant;
using LumiSoft.Net.SIP.Stack;
using LumiSoft.Net.SIP;

namespace ObvaTo.Services.TransportService
{
    /// <summary>
    /// Расширение класса задачи сервиса
    /// </summary>
    internal partial class TransportServiceTask
    {
        #region Method
        /// <summary>
        /// Attaches one request to a device's task list and returns Ok when it joined an existing
        /// task or a new one was queued. NotServedClientTask means "not accepted now"; the caller
        /// retries it on a later pass. Any other error is recorded on the request by the caller.
        /// </summary>
        public static ErrorEnum AcceptEquipTask(TsSessionEquip equip, RequestDef requestDef, TransportServiceCommandEnum Type)
        {
            #region Лицензирование
            bool access = false;
            // The license bag is only read here. A missing license returns NotServedClientTask
            // rather than an error, so the request stays pending instead of failing.
            using (LockTicket<LicenseBag> tLicense = Program.ServiceCore.LicenseBag.Read())
            {
                if (tLicense.Object.License == null)
                { return ErrorEnum.NotServedClientTask; }
                else
                {
                    // Devices with no driver or no type info are allowed without a license check;
                    // AcceptEquip creates driverless VIRTUAL devices and some adapter time tasks
                    // this way.
                    if (equip.Driver != null && equip.Driver.EquipTypeInfo != null)
                    { access = VspLicenseHelper.IsAllowedEquipType(tLicense.Object.License, equip.Driver.EquipTypeInfo.Code, equip.Session.GroupConnection.Type); }
                    else { access = true; }
                }
            }


            if (!access)
            {
                return ErrorEnum.LicenseRestrictions_Code; //Прибор не поддерживается текущей лицензией
            }
            #endregion

            // A request whose Result has already moved away from NotServedClientTask, or that
            // already holds a non-blank Value, is treated as answered and is not queued again.
            if (requestDef.Result != ErrorEnum.NotServedClientTask || !StringHelper.IsNullOrWhiteSpace(requestDef.Value)) { return ErrorEnum.NotServedClientTask; }


            EquipTask equipTaskNew = null;

            //Не поддеживаются преобразования
            if (Type != TransportServiceCommandEnum.Convert)
            {
                // Merging is never done for Convert commands. An ArchiveJob joins a task with an
                // equal ArchiveJob. Other requests join only tasks with the same parameter id and
                // request type on non-array parameters (ArrayCode 0).
                foreach (var equipTask in equip.EquipTasks)
                {
                    if (requestDef.RequestType == RequestTypeEnum.ArchiveJob)
                    {
                        if (requestDef.RequestType == equipTask.RequestType && requestDef.ArchiveJob.Equals(equipTask.ArchiveJob))
                        {
                            equipTask.References.Add(requestDef);
                            return ErrorEnum.Ok;
                        }
                    }
                    else if (equipTask.ReqParam != null && equipTask.ReqParam.Id == requestDef.ParamId && equipTask.RequestType == requestDef.RequestType && equipTask.ReqParam.ArrayCode == 0)
                    {
                        bool isEqualParam = true;
                        // A negative code or channel in the request acts as a wildcard. Example:
                        // ReadCode -1 with ChannelNumber 2 matches an existing task with any read
                        // code, provided it is on channel 2.
                        if (requestDef.ReadCode >= 0 && equipTask.ReqParam.ReadCode != requestDef.ReadCode) { isEqualParam = false; }
                        if (requestDef.WriteCode >= 0 && equipTask.ReqParam.WriteCode != requestDef.WriteCode) { isEqualParam = false; }
                        if (requestDef.ChannelNumber >= 0 && equipTask.ReqParam.ChannelNumber != requestDef.ChannelNumber) { isEqualParam = false; }

                        if (isEqualParam)
                        {
                            // The request is added to the existing task's References, so it is
                            // answered together with the requests already there instead of causing
                            // a second device exchange.
                            equipTask.References.Add(requestDef);
                            return ErrorEnum.Ok;
                        }
                    }
                }
            }


            // Only new tasks count against MaxTasksInEquip, because merges returned earlier. Time
            // reads and writes are exempt. A full queue gives NotServedClientTask, so the request
            // waits for a later pass.
            switch (requestDef.RequestType)
            {
                case RequestTypeEnum.ReadTime:
                case RequestTypeEnum.WriteTime: break;
                default:
                    {
                        if (equip.EquipTasks.Count >= TransportServiceProperties.MaxTasksInEquip) { return ErrorEnum.NotServedClientTask; }
                        break;
                    }
            }


            // Convert requests other than the package and buffer types are rewritten to ReadValue.
            // The switch below then gives them a measure unit and ValueWrite like an ordinary
            // read.
            if (Type == TransportServiceCommandEnum.Convert &&
                requestDef.RequestType != RequestTypeEnum.ReadPack &&
                requestDef.RequestType != RequestTypeEnum.Device_ApplyCommandPackage &&
                requestDef.RequestType != RequestTypeEnum.Device_ReadTablePackage &&
                requestDef.RequestType != RequestTypeEnum.Device_ReadTablePackageOne &&
                requestDef.RequestType != RequestTypeEnum.Device_ReadBuffer) { requestDef.RequestType = RequestTypeEnum.ReadValue; }



            if (requestDef.RequestType == RequestTypeEnum.ArchiveJob)
            {
                // Archive jobs skip the parameter lookup and the table and range setup below.
                equipTaskNew = new EquipTask(equip, new ArchJob(requestDef.ArchiveJob));
            }
            else
            {
                // A ParamId of 0 skips the lookup. Without a parameter, only the request types
                // listed below can continue.
                ParamDef param = requestDef.ParamId != 0 ? Program.ServiceCore.GetParam(requestDef.ParamId) : null;
                if (param == null)
                {
                    switch (requestDef.RequestType)
                    {
                        case RequestTypeEnum.ReadTime:
                        case RequestTypeEnum.Connect:
                        case RequestTypeEnum.KeepAlive:
                        // The relational pattern relies on enum ordering: every value numerically
                        // between Device_Command and AssvJournalEventsPackageRead, inclusive, gets
                        // a synthesized ParamDef built from the request's codes.
                        case >= RequestTypeEnum.Device_Command and <= RequestTypeEnum.AssvJournalEventsPackageRead:
                            param = new ParamDef
                            {
                                ReadCode = requestDef.ReadCode,
                                WriteCode = requestDef.WriteCode,
                                ChannelCode = 0
                            };
                            break;
                        // Any other request type without a known parameter fails with
                        // Param_NotFound.
                        default: return ErrorEnum.Param_NotFound;
                    }
                }

                equipTaskNew = new EquipTask(equip, param);



                // These overrides follow the same wildcard rule as the merge check. Only
                // non-negative request values replace the parameter's own codes and channel.
                if (requestDef.ReadCode >= 0) { equipTaskNew.ReqParam.ReadCode = requestDef.ReadCode; }
                if (requestDef.WriteCode >= 0) { equipTaskNew.ReqParam.WriteCode = requestDef.WriteCode; }
                if (requestDef.ChannelNumber >= 0) { equipTaskNew.ReqParam.ChannelNumber = requestDef.ChannelNumber; }

                Data.TableInfo correspTable;
                // Array parameters whose id appears in the device type's Tables get that
                // TableInfo.
                if (equipTaskNew.ReqParam.ArrayCode != 0 && equip.EquipTypeInfo.Tables.TryGetValue(equipTaskNew.ReqParam.Id, out correspTable))
                {
                    equipTaskNew.TableInfo = correspTable;

                    // An archive range is built only for tables with a non-empty span. Its start
                    // and end are the request's range endpoints placed into that span.
                    if (correspTable.Span != ArchiveTimeSpan.Empty)
                    {
                        equipTaskNew.ArchiveRange = new ArchiveTimeStampInterval(
                        new ArchiveTimeStamp(correspTable.Span, requestDef.Range.Start.GetTime()),
                        new ArchiveTimeStamp(correspTable.Span, requestDef.Range.End.GetTime()));
                    }

                }
            }




            // The raw request range is always copied, even when an ArchiveRange was derived above.
            equipTaskNew.Range = requestDef.Range;


            // Time requests are marked as owned by the group connection. Value-style requests get
            // a measure unit and write value. Other types get neither.
            switch (requestDef.RequestType)
            {
                case RequestTypeEnum.ReadTime:
                case RequestTypeEnum.WriteTime:
                    equipTaskNew.IsOwnedOfGroupConnection = true;
                    break;
                case RequestTypeEnum.ReadValue:
                case RequestTypeEnum.Device_ApplyCommandPackage:
                case RequestTypeEnum.Device_ReadTablePackage:
                case RequestTypeEnum.ReadPack:
                case RequestTypeEnum.Device_ReadTablePackageOne:
                case RequestTypeEnum.Device_ReadBuffer:
                case RequestTypeEnum.AssvMainTablePackage:
                    if (requestDef.MeasureUnitType.HasValue && requestDef.MeasureUnitType.Value != MeasureUnitTypeEnum.None)
                    {
                        // A requested unit that cannot be found aborts with
                        // MEASURE_UNIT_NOT_FOUND. The half-built task is dropped and never added
                        // to the device.
                        if ((equipTaskNew.MeasureUnit = MeasureUnitHelper.FindMeasureUnit(requestDef.MeasureUnitType.Value, false)) == null)
                        {
                            return ErrorEnum.MEASURE_UNIT_NOT_FOUND;
                        }
                    }

                    equipTaskNew.ValueWrite = requestDef.ValueWrite;
                    break;

            }


            equipTaskNew.Priority = requestDef.Priority;
            equipTaskNew.RequestType = requestDef.RequestType;
            equipTaskNew.BreakConnectionTimeout = requestDef.BreakConnectionTimeout;


            // The creating request is the task's first reference, so later merges in the loop
            // above can join it.
            equipTaskNew.References.Add(requestDef);

            // The new task goes before the first task with strictly lower priority, which keeps
            // arrival order among equal priorities. Example: priorities [5,3,3] plus a new 4 gives
            // index 1 and [5,4,3,3]; a new 3 finds no lower task and is appended.
            int priorIndex = equip.EquipTasks.FindIndex(c => equipTaskNew.Priority > c.Priority);

            if (priorIndex != -1)
            {
                equip.EquipTasks.Insert(priorIndex, equipTaskNew);
            }
            else
            {
                equip.EquipTasks.Add(equipTaskNew);
            }


            return ErrorEnum.Ok;
        }

        /// <summary>
        /// Does nothing for tasks already in NeedDelete. With no requests the task goes straight to
        /// NeedDelete. Otherwise every request is answered with ClientTaskDeleted and an empty
        /// value, the task becomes Served_CanDelete, and CompleteEvent is set so a waiter is
        /// released.
        /// </summary>
        public static void SetDeleteTask(TsClientContent clientTask)
        {
            if (clientTask.State != TaskStateEnum.NeedDelete)
            {
                if (clientTask.ContentRequest.Requests.Count == 0)
                {
                    clientTask.State = TaskStateEnum.NeedDelete;
                }
                else
                {
                    clientTask.State = TaskStateEnum.Served_CanDelete;
                    foreach (RequestDef request in clientTask.ContentRequest.Requests)
                    {
                        request.Result = ErrorEnum.ClientTaskDeleted;
                        request.Value = string.Empty;
                    }
                    clientTask.CompleteEvent.Set();
                }
            }
        }

        private void Process_LoadClientTasksIntoSessions(ICancel e)
        {
            // The bag write lock, tied to the cancellation token, is held for the whole pass.
            // Session lookup, creation and adding to CommSessions therefore happen under it.
            using (var tsTicket = Bag.Write(e.CancellationToken))
            {
                foreach (var clientTask in tsTicket.Object.ClientTasks)
                {
                    // Tasks already marked for deletion are not loaded again.
                    if ((clientTask.State == TaskStateEnum.NeedDelete || clientTask.State == TaskStateEnum.Served_CanDelete )) { continue; }
                    // The listed commands need no per-request device work and are marked served at
                    // once. Common, Convert and any unlisted command fall through to request
                    // processing.
                    switch (clientTask.ContentRequest.CommandType)
                    {
                        case TransportServiceCommandEnum.Registration:
                        case TransportServiceCommandEnum.Ping:
                        case TransportServiceCommandEnum.Device_CallSelect:
                        case TransportServiceCommandEnum.Device_Disconnect:
                        case TransportServiceCommandEnum.Device_AddParams:
                        case TransportServiceCommandEnum.Device_RemoveAllParams:
                        case TransportServiceCommandEnum.Device_Bind:
                            clientTask.State = TaskStateEnum.Served_CanDelete;
                            continue;
                        case TransportServiceCommandEnum.Common:
                        case TransportServiceCommandEnum.Convert:
                        default: break;
                    }

                    //Цикл по всем заданиям
                    bool isServedClientTask = true; //Была ли обработанна вся очередь
                    // Set by the archive-job branch or by AcceptEquip to stop processing this
                    // client task's remaining requests for this pass.
                    bool needBreak = false;


                    foreach (var requestDef in clientTask.ContentRequest.Requests)
                    {
                        // Requests accepted on an earlier pass keep IsServed, so a client task
                        // left unserved only retries the rest.
                        if (requestDef.IsServed) { continue; }

                        // Any exception inside one request gives that request Err6 and is logged,
                        // and the loop moves on to the next request.
                        try
                        {
                            //аналогичное в 2 местах
                            if (clientTask.ContentRequest.Priority > requestDef.Priority) { requestDef.Priority = clientTask.ContentRequest.Priority; }

                            //Блок акцепции прибора
                            EquipDef equipDef = requestDef.EquipId != 0 ? Program.ServiceCore.GetEquip(requestDef.EquipId) : null;
                            // An EquipId of 0 or an unknown id falls back to a device definition
                            // carried in the request content with Id 0.
                            if (equipDef == null)
                            {
                                equipDef = clientTask.ContentRequest.Equips.FirstOrDefault(c => c.Id == 0);
                            }
                            if (equipDef == null)
                            {
                                Program.Log.Write(VspLogMessageType.Warning, $"Нет описания прибрибора (4) c Id {requestDef.EquipId}");
                                requestDef.SetError(ErrorEnum.NotFoundEquip);
                                continue;
                            }




                            EquipDef parentEquipDef = null;
                            // A parent is resolved only for devices whose parent type is the
                            // SIM340 GSM modem and that carry an EquipId. It comes from the
                            // service core only, and a missing one fails the request with
                            // NotFoundEquip.
                            if ((equipDef.EquipId != null) && (equipDef.ParentEquipTypeCode == EquipTypeCodeEnum.ModemGsm_Sim340))
                            {
                                parentEquipDef = Program.ServiceCore.GetEquip((int)equipDef.EquipId);
                                if (parentEquipDef == null)
                                {
                                    Program.Log.Write(VspLogMessageType.Warning, $"Нет описания прибрибора (5) c Id {(int)equipDef.EquipId}");
                                    requestDef.SetError(ErrorEnum.NotFoundEquip);
                                    continue;
                                }
                            }


                            TsSessionEquip parentEquip = null;
                            TsSession session_parent;
                            if (parentEquipDef != null)
                            {
                                // The parent is accepted first so its session device can be passed
                                // to the child's AcceptEquip, which uses it for the driver lookup.
                                if (!AcceptEquip(tsTicket, clientTask, requestDef, parentEquipDef, null, ref isServedClientTask, ref needBreak, out session_parent, out parentEquip))
                                {
                                    // needBreak stops the whole client task. Otherwise the request
                                    // is skipped: it is retried on a later pass when the client
                                    // task is not yet served, and keeps its error when it is.
                                    if (needBreak)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        if (!isServedClientTask) { continue; }
                                    }
                                }
                            }


                            TsSession session;
                            TsSessionEquip equip;
                            // Unlike the parent path, a failed child acceptance always skips the
                            // request. needBreak ends this client task's loop instead.
                            if (!AcceptEquip(tsTicket, clientTask, requestDef, equipDef, parentEquip, ref isServedClientTask, ref needBreak, out session, out equip))
                            {
                                if (needBreak)
                                {
                                    break;
                                }
                                else
                                {
                                    continue;
                                }
                            }

                            if (parentEquip != null)
                            {
                                // Links the child device to the parent device accepted above.
                                equip.SetParent(parentEquip);
                            }



                            // A null session gives LoadSessionServed and the request is skipped
                            // without being marked served.
                            if (session == null)
                            {
                                requestDef.SetError(ErrorEnum.LoadSessionServed);
                                Program.Log.Write(VspLogMessageType.Error, $"Сессию не нашли...");
                                continue;
                            }

                            // The session write lock guards the device task list while the task is
                            // added and keep-alive is scheduled. AcceptEquip has already released
                            // its own lock on this session.
                            using (LockTicket tk = LockTicket.Create(session.Locker, LockTypeEnum.Write, e.CancellationToken))
                            {

                                // Archive jobs are only queued on an idle device that has stayed
                                // idle for a minimum interval.
                                if (requestDef.RequestType == RequestTypeEnum.ArchiveJob)
                                {
                                    if (equip.EquipTasks.Count > 0)   // есть активные задачи или есть зависшие, 
                                    {
                                        // Records when the device was last seen busy, so the
                                        // interval check below measures the idle time from this
                                        // moment.
                                        requestDef.intervalTime = DateTime.Now;                                        
                                        isServedClientTask = false;  //не все завершены subtask_CancelAll должен сработать 
                                        needBreak = true;     // не сбрасывать - прийдется ждать 5 sec                               
                                        break;
                                    }

                                    var interval = DateTime.Now - requestDef.intervalTime;                                                                     
                                    SystemNodePropertiesKeepAlive KeepAliveProperties = Program.ServiceCore.SystemNodeKeepAliveProperties;
                                    // The default idle gap is 3000 ms. For AssvRadioModem it is
                                    // lowered to the keep-alive time minus 1000 when that is
                                    // smaller; for example, a keep-alive of 3500 gives 2500 ms.
                                    uint limitInterval = 3000;
                                    if (session.GroupConnection.Type == ConnectionTypeEnum.AssvRadioModem)
                                    {
                                        if (limitInterval > KeepAliveProperties.GetKeepAliveTime(session.GroupConnection.Type, session.AssvSysInfo?.InfoFlags.HasFlag(AssvInfoFlagsEnum.S_Bit_IsRedirectState) ?? false) - 1000)
                                        {
                                            limitInterval = KeepAliveProperties.GetKeepAliveTime(session.GroupConnection.Type, session.AssvSysInfo?.InfoFlags.HasFlag(AssvInfoFlagsEnum.S_Bit_IsRedirectState) ?? false) - 1000;
                                        }
                                    }                                   

                                    // Only after the idle gap is the archive job queued; otherwise
                                    // the client task stays unserved and is retried on a later
                                    // pass.
                                    if (interval.TotalMilliseconds >= limitInterval)
                                    {                                        
                                        Program.Log.Write(VspLogMessageType.Debug, "PacketJob передан в работу");

                                        var error = AcceptEquipTask(equip, requestDef, clientTask.ContentRequest.CommandType);

                                        // A refusal stops this client task for the pass and leaves
                                        // the request unserved for retry.
                                        if (error == ErrorEnum.NotServedClientTask)
                                        {
                                            isServedClientTask = false;
                                            break;
                                        }

                                        // Error values above zero are recorded on the request and
                                        // the request is skipped. Other results continue to
                                        // keep-alive scheduling and the request is marked served.
                                        if (error > 0)
                                        {
                                            requestDef.SetError(error);
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        isServedClientTask = false;
                                        break;
                                    }
                                }
                                else
                                {
                                    var error = AcceptEquipTask(equip, requestDef, clientTask.ContentRequest.CommandType);

                                    // NotServedClientTask stops the client task for retry. Any
                                    // other error is final for this request only.
                                    if (error != ErrorEnum.Ok)
                                    {
                                        if (error != ErrorEnum.NotServedClientTask)
                                        {
                                            requestDef.SetError(error);
                                            continue;
                                        }
                                        else
                                        {
                                            isServedClientTask = false;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        // Successful time requests raise
                                        // IsSessionChannelStateChanged for the class's own state
                                        // handling.
                                        if (requestDef.RequestType == RequestTypeEnum.ReadTime || requestDef.RequestType == RequestTypeEnum.WriteTime)
                                        {
                                            IsSessionChannelStateChanged = true;
                                        }
                                    }
                                }

                                // Each accepted request schedules a keep-alive on its session for
                                // the client task's Service.
                                session.AddTask_KeepAlive(clientTask.Service);

                                // MaxTaskPriority only ever rises here, to the highest priority
                                // accepted for the device.
                                if (requestDef.Priority > equip.MaxTaskPriority)
                                {
                                    equip.MaxTaskPriority = requestDef.Priority;
                                }
                            }
                            // Reached only when the request was queued or merged. Skipped and
                            // failed requests are left unserved.
                            requestDef.IsServed = true;
                        }
                        catch (Exception exc)
                        {
                            requestDef.SetError(ErrorEnum.Err6);
                            Program.Log.Write(VspLogMessageType.Error, $"Ошибка создания и поиска сесcий", exc, false);
                        }
                    }

                    // Set only when no request in the pass cleared the flag; otherwise the whole
                    // client task is revisited next pass.
                    if (isServedClientTask)
                    {
                        clientTask.State = TaskStateEnum.Served_CanDelete;
                    }
                }
            }
        }


        /// <summary>
        /// Получить сессию по параметрам
        /// </summary>
        private bool AcceptEquip(LockTicket<TransportServiceTaskBag> tsTicket, TsClientContent clientTask, RequestDef request, EquipDef equipDef, TsSessionEquip parentEquip, ref bool isServedClientTask, ref bool needBreak, out TsSession session, out TsSessionEquip equip)
        {
            // The out values are cleared first, so every false return leaves session and equip
            // null. True always comes with both assigned.
            session = null;
            equip = null;

            // The group connection is taken from the request's id first, then from the device
            // definition's id, and last from a definition carried in the request with Id 0.
            GroupConnectionDef connectionDef = request.GroupConnectionId != 0 ? Program.ServiceCore.GetGroupConnection(request.GroupConnectionId) : null;

            if (connectionDef == null && equipDef.GroupConnectionId != 0)
            {
                connectionDef = Program.ServiceCore.GetGroupConnection(equipDef.GroupConnectionId);
            }

            if (connectionDef == null)
            {
                connectionDef = clientTask.ContentRequest.GroupConnections.FirstOrDefault(e => e.Id == 0);
            }

            if (connectionDef == null)
            {
                Program.Log.Write(VspLogMessageType.Warning, $"Нет описания группы (3)");
                request.SetError(ErrorEnum.NotFoundGroupConnection);
                isServedClientTask = false;
                return false;
            }

            // An unsupported connection type fails the request and leaves the client task
            // unserved.
            if (!IsCorrectConnectionType(connectionDef.Type)) { request.SetError(ErrorEnum.CorrespondingConnectionTypeNotFound); isServedClientTask = false; return false; }



            //-- Выяснить - если нужно - модем
            ModemPoolDef modemPool = null;
            ModemDef modem = null;
            // For modem connection types a pool and a modem are resolved only when their ids are
            // set. A core lookup miss falls back to request-carried definitions with Id 0, and a
            // miss there fails the request.
            if (connectionDef.Type.IsModemType())
            {
                if (connectionDef.ModemPoolId != null)
                {
                    if ((modemPool = Program.ServiceCore.GetModemPool(connectionDef.ModemPoolId.Value)) == null)
                    {
                        if ((modemPool = clientTask.ContentRequest.ModemPools.FirstOrDefault(e => e.Id == 0)) == null) { request.SetError(ErrorEnum.ModemPool_NotFound); isServedClientTask = false; return false; }
                    }
                }
                if (connectionDef.ModemId != null)
                {
                    if ((modem = Program.ServiceCore.GetModem(connectionDef.ModemId.Value)) == null)
                    {
                        if ((modem = clientTask.ContentRequest.Modems.FirstOrDefault(e => e.Id == 0)) == null) { request.SetError(ErrorEnum.Modem_NotFound); isServedClientTask = false; return false; }
                    }
                }
            }

            //------- sip ---------
            SipAccountDef sipAccount = null;
            // A SIP account follows the same rule: looked up only when an id is set, with a
            // fallback to the request-carried entry.
            if (connectionDef.Type.IsSipType())
            {

                if (connectionDef.SipAccountId != null)
                {
                    if ((sipAccount = Program.ServiceCore.GetSipAccount(connectionDef.SipAccountId.Value)) == null)
                    {
                        if ((sipAccount = clientTask.ContentRequest.SipAccounts.FirstOrDefault(e => e.Id == 0)) == null) { request.SetError(ErrorEnum.SipAccount_NotFound); isServedClientTask = false; return false; }
                    }
                }
            }
            //------- LoraServer ---------
            LoRaServerDef loraServer = null;
            // LoRa_v1 always needs a server. A missing id or a core miss falls back to the
            // request-carried entry, and failing that it reports NotFoundGroupConnection.
            if (connectionDef.Type == ConnectionTypeEnum.LoRa_v1)
            {
                if ((loraServer = connectionDef.LoRaServerId != null ? Program.ServiceCore.GetLoRaServer(connectionDef.LoRaServerId.Value) : null) == null)
                {
                    if ((loraServer = clientTask.ContentRequest.LoRaServers.FirstOrDefault(e => e.Id == 0)) == null) { Program.Log.Write(VspLogMessageType.Warning, $"Нет описания группы (Lora)"); request.SetError(ErrorEnum.NotFoundGroupConnection); isServedClientTask = false; return false; }
                }
            }

            // The redirect endpoint may stay null when neither the core nor the request supplies
            // one.
            var referredEndpoint = Program.ServiceCore.GetRedirectEndpointByGroupConnection(connectionDef);
            if (referredEndpoint == null)
            {
                referredEndpoint = clientTask.ContentRequest.RedirectEndpoints.FirstOrDefault(e => e.Id == 0);
            }
            bool isFoundSession = false;
            // For the two ASSV package request types no existing session is searched, so they
            // always get a newly created session.
            if (request.RequestType != RequestTypeEnum.AssvMainTablePackage && request.RequestType != RequestTypeEnum.AssvJournalEventsPackageRead)      //Чтобы не попала в чужую сессию
            {
                foreach (var session_i in tsTicket.Object.CommSessions)
                {
                    // Each candidate session is write-locked only while its connection is
                    // compared. The first session whose connection IsEqualConnections accepts is
                    // used.
                    using (LockTicket.Create(session_i.Locker, LockTypeEnum.Write))
                    {
                        if (IsEqualConnections(session_i.GroupConnection, connectionDef))
                        {
                            session = session_i;
                            isFoundSession = true;
                            break;
                        }
                    }
                }
            }

            //Если не нашли сессию
            if (session == null)
            {
                // A new session takes the next session id and all resolved dependencies, the SIM
                // number and phone number for its group. It is then added to CommSessions, which
                // is safe under the bag write lock held by the caller.
                session = new TsSession(GetNextIdCommunicationSession(tsTicket.Object), connectionDef);

                session.RedirectEndpoint = referredEndpoint;
                session.SipAccount = sipAccount;
                session.LoRaServer = loraServer;
                session.ModemPool = modemPool;

                session.Modem = modem;

                session.ActiveSim = Program.ServiceCore.GetSimNumberByGroupConnection(session.GroupConnection.Id);
                session.UpdateActivePhoneNumber(true);
                tsTicket.Object.CommSessions.Add(session);

                Program.Log.Write(VspLogMessageType.Debug, $"Session {session.Id}. Создали новую сессию опроса");
            }


            using (LockTicket tk = LockTicket.Create(session.Locker, LockTypeEnum.Write))
            {
                // A session that is closing or whose subtask is closed takes no new work. The
                // false result clears isServedClientTask but not needBreak, so the caller skips
                // the request and retries it later.
                switch (session.State)
                {
                    case TsSessionStateEnum.Open_SubTask_Closed:
                    case TsSessionStateEnum.Closing_Failed:
                    case TsSessionStateEnum.Closing_Failed_SubTask_Closed:
                    case TsSessionStateEnum.Closing_WaitingReply:
                    case TsSessionStateEnum.Closing_ConfirmSuccess:
                    case TsSessionStateEnum.Closing_ConfirmSuccess_Failed:
                    case TsSessionStateEnum.Closing_ModemReseting:
                    case TsSessionStateEnum.Closing_ModemReseting_Failed:  //Пока не ясен момент с этим состояним, не может поддерживать задачи пока не закончит команду сброса модема, полагаю что исполнять надо квитирование
                        {
                            isServedClientTask = false;
                            return false;
                        }
                    default: break;
                }

                //Если хоть раз упал в ошибку всю сессию предварительно закрывать нельзя, так как могут быть параметры которых не коснулась общая ошибка сессии
                if (session.ChannelState == TsChannelStateEnum.CommunicationChannel_IsOpenFaulted)
                {
                    isServedClientTask = false;
                    return false;
                }

                if (isFoundSession)
                {
                    // A reused session whose endpoint, SIP account, LoRa server, modem pool or
                    // modem compares unequal to the freshly resolved ones gets all five replaced
                    // and its last-transaction mark updated.
                    if (session.RedirectEndpoint != referredEndpoint || session.SipAccount != sipAccount || session.LoRaServer != loraServer || session.ModemPool != modemPool || session.Modem != modem)
                    {
                        session.RedirectEndpoint = referredEndpoint;
                        session.SipAccount = sipAccount;
                        session.LoRaServer = loraServer;

                        session.ModemPool = modemPool;
                        session.Modem = modem;


                        session.UpdateLastTransaction();
                    }
                }


                //Обновляем настройки для входящих соединений
                if (session.IsIncomingConnection && session.GroupConnection.Id == 0 && connectionDef.Id != 0)
                {
                    session.UpdateDefinesForIncomingAdapter(connectionDef);
                    IsSessionChannelStateChanged = true;
                }

                // Records on the request which session serves it.
                request.SessionId = session.Id;

                // LoRa devices are matched by network address; all other connection types by bus
                // address.
                if (session.GroupConnection.Type == ConnectionTypeEnum.LoRa_v1)
                { equip = session.FindEquipByNetworkAddress(equipDef); }
                else
                { equip = session.FindEquipByBusAddress(equipDef); }

                //Если не нашли прибор то организуем его
                if (equip == null)
                {

                    //Драйвер
                    Driver driver = null;

                    bool isNeed_find_driver = true;
                    // Unknown device types on adapter-group connections need no driver for time
                    // reads and writes.
                    if (equipDef.EquipTypeCode == EquipTypeCodeEnum.Unknown)
                    {
                        var connType = ConnectionTypeHelper.FindConnectionType(session.GroupConnection.Type);
                        if (connType != null && connType.AdapterGroup == ConnectionAdapterGroupEnum.Adapter)
                        {
                            //Поскольку прибора не будет, то возможны только драйверы адаптера
                            if (request.RequestType == RequestTypeEnum.ReadTime || request.RequestType == RequestTypeEnum.WriteTime)
                            {
                                isNeed_find_driver = false;
                            }
                        }
                    }

                    // A VIRTUAL device (the group's own commands) has no driver.
                    if (isNeed_find_driver && equipDef.EquipTypeCode != EquipTypeCodeEnum.VIRTUAL)
                    {
                        // VIRTUAL devices and the adapter time case above get no driver. A failed
                        // lookup gives ProtocolIncompatibleWithDevice and a false return with
                        // isServedClientTask left unchanged.
                        driver = DriverHelper.GetDriver(equipDef.EquipTypeCode, equipDef.Protocol, session.GroupConnection, parentEquip);
                        if (driver == null) { request.SetError(ErrorEnum.ProtocolIncompatibleWithDevice); return false; }
                    }

                    equip = new TsSessionEquip(driver, equipDef, session);
                    equip.AdapterPassword = session.GroupConnection.AdapterPassword;

                    // The device is added only if the session does not already hold one with the
                    // same ids; otherwise the one already held is used.
                    var existingEquip = session.FindEquipByIds(equip.EquipDef.Id, equip.EquipDef.EquipId_unique);
                    if (existingEquip == null)
                    {
                        session.Equips.Add(equip);
                    }
                    else
                    {
                        equip = existingEquip;
                    }
                }
                else
                {
                    // An already known device has the incoming definition's settings copied onto
                    // its own.
                    equipDef.Settings.CopyTo(equip.EquipDef.Settings, true);
                }

                // Fills in the real definition id when the session device was created from a
                // definition with Id 0.
                if (equip.EquipDef.Id == 0 && equipDef.Id != 0)
                {
                    equip.EquipDef.Id = equipDef.Id;
                }

                // Every accepted device gets the connection timeout as a string setting, refreshed
                // on each acceptance.
                equip.AdditionalSettings["TimeOut"] = connectionDef.TimeOut.ToString();

                /*универсальные параметры*/
                switch (session.GroupConnection.Type)
                {
                    case ConnectionTypeEnum.ComPort:
                    case ConnectionTypeEnum.TS_ComPort:
                    case ConnectionTypeEnum.SecurityProModem:
                        {
                            // Speed is set only when the connection defines a COM speed.
                            if (connectionDef.ComSpeed != null)
                            {
                                equip.AdditionalSettings["Speed"] = connectionDef.ComSpeed.Value.ToString();
                            }
                            break;
                        }
                    case ConnectionTypeEnum.TcpClient:
                    case ConnectionTypeEnum.TCP_Listener:
                    case ConnectionTypeEnum.AssvRadioModem:
                    case ConnectionTypeEnum.WebSocketClient_TP302:
                        {
                            // Socket-style and ASSV radio modem connections receive the client's
                            // MaxUserSilencePause.
                            equip.AdditionalSettings["MaxUserSilencePause"] = clientTask.ContentRequest.MaxUserSilencePause.ToString();
                            break;
                        }
                    // UDP, SIP and MQTT connections add no extra device settings.
                    case ConnectionTypeEnum.UdpServer:
                        {
                            break;
                        }
                    case ConnectionTypeEnum.SIP:
                        {

                            break;
                        }
                    case ConnectionTypeEnum.MqttBroker_TS_v1_1:
                        {
                            break;
                        }
                        /*заложено на будущее*/
                }

            }
            // Success: both session and equip are set for the caller.
            return true;
        }


        internal void SIP_Error(Object sender, SIP_ResponseReceivedEventArgs e)
        {
            // Responses without a To tag are ignored.
            if (e == null || e.Response == null || e.Response.To == null || e.Response.To.Tag == null) { return; }

            //Чтобы в 2 потока не возникало сие тема пока с этим подох
            VspTask eventInvoke = new VspTask(new EventHandler<SIP_ResponseReceivedEventArgs>(SIP_Error_Internal), sender, e);
            // The response is not handled here; it is wrapped as a task for SIP_Error_Internal and
            // queued on SipEventInvoker.
            SipEventInvoker.Add(eventInvoke);
        }

        #endregion
    }
}
