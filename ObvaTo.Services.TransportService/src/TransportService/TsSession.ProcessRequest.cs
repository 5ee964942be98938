using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.ComponentModel.Design;
using System.Data;
using System.Text;
using System.Threading;
using System.IO;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using ProtocolType = System.Net.Sockets.ProtocolType;
using System.Threading.Tasks;
using WebSocket4Net;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using ObvaTo.Drivers;
using ObvaTo.Guardant;

using LibUsbDotNet;
using LibUsbDotNet.Main;

namespace ObvaTo.Services.TransportService
{
    partial class TsSession : IDisposable
    {
        /// <summary>
        /// The three ASSV frames are fixed byte sequences sent as-is. Any edit must keep each frame
        /// byte-exact, including the trailing bytes.
        /// </summary>
        public static readonly byte[] AssvIdentRequest = new byte[] { 0x10, 1, 0, 0, 0x10, 31, 62, 0x10, 2, 0, 0x10, 3, 245, 43 },
                                      AssvSwLogRequest = new byte[] { 0x10, 1, 0, 0, 0x10, 31, 64, 0x10, 2, 0, 0x10, 3, 48, 20 },
                                      AssvResetRequest = new byte[] { 0x10, 1, 0, 0, 0x10, 31, 130, 0x10, 2, 0x10, 3, 200, 120, 0, 0 };


