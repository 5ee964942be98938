/*
 * Drives a register-based device using the same frame layout as the Modbus RTU drivers and adds a
 * paged archive read. Reads of functions 3 and 4 carry an address and a register count. Function
 * 62 becomes either a function-17 structure request or a record request carrying archive type,
 * page number and time. Writes accept typed values or a day-month string. One archive record takes
 * five request/response rounds: the Esco_Terra_M_TagInfo in EquipTask.Tag holds the page number,
 * the 1022-byte buffer and the fill offset, and EquipTask.Stage counts the rounds.
 * GetParsedArchive then slices the finished buffer by each field's device offset and size.
 */
namespace ObvaTo.Drivers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ObvaTo.Data;

    public class Esco_Terra_M_Driver : DriverStandartBaseValues
    {
        /// <summary>
        /// Bytes per register: byte sizes are rounded up to whole registers with it, and writes are
        /// capped at three registers.
        /// </summary>
        internal const int RegisterStoreSize = 2;
        /// <summary>
        /// Format code for a day and a month stored as two bytes, month first.
        /// </summary>
        public const int FORMAT_DAY_MONTH = 304;
        public const int FORMAT_DATETIME_FROM_2000 = 102;
        /// <summary>
        /// Format code for four payload bytes shown in reverse order as dotted two-digit numbers.
        /// </summary>
        public const Int32 VERSION_FOUR_BYTES = 51;
        /// <summary>
        /// Function number configured for archive reads. Structure requests go out with function
        /// byte 17, while record requests keep 62 and append archive parameters.
        /// </summary>
        public const int FUNCTIONNUMBER_ARCHIVE = 62;
        /// <summary>
        /// Format code for a hex string of the payload read back to front.
        /// </summary>
        public const int FORMAT_HEX_REVERSE_WITHOUT_INDICATOR = 602;

        public Esco_Terra_M_Driver(EquipTypeInfo equipTypeInfo, Protocol protocol)
            : base(equipTypeInfo, protocol)
        {
        }

        /// <summary>
        /// Builds the frame: a zero id, the function, a body chosen by function number, then two
        /// zero checksum bytes. A data type with no known size fails with
        /// ERR_CONFIG_INVALID_DATA_TYPE_CODE and builds no frame.
        /// </summary>
        protected override void OnProcessRequestReadInternal(ProcessRequestData data)
        {
            var requestDataList = new List<byte>();

            requestDataList.Add(0); /* id */
            requestDataList.Add((byte)data.EquipTask.ReqParam.FunctionNumber); /* function number */

            // speciifc parameters by function number
            if (data.EquipTask.ReqParam.FunctionNumber == 3 || data.EquipTask.ReqParam.FunctionNumber == 4)
            {
                // start address
                requestDataList.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8));
                requestDataList.Add((byte)(data.EquipTask.ReqParam.ReadCode & 0xff));

                // register quantity
                var dataSize = 0;
                TypeCode m_dataType = (TypeCode)data.EquipTask.ReqParam.DataType;
                TypeCode rawDataType = (TypeCode)data.EquipTask.ReqParam.RawDataType;
                if (rawDataType != TypeCode.Empty)
                    m_dataType = rawDataType;
                dataSize = VspCommonHelper.GetDataSizeByTypeCode(m_dataType);
                if (dataSize == 0)
                {
                    data.Error = ErrorEnum.ERR_CONFIG_INVALID_DATA_TYPE_CODE;
                    return;
                }
                // Rounds up to whole registers: 4 bytes give 2, and 1 byte gives (1+1)/2 = 1.
                dataSize = (dataSize % RegisterStoreSize == 0) ? (dataSize / RegisterStoreSize) : ((dataSize + 1) / RegisterStoreSize);
                requestDataList.Add((byte)(dataSize >> 8));
                requestDataList.Add((byte)(dataSize & 0xff));

            }
            else if (data.EquipTask.ReqParam.FunctionNumber == FUNCTIONNUMBER_ARCHIVE)
            {
                if (this.IsGetArchiveStructure(data))
                {
                    // Overwrites the function byte already added, so the structure request goes
                    // out as {0, 17, 0, 0}.
                    requestDataList[1] = 17;
                }
                else
                {
                    // Record requests append archive type, page, year, month, day, hour, minute
                    // and a zero byte after the function byte.
                    this.FillRequestReadArchive(data, requestDataList);
                }
            }

            // crc
            requestDataList.Add(0);
            requestDataList.Add(0);

            data.RequestData = new byte[requestDataList.Count];

            requestDataList.CopyTo(data.RequestData);

            data.Error = ErrorEnum.Ok;
        }

        /// <summary>
        /// получить отформатированные данные из буфера
        /// </summary>
        /// <param name="data">буфер данных из de porta</param>
        /// <returns></returns>
        internal override byte[] GetClearedData(ProcessResponseData data)
        {
            // Keeps the payload after the id, function and byte-count bytes, taking the length
            // from byte 2. An archive reply whose byte 2 is 0 therefore yields an empty array.
            return data.ResponseData.Skip(3).Take(data.ResponseData[2]).ToArray();
        }

        /// <summary>
        /// Appends the archive parameters. For an hourly table, page 2 and a row time of D/M at h:m
        /// in year 2000+YY, the bytes are {…, 0x02, 2, YY, M, D, h, m, 0}.
        /// </summary>
        protected virtual void FillRequestReadArchive(ProcessRequestData data, List<byte> request)
        {
            int archiveType, storeType;
            var archType = ObvaTo.Data.ArchiveTimeSpan.GetArchiveType(this.EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Span);
            switch (archType)
            {
                case ArchiveTypeEnum.Day:
                    archiveType = 0x00;
                    break;
                case ArchiveTypeEnum.HalfHour:
                    archiveType = 0x01;
                    break;
                case ArchiveTypeEnum.Hour:
                    archiveType = 0x02;
                    break;
                case ArchiveTypeEnum.Quarter:
                    archiveType = 0x06;
                    break;
                default:
                    archiveType = 0x05;
                    break;
            }

            // The page number is the tag's Sys, which OnProcessResponse increments after each
            // page. The cast requires EquipTask.Tag to hold an Esco_Terra_M_TagInfo already.
            storeType = ((Esco_Terra_M_TagInfo)data.EquipTask.Tag).Sys;

            request.Add((byte)archiveType);
            request.Add((byte)storeType);

            var dateTime = data.EquipTask.RowKey.GetTime();
            var year = dateTime.Year;
            // The year goes out as one byte relative to its century: years 1900–1999 minus 1900,
            // later years minus 2000, so both 1900 and 2000 encode as 0. Years before 1900 add no
            // year byte.
            if (year >= 1900 && year <= 1999)
                request.Add((byte)(year - 1900));

            if (year > 1999)
                request.Add((byte)(year - 2000));

            request.Add((byte)(dateTime.Month));
            request.Add((byte)(dateTime.Day));
            request.Add((byte)(dateTime.Hour));
            request.Add((byte)(dateTime.Minute));
            request.Add(0);
        }

        /// <summary>
        /// Checks errors in the same order as a plain typed write, except that FORMAT_DAY_MONTH
        /// parses text instead of calling ConvertStrValueToDataValue. The resulting bytes are
        /// framed without a byte swap.
        /// </summary>
        protected override void OnProcessRequestWriteInternal(ProcessRequestData data)
        {
            if (data.EquipTask.ValueWrite == null)
            {
                data.Error = ErrorEnum.ERR_CONFIG_NO_DATA_FOR_WRITE;
                return;
            }

            var m_dataType = (TypeCode)data.EquipTask.ReqParam.DataType;
            var rawDataType = (TypeCode)data.EquipTask.ReqParam.RawDataType;
            if (rawDataType != TypeCode.Empty)
                m_dataType = rawDataType;

            // check data type
            if (m_dataType == TypeCode.Empty)
            {
                data.Error = ErrorEnum.ERR_CONFIG_NO_DATA_TYPE;
                return;
            }

            // получим размер записываемых данных и их самих
            int dataSize;
            byte[] dataWrite;

            if (data.EquipTask.ReqParam.Format == FORMAT_DAY_MONTH)
            {
                dataSize = VspCommonHelper.GetDataSizeByTypeCode(m_dataType);
                dataWrite = new byte[dataSize];
                DateTime dt;
                // Accepts a day and a month joined by a dash, with or without leading zeros, such
                // as "5-03" or "05-3", and parses them culture-invariantly.
                string[] parsingRusMask = { "dd-MM", "d-MM", "dd-M", "d-M" };
                if (!DateTime.TryParseExact(data.EquipTask.ValueWrite, parsingRusMask, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dt))
                {
                    data.Error = ErrorEnum.ERR_DE_BAD_DATA_FOR_WRITE;
                    return;
                }
                // Puts the month in byte 0 and the day in byte 1, so "05-03" becomes {3, 5}, the
                // layout GetParsedParam reads back. The buffer is sized by the data type and must
                // hold at least two bytes.
                dataWrite[1] = (byte)dt.Day;
                dataWrite[0] = (byte)dt.Month;
            }
            else
            {
                object dataValue = ConvertStrValueToDataValue(data, data.EquipTask.ValueWrite, m_dataType, false);
                if (dataValue == null)
                {
                    data.Error = ErrorEnum.ERR_DE_BAD_DATA_FOR_WRITE;
                    return;
                }

                dataSize = VspCommonHelper.GetDataSizeByTypeCode(m_dataType);
                dataWrite = VspCommonHelper.GetBytes(dataValue);

                // DateTime values skip the length check.
                if (dataValue.GetType() != typeof(DateTime))
                {
                    if (dataWrite == null || dataWrite.Length > dataSize)
                    {
                        data.Error = ErrorEnum.ERR_DE_BAD_DATA_FOR_WRITE;
                        return;
                    }
                }
            }

            // Only functions 3, 6 and 16 produce a write frame; any other function gives
            // ERR_CONFIG_INVALID_REQUEST_TYPE.
            if (data.EquipTask.ReqParam.FunctionNumber == 3 ||
                data.EquipTask.ReqParam.FunctionNumber == 6 ||
                data.EquipTask.ReqParam.FunctionNumber == 16)
            {
                // A 1-byte type is padded to a full register, {v, 0}; every other size keeps its
                // converted length.
                byte[] writeArray = (dataSize == 1) ? new byte[2] : (new byte[dataWrite.Length]);
                System.Array.Copy(dataWrite, 0, writeArray, 0, dataWrite.Length);
                // A payload over 6 bytes gives an empty request and an error.
                if (writeArray.Length > (RegisterStoreSize * 3))
                {
                    data.RequestData = Enumerable.Empty<byte>().ToArray();
                    data.Error = ErrorEnum.ERR_DE_BAD_DATA_FOR_WRITE;
                    return;
                }
                else
                    data.RequestData = this.WriteRegisterRequest(data, writeArray);

                data.Error = ErrorEnum.Ok;
                return;
            }
            data.Error = ErrorEnum.ERR_CONFIG_INVALID_REQUEST_TYPE;
        }

        /// <summary>
        /// Functions 3 and 16 go out as function 16 with a register count and a byte count before
        /// the data; function 6 sends the data straight after the address. Example: function 6,
        /// address 0x0020 and data {0x12, 0x34} give {0, 6, 0x00, 0x20, 0x12, 0x34, 0, 0}.
        /// </summary>
        protected virtual byte[] WriteRegisterRequest(ProcessRequestData data, byte[] dataRequest)
        {
            var requestDataList = new List<byte>();

            requestDataList.Add(0); /* id */
            requestDataList.Add(data.EquipTask.ReqParam.FunctionNumber == 3 || data.EquipTask.ReqParam.FunctionNumber == 16 ? (byte)16 : (byte)6); /* function number */
            requestDataList.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8));
            requestDataList.Add((byte)(data.EquipTask.ReqParam.ReadCode & 0xff));
            // speciifc parameters by function number
            if (data.EquipTask.ReqParam.FunctionNumber == 3 || data.EquipTask.ReqParam.FunctionNumber == 16)
            {
                int dataSize = dataRequest.Length;
                dataSize = (dataSize % RegisterStoreSize == 0) ? (dataSize / RegisterStoreSize) : ((dataSize + 1) / RegisterStoreSize);
                requestDataList.Add((byte)(dataSize >> 8));
                requestDataList.Add((byte)(dataSize & 0xff));
                requestDataList.Add((byte)dataRequest.Length);
            }
            foreach (var b in dataRequest)
            {
                requestDataList.Add(b);
            }
            // crc
            requestDataList.Add(0);
            requestDataList.Add(0);
            return requestDataList.ToArray();
        }

        /// <summary>
        /// Sets Value, TableKey and Ok only once a result is complete. An intermediate archive page
        /// returns early after building the next request. An error set during parsing, other than
        /// ERR_PARTIAL, also leaves Value unset.
        /// </summary>
        protected override void OnProcessResponse(ProcessResponseData data)
        {
            string response = string.Empty;

            // A set high bit in the function byte marks an exception reply. Its code in byte 2
            // maps to Err270_ModBus plus that code.
            if ((data.ResponseData[1] & 0x80) > 0)
            {
                data.Error = ErrorEnum.Err270_ModBus + data.ResponseData[2];
                return;
            }

            // параметр функции 17
            if (data.EquipTask.ReqParam.FunctionNumber == 17)
            {
                // Function 17 replies are read as text through GetEquipVersion.
                response = DriverHelper.SetFrames(GetEquipVersion(data));
            }
            // параметр функции 1
            else if (data.EquipTask.ReqParam.FunctionNumber == 1 || data.EquipTask.ReqParam.FunctionNumber == 2)
            {
                if (data.EquipTask.RequestType == RequestTypeEnum.Write)
                {
                    response = DriverHelper.SetFrames(data.EquipTask.ValueWrite);
                }
                else
                {
                    // Boolean reads use only the lowest bit of the first payload byte; other types
                    // are returned as a hex string of the payload.
                    if (data.EquipTask.ReqParam.DataType == (int)TypeCode.Boolean)
                    {
                        var array = this.GetClearedData(data);
                        response = DriverHelper.SetFrames(this.ConvertDataValueToStrValue((array[0] & 0x01) > 0 ? true : false, true));
                    }
                    else
                    {
                        IEnumerable<byte> array = this.GetClearedData(data);
                        response = DriverHelper.SetFrames(HexString.FromBytes(ref array));
                    }
                }
            } // параметр функции 3 или 4
            else if (data.EquipTask.ReqParam.FunctionNumber == 3 || data.EquipTask.ReqParam.FunctionNumber == 4)
            {
                response = DriverHelper.SetFrames(this.GetParsedParam(data));
            }
            else if (data.EquipTask.ReqParam.FunctionNumber == FUNCTIONNUMBER_ARCHIVE)
            {

                if (this.IsGetArchiveStructure(data))
                {
                    // A structure reply is answered with the table's field names and installs a
                    // fresh tag. The record reads that follow therefore start at page 0 with
                    // offset 0.
                    var fields = GetFieldNameStrings(data, false);
                    response = DriverHelper.SetFramesAndJoin(fields);
                    Esco_Terra_M_TagInfo tagEscoTerra = new Esco_Terra_M_TagInfo();
                    data.EquipTask.Tag = tagEscoTerra;
                }
                else
                {
                    // Record replies rely on the tag installed by the structure step or left by
                    // earlier rounds; the cast fails if Tag holds anything else.
                    var tagEscoTerra = (Esco_Terra_M_TagInfo)data.EquipTask.Tag;
                    if (data.ResponseData[2] == 0) // если прибор не имеет данных - ответ должен состоять из "==================================*"
                    {
                        data.Value = DriverHelper.SetFramesAndJoin(GetStringsNoData(data.EquipTask));
                        data.TableKey = data.EquipTask.RowKey;
                        // Resetting the tag and Stage here lets the next record start again from
                        // page 0 after an empty reply.
                        tagEscoTerra.Refresh();
                        data.EquipTask.Stage = 0;
                        data.EquipTask.Tag = tagEscoTerra;
                        data.Error = ErrorEnum.Ok;
                        return;
                    }

                    // Round 0 allocates the 1022-byte record buffer and later rounds append at
                    // ReceivedBufferOffset, so the pages of one record must total at most 1022
                    // bytes.
                    if (data.EquipTask.Stage == 0)
                        tagEscoTerra.ReceivedBuffer = new byte[Esco_Terra_M_TagInfo.archivesDataSize];

                    var b = GetClearedData(data);

                    System.Array.Copy(b, 0, tagEscoTerra.ReceivedBuffer, tagEscoTerra.ReceivedBufferOffset, b.Length);
                    tagEscoTerra.ReceivedBufferOffset += b.Length;

                    // Stages 0 to 3 each request another page, so a record takes five replies,
                    // stages 0–4, covering pages Sys 0–4, before it is parsed.
                    if (data.EquipTask.Stage < 4) // посылаем запрос на следующую страницу
                    {
                        tagEscoTerra.Sys++;
                        data.EquipTask.Stage++;
                        data.EquipTask.Tag = tagEscoTerra;
                        // Rebuilds the request on the same data object, with Sys already advanced
                        // so that FillRequestReadArchive sends the new page number; returning here
                        // leaves Value unset.
                        this.OnProcessRequest(data);
                        return;
                    }
                    else
                    {
                        // After the fifth page the whole buffer is parsed, and the tag is reset
                        // for the next record.
                        response = DriverHelper.SetFramesAndJoin(GetParsedArchive(data));
                        tagEscoTerra.Refresh();
                        data.EquipTask.Stage = 0;
                        data.EquipTask.Tag = tagEscoTerra;
                        data.Error = ErrorEnum.Ok;
                    }
                }
            }

            if (data.Error != ErrorEnum.ERR_PARTIAL && data.Error != ErrorEnum.Ok)
                return;

            data.Value = response;
            data.Error = ErrorEnum.Ok;
            data.TableKey = data.EquipTask.RowKey;

        }

        /// <summary>
        /// Returns one string per table field that has both a device layout and a stored type, in
        /// table order, decoded from the assembled buffer.
        /// </summary>
        protected override IEnumerable<string> GetParsedArchive(ProcessResponseData data)
        {
            var parts = new List<string>();

            // получим список полей, для которых необходимо извлечь данные
            var fields = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(field => field.DataTypeRealDevice != null && field.StoreNatural != null).ToList();

            byte[] receivedBuffer;
            // если искомая запись пуста, то одно из полей(обычно первое) буфера(штамп времени) не совпадёт с искомым => вернём пустую строку
            var tagEscoTerra = (Esco_Terra_M_TagInfo)data.EquipTask.Tag;
            if (data.EquipTask.RowKey.Type == TableKeyTypeEnum.Time && fields.Count > 0)
            {
                // DateTime equality compares ticks only, so the UTC kind from
                // SecondsFrom2000ToDateTime does not affect the match with the row time.
                if (fields[0].StoreNatural.DataType.Type == typeof(DateTime) || fields[0].StoreNatural.DataType.Type == typeof(DateTime?))
                {
                    receivedBuffer = new byte[fields[0].DataTypeRealDevice.Size];
                    System.Array.Copy(tagEscoTerra.ReceivedBuffer, fields[0].DataTypeRealDevice.Offset, receivedBuffer, 0, fields[0].DataTypeRealDevice.Size);
                    if (this.SecondsFrom2000ToDateTime(receivedBuffer) != data.EquipTask.RowKey.GetTime())
                        return GetStringsNoData(data.EquipTask);
                }
            }

            for (int i = 0; i < fields.Count; i++)
            {
                object dataValue = this.GetArchiveFieldValue(tagEscoTerra.ReceivedBuffer, fields[i]);

                // добавим строку в буфер
                parts.Add(this.ConvertDataValueToStrValue(dataValue, true));
            }
            return parts;
        }

        /// <summary>
        /// Copies Size bytes starting at Offset out of the assembled buffer. Timestamp fields are
        /// decoded as seconds since 2000. Every other field is passed through GetNormalSizeBuffer
        /// with the size of its device type code, then decoded by that code.
        /// </summary>
        protected virtual object GetArchiveFieldValue(byte[] receivedBuffer, TableFieldInfo fieldInfo)
        {
            // копирование данных из буфера
            byte[] tmpReceivedBuffer;
            object dataValue = null;
            tmpReceivedBuffer = new byte[fieldInfo.DataTypeRealDevice.Size];
            System.Array.Copy(receivedBuffer, fieldInfo.DataTypeRealDevice.Offset, tmpReceivedBuffer, 0, fieldInfo.DataTypeRealDevice.Size);

            if (fieldInfo.StoreNatural.DataType.Type == typeof(DateTime) || fieldInfo.StoreNatural.DataType.Type == typeof(DateTime?))
            {
                dataValue = this.SecondsFrom2000ToDateTime(tmpReceivedBuffer);
            }
            else
            {
                var m_dataType = System.Type.GetTypeCode(fieldInfo.DataTypeRealDevice.Type);
                tmpReceivedBuffer = this.GetNormalSizeBuffer(tmpReceivedBuffer, VspCommonHelper.GetDataSizeByTypeCode(m_dataType));
                dataValue = VspCommonHelper.GetRawDataValue(tmpReceivedBuffer, 0, m_dataType);
            }
            return dataValue;
        }


        /// <summary>
        /// Writes echo the value that was sent. Reads choose a decoding by Format, and the branches
        /// that set dataValue go on to the unit lookup, the algorithm and the tab-separated "value,
        /// unit" output. The version and day-month formats return their text directly, with no
        /// unit.
        /// </summary>
        protected override string GetParsedParam(ProcessResponseData data)
        {
            object dataValue = null;
            string valueStr = string.Empty;

            if (data.EquipTask.RequestType == RequestTypeEnum.Write)
                return data.EquipTask.ValueWrite;
            byte[] receivedBuffer;
            if (data.EquipTask.ReqParam.Format == 100 || data.EquipTask.ReqParam.Format == 101)
            {
                receivedBuffer = this.GetClearedData(data);
                dataValue = VspCommonHelper.GetRawDataValue(receivedBuffer, 0, TypeCode.UInt32);
                // Formats 100 and 101 read a UInt32 Unix timestamp.
                dataValue = ObvaTo.Data.EquipTypeHelper.UnixTimeStampToDateTime((uint)dataValue);
            }
            else if (data.EquipTask.ReqParam.Format == 102)
            {
                receivedBuffer = this.GetClearedData(data);
                dataValue = this.SecondsFrom2000ToDateTime(receivedBuffer);
            }
            else if (data.EquipTask.ReqParam.Format == VERSION_FOUR_BYTES)
            {
                receivedBuffer = this.GetClearedData(data);
                var day = receivedBuffer[3];
                var dayMonth = receivedBuffer[2];
                var Host = receivedBuffer[1];
                var portProperties = receivedBuffer[0];
                var retVal = String.Format("{0:D2}.{1:D2}.{2:D2}.{3:D2}", day, dayMonth, Host, portProperties);
                return retVal;
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_DAY_MONTH)
            {
                receivedBuffer = this.GetClearedData(data);
                // Byte 1 is the day and byte 0 the month, matching the write layout, so {3, 5}
                // prints "05-03".
                int day = receivedBuffer[1];
                int monty = receivedBuffer[0];
                var retVal = string.Format("{0:D2}-{1:D2}", day, monty);
                return retVal;
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_DATETIME_FROM_2000)
            {
                dataValue = this.GetFormattedLongFloat(this.GetClearedData(data), 0, true, 4);
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_BITFIELD)
            {
                // The bitfield and indicator formats pass true as the flag to HexString.FromBytes;
                // the plain hex formats pass false.
                IEnumerable<byte> responseData = this.GetClearedData(data);
                bool val = true;
                dataValue = HexString.FromBytes(ref responseData, ref val);
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_HEX_WITH_INDICATOR)
            {
                IEnumerable<byte> responseData = this.GetClearedData(data);
                bool val = true;
                dataValue = HexString.FromBytes(ref responseData, ref val);
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_HEX_WITHOUT_INDICATOR)
            {
                IEnumerable<byte> responseData = this.GetClearedData(data);
                bool val = false;
                dataValue = HexString.FromBytes(ref responseData, ref val);
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_HEX_REVERSE_WITHOUT_INDICATOR)
            {
                // Reverses the fresh array from GetClearedData in place, so {0x01, 0x02} becomes
                // {0x02, 0x01} before the hex conversion.
                receivedBuffer = this.GetClearedData(data);
                System.Array.Reverse(receivedBuffer);
                IEnumerable<byte> responseData = receivedBuffer;
                bool val = false;
                dataValue = HexString.FromBytes(ref responseData, ref val);
            }
            else
            {
                // Default path: decodes by the effective data type. An Empty type leaves dataValue
                // null and ends in ERR_CONFIG_NO_DATA_TYPE.
                TypeCode m_dataType = (TypeCode)data.EquipTask.ReqParam.DataType;
                TypeCode rawDataType = (TypeCode)data.EquipTask.ReqParam.RawDataType;
                if (rawDataType != TypeCode.Empty)
                    m_dataType = rawDataType;

                if (m_dataType != TypeCode.Empty)
                {
                    receivedBuffer = this.GetClearedData(data);
                    dataValue = VspCommonHelper.GetRawDataValue(receivedBuffer, 0, m_dataType);
                }
            }

            if (dataValue == null)
            {
                data.Error = ErrorEnum.ERR_CONFIG_NO_DATA_TYPE;
                return string.Empty;
            }

            // поиск единицы измерения и если нет возврат пустой строки
            MeasureUnitInfo measureUnitInfo = this.GetMeasureUnitInfo(data);
            if (measureUnitInfo == null)
            {
                data.Error = ErrorEnum.ERR_CONFIG_INVALID_MEASURE_UNIT_CODE;
                return string.Empty;
            }

            // поиск функции над объектом и если нашлась - выполнение
            if (algorithmFuncs.ContainsKey(data.EquipTask.ReqParam.AlgorithmCode))
            {
                // A registered algorithm for AlgorithmCode transforms the value before formatting;
                // unknown codes leave it unchanged.
                dataValue = algorithmFuncs[data.EquipTask.ReqParam.AlgorithmCode].Invoke(dataValue);
            }

            valueStr = this.ConvertDataValueToStrValue(dataValue, true);
            return string.Format("{0}\t{1}", valueStr, measureUnitInfo.Name);
        }

        /// <summary>
        /// Reads a UInt32 from the first four bytes and adds that many seconds to midnight UTC at
        /// the start of 2000, so 86400 gives one day later.
        /// </summary>
        protected virtual DateTime SecondsFrom2000ToDateTime(byte[] buffer)
        {
            object ss = VspCommonHelper.GetRawDataValue(buffer, 0, TypeCode.UInt32);
            var dt = new DateTime(2000, 1, 1, 0, 0, 0, 0, DateTimeKind.Utc);
            return dt.AddSeconds(Convert.ToDouble(ss));
        }

        protected override string GetEquipVersion(ProcessResponseData data)
        {
            // Decodes the payload with code page 1251 and strips NUL characters, so a zero-padded
            // text field loses its padding.
            return System.Text.Encoding.GetEncoding(1251).GetString(GetClearedData(data)).Replace("\0", "");
        }

        /// <summary>
        /// Radio-modem and Vsm2000p connections turn RTS on; all other connection types leave the
        /// port properties unchanged.
        /// </summary>
        protected override void OnSetComPortCondition(ObvaTo.Drivers.Ports.TsSerialProperties portProperties)
        {
            var connType = this.Equip.GroupConnectionDef.Type;
            switch (connType)
            {
                case ConnectionTypeEnum.RadioModem:
                case ConnectionTypeEnum.Vsm2000p:
                    portProperties.RtsEnable = true;
                    break;
            }
        }
    }
}
