/*
 * Drives an Irga2 device over Modbus RTU by building write-multiple-registers (0x10) and
 * read-holding-registers (0x03) frames and decoding the replies, both for single parameters and
 * for archive rows. Write-function and archive tasks move through numbered stages kept in
 * EquipTask.Stage. The request builder picks a frame from the current stage, and the response
 * parsers advance the stage and call OnProcessRequest again, so one task becomes a chain of setup,
 * command and read frames. Archive polling keeps per-channel state in an Irga2AS485TagInfo array
 * stored in EquipTask.Tag and steps through channels with CurrentChannelNumber. Command payload
 * bytes are sent as pairs: the bitwise complement first, then the value.
 */
namespace ObvaTo.Drivers
{
	using ObvaTo.Data;
	using ObvaTo.Services;
	using System;
	using System.Collections.Generic;
	using System.Text;
	using System.Linq;
	using ObvaTo.Guardant;

	/// <summary>
	/// Subclass of GallezaModBusRTUDriver that overrides request building, response handling and
	/// parsing. FORMAT_ARCHIVE routes a task to the archive path, and the other format constants
	/// choose how a 0x46 reply is decoded.
	/// </summary>
	public class Irga2AS485ModBusRTUDriver : GallezaModBusRTUDriver
	{
		/// <summary>
		/// Формат архивных данных
		/// </summary>
		public const int FORMAT_ARCHIVE = 65;
		/// <summary>
		/// Формат времени BCD с часами и шагом 4 байта (5E 25 12 47 D1 22)
		/// </summary>
		public const int FORMAT_DATETIME_BCD_WITH_HOUR = 300;
		/// <summary>
		/// Формат 2 байта из 4 [ст.байт::мл.байт] (1001 00 00)
		/// </summary>
		public const int FORMAT_UINT16_FROM_4_BYTES = 301;
		/// <summary>
		/// Формат 1 байт из 4 [ст.байт::мл.байт] (1001 00 00)
		/// </summary>
		public const int FORMAT_BYTE_FROM_4_BYTES = 302;
		/// <summary>
		/// Формат времени BCD с шагом 4 байта (5E 25 12 47)
		/// </summary>
		public const int FORMAT_DATETIME_BCD = 304;
		/// <summary>
		/// Формат месяца BCD 25
		/// </summary>
		public const int FORMAT_MONTH_BCD = 305;

		/// <summary>
		/// Passes the equipment type info and protocol straight to the base driver;
		/// CurrentChannelNumber starts at 0.
		/// </summary>
		public Irga2AS485ModBusRTUDriver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol)
		{
		}

		/// <summary>
		/// Номер текущего опрашиваемого канала
		/// </summary>
		public int CurrentChannelNumber { get; set; } = 0;

		/// <summary>
		/// Формирование запроса на чтение
		/// </summary>
		/// <param name="data"></param>
		protected override void OnProcessRequestReadInternal(ProcessRequestData data)
		{
			// The frame starts with a zero byte placed before the function code that each builder
			// appends; if the function number matches neither branch below, the frame is just this
			// byte plus the two CRC bytes.
			List<byte> request = new List<byte>();
			request.Add(0);
			//Если запрос на запись
			if (data.EquipTask.ReqParam.FunctionNumber == ModBusRTUProtocol.MODBUS_FUNCTION_NUMBER_WRITE_MULTILE_REGISTERS)
			{
				// Stages 0 and 1 are tested before the archive and 0x53 checks, so every
				// write-function task, archive or not, starts with the same two setup frames.
				if (data.EquipTask.Stage == 0)
				{
					// Stage 0: write one register at 0x0300.
					SetMonitorConrolRequest(data, request);
				}
				else if (data.EquipTask.Stage == 1)
				{
					// Stage 1: write a 4-byte block at register 0x0001.
					SetDataExcangeModeRequest(data, request);
				}
				else if (data.EquipTask.ReqParam.Format == Irga2AS485ModBusRTUDriver.FORMAT_ARCHIVE)
				{
					//Запрос на чтение архива
					ProcessArchiveRequest(data, request);
				}
				else if (data.EquipTask.ReqParam.WriteCode == 0x53) //0x53: S
				{
					// Because this test comes before the stage 2 to 4 branches, a 0x53 task builds
					// a read frame at every stage from 2 on; GetParsedParam finishes such a task
					// at stage 2.
					CommonReadRegisterRequest(data, request);
				}
				else if (data.EquipTask.Stage == 2)
				{
					// Stage 2 of an ordinary command task writes the session command count.
					SetSessionCommandsCountRequest(data, request);
				}
				else if (data.EquipTask.Stage == 3)
				{
					// Stage 3 writes the command itself, encoded from WriteCode.
					CommonWriteRegisterRequest(data, request);
				}
				else if (data.EquipTask.Stage == 4)
				{
					// Stage 4 reads back the device's answer to the command written at stage 3.
					CommonReadRegisterRequest(data, request);
				}
			}
			//Если запрос на чтение
			else if (data.EquipTask.ReqParam.FunctionNumber == ModBusRTUProtocol.MODBUS_FUNCTION_NUMBER_READ_HOLDING_REGISTER)
			{
				// Plain reads need no setup stages: a single 0x03 frame starting at ReadCode.
				CommonReadRegisterRequest(data, request);
			}

			#region Формирование запроса

			//добавляем заглушку для СRC
			request.Add(0);
			request.Add(0);
			// RequestData is replaced with an array sized exactly to the assembled frame.
			data.RequestData = new byte[request.Count];
			request.CopyTo(data.RequestData);

			#endregion Формирование запроса

			// Building a request does not fail here, so the error is reset to Ok.
			data.Error = ErrorEnum.Ok;
		}

