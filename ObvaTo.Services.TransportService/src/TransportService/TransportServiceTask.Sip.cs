/*
 * Handles SIP call feedback for communication sessions and compares client requests with queued
 * equipment tasks. SIP_ChangeState wraps each state-change event in a VspTask and hands it to
 * SipEventInvoker instead of processing it inline. SIP_Error_Internal and SIP_ChangeState_Internal
 * both find the SIP-type session whose normalised active phone number equals the part of the SIP
 * address before '@', and take a write lock on it. While that session is still before a
 * connection, they try the next phone number, then the next SIP account, and otherwise record an
 * error. Afterwards they signal ServiceCore.TransportEvent. ConvertSipStateToError turns call
 * states into ErrorEnum values, with -1 meaning no definite error, and the IsEqual helpers decide
 * whether a request and a task or session equipment refer to the same target.
 */
using LumiSoft.Net.SIP.Stack;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ObvaTo;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using ObvaTo.Drivers;

namespace ObvaTo.Services.TransportService
{
    partial class TransportServiceTask
    {

        /// <summary>
        /// Handles a SIP response for a session being dialled. The lookup key is the text of the To
        /// URI value before the first '@', so a value "X@Y" gives "X".
        /// </summary>
        private void SIP_Error_Internal(object sender, SIP_ResponseReceivedEventArgs e)
        {
            // Called outside the try block, so anything it throws leaves the handler directly and
            // is neither caught nor logged below.
            this.Break.ThrowIf();

            try
            {
                // Any missing link in the chain (response, header, address, URI or value) yields
                // null, and the handler returns without touching any session.
                string phoneNumber = e?.Response?.To?.Address?.Uri?.Value?.Split('@').FirstOrDefault();
                if (StringHelper.IsNullOrWhiteSpace(phoneNumber))
                    return;

                using (var bag = Bag.Read())
                {
                    // Only SIP-type sessions are searched, and only their active number is
                    // normalised. The key taken from the response must therefore already be in
                    // normalised form to match. Only the first match is used.
                    var session = bag.Object.CommSessions.FirstOrDefault(c => c.GroupConnection.Type.IsSipType() && VspCommonHelper.GetNormalisedPhoneNumber(c.ActivePhoneNumber) == phoneNumber);
                    if (session != null)
                    {
                        // The write lock covers reading State and Error and any retry. It is
                        // released before TransportEvent is signalled.
                        using (LockTicket lt = LockTicket.Create(session.Locker, LockTypeEnum.Write))
                        {
                            // Only states before a connection exists are handled. A matched
                            // session in any other state is left unchanged, but the event is still
                            // signalled.
                            switch (session.State)
                            {
                                case TsSessionStateEnum.None:
                                case TsSessionStateEnum.DetectSettings:
                                case TsSessionStateEnum.PhoneSearching:
                                case TsSessionStateEnum.Connecting:
                                {
                                    // 606 is the SIP "Not Acceptable" status. It triggers a retry
                                    // whatever the current Error is, and ends in NotAcceptable
                                    // only when no further number or account can be tried.
                                    if (e.Response.StatusCode == 606)
                                    {
                                        //Пытается позвонить. Возможно придется выполниться несколько раз (всем вариантам номера телефона).
                                        if (!session.TryStartCallNextPhoneNumber())
                                        {
                                            // A null UsedSipAccount skips the account retry and
                                            // sets the error straight away.
                                            if (session.UsedSipAccount == null || !session.TryStartCallNextSipAccount(bag.Object, session.UsedSipAccount, true))
                                                session.Error = ErrorEnum.NotAcceptable;
                                        }
                                    }
                                    else if (session.Error == ErrorEnum.Ok || (int)session.Error == -1)
                                    {
                                        // Other responses act only while the session has no
                                        // definite error (Ok or -1). An error already recorded by
                                        // an earlier event is kept, and no retry is started.
                                        if (!session.TryStartCallNextPhoneNumber())
                                        {
                                            if (session.UsedSipAccount == null || !session.TryStartCallNextSipAccount(bag.Object, session.UsedSipAccount, true))
                                                session.Error = ErrorEnum.AnotherError;
                                        }
                                    }
                                    break;
                                }
                            }
                        }
                        // Signalled whenever a session matched, whether or not its state was
                        // handled.
                        ServiceCore.TransportEvent.Set();
                    }
                }
            }
            catch (Exception ex)
            {
                // Cancellation is rethrown. Any other failure is logged as a warning and
                // swallowed, so one bad response does not propagate to the caller.
                if (VspCommonHelper.IsCancelException(ex))
                    throw;

                Program.Log.Write(VspLogMessageType.Warning, "Ошибка в SIP Error.", ex, true);
            }
        }