        private void ProcessRequest()
        {
            EquipRequest request = this.CurrentEquipRequest;
            if (request == null) return;

            var equip = (TsSessionEquip)request.Equip;
            // Clearing the input stream before sending keeps leftover bytes from an earlier answer
            // out of this request's response parsing.
            this.InputStream.SetLength(0);
            
            this.State = TsSessionStateEnum.WaitAnswer;
            request.Status = EquipRequestStatusEnum.InProcess;
			
			// RetryCount goes up on every send, including the first. After the first attempt it is
			// 1, not 0.
			request.RetryCount++;			
			// Таймаут = 120 с, для остальных — из настроек
            string value;
            // FactoryIdent always uses 120 s and ignores the equipment TimeOut setting. For other
            // types, a TimeOut of zero or less keeps the current value. A non-numeric value makes
            // Convert.ToInt32 throw before anything is sent.
            if (request.RequestType == RequestTypeEnum.FactoryIdent)
            {
                // Устанавливаем таймаут 120 с
                this.GroupConnection.TimeOut = 120;
            }
            else if (equip.AdditionalSettings.TryGetValue("TimeOut", out value))
            {
                int timeOut = Convert.ToInt32(value);
                if (timeOut > 0)
                {
                    this.GroupConnection.TimeOut = timeOut;
                }
            }
			
            // Timestamps are set only once. Retries keep the first send time, so elapsed-time
            // checks cover every attempt.
            uint timeStamp = VspCommonHelper.GetTickCount();
            if (!request.RequestTimeStamp.HasValue)
                request.RequestTimeStamp = timeStamp;
            foreach (EquipTask task in request.EquipTasks)
            {
                if (!task.RequestTimeStamp.HasValue)
                    task.RequestTimeStamp = timeStamp;
            }

            byte[] packedRequest = null;

            switch (this.GroupConnection.Type)
            {
                case ConnectionTypeEnum.SerialPort:
                case ConnectionTypeEnum.SerialPortReversed:
                case ConnectionTypeEnum.NetSocketTcp485:
                    // The driver applies its port settings before every send, because several
                    // pieces of equipment can share one port.
                    equip.Driver.SetComPortCondition(this.SerialPort);
                    //Смена скорости (по умолчанию)
                    if (equip.AdditionalSettings.TryGetValue("Speed", out value))
                    {
                        int speed = Convert.ToInt32(value);
                        // Speed is changed only when the connection already has a ComSpeed and it
                        // differs. With a null ComSpeed the setting is ignored.
                        if (this.GroupConnection.ComSpeed != null && this.GroupConnection.ComSpeed.Value != speed)
                        {
                            this.SerialPort.BaudRate = speed;
                            this.GroupConnection.ComSpeed = speed;
                        }
                    }
                    try
                    {
                        Program.Log.Write(VspLogMessageType.Debug, string.Format("Session {0}. Посылаем запрос: {1}", this.Id, HexString.FromBytes(request.RequestData)));

                        // Both buffers are discarded so stale input is not read as this answer and
                        // unsent output is not mixed into this frame.
                        this.SerialPort.DiscardInBuffer();
                        this.SerialPort.DiscardOutBuffer();

                        // The driver decides the chunk size. Between chunks it may pause or
                        // reconfigure the port and return the next count. position is the number
                        // of bytes still to send, so the offset is Length - position. The driver
                        // must return counts that bring position to exactly zero, or the loop
                        // writes past the data.
                        int count = equip.Driver.BeforeSendingBuffer(this.SerialPort, request.RequestData.Length);
                        int position = request.RequestData.Length;
                        do
                        {
                            this.SerialPort.Write(request.RequestData, request.RequestData.Length - position, count);
                            this.UpdateSerialPortActive();
                            position -= count;
                            if (position != 0)
                                count = equip.Driver.AfterSendingPartBuffer(this.SerialPort, position);
                        } while (position > 0);
                        equip.Driver.AfterSendingAllBuffer(this.SerialPort);

                        // The transport loop is woken so it starts timing and reading the answer.
                        ServiceCore.TransportEvent.Set();
                    }
                    catch (Exception ex) when (!VspCommonHelper.IsCancelException(ex))
                    {
                        Program.Log.Write(VspLogMessageType.Debug, string.Format("Session {0}. SerialPort: Не удалось выполнить отправку данных.", this.Id), ex, false);
                        // On a send failure the port is closed and Error is set. The request stays
                        // in WaitAnswer, so the error handling elsewhere is what ends it.
                        this.CloseSerial();
                        this.Error = ErrorEnum.SerialPort_FailedToSendData; //'25.Не удалось выполнить отправку данных.'
                    }
                    return;
                case ConnectionTypeEnum.Usb:
                    ErrorCode ec = ErrorCode.None;
                    try
                    {
                        Program.Log.Write(VspLogMessageType.Debug, string.Format("Session {0}. Посылаем запрос: {1}", this.Id, HexString.FromBytes(request.RequestData)));
                        int bytesWritten;
                        // The USB write has a 2000 ms timeout. The returned error code is only
                        // logged if an exception follows. A non-None code without an exception is
                        // not acted on.
                        ec = this.usbWriter.Write(request.RequestData, 2000, out bytesWritten);

                        ServiceCore.TransportEvent.Set();
                    }
                    catch (Exception ex) when (!VspCommonHelper.IsCancelException(ex))
                    {
                        Program.Log.Write(VspLogMessageType.Debug, string.Format("Session {0}. USB: Не удалось выполнить отправку данных. Err: {1}", this.Id, ec), ex, false);
                        this.CloseUsbDevice();
                        this.Error = ErrorEnum.SerialPort_FailedToSendData; //'25.Не удалось выполнить отправку данных.'
                    }
                    return;
                case ConnectionTypeEnum.NetSocketTcp:
                case ConnectionTypeEnum.ComPort_RSEthernet:
                    Program.Log.Write(VspLogMessageType.Debug, string.Format("Session {0}. Посылаем запрос: {1}", this.Id, HexString.FromBytes(request.RequestData)));
                    this.TcpSend_Socket(request.RequestData);
                    return;
                case ConnectionTypeEnum.TFTP:
                    packedRequest = TftpProtocol.Pack(request.RequestData);
                    Program.Log.Write(VspLogMessageType.Debug, string.Format("Session {0}. Посылаем запрос: {1}", this.Id, HexString.FromBytes(packedRequest)));
                    this.TcpSend_Socket(packedRequest);
                    return; 				
                case ConnectionTypeEnum.SpDataProtocol:
                    // UniqueNumber is a byte, so unchecked lets it wrap from 255 to 0. Then 255 is
                    // skipped because it is reserved, so SPD frames carry 0..254.
                    unchecked { this.UniqueNumber++; }
                    if (this.UniqueNumber == 255)  //255 уже зарезервировано
                        this.UniqueNumber++;
                    packedRequest = SPD_Protocol.Pack(this.UniqueNumber, request.RequestData);
                    Program.Log.Write(VspLogMessageType.Debug, string.Format("Session {0}. Посылаем запрос: {1}", this.Id, HexString.FromBytes(packedRequest)));
                    this.TcpSend_Socket(packedRequest);
                    return;
                case ConnectionTypeEnum.IridiumSbd:
                case ConnectionTypeEnum.Aircell:
                case ConnectionTypeEnum.ProEmail:
                    Program.Log.Write(VspLogMessageType.Debug, string.Format("Session {0}. Посылаем запрос: {1}", this.Id, HexString.FromBytes(request.RequestData)));
                    this.TcpSend_Socket(request.RequestData);
                    return;
                case ConnectionTypeEnum.GsmModem:
                case ConnectionTypeEnum.GsmModemIp:
                case ConnectionTypeEnum.EthernetModem:
                case ConnectionTypeEnum.RadioModem:
                case ConnectionTypeEnum.GsmModemGate:
                case ConnectionTypeEnum.RadioModemGate:
                case ConnectionTypeEnum.EthernetModemGate:
                case ConnectionTypeEnum.SatelliteModem:
                case ConnectionTypeEnum.SatelliteModemGate:
                case ConnectionTypeEnum.RadioModemAdapterUsr:
                case ConnectionTypeEnum.SatelliteModemL:
                case ConnectionTypeEnum.SatelliteModemLGate:
                case ConnectionTypeEnum.SatelliteModemG:
                case ConnectionTypeEnum.SatelliteModemGGate:
                case ConnectionTypeEnum.SatelliteModemS:
                case ConnectionTypeEnum.SatelliteModemSGate:
                case ConnectionTypeEnum.SatelliteModemI:
                case ConnectionTypeEnum.SatelliteModemIGate:
                case ConnectionTypeEnum.Multiplexer:
                case ConnectionTypeEnum.SatelliteModemIr:
                case ConnectionTypeEnum.SatelliteModemIrGate:
                case ConnectionTypeEnum.SatelliteModemIt:
                case ConnectionTypeEnum.SatelliteModemItGate:
                case ConnectionTypeEnum.RadioModemPrologix:
                case ConnectionTypeEnum.RadioModemUhfLpp:
                case ConnectionTypeEnum.RadioModemVhfPpp:
                case ConnectionTypeEnum.RadioModemMxLpp:
                case ConnectionTypeEnum.RadioModemFreewaveNrz:
                    Program.Log.Write(VspLogMessageType.Debug, string.Format("Session {0}. Посылаем запрос: {1}", this.Id, HexString.FromBytes(request.RequestData)));
                    this.TcpSend_Socket(request.RequestData);
                    return;
                case ConnectionTypeEnum.iRZModem:
                case ConnectionTypeEnum.iRZGSM:
                case ConnectionTypeEnum.iRZGSMGate:
                    // Without iRZ system info nothing is sent, but the state is already
                    // WaitAnswer, so the request can only end by timing out.
                    if (iRZSysInfo == null)
                    {
                        return;
                    }
                    // The iRZ receive buffer is reset before the send so the answer is assembled
                    // from scratch.
                    iRZSysInfo.data = null;
                    iRZSysInfo.position = 0;
                    Program.Log.Write(VspLogMessageType.Debug, string.Format("Session {0}. Посылаем запрос: {1}", Id, HexString.FromBytes(request.RequestData)));
                    Program.Log.Write(VspLogMessageType.Debug, string.Format("Session {0}. Отправляем в адаптер: {1}", Id, HexString.FromBytes(iRZSysInfo.encapsulation ? iRZ_ATMProtocol.encode(request.RequestData) : request.RequestData)));
                    TcpSend_Socket(iRZSysInfo.encapsulation ? iRZ_ATMProtocol.encode(request.RequestData) : request.RequestData);
                    return;
                case ConnectionTypeEnum.DIRSD_GSM:
                    Program.Log.Write(VspLogMessageType.Debug, string.Format("Session {0}. Посылаем запрос: {1}", Id, HexString.FromBytes(request.RequestData)));
                    TcpSend_Socket(request.RequestData);
                    return;
                case ConnectionTypeEnum.LoRaWAN:
                    // While not authorized, the first call sends only the login and moves to
                    // WaitingAuth. In WaitingAuth nothing is sent. Either way the actual data
                    // request goes out only on a later call after authorization.
                    if (AuthState == AuthStateEnum.UNAUTH)
                    {
                        webSocket.Send(new UserAuthReq(LoRaServer.UserName, LoRaServer.Password).toJson());
                        AuthState = AuthStateEnum.WAIT;
                    }
                    else if (AuthState == AuthStateEnum.AUTH)
                    {
                        webSocket.Send(new ReturnSavedDataReq(CurrentEquipRequest).toJson());
                    }
                    return;
                case ConnectionTypeEnum.AssvXvColumns:
                case ConnectionTypeEnum.AssvXvRtu:
                case ConnectionTypeEnum.Bims:
                case ConnectionTypeEnum.Svtml:
                case ConnectionTypeEnum.AssvAvPorts:
                    byte fnc = 0x28;
                    switch (request.RequestType)
                    {
                        case RequestTypeEnum.FactoryIdent:
                            fnc = 0x3a;
                            break;
                        case RequestTypeEnum.SettingsGet:
                            fnc = 0x32;
                            break;
                        case RequestTypeEnum.ArrayGet:
                            fnc = 0x38;
                            break;
                        case RequestTypeEnum.DirectIo:
                            fnc = 0x40;
                            break;
                        case RequestTypeEnum.DirectA:
                            fnc = 0x80;
                            break;
                        case RequestTypeEnum.DirectD:
                            fnc = 0x8c;
                            break;
                        // Key transfer types are multi-stage. Stage 0 always sends 0x88 first, and
                        // later stages pick the real function. KeyReceiveSynchro has three stages,
                        // ending in 0x89.
                        case RequestTypeEnum.KeyTransmitMem:
                            if (request.Task.Stage == 0)
                                fnc = 0x88;
                            else
                                fnc = 0x31;
                            break;
                        case RequestTypeEnum.KeyReceiveMem:
                            if (request.Task.Stage == 0)
                                fnc = 0x88;
                            else
                                fnc = 0x42;
                            break;
                        case RequestTypeEnum.KeyReceiveDemand:
                            if (request.Task.Stage == 0)
                                fnc = 0x88;
                            else
                                fnc = 0x45;
                            break;
                        case RequestTypeEnum.KeyReceiveSynchro:
                            if (request.Task.Stage == 0)
                                fnc = 0x88;
                            else if (request.Task.Stage == 1)
                                fnc = 0x32;
                            else
                                fnc = 0x89;
                            break;
                        case RequestTypeEnum.DebagLog:
                            fnc = 0x92;
                            break;
                        default:
                            if (request.Equip.Driver.Protocol is SpDataProtocol)
                                fnc = 0;
#if BITBUS232_PROTOCOL
                            else if (request.Equip.Driver.Protocol is BitBus232Protocol || request.Equip.Driver.Protocol is BitBus485Protocol)
#else
                            else if (request.Equip.Driver.Protocol is BitBus485Protocol)
#endif
                                fnc = 0x2b; //SP_BITBUS_PASSDOWN   
                            else
                                fnc = 0x28; //SP_DATA
                            break;
                    }

                    byte[] funcParams = null;
                    // Only the SP_DATA (0x28), BITBUS passdown (0x2b) and 0x3e functions carry a
                    // sequence byte. Stage-based and query functions are packed with no
                    // FunctionParams.
                    if (fnc == 0x28 || fnc == 0x2b || fnc == 0x3e)
                    {
                        // This counter is shared with the SpDataProtocol case above but skips 16
                        // instead of 255. A session switching between the two framings can
                        // therefore still emit the other branch's reserved value.
                        unchecked { this.UniqueNumber++; }
                        if (this.UniqueNumber == 16)  //16 уже зарезервировано
                            this.UniqueNumber++;
                        funcParams = new byte[] { this.UniqueNumber };
                    }

                    byte[] buffer;
                    // An SpDataProtocol driver with the default function (fnc 0) already produces
                    // a complete frame, so it goes out unwrapped. Every other case is wrapped in
                    // an SpData package.
                    if (request.Equip.Driver.Protocol is SpDataProtocol && fnc == 0)
                        buffer = request.RequestData;
                    else
                        buffer = SpDataProtocol.Pack(new SpDataPackageInfo()
                        {
                            Function = fnc,
                            FunctionParams = funcParams,
                            Data = request.RequestData
                        });

                    // AssvAvPorts is the only ASSV type that goes through the modem path below. It
                    // leaves the switch with the packed frame in packedRequest. All others send over the
                    // socket and return.
                    if (this.GroupConnection.Type != ConnectionTypeEnum.AssvAvPorts)
                    {
                        Program.Log.Write(VspLogMessageType.Debug, string.Format("Session {0}. Посылаем запрос: {1}", this.Id, HexString.FromBytes(buffer)));
                        this.TcpSend_Socket(buffer);
                        return;
                    }
                    else
                        packedRequest = buffer;

                    break;
                case ConnectionTypeEnum.AvtFlexNetGsmGate:
                case ConnectionTypeEnum.AvtFlexNetRadioModemGate:
                case ConnectionTypeEnum.AvtFlexNetEthernetModemGate:
                case ConnectionTypeEnum.AvtFlexNetGsmModemGate:
                case ConnectionTypeEnum.AvtFlexNetRadioModemAdapterUsr:
                    // AvtFlexNet gates fall through to the modem path with the raw request data.
                    break;
                default:
                    return;
            }
            // MaxUserSilencePause is read only on the modem path. A non-numeric value throws.
            if (equip.AdditionalSettings.TryGetValue("MaxUserSilencePause", out value))
            {
                this.MaxUserSilencePause = Convert.ToInt32(value);
            }
            // For AssvAvPorts the packed frame is sent, not the raw request data. This is why packedRequest
            // must be set before the break above.
            byte[] bytesToSend = this.GroupConnection.Type == ConnectionTypeEnum.AssvAvPorts ? packedRequest : request.RequestData;
            if (bytesToSend != null)
            {
                Program.Log.Write(VspLogMessageType.Debug, string.Format("Session {0}. Посылаем запрос: {1}", this.Id, HexString.FromBytes(bytesToSend)));
            }
            // A null bytesToSend still clears ModemResponses and signals TransportEvent without
            // writing anything.
            if (!this.ModemSend(bytesToSend, false))
            {
                this.LetsBreakConnectionStart(ErrorEnum.Modem_FailedDataTransmissionToEquipment); //'34.Не удалось выполнить передачу данных на оборудование.'
            }
        }

