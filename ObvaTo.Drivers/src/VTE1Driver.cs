/*
 * Builds request frames for a group of devices chosen by EquipTypeCode and decodes their answers,
 * on top of GallezaModBusRTUDriver. OnProcessRequest writes a length byte, a subnet byte, two
 * bus-address bytes, a function byte and a zero checksum byte, and FillArchiveRequest supplies
 * that header for archive reads. OnProcessResponse either decodes one current value or drives a
 * staged archive search. A structure request first reads the ring pointer. Then stage 1 reads the
 * newest record time, stage 2 the oldest, and stage 3 walks slots until a record time matches the
 * requested row. The VTETagInfo kept in EquipTask.Tag carries slot numbers and times between these
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// The subnet-address table keyed by EquipTypeCode is written out twice, in OnProcessRequest
    /// and in FillArchiveRequest, so a new device code must be added to both.
    /// </summary>
    public class VTE1Driver : GallezaModBusRTUDriver
    {
        public VTE1Driver(EquipTypeInfo equipTypeInfo, VTEProtocol VTEProtocol) :
        base(equipTypeInfo, VTEProtocol)
        {
        }

        /// <summary>
        /// Fills data.RequestData and data.Error. OnProcessResponse also calls it after changing
        /// Stage or the slots in Tag, so the function-3 frame built here depends on the current
        /// Stage.
        /// </summary>
        protected override void OnProcessRequest(ProcessRequestData data)
        {
            var request = new List<byte>();
            // Stays 0 when EquipTypeCode is null or matches none of the nine codes below.
            int subNetWorkAddress = 0;

            // Вычисляем адрес в подсети устройства
            if ((int?)data.EquipTask.ReqParam.EquipTypeCode == 217)
            {
                subNetWorkAddress = 225;
            }
            else if ((int?)data.EquipTask.ReqParam.EquipTypeCode == 230)
            {
                subNetWorkAddress = 227;
            }
            else if ((int?)data.EquipTask.ReqParam.EquipTypeCode == 235)
            {
                subNetWorkAddress = 229;
            }
            else if ((int?)data.EquipTask.ReqParam.EquipTypeCode == 233)
            {
                subNetWorkAddress = 234;
            }
            else if ((int?)data.EquipTask.ReqParam.EquipTypeCode == 234)
            {
                subNetWorkAddress = 235;
            }
            else if ((int?)data.EquipTask.ReqParam.EquipTypeCode == 227)
            {
                subNetWorkAddress = 236;
            }
            else if ((int?)data.EquipTask.ReqParam.EquipTypeCode == 232)
            {
                subNetWorkAddress = 237;
            }
            else if ((int?)data.EquipTask.ReqParam.EquipTypeCode == 229)
            {
                subNetWorkAddress = 238;
            }
            else if ((int?)data.EquipTask.ReqParam.EquipTypeCode == 231)
            {
                subNetWorkAddress = 239;
            }

            // Function 0 with Property 4 sends zero for both the subnet and the bus address, so
            // this frame does not depend on the device's configured address.
            if (data.EquipTask.ReqParam.FunctionNumber == 0 
                && data.EquipTask.ReqParam.Property == 4)
            {
                // The first byte equals the whole frame length including the trailing checksum
                // byte: five header bytes plus one checksum make 6, and FillArchiveRequest uses 8
                // when it adds two offset bytes.
                request.Add(0x06); // Длина адреса устройства
                request.Add(0x00);  // Адрес устройства в подсети
                request.Add(0x00); // Адрес устройства в подсети
                request.Add(0x00); // Адрес контроллера в основной сети
                request.Add((byte)data.EquipTask.ReqParam.FunctionNumber); // Адрес данных устройства
            }
            else if (data.EquipTask.ReqParam.FunctionNumber != 3)
            {
                request.Add(0x06); // Длина адреса устройства
                request.Add((byte)subNetWorkAddress);  // Адрес устройства в подсети
                
                // The bus address goes low byte first, so 300 becomes 0x2C then 0x01; only bits 0
                // to 15 survive the byte casts.
                var address = Convert.ToInt32(data.EquipTask.Equip.EquipDef.BusAddress);
                request.Add((byte)(address & 0xFF)); // Адрес устройства в подсети
                request.Add((byte)(address >> 8));
                request.Add((byte)data.EquipTask.ReqParam.FunctionNumber); // Адрес данных устройства
            }
            else if (data.EquipTask.ReqParam.FunctionNumber == 3)
            {
                // The structure request is only built at Stage 0. Every other function-3 request
                // needs ArrayFormat Format6_6, otherwise it is refused with BAD_GETFILE_REQUEST.
                if (IsGetArchiveStructure(data) && data.EquipTask.Stage == 0)
                {
                    if (!FillArchiveRequest(data, request))
                    {
                        data.Error = ErrorEnum.BAD_GETFILE_REQUEST;
                        return;
                    }
                }
                else if (data.EquipTask.ReqParam.ArrayFormat == (int)DataFormatEnum.Format6_6)
                {
                    if (!FillArchiveRequest(data, request))
                    {
                        data.Error = ErrorEnum.BAD_GETFILE_REQUEST;
                        return;
                    }
                }
                else
                {
                    data.Error = ErrorEnum.BAD_GETFILE_REQUEST;
                    return;
                }
            }

            request.Add(0x00); // Контрольная сумма - равна нулю, заполняем позже
            // RequestData is replaced only here; the error paths above return before it is
            // touched.
            data.RequestData = new byte[request.Count];
            request.CopyTo(data.RequestData);
            data.Error = ErrorEnum.Ok;
        }

        /// <summary>
        /// Sets data.Value, data.Error and data.TableKey. For function 3 it may instead advance
        /// Stage and call OnProcessRequest to queue the next read, returning with the Error that
        /// call set. Other function numbers decode one value and format it with its measure unit.
        /// </summary>
        protected override void OnProcessResponse(ProcessResponseData data)
        {
            var fieldValues = string.Empty;
            object rawData = null;
            // Payload without the five-byte prefix and the trailing checksum; see GetClearedData.
            var clearedData = GetClearedData(data);
            ushort timestampHours = 0;
            ushort timestampDays = 0;
            var rowOffset = 0;

            // Offset into the raw response, used only by functions 0, 1, 5 and 21; defaults to 0.
            if(data.EquipTask.ReqParam.RawDataOffset != null)
            {
                rowOffset  = (int)data.EquipTask.ReqParam.RawDataOffset;
            }

            if (data.EquipTask.ReqParam.FunctionNumber == 3)
            {
                // Tag carries one VTETagInfo across all stages of an archive read. It is created
                // only once and is then reused by FillArchiveRequest and GetParsedFileArchive.
                if (data.EquipTask.Tag == null)
                {
                    data.EquipTask.Tag = new VTETagInfo();
                }
                var vteTagInfo = (VTETagInfo)data.EquipTask.Tag;
                
                // Structure answer: the oldRecord slot number is read from the payload, at an
                // offset and width that depend on the device group and on ParamNumber 1500, 1501
                // or 1502. A ParamNumber with no branch leaves rawData null, and
                // Convert.ToInt32(null) yields 0.
                if (IsGetArchiveStructure(data))
                {
                    fieldValues = DriverHelper.SetFramesAndJoin(GetFieldNameStrings(data, false));

                    if ((int?)data.EquipTask.ReqParam.EquipTypeCode == 217 ||
                        (int?)data.EquipTask.ReqParam.EquipTypeCode == 230 ||
                        (int?)data.EquipTask.ReqParam.EquipTypeCode == 235 )
                    {
                        if (data.EquipTask.ReqParam.ParamNumber == 1500)
                        {
                            rawData = ObvaTo.VspCommonHelper.GetRawDataValue(clearedData, 0, TypeCode.Int16);
                        }
                        else
                        {
                            rawData = ObvaTo.VspCommonHelper.GetRawDataValue(clearedData, 2, TypeCode.Byte);
                        }
                    }
                    else if ((int?)data.EquipTask.ReqParam.EquipTypeCode == 233 ||
                        (int?)data.EquipTask.ReqParam.EquipTypeCode == 234 ||
                        (int?)data.EquipTask.ReqParam.EquipTypeCode == 227 ||
                        (int?)data.EquipTask.ReqParam.EquipTypeCode == 232 ||
                        (int?)data.EquipTask.ReqParam.EquipTypeCode == 229 ||
                        (int?)data.EquipTask.ReqParam.EquipTypeCode == 231)
                    {
                        if (data.EquipTask.ReqParam.ParamNumber == 1500)
                        {
                            rawData = ObvaTo.VspCommonHelper.GetRawDataValue(clearedData, 0, TypeCode.Int16);
                        }
                        else if (data.EquipTask.ReqParam.ParamNumber == 1501)
                        {
                            rawData = ObvaTo.VspCommonHelper.GetRawDataValue(clearedData, 2, TypeCode.Int16);
                        }
                        else if (data.EquipTask.ReqParam.ParamNumber == 1502)
                        {
                            rawData = ObvaTo.VspCommonHelper.GetRawDataValue(clearedData, 4, TypeCode.Int16);
                        }
                    }

                    // oldRecord is the oldest slot of a ring of archiveSize slots, and lastRecord
                    // is the slot just before it, wrapping. With ArrayCount 1080, pointer 0 gives
                    // lastRecord 1079 and pointer 37 gives 36.
                    vteTagInfo.oldRecord = Convert.ToInt32(rawData); 
                    vteTagInfo.archiveSize = data.EquipTask.ReqParam.ArrayCount;
                    if (vteTagInfo.oldRecord == 0)
                    {
                        vteTagInfo.lastRecord = data.EquipTask.ReqParam.ArrayCount - 1;
                    }
                    else
                    {
                        vteTagInfo.lastRecord = vteTagInfo.oldRecord - 1;
                    }


                    // For hourly archives of codes 217 and 230, oldRecord moves to the start of
                    // the next group of 8 slots, after lastRecord has been set. So 37 becomes 40
                    // and 40 becomes 48. A result past archiveSize - 1 wraps to 0, so with size
                    // 1080, 1075 becomes 1080 and then 0.
                    if (data.EquipTask.TableInfo.GetArchiveType() == ArchiveTypeEnum.Hour)
                    {
                        if ((int?)data.EquipTask.ReqParam.EquipTypeCode == 217 || (int?)data.EquipTask.ReqParam.EquipTypeCode == 230 )
                        {
                            var groupNumber = vteTagInfo.oldRecord / 8;
                            vteTagInfo.oldRecord = (groupNumber + 1) * 8;
                            if (vteTagInfo.oldRecord > vteTagInfo.archiveSize - 1)
                            {
                                vteTagInfo.oldRecord = 0;
                            }
                        }
                    }

                    data.EquipTask.Tag = vteTagInfo;
                    // Only 217 and 230 leave the structure step at Stage 1; for the other codes
                    // Stage is unchanged. In both cases the field-name list becomes this call's
                    // Value.
                    if ((int?)data.EquipTask.ReqParam.EquipTypeCode == 217 || (int?)data.EquipTask.ReqParam.EquipTypeCode == 230)
                    {
                        data.EquipTask.Stage++;
                    }
                }
                else
                {
                    // The stage-0 answer to the function-20 request is not read. The next request
                    // fetches the lastRecord slot.
                    if (data.EquipTask.Stage == 0)
                    {
                        data.EquipTask.Stage++;
                        OnProcessRequest(data);
                        return;
                    }
                    else if(data.EquipTask.Stage == 1)
                    {
                        // Record-time offsets in the payload differ per group: 40/41 for 217,
                        // 32/33 for 230, 155/156 for 235, and 209/210 for the six others. Codes
                        // 235 and the six others read the hour byte for every ParamNumber, but the
                        // hours are only added when ParamNumber is 1500. An unlisted code leaves
                        // both parts 0.
                        if ((int?)data.EquipTask.ReqParam.EquipTypeCode == 217)
                        {
                            if (data.EquipTask.ReqParam.ParamNumber == 1500)
                            {
                                timestampHours = Convert.ToUInt16(ObvaTo.VspCommonHelper.GetRawDataValue(clearedData, 40, TypeCode.Byte));
                            }
                            else
                            {
                                timestampHours = 0;
                            }
                            timestampDays = Convert.ToUInt16(ObvaTo.VspCommonHelper.GetRawDataValue(clearedData, 41, TypeCode.UInt16));
                        } 
                        else if ((int?)data.EquipTask.ReqParam.EquipTypeCode == 230)
                        {
                            if (data.EquipTask.ReqParam.ParamNumber == 1500)
                            {
                                timestampHours = Convert.ToUInt16(ObvaTo.VspCommonHelper.GetRawDataValue(clearedData, 32, TypeCode.Byte));
                            }
                            else
                            {
                                timestampHours = 0;
                            }
                            timestampDays = Convert.ToUInt16(ObvaTo.VspCommonHelper.GetRawDataValue(clearedData, 33, TypeCode.UInt16));
                        }
                        else if ((int?)data.EquipTask.ReqParam.EquipTypeCode == 235)
                        {
                            timestampHours = Convert.ToUInt16(ObvaTo.VspCommonHelper.GetRawDataValue(clearedData, 155, TypeCode.Byte));
                            timestampDays = Convert.ToUInt16(ObvaTo.VspCommonHelper.GetRawDataValue(clearedData, 156, TypeCode.UInt16));
                        }
                        else if ((int?)data.EquipTask.ReqParam.EquipTypeCode == 233 ||
                        (int?)data.EquipTask.ReqParam.EquipTypeCode == 234 ||
                        (int?)data.EquipTask.ReqParam.EquipTypeCode == 227 ||
                        (int?)data.EquipTask.ReqParam.EquipTypeCode == 232 ||
                        (int?)data.EquipTask.ReqParam.EquipTypeCode == 229 ||
                        (int?)data.EquipTask.ReqParam.EquipTypeCode == 231)
                        {
                            timestampHours = Convert.ToUInt16(ObvaTo.VspCommonHelper.GetRawDataValue(clearedData, 209, TypeCode.Byte));
                            timestampDays = Convert.ToUInt16(ObvaTo.VspCommonHelper.GetRawDataValue(clearedData, 210, TypeCode.UInt16));
                        }

                        if (data.EquipTask.ReqParam.ParamNumber == 1500)
                        {
                            // Record times count days, plus hours for ParamNumber 1500, from
                            // 1999-12-31 UTC. Days 1 is 2000-01-01, and days 366 with hours 5 is
                            // 2000-12-31 05:00.
                            vteTagInfo.lastRecordDateTime = new DateTime(1999, 12, 31, 0, 0, 0, 0, DateTimeKind.Utc).AddDays(timestampDays).AddHours(timestampHours);
                        }
                        else
                        {
                            vteTagInfo.lastRecordDateTime = new DateTime(1999, 12, 31, 0, 0, 0, 0, DateTimeKind.Utc).AddDays(timestampDays);
                        }

                        // FillDateTimeFromTimestamp gives curTime for comparison with the row key.
                        // A row later than the newest record gets a no-data row, and the search
                        // ends.
                        FillDateTimeFromTimestamp(data, vteTagInfo.lastRecordDateTime, out DateTime curTime);

                        if (data.EquipTask.RowKey.GetTime() > curTime)
                        {
                            data.Value = DriverHelper.SetFramesAndJoin(GetStringsNoData(data.EquipTask));

                            data.Error = ErrorEnum.Ok;
                            data.TableKey = data.EquipTask.RowKey;

                            return;
                        }

                        // The next request reads the oldRecord slot.
                        data.EquipTask.Stage++;
                        OnProcessRequest(data);
                        return;
                    }
                    else if(data.EquipTask.Stage == 2)
                    {
                        // An empty payload leaves both time parts at 0 and is caught by the
                        // empty-slot check below.
                        if (clearedData.Length != 0)
                        {
                            if ((int?)data.EquipTask.ReqParam.EquipTypeCode == 217)
                            {
                                if (data.EquipTask.ReqParam.ParamNumber == 1500)
                                {
                                    timestampHours = Convert.ToUInt16(ObvaTo.VspCommonHelper.GetRawDataValue(clearedData, 40, TypeCode.Byte));
                                }
                                else
                                {
                                    timestampHours = 0;
                                }
                                timestampDays = Convert.ToUInt16(ObvaTo.VspCommonHelper.GetRawDataValue(clearedData, 41, TypeCode.UInt16));
                            }
                            else if ((int?)data.EquipTask.ReqParam.EquipTypeCode == 230)
                            {
                                if (data.EquipTask.ReqParam.ParamNumber == 1500)
                                {
                                    timestampHours = Convert.ToUInt16(ObvaTo.VspCommonHelper.GetRawDataValue(clearedData, 32, TypeCode.Byte));
                                }
                                else
                                {
                                    timestampHours = 0;
                                }
                                timestampDays = Convert.ToUInt16(ObvaTo.VspCommonHelper.GetRawDataValue(clearedData, 33, TypeCode.UInt16));
                            }
                            else if ((int?)data.EquipTask.ReqParam.EquipTypeCode == 235)
                            {
                                timestampHours = Convert.ToUInt16(ObvaTo.VspCommonHelper.GetRawDataValue(clearedData, 155, TypeCode.Byte));
                                timestampDays = Convert.ToUInt16(ObvaTo.VspCommonHelper.GetRawDataValue(clearedData, 156, TypeCode.UInt16));
                            }
                            else if ((int?)data.EquipTask.ReqParam.EquipTypeCode == 233 ||
                            (int?)data.EquipTask.ReqParam.EquipTypeCode == 234 ||
                            (int?)data.EquipTask.ReqParam.EquipTypeCode == 227 ||
                            (int?)data.EquipTask.ReqParam.EquipTypeCode == 232 ||
                            (int?)data.EquipTask.ReqParam.EquipTypeCode == 229 ||
                            (int?)data.EquipTask.ReqParam.EquipTypeCode == 231)
                            {
                                timestampHours = Convert.ToUInt16(ObvaTo.VspCommonHelper.GetRawDataValue(clearedData, 209, TypeCode.Byte));
                                timestampDays = Convert.ToUInt16(ObvaTo.VspCommonHelper.GetRawDataValue(clearedData, 210, TypeCode.UInt16));
                            }
                        }

                        // An empty answer or days 0xFFFF mean the oldRecord slot holds nothing.
                        // Slot 0 is then read again while still in stage 2. If slot 0 is empty too,
                        // the archive is empty and a no-data row is returned.
                        if (timestampDays == 0xFFFF || clearedData.Length == 0)
                        {
                            if (vteTagInfo.oldRecord == 0)
                            {
                                data.Value = DriverHelper.SetFramesAndJoin(GetStringsNoData(data.EquipTask));

                                data.Error = ErrorEnum.Ok;
                                data.TableKey = data.EquipTask.RowKey;

                                return;
                            }
                            vteTagInfo.oldRecord = 0;
                            OnProcessRequest(data);
                            return;
                        }
                        else
                        {
                            if (data.EquipTask.ReqParam.ParamNumber == 1500)
                            {
                                vteTagInfo.oldRecordDateTime = new DateTime(1999, 12, 31, 0, 0, 0, 0, DateTimeKind.Utc).AddDays(timestampDays).AddHours(timestampHours);
                            }
                            else
                            {
                                vteTagInfo.oldRecordDateTime = new DateTime(1999, 12, 31, 0, 0, 0, 0, DateTimeKind.Utc).AddDays(timestampDays);
                            }

                            // A row older than the oldest record cannot be in the archive, so a
                            // no-data row is returned.
                            FillDateTimeFromTimestamp(data, vteTagInfo.oldRecordDateTime, out DateTime prevTime);
                            if (prevTime > data.EquipTask.RowKey.GetTime())
                            {
                                data.Value = DriverHelper.SetFramesAndJoin(GetStringsNoData(data.EquipTask));

                                data.Error = ErrorEnum.Ok;
                                data.TableKey = data.EquipTask.RowKey;

                                return;
                            }

                            // diffTime counts how many archive steps the row lies before the
                            // newest record: hours for ReadCode 0, days for 1, and 30-day months
                            // for 2, each truncated toward zero. Any other ReadCode ends with
                            // BAD_ADDRESS_FORMAT and an empty Value.
                            int diffTime = 0;
                            var time = vteTagInfo.lastRecordDateTime - data.EquipTask.RowKey.GetTime();

                            switch (data.EquipTask.ReqParam.ReadCode)
                            {
                                case 0:
                                    diffTime = (int)time.TotalHours;
                                    break;
                                case 1:
                                    diffTime = (int)time.TotalDays;
                                    break;
                                case 2:
                                    diffTime = time.Days / 30;
                                    break;
                                default:
                                    data.Value = string.Empty;
                                    data.Error = ErrorEnum.BAD_ADDRESS_FORMAT;
                                    return;
                            }

                            // The step count becomes a slot by stepping back from lastRecord
                            // around the ring. With archiveSize 1080, lastRecord 36 and oldRecord
                            // 37, 10 steps give slot 26, while 40 steps give -4 and then 1076. A
                            // wrapped slot below oldRecord is raised to oldRecord, and a result
                            // above archiveSize falls back to oldRecord.
                            diffTime = vteTagInfo.lastRecord - diffTime;
                            if (diffTime < 0)
                            {
                                var prevOffset = vteTagInfo.archiveSize + diffTime;

                                if (prevOffset < vteTagInfo.oldRecord)
                                {
                                    prevOffset = vteTagInfo.oldRecord;
                                }
                                vteTagInfo.offset = prevOffset;
                            }
                            else if (diffTime > vteTagInfo.archiveSize)
                            {
                                vteTagInfo.offset = vteTagInfo.oldRecord;
                            }
                            else
                            {
                                vteTagInfo.offset = diffTime;
                            }

                            // Stage 3 requests the slot in offset; GetParsedFileArchive then
                            // corrects it one slot at a time.
                            data.EquipTask.Stage++;
                            OnProcessRequest(data);
                            return;
                        }
                    }
                    else if(data.EquipTask.Stage == 3)
                    {
                        // Both bounds are checked again on every stage-3 answer, using the times
                        // stored in stages 1 and 2.
                        FillDateTimeFromTimestamp(data, vteTagInfo.lastRecordDateTime, out DateTime curTime);
                        FillDateTimeFromTimestamp(data, vteTagInfo.oldRecordDateTime, out DateTime prevTime);
                        if (data.EquipTask.RowKey.GetTime() > curTime || prevTime > data.EquipTask.RowKey.GetTime())
                        {
                            data.Value = DriverHelper.SetFramesAndJoin(GetStringsNoData(data.EquipTask));

                            data.Error = ErrorEnum.Ok;
                            data.TableKey = data.EquipTask.RowKey;

                            return;
                        }
                        // When the joined text is blank, stage 3 is requested again at whatever
                        // offset GetParsedFileArchive left in Tag.
                        fieldValues = DriverHelper.SetFramesAndJoin(GetParsedFileArchive(data));

                        if (fieldValues.IsNullOrWhiteSpace())
                        {
                            OnProcessRequest(data);
                            return;

                        }

                    }
                }
                // Reached after the structure step, after a stage-3 answer with text, or for a
                // Stage above 3 with an empty value.
                data.Value = fieldValues;

                data.Error = ErrorEnum.Ok;
                data.TableKey = data.EquipTask.RowKey;

                return;
            }
            else if (data.EquipTask.ReqParam.FunctionNumber == 0  ||
                     data.EquipTask.ReqParam.FunctionNumber == 1 ||
                     data.EquipTask.ReqParam.FunctionNumber == 5    ||
                     data.EquipTask.ReqParam.FunctionNumber == 21)
            {

                // RawDataType and DataType hold TypeCode values. An Empty raw type leaves rawData
                // null, and the call ends with BAD_FORMAT.
                var requestDataType = (TypeCode)data.EquipTask.ReqParam.RawDataType;
                var requestReturnDataType = (TypeCode)data.EquipTask.ReqParam.DataType;

                // These reads use the raw response, so rowOffset counts from its first byte,
                // unlike the function 3 and 17 paths, which read the cleared payload.
                if (requestDataType != TypeCode.Empty)
                {
                    // Measure unit 31 with a string result reads a day byte, then a month byte, so
                    // 5 and 3 give "05-03".
                    if (requestReturnDataType == TypeCode.String && data.EquipTask.ReqParam.MeasureUnitCode == 31)
                    {
                        var day = ObvaTo.VspCommonHelper.GetRawDataValue(data.ResponseData, rowOffset, TypeCode.Byte);
                        var month = ObvaTo.VspCommonHelper.GetRawDataValue(data.ResponseData, rowOffset + 1, TypeCode.Byte);
                        rawData = string.Format("{0:D2}-{1:D2}", day, month);
                    }
                    else
                    {
                        rawData = ObvaTo.VspCommonHelper.GetRawDataValue(data.ResponseData, rowOffset, requestDataType);
                    }
                }
            }
            else if (data.EquipTask.ReqParam.FunctionNumber == 17)
            {
                // ReadCode 35 is a time stamp: a seconds byte at 0, minutes as Int16 at 1 and days
                // as Int16 at 3, counted from 1999-12-31 UTC. So days 1, minutes 90 and seconds 5
                // give 2000-01-01 01:30:05. ReadCode 36 is an Int16 at 5 divided by 100, so 2345
                // gives 23.45. Any other ReadCode leaves rawData null.
                switch (data.EquipTask.ReqParam.ReadCode)
                {
                    case 35:
                        var seconds = ObvaTo.VspCommonHelper.GetRawDataValue(clearedData, 0, TypeCode.Byte);
                        var minutes = ObvaTo.VspCommonHelper.GetRawDataValue(clearedData, 1, TypeCode.Int16);
                        var days = ObvaTo.VspCommonHelper.GetRawDataValue(clearedData, 3, TypeCode.Int16);

                        var dateTime = new DateTime(1999, 12, 31, 0, 0, 0, 0, DateTimeKind.Utc);
                        dateTime = dateTime.AddDays(Convert.ToInt32(days));
                        dateTime = dateTime.AddMinutes(Convert.ToInt32(minutes));
                        dateTime = dateTime.AddSeconds(Convert.ToInt32(seconds));

                        rawData = dateTime;
                        break;
                    case 36:
                        rawData = Convert.ToInt32(ObvaTo.VspCommonHelper.GetRawDataValue(clearedData, 5, TypeCode.Int16)) / 100.0;
                        break;
                }
            }

            // Also reached for function numbers with no branch above, since rawData is still null.
            if (rawData == null)
            {
                data.Error = ErrorEnum.BAD_FORMAT;
                return;
            }

            var equipMUInfo = GetMeasureUnitInfo(data);
            if (equipMUInfo == null)
            {
                data.Error = ErrorEnum.BAD_EQUIPMEASUREUNITCODE;
                return;
            }

            // An AlgorithmCode with no entry in algorithmFuncs leaves the value as decoded.
            if (algorithmFuncs.ContainsKey(data.EquipTask.ReqParam.AlgorithmCode))
            {
                rawData = algorithmFuncs[data.EquipTask.ReqParam.AlgorithmCode](rawData);
            }

            // The value and its unit are joined by a tab before framing.
            fieldValues = DriverHelper.SetFrames(string.Format("{0}\t{1}",
                ConvertDataValueToStrValue(rawData, true),
                MeasureUnitHelper.MeasureUnitToString(equipMUInfo)));

            data.Value = fieldValues;

            data.Error = ErrorEnum.Ok;
            data.TableKey = data.EquipTask.RowKey;
        }

        /// <summary>
        /// Response byte 0 is its total length. The payload starts after five bytes and stops
        /// before the final checksum byte, so a length of 20 keeps bytes 5 to 18, which is 14
        /// bytes. A length of 6 or less gives an empty array, which stage 2 treats as an empty
        /// slot.
        /// </summary>
        internal override byte[] GetClearedData(ProcessResponseData data)
        {
            return data.ResponseData
                .Skip(5)               //Вырезаем из ответа мусорные символы
                .Take(data.ResponseData[0] - 6)//Длна ответа за вычетом контрольной суммы
                .ToArray();
        }
        
        /// <summary>
        /// Appends the archive part of a function-3 frame; the caller adds the checksum byte. At a
        /// Stage above 0 it reads the VTETagInfo that an earlier response stored in Tag.
        /// </summary>
        private bool FillArchiveRequest(ProcessRequestData data, List<byte> request)
        {
            int subNetWorkAddress = 0;

            // Вычисляем адрес в подсети устройства
            if ((int?)data.EquipTask.ReqParam.EquipTypeCode == 217)
            {
                subNetWorkAddress = 225;
            }
            else if ((int?)data.EquipTask.ReqParam.EquipTypeCode == 230)
            {
                subNetWorkAddress = 227;
            }
            else if ((int?)data.EquipTask.ReqParam.EquipTypeCode == 235)
            {
                subNetWorkAddress = 229;
            }
            else if ((int?)data.EquipTask.ReqParam.EquipTypeCode == 233)
            {
                subNetWorkAddress = 234;
            }
            else if ((int?)data.EquipTask.ReqParam.EquipTypeCode == 234)
            {
                subNetWorkAddress = 235;
            }
            else if ((int?)data.EquipTask.ReqParam.EquipTypeCode == 227)
            {
                subNetWorkAddress = 236;
            }
            else if ((int?)data.EquipTask.ReqParam.EquipTypeCode == 232)
            {
                subNetWorkAddress = 237;
            }
            else if ((int?)data.EquipTask.ReqParam.EquipTypeCode == 229)
            {
                subNetWorkAddress = 238;
            }
            else if ((int?)data.EquipTask.ReqParam.EquipTypeCode == 231)
            {
                subNetWorkAddress = 239;
            }
            // Stage 0 sends function 21 for the structure request and 20 otherwise, with no slot
            // number. Later stages send function 3 plus a two-byte slot number.
            if (IsGetArchiveStructure(data) && data.EquipTask.Stage == 0)
            {
                request.Add(0x06); // Длина адреса устройства
                request.Add((byte)subNetWorkAddress);  // Адрес устройства в подсети

                var address = Convert.ToInt32(data.EquipTask.Equip.EquipDef.BusAddress);
                request.Add((byte)(address & 0xFF)); // Адрес устройства в подсети
                request.Add((byte)(address >> 8));

                request.Add(21); // Адрес устройста в основной
            }
            else if (data.EquipTask.Stage == 0)
            {
                request.Add(0x06); // Длина адреса устройства
                request.Add((byte)subNetWorkAddress);  // Адрес устройства в подсети

                var address = Convert.ToInt32(data.EquipTask.Equip.EquipDef.BusAddress);
                request.Add((byte)(address & 0xFF)); // Адрес устройства в подсети
                request.Add((byte)(address >> 8));

                request.Add(20); // Адрес устройста в основной
            }
            else
            {
                var archiveTagInfo = (VTETagInfo)data.EquipTask.Tag;

                request.Add(0x08); // Длина адреса устройства
                request.Add((byte)subNetWorkAddress);  // Адрес устройства в подсети

                var address = Convert.ToInt32(data.EquipTask.Equip.EquipDef.BusAddress);
                request.Add((byte)(address & 0xFF)); // Адрес устройства в подсети
                request.Add((byte)(address >> 8));

                request.Add(3); // Адрес устройста в основной

                // Stage 1 reads lastRecord, stage 2 oldRecord and stage 3 offset; any other Stage
                // reads slot 0.
                var offset = 0;
                if (data.EquipTask.Stage == 1)
                {
                    offset = archiveTagInfo.lastRecord;
                }
                else if (data.EquipTask.Stage == 2)
                {
                    offset = archiveTagInfo.oldRecord;
                }
                else if (data.EquipTask.Stage == 3)
                {
                    offset = archiveTagInfo.offset;
                }

                // The slot number goes low byte first, and the top bits of the high byte carry the
                // ParamNumber choice: none for 1500, 0x80 for 1501 and 0xC0 otherwise. Slot 1076
                // (0x434) is sent as 0x34 followed by 0x04, 0x84 or 0xC4. Slots must stay below
                // 0x4000 to keep the flag bits separate.
                request.Add((byte)(offset & 0xFF));
                if (data.EquipTask.ReqParam.ParamNumber == 1500)
                {
                    request.Add((byte)((offset >> 8)));
                }
                else if (data.EquipTask.ReqParam.ParamNumber == 1501)
                {
                    request.Add((byte)((offset >> 8) | 0x80));
                }
                else
                {
                    request.Add((byte)((offset >> 8) | 0xC0));
                }
            }

            return true;
        }


        /// <summary>
        /// Decodes one stage-3 record and moves the offset in Tag for the next read. A match yields
        /// the record time as dd.MM.yyyy HH:mm:ss, then one value per remaining table field that
        /// has both DataTypeRealDevice and StoreNatural. A row before the record yields no-data
        /// strings, and a row after it yields null.
        /// </summary>
        protected IEnumerable<string> GetParsedFileArchive(ProcessResponseData data)
        {
            var result = new List<string>();

            List<TableFieldInfo> defTableFields = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(
                field => field.DataTypeRealDevice != null && field.StoreNatural != null)
                .ToList();

            var archiveTagInfo = (VTETagInfo)data.EquipTask.Tag;
            var clearedData = GetClearedData(data);
            ushort timestampHours = 0;
            ushort timestampDays = 0;

            // These are the same per-group time offsets as in OnProcessResponse, and the two must
            // be kept in step.
            if ((int?)data.EquipTask.ReqParam.EquipTypeCode == 217)
            {
                if (data.EquipTask.ReqParam.ParamNumber == 1500)
                {
                    timestampHours = Convert.ToUInt16(ObvaTo.VspCommonHelper.GetRawDataValue(clearedData, 40, TypeCode.Byte));
                }
                else
                {
                    timestampHours = 0;
                }
                timestampDays = Convert.ToUInt16(ObvaTo.VspCommonHelper.GetRawDataValue(clearedData, 41, TypeCode.UInt16));
            }
            else if ((int?)data.EquipTask.ReqParam.EquipTypeCode == 230)
            {
                if (data.EquipTask.ReqParam.ParamNumber == 1500)
                {
                    timestampHours = Convert.ToUInt16(ObvaTo.VspCommonHelper.GetRawDataValue(clearedData, 32, TypeCode.Byte));
                }
                else
                {
                    timestampHours = 0;
                }
                timestampDays = Convert.ToUInt16(ObvaTo.VspCommonHelper.GetRawDataValue(clearedData, 33, TypeCode.UInt16));
            }
            else if ((int?)data.EquipTask.ReqParam.EquipTypeCode == 235)
            {
                timestampHours = Convert.ToUInt16(ObvaTo.VspCommonHelper.GetRawDataValue(clearedData, 155, TypeCode.Byte));
                timestampDays = Convert.ToUInt16(ObvaTo.VspCommonHelper.GetRawDataValue(clearedData, 156, TypeCode.UInt16));
            }
            else if ((int?)data.EquipTask.ReqParam.EquipTypeCode == 233 ||
                (int?)data.EquipTask.ReqParam.EquipTypeCode == 234 ||
                (int?)data.EquipTask.ReqParam.EquipTypeCode == 227 ||
                (int?)data.EquipTask.ReqParam.EquipTypeCode == 232 ||
                (int?)data.EquipTask.ReqParam.EquipTypeCode == 229 ||
                (int?)data.EquipTask.ReqParam.EquipTypeCode == 231)
            {
                timestampHours = Convert.ToUInt16(ObvaTo.VspCommonHelper.GetRawDataValue(clearedData, 209, TypeCode.Byte));
                timestampDays = Convert.ToUInt16(ObvaTo.VspCommonHelper.GetRawDataValue(clearedData, 210, TypeCode.UInt16));
            }

            DateTime prevTime;
            if (data.EquipTask.ReqParam.ParamNumber == 1500)
            {
                prevTime = new DateTime(1999, 12, 31, 0, 0, 0, 0, DateTimeKind.Utc).AddDays(timestampDays).AddHours(timestampHours);
            }
            else
            {
                prevTime = new DateTime(1999, 12, 31, 0, 0, 0, 0, DateTimeKind.Utc).AddDays(timestampDays);
            }
            result.Add(prevTime.ToString("dd.MM.yyyy HH:mm:ss"));

            FillDateTimeFromTimestamp(data, prevTime, out DateTime curTime);

            // Если запрашиваемое время меньше, чем полученное от прибора, то это значит, что в запрашиваемое время значение не опрашивалось.
            // Возвращаем пустые строки, но НЕ инкрементируем счетчик в теге.
            if (data.EquipTask.RowKey.GetTime() < curTime)
            {
                // Stepping back wraps from slot 0 to archiveSize - 1.
                archiveTagInfo.offset--;
                if (archiveTagInfo.offset < 0)
                {
                    archiveTagInfo.offset = archiveTagInfo.archiveSize - 1;
                }
                return GetStringsNoData(data.EquipTask);
            }
            else if (data.EquipTask.RowKey.GetTime() > curTime)
            {
                // A row newer than this record moves offset one slot forward, wrapping to 0, and
                // returns null so that the caller requests again.
                archiveTagInfo.offset++;
                if (archiveTagInfo.offset > archiveTagInfo.archiveSize - 1)
                {
                    archiveTagInfo.offset = 0;
                }
                return null;
            }

            object dataObj;

            // Index 0 is skipped because the record-time string added above already holds the
            // first place in the result.
            for (var dataIndex = 1; dataIndex < defTableFields.Count; dataIndex++)
            {
                dataObj = GetFileDataFieldValue(ref data, defTableFields[dataIndex]);
                result.Add(ConvertDataValueToStrValue(dataObj, true));
            }

            // After a match, offset moves one slot back, wrapping from 0 to archiveSize - 1, so
            // the next stage-3 read starts at the preceding slot.
            archiveTagInfo.offset--;
            if (archiveTagInfo.offset < 0)
            {
                archiveTagInfo.offset = archiveTagInfo.archiveSize - 1;
            }
            return result;
        }

        /// <summary>
        /// Field offsets count from the start of the raw response, so 5 is subtracted to index the
        /// cleared payload; offset 12 reads from payload byte 7. The slice goes to
        /// GetNormalSizeBuffer with its type code's size, and is then decoded from position 0.
        /// </summary>
        protected object GetFileDataFieldValue(ref ProcessResponseData data, TableFieldInfo fieldInfo)
        {
            var fieldData = new byte[fieldInfo.DataTypeRealDevice.Size];
            var clearedData = GetClearedData(data);
            Array.Copy(clearedData, fieldInfo.DataTypeRealDevice.Offset - 5, fieldData, 0, fieldInfo.DataTypeRealDevice.Size);

            var fieldTypeCode = Type.GetTypeCode(fieldInfo.DataTypeRealDevice.Type);
            fieldData = GetNormalSizeBuffer(fieldData, fieldTypeCode.GetDataSizeByTypeCode());

            return ObvaTo.VspCommonHelper.GetRawDataValue(fieldData, 0, fieldTypeCode);
        }
    }
}
