/*
 * Drives a Unimex KPR device. Read requests are built as a frame of a leading 0x10, command,
 * function number, two index bytes and two trailing placeholders, and OnCompleteRequestData then
 * writes the bus address and checksum into that frame. Each response is checked against the
 * function byte of its request and decoded by format: dates, serial numbers, incident times, plain
 * bytes, parameters and archive records. Archive reads keep a ResponseDataUnimexKPR in
 * EquipTask.Tag across calls. A structure request stores the current label index, and later
 * requests count back from it, either by row index or by time from the youngest record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class UnimexKPRDriver : DriverStandartBaseValues
    {
        /// <summary>
        /// These format codes are compared with ReqParam.Format. FORMAT_ARCHIVE selects
        /// ProcessArchiveRequest on the request side and the archive branch of OnProcessResponse.
        /// </summary>
        public const int FORMAT_YEARMONTH = 300;
        public const int FORMAT_INCIDENTSECONDS = 302;
        public const int FORMAT_DATEOFDEFAULTPARAMSORRESET = 303;
        public const int FORMAT_ACCURACYIMP = 304;
        public const int FORMAT_ARCHIVE = 65;

        public UnimexKPRDriver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol) { }

        /// <summary>
        /// Works on a frame already built by OnProcessRequestReadInternal. The address bytes
        /// overwrite the frame from byte 1 onward. GetSum is then called with start 1 and Length −
        /// 3, so it sees the address already in place. Its result overwrites the last sum.Length
        /// bytes, which for a two-byte sum are the two zero placeholders at the end.
        /// </summary>
        protected override void OnCompleteRequestData(ProcessRequestData data)
        {
            byte[] addr = Protocol.GetAddress(Equip.EquipDef.BusAddress);
            Array.Copy(addr, 0, data.RequestData, 1, addr.Length);

            byte[] sum = Protocol.GetSum(ref data.RequestData, 1, data.RequestData.Length - 3);
            Array.Copy(sum, 0, data.RequestData, data.RequestData.Length - sum.Length, sum.Length);
        }

        protected override void OnProcessRequestReadInternal(ProcessRequestData data)
        {
            // For a non-archive read the frame is eight bytes: 10 00 03, the function number, 00
            // 00, and then 00 00 left for the checksum.
            List<byte> request = new List<byte>();
            request.Add(0x10); //destination address
            request.Add(0x0);
            request.Add(0x3); //cmd
            if (data.EquipTask.ReqParam.Format == FORMAT_ARCHIVE)
            {
                ProcessArchiveRequest(data, request);
            }
            else
            {
                request.Add((byte)data.EquipTask.ReqParam.FunctionNumber);
                request.Add(0x0);
                request.Add(0x0);
            }
            request.Add(0x0);
            request.Add(0x0);

            // ProcessArchiveRequest signals failure through data.Error. Only Ok or eReqDataError
            // lets the frame be stored, and either one is then replaced by Ok.
            if (data.Error != ErrorEnum.eReqDataError && data.Error != ErrorEnum.Ok)
                return;

            data.RequestData = new byte[request.Count];
            request.CopyTo(data.RequestData);

            data.Error = ErrorEnum.Ok;
        }

        /// <summary>
        /// Appends the function byte and two archive index bytes. Tag is replaced with a fresh
        /// ResponseDataUnimexKPR when it is missing or of another type, so state from the structure
        /// request survives only while the task keeps its tag.
        /// </summary>
        private void ProcessArchiveRequest(ProcessRequestData data, List<byte> request) 
        {
            if ((data.EquipTask.Tag == null) || (data.EquipTask.Tag.GetType() != typeof(ResponseDataUnimexKPR)))
            {
                data.EquipTask.Tag = new ResponseDataUnimexKPR();
            }

            if(IsGetArchiveStructure(data))
            {
                request.Add((byte)data.EquipTask.ReqParam.FunctionNumber);
                request.Add(0x0);
                request.Add(0x0);
            }
            else if (data.EquipTask.ReqParam.ArrayFormat == 0x3F)
            {
                ResponseDataUnimexKPR tag = (ResponseDataUnimexKPR)data.EquipTask.Tag;

                request.Add((byte)data.EquipTask.ReqParam.FunctionNumber);
                byte[] archIndex;
                // Stage 0 asks for the record at the current label itself, and OnProcessResponse
                // saves that record's date as YoungestRecordDate. Later stages step back by the
                // number of records between the requested time and that date.
                if (data.EquipTask.Stage == 0)
                {
                    archIndex = BitConverter.GetBytes(tag.IndexOfCurrentLabel);
                }
                else
                {
                    int elementOffset = GetCountBetweenArchiveRecords(data, data.EquipTask.RowKey.GetTime(), tag.YoungestRecordDate);

                    // Indices wrap around the archive ring: with MaxRowCount 100, current label 5
                    // and offset 8, the request goes to 100 + 5 − 8 = 97.
                    if (tag.IndexOfCurrentLabel >= elementOffset)
                    {
                        archIndex = BitConverter.GetBytes(tag.IndexOfCurrentLabel - elementOffset);
                    }
                    else
                    {
                        archIndex = BitConverter.GetBytes(data.EquipTask.TableInfo.MaxRowCount + tag.IndexOfCurrentLabel - elementOffset);
                    }
                }
                // Only the two low bytes of the BitConverter result are sent, in the machine's
                // byte order.
                request.Add(archIndex[0]);
                request.Add(archIndex[1]);
            }
            else if (data.EquipTask.ReqParam.ArrayFormat == 0x40)
            {
                ResponseDataUnimexKPR tag = (ResponseDataUnimexKPR)data.EquipTask.Tag;

                if ((data.EquipTask.Tag == null) || (!(data.EquipTask.Tag is ResponseDataUnimexKPR)))
                {
                    data.Error = ErrorEnum.eRequestError;
                    return;
                }

                request.Add((byte)data.EquipTask.ReqParam.FunctionNumber);
                byte[] archIndex;
                // The row-key index n is counted back from the current label with the same wrap,
                // so current 3, n 5 and MaxRowCount 50 give 48.
                if (tag.IndexOfCurrentLabel >= data.EquipTask.RowKey.GetIndex())
                {
                    archIndex = BitConverter.GetBytes(tag.IndexOfCurrentLabel - data.EquipTask.RowKey.GetIndex());
                }
                else
                {
                    archIndex = BitConverter.GetBytes(data.EquipTask.TableInfo.MaxRowCount + tag.IndexOfCurrentLabel - data.EquipTask.RowKey.GetIndex());
                }
                request.Add(archIndex[0]);
                request.Add(archIndex[1]);
            }
            else
            {
                // Any other ArrayFormat leaves the frame without function and index bytes, and the
                // caller then discards it because of this error.
                data.Error = ErrorEnum.eRequestError;
            }
        }

        
        protected override void OnProcessResponse(ProcessResponseData data)
        {
            string strValue = string.Empty;

            int readCode = data.EquipTask.ReqParam.ReadCode;

            // The response is rejected before any decoding if byte 3 is 0x15 or differs from byte
            // 3 of the request that was sent.
            if ((data.ResponseData[3] == 0x15) || (data.ResponseData[3] != data.EquipTask.RequestData[3]))
            {
                data.Error = ErrorEnum.eInvalidResponseData;
                return;
            }

            // DataType 0x10 is decoded as a date. Each format reads a different number of bytes
            // from ReadCode upward, and any part it does not read stays 0, except year, which is 1
            // for FORMAT_YEARMONTH.
            if(data.EquipTask.ReqParam.DataType == 0x10) 
            {
                int hour = 0, minute = 0, second = 0;
                int day = 0, month = 0, year = 0;
                if (data.EquipTask.ReqParam.Format == FORMAT_YEARMONTH) 
                {
                    day = data.ResponseData[readCode + 1];
                    month = data.ResponseData[readCode];
                    year = 1;
                }
                else if (data.EquipTask.ReqParam.Format == FORMAT_DATEOFDEFAULTPARAMSORRESET) 
                {
                    day = data.ResponseData[readCode + 2];
                    month = data.ResponseData[readCode + 1];
                    year = data.ResponseData[readCode];
                }
                else if (data.EquipTask.ReqParam.Format == 100) 
                {
                    // Format 100 stores six bytes lowest unit first, from the second at ReadCode
                    // up to the day at ReadCode + 5.
                    day = data.ResponseData[readCode + 5];
                    month = data.ResponseData[readCode + 4];
                    year = data.ResponseData[readCode + 3];
                    hour = data.ResponseData[readCode + 2];
                    minute = data.ResponseData[readCode + 1];
                    second = data.ResponseData[readCode];
                }
                // Any exception from the BCD conversion becomes eExecParsingParams. strValue then
                // stays empty, and the final error check returns without setting Value.
                try
                {
                    DateTime time = GetDateTimeFromBCD(day, month, year, hour, minute, second);
                    strValue = DriverHelper.SetFrames(ConvertDataValueToStrValue(time, true));             
                }      
                catch
                { 
                    data.Error = ErrorEnum.eExecParsingParams;
                }
            }
            else if(data.EquipTask.ReqParam.Format == FORMAT_SERIALNUMBER) 
            {
                // Four bytes from ReadCode are reversed before BCD decoding, so the byte at
                // ReadCode + 3 becomes the most significant.
                strValue = DriverHelper.SetFrames(GetLongFromBCD(data.ResponseData.Skip(readCode).Take(4).Reverse().ToArray()).ToString());
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_INCIDENTSECONDS) 
            {
                // The byte at ReadCode + 1 counts thousands and the byte at ReadCode counts tens,
                // so bytes decoding to 12 and 34 give 12 × 1000 + 34 × 10 = 12340.
                int millSecondsOfIncident = BitwiseHelper.BcdToDec(data.ResponseData[readCode + 1]) * 1000 +  BitwiseHelper.BcdToDec(data.ResponseData[readCode])*10 ;
                strValue = DriverHelper.SetFrames(ConvertDataValueToStrValue(millSecondsOfIncident, true));
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_ACCURACYIMP)
            {
                strValue = DriverHelper.SetFrames(data.ResponseData[readCode].ToString());
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_ARCHIVE) 
            {
                ResponseDataUnimexKPR tag = (ResponseDataUnimexKPR)data.EquipTask.Tag;
                // Each archive span has a fixed byte that must hold 0x55: 41 for day, 62 for hour
                // and 119 for minute. Other spans skip this check. The check runs before the
                // structure branch, so structure replies must pass it too.
                ArchiveTypeEnum archiveType = ArchiveTimeSpan.GetArchiveType(EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Span);
                if ((archiveType == ArchiveTypeEnum.Day && data.ResponseData[41] != 0x55) || 
                    (archiveType == ArchiveTypeEnum.Hour && data.ResponseData[62] != 0x55) ||
                    (archiveType == ArchiveTypeEnum.Minute && data.ResponseData[119] != 0x55)) 
                {
                    strValue = DriverHelper.SetFramesAndJoin(GetStringsNoData(data.EquipTask));   
                }
                else if (IsGetArchiveStructure(data)) 
                {
                    // The label in bytes 7 and 8 is stored minus one, with 0 wrapping to
                    // MaxRowCount − 1. With MaxRowCount 100, a label of 0 becomes 99 and a label
                    // of 10 becomes 9.
                    short tempIndexOfCurrentLabel = BitConverter.ToInt16(data.ResponseData.Skip(7).Take(2).ToArray(), 0);
                    if (tempIndexOfCurrentLabel == 0)
                    {
                        tag.IndexOfCurrentLabel = (short)(data.EquipTask.TableInfo.MaxRowCount - 1);
                    }
                    else 
                    {
                        tag.IndexOfCurrentLabel = (short)(tempIndexOfCurrentLabel - 1);
                    }

                    data.EquipTask.Tag = tag;

                    // The structure reply sets Value to the field names and returns at once, so
                    // TableKey is not assigned.
                    data.Value = DriverHelper.SetFramesAndJoin(GetFieldNameStrings(data, false));
                    data.Error = ErrorEnum.Ok;
                    return;
                }
                else if (data.EquipTask.ReqParam.ArrayFormat == 0x3F)
                {
                    // Stage 0 only records the youngest record's date, then advances Stage and
                    // calls OnProcessRequest. The nonzero Stage makes ProcessArchiveRequest
                    // compute an offset instead of using the current label. A failed date read
                    // still advances, leaving YoungestRecordDate unchanged and eExecParsingParams
                    // set.
                    if (data.EquipTask.Stage == 0)
                    {
                        DateTime recordDate;
                        //Save youngest element datetime for calculating correct response
                        if (!FillDateTimeFromArchive(out recordDate, data))
                        {
                            data.Error = ErrorEnum.eExecParsingParams;
                        }
                        else
                        {
                            tag.YoungestRecordDate = recordDate;
                        }
                        data.EquipTask.Stage++;
                        OnProcessRequest(data);
                        return;
                    }
                    else
                    {
                        DateTime dateTime;
                        // The record read at the computed index counts only if its date equals the
                        // row key's time exactly; otherwise the row is reported as no data.
                        if ((!FillDateTimeFromArchive(out dateTime, data)) || data.EquipTask.RowKey.GetTime() != dateTime)
                        {
                            strValue = DriverHelper.SetFramesAndJoin(GetStringsNoData(data.EquipTask));
                        }
                        else
                        {
                            // The row starts with the framed timestamp in dd.MM.yyyy HH:mm:ss,
                            // followed by the framed archive values from GetParsedArchive.
                            strValue = DriverHelper.SetFrames(dateTime.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu)) + DriverHelper.SetFramesAndJoin(GetParsedArchive(data));
                        }
                    } 
                }
                else if (data.EquipTask.ReqParam.ArrayFormat == 0x40) 
                {
                    if (data.ResponseData[21] != 0x55) //check if index exists
                    {
                        strValue = DriverHelper.SetFramesAndJoin(GetStringsNoData(data.EquipTask));
                    }
                    else
                    {
                        DateTime dateTime;
                        if (!FillDateTimeFromArchive(out dateTime, data))
                        {
                            strValue = DriverHelper.SetFramesAndJoin(GetStringsNoData(data.EquipTask));
                        }
                        else
                        {
                            strValue = DriverHelper.SetFrames(dateTime.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu)) + DriverHelper.SetFramesAndJoin(ParseJournalString(data));
                        }
                    }
                
                }
            }
            else
            {
                strValue = DriverHelper.SetFrames(GetParsedParam(data));
            }

            // An error other than eReqDataError ends processing with Value and TableKey unset.
            // Every other case records the row key and value and reports Ok.
            if (data.Error != ErrorEnum.eReqDataError && data.Error != ErrorEnum.Ok)
                return;

            data.TableKey = data.EquipTask.RowKey;
            data.Value = strValue;
            data.Error = ErrorEnum.Ok;
        }

        /// <summary>
        /// Reads bytes 9 and 10 as an Int16 in machine byte order and returns the same number
        /// through both the out parameter and the result.
        /// </summary>
        private int FillIndexFromArchive(out int indexToBeFilled, ProcessResponseData data) 
        {
            indexToBeFilled = BitConverter.ToInt16(data.ResponseData.Skip(9).Take(2).ToArray(), 0);
            return indexToBeFilled;
        }

        /// <summary>
        /// The date bytes depend on ParamNumber. 1503 reads year, month, day, hour and minute from
        /// bytes 11–15; 1500 reads month, day, hour and minute from 11–14; 1501 reads day, hour and
        /// minute from 11–13; 1502 reads hour and minute from 12–13 with day 1. Parts not read are
        /// passed as 0, and seconds are always 0. An unknown ParamNumber sets eInvalidReqParams. A
        /// conversion exception returns false with Error untouched. Both failures give
        /// DateTime.MinValue.
        /// </summary>
        private bool FillDateTimeFromArchive(out DateTime dateToBeFilled, ProcessResponseData data)
        {
            int hour, minute, day, month, year;
            if (data.EquipTask.ReqParam.ParamNumber == 1503)
            {
                year = data.ResponseData[11];
                month = data.ResponseData[12];
                day = data.ResponseData[13];
                hour = data.ResponseData[14];
                minute = data.ResponseData[15];
            }
            else if (data.EquipTask.ReqParam.ParamNumber == 1500)
            {
                month = data.ResponseData[11];
                day = data.ResponseData[12];
                hour = data.ResponseData[13];
                minute = data.ResponseData[14];
                year = 0;
            }
            else if (data.EquipTask.ReqParam.ParamNumber == 1501)
            {
                month = 0;
                day = data.ResponseData[11];
                hour = data.ResponseData[12];
                minute = data.ResponseData[13];
                year = 0;
            }
            else if (data.EquipTask.ReqParam.ParamNumber == 1502)
            {
                month = 0;
                day = 1;
                hour = data.ResponseData[12];
                minute = data.ResponseData[13];
                year = 0;
            }
            else
            {
                dateToBeFilled = DateTime.MinValue;
                data.Error = ErrorEnum.eInvalidReqParams;
                return false;
            }

            try
            {
                dateToBeFilled = GetDateTimeFromBCD(year, month, day, hour, minute, 0);
                return true;
            }
            catch
            {
                dateToBeFilled = DateTime.MinValue;
                return false;
            }
        }

        /// <summary>
        /// Decodes a parameter at ReadCode, applies an algorithm and returns "value\tunit". A data
        /// type of Empty, or one that GetRawDataValueFromBCD does not handle, leaves value null and
        /// gives eExecParsingParams.
        /// </summary>
        protected override string GetParsedParam(ProcessResponseData data)
        {
            object value = null;
            int rawDataSize = 0;
            MeasureUnitInfo measureUnitInfo;

            TypeCode typeCode = (TypeCode)data.EquipTask.ReqParam.DataType;

            if (typeCode != TypeCode.Empty)
            {
                if (typeCode == TypeCode.String)
                {
                    value = GetStringParam(data);
                }
                else
                {
                    // A RawDataSize of 0 means the size comes from the data type. The bytes are
                    // reversed, so the byte at the highest offset becomes the most significant
                    // before BCD decoding.
                    if (data.EquipTask.ReqParam.RawDataSize == 0)
                    {
                        rawDataSize = VspCommonHelper.GetDataSizeByTypeCode((TypeCode)data.EquipTask.ReqParam.DataType);
                    }
                    else
                    {
                        rawDataSize = data.EquipTask.ReqParam.RawDataSize;
                    }

                    byte[] rawData = new byte[rawDataSize];
                    Array.Copy(data.ResponseData, data.EquipTask.ReqParam.ReadCode, rawData, 0, rawDataSize);

                    Array.Reverse(rawData);
                    value = GetRawDataValueFromBCD(rawData, 0, typeCode);
                }
            }
            if (value == null)
            { 
                data.Error = ErrorEnum.eExecParsingParams;
                return string.Empty;
            }

            if (data.EquipTask.ReqParam.AlgorithmCode == (long)AlgorithmEnum.amvValue1)
            {
                // For amvValue1, the low two bits of Units1 give a level, and levels 0 and 1 are
                // refused, so the level is 2 or 3. The algorithm key shifts by group: at level 3,
                // power uses key 3, electric power and current use key 2, and reactive power uses
                // key 1. Other groups leave value unchanged.
                int level = data.EquipTask.Equip.EquipDef.Settings.Units1 & 0x3;
                if(level == 0 || level == 1) 
                {
                    data.Error = ErrorEnum.eNotImplementDevice;
                    return string.Empty;
                }
                switch ((MeasureUnitGroupTypeEnum)data.EquipTask.ReqParam.MeasureUnitGroup.Value)
                {
                    case MeasureUnitGroupTypeEnum.ePower:
                        value = algorithmFuncs[level].Invoke(value);
                        break;
                    case MeasureUnitGroupTypeEnum.eElectricPower:
                    case MeasureUnitGroupTypeEnum.eDoubleElectricPower:
                    case MeasureUnitGroupTypeEnum.eCurrent:
                    case MeasureUnitGroupTypeEnum.eDoubleCurrent:
                        value = algorithmFuncs[level - 1].Invoke(value);
                        break;
                    case MeasureUnitGroupTypeEnum.eReactivePower:
                        value = algorithmFuncs[level - 2].Invoke(value);
                        break;
                }
            }
            else if (algorithmFuncs.ContainsKey(data.EquipTask.ReqParam.AlgorithmCode))
            {
                value = algorithmFuncs[data.EquipTask.ReqParam.AlgorithmCode].Invoke(value);
            }

            // For eVAr the unit comes from Units4 rather than from GetMeasureUnitInfo. 0 gives
            // eVAr, 1 gives eTeravars, and any other value is refused.
            if (data.EquipTask.ReqParam.MeasureUnitCode == (long)MeasureUnitCodeEnum.eVAr)
            {
                MeasureUnitTypeEnum mUType;
                switch (data.EquipTask.Equip.EquipDef.Settings.Units4)
                {
                    case 0:
                        mUType = MeasureUnitTypeEnum.eVAr;
                        break;
                    case 1:
                        mUType = MeasureUnitTypeEnum.eTeravars;
                        break;
                    default:
                        data.Error = ErrorEnum.eNotImplementDevice;
                        return string.Empty;
                }

                if (!MeasureUnitHelper.MeasureUnits.TryGetValue(mUType, out measureUnitInfo))
                {
                    data.Error = ErrorEnum.ePreparingRequestParams;
                    return string.Empty;
                }
            }
            else
            {
                measureUnitInfo = GetMeasureUnitInfo(data);
            }
            if (measureUnitInfo == null)
            {
                data.Error = ErrorEnum.eMeasurementsNull;
                return string.Empty;
            }

            return string.Format("{0}\t{1}", ConvertDataValueToStrValue(value, true), MeasureUnitHelper.MeasureUnitToString(measureUnitInfo));
        }

        /// <summary>
        /// Skips the first table field; the caller writes the timestamp itself before these values.
        /// Only fields with both a device type and a stored form count. A field without a measure
        /// unit takes the single raw byte at its offset with no BCD decoding. The others take Size
        /// bytes, reversed and BCD-decoded.
        /// </summary>
        protected override IEnumerable<string> GetParsedArchive(ProcessResponseData data) 
        {
            List<string> tempStrings = new List<string>();
            object value;

            foreach (TableFieldInfo field in this.EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Skip(1))
            {
                if (field.DataTypeRealDevice != null && field.StoreNatural != null)
                {
                    value = null;

                    var typeCode = Type.GetTypeCode(field.DataTypeRealDevice.Type);
                    if (typeCode != TypeCode.Empty)
                    {
                        if (field.Settings.MeasureUnit.Type == MeasureUnitTypeEnum.eNone)
                        {
                            value = data.ResponseData[field.DataTypeRealDevice.Offset];
                        }
                        else
                        {
                            int rawDataSize = field.DataTypeRealDevice.Size;
                            byte[] rawData = new byte[rawDataSize];
                            Array.Copy(data.ResponseData, field.DataTypeRealDevice.Offset, rawData, 0, rawDataSize);

                            Array.Reverse(rawData);
                            value = GetRawDataValueFromBCD(rawData, 0, typeCode);
                        }
                    }
                    tempStrings.Add(ConvertDataValueToStrValue(value, true));
                }
            }
            return tempStrings;
        }

        /// <summary>
        /// Journal fields are emitted as hex strings of their raw bytes in stored order, using the
        /// same field selection and first-field skip as GetParsedArchive.
        /// </summary>
        protected override IEnumerable<string> ParseJournalString(ProcessResponseData data) 
        {
            List<string> tempStrings = new List<string>();
            object value;

            foreach (TableFieldInfo field in this.EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Skip(1))
            {
                if (field.DataTypeRealDevice != null && field.StoreNatural != null)
                {
                    int rawDataSize = field.DataTypeRealDevice.Size;
                    byte[] rawData = new byte[rawDataSize];
                    Array.Copy(data.ResponseData, field.DataTypeRealDevice.Offset, rawData, 0, rawDataSize);

                    value = rawData.ToArray().ToHexString();
                    tempStrings.Add(ConvertDataValueToStrValue(value, true));
                }
            }
            return tempStrings;
        }

        /// <summary>
        /// A Byte is decoded from the single byte at startIndex. Int16, Int32 and Single all decode
        /// the whole buffer through GetLongFromBCD and ignore startIndex, so a Single also yields
        /// that integer result. Other type codes return null.
        /// </summary>
        private object GetRawDataValueFromBCD(byte[] bufferBCD, int startIndex, TypeCode typeCode)
        {
            object value = null;

            switch (typeCode)
            {
                case TypeCode.Byte:
                    {
                        value = BitwiseHelper.BcdToDec(bufferBCD[startIndex]);
                        break;
                    }
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Single:
                    {
                        value = GetLongFromBCD(bufferBCD);
                        break;
                    }
            }
            return value;
        }

        /// <summary>
        /// Takes RawDataSize bytes from ReadCode, decodes them with code page 866 and drops NUL
        /// characters. A RawDataSize of 0 gives an empty string, which still counts as a value.
        /// </summary>
        private string GetStringParam(ProcessResponseData data) 
        {
            int dataSize = data.EquipTask.ReqParam.RawDataSize;
            byte[] rawData = new byte[dataSize];
            Array.Copy(data.ResponseData, data.EquipTask.ReqParam.ReadCode, rawData, 0, dataSize);
            return Encoding.GetEncoding(866).GetString(rawData, 0, rawData.Length).Replace("\0","");
        }
    }
    /// <summary>
    /// Holds public fields only and has no behaviour of its own.
    /// </summary>
    public class VTETagInfo
    {
        public DateTime time;
        public int lastRecord;
        public DateTime lastRecordDateTime;
        public int oldRecord;
        public DateTime oldRecordDateTime;
        public int totalRecord;
        public int archiveSize;
        public int archive;
        public int offset;
        public string response;
    }
}