        /// <summary>
        /// The string overload encodes with code page 1251 before sending.
        /// </summary>
        private bool ModemSend(String request, bool addNextLine)
        {
            return ModemSend(VspGlobal.Encoding1251.GetBytes(request), addNextLine);
        }
        private bool ModemSend(byte[] request, bool addNextLine)
        {
            try
            {
                // The request is kept and earlier responses are cleared so the modem answer
                // parsing matches replies to this request only.
                ModemRequest = request;
                this.ModemResponses.Clear();
                if (request != null)
                {
                    if (addNextLine)
                    {
                        byte[] buffer = new byte[request.Length + 1];
                        Array.Copy(request, buffer, request.Length);
                        // When requested, a single carriage return (13) is appended, as AT-style
                        // modem commands need.
                        buffer[buffer.Length - 1] = 13;
                        this.SerialPort.Write(buffer, 0, buffer.Length);
                        this.UpdateSerialPortActive();
                    }
                    else
                    {
                        this.SerialPort.Write(request, 0, request.Length);
                        this.UpdateSerialPortActive();
                    }
                }

                ServiceCore.TransportEvent.Set();

                return true;
            }
            catch (Exception ex) when (!VspCommonHelper.IsCancelException(ex))
            {
                Program.Log.Write(VspLogMessageType.Debug, string.Format("Session {0}. SerialPort: Не удалось выполнить отправку данных.", this.Id), ex, false);
                return false;
            }
        }

