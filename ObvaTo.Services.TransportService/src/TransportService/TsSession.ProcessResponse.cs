using Google.Protobuf.Collections;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.IO.Compression;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using LibUsbDotNet;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Drivers;
using ObvaTo.Data.Transport;
using ObvaTo.Guardant;
using ObvaTo.Services;

namespace ObvaTo.Services.TransportService
{
	internal partial class TsSession : IDisposable
	{
		#region -------- Fields ----------

		private static void TcpReceiveCallback_Socket(IAsyncResult ar)
		{
			TsSessionSocketBag bag = ar.AsyncState as TsSessionSocketBag;
			if (bag == null) // сюда попадаем сразу после закрытия сокета так разработали
				return;
			if (bag.Socket == null)
				return;
			
			using (LockTicket<TsSession> ticket = bag.Session.Read())
			{
				TsSession session = ticket.Object;
				using var ct = LockTicket.Create(session.Locker, LockTypeEnum.Write);

				// A callback from a socket that has since been replaced or closed must not touch
				// this session's stream or state.
				if (session.ClientSocket != bag) return;
				if (bag.Socket == null) return;

				try
				{
					// EndReceive returns 0 when the peer closes gracefully, which goes down the
					// close branch below.
					int nRead = bag.Socket.EndReceive(ar);

					if (nRead > 0)
					{
						session.InputStream.Write(bag.ReceiveBuffer, 0, nRead);

						if (session.State == TsSessionStateEnum.Proxy_Execute_ATM)
						{
							Program.Log.Write(VspLogMessageType.Debug, $"Session {session.Id}, АССВ id={session.GroupConnection.AdapterId}. Получили ответ от адаптера.");
							session.ProcessProxyRequest(session.InputStream);
						}
						else
						{
							Program.Log.Write(VspLogMessageType.Debug, $"Session {session.Id}. Network: Пришел ответ. Размер: {nRead}, данные: {HexString.FromBytes(bag.ReceiveBuffer.Take(nRead))}");
							session.ProcessResponse(session.InputStream);
						}
					}
					else
					{
						Program.Log.Write(VspLogMessageType.Debug, $"Session {session.Id}. Network: Закрытие подключения (Receive).");
						Program.Log.Write(VspLogMessageType.Debug, $"Session {session.Id}. До закрытия сокета: Состояние сессии {session.State}, состояние канала {session.ChannelState}.");
						session.TcpClose_Socket();
						Program.Log.Write(VspLogMessageType.Debug, $"Session {session.Id}. После закрытия сокета: Состояние сессии {session.State}, состояние канала {session.ChannelState}.");
					}
				}
				catch (Exception ex)
				{
					// Cancellation is passed on, and every other failure is treated as a dropped
					// connection.
					if (ex.IsCancelException())
						throw;

					Program.Log.Write(VspLogMessageType.Debug, $"Session {session.Id}. Network: Закрытие подключения (Receive).", ex);
					Program.Log.Write(VspLogMessageType.Debug, $"Session {session.Id}. До закрытия сокета: Состояние сессии {session.State}, состояние канала {session.ChannelState}.");
					session.TcpClose_Socket();
					Program.Log.Write(VspLogMessageType.Debug, $"Session {session.Id}. После закрытия сокета: Состояние сессии {session.State}, состояние канала {session.ChannelState}.");
				}

				// The next receive is queued only while the socket is still attached and the
				// session is not Idle. Otherwise the receive chain stops here.
				if (session.ClientSocket != null && session.State != TsSessionStateEnum.Idle) // если есть клиент и соединение не закрывается
					session.TcpReceive_Socket();
			}
		}