		/// <summary>
		/// Обработка запроса на чтение архива
		/// </summary>
		/// <param name="data"></param>
		private void ProcessArchiveRequest(ProcessRequestData data, List<byte> request)
		{
			// A structure task stops after stage 2 with the session count write; its reply is
			// handled by the IsGetArchiveStructure branch of GetParsedArchive, which sends no
			// further request.
			if (IsGetArchiveStructure(data) && data.EquipTask.Stage == 2)
			{
				SetSessionCommandsCountRequest(data, request);
			}
			else if (data.EquipTask.Stage == 2)
			{
				// Write 4 registers (8 bytes) from address 0x0000: four complement/value pairs for
				// 0x01, 0x52, 0x00 and 0x0A. This is the same layout CommonWriteRegisterRequest
				// builds for WriteCode 0x52 with ReadCode 0 and RawDataSize 10.
				request.Add(0x10); //code function
				request.Add(0x00);
				request.Add(0x00);
				request.Add(0x00);
				request.Add(0x04);
				request.Add(0x08);
				byte a = 0x01;
				byte b = 0x52;
				// Each byte is preceded by its complement: 0x01 goes out as FE 01 and 0x52 as AD
				// 52.
				request.Add((byte)~a);
				request.Add(a);
				request.Add((byte)~b);
				request.Add(b);
				byte c = 0x00;
				request.Add((byte)~c);
				request.Add(c);
				byte f = 0x0a;
				request.Add((byte)~f);
				request.Add(f);
			}
			else if (data.EquipTask.Stage == 3)
			{
				// Stage 3 reads 5 registers (10 bytes) from 0x0000; GetParsedArchive decodes the
				// device date and time from this reply.
				request.Add(0x03);
				request.Add(0x00);
				request.Add(0x00);
				int size = 5;
				request.Add((byte)(size >> 8));
				request.Add((byte)(size & 255)); //lower
			}
			else if (data.EquipTask.Stage == 4)
			{
				// Stage 4 lets the per-channel tag prepared at stage 3 fill in the frame.
				Irga2AS485TagInfo[] tag = (Irga2AS485TagInfo[])data.EquipTask.Tag;
				if (data.EquipTask.ReqParam.RawDataSize == 1)
				{
					tag[0].FillRequestArchive(data, request);
				}
				else
				{
					// With several channels, CurrentChannelNumber picks the tag. The modulo keeps
					// it in range after the counter has passed the last channel: with 3 channels,
					// a counter of 4 selects tag 1.
					int channelNumber = CurrentChannelNumber % data.EquipTask.ReqParam.RawDataSize;
					tag[channelNumber].FillRequestArchive(data, request);
				}
				data.EquipTask.Tag = tag;
			}
			else if (data.EquipTask.Stage == 5) //Проверка готовности данных
			{
				// Stage 5 reads the archive record; with FORMAT_ARCHIVE the count is 13 registers.
				CommonReadRegisterRequest(data, request);
			}
		}

		/// <summary>
		/// Write one register at address 0x0300 with value 0x0000, laid out as function, start
		/// address, register count, byte count and data in the usual 0x10 form.
		/// </summary>
		private void SetMonitorConrolRequest(ProcessRequestData data, List<byte> request)
		{
			request.Add(0x10); //code function
			request.Add(0x03);
			request.Add(0x00);
			request.Add(0x00);
			request.Add(0x01);
			request.Add(0x02);
			request.Add(0x00);
			request.Add(0x00);
		}

		/// <summary>
		/// Write two registers (4 bytes) at 0x0001 with the fixed data 53 59 53 D0.
		/// </summary>
		private void SetDataExcangeModeRequest(ProcessRequestData data, List<byte> request)
		{
			request.Add(0x10); //code function
			request.Add(0x00);
			request.Add(0x01);
			request.Add(0x00);
			request.Add(0x02);
			request.Add(0x04);
			request.Add(0x53);
			request.Add(0x59);
			request.Add(0x53);
			request.Add(0xD0);
		}

		/// <summary>
		/// Write one register at 0x0001 with value 0x0040; used both by ordinary command tasks and
		/// by archive structure tasks at stage 2.
		/// </summary>
		private void SetSessionCommandsCountRequest(ProcessRequestData data, List<byte> request)
		{
			request.Add(0x10); //code function
			request.Add(0x00);
			request.Add(0x01);
			request.Add(0x00);
			request.Add(0x01);
			request.Add(0x02);
			request.Add(0x00);
			request.Add(0x40);
		}

		/// <summary>
		/// Write one register at 0x0304 with value 0xFF00.
		/// </summary>
		private void SetTimeoutRequest(ProcessRequestData data, List<byte> request)
		{
			request.Add(0x10); //code function
			request.Add(0x03);
			request.Add(0x04);
			request.Add(0x00);
			request.Add(0x01);
			request.Add(0x02);
			request.Add(0xFF);
			request.Add(0x00);
		}

		/// <summary>
		/// Общая функция для записи в регистр
		/// </summary>
		/// <param name="data"></param>
		/// <param name="request"></param>
		private void CommonWriteRegisterRequest(ProcessRequestData data, List<byte> request)
		{
			// WriteCode 0x52 writes 4 registers (8 bytes) from 0x0000, holding complement/value
			// pairs for 0x01, WriteCode, ReadCode and RawDataSize; the byte casts keep only the
			// low byte of each value. Any WriteCode other than 0x52 or 0x46 adds nothing, which
			// leaves a frame of only the leading zero and the CRC bytes.
			if (data.EquipTask.ReqParam.WriteCode == 0x52)
			{
				//Записываем поле с кодом записи (Считать время и дату часов счетчика (R = 52h))
				request.Add(0x10); //code function
				request.Add(0x00);
				request.Add(0x00);
				request.Add(0x00);
				request.Add(0x04);
				request.Add(0x08);
				byte a = 0x01;
				request.Add((byte)~a);
				request.Add(a);
				request.Add((byte)~data.EquipTask.ReqParam.WriteCode);
				request.Add((byte)data.EquipTask.ReqParam.WriteCode);
				request.Add((byte)~data.EquipTask.ReqParam.ReadCode);
				request.Add((byte)data.EquipTask.ReqParam.ReadCode);
				request.Add((byte)~data.EquipTask.ReqParam.RawDataSize);
				request.Add((byte)data.EquipTask.ReqParam.RawDataSize);
			}
			else if (data.EquipTask.ReqParam.WriteCode == 0x46) //0x46: F
			{
				// WriteCode 0x46 writes 6 registers (12 bytes) as six complement/value pairs, with
				// the address split into its low byte and then its high byte.
				request.Add(0x10);
				request.Add(0x00);
				request.Add(0x00);
				request.Add(0x00);
				request.Add(0x06);
				request.Add(0x0C);
				byte a = 0x01; //N
				request.Add((byte)~a);
				request.Add(a);
				request.Add((byte)~data.EquipTask.ReqParam.WriteCode);
				request.Add((byte)data.EquipTask.ReqParam.WriteCode);
				//Формируем запрос Vm
				int vm = data.EquipTask.ReqParam.RawDataOffset!.Value;
				// The address is ReadCode plus RawDataOffset, which must not be null or .Value
				// throws. Example: ReadCode 0x0100 and offset 0x20 give 0x0120, sent as DF 20 FE
				// 01.
				int read = data.EquipTask.ReqParam.ReadCode + vm;
				request.Add((byte)~(read & 255)); //lower
				request.Add((byte)(read & 255)); //lower
				request.Add((byte)~(read >> 8));
				request.Add((byte)(read >> 8));
				byte b = 0x00; //RND
				request.Add((byte)~b);
				request.Add(b);
				request.Add((byte)~data.EquipTask.ReqParam.RawDataSize);
				request.Add((byte)data.EquipTask.ReqParam.RawDataSize);
			}
		}

