/*
 * Builds archive requests and turns the replies into text rows of tab-prefixed, form-feed-ended
 * fields. ProcessArchiveRequest and ProcessArchiveResponse alternate on one task whose Stage goes
 * from 0 (function 0x11) to 1 (0x42 date search, which yields a record number) to 2 (0x41 record
 * read); non-hourly archives start at stage 1. Their shared state is a Tmk100ArchiveInfo kept in
 * EquipTask.Tag. It queues the parts of a summary archive, tracks the record number and current
 * part, builds up the row text, and caches hourly replies for one day. A parse-only task instead
 * slices one stored reply by the queued part sizes.
 */
using System;

using System.Collections.Generic;

using System.IO.Ports;

using System.Linq;


using ObvaTo.Data;

using ObvaTo.Services;



namespace ObvaTo.Drivers

{
    /// <summary>
    /// ProcessArchiveRequest builds the bytes for the task's current Stage. ProcessArchiveResponse
    /// reads the reply, moves Stage on and calls OnProcessRequest when another exchange is needed,
    /// so the two must agree on every stage value.
    /// </summary>
    public class TmkN100Driver : TeplocomModbusDriver

    {

        #region Constants



        /// <summary>
        /// Length of the common block at the start of a cleaned hourly record; the TS block follows
        /// it, so an hourly part queued with size 82 is 24 + 58 bytes.
        /// </summary>
        private const int CommonHourlyDataSize = 24;



        /// <summary>
        /// Common block length for non-hourly records; with TsRestDataSize it makes the 145-byte
        /// daily parts queued by ParseAsdArchiveList (34 + 111).
        /// </summary>
        private const int CommonRestDataSize = 34;



        /// <summary>
        /// In the parse-only path, skipping the 24-byte common block of an 82-byte hourly part
        /// leaves exactly this many bytes.
        /// </summary>
        private const int TsHourlyDataSize = 58;



        /// <summary>
        /// In the parse-only path, 145 - 34 leaves these 111 bytes for a daily TS part.
        /// </summary>
        private const int TsRestDataSize = 111;



        /// <summary>
        /// Type code that GetRealArchiveCode gives the hourly ids; ParseAsdArchiveList returning it
        /// selects the 24-byte skip instead of 34.
        /// </summary>
        private const int HourArchive = 0;



        #endregion



        #region Constructors



        public TmkN100Driver(EquipTypeInfo equipTypeInfo) : base(equipTypeInfo)

        {

        }



        #endregion



        #region

        /// <inheritdoc />

        protected override string GetEquipVersion(ProcessResponseData data)

        {

            // Byte 2 of the response is the payload length and the payload starts at byte 3. A
            // shorter payload leaves the trailing bytes zero.
            var buffer = new byte[Math.Max(data.ResponseData[2] + 1, 10)];

            // Array.Copy throws if the length byte claims more bytes than the reply holds after
            // offset 3.
            Array.Copy(data.ResponseData, 3, buffer, 0, data.ResponseData[2]);

            var result = string.Empty;

            // ReadCode 0x00 gives the six-byte name plus two version pairs, and 0x02 gives the
            // name plus bytes 8 and 9 only. Any other code returns an empty string.
            switch (data.EquipTask.ReqParam.ReadCode)

            {

                case 0x00:

                    // Example: six name bytes followed by 1, 2, 3, 4 give "NAME 1.2 Ver 3.4", with
                    // NAME decoded by Encoding.Default, which depends on the platform.
                    result += $"{System.Text.Encoding.Default.GetString(buffer, 0, 6)} {buffer[6]}.{buffer[7]} Ver {buffer[8]}.{buffer[9]}";

                    break;

                case 0x02:

                    result += $"{System.Text.Encoding.Default.GetString(buffer, 0, 6)} {buffer[8]}.{buffer[9]}";

                    break;

            }



            return result;

        }



        /// <inheritdoc />

        protected override string GetDefaultSoftwareVersion()

        {

            // Fixed text that does not depend on any device reply.
            return "TMK30 2.0 Ver 2.0";

        }



        /// <inheritdoc />

        protected override string ProcessArchiveResponse(ProcessResponseData data, out bool isCompleteRead)

