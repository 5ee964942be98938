/*
 * Builds Modbus RTU request frames for the device and decodes its replies into display strings.
 * Reads use function 0x03 and writes use function 0x10 through WriteRegisterRequest. Only the BCD
 * hour:minute format can be written. OnProcessResponse first checks for a Modbus exception reply.
 * It then routes by request type, data type and Format code: date-time and hour:minute values are
 * decoded from BCD in place, and everything else goes through GetParsedParam, which chooses a
 * decoding by Format or TypeCode and appends the measure unit. OnBeforeSendingBuffer sets data
 * bits, parity and stop bits from the equipment's Protocol setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Drivers.Ports;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Драйвер прибора УСПГ-ЭЛСТЕР
    /// </summary>
    public class ElsterModbusDriver : DriverStandartBaseValues
    {
        /// <summary>
        /// These are values of ReqParam.Format that select a decoding branch in OnProcessResponse,
        /// GetParsedParam and OnProcessRequestWriteInternal.
        /// </summary>
        public const int FORMAT_LONGFLOATWITHBCD = 103;
        public const int FORMAT_BCDCOUNTER = 303;
        public const int FORMAT_BCDNUMBER = 304;
        public const int FORMAT_BCDHOURMINUTE = 305;
        public const int FORMAT_REPORTINGHOUR = 81;

        public ElsterModbusDriver(EquipTypeInfo equipTypeInfo) : base(equipTypeInfo, Protocols.ModBusRTU)
        { }

        /// <summary>
        /// Builds a read frame of address, 0x03, a big-endian register address from ReadCode, a
        /// big-endian register count and two trailing zero bytes. On an undefined type or a zero
        /// size it sets an error and leaves RequestData unset.
        /// </summary>
        protected override void OnProcessRequestReadInternal(ProcessRequestData data)
        {
            List<byte> request = new List<byte>();
            // This zero byte fills the slave-address position of the Modbus RTU frame.
            request.Add(0x00);

            TypeCode type = (TypeCode)data.EquipTask.ReqParam.DataType;
            if (type == TypeCode.Empty)
            {
                data.Error = ErrorEnum.ERROR_UNIT_TYPEISNOTDEFINED;
                return;
            }
            request.Add(0x03);
            request.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8));
            request.Add((byte)(data.EquipTask.ReqParam.ReadCode & 0xFF));
            int count = 0;
            // String and DateTime values have no fixed width, so their byte length comes from
            // RawDataSize. Other types take the size of their TypeCode.
            if (type == TypeCode.String || type == TypeCode.DateTime)
            {
                count = data.EquipTask.ReqParam.RawDataSize;
            }
            else
            {
                count = VspCommonHelper.GetDataSizeByTypeCode(type);
            }
            if (count == 0)
            {
                data.Error = ErrorEnum.ERROR_DEVICE_INCORRECT_SIZE_VALUE_TABLE;
                return;
            }
            // The byte count is rounded up to whole 16-bit registers. For example, 4 bytes give 2
            // registers and 5 bytes give 3.
            count = count % 2 == 0 ? count >> 1 : (count + 1) >> 1;
            request.Add((byte)(count >> 8));
            request.Add((byte)(count & 0xFF));
            // These two zero bytes fill the two-byte position that Modbus RTU uses for the CRC.
            request.Add(0x00);
            request.Add(0x00);

            data.RequestData = new byte[request.Count];
            request.CopyTo(data.RequestData);
            data.Error = ErrorEnum.Ok;
        }

        protected override void OnProcessRequestWriteInternal(ProcessRequestData data)
        {
            // Only the write-multiple-registers function is handled. Any other function number
            // ends in ERROR_DEVICE_WRITE_ВYFUNCTION.
            if (data.EquipTask.ReqParam.FunctionNumber == ModBusRTUProtocol.MODBUS_FUNCTION_NUMBER_WRITE_MULTILE_REGISTERS)
            {
                if (data.EquipTask.ValueWrite == null)
                {
                    data.Error = ErrorEnum.ERROR_TABLEROW_MISSED;
                    return;
                }
                TypeCode type = (TypeCode)data.EquipTask.ReqParam.DataType;
                if (type == TypeCode.Empty)
                {
                    data.Error = ErrorEnum.ERROR_UNIT_TYPEISNOTDEFINED;
                    return;
                }
                // A non-zero RawDataSize overrides the size implied by the data type.
                int count = (data.EquipTask.ReqParam.RawDataSize == 0 ?
                    VspCommonHelper.GetDataSizeByTypeCode(type) : data.EquipTask.ReqParam.RawDataSize);
                if (count == 0)
                {
                    data.Error = ErrorEnum.ERROR_DEVICE_INCORRECT_SIZE_VALUE_TABLE;
                    return;
                }
                object objValue = null;
                byte[] byteValue = new byte[count];

                // Only this format has a conversion. The value is parsed as a time and its hour
                // and minute are stored as one BCD byte each; for example, "14:35" gives 0x14,
                // 0x35. Any remaining bytes of the buffer stay zero.
                if (data.EquipTask.ReqParam.Format == FORMAT_BCDHOURMINUTE)
                {
                    DateTime dt;
                    if (!DateTime.TryParse(data.EquipTask.ValueWrite, out dt))
                    {
                        data.Error = ErrorEnum.ERROR_CONVERT_VALUE_NOT_WRITE;
                        return;
                    }
                    objValue = dt;
                    byteValue[0] = (byte)BitwiseHelper.Dec2Bcd(dt.Hour);
                    byteValue[1] = (byte)BitwiseHelper.Dec2Bcd(dt.Minute);
                }
                // For any other format objValue stays null, so the write is rejected here.
                if (objValue == null || byteValue == null || byteValue.Length > count)
                {
                    data.Error = ErrorEnum.ERROR_CONVERT_VALUE_NOT_WRITE;
                    return;
                }
                data.RequestData = WriteRegisterRequest(data, byteValue);
                data.Error = ErrorEnum.Ok;
            }
            else
            {
                data.Error = ErrorEnum.ERROR_DEVICE_WRITE_ВYFUNCTION;
            }
        }

        /// <summary>
        /// Lays out a write-multiple-registers frame: address, 0x10, a big-endian start register
        /// from ReadCode, a big-endian register count, a one-byte byte count, the data, and two
        /// trailing zeros. A 2-byte payload gives a count of 1 register and a byte count of 2.
        /// </summary>
        private byte[] WriteRegisterRequest(ProcessRequestData data, byte[] dataRequest)
        {
            List<byte> request = new List<byte>();
            request.Add(0x00);
            request.Add(0x10);
            request.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8));
            request.Add((byte)(data.EquipTask.ReqParam.ReadCode & 0xFF));
            int count = dataRequest.Length % 2 == 0 ? dataRequest.Length >> 1 : (dataRequest.Length + 1) >> 1;
            request.Add((byte)(count >> 8));
            request.Add((byte)(count & 0xFF));
            request.Add((byte)dataRequest.Length);
            foreach (byte val in dataRequest)
            {
                request.Add(val);
            }
            request.Add(0x00);
            request.Add(0x00);
            return request.ToArray();
        }

        protected override void OnProcessResponse(ProcessResponseData data)
        {
            string value = string.Empty;
            // In a read reply, bytes 0 to 2 are the address, the function and the byte count, so
            // the data starts at index 3. RawDataType is used as the byte offset inside that data.
            int offset = (data.EquipTask.ReqParam.RawDataType + 3);
            // A set high bit in the function byte marks a Modbus exception reply. Its exception
            // code in byte 2 is mapped into ErrorEnum by adding 270.
            if ((data.ResponseData[1] & 0x80) > 0)
            {
                data.Error = (ErrorEnum)(270 + data.ResponseData[2]);
                return;
            }
            if (data.EquipTask.RequestType == RequestTypeEnum.SS_WRITE)
            {
                // For a write, the reply carries no value, so the written value itself is
                // reported.
                value = DriverHelper.SetFrames(data.EquipTask.ValueWrite);
            }
            else if (data.EquipTask.ReqParam.DataType == (int)TypeCode.DateTime)
            {
                // For format 100, eight BCD bytes are decoded into date and time parts. The first
                // two bytes form the year as hundreds plus the remainder. A combination that
                // DateTime rejects throws, and the exception is reported as
                // ERROR_DEVICE_UNKNOWN_TIME_FORMAT.
                if (data.EquipTask.ReqParam.Format == 100)
                {
                    int year = BitwiseHelper.BcdToDec(data.ResponseData[offset]) * 100 + BitwiseHelper.BcdToDec(data.ResponseData[offset + 1]);
                    int day = BitwiseHelper.BcdToDec(data.ResponseData[offset + 2]);
                    int month = BitwiseHelper.BcdToDec(data.ResponseData[offset + 3]);
                    int hour = BitwiseHelper.BcdToDec(data.ResponseData[offset + 4]);
                    int minute = BitwiseHelper.BcdToDec(data.ResponseData[offset + 5]);
                    int sec = BitwiseHelper.BcdToDec(data.ResponseData[offset + 6]);
                    int msec = BitwiseHelper.BcdToDec(data.ResponseData[offset + 7]);
                    try
                    {
                        DateTime dt = new DateTime(year, day, month, hour, minute, sec, msec);
                        value = DriverHelper.SetFrames(ConvertDataValueToStrValue(dt, true));
                    }
                    catch (Exception)
                    {
                        data.Error = ErrorEnum.ERROR_DEVICE_UNKNOWN_TIME_FORMAT;
                    }
                }
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_BCDHOURMINUTE)
            {
                // Two BCD bytes such as 0x07, 0x05 become "07:05". The frame is assembled here
                // with tab and form-feed delimiters instead of through SetFrames.
                int hour = BitwiseHelper.BcdToDec(data.ResponseData[offset]);
                int min = BitwiseHelper.BcdToDec(data.ResponseData[offset + 1]);
                value = string.Format("\t{0:D2}:{1:D2}\t{2}\f", hour, min,
                    MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.MU_HOURMINUTE].Name);

            }
            else
            {
                value = DriverHelper.SetFrames(GetParsedParam(data));
            }
            // If a decoding step has already set a real error, the method leaves without storing a
            // value or a table key.
            if (data.Error != ErrorEnum.Unknown && data.Error != ErrorEnum.Ok) return;
            data.TableKey = data.EquipTask.RowKey;
            data.Value = value;
            data.Error = ErrorEnum.Ok;
        }

        /// <summary>
        /// Copies the value bytes at the same offset that OnProcessResponse uses and decodes them
        /// by Format first, then by TypeCode. It returns the value and the measure unit separated
        /// by a tab, or an empty string with ERROR_NOT_MEASUREUNIT when no unit is found. An
        /// undefined type leaves the value null.
        /// </summary>
        protected override string GetParsedParam(ProcessResponseData data)
        {
            object result = null;
            int sizeData = 0;
            int offset = (data.EquipTask.ReqParam.RawDataType + 3);
            TypeCode type = (TypeCode)data.EquipTask.ReqParam.DataType;
            //резкодировка полученного байтового массива в данные прочитанного параметра
            if ((int)type != (int)TypeCode.Empty)
            {
                if (data.EquipTask.ReqParam.RawDataSize == 0) // для байта размером 0 задается тип данных и он берется из типа, длина данных из типа
                {
                    sizeData = VspCommonHelper.GetDataSizeByTypeCode(type);
                }
                else   // для битовой маски сравнения выбирается ReqParams.RawDataSize
                {
                    sizeData = data.EquipTask.ReqParam.RawDataSize;
                }
                byte[] dataBuffer = new byte[sizeData];
                Array.Copy(data.ResponseData, offset, dataBuffer, 0, sizeData);
                if (data.EquipTask.ReqParam.Format == FORMAT_BCDNUMBER)
                {
                    result = GetLongFromBCD(dataBuffer);
                }
                else if (data.EquipTask.ReqParam.Format == FORMAT_REPORTINGHOUR)
                {
                    // A reporting hour is a single BCD byte; for example, 0x23 gives 23.
                    result = BitwiseHelper.BcdToDec(data.ResponseData[offset]);
                }
                else switch (type)
                    {
                        // The equipment's word-order setting is checked first. The bytes are then
                        // reversed before GetRawDataValue decodes them.
                        case TypeCode.Int32:
                        case TypeCode.Single:
                            SetOrderOfWords(data, dataBuffer);
                            Array.Reverse(dataBuffer);
                            result = VspCommonHelper.GetRawDataValue(dataBuffer, 0, type);
                            break;
                        case TypeCode.UInt16:
                            Array.Reverse(dataBuffer);
                            result = VspCommonHelper.GetRawDataValue(dataBuffer, 0, type);
                            break;
                        // This type holds a fixed-point number. The first 4 bytes are a big-endian
                        // Int32 integer part and the next 2 bytes are a big-endian Int16 in
                        // ten-thousandths. For example, 00 00 00 0C 13 88 gives 12 + 5000/10000 =
                        // 12.5. The buffer must hold at least 6 bytes.
                        case TypeCode.String:
                            byte[] part1 = new byte[4];
                            Array.Copy(dataBuffer.Take(4).ToArray(), part1, part1.Length);
                            Array.Reverse(part1);
                            byte[] part2 = new byte[2];
                            Array.Copy(dataBuffer.Skip(4).Take(2).ToArray(), part2, part2.Length);
                            Array.Reverse(part2);
                            result = BitConverter.ToInt32(part1, 0) + (double)(BitConverter.ToInt16(part2, 0)) / 10000;
                            break;
                    }
            }
            // расшифровка параметров
            MeasureUnitInfo measureUnitInfo = GetMeasureUnitInfo(data);
            if (measureUnitInfo == null)
            {
                data.Error = ErrorEnum.ERROR_NOT_MEASUREUNIT;
                return string.Empty;
            }
            return $"{ConvertDataValueToStrValue(result, true)}\t" + $"{MeasureUnitHelper.MeasureUnitToString(measureUnitInfo)}";
        }

        private byte[] SetOrderOfWords(ProcessResponseData data, byte[] buffer)
        {
            // The word-order setting comes from Settings.Units1: 0 keeps the buffer as is and 1
            // applies the SwapByte calls. Any other value records ERROR_DEVICE_INTERNAL_DATA,
            // which makes OnProcessResponse drop the value.
            switch (data.EquipTask.Equip.EquipDef.Settings.Units1)
            {
                case 0:
                    return buffer;
                case 1:
                    ModBusRTUProtocol.SwapByte(buffer);
                    return buffer = ModBusRTUProtocol.SwapByte(buffer, 1);
                default:
                    data.Error = ErrorEnum.ERROR_DEVICE_INTERNAL_DATA;
                    return buffer;
            }
        }

        /// <summary>
        /// Protocol 0, 1 and 2 select 8N1, 7E1 and 7O1 framing. Any other value leaves the port
        /// properties unchanged. The buffer length is returned untouched.
        /// </summary>
        protected override int OnBeforeSendingBuffer(TsSerialProperties portProperties, int len)
        {
            if (this.Equip.EquipDef.Protocol == 0) // Протокол 8N1
            {
                portProperties.DataBits = 8;
                portProperties.StopBits = System.IO.Ports.StopBits.One;
                portProperties.Parity = System.IO.Ports.Parity.None;
            }
            else if (this.Equip.EquipDef.Protocol == 1) // Протокол 7Е1
            {
                portProperties.DataBits = 7;
                portProperties.StopBits = System.IO.Ports.StopBits.One;
                portProperties.Parity = System.IO.Ports.Parity.Even;
            }
            else if (this.Equip.EquipDef.Protocol == 2) // Протокол 7О1
            {
                portProperties.DataBits = 7;
                portProperties.StopBits = System.IO.Ports.StopBits.One;
                portProperties.Parity = System.IO.Ports.Parity.Odd;
            }
            return len;
        }
    }
}