		/// <summary>
		/// Общая функция для чтения регистра
		/// </summary>
		private void CommonReadRegisterRequest(ProcessRequestData data, List<byte> request)
		{
			request.Add(0x03);//code function
			// The start address depends on the task: plain reads use ReadCode (high byte first),
			// 0x53 tasks start at 0x0001, and all other write-function tasks start at 0x0000.
			if (data.EquipTask.ReqParam.FunctionNumber == ModBusRTUProtocol.MODBUS_FUNCTION_NUMBER_READ_HOLDING_REGISTER)
			{
				//Начальный адрес
				request.Add((byte)((data.EquipTask.ReqParam.ReadCode) >> 8));
				request.Add((byte)((data.EquipTask.ReqParam.ReadCode) & 255));
			}
			else if (data.EquipTask.ReqParam.WriteCode == 0x53)
			{
				request.Add(0x00);
				request.Add(0x01);
			}
			else
			{
				request.Add(0x00); //00 00 - начальный регистр
				request.Add(0x00);
			}

			int count = 0;//кол - во регистров
			// A positive RawDataSize is taken as a byte length, except for archive tasks and for
			// WriteCodes 0x52 and 0x53, which use fixed counts of 13, 5 and 9 registers.
			if (data.EquipTask.ReqParam.RawDataSize > 0)
			{
				if (data.EquipTask.ReqParam.Format == FORMAT_ARCHIVE)
				{
					count = 13;
				}
				else
				{
					switch (data.EquipTask.ReqParam.WriteCode)
					{
						case 0x52:
							count = 5;
							break;

						case 0x53:
							{
								count = 9;
								break;
							}

						default:
							// Bytes are rounded up to whole 16-bit registers: 7 bytes give 4
							// registers, and 8 bytes also give 4.
							count = data.EquipTask.ReqParam.RawDataSize % 2 == 0 ? data.EquipTask.ReqParam.RawDataSize >> 1 : (data.EquipTask.ReqParam.RawDataSize + 1) >> 1;
							break;
					}
				}
			}
			else
			{
				// Without RawDataSize the length comes from the data type. The two "from 4 bytes"
				// formats use TypeCode 13 (TypeCode.Single) in place of DataType.
				int dataSize = VspCommonHelper.GetDataSizeByTypeCode((TypeCode)(data.EquipTask.ReqParam.Format == FORMAT_UINT16_FROM_4_BYTES || data.EquipTask.ReqParam.Format == FORMAT_BYTE_FROM_4_BYTES ? 13 : data.EquipTask.ReqParam.DataType));
				count = dataSize % 2 == 0 ? dataSize >> 1 : (dataSize + 1) >> 1;
			}

			// The register count is written high byte first.
			request.Add((byte)((count) >> 8));
			request.Add((byte)((count) & 255)); //lower
		}

		/// <summary>
		/// Turns a reply into a stored value. Exception replies become an error; otherwise the
		/// archive or parameter parser runs, and its strings are packed with the DriverHelper frame
		/// helpers.
		/// </summary>
		protected override void OnProcessResponse(ProcessResponseData data)
		{
			//в first byte приходит код функции
			if ((data.ResponseData[1] & 0x80) > 0)
			{
				// Byte 1 carries the function code. When its high bit is set the reply is a Modbus
				// exception, and byte 2 holds the exception code, mapped to ErrorEnum by adding
				// 270, so code 2 becomes 272.
				data.Error = (ErrorEnum)(270 + data.ResponseData[2]);
				return;
			}

			string val = string.Empty;
			if (data.EquipTask.ReqParam.Format == Irga2AS485ModBusRTUDriver.FORMAT_ARCHIVE)
			{
				// Archive rows are a list of strings joined into one value; single parameters
				// return one string.
				val = DriverHelper.SetFramesAndJoin(GetParsedArchive(data));
			}
			else
			{
				val = DriverHelper.SetFrames(GetParsedParam(data));
			}

			// Parsers report failures by setting data.Error. Any value other than Error or Ok
			// stops here without storing a result, while Error is overwritten with Ok below.
			if (data.Error is not ErrorEnum.Error and not ErrorEnum.Ok)
			{
				return;
			}

			// On success the key and value are stored and the error is cleared.
			data.TableKey = data.EquipTask.RowKey;
			data.Value = val;
			data.Error = ErrorEnum.Ok;
		}