        {

            var result = string.Empty;

            // The Tag lasts across the exchanges of one task, so the archive state is created on
            // the first reply and reused by later stages.
            if (data.EquipTask.Tag == null)

                data.EquipTask.Tag = new Tmk100ArchiveInfo();

            var archiveInfo = (Tmk100ArchiveInfo)data.EquipTask.Tag;



            // A parse-only task carries a whole stored reply, which is cut into parts here without
            // further requests and reported complete at once.
            if (data.EquipTask.IsParseOnly)

            {

                // No row key at stage 0 means the header row is wanted, which holds column names
                // instead of data.
                if (data.EquipTask.RowKey == null && data.EquipTask.Stage == 0)

                {

                    result = ProcessArchiveHeaderResponse(data);

                    isCompleteRead = true;

                    return result;

                }



                var index = 0;

                var isFirst = false;

                var recordStep = 0;

                // Fills QueueSummaryArchive for the hourly or daily summary ids when it is empty,
                // and returns the type code that picks the common-block size skipped below. If the
                // queue stays empty the loop never runs and an empty string is returned.
                var mode = archiveInfo.ParseAsdArchiveList(data.EquipTask.ReqParam.Id);

                foreach (var requestInfo in archiveInfo.QueueSummaryArchive)

                {

                    // Each part spans its Size plus 9 bytes in the stored reply. For the daily
                    // summary that is 34 + 9 = 43 bytes for the common part and 145 + 9 = 154
                    // bytes for each TS part.
                    recordStep = requestInfo.Size + 9;

                    var data1 = new byte[recordStep];

                    Array.Copy(data.ResponseData, index, data1, 0, recordStep);

                    // The first part is kept whole and later parts skip the leading common block,
                    // so an 82-byte hourly TS part yields 58 bytes and a 145-byte daily part
                    // yields 111.
                    var k = !isFirst ? 0 : mode == HourArchive ? CommonHourlyDataSize : CommonRestDataSize;

                    var receiveData = GetCleanedArchiveData(data1);

                    var processdata = new byte[requestInfo.Size - k];

                    Array.Copy(receiveData, k, processdata, 0, requestInfo.Size - k);



                    // The offset advances after the first part, after each total part and after
                    // every hourly part, so in daily mode a plain TS part and the total queued
                    // after it read the same bytes. Trace: the common part at 0 moves index to 43;
                    // DailyArchiveTs1 reads at 43 and leaves it there; TotalDailyArchiveTs1 reads
                    // at 43 and moves it to 197.
                    if (archiveInfo.TotalArchives.Contains(requestInfo.ParamNumber) || !isFirst || mode == HourArchive)

                    {

                        index += recordStep;

                    }



                    // Only the first part supplies the date line, so a summary gives one row whose
                    // fields follow one another.
                    if (!isFirst)

                    {

                        result += GetParsedDate(processdata, data.EquipTask);

                        isFirst = true;

                    }



                    // A slice of all 0x00 or all 0xFF bytes is written as the "Нет данных" (no
                    // data) field instead of parsed values.
                    if (processdata.All(c => c == 0x00) || processdata.All(c => c == 0xFF))

                        result += $"\t{"Нет данных"}\u000C";

                    else

                        result += GetRecordString(processdata, data.EquipTask, paramId: requestInfo.ParamNumber, algorithm: requestInfo.AlgorithmCode);

                }



                isCompleteRead = true;

                return result;

            }



            // Outside parse-only mode the header is returned with isCompleteRead false, which
            // leaves the task open for further exchanges.
            if (data.EquipTask.RowKey == null && data.EquipTask.Stage == 0)

            {

                result = ProcessArchiveHeaderResponse(data);

                data.Value = result;

                data.Error = ErrorEnum.Ok;

                isCompleteRead = false;

                return result;

            }

            

            // For an hourly part at stage 0, a reply cached earlier for the same span, row time
            // and algorithm code replaces the 0x11 reply just received. Its record number is
            // restored and case 2 handles the bytes at once, so the 0x42 date search is skipped.
            // GetTypeArchive also sets CurrentArchiveType and may fill the summary queue.
            if (data.EquipTask.Stage == 0 && archiveInfo.GetTypeArchive(archiveInfo.CurrentRequestInfo.ParamNumber) == 0)

            {

                var timeStamp = new ArchiveTimeStamp(data.EquipTask.Span, GetArchiveRowTime(data.EquipTask), null);

                if (archiveInfo.Responses.TryGetValue(timeStamp, out var dict))

                {

                    if (dict.TryGetValue(archiveInfo.CurrentRequestInfo.AlgorithmCode, out var currentTuple))

                    {

                        archiveInfo.recordNum = currentTuple.Item1;

                        data.ResponseData = new byte[currentTuple.Item2.Length];

                        // The copy keeps the cached array apart from data.ResponseData.
                        Array.Copy(currentTuple.Item2, data.ResponseData, currentTuple.Item2.Length);

                        data.EquipTask.Stage = 2;

                    }

                }

            }

            

            switch (data.EquipTask.Stage)

            {

                case 0:

                    // The hourly cache holds one calendar day. When the requested row falls on
                    // another day, or no day is set yet, the cached replies are dropped.
                    if (archiveInfo.GetRealArchiveCode(archiveInfo.CurrentRequestInfo.ParamNumber) == 0)

                    {

                        var currentTime = GetArchiveRowTime(data.EquipTask);

                        if (archiveInfo.HourDate is { } date)

                        {

                            if (date.Date != currentTime.Date)

                            {

                                archiveInfo.HourDate = currentTime.Date;

                                archiveInfo.Responses.Clear();

                            }

                        }

                        else

                        {

                            archiveInfo.HourDate = currentTime.Date;

                            archiveInfo.Responses.Clear();

                        }

                    }

                    

                    // The 0x11 reply itself is not read; moving to stage 1 makes the next request
                    // the 0x42 date search.
                    data.EquipTask.Stage = 1;

                    OnProcessRequest(data);

                    isCompleteRead = false;

                    return result;

                case 1:

                    // The 0x42 reply carries year-2000, month and day in bytes 3-5, and a month or
                    // day byte out of range makes the DateTime constructor throw. A date that
                    // differs from the requested row gives the row time plus a no-data field, and
                    // the read ends.
                    var date1 = new DateTime(data.ResponseData[3] + 2000, data.ResponseData[4], data.ResponseData[5]);

                    var date2 = GetArchiveRowTime(data.EquipTask);

                    if (date1.Date != date2.Date)

                    {

                        result += "\t" + GetArchiveRowTime(data.EquipTask).ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu) + "\u000C";

                        result += $"\t{"Нет данных"}\u000C";

                        break;

                    }



                    // Bytes 6-7 hold the record number in BitConverter's host byte order (low byte
                    // first on little-endian machines); stage 2 then reads that record with 0x41.
                    archiveInfo.recordNum = BitConverter.ToUInt16(data.ResponseData, 6);

                    data.EquipTask.Stage++;

                    OnProcessRequest(data);

                    isCompleteRead = false;

                    return result;

                case 2:

                {

                    var hourlyData = GetCleanedArchiveData(data.ResponseData);

                    var needOverWrite = false;

                    // For hourly archives the record read may not be the requested hour, so it is
                    // cached under its own time before being compared.
                    if (archiveInfo.GetRealArchiveCode(archiveInfo.CurrentRequestInfo.ParamNumber) == 0)

                    {

                        DateTime? hour;

                        if ((hour = GetParsedDateTime(hourlyData, data.EquipTask)) != null)

                        {

                            var currentHour = GetArchiveRowTime(data.EquipTask);

                            var span = data.EquipTask.Span;

                            var timeStamp = new ArchiveTimeStamp(span, hour.Value, null);

                            if (!archiveInfo.Responses.TryGetValue(timeStamp, out var dict))

                            {

                                dict = new Dictionary<int, Tuple<int, byte[]>>();

                                archiveInfo.Responses.Add(timeStamp, dict);

                            }

                            

                            // Only the first reply for a time and algorithm code is stored; a
                            // later one with the same key leaves the stored record number and
                            // bytes as they are.
                            if (!dict.TryGetValue(archiveInfo.CurrentRequestInfo.AlgorithmCode, out var currentTuple))

                            {

                                currentTuple = new Tuple<int, byte[]>(archiveInfo.recordNum, data.ResponseData);

                                dict.Add(archiveInfo.CurrentRequestInfo.AlgorithmCode, currentTuple);

                            }



                            // A record with a later hour, or on another day, is still written but
                            // ends a summary after this part through needOverWrite. An earlier
                            // hour steps to the next record. Trace: for row 10:00, records at
                            // 08:00 and 09:00 each advance recordNum, and a 10:00 record falls
                            // through to be written.
                            if (hour.Value.Hour > currentHour.Hour || 

                                hour.Value.Day != currentHour.Day || 

                                hour.Value.Month != currentHour.Month ||

                                hour.Value.Year != currentHour.Year)

                            {

                                needOverWrite = true;

                            }

                            else if (hour.Value.Hour < currentHour.Hour)

                            {

                                archiveInfo.recordNum++;

                                // Wrapping at MaxRowCount lets the search go on from record 0
                                // after the table's last row.
                                if (archiveInfo.recordNum >= data.EquipTask.TableInfo.MaxRowCount)

                                    archiveInfo.recordNum = 0;

                                OnProcessRequest(data);

                                isCompleteRead = false;

                                return result;

                            }

                        }

                    }



                    // A non-summary read, or the first part of a summary, starts Result with the
                    // row's date line, and later summary parts append to it.
                    if (!archiveInfo.IsSummaryArchive)

                    {

                        archiveInfo.Result = GetParsedDate(hourlyData, data.EquipTask);

                    }



                    if (archiveInfo.IsSummaryArchive && archiveInfo.CountReadArchives == 0)

                    {

                        archiveInfo.Result = GetParsedDate(hourlyData, data.EquipTask);

                    }

                    

                    byte[] commonHour, ts;

                    // Hourly parts split as 24 + 58 bytes and the others as 34 + 111. A block that
                    // the cleaned data is too short for stays zero-filled.
                    if (archiveInfo.HourlyArchives.Contains(archiveInfo.CurrentRequestInfo.ParamNumber))

                    {

                        commonHour = new byte[CommonHourlyDataSize];

                        ts = new byte[TsHourlyDataSize];

                        if (hourlyData.Length >= CommonHourlyDataSize)

                            Array.Copy(hourlyData, 0, commonHour, 0, commonHour.Length);

                        if (hourlyData.Length >= CommonHourlyDataSize + TsHourlyDataSize)

                            Array.Copy(hourlyData, CommonHourlyDataSize, ts, 0, ts.Length);

                    }

                    else

                    {

                        commonHour = new byte[CommonRestDataSize];

                        ts = new byte[TsRestDataSize];

                        if (hourlyData.Length >= CommonRestDataSize)

                            Array.Copy(hourlyData, 0, commonHour, 0, commonHour.Length);

                        if (hourlyData.Length >= CommonRestDataSize + TsRestDataSize)

                            Array.Copy(hourlyData, CommonRestDataSize, ts, 0, ts.Length);

                    }

                    

                    // An all-0x00 or all-0xFF record gives a no-data field and, through
                    // needOverWrite, stops a summary after this part.
                    if (hourlyData.All(c => c == 0x00) || hourlyData.All(c => c == 0xFF))

                    {

                        archiveInfo.Result += $"\t{"Нет данных"}\u000C";

                        needOverWrite = true;

                    }

                    else if (archiveInfo.IsSummaryArchive)

                    {

                        // Перебор сводных архивов по признаку нефиксированного времени

                        // ТС или общего (для суммарных часового общего и суточных - ТС)

                        if (archiveInfo.CurrentRequestInfo.AlgorithmCode == 1)

                        {

                            // Записываем общую

                            archiveInfo.Result += GetRecordString(commonHour, data.EquipTask, paramId: archiveInfo.CurrentRequestInfo.ParamNumber, algorithm: archiveInfo.CurrentRequestInfo.AlgorithmCode);

                        }

                        else

                        {

                            // пишем ТС

                            archiveInfo.Result += GetRecordString(ts, data.EquipTask, paramId: archiveInfo.CurrentRequestInfo.ParamNumber, algorithm: archiveInfo.CurrentRequestInfo.AlgorithmCode);

                        }

                    }

                    else

                    {

                        // A non-summary read writes both blocks: the common one with algorithm 1,
                        // the code the summary queues give their common part, and the TS one with
                        // the part's own code.
                        archiveInfo.Result += GetRecordString(commonHour, data.EquipTask, paramId: archiveInfo.CurrentRequestInfo.ParamNumber, algorithm: 1);

                        archiveInfo.Result += GetRecordString(ts, data.EquipTask, paramId: archiveInfo.CurrentRequestInfo.ParamNumber, algorithm: archiveInfo.CurrentRequestInfo.AlgorithmCode);

                    }



                    // CountReadArchives counts the parts written. Stepping Stage back to 1 makes
                    // the next part begin with a 0x42 date search.
                    result = archiveInfo.Result;

                    archiveInfo.CountReadArchives++;

                    --data.EquipTask.Stage;



                    // Если сводный архив и в очереди есть архивы, то шлем запрос еще раз

                    // иначе завершаем опрос как обычно

                    if (archiveInfo.IsSummaryArchive && 

                        archiveInfo.QueueSummaryArchive.Any() && 

                        !needOverWrite)

                    {

                        // Hourly parts go back to stage 0 instead, where the next request dequeues
                        // the part and the cache check can skip the search.
                        if (archiveInfo.GetRealArchiveCode(archiveInfo.CurrentRequestInfo.ParamNumber) == 0)

                            data.EquipTask.Stage = 0;

                        OnProcessRequest(data);

                        isCompleteRead = false;

                        return result;

                    }



                    break;

                }

            }



