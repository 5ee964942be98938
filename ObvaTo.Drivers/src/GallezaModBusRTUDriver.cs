/*
 * Builds ModBus RTU request frames and parses the replies for plain register and coil reads, the
 * name-and-version query, archive and journal records, and register or coil writes. Every request
 * starts with a zero address byte and ends with two zero bytes reserved for the checksum. On the
 * request side, Format and FunctionNumber choose between archive, journal, version and plain read.
 * On the response side, GetClearedData strips the 3-byte header, and the same tests choose the
 * parser, so the two sides must be changed together. Multi-byte values travel with the high byte
 * first and are reversed before they are decoded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Драйвер ModBus RTU: чтение и запись регистров (функции 1-6, 16), имя и версия (0x11), архивы и журналы.
    /// Запрос: адрес (заполняется в OnCompleteRequestData), функция, данные, 2 байта CRC.
    /// </summary>
    public class GallezaModBusRTUDriver : DriverStandartBaseValues
    {
        //Значения совпадают со смещениями третьей части архивной записи (220 + 80 + 1, + 2, + 3)
        public const int FORMAT_GET_SPECIFIC_IDENTIFICATION_OBJECT = 301;
        /// <summary>
        /// Unlike its neighbours, this value has no branch of its own in this class; only
        /// FORMAT_USER_SERIAL_NUMBER and FORMAT_ARCHIVE are tested here.
        /// </summary>
        public const int FORMAT_GET_BASIC_REGULAR_DEVICE_IDENTIFICATION = 302;
        //Заводской номер из настроек прибора
        public const int FORMAT_USER_SERIAL_NUMBER = 303;
        //Выборка данных архива
        public const int ARCHIVE = FORMAT_ARCHIVE;

        public GallezaModBusRTUDriver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol)
        {
        }

        #region Запрос

        protected override void OnProcessRequestReadInternal(ProcessRequestData data)
        {
            // The leading zero reserves the address byte, so every branch below adds bytes after
            // it.
            var request = new List<byte> { 0 };
            var param = data.EquipTask.ReqParam;
            if (param.Format == FORMAT_ARCHIVE)
            {
                // Archive requests take their function, archive number and key from the helper,
                // which returns false when the task has no row key.
                if (!FillRequestReadArchive(data, request))
                {
                    // An error already set by the helper is kept; only the default Unknown is
                    // replaced.
                    if (data.Error == ErrorEnum.Unknown)
                        data.Error = ErrorEnum.incorrectRequest;
                    return;
                }
            }
            else if (param.Format == FORMAT_JOURNAL || param.Format == FORMAT_JOURNAL_PARSE_STRING)
            {
                // The function byte is added here because ReadJournalRequest writes only the
                // journal number and the record number.
                request.Add((byte)param.FunctionNumber);
                if (!ReadJournalRequest(data, request))
                {
                    if (data.Error == ErrorEnum.Unknown)
                        data.Error = ErrorEnum.incorrectRequest;
                    return;
                }
            }
            else if (param.FunctionNumber == FUNCTIONNUMBER_NAMEANDVERSION)
                request.Add(FUNCTIONNUMBER_NAMEANDVERSION);
            else
            {
                // Plain read: function, start register, then a count of bits or registers, each as
                // two bytes with the high byte first.
                request.Add((byte)param.FunctionNumber);
                // Начальный адрес
                request.Add((byte)(param.ReadCode >> 8));
                request.Add((byte)(param.ReadCode & 0xFF));
                int count;
                if (param.FunctionNumber == ModBusRTUProtocol.MODBUS_FUNCTION_NUMBER_READ_COILS || param.FunctionNumber == ModBusRTUProtocol.MODBUS_FUNCTION_NUMBER_READ_DISCRETES)
                    count = param.RawDataSize; // количество битов
                else
                {
                    // Bit fields, strings and dates take their byte length from RawDataSize; every
                    // other type uses the fixed size of its type code.
                    int dataSize = param.Format == FORMAT_BITFIELD || param.DataType == (int)TypeCode.String || param.DataType == (int)TypeCode.DateTime
                        ? param.RawDataSize
                        : VspCommonHelper.GetDataSizeByTypeCode(GetTypeCode(data));
                    // Rounds the byte length up to whole 16-bit registers: a 4-byte value needs 2
                    // registers, and 5 bytes need 3.
                    count = (dataSize + 1) >> 1; // количество регистров
                }
                // A zero count arises when RawDataSize is zero or the type has no fixed size; no
                // request is produced in that case.
                if (count == 0)
                {
                    data.Error = ErrorEnum.INCORRECT_DATA_SIZE;
                    return;
                }
                // Example with function 3, ReadCode 0x0102 and an Int32: the frame becomes 00 03
                // 01 02 00 02 00 00.
                request.Add((byte)(count >> 8));
                request.Add((byte)(count & 0xFF));
            }
            // Контрольная сумма
            request.Add(0);
            request.Add(0);
            // The two zero bytes just added are placeholders for the CRC.
            data.RequestData = request.ToArray();
            data.Error = ErrorEnum.Ok;
        }

        /// <summary>
        /// Запрос записи архива: функция, номер архива (2 байта), ключ записи - номер либо время UNIX (4 байта), старшие байты первыми
        /// </summary>
        protected virtual bool FillRequestReadArchive(ProcessRequestData data, List<byte> request)
        {
            var rowKey = data.EquipTask.RowKey;
            // Without a row key there is no record to address, and the caller turns the false
            // result into incorrectRequest.
            if (rowKey == null)
                return false;
            // Time keys are sent as UNIX seconds, and index keys as the record number.
            uint key = rowKey.Type == TableKeyTypeEnum.Time ? (uint)rowKey.GetTime().DateTimeToUnixTimeStamp() : (uint)rowKey.GetIndex();
            request.Add((byte)data.EquipTask.ReqParam.FunctionNumber);
            request.Add((byte)(data.EquipTask.ReqParam.ParamNumber >> 8));
            request.Add((byte)data.EquipTask.ReqParam.ParamNumber);
            // The GetBytes result is reversed, so on a little-endian host the key goes out high
            // byte first: key 0x105 gives 00 00 01 05.
            request.AddRange(BitConverter.GetBytes(key).Reverse());
            return true;
        }

        /// <summary>
        /// Запрос записи регистров (функция 16): адрес регистра - код чтения параметра, число регистров, число байт, данные, место под CRC
        /// </summary>
        protected byte[] WriteRegisterRequest(ProcessRequestData data, byte[] dataRequest)
        {
            // Rounds up to whole registers: 3 data bytes give 2 registers.
            int registerCount = (dataRequest.Length + 1) / 2;
            var request = new List<byte> { 0, ModBusRTUProtocol.PresetMultipleHoldingRegisters,
                (byte)(data.EquipTask.ReqParam.ReadCode >> 8), (byte)(data.EquipTask.ReqParam.ReadCode & 0xFF),
                (byte)(registerCount >> 8), (byte)(registerCount & 0xFF), (byte)dataRequest.Length };
            request.AddRange(dataRequest);
            request.Add(0);
            request.Add(0);
            return request.ToArray();
        }

        /// <summary>
        /// Запрос записи катушки (функция 5): 1 - включить (FF 00), иначе выключить (00 00)
        /// </summary>
        protected byte[] WriteCoilRequest(ProcessRequestData data, byte[] dataRequest)
        {
            // Eight bytes: address, function, register, the FF or 00 on-value with a zero low
            // byte, and two CRC placeholders. An empty dataRequest, or any first byte other than
            // 1, sends 00 00 (off).
            return new byte[] { 0, ModBusRTUProtocol.MODBUS_FUNCTION_NUMBER_WRITE_SINGLE_COIL,
                (byte)(data.EquipTask.ReqParam.ReadCode >> 8), (byte)(data.EquipTask.ReqParam.ReadCode & 0xFF),
                dataRequest.Length > 0 && dataRequest[0] == 1 ? (byte)0xFF : (byte)0, 0, 0, 0 };
        }

        /// <summary>
        /// Запрос записи журнала (функция уже в запросе): номер журнала (2 байта), номер записи (4 байта), старшие байты первыми
        /// </summary>
        protected virtual bool ReadJournalRequest(ProcessRequestData data, List<byte> request)
        {
            var rowKey = data.EquipTask.RowKey;
            // A missing row key makes the caller report incorrectRequest.
            if (rowKey == null)
                return false;
            request.Add((byte)(data.EquipTask.ReqParam.ParamNumber >> 8));
            request.Add((byte)data.EquipTask.ReqParam.ParamNumber);
            // The record number goes out as 4 bytes; reversing the GetBytes result puts the high
            // byte first on a little-endian host.
            request.AddRange(BitConverter.GetBytes((uint)rowKey.GetIndex()).Reverse());
            return true;
        }

        /// <summary>
        /// Запись: функции 5 (катушка), 6 (регистр), 16 (несколько регистров) по коду записи параметра
        /// </summary>
        protected override void OnProcessRequestWriteInternal(ProcessRequestData data)
        {
            var param = data.EquipTask.ReqParam;
            // WriteCode is sent as the function number, while the register address still comes
            // from ReadCode.
            var request = new List<byte> { 0, (byte)param.WriteCode, (byte)(param.ReadCode >> 8), (byte)(param.ReadCode & 0xFF) };
            var typeCode = GetTypeCode(data);
            object value = ConvertStrValueToDataValue(data, data.EquipTask.ValueWrite, typeCode, false);
            // A string that cannot be converted to the parameter's type stops the write before any
            // frame is built.
            if (value == null)
            {
                data.Error = ErrorEnum.ERROR_CONVERT_VALUE;
                return;
            }
            byte[] valueBytes = VspCommonHelper.GetBytes(value);
            // The bytes are reversed so that, for a low-byte-first layout, the high byte goes out
            // first.
            Array.Reverse(valueBytes);
            switch (param.WriteCode)
            {
                case ModBusRTUProtocol.MODBUS_FUNCTION_NUMBER_WRITE_SINGLE_COIL:
                    // For a coil, only the truth of the value matters: true sends FF 00, and false
                    // sends 00 00.
                    request.Add(Convert.ToBoolean(value) ? (byte)0xFF : (byte)0);
                    request.Add(0);
                    break;
                case ModBusRTUProtocol.MODBUS_FUNCTION_NUMBER_WRITE_SINGLE_REGISTER:
                    // The bytes are reversed back, fitted to 2 bytes by GetNormalSizeBuffer, then
                    // reversed again, so exactly one register goes out with its high byte first.
                    valueBytes = GetNormalSizeBuffer(valueBytes.Reverse().ToArray(), 2).Reverse().ToArray();
                    request.AddRange(valueBytes);
                    break;
                case ModBusRTUProtocol.MODBUS_FUNCTION_NUMBER_WRITE_MULTILE_REGISTERS:
                    // An odd length gets a leading zero byte, so the value fills whole registers;
                    // the padding sits on the high side.
                    if (valueBytes.Length % 2 != 0)
                        valueBytes = new byte[] { 0 }.Concat(valueBytes).ToArray();
                    // The register count is the length divided by 2, sent as two bytes (>> 9 gives
                    // the high byte of Length >> 1), followed by the byte count; an Int32 yields
                    // 00 02 04.
                    request.Add((byte)(valueBytes.Length >> 9));
                    request.Add((byte)(valueBytes.Length >> 1));
                    request.Add((byte)valueBytes.Length);
                    request.AddRange(valueBytes);
                    break;
                default:
                    // Any other write function leaves RequestData unset.
                    data.Error = ErrorEnum.INCORRECT_WRITE_CODE;
                    return;
            }
            request.Add(0);
            request.Add(0);
            data.RequestData = request.ToArray();
            data.Error = ErrorEnum.Ok;
        }

        #endregion

        #region Ответ

        protected override void OnProcessResponse(ProcessResponseData data)
        {
            // Исключение ModBus: к Err270_ModBus прибавляется код исключения
            if ((data.ResponseData[1] & 0x80) > 0)
            {
                data.Error = (ErrorEnum)((int)ErrorEnum.Err270_ModBus + data.ResponseData[2]);
                return;
            }
            string str;
            var param = data.EquipTask.ReqParam;
            if (param.Format == FORMAT_ARCHIVE)
                str = DriverHelper.SetFramesAndJoin(data.EquipTask.IsParseOnly ? GetParsedArchiveFromAsd(data) : GetParsedArchive(data));
            else if (param.Format == FORMAT_JOURNAL || param.Format == FORMAT_JOURNAL_PARSE_STRING)
                str = DriverHelper.SetFramesAndJoin(ParseJournalString(data));
            else if (param.FunctionNumber == FUNCTIONNUMBER_NAMEANDVERSION)
                str = DriverHelper.SetFrames(GetEquipVersion(data));
            else
                str = DriverHelper.SetFrames(GetParsedParam(data));
            // A parser that recorded an error leaves Value and TableKey unset; only Unknown or Ok
            // falls through to success.
            if (data.Error != ErrorEnum.Unknown && data.Error != ErrorEnum.Ok)
                return;
            data.TableKey = data.EquipTask.RowKey;
            data.Value = str;
            data.Error = ErrorEnum.Ok;
        }

        /// <summary>
        /// Данные ответа: после адреса, функции и счётчика байт (байт 2)
        /// </summary>
        internal override byte[] GetClearedData(ProcessResponseData data)
        {
            // Byte 2 is the byte count of the reply, so the trailing CRC is excluded: for 01 03 04
            // AA BB CC DD crc crc the result is AA BB CC DD.
            return data.ResponseData.Skip(3).Take(data.ResponseData[2]).ToArray();
        }

        /// <summary>
        /// Данные ответа в порядке байт для BitConverter (в ModBus старший байт первым)
        /// </summary>
        internal override byte[] GetClearedAndSwappedData(ProcessResponseData data)
        {
            return ModBusRTUProtocol.SwapByte(GetClearedData(data), 1);
        }

        /// <summary>
        /// Тип значения: тип "сырых" данных, если задан, иначе тип данных параметра
        /// </summary>
        protected static TypeCode GetTypeCode(ProcessRequestData data)
        {
            TypeCode rawDataType = (TypeCode)data.EquipTask.ReqParam.RawDataType;
            // A RawDataType of Empty means none is set, and the parameter's DataType is used
            // instead.
            return rawDataType != TypeCode.Empty ? rawDataType : (TypeCode)data.EquipTask.ReqParam.DataType;
        }

        protected override string GetParsedParam(ProcessResponseData data)
        {
            // For a write, the reply is not decoded; the value that was written is reported back.
            if (data.EquipTask.RequestType == RequestTypeEnum.Write)
                return data.EquipTask.ValueWrite;

            object value;
            var param = data.EquipTask.ReqParam;
            if (param.Format == FORMAT_USER_SERIAL_NUMBER)
                value = data.EquipTask.Equip.EquipDef.SerialNumber.Trim();
            else if (param.FunctionNumber == ModBusRTUProtocol.MODBUS_FUNCTION_NUMBER_READ_COILS || param.FunctionNumber == ModBusRTUProtocol.MODBUS_FUNCTION_NUMBER_READ_DISCRETES)
                value = (GetClearedData(data)[0] & 1) != 0;
            else
            {
                TypeCode typeCode = GetTypeCode(data);
                if (typeCode == TypeCode.Empty)
                {
                    data.Error = ErrorEnum.INCORRECT_DATA_TYPE;
                    return string.Empty;
                }
                if (typeCode == TypeCode.String)
                    value = System.Text.Encoding.GetEncoding(1251).GetString(GetClearedData(data)).Replace("\0", "");
                else
                {
                    int size = VspCommonHelper.GetDataSizeByTypeCode(typeCode);
                    byte[] buffer = GetClearedData(data);
                    // A reply shorter than the type's size is rejected before decoding.
                    if (buffer.Length < size)
                    {
                        data.Error = ErrorEnum.INCORRECT_DATA_SIZE;
                        return string.Empty;
                    }
                    // Only the first size bytes are used; they are swapped from the
                    // high-byte-first order before GetRawDataValue reads them at offset 0.
                    value = VspCommonHelper.GetRawDataValue(ModBusRTUProtocol.SwapByte(buffer.Take(size).ToArray(), 1), 0, typeCode);
                }
                // An optional conversion chosen by AlgorithmCode is applied to the decoded value
                // before it is formatted.
                if (algorithmFuncs.ContainsKey(param.AlgorithmCode))
                    value = algorithmFuncs[param.AlgorithmCode].Invoke(value);
            }

            // A measure unit is required for every parameter, including serial numbers and coils;
            // without one the result is empty and an error is set.
            MeasureUnitInfo measureUnit = GetMeasureUnitInfo(data);
            if (measureUnit == null)
            {
                data.Error = ErrorEnum.ERROR_NOT_MEASUREUNIT;
                return string.Empty;
            }
            // The result is the value and its unit separated by a tab.
            return $"{ConvertDataValueToStrValue(value, true)}\t{MeasureUnitHelper.MeasureUnitToString(measureUnit)}";
        }

        /// <summary>
        /// Имя и версия (функция 0x11): текст данных ответа
        /// </summary>
        protected override string GetEquipVersion(ProcessResponseData data)
        {
            // Same 1251 decoding as string parameters, with surrounding whitespace also trimmed.
            return System.Text.Encoding.GetEncoding(1251).GetString(GetClearedData(data)).Replace("\0", "").Trim();
        }

        protected override IEnumerable<string> GetParsedArchive(ProcessResponseData data)
        {
            return GetParsedArchiveFromAsd(data);
        }

        /// <summary>
        /// Запись архива: поля таблицы, имеющиеся в приборе, по их смещениям в данных ответа
        /// </summary>
        protected virtual IEnumerable<string> GetParsedArchiveFromAsd(ProcessResponseData data)
        {
            // Only fields with both a device layout and a stored type are read, in the table's
            // field order.
            var fields = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields
                .Where(field => field.DataTypeRealDevice != null && field.StoreNatural != null).ToList();
            var columnValues = new List<string>();
            // With an index key, the record number is prepended as the first column unless the
            // first field is already named Index.
            if (data.EquipTask.RowKey != null && data.EquipTask.RowKey.Type == TableKeyTypeEnum.Index && (fields.Count == 0 || fields[0].Name != "Index"))
                columnValues.Add(data.EquipTask.RowKey.GetIndex().ToString());
            foreach (var field in fields)
                columnValues.Add(ConvertDataValueToStrValue(GetArchiveFieldValue(ref data, field), true));
            return columnValues;
        }

        /// <summary>
        /// Значение поля архива (старшие байты первыми; дата - время UNIX)
        /// </summary>
        protected virtual object GetArchiveFieldValue(ref ProcessResponseData data, TableFieldInfo fieldInfo)
        {
            byte[] valueBuffer = new byte[fieldInfo.DataTypeRealDevice.Size];
            // Offset and Size refer to the cleared data without the 3-byte header; the copy is
            // reversed because the device sends the high byte first.
            Array.Copy(GetClearedData(data), fieldInfo.DataTypeRealDevice.Offset, valueBuffer, 0, valueBuffer.Length);
            Array.Reverse(valueBuffer);
            if (fieldInfo.StoreNatural.DataType.Type == typeof(DateTime) || fieldInfo.StoreNatural.DataType.Type == typeof(DateTime?))
                return FillDateTimeFromTimestamp(data, BitConverter.ToUInt32(GetNormalSizeBuffer(valueBuffer, 4), 0), out DateTime time) ? time : (object)null;
            TypeCode typeCode = Type.GetTypeCode(fieldInfo.DataTypeRealDevice.Type);
            // Other fields are fitted to the byte size of their device type before decoding.
            return VspCommonHelper.GetRawDataValue(GetNormalSizeBuffer(valueBuffer, VspCommonHelper.GetDataSizeByTypeCode(typeCode)), 0, typeCode);
        }

        /// <summary>
        /// Время UNIX прибора в дату; false, если время не переводится
        /// </summary>
        protected bool FillDateTimeFromTimestamp(ProcessResponseData data, uint timestamp, out DateTime time)
        {
            try
            {
                // Only an ArgumentException from the conversion is caught; in that case time is
                // set to DateTime.MinValue and false is returned.
                time = EquipTypeHelper.UnixTimeStampToDateTime(timestamp);
                return true;
            }
            catch (ArgumentException)
            {
                time = DateTime.MinValue;
                return false;
            }
        }

        #endregion
    }
}