        private void TcpSend_Socket(byte[] byteToSend)
        {
            try
            {
                // The send is asynchronous. A failure can show up here or later in the callback,
                // and both paths close the socket and set the same error.
                this.ClientSocket.Socket.BeginSend(byteToSend, 0, byteToSend.Length, SocketFlags.None, new AsyncCallback(this.TcpSendCallback_Socket), this.ClientSocket);
            }
            catch (Exception ex) when (!VspCommonHelper.IsCancelException(ex))
            {
                Program.Log.Write(VspLogMessageType.Debug, string.Format("Session {0}. Network: Не удалось выполнить отправку данных.", this.Id), ex, false);
                this.TcpClose_Socket();
                this.Error = ErrorEnum.Network_FailedToSendData; //'122.Не удалось выполнить передачу данных.'
            }
        }
        private void TcpSendCallback_Socket(IAsyncResult ar)
        {
            // The callback runs on a pool thread. It takes the session lock and checks
            // ClientSocket, because the socket may already have been closed and nulled.
            using (LockTicket.Create(this.Locker, LockTypeEnum.Write))
            {
                if (this.ClientSocket == null)
                    return;
                try
                {
                    this.ClientSocket.Socket.EndSend(ar);
                }
                catch (Exception ex) when (!VspCommonHelper.IsCancelException(ex))
                {
                    Program.Log.Write(VspLogMessageType.Debug, string.Format("Session {0}. Network: Не удалось выполнить отправку данных (Callback).", this.Id), ex, false);
                    this.TcpClose_Socket();
                    this.Error = ErrorEnum.Network_FailedToSendData; //'122.Не удалось выполнить передачу данных.'
                }
            }
        }

