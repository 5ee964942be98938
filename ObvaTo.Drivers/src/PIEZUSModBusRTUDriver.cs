// Драйвер прибора ПИЕЗУС по протоколу ModBusRTU
using System;
using System.Linq;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    // Класс драйвера
    public class PIEZUSModBusRTUDriver : GallezaModBusRTUDriver
    {
        //----------------------------------------------------------------------------
        #region Поля и константы

        public const int FORMAT_CALIBRATION_DATE = 300;

        #endregion
        //----------------------------------------------------------------------------
        #region Конструкторы классов

        // Собственный конструктор класса
        public PIEZUSModBusRTUDriver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol)
        {

        }

        #endregion
        //----------------------------------------------------------------------------
        #region Методы

        protected override void OnProcessRequestWriteInternal(ProcessRequestData data)
        {
            // A write task without a value stops here with ERROR_INVALID_LOCKPASSWORD and leaves
            // RequestData untouched; every other check below also returns right after setting its
            // error.
            if (data.EquipTask.ValueWrite == null)
            {
                data.Error = ErrorEnum.ERROR_INVALID_LOCKPASSWORD;
                return;
            }

            object commonFormatValue = null;
            // The target type comes from the parameter's DataType cast to TypeCode; Empty means no
            // type is configured, so the value could not be converted, and it is reported as
            // ERROR_INVALID_PASSWORD.
            TypeCode dataTypeWrite = (TypeCode)data.EquipTask.ReqParam.DataType;
            if (dataTypeWrite == TypeCode.Empty)
            {
                data.Error = ErrorEnum.ERROR_INVALID_PASSWORD;
                return;
            }

            // The written text is turned into a typed value of dataTypeWrite by the base
            // converter; a null result means the text could not be converted and ends the write
            // with ERROR_ZEROVALUE.
            commonFormatValue = ConvertStrValueToDataValue(data, data.EquipTask.ValueWrite, dataTypeWrite, false);
            if (commonFormatValue == null)
            {
                data.Error = ErrorEnum.ERROR_ZEROVALUE;
                return;
            }

            // sizeRd is the byte size of the configured type; it caps the encoded length below and
            // decides whether a one-byte value is padded to a full register.
            int sizeRd = VspCommonHelper.GetDataSizeByTypeCode(dataTypeWrite);

            byte[] rdRequest = VspCommonHelper.GetBytes(commonFormatValue);
            // DateTime values skip the size check, so their encoded length is never compared with
            // sizeRd; every other type must encode to a non-null array no longer than its type
            // size.
            if (commonFormatValue.GetType() != typeof(DateTime))
            {
                if (rdRequest == null || rdRequest.Length > sizeRd)
                {
                    data.Error = ErrorEnum.ERROR_ZEROVALUE;
                    return;
                }
            }

            // Only function 3 parameters can be written; they are sent as a single-register write
            // (function 6) built by WriteRegisterRequest, and any other function number falls
            // through to ERROR_INVALID_MODE.
            if (data.EquipTask.ReqParam.FunctionNumber == 3)
            {
                // A one-byte value is widened to a two-byte register buffer with the value in the
                // first byte (for example 0x2A becomes {0x2A, 0x00} before swapping); other sizes
                // keep their encoded length.
                byte[] dataRequest = sizeRd == 1 ? new byte[] { 0, 0 } : new byte[rdRequest.Length];
                Array.Copy(rdRequest, 0, dataRequest, 0, rdRequest.Length);
                // The byte order is rearranged in place by SwapByte, with ChannelCode choosing the
                // swap mode, so the buffer is in device order before the frame is built.
                ModBusRTUProtocol.SwapByte(dataRequest, data.EquipTask.ReqParam.ChannelCode);

                // Payloads longer than six bytes produce empty request data and a data size error.
                if (dataRequest.Length > 6)
                {
                    data.RequestData = Enumerable.Empty<byte>().ToArray();
                    data.Error = ErrorEnum.INCORRECT_DATA_SIZE;
                    return;
                }
                else
                    data.RequestData = WriteRegisterRequest(data, dataRequest);
                // Reached only when the payload fit; the oversize branch has already returned with
                // INCORRECT_DATA_SIZE.
                data.Error = ErrorEnum.Ok;
                return;
            }

            data.Error = ErrorEnum.ERROR_INVALID_MODE;
        }

        /// <summary>
        /// Builds a Modbus RTU frame: a zero byte in the address slot, function 6, the register
        /// address from ReadCode as high then low byte, the data bytes, then two zero bytes for the
        /// CRC. Example: ReadCode 0x0102 and data {0x00, 0x2A} give {0, 6, 0x01, 0x02, 0x00, 0x2A,
        /// 0, 0}.
        /// </summary>
        private byte[] WriteRegisterRequest(ProcessRequestData data, byte[] dataRequest)
        {
            System.Collections.Generic.List<byte> request = new System.Collections.Generic.List<byte>();

            request.Add(0);

            // The caller only passes function 3 parameters; with any other number the frame would
            // hold just the address slot and the two CRC bytes.
            if (data.EquipTask.ReqParam.FunctionNumber == 3)
            {
                request.Add(6); // Код функции записи регистра
                request.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8)); // Добавляем адрес регистра
                request.Add((byte)(data.EquipTask.ReqParam.ReadCode & 0x00ff)); // Добавляем адрес регистра (младший байт)
                foreach (byte b in dataRequest)
                {
                    request.Add(b);
                }
            }

            request.Add(0); // Код для расчета CRC
            request.Add(0); // Код для расчета CRC
            return request.ToArray();
        }

        /// <summary>
        /// Write tasks echo the written text back unchanged. For reads, the payload is cleared,
        /// byte-swapped by ChannelCode, decoded either as a calibration date or as the configured
        /// type, and returned as "value&lt;TAB&gt;unit name", or as an empty string with data.Error
        /// set.
        /// </summary>
        protected override string GetParsedParam(ProcessResponseData data)
        {
            object resultVal = null;
            string paramString = String.Empty;
            if (data.EquipTask.RequestType == RequestTypeEnum.WRITE_DECIMAL)
                return data.EquipTask.ValueWrite;

            byte[] dataResponse = GetClearedData(data);
            // Перестановка байтов местами
            ModBusRTUProtocol.SwapByte(dataResponse, data.EquipTask.ReqParam.ChannelCode);

            MeasureUnitInfo unitInfo;

            if (data.EquipTask.ReqParam.Format == FORMAT_CALIBRATION_DATE)
            {
                // The calibration date is stored as the decimal number DDMMYYYY in a UInt32; "D8"
                // restores a leading zero for days below 10. Example: 5032024 becomes "05032024",
                // giving day 5, month 3, and the last four digits as the year.
                string str = BitConverter.ToUInt32(dataResponse, 0).ToString("D8");
                if (int.TryParse(str.Substring(0, 2), out int day) && int.TryParse(str.Substring(2, 2), out int month) && int.TryParse(str.Substring(4, 4), out int year))
                {
                    try
                    {
                        // An impossible date such as month 13 throws here; the ERROR_ZEROVALUE set
                        // in the catch is then replaced by ERROR_INVALID_PASSWORD below because
                        // resultVal stays null.
                        resultVal = new DateTime(year, month, day, 0, 0, 0);
                    }
                    catch
                    {
                        data.Error = ErrorEnum.ERROR_ZEROVALUE;
                    }
                }
            }
            else
            {
                // Other formats are decoded from offset 0 as the configured DataType; an Empty
                // type leaves resultVal null.
                TypeCode dataTypeRd = (TypeCode)data.EquipTask.ReqParam.DataType;
                if (dataTypeRd != TypeCode.Empty)
                    resultVal = VspCommonHelper.GetRawDataValue(dataResponse, 0, dataTypeRd);
            }

            if (resultVal == null)
            {
                data.Error = ErrorEnum.ERROR_INVALID_PASSWORD;
                return string.Empty;
            }

            // For measure unit code 36 the unit is not taken from the parameter but from the
            // device settings: group 14 reads setting UnitCode1, group 2 reads UnitCode2, and any
            // other group fails with ERROR_CALCULATE_REQPARAM.
            if (data.EquipTask.ReqParam.MeasureUnitCode == 36)
            {
                MeasureUnitTypeEnum unitType;
                if (data.EquipTask.ReqParam.MeasureUnitGroup == 14)
                {
                    // Setting values "3" to "15" each select one temperature unit; any other text,
                    // including "0" to "2", ends with ERROR_CALCULATE_REQPARAM.
                    switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode1"])
                    {
                        case "3":
                            unitType = MeasureUnitTypeEnum.DEGREES_FARENGEIT;
                            break;
                        case "4":
                            unitType = MeasureUnitTypeEnum.DEGREES_KELVIN;
                            break;
                        case "5":
                            unitType = MeasureUnitTypeEnum.DEGREES_KELVIN_REL;
                            break;
                        case "6":
                            unitType = MeasureUnitTypeEnum.DEGREES_RANKINE;
                            break;
                        case "7":
                            unitType = MeasureUnitTypeEnum.DEGREES_RANKINE_REL;
                            break;
                        case "8":
                            unitType = MeasureUnitTypeEnum.DEGREES_REAUMUR;
                            break;
                        case "9":
                            unitType = MeasureUnitTypeEnum.FAHRENHEIT_REL;
                            break;
                        case "10":
                            unitType = MeasureUnitTypeEnum.DEGREES_ROSSIER;
                            break;
                        case "11":
                            unitType = MeasureUnitTypeEnum.DEGREES_CELSIUS;
                            break;
                        case "12":
                            unitType = MeasureUnitTypeEnum.DEGREES_REAUMUR_REL;
                            break;
                        case "13":
                            unitType = MeasureUnitTypeEnum.DEGREES_CELSIUS_REL;
                            break;
                        case "14":
                            unitType = MeasureUnitTypeEnum.DEGREES_ROSSIER_REL;
                            break;
                        case "15":
                            unitType = MeasureUnitTypeEnum.DEGREES_FARENGEIT_REL;
                            break;
                        default:
                            data.Error = ErrorEnum.ERROR_CALCULATE_REQPARAM;
                            return string.Empty;
                    }
                }
                else if (data.EquipTask.ReqParam.MeasureUnitGroup == 2)
                {
                    // Only "0" and "1" are accepted for UnitCode2; any other value ends with
                    // ERROR_CALCULATE_REQPARAM.
                    switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode2"])
                    {
                        case "0":
                            unitType = MeasureUnitTypeEnum.METER_HEXAHEDRON;
                            break;
                        case "1":
                            unitType = MeasureUnitTypeEnum.NORMAL_AND_STERED_METER_HEXAHEDRON;
                            break;
                        default:
                            data.Error = ErrorEnum.ERROR_CALCULATE_REQPARAM;
                            return string.Empty;
                    }
                }
                else
                {
                    data.Error = ErrorEnum.ERROR_CALCULATE_REQPARAM;

                    return string.Empty;
                }

                // The chosen unit must also be registered in MeasureUnitHelper.MeasureUnits,
                // otherwise the read fails with ERROR_CALCULATE_REQPARAMACCESS.
                if (!MeasureUnitHelper.MeasureUnits.TryGetValue(unitType, out unitInfo))
                {
                    data.Error = ErrorEnum.ERROR_CALCULATE_REQPARAMACCESS;

                    return string.Empty;
                }
            }
            else
                unitInfo = GetMeasureUnitInfo(data);

            // Reached with null only from GetMeasureUnitInfo, since the settings path returns
            // early when the lookup fails.
            if (unitInfo == null)
            {
                data.Error = ErrorEnum.ERROR_NOT_UNIT;
                return string.Empty;
            }

            paramString = ConvertDataValueToStrValue(resultVal, true);

            // Value and unit name are separated by a tab, for example "12.5\t" followed by
            // unitInfo.Name.
            return String.Format("{0}\t{1}", paramString, unitInfo.Name);
        }
        #endregion
    }
}