            // The stage-1 no-data path also ends here. A finished summary resets its count and
            // queue, and Responses is kept only for hourly archives, where later rows of the same
            // day can reuse it.
            if (archiveInfo is { IsSummaryArchive: true })

            {

                archiveInfo.CountReadArchives = 0;

                archiveInfo.QueueSummaryArchive.Clear();

                

                if (archiveInfo.GetRealArchiveCode(archiveInfo.CurrentRequestInfo.ParamNumber) != 0)

                    archiveInfo.Responses.Clear();

            }



            

            isCompleteRead = true;

            return result;

        }



        /// <inheritdoc />

        protected override void ProcessArchiveRequest(ProcessRequestData data, List<byte> request)

        {

            if (data.EquipTask.Tag == null)

                data.EquipTask.Tag = new Tmk100ArchiveInfo();

            // A Tag of another type sets Err142 and adds no bytes.
            if (!(data.EquipTask.Tag is Tmk100ArchiveInfo))

            {

                data.Error = ErrorEnum.Err142;

                return;

            }



            var archiveInfo = (Tmk100ArchiveInfo)data.EquipTask.Tag;

            // Format 0xA5 skips the staged search. Without a key it sends 0x11; with a key it
            // reads the record directly as 0x41, algorithm code, mask 0x00, a two-byte index and a
            // trailing 0x01.
            if (data.EquipTask.ReqParam.Format == 0xA5)

            {

                if (data.EquipTask.RowKey == null)

                {

                    request.Add(0x11);

                    return;

                }



                request.Add(0x41);

                // Тип архива

                request.Add((byte)data.EquipTask.ReqParam.AlgorithmCode);

                // Маска параметров 

                request.Add(0x00);

                // BitConverter writes the index in host byte order; the ushort cast keeps only the
                // low 16 bits.
                var indexData = BitConverter.GetBytes((ushort)data.EquipTask.RowKey.GetIndex());

                request.AddRange(indexData);



                request.Add(0x01);

                return;

            }



            if (data.EquipTask.RowKey == null && data.EquipTask.Stage == 0)

            {

                request.Add(0x11);

                return;

            }

            

            // Non-hourly archives skip the 0x11 stage and start at the 0x42 date search.
            // GetTypeArchive also fills an empty queue when the id is a summary id.
            if (data.EquipTask.Stage == 0 && archiveInfo.GetTypeArchive(data.EquipTask.ReqParam.Id) != 0)

                data.EquipTask.Stage = 1;

            

            // A summary takes its next part at the stage where each part begins: stage 0 for
            // hourly and stage 1 for the rest. Dequeue throws on an empty queue.
            if (data.EquipTask.Stage == 0 && archiveInfo.IsSummaryArchive && 

                archiveInfo.CurrentArchiveType == 0)

            {

                archiveInfo.CurrentRequestInfo = archiveInfo.QueueSummaryArchive.Dequeue();

            } 

            else if (data.EquipTask.Stage == 1 && archiveInfo.IsSummaryArchive && 

                     archiveInfo.CurrentArchiveType != 0)

            {

                archiveInfo.CurrentRequestInfo = archiveInfo.QueueSummaryArchive.Dequeue();

            }

            else if (archiveInfo.IsSummaryArchive == false && archiveInfo.CurrentRequestInfo == null)

            {

                // A plain archive is read as one part built from the request's own algorithm code
                // and id.
                archiveInfo.CurrentRequestInfo =

                    new Vkt9ArchiveRequestInfo(data.EquipTask.ReqParam.AlgorithmCode, data.EquipTask.ReqParam.Id, 0);

            }



            switch (data.EquipTask.Stage)

            {

                case 0:

                    request.Add(0x11);

                    break;

                case 1:

                    // Stage 1 sends 0x42 with the archive type code and the row date, the year as
                    // an offset from 2000, so a year of 2000+n is sent as n.
                    var time = GetArchiveRowTime(data.EquipTask);

                    request.Add(0x42);



                    request.Add((byte)archiveInfo.GetTypeArchive(archiveInfo.CurrentRequestInfo.ParamNumber));

                    request.Add((byte)(time.Year - 2000));

                    request.Add((byte)time.Month);

                    request.Add((byte)time.Day);

                    break;

                case 2:

                    // Stage 2 reads the one record found by the date search, using the part's mask
                    // and recordNum.
                    request.Add(0x41);

                    // Тип архива

                    request.Add((byte)archiveInfo.CurrentArchiveType);

                    // Маска параметров 

                    request.Add(archiveInfo.GetMask(archiveInfo.CurrentRequestInfo.AlgorithmCode));



                    var indexData = BitConverter.GetBytes((ushort)archiveInfo.recordNum);

                    request.AddRange(indexData);



                    request.Add(0x01);

                    break;

            }

        }