        /// <summary>
        /// A null argument is dropped. Otherwise the event is queued with SIP_ChangeState_Internal
        /// as its handler, together with the original sender.
        /// </summary>
        internal void SIP_ChangeState(object sender, ChangeStateEventArg e)
        {
            if (e == null)
                return;
            var sipEvent = new VspTask(new EventHandler<ChangeStateEventArg>(SIP_ChangeState_Internal), sender, e);
            SipEventInvoker.Add(sipEvent);
        }

        /// <summary>
        /// Uses the same session lookup as SIP_Error_Internal, but the number comes from
        /// e.NumberPhone. The error is derived from the bag's call state for the session, not from
        /// the event itself.
        /// </summary>
        private void SIP_ChangeState_Internal(object sender, ChangeStateEventArg e)
        {
            this.Break.ThrowIf();

            try
            {
                string phoneNumber = e != null && e.NumberPhone != null ? e.NumberPhone.Split('@').FirstOrDefault() : null;
                if (StringHelper.IsNullOrWhiteSpace(phoneNumber))
                    return;

                using (var bag = Bag.Read())
                {
                    var session = bag.Object.CommSessions.Where(c => c.GroupConnection.Type.IsSipType() && VspCommonHelper.GetNormalisedPhoneNumber(c.ActivePhoneNumber) == phoneNumber).FirstOrDefault();
                    if (session != null)
                    {
                        using (LockTicket lt = LockTicket.Create(session.Locker, LockTypeEnum.Write))
                        {
                            switch (session.State)
                            {
                                case TsSessionStateEnum.None:
                                case TsSessionStateEnum.DetectSettings:
                                case TsSessionStateEnum.PhoneSearching:
                                case TsSessionStateEnum.Connecting:
                                {
                                    // Without an active number or a used SIP account nothing
                                    // changes, although TransportEvent is still signalled.
                                    if (!StringHelper.IsNullOrWhiteSpace(session.ActivePhoneNumber) && session.UsedSipAccount != null)
                                    {
                                        var sipStateInfo = bag.Object.GetCallState(session);
                                        // The -1 result from the conversion means the call state
                                        // gives no definite outcome yet.
                                        var errorState = ConvertSipStateToError(sipStateInfo);

                                        if ((int)errorState != -1) //Точно установлено состояние ошибки, раз нет, то  мы не устанавливаем ошибку
                                        {
                                            // Busy and answered calls are treated alike. Neither
                                            // sets session.Error, and neither moves on to another
                                            // number or account.
                                            if (errorState == ErrorEnum.PhoneLined || errorState == ErrorEnum.Talking)
                                            {
                                                //Если ошибка "На линии", то нехрен беспокоить... Запоминаем, что этот аккаунт на линии, переходим в режим ожидания
                                                session.State = TsSessionStateEnum.PhoneSearchWaiting;
                                                if (session.UsedSipAccount != null)
                                                    bag.Object.GetSipAccountUsing(session.UsedSipAccount.Id).LastActiveTime = VspCommonHelper.GetTickCount();
                                            }
                                            else if (!session.TryStartCallNextPhoneNumber())
                                            {
                                                //Сменяем следующий номер в надежде, что он будет верным
                                                if (session.UsedSipAccount == null || !session.TryStartCallNextSipAccount(bag.Object, session.UsedSipAccount, false))
                                                    session.Error = errorState;
                                            }
                                        }
                                    }
                                    break;
                                }
                            }
                        }
                        // Set after the lock is released, for any matched session.
                        ServiceCore.TransportEvent.Set();
                    }
                }
            }
            catch (Exception ex)
            {
                if (VspCommonHelper.IsCancelException(ex))
                    throw;

                Program.Log.Write(VspLogMessageType.Warning, "Ошибка в SIP ChangeState.", ex, true);
            }
        }

