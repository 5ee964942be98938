/*
 * Builds request frames and decodes replies for a family of meters over four protocol variants,
 * chosen by Equip.EquipDef.Protocol. Values 0–2 use frames with a leading address placeholder and
 * trailing checksum room, which OnCompleteRequestData fills; value 3 uses frames that open with
 * 0xAA. OnProcessRequest turns a task into RequestData. OnProcessResponse strips the reply with
 * GetClearedData, then either writes a value string or rebuilds the request on the same object and
 * returns early, so one task can span several exchanges. Archive reads keep their search state in
 * EquipTask.Tag (a ReadDataAkron pair) and EquipTask.Stage: they guess a record index from the
 * device clock, then bisect, then step through indexes. Journal rows pair two replies, and
 * OnSetComPortCondition sets serial framing per protocol.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;
using System.IO.Ports;
using System.Globalization;
using ObvaTo;
using ObvaTo.Drivers.Ports;

namespace ObvaTo.Drivers
{
	public class Signur_Driver : GallezaModBusRTUDriver
	{
		/// <summary>
		/// Function codes for per-channel hour and day archive reads; besides matching incoming
		/// tasks, FillRequestArchive writes some of them into requests when it splits a joined read
		/// into its channel 1 and channel 2 parts.
		/// </summary>
		public const int COMMAND_READ_ARCH_HOUR_CH_1 = 0x68; // 104
		public const int COMMAND_READ_ARCH_DAY_CH_1 = 0x69; // 105
		public const int COMMAND_READ_ARCH_HOUR_CH_2 = 0x43; // 67
		public const int COMMAND_READ_ARCH_DAY_CH_2 = 0x44; // 68
		/// <summary>
		/// Joined codes ask for one row built from both channels: the request path replaces them
		/// with a per-channel code chosen by EquipTask.Stage, and GetParsedArchive merges the two
		/// stored replies.
		/// </summary>
		public const int COMMAND_READ_ARCH_HOUR_JOINED = 0xAB; // 171
		public const int COMMAND_READ_ARCH_DAY_JOINED = 0xAD; // 173

		public Signur_Driver(EquipTypeInfo equipTypeInfo, SIGNURProtocol SIGNURProtocol) : base(equipTypeInfo, SIGNURProtocol) { }

		/// <summary>
		/// Finishes a request built by OnProcessRequest, only for protocols 0–2: leading
		/// placeholder bytes are overwritten with the bus address and trailing ones with a
		/// checksum, each step only when Protocol.StuffRequest reserves bytes on that side.
		/// </summary>
		protected override void OnCompleteRequestData(ProcessRequestData data)
		{
			if (Equip.EquipDef.Protocol == 0 || Equip.EquipDef.Protocol == 1 || Equip.EquipDef.Protocol == 2)
			{
				if (Protocol.StuffRequest.Before > 0)
				{
					// GetAddress output is copied over the start of the frame, which is why the
					// builders reserve a 0x00 first byte for protocols 0–2.
					byte[] adress = Protocol.GetAddress(Equip.EquipDef.BusAddress);
					Array.Copy(adress, 0, data.RequestData, 0, adress.Length);
				}

				if (Protocol.StuffRequest.After > 0)
				{
					// The sum covers every byte before the last After bytes and is written so it
					// ends at the frame's last byte; with an 8-byte frame and After = 2, bytes 0–5
					// are summed and a 2-byte result lands in bytes 6–7. The address is written
					// first, so the sum includes it.
					var req = Protocol.GetSum(ref data.RequestData, 0, data.RequestData.Length - Protocol.StuffRequest.After);
					Array.Copy(req, 0, data.RequestData, data.RequestData.Length - req.Length, req.Length);
				}
			}
		}

		/// <summary>
		/// Returns only the payload of a reply. For protocols 0–2 the third byte is read as the
		/// payload length and that many bytes after the three-byte header are kept, dropping
		/// whatever follows; for any other protocol everything except the last two bytes is kept.
		/// </summary>
		internal override byte[] GetClearedData(ProcessResponseData data)
		{
			if (Equip.EquipDef.Protocol == 0 || Equip.EquipDef.Protocol == 1 || Equip.EquipDef.Protocol == 2)
			{
				// Example: reply 01 03 04 AA BB CC DD 12 34 gives AA BB CC DD; a length byte
				// larger than what remains just yields a shorter array, since Take stops at the
				// end.
				return data.ResponseData.Skip(3).Take(data.ResponseData[2]).ToArray();
			}
			else
			{
				// Here the leading bytes stay, so offsets used by callers count from the first
				// byte of the reply.
				return data.ResponseData.Take(data.ResponseData.Length - 2).ToArray();
			}
		}

		/// <summary>
		/// Turns the task into RequestData and sets Error. Branches are tried in order and each
		/// matching one returns; a function number matching none leaves RequestData and Error as
		/// they were. OnProcessResponse calls this method again with the same data object for
		/// follow-up reads, and the Stage and Tag it has set decide which bytes are built.
		/// </summary>
		protected override void OnProcessRequest(ProcessRequestData data)
		{
			#region ModBusSignur
			// Commands are rejected; this driver only builds reads.
			if (data.EquipTask.RequestType == RequestTypeEnum.ExecCommand)
			{
				data.Error = ErrorEnum.WrongTypeParameterByProtocol;
				return;
			}

			// запрос ТИ
			if (data.EquipTask.ReqParam.FunctionNumber == 0x03)
			{
				// Single-value read with function 0x03: the frame is a placeholder byte, the
				// function, two 16-bit fields whose high bytes are zero, and two checksum
				// placeholder bytes.
				List<byte> request = new List<byte>();
                // Protocol 3 has no frame for this function, so the task fails with
                // WrongTypeParameterByProtocol.
                if (Equip.EquipDef.Protocol == 3)
                {
					data.Error = ErrorEnum.WrongTypeParameterByProtocol;
					return;
				}

                request.Add(0x00);
				request.Add((byte)data.EquipTask.ReqParam.FunctionNumber);
				request.Add(0x00);

				// For read codes 15, 16 and 18 the low byte of the first field depends on
				// EquipTypeCode and, for types 0xF9 and 0xD1, on ChannelNumber; for example type
				// 0xF9 with channel 2 gives 0x34.
				if (data.EquipTask.ReqParam.ReadCode == 15 || data.EquipTask.ReqParam.ReadCode == 16 || data.EquipTask.ReqParam.ReadCode == 18)
				{
					if ((int)Equip.EquipDef.EquipTypeCode == 0xC6 || (int)Equip.EquipDef.EquipTypeCode == 0x173 || (int)Equip.EquipDef.EquipTypeCode == 0x109 || (int)Equip.EquipDef.EquipTypeCode == 0x10a)
					{
						request.Add(6);
					}
					else if ((int)Equip.EquipDef.EquipTypeCode == 0xCe || (int)Equip.EquipDef.EquipTypeCode == 0xCF || (int)Equip.EquipDef.EquipTypeCode == 0x108 || (int)Equip.EquipDef.EquipTypeCode == 0x107)
					{
						request.Add(4);
					}
					else if ((int)Equip.EquipDef.EquipTypeCode == 0xF9)
					{
						if (data.EquipTask.ReqParam.ChannelNumber == 1)
						{
							request.Add(4);
						}
						else if (data.EquipTask.ReqParam.ChannelNumber == 2)
						{
							request.Add(0x34);
						}
					}
					else if ((int)Equip.EquipDef.EquipTypeCode == 0xD1)
					{
						if (data.EquipTask.ReqParam.ChannelNumber == 1)
						{
							request.Add(6);
						}
						else if (data.EquipTask.ReqParam.ChannelNumber == 2)
						{
							request.Add(0x36);
						}
					}
				}
				else
				{
					// Other read codes take the low byte of RawDataOffset; the cast drops higher
					// bits, so an offset of 0x104 is sent as 0x04.
					request.Add((byte)data.EquipTask.ReqParam.RawDataOffset);
				}

				request.Add(0);

				// Count byte: 2 unless read code and type pick another, e.g. read code 21 asks for
				// 4 and codes 19, 20, 23 and 24 for 1.
				byte len = 2;
				if(data.EquipTask.ReqParam.ReadCode == 15 || data.EquipTask.ReqParam.ReadCode == 16 || data.EquipTask.ReqParam.ReadCode == 18)
				{
					if ((int)Equip.EquipDef.EquipTypeCode == 0xC6 || (int)Equip.EquipDef.EquipTypeCode == 0x173 || (int)Equip.EquipDef.EquipTypeCode == 0x109 || (int)Equip.EquipDef.EquipTypeCode == 0xD1 || (int)Equip.EquipDef.EquipTypeCode == 0x10a)
					{
						len = 10;
					}
					else if ((int)Equip.EquipDef.EquipTypeCode == 0xCe || (int)Equip.EquipDef.EquipTypeCode == 0xCF || (int)Equip.EquipDef.EquipTypeCode == 0xF9 || (int)Equip.EquipDef.EquipTypeCode == 0x108)
					{
						len = 6;
					}
				}
				else if (data.EquipTask.ReqParam.ReadCode == 21)
				{
					len = 4;
				}
				else if (data.EquipTask.ReqParam.ReadCode == 19 || data.EquipTask.ReqParam.ReadCode == 20 || data.EquipTask.ReqParam.ReadCode == 23 || data.EquipTask.ReqParam.ReadCode == 24)
				{
					len = 1;
				}

				// Worked frame for read code 15 on type 0xC6: 00 03 00 06 00 0A 00 00, before the
				// address and checksum are filled in.
				request.Add(len);
				request.Add(0);
				request.Add(0);

				// The last two zero bytes are the room OnCompleteRequestData uses for the
				// checksum.
				data.RequestData = new byte[request.Count];
				request.CopyTo(data.RequestData);
				data.Error = ErrorEnum.Ok;
				return;
			}

			if (data.EquipTask.ReqParam.FunctionNumber == 0x65 || data.EquipTask.ReqParam.FunctionNumber == 0x66
				|| data.EquipTask.ReqParam.FunctionNumber == 0x67 ||	data.EquipTask.ReqParam.FunctionNumber == 0x41 || data.EquipTask.ReqParam.FunctionNumber == 0x42)
			{
				// Parameter block reads (functions 0x65–0x67, 0x41, 0x42) carry no index or count,
				// only the function selector.
				List<byte> request = new List<byte>();

				// Protocol 3 frames are two bytes: 0xAA and a sub-code mapped from the function
				// (0x65→1, 0x66→2, 0x67→3, 0x41→0x42, 0x42→0x43), with no placeholder bytes.
				if (Equip.EquipDef.Protocol == 3)
				{
					request.Add(0xaa);

					if (data.EquipTask.ReqParam.FunctionNumber == 0x65)
					{
						request.Add(1);
					}
					else if (data.EquipTask.ReqParam.FunctionNumber == 0x66)
					{
						request.Add(2);
					}
					else if (data.EquipTask.ReqParam.FunctionNumber == 0x67)
					{
						request.Add(0x03);
					}
					else if (data.EquipTask.ReqParam.FunctionNumber == 0x41)
					{
						request.Add(0x42);
					}
					else if (data.EquipTask.ReqParam.FunctionNumber == 0x42)
					{
						request.Add(0x43);
					}
				}
				else
				{
					// Protocols 0–2 send the address placeholder, the function and two checksum
					// placeholder bytes.
					request.Add(0x00);
					request.Add((byte)data.EquipTask.ReqParam.FunctionNumber);
					request.Add(0x00);
					request.Add(0x00);
				}

				data.RequestData = new byte[request.Count];
				request.CopyTo(data.RequestData);
				data.Error = ErrorEnum.Ok;
				return;
			}

			// запрос дата время
			if (data.EquipTask.ReqParam.FunctionNumber == 0x6B && data.EquipTask.ReqParam.Format == 0x64)
			{
				List<byte> request = new List<byte>();

				// Both frames are fixed byte sequences; a protocol value outside 0–3 leaves the
				// list empty and still reports Ok.
				if (Equip.EquipDef.Protocol == 0 || Equip.EquipDef.Protocol == 1 || Equip.EquipDef.Protocol == 2)
				{
					request.Add(0x00);
					request.Add(0x6B);
					request.Add(0x64);
					request.Add(0x01);
					request.Add(0x00);
					request.Add(0x00);
				}
				else if (Equip.EquipDef.Protocol == 3)
				{
					request.Add(0xaa);
					request.Add(0x07);
					request.Add(0x00);
					request.Add(0x00);
					request.Add(0x01);
				}

				data.RequestData = new byte[request.Count];
				request.CopyTo(data.RequestData);
				data.Error = ErrorEnum.Ok;
				return;
			}
			#endregion

			#region Грани Т-Д220, Т-Д221, Т-Д222, Т-Д280, Т-Д281, Т-Д282
			// запрос архива
			if (data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_HOUR_CH_1 	|| data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_DAY_CH_1
				|| data.EquipTask.ReqParam.FunctionNumber == 0x6a || data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_HOUR_CH_2
				|| data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_DAY_CH_2 || data.EquipTask.ReqParam.FunctionNumber == 0x45
				|| data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_DAY_JOINED || data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_HOUR_JOINED
				)
			{
				// Archive and journal reads share one builder: a protocol-specific first byte, a
				// body chosen by Stage and ArrayFormat, and for protocols 0–2 two checksum
				// placeholders.
				List<byte> request = new List<byte>();

				if (Equip.EquipDef.Protocol == 0 || Equip.EquipDef.Protocol == 1 || Equip.EquipDef.Protocol == 2)
				{
					request.Add(0x00);
				}
				else if(Equip.EquipDef.Protocol == 3)
				{
					request.Add(0xaa);
				}

				// структура
				if (IsGetArchiveStructure(data) && data.EquipTask.Stage == 0)
				{
					if (Equip.EquipDef.Protocol == 0 || Equip.EquipDef.Protocol == 1 || Equip.EquipDef.Protocol == 2)
					{
						request.Add(0x68);
						request.Add(0x00);
						request.Add(0x01);
						request.Add(0x01);
					}
					else if (Equip.EquipDef.Protocol == 3)
					{
						request.Add(0x04);
						request.Add(0x00);
						request.Add(0x01);
						request.Add(0x01);
					}
				}
				// данные
				else
				{
					// ArrayFormat 0x3f selects an indexed archive read and 0x40 a journal read;
					// any other value, or a builder returning false, fails the task with
					// FunctionArchiveFailed.
					if (data.EquipTask.ReqParam.ArrayFormat == 0x3f)
					{
						if (!FillRequestArchive(data, request))
						{
							data.Error = ErrorEnum.FunctionArchiveFailed;
							return;
						}
					}
					else if (data.EquipTask.ReqParam.ArrayFormat == 0x40)
					{
						if (!FillRequestJournal(data, request))
						{
							data.Error = ErrorEnum.FunctionArchiveFailed;
							return;
						}
					}
					else
					{
						data.Error = ErrorEnum.FunctionArchiveFailed;
						return;
					}
				}

				// Only protocols 0–2 get checksum placeholders; protocol 3 frames end with the
				// builder's last byte.
				if (Equip.EquipDef.Protocol == 0 || Equip.EquipDef.Protocol == 1 || Equip.EquipDef.Protocol == 2)
				{
					request.Add(0x00);
					request.Add(0x00);
				}

				data.RequestData = new byte[request.Count];
				request.CopyTo(data.RequestData);
				data.Error = ErrorEnum.Ok;
				return;
			}
			#endregion
		}

		/// <summary>
		/// Decodes the reply for the task's function. Single values are formatted with their
		/// measure unit; archive and journal reads run a multi-step exchange in which a step may
		/// store state in Tag and Stage, rebuild the request through OnProcessRequest and return
		/// before Value is set. Value, Error and TableKey are written only at the end, and only
		/// when Error is Ok or SocketOpen.
		/// </summary>
		protected override void OnProcessResponse(ProcessResponseData data)
		{
			// Remains the value when no branch below assigns valueStr, e.g. for a function number
			// none of them handles.
			string valueStr = "\t\f";

			#region ModBusSignur
			// запрос ТИ
			if (data.EquipTask.ReqParam.FunctionNumber == 0x65 || data.EquipTask.ReqParam.FunctionNumber == 0x66
				|| data.EquipTask.ReqParam.FunctionNumber == 0x67 || data.EquipTask.ReqParam.FunctionNumber == 0x41
				|| data.EquipTask.ReqParam.FunctionNumber == 0x42 || data.EquipTask.ReqParam.FunctionNumber == 0x03
				|| (data.EquipTask.ReqParam.FunctionNumber == 0x6b && data.EquipTask.ReqParam.Format == 0x64))
			{
				// RawDataOffset indexes into the stripped payload, not the raw reply.
				int offset = (int)data.EquipTask.ReqParam.RawDataOffset;
				byte[] responseData = GetClearedData(data);

				byte[] buffer = new byte[4];
				object parsedValue = null;

				if (data.EquipTask.ReqParam.FunctionNumber == 0x65)
				{
					if (data.EquipTask.ReqParam.ReadCode == 0)
					{
						parsedValue = responseData[offset];
					}
					else if (data.EquipTask.ReqParam.ReadCode == 1)
					{
						// Shows the byte's two hex digits with a dot between them: 0x23 gives
						// "2.3".
						string hex = responseData[offset].ToString("X");
						parsedValue = $"{hex[0]}.{hex[1]}";
					}
					else if (data.EquipTask.ReqParam.ReadCode == 2)
					{
						// && binds tighter than ||, so type 0xC6 needs payload byte 1 above 82,
						// type 0xCE needs it at least 80, and types 0xCF, 0xF9, 0x108, 0x107 and
						// 0x173 qualify with no check; these read a 32-bit unsigned number at the
						// offset.
						if((int)Equip.EquipDef.EquipTypeCode == 0xC6 && responseData[1] > 82 ||
							(int)Equip.EquipDef.EquipTypeCode == 0xCe && responseData[1] >= 80 ||
							((int)Equip.EquipDef.EquipTypeCode == 0xCF || (int)Equip.EquipDef.EquipTypeCode == 0xF9 || (int)Equip.EquipDef.EquipTypeCode == 0x108 ||
							(int)Equip.EquipDef.EquipTypeCode == 0x107 || (int)Equip.EquipDef.EquipTypeCode == 0x173))
						{
							parsedValue = BitConverter.ToUInt32(responseData, offset);
						}
						else
						{
							// Other types read the four bytes at the offset as text in the
							// platform default encoding.
							parsedValue = System.Text.Encoding.Default.GetString(responseData, offset, 4);
						}
					}
				}
				else if (data.EquipTask.ReqParam.FunctionNumber == 0x66 || data.EquipTask.ReqParam.FunctionNumber == 0x41)
				{
					switch (data.EquipTask.ReqParam.ReadCode)
					{
						// значение
						case 3: case 4:
							// Four bytes from the offset are read as a float in host byte order.
							Array.Copy(responseData, offset, buffer, 0, 4);
							parsedValue = BitConverter.ToSingle(buffer, 0);
							break;

						// q4
						case 5:
							Array.Copy(responseData, offset, buffer, 0, 4);
							// Scaled integer: a 32-bit signed raw value at the offset is
							// multiplied by 10^(pow−3), where pow is payload byte 12 or 16
							// depending on EquipTypeCode; a type in neither list keeps pow 0,
							// giving a factor of 0.001.
							int pow = 0;
							double powVal = 0;
							if ((int)Equip.EquipDef.EquipTypeCode == 0xC6 || (int)Equip.EquipDef.EquipTypeCode == 0x173 || (int)Equip.EquipDef.EquipTypeCode == 0x109 || (int)Equip.EquipDef.EquipTypeCode == 0xD1 || (int)Equip.EquipDef.EquipTypeCode == 0x10a)
							{
								pow = responseData[12];
							}
							else if((int)Equip.EquipDef.EquipTypeCode == 0xCe || (int)Equip.EquipDef.EquipTypeCode == 0xCF || (int)Equip.EquipDef.EquipTypeCode == 0xF9 || (int)Equip.EquipDef.EquipTypeCode == 0x108)
							{
								pow = responseData[16];
							}

							powVal = Math.Pow(10, pow - 3);
							// Example: raw 12345 with pow 2 gives 12345 × 0.1 = 1234.5; with pow 3
							// the raw value is kept unchanged.
							parsedValue = (double)((int)BitConverter.ToInt32(buffer, 0) * powVal);
							break;

						// точность
						case 6: case 8:
							// One payload byte taken as an unsigned number.
							parsedValue = responseData[offset];
							break;

						// мгновенное значение
						case 7:
							Array.Copy(responseData, offset, buffer, 0, 4);
							parsedValue = System.BitConverter.ToInt32(buffer, 0);
							break;
					}
				}
				else if (data.EquipTask.ReqParam.FunctionNumber == 0x67 || data.EquipTask.ReqParam.FunctionNumber == 0x42)
				{
					switch (data.EquipTask.ReqParam.ReadCode)
					{
						// сезонный дифдоход
						case 9:
							Array.Copy(responseData, offset, buffer, 0, 4);
							parsedValue = BitConverter.ToSingle(buffer, 0);
							break;

						// дифднвной доход
						case 10:
							Array.Copy(responseData, offset, buffer, 0, 4);
							parsedValue = BitConverter.ToSingle(buffer, 0);
							break;

						// период накопления суточного архива
						case 11:
							parsedValue = responseData[offset];
							break;
					}
				}
				else if (data.EquipTask.ReqParam.FunctionNumber == 0x03)
				{
					switch (data.EquipTask.ReqParam.ReadCode)
					{
						case 12: case 13: case 14:
							// These read codes take the first four payload bytes and ignore
							// RawDataOffset; the request built for function 0x03 already put the
							// offset into the frame.
							Array.Copy(responseData, 0, buffer, 0, 4);
							parsedValue = BitConverter.ToSingle(buffer, 0);
							break;

						case 15: case 16: case 18:
							Array.Copy(responseData, offset, buffer, 0, 4);
							int pow = 0;
							double powVal = 0;
							// Same scaling as read code 5, but the exponent is payload byte 18 for
							// types 0xC6, 0x173, 0x109, 0xD1 and 0x10a, and byte 10 for 0xCE,
							// 0xCF, 0xF9 and 0x108.
							if ((int)Equip.EquipDef.EquipTypeCode == 0xC6 || (int)Equip.EquipDef.EquipTypeCode == 0x173 || (int)Equip.EquipDef.EquipTypeCode == 0x109 || (int)Equip.EquipDef.EquipTypeCode == 0xD1 || (int)Equip.EquipDef.EquipTypeCode == 0x10a)
							{
								pow = responseData[18];
							}
							else if ((int)Equip.EquipDef.EquipTypeCode == 0xCe || (int)Equip.EquipDef.EquipTypeCode == 0xCF || (int)Equip.EquipDef.EquipTypeCode == 0xF9 || (int)Equip.EquipDef.EquipTypeCode == 0x108)
							{
								pow = responseData[10];
							}

							powVal = Math.Pow(10, pow - 3);
							parsedValue = (double)((int)BitConverter.ToInt32(buffer, 0) * powVal);
							break;

						case 17:
							Array.Copy(responseData, 0, buffer, 0, 4);
							parsedValue = System.BitConverter.ToInt32(buffer, 0);
							break;

						case 19:
							parsedValue = responseData[0];
							break;

						case 20:
							parsedValue = responseData[1];
							break;

						case 21:
							// Seven payload bytes in BCD: [0] seconds, [1] minutes, [2] hour, [4]
							// day, [5] month, [6] year after 2000; byte [3] is not used.
							byte[] timeBuffer = new byte[7];
							responseData = GetClearedData(data);
							Array.Copy(responseData, 0, timeBuffer, 0, 7);

							for(int i = 0; i < timeBuffer.Length; i++)
							{
								// BCD to binary: the byte's hex text is read as a decimal number,
								// so 0x59 becomes 59; a nibble above 9, as in 0x1A, makes
								// Convert.ToInt32 throw FormatException.
								string tmp = timeBuffer[i].ToString("X");
								timeBuffer[i] = (byte)Convert.ToInt32(tmp, 10);
							}

							// A field out of range, e.g. month 0, makes the DateTime constructor
							// throw.
							parsedValue = new DateTime(2000 + timeBuffer[6], timeBuffer[5], timeBuffer[4], timeBuffer[2], timeBuffer[1], timeBuffer[0], 0, DateTimeKind.Utc);
							break;

						case 23:
							parsedValue = responseData[1];
							break;

						case 24:
							parsedValue = System.Text.Encoding.Default.GetString(responseData, 1, 1);
							break;
					}
				}
				else if (data.EquipTask.ReqParam.FunctionNumber == 0x6B)
				{
					// Date-time reply: five BCD bytes as minutes, hour, day, month and year after
					// 2000, with seconds set to zero.
					byte[] timeBuffer = new byte[5];
					responseData = GetClearedData(data);
					Array.Copy(responseData, 0, timeBuffer, 0, 5);
					for (int i = 0; i < timeBuffer.Length; i++)
					{
						string tmp = timeBuffer[i].ToString("X");						
						timeBuffer[i] = (byte)Convert.ToInt32(tmp, 10);
					}

					parsedValue = new DateTime(2000 + timeBuffer[4], timeBuffer[3], timeBuffer[2], timeBuffer[1], timeBuffer[0], 0, 0, DateTimeKind.Utc);
				}

				// Without a measure unit the task fails with UnknownMeasureUnit and no value is
				// written.
				MeasureUnitInfo mu = GetMeasureUnitInfo(data);
				if (mu == null)
				{
					data.Error = ErrorEnum.UnknownMeasureUnit;
					return;
				}

				// The value and its unit are joined with a tab before DriverHelper.SetFrames wraps
				// them.
				valueStr = DriverHelper.SetFrames($"{ConvertDataValueToStrValue(parsedValue, true)}\t{mu.MeasureUnitToString()}");
			}
			#endregion

			#region Грани Т-Д220, Т-Д221, Т-Д222, Т-Д280, Т-Д281, Т-Д282
			// архив
			if (data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_HOUR_CH_1 || data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_DAY_CH_1
					|| data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_HOUR_CH_2 || data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_DAY_CH_2
					|| data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_DAY_JOINED || data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_HOUR_JOINED
				)
			{
				// Reply to the Stage 0 structure read: emits the column names as this step's
				// value, sets up the search state and advances Stage so the next request is a data
				// read.
				if (IsGetArchiveStructure(data))
				{
					// Two slots, one per channel; only joined reads fill prev[1], while prev[0]
					// also holds the search fields.
					var prev = new ReadDataAkron[2];
					for (int i = 0; i < prev.Length; i++)
					{
						prev[i] = new ReadDataAkron(i);
					}

					valueStr = DriverHelper.SetFramesAndJoin(GetFieldNameStrings(data, false));
					data.EquipTask.Stage++;

					byte[] deviceTime = new byte[4];
					byte[] responseData = GetClearedData(data);
					// The device clock is the last four payload bytes, in BCD, as hour, day, month
					// and year after 2000.
					Array.Copy(responseData, responseData.Length - 4, deviceTime, 0, 4);

					DateTime date;
					try
					{
						for (int i = 0; i < 4; i++)
						{
							string hex = deviceTime[i].ToString("X");
							deviceTime[i] = (byte)Convert.ToInt32(hex, 10);
						}

						date = new DateTime(2000 + deviceTime[3], deviceTime[2], deviceTime[1], deviceTime[0], 0, 0, 0, DateTimeKind.Utc);
					}
					catch
					{
						// An unreadable clock leaves DeviceTime at MinValue, so on the next step
						// nearly any target compares as newer than the device.
						date = DateTime.MinValue;
					}

					prev[0].DeviceTime = date;
					// Bisection bounds: LeftIndex starts at the oldest index, MaxRowCount, and
					// RightIndex at the newest, 1, since index 1 is the record at the device clock
					// (see GetArchiveRecordIndex).
					prev[0].LeftIndex = (short)data.EquipTask.TableInfo.MaxRowCount;
					prev[0].RightIndex = 1;
					// Tag carries this pair between exchanges; FillRequestArchive and later reply
					// steps cast it back.
					data.EquipTask.Tag = prev;
				}
				else
				{
					// SearchAlgorithm drives the lookup: 0 checks the index guessed from the
					// device clock, 1 bisects between LeftIndex and RightIndex, 2 reads
					// SearchIndex and steps toward older records.
					var prev = (ReadDataAkron[])data.EquipTask.Tag;

					// выбираем крайнюю точку
					if (prev[0].SearchAlgorithm == 0)
					{
						// выбранная дата больше даты в часовом счетчике
						if (data.EquipTask.RowKey.GetTime() > prev[0].DeviceTime)
						{
							// A target newer than the device clock would give an index below 1, so
							// reading starts at index 1 in step mode.
							prev[0].SearchIndex = 1;
							prev[0].SearchAlgorithm = 2;
							data.EquipTask.Tag = prev;
							// делаем повторный запрос архива файлов по новому адресу
							OnProcessRequest(data);
							// Returning here skips the final block, so no value is written for
							// this exchange; data keeps the rebuilt RequestData.
							return;
						}

						// проверяем выбранная дата равно дате в архиве по индексу
						DateTime recordTime;
						// An unreadable record at the guessed index switches to bisection with the
						// initial bounds.
						if (!TryParseArchiveDate(data, out recordTime))
						{
							prev[0].SearchAlgorithm = 1;
							data.EquipTask.Tag = prev;
							// делаем повторный запрос архива файлов по новому адресу
							OnProcessRequest(data);
							return;
						}

						// Record time is cut to the hour for hourly archives and to the day for
						// daily ones before comparing; the target from RowKey is compared as it
						// is.
						DateTime recordDateTime = new DateTime(recordTime.Year, recordTime.Month, recordTime.Day);
						if (data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_HOUR_CH_1 || data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_HOUR_CH_2 || data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_HOUR_JOINED)
						{
							recordDateTime = new DateTime(recordTime.Year, recordTime.Month, recordTime.Day, recordTime.Hour, 0, 0);
						}
						else if (data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_DAY_CH_1 || data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_DAY_CH_2 || data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_DAY_JOINED)
						{
							recordDateTime = new DateTime(recordTime.Year, recordTime.Month, recordTime.Day, 0, 0, 0);
						}

						if (data.EquipTask.RowKey.GetTime() == recordDateTime)
						{
							byte[] buffer = GetClearedData(data);
							// The payload is copied into the slot of the channel just read: Stage
							// 1 fills prev[0], Stage 2 fills prev[1].
							prev[data.EquipTask.Stage - 1].ReceivedBuffer = new byte[buffer.Length];
							Array.Copy(buffer, prev[data.EquipTask.Stage - 1].ReceivedBuffer, buffer.Length);

							if (data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_DAY_JOINED || data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_HOUR_JOINED)
							{
								if (data.EquipTask.Stage == 1)
								{
									// A joined read holds only channel 1 after Stage 1; Stage 2
									// makes FillRequestArchive send the channel 2 code for the
									// same index.
									data.EquipTask.Stage++;
									data.EquipTask.Tag = prev;
									OnProcessRequest(data);
									return;
								}
							}

							if (((data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_DAY_JOINED || data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_HOUR_JOINED) && data.EquipTask.Stage == 2)
								|| (data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_DAY_CH_1 || data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_DAY_CH_2
									|| data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_HOUR_CH_1 || data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_HOUR_CH_2))
							{
								prev[0].SearchAlgorithm = 2;
								// SearchIndex is set one past the matched index so the next row's
								// request starts at the next older record; e.g. device clock 12:00
								// and target 09:00 give index 4, so SearchIndex becomes 5.
								prev[0].SearchIndex = (short)(GetArchiveRecordIndex(data, prev[0].DeviceTime, data.EquipTask.RowKey.GetTime()) + 1);
								valueStr = DriverHelper.SetFramesAndJoin(GetParsedArchive(data));
								// Stage returns to 1 for the next row.
								data.EquipTask.Stage = 1;
							}
						}
						else
						{
							// сохраняем искомый индекс
							prev[0].SearchAlgorithm = 1;
							// Bisection starts with the guessed index as the oldest bound and
							// RightIndex still at 1.
							prev[0].LeftIndex = (short)GetArchiveRecordIndex(data, prev[0].DeviceTime, data.EquipTask.RowKey.GetTime());
							data.EquipTask.Tag = prev;
							// делаем повторный запрос архива файлов по новому адресу
							OnProcessRequest(data);
							return;
						}
					}
					// ищем индекс в архиве для указанной даты
					else if (prev[0].SearchAlgorithm == 1)
					{
						// Once the bounds are adjacent or crossed, the search settles on
						// RightIndex, the newer bound, and continues in step mode, which moves
						// toward older records from there.
						if (prev[0].LeftIndex - prev[0].RightIndex <= 1)
						{
							prev[0].SearchIndex = prev[0].RightIndex;
							prev[0].SearchAlgorithm = 2;
							data.EquipTask.Tag = prev;
							OnProcessRequest(data);
							return;
						}

						// The same midpoint FillRequestArchive used for the request this reply
						// answers; bounds 100 and 1 give 50.
						short tmp = (short)((prev[0].LeftIndex + prev[0].RightIndex) / 2);

						DateTime recordTime;
						if (!TryParseArchiveDate(data, out recordTime))
						{
							// An unreadable record moves the oldest bound down to the midpoint, so
							// the search continues among newer indexes.
							prev[0].LeftIndex = tmp;
							data.EquipTask.Tag = prev;
							OnProcessRequest(data);
							return;
						}

						DateTime recordDateTime = new DateTime(recordTime.Year, recordTime.Month, recordTime.Day);
						if (data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_HOUR_CH_1 || data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_HOUR_CH_2 || data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_HOUR_JOINED)
						{
							recordDateTime = new DateTime(recordTime.Year, recordTime.Month, recordTime.Day, recordTime.Hour, 0, 0);
						}
						else if (data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_DAY_CH_1 || data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_DAY_CH_2 || data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_DAY_JOINED)
						{
							recordDateTime = new DateTime(recordTime.Year, recordTime.Month, recordTime.Day, 0, 0, 0);
						}

						if (data.EquipTask.RowKey.GetTime() == recordDateTime)
						{
							byte[] buffer = GetClearedData(data);
							prev[data.EquipTask.Stage - 1].ReceivedBuffer = new byte[buffer.Length];
							Array.Copy(buffer, prev[data.EquipTask.Stage - 1].ReceivedBuffer, buffer.Length);

							if (data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_DAY_JOINED || data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_HOUR_JOINED)
							{
								if (data.EquipTask.Stage == 1)
								{
									data.EquipTask.Stage++;
									data.EquipTask.Tag = prev;
									OnProcessRequest(data);
									return;
								}
							}

							if (((data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_DAY_JOINED || data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_HOUR_JOINED) && data.EquipTask.Stage == 2)
								|| (data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_DAY_CH_1 || data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_DAY_CH_2
									|| data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_HOUR_CH_1 || data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_HOUR_CH_2))
							{

								prev[0].SearchAlgorithm = 2;
								// Here SearchIndex is set to the matched index itself.
								prev[0].SearchIndex = tmp;
								valueStr = DriverHelper.SetFramesAndJoin(GetParsedArchive(data));
								data.EquipTask.Stage = 1;
							}

						}
						else
						{
							// проверка для архива в котором меньший индекс является старшей записью
							if (data.EquipTask.RowKey.GetTime() < recordDateTime)
							{
								// Target older than the record at the midpoint: the match lies at
								// a higher index, so the newer bound moves up; with bounds 100 and
								// 1 and midpoint 50, the next midpoint is 75.
								prev[0].RightIndex = tmp;
							}
							else
							{
								// Target newer than that record: the oldest bound moves down to
								// the midpoint.
								prev[0].LeftIndex = tmp;
							}

							data.EquipTask.Tag = prev;
							OnProcessRequest(data);
							return;
						}
					}
					// получение данных из архива по индексу
					else if (prev[0].SearchAlgorithm == 2)
					{
						DateTime recordTime;
						if (!TryParseArchiveDate(data, out recordTime))
						{
							// An unreadable record yields a row of no-data strings for this key.
							valueStr = DriverHelper.SetFramesAndJoin(GetStringsNoData(data.EquipTask));
						}
						else if (prev[0].SearchIndex >= data.EquipTask.TableInfo.MaxRowCount)
						{
							// An index at or beyond MaxRowCount is treated as past the end, so a
							// no-data row is returned.
							valueStr = DriverHelper.SetFramesAndJoin(GetStringsNoData(data.EquipTask));
						}
						else
						{
							if (prev[0].SearchIndex < 1)
							{
								// An index below 1 is raised to 1, and that record is read before
								// comparing.
								prev[0].SearchIndex = 1;
								data.EquipTask.Tag = prev;
								OnProcessRequest(data);
								return;
							}

							DateTime recordDateTime = new DateTime(recordTime.Year, recordTime.Month, recordTime.Day);
							if(data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_HOUR_CH_1 || data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_HOUR_CH_2 || data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_HOUR_JOINED)
							{
								recordDateTime = new DateTime(recordTime.Year, recordTime.Month, recordTime.Day, recordTime.Hour, 0, 0);
							}
							else if(data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_DAY_CH_1 || data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_DAY_CH_2 || data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_DAY_JOINED)
							{
								recordDateTime = new DateTime(recordTime.Year, recordTime.Month, recordTime.Day, 0, 0, 0);
							}

							if (data.EquipTask.RowKey.GetTime() == recordDateTime)
							{
								byte[] buffer = GetClearedData(data);
								prev[data.EquipTask.Stage - 1].ReceivedBuffer = new byte[buffer.Length];
								Array.Copy(buffer, prev[data.EquipTask.Stage - 1].ReceivedBuffer, buffer.Length);

								if (data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_DAY_JOINED || data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_HOUR_JOINED)
								{
									if (data.EquipTask.Stage == 1)
									{
										data.EquipTask.Stage++;
										data.EquipTask.Tag = prev;
										OnProcessRequest(data);
										return;
									}
								}

								if (((data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_DAY_JOINED || data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_HOUR_JOINED) && data.EquipTask.Stage == 2)
									|| (data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_DAY_CH_1 || data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_DAY_CH_2
										|| data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_HOUR_CH_1 || data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_HOUR_CH_2))
								{
									// Matched: move to the next older index for the next row and
									// emit this one.
									prev[0].SearchIndex++;
									valueStr = DriverHelper.SetFramesAndJoin(GetParsedArchive(data));
									data.EquipTask.Stage = 1;
								}
							}
							else
							{
								// проверка для архива в котором меньший индекс является старшей записью
								if (data.EquipTask.RowKey.GetTime() < recordDateTime)
								{
									// Target older than this record: read the next older index and
									// compare again.
									prev[0].SearchIndex++;
									data.EquipTask.Tag = prev;
									OnProcessRequest(data);
									return;
								}

								// Target newer than this record: no data for this key; SearchIndex
								// is kept, so the same record is compared with the next key.
								data.EquipTask.Tag = prev;
								valueStr = DriverHelper.SetFramesAndJoin(GetStringsNoData(data.EquipTask));
							}
						}
					}
				}
			}
			// чтение журнала
			else if (data.EquipTask.ReqParam.FunctionNumber == 0x6a
				|| data.EquipTask.ReqParam.FunctionNumber == 0x45)
			{
				// Journal reads: the structure reply gives the column names; after it each row
				// needs two replies, both built by FillRequestJournal according to Stage.
				if (IsGetArchiveStructure(data))
				{
					valueStr = DriverHelper.SetFramesAndJoin(GetFieldNameStrings(data, false));
					data.EquipTask.Stage++;
				}
				else if (data.EquipTask.Stage > 0)
				{
					if (data.EquipTask.Stage == 1)
					{
						// The Stage 1 reply is kept whole in Tag, then Stage 2 asks for the second
						// record of the pair.
						data.EquipTask.Tag = GetClearedData(data);
						data.EquipTask.Stage++;
						OnProcessRequest(data);
						return;
					}

					// With both replies at hand one row is parsed, and Stage returns to 1 for the
					// next row.
					valueStr = DriverHelper.SetFramesAndJoin(ParseJournalString(data));
					data.EquipTask.Stage = 1;
				}
			}
			#endregion

			// Errors set earlier in this call, such as EquipDef from GetArchiveRecordIndex, return
			// without writing Value; SocketOpen passes as success.
			if (data.Error != ErrorEnum.SocketOpen && data.Error != ErrorEnum.Ok)
			{
				return;
			}

			// TableKey echoes the row key, so the value is tied to the row that was requested.
			data.Value = valueStr;
			data.Error = ErrorEnum.Ok;
			data.TableKey = data.EquipTask.RowKey;
		}

		/// <summary>
		/// Adds the archive command, the record index and 0x01 to request. The index depends on
		/// SearchAlgorithm: 0 uses the guess from the device clock, 1 the bisection midpoint, 2
		/// SearchIndex. Returns false, and the caller then fails the task, when the guess could not
		/// be made or the algorithm value is unknown.
		/// </summary>
		private bool FillRequestArchive(ProcessRequestData data, List<byte> request)
		{
			var prev = (ReadDataAkron[])data.EquipTask.Tag;
			short tmp = 1;
			// Guess from the device clock, capped at MaxRowCount; e.g. a target 300 hours back
			// with MaxRowCount 240 gives 240.
			int tmp2 = GetArchiveRecordIndex(data, prev[0].DeviceTime, data.EquipTask.RowKey.GetTime());

			if (tmp2 > data.EquipTask.TableInfo.MaxRowCount)
			{
				tmp2 = data.EquipTask.TableInfo.MaxRowCount;
			}

			if (prev[0].SearchAlgorithm == 0)
			{
				// GetArchiveRecordIndex reports a function that is neither hourly nor daily
				// through data.Error, so the error is checked only after that call.
				if (data.Error != ErrorEnum.SocketOpen && data.Error != ErrorEnum.Ok)
				{
					return false;
				}

				// A target newer than the device clock gives 0 or less; the oldest index is
				// requested instead.
				if (tmp2 < 1)
				{
					tmp2 = data.EquipTask.TableInfo.MaxRowCount;
				}

				tmp = (short)tmp2;
			}
			else if (prev[0].SearchAlgorithm == 1)
			{
				// Integer midpoint, rounding down: bounds 7 and 2 give 4.
				tmp = (short)((prev[0].LeftIndex + prev[0].RightIndex) / 2);
			}
			else if (prev[0].SearchAlgorithm == 2)
			{
				tmp = prev[0].SearchIndex;
			}
			else
			{
				// Any other SearchAlgorithm value fails the request with
				// UnknownArchiveSearchMethod.
				data.Error = ErrorEnum.UnknownArchiveSearchMethod;
				return false;
			}


			if (Equip.EquipDef.Protocol == 0 || Equip.EquipDef.Protocol == 1 || Equip.EquipDef.Protocol == 2)
			{
				// Joined reads on protocols 0–2 send the channel 1 code at Stage 1 and the channel
				// 2 code at Stage 2, picked by the table's archive type; an archive type other
				// than Hour or Day adds no command byte.
				if (data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_DAY_JOINED || data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_HOUR_JOINED)
				{
					if (data.EquipTask.Stage == 1)
					{
						if (data.EquipTask.TableInfo.GetArchiveType() == ArchiveTypeEnum.Hour)
						{
							request.Add(COMMAND_READ_ARCH_HOUR_CH_1);
						}
						else if (data.EquipTask.TableInfo.GetArchiveType() == ArchiveTypeEnum.Day)
						{
							request.Add(COMMAND_READ_ARCH_DAY_CH_1);
						}
					}
					else if (data.EquipTask.Stage == 2)
					{
						if (data.EquipTask.TableInfo.GetArchiveType() == ArchiveTypeEnum.Hour)
						{
							request.Add(COMMAND_READ_ARCH_HOUR_CH_2);
						}
						else if (data.EquipTask.TableInfo.GetArchiveType() == ArchiveTypeEnum.Day)
						{
							request.Add(COMMAND_READ_ARCH_DAY_CH_2);
						}
					}
				}
				else
				{
					request.Add((byte)data.EquipTask.ReqParam.FunctionNumber);
				}

				// The index goes out big-endian: 300 is sent as 01 2C.
				request.Add((byte)(tmp >> 8));
				request.Add((byte)tmp);
			}
			else if (Equip.EquipDef.Protocol == 3)
			{
				// Protocol 3 uses its own codes: 0x04 and 0x05 for hourly and daily channel 1,
				// 0x44 and 0x45 for channel 2. Joined reads choose by Stage, other reads by
				// ChannelNumber, where channel 0 counts as channel 1.
				if (data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_DAY_JOINED || data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_HOUR_JOINED)
				{
					if (data.EquipTask.Stage == 1)
					{
						if (data.EquipTask.TableInfo.GetArchiveType() == ArchiveTypeEnum.Hour)
						{
							request.Add(0x04);
						}
						else if (data.EquipTask.TableInfo.GetArchiveType() == ArchiveTypeEnum.Day)
						{
							request.Add(0x05);
						}
					}
					else if (data.EquipTask.Stage == 2)
					{
						if (data.EquipTask.TableInfo.GetArchiveType() == ArchiveTypeEnum.Hour)
						{
							request.Add(COMMAND_READ_ARCH_DAY_CH_2);
						}
						else if (data.EquipTask.TableInfo.GetArchiveType() == ArchiveTypeEnum.Day)
						{
							request.Add(0x45);
						}
					}
				}
				else
				{
					if (data.EquipTask.TableInfo.GetArchiveType() == ArchiveTypeEnum.Hour)
					{
						if (data.EquipTask.ReqParam.ChannelNumber == 0 || data.EquipTask.ReqParam.ChannelNumber == 1)
						{
							request.Add(0x04);
						}
						else if (data.EquipTask.ReqParam.ChannelNumber == 2)
						{
							request.Add(COMMAND_READ_ARCH_DAY_CH_2);
						}
					}
					else if (data.EquipTask.TableInfo.GetArchiveType() == ArchiveTypeEnum.Day)
					{
						if (data.EquipTask.ReqParam.ChannelNumber == 0 || data.EquipTask.ReqParam.ChannelNumber == 1)
						{
							request.Add(0x05);
						}
						else if (data.EquipTask.ReqParam.ChannelNumber == 2)
						{
							request.Add(0x45);
						}
					}
				}

				// On protocol 3 the index is sent as BCD: its decimal text is reparsed as hex, so
				// 25 becomes 0x25 and 300 becomes 0x0300; if the parse fails, tmp becomes 0.
				short.TryParse(tmp.ToString(), NumberStyles.HexNumber, VspGlobal.CultureRu, out tmp);

				request.Add((byte)(tmp >> 8));
				request.Add((byte)tmp);
			}

			// Final byte of every archive data request, for both protocol groups.
			request.Add(0x01);

			return true;
		}

		/// <summary>
		/// Adds the journal command, record index and 0x01 to request. The command depends on
		/// ChannelNumber (0 and 1 are treated alike) and on Stage, which picks the first or second
		/// record of a pair; the index comes from the row key. Always returns true.
		/// </summary>
		private bool FillRequestJournal(ProcessRequestData data, List<byte> request)
		{
			int idx = (int)data.EquipTask.RowKey.Value;

			if (Equip.EquipDef.Protocol == 0 || Equip.EquipDef.Protocol == 1 || Equip.EquipDef.Protocol == 2)
			{
				if (data.EquipTask.ReqParam.ChannelNumber == 0 || data.EquipTask.ReqParam.ChannelNumber == 1)
				{
					if (data.EquipTask.Stage == 1)
					{
						request.Add(0x6a);
					}
					else if (data.EquipTask.Stage == 2)
					{
						request.Add(0x6b);
					}
				}
				else if (data.EquipTask.ReqParam.ChannelNumber == 2)
				{
					if (data.EquipTask.Stage == 1)
					{
						request.Add(0x45);
					}
					else if (data.EquipTask.Stage == 2)
					{
						request.Add(0x46);
					}
				}
				// Only the low byte of the index is sent, so 300 goes out as 0x2C.
				request.Add((byte)idx);
				request.Add(0x01);
			}
			else if (Equip.EquipDef.Protocol == 3)
			{
				if (data.EquipTask.ReqParam.ChannelNumber == 0 || data.EquipTask.ReqParam.ChannelNumber == 1)
				{
					if (data.EquipTask.Stage == 1)
					{
						request.Add(0x06);
					}
					else if (data.EquipTask.Stage == 2)
					{
						request.Add(0x07);
					}
				}
				else if (data.EquipTask.ReqParam.ChannelNumber == 2)
				{
					if (data.EquipTask.Stage == 1)
					{
						request.Add(0x46);
					}
					else if (data.EquipTask.Stage == 2)
					{
						request.Add(0x47);
					}
				}

				request.Add(0x00);

				// Protocol 3 sends the index as BCD after a zero byte, as in FillRequestArchive:
				// 12 becomes 0x12.
				int.TryParse(idx.ToString(), NumberStyles.HexNumber, VspGlobal.CultureRu, out idx);
				request.Add((byte)idx);

				request.Add(0x01);
			}

			return true;
		}

		/// <summary>
		/// Builds one archive row from the stored replies: the first field is the record date, and
		/// the others are decoded from their offsets. For joined reads, fields in the second half
		/// come from the channel 2 reply in prev[1].
		/// </summary>
		protected override IEnumerable<string> GetParsedArchive(ProcessResponseData data)
		{
			var columns = new List<string>();
			// Only fields with both a device layout and a storage setting take part, in table
			// order; this order drives both the date column and the half split below.
			var fields = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(field => field.DataTypeRealDevice != null && field.StoreNatural != null).ToList();

			var prev = (ReadDataAkron[])data.EquipTask.Tag;

			// The first field is taken as the date in BCD: four bytes mean hour, day, month and
			// year after 2000; any other length is read as day, month and year.
			byte[] buff = new byte[fields[0].DataTypeRealDevice.Size];
			Array.Copy(prev[0].ReceivedBuffer, fields[0].DataTypeRealDevice.Offset, buff, 0, fields[0].DataTypeRealDevice.Size);

			for (int i = 0; i < buff.Length; i++)
			{
				string tmp = buff[i].ToString("X");
				buff[i] = (byte)Convert.ToInt32(tmp, 10);
			}

			DateTime date;
			if (buff.Length == 4)
			{
				date = new DateTime(2000 + buff[3], buff[2], buff[1], buff[0], 0, 0, 0, DateTimeKind.Utc);
			}
			else
			{
				date = new DateTime(2000 + buff[2], buff[1], buff[0], 0, 0, 0, 0, DateTimeKind.Utc);
			}

			// Written as text in dd.MM.yyyy HH:mm:ss form.
			columns.Add(date.ToString("dd.MM.yyyy HH:mm:ss"));

			for (int i = 1; i < fields.Count; i++)
			{
				object value;

				if (data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_DAY_JOINED || data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_HOUR_JOINED)
				{
					// Fields past index Count/2 read from the channel 2 buffer: with 7 fields,
					// Count/2 is 3, so fields 1–3 come from prev[0] and fields 4–6 from prev[1].
					if (i > (fields.Count / 2))
					{
						value = GetFileDataFieldValue(prev[1].ReceivedBuffer, fields[i]);
					}
					else
					{
						value = GetFileDataFieldValue(prev[0].ReceivedBuffer, fields[i]);
					}
				}
				else
				{
					value = GetFileDataFieldValue(prev[0].ReceivedBuffer, fields[i]);
				}

				columns.Add(ConvertDataValueToStrValue(value, true));
			}

			return columns;
		}
		
		/// <summary>
		/// Turns a target time into a record index counted back from the device clock, where 1 is
		/// the record at the device clock itself. Both times are cut to the hour or day first, so
		/// the difference is whole; a target newer than the device gives 0 or less.
		/// </summary>
		private int GetArchiveRecordIndex(ProcessRequestData data, DateTime deviceTime, DateTime targetTime)
		{
			if(data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_HOUR_CH_1 || data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_HOUR_CH_2 || data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_HOUR_JOINED)
			{
				deviceTime = new DateTime(deviceTime.Year, deviceTime.Month, deviceTime.Day, deviceTime.Hour, 0, 0);
				targetTime = new DateTime(targetTime.Year, targetTime.Month, targetTime.Day, targetTime.Hour, 0, 0);
				// Example: device 14:35 and target 11:00 on the same day give 14:00 − 11:00 = 3
				// hours, plus 1, so index 4.
				return Convert.ToInt32((deviceTime - targetTime).TotalHours + 1);
			}
			else if(data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_DAY_CH_1 || data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_DAY_CH_2 || data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_DAY_JOINED)
			{
				deviceTime = new DateTime(deviceTime.Year, deviceTime.Month, deviceTime.Day, 0, 0, 0);
				targetTime = new DateTime(targetTime.Year, targetTime.Month, targetTime.Day, 0, 0, 0);
				// Example: device on the 10th and target on the 7th give 3 days, plus 1, so index
				// 4.
				return Convert.ToInt32((deviceTime - targetTime).TotalDays + 1);
			}

			// A function that is neither hourly nor daily sets EquipDef and returns 0;
			// FillRequestArchive checks data.Error after the call.
			data.Error = ErrorEnum.EquipDef;
			return 0;
		}

		/// <summary>
		/// Reads the record date from the current reply using the table field named "Time". Returns
		/// false if the BCD bytes or the resulting date are invalid; for a function outside the
		/// hourly and daily sets it returns true with DateTime.MinValue.
		/// </summary>
		private bool TryParseArchiveDate(ProcessResponseData data, out DateTime archiveDate)
		{
			var field = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(f => f.Name == "Time" && f.DataTypeRealDevice != null && f.StoreNatural != null).FirstOrDefault();

			archiveDate = DateTime.MinValue;
			byte[] buff = new byte[field.DataTypeRealDevice.Size];
			// The field offset applies to the stripped payload of this reply, not to a stored
			// buffer.
			Array.Copy(GetClearedData(data), field.DataTypeRealDevice.Offset, buff, 0, field.DataTypeRealDevice.Size);

			try
			{
				for (int i = 0; i < buff.Length; i++)
				{
					string tmp = buff[i].ToString("X");
					buff[i] = (byte)Convert.ToInt32(tmp, 10);
				}

				if (data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_HOUR_CH_1 || data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_HOUR_CH_2 || data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_HOUR_JOINED)
				{
					// Hourly records hold hour, day, month and year after 2000; daily records drop
					// the hour byte.
					archiveDate = new DateTime(2000 + buff[3], buff[2], buff[1], buff[0], 0, 0, 0, DateTimeKind.Utc);
				}
				else if (data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_DAY_CH_1 || data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_DAY_CH_2 || data.EquipTask.ReqParam.FunctionNumber == COMMAND_READ_ARCH_DAY_JOINED)
				{
					archiveDate = new DateTime(2000 + buff[2], buff[1], buff[0], 0, 0, 0, 0, DateTimeKind.Utc);
				}

				return true;
			}
			catch 
			{
				// Catches FormatException from a nibble above 9 and ArgumentOutOfRangeException
				// from a date field out of range.
				return false;
			}
		}

		/// <summary>
		/// Builds one journal row from the two replies of a pair: the row index, a date from the
		/// Stage 2 reply in data and a date from the Stage 1 reply kept in Tag. Each date is five
		/// BCD bytes read as minutes, hour, day, month and year after 2000; a date that fails to
		/// parse becomes an empty string.
		/// </summary>
		protected override IEnumerable<string> ParseJournalString(ProcessResponseData data)
		{
			var columns = new List<string>();
			var fields = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(field => field.DataTypeRealDevice != null && field.StoreNatural != null).ToList();

			// The first column is the row key itself.
			columns.Add(ConvertDataValueToStrValue(data.EquipTask.RowKey.Value, true)); // индекс записи

			// на первом шаге чтения заполняем первое поле даты - на втором чтении - второе
			byte[] buffer = new byte[5];
			DateTime eventDateTime;
			// For row keys of 100 and above, the date from the current reply is left empty.
			if ((int)data.EquipTask.RowKey.Value < 100)
			{
				try
				{
					Array.Copy(GetClearedData(data), 0, buffer, 0, 5);
					for (int i = 0; i < 5; i++)
					{
						string tmp = buffer[i].ToString("X");
						buffer[i] = (byte)Convert.ToInt32(tmp, 10);
					}

					eventDateTime = new DateTime(2000 + buffer[4], buffer[3], buffer[2], buffer[1], buffer[0], 0, 0, DateTimeKind.Utc);

					columns.Add(eventDateTime.ToString("dd.MM.yyyy HH:mm:ss"));
				}
				catch
				{
					columns.Add("");
				}
			}
			else
			{
				columns.Add("");
			}

			try
			{
				// Tag holds the Stage 1 payload stored by OnProcessResponse.
				Array.Copy((byte[])data.EquipTask.Tag, 0, buffer, 0, 5);
				for (int i = 0; i < 5; i++)
				{
					string tmp = buffer[i].ToString("X");
					buffer[i] = (byte)Convert.ToInt32(tmp, 10);
				}

				eventDateTime = new DateTime(2000 + buffer[4], buffer[3], buffer[2], buffer[1], buffer[0], 0, 0, DateTimeKind.Utc);

				columns.Add(eventDateTime.ToString("dd.MM.yyyy HH:mm:ss"));
			}
			catch
			{
				columns.Add("");
			}

			return columns;
		}

		/// <summary>
		/// Decodes one field from a stored reply: the field's bytes are cut out at its offset,
		/// resized by GetNormalSizeBuffer to the size GetDataSizeByTypeCode gives for the field's
		/// .NET type code, then converted with GetRawDataValue.
		/// </summary>
		protected object GetFileDataFieldValue(byte[] bytes, TableFieldInfo fieldInfo)
		{
			byte[] buffer = new byte[fieldInfo.DataTypeRealDevice.Size];
			Array.Copy(bytes, fieldInfo.DataTypeRealDevice.Offset, buffer, 0, fieldInfo.DataTypeRealDevice.Size);

			TypeCode code = Type.GetTypeCode(fieldInfo.DataTypeRealDevice.Type);
			buffer = GetNormalSizeBuffer(buffer, code.GetDataSizeByTypeCode());

			return buffer.GetRawDataValue(0, code);
		}

		/// <summary>
		/// Serial framing per protocol: 0 and 3 use 8 data bits, no parity and two stop bits; 1
		/// uses 8-E-1 and 2 uses 8-O-1. Any other protocol value changes only RtsEnable.
		/// </summary>
		protected override void OnSetComPortCondition(TsSerialProperties portProperties)
		{
			portProperties.RtsEnable = true;

			if(Equip.EquipDef.Protocol == 0 || Equip.EquipDef.Protocol == 3)
			{
				portProperties.DataBits = 8;
				portProperties.StopBits = StopBits.Two;
				portProperties.Parity = Parity.None;
			}
			else if(Equip.EquipDef.Protocol == 1)
			{
				portProperties.DataBits = 8;
				portProperties.StopBits = StopBits.One;
				portProperties.Parity = Parity.Even;
			}
			else if(Equip.EquipDef.Protocol == 2)
			{
				portProperties.DataBits = 8;
				portProperties.StopBits = StopBits.One;
				portProperties.Parity = Parity.Odd;
			}
		}
	}
}
