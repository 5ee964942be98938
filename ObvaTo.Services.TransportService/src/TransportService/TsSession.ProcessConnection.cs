/*
 * Starts a session's link to its equipment according to the group connection type: it opens listen
 * sockets, dials over SIP, opens serial ports or a USB device, or begins WebSocket and socket
 * connects. LetsProcessConnection either moves the session to its next state, calls
 * DoPresentConnection, records an Error, or calls UpdateLastTransaction and leaves the state as it
 * was. Shared ports and SIP accounts are reserved through the TransportServiceTaskBag, and the
 * Get/CheckReady… and TryStartCallNext… helpers fall back to other accounts, modems or numbers.
 * Asynchronous callbacks for USB, WebSocket and sockets take the session's write lock before
 * touching InputStream, ClientSocket or Error.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Net.Sockets;
using ProtocolType = System.Net.Sockets.ProtocolType;
using System.Text;
using DevExpress.Xpo;
using LibUsbDotNet.Main;
using LumiSoft.Net;
using LumiSoft.Net.SIP.Stack;
using SuperSocket.ClientEngine;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using ObvaTo.Drivers;
using WebSocket4Net;

#pragma warning disable 1591

namespace ObvaTo.Services.TransportService {
	/// <summary>
	/// Сессия
	/// </summary>
	partial class TsSession:IDisposable {
		/// <summary>
		/// Each case ends with exactly one outcome: a new State, DoPresentConnection, a set Error,
		/// or UpdateLastTransaction with State left unchanged. Every `break` inside a case,
		/// including those inside `using` and `try`, leaves the switch early. An inner switch is
		/// the exception: there, `break` ends only the inner switch.
		/// </summary>
		private void LetsProcessConnection(TransportServiceTaskBag bag) {
			// Both values are reset on every pass, so nothing carries over from an earlier
			// connection attempt.
			ResetError = ErrorEnum.Ok;
			ModemBreakState = ModemBreakStateEnum.Unknown;
			switch (GroupConnection.Type) {
				case ConnectionTypeEnum.IKTS1_TCP_Server:
					// A listening server needs a configured port, and the IKTS_DoNotUseUDP flag
					// rules this path out. Either case ends with Err113_NoNetworkPort.
					if (!GroupConnection.NetworkPort.HasValue || GroupConnection.Properties.HasFlag(DbGroupConnectionPropertyEnum.IKTS_DoNotUseUDP)) {
						Error = ErrorEnum.Err113_NoNetworkPort;
						break;
					} else {
						// The listen socket is opened through the shared transport task, which
						// gets this session. Any failure to open it ends the attempt with Err137.
						if (!Program.ServiceCore.TransportTask!.OpenListenSocket(GroupConnection.NetworkPort.Value, this)) {
							Error = ErrorEnum.Err137;
							break;
						}
						State = TsSessionStateEnum.ConnectSendRequest;
					}
					break;
				// These types need no transport setup here, so the session moves straight to
				// sending its connect request.
				case ConnectionTypeEnum.IKTS1_TCP_Client:
				case ConnectionTypeEnum.IKTS3_TCP_Client:
				case ConnectionTypeEnum.IKTS3_HTTP_Client:
				case ConnectionTypeEnum.Komandor_TCP_Client:
				case ConnectionTypeEnum.LoRa2_TCP_Client:
				case ConnectionTypeEnum.Sportived_TCP_Client:
				case ConnectionTypeEnum.NoTransport:
				case ConnectionTypeEnum.Lira_TCP_Client:
				case ConnectionTypeEnum.VEGA_LoRa_TCP_Client:
				case ConnectionTypeEnum.Neva_AM_8x2:
				case ConnectionTypeEnum.RTU_8:
				case ConnectionTypeEnum.IKTS3_TCP_Server:
				case ConnectionTypeEnum.RemoteObject_TCP_Client:
				case ConnectionTypeEnum.VD_LoRa_TCP_Client:
				case ConnectionTypeEnum.Sigur_TCP_Client:
				case ConnectionTypeEnum.RTU325_TCP_Client:
				case ConnectionTypeEnum.FirstStringEqualsNumber_TCP_Client:
					State = TsSessionStateEnum.ConnectSendRequest;
					break;
				// All SIP types share one dialling path. IKTS1_SMS_SIP_Client also opens a listen
				// socket first, with the same port checks as the TCP server case.
				case ConnectionTypeEnum.SmsRS_SIP:
				case ConnectionTypeEnum.IKTS1_SMS_SIP:
				case ConnectionTypeEnum.IKTS3_SMS_SIP:
				case ConnectionTypeEnum.FirstStringEqualsNumber_SMS_SIP:
				case ConnectionTypeEnum.RTU325_SMS_SIP:
				case ConnectionTypeEnum.Sigur_SIP:
				case ConnectionTypeEnum.VEGA2_SMS_SIP:
				case ConnectionTypeEnum.IKTS1_SMS_SIP_Client:
				case ConnectionTypeEnum.RTU_325_SIP_Client:
					if (GroupConnection.Type == ConnectionTypeEnum.IKTS1_SMS_SIP_Client) {
						if (!GroupConnection.NetworkPort.HasValue || GroupConnection.Properties.HasFlag(DbGroupConnectionPropertyEnum.IKTS_DoNotUseUDP)) {
							Error = ErrorEnum.Err113_NoNetworkPort;
							break;
						}

						if (!Program.ServiceCore.TransportTask!.OpenListenSocket(GroupConnection.NetworkPort.Value, this)) {
							Error = ErrorEnum.Err137;
							break;
						}
					}

					// A blank number is caught early, before any SIP account is reserved.
					if (StringHelper.IsNullOrWhiteSpace(ActivePhoneNumber)) {
						Program.Log.Write(VspLogMessageType.Debug, "Ошибка 56");
						Error = ErrorEnum.Err56;
						break;
					}
					
					//Проверка свободна ли какая-нибудь учётная запись.
					if (UsedSipAccount is null) {
						// An account is reserved only once per session. Later passes reuse
						// UsedSipAccount and skip this lookup.
						var res = GetReadySipPortToConnect(bag, this, out var sip);
						// INFORM_CommOperatorConnectCall leaves State unchanged and only refreshes
						// the last-transaction time. Any result other than
						// INFORM_CommOperatorReady becomes the session error.
						if (res == ErrorEnum.INFORM_CommOperatorConnectCall) {
							UpdateLastTransaction();
							break;
						}

						if (res != ErrorEnum.INFORM_CommOperatorReady) {
							Error = res;
							break;
						}

						UsedSipAccount = sip;
					}

					// The bag holds one shared usage record per account id, and its Caller is
					// reused by every session that picks the same account.
					var bindSipAccount = bag.GetSipAccountUsing(UsedSipAccount!.Id);
					try {
						// The first session to use the account creates its caller. Its state and
						// error events go to the transport task's SIP handlers, not to this
						// session.
						if (bindSipAccount.Caller is null) {
							//первоначальное создание для SIP
							Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. SIP: \"{UsedSipAccount.Name}\" - инициализация аккаунта.");
							var sipCaller = new SipCaller(new CallerSetting(
								UsedSipAccount.RegistrarServer,
								UsedSipAccount.ProxyServer,
								UsedSipAccount.StunServer,
								(BindInfoProtocol)UsedSipAccount.Protocol,
								UsedSipAccount.Domain,
								UsedSipAccount.UserName,
								UsedSipAccount.AuthenticationName,
								UsedSipAccount.Password,
								UsedSipAccount.CountThread,
								UsedSipAccount.Expires
							));
							sipCaller.ChangeState += Program.ServiceCore.TransportTask!.SIP_ChangeState;
							sipCaller.CallError += Program.ServiceCore.TransportTask!.SIP_Error;
							bindSipAccount.Caller = sipCaller;
							Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. SIP: \"{UsedSipAccount.Name}\" - инициализация аккаунта выполнена успешно.");
						}
						else
						if (!bindSipAccount.Caller.IsEqualSetting(UsedSipAccount)) {
							Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. SIP: \"{UsedSipAccount.Name}\" - изменение настроек.");
							// When the stored account settings differ from those of the live
							// caller, the new settings are applied and the caller unregisters, so
							// its later calls run with the new settings.
							bindSipAccount.Caller.Setting = new CallerSetting(
								UsedSipAccount.RegistrarServer,
								UsedSipAccount.ProxyServer,
								UsedSipAccount.StunServer,
								(BindInfoProtocol)UsedSipAccount.Protocol,
								UsedSipAccount.Domain,
								UsedSipAccount.UserName,
								UsedSipAccount.AuthenticationName,
								UsedSipAccount.Password,
								UsedSipAccount.CountThread,
								UsedSipAccount.Expires
							);
							bindSipAccount.Caller.Unregister();
							Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. SIP: \"{UsedSipAccount.Name}\" - изменение настроек выполнено успешно.");
						}
					}
					catch {
						// If the caller cannot be built or reconfigured, the port is checked
						// again. A SIP type then tries the next account, and only when none is
						// left does it fail with Err65_NoWorkingSipCaller. Other types fail with
						// Err69_InvalidSIP.
						Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. SIP: \"{UsedSipAccount.Name}\" - ошибка.");
						if (CheckReadyPortToConnect(bag, this, UsedSipAccount) == ErrorEnum.INFORM_CommOperatorConnectCall) {
							UpdateLastTransaction();
						}
						else
						if (ConnectionTypeHelper.IsSipType(GroupConnection.Type)) {
							if (TryStartCallNextSipAccount(bag, UsedSipAccount, true)) break;
							Error = ErrorEnum.Err65_NoWorkingSipCaller;
						}
						else Error = ErrorEnum.Err69_InvalidSIP;
						break;
					}

					// The zero timeout means the lock is only tried. If another session holds the
					// caller, ct is null and this pass does nothing, leaving State as it is.
					using (var ct = LockTicket.Create(bindSipAccount.Caller.Locker, LockTypeEnum.Write, TimeSpan.Zero)) {
						if (ct != null) {
							var phoneNumber = VspCommonHelper.GetNormalisedPhoneNumber(ActivePhoneNumber);

							// Normalisation can leave a number with no digits, for example one
							// made only of separators. In that case the next phone number is tried
							// before Err56 is set.
							if (!phoneNumber.Any(c => char.IsDigit(c))) {
								//нет номера
								if (TryStartCallNextPhoneNumber()) break;
								Error = ErrorEnum.Err56;
								break;
							}

							bindSipAccount.Caller.Call(phoneNumber); //попытка установить связь

							// If FindCall returns null, no state or error is set on this pass.
							if ((SipCall = bindSipAccount.Caller.FindCall(phoneNumber)) is not null) {
								if (SipCall.State == SipCallStateEnum.Calling) {
									//ждём
									State = TsSessionStateEnum.AutoCallWaitingSipConnect;
									break;
								}

								if (SipCall.State == SipCallStateEnum.Wait) //абонент занят, но и так сойдёт
								{
									UpdateLastTransaction();
								}
								else {
									// A failed call first moves on to the next phone number, then
									// to the next SIP account. Only then is the call state turned
									// into an error through the transport task.
									if (TryStartCallNextPhoneNumber()) break;

									if (UsedSipAccount is not null && TryStartCallNextSipAccount(bag, UsedSipAccount!, true)) break;
									Error = Program.ServiceCore.TransportTask!.ConvertSipStateToError(SipCall.State);
								}
							}
						}
					}

					break;
				case ConnectionTypeEnum.Modem_9600_8_N_1:
				case ConnectionTypeEnum.Sigur_SerialPort:
					// The speed must be set and must be one of the speeds
					// SerialPortHelper.FindSpeed accepts. The found value is used only for this
					// check: the raw ComSpeed is what becomes the baud rate below.
					if (!GroupConnection.ComSpeed.HasValue) {
						Error = ErrorEnum.Err322_UnknownSerialPortSpeed;
					}
					else {
						var comSpeed = SerialPortHelper.FindSpeed(GroupConnection.ComSpeed);
						if (!comSpeed.HasValue) {
							Error = ErrorEnum.Err323_BadSerialPortSpeed;
						}
						else {
							var res = GetReadySerialPortToConnect(bag, this, out var spf);
							switch (res) {
								case ErrorEnum.INFORM_CommOperatorConnectCall: //время последней попытки использовать СОМ-порт ещё не истекло
									UpdateLastTransaction();
									break;
								case ErrorEnum.INFORM_CommOperatorReady:
									// A port that is already open from an earlier pass is kept,
									// and only the state changes.
									if (SerialPort is null) {
										// The port is set to 8 data bits, no parity and one stop
										// bit, with no handshake, CRLF as NewLine, DTR raised and
										// 2000 ms read and write timeouts.
										var sp = new SerialPort();
										sp.ReadTimeout = 2000;
										sp.WriteTimeout = 2000;
										sp.PortName = spf!.Name;
										sp.BaudRate = GroupConnection.ComSpeed.Value;
										sp.Parity = Parity.None;
										sp.StopBits = StopBits.One;
										sp.DataBits = 8;
										sp.Handshake = Handshake.None;
										sp.NewLine = "\r\n";
										sp.DtrEnable = true;

										try {
											Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. {spf.Name} - открытие.");
											sp.Open();
											Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. {spf.Name} - успешно открыт.");
										}
										catch {
											Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. {spf.Name} - не удалось открыть порт.");

											// After a failed open the port is checked again. A
											// modem type can move on to another modem. Any other
											// type marks the port as blocked from now, using the
											// tick count, then fails with Err11. Breaking out of
											// the catch skips the ModemPortInitialization state
											// set below.
											if (CheckReadyPortToConnect(bag, this, spf.Name) == ErrorEnum.INFORM_CommOperatorConnectCall) //за это время уже значто-то изменилось
											{
												UpdateLastTransaction();
											}
											else {
												if (ConnectionTypeHelper.IsModemType(GroupConnection.Type)) {
													if (TryStartCallNextModem(bag, spf.Name, ErrorEnum.Err11, true))
														break;
													Error = ErrorEnum.Err11;
												}
												else {
													bag.GetSerialPortUsing(spf.Name).BlockTime = VspCommonHelper.GetTickCount();
													Error = ErrorEnum.Err11;
												}
											}

											break;
										}

										// Handlers are attached only after a successful Open. A
										// port that failed to open is never stored in SerialPort.
										SerialPort = sp;
										SerialPort.ErrorReceived += SerialPortErrorRecived;
										SerialPort.PinChanged += SerialPortPinChanged;
										UsedSerialPortName = spf.Name;
										ModemState = ModemStateEnum.AT;
										// A blank init string from the modem record is stored as
										// null.
										ModemInitString = spf.Modem is not null && !StringHelper.IsNullOrWhiteSpace(spf.Modem.ModemInitString) ? spf.Modem!.ModemInitString! : null;

									}

									State = TsSessionStateEnum.ModemPortInitialization;
									break;
								default:
									Error = res;
									break;
							}
						}
					}

					break;
				case ConnectionTypeEnum.ModbusRTU_SerialPort:
				case ConnectionTypeEnum.IKTS3_SerialPort:
				case ConnectionTypeEnum.IKTS1_SerialPort:
				case ConnectionTypeEnum.FirstStringEqualsNumber_SP_Mast:
				case ConnectionTypeEnum.Komandor_SerialPort:
				case ConnectionTypeEnum.LoRa2_SerialPort:
				case ConnectionTypeEnum.Sportived_SerialPort:
				case ConnectionTypeEnum.RTU325_SerialPort_Slave:
				case ConnectionTypeEnum.Lira_SerialPort:
				case ConnectionTypeEnum.NoTransport_SerialPort:
				case ConnectionTypeEnum.VEGA_LoRa_SerialPort:
				case ConnectionTypeEnum.VEGA2_SerialPort_Слэйв:
				case ConnectionTypeEnum.Neva_M_SerialPort:
				case ConnectionTypeEnum.IKTS3_SerialPort_Client:
				case ConnectionTypeEnum.IKTS1_SerialPort_Client:
				case ConnectionTypeEnum.RemoteObject_SerialPort_Client:
				case ConnectionTypeEnum.VD_LoRa_SerialPort:
					// IKTS3_SerialPort_Client also needs a listen socket, with the same port
					// checks as the TCP server case.
					if (GroupConnection.Type == ConnectionTypeEnum.IKTS3_SerialPort_Client) {
						if (!GroupConnection.NetworkPort.HasValue || GroupConnection.Properties.HasFlag(DbGroupConnectionPropertyEnum.IKTS_DoNotUseUDP)) {
							Error = ErrorEnum.Err113_NoNetworkPort;
							break;
						}

						if (!Program.ServiceCore.TransportTask!.OpenListenSocket(GroupConnection.NetworkPort.Value, this)) {
							Error = ErrorEnum.Err137;
							break;
						}
					}

					if (!GroupConnection.ComSpeed.HasValue) {
						Error = ErrorEnum.Err322_UnknownSerialPortSpeed;
						break;
					}

					if (!SerialPortHelper.FindSpeed(GroupConnection.ComSpeed).HasValue) {
						Error = ErrorEnum.Err323_BadSerialPortSpeed;
						break;
					}

					// For these three direct serial types, a port that is already connected skips
					// port reservation entirely.
					if (GroupConnection.Type == ConnectionTypeEnum.ModbusRTU_SerialPort || GroupConnection.Type == ConnectionTypeEnum.IKTS3_SerialPort || GroupConnection.Type == ConnectionTypeEnum.IKTS1_SerialPort) {
						if (IsComPortConnected) {
							DoPresentConnection();
							break;
						}
					}

					//Проверка свободен ли кака-нибудь порт
					var res1 = GetReadySerialPortToConnect(bag, this, out var spf1);
					// The same reservation results as on the modem path: ConnectCall waits and
					// refreshes the timestamp, and any result other than Ready becomes the error.
					if (res1 == ErrorEnum.INFORM_CommOperatorConnectCall) {
						UpdateLastTransaction();
						break;
					}

					if (res1 != ErrorEnum.INFORM_CommOperatorReady) {
						Error = res1;
						break;
					}

					if (SerialPort is null) {
						var sp = new SerialPort();
						sp.ReadTimeout = 2000;
						sp.WriteTimeout = 2000;
						sp.PortName = spf1!.Name;
						sp.BaudRate = GroupConnection.ComSpeed.Value;
						sp.Parity = Parity.None;
						sp.StopBits = StopBits.One;
						sp.DataBits = 8;
						sp.Handshake = Handshake.None;
						sp.NewLine = "\r\n";
						sp.DtrEnable = true;

						// Unlike the modem case above, RTS is raised here, but only for modem
						// types.
						if (ConnectionTypeHelper.IsModemType(GroupConnection.Type)) sp.RtsEnable = true;
						try {
							Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. {spf1.Name} - открытие.");
							sp.Open();
							Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. {spf1.Name} - успешно открыт.");
						}
						catch {
							Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. {spf1.Name} - не удалось открыть порт.");
							if (CheckReadyPortToConnect(bag, this, spf1.Name) == ErrorEnum.INFORM_CommOperatorConnectCall) {
								UpdateLastTransaction();
							}
							else {
								if (ConnectionTypeHelper.IsModemType(GroupConnection.Type)) {
									if (TryStartCallNextModem(bag, spf1.Name, ErrorEnum.Err11, true))
										break;
									Error = ErrorEnum.Err11;
								}
								else {
									bag.GetSerialPortUsing(spf1.Name).BlockTime = VspCommonHelper.GetTickCount();
									Error = ErrorEnum.Err11;
								}
							}

							break;
						}

						SerialPort = sp;
						SerialPort.ErrorReceived += SerialPortErrorRecived;
						SerialPort.PinChanged += SerialPortPinChanged;
						UsedSerialPortName = spf1.Name;
						ModemState = ModemStateEnum.AT;
						ModemInitString = spf1.Modem is not null && !StringHelper.IsNullOrWhiteSpace(spf1.Modem.ModemInitString) ? spf1.Modem!.ModemInitString! : null;

					}

					// Direct serial types, and sessions whose first equipment uses ModemDriver,
					// connect at once. Every other type goes through modem port initialization.
					if (GroupConnection.Type == ConnectionTypeEnum.ModbusRTU_SerialPort || GroupConnection.Type == ConnectionTypeEnum.IKTS3_SerialPort || GroupConnection.Type == ConnectionTypeEnum.IKTS1_SerialPort) {
						DoPresentConnection();
						break;
					}

					if (Equips.Count > 0 && Equips[0].Driver is ModemDriver) {
						DoPresentConnection();
						break;
					}

					State = TsSessionStateEnum.ModemPortInitialization;
					break;
				case ConnectionTypeEnum.Usb:
					// An already connected device is presented again without reopening it.
					if (IsUsbDeviceConnected) {
						DoPresentConnection();
						break;
					}

					if (GroupConnection.VspUsbDevice is null) {
						Error = ErrorEnum.Err900_UsbNotSet;
						break;
					}

					// When the device is not ready, only the timestamp is refreshed and State
					// stays unchanged.
					if (!GetReadyUsbDeviceToConnect(bag)) {
						UpdateLastTransaction();
						break;
					}

					// OpenUsbDevice returns the device, reader and writer together. A null device
					// means the open failed, and the reader is then not used.
					if (usbDevice is null) {
						Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. {GroupConnection.VspUsbDevice}. Открываем USB-устройство.");
						(usbDevice, usbReader, usbWriter) = VspUsbDeviceHelper.OpenUsbDevice(GroupConnection.VspUsbDevice);
						if (usbDevice is null) {
							Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. {GroupConnection.VspUsbDevice}. Не удалось открыть USB-устройство.");
							Error = ErrorEnum.Err901_UsbNoOpen;
							break;
						}

						// The handler is attached before DataReceivedEnabled is set, so the first
						// data already reaches UsbReader_DataReceived.
						usbReader!.DataReceived += UsbReader_DataReceived;
						usbReader.DataReceivedEnabled = true;
					}

					DoPresentConnection();
					break;
				case ConnectionTypeEnum.VEGA_LoRa_WS_Client:
					// The state is set before Open, so the session is already waiting when the
					// Opened or Error handler runs.
					State = TsSessionStateEnum.WaitingNetworkConnect;

					// The handlers are subscribed before Open is called. The connection finishes
					// in WebSocket_Opened and fails in WebSocket_Error.
					webSocket = new WebSocket(LoRaServer.NetworkAddress);
					webSocket.DataReceived += WebSocketData_Recived;
					webSocket.Error += WebSocket_Error;
					webSocket.MessageReceived += WebSocket_MessageReceived;
					webSocket.Opened += WebSocket_Opened;
					webSocket.Closed += WebSocket_Closed;
					webSocket.Open();
					break;
				case ConnectionTypeEnum.VEGA2_UDP_ServerClient:
				case ConnectionTypeEnum.VEGA2_TCP_ServerClient:
				case ConnectionTypeEnum.ComPort_RSEthernet:
				case ConnectionTypeEnum.VEGA2_UDP_Server:
					// A port must be configured. The address is used with the null-forgiving
					// operator and is not checked.
					if (!GroupConnection.NetworkPort.HasValue) {
						Error = ErrorEnum.Err113_NoNetworkPort;
						break;
					}

					State = TsSessionStateEnum.WaitingNetworkConnect;
					try {
						// VEGA2_UDP_Server is always UDP. The other types use UDP only when
						// NetworkProtocol equals NetworkProtocolEnum.Udp, and TCP otherwise,
						// including when it is unset.
						var prot = ProtocolType.Tcp;
						if (GroupConnection.Type == ConnectionTypeEnum.VEGA2_UDP_Server) {
							prot = ProtocolType.Udp;
						}
						else if (GroupConnection.NetworkProtocol.HasValue) {
							if (GroupConnection.NetworkProtocol.Value == (int)NetworkProtocolEnum.Udp) {
								prot = ProtocolType.Udp;
							}
							else {
								prot = ProtocolType.Tcp;
							}
						}
						else {
							prot = ProtocolType.Tcp;
						}

						if (prot == ProtocolType.Tcp) {
							// Only TCP sockets get keep-alive, using the session's time and
							// interval properties.
							ClientSocket = new TsSessionSocketBag(this, new Socket(AddressFamily.InterNetwork, SocketType.Stream, prot));
							SocketHelper.SetKeepAlive(ClientSocket.Socket, true, Properties.TcpKeepAliveTime, Properties.TcpKeepAliveInterval);
						}
						else {
							ClientSocket = new TsSessionSocketBag(this, new Socket(AddressFamily.InterNetwork, SocketType.Dgram, prot));
						}

						// The socket bag is passed as the async state, so the callback can tell
						// whether it still belongs to the session's current ClientSocket.
						ClientSocket.Socket.BeginConnect(GroupConnection.NetworkAddress!, GroupConnection.NetworkPort!.Value, TcpConnectCallback_Socket, ClientSocket);
					}
					catch (Exception ex) {
						// Cancel exceptions pass through. Any other failure closes the socket and
						// sets Err114.
						if (VspCommonHelper.IsCancelException(ex)) throw;

						Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. Network: Невозможно выполнить подключение.", ex);
						TcpClose_Socket();
						Error = ErrorEnum.Err114;
					}

					break;
				// These SMS modem types do nothing here, and neither does any type without a case.
				case ConnectionTypeEnum.IKTS1_SMS_Modem:
				case ConnectionTypeEnum.IKTS3_SMS_Modem:
				case ConnectionTypeEnum.FirstStringEqualsNumber_SMS_Modem:
				case ConnectionTypeEnum.RTU325_SMS_Modem:
					break;
				default:
					break;
			}
		}

		private void UsbReader_DataReceived(object? sender, EndpointDataEventArgs e) {
			// Reads with no data are ignored, so no lock is taken for them.
			if (e.Count > 0) {
				using var ct = LockTicket.Create(Locker, LockTypeEnum.Write);
				// Unlike the WebSocket handler, USB data is appended to the existing input stream
				// without clearing it, so a response split across several USB reads is assembled
				// before processing, under the session lock.
				InputStream!.Write(e.Buffer, 0, e.Count);
				ProcessResponse(InputStream);
			}
		}

		#region --DriverWebSocket--

		/// <summary>
		/// Closing only writes a log entry. It sets no error and changes no state.
		/// </summary>
		private void WebSocket_Closed(object? sender, EventArgs e) {
			Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. WebSocket: Закрытие подключения (Closed).");
		}

		/// <summary>
		/// The connection counts as present only once the socket has actually opened, under the
		/// session lock.
		/// </summary>
		private void WebSocket_Opened(object? sender, EventArgs e) {
			using var ct = LockTicket.Create(Locker, LockTypeEnum.Write);
			DoPresentConnection();
		}

		private void WebSocket_MessageReceived(object? sender, MessageReceivedEventArgs e) {
			using var ct = LockTicket.Create(Locker, LockTypeEnum.Write);
			// Debug responses from the LoRa server are dropped before they reach the input stream.
			if (LoRaVegaServerProtocol.IsDebugResponse(e.Message)) return;

			var buffer = Encoding.UTF8.GetBytes(e.Message);
			// Each text message replaces the whole input stream. For example, a 40-byte message
			// leaves Length and Capacity at 40, with nothing left from earlier messages.
			InputStream!.SetLength(0);
			InputStream.Write(buffer, 0, buffer.Length);
			InputStream.SetLength(buffer.Length);
			InputStream.Capacity = buffer.Length;
			ProcessResponse(InputStream);
		}

		private void WebSocket_Error(object? sender, SuperSocket.ClientEngine.ErrorEventArgs e) {
			using var ct = LockTicket.Create(Locker, LockTypeEnum.Write);
			Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. WebSocket: Error", e.Exception);
			// The socket is closed and set to null, so no later handler uses it. Err124 then ends
			// the session's attempt.
			if (webSocket is not null) {
				webSocket.Close();
				webSocket = null;
			}

			Error = ErrorEnum.Err124;
		}

		/// <summary>
		/// Binary frames are subscribed but not processed. Only text messages feed ProcessResponse.
		/// </summary>
		private void WebSocketData_Recived(object? sender, DataReceivedEventArgs e) {
		}

		#endregion


		#region --TCP--

		/// <summary>
		/// The callback is static. It reaches the session through the socket bag and returns early
		/// if the state is of another type or the socket is gone.
		/// </summary>
		static void TcpConnectCallback_Socket(IAsyncResult? ar) {
			if (ar?.AsyncState is not TsSessionSocketBag) return;
			var sessionSocketBag = (TsSessionSocketBag)ar.AsyncState;
			if (sessionSocketBag.Socket is null) return;
			// Reads the session and then takes its write lock, so the result cannot race with
			// other session handlers.
			using var ltr = sessionSocketBag.Session.Read();
			using var ct = LockTicket.Create(ltr.Object.Locker, LockTypeEnum.Write);
			// A connect that finishes after ClientSocket was replaced or cleared is ignored. The
			// null check on the socket is repeated under the lock because another thread may have
			// closed it in the meantime.
			if (ltr.Object.ClientSocket != sessionSocketBag) return;
			if (sessionSocketBag.Socket is null) return;
			try {
				// EndConnect throws if the connect failed. The socket is then closed and Err124 is
				// set.
				sessionSocketBag.Socket.EndConnect(ar);
				ltr.Object.TcpInit_Socket();
			}
			catch (Exception ex) {
				if (VspCommonHelper.IsCancelException(ex)) throw;

				Program.Log.Write(VspLogMessageType.Debug, $"Session {ltr.Object.Id}. Network: Не удалось выполнить подключение (Callback).", ex);
				ltr.Object.TcpClose_Socket();
				ltr.Object.Error = ErrorEnum.Err124;
			}
		}

		/// <summary>
		/// Runs while the caller holds the session write lock. The connection is presented before
		/// the first BeginReceive is started.
		/// </summary>
		void TcpInit_Socket() {
			try {
				ClientSocket!.SocketWasInited = true;

				// The receive buffer is allocated once per socket bag, sized by
				// TcpInputBufferLength, and reused for later reads.
				if (ClientSocket.ReceiveBuffer is null) {
					ClientSocket.ReceiveBuffer = new byte[Properties.TcpInputBufferLength];
				}

				DoPresentConnection();
				ClientSocket.Socket!.BeginReceive(ClientSocket.ReceiveBuffer, 0, ClientSocket.ReceiveBuffer.Length, SocketFlags.None, TcpReceiveCallback_Socket, ClientSocket);
			}
			catch (Exception ex) {
				if (VspCommonHelper.IsCancelException(ex)) throw;

				Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. Network: Не удалось запустить чтение.", ex);
				TcpClose_Socket();
				// A failure to start reading closes the socket and sets Err125. Cancel exceptions
				// are rethrown.
				Error = ErrorEnum.Err125;
			}
		}

		/// <summary>
		/// Starts the next read on the current socket, taking the session lock itself. It returns
		/// false after closing the socket but sets no Error, so the caller decides what the failure
		/// means.
		/// </summary>
		internal bool TcpReceive_Socket() {
			using var ct = LockTicket.Create(Locker, LockTypeEnum.Write);
			try {
				if (ClientSocket!.ReceiveBuffer is null) {
					ClientSocket.ReceiveBuffer = new byte[Properties.TcpInputBufferLength];
				}

				ClientSocket.Socket!.BeginReceive(ClientSocket.ReceiveBuffer, 0, ClientSocket.ReceiveBuffer.Length, SocketFlags.None, TcpReceiveCallback_Socket, ClientSocket);
				return true;
			}
			catch (Exception ex) {
				if (VspCommonHelper.IsCancelException(ex)) throw;

				Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. Network: Не удалось запустить чтение.", ex);
				TcpClose_Socket();
				return false;
			}
		}

		#endregion
	}
}
