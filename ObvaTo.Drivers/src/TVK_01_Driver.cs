/*
 * Decodes responses of the ТВК-01 heat meter on top of the Vkt9Driver base by overriding its
 * hooks: reference-info version strings, measure units, pressure scaling driven by the UnitCode2
 * and UnitCode3 equipment settings, archive request lists and archive response handling.
 * ProcessArchiveResponse is called once per device response and works as a state machine on
 * EquipTask.Stage. Each stage that needs more data calls OnProcessRequest and returns with
 * isCompleted false. Its state lives in a Vkt9ArchiveBagInfo kept in EquipTask.Tag across those
 * calls. That state includes responses cached per ArchiveTimeStamp and block number, so later
 * hours of an already read date are built from the cache without new requests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
	#region TVK_01_Driver

	/// <summary>
	/// Драйвер теплосчетчика ТВК-01.
	/// </summary>
	public class TVK_01_Driver : Vkt9Driver
	{
		#region Constants

		/// <summary>
		/// Separates the parts of an archive result string; the final stage counts the parts split
		/// on this character to detect a row with no records.
		/// </summary>
		private const char RecordsSeparatorChar = '\f';
		/// <summary>
		/// Ends with the separator, so appending it adds exactly one part to the split count used
		/// in the final stage.
		/// </summary>
		private const string EmptyRecordLine = "\tНет данных\f";

		#endregion Constants

		#region Constructors

		public TVK_01_Driver(EquipTypeInfo equipTypeInfo)
			: base(equipTypeInfo)
		{
		}

		#endregion Constructors

		#region Protected methods

		/// <summary>
		/// Formats the part of the reference info chosen by ReadCode. Code 0 gives the
		/// six-character text, then bytes 6.7, then "Ver" bytes 8.9. Code 1 gives only bytes 6.7,
		/// and code 2 only bytes 8.9. Any other code returns an empty string. For example, bytes 6
		/// and 7 equal to 1 and 0 give "1.0".
		/// </summary>
		protected override string GetEquipVersion(ProcessResponseData data)
		{
			// Byte 2 of the response is the payload length and the payload starts at byte 3. A
			// shorter payload leaves the trailing bytes zero.
			byte[] referenceInfoData = new byte[Math.Max(data.ResponseData[2] + 1, 10)];
			// Math.Max keeps the buffer at 10 bytes or more, so indexes 6 to 9 below never go out
			// of range; with a length byte of 4 the buffer has 10 bytes and only the first 4 are
			// copied.
			Array.Copy(data.ResponseData, 3, referenceInfoData, 0, (int)data.ResponseData[2]);

			string equipVersion = string.Empty;

			switch (data.EquipTask.ReqParam.ReadCode)
			{
				case 0:
					// The first six bytes are decoded as text with the platform default encoding.
					equipVersion += System.Text.Encoding.Default.GetString(referenceInfoData, 0, 6) + " ";
					equipVersion += referenceInfoData[6].ToString() + "." + referenceInfoData[7].ToString() + " ";
					equipVersion += "Ver " + referenceInfoData[8].ToString() + "." + referenceInfoData[9].ToString();
					break;
				case 1:
					equipVersion += referenceInfoData[6].ToString() + "." + referenceInfoData[7].ToString();
					break;
				case 2:
					equipVersion += referenceInfoData[8].ToString() + "." + referenceInfoData[9].ToString();
					break;
			}

			return equipVersion;
		}

		/// <summary>
		/// Used by archive stage 3 when the configured Version matches no version group; it has the
		/// same shape as the ReadCode 0 string.
		/// </summary>
		protected override string GetDefaultSoftwareVersion()
		{
			return "TVK-01 1.0 Ver 1.0";
		}

		/// <summary>
		/// Only MeasureUnitCode 36 is resolved here, and both UnitCode2 and UnitCode3 must be set
		/// even though each parameter reads just one. Parameters 1001 and 1002 take their unit from
		/// UnitCode2, and 1003 from UnitCode3. A setting other than "0" or "1", any other parameter
		/// or any other unit code gives null.
		/// </summary>
		protected override MeasureUnitInfo OnGetMeasureUnitInfo(ProcessResponseData data)
		{
			if (data.EquipTask.ReqParam.MeasureUnitCode == 36)
			{
				if (data.EquipTask.Equip.EquipDef.Settings["UnitCode2"] == null)
					return null;

				if (data.EquipTask.Equip.EquipDef.Settings["UnitCode3"] == null)
					return null;

				if (data.EquipTask.ReqParam.ParamNumber == 1001) // Масса
				{
					switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode2"])
					{
						case "0":
							return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.t];
						case "1":
							return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.ofl];
					}
				}
				else if (data.EquipTask.ReqParam.ParamNumber == 1002) // Объем
				{
					switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode2"])
					{
						case "0":
							return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.m3];
						case "1":
							return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.dal];
					}			
				}
				else if (data.EquipTask.ReqParam.ParamNumber == 1003) // Давление
				{
					switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode3"])
					{
						case "0":
							return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Bar];
						case "1":
							return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.MPa];
					}	
				}
			}

			return null;
		}

		/// <summary>
		/// Scales a read pressure value (parameter 1003 with unit code 36) by the UnitCode3 setting
		/// and returns it as a float: raw 25000 gives 2.5 for "0" and 25 for "1". Everything else
		/// passes through unchanged, including when UnitCode3 is missing.
		/// </summary>
		protected override object GetTransformation(object dataValue, ProcessResponseData data)
		{
			if (data.EquipTask.ReqParam.MeasureUnitCode == 36)
			{
				if (data.EquipTask.Equip.EquipDef.Settings["UnitCode3"] == null)
					return dataValue;

				if (data.EquipTask.ReqParam.ParamNumber == 1003) // Давление
				{
					switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode3"])
					{
						case "0":
							return Convert.ToSingle(dataValue) / 10000; // МПа * 10000 -> бар 
						case "1":
							return Convert.ToSingle(dataValue) / 1000; // кг/м3 * 1000 -> МПа
					}
				}
			}

			return dataValue;
		}

		/// <summary>
		/// Reverses GetTransformation before writing by multiplying by 10000 or 1000 in the numeric
		/// type named by ReqParam.DataType. Byte, SByte, Int16 and UInt16 are promoted by C#
		/// arithmetic, so those cases return an int. For example, 2.5 as Single with UnitCode3 "0"
		/// gives 25000.
		/// </summary>
		protected override object GetTransformationToBack(object dataValue, ProcessRequestData data)
		{
			if (data.EquipTask.ReqParam.MeasureUnitCode == 36)
			{
				if (data.EquipTask.Equip.EquipDef.Settings["UnitCode3"] == null)
					return dataValue;

				var typeCode = (TypeCode)data.EquipTask.ReqParam.DataType;

				if (data.EquipTask.ReqParam.ParamNumber == 1003) // Давление
				{
					switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode3"])
					{
						case "0": // бар -> МПа * 10000
							if (typeCode == TypeCode.Single)
							{
								return (Convert.ToSingle(dataValue) * 10000);
							}
							else if (typeCode == TypeCode.UInt32)
							{
								return (Convert.ToUInt32(dataValue) * 10000);
							}
							else if (typeCode == TypeCode.Int32)
							{
								return (Convert.ToInt32(dataValue) * 10000);
							}
							else if (typeCode == TypeCode.UInt16)
							{
								return (Convert.ToUInt16(dataValue) * 10000);
							}
							else if (typeCode == TypeCode.Int16)
							{
								return (Convert.ToInt16(dataValue) * 10000);
							}
							else if (typeCode == TypeCode.Byte)
							{
								return (Convert.ToByte(dataValue) * 10000);
							}
							else if (typeCode == TypeCode.SByte)
							{
								return (Convert.ToSByte(dataValue) * 10000);
							}
							// A DataType not listed above, such as Double, leaves the switch and
							// the value is returned unscaled.
							break;
						case "1": // МПа -> кг/м3 * 1000
							if (typeCode == TypeCode.Single)
							{
								return (Convert.ToSingle(dataValue) * 1000);
							}
							else if (typeCode == TypeCode.UInt32)
							{
								return (Convert.ToUInt32(dataValue) * 1000);
							}
							else if (typeCode == TypeCode.Int32)
							{
								return (Convert.ToInt32(dataValue) * 1000);
							}
							else if (typeCode == TypeCode.UInt16)
							{
								return (Convert.ToUInt16(dataValue) * 1000);
							}
							else if (typeCode == TypeCode.Int16)
							{
								return (Convert.ToInt16(dataValue) * 1000);
							}
							else if (typeCode == TypeCode.Byte)
							{
								return (Convert.ToByte(dataValue) * 1000);
							}
							else if (typeCode == TypeCode.SByte)
							{
								return (Convert.ToSByte(dataValue) * 1000);
							}
							break;
					}
				}
			}

			return dataValue;
		}

		/// <summary>
		/// Parameters 1516 and 1517 are each read as two archive requests with algorithm code 1
		/// (1501 then 1509, or 1502 then 1510), kept in that order. Any other parameter becomes one
		/// request with its own algorithm code.
		/// </summary>
		protected override List<Vkt9ArchiveRequestInfo> GetArchiveRequests(int paramNumber, int algorithmCode)
		{
			var result = new List<Vkt9ArchiveRequestInfo>();

			switch (paramNumber)
			{
				case 1516:
					result.Add(new Vkt9ArchiveRequestInfo(1, 1501));
					result.Add(new Vkt9ArchiveRequestInfo(1, 1509));
					break;
				case 1517:
					result.Add(new Vkt9ArchiveRequestInfo(1, 1502));
					result.Add(new Vkt9ArchiveRequestInfo(1, 1510));
					break;
				default:
					result.Add(new Vkt9ArchiveRequestInfo(algorithmCode, paramNumber));
					break;
			}

			return result;
		}

		protected override string ProcessArchiveResponse(ProcessResponseData data, out bool isCompleted)
		{
			string result = string.Empty;

			// The bag is created on the first call and then reused by every later call for the
			// same task, so cached responses and counters survive between device responses.
			if (data.EquipTask.Tag == null)
				data.EquipTask.Tag = new Vkt9ArchiveBagInfo();

			var bag = (Vkt9ArchiveBagInfo)data.EquipTask.Tag;

			DateTime? receivedArchiveDateTime = null;

			// Without a row key, stage 0 only reads the archive header and finishes at once.
			if (data.EquipTask.RowKey == null && data.EquipTask.Stage == 0) // Запрашиваем заголовок архива
			{
				isCompleted = true;
				return ProcessArchiveHeaderResponse(data);
			}

			switch (data.EquipTask.Stage)
			{
				case 0:
					// Hourly archives are read a whole date at a time, so each new row first
					// checks whether its date is already cached.
					if (EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].GetArchiveType() == ArchiveTypeEnum.Hour)
					{
						var hour = GetArchiveRowTime(data.EquipTask);

						// For the same date as the last hourly read, the cached responses are used
						// directly. For example, after 05:00 of a date was read, 06:00 of that
						// date goes straight to stage 3 with no request.
						if (bag.HourDate != null && bag.HourDate.Value.Date == hour.Date)
						{
							data.EquipTask.Stage = 3;
							goto case 3;
						}
						else
						{
							// For a new date, responses of the previous date are dropped and
							// paging is switched on, so stage 2 keeps reading pages while they
							// belong to this date.
							bag.HourDate = hour.Date;
							bag.Responses.Clear();
							bag.HourReadFlag = true;
						}
					}

					// The next response arrives in a later call at the new stage; null with
					// isCompleted false tells the caller the row is not finished.
					data.EquipTask.Stage++;
					OnProcessRequest(data);
					isCompleted = false;
					return null;
				case 1:
					// Bytes 3, 4 and 5 hold the year counted from 2000, the month and the day of
					// the archive.
					var readHour = new DateTime(2000 + data.ResponseData[3], data.ResponseData[4], data.ResponseData[5]);
					var requestHour = GetArchiveRowTime(data.EquipTask);

					// Если был запрос на обычный архив, но в этом часе данных нет, 
					// то возвращаем пустую запись, чтобы не ходить вникуда
					if (readHour.Date != requestHour.Date)
					{
						// Builds a row of the requested time, formatted with VspGlobal.CultureRu,
						// followed by one empty record.
						result = $"\t{GetArchiveRowTime(data.EquipTask).ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu)}" + RecordsSeparatorChar;
						result += EmptyRecordLine;
						isCompleted = true;
						return result;
					}

					// В блоке 0 хранится информация об архиве:
					// байты 6 - 7: страница
					bag.ArchiveInfo.PageNumber = BitConverter.ToUInt16(data.ResponseData, 6);

					// With the page number stored in the bag, the page data is requested next and
					// handled in stage 2.
					data.EquipTask.Stage++;
					OnProcessRequest(data);
					isCompleted = false;
					return null;
				case 2:
					// The record's own timestamp decides where it is cached; a response whose date
					// can't be parsed is not stored.
					receivedArchiveDateTime = GetParsedDateTime(GetCleanedArchiveData(data.ResponseData), data.EquipTask);

					if (receivedArchiveDateTime != null)
					{
						var stamp = new ArchiveTimeStamp(data.EquipTask.Span, receivedArchiveDateTime.Value);

						if (!bag.Responses.TryGetValue(stamp, out var dict))
						{
							dict = new Dictionary<int, byte[]>();
							bag.Responses.Add(stamp, dict);
						}

						// Keyed by the current block number, so a summary archive keeps one
						// response per request; a repeated block for the same timestamp replaces
						// the earlier one.
						dict[bag.ArchiveInfo.BlockNumber] = data.ResponseData;
					}

					// While paging a date, each response whose record date still matches the
					// requested date leads to the next page with the stage unchanged, so the reply
					// comes back here. The first record of another date ends paging.
					if (bag.HourReadFlag == true)
					{
						// Если была проверка на час и дата записи совпадает с запрашиваемой, то читаем следующую страницу.
						// При этом нельзя брать дату, считанную из заголовка архива. Нужна именно та дата, которая
						// была считана из данных!
						if (receivedArchiveDateTime != null && receivedArchiveDateTime.Value.Date == bag.HourDate.Value.Date)
						{
							// Добавляем новую запись по строке
							bag.ArchiveInfo.PageNumber++;
							// The page number wraps at the table's row count; with MaxRowCount
							// 1000, page 999 is followed by page 0.
							if (bag.ArchiveInfo.PageNumber >= data.EquipTask.TableInfo.MaxRowCount)
								bag.ArchiveInfo.PageNumber = 0;
							OnProcessRequest(data);
							isCompleted = false;
							return null;
						}
						else
						{
							bag.HourReadFlag = false;
						}
					}

					// A summary archive needs one response per request in the bag. While requests
					// remain, the block number advances and the stage steps back to 1 before the
					// next request, and an empty string is returned with isCompleted false.
					if (bag.ArchiveInfo.IsSummaryArchive == true)
					{
						bag.CurrentRequestNumber++;
						if (bag.CurrentRequestNumber < bag.Requests.Count)
						{
							bag.ArchiveInfo.BlockNumber++;
							data.EquipTask.Stage--;
							OnProcessRequest(data);
							isCompleted = false;
							return result;
						}
					}

					// With all responses collected, the row is built from the cache.
					data.EquipTask.Stage++;
					goto case 3;
				case 3:
					// Record layout depends on the version group; an unknown configured version
					// falls back to the group of the default software version.
					int versionGroup = EquipTypeInfo.GetVersionGroup(data.EquipTask.Equip.EquipDef.Settings.Version);
					if (versionGroup == -1)
					{
						versionGroup = EquipTypeInfo.GetVersionGroup(GetDefaultSoftwareVersion());
					}
					var archiveType = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].GetArchiveType();
					var rowTime = GetArchiveRowTime(data.EquipTask);

					// Responses are looked up by the row's own timestamp, so a row with nothing
					// cached becomes an empty row.
					var stamp2 = new ArchiveTimeStamp(data.EquipTask.Span, rowTime);
					// получить все ответы из всего диапазона
					if (!bag.Responses.TryGetValue(stamp2, out var dict2))
					{
						// Нет данных по архиву за конкретное время
						isCompleted = true;
						return GetEmptyRow(GetArchiveRowTime(data.EquipTask));
					}

					// A summary archive is built from two blocks, except for hourly tables, which
					// use one. Each block i is decoded with the parameter of request i, so the bag
					// must hold at least that many requests.
					int blocksCount = 1;
					if (bag.ArchiveInfo.IsSummaryArchive == true)
						blocksCount = archiveType == ArchiveTypeEnum.Hour ? 1 : 2;

					bool validArchiveRecord = false; // ищем хотя бы одну подходящую запись чтобы сказать, что данные есть
					for (int i = 0; i < blocksCount; i++)
					{
						receivedArchiveDateTime = null;
						if (dict2.TryGetValue(i, out var recordData))
						{
							recordData = GetCleanedArchiveData(recordData);
							receivedArchiveDateTime = GetParsedDateTime(recordData, data.EquipTask);
						}

						// Only block 0 supplies the row's date text; later blocks only add
						// records.
						if (i == 0)
							result = GetParsedDate(recordData, data.EquipTask);

						// The validity flag changes only when a date was parsed, so a block
						// without one keeps the previous block's result. A block counts as valid
						// when its timestamp equals the requested row's.
						if (receivedArchiveDateTime != null)
						{
							var stamp3 = new ArchiveTimeStamp(data.EquipTask.Span, receivedArchiveDateTime.Value);
							validArchiveRecord = (stamp2 == stamp3);
						}

						var paramNumberId = Vkt9ArchiveInfo.GetParamIdByArchiveType(bag.Requests[i].ParamNumber, EquipTypeInfo.Code);
						// A missing or mismatched block, or one whose bytes are all 0x00 or all
						// 0xFF, is written as an empty record.
						var recordString = !validArchiveRecord || recordData == null || recordData.All(c => c == 0) || recordData.All(c => c == 0xFF)
							? EmptyRecordLine
							: GetRecordString(recordData, data.EquipTask, versionGroup, paramNumberId);
						result += recordString;
					} // for

					goto default;
				// Reached from stage 3 or from any stage not listed above. A header with no
				// records splits into at most two parts and gets one empty record appended. For an
				// unlisted stage the result is empty, so only the empty record line is returned.
				default:
					// Когда дошли до самого последнего запроса, выводим результат	
					isCompleted = true;
					// Добавляем доп. пустую строку в случае если запись пустая
					if (result.Split(RecordsSeparatorChar).Length <= 2)
						result += EmptyRecordLine;
					return result;
			}
		}

		#endregion Protected methods
	}

	#endregion TVK_01_Driver
}
