/*
 * Builds request frames for a device spoken to through SevenKTProtocol and turns its replies into
 * value strings for plain registers, a date/time register, two-part totals and three ring archives
 * (hour, day, month). A task moves through stages: below 3 the start sequence is sent and
 * OnProcessNoResponse raises the stage, while from 3 on the read and write builders lay out an
 * A5-led frame ending in two zero bytes, which OnCompleteRequestData fills with the bus address
 * and checksum. Values needing two exchanges keep stage 3 for the first one, park its bytes in
 * EquipTask.TempData, step to 4 and issue the second request from inside response parsing, then
 * reset the stage to 3. Archive reads first fetch the youngest record time and keep it in
 * EquipTask.Tag as SevenKT_ArchiveData. Later reads compute a record address from the requested
 * time and check the record's own date before reporting a row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Keeps no fields of its own; progress between the request and response calls of one task
    /// lives on the EquipTask, in Stage, TempData and Tag.
    /// </summary>
    public class SevenKTDriver : DriverStandartBaseValues
    {
        /// <summary>
        /// ReqParam.Format value that sends a read to ProcessArchiveRequest and its reply to
        /// GetParsedArchive.
        /// </summary>
        public const int FORMAT_ARCHIVE = 65;

        /// <summary>
        /// Format whose reply holds a three-byte value that GetParsedFloat24Value widens to a
        /// four-byte single.
        /// </summary>
        public const int FORMAT_FLOAT_24 = 300;

        /// <summary>
        /// Format whose reply is a 16-bit count multiplied by the channel's UnitCode setting.
        /// </summary>
        public const int FORMAT_HOUR_VOLUME_PULSEWEIGHT = 301;

        /// <summary>
        /// Formats 302 to 304 are read in two exchanges and summed by GetParsedJoinedCurrents; 302
        /// scales the second part by pulse weight, while 303 and 304 decode it as a 24-bit float.
        /// </summary>
        public const int FORMAT_VOLUME_TOTAL = 302;

        public const int FORMAT_ENERGY_TOTAL = 303;

        public const int FORMAT_MASS_TOTAL = 304;


        public SevenKTDriver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol) { }

        //==================================================
        // Архивы
        //==================================================
        #region Архивы
        protected virtual ushort MonthArchiveStartAddress
        {
            // Month ring starts at device address 300; 74-byte records in 36 slots give three
            // years of twelve months, the layout CalcMonthRecordAddress indexes with its modulo 3.
            get
            {
                return FORMAT_FLOAT_24;
            }
        }
        protected virtual byte MonthArchiveRecordLength
        {
            get
            {
                return 74;
            }
        }
        protected virtual int MonthArchiveMaxRecordCounts
        {
            get
            {
                return 36;
            }
        }

        protected virtual ushort DayArchiveStartAddress
        {
            // Day ring: 186 slots of 56 bytes, six months of 31 days each, indexed by
            // CalcDayRecordAddress.
            get
            {
                return 3000;
            }
        }
        protected virtual byte DayArchiveRecordLength
        {
            get
            {
                return 56;
            }
        }
        protected virtual int DayArchiveMaxRecordCounts
        {
            get
            {
                return 186;
            }
        }

        protected virtual ushort HourArchiveStartAddress
        {
            // Hour ring: 1488 slots of 28 bytes, two months of 31 days by 24 hours, indexed by
            // CalcHourRecordAddress.
            get
            {
                return 13500;
            }
        }
        protected virtual byte HourArchiveRecordLength
        {
            get
            {
                return 28;
            }
        }
        protected virtual int HourArchiveMaxRecordCounts
        {
            get
            {
                return 1488;
            }
        }
        #endregion

        //==================================================
        // Опрос
        //==================================================
        #region ProcessRequest
        protected override void OnCompleteRequestData(ProcessRequestData data)
        {
            // Start-sequence frames of stages below 3 go out as they are; only the built A5 frames
            // get an address and a checksum.
            if (data.EquipTask.Stage < 3)
                return;
            var busAddress = Protocol.GetAddress(Equip.EquipDef.BusAddress);
            
            // The builders put A5 at index 0 and a zero placeholder at index 1, so pos is 1 and
            // the bus address overwrites that placeholder.
            int pos = data.RequestData.ToList().IndexOf(0xA5) + 1;
            Array.Copy(busAddress, 0, data.RequestData, pos, busAddress.Length);
            var dataWithoutSum = new byte[data.RequestData.Length];
            Array.Copy(data.RequestData.Take(dataWithoutSum.Length).ToArray(), 0, dataWithoutSum, 0, dataWithoutSum.Length);
            // The sum is requested from index 1, past A5, with length minus 3 as the second
            // argument; for an 8-byte read frame that is 5, the count of bytes from the address
            // through the size field.
            var sum = Protocol.GetSum(ref dataWithoutSum, 1, dataWithoutSum.Length - 3);
            // The sum goes into the last two bytes, the zero placeholders every builder appends
            // after its parameters.
            Array.Copy(sum, 0, dataWithoutSum, dataWithoutSum.Length - 2, sum.Length);
            Array.Copy(dataWithoutSum, 0, data.RequestData, 0, dataWithoutSum.Length);
        }

        protected override void OnProcessRequestReadInternal(ProcessRequestData data)
        {
            // Frame layout: A5, address placeholder, function, three parameter bytes, two checksum
            // placeholders; for function 0x10 the parameters are address low byte, address high
            // byte and byte count.
            var messageBytes = new List<byte>();
            messageBytes.Add(0xa5);
            messageBytes.Add(0x0);

            if (data.EquipTask.ReqParam.Format == FORMAT_ARCHIVE)//65
                ProcessArchiveRequest(data, messageBytes);
            else if (data.EquipTask.ReqParam.FunctionNumber == 0x10)
            {
                // Date/time (format 100) and totals take two exchanges: stage 3 reads a block with
                // function 0x10, any other stage sends function 0x02 with zero parameters, whose
                // reply the parsers read at RawDataOffset.
                if (data.EquipTask.ReqParam.Format == 100 || data.EquipTask.ReqParam.Format == FORMAT_VOLUME_TOTAL || data.EquipTask.ReqParam.Format == FORMAT_ENERGY_TOTAL || data.EquipTask.ReqParam.Format == FORMAT_MASS_TOTAL)
                {
                    if (data.EquipTask.Stage == 3)
                    {
                        messageBytes.Add(0x10);
                        messageBytes.Add((byte)(data.EquipTask.ReqParam.ReadCode & 0xff));
                        messageBytes.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8));
                        // DataType holds a TypeCode number; Empty ends the build with an error and
                        // leaves RequestData untouched.
                        var typeCode = (TypeCode)data.EquipTask.ReqParam.DataType;
                        if (typeCode == TypeCode.Empty)
                        {
                            data.Error = ErrorEnum.UnavalibleDataType;
                            return;
                        }
                        // For DateTime the byte count comes from RawDataSize; other types take the
                        // size reported for their TypeCode.
                        int dataSize = typeCode == TypeCode.DateTime ? data.EquipTask.ReqParam.RawDataSize : typeCode.GetDataSizeByTypeCode();
                        messageBytes.Add((byte)dataSize);
                    }
                    else
                    {
                        // Second exchange of a two-part read: function 0x02 carries no address, so
                        // all three parameter bytes are zero.
                        messageBytes.Add(0x02);
                        messageBytes.Add(0x00);
                        messageBytes.Add(0x00);
                        messageBytes.Add(0x00);
                    }
                }
                else
                {
                    // ReadCode is the register address, written low byte first: ReadCode 0x0150
                    // gives 0x50 then 0x01, the two bytes the reply must echo.
                    messageBytes.Add((byte)data.EquipTask.ReqParam.FunctionNumber);
                    messageBytes.Add((byte)(data.EquipTask.ReqParam.ReadCode & 0xff));
                    messageBytes.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8));
                    var typeCode = (TypeCode)data.EquipTask.ReqParam.DataType;
                    if (typeCode == TypeCode.Empty)
                    {
                        data.Error = ErrorEnum.UnavalibleDataType;
                        return;
                    }
                    int dataSize = 0;
                    // A non-zero RawDataSize overrides the type's own size, for registers whose
                    // width differs from the TypeCode.
                    if (data.EquipTask.ReqParam.RawDataSize == 0)
                        dataSize = typeCode.GetDataSizeByTypeCode();
                    else
                        dataSize = data.EquipTask.ReqParam.RawDataSize;
                    messageBytes.Add((byte)dataSize);
                }
            }
            else if (data.EquipTask.ReqParam.FunctionNumber == 0x02)
            {
                messageBytes.Add((byte)data.EquipTask.ReqParam.FunctionNumber);
                messageBytes.Add(0x00);
                messageBytes.Add(0x00);
                messageBytes.Add(0x00);
            }
            // Checksum placeholders, filled in later by OnCompleteRequestData.
            messageBytes.Add(0);
            messageBytes.Add(0);
            data.RequestData = new byte[messageBytes.Count];
            messageBytes.CopyTo(data.RequestData);
            data.Error = ErrorEnum.Ok;
        }
        private void ProcessArchiveRequest(ProcessRequestData data, List<byte> request)
        {
            // Only ArrayFormat 63 adds a function and parameters; otherwise the frame holds just
            // A5, the address placeholder and the two trailing zeros.
            if (data.EquipTask.ReqParam.ArrayFormat == 63)
            {
                // Запрос структуры архива
                if (IsGetArchiveStructure(data))
                {
                    // 1 этап получение даты
                    request.Add(0x10);//FunctionNumber
                    // Address 0x0050 with 4 bytes is the block that ParseTotalsDate decodes as the
                    // youngest record time.
                    request.Add(0x50);
                    request.Add(0x00);
                    request.Add(0x04);//RawDataSize
                }
                else
                {
                    // Tag was stored by GetParsedArchive after the structure read; the computed
                    // address is kept in the same object.
                    SevenKT_ArchiveData sevenKTArchiveData = (SevenKT_ArchiveData)data.EquipTask.Tag;
                    DateTime readDateTime = data.EquipTask.RowKey.GetTime();
                    // ParamNumber 1500, 1501 and 1502 pick the hour, day and month rings; any
                    // other number leaves SearchAddress as it was.
                    switch (data.EquipTask.ReqParam.ParamNumber)
                    {
                        case 1500:
                            sevenKTArchiveData.SearchAddress = CalcHourRecordAddress(readDateTime);
                            break;
                        case 1501:
                            sevenKTArchiveData.SearchAddress = CalcDayRecordAddress(readDateTime);
                            break;
                        case 1502:
                            sevenKTArchiveData.SearchAddress = CalcMonthRecordAddress(readDateTime);
                            break;
                    }
                    // 2 этап Чтение блока данных
                    request.Add(0x10);//FunctionNumber
                    // Low byte first, like plain register reads, so the reply's echo check against
                    // request bytes 3 and 4 works for archives too.
                    request.Add((byte)(sevenKTArchiveData.SearchAddress & 0xff));
                    request.Add((byte)(sevenKTArchiveData.SearchAddress >> 8));
                    request.Add((byte)(data.EquipTask.ReqParam.RawDataSize));//размер блока данных для чтения
                }
            }
        }

        protected override void OnProcessRequestWriteInternal(ProcessRequestData data)
        {
            // Only the date/time register (format 100) is writable; the time part and the date
            // part go in two exchanges chained by OnProcessResponse.
            if (data.EquipTask.ReqParam.Format == 100)
            {
                var messageBytes = new List<byte>();
                messageBytes.Add(0xa5);
                messageBytes.Add(0x0);
                if (data.EquipTask.ValueWrite == null)
                {
                    data.Error = ErrorEnum.NoValueWrite;
                    return;
                }
                DateTime dateTime;
                // DateTime.TryParse with no culture argument reads ValueWrite in the current
                // culture.
                if (!DateTime.TryParse(data.EquipTask.ValueWrite, out dateTime))
                {
                    data.Error = ErrorEnum.BadParsingValueToWrite;
                    return;
                }
                // Stage 3 sends function 0x03 with hour, minute and second; after its 0x06 reply
                // the stage becomes 4 and function 0x04 sends day, month and year.
                if (data.EquipTask.Stage == 3)
                {
                    messageBytes.Add(0x03);
                    messageBytes.Add((byte)(dateTime.Hour));
                    messageBytes.Add((byte)(dateTime.Minute));
                    messageBytes.Add((byte)(dateTime.Second));
                }
                else
                {
                    messageBytes.Add(0x04);
                    messageBytes.Add((byte)(dateTime.Day));
                    messageBytes.Add((byte)(dateTime.Month));
                    // The year goes out as an offset from 2000 in a single byte.
                    messageBytes.Add((byte)(dateTime.Year - 2000));
                }
                messageBytes.Add(0);
                messageBytes.Add(0);
                data.RequestData = new byte[messageBytes.Count];
                messageBytes.CopyTo(data.RequestData);
                data.Error = ErrorEnum.Ok;
            }
            else
            {
                data.Error = ErrorEnum.NotSupportedFunction;
            }
        }

        protected override void OnProcessRequest(ProcessRequestData data)
        {
            // Stages 0 and 1 send the start sequence with NoResponse 1000, stage 2 sends it with
            // NoResponse 0; from stage 3 the base request path runs.
            if (data.EquipTask.Stage < 3)
            {
                data.RequestData = SevenKTProtocol.StartSequence7KT;
                data.NoResponse = (uint)(data.EquipTask.Stage == 2 ? 0 : 1000);
                data.Error = ErrorEnum.Ok;
                return;
            }
            base.OnProcessRequest(data);
        }

        protected override void OnProcessNoResponse(ProcessRequestData data)
        {
            // Each call raises the stage by one and rebuilds the request, stepping a task from the
            // start sequence up to the stage-3 data frame.
            data.EquipTask.Stage = data.EquipTask.Stage + 1;
            OnProcessRequest(data);
        }

        #endregion

        //==================================================
        // Обработка ответа
        //==================================================
        #region ProcessResponse
        protected override void OnProcessResponse(ProcessResponseData data)
        {
            string result = string.Empty;
            if (data.EquipTask.RequestType == RequestTypeEnum.Write)
            {
                // A one-byte 0x07 reply is treated as a checksum failure, a one-byte 0x06 as
                // acceptance of the write frame.
                if (data.ResponseData.Length == 1 && data.ResponseData[0] == 0x07)
                {
                    data.Error = ErrorEnum.BadCheckSum;
                    return;
                }
                if (data.ResponseData.Length == 1 && data.ResponseData[0] == 0x06)
                {
                    // Acceptance of the time part: move to stage 4 and build the date frame into
                    // data, returning without setting a value.
                    if (data.EquipTask.Stage == 3)
                    {
                        data.EquipTask.Stage++;
                        OnProcessRequestWriteInternal(data);
                        return;
                    }
                    // Once the date part is accepted, the written text becomes the value and the
                    // stage goes back to 3 for the next write.
                    result = data.EquipTask.ValueWrite.SetFrames();
                    data.EquipTask.Stage = 3;
                }
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_ARCHIVE)
            {
                if (data.EquipTask.ReqParam.ArrayFormat == 63)
                {
                    // An archive row comes back as several strings joined into one value.
                    result = GetParsedArchive(data).SetFramesAndJoin();
                }
            }
            else
                result = GetParsedParam(data).SetFrames();
            // NoParsed is let through together with Ok; any other error set by the parsers returns
            // before Value is set.
            if (data.Error != ErrorEnum.NoParsed && data.Error != ErrorEnum.Ok)
                return;
            data.TableKey = data.EquipTask.RowKey;
            data.Value = result;
            data.Error = ErrorEnum.Ok;
        }


        protected override IEnumerable<string> GetParsedArchive(ProcessResponseData data)
        {
            List<string> valueStrings = new List<string>();
            // Function 0x10 replies begin by echoing the two address bytes sent at request indices
            // 3 and 4; a mismatch means the reply belongs to another read.
            if (data.EquipTask.ReqParam.FunctionNumber == 0x10)
            {
                if (data.ResponseData[0] != data.EquipTask.RequestData[3] || data.ResponseData[1] != data.EquipTask.RequestData[4])
                {
                    data.Error = ErrorEnum.BadResponse;
                    return valueStrings;
                }
            }
            // Structure stage: decode the youngest record time, check it against the
            // ArchiveTimeStamp limits and keep it in Tag for the address and year calculations of
            // the record reads.
            if (IsGetArchiveStructure(data))
            {
                SevenKT_ArchiveData sevenKtArchiveData = new SevenKT_ArchiveData();
                // Парсим дату последнего архива в контракте
                bool isParsedTimeStamp = ParseTotalsDate(data, out sevenKtArchiveData.YoungestRecordDateTime);
                if (!isParsedTimeStamp)
                {
                    data.Error = ErrorEnum.BadTimeValueInResponse;
                    return valueStrings;
                }
                // Проверка в пределах ли наше оборудование
                if (sevenKtArchiveData.YoungestRecordDateTime < ArchiveTimeStamp.MinTimeValue || sevenKtArchiveData.YoungestRecordDateTime > ArchiveTimeStamp.MaxTimeValue)
                {
                    data.Error = ErrorEnum.DateParsedOutOfRange;
                    return valueStrings;
                }
                // Сохранение структуры архива
                data.EquipTask.Tag = sevenKtArchiveData;
                // Требуние для генерации ValueString !!! 
                valueStrings = GetFieldNameStrings(data, true).ToList();
            }
            else
            {
                // Record reads need the Tag from the structure stage; without it the row is
                // rejected as a table format error.
                if (data.EquipTask.Tag == null || !(data.EquipTask.Tag is SevenKT_ArchiveData))
                {
                    data.Error = ErrorEnum.TableFormatError;
                    return valueStrings;
                }
                SevenKT_ArchiveData sevenKtArchiveData = (SevenKT_ArchiveData)data.EquipTask.Tag;
                DateTime readDateTime = DateTime.MinValue;
                // Hour and day records share a two-byte date layout; month records carry four date
                // bytes at reply offset 18.
                if (data.EquipTask.ReqParam.ParamNumber == 1500 || data.EquipTask.ReqParam.ParamNumber == 1501)
                {
                    if (!ParseDayHourArchiveDate(data, out readDateTime))
                    {
                        // An unreadable record date is reported as an empty row at the requested
                        // time: the row time is mapped to its contract start and back, giving both
                        // the key and the no-data strings.
                        ArchiveTimeStamp readArchiveTimeStamp = data.EquipTask.TableContractTime.ArchiveToContractStart(new ArchiveTimeStamp(data.EquipTask.Span, data.EquipTask.RowKey.GetTime()));
                        data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(readArchiveTimeStamp));
                        return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(readArchiveTimeStamp));
                    }
                }
                else if (data.EquipTask.ReqParam.ParamNumber == 1502)
                {
                    if (!ParseMonthArchiveDate(data, out readDateTime))
                    {
                        ArchiveTimeStamp readArchiveTimeStamp = data.EquipTask.TableContractTime.ArchiveToContractStart(new ArchiveTimeStamp(data.EquipTask.Span, data.EquipTask.RowKey.GetTime()));
                        data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(readArchiveTimeStamp));
                        return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(readArchiveTimeStamp));
                    }
                }
                //---------------------------------------------------
                // проверка архива по временной отметке
                ArchiveTimeStamp timeStampReadCurrent = data.EquipTask.TimeStampRow;
                ArchiveTimeStamp timeStampReadArchive = new ArchiveTimeStamp(data.EquipTask.Span, readDateTime);
                ArchiveTimeStamp timeStampYoungestRecord = new ArchiveTimeStamp(data.EquipTask.Span, sevenKtArchiveData.YoungestRecordDateTime);
                // Rows newer than the youngest record cannot be in the device yet and are reported
                // empty.
                if (timeStampReadCurrent > timeStampYoungestRecord)
                {
                    ArchiveTimeStamp readArchiveTimeStamp = data.EquipTask.TableContractTime.ArchiveToContractStart(new ArchiveTimeStamp(data.EquipTask.Span, data.EquipTask.RowKey.GetTime()));
                    data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(readArchiveTimeStamp));
                    return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(readArchiveTimeStamp));
                }
                //---------------------------------------------------
                if (ArchiveTimeStamp.GetDifferenceAbs(timeStampReadCurrent, timeStampReadArchive) == 0)
                {
                    ArchiveTimeStamp readArchiveTimeStamp = data.EquipTask.TableContractTime.ArchiveToContractStart(timeStampReadArchive);
                    var dateTime = data.EquipTask.TableContractTime.ContractStartToArchiveTime(readArchiveTimeStamp);
                    // First string is the row time as dd.MM.yyyy HH:mm:ss in VspGlobal.CultureRu,
                    // followed by one string per decoded field.
                    valueStrings.Add(dateTime.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));
                    valueStrings.AddRange(ParseArchive(data));
                    data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(readArchiveTimeStamp));
                }
                else
                {
                    ArchiveTimeStamp readArchiveTimeStamp = data.EquipTask.TableContractTime.ArchiveToContractStart(new ArchiveTimeStamp(data.EquipTask.Span, data.EquipTask.RowKey.GetTime()));
                    data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(readArchiveTimeStamp));
                    return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(readArchiveTimeStamp));
                }

            }
            return valueStrings;
        }

        private IEnumerable<string> ParseArchive(ProcessResponseData data)
        {
            List<string> valueStrings = new List<string>();
            // Fields qualify when both DataTypeRealDevice and StoreNatural are set; Skip(1) leaves
            // out the first qualifying field, so decoded values start from the second.
            var fields = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(f => f.DataTypeRealDevice != null && f.StoreNatural != null);
            object convertedValue = null;
            foreach (var field in fields.Skip(1))
            {
                if (field.DataTypeRealDevice != null && field.StoreNatural != null)
                {
                    var typeCode = Type.GetTypeCode(field.DataTypeRealDevice.Type);
                    if (typeCode != TypeCode.Empty)
                    {
                        int dataSize = field.DataTypeRealDevice.Size;
                        byte[] bytes;
                        if (dataSize == 3)// Чтобы корректно получить данные 24 битных чисел
                        {
                            bytes = new byte[dataSize + 1];
                            bytes[0] = 0;
                            // Offset plus 2 skips the two echoed address bytes; the zero put in
                            // front makes the same four-byte layout GetParsedFloat24Value builds.
                            Array.Copy(data.ResponseData, field.DataTypeRealDevice.Offset + 2, bytes, 1, dataSize);
                        }
                        else
                        {
                            bytes = new byte[dataSize];
                            // Other sizes are copied as they stand, starting at the field's offset
                            // past the echo.
                            Array.Copy(data.ResponseData, field.DataTypeRealDevice.Offset + 2, bytes, 0, dataSize);
                        }
                        convertedValue = bytes.GetRawDataValue(0, typeCode);
                    }
                    valueStrings.Add(ConvertDataValueToStrValue(convertedValue, true));
                }
            }
            return valueStrings;
        }

        protected override string GetParsedParam(ProcessResponseData data)
        {
            object parsedValue = null;
            MeasureUnitInfo measureUnitInfo;
            if (data.EquipTask.ReqParam.Format == FORMAT_VOLUME_TOTAL || data.EquipTask.ReqParam.Format == FORMAT_ENERGY_TOTAL || data.EquipTask.ReqParam.Format == FORMAT_MASS_TOTAL)
            {
                parsedValue = GetParsedJoinedCurrents(data);
            }
            else if (data.EquipTask.ReqParam.Format == 100)
            {
                parsedValue = GetParsedDateTime(data);
            }
            else
            {
                if (data.EquipTask.ReqParam.FunctionNumber == 0x10)
                {
                    if (data.ResponseData[0] != data.EquipTask.RequestData[3] || data.ResponseData[1] != data.EquipTask.RequestData[4])
                    {
                        data.Error = ErrorEnum.BadResponse;
                        return string.Empty;
                    }
                }
                int dataSize = 0;
                var typeCode = (TypeCode)data.EquipTask.ReqParam.RawDataType;
                if (data.EquipTask.ReqParam.RawDataSize == 0)
                    dataSize = typeCode.GetDataSizeByTypeCode();
                else
                    dataSize = data.EquipTask.ReqParam.RawDataSize;


                var buffer = new byte[dataSize];
                // Function 0x10 data follows the two echoed bytes; for other functions ReadCode is
                // taken as the byte offset inside the reply, because 0x02 requests carry no
                // address.
                int rawDataStart = data.EquipTask.ReqParam.FunctionNumber == 0x10 ? 2 : data.EquipTask.ReqParam.ReadCode;
                Array.Copy(data.ResponseData, rawDataStart, buffer, 0, dataSize);
                switch (data.EquipTask.ReqParam.Format)
                {
                    case FORMAT_FLOAT_24:
                        parsedValue = GetParsedFloat24Value(buffer);
                        break;
                    case FORMAT_HOUR_VOLUME_PULSEWEIGHT:
                        // Pulse-weight scaling applies only when ParamNumber equals ChannelNumber
                        // plus 1000, e.g. channel 2 with parameter 1002; otherwise parsedValue
                        // stays null.
                        if (data.EquipTask.ReqParam.ParamNumber == data.EquipTask.ReqParam.ChannelNumber + 1000)
                        {
                            double unitPulseWeight;
                            // The setting key is UnitCode followed by the channel number, e.g.
                            // UnitCode2; a setting that does not parse as a number gives null.
                            if (data.EquipTask.Equip.EquipDef.Settings["UnitCode" + data.EquipTask.ReqParam.ChannelNumber].TryStringToDouble(out unitPulseWeight))
                                parsedValue = (float)BitConverter.ToUInt16(buffer, 0) * unitPulseWeight;
                            else
                                parsedValue = null;
                        }
                        break;
                    default:
                        parsedValue = buffer.GetRawDataValue(0, typeCode);
                        break;
                }

            }
            measureUnitInfo = GetMeasureUnitInfo(data);
            // Without measure unit information no value is returned and the column is flagged as a
            // format error.
            if (measureUnitInfo == null)
            {
                data.Error = ErrorEnum.ColumnFormatError;
                return string.Empty;
            }
            // The result is the value text, a tab, then the unit text.
            return string.Format("{0}\t{1}", ConvertDataValueToStrValue(parsedValue, true), (measureUnitInfo.MeasureUnitToString()));
        }

        private float GetParsedFloat24Value(byte[] buffer)
        {
            // The three bytes become the upper bytes of a four-byte single with a zero low
            // mantissa byte: {0x00, 0x80, 0x3F} becomes 00 00 80 3F, read as 1.0 on a
            // little-endian host.
            var buffLong = new byte[4];
            Array.Copy(buffer, 0, buffLong, 1, 3);
            buffLong[0] = 0;
            return BitConverter.ToSingle(buffLong, 0);
        }

        private float GetParsedJoinedCurrents(ProcessResponseData data)
        {
            float result = 0;
            var typeCode = (TypeCode)data.EquipTask.ReqParam.RawDataType;
            int dataSize;
            // Stage 3 keeps the stored part, sized by RawDataType, in TempData, moves to stage 4
            // and builds the 0x02 request; the 0 returned here is not the total.
            if (data.EquipTask.Stage == 3)
            {
                if (data.EquipTask.ReqParam.FunctionNumber == 0x10)
                {
                    if (data.ResponseData[0] != data.EquipTask.RequestData[3] || data.ResponseData[1] != data.EquipTask.RequestData[4])
                    {
                        data.Error = ErrorEnum.BadResponse;
                        return result;
                    }
                }
                dataSize = typeCode.GetDataSizeByTypeCode();
                // Clearing first keeps bytes from an earlier two-part read out of this one.
                data.EquipTask.TempData.Clear();
                data.EquipTask.TempData.AddRange(data.ResponseData.Skip(2).Take(dataSize));
                data.EquipTask.Stage++;
                OnProcessRequest(data);
                return result;
            }
            // Stage 4 reads the saved bytes as a single, which needs at least four of them.
            int tempSize = data.EquipTask.TempData.Count;
            byte[] tempBuffer = new byte[tempSize];
            Array.Copy(data.EquipTask.TempData.ToArray(), 0, tempBuffer, 0, tempSize);
            float tempValue = BitConverter.ToSingle(tempBuffer, 0);

            int buffSize = data.EquipTask.ReqParam.RawDataSize;
            byte[] buffer = new byte[buffSize];
            // The second part sits at RawDataOffset in the 0x02 reply and is RawDataSize bytes
            // long.
            int rawDataStart = (int)data.EquipTask.ReqParam.RawDataOffset;
            Array.Copy(data.ResponseData, rawDataStart, buffer, 0, buffSize);
            float unity = 0;
            if (data.EquipTask.ReqParam.Format == FORMAT_VOLUME_TOTAL)
            {
                // Volume totals add count times pulse weight only for parameter ChannelNumber plus
                // 1000; any other parameter adds 0.
                if (data.EquipTask.ReqParam.ParamNumber == data.EquipTask.ReqParam.ChannelNumber + 1000)
                {
                    double unitPulseWeight;
                    if (data.EquipTask.Equip.EquipDef.Settings["UnitCode" + data.EquipTask.ReqParam.ChannelNumber].TryStringToDouble(out unitPulseWeight))
                        unity = (float)(BitConverter.ToUInt16(buffer, 0) * unitPulseWeight);
                    else
                        unity = 0;
                }
            }
            else
            {
                unity = GetParsedFloat24Value(buffer);
            }
            // The stage returns to 3 for the next poll; the total is the stored value plus the
            // extra part, e.g. 120.5 plus 0.25 gives 120.75.
            data.EquipTask.Stage = 3;
            result = tempValue + unity;
            return result;
        }

        private DateTime GetParsedDateTime(ProcessResponseData data)
        {
            DateTime dateTime = DateTime.MinValue;
            int dataSize;
            // Same two-exchange pattern as totals, but the first block is RawDataSize bytes long.
            if (data.EquipTask.Stage == 3)
            {
                if (data.EquipTask.ReqParam.FunctionNumber == 0x10)
                {
                    if (data.ResponseData[0] != data.EquipTask.RequestData[3] || data.ResponseData[1] != data.EquipTask.RequestData[4])
                    {
                        data.Error = ErrorEnum.BadResponse;
                        return dateTime;
                    }
                }
                dataSize = data.EquipTask.ReqParam.RawDataSize;
                data.EquipTask.TempData.Clear();
                data.EquipTask.TempData.AddRange(data.ResponseData.Skip(2).Take(dataSize));
                data.EquipTask.Stage++;
                OnProcessRequest(data);
                return dateTime;
            }
            data.EquipTask.Stage = 3;
            // As the constructor call shows, TempData bytes 0 to 3 are year past 2000, month, day
            // and hour, whatever the variable names say.
            int readDay = data.EquipTask.TempData[0];
            int readMonth = data.EquipTask.TempData[1];
            int readYear = data.EquipTask.TempData[2];
            int readHour = data.EquipTask.TempData[3];
            // Поскольку, если команда 100, данные размера 6, то минуты и секунды смещены на 1 и 2 байта соответсвенно
            int readMinute = data.ResponseData[(int)data.EquipTask.ReqParam.RawDataOffset];
            int readSecond = data.ResponseData[(int)data.EquipTask.ReqParam.RawDataOffset + 1];
            try
            {
                // Out-of-range parts throw; the error becomes BadTimeValueInResponse and
                // DateTime.MinValue is returned.
                dateTime = new DateTime(2000 + readDay, readMonth, readYear, readHour, readMinute, readSecond);
            }
            catch (Exception ex)
            {
                data.Error = ErrorEnum.BadTimeValueInResponse;
            }
            return dateTime;
        }

        private bool ParseTotalsDate(ProcessResponseData data, out DateTime archiveDate)
        {
            var buffer = new List<byte>();
            // Four bytes after the echo, in the order year past 2000, month, day, hour; minutes
            // and seconds are zero and any invalid part returns false with MinValue.
            buffer.AddRange(data.ResponseData.Skip(2).Take(4));
            int readDay = buffer[0];
            int readMonth = buffer[1];
            int readYear = buffer[2];
            int readHour = buffer[3];
            try
            {
                archiveDate = new DateTime(2000 + readDay, readMonth, readYear, readHour, 0, 0);
                return true;
            }
            catch (Exception e)
            {
                archiveDate = DateTime.MinValue;
                return false;
            }
        }
        protected virtual bool ParseDayHourArchiveDate(ProcessResponseData data, out DateTime archiveDate)
        {
            var buffer = new List<byte>();
            // Two bytes after the echo: byte 0 is the day; byte 1 holds the low four bits of the
            // year in its high nibble and the month in its low nibble.
            buffer.AddRange(data.ResponseData.Skip(2).Take(2));
            DateTime readDateTime = data.EquipTask.RowKey.GetTime();

            int readYear;
            int readYearParced = buffer[1] >> 4;
            // A nibble matching the requested year's low four bits keeps that year; otherwise the
            // year is 2000 plus the nibble, raised in steps of 16 until not before the youngest
            // record's year: nibble 3, youngest 20 past 2000 gives 3, 19, then 35 past 2000.
            if (readYearParced == (readDateTime.Year & 0x0f))
                readYear = readDateTime.Year;
            else
            {
                var sevenKtArchive = (SevenKT_ArchiveData)data.EquipTask.Tag;
                readYear = 2000 + readYearParced;
                while (readYear < sevenKtArchive.YoungestRecordDateTime.Year)
                    readYear += 0x10;
            }
            int readMonth = (buffer[1] & 0x0f);
            int readDay = buffer[0];
            try
            {
                // Day records are dated at midnight; hour records store no hour, so the hour of
                // the requested row is used.
                if (data.EquipTask.ReqParam.ParamNumber == 1501)
                    archiveDate = new DateTime(readYear, readMonth, readDay, 0, 0, 0);
                else
                {
                    int hour = readDateTime.Hour;
                    archiveDate = new DateTime(readYear, readMonth, readDay, hour, 0, 0);
                }
                return true;

            }
            catch (Exception e)
            {
                archiveDate = DateTime.MinValue;
                return false;
            }
        }
        protected virtual bool ParseMonthArchiveDate(ProcessResponseData data, out DateTime archiveDate)
        {
            var buffer = new List<byte>();
            // Offset 18 is 16 bytes into the record after the two-byte echo; the order is year
            // past 2000, month, day, hour, as in ParseTotalsDate.
            buffer.AddRange(data.ResponseData.Skip(18).Take(4));
            int readDay = buffer[0];
            int readMonth = buffer[1];
            int readYear = buffer[2];
            int readHour = buffer[3];
            try
            {
                archiveDate = new DateTime(2000 + readDay, readMonth, readYear, readHour, 0, 0);
                return true;
            }
            catch (Exception e)
            {
                archiveDate = DateTime.MinValue;
                return false;
            }
        }

        protected virtual ushort CalcMonthRecordAddress(DateTime dateTime)
        {
            // Slot chosen by year past 2000 modulo 3 and by month: year 25 past 2000 gives 1, so
            // month 4 is at 300 + 3*74 + 1*12*74 = 1410.
            int yearReplace = (byte)(dateTime.Year - 2000) % 3;
            return (ushort)(MonthArchiveStartAddress + (dateTime.Month - 1) * MonthArchiveRecordLength + yearReplace * 12 * MonthArchiveRecordLength);
        }
        protected virtual ushort CalcDayRecordAddress(DateTime dateTime)
        {
            // Months 7 to 12 reuse the slots of months 1 to 6, each with 31 day slots whatever its
            // length: month 8, day 10 gives 3000 + 9*56 + 1*31*56 = 5240.
            int monthReplace = dateTime.Month > 6 ? dateTime.Month - 6 : dateTime.Month;
            return (ushort)(DayArchiveStartAddress + (dateTime.Day - 1) * DayArchiveRecordLength + (monthReplace - 1) * 31 * DayArchiveRecordLength);
        }
        protected virtual ushort CalcHourRecordAddress(DateTime dateTime)
        {
            // Odd months use the first 31*24 slots, even months the second: day 2, hour 5 gives
            // 13500 + 672 + 140 = 14312, plus 20832 in an even month gives 35144; the largest,
            // 55136, fits a ushort.
            ushort result = (ushort)(HourArchiveStartAddress + (dateTime.Day - 1) * (24 * HourArchiveRecordLength) + dateTime.Hour * HourArchiveRecordLength);
            if (dateTime.Month % 2 == 0)
                result += (ushort)(31 * (24 * HourArchiveRecordLength));
            return result;
        }
        #endregion
    }
}
