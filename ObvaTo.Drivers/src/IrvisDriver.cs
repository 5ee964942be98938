/*
 * Builds request frames for Irvis devices and parses the replies, for single values, for writes of
 * the clock or contract hour, and for archives read channel by channel. Every frame is a 0x00
 * byte, a function-specific body, and two zero register-count bytes. Archive reads first ask for
 * the archive structure, which creates one IrvisTagInfo per channel and stores the array in
 * EquipTask.Tag. Later requests and replies use EquipTask.Stage modulo Settings.Units2 to pick the
 * channel. The parsing side calls OnProcessRequest again to send the next channel's request or a
 * retry. A row is returned only once the last channel's reply is in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
	/// <summary>
	/// Функционал драйвера для оборудования компании Иртех.
	/// </summary>
	/// <remarks>
	/// Реализуемые протоколы: ModBusRTU.
	/// </remarks>
	public class IrvisDriver : DriverStandartBaseValues
	{
		/// <summary>
		/// Параметр с архивом.
		/// </summary>
		public const int FORMAT_ARCHIVE = 65;

		/// <summary>
		/// Формат 300 – Тработки и ТразРаб (время работы объекта и время работы прибора).
		/// </summary>
		public const int FORMAT_TIMEWORK = 300;

		/// <summary>
		/// Формат 301 – время договора
		/// </summary>
		public const int FORMAT_CONTRACTHOUR = 301;

		/// <summary>
		/// Формат 302 – указывает количество каналов на оборудовании.
		/// </summary>
		public const int FORMAT_CHANNELSCOUNT = 302;

		// EquipTask.Stage труба используется для переключения каналов в процессе чтения почасовых архивов

		/// <summary>
		/// Конструктор для оборудования компании Иртех.
		/// </summary>
		/// <param name="equipTypeInfo">Информация справочника типов приборов.</param>
		public IrvisDriver(EquipTypeInfo equipTypeInfo)
			:base(equipTypeInfo, Protocols.ModBusRTU)
		{

		}


		#region Переопределение частных процессов обработки запросов

		/// <summary>
		/// Частный процесс чтения данных в приборе Иртех.
		/// </summary>
		/// <param name="data">Информация, необходимая для формирования запроса.</param>
		protected override void OnProcessRequestReadInternal(ProcessRequestData data)
		{
			// The list grows as bytes are added and is copied into RequestData only after the
			// frame is complete, so an early return leaves RequestData untouched.
			List<byte> request = new List<byte>();
			request.Add(0x00);

			// Archive frames need a two-byte password. ProcessArchiveRequest indexes password[0]
			// and password[1] without checking them, because this check runs first. For array
			// formats other than 63 it adds nothing, so the frame is just the three zero bytes.
			if (data.EquipTask.ReqParam.Format == FORMAT_ARCHIVE)
			{
				// Формат команды для всей группы 65.
				byte[] password = HexString.ToBytes(ref data.EquipTask.Equip.EquipDef.Password);
				if (password.Length == 2)
				{
					ProcessArchiveRequest(data, request);
				}
				else
				{
					data.Error = ErrorEnum.InvalidPassword;
					return;
				}
			}
			else
			{
				//Проверяем параметр для чтения
				if (data.EquipTask.ReqParam.RawDataType == (int)TypeCode.Empty)
				{
					// A missing raw data type stops the request before any body bytes exist.
					data.Error = ErrorEnum.NotSetReqParam_RawDataType;
					return;
				}

				//Формируем команду для остальных функций 70.
				if (data.EquipTask.ReqParam.FunctionNumber == 0x46)
				{
					//Общий формат команд 70.
					request.Add((byte)data.EquipTask.ReqParam.FunctionNumber);
					// Only function 0x46 (70) gets a body of function number, read code, optional
					// channel and password; other function numbers send just the leading and
					// trailing zero bytes.
					request.Add((byte)data.EquipTask.ReqParam.ReadCode);
					// Read code 3 carries a channel byte.
					if (data.EquipTask.ReqParam.ReadCode == 3)
					{
						// A channel above Units2 is refused unless the format is 301 (contract
						// hour) or 100 (current time). For example, with Units2 = 4, channel 5 in
						// format 300 gives InvalidChannelNumber, while format 100 sends the byte
						// 5.
						if (data.EquipTask.ReqParam.ChannelNumber > data.EquipTask.Equip.EquipDef.Settings.Units2
							&& data.EquipTask.ReqParam.Format != FORMAT_CONTRACTHOUR
							&& data.EquipTask.ReqParam.Format != 100)
						{
							data.Error = ErrorEnum.InvalidChannelNumber;
							return;
						}

						// The cast keeps only the low 8 bits of the channel number.
						request.Add((byte)data.EquipTask.ReqParam.ChannelNumber);
					}

					//берет hex из базы значения и переводит его в байт массив
					byte[] password = HexString.ToBytes(ref data.EquipTask.Equip.EquipDef.Password);
					// The decoded password bytes go out in reverse order: decoded {0x12, 0x34} is
					// sent as 0x34, 0x12. Write frames and archive structure requests use the same
					// order.
					if (password.Length == 2)
					{
						request.Add(password[1]);
						request.Add(password[0]);
					}
					else
					{
						data.Error = ErrorEnum.InvalidPassword;
						return;
					}
				}
			}

			//Количество регистров
			request.Add(0x00);
			// Error is set to Ok only after the whole frame has been assembled.
			request.Add(0x00);

			data.RequestData = new byte[request.Count];
			request.CopyTo(data.RequestData);
			data.Error = ErrorEnum.Ok;
		}

		/// <summary>
		/// Частный процесс записи данных в приборе Иртех.
		/// </summary>
		/// <param name="data">Информация, необходимая для формирования запроса.</param>
		protected override void OnProcessRequestWriteInternal(ProcessRequestData data)
		{
			//Сделать запись в любой тип пока невозможно, только те, которые указаны в запросе
			//Только датавремя и ДатаДоговора

			if (data.EquipTask.ReqParam.Format == 100 || data.EquipTask.ReqParam.Format == FORMAT_CONTRACTHOUR)
			{
				// Only format 100 (date and time) and 301 (contract hour) can be written; any
				// other format ends with NotImplemented, and a null ValueWrite is refused.
				if (data.EquipTask.ValueWrite == null)
				{
					data.Error = ErrorEnum.NotSetReqParamWriteMessage;
					return;
				}

				// The type code must be set, and a size must come either from RawDataSize or from
				// the type code, even though the payload below is fixed per format.
				TypeCode checkCodeType = (TypeCode)data.EquipTask.ReqParam.RawDataType;
				if (checkCodeType == TypeCode.Empty)
				{
					data.Error = ErrorEnum.NotSetReqParam_RawDataType;
					return;
				}

				int size = data.EquipTask.ReqParam.RawDataSize == 0 ? VspCommonHelper.GetDataSizeByTypeCode(checkCodeType) : data.EquipTask.ReqParam.RawDataSize;
				if (size == 0)
				{
					data.Error = ErrorEnum.NotSetReqParam_RawDataSize;
					return;
				}

				// A write frame is 0x00, the function number, a sub-code, the payload, the swapped
				// password and two zero bytes.
				List<byte> request = new List<byte>();
				request.Add(0x00);
				request.Add((byte)data.EquipTask.ReqParam.FunctionNumber);

				byte[] password = HexString.ToBytes(ref data.EquipTask.Equip.EquipDef.Password);
				if (password.Length == 2)
				{
					// DateTime.TryParse reads ValueWrite with the current culture. After sub-code
					// 0x0B, seconds, minutes, hours, day and month go out as one byte each. The
					// year byte is the year minus 2000 cast to a byte, so years 2000 to 2255 map
					// to 0 to 255.
					if (data.EquipTask.ReqParam.Format == 100)
					{
						DateTime dtime;
						if (!DateTime.TryParse(data.EquipTask.ValueWrite, out dtime))
						{
							data.Error = ErrorEnum.InvalidValueWrite;
							return;
						}

						request.Add(0x0B);
						request.Add((byte)dtime.Second);
						request.Add((byte)dtime.Minute);
						request.Add((byte)dtime.Hour);
						request.Add((byte)dtime.Day);
						request.Add((byte)dtime.Month);
						request.Add((byte)(dtime.Year - 2000));
					}
					else if (data.EquipTask.ReqParam.Format == FORMAT_CONTRACTHOUR)
					{
						// byte.TryParse refuses text that is not a whole number from 0 to 255, so
						// the contract hour always fits the one payload byte after sub-code 0x0C.
						byte hourContract;
						if (!byte.TryParse(data.EquipTask.ValueWrite, out hourContract))
						{
							data.Error = ErrorEnum.InvalidValueWrite;
							return;
						}

						request.Add(0x0C);
						request.Add(hourContract);
					}

					// The password follows the payload, in the same reversed order as in read
					// frames.
					request.Add(password[1]);
					request.Add(password[0]);
				}
				else
				{
					data.Error = ErrorEnum.InvalidPassword;
					return;
				}

				request.Add(0x00); //Количество регистров
				request.Add(0x00);

				data.RequestData = new byte[request.Count];
				request.CopyTo(data.RequestData);
				data.Error = ErrorEnum.Ok;
			}
			else
			{
				data.Error = ErrorEnum.NotImplemented;
			}
		}


		#region ProcessArchiveRequest

		/// <summary>
		/// Handles only array format 63. Before the structure has been parsed, it sends function
		/// 0x46 with read code 4 and the password. After that, the IrvisTagInfo for the current
		/// channel writes its own archive request into the frame.
		/// </summary>
		private void ProcessArchiveRequest(ProcessRequestData data, List<byte> request)
		{
			if (data.EquipTask.ReqParam.ArrayFormat == 63)
			{
				if (IsGetArchiveStructure(data))
				{
					request.Add(0x46); //0x46 = 70
					request.Add(0x04); //ReadCode – код 4: Чтение структуры архива
					byte[] password = HexString.ToBytes(ref data.EquipTask.Equip.EquipDef.Password);
					request.Add(password[1]);
					request.Add(password[0]);
				}
				else
				{
					// Tag must already hold the array that GetParsedArchive created from the
					// structure reply.
					IrvisTagInfo[] tagInfoArray = (IrvisTagInfo[])data.EquipTask.Tag;

					// A RawDataSize of 1 means one channel and one tag; otherwise Stage picks the
					// tag.
					if (data.EquipTask.ReqParam.RawDataSize == 1)
					{
						tagInfoArray[0].FillRequestArchive(data, request);
					}
					else
					{
						// With Units2 = 4 and Stage = 6, i = 2 and tag 2 builds the request. Stage
						// counts up in GetParsedArchive and is reset to 0 on a restart.
						int i = data.EquipTask.Stage % data.EquipTask.Equip.EquipDef.Settings.Units2;
						if (i > data.EquipTask.Equip.EquipDef.Settings.Units2 - 1)
						{
							tagInfoArray[0].FillRequestArchive(data, request);
						}
						else
						{
							tagInfoArray[i].FillRequestArchive(data, request);
						}
					}

					// Tag is assigned the same array again, so the next reply finds the state that
					// FillRequestArchive left.
					data.EquipTask.Tag = tagInfoArray;
				}
			}
		}

		#endregion


		#region Протоколирование частных процессов обработки ответов

		/// <summary>
		/// Частный процесс обработки ответа от устройства Иртех.
		/// </summary>
		/// <param name="data">Содержит в себе информацию, достаточную для обработки ответа от прибора.</param>
		protected override void OnProcessResponse(ProcessResponseData data)
		{
			// value stays empty for archive replies whose array format is not 63.
			string value = string.Empty;

			// A set high bit in byte 1 marks a device error reply. Byte 2 is added to 270 to pick
			// the ErrorEnum member: byte 2 = 3 gives value 273.
			if ((data.ResponseData[1] & 0x80) > 0)
			{
				data.Error = (ErrorEnum)(270 + data.ResponseData[2]);
				return;
			}
			else if (data.EquipTask.RequestType == RequestTypeEnum.Write)
			{
				// A write reply is not decoded; the stored value is the text that was written.
				value = DriverHelper.SetFrames(data.EquipTask.ValueWrite);
			}
			else if (data.EquipTask.ReqParam.Format == FORMAT_ARCHIVE)
			{
				if (data.EquipTask.ReqParam.ArrayFormat == 63)
				{
					value = DriverHelper.SetFramesAndJoin(GetParsedArchive(data));
				}
			}
			else
			{
				// Single-value reads produce one "value<TAB>unit" string, which is then framed.
				value = DriverHelper.SetFrames(GetParsedParam(data));
			}

			// Errors set during parsing stop the row from being stored; Unknown, the state of a
			// reply that no step marked, counts as a good result.
			if (data.Error != ErrorEnum.Unknown
				&& data.Error != ErrorEnum.Ok)
			{
				return;
			}

			// An archive row keeps the key GetParsedArchive gave it; other replies take the task's
			// row key.
			data.TableKey = data.TableKey ?? data.EquipTask.RowKey;
			data.Value = value;
			data.Error = ErrorEnum.Ok;
		}

		/// <summary>
		/// Получение отформатированного ответа (1часть) от устройства Иртех.
		/// </summary>
		/// <param name="data">Хранит в себе информацию, достаточную для обработки ответа от прибора.</param>
		/// <returns>Значение ответа от устройства.</returns>
		protected override string GetParsedParam(ProcessResponseData data)
		{
			// value stays null for function numbers other than 0x46, but the measure unit is still
			// required and the result is still formatted.
			object value = null;

			//Общий формат группы 70
			if (data.EquipTask.ReqParam.FunctionNumber == 0x46)
			{
				// Without an offset no field position can be computed, so parsing stops with an
				// empty string.
				if (data.EquipTask.ReqParam.RawDataOffset == null)
				{
					data.Error = ErrorEnum.NotSetReqParam_RawDataType;
					return string.Empty;
				}

				// Field positions in the reply are RawDataOffset plus 4: an offset of 2 reads from
				// byte 6 on.
				int offset = (int)data.EquipTask.ReqParam.RawDataOffset + 4; //+4 (8 – заголовок+КК)

				//Формат 100 – текущее время (минуты, часы, день, месяц, год).
				if (data.EquipTask.ReqParam.Format == 100)
				{
					// The clock reply holds minute, hour, day, month and year-minus-2000 in that
					// order; seconds are taken as 0.
					byte year = data.ResponseData[offset + 4];
					byte month = data.ResponseData[offset + 3];
					byte day = data.ResponseData[offset + 2];
					byte hours = data.ResponseData[offset + 1];
					byte min = data.ResponseData[offset + 0];

					try
					{
						// An impossible combination such as month 13 makes the constructor throw.
						// That becomes InvalidDateTime with value null, and formatting still runs.
						value = new DateTime(2000 + year, month, day, hours, min, 0);
					}
					catch
					{
						data.Error = ErrorEnum.InvalidDateTime;
					}

				}
				else if (data.EquipTask.ReqParam.Format == FORMAT_TIMEWORK)
				{
					// Seconds byte, minutes byte, then a 16-bit hour count read by BitConverter in
					// machine byte order, totalled in seconds.
					byte sec = data.ResponseData[offset];
					byte min = data.ResponseData[offset + 1];
					byte[] htemp = new byte[2];
					Array.Copy(data.ResponseData, offset + 2, htemp, 0, 2);
					// On a little-endian machine, bytes 10, 2, 0x01, 0x00 give 1*3600 + 2*60 + 10
					// = 3730.
					double h = (double)BitConverter.ToUInt16(htemp, 0) * 3600 + (double)min * 60 + (double)sec;

					value = h;
				}
				else if (data.EquipTask.ReqParam.Format == FORMAT_CHANNELSCOUNT)
				{
					//Количество каналов (ответ 3 байта – формат XXX).
					byte[] mas = new byte[3];
					// Three ASCII characters form a number after null characters are removed; text
					// that does not parse leaves 0.
					Array.Copy(data.ResponseData, offset, mas, 0, 3);
					int.TryParse(Encoding.ASCII.GetString(mas, 0, mas.Length).Replace("\0", ""), out int version);

					// The number becomes Version(n, 0) for the range checks. 320 gives 1 channel,
					// 855 gives 4, and 700 or 0 gives IncorrectResponse with value null.
					System.Version fversion = new System.Version(version, 0);

					//Version (начало, конец) - количество каналов
					if (
						(fversion >= new Version(300, 0) && fversion <= new Version(349, 0))
						|| (fversion >= new Version(400, 0) && fversion <= new Version(499, 0))
						|| (fversion == new Version(500, 0))
						|| (fversion == new Version(655, 0))
						|| (fversion >= new Version(950, 0) && fversion <= new Version(969, 0))
					)
					{
						value = 1;
					}
					else if ((fversion >= new Version(609, 0) && fversion <= new Version(629, 0))
						|| (fversion >= new Version(850, 0) && fversion <= new Version(899, 0))
						|| (fversion >= new Version(970, 0) && fversion <= new Version(999, 0))
					)
					{
						value = 4;
					}
					else
					{
						data.Error = ErrorEnum.IncorrectResponse;
					}

				}
				else
				{
					// An empty type code leaves value null.
					TypeCode checkCodeType = (TypeCode)data.EquipTask.ReqParam.RawDataType;
					if (checkCodeType != TypeCode.Empty)
					{
						int size = 0;
						// Otherwise the size comes from RawDataSize, or from the type code when
						// RawDataSize is 0. String fields are ASCII with null characters removed;
						// other types go through GetRawDataValue.
						if (data.EquipTask.ReqParam.RawDataSize == 0)
						{
							size = VspCommonHelper.GetDataSizeByTypeCode(checkCodeType);
						}
						else
						{
							size = data.EquipTask.ReqParam.RawDataSize;
						}

						byte[] htemp = new byte[size];
						Array.Copy(data.ResponseData, offset, htemp, 0, size);

						if (checkCodeType == TypeCode.String)
						{
							value = Encoding.ASCII.GetString(htemp, 0, htemp.Length).Replace("\0", "");
						}
						else
						{
							value = VspCommonHelper.GetRawDataValue(htemp, 0, checkCodeType);
						}
					}
				}
			}

			// Every path reaches here, including those that set an error above. OnProcessResponse
			// then drops the text, because the error is neither Unknown nor Ok.
			MeasureUnitInfo measureUnit = GetMeasureUnitInfo(data);
			if (measureUnit == null)
			{
				data.Error = ErrorEnum.NotSetReqParamMeasureUnit;
				return string.Empty;
			}

			return string.Format("{0}\t{1}", ConvertDataValueToStrValue(value, true), MeasureUnitHelper.MeasureUnitToString(measureUnit));
		}

		/// <summary>
		/// Получение распарсенного ответа (архив) от устройства Иртех.
		/// </summary>
		/// <param name="data">Хранит в себе информацию, достаточную для обработки ответа от прибора.</param>
		/// <returns>Список распарсенных ответов от устройства.</returns>
		protected override IEnumerable<string> GetParsedArchive(ProcessResponseData data)
		{
			// Returns field names for a structure reply, an empty list while more channel requests
			// or retries are pending, and otherwise a timestamp followed by the field values.
			List<string> strings = new List<string>();

			if (IsGetArchiveStructure(data))
			{
				//Если запрос распарсен
				IrvisTagInfo[] tags = new IrvisTagInfo[data.EquipTask.ReqParam.RawDataSize];
				//Если 1 труба
				if (data.EquipTask.ReqParam.RawDataSize == 1)
				{
					// A single-channel read gets one tag built with the zero-based channel:
					// ChannelNumber 3 gives IrvisTagInfo(2).
					tags[0] = new IrvisTagInfo(data.EquipTask.ReqParam.ChannelNumber - 1);
				}
				//для всех труб
				else
				{
					// A multi-channel read gets RawDataSize tags numbered 0 upward, matching the
					// Stage modulo Units2 index used for requests.
					for (int i = 0; i < tags.Length; i++)
					{
						tags[i] = new IrvisTagInfo(i);
					}
				}

				// The tags are saved before the header strings are produced, so the next archive
				// request in ProcessArchiveRequest takes the per-channel path.
				data.EquipTask.Tag = tags;
				strings = GetFieldNameStrings(data, true).ToList();
				return strings;
			}

			//Если запрос не получил стурктуру архива
			IrvisTagInfo[] tagInfo = (IrvisTagInfo[])data.EquipTask.Tag;
			// The timestamp of the row being filled; each tag stores its records in a dictionary
			// under such timestamps.
			ArchiveTimeStamp taskTimeStamp = data.EquipTask.TimeStampRow;

			//Почасовые архивы
			if (data.EquipTask.ReqParam.RawDataSize == 1)
			{
				//Будет работать когда появится возможность сделать запрос в определенные часы, простой перезапрос не подойдет.
				if (data.EquipTask.ReqParam.ChannelNumber > data.EquipTask.Equip.EquipDef.Settings.Units2)
				{
					// A channel above Units2 yields a no-data row without reading the reply, keyed
					// by RowKey's time moved to the contract start and back.
					data.EquipTask.Tag = tagInfo;
					ArchiveTimeStamp dateTimeRequest = data.EquipTask.TableContractTime.ArchiveToContractStart(new ArchiveTimeStamp(data.EquipTask.Span, data.EquipTask.RowKey.GetTime(), null));
					data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(dateTimeRequest));
					return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(dateTimeRequest));
				}

				// The tag takes in the reply first. An error or a pending retry returns an empty
				// list, and on a retry a new request is issued first.
				tagInfo[0].ResponseAnswer(data);
				data.EquipTask.Tag = tagInfo;

				if (data.Error != ErrorEnum.Unknown
					&& data.Error != ErrorEnum.Ok)
				{
					return strings;
				}

				if (tagInfo[0].NeedRetry())
				{
					OnProcessRequest(data);
					return strings;
				}

				//Прибавление дня и суток
				if (data.EquipTask.ReqParam.ParamNumber == 1501)
				{
					//Если есть ответ
					if (tagInfo[0].ArchiveResponsesDictionary.ContainsKey(taskTimeStamp - 1))
					{
						// For ParamNumber 1501 the row comes from the record one step earlier,
						// with its time moved forward one day. A record with time T under
						// taskTimeStamp - 1 becomes a row at T plus one day, keyed the same way.
						if (tagInfo[0].ArchiveResponsesDictionary.TryGetValue(taskTimeStamp - 1,
							out Tuple<DateTime?, byte[]> pair))
						{
							DateTime dt = pair.Item1.Value;
							dt = dt.AddDays(1); //Прибавляем сутки

							strings.Add(dt.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu)); //Возвращает дату и время в этот таймштамп
							strings.AddRange(ParseArchive(data, taskTimeStamp -  1));
							data.TableKey = new TableKey(dt);
							data.EquipTask.Tag = tagInfo;
						}
					}
					else
					{
						// Without that record, a no-data row keeps the table in step, keyed by the
						// contract-adjusted row time.
						data.EquipTask.Tag = tagInfo;
						ArchiveTimeStamp dateTimeRequest = data.EquipTask.TableContractTime.ArchiveToContractStart(new ArchiveTimeStamp(data.EquipTask.Span, data.EquipTask.RowKey.GetTime(), null));
						data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(dateTimeRequest));
						return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(dateTimeRequest));
					}
				}
				else
				{
					//Если есть ответ
					if (tagInfo[0].ArchiveResponsesDictionary.ContainsKey(taskTimeStamp))
					{
						// Other parameters use the record stored at the row's own timestamp, keyed
						// by its own time.
						if (tagInfo[0].ArchiveResponsesDictionary.TryGetValue(taskTimeStamp,
							out Tuple<DateTime?, byte[]> pair))
						{
							strings.Add(pair.Item1.Value.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu)); //Возвращает дату и время в этот таймштамп

							strings.AddRange(ParseArchive(data, taskTimeStamp));
							data.TableKey = new TableKey(pair.Item1.Value);
							data.EquipTask.Tag = tagInfo;
						}
					}
					else
					{
						data.EquipTask.Tag = tagInfo;
						ArchiveTimeStamp dateTimeRequest = data.EquipTask.TableContractTime.ArchiveToContractStart(new ArchiveTimeStamp(data.EquipTask.Span, data.EquipTask.RowKey.GetTime(), null));
						data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(dateTimeRequest));
						return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(dateTimeRequest));
					}
				}
			}
			//Суточные и месячные архивы
			//У них получается полный списочный ответ, нужно только проверить, если была потрачена труна только на запрос.
			else
			{
				// Multi-channel replies go to the tag for Stage modulo Units2. Daily and monthly
				// archives come back as full lists, so each channel is read once per sweep.
				int i = data.EquipTask.Stage % data.EquipTask.Equip.EquipDef.Settings.Units2;
				if (i > data.EquipTask.Equip.EquipDef.Settings.Units2 - 1)
				{
					tagInfo[0].ResponseAnswer(data);
					data.EquipTask.Tag = tagInfo;

					if (data.Error != ErrorEnum.Unknown
						&& data.Error != ErrorEnum.Ok)
					{
						return strings;
					}

					if (tagInfo[0].NeedRetry())
					{
						OnProcessRequest(data);
						return strings;
					}

					// After the fallback to tag 0, i is set to the last channel, so the code below
					// builds the row at once.
					i = data.EquipTask.Equip.EquipDef.Settings.Units2 - 1;
				}
				else
				{
					tagInfo[i].ResponseAnswer(data);
					data.EquipTask.Tag = tagInfo;

					if (data.Error != ErrorEnum.Unknown
						&& data.Error != ErrorEnum.Ok)
					{
						return strings;
					}

					if (tagInfo[i].NeedRetry())
					{
						// For ParamNumber 1500, a retry that has received neither the archive
						// start nor the whole archive clears every tag and resets Stage to 0. The
						// next request then starts the sweep again from channel 0.
						if (data.EquipTask.ReqParam.ParamNumber == 1500 && !tagInfo[i].IsReceivedArchiveStart && !tagInfo[i].IsReceivedWholeArchive)
						{
							for (int j = 0; j < tagInfo.Length; j++)
							{
								tagInfo[j].Refresh();
							}
							data.EquipTask.Stage = 0;
							data.EquipTask.Tag = tagInfo;
						}

						OnProcessRequest(data);
						return strings;
					}
				}

				//Если не последняя перезагрузка
				if (i < data.EquipTask.Equip.EquipDef.Settings.Units2 - 1)
				{
					// Before the last channel, Stage moves to the next channel and its request is
					// issued, with no row yet. With Units2 = 4 and Stage 1, Stage becomes 2.
					data.EquipTask.Stage++;
					OnProcessRequest(data);
					return strings;
				}
				else if (i == data.EquipTask.Equip.EquipDef.Settings.Units2 - 1) //Если последняя перезагрузка
				{
					// On the last channel, the first tag that holds the record in array order
					// supplies the row time and key; ParseArchive still reads the values from all
					// tags.
					if (data.EquipTask.ReqParam.ParamNumber == 1501)
					{
						IrvisTagInfo info = tagInfo
							.FirstOrDefault(tag => tag.ArchiveResponsesDictionary.ContainsKey(taskTimeStamp - 1));

						//Если есть ответ
						if (info != null)
						{
							if (info.ArchiveResponsesDictionary.TryGetValue(taskTimeStamp - 1,
								out Tuple<DateTime?, byte[]> pair))
							{
								DateTime dt = pair.Item1.Value;
								dt = dt.AddDays(1); //Прибавляем сутки

								strings.Add(dt.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu)); //Возвращает дату и время в этот таймштамп
								strings.AddRange(ParseArchive(data, taskTimeStamp - 1));
								data.TableKey = new TableKey(dt);
								data.EquipTask.Tag = tagInfo;
							}
						}
						else
						{
							data.EquipTask.Tag = tagInfo;
							ArchiveTimeStamp dateTimeRequest = data.EquipTask.TableContractTime.ArchiveToContractStart(new ArchiveTimeStamp(data.EquipTask.Span, data.EquipTask.RowKey.GetTime(), null));
							data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(dateTimeRequest));
							return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(dateTimeRequest));
						}
					}
					else
					{
						// The same search without the one-day shift, for parameters other than
						// 1501.
						IrvisTagInfo info = tagInfo
							.FirstOrDefault(tag => tag.ArchiveResponsesDictionary.ContainsKey(taskTimeStamp));

						//Если есть ответ
						if (info != null)
						{
							if (info.ArchiveResponsesDictionary.TryGetValue(taskTimeStamp, out Tuple<DateTime?, byte[]> pair))
							{
								strings.Add(pair.Item1.Value.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu)); //Возвращает дату и время в этот таймштамп
								strings.AddRange(ParseArchive(data, taskTimeStamp));
								data.TableKey = new TableKey(pair.Item1.Value);
								data.EquipTask.Tag = tagInfo;
							}
						}
						else
						{
							// A timestamp missing from every channel gives a no-data row.
							data.EquipTask.Tag = tagInfo;
							ArchiveTimeStamp dateTimeRequest = data.EquipTask.TableContractTime.ArchiveToContractStart(new ArchiveTimeStamp(data.EquipTask.Span, data.EquipTask.RowKey.GetTime(), null));
							data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(dateTimeRequest));
							return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(dateTimeRequest));
						}
					}
				}
			}

			return strings;
		} 

		#endregion

		#region ParseArchive

		/// <summary>
		/// Turns the record stored at one timestamp in each tag into value strings for the archive
		/// table's fields.
		/// </summary>
		private IEnumerable<string> ParseArchive(ProcessResponseData data, ArchiveTimeStamp taskTimeStamp)
		{
			var strings = new List<string>();

			// Each channel's fields are the table fields whose name ends in its number:
			// ChannelNumber for a single channel, otherwise i + 1.
			List<TableFieldInfo>[] fieldsByPipe = new List<TableFieldInfo>[data.EquipTask.ReqParam.RawDataSize];
			//Если 1 труба
			for (int i = 0; i < data.EquipTask.ReqParam.RawDataSize; i++)
			{
				if (data.EquipTask.ReqParam.RawDataSize == 1)
				{
					fieldsByPipe[i] = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields
						.Where(f => f.Name.EndsWith(data.EquipTask.ReqParam.ChannelNumber.ToString())).ToList();
				}
				else
				{
					fieldsByPipe[i] = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields
						.Where(f => f.Name.EndsWith((i + 1).ToString())).ToList();
				}
			}

			object value = null;

			IrvisTagInfo[] tagInfoArray = ((IrvisTagInfo[])data.EquipTask.Tag);

			// Tags come from GetParsedArchive with RawDataSize elements, so j stays inside
			// fieldsByPipe.
			for (int j = 0; j < tagInfoArray.Length; j++)
			{
				//еще одна развилка, если по данным три столбца, если одни данные, три тома 
				foreach (TableFieldInfo f in fieldsByPipe[j])
				{
					// Only fields with a device data type and StoreNatural set produce a column.
					if (f.DataTypeRealDevice != null && f.StoreNatural != null)
					{
						if (tagInfoArray[j].ArchiveResponsesDictionary.TryGetValue(taskTimeStamp, out Tuple<DateTime?, byte[]> pair))
						{
							// Values are decoded from a copy of the stored record bytes.
							byte[] dataResp = new byte[pair.Item2.Length];
							Array.Copy(pair.Item2, dataResp, pair.Item2.Length);

							if (dataResp != null)
							{
								//Взять из справочника тип данных
								TypeCode checkCodeType = Type.GetTypeCode(f.DataTypeRealDevice.Type);
								if (checkCodeType != TypeCode.Empty)
								{
									// Work-time fields are decoded like format 300 as seconds,
									// minutes and 16-bit hours, totalled in seconds. Other fields
									// copy Size bytes from Offset and convert them by the field's
									// type code.
									if (f.Name.Contains("Tраб_"))
									{
										int sec = dataResp[f.DataTypeRealDevice.Offset];
										int min = dataResp[f.DataTypeRealDevice.Offset + 1];
										byte[] htemp = new byte[2];
										Array.Copy(dataResp, f.DataTypeRealDevice.Offset + 2, htemp, 0, 2);
										value = (double)BitConverter.ToUInt16(htemp, 0) * 3600 + (double)min * 60 + (double)sec;

									}
									else
									{
										//Скопировать эти данные дальше
										int size = f.DataTypeRealDevice.Size;
										byte[] htemp = new byte[size];
										Array.Copy(dataResp, f.DataTypeRealDevice.Offset, htemp, 0, size);
										value = VspCommonHelper.GetRawDataValue(htemp, 0, checkCodeType);
									}
								}
								
								// Each such field adds one string, in field order within channel
								// order.
								strings.Add(ConvertDataValueToStrValue(value, true));
							}
						}
						else
						{
							// A channel with no record at this timestamp still gives an empty
							// string per field, so later columns keep their positions.
							strings.Add(string.Empty);
						}
					}
				}
			}

			// The caller adds these strings after the row's timestamp string.
			return strings;
		} 
		#endregion 
		#endregion
	}
}
