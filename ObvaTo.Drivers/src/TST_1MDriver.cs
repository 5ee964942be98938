using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;
namespace ObvaTo.Drivers
{
	/// <summary>
	/// Драйвер для TST-1M
	/// </summary>
	public class TST_1MDriver : DriverStandartBaseValues
	{

		public const int FORMAT_ARCHIVE = 65;

		public const int FORMAT_VERSIONANDSUBVERSION = 300;

		public const int FORMAT_MULTIPLIER = 301;

		public const int FORMAT_START_DATETIME = 302;

		public const int FORMAT_MULTIPLIER_PARAM = 303;

		public const int FORMAT_HEAT_CURR_PARAM = 304;

		public const int FORMAT_EXPENSE = 305;

		public const int FORMAT_QUANTITY_OF_WATER = 306;

		public const int FORMAT_QUANTITY_OF_WATER_MEASURE = 307;

		public TST_1MDriver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol)
		{
		}

		protected override void OnCompleteRequestData(ProcessRequestData data)
		{
			byte[] rawSum;
			// For a nonzero function number, the bus address bytes overwrite the frame starting at
			// index 1. Function 0 keeps the header exactly as it was built.
			if (data.EquipTask.ReqParam.FunctionNumber != 0)
			{
				byte[] address = Protocol.GetAddress(Equip.EquipDef.BusAddress);
				Array.Copy(address, 0, data.RequestData, 1, address.Length);
			}

			// The sum covers every byte except the last and is copied into the trailing byte(s).
			// The address must already be written above, because the sum includes it.
			rawSum = Protocol.GetSum(ref data.RequestData, 0, data.RequestData.Length - 1);
			Array.Copy(rawSum, 0, data.RequestData, data.RequestData.Length - rawSum.Length, rawSum.Length);
		}

		protected override void OnProcessRequestReadInternal(ProcessRequestData data)
		{
			//формат запроса:
			//начало кадра, 0xFF для радиозапроса, либо адрес устройства
			//0 - зарезервирован, 0 - зарезервирован, 0 - число переданных байт, 0 - длина поля данных
			//команда
			//данные (число байт непостоянно)
			//XOR поля данных

			List<byte> request = new List<byte>();

			request.Add(0xFF);
			request.Add(0x00);
			request.Add(0x00);
			request.Add(0x00);
			request.Add(0x00);


			if (data.EquipTask.ReqParam.Format == FORMAT_ARCHIVE)
			{
				ProcessArchiveRequest(data, request);
			}
			else
			{
				// The data length is 1, because only the function number is sent.
				request.Add(0x01);
				request.Add((byte)data.EquipTask.ReqParam.FunctionNumber);
			}

			// This is a placeholder for the XOR byte. OnCompleteRequestData overwrites it once the
			// frame is complete.
			request.Add(0x00);

			data.RequestData = new byte[request.Count];
			request.CopyTo(data.RequestData);
			data.Error = ErrorEnum.Ok;
		}

		private void ProcessArchiveRequest(ProcessRequestData data, List<byte> request)
		{
			if (IsGetArchiveStructure(data))
			{
				request.Add(0x01);
				request.Add(0x30);
				return;
			}
			// The data length is 5: the function byte plus four BCD bytes for hour, day, month and
			// year.
			request.Add(0x05);//Длина поля данных
			request.Add((byte)data.EquipTask.ReqParam.FunctionNumber);

			//Отправляем час, день, месяц и год
			DateTime time = data.EquipTask.RowKey.GetTime();

			request.Add((byte)BitwiseHelper.Dec2Bcd(time.Hour));
			request.Add((byte)BitwiseHelper.Dec2Bcd(time.Day));
			request.Add((byte)BitwiseHelper.Dec2Bcd(time.Month));
			// The year is sent as two BCD digits, for example 2023 becomes 23 and then 0x23. Only
			// years 2000 to 2099 fit.
			request.Add((byte)BitwiseHelper.Dec2Bcd(time.Year - 2000));
		}

