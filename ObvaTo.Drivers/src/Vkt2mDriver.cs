/*
 * Reads devices over a protocol carried in Modbus ASCII frames, building either a device-info
 * query or a value read by code and byte count, and turning replies into framed text with a unit.
 * OnProcessRequestReadInternal builds raw bytes with a zero placeholder in the address slot and a
 * trailing zero. OnCompleteRequestData then writes the bus address and checksum and wraps the
 * bytes as ASCII. OnProcessResponse unwraps the reply, checks byte 1 for error codes and then
 * either maps a model code or calls GetParsedParam. Write requests build no frame, and the _0ld
 * and _Old methods are separate variants of the read and response paths.
 */
using System.Collections.Generic;
using ObvaTo.Data;
using System;
using System.Linq;

namespace ObvaTo.Drivers
{

    public class Vkt2mDriver : DriverStandartBaseValues
    {
        public Vkt2mDriver(EquipTypeInfo equipTypeInfo)
            : base(equipTypeInfo, Protocols.VKT)
        {

        }


        protected override void OnCompleteRequestData(ProcessRequestData data)
        {
            // Must run after the request body is built. The address overwrites the placeholder at
            // the start, and the sum, computed from index 1 over Length − 2 bytes, overwrites the
            // last bytes, where the trailing zero sits.
            byte[] addr = Protocol.GetAddress(Equip.EquipDef.BusAddress);
            Array.Copy(addr, 0, data.RequestData, 0, addr.Length);
            byte[] sum = Protocol.GetSum(ref data.RequestData, 1, data.RequestData.Length - 2);
            Array.Copy(sum, 0, data.RequestData, data.RequestData.Length - sum.Length, sum.Length);
            data.RequestData = ModBusAsciiProtocol.BytesToModBusAsciiFrame(data.RequestData);
        }

        protected override void OnProcessRequestReadInternal(ProcessRequestData data)
        {
            List<byte> buf = new List<byte>();
            // Address placeholder that OnCompleteRequestData fills; 0x66 follows as the command
            // byte.
            buf.Add((byte)0);
            buf.Add(0x66);

            // A device-info query carries a fixed four-byte body instead of a value code.
            if (data.EquipTask.ReqParam.FunctionNumber == (int)TsFrameCodeEnum.ReadDeviceInfo)
            {
                buf.Add(0x00);
                buf.Add(0x01);
                buf.Add(0x00);
                buf.Add(0x01);
            }
            else if (!AddValueRequest(buf, data))
                return;
            buf.Add(0x00);

            // Keeps an earlier error other than Unknown from producing a frame; Unknown is reset
            // to Ok once the frame is built.
            if (data.Error != ErrorEnum.Ok && data.Error != ErrorEnum.Unknown)
                return;
            data.RequestData = new byte[buf.Count];
            buf.CopyTo(data.RequestData);
            data.Error = ErrorEnum.Ok;
        }


        /// <summary>
        /// Adds the read of a value by its code and byte count; a count that does not fit a byte
        /// sets InvalidRequestData and gives false.
        /// </summary>
        private static bool AddValueRequest(List<byte> buf, ProcessRequestData data)
        {
            // Value read: 0x0F 0x01 0x03, then ReadCode high byte first, then the byte count.
            buf.Add(0x0f);
            buf.Add(0x01);
            buf.Add(0x03);
            buf.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8));
            buf.Add((byte)(data.EquipTask.ReqParam.ReadCode & 0xff));

            int countBytes;
            // A long float spans value, raw part and value again. For example, a 4-byte type with
            // RawDataSize 2 asks for 10 bytes.
            if (data.EquipTask.ReqParam.Format == (int)TsFrameCodeEnum.ReadFloatValue)
                countBytes = 6;
            else if (data.EquipTask.ReqParam.Format == (int)TsFrameCodeEnum.ReadLongFloatValue)
            {
                int dataSize = VspCommonHelper.GetDataSizeByTypeCode((TypeCode)data.EquipTask.ReqParam.DataType);
                countBytes = dataSize + data.EquipTask.ReqParam.RawDataSize + dataSize;
            }
            else
                countBytes = VspCommonHelper.GetDataSizeByTypeCode((TypeCode)data.EquipTask.ReqParam.DataType);

