/*
 * Specialises the Galleza Modbus RTU driver for two read formats and one write format, and hands
 * every other case to the base class. Reads with format 200 or 210 turn the cleared response bytes
 * into an unsigned number, followed by a tab and the measure-unit text. Decimal-format writes turn
 * a digit string into a register value, right-aligned in the size of the parameter's data type,
 * before WriteRegisterRequest builds the frame.
 */
using System;
using System.Linq;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    class GallezaASPD051ADriver : GallezaModBusRTUDriver
    {
        public GallezaASPD051ADriver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol) { }

        /// <summary>
        /// Only plain and archive reads are intercepted here; writes, other request types and any
        /// read format other than 200 or 210 fall through to base.GetParsedParam.
        /// </summary>
        protected override string GetParsedParam(ProcessResponseData data)
        {
            if (data.EquipTask.RequestType == RequestTypeEnum.eRead || data.EquipTask.RequestType == RequestTypeEnum.eReadArchive)
            {
                if (data.EquipTask.ReqParam.Format == 200)
                {
                    byte[] clearedData = GetClearedData(data);
                    // Format 200 decodes the cleared bytes as one BCD number and reinterprets the
                    // long result as ulong.
                    ulong value = (ulong)GetLongFromBCD(clearedData);
                    MeasureUnitInfo muInfo = GetMeasureUnitInfo(data);

                    if (muInfo == null)
                    {
                        data.Error = ErrorEnum.eMeasurementsNull;
                        return string.Empty;
                    }

                    return string.Format(ConvertDataValueToStrValue(value, true) + "\t" + MeasureUnitHelper.MeasureUnitToString(muInfo)); 
                }
                else if (data.EquipTask.ReqParam.Format == 210) 
                {
                    byte[] clearedData = GetClearedData(data);
                    // Each 4-byte half is reversed in place while the halves keep their positions,
                    // so 01 02 03 04 05 06 07 08 becomes 04 03 02 01 08 07 06 05 before it is read
                    // as a UInt64. Fewer than 8 cleared bytes makes Array.Reverse throw.
                    Array.Reverse(clearedData, 0, 4);
                    Array.Reverse(clearedData, 4, 4);
                    object value = VspCommonHelper.GetRawDataValue(clearedData, 0, TypeCode.UInt64);
                    if (value == null)
                    {
                        data.Error = ErrorEnum.eExecParsingParams;
                        return string.Empty;
                    }

                    MeasureUnitInfo muInfo = GetMeasureUnitInfo(data);
                    if (muInfo == null)
                    {
                        data.Error = ErrorEnum.eMeasurementsNull;
                        return string.Empty;
                    }

                    return string.Format(ConvertDataValueToStrValue(value, true) + "\t" + MeasureUnitHelper.MeasureUnitToString(muInfo));
                }
            }
            return base.GetParsedParam(data);
        }

        protected override void OnProcessRequestWriteInternal(ProcessRequestData data)
        {
            if (data.EquipTask.ReqParam.Format == DriverHelper.FORMAT_DEC)
            {
                if (data.EquipTask.ValueWrite == null)
                {
                    data.Error = ErrorEnum.eNullWritingValues;
                    return;
                }

                // Only digit characters are accepted, so a sign or a decimal point is refused
                // before conversion.
                if (data.EquipTask.ValueWrite.Any(c => !char.IsDigit(c)))
                {
                    data.Error = ErrorEnum.eInvalidWritingValues;
                    return;
                }

                // An odd-length string gets a leading zero, so "123" becomes "0123" and ToBytes
                // gets an even-length input.
                var tmpWriteValue = data.EquipTask.ValueWrite.Length % 2 == 0 ? data.EquipTask.ValueWrite : "0" + data.EquipTask.ValueWrite;
                byte[] valueBytesToWrite = tmpWriteValue.ToBytes();

                TypeCode dataType = (TypeCode)data.EquipTask.ReqParam.DataType;

                if (dataType == TypeCode.Empty)
                {
                    data.Error = ErrorEnum.eReqParamWriteDataType;
                    return;
                }
                int typeSize = VspCommonHelper.GetDataSizeByTypeCode(dataType);
                if (typeSize < valueBytesToWrite.Length)
                {
                    data.Error = ErrorEnum.eInvalidWritingValues;
                    return;
                }

                // A shorter value is right-aligned in a zeroed buffer of the type's size, so two
                // bytes b0 b1 for a four-byte type become 00 00 b0 b1. A longer value was already
                // refused above.
                if (valueBytesToWrite.Length < typeSize)
                {
                    byte[] requestByteBuffer = new byte[typeSize];
                    Array.Copy(valueBytesToWrite, 0, requestByteBuffer, typeSize - valueBytesToWrite.Length, valueBytesToWrite.Length);
                    valueBytesToWrite = requestByteBuffer;
                }

                data.RequestData = WriteRegisterRequest(data, valueBytesToWrite);
                data.Error = ErrorEnum.Ok;
                return;
            }
            
            base.OnProcessRequestWriteInternal(data);
        }
    }
}