		protected override void OnProcessRequestWriteInternal(ProcessRequestData data)
		{
			//формат запроса:
			//начало кадра, 0xFF для радиозапроса, либо адрес устройства
			//0 - зарезервирован, 0 - зарезервирован, 0 - число переданных байт, 0 - длина поля данных
			//команда
			//данные (число байт непостоянно)
			//XOR поля данных

			if (data.EquipTask.ReqParam.FunctionNumber == 0x30)
			{
				if (data.EquipTask.ValueWrite == null)
				{
					data.Error = ErrorEnum.TST_1M_NoValueForWrite;
					return;
				}

				List<byte> request = new List<byte>();

				request.Add(0xFF);
				request.Add(0x00);
				request.Add(0x00);
				request.Add(0x00);
				request.Add(0x00);


				// The data length is 9: the write code plus the eight value bytes.
				request.Add(0x09);
				request.Add((byte)data.EquipTask.ReqParam.WriteCode);

				DateTime dt;

				if (!DateTime.TryParse(data.EquipTask.ValueWrite, out dt))
				{
					//Не получилось распарсить время
					data.Error = ErrorEnum.TST_1M_ParseTimeOnWriteError;
					return;
				}

				byte[] value = new byte[8];

				value[0] = 0x00;
				value[1] = (byte)BitwiseHelper.Dec2Bcd(dt.Second);
				value[2] = (byte)BitwiseHelper.Dec2Bcd(dt.Minute);
				value[3] = (byte)BitwiseHelper.Dec2Bcd(dt.Hour);
				// DayOfWeek gives 0 for Sunday through 6 for Saturday.
				value[4] = (byte)BitwiseHelper.Dec2Bcd((int)dt.DayOfWeek);
				value[5] = (byte)BitwiseHelper.Dec2Bcd(dt.Day);
				value[6] = (byte)BitwiseHelper.Dec2Bcd(dt.Month);
				value[7] = (byte)BitwiseHelper.Dec2Bcd(dt.Year - 2000);

				byte[] valueCorrect = new byte[8];

				Array.Copy(value, 0, valueCorrect, 0, value.Length);

				request.AddRange(valueCorrect);

				request.Add(0x00);

				data.RequestData = new byte[request.Count];
				request.CopyTo(data.RequestData);
				data.Error = ErrorEnum.Ok;

			}
			else
			{
				data.Error = ErrorEnum.TST_1M_WrongFunctionCodeInWriteRequest;
			}
		}

		/// <summary>
		/// Обработка ответа на запрос.
		/// Должен вернуть значение и текущую врему.
		/// </summary>
		protected override void OnProcessResponse(ProcessResponseData data)
		{
			//формат ответа:
			//начало кадра, 0xFF для радиозапроса, либо адрес устройства
			//0 - зарезервирован, 0 - зарезервирован, 0 - число переданных байт, 0 - длина поля данных
			//код ошибки
			//5 - нет запрашиваемого архива
			//1 - номер функции не поддерживается
			//2 - недопустимый номер канала
			//3 - недопустимый адрес ячейки архива
			//4 - отсутствует архив в устройстве
			//255 - остальные ошибки
			//нет ошибок
			//(Код команды или функции+данные ответа (число байт непостоянно))
			//XOR поля данных (1... Кол-во)

			string value = string.Empty;

			if (data.EquipTask.RequestType == RequestTypeEnum.Write)
			{
				// Write replies are not parsed. The written value itself is stored as the result.
				value = DriverHelper.SetFrames(data.EquipTask.ValueWrite);
			}
			else if (data.EquipTask.ReqParam.Format == FORMAT_ARCHIVE)
			{
				value = DriverHelper.SetFramesAndJoin(GetParsedArchive(data));
			}
			else
			{
				value = DriverHelper.SetFrames(GetParsedParam(data));
			}

			// A reply that no step marked (Unknown) falls through, so the result is stored and the
			// error set to Ok. Any other error leaves data.Value and TableKey unset.
			if ((data.Error != ErrorEnum.Unknown) && (data.Error != ErrorEnum.Ok))
				return;

			data.TableKey = data.EquipTask.RowKey;
			data.Value = value;
			data.Error = ErrorEnum.Ok;
		}