		private void TcpClose_Socket()
		{
			if (ClientSocket == null) // уже закрыто
				return;

			if (ClientSocket != null)
			{
				ClientSocket.CloseSafely();
				ClientSocket = null;
			}
			
			// The redirect socket is closed together with the main client socket.
			TcpClose_Redirect();

			// What happens to a dropped connection depends on the state. With pending tasks it
			// becomes Error_122, otherwise it is released to Unused. A disconnect already in
			// progress is left alone.
			if (State == TsSessionStateEnum.Socket_Connected)
			{
				if (HasSessionTasks)
					Error = ErrorEnum.Err122;
				else
					State = TsSessionStateEnum.Unused;
				
				Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. Network: Закрытие сокета.");
			}
			else if (State == TsSessionStateEnum.Socket_Close || State == TsSessionStateEnum.Proxy_Disconnect)
			{
				Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. Network: Уже идет разъединение с АССВ - ждем.");
			}
			else if (State == TsSessionStateEnum.Proxy_Execute_ATM || State == TsSessionStateEnum.Proxy_Execute_FineClockTelephone)
			{
				Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. Network: Закрытие проксирования.");
				State = TsSessionStateEnum.Unused;
			}
			else
			{
				Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. Network: Ошибка 122, текущее состояние: {State.ToString()}");
				Error = ErrorEnum.Err122;
			}
			
			AuthState = AuthStateEnum.UNAUTH;
		}

		internal void ProcessCheck()
		{
			DateTime now = DateTime.Now;

			if (ClientSocket != null)
			{
				if (ClientSocket.SocketWasInited)
				{
					// The idle interval is measured from whichever is later, the last check or the
					// last transaction, so traffic postpones the liveness probe.
					if (LastCheckSocketConnected == null || LastCheckSocketConnected < LastTransaction)
						LastCheckSocketConnected = LastTransaction;

					if ((now - LastCheckSocketConnected.Value).TotalSeconds > Properties.CheckSocketConnectedTime)
					{
						// если основной сокет больше не соединен, закрываем вместе редиректом
						bool fullStop = true;
						bool close = false;
						// TryWrite waits 50 ms. If the lock is not obtained, the probe is skipped
						// and the timestamp is not advanced, so the check runs again on the next
						// call.
						using (LockTicket<TsSession> ticket = ClientSocket.Session.TryWrite(50))
						{
							if (ticket == null)
								fullStop = false;
							else if (!SocketHelper.IsConnected(ClientSocket.Socket))
							{
								Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. Обнаружен закрытый сокет.");
								close = true;
							}
						}
						
						if (close)
							TcpClose_Socket();
						
						// если редирект не завершен и его сокет больше не соединен, то закрываем редирект
						if (RedirectSocket != null && RedirectSocket.SocketWasInited)
						{
							close = false;
							// The lock is taken through ClientSocket.Session, so this assumes
							// ClientSocket was not cleared by the close above.
							using (LockTicket<TsSession> ticket = ClientSocket.Session.TryWrite(50))
							{
								if (ticket == null)
									fullStop = false;
								else if (!SocketHelper.IsConnected(RedirectSocket.Socket))
								{
									Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. Proxy: Обнаружен закрытый сокет.");
									close = true;
								}
							}

							if (close)
								TcpClose_Redirect();
						}

						// The timestamp moves only when both probes actually ran.
						if (fullStop)
							LastCheckSocketConnected = now;
					}
				}
			}
		}

		#endregion

		#region -------- Serial_port ----------

		internal void ProcessSerialPortDataRecevied()
		{
			// Оказывается сообщение SerialDataEecevied может вызываться уже после закрытия порта.
			// Если что Crash был тут.
			if (SerialPort == null || !SerialPort.IsOpen)
				return;
			
			// Only the bytes available right now are read. Later bytes arrive through another
			// DataReceived call.
			int bytesRead = SerialPort.BytesToRead;
			if (bytesRead > 0)
			{
				byte[] bytes = new byte[bytesRead];

				try
				{
					SerialPort.Read(bytes, 0, bytesRead);
				}
				catch (Exception ex)
				{
					if (ex.IsCancelException())
						throw;

					Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. SerialPort: Не удалось выполнить чтение данных.", ex);
					Error = ErrorEnum.Err24_SerialReadError;
					return;
				}

				InputStream.Write(bytes, 0, bytesRead);
				ProcessResponse(InputStream);
				// Presumably refreshes the port activity marker once data has been handled.
				UpdateSerialPortActive();
			}
		}

		private void SerialPortErrorRecived(object sender, SerialErrorReceivedEventArgs e)
		{
			Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. Serial port error: {e.EventType}");
		}

