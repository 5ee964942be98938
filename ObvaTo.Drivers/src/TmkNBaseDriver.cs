/*
 * Turns equipment tasks into request frames and decodes the device's replies, both for single
 * parameters and for dated archive records, on top of the Modbus RTU base driver. Each task starts
 * at stage 0 with a fixed probe whose reply is discarded. Later stages send either the parameter's
 * function number or an archive read whose slot number is derived from the device clock. Archive
 * reads are driven by state kept in a TmkNTagInfo on EquipTask.Tag: a structure read captures the
 * device time, then each row is fetched by computed slot, by bisection or by a scan toward older
 * slots, with one retry per mismatch. When another round trip is needed, reply handlers re-issue
 * the request through OnProcessRequest, and derived drivers supply the archive date and body
 * parsers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ObvaTo.Data;
using System.Linq;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Derived drivers supply the record date check and the hourly and daily body parsers; request
    /// building, reply validation and the archive search are shared here.
    /// </summary>
    public abstract class TmkNBaseDriver : GallezaModBusRTUDriver
    {
        /// <summary>
        /// GetParsedParam dereferences this for its algorithm lookup, and nothing here assigns it,
        /// so a derived driver has to set it before a plain parameter reply is parsed.
        /// </summary>
        protected TmkNBaseHelper TmkNBaseHelper;

        /// <summary>
        /// Reads the record's own timestamp from TempData. Callers treat a false return
        /// differently: the hourly path records an error, daily direct reads switch to bisection,
        /// bisection moves its older bound, and the scan reports no data.
        /// </summary>
        protected abstract bool TryParseArchiveDate(ProcessResponseData data, out DateTime archiveDate);

        /// <summary>
        /// Returns the value strings that follow the date column of an archive row; within this
        /// class it is reached only after the record's date matched the row key.
        /// </summary>
        protected abstract IEnumerable<string> ParseHourlyArchive(ProcessResponseData data);

        protected abstract IEnumerable<string> ParseDailyArchive(ProcessResponseData data);

        public TmkNBaseDriver(EquipTypeInfo equipTypeInfo) : base(equipTypeInfo, Protocols.ModBusRTU)
        {
        }

        /// <summary>
        /// Picks the body parser by function code: 0x53 selects hourly and 0x52 selects daily, the
        /// same codes GetArchiveRecordIndex and FillRequestReadArchive test. Any other code records
        /// an error and yields the no-data strings.
        /// </summary>
        protected virtual IEnumerable<string> GetParsedArchiveBody(ProcessResponseData data)
        {
            if (data.EquipTask.ReqParam.FunctionNumber == 0x53)
            {
                return ParseHourlyArchive(data);
            }
            else if (data.EquipTask.ReqParam.FunctionNumber == 0x52)
            {
                return ParseDailyArchive(data);
            }

            data.Error = ErrorEnum.reqParamFunctionNumberIsIncorrect;
            return GetStringsNoData(data.EquipTask);
        }

        /// <summary>
        /// Assembles the frame in a list: a leading 0x00, the body for the current stage, then two
        /// zero bytes. RequestData is written only when no step reported an error.
        /// </summary>
        protected override void OnProcessRequestReadInternal(ProcessRequestData data)
        {
            var request = new List<byte>();
            request.Add(0x00);

            // The whole stage-0 frame is 00 06 00 03 00 00 00 00. OnProcessResponse does not parse
            // its reply and only moves the task on to stage 1.
            if (data.EquipTask.Stage == 0)
            {
                // stage==0 => get vers protokol
                request.Add(0x06);
                request.Add(0x00);
                request.Add(0x03);
                request.Add(0);
                request.Add(0);
            }
            else
            {
                // ArrayFormat 63 marks an archive parameter. Every other parameter sends only its
                // function number, for example 00 11 00 00 for function 0x11.
                if (data.EquipTask.ReqParam.ArrayFormat == 63)
                {
                    ProcessArchiveRequest(data, request);
                    // Archive request building reports failures through data.Error, so the
                    // half-built frame is dropped and RequestData is not written.
                    if (data.Error != ErrorEnum.Unknown && data.Error != ErrorEnum.Ok)
                    {
                        return;
                    }
                }
                else
                {
                    request.Add((byte)data.EquipTask.ReqParam.FunctionNumber);
                }
            }

            request.Add(0);
            request.Add(0);

            data.RequestData = new byte[request.Count];
            request.CopyTo(data.RequestData);

            data.Error = ErrorEnum.Ok;
        }

        /// <summary>
        /// A structure request is the single byte 0x50; otherwise a record read is appended. Any
        /// failure inside FillRequestReadArchive is reported as outOfRangeWriting, which replaces
        /// whatever more specific code it had set.
        /// </summary>
        protected virtual void ProcessArchiveRequest(ProcessRequestData data, List<byte> request)
        {
            if (IsGetArchiveStructure(data))
            {
                request.Add(0x50);
                return;
            }

            if (!FillRequestReadArchive(data, request))
            {
                data.Error = ErrorEnum.outOfRangeWriting;
                return;
            }
        }


        /// <summary>
        /// Converts the distance between the device clock and the row time into an archive slot,
        /// after truncating both to the hour or to midnight. Slot 0 is the period just before the
        /// device's current one, and larger slots are older. Example: device 14:35 and row 12:10
        /// give 14:00 - 12:00 = 2 hours, so slot 1; a row inside the device's current hour gives
        /// -1.
        /// </summary>
        private int GetArchiveRecordIndex(ProcessRequestData data, DateTime deviceTime, DateTime targetTime)
        {
            if (data.EquipTask.ReqParam.FunctionNumber == 0x53) // hourly archive
            {
                deviceTime = new DateTime(deviceTime.Year, deviceTime.Month, deviceTime.Day, deviceTime.Hour, 0, 0);
                targetTime = new DateTime(targetTime.Year, targetTime.Month, targetTime.Day, targetTime.Hour, 0, 0);
                return Convert.ToInt32((deviceTime - targetTime).TotalHours - 1);
            }

            if (data.EquipTask.ReqParam.FunctionNumber == 0x52) // daily archive
            {
                deviceTime = new DateTime(deviceTime.Year, deviceTime.Month, deviceTime.Day, 0, 0, 0);
                targetTime = new DateTime(targetTime.Year, targetTime.Month, targetTime.Day, 0, 0, 0);
                return Convert.ToInt32((deviceTime - targetTime).TotalDays - 1);
            }

            // Reached only for a function code other than the two archive codes. The 0 returned
            // carries no meaning, so callers test data.Error first.
            data.Error = ErrorEnum.reqParamFunctionNumberIsIncorrect;
            return 0;
        }

        /// <summary>
        /// Appends the archive read body: function code, the 16-bit slot with its low byte first,
        /// then the fixed flag 0x01. Example: hourly slot 300 (0x012C) gives 53 2C 01 01, framed as
        /// 00 53 2C 01 01 00 00.
        /// </summary>
        protected override bool FillRequestReadArchive(ProcessRequestData data, List<byte> request)
        {
            if (data.EquipTask.Tag == null || !(data.EquipTask.Tag is TmkNTagInfo))
            {
                data.Error = ErrorEnum.tagIsIncorrect;
                return false;
            }

            byte HourFlag = 0x01;

            TmkNTagInfo tagInfo = (TmkNTagInfo)data.EquipTask.Tag;
            short ArchiveRecordIndex;

            // A pending retry reads slot 0 in place of the target. GetParsedArchive only validates
            // the reply to that read, then clears NeedRetry and requests the real slot again.
            if (tagInfo.NeedRetry)
            {
                ArchiveRecordIndex = 0;
            }
            else if (data.EquipTask.ReqParam.FunctionNumber == 0x53) // hourly archive
            {
                int hourlyRecordIndex = GetArchiveRecordIndex(data, tagInfo.DeviceTime, data.EquipTask.RowKey.GetTime());

                if (data.Error != ErrorEnum.Unknown && data.Error != ErrorEnum.Ok)
                {
                    return false;
                }
                else if (hourlyRecordIndex < 0 || hourlyRecordIndex >= data.EquipTask.TableInfo.MaxRowCount)
                {
                    hourlyRecordIndex = 0x7fff;
                }

                ArchiveRecordIndex = (short)hourlyRecordIndex;
            }
            else if (data.EquipTask.ReqParam.FunctionNumber == 0x52) // daily archive
            {
                if (tagInfo.SearchAlgorithm == 0)
                {
                    int dailyRecordIndex = GetArchiveRecordIndex(data, tagInfo.DeviceTime, data.EquipTask.RowKey.GetTime());

                    if (data.Error != ErrorEnum.Unknown && data.Error != ErrorEnum.Ok)
                    {
                        return false;
                    }
                    else if (dailyRecordIndex < 0 || dailyRecordIndex >= data.EquipTask.TableInfo.MaxRowCount)
                    {
                        dailyRecordIndex = 0x7fff;
                    }

                    ArchiveRecordIndex = (short)dailyRecordIndex;
                }
                else if (tagInfo.SearchAlgorithm == 1) // first stage search
                {
                    // Bisection probe at the midpoint of the bounds, which start at MaxRowCount
                    // and 0. Example with 100 rows: the first probe is 50, then 75 if that record
                    // was newer than the row, or 25 if it was older.
                    ArchiveRecordIndex = (short)((tagInfo.LeftIndex + tagInfo.RightIndex) / 2);
                }
                else if (tagInfo.SearchAlgorithm == 2) // second stage search
                {
                    // Scan mode reads the slot held in SearchIndex, which the reply handler moves
                    // forward one slot at a time.
                    ArchiveRecordIndex = tagInfo.SearchIndex;
                }
                else
                {
                    data.Error = ErrorEnum.incorrectRequest;
                    return false;
                }
            }
            else
            {
                data.Error = ErrorEnum.reqParamFunctionNumberIsIncorrect;
                return false;
            }


            request.Add((byte)data.EquipTask.ReqParam.FunctionNumber);
            request.Add((byte)(ArchiveRecordIndex & 0xff));
            request.Add((byte)(ArchiveRecordIndex >> 8));
            request.Add(HourFlag);
            return true;
        }

        /// <summary>
        /// Handles every reply. A stage-0 reply is not inspected: the stage moves to 1 and the real
        /// request is sent. Archive replies go through GetParsedArchive, and other replies are
        /// validated, copied into TempData and decoded by format. Value and TableKey are set only
        /// when no error was recorded.
        /// </summary>
        protected override void OnProcessResponse(ProcessResponseData data)
        {
            string textValue = string.Empty;

            if (data.EquipTask.Stage == 0)
            {
                data.EquipTask.Stage = 1;
                OnProcessRequest(data);
                return;
            }

            if (data.EquipTask.ReqParam.ArrayFormat == 63)
            {
                textValue = DriverHelper.SetFramesAndJoin(GetParsedArchive(data));
            }
            else
            {
                if (!CheckInputPacket(data))
                {
                    return;
                }

                if (!FillTempData(data))
                {
                    return;
                }

                if (data.EquipTask.ReqParam.RawDataSize == 0)
                {
                    data.Error = ErrorEnum.formatIsIncorrect;
                    return;
                }

                // Function 0x11 is read as version text; other functions are dispatched by format.
                if (data.EquipTask.ReqParam.FunctionNumber == 0x11)
                {
                    textValue = DriverHelper.SetFrames(GetEquipVersion(data));
                }
                else if (data.EquipTask.ReqParam.Format == 100)
                {
                    byte[] buffer = GetBufferStandartParam(data);
                    // The five payload bytes are handed to GetDateTimeFromBCD last byte first, so
                    // the helper's argument order decides which byte is which field.
                    DateTime dateTime = DriverStandartBaseValues.GetDateTimeFromBCD(buffer[4], buffer[3], buffer[2], buffer[1], buffer[0]);
                    textValue = DriverHelper.SetFrames(ConvertDataValueToStrValue(dateTime, true));
                }
                else if (data.EquipTask.ReqParam.Format == FORMAT_USER_SERIAL_NUMBER)
                {
                    textValue = DriverHelper.SetFrames(GetTimeSpanStringFromBCD(data));
                }
                else
                {
                    textValue = DriverHelper.SetFrames(GetParsedParam(data));
                }
            }

            // If any decoder above recorded an error, Value stays unset and that error code is
            // kept.
            if (data.Error != ErrorEnum.Ok && data.Error != ErrorEnum.Unknown)
            {
                return;
            }

            data.TableKey = data.EquipTask.RowKey;
            data.Value = textValue;
            data.Error = ErrorEnum.Ok;
        }

        /// <summary>
        /// Validates a plain reply header. A set high bit in the function byte marks an exception,
        /// with its code in byte 2. Code 0x06 re-sends the request while Stage is at most 7, so
        /// from stage 1 there are up to seven repeats (stages 2 to 8) before it becomes an error.
        /// Other codes map to incorrectRequest plus the code. A good reply resets Stage to 1, which
        /// restarts the repeat count.
        /// </summary>
        private bool CheckInputPacket(ProcessResponseData data)
        {
            if ((data.ResponseData[1] & 0x80) > 0)
            {
                if (data.ResponseData[2] == 0x06 && data.EquipTask.Stage <= 7)
                {
                    data.EquipTask.Stage++;
                    OnProcessRequest(data);

                    return false;
                }

                data.Error = (ErrorEnum)(ErrorEnum.incorrectRequest + data.ResponseData[2]);
                return false;
            }
            else if (data.ResponseData[1] != data.EquipTask.RequestData[1])
            {
                data.Error = ErrorEnum.requestFunctionCodeDoesNotMatchReply;
                return false;
            }

            data.EquipTask.Stage = 1;
            return true;
        }

        /// <summary>
        /// Copies the payload into TempData: byte 2 holds its length and the payload starts at byte
        /// 3. Example: the reply 00 11 04 A B C D leaves TempData = A B C D. Offsets used later,
        /// such as ReadCode and the archive date bytes, count from the start of this payload.
        /// </summary>
        private bool FillTempData(ProcessResponseData data)
        {
            data.EquipTask.TempData.Clear();
            data.EquipTask.TempData.AddRange(data.ResponseData.Skip(3).Take(data.ResponseData[2]));

            return true;
        }

        /// <summary>
        /// Checks that the row's slot, computed the same way as for the request, falls inside the
        /// table. The hourly path uses it to answer with no-data strings for rows outside the
        /// archive.
        /// </summary>
        private bool IsEntersTheBorders(ProcessResponseData data)
        {
            if (data.EquipTask.Tag == null || !(data.EquipTask.Tag is TmkNTagInfo))
            {
                data.Error = ErrorEnum.tagIsIncorrect;
                return false;
            }

            TmkNTagInfo tagInfo = (TmkNTagInfo)data.EquipTask.Tag;

            int archiveRecordIndex = GetArchiveRecordIndex(data, tagInfo.DeviceTime, data.EquipTask.RowKey.GetTime());
            if (data.Error != ErrorEnum.Unknown && data.Error != ErrorEnum.Ok)
            {
                return false;
            }

            return archiveRecordIndex >= 0 && archiveRecordIndex < data.EquipTask.TableInfo.MaxRowCount;
        }

        /// <summary>
        /// Each call handles one archive reply and ends in one of three ways. It may return a
        /// finished row (date string plus body), or it may return the no-data strings. Otherwise it
        /// updates the TmkNTagInfo on EquipTask.Tag, calls OnProcessRequest for another read, and
        /// returns an empty list.
        /// </summary>
        protected override IEnumerable<string> GetParsedArchive(ProcessResponseData data)
        {
            List<string> result = new List<string>();
            // This fresh instance is used only by the structure branch; every other branch
            // replaces it with the instance already on the Tag.
            TmkNTagInfo tagInfo = new TmkNTagInfo();

            if (IsGetArchiveStructure(data)) // C0
            {
                if (!CheckInputPacket(data))
                {
                    return result;
                }

                if (!FillTempData(data))
                {
                    return result;
                }

                byte[] buffer = data.EquipTask.TempData.Skip(1).Take(5).ToArray(); // Отсекается цифра сообщающая нам о текущей архиве, часы, мин, сек, день, месяц.
                // The five BCD bytes are passed last to first. The resulting device clock is the
                // reference point for every later slot computation.
                tagInfo.DeviceTime = DriverStandartBaseValues.GetDateTimeFromBCD(buffer[4], buffer[3], buffer[2], buffer[1], buffer[0]);
                // The bisection bounds cover the whole table: LeftIndex is the older end
                // (MaxRowCount) and RightIndex is slot 0. HaveRetries allows one retry on the
                // first mismatch.
                tagInfo.LeftIndex = (short)data.EquipTask.TableInfo.MaxRowCount;
                tagInfo.RightIndex = 0;
                tagInfo.HaveRetries = true;

                data.EquipTask.Tag = tagInfo;
                // The structure reply produces the field-name header row rather than data.
                result = GetFieldNameStrings(data, true).ToList();
            }
            else // C1
            {

                if (data.EquipTask.Tag == null || !(data.EquipTask.Tag is TmkNTagInfo))
                {
                    data.Error = ErrorEnum.incorrectRequest;
                    return result;
                }

                tagInfo = (TmkNTagInfo)data.EquipTask.Tag;

                // Second half of a retry. The slot-0 reply is only validated, then both flags are
                // cleared, so the original slot is read once more and a second mismatch no longer
                // retries.
                if (tagInfo.NeedRetry && tagInfo.HaveRetries) // # 1
                {
                    if (!CheckInputPacket(data))
                    {
                        return result;
                    }

                    if (!FillTempData(data))
                    {
                        return result;
                    }

                    tagInfo.NeedRetry = false;
                    tagInfo.HaveRetries = false;
                    data.EquipTask.Tag = tagInfo;
                    OnProcessRequest(data);
                    return result;
                }
                else if (data.EquipTask.ReqParam.FunctionNumber == 0x53) // hourly archive (C2)
                {
                    if (!CheckInputPacket(data))
                    {
                        return result;
                    }

                    // Rows outside the table were requested as slot 0x7fff, and their reply is not
                    // decoded.
                    if (!IsEntersTheBorders(data))
                    {
                        return GetStringsNoData(data.EquipTask);
                    }

                    if (!FillTempData(data))
                    {
                        return result;
                    }

                    DateTime deviceTime;
                    if (!TryParseArchiveDate(data, out deviceTime))
                    {
                        data.Error = ErrorEnum.tagIsIncorrect;
                        return result;
                    }
                    DateTime recordTime = new DateTime(deviceTime.Year, deviceTime.Month, deviceTime.Day, deviceTime.Hour, 0, 0);

                    // The record's date, truncated to the hour, must equal the row key. A match
                    // re-arms HaveRetries for the next mismatch.
                    if (data.EquipTask.RowKey.GetTime() == recordTime) // # 2
                    {
                        tagInfo.NeedRetry = false;
                        tagInfo.HaveRetries = true;

                        result.Add(deviceTime.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));
                        result.AddRange(GetParsedArchiveBody(data));
                    }
                    else if (tagInfo.HaveRetries) // # 3
                    {
                        // A first mismatch triggers the slot-0 retry. A mismatch after that retry
                        // falls to the branch below and is an error for hourly rows.
                        tagInfo.NeedRetry = true;
                        data.EquipTask.Tag = tagInfo;
                        OnProcessRequest(data);
                        return result;
                    }
                    else // # 4
                    {
                        data.Error = ErrorEnum.incorrectRequest;
                        return result;
                    }
                }
                else if (data.EquipTask.ReqParam.FunctionNumber == 0x52) // daily archive
                {
                    if (tagInfo.SearchAlgorithm == 0) // (C3)
                    {
                        // A row later than the device clock has a negative computed slot, so it
                        // was sent as 0x7fff. That reply is ignored and the scan starts at slot 0.
                        if (data.EquipTask.RowKey.GetTime() > tagInfo.DeviceTime) // # 5
                        {
                            tagInfo.SearchIndex = 0;
                            tagInfo.SearchAlgorithm = 2;
                            data.EquipTask.Tag = tagInfo;
                            OnProcessRequest(data);
                            return result;
                        }

                        if (!CheckInputPacket(data))
                        {
                            return result;
                        }

                        if (!FillTempData(data))
                        {
                            return result;
                        }

                        DateTime deviceTime;
                        // An unreadable record at the computed slot falls back to bisection over
                        // the whole table.
                        if (!TryParseArchiveDate(data, out deviceTime)) // # 6
                        {
                            tagInfo.SearchAlgorithm = 1;
                            data.EquipTask.Tag = tagInfo;
                            OnProcessRequest(data);
                            return result;
                        }
                        DateTime recordTime = new DateTime(deviceTime.Year, deviceTime.Month, deviceTime.Day, 0, 0, 0);

                        if (data.EquipTask.RowKey.GetTime() == recordTime) // # 7
                        {
                            tagInfo.NeedRetry = false;
                            tagInfo.HaveRetries = true;

                            tagInfo.SearchAlgorithm = 2;
                            // After a direct hit, the scan continues from the next older slot,
                            // which the following scan-mode request reads.
                            tagInfo.SearchIndex = (short)
                                    (GetArchiveRecordIndex(data, tagInfo.DeviceTime, data.EquipTask.RowKey.GetTime()) + 1);

                            result.Add(deviceTime.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));
                            result.AddRange(GetParsedArchiveBody(data));
                        }
                        else if (tagInfo.HaveRetries) // # 8
                        {
                            tagInfo.NeedRetry = true;
                            data.EquipTask.Tag = tagInfo;
                            OnProcessRequest(data);
                            return result;
                        }
                        else if (data.EquipTask.RowKey.GetTime() > tagInfo.DeviceTime) // # 9
                        {
                            tagInfo.SearchIndex = 0;
                            tagInfo.SearchAlgorithm = 2;
                            data.EquipTask.Tag = tagInfo;
                            OnProcessRequest(data);
                            return result;
                        }
                        else // # 10
                        {
                            // A mismatch after the retry is spent searches the table by bisection
                            // instead.
                            tagInfo.SearchAlgorithm = 1;
                            data.EquipTask.Tag = tagInfo;
                            OnProcessRequest(data);
                            return result;
                        }
                    }
                    else if (tagInfo.SearchAlgorithm == 1) // (C4)
                    {
                        if (!CheckInputPacket(data))
                        {
                            return result;
                        }

                        if (!FillTempData(data))
                        {
                            return result;
                        }

                        // Bounds one apart end the bisection, and the scan then starts at
                        // RightIndex, the newer bound. The reply just read is not decoded.
                        if (tagInfo.LeftIndex - tagInfo.RightIndex <= 1) // # 11
                        {
                            tagInfo.SearchIndex = tagInfo.RightIndex;
                            tagInfo.SearchAlgorithm = 2;
                            data.EquipTask.Tag = tagInfo;
                            OnProcessRequest(data);
                            return result;
                        }

                        // Recomputed exactly as FillRequestReadArchive did, with the bounds
                        // unchanged since, so it names the slot this reply came from.
                        short searchIndex = (short)((tagInfo.LeftIndex + tagInfo.RightIndex) / 2);

                        DateTime deviceTime;
                        if (!TryParseArchiveDate(data, out deviceTime)) // #12
                        {
                            // An unreadable slot is handled like a record older than the row: the
                            // older bound moves in to the probe.
                            tagInfo.LeftIndex = searchIndex;
                            data.EquipTask.Tag = tagInfo;
                            OnProcessRequest(data);
                            return result;
                        }

                        DateTime recordTime = new DateTime(deviceTime.Year, deviceTime.Month, deviceTime.Day, 0, 0, 0);

                        if (data.EquipTask.RowKey.GetTime() == recordTime) // # 13
                        {
                            tagInfo.NeedRetry = false;
                            tagInfo.HaveRetries = true;
                            tagInfo.SearchAlgorithm = 2;
                            // A bisection hit enters scan mode at this same slot, whereas a direct
                            // hit stores the slot after it.
                            tagInfo.SearchIndex = searchIndex;

                            result.Add(deviceTime.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));
                            result.AddRange(GetParsedArchiveBody(data));
                        }
                        else
                        {
                            // A mismatch first costs one retry through slot 0. The bounds move
                            // only after the retried read disagrees again, and HaveRetries is
                            // re-armed for the next probe.
                            if (tagInfo.HaveRetries) // # 14
                            {
                                tagInfo.NeedRetry = true;
                            }
                            else if (data.EquipTask.RowKey.GetTime() < recordTime) // # 15
                            {
                                // The record is newer than the row, so the row lies at higher
                                // slots and the newer bound rises to the probe.
                                tagInfo.RightIndex = searchIndex;
                                tagInfo.HaveRetries = true;
                            }
                            else // #16
                            {
                                tagInfo.LeftIndex = searchIndex;
                                tagInfo.HaveRetries = true;
                            }

                            data.EquipTask.Tag = tagInfo;
                            OnProcessRequest(data);
                            return result;
                        }
                    }
                    else if (tagInfo.SearchAlgorithm == 2) // (17)
                    {
                        // Checked before the reply is examined: running past the table ends the
                        // scan with no data.
                        if (tagInfo.SearchIndex >= data.EquipTask.TableInfo.MaxRowCount) // # 18
                        {
                            return GetStringsNoData(data.EquipTask);
                        }
                        else if (tagInfo.SearchIndex < 0) // # 19
                        {
                            // The reply to a negative slot is discarded, and the scan restarts at
                            // slot 0.
                            tagInfo.SearchIndex = 0;
                            data.EquipTask.Tag = tagInfo;
                            OnProcessRequest(data);
                            return result;
                        }

                        if (!CheckInputPacket(data)) // # 20
                        {
                            return result;
                        }

                        if (!FillTempData(data))
                        {
                            return result;
                        }

                        DateTime deviceTime;
                        // In scan mode, an unreadable slot means there is no record for this row.
                        if (!TryParseArchiveDate(data, out deviceTime))
                        {
                            return GetStringsNoData(data.EquipTask);
                        }

                        DateTime recordTime = new DateTime(deviceTime.Year, deviceTime.Month, deviceTime.Day, 0, 0, 0);

                        if (data.EquipTask.RowKey.GetTime() == recordTime)
                        {
                            // On a match, the next scan read starts one slot older.
                            tagInfo.SearchIndex++;
                            tagInfo.NeedRetry = false;
                            tagInfo.HaveRetries = true;

                            result.Add(deviceTime.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));
                            result.AddRange(GetParsedArchiveBody(data));
                        }
                        else if (tagInfo.HaveRetries) // #23
                        {
                            tagInfo.NeedRetry = true;
                            data.EquipTask.Tag = tagInfo;
                            OnProcessRequest(data);
                            return result;
                        }
                        else if (data.EquipTask.RowKey.GetTime() < recordTime) // #24
                        {
                            // The record is still newer than the row, so the scan steps one slot
                            // older and reads again.
                            tagInfo.SearchIndex++;
                            tagInfo.HaveRetries = true;
                            data.EquipTask.Tag = tagInfo;
                            OnProcessRequest(data);
                            return result;
                        }
                        else // #25
                        {
                            // The record is already older than the row, so the row has no record.
                            // SearchIndex stays on this slot, so the next scan read returns to it.
                            tagInfo.HaveRetries = true;
                            data.EquipTask.Tag = tagInfo;
                            return GetStringsNoData(data.EquipTask);
                        }
                    }
                }
                else
                {
                    data.Error = ErrorEnum.reqParamFunctionNumberIsIncorrect;
                    return result;
                }
            }

            // Only finished rows and the structure header reach here. Rewriting the Tag matters
            // for the structure branch, where tagInfo is a new instance.
            data.Error = ErrorEnum.Ok;

            data.EquipTask.Tag = tagInfo;
            return result;
        }

        /// <summary>
        /// Cuts the parameter bytes out of TempData, with ReadCode as the byte offset and
        /// RawDataSize as the length. Example: ReadCode 2 and size 4 over payload A B C D E F give
        /// C D E F. ToArray returns a new array, so callers that reverse or mask the result leave
        /// TempData intact. A short payload yields fewer bytes than requested.
        /// </summary>
        protected virtual byte[] GetBufferStandartParam(ProcessResponseData data)
        {
            int requestSize = data.EquipTask.ReqParam.RawDataSize;
            if (requestSize == 0)
            {
                data.Error = ErrorEnum.formatIsIncorrect;
                return new byte[0];
            }

            return data.EquipTask.TempData
                    .Skip(data.EquipTask.ReqParam.ReadCode)
                    .Take(requestSize)
                    .ToArray();
        }

        /// <summary>
        /// Extracts a bit field from the byte at offset ReadCode. RawDataType is the position of
        /// the lowest bit and RawDataSize is the width, and together they may not exceed 8.
        /// </summary>
        protected virtual byte GetBufferPartByteParam(ProcessResponseData data)
        {
            if (data.EquipTask.ReqParam.RawDataSize == 0)
            {
                data.Error = ErrorEnum.formatIsIncorrect;
                return 0;
            }

            int shiftLeft = data.EquipTask.ReqParam.RawDataType;
            int size = data.EquipTask.ReqParam.RawDataSize;

            if ((shiftLeft + size) > 8)
            {
                data.Error = ErrorEnum.typeParamSizeIsIncorrect;
                return 0;
            }

            // The left shift pushes the bits above the field out, the inner byte cast discards
            // what spilled past bit 7, and the right shift brings the field down to bit 0.
            // Example: byte 0xB6 at position 2 with width 3: 0xB6 << 3 truncates to 0xB0, and >> 5
            // gives 5, the value of bits 4..2.
            return (byte)((byte)(data.EquipTask.TempData[data.EquipTask.ReqParam.ReadCode] << (8 - size - shiftLeft)) >> (8 - size));
        }

        /// <summary>
        /// Returns the first parameter byte as a decimal string.
        /// </summary>
        protected virtual string GetProtocolVersion(ProcessResponseData data)
        {
            return GetBufferStandartParam(data)[0].ToString();
        }

        /// <summary>
        /// Decodes RawDataSize bytes with the system default encoding and strips NUL padding.
        /// </summary>
        protected virtual string GetStringParam(ProcessResponseData data)
        {
            byte[] buffer = GetBufferStandartParam(data);
            return Encoding.Default.GetString(buffer, 0, data.EquipTask.ReqParam.RawDataSize).Replace("\0", "");
        }

        /// <summary>
        /// Needs exactly four bytes. Byte 0 is BCD-decoded and added as is, while bytes 1 to 3 are
        /// reversed, decoded by GetIntFromBCD and multiplied by 60. Example: if bytes 1 to 3 decode
        /// to 123 and byte 0 is 0x15, the value is 123 * 60 + 15 = 7395, returned with a tab and
        /// the unit name.
        /// </summary>
        protected virtual string GetTimeSpanStringFromBCD(ProcessResponseData data)
        {
            byte[] buffer = GetBufferStandartParam(data);
            if (buffer.Length != 4)
            {
                data.Error = ErrorEnum.typeParamIsIncorrect;
                return string.Empty;
            }

            byte[] buffer2 = new byte[3];
            Array.Copy(buffer, 1, buffer2, 0, 3);

            Array.Reverse(buffer2);

            int value = GetIntFromBCD(buffer2) * 60 + BitwiseHelper.BcdToDec(buffer[0]);

            MeasureUnitInfo measureUnitInfo = GetMeasureUnitInfo(data);
            if (measureUnitInfo == null)
            {
                data.Error = ErrorEnum.measureUnitIsNotSet;
                return string.Empty;
            }

            return string.Format("{0}\t{1}", value.ToString(), measureUnitInfo.Name);
        }

        /// <summary>
        /// Same decoding as GetStringParam, except that it returns an empty string when the payload
        /// is shorter than RawDataSize.
        /// </summary>
        protected override string GetEquipVersion(ProcessResponseData data)
        {
            byte[] buffer = GetBufferStandartParam(data);
            int count = data.EquipTask.ReqParam.RawDataSize;
            if (buffer.Length < count)
            {
                return string.Empty;
            }

            return Encoding.Default.GetString(buffer, 0, count).Replace("\0", "");
        }

        /// <summary>
        /// Hook for derived drivers. A non-null result is used as the raw value and skips the
        /// generic decoding in GetParsedParam, and an error set here aborts the parse.
        /// </summary>
        protected virtual object ParseSpecificParamInternal(ProcessResponseData data)
        {
            return null;
        }

        /// <summary>
        /// Write tasks echo the written value. A read takes its raw value from the hook, from a
        /// format-400 bit field, or as a typed value sized by DataType. It then applies an optional
        /// conversion from algorithmFuncs and returns the value, a tab and the unit name; a missing
        /// unit is an error.
        /// </summary>
        protected override string GetParsedParam(ProcessResponseData data)
        {
            if (data.EquipTask.RequestType == RequestTypeEnum.Write)
            {
                return data.EquipTask.ValueWrite;
            }

            object parsedParam = ParseSpecificParamInternal(data);
            if (data.Error != ErrorEnum.Ok && data.Error != ErrorEnum.Unknown)
            {
                return string.Empty;
            }

            if (parsedParam == null)
            {
                if (data.EquipTask.ReqParam.Format == 400)
                {
                    parsedParam = GetBufferPartByteParam(data);
                }
                else
                {
                    // DataType holds a TypeCode number, and Empty means no type was configured.
                    TypeCode typeCode = (TypeCode)data.EquipTask.ReqParam.DataType;
                    if (typeCode == TypeCode.Empty)
                    {
                        data.Error = ErrorEnum.formatIsIncorrect;
                        return null;
                    }

                    // GetNormalSizeBuffer fits the parameter bytes to the type's size; an empty
                    // result means it could not.
                    byte[] buffer = GetNormalSizeBuffer(
                            GetBufferStandartParam(data), VspCommonHelper.GetDataSizeByTypeCode(typeCode));

                    if (buffer.Length == 0)
                    {
                        data.Error = ErrorEnum.typeParamSizeIsIncorrect;
                        return null;
                    }

                    parsedParam = VspCommonHelper.GetRawDataValue(buffer.ToArray(), 0, (TypeCode)data.EquipTask.ReqParam.DataType);
                }
            }

            if (data.Error != ErrorEnum.Ok && data.Error != ErrorEnum.Unknown)
            {
                return string.Empty;
            }

            if (parsedParam == null)
            {
                data.Error = ErrorEnum.typeParamSizeIsIncorrect;
                return string.Empty;
            }

            MeasureUnitInfo measureUnitInfo = GetMeasureUnitInfo(data);
            if (measureUnitInfo == null)
            {
                data.Error = ErrorEnum.measureUnitIsNotSet;
                return string.Empty;
            }

            // The equipment settings can override the task's algorithm code for this format and
            // channel, and -1 means no override.
            int algorithmCode = TmkNBaseHelper.GetAlgorithmCodeByFlowSensorsGroups(data.EquipTask.Equip.EquipDef.Settings, data.EquipTask.ReqParam.Format, data.EquipTask.ReqParam.ChannelNumber);
            if (algorithmCode == -1)
            {
                algorithmCode = data.EquipTask.ReqParam.AlgorithmCode;
            }

            // Codes with no registered function leave the value unchanged.
            if (algorithmFuncs.ContainsKey(algorithmCode))
            {
                parsedParam = algorithmFuncs[algorithmCode](parsedParam);
            }

            string textValue = ConvertDataValueToStrValue(parsedParam, true);

            return string.Format("{0}\t{1}", textValue, measureUnitInfo.Name);
        }

        /// <summary>
        /// Resolves only unit code 36, from the equipment setting MeasurementUnitOfHeat: "0"
        /// selects the gCal entries and "1" the GigaJoule entries. Parameter 1001 gets the plain
        /// unit and 1002 the per-hour unit. Any other code, parameter or setting value gives null.
        /// </summary>
        protected override MeasureUnitInfo OnGetMeasureUnitInfo(ProcessResponseData data)
        {
            if (data.EquipTask.ReqParam.MeasureUnitCode == 36)
            {
                if (data.EquipTask.Equip.EquipDef.Settings["MeasurementUnitOfHeat"] == null)
                {
                    return null;
                }

                if (data.EquipTask.ReqParam.ParamNumber == 1001)
                {
                    switch (data.EquipTask.Equip.EquipDef.Settings["MeasurementUnitOfHeat"])
                    {
                        case "0":
                            return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.gCalTheDisplay];
                        case "1":
                            return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.GigaJoule];
                        default:
                            return null;
                    }
                }
                else if (data.EquipTask.ReqParam.ParamNumber == 1002)
                {
                    switch (data.EquipTask.Equip.EquipDef.Settings["MeasurementUnitOfHeat"])
                    {
                        case "0":
                            return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.gCalToHour];
                        case "1":
                            return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.GigaJoulePerHour];
                        default:
                            return null;
                    }
                }
            }

            return null;
        }

        protected virtual object ParseBytePartParam(ProcessResponseData data)
        {
            if (data.EquipTask.ReqParam.Format == 401)
            {
                // Format 401 reads a 16-bit word in machine byte order, keeps its low 14 bits,
                // drops the two lowest and divides by 20. On a little-endian machine, bytes 10 27
                // give 0x2710 = 10000, then 2500, then 125.0.
                return ((BitConverter.ToUInt16(GetBufferStandartParam(data), 0) & 0x3FFF) >> 2) / 20.0;
            }
            else if (data.EquipTask.ReqParam.Format == 406)
            {
                byte value = GetBufferPartByteParam(data);
                // Format 406 takes the low five bits plus 4, multiplies by 8 when bit 7 is set,
                // then adds 1. Example: 0x85 gives (5 + 4) * 8 + 1 = 73.
                return ((value & 0x1F) + 4) * Math.Pow(8, (value >> 7)) + 1;
            }
            else if (data.EquipTask.ReqParam.Format == 407)
            {
                byte value = GetBufferPartByteParam(data);

                // Format 407 adds a factor of bits 5-6 plus 1. Example: 0xA5 gives low bits 5 plus
                // 4 = 9, times 8 for bit 7 = 72, times 2 for bits 5-6 = 01, which makes 144, plus
                // 1 = 145.
                return ((value & 0x1F) + 4) * Math.Pow(8, (value >> 7)) * (((value >> 5) & 0x3) + 1) + 1;
            }
            else if (data.EquipTask.ReqParam.Format == 400)
            {
                return GetBufferPartByteParam(data);
            }

            // Any other format is reported as a size error.
            data.Error = ErrorEnum.typeParamSizeIsIncorrect;
            return null;
        }

        /// <summary>
        /// Decodes the identification and compact numeric formats first, then falls back to the
        /// same typed decoding GetParsedParam uses.
        /// </summary>
        protected virtual object ParseNormalParam(ProcessResponseData data)
        {
            byte[] buffer = GetBufferStandartParam(data);

            if (data.EquipTask.ReqParam.Format == FORMAT_GET_SPECIFIC_IDENTIFICATION_OBJECT)
            {
                // The byte order is reversed before GetLongFromBCD reads the digits.
                Array.Reverse(buffer);
                return GetLongFromBCD(buffer);
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_GET_BASIC_REGULAR_DEVICE_IDENTIFICATION)
            {
                // Clearing the high nibble of byte 5 keeps only its low digit in the number; this
                // needs at least six bytes.
                buffer[5] &= 0x0F;
                Array.Reverse(buffer);
                return GetLongFromBCD(buffer);
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_DAY_MONTH)
            {
                // Builds a twelve-bit mantissa from byte 0 and the low nibble of byte 1, scaled by
                // two to the power of byte 1's high nibble. Example: bytes 10 32 give mantissa
                // 0x210 = 528 and exponent 3, so the value is 4224.
                return ((double)((buffer[0]) + ((buffer[1] & 0xF) << 8)) * Math.Pow(2, (buffer[1] & 0xF0) >> 4));
            }

            TypeCode typeCode = (TypeCode)data.EquipTask.ReqParam.DataType;
            if (typeCode == TypeCode.Empty)
            {
                data.Error = ErrorEnum.formatIsIncorrect;
                return null;
            }

            buffer = GetNormalSizeBuffer(buffer, VspCommonHelper.GetDataSizeByTypeCode(typeCode));
            if (buffer.Length == 0)
            {
                data.Error = ErrorEnum.typeParamSizeIsIncorrect;
                return null;
            }

            return VspCommonHelper.GetRawDataValue(buffer.ToArray(), 0, (TypeCode)data.EquipTask.ReqParam.DataType);
        }
    }

    /// <summary>
    /// Archive search state, carried on EquipTask.Tag from a request to its reply and from one
    /// archive read to the next.
    /// </summary>
    public class TmkNTagInfo
    {
        public int ArchiveStage = 0;
        /// <summary>
        /// 0 reads the slot computed from the device clock, 1 bisects between LeftIndex and
        /// RightIndex, and 2 scans from SearchIndex toward older slots. Any other value fails the
        /// request.
        /// </summary>
        public int SearchAlgorithm = 0;
        public short SearchIndex; // из-за int начинает появлятся баг с отправкой запроса (при int - 0x80FF, при short - 0x00FF).
        /// <summary>
        /// Older bound of the bisection, set to MaxRowCount by the structure read; RightIndex is
        /// the newer bound and starts at 0.
        /// </summary>
        public short LeftIndex;
        public short RightIndex;
        /// <summary>
        /// When set, the next archive request reads slot 0 in place of the target slot.
        /// </summary>
        public bool NeedRetry = false;
        /// <summary>
        /// Allows one retry after a mismatched record. It is cleared once the retry's slot-0 read
        /// is answered, and re-armed after a match or after a bound moves.
        /// </summary>
        public bool HaveRetries = false;
        /// <summary>
        /// Device clock taken from the structure reply; every slot number is counted back from it.
        /// </summary>
        public DateTime DeviceTime;
    }
}
