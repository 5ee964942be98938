/*
 * Drives a metering device's archive exchange on top of the Modbus base driver. It formats
 * firmware version text, maps configured unit codes to measure units, builds archive request
 * frames and turns archive replies into tab-led rows whose cells end with
 * Symbols.TABLE_NEXT_FIELD. A read alternates between ProcessArchiveRequest, which writes the
 * frame for the task's current Stage, and ProcessArchiveResponse, which parses the reply, moves
 * Stage on and calls OnProcessRequest until it can set isCompleted. Both share a
 * Vkt9ArchiveBagInfo kept in EquipTask.Tag, holding the request list, request and page positions,
 * and cached replies keyed by time stamp and block. ProcessArchiveHeaderResponse filters fields
 * the same way GetRecordString does, so header and row cells line up.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{	
	/// <summary>
	/// ВКТ-9
	/// </summary>
	public class Vkt9Driver : TeplocomModbusDriver
	{	        
	      /// <summary>
	     /// Конструктор
	     /// </summary>
	     /// <param name="equipTypeInfo">Информация о типе прибора</param>
		public Vkt9Driver(EquipTypeInfo equipTypeInfo) : base(equipTypeInfo)
		{
		}

		/// <summary>
		/// Builds a readable version string from the payload of a version-read response.
		/// </summary>
		protected override string GetEquipVersion(ProcessResponseData data)
		{
			// The length byte at index 2 gives the payload size, and the payload starts at index
			// 3. A shorter payload leaves the trailing bytes zero.
			byte[] temp = new byte[Math.Max(data.ResponseData[2] + 1, 8)];
			// The response must hold at least 3 + length bytes or Array.Copy throws. The buffer is
			// never shorter than 8 bytes, so indices 4 to 7 below can always be read.
			Array.Copy(data.ResponseData, 3, temp, 0, (int) data.ResponseData[2]);
            
			string str = string.Empty;
			// ReadCode picks the layout. 0 gives four text bytes and then "a.b Ver c.d" from bytes
			// 4–7, the same shape as GetDefaultSoftwareVersion. 1 gives only bytes 4–5, 2 gives
			// only bytes 6–7, and any other code returns an empty string. Bytes are appended as
			// decimal numbers, so bytes 4 and 5 holding 1 and 12 give "1.12".
			switch (data.EquipTask.ReqParam.ReadCode)
			{
				case 0:
					// Encoding.Default uses the platform's default encoding, so how these four
					// bytes decode depends on the machine running the driver.
					str += Encoding.Default.GetString(temp, 0, 4);
					str += " ";
					str += temp[4];
					str += ".";
					str += temp[5];
					str += " Ver ";
					str += temp[6];
					str += ".";
					str += temp[7];
					break;
				case 1:
					str += temp[4];
					str += ".";
					str += temp[5];
					break;
				case 2:
					str += temp[6];
					str += ".";
					str += temp[7];
					break;
			}
			return str;
		}

		/// <summary>
		/// Fallback version text used whenever the configured version gives no version group (-1),
		/// both when parsing archives and when building headers.
		/// </summary>
		protected override string GetDefaultSoftwareVersion()
		{
			return "VKT9 1.1 Ver 1.1";
		}

		protected override MeasureUnitInfo OnGetMeasureUnitInfo(ProcessResponseData data)
		{
			// Only unit code 36 is resolved; every other code returns null. All four settings
			// UnitCode2 to UnitCode5 must exist, even for a parameter that reads just one of them.
			if (data.EquipTask.ReqParam.MeasureUnitCode == 36)
			{
				if (data.EquipTask.Equip.EquipDef.Settings["UnitCode2"] == null)
					return null;
				if (data.EquipTask.Equip.EquipDef.Settings["UnitCode3"] == null)
					return null;
				if (data.EquipTask.Equip.EquipDef.Settings["UnitCode4"] == null)
					return null;
				if (data.EquipTask.Equip.EquipDef.Settings["UnitCode5"] == null)
					return null;
				// Both 1001 and 1002 read UnitCode2: "0" means gigajoules and "1" gigacalories, as
				// totals for 1001 and per hour for 1002.
				if (data.EquipTask.ReqParam.ParamNumber == 1001)
				{
					switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode2"])
					{
						case "0":
							return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.GJ];
						case "1":
							return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.GCal];
						default:
							return null;
					}
				}
				 if (data.EquipTask.ReqParam.ParamNumber == 1002)
				{
					switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode2"])
					{
						case "0":
							return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.GJ_hour];
						case "1":
							return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Gcal_hour];
						default:
							return null;
					}
				}
				// For 1003 to 1005 the setting name is ParamNumber − 1000, so 1004 reads
				// UnitCode4. The flow unit depends on this driver's device type. Other types fall
				// through the later checks and end at the final null.
				if (data.EquipTask.ReqParam.ParamNumber == 1003 || data.EquipTask.ReqParam.ParamNumber == 1004 ||
					data.EquipTask.ReqParam.ParamNumber == 1005)
				{
					EquipTypeInfo info = EquipTypeHelper.FindEquipType(EquipTypeInfo.Code);
					if (info != null)
					{
						// VKT_7_2 maps "1" to m3_hour, while VKT_7_Special and VKT_7_VKT11 map it
						// to m3_hour2. "2" maps to kgs_hour for all three.
						if (info.Code == EquipTypeCodeEnum.VKT_7_2)
						{
							switch (
								data.EquipTask.Equip.EquipDef.Settings["UnitCode" + (data.EquipTask.ReqParam.ParamNumber - 1000)])
							{
								case "1":
									return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.m3_hour];
								case "2":
									return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.kgs_hour];
								default:
									return null;
							}
						}
						if (info.Code == EquipTypeCodeEnum.VKT_7_Special || info.Code == EquipTypeCodeEnum.VKT_7_VKT11)
						{
							switch (
								data.EquipTask.Equip.EquipDef.Settings["UnitCode" + (data.EquipTask.ReqParam.ParamNumber - 1000)])
							{
								case "1":
									return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.m3_hour2];
								case "2":
									return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.kgs_hour];
								default:
									return null;
							}
						}
					}
				}
				// Subtracting 1003 maps 1006, 1007 and 1008 onto UnitCode3, 4 and 5, read as
				// temperature ("1" Celsius, "2" Fahrenheit).
				if (data.EquipTask.ReqParam.ParamNumber == 1006 || data.EquipTask.ReqParam.ParamNumber == 1007 ||
					data.EquipTask.ReqParam.ParamNumber == 1008)
				{
					switch (
						data.EquipTask.Equip.EquipDef.Settings["UnitCode" + (data.EquipTask.ReqParam.ParamNumber - 1003)])
					{
						case "1":
							return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.C];
						case "2":
							return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.F];
						default:
							return null;
					}
				}
				// Subtracting 1006 maps 1009 to 1011 onto the same UnitCode3 to 5, here read as
				// pressure ("1" atm, "2" bar).
				if (data.EquipTask.ReqParam.ParamNumber == 1009 || data.EquipTask.ReqParam.ParamNumber == 1010 ||
					data.EquipTask.ReqParam.ParamNumber == 1011)
				{
					switch (
						data.EquipTask.Equip.EquipDef.Settings["UnitCode" + (data.EquipTask.ReqParam.ParamNumber - 1006)])
					{
						case "1":
							return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Atm];
						case "2":
							return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Bar];
						default:
							return null;
					}
				}
			}
            
			// Reached for other unit codes, unlisted parameter numbers, or a 1003–1005 parameter
			// on a device type with no flow mapping.
			return null;
		}
        /// <summary>
        /// Формирование списка запросов архива
        /// </summary>
        /// <param name="paramNumber">Номер запроса</param>
        /// <param name="algorithmCode">Алгоритм формирования</param>
        protected virtual List<Vkt9ArchiveRequestInfo> GetArchiveRequests(int paramNumber, int algorithmCode)
		{
			// Summary parameters 1515 to 1517 expand into a triple of requests with algorithm
			// codes 1, 2 and 3; 1516 and 1517 add a second triple. Every other parameter yields
			// one request carrying its own algorithm code. The order is relied on: the response
			// side reads request i*3+j for block i, and IsSummaryArchive is set whenever the list
			// has more than one entry. Each triple must therefore stay contiguous and in 1, 2, 3
			// order.
			var reqs =	new List<Vkt9ArchiveRequestInfo>();
				switch (paramNumber)
				{
					case 1515://Summary1                         
						reqs.Add(new Vkt9ArchiveRequestInfo(1, 1500, 0));
						reqs.Add(new Vkt9ArchiveRequestInfo(2, 1503, 0));
						reqs.Add(new Vkt9ArchiveRequestInfo(3, 1506, 0));
						break;					
					case 1516://Summary2
						reqs.Add(new Vkt9ArchiveRequestInfo(1, 1501, 0));
						reqs.Add(new Vkt9ArchiveRequestInfo(2, 1504, 0));
						reqs.Add(new Vkt9ArchiveRequestInfo(3, 1507, 0));
                        //Тс2
						reqs.Add(new Vkt9ArchiveRequestInfo(1, 1509, 0));
						reqs.Add(new Vkt9ArchiveRequestInfo(2, 1511, 0));
						reqs.Add(new Vkt9ArchiveRequestInfo(3, 1513, 0));
						break;					
					case 1517://Summary3
						reqs.Add(new Vkt9ArchiveRequestInfo(1, 1502, 0));
						reqs.Add(new Vkt9ArchiveRequestInfo(2, 1505, 0));
						reqs.Add(new Vkt9ArchiveRequestInfo(3, 1508, 0));
                        //Тс2
                        reqs.Add(new Vkt9ArchiveRequestInfo(1, 1510, 0));
						reqs.Add(new Vkt9ArchiveRequestInfo(2, 1512, 0));
						reqs.Add(new Vkt9ArchiveRequestInfo(3, 1514, 0));
						break;
					default:
						reqs.Add(new Vkt9ArchiveRequestInfo(algorithmCode, paramNumber, 0));
						break;
				}
			return reqs;
		}

		protected override void ProcessArchiveRequest(ProcessRequestData data, List<byte> request)
		{
			//Проверка типа тэга
			if (data.EquipTask.Tag != null && data.EquipTask.Tag.GetType() != typeof(Vkt9ArchiveBagInfo))
			{
				// A Tag of any other type holds state this driver can't use, so the task is failed
				// and no frame is written.
				data.Error = ErrorEnum.CanNotGetDataFromSourceTaskParameters;
				return;
			}
            // Создание тэга
            bool isTagCreated = false;
            if (data.EquipTask.Tag == null)
            {
                // On the first call for a task, the bag is built with its request list and stored
                // on the task, so later stages and the response parser share it.
                var requests = GetArchiveRequests(data.EquipTask.ReqParam.ParamNumber, data.EquipTask.ReqParam.AlgorithmCode);

                var info = new Vkt9ArchiveBagInfo();
                info.Requests.AddRange(requests);
                data.EquipTask.Tag = info;
                isTagCreated = true;
            }

            //Флаг того, что тэг заново сформирован. Ключ не совпадает с запрашиваемым ключем + тэг уже был создан
            var tag = (Vkt9ArchiveBagInfo)data.EquipTask.Tag;

            // isTagNew ends up true only when the stored and requested row keys are both null or
            // both equal. One null and one set counts as a mismatch.
            bool isTagNew = false;
            if (tag.ArchiveInfo.RowKey == null && data.EquipTask.RowKey == null)
            {
                isTagNew = true;
            }
            else if (tag.ArchiveInfo.RowKey != null && data.EquipTask.RowKey != null)
            {
                isTagNew = tag.ArchiveInfo.RowKey.Value.Equals(data.EquipTask.RowKey.Value);
            }


            // The archive state is reset when the bag is fresh or the task has moved to another
            // row. Page, request position and summary flag therefore never carry over between
            // rows. IsSummaryArchive is true only for the multi-request lists of 1515 to 1517.
            if (isTagCreated || !isTagNew)
            {
                //Сброс тэга
                tag.ArchiveInfo = new Vkt9ArchiveInfo
                {
                    RowKey = data.EquipTask.RowKey,
                    IsSummaryArchive = tag.Requests.Count > 1
                };
                tag.CurrentRequestNumber = 0;
            }
            //HR Access
            if (data.EquipTask.ReqParam.Format == (int)Vkt9FormatParamEnum.ACCESS_HR)
			{
				//Проверка входящих данных
				if (data.EquipTask.RowKey == null)
				{
					// Without a row key no archive frame is built; a single DC1 byte is written
					// instead.
					request.Add(ASCII.DC1);
					return;
				}
				//Формирование запроса
				request.Add((byte)data.EquipTask.ReqParam.FunctionNumber);
				request.Add((byte)data.EquipTask.ReqParam.ReadCode);
				request.Add(0x00);
				request.AddRange(BitConverter.GetBytes((ushort)data.EquipTask.RowKey.GetIndex()));
				request.Add(0x01);
			}
			else
			{
				if (data.EquipTask.RowKey == null)
				{
					request.Add(ASCII.DC1);
					return;
				}
				// Stage 0 is the first pass for a row. Day archives stay at stage 0 and send DC1,
				// leaving the response side to start its day walk. Other archives are promoted to
				// stage 1 here and send the header request at once.
				switch (data.EquipTask.Stage)
				{
					case 0:
					case 1:
						if (data.EquipTask.Stage == 0)
						{
							//Отправка запроса на чтение
							var type = GetArchiveType(data.EquipTask);
							if (type == ArchiveTypeEnum.Day)
							{
								request.Add(ASCII.DC1);
								return;
							}
							data.EquipTask.Stage = 1;
						}
						//Отправка запроса на чтение заголовка
						request.Add(66);
						// The archive code comes from the parameter number of the current request,
						// so CurrentRequestNumber must index into Requests. Summary reads move it
						// forward by three per block.
						request.Add((byte)tag.ArchiveInfo.GetRealArchiveCode(tag.Requests[tag.CurrentRequestNumber].ParamNumber,EquipTypeInfo.Code));//Код архива
						var timeHour = GetArchiveRowTime(data.EquipTask);
						// The year goes out as one byte offset from 2000, so only years 2000 to
						// 2255 fit. Month and day follow as single bytes.
						request.Add((byte)(timeHour.Year - 2000));//Год архива
						request.Add((byte)timeHour.Month);//Месяц архива
						request.Add((byte)timeHour.Day);//День архива
						break;
					case 2:
						//Отправка запроса на чтение данных (Простой архив)
						request.Add(65);
                        request.Add((byte)tag.ArchiveInfo.GetRealArchiveCode(tag.Requests[tag.CurrentRequestNumber].ParamNumber, EquipTypeInfo.Code));//Код архива
						if (data.EquipTask.Equip.EquipDef.EquipTypeCode == EquipTypeCodeEnum.VKT_7_2 ||
							data.EquipTask.Equip.EquipDef.EquipTypeCode == EquipTypeCodeEnum.VKT_7_Special)
						{
							request.Add(56);		//56 байт, так как нет данных для ТС2
						}
						else if (data.EquipTask.Equip.EquipDef.EquipTypeCode == EquipTypeCodeEnum.VKT_7_VKT11)
						{
							request.Add(24);		//24 байта
						}
						else if (data.EquipTask.Equip.EquipDef.EquipTypeCode == EquipTypeCodeEnum.VKT_11)
						{
							request.Add(8);                     //8 байт
						}
						else if (data.EquipTask.Equip.EquipDef.EquipTypeCode == EquipTypeCodeEnum.Teplocom_Cloud ||
                            data.EquipTask.Equip.EquipDef.EquipTypeCode == EquipTypeCodeEnum.TWprm)
                        { 
							request.Add(0);
						}
						// PageNumber comes from bytes 6–7 of the header reply and is advanced
						// during the day walk in ProcessArchiveResponse.
						request.AddRange(BitConverter.GetBytes((ushort)tag.ArchiveInfo.PageNumber));
						request.Add(0x01);
						break;
				}
			}
		}

		protected override string ProcessArchiveResponse(ProcessResponseData data, out bool isCompleted)
		{
			string resultBuilder = string.Empty;
			//Запрос на получение архива 
			if (data.EquipTask.IsParseOnly)
			{
				// With no row key at stage 0 the task only wants column headers, on both the
				// parse-only and the staged path.
				if (data.EquipTask.RowKey == null && data.EquipTask.Stage == 0)
				{
					//Отправка и парсинг заголовка
					resultBuilder = ProcessArchiveHeaderResponse(data);
					isCompleted = true;
					return resultBuilder;
				}

				//Парсинг ответа
				var archiveType = GetArchiveType(data.EquipTask);
				bool? isDataPresent = null;
				var read = new int[2];
				// Only exact lengths count as data. A Day reply of 0x9F or 0x109 bytes is one
				// block. An Archive reply of 0x13E or 0x212 bytes splits into equal halves, 159 +
				// 159 or 265 + 265, the second holding totals. Month archives and any other length
				// fall to the empty row below.
				switch (archiveType)
				{
					case ArchiveTypeEnum.Day:
						if (data.ResponseData.Length == 0x9F || data.ResponseData.Length == 0x109)
						{
							isDataPresent = true;
							read[0] = data.ResponseData.Length;
						}
						break;
					case ArchiveTypeEnum.Archive:
						if (data.ResponseData.Length == 0x13E || data.ResponseData.Length == 0x212)
						{
							isDataPresent = true;
							read[0] = read[1] = data.ResponseData.Length/2;
						}
						break;
				}

				// An unrecognised reply gives the requested row's date cell plus a "Нет данных"
				// cell.
				if (isDataPresent != true)
				{
					isCompleted = true;
					data.EquipTask.Stage++;
					return GetEmptyRow(GetArchiveRowTime(data.EquipTask));
				}

				var ver = data.EquipTask.Equip.EquipDef.Settings.Version;
				var version = EquipTypeInfo.GetVersionGroup(ver);
				// An unknown configured version (-1) falls back to the default version's group,
				// which selects field offsets in GetRecordString.
				if (version == -1) version = EquipTypeInfo.GetVersionGroup(GetDefaultSoftwareVersion());

				//Разбор ответа
				var dataSystem = new byte[read[0]];
				Array.Copy(data.ResponseData, 0, dataSystem, 0, read[0]);

				byte[] dataSystemTotals = null;
				if (read[1] > 0)
				{
					dataSystemTotals = new byte[read[1]];
					Array.Copy(data.ResponseData, read[0], dataSystemTotals, 0, read[1]);
				}

                #region Очистка архива

                // Only parameter numbers of 1500 and above build a row; lower numbers complete
                // with an empty string.
                if (data.EquipTask.ReqParam.ParamNumber >= 1500)
                {
                    byte[] ack = new byte[0x2C];
                    byte[] add = new byte[0x6A];
                    byte[] adr = new byte[0x6A];

                    // Pass 1 reads the first half and pass 2 the totals half.
                    Func<int, byte[]> getDataIdSource = (id) => id == 1 ? this.GetCleanedArchiveData(dataSystem) : this.GetCleanedArchiveData(dataSystemTotals);

                    // A section that is all 0x00 or all 0xFF becomes blank cells, keeping the
                    // column count equal to the header. The table is chosen from the request's
                    // parameter number.
                    Func<byte[], int, string> appendDataToResult = (arr, paramId) =>
                    {
                        if (arr.All(x => x == 0) || arr.All(x => x == 0xFF))
                        {
                            return GetEmptyRecordString(arr, data.EquipTask, version, Vkt9ArchiveInfo.GetParamIdByArchiveType(paramId, EquipTypeInfo.Code));
                        }

                        return GetRecordString(arr, data.EquipTask, version, Vkt9ArchiveInfo.GetParamIdByArchiveType(paramId, EquipTypeInfo.Code));
                        
                    };

                    var cleanedArchiveData = this.GetCleanedArchiveData(dataSystem);
                    // The row time comes from the first block. For non-Day archives it must fall
                    // in the same span as the task's row key; otherwise the reply is for another
                    // row and an empty row is returned.
                    var time = DateTime.Parse(this.GetParsedDate(cleanedArchiveData, data.EquipTask));
                    var key = new ArchiveTimeStamp(data.EquipTask.Span, time);

                    if (archiveType != ArchiveTypeEnum.Day)
                    {
                        var dataKey = new ArchiveTimeStamp(data.EquipTask.Span, data.EquipTask.RowKey.GetTime());

                        if (dataKey != key)
                        {
                            isCompleted = true;
                            return GetEmptyRow(GetArchiveRowTime(data.EquipTask));
                        }
                    }

                    resultBuilder = string.Format("\t{0}{1}", time.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture), Symbols.TABLE_NEXT_FIELD);

                    // The queue holds the request parameter numbers in request order, three per
                    // pass. A single request takes the block chosen by its algorithm code.
                    var localQueue = new Queue<int>(GetArchiveRequests(data.EquipTask.ReqParam.ParamNumber, data.EquipTask.ReqParam.AlgorithmCode).Select(c => c.ParamNumber));

                    // One pass per block: two when a totals half exists, otherwise one.
                    int cycleCount = read[1] > 0 ? 2 : 1;

                    for (int i = 1; i <= cycleCount; i++)
                    {
                        cleanedArchiveData = getDataIdSource(i);

                        // Sections are fixed slices: ack is bytes 0–43, add is 44–149 and adr is
                        // 150–255. A slice is copied only when the block is long enough. The three
                        // arrays are allocated once for both passes, so a slice not copied keeps
                        // its earlier bytes.
                        if (cleanedArchiveData.Length >= 44) Array.Copy(cleanedArchiveData, 0, ack, 0, ack.Length);

                        if (cleanedArchiveData.Length >= 150) Array.Copy(cleanedArchiveData, 44, add, 0, add.Length);

                        if (cleanedArchiveData.Length == 256) Array.Copy(cleanedArchiveData, 150, adr, 0, adr.Length);

                        // A single request writes one section chosen by its algorithm code (2 add,
                        // 3 adr, anything else ack). A list of three or more writes all three
                        // sections and consumes three numbers. For 1516, six numbers are queued:
                        // pass 1 writes 1501, 1504, 1507 and pass 2 writes 1509, 1511, 1513. A
                        // single request is consumed in pass 1, leaving pass 2 nothing to write.
                        if (localQueue.Count == 1)
                        {
                            var alg = data.EquipTask.ReqParam.AlgorithmCode;
                            resultBuilder += appendDataToResult(alg == 2 ? add : alg == 3 ? adr : ack, localQueue.Dequeue());
                        }
                        else if (localQueue.Count >= 3)
                        {
                            resultBuilder += appendDataToResult(ack, localQueue.Dequeue());
                            resultBuilder += appendDataToResult(add, localQueue.Dequeue());
                            resultBuilder += appendDataToResult(adr, localQueue.Dequeue());
                        }
                    }
                }
                #endregion
                
                isCompleted = true;
                return resultBuilder;
			}

			if (data.EquipTask.Tag == null)
			{
				// The bag is normally created by ProcessArchiveRequest; creating it here too keeps
				// the cast below from seeing null.
				data.EquipTask.Tag = new Vkt9ArchiveBagInfo();
			}

			var bag = (Vkt9ArchiveBagInfo)data.EquipTask.Tag;

			DateTime? timeWasRead = null;
			if (data.EquipTask.RowKey == null && data.EquipTask.Stage == 0)
			{
				isCompleted = true;
				return ProcessArchiveHeaderResponse(data);
			}
			switch (data.EquipTask.Stage)
			{
				case 0:
					// On a Day archive, if the bag has already cached this date, the page walk is
					// skipped and stage 3 builds the row from the cache. Otherwise the date is
					// recorded, the cache is cleared and the day walk is flagged. Other archive
					// types just advance.
					if (GetArchiveType(data.EquipTask) == ArchiveTypeEnum.Day)
					{
						var todayTime = GetArchiveRowTime(data.EquipTask);
						if (bag.HourDate != null && (bag.HourDate.Value.Date == todayTime.Date))
						{
							data.EquipTask.Stage = 3;
                            break;
						}
						bag.HourDate = todayTime.Date;
						bag.Responses.Clear();
						bag.HourReadFlag = true;
					}
					// Returning null with isCompleted false tells the caller another exchange
					// follows. OnProcessRequest builds the next frame for the new stage.
					data.EquipTask.Stage++;
					OnProcessRequest(data);
					isCompleted = false;
					return null;
				case 1:
					// Header reply bytes 3–5 hold the year offset, month and day; bytes 6–7 hold
					// the page number. A date other than the requested row's gives a "Нет данных"
					// row, and an impossible month or day makes the DateTime constructor throw.
					var responseTime = new DateTime(data.ResponseData[3] + 2000, data.ResponseData[4], data.ResponseData[5]);
					var rowKeyTime = GetArchiveRowTime(data.EquipTask);
					if (responseTime.Date != rowKeyTime.Date)
					{
						resultBuilder = "\t" + GetArchiveRowTime(data.EquipTask).ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu) + Symbols.TABLE_NEXT_FIELD;
						resultBuilder += string.Format("\t{0}{1}", "Нет данных", Symbols.TABLE_NEXT_FIELD);
						isCompleted = true;
						return resultBuilder;
					}
					bag.ArchiveInfo.PageNumber = BitConverter.ToUInt16(data.ResponseData, 6);
					data.EquipTask.Stage++;
					OnProcessRequest(data);
					isCompleted = false;
					return null;
				case 2:
					// Each data reply is cached under its span time stamp and the current
					// BlockNumber. A later reply with the same stamp and block replaces the
					// earlier one, and a reply with no parsable time is not cached.
					timeWasRead = GetParsedDateTime(GetCleanedArchiveData(data.ResponseData), data.EquipTask);
                    if (timeWasRead != null)
					{
                        var localStamp = new ArchiveTimeStamp(data.EquipTask.Span, timeWasRead.Value);
                        if (!bag.Responses.TryGetValue(localStamp, out Dictionary<int, byte[]> responseDictionary))
                        {
                            responseDictionary = new Dictionary<int, byte[]>();
							bag.Responses.Add(localStamp, responseDictionary);
                        }
                        responseDictionary[bag.ArchiveInfo.BlockNumber] = data.ResponseData;
                    }
					// During the day walk, each page dated on HourDate leads to the next page,
					// wrapping to 0 at MaxRowCount: with 100 rows, page 99 moves to 100 and wraps
					// to 0. The first page with another date ends the walk.
					if (bag.HourReadFlag)
					{
						if (timeWasRead != null && timeWasRead.Value.Date == bag.HourDate.Value.Date)
						{
							bag.ArchiveInfo.PageNumber++;
							if (bag.ArchiveInfo.PageNumber >= data.EquipTask.TableInfo.MaxRowCount)
							{
								bag.ArchiveInfo.PageNumber = 0;
							}
							OnProcessRequest(data);
							isCompleted = false;
							return null;
						}
						bag.HourReadFlag = false;
					}
					// Summary reads step through the request list one triple per block. For 1516's
					// six requests, block 0 leaves the position at 3, below 6, so BlockNumber
					// becomes 1 and the stage drops to 1 to send a header request for the next
					// archive code. After block 1 the position reaches 6 and assembly starts. 1515
					// has three requests and ends after one block.
					if (bag.ArchiveInfo.IsSummaryArchive)
					{
						bag.CurrentRequestNumber += 3;
						if (bag.CurrentRequestNumber < bag.Requests.Count)
						{
							bag.ArchiveInfo.BlockNumber++;
							data.EquipTask.Stage--;
							OnProcessRequest(data);
							isCompleted = false;
							return resultBuilder;
						}
					}
					data.EquipTask.Stage++;

					break;
				case 3:
					// Stage 3 comes from the cached-day shortcut and goes straight to assembly.
					break;
				default:
					// Any other stage yields a single "Нет данных" cell.
					isCompleted = true;
					return string.Format("\t{0}{1}", "Нет данных", Symbols.TABLE_NEXT_FIELD);
			}

			var versionGroup = EquipTypeInfo.GetVersionGroup(data.EquipTask.Equip.EquipDef.Settings.Version);
			if (versionGroup == -1) versionGroup = EquipTypeInfo.GetVersionGroup(GetDefaultSoftwareVersion());
			var atype = GetArchiveType(data.EquipTask);

			//Поиск данных
			var rowKeyT = GetArchiveRowTime(data.EquipTask);

			var sKey = new ArchiveTimeStamp(data.EquipTask.Span, rowKeyT);
			// Rows are looked up by the requested row's span stamp; if nothing is cached for it,
			// an empty row is returned.
			if (!bag.Responses.TryGetValue(sKey, out Dictionary<int, byte[]> dict))
			{
				isCompleted = true;
				return GetEmptyRow(GetArchiveRowTime(data.EquipTask));
			}
            
            // Summary archives assemble two blocks, except Day archives, which use one. Plain
            // requests always use one.
            int blockCount = 1;
            if (bag.ArchiveInfo.IsSummaryArchive)
            {
                blockCount = (atype == ArchiveTypeEnum.Day) ? 1 : 2;
            }

            // Block 0 must be cached under this stamp, because its date opens the row.
            var archiveData = GetCleanedArchiveData(dict[0]);
            resultBuilder = GetParsedDate(archiveData, data.EquipTask);

            bool hasResponseData = false;
            for (int i = 0; i < blockCount; i++)
            {
                byte[] ack = new byte[0x2C];
                byte[] add = new byte[0x6A];
                byte[] adr = new byte[0x6A];
                byte[] alg = new byte[32];
                byte[] and = new byte[256];

                timeWasRead = null;
                // How a block is split depends on the device type. The VKT_7 types use the same
                // ack/add/adr slices as the parse-only path, and VKT_11 copies the first 32 bytes
                // into alg. Other types leave every slice zero, so their cells come out empty.
                if (dict.TryGetValue(i, out archiveData))
                {
					archiveData = GetCleanedArchiveData(archiveData);
					timeWasRead = GetParsedDateTime(archiveData, data.EquipTask);
                    if (data.EquipTask.Equip.EquipDef.EquipTypeCode == EquipTypeCodeEnum.VKT_7_2 ||
						data.EquipTask.Equip.EquipDef.EquipTypeCode == EquipTypeCodeEnum.VKT_7_Special ||
						data.EquipTask.Equip.EquipDef.EquipTypeCode == EquipTypeCodeEnum.VKT_7_VKT11)
					{
                        if(archiveData.Length >= 44) Array.Copy(archiveData, 0, ack, 0, ack.Length);

                        if(archiveData.Length >= 150) Array.Copy(archiveData, 44, add, 0, add.Length);

                        if(archiveData.Length == 256) Array.Copy(archiveData, 150, adr, 0, adr.Length);
					}
					else if (data.EquipTask.Equip.EquipDef.EquipTypeCode == EquipTypeCodeEnum.VKT_11)
					{
                        // VKT_11 blocks must hold at least 32 bytes or Array.Copy throws.
                        Array.Copy(archiveData, 0, alg, 0, alg.Length);
                    }
				}

				// A block counts as data only when its own time falls in the same span as the
				// requested row.
				if (timeWasRead != null)
				{
					var stamp = new ArchiveTimeStamp(data.EquipTask.Span, timeWasRead.Value);
					hasResponseData = sKey == stamp;
				}

				// Cells per block: summary reads on VKT_7_2 and VKT_7_Special write all three
				// requests of the triple, VKT_7_VKT11 writes the first two, and everything else
				// writes one. A VKT_7_VKT11 summary row for 1516 thus writes requests 0, 1, 3 and
				// 4.
				int count = 1;
				if (bag.ArchiveInfo.IsSummaryArchive)
				{
					if (data.EquipTask.Equip.EquipDef.EquipTypeCode == EquipTypeCodeEnum.VKT_7_2 ||
						data.EquipTask.Equip.EquipDef.EquipTypeCode == EquipTypeCodeEnum.VKT_7_Special)
					{
						count = 3;
					}
					else if (data.EquipTask.Equip.EquipDef.EquipTypeCode == EquipTypeCodeEnum.VKT_7_VKT11)
					{
						count = 2;
					}
				}

				for (var j = 0; j < count; j++)
				{
					// Index i*3+j ties block i to its own triple; a plain request always uses
					// index 0.
					var reqData = bag.Requests[i * 3 + j];
					var columnId = Vkt9ArchiveInfo.GetParamIdByArchiveType(reqData.ParamNumber, EquipTypeInfo.Code);
					// The algorithm code picks the slice: 1 ack, 2 add, 3 adr, 4 alg, 5 and. An
					// empty or out-of-span slice gives one "Нет данных" cell for plain requests
					// but per-field blank cells for summary rows, keeping summary columns aligned.
					// Codes 4 and 5 always use the single cell.
					switch (reqData.AlgorithmCode)
					{
						case 1:
							if (!hasResponseData || (ack.All(c => c == 0) || ack.All(c => c == 0xFF)))
							{
								if (!bag.ArchiveInfo.IsSummaryArchive)
								{
									resultBuilder += string.Format("\t{0}{1}", "Нет данных", Symbols.TABLE_NEXT_FIELD);
								}
								else
								{
									resultBuilder += GetEmptyRecordString(ack, data.EquipTask, versionGroup, columnId);
								}
							}
							else
							{
								resultBuilder += GetRecordString(ack, data.EquipTask, versionGroup, columnId);
							}
							break;
						case 2:
							if (!hasResponseData || (add.All(c => c == 0) || add.All(c => c == 0xFF)))
							{
								if (!bag.ArchiveInfo.IsSummaryArchive)
								{
									resultBuilder += string.Format("\t{0}{1}", "Нет данных", Symbols.TABLE_NEXT_FIELD);
								}
								else
								{
									resultBuilder += GetEmptyRecordString(add, data.EquipTask, versionGroup, columnId);
								}
							}
							else
							{
								resultBuilder += GetRecordString(add, data.EquipTask, versionGroup, columnId);
							}
							break;
						case 3:
							if (!hasResponseData || (adr.All(c => c == 0) || adr.All(c => c == 0xFF)))
							{
								if (!bag.ArchiveInfo.IsSummaryArchive)
								{
									resultBuilder += string.Format("\t{0}{1}", "Нет данных", Symbols.TABLE_NEXT_FIELD);
								}
								else
								{
									resultBuilder += GetEmptyRecordString(adr, data.EquipTask, versionGroup, columnId);
								}
							}
							else
							{
								resultBuilder += GetRecordString(adr, data.EquipTask, versionGroup, columnId);
							}
							break;
						case 4:
							if (!hasResponseData || (alg.All(c => c == 0) || alg.All(c => c == 0xFF)))
							{
								resultBuilder += string.Format("\t{0}{1}", "Нет данных", Symbols.TABLE_NEXT_FIELD);
							}
							else
							{
								resultBuilder += GetRecordString(alg, data.EquipTask, versionGroup,columnId);
							}
							break;
						case 5:
							if (!hasResponseData || (and.All(c => c == 0) || and.All(c => c == 0xFF)))
							{
								resultBuilder += string.Format("\t{0}{1}", "Нет данных", Symbols.TABLE_NEXT_FIELD);
							}
							else
							{
								resultBuilder += GetRecordString(and, data.EquipTask, versionGroup, columnId);
							}
							break;
					}
				}

			}
			isCompleted = true;
			// A row holding at most its date cell splits into two parts or fewer, e.g. date +
			// separator gives the date and "". Such a row gets a "Нет данных" cell, so a finished
			// row always carries a value.
			if (resultBuilder.Split(Symbols.TABLE_NEXT_FIELD).Length <= 2)
			{
				resultBuilder += string.Format("\t{0}{1}", "Нет данных", Symbols.TABLE_NEXT_FIELD);
			}
			return resultBuilder;
		}

		/// <summary>
		/// Builds three cells: the parameter description, the flags set in newIncidents but not in
		/// oldIncidents, and the flags set only in oldIncidents. Each list is joined with "| ".
		/// </summary>
		private StringBuilder ParseIncidents(Vkt9NotStaffIndexParamEnum param, Enum oldIncidents, Enum newIncidents, Type enumType)
		{
			StringBuilder result = new StringBuilder();
			StringBuilder oldEvents = new StringBuilder();
			StringBuilder newEvents = new StringBuilder();
			result.AppendFormat("\t{0}{1}", VspCommonHelper.GetDescription(param), Symbols.TABLE_NEXT_FIELD);
			var values = Enum.GetValues(enumType);
			// A flag set in both values or in neither is skipped. A zero-valued enum member is
			// always skipped, because HasFlag with zero returns true for both values.
			foreach (Enum i in values)
			{
				if (newIncidents.HasFlag(i) && !oldIncidents.HasFlag(i))
				{
					oldEvents.AppendFormat("{0}| ", VspCommonHelper.GetDescription(i));
				}
				else if (oldIncidents.HasFlag(i) && !newIncidents.HasFlag(i))
				{
					newEvents.AppendFormat("{0}| ", VspCommonHelper.GetDescription(i));
				}
			}
			//Удаление последних разделителей
			if (oldEvents.Length > 2)
			{
				// Trimming happens only when more than a bare separator was written, so an empty
				// list stays empty.
				oldEvents.Remove(oldEvents.Length - 2, 2);
			}
			if (newEvents.Length > 2)
			{
				newEvents.Remove(newEvents.Length - 2, 2);
			}
			// Both lists are written even when empty, so every incident row has exactly three
			// cells.
			result.AppendFormat("\t{0}{1}", oldEvents, Symbols.TABLE_NEXT_FIELD);
			result.AppendFormat("\t{0}{1}", newEvents, Symbols.TABLE_NEXT_FIELD);
			return result;
		}

		/// <summary>
		/// Writes one empty cell for each field that GetRecordString's field loop writes. Technical
		/// fields without a device type or stored value are skipped, and so are fields whose offset
		/// map lacks the version group.
		/// </summary>
		protected string GetEmptyRecordString(byte[] sourceData, EquipTask equipTask, int version, int? paramId = null)
		{
			var result = new StringBuilder();
			int pid = equipTask.ReqParam.Id;
			if (paramId != null)
			{
				pid = paramId.Value;
			}
			foreach (var it in EquipTypeInfo.Tables[pid].Fields)
			{
				//Тех.поле
				if (it.DataTypeRealDevice == null || it.StoreNatural == null) continue;

				//Не подходит версия
				var dict = it.DataTypeRealDevice.Bag as Dictionary<int, int>;
				if (dict != null && !dict.ContainsKey(version)) continue;
                
				result.Append("\t");
				result.Append(Symbols.TABLE_NEXT_FIELD);
			}
			return result.ToString();
		}

		protected override string GetRecordString(byte[] sourceData, EquipTask equipTask, int version, int? paramId = null, int? algorithm = null)
		{
			var result = new StringBuilder();
			int pid = equipTask.ReqParam.Id;
			if (paramId != null)
			{
				pid = paramId.Value;
			}
            
			// Incident table (mapped from 1519): bytes 6–7 select the parameter, and bytes 8–9 and
			// 12–13 carry the two flag sets compared by ParseIncidents. A selector outside the
			// listed cases adds no cells here.
			if (equipTask.Tag is Vkt9ArchiveBagInfo && pid == Vkt9ArchiveInfo.GetParamIdByArchiveType(1519, EquipTypeInfo.Code))
			{
				//Выделение параметра
				Vkt9NotStaffIndexParamEnum param = (Vkt9NotStaffIndexParamEnum)BitConverter.ToInt16(sourceData, 6);

				switch (param)
				{
					case Vkt9NotStaffIndexParamEnum.NS_SYSTEM_ERRORS:
						result.Append(ParseIncidents(param, (Vkt9HardwareEventsEnum)BitConverter.ToInt16(sourceData, 8),
							(Vkt9HardwareEventsEnum) BitConverter.ToInt16(sourceData, 12), typeof(Vkt9HardwareEventsEnum)));
						break;
					case Vkt9NotStaffIndexParamEnum.NS_GENERAL_FLAGS:
						result.Append(ParseIncidents(param, (Vkt9CommonSystemEventsEnum)BitConverter.ToInt16(sourceData, 8),
							(Vkt9CommonSystemEventsEnum)BitConverter.ToInt16(sourceData, 12), typeof(Vkt9CommonSystemEventsEnum)));
						break;
					case Vkt9NotStaffIndexParamEnum.NS_ADDITIONAL_STAFF:
						result.Append(ParseIncidents(param, (Vkt9AdditionalEventsEnum)BitConverter.ToInt16(sourceData, 8),
							(Vkt9AdditionalEventsEnum)BitConverter.ToInt16(sourceData, 12), typeof(Vkt9AdditionalEventsEnum)));
						break;
					case Vkt9NotStaffIndexParamEnum.NS_CHANEL_FLAGS_TS1:
						result.Append(ParseIncidents(param, (Vkt9ChannelEventsEnum)BitConverter.ToInt16(sourceData, 8),
							(Vkt9ChannelEventsEnum)BitConverter.ToInt16(sourceData, 12), typeof(Vkt9ChannelEventsEnum)));
						break;
					case Vkt9NotStaffIndexParamEnum.NS_CHANEL_FLAGS_TS2:
						result.Append(ParseIncidents(param, (Vkt9ChannelEventsEnum)BitConverter.ToInt16(sourceData, 8),
							(Vkt9ChannelEventsEnum)BitConverter.ToInt16(sourceData, 12), typeof(Vkt9ChannelEventsEnum)));
						break;
					case Vkt9NotStaffIndexParamEnum.NS_TS_FLAGS_TS1:
						result.Append(ParseIncidents(param, (Vkt9HeatSysEventsEnum)BitConverter.ToInt16(sourceData, 8),
							(Vkt9HeatSysEventsEnum)BitConverter.ToInt16(sourceData, 12), typeof(Vkt9HeatSysEventsEnum)));
						break;
					case Vkt9NotStaffIndexParamEnum.NS_TS_FLAGS_TS2:
						result.Append(ParseIncidents(param, (Vkt9HeatSysEventsEnum)BitConverter.ToInt16(sourceData, 8),
							(Vkt9HeatSysEventsEnum)BitConverter.ToInt16(sourceData, 12), typeof(Vkt9HeatSysEventsEnum)));
						break;
				}
			}
			// Journal table (mapped from 1518): the low 12 bits of bytes 6–7 are the entry index,
			// and the top 4 bits its value type, read again in the field loop. Index ranges add
			// prefixes: raw 0x20D4 gives index 212, which gets both "[ТС1] " and "[Зимняя] ".
			if (equipTask.Tag is Vkt9ArchiveBagInfo && pid == Vkt9ArchiveInfo.GetParamIdByArchiveType(1518, EquipTypeInfo.Code))
			{
				//разбор JOURNAL
				Vkt9JournalIndexParamEnum index = (Vkt9JournalIndexParamEnum)(BitConverter.ToUInt16(sourceData, 6) & 0xFFF);
				result.Append("\t");
				if ((int) index >= 200 && (int) index < 280)
				{
					result.Append("[ТС1] ");
				}
				else if ((int)index >= 280 && (int)index < 360)
				{
					result.AppendFormat("[ТС2] ");
				}
				else if ((int) index >= 360 && (int) index <= 363)
				{
					result.AppendFormat("[Доп.канал] ");
				}
				else if ((int)index >= 530 && (int)index < 560)
				{
					result.AppendFormat("ТС1.");
				}
				else if ((int) index >= 560 && (int) index <= 576)
				{
					result.AppendFormat("ТС2.");
				}
				if ((int) index >= 211 && (int) index <= 227)
				{
					result.AppendFormat("[Зимняя] ");
				}
				else if ((int) index >= 228 && (int) index <= 244)
				{
					result.AppendFormat("[Летняя] ");
				}
				// These four entries get a season prefix by name, on top of any range prefix.
				if (index == Vkt9JournalIndexParamEnum.JOURNAL_TS1_CHANEL_REACTION_WINTER_10 ||
					index == Vkt9JournalIndexParamEnum.JOURNAL_TS1_CHANEL_REACTION_WINTER_11)
				{
					result.AppendFormat("[Зимняя] ");
				}
				else if (index == Vkt9JournalIndexParamEnum.JOURNAL_TS1_CHANEL_REACTION_SUMMER_10 ||
					index == Vkt9JournalIndexParamEnum.JOURNAL_TS1_CHANEL_REACTION_SUMMER_11)
				{
					result.AppendFormat("[Летняя] ");
				}

				result.AppendFormat("{0}", VspCommonHelper.GetDescription(index));
				result.Append(Symbols.TABLE_NEXT_FIELD);
			}
			//Пользовательские поля
			foreach (var it in EquipTypeInfo.Tables[pid].Fields)
			{
				//Тех.поле
				if (it.DataTypeRealDevice == null || it.StoreNatural == null)
				{
					continue;
				}

				//Не подходит версия
				var dict = it.DataTypeRealDevice.Bag as Dictionary<int, int>;
				// Each remaining field is read at the offset its map gives for this version group.
				// A field with no map gets an empty cell, and one whose map lacks the group is
				// left out, matching the header and GetEmptyRecordString.
				int realOffset;
				if (dict != null)
				{
					if (!dict.ContainsKey(version))
					{
						continue;
					}

					realOffset = dict[version];
				}
				else
				{
					result.Append("\t");
					result.Append(Symbols.TABLE_NEXT_FIELD);
					continue;
				}
				//Формирование
				result.Append("\t");
				// The checks are separate ifs, but a field has one type, so at most one appends.
				// Multi-byte reads use BitConverter in platform byte order and need their full
				// width inside sourceData.
				if (it.DataTypeRealDevice.Type == typeof(byte))
				{
					result.Append(sourceData[realOffset]);
				}
				if (it.DataTypeRealDevice.Type == typeof(short))
				{
					result.Append(BitConverter.ToInt16(sourceData, realOffset));
				}
				if (it.DataTypeRealDevice.Type == typeof(ushort))
				{
					result.Append(BitConverter.ToUInt16(sourceData, realOffset));
				}
				if (it.DataTypeRealDevice.Type == typeof(int))
				{
					result.Append(BitConverter.ToInt32(sourceData, realOffset));
				}
				if (it.DataTypeRealDevice.Type == typeof(uint))
				{
					result.Append(BitConverter.ToUInt32(sourceData, realOffset));
				}
				if (it.DataTypeRealDevice.Type == typeof(float))
				{
					// Float fields copy Size bytes before converting, so Size must be at least 4
					// for ToSingle.
					byte[] data = new byte[it.DataTypeRealDevice.Size];
					Array.Copy(sourceData, realOffset, data, 0, data.Length);
					result.Append(BitConverter.ToSingle(data, 0).ToString(CultureInfo.InvariantCulture));
				}
				if (it.DataTypeRealDevice.Type == typeof(string))
				{
					//Journal
					Vkt9JournalTypeParamEnum typeParam = (Vkt9JournalTypeParamEnum)((BitConverter.ToUInt16(sourceData, 6) & 0xF000) >> 12);
					switch (typeParam)
					{
						case Vkt9JournalTypeParamEnum.EMPTY_TYPE:
							break;
						case Vkt9JournalTypeParamEnum.BOOL_TYPE:
							result.Append(sourceData[realOffset] != 0);
							break;
						case Vkt9JournalTypeParamEnum.U_CHAR_TYPE:
							result.Append(sourceData[realOffset]);
							break;
						case Vkt9JournalTypeParamEnum.S_CHAR_TYPE:
							result.Append((sbyte)sourceData[realOffset]);
							break;
						case Vkt9JournalTypeParamEnum.U_SHORT_TYPE:
							result.Append(BitConverter.ToUInt16(sourceData, realOffset));
							break;
						case Vkt9JournalTypeParamEnum.PRESSURE_TYPE:
							// Pressure is stored in ten-thousandths, so raw 15000 prints 1.5;
							// temperature below is in hundredths, so raw 2150 prints 21.5.
							// StringBuilder.Append formats these doubles with the current culture.
							result.Append(BitConverter.ToUInt16(sourceData, realOffset) / 10000.0);
							break;
						case Vkt9JournalTypeParamEnum.S_SHORT_TYPE:
							result.Append(BitConverter.ToInt16(sourceData, realOffset));
							break;
						case Vkt9JournalTypeParamEnum.TEMPERATURE_TYPE:
							result.Append(BitConverter.ToInt16(sourceData, realOffset) / 100.0);
							break;
						case Vkt9JournalTypeParamEnum.U_LONG_TYPE:
							result.Append(BitConverter.ToUInt32(sourceData, realOffset));
							break;
						case Vkt9JournalTypeParamEnum.S_LONG_TYPE:
							result.Append(BitConverter.ToInt32(sourceData, realOffset));
							break;
						case Vkt9JournalTypeParamEnum.FLOAT_TYPE:
							byte[] data = new byte[it.DataTypeRealDevice.Size];
							Array.Copy(sourceData, realOffset, data, 0, data.Length);
							result.Append(BitConverter.ToSingle(data, 0).ToString(CultureInfo.InvariantCulture));
							break;
						case Vkt9JournalTypeParamEnum.TIME_TYPE:
							// A time value is written only into the field named "Старое_значение",
							// built from bytes 8–13 as year offset from 2000, month, day, hour,
							// minute and second. Other fields get an empty cell.
							if (it.Name != "Старое_значение")
							{
								break;
							}
							int year = sourceData[8] + 2000;
							int month = sourceData[9];
							int day = sourceData[10];
							int hour = sourceData[11];
							int minute = sourceData[12];
							int second = sourceData[13];
							result.Append(new DateTime(year, month, day, hour, minute, second)
								.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture));
							break;
						case Vkt9JournalTypeParamEnum.EXACT_TYPE:
							if (it.Name != "Старое_значение")
							{
								result.Append(0d);
								break;
							}
							// For "Старое_значение" the value is an unsigned integer from offset 8
							// plus a float from offset 12, so 12 and 0.25 give "12.25"; other
							// fields get 0. Size is the copy length and must be at least 4.
							byte[] exactInt = new byte[it.DataTypeRealDevice.Size];
                            Array.Copy(sourceData, 8, exactInt, 0, exactInt.Length);
							byte[] exactFloat = new byte[it.DataTypeRealDevice.Size];
							Array.Copy(sourceData, 12, exactFloat, 0, exactFloat.Length);
							result.Append(((double)BitConverter.ToUInt32(exactInt, 0) + BitConverter.ToSingle(exactFloat, 0))
								.ToString(CultureInfo.InvariantCulture));
							break;
					}
				}
				//Разделитель
				result.Append(Symbols.TABLE_NEXT_FIELD);
			}
			return result.ToString();
		}

		/// <summary>
		/// Archive type follows the parameter number. 1500, 1503, 1506 and 1515 are Day; the seven
		/// listed numbers are Month; all others, including 1501, 1504 and 1516, are Archive. The
		/// type decides the stage-0 DC1 shortcut, the day walk, the accepted parse-only lengths and
		/// the summary block count.
		/// </summary>
		private ArchiveTypeEnum GetArchiveType(EquipTask task)
		{
			switch (task.ReqParam.ParamNumber)
			{
				case 1500:
				case 1503:
				case 1506:
				case 1515:
					return ArchiveTypeEnum.Day;
				case 1502:
				case 1505:
				case 1508:
				case 1510:
				case 1512:
				case 1514:
				case 1517:
					return ArchiveTypeEnum.Month;
				default:
					return ArchiveTypeEnum.Archive;
			}
		}

		protected string GetEmptyRow(DateTime time)
		{
			// The date cell uses Russian culture formatting and is followed by one "Нет данных"
			// cell. Callers use this row wherever no matching record exists.
			return "\t" + time.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu) + Symbols.TABLE_NEXT_FIELD
				   + string.Format("\t{0}{1}", "Нет данных", Symbols.TABLE_NEXT_FIELD);
		}

		protected override string ProcessArchiveHeaderResponse(ProcessResponseData data)
		{
			// Ordinary tables start with a "Time" cell, matching the date cell that opens each
			// data row.
			string resultBuilder = "\tTime" + Symbols.TABLE_NEXT_FIELD;
			var version = EquipTypeInfo.GetVersionGroup(data.EquipTask.Equip.EquipDef.Settings.Version);

			if (version == -1) //Версия не определена
			{
				version = EquipTypeInfo.GetVersionGroup(GetDefaultSoftwareVersion());
			}
			if (data.EquipTask.Tag != null && data.EquipTask.Tag is Vkt9ArchiveBagInfo)
			{
				//Индекс+Журнал
				var fields = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields;
				// Incident and journal tables replace the "Time" header with one cell per field,
				// listing every field without filtering. The concatenation uses each field's
				// ToString rather than its Name.
				if (data.EquipTask.ReqParam.Id == Vkt9ArchiveInfo.GetParamIdByArchiveType(1519, EquipTypeInfo.Code) ||
					data.EquipTask.ReqParam.Id == Vkt9ArchiveInfo.GetParamIdByArchiveType(1518, EquipTypeInfo.Code))
				{
					resultBuilder = string.Empty;
					foreach (var it in fields)
					{
						resultBuilder += "\t";
						resultBuilder += it;
						resultBuilder += Symbols.TABLE_NEXT_FIELD;
					}
					return resultBuilder;
				}
			}
			
			// Other tables list stored fields, skipping those whose offset map lacks this version
			// group, matching the cells that GetRecordString writes.
			var fields1 = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(info => info.StoreNatural != null);

			foreach (var it in fields1)
			{
				//Тех.поле
				if (it.DataTypeRealDevice == null)
					continue;
				//Не подходит версия
				var dict = it.DataTypeRealDevice.Bag as Dictionary<int, int>;
				if (dict != null && !dict.ContainsKey(version))
					continue;

				resultBuilder += "\t";
				resultBuilder += it.Name;
				resultBuilder += Symbols.TABLE_NEXT_FIELD;
			}
			return resultBuilder;
		}

	}
}
