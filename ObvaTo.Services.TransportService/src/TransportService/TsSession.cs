/*
 * Keeps the state of one transport session: its group connection, its links (serial port, USB
 * device, sockets, web socket, SIP call), the gateway status objects and the list of equipment it
 * serves. Every State assignment refreshes LastTransaction, clears LastKeepAlive and passes the
 * new state through GetChannelState to derive ChannelState. Setting Error to any value other than
 * Ok forces State to Error, and from there the channel to Broken. Leaving the Disconnected channel
 * state clears the history of dialled numbers, modem ports and SIP accounts that
 * GetNextPhoneNumber relies on. One constructor builds an outgoing session from a group connection
 * definition; the other builds an incoming one from an accepted socket.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using ProtocolType = System.Net.Sockets.ProtocolType;
using System.Threading;
using DevExpress.Xpo;
using LibUsbDotNet;
using ObvaTo.Drivers;

namespace ObvaTo.Services.TransportService
{
    internal partial class TsSession : IDisposable
    {
        /// <summary>
        /// Session identifier. It is used in the locker name and in every state log line.
        /// </summary>
        public int Id;
        internal TsSessionProperties Properties { get; private set; }
        internal VspLockerSlim Locker { get; private set; }
        public Data.Transport.TransportCommunicationSessionTypeEnum Type;
        internal bool IsIncomingConnection { get; private set; }
        public Data.Transport.GroupConnectionDef GroupConnection { get; private set; }
        public Data.SipAccountDef SipAccount { get; internal set; }
        internal Data.SipAccountDef UsedSipAccount { get; private set; }
        /// <summary>
        /// SIP account ids already tried in the current dialling cycle. They are cleared together
        /// with CalledPhoneNumbers when the channel leaves Disconnected.
        /// </summary>
        internal HashSet<int> CalledSipAccounts { get; private set; } = new HashSet<int>();
        public Data.LoRaServerDef LoRaServer { get; internal set; }
        public Data.RedirectEndpointDef RedirectEndpoint { get; internal set; }
        private bool isDisposed;

        public Data.ModemPoolDef ModemPool { get; internal set; }
        public Data.ModemDef Modem { get; internal set; }
        internal string UsedSerialPortName { get; private set; }
        /// <summary>
        /// True whenever a SerialPort object is held, whether or not the port is actually open.
        /// </summary>
        internal bool IsComPortConnected { get { return SerialPort != null; } }
        internal bool IsUsbDeviceConnected { get { return usbDevice != null; } }
        internal DateTime LastTransaction { get; private set; }
        internal DateTime? LastKeepAlive { get; private set; }
        internal uint? LastSerialPortActive { get; private set; }
        internal DateTime? LastCheckSocketConnected { get; private set; }

        /// <summary>
        /// Standard Hayes AT strings: plain attention, echo off with DTR handling, dial prefix,
        /// escape from data mode, hang up, SMS PDU mode and SMS send. Only SendSmsRegime already
        /// ends in CR LF.
        /// </summary>
        public const string ModemAT = "AT";
        public const string ModemSystemInit = "ATE0&D2";
        public const string ModemCall = "ATD";
        public const string ModemLeaveDataMode = "+++";
        public const string ModemDisconnect = "ATH0";
        public const string SendSmsRegime = "AT+CMGF=0\r\n";
        public const string SendSms = "AT+CMGS=";
        string ModemInitString;
        /// <summary>
        /// Pause length in seconds, as used by the modem code.
        /// </summary>
        public int MaxUserSilencePause = 2;

        ModemStateEnum ModemState;
        ModemBreakStateEnum ModemBreakState;
        readonly List<String> ModemResponses = new List<String>();
        byte[] ModemRequest;
        /// <summary>
        /// Accumulates incoming bytes for the session. RedirectInputStream does the same for the
        /// redirect socket.
        /// </summary>
        private MemoryStream InputStream = new MemoryStream();
        private MemoryStream RedirectInputStream = new MemoryStream();
        internal List<String> CalledPhoneNumbers { get; private set; } = new List<string>();
        /// <summary>
        /// Modem port names already tried in this dialling cycle, with the error each one ended
        /// with. Cleared when the channel leaves Disconnected.
        /// </summary>
        internal Dictionary<String, Data.ErrorEnum> CalledModemPorts { get; private set; } = new Dictionary<string, Data.ErrorEnum>();
        public void UpdateLastTransaction() { LastTransaction = DateTime.Now; }
        public void ClearLastKeepAlive() { LastKeepAlive = null; }
        public void UpdateSerialPortActive()
        {
            LastSerialPortActive = VspCommonHelper.GetTickCount();
        }

        Data.ErrorEnum _error;
        public Data.ErrorEnum Error
        {
            get { return _error; }
            // Setting Ok leaves State unchanged. Any other value, even one that repeats the
            // current error, assigns State = Error again and so refreshes LastTransaction.
            set
            {
                _error = value;
                if (_error != Data.ErrorEnum.Ok)
                {   // Если есть ошибка, то перевожу сессию в состояние "ошибка"
                    State = Data.Transport.TsSessionStateEnum.Error;
                }
            }
        }

        Data.Transport.TsSessionStateEnum _state;
        public Data.Transport.TsSessionStateEnum State
        {
            get { return _state; }
            // The setter runs its full side effects even when the value equals the current state.
            // LastTransaction is updated, the channel state is re-evaluated and LastKeepAlive is
            // reset to null.
            set
            {
                var sessionStateOld = _state;
                _state = value;
                UpdateLastTransaction();
                // The old state is passed only for logging. The channel state is derived from the
                // new State alone.
                UpdateChannelState(sessionStateOld, _state);
                LastKeepAlive = null;
            }
        }

        /// <summary>
        /// Coarse channel state derived from the session state. It starts as Inactive and, in the
        /// shown code, changes only through UpdateChannelState.
        /// </summary>
        public Data.Transport.TsChannelStateEnum ChannelState { get; private set; }

        /// <summary>
        /// Получить новое состояние канала на основе состояния сессии.
        /// </summary>
        private void UpdateChannelState(Data.Transport.TsSessionStateEnum sessionStateOld, Data.Transport.TsSessionStateEnum sessionStateNew)
        {
            // State already holds the new value here, because the setter assigns _state before
            // calling this method.
            if (VspGlobal.IsDebug) Program.Log.Write(VspLogMessageType.Debug, String.Format("# SESSION {0} - STATE: {1}", Id.ToString(), State.ToString()));

            // Broken and Disabled are terminal for this method. Once the channel reaches either
            // one, later session states never move it again through this path.
            if (ChannelState == Data.Transport.TsChannelStateEnum.Broken ||
                ChannelState == Data.Transport.TsChannelStateEnum.Disabled)
            {  // Выход - если канал запрещен или поломан
                return;
            }
            var oldState = ChannelState;
            var newChannelState = GetChannelState(State);
            // A null result means the session state has no channel mapping, or it is Session but
            // the gateway's status object is missing. In both cases the channel state stays as it
            // is.
            if (newChannelState != null && newChannelState != oldState)
            {
                ChannelState = (Data.Transport.TsChannelStateEnum)newChannelState;
                Program.Log.Write(VspLogMessageType.Debug, String.Format("Session {0}. CHANNEL STATE: {1} -> {2} ({3}:{4})",
                    Id, oldState, ChannelState, (int)sessionStateOld, (int)sessionStateNew));

                // запрос синхронизации времени для заполнения конфигуратора SessionsLivetime
                if (oldState == Data.Transport.TsChannelStateEnum.Session ||
                    newChannelState == Data.Transport.TsChannelStateEnum.Session)
                {
                    Program.ServiceCore.TransportTask.IsSessionChannelStateChanged = true;
                }
                // очистка номеров, которые уже набирали
                if (oldState == Data.Transport.TsChannelStateEnum.Disconnected)
                {
                    CalledPhoneNumbers.Clear();
                    CalledModemPorts.Clear();
                    CalledSipAccounts.Clear();
                    UsedSipAccount = null;
                }
            }
        }

        /// <summary>
        /// Maps a session state to a channel state. It returns null for session states not listed
        /// here, and also for Session when the connection type needs a gateway status object that
        /// is not set yet.
        /// </summary>
        Data.Transport.TsChannelStateEnum? GetChannelState(Data.Transport.TsSessionStateEnum sessionState)
        {
            Data.Transport.TsChannelStateEnum? res = null;
            switch (sessionState)
            {
                case Data.Transport.TsSessionStateEnum.Disabled:
                    res = Data.Transport.TsChannelStateEnum.Disabled;
                    break;

                // Every waiting, calling or preparing state counts as Disconnected at channel
                // level.
                case Data.Transport.TsSessionStateEnum.Listen:
                case Data.Transport.TsSessionStateEnum.Connect:
                case Data.Transport.TsSessionStateEnum.Inactive:
                case Data.Transport.TsSessionStateEnum.Prepared2:
                case Data.Transport.TsSessionStateEnum.Calling:
                case Data.Transport.TsSessionStateEnum.WaitForOpenGSM:
                case Data.Transport.TsSessionStateEnum.WaitForOpenLAN:
                case Data.Transport.TsSessionStateEnum.WaitForOpenInnerPort:
                    res = Data.Transport.TsChannelStateEnum.Disconnected;
                    break;

                case Data.Transport.TsSessionStateEnum.Session:
                    // GroupConnection is read here, so it must be set before State can become
                    // Session. Both constructors assign it first.
                    switch (GroupConnection.Type)
                    {
                        case Data.ConnectionTypeEnum.GroupTcpAssv:
                        case Data.ConnectionTypeEnum.GroupGsmAssv:
                        case Data.ConnectionTypeEnum.RadioAssv:
                        case Data.ConnectionTypeEnum.GroupGsmAssv9600:
                        case Data.ConnectionTypeEnum.GroupGsmAssv1200:
                            // For gateway types the channel reaches Session only once the matching
                            // status object exists. Until then the state change leaves the channel
                            // unchanged.
                            if (AssvSysInfo != null) res = Data.Transport.TsChannelStateEnum.Session;
                            break;
                        case Data.ConnectionTypeEnum.RadioSpd:
                            if (SpdSysInfo != null) res = Data.Transport.TsChannelStateEnum.Session;
                            break;
                        case Data.ConnectionTypeEnum.GroupTcpTeleofis:
                        case Data.ConnectionTypeEnum.GroupGsmTeleofis:
                        case Data.ConnectionTypeEnum.RadioTeleofis:
                            if (TeleofisSysInfo != null) res = Data.Transport.TsChannelStateEnum.Session;
                            break;
                        case Data.ConnectionTypeEnum.RadioIRZ:
                        case Data.ConnectionTypeEnum.GroupTcpIRZ:
                        case Data.ConnectionTypeEnum.GroupGsmIRZ:
                            if (iRZSysInfo != null) res = Data.Transport.TsChannelStateEnum.Session;
                            break;
                        case Data.ConnectionTypeEnum.GroupTcpEsco:
                            if (EscoGPRSSysInfo != null) res = Data.Transport.TsChannelStateEnum.Session;
                            break;
                        case Data.ConnectionTypeEnum.GroupTcpEldis:
                        case Data.ConnectionTypeEnum.GroupTcpEldis2:
                            if (EldisGPRSSysInfo != null) res = Data.Transport.TsChannelStateEnum.Session;
                            break;
                        case Data.ConnectionTypeEnum.GroupTcpGprsNikolaev:
                        case Data.ConnectionTypeEnum.GroupTcpGprsNikolaev1:
                        case Data.ConnectionTypeEnum.GroupTcpGprsNikolaev2:
                            if (GPRSSysInfo != null) res = Data.Transport.TsChannelStateEnum.Session;
                            break;
                        case Data.ConnectionTypeEnum.Bars02GPRS:
                        case Data.ConnectionTypeEnum.BarsPanelGprs:
                        case Data.ConnectionTypeEnum.BarsTeleGprs:
                            if (Bars02MultiportGPRSSysInfo != null) res = Data.Transport.TsChannelStateEnum.Session;
                            break;
                        case Data.ConnectionTypeEnum.UsrGprs730:
                            if (UsrGprs730SysInfo != null) res = Data.Transport.TsChannelStateEnum.Session;
                            break;
                        case Data.ConnectionTypeEnum.BitCordSprutNEtGprs:
                            if (BitCordSprutNetGPRSSysInfo != null) res = Data.Transport.TsChannelStateEnum.Session;
                            break;
                        case Data.ConnectionTypeEnum.PulsarGPRS:
                            if (PulsarGPRSSysInfo != null) res = Data.Transport.TsChannelStateEnum.Session;
                            break;
                        case Data.ConnectionTypeEnum.RobustelR2110Gprs:
                        case Data.ConnectionTypeEnum.RobustelR2110LTEGprs:
                        case Data.ConnectionTypeEnum.RobustelR1510Gprs:
                            if (RobustelGPRSSysInfo != null) res = Data.Transport.TsChannelStateEnum.Session;
                            break;
                        case Data.ConnectionTypeEnum.EBYTE_Gprs:
                            if (EbyteGPRSSysInfo != null) res = Data.Transport.TsChannelStateEnum.Session;
                            break;
                        case Data.ConnectionTypeEnum.LersLite_Tcp:
                        case Data.ConnectionTypeEnum.LersLiteSms:
                        case Data.ConnectionTypeEnum.LersLite_Gsm:
                        case Data.ConnectionTypeEnum.LersLite_R2110_Gprs:
                            if (LersLiteSysInfo != null) res = Data.Transport.TsChannelStateEnum.Session;
                            break;
                        case Data.ConnectionTypeEnum.Lers_Tcp:
                        case Data.ConnectionTypeEnum.Lers_Modem:
                        case Data.ConnectionTypeEnum.Lers_Gsm:
                        case Data.ConnectionTypeEnum.Lers_Sms:
                            if (LersPlusSysInfo != null) res = Data.Transport.TsChannelStateEnum.Session;
                            break;
                        case Data.ConnectionTypeEnum.KaratGprs902:
                        case Data.ConnectionTypeEnum.KaratGsm902:
                        case Data.ConnectionTypeEnum.KaratSms902:
                            if (Karat902SysInfo != null) res = Data.Transport.TsChannelStateEnum.Session;
                            break;
                        case Data.ConnectionTypeEnum.EldisGprs1203:
                            if (Eldis1203GPRSSysInfo != null) res = Data.Transport.TsChannelStateEnum.Session;
                            break;
                        // Connection types without a gateway status object go straight to Session.
                        default:
                            res = Data.Transport.TsChannelStateEnum.Session;
                            break;
                    }
                    break;

                // Every error-like session state breaks the channel. Together with the early
                // return in UpdateChannelState, this makes Broken sticky.
                case Data.Transport.TsSessionStateEnum.SessionError:
                case Data.Transport.TsSessionStateEnum.Error:
                case Data.Transport.TsSessionStateEnum.LineBroken:
                    res = Data.Transport.TsChannelStateEnum.Broken;
                    break;

                case Data.Transport.TsSessionStateEnum.Reboot:
                    res = Data.Transport.TsChannelStateEnum.Reboot;
                    break;

                case Data.Transport.TsSessionStateEnum.Wait:
                case Data.Transport.TsSessionStateEnum.Timer:
                    res = Data.Transport.TsChannelStateEnum.Timer;
                    break;
            }

            return res;
        }

        public bool HasSessionTasks
        {
            // True if any equipment has any task at all, including tasks owned by the group
            // connection.
            get { return Equips.Any(c => (c.EquipTasks.Count > 0)); }
        }
        public bool HasEquipTasks
        {
            // Like HasSessionTasks, but ignores tasks owned by the group connection, so it reports
            // only the equipment's own work.
            get { return Equips.Any(c => (c.EquipTasks.Any(t => (!t.IsOwnedOfGroupConnection)))); }
        }

        #region КОМПОРТ

        /// <summary>
        /// Null means no COM port is held; IsComPortConnected relies on this.
        /// </summary>
        internal SerialPort SerialPort { get; private set; }

        #endregion

        /// <summary>
        /// Null means no USB device is held; IsUsbDeviceConnected relies on this. The reader and
        /// writer below are the endpoints for that device.
        /// </summary>
        internal UsbDevice usbDevice { get; private set; }

        internal UsbEndpointReader usbReader { get; private set; }

        internal UsbEndpointWriter usbWriter { get; private set; }

        #region сокет
        internal TsSessionSocketBag ClientSocket { get; set; }
        /// <summary>
        /// Second socket, paired with RedirectInputStream.
        /// </summary>
        internal TsSessionSocketBag RedirectSocket;
        internal WebSocket4Net.WebSocket webSocket { get; private set; }

        #endregion
        #region Связь по SIP-протоколу

        internal SipCall SipCall { get; private set; }

        #endregion

        #region Состояние шлюза

        /// <summary>
        /// Gateway status objects, one per family of gateway connection types. GetChannelState
        /// checks the matching one before it lets the channel reach Session.
        /// </summary>
        internal Data.AssvSysInfo AssvSysInfo { get; set; }
        internal Data.SpdSysInfo SpdSysInfo { get; set; }
        internal Data.TeleofisSysInfo TeleofisSysInfo { get; set; }
        internal Data.EscoGPRSSysInfo EscoGPRSSysInfo { get; set; }
        internal Data.EldisGPRSSysInfo EldisGPRSSysInfo { get; set; }
        internal Data.GPRSSysInfo GPRSSysInfo { get; set; }
        internal Data.Bars02MultiportGPRSSysInfo Bars02MultiportGPRSSysInfo { get; set; }
        internal Data.UsrGprs730SysInfo UsrGprs730SysInfo { get; set; }
        internal Data.iRZSysInfo iRZSysInfo { get; set; }
        internal Data.BitCordSprutNetGPRSSysInfo BitCordSprutNetGPRSSysInfo { get; set; }
        internal Data.PulsarGPRSSysInfo PulsarGPRSSysInfo { get; set; }
        internal Data.RobustelGPRSSysInfo RobustelGPRSSysInfo { get; set; }
        internal Data.EbyteGPRSSysInfo EbyteGPRSSysInfo { get; set; }
        internal Data.LersLiteSysInfo LersLiteSysInfo { get; set; }
        internal Data.LersPlusSysInfo LersPlusSysInfo { get; set; }
        internal Data.Karat902SysInfo Karat902SysInfo { get; set; }
        internal Data.Eldis1203GPRSSysInfo Eldis1203GPRSSysInfo { get; set; }

        #endregion

        internal List<TsSessionEquip> Equips { get; private set; }
        internal HashSet<string> Services { get; private set; }
        private IdentificationRegimeEnum currentIdentficationState { get; set; }
        internal byte FirstEquipBusAddress;
        private Data.ErrorEnum ResetError;
        internal AuthStateEnum AuthState;
        /// <summary>
        /// The incoming connection already has its settings session (then it is not handed to another session).
        /// </summary>
        internal bool? HasSettingsSession { get; set; }
        internal AssvSlaveSessionSpecTimings AssvSlaveSessionSpecTimings { get; set; }
        internal EquipRequest CurrentEquipRequest;
        internal Data.SimNumberEnum ActiveSim { get; set; }
        internal string ActivePhoneNumber { get; private set; }
        internal byte UniqueNumber;
        /// <summary>
        /// Выполняеться ли первый запрос в данной сессии.
        /// </summary>
        private bool IsFirstRequestDone;
        public Dictionary<string, byte[]> IncomingReguest;
        private StateProxyRequestEnum stateProxy;

        /// <summary>
        /// Collects the non-blank phone numbers of the group connection, keyed by SIM slot. The
        /// result holds zero, one or two entries.
        /// </summary>
        internal Dictionary<Data.SimNumberEnum, string> GetAllPhoneNumbers()
        {
            var phoneNumbers = new Dictionary<Data.SimNumberEnum, string>(2);
            if (!StringHelper.IsNullOrWhiteSpace(GroupConnection.PhoneNumber))
                phoneNumbers.Add(Data.SimNumberEnum.Sim1, GroupConnection.PhoneNumber);
            if (!StringHelper.IsNullOrWhiteSpace(GroupConnection.PhoneNumber2))
                phoneNumbers.Add(Data.SimNumberEnum.Sim2, GroupConnection.PhoneNumber2);
            return phoneNumbers;
        }

        /// <summary>
        /// Stores the chosen number, or null when no suitable number is left, in ActivePhoneNumber.
        /// </summary>
        internal void UpdateActivePhoneNumber(bool allowCalled)
        {
            ActivePhoneNumber = GetNextPhoneNumber(ActiveSim, allowCalled);
        }

        /// <summary>
        /// Prefers the requested SIM. Otherwise it returns the first number, by numeric SIM key
        /// order, that has not yet been dialled in this cycle. For example, with Sim1 = "A", Sim2 =
        /// "B", preferred Sim2, "B" already in CalledPhoneNumbers and allowCalled false, "B" is
        /// skipped and "A" is returned. If both were called, the result is null.
        /// </summary>
        internal string GetNextPhoneNumber(Data.SimNumberEnum preferredSim, bool allowCalled)
        {
            var phoneNumbers = GetAllPhoneNumbers();
            if (phoneNumbers.Count == 0)
                return null;

            string preferredNumber;
            // SimNumberEnum.None skips the preference step and goes straight to ordered selection.
            if (preferredSim != Data.SimNumberEnum.None && phoneNumbers.TryGetValue(preferredSim, out preferredNumber))
            {
                if (allowCalled || !CalledPhoneNumbers.Contains(preferredNumber))
                    return preferredNumber;
            }

            // With allowCalled true this simply returns the lowest-keyed number, so dialled
            // numbers are reused.
            foreach (var phoneNumber in phoneNumbers.OrderBy(c => (int)c.Key))
            {
                if (allowCalled || !CalledPhoneNumbers.Contains(phoneNumber.Value))
                    return phoneNumber.Value;
            }
            return null;
        }

        /// <summary>
        /// Outgoing session built from a stored group connection. IsIncomingConnection stays false
        /// and State is left at its default.
        /// </summary>
        internal TsSession(int id, Data.Transport.GroupConnectionDef groupConnectionDef)
        {
            // Recursive locking is allowed, so code already holding this session's lock can take
            // it again.
            Locker = new VspLockerSlim($"TsSession(Id={id})", LockRecursionPolicy.SupportsRecursion);
            Id = id;
            ChannelState = Data.Transport.TsChannelStateEnum.Inactive;
            Properties = new TsSessionProperties();
            Equips = new List<TsSessionEquip>();
            Services = new HashSet<string>();
            LastTransaction = DateTime.Now;

            GroupConnection = groupConnectionDef;

            IncomingReguest = new Dictionary<string, byte[]>();
        }

        /// <summary>
        /// Incoming session built from an accepted socket. The local port the client connected to
        /// decides which connection type is assumed.
        /// </summary>
        internal TsSession(int id, Socket clientSocket)
        {
            Locker = new VspLockerSlim($"TsSession(Id={id})", LockRecursionPolicy.SupportsRecursion);

            Id = id;
            ChannelState = Data.Transport.TsChannelStateEnum.Inactive;
            Properties = new TsSessionProperties();
            Equips = new List<TsSessionEquip>();
            Services = new HashSet<string>();
            LastTransaction = DateTime.Now;

            // The configured ASSV port gives a GSM ASSV connection with a 15 timeout. Any other
            // port is treated as a Nikolaev GPRS connection with a 30 timeout that records that
            // port.
            if (((IPEndPoint)clientSocket.LocalEndPoint).Port == VspGlobal.ServerConfiguration.Network.TransportServiceAssvPort)
            {
                GroupConnection = new Data.Transport.GroupConnectionDef { Type = Data.ConnectionTypeEnum.GroupGsmAssv, TimeOut = 15, AdapterId = null };
            }
            else
            {
                GroupConnection = new Data.Transport.GroupConnectionDef { Type = Data.ConnectionTypeEnum.GroupTcpGprsNikolaev, TimeOut = 30, AdapterId = null, NetworkPort = ((IPEndPoint)clientSocket.LocalEndPoint).Port };
            }

            // Keep-alive is set only for TCP sockets, using the values from Properties, which was
            // created above.
            if (clientSocket.ProtocolType == ProtocolType.Tcp)
            {
                SocketHelper.SetKeepAlive(clientSocket, true, Properties.TcpKeepAliveTime, Properties.TcpKeepAliveInterval);
            }

            // The socket is wrapped before TcpInit_Socket runs, so that call runs with
            // ClientSocket already set.
            this.ClientSocket = new TsSessionSocketBag(this, clientSocket);

            IsIncomingConnection = true;
            IncomingReguest = new Dictionary<string, byte[]>();

            TcpInit_Socket();
            // A missing GPRS status object is created with the listening port. State is then set
            // to WaitForOpenLAN, which moves the channel from Inactive to Disconnected without
            // clearing the dial history.
            if (GroupConnection.Type == Data.ConnectionTypeEnum.GroupTcpGprsNikolaev && GPRSSysInfo == null)
            {
                GPRSSysInfo = new Data.GPRSSysInfo();
                GPRSSysInfo.Port = ((IPEndPoint)clientSocket.LocalEndPoint).Port;
                State = Data.Transport.TsSessionStateEnum.WaitForOpenLAN;
            }
        }

        public void Dispose()
        {
            // The flag makes only the first Dispose call reach Close. Direct calls to Close are
            // not guarded by it.
            if (isDisposed == false)
            {
                isDisposed = true;
                Close();
            }
        }

        internal void Close()
        {
            // Releases the serial port first and then stops any SIP calling.
            CloseSerial();
            StopSipCalling();
        }

        /// <summary>
        /// Найти оборудование по идентификатору, типу и адресу на шине
        /// </summary>
        /// <returns>Найденное оборудование, null - если нет</returns>
        public TsSessionEquip FindEquipByBusAddress(Data.Transport.EquipDef equipDef)
        {
            // Returns the first equipment whose id, type code and bus address all match. Any
            // exception during the search, such as one from a null equipDef, results in null.
            if (Equips.Count == 0)
                return null;

            try
            {
                foreach (var equip in Equips.Where(c => (c.EquipDef.EquipId == equipDef.EquipId && c.EquipDef.EquipTypeCode == equipDef.EquipTypeCode && c.EquipDef.BusAddress == equipDef.BusAddress)))
                {
                    return equip;
                }
            }
            catch { }
            return null;
        }
        /// <summary>
        /// Найти оборудование по идентификатору, типу и сетевому адресу
        /// </summary>
        /// <returns>Найденное оборудование, null - если нет</returns>
        public TsSessionEquip FindEquipByNetworkAddress(Data.Transport.EquipDef equipDef)
        {
            // Same as FindEquipByBusAddress, but matches on NetworkId instead of the bus address.
            // Exceptions also end in null.
            if (Equips.Count == 0)
                return null;

            try
            {
                foreach (var equip in Equips.Where(c => (c.EquipDef.EquipId == equipDef.EquipId && c.EquipDef.EquipTypeCode == equipDef.EquipTypeCode && c.EquipDef.NetworkId == equipDef.NetworkId)))
                {
                    return equip;
                }
            }
            catch { }
            return null;
        }
        // Находит оборудование по Id, а если он равен 0, то по EquipId_unique.
        // Если ничего не найдено, то возвращает null.
        public TsSessionEquip FindEquipByIds(int equipId, int equipId_unique)
        {
            // A non-zero equipId is matched against EquipDef.Id only. With equipId 0 the search
            // uses EquipId_unique, so FindEquipByIds(0, 42) returns the first equipment whose
            // EquipId_unique is 42. Exceptions end in null.
            if (Equips.Count == 0)
                return null;

            try
            {
                if (equipId != 0)
                {
                    foreach (var equip in Equips.Where(c => c.EquipDef.Id == equipId))
                    {
                        return equip;
                    }
                }
                else
                {
                    foreach (var equip in Equips.Where(c => c.EquipDef.EquipId_unique == equipId_unique))
                    {
                        return equip;
                    }
                }
            }
            catch { }
            return null;
        }
    }
}
