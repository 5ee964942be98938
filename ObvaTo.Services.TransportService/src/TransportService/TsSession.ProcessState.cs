using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;
using GsmComm.PduConverter.SmartMessaging;
using GsmComm.PduConverter;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using ObvaTo.Drivers;

namespace ObvaTo.Services.TransportService
{
    #region Перечисления

    enum IdentificationRegimeEnum
    {
        NONE = 0,
        ASSV = 1,
        TELEOFIS = 2,
        DCON = 3
    }

    #endregion

    internal partial class TsSession : IDisposable
    {
        #region Обработчик состояния

        /// <summary>
        /// One polling step of the session state machine: checks the elapsed time since
        /// LastTransaction against the limit for the current State and either waits, sends the next
        /// request, or starts or continues a break. It returns early whenever a wait is not over,
        /// so it is meant to be called repeatedly.
        /// </summary>
        internal void ProcessState(TransportServiceTaskBag bag)
        {
            //проверка времени жизни сессии
            DateTime now = DateTime.Now;
            // Every timeout below is measured from the last recorded transaction, so any path that
            // calls UpdateLastTransaction or changes LastTransaction restarts all of these timers.
            var lastTTimeSpan = now - LastTransaction;

            switch (State)
            {
                case TsSessionStateEnum.Created:
                    {
                        // An outgoing session stays idle in Created until tasks are attached to
                        // it; an incoming one is processed at once because the remote side has
                        // already connected.
                        if (this.Type == TransportCommunicationSessionTypeEnum.Incoming || this.HasSessionTasks)
                        {
                            this.LetsProcessConnection(bag);
                        }
                        break;
                    }

                case TsSessionStateEnum.BreakConnection:
                    {
                        // DCON4PC connections wait more than 5 seconds of silence before the break
                        // continues, other types at least 2 seconds, so that trailing traffic can
                        // settle before teardown.
                        if (this.GroupConnection.Type == ConnectionTypeEnum.DCON4PC)
                        {
                            if (lastTTimeSpan.TotalSeconds <= 5) return;
                        }
                        else
                        {
                            if (lastTTimeSpan.TotalSeconds < 2) return;
                        }
                        
                        this.LetsBreakConnectionContinue(
                            error: this.ResetError
                        );
                        break;
                    }

                case TsSessionStateEnum.SendInitRequest://нада послать запрос идентификации
                    {
                        // The identification request is held back until the gateway has been
                        // silent for DelayBeforeInitRequest seconds.
                        if (lastTTimeSpan.TotalSeconds <= Properties.DelayBeforeInitRequest) return;
                        
                        var request = this.MakeInitRequest(true);
                        IEnumerable<byte> requestBytes = request;

                        Program.Log.Write(VspLogMessageType.Debug, $"Session {this.Id}. Отсылка запроса идентификации АССВ ...");
                        Program.Log.Write(VspLogMessageType.Debug, $"Session {this.Id}. Посылаем запрос: {HexString.FromBytes(ref requestBytes)}");

                        // The input buffer is cleared before sending so that the response parser
                        // only sees bytes that arrive after this request.
                        this.InputStream.SetLength(0);

                        // The state moves to WaitInitResponse before the send, so a reply that
                        // arrives during the send is already matched to the right state.
                        this.State = TsSessionStateEnum.WaitInitResponse;

                        if (this.GroupConnection.Type == ConnectionTypeEnum.Modem)
                        {
                            if (!this.ModemSend(request, false))
                            {
                                this.Error = ErrorEnum.ErrorSendRequest;
                                // On a modem send failure only Error is set; the state stays
                                // WaitInitResponse and the ASSV regime is not recorded.
                                return;
                            }
                        }
                        else
                        {
                            TcpSend_Socket(request);
                        }

                        // Recording ASSV makes a later WaitInitResponse timeout break the
                        // connection instead of falling back to the TELEOFIS request.
                        this.currentIdentficationState = IdentificationRegimeEnum.ASSV;
                        break;
                    }

                case TsSessionStateEnum.WaitInitResponse://нада обработать таймаут ожидания ответа на  запрос идентификации
                    {
                        // The init wait is measured from the last transaction; with no answer
                        // within MaxGprsWaitInitAnswer seconds, the fallback or break below runs.
                        if (lastTTimeSpan.TotalSeconds <= Properties.MaxGprsWaitInitAnswer) return;

                        //отваливаемся ?
                        if (this.GroupConnection.Type == ConnectionTypeEnum.Modem || this.currentIdentficationState != IdentificationRegimeEnum.NONE)
                        {
                            this.LetsBreakConnectionStart(ErrorEnum.ErrorBreakByTimeout);
                            break;
                        }

#if TELEOFIS_CRC
                        var request = TeleofisAuthProtocol.authRequest();
                        IEnumerable<byte> requestBytes = request;
                        
                        this.InputStream.SetLength(0);

                        // The state is kept as WaitInitResponse, but currentIdentficationState
                        // becomes TELEOFIS below, so the next timeout takes the break branch
                        // above.
                        this.State = TsSessionStateEnum.WaitInitResponse;
                        TcpSend_Socket(request);

                        Program.Log.Write(VspLogMessageType.Debug, $"Session {this.Id}. Отсылка запроса идентификации ТЕЛЕОФИС ...");
                        Program.Log.Write(VspLogMessageType.Debug, $"Session {this.Id}. Посылаем запрос: {HexString.FromBytes(ref requestBytes)}");

                        // AuthState tracks the TELEOFIS handshake separately from the session
                        // state.
                        this.AuthState = AuthStateEnum.WAIT;

                        this.currentIdentficationState = IdentificationRegimeEnum.TELEOFIS;
                        break;
#else
                        // The TELEOFIS identification is not in the build (ObvaTo.Drivers.csproj): exchange not supported.
                        this.LetsBreakConnectionStart(ErrorEnum.Err42);
                        break;
#endif
                    }

                case TsSessionStateEnum.SendLogRequest:// нада отослать запрос на журнал запросов шлюза
                    {
                        Program.Log.Write(VspLogMessageType.Debug, $"Session {this.Id}. Отсылка запроса журнала событий...");
                        // The buffer is cleared before the log request, as with the init request,
                        // so stale bytes are not read as log rows.
                        this.InputStream.SetLength(0);

                        this.State = TsSessionStateEnum.WaitLogResponse;
                        if (this.GroupConnection.Type == ConnectionTypeEnum.Modem)
                        {
                            if (!this.ModemSend(AssvSwLogRequest, false))
                            {
                                this.Error = ErrorEnum.ErrorSendRequest;
                                return;
                            }
                        }
                        else
                        {
                            TcpSend_Socket(AssvSwLogRequest);
                        }
                        break;
                    }

                case TsSessionStateEnum.WaitLogResponse://нада обработать таймаут ожидания ответа на запрос шлюза
                    {
                        // If the log rows do not arrive within MaxGprsWaitSwLogRows seconds, the
                        // session is broken with a GPRS answer timeout.
                        if (lastTTimeSpan.TotalSeconds <= Properties.MaxGprsWaitSwLogRows) return;

                        Program.Log.Write(VspLogMessageType.Debug, $"Session {this.Id}. Недождались журнала событий...");
                        this.LetsBreakConnectionStart(ErrorEnum.ErrorGprsAnswerTimeout);
                        break;
                    }

                case TsSessionStateEnum.ModemBreakConnection://нада обработать разрыв соединения
                    {
                        // This timeout is in milliseconds. The Wait phase uses the configured
                        // AfterCloseSerialDelay; every other break phase uses a fixed 5000 ms.
                        int timeout;
                        if (this.ModemBreakState == ModemBreakStateEnum.Wait)
                        {
                            timeout = VspGlobal.ServerConfiguration.Settings.Transport.Modem.AfterCloseSerialDelay.Value;
                        }
                        else
                        {
                            timeout = 5000;
                        }

                        // An "ok" reply, compared case-insensitively, only counts while the modem
                        // is leaving data mode or disconnecting; it lets the break go ahead
                        // without waiting out the timeout.
                        var okRecieved = this.ModemBreakState == ModemBreakStateEnum.LeaveDataMode || this.ModemBreakState == ModemBreakStateEnum.Disconnect 
                            ? this.ModemResponses.Any(c => c.ToLowerInvariant() == "ok")
                            : false;

                        // The break continues once the timeout has passed or the OK has arrived,
                        // whichever comes first. For example, in LeaveDataMode with an "ok" after
                        // 800 ms, it continues at 800 ms rather than 5000.
                        if (timeout > lastTTimeSpan.TotalMilliseconds && !okRecieved) break;//выходим если не прошел таймаут и первый байт не полуен

                        this.LetsBreakConnectionContinue(
                            error: this.ResetError
                        );
                        break;
                    }

                case TsSessionStateEnum.ModemRequest://посылаем запросы на модем
                case TsSessionStateEnum.ModemResponse:
                    {
                        //если к нам никто больше не присоединился - обрабатывем завершение
                        if (!this.HasSessionTasks)
                        {
                            this.LetsBreakConnectionStart(ErrorEnum.Ok);
                            break;//нам больше нельзя ничего отсылать
                        }

                        //Для SIP это один из таймаутов
                        if (ConnectionTypeHelper.IsModemCallingType(this.GroupConnection.Type))
                        {
                            // For calling-type modems, the setup and SMS stages each get a fixed
                            // 10-second limit. After that the next modem on another serial port is
                            // tried, and only if none is left does the session break with
                            // ModemTimeout.
                            if (this.ModemState == ModemStateEnum.AT || this.ModemState == ModemStateEnum.SystemInitString || this.ModemState == ModemStateEnum.UserInitString ||
                               this.ModemState == ModemStateEnum.SendSmsRegime || this.ModemState == ModemStateEnum.SendSmsPhone)
                            {
                                //если сессия висит зависла долго - переходим к CallNextSerialPort
                                if (lastTTimeSpan.TotalMilliseconds >= (1000 * 10))
                                {
                                    // The check for an empty port name comes first, because with
                                    // no port in use there is no next modem to try.
                                    if (!StringHelper.IsNullOrWhiteSpace(this.UsedSerialPortName) && this.TryStartCallNextModem(bag, this.UsedSerialPortName, ErrorEnum.ModemTimeout, true))
                                        break;

                                    this.LetsBreakConnectionStart(ErrorEnum.ModemTimeout);
                                    break;
                                }
                            }
                            else if (this.ModemState == ModemStateEnum.Error)//ошибка модема - переходим к CallNextSerialPort
                            {
                                if (!StringHelper.IsNullOrWhiteSpace(this.UsedSerialPortName) && this.TryStartCallNextModem(bag, this.UsedSerialPortName, ErrorEnum.CommunicationAttemptExceeded, true))
                                    break;

                                this.LetsBreakConnectionStart(ErrorEnum.CommunicationAttemptExceeded);
                                break;
                            }
                            else if (this.ModemState == ModemStateEnum.NoCarrier)//недозвонились - закрываем файл и переводим сессию в ModemNoCarrier дэлай
                            {
                                this.CloseSerial();
                                this.State = TsSessionStateEnum.ModemNoCarrier;
                                break;
                            }
                            //если разговариваем слишком долго - перепосылаем запрос на звонок
                            else if (this.ModemState == ModemStateEnum.Call && Properties.MaxModemDialTime <= lastTTimeSpan.TotalSeconds)
                            {
                                this.CloseSerial();
                                this.State = TsSessionStateEnum.ModemNoCarrier;
                                break;
                            }
                        }
                        else if (ConnectionTypeHelper.IsSipType(this.GroupConnection.Type))
                        {
                            // SIP calls are not checked at all until ModemDialTime has passed.
                            // After that, Wait and Calling states get the longer MaxModemDialTime,
                            // and any other call state gets ModemDialTime.
                            if (lastTTimeSpan.TotalSeconds > Properties.ModemDialTime)
                            {
                                var sipCallState = bag.GetCallState(this);

                                int timeout = (sipCallState == SipCallStateEnum.Wait || sipCallState == SipCallStateEnum.Calling)
                                    ? Properties.MaxModemDialTime
                                    : Properties.ModemDialTime;

                                if (lastTTimeSpan.TotalSeconds > timeout)
                                {
                                    // The fallbacks are tried in order: the next phone number on
                                    // the same account, then the next SIP account, then a break.
                                    // The current call is stopped only when a new number was
                                    // taken.
                                    if (this.TryStartCallNextPhoneNumber())
                                    {
                                        this.StopSipCalling();
                                        break;
                                    }

                                    if (this.UsedSipAccount != null && this.TryStartCallNextSipAccount(bag, this.UsedSipAccount, true))
                                        break;

                                    // Timing out while Calling means the device did not answer, so
                                    // it gets a telemetry-device error. In any other call state
                                    // the connection was never set up.
                                    var error = sipCallState == SipCallStateEnum.Calling
                                        ? ErrorEnum.CommunicationFailuresWithTelemetryDevice
                                        : ErrorEnum.NotEstablishedConnectionForSending;

                                    this.LetsBreakConnectionStart(error);
                                }
                            }
                        }
                        else
                        {
                            if (this.ModemState == ModemStateEnum.AT || this.ModemState == ModemStateEnum.SystemInitString || this.ModemState == ModemStateEnum.UserInitString ||
                               this.ModemState == ModemStateEnum.SendSmsRegime || this.ModemState == ModemStateEnum.SendSmsPhone)
                            {
                                //если сессия висит зависла долго - переходим к CallNextSerialPort
                                if (lastTTimeSpan.TotalMilliseconds >= (1000 * 10))
                                {
                                    if (!StringHelper.IsNullOrWhiteSpace(this.UsedSerialPortName) && this.TryStartCallNextModem(bag, this.UsedSerialPortName, ErrorEnum.ModemTimeout, true))
                                        break;

                                    this.LetsBreakConnectionStart(ErrorEnum.ModemTimeout);
                                    break;
                                }
                            }
                            else if (this.ModemState == ModemStateEnum.Error)//ошибка модема - переходим к CallNextSerialPort
                            {
                                if (!StringHelper.IsNullOrWhiteSpace(this.UsedSerialPortName) && this.TryStartCallNextModem(bag, this.UsedSerialPortName, ErrorEnum.CommunicationAttemptExceeded, true))
                                    break;

                                this.LetsBreakConnectionStart(ErrorEnum.CommunicationAttemptExceeded);
                                break;
                            }
                            else if (this.ModemState == ModemStateEnum.NoCarrier)//недозвонились - сначала ищем следующий SIM, если не нашли - сдаемся
                            {
                                if (!StringHelper.IsNullOrWhiteSpace(this.UsedSerialPortName) && this.TryStartCallNextModem(bag, this.UsedSerialPortName, ErrorEnum.ModemCommunicationStoped, false))
                                    break;

                                this.LetsBreakConnectionStart(ErrorEnum.ModemCommunicationStoped);
                                break;
                            }
                            //если разговариваем слишком долго - сразу переходим к CallNextSerialPort
                            else if ((this.ModemState == ModemStateEnum.Call && Properties.MaxModemDialTime <= lastTTimeSpan.TotalSeconds))
                            {
                                // Only the plain Modem type retries the next phone number after a
                                // dial that ran too long; other types break at once with
                                // ModemTimeoutCall.
                                if (this.GroupConnection.Type == ConnectionTypeEnum.Modem && this.TryStartCallNextPhoneNumber())
                                    break;

                                this.LetsBreakConnectionStart(ErrorEnum.ModemTimeoutCall);
                                break;
                            }
                        }

                        // The checks above may have changed the state, and in ModemResponse the
                        // session is waiting for a reply. In both cases nothing is sent on this
                        // pass.
                        if (this.State != TsSessionStateEnum.ModemRequest) break;

                        switch (this.ModemState)
                        {
                            #region AT
                            case ModemStateEnum.AT:
                                {
                                    Program.Log.Write(VspLogMessageType.Debug, $"Session {this.Id}. Посылаем запрос: {ModemAT}");

                                    // On any send failure in this switch, the serial port is
                                    // closed and Error is set, but State is left as ModemRequest.
                                    if (!this.ModemSend(ModemAT, true))
                                    {
                                        this.CloseSerial();
                                        this.Error = ErrorEnum.ErrorSendRequest;
                                        break;
                                    }

                                    Program.Log.Write(VspLogMessageType.Debug, $"Session {this.Id}. Запрос успешно отослан: {ModemAT}");
                                    this.State = TsSessionStateEnum.ModemResponse;
                                    break;
                                }
                            #endregion

                            #region Инициализационная строка АТ
                            case ModemStateEnum.SystemInitString:
                                {
                                    Program.Log.Write(VspLogMessageType.Debug, $"Session {this.Id}. Посылаем запрос: {ModemSystemInit}");

                                    if (!this.ModemSend(ModemSystemInit, true))
                                    {
                                        this.CloseSerial();
                                        this.Error = ErrorEnum.ErrorSendRequest;
                                        break;
                                    }

                                    Program.Log.Write(VspLogMessageType.Debug, $"Session {this.Id}. Запрос успешно отослан: {ModemSystemInit}");
                                    this.State = TsSessionStateEnum.ModemResponse;
                                    break;
                                }
                            #endregion


                            #region UserInitString
                            case ModemStateEnum.UserInitString:
                                {
                                    Program.Log.Write(VspLogMessageType.Debug, $"Session {this.Id}. Посылаем запрос: {this.ModemInitString}");

                                    if (!this.ModemSend(this.ModemInitString, true))
                                    {
                                        this.CloseSerial();
                                        this.Error = ErrorEnum.ErrorSendRequest;
                                        break;
                                    }

                                    Program.Log.Write(VspLogMessageType.Debug, $"Session {this.Id}. Запрос успешно отослан: {this.ModemInitString}");
                                    this.State = TsSessionStateEnum.ModemResponse;
                                    break;
                                }
                            #endregion

                            #region Call
                            case ModemStateEnum.Call:
                                {
                                    // The dial command is the configured call prefix followed
                                    // directly by the current phone number.
                                    var str = ModemCall + this.ActivePhoneNumber;

                                    Program.Log.Write(VspLogMessageType.Debug, $"Session {this.Id}. Посылаем запрос: {str}");

                                    if (!this.ModemSend(str, true))
                                    {
                                        this.CloseSerial();
                                        this.Error = ErrorEnum.ErrorSendCallRequest;
                                        break;
                                    }

                                    Program.Log.Write(VspLogMessageType.Debug, $"Session {this.Id}. Запрос успешно отослан: {str}");
                                    this.State = TsSessionStateEnum.ModemResponse;
                                    break;
                                }
                            #endregion

                            #region SendSmsRegime
                            case ModemStateEnum.SendSmsRegime:
                                {
                                    Program.Log.Write(VspLogMessageType.Debug, $"Session {this.Id}. Посылаем запрос: {SendSmsRegime}");

                                    if (!this.ModemSend(SendSmsRegime, true))
                                    {
                                        this.CloseSerial();
                                        this.Error = ErrorEnum.ErrorSendRequest;
                                        break;
                                    }

                                    Program.Log.Write(VspLogMessageType.Debug, $"Session {this.Id}. Запрос успешно отослан: {SendSmsRegime}");
                                    this.State = TsSessionStateEnum.ModemResponse;
                                    break;
                                }
                            #endregion

                            #region SendSmsPhone
                            case ModemStateEnum.SendSmsPhone:
                                {
                                    var callText = Program.ServiceCore.GetCallTextByGroupConnection(this.GroupConnection.Id);
                                    // An empty or whitespace call text is replaced by a single
                                    // space, so a PDU can still be built.
                                    callText = StringHelper.IsNullOrWhiteSpace(callText) ? " " : callText;

                                    // Only the first part of a concatenated message is used in
                                    // both the length command and the text step, so any text
                                    // longer than one part is not sent.
                                    var smsPdu = SmartMessageFactory.CreateConcatTextMessage(callText, true, this.ActivePhoneNumber);

                                    // The send command carries the length of the first PDU. That
                                    // length comes from the same text and number as in
                                    // SendSmsText, so the two steps stay consistent as long as the
                                    // call text does not change between them.
                                    var msg = $"{SendSms}{((SmsPdu)smsPdu[0]).ActualLength}\r\n";

                                    Program.Log.Write(VspLogMessageType.Debug, $"Session {this.Id}. Посылаем запрос: {msg}");

                                    if (!this.ModemSend(msg, true))
                                    {
                                        this.CloseSerial();
                                        this.Error = ErrorEnum.ErrorSendRequest;
                                        break;
                                    }

                                    Program.Log.Write(VspLogMessageType.Debug, $"Session {this.Id}. Запрос успешно отослан: {msg}");
                                    this.State = TsSessionStateEnum.ModemResponse;
                                    break;
                                }
                            #endregion

                            #region SendSmsText
                            case ModemStateEnum.SendSmsText:
                                {
                                    var callText = Program.ServiceCore.GetCallTextByGroupConnection(this.GroupConnection.Id);
                                    callText = StringHelper.IsNullOrWhiteSpace(callText) ? " " : callText;

                                    var smsPdu = SmartMessageFactory.CreateConcatTextMessage(callText, true, this.ActivePhoneNumber);

                                    // The PDU text is ended with Ctrl-Z (0x1A), the character that
                                    // tells the modem to send the message.
                                    var msg = $"{smsPdu[0].ToString()}\u001A";//^Z

                                    Program.Log.Write(VspLogMessageType.Debug, $"Session {this.Id}. Посылаем запрос: {msg}");

                                    if (!this.ModemSend(msg, true))
                                    {
                                        this.CloseSerial();
                                        this.Error = ErrorEnum.ErrorSendRequest;
                                        break;
                                    }

                                    Program.Log.Write(VspLogMessageType.Debug, $"Session {this.Id}. Запрос успешно отослан: {msg}");
                                    this.State = TsSessionStateEnum.ModemResponse;
                                    break;
                                }
                            #endregion

                            // Any modem state without a send step here is treated as an error.
                            default:
                                {
                                    this.Error = ErrorEnum.ErrorModemState;
                                    break;
                                }
                        }
                        break;
                    }

                case TsSessionStateEnum.ModemNoCarrier://нада обработать таймаут установления связи
                    {
                        // After MaxGprsWaitInputConnection seconds without an incoming connection,
                        // the listed types try the next phone number. All other types, and all
                        // types once the numbers run out, break with a telemetry-device failure.
                        if (lastTTimeSpan.TotalSeconds <= Properties.MaxGprsWaitInputConnection) return;

                        if (this.GroupConnection.Type == ConnectionTypeEnum.Modem || this.GroupConnection.Type == ConnectionTypeEnum.SmsModem ||
                            this.GroupConnection.Type == ConnectionTypeEnum.IP || this.GroupConnection.Type == ConnectionTypeEnum.CSD_12 || this.GroupConnection.Type == ConnectionTypeEnum.CSD_24 ||
                            this.GroupConnection.Type == ConnectionTypeEnum.GPRS || this.GroupConnection.Type == ConnectionTypeEnum.UTP_2 || this.GroupConnection.Type == ConnectionTypeEnum.UTP_311 ||
                            this.GroupConnection.Type == ConnectionTypeEnum.ASDU || this.GroupConnection.Type == ConnectionTypeEnum.UGO || this.GroupConnection.Type == ConnectionTypeEnum.MEK ||
                            this.GroupConnection.Type == ConnectionTypeEnum.IEK || this.GroupConnection.Type == ConnectionTypeEnum.CSD_28_8 || this.GroupConnection.Type == ConnectionTypeEnum.CSD_14_4 ||
                            this.GroupConnection.Type == ConnectionTypeEnum.ASDU_TEL || this.GroupConnection.Type == ConnectionTypeEnum.CSD_4_8 || this.GroupConnection.Type == ConnectionTypeEnum.CSD_9_6 ||
                            this.GroupConnection.Type == ConnectionTypeEnum.CSD_19_2 || this.GroupConnection.Type == ConnectionTypeEnum.CSD_38_4)
                        {
                            //переходим к следующему телефону
                            if (this.TryStartCallNextPhoneNumber())
                            {
                                break;
                            }
                        }

                        this.LetsBreakConnectionStart(ErrorEnum.CommunicationFailuresWithTelemetryDevice);
                        break;
                    }

                case TsSessionStateEnum.Process://общаемся потд державший сессию
                    {
                        if (!this.HasSessionTasks)
                        {
                            this.LetsBreakConnectionStart(ErrorEnum.Ok);
                            break;
                        }

                        this.LetsProcessConnection(bag);
                        break;
                    }

                case TsSessionStateEnum.WaitRequest://ждем новых заданий чтобы продолжить общение
                    {
                        //проверка на закрытие соединения
                        if (lastTTimeSpan.TotalSeconds > Properties.MaxSessionSilence && !this.GroupConnection.IsAlwaysOnlineConnectionType)
                        {
                            this.LetsBreakConnectionStart(ErrorEnum.SessionTimeout);
                            Program.Log.Write(VspLogMessageType.Debug, $"Session {this.Id}. Время жизни сессии истекло.");
                            break;
                        }

                        int delayBeforeRequest;
                        // Delay before a request, in ms: 0 for SMS, IP and SIP links, and
                        // RtsWaitMillisecond for serial-like links. A driver may only make it
                        // longer, never shorter.
                        switch (this.GroupConnection.Type)
                        {
                            case ConnectionTypeEnum.SmsModem:
                            case ConnectionTypeEnum.IPModem:
                            case ConnectionTypeEnum.IP:
                            case ConnectionTypeEnum.SIP:
                                delayBeforeRequest = 0;
                                break;
                            default:
                                delayBeforeRequest = Properties.RtsWaitMillisecond;
                                break;
                        }

                        // PrepareRequest may change State or CurrentEquipRequest, so both are
                        // checked again before sending.
                        this.PrepareRequest();

                        if (this.State == TsSessionStateEnum.WaitRequest && this.CurrentEquipRequest != null)
                        {
                            if (this.CurrentEquipRequest.Equip?.Driver != null)
                            {
                                var driverDelay = this.CurrentEquipRequest.Equip.Driver.GetDelayBeforeRequest(GroupConnection, CurrentEquipRequest);
                                delayBeforeRequest = Math.Max(delayBeforeRequest, driverDelay);
                            }

                            if (lastTTimeSpan.TotalMilliseconds >= delayBeforeRequest)
                            {
                                this.ProcessRequest();
                            }
                        }

                        // Always-online connections skip the proxy and keep-alive handling below;
                        // only silence-driven teardown applies to the others.
                        if (this.GroupConnection.IsAlwaysOnlineConnectionType)
                            break;

                        //ждем новых запросов
                        if (this.State == TsSessionStateEnum.WaitRequest && !this.HasEquipTasks)
                        {
                            if (ProxyHelper.ProxingConnectionTypes.Contains(this.GroupConnection.Type))//если поддерживается проксирование
                            {
                                var rep = Program.ServiceCore.GetRedirectEndpointByGroupConnection(this.GroupConnection);

                                //если стоит триггер по проксированию и время тишины больше таймаута
                                if (rep != null && lastTTimeSpan.TotalSeconds > Properties.TimeOutSilenceProxying)
                                {
                                    this.StartProxying(rep);//начинаем проксирование
                                    Program.Log.Write(VspLogMessageType.Debug, $"Session {this.Id}. АССВ id={this.GroupConnection.AdapterId}. " +
                                        $"Proxy: Перенаправляем запросы на сервер СП:{RedirectEndpoint.Host}:{RedirectEndpoint.Port}");
                                    break;
                                }
                            }

                            var keepAliveProps = Program.ServiceCore.SystemNodeKeepAliveProperties;

                            var keepAliveTime = keepAliveProps.GetKeepAliveTime(this.GroupConnection.Type, this.AssvSysInfo?.InfoFlags.HasFlag(AssvInfoFlagsEnum.LowBaud) == true);
                            // The keep-alive window is never shorter than 3000 ms.
                            keepAliveTime = keepAliveTime >= 3000 ? keepAliveTime : 3000;

                            // LastKeepAlive marks the start of the current idle period. It is set
                            // once when the idle period begins and is set to null once there
                            // is work again, so the next idle period starts fresh.
                            if (this.LastKeepAlive == null) this.LastKeepAlive = this.LastTransaction;

                            var ticks = now - this.LastKeepAlive.Value;

                            // After a whole keep-alive window of idleness the channel is closed
                            // normally with Success. Keep-alive pings refresh only
                            // LastTransaction, so they do not extend this window.
                            if (ticks.TotalMilliseconds >= keepAliveTime)
                            {
                                Program.Log.Write(VspLogMessageType.Debug, $"Session {this.Id}. Превышено время жизни канала.");
                                this.LetsBreakConnectionStart(ErrorEnum.Ok);
                                break;
                            }

                            if (this.GroupConnection.Type == ConnectionTypeEnum.Modem || this.GroupConnection.Type == ConnectionTypeEnum.SmsModem || this.GroupConnection.Type == ConnectionTypeEnum.IPModem ||
                                this.GroupConnection.Type == ConnectionTypeEnum.IP || this.GroupConnection.Type == ConnectionTypeEnum.SIP)
                            {
                                // A ping is sent only when the window is over 30 s, and only while
                                // the silence is between 25 and 50 s. Because the ping resets
                                // LastTransaction, there is about one ping every 25 s.
                                if (keepAliveTime > 30000 && 25 <= lastTTimeSpan.TotalSeconds && lastTTimeSpan.TotalSeconds < 50)
                                {
                                    var request = this.MakeInitRequest(false);
                                    IEnumerable<byte> requestBytes = request;

                                    Program.Log.Write(VspLogMessageType.Debug, $"Session {this.Id}. Посылаем запрос KeepAlive: {HexString.FromBytes(ref requestBytes)}");

                                    this.InputStream.SetLength(0);

                                    if (this.GroupConnection.Type == ConnectionTypeEnum.Modem)
                                    {
                                        if (!this.ModemSend(request, false))
                                        {
                                            this.Error = ErrorEnum.ErrorSendRequest;
                                            return;
                                        }
                                    }
                                    else
                                    {
                                        TcpSend_Socket(request);
                                    }

                                    this.UpdateLastTransaction();
                                }
                                break;
                            }

                            // Other types refresh the transaction time with no traffic, so their
                            // silence timers keep restarting while they wait idle.
                            this.UpdateLastTransaction();
                            break;
                        }

                        this.LastKeepAlive = null;

                        break;
                    }

                case TsSessionStateEnum.WaitResponse://обработка запроса
                    //завершения не требующего ответа запроса
                    {
                        if (this.CurrentEquipRequest?.NoResponse != null)
                        {
                            // A request that expects no reply is treated as finished after its
                            // NoResponse delay in milliseconds.
                            if (lastTTimeSpan.TotalMilliseconds < this.CurrentEquipRequest.NoResponse.Value) break;

                            Program.Log.Write(VspLogMessageType.Debug, $"Session {this.Id}. Завершился не требующий ответа запрос");

                            // The state goes back to WaitRequest before the driver runs, so an
                            // exception in the driver cannot leave the session stuck in
                            // WaitResponse.
                            this.State = TsSessionStateEnum.WaitRequest;

                            var isComplete = false;
                            ErrorEnum? completeError = null;

                            try
                            {
                                var driverResult = this.CurrentEquipRequest.Equip.Driver.ProcessNoResponse(this.CurrentEquipRequest);
                                if (driverResult.EquipRequest != null)
                                {
                                    // The driver may chain a follow-up request. The transaction
                                    // time is refreshed only when there is no follow-up, so the
                                    // follow-up is timed from the original send.
                                    this.CurrentEquipRequest = driverResult.EquipRequest;
                                }
                                else
                                {
                                    //Обновляем время последней активности
                                    this.UpdateLastTransaction();
                                }
                                isComplete = driverResult.IsComplete;
                            }
                            catch (Exception ex)
                            {
                                // A driver exception ends the request with ErrorPoll instead of
                                // propagating.
                                isComplete = true;
                                completeError = ErrorEnum.ErrorPoll;
                                Program.Log.Write(VspLogMessageType.Error, $"Session {this.Id}. Ошибка обработки завершения не требующего ответа запроса", ex, true);
                            }

                            if (!isComplete) break;//выходим видимо запрос не закончен

                            if (completeError != null)//Если выполнен null картинка не появляется
                                Program.Log.Write(VspLogMessageType.Debug, $"Session {this.Id}. Задача завершена удачно.");

                            if (this.CurrentEquipRequest != null)
                            {
                                if (completeError != null)//Если выполнен null картинка не появляется
                                    this.CurrentEquipRequest.Complete(completeError.Value);
                                this.CurrentEquipRequest = null;
                            }

                            // Signals the transport loop that a request has finished, so it can
                            // dispatch more work.
                            ServiceCore.TransportEvent.Set();
                        }
                        else//если обрабатываем запрос,который требует ответа
                        {
                            int? requestTimeout = null;

                            if (this.CurrentEquipRequest?.Task != null)
                            {
                                if (this.CurrentEquipRequest.Equip?.Driver != null)
                                {
                                    requestTimeout = this.CurrentEquipRequest.Equip.Driver.GetRequestTimeOut(GroupConnection, CurrentEquipRequest);
                                }

                                // A deleted read task breaks the whole session. A deleted task of
                                // any other type only drops the current request, and the session
                                // goes back to waiting.
                                if (this.CurrentEquipRequest.Task.IsDeleted)
                                {
                                    if (this.CurrentEquipRequest.Task.RequestType == RequestTypeEnum.ForRead)
                                    {
                                        this.LetsBreakConnectionStart(ErrorEnum.ErrorTaskCanceled);
                                        break;
                                    }

                                    this.State = TsSessionStateEnum.WaitRequest;
                                    this.CurrentEquipRequest = null;
                                }
                            }

                            // The connection timeout in seconds is the lower limit. For example,
                            // TimeOut 10 with a driver value of 4000 ms gives 10000 ms, and a
                            // driver value of 15000 ms is kept.
                            if (requestTimeout == null || requestTimeout.Value < (this.GroupConnection.TimeOut * 1000))
                            {
                                requestTimeout = this.GroupConnection.TimeOut * 1000;
                            }

                            var ticks = lastTTimeSpan.TotalMilliseconds;

                            //время ожидания ответа на запрос вышло
                            if (ticks > requestTimeout)
                            {
                                Program.Log.Write(VspLogMessageType.Debug, $"Session {this.Id}. Закончился тайм-аут ожидания ответа прибора");
                                bool goToNext = true;

                                // The driver decides whether a timed-out request is final. If it
                                // is not, the request stays current and can be resent from
                                // WaitRequest.
                                if (this.CurrentEquipRequest != null && this.CurrentEquipRequest.Status == EquipRequestStatusEnum.InProcess)
                                {
                                    this.CurrentEquipRequest.Status = EquipRequestStatusEnum.None;
                                    goToNext = this.CurrentEquipRequest.Equip.Driver.StopRequestOnError(this.CurrentEquipRequest, ErrorEnum.ErrorByTimeout, true);
                                }

                                this.State = TsSessionStateEnum.WaitRequest;
                                if (goToNext)//если эта ошибка окончательная
                                {
                                    //сбрасываем запрос
                                    this.CurrentEquipRequest = null;

                                    //если GSM - разрываем соединение !!!
                                    if (this.GroupConnection.Type == ConnectionTypeEnum.GSM || this.GroupConnection.Type == ConnectionTypeEnum.Modem || this.GroupConnection.Type == ConnectionTypeEnum.SIP_GSM)
                                    {
                                        Program.Log.Write(VspLogMessageType.Debug, $"Session {this.Id}. Разрыв модемного соединения по превышению количества переспросов.");
                                        this.LetsBreakConnectionStart(ErrorEnum.ErrorByTimeout);
                                        break;
                                    }
                                }
                            }

                            // The forced-break check only applies to a request that is still
                            // waiting for its reply.
                            if (this.CurrentEquipRequest?.Status != EquipRequestStatusEnum.InProcess) break;

                            //проверяем необходимость разрыва соединения
                            if (this.CurrentEquipRequest.Task?.BreakConnectionTimeout != null && this.CurrentEquipRequest.Task.BreakConnectionTimeout <= lastTTimeSpan)
                            {
                                this.CurrentEquipRequest.Complete(ErrorEnum.Ok);
                                this.CurrentEquipRequest = null;

                                Program.Log.Write(VspLogMessageType.Debug, $"Session {this.Id}. Принудительный разрыв соединения.");

                                this.LetsBreakConnectionStart(ErrorEnum.СontinuousIntervals);
                                break;
                            }
                        }
                        break;
                    }

                case TsSessionStateEnum.ProxyConnecting:
                    {
                        // If the redirect endpoint is not connected within
                        // TimeOutConnectionToRedirectEndPoint seconds, the session ends.
                        if (lastTTimeSpan.TotalSeconds <= Properties.TimeOutConnectionToRedirectEndPoint) break;

                        LetsBreakConnectionStart(ErrorEnum.SessionTimeout);
                        Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. АССВ id={GroupConnection.AdapterId}. Proxy: Тайм-аут установления соединения с дополнительным сервером СП");

                        break;
                    }

                case TsSessionStateEnum.Proxying:
                    {
                        if (lastTTimeSpan.TotalSeconds <= Properties.MaxSessionSilence) break;

                        LetsBreakConnectionStart(ErrorEnum.SessionTimeout);
                        Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. АССВ id={GroupConnection.AdapterId}. Proxy: Время жизни сессии проксирования истекло");

                        break;
                    }

                case TsSessionStateEnum.TcpConnecting://обрабатываем таймаут попытки соединения
                    {
                        // If the TCP connection is not set up within MaxTcpConnectTime seconds,
                        // the session breaks with a network error.
                        if (lastTTimeSpan.TotalSeconds > Properties.MaxTcpConnectTime)
                        {
                            this.LetsBreakConnectionStart(ErrorEnum.NetworkConnectError);
                            break;
                        }

                        break;
                    }


                case TsSessionStateEnum.Connected:
                    {
                        //проверка на закрытие соединения
                        if (lastTTimeSpan.TotalSeconds > Properties.MaxSessionSilence)
                        {
                            Program.Log.Write(VspLogMessageType.Debug, $"Session {this.Id}. Время жизни сессии истекло");
                            this.LetsBreakConnectionStart(ErrorEnum.SessionTimeout);
                        }
                        break;
                    }

                default:
                    break;
            }
        }

        #endregion
    }
}