        public void AddTask_KeepAlive(TransportService service)
        {
            this.AddTask_KeepAlive(service.SessionId);
        }
        public void AddTask_KeepAlive(String transportServiceSessionId)
        {
            // Subscriptions are kept unique. Adding a real service session drops the
            // FictionCallback placeholder, so the placeholder lasts only until the first real
            // subscriber.
            if (!Services.Contains(transportServiceSessionId))
            {
                this.Services.Add(transportServiceSessionId);
                if (transportServiceSessionId != TransportService.FictionCallback)
                    this.DeleteKeepAlive(TransportService.FictionCallback);
            }
        }

        public void DeleteKeepAlive(TransportService service)
        {
            this.DeleteKeepAlive(service.SessionId);
        }
        public void DeleteKeepAlive(String transportServiceSessionId)
        {
            this.Services.Remove(transportServiceSessionId);
        }
    }
    public class TsSessionEquip : EquipBase, IEquatable<TsSessionEquip>
    {
        internal TsSession Session { get; private set; }

        internal EquipTypeInfo EquipTypeInfo { get; private set; }

        internal int Id => EquipDef.Id;

        internal Dictionary<String, String> AdditionalSettings { get; private set; }

        public override AssvSysInfo AssvSysInfo { get { return Session?.AssvSysInfo; } }

