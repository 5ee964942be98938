/*
 * Modbus RTU driver on GallezaModBusRTUDriver that builds read and write requests and decodes
 * replies. A read request is a fixed 8-byte frame holding the function, the register address taken
 * from ReadCode and a register count. A write converts the task's text into raw bytes: packed-BCD
 * layouts for dates and times, a rounded unsigned integer for two codes, and generic conversion
 * otherwise. The bytes are passed to WriteRegisterRequest. Replies are trimmed and reversed by
 * GetClearedAndSwappedData and decoded by RawDataType and ReadCode into bit fields, BCD dates or
 * times, floats or hex strings, then labelled with a measure unit name. Types not listed here go
 * to the base driver.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using ObvaTo.Data;
using static ObvaTo.VspCommonHelper;
using static ObvaTo.StringHelper;

namespace ObvaTo.Drivers
{
    ///<inheritdoc />
    public  class STREAMLUX_SLD_850_ModbusRTUDriver : GallezaModBusRTUDriver
    {
        #region Constructors

        public STREAMLUX_SLD_850_ModbusRTUDriver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol)
        {
        }
        #endregion

        #region Protocol

        #region RequestHelper

        ///<inheritdoc />
        protected override void OnProcessRequestReadInternal(ProcessRequestData data)
        {
            //формирование кадра запроса
            //маска запроса в виде последовательности для аск и рту
            var cmd = new List<byte>
            {
                0,
                (byte)data.EquipTask.ReqParam.FunctionNumber,
            };
            // ReadCode is used as the register address, split into a high byte and a low byte.
            var addressByteCode = data.EquipTask.ReqParam.ReadCode;

            cmd.Add((byte)(addressByteCode >> 8));
            cmd.Add((byte)(addressByteCode & 0xff));
            cmd.Add(0);
            // The count is in registers: 4 registers (8 bytes) for ReadCode 38, 2 registers (4
            // bytes) otherwise.
            cmd.Add(addressByteCode == 38 ? (byte)4 : (byte)2); //для даты читаем регистр с датой и регистр со временем одновременно, в остальных случаях для чего-то хватает 4х байт
            //добавка модбас
            cmd.Add(0);
            // The resulting frame is 0, function, address high, address low, 0, count, 0, 0; the
            // zero bytes are not filled here.
            cmd.Add(0);

            data.RequestData = new byte[cmd.Count];
            cmd.CopyTo(data.RequestData);

            data.Error = ErrorEnum.Ok;
        }


        ///<inheritdoc />
        protected override void OnProcessRequestWriteInternal(ProcessRequestData data)
        {
            // Each check sets its own error and returns at once, in this order: missing value,
            // write code 0, no data type, then a value that does not convert.
            if (data.EquipTask.ValueWrite == null)
            {
                data.Error = ErrorEnum.ParameterValueIsNull;
                return;
            }

            if (data.EquipTask.ReqParam.WriteCode == 0)
            {
                data.Error = ErrorEnum.WriteCodeNotSupported;
                return;
            }

            // A nonzero RawDataType overrides DataType. TypeCode 0 is TypeCode.Empty, so 0 in both
            // leaves nothing to convert to.
            var typeCode = (TypeCode)data.EquipTask.ReqParam.DataType;
            var rawTypeCode = (TypeCode)data.EquipTask.ReqParam.RawDataType;
            if (rawTypeCode != 0)
                typeCode = rawTypeCode;



            if (typeCode == 0)
            {
                data.Error = ErrorEnum.UnsupportDataType;
                return;
            }

            //преобразование входных данных в формат для записи
            object valueToWrite;
            // ReadCode 52 and 54 round the number to an unsigned integer instead of using the
            // generic conversion. Math.Round on decimal rounds halves to even, so "12.5" gives 12
            // and "13.5" gives 14. A null from StringToFloat leads to IncorrectFormat, and a
            // negative number makes Convert.ToUInt32 throw.
            if (data.EquipTask.ReqParam.ReadCode == 52 || data.EquipTask.ReqParam.ReadCode == 54)
            {
                //for integers write
                var number = StringHelper.StringToFloat(data.EquipTask.ValueWrite);
                valueToWrite = number == null ? (object)null : Convert.ToUInt32(Math.Round((decimal)number.Value, 0));
            }
            else
                valueToWrite = ConvertStrValueToDataValue(data, data.EquipTask.ValueWrite, typeCode, false);

            if (valueToWrite == null)
            {
                data.Error = ErrorEnum.IncorrectFormat;
                return;
            }


            int rawDataSize;
            byte[] bytes; //массив байтов для записи


            // Unit code 49 packs a date and time as BCD. Each field's decimal text is read as hex,
            // so day 15 becomes 0x15 and year 2047 becomes 0x2047, which the byte cast cuts to
            // 0x47. The layout is day, month, year, a zero byte, then second, minute and hour.
            // Indexes up to 6 are written, so RawDataSize must be at least 7.
            if (data.EquipTask.ReqParam.MeasureUnitCode == 49) //ДАТА
            {
                rawDataSize = data.EquipTask.ReqParam.RawDataSize;
                bytes = new byte[rawDataSize];

                var formats = new[]
                              {
                                  "MM/dd/yyyy HH:mm:ss",
                                  "dd.MM.yyyy HH:mm:ss",
                              };

                // Only the two exact formats are accepted, month-first with slashes or day-first
                // with dots, each with a 24-hour time. Anything else is IncorrectFormat.
                if (!DateTime.TryParseExact(data.EquipTask.ValueWrite, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime dateValue))
                {
                    data.Error = ErrorEnum.IncorrectFormat;
                    return;
                }

                bytes[0] = (byte)Convert.ToInt32(dateValue.Day.ToString("D"), 16);
                bytes[1] = (byte)Convert.ToInt32(dateValue.Month.ToString("D"), 16);
                bytes[2] = (byte)Convert.ToInt32(dateValue.Year.ToString("D"), 16);

                bytes[4] = (byte)Convert.ToInt32(dateValue.Second.ToString("D"), 16);
                bytes[5] = (byte)Convert.ToInt32(dateValue.Minute.ToString("D"), 16);
                bytes[6] = (byte)Convert.ToInt32(dateValue.Hour.ToString("D"), 16);
            }
            else if (data.EquipTask.ReqParam.MeasureUnitCode == 71) //ВРЕМЯ
            {
                // Unit code 71 packs a time of day as BCD second, minute and hour in the first
                // three bytes. Single-digit or two-digit hours both parse.
                rawDataSize = data.EquipTask.ReqParam.RawDataSize;
                bytes = new byte[rawDataSize];

                var formats = new[]
                              {
                                  "H:mm:ss",
                                  "HH:mm:ss"
                              };

                if (!DateTime.TryParseExact(data.EquipTask.ValueWrite, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var dateValue))
                {
                    data.Error = ErrorEnum.IncorrectFormat;
                    return;
                }

                bytes[0] = (byte)Convert.ToInt32(dateValue.Second.ToString("D"), 16);
                bytes[1] = (byte)Convert.ToInt32(dateValue.Minute.ToString("D"), 16);
                bytes[2] = (byte)Convert.ToInt32(dateValue.Hour.ToString("D"), 16);
            }
            else
            {
                // Generic values are bounded by the natural size of their type code. For example,
                // an Int32 must fit in 4 bytes.
                rawDataSize = typeCode.GetDataSizeByTypeCode();
                bytes = VspCommonHelper.GetBytes(valueToWrite);
            }


            //проверка массива байтов перед записью
            if (valueToWrite.GetType() != typeof(DateTime))
            {
                // An oversized or missing byte array is rejected. The check is skipped only when
                // the converted value itself is a DateTime.
                if (bytes == null || bytes.Length > rawDataSize)
                {
                    data.Error = ErrorEnum.IncorrectFormat;
                    return;
                }
            }

            //формирование запроса в залисимости от кода функции modbus
            //функции modbus  в двух форматах для аск и рту
            if (data.EquipTask.ReqParam.FunctionNumber == 3 ||
                data.EquipTask.ReqParam.FunctionNumber == 6 ||
                data.EquipTask.ReqParam.FunctionNumber == 16)
            {
                //важен порядок байт
                var reqData = rawDataSize == 1 ? new byte[2] : new byte[bytes.Length];
                // A raw size of 1 is padded to two bytes so a whole register is written; otherwise
                // the buffer matches bytes in length.
                Array.Copy(bytes, 0, reqData, 0, bytes.Length);
                // The buffer goes through SwapByte with ChannelCode before WriteRegisterRequest
                // builds the frame from it.
                ModBusRTUProtocol.SwapByte(reqData, data.EquipTask.ReqParam.ChannelCode);

                // More than 8 data bytes gives an empty request, still marked Ok.
                if (reqData.Length > 8)
                    data.RequestData = Enumerable.Empty<byte>().ToArray();
                else
                    data.RequestData = WriteRegisterRequest(data, reqData);

                data.Error = ErrorEnum.Ok;
                return;
            }
        }
        #endregion

        #region ProcessHelper
        internal override byte[] GetClearedAndSwappedData(ProcessResponseData data)
        {
            // Drops address, function and byte count, keeps the declared count and reverses the
            // whole run, so 01 02 03 04 becomes 04 03 02 01. If fewer bytes arrived, Take simply
            // returns what is there.
            var responseData = data.ResponseData.Skip(3).Take(data.ResponseData[2]).ToArray();
            Array.Reverse(responseData); //порядок байт
            return responseData;
        }

        ///<inheritdoc />
        protected override void OnProcessResponse(ProcessResponseData data)
        {
            var valueString = string.Empty;
            var valueBytes = GetClearedAndSwappedData(data);
            object value = null;

            var typeCode = (TypeCode)data.EquipTask.ReqParam.RawDataType;
            var rawDataSize = data.EquipTask.ReqParam.RawDataSize;

            // For SetCurrentDateTime the written text is returned as the value, and the reply is
            // not decoded.
            if (data.EquipTask.RequestType == RequestTypeEnum.SetCurrentDateTime)
            {
                //парсинг мсп в датувремя делать нет смысла
                value = data.EquipTask.ValueWrite;
            }
            else
            {
                switch (typeCode)
                {
                    case TypeCode.UInt16:
                        // RawDataOffset is read with .Value before ReadCode is checked, so every
                        // UInt16 parameter needs an offset. The width defaults to 3 bits. Since >>
                        // binds tighter than &, each case computes (word >> offset) & mask.
                        var bitOffset = data.EquipTask.ReqParam.RawDataOffset.Value;
                        byte mask = 0x07;

                        switch (data.EquipTask.ReqParam.ReadCode)
                        {
                            case 42:
                                // ReadCode 42 uses 2 bits at offset 6 and 3 bits elsewhere. For
                                // example, 0x01C0 at offset 6 gives (0x01C0 >> 6) & 3 = 7 & 3 = 3.
                                var uint16Type42 = Convert.ToUInt16(valueBytes.GetRawDataValue(0, typeCode));
                                if (bitOffset == 6)
                                    mask = 0x03;
                                value = (uint16Type42 >> bitOffset & mask).ToString();
                                break;

                            case 44:
                                // ReadCode 44 uses the whole low byte at offset 0, 2 bits at
                                // offset 11 and 3 bits elsewhere.
                                var uint16Type44 = Convert.ToUInt16(valueBytes.GetRawDataValue(0, typeCode));
                                if (bitOffset == 0)
                                    mask = 0xff;
                                if (bitOffset == 11)
                                    mask = 0x03;
                                value = (uint16Type44 >> bitOffset & mask).ToString();
                                break;

                            case 46:
                                // ReadCode 46 reads four bytes as a UInt32. The width is 1 bit,
                                // except 3 bits at offset 2 and 2 bits at offsets 0 and 5.
                                var uint32Type46 = Convert.ToUInt32(valueBytes.GetRawDataValue(0, TypeCode.UInt32));
                                mask = 0x01;
                                if (bitOffset == 2)
                                    mask = 0x07;
                                if (bitOffset == 0 || bitOffset == 5)
                                    mask = 0x03;

                                value = (uint32Type46 >> bitOffset & mask).ToString();
                                break;

                            case 48:
                                // ReadCode 48 uses 1 bit at offset 0 and 3 bits elsewhere.
                                var uint16Type48 = Convert.ToUInt16(valueBytes.GetRawDataValue(0, typeCode));
                                if (bitOffset == 0)
                                    mask = 0x01;
                                value = (uint16Type48 >> bitOffset & mask).ToString();
                                break;

                            default:
                                // Any other ReadCode leaves value null.
                                break;
                        }

                        break;

                    case TypeCode.Byte:
                    case TypeCode.Int16:
                    case TypeCode.Int32:
                    case TypeCode.UInt32:
                    case TypeCode.Single:
                        // These types are read directly from the start of the reversed bytes.
                        value = valueBytes.GetRawDataValue(0, typeCode).ToString();
                        break;

                    case TypeCode.DateTime:
                        // Only ReadCode 38 is decoded; other DateTime parameters keep a null
                        // value.
                        if (data.EquipTask.ReqParam.ReadCode != 38)
                            break;
                        var regMas = new byte[8];
                        // This needs the 8 bytes that ReadCode 38 requests; fewer data bytes make
                        // Array.Copy throw.
                        Array.Copy(valueBytes, 0, regMas, 0, 8);
                        for (var i = 0; i < 8; i++)
                        {
                            // This is a BCD decode: the byte's hex text is parsed as decimal, so
                            // 0x25 gives "25" and then 25.
                            var intRegStr = regMas[i].ToString("X");
                            regMas[i] = (byte)Convert.ToInt32(intRegStr, 10);
                        }


                        try
                        {
                            // After the reversal, [0] is the day, [1] the month, [2] the years
                            // after 2000, [4] the second, [5] the minute and [6] the hour. Bytes
                            // [3] and [7] are unused.
                            value = new DateTime(2000 + regMas[2], regMas[1], regMas[0],
                                                 regMas[6], regMas[5], regMas[4],
                                                 DateTimeKind.Utc);
                        }
                        catch
                        {
                            // An impossible combination, such as month 0 or day 31 in a 30-day
                            // month, throws in the constructor and yields DateTime.MinValue.
                            value = DateTime.MinValue;
                        }

                        break;

                    case TypeCode.String:
                        switch (data.EquipTask.ReqParam.ReadCode)
                        {
                            case 30:
                                // The float text has any comma replaced by a dot, so a culture
                                // writing 1,5 still yields 1.5.
                                value = ((float)valueBytes.GetRawDataValue(0, TypeCode.Single)).ToString().Replace(',', '.');
                                break;
                            case 50:
                                // ReadCode 50 decodes BCD [0] second, [1] minute and [2] hour. The
                                // fixed date is dropped by ToLongTimeString, whose format follows
                                // the current culture.
                                var timeMass = new byte[4];
                                Array.Copy(valueBytes, 0, timeMass, 0, 4);
                                for (var i = 0; i < 4; i++)
                                {
                                    var intRegStr = timeMass[i].ToString("X");
                                    timeMass[i] = (byte)Convert.ToInt32(intRegStr, 10);
                                }
                                try
                                {
                                    value = new DateTime(2000, 1, 1, timeMass[2], timeMass[1], timeMass[0],
                                                         DateTimeKind.Utc).ToLongTimeString();
                                }
                                catch
                                {
                                    // An invalid time falls back to the midnight text of
                                    // DateTime.MinValue.
                                    value = DateTime.MinValue.ToLongTimeString();
                                }
                                break;

                            default:
                                // Other strings become the upper-case hex of the first RawDataSize
                                // bytes, so 0A 1F gives "0A1F". Parsing each pair back leaves the
                                // byte unchanged, so only valueString is used.
                                var valueOut = new byte[rawDataSize];
                                Array.Copy(valueBytes, 0, valueOut, 0, rawDataSize);
                                for (var i = 0; i < rawDataSize; i++)
                                {
                                    var inHex = valueOut[i].ToString("X2");
                                    valueOut[i] = (byte)Convert.ToInt32(inHex, 16);
                                    valueString += inHex;
                                }
                                value = valueString;
                                break;
                        }
                        break;

                    default:
                        switch (data.EquipTask.ReqParam.ReadCode)
                        {
                            default:
                                // Unlisted types are handled wholly by the base driver, which also
                                // skips the unit lookup below.
                                base.OnProcessResponse(data);
                                return;
                        }
                        break;
                }
            }

            //searching unit code for accociation unit type
            var measureUnitCode = data.EquipTask.ReqParam.MeasureUnitCode;
            // Unit code 36 is resolved from equipment settings. Group 11 maps UnitCode2 values 0–4
            // and group 12 maps UnitCode1 values 0–1 to unit codes. The other listed values give
            // MEASURE_UNIT_NOT_FOUND, and any other value or group gives WrongEquipParameters.
            if (data.EquipTask.ReqParam.MeasureUnitCode == 36)
            {
                switch (data.EquipTask.ReqParam.MeasureUnitGroup) //unit code in equip metadata
                {
                    case 11:
                        switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode2"])
                        {
                            case "0": measureUnitCode = 5; break;
                            case "1": measureUnitCode = 74; break;
                            case "2": measureUnitCode = 189; break;
                            case "3": measureUnitCode = 186; break;
                            case "4": measureUnitCode = 187; break;
                            case "5": data.Error = ErrorEnum.MEASURE_UNIT_NOT_FOUND; return;
                            default: data.Error = ErrorEnum.WrongEquipParameters; return;
                        }
                        break;
                    case 12:
                        switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode1"])
                        {
                            case "0": measureUnitCode = 7; break;
                            case "1": measureUnitCode = 129; break;
                            case "2": case "3": data.Error = ErrorEnum.MEASURE_UNIT_NOT_FOUND; return;
                            default: data.Error = ErrorEnum.WrongEquipParameters; return;
                        }
                        break;
                    default: data.Error = ErrorEnum.WrongEquipParameters; return;
                }
            }
            // The resolved code must be in MeasureUnits, otherwise no value is set.
            if (!MeasureUnitHelper.MeasureUnits.TryGetValue((MeasureUnitTypeEnum)measureUnitCode, out var execMeasureUnit))
            {
                data.Error = ErrorEnum.MEASURE_UNIT_NOT_FOUND;
                return;
            }

            valueString = ConvertDataValueToStrValue(value, true);
            // Value and unit name are joined by a tab before SetFrames wraps them.
            valueString = DriverHelper.SetFrames($"{valueString}\t{execMeasureUnit.Name}");

            data.Value = valueString;
            data.Error = ErrorEnum.Ok;

            // The result is stored under the task's RowKey.
            data.TableKey = data.EquipTask.RowKey;
        }

        #endregion

        #endregion
    }
}
