/*
 * Builds ModBus RTU requests for the controller this driver serves and turns its replies into
 * framed strings: current parameters, date and register settings, array values, archive rows and
 * journal entries. Reads go through OnProcessRequestReadInternal and OnProcessResponse. A write
 * first reads the target registers, keeps their bytes in EquipTask.TempData, then splices the new
 * value in and sends function 0x10. Multi-step formats count their steps in EquipTask.Stage; the
 * response handlers raise it, build the next request themselves and reset it to 0 when done.
 * Archive descriptor bytes and the first half of two-step archive values live in a KaratData
 * object kept in EquipTask.Tag between steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using static ObvaTo.VspGlobal;
using static ObvaTo.VspRemoteLocalization;
using static ObvaTo.VspCommonHelper;

namespace ObvaTo.Drivers
{
    ///<summary>
    /// Драйвер контроллера КАРАТ
    ///</summary>
    public class KaratDriver : DriverStandartBaseValues
    {
        // поля
        public const int FORMAT_ARCHIVE = 65;

        /// <summary>
        /// Format codes compared against ReqParam.Format to choose how a request is built and how
        /// the reply bytes are decoded. Codes 2xx and 3xx are checked in the same switches, so each
        /// value must stay distinct from the others and from FORMAT_ARCHIVE and the bare code 100
        /// used for the seven-field date layout.
        /// </summary>
        public const int FORMAT_DAYMONTH = 300;
        public const int FORMAT_DATETIMEFORSETTINGS = 301;
        public const int FORMAT_CURRENTPARAM = 302;
        public const int FORMAT_HEXVIEW = 303;
        public const int FORMAT_ARRAYOFPARAMS = 304;
        public const int FORMAT_ARRAYOFINTEGRALS = 305;
        public const int FORMAT_NAMEANDVERSION = 306;
        public const int FORMAT_PRESSUREMEASURE = 307;
        public const int FORMAT_THERMALENERGYMEASURE = 308;
        public const int FORMAT_HIGHREGISTER = 200;
        public const int FORMAT_LOWREGISTER = 201;
        public const int FORMAT_ARCHIVECONFIG = 202;
        public const int FORMAT_FLOATORDER = 203;

        // Конструкторы


        /// <summary>
        ///<see cref="IDriver"/>
        /// </summary>
        public KaratDriver(EquipTypeInfo equipTypeInfo) : base(equipTypeInfo, Protocols.ModBusRTU) { }


        // Методы
        public override int GetDelayBeforeRequest(GroupConnectionDef groupConnection, EquipRequest equipRequest)
        {
            // Only equipment whose type code equals EquipGuidEnum.B16 gets the fixed 150 pause
            // before each request. Every other type keeps the delay chosen by the base driver, so
            // a new special case belongs here as another code check ahead of the base call.
            if (EquipTypeInfo?.Code == ((int)EquipGuidEnum.B16))
            {
                return 150;
            }
            return base.GetDelayBeforeRequest(groupConnection, equipRequest);
        }

        protected override void OnProcessRequestReadInternal(ProcessRequestData data)
        {
            // Later steps cast Tag straight to KaratData. Replacing a missing or foreign Tag here
            // keeps those casts from throwing. An existing KaratData is left in place, so
            // descriptors saved by an earlier step survive.
            if (data.EquipTask.Tag == null || data.EquipTask.Tag.GetType() != typeof(KaratData))
            {
                data.EquipTask.Tag = new KaratData();
            }

            // The request is laid out as address byte, function, two-byte start address, two-byte
            // register count, then two CRC bytes. Every value is written high byte first.
            List<byte> request = new List<byte>();
            request.Add(0x00); //байт общего назначения
            // Archive and journal reads take their own path, which may issue a write (function
            // 0x10) or a read depending on the stage. The generic parameter read below is skipped
            // for them.
            if (data.EquipTask.ReqParam.Format == FORMAT_ARCHIVE)
            {
                ProcessArchiveRequest(data, request);
            }
            else
            {
                // RawDataType holds a System.TypeCode number. Empty means the parameter has no
                // type, so no register count can be derived and the request is refused before any
                // bytes are sent.
                TypeCode typeCode = (TypeCode)data.EquipTask.ReqParam.RawDataType;
                if (typeCode == TypeCode.Empty)
                {
                    data.Error = ErrorEnum.ERROR_INVALID_RESPONSE_DATA;
                    return;
                }

                request.Add(3); // ModBus функция 0x0003
                // For array formats, step 0 always reads from the fixed address 0x01 0x06 to fetch
                // the descriptor bytes that GetArrayParam saves. Only from step 1 on is the
                // parameter's own ReadCode used as the start address.
                if (data.EquipTask.ReqParam.Format == FORMAT_ARRAYOFPARAMS || data.EquipTask.ReqParam.Format == FORMAT_ARRAYOFINTEGRALS)
                {
                    if (data.EquipTask.Stage == 0)
                    {
                        request.Add(1);
                        request.Add(0x06);
                    }
                    else
                    {
                        request.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8));
                        request.Add((byte)data.EquipTask.ReqParam.ReadCode);
                    }
                }
                else
                {
                    request.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8));
                    request.Add((byte)data.EquipTask.ReqParam.ReadCode);
                }
                // The byte-order parameter is requested with a zero register count. Every other
                // format derives its count from the byte size below.
                if (data.EquipTask.ReqParam.Format == FORMAT_FLOATORDER)
                {
                    request.Add(0x00);
                    request.Add(0x00);
                }
                else
                {
                    int dataSize = 0;
                    // Strings, dates and integral arrays have no fixed size per TypeCode, so their
                    // byte length comes from RawDataSize. Other types take the size of the CLR
                    // type; for example, Single gives 4.
                    if (typeCode == TypeCode.String || typeCode == TypeCode.DateTime || data.EquipTask.ReqParam.Format == FORMAT_ARRAYOFINTEGRALS)
                    {
                        dataSize = data.EquipTask.ReqParam.RawDataSize;
                    }
                    else
                    {
                        dataSize = ObvaTo.VspCommonHelper.GetDataSizeByTypeCode(typeCode);
                    }
                    if (dataSize == 0)
                    {
                        data.Error = ErrorEnum.ERROR_INVALID_EQUIP_FORMAT;
                        return;
                    }
                    // Converts a byte count into 16-bit registers, rounding up. For example, 4
                    // bytes gives 2 registers and 5 bytes gives (5+1)>>1 = 3. Only the low 16 bits
                    // are sent.
                    dataSize = dataSize % 2 == 0 ? dataSize >> 1 : (dataSize + 1) >> 1;
                    request.Add((byte)(dataSize >> 8));
                    request.Add((byte)dataSize);
                }
            }

            // The two zero bytes only reserve room for the CRC. Nothing in this class computes it.
            request.Add(0x00);  //CRC
            request.Add(0x00);  //CRC
            data.RequestData = new byte[request.Count];
            request.CopyTo(data.RequestData);

            data.Error = ErrorEnum.Ok;
        }

        private void ProcessArchiveRequest(ProcessRequestData data, List<byte> request)
        {
            // The structure request reads a single register (count 0x0001) at the fixed address
            // 0x01 0x06. GetParsedArchive then takes the descriptor bytes from that reply.
            if (IsGetArchiveStructure(data))
            {
                request.Add(3); // ModBus функция 0x0003
                request.Add(1);
                request.Add(0x06);
                request.Add(0x00);
                request.Add(0x01);
            }
            else if (data.EquipTask.ReqParam.ArrayFormat == 63)
            {
                // For ArrayFormat 63, step 0 writes (function 0x10) one two-register block to
                // address 0x0060. Its byte count is 4, followed by hour, day, month and year-2000
                // of the wanted row. For example, 14:00 on 5 March 2024 is sent as 14, 5, 3, 24. A
                // year before 2000 or after 2255 does not fit in the byte.
                if (data.EquipTask.Stage == 0)
                {
                    request.Add(0x10);
                    request.Add(0x00);
                    request.Add(0x60);
                    request.Add(0x00);
                    request.Add(0x02);
                    request.Add(0x04);
                    var rawTime = data.EquipTask.RowKey.GetTime();
                    request.Add((byte)rawTime.Hour);
                    request.Add((byte)rawTime.Day);
                    request.Add((byte)rawTime.Month);
                    request.Add((byte)(rawTime.Year - 2000));
                }
                else
                {
                    // Later steps read 0x0078 (120) registers, so a reply carries 240 data bytes.
                    request.Add(0x03);
                    // For ParamNumber 1510, step 1 reads from ReadCode and step 2 from WriteCode.
                    // GetParsedArchive raises Stage between the two reads and joins both halves
                    // into one row.
                    if (data.EquipTask.ReqParam.ParamNumber == 1510)
                    {
                        if (data.EquipTask.Stage == 1)
                        {
                            request.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8));
                            request.Add((byte)data.EquipTask.ReqParam.ReadCode);
                        }
                        else
                        {
                            request.Add((byte)(data.EquipTask.ReqParam.WriteCode >> 8));
                            request.Add((byte)data.EquipTask.ReqParam.WriteCode);
                        }
                    }
                    else
                    {
                        request.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8));
                        request.Add((byte)data.EquipTask.ReqParam.ReadCode);
                    }
                    request.Add(0x00);
                    request.Add(0x78);
                }
            }
            else if (data.EquipTask.ReqParam.ArrayFormat == 64)
            {
                // For ArrayFormat 64, step 0 writes one register (2 data bytes) to address 0x0061
                // holding the row index plus one. Step 1 then reads the 120-register record.
                if (data.EquipTask.Stage == 0)
                {
                    request.Add(0x10);
                    request.Add(0x00);
                    request.Add(0x61);
                    request.Add(0x00);
                    request.Add(0x01);
                    request.Add(0x02);
                    // BitConverter gives the bytes in host order. On a little-endian host, index 4
                    // becomes 5, sent as 0x05 0x00. Only the low two bytes of the int are sent, so
                    // indexes above 65534 wrap.
                    byte[] shortIndex = BitConverter.GetBytes(data.EquipTask.RowKey.GetIndex() + 1);
                    request.Add(shortIndex[0]);
                    request.Add(shortIndex[1]);
                }
                else
                {
                    request.Add(0x03);
                    request.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8));
                    request.Add((byte)data.EquipTask.ReqParam.ReadCode);
                    request.Add(0x00);
                    request.Add(0x78);
                }
            }
        }

        protected override void OnProcessRequestWriteInternal(ProcessRequestData data)
        {
            // Writes go only through formats outside current parameters and the two array kinds.
            // Those three are refused at the end with ERROR_INVALID_EQUIP_TASK.
            if (data.EquipTask.ReqParam.Format != FORMAT_CURRENTPARAM && data.EquipTask.ReqParam.Format != FORMAT_ARRAYOFPARAMS && data.EquipTask.ReqParam.Format != FORMAT_ARRAYOFINTEGRALS)
            {
                // Step 0 of a write is a plain read of the same registers. OnProcessResponse
                // stores the returned bytes in TempData, raises Stage and calls back here to build
                // the actual write.
                if (data.EquipTask.Stage == 0)
                {
                    OnProcessRequestReadInternal(data);
                    return;
                }

                // Checked only from step 1 on, so a missing value is still sent as a read first
                // and is caught only when the write is built.
                if (data.EquipTask.ValueWrite == null)
                {
                    data.Error = ErrorEnum.ERROR_INVALID_VALUE;
                    return;
                }

                TypeCode typeCode = (TypeCode)data.EquipTask.ReqParam.RawDataType;
                if (typeCode == TypeCode.Empty)
                {
                    data.Error = ErrorEnum.ERROR_INVALID_RESPONSE_DATA;
                    return;
                }

                // A non-zero RawDataSize takes precedence over the size of the type. For example,
                // a UInt16 parameter with RawDataSize 8 reserves 8 bytes for the date layouts.
                int dataSize = data.EquipTask.ReqParam.RawDataSize == 0 ? GetDataSizeByTypeCode(typeCode) : data.EquipTask.ReqParam.RawDataSize;
                if (dataSize == 0)
                {
                    data.Error = ErrorEnum.ERROR_INVALID_EQUIP_FORMAT;
                    return;
                }

                object dataToWrite = null;
                // The buffer has exactly dataSize bytes. The date layouts write fixed positions
                // into it, and any position a layout leaves out stays zero.
                byte[] valueBytes = new byte[dataSize];
                // RawDataOffset is the byte position of this value inside TempData, the register
                // block read in step 0. Without it the new bytes cannot be placed.
                if (!data.EquipTask.ReqParam.RawDataOffset.HasValue)
                {
                    data.Error = ErrorEnum.ERROR_INVALID_RESPONSE_DATA;
                    return;
                }
                int dataOffset = data.EquipTask.ReqParam.RawDataOffset.Value;
                // DateTime.TryParse follows the current culture. A string it rejects ends the
                // write with a date-format error before any bytes are built.
                if (data.EquipTask.ReqParam.RawDataType == (int)TypeCode.DateTime || data.EquipTask.ReqParam.Format == FORMAT_DAYMONTH)
                {
                    if (!DateTime.TryParse(data.EquipTask.ValueWrite, out DateTime timeToParse))
                    {
                        data.Error = ErrorEnum.ERROR_PARSE_DATETIME_FORMAT_INVALID;
                        return;
                    }

                    dataToWrite = timeToParse;
                    switch (data.EquipTask.ReqParam.Format)
                    {
                        // Two-byte day then month. For example, 25 December gives 25, 12.
                        case FORMAT_DAYMONTH: //день-месяц
                            valueBytes[0] = (byte)timeToParse.Day;
                            valueBytes[1] = (byte)timeToParse.Month;
                            break;
                        // Four bytes: hour, day, month, year-2000. For example, 14:00 on 5 March
                        // 2024 gives 14, 5, 3, 24. The Format 301 branch needs dataSize of at
                        // least 4, or the indexing throws.
                        case FORMAT_DATETIMEFORSETTINGS: //час-день-месяц-год
                            valueBytes[0] = (byte)timeToParse.Hour;
                            valueBytes[1] = (byte)timeToParse.Day;
                            valueBytes[2] = (byte)timeToParse.Month;
                            valueBytes[3] = (byte)(timeToParse.Year - 2000);
                            break;
                        // Eight bytes: second, minute, hour, day, DayOfWeek (0 for Sunday), month,
                        // then the year as a 16-bit value from GetBytes. The layout needs dataSize
                        // of at least 8.
                        case 100: //c-м-ч-день-д-м-16 бит год
                            valueBytes[0] = (byte)timeToParse.Second;
                            valueBytes[1] = (byte)timeToParse.Minute;
                            valueBytes[2] = (byte)timeToParse.Hour;
                            valueBytes[3] = (byte)timeToParse.Day;
                            valueBytes[4] = (byte)timeToParse.DayOfWeek;
                            valueBytes[5] = (byte)timeToParse.Month;
                            byte[] year = GetBytes(Convert.ToUInt16(timeToParse.Year));
                            valueBytes[6] = (year[0]);
                            valueBytes[7] = (year[1]);
                            break;
                    }
                }
                else
                {
                    switch (data.EquipTask.ReqParam.Format)
                    {
                        case FORMAT_HIGHREGISTER: //высокий регистр
                            try
                            {
                                // The high register value is typed as hex text, for example "20"
                                // becomes 0x20. Convert.ToByte throws on bad text or values above
                                // FF, and the catch below turns that into a parse error.
                                byte hiRegisterValue = Convert.ToByte(data.EquipTask.ValueWrite, 16);
                                // On channel 0 the value must lie in 0x10..0xD5, or 0x10..0xD6
                                // when the equipment settings Version is "308". 0xFF is accepted
                                // whatever the range.
                                if (data.EquipTask.ReqParam.ChannelNumber == 0)
                                {
                                    if (hiRegisterValue < 0x10 || hiRegisterValue > (data.EquipTask.Equip.EquipDef.Settings.Version == "308" ? 0xD6 : 0xD5))
                                    {
                                        if (hiRegisterValue != 0xFF)
                                        {
                                            data.Error = ErrorEnum.ERROR_INVALID_MEASURE_VALUE;
                                            return;
                                        }
                                    }
                                }
                                // A channel above 0 only accepts high values below 0x30.
                                if (data.EquipTask.ReqParam.ChannelNumber > 0 && hiRegisterValue >= 0x30)
                                {
                                    data.Error = ErrorEnum.ERROR_INVALID_CHANNEL_MEASURE_VALUE;
                                    return;
                                }
                                // Below 0xA0 the high register may only set the upper nibble. For
                                // example, 0x20 passes but 0x25 is rejected, because the low
                                // nibble belongs to the low register.
                                if ((byte)(hiRegisterValue & 0x0F) != 0 && hiRegisterValue < 0xA0)
                                {
                                    data.Error = ErrorEnum.ERROR_PARSE_DATETIME_FORMAT_INVALID;
                                    return;
                                }
                                // The current byte from step 0 supplies the low nibble. With a new
                                // high value of 0x20 and a stored byte of 0x17, the result is
                                // (0x17 & 0x0F) | 0x20 = 0x27. When either value is 0xA0 or above,
                                // the high value is written as it is.
                                byte lowRegisterValue = data.EquipTask.TempData[dataOffset];
                                dataToWrite = (hiRegisterValue < 0xA0 && lowRegisterValue < 0xA0) ? (byte)((lowRegisterValue & 0x0F) | hiRegisterValue) : hiRegisterValue;
                            }
                            catch
                            {
                                data.Error = ErrorEnum.ERROR_PARSE_DATETIME_FORMAT_INVALID;
                                return;
                            }
                            break;
                        case FORMAT_LOWREGISTER: //низкий регистр
                            // The low register is parsed as a decimal byte and must fit in one
                            // nibble, 0..15.
                            if (!byte.TryParse(data.EquipTask.ValueWrite, out byte loRegisterValue))
                            {
                                data.Error = ErrorEnum.ERROR_PARSE_DATETIME_FORMAT_INVALID;
                                return;
                            }

                            if (loRegisterValue > 0x0F)
                            {
                                data.Error = ErrorEnum.ERROR_PARSE_DATETIME_FORMAT_INVALID;
                                return;
                            }

                            // Stored bytes of 0xA0 and above carry no separate low nibble, so a
                            // low-register write is refused for them.
                            byte currentRegisterValue = data.EquipTask.TempData[dataOffset];
                            if (currentRegisterValue >= 0xA0)
                            {
                                data.Error = ErrorEnum.ERROR_INVALID_MEASURE_INDEX;
                                return;
                            }

                            // Keeps the stored upper nibble and replaces the lower one. For
                            // example, a stored 0x27 with new value 5 gives 0x25.
                            dataToWrite = (byte)((currentRegisterValue & 0xF0) | loRegisterValue);
                            break;
                        case FORMAT_HEXVIEW: //Hex отображение
                            try
                            {
                                // The hex text is parsed as a 16-bit value when the field is 2
                                // bytes wide. Any other width is parsed as a 32-bit value, and the
                                // fit check below rejects it if it is too wide.
                                if (dataSize == 2)
                                {
                                    dataToWrite = Convert.ToUInt16(data.EquipTask.ValueWrite, 16);
                                }
                                else
                                {
                                    dataToWrite = Convert.ToUInt32(data.EquipTask.ValueWrite, 16);
                                }
                            }
                            catch
                            {
                                data.Error = ErrorEnum.ERROR_PARSE_DATETIME_FORMAT_INVALID;
                                return;
                            }
                            break;
                        case FORMAT_FLOATORDER:    //Порядок байт
                            if (!byte.TryParse(data.EquipTask.ValueWrite, out byte value))
                            {
                                data.Error = ErrorEnum.ERROR_PARSE_DATETIME_FORMAT_INVALID;
                                return;
                            }
                            // Only 0..3 are accepted. These are the same four cases that
                            // SetOrderOfFloatBytes handles when it reads Units5.
                            if (value > 3)
                            {
                                data.Error = ErrorEnum.ERROR_INVALID_RESPONSE_FORMAT_TYPE_ENUM_UNIT_ORDER;
                                return;
                            }
                            dataToWrite = value;
                            break;
                        default:
                            // Every other format converts the text to the CLR type named by
                            // RawDataType.
                            dataToWrite = ConvertStrValueToDataValue(data, data.EquipTask.ValueWrite, typeCode, false);
                            break;
                    }
                    byte[] rawData = ObvaTo.VspCommonHelper.GetBytes(dataToWrite);
                    // The converted bytes must fit in dataSize. A shorter value fills the front of
                    // valueBytes and leaves the tail zero.
                    if (dataToWrite != null && rawData.Count() <= dataSize)
                    {
                        rawData.CopyTo(valueBytes, 0);
                    }
                    else
                    {
                        data.Error = ErrorEnum.ERROR_PARSE_DATETIME_FORMAT_INVALID;
                        return;
                    }
                }

                if (dataToWrite == null || valueBytes == null || valueBytes.Length > dataSize)
                {
                    data.Error = ErrorEnum.ERROR_PARSE_DATETIME_FORMAT_INVALID;
                    return;
                }

                // Splices the new bytes into a copy of the block read in step 0, so registers
                // around the value are written back unchanged. TempData must hold at least
                // dataOffset + dataSize bytes, or RemoveRange throws.
                List<byte> data_list = new List<byte>();
                data_list.AddRange(data.EquipTask.TempData);
                data_list.RemoveRange(dataOffset, valueBytes.Length);
                data_list.InsertRange(dataOffset, valueBytes);

                byte[] values = new byte[data_list.Count];
                data_list.CopyTo(values);

                // The whole spliced block is written back starting at the same ReadCode address
                // that step 0 read.
                data.RequestData = WriteRegisterRequest(data, values);

                data.Error = ErrorEnum.Ok;
            }
            else
            {
                data.Error = ErrorEnum.ERROR_INVALID_EQUIP_TASK;
            }
        }
        private byte[] WriteRegisterRequest(ProcessRequestData data, byte[] dataRequest)
        {
            List<byte> request = new List<byte>();
            request.Add(0x00);
            request.Add(0x10); // ModBus функция 0x0010
            // The write start address is ReadCode, not WriteCode, so it always matches the
            // registers fetched in the read step.
            request.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8));
            request.Add((byte)data.EquipTask.ReqParam.ReadCode);
            // Rounds the payload up to whole registers, as in the read builder. For example, 6
            // bytes gives 3 registers and 7 bytes gives 4.
            int dataSize = dataRequest.Length % 2 == 0 ? dataRequest.Length >> 1 : (dataRequest.Length + 1) >> 1;
            request.Add((byte)(dataSize >> 8));
            request.Add((byte)dataSize);
            // The ModBus byte count field is a single byte, so payloads over 255 bytes do not fit
            // it.
            request.Add((byte)dataRequest.Length);
            foreach (var item in dataRequest)
            {
                request.Add(item);
            }
            request.Add(0x00);  //CRC
            request.Add(0x00);  //CRC
            return request.ToArray();
        }


        protected override void OnProcessResponse(ProcessResponseData data)
        {
            string dataResult = string.Empty;
            // In ModBus an exception reply sets the top bit of the function byte
            // (ResponseData[1]), and ResponseData[2] then holds the exception code.
            if ((data.ResponseData[1] & 0x80) > 0)
            {
                switch (data.ResponseData[2])
                {
                    case 0x01:
                    case 0x03:
                        // Codes 1 and 3 map to the ErrorEnum member that lies that many steps
                        // after ERROR_INVALID_RESPONSE_CRC. This relies on the numeric order of
                        // the enum.
                        data.Error = (ErrorEnum)((int)ErrorEnum.ERROR_INVALID_RESPONSE_CRC + data.ResponseData[2]);
                        return;
                    case 0x04:
                        data.Error = ErrorEnum.ERROR_RESPONSE_ERROR_CODE_4;
                        return;
                    case 0x05:
                        data.Error = ErrorEnum.ERROR_RESPONSE_ERROR_CODE_5;
                        return;
                    case 0x06:
                        data.Error = ErrorEnum.ERROR_RESPONSE_ERROR_CODE_6;
                        return;
                    case 0x07:
                        data.Error = ErrorEnum.ERROR_RESPONSE_ERROR_CODE_7;
                        return;
                    case 0x02:
                        // For three formats, exception code 2 is not treated as a failure. A fixed
                        // framed string is returned as a successful value, and any other format
                        // gets ERROR_RESPONSE_ERROR_CODE_2.
                        if (data.EquipTask.ReqParam.Format == FORMAT_NAMEANDVERSION)
                        {
                            data.Value = "\t307\t-\f";
                            data.Error = ErrorEnum.Ok;
                            return;
                        }
                        if (data.EquipTask.ReqParam.Format == FORMAT_PRESSUREMEASURE)
                        {
                            data.Value = "\t0\t-\f";
                            data.Error = ErrorEnum.Ok;
                            return;
                        }
                        if (data.EquipTask.ReqParam.Format == FORMAT_THERMALENERGYMEASURE)
                        {
                            data.Value = "\t0\t-\f";
                            data.Error = ErrorEnum.Ok;
                            return;
                        }
                        data.Error = ErrorEnum.ERROR_RESPONSE_ERROR_CODE_2;
                        return;
                    case 0x10:
                        data.Error = ErrorEnum.ERROR_RESPONSE_ERROR_CODE_10;
                        return;
                    case 0x11:
                        data.Error = ErrorEnum.ERROR_RESPONSE_ERROR_CODE_11;
                        return;
                    case 0x12:
                        data.Error = ErrorEnum.ERROR_RESPONSE_ERROR_CODE_12;
                        return;
                    case 0x13:
                        data.Error = ErrorEnum.ERROR_RESPONSE_ERROR_CODE_13;
                        return;
                    case 0x14:
                        data.Error = ErrorEnum.ERROR_RESPONSE_ERROR_CODE_14;
                        return;
                    default:
                        break;
                }
            }
            else
            {
                // A write reply arrives twice. The first one, at step 0, carries the current
                // registers: byte 2 is their byte count and the data starts at byte 3. Those bytes
                // are appended to TempData before the write request is built.
                if (data.EquipTask.RequestType == RequestTypeEnum.Write)
                {
                    if (data.EquipTask.Stage == 0)
                    {
                        data.EquipTask.Stage++;
                        int numberOfBytes = data.ResponseData[2];
                        data.EquipTask.TempData.AddRange(data.ResponseData.Skip(3).Take(numberOfBytes));
                        OnProcessRequestWriteInternal(data);
                        return;
                    }

                    // The second reply confirms the write. The value shown is the text that was
                    // sent, framed, and Stage goes back to 0 for the next task.
                    dataResult = DriverHelper.SetFrames(data.EquipTask.ValueWrite);
                    data.EquipTask.Stage = 0;
                }
                else if (data.EquipTask.ReqParam.Format == FORMAT_ARCHIVE)
                {
                    // Archive rows come back as a list of fields, which are framed and joined into
                    // one value string.
                    dataResult = DriverHelper.SetFramesAndJoin(GetParsedArchive(data));
                }
                else
                {
                    if (!data.EquipTask.ReqParam.RawDataOffset.HasValue)
                    {
                        data.Error = ErrorEnum.ERROR_INVALID_RESPONSE_DATA;
                        return;
                    }

                    // The offset skips the three reply header bytes: address, function and byte
                    // count. For example, RawDataOffset 4 reads from ResponseData[7].
                    int dataOffset = data.EquipTask.ReqParam.RawDataOffset.Value + 3;
                    switch (data.EquipTask.ReqParam.Format)
                    {
                        case 100: //c-м-ч-день-д-мгод
                            byte[] bytesYear = new byte[2];
                            // The seven-field layout: second at +0, minute +1, hour +2, day +3,
                            // day of week at +4 (not read), month +5, and a two-byte year at +6
                            // decoded as UInt16 by GetRawDataValue.
                            Array.Copy(data.ResponseData, dataOffset + 6, bytesYear, 0, 2);
                            ushort year = Convert.ToUInt16(GetRawDataValue(bytesYear, 0, TypeCode.UInt16));
                            int month = data.ResponseData[dataOffset + 5];
                            int day = data.ResponseData[dataOffset + 3];
                            int hour = data.ResponseData[dataOffset + 2];
                            int minute = data.ResponseData[dataOffset + 1];
                            int second = data.ResponseData[dataOffset];
                            try
                            {
                                // The DateTime constructor throws on impossible fields, such as
                                // month 0 or bytes of 0xFF. That case becomes a settings date
                                // error instead of a value.
                                DateTime dtI16 = new DateTime(year, month, day, hour, minute, second);
                                dataResult = DriverHelper.SetFrames(ConvertDataValueToStrValue(dtI16, true));
                            }
                            catch
                            {
                                data.Error = ErrorEnum.ERROR_VALIDATION_SETTINGS_DATETIME_INVALID;
                            }
                            break;

                        case FORMAT_DATETIMEFORSETTINGS: //час-день-месяц-год
                            // The year byte counts from 2000. For example, bytes 14, 5, 3, 24
                            // decode to 14:00 on 5 March 2024.
                            year = (ushort)(data.ResponseData[dataOffset + 3] + 2000);
                            month = data.ResponseData[dataOffset + 2];
                            day = data.ResponseData[dataOffset + 1];
                            hour = data.ResponseData[dataOffset];
                            try
                            {
                                DateTime dt = new DateTime(year, month, day, hour, 0, 0);
                                dataResult = DriverHelper.SetFrames(ConvertDataValueToStrValue(dt, true));
                            }
                            catch
                            {
                                data.Error = ErrorEnum.ERROR_VALIDATION_SETTINGS_DATETIME_INVALID;
                            }
                            break;

                        case FORMAT_DAYMONTH: //'день-месяц
                            // A 0xFF in either byte means the date is not set, so an empty framed
                            // value is returned. Otherwise the value is shown as day-month, for
                            // example "25-12", followed by the month unit name.
                            if (data.ResponseData[dataOffset + 1] != 0xFF && data.ResponseData[dataOffset] != 0xFF)
                            {
                                month = data.ResponseData[dataOffset + 1];
                                day = data.ResponseData[dataOffset];
                                dataResult = string.Format("\t{0:D2}-{1:D2}\t{2}\f", day, month, MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Month].Name);
                            }
                            else
                            {
                                dataResult = DriverHelper.SetFrames(string.Empty);
                            }
                            break;

                        case FORMAT_HIGHREGISTER: //'высокий регистр
                            byte highValue = data.ResponseData[dataOffset];
                            // Below 0xB0 only the upper nibble is shown, for example 0x27 shows as
                            // 0x20. From 0xB0 up the whole byte is shown, for example 0xC1.
                            if (highValue < 0xB0)
                            {
                                highValue = (byte)(highValue & 0xF0);
                            }
                            dataResult = DriverHelper.SetFrames(string.Format("0x{0:X2}", highValue));
                            break;

                        case FORMAT_LOWREGISTER: // 'низкий регистр
                            byte lowValue = data.ResponseData[dataOffset];
                            // The low nibble is shown as a decimal number, for example 0x27 shows
                            // as 7. Bytes of 0xB0 and above show as 0.
                            if (lowValue < 0xB0)
                            {
                                lowValue = (byte)(lowValue & 0x0F);
                            }
                            else
                            {
                                lowValue = 0;
                            }
                            dataResult = DriverHelper.SetFrames(lowValue.ToString());
                            break;

                        case FORMAT_ARCHIVECONFIG:
                            // RawDataSize bytes from the value offset are returned as Base64, with
                            // no further decoding.
                            int regCountData = data.EquipTask.ReqParam.RawDataSize;
                            byte[] cfg = new byte[regCountData];
                            Array.Copy(data.ResponseData, dataOffset, cfg, 0, regCountData);
                            dataResult = DriverHelper.SetFrames(Convert.ToBase64String(cfg));
                            break;

                        case FORMAT_ARRAYOFPARAMS:
                        case FORMAT_ARRAYOFINTEGRALS:
                            dataResult = DriverHelper.SetFrames(GetArrayParam(data));
                            break;

                        case FORMAT_CURRENTPARAM:
                        case FORMAT_HEXVIEW:
                        default:
                            dataResult = DriverHelper.SetFrames(GetParsedParam(data));
                            break;
                    }
                }

                // Any error set while decoding stops here. Only Ok and NO_RESPONSE_DATA_EMPTY go
                // on to store the value, and both then end as Ok.
                if (data.Error != ErrorEnum.NO_RESPONSE_DATA_EMPTY && data.Error != ErrorEnum.Ok)
                {
                    return;
                }

                // Plain parameters are keyed by the task's RowKey. Archive parsing may already
                // have set its own TableKey, but this line overwrites it.
                data.TableKey = data.EquipTask.RowKey;
                data.Value = dataResult;
                data.Error = ErrorEnum.Ok;
            }
        }

        protected override IEnumerable<string> GetParsedArchive(ProcessResponseData data)
        {
            List<string> oneLine = new List<string>();
            // Structure replies yield header names, not values. For ArrayFormat 63 the header is
            // Time plus one name per descriptor, and for ParamNumber 1510 the whole set is
            // repeated with the "_к" suffix so that one row holds two readings.
            if (IsGetArchiveStructure(data))
            {
                if (data.EquipTask.ReqParam.ArrayFormat == 63)
                {
                    KaratData karat = (KaratData)data.EquipTask.Tag;
                    // Takes 55 bytes starting at reply byte 4 and keeps them only up to the first
                    // 0xFF. For example, A0 B0 11 FF ... keeps three descriptors. That cut length
                    // sets how many fields every later archive row has.
                    karat.ArchiveConfigArray = new byte[55];
                    Array.Copy(data.ResponseData, 4, karat.ArchiveConfigArray, 0, 55);
                    karat.ArchiveConfigArray = karat.ArchiveConfigArray.TakeWhile(val => val < 0xFF).ToArray();
                    karat.ArchiveConfiguration = GetFieldNameStrings(data, true);
                    oneLine.Add("Time");
                    oneLine.AddRange(karat.ArchiveConfiguration);
                    if (data.EquipTask.ReqParam.ParamNumber == 1510)
                    {
                        oneLine.Add("Time_к");
                        oneLine.AddRange(karat.ArchiveConfiguration.Select(f => f + "_к"));
                    }
                }
                else if (data.EquipTask.ReqParam.ArrayFormat == 64)
                {
                    oneLine.Add("Index");
                    oneLine.Add("Time");
                    oneLine.Add("Событие");
                }

                data.Error = ErrorEnum.Ok;
                return oneLine;
            }

            if (data.EquipTask.ReqParam.ArrayFormat == 63)
            {
                // The reply to the step-0 time write carries no row. Stage is raised and the
                // 120-register read is issued directly, and the empty list signals that there is
                // nothing to store yet.
                if (data.EquipTask.Stage == 0)
                {
                    data.EquipTask.Stage++;
                    OnProcessRequestReadInternal(data);
                    return oneLine;
                }

                // A record whose date bytes cannot form a valid DateTime produces a no-data row
                // for the requested time, and the sequence restarts at step 0.
                if (!FillDateTimeFromArchive(out DateTime dateToBeParsed, data))
                {
                    data.EquipTask.Stage = 0;
                    return GetStringsNoData(data.EquipTask.RowKey.GetTime());
                }

                // An out-of-range date only records the error. Processing continues, so the row is
                // still built.
                if (dateToBeParsed < ArchiveTimeStamp.MinTimeValue || ArchiveTimeStamp.MaxTimeValue < dateToBeParsed)
                {
                    data.Error = ErrorEnum.ERROR_ARCHIVE_REQUEST_TIME_INVALID;
                }

                // Both the record's own time and the requested row are brought to their
                // contract-period start. If they differ, the controller returned some other
                // period, and a no-data row is emitted for the requested one.
                var resultRowTime = data.EquipTask.TableContractTime.TimeToContractStart(dateToBeParsed);
                var recivedArhiveContractStart = data.EquipTask.TableContractTime.ArchiveToContractStart(data.EquipTask.TimeStampRow);
                if (ArchiveTimeStamp.GetDifferenceAbs(recivedArhiveContractStart, resultRowTime) != 0)
                {
                    data.EquipTask.Stage = 0;
                    return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToContractEndTime(recivedArhiveContractStart));
                }

                if (data.EquipTask.ReqParam.ParamNumber == 1510)    //Двухчасовой архив. Двухэтапное чтение. Чтобы получить значения за текущий час, тут мы должны снова запросить архив.
                {
                    // At step 1 the first reading and its date are saved in KaratData, and Stage
                    // becomes 2. OnProcessRequest then sends the second read, which uses WriteCode
                    // as its address.
                    if (data.EquipTask.Stage == 1)
                    {
                        data.EquipTask.Stage++;
                        KaratData karat = (KaratData)data.EquipTask.Tag;
                        karat.FirstReceivedArchiveDate = dateToBeParsed;
                        karat.FirstHalfArchiveValues = ParseArchive(data); //Запоминаем значения за текущий час.
                        data.EquipTask.Tag = karat;
                        OnProcessRequest(data);
                        return oneLine;
                    }
                    else
                    {
                        // At step 2 both saved halves are joined. Each half gets its own
                        // contract-end timestamp formatted as dd.MM.yyyy HH:mm:ss with CultureRu,
                        // followed by its values, matching the doubled header.
                        KaratData karat = (KaratData)data.EquipTask.Tag;
                        karat.SecondReceivedArchiveDate = dateToBeParsed;
                        karat.SecondHalfArchiveValues = ParseArchive(data);

                        //Формируем временные отметки
                        var receivedFirstHourArchiveBlock = new ArchiveTimeStamp(data.EquipTask.Span, karat.FirstReceivedArchiveDate);
                        var receivedSecondHourArchiveBlock = new ArchiveTimeStamp(data.EquipTask.Span, karat.SecondReceivedArchiveDate);

                        var firstHalfArchiveContractStart = data.EquipTask.TableContractTime.ArchiveToContractStart(receivedFirstHourArchiveBlock);
                        var secondHalfArchiveContractStart = data.EquipTask.TableContractTime.ArchiveToContractStart(receivedSecondHourArchiveBlock);

                        //Формируем ответ
                        oneLine.Add(data.EquipTask.TableContractTime.ContractStartToContractEndTime(firstHalfArchiveContractStart).ToString("dd.MM.yyyy HH:mm:ss", CultureRu));
                        oneLine.AddRange(karat.FirstHalfArchiveValues);
                        oneLine.Add(data.EquipTask.TableContractTime.ContractStartToContractEndTime(secondHalfArchiveContractStart).ToString("dd.MM.yyyy HH:mm:ss", CultureRu));
                        oneLine.AddRange(karat.SecondHalfArchiveValues);

                        data.EquipTask.Stage = 0;
                        data.EquipTask.Tag = karat;
                    }
                }
                else
                {
                    // A one-step archive row is the contract-end time of the requested period
                    // followed by the decoded values.
                    oneLine.Add(data.EquipTask.TableContractTime.ContractStartToContractEndTime(recivedArhiveContractStart).ToString("dd.MM.yyyy HH:mm:ss", CultureRu));
                    oneLine.AddRange(ParseArchive(data));
                    data.EquipTask.Stage = 0;
                }
                // The row key is the contract end of the requested period, not the date found in
                // the record.
                data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToContractEndTime(recivedArhiveContractStart));
            }
            else if (data.EquipTask.ReqParam.ArrayFormat == 64)
            {
                // The journal works like format 63: step 0 answers the index write and only
                // triggers the record read.
                if (data.EquipTask.Stage == 0)
                {
                    data.EquipTask.Stage++;
                    OnProcessRequestReadInternal(data);
                    return oneLine;
                }

                // A record whose date bytes are not valid still yields a row, with its index and
                // "Нет данных". The error is Ok, so the empty slot is stored rather than retried.
                if (!FillDateTimeFromArchive(out DateTime dateToBeParsed, data))  //Запись журнала не заполнена
                {
                    data.TableKey = data.EquipTask.RowKey;
                    oneLine.Add(data.EquipTask.RowKey.GetIndex().ToString());
                    oneLine.Add("Нет данных");
                    data.EquipTask.Stage = 0;
                    data.Error = ErrorEnum.Ok;
                    return oneLine;
                }
                else
                {
                    // Journal row: index, date and time, then the message text from
                    // ParseJournalString.
                    oneLine.Add(data.EquipTask.RowKey.GetIndex().ToString());
                    oneLine.Add(dateToBeParsed.ToString("dd.MM.yyyy HH:mm:ss", CultureRu));
                    oneLine.AddRange(ParseJournalString(data));
                    data.EquipTask.Stage = 0;
                    data.Error = ErrorEnum.Ok;
                    data.TableKey = data.EquipTask.RowKey;
                    return oneLine;
                }
            }

            return oneLine;
        }

        protected override string GetParsedParam(ProcessResponseData data)
        {
            object value = null;
            int regCount = 0;
            TypeCode rawDataType = (TypeCode)data.EquipTask.ReqParam.RawDataType;
            // String parameters are decoded as code page 1251 text by GetStringParam. No byte
            // count is computed for them here.
            if (rawDataType == TypeCode.String)
            {
                value = GetStringParam(data);
            }
            else if (rawDataType != TypeCode.Empty)
            {
                // RawDataSize, when set, overrides the size of the type. This count is in bytes,
                // despite the name regCount.
                if (data.EquipTask.ReqParam.RawDataSize == 0)
                {
                    regCount = GetDataSizeByTypeCode(rawDataType);
                }
                else
                {
                    regCount = data.EquipTask.ReqParam.RawDataSize;
                }

                byte[] valueBytes = new byte[regCount];
                if (!data.EquipTask.ReqParam.RawDataOffset.HasValue)
                {
                    data.Error = ErrorEnum.ERROR_INVALID_RESPONSE_DATA;
                    return string.Empty;
                }

                // The 3 skips the reply header. The copy throws if the reply is shorter than
                // offset + size.
                Array.Copy(data.ResponseData,
                    3 + data.EquipTask.ReqParam.RawDataOffset.Value, valueBytes, 0, regCount);

                if (data.EquipTask.ReqParam.Format == FORMAT_HEXVIEW) //HEX VIEW
                {
                    // The hex view reverses the bytes before formatting. For example, bytes 34 12
                    // show as the hex of 0x1234.
                    Array.Reverse(valueBytes);
                    value = HexString.FromBytes(valueBytes, true);
                }
                else if (valueBytes.Any(b => b != 0xFF))
                {
                    if (data.EquipTask.ReqParam.Format == FORMAT_CURRENTPARAM)
                    {
                        // Only current parameters are reordered according to the Units5 setting
                        // before decoding.
                        SetOrderOfFloatBytes(data, valueBytes);
                        value = GetRawDataValue(valueBytes, 0, rawDataType);
                    }
                    else
                    {
                        value = GetRawDataValue(valueBytes, 0, rawDataType);
                    }
                }
                else
                {
                    value = string.Empty;
                }
            }
            MeasureUnitInfo mui;
            // Measure unit code 0x24 is not looked up directly. Its real unit comes from the
            // equipment settings: group 0x0E follows Units1, group 0x03 follows Units2, and any
            // other group is an error.
            if (data.EquipTask.ReqParam.MeasureUnitCode == 0x24)
            {
                MeasureUnitTypeEnum measureUnit;
                if (data.EquipTask.ReqParam.MeasureUnitGroup == 0x0E)
                {
                    switch (data.EquipTask.Equip.EquipDef.Settings.Units1)
                    {
                        case 0: measureUnit = MeasureUnitTypeEnum.BarG; break;
                        case 1: measureUnit = MeasureUnitTypeEnum.MPa; break;
                        default:
                            data.Error = ErrorEnum.EQUIPDEF_UNIT1_NO_REPLACE;
                            return string.Empty;
                    }
                }
                else if (data.EquipTask.ReqParam.MeasureUnitGroup == 0x03)
                {
                    switch (data.EquipTask.Equip.EquipDef.Settings.Units2)
                    {
                        case 0: measureUnit = MeasureUnitTypeEnum.GkalHour; break;
                        case 1: measureUnit = MeasureUnitTypeEnum.mWatt; break;
                        case 2: measureUnit = MeasureUnitTypeEnum.Ton_hour; break;
                        case 3: measureUnit = MeasureUnitTypeEnum.ThousandsGcal_day; break;
                        case 4: measureUnit = MeasureUnitTypeEnum.MillionGcal_day; break;
                        default:
                            data.Error = ErrorEnum.EQUIPDEF_UNIT1_NO_REPLACE;
                            return string.Empty;
                    }
                }
                else
                {
                    data.Error = ErrorEnum.EQUIPDEF_UNIT1_NO_REPLACE;
                    return string.Empty;
                }
                if (!MeasureUnitHelper.MeasureUnits.TryGetValue(measureUnit, out mui))
                {
                    data.Error = ErrorEnum.MEASURE_UNIT_NOT_FOUND;
                    return string.Empty;
                }
            }
            else
            {
                // All other codes are resolved by the base driver.
                mui = GetMeasureUnitInfo(data);
            }


            if (mui == null)
            {
                data.Error = ErrorEnum.ERROR_INVALID_MEASURE_UNIT;
                return string.Empty;
            }

            // Result format: value text, a tab, then the unit text.
            return $"{ConvertDataValueToStrValue(value, true)}\t{MeasureUnitHelper.MeasureUnitToString(mui)}";
        }

        protected byte[] SetOrderOfFloatBytes(ProcessResponseData data, byte[] buffer)
        {
            // Units5 selects the byte order: 0 keeps it, 1 swaps using ChannelCode, 2 does the
            // plain swap, and 3 applies both. Any other setting flags an error but still returns
            // the buffer.
            switch (data.EquipTask.Equip.EquipDef.Settings.Units5)
            {
                case 0:
                    return buffer;
                case 1:
                    return buffer = ModBusRTUProtocol.SwapByte(buffer, data.EquipTask.ReqParam.ChannelCode);
                case 2:
                    return buffer = ModBusRTUProtocol.SwapByte(buffer);
                case 3:
                    ModBusRTUProtocol.SwapByte(buffer);
                    return buffer = ModBusRTUProtocol.SwapByte(buffer, data.EquipTask.ReqParam.ChannelCode);
                default:
                    data.Error = ErrorEnum.EQUIPDEF_UNIT1_NO_REPLACE;
                    return buffer;
            }
        }


        protected KaratParamType GetParamTypeByCode(byte code)
        {
            switch (code)
            {
                // A few whole-byte codes have their own types. Every other code is typed by its
                // upper nibble, for example 0x23 becomes (KaratParamType)0x20.
                case 0xA0: return KaratParamType.DateTimeArchiveRecord;
                case 0xB0: return KaratParamType.Worktime;
                case 0xC0: return KaratParamType.ErrorFlags;
                case 0xD1: return KaratParamType.Tmin;
                case 0xD2: return KaratParamType.Tmax;
                case 0xD3: return KaratParamType.Tdt;
                case 0xD4: return KaratParamType.Tf;
                case 0xD5: return KaratParamType.Tep;
                case 0xD6: return KaratParamType.Tns;
                default: return (KaratParamType)(code & 0xF0);
            }
        }

        protected byte GetParamIndexByCode(byte code)
        {
            // The index is the lower nibble plus one. For example, descriptor 0x23 gives index 4.
            return (byte)((code & 0x0F) + 1);
        }

        protected virtual string GetArrayParam(ProcessResponseData data)
        {
            object value = null;
            // Step 0 saves the descriptors from the fixed-address read, then sends the parameter
            // read through OnProcessRequest. Returning an empty string means there is no value
            // yet.
            if (data.EquipTask.Stage == 0) //первый этап для типового контроллера, у остальных контроллеров происходит чтение первого регистра
            {
                data.EquipTask.Stage++;
                KaratData karat = (KaratData)data.EquipTask.Tag;
                karat.ArchiveConfigArray = new byte[55];
                Array.Copy(data.ResponseData, 4, karat.ArchiveConfigArray, 0, 55);
                karat.ArchiveConfigArray = karat.ArchiveConfigArray.TakeWhile(val => val < 0xFF).ToArray();
                OnProcessRequest(data);
                return string.Empty;
            }

            // RawDataSize bytes are taken from offset + 3 of the step-1 reply.
            int dataCount = data.EquipTask.ReqParam.RawDataSize;
            byte[] currentValues = new byte[dataCount];
            if (!data.EquipTask.ReqParam.RawDataOffset.HasValue)
            {
                data.Error = ErrorEnum.ERROR_INVALID_RESPONSE_DATA;
                return string.Empty;
            }

            Array.Copy(data.ResponseData,
                3 + data.EquipTask.ReqParam.RawDataOffset.Value, currentValues, 0, dataCount);

            if (currentValues.Any(b => b != 0xFF))
            {
                value = GetValueFromArray(data, currentValues);
            }
            else
            {
                value = string.Empty;
            }

            // The step counter is reset before unit lookup, so a unit error does not leave the
            // task at step 1.
            data.EquipTask.Stage = 0;

            var measureUnitTypeEnum = GetMeasureUnitArrayOfParams(data);
            if (!MeasureUnitHelper.MeasureUnits.TryGetValue(measureUnitTypeEnum, out MeasureUnitInfo mui))
            {
                data.Error = ErrorEnum.MEASURE_UNIT_NOT_FOUND;
                return string.Empty;
            }

            if (mui == null)
            {
                data.Error = ErrorEnum.ERROR_INVALID_MEASURE_UNIT;
                return string.Empty;
            }

            return $"{ConvertDataValueToStrValue(value, true)}\t{MeasureUnitHelper.MeasureUnitToString(mui)}";
        }
        protected virtual object GetValueFromArray(ProcessResponseData data, byte[] values)
        {
            object value = null;

            byte[] descriptors = ((KaratData)data.EquipTask.Tag).ArchiveConfigArray;
            // ChannelNumber is 1-based and selects a descriptor. Channel 3 reads descriptors[2]; a
            // channel past the end gives an empty value.
            int index = data.EquipTask.ReqParam.ChannelNumber - 1;
            if (index < descriptors.Length)
            {
                // Byte reordering applies only when ChannelCode is positive.
                if (data.EquipTask.ReqParam.ChannelCode > 0)
                {
                    SetOrderOfFloatBytes(data, values);
                }

                if (descriptors[index] < 0xFF && descriptors[index] != 0)
                {
                    KaratParamType karatParamType = GetParamTypeByCode(descriptors[index]);
                    switch (karatParamType)
                    {
                        case KaratParamType.ErrorFlags:
                            // All integer types read the first 4 bytes as UInt32 in host order, so
                            // at least 4 bytes are needed.
                            value = BitConverter.ToUInt32(values, 0);
                            break;
                        case KaratParamType.Worktime:
                            // With settings Version "308", work time in an array of parameters,
                            // and every T* counter in any array, is divided by 6 as a double. For
                            // example, 60 gives 10.0; other versions keep the raw integer.
                            value = data.EquipTask.Equip.EquipDef.Settings.Version == "308" && data.EquipTask.ReqParam.Format == FORMAT_ARRAYOFPARAMS ? BitConverter.ToUInt32(values, 0) / 6D : BitConverter.ToUInt32(values, 0);
                            break;
                        case KaratParamType.Tmin:
                        case KaratParamType.Tmax:
                        case KaratParamType.Tdt:
                        case KaratParamType.Tf:
                        case KaratParamType.Tep:
                        case KaratParamType.Tns:
                            value = data.EquipTask.Equip.EquipDef.Settings.Version == "308" ? BitConverter.ToUInt32(values, 0) / 6D : BitConverter.ToUInt32(values, 0);
                            break;
                        case KaratParamType.Volume:
                        case KaratParamType.Weight:
                        case KaratParamType.Temperature:
                        case KaratParamType.Pressure:
                        case KaratParamType.ThermalEnergy:
                        case KaratParamType.ElectricEnergy_C1:
                        case KaratParamType.ElectricEnergy_C2:
                        case KaratParamType.ElectricEnergy_C3:
                        case KaratParamType.ElectricEnergy_C4:
                            // Measured quantities are 4-byte floats read in host order after any
                            // reordering above.
                            value = BitConverter.ToSingle(values, 0);
                            break;
                        default:
                            value = string.Empty;
                            break;
                    }
                }
                else
                {
                    value = string.Empty;
                }
            }
            else
            {
                value = string.Empty;
            }

            return value;
        }
        protected virtual MeasureUnitTypeEnum GetMeasureUnitArrayOfParams(ProcessResponseData data)
        {
            // Same indexing as GetValueFromArray. The descriptor type picks the unit, with Units1
            // and Units2 from the settings deciding pressure and thermal energy. Types without a
            // mapping give NotDefine.
            byte[] descriptors = ((KaratData)data.EquipTask.Tag).ArchiveConfigArray;
            int index = data.EquipTask.ReqParam.ChannelNumber - 1;
            if (index < descriptors.Length)
            {
                if ((descriptors[index] < 0xFF && descriptors[index] != 0) || index < descriptors.Length)
                {
                    KaratParamType karatParamType = GetParamTypeByCode(descriptors[index]);

                    switch (karatParamType)
                    {
                        case KaratParamType.Volume: return MeasureUnitTypeEnum.MeterCube;
                        case KaratParamType.Weight: return MeasureUnitTypeEnum.Ton;
                        case KaratParamType.Temperature: return MeasureUnitTypeEnum.Degree;

                        case KaratParamType.Pressure:
                            switch (data.EquipTask.Equip.EquipDef.Settings.Units1)
                            {
                                case 0: return MeasureUnitTypeEnum.BarG;
                                case 1: return MeasureUnitTypeEnum.MPa;
                                default: return MeasureUnitTypeEnum.NotDefine;
                            }

                        case KaratParamType.ThermalEnergy:
                            switch (data.EquipTask.Equip.EquipDef.Settings.Units2)
                            {
                                case 0: return MeasureUnitTypeEnum.GkalHour;
                                case 1: return MeasureUnitTypeEnum.mWatt;
                                case 2: return MeasureUnitTypeEnum.Ton_hour;
                                case 3: return MeasureUnitTypeEnum.ThousandsGcal_day;
                                case 4: return MeasureUnitTypeEnum.MillionGcal_day;
                                default: return MeasureUnitTypeEnum.NotDefine;
                            }

                        case KaratParamType.ElectricEnergy_C1:
                        case KaratParamType.ElectricEnergy_C2:
                        case KaratParamType.ElectricEnergy_C3:
                        case KaratParamType.ElectricEnergy_C4:
                            return MeasureUnitTypeEnum.KiloWattHour;

                        // Work time and all T* counters are reported in hours.
                        case KaratParamType.Worktime:
                        case KaratParamType.Tmin:
                        case KaratParamType.Tmax:
                        case KaratParamType.Tdt:
                        case KaratParamType.Tf:
                        case KaratParamType.Tep:
                        case KaratParamType.Tns:
                            return MeasureUnitTypeEnum.Hours;

                        default: return MeasureUnitTypeEnum.NotDefine;
                    }
                }
                else
                {
                    return MeasureUnitTypeEnum.NotDefine;
                }
            }
            else
            {
                return MeasureUnitTypeEnum.NotDefine;
            }
        }

        internal override IEnumerable<string> GetFieldNameStrings(ProcessResponseData data, bool onlyWithDataTypeRealDevice)
        {
            byte[] descriptors = ((KaratData)data.EquipTask.Tag).ArchiveConfigArray;
            List<string> parameterNames = new List<string>();
            // Builds one column name per descriptor, in the same order ParseArchive reads the
            // values.
            for (int i = 0; i < descriptors.Length; i++)
            {
                KaratParamType karatParamType = GetParamTypeByCode(descriptors[i]);
                int index = (int)GetParamIndexByCode(descriptors[i]);
                string fieldName = GetDescription(karatParamType);
                switch (karatParamType)
                {
                    case KaratParamType.Volume:
                    case KaratParamType.Weight:
                    case KaratParamType.Temperature:
                    case KaratParamType.Pressure:
                    case KaratParamType.ThermalEnergy:
                    case KaratParamType.ElectricEnergy_C1:
                    case KaratParamType.ElectricEnergy_C2:
                    case KaratParamType.ElectricEnergy_C3:
                    case KaratParamType.ElectricEnergy_C4:
                        // Measured quantities take the channel number from the descriptor nibble.
                        // For example, 0x23 gives the type description plus "4".
                        parameterNames.Add(fieldName + index.ToString());
                        break;
                    default:
                        {
                            // Other types are numbered by how many names already start with the
                            // same description. Two 0xB0 descriptors therefore give "...1" and
                            // "...2".
                            int count = parameterNames.Where(f => f.StartsWith(fieldName)).Count();
                            parameterNames.Add(fieldName + (count + 1).ToString());
                            break;
                        }
                }
            }

            return parameterNames;
        }

        protected virtual IEnumerable<string> ParseArchive(ProcessResponseData data)
        {
            List<string> oneLine = new List<string>();
            object value = null;
            var descriptors = ((KaratData)data.EquipTask.Tag).ArchiveConfigArray;
            // Values start at reply byte 21, after the record header that holds the date at bytes
            // 16..20. Each field takes 4 bytes, and the offset advances even for empty fields so
            // later columns stay aligned.
            int startOfValues = 21;
            // Field names and descriptors are built in the same loop, so descriptor.index stays
            // within ArchiveConfigArray.
            var fieldsIndexes = ((KaratData)data.EquipTask.Tag).ArchiveConfiguration.Select((item, index) => new { item, index });
            foreach (var descriptor in fieldsIndexes)
            {
                if (descriptors[descriptor.index] < 0xFF && descriptors[descriptor.index] != 0)
                {
                    byte[] currentValue = new byte[4];
                    Array.Copy(data.ResponseData, startOfValues, currentValue, 0, 4);
                    KaratParamType karatParamType = GetParamTypeByCode(descriptors[descriptor.index]);
                    switch (karatParamType)
                    {
                        case KaratParamType.Volume:
                        case KaratParamType.Weight:
                        case KaratParamType.Temperature:
                        case KaratParamType.Pressure:
                        case KaratParamType.ThermalEnergy:
                        case KaratParamType.ElectricEnergy_C1:
                        case KaratParamType.ElectricEnergy_C2:
                        case KaratParamType.ElectricEnergy_C3:
                        case KaratParamType.ElectricEnergy_C4:
                            // Measured quantities are floats, and counters and flags are UInt32.
                            // Both are decoded in host order without the Units5 reordering.
                            value = BitConverter.ToSingle(currentValue, 0);
                            break;
                        case KaratParamType.Worktime:
                        case KaratParamType.ErrorFlags:
                        case KaratParamType.Tmin:
                        case KaratParamType.Tmax:
                        case KaratParamType.Tdt:
                        case KaratParamType.Tf:
                        case KaratParamType.Tep:
                        case KaratParamType.Tns:
                            value = BitConverter.ToUInt32(currentValue, 0);
                            break;
                        default:
                            value = string.Empty;
                            break;
                    }
                }
                else
                {
                    value = string.Empty;
                }

                startOfValues += 4;
                oneLine.Add(ConvertDataValueToStrValue(value, true));
            }

            return oneLine;
        }

        protected override IEnumerable<string> ParseJournalString(ProcessResponseData data)
        {
            List<string> oneLine = new List<string>();
            // The message is the 110 registers (220 bytes) that follow the record header, starting
            // at byte 21. They are decoded as code page 1251 text with NUL padding removed.
            byte[] messageBytes = new byte[110 * 2];
            Array.Copy(data.ResponseData, 21, messageBytes, 0, messageBytes.Length);
            object msg = Encoding.GetEncoding(1251).GetString(messageBytes).Replace("\0", "");
            oneLine.Add(ConvertDataValueToStrValue(msg, true));

            return oneLine;
        }

        protected virtual bool FillDateTimeFromArchive(out DateTime dateToBeFilled, ProcessResponseData data)
        {
            try
            {
                // Record header: minute at byte 16, hour 17, day 18, month 19, and year-2000 at
                // byte 20. For example, 30, 14, 5, 3, 24 gives 14:30 on 5 March 2024.
                int minute = data.ResponseData[16];
                int hour = data.ResponseData[17];
                int day = data.ResponseData[18];
                int month = data.ResponseData[19];
                int year = data.ResponseData[20] + 2000;
                dateToBeFilled = new DateTime(year, month, day, hour, minute, 0);
                return true;
            }
            catch
            {
                // Invalid bytes make the DateTime constructor throw. The catch reports this as
                // false with MinValue, and both archive paths treat it as an empty record.
                dateToBeFilled = DateTime.MinValue;
                return false;
            }
        }
        protected string GetStringParam(ProcessResponseData data)
        {
            // RawDataSize bytes from offset + 3 are decoded as code page 1251 text with NULs
            // removed. Without an offset the error is set and an empty string is returned.
            int regCountData = data.EquipTask.ReqParam.RawDataSize;
            byte[] valueBytes = new byte[regCountData];
            if (data.EquipTask.ReqParam.RawDataOffset.HasValue)
            {
                Array.Copy(data.ResponseData, 3 + data.EquipTask.ReqParam.RawDataOffset.Value, valueBytes, 0, regCountData);
                return Encoding.GetEncoding(1251).GetString(valueBytes, 0, valueBytes.Length).Replace("\0", "");
            }
            data.Error = ErrorEnum.ERROR_INVALID_RESPONSE_DATA;
            return string.Empty;
        }
    }
}