		private void SerialPortPinChanged(object sender, SerialPinChangedEventArgs e)
		{
		}

		public void CloseSerial()
		{
			if (SerialPort != null)
			{
				try
				{
					Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. Serial port #{UsedSerialPortName} closing...");
					// Both buffers are discarded before Close. Any failure is only logged, and the
					// port is still dropped and the modem state reset below.
					SerialPort.DiscardOutBuffer();
					SerialPort.DiscardInBuffer();
					SerialPort.Close();
					SerialPort.ErrorReceived -= SerialPortErrorRecived;
					SerialPort.PinChanged -= SerialPortPinChanged;
					Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. Serial port #{UsedSerialPortName} closed");
				}
				catch
				{
					Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. Serial port #{UsedSerialPortName} closed (with error)");
				}

				UpdateSerialPortActive();
				
				SerialPort = null;

				ModemState = ModemStateEnum.Unknown;
			}
		}

		#endregion
		
		#region -------- Usb ----------

		public void CloseUsbDevice()
		{
			if (usbDevice != null)
			{
				Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. {GroupConnection.VspUsbDevice}. USB-устройство закрываем.");
				VspUsbDeviceHelper.CloseUsbDevice(usbDevice);
				usbDevice = null;
				// usbReader is assumed to be non-null whenever usbDevice is set.
				usbReader.DataReceived -= UsbReader_DataReceived;
				usbReader = null;
				usbWriter = null;
				Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. {GroupConnection.VspUsbDevice}. USB-устройство закрыто.");
			}
		}

		#endregion
		
