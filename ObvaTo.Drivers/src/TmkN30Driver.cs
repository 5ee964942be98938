/*
 * Reads a meter's archives over a Modbus-style link and turns each record reply into a text row of
 * tab-prefixed, form-feed-terminated fields, and also supplies version text, unit lookup, two
 * value-conversion formulas and serial line settings. Archive reading is a stage machine kept in
 * EquipTask.Stage: ProcessArchiveRequest builds the frame for the current stage, and
 * ProcessArchiveResponse reads the reply, moves Stage or the record number forward and calls
 * OnProcessRequest for the next frame until it returns state true. Per-task state lives in a
 * TmkArchiveBagInfo in EquipTask.Tag, which both methods create on first use: the current record
 * number and a cache of hourly replies keyed by timestamp. For hourly archives the sequence is
 * Get0x11, then Seek by date, then reads by record number; day and month archives skip the Get0x11
 * step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ObvaTo.Data;
using ObvaTo.Drivers.Ports;

namespace ObvaTo.Drivers
{
    public class TmkN30Driver : TeplocomModbusDriver
    {
        /// <summary>
        /// Archive kinds, compared with ReqParam.AlgorithmCode and also sent as the archive byte of
        /// Seek and Read frames.
        /// </summary>
        private const int HourArchive = 0;
        private const int DayArchive = 1;
        private const int MonthArchive = 2;


        public TmkN30Driver(EquipTypeInfo equipTypeInfo)
            : base(equipTypeInfo)
        {}

        /// <summary>
        /// Byte 2 of the reply is the payload length and the payload starts at offset 3. The buffer
        /// is at least 10 bytes so indexes 6 to 9 can be read even from a short payload (missing
        /// bytes stay zero). ReadCode 0 gives six characters of text plus two dotted pairs;
        /// ReadCode 2 drops bytes 6 and 7; any other code gives an empty string.
        /// </summary>
        protected override string GetEquipVersion(ProcessResponseData data)
        {
            byte[] bufVersion = new byte[Math.Max(data.ResponseData[2] + 1, 10)];
            Array.Copy(data.ResponseData, 3, bufVersion, 0, data.ResponseData[2]);
            string result = string.Empty;
            switch (data.EquipTask.ReqParam.ReadCode)
            {
                case 0:
                    // For example, bytes 6 to 9 holding 1, 2, 3 and 4 give the six characters
                    // followed by " 1.2 Ver 3.4".
                    result += Encoding.Default.GetString(bufVersion, 0, 6) + " " + bufVersion[6].ToString() + "." + bufVersion[7].ToString() + " Ver " + bufVersion[8].ToString() + "." + bufVersion[9].ToString();
                    break;
                case 2:
                    result += Encoding.Default.GetString(bufVersion, 0, 6) + " " + bufVersion[8].ToString() + "." + bufVersion[9].ToString();
                    break;
            }

            return result;
        }

        /// <summary>
        /// Gives a unit only when MeasureUnitCode is BarG and the "UnitCode1" setting is present.
        /// Setting "0" selects the bar family and "1" the kgf/cm² family. P1 gets the gauge variant
        /// and P2 the plain one. Any other parameter or setting value gives null.
        /// </summary>
        protected override MeasureUnitInfo OnGetMeasureUnitInfo(ProcessResponseData data)
        {
            if (data.EquipTask.ReqParam.MeasureUnitCode == (int)ModbusEnterUnitType.BarG)
            {
                // Коды единиц измерений для ТМК-31М
                if (data.EquipTask.Equip.EquipDef.Settings["UnitCode1"] == null) return null;
                // P1 (дельта)
                if (data.EquipTask.ReqParam.ParamNumber == (int)ModbusParamNumber.P1)
                    switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode1"])
                    {
                        case "0":
                            return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.BarG];
                        case "1":
                            return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.KgsCm2G];
                        default: return null;
                    }
                // P2 
                if (data.EquipTask.ReqParam.ParamNumber == (int)ModbusParamNumber.P2)
                    switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode1"])
                    {
                        case "0":
                            return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Bar];
                        case "1":
                            return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.KgsCm2];
                        default: return null;
                    }
            }

            return null;
        }

        /// <summary>
        /// Same layout as the ReadCode 0 result of GetEquipVersion.
        /// </summary>
        protected override string GetDefaultSoftwareVersion()
        {
            return "TMK30 1.0 Ver 1.0";
        }


        /// <summary>
        /// Returns the text of one archive row. state is true when the row is final; it is false
        /// when another frame has been requested or when the header was produced on a live read.
        /// </summary>
        protected override string ProcessArchiveResponse(ProcessResponseData data, out bool  state)
        {
            string result = string.Empty;

            // Stage 0 - Запрос архива за час
            // Stage 1 - Только для ежедневного архива
            // Stage 2 - Запрос записи по номеру

            if (data.EquipTask.Tag == null) data.EquipTask.Tag = new TmkArchiveBagInfo();

          

            // Parse-only mode gets a record reply already in ResponseData, so no frames are sent
            // and the stage machine is skipped.
            if (data.EquipTask.IsParseOnly)
            {
                // Парсинг архива 
                if (data.EquipTask.RowKey == null && data.EquipTask.Stage == 0)
                {
                    result = ProcessArchiveHeaderResponse(data);
                    state = true;
                    return result;
                }

                var ccData = GetCleanedArchiveData(data.ResponseData);
                result += GetParsedDate(ccData, data.EquipTask);
                // A record of all 0x00 or all 0xFF bytes is treated as an empty slot.
                if ( ccData.All((c) => { return c == (byte)0; }) || ccData.All((c) => { return c == (byte)0xFF; }))
                    result += string.Format("\t{0}\u000C", "Нет данных");
                else // Записи есть!
                    result += GetRecordString(ccData, data.EquipTask, HourArchive);
                state = true;
                return result;
            }

            // Обработка ответа
            TmkArchiveBagInfo bag = (TmkArchiveBagInfo)data.EquipTask.Tag;
            // Проверяем на первый вызов функции
            if (data.EquipTask.RowKey == null && data.EquipTask.Stage == 0)
            {
                // The first call with no RowKey gives the column-name header. It is stored in
                // data.Value with Ok so that it stands as this call's result.
                result = ProcessArchiveHeaderResponse(data);

                data.Value = result;
                data.Error = ErrorEnum.Ok;
                state = false;
                return result;
            }



            // Кеширование ответов 
            ArchiveTimeStamp timeStamp;
            // Only an hourly request at stage 0 looks in the cache. If an earlier scan already
            // read the record for this hour, its record number and bytes are restored and Stage
            // jumps to 2, so the Seek and read frames are skipped. The bytes are copied into a new
            // array, so later work on ResponseData leaves the cached array unchanged.
            if (data.EquipTask.Stage == 0 && data.EquipTask.ReqParam.AlgorithmCode == HourArchive)
            {
                // По этому запросу проверяем данные в кеше
                timeStamp = new ArchiveTimeStamp(data.EquipTask.Span, GetArchiveRowTime(data.EquipTask));
                Tuple<int, byte[]> cacheVal;
                if (bag.Responses.TryGetValue(timeStamp, out cacheVal))
                {
                    bag.recordNum = cacheVal.Item1;
                    data.ResponseData = new byte[cacheVal.Item2.Length];
                    Array.Copy(cacheVal.Item2, data.ResponseData, cacheVal.Item2.Length);
                    data.EquipTask.Stage = 2;
                }
            }


            switch (data.EquipTask.Stage)
            {
                // The content of the Get0x11 reply is not examined; the reply only moves the task
                // on to the Seek stage.
                case 0:
                    data.EquipTask.Stage = 1;
                    OnProcessRequest(data);
                    state = false;
                    return result;

                case 1:
                    // Проверка, сегодняшний ли цток c ежедневными архивами? 
                    DateTime time = new DateTime((int)data.ResponseData[3] + 2000, data.ResponseData[4], data.ResponseData[5]);
                    DateTime requestTime = GetArchiveRowTime(data.EquipTask);
                    if (time.Year != requestTime.Year || time.Month != requestTime.Month || time.Day != requestTime.Day)
                    {
                        result += "\t" + GetArchiveRowTime(data.EquipTask).ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu) + "\u000C";
                        result += string.Format("\t{0}\u000C", "Нет данных");
                    }
                    else
                    {
                        bag.recordNum = BitConverter.ToUInt16(data.ResponseData, 6);
                        data.EquipTask.Stage++;
                        OnProcessRequest(data);
                        state = false;
                        return result;
                    }

                 break;

                case 2:
                    // Stage 2 handles the reply to a read-by-number frame, whether it came from
                    // the device or from the cache.
                    var cData = GetCleanedArchiveData(data.ResponseData);

                    // Нужно проверить, совпадает ли запись?
                    bool replyNoCurrentRecord = false;
                    DateTime? responseTime;
                    Tuple<int, byte[]> cacheItem;
                    // в час - проверяем по часу + добавляем в кеш записи ответов
                    if (data.EquipTask.ReqParam.AlgorithmCode == HourArchive)
                    {
                        responseTime = GetParsedDateTime(cData, data.EquipTask);
                        if (responseTime.HasValue)
                        {
                            DateTime rowTime = GetArchiveRowTime(data.EquipTask);
                            timeStamp = new ArchiveTimeStamp(data.EquipTask.Span, responseTime.Value);
                            // Each reply is cached under the time the device reported, not the
                            // time requested, so any hour met while scanning can later be served
                            // from the cache. The first reply seen for a timestamp is kept, and
                            // the reply array itself is stored.
                            if(!bag.Responses.TryGetValue(timeStamp, out cacheItem))
                                bag.Responses.Add(timeStamp, new Tuple<int, byte[]>(bag.recordNum, data.ResponseData));

                            // Проверяем, совпадают ли даты
                            // Проверка по часам
                            if (responseTime.Value.Hour > rowTime.Hour || responseTime.Value.Day != rowTime.Day ||
                                responseTime.Value.Month != rowTime.Month || responseTime.Value.Year != rowTime.Year)
                            {
                                // A later hour of the same day means the requested hour was not
                                // recorded, so "no data" is reported. A reply on another date makes
                                // the next record be read. The index wraps to 0 at MaxRowCount,
                                // which treats the archive as a ring.
                                replyNoCurrentRecord = true;
                                if (responseTime.Value.Date != rowTime.Date)
                                {
                                    bag.recordNum++;
                                    if (bag.recordNum >= data.EquipTask.TableInfo.MaxRowCount)
                                        bag.recordNum = 0;
                                    OnProcessRequest(data);
                                    state = false;
                                    return result;
                                }
                            }

                            // Цикл 
                            if (responseTime.Value.Hour < rowTime.Hour)
                            {
                                bag.recordNum++;
                                if (bag.recordNum >= data.EquipTask.TableInfo.MaxRowCount)
                                    bag.recordNum = 0;
                                OnProcessRequest(data);
                                state = false;
                                return result;
                            }
                        } // HasValue
                    } // Hour

                    // за день проверяем по дню
                    if (data.EquipTask.ReqParam.AlgorithmCode == DayArchive || data.EquipTask.ReqParam.AlgorithmCode == MonthArchive)
                    {
                        responseTime = GetParsedDateTime(cData, data.EquipTask);
                        if (responseTime.HasValue)
                        {
                            timeStamp = new ArchiveTimeStamp(data.EquipTask.Span, responseTime.Value);
                            DateTime rowTime = GetArchiveRowTime(data.EquipTask);
                            // Day and month records must match TimeStampRow exactly at the task's
                            // Span; a mismatch gives "no data" without any further reads.
                            if (ArchiveTimeStamp.GetDifferenceAbs(data.EquipTask.TimeStampRow, timeStamp) != 0)
                                replyNoCurrentRecord = true;
                        }
                    }

                    // Проверяем на бланк данных и заодно, нет ли совпадений
                    if (cData.All((c) => { return c == (byte)0; }) || cData.All((c) => { return c == (byte)0xFF; }) ||
                        replyNoCurrentRecord)
                    {
                        // Empty or mismatched replies give the requested time in Russian culture,
                        // followed by the "no data" field.
                        result += "\t" + GetArchiveRowTime(data.EquipTask).ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu) + "\u000C";
                        result += string.Format("\t{0}\u000C", "Нет данных");
                    }
                    else
                    {
                        result += GetParsedDate(cData, data.EquipTask);
                        result += GetRecordString(cData, data.EquipTask, HourArchive);
                    }
                    break;
            }

            state = true;
            return result;
        }

        /// <summary>
        /// Appends the command bytes for the current step to request. A task whose format is
        /// ReadArchiveRow reads one record directly by RowKey index; every other task follows the
        /// Stage sequence that ProcessArchiveResponse drives.
        /// </summary>
        protected override void ProcessArchiveRequest(ProcessRequestData data, List<byte> request)
        {

            if (data.EquipTask.Tag == null) data.EquipTask.Tag = new TmkArchiveBagInfo();
            TmkArchiveBagInfo bag = (TmkArchiveBagInfo)data.EquipTask.Tag;

            // Проверяем, это запрос на архив по номеру записи?
            if (data.EquipTask.ReqParam.Format == (int)TsFrameCodeEnum.ReadArchiveRow)
            {
                // With no RowKey only a Get0x11 frame is sent; its reply becomes the header in
                // ProcessArchiveResponse.
                if (data.EquipTask.RowKey == null)
                {
                    request.Add((byte)ModbusArchiveCommandsType.Get0x11);
                    return;
                }

                // Формирование и отправка запроса вида 0x41	08	0x30	0x02	0xFB	0x00	0x01 (по номеру записи)
                request.Add((byte)ModbusArchiveCommandsType.Read);
                request.Add((byte)data.EquipTask.ReqParam.AlgorithmCode);
                request.Add(0x00);

                byte[] bufWord = BitConverter.GetBytes ((ushort) data.EquipTask.RowKey.GetIndex());
                request.AddRange(bufWord);
                request.Add(0x01);
                return;
            }
   
            // Обработка стадии

            // Подготовка запросов 

            if (data.EquipTask.RowKey == null && data.EquipTask.Stage == 0)
            {
                request.Add((byte) ModbusArchiveCommandsType.Get0x11);
                return;
            }

            // Day and month archives start at Seek, while hourly archives first send Get0x11 at
            // stage 0.
            if ((data.EquipTask.Stage == 0) && (data.EquipTask.ReqParam.AlgorithmCode != HourArchive))
                data.EquipTask.Stage = 1;

            switch (data.EquipTask.Stage)
            {
                // An unknown stage appends nothing.
                default: return;
                case 0:
                    request.Add((byte) ModbusArchiveCommandsType.Get0x11);
                    return;

                // Дневной и месячный архивы 
                case 1:
                    var requestTime = GetArchiveRowTime(data.EquipTask);
                    request.Add((byte) ModbusArchiveCommandsType.Seek);
                    request.Add((byte) data.EquipTask.ReqParam.AlgorithmCode);
                    // The year goes out as a single byte holding the year minus 2000, the same
                    // form the Seek reply uses.
                    request.Add((byte) (requestTime.Year - 2000));
                    request.Add((byte) requestTime.Month);
                    request.Add((byte) requestTime.Day);
                    break;

                // Запись по номеру 
                case 2:
                    // Формирование и отправка запроса вида 0x41	08	0x30	0x02	0xFB	0x00	0x01 (по номеру записи)
                    request.Add((byte) ModbusArchiveCommandsType.Read);
                    request.Add((byte) data.EquipTask.ReqParam.AlgorithmCode);
                    request.Add(0x00);
                    // recordNum comes from the Seek reply and is moved forward by the scan in
                    // ProcessArchiveResponse.
                    byte[] bufWord = BitConverter.GetBytes((ushort) bag.recordNum);
                    request.AddRange(bufWord);
                    request.Add(0x01);
                    break;
            }
        }

        /// <summary>
        /// For time-keyed tables the header lists every field of the table selected by ReqParam.Id,
        /// by its string form. Other tables get a leading Time column plus the names of fields that
        /// have both StoreNatural and DataTypeRealDevice set.
        /// </summary>
        protected override string ProcessArchiveHeaderResponse(ProcessResponseData data)
        {
            string result = "\tTime\u000C";
            if (data.EquipTask.TableInfo != null && data.EquipTask.TableInfo.KeyType == TableKeyTypeEnum.Time)
            {
                result = string.Empty;
                foreach (var info in EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields)
                {
                    result += "\t";
                    result += info;
                    result += "\u000C";
                }
                return result;
            }

            foreach (var info in EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where((info) => { return info.StoreNatural != null; }))
            {
                if (info.DataTypeRealDevice == null) continue;
                result += "\t";
                result += info.Name;
                result += "\u000C";
            }
          
            return result;
        }


        /// <summary>
        /// Adds algorithms 4 and 5 to the base set. Dictionary.Add throws if the base already holds
        /// either key.
        /// </summary>
        protected override Dictionary<int, Func<object, object>> GetFuncsAlgorithm()
        {
            Dictionary<int, Func<object, object>> result = base.GetFuncsAlgorithm();
            // Linear scale minus 273.15, rounded to two decimals. For example, a raw value of
            // 13000 gives 286.53 − 273.15 = 13.38.
            result.Add(4, (value) => { return Math.Round((double)Convert.ToSingle(value) * 0.022040809406339276 - 273.15, 2); });
            // The product and the division run in float, then round to two decimals. For example,
            // a raw value of 2047 gives 4.0 and 1023 gives about 2.0.
            result.Add(5, (value) => { return Math.Round((double)(Convert.ToSingle(value) *4/2047), 2); });
            return result;
        }



        /// <summary>
        /// RTS is raised and DTR is held low on the serial port.
        /// </summary>
        protected override void OnSetComPortCondition(TsSerialProperties portProperties)
        {
            portProperties.RtsEnable = true;
            portProperties.DtrEnable = false;
        }
    }
}