        internal TsSessionEquip(Driver driver, EquipDef equipDef, TsSession communicationSession)
            : base(driver, equipDef, communicationSession.GroupConnection)
        {
            this.Session = communicationSession;
            this.AdditionalSettings = new Dictionary<String, String>();
            if (this.Driver != null)
                this.EquipTypeInfo = this.Driver.EquipTypeInfo;
        }

        /// <summary>
        /// Equality is by EquipDef.Id alone. other must not be null, because it is dereferenced.
        /// </summary>
        public bool Equals(TsSessionEquip other)
        {
            if (this.EquipDef.Id == other.EquipDef.Id)
                return true;
            return false;
        }
    }
	public class ListenSocket
    {
        private Socket socket;
        public int Port { get; private set; }

        public ListenSocket(int port)
        {
            this.Port = port;
        }

        public bool Open()
        {
            try
            {
                IPEndPoint localEP = new IPEndPoint(IPAddress.Any, this.Port);
                this.socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                this.socket.Bind(localEP);
                // The backlog length comes from service properties. Any bind or listen failure,
                // such as the port being busy, is reported only as false.
                this.socket.Listen(TransportServiceProperties.MaxIncomingConnectionsInQueue);
                this.socket.BeginAccept(new AsyncCallback(this.AcceptCallback), this.socket);
                return true;
            }
            catch
            {
                return false;
            }
        }
        public void Close()
        {
            if (this.socket != null)
            {
                ServiceHelper.CloseSafely(this.socket);
                this.socket = null;
            }
        }

        /// <summary>
        /// After Close sets socket to null, the pending accept completes and the null check stops
        /// it from re-arming.
        /// </summary>
        private void AcceptCallback(IAsyncResult ar)
        {
            if (this.socket != null)
            {
                try
                {
                    // Errors from accepting or handing over a client are swallowed, so one bad
                    // connection does not stop the listener.
                    System.Net.Sockets.Socket newClient = this.socket.EndAccept(ar);
                    //Задача транспортного сервиса
                    Program.ServiceCore.TransportTask.TCPnewConnection(newClient);
                }
                catch { }

                // The accept is re-armed after every completion, whether it succeeded or not, to
                // keep accepting connections. socket is checked again because Close may have run
                // during the handover.
                if (this.socket != null)
                {
                    try
                    {
                        this.socket.BeginAccept(new AsyncCallback(this.AcceptCallback), this.socket);
                    }
                    catch { }
                }
            }
        }
    }
}