		protected override IEnumerable<string> GetParsedArchive(ProcessResponseData data)
		{
			List<string> retList = new List<string>();
			//ответ на запрос архива:
			//Адрес прибора (0xFF)
			//0x00 - зарезервирован
			//0x00 - зарезервирован
			//число передаваемых байт
			//длина поля данных
			//код ошибки
			//5 - нет запрашиваемого архива
			//1 - номер функции не поддерживается
			//2 - недопустимый номер канала
			//3 - недопустимый адрес ячейки архива
			//4 - отсутствует архив в устройстве
			//255 - остальные ошибки
			//нет ошибок
			//(Код функции, запрашиваемые данные (число байт непостоянно)
			//XOR (0 ... кол-во данных)

			//если запрашивается список полей с типами, то возвращаем его 
			if (IsGetArchiveStructure(data))
			{
				TST_1MTagInfo tagInfo = new TST_1MTagInfo();
				data.EquipTask.Tag = tagInfo;
				// A fresh tag is stored here so that the later row requests find a TST_1MTagInfo
				// to fill in.
				return retList = GetFieldNameStrings(data, true).ToList();
			}


			if (data.EquipTask.Tag == null || !(data.EquipTask.Tag is TST_1MTagInfo))
			{
				//В теге ничего нет. Ошибка
				data.Error = ErrorEnum.InternalError;
				return retList;
			}

			var tagInfoArchive = (TST_1MTagInfo)data.EquipTask.Tag;

			//Год
			if (!FillDateTimeFromArchive(data.ResponseData, out tagInfoArchive.OldestRecordDateTime, 24))
			{
				//Время
				data.Error = ErrorEnum.TST_1M_ArchiveDateTimeError;
				return retList;
			}
			// The device sends its oldest and youngest record times at offsets 24 and 28 as hour,
			// day, month, year. Times outside the ArchiveTimeStamp range are rejected before any
			// comparison.
			if (tagInfoArchive.OldestRecordDateTime < ArchiveTimeStamp.MinTimeValue || tagInfoArchive.OldestRecordDateTime > ArchiveTimeStamp.MaxTimeValue){
				data.Error = ErrorEnum.TST_1M_UnbelivableTimeStamp;
				return retList;
			}

			if (!FillDateTimeFromArchive(data.ResponseData, out tagInfoArchive.YoungestRecordDateTime,28))
			{
				//Время
				data.Error = ErrorEnum.TST_1M_ArchiveDateTimeError;
				return retList;
			}
			if (tagInfoArchive.YoungestRecordDateTime < ArchiveTimeStamp.MinTimeValue || tagInfoArchive.YoungestRecordDateTime > ArchiveTimeStamp.MaxTimeValue)
			{
				data.Error = ErrorEnum.TST_1M_UnbelivableTimeStamp;
				return retList;
			}			
			
			


			// The device's current time is read from offset 7 in the same four-byte hour, day,
			// month, year layout.
			if (!FillDateTimeFromArchive(data.ResponseData, out DateTime equipDateTime, 7))
			{
				//Время
				data.Error = ErrorEnum.TST_1M_ArchiveDateTimeError;
				return retList;
			}


			ArchiveTimeStamp requestTimeStamp = data.EquipTask.TimeStampRow;


			// The device time, oldest record and youngest record are all reduced to stamps of the
			// task Span, so comparisons happen at archive-period granularity.
			ArchiveTimeStamp equipDateTimeStamp = new ArchiveTimeStamp(data.EquipTask.Span, equipDateTime);

			ArchiveTimeStamp oldestRecordDateTimeStamp = new ArchiveTimeStamp(data.EquipTask.Span, tagInfoArchive.OldestRecordDateTime);
			ArchiveTimeStamp youngestRecordDateTimeStamp = new ArchiveTimeStamp(data.EquipTask.Span, tagInfoArchive.YoungestRecordDateTime);



			// The youngest record itself falls outside the range, because the upper bound uses >=.
			if (requestTimeStamp < oldestRecordDateTimeStamp || requestTimeStamp >= youngestRecordDateTimeStamp)
			{
				// Если просят данные за гарантированно недоступные таймстампы (то, что раньше старой и позже молодой записи), то нужно вернуть таймстамп, согласованный с оборудованием.
				// Иначе будет зацикленность - оборудование постоянно перезапрашивает у нас данные с таймстампами за пределами архива.
				ArchiveTimeStamp agreedTimeStamp = data.EquipTask.TableContractTime.ArchiveToContractStart(new ArchiveTimeStamp(data.EquipTask.Span, data.EquipTask.RowKey.GetTime()));
				data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(agreedTimeStamp));
				return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(agreedTimeStamp));
			}

			// Data is returned only when the requested stamp equals the device's current stamp
			// exactly.
			if (ArchiveTimeStamp.GetDifferenceAbs(requestTimeStamp, equipDateTimeStamp) == 0)
			{
				ArchiveTimeStamp agreedTimeStamp = data.EquipTask.TableContractTime.ArchiveToContractStart(equipDateTimeStamp);
				DateTime agreedTime = data.EquipTask.TableContractTime.ContractStartToArchiveTime(agreedTimeStamp);

				// Добавляем первый столбик - время
				retList.Add(agreedTime.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));

				// Добавляем столбики из архива
				retList.AddRange(ParseArchive(data));
				
				data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(agreedTimeStamp));
			}
			else
			{
				// Далее код рассчитан на то, что 1-часовая запись гарантированно есть в архиве последней, т.е. youngestDate == dateFrom. Для 10/15-минутной записи неверно,
				// потому что последняя получасовая запись в разы старше 10/15-минутной. В этом случае также, чтобы не было зацикливания, мы возвращаем пустой ответ с таймстампом запроса,
				// что, однако, не согласуется с таймстампом верхнего сравнения (оно использует равно, а не больше-равно). Но в этом случае может возвращаться корректный ответ на таймтстамп, поэтому пока оставляем так, как есть.
				ArchiveTimeStamp agreedTimeStamp = data.EquipTask.TableContractTime.ArchiveToContractStart(new ArchiveTimeStamp(data.EquipTask.Span, data.EquipTask.RowKey.GetTime()));
				data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(agreedTimeStamp));
				return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(agreedTimeStamp));
			}
 

			return retList;
		}

		private IEnumerable<string> ParseArchive(ProcessResponseData data)
		{
			List<string> retList = new List<string>();

			// Fields without a device type or a storage rule are skipped. Skip(1) drops the first
			// field, because the caller already added the time column.
			IEnumerable<TableFieldInfo> tableFields = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(f => f.DataTypeRealDevice != null && f.StoreNatural != null);
			object value = null;

			//Добавляем время и период
			foreach (TableFieldInfo tf in tableFields.Skip(1))
			{
				if (tf.DataTypeRealDevice != null && tf.StoreNatural != null) //Если задано как хранить значение и задан тип данных в девайсе
				{
					TypeCode typeCodeChannel = Type.GetTypeCode(tf.DataTypeRealDevice.Type);

					if (typeCodeChannel != TypeCode.Empty)
					{
						//В наличии есть буфер, берем нужную часть по смещению и длине
						int valueSize = tf.DataTypeRealDevice.Size;
						var buf = new byte[valueSize];

						// Offsets are absolute positions in the whole response. Array.Copy throws
						// if offset plus size runs past the end.
						Array.Copy(data.ResponseData, tf.DataTypeRealDevice.Offset, buf, 0, valueSize);

						value = VspCommonHelper.GetRawDataValue(buf, 0, typeCodeChannel);
					}

					retList.Add(ConvertDataValueToStrValue(value, true));
				}
			}

			return retList;
		}


		protected override string GetParsedParam(ProcessResponseData data)
		{
			object value = null;

			//ответ на любые запросы кроме запроса архива:
			//Адрес прибора (0xFF)
			//0 - зарезервирован
			//0 - зарезервирован
			//число передаваемых байт
			//длина поля данных
			//код ошибки
			//5 - нет запрашиваемого архива
			//1 - номер функции не поддерживается
			//2 - недопустимый номер канала
			//3 - недопустимый адрес ячейки архива
			//4 - отсутствует архив в устройстве
			//255 - остальные ошибки
			//нет ошибок
			//(Код функции, запрашиваемые данные (число байт непостоянно))
			//XOR (0 ... кол-во данных)

			if (!data.EquipTask.ReqParam.RawDataOffset.HasValue)
			{
				data.Error = ErrorEnum.NoLRVInfo;
				return string.Empty;
			}

			int offset = data.EquipTask.ReqParam.RawDataOffset.Value;

			TypeCode typeCode = (TypeCode)data.EquipTask.ReqParam.RawDataType;

			if (typeCode != TypeCode.Empty)
			{
				//В наличии есть буфер, берем нужную часть по смещению и длине
				int valueSize = 0;
				// A size of 0 means the size comes from the type code, for example 4 for Int32.
				if (data.EquipTask.ReqParam.RawDataSize == 0)
				{
					valueSize = VspCommonHelper.GetDataSizeByTypeCode(typeCode);
				}
				else
				{
					valueSize = data.EquipTask.ReqParam.RawDataSize;
				}

				// The value must end at or before the second-to-last byte, so the trailing XOR
				// byte is never read as data. For example, with Length 12, offset 6 and size 4,
				// the last index is 9, which is at most 10. If the value does not fit, value stays
				// null and the unit string is still returned.
				if (data.ResponseData.Length - 1 - 1 - offset >= 0 && data.ResponseData.Length - 1 - 1 - (offset + (valueSize - 1)) >= 0)
				{
					var buf = new byte[valueSize];
					Array.Copy(data.ResponseData, offset, buf, 0, valueSize);
					if (data.EquipTask.ReqParam.Format == FORMAT_VERSIONANDSUBVERSION)
					{
						// Version and subversion are BCD. For example, bytes 0x02 and 0x15 give
						// "02.15".
						int v = BitwiseHelper.BcdToDec(buf[0]);
						int w = BitwiseHelper.BcdToDec(buf[1]);
						value = string.Format("{0:D2}.{1:D2}", v, w);
					}
					else if (data.EquipTask.ReqParam.Format == FORMAT_MULTIPLIER)
					{
						// Only the low 3 bits are kept, giving 0 to 7.
						value = buf[0] & 7;
					}
					else if (data.EquipTask.ReqParam.Format == FORMAT_QUANTITY_OF_WATER_MEASURE)
					{
						// Only the low 4 bits are kept, giving 0 to 15.
						value = buf[0] & 15;
					}
					else if (data.EquipTask.ReqParam.Format == 100)
					{
						// The layout is second, minute, hour, an unread byte, then day, month,
						// year.
						if (GetParsedTSTDateTimeFromBCD(buf, out DateTime dateTime))
							value = dateTime;
						else
							data.Error = ErrorEnum.TST_1M_ArchiveDateTimeError;
					}
					else if (data.EquipTask.ReqParam.Format == FORMAT_START_DATETIME)
					{
						// The start date has no gap byte: day, month and year follow directly
						// after the hour.
						if (GetParsedTSTStartDateTimeFromBCD(buf, out DateTime dateTime))
							value = dateTime;
						else
							data.Error = ErrorEnum.TST_1M_ArchiveDateTimeError;
					}
					else if (data.EquipTask.ReqParam.Format == FORMAT_MULTIPLIER_PARAM
						|| data.EquipTask.ReqParam.Format == FORMAT_EXPENSE
						|| data.EquipTask.ReqParam.Format == FORMAT_QUANTITY_OF_WATER)
					{
						// The "UnitCode" setting for the channel holds a decimal exponent. For
						// example, raw 12345 with k1 = 3 gives 12.345. BitConverter reads the four
						// bytes in machine byte order.
						double k1 = StringHelper.StringToDouble(data.EquipTask.Equip.EquipDef.Settings["UnitCode" + data.EquipTask.ReqParam.ChannelNumber.ToString()]).Value;
						value = BitConverter.ToInt32(buf, 0) * Math.Pow(10, -k1);
					}
					else if (data.EquipTask.ReqParam.Format == FORMAT_HEAT_CURR_PARAM)
					{
						double k1 = StringHelper.StringToDouble(data.EquipTask.Equip.EquipDef.Settings["UnitCode" + data.EquipTask.ReqParam.ChannelNumber.ToString()]).Value;
						// Heat values get an extra factor of 0.1. For example, raw 12345 with k1 =
						// 2 gives 12.345 × 0.1 = 1.2345.
						value = BitConverter.ToInt32(buf, 0) * Math.Pow(10, -k1) * Math.Pow(10, -1);
					}
					else
					{
						value = VspCommonHelper.GetRawDataValue(buf, 0, typeCode);
					}
					
				}
			}

			MeasureUnitInfo mu = GetMeasureUnitInfo(data);
			if (mu == null)
			{
				//Не нашли нужную единицу измерения
				data.Error = ErrorEnum.MeasureUnitNotDefined;
				return string.Empty;
			}

			return string.Format("{0}\t{1}", ConvertDataValueToStrValue(value, true), MeasureUnitHelper.MeasureUnitToString(mu));
		}

		/// <summary>
		/// Получает единицу измерения по умолчанию.
		/// </summary>
		protected override MeasureUnitInfo OnGetMeasureUnitInfo(ProcessResponseData data)
		{
			// Only measure unit code 36 is resolved here. Every other code returns null, so the
			// caller reports MeasureUnitNotDefined.
			if (data.EquipTask.ReqParam.MeasureUnitCode == 36)
			{
				MeasureUnitTypeEnum muType;

				if (data.EquipTask.ReqParam.Format == FORMAT_EXPENSE)
				{
					switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode" + (data.EquipTask.ReqParam.ChannelNumber + 23).ToString()])
					{
						case "0":
							muType = MeasureUnitTypeEnum.MeterCubicHour;
							break;
						case "5":
							muType = MeasureUnitTypeEnum.geaLitrePerHour;
							break;
						case "13":
							muType = MeasureUnitTypeEnum.geaTonePerHour;
							break;
						default:
							data.Error = ErrorEnum.TST_1M_OutOfRangeMeasureUnitCode;
							return null;
					}
				}
				else if (data.EquipTask.ReqParam.Format == FORMAT_QUANTITY_OF_WATER)
				{
					switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode" + (data.EquipTask.ReqParam.ChannelNumber + 23).ToString()])
					{
						case "0":
							muType = MeasureUnitTypeEnum.geaCubicMeter;
							break;
						case "5":
							muType = MeasureUnitTypeEnum.geaLitre;
							break;
						case "13":
							muType = MeasureUnitTypeEnum.geaTone;
							break;
						default:
							data.Error = ErrorEnum.TST_1M_OutOfRangeMeasureUnitCode;
							return null;
					}
				}
				else
				{
					data.Error = ErrorEnum.TST_1M_OutOfRangeMeasureUnitCode;
					return null;
				}



				if (!MeasureUnitHelper.MeasureUnits.TryGetValue(muType, out MeasureUnitInfo mui))
				{
					data.Error = ErrorEnum.NotDefinedMeasureTypeInDictionary;
					return null;
				}

				return mui;
			}

			return null;
		}

		private bool GetParsedTSTDateTimeFromBCD(byte[] receivedBuffer, out DateTime dateTimeValue)
		{
			try
			{
				int second = BitwiseHelper.BcdToDec(receivedBuffer[0]);
				int minute = BitwiseHelper.BcdToDec(receivedBuffer[1]);
				int hour = BitwiseHelper.BcdToDec(receivedBuffer[2]);

				int day = BitwiseHelper.BcdToDec(receivedBuffer[4]);
				int month = BitwiseHelper.BcdToDec(receivedBuffer[5]);
				int year = BitwiseHelper.BcdToDec(receivedBuffer[6]);

				// Out-of-range BCD fields make the DateTime constructor throw. The catch below
				// turns that into false.
				dateTimeValue = new DateTime(2000 + year, month, day, hour, minute, second);

				return true;
			}
			catch (Exception)
			{
				dateTimeValue = DateTime.MinValue;
				return false;
			}
		}
		private bool GetParsedTSTStartDateTimeFromBCD(byte[] receivedBuffer, out DateTime dateTimeValue)
		{
			try
			{
				int second = BitwiseHelper.BcdToDec(receivedBuffer[0]);
				int minute = BitwiseHelper.BcdToDec(receivedBuffer[1]);
				int hour = BitwiseHelper.BcdToDec(receivedBuffer[2]);

				int day = BitwiseHelper.BcdToDec(receivedBuffer[3]);
				int month = BitwiseHelper.BcdToDec(receivedBuffer[4]);
				int year = BitwiseHelper.BcdToDec(receivedBuffer[5]);

				dateTimeValue = new DateTime(2000 + year, month, day, hour, minute, second);

				return true;
			}
			catch (Exception)
			{
				dateTimeValue = DateTime.MinValue;
				return false;
			}
		}

		private bool FillDateTimeFromArchive(byte[] receivedBuffer, out DateTime archiveDate, int offset)
		{
			try
			{
				// A short buffer or an invalid date throws and is caught, so the caller gets
				// false. Only the hour is known, so minutes and seconds are always zero.
				int hour = BitwiseHelper.BcdToDec(receivedBuffer[offset]);
				int day = BitwiseHelper.BcdToDec(receivedBuffer[offset + 1]);
				int month = BitwiseHelper.BcdToDec(receivedBuffer[offset + 2]);
				int year = BitwiseHelper.BcdToDec(receivedBuffer[offset + 3]);

#warning Почему-то тут у оборудования отсутствует понятие времени, следовательно, мы не сможем отличить первую минуту из архива 15-минутной записи (00:15) от 00:00
				archiveDate = new DateTime(2000 + year, month, day, hour, 0, 0);

				return true;
			}
			catch (Exception)
			{
				archiveDate = DateTime.MinValue;
				return false;
			}
		}
	}
}
