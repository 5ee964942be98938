using Grpc.Core;
using LumiSoft.Net;
using System;
using System.Linq;
using System.Net.Sockets;
using ProtocolType = System.Net.Sockets.ProtocolType;
using System.IO;
using ObvaTo.Drivers;
using ObvaTo.Data;
using System.Net;
using ObvaTo.Data.Transport;

namespace ObvaTo.Services.TransportService
{
    internal partial class TsSession: IDisposable
    {
        /// <summary>
        /// Открывает следующий канал связи. Закрывает текущуий открытый
        /// </summary>
        internal bool TryStartCallNextModem(TransportServiceTaskBag bag, string serialPortName, ErrorEnum errorEnum, bool doBlockPort)
        {
            // The result is recorded before choosing the next port, so the failed port is excluded
            // by CheckReadyPortToConnect and counted by the no-carrier limit below.
            CalledModemPorts[serialPortName] = errorEnum;

            if (doBlockPort)
            {
                bag.GetSerialPortUsing(serialPortName).BlockTime = VspCommonHelper.GetTickCount();
            }

            if (errorEnum == ErrorEnum.TS_ModemBusy_NoCarrier)
            {
                var set = Program.ServiceCore.SystemNodeModemProperties;

                if (!set.NextModemOnNoCarrierCsd)
                    return false;

                // With a positive limit, switching stops once more ports than the limit have ended
                // in no carrier; for a limit of 2 the third no-carrier failure ends the search.
                // Zero means no limit.
                if (set.CountNextModemOnNoCarrierCsd > 0 && (long)set.CountNextModemOnNoCarrierCsd < CalledModemPorts.Count(c => c.Value == ErrorEnum.TS_ModemBusy_NoCarrier))
                    return false;
            }

            var ex = TsSession.GetReadySerialPortToConnect(bag, this, out SerialPortFree freePort);

            if (ex == ErrorEnum.INFORM_CommOperatorConnectCall || ex == ErrorEnum.INFORM_CommOperatorReady)
            {
                // Switching happens only to a different port; if selection returns the same port
                // the session keeps its current state and false is returned.
                if (freePort != null && freePort.Name != serialPortName)
                {
                    CloseSerial();

                    State = TsSessionStateEnum.NewRedirectCommChannel;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Открывает следующиую точку подключения SIP
        /// </summary>
        internal bool TryStartCallNextSipAccount(TransportServiceTaskBag bag, SipAccountDef sipAccountDef, bool doBlockPort)
        {
            // Recording the account first keeps it out of the next selection.
            CalledSipAccounts.Add(sipAccountDef.Id);

            if (doBlockPort)
            {
                bag.GetSipAccountUsing(sipAccountDef.Id).BlockTime = VspCommonHelper.GetTickCount();
            }

            var ex = TsSession.GetReadySipPortToConnect(bag, this, out SipAccountDef freeAccount);

            if (ex == ErrorEnum.INFORM_CommOperatorConnectCall || ex == ErrorEnum.INFORM_CommOperatorReady)
            {
                if (freeAccount != null && freeAccount.Id != sipAccountDef.Id)
                {
                    StopSipCalling();

                    State = TsSessionStateEnum.NewRedirectCommChannel;
                    UsedSipAccount = null;

                    // A new SIP account starts its phone number list from the beginning, so
                    // numbers tried on the old account are forgotten.
                    CalledPhoneNumbers.Clear();
                    UpdateActivePhoneNumber(true);

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Открывает следующий телефонный номер
        /// </summary>
        internal bool TryStartCallNextPhoneNumber()
        {
            if (!ActivePhoneNumber.IsNullOrWhiteSpace())
            {
                // The current number is marked as called before asking for the next, so
                // GetNextPhoneNumber does not return it again.
                CalledPhoneNumbers.Upsert(ActivePhoneNumber);

                string number = GetNextPhoneNumber(ActiveSim, false);
                if (number != null && !number.IsNullOrWhiteSpace())
                {
                    ActivePhoneNumber = number;

                    State = TsSessionStateEnum.NewRedirectCommChannel;

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Запустить перенаправление
        /// </summary>
        /// <param name="endpoint"></param>
        private void StartProxying(RedirectEndpointDef endpoint)
        {
            RedirectEndpoint = endpoint;

            StartProxying();
        }

        /// <summary>
        /// Запустить перенаправление
        /// </summary>
        private void StartProxying()
        {
            // The state is set before the socket is created so that the close path recognises a
            // session still waiting for the redirect connection.
            State = TsSessionStateEnum.WaitingRedirectSocketOpen;

            try
            {
                RedirectSocket = new TsSessionSocketBag(this, new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp));

                SocketHelper.SetKeepAlive(RedirectSocket.Socket, true, Properties.TcpKeepAliveTime, Properties.TcpKeepAliveInterval);

                // Only IPv4 sockets are created, so a host resolving only to IPv6 addresses fails
                // to connect.
                RedirectSocket.Socket.BeginConnect(Dns.GetHostAddresses(RedirectEndpoint.Host), RedirectEndpoint.Port, TcpConnectCallback_Redirect, RedirectSocket);
            }
            catch
            {
                // Any failure to create or start the connection clears the socket and sets the
                // error instead of throwing to the caller.
                RedirectSocket = null;

                Error = ErrorEnum.CLIENT_ConnectionFailed;
            }
        }

        /// <summary>
        /// Обработать запрос адаптера
        /// </summary>
        /// <param name="stream"></param>
        private void ProcessProxyRequest(MemoryStream stream)
        {
            if (stateProxy == StateProxyRequestEnum.FreeRequest)
            {
                Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. АССВ id={GroupConnection.AdapterId}. Посылаем ответ внешнему серверу " + RedirectEndpoint.Host + ":" + RedirectEndpoint.Port.ToString() + ".");
                // GetBuffer returns the whole internal buffer, so only the first Length bytes are
                // copied.
                var response = new byte[stream.Length];
                Array.Copy(stream.GetBuffer(), 0, response, 0, stream.Length);
                TcpSend_Redirect(response);

                // The adapter input is cleared only after it has been forwarded; in other states
                // it is left in the stream.
                InputStream.SetLength(0);
            }
            else
            {
                Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. АССВ id={GroupConnection.AdapterId}. Журнал пришел.");
            }

            UpdateLastTransaction();
        }

        /// <summary>
        /// Обработать ответ внешнего сервера
        /// </summary>
        /// <param name="stream"></param>
        private void ProcessProxyResponse(MemoryStream stream)
        {
            Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. АССВ id={GroupConnection.AdapterId}. Получен пакет от внешнего сервера " + RedirectEndpoint.Host + ":" + RedirectEndpoint.Port.ToString() + ".");
            var response = new byte[stream.Length];
            Array.Copy(stream.GetBuffer(), 0, response, 0, stream.Length);
            // The server reply's function code decides the proxy step: an identification request
            // is answered with the stored identification packet, a memory read with the stored
            // journal, anything else is passed on to the adapter.
            var byteToSendInfo = SpDataProtocol.Unpack(response);

            if (byteToSendInfo.Function == SpDataProtocol.FuncInitRequest)
            {
                stateProxy = StateProxyRequestEnum.Identification;
            }
            else if (byteToSendInfo.Function == SpDataProtocol.FuncSwLogRequest)
            {
                stateProxy = StateProxyRequestEnum.ReadJournal;
            }
            else
            {
                stateProxy = StateProxyRequestEnum.FreeRequest;
            }

            if (stateProxy == StateProxyRequestEnum.Identification)
            {
                Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. АССВ id={GroupConnection.AdapterId}. Посылаем ответ запроса идентификации серверу " + RedirectEndpoint.Host + ":" + RedirectEndpoint.Port.ToString() + ".");
                RedirectInputStream.SetLength(0);
                // IncomingReguest must already hold an "Identification" entry here, or the lookup
                // throws.
                TcpSend_Redirect(IncomingReguest["Identification"]);

                // After identification the journal is sent next only if one was stored; otherwise
                // the proxy goes straight to free relaying.
                if (IncomingReguest.ContainsKey("Journal"))
                {
                    stateProxy = StateProxyRequestEnum.ReadJournal;
                }
                else
                {
                    stateProxy = StateProxyRequestEnum.FreeRequest;
                }
            }
            else if (stateProxy == StateProxyRequestEnum.ReadJournal)
            {
                Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. АССВ id={GroupConnection.AdapterId}. Посылаем журнал серверу " + RedirectEndpoint.Host + ":" + RedirectEndpoint.Port.ToString() + ".");
                RedirectInputStream.SetLength(0);
                TcpSend_Redirect(IncomingReguest["Journal"]);
                stateProxy = StateProxyRequestEnum.FreeRequest;
            }
            else if (stateProxy == StateProxyRequestEnum.FreeRequest)
            {
                Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. АССВ id={GroupConnection.AdapterId}. Посылаем запрос адаптеру.");
                RedirectInputStream.SetLength(0);
                TcpSend_Socket(response);
            }

            UpdateLastTransaction();
        }

        private void TcpSend_Redirect(byte[] byteToSend)
        {
            try
            {
                RedirectSocket.Socket.BeginSend(byteToSend, 0, byteToSend.Length, SocketFlags.None, new AsyncCallback(TcpSendCallback_Redirect), RedirectSocket);
            }
            catch (Exception ex)
            {
                Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. АССВ id={GroupConnection.AdapterId}. Не получилось отослать запрос серверу...", ex);
            }
        }

        private void TcpSendCallback_Redirect(IAsyncResult ar)
        {
            using (LockTicket.Create(Locker, LockTypeEnum.Write))
            {
                // The redirect socket may have been closed while the send was pending; then there
                // is nothing to finish.
                if (RedirectSocket == null)
                    return;

                try
                {
                    RedirectSocket.Socket.EndSend(ar);
                }
                catch (Exception ex)
                {
                    Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. АССВ id={GroupConnection.AdapterId}. Ошибка в окончании записи байтов серверу...", ex);
                }
            }
        }

        /// <summary>
        /// Вызывается при запуске сокета для перенаправления
        /// </summary>
        /// <param name="ar"></param>
        private static void TcpConnectCallback_Redirect(IAsyncResult ar)
        {
            var bag = ar.AsyncState as TsSessionSocketBag;
            if (bag == null)
                return;

            if (bag.Socket == null)
                return;

            // The session is locked before comparing sockets, so a callback for a socket that was
            // replaced or closed in the meantime does nothing.
            using (var session = bag.Session.Read())
            using (LockTicket.Create(session.Object.Locker, LockTypeEnum.Write))
            {
                if (session.Object.RedirectSocket != bag)
                    return;

                if (bag.Socket == null)
                    return;

                try
                {
                    bag.Socket.EndConnect(ar);

                    session.Object.TcpInit_Redirect();
                }
                catch (Exception ex)
                {
                    // Cancellation exceptions are rethrown; every other failure closes the
                    // redirect and marks the session as failed.
                    if (ex.IsCancelException())
                        throw;

                    Program.Log.Write(VspLogMessageType.Debug, $"Session {session.Object.Id}. АССВ id={session.Object.GroupConnection.AdapterId}. Proxy: Не удалось выполнить подключение (Callback).", ex);

                    session.Object.TcpClose_Redirect();
                    session.Object.Error = ErrorEnum.ASSB_ConnectionError;
                }
            }
        }

        /// <summary>
        /// Запускает чтение
        /// </summary>
        public void TcpInit_Redirect()
        {
            try
            {
                if (RedirectSocket.ReceiveBuffer == null)
                    RedirectSocket.ReceiveBuffer = new Byte[Properties.TcpInputBufferLength];

                // The receive buffer is allocated once and reused for every read on this socket.
                RedirectSocket.SocketWasInited = true;

                State = TsSessionStateEnum.WaitingRedirectSocketLogin;

                RedirectSocket.Socket.BeginReceive(RedirectSocket.ReceiveBuffer, 0, RedirectSocket.ReceiveBuffer.Length, SocketFlags.None, new AsyncCallback(TcpReceiveCallback_Redirect), RedirectSocket);

                Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. АССВ id={GroupConnection.AdapterId}. Proxy: Установлено логическое соединение c дополнительным сервером СП.");
            }
            catch (Exception ex)
            {
                if (ex.IsCancelException())
                    throw;

                Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. АССВ id={GroupConnection.AdapterId}. Proxy: Не удалось запустить чтение.", ex);

                TcpClose_Redirect();
                Error = ErrorEnum.CLIENT_ConnectionFailed;
            }
        }

        /// <summary>
        /// Вызывается при получении данных от сервера перенаправления
        /// </summary>
        /// <param name="ar"></param>
        private static void TcpReceiveCallback_Redirect(IAsyncResult ar)
        {
            var bag = ar.AsyncState as TsSessionSocketBag;
            if (bag == null)
                return;

            if (bag.Socket == null)
                return;


            using (var session = bag.Session.Read())
            using (LockTicket.Create(session.Object.Locker, LockTypeEnum.Write))
            {

                if (session.Object.RedirectSocket != bag)
                    return;

                if (bag.Socket == null)
                    return;

                try
                {
                    int read = bag.Socket.EndReceive(ar);
                    // A zero-byte read means the server closed the connection.
                    if (read > 0)
                    {
                        // Data is appended to RedirectInputStream and the whole stream is
                        // processed each time, so partial packets accumulate until a branch clears
                        // the stream.
                        session.Object.RedirectInputStream.Write(bag.ReceiveBuffer, 0, read);

                        session.Object.ProcessProxyResponse(session.Object.RedirectInputStream);
                    }
                    else
                    {
                        Program.Log.Write(VspLogMessageType.Debug, $"Session {session.Object.Id}. АССВ id={session.Object.GroupConnection.AdapterId}. Proxy: Закрытие подключения (Receive).");
                        session.Object.TcpClose_Redirect();
                    }
                }
                catch (Exception ex)
                {
                    if (ex.IsCancelException())
                        throw;

                    Program.Log.Write(VspLogMessageType.Debug, $"Session {session.Object.Id}. АССВ id={session.Object.GroupConnection.AdapterId}. Proxy: Закрытие подключения (Receive).", ex);

                    session.Object.TcpClose_Redirect();
                }

                // Reading is restarted only while the redirect socket is still open; closing
                // inside the handlers stops the receive loop.
                if (session.Object.RedirectSocket != null)
                    session.Object.TcpReceive_Redirect();
            }
        }

        /// <summary>
        /// Запускает асинхронное чтение
        /// </summary>
        public void TcpReceive_Redirect()
        {
            using (LockTicket.Create(Locker, LockTypeEnum.Write))
            {
                try
                {
                    if (RedirectSocket.ReceiveBuffer == null)
                        RedirectSocket.ReceiveBuffer = new Byte[Properties.TcpInputBufferLength];

                    RedirectSocket.Socket.BeginReceive(RedirectSocket.ReceiveBuffer, 0, RedirectSocket.ReceiveBuffer.Length, SocketFlags.None, new AsyncCallback(TcpReceiveCallback_Redirect), RedirectSocket);
                }
                catch (Exception ex)
                {
                    if (ex.IsCancelException())
                        throw;

                    Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. АССВ id={GroupConnection.AdapterId}. Не удалось запустить чтение.", ex);

                    TcpClose_Redirect();
                }
            }
        }

        public void TcpClose_Redirect()
        {
            if (RedirectSocket == null)
                return;

            if (RedirectSocket != null)
            {
                RedirectSocket.CloseSafely();
                RedirectSocket = null;
            }

            // While the redirect is still being set up or kept alive, losing it also closes the
            // adapter connection; in other states the adapter socket stays open.
            if (State == TsSessionStateEnum.WaitingRedirectSocketLogin || State == TsSessionStateEnum.WaitingRedirectSocketOpen || State == TsSessionStateEnum.Keepalive)
            {
                Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. АССВ id={GroupConnection.AdapterId}. Разъединение: ТСР коннект с дополнительным сервером СП закрыт");

                if (ClientSocket != null)
                {
                    TcpClose_Socket();
                }
            }
        }

        private byte[] MakeInitRequest(bool allowExtentions)
        {
            AssvFuncInitParamEnum FuncInitParam = AssvFuncInitParamEnum.None;
            byte[] FunctionData = null;

            // The extensions of the init request (the exchange-via-LAN flag, the bits that ask for each
            // parameter of AssvHelper.AssvParams, the extended-response flag) have no bit values in the
            // code, so the request goes without them.
#if ASSV_INIT_EXTENSIONS
            if (allowExtentions)
            {
                var groupProp = GroupConnection.Properties;

                if (groupProp.HasFlag(DbGroupConnectionPropertyEnum.ExchangeViaLan))
                {
                    FuncInitParam |= AssvFuncInitParamEnum.ExchangeViaLan;
                }

                // The requested parameter flags are combined into one int and sent as its bytes in
                // the machine's byte order.
                FunctionData = BitConverter.GetBytes(
                    0
                    | AssvHelper.AssvParams[AssvParamTypeEnum.Param_ASR192]
                    | AssvHelper.AssvParams[AssvParamTypeEnum.Param_ASR165]
                    | AssvHelper.AssvParams[AssvParamTypeEnum.Param_ASR010]
                    | AssvHelper.AssvParams[AssvParamTypeEnum.Param_LASR010]
                    | AssvHelper.AssvParams[AssvParamTypeEnum.Param_FIRMWAREVERSION]
                    | AssvHelper.AssvParams[AssvParamTypeEnum.Param_NETWORKADDRID]
                    | AssvHelper.AssvParams[AssvParamTypeEnum.Param_DPOINTCONFIGVERSION]
                    );

                FuncInitParam |= AssvFuncInitParamEnum.Param_ExtendedInitResponse;
            }
#endif
            
            SpDataPackageInfo data = new SpDataPackageInfo();
            data.Function = SpDataProtocol.FuncInitRequest;
            // The parameter byte stays ParamNone when extensions are off, and FunctionData stays
            // null.
            data.FunctionParams = new byte[] { (byte)FuncInitParam };
            data.Data = FunctionData;

            return SpDataProtocol.Pack(data);
        }

        private static ErrorEnum CheckSerialPort(string serialPort)
        {
            // Only an empty or blank port name is rejected; any other name is treated as ready
            // here.
            if (serialPort.IsNullOrWhiteSpace())
                return ErrorEnum.CP_ComPortNotFound;

            return ErrorEnum.INFORM_CommOperatorReady;
        }

        private static ErrorEnum CheckReadyPortToConnect(TransportServiceTaskBag bag, TsSession tsSession, string serialPort)
        {
            var ex = CheckSerialPort(serialPort);

            if (ex != ErrorEnum.INFORM_CommOperatorReady)
                return ex;

            var tcpIpPort = bag.GetSerialPortUsing(serialPort);

            if (tsSession.GroupConnection.Type.IsModemType())
            {
                // A modem port already tried by this session, or blocked within the last 30000 ms,
                // is treated as busy and skipped when choosing the next one.
                if (tsSession.CalledModemPorts.ContainsKey(serialPort) || (tcpIpPort.BlockTime != null && VspCommonHelper.GetTickCountDiff(tcpIpPort.BlockTime.Value) < 30000))
                {
                    return ErrorEnum.TS_ModemBusy;
                }

                if (tcpIpPort.LastActiveTime != null)
                {
                    // A modem port used less than 1100 ms ago is reported as still connecting
                    // rather than ready, keeping at least a one second gap between calls on the
                    // same modem.
                    if (VspCommonHelper.GetTickCountDiff(tcpIpPort.LastActiveTime.Value) < 1100)
                    {
                        //чтобы модем не обрубало, оставляем задержку в 1 с из АССВ
                        return ErrorEnum.INFORM_CommOperatorConnectCall;
                    }
                }
            }
            else
            {
                if (tcpIpPort.LastActiveTime != null)
                {
                    // Non-modem ports need only a 100 ms gap after their last activity.
                    if (VspCommonHelper.GetTickCountDiff(tcpIpPort.LastActiveTime.Value) < 100)
                    {
                        return ErrorEnum.INFORM_CommOperatorConnectCall;
                    }
                }
            }

            //Если порт открыт другим соединением или модемом, который пытается установить соединение, то ожидаем
            foreach (var session in bag.CommSessions.Where(c => c != tsSession))
            {
                if (session.UsedSerialPortName == serialPort && session.IsComPortConnected)
                {
                    return ErrorEnum.INFORM_CommOperatorConnectCall;
                }
                else if (session.State == TsSessionStateEnum.ReadyForModemBreak && session.ModemBreakState == ModemBreakStateEnum.Wait && session.UsedSerialPortName == serialPort)
                {
                    return ErrorEnum.INFORM_CommOperatorConnectCall;
                }
            }

            return ErrorEnum.INFORM_CommOperatorReady;
        }

        /// <summary>
        /// The session's SIP account, when it may place a call now (the SIP counterpart of GetReadySerialPortToConnect).
        /// </summary>
        internal static ErrorEnum GetReadySipPortToConnect(TransportServiceTaskBag bag, TsSession tsSession, out SipAccountDef freeAccount)
        {
            freeAccount = null;

            if (tsSession.SipAccount == null)
                return ErrorEnum.SipAccount_NotFound;

            var ex = CheckReadyPortToConnect(bag, tsSession, tsSession.SipAccount);

            if (ex == ErrorEnum.INFORM_CommOperatorReady)
            {
                freeAccount = tsSession.SipAccount;
            }

            return ex;
        }

        private static ErrorEnum CheckReadyPortToConnect(TransportServiceTaskBag bag, TsSession tsSession, SipAccountDef sipAccount)
        {
            var sipAccountUsing = bag.GetSipAccountUsing(sipAccount.Id);

            // As for modem ports: an account already tried by this session, or blocked within the
            // last 30000 ms, is not used.
            if (tsSession.CalledSipAccounts.Contains(sipAccount.Id) || (sipAccountUsing.BlockTime != null && VspCommonHelper.GetTickCountDiff(sipAccountUsing.BlockTime.Value) < 30000))
            {
                return ErrorEnum.Err65_NoWorkingSipCaller;
            }

            return ErrorEnum.INFORM_CommOperatorReady;
        }

        internal bool GetReadyUsbDeviceToConnect(TransportServiceTaskBag bag)
        {
            foreach (var session in bag.CommSessions.Where(c => c != this))
            {
                // A USB device used by another connected session makes this one wait; devices are
                // compared with Equals.
                if (session.GroupConnection.VspUsbDevice != null && session.IsUsbDeviceConnected && session.GroupConnection.VspUsbDevice.Equals(GroupConnection.VspUsbDevice))
                {
                    return false;
                }
            }

            return true;
        }

        internal static ErrorEnum GetReadySerialPortToConnect(TransportServiceTaskBag bag, TsSession tsSession, out SerialPortFree freePort)
        {
            freePort = null;

            if (tsSession.GroupConnection.Type.IsSerialPortType())
            {
                var ex = CheckReadyPortToConnect(bag, tsSession, tsSession.GroupConnection.ComPortName);

                if (ex == ErrorEnum.INFORM_CommOperatorReady)
                {
                    freePort = new SerialPortFree(tsSession.GroupConnection.ComPortName);
                }

                return ex;
            }
            else if (tsSession.GroupConnection.Type.IsModemType())
            {
                // The pool branch is taken for a pool, a fixed modem, or a group with neither a
                // pool, a modem nor a port name; only a group with just a port name falls through
                // to the direct port check.
                if (tsSession.ModemPool != null || tsSession.Modem != null || (tsSession.GroupConnection.ComPortName.IsNullOrWhiteSpace() && tsSession.ModemPool == null && tsSession.Modem == null))
                {
                    if (tsSession.GroupConnection.ComSpeed == null)
                        return ErrorEnum.COP_WrongSpeedForModem;

                    ModemDef[] modemList;
                    if (tsSession.ModemPool != null)
                    {
                        modemList = bag.Modems.Values.Where(c =>
                        {
                            if (c.ModemPoolId != null)
                            {
                                if (c.ModemPoolId.Value == tsSession.ModemPool.Id && !c.ComPortName.IsNullOrWhiteSpace())
                                {
                                    // A modem with an empty speed list accepts any speed;
                                    // otherwise the group speed must be in its list.
                                    return c.ComSpeeds.Count == 0 || c.ComSpeeds.Contains((ComPortSpeedEnum)tsSession.GroupConnection.ComSpeed.Value);
                                }
                            }

                            return false;
                        }).ToArray();
                    }
                    else if (tsSession.Modem != null)
                    {
                        modemList = bag.Modems.Values.Where(c => c.Id == tsSession.Modem.Id && !c.ComPortName.IsNullOrWhiteSpace() && (c.ComSpeeds.Count == 0 || c.ComSpeeds.Contains((ComPortSpeedEnum)tsSession.GroupConnection.ComSpeed.Value))).ToArray();
                    }
                    else
                    {
                        modemList = bag.Modems.Values.Where(c => !c.ComPortName.IsNullOrWhiteSpace() && (c.ComSpeeds.Count == 0 || c.ComSpeeds.Contains((ComPortSpeedEnum)tsSession.GroupConnection.ComSpeed.Value))).ToArray();
                    }

                    if (modemList.Length == 0)
                        return ErrorEnum.TS_ModemPoolIsEmpty;

                    var ex = modemList.Select(c => new Tuple<ModemDef, ErrorEnum>(c, CheckReadyPortToConnect(bag, tsSession, c.ComPortName))).ToArray();

                    Tuple<ModemDef, ErrorEnum> ok;
                    // Among ready modems the one most recently active wins (null LastActiveTime
                    // sorts last when descending), and ties go to the lowest port name so repeated
                    // calls pick the same modem.
                    if ((ok = ex.Where(c => c.Item2 == ErrorEnum.INFORM_CommOperatorReady).OrderByDescending(c => bag.GetSerialPortUsing(c.Item1.ComPortName).LastActiveTime).ThenBy(c => c.Item1.ComPortName).FirstOrDefault()) != null)
                    {
                        freePort = new SerialPortFree(ok.Item1);

                        return ErrorEnum.INFORM_CommOperatorReady;
                    }
                    else if ((ok = ex.Where(c => c.Item2 == ErrorEnum.INFORM_CommOperatorConnectCall).OrderByDescending(c => bag.GetSerialPortUsing(c.Item1.ComPortName).LastActiveTime).ThenBy(c => c.Item1.ComPortName).FirstOrDefault()) != null)
                    {
                        freePort = new SerialPortFree(ok.Item1);

                        return ErrorEnum.INFORM_CommOperatorConnectCall;
                    }
                    else
                    {
                        ErrorEnum ok1;
                        // With no usable modem at all, the error this session last recorded for
                        // its own port is reported, so a no-carrier or busy result survives
                        // instead of a generic busy.
                        if (tsSession.UsedSerialPortName != null && tsSession.CalledModemPorts.TryGetValue(tsSession.UsedSerialPortName, out ok1))
                        {
                            return ok1;
                        }
                        else
                        {
                            return ErrorEnum.TS_ModemBusy;
                        }
                    }
                }
                else
                {
                    var ex = CheckReadyPortToConnect(bag, tsSession, tsSession.GroupConnection.ComPortName);

                    if (ex == ErrorEnum.INFORM_CommOperatorReady)
                    {
                        freePort = new SerialPortFree(tsSession.GroupConnection.ComPortName);
                    }

                    return ex;
                }
            }
            else
            {
                // Groups that are neither serial nor modem type are not polled through a port.
                return ErrorEnum.SelectedConnectionMustNotPoll;
            }
        }
    }
}