		#region ------------- Все получаемые данные идут через эту процедуру --------------
		// формируем буфер с прочитанными данными и передаем этот буфер в ProcessResponseInternal
		// пока не перестанут приходить данные
		public void ProcessResponse(MemoryStream stream)
		{
			bool complete = false;
			long lastStreamLen;
			bool repeat;

			// The loop repeats only for GetData requests that are still incomplete and whose input
			// grew during this pass. Any other outcome leaves after one pass.
			do
			{
				// This length is compared after ProcessResponseInternal to see whether new data
				// came in while the packet was being parsed.
				lastStreamLen = InputStream.Length;
				repeat = false;

				if (GroupConnection.Type == ConnectionTypeEnum.Socket) // если TCP-соединение
				{
					// если протокол еще не определен, то проверяем на протокол Телеофис и АССВ
					if (AssvSysInfo == null && SpdSysInfo == null &&
						TeleofisSysInfo == null && EscoGPRSSysInfo == null && EldisGPRSSysInfo == null &&
						iRZSysInfo == null &&
						GPRSSysInfo == null && Bars02MultiportGPRSSysInfo == null &&
						UsrGprs730SysInfo == null &&
						PulsarGPRSSysInfo == null && RobustelGPRSSysInfo == null && EbyteGPRSSysInfo == null &&
						LersLiteSysInfo == null && LersPlusSysInfo == null && Karat902SysInfo == null &&
						Eldis1203GPRSSysInfo == null)
					{
						bool foundProtocol = false;

						// Поиск протокола АССВ
						if (SpDataProtocol.isSpDataProtocol(stream))
							foundProtocol = true;
						// Поиск протокола ЕСИМД или ЕСПД
						else if (SPD_Protocol.IsSpdProtocol(stream))
						{
							GroupConnection.Type = ConnectionTypeEnum.SPD;
							AuthState = AuthStateEnum.WAIT;
							foundProtocol = true;
						}
						// Поиск протокола ESCO GPRS
						else if (EscoGPRSAuthProtocol.isEscoGPRSAuthProtocol(stream))
						{
							GroupConnection.Type = ConnectionTypeEnum.Esco_GPRS;
							AuthState = AuthStateEnum.WAIT;
							foundProtocol = true;
						}
						// Поиск протокола Eldis GPRS
						else if (EldisGPRSAuthProtocol.isEldisGPRSAuthProtocol(stream))
						{
							GroupConnection.Type = ConnectionTypeEnum.ELDIS_GPRS;
							AuthState = AuthStateEnum.WAIT;
							foundProtocol = true;
						}
						// Поиск протокола iRZ_ATM
						else if (iRZ_ATMProtocol.isiRZ_ATM_AuthProtocol(stream))
						{
							GroupConnection.Type = ConnectionTypeEnum.IRZ_ATM;
							AuthState = AuthStateEnum.WAIT;
							foundProtocol = true;
						}
						// Поиск протокола BitCordWL
						else if (BitCordAuthProtocol.isBitCordAuthProtocol(stream))
						{
							GroupConnection.Type = ConnectionTypeEnum.BC_WL;
							AuthState = AuthStateEnum.WAIT;
							foundProtocol = true;
						}
						else if (LersLiteProtocol.isLersProtocol(stream))
						{
							GroupConnection.Type = ConnectionTypeEnum.Lers;
							AuthState = AuthStateEnum.WAIT;
							foundProtocol = true;
						}
						else if (LersPlusProtocol.isLersProtocol(stream))
						{
							GroupConnection.Type = ConnectionTypeEnum.LersPlus;
							AuthState = AuthStateEnum.WAIT;
							foundProtocol = true;
						}
						else if (Karat902Protocol.isKarat902Protocol(stream))
						{
							GroupConnection.Type = ConnectionTypeEnum.Karat902;
							AuthState = AuthStateEnum.WAIT;
							foundProtocol = true;
						}
						else if (Eldis1203GPRSAuthProtocol.isEldis1203GPRSAuthProtocol(stream))
						{
							GroupConnection.Type = ConnectionTypeEnum.Eldis1203_GPRS;
							AuthState = AuthStateEnum.WAIT;
							foundProtocol = true;
						}
						
#if TELEOFIS_CRC
						// The Teleofis check runs even when an earlier check already matched, so a
						// match here overrides GroupConnection.Type. A failure in it is logged and
						// does not stop protocol detection.
						try
						{
							// Телеофис
							if (TeleofisAuthProtocol.isTeleofisAuthProtocol(stream))
							{
								GroupConnection.Type = ConnectionTypeEnum.Teleofis;
								foundProtocol = true;
							}
						}
						catch (Exception ex)
						{
							Program.Log.Write(VspLogMessageType.Error, "ERROR: Ошибка определения протокола TELEOFIS.", ex);
						}
#endif

						if (!foundProtocol)
						{
							// Поиск по ID-адаптера.
							// Если имеем набр символов до первого нуля в кол-ве от 4 до 14, то
							// 1)сравниваем набор символов с ascii-данными
							// 2)сравниваем набор символов с hex-данными
							string id = String.Empty;
							string hexid = String.Empty;
							// Anything longer than 28 bytes is treated as payload rather than an
							// adapter id, so id stays empty and the database lookup below is
							// skipped.
							if (stream.Length <= 28)
								id = System.Text.RegularExpressions.Regex
									.Replace(Encoding.GetEncoding(1251).GetString(stream.GetBuffer(), 0, (int)stream.Length).Trim('\0'), "[\\u0000-\\u001F]", String.Empty);
							// The hex form is built only for short packets of at most 14 bytes, so
							// an id of up to 7 raw bytes can also match an AdapterId stored as hex
							// text.
							if (stream.Length <= 14) // 7 bytes
							{
								byte[] buffer = new byte[stream.Length];
								Array.Copy(stream.GetBuffer(), 0, buffer, 0, stream.Length);
								IEnumerable<byte> bytes = buffer;
								hexid = HexString.FromBytes(bytes);
							}

							if (stream.Length > 0 && !String.IsNullOrWhiteSpace(id))
							{
								// This opens a separate database connection on the receive path,
								// and the lookup is repeated for every unrecognised packet until
								// some protocol or adapter matches.
								using (VspDatabase db = new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource), AutoCreateOption.SchemaAlreadyExists, true), DataLayerTypeEnum.Simple, CachedTableCollection.Default, true))
								{
									using (UnitOfWork uow = db.CreateUnitOfWork())
									{
										DbGroupConnection adapter = uow.Query<DbGroupConnection>().Where(c => c.AdapterId == id || c.AdapterId == hexid).FirstOrDefault();
										if (adapter != null)
										{
											GroupConnection.Type = (ConnectionTypeEnum) adapter.Type;
											AuthState = AuthStateEnum.WAIT;
										}
									}
								}
							}
						}
					}
				}