        /// <summary>
        /// Several states share a result. Unregister and RegisterError both give
        /// SessionUnregistered, UnDefinedPhoneNumber and CallError both give UnknownPhone, and
        /// Timeout and CallCancel both give NoCallAnswer. Any unlisted state returns -1, which
        /// callers read as "no definite error".
        /// </summary>
        internal ErrorEnum ConvertSipStateToError(SipCallStateEnum state)
        {
            if (state == SipCallStateEnum.CallBusy)
                return ErrorEnum.PhoneLined;
            else if (state == SipCallStateEnum.CallRejected)
                return ErrorEnum.RefuseAccept;
            else if (state == SipCallStateEnum.CallOk)
                return ErrorEnum.Talking;
            else if (state == SipCallStateEnum.UnDefinedPhoneNumber)
                return ErrorEnum.UnknownPhone;
            else if (state == SipCallStateEnum.Unregister)
                return ErrorEnum.SessionUnregistered;
            else if (state == SipCallStateEnum.RegisterError)
                return ErrorEnum.SessionUnregistered;
            else if (state == SipCallStateEnum.CallError)
                return ErrorEnum.UnknownPhone;
            else if (state == SipCallStateEnum.NoUserResponse)
                return ErrorEnum.NoConnectAnswer;
            else if (state == SipCallStateEnum.Timeout)
                return ErrorEnum.NoCallAnswer;
            else if (state == SipCallStateEnum.CallCancel)
                return ErrorEnum.NoCallAnswer;
            else if (state == SipCallStateEnum.ServerUnavailable)
                return ErrorEnum.SipServerNotAvailable;
            else if (state == SipCallStateEnum.AnotherError)
                return ErrorEnum.AnotherError;
            else if (state == SipCallStateEnum.NotAcceptable)
                return ErrorEnum.NotAcceptable;
            else if (state == SipCallStateEnum.ServerError)
                return ErrorEnum.SipServerInternalError;
            else if (state == SipCallStateEnum.ToManyCalls)
                return ErrorEnum.SipToManyCalls;
            else if (state == SipCallStateEnum.TemporarilyUnavailable)
                return ErrorEnum.SipTemporarilyUnavailable;
            else if (state == SipCallStateEnum.NoMoneyLeft)
                return ErrorEnum.SipTariffFlyred;
            else if (state == SipCallStateEnum.InvalidPhoneNumber)
                return ErrorEnum.SipInvalidPhoneNumber;
            else
                return (ErrorEnum)(-1);
        }


        /// <summary>
        /// Equal non-zero ids match. When both ids are zero, the unique id of the first client
        /// equipment decides. For example, 5 and 5 match; 0 and 0 match when
        /// Equips[0].EquipId_unique and TaskEquipId_unique are both 7; 5 and 0 never match. A null
        /// or empty list gives false.
        /// </summary>
        private bool IsEqualEquips(int RequestEquipId, List<EquipDef> ClientRequestEquips, int TaskEquipId, int TaskEquipId_unique)
        {
            bool ret = false;
            if (RequestEquipId == TaskEquipId)
            {
                if (RequestEquipId != 0)
                {
                    ret = true;
                }
                else
                {
                    if (ClientRequestEquips != null && ClientRequestEquips.Count > 0 && ClientRequestEquips[0].EquipId_unique == TaskEquipId_unique)
                        ret = true;
                }
            }
            return ret;
        }

