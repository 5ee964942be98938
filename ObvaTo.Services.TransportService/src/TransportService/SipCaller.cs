/*
 * Places outbound SIP calls for one account and turns the server's answers into per-number call
 * states. The constructor probes the network once to pick a NAT handling mode. Call queues a
 * number as Wait and triggers Register when the account is not registered; otherwise it sends an
 * INVITE with an SDP audio offer. The calls dictionary, the RtpSessions map and the InitialSender
 * map all share the phone number as key, and Terminate tears down all three entries for a number
 * together. ResponseReceived maps hangup causes to SIP status codes through AsteriskMessageCode,
 * updates the call's state and raises ChangeState. Most changes run under the recursive write
 * Locker, while the bulk state helpers lock the calls dictionary itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using LumiSoft.Net;
using LumiSoft.Net.Media.Codec.Audio;
using LumiSoft.Net.RTP;
using LumiSoft.Net.SDP;
using LumiSoft.Net.SIP;
using LumiSoft.Net.SIP.Message;
using LumiSoft.Net.SIP.Stack;
using LumiSoft.Net.STUN.Client;
using LumiSoft.Net.UPnP.NAT;
namespace ObvaTo.Services.TransportService
{
    /// <summary>
    /// Данный класс является ядром SIP протокола, который работает с сервером, сам отправляет сообщения на вызов номера и принимает ответы о статусе звонка
    /// А так же если необходимо сам регистрируется на сервере SIP
    /// </summary>
    public class SipCaller
    {
        /// <summary>
        /// Sent as the stack's User-Agent and as the display name in the From header of every
        /// INVITE that Call builds.
        /// </summary>
        private static String CallerName = "ObvaTo Caller";

        /// <summary>
        /// Настройки SIP аккаунта
        /// </summary>
        public CallerSetting Setting;
        /// <summary>
        /// Поддержка UPnP
        /// </summary>
        private UPnP_NAT_Client UPnP;
        /// <summary>
        /// Стек протокола
        /// </summary>
        private SIP_Stack SIPStack;
        /// <summary>
        /// INVITE senders keyed by phone number, kept so Terminate and TerminateAll can cancel a
        /// pending INVITE. A later call to the same number replaces its entry, and only Dispose
        /// clears the map.
        /// </summary>
        private Dictionary<string, SIP_RequestSender> InitialSender;
        /// <summary>
        /// One RTP multimedia session per phone number. Call replaces it through ReleaseRtpSession
        /// before it dials again, and Terminate releases it when the call ends.
        /// </summary>
        private readonly Dictionary<string, RTP_MultimediaSession> RtpSessions = new Dictionary<string, RTP_MultimediaSession>();
        /// <summary>
        /// Текущее состояние регистрации сервера
        /// </summary>
        private SIP_UA_RegistrationState _registrationState = SIP_UA_RegistrationState.Unregistered;
        /// <summary>
        /// The setter refreshes LastRegistrationStateTime only on a real change. The timestamp
        /// therefore measures how long the state has stayed the same, and Call uses that to decide
        /// whether a pending Registering or unregistration has taken longer than 30 seconds.
        /// </summary>
        public SIP_UA_RegistrationState registrationState
        {
            get => _registrationState;
            set
            {
                // Assigning the same state again, for example from repeated StateChanged events,
                // leaves the timestamp alone, so the 30-second timeout in Call is not pushed back.
                if (_registrationState != value)
                {
                    _registrationState = value;
                    UpdateLastRegistrationStateTime();
                }
            }
        }

        /// <summary>
        /// Обнови время изменения статуса регистрации
        /// </summary>
        public void UpdateLastRegistrationStateTime()
        {
            // Local wall-clock time. It is compared only against DateTime.Now in Call, so both
            // sides of the subtraction use the same clock.
            LastRegistrationStateTime = DateTime.Now;
        }

        /// <summary>
        /// Время последнего изменения статуса регистрации
        /// </summary>
        private DateTime LastRegistrationStateTime = DateTime.Now;

        /// <summary>
        /// Список звонков, которые еще не завершились
        /// </summary>
        private Dictionary<string, SipCall> calls;

        /// <summary>
        /// Список звонков
        /// </summary>
        public Dictionary<string, SipCall> Calls { get => calls; }
        /// <summary>
        /// Подсчитать количество звонков в процессе
        /// </summary>
        public int CountCall { get => calls.Count(c => c.Value.State == SipCallStateEnum.Calling); }
        /// <summary>
        /// Подсчитать количество пропущенных звонков
        /// </summary>
        public int CountWaitCall { get => calls.Count(c => c.Value.State == SipCallStateEnum.Wait); }
        /// <summary>
        /// Подсчитать количество свободных слотов
        /// </summary>
        public int CountFreeSlot { get => Setting.CountThread - calls.Count(c => c.Value.State == SipCallStateEnum.Calling); }


        /// <summary>
        /// The registration created by the latest successful Register. Unregister starts
        /// unregistration on it and does nothing while it is still null.
        /// </summary>
        private LumiSoft.Net.SIP.Stack.SIP_UA_Registration registration;
        /// <summary>
        /// True from Unregister until Registration_StateChanged reports a state other than
        /// Disposed, Registered, Error or Registering. While it is set, Call does not re-register
        /// unless the state has been unchanged for more than 30 seconds.
        /// </summary>
        private bool waitUnregister
        {
            get;
            set;
        } = false;
        /// <summary>
        /// Local address found by Register. Call writes it into the SDP origin line, so the first
        /// INVITE depends on Register having run.
        /// </summary>
        private IPAddress localAdress;

        /// <summary>
        /// Holds "stun", "upnp" or "no_nat" once InitAllDevice has run, or stays empty if no
        /// candidate was enabled. HandleNAT branches on the exact string.
        /// </summary>
        private String NatHandlingType = "";
        /// <summary>
        /// The lock allows recursion so that a thread already holding the write ticket can take it
        /// again when these methods nest inside one another.
        /// </summary>
        internal readonly VspLockerSlim Locker = new VspLockerSlim("SipCaller", LockRecursionPolicy.SupportsRecursion);
        /// <summary>
        /// A null setting throws ArgumentNullException before any state is built. The SIP stack is
        /// created here but not started; Register starts it. InitAllDevice makes a blocking STUN
        /// query, so constructing this object can wait on the network.
        /// </summary>
        internal SipCaller(CallerSetting callerSetting)
        {
            Setting = callerSetting ?? throw new ArgumentNullException("callerSetting");
            calls = new Dictionary<string, SipCall>();
            InitialSender = new Dictionary<string, SIP_RequestSender>();
            waitUnregister = false;
            SIPStack = new SIP_Stack
            {
                UserAgent = CallerName
            };
            // The stack's Error event is forwarded through this class's Error event, and
            // RequestReceived answers requests that the server starts on its own.
            SIPStack.Error += Stack_Error;
            SIPStack.RequestReceived += Stack_RequestReceived;

            // Maps numeric hangup causes to SIP status codes. ResponseReceived overwrites the
            // response's status code with the mapped value, and a cause missing from the map
            // becomes 500. For example, cause 17 becomes 486 and lands in the busy branch, while
            // cause 99 is not listed, becomes 500 and is reported as ServerError. The property is
            // static, so every new instance replaces the shared map with an identical one.
            AsteriskMessageCode = new ReadOnlyDictionary<int, int>(new Dictionary<int, int>
            {
                { 1,404 },{ 2,404 },{ 3,404 },{ 16,200 },{ 17,486 },{ 18,408 },{ 19,480},
                { 20,480 },{ 21,403 },{ 22,410 },{ 23,410 },{ 26,404 },{ 27,502 },
                { 28,484 },{ 29,501 },{ 31,480 },{ 34,503 },{ 38,503 },{ 41,503 },
                { 42,503 },{ 47,503 },{ 55,403 },{ 57,403 },{ 58,503 },{ 65,488 },
                { 70,488 },{ 79,501 },{ 87,403 },{ 88,503 },{ 102,504 },{ 111,500 },{ 127,500 }
            });

            // Runs last, after Setting is assigned, because it reads Setting.STUNServer.
            InitAllDevice();
        }

        /// <summary>
        /// Builds the candidate list stun, upnp, no_nat in that order and keeps the name of the
        /// first enabled item. Stun is disabled when the STUN result is Symmetric or UdpBlocked,
        /// and upnp is disabled when the router does not support UPnP.
        /// </summary>
        private void InitAllDevice()
        {
            UPnP = new UPnP_NAT_Client();
            // Defaults to UdpBlocked, so a failed or throwing STUN query disables the stun
            // candidate instead of leaving the result unset.
            STUN_Result stunResult = new STUN_Result(STUN_NetType.UdpBlocked, null);
            try
            {
                // Always queries port 3478 on the configured STUN server, from any local address
                // on a port the system chooses.
                stunResult = STUN_Client.Query(Setting.STUNServer, 3478, new IPEndPoint(IPAddress.Any, 0));
            }
            catch (Exception e)
            {
                Program.Log.Write(VspLogMessageType.Debug, "SIP: Не подключиться к STUN серверу.", e, false);
            }
            Program.Log.Write(VspLogMessageType.Debug, $"SIP: Тип сети {stunResult.NetType}, Поддержка Upnp {UPnP.IsSupported}");
            List<ItemStun> items = new List<ItemStun>();

            // Behind a symmetric NAT the public mapping differs for each destination, so a port
            // learned from the STUN server would not hold for the media peer. When UDP is blocked,
            // no mapping was learned at all.
            if (stunResult.NetType == STUN_NetType.Symmetric || stunResult.NetType == STUN_NetType.UdpBlocked)
            {
                ItemStun stunItem = new ItemStun { Name = "stun", Enabled = false };
                items.Add(stunItem);
            }
            else
            {
                ItemStun stunItem = new ItemStun { Name = "stun" };
                items.Add(stunItem);
            }

            if (UPnP.IsSupported)
            {
                ItemStun upnpItem = new ItemStun { Name = "upnp" };
                items.Add(upnpItem);
            }
            else
            {
                ItemStun upnpItem = new ItemStun { Name = "upnp", Enabled = false };
                items.Add(upnpItem);
            }

            // No_nat is added with no Enabled override as the last choice, used when neither stun
            // nor upnp is enabled.
            ItemStun no_natItem = new ItemStun { Name = "no_nat" };
            items.Add(no_natItem);

            // The first enabled item wins. If none is enabled, NatHandlingType stays empty, and
            // HandleNAT then finds public endpoints only when the RTP address is already public.
            foreach (var item in items)
            {
                if (item.Enabled)
                {
                    NatHandlingType = item.Name;
                    Program.Log.Write(VspLogMessageType.Debug, "SIP: NAT name " + item.Name);
                    break;
                }
            }
        }

        /// <summary>
        /// Проверить на соответствие конфигурации SIP аккаунта
        /// </summary>
        /// <param name="sipAccountDef"></param>
        /// <returns></returns>
        public bool IsEqualSetting(Data.SipAccountDef sipAccountDef)
        {
            // Compares each field pairwise with == and treats null and empty as the same value.
            // For example, a null Domain matches "", but "a" does not match "A". Protocol is
            // compared as an int, and every other field in the chain must also match for the
            // method to return true.
            if ((StringHelper.IsNullOrEmpty(Setting.AuthenticationName) && StringHelper.IsNullOrEmpty(sipAccountDef.AuthenticationName)) || Setting.AuthenticationName == sipAccountDef.AuthenticationName)
                if (Setting.CountThread == sipAccountDef.CountThread)
                    if ((StringHelper.IsNullOrEmpty(Setting.Domain) && StringHelper.IsNullOrEmpty(sipAccountDef.Domain)) || Setting.Domain == sipAccountDef.Domain)
                        if ((StringHelper.IsNullOrEmpty(Setting.Password) && StringHelper.IsNullOrEmpty(sipAccountDef.Password)) || Setting.Password == sipAccountDef.Password)
                            if ((int)Setting.Protocol == sipAccountDef.Protocol && Setting.Expires == sipAccountDef.Expires)
                                if ((StringHelper.IsNullOrEmpty(Setting.RegistarServer) && StringHelper.IsNullOrEmpty(sipAccountDef.RegistrarServer)) || Setting.RegistarServer == sipAccountDef.RegistrarServer)
                                    if ((StringHelper.IsNullOrEmpty(Setting.ProxyServer) && StringHelper.IsNullOrEmpty(sipAccountDef.ProxyServer)) || Setting.ProxyServer == sipAccountDef.ProxyServer)
                                        if ((StringHelper.IsNullOrEmpty(Setting.STUNServer) && StringHelper.IsNullOrEmpty(sipAccountDef.StunServer)) || Setting.STUNServer == sipAccountDef.StunServer)
                                            if ((StringHelper.IsNullOrEmpty(Setting.UserName) && StringHelper.IsNullOrEmpty(sipAccountDef.UserName)) || Setting.UserName == sipAccountDef.UserName)
                                                return true;
            // Reached as soon as any one of the nested comparisons fails.
            return false;
        }

        /// <summary>
        /// Выполняет определяемые приложением задачи, связанные с удалением, высвобождением или сбросом неуправляемых ресурсов.
        /// </summary>
        internal void Dispose()
        {
            // Both maps are cleared before the fields are nulled, so nothing else that still holds
            // a reference sees the old entries.
            calls.Clear();
            InitialSender.Clear();
            try
            {
                // Exceptions from disposing the stack are swallowed so the fields below are still
                // set to null.
                SIPStack.Dispose();
            }
            catch (Exception)
            {
            }

            calls = null;
            InitialSender = null;
            SIPStack = null;
        }


        /// <summary>
        /// Определить локальный IP адрес
        /// </summary>
        /// <returns></returns>
        private IPAddress GetLocalAdress()
        {
            // Connecting a UDP socket sends no packet, but it makes the operating system choose
            // the route and the local address toward the registrar. That address is read back from
            // LocalEndPoint. If anything fails, IPAddress.Any is returned, and Register treats
            // that as the server being unavailable.
            SIP_Uri uri = SIP_Uri.Parse("sip:" + Setting.RegistarServer);
            // Both values are fixed to UDP, so the later check for Udp is always true and one byte
            // is always sent.
            SocketType socketType = SocketType.Dgram;
            ProtocolType protocolType = ProtocolType.Udp;
            IPAddress res;

            using (Socket s = new Socket(AddressFamily.InterNetwork, socketType, protocolType))
            {
                // 5060 is the standard SIP port and is used when the registrar string has no port,
                // which SIP_Uri reports as -1.
                int port = 5060;
                if (uri.Port != -1)
                {
                    port = uri.Port;
                }

                try
                {
                    s.Connect(uri.Host, port);
                    if (protocolType == ProtocolType.Udp)
                    {
                        // Sends a single zero byte to the registrar. A host name that cannot be
                        // resolved throws at Connect, before this line runs.
                        s.Send(new byte[1]);
                    }

                    // After Connect, the socket's local end point carries the address the OS chose
                    // for that route.
                    res = (s.LocalEndPoint as IPEndPoint).Address;
                    ServiceHelper.CloseSafely(s);
                }
                catch (Exception)
                {
                    // This sentinel is the IPAddress.Any instance itself, which Register compares
                    // against.
                    res = IPAddress.Any;
                    Program.Log.Write(VspLogMessageType.Debug, "Не определить адрес SIP сервера. Сервер не доступен.");
                }
            };

            Program.Log.Write(VspLogMessageType.Debug, $"SIP: Локальный IP: {res.ToString()}");
            return res;
        }

        /// <summary>
        /// Определяет доступен ли порт
        /// </summary>
        /// <param name="port">порт</param>
        /// <returns></returns>
        private bool CheckAvailableServerPort(int port)
        {
            // A port counts as taken if any active TCP or UDP listener uses it, on any local
            // address. Established TCP connections that are not listening are not checked.
            bool isAvailable = true;

            IPGlobalProperties ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
            IPEndPoint[] tcpConnInfoArray = ipGlobalProperties.GetActiveTcpListeners();
            IPEndPoint[] udpConnInfoArray = ipGlobalProperties.GetActiveUdpListeners();
            if (tcpConnInfoArray.Where(c => c.Port == port).Count() > 0
                || udpConnInfoArray.Where(c => c.Port == port).Count() > 0)
            {
                isAvailable = false;
            }

            return isAvailable;
        }

        /// <summary>
        /// Определить свободный порт для передачи данных SIP протокола
        /// </summary>
        /// <returns></returns>
        private int GetFreeLocalPort()
        {
            // Random.Next excludes its upper bound, so ports come from 50000 to 50998. There is no
            // retry limit: the loop ends only when a free port is drawn.
            Random rnd = new Random();
            int port = rnd.Next(50000, 50999);
            while (!CheckAvailableServerPort(port))
                port = rnd.Next(50000, 50999);
            return port;
        }

        /// <summary>
        /// Выполняет отмену регистрации сервера SIP
        /// </summary>
        public void Unregister()
        {
            // The state becomes Unregistered at once, without waiting for the server.
            // waitUnregister is set only when a registration exists to unregister.
            registrationState = SIP_UA_RegistrationState.Unregistered;
            if (registration != null)
            {
                waitUnregister = true;
                registration.BeginUnregister(false);
            }
        }

        /// <summary>
        /// Выполняет регистрацию сервера SIP
        /// </summary>
        public void Register()
        {
            // The whole registration setup runs under the write lock, so it cannot interleave with
            // Call or with registration callbacks on other threads.
            using var lockTicket = LockTicket.Create(in Locker, LockTypeEnum.Write);
            try
            {
                IPAddress localIP = GetLocalAdress();
                localAdress = localIP;

                // IPAddress has no == overload, so this is a reference comparison. It matches
                // because GetLocalAdress returns the IPAddress.Any instance itself.
                if (localIP == IPAddress.Any)
                {
                    // Every known call, whatever its state, becomes ServerUnavailable, and a
                    // ChangeState event is raised for each one.
                    ChangeStateAllCall(SipCallStateEnum.ServerUnavailable);
                    return;
                }

                // The UDP and TCP bindings each draw their own random port on the local address.
                var bindInfo = new IPBindInfo[] {
                    new IPBindInfo(localIP.ToString(), BindInfoProtocol.UDP, localIP, GetFreeLocalPort()),
                    new IPBindInfo(localIP.ToString(), BindInfoProtocol.TCP, localIP, GetFreeLocalPort())};

                // Both ports are drawn afresh on every call, so the stack keeps its old bindings
                // only if the same address and ports come up again. The Count check comes before
                // indexing, so an empty binding list is always replaced.
                if (SIPStack.BindInfo.Count() == 0 || !SIPStack.BindInfo[0].Equals(bindInfo[0]) || !SIPStack.BindInfo[1].Equals(bindInfo[1]))
                    SIPStack.BindInfo = bindInfo;

                //--- Add credentials ---------------
                SIPStack.Credentials.Clear();
                // Clearing first leaves exactly one credential, built from the current settings.
                SIPStack.Credentials.Add(new NetworkCredential(Setting.AuthenticationName, Setting.Password, Setting.Domain));
                //-----------------------------------------

                //--- Set proxy -------------------
                SIPStack.ProxyServers.Clear();
                // A proxy is added only when ProxyServer has non-whitespace text. The "sip:"
                // prefix turns the host string into a SIP URI.
                if (!StringHelper.IsNullOrWhiteSpace(Setting.ProxyServer))
                {
                    SIP_Uri proxyServer = SIP_Uri.Parse("sip:" + Setting.ProxyServer);
                    SIPStack.ProxyServers.Add(proxyServer);
                }
                //-------------------------------------

                //Ensure stack is runnging
                SIPStack.Start();

                // Earlier registrations that are not yet disposed are disposed before a new one is
                // created, so repeated Register calls do not leave older registrations active.
                if (SIPStack.Registrations.Count() > 0)
                {
                    foreach (SIP_UA_Registration reg in SIPStack.Registrations)
                    {
                        if (!reg.IsDisposed)
                            reg.Dispose();
                    }
                }

                SIP_Uri uri = SIP_Uri.Parse("sip:" + Setting.RegistarServer);
                // The address of record is UserName@Domain, and the contact is UserName at the
                // local IP found above. Expires comes straight from the settings.
                registration = SIPStack.CreateRegistration(
                    uri,
                    Setting.UserName + "@" + Setting.Domain,
                    AbsoluteUri.Parse("sip:" + Setting.UserName + "@" + localIP.ToString()),
                    Setting.Expires);

                // The handler is attached before BeginRegister so the first state change is not
                // missed.
                registration.StateChanged += Registration_StateChanged;
                registration.BeginRegister(true);
            }
            catch (Exception e)
            {
                // Any setup failure marks every call RegisterError and then calls Unregister. That
                // sets the state to Unregistered, so the next Call will try Register again.
                ChangeStateAllCall(SipCallStateEnum.RegisterError);
                Unregister();
                Program.Log.Write(VspLogMessageType.Debug, "Ошибка запуска регистрации на сервере SIP: " + e.ToString());
            }
        }

        /// <summary>
        /// Requests the server starts on its own are answered by method: NOTIFY gets 200, INVITE
        /// gets 404, ACK gets no answer as SIP requires, and every other method gets 501. The log
        /// line runs for every method.
        /// </summary>
        private void Stack_RequestReceived(object sender, SIP_RequestReceivedEventArgs e)
        {
            if (e.Request.RequestLine.Method == SIP_Methods.NOTIFY)
            {
                ((SIP_Stack)sender).TransportLayer.SendResponse(SIPStack.CreateResponse(SIP_ResponseCodes.x200_Ok, e.Request));
            }
            else if (e.Request.RequestLine.Method == SIP_Methods.INVITE)
            {
                ((SIP_Stack)sender).TransportLayer.SendResponse(SIPStack.CreateResponse(SIP_ResponseCodes.x404_Not_Found, e.Request));
            }
            else if (e.Request.RequestLine.Method != SIP_Methods.ACK)
            {
                // Unlike the two branches above, this reply goes through the request's server
                // transaction rather than straight to the transport layer.
                e.ServerTransaction.SendResponse(SIPStack.CreateResponse(SIP_ResponseCodes.x501_Not_Implemented, e.Request));
            }

            Program.Log.Write(VspLogMessageType.Debug, "Получили входящее сообщение от сервера SIP: " + e.Request.RequestLine.Method);
        }

        /// <summary>
        /// Copies the registration's new state into registrationState, which also refreshes the
        /// timestamp on a change, and then dispatches on it. The final else covers Unregistered and
        /// any other state. It detaches this handler, moves every Calling call back to Wait so it
        /// can be dialled again after re-registration, and clears waitUnregister.
        /// </summary>
        private void Registration_StateChanged(object sender, EventArgs e)
        {
            using var lockTicket = LockTicket.Create(in Locker, LockTypeEnum.Write);
            try
            {
                SIP_UA_Registration reg = (SIP_UA_Registration)sender;
                // The cast assumes the sender is the SIP_UA_Registration this handler was attached
                // to in Register.
                registrationState = reg.State;
                if (reg.State == SIP_UA_RegistrationState.Disposed)
                    OnRegisterDisposed();
                else if (reg.State == SIP_UA_RegistrationState.Registered)
                {
                    OnRegistered();
                    Program.Log.Write(VspLogMessageType.Debug, "Зарегистрировались на сервере SIP");
                }
                else if (reg.State == SIP_UA_RegistrationState.Error)
                {
                    OnRegisterError();
                    // Unlike the Unregistered path, an Error marks every call RegisterError, not
                    // just those still Calling.
                    ChangeStateAllCall(SipCallStateEnum.RegisterError);
                    Program.Log.Write(VspLogMessageType.Debug, "Ошибка регистрации на сервере SIP");
                }
                else if (reg.State == SIP_UA_RegistrationState.Registering)
                {
                    OnRegistering();
                }
                else
                {
                    OnUnregistered();
                    // Detaching means later events from this registration object no longer reach
                    // this class.
                    reg.StateChanged -= Registration_StateChanged;
                    ChangeStateAllCalling(SipCallStateEnum.Wait);
                    waitUnregister = false;
                    Program.Log.Write(VspLogMessageType.Debug, "Закончилась регистрация на сервере SIP");
                }
            }
            catch (Exception e1)
            {
                // Any exception inside the dispatch, including one thrown by an event subscriber,
                // marks every call RegisterError.
                ChangeStateAllCall(SipCallStateEnum.RegisterError);
                Program.Log.Write(VspLogMessageType.Debug, "Ошибка регистрации на сервере SIP: " + e1.ToString());
            }
        }

        /// <summary>
        /// Изменить стутус всех звонков на заданное значение
        /// </summary>
        /// <param name="state">Статус звонка</param>
        private void ChangeStateAllCall(SipCallStateEnum state)
        {
            // Numbers are collected under lock(calls), and events are raised only after the lock
            // is released. A subscriber that calls back into this class therefore does not run
            // inside the dictionary lock. Each event carries the state passed in.
            List<string> PhoneNumbers = new List<string>();
            lock (calls)
            {
                foreach (KeyValuePair<string, SipCall> c in calls)
                {
                    c.Value.State = state;
                    PhoneNumbers.Add(c.Value.NumberPhone);
                }
            }

            foreach (string c in PhoneNumbers)
            {
                ChangeStateEventArg e = new ChangeStateEventArg(state, c);
                OnChangeState(e);
            }
        }

        /// <summary>
        /// Изменить статус всех звонков с состояния вызова
        /// </summary>
        /// <param name="state"></param>
        private void ChangeStateAllCalling(SipCallStateEnum state)
        {
            // Same two-phase pattern as ChangeStateAllCall, but only calls currently in Calling
            // are changed and reported.
            List<string> PhoneNumbers = new List<string>();
            lock (calls)
            {
                foreach (KeyValuePair<string, SipCall> c in calls)
                {
                    if (c.Value.State == SipCallStateEnum.Calling)
                    {
                        c.Value.State = state;
                        PhoneNumbers.Add(c.Value.NumberPhone);
                    }
                }
            }

            foreach (string c in PhoneNumbers)
            {
                ChangeStateEventArg e = new ChangeStateEventArg(state, c);
                OnChangeState(e);
            }
        }

        /// <summary>
        /// Изменить статус звонка на указанный номер телефона
        /// </summary>
        /// <param name="NumberPhone"></param>
        /// <param name="state"></param>
        private void ChangeStateCall(string NumberPhone, SipCallStateEnum state)
        {
            // An unknown number gets a new SipCall in the given state, with its Timeout event
            // wired to CallTimeOut. For a known number, the state and LastCallTime are updated.
            // Calling restarts the timeout and starts a fresh dialog list, and any other state
            // stops the timeout. No ChangeState event is raised here; callers raise it themselves.
            lock (calls)
            {
                if (!calls.TryGetValue(NumberPhone, out SipCall call))
                {
                    call = new SipCall(this, NumberPhone, state);
                    call.Timeout += CallTimeOut;
                    calls.Add(NumberPhone, call);
                }
                else
                {
                    call.State = state;
                    call.LastCallTime = DateTime.Now;

                    if (state == SipCallStateEnum.Calling)
                    {
                        call.StartTimeout();
                        call.Dialogs = new List<SIP_Dialog_Invite>();
                    }
                    else
                    {
                        call.StopTimeOut();
                    }
                }
            }
        }

        /// <summary>
        /// Сообещине выполнение таймаута набора номера
        /// </summary>
        /// <param name="sender"> объект отправитель</param>
        /// <param name="e">Параметры таймаута</param>
        private void CallTimeOut(object sender, TimeOutEventArg e)
        {
            // The order matters: Terminate first cancels the INVITE and frees the RTP session,
            // then the state becomes Timeout, and only then is the event raised. Subscribers
            // therefore see a call that is already stopped.
            Terminate(null, e.NumberPhone, false, false);
            Program.Log.Write(VspLogMessageType.Debug, "Прошел тайм-аут звонка...");
            ChangeStateCall(e.NumberPhone, SipCallStateEnum.Timeout);

            ChangeStateEventArg state = new ChangeStateEventArg(SipCallStateEnum.Timeout, e.NumberPhone);
            OnChangeState(state);
        }

        /// <summary>
        /// Прервать прозвон на указанный номер телефона
        /// </summary>
        /// <param name="NumberPhone">Номер телефона</param>
        public void CallBreak(string NumberPhone)
        {
            // Works for a number this class has never dialled: ChangeStateCall then creates an
            // entry directly in CallCancel.
            Terminate(null, NumberPhone, false, false);
            Program.Log.Write(VspLogMessageType.Debug, "Останавливаем звонок...");
            ChangeStateCall(NumberPhone, SipCallStateEnum.CallCancel);
            ChangeStateEventArg state = new ChangeStateEventArg(SipCallStateEnum.CallCancel, NumberPhone);
            OnChangeState(state);
        }

        /// <summary>
        /// Выполнить вызов по заданному номеру телефона
        /// </summary>
        /// <param name="NumberPhone"></param>
        public void Call(string NumberPhone)
        {
            // A null or blank number is ignored without any state change or event.
            if (StringHelper.IsNullOrWhiteSpace(NumberPhone))
                return;

            // Register takes the Locker itself, so it is only flagged here and run after the using
            // block below has released the ticket.
            bool register = false;
            using (var lockTicket = LockTicket.Create(in Locker, LockTypeEnum.Write))
            {
                // A number already in Calling is skipped, so a repeated request cannot start a
                // second INVITE to it.
                if (calls.TryGetValue(NumberPhone, out SipCall args) && args.State == SipCallStateEnum.Calling)
                {
                    Program.Log.Write(VspLogMessageType.Debug, $"Номер {NumberPhone} сейчас прозванивается - не будем его еще раз вызывать.");
                    return;
                }

                switch (registrationState)
                {
                    case SIP_UA_RegistrationState.Registered:
                        {
                            // CountCall counts entries in Calling. For example, with CountThread 2
                            // and two calls in Calling, a third number is stored as Wait and no
                            // INVITE is sent.
                            if (CountCall >= Setting.CountThread)
                            {
                                ChangeStateCall(NumberPhone, SipCallStateEnum.Wait);
                                Program.Log.Write(VspLogMessageType.Debug, $"Количество потоков превысили - добавим звонок на номер {NumberPhone} в очередь.");
                            }
                            else
                            {
                                Program.Log.Write(VspLogMessageType.Debug, $"Начали набор номера {NumberPhone}");

                                // Найти и поменять статус звонка, который мы собираемся начать выполнять
                                ChangeStateCall(NumberPhone, SipCallStateEnum.Calling);
                                try
                                {
                                    // Drops any RTP session left over from an earlier attempt on
                                    // this number before the new one is stored under the same key.
                                    ReleaseRtpSession(NumberPhone);
                                    RTP_MultimediaSession rtpMultimediaSession = new RTP_MultimediaSession(RTP_Utils.GenerateCNAME());
                                    RtpSessions[NumberPhone] = rtpMultimediaSession;
                                    RTP_Session rtpSession = CreateRtpSession(rtpMultimediaSession);
                                    // Null means every port pair tried by CreateRtpSession failed.
                                    // The throw sends the call to the CallError handling below.
                                    if (rtpSession == null)
                                    {
                                        throw new Exception("Calling not possible, RTP session failed to allocate IP end points.");
                                    }
                                    // SDP version 0. The origin uses the offer's hash code as the
                                    // session id, version 1, and the address found by Register.
                                    SDP_Message sdpOffer = new SDP_Message();
                                    sdpOffer.Version = "0";
                                    sdpOffer.Origin = new SDP_Origin(
                                        "-", sdpOffer.GetHashCode(),
                                        1, "IN",
                                        "IP4", localAdress.ToString());
                                    sdpOffer.SessionName = "SIP Call";
                                    // Start and stop times of 0 mark an unbounded session in SDP.
                                    sdpOffer.Times.Add(new SDP_Time(0, 0));
                                    // Port 0 is a placeholder; HandleNAT overwrites it with the
                                    // public RTP port.
                                    SDP_MediaDescription media = new SDP_MediaDescription(
                                        SDP_MediaTypes.audio, 0, 1, "RTP/AVP",
                                        (string[])null);
                                    // 0 and 8 are the static RTP payload types for PCMU and PCMA.
                                    // Both codecs run at 8000 Hz, matching the RTP clock used in
                                    // CreateRtpSession.
                                    var audioCodecs = new Dictionary<int, AudioCodec>()
                                    {
                                        { 0, new PCMU()},
                                        { 8, new PCMA() }
                                    };
                                    // HandleNAT sets the media port and connection address, and
                                    // may add an rport attribute. It returns false when no public
                                    // RTP or RTCP end point could be found.
                                    if (!HandleNAT(media, rtpSession))
                                    {
                                        throw new Exception("Calling not possible, because of NAT or firewall restrictions.");
                                    }
                                    foreach (var audio1 in audioCodecs)
                                    {
                                        // One rtpmap per codec, formed as the payload number, the
                                        // codec name and the codec's sample rate. The payload
                                        // number is also listed as a media format.
                                        media.Attributes.Add(new SDP_Attribute("rtpmap", audio1.Key + " " + audio1.Value.Name + "/" + audio1.Value.CompressedAudioFormat.SamplesPerSecond));
                                        media.MediaFormats.Add(audio1.Key.ToString());
                                    };

                                    // Asks for 20 ms packets and two-way audio.
                                    media.Attributes.Add(new SDP_Attribute("ptime", "20"));
                                    media.Attributes.Add(new SDP_Attribute("sendrecv", ""));
                                    // The RTP session and codecs travel with the media description
                                    // object; nothing in this class reads them back.
                                    media.Tags["rtp_session"] = rtpSession;
                                    media.Tags["audio_codecs"] = audioCodecs;
                                    sdpOffer.MediaDescriptions.Add(media);

                                    // The registrar string serves as the domain of the callee URI,
                                    // and its parsed host, without a port, serves as the domain of
                                    // the From URI.
                                    SIP_Uri uri = SIP_Uri.Parse("sip:" + Setting.RegistarServer);
                                    SIP_t_NameAddress to = new SIP_t_NameAddress("Equip",
                                        AbsoluteUri.Parse("sip:" + NumberPhone+ "@" + Setting.RegistarServer));

                                    SIP_Request inviteRequest = SIPStack.CreateRequest(SIP_Methods.INVITE, to,
                                        new SIP_t_NameAddress(CallerName, AbsoluteUri.Parse("sip:" + Setting.UserName + "@" + uri.Host)));

                                    inviteRequest.ContentType = "application/sdp";
                                    inviteRequest.Data = sdpOffer.ToByte();

                                    // Its completion handler detaches both event handlers. The
                                    // sender is stored so Terminate can cancel the INVITE later.
                                    SIP_RequestSender request = SIPStack.CreateRequestSender(inviteRequest);
                                    request.ResponseReceived += ResponseReceived;
                                    request.Completed += OnComplete;
                                    request.Start();

                                    InitialSender[NumberPhone] = request;
                                }
                                catch (Exception e)
                                {
                                    // Rolls back the RTP session and marks the call CallError. If
                                    // the exception came before the sender was stored,
                                    // InitialSender keeps no entry for this attempt.
                                    ReleaseRtpSession(NumberPhone);
                                    ChangeStateCall(NumberPhone, SipCallStateEnum.CallError);

                                    ChangeStateEventArg state = new ChangeStateEventArg(SipCallStateEnum.CallError, NumberPhone);
                                    OnChangeState(state);
                                    Program.Log.Write(VspLogMessageType.Debug, $"Ошибка запуска звонка на номер {NumberPhone} : " + e.ToString());
                                }
                            }
                        }
                        break;
                    default:
                        {
                            // In every state other than Registered, the number is parked as Wait
                            // until registration completes.
                            ChangeStateCall(NumberPhone, SipCallStateEnum.Wait);
                            // Registration starts now if the state is not Registering and no
                            // unregistration is pending. Otherwise it is forced only once the
                            // state has been unchanged for more than 30 seconds. For example,
                            // Registering for 40 s triggers Register again, while Registering for
                            // 10 s only logs.
                            if (registrationState != SIP_UA_RegistrationState.Registering && !waitUnregister)
                            {
                                register = true;
                                Program.Log.Write(VspLogMessageType.Debug, "Необходимо зарегистрироваться на сервере SIP.");
                            }
                            else if ((DateTime.Now - LastRegistrationStateTime).TotalSeconds > 30)
                            {
                                register = true;
                                if (waitUnregister)
                                {
                                    Program.Log.Write(VspLogMessageType.Debug, "Тайм-аут ожидания отмены регистрации на сервере SIP.");
                                }
                                else
                                {
                                    Program.Log.Write(VspLogMessageType.Debug, "Тайм-аут регистрации на сервере SIP.");
                                }
                            }
                            else if (waitUnregister)
                            {
                                Program.Log.Write(VspLogMessageType.Debug, "Находимся в процессе ожидания отмены регистрации на сервере SIP.");
                            }
                            else
                            {
                                Program.Log.Write(VspLogMessageType.Debug, "Находимся в процессе регистрации на сервере SIP.");
                            }
                        }
                        break;
                }
            }

            if (register)
            {
                // Runs outside the Locker block above.
                Register();
            }
        }

        ///<summary>Итого; финал</summary>
        ///<param name="sender">Sender object</param>
        ///<param name="e">Event Args</param>
        private void OnComplete(object sender, EventArgs e)
        {
            // Detaches both handlers so the finished sender no longer calls back. The sender
            // itself stays in InitialSender.
            using var lockTicket = LockTicket.Create(in Locker, LockTypeEnum.Write);
            try
            {
                ((SIP_RequestSender)sender).ResponseReceived -= new EventHandler<SIP_ResponseReceivedEventArgs>(ResponseReceived);
                ((SIP_RequestSender)sender).Completed -= new EventHandler(OnComplete);

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Получить ответ от SIP сервера
        /// </summary>
        /// <param name="sender">Объект отпралитель</param>
        /// <param name="e">Данные ответа</param>
        private void ResponseReceived(object sender, SIP_ResponseReceivedEventArgs e)
        {
            // First normalises the status code from a hangup cause, either a numeric cause header
            // or a Q.850 Reason, and handles 5xx at once. It then locates the dialog and number,
            // skips responses for numbers no longer Calling, and branches on the response class to
            // set the call state, ending with a ChangeState event.
            Program.Log.Write(VspLogMessageType.Debug, $"Получили входящее сообщение от сервера SIP с кодом {e.Response.StatusCode} {e.Response.ReasonPhrase}");
            try
            {
                SIP_HeaderField a = e.Response.Header.GetFirst("X-Asterisk-HangupCauseCode:");
                bool isAsterisk = false;
                int hungup = 0;
                if (a != null)
                {
                    Program.Log.Write(VspLogMessageType.Debug, "Работаем с asterisk...");

                    // Only a numeric header value takes effect. For example, cause 21 becomes 403,
                    // and the cause value itself is kept in hungup so the 403 branch can treat it
                    // as busy. A non-numeric value leaves the status code unchanged.
                    if (int.TryParse(a.Value, out hungup))
                    {
                        isAsterisk = true;

                        var val = 0;
                        if (AsteriskMessageCode.TryGetValue(hungup, out val))
                            e.Response.StatusCode = val;
                        else
                            e.Response.StatusCode = 500;

                        Program.Log.Write(VspLogMessageType.Debug, "Получили входящее сообщение от сервера Asterisk с кодом " + e.Response.StatusCode);
                    }
                }
                else if (e.Response.Reason != null && e.Response.Reason.Count > 0)
                {
                    // It's Cisco
                    var hangupCode = e.Response.Reason.GetAllValues().Where(c => c.Protocol.Contains("Q.850")).FirstOrDefault();
                    var val = 0;
                    if (hangupCode != null)
                    {
                        if (AsteriskMessageCode.TryGetValue(hangupCode.Cause, out val))
                            e.Response.StatusCode = val;
                        else
                            e.Response.StatusCode = 500;

                        Program.Log.Write(VspLogMessageType.Debug, "Получили входящее сообщение от сервера Cisco с кодом " + hangupCode.Cause);
                    }
                }

                // A 5xx status, whether original or mapped, marks the number ServerError, tears
                // the call down and returns. It does this before the stale-call check below, so it
                // applies even to a number that is no longer Calling. Any exception in this block
                // returns without raising an event.
                if (500 <= e.Response.StatusCode && e.Response.StatusCode < 600)
                {
                    try
                    {
                        string NumberPhone = e.Response.To.Address.Uri.Value.Split('@')[0];
                        if (!StringHelper.IsNullOrWhiteSpace(NumberPhone))
                        {
                            ChangeStateCall(NumberPhone, SipCallStateEnum.ServerError);
                            Terminate(null, NumberPhone, false, false);
                        }

                        ChangeStateEventArg s = new ChangeStateEventArg(SipCallStateEnum.ServerError, NumberPhone, e.Response.Warning.GetAllValues(), e.Response.Reason.GetAllValues());
                        OnChangeState(s);
                        return;
                    }
                    catch
                    {
                        return;
                    }
                }

                SIP_Dialog_Invite dialog = null;
                string NumberPhone2 = "";
                //на время обработки не будем обрабатывать события с данного адреса - так как могут появится лишние звонки
                if (((SIP_Message)e.Response).To.Tag != null)
                {
                    try
                    {
                        // If the dialog cannot be obtained, the exception is swallowed. The dialog
                        // stays null and the number is taken from the To URI instead.
                        dialog = (SIP_Dialog_Invite)e.GetOrCreateDialog;                      
                    }
                    catch
                    {

                    }
                
                    if (dialog != null && dialog.RemoteUri != null)
                        NumberPhone2 = dialog.RemoteUri.Value.Split('@')[0];
                    else
                        NumberPhone2 = e.Response.To.Address.Uri.Value.Split('@')[0];

                    // Провеярем, на сообщения в прозвоне, которые уже не активны
                    if (calls.TryGetValue(NumberPhone2, out SipCall call) && call.State != SipCallStateEnum.Calling)
                        return;
                }

                // Dialogs from provisional responses above 100 are stored so Terminate can end
                // them later. The calls indexer throws for a number missing from the dictionary,
                // and the outer catch turns that into CallError.
                if (e.Response.StatusCodeType == SIP_StatusCodeType.Provisional)
                {
                    if (dialog != null && e.Response.StatusCode > 100 && !StringHelper.IsNullOrWhiteSpace(NumberPhone2))
                    {
                        calls[NumberPhone2].Dialogs.Add(dialog);
                    }

                    if (e.Response.StatusCode == 180)
                    {
                        OnRinging(e);
                    }
                }
                // Final response - OK
                else if (e.Response.StatusCodeType == SIP_StatusCodeType.Success)
                {
                    // The answered dialog is terminated with a BYE, so the call ends as soon as it
                    // is answered. The other dialogs of the number are also terminated, the RTP
                    // session is released, and the number becomes CallOk.
                    Terminate(dialog, NumberPhone2, true, true);
                    OnCallOK(e);
                }
                // Final response - error
                else
                {
                    // Busy. For example, a hangup cause of 17 maps to 486 and arrives here.
                    // Without a number, CallEnd is raised; this is the only place that raises it.
                    if (e.Response.StatusCode == 486 || e.Response.StatusCode == 600)
                    {
                        // See remarks in MSDN requestSender_ResponseReceived for more info about 600 status
                        if (!StringHelper.IsNullOrWhiteSpace(NumberPhone2))
                        {
                            ChangeStateCall(NumberPhone2, SipCallStateEnum.CallBusy);
                        }
                        else
                        {
                            OnCallEnd(e);
                        }
                    }
                    else if (e.Response.StatusCode == 404 || e.Response.StatusCode == 485 || e.Response.StatusCode == 604)
                    {
                        // See remarks in MSDN requestSender_ResponseReceived for more info about 604 status
                        if (!StringHelper.IsNullOrWhiteSpace(NumberPhone2))
                        {
                            ChangeStateCall(NumberPhone2, SipCallStateEnum.UnDefinedPhoneNumber);
                        }
                        else
                        {
                            OnCallError(e);
                        }
                    }
                    else if (e.Response.StatusCode == 408 || e.Response.StatusCode == 480 || e.Response.StatusCode == 483)
                    {
                        // See remarks in MSDN requestSender_ResponseReceived for more info about 483 status
                        if (!StringHelper.IsNullOrWhiteSpace(NumberPhone2))
                        {
                            // Reason texts are matched as case-sensitive substrings, and the first
                            // phrase found in this order decides the state.
                            var allResolve = e.Response.Reason.GetAllValues();
                            if (allResolve.Where(c => !StringHelper.IsNullOrWhiteSpace(c.Text) && c.Text.Contains("Temporarily not available")).Count() > 0)
                            {
                                ChangeStateCall(NumberPhone2, SipCallStateEnum.TemporarilyUnavailable);
                            }
                            else if (allResolve.Where(c => !StringHelper.IsNullOrWhiteSpace(c.Text) && c.Text.Contains("No money left")).Count() > 0)
                            {
                                ChangeStateCall(NumberPhone2, SipCallStateEnum.NoMoneyLeft);
                            }
                            else if (allResolve.Where(c => !StringHelper.IsNullOrWhiteSpace(c.Text) && c.Text.Contains("Invalid Phone Number")).Count() > 0)
                            {
                                ChangeStateCall(NumberPhone2, SipCallStateEnum.InvalidPhoneNumber);
                            }
                            else
                            {
                                ChangeStateCall(NumberPhone2, SipCallStateEnum.NoUserResponse);
                            }
                        }
                        else
                        {
                            OnCallError(e);
                        }
                    }
                    else if (e.Response.StatusCode == 401 || e.Response.StatusCode == 403 || e.Response.StatusCode == 407 || e.Response.StatusCode == 603)
                    {
                        // See remarks in MSDN requestSender_ResponseReceived for more info about 603 status
                        if (!StringHelper.IsNullOrWhiteSpace(NumberPhone2))
                        {
                            var allResolve = e.Response.Reason.GetAllValues();
                            // A cause of 21, from a Reason header or from the numeric cause
                            // header, is busy, not rejected. Because the map turns 21 into 403, a
                            // cause-21 response always lands in this branch.
                            if (allResolve.Where(c => c.Cause == 21).Count() > 0 || (isAsterisk && hungup == 21))
                            {
                                ChangeStateCall(NumberPhone2, SipCallStateEnum.CallBusy);
                            }
                            else if (allResolve.Where(c => c.Cause == 55).Count() > 0)
                            {
                                ChangeStateCall(NumberPhone2, SipCallStateEnum.CallRejected);
                            }
                            else if (allResolve.Where(c => c.Cause == 229 || c.Cause == 219).Count() > 0)
                            {
                                // Causes 229 and 219 are not in the map, so they reach this branch
                                // only from a Reason header on a 401, 403, 407 or 603 response.
                                ChangeStateCall(NumberPhone2, SipCallStateEnum.ToManyCalls);
                            }
                            else
                            {
                                ChangeStateCall(NumberPhone2, SipCallStateEnum.CallRejected);
                            }
                        }
                        else
                        {
                            OnCallError(e);
                        }
                    }
                    else if (e.Response.StatusCode == 606)
                    {
                        // See remarks in MSDN requestSender_ResponseReceived for more info about 606 status.
                        if (!StringHelper.IsNullOrWhiteSpace(NumberPhone2))
                        {
                            ChangeStateCall(NumberPhone2, SipCallStateEnum.NotAcceptable);
                        }
                        else
                        {
                            OnCallError(e);
                        }
                    }
                    else if (e.Response.StatusCode == 487 || e.Response.StatusCode == 481)
                    {
                        if (!StringHelper.IsNullOrWhiteSpace(NumberPhone2))
                        {
                            // Terminating a number with a pending INVITE cancels it, and its final
                            // reply can arrive here. If that reply carries a To tag and the number
                            // is no longer Calling, the stale-call check has already returned.
                            ChangeStateCall(NumberPhone2, SipCallStateEnum.CallCancel);
                        }
                        else
                        {
                            OnCallError(e);
                        }
                    }
                    else
                    {
                        if (!StringHelper.IsNullOrWhiteSpace(NumberPhone2))
                        {
                            ChangeStateCall(NumberPhone2, SipCallStateEnum.AnotherError);
                        }
                        else
                        {
                            OnCallError(e);
                        }
                    }

                    // Every non-2xx final response ends the number's dialogs without sending BYE
                    // and frees its RTP session.
                    Terminate(dialog, NumberPhone2, false, false);
                }

                // Добавляем информацию о разговоре
                ChangeStateEventArg state = new ChangeStateEventArg(GetCallState(NumberPhone2), NumberPhone2, e.Response.Warning.GetAllValues(), e.Response.Reason.GetAllValues());
                // The event carries the state now stored for the number. That is Calling for
                // provisional replies, and None when no number was found, because GetCallState("")
                // finds no entry.
                OnChangeState(state);
            }
            catch (Exception e1)
            {
                // Any failure while handling the response is reported through CallError with the
                // original response arguments.
                OnCallError(e);
                Program.Log.Write(VspLogMessageType.Debug, "Ошибка при приеме сообщения от сервера SIP: " + e1.ToString());
            }
        }

        /// <summary>
        /// Прервать и закончить звонок
        /// </summary>
        /// <param name="dialog">Объект диалога</param>
        /// <param name="NumberPhone">Номер телефона</param>
        /// <param name="sendBye">Передать сообщение, что мы отбиваемся</param>
        /// <param name="changeState">Принудительно изменить статус на CallOk на заданном номере телефона</param>
        private void Terminate(SIP_Dialog_Invite dialog, string NumberPhone, bool sendBye, bool changeState)
        {
            // Under the write lock, it first terminates the given dialog, then every other dialog
            // of the number that is not disposed. It then stops the timeout, clears the dialog
            // list, releases the RTP session and cancels the stored INVITE sender. An exception
            // stops the remaining steps and is only logged.
            using (var lockTicket = LockTicket.Create(in Locker, LockTypeEnum.Write))
            {
                try
                {
                    if (dialog != null)
                    {
                        dialog.Terminate("Call Break.", sendBye);
                    }

                    if (!StringHelper.IsNullOrWhiteSpace(NumberPhone))
                    {
                        if (calls.TryGetValue(NumberPhone, out SipCall call))
                        {
                            // When dialog is null, every stored dialog is terminated. When dialog
                            // is given, it is skipped here because it was already terminated
                            // above.
                            foreach (SIP_Dialog_Invite invite in call.Dialogs) //Не совпадают вызовы
                                if (dialog == null || ((dialog != null) && !invite.Equals(dialog)))
                                    if (invite.State != SIP_DialogState.Disposed)
                                    {
                                        invite.Terminate("Call Break.", sendBye);                            
                                    }
                            call.StopTimeOut();
                            call.Dialogs.Clear();
                        }

                        ReleaseRtpSession(NumberPhone);

                        if (InitialSender.ContainsKey(NumberPhone))
                        {
                            InitialSender[NumberPhone].Cancel();
                        }

                        Program.Log.Write(VspLogMessageType.Debug, $"Остановили звонок на номер {NumberPhone}");
                    }
                }
                catch
                {
                    Program.Log.Write(VspLogMessageType.Debug, "Невозможно остановить звонок...");
                }
            }

            // Runs after the lock is released. Only the 2xx path passes true, which records
            // CallOk.
            if (changeState)
                ChangeStateCall(NumberPhone, SipCallStateEnum.CallOk);
        }

        /// <summary>
        /// Прервать все звонки на SIP сервере
        /// </summary>
        private void TerminateAll()
        {
            // Ends every early dialog without BYE, stops all timeouts and cancels every stored
            // INVITE. Unlike Terminate, it does not release RTP sessions or change any state. Any
            // exception silently stops the remaining work.
            using var lockTicket = LockTicket.Create(in Locker, LockTypeEnum.Write);
            try
            {
                foreach (KeyValuePair<string, SipCall> c in calls)
                {
                    SipCall call = c.Value;
                    // ToArray takes a snapshot of the list before terminating its dialogs.
                    foreach (SIP_Dialog_Invite invite in call.Dialogs.ToArray())
                        if (invite.State != SIP_DialogState.Disposed)
                        {
                            invite.Terminate("All early dialogs are considered terminated upon reception of the non-2xx final response. (RFC 3261 13.2.2.3)", false);
                        }
                    call.StopTimeOut();
                    call.Dialogs.Clear();
                }

                foreach (KeyValuePair<string, SIP_RequestSender> c in InitialSender)
                {
                    c.Value.Cancel();
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Возвращает информацию из статистики о звонке
        /// </summary>
        /// <param name="phoneNumber"></param>
        /// <returns></returns>
        public SipCall FindCall(string phoneNumber)
        {
            // Returns null for an unknown number. It reads the dictionary without taking a lock.
            if (!calls.TryGetValue(phoneNumber, out SipCall call))
                return null;

            return call;
        }

        /// <summary>
        /// Получить статус звонка по номер телефона
        /// </summary>
        /// <param name="PhoneNumber"></param>
        /// <returns></returns>
        public SipCallStateEnum GetCallState(string PhoneNumber)
        {
            // None means the number is not in the dictionary, which is also the case for an empty
            // string.
            if (calls.TryGetValue(PhoneNumber, out SipCall call))
                return call.State;
            return SipCallStateEnum.None;
        }

        /// <summary>
        /// Закончить процедуру вызова
        /// </summary>
        /// <param name="PhoneNumber">Номер телефона</param>
        public void RemoveCall(string PhoneNumber)
        {
            // A number still Calling keeps its entry. Unknown numbers are ignored.
            lock (calls)
            {
                if (calls.TryGetValue(PhoneNumber, out SipCall call) && call != null && call.State != SipCallStateEnum.Calling)
                {
                    calls.Remove(PhoneNumber);
                }
            }
        }

        /// <summary>
        /// Закончить процедуру вызова всех номера
        /// </summary>
        public void RemoveAllEndCall()
        {
            // Intended to drop every entry that is not Calling, under the same dictionary lock as
            // the other bulk helpers.
            lock (calls)
            {
                foreach (KeyValuePair<string, SipCall> call in calls)
                {
                    if (call.Value.State != SipCallStateEnum.Calling)
                    {
                        calls.Remove(call.Key);
                    }
                }
            }
        }

        /// <summary>
        /// Raised with this object as the sender, carrying the stack's ExceptionEventArgs
        /// unchanged.
        /// </summary>
        public event EventHandler Error;

        private void Stack_Error(object sender, ExceptionEventArgs e)
        {
            if (Error != null)
            {
                Error(this, e);
            }
        }

        #region Events

        /// <summary>
        /// Событие происходит, когда выполняется запрос на отмену регистрации на сервере SIP
        /// </summary>
        public event EventHandler RegisterDisposed;

        private void OnRegisterDisposed()
        {
            // Each On* method raises its event with this object as the sender. The
            // null-conditional call makes raising safe when there are no subscribers.
            RegisterDisposed?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Событие происходит, когда выполняется успешное завершение регистрации на сервере SIP
        /// </summary>
        public event EventHandler Registered;

        private void OnRegistered()
        {
            Registered?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Событие проиходит, когда выполняется ошибка к подключению к серверу SIP
        /// </summary>
        public event EventHandler RegisterError;

        private void OnRegisterError()
        {
            RegisterError?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Событие происходит, когда выполняется начало процедуры регистрации на сервере SIP
        /// </summary>
        public event EventHandler Registering;

        private void OnRegistering()
        {
            Registering?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Событие происходит, когда выполнена отмена регистрации на сервере SIP
        /// </summary>
        public event EventHandler Unregistered;

        private void OnUnregistered()
        {
            Unregistered?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Событие происходит, когда происходит изменение состояния звонка
        /// </summary>
        public event EventHandler<ChangeStateEventArg> ChangeState;

        private void OnChangeState(ChangeStateEventArg response)
        {
            // This is the main channel for per-number outcomes. Every state change in this class
            // is reported here except state-only updates made through ChangeStateCall.
            ChangeState?.Invoke(this, response);
        }

        /// <summary>
        /// Событие, когда идет прозвон на указанный номер
        /// </summary>
        public event EventHandler<SIP_ResponseReceivedEventArgs> Ringing;

        private void OnRinging(SIP_ResponseReceivedEventArgs response)
        {
            // Raised only for a 180 response that passed the stale-call check.
            Ringing?.Invoke(this, response);
        }

        /// <summary>
        /// Событие успешного закрытия звонка
        /// </summary>
        public event EventHandler<SIP_ResponseReceivedEventArgs> CallOK;

        private void OnCallOK(SIP_ResponseReceivedEventArgs response)
        {
            // Raised after the answered call has already been terminated and marked CallOk.
            CallOK?.Invoke(this, response);
        }

        /// <summary>
        /// Событие выполняется, когда статус звонка найден не был
        /// </summary>
        public event EventHandler<SIP_ResponseReceivedEventArgs> CallError;

        private void OnCallError(SIP_ResponseReceivedEventArgs response)
        {
            // Raised for final errors without a resolvable number, and for any exception while
            // handling a response.
            CallError?.Invoke(this, response);
        }

        /// <summary>
        /// Событие выполняет когда необходимо завершить прозвон по указанному номеру
        /// </summary>
        public event EventHandler<SIP_ResponseReceivedEventArgs> CallEnd;

        private void OnCallEnd(SIP_ResponseReceivedEventArgs response)
        {
            CallEnd?.Invoke(this, response);
        }


        #endregion

        #region Other

        /// <summary>
        /// Static with a private setter, so only the constructor fills it, and all instances share
        /// the latest copy.
        /// </summary>
        private static ReadOnlyDictionary<int, int> AsteriskMessageCode { get; set; }
        #endregion
        /// <summary>
        /// The entry is removed before the session is disposed. An unknown number is a no-op. It
        /// takes no lock of its own; Call and Terminate call it while holding the Locker.
        /// </summary>
        private void ReleaseRtpSession(string NumberPhone)
        {
            if (RtpSessions.TryGetValue(NumberPhone, out RTP_MultimediaSession session))
            {
                RtpSessions.Remove(NumberPhone);
                session.Dispose();
            }
        }

        /// <summary>
        /// Binds to the first IPv4 address of the local host, which can differ from the address
        /// Register found toward the registrar. RTP uses an even port and RTCP the port above it,
        /// with an 8000 Hz clock.
        /// </summary>
        private RTP_Session CreateRtpSession(RTP_MultimediaSession rtpMultimediaSession)
        {
            const int INCREMENT = 2;
            const int MAX_TRIES = 100;
            const int STARTING_RTP_PORT = 12000;

            if (rtpMultimediaSession == null)
            {
                throw new ArgumentNullException("rtpMultimediaSession");
            }

            IPAddress localIP = null;
            foreach (IPAddress ip in Dns.GetHostAddresses(""))
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    localIP = ip;
                    break;
                }
            }
            if (localIP == null)
            {
                throw new Exception("None of the network connection is available.");
            }

            int port = STARTING_RTP_PORT;
            // The index grows by 2 up to 100, so there are 50 attempts. For example, if
            // 12000/12001 fails the next try is 12002/12003, and the last is 12098/12099.
            for (int index = 0; index < MAX_TRIES; index += INCREMENT)
            {
                try
                {
                    return rtpMultimediaSession.CreateSession(new RTP_Address(localIP, port, port + 1),
                            new RTP_Clock(1, 8000));
                }
                catch
                {
                    port += INCREMENT;
                }
            }

            // Reached only when all 50 attempts threw.
            return null;
        }
        /// <summary>
        /// Works out the public RTP and RTCP end points to advertise and writes them into the media
        /// description. A public local address is used directly, whatever the NAT mode. Stun asks
        /// the STUN server through the RTP session. Upnp reuses or adds router port mappings.
        /// Returns true only when both end points are known.
        /// </summary>
        private bool HandleNAT(SDP_MediaDescription mediaStream, RTP_Session rtpSession)
        {
            if (mediaStream == null)
            {
                throw new ArgumentNullException("mediaStream");
            }
            if (rtpSession == null)
            {
                throw new ArgumentNullException("rtpSession");
            }

            IPEndPoint rtpPublicEndPoint = null;
            IPEndPoint rtcpPublicEndPoint = null;

            // Machine in LAN with public IP
            if (!Net_Utils.IsPrivateIP(rtpSession.LocalEP.IP))
            {
                rtpPublicEndPoint = rtpSession.LocalEP.RtpEP;
                rtcpPublicEndPoint = rtpSession.LocalEP.RtcpEP;
            }
            // No NAT
            else if (NatHandlingType == "no_nat")
            {
                rtpPublicEndPoint = rtpSession.LocalEP.RtpEP;
                rtcpPublicEndPoint = rtpSession.LocalEP.RtcpEP;
            }
            else if (NatHandlingType == "stun")
            {
                rtpSession.StunPublicEndPoints(Setting.STUNServer, 3478, out rtpPublicEndPoint, out rtcpPublicEndPoint);
            }
            else if (NatHandlingType == "upnp" && UPnP.IsSupported)
            {
                try
                {
                    // Query existing mappings
                    UPnP_NAT_Map[] mappings = UPnP.GetPortMappings();
                    // A mapping is reused only if it is enabled, uses UDP and points at exactly
                    // the local RTP (or RTCP) address and port.
                    UPnP_NAT_Map rtpPort = mappings.FirstOrDefault(it => 
                            it.Enabled && 
                            it.Protocol == "UDP" &&
                            it.InternalHost == rtpSession.LocalEP.RtpEP.Address.ToString() &&
                            it.InternalPort == rtpSession.LocalEP.RtpEP.Port);

                    UPnP_NAT_Map rtcpPort = mappings.FirstOrDefault(it =>
                            it.Enabled &&
                            it.Protocol == "UDP" &&
                            it.InternalHost == rtpSession.LocalEP.RtcpEP.Address.ToString() &&
                            it.InternalPort == rtpSession.LocalEP.RtcpEP.Port);

                    int rtpPublicPort;
                    int rtcpPublicPort;
                    // Use external mapping
                    if (rtpPort != null && rtcpPort != null)
                    {
                        // Both existing mappings must be found; if only one is found, new mappings
                        // are added for both.
                        rtpPublicPort = Convert.ToInt32(rtpPort.ExternalPort);
                        rtcpPublicPort = Convert.ToInt32(rtcpPort.ExternalPort);
                    }
                    // Add mapping for local RTP and RTCP end point
                    else
                    {
                        // New public ports start at the local ports. Both move up by 2 whenever
                        // either collides with an existing external port, and the scan repeats.
                        // For example, local 12000/12001 with 12001 already mapped moves to
                        // 12002/12003 and checks again.
                        rtpPublicPort = rtpSession.LocalEP.RtpEP.Port;
                        rtcpPublicPort = rtpSession.LocalEP.RtcpEP.Port;
                        bool foundFreePort;
                        do
                        {
                            foundFreePort = false;
                            foreach (UPnP_NAT_Map map in mappings)
                            {
                                if (Convert.ToInt32(map.ExternalPort) == rtpPublicPort ||
                                    Convert.ToInt32(map.ExternalPort) == rtcpPublicPort)
                                {
                                    rtpPublicPort += 2;
                                    rtcpPublicPort += 2;
                                    foundFreePort = true;
                                    break;
                                }
                            }
                        } while (foundFreePort);

                        // The mapping lease is 0 and no remote host is given. Both mappings point
                        // at the local RTP and RTCP end points.
                        UPnP.AddPortMapping(
                            true,
                            "LS RTP",
                            "UDP",
                            null,
                            rtpPublicPort,
                            rtpSession.LocalEP.RtpEP,
                            0);

                        UPnP.AddPortMapping(
                            true,
                            "LS RTCP",
                            "UDP",
                            null,
                            rtcpPublicPort,
                            rtpSession.LocalEP.RtcpEP,
                            0);

                        Program.Log.Write(VspLogMessageType.Debug, $"SIP: Добавили проброс UDP порта {rtpPublicPort} => {rtpSession.LocalEP.RtpEP}");
                        Program.Log.Write(VspLogMessageType.Debug, $"SIP: Добавили проброс UDP порта {rtcpPublicPort} => {rtpSession.LocalEP.RtcpEP}");
                    }

                    // Get external IP
                    IPAddress publicIP = UPnP.GetExternalIPAddress();
                    rtpPublicEndPoint = new IPEndPoint(publicIP, rtpPublicPort);
                    rtcpPublicEndPoint = new IPEndPoint(publicIP, rtcpPublicPort);

                    // Save mapping info for later removal
                    mediaStream.Tags.Add("upnp_rtp_map", new UPnP_NAT_Map(true, "UDP", "", rtpPublicPort.ToString(), rtpSession.LocalEP.IP.ToString(), rtpSession.LocalEP.RtpEP.Port, "LS RTP", 0));
                    mediaStream.Tags.Add("upnp_rtcp_map", new UPnP_NAT_Map(true, "UDP", "", rtcpPublicPort.ToString(), rtpSession.LocalEP.IP.ToString(), rtpSession.LocalEP.RtcpEP.Port, "LS RTCP", 0));
                }
                catch
                {
                    Program.Log.Write(VspLogMessageType.Error, $"SIP: Не удалось проборсить порты используя UPnP.");
                    rtpPublicEndPoint = rtpSession.LocalEP.RtpEP;
                    rtcpPublicEndPoint = rtpSession.LocalEP.RtcpEP;
                }
            }

            // Ports log as empty when an end point is still null.
            Program.Log.Write(VspLogMessageType.Debug, $"SIP: rtpPublicPort = {rtpPublicEndPoint?.Port} rtcpPublicPort = {rtcpPublicEndPoint?.Port}");
            if (rtpPublicEndPoint != null && rtcpPublicEndPoint != null)
            {
                // The media line's port becomes the public RTP port.
                mediaStream.Port = rtpPublicEndPoint.Port;

                // RTP and RTCP symmetric RTP port all data goes to RTP port.
                if (rtpPublicEndPoint.Port + 1 != rtcpPublicEndPoint.Port)
                {
                    // Find and remove 'rport' from SDP
                    for (int i = 0; i < mediaStream.Attributes.Count; i++)
                    {
                        // Any earlier rport attribute is removed, with i stepped back so the
                        // element that shifts into the removed slot is checked too. A single rport
                        // with the public RTCP port is then added. For example, public ports 40000
                        // and 40005 give rport 40005.
                        if (string.Equals(mediaStream.Attributes[i].Name, "rport", StringComparison.InvariantCultureIgnoreCase))
                        {
                            mediaStream.Attributes.RemoveAt(i);
                            i--;
                        }
                    }

                    // Add correct 'rport' to SDP
                    mediaStream.Attributes.Add(new SDP_Attribute("rport", rtcpPublicEndPoint.Port.ToString()));
                }

                // The connection line advertises the public RTP address.
                mediaStream.Connection = new SDP_Connection("IN", "IP4", rtpPublicEndPoint.Address.ToString());

                return true;
            }

            // False when either end point is missing. That happens, for example, when
            // NatHandlingType is empty with a private address, or when the STUN lookup leaves an
            // end point null. Call then reports CallError.
            return false;
        }
    }
}