				// дальнейшая активность если протокол был определен сразу или получены еще данные

				ErrorEnum? requestError = null;

				try
				{
					complete = ProcessResponseInternal(stream);
				}
				catch (Exception ex)
				{
					// A parse exception counts as completion, so the current request is finished
					// with ErrorProtocol instead of waiting for more data.
					complete = true;
					requestError = ErrorEnum.ErrorProtocol;
					Program.Log.Write(VspLogMessageType.Error, $"ERROR: Ошибка разбора входящего пакета.", ex, true);
				}

				if (complete) // если команда выполнена или произошла ошибка
				{
					if (requestError == null)
					{
						Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. Пакет разобран");
					}
					else
					{
						Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. При обработке пакета произошла ошибка: {(int)requestError} - {((ErrorEnum)requestError).GetDescription()}");
					}

					if (State == TsSessionStateEnum.Execute)
					{
						State = TsSessionStateEnum.Idle;
					}

					// The request is completed here only on error. On success it is just detached,
					// and its completion is left to ProcessResponseInternal. A session that waited for
					// this answer is ready for the next request.
					if (CurrentEquipRequest != null)
					{
						if (requestError != null)
							CurrentEquipRequest.Complete((ErrorEnum) requestError);
						CurrentEquipRequest = null;
						if (State == TsSessionStateEnum.WaitResponse)
							State = TsSessionStateEnum.WaitRequest;
					}
					
					// This wakes the service loop so it can pick up the next request or state
					// change.
					ServiceCore.TransportEvent.Set();
				}
				else if (CurrentEquipRequest != null && CurrentEquipRequest.RequestType == RequestTypeEnum.GetData)
				{
					UpdateLastTransaction();
					if (stream.Length > 0 && stream.Length != lastStreamLen) // был принят некоторый лог 
						repeat = true;
				}
			} while (repeat);
		}

		private bool ProcessResponseInternalModem(byte[] responseData)
		{
			// The list holds only the lines from this response, for use by callers after it
			// returns.
			ModemResponses.Clear();
			
			string str = StringHelper.StringFromBytes(1251, responseData);

			// ищем пустую строку
			if (str.IndexOf("\r\n>") >= 0) // приглашение к вводу номера смс-центра
			{
				if (ModemState == ModemStateEnum.SendSmsPhone)
				{
					Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. Modem response: {str}");
					
					ModemState = ModemStateEnum.SendSmsText;
					State = TsSessionStateEnum.Execute;
					
					return true;
				}
			}
			// если пришел ответ на смс-ку, закрывем модемное соединение
			else if (str.IndexOf("\r\n+CMGS:") >= 0 && ModemState == ModemStateEnum.SendSmsText)
			{
				Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. Modem response: {str}");
				
				// Calling-type connections only need the SMS delivered, so the port is released
				// and the session waits as CommandSent.
				if (GroupConnection.Type.IsModemCallingType())
				{
					CloseSerial();
					State = TsSessionStateEnum.CommandSent;
					return true;
				}
			}

			int nrPos;
			// Each line is cut at the first CR, and the CR/LF run after it is skipped. Text after
			// the last CR stays unparsed. Example: "AT\r\r\nOK\r\n" yields "AT", then "OK".
			while ((nrPos = str.IndexOf("\r")) >= 0)
			{
				string s = str.Substring(0, nrPos);
				int skip = 1;
				for (int i = nrPos + 1; i < str.Length; i++)
				{
					if (str[i] != '\r' && str[i] != '\n')
						break;
					skip++;
				}

				str = str.Remove(0, nrPos + skip);
				
				if (!s.IsNullOrWhiteSpace())
				{
					ModemResponses.Add(s);
					Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. Modem response: {s}");
					// Matching is by substring on lowercased text, so "ok" also matches inside
					// longer lines. The check order decides which outcome wins.
					s = s.ToLower();

					// In these states only an OK that confirms leaving data mode or disconnecting
					// counts. Other lines are collected but ignored.
					if (State == TsSessionStateEnum.CommandSent || State == TsSessionStateEnum.Execute || State == TsSessionStateEnum.AfterSocketClose)
					{
						if ((s.IndexOf("ok") >= 0) && (ModemBreakState == ModemBreakStateEnum.LeaveDataMode || ModemBreakState == ModemBreakStateEnum.Disconnect))
							return true;
					}
					else
					{
						if (s.IndexOf("ok") >= 0)
						{
							if (ModemState == ModemStateEnum.AT)
							{
								ModemState = ModemStateEnum.SystemInitString;
								State = TsSessionStateEnum.Execute;
								return true;
							}
							else if (ModemState == ModemStateEnum.SystemInitString)
							{
								// An empty user init string skips that step. Redirect types go on
								// to AT_GMR, and the others dial directly.
								ModemState = StringHelper.IsNullOrWhiteSpace(ModemInitString) ? (GroupConnection.Type == ConnectionTypeEnum.GSM_CSD_WithRedirect || GroupConnection.Type == ConnectionTypeEnum.GSM_GPRS_WithRedirect ? ModemStateEnum.AT_GMR : ModemStateEnum.Call) : ModemStateEnum.UserInitString;
								State = TsSessionStateEnum.Execute;
								return true;
							}
							else if (ModemState == ModemStateEnum.UserInitString)
							{
								ModemState = GroupConnection.Type == ConnectionTypeEnum.GSM_CSD_WithRedirect || GroupConnection.Type == ConnectionTypeEnum.GSM_GPRS_WithRedirect ? ModemStateEnum.SendSmsRegime : ModemStateEnum.Call;
								State = TsSessionStateEnum.Execute;
								return true;
							}
							else if (ModemState == ModemStateEnum.SendSmsRegime)
							{
								ModemState = ModemStateEnum.SendSmsPhone;
								State = TsSessionStateEnum.Execute;
								return true;
							}
						}
						else if (s.IndexOf("no dialtone") >= 0)
						{
							// On GSM_CSD the next phone number is tried before the failure is
							// reported.
							if (GroupConnection.Type == ConnectionTypeEnum.GSM_CSD && TryStartCallNextPhoneNumber())
								return true;

							CloseSerial();
							Error = ErrorEnum.ErrorModemNoDialtone;
							return true;
						}
						else if (s.IndexOf("no carrier") >= 0)
						{
							if (GroupConnection.Type == ConnectionTypeEnum.GSM_CSD && TryStartCallNextPhoneNumber())
								return true;

							ModemState = ModemStateEnum.NoCarrier;
							return true;
						}
						else if (s.IndexOf("error") >= 0)
						{
							ModemState = ModemStateEnum.Error;
							return true;
						}
						else if (s.IndexOf("busy") >= 0)
						{
							if (GroupConnection.Type.IsModemCallingType())
							{
								CloseSerial();
								State = TsSessionStateEnum.CommandSent;
								return true;
							}

							CloseSerial();
							Error = ErrorEnum.ErrorModemBusy;
							return true;
						}
						else if (s.IndexOf("connect") >= 0)
						{
							// A modem CONNECT on a calling-type connection only means the call was
							// placed, so the port is released. Otherwise the modem line becomes
							// the data channel.
							if (GroupConnection.Type.IsModemCallingType())
							{
								CloseSerial();
								State = TsSessionStateEnum.CommandSent;
							}
							else
							{
								State = TsSessionStateEnum.Socket_Connected;
								ModemState = ModemStateEnum.Connected; 
							}
							return true;
						}
					}
				}
			}
			// False means no line in this chunk moved the dialogue on, so the caller goes on
			// waiting for more data.
			return false;
		}
		#endregion

		public void StopSipCalling()
		{
			// A call is broken off only while it is waiting or ringing. A call in any other state
			// is left untouched.
			if (SipCall?.Caller != null)
			{
				if (SipCall.State == SipCallStateEnum.Wait || SipCall.State == SipCallStateEnum.Calling)
					SipCall.Caller.CallBreak(SipCall.NumberPhone);
			}
		}

	}
}