            // A count of zero or one above 255 cannot go into the single count byte.
            if (countBytes == 0 || (countBytes >> 8) > 0)
            {
                data.Error = ErrorEnum.InvalidRequestData;
                return false;
            }
            buf.Add((byte)countBytes);
            return true;
        }

        /// <summary>
        /// Variant that writes the bus address straight into the frame and chooses the device-info
        /// body by Format rather than FunctionNumber.
        /// </summary>
        protected void OnProcessRequestReadInternal_0ld(ProcessRequestData data)
        {
            List<byte> buf = new List<byte>();
            buf.Add((byte)Equip.EquipDef.BusAddress);
            buf.Add(0x66);


            if (data.EquipTask.ReqParam.Format == (int)TsFrameCodeEnum.ReadDeviceInfo)
            {
                buf.Add(0x00);
                buf.Add(0x01);
                buf.Add(0x00);
                buf.Add(0x01);
            }
            else if (!AddValueRequest(buf, data))
                return;


            if (buf.Count <= 2)
            {
                data.Error = ErrorEnum.InvalidRequestData;
                return;
            }

            buf.Add(0x00);
            data.RequestData = new byte[buf.Count];
            buf.CopyTo(data.RequestData);
            data.Error = ErrorEnum.Ok;
        }


        protected override void OnProcessRequestWriteInternal(ProcessRequestData data)
        {
        }

        /// <summary>
        /// Byte 1 holding 0xE6 or 0xE5 is reported as WrongCRC and nothing is parsed. For device
        /// info, byte 3 is a model code mapped to a name; unknown codes keep their numeric text.
        /// </summary>
        protected override void OnProcessResponse(ProcessResponseData data)
        {

            string result = string.Empty;
            data.ResponseData = ModBusAsciiProtocol.ModbusAsciiFrameToBytes(data.ResponseData);

         if (data.ResponseData[1] == 0xe6 || data.ResponseData[1] == 0xe5 )
            {
                data.Error = ErrorEnum.WrongCRC;
                return;
            }
            
            if (data.EquipTask.ReqParam.FunctionNumber == (int)TsFrameCodeEnum.ReadDeviceInfo)
            {
                result = DriverHelper.SetFrames(data.ResponseData[3].ToString());
                switch (data.ResponseData[3])
                {
                    case 0x02:
                    case 0x06:
                        result = "ВКТ-2М";
                        break;
                    case 0x03:
                    case 0x07:
                        result = "ВКТ-3";
                        break;
                    case 0x05:
                        result = "ВКГ-1";
                        break;
                }

                result = DriverHelper.SetFrames(result.ToString());
            }
            else
            {
                result = DriverHelper.SetFrames(GetParsedParam(data));
            }

            if (data.Error != ErrorEnum.Ok && data.Error != ErrorEnum.Unknown)
                return;

            // The row key of the task is passed back with the value.
            data.TableKey = data.EquipTask.RowKey;
            data.Value = result;
            data.Error = ErrorEnum.Ok;
        }

        /// <summary>
        /// Variant that skips ASCII decoding, gives an empty value for device info and
        /// GotoForArchive, and wraps the result in a tab and a form feed.
        /// </summary>
        protected void OnProcessResponse_Old(ProcessResponseData data)
        {
            string result = string.Empty;
  
            if (data.EquipTask.ReqParam.Format != (int)TsFrameCodeEnum.ReadDeviceInfo && data.EquipTask.ReqParam.Format != (int)TsFrameCodeEnum.GotoForArchive)
                result = DriverHelper.SetFrames(GetParsedParam(data));
            if (data.Error != ErrorEnum.Ok && data.Error != ErrorEnum.Unknown)
                return;
            data.TableKey = data.EquipTask.RowKey;
            data.Value = "\t" + result + "\u000C";
            data.Error = ErrorEnum.Ok;
        }



        /// <summary>
        /// Writes echo ValueWrite. Reads decode the payload, which starts at offset 6, apply any
        /// registered algorithm and return the value and unit name separated by a tab. A missing
        /// value or unit sets an error and returns an empty string.
        /// </summary>
        protected override string GetParsedParam(ProcessResponseData data)
        {
            object value = null;
            string result = string.Empty;
          
            if (data.EquipTask.RequestType == RequestTypeEnum.Write)
            {
                return string.Format("\t{0}\u000C", data.EquipTask.ValueWrite);
            }

            // Парсинг вещественного числа из формата лонг-флоат
            if (data.EquipTask.ReqParam.Format == (int)TsFrameCodeEnum.ReadLongFloatValue)
            {
          
                    // Both parts are dataSize bytes, reversed from high-first order. With dataSize
                    // 4 and RawDataSize 2, the second part sits at bytes 6–9 and the first at
                    // bytes 12–15.
                    int dataSize = VspCommonHelper.GetDataSizeByTypeCode((TypeCode)data.EquipTask.ReqParam.DataType);

                    // Читаем тип мантиссы (целое число в формате INT) 
                    IEnumerable<byte> rd_B = ((byte[])data.ResponseData).Skip(6 + dataSize + data.EquipTask.ReqParam.RawDataSize).Take(dataSize).Reverse();
                    // Число дробных цифр (WORD)
                    IEnumerable<byte> rd_B1 = ((byte[])data.ResponseData).Skip(6).Take(dataSize).Reverse();
                    value = GetFormattedLongFloat(rd_B, rd_B1, TypeCode.Int32, TypeCode.Single);

            }
            else
            {
                // An Empty type code leaves value null, which is reported as
                // InvalidResponseFormat.
                TypeCode typeCode = (TypeCode)data.EquipTask.ReqParam.DataType;
                if (typeCode != TypeCode.Empty)
                {
                    
                   // Получаем из пакета значение
                   // число байт в пакет
                    int countByte = data.ResponseData[5];
                   
                    byte[] responceData = new byte[countByte];
                    Array.Copy(data.ResponseData, 6, responceData, 0, countByte);
                    Array.Reverse(responceData);
                    value = VspCommonHelper.GetRawDataValue(responceData, 0, typeCode);
               
                }
            }
            if (value == null)
            {
                data.Error = ErrorEnum.InvalidResponseFormat;
                return result;
            }

            var me = GetMeasureUnitInfo(data);
            if (me == null)
            {
                data.Error = ErrorEnum.InvalidMeasureUnitCode;
                return result;
            }

            // The conversion runs only when one is registered for AlgorithmCode, for example
            // algorithm 5's scale.
            if (algorithmFuncs.ContainsKey(data.EquipTask.ReqParam.AlgorithmCode))
                value = algorithmFuncs[data.EquipTask.ReqParam.AlgorithmCode](value);

            result = ConvertDataValueToStrValue(value, true);
            return string.Format("{0}\t{1}", result, me.Name);
        }
    }

}
