/*
 * Sends byte requests over a serial port and collects replies from it. OpenPort builds an 8N1 port
 * with CR as the line ending and returns null if opening fails. Every ProcessRequestAck and
 * ProcessRequest overload funnels into the full ProcessRequest. That method writes the request
 * under a write lock, then polls BytesToRead until the chosen completion rule is met, the timeout
 * passes or the work is cancelled. The lock belongs to the instance, so it serialises writes only
 * among callers sharing one reader.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using ObvaTo;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
	public class AsReader
	{
		/// <summary>
		/// Общий объект синхронизации данных
		/// </summary>
		private readonly VspLockerSlim Locker =
			new VspLockerSlim("AsdvReader", LockRecursionPolicy.SupportsRecursion);

		public SerialPort OpenPort(int portNumber, int comSpeed)
		{
			return OpenPort(String.Format("COM{0}", portNumber), comSpeed);
		}

		public SerialPort OpenPort(string comPort, int comSpeed)
		{
			SerialPort port = null;
			try
			{
				port = new SerialPort();
				// Driver read and write timeouts in milliseconds; the response wait below uses its
				// own responseTimeOut.
				port.ReadTimeout = 2000;
				port.WriteTimeout = 2000;
				port.PortName = comPort;
				port.BaudRate = comSpeed;
				port.Parity = Parity.None;
				port.StopBits = StopBits.One;
				port.DataBits = 8;
				port.Handshake = Handshake.None;
				port.NewLine = "\r";
				port.DtrEnable = true;
				port.Open();
				return port;
			}
			catch
			{
				// Closes a port that was created but failed to open; ClosePort swallows any
				// exception from Close.
				ClosePort(port);
				return null;
			}
		}
		
		public void ClosePort(SerialPort serialPort)
		{
			if(serialPort != null)
			{
				try
				{
					serialPort.Close();
				}
				catch {}
			}
		}
		
		public AsReaderResult ProcessRequestAck(SerialPort serialPort, byte[] request, uint responseTimeOut,
			VspThreadWorkEventArgs args, AsReaderWaitAckEnum waitAck, bool disablePause)
		{
			byte[] buf = null;
			// Sends the whole request; needByteCount -1 means no fixed length, so only the
			// acknowledgement rule can end the read.
			return ProcessRequest(serialPort, request, request == null ? (int?)null: request.Length, -1, responseTimeOut, args, ref buf,
				waitAck, disablePause);
		}

		public AsReaderResult ProcessRequestAck(SerialPort serialPort, byte[] request, uint responseTimeOut,
			VspThreadWorkEventArgs args, bool disablePause)
		{
			byte[] buf = null;
			return ProcessRequest(serialPort, request, request == null ? (int?)null: request.Length, -1, responseTimeOut, args, ref buf,
				AsReaderWaitAckEnum.NextLine, disablePause);
		}

		public AsReaderResult ProcessRequestAck(SerialPort serialPort, byte[] request, int? requestLength, 
			uint responseTimeOut, VspThreadWorkEventArgs args, bool disablePause)
		{
			byte[] buf = null;
			return ProcessRequest(serialPort, request, requestLength, -1, responseTimeOut, args, ref buf,
				AsReaderWaitAckEnum.NextLine, disablePause);
		}

		public AsReaderResult ProcessRequest(SerialPort serialPort, byte[] request, int needByteCount,
			uint responseTimeOut, VspThreadWorkEventArgs args, bool disablePause)
		{
			byte[] buf = null;
			// waitAck None leaves needByteCount in charge: 0 waits for an ETX frame, a positive
			// value waits for that many bytes, and a negative value reads nothing.
			return ProcessRequest(serialPort, request, request == null ? (int?)null: request.Length, needByteCount, responseTimeOut, args, ref buf,
				AsReaderWaitAckEnum.None, disablePause);
		}

		public AsReaderResult ProcessRequest(SerialPort serialPort, byte[] request, int needByteCount,
			uint responseTimeOut, VspThreadWorkEventArgs args, int? bufferInitSize, bool disablePause)
		{
			// Preallocates the receive buffer so small replies need no resize.
			byte[] buf = bufferInitSize.HasValue ? new byte[bufferInitSize.Value] : null;
			return ProcessRequest(serialPort, request, request == null ? (int?)null: request.Length, needByteCount, responseTimeOut, args, ref buf,
				AsReaderWaitAckEnum.None, disablePause);
		}

		public AsReaderResult ProcessRequest(SerialPort serialPort, byte[] request, int needByteCount,
			uint responseTimeOut, VspThreadWorkEventArgs args, ref byte[] buffer, bool waitAck, bool disablePause)
		{
			return ProcessRequest(serialPort, request, request == null ? (int?)null: request.Length, needByteCount,
				responseTimeOut, args, ref buffer, waitAck ? AsReaderWaitAckEnum.NextLine : AsReaderWaitAckEnum.None,
				disablePause);
		}

		public AsReaderResult ProcessRequest(SerialPort serialPort, byte[] request, int needByteCount,
			uint responseTimeOut, VspThreadWorkEventArgs args, ref byte[] buffer, AsReaderWaitAckEnum waitAck,
			bool disablePause)
		{
			return ProcessRequest(serialPort, request, request == null ? (int?)null: request.Length, needByteCount,
				responseTimeOut, args, ref buffer, waitAck, disablePause);
		}

		public AsReaderResult ProcessRequest(SerialPort serialPort, byte[] request, int? requestLength,
			int needByteCount, uint responseTimeOut, VspThreadWorkEventArgs args, ref byte[] buffer,
			AsReaderWaitAckEnum waitAck, bool disablePause)
		{
			if (request == buffer)
			{
				new AsReaderResult(ErrorEnum.Busy);
			}

			try
			{
				if (!disablePause)
				{
					args.Thread.Sleep(20);
				}

				uint start;
				byte[] buf = null;
				// Trims the request to requestLength: a 10-byte request with requestLength 6 sends
				// the first 6 bytes, and requestLength 20 is capped at 10. With a null request or
				// requestLength, nothing is written and the port buffers are only cleared.
				if (request != null && request.Length > 0 && requestLength != null)
				{
					if (request.Length == requestLength)
					{
						buf = request;
					}
					else
					{
						buf = request.Take(Math.Min(request.Length, requestLength.Value)).ToArray();
					}
				}

				// The lock covers only clearing and writing; start is taken after the write, so
				// responseTimeOut counts from that point.
				using (LockTicket.Create(Locker, LockTypeEnum.Write, args?.CancellationToken ?? default))
				{
					serialPort.DiscardInBuffer();
					serialPort.DiscardOutBuffer();
					if (buf != null && buf.Length > 0)
					{
						serialPort.Write(buf, 0, buf.Length);
					}

					start = VspCommonHelper.GetTickCount();
				}

				//если необходим чтение ответа
				if (needByteCount >= 0 || waitAck != AsReaderWaitAckEnum.None)
				{
					int read = 0;
					// Reset on every received chunk, so it measures the quiet time since the last
					// byte.
					uint tmStart = VspCommonHelper.GetTickCount();
					const uint TimeoutAnyBuf = 250;

					while (args == null || !args.Cancel)
					{
						//если время ожидания вышло - заканчиваем транзакцию
						if (VspCommonHelper.GetTickCountDiff(start) > responseTimeOut)
						{
							return new AsReaderResult(ErrorEnum.DeviceNotResponse);
						}

						//получаем количество байт в буфере -- сколько можно прочитать
						int toRead = serialPort.BytesToRead;
						// In ModemResponse mode a silent line is still evaluated once 250 tick
						// units pass without new bytes.
						if (toRead > 0 || (waitAck == AsReaderWaitAckEnum.ModemResponse &&
							VspCommonHelper.GetTickCountDiff(tmStart) >= TimeoutAnyBuf))
						{
							if (toRead > 0)
							{
								//если буфер для приема нулевой или недостаточного объема для записи новых принятых байт
								if (buffer == null)
								{
									// The first allocation holds at least needByteCount bytes: 4
									// waiting with 16 needed gives 16. Later growth is exactly
									// read plus toRead.
									buffer = new byte[Math.Max(toRead, needByteCount)];
								}
								else if (buffer.Length < read + toRead)
								{
									Array.Resize(ref buffer, read + toRead);
								}

								//читаем байты
								read += serialPort.Read(buffer, read, toRead);

								//засекаем время начала принятия ответа
								tmStart = VspCommonHelper.GetTickCount();
							}

							switch (waitAck)
							{
								case AsReaderWaitAckEnum.None: //нужно определенное количество байт
									if (needByteCount == 0)
									{
										// Returns once ETX sits past index 0 and read minus its
										// index exceeds 3. Read 10 with ETX at 5 gives 5, so the
										// frame is returned.
										int ind = SpDataProtocol.FindMarker(SpDataProtocol.ETX, buffer, 0, read);
										if (ind > 0 && read - ind > 3)
											return new AsReaderResult(buffer, read);
									}
									else if (needByteCount > 0 && read >= needByteCount)
									{
										// Extra bytes stay in the buffer but are cut from the
										// reported length: 11 read with 8 needed reports 8.
										if (read > needByteCount)
											read = needByteCount;
										return new AsReaderResult(buffer, read);
									}
									break;

								case AsReaderWaitAckEnum.ModemResponse:
									// Keeps polling until the line has been quiet for
									// TimeoutAnyBuf, then applies the line-end check.
									if (VspCommonHelper.GetTickCountDiff(tmStart) < TimeoutAnyBuf)
									{
										continue;
									}
									goto case AsReaderWaitAckEnum.NextLine;

								case AsReaderWaitAckEnum.NextLine:
									bool sameBegin = false;
									if (waitAck == AsReaderWaitAckEnum.ModemResponse && 
										buf != null && buf.Length <= read)
									{
										// Detects a modem echo of the sent request at the start of
										// the reply.
										sameBegin = buf.SequenceEqual(buffer.Take(buf.Length));
									}

									for (int ind = 0; ind < read; ++ind)
									{
										// Without an echo, an End byte before needByteCount is
										// skipped; with need 5, End at index 3 does not finish the
										// reply.
										if (buffer[ind] == AsdProtocol.End)
										{
											//если ответ повторяет запрос - нужен 0x0D после непустого ответа
											if (sameBegin || ind < needByteCount)
											{
												if (!sameBegin || buf == null || buf.Length >= ind)
												{
													continue;
												}

												if (!buffer.Skip(buf.Length).Take(ind - buf.Length).Any(c => c != AsdProtocol.End))
												{
													continue;
												}
											}

											//если пустой запрос - возвращаем фактическое количество принятых байт
											if (waitAck == AsReaderWaitAckEnum.NextLine && needByteCount > 0 && read >= needByteCount)
											{
												read = needByteCount;
											}
											return new AsReaderResult(buffer, read);
										}
									}
									// No acceptable terminator yet, so polling continues.
									break;
							}
						}
					}

					// Reached only when the loop stops on args.Cancel.
					return new AsReaderResult(ErrorEnum.Closed);
				}
				// With no reply expected, the call waits the full response timeout and then
				// reports Ok.
				args.Thread.Sleep((int)responseTimeOut);
				return new AsReaderResult(ErrorEnum.Ok);
			}
			catch (Exception ex)
			{
				// Cancellation propagates to the caller; any other failure, such as a port read
				// error, becomes UnkownSignal.
				if (VspCommonHelper.IsCancelException(ex))
				{
					throw;
				}

				return new AsReaderResult(ErrorEnum.UnkownSignal);
			}
		}
	}
}