		/// <summary>
		/// Runs the archive stage machine. Stages 0 to 4 only advance the stage, send the next
		/// request and return an empty list. A structure task returns column headers, and stage 5
		/// returns either one row of time plus values or a no-data row.
		/// </summary>
		protected override IEnumerable<string> GetParsedArchive(ProcessResponseData data)
		{
			List<string> retVal = new List<string>();

			//переводим прибор в режим связи архивов
			if (data.EquipTask.Stage == 0)
			{
				// The stage 0 reply (monitor control) is only acknowledged: move to stage 1 and
				// send the exchange mode frame.
				data.EquipTask.Stage++;
				OnProcessRequest(data);
				return retVal;
			}
			else if (data.EquipTask.Stage == 1) //подтверждаем, что готовы к заправшиваемой сессии
			{
				// After the stage 1 reply, stage 2 sends either the session count (structure task)
				// or the date/time command.
				data.EquipTask.Stage++;
				OnProcessRequest(data);
				return retVal;
			}
			else if (IsGetArchiveStructure(data)) //Получаем структуру
			{
				// A structure task answers with headers: a Time column followed by each channel's
				// field headers. It also creates the tag array that later stages read back from
				// EquipTask.Tag.
				retVal.Add("Time");
				Irga2AS485TagInfo[] tag = new Irga2AS485TagInfo[data.EquipTask.ReqParam.RawDataSize];

				if (data.EquipTask.ReqParam.RawDataSize == 1)
				{
					// A single-channel task uses ChannelNumber, which is 1-based, so the tag gets
					// ChannelNumber - 1.
					tag[0] = new Irga2AS485TagInfo(data.EquipTask.ReqParam.ChannelNumber - 1);

					// The version comes from the channel's UnitCode setting; if it does not parse,
					// TryParse leaves 0.
					int.TryParse(data.EquipTask.Equip.EquipDef.Settings[$"UnitCode{data.EquipTask.ReqParam.ChannelNumber}"], out int version);
					retVal.AddRange(Irga2AS485Field.GetIrga2AS485ArchiveFieldHeaders(data, version, data.EquipTask.ReqParam.ChannelNumber));
				}
				else
				{
					// For several channels, tag i and setting UnitCode{i+1} belong to channel i+1.
					for (int i = 0; i < data.EquipTask.ReqParam.RawDataSize; i++)
					{
						tag[i] = new Irga2AS485TagInfo(i);
						int.TryParse(data.EquipTask.Equip.EquipDef.Settings[$"UnitCode{i + 1}"], out int version);

						//Формирем массив значений заголовков архива
						retVal.AddRange(Irga2AS485Field.GetIrga2AS485ArchiveFieldHeaders(data, version, i + 1));
					}
				}
				data.EquipTask.Tag = tag;
				return retVal;
			}
			else if (data.EquipTask.Stage == 1) //Переводим прибор в режим связи архивов
			{
				data.EquipTask.Stage++;
				OnProcessRequest(data);
				return retVal;
			}
			else if (data.EquipTask.Stage == 2)
			{
				// The stage 2 reply is acknowledged, and stage 3 reads the device clock.
				data.EquipTask.Stage++;
				OnProcessRequest(data);
				return retVal;
			}
			else if (data.EquipTask.Stage == 3) //читаем дату/время прибора
			{
				//direct
				Irga2AS485TagInfo[] tag = (Irga2AS485TagInfo[])data.EquipTask.Tag;
				// At stage 3 the device clock becomes the youngest allowed row time, and the
				// oldest is the first day of a month; together they set the window checked at
				// stage 5.
				byte[] clearedBuffer = GetClearedData(data);
				DateTime deviceTime = GetParsedDateTime(data, clearedBuffer);
				ArchiveTimeStamp YoungestLimitTimeStamp = new ArchiveTimeStamp(data.EquipTask.Span, deviceTime);
				DateTime limitTime = DateTime.MinValue;

				if (ArchiveTimeSpan.GetArchiveType(EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Span) == ArchiveTypeEnum.Month)
				{
					//Считается месяцем
					DateTime dt = DateTime.Parse(data.EquipTask.Equip.EquipDef.Settings["UnitCode5"]);
					// For month archives the start month comes from the UnitCode5 setting parsed
					// with DateTime.Parse, which throws on an unparsable value; only its year and
					// month are kept.
					limitTime = new DateTime(dt.Year, dt.Month, 1);
				}
				else
				{
					//Также суточные. Считаются месяцем и 1числом предыдущего месяца
					int limitMonth = deviceTime.AddMonths(-1).Month;
					// Otherwise the window starts on the 1st of the month before the device time.
					// A clock on the 15th of March gives the 1st of February, and a clock in
					// January gives the 1st of December of the previous year.
					limitTime = new DateTime(deviceTime.AddMonths(-1).Year, limitMonth, 1);
				}
				ArchiveTimeStamp OldestLimitTimeStamp = new ArchiveTimeStamp(data.EquipTask.Span, limitTime);

				// Every channel shares the same clock and window.
				if (data.EquipTask.ReqParam.RawDataSize == 1)
				{
					tag[0].DeviceTime = deviceTime;
					tag[0].YoungestLimitTimeStamp = YoungestLimitTimeStamp;
					tag[0].OldestLimitTimeStamp = OldestLimitTimeStamp;
				}
				else
				{
					for (int i = 0; i < data.EquipTask.ReqParam.RawDataSize; i++)
					{
						tag[i].DeviceTime = deviceTime;
						tag[i].YoungestLimitTimeStamp = YoungestLimitTimeStamp;
						tag[i].OldestLimitTimeStamp = OldestLimitTimeStamp;
					}
				}
				data.EquipTask.Tag = tag;

				// Stage 4 then asks the current channel's tag for its archive request.
				data.EquipTask.Stage++;
				OnProcessRequest(data);
				return retVal;
			}
			else if (data.EquipTask.Stage == 4)
			{
				//direct
				data.EquipTask.Stage++;
				// The stage 4 reply is acknowledged, and stage 5 reads the record.
				OnProcessRequest(data);
				return retVal;
			}
			else if (data.EquipTask.Stage == 5)
			{
				//parse
				Irga2AS485TagInfo[] tag = (Irga2AS485TagInfo[])data.EquipTask.Tag;
				// Stage 5 parses the record. Every path sets Stage back to 4, so the next row
				// reuses the archive request without repeating the setup.
				byte[] clearedBuffer;
				//Время записи на приборе
				ArchiveTimeStamp tableKeyArchive = data.EquipTask.TimeStampRow;
				//Время снятия данных на приборе
				ArchiveTimeStamp tableKeyDevice = data.EquipTask.TableContractTime.ArchiveToContractStart(tableKeyArchive);
				//От суточного архива отличаются только в плане того, что у них конечная тажка отсчета (суточная усредняется после окончания суток, при получении последней часовой)
				ArchiveTypeEnum archiveType = ArchiveTimeSpan.GetArchiveType(EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Span);

				// Single channel: devices whose UnitCode is in the fixed list are skipped first,
				// then rows outside the window, then empty records. Each skip refreshes the tag
				// and returns a no-data row keyed one period ahead.
				if (data.EquipTask.ReqParam.RawDataSize == 1)
				{
					//список неопрошаемых
					if (data.EquipTask.Equip.EquipDef.Settings[$"UnitCode{data.EquipTask.ReqParam.ChannelNumber.ToString()}"] == "68"
						|| data.EquipTask.Equip.EquipDef.Settings[$"UnitCode{data.EquipTask.ReqParam.ChannelNumber.ToString()}"] == "83"
						|| data.EquipTask.Equip.EquipDef.Settings[$"UnitCode{data.EquipTask.ReqParam.ChannelNumber.ToString()}"] == "86"
						|| data.EquipTask.Equip.EquipDef.Settings[$"UnitCode{data.EquipTask.ReqParam.ChannelNumber.ToString()}"] == "81")
					{
						tag[0].Refresh();
						data.EquipTask.Stage = 4;
						data.EquipTask.Tag = tag;
						// The row key is the contract-start time converted back to archive time,
						// shifted by one day for day archives or one month for month archives;
						// other archive types keep it unshifted.
						System.DateTime newTableKeyArchive = data.EquipTask.TableContractTime.ContractStartToArchiveTime(tableKeyDevice);
						if (archiveType == ArchiveTypeEnum.Day)
						{
							newTableKeyArchive = newTableKeyArchive.AddDays(1);
						}
						else if (archiveType == ArchiveTypeEnum.Month)
						{
							newTableKeyArchive = newTableKeyArchive.AddMonths(1);
						}
						data.TableKey = new TableKey(newTableKeyArchive);
						return GetStringsNoData(newTableKeyArchive);
					}
					//Если архив попал в дату, ищем дальше, нет, переходим к следующему каналу
					if (tableKeyArchive < tag[0].OldestLimitTimeStamp
						|| tableKeyArchive > tag[0].YoungestLimitTimeStamp)
					{
						// A row older than OldestLimitTimeStamp or newer than
						// YoungestLimitTimeStamp is reported as no data.
						tag[0].Refresh();
						data.EquipTask.Stage = 4;
						data.EquipTask.Tag = tag;
						System.DateTime newTableKeyArchive = data.EquipTask.TableContractTime.ContractStartToArchiveTime(tableKeyDevice);
						if (archiveType == ArchiveTypeEnum.Day)
						{
							newTableKeyArchive = newTableKeyArchive.AddDays(1);
						}
						else if (archiveType == ArchiveTypeEnum.Month)
						{
							newTableKeyArchive = newTableKeyArchive.AddMonths(1);
						}
						data.TableKey = new TableKey(newTableKeyArchive);
						return GetStringsNoData(newTableKeyArchive);
					}

					#region Получаем strings

					clearedBuffer = GetClearedData(data);
					// A record made only of 0xFF bytes counts as no data, and so does an empty
					// one, since All is true when there are no elements.
					if (!clearedBuffer.All(val => val == 0xff))
					{
						// The record is copied into the tag because ParseArchive reads values from
						// each tag's ArchiveArray.
						tag[0].ArchiveArray = new byte[clearedBuffer.Length];
						Array.Copy(clearedBuffer, 0, tag[0].ArchiveArray, 0, clearedBuffer.Length);
						System.DateTime archiveTime = data.EquipTask.TableContractTime.ContractStartToArchiveTime(tableKeyDevice);
						if (archiveType == ArchiveTypeEnum.Day)
						{
							archiveTime = archiveTime.AddDays(1);
						}
						else if (archiveType == ArchiveTypeEnum.Month)
						{
							archiveTime = archiveTime.AddMonths(1);
						}
						// The row starts with its time in dd.MM.yyyy HH:mm:ss, formatted with
						// VspGlobal.CultureRu, followed by the parsed field values.
						retVal.Add(archiveTime.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));
						retVal.AddRange(ParseArchive(data));
						data.TableKey = new TableKey(archiveTime);

						tag[0].Refresh();
						data.EquipTask.Stage = 4;
						data.EquipTask.Tag = tag;
						return retVal;
					}
					else
					{
						tag[0].Refresh();
						data.EquipTask.Stage = 4;
						data.EquipTask.Tag = tag;
						System.DateTime newTableKeyArchive = data.EquipTask.TableContractTime.ContractStartToArchiveTime(tableKeyDevice);
						if (archiveType == ArchiveTypeEnum.Day)
						{
							newTableKeyArchive = newTableKeyArchive.AddDays(1);
						}
						else if (archiveType == ArchiveTypeEnum.Month)
						{
							newTableKeyArchive = newTableKeyArchive.AddMonths(1);
						}
						data.TableKey = new TableKey(newTableKeyArchive);
						return GetStringsNoData(newTableKeyArchive);
					}

					#endregion Получаем strings
				}
				else
				{
					#region Ждем когда все каналы будут пустынны(не активны)

					// Several channels: when every channel's UnitCode setting is "255", nothing is
					// read and a no-data row is returned; the check runs over tag.Length channels.
					bool all255 = true;
					for (int i = 0; i < tag.Length; i++)
					{
						//read all data
						if (data.EquipTask.Equip.EquipDef.Settings[$"UnitCode{i + 1}"] != "255")
						{
							all255 = false;
							break;
						}
					}

					if (all255)
					{
						for (int i = 0; i < tag.Length; i++)
						{
							tag[i].Refresh();
						}
						data.EquipTask.Stage = 4;
						data.EquipTask.Tag = tag;
						System.DateTime retKeyArchive = data.EquipTask.TableContractTime.ContractStartToArchiveTime(tableKeyDevice);
						if (archiveType == ArchiveTypeEnum.Day)
						{
							retKeyArchive = retKeyArchive.AddDays(1);
						}
						else if (archiveType == ArchiveTypeEnum.Month)
						{
							retKeyArchive = retKeyArchive.AddMonths(1);
						}
						data.TableKey = new TableKey(retKeyArchive);
						return GetStringsNoData(retKeyArchive);
					}

					#endregion Ждем когда все каналы будут пустынны (не активны)

					#region Парсинг

					// CurrentChannelNumber selects the channel whose record this reply holds.
					int channelInd = CurrentChannelNumber % data.EquipTask.ReqParam.RawDataSize;

					//Если архив попал в дату, ищем дальше, нет, переходим к следующему каналу
					if (tableKeyArchive < tag[channelInd].OldestLimitTimeStamp
						|| tableKeyArchive > tag[channelInd].YoungestLimitTimeStamp)
					{
						// Outside the window every tag is refreshed and the channel counter is
						// reset to 0, so the next row starts again from the first channel.
						for (int i = 0; i < tag.Length; i++)
						{
							tag[i].Refresh();
						}
						data.EquipTask.Stage = 4;
						data.EquipTask.Tag = tag;
						System.DateTime retKeyArchive = data.EquipTask.TableContractTime.ContractStartToArchiveTime(tableKeyDevice);
						if (archiveType == ArchiveTypeEnum.Day)
						{
							retKeyArchive = retKeyArchive.AddDays(1);
						}
						else if (archiveType == ArchiveTypeEnum.Month)
						{
							retKeyArchive = retKeyArchive.AddMonths(1);
						}
						data.TableKey = new TableKey(retKeyArchive);
						CurrentChannelNumber = 0;
						return GetStringsNoData(retKeyArchive);
					}


					//список неопрошаемых
					if (data.EquipTask.Equip.EquipDef.Settings[$"UnitCode{channelInd + 1}"] == "255" || channelInd + 1 > tag.Length)
					{
						// A channel marked "255" keeps no data from this reply but still advances
						// the counter.
						CurrentChannelNumber++;
					}
					else
					{
						// Other channels store the reply in their tag for ParseArchive.
						clearedBuffer = GetClearedData(data);
						tag[channelInd].ArchiveArray = new byte[clearedBuffer.Length];
						Array.Copy(clearedBuffer, 0, tag[channelInd].ArchiveArray, 0, clearedBuffer.Length);

						data.EquipTask.Tag = tag;
						CurrentChannelNumber++;
					}

					// Until the last channel is reached, the stage goes back to 4 and the next
					// channel's request is sent at once. The row is built only after the last
					// channel, so one row gathers a reply from each channel.
					if (channelInd < data.EquipTask.ReqParam.RawDataSize - 1)
					{
						data.EquipTask.Stage = 4;
						OnProcessRequest(data);
						return retVal;
					}
					else if (channelInd == data.EquipTask.ReqParam.RawDataSize - 1)
					{
						// At the last channel the row is emitted and all tags are refreshed. The
						// counter is not reset here but wraps through the modulo: with 3 channels
						// it runs 0, 1, 2, and then 3 % 3 selects channel 0 again.
						System.DateTime archiveTime = data.EquipTask.TableContractTime.ContractStartToArchiveTime(tableKeyDevice);
						if (archiveType == ArchiveTypeEnum.Day)
						{
							archiveTime = archiveTime.AddDays(1);
						}
						else if (archiveType == ArchiveTypeEnum.Month)
						{
							archiveTime = archiveTime.AddMonths(1);
						}
						retVal.Add(archiveTime.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));
						retVal.AddRange(ParseArchive(data));

						for (int i = 0; i < tag.Length; i++)
						{
							tag[i].Refresh();
						}

						data.EquipTask.Stage = 4;
						data.EquipTask.Tag = tag;
					}

					#endregion Парсинг
				}
			}
			// Stages not matched above return an empty list.
			return retVal;
		}

		/// <summary>
		/// Builds the value strings of an archive row channel by channel. It matches the table's
		/// raw fields against the fields the device reports for the channel's version, then reads
		/// each value from the channel's stored record at that field's position.
		/// </summary>
		private IEnumerable<string> ParseArchive(ProcessResponseData data)
		{
			List<string> retVal = new List<string>();
			int chCount = data.EquipTask.ReqParam.RawDataSize;

			List<TableFieldInfo>[] archFields = new List<TableFieldInfo>[chCount];
			List<TableFieldInfo>[] archFieldsIntersection = new List<TableFieldInfo>[chCount];
			List<Irga2AS485Field>[] deviceArchFields = new List<Irga2AS485Field>[chCount];
			//direct
			for (int i = 0; i < chCount; i++)
			{
				//Выбираем поля с сырыми данными и формируем массив
				if (chCount == 1)
				{
					// Only fields with both StoreNatural and DataTypeRealDevice set count as raw
					// device fields.
					archFields[i] = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(info => info.StoreNatural != null && info.DataTypeRealDevice != null)
						.ToList();
					//Выбираем поля, которые есть на приборе и имеют необходимые инфо поля (соответстыующие пометке, что они "сырые" в том же формате)
					int.TryParse(data.EquipTask.Equip.EquipDef.Settings[$"UnitCode{data.EquipTask.ReqParam.ChannelNumber}"], out int version);
					archFieldsIntersection[i] = Irga2AS485Field.GetIntersectionOfArchiveFieldsByVersion(data, archFields[i], version, data.EquipTask.ReqParam.ChannelNumber).ToList();
					//Выбираем поля на приборе, которые соответствуют нашим полям и каналу
					deviceArchFields[i] = Irga2AS485Field.GetIrga2AS485ArchiveFieldsByChannel(data, version, data.EquipTask.ReqParam.ChannelNumber)
						.ToList();
				}
				else
				{
					// With several channels, a field belongs to channel i+1 when its name ends
					// with that number.
					archFields[i] = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(info => info.StoreNatural != null && info.DataTypeRealDevice != null)
						.Where(f => f.Name.EndsWith((i + 1).ToString()))
						.ToList();
					//Выбираем поля, которые есть на приборе и имеют необходимые инфо поля (соответстыующие пометке, что они "сырые" в том же формате)
					int.TryParse(data.EquipTask.Equip.EquipDef.Settings[$"UnitCode{i + 1}"], out int version);
					archFieldsIntersection[i] = Irga2AS485Field.GetIntersectionOfArchiveFieldsByVersion(data, archFields[i], version, i + 1).ToList();
					//Выбираем поля на приборе, которые соответствуют нашим полям и каналу
					deviceArchFields[i] = Irga2AS485Field.GetIrga2AS485ArchiveFieldsByChannel(data, version, i + 1)
						.ToList();
				}
			}

			object val;
			Irga2AS485TagInfo[] tags = (Irga2AS485TagInfo[])data.EquipTask.Tag;
			//Выбираем сырые данные и формируем для них массив значений
			for (int j = 0; j < chCount; j++)
			{
				// Values are emitted channel by channel, in field order.
				foreach (var fieldInfo in archFieldsIntersection[j])
				{
					//Выбираем поля с сырыми данными и формируем массив
					if (fieldInfo.DataTypeRealDevice != null && fieldInfo.StoreNatural != null)
					{
						//если данные в массиве что-то содержат
						if (!tags[j].ArchiveArray.All(val => val == 0xff))
						{
							//нашли поле в нашем оборудовании среди полей прибора
							int index = Irga2AS485Field.GetPositionByName(deviceArchFields[j], fieldInfo.Name);
							// A field that GetPositionByName cannot find (-1) adds no entry to the
							// row.
							if (index != -1)
							{
								val = null;
								// The value type comes from DataTypeRealDevice, and the found
								// position is passed as the start position in the record.
								TypeCode typeCode = System.Type.GetTypeCode(fieldInfo.DataTypeRealDevice.Type);
								val = VspCommonHelper.GetRawDataValue(tags[j].ArchiveArray, index, typeCode);
								retVal.Add(ConvertDataValueToStrValue(val, true));
							}
						}
						else
						{
							// An all-0xFF record adds an empty string for each field.
							retVal.Add(string.Empty);
						}
					}
				}
			}
			return retVal;
		}

		/// <summary>
		/// Decodes a single parameter. In write-function tasks, each reply below the final stage
		/// only advances Stage, sends the next frame and returns an empty string; the final reply
		/// is decoded and Stage is reset to 0. Read-function tasks are decoded at once.
		/// </summary>
		protected override string GetParsedParam(ProcessResponseData data)
		{
			//смотрим в запрос
			object val = null;
			//Запись
			if (data.EquipTask.ReqParam.FunctionNumber == ModBusRTUProtocol.MODBUS_FUNCTION_NUMBER_WRITE_MULTILE_REGISTERS)
			{
				if (data.EquipTask.Stage == 0)
				{
					// Stage 0 is the same setup step for every write-function task.
					data.EquipTask.Stage++;
					OnProcessRequest(data);
					return string.Empty;
				}
				if (data.EquipTask.ReqParam.WriteCode == 0x53)
				{
					// A 0x53 task finishes at stage 2, after the monitor control and exchange mode
					// frames, with a 9-register read decoded as a fixed-length string.
					if (data.EquipTask.Stage != 2)
					{
						data.EquipTask.Stage++;
						OnProcessRequest(data);
						return string.Empty;
					}
					byte[] clearedBuffer = GetClearedData(data); //отсекаем заголовки у данных. Остается rawData + CRC
					val = GetFixedStringParam(data, clearedBuffer);
					data.EquipTask.Stage = 0;
				}
				else
				{
					// Other commands finish at stage 4: setup, session count, command write, and
					// then the read decoded here.
					if (data.EquipTask.Stage != 4)
					{
						data.EquipTask.Stage++;
						OnProcessRequest(data);
						return string.Empty;
					}
					byte[] clearedBuffer = GetClearedData(data); //отсекаем заголовки у данных. Остается rawData + CRC
					if (data.EquipTask.ReqParam.WriteCode == 0x52) //time and date
					{
						// WriteCode 0x52 replies hold the device clock.
						val = GetParsedDateTime(data, clearedBuffer);
						data.EquipTask.Stage = 0;
					}
					else if (data.EquipTask.ReqParam.WriteCode == 0x46) //code
					{
						//Если формат UInt16 посчитанный из 4 байт
						if (data.EquipTask.ReqParam.Format == FORMAT_UINT16_FROM_4_BYTES)
						{
							// BitConverter uses the host byte order, so on little-endian hosts the
							// bytes 10 00 give 16.
							val = BitConverter.ToUInt16(clearedBuffer, 0);
						}
						else if (data.EquipTask.ReqParam.Format == FORMAT_BYTE_FROM_4_BYTES)
						{
							// Only the byte at position 2 of the reply is kept.
							val = clearedBuffer[2];
						}
						//Если формат дата/время
						else if (data.EquipTask.ReqParam.Format == FORMAT_DATETIME_BCD_WITH_HOUR || data.EquipTask.ReqParam.Format == FORMAT_DATETIME_BCD)
						{
							// Both date formats read the same first 4 BCD bytes; minutes and
							// seconds are always zero.
							val = GetDateTimeBCD(data, clearedBuffer);
						}
						//Если формат месяц
						else if (data.EquipTask.ReqParam.Format == FORMAT_MONTH_BCD)
						{
							// BCD 0x25 gives 25.
							val = BitwiseHelper.BcdToDec(clearedBuffer[0]);
						}
						else
						{
							TypeCode typeCode = (TypeCode)data.EquipTask.ReqParam.DataType;
							if (typeCode == TypeCode.String)
							{
								// Strings are length-prefixed; other types are read from offset 0.
								val = GetStringParam(data, clearedBuffer);
							}
							else
							{
								val = VspCommonHelper.GetRawDataValue(clearedBuffer, 0, typeCode);
							}
							//Конвертируем полученные данные, если необходимо
							if (algorithmFuncs.ContainsKey(data.EquipTask.ReqParam.AlgorithmCode))
							{
								// A conversion registered for AlgorithmCode is applied after
								// decoding.
								val = algorithmFuncs[data.EquipTask.ReqParam.AlgorithmCode](val);
							}
						}
						data.EquipTask.Stage = 0;
					}
				}
			}
			else
			{
				// Plain reads take the DataType-sized bytes at RawDataOffset in the reply, so
				// RawDataOffset must not be null.
				byte[] clearedBuffer = GetClearedData(data); //отсекаем заголовки у данных. Остается rawData + CRC

				TypeCode typeCode = (TypeCode)data.EquipTask.ReqParam.DataType;
				int dataSize = ObvaTo.VspCommonHelper.GetDataSizeByTypeCode(typeCode);
				byte[] block = new byte[dataSize];
				//читает с учетом, что нахождени нужного нам байта в массиве на нечетной позиции, тем самым потом свапаем
				Array.Copy(clearedBuffer, (int)data.EquipTask.ReqParam.RawDataOffset!, block, 0, dataSize);
				if (typeCode != TypeCode.Byte)
				{
					// Multi-byte values go through SwapByte before decoding; single bytes are used
					// as they are.
					block = ModBusRTUProtocol.SwapByte(block, 1);
				}

				val = VspCommonHelper.GetRawDataValue(block, 0, typeCode);
			}

			//Если нет данных на единице измерения, то такого быть не может
			MeasureUnitInfo measureUnitInfo = GetMeasureUnitInfo(data);
			// A parameter without a measure unit is reported as MEASURE_UNIT_NOT_FOUND, with no
			// value.
			if (measureUnitInfo == null)
			{
				data.Error = ErrorEnum.MEASURE_UNIT_NOT_FOUND;
				return String.Empty;
			}

			// The result is the value and its unit separated by a tab.
			return $"{ConvertDataValueToStrValue(val, true)}\t{MeasureUnitHelper.MeasureUnitToString(measureUnitInfo)}";
		}

		/// <summary>
		/// Полуить значение даты из сообщения прибора
		/// </summary>
		/// <param name="data"></param>
		/// <param name="clearedBuffer"></param>
		/// <returns></returns>
		private DateTime GetParsedDateTime(ProcessResponseData data, byte[] clearedBuffer)
		{
			// Reads BCD fields from fixed positions in the reply: year at 9 (added to 2000), month
			// at 8, day at 7, hour at 4, minute at 2 and second at 0. For example, 0x31 at
			// position 7 gives day 31.
			DateTime retVal = DateTime.MinValue;
			//посчитаем по BCD
			int val = BitwiseHelper.BcdToDec(clearedBuffer[9]);
			int month = BitwiseHelper.BcdToDec(clearedBuffer[8]);
			int day = BitwiseHelper.BcdToDec(clearedBuffer[7]);
			int hours = BitwiseHelper.BcdToDec(clearedBuffer[4]);
			int minutes = BitwiseHelper.BcdToDec(clearedBuffer[2]);
			int seconds = BitwiseHelper.BcdToDec(clearedBuffer[0]);

			// An impossible combination such as month 13 makes the DateTime constructor throw; the
			// error is recorded and DateTime.MinValue is returned.
			try
			{
				retVal = new DateTime(2000 + val, month, day, hours, minutes, seconds);
			}
			catch
			{
				data.Error = ErrorEnum.VALUE_NOT_CONVERTABLE_TO_STRING;
			}
			return retVal;
		}

		/// <summary>
		/// Получить значение даты из 4 байт BCD
		/// </summary>
		/// <param name="data"></param>
		/// <param name="clearedBuffer">Буфер очищенных данных</param>
		/// <returns></returns>
		private DateTime GetDateTimeBCD(ProcessResponseData data, byte[] clearedBuffer)
		{
			DateTime retVal = DateTime.MinValue;
			// Needs at least 4 bytes: hour at 0, day at 1, month at 2 and year (after 2000) at 3.
			// So 10 25 12 followed by the year byte gives hour 10, day 25, month 12.
			byte[] buffer = clearedBuffer.Skip(0).Take(4).ToArray();
			int val = BitwiseHelper.BcdToDec(buffer[3]);
			int month = BitwiseHelper.BcdToDec(buffer[2]);
			int day = BitwiseHelper.BcdToDec(buffer[1]);
			int hours = BitwiseHelper.BcdToDec(buffer[0]);

			try
			{
				// Invalid values are caught the same way as in GetParsedDateTime.
				retVal = new DateTime(2000 + val, month, day, hours, 0, 0);
			}
			catch
			{
				data.Error = ErrorEnum.VALUE_NOT_CONVERTABLE_TO_STRING;
			}
			return retVal;
		}

		/// <summary>
		/// Получить константу фиксированной длины, например, заводской номер
		/// </summary>
		/// <param name="data"></param>
		/// <param name="clearedBuffer"></param>
		/// <returns></returns>
		private string GetFixedStringParam(ProcessResponseData data, byte[] clearedBuffer)
		{
			// Takes exactly RawDataSize bytes starting at RawDataOffset, decodes them with code
			// page 866 and removes NUL characters, so any zero padding disappears.
			int fixedSize = data.EquipTask.ReqParam.RawDataSize;
			byte[] stringBytes = new byte[fixedSize];
			Array.Copy(clearedBuffer, (int)data.EquipTask.ReqParam.RawDataOffset!, stringBytes, 0, fixedSize);
			return System.Text.Encoding.GetEncoding(866).GetString(stringBytes, 0, stringBytes.Length).Replace("\0", "");
		}

		/// <summary>
		/// Получить константу гибкой длины, например, заводской номер с вариативной длиной
		/// </summary>
		/// <param name="data"></param>
		/// <param name="clearedBuffer"></param>
		/// <returns></returns>
		private string GetStringParam(ProcessResponseData data, byte[] clearedBuffer)
		{
			// The first reply byte is the string length, and that many following bytes are copied
			// into a buffer of RawDataSize bytes. Example: 03 41 42 43 with RawDataSize 8 gives
			// "ABC" once the trailing zeros are removed; a length above RawDataSize makes
			// Array.Copy throw.
			byte[] stringBytes = new byte[data.EquipTask.ReqParam.RawDataSize];
			int syze = clearedBuffer[0];
			Array.Copy(clearedBuffer, 1, stringBytes, 0, syze);
			return System.Text.Encoding.GetEncoding(866).GetString(stringBytes, 0, stringBytes.Length).Replace("\0", "");
		}
	}
}