        private bool IsEqualParams(RequestDef myReq, EquipTask myTask)
        {
            // Request types must agree before any id or code is compared.
            if (myReq.RequestType != myTask.RequestType)
                return false;

            // A shared non-zero parameter id is enough on its own. The rest of the parameter is
            // not compared.
            if (myReq.ParamId == myTask.ReqParam.Id && myReq.ParamId != 0)
                return true;

            // When both Ids are zero, meaning unsaved parameters, equality depends on the request
            // type: the codes, the channel or the write code, or a match by type alone for energy,
            // voltage, current, connect and keep-alive. Unlisted types never match.
            if (myTask.ReqParam.Id == 0 && myReq.ParamId == 0)
            {
                switch (myReq.RequestType)
                {
                    case RequestTypeEnum.ReadParam:
                    case RequestTypeEnum.CheckParam:
                    case RequestTypeEnum.WriteParam:
                    case RequestTypeEnum.ApplyParam:
                    case RequestTypeEnum.ReadTimeBeginOrEnd:
                    {
                        // Both the read code and the write code must match.
                        if (myTask.ReqParam.ReadCode == myReq.ReadCode && myTask.ReqParam.WriteCode == myReq.WriteCode)
                            return true;
                        else return false;
                    }
                    case RequestTypeEnum.ReadSeparetedEnergo:
                    case RequestTypeEnum.ReadTotalEnergo:
                    case RequestTypeEnum.ReadVoltage:
                    case RequestTypeEnum.ReadCurrent:
                    case RequestTypeEnum.Connect:
                    case RequestTypeEnum.KeepAlive:
                        return true;

                    case RequestTypeEnum.ReadArchiveHour:
                    case RequestTypeEnum.ReadArchiveDay:
                    {
                        // Archive requests match by channel number only.
                        if (myTask.ReqParam.ChannelNumber == myReq.ChannelNumber)
                            return true;
                        else return false;
                    }
                    case RequestTypeEnum.CorrectTime1:
                    case RequestTypeEnum.CorrectTime2:
                        // Time corrections match by write code only.
                        return myTask.ReqParam.WriteCode == myReq.WriteCode;
                    default:
                        return false;
                }
            }
            // Reached when exactly one id is zero, or when both are non-zero and differ.
            return false;
        }

        /// <summary>
        /// Decides whether a request addresses a given equipment of this session.
        /// </summary>
        private bool IsEqualEquips(TsSession session, TsSessionEquip equip, TsClientContent clientTask, RequestDef myReq)
        {
            // A non-zero request equipment id decides alone, by plain id equality.
            if (myReq.EquipId != 0)
                return myReq.EquipId == equip.EquipDef.Id;

            if (myReq.EquipId == equip.EquipDef.Id)
            {
                if (myReq.EquipId != 0)
                    return true;

                // Here myReq.EquipId is zero, so this branch runs only for equipment whose
                // definition id is also zero. It matches by the unique id of the first requested
                // equipment.
                if (clientTask.ContentRequest.Equips.Count > 0 && clientTask.ContentRequest.Equips[0].EquipId_unique == equip.EquipDef.EquipId_unique)
                    return true;
            }

            // The client's first equipment with Id 0 is used when no equipment is found through
            // ServiceCore. Without one the result is false.
            var requestEquip = myReq.EquipId != 0 ? Program.ServiceCore.GetEquip(myReq.EquipId) : null;
            if (requestEquip == null)
                requestEquip = clientTask.ContentRequest.Equips.FirstOrDefault(e => e.Id == 0);

            if (requestEquip == null)
                return false;

            // The connection is resolved the same way, through ServiceCore by id or else from the
            // client's first connection with Id 0.
            var requestGroupConnection = requestEquip.GroupConnectionId != 0 ? Program.ServiceCore.GetGroupConnection(requestEquip.GroupConnectionId) : null;
            if (requestGroupConnection == null)
                requestGroupConnection = clientTask.ContentRequest.GroupConnections.FirstOrDefault(e => e.Id == 0);

            if (requestGroupConnection == null)
                return false;
            // The requested connection must match the session's own group connection before the
            // session's equipment is searched.
            if (!IsEqualConnections(session.GroupConnection, requestGroupConnection))
                return false;

            TsSessionEquip foundEquip;
            if (session.GroupConnection.Type == ConnectionTypeEnum.Tcp)//Вдруг просят оборудование через сервер?
                foundEquip = session.FindEquipByNetworkAddress(requestEquip);
            else
                foundEquip = session.FindEquipByBusAddress(requestEquip);

            // Finding equipment at the requested network or bus address counts as a match, even
            // though its id differs.
            if (foundEquip != null)
                return true;

            return false;
        }
    }

}