        /// <inheritdoc />

        protected override string ProcessArchiveHeaderResponse(ProcessResponseData data)

        {

            // Without a device-keyed table the header starts with a Time column; the device-keyed
            // branch replaces it with every field of the table.
            var result = "\tTime\u000C";

            if (data.EquipTask.TableInfo is { KeyType: TableKeyTypeEnum.KEY_DEVICE })

            {

                result = "";



                // Each field is appended through its string conversion, not its Name.
                foreach (var field in EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields)

                {

                    result += "\t";

                    result += field;

                    result += "\u000C";

                }

            }

            else

            {

                // Only fields with both StoreNatural and DataTypeRealDevice set become columns,
                // named by Name.
                var fields = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(info => info.StoreNatural != null);



                foreach (var field in fields)

                    if (field.DataTypeRealDevice != null)

                    {

                        result += "\t";

                        result += field.Name;

                        result += "\u000C";

                    }

            }



            return result;

        }



        /// <inheritdoc />

        protected override MeasureUnitInfo OnGetMeasureUnitInfo(ProcessResponseData data)

        {

            // Only unit code 36 with a UnitCode1 setting is resolved. Setting "0" gives Fahrenheit
            // and "1" gives Celsius, as a plain temperature for parameter 1001 and as a difference
            // for 1002; anything else yields null.
            if (data.EquipTask.ReqParam.MeasureUnitCode != 36)

                return null;



            if (data.EquipTask.Equip.EquipDef.Settings["UnitCode1"] == null)

                return null;



            if (data.EquipTask.ReqParam.ParamNumber == 1001)

            {

                return data.EquipTask.Equip.EquipDef.Settings["UnitCode1"] switch

                {

                    "0" => MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.TemperatureF],

                    "1" => MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.TemperatureC],

                    _ => null

                };

            }



            if (data.EquipTask.ReqParam.ParamNumber == 1002)

            {

                return data.EquipTask.Equip.EquipDef.Settings["UnitCode1"] switch

                {

                    "0" => MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.TemperatureDeltaF],

                    "1" => MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.TemperatureDeltaC],

                    _ => null

                };

            }



            return null;

        }



        /// <inheritdoc />

        protected override IEnumerable<TableFieldInfo> GetFieldsForReadValues(EquipTask equipTask, int? paramId = null,

                                                                              int? algorithm = null)

        {

            // For ids other than LogArchive and NsArchive, only fields whose
            // DataTypeRealDevice.Bag is an int equal to the algorithm are kept, and the request's
            // code is used when no algorithm is given. So algorithm 1 keeps fields tagged 1, and
            // fields without an int Bag are dropped. The base call does not receive the algorithm.
            if ((paramId ?? equipTask.ReqParam.Id) is not (100819 or 101357))

            {

                return base.GetFieldsForReadValues(equipTask, paramId)

                           .Where(field => field.DataTypeRealDevice is {Bag: int} &&

                                           ((int) field.DataTypeRealDevice.Bag == (algorithm ?? equipTask.ReqParam.AlgorithmCode)));

            }

            return base.GetFieldsForReadValues(equipTask, paramId);

        }



        /// <inheritdoc />

        protected override Dictionary<int, Func<object, object>> GetFuncsAlgorithm()

        {

            var dictionary = base.GetFuncsAlgorithm();

            // Algorithm 4 converts the value to float, multiplies it by the factor, subtracts
            // 273.15 and rounds to two decimals, so 0 gives -273.15. Add throws if the base
            // dictionary already holds key 4.
            dictionary.Add(4, delegate(object value) { return Math.Round(Convert.ToSingle(value) * 0.022040809406339276 - 273.15, 2); });

            return dictionary;

        }



        #endregion

    }



    /// <summary>
    /// Per-task archive state kept in EquipTask.Tag across the request and response calls. It maps
    /// archive ids to type codes, queues summary parts and caches hourly replies.
    /// </summary>
    public class Tmk100ArchiveInfo

    {

        public const int HourArchiveCommon = 100801;

        public const int DailyArchiveCommon = 100802;

        public const int MonthlyArchiveCommon = 100803;

        public const int HourlyArchiveTs1 = 100804;

        public const int DailyArchiveTs1 = 100812;

        public const int MonthlyArchiveTs1 = 100808;

        public const int HourlyArchiveTs2 = 100805;

        public const int DailyArchiveTs2 = 100813;

        public const int MonthlyArchiveTs2 = 100809;

        public const int HourlyArchiveTs3 = 100806;

        public const int DailyArchiveTs3 = 100814;

        public const int MonthlyArchiveTs3 = 100810;

        public const int HourlyArchiveTs4 = 100807;

        public const int DailyArchiveTs4 = 100815;

        public const int MonthlyArchiveTs4 = 100811;

        public const int TotalDailyArchiveTs1 = 100820;

        public const int TotalMonthlyArchiveTs1 = 100824;

        public const int TotalDailyArchiveTs2 = 100821;

        public const int TotalMonthlyArchiveTs2 = 100825;

        public const int TotalDailyArchiveTs3 = 100822;

        public const int TotalMonthlyArchiveTs3 = 100826;

        public const int TotalDailyArchiveTs4 = 100823;

        public const int TotalMonthlyArchiveTs4 = 100827;

        public const int SummaryHourlyArchive = 100816;

        public const int SummaryDailyArchive = 100817;

        public const int SummaryMonthlyArchive = 100818;

        public const int LogArchive = 100819;

        public const int NsArchive = 101357;

        /// <summary>
        /// Ids whose records split with the 24/58 hourly layout; any other id uses 34/111.
        /// </summary>
        private readonly int[] _hourlyArchive = { HourArchiveCommon, HourlyArchiveTs1, HourlyArchiveTs2, HourlyArchiveTs3, HourlyArchiveTs4, SummaryHourlyArchive};

        public int[] HourlyArchives => _hourlyArchive;

        /// <summary>
        /// In the parse-only path these total parts advance the read offset in daily mode, while
        /// the plain TS part queued before each one does not.
        /// </summary>
        private readonly int[] _TotalArchive = { TotalDailyArchiveTs1, TotalDailyArchiveTs2, TotalDailyArchiveTs3, TotalDailyArchiveTs4, TotalMonthlyArchiveTs1, TotalMonthlyArchiveTs2, TotalMonthlyArchiveTs3, TotalMonthlyArchiveTs4};

        public int[] TotalArchives => _TotalArchive;



        /// <summary>
        /// Maps an archive id to the type code sent in 0x42 and 0x41 requests: 0 for the hourly
        /// ids, 1 daily, 2 monthly, 3 for NsArchive and 4 for LogArchive.
        /// </summary>
        private readonly Dictionary<int, int> _innerTypeArchiveMap = new()

        {

            {HourArchiveCommon, 0},

            {DailyArchiveCommon, 1},

            {MonthlyArchiveCommon, 2},

            {HourlyArchiveTs1, 0},

            {HourlyArchiveTs2, 0},

            {HourlyArchiveTs3, 0},

            {HourlyArchiveTs4, 0},

            {DailyArchiveTs1, 1},

            {DailyArchiveTs2, 1},

            {DailyArchiveTs3, 1},

            {DailyArchiveTs4, 1},

            {MonthlyArchiveTs1, 2},

            {MonthlyArchiveTs2, 2},

            {MonthlyArchiveTs3, 2},

            {MonthlyArchiveTs4, 2},

            { TotalDailyArchiveTs1, 1},

            { TotalDailyArchiveTs2, 1},

            { TotalDailyArchiveTs3, 1},

            { TotalDailyArchiveTs4, 1},

            { TotalMonthlyArchiveTs1, 2},

            { TotalMonthlyArchiveTs2, 2},

            { TotalMonthlyArchiveTs3, 2},

            { TotalMonthlyArchiveTs4, 2},

            {SummaryHourlyArchive, 0},

            {SummaryDailyArchive, 1},

            {SummaryMonthlyArchive, 2},

            {LogArchive, 4},

            {NsArchive, 3}

        };



        /// <summary>
        /// Record index sent in 0x41 requests. It is set from the 0x42 reply, advanced and wrapped
        /// during the hourly search, and restored from the cache.
        /// </summary>
        public int recordNum { get; set; }

        /// <summary>
        /// Parts written into Result for the current summary row; 0 means the next part starts a
        /// new Result with the date line.
        /// </summary>
        public int CountReadArchives { get; set; }



        /// <summary>
        /// Parts still to read. It is filled by ParseAsdArchiveList or GetTypeArchive only while
        /// empty, and cleared when a summary ends.
        /// </summary>
        public Queue<Vkt9ArchiveRequestInfo> QueueSummaryArchive { get; private set; }

        public bool IsSummaryArchive { get; set; }



        /// <summary>
        /// Part being read. Its ParamNumber picks the record layout and type checks, and its
        /// AlgorithmCode picks the mask, the cache key and the block written.
        /// </summary>
        internal Vkt9ArchiveRequestInfo CurrentRequestInfo;

        /// <summary>
        /// Row text built up across the parts of one summary.
        /// </summary>
        public string Result { get; set; }



        /// <summary>
        /// Last code returned by ParseAsdArchiveList or GetTypeArchive, sent as the archive type
        /// byte of stage-2 requests.
        /// </summary>
        public int CurrentArchiveType { get; set; }



        /// <summary>
        /// Hourly stage-2 replies keyed by span and record time, then by algorithm code, each held
        /// as record number and raw reply bytes.
        /// </summary>
        internal Dictionary<ArchiveTimeStamp, Dictionary<int, Tuple<int, byte[]>>> Responses { get; private set; }



        /// <summary>
        /// Calendar day the Responses cache belongs to.
        /// </summary>
        internal DateTime? HourDate { get; set; }



        public Tmk100ArchiveInfo()

        {

            CountReadArchives = 0;

            QueueSummaryArchive = new Queue<Vkt9ArchiveRequestInfo>();

            Responses = new Dictionary<ArchiveTimeStamp, Dictionary<int, Tuple<int, byte[]>>>();

        }



        /// <summary>
        /// An unknown id keeps TryGetValue's default, so it returns 0, the same code as the hourly
        /// archives.
        /// </summary>
        public int GetRealArchiveCode(int archiveNumber)

        {

            _innerTypeArchiveMap.TryGetValue(archiveNumber, out var res);

            return res;

        }



        /// <summary>
        /// When the queue is empty, the hourly and daily summary ids enqueue their parts with the
        /// sizes the parse-only path slices by. Any other id, including SummaryMonthlyArchive, just
        /// returns its own type code. The returned code is also stored in CurrentArchiveType.
        /// </summary>
        public int ParseAsdArchiveList(int archiveId)

        {

            if (!QueueSummaryArchive.Any())

            {

                if (archiveId == SummaryHourlyArchive)

                {

                    IsSummaryArchive = true;

                    // Each part is (algorithm code, archive id, size): code 1 for the common part
                    // and 2-5 for the TS ones.
                    QueueSummaryArchive.Enqueue(new Vkt9ArchiveRequestInfo(1, HourArchiveCommon, 24));

                    QueueSummaryArchive.Enqueue(new Vkt9ArchiveRequestInfo(2, HourlyArchiveTs1, 82));

                    QueueSummaryArchive.Enqueue(new Vkt9ArchiveRequestInfo(3, HourlyArchiveTs2, 82));

                    QueueSummaryArchive.Enqueue(new Vkt9ArchiveRequestInfo(4, HourlyArchiveTs3, 82));

                    QueueSummaryArchive.Enqueue(new Vkt9ArchiveRequestInfo(5, HourlyArchiveTs4, 82));

                    return CurrentArchiveType = GetRealArchiveCode(HourArchiveCommon);

                }



                if (archiveId == SummaryDailyArchive)

                {

                    IsSummaryArchive = true;

                    QueueSummaryArchive.Enqueue(new Vkt9ArchiveRequestInfo(1, DailyArchiveCommon, 34));

                    QueueSummaryArchive.Enqueue(new Vkt9ArchiveRequestInfo(2, DailyArchiveTs1, 145));

                    // Each daily TS id is followed by its total with the same algorithm code, so
                    // in the parse-only path both render from one slice.
                    QueueSummaryArchive.Enqueue(new Vkt9ArchiveRequestInfo(2, TotalDailyArchiveTs1, 145));

                    QueueSummaryArchive.Enqueue(new Vkt9ArchiveRequestInfo(3, DailyArchiveTs2, 145));

                    QueueSummaryArchive.Enqueue(new Vkt9ArchiveRequestInfo(3, TotalDailyArchiveTs2, 145));

                    QueueSummaryArchive.Enqueue(new Vkt9ArchiveRequestInfo(4, DailyArchiveTs3, 145));

                    QueueSummaryArchive.Enqueue(new Vkt9ArchiveRequestInfo(4, TotalDailyArchiveTs3, 145));

                    QueueSummaryArchive.Enqueue(new Vkt9ArchiveRequestInfo(5, DailyArchiveTs4, 145));

                    QueueSummaryArchive.Enqueue(new Vkt9ArchiveRequestInfo(5, TotalDailyArchiveTs4, 145));

                    return CurrentArchiveType = GetRealArchiveCode(DailyArchiveCommon);

                }

            }



            return CurrentArchiveType = GetRealArchiveCode(archiveId);

        }



        /// <summary>
        /// Fills the queue like ParseAsdArchiveList, but with zero sizes and also for the monthly
        /// summary. Since it runs from both the request and response paths, whichever call comes
        /// first may fill the queue.
        /// </summary>
        public int GetTypeArchive(int archiveId)

        {

            if (!QueueSummaryArchive.Any())

            {

                if (archiveId == SummaryHourlyArchive)

                {

                    IsSummaryArchive = true;

                    QueueSummaryArchive.Enqueue(new Vkt9ArchiveRequestInfo(1, HourArchiveCommon, 0));

                    QueueSummaryArchive.Enqueue(new Vkt9ArchiveRequestInfo(2, HourlyArchiveTs1, 0));

                    QueueSummaryArchive.Enqueue(new Vkt9ArchiveRequestInfo(3, HourlyArchiveTs2, 0));

                    QueueSummaryArchive.Enqueue(new Vkt9ArchiveRequestInfo(4, HourlyArchiveTs3, 0));

                    QueueSummaryArchive.Enqueue(new Vkt9ArchiveRequestInfo(5, HourlyArchiveTs4, 0));

                    return CurrentArchiveType = GetRealArchiveCode(HourArchiveCommon);

                }



                if (archiveId == SummaryDailyArchive)

                {

                    IsSummaryArchive = true;

                    QueueSummaryArchive.Enqueue(new Vkt9ArchiveRequestInfo(1, DailyArchiveCommon, 0));

                    QueueSummaryArchive.Enqueue(new Vkt9ArchiveRequestInfo(2, DailyArchiveTs1, 0));

                    QueueSummaryArchive.Enqueue(new Vkt9ArchiveRequestInfo(2, TotalDailyArchiveTs1, 0));

                    QueueSummaryArchive.Enqueue(new Vkt9ArchiveRequestInfo(3, DailyArchiveTs2, 0));

                    QueueSummaryArchive.Enqueue(new Vkt9ArchiveRequestInfo(3, TotalDailyArchiveTs2, 0));

                    QueueSummaryArchive.Enqueue(new Vkt9ArchiveRequestInfo(4, DailyArchiveTs3, 0));

                    QueueSummaryArchive.Enqueue(new Vkt9ArchiveRequestInfo(4, TotalDailyArchiveTs3, 0));

                    QueueSummaryArchive.Enqueue(new Vkt9ArchiveRequestInfo(5, DailyArchiveTs4, 0));

                    QueueSummaryArchive.Enqueue(new Vkt9ArchiveRequestInfo(5, TotalDailyArchiveTs4, 0));

                    return CurrentArchiveType = GetRealArchiveCode(DailyArchiveCommon);

                } 



                if (archiveId == SummaryMonthlyArchive)

                {

                    IsSummaryArchive = true;

                    QueueSummaryArchive.Enqueue(new Vkt9ArchiveRequestInfo(1, MonthlyArchiveCommon, 0));

                    QueueSummaryArchive.Enqueue(new Vkt9ArchiveRequestInfo(2, MonthlyArchiveTs1, 0));

                    QueueSummaryArchive.Enqueue(new Vkt9ArchiveRequestInfo(2, TotalMonthlyArchiveTs1, 0));

                    QueueSummaryArchive.Enqueue(new Vkt9ArchiveRequestInfo(3, MonthlyArchiveTs2, 0));

                    QueueSummaryArchive.Enqueue(new Vkt9ArchiveRequestInfo(3, TotalMonthlyArchiveTs2, 0));

                    QueueSummaryArchive.Enqueue(new Vkt9ArchiveRequestInfo(4, MonthlyArchiveTs3, 0));

                    QueueSummaryArchive.Enqueue(new Vkt9ArchiveRequestInfo(4, TotalMonthlyArchiveTs3, 0));

                    QueueSummaryArchive.Enqueue(new Vkt9ArchiveRequestInfo(5, MonthlyArchiveTs4, 0));

                    QueueSummaryArchive.Enqueue(new Vkt9ArchiveRequestInfo(5, TotalMonthlyArchiveTs4, 0));

                    return CurrentArchiveType = GetRealArchiveCode(MonthlyArchiveCommon);

                } 

            }



            return CurrentArchiveType = GetRealArchiveCode(archiveId);

        }



        /// <summary>
        /// Each mask keeps bit 3 set and adds one bit for the part: code 1 gives 0x08, 2 gives
        /// 0x18, 3 gives 0x28, 4 gives 0x48 and 5 gives 0x88. Any other code also gets 0x88.
        /// </summary>
        public byte GetMask(int partCode)

        {

            switch (partCode)

            {

                case 0b0001:

                    return 0b00001000;

                case 0b0010:

                    return 0b00011000;

                case 0b0011:

                    return 0b00101000;

                case 0b0100:

                    return 0b01001000;

                case 0b0101:

                    return 0b10001000;

            }



            return 0b10001000;

        }

    }

}
