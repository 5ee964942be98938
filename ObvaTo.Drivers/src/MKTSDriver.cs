/*
 * Builds request frames for a bus-addressed device and turns its replies into tab-framed strings
 * or journal rows, on top of DriverStandartBaseValues. Read and write builders lay out four
 * reserved address bytes, STX, a command byte and parameter bytes, then a checksum slot and an ETX
 * slot, and OnCompleteRequestData later writes the bus address and checksum into that frame.
 * OnProcessResponse checks the reply length, the echoed command byte and an error field, then
 * routes by format to parameter, date, version, archive or journal parsers. Multi-controller
 * archive reads are driven by EquipTask.Stage and an MKTSTagInfo array kept in EquipTask.Tag,
 * re-issuing requests through OnProcessRequest until the last controller has answered. Hourly
 * values for integrator fields are computed as the difference between the current and a previous
 * archive record.
 */
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Fills the protocol-specific hooks of the base driver; the base class supplies Protocol,
    /// Equip, EquipTypeInfo, IsGetArchiveStructure, GetStringsNoData and ConvertDataValueToStrValue
    /// used below.
    /// </summary>
    public class MKTSDriver : DriverStandartBaseValues
    {
        #region Constants
        /// <summary>
        /// 65 is 0x41; a read with this format goes through ProcessArchiveRequest instead of the
        /// flat parameter layouts.
        /// </summary>
        public const int FORMAT_ARCHIVE = 65;
        /// <summary>
        /// Handled in OnProcessResponse together with the base VSP date-time format, both yielding
        /// a parsed six-byte date.
        /// </summary>
        public const int FORMAT_DATETIMEASCII = 300;

        /// <summary>
        /// GetParsedParam reads two consecutive floats and returns their sum for this format.
        /// </summary>
        public const int FORMAT_TOTALFLOATS = 301;
        /// <summary>
        /// Selects the request layout that puts ChannelNumber in the third parameter position and a
        /// constant 1 in the sixth.
        /// </summary>
        public const int FORMAT_SYSTEMSCHEME = 302;
        /// <summary>
        /// Replies in this format go to GetSoftwareInfo, which reads two adjacent bytes as major
        /// and minor numbers.
        /// </summary>
        public const int FORMAT_SOFTWAREVERSIONANDSUBVERSION = 303;
        /// <summary>
        /// The request carries FunctionNumber instead of ChannelNumber, and the reply is reduced to
        /// a single bit (0 or 1) in GetParsedParam.
        /// </summary>
        public const int FORMAT_SWTCHERSTATE = 304;
        /// <summary>
        /// Request layout in which every parameter byte except the command is a fixed constant.
        /// </summary>
        public const int FORMAT_NODES_QUANTITY = 305;
        #endregion

        /// <summary>
        /// No state of its own; everything is passed to the base driver.
        /// </summary>
        public MKTSDriver(EquipTypeInfo equipTypeInfo, Protocol protocol)
            : base(equipTypeInfo, protocol)
        {
        }

        //**************************************************************************
        protected override void OnCompleteRequestData(ProcessRequestData data)
        {
            // The returned address bytes overwrite the four zero bytes reserved at the start of
            // every frame built by the read and write builders, so this must run after those
            // builders have set RequestData.
            var address = Protocol.GetAddress(Equip.EquipDef.BusAddress);
            Array.Copy(address, 0, data.RequestData, 0, address.Length);
            // The sum is taken after the address is copied in, so the address bytes are covered by
            // it; the call passes start 0 and Length - 2, which is 14 for the 16-byte frames built
            // below.
            var sum = Protocol.GetSum(ref data.RequestData, 0, data.RequestData.Length - 2);
            // A sum of n bytes is written so that it ends at the last byte of the frame, landing
            // on the last n positions whatever n is.
            Array.Copy(sum, 0, data.RequestData, data.RequestData.Length - sum.Length, sum.Length);
        }

        //**************************************************************************
        protected override void OnProcessRequestReadInternal(ProcessRequestData data)
        {
            // Frame layout shared by all reads: indices 0-3 address, 4 STX, 5 command, then
            // parameter bytes; OnProcessResponse later compares the reply against index 5.
            var request = new List<byte>
            {
                0x00, 0x00, 0x00, 0x00, // four bytes for address will declare at the end of processing
                0x02,                 // message transmition begins with STX (Start of TeXt)
            };
            // Every branch appends the command byte plus eight parameter bytes, so with the fixed
            // prefix and trailer a non-archive read frame is always 16 bytes.
            if (data.EquipTask.ReqParam.Format == FORMAT_ARCHIVE)
                ProcessArchiveRequest(data, request);
            else if(data.EquipTask.ReqParam.Format == FORMAT_SYSTEMSCHEME)
            {
                // ReadCode goes into index 5 of the frame, the byte the device echoes with its
                // high bit set.
                request.Add((byte)data.EquipTask.ReqParam.ReadCode);
                request.Add(0);
                request.Add((byte)data.EquipTask.ReqParam.ChannelNumber);
                request.Add(0);
                request.Add(0);
                // This constant 1 is the only byte that differs from the default layout apart from
                // the channel position.
                request.Add(1);
                request.Add(0);
                request.Add(0);
                request.Add(0);
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_NODES_QUANTITY)
            {
                // Only the command byte comes from the task; the remaining eight bytes are fixed
                // for this format.
                request.Add((byte)data.EquipTask.ReqParam.ReadCode);
                request.Add(0);
                request.Add((byte)1);
                request.Add((byte)1);
                request.Add((byte)154);
                request.Add((byte)1);
                request.Add((byte)0);
                request.Add((byte)0);
                request.Add((byte)0);
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_SWTCHERSTATE)
            {
                // Same shape as the default layout, but the third parameter byte is FunctionNumber
                // rather than ChannelNumber.
                request.Add((byte)data.EquipTask.ReqParam.ReadCode);
                request.Add(0);
                request.Add((byte)data.EquipTask.ReqParam.FunctionNumber);
                request.Add(0);
                request.Add(0);
                request.Add(0);
                request.Add(0);
                request.Add(0);
                request.Add(0);
            }
            else
            {
                // Default layout: command byte, zero, channel number, then six zeros; casts to
                // byte keep only the low 8 bits in an unchecked context (e.g. 257 becomes 1).
                request.Add((byte)data.EquipTask.ReqParam.ReadCode);
                request.Add(0);
                request.Add((byte)data.EquipTask.ReqParam.ChannelNumber);
                request.Add(0);
                request.Add(0);
                request.Add(0);
                request.Add(0);
                request.Add(0);
                request.Add(0);
            }
            // Placeholder; OnCompleteRequestData overwrites the tail of the frame with the
            // computed sum.
            request.Add(0);   // SUM no more than 256
            request.Add(0);   // ETX (End of TeXt)
            // The list is copied into a fresh array sized to the final count, so RequestData
            // length always matches what was appended.
            data.RequestData = new byte[request.Count];
            request.CopyTo(data.RequestData);
            data.Error = ErrorEnum.Ok;
        }


        /// <summary>
        /// Appends the command part of an archive read according to ArrayFormat: 0x3f reads a
        /// record by date and time, 0x40 reads the event journal; for any other value nothing is
        /// appended and only the prefix and trailer remain.
        /// </summary>
        private void ProcessArchiveRequest(ProcessRequestData data, List<byte> request)
        {
            if (data.EquipTask.ReqParam.ArrayFormat == 0x3f)
            {
                // Both archive kinds first ask for the archive structure with the same
                // 0x47-plus-eight-zeros command, so that frame is 16 bytes like the other reads.
                if (IsGetArchiveStructure(data))
                {
                    request.Add(0x47);
                    request.Add(0);
                    request.Add(0);
                    request.Add(0);
                    request.Add(0);
                    request.Add(0);
                    request.Add(0);
                    request.Add(0);
                    request.Add(0);
                    return;
                }

                // The tag array was created and stored by GetParsedArchive when the structure
                // reply was parsed, one entry per controller, so the structure request must
                // precede this one.
                var tags = (MKTSTagInfo[])data.EquipTask.Tag;

                // With a single controller the only tag is used regardless of Stage.
                if (data.EquipTask.ReqParam.RawDataSize == 1)
                    tags[0].FillRequest(data, request);
                else
                {
                    // Stage picks the controller in round-robin order; with RawDataSize 3 and
                    // Stage 4 the index is 1.
                    var index = data.EquipTask.Stage % data.EquipTask.ReqParam.RawDataSize;
                    tags[index].FillRequest(data, request);
                }
                // Written back so that GetParsedArchive finds the same tag objects, with whatever
                // FillRequest recorded, when the reply arrives.
                data.EquipTask.Tag = tags;
            }
            else if (data.EquipTask.ReqParam.ArrayFormat == 0x40) // запросили журнал
            {
                if (IsGetArchiveStructure(data))
                {
                    request.Add(0x47);
                    request.Add(0);
                    request.Add(0);
                    request.Add(0);
                    request.Add(0);
                    request.Add(0);
                    request.Add(0);
                    request.Add(0);
                    request.Add(0);
                    return;
                }

                // Journal reads replace Tag with one new tag built from the zero-based channel
                // index (ChannelNumber 1 gives 0), discarding any archive tags held before.
                var tags = new[] { new MKTSTagInfo(data.EquipTask.ReqParam.ChannelNumber - 1) };
                tags[0].FillRequestJournal(data, request);
                data.EquipTask.Tag = tags;
            }
        }


        //**************************************************************************
        protected override void OnProcessRequestWriteInternal(ProcessRequestData data)
        {
            // Format 100 is the only write handled; every other format ends with
            // PARAM_FORMAT_UNDEFINED and no request frame.
            if (data.EquipTask.ReqParam.Format == 100) // запись времени
            {
                // значения, которое хотим записать на устройство
                if (data.EquipTask.ValueWrite == null)
                {
                    // A missing value is reported as a wrong parameter type and no frame is built.
                    data.Error = ErrorEnum.VSP_INTG_WRONG_EQGAL_PARAM_TYPE;
                    return;
                }

                byte[] buffer = new byte[data.EquipTask.ReqParam.RawDataSize];

                // DateTime.TryParse uses the current culture, so the accepted text depends on the
                // host's regional settings.
                if (!DateTime.TryParse(data.EquipTask.ValueWrite, out var time))
                {
                    data.Error = ErrorEnum.VSP_VALUE_FORMAT_ERROR;
                    return;
                }

                // Sixteen bytes like the read frames: address slot, STX, ReadCode at index 5, a
                // constant 0x80, six date-time bytes with the year stored as an offset from 2000
                // (2024 becomes 24), one zero byte, then checksum and ETX slots.
                var request = new List<byte>
                {
                    0x00, 0x00, 0x00, 0x00, // four bytes for address will declare at the end of processing
                    0x02,                 // message transmition begins with STX (Start of TeXt)
                    (byte)data.EquipTask.ReqParam.ReadCode, //AS - Write call number
                    0x80,
                    (byte)(time.Year - 2000),
                    (byte)time.Month,
                    (byte)time.Day,
                    (byte)time.Hour,
                    (byte)time.Minute,
                    (byte)time.Second,
                    0,
                    0, // message checksum
                    0  // ETX (End of TeXt)
                };

                // The address and checksum are still zero here; OnCompleteRequestData fills them
                // before sending.
                data.RequestData = new byte[request.Count];
                request.CopyTo(data.RequestData);
                data.Error = ErrorEnum.Ok;
            }
            else
                data.Error = ErrorEnum.VSP_INTG_PARAM_FORMAT_UNDEFINED;
        }

        //**************************************************************************
        protected override void OnProcessResponse(ProcessResponseData data)
        {
            // Any reply whose length is not a multiple of 8 is rejected before any byte is
            // inspected.
            if (data.ResponseData.Length % 8 != 0)
            {
                data.Error = ErrorEnum.VSP_INTG_NO_START_FLAG;
                return;
            }

            // The device answers with the request's command byte at index 5 with bit 7 set (0x05
            // becomes 0x85); parse-only tasks skip this check because it compares against
            // RequestData.
            if (data.EquipTask.IsParseOnly == false && data.ResponseData[5] != (data.EquipTask.RequestData[5] | 0x80)) // ответный байт на команду в запросе
            {
                data.Error = ErrorEnum.VSP_INTG_WRONG_EQUIP_COMMAND;
                return;
            }

            // The low five bits of byte 6 carry the device error code; a nonzero code is mapped to
            // an ErrorEnum value at 430 + code, so code 3 gives 433.
            int errorCode = (data.ResponseData[6]) & 0x1f;
            if (errorCode != 0)
            {
                data.Error = (ErrorEnum)(430 + errorCode);
                return;
            }

            var res = string.Empty;

            // For writes the result is the written value itself, framed; a write reply still falls
            // through to the branches below.
            if (data.EquipTask.RequestType == RequestTypeEnum.Write)
                res = DriverHelper.SetFrames(data.EquipTask.ValueWrite);

            // Parse-only tasks return before the archive, journal and table-key handling below,
            // and only version and archive parameter numbers produce a value; any other parameter
            // number leaves res as set above.
            if (data.EquipTask.IsParseOnly)
            {
                if (data.EquipTask.ReqParam.ParamNumber == VsprocDriverConstants.VSP_PARAM_VERSION)
                {
                    if (data.EquipTask.ReqParam.Format == FORMAT_SOFTWAREVERSIONANDSUBVERSION)
                        res = GetSoftwareInfo(data);
                    else
                        res = DriverHelper.SetFrames(GetParsedParam(data));
                }
                else if (data.EquipTask.ReqParam.ParamNumber >= VsprocDriverConstants.VSP_PARAM_ARHNEXTHOURFORINTVL)
                    res = DriverHelper.SetFramesAndJoin(GetParsedArchiveFromAsd(data));

                data.Value = res;
                data.Error = ErrorEnum.Ok;
                return;
            }

            // The archive kind is picked from ArrayFormat, matching the choice made in
            // ProcessArchiveRequest when the request was built.
            if (data.EquipTask.ReqParam.Format == VsprocDriverConstants.VSP_PARAM_ARCHIVE) // 0x41
            {
                if (data.EquipTask.ReqParam.ArrayFormat == 0x3f) // АС по дате и времени
                    res = DriverHelper.SetFramesAndJoin(GetParsedArchive(data));
                else if (IsGetArchiveStructure(data)) // запрос структуры АС
                    res = DriverHelper.SetFramesAndJoin(GetFieldNameStrings(data, true));
                else  // запрос журнала событий 0x40
                {
                    // Journal rows are added straight to EquipTask.Rows instead of being returned
                    // through data.Value.
                    var parsedJournal = GetParsedJournal(data);

                    // Unknown counts as success here as well as Ok; any other error set by the
                    // parsers stops processing.
                    if (data.Error != ErrorEnum.Unknown && data.Error != ErrorEnum.Ok)
                        return;

                    data.EquipTask.Rows.AddRange(parsedJournal);
                    data.Error = ErrorEnum.Ok;
                    // Marks the rows as finished so the journal result is complete without a table
                    // key or value.
                    data.EquipTask.RowComplete = true;
                    return;
                }
            }
            else
            {
                // Both date-time formats are rendered from the parsed DateTime; a failed parse
                // leaves DateTime.MinValue and an error set by GetParsedDateTime, which the check
                // below catches.
                switch (data.EquipTask.ReqParam.Format)
                {
                    case VsprocDriverConstants.VSP_PARAM_VALUE_FORMAT_DATETIMEASCII:
                    case FORMAT_DATETIMEASCII:
                        res = DriverHelper.SetFrames(ConvertDataValueToStrValue(GetParsedDateTime(data), true));
                        break;
                    case FORMAT_SOFTWAREVERSIONANDSUBVERSION:
                        res = GetSoftwareInfo(data);
                        break;
                    default:
                        res = DriverHelper.SetFrames(GetParsedParam(data));
                        break;
                }
            }

            // Parsers report failure through data.Error rather than exceptions, so their result is
            // discarded when a real error was recorded.
            if (data.Error != ErrorEnum.Ok && data.Error != ErrorEnum.Unknown)
                return;

            // The result is keyed by the row the task is filling, so staged archive reads write
            // into the row they were started for.
            data.TableKey = data.EquipTask.RowKey;
            data.Value = res;
            data.Error = ErrorEnum.Ok;
        }

        //****************************************************************************
        protected override IEnumerable<string> GetParsedArchive(ProcessResponseData data)
        {
            // Handles both phases of a by-date archive read: parsing the structure reply to set up
            // one tag per controller, and then collecting each controller's record in turn until
            // all have answered.
            var res = new List<string>();

            // структура, полученная при запросе GetArchiveStructure
            //
            if (IsGetArchiveStructure(data))
            {
                MKTSTagInfo[] tags = new MKTSTagInfo[data.EquipTask.ReqParam.RawDataSize];
                var dt = GetParsedDateTime(data);

                // MinValue means the date could not be built and GetParsedDateTime has already set
                // the error, so an empty list is returned.
                if (dt == DateTime.MinValue)
                    return res;

                // A single-controller read keys its tag by the zero-based channel; otherwise tags
                // are numbered 0..RawDataSize-1 to match the Stage-based index used when requests
                // are built.
                if (data.EquipTask.ReqParam.RawDataSize == 1)
                    tags[0] = new MKTSTagInfo(dt, data.EquipTask.ReqParam.ChannelNumber - 1);
                else
                {
                    for (int i = 0; i < tags.Length; i++)
                        tags[i] = new MKTSTagInfo(dt, i);
                }

                // Storing the tags here is what lets ProcessArchiveRequest cast Tag to an array on
                // the next request.
                data.EquipTask.Tag = tags;
                res = GetFieldNameStrings(data, true).ToList();
            }
            else // запрос массива одного параметра. Например, массив ТеплоПотребление1 за несколько дат и времени
            {
                var requests = (MKTSTagInfo[])data.EquipTask.Tag;

                if (data.EquipTask.ReqParam.RawDataSize == 1)
                {
                    // A channel with UnitCode set to "0", or numbered beyond SystemsCount, yields
                    // no-data strings without reading; int.Parse throws if SystemsCount is not an
                    // integer.
                    if (data.EquipTask.Equip.EquipDef.Settings["UnitCode" + data.EquipTask.ReqParam.ChannelNumber] == "0" ||
                        data.EquipTask.ReqParam.ChannelNumber > int.Parse(data.EquipTask.Equip.EquipDef.Settings["SystemsCount"]))
                    {
                        return GetStringsNoData(data.EquipTask);
                    }

                    // The tag absorbs the reply and may set data.Error, which is checked right
                    // after.
                    requests[0].ResponseAnswer(data);
                    data.EquipTask.Tag = requests;

                    if (data.Error != ErrorEnum.Unknown && data.Error != ErrorEnum.Ok)
                        return res;

                    // If the tag wants another exchange, the next request is issued now and an
                    // empty result is returned, so the row is completed on a later reply.
                    if (requests[0].NeedRetry())
                    {
                        OnProcessRequest(data);
                        return res;
                    }

                    // The tag's requested date becomes the first value of the row; without one,
                    // the row is filled with no-data strings for the contract interval containing
                    // the row's time.
                    if (requests[0].RequiredArchiveDate != null)
                    {
                        res.Add(requests[0].RequiredArchiveDate.Value.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));
                        // Cleared after use so the same date is not emitted again on the next
                        // pass.
                        requests[0].RequiredArchiveDate = null; // сбрасываем, иначе будет колывать
                    }
                    else
                    {
                        var timeStamp = data.EquipTask.TableContractTime.TimeToContractStart(data.EquipTask.RowKey.GetTime());
                        return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToContractEndTime(timeStamp));
                    }

                    // The hourly-interval parameter goes to the differencing parser; any other
                    // archive parameter takes the record values as they are.
                    if (data.EquipTask.ReqParam.ParamNumber == VsprocDriverConstants.VSP_PARAM_ARHNEXTHOURFORINTVL)
                        res.AddRange(ParseHourlyArchive(data));
                    else
                        res.AddRange(ParseArchive(data));

                    // Resets the tag after its data has been turned into strings, ready for the
                    // next row.
                    requests[0].Refresh();
                    data.EquipTask.Tag = requests;
                }
                else // запрос первого блока АС с каждого контроллера
                {
                    // hasBlocks stays true only if every UnitCode<n> for n = 1..RawDataSize is "0"
                    // and SystemsCount is "0"; only then is the whole row reported as no data.
                    var hasBlocks = true;
                    for (var i = 0; i < data.EquipTask.ReqParam.RawDataSize; i++)
                        if (data.EquipTask.Equip.EquipDef.Settings["UnitCode" + (i + 1)] != "0" ||
                            data.EquipTask.Equip.EquipDef.Settings["SystemsCount"] != "0")
                        {
                            hasBlocks = false;
                            break;
                        }

                    if (hasBlocks)
                        return GetStringsNoData(data.EquipTask);

                    // Same round-robin index as in ProcessArchiveRequest; with RawDataSize 4 and
                    // Stage 6 this is controller 2, whose setting key is UnitCode3.
                    var od = data.EquipTask.Stage % data.EquipTask.ReqParam.RawDataSize;

                    // Disabled or out-of-range controllers are skipped by just advancing Stage,
                    // without reading their reply.
                    if (data.EquipTask.Equip.EquipDef.Settings["UnitCode" + (od + 1)] == "0" || od + 1 > Int32.Parse(data.EquipTask.Equip.EquipDef.Settings["SystemsCount"]))
                        data.EquipTask.Stage++;
                    else
                    {
                        requests[od].ResponseAnswer(data);
                        data.EquipTask.Tag = requests;
                        if (data.Error != ErrorEnum.Unknown && data.Error != ErrorEnum.Ok)
                            return res;

                        if (requests[od].NeedRetry())
                        {
                            OnProcessRequest(data);
                            return res;
                        }

                        // Stage advances only after a controller's reply is accepted, so a retry
                        // repeats the same controller.
                        data.EquipTask.Stage++;
                    }

                    // Before the last controller, the next request is sent at once and an empty
                    // result returned; the row is only built after the last controller's turn.
                    if (od < data.EquipTask.ReqParam.RawDataSize - 1)
                    {
                        OnProcessRequest(data);
                        return res;
                    }

                    if (od == data.EquipTask.ReqParam.RawDataSize - 1)
                    {
                        // The first controller that reported a date supplies the row's timestamp;
                        // if none did, the row gets no-data strings for its contract interval.
                        var nextHour = requests.FirstOrDefault(i => i.RequiredArchiveDate != null);

                        if (nextHour != null)
                            res.Add(nextHour.RequiredArchiveDate.Value.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));
                        else
                        {
                            var timeStamp = data.EquipTask.TableContractTime.TimeToContractStart(data.EquipTask.RowKey.GetTime());
                            return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToContractEndTime(timeStamp));
                        }

                        if (data.EquipTask.ReqParam.ParamNumber == VsprocDriverConstants.VSP_PARAM_ARHNEXTHOURFORINTVL)
                            res.AddRange(ParseHourlyArchive(data));
                        else
                            res.AddRange(ParseArchive(data));

                        // Every tag is reset once all controllers' data has been turned into one
                        // row.
                        foreach (var request in requests)
                            request.Refresh();

                        data.EquipTask.Tag = requests;
                    }
                }
            }

            return res;
        }

        //****************************************************************************
        private IEnumerable<String> GetParsedArchiveFromAsd(ProcessResponseData data)
        {
            // Parses a reply holding consecutive 176-byte records, one per controller, as used by
            // parse-only tasks.
            var res = new List<String>();

            if (IsGetArchiveStructure(data))
            {
                res = GetFieldNameStrings(data, true).ToList();
                // The structure step resets Tag to one new MKTSTagInfo, which the data step below
                // casts back.
                MKTSTagInfo tag = new MKTSTagInfo();
                data.EquipTask.Tag = tag;
            }
            else
            {
                var dataArray = new List<byte>[data.EquipTask.ReqParam.RawDataSize];
                var tag = (MKTSTagInfo)data.EquipTask.Tag;
                // Cleared first so a reply made only of zero blocks leaves no date and gives
                // no-data strings.
                tag.RequiredArchiveDate = null;

                for (int i = 0; i < data.EquipTask.ReqParam.RawDataSize; i++)
                {
                    // Controller i owns bytes i*176 to i*176+175; for i = 2 that is bytes 352 to
                    // 527, and Take yields fewer bytes if the reply is shorter.
                    dataArray[i] = data.ResponseData.Skip(i * 176).Take(176).ToList();

                    if (dataArray[i].Any(val => val != 0))
                    {
                        // The first block that holds any nonzero byte supplies the record date;
                        // later blocks are not consulted for it.
                        MKTSTagInfo.FillDateTimeFromArchive(dataArray[i].ToArray(), out DateTime dt);
                        tag.RequiredArchiveDate = dt;
                        data.EquipTask.Tag = tag;
                        break;
                    }
                }

                if (tag.RequiredArchiveDate == null)
                    return GetStringsNoData(data.EquipTask);

                res.Add(tag.RequiredArchiveDate.Value.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));

                if (data.EquipTask.ReqParam.ParamNumber == VsprocDriverConstants.VSP_PARAM_ARHNEXTHOURFORINTVL)
                    res.AddRange(ParseHourlyArchiveFromAsd(data));
                else
                    res.AddRange(ParseArchiveFromAsd(data));
            }

            return res;
        }

        //****************************************************************************
        private IEnumerable<string> ParseArchive(ProcessResponseData data)
        {
            // Builds one string per field of the target table, grouped by controller, from the
            // record buffers stored in the tags by ResponseAnswer.
            var res = new List<string>();
            var fields = new List<TableFieldInfo>[data.EquipTask.ReqParam.RawDataSize];

            for (int i = 0; i < data.EquipTask.ReqParam.RawDataSize; i++)
            {
                // Fields belong to a controller when their name ends with its number or with
                // "<number>_Total"; a single-controller read uses ChannelNumber instead of the
                // loop index.
                if (data.EquipTask.ReqParam.RawDataSize == 1)
                    fields[i] = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(f => f.Name.EndsWith(data.EquipTask.ReqParam.ChannelNumber.ToString()) ||
                                                                       f.Name.EndsWith($"{data.EquipTask.ReqParam.ChannelNumber}_Total")).ToList();
                else
                    fields[i] = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(f => f.Name.EndsWith((i + 1).ToString()) ||
                                                                                                   f.Name.EndsWith($"{i + 1}_Total")).ToList();
            }

            Object value = null;
            var allTagsEmpty = true;
            var tags = (MKTSTagInfo[])data.EquipTask.Tag;

            for (int i = 0; i < data.EquipTask.ReqParam.RawDataSize; i++)
            {
                if (tags[i].ReceivedBuffer != null)
                {
                    allTagsEmpty = false;
                    break;
                }
            }

            // If no tag holds a buffer the whole result is the single "Нет данных" string instead
            // of per-field values.
            if (allTagsEmpty)
                res.Add("Нет данных");
            else
            {
                for (int index = 0; index < data.EquipTask.ReqParam.RawDataSize; index++)
                {
                    foreach (TableFieldInfo field in fields[index])
                    {
                        // Fields without a device data type or storage definition produce no
                        // output at all, so they take no column.
                        if (field.DataTypeRealDevice != null && field.StoreNatural != null) // пропускаем пустые поля. Это нужно, например, для журнала (archive) типа ВТЭР1. 14 поей +
                        {
                            if (tags[index].ReceivedBuffer != null)
                            {
                                var field_tc = Type.GetTypeCode(field.DataTypeRealDevice.Type);
                                if (field_tc != TypeCode.Empty)
                                {
                                    var datatype_size = field.DataTypeRealDevice.Size;
                                    var parcel = new byte[datatype_size];
                                    // Each field is read from its device Offset and Size within
                                    // the buffer, then the bytes are reversed before BitConverter,
                                    // which reads in the host's order, so the device bytes are
                                    // taken most significant first on a little-endian host.
                                    Array.Copy(tags[index].ReceivedBuffer, field.DataTypeRealDevice.Offset, parcel, 0, datatype_size);
                                    Array.Reverse(parcel);
                                    // Float values are widened to double before formatting; other
                                    // type codes are decoded by GetRawDataValue.
                                    if (field_tc == TypeCode.Single)
                                        value = (double)BitConverter.ToSingle(parcel, 0);
                                    else
                                        value = parcel.GetRawDataValue(0, field_tc);
                                }

                                res.Add(ConvertDataValueToStrValue(value, true));
                            }
                            else
                                res.Add(string.Empty);
                        }
                    }
                }
            }
            return res;
        }

        //****************************************************************************
        private IEnumerable<string> ParseArchiveFromAsd(ProcessResponseData data)
        {
            // Same output shape as ParseArchive, but each controller's record is sliced from the
            // reply in 176-byte blocks rather than taken from the tags.
            var res = new List<string>();
            var fields = new List<TableFieldInfo>[data.EquipTask.ReqParam.RawDataSize];
            var dataArray = new List<byte>[data.EquipTask.ReqParam.RawDataSize];

            for (int i = 0; i < data.EquipTask.ReqParam.RawDataSize; i++)
            {
                fields[i] = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(f => f.Name.EndsWith((i + 1).ToString()) ||
                                                                   f.Name.EndsWith(string.Format("{0}_Total", i + 1))).ToList();
                dataArray[i] = data.ResponseData.Skip(i * 176).Take(176).ToList();
            }

            Object value = null;

            for (int t = 0; t < data.EquipTask.ReqParam.RawDataSize; t++)
            {
                foreach (TableFieldInfo field in fields[t])
                {
                    if (field.DataTypeRealDevice != null && field.StoreNatural != null) // пропускаем пустые поля. Это нужно, например, для журнала (archive) типа ВТЭР1. 14 поей +
                    {
                        // An all-zero block means the controller has no record, giving an empty
                        // string per field.
                        if (dataArray[t].All(val => val == 0))
                            res.Add(string.Empty);
                        else
                        {
                            var field_tc = Type.GetTypeCode(field.DataTypeRealDevice.Type);
                            if (field_tc != TypeCode.Empty)
                            {
                                var datatype_size = field.DataTypeRealDevice.Size;
                                var parcel = new byte[datatype_size];
                                Array.Copy(dataArray[t].ToArray(), field.DataTypeRealDevice.Offset, parcel, 0, datatype_size);
                                Array.Reverse(parcel);
                                if (field_tc == TypeCode.Single)
                                    value = (double)BitConverter.ToSingle(parcel, 0);
                                else
                                    value = parcel.GetRawDataValue(0, field_tc);
                            }

                            res.Add(ConvertDataValueToStrValue(value, true));
                        }
                    }
                }
            }

            return res;
        }

        //****************************************************************************
        private IEnumerable<string> ParseHourlyArchive(ProcessResponseData data)
        {
            // Produces hourly values: integrator fields become the difference between the current
            // and previous record, other fields are taken from the current record.
            var values = new List<string>();
            byte[] receivedBuffer = new byte[data.EquipTask.ReqParam.RawDataSize];
            byte[] previousArchiveValues = new byte[data.EquipTask.ReqParam.RawDataSize];
            var fields = new List<TableFieldInfo>[data.EquipTask.ReqParam.RawDataSize];

            for (int i = 0; i < data.EquipTask.ReqParam.RawDataSize; i++)
            {
                // Unlike ParseArchive, fields also match the suffix "приб_<n>", and fields lacking
                // a device type or storage are filtered out in the query.
                if (data.EquipTask.ReqParam.RawDataSize == 1)
                    fields[i] = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(f =>  f.DataTypeRealDevice != null && f.StoreNatural != null &&
                                                                       (f.Name.EndsWith(data.EquipTask.ReqParam.ChannelNumber.ToString()) || f.Name.EndsWith($"приб_{data.EquipTask.ReqParam.ChannelNumber}"))).ToList();
                else
                    fields[i] = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(f => f.DataTypeRealDevice != null && f.StoreNatural != null &&
                        (f.Name.EndsWith((i + 1).ToString()) || f.Name.EndsWith($"приб_{i + 1}"))).ToList();
            }

            Object value = null;
            var allTagsEmpty = true;
            var tags = (MKTSTagInfo[])data.EquipTask.Tag;

            for (int index = 0; index < data.EquipTask.ReqParam.RawDataSize; index++)
            {
                // A controller counts as having data only when both its current and previous
                // records are present, since differences need both.
                if(tags[index].ReceivedBuffer != null && tags[index].PreviousArchiveValues != null)
                {
                    allTagsEmpty = false;
                    break;
                }
            }

            if (allTagsEmpty)
                values.Add("Нет данных");
            else
            {
                for (int i = 0; i < data.EquipTask.ReqParam.RawDataSize; i++)
                {
                    foreach (TableFieldInfo field in fields[i])
                    {
                        if (tags[i].ReceivedBuffer != null && tags[i].PreviousArchiveValues != null)
                        {
                            var datatype_size = field.DataTypeRealDevice.Size;
                            var field_tc = Type.GetTypeCode(field.DataTypeRealDevice.Type);

                            var parcel = new byte[datatype_size];
                            var previousValue = new byte[datatype_size];

                            Array.Copy(tags[i].ReceivedBuffer, field.DataTypeRealDevice.Offset, parcel, 0, datatype_size);
                            Array.Reverse(parcel);

                            Array.Copy(tags[i].PreviousArchiveValues, field.DataTypeRealDevice.Offset, previousValue, 0, datatype_size);
                            Array.Reverse(previousValue);

                            // A field is treated as an integrator when some integrator of the
                            // table names it as its delta field.
                            if (EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Integrators.Any(integ => integ.DeltaField.Name == field.Name)) // полe является интегратором
                            {
                                // An integrator flagged empty by the tag yields an empty string
                                // instead of a difference.
                                if (tags[i].IsEmptyIntegrator)
                                    value = string.Empty;
                                else
                                {
                                    // The delta is current minus previous, e.g. 1500 - 1200 = 300;
                                    // only UInt32 and Single integrators are computed.
                                    if (field_tc == TypeCode.UInt32)
                                        value = BitConverter.ToUInt32(parcel, 0) - BitConverter.ToUInt32(previousValue, 0);
                                    else if (field_tc == TypeCode.Single)
                                        value = (double)BitConverter.ToSingle(parcel, 0) - (double)BitConverter.ToSingle(previousValue, 0);
                                }
                            }
                            else if (field_tc != TypeCode.Empty)
                            {
                                // Non-integrator fields take the current record's value, decoded
                                // from the same reversed bytes.
                                Array.Copy(tags[i].ReceivedBuffer, field.DataTypeRealDevice.Offset, parcel, 0, datatype_size);
                                Array.Reverse(parcel);
                                value = parcel.GetRawDataValue(0, field_tc);
                            }

                            values.Add(ConvertDataValueToStrValue(value, true));
                        }
                        else
                            values.Add(string.Empty);
                    }
                }
            }
            return values;
        }

        //****************************************************************************
        private IEnumerable<string> ParseHourlyArchiveFromAsd(ProcessResponseData data)
        {
            // Works across successive replies: EquipTask.TempData keeps the previous reply, so the
            // first reply has no predecessor and each call stores its own reply for the next one.
            var res = new List<string>();
            var receivedBuffer = new List<byte>();
            var dataBuffer = new List<byte>();
            var tag = (MKTSTagInfo)data.EquipTask.Tag;

            // With nothing saved yet the tag is flagged IsNotSavedInDB; otherwise the saved reply
            // becomes the previous record and TempData is emptied.
            if (data.EquipTask.TempData.Count == 0)
                tag.IsNotSavedInDB = true;
            else
            {
                tag.IsNotSavedInDB = false;
                dataBuffer.AddRange(data.EquipTask.TempData);
                data.EquipTask.TempData.Clear();
            }

            receivedBuffer.AddRange(data.ResponseData);
            // The current reply is saved before parsing, so it serves as the previous record even
            // if this call returns no data.
            data.EquipTask.TempData.AddRange(receivedBuffer);
            var fields = new List<TableFieldInfo>[data.EquipTask.ReqParam.RawDataSize];
            var receivedBufferArray = new List <byte >[data.EquipTask.ReqParam.RawDataSize];
            var dataBufferArray = new List<byte>[data.EquipTask.ReqParam.RawDataSize];

            for (int i = 0; i < data.EquipTask.ReqParam.RawDataSize; i++)
            {
                fields[i] = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(f => f.DataTypeRealDevice != null && f.StoreNatural != null &&
                    (f.Name.EndsWith((i + 1).ToString()) || f.Name.EndsWith(string.Format("приб_{0}", i + 1)))).ToList();
                receivedBufferArray[i] = receivedBuffer.Skip(i * 176).Take(176).ToList();
                dataBufferArray[i] = dataBuffer.Skip(i * 176).Take(176).ToList();
            }

            Object value = null;
            var allTagsEmpty = true;

            for (int t = 0; t < data.EquipTask.ReqParam.RawDataSize; t++)
            {
                // The previous record's date is taken from its first nonzero 176-byte block.
                if (dataBufferArray[t].Any(val => val != 0))
                {
                    allTagsEmpty = false;
                    MKTSTagInfo.FillDateTimeFromArchive(dataBufferArray[t].ToArray(), out DateTime dt); // заполняем время записи в прибор предыдущего архива
                    tag.PreviousArchiveDate = dt;
                    data.EquipTask.Tag = tag;
                    break;
                }
            }

            if (allTagsEmpty)
                res.Add("Нет данных");
            else
            {
                // RequiredArchiveDate is set by GetParsedArchiveFromAsd before this method is
                // called, and PreviousArchiveDate is set just above whenever this branch runs.
                var curTimeStamp = new ArchiveTimeStamp(data.EquipTask.Span, tag.RequiredArchiveDate.Value);
                var prevTimeStamp = new ArchiveTimeStamp(data.EquipTask.Span, tag.PreviousArchiveDate.Value);

                for (int t = 0; t < data.EquipTask.ReqParam.RawDataSize; t++)
                {
                    foreach (TableFieldInfo field in fields[t])
                    {
                        // A field gets a value only when the controller has nonzero bytes in both
                        // the current and the previous block.
                        if (receivedBufferArray[t].Any(val => val != 0) && dataBufferArray[t].Any(val => val != 0))
                        {
                            var datatype_size = field.DataTypeRealDevice.Size;
                            var field_tc = Type.GetTypeCode(field.DataTypeRealDevice.Type);

                            var parcel = new byte[datatype_size];
                            var previousParcel = new byte[datatype_size];

                            Array.Copy(receivedBufferArray[t].ToArray(), field.DataTypeRealDevice.Offset, parcel, 0, datatype_size);
                            Array.Reverse(parcel);

                            Array.Copy(dataBufferArray[t].ToArray(), field.DataTypeRealDevice.Offset, previousParcel, 0, datatype_size);
                            Array.Reverse(previousParcel);

                            if (EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Integrators.Any(integ => integ.DeltaField.Name == field.Name)) // полe является интегратором. Если разница между таймштампами равны 1
                            {
                                // A delta is produced only when the two records are exactly one
                                // Span step apart; records further apart yield an empty string for
                                // integrator fields.
                                if (ArchiveTimeStamp.GetDifferenceAbs(curTimeStamp, prevTimeStamp) == 1)
                                {
                                    if (field_tc == TypeCode.UInt32)
                                        value = BitConverter.ToUInt32(parcel, 0) - BitConverter.ToUInt32(previousParcel, 0);
                                    else if (field_tc == TypeCode.Single)
                                        value = (double)BitConverter.ToSingle(parcel, 0) - (double)BitConverter.ToSingle(previousParcel, 0);
                                    res.Add(ConvertDataValueToStrValue(value, true));
                                }
                                else
                                    res.Add(string.Empty);
                            }
                            else
                            {
                                if (field_tc != TypeCode.Empty)
                                {
                                    Array.Copy(receivedBufferArray[t].ToArray(), field.DataTypeRealDevice.Offset, parcel, 0, datatype_size);
                                    Array.Reverse(parcel);
                                    value = parcel.GetRawDataValue(0, field_tc);
                                }
                                res.Add(ConvertDataValueToStrValue(value, true));
                            }
                        }
                        else
                            res.Add(string.Empty);
                    }
                }
            }
            return res;
        }

        //****************************************************************************
        private IEnumerable<Row> GetParsedJournal(ProcessResponseData data)
        {
            // Turns the journal reply into one Row per event index in the task's range, each row's
            // value being the index followed by the parsed event fields.
            var res = new List<Row>();
            List<string> values = new List<string>();
            List<byte> parcel = new List < byte >();
            byte[] receivedBuffer = new byte[256];

            // 256 bytes are taken starting at offset 10 of the reply; Array.Copy throws if the
            // reply is shorter than 266 bytes.
            Array.Copy(data.ResponseData, 10, receivedBuffer, 0, 256);

            for (int i = data.EquipTask.Range.Start.GetIndex(); i <= data.EquipTask.Range.End.GetIndex(); i++)
            {
                // Each event is an 8-byte record, so index 3 uses bytes 24-31; indices past 31 get
                // an empty record, whose date then fails to parse and gives "Нет данных".
                parcel = receivedBuffer.Skip(i * 8).Take(8).ToList();

                values.Add(i.ToString());
                values.AddRange(ParseJournal(parcel, data));
                var row = new Row(new TableKey(i)) { Result = ErrorEnum.Ok, Value = DriverHelper.SetFramesAndJoin(values) };
                res.Add(row);
                // The list is reused for the next row; the joined string for this row has already
                // been built.
                values.Clear();
            }
            return res;
        }

        //****************************************************************************
        private IEnumerable<string> ParseJournal(List<byte> values, ProcessResponseData data)
        {
            // Emits the event time and then bytes 4, 5 and 6 of the record, each as one byte
            // value.
            var res = new List<string>();

            // A record whose packed date cannot be built gives a single "Нет данных" string
            // instead of the four values.
            if (!FillDateTimeFromJournal(values, out DateTime eventDate))
            {
                res.Add("Нет данных");
                return res;
            }

            res.Add(eventDate.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));

            for (int i = 0; i <= 2; i++)
            {
                var value = values.ToArray().GetRawDataValue(4 + i, TypeCode.Byte);

                res.Add(ConvertDataValueToStrValue(value, true));
            }

            return res;
        }

        //****************************************************************************
        private bool FillDateTimeFromJournal(List<byte> receivedBuffer, out DateTime eventDate)
        {
            try
            {
                // The first four bytes are reversed and read as one 32-bit word, so the first byte
                // of the record is most significant on a little-endian host.
                uint tmp = BitConverter.ToUInt32(receivedBuffer.Take(4).Reverse().ToArray(), 0);
                // Bit fields from most to least significant: year offset from 2000 in bits 26-31,
                // month in 22-25, day in 17-21, hour in 12-16, minute in 6-11, second in 0-5.
                int year = 2000 + (byte)((tmp & 0xfc000000) >> 26);
                int month = (byte)((tmp & 0x3c00000) >> 22);
                int day = (byte)((tmp & 0x3e0000) >> 17);
                int hour = (byte)((tmp & 0x1f000) >> 12);
                int minute = (byte)((tmp & 0xfc0) >> 6);
                int second = (byte)(tmp & 0x3f);
                // Impossible values, such as month 0, make the constructor throw; that, or a
                // record too short for the conversion, ends in the catch and returns false.
                eventDate = new DateTime(year, month, day, hour, minute, second);
                return true;
            }
            catch
            {
                eventDate = DateTime.MinValue;
                return false;
            }
        }

        //****************************************************************
        protected override string GetParsedParam(ProcessResponseData data)
        {
            // Decodes a single parameter from the reply and appends its measure unit after a tab.
            object value = null;
            int dataSize = 0;
            // The task's DataType is read as a TypeCode; String goes to GetStringParam, Empty
            // leaves value null.
            TypeCode typeCode = (TypeCode)data.EquipTask.ReqParam.DataType;

            if (typeCode == TypeCode.String)
                value = GetStringParam(data);
            else if (typeCode != TypeCode.Empty)
            {
                // A RawDataSize of 0 means the size comes from the type code, e.g. 4 bytes for
                // UInt32.
                if (data.EquipTask.ReqParam.RawDataSize == 0)
                    dataSize = VspCommonHelper.GetDataSizeByTypeCode(typeCode);
                else
                    dataSize = data.EquipTask.ReqParam.RawDataSize;

                var parcel = new byte[dataSize];
                // RawDataType is used as the byte offset of the value after the response data
                // start position.
                Array.Copy(data.ResponseData, VsprocDriverConstants.VSP_RESPONSE_DATA_POS + data.EquipTask.ReqParam.RawDataType, parcel, 0, dataSize);

                switch (data.EquipTask.ReqParam.Format)
                {
                    case FORMAT_TOTALFLOATS: // потребление подачи воды + потребление обратки воды (по двум параметрам)
                        // Reversing all eight bytes swaps which float comes first, but since the
                        // two are added the order does not change the sum; the parcel must hold at
                        // least 8 bytes.
                        Array.Reverse(parcel);
                        value = (double)BitConverter.ToSingle(parcel, 0) + (double)BitConverter.ToSingle(parcel, 4);
                        break;
                    case FORMAT_SWTCHERSTATE: // состояние ключа функции измерения
                        // Here the bytes are not reversed, and bit 9 of the word is shifted down
                        // so the value is 0 or 1.
                        value = ((BitConverter.ToUInt32(parcel, 0) & 0x00000200) >> 9);
                        break;
                    // Serial numbers are decoded in the reply's byte order without reversing.
                    case DriverBaseValues.FORMAT_SERIALNUMBER:
                        value = parcel.GetRawDataValue(0, typeCode);
                        break;
                    default:
                        Array.Reverse(parcel);
                        value = parcel.GetRawDataValue(0, typeCode);
                        break;
                }
            }

            // A missing measure unit is an error even when the value was decoded.
            var measurUnitInfo = GetMeasureUnitInfo(data);
            if (measurUnitInfo == null)
            {
                data.Error = ErrorEnum.VSP_INTG_MUNIT_NOT_DEFINED; // не определена единица измерения
                return string.Empty;
            }
            // общий формат строки ответа это первым идет значение "value", затем "\t" и последним - единица измерения MeasurUnitInfo
            return $"{ConvertDataValueToStrValue(value, true)}\t{measurUnitInfo.MeasureUnitToString()}";
        }

        //****************************************************************
        private DateTime GetParsedDateTime(ProcessResponseData data)
        {
            // Reads the date from the same RawDataType offset after the response data start as
            // other parameters.
            var pos = data.EquipTask.ReqParam.RawDataType + VsprocDriverConstants.VSP_RESPONSE_DATA_POS;
            DateTime result = DateTime.MinValue;

            // These formats store six binary bytes (year offset from 2000, month, day, hour,
            // minute, second); any other format is parsed from text through GetStringParam.
            if (data.EquipTask.ReqParam.Format == VsprocDriverConstants.VSP_PARAM_VALUE_FORMAT_DATETIMEASCII ||
                data.EquipTask.ReqParam.Format == VsprocDriverConstants.VSP_PARAM_ARCHIVE ||
                data.EquipTask.ReqParam.Format == VsprocDriverConstants.VSP_PARAM_VALUE_FORMAT_HOURARCHIVE)
            {
                int year = data.ResponseData[pos];
                int month = data.ResponseData[pos + 1];
                int day = data.ResponseData[pos + 2];
                int hour = data.ResponseData[pos + 3];
                int min = data.ResponseData[pos + 4];
                int sec = data.ResponseData[pos + 5];
                try
                {
                    // An impossible date sets TIME_PARSE_FAILED and leaves MinValue, which callers
                    // test for.
                    result = new DateTime(2000 + year, month, day, hour, min, sec);
                }
                catch
                {
                    data.Error = ErrorEnum.VSP_INTG_TIME_PARSE_FAILED; // не удалось преобразовать дату
                }
            }
            else if (!DateTime.TryParse(GetStringParam(data), out result))
                data.Error = ErrorEnum.VSP_INTG_TIME_PARSE_FAILED; // не удалось преобразовать дату

            return result;
        }

        //****************************************************************
        private string GetSoftwareInfo(ProcessResponseData data)
        {
            // The major number is the byte at the parameter offset and the minor number the byte
            // before it.
            var pos = data.EquipTask.ReqParam.RawDataType + VsprocDriverConstants.VSP_RESPONSE_DATA_POS;
            int major = data.ResponseData[pos];
            int minor = data.ResponseData[pos - 1];
            // Returns an already-framed string, e.g. major 5 and minor 3 give a tab, "05.03", a
            // tab, "-" and a form feed, so callers do not pass it through SetFrames.
            return string.Format("\t{0:D2}.{1:D2}\t-\u000C", major, minor);
        }

        //****************************************************************
        private string GetStringParam(ProcessResponseData data)
        {
            // RawDataSize bytes at the parameter offset are read as text; NUL padding becomes
            // spaces, so the result keeps its full length.
            int size = data.EquipTask.ReqParam.RawDataSize;
            byte[] parcel = new byte[size];
            Array.Copy(data.ResponseData, VsprocDriverConstants.VSP_RESPONSE_DATA_POS + data.EquipTask.ReqParam.RawDataType, parcel, 0, size);

#pragma warning disable SYSLIB0001 // Тип или член устарел
            // Code page 1251 is the Windows Cyrillic single-byte encoding, one character per byte.
            return Encoding.GetEncoding(1251).GetString(parcel, 0, parcel.Length).Replace("\0", " ");
#pragma warning restore SYSLIB0001 // Тип или член устарел
        }

    }
}
