/*
 * Builds Modbus RTU write requests for register parameters (function number 0x03) and coil
 * parameters (0x01), and parses read responses into text holding a value and a unit. A write
 * converts the task's text value to the parameter's type and applies a Kelvin offset if the format
 * asks for one. It then turns the value into bytes, reorders them by the equipment's ByteOrder
 * setting, and frames them in WriteRegisterRequest. A read strips the response to its payload,
 * reorders bytes the read way, decodes by format and looks up the measure unit, sometimes from
 * device settings. Both paths report failure through data.Error, not exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class KrohneModbusDriver : GallezaModBusRTUDriver
    {
        /// <summary>
        /// Format codes for parameters whose unit comes from settings: 304 reads the Units1 setting
        /// and 305 reads a UnitCode setting chosen per parameter (see GetParsedParam).
        /// </summary>
        public const int FORMAT_USER_VOLUME_WEIGHT_MEASURE_UNIT = 304;
        public const int FORMAT_DEVICE_VOLUME_WEIGHT_MEASURE_UNIT = 305;

        public KrohneModbusDriver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol)
        {

        }

        /// <summary>
        /// Either fills data.RequestData with a frame or sets data.Error and returns. The steps run
        /// in order: convert, offset, size check, reorder, frame. Each later step relies on
        /// dataValue being non-null and no longer than its type's byte size.
        /// </summary>
        protected override void OnProcessRequestWriteInternal(ProcessRequestData data)
        {
            if (data.EquipTask.ValueWrite == null)
            {
                data.Error = (ErrorEnum)FORMAT_IP_ADDRESS;
                return;
            }
            object dataValue = null;
            // DataType holds a TypeCode number, and Empty means there is no type to convert the
            // text to.
            TypeCode typeCode = (TypeCode)data.EquipTask.ReqParam.DataType;
            if (typeCode == TypeCode.Empty)
            {
                data.Error = ErrorEnum.D218_ERROR_CONVERTING_DATA;
                return;
            }
            // If conversion fails and returns null, the Kelvin step is skipped and the null check
            // below reports the error.
            dataValue = ConvertStrValueToDataValue(data, data.EquipTask.ValueWrite, typeCode, false);

            // обработка форматов параметра
            if (dataValue != null && data.EquipTask.ReqParam.Format == FORMAT_KELVIN)
            {
                // Shifts the user's value up so the device receives Kelvin: 25 as Int16 becomes
                // 298, and 25.0 as Single becomes 298.15. Other types pass through unchanged.
                switch (typeCode)
                {
                    case TypeCode.Int16:
                        // Adding 273 gives an int, so the result is cast back to short to keep the
                        // boxed type matching typeCode.
                        dataValue = (short)((short)dataValue + 273);
                        break;
                    case TypeCode.Single:
                        dataValue = (float)((float)dataValue + 273.15);
                        break;
                }
            }

            if (dataValue == null)
            {
                data.Error = (ErrorEnum)FORMAT_DECIMAL_BITFIELD;
                return;
            }

            //Size of the value in bytes.
            int byteCountToWrite = VspCommonHelper.GetDataSizeByTypeCode(typeCode);

            // Возвращает массив байтов, представляющий заданное значение.
            byte[] srcBytes = VspCommonHelper.GetBytes(dataValue);

            // DateTime values skip the size check, while every other value must give bytes no
            // longer than its type's size.
            if (dataValue.GetType() != typeof(DateTime))
            {
                if (srcBytes == null || srcBytes.Length > byteCountToWrite)
                {
                    data.Error = (ErrorEnum)FORMAT_DECIMAL_BITFIELD;
                    return;
                }
            }
            if (data.EquipTask.ReqParam.FunctionNumber == 0x03)
            {
                // A one-byte type is padded to two bytes, one register. The byte 0x05 becomes
                // {0x05,0x00}, then {0x00,0x05} after the reversal below, before the ByteOrder
                // setting is applied.
                byte[] bytesToWrite = byteCountToWrite == 1 ? new byte[2] : new byte[srcBytes.Length];
                Array.Copy(srcBytes, 0, bytesToWrite, 0, srcBytes.Length);
                Array.Reverse(bytesToWrite);
                // Only the error this call may set is checked here, because its returned array is
                // not assigned.
                SetOrderOfBytesToWrite(data, bytesToWrite);
                if (data.Error == ErrorEnum.D228_UNKNOWN_SETTING)
                {
                    return;
                }
                // Values over eight bytes (four registers) produce an empty request, and Error is
                // still set to Ok below.
                if (bytesToWrite.Length > 8)
                {
                    data.RequestData = Enumerable.Empty<byte>().ToArray();
                }
                else
                {
                    data.RequestData = WriteRegisterRequest(data, bytesToWrite);
                }
                data.Error = ErrorEnum.Ok;
            }
            else if (data.EquipTask.ReqParam.FunctionNumber == 0x01)
            {
                byte[] bytesToWrite = new byte[srcBytes.Length];
                Array.Copy(srcBytes, 0, bytesToWrite, 0, srcBytes.Length);
                // A coil takes a one-byte value, so anything longer produces an empty request.
                if (bytesToWrite.Length > 1)
                {
                    data.RequestData = Enumerable.Empty<byte>().ToArray();
                }
                else
                {
                    data.RequestData = WriteRegisterRequest(data, bytesToWrite);
                }
                data.Error = ErrorEnum.Ok;
            }
            else
            {
                // Function numbers other than 0x03 and 0x01 cannot be written.
                data.Error = (ErrorEnum)FORMAT_MAC_ADDRESS;
                return;
            }
        }
        /// <summary>
        /// Reorders a write buffer according to the ByteOrder setting, which is read as a string
        /// from the equipment settings. Equipment type codes 244 and 245 accept "0" and "1", and
        /// other types accept "0" to "3". An unknown value sets D228 and returns the buffer
        /// unchanged.
        /// </summary>
        private byte[] SetOrderOfBytesToWrite(ProcessRequestData data, byte[] buffer)
        {
            if ((int?)EquipTypeInfo?.Code == 244 ||
                (int?)EquipTypeInfo?.Code == 245)
            {
                switch (data.EquipTask.Equip.EquipDef.Settings["ByteOrder"])
                {
                    // For 244/245, "0" applies SwapByte with 0 and then with 1, the same sequence
                    // as "2" for other types.
                    case "0":
                        ModBusRTUProtocol.SwapByte(buffer, 0);
                        buffer = ModBusRTUProtocol.SwapByte(buffer, 1);
                        return buffer;
                    case "1":
                        return buffer;
                    default:
                        data.Error = ErrorEnum.D228_UNKNOWN_SETTING;
                        break;
                }
            }
            else
                switch (data.EquipTask.Equip.EquipDef.Settings["ByteOrder"])
                {
                    case "0":
                        return buffer = ModBusRTUProtocol.SwapByte(buffer, 0);
                    case "1":
                        return buffer;
                    // трансмeттеры k-flow A Modbus, k-mass, old k-mass и k-tech
                    case "2":
                        ModBusRTUProtocol.SwapByte(buffer, 0);
                        buffer = ModBusRTUProtocol.SwapByte(buffer, 1);
                        return buffer;
                    case "3":
                        buffer = ModBusRTUProtocol.SwapByte(buffer, 1);
                        return buffer;
                    default:
                        data.Error = ErrorEnum.D228_UNKNOWN_SETTING;
                        break;
                }
            // Reached only through the default branches, after an unknown setting.
            return buffer;
        }
        /// <summary>
        /// Lays out a zero byte, the function code, and the register or coil address from ReadCode
        /// (high byte first), then the data part, then two trailing zero bytes.
        /// </summary>
        private byte[] WriteRegisterRequest(ProcessRequestData data, byte[] dataRequest)
        {
            List<byte> outputBuffer = new List<byte>();
            outputBuffer.Add(0x00);
            if (data.EquipTask.ReqParam.FunctionNumber == 0x03)
            {
                outputBuffer.Add((byte)WriteRequestCode.WRITETOREGISTER);
                outputBuffer.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8));
                outputBuffer.Add((byte)(data.EquipTask.ReqParam.ReadCode & 0xFF));
                // The register count rounds up: 4 bytes give 2 registers, and 3 bytes also give 2.
                int bytesToWriteCount = ((dataRequest.Length % 2) == 0) ? (dataRequest.Length >> 1) : ((dataRequest.Length + 1) >> 1);
                outputBuffer.Add((byte)(bytesToWriteCount >> 8));
                outputBuffer.Add((byte)(bytesToWriteCount & 0xFF));
                // The byte count comes next, followed by the data bytes as passed in.
                outputBuffer.Add((byte)dataRequest.Length);
                foreach (var b in dataRequest)
                {
                    outputBuffer.Add(b);
                }
            }
            else if (data.EquipTask.ReqParam.FunctionNumber == 0x01)
            {
                outputBuffer.Add((byte)WriteRequestCode.WRITESINGLECOIL);
                outputBuffer.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8));
                outputBuffer.Add((byte)(data.EquipTask.ReqParam.ReadCode & 0xFF));
                // The coil value is sent as 0xFF 0x00 when the value byte is 1, and as 0x00 0x00
                // for any other byte.
                if (dataRequest[0] == 0x1)
                {
                    outputBuffer.Add(0xFF);
                }
                else
                {
                    outputBuffer.Add(0x00);
                }
                outputBuffer.Add(0x00);
            }
            outputBuffer.Add(0x00);
            outputBuffer.Add(0x00);
            return outputBuffer.ToArray<byte>();
        }
        /// <summary>
        /// Returns "value&lt;TAB&gt;unit" text, or an empty string with data.Error set. Write tasks
        /// just echo the written value. Decoding picks a branch by Format, and the final branch
        /// uses the parameter's DataType.
        /// </summary>
        protected override string GetParsedParam(ProcessResponseData data)
        {
            object dataValue = null;
            string strValue = string.Empty;
            if (data.EquipTask.RequestType == RequestTypeEnum.Write)
            {
                return data.EquipTask.ValueWrite;
            }
            if (data.EquipTask.ReqParam.Format == FORMAT_UNIXTIME)
            {
                // A UNIX timestamp is read as UInt32 after the read-side byte reordering and then
                // converted to DateTime.
                byte[] clearedData = GetClearedData(data);
                SetOrderOfBytesToRead(data, clearedData);
                dataValue = VspCommonHelper.GetRawDataValue(clearedData, 0, TypeCode.UInt32);
                if (dataValue != null)
                {
                    dataValue = EquipTypeHelper.UnixTimeStampToDateTime((UInt32)dataValue);
                }
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_BITFIELD)
            {
                byte[] clearedData = GetClearedData(data);
                // Bitfields are reversed whole for settings "0" and "3" and kept for "1" and "2",
                // then rendered as hex. An unknown setting sets D228, but rendering still goes on.
                switch (data.EquipTask.Equip.EquipDef.Settings["ByteOrder"])
                {
                    case "0":
                    case "3":
                        Array.Reverse(clearedData);
                        break;
                    case "1":
                        break;
                    case "2":
                        break;
                    default:
                        data.Error = ErrorEnum.D228_UNKNOWN_SETTING;
                        break;
                }
                IEnumerable<byte> bytes1 = (IEnumerable<byte>)clearedData;
                bool addZero = true;
                dataValue = (object)HexString.FromBytes(ref bytes1, ref addZero);
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_KELVIN)
            {
                TypeCode code = (TypeCode)data.EquipTask.ReqParam.DataType;
                if (code != TypeCode.Empty)
                {
                    byte[] bytes = GetClearedData(data);
                    SetOrderOfBytesToRead(data, bytes);
                    dataValue = VspCommonHelper.GetRawDataValue(bytes, 0, code);
                    // Reverses the write offset, so a Single of 298.15 reads as 25.0. Subtracting
                    // 273.15 from a float, or 273 from a short, gives a double or an int.
                    switch (code)
                    {
                        case TypeCode.Single: dataValue = (float)dataValue - 273.15; break;
                        case TypeCode.Double: dataValue = (double)dataValue - 273.15; break;
                        case TypeCode.Int16: dataValue = (short)dataValue - 273; break;
                    }
                }
            }
            else
            {
                TypeCode code = (TypeCode)data.EquipTask.ReqParam.DataType;
                if (code != TypeCode.Empty)
                {
                    byte[] bytes = GetClearedData(data);
                    // Strings are decoded with Encoding.Default without byte reordering, NUL
                    // characters are removed, and surrounding whitespace is trimmed.
                    if (data.EquipTask.ReqParam.DataType == (ushort)TypeCode.String)
                    {
                        dataValue = Encoding.Default.GetString(bytes).Replace("\0", "").Trim();
                    }
                    else
                    {
                        SetOrderOfBytesToRead(data, bytes);
                        dataValue = VspCommonHelper.GetRawDataValue(bytes, 0, code);
                    }
                }
            }
            // Catches an Empty DataType, which leaves dataValue null, and failed raw decodes.
            if (dataValue == null)
            {
                data.Error = ErrorEnum.D218_ERROR_CONVERTING_DATA;
                return string.Empty;
            }

            MeasureUnitInfo mu;
            // A paramByuser unit code means the unit is taken from device settings and not from
            // the parameter definition.
            if (data.EquipTask.ReqParam.MeasureUnitCode == (ushort)MeasureUnitTypeEnum.paramByuser)
            {
                MeasureUnitTypeEnum measureUnitType;
                if (data.EquipTask.ReqParam.Format == FORMAT_USER_VOLUME_WEIGHT_MEASURE_UNIT)
                {
                    // Units1 must equal the numeric value of l or kg in MeasureUnitTypeEnum.
                    int measureUnitCode = data.EquipTask.Equip.EquipDef.Settings.Units1;
                    switch (measureUnitCode)
                    {
                        case (int)MeasureUnitTypeEnum.l: measureUnitType = MeasureUnitTypeEnum.l; break;
                        case (int)MeasureUnitTypeEnum.kg: measureUnitType = MeasureUnitTypeEnum.kg; break;
                        default:
                            data.Error = ErrorEnum.D228_UNKNOWN_SETTING;
                            return string.Empty;
                    }
                }
                else
                if (data.EquipTask.ReqParam.Format == FORMAT_DEVICE_VOLUME_WEIGHT_MEASURE_UNIT)
                {
                    // The ParamNumber minus 1000 selects the setting key, so parameter 1002 reads
                    // UnitCode2. The value "0" maps to l and "2" maps to kg.
                    int paramNumber = data.EquipTask.ReqParam.ParamNumber - 1000;
                    switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode" + paramNumber])
                    {
                        case "0": measureUnitType = MeasureUnitTypeEnum.l; break;
                        case "2": measureUnitType = MeasureUnitTypeEnum.kg; break;
                        default:
                            data.Error = ErrorEnum.D228_UNKNOWN_SETTING;
                            return string.Empty;
                    }
                }
                else
                {
                    data.Error = ErrorEnum.D228_UNKNOWN_SETTING;
                    return string.Empty;
                }
                if (MeasureUnitHelper.MeasureUnits.TryGetValue(measureUnitType, out mu) == false)
                {
                    data.Error = ErrorEnum.D230_UNKNOWN_MEASURE_UNIT;
                    return string.Empty;
                }
            }
            else
            {
                // Units not set by the user come from the base driver's lookup, which may return
                // null.
                mu = GetMeasureUnitInfo(data);
            }
            if (mu == null)
            {
                data.Error = ErrorEnum.D217_BAD_RESPONSE;
                return string.Empty;
            }
            strValue = ConvertDataValueToStrValue(dataValue, true);
            return string.Format("{0}\t{1}", strValue, mu.Name);
        }
        /// <summary>
        /// Reorders a response buffer before typed decoding. The mapping differs from the write
        /// side: for 244/245, "0" applies SwapByte with 1 and "1" applies it with 0, and for other
        /// types "0" keeps the bytes as received. Callers ignore the return value and decode the
        /// buffer they passed in. An unknown setting sets D228.
        /// </summary>
        private byte[] SetOrderOfBytesToRead(ProcessResponseData data, byte[] buffer)
        {
            if ((int?)EquipTypeInfo?.Code == 244 ||
                (int?)EquipTypeInfo?.Code == 245)
            {
                switch (data.EquipTask.Equip.EquipDef.Settings["ByteOrder"])
                {
                    case "0":
                        buffer = ModBusRTUProtocol.SwapByte(buffer, 1);
                        return buffer;
                    case "1":
                        buffer = ModBusRTUProtocol.SwapByte(buffer, 0);
                        return buffer;
                    default:
                        data.Error = ErrorEnum.D228_UNKNOWN_SETTING;
                        break;
                }
            }
            else
                switch (data.EquipTask.Equip.EquipDef.Settings["ByteOrder"])
                {
                    case "0":
                        return buffer;
                    // трансмeттеры k-flow A Modbus, k-mass - 1, old k-mass - 1, k-tech - 1
                    case "1":
                        buffer = ModBusRTUProtocol.SwapByte(buffer, 0);
                        return buffer;
                    case "2":
                        buffer = ModBusRTUProtocol.SwapByte(buffer, 1);
                        return buffer;
                    case "3":
                        ModBusRTUProtocol.SwapByte(buffer);
                        buffer = ModBusRTUProtocol.SwapByte(buffer, 1);
                        return buffer;
                    default:
                        data.Error = ErrorEnum.D228_UNKNOWN_SETTING;
                        break;

                }
            return buffer;
        }
    }
}
