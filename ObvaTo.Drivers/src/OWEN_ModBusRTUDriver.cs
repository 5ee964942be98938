/*
 * Adds three extra parameter formats to a Modbus RTU driver and passes every other format to the
 * base class. A virtual serial number is answered from the equipment definition without parsing
 * any response bytes. ASCII string and time-span values are decoded from the cleared response
 * bytes after a byte swap chosen by the channel code, then get the same algorithm and measure-unit
 * steps. Writes turn the text value into raw bytes sized by the parameter's raw data type and
 * build a register or coil request, with each outcome recorded in data.Error.
 */
using System;
using System.Linq;
using System.Text;
using ObvaTo;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class OWEN_ModbusRTUDriver : GallezaModBusRTUDriver
    {
        /// <summary>
        /// Format codes are compared against ReqParam.Format; any other code falls through to the
        /// base driver.
        /// </summary>
        public const int FORMAT_VIRTUAL_SERIAL_NUMBER = 304;
        public const int FORMAT_TIME_SPAN_IN_SECONDS = 305;
        public const int FORMAT_ASCII_STRING = 306;

        public OWEN_ModbusRTUDriver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol)
        {
        }

        protected override void OnProcessResponse(ProcessResponseData data)
        {
            string virtualSerialNumber = string.Empty;
            // The value comes from the trimmed SerialNumber passed through DriverHelper.SetFrames,
            // and the error is forced to Ok whatever the device returned.
            if (data.EquipTask.ReqParam.Format == FORMAT_VIRTUAL_SERIAL_NUMBER)
            {
                virtualSerialNumber = DriverHelper.SetFrames(data.EquipTask.Equip.EquipDef.SerialNumber.Trim());
                data.Value = virtualSerialNumber;
                data.Error = ErrorEnum.Ok;
            }
            else
                base.OnProcessResponse(data);
        }

        protected override string GetParsedParam(ProcessResponseData data)
        {
            object value = null;

            // For a write, the value that was written is returned unchanged, and decoding and unit
            // lookup are skipped.
            if (data.EquipTask.RequestType == RequestTypeEnum.Write)
            {
                return data.EquipTask.ValueWrite;
            }

            if (data.EquipTask.ReqParam.Format == FORMAT_ASCII_STRING)
            {
                byte[] dataBytes = GetClearedData(data);
                // Bytes are reordered according to the channel code before decoding, so both
                // custom formats read the same layout the device sends.
                ModBusRTUProtocol.SwapByte(dataBytes, data.EquipTask.ReqParam.ChannelCode);
                // Text is decoded with code page 1251, and NUL padding bytes are removed from the
                // register contents.
                value = Encoding.GetEncoding(1251).GetString(dataBytes).Replace("\0", "");
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_TIME_SPAN_IN_SECONDS)
            {
                byte[] dataBytes = GetClearedData(data);
                ModBusRTUProtocol.SwapByte(dataBytes, data.EquipTask.ReqParam.ChannelCode);
                // Only the first four bytes are read, as an unsigned number of seconds.
                var timeValue = TimeSpan.FromSeconds(Convert.ToDouble(VspCommonHelper.GetRawDataValue(dataBytes, 0, TypeCode.UInt32)));
                // Whole days lead the text: 90061 seconds is one day and 01:01:01, and shows as
                // "1.01:01:01".
                value = (timeValue.Days > 0 ? timeValue.Days + "." : "") + string.Format("{0:D2}:{1:D2}:{2:D2}", timeValue.Hours, timeValue.Minutes, timeValue.Seconds);
            }
            else
                return base.GetParsedParam(data);
            
            if (value == null)
            {
                data.Error = ErrorEnum.ERROR_WRONG_PARAMETER_DATA_TYPE;
                return string.Empty;
            }

            // A missing measure unit fails the read even though the value was decoded.
            var measure_unit = GetMeasureUnitInfo(data);
            if (measure_unit == null)
            {
                data.Error = ErrorEnum.ERROR_WRONG_MEASURE_UNIT;
                return string.Empty;
            }

            // The algorithm is looked up by AlgorithmCode and applied to the decoded value; an
            // unknown code leaves the value unchanged.
            if (algorithmFuncs.ContainsKey(data.EquipTask.ReqParam.AlgorithmCode))
            {
                value = algorithmFuncs[data.EquipTask.ReqParam.AlgorithmCode].Invoke(value);
            }

            string paramValue = ConvertDataValueToStrValue(value, true);

            // The result is the value text and the unit name separated by a tab.
            return string.Format("{0}\t{1}", paramValue, measure_unit.Name);
        }

        protected override void OnProcessRequestWriteInternal(ProcessRequestData data)
        {
            // Checks run in order: null value, a write code other than 5 or 6, then an empty raw
            // type. The first failure sets data.Error.
            if (data.EquipTask.ValueWrite == null)
            {
                data.Error = ErrorEnum.ERROR_NULL_PARAMETER_VALUE;
            }
            else if (data.EquipTask.ReqParam.WriteCode != 5 && data.EquipTask.ReqParam.WriteCode != 6)
            {
                data.Error = ErrorEnum.ERROR_WRONG_DEVICE_WRITE_CODE;                
            }
            else
            {
                TypeCode typeCode = (TypeCode)data.EquipTask.ReqParam.RawDataType;
                if (typeCode == TypeCode.Empty)
                {
                    data.Error = ErrorEnum.ERROR_WRONG_PARAMETER_DATA_TYPE;
                }
                else
                {
                    object module_count = null;

                    if (data.EquipTask.ReqParam.Format == FORMAT_TIME_SPAN_IN_SECONDS)
                    {
                        // Time text is written as whole seconds, so "1.01:01:01" parses to 90061.
                        // A negative span makes Convert.ToUInt32 throw.
                        module_count = Convert.ToUInt32(TimeSpan.Parse(data.EquipTask.ValueWrite).TotalSeconds);
                    }
                    else
                    {
                        module_count = ConvertStrValueToDataValue(data, data.EquipTask.ValueWrite, typeCode, false);
                    }

                    if (module_count == null)
                    {
                        data.Error = ErrorEnum.ERROR_CONVERT_VALUE;
                        return;
                    }

                    int sizeOfType = VspCommonHelper.GetDataSizeByTypeCode(typeCode);

                    var bModuleCount = VspCommonHelper.GetBytes(module_count);

                    // DateTime values skip the size check; other values fail when GetBytes gives
                    // null or more bytes than the raw type holds.
                    if (module_count.GetType() != typeof(DateTime) && (bModuleCount == null || bModuleCount.Length > sizeOfType))
                    {
                        data.Error = ErrorEnum.ERROR_CONVERT_VALUE;
                    }
                    else
                    {
                        if (data.EquipTask.ReqParam.FunctionNumber == 3 || data.EquipTask.ReqParam.FunctionNumber == 6 || data.EquipTask.ReqParam.FunctionNumber == 16)
                        {
                            byte[] data2 = null;
                            // A one-byte type is padded to a two-byte buffer, so the copy fills
                            // the first byte and the second stays zero.
                            if (sizeOfType == 1)
                            {
                                data2 = new byte[2];
                            }
                            else
                            {
                                data2 = new byte[bModuleCount.Length];
                            }

                            Array.Copy(bModuleCount, 0, data2, 0, bModuleCount.Length);

                            ModBusRTUProtocol.SwapByte(data2, data.EquipTask.ReqParam.ChannelCode);

                            // Buffers longer than 6 bytes, such as an 8-byte value, produce empty
                            // request data instead of a register write.
                            if (data2.Length > 6)
                                data.RequestData = (Enumerable.Empty<byte>()).ToArray();
                            else
                                data.RequestData = WriteRegisterRequest(data, data2);

                            data.Error = ErrorEnum.Ok;
                        }
                        else if (data.EquipTask.ReqParam.FunctionNumber == 1 || data.EquipTask.ReqParam.FunctionNumber == 5)
                        {
                            // Coil writes use the converted bytes without the channel byte swap.
                            data.RequestData = WriteCoilRequest(data, bModuleCount);
                            data.Error = ErrorEnum.Ok;
                        }
                        else
                            data.Error = ErrorEnum.ERROR_WRONG_DEVICE_WRITE_CODE;
                    }
                }
            }
        }
    }
}
