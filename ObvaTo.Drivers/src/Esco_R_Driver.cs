/*
 * Builds Modbus-RTU style request frames for one device type and decodes its replies. Reads of
 * functions 3 and 4 carry a start address and a register count. Writes pass a chain of checks and
 * are framed by WriteRegisterRequest. Replies are stripped by GetClearedData and turned into text
 * by GetParsedParam. The effective data type is RawDataType when it is set and DataType otherwise,
 * and the read, write and parse paths all apply that rule, so the register count requested matches
 * the bytes decoded. Failures are reported through data.Error, not by throwing.
 */
namespace ObvaTo.Drivers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ObvaTo.Data;

    /// <summary>
    /// Works in 16-bit registers and overrides the request, response and port hooks of
    /// DriverStandartBaseValues; it declares no instance fields of its own.
    /// </summary>
    public class Esco_R_Driver : DriverStandartBaseValues
    {
        /// <summary>
        /// Bytes per register: byte sizes are rounded up to whole registers with it, and writes are
        /// capped at three registers.
        /// </summary>
        internal const int RegisterStoreSize = 2;
        public const int VERSION_X_X_XXXX_XXXX = 52;

        public Esco_R_Driver(EquipTypeInfo equipTypeInfo, Protocol protocol)
            : base(equipTypeInfo, protocol)
        {
        }

        /// <summary>
        /// For function 3 or 4 the frame is id, function, address high and low, register count high
        /// and low, then two zero checksum bytes, 8 bytes in all. Any other function number gets no
        /// address or count, which gives a 4-byte frame.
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
                // Rounds a byte size up to whole registers: 4 bytes give 2 registers, and a 1-byte
                // type gives (1+1)/2 = 1.
                dataSize = (dataSize % RegisterStoreSize == 0) ? (dataSize / RegisterStoreSize) : ((dataSize + 1) / RegisterStoreSize);
                requestDataList.Add((byte)(dataSize >> 8));
                requestDataList.Add((byte)(dataSize & 0xff));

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
            // Drops the id, function and byte-count bytes and keeps as many payload bytes as byte
            // 2 declares, so the trailing checksum is excluded. For example, the reply {id, 3, 4,
            // a, b, c, d, crc, crc} yields {a, b, c, d}.
            return data.ResponseData.Skip(3).Take(data.ResponseData[2]).ToArray();
        }

        protected override void OnProcessRequestWriteInternal(ProcessRequestData data)
        {
            // The order of checks decides which error a bad task reports: no value, then no data
            // type, then a value that cannot be converted, then too many bytes for the type.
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

            object dataValue = ConvertStrValueToDataValue(data, data.EquipTask.ValueWrite, m_dataType, false);
            if (dataValue == null)
            {
                data.Error = ErrorEnum.ERR_DE_BAD_DATA_FOR_WRITE;
                return;
            }

            int dataSize = VspCommonHelper.GetDataSizeByTypeCode(m_dataType);
            byte[] dataWrite = VspCommonHelper.GetBytes(dataValue);

            // The converted bytes pass through SwapByte with argument 1 before the size check;
            // GetParsedParam makes the same call on received payloads.
            ModBusRTUProtocol.SwapByte(dataWrite, 1);

            if (dataValue.GetType() != typeof(DateTime))
            {
                if (dataWrite == null || dataWrite.Length > dataSize)
                {
                    data.Error = ErrorEnum.ERR_DE_BAD_DATA_FOR_WRITE;
                    return;
                }
            }

            if (data.EquipTask.ReqParam.FunctionNumber == 3 ||
                data.EquipTask.ReqParam.FunctionNumber == 6 ||
                data.EquipTask.ReqParam.FunctionNumber == 16)
            {
                // A 1-byte type is widened to one full register, so 0x05 becomes {0x05, 0x00};
                // every other size keeps its converted length.
                byte[] writeArray = (dataSize == 1) ? new byte[2] : (new byte[dataWrite.Length]);
                System.Array.Copy(dataWrite, 0, writeArray, 0, dataWrite.Length);
                // A payload over 6 bytes (three registers) gives an empty request and an error.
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
        /// Functions 3 and 16 both go out as a function-16 write carrying a register count and a
        /// byte count; function 6 puts the data straight after the address. Example: function 16,
        /// address 0x0010 and 4 data bytes give {0, 16, 0x00, 0x10, 0x00, 0x02, 0x04, d0, d1, d2,
        /// d3, 0, 0}.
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

        protected override void OnProcessResponse(ProcessResponseData data)
        {
            string response = string.Empty;

            // A set high bit in the function byte marks an exception reply. Byte 2 is the
            // exception code, mapped as an offset from Err270_ModBus, so code 2 becomes
            // Err270_ModBus + 2.
            if ((data.ResponseData[1] & 0x80) > 0)
            {
                data.Error = ErrorEnum.Err270_ModBus + data.ResponseData[2];
                return;
            }

            // параметр функции 3 или 4
            if (data.EquipTask.ReqParam.FunctionNumber == 3 || data.EquipTask.ReqParam.FunctionNumber == 4)
            {
                // Only read functions 3 and 4 are parsed. For any other function the response
                // stays empty, so a successful write stores an empty Value.
                response = DriverHelper.SetFrames(this.GetParsedParam(data));
            }

            // GetParsedParam may set data.Error. Any result other than Ok or ERR_PARTIAL leaves
            // Value and TableKey untouched, while ERR_PARTIAL is turned into Ok here.
            if (data.Error != ErrorEnum.ERR_PARTIAL && data.Error != ErrorEnum.Ok)
                return;

            data.Value = response;
            data.Error = ErrorEnum.Ok;
            data.TableKey = data.EquipTask.RowKey;

        }

        protected override string GetParsedParam(ProcessResponseData data)
        {
            object dataValue = null;
            string valueStr = string.Empty;

            if (data.EquipTask.RequestType == RequestTypeEnum.Write)
                return data.EquipTask.ValueWrite;

            var receivedBuffer = this.GetClearedData(data);

            ModBusRTUProtocol.SwapByte(receivedBuffer, 1);
            if (data.EquipTask.ReqParam.Format == VERSION_X_X_XXXX_XXXX)
            {
                /* XX.XX.XXXX.XXXX */
                /* XX-номер версии внутреннего ПО устройства */
                /* XX-номер версии встроенного ПО конфигурирования */
                /* X.X-тип устройства */
                /* XXXX-номер устройства */
                /* XXXX-длительность дня */
                uint ver = BitConverter.ToUInt32(receivedBuffer, 0);
                // Reads the first four payload bytes as one UInt32 in machine byte order. Bits 0–7
                // and 8–15 are the two version numbers. Bits 16–19 and 20–24 form a 4-bit and a
                // 5-bit field, printed together as dt * 100 + dn, so dt 3 and dn 12 give 0312.
                // Bits 25–31 count steps of 12 minutes.
                byte v1 = (byte)ver;
                byte v2 = (byte)(ver >> 8);
                byte dt = (byte)((ver & 0x000F0000) >> 16);
                byte dn = (byte)((ver & 0x01F00000) >> 20);
                // Minutes can reach 127 * 12 = 1524. Five steps give 60 minutes, which prints as
                // hours and minutes "0100".
                UInt16 tm = (UInt16)(((ver & 0xFE000000) >> 25) * 12);
                int k = tm / 60;
                var tmH = k.ToString().PadLeft(2, '0');
                k = tm % 60;
                var tmM = k.ToString().PadLeft(2, '0');
                var tmS = tmH + tmM;
                return String.Format("{0:D1}.{1:D}.{2:D4}.{3:D4}", v1, v2, dt * 100 + dn, tmS);
            }

            TypeCode m_dataType = (TypeCode)data.EquipTask.ReqParam.DataType;
            TypeCode rawDataType = (TypeCode)data.EquipTask.ReqParam.RawDataType;
            if (rawDataType != TypeCode.Empty)
                m_dataType = rawDataType;

            if (m_dataType != TypeCode.Empty)
                dataValue = VspCommonHelper.GetRawDataValue(receivedBuffer, 0, m_dataType);

            // An Empty data type leaves dataValue null, which is reported as
            // ERR_CONFIG_NO_DATA_TYPE with an empty result.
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
                dataValue = algorithmFuncs[data.EquipTask.ReqParam.AlgorithmCode].Invoke(dataValue);
            }

            valueStr = this.ConvertDataValueToStrValue(dataValue, true);
            return string.Format("{0}\t{1}", valueStr, measureUnitInfo.Name);
        }

        /// <summary>
        /// Turns RTS on for radio-modem and Vsm2000p connections; for any other connection type the
        /// port properties are left unchanged.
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
